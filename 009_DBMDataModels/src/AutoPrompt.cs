using System.ComponentModel;

namespace DBMDataModels
{
    /// <summary>
    /// Indicates the type of prompt to show with a given Label
    /// </summary>
    public enum AutoPrompt
    {
        /// <summary>
        /// The prompt should never be shown to the user
        /// </summary>
        Never,
        /// <summary>
        /// The prompt should always be shown to the user
        /// </summary>
        Always,
        /// <summary>
        /// The prompt should only be shown if the shared is blank
        /// </summary>
        [Description("When Blank")]
        WhenBlank
    }
}
