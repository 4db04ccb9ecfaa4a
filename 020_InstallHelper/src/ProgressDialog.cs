/*
 * Runs a StatusDialog modally on its own thread so the caller's thread stays free. The constructor
 * blocks until the form's handle exists. After that, UpdateStatus and Close marshal their work
 * onto the dialog thread through Invoke.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace InstallHelper
{
    public class ProgressDialog
    {
        public ProgressDialog()
        {
            m_thread = new Thread(new ThreadStart(ThreadFunction));
            m_thread.Start();
            // Waiting here ensures m_form is assigned and its handle created before any Invoke
            // call.
            m_eventFormCreated.WaitOne();
        }

        public string StatusTitle
        {
            set
            {
                m_form.StatusTitle = value;
            }
        }
        public void UpdateStatus(string Message, int step)
        {
            m_form.Message = Message;
            m_form.Position = step;
            m_form.Invoke(new MethodInvoker(m_form.UpdateStatusNew));
        }
        public void Close()
        {
            m_form.Invoke(new MethodInvoker(m_form.Close));
        }
        Thread m_thread;
        StatusDialog m_form;
        ManualResetEvent m_eventFormCreated = new ManualResetEvent(false);
        private void ThreadFunction()
        {
            m_form = new StatusDialog();
            m_form.HandleCreated += new EventHandler(m_form_HandleCreated);
            // ShowDialog runs this thread's message loop, keeping the thread alive until Close is
            // invoked.
            m_form.ShowDialog();
        }
        void m_form_HandleCreated(object sender, EventArgs args)
        {
            m_eventFormCreated.Set();
        }
    }
}
