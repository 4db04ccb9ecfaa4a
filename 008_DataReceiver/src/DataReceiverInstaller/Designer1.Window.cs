/*
 * The other half of the Data Receiver installer's upgrade window (Designer1.cs holds its layout): the
 * form itself, which shows the versions, the current step and a marquee bar while the service is
 * upgraded.
 */
using System.Windows.Forms;

namespace DataReceiverInstaller
{
    public partial class Designer1 : Form
    {
        public Designer1()
        {
            InitializeComponent();
        }
    }
}
