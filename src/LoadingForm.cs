/*
 * A small fixed-border wait dialog whose only content is a centered label filling the window. The
 * label starts out showing the title, and changeDetailMessage replaces its text from any thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// sendOdealRequest'in gösterdiği küçük bekleme penceresi: başlık ve bir detay satırı.
    /// </summary>
    public class LoadingForm : Form
    {
        public Label detayLabel;

        public LoadingForm(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 80);
            detayLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = title };
            Controls.Add(detayLabel);
        }

        public void changeDetailMessage(string text)
        {
            // Invoke runs the change on the label's UI thread and waits for it, so a worker thread
            // can call this while the dialog is shown.
            if (detayLabel.InvokeRequired)
                detayLabel.Invoke(new Action(() => detayLabel.Text = text));
            else
                detayLabel.Text = text;
        }
    }
}
