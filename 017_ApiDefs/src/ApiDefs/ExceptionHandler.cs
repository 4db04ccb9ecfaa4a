/*
 * Reports a fatal error in a message box showing its code, then ends the process.
 */
using System;
using System.Windows.Forms;

namespace ApiDefs
{
    class ExceptionHandler
    {
        public static void Error(String errorCode, String errorMessage)
        {
            MessageBox.Show("Error " + errorCode + "\n" + errorMessage, "briraRa API Error");
            
            // Exit code 1, so calls to Error never return to their caller.
            Environment.Exit(1);
        
        }
    }
}
