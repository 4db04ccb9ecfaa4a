/*
 * Declares the LS800 codeline and image callback delegates; each returns a bool marshaled as one
 * byte and can set pocket, font and print text through its ref parameters.
 */
namespace LsFamily
{
	using System.Runtime.InteropServices;
	using System.Drawing;

	[return: MarshalAs(UnmanagedType.U1)]
	public delegate bool LS800OnCodelineCallBack(string Codeline, int NrDoc, ref int Pocket, ref LsDefines.PrintFont Font, ref string StringToPrint);

	[return: MarshalAs(UnmanagedType.U1)]
	public delegate bool LS800OnImageCallBack(Bitmap FrontImage, string Codeline, int NrDoc, ref int Pocket, ref LsDefines.PrintFont Font, ref string StringToPrint);


}
