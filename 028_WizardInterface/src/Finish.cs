/*
 * The last wizard page, which offers to open the local web app and to create shortcuts to it.
 * check looks in the registry for signs that the web part is installed, and only then shows the
 * panel of choices. next acts on the ticked boxes only while that panel is visible. It always
 * removes the wizard's own startup links, so the wizard does not start again at the next logon.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Wizard_Interface
{
    using System.Windows.Forms;
    using System.Drawing;
    using System.IO;

    public class Finish : WizardPage
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        private Panel checkBoxPanel;
        private CheckBox desktopShortcut;
        private CheckBox launchVELLENO;
        private Label label3;
        private CheckBox startMenuShortcut;

        public Finish()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the working directory to the executable's folder, then tries three registry keys in
        /// turn and uses the first one that opens. The choices panel is shown if any value name
        /// contains either marker. If no key opens, the panel stays hidden, and next then skips
        /// every option.
        /// </summary>
        public override bool check()
        {
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.ExecutablePath));
            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\CAI");
            if (key == null)
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\CAI");
            }
            if (key == null)
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TorlalorCynono\VELLENO\SNDWeb");
            }
            if (key != null)
            {
                foreach (string str in key.GetValueNames())
                {
                    if (str.Contains("INSTALLWEB") || str.Contains("DatabaseConnection"))
                    {
                        this.checkBoxPanel.Show();
                    }
                }
                key.Close();
            }

            return true;
        }

        /// <summary>
        /// Writes an Internet shortcut file to the desktop that points at the local web app. An
        /// existing file with the same name is overwritten.
        /// </summary>
        private void createShortcut()
        {
            string desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            using (StreamWriter writer = new StreamWriter(Path.Combine(desktopDir, "Torlalor VELLENO.url")))
            {
                writer.WriteLine("[InternetShortcut]");
                writer.WriteLine("URL=http://localhost/imsweb");
                writer.Flush();
            }
        }

        private void VELLENOLaunch()
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = "iexplore.exe";
            info.Arguments = "http://localhost/imsweb";
            using (Process process = new Process())
            {
                process.StartInfo = info;
                process.Start();
            }
        }

        /// <summary>
        /// Runs the three options in a fixed order: launch, desktop shortcut, Start menu shortcut.
        /// The startup cleanup runs even when the panel is hidden. next always returns true, so the
        /// wizard can move on.
        /// </summary>
        public override bool next()
        {
            if (this.checkBoxPanel.Visible)
            {
                if (this.launchVELLENO.Checked)
                {
                    this.VELLENOLaunch();
                }
                if (this.desktopShortcut.Checked)
                {
                    this.createShortcut();
                }
                if (this.startMenuShortcut.Checked)
                {
                    this.startmenu();
                }
            }
            this.deleteStartup();
            return true;
        }

        /// <summary>
        /// Builds the all-users Start menu Programs path from the drive letter of the current Start
        /// menu folder. Major version 5 uses the Documents and Settings layout, and every other
        /// version uses ProgramData. The company subfolder is created if it is missing, and then
        /// the same kind of .url file as the desktop shortcut is written there.
        /// </summary>
        public void startmenu()
        {
            string specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            // Keeps only the first character, which is the drive letter. For example, a path on C:
            // yields "C", and ":\ProgramData\..." is then added to it. Where the folder is unknown
            // (Linux gives ""), C is taken.
            specialFolder = specialFolder.Length > 0 ? specialFolder.Substring(0, 1) : "C";
            OperatingSystem oSInfo = Environment.OSVersion;
            if (oSInfo.Version.Major == 5)
            {
                specialFolder = specialFolder + @":\Documents and Settings\All Users\Start Menu\Programs\";
            }
            else
            {
                specialFolder = specialFolder + @":\ProgramData\Microsoft\Windows\Start Menu\Programs\";
            }
            specialFolder = specialFolder + @"Torlalor Cynono";
            specialFolder = specialFolder.Replace('\\', Path.DirectorySeparatorChar);

            if(!Directory.Exists(specialFolder))
                Directory.CreateDirectory(specialFolder);

            using (StreamWriter writer = new StreamWriter(Path.Combine(specialFolder, "Torlalor VELLENO.url")))
            {
                writer.WriteLine("[InternetShortcut]");
                writer.WriteLine("URL=http://localhost/imsweb");
                writer.Flush();
            }    
        }


        /// <summary>
        /// Deletes the .lnk files in the all-users Startup folder whose full path contains either
        /// form of the wizard's name. Any failure, such as a missing folder, is shown in a message
        /// box and does not stop next.
        /// </summary>
        private void deleteStartup()
        {
            try
            {
                String specialFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                specialFolder = specialFolder.Length > 0 ? specialFolder.Substring(0, 1) : "C";
                OperatingSystem oSInfo = Environment.OSVersion;
                // Here every version up to 5 uses the Documents and Settings layout, while
                // startmenu picks that layout only for exactly 5.
                if (oSInfo.Version.Major <= 5)
                {
                    specialFolder = specialFolder + @":\Documents and Settings\All Users\Start Menu\Programs\Startup";
                }
                else
                {
                    specialFolder = specialFolder + @":\ProgramData\Microsoft\Windows\Start Menu\Programs\Startup";
                }
                DirectoryInfo startupDir = new DirectoryInfo(specialFolder.Replace('\\', Path.DirectorySeparatorChar));
                FileInfo[] lnks = startupDir.GetFiles("*.lnk");
                foreach (FileInfo lnkFile in lnks)
                {
                    if (lnkFile.FullName.Contains("VELLENO Setup Wizard") || lnkFile.FullName.Contains("VELLENOSetupWizard"))
                    {
                        File.Delete(lnkFile.FullName);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public string GetShortcutTargetFile(string shortcutFilename)
        {
            return string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.checkBoxPanel = new Panel();
            this.startMenuShortcut = new CheckBox();
            this.desktopShortcut = new CheckBox();
            this.launchVELLENO = new CheckBox();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.checkBoxPanel.SuspendLayout();
            base.SuspendLayout();
            this.checkBoxPanel.Controls.Add(this.startMenuShortcut);
            this.checkBoxPanel.Controls.Add(this.desktopShortcut);
            this.checkBoxPanel.Controls.Add(this.launchVELLENO);
            this.checkBoxPanel.Controls.Add(this.label3);
            this.checkBoxPanel.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.checkBoxPanel.Location = new Point(0x2a, 0xa3);
            this.checkBoxPanel.Name = "checkBoxPanel";
            this.checkBoxPanel.Size = new Size(360, 0xa6);
            this.checkBoxPanel.TabIndex = 2;
            this.checkBoxPanel.Visible = false;
            this.startMenuShortcut.AutoSize = true;
            this.startMenuShortcut.Checked = true;
            this.startMenuShortcut.CheckState = CheckState.Checked;
            this.startMenuShortcut.Location = new Point(0x10, 110);
            this.startMenuShortcut.Name = "startMenuShortcut";
            this.startMenuShortcut.Size = new Size(0xb8, 20);
            this.startMenuShortcut.TabIndex = 3;
            this.startMenuShortcut.Text = "Create Start Menu Shortcut";
            this.startMenuShortcut.UseVisualStyleBackColor = true;
            this.desktopShortcut.AutoSize = true;
            this.desktopShortcut.Checked = true;
            this.desktopShortcut.CheckState = CheckState.Checked;
            this.desktopShortcut.Location = new Point(0x10, 0x54);
            this.desktopShortcut.Name = "desktopShortcut";
            this.desktopShortcut.Size = new Size(0xb3, 20);
            this.desktopShortcut.TabIndex = 1;
            this.desktopShortcut.Text = "Create a Desktop Shortcut";
            this.desktopShortcut.UseVisualStyleBackColor = true;
            this.launchVELLENO.AutoSize = true;
            this.launchVELLENO.Checked = true;
            this.launchVELLENO.CheckState = CheckState.Checked;
            this.launchVELLENO.Location = new Point(0x10, 0x3a);
            this.launchVELLENO.Name = "launchVELLENO";
            this.launchVELLENO.Size = new Size(0x60, 20);
            this.launchVELLENO.TabIndex = 0;
            this.launchVELLENO.Text = "Launch VELLENO";
            this.launchVELLENO.UseVisualStyleBackColor = true;
            this.label3.Location = new Point(-3, 15);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x157, 40);
            this.label3.TabIndex = 2;
            this.label3.Text = "When the wizard closes, would you like to launch the VELLENO webpage and create appropriate shortcuts?";
            this.label2.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(0x27, 0x74);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x173, 0x35);
            this.label2.TabIndex = 1;
            this.label2.Text = "The JetScan briraRa and PC are now properly configured for use. Thank you for choosing Torlalor Cynono.";
            this.label1.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(0x26, 0x2c);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x18d, 0x3a);
            this.label1.TabIndex = 0;
            this.label1.Text = "This completes the Torlalor briraRa Connection Wizard.";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1dc, 0x165);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.checkBoxPanel);
            base.Controls.Add(this.label1);
            base.Name = "Finish";
            this.Text = "Finish";
            this.checkBoxPanel.ResumeLayout(false);
            this.checkBoxPanel.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
