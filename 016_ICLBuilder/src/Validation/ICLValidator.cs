/*
 * Groups ICL validation in an internal class whose validateICL method takes a whole ICLFile.
 */
namespace ICLBuilder.Validation
{
    class ICLValidator
    {
        public void validateICL(ICLFile icl)
        {
            
        }
    }
}
