/*
 * Counts and lists students for report pages by appending SQL SELECT fragments over
 * HS_HoSoHocSinh, HS_PhanLop and HS_LopHoc and running the text on SQL Server. Every query is
 * narrowed to one FK_NamHocID value passed as @Nam. Where a method takes a Key, that string picks
 * fixed WHERE conditions: a grade range read from the first two characters of a class ID,
 * GioiTinh, or code columns. Two methods return the filled DataTable, or null when it is empty;
 * five return the first result cell as an int, else 0. Each method opens and disposes its own
 * connection, so no call order is needed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DraleTo.BLL;

namespace DraleTo.CYRAFEN
{
	/// <summary>
	/// Tạo kế hoạch báo cáo BCHsst,BCHsst_Xphuong
	/// </summary>
	public class StudentStatistics
	{
		/// <summary>
		/// Connection string that every query method hands to a new SqlConnection. Only the
		/// constructor assigns it in this class; being protected, a derived class can read it or
		/// replace it before a query runs.
		/// </summary>
		protected string ConnectionString;
		/// <summary>
		/// Helper built from the same connection string that the query methods pass to
		/// SqlConnection, so both point at the same database.
		/// </summary>
		private DsqlBLL objSQL;
		/// <summary>
		/// Stores the connection string before any query can run. This constructor does not check
		/// the string itself; a null or malformed value only matters once a method creates or opens
		/// its SqlConnection.
		/// </summary>
		public StudentStatistics(String strConnect)
		{
			ConnectionString = strConnect;
			// The helper is created here, so any exception from the DsqlBLL constructor leaves no
			// StudentStatistics instance.
			objSQL = new DsqlBLL(strConnect);
		}
		/// <summary>
		/// Load danh sách lớp học theo loại trường và năm học cho trang báo cáo
		/// </summary>
		/// <param name="Key">Loại trường</param>
		/// <param name="Nam">Năm học</param>
		/// <returns>DataTable</returns>
		public DataTable LoadLopHocTheoNam(string Key, string Nam)
		{
			// Returns the distinct class names and IDs for the @Nam year whose isLocked compares
			// equal to 'false', sorted by LopHocID, or null when nothing matches, so callers must
			// test for null rather than for an empty table. Only SqlException is caught and
			// rewrapped; any other exception passes out unchanged.
			try
			{
                // The query grows by appending fragments, and each appended fragment begins with a
                // space so it does not run into the previous one; any new fragment must keep that
                // rule. Key only selects among fixed fragments and never enters the text itself,
                // while Nam travels as a parameter.
                string strSQL = "";
				// DISTINCT applies to the pair of TenLopHoc and LopHocID, so two rows sharing an
				// ID but differing in name would both be returned.
				strSQL +="SELECT distinct TenLopHoc,LopHocID from HS_LopHoc WHERE";
				// isLocked is compared with the literal 'false', so classes holding any other
				// value in that column, including NULL, are left out of the list.
				strSQL +=" HS_LopHoc.FK_NamHocID=@Nam AND HS_LopHoc.isLocked='false'";
				// Key picks a grade range from the first two characters of LopHocID; T-SQL
				// substring is 1-based, so substring(id,1,2) yields characters one and two. The if
				// tests are independent, but the keys are distinct literals, so at most one
				// appends. An unrecognized or null Key adds nothing and every unlocked class of
				// the year is listed. Example: an ID beginning 07 passes under TatCa, THCS,
				// TieuHocTHCS and THCSTHPT, but not under TieuHoc or THPT.
				if(Key=="TatCa")
				{
					// TatCa accepts prefixes 01 through 12, so it differs from an unknown Key only
					// by excluding classes whose ID starts with anything else.
					strSQL +=" AND (substring(HS_LopHoc.LopHocID,1,2)='01' or substring(HS_LopHoc.LopHocID,1,2)='02' or substring(HS_LopHoc.LopHocID,1,2)='03' or substring(HS_LopHoc.LopHocID,1,2)='04' or substring(HS_LopHoc.LopHocID,1,2)='05' or substring(HS_LopHoc.LopHocID,1,2)='06' or substring(HS_LopHoc.LopHocID,1,2)='07' or substring(HS_LopHoc.LopHocID,1,2)='08' or substring(HS_LopHoc.LopHocID,1,2)='09' or substring(HS_LopHoc.LopHocID,1,2)='10' or substring(HS_LopHoc.LopHocID,1,2)='11' or substring(HS_LopHoc.LopHocID,1,2)='12')";					
				}
				if(Key=="TieuHoc")
				{
					// TieuHoc keeps prefixes 01 to 05, THCS below keeps 06 to 09 and THPT keeps 10
					// to 12; these three ranges do not overlap, and together they cover exactly
					// what TatCa accepts.
					strSQL +=" AND (substring(HS_LopHoc.LopHocID,1,2)='01' or substring(HS_LopHoc.LopHocID,1,2)='02' or substring(HS_LopHoc.LopHocID,1,2)='03' or substring(HS_LopHoc.LopHocID,1,2)='04' or substring(HS_LopHoc.LopHocID,1,2)='05')";					
				}
				if(Key=="THCS")
				{
					strSQL +=" AND (substring(HS_LopHoc.LopHocID,1,2)='06' or substring(HS_LopHoc.LopHocID,1,2)='07' or substring(HS_LopHoc.LopHocID,1,2)='08' or substring(HS_LopHoc.LopHocID,1,2)='09')";					
				}
				if(Key=="THPT")
				{
					strSQL +=" AND (substring(HS_LopHoc.LopHocID,1,2)='10' or substring(HS_LopHoc.LopHocID,1,2)='11' or substring(HS_LopHoc.LopHocID,1,2)='12')";					
				}
				if(Key=="TieuHocTHCS")
				{
					// TieuHocTHCS is the union of the TieuHoc and THCS ranges, 01 to 09; THCSTHPT
					// below joins THCS and THPT, 06 to 12.
					strSQL +=" AND (substring(HS_LopHoc.LopHocID,1,2)='01' or substring(HS_LopHoc.LopHocID,1,2)='02' or substring(HS_LopHoc.LopHocID,1,2)='03' or substring(HS_LopHoc.LopHocID,1,2)='04' or substring(HS_LopHoc.LopHocID,1,2)='05' or substring(HS_LopHoc.LopHocID,1,2)='06' or substring(HS_LopHoc.LopHocID,1,2)='07' or substring(HS_LopHoc.LopHocID,1,2)='08' or substring(HS_LopHoc.LopHocID,1,2)='09')";					
				}
				if(Key=="THCSTHPT")
				{
					strSQL +=" AND (substring(HS_LopHoc.LopHocID,1,2)='06' or substring(HS_LopHoc.LopHocID,1,2)='07' or substring(HS_LopHoc.LopHocID,1,2)='08' or substring(HS_LopHoc.LopHocID,1,2)='09' or substring(HS_LopHoc.LopHocID,1,2)='10' or substring(HS_LopHoc.LopHocID,1,2)='11' or substring(HS_LopHoc.LopHocID,1,2)='12')";					
				}

				// ORDER BY is appended after the Key filter because it must be the last clause.
				// The sort compares LopHocID as stored, so with text IDs a 09 prefix sorts before
				// 10 because characters are compared left to right.
				strSQL +=" ORDER BY LopHocID";
				// The using block closes the connection when the method returns or throws,
				// including on the early return of null.
				using(SqlConnection cnn=new SqlConnection(ConnectionString))
				{
					SqlCommand cmd=new SqlCommand(strSQL,cnn);
					cmd.CommandType=CommandType.Text;
					// AddWithValue infers the parameter type from the .NET string. A null Nam is
					// replaced with an empty string because a SqlParameter whose Value is null
					// counts as not supplied, and the command would then fail.
					cmd.Parameters.AddWithValue("@Nam", Nam ?? "");
					DataTable tbl=new DataTable("LOADDATA");
					SqlDataAdapter dad=new SqlDataAdapter();
					dad.SelectCommand=cmd;
					// Opening the connection before Fill means Fill leaves it open instead of
					// opening and closing it itself; the using block then closes it.
					cnn.Open();
					dad.Fill(tbl);
					// tbl was created above, so the test that decides the result is Rows.Count; an
					// empty result is reported as null, not as an empty table.
					if(tbl != null && tbl.Rows.Count >0)
						return tbl;
					return null;
				}
			}
			catch(SqlException ex)
			{
				// The new Exception copies the message and passes on the SqlException's own
				// InnerException, not the SqlException itself, so callers receive a plain
				// Exception and cannot catch SqlException or read its error number from this
				// method.
				throw new Exception(ex.Message,ex.InnerException);
			}
		}
		/// <summary>
		/// Load danh sách xã phường theo loại trường và năm học cho trang báo cáo
		/// </summary>
		/// <param name="Key">Loại trường</param>
		/// <param name="Nam">Năm học</param>
		/// <returns>DataTable</returns>
		public DataTable LoadXaPhuongTheoNam(string Key, string Nam)
		{
			// Returns distinct pairs of vwPhuong.ma and vwPhuong.ten, aliased ma and xaphuong, for
			// vwPhuong rows linked to at least one non-deleted student placed in a class of the
			// @Nam year within the Key's grade range. It returns null when there are none. No
			// ORDER BY is added, so row order is whatever SQL Server produces.
			try
			{
				string strSQL ="";
				// The four sources are listed with commas, so the WHERE conditions that follow are
				// the join conditions. Dropping one turns that pair of tables into a cross join.
				strSQL +="SELECT distinct vwPhuong.ma as ma,vwPhuong.ten as xaphuong from vwPhuong ,HS_HoSoHocSinh,HS_LopHoc,HS_PhanLop WHERE";
				// A vwPhuong row is reached only through a student's FK_MaXaID and an HS_PhanLop
				// placement, so students with no placement in the @Nam year add nothing. Records
				// whose IsDelete is not 'false' are skipped.
				strSQL +=" HS_HoSoHocSinh.FK_MaXaID=vwPhuong.ma AND HS_PhanLop.FK_HocSinhID = HS_HoSoHocSinh.HocSinhID AND HS_HoSoHocSinh.IsDelete='false' ";				
				strSQL +=" AND HS_PhanLop.FK_LopHocID=HS_LopHoc.LopHocID";
				// The year is matched on both HS_PhanLop and HS_LopHoc, so a placement joins only
				// the class row of its own year even if the same LopHocID exists in other years.
				strSQL +=" AND HS_PhanLop.FK_NamHocID=HS_LopHoc.FK_NamHocID";				
				strSQL +=" AND HS_PhanLop.FK_NamHocID=@Nam";
				// An unknown Key adds no grade filter. TatCa here tests HS_LopHoc.LopHocID, while
				// the other cases test HS_PhanLop.FK_LopHocID. The join of FK_LopHocID with LopHocID
				// above makes these the same value.
				switch(Key)
				{
					case "TatCa":
						strSQL +=" AND (substring(HS_LopHoc.LopHocID,1,2)='01' or substring(HS_LopHoc.LopHocID,1,2)='02' or substring(HS_LopHoc.LopHocID,1,2)='03' or substring(HS_LopHoc.LopHocID,1,2)='04' or substring(HS_LopHoc.LopHocID,1,2)='05' or substring(HS_LopHoc.LopHocID,1,2)='06' or substring(HS_LopHoc.LopHocID,1,2)='07' or substring(HS_LopHoc.LopHocID,1,2)='08' or substring(HS_LopHoc.LopHocID,1,2)='09' or substring(HS_LopHoc.LopHocID,1,2)='10' or substring(HS_LopHoc.LopHocID,1,2)='11' or substring(HS_LopHoc.LopHocID,1,2)='12')";						
						break;
					// The grade ranges match LoadLopHocTheoNam: TieuHoc 01 to 05, THCS 06 to 09,
					// THPT 10 to 12, with TieuHocTHCS and THCSTHPT as their unions.
					case "TieuHoc":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";						
						break;
					case "THCS":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";						
						break;
					case "THPT":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";						
						break;
					case "TieuHocTHCS":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";						
						break;
					case "THCSTHPT":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";						
						break;
				}
				using(SqlConnection cnn=new SqlConnection(ConnectionString))
				{
					SqlCommand cmd=new SqlCommand(strSQL,cnn);
					cmd.CommandType=CommandType.Text;
					// As in the class list, a null Nam is bound as an empty string so the
					// parameter counts as supplied.
					cmd.Parameters.AddWithValue("@Nam", Nam ?? "");
					DataTable tbl=new DataTable("LOADDATA");
					SqlDataAdapter dad=new SqlDataAdapter();
					dad.SelectCommand=cmd;
					cnn.Open();
					dad.Fill(tbl);
					// An empty result is again returned as null, so callers of both list methods
					// need the same null test.
					if(tbl != null && tbl.Rows.Count >0)
						return tbl;
					return null;			
				}
			}
			catch(SqlException ex)
			{
				throw new Exception(ex.Message,ex.InnerException);
			}
		}
		/// <summary>
		/// Load số lượng học sinh cho trang tạo kế hoạch báo cáo HSST
		/// </summary>
		/// <param name="Key">giá trị dùng đẻ xác định load số lượng học sinh loại gì</param>
		/// <param name="Nam">Năm học</param>
		/// <returns>int : số lượng học sinh</returns>
		public int LoadSoHocSinhTheoNam(string Key, string Nam)
		{
			// Counts distinct non-deleted students placed in the @Nam year and returns that
			// number. count(distinct FK_HocSinhID) counts a student placed in two classes of the
			// year once, not twice. Key names combine a grade range, an optional _Nu for
			// GioiTinh='1', and an optional _DT, _Doan or _Doi suffix. An unknown or null Key adds
			// no filter and counts all such students regardless of class prefix.
			try
			{
				string strSQL ="";
				// An aggregate with no GROUP BY returns exactly one row even when nothing matches,
				// holding 0, so the Rows.Count test below finds a row in this method.
				strSQL +="SELECT count(distinct HS_PhanLop.FK_HocSinhID)as SoLuong from HS_HoSoHocSinh,HS_PhanLop,HS_LopHoc WHERE";
				strSQL +=" HS_PhanLop.FK_HocSinhID = HS_HoSoHocSinh.HocSinhID AND HS_HoSoHocSinh.IsDelete='False'";								
				strSQL +=" AND HS_PhanLop.FK_LopHocID = HS_LopHoc.LopHocID";
                // As in the ward list, the year is matched on both tables, so a placement joins
                // only the class row of its own year.
                strSQL += " AND HS_PhanLop.FK_NamHocID = HS_LopHoc.FK_NamHocID";
                strSQL += " AND HS_PhanLop.FK_NamHocID=@Nam";
				switch(Key)
				{
					// TongSo restricts to prefixes 01 to 12, while TongSoNu and the TongSo_ and
					// TongSoNu_ variants further down add no grade range. TongSoNu can therefore
					// include students whose class ID starts outside 01 to 12, whom TongSo leaves
					// out.
					case "TongSo":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TongSoNu":
						// The _Nu keys compare GioiTinh with the literal '1'; rows with any other
						// value, including NULL, are not counted.
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						break;
					case "THPT":
						// THPT keeps prefixes 10 to 12, THCS below 06 to 09 and TieuHoc 01 to 05,
						// and each _Nu form adds the GioiTinh test to the same range.
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "THPT_Nu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "THCS":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCS_Nu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "TieuHoc":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "TieuHoc_Nu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "TieuHocTHCS":
						// TieuHocTHCS spans 01 to 09 and THCSTHPT spans 06 to 12, so a student in
						// a grade 06 to 09 class is counted by both.
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
                    case "TieuHocTHCS_Nu":
                        strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
					case "THCSTHPT":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
                    case "THCSTHPT_Nu":
                        strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    // The _DT filters use != on code columns. In SQL, a comparison with NULL is
                    // not true, so a student whose FK_DanTocID is NULL is left out of every _DT
                    // count. TongSo_DT and TongSoNu_DT also test FK_DanTocThuongDungID and add no
                    // grade range, while the grade-specific _DT keys below test FK_DanTocID only.
                    case "TongSo_DT":
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
                        break;
                    case "TongSoNu_DT":
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
                        break;
                    // Each grade-specific _DT key pairs the FK_DanTocID test with the same prefix
                    // set as its plain grade key, and the _Nu_DT forms add GioiTinh='1'.
                    case "THPT_DT":
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THPT_Nu_DT":
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THCS_DT":
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "THCS_Nu_DT":
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "TieuHoc_DT":
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
                        break;
                    case "TieuHoc_Nu_DT":
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
                        break;
                    case "TieuHocTHCS_DT":
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "TieuHocTHCS_Nu_DT":
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "THCSTHPT_DT":
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THCSTHPT_Nu_DT":
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    // The _Doan keys require DangVien = 'False' and FK_DangDoanDoiID = '2'; the
                    // _Doi keys further down use the same DangVien test with '1'. Each
                    // HS_HoSoHocSinh row holds one FK_DangDoanDoiID, so a student can match a
                    // _Doan key or a _Doi key, never both.
                    case "TongSo_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        break;
                    case "TongSoNu_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        break;
                    // Grade-specific _Doan keys add the usual prefix set after the membership
                    // test; the order of the AND terms does not affect which rows match.
                    case "THPT_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THPT_Nu_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THCS_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "THCS_Nu_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "TieuHoc_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
                        break;
                    case "TieuHoc_Nu_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
                        break;
                    case "TieuHocTHCS_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "TieuHocTHCS_Nu_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "THCSTHPT_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THCSTHPT_Nu_Doan":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    // The _Doi cases mirror the _Doan block key for key, with FK_DangDoanDoiID =
                    // '1' in place of '2'.
                    case "TongSo_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        break;
                    case "TongSoNu_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        break;
                    case "THPT_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THPT_Nu_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THCS_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "THCS_Nu_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "TieuHoc_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
                        break;
                    case "TieuHoc_Nu_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
                        break;
                    case "TieuHocTHCS_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "TieuHocTHCS_Nu_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
                        break;
                    case "THCSTHPT_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
                    case "THCSTHPT_Nu_Doi":
                        strSQL += " AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
                        strSQL += " AND HS_HoSoHocSinh.GioiTinh='1'";
                        strSQL += " AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
                        break;
				}
				// Parameters are added once the text is complete; whatever the Key, @Nam is the
				// only parameter this query uses.
				using(SqlConnection cnn=new SqlConnection(ConnectionString))
				{
					SqlCommand cmd=new SqlCommand(strSQL,cnn);
					cmd.CommandType=CommandType.Text;
					// A null Nam is bound as an empty string so the parameter counts as supplied.
					cmd.Parameters.AddWithValue("@Nam", Nam ?? "");
					DataTable tbl=new DataTable("LOADDATA");
					SqlDataAdapter dad=new SqlDataAdapter();
					dad.SelectCommand=cmd;
					cnn.Open();
					dad.Fill(tbl);
					int count = 0;
					if(tbl != null && tbl.Rows.Count >0)
						count = Convert.ToInt32(tbl.Rows[0][0].ToString());
					return count;
				}
			}
			catch(SqlException ex)
			{
				throw new Exception(ex.Message,ex.InnerException);
			}
		}
		/// <summary>
		/// Load danh sách số lượng học sinh cho khối lớp của kế hoạch báo cáo HSST
		/// </summary>
		/// <param name="Key">giá trị dùng đẻ xác định load số lượng học sinh loại gì</param>
		/// <param name="Khoi">khối lớp</param>
		/// <param name="Nam">Năm học</param>
		/// <returns>int : số lượng học sinh</returns>
		public int LoadSoHocSinhKhoiHoc(string Key, string Khoi, string Nam)
		{
			// Counts distinct non-deleted students of the @Nam year in classes whose ID begins
			// with the two characters in Khoi, with one Key filter on top. Khoi is compared as
			// text with substring(FK_LopHocID,1,2), so it must use the same two-character form,
			// for example 06 rather than 6. TongSo and any unrecognized or null Key add nothing
			// beyond the grade.
			try
			{
				string strSQL ="";
				strSQL +="SELECT count(distinct HS_PhanLop.FK_HocSinhID)as SoLuong from HS_HoSoHocSinh,HS_PhanLop,HS_LopHoc WHERE";
                strSQL += " HS_PhanLop.FK_HocSinhID = HS_HoSoHocSinh.HocSinhID AND HS_HoSoHocSinh.IsDelete='False'";
				strSQL +=" AND HS_PhanLop.FK_LopHocID = HS_LopHoc.LopHocID";
                strSQL += " AND HS_PhanLop.FK_NamHocID = HS_LopHoc.FK_NamHocID";
				strSQL +=" AND HS_PhanLop.FK_NamHocID=@Nam";
				// @Khoi sits in the fixed part of the WHERE clause, so every Key is limited to
				// that grade, and the Key cases below carry no grade ranges of their own.
				strSQL +=" AND substring(HS_PhanLop.FK_LopHocID,1,2)=@Khoi";
				switch(Key)
				{
					case "TongSo":
						break;
					case "TongSoNu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						break;
					// The _DT keys here test both FK_DanTocID and FK_DanTocThuongDungID; a NULL in
					// either column excludes the student, because != against NULL is not true.
					case "TongSo_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						break;
					case "TongSoNu_DT":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						break;
					// HoNgheo and ChatDocDaCam match the single FK_UuDaiID codes '02' and '03',
					// and their _DT forms add the same two code tests as TongSo_DT.
					// LoadSoHocSinhLopHoc names the '02' keys ConHoNgheo and ConHoNgheo_DT
					// instead, so passing HoNgheo there falls through and counts the whole class.
					case "HoNgheo":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuDaiID='02'";
						break;
					case "HoNgheo_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuDaiID='02'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						break;
					case "ChatDocDaCam":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuDaiID='03'";
						break;
					case "ChatDocDaCam_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuDaiID='03'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						break;
					// ConLietSy matches FK_UuTienID '01' and ConThuongBinh any of '02' to '05', so
					// a student is counted by at most one of the two.
					case "ConLietSy":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuTienID='01'";
						break;
					case "ConThuongBinh":
						strSQL +=" AND (HS_HoSoHocSinh.FK_UuTienID='02' or HS_HoSoHocSinh.FK_UuTienID='03' or HS_HoSoHocSinh.FK_UuTienID='04' or HS_HoSoHocSinh.FK_UuTienID='05')";
						break;
					// The single-code keys cover FK_KhuyetTatID '1' to '5', while KhuyetTat below
					// also accepts '6'. Its count can therefore exceed the sum of the five
					// separate counts. Example: four students coded 1, 1, 3 and 6 give KhiemThinh
					// 2, KKveVanDong 1 and KhuyetTat 4.
					case "KhiemThinh":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='1'";
						break;
					case "KhiemThi":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='2'";
						break;
					case "KKveVanDong":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='3'";
						break;
					case "KKveTriTue":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='4'";
						break;
					case "DaTat":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='5'";
						break;
					case "KhuyetTat":
						strSQL +=" AND (HS_HoSoHocSinh.FK_KhuyetTatID='1' or HS_HoSoHocSinh.FK_KhuyetTatID='2' or HS_HoSoHocSinh.FK_KhuyetTatID='3'or HS_HoSoHocSinh.FK_KhuyetTatID='4' or HS_HoSoHocSinh.FK_KhuyetTatID='5' or HS_HoSoHocSinh.FK_KhuyetTatID='6')";
						break;
				}
				using(SqlConnection cnn=new SqlConnection(ConnectionString))
				{
					SqlCommand cmd=new SqlCommand(strSQL,cnn);
					cmd.CommandType=CommandType.Text;
					cmd.Parameters.AddWithValue("@Nam", Nam ?? "");
					// Khoi is bound as a string, and a null becomes an empty string for the same
					// reason as Nam.
					cmd.Parameters.AddWithValue("@Khoi", Khoi ?? "");
					DataTable tbl=new DataTable("LOADDATA");
					SqlDataAdapter dad=new SqlDataAdapter();
					dad.SelectCommand=cmd;
					cnn.Open();
					dad.Fill(tbl);
					// With no GROUP BY, one row comes back, so count receives the COUNT value,
					// which is 0 when nothing matches.
					int count = 0;
					if(tbl != null && tbl.Rows.Count >0)
						count = Convert.ToInt32(tbl.Rows[0][0].ToString());
					return count;
				}
			}
			catch(SqlException ex)
			{
				throw new Exception(ex.Message,ex.InnerException);
			}
		}
		/// <summary>
		/// Load số lượng học sinh của lớp học kế hoạch báo cáo HSST
		/// </summary>
		/// <param name="Key">giá trị dùng đẻ xác định load số lượng học sinh loại gì</param>
		/// <param name="Lop">Lớp học</param>
		/// <param name="Nam">Năm học</param>
		/// <returns>int : số lượng học sinh</returns>
		public int LoadSoHocSinhLopHoc(string Key, string Lop, string Nam)
		{
			// Counts distinct non-deleted students of the @Nam year placed in the single class
			// @Lop, with one Key filter, and returns 0 when none match. The Key set largely
			// follows LoadSoHocSinhKhoiHoc, and TongSo or an unrecognized or null Key counts the
			// whole class.
			try
			{				
				string strSQL ="";
				strSQL +="SELECT count(distinct HS_PhanLop.FK_HocSinhID)as SoLuong from HS_HoSoHocSinh,HS_PhanLop,HS_LopHoc WHERE";
                strSQL += " HS_PhanLop.FK_HocSinhID = HS_HoSoHocSinh.HocSinhID AND HS_HoSoHocSinh.IsDelete='False'";
				strSQL +=" AND HS_PhanLop.FK_LopHocID = HS_LopHoc.LopHocID";
                strSQL += " AND HS_PhanLop.FK_NamHocID = HS_LopHoc.FK_NamHocID";
                strSQL += " AND HS_PhanLop.FK_NamHocID=@Nam";
				// @Lop is compared with the whole FK_LopHocID, not a prefix, so it must be an
				// exact class ID.
				strSQL +=" AND HS_PhanLop.FK_LopHocID =@Lop";
				switch(Key)
				{
					case "TongSo":
						break;
					case "TongSoNu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh = '1'";
						break;
					case "TongSo_DT":
						// Although no space separates '01' from AND, the closing quote ends the
						// literal, so SQL Server still reads AND as a keyword.
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01'AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						break;
					case "TongSoNu_DT":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh = '1'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01'AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						break;
					case "ConLietSy":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuTienID='01'";
						break;
					case "ConThuongBinh":
						strSQL +=" AND (HS_HoSoHocSinh.FK_UuTienID='02' or HS_HoSoHocSinh.FK_UuTienID='03' or HS_HoSoHocSinh.FK_UuTienID='04' or HS_HoSoHocSinh.FK_UuTienID='05')";
						break;
					case "ConHoNgheo":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuDaiID='02'";
						break;
                    case "ConHoNgheo_DT":
                        strSQL += " AND HS_HoSoHocSinh.FK_UuDaiID='02'";
                        strSQL += " AND HS_HoSoHocSinh.FK_DanTocID!='01'AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
                        break;
					case "ChatDocDaCam":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuDaiID='03'";
						break;
					case "ChatDocDaCam_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_UuDaiID='03'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01'AND HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						break;
					// KhuyetTat accepts codes '1' to '6', while the single keys below accept only
					// '1' to '5', as in the grade method.
					case "KhuyetTat":
						strSQL +=" AND (HS_HoSoHocSinh.FK_KhuyetTatID='1' or HS_HoSoHocSinh.FK_KhuyetTatID='2' or HS_HoSoHocSinh.FK_KhuyetTatID='3'or HS_HoSoHocSinh.FK_KhuyetTatID='4' or HS_HoSoHocSinh.FK_KhuyetTatID='5' or HS_HoSoHocSinh.FK_KhuyetTatID='6')";
						break;
					case "KhiemThinh":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='1'";
						break;
					case "KhiemThi":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='2'";
						break;
					case "KKveVanDong":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='3'";
						break;
					case "KKveTriTue":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='4'";
						break;
					case "DaTat":
						strSQL +=" AND HS_HoSoHocSinh.FK_KhuyetTatID='5'";
						break;
				}
				// Grouping by FK_LopHocID after fixing it to one class yields one row when
				// students match and no rows when none do, unlike an ungrouped COUNT. The
				// Rows.Count test below then turns the empty case into 0.
				strSQL +=" GROUP BY HS_PhanLop.FK_LopHocID";
				using(SqlConnection cnn=new SqlConnection(ConnectionString))
				{
					SqlCommand cmd=new SqlCommand(strSQL,cnn);
					cmd.CommandType=CommandType.Text;
					cmd.Parameters.AddWithValue("@Nam", Nam ?? "");
					// A null Lop becomes an empty string, as with Nam.
					cmd.Parameters.AddWithValue("@Lop", Lop ?? "");
					DataTable tbl=new DataTable("LOADDATA");
					SqlDataAdapter dad=new SqlDataAdapter();
					dad.SelectCommand=cmd;
					cnn.Open();
					dad.Fill(tbl);
					int count = 0;
					if(tbl != null && tbl.Rows.Count >0)
						count = Convert.ToInt32(tbl.Rows[0][0].ToString());
					// count was set to 0 before the check, so the empty grouped result returns 0
					// without calling Convert.ToInt32.
					return count;
				}
			}
			catch(SqlException ex)
			{
				throw new Exception(ex.Message,ex.InnerException);
			}
		}
		/// <summary>
		/// Load số lượng học sinh của xã phường theo khối lớp
		/// </summary>
		/// <param name="XaPhuong">xã/phường báo cáo</param>
		/// <param name="Khoi">khối lớp</param>
		/// <param name="Nam">Năm học</param>
		/// <returns>int : số lượng học sinh</returns>
		public int LoadSoHocSinhTheoXaPhuong_Khoi(string XaPhuong,string Khoi,string Nam)
		{
			// Counts distinct non-deleted students of the @Nam year whose own FK_MaXaID equals
			// XaPhuong and whose class ID starts with Khoi. There is no Key, so these are the only
			// filters. Khoi needs the two-character prefix form, as in LoadSoHocSinhKhoiHoc.
			try
			{
				string strSQL="";
				strSQL +="SELECT count(distinct HS_PhanLop.FK_HocSinhID) as SoLuong from HS_HoSoHocSinh ,HS_PhanLop,HS_LopHoc WHERE";
                strSQL += " HS_PhanLop.FK_HocSinhID = HS_HoSoHocSinh.HocSinhID AND HS_HoSoHocSinh.IsDelete='False'";
                strSQL += " AND HS_PhanLop.FK_LopHocID = HS_LopHoc.LopHocID";
                strSQL += " AND HS_PhanLop.FK_NamHocID = HS_LopHoc.FK_NamHocID";
                strSQL += " AND HS_PhanLop.FK_NamHocID=@Nam";
                strSQL += " AND substring(HS_PhanLop.FK_LopHocID,1,2)=@Khoi";
				// FK_MaXaID is read from the student record, not from the class, so a student is
				// counted under their own value whichever class they attend.
				strSQL +=" AND HS_HoSoHocSinh.FK_MaXaID=@XaPhuong";
				// With FK_MaXaID fixed to one value, GROUP BY gives at most one row; no match
				// gives no rows, and the method returns the initial 0.
				strSQL +=" GROUP BY HS_HoSoHocSinh.FK_MaXaID";
				using (SqlConnection cnn=new SqlConnection(ConnectionString))
				{					
					int count =0;
					SqlCommand cmd = new SqlCommand( strSQL, cnn );
					cmd.CommandType = CommandType.Text;					
					cmd.Parameters.AddWithValue("@Nam", Nam ?? "");
					cmd.Parameters.AddWithValue("@Khoi", Khoi ?? "");
					// Three parameters are bound by name; SqlClient matches them by name, so the
					// order of the AddWithValue calls does not matter.
					cmd.Parameters.AddWithValue("@XaPhuong", XaPhuong ?? "");
					DataTable tbl = new DataTable( "LOADDATA" );
					SqlDataAdapter dad = new SqlDataAdapter();
					dad.SelectCommand = cmd;
					cnn.Open();
					dad.Fill(tbl);
					if(tbl!=null && tbl.Rows.Count>0)
						count = Convert.ToInt32(tbl.Rows[0][0].ToString());
					return count;
				}
			}
			catch(SqlException ex)
			{
				throw new Exception(ex.Message,ex.InnerException);
			}
		}

		/// <summary>
		/// Load số lượng học sinh của từng xã phường
		/// </summary>
		/// <param name="Key">giá trị dùng đẻ xác định load số lượng học sinh loại gì</param>
		/// <param name="XaPhuong">xã/phường báo cáo</param>
		/// <param name="Nam">Năm học</param>
		/// <returns>int : số lượng học sinh</returns>
		public int LoadSoHocSinhTheoXaPhuong(string Key,string XaPhuong,string Nam)
		{
			// Counts distinct non-deleted students of the @Nam year whose FK_MaXaID equals
			// XaPhuong, with one Key filter, and returns 0 when none match. The keys cover grade,
			// _Nu, _DT, _Doan and _Doi combinations plus age keys such as 7Tuoi or 11_14Tuoi. An
			// unknown or null Key adds nothing, so every such student with that FK_MaXaID is
			// counted.
			try
			{
				string strSQL="";
				strSQL +="SELECT count(distinct HS_PhanLop.FK_HocSinhID) as SoLuong from HS_HoSoHocSinh ,HS_PhanLop,HS_LopHoc WHERE";
                strSQL += " HS_PhanLop.FK_HocSinhID = HS_HoSoHocSinh.HocSinhID AND HS_HoSoHocSinh.IsDelete='False'";
                strSQL += " AND HS_PhanLop.FK_LopHocID = HS_LopHoc.LopHocID";
                strSQL += " AND HS_PhanLop.FK_NamHocID = HS_LopHoc.FK_NamHocID";
                strSQL += " AND HS_PhanLop.FK_NamHocID=@Nam";
				strSQL +=" AND HS_HoSoHocSinh.FK_MaXaID=@XaPhuong";
				switch(Key)
				{
					case "TongSo":
						// TongSo limits the count to prefixes 01 to 12, while TongSoNu adds only
						// the GioiTinh test and no grade range.
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TongSoNu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						break;
					case "TieuHoc":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "THCS":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THPT":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHocTHCS":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCSTHPT":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					// Unlike LoadSoHocSinhTheoNam, TongSo_DT and TongSoNu_DT here also restrict to
					// prefixes 01 to 12. Every _DT key in this method tests both FK_DanTocID and
					// FK_DanTocThuongDungID, and a NULL in either excludes the student.
					case "TongSo_DT":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						break;
					case "TongSoNu_DT":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						break;
					case "TieuHoc_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "THCS_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THPT_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHocTHCS_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCSTHPT_DT":
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					// The _Nu and _Nu_DT keys pair GioiTinh='1' with the same prefix sets as the
					// plain grade keys, so each is a subset of its plain counterpart for the same
					// inputs.
					case "TieuHoc_Nu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "THCS_Nu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THPT_Nu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHocTHCS_Nu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCSTHPT_Nu":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHoc_Nu_DT":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "THCS_Nu_DT":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THPT_Nu_DT":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHocTHCS_Nu_DT":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCSTHPT_Nu_DT":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.FK_DanTocID!='01' and HS_HoSoHocSinh.FK_DanTocThuongDungID!='0101'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					// TongSo_Doan and TongSoNu_Doan carry no grade range; the grade-specific _Doan
					// keys add the usual prefix sets after the membership test.
					case "TongSo_Doan":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						break;
					case "TongSoNu_Doan":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						break;
					case "TieuHoc_Doan":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "THCS_Doan":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THPT_Doan":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHocTHCS_Doan":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCSTHPT_Doan":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHoc_Nu_Doan":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "THCS_Nu_Doan":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THPT_Nu_Doan":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHocTHCS_Nu_Doan":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCSTHPT_Nu_Doan":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '2'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					// The _Doi keys use FK_DangDoanDoiID '1' with DangVien 'False', mirroring the
					// _Doan block above.
					case "TongSo_Doi":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						// These two conditions repeat ones already added before the switch. @Nam
						// and @XaPhuong are bound once below and reused by every reference.
						strSQL +=" AND HS_PhanLop.FK_NamHocID=@Nam";
						strSQL +=" AND HS_HoSoHocSinh.FK_MaXaID=@XaPhuong";
						break;
					case "TongSoNu_Doi":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						break;
					case "TieuHoc_Doi":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "THCS_Doi":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THPT_Doi":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHocTHCS_Doi":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCSTHPT_Doi":
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHoc_Nu_Doi":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05')";
						break;
					case "THCS_Nu_Doi":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THPT_Nu_Doi":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					case "TieuHocTHCS_Nu_Doi":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09')";
						break;
					case "THCSTHPT_Nu_Doi":
						strSQL +=" AND HS_HoSoHocSinh.GioiTinh='1'";
						strSQL +=" AND HS_HoSoHocSinh.DangVien = 'False' and HS_HoSoHocSinh.FK_DangDoanDoiID = '1'";
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						break;
					// Age keys keep the full 01 to 12 prefix set and compute age as of the moment
					// the query runs, not as of the @Nam year. Each date becomes a day count with
					// no fraction at the default decimal scale of 0. The difference is divided by
					// 365 and truncated by convert(int). Example: 2554 days gives 6.997, which
					// becomes 6, so 7Tuoi counts the student from 2555 days on.
					case "6Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						// A NULL NgaySinh makes the computed age NULL, so that student matches no
						// age key. Because 365 ignores leap days, older ages are reached early: 16
						// needs 5840 days, about four days before the 16th birthday.
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=6";
						break;
					case "7Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=7";
						break;
					case "8Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=8";
						break;
					case "9Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=9";
						break;
					case "10Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=10";
						break;
					// Range keys use inclusive bounds on the same truncated value. A student has
					// one age at a time, so 6_10Tuoi equals the sum of 6Tuoi through 10Tuoi when
					// all are run at the same moment.
					case "6_10Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)>=6 and convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)<=10";
						break;
					case "11Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=11";
						break;
					case "12Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=12";
						break;
					case "13Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=13";
						break;
					case "14Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=14";
						break;
					// 11_14Tuoi and 15_20Tuoi below work the same way over ages 11 to 14 and 15 to
					// 20.
					case "11_14Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)>=11 and convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)<=14";
						break;
					case "15Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=15";
						break;
					case "16Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=16";
						break;
					case "17Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=17";
						break;
					case "18Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=18";
						break;
					case "19Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=19";
						break;
					case "20Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)=20";
						break;
					case "15_20Tuoi":
						strSQL +=" AND (substring(HS_PhanLop.FK_LopHocID,1,2)='01' or substring(HS_PhanLop.FK_LopHocID,1,2)='02' or substring(HS_PhanLop.FK_LopHocID,1,2)='03' or substring(HS_PhanLop.FK_LopHocID,1,2)='04' or substring(HS_PhanLop.FK_LopHocID,1,2)='05' or substring(HS_PhanLop.FK_LopHocID,1,2)='06' or substring(HS_PhanLop.FK_LopHocID,1,2)='07' or substring(HS_PhanLop.FK_LopHocID,1,2)='08' or substring(HS_PhanLop.FK_LopHocID,1,2)='09' or substring(HS_PhanLop.FK_LopHocID,1,2)='10' or substring(HS_PhanLop.FK_LopHocID,1,2)='11' or substring(HS_PhanLop.FK_LopHocID,1,2)='12')";
						strSQL +=" AND convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)>=15 and convert(int,(convert(decimal,getdate())-convert(decimal,HS_HoSoHocSinh.NgaySinh))/365)<=20";
						break;
				}
				// GROUP BY is appended after the switch so it follows every WHERE condition. With
				// FK_MaXaID fixed by @XaPhuong, the result has one row, or none when nothing
				// matches, in which case count stays 0.
				strSQL +=" GROUP BY HS_HoSoHocSinh.FK_MaXaID";
				using (SqlConnection cnn=new SqlConnection(ConnectionString))
				{					
					int count =0;
					SqlCommand cmd = new SqlCommand( strSQL, cnn );
					cmd.CommandType = CommandType.Text;					
					cmd.Parameters.AddWithValue("@Nam", Nam ?? "");
					cmd.Parameters.AddWithValue("@XaPhuong", XaPhuong ?? "");
					DataTable tbl = new DataTable( "LOADDATA" );
					SqlDataAdapter dad = new SqlDataAdapter();
					dad.SelectCommand = cmd;
					cnn.Open();
					dad.Fill(tbl);
					if(tbl!=null && tbl.Rows.Count>0)
						count = Convert.ToInt32(tbl.Rows[0][0].ToString());
					return count;
				}
			}
			catch(SqlException ex)
			{
				// Rewrapping matches the other methods: the caller gets a plain Exception with the
				// SqlException's message, while exceptions of other types pass out unchanged.
				throw new Exception(ex.Message,ex.InnerException);
			}
		}
	}
}
