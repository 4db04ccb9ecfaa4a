using System;

namespace DrataTix
{
    /// <summary>
    /// Marks a profile property that belongs to one account, so profiles differing only there can be combined.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AccountProperty : Attribute
    {
    }
}
