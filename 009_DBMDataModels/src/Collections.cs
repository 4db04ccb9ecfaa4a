/*
 * Observable collections for bundles and devices, plus a comparer that orders batches by ascending
 * BatchID. Bundles keeps a sort mode and pushes it to each bundle it holds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System;


namespace DBMDataModels
{
	public class Bundles : ObservableCollection<Bundle>
	{
		private SortMode currentSortMode;
		public int CurrentSortMode {   
			get {
				return (int)this.currentSortMode;
			} 
			set {
				this.currentSortMode = (SortMode)value;
			}
		}
		public string[] sortModes
		{ get { return Enum.GetNames(typeof(SortMode)); } }

		/// <summary>
		/// Stores the mode first, then loops over a snapshot array so each held bundle gets the
		/// same mode.
		/// </summary>
		public void SetSortMode(SortMode s)
		{
			this.CurrentSortMode = (int)s;
			foreach (Bundle b in this.ToArray())
			{
				b.SetSortMode(s);
			}

		}
	}


	public class BatchInfoComp : IComparer<Batch>
	{
		public BatchInfoComp() { }
		public int Compare(Batch x, Batch y)
		{
			
				if (x.BatchID > y.BatchID)
				{
					return 1;
				}
				if (x.BatchID < y.BatchID)
				{
					return -1;
				}
				// x == y
				return 0;
			
		}
	}

	public class DeviceCollection : ObservableCollection<DeviceModel> { }

}
