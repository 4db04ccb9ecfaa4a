/*
 * The wizard's main window. It hosts the pages as borderless child forms in the order Welcome,
 * VELLENOInstallCheck, NetworkDetector, IPSetup, LogCollection and Finish, with BACK and NEXT buttons
 * and a tree of the steps. Entering a page runs its check(); NEXT runs its next() and moves on when it
 * allows. The install check is skipped when its check() finds the licence fine, and its next() returning
 * false (not licensed) jumps to LogCollection, as its text says; Welcome finding devices already active
 * jumps there too. BACK returns to the page shown before. The pages' events switch the buttons and mark
 * the tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Wizard_Interface
{
    public class WizardMain : Form
    {
        /// <summary>
        /// Tree node numbers of the pages. LogCollection reports its failure as node 9
        /// (LogCollection.LogFailTreeTime), so the numbers between IPSetup and LogCollection belong to
        /// pages that are not in the tree.
        /// </summary>
        private static readonly int[] stepNumbers = { 0, 1, 2, 3, 9, 10 };
        private static readonly string[] stepNames = { "Welcome", "VELLENO Check", "Network Adapter", "PC IP Address", "Log Collection", "Finish" };

        private TreeView steps;
        private Panel pagePanel;
        private Button back;
        private Button nextButton;

        private Welcome welcome;
        private VELLENOInstallCheck installCheck;
        private NetworkDetector networkDetector;
        private IPSetup ipSetup;
        private LogCollection logCollection;
        private Finish finish;
        private Form[] pages;
        private int current;
        private Stack<int> shown = new Stack<int>();

        public WizardMain(string[] args)
        {
            InitializeComponent();
            SimpleLogger.writeLog("Connection Wizard started.");

            welcome = new Welcome();
            installCheck = new VELLENOInstallCheck();
            networkDetector = new NetworkDetector();
            ipSetup = new IPSetup(networkDetector);
            logCollection = new LogCollection();
            finish = new Finish();
            installCheck.VELLENOCheckButtonTime += new buttons(setButtons);
            installCheck.VELLENOCheckButtonTimeNext += new buttons(setNextButton);
            networkDetector.buttonTime += new buttons(setButtons);
            ipSetup.IPButtonTime += new buttons(setButtons);
            logCollection.LogFailTreeTime += new failUpdateTree(failStep);
            logCollection.LogDoneTreeTime += new updateTree(unmarkStep);

            pages = new Form[] { welcome, installCheck, networkDetector, ipSetup, logCollection, finish };
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].TopLevel = false;
                pages[i].FormBorderStyle = FormBorderStyle.None;
                pages[i].Dock = DockStyle.Fill;
                pagePanel.Controls.Add(pages[i]);
                steps.Nodes.Add(stepNumbers[i].ToString(), stepNames[i]);
            }
            enter(0);
        }

        private void InitializeComponent()
        {
            this.steps = new TreeView();
            this.pagePanel = new Panel();
            this.back = new Button();
            this.nextButton = new Button();
            this.SuspendLayout();
            this.steps.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.steps.HideSelection = false;
            this.steps.Location = new Point(0, 0);
            this.steps.Name = "steps";
            this.steps.ShowLines = false;
            this.steps.ShowRootLines = false;
            this.steps.Size = new Size(170, 405);
            this.steps.TabStop = false;
            this.steps.BeforeSelect += new TreeViewCancelEventHandler(this.steps_BeforeSelect);
            this.pagePanel.Location = new Point(170, 0);
            this.pagePanel.Name = "pagePanel";
            this.pagePanel.Size = new Size(542, 405);
            this.back.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.back.Location = new Point(500, 415);
            this.back.Name = "back";
            this.back.Size = new Size(95, 27);
            this.back.Text = "< BACK";
            this.back.UseVisualStyleBackColor = true;
            this.back.Click += new EventHandler(this.back_Click);
            this.nextButton.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.nextButton.Location = new Point(605, 415);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new Size(95, 27);
            this.nextButton.Text = "NEXT >";
            this.nextButton.UseVisualStyleBackColor = true;
            this.nextButton.Click += new EventHandler(this.next_Click);
            this.AcceptButton = this.nextButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(712, 452);
            this.Controls.Add(this.steps);
            this.Controls.Add(this.pagePanel);
            this.Controls.Add(this.back);
            this.Controls.Add(this.nextButton);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "WizardMain";
            this.Text = "Torlalor briraRa Connection Wizard";
            this.FormClosed += new FormClosedEventHandler(this.WizardMain_FormClosed);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the page and runs its check(). The install check returns false when the licence is
        /// fine and nothing is left to do on it, so the wizard goes straight on.
        /// </summary>
        private void enter(int index)
        {
            showPage(index);
            bool result = index == 0 ? welcome.check() : ((WizardPage)pages[index]).check();
            if (pages[index] == installCheck && !result)
            {
                moveTo(index + 1, false);
            }
        }

        private void showPage(int index)
        {
            for (int i = 0; i < pages.Length; i++)
            {
                if (i != index)
                    pages[i].Hide();
            }
            pages[index].Show();
            current = index;
            steps.SelectedNode = steps.Nodes[index];
            back.Enabled = shown.Count > 0;
            nextButton.Enabled = true;
            nextButton.Text = index == pages.Length - 1 ? "FINISH" : "NEXT >";
        }

        private void moveTo(int target, bool remember)
        {
            markDone(stepNumbers[current]);
            if (remember)
                shown.Push(current);
            enter(target);
        }

        private void next_Click(object sender, EventArgs e)
        {
            int logPage = Array.IndexOf(pages, logCollection);
            if (current == 0)
            {
                moveTo(welcome.next() ? 1 : logPage, true);
            }
            else if (pages[current] == installCheck)
            {
                moveTo(installCheck.next() ? current + 1 : logPage, true);
            }
            else if (((WizardPage)pages[current]).next())
            {
                if (current == pages.Length - 1)
                {
                    markDone(stepNumbers[current]);
                    SimpleLogger.writeLog("Connection Wizard finished.");
                    this.Close();
                    return;
                }
                moveTo(current + 1, true);
            }
        }

        private void back_Click(object sender, EventArgs e)
        {
            int previous = shown.Pop();
            unmarkStep(stepNumbers[previous]);
            showPage(previous);
        }

        private TreeNode step(int number)
        {
            return steps.Nodes[number.ToString()];
        }

        private void markDone(int nodeToUpdate)
        {
            if (step(nodeToUpdate).ForeColor != Color.Red)
                step(nodeToUpdate).ForeColor = Color.Green;
        }

        private void unmarkStep(int backNodeToUpdate)
        {
            step(backNodeToUpdate).ForeColor = steps.ForeColor;
        }

        private void failStep(int nodeThatFailed)
        {
            step(nodeThatFailed).ForeColor = Color.Red;
        }

        private void setButtons(bool whatToDo)
        {
            nextButton.Enabled = whatToDo;
            back.Enabled = whatToDo && shown.Count > 0;
        }

        private void setNextButton(bool whatToDo)
        {
            nextButton.Enabled = whatToDo;
        }

        /// <summary>
        /// The tree only shows where the wizard is; it cannot be used to jump between pages.
        /// </summary>
        private void steps_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = e.Node != steps.Nodes[current];
        }

        /// <summary>
        /// The DraviTia clients run on foreground threads, and Welcome's stays up until its next(), so
        /// the wizard ends the process as the pages themselves do.
        /// </summary>
        private void WizardMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            installCheck.shutDown();
            SimpleLogger.closeUpShop();
            Environment.Exit(0);
        }
    }
}
