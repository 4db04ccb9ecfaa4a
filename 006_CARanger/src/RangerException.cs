/*
 * Holds the error and device texts RangerClient raises through ExceptionEvent when the transport
 * reports an exception.
 */
namespace CARanger
{
    public class RangerException
    {
        public string ErrorType { get; private set;  }
        public string Device { get; private set; }

        public RangerException(string errorType, string device)
        {
            ErrorType = errorType;
            Device = device;
        }
    }
}
