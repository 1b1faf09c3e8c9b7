/*
 * Validates exam selections and exam score records against SQL Server views and tables, and loads
 * exam lookup lists. The Boolean checks build a parameterized SELECT, run it through LoadTable
 * with values bound by position as @p0, @p1 and so on, and return true when any row comes back.
 * Exceptions there become false, some after a message box. The student and grade loaders open
 * their own SqlConnection, return the first cell or null, and rethrow SqlException as Exception.
 * The lookup list loaders instead build a condition string, with values escaped by SqlLiteral, and
 * hand it to the DsqlBLL instance made in the constructor; an optional strFilter is appended after
 * AND as raw SQL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using DraleTo.BLL;

namespace DraleTo.CYRAFEN
{
    public class DataExam
    {
        /// <summary>
        /// Used by LoadTable and by the methods that open their own SqlConnection; the constructor
        /// also builds objSQL from the same string.
        /// </summary>
        protected string ConnectionString;
        /// <summary>
        /// Created once in the constructor; the lookup list loaders and the two-argument
        /// isHocSinhBoThi go through it.
        /// </summary>
        private DsqlBLL objSQL;

        public DataExam(string strConnect)
        {
            ConnectionString = strConnect;
            objSQL = new DsqlBLL(strConnect);
        }



        /// <summary>
        /// Checks run in a fixed order: year, term, subject, room. The first mismatch shows its own
        /// message and returns false, so later checks never run. Year and term are only compared
        /// with the selected IDs, while subject and room must exist in the database for that year,
        /// term and exam group. The dt argument is not read.
        /// </summary>
        public Boolean Check_InfoDataExam(DataTable dt, string strPhongThiID, string strMonHocID, string strNhomThiID, string strKyThiID, string strKyThiID_Select, string strNamHocID, string strNamHocID_Select)
        {
            try
            {
                // An empty ID fails even when both sides match, e.g. strNamHocID "" with
                // strNamHocID_Select "" still returns false.
                if (strNamHocID != strNamHocID_Select || strNamHocID == "")
                {
                    MessageBox.Show("Năm học không đúng !");
                    return false;
                }

                if (strKyThiID != strKyThiID_Select || strKyThiID == "")
                {
                    MessageBox.Show("Kỳ thi không đúng !");
                    return false;
                }

                // CheckMonThi runs before the empty-string test, so an empty subject still issues
                // a query; a false result or an empty ID both fail.
                if (!CheckMonThi(strNamHocID, strKyThiID, strNhomThiID, strMonHocID,"") || strMonHocID =="")
                {
                    MessageBox.Show("Môn thi không đúng !");
                    return false;
                }

                if (!CheckPhongThi(strNamHocID, strKyThiID, strNhomThiID, strPhongThiID,"") || strPhongThiID =="")
                {
                    MessageBox.Show("Phòng thi không đúng !");
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                // Shows the full exception text, stack trace included, and treats the error as a
                // failed check.
                MessageBox.Show(ex.ToString(), "Cảnh báo lỗi", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

        }







        #region Check Mon cap 2
        /// <summary>
        /// Returns true when the view has at least one active row matching subject, exam group,
        /// term and year; a non-empty strFilter is appended verbatim as an extra SQL condition.
        /// </summary>
        Boolean CheckMonThi(string strNamHocID, string strKyThiID, string strNhomThiID, string _MonHoc, string strFilter)
        {
            try
            {
                string strQuery = "Select * from HS_DiemThi_LoadMonHocNhomThi WHERE ";

                strQuery += "FK_MonHocID=@p0" +
                           " AND FK_NhomThiID=@p1" +
                           " AND FK_KyThiID=@p2" +
                           " AND FK_NamHocID=@p3" +
                           " AND isActived='True'";
                // The constant (1=1) leaves the clause ending in a complete condition, so a filter
                // can always follow an AND.
                if (strFilter == "") strQuery += " AND (1=1)";
                else
                {
                    strQuery += " AND (1=1)AND ";
                    strQuery += strFilter;
                }
                DataTable dtHocSinh = new DataTable();
                // Values bind in @p0 to @p3 order, so the subject comes first even though it is
                // this method's fourth parameter; reordering them changes what matches.
                dtHocSinh = LoadTable(strQuery, _MonHoc, strNhomThiID, strKyThiID, strNamHocID);
                if (dtHocSinh != null && dtHocSinh.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                // The error is reported here and turned into false, which Check_InfoDataExam then
                // also reports as a wrong subject.
                MessageBox.Show(ex.ToString(), "Cảnh báo lỗi", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

        }

        /// <summary>
        /// Same pattern as CheckMonThi against the room view, matched on PhongThiID.
        /// </summary>
        Boolean CheckPhongThi(string strNamHocID, string strKyThiID, string strNhomThiID, string PhongThi_ID, string strFilter)
        {
            try
            {
                string strQuery = "Select * ";


                strQuery += " from HS_DiemThi_LoadPhongThi WHERE PhongThiID=@p0" +
                    " AND FK_NhomThiID=@p1 " +
                            " AND FK_KyThiID=@p2" +
                            " AND FK_NamHocID=@p3" +
                            " AND isActived='True'";
                if (strFilter == "") strQuery += " AND (1=1)";
                else
                {
                    strQuery += " AND (1=1) AND ";
                    strQuery += strFilter;
                }

                DataTable dtHocSinh = new DataTable();
                // Room ID binds to @p0, then exam group, term and year.
                dtHocSinh = LoadTable(strQuery, PhongThi_ID, strNhomThiID, strKyThiID, strNamHocID);
                if (dtHocSinh != null && dtHocSinh.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Cảnh báo lỗi", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }


        #endregion



        #region Kiem tra diem thi

        /// <summary>
        /// Returns true only when the class has score rows for this term, subject and year and at
        /// least one row has isUp false. Example: isUp values True, True, False return true at the
        /// third row; all True shows the already-updated message and returns false.
        /// </summary>
        public Boolean isCheckDGV(string strNamHocID, string strKyThiID, string strMonThiID, string strLopHocID)
        {
            try
            {
                string strCheckDGV = "Select * ";

                strCheckDGV += " from HS_DataDiemThi WHERE FK_KyThiID =@p0" +
                             " AND FK_MonHocID=@p1" +
                             " AND FK_NamHocID=@p2" +
                             " AND FK_LopHocID = @p3";

                DataTable dtDGV = new DataTable();
                dtDGV = LoadTable(strCheckDGV, strKyThiID, strMonThiID, strNamHocID, strLopHocID);
                // No rows is reported before any isUp value is read.
                if (dtDGV == null || dtDGV.Rows.Count <= 0)
                {
                    MessageBox.Show("Không có dữ liệu điểm thi của lớp và môn bạn chọn trong kỳ thi... ",
                            "Thông báo");

                    return false;
                }
                if (dtDGV != null && dtDGV.Rows.Count > 0)
                {
                    for (int i = 0; i < dtDGV.Rows.Count; i++)
                    {
                        // isUp is read as text and parsed, so "True" and "False" work; a null
                        // column gives an empty string, Convert.ToBoolean throws, and the bare
                        // catch returns false with no message.
                        Boolean check = Convert.ToBoolean(dtDGV.Rows[i]["isUp"].ToString());
                        if (check == false)
                        {
                            return true;
                        }
                    }

                }
                MessageBox.Show("Điểm thi đã cập nhật");
                return false;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when this student (_ID) has at least one score row for the term, subject, year and
        /// class that is not marked isUp.
        /// </summary>
        public Boolean CheckUpDT(string strNamHocID, string strKyThiID, string strMonHocID, string strLopHocID, string _ID)
        {
            try
            {
                string strQuery = "Select * ";

                strQuery += " from HS_DataDiemThi WHERE FK_HocSinhID=@p0" + " AND FK_KyThiID =@p1" +
                             " AND FK_MonHocID=@p2" +
                             " AND FK_NamHocID=@p3" +
                             " AND FK_LopHocID = @p4" +
                             " AND isUp='False'";

                DataTable dtDGV = new DataTable();
                // The student ID binds to @p0, matching FK_HocSinhID at the start of the WHERE
                // clause.
                dtDGV = LoadTable(strQuery, _ID, strKyThiID, strMonHocID, strNamHocID, strLopHocID);

                if (dtDGV != null && dtDGV.Rows.Count > 0)
                    return true;
                return false;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same as the five-argument overload, but a non-empty strFilter is appended after AND as
        /// raw SQL.
        /// </summary>
        public Boolean CheckUpDT(string strNamHocID, string strKyThiID, string strMonHocID, string strLopHocID, string _ID, string strFilter)
        {
            try
            {
                string strQuery = "Select * ";

                strQuery += " from HS_DataDiemThi WHERE FK_HocSinhID=@p0" + " AND FK_KyThiID =@p1" +
                             " AND FK_MonHocID=@p2" +
                             " AND FK_NamHocID=@p3" +
                             " AND FK_LopHocID = @p4" +
                             " AND isUp='False'";

                if (strFilter == "") strQuery += " AND (1=1)";
                else
                {
                    strQuery += " AND (1=1) AND ";
                    strQuery += strFilter;
                }

                DataTable dtDGV = new DataTable();
                dtDGV = LoadTable(strQuery, _ID, strKyThiID, strMonHocID, strNamHocID, strLopHocID);

                if (dtDGV != null && dtDGV.Rows.Count > 0)
                    return true;
                return false;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the student ID for a candidate number in a given term and year: the first column
        /// of the first matching row, or null when nothing matches.
        /// </summary>
        public string LoadMaHStheoSBD(string SBD, string KyThi, string NamHoc)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    string cmd = "SELECT FK_HocSinhID FROM  dbo.HS_HocSinhSBD Where \tSoBaoDanh = @SBD and FK_KyThiID=@KyThi and FK_NamHocID=@NamHoc";
                    SqlCommand objSelectCommand = new SqlCommand(cmd, conn);
                    objSelectCommand.CommandType = CommandType.Text;
                    // Null arguments are sent as empty strings rather than leaving a parameter
                    // without a value.
                    objSelectCommand.Parameters.AddWithValue("@SBD", SBD ?? string.Empty);
                    objSelectCommand.Parameters.AddWithValue("@KyThi", KyThi ?? string.Empty);
                    objSelectCommand.Parameters.AddWithValue("@NamHoc", NamHoc ?? string.Empty);
                    DataTable objTable = new DataTable("LOADDATA");
                    SqlDataAdapter myDA = new SqlDataAdapter();
                    myDA.SelectCommand = objSelectCommand;
                    conn.Open();
                    myDA.Fill(objTable);
                    // With several matches, only the first row the server returns is used; no
                    // ORDER BY fixes which row that is.
                    if (objTable != null && objTable.Rows.Count > 0)
                        return objTable.Rows[0][0].ToString();
                    return null;
                }

            }
            catch (SqlException ex)
            {
                // Only the SqlException's message and its own inner exception are kept, so callers
                // see a plain Exception; other exception types pass through unwrapped.
                throw new Exception(ex.Message, ex.InnerException);
            }
        }


        /// <summary>
        /// Same lookup as the three-argument overload; a non-empty strFilter is appended after AND
        /// as raw SQL.
        /// </summary>
        public string LoadMaHStheoSBD(string SBD, string KyThi, string NamHoc, string strFilter)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    string cmd = "";
                    if (strFilter == "")
                        cmd = "SELECT FK_HocSinhID FROM  dbo.HS_HocSinhSBD Where SoBaoDanh = @SBD and FK_KyThiID=@KyThi and FK_NamHocID=@NamHoc";
                    else { cmd = "SELECT FK_HocSinhID FROM  dbo.HS_HocSinhSBD Where SoBaoDanh = @SBD and FK_KyThiID=@KyThi and FK_NamHocID=@NamHoc AND "; cmd += strFilter; }
                    

                    SqlCommand objSelectCommand = new SqlCommand(cmd, conn);
                    objSelectCommand.CommandType = CommandType.Text;
                    objSelectCommand.Parameters.AddWithValue("@SBD", SBD ?? string.Empty);
                    objSelectCommand.Parameters.AddWithValue("@KyThi", KyThi ?? string.Empty);
                    objSelectCommand.Parameters.AddWithValue("@NamHoc", NamHoc ?? string.Empty);
                    DataTable objTable = new DataTable("LOADDATA");
                    SqlDataAdapter myDA = new SqlDataAdapter();
                    myDA.SelectCommand = objSelectCommand;
                    conn.Open();
                    myDA.Fill(objTable);
                    if (objTable != null && objTable.Rows.Count > 0)
                        return objTable.Rows[0][0].ToString();
                    return null;
                }

            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// True when HS_HocSinhBoThi holds a row for this student, term, subject and year.
        /// </summary>
        public Boolean isHocSinhBoThi(string _ID, string strNamHocID, string strKyThiID, string strMonHocID, string strFilter)
        {
            try
            {
                string strQuery = "Select * ";

                strQuery += " from HS_HocSinhBoThi WHERE FK_HocSinhID=@p0" + " AND FK_KyThiID =@p1" +
                             " AND FK_MonHocID=@p2" +
                             " AND FK_NamHocID=@p3";
                // Here null and empty filters both mean no extra condition, and no (1=1)
                // placeholder is added.
                if (!string.IsNullOrEmpty(strFilter)) strQuery += " AND " + strFilter;

                DataTable dtDGV = new DataTable();
                // Binding order is student @p0, term @p1, subject @p2, year @p3, which differs
                // from this method's parameter order.
                dtDGV = LoadTable(strQuery, _ID, strKyThiID, strMonHocID, strNamHocID);

                if (dtDGV != null && dtDGV.Rows.Count > 0)
                    return true;
                return false;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Passes the caller's query and filter straight to objSQL.LoadTableSet and reports whether
        /// any row came back; any exception gives false.
        /// </summary>
        public Boolean isHocSinhBoThi(string strQuery, string strFilter)
        {
            try
            {
                DataTable dtDGV = new DataTable();
                dtDGV = objSQL.LoadTableSet(strQuery, strFilter);
                if (dtDGV != null && dtDGV.Rows.Count > 0)
                    return true;
                return false;

            }
            catch
            {
                return false;
            }
        }

        #endregion


        #region Load du lieu
        /// <summary>
        /// Runs the stored procedure with three VarChar parameters and returns the first cell of
        /// its first result row as text, or null when it returns no rows.
        /// </summary>
        public string LoadKhoiTheoNhomThiKyThi(string NhomThi, string KyThi, string NamHoc)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    SqlCommand objSelectCommand = new SqlCommand("exportExcel__LoadKhoiTheoKyThiNhomThi", conn);
                    objSelectCommand.CommandType = CommandType.StoredProcedure;
                    objSelectCommand.Parameters.Add("@NhomThi", SqlDbType.VarChar).Value = NhomThi;
                    objSelectCommand.Parameters.Add("@KyThi", SqlDbType.VarChar).Value = KyThi;
                    objSelectCommand.Parameters.Add("@NamHoc", SqlDbType.VarChar).Value = NamHoc;

                    DataTable objTable = new DataTable("LOADDATA");
                    SqlDataAdapter myDA = new SqlDataAdapter();
                    myDA.SelectCommand = objSelectCommand;
                    conn.Open();
                    myDA.Fill(objTable);
                    if (objTable != null && objTable.Rows.Count > 0)
                        return objTable.Rows[0][0].ToString();
                    return null;
                }

            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message, ex.InnerException);
            }
        }
        #endregion


        #region Load DM
        //Load Nhom thi
        public DataTable Load_dtNhomThi(string strNamHoc, string strKyThiID, string strFilter)
        {
            try
            {
                DataTable dt = new DataTable();
                // Values go into the condition string rather than parameters, each escaped by
                // SqlLiteral and wrapped in quotes. The missing space before AND does no harm
                // because the closing quote ends the literal. Only active rows are requested.
                if (strFilter == "")
                    dt = objSQL.Load_DT_to_DMselect("DM_LoadNhomThiDangKy", "FK_NamHocID='" + SqlLiteral(strNamHoc) + "'" + "AND FK_KyThiID='" + SqlLiteral(strKyThiID) + "'" + " AND isActived='True'");
                else
                    dt = objSQL.Load_DT_to_DMselect("DM_LoadNhomThiDangKy", "FK_NamHocID='" + SqlLiteral(strNamHoc) + "'" + "AND FK_KyThiID='" + SqlLiteral(strKyThiID) + "'" + " AND isActived='True' AND " + strFilter);
                return dt;
            }
            catch
            {
                // A failure yields null rather than an empty table, so callers must check for
                // null.
                return null;
            }
        }

        //Load ky thi
        public DataTable Load_dtKyThi(string strNamHoc, string strFilter)
        {
            try
            {
                DataTable dt = new DataTable();
                // Only the year and the active flag limit the term list; a non-empty strFilter is
                // added after AND.
                if (strFilter == "")
                    dt = objSQL.Load_DT_to_DMselect("DM_NgayToChucKyThi", "FK_NamHocID= '" + SqlLiteral(strNamHoc) + "' AND isActived = 'True'");
                else
                    dt = objSQL.Load_DT_to_DMselect("DM_NgayToChucKyThi", "FK_NamHocID='" + SqlLiteral(strNamHoc) + "' AND isActived = 'True' AND " + strFilter);
                return dt;
            }
            catch
            {
                return null;
            }
        }

        public DataTable Load_dtMonThi(string strNamHoc, string strKyThiID, string strNhomThiID, string strFilter)
        {
            try
            {
                DataTable dt = new DataTable();
                // Unlike the exam group and term loaders, this one adds no isActived condition.
                if (strFilter == "")
                    dt = objSQL.Load_DT_to_DMselect("DM_LoadMonThiNhomThi", "FK_NamHocID='" + SqlLiteral(strNamHoc) + "'" + "AND FK_KyThiID='" + SqlLiteral(strKyThiID) + "'" + "AND FK_NhomThiID = '" + SqlLiteral(strNhomThiID) + "'");
                else
                    dt = objSQL.Load_DT_to_DMselect("DM_LoadMonThiNhomThi", "FK_NamHocID='" + SqlLiteral(strNamHoc) + "'" + "AND FK_KyThiID='" + SqlLiteral(strKyThiID) + "'" + "AND FK_NhomThiID = '" + SqlLiteral(strNhomThiID) + "'" + " AND " + strFilter);
                return dt;
            }
            catch
            {
                return null;
            }
        }



        public DataTable Load_dtPhongThi(string strNamHoc, string strKyThiID, string strNhomThiID, string strFilter)
        {
            try
            {
                DataTable dt = new DataTable();
                // Same shape as Load_dtMonThi against the room view, again with no isActived
                // condition.
                if (strFilter == "")
                    dt = objSQL.Load_DT_to_DMselect("DM_LoadPhongThiNhomThi", "FK_NamHocID='" + SqlLiteral(strNamHoc) + "'" + "AND FK_KyThiID='" + SqlLiteral(strKyThiID) + "'" + " AND FK_NhomThiID = '" + SqlLiteral(strNhomThiID) + "'");
                else
                    dt = objSQL.Load_DT_to_DMselect("DM_LoadPhongThiNhomThi", "FK_NamHocID='" + SqlLiteral(strNamHoc) + "'" + "AND FK_KyThiID='" + SqlLiteral(strKyThiID) + "'" + " AND FK_NhomThiID = '" + SqlLiteral(strNhomThiID) + "'" + " AND " + strFilter);
                return dt;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        private DataTable LoadTable(string strQuery, params string[] parameterValues)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            using (SqlCommand cmd = new SqlCommand(strQuery, conn))
            {
                cmd.CommandType = CommandType.Text;
                for (int i = 0; i < parameterValues.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, parameterValues[i] ?? string.Empty);
                DataTable dt = new DataTable();
                using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    da.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// Doubles every single quote so the value fits inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null becomes an empty string.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
    }
}
