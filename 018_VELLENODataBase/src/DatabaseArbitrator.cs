using System;
using Microsoft.Win32;

namespace VELLENODataBase
{
    //============================================================================
    // Opens the inserter's storage back end named in the registry, as
    // VELLENODirectOutArbitrator picks the output writer
    //============================================================================
    public static class DatabaseArbitrator
    {
        public static VELLENODatabase GetDatabaseConnection()
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Inserter\\Database");
            string databaseType = key.GetValue("DatabaseType", "IMSMSSQL").ToString().ToUpper();
            string connectionString = key.GetValue("ConnectionString", "").ToString();
            key.Close();

            VELLENODatabase database;
            switch (databaseType)
            {
                case "IMSODBCDB2":
                    database = new IMSODBCDB2();
                    break;
                case "IMSDBFREE":
                    database = new IMSDBFree();
                    break;
                case "VELLENOWEBDB":
                    database = new VELLENOWebDB();
                    break;
                case "IMSMSSQL":
                default:
                    database = new IMSMSSQL();
                    break;
            }

            database.Connect(connectionString);
            return database;
        }
    }
}
