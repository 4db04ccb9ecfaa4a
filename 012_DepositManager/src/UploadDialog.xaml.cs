/*
 * A window that shows one upload's file name, percentage and status text, and decides whether it
 * may be closed. Callers push progress through Progress and finish with SetUploadComplete or
 * SetUploadFailure, which enable OK and disable Cancel; Window_Closing reads those button states
 * to tell a running upload from a finished one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DepositManager
{
    /// <summary>
    /// Interaction logic for UploadDialog.xaml
    /// </summary>
    public partial class UploadDialog : Window
    {
        private bool cancelEnable;

        public UploadDialog(string name, bool CancelEnable)
        {
            InitializeComponent();
            // The window icon is the system information icon converted into a WPF image source.
            Icon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Information.Handle, new Int32Rect(), BitmapSizeOptions.FromEmptyOptions());
            uploadBar.Value = 0;
            filenameTB.Text = name;
            statusTB.Text = "Connecting..";
            cancelEnable = CancelEnable;

            if (!cancelEnable)
            {
                cancelButton.Visibility = Visibility.Collapsed;
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// With cancel allowed, closing while Cancel is still enabled asks for confirmation and a
        /// No keeps the window open; without it, closing is refused until OK is enabled, which in
        /// this class happens through SetUploadComplete or SetUploadFailure.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (cancelEnable)
            {
                if (cancelButton.IsEnabled)
                {
                    MessageBoxResult result = MessageBox.Show("Are you sure you want to cancel the ICL upload?", "Cancel Upload", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (result == MessageBoxResult.No)
                        e.Cancel = true;
                }
            }
            else
            {
                if (!okButton.IsEnabled)
                {
                    MessageBox.Show("Please wait for the upload to complete", "Close Upload Window", MessageBoxButton.OK, MessageBoxImage.None);
                    e.Cancel = true;
                }
            }
        }

        public string FileName
        {
            get
            {
                return filenameTB.Text;
            }
            set
            {
                filenameTB.Text = value;
            }
        }

        public double Progress
        {
            get
            {
                return uploadBar.Value;
            }
            set
            {
                // The percentage text is truncated, so 42.9 shows as 42%.
                statusTB.Text = ((int)value).ToString() + "%";
                uploadBar.Value = value;
            }
        }

        public void SetUploadComplete()
        {
            okButton.IsEnabled = true;
            cancelButton.IsEnabled = false;
            statusTB.Text = "Upload Successful";
        }

        public void SetUploadNotification(string statement)
        {
            statusTB.Text = statement;
        }

        public void SetUploadFailure(string reason)
        {
            okButton.IsEnabled = true;
            cancelButton.IsEnabled = false;
            statusTB.Text = "Upload Failed: " + reason;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {

        }
    }
}
