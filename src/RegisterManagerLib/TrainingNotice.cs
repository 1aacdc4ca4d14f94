/*
 * Builds T-SQL by hand for the Register_TrainingNotice table and runs it through DataSource.
 * Insert and Update turn a Hashtable of column names to values into one statement, writing empty
 * values as NULL; Insert also reads back the new identity. The GetByQuery overloads page results
 * with ROW_NUMBER over a join to the class room and class tables, and one of them counts the total
 * matches in the same batch; GetByQueryCount runs that count on its own. GetMyTrainingNotice
 * passes a member's notice lookup to a stored procedure.
 */
using COSystemLib;
using COSystemLib.Base;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;

namespace RegisterManagerLib
{
    /// <summary>
    /// 培训通知
    /// </summary>
    public class TrainingNotice
    {
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Hashtable order is not fixed, but keys and values are read in the same pass, so the
            // column list and value list always line up.
            IDictionaryEnumerator enumerator = ht.GetEnumerator();
            StringBuilder sb = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();
            while (enumerator.MoveNext())
            {
                // Each key has its spaces removed and is wrapped in brackets; each item ends with
                // a comma that is trimmed off before the SQL is assembled.
                sbKey.Append("[" + COSystemLib.Base.PublicFuction.CStrToSqlStr(enumerator.Key.ToString()).Replace(" ", "") + "],");
                // Only an exact empty string becomes Null here, so a value of "  " is stored as
                // spaces, unlike in Update, which trims before checking.
                if (!enumerator.Value.ToString().Equals(""))
                {
                    sbValue.Append("'" + COSystemLib.Base.PublicFuction.CStrToSqlStr(enumerator.Value.ToString()) + "',");
                }
                else
                {
                    sbValue.Append("Null,");
                }
            }
            if (sbKey.Length > 0)
            {
                sb.AppendLine("Insert into Register_TrainingNotice ");
                sb.AppendLine("(");
                // Substring drops the trailing comma from the key list, and the same step trims
                // the value list below.
                sb.AppendLine(sbKey.ToString().Substring(0, sbKey.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("values");
                sb.AppendLine("(");
                sb.AppendLine(sbValue.ToString().Substring(0, sbValue.ToString().Length - 1));
                sb.AppendLine(")");
                sb.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable table = new DataTable();
            ReturnCode code = DataSource.Query(sb.ToString(), null, table);
            // The single result row comes from "select SCOPE_IDENTITY()", so its first cell is the
            // ID given to the new notice.
            id = PublicFuction.CNullToInt64(table.Rows[0][0]);
            return code;
        }

        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator enumerator = ht.GetEnumerator();

            sb.AppendLine("Update Register_TrainingNotice Set");
            // j starts at 1 and is raised after the first pair, so only the first assignment is
            // written without a leading comma.
            int j = 1;
            while (enumerator.MoveNext())
            {
                if (j > 1)
                {
                    sb.Append(",");
                }
                else
                { j++; }
                // Keys go into brackets as they are, while values have single quotes doubled; a
                // blank or whitespace-only value is written as Null.
                sb.Append("[" + enumerator.Key.ToString() + "]=");
                if (!enumerator.Value.ToString().Trim().Equals(""))
                {
                    sb.Append("'" + enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    sb.Append("Null");
                }

            }
            string sql = string.Empty;
            // sb already holds the "Update ... Set" line at this point, so the where clause
            // limiting the update to one ID is always appended.
            if (sb.Length > 0)
            {
                sb.AppendLine(" where ID=" + id);
            }
            ReturnCode code = DataSource.Execute(sb.ToString(), null);
            return code;
        }

        public ReturnCode Delete(string ids)
        {
            ReturnCode code = new ReturnCode();
            // ids is placed directly inside the IN list and is expected to be comma-separated
            // numbers, such as "3,7,9".
            code = DataSource.Execute("Delete from Register_TrainingNotice where id in(" + ids + ")", null);
            return code;
        }

        public ReturnCode Delete(long id)
        {
            ReturnCode code = new ReturnCode();
            code = DataSource.Execute("Delete from Register_TrainingNotice where id =" + id, null);
            return code;
        }

        /// <summary>
        /// 取得培训通知 分页
        /// </summary>
        /// <param name="pageSize">页面显示数量</param>
        /// <param name="currentPage">页面当前页数量</param>
        /// <param name="condition">查询条件</param>
        /// <param name="totalCount">总数量(不考虑页面显示数量)</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // With no order given, rows are ranked newest first by ID; a caller-supplied orderby
            // goes inside OVER and can use the a, b and c aliases.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(@"select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + @") rowIndex,");
            sbSql.AppendLine(@"         a.*,b.ClassRoomName TrainingClassRoomName,c.TrainingClassName");
            sbSql.AppendLine(@"     from Register_TrainingNotice a");
            sbSql.AppendLine(@"         left join  Register_TrainingClassRoom b on b.id=a.TrainingClassRoomId");
            sbSql.AppendLine(@"         left join  Register_TrainingClass c on c.id=b.TrainingClassId");
            // The same condition text filters both the page and the count, so it must begin with
            // AND and may refer to a, b or c.
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 10 and currentPage 2 the range is 21 to 30,
            // and currentPage 0 gives rows 1 to 10.
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sbSql.AppendLine("");
            // This second statement in the batch counts every match regardless of paging, and its
            // result is read from Tables[1] into totalCount.
            sbSql.AppendLine("select COUNT(*) from Register_TrainingNotice a ");
            sbSql.AppendLine(@"     left join  Register_TrainingClassRoom b on b.id=a.TrainingClassRoomId");
            sbSql.AppendLine(@"     left join  Register_TrainingClass c on c.id=b.TrainingClassId");
            sbSql.AppendLine(" where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 取得培训通知 分页
        /// </summary>
        /// <param name="pageSize">页面显示数量</param>
        /// <param name="currentPage">页面当前页数量</param>
        /// <param name="condition">查询条件</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // This overload returns the same page without a count; callers needing the total pair
            // it with GetByQueryCount using the same condition.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(@"select * from ");
            sbSql.AppendLine("(");
            sbSql.AppendLine("	    select row_number()over (order by " + orderby + @") rowIndex,");
            sbSql.AppendLine(@"         a.*,b.ClassRoomName TrainingClassRoomName,c.TrainingClassName");
            sbSql.AppendLine(@"     from Register_TrainingNotice a");
            sbSql.AppendLine(@"         left join  Register_TrainingClassRoom b on b.id=a.TrainingClassRoomId");
            sbSql.AppendLine(@"         left join  Register_TrainingClass c on c.id=b.TrainingClassId");
            sbSql.AppendLine("     where 1=1 " + condition);
            sbSql.AppendLine(") mail");
            sbSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            sbSql.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            return ds.Tables[0];
        }

        public int GetByQueryCount(string condition)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("select COUNT(*) from Register_TrainingNotice a ");
            sbSql.AppendLine(@"     left join  Register_TrainingClassRoom b on b.id=a.TrainingClassRoomId");
            sbSql.AppendLine(@"     left join  Register_TrainingClass c on c.id=b.TrainingClassId");
            // The joins match those in GetByQuery, so a condition that refers to b or c works in
            // both methods.
            sbSql.AppendLine(" where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sbSql.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        /// <summary>
        /// 根据id取得数据
        /// </summary>
        public DataTable Get(long id)
        {
            DataTable toReturn = new DataTable();
            // Only the class room is joined here, so the result has TrainingClassRoomName but no
            // TrainingClassName; an unknown id returns an empty table.
            COSystemLib.DataSource.Query(@"select a.*,b.ClassRoomName TrainingClassRoomName from Register_TrainingNotice a left join  Register_TrainingClassRoom b on b.id=a.TrainingClassRoomId where a.Id=" + id, null, toReturn);
            return toReturn;
        }

        /// <summary>
        /// 学员使用 查询 到期的培训通知 PC端有弹窗查看显示 浏览学员培训通知
        /// </summary>
        public DataTable GetMyTrainingNotice(long memberID, long permitID, int noticeType)
        {
            COSystemLib.Base.ParameterList parameterList = new COSystemLib.Base.ParameterList();
            parameterList.addParameter("@MemberID", System.Data.SqlDbType.BigInt, 8, memberID);
            parameterList.addParameter("@PermitID", System.Data.SqlDbType.BigInt, 8, permitID);
            // noticeType is sent as a bigint parameter even though it arrives as an int.
            parameterList.addParameter("@NoticeType", System.Data.SqlDbType.BigInt, 8, noticeType);
            DataTable toReturn = new DataTable();
            ReturnCode rc = DataSource.RunProc("Register_GetMyTrainingNotice", parameterList, toReturn);
            return toReturn;
        }
    }
}
