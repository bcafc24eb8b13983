// Stand-in for a PDF renderer and printer (Spire.Pdf): a plain library. This file: the print
// settings, which are only kept (there is no printer here).
using System.Drawing.Printing;

namespace Spire.Pdf.Print
{
    public enum PdfSinglePageScalingMode
    {
        FitSize = 0,
        ActualSize = 1,
        CustomScale = 2,
    }

    public class PdfPrintSettings
    {
        public bool Color { get; set; } = true;
        public PaperSize PaperSize { get; set; }
        public PrintController PrintController { get; set; }

        public PdfSinglePageScalingMode ScalingMode { get; private set; } = PdfSinglePageScalingMode.FitSize;
        public bool AutoPortraitOrLandscape { get; private set; }
        public float CustomScaling { get; private set; } = 100f;

        public int MarginTop { get; private set; }
        public int MarginBottom { get; private set; }
        public int MarginLeft { get; private set; }
        public int MarginRight { get; private set; }

        public void SelectSinglePageLayout(PdfSinglePageScalingMode scalingMode, bool autoPortraitOrLandscape, float customScaling)
        {
            ScalingMode = scalingMode;
            AutoPortraitOrLandscape = autoPortraitOrLandscape;
            CustomScaling = customScaling;
        }

        /// <summary>Keeps the four margins in the order given (top, bottom, left, right).</summary>
        public void SetPaperMargins(int top, int bottom, int left, int right)
        {
            MarginTop = top;
            MarginBottom = bottom;
            MarginLeft = left;
            MarginRight = right;
        }
    }
}
