/*
 * Creates one shared loader per kind of stored data in the static constructor, pairing a path
 * retriever with the matching static Load method. The properties are assigned only there.
 */
namespace DBMDataModels.DataAccess
{
	public static class DataManager
	{
		static DataManager()
		{
			// Batch data sits in subfolders of the batch base path, each holding a file named
			// batch.xml.
			Batches = new DataLoader<Batch>(new DataPathRetriever(Batch.GetBatchBasePath(), "batch.xml"), Batch.Load);
			Deposits = new DataLoader<Deposit>(new DataPathRetriever(Deposit.GetdepositBasePath(), "deposit.xml"), Deposit.Load);
			// Report loaders reuse the same types and Load methods but list files through report
			// retrievers instead.
			BatchReports = new DataLoader<Batch>(new ReportPathRetriever("batch"), Batch.Load);
			DepositReports = new DataLoader<Deposit>(new ReportPathRetriever("deposit"), Deposit.Load);
			DayReports = new DataLoader<DBMDay>(new DayReportPathRetriever(), DBMDay.Load);
		}

		public static DataLoader<Batch> Batches { get; private set; }
		public static DataLoader<Deposit> Deposits { get; private set; }
		public static DataLoader<Batch> BatchReports { get; private set; }
		public static DataLoader<Deposit> DepositReports { get; private set; }
        public static DataLoader<DBMDay> DayReports { get; private set; }
	}
}
