/*
 * Marks a record field as mandatory or conditional when it is constructed.
 */
namespace ICLBuilder
{
    public enum Usage
    {
        Mandatory,
        Conditional
    };

}
