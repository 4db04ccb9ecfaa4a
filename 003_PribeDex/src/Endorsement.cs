namespace PribeDex
{
    /// <summary>
    /// One line of endorsement text and how it is drawn.
    /// </summary>
    public class Endorsement
    {
        public bool center;
        public string fontName;
        public int fontSize;
        public string text;
    }
}
