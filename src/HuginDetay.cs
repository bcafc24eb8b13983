// The fiscal register (ÖKC) detail dialog that HuginPrinter opens with ShowDialog: it shows the
// register's address and fiscal number, and closes with "Kapat". Built in code, no designer file.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication2
{
    /// <summary>
    /// Modal info dialog built entirely in its constructor; the only state it keeps is the two
    /// strings it displays.
    /// </summary>
    public class HuginDetay : Form
    {
        public Label lblBaslik;
        public Label lblIp;
        public Label lblSeri;
        public Button btnKapat;

        public string HuginIP { get; private set; }
        public string HuginSerial { get; private set; }

        public HuginDetay(string ip, string serial)
        {
            // Null arguments become empty strings, so the properties are never null and a label
            // then shows only its prefix, such as "ÖKC IP Adresi: ".
            HuginIP = ip ?? "";
            HuginSerial = serial ?? "";

            Text = "ÖKC Bilgileri";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 170);

            // The bold title font is derived from the form's current Font, so it keeps the form's
            // face and size and changes only the style.
            lblBaslik = new Label
            {
                Name = "lblBaslik",
                Text = "Yazarkasa (ÖKC) bağlantı bilgileri",
                Location = new Point(16, 14),
                Size = new Size(330, 22),
                Font = new Font(Font, FontStyle.Bold),
            };

            lblIp = new Label
            {
                Name = "lblIp",
                Text = "ÖKC IP Adresi: " + HuginIP,
                Location = new Point(16, 48),
                Size = new Size(330, 22),
            };

            lblSeri = new Label
            {
                Name = "lblSeri",
                Text = "ÖKC Mali No: " + HuginSerial,
                Location = new Point(16, 76),
                Size = new Size(330, 22),
            };

            // DialogResult.OK makes a click end ShowDialog with OK on its own; the Click handler
            // below also calls Close, which gives the same result.
            btnKapat = new Button
            {
                Name = "btnKapat",
                Text = "Kapat",
                Location = new Point(256, 124),
                Size = new Size(88, 30),
                DialogResult = DialogResult.OK,
            };
            btnKapat.Click += btnKapat_Click;

            Controls.Add(lblBaslik);
            Controls.Add(lblIp);
            Controls.Add(lblSeri);
            Controls.Add(btnKapat);

            // One button serves both Enter and Esc, so pressing Esc also ends the dialog with
            // DialogResult.OK rather than Cancel.
            AcceptButton = btnKapat;
            CancelButton = btnKapat;
        }

        private void btnKapat_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
