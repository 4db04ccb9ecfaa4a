using System.ComponentModel;

namespace DBMDataModels
{
    /// <summary>
    /// Indicates how long a Label's value should remain set before it is reset
    /// </summary>
    public enum DataHold
    {
        /// <summary>
        /// Manually reset the Label's value
        /// </summary>
        Manual,
        /// <summary>
        /// The Label's value should remain until the end of the batch
        /// </summary>
        [Description("Hold - Batch")]
        Batch,
        /// <summary>
        /// The Label's value should remain until the end of the day
        /// </summary>
        [Description("Hold - Day")]
        Day,
        /// <summary>
        /// The Label's value will always be the account number 
        /// </summary>
        [Description("Account Number")]
        Account,
        /// <summary>
        /// The Label's value will always be the deposit account profile
        /// </summary>
        [Description("Profile Name")]
        Profile,
        /// <summary>
        /// The Label's value will always be the current operator's name
        /// </summary>
        [Description("Operator Name")]
        Operator,
    };
}
