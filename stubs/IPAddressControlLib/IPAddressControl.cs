// Stand-in for the third-party control IPAddressControlLib.IPAddressControl used by 028_WizardInterface.
// A text box for a dotted IPv4 address: it takes digits and dots only, and AnyBlank tells whether any of
// the four fields is still empty. Only the members the wizard calls are here.
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : TextBox
    {
        public IPAddressControl()
        {
            MaxLength = 15;
        }

        /// <summary>True while the text does not hold four filled fields separated by dots.</summary>
        public bool AnyBlank
        {
            get
            {
                string[] fields = Text.Split('.');
                if (fields.Length != 4)
                    return true;
                foreach (string part in fields)
                {
                    if (part.Length == 0)
                        return true;
                }
                return false;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
