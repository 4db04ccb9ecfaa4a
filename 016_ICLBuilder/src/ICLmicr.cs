/*
 * Splits a MICR line into auxiliary on-us, external processing code, routing number, check digit
 * and on-us parts. Parsing runs once in the constructor, using '<' and ':' as separators. Each
 * property returns "" for any part left unset, and a null line leaves every part unset. '='
 * becomes '-' in the parsed parts, and in on-us '<' also becomes '/'.
 */
using System;
using System.Linq;

namespace ICLBuilder
{
    public class ICLmicr
    {
        string micr;
        string routing;
        string epc;
        string checkDigit;
        string onus;
        string auxOnUs;

        public string RoutingNumber
        {
            get
            {
                if (routing != null) return routing; else return "";
            }

        }

        public string CheckDigit
        {
            get
            {
                if (checkDigit != null) return checkDigit; else return "";
            }

        }
        public string EPC
        {
            get
            {
                if (epc != null) return epc; else return "";
            }


        }
        public string OnUs
        {
            get
            {
                if (onus != null) return onus; else return "";
            }

        }

        public string AuxOnUs
        {
            get
            {
                if (auxOnUs != null) return auxOnUs; else return "";
            }

        }

        public ICLmicr(string MICRIn)
        {
            micr = MICRIn;
            Parse();

        }


        private void Parse()
        {

            if (micr != null)
            {
                // Aux on-us is taken only when a '<' appears before the first ':'.
                int startAux = micr.IndexOf('<');
                int endAux = micr.IndexOf(':');

                if (startAux < endAux && startAux > -1)
                {
                    // Aux Exists                
                    string tempAux = micr.Substring(0, endAux);
                    // A digit just before the first ':' is dropped from the aux text because it is
                    // read as the EPC below.
                    if (Char.IsDigit(tempAux[tempAux.Length - 1]))
                            tempAux = tempAux.Substring(0, tempAux.Length - 1);
                    // With two '<' in the prefix, the text between them is used, e.g. "<123=45<6:"
                    // gives "123-45".
                    if (tempAux.Count(f => f == '<') == 2)                        
                    {
                        //Special Case for some DALBEREX                    
                        auxOnUs = tempAux.Split('<')[1];
                        auxOnUs = auxOnUs.Replace('=', '-');

                    }
                    else if(startAux > 0 && Char.IsDigit(tempAux[startAux-1]))
                    {
                        //Aux onus was directly connected to the End of Routing Number.
                        auxOnUs = tempAux.Substring(0, startAux).Trim();
                    }
                    else
                    {
                        // Otherwise the text after the first '<' is used, unless a digit sits
                        // right before that '<', in which case the text before it is taken.
                        auxOnUs = tempAux.Substring(startAux+1).Trim();
                    }
                    
                }
                

                // EPC is the character just before the first ':' when it is a digit, otherwise a
                // space, including when ':' is first or missing.
                int start = micr.IndexOf(':');


                if (start > 0)
                {
                    string EPCIn = micr.Substring(start - 1, 1);
                    if (Char.IsDigit(EPCIn, 0))
                    {                        
                        epc = EPCIn;
                    }
                    else
                    {
                        epc = " ";
                    }


                }
                else
                {
                    epc = " ";
                }

                // With no ':', start is -1 and tempMicr is the whole line.
                string tempMicr = micr.Substring(start + 1);

                // Routing is the text before the next ':' minus its last character, which becomes
                // the check digit, e.g. "123456789:98765<" gives routing "12345678" and check
                // digit "9".
                int start2 = tempMicr.IndexOf(':');
                if (start2 > 0)
                {
                    routing = tempMicr.Substring(0, start2 - 1).Replace('=','-');
                    checkDigit = tempMicr.Substring(start2 - 1, 1);
                }
                
                // On-us is everything after that ':', or the whole remainder if there is none; the
                // example above gives "98765/".
                onus = tempMicr.Substring(tempMicr.IndexOf(':') + 1);
                onus = onus.Replace('<', '/').Replace('=', '-');
                onus = onus.Trim();

            }

        }
    }
}
