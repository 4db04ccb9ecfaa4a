/*
 * Manages a static library of deposit profiles, each an abstract Profile subclass serialized as an
 * XML data contract in a profiles folder. The Profiles property loads every file from that folder
 * on first use and creates and saves a default ANSIConfig profile when none exist. Add, Copy,
 * Remove, Save and SaveAll then keep the shared dictionary and the files in step, keyed by profile
 * name, which always follows the file name. Instances also match check line codes against a
 * wildcard deposit slip key, decide whether two profiles may be combined, and expose a filtered
 * property list for property-grid editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VELLENOCommon;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace DrataTix
{
    /// <summary>
    /// The data contract serializer calls GetProfileTypes to learn every concrete subclass, so
    /// files written for any derived profile type can be read back through the abstract Profile
    /// type.
    /// </summary>
    [KnownType("GetProfileTypes")]
    [DataContract]
    public abstract class Profile : MailConfig, INotifyPropertyChanged, ICustomTypeDescriptor
   {
          private const string profileFileExtension = ".xml";
          private const string DefaultProfileType = "ANSIConfig";
          private const string DefaultProfileName = "Default ANSI ICL";
          /// <summary>
          /// Validate returns this to mean the profile passed; any other string is an error
          /// message.
          /// </summary>
          public const string NO_VALIDATION_ERROR = "";
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

       [DataMember]
       [AccountProperty]
       [Browsable(false)]
       public string Name { get; set; }

       [Browsable(false)]
       [DataMember]
       public DepositSlipInfo Account { get; set; }

       [Browsable(false)]
       [DataMember]
       public EndorsementInfo Endorsement { get; set; }

       [Browsable(false)]
       [DataMember]
       public EndorsementInfo BofdEndorsement { get; set; }

       [Category("WIC Stamp")]
       [DataMember]
       [DisplayName("Apply WIC Stamp")]
       public bool ApplyWicStamp { get; set; }

       /// <summary>
       /// Example format from this description: "SC:1234,AR:5432-5" is two state and vendor pairs.
       /// </summary>
       [Description("State and Vendor ID as colon seperated pairs delineated by commas' e.g. SC:1234,AR:5432-5")]
       [Category("WIC Stamp")]
       [DisplayName("WIC Vendor ID")]
       [DataMember]
       public string WicVendorID { get; set; }

       [DisplayName("WIC State Override")]
       [Category("WIC Stamp")]
       [DataMember]
       public string WicVendorState { get; set; }

       [DataMember]
       [Browsable(false)]
       public string DepositSlipKey { get; set; }

       [Description("feature to inject Credit and Debit records to balance ICL")]
       [Category("Adjustments")]
       [DisplayName("Allow Adjustments")]
       [DataMember]
       public bool AllowAdjustment { get; set; }

       [DataMember]
       [Category("Cash")]
       [DisplayName("Generate Cash In Ticket")]
       [Description("Feature to Create a Cash In Ticket as a Virtual Check in the deposit")]
       public bool CashInTicket { get; set; }

       [Category("Cash")]
       [DataMember]
       [DisplayName("Include cash in deposit total")]
       [Description("Feature to include cash in deposit total")]
       public bool DepositIncludesCash { get; set; }

       [DataMember]
       [Category("Suspense Tickets")]
       [Description("Generate suspense ticket replacement for checks")]
       public bool AllowSuspense { get; set; }

       [DataMember]
       [Browsable(false)]
       public virtual Dictionary<string, string> AdjustmentReasons
       {
          get
          {
             // Data contract deserialization does not run constructors or field initializers, so
             // the getter creates the dictionary lazily; it never returns null, even after the
             // setter is given null.
             if(_ajustmentReasons == null)
             {
                _ajustmentReasons = new Dictionary<string, string>();
             }
             return _ajustmentReasons;
          }
          set
          {
             _ajustmentReasons = value;
          }
       }

       private Dictionary<string, string> _ajustmentReasons;

        #region profile management

        /// <summary>
        /// Stays null until the Profiles getter or LoadProfilesFromDisk first runs; Remove, Copy,
        /// Add and SaveAll use it directly and rely on that having happened.
        /// </summary>
        private static Dictionary<string, Profile> profiles;  // Key = profile name, value = profile
        /// <summary>
        /// A cache filled once by GetProfileTypes.
        /// </summary>
        private static List<Type> profileTypes;

        public static string profilePath
        {
            get
            {
                // The usual location is a profiles folder beside the running executable.
                try
                {
                    string execAssemblyPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    string profilePath = Path.Combine(execAssemblyPath, "profiles");
                    return profilePath;
                }
                catch (Exception)
                {
                    // Used only when resolving the entry assembly's location throws; in that case
                    // the folder goes under the machine-wide common application data folder.
                    string appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    return Path.Combine(appDataPath, "Torlalor Cynono", "Profiles");
                }
            }
        }

        public static Dictionary<string, Profile> Profiles
        {
            get
            {
                // Loading is lazy and runs once; later calls reuse the cached dictionary.
                if (profiles == null)
                {
                    LoadProfilesFromDisk();
                }

                // An empty folder, or one whose files all failed to load, causes a default profile
                // to be created and written to disk, so callers always get at least one entry.
                if (profiles.Count == 0)
                {
                    CreateDefaultProfile();

                }

                return profiles;
            }
        }
        private static void CreateDefaultProfile()
        {
            // Resolves the type by its simple name across all loaded assemblies, so the assembly
            // that defines ANSIConfig must already be loaded.
            var profileType = GetTypeByName(DefaultProfileType);
            Profile.Add(profileType, DefaultProfileName);
            Profile.SaveAll();
        }

        private static Type GetTypeByName(string typeName)
        {
            // Returns the first profile type in any loaded assembly whose Name matches, ignoring
            // namespace, or null when none does. GetProfileTypes skips assemblies whose types
            // cannot all be loaded.
            return GetProfileTypes().FirstOrDefault(assemblyType => (assemblyType.Name == typeName));
        }

        private static Type[] GetProfileTypes()
        {
            if (profileTypes == null)
            {
                profileTypes = new List<Type>();
                var execAssembly = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly s in execAssembly)
                {
                    // If GetTypes throws for an assembly, the error is logged and that assembly
                    // adds no types.
                    Type[] assemblyTypes = new Type[0];

                    try
                    {
                        assemblyTypes = s.GetTypes();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                    foreach (Type type in assemblyTypes)
                    {
                        Type testBaseType = type.BaseType;
                        // Walks the whole base-type chain, so indirect subclasses count too;
                        // Profile itself is never added, because no type in its own base chain is
                        // Profile.
                        while (!(testBaseType == null))
                        {
                            if (testBaseType == typeof(Profile))
                            {
                                profileTypes.Add(type);
                            }
                            testBaseType = testBaseType.BaseType;
                        }
                    }

                }
            }
            return profileTypes.ToArray();
        }

        public static void LoadProfilesFromDisk()
        {
            try
            {
                // Resets the cache, so calling this again drops any profiles that exist only in
                // memory and never reached disk.
                profiles = new Dictionary<string, Profile>();
                CreateProfileDirectory();
                var profileDir = new DirectoryInfo(profilePath);
                var profileFiles = profileDir.GetFiles("*" + profileFileExtension);

                foreach (var profileFile in profileFiles)
                {
                    try
                    {
                        // Load returns null for a file it cannot read, and the exception that
                        // p.Name then throws is caught below, so that file is skipped and logged.
                        Profile p = Profile.Load(profileFile.FullName);
                        // Indexing instead of Add means two entries with the same name overwrite
                        // each other rather than throwing.
                        profiles[p.Name] = p;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Corrupt Profile file: " + ex.Message);
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Corrupt Profile file: " + ex.Message);
            }
        }

        private static void CreateProfileDirectory()
        {
            try
            {
                if (!Directory.Exists(profilePath))
                {
                    Directory.CreateDirectory(profilePath);
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(" error creating profile dir" + ex.Message);
            }
        }

        public static Profile Load(string filePath)
        {
            try
            {
                Profile p = ObjectSerializer.DeserializeDataContract<Profile>(filePath, typeof(Profile));
                string profileName = Path.GetFileNameWithoutExtension(filePath);
                // The stored Name is replaced by the file name, which keeps each dictionary key
                // matching the file that ProfilePath points to.
                p.Name = profileName;
                // Both endorsements get empty instances when the file lacks them, so later code
                // can read their positions without null checks.
                if (p.Endorsement == null)
                {
                    p.Endorsement = new EndorsementInfo();
                }
                if (p.BofdEndorsement == null)
                {
                    p.BofdEndorsement = new EndorsementInfo();
                }

                return p;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Corrupt Profile file: " + ex.Message);
            }
            return null;
        }

        public static void Remove(Profile profileToRemove)
        {
            // The entry leaves the dictionary before deletion is tried, so a failed delete leaves
            // the file on disk to be loaded again on the next LoadProfilesFromDisk.
            profiles.Remove(profileToRemove.Name);
            try
            {
                File.Delete(profileToRemove.ProfilePath); 
            }
            catch
            {
                Console.WriteLine("Failed To Delete profile");
            }
        }

        public static void Copy(Profile profile, string newName)
        {

            // The source profile is renamed only for the moment, so that Save writes it to the new
            // name's file path.
            string oldName = profile.Name;

            profile.Name = newName;
            if (profile.Save())
            {
                // Reloading from that file gives the copy its own instance, with nothing shared with
                // the source, before it is added to the dictionary.
                Profile p2 = Profile.Load(profile.ProfilePath);

                profiles[p2.Name] = p2;
            }

            // Restoring the name leaves the source under its old key; the copy replaces any
            // existing profile with the same new name. When the save fails no copy is added.
            profile.Name = oldName;
        }

        public static void Add(Type profileType, string profileName)
        {
          // profileType must be a concrete subclass with a public parameterless constructor; the
          // new profile is stored in memory only until Save or SaveAll runs.
          Profile p = (Profile)Activator.CreateInstance(profileType);
          p.setDefaults();
          p.Name = profileName;
          profiles[profileName] = p;
        }

        [AccountProperty]
        public string ProfilePath
        {
            get
            {
                // For example, Name "Default ANSI ICL" gives "<profilePath>\Default ANSI ICL.xml".
                return Path.Combine(profilePath, this.Name) + profileFileExtension;
            }
        }

        public bool Save(string path = null)
        {
            // Any failure from directory creation or serialization is swallowed and reported only
            // by the false return value.
            try
            {
                if (path == null)
                {
                    CreateProfileDirectory();
                    // Serializing with typeof(Profile) as the declared type, plus the known types,
                    // writes a file that Load can read without knowing the subclass.
                    ObjectSerializer.SerializeDataContract(this.ProfilePath, this, typeof(Profile));
                }
                else
                {
                    // An explicit path writes an export copy and does not change Name or the
                    // profile's own file.
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                    ObjectSerializer.SerializeDataContract(path, this, typeof(Profile));
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Sets default values for Endorsement, BOFD Endorsement Account positions
        /// </summary>
        public void setDefaults()
        {
            // Placeholder account details for the user to replace.
            Account = new DepositSlipInfo()
            {
                Name = "Company Name",
                AddLine1 = "Address Line 1",
                AddLine2 = "Address Line 2",
                AccountNumber = "0123567<",
                RoutingNumber = "123456780"
            };

            Endorsement = new EndorsementInfo()
            {
                XPos = .5f,
                YPos = .5f
            };


            BofdEndorsement = new EndorsementInfo()
            {
                XPos = 4f,
                YPos = 1f
            };
            DepositSlipKey = String.Empty;
            // Runs last, so a subclass can overwrite any of the shared defaults set above.
            SetBankSpecificDefaults();

        }

        protected abstract void SetBankSpecificDefaults();

        public virtual string Validate()
        {
            return NO_VALIDATION_ERROR;
        }

        public static void SaveAll()
        {
            // Return values from Save are ignored, so a failed write leaves no trace here.
            foreach (Profile p in profiles.Values)
                p.Save();
        }

        #endregion

        public bool MicrMatchesDepositSlipKey(string micr)
        {
            // The stored key uses "+" for any run of characters and "?" for exactly one character.
            string pattern = WildcardToRegex(DepositSlipKey);
            Match match = Regex.Match(micr, pattern);

            return match.Success;
        }

        private static string WildcardToRegex(string pattern)
        {
            // Escaping first makes every other character literal, then the escaped wildcards are
            // swapped back in and the pattern is anchored at both ends. Example: key "12+34?"
            // becomes "^12.*34.$", which matches "12xyz345" but not "12345".
            return "^" + Regex.Escape(pattern).Replace("\\+", ".*").Replace("\\?", ".") + "$";
        }

        public bool CanBeCombinedWith(Profile profile)
        {
            // Profiles of different concrete types can never be combined.
            if (this.GetType() != profile.GetType())
            {
                return false;
            }

            foreach (PropertyInfo propertyInfo in profile.GetType().GetProperties())
            {
                bool hasAccountPropertyAttribute = this.PropertyContainsAttribute<AccountProperty>(propertyInfo);
                bool isPropertyBrowsable = this.PropertyContainsAttribute<BrowsableAttribute>(propertyInfo);
                // Only properties that carry neither AccountProperty nor any Browsable attribute
                // are compared, so per-account values such as Name and ProfilePath are ignored.
                if (!hasAccountPropertyAttribute && !isPropertyBrowsable)
                {
                    object object1 = propertyInfo.GetValue(this, null);
                    object object2 = propertyInfo.GetValue(profile, null);

                    // Two null values count as equal; otherwise the values are compared with
                    // Equals, which for reference types without an override means the same
                    // instance.
                    if (object1 != null || object2 != null)
                    {
                        if (object1 == null && object2 != null)
                        {
                            return false;
                        }

                        if (!object1.Equals(object2))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private bool PropertyContainsAttribute<T>(PropertyInfo property) where T : Attribute
        {
            // The true argument includes attributes inherited from overridden base members.
            var attributes = property.GetCustomAttributes(true);
            return attributes.OfType<T>().Any();
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return null;
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return null;
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The attributes filter is ignored; the same filtered set is always returned.
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            var hiddenProperties = GetHiddenProperties();
            // Removes every property named by GetHiddenProperties from the normal descriptor list,
            // so an editor built on this descriptor never shows them.
            var propertyList = TypeDescriptor.GetProperties(this, true).OfType<PropertyDescriptor>().Where(prop => !hiddenProperties.Contains(prop.Name));
            PropertyDescriptor[] propArray = propertyList.ToArray();
            return new PropertyDescriptorCollection(propArray);
        }

        /// <summary>
        /// Subclasses override this to hide properties by name; the base hides nothing.
        /// </summary>
        protected virtual List<string> GetHiddenProperties()
        {
            return new List<string>();
        }
    }
}
