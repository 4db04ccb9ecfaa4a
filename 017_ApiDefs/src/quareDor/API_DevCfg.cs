/*
 * Holds a device configuration as plain public fields. There are four general string settings.
 * Currency, ticket, check and generic documents each have an enabled flag with size, facing, depth
 * and dpi strings, and slip has only a flag. Both constructors set every field. The copy
 * constructor lets one configuration be edited without changing another, and ToLower folds each
 * string setting to lower case in place.
 */
using System;

namespace quareDor
{
    public class API_DevCfg
    {
        public string AutoStart;
        public string Currency;
        public string Mode;
        public string Speed;

        // Currency
        public bool CurrencyEnabled;
        public string CurrencySize;
        public string CurrencyFacing;
        public string CurrencyDepth;
        public string CurrencyDpi;

        // Ticket 
        public bool TicketEnabled;
        public string TicketSize;
        public string TicketFacing;
        public string TicketDepth;
        public string TicketDpi;

        // Check 
        public bool CheckEnabled;
        public string CheckSize;
        public string CheckFacing;
        public string CheckDepth;
        public string CheckDpi;

        // Generic Document 
        public bool GenDocEnabled;
        public string GenDocSize;
        public string GenDocFacing;
        public string GenDocDepth;
        public string GenDocDpi;

        // Slip 
        public bool SlipEnabled;

        /// <summary>
        /// Strings start empty rather than null so ToLower can run on a fresh object without a
        /// NullReferenceException, and every flag starts false.
        /// </summary>
        public API_DevCfg()
        {
            AutoStart = "";
            Currency = "";
            Mode = "";
            Speed = "";
            CurrencyEnabled = false;
            CurrencySize = "";
            CurrencyFacing = "";
            CurrencyDepth = "";
            CurrencyDpi = "";
            TicketEnabled = false;
            TicketSize = "";
            TicketFacing = "";
            TicketDepth = "";
            TicketDpi = "";
            CheckEnabled = false;
            CheckSize = "";
            CheckFacing = "";
            CheckDepth = "";
            CheckDpi = "";
            GenDocEnabled = false;
            GenDocSize = "";
            GenDocFacing = "";
            GenDocDepth = "";
            GenDocDpi = "";
            SlipEnabled = false;
        }

        /// <summary>
        /// Copies field by field. Strings are immutable and flags are values, so later changes to
        /// either object do not reach the other. A null cfg throws NullReferenceException. Null
        /// strings in cfg are copied as null, and ToLower would then fail on them.
        /// </summary>
        public API_DevCfg(API_DevCfg cfg)
        {
            AutoStart = cfg.AutoStart;
            Currency = cfg.Currency;
            Mode = cfg.Mode;
            Speed = cfg.Speed;
            CurrencyEnabled = cfg.CurrencyEnabled;
            CurrencySize = cfg.CurrencySize;
            CurrencyFacing = cfg.CurrencyFacing;
            CurrencyDepth = cfg.CurrencyDepth;
            CurrencyDpi = cfg.CurrencyDpi;
            TicketEnabled = cfg.TicketEnabled;
            TicketSize = cfg.TicketSize;
            TicketFacing = cfg.TicketFacing;
            TicketDepth = cfg.TicketDepth;
            TicketDpi = cfg.TicketDpi;
            CheckEnabled = cfg.CheckEnabled;
            CheckSize = cfg.CheckSize;
            CheckFacing = cfg.CheckFacing;
            CheckDepth = cfg.CheckDepth;
            CheckDpi = cfg.CheckDpi;
            GenDocEnabled = cfg.GenDocEnabled;
            GenDocSize = cfg.GenDocSize;
            GenDocFacing = cfg.GenDocFacing;
            GenDocDepth = cfg.GenDocDepth;
            GenDocDpi = cfg.GenDocDpi;
            SlipEnabled = cfg.SlipEnabled;
        }

        /// <summary>
        /// Uses String.ToLower with the current culture and leaves the five enabled flags
        /// unchanged; for example a Mode of "Auto" becomes "auto".
        /// </summary>
        public void ToLower()
        {
            AutoStart = AutoStart.ToLower();
            Currency = Currency.ToLower();
            Mode = Mode.ToLower();
            Speed = Speed.ToLower();

            CurrencySize = CurrencySize.ToLower();
            CurrencyFacing = CurrencyFacing.ToLower();
            CurrencyDepth = CurrencyDepth.ToLower();
            CurrencyDpi = CurrencyDpi.ToLower();

            TicketSize = TicketSize.ToLower();
            TicketFacing = TicketFacing.ToLower();
            TicketDepth = TicketDepth.ToLower();
            TicketDpi = TicketDpi.ToLower();

            CheckSize = CheckSize.ToLower();
            CheckFacing = CheckFacing.ToLower();
            CheckDepth = CheckDepth.ToLower();
            CheckDpi = CheckDpi.ToLower();

            GenDocSize = GenDocSize.ToLower();
            GenDocFacing = GenDocFacing.ToLower();
            GenDocDepth = GenDocDepth.ToLower();
            GenDocDpi = GenDocDpi.ToLower();
        }
   }
}
