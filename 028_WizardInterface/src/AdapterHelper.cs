/*
 * Helps find the network adapter the JetScan briraRa is plugged into. It notes the link state of every
 * Ethernet adapter when it opens and asks the user to unplug (or plug in) the device's cable; a timer
 * compares the link states each half second, and the first adapter whose state changes is handed to
 * adapterdecision before the form closes. Cancel closes it without a decision.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace Wizard_Interface
{
    public class AdapterHelper : Form
    {
        public event BestAdapter adapterdecision;

        private Label instructionLabel;
        private Label statusLabel;
        private Button cancel;
        private Timer watch;
        private Dictionary<string, OperationalStatus> linkStates;

        public AdapterHelper()
        {
            InitializeComponent();
            linkStates = readLinkStates();
            statusLabel.Text = "Watching " + linkStates.Count + " adapter(s)...";
            watch.Enabled = true;
        }

        private void InitializeComponent()
        {
            this.instructionLabel = new Label();
            this.statusLabel = new Label();
            this.cancel = new Button();
            this.watch = new Timer();
            this.SuspendLayout();
            this.instructionLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.instructionLabel.Location = new Point(38, 44);
            this.instructionLabel.Name = "instructionLabel";
            this.instructionLabel.Size = new Size(420, 90);
            this.instructionLabel.Text = "Unplug the network cable that connects your JetScan briraRa to this PC, or plug it in if it is unplugged. " +
                "The adapter whose connection changes is the one the device uses.";
            this.statusLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.statusLabel.Location = new Point(38, 150);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(420, 40);
            this.cancel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cancel.Location = new Point(214, 285);
            this.cancel.Name = "cancel";
            this.cancel.Size = new Size(129, 29);
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = true;
            this.cancel.Click += new EventHandler(this.cancel_Click);
            this.watch.Interval = 500;
            this.watch.Tick += new EventHandler(this.watch_Tick);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(542, 405);
            this.Controls.Add(this.instructionLabel);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.cancel);
            this.Name = "AdapterHelper";
            this.Text = "Identify Adapter";
            this.ResumeLayout(false);
        }

        private static Dictionary<string, OperationalStatus> readLinkStates()
        {
            Dictionary<string, OperationalStatus> states = new Dictionary<string, OperationalStatus>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType.ToString().Equals("Ethernet"))
                    states[nic.Name] = nic.OperationalStatus;
            }
            return states;
        }

        private void watch_Tick(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, OperationalStatus> state in readLinkStates())
            {
                OperationalStatus before;
                if (linkStates.TryGetValue(state.Key, out before) && before != state.Value)
                {
                    watch.Enabled = false;
                    SimpleLogger.writeLog("Adapter helper saw " + state.Key + " go from " + before + " to " + state.Value + ".");
                    adapterdecision(state.Key);
                    this.Close();
                    return;
                }
            }
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            watch.Enabled = false;
            this.Close();
        }
    }
}
