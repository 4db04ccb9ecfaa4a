/*
 * Holds one scanned item's recognition results and review state, and turns them into the numeric
 * colour codes and display strings that WPF bindings read. Property setters raise change events
 * for the derived read-only properties that depend on them, so bound views refresh without being
 * told directly. The front and back images load lazily from BatchPath plus the stored file names
 * and stay cached in two byte-array fields. On every read they are decorated with food-benefit
 * stamps or endorsements taken from the containing batch's profile. SaveImagesAndRelease writes
 * the cached bytes to a folder, points BatchPath at it and drops the cache, so later reads reload
 * from disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using PribeDex;
using DrataTix;
using WICInfo;
using FileManager=VELLENOCommon.FileManager;

namespace DBMDataModels
{
	/// <summary>
	/// DataContract for CheckInfoModel
	/// </summary>
	[DataContract]
	public class CheckInfoModel : INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Members

		/// <summary>
		/// "PropertyChanged" is an event raised whenever a property is changed.
		/// This allows controls bound to the property (with the right markup) to be
		/// notified when the property changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This virtual method raises the PropertyChanged event for the specified
		/// property name.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
		}

		#endregion

		/// <summary>
		/// Returns -1 once the amount has been corrected by hand, so the recognition score no
		/// longer drives the display; otherwise it is PercentConfidence unchanged.
		/// </summary>
		public double AmountConfidence
		{
			get
			{
				return isModified ? -1 : PercentConfidence;
			}
		}

		public int BGColorValue
		{
			get
			{
				// -1 indicates white
				return isModified ? -1 : (int) PercentConfidence;
			}
		}

		public int IQUAColorValue
		{
			get
			{
				// Manual verification takes precedence over the failure count; without it, any
				// recorded failure gives 101 and an empty list gives 103.
				if (IquaVerified)
					return 102;
				return IquaCount == 0 ? 103 : 101;
			}
		}

		public int MICRColorValue
		{
			get
			{
				// A hand-corrected MICR line shows 102 even if MicrErrors is still above zero.
				if (isMicrModified)
					return 102;
				return MicrErrors > 0 ? 101 : 103;
			}
		}

		public int DuplicateColorValue
		{
			get
			{
				// Only a true status can give 101 or 102: null (not checked) and false both give
				// 103, and a true one gives 102 once DuplicateAccepted is set.
				if (DuplicateStatus == null)
					return 103; // 101 red, 102 green, 103 grey
				if (DuplicateStatus.GetValueOrDefault() && DuplicateStatus != null)
				{
					return DuplicateAccepted ? 102 : 101;
				}
				return 103; // 101 red, 102 green, 103 grey
			}
		}

		/// <summary>
		/// DataContractSerializer does not run constructors, so these defaults apply only to
		/// objects created in code; deserialized objects get only the values present in the data.
		/// </summary>
		public CheckInfoModel()
		{
			DuplicateStatus = null;
			IquaVerified = false;
			isModified = false;
			isMicrModified = false;
			IquaFailures = new List<string>();
			Amount = 0m;
			MICR = String.Empty;
			PercentConfidence = 0;
			ComputedCAR = "";
			ComputedLAR = "";
			LarPercentConfidence = 0;
		}

		[DataMember]
		public string backImageFileName { get; set; }
		[DataMember]
		public string frontImageFileName { get; set; }

		[DataMember]
		public string ComputedCAR { get; set; }
		[DataMember]
		public string ComputedLAR { get; set; }

		/// <summary>
		/// Not serialized, so it must be set before the lazy image properties can find their files.
		/// </summary>
		public string BatchPath { get; set; }

		private int _position;
		/// <summary>
		/// The Position is the position in the openfeed from the top.
		/// HOWEVER, this property also doubles as the Lane for deposits.
		/// The lane is 1-based.
		/// </summary>
		[DataMember]
		public int Position
		{
			get { return _position; }
			set
			{
				if (_position != value)
				{
					_position = value;
					// IsDepositSlip is raised too because bound views re-read it whenever Position
					// changes.
					OnPropertyChanged("Position");
					OnPropertyChanged("IsDepositSlip");
				}
			}
		}

		public int PocketPosition
		{
			get
			{
				// Returns -1 for items that are not in a pocket, otherwise the bottom position.
				if (InPocket)
					return BottomPosition;
				else
					return -1;
			}
		}


		private bool inPocket;
		public bool InPocket
		{
			get
			{
				return inPocket;
			}
			set
			{
				inPocket = value;
				OnPropertyChanged("InPocket");
			}
		}


		private int bottomPosition;
		public int BottomPosition
		{
			get
			{
				return bottomPosition;
			}
			set
			{
				bottomPosition = value;
				OnPropertyChanged("BottomPosition");
				OnPropertyChanged("Position");
				OnPropertyChanged("PocketPosition");
			}
		}

		[DataMember]
		public int DocType { get; set; }

		[DataMember]
		public string ComputedMICR { get; set; }

		private int seqNum;
		[DataMember]
		public int SeqNum
		{
			get { return seqNum; }
			// Rewrites the sequence number inside both file names, e.g. going from 12 to 15 turns
			// "12b.tif" into "15b.tif", so the names keep pointing at files numbered the same way
			// SaveImagesAndRelease creates them.
			set 
			{
				// Rename the image file names
				if (frontImageFileName != null)
					frontImageFileName = frontImageFileName.Replace(seqNum.ToString(), value.ToString());
				if (backImageFileName != null)
					backImageFileName = backImageFileName.Replace(seqNum.ToString(), value.ToString());
				seqNum = value;
			}
		}

		private double percentconfidence;
		[DataMember]
		public double PercentConfidence
		{
			get { return percentconfidence; }
			set 
			{
				percentconfidence = value;
				OnPropertyChanged("BGColorValue");
				OnPropertyChanged("AmountConfidence");
			}
		}

		[DataMember]
		public double LarPercentConfidence { get; set; }

		[DataMember]
		public string MICR { get; set; }

		private int micrErrors;
		public int MicrErrors
		{
			get { return micrErrors; }
			set 
			{
				micrErrors = value;
				OnPropertyChanged("MICRColorValue");
			}
		}

		private ConfidenceGroup confGroup;
		public ConfidenceGroup ConfGroup
		{
			get { return confGroup; }
			set
			{
				// While the amount is marked modified, any value assigned here is stored as
				// Corrected; AConfGroup reads and writes the same field without this override.
				confGroup = isModified ? ConfidenceGroup.Corrected : value;
			}
		}

		/// <summary>
		/// Serialized alias of ConfGroup, so the stored group is restored exactly as saved
		/// regardless of isModified.
		/// </summary>
		[DataMember]
		public ConfidenceGroup AConfGroup
		{
			get { return confGroup; }
			set
			{
				confGroup = value;
			}
		}

		[DataMember]
		public decimal ComputedAmount { get; set; }

		private decimal amount;
		[DataMember]
		public decimal Amount
		{
			get { return amount; }
			set
			{
				amount = value;
				OnPropertyChanged("Amount");
				OnPropertyChanged("DisplayAmount");
			}
		}

		[DataMember]
		public List<string> IquaFailures { get; set; }

		public string DisplayAmount
		{
			get
			{
				// Unmodified items show the recognized CAR string parsed as currency, or zero when
				// it does not parse; modified items show the keyed Amount.
				if (isModified == false)
				{
					decimal amt;
					if (decimal.TryParse(ComputedCAR, out amt))
						return amt.ToString("C");
					else
						return 0.ToString("C");
				}
				else
				{
					return Amount.ToString("C");
				}
			}
			set
			{}
		}

		private bool modified;
		[DataMember]
		public bool isModified
		{
			get { return modified; }
			set 
			{
				modified = value;
				OnPropertyChanged("BGColorValue");
				OnPropertyChanged("AmountConfidence");
				OnPropertyChanged("DisplayAmount");
			}
		}

		private bool micrModified;
		[DataMember]
		public bool isMicrModified
		{
			get { return micrModified; }
			set
			{
				micrModified = value;
				OnPropertyChanged("MICRColorValue");
			}
		}

		private bool iquaVerified;
		[DataMember]
		public bool IquaVerified
		{
			get { return iquaVerified; }
			set
			{
				iquaVerified = value;
				OnPropertyChanged("IQUAColorValue");
			}
		}

		public int IquaCount
		{
			// Reads the failure list directly, so it relies on IquaFailures having been set by the
			// constructor or by deserialization.
			get { return IquaFailures.Count; }
		}

		public bool bAddStamps = true;
		public bool bAddEndorsements = true;

		public BitmapSource BackImage
		{
			get { return ConvertTiffToBitmap(BackImageData); }
		}

		public BitmapSource FrontImage
		{
			get { return ConvertTiffToBitmap(ImageData); }
		}

		private byte[] _frontImageData = null;
		public byte[] ImageData
		{
			get
			{
				// Loads the file only on first access; the stamped result is returned but not
				// stored back, so the field keeps the undecorated bytes that SaveImagesAndRelease
				// writes.
				if (_frontImageData == null)
					_frontImageData = LoadImageData(frontImageFileName);
				if(bAddStamps)
					return AddStamps(_frontImageData);
				else
					return _frontImageData;
			}
			set 
			{
				_frontImageData = value;
				OnPropertyChanged("FrontImage");
			}
		}

		/// <summary>
		/// Gives the cached front bytes without stamps; its setter raises no change event, unlike
		/// ImageData's.
		/// </summary>
		public byte[] ImageDataRaw
		{
			get
			{
				if (_frontImageData == null)
					_frontImageData = LoadImageData(frontImageFileName);
				return _frontImageData;
			}
			set
			{
				_frontImageData = value;
			}
		}

		private byte[] _backImageData = null;
		public byte[] BackImageData
		{
			get
			{
				// Like the front image, the field keeps the bytes without endorsements; they are
				// added again on every read while bAddEndorsements is true.
				if (_backImageData == null)
					_backImageData = LoadImageData(backImageFileName);
				if(bAddEndorsements)
					return AddEndorements(_backImageData);
				else
					return _backImageData;
			}
			set 
			{
				_backImageData = value;
				OnPropertyChanged("BackImage");
			}
		}

		public byte[] BackImageDataRaw
		{
			get
			{
				if (_backImageData == null)
					_backImageData = LoadImageData(backImageFileName);
				return _backImageData;
			}
			set
			{
				_backImageData = value;
			}
		}

		public Batch ContainingBatch { get; set; }
		public Bundle ContainingBundle{ get; set; }

		private bool duplicateAccepted;
		[DataMember]
		public bool DuplicateAccepted
		{
			get { return duplicateAccepted; }
			set { duplicateAccepted = value; OnPropertyChanged("DuplicateColorValue"); }
		}


		public bool IsDepositSlip
		{
			get
			{
				// Both containers must be set; a batch-level deposit slip is checked first, and
				// when one exists the bundle's credit record is never consulted. Comparison is by
				// reference.
				if( ContainingBatch != null && ContainingBundle != null )
				{
					if( ContainingBatch.DepositSlip != null )
					{
						return this == ContainingBatch.DepositSlip;
					}
					if( ContainingBundle.CreditRecord != null )
					{
						return this == ContainingBundle.CreditRecord;
					}
				}
				return false;
			}
		}

		private bool? duplicateStatus;
		[DataMember]
		public bool? DuplicateStatus
		{
			get { return duplicateStatus; }
			set { duplicateStatus = value; OnPropertyChanged("DuplicateColorValue"); }
		}

		[DataMember]
        public string ReasonCode { get; set; }
		[DataMember]
        public string ReasonText { get; set; }
        [DataMember]
        public string AllFields { get; set; }

        private byte[] LoadImageData(string fileName)
		{
            // Returns null when no file name or batch folder is known yet, or when the file does
            // not exist.
            if (fileName == null || BatchPath == null)
            {
                return null;
            }

			string filePath = Path.Combine(BatchPath, fileName);
			if (!File.Exists(filePath))
				return null;

            return FileManager.ReadAllBytes(filePath);
		}
        private byte[] AddEndorements(byte[] image)
        {
			if (ContainingBatch == null)
                return image;
            if (this.ContainingBatch.BatchProfile == null)
                return image;

            EndorsementInfo endorsement = ContainingBatch.BatchProfile.Endorsement;
			EndorsementInfo bofdEndorsement = ContainingBatch.BatchProfile.BofdEndorsement;
            // The regular endorsement is drawn first and vertically, then the
            // bank-of-first-deposit endorsement is drawn horizontally over the result.
            if (endorsement.Enabled)
            {
                image = EndorseImage(image, endorsement, true);
            }
            if (bofdEndorsement.Enabled)
            {
                image = EndorseImage(image, bofdEndorsement, false);
            }

            return image;		
        }

        private byte[] AddStamps(byte[] image)
        {
            if (ContainingBatch == null || ContainingBatch.BatchProfile == null || image == null)
				return image;

            // Stamping happens only when the batch profile asks for it; a missing batch, profile
            // or image returns the input unchanged.
            if (ContainingBatch.BatchProfile.ApplyWicStamp)
            {
                image = this.StampImage(image);
            }
            return image;
        }
        private byte[] StampImage(byte[] image)
        {
            WICCheckStampInfoList wicStampInfo = WICCheckStampInfoList.Instance;
            WICCheckStampInfo stampinfo;
            byte[] ret;

            // A configured vendor state selects the stamp by exact state match; without one, the
            // first stamp whose MICR key occurs in the MICR line with spaces removed is used, e.g.
            // MICR "T123 456" becomes "T123456".
            if (!string.IsNullOrEmpty(ContainingBatch.BatchProfile.WicVendorState))
            {
                stampinfo = wicStampInfo.stamps.FirstOrDefault(p => p.State.Equals(ContainingBatch.BatchProfile.WicVendorState));
            }
            else
            {
                stampinfo = wicStampInfo.stamps.Where(p => !string.IsNullOrEmpty(p.MICRKey)).FirstOrDefault(p => MICR.Replace(" ", "").Contains(p.MICRKey));
            }

            // No matching stamp definition means the image is returned undecorated.
            if (stampinfo == null)
                return image;

            if (!string.IsNullOrEmpty(stampinfo.LogoFilename))
            {
                // The logo file is looked up beside the executing assembly, not in the batch
                // folder.
                string basePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                byte[] bytes;
                using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(basePath, stampinfo.LogoFilename))))
                    bytes = reader.ReadBytes((int)reader.BaseStream.Length);

                ret = Stamper.Stamp(image, bytes, stampinfo.XLogoDrawCoordinate, stampinfo.YLogoDrawCoordinate);
            }
            else
            {
                ret = image;
            }

            List<PribeDex.Endorsement> endorsements = new List<PribeDex.Endorsement>();


            foreach (VendorStampTextLine line in stampinfo.VendorTexts)
            {
                PribeDex.Endorsement endorsement = new PribeDex.Endorsement();
                endorsement.center = line.Center;
                endorsement.fontName = line.FontName;
                endorsement.fontSize = line.FontSize;
                if (!line.useVendorID)
                {
                    endorsement.text = line.Text;
                }
                else
                {
                    // check whether the vendor id holds a list of state:vendor pairs
                    if (!string.IsNullOrEmpty(ContainingBatch.BatchProfile.WicVendorID))
                    {
                        // A list such as "NY:111,NJ:222" with stamp state "NJ" yields text "222";
                        // if several pairs match, the last one wins, and if none match the text is
                        // left unset. A value lacking either a colon or a comma is used whole.
                        if (ContainingBatch.BatchProfile.WicVendorID.Contains(":") && ContainingBatch.BatchProfile.WicVendorID.Contains(","))
                        {
                            // the pattern is state a:vendor a,state b:vendor b, ... 
                            string[] vendor_idId = ContainingBatch.BatchProfile.WicVendorID.Split(',');
                            foreach (string s in vendor_idId)
                            {
                                string[] split = s.Split(':');
                                if (stampinfo.State.Equals(split[0]))
                                {
                                    endorsement.text = split[1];
                                }
                            }
                        }
                        else
                        {
                            endorsement.text = ContainingBatch.BatchProfile.WicVendorID;
                        }
                    }
                    else
                        endorsement.text = "";
                }
                endorsements.Add(endorsement);
            }

            // The collected vendor text lines are drawn at the stamp's text coordinates on top of
            // the logo-stamped image, using the same orientation value that EndorseImage passes
            // for non-vertical endorsements.
            ret = Endorser.

                endorse(ret, endorsements.ToArray(), stampinfo.XTextDrawCoordinate, stampinfo.YTextDrawCoordinate, 0);
            return ret;
        }

        private byte[] EndorseImage(byte[] image, EndorsementInfo endorsement, bool vertical)
        {
            // Each configured endorsement line becomes one entry with its own font and size, drawn
            // at the profile's position; the vertical flag becomes 1 or 0 for the endorser.
            PribeDex.Endorsement[] endorsements = endorsement.ToArray();
            return PribeDex.Endorser.endorse(image, endorsements,
                endorsement.XPos, endorsement.YPos, vertical ? 1 : 0);
        }

		/// <summary>
		/// Needs non-null bytes: MemoryStream throws ArgumentNullException for a null array, which
		/// happens when LoadImageData found no file.
		/// </summary>
		private BitmapSource ConvertTiffToBitmap(byte [] image)
		{
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.StreamSource = new System.IO.MemoryStream(image);
            bi.EndInit();
			return bi;
		}

		/// <summary>
		/// A null path is ignored, leaving BatchPath and the cached images as they are.
		/// </summary>
		public void SaveImagesAndRelease(string path)
		{
            if (path == null)
                return;

			// Read any images not yet in memory from the current folder before it changes
			if (_frontImageData == null)
				_frontImageData = LoadImageData(frontImageFileName);
			if (_backImageData == null)
				_backImageData = LoadImageData(backImageFileName);

			// Set the ContainingBatchPath
			BatchPath = path;

            // Make sure the directory exists
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // Make sure the file name exists
            if (frontImageFileName == null)
                frontImageFileName = SeqNum + ".tif";
            // Missing names default to the sequence number, e.g. SeqNum 7 gives "7.tif" and
            // "7b.tif", which matches the renaming done in SeqNum.
            if (backImageFileName == null)
                backImageFileName = SeqNum + "b.tif";

            // Full path to the files in the media subdirectory
            string tempFrontFile = Path.Combine(path, frontImageFileName);
            string tempBackFile = Path.Combine(path, backImageFileName);

            // Only images held in memory are written; an image that could not be loaded from the
            // previous folder is not touched on disk.
            if (_frontImageData != null)
                FileManager.WriteAllBytes(tempFrontFile, _frontImageData);
            if (_backImageData != null)
                FileManager.WriteAllBytes(tempBackFile, _backImageData);

            // release the memory
            try
            {
                // Clearing through the public setters raises FrontImage and BackImage changes, and
                // because BatchPath now points at the saved folder, the next read reloads the
                // written files. Any exception during release is swallowed so the completed save
                // stands.
                ImageData = null;
                BackImageData = null;
            }
            catch { }
		}

		/// <summary>
		/// Use this rather than IsSelected directly, because the IsSelected setter raises no change
		/// event.
		/// </summary>
		public void SetSelected(bool s)
		{
			IsSelected = s;
			OnPropertyChanged("IsSelected");
		}

		bool _isSelected = false;
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;
			}
		}

		bool _isExpanded = false;
		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				_isExpanded = value;
				OnPropertyChanged("IsExpanded");
			}
		}
	}
}
