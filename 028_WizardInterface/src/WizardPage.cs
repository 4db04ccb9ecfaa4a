/*
 * The base of the wizard's pages. WizardMain runs check() when a page is entered and next() when NEXT
 * is pressed on it; each page gives its own meaning to the result (see WizardMain).
 */
using System.Windows.Forms;

namespace Wizard_Interface
{
    public class WizardPage : Form
    {
        public virtual bool check()
        {
            return true;
        }

        public virtual bool next()
        {
            return true;
        }
    }
}
