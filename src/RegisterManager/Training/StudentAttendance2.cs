/*
 * Manages attendance rows in Register_StudentAttendance2. Insert and Update turn a Hashtable into
 * SQL, where each key is a column name and each value is a literal, and an empty value is written
 * as Null. Deletes and sign-in status changes by id list first pass through SafeIdList, which
 * keeps only numeric entries. Listing, statistics and import go through stored procedures, and
 * Import takes the acting user from the current web session.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using System.Web;
namespace RegisterManager.Training
{
    public class StudentAttendance2
    {
        /// <summary>
        /// 新增考勤记录
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(System.Collections.Hashtable ht,out long id)
        {
            #region 数据整理
            // Column names and values are appended in the same pass over the table, so they stay
            // aligned position by position whatever order the Hashtable enumerates in.
            IDictionaryEnumerator _enumerator = ht.GetEnumerator();
            StringBuilder strBuild = new StringBuilder();
            StringBuilder strBuildColum = new StringBuilder();
            StringBuilder strBuildValue = new StringBuilder();
            while (_enumerator.MoveNext())
            {
                // The key is passed through CStrToSqlStr, all spaces are removed, and the result
                // is wrapped in brackets to form the column name.
                strBuildColum.Append("[" + PublicFuction.CStrToSqlStr(_enumerator.Key.ToString()).Replace(" ", "") + "],");//组装字段名
                // Only an exact empty string becomes Null here. Whitespace-only values are stored
                // as quoted text, unlike Update, which trims first.
                if (!_enumerator.Value.ToString().Equals(""))
                {
                    strBuildValue.Append("'" + PublicFuction.CStrToSqlStr(_enumerator.Value.ToString()) + "',");//组装字段值
                }
                else
                {
                    strBuildValue.Append("Null,");
                }
            }
            // The insert is built only when there is at least one key. With an empty Hashtable,
            // strBuild stays empty.
            if (strBuildColum.Length > 0)//如果有数据
            {
                strBuild.AppendLine("Insert into Register_StudentAttendance2 ");
                strBuild.AppendLine("(");
                strBuild.AppendLine(strBuildColum.ToString().Substring(0, strBuildColum.ToString().Length - 1));
                strBuild.AppendLine(")");
                strBuild.AppendLine("values");
                strBuild.AppendLine("(");
                strBuild.AppendLine(strBuildValue.ToString().Substring(0, strBuildValue.ToString().Length - 1));
                strBuild.AppendLine(")");
                strBuild.AppendLine("select SCOPE_IDENTITY()");//返回自动增加的ID
            }
            #endregion
            DataTable dt = new DataTable();
            ReturnCode _return = DataSource.Query(strBuild.ToString(),null,dt);
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return _return;

        }
        /// <summary>
        /// 更新考勤记录
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(System.Collections.Hashtable ht,long id)
        {
            #region  组装SQL语句
            StringBuilder strSQL = new StringBuilder();
            IDictionaryEnumerator _enumerator = ht.GetEnumerator();
            strSQL.AppendLine("Update Register_StudentAttendance2 Set");
            // index starts at 1 and is raised to 2 on the first pass. This way the first
            // assignment gets no leading comma and every later one does.
            int index = 1;
            while (_enumerator.MoveNext())
            {
                if (index > 1)
                {
                    strSQL.Append(",");
                }
                else
                {
                    index++;
                }
                // Unlike Insert, the key goes into the brackets as it is, without escaping or
                // removing spaces.
                strSQL.Append("[" + _enumerator.Key.ToString() + "]=");
                // Values that are empty after trimming become Null. Other values are quoted, with
                // any single quote doubled.
                if (!_enumerator.Value.ToString().Trim().Equals(""))
                {
                    strSQL.Append("'" + _enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSQL.Append("Null");
                }
            }
            string strWhere = string.Empty;

            // strSQL already holds the "Update ... Set" header at this point, so the where clause
            // is appended in every case.
            if (strSQL.Length > 0)//如果有数据
            {
                strSQL.AppendLine(" where ID=" + id);
            }
            #endregion
            //运行更新
            ReturnCode _return = DataSource.Execute(strSQL.ToString(), null);//运行更新列表语句
            return _return;
        }
        /// <summary>
        /// 删除考勤记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            // The id string is reduced to its numeric entries before being placed in the in list.
            // For example, "3, x,7" becomes "3,7".
            rc = DataSource.Execute("Delete from Register_StudentAttendance2 where id in(" + SafeIdList(ids) + ")", null);
            return rc;
        }
         /// <summary>
        /// 删除考勤记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete from Register_StudentAttendance2 where id =" + id, null);
            return rc;
        }
        /// <summary>
        /// 批量更新签到状态
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="signInStatus"></param>
        /// <returns></returns>
        public ReturnCode UpdateSignInStatus(string ids,int signInStatus)
        { 
            ReturnCode rc = new ReturnCode();
            // The integer status is written as a quoted literal, and the id list is reduced the
            // same way as in Delete.
            rc = DataSource.Execute("Update  Register_StudentAttendance2 set SignInStatus='"+signInStatus+"'  where id IN("+SafeIdList(ids)+")", null);
            return rc;
        }

        /// <summary>
        /// 只保留数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            // Splits the input on commas, trims each part and keeps only the parts that parse as
            // long, rewritten in canonical form. For example, " 12,abc, 05 ,," gives "12,5". Null
            // or all-invalid input yields an empty string.
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list);
        }
        #region 考勤用
        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_StudentAttendance2_GetByQuery", pList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询列表2 ,增加排队状态
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery2(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        { 
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            // Takes the same parameters as GetByQuery but calls
            // Register_StudentAttendance3_GetByQuery, and also expects two result sets.
            ReturnCode rc = DataSource.RunProc("Register_StudentAttendance3_GetByQuery", pList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 考勤统计
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable StudentAttendanceStat(string condition)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataTable dt = new DataTable();
            // The statistics come back as a single table, and the ReturnCode is not returned to
            // the caller.
            ReturnCode rc = DataSource.RunProc("Register_StudentAttendance2_Stat", pList, dt);
            return dt;
        }
        /// <summary>
        /// 根据ID 查看签到详细数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            // The id is a long, so its decimal text is concatenated straight into the filter.
            DataSource.Query("select * from Register_StudentAttendance2 a where a.Id=" + id, null, dt);
            return dt;
        }
        /// <summary>
        /// 导入考勤
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Import(long id)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList pList = new ParameterList();
            // The user id comes from HttpContext.Current.Session["UserID"]. Outside a request, or
            // without that session key, the dereference throws NullReferenceException before the
            // procedure runs.
            pList.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
            pList.addParameter("@ID", SqlDbType.BigInt, 0, id);          
            rc = DataSource.RunProc("Register_StudentAttendanceImport2", pList);
            // Clears the parameter list after the call, once the ReturnCode has been captured.
            pList.clareParameters();
            return rc;
        }
        #endregion
    }
}
