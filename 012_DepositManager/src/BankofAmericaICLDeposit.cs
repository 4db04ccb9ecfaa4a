/*
 * Builds image cash letter deposit files from scanned batches, creates the virtual tickets those
 * files can carry, and uploads the result. The tickets are the cash-in ticket, the suspense ticket
 * and the debit or credit adjustment ticket. Each is filled into a DocumentDataBlock from the
 * batch profile and converted to a CheckInfoModel. CreateDepositEx walks the batches in order and
 * feeds the deposit slip, adjustments, cash ticket and checks into the shared factory between
 * EndBundle and EndCashLetter calls. It then writes the file and optionally PGP-processes it.
 * transferICL later sends that file by HTTP, SFTP or FTP according to the first upload profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Data.OleDb;
using System.Runtime.Serialization;
using PribeDex;
using ICLBuilder;
using System.Security.Cryptography;
using DBMDataModels;

namespace DepositManager
{
    /// <summary>
    /// Every profile read here is cast to BankofAmericaICLConfig, matching GetProfileType, so a
    /// batch carrying another profile type throws InvalidCastException.
    /// </summary>
    class BankofAmericaICLDeposit : ICLManager
    {
        /// <summary>
        /// Routing lookup table, loaded on first use by RTLookup and kept for the life of this
        /// object.
        /// </summary>
        RTLookupDictionary rtd;

        /// <summary>
        /// The factory is configured from an ini file in the ICL config path; AddDepositSlipEx and
        /// AddCreditRecordEx later cast it back to BofAICLFactory.
        /// </summary>
        public BankofAmericaICLDeposit()
            : base() { iclFactory = new BofAICLFactory(System.IO.Path.Combine(EDepositManager.iclConfigPath, "BofAICL.ini")); }


        /// <summary>
        ///  Generate the Cash In Ticket as a Vdoc and convert to a CheckInfoModel (when it is chosen)
        ///  or return null if not chosen.
        /// </summary>
        /// <param name="b">The batch which might contain a Cash In transaction</param>
        /// <returns>Pointer to the generated CheckInfoModel containing the cash in ticket</returns>
        public override CheckInfoModel GenerateCashInTicket(Batch b)
        {
            // The profile decides both whether a ticket is made and which text, logo and account
            // MICR it shows.
            BankofAmericaICLConfig cfg = ((BankofAmericaICLConfig)b.BatchProfile);
            if(cfg.CashInTicket)
            {
                DocumentDataBlock ddb = new DocumentDataBlock();
                ddb.Name = cfg.CashInfoLine1;
                ddb.AddLine1 = cfg.CashInfoLine2;
                ddb.AddLine2 = cfg.CashInfoLine3;
                ddb.AddLine3 = cfg.CashInfoLine4;
                ddb.LogoFile = cfg.CashLogo;
                ddb.completeMicr = cfg.CashAccountMicr;
                // Counted amounts win over declared ones, chosen separately for notes and coin:
                // counted cash 0 with declared 100, plus counted coin 2.50, gives 102.50.
                decimal amt = b.Totals.CountedCashTotal != 0 ? b.Totals.CountedCashTotal : b.Totals.DeclaredCashTotal;
                amt +=  b.Totals.CountedCoinTotal != 0 ? b.Totals.CountedCoinTotal : b.Totals.DeclaredCoinTotal;
                CheckInfoModel cashInTicket = DocConverter.vDocToCheckInfo(VirtualDocGen.MakeStdCashInTicket(amt, ddb, true));
                // The ticket's ComputedMICR is the configured cash account MICR, not anything read
                // from a scan.
                cashInTicket.ComputedMICR = ddb.completeMicr;
                return cashInTicket;
            }
            return null;
        }

        /// <summary>
        ///  Generate the Bank Suspense Document as a Vdoc and convert to a CheckInfoModel (when it is chosen)
        ///  or return null if not chosen.
        /// </summary>
        /// <param name="b">The batch whose bundle contains checks that might go to Suspense</param>
        /// <param name="check">The check to go to Suspense</param>
        /// <returns>Pointer to the generated CheckInfoModel containing the adjustment ticket</returns>
        public override CheckInfoModel GenerateBankSuspenseDocument(Batch b, CheckInfoModel check)
        {
            BankofAmericaICLConfig cfg = ((BankofAmericaICLConfig)b.BatchProfile);
            // A ticket is built only when a check is given, suspense is allowed and a non-empty
            // suspense MICR is configured; otherwise the caller gets null.
            if (check != null && cfg.AllowSuspense && cfg.SuspenseMICR != null && cfg.SuspenseMICR.Length > 0)
            {
                DocumentDataBlock ddb = new DocumentDataBlock();
                ddb.Name = cfg.AdjusmentInfoLine1;
                ddb.AddLine1 = cfg.AdjusmentInfoLine2;
                ddb.AddLine2 = cfg.AdjusmentInfoLine3;
                ddb.AddLine3 = cfg.AdjusmentInfoLine4;
                ddb.LogoFile = cfg.Logo;
                // The original check image is handed to the generator along with the suspense
                // account.
                ddb.orgDocument = check.ImageData;
                ddb.completeMicr = cfg.SuspenseMICR;
                ICLmicr m = new ICLmicr(cfg.SuspenseMICR);
                // Slashes in the parsed on-us field are written as '<' in the account number used
                // for the ticket's MICR.
                ddb.AccountNumber = m.OnUs.Replace('/', '<');
                // The routing field is the routing number followed by its check digit.
                ddb.RoutingNumber = m.RoutingNumber + m.CheckDigit;
                ddb.AuxOnUs = m.AuxOnUs;

                CheckInfoModel cim = DocConverter.vDocToCheckInfo(VirtualDocGen.MakeStdSuspenseTicket(check.Amount, ddb, true));
                // The recognition results, amount fields, sequence number and position are copied
                // from the check, so the ticket stands in for it with the same values.
                cim.LarPercentConfidence = check.LarPercentConfidence;
                cim.IquaVerified = check.IquaVerified;
                cim.IquaFailures = check.IquaFailures;
                cim.DisplayAmount = check.DisplayAmount;
                cim.DocType = cim.DocType;
                cim.PercentConfidence = check.PercentConfidence;
                cim.SeqNum = check.SeqNum;
                // Both modified flags are set because the MICR and content no longer come from the
                // scanned item.
                cim.isMicrModified = true;
                cim.isModified = true;
                cim.ComputedAmount = check.ComputedAmount;
                cim.ComputedCAR = check.ComputedCAR;
                cim.ComputedLAR = check.ComputedLAR;
                // ComputedMICR takes the MICR of the generated ticket, which carries the suspense
                // account.
                cim.ComputedMICR = cim.MICR;
                cim.PercentConfidence = check.PercentConfidence;
                cim.Position = check.Position;
                return cim;
            }
            return null;
        }

        /// <summary>
        ///  Generate the Bank Adjustment Document as a Vdoc and convert to a CheckInfoModel (when it is chosen)
        ///  or return null if not chosen.
        /// </summary>
        /// <param name="b">The batch which might contain adjustments</param>
        /// <param name="reason">The textual reason code</param>
        /// <param name="addlInfo">Additional info regarding the reason code.</param>
        /// <returns>Pointer to the generated CheckInfoModel containing the adjustment ticket</returns>
        public override CheckInfoModel GenerateBankAdjustmentDocument(Batch b, string reason, string addlInfo)
        {
            string uniqueDepositKey;
            // The aux on-us field of the deposit slip MICR serves as the key naming this deposit
            // on the ticket.
            ICLmicr m = new ICLmicr(b.DepositSlip.MICR);
            uniqueDepositKey = m.AuxOnUs;
            BankofAmericaICLConfig cfg = ((BankofAmericaICLConfig)b.BatchProfile);
            DocumentDataBlock ddb = new DocumentDataBlock();
            ddb.Name = cfg.AdjusmentInfoLine1;
            ddb.AddLine1 = cfg.AdjusmentInfoLine2;
            ddb.AddLine2 = cfg.AdjusmentInfoLine3;
            ddb.AddLine3 = cfg.AdjusmentInfoLine4;
            ddb.LogoFile = cfg.Logo;
            ddb.ReasonLineOne = reason;
            ddb.ReasonLineTwo = addlInfo;
            CheckInfoModel cim;

            // A declared total above the counted check total makes a debit for the shortfall;
            // otherwise a credit for the excess. Declared 500 and counted 480 gives a debit of 20;
            // equal totals give a credit of 0.
            if (b.Totals.DeclaredTotal > b.Totals.CountedCheckTotal)
            {
                // Fills account, routing and aux on-us for the debit before the ticket is
                // rendered.
                buildDebitMICR(ref ddb, b);
                ddb.AddLine1 = b.Totals.DeclaredCheckTotal.ToString();   // The G20009 is supposed to have the locked-in deposit total; what reader claimed incoming.
                if (!cfg.ExcludeLocationCode)
                {
                    // The payee line naming the deposit key is only set when location codes are
                    // not excluded.
                    ddb.Payee = "Debit for Batch to: " + uniqueDepositKey;
                }
                cim = DocConverter.vDocToCheckInfo(VirtualDocGen.MakeSyviriaDebitDCN(b.Totals.DeclaredTotal - b.Totals.CountedCheckTotal, ddb, true));
                cim.ReasonCode = reason;
                cim.ReasonText = addlInfo;
                return cim;
            }
            else
            {
                // Same as the debit path, but using the credit account and the reversed
                // difference, which is never negative here.
                buildCreditMICR(ref ddb, b);
                if (!cfg.ExcludeLocationCode)
                {
                    ddb.Payee = "Credit for Batch to: " + uniqueDepositKey;
                }
                cim = DocConverter.vDocToCheckInfo(VirtualDocGen.MakeSyviriaCreditDCN(b.Totals.CountedCheckTotal - b.Totals.DeclaredTotal, ddb, true));
                cim.ReasonCode = reason;
                cim.ReasonText = addlInfo;
                return cim;
            }
        }
        /// <summary>
        /// Picks the account a debit adjustment posts to. A difference below AdjustmentThreshold,
        /// or a threshold of 0, uses the configured debit account; any larger difference uses the
        /// deposit slip's own account with a routing number from the lookup table.
        /// </summary>
        private void buildDebitMICR(ref DocumentDataBlock ddb, Batch b)
        {
            BankofAmericaICLConfig cfg = ((BankofAmericaICLConfig)b.BatchProfile);
            ICLmicr m = new ICLmicr(b.DepositSlip.MICR);
            string uniqueDepositKey = m.AuxOnUs;
            ddb.Location = uniqueDepositKey;
            ddb.DepositAmount = b.Totals.DeclaredTotal;
            decimal amt = Math.Abs(b.Totals.DeclaredTotal - b.Totals.CountedCheckTotal);
            ICLmicr otherAccount;
            // Threshold 50: a difference of 20 takes the configured account, 75 takes the
            // depositor's account; with threshold 0 every difference takes the configured account.
            if (amt < cfg.AdjustmentThreshold || (cfg.AdjustmentThreshold == 0M))
            {
                otherAccount = new ICLmicr(cfg.DebitAccountMicr);
                ddb.AccountNumber = otherAccount.OnUs.Replace('/', '<');
                ddb.RoutingNumber = otherAccount.RoutingNumber + otherAccount.CheckDigit;
                if (!cfg.ExcludeLocationCode)
                {
                    // If the chosen account MICR has no aux on-us, the deposit key is placed there
                    // as "<key< ".
                    ddb.AuxOnUs = otherAccount.AuxOnUs.Length > 0 ? otherAccount.AuxOnUs : "<" + uniqueDepositKey + "< ";
                }
                else
                {
                    ddb.AuxOnUs = otherAccount.AuxOnUs;
                }
            }
            else
            {
                otherAccount = new ICLmicr(b.DepositSlip.MICR);
                ddb.AccountNumber = otherAccount.OnUs.Replace('/', '<');
                // The routing number is replaced by the debit routing number mapped to the
                // depositor's routing number, or the Default entry's one.
                ddb.RoutingNumber = DebitRTLookup(otherAccount.RoutingNumber + otherAccount.CheckDigit);
                // When location codes are excluded this branch leaves AuxOnUs as it was.
                if (!cfg.ExcludeLocationCode) { ddb.AuxOnUs = otherAccount.AuxOnUs.Length > 0 ? otherAccount.AuxOnUs : "<" + uniqueDepositKey + "< "; };
            }
        }

        /// <summary>
        /// Mirror of buildDebitMICR for credit adjustments, using CreditAccountMicr and the credit
        /// lookup.
        /// </summary>
        private void buildCreditMICR(ref DocumentDataBlock ddb, Batch b)
        {
            BankofAmericaICLConfig cfg = ((BankofAmericaICLConfig)b.BatchProfile);
            ICLmicr m = new ICLmicr(b.DepositSlip.MICR);
            string uniqueDepositKey = m.AuxOnUs;
            ddb.Location = uniqueDepositKey;
            ddb.DepositAmount = b.Totals.DeclaredTotal;
            decimal amt = Math.Abs(b.Totals.DeclaredTotal - b.Totals.CountedCheckTotal);
            ICLmicr otherAccount;
            if (amt < cfg.AdjustmentThreshold || (cfg.AdjustmentThreshold == 0M))
            {
                otherAccount = new ICLmicr(cfg.CreditAccountMicr);
                ddb.AccountNumber = otherAccount.OnUs.Replace('/', '<');
                ddb.RoutingNumber = otherAccount.RoutingNumber + otherAccount.CheckDigit;
                if (!cfg.ExcludeLocationCode)
                {
                    ddb.AuxOnUs = otherAccount.AuxOnUs.Length > 0 ? otherAccount.AuxOnUs : "<" + uniqueDepositKey + "< ";
                }
                else
                {
                    ddb.AuxOnUs = otherAccount.AuxOnUs;
                }

            }
            else
            {
                otherAccount = new ICLmicr(b.DepositSlip.MICR);
                
                ddb.AccountNumber = otherAccount.OnUs.Replace('/', '<');
                // In the depositor-account branch the credit account number gets " 5" appended
                // after the '<' conversion.
                ddb.AccountNumber = ddb.AccountNumber + " 5";
                ddb.RoutingNumber = CreditRTLookup(otherAccount.RoutingNumber + otherAccount.CheckDigit);
                if (!cfg.ExcludeLocationCode) 
                {
                    ddb.AuxOnUs = otherAccount.AuxOnUs.Length > 0 ? otherAccount.AuxOnUs : "<" + uniqueDepositKey + "< "; 
                };
            }
        }

        #region RT Lookup Routines

        /// <summary>
        /// Lookup the bank and account to use for a debit adjustment given the "typical" routing
        /// number for the deposit account.
        /// </summary>
        /// <param name="s">Routing number of the "usual" deposit account for the client</param>
        /// <returns>The desired routing number for an adjustment to this account.</returns>
        private string DebitRTLookup(string s)
        {
            // An unknown routing number falls back to the "Default" entry; if that entry is also
            // missing the dereference throws NullReferenceException.
            RTLookupRelations d = RTLookup(s);
            if (d != null)
                return d.debitRT;
            else
                return RTLookup("Default").debitRT;
        }

        /// <summary>
        /// Lookup the bank and account to use for a credit adjustment given the "typical" routing
        /// number for the deposit account.
        /// </summary>
        /// <param name="s">Routing number of the "usual" deposit account for the client</param>
        /// <returns>The desired routing number for an adjustment to this account.</returns>
        private string CreditRTLookup(string s)
        {
            // Same fallback as DebitRTLookup, returning the credit routing number instead.
            RTLookupRelations d = RTLookup(s);
            if (d != null)
                return d.creditRT;
            else
                return RTLookup("Default").creditRT;
        }

        /// <summary>
        /// Lookup a particular routing number in the static lookup table.
        /// </summary>
        /// <param name="s">A particular RT number being looked for (deposit acct).</param>
        /// <returns>Pointer to a record containing the related RTs (debit and credit);
        /// or, null if the given RT does not exist in our mapping.</returns>
        private RTLookupRelations RTLookup(string s)
        {
            // Loaded lazily; a failed load leaves rtd null, so the next lookup tries to read the
            // file again.
            if (rtd == null)
            {
                // The list file is looked up beside the running assembly, not in the ICL config
                // path.
                string loc = Assembly.GetExecutingAssembly().Location;
                // Config is stored in a file, so combine the path...
                loc = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(loc), "RTLookupList.xml");
                try
                {
                    // The XML must be in DataContractSerializer format for RTLookupDictionary.
                    DataContractSerializer ser = new DataContractSerializer(typeof(RTLookupDictionary));
                    using (FileStream fs = File.OpenRead(loc))
                    {
                        rtd = (RTLookupDictionary)ser.ReadObject(fs);
                    }
                }
                catch (Exception ex)
                {
                    // without the list no adjustment routing number can be found, not even the default
                    throw new InvalidDataException("Routing lookup list " + loc + " could not be read: " + ex.Message, ex);
                }
            }
            // Returns null for a routing number not in the table, which the callers treat as a
            // request for the Default entry.
            return rtd.Lookup(s);
        }
        #endregion RT Lookup Routines



        /// <summary>
        /// Pushes per-profile cash letter and item values into the shared factory; CreateDepositEx
        /// calls it before each deposit's records so each cash letter carries its own profile's
        /// values.
        /// </summary>
        private void overrideICLValues(BankofAmericaICLConfig cfg)
        {
            iclFactory.setValue(ICLFactory.Section.CashLetter, "SyviRiaClientID", cfg.ClientID);
            // TestFile maps to "T", anything else to "P".
            iclFactory.setValue(ICLFactory.Section.CashLetter, "TforTestPforProd", cfg.TestFile ? "T" : "P");
            // The boolean is stored as its string form, "True" or "False".
            iclFactory.setValue(ICLFactory.Section.Item, "BOFD_Required", cfg.Include26.ToString());
            iclFactory.setValue(ICLFactory.Section.Item, "BOFD_RT", cfg.BoFD);
        }


        /// <summary>
        /// Tells callers which profile type to create and deserialize for this deposit kind.
        /// </summary>
        public override Type GetProfileType()
        {
            return typeof(BankofAmericaICLConfig);
        }

        /// <summary>
        /// The returned FTP object is what SendByFtp casts the inherited transfer object to.
        /// </summary>
        protected override FileTransfer getFileTransfer()
        {
            return new FTPTransfer();
        }

        protected override void transferICL()
        {
            // Only the first profile of the upload chooses the transport and supplies credentials.
            BankofAmericaICLConfig cfg = ((BankofAmericaICLConfig)currentIclUpload.Profiles[0]);
            // HTTP takes precedence over SFTP, and FTP is used when neither flag is set.
            if (cfg.HttpTransfer)
            {
                SendByHttp(cfg);
            }
            else if (cfg.SFTPTransfer)
            {
                SendBySftp(cfg);
            }
            else
            {
                SendByFtp(cfg);
            }
        }

        private void SendByHttp(BankofAmericaICLConfig cfg)
        {
            HTTPTransfer http = new HTTPTransfer();
            // Progress is forwarded to the shared upload progress handler during the upload.
            http.UploadProgressEvent += new FileTransfer.ProgressHandler(ftp_UploadProgressEvent);
            FileInfo sourceFile = new FileInfo(getFullDepositFilePath(currentIclUpload));
            // The upload uses a client certificate file from the profile, opened with its own
            // password.
            FileInfo cert = new FileInfo(cfg.CertPath);
            http.UploadData(cfg.Address, cfg.DeliveryUserName, cfg.Password, sourceFile, cert, cfg.CertPassword);
            // Removing a new delegate for the same handler and target unsubscribes the one added
            // above.
            http.UploadProgressEvent -= new FileTransfer.ProgressHandler(ftp_UploadProgressEvent);
        }
        private void SendByFtp(BankofAmericaICLConfig cfg)
        {
            string fullPath = getFullDepositFilePath(currentIclUpload);
            // The cast throws InvalidCastException if the inherited transfer object is not an
            // FTPTransfer.
            FTPTransfer ftp = (FTPTransfer)transfer;
            FileInfo sourceFile = new FileInfo(fullPath);
            // The port is appended to the host as "address:port", and the upload goes into the
            // profile's subfolder.
            ftp.upload(sourceFile, cfg.Address + ":" + cfg.Port, cfg.DeliveryUserName, cfg.Password, null, null, cfg.SubFolder, false);
        }

        private void SendBySftp(BankofAmericaICLConfig cfg)
        {
            string fullPath = getFullDepositFilePath(currentIclUpload);
            SFTPtransfer sftp = new SFTPtransfer();
            sftp.UploadProgressEvent += new FileTransfer.ProgressHandler(ftp_UploadProgressEvent);
            sftp.upload(cfg.Address, cfg.DeliveryUserName, cfg.Password, fullPath, cfg.Port, cfg.SubFolder);
        }

        /// <summary>
        /// Display name for this deposit type.
        /// </summary>
        public override string ToString()
        {
            return "Bank Of America ICL Deposit";
        }


        #region MultiDeposit ICL Customizations
        /// <summary>
        /// Writes every batch into one ICL file. A multi-deposit batch becomes one cash letter per
        /// bundle; any other batch becomes one cash letter holding all its bundles. Each cash
        /// letter increments and saves its profile's cumulative deposit count, so a failure after
        /// Save has already advanced the counter for finished cash letters.
        /// </summary>
        protected override void CreateDepositEx(List<Batch> batchList)
        {
            // Clears records left in the shared factory from any earlier file.
            iclFactory.clear();
            decimal amountTotal = 0M;
            // Runs across all batches in the list and is not reset between cash letters, so
            // reference keys differ within one file.
            int ticketSequenceNumberOverall = 0;
            // Counts the deposit slip and checks of each deposit plus any adjustment and cash
            // tickets; it is passed to WriteICL with the counted check total.
            int itemCount = 0;
            foreach (Batch b in batchList)
            {
                if (b.IsMultiDeposit)
                {
                    foreach (DBMDataModels.Bundle bundle in b.AllBundles)
                    {

                        // Profile values are reapplied per bundle because each bundle ends its own
                        // cash letter.
                        BankofAmericaICLConfig cfg = (BankofAmericaICLConfig)b.BatchProfile;
                        overrideICLValues(cfg);
                        amountTotal += bundle.Totals.CountedCheckTotal;
                        itemCount += bundle.Checks.Count + 1;
                        // In multi-deposit mode each bundle supplies its own credit record as the
                        // deposit slip.
                        CheckInfoModel depositSlip = bundle.CreditRecord;
                        // Reference key is workstation ID, the cumulative count as four digits,
                        // then the sequence as nine digits: count 7 and sequence 100003 give ID +
                        // "0007000100003".
                        string refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                        AddDepositSlip(depositSlip, refKey);
                        // Counts the items in the current bundle, starting at 1 for the deposit
                        // slip.
                        int bundlecount = 1;
                        // With AdjustmentCreditOrder the adjustment ticket goes right after the
                        // deposit slip; otherwise it follows all checks in a bundle of its own.
                        if (cfg.EnableAdjustments && bundle.AdjustmentRecord != null && cfg.AdjustmentCreditOrder)
                        {
                            // Debit when the declared total exceeds the counted total, credit
                            // otherwise.
                            if (bundle.Totals.DeclaredTotal > bundle.Totals.CountedTotal)
                            {
                                refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                                AddDebitAdjustment(bundle.AdjustmentRecord, refKey);
                            }
                            else
                            {
                                refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                                AddCreditAdjustment(bundle.AdjustmentRecord, refKey);
                            }
                            ticketSequenceNumberOverall++;
                            bundlecount++;
                            itemCount++;
                        }
                        // The cash-in ticket is written as an ordinary item, and only when the
                        // profile includes cash and a ticket was generated.
                        if (cfg.DepositIncludesCash && cfg.CashInTicket && bundle.CashInTicket != null)
                        {
                            refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                            AddCheck(bundle.CashInTicket, refKey);
                            bundlecount++;
                            itemCount++;
                            ticketSequenceNumberOverall++;
                        }
                        // Checks start in the next block of 100000 numbers: a sequence of 2
                        // becomes 100003 for the first check.
                        ticketSequenceNumberOverall += 100000;
                        ticketSequenceNumberOverall++;
                        foreach (CheckInfoModel i in bundle.Checks)
                        {
                            refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                            AddCheck(i, refKey);
                            bundlecount++;
                            ticketSequenceNumberOverall++;
                            // Closes a bundle once it passes 250 items; the first bundle thus
                            // holds 251 items including the slip, and later bundles 251 checks
                            // each.
                            if (bundlecount > 250)
                            {
                                bundlecount = 0;
                                EndBundle();
                            }
                        }
                        EndBundle();
                        // Moves to the start of the next 100000 block plus one: after checks
                        // ending at 100006 the sequence becomes 200001.
                        ticketSequenceNumberOverall += 100000;
                        ticketSequenceNumberOverall -= ticketSequenceNumberOverall % 100000;
                        ticketSequenceNumberOverall++;

                        if (cfg.EnableAdjustments && bundle.AdjustmentRecord != null && !cfg.AdjustmentCreditOrder)
                        {
                            // Closes the check bundle so the trailing adjustment ticket sits in
                            // its own bundle.
                            EndBundle();
                            if (bundle.Totals.DeclaredTotal > bundle.Totals.CountedTotal)
                            {
                                refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                                AddDebitAdjustment(bundle.AdjustmentRecord, refKey);
                            }
                            else
                            {
                                refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                                AddCreditAdjustment(bundle.AdjustmentRecord, refKey);
                            }
                            ticketSequenceNumberOverall++;
                            bundlecount++;
                            itemCount++;
                        }
                        EndCashLetter();
                        cfg.depositCummulativeCount++;
                        cfg.Save(null);
                    }
                }
                else
                {
                    // Non-multi-deposit path: the batch deposit slip and all its bundles form a
                    // single cash letter.
                    BankofAmericaICLConfig cfg = (BankofAmericaICLConfig)b.BatchProfile;
                    overrideICLValues(cfg);
                    amountTotal += b.Totals.CountedCheckTotal;
                    itemCount += b.allChecks.Count + 1;
                    CheckInfoModel depositSlip = b.DepositSlip;
                    
                    string refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                    AddDepositSlip(depositSlip, refKey);
                    int bundlecount = 1;
                    if (cfg.EnableAdjustments && b.AdjustmentRecord != null && cfg.AdjustmentCreditOrder)
                    {
                        if (b.Totals.DeclaredTotal > b.Totals.CountedTotal)
                        {
                            refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                            AddDebitAdjustment(b.AdjustmentRecord, refKey);
                        }
                        else
                        {
                            refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                            AddCreditAdjustment(b.AdjustmentRecord, refKey);
                        }
                        ticketSequenceNumberOverall++;
                        bundlecount++;
                        itemCount++;
                    }
                    if (cfg.DepositIncludesCash && cfg.CashInTicket && b.CashInTicket != null)
                    {
                        refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                        AddCheck(b.CashInTicket, refKey);
                        bundlecount++;
                        itemCount++;
                        ticketSequenceNumberOverall++;
                    }
                    ticketSequenceNumberOverall += 100000;
                    ticketSequenceNumberOverall++;
                    // firstBundle must return a bundle, because the loop body runs before the null
                    // check.
                    DBMDataModels.Bundle currentBundle = b.firstBundle();
                    do
                    {
                        foreach (CheckInfoModel i in currentBundle.Checks)
                        {
                            refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                            AddCheck(i, refKey);
                            bundlecount++;
                            ticketSequenceNumberOverall++;
                            if (bundlecount > 250)
                            {
                                bundlecount = 0;
                                EndBundle();
                            }
                        }
                        EndBundle();
                        // Each source bundle starts in a fresh 100000 block of sequence numbers,
                        // as in the multi-deposit path.
                        ticketSequenceNumberOverall += 100000;
                        ticketSequenceNumberOverall -= ticketSequenceNumberOverall % 100000;
                        ticketSequenceNumberOverall++;
                        currentBundle = b.nextBundle();
                    } while (currentBundle != null);

                    if (cfg.EnableAdjustments && b.AdjustmentRecord != null && !cfg.AdjustmentCreditOrder)
                    {
                        EndBundle();
                        if (b.Totals.DeclaredTotal > b.Totals.CountedTotal)
                        {
                            refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                            AddDebitAdjustment(b.AdjustmentRecord, refKey);
                        }
                        else
                        {
                            refKey = cfg.WorkstationID + cfg.depositCummulativeCount.ToString("0000") + ticketSequenceNumberOverall.ToString("000000000");
                            AddCreditAdjustment(b.AdjustmentRecord, refKey);
                        }
                        ticketSequenceNumberOverall++;
                        bundlecount++;
                        itemCount++;
                    }
                    EndCashLetter();
                    cfg.depositCummulativeCount++;
                    cfg.Save(null);
                }
            }
            // Writes the file from the records added above; the PGP step below reads and replaces
            // that file.
            WriteICL(batchList,amountTotal, itemCount);

            // PGP settings come from the first batch's profile only.
            BankofAmericaICLConfig cfg1 = (BankofAmericaICLConfig)batchList[0].BatchProfile;
            if (!string.IsNullOrEmpty(cfg1.PGPKeyPath))
            {
                // The written file is renamed with a ".o" suffix and passed to the common file
                // manager's DecryptFile before PGP processing between the two paths.
                string encr = getFullDepositFilePath(depositInfo) + ".o";
                string plain = getFullDepositFilePath(depositInfo);
                System.IO.File.Move(plain, encr);
                VELLENOCommon.FileManager.DecryptFile(encr);
                // With a private key path the file is encrypted and signed; without one it is only
                // encrypted to the public key.
                if (!string.IsNullOrEmpty(cfg1.PGPPrivateKeyPath))
                {
                    PGPEncryption.EncryptAndSignFile(plain, encr, cfg1.PGPKeyPath, cfg1.PGPPrivateKeyPath, cfg1.PGPPassword);
                }
                else
                {
                    PGPEncryption.EncryptFile(plain, encr, cfg1.PGPKeyPath);
                }
                // The plain path is passed back to the file manager's EncryptFile and the ".o"
                // file is removed.
                VELLENOCommon.FileManager.EncryptFile(plain);
                File.Delete(encr);
            }
        }


        #endregion MultiDeposit ICL Customizations
        #region Add Deposit Slip
        /// <summary>
        /// Adds a deposit slip through the factory with the credit flag false, so it keeps the
        /// deposit slip document code.
        /// </summary>
        public override void AddDepositSlipEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            ((BofAICLFactory)iclFactory).addDS(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum,false);
        }

        public override void AddCreditRecordEx(string micrLine, byte[] frontImageData, byte[] backImageData, decimal amount, string imgRefKey, string seqNum)
        {
            // Just call the add ds; but with the isCredit true to convert to an external document code
            ((BofAICLFactory)iclFactory).addDS(micrLine, frontImageData, backImageData, amount, imgRefKey, seqNum,true);
        }
        #endregion Add Deposit Slip
    }
}
