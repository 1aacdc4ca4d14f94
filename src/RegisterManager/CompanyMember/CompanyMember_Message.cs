/*
 * Reads, lists, saves and deletes notices in Register_CompanyMember_Message. GetByQuery builds one
 * batch with a row_number page query and a count query, and returns the page together with the
 * total. SaveMessage turns every Hashtable key except "ID" into a column, making an insert when
 * "ID" is empty and an update otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using RegisterManager.Base;
using COSystemLib.Base;
using System.Data;
using COSystemLib;
using ReportManagerLib;

namespace RegisterManager.CompanyMember
{
    public class CompanyMember_Message
    {
        /// <summary>
        /// 通过ID查询消息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataTable GetMessageById(string ID)
        {
            long messageID;
            // An unparsable ID becomes 0, so the query looks for ID 0 instead of throwing.
            long.TryParse(ID, out messageID);
            string strSql = "select * from Register_CompanyMember_Message where ID = " + messageID;
            DataSet ds = new DataSet();
            DataSource.Query(strSql, ds);
            // Null is returned only when no table came back; a query that matches nothing still
            // returns an empty table.
            if (ds.Tables != null && ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
            return null;
        }


        /// <summary>
        /// 多条件查询消息通用方法
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            StringBuilder strSql = new StringBuilder();
            if (string.IsNullOrEmpty(orderby))
            {
                // Without an ordering, newest PublishDate comes first. The same text is also
                // placed inside the row_number() clause.
                orderby = "PublishDate desc";
            }

            // The filter is added only when condition is not empty, and it must start with " and
            // ..." because it follows "where 1 = 1". The page query returns only a few listing
            // columns, plus rowIndex.
            strSql.AppendFormat("select * from (select row_number() over(order by  {1}) rowIndex, A.ID,A.Title,A.PowerType,A.PublishDate,A.StartDate from Register_CompanyMember_Message A \r\n           {0}) list",
                                 (string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition), orderby);
            // Pages count from zero: with pageSize 10, page 0 covers rows 1 to 10 and page 2
            // covers rows 21 to 30.
            strSql.AppendFormat(" where list.rowIndex between " + ((pageSize * currentPage) + 1) + " and  " + (pageSize * (currentPage + 1)));
         
            //总记录数SQL
            strSql.AppendFormat(@" ;select count(A.ID) from Register_CompanyMember_Message A  {0} ",
            (string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition));

            DataSet ds = new DataSet();
            ReturnCode result = DataSource.Query(strSql.ToString(), ds);
            // The count query's result is the second table. If it is missing, the method returns
            // null with a total of 0.
            if (ds.Tables.Count < 2) { totalCount = 0; return null; }
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 保存消息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode SaveMessage(Hashtable ht)
        {
            object ID = ht["ID"];
            // A missing or empty "ID" means insert; otherwise the value names the row to update.
            bool isInsert = ID == null || string.IsNullOrEmpty(ID.ToString());

            ParameterList parameterlist = new ParameterList();
            StringBuilder sb = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            if (isInsert)
            {
                //新增
                sb.Append("insert into Register_CompanyMember_Message(");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID")
                    {
                        continue;
                    }
                    // Each column is wrapped in brackets with "]" doubled and paired with @pN,
                    // where N is the parameter count before the value is added. Values are
                    // converted to strings and trimmed.
                    sb.Append("[" + key.ToString().Replace("]", "]]") + "],");
                    sb2.Append("@p" + parameterlist.ParametersCount + ",");
                    //赋值
                    parameterlist.addParameter("@p" + parameterlist.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // At least one key besides "ID" is needed, because trimming the trailing comma
                // from an empty value list throws.
                sb.Remove(sb.Length - 1, 1).Append(") values(").Append(sb2.Remove(sb2.Length - 1, 1)).Append(")");
            }
            else
            {
                //更新
                sb.Append("update Register_CompanyMember_Message set ");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString() == "ID")
                    {
                        continue;
                    }
                    sb.Append("[" + key.ToString().Replace("]", "]]") + "]=@p" + parameterlist.ParametersCount + ",");
                    //赋值
                    parameterlist.addParameter("@p" + parameterlist.ParametersCount, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                // @ID is added after all the column parameters and selects the row to update.
                sb.Remove(sb.Length - 1, 1).Append(" where ID= @ID");
                parameterlist.addParameter("@ID", ID.ToString());
            }
            ReturnCode result = DataSource.Execute(sb.ToString(), parameterlist);

            return result;
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode Del(string ID)
        {
            ParameterList parameterlist = new ParameterList();
            // The string ID is bound as a BigInt, so it must be numeric.
            parameterlist.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            ReturnCode result = DataSource.Execute("delete from Register_CompanyMember_Message where ID = @ID", parameterlist);
            return result;
        }

    }
}
