using System.Collections.Generic;

namespace DepositManager
{
    /// <summary>
    /// Hands EDepositManager.CreateDeposit one manager of each kind; each takes the batches of its own profile type.
    /// </summary>
    public static class EDepositManagerFactory
    {
        public static List<EDepositManager> GetDepositManagers()
        {
            return new List<EDepositManager>
            {
                new ANSIDeposit(),
                new ETDeposit(),
                new BBTDeposit(),
                new BankofAmericaICLDeposit(),
                new ChaseDeposit(),
                new AmericanNationalTexasDeposit(),
                new USBankDeposit(),
                new FirstCommonWealthDeposit(),
                new HuntingtonDeposit(),
                new UnionBank(),
                new FiservICLSFTP(),
                new DALBEREXDeposit(),
                new CheckAltEras(),
                new NCRAptra()
            };
        }
    }
}
