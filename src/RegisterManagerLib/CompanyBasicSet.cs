/*
 * Data access for Register_BasicInfoSetting rows: delete by an id list, paged and unpaged queries,
 * a count, a single-row fetch and an insert-or-update save. The query methods append
 * caller-supplied condition and orderby text directly into the SQL after "where 1=1", so a
 * condition must begin with a connective such as " and ". It may refer to the table through alias
 * a. Paging uses a zero-based page number over row_number. Save mutates the caller's Hashtable,
 * adding audit columns before building the SQL.
 */
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;

namespace RegisterManagerLib
{
    public class CompanyBasicSet
    {
        /// <summary>
        /// 删除信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(string id)
        {
            ReturnCode res = new ReturnCode();
            // Keeps only the comma-separated pieces that parse as long, after trimming. For
            // example, "3, x ,5" becomes "3,5". Only numbers reach the IN list, and callers should
            // pass at least one numeric id.
            string ids = string.Join(",", (id ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => { long n; return long.TryParse(s, out n); }));
            res = DataSource.Execute(@"Delete from Register_BasicInfoSetting where id in(" + ids + ")");
            return res;
        }


        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">第几页</param>
        /// <param name="condition">查询参数</param>
        /// <param name="orderby">排序方式</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // The default order puts rows with a higher IsEdit first, then sorts by id. The order
            // text also drives rowIndex, so it decides which rows fall on each page.
            orderby = string.IsNullOrEmpty(orderby) ? " a.IsEdit desc,a.id " : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            // StatusName maps a null or 0 IsStatus to one label and 1 to the other; any other
            // value yields NULL.
            sb.AppendLine("         a.*,case when isnull(a.IsStatus,0)=0 then '否' when IsStatus=1 then '是' end as StatusName,");
            sb.AppendLine("         su.UserName as CreateUserName,su1.UserName as UpdateUserName ");
            sb.AppendLine("     from Register_BasicInfoSetting a with(nolock)");
            sb.AppendLine("         left join System_Users su with(nolock) on su.UserID=a.CreatID");
            sb.AppendLine("         left join System_Users su1 with(nolock) on su1.UserID=a.UpdateID");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            // currentPage is zero-based. With pageSize 10 and currentPage 2, the window is rows 21
            // to 30.
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sb.AppendLine("");
            // The second result set counts with the same condition but without the user joins, so
            // a condition that names su or su1 columns fails here.
            sb.AppendLine("select COUNT(*) from Register_BasicInfoSetting a");
            sb.AppendLine("      where 1=1 " + condition);

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);

            // The count is read from the second result set of the same batch, so the page rows and
            // the total come from one round trip.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">第几页</param>
        /// <param name="condition">查询参数</param>
        /// <param name="orderby">排序方式</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // This overload has no user joins, so its condition and orderby may refer only to the
            // table's own columns.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"select * from ");
            sb.AppendLine("(");
            sb.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            sb.AppendLine("         a.*");
            sb.AppendLine("     from Register_BasicInfoSetting a");
            sb.AppendLine("     where 1=1 " + condition);
            sb.AppendLine(") mail");
            // It uses the same zero-based window as the other paged overload: rows
            // pageSize*currentPage+1 through pageSize*(currentPage+1).
            sb.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)) + "");
            sb.AppendLine("");

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return ds.Tables[0];
        }


        /// <summary>
        /// 统计
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public int GetByQueryCount(string condition)
        {
            StringBuilder sb = new StringBuilder();
            // Counts only; pair it with the four-argument GetByQuery to get the total for paging.
            sb.AppendLine("select COUNT(*) from Register_BasicInfoSetting a where 1=1 " + condition);

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 根据ID获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select     a.*,su.UserName as CreateUserName,su1.UserName as UpdateUserName");
            sb.AppendLine("from Register_BasicInfoSetting a");
            sb.AppendLine("         left join System_Users su on su.UserID=a.CreatID");
            sb.AppendLine("         left join System_Users su1 on su1.UserID=a.UpdateID");
            // Because id is a long, only a number is concatenated into the filter.
            sb.AppendLine("where a.Id=" + id);
            COSystemLib.DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 根据某一条件查询
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public DataTable GetByQuery(string condition)
        {
            StringBuilder sb = new StringBuilder();
            // There is no paging or row limit, so every matching row is loaded into memory.
            sb.AppendLine("select * from Register_BasicInfoSetting a with(nolock) where 1=1 " + condition);
            DataTable dt = new DataTable();
            DataSource.Query(sb.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Save(Hashtable ht)
        {
            ReturnCode result = new ReturnCode();

            StringBuilder sb = new StringBuilder();

            // A missing or empty ID selects the insert path. The ID key is removed so that it is
            // not written as a column.
            if (string.IsNullOrEmpty(PublicFuction.CNullToStr(ht["ID"])))
            {
                ht.Remove("ID");
                // Hashtable.Add throws if the key already exists, so the caller must not supply
                // CreatID or CreatDate and must not reuse the same table for a second Save.
                ht.Add("CreatID", Ado.SystemUsers.UserID);
                ht.Add("CreatDate", DateTime.Now);
                sb.Append(PublicFunction.GetInsertSql(ht, "Register_BasicInfoSetting"));
            }
            else
            {
                // The ID text is converted to Int64 before it is put into the SQL, so only a
                // number is spliced in.
                Int64 iid = PublicFuction.CNullToInt64(ht["ID"]);
                ht.Remove("ID");

                // The batch first declares @ID and sets it to the numeric id, ahead of the
                // statement built by GetUpdateSql.
                sb.Append(@"Declare @ID bigint 
Select @ID=" + iid + @" ");
                // The same duplicate-key rule applies here: an incoming UpdateID or UpdateDate key
                // makes Add throw.
                ht.Add("UpdateID", Ado.SystemUsers.UserID);
                ht.Add("UpdateDate", DateTime.Now);
                sb.Append(PublicFunction.GetUpdateSql(ht, "Register_BasicInfoSetting", iid));
            }

            // If no SQL text was built, the default ReturnCode created at the top is returned
            // without touching the database.
            if (sb.Length > 0)
                result = DataSource.Execute(sb.ToString());

            return result;
        }
    }
}
