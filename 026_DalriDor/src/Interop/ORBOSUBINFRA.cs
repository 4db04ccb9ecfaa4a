/*
 * Declares a single native entry point from EltalinSubInfra.dll, called statically on this
 * stateless sealed class.
 */
using System;
using System.Runtime.InteropServices;

namespace DalriDor.Interop
	{
	internal sealed class ORBOSUBINFRA
	{
 		// Import of functions from orbosubinfra.dll
 		[DllImport("EltalinSubInfra.dll")] 
		extern public static Int32 orbocaradvmicr(char[] totaladvres,
			Int32 num_advres, [In, Out] Int32 micrcode, char[] magn, Int32 mode,
			[In, Out] System.Char[] OutputMicrMapFinal);
		}

	}
