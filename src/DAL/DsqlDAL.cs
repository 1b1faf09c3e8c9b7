/*
 * Wraps ADO.NET access to a SQL Server database whose connection string is stored on the instance.
 * Its methods run raw SQL text, call stored procedures, or build SELECT statements from table,
 * column and filter pieces. Each method opens its own SqlConnection from ConnectionString for a
 * single command, so calls share no connection or transaction; the connection string is the only
 * shared state. Results come back as a DataTable, an affected-row count, a single value converted
 * to int or string, or a small string array. A SqlException is caught and rethrown as a plain
 * Exception built from its message, while other exception types pass through unchanged.
 */
using System;
using System.Data.SqlClient;
using System.Data;

#region DraleTo.DAL
namespace DraleTo.DAL
{
    /// <summary>
    /// Set ConnectionString, through the one-argument constructor or the property, before calling
    /// any query method. Each method reads it at call time, so changing it later redirects all
    /// later calls.
    /// </summary>
    public class DsqlDAL
    {
        /// <summary>
        /// Backing store for ConnectionString; it is protected, so a derived class can read or
        /// replace it directly.
        /// </summary>
        protected string strConnectionString;

        /// <summary>
        /// Leaves the connection string null. A query method called in that state fails when the
        /// connection opens, with an exception that is not a SqlException, so the catch blocks do
        /// not rewrap it.
        /// </summary>
        public DsqlDAL()
        {
        }
        /// <summary>
        /// Khai báo kết nối theo chuỗi
        /// </summary>
        /// <param name="connectDB">Chuổi kết nối</param>
        public DsqlDAL(string connectDB)
        {
            ConnectionString = connectDB;
        }
        /// <summary>
        /// Đưa hay lấy kết nối
        /// </summary>
        public string ConnectionString
        {
            get { return strConnectionString; }
            set { strConnectionString = value; }
        }

        /// <summary>
        /// Thực hiện câu lệnh nonQuery trên sql
        /// </summary>
        /// <param name="strQuerySelect">Câu SQL</param>
        /// <returns>Số dòng tác động</returns>
        public int Load_CountDT(string strQuerySelect)
        {
            // Runs any SQL text and returns what ExecuteNonQuery reports: the rows touched by
            // INSERT, UPDATE or DELETE, or -1 for statements such as SELECT that report no count.
            // It behaves the same as SqlQuery below.
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    SqlCommand sqlCmd = new SqlCommand(strQuerySelect, con);
                    sqlCmd.CommandType = CommandType.Text;
                    con.Open();
                    int count = sqlCmd.ExecuteNonQuery();
                    return count;
                }
            }
            catch (SqlException ex)
            {
                // The new Exception takes the SqlException's message and that exception's own
                // inner exception, not the SqlException itself. Callers therefore see a plain
                // Exception, and the SQL error number cannot be reached through it. Every method
                // below uses the same pattern.
                throw new Exception(ex.Message,ex.InnerException);
            }
        }

        /// <summary>
        /// Load Danh mục bằng SP đã được thiết kế sẵn theo Tables
        /// </summary>
        /// <param name="strStoreProc">Tên Store Procedure</param>
        /// <param name="strNameView">Tên Table</param>
        /// <param name="strFilterExp">Điều kiện</param>
        /// <returns>Trả về DataTable</returns>
        public DataTable Load_DT_to_SP(string strStoreProc, string strNameView, string  strFilterExp)
        {
            // Calls the named stored procedure with two NVarChar parameters, @table_name and
            // @filter. Whatever its first result set holds is returned in a DataTable named
            // LOADDATA, and the procedure decides how the filter text is applied.
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    SqlCommand sqlCmd = new SqlCommand(strStoreProc, con);
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.Add("@table_name", SqlDbType.NVarChar).Value = strNameView;
                    sqlCmd.Parameters.Add("@filter", SqlDbType.NVarChar).Value = strFilterExp;
                    DataTable table = new DataTable("LOADDATA");
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    daAdapter.SelectCommand = sqlCmd;
                    con.Open();
                    daAdapter.Fill(table);
                    return table;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
        /// <summary>
        /// Lấy danh mục đang được chọn cho đối tượng nào đó trong chương trình
        /// </summary>
        /// <param name="strNameView">Tên View</param>
        /// <param name="strFilterExp">Đuuề kiện lọc</param>
        /// <returns></returns>
        public DataTable Load_DT_to_DMselect(string strNameView, string strFilterExp)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    // Same flow as the three-argument Load_DT_to_SP, but the procedure name is
                    // fixed to sp_Danh_Muc_Selected, so only the view name and filter vary.
                    SqlCommand sqlCmd = new SqlCommand("sp_Danh_Muc_Selected", con);
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.Add("@table_name", SqlDbType.NVarChar).Value = strNameView;
                    sqlCmd.Parameters.Add("@filter", SqlDbType.NVarChar).Value = strFilterExp;
                    DataTable table = new DataTable("LOADDATA");
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    daAdapter.SelectCommand = sqlCmd;
                    con.Open();
                    daAdapter.Fill(table);
                    return table;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
        public DataTable Load_DT_to_SP(string strStoreProc, string strNameView)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    SqlCommand sqlCmd = new SqlCommand(strStoreProc, con);
                    sqlCmd.CommandType = CommandType.StoredProcedure;
                    sqlCmd.Parameters.Add("_sPara_Table", SqlDbType.NVarChar).Value = strNameView;
                    sqlCmd.Parameters.Add("_sParaFilter", SqlDbType.NVarChar).Value = "(active=1)";
                    DataTable table = new DataTable("LOADDATA");
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    daAdapter.SelectCommand = sqlCmd;
                    con.Open();
                    daAdapter.Fill(table);
                    return table;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
        
        /// <summary>
        /// Lấy dữ liệu trực tiếp từ Database khác không phải database chương trình
        /// </summary>
        /// <param name=" BangLayDL">Tên bảng khác</param>
        /// <param name="khoaTrung_bHT">Khóa lấy giá trị làm khóa ngoại</param>
        /// <param name="khoaTrung_bLDL">Trùng khóa với bảng hiện tại</param>
        /// <param name="khoaTruyen_bHT">Giá trị truyền vào</param>
        /// <param name="GiaTriTruyen">Giá trị truyền vào</param>
        /// <param name="khoaCan_bLDL">Khóa cần lấy giá trị</param>
        /// <returns></returns>
        public string[] GetData(string BangHienTai, string BangLayDL, string khoaTrung_bHT, string khoaTrung_bLDL, string khoaTruyen_bHT, string GiaTriTruyen, string khoaCan_bLDL)
        {
            try
            {
                // Holds exactly one slot, filled from the first returned row. It is replaced by
                // null when the query returns no rows, so callers must check for null before
                // indexing.
                string[] arrRes = new string[1];
                SqlConnection cnn = new SqlConnection(ConnectionString);
                // Builds a two-table join from the argument names. For example, BangHienTai A,
                // BangLayDL B, khoaTrung_bHT k, khoaTrung_bLDL k2, khoaTruyen_bHT x and
                // khoaCan_bLDL y give: Select x,y from A,B Where (1=1) AND A.k=B.k2 AND
                // x=@GiaTriTruyen. Only the looked-up value travels as a parameter; table and
                // column names are spliced in as text. A column name present in both tables must
                // therefore be qualified by the caller, or SQL Server reports an ambiguous column.
                SqlCommand cmd = new SqlCommand("Select " + khoaTruyen_bHT + "," + khoaCan_bLDL + " from " + BangHienTai + "," + BangLayDL + " Where  (1=1) AND " + BangHienTai + "." + khoaTrung_bHT + "=" + BangLayDL + "." + khoaTrung_bLDL + " AND " + khoaTruyen_bHT + "=@GiaTriTruyen", cnn);
                cmd.CommandType = CommandType.Text;
                // A null GiaTriTruyen is sent as an empty string rather than DBNull, so the
                // comparison then looks for rows whose column equals the empty string.
                cmd.Parameters.Add("@GiaTriTruyen", SqlDbType.NVarChar).Value = GiaTriTruyen ?? "";
                DataTable DT = new DataTable();
                SqlDataAdapter Adapt = new SqlDataAdapter();
                Adapt.SelectCommand = cmd;
                cnn.Open();
                // The connection is not in a using block here, so this finally is what closes it
                // after Fill, whether Fill succeeds or throws.
                try { Adapt.Fill(DT); }
                finally { cnn.Close(); }
                // Only the first row is read. Column index 1 holds the khoaCan_bLDL value because
                // index 0 is the khoaTruyen_bHT column placed first in the SELECT. Any further
                // matching rows are ignored.
                if (DT.Rows.Count != 0)
                { arrRes[0] = DT.Rows[0][1].ToString(); }
                else arrRes = null;
                return arrRes;
            }


            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
        /// <summary>
        /// Lấy dữ liệu trực tiếp từ Database khác không phải database chương trình
        /// </summary>
        /// <param name="BangLayDL">Tên bảng khác</param>
        /// <param name="khoaTrung_bHT">Khóa lấy giá trị làm khóa ngoại</param>
        /// <param name="khoaTrung_bLDL">Trùng khóa với bảng hiện tại</param>
        /// <param name="khoaTruyen_bHT">Giá trị truyền vào</param>
        /// <param name="GiaTriTruyen">Giá trị truyền vào</param>
        /// <param name="khoaCan_bLDL">Khóa cần lấy giá trị</param>
        /// <returns></returns>
        public string[] GetData(string BangHienTai, string BangLayDL, string khoaTrung_bHT, string khoaTrung_bLDL, string khoaTruyen_bHT, string GiaTriTruyen, string khoaCan_bLDL1, string khoaCan_bLDL2)
        {
            try
            {
                // Two-column variant of GetData. Slot 0 receives khoaCan_bLDL1 and slot 1 receives
                // khoaCan_bLDL2 from the first matching row, and the array becomes null when
                // nothing matches.
                string[] arrRes = new string[2];
                SqlConnection cnn = new SqlConnection(ConnectionString);
                // Same statement shape as the single-column overload with one more selected
                // column. The result therefore has three columns: the passed key, then the two
                // requested values.
                SqlCommand cmd = new SqlCommand("Select " + khoaTruyen_bHT + "," + khoaCan_bLDL1 + "," + khoaCan_bLDL2 + " from " + BangHienTai + "," + BangLayDL + " Where  (1=1) AND " + BangHienTai + "." + khoaTrung_bHT + "=" + BangLayDL + "." + khoaTrung_bLDL + " AND " + khoaTruyen_bHT + "=@GiaTriTruyen", cnn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("@GiaTriTruyen", SqlDbType.NVarChar).Value = GiaTriTruyen ?? "";
                DataTable DT = new DataTable();
                SqlDataAdapter Adapt = new SqlDataAdapter();
                Adapt.SelectCommand = cmd;
                cnn.Open();
                try { Adapt.Fill(DT); }
                finally { cnn.Close(); }
                // Indexes 1 and 2 skip column 0, which holds the key matched against
                // @GiaTriTruyen.
                if (DT.Rows.Count != 0)
                {
                    arrRes[0] = DT.Rows[0][1].ToString();
                    arrRes[1] = DT.Rows[0][2].ToString();
                }
                else arrRes = null;
                return arrRes;
            }


            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }

        }

        /// <summary>
        /// Load SQL by table name and filter
        /// </summary>
        /// <param name="TableName">Table name</param>
        /// <param name="strFilterExp">Filter</param>
        /// <returns>Datatable</returns>
        public DataTable LoadTable(string TableName, string strFilterExp)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    // Splices the table name and filter into the statement as given. For example,
                    // table T with filter Id=5 gives Select * from T Where Id=5.
                    string strQuerySelect = "Select * from " + TableName;
                    // A blank or whitespace-only filter omits the Where clause and loads the whole
                    // table. A null filter throws NullReferenceException from Trim, which the
                    // SqlException handler does not catch.
                    if (strFilterExp.Trim() != "") strQuerySelect += " Where " + strFilterExp;
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    daAdapter.SelectCommand = new SqlCommand(strQuerySelect, con);
                    DataSet dsNew = new DataSet();
                    con.Open();
                    // Filling the DataSet under TableName names the resulting table after it,
                    // which is how the return line finds it. Only that table is returned.
                    daAdapter.Fill(dsNew, TableName);
                    con.Close();
                    return dsNew.Tables[TableName];
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Load SQL by string Query
        /// </summary>
        /// <param name="strQuerySelect">Query</param>
        /// <returns>Datatable</returns>
        public DataTable LoadTable(string strQuerySelect)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    // Runs caller-supplied SQL text verbatim. The result table is named TABLE, and
                    // if the text returns several result sets, only the first fills this table.
                    DataTable table = new DataTable("TABLE");
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    SqlCommand sqlCmd = new SqlCommand(strQuerySelect, con);
                    sqlCmd.CommandType = CommandType.Text;
                    daAdapter.SelectCommand = sqlCmd;
                    con.Open();
                    daAdapter.Fill(table);
                    return table;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
        /// <summary>
        /// Select SQL with 1 string query (think apply 2-3 table)
        /// </summary>
        /// <param name="strQuery"> Ex:Select * from table1,table2</param>
        /// <param name="strFilter">Ex:Table1.Factype = Table2.Factype</param>
        /// <returns>DataTable</returns>
        public DataTable LoadTableSet(string strQuery, string strFilter)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    string strsql = "";
                    strsql += strQuery;
                    // The Where keyword is always appended, so strFilter must be a non-empty
                    // condition. An empty one leaves a dangling Where that SQL Server rejects,
                    // which surfaces as the rewrapped Exception. For example, Select * from T1,T2
                    // with T1.a = T2.a gives Select * from T1,T2 Where T1.a = T2.a.
                    strsql += " Where " + strFilter;
                    SqlCommand sqlCmd = new SqlCommand(strsql, con);
                    sqlCmd.CommandType = CommandType.Text;
                    DataTable table = new DataTable("LOADDATA");
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    daAdapter.SelectCommand = sqlCmd;
                    con.Open();
                    daAdapter.Fill(table);
                    // Marks every loaded row Unchanged, so the returned table starts with no
                    // pending edits for later change tracking.
                    table.AcceptChanges();
                    return table;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Thực hiện câu lệnh nonQuery trên sql
        /// </summary>
        /// <param name="strQuerySelect">Câu SQL</param>
        /// <returns>Số dòng tác động</returns>
        public int SqlQuery(string strQuerySelect)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    SqlCommand sqlCmd = new SqlCommand(strQuerySelect, con);
                    sqlCmd.CommandType = CommandType.Text;
                    con.Open();
                    // Returns the ExecuteNonQuery count, the same result Load_CountDT produces for
                    // the same text.
                    int count = sqlCmd.ExecuteNonQuery();
                    return count;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
        /// <summary>
        /// Select SQL with 1 string query (think apply 2-3 table)
        /// </summary>
        /// <param name="strQuery"> Ex:Select * from table1,table2</param>
        /// <param name="strFilter">Ex:Table1.Factype = Table2.Factype</param>
        /// <returns>giẫ trị trả về dạng integer (single run)</returns>
        public int SqlQueryTable(string strQuery, string strFilter)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    string strsql = "";
                    strsql += strQuery;
                    strsql += " Where " + strFilter;
                    // Stays 0 when no row comes back or the first cell is NULL, so a zero result
                    // does not distinguish those cases from a real zero.
                    int iresult = 0;

                    SqlCommand sqlCmd = new SqlCommand(strsql, con);
                    sqlCmd.CommandType = CommandType.Text;
                    DataTable table = new DataTable("LOADDATA");
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    daAdapter.SelectCommand = sqlCmd;
                    con.Open();
                    daAdapter.Fill(table);
                    // Only the first column of the first row is used. Convert.ToInt32 accepts
                    // numeric types and numeric strings, so Select count(*) from T with filter a=1
                    // counting 7 rows returns 7. A non-numeric or out-of-range value throws
                    // FormatException or OverflowException, and neither is caught here.
                    if (table != null && table.Rows.Count > 0 && table.Rows[0][0] != DBNull.Value)
                        iresult = Convert.ToInt32(table.Rows[0][0]);
                    return iresult;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
        /// <summary>
        /// Select SQL with 1 string query (think apply 2-3 table)
        /// </summary>
        /// <param name="strQuery"> Ex:Select * from table1,table2</param>
        /// <param name="strFilter">Ex:Table1.Factype = Table2.Factype</param>
        /// <returns>Giá trị trả về dạng string (single run)</returns>
        public string SqlQueryTableString(string strQuery, string strFilter)
        {
            try
            {
                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    string strsql = "";
                    strsql += strQuery;
                    strsql += " Where " + strFilter;
                    string strresult = "";

                    SqlCommand sqlCmd = new SqlCommand(strsql, con);
                    sqlCmd.CommandType = CommandType.Text;
                    DataTable table = new DataTable("LOADDATA");
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    daAdapter.SelectCommand = sqlCmd;
                    con.Open();
                    daAdapter.Fill(table);
                    // With no rows, the result stays empty. A NULL first cell also yields an empty
                    // string, because DBNull.ToString returns one, so callers cannot tell NULL
                    // from no row.
                    if (table != null && table.Rows.Count > 0)
                        strresult = table.Rows[0][0].ToString();
                    return strresult;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Lấy tên thứ trong tuần của một ngày
        /// </summary>
        /// <param name="Ngay">Ngày cần lấy thứ</param>
        /// <returns>Tên thứ dạng string</returns>
        public string GetThuOfDay(DateTime Ngay)
        {
            try
            {
                string strsql = "";
                // DATEPART(DW, ...) numbers the weekday according to the session's DATEFIRST
                // setting, so the label chosen for a given date depends on that setting. Under the
                // SQL Server default DATEFIRST of 7, value 1 is Sunday, and 7 falls to the ELSE
                // label.
                strsql += @" SELECT CASE DATEPART(DW,@Ngay)";
                strsql += "  WHEN 1 THEN N'Chủ nhật'";
                strsql += "  WHEN 2 THEN N'Thứ hai' ";
                strsql += "  WHEN 3 THEN N'Thứ ba' ";
                strsql += "  WHEN 4 THEN N'Thứ tư' ";
                strsql += "  WHEN 5 THEN N'Thứ năm'  ";
                strsql += "  WHEN 6 THEN N'Thứ sáu'  ";
                strsql += "  ELSE N'Thứ bảy' END ";

                using (SqlConnection con = new SqlConnection(ConnectionString))
                {
                    string strresult = "";

                    SqlCommand sqlCmd = new SqlCommand(strsql, con);
                    sqlCmd.CommandType = CommandType.Text;
                    // The date is passed as a DateTime parameter, so the server does the weekday
                    // calculation. A .NET date earlier than 1753, the SqlDbType.DateTime minimum,
                    // is rejected with an overflow error that is not a SqlException.
                    sqlCmd.Parameters.Add("@Ngay", SqlDbType.DateTime).Value = Ngay;
                    DataTable table = new DataTable("LOADDATA");
                    SqlDataAdapter daAdapter = new SqlDataAdapter();
                    daAdapter.SelectCommand = sqlCmd;
                    con.Open();
                    daAdapter.Fill(table);
                    // The CASE query yields exactly one row, so the empty-string default only
                    // remains if that row is missing.
                    if (table != null && table.Rows.Count > 0)
                        strresult = table.Rows[0][0].ToString();
                    return strresult;
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
    }
}
#endregion
