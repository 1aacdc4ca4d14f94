/*
 * Reads, pages, saves and deletes rows of the Study_Centre table through DataSource, one SQL call
 * per method. GetByQuery sends its page query and its count query as one batch and reads the two
 * result tables in that order. SaveStudyCenter chooses between insert and update from the ID entry
 * of the Hashtable it is given.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Data;
using System.Text;

namespace RegisterManager
{
    public class Study_Centre
    {

        /// <summary>
        /// 根据ID查询 返回 dataTable
        /// </summary>
        public DataTable GetStudyCenterById(string ID)
        {
            long studyCentreID;
            // A non-numeric ID returns null before any query runs; once parsed, only the digits of
            // a long reach the SQL text.
            if (!long.TryParse(ID, out studyCentreID)) return null;
            string sqlstmt = "select * from Study_Centre with(nolock) where ID = " + studyCentreID;

            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.Query(sqlstmt, ds);
            // Null is also returned when the query yields no table; otherwise the first table is
            // returned, which may have no rows.
            if (ds.Tables != null && ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
            return null;
        }


        /// <summary>
        /// 按条件查询 返回 dataTable
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            StringBuilder sbf = new StringBuilder();
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = "ID desc";
            }
            // {0} is the filter and {1} the ordering. row_number numbers the filtered rows in that
            // order, and the outer query keeps one page. condition is appended after "where 1 = 1
            // ", so it must begin with a connective such as "and".
            sbf.AppendFormat(@"select * from (select row_number() over(order by  {1}) rowIndex, A.ID,A.Title,A.MemberType,A.StartDate,A.ValidDays,A.IsDownload from Study_Centre A 
           {0}) list", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, orderby);
            // currentPage counts from zero. With pageSize 10, currentPage 2 gives rows 21 to 30,
            // and currentPage 0 gives rows 1 to 10.
            sbf.AppendFormat(" where list.rowIndex between {0} and  {1}", pageSize * currentPage + 1, pageSize * (currentPage + 1));
            // The count repeats the same filter without paging, so totalCount is the full number
            // of matches. It is the second result table, read below.
            sbf.AppendFormat(" ;select count(A.ID) from Study_Centre A  {0} ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition);

            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.Query(sbf.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 新增或修改
        /// </summary>
        public ReturnCode SaveStudyCenter(Hashtable ht)
        {
            object ID = ht["ID"];
            // A missing or empty ID means insert; any other value updates the row with that ID.
            bool isInsert = ID == null || string.IsNullOrEmpty(ID.ToString()) ? true : false;
            ParameterList parameters = new ParameterList();
            StringBuilder sqlStmt = new StringBuilder();
            StringBuilder tmpParamKeys = new StringBuilder();
            ReturnCode returncode;
            #region-------insert-----------
            if (isInsert)
            {
                sqlStmt.Append("insert into Study_Centre(");
                // The column list and the values list are built in the same pass over the keys, so
                // each column lines up with its parameter whatever order the Hashtable yields. The
                // ID key is left out of both.
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID")
                        continue;
                    sqlStmt.Append(key + ",");
                    tmpParamKeys.Append("@" + key + ",");
                    parameters.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // Removing the last character of each list drops its trailing comma. This needs at
                // least one key besides ID.
                sqlStmt.Remove(sqlStmt.Length - 1, 1).Append(") values(").Append(tmpParamKeys.Remove(tmpParamKeys.Length - 1, 1)).Append(")");

            }
            #endregion
            #region----------update--------------          
            else
            {
                sqlStmt.Append("update Study_Centre set ");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID")
                        continue;
                    sqlStmt.Append(key + "=@" + key + ",");
                    parameters.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }

                // This drops the trailing comma after the last assignment. ID is bound last, from
                // the value of ht["ID"].
                sqlStmt.Remove(sqlStmt.Length - 1, 1).Append(" where ID= @ID");
                parameters.addParameter("@ID", ID.ToString());
            }
            #endregion
            returncode = DataSource.Execute(sqlStmt.ToString(), parameters);
            return returncode;
        }

        /// <summary>
        /// 删除
        /// </summary> 
        public ReturnCode Del(string ID)
        {
            ParameterList parameters = new ParameterList();
            // ID is bound as a bigint parameter.
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            ReturnCode returncode = DataSource.Execute("delete from Study_Centre where ID = @ID", parameters);
            return returncode;

        }
    }

}
