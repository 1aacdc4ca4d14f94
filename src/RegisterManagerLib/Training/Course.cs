/*
 * Provides database access for Register_Course rows: reading one course by ID, paging courses with
 * their training-type name, and deleting by an id list. Delete filters the id list through
 * SafeIdList, which keeps only numeric entries. Save builds either a parameterized insert or a
 * parameterized update from a Hashtable, depending on whether it has a non-empty "ID" entry. The
 * class holds no state, and each method issues its own query.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 课程
    /// </summary>
    public class Course
    {
        /// <summary>
        /// 根据ID获取课程信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetCourseByID(string ID)
        {
            string strSql = "select * from Register_Course A where A.ID=@ID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pList, dt);
            return dt;
        }

        /// <summary>
        /// 分页获取课程信息数据表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = "A.ID asc";
            }
            // The left join looks up ParamValueName for the course's TrainType within one
            // parameter type, so courses without a match are still listed. The condition must
            // start with "and" because it follows "where 1 = 1 ".
            sb.AppendFormat(@"select * from (select row_number() over(order by  {1}) rowIndex, A.*,B.ParamValueName 
            from Register_Course A left join System_ParamValue B on A.TrainType = B.ParamValueID and  B.paramTypeID = '10604534'
           {0}) list", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, orderby);
            // Zero-based paging. For example, pageSize 20 with currentPage 1 gives rowIndex 21 to
            // 40.
            sb.AppendFormat(" where list.rowIndex between {0} and  {1}", pageSize * currentPage + 1, pageSize * (currentPage + 1));
            // The count query has no join to System_ParamValue, so for both statements to run the
            // condition may only use columns of A.
            sb.AppendFormat(" ;select count(A.ID) from Register_Course A   {0} ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sb.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 删除课程信息
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public ReturnCode Del(string IDs)
        {
            ParameterList pList = new ParameterList();
            // Only the numeric entries of IDs reach the in list. For example, "4,a,9" deletes IDs
            // 4 and 9.
            ReturnCode rc = DataSource.Execute("delete from Register_Course where ID in (" + SafeIdList(IDs) + ")", null);
            return rc;
        }

        /// <summary>
        /// 只保留数字ID
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string SafeIdList(string ids)
        {
            // Keeps each comma-separated part that parses as long, trimmed and rewritten as
            // digits. Null input becomes an empty string.
            List<string> list = new List<string>();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                    list.Add(value.ToString());
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// 保存课程
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht)
        {
            object _ID = ht["ID"];
            // Save inserts when ht has no "ID" entry, or an ID that is null or empty, and updates
            // otherwise.
            bool isInsert = _ID == null || string.IsNullOrEmpty(_ID.ToString()) ? true : false;
            ParameterList pList = new ParameterList();
            StringBuilder sbStr = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            object key;

            if (isInsert)
            {
                sbStr.Append("insert into Register_Course(");
                // Every key except "ID" becomes a column name and a parameter named "@" plus that
                // key. Each parameter value is the entry converted by CNullToStr and trimmed.
                foreach (var item in ht.Keys)
                {
                    key = item;
                    if (key.ToString() == "ID")
                    {
                        continue;
                    }
                    sbStr.Append(key + ",");
                    sbValue.Append("@" + key + ",");
                    pList.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
               // Remove drops the trailing comma from both the column list and the value list
               // before they are joined into "insert ... values(...)".
               sbStr.Remove(sbStr.Length - 1, 1).Append(") values(").Append(sbValue.Remove(sbValue.Length - 1, 1)).Append(")");
                 sbStr.Append(";select SCOPE_IDENTITY();");
            }
            else
            {
                sbStr.Append("update Register_Course set ");
                foreach (var item in ht.Keys)
                {
                    key = item;
                    if (key.ToString() == "ID")
                    {
                        continue;
                    }
                    sbStr.Append(key + "=@" + key + ",");
                    pList.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sbStr.Remove(sbStr.Length - 1, 1).Append(" where ID= @ID");
                pList.addParameter("@ID", _ID.ToString());
            }
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sbStr.ToString(), pList, ds);
            return rc;
        }
    }
}
