/*
 * Builds SQL text for Register_Feedback and runs it through COSystemLib.DataSource: insert and
 * update from a Hashtable of column names to values, delete by one id or an id list, paged
 * listing, counting and a single-row read. The full paged read joins member, reply user and
 * company member so that display names come back with each row, and returns the page and a total
 * count from one batch. Deletes run directly, with no reference check.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    public class Feedback
    {

        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="ht">字段和值的键值对象</param>
        /// <param name="id">返回主键</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Columns and values are built in the same pass, so each value stays aligned with its
            // column whatever order the Hashtable yields. Values must be non-null, since ToString
            // is called on each.
            IDictionaryEnumerator en = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = new StringBuilder();
            StringBuilder strSql2 = new StringBuilder();

            while (en.MoveNext())
            {
                strSql1.Append("[" + PublicFuction.CStrToSqlStr(en.Key.ToString()).Replace(" ", "") + "],");
                // Only an exactly empty string becomes Null; whitespace is kept as a quoted value,
                // unlike Update, which trims first.
                if (!en.Value.ToString().Equals(""))
                {
                    strSql2.Append("'" + PublicFuction.CStrToSqlStr(en.Value.ToString()) + "',");
                }
                else
                {
                    strSql2.Append("Null,");
                }

            }
            if (strSql1.Length > 0)
            {
                strSql.AppendLine("Insert into Register_Feedback ");
                strSql.AppendLine("(");
                // Substring removes the trailing comma left by the loop, e.g.
                // "[MemberID],[Content]," becomes "[MemberID],[Content]".
                strSql.AppendLine(strSql1.ToString().Substring(0, strSql1.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strSql2.ToString().Substring(0, strSql2.ToString().Length - 1));
                strSql.AppendLine(")");

                // SCOPE_IDENTITY in the same batch returns the key of the row just inserted, which
                // Query places in row 0, column 0 of dt.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();

           ReturnCode returnCode= DataSource.Query(strSql.ToString(),null,dt);


           // When no row comes back, id is 0.
           id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return returnCode;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht">字段和值的键值对象</param>
        /// <param name="id">主键</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator en = ht.GetEnumerator();

            strSql.AppendLine("Update Register_Feedback Set");
            // i is 1 only on the first pass, so the first pair gets no comma and i becomes 2; each
            // later pair is preceded by a comma.
            int i = 1;
            while (en.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                { i++; }
                strSql.Append("[" + en.Key.ToString() + "]=");
                // Values that are empty after trimming become Null; other values have single
                // quotes doubled before being quoted.
                if (!en.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + en.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }

            ReturnCode returnCode = DataSource.Execute(strSql.ToString(),null);
            return returnCode;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids">ids用逗号隔开</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();

            if (ids != null)
            {
                // Drops any part that does not parse as long after trimming, e.g. "7,abc, 9"
                // becomes "7, 9".
                ids = string.Join(",", ids.Split(',').Where(s => { long n; return long.TryParse(s.Trim(), out n); }));
            }
            returnCode = DataSource.Execute("Delete from Register_Feedback where id in(" + ids + ")",null);
            
            return returnCode;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode returnCode = new ReturnCode();

            returnCode = DataSource.Execute("Delete from Register_Feedback where id =" + id,null);

            return returnCode;
        }


        /// <summary>
        /// 根据查询条件获取dt 
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">要查询的条件</param>
        /// <param name="orderby">要排序的条件</param>
        /// <param name="totalCount">输出总数</param>
        /// <returns>dt</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // A null or empty orderby falls back to newest ID first.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            // orderby and condition are inserted as SQL text. condition follows "where 1=1 ", so
            // it must begin with an operator such as "and".
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            // CompanyName falls back to the member's name when the member has no row in
            // Register_CompanyMember.
            strSql.AppendLine("         a.*,b.MemberName,c.UserName ReplyUserName,Isnull(d.CompanyName,b.MemberName) CompanyName,");
            // IsReply 1 maps to the replied label; 0, NULL and any other value map to the
            // not-replied label.
            strSql.AppendLine("         case a.Isreply when 1 then '已回复' else '未回复' end IsReplyName");
            strSql.AppendLine("     from Register_Feedback a");
            strSql.AppendLine("     left join Register_Member b on a.MemberID=b.ID");
            strSql.AppendLine("     left join System_Users c on a.ReplyUserID=c.UserID");
            strSql.AppendLine("     left join Register_CompanyMember d on a.MemberID=d.MemberID");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            // currentPage counts from 0: pageSize 20 with currentPage 0 selects rowIndex 1 through
            // 20.
            strSql.AppendLine("where mail.rowIndex between " + ((pageSize * (currentPage)) + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            // The count joins b and c but not d, so a condition that names alias d resolves only
            // in the paged select.
            strSql.AppendLine("select COUNT(*) from Register_Feedback a ");
            strSql.AppendLine("     left join Register_Member b on a.MemberID=b.ID ");
            strSql.AppendLine("     left join System_Users c on a.ReplyUserID=c.UserID");
            strSql.AppendLine(" where 1=1 " + condition);


            DataSet ds = new DataSet();

            DataSource.Query(strSql.ToString(), ds);

            // The count is the second result set of the batch; the page is the first.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件获取dt 
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">要查询的条件</param>
        /// <param name="orderby">要排序的条件</param>
        /// <returns>dt</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;

            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine("select * from ");
            strSql.AppendLine("(");
            strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            // This overload joins only the member table, so condition may use aliases a and b.
            strSql.AppendLine("         a.*,b.MemberName");
            strSql.AppendLine("     from Register_Feedback a");
            strSql.AppendLine("     left join Register_Member b on a.MemberID=b.ID");
            strSql.AppendLine("     where 1=1 " + condition);
            strSql.AppendLine(") mail");
            strSql.AppendLine("where mail.rowIndex between " + ((pageSize * (currentPage)) + 1) + " and  " + (pageSize * (currentPage + 1)));
            strSql.AppendLine("");
            DataSet ds = new DataSet();

            DataSource.Query(strSql.ToString(), ds);

            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件获取dt 
        /// </summary>
        /// <param name="condition">要查询的条件</param>
        /// <returns>总条数</returns>
        public int GetByQueryCount(string condition)
        {

            StringBuilder strSql = new StringBuilder();

            // Uses the same joins as the count in the full GetByQuery, so a condition written for
            // that count works here too.
            strSql.AppendLine("select COUNT(*) from Register_Feedback a ");
            strSql.AppendLine("     left join Register_Member b on a.MemberID=b.ID ");
            strSql.AppendLine("     left join System_Users c on a.ReplyUserID=c.UserID");
            strSql.AppendLine("where 1=1 " + condition);

            DataSet ds = new DataSet();

            DataSource.Query(strSql.ToString(), ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 根据主键获取实体
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>dt</returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            // The left join keeps the feedback row even when its member is missing; MemberName is
            // then NULL.
            DataSource.Query("select a.*,b.MemberName from Register_Feedback a left join Register_Member b on a.MemberID=b.ID where a.Id=" + id, null, dt);
            return dt;
        }


    }

}
