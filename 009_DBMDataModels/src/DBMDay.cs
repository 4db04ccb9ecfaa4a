/*
 * Represents one operator's working day as a list of batches, which DataContract serialization
 * writes to a .day file named from the object's creation time. Status, the counts, allChecks and
 * Totals are recomputed from the current Batches on every read rather than stored. Save first
 * refreshes StartTime from the batches. Load sets FilePath afterwards because it has no DataMember
 * and is not serialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using DBMDataModels.DataAccess;
using VELLENOCommon;

namespace DBMDataModels
{
	[DataContract]
	public class DBMDay : IDatedFile
	{

		#region Properties
		[DataMember]
		public string Operator { get; set; }
		[DataMember]
		public DateTime TimeStamp { get; set; }
		[DataMember]
		public DateTime StartTime { get; set; }
		[DataMember]
		public List<Batch> Batches;
		[DataMember]
		public bool closed { get; set; }

		public string Status
		{
			get 
			{
				if (!closed)
					return "Open";
				else
					return "Closed";
			}
		}
		public int batches
		{
			get { return  Batches.Count(); }
		}
		public int items
		{
			// Builds the full allChecks collection just to count it, so each read walks every
			// check of every batch.
			get { return allChecks.Count(); }
		}
        public string FilePath { get; set; }

		#endregion

		#region Constructor

		public DBMDay(string @operator, List<Batch> batches, bool closed)
		{
			// Set only at construction, and it becomes the file name when saved, so saving the
			// same object again overwrites the same file.
			TimeStamp = DateTime.Now;
			Batches = batches;
			Operator = @operator;
			this.closed = closed;
		}
		#endregion

		#region Functions

		public static DBMDay Load(string path)
		{
			var loaded = ObjectSerializer.DeserializeDataContract<DBMDay>(path);
            // FilePath is not a DataMember, so after deserialization it would be empty without
            // this assignment.
            loaded.FilePath = path;
            return loaded;
		}

		public bool Save(string path)
		{
		    try
		    {
                //set starttime to the earliest start time of all batches
		        if (Batches.Any())
		            StartTime = Batches.Min(el => el.StartTime);

                //serialize to a .day file
		        ObjectSerializer.SerializeDataContract(Path.Combine(path, TimeStamp.ToString("MM-dd-yyyy-HH-mm-ss")) + ".day", this);
		        // Success means the serializer returned without throwing.
		        return true;
		    }
		    catch (Exception)
		    {
		        // Any failure, including one from Batches.Min, turns into false, and the exception
		        // details are lost.
		        return false;
		    }

		}
		#endregion

		#region Totals

		public CheckCollection allChecks
		{
			get
			{
				// A new collection is built on every get, so changes to it do not flow back into
				// the batches.
				var allChecks = new CheckCollection();
				foreach (var batch in Batches)
				{
					foreach (var check in batch.allChecks)
					{
                        allChecks.Add(check);
					}
				}
				return allChecks;
			}
		}

		public TotalsModel Totals
		{
			get
			{
				var totals = new TotalsModel();
				foreach (var batch in Batches)
				{
					// Day totals are the sum of each batch's own totals, added in batch order.
					totals.Add(batch.Totals);
				}
				return totals;
			}
		}

		#endregion



    }
}
