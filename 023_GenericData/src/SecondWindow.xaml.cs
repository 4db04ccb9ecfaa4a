/*
 * A window hosting the setup control, fed from DataSource.List once loaded. Closing it also closes
 * the application's main window, if there is one.
 */
using System.Windows;
using GenericData.Util;

namespace GenericData
{
    /// <summary>
    /// Interaction logic for SecondWindow.xaml
    /// </summary>
    public partial class SecondWindow : Window
    {
        public SecondWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetupControl.ItemSource = DataSource.List;
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            if (Application.Current.MainWindow != null) Application.Current.MainWindow.Close();
        }
    }
}
