/*
 * Rejects edits that would leave a text box holding text its bound value's type cannot take, by
 * putting back the last accepted text. One last-good string is kept for each text box.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace GenericData.Util
{
    public class TextBoxVerifier
    {
        private readonly Dictionary<TextBox, string> _previousValues = new Dictionary<TextBox, string>();

        public void VerifyAndFixText(TextBox textBox)
        {
            // The runtime type of the bound value chooses which check applies.
            if (IsGridTextValid(textBox.Text, textBox.GetBoundValue(TextBox.TextProperty).GetType()))
            {
                _previousValues[textBox] = textBox.Text;
            }
            else
            {
                // Restores the last accepted text and moves the caret to its end, so typing
                // continues after it.
                string previous;
                if (!_previousValues.TryGetValue(textBox, out previous))
                    previous = "";
                textBox.Text = previous;
                textBox.CaretIndex = previous.Length;
            }
        }

        private bool IsGridTextValid(string text, System.Type type)
        {
            // Empty text is always accepted so that a field can be cleared. Types other than
            // decimal and int are never checked.
            if (text == "")
                return true;

            if (type == typeof (decimal))
                return VerifyDecimal(text);

            if (type == typeof (int))
                return VerifyInt(text);

            return true;
        }

        private bool VerifyDecimal(string text)
        {
            // A lone point is allowed so that typing can begin with it. Otherwise only digits and
            // points pass, the text must parse, and at most two digits may follow the point: 1.25
            // passes and 1.255 fails.
            if (text == ".")
                return true;

            if (text.Any(c => !char.IsDigit(c) && c != '.'))
                return false;

            decimal result;
            if (decimal.TryParse(text, out result))
            {
                if (text.Contains('.') && text.Split('.')[1].Length > 2)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            
            return true;
        }

        private bool VerifyInt(string text)
        {
            // Only digits pass, so a minus sign is rejected. Parsing then fails for numbers
            // outside the int range.
            if (text.Any(c => !char.IsDigit(c)))
                return false;

            int result;
            return int.TryParse(text, out result);
        }
    }
}
