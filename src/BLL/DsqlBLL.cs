using System;
using System.Data;
using DraleTo.DAL;

namespace DraleTo.BLL
{

    #region public class DsqlBLL 
    /// <summary>
    /// Thin business layer over DsqlDAL. Every method passes its arguments unchanged and returns
    /// the DAL result, so query text, table names and filters are not checked here. The connection
    /// string is the only state this class holds.
    /// </summary>
    public class DsqlBLL
    {

        #region public DsqlBLL()
        /// <summary>
        /// Leaves ConnectionString null until it is assigned. Each data method passes whatever
        /// value the property holds at call time to DsqlDAL.
        /// </summary>
        public DsqlBLL()
        {

        }
        #endregion

        #region public DsqlBLL(strConnectionString)
        public DsqlBLL(string connectDB)
        {
            // Assigned through the property, which has the same effect as setting the field
            // directly.
            ConnectionString = connectDB;
        }
        #endregion

        #region Các thường thức
        /// <summary>
        /// Protected, so derived classes can set the field directly and bypass the property. The
        /// property reads and writes this same field without any checks.
        /// </summary>
        protected string strConnectionString;

        /// <summary>
        /// Lấy chuỗi kết nối 
        /// </summary>
        public string  ConnectionString
        {
            get { return strConnectionString ; }
            set { strConnectionString = value;}
        }
        #endregion 
        /// <summary>
        /// Trả ra số record của Bảng
        /// </summary>
        /// <param name="strQuerySelect"></param>
        /// <returns></returns>
        #region Sử dụng câu lệnh SQL;
        public int Load_CountDT(string strQuerySelect)
        {
            // The catch adds no handling. The same exception object goes on to the caller, without
            // wrapping or logging at this layer. Every method in this class does the same.
            try
            {
                // A new DsqlDAL is built on every call from the current ConnectionString. A change
                // to the property affects the next call, and no DAL instance is shared between
                // calls. Every other method follows the same pattern.
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.Load_CountDT(strQuerySelect);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="strFilterExp"></param>
        /// <returns>DataTable</returns>
        public DataTable LoadTable(string TableName, string strFilterExp)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.LoadTable(TableName, strFilterExp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="strQuerySelect"></param>
        /// <returns>DataTable</returns>
        public DataTable LoadTable(string strQuerySelect)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.LoadTable(strQuerySelect);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public DataTable LoadTableSet(string strQuery, string strFilterExp)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.LoadTableSet(strQuery,strFilterExp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        

        /// <summary>
        /// Gọi / Thực thi câu lệnh Query cụ thể ( Update, Insert, Delete )
        /// </summary>
        /// <param name="strQuerySelect"></param>
        public int SqlQuery(string strQuerySelect)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.SqlQuery(strQuerySelect);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        
        /// <summary>
        /// Gọi / Thực thi câu lệnh Query bảng cụ thể ( Update, Insert, Delete )- Trả về số lượng bản ghi chỉnh sửa
        /// </summary>
        /// <param name="strQuery"></param>
        /// <param name="strFilterExp"></param>
        public int SqlQueryTable(string strQuery, string strFilterExp)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.SqlQueryTable(strQuery, strFilterExp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gọi / Thực thi câu lệnh Query bảng cụ thể ( Update, Insert, Delete )- Trả về Chuỗi thông báo lỗi
        /// </summary>
        /// <param name="strQuery"></param>
        /// <param name="strFilterExp"></param>
        public string SqlQueryTableString(string strQuery, string strFilterExp)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.SqlQueryTableString(strQuery, strFilterExp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Hàm Trả ra DataTable từ Store Procedure và 1 View
        /// </summary>
        /// <param name="strStoreProc"></param>
        /// <param name="strNameView"></param>
        /// <param name="strFilterExp"></param>
        /// <returns></returns>
        public DataTable Load_DT_to_SP(string strStoreProc, string strNameView, string strFilterExp)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.Load_DT_to_SP(strStoreProc, strNameView, strFilterExp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Hàm Trả ra DataTable từ Store Procedure và 1 View
        /// </summary>
        /// <param name="strStoreProc"></param>
        /// <param name="strNameView"></param>
        /// <returns></returns>
        public DataTable Load_DT_to_SP(string strStoreProc, string strNameView)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.Load_DT_to_SP(strStoreProc, strNameView);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Hàm Trả ra DataTable từ Câu lệnh truy vấn có sẵn trong CSDL và 1 View
        /// </summary>
        /// <param name="strNameView"></param>
        /// <param name="strFilterExp"></param>
        /// <returns></returns>
        public DataTable Load_DT_to_DMselect(string strNameView, string strFilterExp)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.Load_DT_to_DMselect(strNameView, strFilterExp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Lấy giá trị của 1 bảng
        public string[] GetData(string BangHienTai, string BangLayDL, string khoaTrung_bHT, string khoaTrung_bLDL, string khoaTruyen_bHT, string GiaTriTruyen, string khoaCan_bLDL)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.GetData(BangHienTai, BangLayDL, khoaTrung_bHT, khoaTrung_bLDL, khoaTruyen_bHT, GiaTriTruyen, khoaCan_bLDL);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same lookup as the overload above, but it takes two khoaCan_bLDL values instead of one.
        /// Each overload forwards to the DsqlDAL.GetData overload with the matching parameter list.
        /// </summary>
        public string[] GetData(string BangHienTai, string BangLayDL, string khoaTrung_bHT, string khoaTrung_bLDL, string khoaTruyen_bHT, string GiaTriTruyen, string khoaCan_bLDL1, string khoaCan_bLDL2)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.GetData(BangHienTai, BangLayDL, khoaTrung_bHT, khoaTrung_bLDL, khoaTruyen_bHT, GiaTriTruyen, khoaCan_bLDL1, khoaCan_bLDL2);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Hàm Lưu thông tin của ngày
        /// <summary>
        /// This needs the connection string like every other method here, because the work is done
        /// in DsqlDAL rather than in this class.
        /// </summary>
        public string GetThuOfDay(DateTime Ngay)
        {
            try
            {
                DsqlDAL DSQL_DAL = new DsqlDAL(ConnectionString);
                return DSQL_DAL.GetThuOfDay(Ngay);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
    #endregion
}
