/*
 * Checks that a local receiver service answers on port 5156 and, if it does, whether it is
 * licensed. check() probes the port with a plain socket. With no answer, it exits when neither
 * registry key exists and otherwise schedules a relaunch and shows the error panel. License data
 * arrives through CAClient callbacks that fill licenseCheck, demo, duration and connectionLimit,
 * which checklicense() classifies and records in whathappened. The license button starts the
 * utility and a one-second timer that, once the utility exits, requests fresh data, re-classifies
 * it and raises one of the two button events.
 */
using System;
using System.Net.Sockets;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using DraviTia;
using Microsoft.Win32;
using System.Reflection;
using System.IO;

namespace Wizard_Interface
{
	public class VELLENOInstallCheck : WizardPage
	{
		/// <summary>
		/// Client for the same localhost port that dataReceiver() probes; its handlers are the only
		/// code that writes demo, duration and connectionLimit.
		/// </summary>
		private CAClient receiverClient;
		/// <summary>
		/// dreceiver starts true and is set false only by check() when the service did not answer;
		/// Receiver exposes it.
		/// </summary>
		private bool demo, dreceiver = true;
		/// <summary>
		/// licenseCheck is 0 while a request is pending, 1 after a license response arrives, and -1
		/// when the request failed or the host was lost.
		/// </summary>
		private int duration, connectionLimit, licenseCheck;
		private Process licenseutil;
		private System.Windows.Forms.Timer bob;
		/// <summary>
		/// Set by checklicense(): true for a full license or a demo with days left, false
		/// otherwise; next() returns it.
		/// </summary>
		private bool whathappened = false;

		#region Properties

		public int LicenseCheck
		{
			get
			{
				return licenseCheck;
			}
		}

		public bool Receiver
		{
			get
			{
				return dreceiver;
			}
		}

		#endregion

		public event buttons VELLENOCheckButtonTime;
		public event buttons VELLENOCheckButtonTimeNext;

		#region Initializers
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel licensePanel;
		private System.Windows.Forms.Label licenseInfoLabel;
		private System.Windows.Forms.Button licensebutton;
		private System.Windows.Forms.Label launchLicenseLabel;
		private System.Windows.Forms.Panel errorPanel;

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VELLENOInstallCheck));
            this.errorPanel = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.licensePanel = new System.Windows.Forms.Panel();
            this.licenseInfoLabel = new System.Windows.Forms.Label();
            this.licensebutton = new System.Windows.Forms.Button();
            this.launchLicenseLabel = new System.Windows.Forms.Label();
            this.errorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.licensePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorPanel
            // 
            this.errorPanel.Controls.Add(this.pictureBox1);
            this.errorPanel.Controls.Add(this.label2);
            this.errorPanel.Controls.Add(this.label1);
            this.errorPanel.Location = new System.Drawing.Point(450, 12);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.Size = new System.Drawing.Size(55, 57);
            this.errorPanel.TabIndex = 5;
            this.errorPanel.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(38, 44);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(82, 85);
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(127, 93);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(348, 70);
            this.label2.TabIndex = 3;
            this.label2.Text = "The Torlalor VELLENO Data Receiver service is not running. The service has either been" +
                " paused or terminated. Please reboot your computer to restart the service.\r\n";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(126, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(352, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "VELLENO Data Receiver Service is Not Running!";
            // 
            // licensePanel
            // 
            this.licensePanel.Controls.Add(this.licenseInfoLabel);
            this.licensePanel.Controls.Add(this.licensebutton);
            this.licensePanel.Controls.Add(this.launchLicenseLabel);
            this.licensePanel.Location = new System.Drawing.Point(40, 28);
            this.licensePanel.Name = "licensePanel";
            this.licensePanel.Size = new System.Drawing.Size(404, 295);
            this.licensePanel.TabIndex = 4;
            this.licensePanel.Visible = false;
            // 
            // licenseInfoLabel
            // 
            this.licenseInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licenseInfoLabel.Location = new System.Drawing.Point(38, 44);
            this.licenseInfoLabel.Name = "licenseInfoLabel";
            this.licenseInfoLabel.Size = new System.Drawing.Size(369, 103);
            this.licenseInfoLabel.TabIndex = 5;
            this.licenseInfoLabel.Text = resources.GetString("licenseInfoLabel.Text");
            // 
            // licensebutton
            // 
            this.licensebutton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licensebutton.Location = new System.Drawing.Point(172, 184);
            this.licensebutton.Name = "licensebutton";
            this.licensebutton.Size = new System.Drawing.Size(152, 23);
            this.licensebutton.TabIndex = 4;
            this.licensebutton.Text = "Launch License Utility";
            this.licensebutton.UseVisualStyleBackColor = true;
            this.licensebutton.Click += new System.EventHandler(this.licensebutton_Click);
            // 
            // launchLicenseLabel
            // 
            this.launchLicenseLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.launchLicenseLabel.Location = new System.Drawing.Point(38, 147);
            this.launchLicenseLabel.Name = "launchLicenseLabel";
            this.launchLicenseLabel.Size = new System.Drawing.Size(319, 34);
            this.launchLicenseLabel.TabIndex = 3;
            this.launchLicenseLabel.Text = "Would you like to launch the licensing utility now in order to license your serve" +
                "r?";
            // 
            // VELLENOInstallCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(542, 405);
            this.Controls.Add(this.errorPanel);
            this.Controls.Add(this.licensePanel);
            this.Name = "VELLENOInstallCheck";
            this.Text = "VELLENO Install Check";
            this.errorPanel.ResumeLayout(false);
            this.errorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.licensePanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion


		public VELLENOInstallCheck()
		{
			InitializeComponent();
			receiverClient = new CAClient();
			receiverClient.IgnoreInvokeCheck = true;
			receiverClient.MessageReceived += new CAHostMessageReceived(receiverClient_MessageReceived);
			receiverClient.HostConnected += new CAHostConnected(receiverClient_HostConnected);
			receiverClient.HostLost += new CAHostLost(receiverClient_HostLost);
			receiverClient.connect("localhost", 5156);
		}

		/// <summary>
		/// Setting -1 ends the wait loop in bob_Tick and makes checklicense() return true without
		/// reading the license fields.
		/// </summary>
		bool receiverClient_HostLost()
		{
			licenseCheck = -1;
			return true;
		}

		/// <summary>
		/// Requests license data as soon as the connection is up; a send failure is logged and
		/// marked by licenseCheck -1.
		/// </summary>
		CAMessage receiverClient_HostConnected()
		{
			try
			{
                receiverClient.Send(new CALicenseMessage(OperationMode.GetParameter));
			}
			catch(Exception e)
			{
				SimpleLogger.writeLog("Failed to retrieve licensing information.");
				SimpleLogger.writeLog(e.Message);
				licenseCheck = -1;
			}
			return null;
		}

		/// <summary>
		/// Only CALicenseMessage messages whose Operation is Response are used; they copy the
		/// license fields and set licenseCheck to 1, which ends the wait in bob_Tick.
		/// </summary>
		CAMessage receiverClient_MessageReceived(CAMessage msg)
		{
			switch(msg.Type)
			{
				case CAMessageType.CALicenseMessage:
					if(((CALicenseMessage)msg).Operation == OperationMode.Response)
					{
				        licenseCheck = 1;
				        demo = ((CALicenseMessage)msg).DemoMode;
				        duration = ((CALicenseMessage)msg).DemoDuration;
				        connectionLimit = ((CALicenseMessage)msg).ConnectionLimit;
					}
					break;
			}
			return null;
		}

		/// <summary>
		/// Returns true whenever a panel is shown (the license prompt or the service error) and
		/// false when the license already suffices, in which case the client is shut down here.
		/// </summary>
		public override bool check()
		{
			//Licensing stuff, also checks to make sure the data receiver is running, if not there really isn't a point

			if(dataReceiver())
			{
				if(checklicense().Equals(false))
				{
					SimpleLogger.writeLog("Prompting user to launch license utility.");
					this.licenseInfoLabel.Visible = true;
					this.licensebutton.Visible = true;
					licensePanel.Dock = System.Windows.Forms.DockStyle.Fill;
					licensePanel.Show();
					errorPanel.Visible = false;
					return true;
				}
				receiverClient.ShutDown();
				return false;
			}
			else
			{
				// The key is looked up both natively and under Wow6432Node; only when both are
				// missing does the wizard exit.
				if(Registry.LocalMachine.OpenSubKey("SOFTWARE\\LANMELIN") == null && Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\LANMELIN") == null)
				{
					MessageBox.Show("Torlalor VELLENO Services have not been installed on this machine." +
						" Please install them before continuing with this wizard. This wizard will now exit.", 
						"Torlalor VELLENO Services Not Installed", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					SimpleLogger.writeLog("VELLENO is not installed. Wizard closing...");
					SimpleLogger.closeUpShop();
					receiverClient.ShutDown();
					Environment.Exit(0);
				}
				else
				{
					// Registers this executable under the current user's RunOnce key so Windows
					// starts it once at the next logon; the key is created when missing.
					RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce",true);
					if(key == null)
					{
						key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunOnce");
					}
					key.SetValue("RestartToLaunch", Assembly.GetExecutingAssembly().Location);
					key.Close();
					
					SimpleLogger.writeLog("Data Receiver service is not running. DID NOT write program shortcut into startup folder. Wizard closing...");
					this.errorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
					this.errorPanel.Show();
					
				}
				dreceiver = false;
				return true;
			}
		}

		public void shutDown()
		{
			receiverClient.ShutDown();
		}

		public void resend()
		{
			try
			{
                receiverClient.Send(new CALicenseMessage(OperationMode.GetParameter));
			}
			catch(Exception e)
			{
				SimpleLogger.writeLog("Failed to retrieve licensing information.");
				SimpleLogger.writeLog(e.Message);
				licenseCheck = -1;
			}
		}

		public bool getWhatHappened()
		{
			return whathappened;
		}



		/// <summary>
		/// Always shuts the client down, exits the process when the service error panel is showing,
		/// and otherwise returns whathappened.
		/// </summary>
		public override bool next()
		{
			receiverClient.ShutDown();
			if(errorPanel.Visible == true)
			{
				SimpleLogger.closeUpShop();
				Environment.Exit(0);
			}

			if(whathappened == false)
			{
				return false;
			}
			return true;
			
		}

		/// <summary>
		/// Connects a plain TCP socket to localhost:5156 only to learn whether something listens; a
		/// refused connection throws, is logged and yields false.
		/// </summary>
		private bool dataReceiver()
		{
			try
			{
				using(Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
				{
					s.Connect("localhost",5156);

					if(s.Connected)
					{
						s.Close();
						return true;
					}
				}
			}
			catch(Exception e)
			{
				SimpleLogger.writeLog(e.Message);
				return false;
			}
			return false;
		}

		/// <summary>
		/// Classification from the fields of the last license response: licenseCheck -1 gives true
		/// without touching whathappened; connectionLimit of 1 or more without demo gives true;
		/// demo with duration above 0 gives false with whathappened true; anything else, such as
		/// connectionLimit 0 with demo false, gives false with whathappened false.
		/// </summary>
		private bool checklicense()
		{
			//true means dohickey can run, false means it should not
			try
			{
				if(licenseCheck == -1)
				{
					return true;
				}
				if(connectionLimit >= 1 && demo == false)
				{
					SimpleLogger.writeLog("Server is fully licensed.");
					whathappened = true;
					return true;
				}
				else if(demo == true && duration > 0)
				{
					whathappened = true;
					SimpleLogger.writeLog("Server is in demo mode.");
					licenseInfoLabel.Text = "Your PC currently has a demo license. Demo time remaining is " + duration +
						" days. Once the demo period expires, your JetScan briraRa will no longer be able to connect " + 
						"until you license your PC.";
					return false;
				}
				else
				{
					whathappened = false;
					SimpleLogger.writeLog("Server is not licensed.");
					licenseInfoLabel.Text = "Your PC is not currently licensed. Your PC must be licensed in order for" +
						" your JetScan briraRa to connect.\n\n" +
						"If you choose to skip licensing now, the wizard will skip to Log Collection and then terminate.";
					return false;
				}
			}
			catch
			{
				SimpleLogger.writeLog("Failed to retreive license information, so check license did not run.");
				return true;
			}
			
		}

		/// <summary>
		/// Starts the utility by a relative file name, found in the executable's folder set as the
		/// current directory just before; VELLENOCheckButtonTime(false) and the disabled button stay in
		/// effect until the timer sees the utility exit.
		/// </summary>
		private void licensebutton_Click(object sender, EventArgs e)
		{
			//launch the license utility
			try
			{
				Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.ExecutablePath));
				licenseutil = new Process();
				licenseutil.StartInfo.FileName = "VELLENOLicensingUtility.exe";
				licenseutil.Start();

				bob = new System.Windows.Forms.Timer();
				bob.Interval = 1000;
				bob.Tick += new EventHandler(bob_Tick);
				bob.Enabled = true;
				SimpleLogger.writeLog("Launched License Utility.");

				VELLENOCheckButtonTime(false);
				licensebutton.Enabled = false;
			}
			catch(Exception x)
			{
				MessageBox.Show("Failed to launch License Utility");
				SimpleLogger.writeLog("Failed to launch License Utility. " + x.Message);
				return;
			}

		}

		/// <summary>
		/// Polls once a second. After the utility exits, it resets licenseCheck to 0, asks for
		/// license data and sleeps in 500 ms steps until a handler sets 1 or -1, then stops the
		/// timer and re-classifies.
		/// </summary>
		private void bob_Tick(object sender, EventArgs e)
		{
			if(licenseutil.HasExited)
			{
				licenseCheck = 0;
				receiverClient.Send(new CALicenseMessage(OperationMode.GetParameter));
				while(licenseCheck == 0)
				{
					Thread.Sleep(500);
				}
				bob.Enabled = false;
				licensebutton.Enabled = true;
				
				if(checklicense() == true)
				{
					licenseInfoLabel.Text = "You have successfully licensed your PC. Press next to continue with the wizard.";
					licensebutton.Visible = false;
					SimpleLogger.writeLog("User launched licensing utility and licensed their VELLENO server.");
					launchLicenseLabel.Visible = false;
					VELLENOCheckButtonTime(true);
				}
				else
				{
					// A false result with whathappened true means an active demo, which still
					// raises VELLENOCheckButtonTime(true); an unlicensed result raises
					// VELLENOCheckButtonTimeNext instead.
					if(whathappened == true)
					{
						licenseInfoLabel.Text = "Your PC currently has a demo license. Once the demo period expires, your JetScan briraRa will no longer be able to connect " + 
						"until you license your PC.";
						VELLENOCheckButtonTime(true);
						SimpleLogger.writeLog("User launched licensing utility and started a demo period.");
					}
					else
					{
						VELLENOCheckButtonTimeNext(true);
						SimpleLogger.writeLog("User launched licensing utility and did not license server.");
					}
				}
			}
		}
	}

}
