/*
 * Fills a wizard page with the machine's wired adapters and picks one to recommend. check() reads
 * the registry to collect the names of adapters whose MediaSubType is 2. It then lists every
 * Ethernet-type interface not among them and selects a recommendation; when none qualifies it
 * shows the error panel instead. next() either reruns check() from the error panel or requires a
 * selection, after which getAdapter() returns it. The helper button embeds an AdapterHelper form
 * whose adapterdecision callback fixes the selection and whose closing restores the list, with
 * buttonTime raised false and then true around it.
 */
using System;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using DraviTia;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;

namespace Wizard_Interface
{
	public class NetworkDetector : WizardPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label instructionLabel;
		private System.Windows.Forms.Panel okpanel;
		private System.Windows.Forms.Panel errorpanel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label errorTitle;
		private System.Windows.Forms.Button identify;
		private System.Windows.Forms.Label mustChooseLabel;
		private System.Windows.Forms.ListBox netadapters;
		private System.Windows.Forms.Label identifyLabel;
		private System.Windows.Forms.Label errorLabel;
		/// <summary>
		/// Backing delegate for buttonTime; help_Click and helperClosed invoke it directly, so a
		/// handler must be attached before the helper button is used.
		/// </summary>
		private buttons b;

		#region Initializers

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkDetector));
            this.okpanel = new System.Windows.Forms.Panel();
            this.mustChooseLabel = new System.Windows.Forms.Label();
            this.instructionLabel = new System.Windows.Forms.Label();
            this.identifyLabel = new System.Windows.Forms.Label();
            this.netadapters = new System.Windows.Forms.ListBox();
            this.identify = new System.Windows.Forms.Button();
            this.errorpanel = new System.Windows.Forms.Panel();
            this.errorLabel = new System.Windows.Forms.Label();
            this.errorTitle = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.okpanel.SuspendLayout();
            this.errorpanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // okpanel
            // 
            this.okpanel.Controls.Add(this.mustChooseLabel);
            this.okpanel.Controls.Add(this.instructionLabel);
            this.okpanel.Controls.Add(this.identifyLabel);
            this.okpanel.Controls.Add(this.netadapters);
            this.okpanel.Controls.Add(this.identify);
            this.okpanel.Location = new System.Drawing.Point(22, 21);
            this.okpanel.Name = "okpanel";
            this.okpanel.Size = new System.Drawing.Size(372, 328);
            this.okpanel.TabIndex = 3;
            this.okpanel.Visible = false;
            // 
            // mustChooseLabel
            // 
            this.mustChooseLabel.AutoSize = true;
            this.mustChooseLabel.Font = new System.Drawing.Font("Rockwell", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mustChooseLabel.ForeColor = System.Drawing.Color.Black;
            this.mustChooseLabel.Location = new System.Drawing.Point(38, 81);
            this.mustChooseLabel.Name = "mustChooseLabel";
            this.mustChooseLabel.Size = new System.Drawing.Size(391, 18);
            this.mustChooseLabel.TabIndex = 4;
            this.mustChooseLabel.Text = "You must select an adapter for VELLENO communication.";
            this.mustChooseLabel.Visible = false;
            // 
            // instructionLabel
            // 
            this.instructionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.instructionLabel.Location = new System.Drawing.Point(38, 58);
            this.instructionLabel.Name = "instructionLabel";
            this.instructionLabel.Size = new System.Drawing.Size(305, 52);
            this.instructionLabel.TabIndex = 0;
            this.instructionLabel.Text = "Select an adpater to configure of VELLENO server communication.";
            // 
            // identifyLabel
            // 
            this.identifyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.identifyLabel.Location = new System.Drawing.Point(38, 215);
            this.identifyLabel.Name = "identifyLabel";
            this.identifyLabel.Size = new System.Drawing.Size(305, 67);
            this.identifyLabel.TabIndex = 6;
            this.identifyLabel.Text = "If you are unsure as to which adapter your JetScan briraRa is currently connected to," +
                " please use the \"Help Me Identify\" button to the find the adapter.";
            // 
            // netadapters
            // 
            this.netadapters.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.netadapters.FormattingEnabled = true;
            this.netadapters.ItemHeight = 16;
            this.netadapters.Location = new System.Drawing.Point(41, 112);
            this.netadapters.Name = "netadapters";
            this.netadapters.Size = new System.Drawing.Size(275, 68);
            this.netadapters.TabIndex = 5;
            // 
            // identify
            // 
            this.identify.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.identify.Location = new System.Drawing.Point(214, 285);
            this.identify.Name = "identify";
            this.identify.Size = new System.Drawing.Size(129, 29);
            this.identify.TabIndex = 3;
            this.identify.Text = "Help Me Identfiy";
            this.identify.UseVisualStyleBackColor = true;
            this.identify.Click += new System.EventHandler(this.help_Click);
            // 
            // errorpanel
            // 
            this.errorpanel.Controls.Add(this.errorLabel);
            this.errorpanel.Controls.Add(this.errorTitle);
            this.errorpanel.Controls.Add(this.pictureBox1);
            this.errorpanel.Location = new System.Drawing.Point(424, 133);
            this.errorpanel.Name = "errorpanel";
            this.errorpanel.Size = new System.Drawing.Size(106, 108);
            this.errorpanel.TabIndex = 4;
            this.errorpanel.Visible = false;
            // 
            // errorLabel
            // 
            this.errorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.errorLabel.Location = new System.Drawing.Point(149, 100);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(270, 185);
            this.errorLabel.TabIndex = 2;
            this.errorLabel.Text = resources.GetString("errorLabel.Text");
            // 
            // errorTitle
            // 
            this.errorTitle.AutoSize = true;
            this.errorTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.errorTitle.Location = new System.Drawing.Point(145, 44);
            this.errorTitle.Name = "errorTitle";
            this.errorTitle.Size = new System.Drawing.Size(245, 20);
            this.errorTitle.TabIndex = 1;
            this.errorTitle.Text = "No Ethernet Adapters Found!";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(38, 44);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(76, 72);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // NetworkDetector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(542, 405);
            this.Controls.Add(this.okpanel);
            this.Controls.Add(this.errorpanel);
            this.Name = "NetworkDetector";
            this.Text = "Network";
            this.okpanel.ResumeLayout(false);
            this.okpanel.PerformLayout();
            this.errorpanel.ResumeLayout(false);
            this.errorpanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Add and remove swap the delegate with Interlocked.CompareExchange and retry whenever
        /// another thread changed b between the read and the swap, so no concurrent subscription or
        /// removal is lost.
        /// </summary>
        public event buttons buttonTime
        {
            add
            {
                buttons b2;
                buttons b1 = this.b;
                do
                {
                    b2 = b1;
                    buttons b3 = (buttons)Delegate.Combine(b2, value);
                    b1 = System.Threading.Interlocked.CompareExchange(ref this.b, b3, b2);
                }
                while (b1 != b2);
            }
            remove
            {
                buttons b2;
                buttons b1 = this.b;
                do
                {
                    b2 = b1;
                    buttons b3 = (buttons)Delegate.Remove(b2, value);
                    b1 = System.Threading.Interlocked.CompareExchange(ref this.b, b3, b2);
                }
                while (b1 != b2);
            }
        }
		public NetworkDetector()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Resets the labels and the list on every run, so it can be called again from next() while
		/// the error panel is showing; it returns false only when no adapter qualifies.
		/// </summary>
		public override bool check()
		{
			instructionLabel.Visible = true;
			identify.Visible = true;
			identifyLabel.Visible = true;
			netadapters.Enabled = true;
			mustChooseLabel.Visible = false;

			NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
			string upadapter = null;

            
			List<string> wirelessadapters = new List<string>();
			Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.ExecutablePath));

			//catch registry exceptions as unauthorized users will be hosed
			try
			{
				// If this key is missing or cannot be read, wirelessadapters stays empty and every
				// Ethernet-type interface gets listed.
				string adaptersKey = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}";

				using(RegistryKey connectionKey = Registry.LocalMachine.OpenSubKey(adaptersKey))

				if(connectionKey != null)
				{
					foreach(string subkeyName in connectionKey.GetSubKeyNames())
					{
						using(RegistryKey subKey = Registry.LocalMachine.OpenSubKey(adaptersKey + "\\" + subkeyName))
						if(subKey != null)
						{
							foreach(string subsubKeyName in subKey.GetSubKeyNames())
							{
								using(RegistryKey subsubKey = Registry.LocalMachine.OpenSubKey(adaptersKey + "\\" + subkeyName + "\\" + subsubKeyName))
								if(subsubKey != null)
								{
									foreach(string key in subsubKey.GetValueNames())
									{
										if(key.Equals("MediaSubType") && subsubKey.GetValue(key).ToString().Equals("2")) //2 means wireless
										{
											// These registry names are matched against
											// NetworkInterface.Name below, so an adapter is
											// excluded only when both names are identical.
											wirelessadapters.Add(subsubKey.GetValue("Name").ToString());
										}
									}
								}
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				SimpleLogger.writeLog("Failed to open registry to sort out wireless adapters. " + e.Message);
			}

			netadapters.Items.Clear();
			foreach(NetworkInterface nic in nics)
			{
                
				// An interface enters the list box only when its type is Ethernet and its name is
				// not in the wireless list.
				if(nic.NetworkInterfaceType.ToString().Equals("Ethernet") && !wirelessadapters.Contains(nic.Name))
				{
					netadapters.Items.Add(nic.Name);

					IPInterfaceProperties ipprop = nic.GetIPProperties();
					IPv4InterfaceProperties ipprop2 = nic.Supports(NetworkInterfaceComponent.IPv4) ? ipprop.GetIPv4Properties() : null;

					// Selection precedence: inside the loop the last up adapter with DHCP off is
					// selected, after the loop the last adapter reporting Down overrides that, and
					// a single listed adapter is always selected. Example: A up with DHCP, B up
					// with a static address and C down gives B during the loop and C at the end.
					if(nic.OperationalStatus.ToString().Equals("Down"))
					{
						upadapter = nic.Name;
					}
					else
					{
						if(ipprop2 != null && ipprop2.IsDhcpEnabled.Equals(false))
						{
							netadapters.SelectedIndex = netadapters.FindStringExact(nic.Name);
							instructionLabel.Text = "The highlighted adapter is best suited to use for briraRa Communication. It is recommended that you use the highlighted adapter.";
							SimpleLogger.writeLog(nic.Name + " was the initially recommended network adapter.");
						}
					}

				}
			}

			if(upadapter != null)
			{
				netadapters.SelectedItem = upadapter;
				instructionLabel.Text = "The highlighted adapter is best suited for briraRa Communication. It is recommended that you use the highlighted adapter.";
				SimpleLogger.writeLog(upadapter + " was the initially recommended network adapter.");
			}

			// With only one adapter there is nothing to identify, so the helper button and its
			// hint are hidden.
			if(netadapters.Items.Count == 1)
			{
				identifyLabel.Visible = false;
				identify.Visible = false;
				netadapters.SelectedIndex = 0;
				instructionLabel.Text = "The highlighted adapter is best suited for briraRa Communication. It is recommended that you use the highlighted adapter.";
				SimpleLogger.writeLog("Only one network adapter found.");
			}

			// With no adapters the error panel replaces the list, and next() rescans while that
			// panel is visible.
			if(netadapters.Items.Count == 0)
			{
				okpanel.Hide();
				errorpanel.Dock = System.Windows.Forms.DockStyle.Fill;
				errorpanel.Show();
				errorpanel.Visible = true;
				SimpleLogger.writeLog("No network adapters were found.");
				return false;
			}
			okpanel.Dock = System.Windows.Forms.DockStyle.Fill;
			okpanel.Show();

			return true;
		}

		/// <summary>
		/// From the error panel it returns true only if the rescan found adapters; otherwise it
		/// returns false and shows mustChooseLabel until an adapter is selected.
		/// </summary>
		public override bool next()
		{
			if(errorpanel.Visible.Equals(true))
			{
				errorpanel.Hide();

				if(!check())
				{
					return false; //found no new adapters
				}
				return true;//found new adapters
			}
			else
			{
				if(netadapters.SelectedIndex == -1)
				{
			
					instructionLabel.Visible = false;
					mustChooseLabel.Visible = true;
					return false;
				}
				else
				{
					instructionLabel.Visible = true;
					mustChooseLabel.Visible = false;
					return true;
				}
			}
		}

		/// <summary>
		/// Hosts AdapterHelper as a borderless child form filling this page in place of okpanel;
		/// b(false) is raised before it is shown and helperClosed raises b(true) when it closes.
		/// </summary>
		private void help_Click(object sender, EventArgs e)
		{
			AdapterHelper form2 = new AdapterHelper();
			form2.adapterdecision += new BestAdapter(setRecommendedAdapter);
			form2.FormClosed += new FormClosedEventHandler(helperClosed);
			form2.TopLevel = false;
			this.Controls.Add(form2);
			form2.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			form2.Parent = this;
			form2.Dock = System.Windows.Forms.DockStyle.Fill;
			okpanel.Hide();
			b(false);
			form2.Show();
			
		}

		/// <summary>
		/// Selects the helper's choice and disables the list and the helper button so that choice
		/// stays fixed for next() and getAdapter().
		/// </summary>
		private void setRecommendedAdapter(string recommendedAdapter)
		{
			netadapters.SelectedItem = recommendedAdapter;
			netadapters.Enabled = false;
			mustChooseLabel.Visible = false;
			instructionLabel.Visible = true;
			instructionLabel.Text = recommendedAdapter + " has been identified as the best adapter for VELLENO communication." + 
				" Please press next to continue.";
			identify.Visible = false;
			identifyLabel.Visible = false;
		}

		/// <summary>
		/// Precondition: an item must be selected, which next() requires before returning true;
		/// with SelectedIndex at -1 the indexer throws.
		/// </summary>
		public string getAdapter()
		{
			return netadapters.Items[netadapters.SelectedIndex].ToString();
		}

		private void helperClosed(object sender, FormClosedEventArgs e)
		{
			okpanel.Show();
			b(true);
		}
	}
}
