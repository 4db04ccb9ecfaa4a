/*
 * Output type whose write thread returns at once, writing no metadata.
 */
namespace VELLENODirectOut
{
    class VELLENONoMetaData : VELLENODirectOut
    {
        protected override void WriteThreadMain()
        {
            
        }
    }
}
