/*
 * Translates the numeric exception type and exception device codes that RangerClient reads from
 * the transport into readable text. Two fixed lookup tables hold the texts, one per kind of code.
 * Each lookup method falls back to a fixed unknown string when a code is not in its table, so
 * callers always get a non-null string.
 */
using System.Collections.Generic;

namespace CARanger
{
    /// <summary>
    /// Static, so both tables are built once when the class is first used and are shared by all
    /// callers.
    /// </summary>
    internal static class RangerErrors
    {
        /// <summary>
        /// Exception-type codes from -1 to 26, keyed by the value of GetExceptionType. Every text
        /// is stored with a trailing space and is returned as is.
        /// </summary>
        private static readonly Dictionary<int,string> _errors = new Dictionary<int, string>
        {
            { -1, "An unexpected error occurred " },
            { 0, "No exception was detected " },
            { 1, "One or more items jammed in the track " },
            { 2, "The application took too much time to make a pocket decision " },
            { 3, "The transport API encountered an internal error " },
            { 4, "A pocket is full " },
            { 5, "The transport is not ready to feed items " },
            { 6, "The image subsystem is not functioning properly " },
            { 7, "The transport’s power up sequence failed " },
            { 8, "There are one or more items in the track " },
            { 9, "A hardware device is malfunctioning " },
            { 10, "Error feeding an item " },
            { 11, "A printer error was encountered " },
            { 12, "The transport’s physical feed button was pressed " },
            { 13, "The transport is waiting for its physical feed button to be pressed " },
            { 14, "The end of the microfilm reel was detected " },
            { 15, "An item was fed improperly " },
            { 16, "A dog-eared item was detected " },
            { 17, "The replaceable media is exhausted for a particular device " },
            { 18, "The printer ink cartridge is missing " },
            { 19, "The printer ink is out. " },
            { 20, "The printer ink is low " },
            { 21, "The endorser ink cartridge is missing " },
            { 22, "The endorser ink cartridge is out " },
            { 23, "The endorser ink cartridge is low " },
            { 24, "The scanner cover is open " },
            { 25, "There was an error while endorsing " },
            { 26, "There was a double feed item " }
        };

        /// <summary>
        /// Device codes from -1 to 22, keyed by the value of GetExceptionDevice.
        /// </summary>
        private static readonly Dictionary<int, string> _devices = new Dictionary<int, string>
        {
            { -1, "The device is not known " },
            { 0, "No exception was caused by any device " },
            { 1, "An exception occurred that is not related to a specific device " },
            { 2, "A feeding exception occurred at the main hopper " },
            { 3, "A feeding exception occurred at the merge hopper " },
            { 4, "A feeding exception occurred during manual drop " },
            { 5, "An exception occurred at the MICR reader " },
            { 6, "An exception occurred at the OCR reader " },
            { 7, "An exception occurred at the ICR reader " },
            { 8, "An exception occurred at the view window unit " },
            { 9, "An exception occurred at the MICR encoder " },
            { 10, "An exception occurred at the MICR verifier " },
            { 11, "An exception occurred at the front endorser " },
            { 12, "An exception occurred at the rear endorser " },
            { 13, "An exception occurred at the front stamping unit " },
            { 14, "An exception occurred at the rear stamping unit " },
            { 15, "An exception occurred at the micro filmer " },
            { 16, "Camera An exception occurred while capturing the front image " },
            { 17, "An exception occurred while capturing the rear image " },
            { 18, "An exception occurred at the journal printer " },
            { 19, "Printing failed due to requesting unsupported printing options, attempting to print excessively long text, and so forth " },
            { 20, "An exception occurred during image capture which prevents the creation of the image file sets " },
            { 21, "An exception occurred during the retrieval of the image from the transport " },
            { 22, "Exceptions associated with pockets could indicate that the pocket is full, a pocket decision failed, and so forth " }
        };

        /// <summary>
        /// Accepts any int the control reports; codes outside the table never throw.
        /// </summary>
        public static string GetException(int errorNumber)
        {
            string error;
            // TryGetValue leaves error null when the key is missing, so the ?? below picks the
            // fallback. Code 4 returns "A pocket is full " and code 27 returns the unknown-type
            // text.
            _errors.TryGetValue(errorNumber, out error);

            return error ?? "Uknown Exception Type";
        }

        public static string GetDevice(int deviceNumber)
        {
            string device;
            // Same pattern as GetException. A listed code such as 12 returns the rear endorser
            // text, and an unlisted code such as 23 or -2 returns the unknown-device string.
            _devices.TryGetValue(deviceNumber, out device);

            return device ?? "Uknown Exception Device";
        }
    }
}
