/*
 * Reads training-term report assignments for display. GetByQuery pages through term-report rows
 * joined to their report definitions. GetCateDefaultReport lists the reports linked to one
 * training category. Both methods run their SQL through COSystemLib.DataSource.Query into a
 * DataSet and return its first table.
 */
using System.Data;
using COSystemLib.Base;
using System.Text;
namespace RegisterManager.Training
{
    public class TermReport
    {
        #region 根据条件查询界面培训培训期的报表列表
        /// <summary>
        /// 根据条件分页查询培训期的报表列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            if (string.IsNullOrEmpty(orderby))
                orderby = "B.TrainingReportKind asc";
            StringBuilder builder = new StringBuilder();
            // condition goes right after "where 1 = 1 ", so it must start with a connector such as
            // "and" and may use aliases A (term report) and B (report definition). orderby is
            // placed as-is in the row_number window.
            builder.AppendFormat(@"select * from (
             select row_number() over(order by {1}) rowIndex, A.ID,A.PhoneFront,B.ID as ReportID,B.ReportName,B.FineReportURL, B.SqlText, B.TrainingReportKind from 
             Register_TrainingTermReport A inner join System_ReportDefinition B on A.ReportID = B.ID {0}) list ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, orderby);
            // currentPage is zero-based: with pageSize 20 and currentPage 2 the window is rowIndex
            // 41 to 60.
            builder.AppendFormat(" where list.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));

            // A second statement in the same batch returns the unpaged total, which lands in
            // ds.Tables[1] and becomes totalCount.
            builder.AppendFormat(@" select count(A.ID)  from Register_TrainingTermReport A inner join 
            System_ReportDefinition B on A.ReportID = B.ID {0} ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition);

            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(builder.ToString(), ds);

            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }
        #endregion

        #region 根据培训类别获取默认的报表列表
        /// <summary>
        /// 根据培训类别获取默认的报表列表
        /// </summary>
        /// <param name="cateId">培训类别ID</param>
        /// <returns>返回查询的DataTable</returns>
        public DataTable GetCateDefaultReport(string cateId)
        {
            string sql = @"select A.ReportID, B.ReportName, B.TrainingReportKind from Register_TrainingCategoryReport A 
            inner join System_ReportDefinition B on A.ReportID = B.ID where A.CategoryID = @CategoryID";
            ParameterList parameters = new ParameterList();
            // cateId arrives as a string but is bound to a BigInt parameter, so it must hold a
            // whole number.
            parameters.addParameter("@CategoryID", SqlDbType.BigInt, 8, cateId);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sql, parameters, ds);

            return ds.Tables[0];
        }
        #endregion
    }
}
