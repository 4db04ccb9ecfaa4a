/*
 * Builds a CreditRecordFCW as its credit record. Account and routing data come from the parsed
 * MICR line, and the remaining fields come from Item configuration values.
 */
using System;

namespace ICLBuilder
{
    public class ICLFactoryFCW : ICLFactory
    {
        public ICLFactoryFCW(string fullPath)
            : base(fullPath)
        { }

        protected override CreditRecord BuildCreditRecord(string micrLine, Decimal amount, string seqNum)
        {
            ICLmicr micr = new ICLmicr(micrLine);
            // Trim('/') strips slashes from both ends of the on-us field, so "/12345/" gives
            // "12345". The routing number is the MICR routing number followed by its check digit.
            CreditRecordFCW cr = new CreditRecordFCW
            {
                AmountOfCredit = amount.ToImpliedDecimal(),
                CreditAccountNumber = micr.OnUs.Trim('/'),
                ProcessControl = getValue(Section.Item, "ProcessControl"),
                RoutingNumber = micr.RoutingNumber + micr.CheckDigit,
                SerialNumber = getValue(Section.Item, "SerialNumber"),
                ItemSequenceNumber = seqNum,
                Epc = getValue(Section.Item, "EPC"),
                AccountType = getValue(Section.Item, "AccountType"),
                SourceOfWork = getValue(Section.Item, "SourceOfWork"),
            };
            return cr;
        }
    }
}
