namespace WindowsFormsApplication2
{
    partial class anasayfa
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.raporlarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.grupsalRaporToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stokSayımlarıToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.urunlerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.urunGruplariToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tekliEtiketÜretToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.entegrasyonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.veriEntegrasyonKontrolüToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kurBilgileriToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.manüelYedekleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lisansBilgilerinizToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.label35 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.guncellenecek_veri_sayisi = new System.Windows.Forms.Label();
            this.dosyaLabel = new System.Windows.Forms.Label();
            this.button5 = new System.Windows.Forms.Button();
            this.pictureBoxBanner = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.countdownTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBanner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.raporlarToolStripMenuItem,
            this.urunlerToolStripMenuItem,
            this.entegrasyonToolStripMenuItem,
            this.manüelYedekleToolStripMenuItem,
            this.lisansBilgilerinizToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(784, 24);
            // 
            // raporlarToolStripMenuItem
            // 
            this.raporlarToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.grupsalRaporToolStripMenuItem,
            this.stokSayımlarıToolStripMenuItem});
            this.raporlarToolStripMenuItem.Name = "raporlarToolStripMenuItem";
            this.raporlarToolStripMenuItem.Text = "Raporlar";
            this.grupsalRaporToolStripMenuItem.Name = "grupsalRaporToolStripMenuItem";
            this.grupsalRaporToolStripMenuItem.Text = "Grupsal Rapor";
            this.grupsalRaporToolStripMenuItem.Click += new System.EventHandler(this.grupsalRaporToolStripMenuItem_Click);
            this.stokSayımlarıToolStripMenuItem.Name = "stokSayımlarıToolStripMenuItem";
            this.stokSayımlarıToolStripMenuItem.Text = "Stok Sayımları";
            this.stokSayımlarıToolStripMenuItem.Click += new System.EventHandler(this.stokSayımlarıToolStripMenuItem_Click);
            // 
            // urunlerToolStripMenuItem
            // 
            this.urunlerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.urunGruplariToolStripMenuItem,
            this.tekliEtiketÜretToolStripMenuItem});
            this.urunlerToolStripMenuItem.Name = "urunlerToolStripMenuItem";
            this.urunlerToolStripMenuItem.Text = "Ürünler";
            this.urunGruplariToolStripMenuItem.Name = "urunGruplariToolStripMenuItem";
            this.urunGruplariToolStripMenuItem.Text = "Ürün Grupları";
            this.urunGruplariToolStripMenuItem.Click += new System.EventHandler(this.urunGruplariToolStripMenuItem_Click);
            this.tekliEtiketÜretToolStripMenuItem.Name = "tekliEtiketÜretToolStripMenuItem";
            this.tekliEtiketÜretToolStripMenuItem.Text = "Tekli Etiket Üret";
            this.tekliEtiketÜretToolStripMenuItem.Click += new System.EventHandler(this.tekliEtiketÜretToolStripMenuItem_Click);
            // 
            // entegrasyonToolStripMenuItem
            // 
            this.entegrasyonToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.veriEntegrasyonKontrolüToolStripMenuItem,
            this.kurBilgileriToolStripMenuItem});
            this.entegrasyonToolStripMenuItem.Name = "entegrasyonToolStripMenuItem";
            this.entegrasyonToolStripMenuItem.Text = "Entegrasyon";
            this.veriEntegrasyonKontrolüToolStripMenuItem.Name = "veriEntegrasyonKontrolüToolStripMenuItem";
            this.veriEntegrasyonKontrolüToolStripMenuItem.Text = "Veri Entegrasyon Kontrolü";
            this.veriEntegrasyonKontrolüToolStripMenuItem.Click += new System.EventHandler(this.veriEntegrasyonKontrolüToolStripMenuItem_Click);
            this.kurBilgileriToolStripMenuItem.Name = "kurBilgileriToolStripMenuItem";
            this.kurBilgileriToolStripMenuItem.Text = "Kur Bilgileri";
            this.kurBilgileriToolStripMenuItem.Click += new System.EventHandler(this.kurBilgileriToolStripMenuItem_Click);
            // 
            // manüelYedekleToolStripMenuItem
            // 
            this.manüelYedekleToolStripMenuItem.Name = "manüelYedekleToolStripMenuItem";
            this.manüelYedekleToolStripMenuItem.Text = "Manüel Yedekle";
            this.manüelYedekleToolStripMenuItem.Click += new System.EventHandler(this.manüelYedekleToolStripMenuItem_Click);
            // 
            // lisansBilgilerinizToolStripMenuItem
            // 
            this.lisansBilgilerinizToolStripMenuItem.Name = "lisansBilgilerinizToolStripMenuItem";
            this.lisansBilgilerinizToolStripMenuItem.Text = "Lisans Bilgileriniz";
            this.lisansBilgilerinizToolStripMenuItem.Click += new System.EventHandler(this.lisansBilgilerinizToolStripMenuItem_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 34);
            this.label1.Name = "label1";
            this.label1.Text = "Uygulama Anahtarı : ";
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(12, 60);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(560, 90);
            this.richTextBox1.Text = "Entegrasyon bekleniyor.";
            // 
            // label35
            // 
            this.label35.Location = new System.Drawing.Point(12, 160);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(560, 20);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 186);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(560, 20);
            // 
            // guncellenecek_veri_sayisi
            // 
            this.guncellenecek_veri_sayisi.Location = new System.Drawing.Point(12, 212);
            this.guncellenecek_veri_sayisi.Name = "guncellenecek_veri_sayisi";
            this.guncellenecek_veri_sayisi.Size = new System.Drawing.Size(560, 20);
            this.guncellenecek_veri_sayisi.Text = "Entegre edilecek veri sayısı : 0 / 0";
            // 
            // dosyaLabel
            // 
            this.dosyaLabel.Location = new System.Drawing.Point(12, 238);
            this.dosyaLabel.Name = "dosyaLabel";
            this.dosyaLabel.Size = new System.Drawing.Size(560, 20);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(590, 60);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(180, 40);
            this.button5.Text = "Entegrasyonu Başlat";
            this.button5.Click += new System.EventHandler(this.button5_Click_1);
            // 
            // pictureBoxBanner
            // 
            this.pictureBoxBanner.Location = new System.Drawing.Point(12, 270);
            this.pictureBoxBanner.Name = "pictureBoxBanner";
            this.pictureBoxBanner.Size = new System.Drawing.Size(560, 120);
            this.pictureBoxBanner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxBanner.Click += new System.EventHandler(this.pictureBoxBanner_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox2.Location = new System.Drawing.Point(590, 110);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(180, 40);
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.entegrasyonBaslat);
            // 
            // countdownTimer
            // 
            this.countdownTimer.Interval = 1000;
            this.countdownTimer.Tick += new System.EventHandler(this.countdownTimer_Tick);
            // 
            // anasayfa
            // 
            this.ClientSize = new System.Drawing.Size(784, 401);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.label35);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.guncellenecek_veri_sayisi);
            this.Controls.Add(this.dosyaLabel);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.pictureBoxBanner);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "anasayfa";
            this.Text = "Entegrasyon";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBanner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem raporlarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem grupsalRaporToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stokSayımlarıToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem urunlerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem urunGruplariToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tekliEtiketÜretToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem entegrasyonToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem veriEntegrasyonKontrolüToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kurBilgileriToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem manüelYedekleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lisansBilgilerinizToolStripMenuItem;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label guncellenecek_veri_sayisi;
        private System.Windows.Forms.Label dosyaLabel;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.PictureBox pictureBoxBanner;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer countdownTimer;
    }
}
