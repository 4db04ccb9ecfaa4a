using System.Runtime.Serialization;

namespace DBMDataModels
{
    /// <summary>
    /// A bundle of checks within a batch or deposit, with its own deposit slip (credit record),
    /// adjustment record, cash-in ticket and totals.
    /// </summary>
    [DataContract]
    public class Bundle
    {
        private CheckCollection checks;
        private TotalsModel totals;

        [DataMember]
        public CheckInfoModel CreditRecord { get; set; }

        [DataMember]
        public CheckInfoModel AdjustmentRecord { get; set; }

        [DataMember]
        public CheckInfoModel CashInTicket { get; set; }

        [DataMember]
        public CheckCollection Checks
        {
            get { return checks ?? (checks = new CheckCollection()); }
            set { checks = value; }
        }

        [DataMember]
        public TotalsModel Totals
        {
            get { return totals ?? (totals = new TotalsModel()); }
            set { totals = value; }
        }

        public void SetSortMode(SortMode sortMode)
        {
            Checks.SetSortMode(sortMode);
        }
    }
}
