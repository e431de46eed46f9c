/*
 * Wraps one SqlConnection to a SQL Server database and gives the rest of the program ways to run
 * text queries, scalar queries and stored procedures, plus save methods for the IrsaliyeFatura,
 * StokHareketleri, Kartlar, TasitTanima, MusteriTanima, TankHareketleri, Firmalar and Doviz
 * tables. The constructor builds the connection string from a list of server, catalog and user
 * name, with the password produced by Decrypt. Each table save method first asks KontrolId how
 * many rows already carry the record's key, then inserts when the count is zero and otherwise
 * updates or does nothing. Many methods catch failures, log them through CreateLogEvent under an
 * error code and turn them into a return value such as 0, -1 or null, so callers must check
 * results. The methods share the one connection field, opening it only when it is not open and
 * closing it in some paths but not others, so whether a method finds it open depends on what ran
 * before.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Security.Cryptography;


namespace LordeVel.Classes
{
    /// <summary>
    /// One instance owns one connection, and its open or closed state carries over from call to
    /// call.
    /// </summary>
    public class DataBaseConnection
    {
        /// <summary>
        /// Created once in the constructor and never replaced; the query and save methods all run
        /// their commands on this one object.
        /// </summary>
        SqlConnection conn; //Veri Tabanıuyla bağlantı 
        /// <summary>
        /// Text whose MD5 hash becomes the TripleDES key in Decrypt; the stored password only
        /// decrypts correctly with the same key text that was used to encrypt it.
        /// </summary>
        private string SecurityKey = "SECURITY_KEY_PLACEHOLDER";

        /// <summary>
        /// Expects at least three items: index 0 becomes Data Source, index 1 Initial Catalog and
        /// index 2 User ID. ToString is called on each one, so a missing or null item throws here.
        /// The connection is only created, not opened.
        /// </summary>
        public DataBaseConnection(ArrayList list)
        {
            // Decrypt runs once per instance, during construction, and its exceptions are not
            // caught, so a decryption failure makes the constructor throw.
            conn = new SqlConnection("Data Source=" + list[0].ToString() + ";Initial Catalog=" + list[1].ToString() + ";User ID=" + list[2].ToString()
                        + ";  Password=" + Decrypt());
        }

        /// <summary>
        /// Fill opens the connection itself when it finds it closed and closes it again afterwards,
        /// but leaves an already open one open. Nothing here catches errors, so SQL failures reach
        /// the caller.
        /// </summary>
        public DataTable SelectSqlCalistir(string selectText)
        {
            SqlDataAdapter da = new SqlDataAdapter(selectText, conn);
            DataTable dt = new DataTable();
            da.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Runs a text query with one parameter. The parameter object joins this command's
        /// collection and stays there, so the same SqlParameter instance cannot be added to another
        /// command afterwards; KontrolId builds a fresh one on each call.
        /// </summary>
        public DataTable SelectSqlCalistir(string selectText, SqlParameter parameter)
        {
            SqlDataAdapter da = new SqlDataAdapter();
            DataTable dt = new DataTable();

            SqlCommand cmd = new SqlCommand(selectText, conn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(parameter);
            da.SelectCommand = cmd;
            da.Fill(dt);
            return dt;
        }
        /// <summary>
        /// Loads every row of the query result through a data reader. On error it logs the
        /// exception and query text under E00022 and returns the table without throwing, so an
        /// empty result can mean either no rows or a failure.
        /// </summary>
        public DataTable MyReader(string cmdText)
        {
            DataTable dt = new DataTable();
            SqlCommand cmd = new SqlCommand(cmdText, conn);
            try
            {
                // Opens only when the state is Closed, so a connection left open by an earlier
                // call is reused as it is.
                if (cmd.Connection.State == ConnectionState.Closed)
                {
                    cmd.Connection.Open();
                }
                dt.Load(cmd.ExecuteReader());
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00022", "MyReader :" + cmdText);
                }
            }
            finally
            {
                // Closes the connection even if it was already open on entry, so a connection kept
                // open by an earlier call does not survive this one.
                cmd.Connection.Close();
            }
            return dt;
        }
        /// <summary>
        /// Returns the first column of the first row. ExecuteScalar gives null when there are no
        /// rows and DBNull.Value when that cell is NULL, and on error this logs under E00023 and
        /// returns null as well.
        /// </summary>
        public Object MyScalar(string text)
        {
            Object sonuc = null;
            SqlCommand cmd = new SqlCommand(text, conn);
            try
            {
                if (cmd.Connection.State == ConnectionState.Closed)
                {
                    cmd.Connection.Open();
                }
                sonuc = cmd.ExecuteScalar();
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00023", "MyScalar :" + text);
                }
            }
            finally
            {
                // Goes through ConnectionClose rather than Close directly, so an error while
                // closing is swallowed instead of replacing the result.
                ConnectionClose();
            }
            return sonuc;
        }
        /// <summary>
        /// Opens only when the state is not Open and hands back the shared connection either way.
        /// An error while opening is swallowed, so the returned connection may still be closed, and
        /// the problem then shows up at the next Execute or Fill call.
        /// </summary>
        public SqlConnection ConnectionOpen()
        {
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                return conn;
            }
            catch (Exception)
            {
                return conn;
            }
        }
        /// <summary>
        /// Closes unless the state is already Closed and ignores any error, which is what lets the
        /// catch blocks call it freely and makes repeated calls harmless.
        /// </summary>
        public void ConnectionClose()
        {
            try
            {
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Sets only name, type and value; size, direction and precision keep their defaults. For
        /// ADO.NET a C# null value is not the same as DBNull.Value, so callers wanting a database
        /// NULL pass DBNull.Value.
        /// </summary>
        public SqlParameter CreateParameter(string pName, SqlDbType dbType, Object value)
        {
            SqlParameter param = new SqlParameter();
            param.ParameterName = pName;
            param.SqlDbType = dbType;
            param.Value = value;
            return param;
        }
        /// <summary>
        /// Returns ExecuteSp's count of affected rows, or 0 when it failed. A procedure that sets
        /// NOCOUNT ON makes ExecuteNonQuery report -1 instead of a count.
        /// </summary>
        public int ExecuteStoredProcedure(string spAdi, SqlParameter[] parameters)
        {
            return ExecuteSp(spAdi, parameters);
        }
        /// <summary>
        /// Passing null tells ExecuteSp to add no parameters at all.
        /// </summary>
        public int ExecuteStoredProcedure(string spAdi)
        {
            return ExecuteSp(spAdi, null);
        }

        /// <summary>
        /// Opens the connection, runs the procedure as a non-query, clears the parameter collection
        /// and closes the connection. Null array entries are skipped, so callers can pass arrays
        /// with unused slots. Clearing detaches the SqlParameter objects from this command, so the
        /// caller can add them to a later command; on the error path they stay attached. Errors are
        /// logged under E00023 and 0 is returned.
        /// </summary>
        private int ExecuteSp(string spAdi, SqlParameter[] parameters)
        {
            try
            {
                ConnectionOpen();
                SqlCommand cmd = new SqlCommand(spAdi, conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // A null array means no parameters, and null entries inside a non-null array are
                // skipped one by one.
                if (parameters != null)
                {
                    foreach (var parameter in parameters)
                    {
                        if (parameter != null)
                        {
                            cmd.Parameters.Add(parameter);
                        }
                    }
                }
                int result = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
                ConnectionClose();
                return result;
            }
            catch (Exception ex)
            {
                // Closes before logging, so the connection is released even if the logging itself
                // throws.
                ConnectionClose();
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00023", "ExecuteSp :" + spAdi);
                }
                return 0;
            }
        }
        /// <summary>
        /// new SqlParameter[1] holds a single null slot, which GetDataTable skips, so the procedure
        /// runs without parameters; an empty array would behave the same way.
        /// </summary>
        public DataTable GetDataTableByStoredProcedure(string spAdi)
        {
            return GetDataTable(spAdi, new SqlParameter[1]);
        }
        /// <summary>
        /// The array must not be null: GetDataTable loops over it directly, and the exception that
        /// would cause is caught there and turns into a null result.
        /// </summary>
        public DataTable GetDataTableByStoredProcedure(string spAdi, SqlParameter[] parameters)
        {
            return GetDataTable(spAdi, parameters);
        }

        /// <summary>
        /// The procedure runs once, by Fill. On failure this returns null rather than an empty table.
        /// </summary>
        private DataTable GetDataTable(string spAdi, SqlParameter[] parameters)
        {
            try
            {
                SqlDataAdapter da = new SqlDataAdapter();
                DataTable dt = new DataTable();
                // Opening before Fill means Fill finds the connection open and leaves it so; the
                // ConnectionClose call below then closes it, whatever its state on entry.
                if (conn.State == ConnectionState.Closed)
                {
                    ConnectionOpen();
                }
                SqlCommand cmd = new SqlCommand(spAdi, conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // Null entries are skipped, while a null array throws here and ends up in the
                // catch.
                foreach (var parameter in parameters)
                {
                    if (parameter != null)
                        cmd.Parameters.Add(parameter);
                }
                da.SelectCommand = cmd;
                da.Fill(dt);
                ConnectionClose();
                return dt;
            }
            catch (Exception ex)
            {
                ConnectionClose();
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00024", "GetDataTable :" + spAdi);
                }
                return null;
            }
        }

        /// <summary>
        /// Unlike the private overload, this one catches nothing and adds entries without a null
        /// check, so a null array or null entry throws to the caller. Fill opens and closes the
        /// connection when it finds it closed, and leaves an already open one open.
        /// </summary>
        public DataTable GetDataTable(string sqlTxt, SqlParameter[] parameterList, bool isCommandTypeText)
        {
            DataTable dt = new DataTable();
            SqlCommand cmd = new SqlCommand(sqlTxt, conn);
            // True runs sqlTxt as SQL text; false treats it as the name of a stored procedure.
            if (isCommandTypeText)
                cmd.CommandType = CommandType.Text;
            else
                cmd.CommandType = CommandType.StoredProcedure;
            foreach (SqlParameter param in parameterList)
            {
                cmd.Parameters.Add(param);
            }
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            adapter.Fill(dt);
            // Only the adapter is disposed; the command and the connection are left as they are.
            adapter.Dispose();

            return dt;
        }
        /// <summary>
        /// The connection is opened only when it is closed, so one that an earlier save method left
        /// open is reused. It is closed afterwards.
        /// </summary>
        public int SqlCalistir(string sqlText, SqlParameter[] parameterList)
        {
            SqlCommand cmd = new SqlCommand(sqlText, conn);
            cmd.CommandType = CommandType.Text;
            // Every entry is added as is, so a null array or a null entry throws before the
            // connection is touched.
            foreach (SqlParameter param in parameterList)
                cmd.Parameters.Add(param);
            if (conn.State == ConnectionState.Closed)
                conn.Open();
            // Errors are not caught here and reach the caller; the return value is the
            // affected-row count.
            int sonuc = cmd.ExecuteNonQuery();
            conn.Close();
            return sonuc;
        }
        /// <summary>
        /// Same rule as above: an open connection is reused, then closed.
        /// </summary>
        public int SqlCalistir(string sqlText)
        {

            // No parameters, so any values must already be part of sqlText.
            SqlCommand cmd = new SqlCommand(sqlText, conn);
            cmd.CommandType = CommandType.Text;
            if (conn.State == ConnectionState.Closed)
                conn.Open();
            int sonuc = cmd.ExecuteNonQuery();
            conn.Close();
            return sonuc;


        }

        /// <summary>
        /// Returns how many rows in the table have the column equal to the id. When the check
        /// itself fails, the error is logged and thrown on, so the caller saves nothing and
        /// returns its failure value.
        /// </summary>
        private int KontrolId(string donecekKolonAdi, string tabloAdi, string id)
        {
            try
            {
                // Column and table names are formatted straight into the SQL text, and only the id
                // value travels as the NVarChar parameter @id. For a uniqueidentifier column SQL
                // Server converts that string to compare it. Example: KontrolId("Plaka",
                // "TasitTanima", p) runs "Select Count(Plaka) as Sayi from TasitTanima where Plaka
                // = @id" with @id = p.
                DataTable tablo = SelectSqlCalistir(string.Format("Select Count({0}) as Sayi from {1} where {0} = @id", donecekKolonAdi, tabloAdi), CreateParameter("@id", SqlDbType.NVarChar, id));
                // COUNT without GROUP BY returns exactly one row, so Rows[0] exists; its value is
                // 0 for a new key and 1 or more for an existing one.
                return Convert.ToInt32(tablo.Rows[0]["Sayi"]);


            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00010", "Kontrol Id");
                }
                // The bare throw keeps the original stack trace. Each calling save method catches
                // it again, logs a second time under its own code and returns -1.
                throw; //Kontrol yapılamadı Hata.

            }

        }
        /// <summary>
        /// Saves one IrsaliyeFatura row keyed by BelgeID: a count of 0 inserts it, and any other
        /// count overwrites every other column of the rows with that BelgeID. Returns the
        /// affected-row count, or -1 after logging E00011 on any error, including a failed
        /// KontrolId.
        /// </summary>
        public int IrsaliyeFaturaKaydet(IrsaliyeFaturaClass tbl )
        {
            try
            {
                if (KontrolId("BelgeID", "IrsaliyeFatura", tbl.BelgeID.ToString()) == 0)
                {
                    // Insert 
                    string insertSql = "Insert into IrsaliyeFatura (BelgeID,BelgeSeri,BelgeNo,BelgeTarihi,CariID,BelgeFiiliSevkTarihi,Faturali,KDVDurumu,BelgeToplami,KDVToplami,GenelToplam,IskontoToplami,KesafetToplami,Iptal,FaturaID,BelgeTipID,BelgeTurID,BelgeDurumu,Kontrol)Values"
                                        + "(@BelgeID,@BelgeSeri,@BelgeNo,@BelgeTarihi,@CariID,@BelgeFiiliSevkTarihi,@Faturali,@KDVDurumu,@BelgeToplami,@KDVToplami,@GenelToplam,@IskontoToplami,@KesafetToplami,@Iptal,@FaturaID,@BelgeTipID,@BelgeTurID,@BelgeDurumu,@Kontrol)";
                    SqlCommand cmdInsert = new SqlCommand(insertSql, conn);
                    cmdInsert.CommandType = CommandType.Text;
                    cmdInsert.Parameters.Add("@BelgeID", SqlDbType.UniqueIdentifier).Value = tbl.BelgeID;
                    cmdInsert.Parameters.Add("@BelgeSeri", SqlDbType.NVarChar).Value = tbl.BelgeSeri;
                    cmdInsert.Parameters.Add("@BelgeNo", SqlDbType.NVarChar).Value = tbl.BelgeNo;
                    // The date is passed as a short date string in the current culture and
                    // converted back into a Date value, so only the date part survives and the
                    // conversion depends on the culture setting.
                    cmdInsert.Parameters.Add("@BelgeTarihi", SqlDbType.Date).Value = tbl.BelgeTarihi.ToShortDateString();
                    cmdInsert.Parameters.Add("@CariID", SqlDbType.UniqueIdentifier).Value = tbl.CariID;
                    cmdInsert.Parameters.Add("@BelgeFiiliSevkTarihi", SqlDbType.Date).Value = tbl.BelgeFiiliSevkTarihi.ToShortDateString();
                    cmdInsert.Parameters.Add("@Faturali", SqlDbType.Bit).Value = tbl.Faturali;
                    cmdInsert.Parameters.Add("@KDVDurumu", SqlDbType.NVarChar).Value = tbl.KDVDurumu;
                    cmdInsert.Parameters.Add("@BelgeToplami", SqlDbType.Decimal).Value = tbl.BelgeToplami;
                    cmdInsert.Parameters.Add("@KDVToplami", SqlDbType.Decimal).Value = tbl.KDVToplami;
                    cmdInsert.Parameters.Add("@GenelToplam", SqlDbType.Decimal).Value = tbl.GenelToplam;
                    cmdInsert.Parameters.Add("@IskontoToplami", SqlDbType.Decimal).Value = tbl.IskontoToplami;
                    cmdInsert.Parameters.Add("@KesafetToplami", SqlDbType.Decimal).Value = tbl.KesafetToplami;
                    cmdInsert.Parameters.Add("@Iptal", SqlDbType.Bit).Value = tbl.Iptal;
                    cmdInsert.Parameters.Add("@FaturaID", SqlDbType.UniqueIdentifier).Value = tbl.FaturaID;
                    cmdInsert.Parameters.Add("@BelgeTipID", SqlDbType.Int).Value = tbl.BelgeTipID;
                    cmdInsert.Parameters.Add("@BelgeTurID", SqlDbType.Int).Value = tbl.BelgeTurID;
                    cmdInsert.Parameters.Add("@BelgeDurumu", SqlDbType.Bit).Value = tbl.BelgeDurumu;
                    // Kontrol is written as 0 on every insert, whatever the object holds.
                    cmdInsert.Parameters.Add("@Kontrol", SqlDbType.Int).Value = 0;
                    // Reuses the connection if it is already open. This method does not close it,
                    // so it stays open for later calls such as SqlCalistir.
                    ConnectionOpen();
                    int sonuc = cmdInsert.ExecuteNonQuery();
                    cmdInsert.Cancel();
                    return sonuc;
                }
                else
                {
                    //Güncelleme 
                    string updateSql = "Update IrsaliyeFatura set BelgeSeri=@BelgeSeri,BelgeNo=@BelgeNo,BelgeTarihi=@BelgeTarihi,CariID=@CariID,BelgeFiiliSevkTarihi=@BelgeFiiliSevkTarihi,Faturali=@Faturali,KDVDurumu=@KDVDurumu," +
                                       "BelgeToplami=@BelgeToplami,KDVToplami=@KDVToplami,GenelToplam=@GenelToplam,IskontoToplami=@IskontoToplami,KesafetToplami=@KesafetToplami,Iptal=@Iptal,FaturaID=@FaturaID,BelgeTipID=@BelgeTipID,BelgeTurID=@BelgeTurID,BelgeDurumu=@BelgeDurumu,Kontrol=@Kontrol where BelgeID=@BelgeID ";
                    // BelgeID only picks the row and is the one column missing from the SET list;
                    // Kontrol is reset to 0 here too.
                    SqlCommand cmdUpdate = new SqlCommand(updateSql, conn);
                    cmdUpdate.CommandType = CommandType.Text;
                    cmdUpdate.Parameters.Add("@BelgeID", SqlDbType.UniqueIdentifier).Value = tbl.BelgeID;
                    cmdUpdate.Parameters.Add("@BelgeSeri", SqlDbType.NVarChar).Value = tbl.BelgeSeri;
                    cmdUpdate.Parameters.Add("@BelgeNo", SqlDbType.NVarChar).Value = tbl.BelgeNo;
                    cmdUpdate.Parameters.Add("@BelgeTarihi", SqlDbType.Date).Value = tbl.BelgeTarihi.ToShortDateString();
                    cmdUpdate.Parameters.Add("@CariID", SqlDbType.UniqueIdentifier).Value = tbl.CariID;
                    cmdUpdate.Parameters.Add("@BelgeFiiliSevkTarihi", SqlDbType.Date).Value = tbl.BelgeFiiliSevkTarihi.ToShortDateString();
                    cmdUpdate.Parameters.Add("@Faturali", SqlDbType.Bit).Value = tbl.Faturali;
                    cmdUpdate.Parameters.Add("@KDVDurumu", SqlDbType.NVarChar).Value = tbl.KDVDurumu;
                    cmdUpdate.Parameters.Add("@BelgeToplami", SqlDbType.Decimal).Value = tbl.BelgeToplami;
                    cmdUpdate.Parameters.Add("@KDVToplami", SqlDbType.Decimal).Value = tbl.KDVToplami;
                    cmdUpdate.Parameters.Add("@GenelToplam", SqlDbType.Decimal).Value = tbl.GenelToplam;
                    cmdUpdate.Parameters.Add("@IskontoToplami", SqlDbType.Decimal).Value = tbl.IskontoToplami;
                    cmdUpdate.Parameters.Add("@KesafetToplami", SqlDbType.Decimal).Value = tbl.KesafetToplami;
                    cmdUpdate.Parameters.Add("@Iptal", SqlDbType.Bit).Value = tbl.Iptal;
                    cmdUpdate.Parameters.Add("@FaturaID", SqlDbType.UniqueIdentifier).Value = tbl.FaturaID;
                    cmdUpdate.Parameters.Add("@BelgeTipID", SqlDbType.Int).Value = tbl.BelgeTipID;
                    cmdUpdate.Parameters.Add("@BelgeTurID", SqlDbType.Int).Value = tbl.BelgeTurID;
                    cmdUpdate.Parameters.Add("@BelgeDurumu", SqlDbType.Bit).Value = tbl.BelgeDurumu;
                    cmdUpdate.Parameters.Add("@Kontrol", SqlDbType.Int).Value = 0;
                    ConnectionOpen();
                    int sonuc = cmdUpdate.ExecuteNonQuery();
                    cmdUpdate.Cancel();
                    return sonuc;
                }
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00011", "Merkezden irsaliye fatura");
                }
                return -1;
            }
        }
        /// <summary>
        /// Saves one StokHareketleri row keyed by StokHareketID; returns the affected-row count, or
        /// -1 after logging E00012. The update also requires BelgeID to match, so if the
        /// StokHareketID exists under a different BelgeID, nothing changes and 0 is returned.
        /// </summary>
        public int StokHareketleriKaydet(StokHareketleriClass tbl )
        {
            try
            {
                if (KontrolId("StokHareketID", "StokHareketleri", tbl.StokHareketID.ToString()) == 0)
                {
                    // Insert 
                    string insertSql = "Insert into StokHareketleri (StokHareketID,BelgeID,IskontoOran,ToplamIskonto,Miktar,DepoID,Kesafet,"
                                     + "KesafetTutar,Birim,Tutar,BirimFiyat,StokKartID,HareketTipID) Values(@StokHareketID,@BelgeID,@IskontoOran,@ToplamIskonto,"
                                     + "@Miktar,@DepoID,@Kesafet,@KesafetTutar,@Birim,@Tutar,@BirimFiyat,@StokKartID,@HareketTipID)";
                    SqlCommand cmdInsert = new SqlCommand(insertSql, conn);
                    cmdInsert.CommandType = CommandType.Text;

                    cmdInsert.Parameters.Add("@StokHareketID", SqlDbType.UniqueIdentifier).Value = tbl.StokHareketID;
                    cmdInsert.Parameters.Add("@BelgeID", SqlDbType.UniqueIdentifier).Value = tbl.BelgeID;
                    cmdInsert.Parameters.Add("@IskontoOran", SqlDbType.Float).Value = tbl.IskontoOran;
                    cmdInsert.Parameters.Add("@ToplamIskonto", SqlDbType.Decimal).Value = tbl.ToplamIskonto;
                    cmdInsert.Parameters.Add("@Miktar", SqlDbType.Decimal).Value = tbl.Miktar;
                    cmdInsert.Parameters.Add("@DepoId", SqlDbType.UniqueIdentifier).Value = tbl.DepoId;
                    cmdInsert.Parameters.Add("@Kesafet", SqlDbType.Decimal).Value = tbl.Kesafet;
                    cmdInsert.Parameters.Add("@KesafetTutar", SqlDbType.Decimal).Value = tbl.KesafetTutar;
                    cmdInsert.Parameters.Add("@Birim", SqlDbType.NVarChar).Value = tbl.Birim;
                    cmdInsert.Parameters.Add("@Tutar", SqlDbType.Decimal).Value = tbl.Tutar;
                    cmdInsert.Parameters.Add("@BirimFiyat", SqlDbType.Decimal).Value = tbl.BirimFiyat;
                    cmdInsert.Parameters.Add("@StokKartID", SqlDbType.UniqueIdentifier).Value = tbl.StokKartID;
                    cmdInsert.Parameters.Add("@HareketTipID", SqlDbType.Int).Value = tbl.HareketTipID;
                    // The connection is opened if needed and left open after the insert.
                    ConnectionOpen();
                    int sonuc = cmdInsert.ExecuteNonQuery();
                    cmdInsert.Cancel();
                    return sonuc;
                }
                else //Update
                {
                    // StokHareketID and BelgeID appear only in the WHERE clause, so neither can be
                    // changed by a save.
                    string updateSql = "Update StokHareketleri set IskontoOran=@IskontoOran,ToplamIskonto=@ToplamIskonto,Miktar=@Miktar,DepoID=@DepoID,Kesafet=@Kesafet,KesafetTutar=@KesafetTutar,Birim=@Birim,Tutar=@Tutar,BirimFiyat=@BirimFiyat,"
                                     + "StokKartID=@StokKartID,HareketTipID=@HareketTipID where StokHareketID=@StokHareketID and BelgeID=@BelgeID ";
                    SqlCommand cmdUpdate = new SqlCommand(updateSql, conn);
                    cmdUpdate.CommandType = CommandType.Text;

                    cmdUpdate.Parameters.Add("@StokHareketID", SqlDbType.UniqueIdentifier).Value = tbl.StokHareketID;
                    cmdUpdate.Parameters.Add("@BelgeID", SqlDbType.UniqueIdentifier).Value = tbl.BelgeID;
                    cmdUpdate.Parameters.Add("@IskontoOran", SqlDbType.Float).Value = tbl.IskontoOran;
                    cmdUpdate.Parameters.Add("@ToplamIskonto", SqlDbType.Decimal).Value = tbl.ToplamIskonto;
                    cmdUpdate.Parameters.Add("@Miktar", SqlDbType.Decimal).Value = tbl.Miktar;
                    cmdUpdate.Parameters.Add("@DepoId", SqlDbType.UniqueIdentifier).Value = tbl.DepoId;
                    cmdUpdate.Parameters.Add("@Kesafet", SqlDbType.Decimal).Value = tbl.Kesafet;
                    cmdUpdate.Parameters.Add("@KesafetTutar", SqlDbType.Decimal).Value = tbl.KesafetTutar;
                    cmdUpdate.Parameters.Add("@Birim", SqlDbType.NVarChar).Value = tbl.Birim;
                    cmdUpdate.Parameters.Add("@Tutar", SqlDbType.Decimal).Value = tbl.Tutar;
                    cmdUpdate.Parameters.Add("@BirimFiyat", SqlDbType.Decimal).Value = tbl.BirimFiyat;
                    cmdUpdate.Parameters.Add("@StokKartID", SqlDbType.UniqueIdentifier).Value = tbl.StokKartID;
                    cmdUpdate.Parameters.Add("@HareketTipID", SqlDbType.Int).Value = tbl.HareketTipID;
                    ConnectionOpen();
                    int sonuc = cmdUpdate.ExecuteNonQuery();
                    cmdUpdate.Cancel();
                    return sonuc;
                }
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00012", "Stok hareketleri");
                }
                return -1;
            }
        }
        /// <summary>
        /// Inserts a Kartlar row only when its KartSeriNo is new. An existing serial is left
        /// untouched and 0 is returned, a new one returns the inserted-row count, and an error
        /// returns -1 after logging E00013.
        /// </summary>
        public int KartlarKaydet(KartlarClass tbl)
        {
            try
            {
                if (KontrolId("KartSeriNo", "Kartlar", tbl.KartSeri.ToString()) == 0)
                {
                    //Insert      
                    string insertSql = "Insert into Kartlar (KartSeriNo,KartTurID,KartNo,Aktif) Values(@KartSeriNo,@KartTurID,@KartNo,@Aktif)";
                    SqlCommand cmdInsert = new SqlCommand(insertSql, conn);
                    cmdInsert.CommandType = CommandType.Text;
                    cmdInsert.Parameters.Add("@KartSeriNo", SqlDbType.NVarChar).Value = tbl.KartSeri;
                    // KartTurID and Aktif are written as 0 for every new card; the object's own
                    // values for them are not used.
                    cmdInsert.Parameters.Add("@KartTurID", SqlDbType.Int).Value = 0;
                    cmdInsert.Parameters.Add("@KartNo", SqlDbType.NVarChar).Value = tbl.KartNo;
                    cmdInsert.Parameters.Add("@Aktif", SqlDbType.Bit).Value = 0;
                    ConnectionOpen();
                    int sonuc = cmdInsert.ExecuteNonQuery();
                    cmdInsert.Cancel();
                    return sonuc;

                }
                // Reached when KontrolId finds the serial already present.
                return 0;
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00013", "Kartlar");
                }
                return -1;
            }
        }

        /// <summary>
        /// Saves a TasitTanima row keyed by Plaka. The update changes only Kilometre, AracID,
        /// YakitKodu, YakitAlmaSekli, AracYakitLimiti and Aktif, so CariID and CariAdi keep their
        /// inserted values; if several rows share the plate, all of them are updated. Returns the
        /// affected-row count, or -1 after logging E00014.
        /// </summary>
        internal int TtsKaydet(TTSClass tbl)
        {
            try
            {
                if (KontrolId("Plaka", "TasitTanima", tbl.Plaka) == 0)
                {
                    //Insert       
                    string insertSql = "Insert into TasitTanima (CariID,CariAdi,Plaka,Kilometre,AracID,YakitKodu,YakitAlmaSekli,AracYakitLimiti,Aktif)Values"
                                     + "(@CariID,@CariAdi,@Plaka,@Kilometre,@AracID,@YakitKodu,@YakitAlmaSekli,@AracYakitLimiti,@Aktif)";
                    SqlCommand cmdInsert = new SqlCommand(insertSql, conn);
                    cmdInsert.CommandType = CommandType.Text;

                    cmdInsert.Parameters.Add("@CariID", SqlDbType.UniqueIdentifier).Value = tbl.CariID;
                    cmdInsert.Parameters.Add("@CariAdi", SqlDbType.NVarChar).Value = tbl.CariAdi;
                    cmdInsert.Parameters.Add("@Plaka", SqlDbType.NVarChar).Value = tbl.Plaka;
                    cmdInsert.Parameters.Add("@Kilometre", SqlDbType.Float).Value = tbl.Kilometre;
                    cmdInsert.Parameters.Add("@AracID", SqlDbType.NVarChar).Value = tbl.AracID;
                    cmdInsert.Parameters.Add("@YakitKodu", SqlDbType.Int).Value = tbl.YakitKodu;
                    cmdInsert.Parameters.Add("@YakitAlmaSekli", SqlDbType.Int).Value = tbl.YakitAlmaSekli;
                    cmdInsert.Parameters.Add("@AracYakitLimiti", SqlDbType.Decimal).Value = tbl.AracYakitLimiti;
                    // Aktif is sent as Int here, unlike the Bit type used for flags in
                    // IrsaliyeFaturaKaydet and KartlarKaydet.
                    cmdInsert.Parameters.Add("@Aktif", SqlDbType.Int).Value = tbl.Aktif;
                    ConnectionOpen();
                    int sonuc = cmdInsert.ExecuteNonQuery();
                    cmdInsert.Cancel();
                    return sonuc;

                }
                else
                {
                    //Update
                    string updateSql = "Update TasitTanima Set Kilometre=@Kilometre,AracID=@AracID,YakitKodu=@YakitKodu,YakitAlmaSekli=@YakitAlmaSekli,AracYakitLimiti=@AracYakitLimiti,Aktif=@Aktif where Plaka=@Plaka";
                    // Plaka appears only in the WHERE clause, so the plate itself never changes
                    // through an update.
                    SqlCommand cmdUpdate = new SqlCommand(updateSql, conn);
                    cmdUpdate.CommandType = CommandType.Text;

                    cmdUpdate.Parameters.Add("@Plaka", SqlDbType.NVarChar).Value = tbl.Plaka;
                    cmdUpdate.Parameters.Add("@Kilometre", SqlDbType.Float).Value = tbl.Kilometre;
                    cmdUpdate.Parameters.Add("@AracID", SqlDbType.NVarChar).Value = tbl.AracID;
                    cmdUpdate.Parameters.Add("@YakitKodu", SqlDbType.Int).Value = tbl.YakitKodu;
                    cmdUpdate.Parameters.Add("@YakitAlmaSekli", SqlDbType.Int).Value = tbl.YakitAlmaSekli;
                    cmdUpdate.Parameters.Add("@AracYakitLimiti", SqlDbType.Decimal).Value = tbl.AracYakitLimiti;
                    cmdUpdate.Parameters.Add("@Aktif", SqlDbType.Int).Value = tbl.Aktif;

                    ConnectionOpen();
                    int sonuc = cmdUpdate.ExecuteNonQuery();
                    cmdUpdate.Cancel();
                    return sonuc;
                }
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00014", "Merkez Tts");
                }
                return -1;
            }
        }

        /// <summary>
        /// Works like TtsKaydet for MusteriTanima: it inserts when the plate is new, and otherwise
        /// updates only YakitKodu, YakitAlmaSekli, AracYakitLimiti and Aktif for every row with
        /// that plate. CariID and CariAdi stay as first inserted. Returns the affected-row count,
        /// or -1 after logging E00015.
        /// </summary>
        internal int MtsKaydet(MTSClass tbl)
        {
            try
            {
                if (KontrolId("Plaka", "MusteriTanima", tbl.Plaka) == 0)
                {
                    //Insert       
                    string insertSql = "Insert into MusteriTanima (CariID,CariAdi,Plaka,YakitKodu,YakitAlmaSekli,AracYakitLimiti,Aktif)Values(@CariID,@CariAdi,@Plaka,@YakitKodu,@YakitAlmaSekli,@AracYakitLimiti,@Aktif)";
                    SqlCommand cmdInsert = new SqlCommand(insertSql, conn);
                    cmdInsert.CommandType = CommandType.Text;

                    cmdInsert.Parameters.Add("@CariID", SqlDbType.UniqueIdentifier).Value = tbl.CariID;
                    cmdInsert.Parameters.Add("@CariAdi", SqlDbType.NVarChar).Value = tbl.CariAdi;
                    cmdInsert.Parameters.Add("@Plaka", SqlDbType.NVarChar).Value = tbl.Plaka;
                    cmdInsert.Parameters.Add("@YakitKodu", SqlDbType.Int).Value = tbl.YakitKodu;
                    cmdInsert.Parameters.Add("@YakitAlmaSekli", SqlDbType.Int).Value = tbl.YakitAlmaSekli;
                    cmdInsert.Parameters.Add("@AracYakitLimiti", SqlDbType.Decimal).Value = tbl.AracYakitLimiti;
                    cmdInsert.Parameters.Add("@Aktif", SqlDbType.Int).Value = tbl.Aktif;
                    ConnectionOpen();
                    int sonuc = cmdInsert.ExecuteNonQuery();
                    cmdInsert.Cancel();
                    return sonuc;

                }
                else
                {
                    //Update
                    string updateSql = "Update MusteriTanima Set YakitKodu=@YakitKodu,YakitAlmaSekli=@YakitAlmaSekli,AracYakitLimiti=@AracYakitLimiti,Aktif=@Aktif where Plaka=@Plaka";
                    SqlCommand cmdUpdate = new SqlCommand(updateSql, conn);
                    cmdUpdate.CommandType = CommandType.Text;

                    cmdUpdate.Parameters.Add("@Plaka", SqlDbType.NVarChar).Value = tbl.Plaka;

                    cmdUpdate.Parameters.Add("@YakitKodu", SqlDbType.Int).Value = tbl.YakitKodu;
                    cmdUpdate.Parameters.Add("@YakitAlmaSekli", SqlDbType.Int).Value = tbl.YakitAlmaSekli;
                    cmdUpdate.Parameters.Add("@AracYakitLimiti", SqlDbType.Decimal).Value = tbl.AracYakitLimiti;
                    cmdUpdate.Parameters.Add("@Aktif", SqlDbType.Int).Value = tbl.Aktif;

                    // The connection is opened if needed and left open after the update.
                    ConnectionOpen();
                    int sonuc = cmdUpdate.ExecuteNonQuery();
                    cmdUpdate.Cancel();
                    return sonuc;
                }
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00015", "Merkez Mts");
                }
                return -1;
            }
        }
        /// <summary>
        /// Calls the TankHareketiKaydet procedure only when HareketID is not yet in
        /// TankHareketleri. An existing HareketID returns 0 without any call, and an error returns
        /// -1 after logging E00016. The result is whatever ExecuteNonQuery reports for the
        /// procedure.
        /// </summary>
        internal int DolumKaydet(DolumClass tbl)
        {
            try
            {
                if (KontrolId("HareketID", "TankHareketleri", tbl.HareketID.ToString()) == 0)
                {
                    // Insert 
                    SqlCommand cmdInsert = new SqlCommand("TankHareketiKaydet", conn);
                    cmdInsert.CommandType = CommandType.StoredProcedure;

                    cmdInsert.Parameters.Add("@HareketID", SqlDbType.UniqueIdentifier).Value = tbl.HareketID;
                    cmdInsert.Parameters.Add("@TankID", SqlDbType.UniqueIdentifier).Value = tbl.TankID;
                    cmdInsert.Parameters.Add("@YakitKodu", SqlDbType.Int).Value = tbl.YakitKodu;
                    cmdInsert.Parameters.Add("@YakitMiktari", SqlDbType.Decimal).Value = tbl.YakitMiktari;
                    // The object's HareketTipi fills the procedure's @HareketTipID.
                    cmdInsert.Parameters.Add("@HareketTipID", SqlDbType.Int).Value = tbl.HareketTipi;
                    cmdInsert.Parameters.Add("@BelgeID", SqlDbType.UniqueIdentifier).Value = tbl.BelgeID;
                    // YakitSeviyesi, SuMiktar, SuSeviyesi and Sicaklik are sent as 0 on every call
                    // rather than taken from the object.
                    cmdInsert.Parameters.Add("@YakitSeviyesi", SqlDbType.Decimal).Value = 0;
                    cmdInsert.Parameters.Add("@SuMiktar", SqlDbType.Decimal).Value = 0;
                    cmdInsert.Parameters.Add("@SuSeviyesi", SqlDbType.Decimal).Value = 0;
                    cmdInsert.Parameters.Add("@Sicaklik", SqlDbType.Decimal).Value = 0;
                    cmdInsert.Parameters.Add("@Tarih", SqlDbType.DateTime).Value = tbl.Tarih;
                    ConnectionOpen();
                    int sonuc = cmdInsert.ExecuteNonQuery();
                    cmdInsert.Cancel();
                    return sonuc;
                }
                return 0;
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00016", "Merkez Dolum");
                }
                return -1;
            }
        }

        /// <summary>
        /// Saves a Firmalar row keyed by FirmaID. The insert writes NULL for IDParent and
        /// PersonelID, and the update leaves FirmaAdi, IDParent and PersonelID as they are. Returns
        /// the affected-row count, or -1 after logging E00017.
        /// </summary>
        internal int FirmaKaydet(FirmaClass tbl)
        {
            try
            {
                if (KontrolId("FirmaID", "Firmalar", tbl.FirmaID.ToString()) == 0)
                {
                    //Insert
                    string insertSql = "Insert into Firmalar (FirmaID,FirmaAdi,IDParent,Tarih,AltFirmaSayisi,PersonelID,OzelKod1,OzelKod2)Values" +
                                      "(@FirmaID,@FirmaAdi,NULL,@Tarih,@AltFirmaSayisi,NULL,@OzelKod1,@OzelKod2)";
                    SqlCommand cmdInsert = new SqlCommand(insertSql, conn);
                    cmdInsert.CommandType = CommandType.Text;
                    cmdInsert.Parameters.Add("@FirmaID", SqlDbType.UniqueIdentifier).Value = tbl.FirmaID;
                    cmdInsert.Parameters.Add("@FirmaAdi", SqlDbType.NVarChar).Value = tbl.FirmaAdi;
                    cmdInsert.Parameters.Add("@Tarih", SqlDbType.Date).Value = tbl.Tarih;
                    cmdInsert.Parameters.Add("@AltFirmaSayisi", SqlDbType.Int).Value = tbl.AltFirmaSayisi;
                    cmdInsert.Parameters.Add("@OzelKod1", SqlDbType.NVarChar).Value = tbl.OzelKod1;
                    cmdInsert.Parameters.Add("@OzelKod2", SqlDbType.NVarChar).Value = tbl.OzelKod2;
                    ConnectionOpen();
                    int sonuc = cmdInsert.ExecuteNonQuery();
                    cmdInsert.Cancel();
                    return sonuc;
                }
                else
                {
                    // Only the received firm's own row is updated.
                    string updateSql = "Update Firmalar set Tarih=@Tarih,AltFirmaSayisi=@AltFirmaSayisi,OzelKod1=@OzelKod1,OzelKod2=@OzelKod2 where FirmaID=@FirmaID";
                    SqlCommand cmdUpdate = new SqlCommand(updateSql, conn);
                    cmdUpdate.CommandType = CommandType.Text;
                    cmdUpdate.Parameters.Add("@FirmaID", SqlDbType.UniqueIdentifier).Value = tbl.FirmaID;
                    cmdUpdate.Parameters.Add("@Tarih", SqlDbType.Date).Value = tbl.Tarih;
                    cmdUpdate.Parameters.Add("@AltFirmaSayisi", SqlDbType.Int).Value = tbl.AltFirmaSayisi;
                    cmdUpdate.Parameters.Add("@OzelKod1", SqlDbType.NVarChar).Value = tbl.OzelKod1;
                    cmdUpdate.Parameters.Add("@OzelKod2", SqlDbType.NVarChar).Value = tbl.OzelKod2;

                    ConnectionOpen();
                    int sonuc = cmdUpdate.ExecuteNonQuery();
                    cmdUpdate.Cancel();
                    return sonuc;
                }
            }
            catch (Exception ex)
            {
                using (CreateLogEvent err = new CreateLogEvent())
                {
                    err.UpdateErrors(ex, "E00017", "Merkez Firma");
                }
                return -1;
            }
        }

        /// <summary>
        /// Sets AltFirmaSayisi to 4 on every Firmalar row, and the IF skips the update when the
        /// table is empty. Errors are not logged: the connection is closed and -1 is returned.
        /// </summary>
        internal int FirmaGuncelle()
        {
            int result = 0;
            try
            {
                string update = "if exists(Select * from Firmalar) Update Firmalar set AltFirmaSayisi= 4";
                SqlCommand cmdupd = new SqlCommand(update, conn);
                
                ConnectionOpen();
                result = cmdupd.ExecuteNonQuery();
                // Closed right after the update, so this method, unlike the save methods, does not
                // leave the connection open.
                ConnectionClose();
                cmdupd.Cancel();
            }
            catch (Exception)
            {
                ConnectionClose();
                result = -1;

            }
            return result;
        }

        /// <summary>
        /// Makes Doviz hold only the currency name from the application settings: it inserts that
        /// name if it is missing, then deletes every row with a different name. Example: with the
        /// setting "A" and a table holding only "B", the insert adds "A" and the delete removes
        /// "B", so 1 is returned. Errors are not logged; they give -1.
        /// </summary>
        internal int DovizKaydet()
        {
            int result = 0;
            try
            {
                //Insert her ihtimale karşı Delete insertten önce değil sonra çalıştırılıyor
                string insert = "if not exists(Select * from Doviz where DovizAdi=@DovizAdi) insert into Doviz (DovizAdi) Values (@DovizAdi)";
                SqlCommand cmdinsrt = new SqlCommand(insert, conn);
                cmdinsrt.Parameters.Add("@DovizAdi", SqlDbType.NVarChar).Value = LordeVel.Properties.Settings.Default.CurrencyName;
                ConnectionOpen();
                // The insert's count is overwritten below, so the method returns only the delete's
                // count.
                result = cmdinsrt.ExecuteNonQuery();
                string delsql = "if exists(Select * from Doviz where DovizAdi <> @DovizAdi) delete from Doviz where DovizAdi<>@DovizAdi";
                SqlCommand delCmd = new SqlCommand(delsql, conn);
                delCmd.Parameters.Add("@DovizAdi", SqlDbType.NVarChar).Value = LordeVel.Properties.Settings.Default.CurrencyName;
                    // Both commands share the connection opened above and run one after the other.
                    result = delCmd.ExecuteNonQuery();
                ConnectionClose();
                delCmd.Cancel();
            }
            catch (Exception)
            {
                // Any failure in either statement lands here and closes the connection, so no path
                // through this method leaves it open.
                ConnectionClose();
                result = -1;

            }
            return result;
        }

        /// <summary>
        /// Decodes the fixed Base64 text into bytes and decrypts them with TripleDES in ECB mode
        /// with PKCS7 padding, using as key the MD5 hash of SecurityKey's UTF-8 bytes. The
        /// plaintext bytes are read as UTF-8 and become the connection password. A different
        /// SecurityKey gives a different key, so TransformFinalBlock may throw a
        /// CryptographicException, or the result is not the stored password.
        /// </summary>
        private string Decrypt() //Kullanıcı şifresini alır SecurityKey ile karıştırıp gerçek şifreyiç etriyor
        {
            string toDecrypt = "PO2xGfms6/2sngfIKIJgtA==";
            bool useHashing = true;
            byte[] keyArray;
            byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                // MD5 yields 16 bytes, a length TripleDES accepts as a key.
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(SecurityKey));
                hashmd5.Clear();

            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(SecurityKey);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            // Mode and padding must match the ones used for encryption; changing either one breaks
            // decryption of the stored text.
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            // Clear releases the algorithm's key material once the single block transform is done.
            tdes.Clear();
            return UTF8Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// Reads Otomasyon from Parametreler through MyScalar and uses only the first row's value.
        /// With no rows, or after a failed query, MyScalar returns null and Convert.ToInt32 turns
        /// that into 0. A NULL cell comes back as DBNull.Value, which Convert.ToInt32 rejects with
        /// an InvalidCastException.
        /// </summary>
        public int AutomationFirm()
        {
            return Convert.ToInt32(MyScalar("Select Otomasyon from Parametreler"));
        }

    }
}
