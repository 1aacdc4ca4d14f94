/*
 * Reads paged rows of the company-member audit log through
 * Register_CompanyMember_StatusLog_GetByQuery, with the page in the first result table and the
 * total count in the second, and maps status-type codes to unit labels.
 */
using System.Data;
using COSystemLib.Base;
using COSystemLib;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 会员审核记录 
    /// </summary>
    public class CompanyMember_StatusLog
    {
        #region 业务函数
        /// <summary>
        /// 根据查询条件返回个人会员审核记录表value
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="currentPage">当前页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">返回记录总数</param>
        /// <returns>个人会员审核记录表value</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();

            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode Rc = DataSource.RunProc("Register_CompanyMember_StatusLog_GetByQuery", pl, ds);
            // totalCount comes from the first cell of the second table, so the procedure must
            // return both tables.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion

        /// <summary>
        /// 将会员状态转化为文字 
        /// </summary>
        public string GetStatusTypeName(string statusType)
        {
            // Only "1" to "5" have labels, and the order differs from GetMemberTypeName's numeric
            // codes: here "2" is the council unit and "5" the vice-president unit. Any other
            // string, null included, returns an empty string.
            switch (statusType)
            {
                case "1":
                    return "会员单位";
                case "2":
                    return "理事单位";
                case "3":
                    return "常务理事单位";
                case "4":
                    return "副秘书长单位";
                case "5":
                    return "副会长单位";
                default:
                    return "";
            }
        }
    }
}
