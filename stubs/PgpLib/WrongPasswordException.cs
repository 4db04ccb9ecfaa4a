// Stand-in for DidiSoft.Pgp.Exceptions.WrongPasswordException, thrown by the PGPLib stand-in when a secret key's password is wrong.
using System;

namespace DidiSoft.Pgp.Exceptions
{
    public class WrongPasswordException : Exception
    {
        public WrongPasswordException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
