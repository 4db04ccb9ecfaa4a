using System;
using System.Collections.Generic;
using System.IO;
using DepositManager;
using DrataTix;

namespace Examples
{
    /// <summary>The bank profiles of the deposit example and the deposit tests (this file is compiled into both).</summary>
    public static class DepositProfiles
    {
        const string User = "icldrop", Password = "icldrop-pw1";

        static T New<T>(string name) where T : Profile, new()
        {
            T p = new T();
            p.setDefaults();
            p.Name = name;
            p.Account.RoutingNumber = "011000015";
            p.Account.AccountNumber = "123456789<";
            return p;
        }

        /// <summary>
        /// One profile per deposit manager (two for Bank of America), pointed at the loopback servers of
        /// examples/deposit-servers.sh under servers (PORTBASE+22 sshd, +21 vsftpd) and the HTTPS receiver (+43).
        /// keyFolder holds the PGP keys pub.asc and sec.asc (password depositpass).
        /// </summary>
        public static List<Profile> Make(string servers, int portBase, string keyFolder)
        {
            int ssh = portBase + 22;
            string ftp = "localhost:" + (portBase + 21), clientPfx = Path.Combine(Path.GetFullPath(servers), "client.pfx");
            List<Profile> profiles = new List<Profile>();

            ANSIConfig ansi = New<ANSIConfig>("ANSI FTPS");
            ansi.Address = ftp; ansi.UserName = User; ansi.Password = Password; ansi.Use_SSL = true; ansi.Inbound_Path = "";
            ansi.Digital_Certificate_Path = clientPfx; ansi.Digital_Certificate_Passphrase = "clientpw";
            profiles.Add(ansi);
            ETConfig et = New<ETConfig>("Evertec FTP");
            et.Address = ftp; et.UserName = User; et.Password = Password; et.Use_SSL = false; et.Inbound_Path = "";
            profiles.Add(et);
            BBTConfig bbt = New<BBTConfig>("BBT FTPS");
            bbt.Address = ftp; bbt.UserName = User; bbt.Password = Password; bbt.Use_SSL = true; bbt.Inbound_Path = "";
            bbt.CompanyName = "DEPOSITDESK"; bbt.ClientID = "4711";
            profiles.Add(bbt);

            BankofAmericaICLConfig bofa = New<BankofAmericaICLConfig>("BofA HTTPS signed and encrypted");
            bofa.Address = "https://localhost:" + (portBase + 43) + "/upload"; bofa.DeliveryUserName = "bofa"; bofa.Password = "bofa-pw";
            bofa.CertPath = clientPfx; bofa.CertPassword = "clientpw"; bofa.ClientID = "011000015"; bofa.WorkstationID = "07";
            bofa.CashInTicket = true; bofa.DepositIncludesCash = true; bofa.CashInfoLine1 = "CASH IN"; bofa.CashAccountMicr = ":011000015: 7777777<";
            bofa.AllowSuspense = true; bofa.SuspenseMICR = ":011000015: 8888888<"; bofa.AdjusmentInfoLine1 = "ADJUSTMENT";
            bofa.EnableAdjustments = true; bofa.DebitAccountMicr = ":011000015: 5555555<"; bofa.CreditAccountMicr = ":011000028: 6666666<";
            bofa.AdjustmentThreshold = 0.01M;
            bofa.PGPKeyPath = Path.Combine(keyFolder, "pub.asc"); bofa.PGPPrivateKeyPath = Path.Combine(keyFolder, "sec.asc"); bofa.PGPPassword = "depositpass";
            profiles.Add(bofa);
            BankofAmericaICLConfig bofaSftp = New<BankofAmericaICLConfig>("BofA SFTP encrypted");
            bofaSftp.HttpTransfer = false; bofaSftp.SFTPTransfer = true; bofaSftp.Address = "127.0.0.1"; bofaSftp.Port = ssh;
            bofaSftp.DeliveryUserName = User; bofaSftp.Password = Password; bofaSftp.SubFolder = ""; bofaSftp.ClientID = "011000015";
            bofaSftp.PGPKeyPath = Path.Combine(keyFolder, "pub.asc");
            profiles.Add(bofaSftp);

            ChaseConfig chase = New<ChaseConfig>("Chase SFTP signed");
            chase.SftpAddress = "127.0.0.1"; chase.SftpPort = ssh; chase.SftpUserName = User; chase.SftpPassword = Password;
            chase.SftpDestinationPath = ""; chase.PgpPrivateKeyPath = Path.Combine(keyFolder, "sec.asc"); chase.PgpPrivateKeyPassword = "depositpass";
            chase.ImmediateOriginName = "ICLDEPOSITDESK"; chase.CustomerName = "DESK0001";
            profiles.Add(chase);
            ANBTConfig anbt = New<ANBTConfig>("ANBT SFTP");
            anbt.Address = "127.0.0.1"; anbt.Port = ssh; anbt.UserName = User; anbt.Password = Password; anbt.DestinationPath = "";
            anbt.AccountNumber = "123456789"; anbt.CustomerName = "DESK";
            profiles.Add(anbt);
            USBankConfig usb = New<USBankConfig>("US Bank SFTP");
            usb.Address = "127.0.0.1"; usb.Port = ssh; usb.UserName = User; usb.Password = Password; usb.DestinationPath = "";
            usb.ImmediateDestinationRoutingNumber = "011000015"; usb.ImmediateOriginRoutingNumber = "011000015"; usb.ECEInstitutionRoutingNumber = "011000015";
            usb.ReturnLocationRoutingNumber = "011000015"; usb.ImageCreatorRoutingNumber = "011000015"; usb.OriginName = "DEPOSIT DESK";
            usb.ContactName = "DESK"; usb.OriginPhoneNumber = "5555550100";
            profiles.Add(usb);
            FCWConfig fcw = New<FCWConfig>("FCW SFTP");
            fcw.Address = "127.0.0.1"; fcw.Port = ssh; fcw.UserName = User; fcw.Password = Password; fcw.DestinationPath = "";
            fcw.RoutingNumber = "011000015"; fcw.AccountNumber = "123456789";
            profiles.Add(fcw);
            HuntingtonConfig hnb = New<HuntingtonConfig>("Huntington SFTP");
            hnb.Address = "127.0.0.1"; hnb.Port = ssh; hnb.UserName = User; hnb.Password = Password; hnb.DestinationPath = "";
            hnb.FileName = "HNB"; hnb.OriginName = "DEPOSIT DESK"; hnb.ContactName = "DESK"; hnb.OriginPhoneNumber = "5555550100";
            hnb.ImmediateDestinationRoutingNumber = "011000015"; hnb.ECEInstitutionRoutingNumber = "011000015"; hnb.AccountNumber = "123456789";
            profiles.Add(hnb);
            UnionBankCfg ub = New<UnionBankCfg>("Union Bank SFTP");
            ub.Host = "127.0.0.1"; ub.Port = ssh.ToString(); ub.User = User; ub.Password = Password; ub.dPath = "";
            ub.DpseudoRT = "011000015"; ub.OpseudoRT = "011000015"; ub.ERT = "011000015"; ub.RRT = "011000015"; ub.ImmediateOriginName = "DEPOSIT DESK";
            profiles.Add(ub);
            FiservICLSFTPCfg fiserv = New<FiservICLSFTPCfg>("Fiserv SFTP port 22");
            fiserv.Host = "127.0.0.1"; fiserv.User = User; fiserv.Password = Password; fiserv.OriginatorName = "DEPOSIT DESK";
            fiserv.DestinationRoutingNumber = "011000015"; fiserv.ECERoutingNumber = "011000015"; fiserv.ReturnLocationRoutingNumber = "011000015";
            fiserv.OriginatorContactName = "DESK"; fiserv.OriginatorContactNumber = "5555550100";
            profiles.Add(fiserv);
            DALBEREXConfig dalberex = New<DALBEREXConfig>("DALBEREX SFTP aes128-cbc");
            dalberex.Address = "127.0.0.1"; dalberex.Port = ssh; dalberex.UserName = User; dalberex.Password = Password;
            dalberex.NewSftpMethod = true; dalberex.UploadFileName = "dalberex.customer.in"; dalberex.DepositAccountNumber = "123456789";
            dalberex.SenderECE = "011000015"; dalberex.Posting = "011000015"; dalberex.OriginName = "DEPOSIT DESK";
            profiles.Add(dalberex);

            foreach (Type folderType in new[] { typeof(CheckAltErasConfig), typeof(NCRAptraConfig) })
            {
                Profile p = (Profile)Activator.CreateInstance(folderType);
                p.setDefaults();
                p.Name = folderType == typeof(CheckAltErasConfig) ? "CheckAlt folder" : "NCR folder";
                string destination = Path.Combine(Path.GetFullPath(servers), folderType.Name);
                Directory.CreateDirectory(destination);
                folderType.GetProperty("DestinationPath").SetValue(p, destination, null);
                profiles.Add(p);
            }

            return profiles;
        }
    }
}
