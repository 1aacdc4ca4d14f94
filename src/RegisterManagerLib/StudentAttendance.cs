/*
 * Writes, deletes, pages and counts student attendance rows in Register_StudentAttendance by
 * building SQL text and running it through DataSource. Insert and Update take a Hashtable that
 * maps column names to values, and they write an empty value as NULL. The paging queries join the
 * attendance row to its class permit, training class, classroom and member, and turn numeric codes
 * into display labels. The count query repeats the same joins and condition so that totals agree
 * with the pages. Import runs a stored procedure under the UserID held in the current web session.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;
using System.Web;

using COSystemLib;
using COSystemLib.Base;


namespace RegisterManagerLib
{
    /// <summary>
    /// 培训班的所有班级学员考勤
    /// </summary>
   public class StudentAttendance
    {
        /// <summary>
        /// 向数据库写入考勤信息
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
       public ReturnCode Insert(Hashtable ht,out long id)
        {
            // ht must hold at least one entry and no null values. Each value is converted with
            // ToString, and an empty ht produces empty SQL, so no row reaches dt.Rows[0].
            IDictionaryEnumerator iDic = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();

            StringBuilder strField = new StringBuilder();
            StringBuilder strValue = new StringBuilder();
            // Column names and values are appended in the same pass, so they stay aligned even
            // though Hashtable order is unspecified. Spaces are stripped from column names.
            while (iDic.MoveNext())
            {
                ///拼接列名
                strField.Append("[" + PublicFuction.CStrToSqlStr(iDic.Key.ToString()).Replace(" ", "") + "],");


                //拼接列值
                if (!iDic.Value.ToString().Equals(""))
                {
                    // Every non-empty value is sent as a quoted string literal, so numeric and
                    // date columns rely on SQL Server's implicit conversion.
                    strValue.Append("'" + PublicFuction.CStrToSqlStr(iDic.Value.ToString()) + "',");
                }
                else
                {
                    // Only an exact empty string becomes NULL here. Whitespace is kept as-is,
                    // unlike in Update, which trims first.
                    strValue.Append("Null,");
                }
            }
            if (strField.Length > 0)
            {
                strSql.AppendLine("Insert into Register_StudentAttendance ");
                strSql.AppendLine("(");
                // Drops the trailing comma left by the loop. The same is done for the values on
                // the line below.
                strSql.AppendLine(strField.ToString().Substring(0, strField.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValue.ToString().Substring(0, strValue.ToString().Length - 1));
                strSql.AppendLine(")");
                // SCOPE_IDENTITY returns the identity created by this insert. It comes back as the
                // single cell that is read into id.
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null,dt);

            // The first cell is converted to Int64 and returned through the out parameter.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);

            return rc;
        }

       public ReturnCode Update(Hashtable ht,long id)
       {
           StringBuilder strSql = new StringBuilder();
           IDictionaryEnumerator iDic = ht.GetEnumerator();
           strSql.AppendLine("Update Register_StudentAttendance Set");
           // i marks whether the first pair has been written. Every pair after the first is
           // prefixed with a comma, so the list has no leading or trailing comma.
           int i = 1;
           
           while (iDic.MoveNext())
           {
               if (i > 1)
               {
                   strSql.Append(",");
               }
               else
               {
                   i++;
               }
               strSql.Append("[" + iDic.Key.ToString() + "]=");
               // The value is trimmed before the empty check, so whitespace-only values are
               // written as NULL. Single quotes are doubled to keep the literal intact.
               if (!iDic.Value.ToString().Trim().Equals(""))
               {
                   strSql.Append("'" + iDic.Value.ToString().Replace("'", "''") + "'");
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

           // With an empty ht, the text becomes "Set where ID=…", so at least one entry is
           // required.
           ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
           return rc;
       }

        /// <summary>
        /// 考勤记录的删除
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
       public ReturnCode Delete(string ids)
       {
           List<string> safeIds = new List<string>();
           // Each part is trimmed of spaces and single quotes and kept only if it parses as a
           // long. For example, "12, '7',x" becomes "12,7". If nothing parses, the list is empty
           // and the statement becomes "in()", so at least one valid ID is needed.
           foreach (string part in (ids ?? string.Empty).Split(','))
           {
               long value;
               if (long.TryParse(part.Trim().Trim('\''), out value))
               {
                   safeIds.Add(value.ToString());
               }
           }
           ReturnCode rc = new ReturnCode();
           rc = DataSource.Execute("Delete from Register_StudentAttendance where id in(" + string.Join(",", safeIds.ToArray()) + ")", null);
           return rc ;
       }

       public ReturnCode Delete(long id)
       {
           ReturnCode rc = new ReturnCode();
           // id is a long, so the statement text holds only its digits.
           rc = DataSource.Execute("Delete from Register_StudentAttendance where id =" + id, null);
           return rc;
       }

       /// <summary>
       /// 考勤记录分页查询
       /// </summary>
       /// <param name="pageSize">页面大小</param>
       /// <param name="currentPage">当前页</param>
       /// <param name="condition">条件</param>
       /// <param name="orderby">排序方式</param>
       /// <param name="totalCount">总数量</param>
       /// <returns>考勤记录结果集</returns>
       public DataTable GetByQuery(int pageSize, int currentPage, string condition,string orderby, out int totalCount)
       {
           // currentPage is zero-based. With pageSize 20 and currentPage 2, the page covers
           // rowIndex 41 through 60. Rows are numbered after the condition filters them, so pages
           // follow the filtered order.
           orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
           StringBuilder strSql = new StringBuilder();
           strSql.AppendLine("select * from ");
           strSql.AppendLine("(");
           strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
           // Codes other than 1, 2 or 3, including NULL, fall back to the first label.
           // NormalSignInTime likewise falls back to the classroom's AM sign-in time.
           strSql.AppendLine("         a.*,case a.SignInStatus when 1 then '正常' when 2 then '迟到' when 3 then '缺勤' else '正常' end SignInStatusName,");
           strSql.AppendLine("         case a.StudyDatePart when 1 then '上午' when 2 then '下午' when 3 then '晚上' else '上午' end as StudyDatePartName,");
           strSql.AppendLine("         case a.StudyDatePart when 1 then d.AMSignInTime when 2 then d.PMSignInTime when 3 then d.NightSignInTime else  d.AMSignInTime end as NormalSignInTime,");
           strSql.AppendLine("         b.StudentID,c.TrainingClassName,d.ClassRoomName,d.SignInTime as classRoomSignInTime,e.MemberName");
           strSql.AppendLine("     from Register_StudentAttendance a");
           strSql.AppendLine("         LEFT join Register_MemberClassPermit b on a.MemberClassPermitID =b.ID");
           strSql.AppendLine("         left join Register_TrainingClass c on b.TrainingClassID=c.ID");
           strSql.AppendLine("         left join Register_TrainingClassRoom d on b.TrainingClassRoomID=d.Id");
           strSql.AppendLine("         left join Register_Member e on e.id=b.MemberID");
           strSql.AppendLine("         ");
           strSql.AppendLine("     where 1=1 " + condition);
           strSql.AppendLine(") mail");
           strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
           strSql.AppendLine("");

           // This second statement returns its own result set. Table 0 holds the page and table 1
           // holds the count for the same condition.
           strSql.AppendLine("select COUNT(*) from Register_StudentAttendance a ");
           strSql.AppendLine("     left join Register_MemberClassPermit b on a.MemberClassPermitID =b.ID");
           strSql.AppendLine("     left join Register_TrainingClass c on b.TrainingClassID=c.ID");
           strSql.AppendLine("     left join Register_TrainingClassRoom d on b.TrainingClassRoomID=d.Id");
           strSql.AppendLine("     left join Register_Member e on e.id=b.MemberID");
           strSql.AppendLine("where 1=1 " + condition);

           DataSet ds = new DataSet();
           DataSource.Query(strSql.ToString(), ds);
           // The count is read from the first cell of the second result set.
           totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
           return ds.Tables[0]; 
       }

       /// <summary>
       ///  考勤记录分页查询
       /// </summary>
       /// <param name="pageSize"></param>
       /// <param name="currentPage"></param>
       /// <param name="condition"></param>
       /// <param name="orderby"></param>
       /// <returns></returns>
       public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
       {
           orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
           StringBuilder strSql = new StringBuilder();
           strSql.AppendLine("select * from ");
           strSql.AppendLine("(");
           strSql.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
           strSql.AppendLine("         a.*,case a.SignInStatus when 1 then '正常' when 2 then '迟到' when 3 then '缺勤' else '正常' end SignInStatusName,");
           strSql.AppendLine("         case a.StudyDatePart when 1 then '上午' when 2 then '下午' when 3 then '晚上' else '上午' end as StudyDatePartName,");
           strSql.AppendLine("         case a.StudyDatePart when 1 then d.AMSignInTime when 2 then d.PMSignInTime when 3 then d.NightSignInTime else  d.AMSignInTime end as NormalSignInTime,");
           strSql.AppendLine("         b.StudentID,c.TrainingClassName,d.ClassRoomName,d.SignInTime as classRoomSignInTime,e.MemberName");
           strSql.AppendLine("     from Register_StudentAttendance a");
           strSql.AppendLine("         LEFT join Register_MemberClassPermit b on a.MemberClassPermitID =b.ID");
           strSql.AppendLine("         left join Register_TrainingClass c on b.TrainingClassID=c.ID");
           strSql.AppendLine("         left join Register_TrainingClassRoom d on b.TrainingClassRoomID=d.Id");
           strSql.AppendLine("         left join Register_Member e on e.id=b.MemberID");
           strSql.AppendLine("         ");
           strSql.AppendLine("     where 1=1 " + condition);
           strSql.AppendLine(") mail");
           // This uses the same rowIndex range as the overload above; only the count query is left
           // out.
           strSql.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
           strSql.AppendLine("");

           DataSet ds = new DataSet();
           DataSource.Query(strSql.ToString(), ds);
           return ds.Tables[0];
       }

       /// <summary>
       /// 考勤记录的数量统计
       /// </summary>
       /// <param name="condition"></param>
       /// <returns></returns>
       public int GetByQueryCount(string condition)
       {
           StringBuilder strSql = new StringBuilder();
           // This repeats the count statement from GetByQuery, so its result matches that method's
           // totalCount for the same condition.
           strSql.AppendLine("select COUNT(*) from Register_StudentAttendance a ");
           strSql.AppendLine("     left join Register_MemberClassPermit b on a.MemberClassPermitID =b.ID");
           strSql.AppendLine("     left join Register_TrainingClass c on b.TrainingClassID=c.ID");
           strSql.AppendLine("     left join Register_TrainingClassRoom d on b.TrainingClassRoomID=d.Id");
           strSql.AppendLine("     left join Register_Member e on e.id=b.MemberID");
           strSql.AppendLine("where 1=1 " + condition);

           DataSet ds = new DataSet();
           DataSource.Query(strSql.ToString(), ds);
           
           return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
       }

       /// <summary>
       /// 获取单条考勤记录
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
       public DataTable Get(long id)
       {
           DataTable dt = new DataTable();
           // Returns an empty table when no row has this ID.
           DataSource.Query("select * from Register_StudentAttendance a where a.Id=" + id, null, dt);

           return dt;
       }

       public ReturnCode Import(long id)
       {
           ReturnCode rc = new ReturnCode();
           ParameterList param = new ParameterList();
           // This requires HttpContext.Current with a session that holds UserID. A missing value
           // makes ToString fail before the procedure runs.
           param.addParameter("@UserID", SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
           param.addParameter("@ID", SqlDbType.BigInt, 0, id);

           rc = DataSource.RunProc("Register_StudentAttendanceImport", param);
           // The parameter list is cleared once the procedure has returned.
           param.clareParameters();

           return rc;
       }
    }
}
