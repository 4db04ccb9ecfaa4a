using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DrataTix;

namespace Examples
{
    /// <summary>
    /// profiles [EXPORTDIR]: the profile library beside Examples.exe (profiles/*.xml; the default "Default ANSI ICL" is
    /// created when the folder is empty). Adds an ANSI profile, saves it, copies it, reloads the library from disk,
    /// matches MICR lines against its deposit slip key, checks which profiles can be combined, validates, exports
    /// (EXPORTDIR), round-trips a password through PasswordEncryptor and removes the two example profiles again.
    /// </summary>
    static class DrataTixExample
    {
        public static int Run(string[] args)
        {
            Type ansi = Assembly.Load("DepositManager").GetType("DepositManager.ANSIConfig");
            bool empty = !Directory.Exists(Profile.profilePath) || Directory.GetFiles(Profile.profilePath, "*.xml").Length == 0;
            Console.WriteLine("library {0} ({1}): {2}", Profile.profilePath, empty ? "empty" : "in use", string.Join(", ", Profile.Profiles.Keys));

            Profile.Add(ansi, "Example ANSI");
            Profile example = Profile.Profiles["Example ANSI"];
            example.DepositSlipKey = "<4711< :011000015: +<";
            example.EmailPassword = "s3cret-Pass";
            Console.WriteLine("saved: " + example.Save());
            Profile.Copy(example, "Example ANSI copy");
            Profile.LoadProfilesFromDisk();
            example = Profile.Profiles["Example ANSI"];
            Profile copy = Profile.Profiles["Example ANSI copy"];
            Console.WriteLine("reloaded: {0}; copy is {1} with key {2}", string.Join(", ", Profile.Profiles.Keys), copy.GetType().Name, copy.DepositSlipKey);
            Console.WriteLine("password after reload: {0}", example.EmailPassword == "s3cret-Pass" ? "same" : "different");
            Console.WriteLine("slip key matches '<4711< :011000015: 123456789<': {0}, '<4712< :011000015: 123456789<': {1}",
                example.MicrMatchesDepositSlipKey("<4711< :011000015: 123456789<"), example.MicrMatchesDepositSlipKey("<4712< :011000015: 123456789<"));
            Console.WriteLine("can combine with its copy: {0}", example.CanBeCombinedWith(copy));
            copy.AllowAdjustment = !example.AllowAdjustment;
            Console.WriteLine("can combine once the copy allows adjustments: {0}", example.CanBeCombinedWith(copy));
            Console.WriteLine("validate: '{0}'", example.Validate());
            if (args.Length > 0)
                Console.WriteLine("exported: {0}", example.Save(Path.Combine(args[0], "Example ANSI.xml")));
            string sealedText = PasswordEncryptor.EncryptString("deposit-pw");
            Console.WriteLine("password round trip: {0} (stored as {1} characters)", PasswordEncryptor.DecryptString(sealedText), sealedText.Length);
            Profile.Remove(copy);
            Profile.Remove(example);
            Console.WriteLine("after remove: {0}; files {1}", string.Join(", ", Profile.Profiles.Keys),
                string.Join(", ", Directory.GetFiles(Profile.profilePath).Select(Path.GetFileName)));
            return 0;
        }
    }
}
