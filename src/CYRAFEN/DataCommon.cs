/*
 * Builds DataTables for a WinForms screen in three ways. Two overloads read one worksheet of a
 * spreadsheet file through OLE DB. Load_dtKhoi makes code/name rows locally from a CapTruong
 * value. The other loaders build WHERE-condition text and pass it, with a table, view or procedure
 * name, to the DsqlBLL instance made in the constructor. Identifier arguments go through SqlValue
 * before they are placed inside quotes, while a non-empty strFilter is appended as given after
 * AND. Every loader except isMoveEnable catches all exceptions and returns null, so callers must
 * test for null; isMoveEnable may instead ask the user to confirm through a message box.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using DraleTo.BLL;

namespace DraleTo.CYRAFEN
{
    /// <summary>
    /// Holds one DsqlBLL per instance, so every database loader on one object shares the connection
    /// string given at construction.
    /// </summary>
    public class DataCommon
    {
        /// <summary>
        /// Stored for derived classes; in this class only the constructor reads the argument it
        /// comes from.
        /// </summary>
        protected string ConnectionString;
        DsqlBLL objSQL;
        /// <summary>
        /// constructor, use connection string as Parameter
        /// </summary>
        /// <param name="strConnect"></param>
        public DataCommon(string strConnect)
        {
            ConnectionString = strConnect;
            // Every loader except the two spreadsheet readers calls through this instance, so it
            // must exist before any of them run; the spreadsheet readers open their own
            // OleDbConnection instead.
            objSQL = new DsqlBLL(strConnect);
        }
        /// <summary>
        /// escape a value placed inside quotes of a SQL condition
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubling each apostrophe keeps the value inside its quoted literal, e.g. O'Hara
            // becomes O''Hara; null is returned as null, and concatenating null between two quotes
            // yields '' in the condition.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// get data table form excel file
        /// </summary>
        /// <param name="strFilePath">excel file path</param>
        /// <param name="sheetname">sheetname</param>
        /// <returns></returns>
        public DataTable getDTexcel(string strFilePath, string sheetname)
        {
            // Declared outside the try so the catch block can dispose the connection when Open or
            // Fill throws part way through.
            OleDbConnection excelConn = null;
            try
            {
                string strExcelConn = string.Empty;
                // HDR=Yes makes the provider take the first sheet row as column names, and IMEX=1
                // asks it to read mixed-type columns as text; the file path is placed into the
                // connection string unchanged.
                strExcelConn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilePath + @";Extended Properties=""Excel 8.0;HDR=Yes;IMEX=1""";

                excelConn = new OleDbConnection(strExcelConn);
                excelConn.Open();

                // A worksheet is addressed by its name in brackets with a trailing $, e.g.
                // sheetname "Sheet1" gives SELECT * FROM [Sheet1$]; a wrong sheet name throws and
                // ends in the catch block.
                OleDbCommand excelCommand = new OleDbCommand("SELECT * FROM [" + sheetname + "$]",
                    excelConn);
                OleDbDataAdapter excelAdapter = new OleDbDataAdapter();
                excelAdapter.SelectCommand = excelCommand;
                DataTable dtExcel = new DataTable();
                excelAdapter.Fill(dtExcel);
                // Adapter and connection are released right after Fill, so the returned DataTable
                // is detached and stays usable after the file is closed.
                excelAdapter.Dispose();
                excelAdapter = null;
                excelConn.Close();
                excelConn.Dispose();
                excelConn = null;
                // A sheet with only a header row or no rows returns null, the same value a failure
                // returns, so callers see both alike.
                if (dtExcel == null || dtExcel.Rows.Count <= 0) return null;
                else return dtExcel;
            }
            catch (Exception ex)
            {
                if (excelConn != null) excelConn.Dispose();
                // Shows the full exception text, stack trace included, in a warning box before
                // returning null, so this method needs a UI thread that can show dialogs.
                MessageBox.Show(ex.ToString(), "Cảnh báo lỗi", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }
        /// <summary>
        /// get data table form excel file
        /// </summary>
        /// <param name="isOpenXMLFormat">is open xml format</param>
        /// <param name="strFilePath">excel file path</param>
        /// <param name="sheetname">sheetname</param>
        /// <returns></returns>
        public DataTable getDTexcel(bool isOpenXMLFormat, string strFilePath, string sheetname)
        {
            // Same flow as the two-argument overload; only the connection string depends on
            // isOpenXMLFormat.
            OleDbConnection excelConn = null;
            try
            {
                string strExcelConn = string.Empty;
                // True selects the ACE 12.0 provider with the Excel 12.0 Xml property for the
                // XML-based workbook format; false gives exactly the Jet 8.0 string used by the
                // other overload.
                if (isOpenXMLFormat)
                    strExcelConn = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + strFilePath + @";Extended Properties=""Excel 12.0 Xml;HDR=Yes;IMEX=1""";
                else
                    strExcelConn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + strFilePath + @";Extended Properties=""Excel 8.0;HDR=Yes;IMEX=1""";

                excelConn = new OleDbConnection(strExcelConn);
                excelConn.Open();

                OleDbCommand excelCommand = new OleDbCommand("SELECT * FROM [" + sheetname + "$]",
                    excelConn);
                OleDbDataAdapter excelAdapter = new OleDbDataAdapter();
                excelAdapter.SelectCommand = excelCommand;
                DataTable dtExcel = new DataTable();
                excelAdapter.Fill(dtExcel);
                excelAdapter.Dispose();
                excelAdapter = null;
                excelConn.Close();
                excelConn.Dispose();
                excelConn = null;
                // As in the other overload, an empty sheet yields null rather than an empty table.
                if (dtExcel == null || dtExcel.Rows.Count <= 0) return null;
                else return dtExcel;
            }
            catch (Exception ex)
            {
                if (excelConn != null) excelConn.Dispose();
                // Failure handling matches the other overload: dispose, show the exception text,
                // return null.
                MessageBox.Show(ex.ToString(), "Cảnh báo lỗi", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }
        }
        /// <summary>
        /// vietnamese: Chỉ dùng với PhongGD, SoGD
        /// </summary>
        /// <param name="CapTruong"></param>
        /// <returns>chỉ những cột ma, ten</returns>
        public DataTable Load_dtKhoi(int CapTruong)
        {
            // No database access here: CapTruong is read as a set of digits, where 1 adds codes
            // 01–05, 2 adds 06–09 and 3 adds 10–12, so 12 gives 01–09, 23 gives 06–12 and 123
            // gives 01–12. Any other value returns an empty table that still has both columns, not
            // null.
            try
            {
                DataTable dtTemp = new DataTable();
                dtTemp.Columns.Add("ma", Type.GetType("System.String"));
                dtTemp.Columns.Add("ten", Type.GetType("System.String"));
                if (CapTruong == 1 || CapTruong == 12 || CapTruong == 123)
                {
                    for (int i = 1; i <= 5; i++)
                    {
                        DataRow dr = dtTemp.NewRow();
                        // Codes below 10 get a leading zero, e.g. i = 6 gives "06", so every ma is
                        // two characters long, the same width the SUBSTRING(...,1,2) conditions in
                        // the other loaders compare against.
                        dr["ma"] = "0" + Convert.ToString(i);
                        dr["ten"] = "Khối " + Convert.ToString(i);
                        dtTemp.Rows.Add(dr);
                    }
                }
                if (CapTruong == 2 || CapTruong == 12 || CapTruong == 23 || CapTruong == 123)
                {
                    for (int i = 6; i <= 9; i++)
                    {
                        DataRow dr = dtTemp.NewRow();
                        dr["ma"] = "0" + Convert.ToString(i);
                        dr["ten"] = "Khối " + Convert.ToString(i);
                        dtTemp.Rows.Add(dr);
                    }
                }
                if (CapTruong == 3 || CapTruong == 23 || CapTruong == 123)
                {
                    for (int i = 10; i <= 12; i++)
                    {
                        DataRow dr = dtTemp.NewRow();
                        // Codes 10–12 are already two characters, so no zero is added.
                        dr["ma"] = Convert.ToString(i);
                        dr["ten"] = "Khối " + Convert.ToString(i);
                        dtTemp.Rows.Add(dr);
                    }
                }
                return dtTemp;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Passes the procedure name, table name and condition to Load_DT_to_SP. Only an exact
        /// empty string counts as no filter; a null strFilter takes the second branch and leaves
        /// the condition ending in "AND ".
        /// </summary>
        public DataTable Load_dtMon(string strKhoi, string strFilter)
        {
            try
            {
                DataTable dT = new DataTable();
                if (strFilter == "")
                    dT = objSQL.Load_DT_to_SP("sp_Danh_Muc_Selected", "DM_MonHocKhoiLop", "FK_KhoiLopID = '" + SqlValue(strKhoi) + "'");
                else
                    dT = objSQL.Load_DT_to_SP("sp_Danh_Muc_Selected", "DM_MonHocKhoiLop", "FK_KhoiLopID = '" + SqlValue(strKhoi) + "' AND " + strFilter);
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// load tất cả các lớp của khối và năm học tương ứng
        /// vietnamese: Load danh muc lop tuy nhien khong lien ket den The
        /// </summary>
        /// <param name="strNamHocID">năm học</param>
        /// <param name="strKhoiID">mã khối</param>
        /// <returns></returns>
        public DataTable Load_dtLop(string strNamHocID, string strKhoiID, string strFilter)
        {
            // Matches classes by the first two characters of LopHocID against strKhoiID, so
            // strKhoiID must be a two-character code like those from Load_dtKhoi, e.g. "06"
            // matches a class id beginning with 06; locked classes are always excluded.
            try
            {
                DataTable dT = new DataTable();
                if (strFilter == "")
                    dT = objSQL.LoadTable("vwLopHoc", "FK_NamHocID = '" + SqlValue(strNamHocID) + "' AND SUBSTRING(LopHocID,1,2) = '" + SqlValue(strKhoiID) + "' AND isLocked = 'False'");
                else
                    dT = objSQL.LoadTable("vwLopHoc", "FK_NamHocID = '" + SqlValue(strNamHocID) + "' AND SUBSTRING(LopHocID,1,2) = '" + SqlValue(strKhoiID) + "' AND isLocked = 'False' AND " + strFilter);
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Same class selection as Load_dtLop plus one FK_BanHocID, but read through
        /// Load_DT_to_DMselect from DM_NhomThi_LopHocBanHoc instead of LoadTable on vwLopHoc.
        /// </summary>
        public DataTable Load_dtLopTheoBan(string strNamHocID, string strKhoiID, string strBanID, string strFilter)
        {
            try
            {
                DataTable dT = new DataTable();
                if (strFilter == "")
                    dT = objSQL.Load_DT_to_DMselect("DM_NhomThi_LopHocBanHoc", "FK_NamHocID = '" + SqlValue(strNamHocID) + "' AND SUBSTRING(LopHocID,1,2) = '" + SqlValue(strKhoiID) + "' AND isLocked = 'False' AND FK_BanHocID = '" + SqlValue(strBanID) + "'");
                else
                    dT = objSQL.Load_DT_to_DMselect("DM_NhomThi_LopHocBanHoc", "FK_NamHocID = '" + SqlValue(strNamHocID) + "' AND SUBSTRING(LopHocID,1,2) = '" + SqlValue(strKhoiID) + "' AND isLocked = 'False' AND FK_BanHocID = '" + SqlValue(strBanID) + "' AND " +  strFilter);
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Fixed condition: only rows whose ma is 1, 2, 3 or 9 are returned; no argument changes
        /// it.
        /// </summary>
        public DataTable LoadBan()
        {
            try
            {
                DataTable dT = new DataTable();
                dT = objSQL.Load_DT_to_DMselect("DM_BanHoc", "ma = '1' OR ma = '2' OR ma = '3' OR ma = '9'");
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Both branches pass the caller's text as the whole condition; the empty case passes ""
        /// explicitly, and what that means is up to Load_DT_to_DMselect.
        /// </summary>
        public DataTable LoadBan(string strFileter)
        {
            try
            {
                DataTable dT = new DataTable();
                if (strFileter == "")
                    dT = objSQL.Load_DT_to_DMselect("DM_BanHoc", "");
                else
                    dT = objSQL.Load_DT_to_DMselect("DM_BanHoc", strFileter);
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Has no try/catch, so a database error propagates to the caller. All rows of
        /// HS_LopHocMonChuyen are read; strLopCu and strLopMoi are each marked if any row's
        /// FK_LopHocID equals them exactly, and the four combinations decide the result below.
        /// </summary>
        public bool isMoveEnable(string strKhoi,string strLopCu, string strLopMoi)
        {
            bool isCu = false;
            bool isMoi = false;
            DataTable dt = new DataTable();
            // "(1=1)" is a condition that every row meets, so the whole table is loaded and
            // scanned in memory.
            dt = objSQL.LoadTable("HS_LopHocMonChuyen", "(1=1)");

            if (dt == null || dt.Rows.Count <= 0)
            {
                // With no rows at all, no class is marked, so any move is allowed without further
                // checks.
                return true;
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (strLopCu == dt.Rows[i]["FK_LopHocID"].ToString())
                        isCu = true;
                    if (strLopMoi == dt.Rows[i]["FK_LopHocID"].ToString())
                        isMoi = true;
                }
                // Moves with no marked class on either side, or from a marked class to an unmarked
                // one, are allowed without asking.
                if (!isCu && !isMoi)//neu o cu khong co mon chuyen||o moi ko phai mon chuyen
                    return true;
                else if (isCu && !isMoi)//lop cu la chuyen, sang lop thuong
                    return true;
                else if (isCu && isMoi)// Ca 2 lop cung la lop chuyen
                {
                    bool isSame = false;
                    //Kiem tra 2 lop co cung chuyen cua khong?
                    DataTable dtCu = new DataTable();
                    // Here LoadTable gets a full SELECT statement instead of a table name and
                    // condition; each result holds the distinct FK_MonHocID values of one class.
                    dtCu = objSQL.LoadTable("Select Distinct FK_MonHocID from HS_LopHocMonChuyen where FK_LopHocID='" + SqlValue(strLopCu) + "'");

                    DataTable dtMoi = new DataTable();
                    dtMoi = objSQL.LoadTable("Select Distinct FK_MonHocID from HS_LopHocMonChuyen where FK_LopHocID='" + SqlValue(strLopMoi) + "'");
                    // isSame turns true once any value appears in both lists, e.g. old {A, B} and
                    // new {B} match on B; break leaves only the inner loop, so the outer loop
                    // keeps running but isSame stays true.
                    for (int i = 0; i < dtCu.Rows.Count; i++)
                    {
                        for (int j = 0; j < dtMoi.Rows.Count; j++)
                            if (dtCu.Rows[i][0].ToString() == dtMoi.Rows[j][0].ToString())
                            {
                                isSame = true;
                                break;
                            }
                    }
                    if (isSame)// Cung lop chuyen <=> OK
                        return true;
                    else// Ko cung lop chuyen<=>Vez, kiem tra khoi
                    {
                        // With no shared FK_MonHocID, only strKhoi "10" gets a yes/no prompt whose
                        // answer is returned; any other value, including null, shows a message and
                        // refuses.
                        if (strKhoi=="10")
                        {
                            if (MessageBox.Show("Lớp chuyên không cùng môn chuyên, bạn đồng ý chuyển?",
                                "Cảnh báo", MessageBoxButtons.YesNo) == DialogResult.Yes)
                                return true;
                            else
                                return false;
                        }
                        else
                        {
                            MessageBox.Show("Không thể chuyển lớp chuyên khác môn chuyên");
                            return false;
                        }
                    }
                }
                else if (!isCu && isMoi)//lop cu ko phai chuyen, sang lop chuyen
                {
                    // Moving from an unmarked class into a marked one follows the same rule: a
                    // prompt for strKhoi "10", refusal for everything else.
                    if (strKhoi == "10")
                    {
                        if (MessageBox.Show("Chuyển từ lớp không chuyên vào lớp chuyên, bạn đồng ý chuyển?",
                            "Cảnh báo", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        MessageBox.Show("Không thể chuyển lớp chuyên khác môn chuyên");
                        return false;
                    }
                }
                else
                    return false;
            }
        }

        /*vietnamese: hien thi mot khoi thi du cac loc :nam hoc, khoi*/
        public DataTable Load_dtHS_Khoi(string strNamHocID, string strKhoiID, string strFilter)
        {
            // Reads DM_vwHS_NhomThi_PhanLop for one year and one two-character class prefix,
            // excluding rows with IsDelete or isLocked set to 'False' not met. The closing quote
            // runs straight into AND, e.g. FK_NamHocID = 'X'AND ..., which still parses because
            // the quote ends the literal.
            try
            {
                DataTable dT = new DataTable();
                if (strFilter == "")
                    dT = objSQL.Load_DT_to_DMselect("DM_vwHS_NhomThi_PhanLop", "FK_NamHocID = '" + SqlValue(strNamHocID) + "'" + "AND SUBSTRING(FK_LopHocID,1,2) = '" + SqlValue(strKhoiID) + "'" + "AND IsDelete='False'" + " AND isLocked = 'False'");
                else
                    dT = objSQL.Load_DT_to_DMselect("DM_vwHS_NhomThi_PhanLop", "FK_NamHocID = '" + SqlValue(strNamHocID) + "'" + "AND SUBSTRING(FK_LopHocID,1,2) = '" + SqlValue(strKhoiID) + "'" + "AND IsDelete='False'" + " AND isLocked = 'False' AND " + strFilter);
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /*vietnamese: hien thi mot khoi thi trong mot ban hoc du cac loc :ban hoc,nam hoc, khoi*/
        public DataTable Load_dtHS_KhoiBan(string strNamHocID, string strKhoiID, string strBanID, string strFilter)
        {
            // Like Load_dtHS_Khoi but read from DM_vwHS_NhomThi_HocSinhLopHoc and narrowed to one
            // FK_BanHocID as well.
            try
            {
                DataTable dT = new DataTable();
                if (strFilter == "")
                    dT = objSQL.Load_DT_to_DMselect("DM_vwHS_NhomThi_HocSinhLopHoc", "FK_BanHocID = '" + SqlValue(strBanID) + "'" + " AND FK_NamHocID = '" + SqlValue(strNamHocID) + "'" + " AND SUBSTRING(FK_LopHocID,1,2) = '" + SqlValue(strKhoiID) + "'" + "AND IsDelete='False'" + " AND isLocked = 'False'");
                else
                    dT = objSQL.Load_DT_to_DMselect("DM_vwHS_NhomThi_HocSinhLopHoc", "FK_BanHocID = '" + SqlValue(strBanID) + "'" + " AND FK_NamHocID = '" + SqlValue(strNamHocID) + "'" + " AND SUBSTRING(FK_LopHocID,1,2) = '" + SqlValue(strKhoiID) + "'" + "AND IsDelete='False'" + " AND isLocked = 'False' AND " + strFilter);
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /*vietnamese: hien thi mot lop ho hthi trong mot ban hoc du cac loc :ban hoc,nam hoc, khoi*/
        public DataTable Load_dtHS_LopBan(string strNamHocID, string strKhoiID, string strBanID, string strLopID, string strFilter)
        {
            // Adds an exact FK_LopHocID match to the Load_dtHS_KhoiBan condition; the prefix test
            // still applies, so a class id that does not start with strKhoiID, e.g. class 10A1
            // with khoi "11", returns no rows.
            try
            {
                DataTable dT = new DataTable();
                if (strFilter == "")
                    dT = objSQL.Load_DT_to_DMselect("DM_vwHS_NhomThi_HocSinhLopHoc", "FK_LopHocID='" + SqlValue(strLopID) + "'" + "AND FK_BanHocID = '" + SqlValue(strBanID) + "'" + " AND FK_NamHocID = '" + SqlValue(strNamHocID) + "'" + " AND SUBSTRING(FK_LopHocID,1,2) = '" + SqlValue(strKhoiID) + "'" + "AND IsDelete='False'" + " AND isLocked = 'False'");
                else
                    dT = objSQL.Load_DT_to_DMselect("DM_vwHS_NhomThi_HocSinhLopHoc", "FK_LopHocID='" + SqlValue(strLopID) + "'" + "AND FK_BanHocID = '" + SqlValue(strBanID) + "'" + " AND FK_NamHocID = '" + SqlValue(strNamHocID) + "'" + " AND SUBSTRING(FK_LopHocID,1,2) = '" + SqlValue(strKhoiID) + "'" + "AND IsDelete='False'" + " AND isLocked = 'False' AND " + strFilter);
                return dT;
            }
            catch
            {
                return null;
            }
        }

        /*vietnamese: hien thi cac hoc sinh trong mot lop trong mot nam hoc, ko can load den ban hoc,nam hoc, khoi*/
        public DataTable Load_dtHS_Lop(string strNamHocID, string strKhoiID, string strLopID, string strFilter)
        {
            // Same as Load_dtHS_Khoi with an exact FK_LopHocID match added; no FK_BanHocID
            // condition is used.
            try
            {
                DataTable dT = new DataTable();
                if (strFilter == "")
                    dT = objSQL.Load_DT_to_DMselect("DM_vwHS_NhomThi_PhanLop", "FK_LopHocID = '" + SqlValue(strLopID) + "'" + "AND FK_NamHocID = '" + SqlValue(strNamHocID) + "'" + "AND SUBSTRING(FK_LopHocID,1,2) = '" + SqlValue(strKhoiID) + "'" + "AND IsDelete='False'" + " AND isLocked = 'False'");
                else
                    dT = objSQL.Load_DT_to_DMselect("DM_vwHS_NhomThi_PhanLop", "FK_LopHocID = '" + SqlValue(strLopID) + "'" + "AND FK_NamHocID = '" + SqlValue(strNamHocID) + "'" + "AND SUBSTRING(FK_LopHocID,1,2) = '" + SqlValue(strKhoiID) + "'" + "AND IsDelete='False'" + " AND isLocked = 'False' AND " + strFilter);
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /*vietnamese: hien thi hs chuyen lop trong nam hoc nao do.*/
        public DataTable Load_dtHS_ChuyenLop(int CapTruong, string strNamHocID, string strFilter)
        {
            // CapTruong picks which two-character prefixes of LopCuID are kept, following the same
            // grouping as Load_dtKhoi: 1 keeps 01–05, 2 keeps 06–09, 3 keeps 10–12, 12 keeps 01–09
            // and 23 keeps 06–12. The filter applies to the old class id, not the new one.
            try
            {
                DataTable dT = new DataTable();
                if (CapTruong == 1)
                {
                    if (strFilter == "")
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='01'OR SUBSTRING(LopCuID,1,2)='02'OR SUBSTRING(LopCuID,1,2)='03'OR SUBSTRING(LopCuID,1,2)='04'OR SUBSTRING(LopCuID,1,2)='05')" + "AND isLocked = 'False' AND IsDelete='False' ");
                    else
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='01'OR SUBSTRING(LopCuID,1,2)='02'OR SUBSTRING(LopCuID,1,2)='03'OR SUBSTRING(LopCuID,1,2)='04'OR SUBSTRING(LopCuID,1,2)='05')" + "AND isLocked = 'False' AND IsDelete='False' AND " + strFilter);
                }
                else if (CapTruong == 2)
                {
                    if (strFilter == "")
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='06'OR SUBSTRING(LopCuID,1,2)='07'OR SUBSTRING(LopCuID,1,2)='08'OR SUBSTRING(LopCuID,1,2)='09')" + "AND isLocked = 'False' AND IsDelete='False' ");
                    else
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='06'OR SUBSTRING(LopCuID,1,2)='07'OR SUBSTRING(LopCuID,1,2)='08'OR SUBSTRING(LopCuID,1,2)='09')" + "AND isLocked = 'False' AND IsDelete='False' AND " + strFilter);
                }
                else if (CapTruong == 3)
                {
                    if (strFilter == "")
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='10'OR SUBSTRING(LopCuID,1,2)='11'OR SUBSTRING(LopCuID,1,2)='12')" + "AND isLocked = 'False' AND IsDelete='False' ");
                    else
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='10'OR SUBSTRING(LopCuID,1,2)='11'OR SUBSTRING(LopCuID,1,2)='12')" + "AND isLocked = 'False' AND IsDelete='False' AND " + strFilter);
                }
                else if (CapTruong == 12)
                {
                    if (strFilter == "")
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='01'OR SUBSTRING(LopCuID,1,2)='02'OR SUBSTRING(LopCuID,1,2)='03'OR SUBSTRING(LopCuID,1,2)='04'OR SUBSTRING(LopCuID,1,2)='05'OR SUBSTRING(LopCuID,1,2)='06'OR SUBSTRING(LopCuID,1,2)='07'OR SUBSTRING(LopCuID,1,2)='08'OR SUBSTRING(LopCuID,1,2)='09')" + "AND isLocked = 'False' AND IsDelete='False' ");
                    else
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='01'OR SUBSTRING(LopCuID,1,2)='02'OR SUBSTRING(LopCuID,1,2)='03'OR SUBSTRING(LopCuID,1,2)='04'OR SUBSTRING(LopCuID,1,2)='05'OR SUBSTRING(LopCuID,1,2)='06'OR SUBSTRING(LopCuID,1,2)='07'OR SUBSTRING(LopCuID,1,2)='08'OR SUBSTRING(LopCuID,1,2)='09')" + "AND isLocked = 'False' AND IsDelete='False' AND " + strFilter);
                }
                else if (CapTruong == 23)
                {
                    if (strFilter == "")
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='06'OR SUBSTRING(LopCuID,1,2)='07'OR SUBSTRING(LopCuID,1,2)='08'OR SUBSTRING(LopCuID,1,2)='09'OR SUBSTRING(LopCuID,1,2)='10'OR SUBSTRING(LopCuID,1,2)='11'OR SUBSTRING(LopCuID,1,2)='12')" + "AND isLocked = 'False' AND IsDelete='False' ");
                    else
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'AND (SUBSTRING(LopCuID,1,2)='06'OR SUBSTRING(LopCuID,1,2)='07'OR SUBSTRING(LopCuID,1,2)='08'OR SUBSTRING(LopCuID,1,2)='09'OR SUBSTRING(LopCuID,1,2)='10'OR SUBSTRING(LopCuID,1,2)='11'OR SUBSTRING(LopCuID,1,2)='12')" + "AND isLocked = 'False' AND IsDelete='False' AND " + strFilter);
                }
                else
                {
                    // Any other CapTruong, including 123, adds no prefix condition, so every row
                    // of the year that is not locked and not deleted is returned.
                    if (strFilter == "")
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'" + " AND isLocked = 'False' AND IsDelete='False'");
                    else
                        dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "'" + " AND isLocked = 'False' AND IsDelete='False' AND " + strFilter);
                }

                // dT is replaced by whichever branch ran; the empty table made at the start is
                // never returned as is.
                return dT;
            }
            catch
            {
                return null;
            }
        }
        /*vietnamese: Hiến thị hs chuyển lớp trong năm học nào đó trong 1 khối theo yêu cầu*/
        public DataTable Load_dtHS_ChuyenLopKhoi(string strKhoiID, string strNamHocID, string strFilter)
        {
            // Keeps one khoi by comparing the first two characters of LopCuID with strKhoiID, e.g.
            // "07" keeps rows whose old class id begins with 07; year, isLocked and IsDelete are
            // filtered as in Load_dtHS_ChuyenLop.
            try
            {
                DataTable dT = new DataTable();
                if (strFilter == "")
                    dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "' AND SUBSTRING(LopCuID,1,2) = '" + SqlValue(strKhoiID) + "' AND isLocked = 'False' AND IsDelete='False'");
                else
                    dT = objSQL.Load_DT_to_DMselect("DM_HS_ChuyenLop_LoadData", "NamHocID = '" + SqlValue(strNamHocID) + "' AND SUBSTRING(LopCuID,1,2) = '" + SqlValue(strKhoiID) + "' AND isLocked = 'False' AND IsDelete='False' AND " + strFilter);
                return dT;
            }
            catch
            {
                return null;
            }
        }

    }
}
