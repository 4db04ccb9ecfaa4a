using System;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Win32;
using System.Text;

namespace VELLENOCommon
{
	/// <summary>
	/// Provides access to a Microsoft SQL Server database.
	/// </summary>
	public class MSSQLDatabase
	{
		private System.Data.SqlClient.SqlConnection sqlConn;
        private System.Data.SqlClient.SqlCommand IndefiniteCommand;
        private System.IAsyncResult IndefiniteAsyncResult = null;
        private int standardTimeout;

		~MSSQLDatabase()
		{
			try
			{
				sqlConn.Close();
			}
			catch{}
		}

		public void CloseConnection()
		{
			try
			{
				sqlConn.Close();
			}
			catch
			{
				throw;
			}
		}

		public bool IsConnected
		{
			get
			{
				try
				{
					if (sqlConn.State == ConnectionState.Open)
						return true;
					else
						return false;
				}
				catch
				{
					throw;
				}
			}
		}

		public MSSQLDatabase() 
		{
			// Connect to the database as specified in the registry.
			try 
			{
				Connect();
			}
			catch
			{
				throw;
			}
		}

		public MSSQLDatabase(string sConnString) 
		{
			try 
			{
				Connect(sConnString);
			}
			catch
			{
				throw;
			}
		}


		public MSSQLDatabase(Boolean bAsync) 
		{
			// Connect to the database as specified in the registry.
			try 
			{
                if (bAsync)
                    ConnectAsynchronous();
                else
				    Connect();
			}
            catch
            {
                throw;
            }

		}

        public MSSQLDatabase(Boolean bAsync, string sConnString)
		{
			try 
			{
                if (bAsync)
				    ConnectAsynchronous(sConnString);
                else
                    Connect(sConnString);
			}
            catch
            {
                throw;
            }

		}

		private void Connect()
		{
			string sConnString = @"Server=localhost;Database=CADOCDB2;uid=SNDB;pwd=<password>";
			RegistryKey rk = null;
			try
			{
				rk = Registry.LocalMachine.OpenSubKey(@"software\cumminscynono\VELLENO\SNDWeb");
				
				if(rk == null)
				{
					rk = Registry.LocalMachine.OpenSubKey(@"software\Wow6432Node\cumminscynono\VELLENO\SNDWeb");
					if (rk != null)
					{
						sConnString = (string)rk.GetValue("DatabaseConnection", @"Server=localhost;Database=CADOCDB2;uid=SNDB;pwd=<password>");
						rk	= Registry.LocalMachine.CreateSubKey(@"software\cumminscynono\VELLENO\SNDWeb");
						rk.SetValue("DatabaseConnection", sConnString);
					}
				}
				
				if(rk != null)
				{
					sConnString = (string)rk.GetValue("DatabaseConnection", @"Server=localhost;Database=CADOCDB2;uid=SNDB;pwd=<password>");
					if (sConnString == null)
						sConnString = @"Server=localhost;Database=CADOCDB2;uid=SNDB;pwd=<password>"; // This is a guess, but what we usually use.
					standardTimeout = int.Parse((string)rk.GetValue("StandardTimeout", "30"));
					rk.Close();

					sqlConn = new System.Data.SqlClient.SqlConnection(sConnString);
					sqlConn.Open();
				}
				else
					throw new ArgumentException("Failed to open registry key");
			}
            catch (Exception ex)
            {
                if (rk == null)
                {
                    throw new ArgumentException("Failed to open registry key", ex);
                }
                else
                    throw;

            }
		}

        private void ConnectAsynchronous()
        {
            string sConnString = @"Server=localhost;Database=CADOCDB2;uid=SNDB;pwd=<password>";
            RegistryKey rk = null;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey(@"software\cumminscynono\VELLENO\SNDWeb");
                if (rk != null)
                {
                    sConnString = (string)rk.GetValue("DatabaseConnection", @"Server=localhost;Database=CADOCDB2;uid=SNDB;pwd=<password>");

                    if (sConnString == null)
                        sConnString = @"Server=localhost;Database=CADOCDB2;uid=SNDB;pwd=<password>"; // This is a guess, but what we usually use.

                    standardTimeout = int.Parse((string)rk.GetValue("StandardTimeout", "30"));
                    rk.Close();

                    sqlConn = new System.Data.SqlClient.SqlConnection(sConnString);
                    sqlConn.Open();
                }
            }
            catch(Exception ex)
            {
                if (rk == null)
                {
                    throw new ArgumentException("Failed to open registry key", ex);
                }
                else
                    throw;
            }
        }

		private void Connect(string ConnectionString)
		{
			sqlConn = new System.Data.SqlClient.SqlConnection(ConnectionString);
			sqlConn.Open();
		}

        private void ConnectAsynchronous(string ConnectionString)
        {
            sqlConn = new System.Data.SqlClient.SqlConnection(ConnectionString);
            sqlConn.Open();
        }

		//This funcion takes the specified query and returns the
		//requested data in a data set
		public System.Data.DataSet ExecuteQuery(string sQuery)
		{
			try 
			{
				System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sQuery,sqlConn);
				da.SelectCommand.CommandTimeout = standardTimeout;
				DataSet ds = new DataSet();

				da.Fill(ds,"items");
				return ds;
			}
			catch 
			{
				throw;
			}

		}

        public System.Data.DataSet ExecuteIndefQuery(string sQuery)
        {
            try
            {
                System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sQuery, sqlConn);
                da.SelectCommand.CommandTimeout = 0;
                DataSet ds = new DataSet();

                da.Fill(ds, "items");
                da.SelectCommand.ResetCommandTimeout();
                return ds;
            }
            catch
            {
                throw;
            }

        }

        public Boolean ExecuteNonQuery(string sQuery)
        {
            try
            {
                System.Data.SqlClient.SqlCommand com = new System.Data.SqlClient.SqlCommand(sQuery, sqlConn);
                com.ExecuteNonQuery();
                return true;
            }
            catch
            {
                throw;
            }
        }

        public Boolean ExecuteIndefNonQuery(string sQuery)
        {
            try
            {
                System.Data.SqlClient.SqlCommand com = new System.Data.SqlClient.SqlCommand(sQuery, sqlConn);
                com.CommandTimeout = 0;
                com.ExecuteNonQuery();
                com.ResetCommandTimeout();
                return true;
            }
            catch
            {
                throw;
            }
        }

        public bool ApplyUpdate(string sQuery)
        {
            //This subroutine applies an update to the database.  It extends the database functionality
            //by allowing the execution of updates which contain the "'" else block mark.
            //All updates submitted to this subroutine must be in one of two formats:
            //  "Do not apply this update"
            //    or
            //  "--Ca Valid Release--[query]--End of Ca Valid Release--
            //   where [query] is a valid update query.

            string sSQL;

            try
            {
                if (IsValidScript(sQuery))
                {
                    string sScript = FixScript(sQuery);
                    sSQL = "EXEC('" + sScript + "')";
                    System.Data.SqlClient.SqlCommand com = new System.Data.SqlClient.SqlCommand(sSQL, sqlConn);
                    com.ExecuteNonQuery();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                throw;
            }
        }

        private bool IsValidScript(string sScript)
        {
            //Verify that this script is a valid script.
            //Ca puts "Do not apply this update" if this script should not be applied.
            if (sScript.IndexOf("--Ca Valid Release--") != -1)
            {
                return true;
            }
            else { return false; }
        }

        private string FixScript(string sIn)
        {
            //Add extra ' to the string prior to executing it.  This is used as a work around for the inability
            //to submit a string which has an escape inside of it.  EXEC('aaa'aaa') doesn't work, but EXEC ('aaa''')
            //works fine.
            if (sIn.IndexOf('\'') == -1)
            {
                return sIn;
            }
            else
            {
                //There are one or more ' in this string
                string[] sParts = sIn.Split('\'');
                if (sParts.Length > 0)
                {
                    //There is at least one '
                    StringBuilder sOut = new StringBuilder();
                    foreach (string sPart in sParts)
                    {
                        sOut.Append(sPart);
                        sOut.Append("''");
                    }
                    //No ' followed the last part
                    sOut.Remove(sOut.Length - 2, 2);
                    return sOut.ToString();
                }
                else { return (""); }
            }
        }
    /////////////////////
    //
    //  Scalar Functions
    //
    /////////////////////
        //Execute Scalar is designed to execute queries returning a single value directly
        public string ExecuteScalar(string sQuery)
        {
            System.Data.SqlClient.SqlCommand com = new System.Data.SqlClient.SqlCommand(sQuery, sqlConn);
            object ret = com.ExecuteScalar();
            if (ret == null) return ""; else return ret.ToString();
        }

        public int ExecuteIntScalar(string sQuery)
        {
            System.Data.SqlClient.SqlCommand com = new System.Data.SqlClient.SqlCommand(sQuery, sqlConn);
            return (int)com.ExecuteScalar();
        }

        /// <summary>
        /// Executes a query against the database with an indefinite command timeout.
        /// </summary>
        /// <param name="sQuery">The query to execute.</param>
        public int ExecuteIndefIntScalar(string sQuery)
        {
            System.Data.SqlClient.SqlCommand indComm = new System.Data.SqlClient.SqlCommand(sQuery, sqlConn);
            indComm.CommandTimeout = 0; //no timeout
            return (int)indComm.ExecuteScalar();
        }

        public string GetDataBaseSize()
        {
            try
            {
                System.Data.SqlClient.SqlDataAdapter sqlDataAdp = new System.Data.SqlClient.SqlDataAdapter("exec sp_spaceused", sqlConn);

                DataSet sqlDataSet = new DataSet();
                sqlDataAdp.Fill(sqlDataSet);

                System.Data.DataTable sqlDataTable = sqlDataSet.Tables[0];
                return sqlDataTable.Rows[0]["database_size"].ToString();
            }
            catch (Exception)
            {
                return "-1";
            }
        }

        //******************************************************************************
        //
        // Function Name: CorrectNoteSerialNumberFromWeb
        //
        //       Purpose: This function corrects the serial number if it does not correspond
        //                to the serial number that is in the Notes Inventory database
        //       In/Output: sub batch and serial number Microsoft SQL Server
        //
        //******************************************************************************

        public bool CorrectNoteSerialNumberFromWeb(Int64 SubBatch, String SerialNumber, int DocumentNumber)
        {
            try
            {
                String sSelect = "SELECT [SerialNumber] FROM [Notes] WHERE [SubBatchID] = @SubBatch AND [DocumentNumber] = @DocumentNumber";
                SqlCommand sqlCommand = new SqlCommand(sSelect, sqlConn);
                sqlCommand.Parameters.AddWithValue("@SubBatch", SubBatch);
                sqlCommand.Parameters.AddWithValue("@DocumentNumber", DocumentNumber);
                String InvSerialNumber = ((String)sqlCommand.ExecuteScalar());

                if (InvSerialNumber != SerialNumber)
                {
                    String sUpdate = "UPDATE [Notes] SET [SerialNumber] = @SerialNumber, [OrgSerialNumWeb] = @InvSerialNumber WHERE [SubBatchID] = @SubBatch AND [DocumentNumber] = @DocumentNumber";
                    SqlCommand cmd = new SqlCommand(sUpdate, sqlConn);
                    cmd.Parameters.AddWithValue("@SerialNumber", SerialNumber ?? "");
                    cmd.Parameters.AddWithValue("@InvSerialNumber", InvSerialNumber ?? "");
                    cmd.Parameters.AddWithValue("@SubBatch", SubBatch);
                    cmd.Parameters.AddWithValue("@DocumentNumber", DocumentNumber);
                    cmd.ExecuteNonQuery();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        //******************************************************************************
        //
        // Function Name: CorrectMicrNumberFromWeb
        //
        //       Purpose: This function corrects the micr numbers between the inventory 
        //                database and the Counts application.
        //
        //******************************************************************************
        public bool CorrectMicrNumberFromWeb(String MicrNumber, String CheckID)
        {
            try
            {
                string sUpdate = "UPDATE [Checks] SET [Micr#] = @MicrNumber, [OrgWebMicr#] = Micr# WHERE [CheckID] = @CheckID";

                SqlCommand cmd = new SqlCommand(sUpdate, sqlConn);
                cmd.Parameters.AddWithValue("@MicrNumber", MicrNumber ?? "");
                cmd.Parameters.AddWithValue("@CheckID", CheckID ?? "");
                cmd.ExecuteNonQuery();

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool CorrectTicketNumberFromWeb(String TicketNumber, String TicketID)
        {


            try
            {
                SqlCommand cmd = new SqlCommand("UPDATE [Tickets] SET [TicketNumber] = @TicketNumber, [OrgWebTicketNumber] = TicketNumber WHERE [TicketID] = @TicketID", sqlConn);
                cmd.Parameters.AddWithValue("@TicketNumber", TicketNumber ?? "");
                cmd.Parameters.AddWithValue("@TicketID", TicketID ?? "");
                cmd.ExecuteNonQuery();

                return true;
            }
            catch
            {
                return false;
            }

        }
	}
}
