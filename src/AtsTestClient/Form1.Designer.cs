namespace AtsTestClient
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.timer1 = new System.Windows.Forms.Timer();
            this.buttonReCheck = new System.Windows.Forms.Button();
            this.buttonHdmi = new System.Windows.Forms.Button();
            this.panelSwitch = new System.Windows.Forms.Panel();
            this.buttonSound = new System.Windows.Forms.Button();
            this.buttonAtsSetup = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Columns.Add(this.columnHeader2);
            this.listView1.Location = new System.Drawing.Point(3, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(618, 256);
            this.listView1.TabIndex = 0;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 100;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Message";
            this.columnHeader2.Width = 515;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // buttonReCheck
            // 
            this.buttonReCheck.Location = new System.Drawing.Point(11, 265);
            this.buttonReCheck.Name = "buttonReCheck";
            this.buttonReCheck.Size = new System.Drawing.Size(89, 82);
            this.buttonReCheck.TabIndex = 1;
            this.buttonReCheck.Text = "ReCheck";
            this.buttonReCheck.Click += new System.EventHandler(this.buttonReCheck_Click);
            // 
            // buttonHdmi
            // 
            this.buttonHdmi.Location = new System.Drawing.Point(301, 265);
            this.buttonHdmi.Name = "buttonHdmi";
            this.buttonHdmi.Size = new System.Drawing.Size(90, 82);
            this.buttonHdmi.TabIndex = 2;
            this.buttonHdmi.Text = "HDMI";
            this.buttonHdmi.Click += new System.EventHandler(this.buttonHdmi_Click);
            // 
            // panelSwitch
            // 
            this.panelSwitch.BackColor = System.Drawing.Color.Black;
            this.panelSwitch.Location = new System.Drawing.Point(108, 265);
            this.panelSwitch.Name = "panelSwitch";
            this.panelSwitch.Size = new System.Drawing.Size(87, 82);
            this.panelSwitch.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSwitch_Paint);
            this.panelSwitch.GotFocus += new System.EventHandler(this.panelSwitch_GotFocus);
            // 
            // buttonSound
            // 
            this.buttonSound.Location = new System.Drawing.Point(201, 265);
            this.buttonSound.Name = "buttonSound";
            this.buttonSound.Size = new System.Drawing.Size(82, 82);
            this.buttonSound.TabIndex = 3;
            this.buttonSound.Text = "Sound";
            this.buttonSound.Click += new System.EventHandler(this.button1_Click);
            // 
            // buttonAtsSetup
            // 
            this.buttonAtsSetup.Location = new System.Drawing.Point(547, 276);
            this.buttonAtsSetup.Name = "buttonAtsSetup";
            this.buttonAtsSetup.Size = new System.Drawing.Size(74, 70);
            this.buttonAtsSetup.TabIndex = 5;
            this.buttonAtsSetup.Text = "Setup";
            this.buttonAtsSetup.Click += new System.EventHandler(this.buttonAtsSetup_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(397, 265);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.Text = "label1";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(397, 285);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.Text = "label2";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(396, 305);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 20);
            this.label3.Text = "label3";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(396, 326);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 20);
            this.label4.Text = "label4";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(629, 358);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonAtsSetup);
            this.Controls.Add(this.buttonSound);
            this.Controls.Add(this.panelSwitch);
            this.Controls.Add(this.buttonHdmi);
            this.Controls.Add(this.buttonReCheck);
            this.Controls.Add(this.listView1);
            this.Name = "Form1";
            this.Text = "Ats Test Client";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Closed += new System.EventHandler(this.Form1_Closed);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button buttonReCheck;
        private System.Windows.Forms.Button buttonHdmi;
        private System.Windows.Forms.Panel panelSwitch;
        private System.Windows.Forms.Button buttonSound;
        private System.Windows.Forms.Button buttonAtsSetup;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
    }
}
