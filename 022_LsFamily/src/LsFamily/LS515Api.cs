/*
 * Declares the LS515 codeline callback delegate; its bool return marshals as one byte.
 */
namespace LsFamily
{
	using System.Runtime.InteropServices;

	[return: MarshalAs(UnmanagedType.U1)]
	public delegate bool LS515OnCodelineCallBack(string Codeline, int NrDoc, ref int Pocket, ref LsDefines.PrintFont Font, ref string StringToPrint);


}
