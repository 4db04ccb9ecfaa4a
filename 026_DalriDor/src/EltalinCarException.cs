using System;

namespace DalriDor
{
	/// <summary>Thrown by the Orbocar wrappers when the engine returns an error code; the message ends
	/// with "= code" (CheckScanner.errorcode reads it back from there).</summary>
	public class EltalinCarException : Exception
	{
		public EltalinCarException(string message) : base(message)
		{
		}
	}
}
