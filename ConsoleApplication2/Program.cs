/*
 * Talks to an ID card reader through termb.dll and copies each card's fields into SQL Server,
 * keyed by the customer ID and user name given as the first two arguments. Main finds the port
 * once with InitCommExt and then loops. DoAuthenticate and DoRead_Content set shared static flags,
 * and Main tests those flags after each call. A pass that gets both reads the fields by index with
 * GetCardInfo and reads the validity dates with their own getters. The values then go through a
 * fresh connection that creates the table if needed, empties it and inserts one parameterized row.
 * Handled failures are logged and retried after a 100 ms sleep, so the loop runs until the process
 * is stopped or an uncaught exception escapes.
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Configuration;
using System.Drawing.Imaging;

namespace ConsoleApplication2
{
    /// <summary>
    /// Polls the card reader forever and, for each card read, replaces the single row in this
    /// customer's and user's temporary table.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Capacity, in characters, of every StringBuilder that Main hands to GetCardInfo and the
        /// date getters; the getters also receive it as their cbData limit, so both sides agree on
        /// the buffer size.
        /// </summary>
        public const int cbDataSize = 128;
        public const int GphotoSize = 262144;

        //指定端口，循环寻卡，读卡
        [DllImport("termb.dll")]
        static extern Int32 InitCommExt();
        [DllImport("termb.dll")]
        static extern Int32 CloseComm();
        [DllImport("termb.dll")]
        static extern Int32 Authenticate();
        [DllImport("termb.dll")]
        public static extern Int32 Read_Content(Int32 index);
        [DllImport("termb.dll")]
        static extern Int32 GetSAMID(StringBuilder SAMID);

        [DllImport("termb.dll")]
        static extern Int32 GetSAMIDEx(StringBuilder SAMID);

        [DllImport("termb.dll")]
        static extern Int32 GetBmpPhoto(string PhotoPath);
        [DllImport("termb.dll")]
        static extern Int32 GetBmpPhotoExt();
        [DllImport("termb.dll")]
        static extern Int32 Reset_SAM();
        [DllImport("termb.dll")]
        static extern Int32 GetSAMStatus();
        /// <summary>
        /// This call has no length argument, so under P/Invoke marshalling the native buffer's size
        /// comes only from the StringBuilder's capacity, which Main sets to cbDataSize.
        /// </summary>
        [DllImport("termb.dll")]
        static extern Int32 GetCardInfo(Int32 index, StringBuilder value);

        [DllImport("termb.dll")]
        static extern Int32 ExportCardImageV();

        [DllImport("termb.dll")]
        static extern Int32 ExportCardImageH();

        [DllImport("termb.dll")]
        static extern Int32 SetTempDir(string DirPath);

        [DllImport("termb.dll")]
        static extern Int32 GetTempDir(StringBuilder path, Int32 cbPath);

        [DllImport("termb.dll")]
        static extern void GetPhotoJPGPathName(StringBuilder path, Int32 cbPath);



        [DllImport("termb.dll")]
        static extern Int32 SetPhotoJPGPathName(string path);

        [DllImport("termb.dll")]
        static extern Int32 SetCardJPGPathNameV(string path);

        [DllImport("termb.dll")]
        static extern Int32 GetCardJPGPathNameV(StringBuilder path, Int32 cbPath);

        [DllImport("termb.dll")]
        static extern Int32 SetCardJPGPathNameH(string path);

        [DllImport("termb.dll")]
        static extern Int32 GetCardJPGPathNameH(StringBuilder path, Int32 cbPath);

        [DllImport("termb.dll")]
        static extern Int32 getName(StringBuilder data, Int32 cbData);
        [DllImport("termb.dll")]
        static extern Int32 getSex(StringBuilder data, Int32 cbData);
        [DllImport("termb.dll")]
        static extern Int32 getNation(StringBuilder data, Int32 cbData);
        [DllImport("termb.dll")]
        static extern Int32 getBirthdate(StringBuilder data, Int32 cbData);
        [DllImport("termb.dll")]
        static extern Int32 getAddress(StringBuilder data, Int32 cbData);
        [DllImport("termb.dll")]
        static extern Int32 getIDNum(StringBuilder data, Int32 cbData);
        [DllImport("termb.dll")]
        static extern Int32 getIssue(StringBuilder data, Int32 cbData);
        [DllImport("termb.dll")]
        static extern Int32 getEffectedDate(StringBuilder data, Int32 cbData);
        [DllImport("termb.dll")]
        static extern Int32 getExpiredDate(StringBuilder data, Int32 cbData);

        [DllImport("termb.dll")]
        static extern Int32 getBMPPhotoBase64(StringBuilder data, Int32 cbData);

        [DllImport("termb.dll")]
        static extern Int32 getJPGPhotoBase64(StringBuilder data, Int32 cbData);

        [DllImport("termb.dll")]
        static extern Int32 getJPGCardBase64V(StringBuilder data, Int32 cbData);

        [DllImport("termb.dll")]
        static extern Int32 getJPGCardBase64H(StringBuilder data, Int32 cbData);


        [DllImport("termb.dll")]
        static extern Int32 HIDVoice(Int32 nVoice);
        [DllImport("termb.dll")]
        static extern Int32 IC_SetDevNum(Int32 iPort, StringBuilder data, Int32 cbdata);
        [DllImport("termb.dll")]
        static extern Int32 IC_GetDevNum(Int32 iPort, StringBuilder data, Int32 cbdata);
        [DllImport("termb.dll")]
        static extern Int32 IC_GetDevVersion(Int32 iPort, StringBuilder data, Int32 cbdata);
        [DllImport("termb.dll")]
        static extern Int32 IC_WriteData(Int32 iPort, Int32 keyMode, Int32 sector, Int32 idx, StringBuilder key, StringBuilder data, Int32 cbdata, ref int snr);
        [DllImport("termb.dll")]
        static extern Int32 IC_ReadData(Int32 iPort, Int32 keyMode, Int32 sector, Int32 idx, StringBuilder key, StringBuilder data, Int32 cbdata, ref int snr);
        [DllImport("termb.dll")]
        static extern Int32 IC_GetICSnr(Int32 iPort, ref int snr);
        [DllImport("termb.dll")]
        static extern Int32 IC_GetIDSnr(Int32 iPort, StringBuilder data, Int32 cbdata);
        /// <summary>
        /// These status flags are written from InitCommExt's result and by DoAuthenticate and
        /// DoRead_Content. Main reads them after each helper call instead of taking return values,
        /// so a helper must set its flag before Main tests it.
        /// </summary>
        public static bool  IsConnected=false;
        public static bool IsAuthenticate = false;
        public static bool IsRead_Content = false;
        /// <summary>
        /// Holds the positive port number that InitCommExt returned; when none was found it stays
        /// 0, but Main returns in that case.
        /// </summary>
        public static int Port=0;
        public static int ComPort=0;
        /// <summary>
        /// The relative path resolves against the process working directory.
        /// </summary>
        static LogHelper logHelper = new LogHelper("./log.txt");        
        static void Main(string[] args)
        {
            // A positive result is the port the reader was found on; anything else ends the
            // program before polling starts.
            int p=InitCommExt();
            if (p > 0)
            {
                Port = p;
                IsConnected = true;               
                logHelper.Write("扫描到的端口:"+p.ToString());               
                logHelper.Write("连接成功!");
            }
            else
            {
                logHelper.Write("没有扫描到端口!");
                // A reader that is not found at start ends the process here without any retry,
                // unlike the card polling below.
                return;
            }

            // The loop has no exit. Each handled failure below sleeps and continues, and only an
            // exception that no inner handler catches, such as a short birth date or missing
            // arguments, ends Main.
            while(true)
            {
                // No card present shows up here as a failed authentication, so idle polling logs
                // and retries about every 100 ms.
                DoAuthenticate();
                if (!IsAuthenticate)
                {
                    logHelper.Write("读卡失败!");   
                    Thread.Sleep(100);
                    continue;
                }
                // Runs only after a successful authentication, so a failure here means a card was
                // found but Read_Content did not return 1.
                DoRead_Content();
                if (!IsRead_Content)
                {
                    logHelper.Write("Read_Content: Fail!");
                    Thread.Sleep(100);
                    continue;
                }

                else
                {
                    // These locals are declared afresh on every pass, so a field from an earlier
                    // card never carries into this card's row.
                    String Name = null, Sex = null, Folk = null, Year = null, Month = null, Day = null, Code = null, Address = null, Agency = null, Start = null, End = null;
                    // One builder is shared by all eight indices; each value is copied out with
                    // ToString before the next call reuses it.
                    StringBuilder value = new StringBuilder(cbDataSize);
                    // Indices 0 to 7 map to the fields in the switch below.
                    for (Int32 i = 0; i < 8; i++)
                    {
                        // The return value is not checked, so the field takes whatever text the
                        // builder holds after the call.
                        GetCardInfo(i, value);

                        switch (i)
                        {
                            case 0:
                                Name = value.ToString();
                                break;
                            case 1:
                                Sex = value.ToString();
                                break;
                            case 2:
                                Folk = value.ToString();
                                break;
                            case 3:
                                // The value must hold at least 8 characters, or Substring throws
                                // and the exception leaves Main. For example, "19900102" gives
                                // Year "1990", Month "01" and Day "02".
                                Year = value.ToString().Substring(0, 4);
                                Month = value.ToString().Substring(4, 2);
                                Day = value.ToString().Substring(6, 2); 
                                break;
                            case 4:
                                Address = value.ToString();
                                break;
                            case 5:
                                Code = value.ToString();
                                break;
                            case 6:
                                Agency = value.ToString();
                                break;
                            case 7:
                                Start = value.ToString();
                                break;
                            case 8:
                                End = value.ToString();
                                break;
                        }
                    }
                    // Start and End are taken from the dedicated getters and overwrite what the
                    // index loop stored. A fresh builder keeps the loop's last value out of the
                    // result.
                    value = new StringBuilder(cbDataSize);
                    // Both flags were tested above on the only path that reaches this point, so
                    // this block runs on every such pass and End is always set before the insert.
                    if (IsAuthenticate && IsRead_Content)
                    {
                        getEffectedDate(value, cbDataSize);
                        Start = value.ToString();
                        getExpiredDate(value, cbDataSize);
                        End = value.ToString();
                    }
                    // "##" makes this a SQL Server global temporary table, visible to other
                    // sessions. Doubling "]" keeps the name a single bracketed identifier. For
                    // example, args "C1" and "bob" give [##rdp_idcard_C1_bob]. At least two
                    // arguments are required.
                    String tableName = "[" + ("##rdp_idcard_" + args[0] + "_" + args[1]).Replace("]", "]]") + "]";
                    //创建表

                    SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["IDCard"].ConnectionString);                    
                    // A new connection is made for each card. A missing "IDCard" connection string
                    // fails on the line above, outside this try, and ends Main. The continue
                    // statements in the catches below still run the finally, so the connection is
                    // closed on those paths too.
                    try
                    {
                        // A SqlException from Open goes to the outer handler, while other
                        // exception types propagate out of Main after the finally closes the
                        // connection.
                        con.Open();
                        try { 
                            // The "where 1=2" clause copies IDCard's column layout with no rows.
                            // The statement fails once the table exists, and that failure is
                            // ignored, so later cards reuse the table.
                            using (SqlCommand command = new SqlCommand("select * into " + tableName + " from IDCard where 1=2", con))
                            {
                                command.ExecuteNonQuery();
                            }
                        }
                        catch(Exception ex){

                        }
                       // A failed delete is ignored as well, so the insert below still runs and
                       // the table can then hold more than the newest row.
                       try
                      {                      
                          // Clearing the table first means it only ever holds the latest card's
                          // row.
                          using (SqlCommand command = new SqlCommand("delete from " + tableName,  con))
                          {
                              command.ExecuteNonQuery();
                          }
                        }
                      catch(Exception ex){

                        }

                        // Column values go through parameters, while the table name can only be
                        // spliced in as text, which is why it is bracket-quoted above.
                        StringBuilder sb = new StringBuilder("insert into " + tableName + "(CustID,UserName,Name,sex,folk,birthday,code,addr,agency,startdate,enddate)");
                        sb.Append(" values(@CustID,@UserName,@Name,@sex,@folk,@birthday,@code,@addr,@agency,@startdate,@enddate)");
                        using (SqlCommand sqlCommand = new SqlCommand(sb.ToString(), con))
                        {
                            try
                            {
                                // CustID and UserName come from the same two arguments that name
                                // the table, so every row in a given table carries that table's
                                // own customer and user.
                                sqlCommand.Parameters.Add(new SqlParameter("@CustID", args[0]));
                                sqlCommand.Parameters.Add(new SqlParameter("@UserName", args[1]));
                                sqlCommand.Parameters.Add(new SqlParameter("@Name", Name));
                                sqlCommand.Parameters.Add(new SqlParameter("@sex", Sex));
                                sqlCommand.Parameters.Add(new SqlParameter("@folk", Folk));
                                // The parts are rejoined, so "1990", "01" and "02" give
                                // "19900102".
                                sqlCommand.Parameters.Add(new SqlParameter("@birthday", Year+Month+Day));
                                sqlCommand.Parameters.Add(new SqlParameter("@code", Code));
                                sqlCommand.Parameters.Add(new SqlParameter("@addr", Address));
                                sqlCommand.Parameters.Add(new SqlParameter("@agency", Agency));
                                sqlCommand.Parameters.Add(new SqlParameter("@startdate", Start));
                                sqlCommand.Parameters.Add(new SqlParameter("@enddate", End));                      
                                // Parameter values keep the builder's text as returned, including
                                // the joined birth date and the dates from the dedicated getters.
                                sqlCommand.ExecuteNonQuery();
                            }
                            catch(SqlException ex)
                            {
                                // An insert failure restarts the pass after 100 ms. The delete
                                // above may already have emptied the table, so it stays empty
                                // until a later card is stored.
                                logHelper.Write("连接数据库失败!"+ex.Message);
                                Thread.Sleep(100);
                                continue;
                            }
                        }
                        
                    }
                    catch(SqlException ex)
                    {
                        // Catches a failing Open; the statements after it catch their own errors
                        // inside the inner handlers.
                        logHelper.Write("连接数据库失败!"+ex.Message);
                        Thread.Sleep(100);
                        continue;
                    }
                    finally
                    {
                        // Runs after success and after each continue above, so no connection stays
                        // open from one pass to the next.
                        con.Close();
                    }
                    // After a success there is only this 10 ms pause before the next poll. If the
                    // card still authenticates, it is read again and its row replaced again.
                    Thread.Sleep(10);          
                    logHelper.Write("操作成功!");
                }
            }
        }

        /// <summary>
        /// Return codes other than 1, -1, -2 and 0 log nothing and leave IsAuthenticate as the
        /// previous poll set it.
        /// </summary>
        static void DoAuthenticate()
        {
            // The reader's return code chooses the branch. For example, -2 logs the card-selection
            // failure and clears IsAuthenticate, so Main skips reading and sleeps.
            switch (Authenticate())
            {
                case 1:
                    logHelper.Write("Authenticate:寻卡成功!");
                    IsAuthenticate = true;
                    break;
                case -1:
                    logHelper.Write("Authenticate:寻卡失败!");
                    IsAuthenticate = false;
                    break;
                case -2:
                    logHelper.Write("Authenticate:选卡失败!");
                    IsAuthenticate = false;
                    break;
                case 0:
                    logHelper.Write("Authenticate:其他错误!");
                    IsAuthenticate = false;
                    break;
            }
        }

       /// <summary>
       /// Only a return of 1 from Read_Content(1) lets the fields be read. Every other value counts
       /// as failure.
       /// </summary>
       static void DoRead_Content()
        {
            Int32 iRt = Read_Content(1);
            if (iRt == 1)
            {
                IsRead_Content = true;
            }
            else
            {
                IsRead_Content = false;
            }
        }
    }
}
