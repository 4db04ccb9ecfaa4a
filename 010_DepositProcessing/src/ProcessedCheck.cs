/*
 * Builds a ProcessedCheck from the engine's per-field results: amount, written amount, MICR,
 * confidences and image positions, along with quality failures from the quality-analysis document
 * result. The main constructor walks the field results in parallel with the field names. It then
 * parses extra written-amount values from the amount field's reserved text, collects quality
 * failures, and applies template-based overrides. Simpler constructors cover items whose amount is
 * already known, and custom serialization saves the core values and image bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalriDor.Results;
using DalriDor.Types;

// ReSharper disable EmptyGeneralCatchClause


namespace DepositProcessing
{
    [Serializable]
    public class ProcessedCheck : System.Runtime.Serialization.ISerializable
    {
        private string name;
        /// <summary>
        /// Builds a new array on each read, one "field: type" entry per failure, in the order the
        /// failures were found.
        /// </summary>
        public string[] iquaErrors
        {
            get
            {
                var list = new List<string>();
                foreach (var errorPair in IquaFailures)
                {
                    list.Add(errorPair.field + ": " + errorPair.type);
                }
                return list.ToArray();
            }
        }

        private List<IQUAFailure> iquaFailures = new List<IQUAFailure>();
        public List<IQUAFailure> IquaFailures
        {
            get { return iquaFailures; }
        }

        public string Name
        {
            get { return name; }
        }

       
        private ushort docType;

        public ushort DocType
        {
            get { return docType; }
            set { docType = value; }
        }
        
        private int processTime;

        public int ProcessTime
        {
            get { return processTime; }
        }

        private float micrConfidence;

        public float MicrConfidence
        {
            get { return micrConfidence; }
        }

        private string micr;

        public string Micr
        {
            get { return micr; }
        }

        private string briraraMicr;

        public string BriraraMicr
        {
            get { return briraraMicr; }
        }

        private float larConfidence;

        public float LarConfidence
        {
            get { return larConfidence; }
        }

        private string lar;

        public string Lar
        {
            get { return lar; }
        }

        private float carConfidence;

        public float CarConfidence
        {
            get { return carConfidence; }
        }

        private string car;

        public string Car
        {
            get { return car; }
        }

        /// <summary>
        /// location of the LAR on the image
        /// </summary>
        private System.Drawing.Rectangle larWindow;

        public System.Drawing.Rectangle LarWindow
        {
            get { return larWindow; }
        }

        /// <summary>
        /// location of the CAR on the image
        /// </summary>

        private System.Drawing.Rectangle carWindow;

        public System.Drawing.Rectangle CarWindow
        {
            get { return carWindow; }
        }

        private System.Drawing.Rectangle micrWindow;

        public System.Drawing.Rectangle MicrWindow
        {
            get { return micrWindow; }
        }

        /// <summary>
        /// full or half size image data
        /// </summary>
        private byte[] frontImageData;

        public byte[] ImageData
        {
            get { return frontImageData; }
            set { frontImageData = value; }
        }

        private byte[] backImageData;

        public byte[] BackImageData
        {
            get { return backImageData; }
            set { backImageData = value; }
        }

        /// <summary>
        /// Starts empty and, in the main constructor, receives comma-separated per-character scores
        /// for the amount field.
        /// </summary>
        private string charConfidence = "";

        public string CharConfidence
        {
            get
            {
                return charConfidence;
            }
           
        }

        public string AllFields { get; set; }
        public string Paper { get; set; }
	    
        /// <summary>
        /// Any single recorded failure makes the whole check "Failed".
        /// </summary>
        public string IQUA
        {
            get
            {
                if (iquaFailures.Count == 0) return "Passed";
                return "Failed";
            }
        }

        // for BRIRARA checks - we don't have these values
        public ProcessedCheck(string name, string micr, byte[] imageData)
        {
            // With no amount known, the amount is set to the text "Long" with zero confidence.
            this.car = "Long";
            this.carConfidence = 0f;
            this.frontImageData = imageData;
            this.briraraMicr = micr;
            this.name = name;
        }

        // For eItems and LDCI - we have amounts and need those exclusively and we don't need LAR
        public ProcessedCheck(string name, string micr, byte[] imageData, string amount)
        {
            // The supplied amount is given full confidence.
            this.car = amount;
            this.carConfidence = 100f;
            this.frontImageData = imageData;
            this.briraraMicr = micr;
            this.name = name;
        }

        public ProcessedCheck(string name, string micr, byte[] imageData, string car, string lar, float carConfidence, float larConfidence, string briraraMicr)
        {
            this.name = name;
            this.car = car;
            this.lar = lar;
            this.briraraMicr = briraraMicr;
            this.carConfidence = carConfidence;
            this.larConfidence = larConfidence;
            this.frontImageData = imageData;
        }

        /// <summary>
        /// check must hold at least as many entries as fieldNames, paired by position, and at least
        /// one entry, since its first entry supplies the document type.
        /// </summary>
        public ProcessedCheck(s_advres[] check, string[] fieldNames, string briraraMicr, byte[] imageData, DalriDor.Results.s_aiqares_doc docres)
        {
            // Runs before the single-name override below, so AllFields records the names exactly
            // as passed.
            SetAllFields(check, fieldNames);
            this.frontImageData = imageData;
            this.briraraMicr = briraraMicr;
            var i = 0;
            this.docType = check[0].doctype;

            // With only one field the result is always treated as the amount, and the caller's
            // array itself is changed.
            if (fieldNames.Length == 1)
            {
                // overrides whatever fieldnames passed with value of "car"    
                fieldNames[0] = "car";
            }

            foreach (var fn in fieldNames)
            {
                if (fn == "car")
                {
                    name = check[i].docname;
                    car = check[i].rexp;
                    carConfidence = check[i].score;
                    carWindow = covertRect(check[i].win);
                    processTime = check[i].ptime;
                    var j = "";
                    // Character scores are joined until the first entry whose value is zero;
                    // scores 90 and 85 followed by a zero entry give "90,85".
                    foreach (var ca in check[i].cbuf)
                    {
                        if (ca.value == 0) break;
                        charConfidence += j + ca.score;
                        j = ",";
                    }
                    // Written-amount text, confidence, position and paper template come from the
                    // amount field's reserved string, not from a separate field result.
                    this.setLarValues(check[i].reserved);
                }
                else if (fn == "micr")
                {
                    micr = check[i].rexp;
                    micrConfidence = check[i].score;
                    micrWindow = covertRect(check[i].win);
                }
                else if (fn == "lar") // allows for disabling of LAR
                {
                    lar = check[i].rexp;
                    larConfidence = check[i].score;
                    larWindow = covertRect(check[i].win);
                }
                i++;
            }

            // Both steps must follow field parsing, because the overrides rely on Paper, which
            // setLarValues sets.
            ParseIQUA(docres);
            OverrideBasedOnTemplate();
        }

        /// <summary>
        /// Replaces values based on the Paper template: deposit templates force document type 6,
        /// and other templates take their amount from the last dash-separated part of the name. For
        /// example, "CA-AMEX-25" gives amount "25" at confidence 70, while "CA-AMEX-00" matches
        /// both checks and ends with "0.00" at confidence 0. If Paper was never set, the exception
        /// is logged and no override applies.
        /// </summary>
        private void OverrideBasedOnTemplate()
        {
            try
            {
                if (Paper.StartsWith("CA-Deposit"))
                {
                    this.docType = 6;
                }

                if (Paper.StartsWith("CA-AMEX-"))//Amex
                {
                    this.car = Paper.Split('-').Last();
                    this.carConfidence = 70f;
                }

                if (Paper == "CA-AMEX-00")//Amex
                {
                    this.car = "0.00";
                    this.carConfidence = 0f;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }            
        }

        /// <summary>
        /// Collects failures only when quality analysis ran and the document is flagged as
        /// analysed, visiting only fields whose information is set.
        /// </summary>
        private void ParseIQUA(s_aiqares_doc docres)
        {
            var bitmask = 0;
            if (docres.aiqadoc.iqa_mode != e_IQAMode.NONE)
            {
                bitmask = (int)s_aiqares_doc.sb_flags.SB_IQA;
                if ((docres.flags & bitmask) == bitmask)
                {
                    for (var z = 0; z < docres.num_active_fields; z++)
                    {
                        bitmask = (int)s_aiqaresfield.sf_flags.SF_INFO_IS_SET;
                        if ((docres.fields_buf[z].flags & bitmask) == bitmask)
                        {
                            // loop through all detectors tripped
                            for (var m = 0; m < docres.fields_buf[z].num_active_detectors; m++)
                            {
                                // is detector top-level, but local-fail or global-fail?
                                bitmask = (int)s_aiqarestree._iqaresinfo.IQAINFO_DET_TOP_IS_SURE |
                                          (int)s_aiqarestree._iqaresinfo.IQAINFO_DET_IS_FAIL;
                                // The test passes when either of the two status bits is set.
                                if ((docres.fields_buf[z].detectors_buf[m].status & bitmask) > 0)
                                {
                                    // it is top level failure
                                    var score = docres.fields_buf[z].detectors_buf[m].score;
                                    var typeId = docres.fields_buf[z].detectors_buf[m].detector_type;
                                    var type = getIQADetectorName(typeId);
                                    var field = getIQAFieldName(docres.fields_buf[z].field_type);

                                    // these are overall failures that are using the same mask as an individual detector, so they throw false positives.
                                    if (typeId == (int)e_IQADetectorType.FILESIZE_MAX) continue;
                                    iquaFailures.Add(new IQUAFailure(type, field, score));

                                }
                            }
                        }
                    }
                }
            }

            
        }
        /// <summary>
        /// Joins each name with its result text; names "car" and "micr" with results "12.50" and
        /// "X" give "car:12.50-micr:X". An error, such as fewer values than names, is logged and
        /// leaves AllFields unset.
        /// </summary>
        private void SetAllFields(DalriDor.Results.s_advres[] values, string[] fieldNames)
        {
            try
            {
                var result = "";
                var c = "";
                for (var i = 0; i < fieldNames.Length; i++)
                {
                    result += c;
                    result += fieldNames[i] + ":" + values[i].rexp;
                    c = "-";
                }
                AllFields = result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            
        }


        /// <summary>
        /// Keeps the text after the last underscore of the enum name, so a name such as A_B gives
        /// "B".
        /// </summary>
        private string getIQAFieldName(DalriDor.Types.e_IQAField field)
        {
            return field.ToString().Split('_').Last();
        }



        /// <summary>
        /// Maps each detector type to a display label; any id not listed returns an empty string.
        /// </summary>
        private string getIQADetectorName(int id)
        {
            var rv = "";
            try
            {
                e_IQADetectorType detector = (e_IQADetectorType)id;
                switch (detector)
                {
                    case e_IQADetectorType.REAR_SPOT_TOOBIG:
                        rv = "Rear Excessive Spot";
                        break;
                    case e_IQADetectorType.REAR_STREAK:
                        rv = "Rear Streak";
                        break;
                    case e_IQADetectorType.REAR_TOOBRIGHT:
                        rv = "Rear Too Light";
                        break;
                    case e_IQADetectorType.REAR_TOODARK:
                        rv = "Rear Too Dark";
                        break;
                    case e_IQADetectorType.CARBONSTRIP:
                        rv = "Carbon Strip";
                        break;
                    case e_IQADetectorType.DOGEAR:
                        rv = "Dog Ear Detected";
                        break;
                    case e_IQADetectorType.FRONT_SPOT_TOOBIG:
                        rv = "Front Excessive Spot";
                        break;
                    case e_IQADetectorType.FRAMINGERROR:
                        rv = "Framing Error";
                        break;
                    case e_IQADetectorType.POOR_FRONTREAR_MATCH:
                        rv = "Front Rear Mismatch";
                        break;
                    case e_IQADetectorType.UNREADABLE:
                        rv = "General Unreadability";
                        break;
                    case e_IQADetectorType.FRONT_STREAK:
                        rv = "Front Streak";
                        break;
                    case e_IQADetectorType.FILESIZE_MAX:
                        rv = "Above Maximum File Size";
                        break;
                    case e_IQADetectorType.DIMS_MAX:
                        rv = "Above Max Image Dimensions";
                        break;
                    case e_IQADetectorType.FILESIZE_MIN:
                        rv = "Below Minimum File Size";
                        break;
                    case e_IQADetectorType.DIMS_MIN:
                        rv = "Below Minimum Image Dimensions";
                        break;
                    case e_IQADetectorType.MISSING:
                        rv = "Field is Missing";
                        break;
                    case e_IQADetectorType.PIGGYBACK:
                        rv = "Piggy Back";
                        break;
                    case e_IQADetectorType.SKEW:
                        rv = "Excessive Skew";
                        break;
                    case e_IQADetectorType.TOOBRIGHT:
                        rv = "Too Light";
                        break;
                    case e_IQADetectorType.TOODARK:
                        rv = "Too Dark";
                        break;
                    case e_IQADetectorType.TORN:
                        rv = "Torn Edges";
                        break;
                    case e_IQADetectorType.UPSIDEDOWN:
                        rv = "Upside Down";
                        break;
                }
            }
            catch (Exception)
            {
            }
            return rv; 
        }

        /// <summary>
        /// Turns edge coordinates into position and size: left 10, top 20, right 110 and bottom 60
        /// give a rectangle at (10, 20), 100 wide and 40 high.
        /// </summary>
        private System.Drawing.Rectangle covertRect(Rect rect)
        {
            var rv = new System.Drawing.Rectangle(rect.left, rect.top, rect.right - rect.left,
                                                rect.bottom - rect.top);
            return rv;
        }

        /// <summary>
        /// Expects space-separated key=value tokens such as "LARrs=text LARcf=85
        /// LARco=&lt;10,20,110,60&gt; Ppr=name". Duplicate tokens are removed first. A missing
        /// LARrs, LARcf or LARco key, a repeated key with different values, or a bad number stops
        /// parsing and only logs a message, so later values keep their defaults.
        /// </summary>
        private void setLarValues(string reserved)
        {
            try
            {
                var res = reserved.Split(new[] { " " }, System.StringSplitOptions.RemoveEmptyEntries).Distinct();
                var speech = res.Select(x => x.Split('=')).ToDictionary(i => i[0], i => i[1]);

                this.lar = speech["LARrs"];
                this.larConfidence = float.Parse(speech["LARcf"]);

                // A coordinate value containing "Long" leaves the window empty; otherwise the four
                // numbers are read as left, top, right and bottom.
                if (!speech["LARco"].Contains("Long"))
                {
                    var a = speech["LARco"].Replace("<", string.Empty).Replace(">", string.Empty).Split(',');
                    var lrsize = a.Select(n => Convert.ToInt32(n)).ToArray();

                    var rect = new DalriDor.Results.Rect { left = lrsize[0], top = lrsize[1], right = lrsize[2], bottom = lrsize[3] };
                    this.larWindow = this.covertRect(rect);
                }
                
                // Without a Ppr token the template name defaults to "ALR".
                this.Paper = speech.ContainsKey("Ppr")? speech["Ppr"] : "ALR";
            }
            catch
            {
                Console.WriteLine("LAR Format Exception");
            }
        }

        /// <summary>
        /// Reads the same keys GetObjectData writes; each window comes back from an array of x, y,
        /// width and height.
        /// </summary>
        public ProcessedCheck(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
        {
            this.name = info.GetString("name");
            this.processTime = info.GetInt32("processTime");
            this.car = info.GetString("car");
            this.lar = info.GetString("lar");
            this.micr = info.GetString("micr");
            this.briraraMicr = info.GetString("briraraMicr");
            this.docType = info.GetUInt16("docType");
            
            this.carConfidence = (float)info.GetValue("carConfidence", typeof(float));
            this.larConfidence = (float)info.GetValue("larConfidence", typeof(float));
            this.micrConfidence = (float)info.GetValue("micrConfidence", typeof(float));

            int[] rectValues;
            rectValues = (int[])info.GetValue("carWindow", typeof(int[]));
            this.carWindow = new System.Drawing.Rectangle(rectValues[0], rectValues[1], rectValues[2], rectValues[3]);
            rectValues = (int[])info.GetValue("larWindow", typeof(int[]));
            this.larWindow = new System.Drawing.Rectangle(rectValues[0], rectValues[1], rectValues[2], rectValues[3]);
            rectValues = (int[])info.GetValue("micrWindow", typeof(int[]));
            this.micrWindow = new System.Drawing.Rectangle(rectValues[0], rectValues[1], rectValues[2], rectValues[3]);

            this.frontImageData = (byte[])info.GetValue("frontImage", typeof(byte[]));
            this.backImageData = (byte[])info.GetValue("backImage", typeof(byte[]));
        }

        /// <summary>
        /// Windows are stored as four-int arrays (x, y, width, height) so the deserializing
        /// constructor can rebuild them.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
        {
            info.AddValue("name", this.name);
            info.AddValue("processTime", this.processTime);
            info.AddValue("car", this.car);
            info.AddValue("lar", this.lar);
            info.AddValue("micr", this.micr);
            info.AddValue("briraraMicr", this.briraraMicr);
            info.AddValue("docType", this.docType);
            info.AddValue("carConfidence", this.carConfidence);
            info.AddValue("larConfidence", this.larConfidence);
            info.AddValue("micrConfidence", this.micrConfidence);
            info.AddValue("carWindow", new int[] { this.carWindow.X, this.carWindow.Y, this.carWindow.Width, this.carWindow.Height });
            info.AddValue("larWindow", new int[] { this.larWindow.X, this.larWindow.Y, this.larWindow.Width, this.larWindow.Height });
            info.AddValue("micrWindow", new int[] { this.micrWindow.X, this.micrWindow.Y, this.micrWindow.Width, this.micrWindow.Height });
            info.AddValue("frontImage", this.frontImageData);
            info.AddValue("backImage", this.backImageData);
        }

        /// <summary>
        /// One recorded quality failure: the detector label, the field label and the engine's
        /// score.
        /// </summary>
        public class IQUAFailure
        {
            public readonly string type;
            public readonly string field;
            public readonly int score;

            public IQUAFailure(string type, string field, int score)
            {
                this.type = type;
                this.field = field;
                this.score = score;
            }
        }
    }
}
