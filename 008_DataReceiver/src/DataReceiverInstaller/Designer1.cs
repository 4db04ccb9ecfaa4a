/*
 * Designer-generated layout of the installer's progress window. A top panel holds labels naming
 * the new and installed versions, beside value labels that start as "-", and a bottom panel holds
 * the footer text. The middle has a logo image, a status label that starts as "Stopping Service"
 * and a marquee progress bar. InitializeComponent suspends layout until every control is added.
 */
namespace DataReceiverInstaller
{
    partial class Designer1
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
            // The container is disposed only on an explicit Dispose; when disposing is false, only
            // the base cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Designer1));
            this.pnlUpgrade = new System.Windows.Forms.Panel();
            this.label9 = new System.Windows.Forms.Label();
            this.DataReceiverNew = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.DataReceiverCurrent = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labelMessage = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.pnlUpgrade.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlUpgrade
            // 
            this.pnlUpgrade.BackColor = System.Drawing.Color.Transparent;
            this.pnlUpgrade.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlUpgrade.Controls.Add(this.label9);
            this.pnlUpgrade.Controls.Add(this.DataReceiverNew);
            this.pnlUpgrade.Controls.Add(this.label12);
            this.pnlUpgrade.Controls.Add(this.DataReceiverCurrent);
            this.pnlUpgrade.Controls.Add(this.label3);
            this.pnlUpgrade.Controls.Add(this.label4);
            this.pnlUpgrade.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlUpgrade.Location = new System.Drawing.Point(0, 0);
            this.pnlUpgrade.Name = "pnlUpgrade";
            this.pnlUpgrade.Size = new System.Drawing.Size(500, 68);
            this.pnlUpgrade.TabIndex = 0;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(343, 37);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(0, 13);
            this.label9.TabIndex = 6;
            // 
            // DataReceiverNew
            // 
            this.DataReceiverNew.AutoSize = true;
            this.DataReceiverNew.Location = new System.Drawing.Point(234, 15);
            this.DataReceiverNew.Name = "DataReceiverNew";
            this.DataReceiverNew.Size = new System.Drawing.Size(10, 13);
            this.DataReceiverNew.TabIndex = 5;
            this.DataReceiverNew.Text = "-";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(14, 37);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(88, 13);
            this.label12.TabIndex = 4;
            this.label12.Text = "Installed Version";
            // 
            // DataReceiverCurrent
            // 
            this.DataReceiverCurrent.AutoSize = true;
            this.DataReceiverCurrent.Location = new System.Drawing.Point(343, 15);
            this.DataReceiverCurrent.Name = "DataReceiverCurrent";
            this.DataReceiverCurrent.Size = new System.Drawing.Size(10, 13);
            this.DataReceiverCurrent.TabIndex = 3;
            this.DataReceiverCurrent.Text = "-";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(108, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(94, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "New Version to Install";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(5, 2);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 12);
            this.label4.TabIndex = 1;
            this.label4.Text = "UPGRADING";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel4.Controls.Add(this.label6);
            this.panel4.Controls.Add(this.label2);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 251);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(500, 29);
            this.panel4.TabIndex = 3;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(3, 13);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(202, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "Copyright (C) 2002 - 2011, LanviTo Corp";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline) 
                        | System.Drawing.FontStyle.Italic))
                                                , System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(5, 1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(272, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "Argent Data Receiver : Multi-Echo";
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(8, 215);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(484, 23);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 4;
            // 
            // labelMessage
            // 
            this.labelMessage.BackColor = System.Drawing.Color.Transparent;
            this.labelMessage.Location = new System.Drawing.Point(6, 181);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(458, 23);
            this.labelMessage.TabIndex = 5;
            this.labelMessage.Text = "Stopping Service";
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 162);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(159, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "DATA RECEIVER UPGRADE";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(155, 72);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(191, 74);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(6, 234);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(0, 13);
            this.label5.TabIndex = 8;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label7.Location = new System.Drawing.Point(99, 109);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(292, 12);
            this.label7.TabIndex = 9;
            this.label7.Text = "This product may be protected under one or more of the following patents:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.label8.Location = new System.Drawing.Point(195, 121);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(116, 12);
            this.label8.TabIndex = 10;
            this.label8.Text = "US Patents 6754372, 7016522";
            // 
            // Designer1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(500, 280);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.pnlUpgrade);
            this.Name = "Designer1";
            this.Text = "Argent Data Receiver: Multi-Echo Installer";
            this.pnlUpgrade.ResumeLayout(false);
            this.pnlUpgrade.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel pnlUpgrade;
        private System.Windows.Forms.Label label9;
        /// <summary>
        /// Version value label, initialized to "-".
        /// </summary>
        private System.Windows.Forms.Label DataReceiverNew;
        private System.Windows.Forms.Label label12;
        /// <summary>
        /// Version value label, initialized to "-".
        /// </summary>
        private System.Windows.Forms.Label DataReceiverCurrent;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Marquee style, so it animates continuously without a progress value being set.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
    }
}
