// Stand-in for the fiscal register SDK (Hugin): a plain in-process stand-in, no device and no
// network traffic. This file: the register itself (Hugin.POS.CompactPrinter.FP300). It keeps what
// it is sent in public static lists that tests read, and answers card payments with a refusal
// unless a test sets ApproveEFT.
using System.Collections.Generic;
using System.Globalization;
using Hugin.Common;

namespace Hugin.POS.CompactPrinter.FP300
{
    /// <summary>What the program offers the SDK: its connection, its printer and a log.</summary>
    public interface IBridge
    {
        IConnection Connection { get; set; }
        ICompactPrinter Printer { get; }
        void Log(string log);
        void Log();
    }

    /// <summary>The register's commands the program uses.</summary>
    public interface ICompactPrinter
    {
        string FiscalRegisterNo { get; set; }
        int LogerLevel { get; set; }
        int PrinterBufferSize { get; }
        bool Connect(object commObject, DeviceInfo device);
        void SetCommObject(object commObject);
        string GetSalesInfo();
        string PrintJSONDocumentDeptOnly(string jsonDocument);
        string GetEFTAuthorisation(decimal amount, int installments, string cardNo);
        string CloseReceipt(bool slipCopy);
    }

    public class CompactPrinter : ICompactPrinter
    {
        private static readonly object sync = new object();

        // ---- test hooks ----

        /// <summary>The reply of GetSalesInfo. Its second field is "0" unless a test sets it
        /// (for example "0|2|0" to make the program open the detail dialog).</summary>
        public static string SalesInfoReply { get; set; } = DefaultSalesInfoReply;

        /// <summary>When true, GetEFTAuthorisation approves; false by default, only tests set it.</summary>
        public static bool ApproveEFT { get; set; }

        /// <summary>What Connect answers: true unless a test sets it.</summary>
        public static bool AcceptConnect { get; set; } = true;

        /// <summary>Every JSON document sent with PrintJSONDocumentDeptOnly, in order.</summary>
        public static List<string> PrintedDocuments { get; } = new List<string>();

        /// <summary>Every amount asked of GetEFTAuthorisation, in order.</summary>
        public static List<decimal> EFTRequests { get; } = new List<decimal>();

        /// <summary>Every CloseReceipt call, with its argument, in order.</summary>
        public static List<bool> ClosedReceipts { get; } = new List<bool>();

        /// <summary>How many times CloseReceipt was called.</summary>
        public static int CloseReceiptCount
        {
            get { lock (sync) return ClosedReceipts.Count; }
        }

        /// <summary>Puts every hook back to its default.</summary>
        public static void Reset()
        {
            lock (sync)
            {
                SalesInfoReply = DefaultSalesInfoReply;
                ApproveEFT = false;
                AcceptConnect = true;
                PrintedDocuments.Clear();
                EFTRequests.Clear();
                ClosedReceipts.Clear();
            }
        }

        private const string DefaultSalesInfoReply = "0|0|0";

        // ---- the register ----

        private object commObject;

        public string FiscalRegisterNo { get; set; }
        public int LogerLevel { get; set; }
        public int PrinterBufferSize { get { return 4096; } }
        public bool IsConnected { get; private set; }

        public bool Connect(object commObject, DeviceInfo device)
        {
            this.commObject = commObject;
            IsConnected = AcceptConnect;
            return IsConnected;
        }

        public void SetCommObject(object commObject)
        {
            this.commObject = commObject;
        }

        public string GetSalesInfo()
        {
            return SalesInfoReply;
        }

        public string PrintJSONDocumentDeptOnly(string jsonDocument)
        {
            lock (sync) PrintedDocuments.Add(jsonDocument);
            return "0";
        }

        /// <summary>Stands for a card payment: "0|..." when approved, "1|..." (refused) otherwise.</summary>
        public string GetEFTAuthorisation(decimal amount, int installments, string cardNo)
        {
            bool approved;
            lock (sync)
            {
                EFTRequests.Add(amount);
                approved = ApproveEFT;
            }
            string tail = amount.ToString(CultureInfo.InvariantCulture) + "|" + installments.ToString(CultureInfo.InvariantCulture);
            return approved ? "0|" + tail + "|ONAY" : "1|" + tail + "|RED";
        }

        public string CloseReceipt(bool slipCopy)
        {
            lock (sync) ClosedReceipts.Add(slipCopy);
            return "0";
        }
    }
}
