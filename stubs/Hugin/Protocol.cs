// Stand-in for the fiscal register SDK (Hugin): a plain in-process stand-in, no device and no
// network traffic. This file: the receipt document that is sent as JSON (Hugin.POS.Protocol).
using System.Collections.Generic;

namespace Hugin.POS.Protocol
{
    public enum PaymentType
    {
        CASH = 0,
    }

    /// <summary>One sold line of the receipt.</summary>
    public class JSONItem
    {
        public int Id { get; set; }
        public string Barcode { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public string Name { get; set; }
        public int DeptId { get; set; }
        public int Status { get; set; }
        public Adjustment Adj { get; set; }
    }

    /// <summary>A discount on the receipt, as an amount.</summary>
    public class Adjustment
    {
        public decimal Amount { get; set; }
    }

    public class PaymentInfo
    {
        public PaymentType Type { get; set; }
        public int Index { get; set; }
        public decimal PaidTotal { get; set; }
    }

    public class EndOfReceipt
    {
        public bool CloseReceiptFlag { get; set; }
        public bool BarcodeFlag { get; set; }
        public string Barcode { get; set; }
    }

    /// <summary>The whole receipt.</summary>
    public class JSONDocument
    {
        public List<JSONItem> FiscalItems { get; set; }
        public List<Adjustment> Adjustments { get; set; }
        public List<PaymentInfo> Payments { get; set; }
        public EndOfReceipt EndOfReceiptInfo { get; set; }
    }
}
