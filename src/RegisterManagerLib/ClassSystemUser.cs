/*
 * Keeps the set of training classes a system user may manage as UserID and ClassID rows in
 * Register_ClassSystemUser, and reads them back either as joined rows or as two comma-joined
 * lists. It also reads one on/off flag from System_ParamValue.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
   public class ClassSystemUser
    {

       /// <summary>
       /// 保存用户可管理的培训班
       /// </summary>
       /// <param name="userID">用户ID</param>
       /// <param name="classIds">培训班ID，用逗号隔开</param>
       /// <returns>返回码对象</returns>
       public ReturnCode Insert(string userID, string classIds)
       {
           ParameterList pl = new ParameterList();
           pl.addParameter("@UserID", SqlDbType.NVarChar, 50, userID);
           // A null classIds is treated as empty. Each comma-separated piece is passed through
           // PublicFuction.CNullToInt64 and back to text before it goes into the IN list.
           classIds = string.Join(",", Array.ConvertAll((classIds ?? "").Split(','), s => PublicFuction.CNullToInt64(s).ToString()));
           // The batch first removes all of the user's rows and then inserts the new set, so a
           // call replaces the set rather than adding to it. Selecting from Register_TrainingClass
           // drops ids that have no class and lists each class only once, even if it is repeated.
           string sql = " delete from Register_ClassSystemUser where userId=@UserID\r\n";
                  sql += "  insert into Register_ClassSystemUser (UserID,ClassID)  \r\n";
                   sql += "  select @UserID, id from Register_TrainingClass where ID in("+classIds+") ";

           return DataSource.Execute(sql, pl);
       }


       public DataTable GetClassIdsAndNames(string strWhere)
       {
           StringBuilder strSql = new StringBuilder();
           strSql.AppendLine("declare @ClassID varchar(8000),@ClassName varchar(8000)");
           // Each joined row appends its ID and name to the variables. Both start as NULL, so no
           // leading comma is written; with no matching rows both columns come back NULL.
           strSql.AppendLine("select  @ClassID =case when  @ClassID is null then   cast(b.ID as varchar(50)) else @ClassID+','+cast(b.ID as varchar(50)) end,");
           strSql.AppendLine("        @ClassName =case when  @ClassName is null then   b.TrainingClassName else @ClassName+','+b.TrainingClassName end");
           strSql.AppendLine("from Register_ClassSystemUser  a");
           strSql.AppendLine("join Register_TrainingClass b on a.classID=b.ID");
           // strWhere is appended with no space after 1=1, so it must begin with one, e.g. " and
           // a.UserID=...".
           strSql.AppendLine("where 1=1"+strWhere);
           strSql.AppendLine("select @ClassID as ClassID,@ClassName as ClassName");

           DataTable dt = new DataTable();
           DataSource.Query(strSql.ToString(), null, dt);
           return dt;
       }

       public DataTable GetClasses(string strWhere)
       {
           StringBuilder strSql = new StringBuilder();
           strSql.AppendLine("select * from Register_ClassSystemUser  a ");
           strSql.AppendLine("join Register_TrainingClass b on a.classID=b.ID");
           strSql.AppendLine("where 1=1"+strWhere);
           strSql.AppendLine("");

           DataTable dt = new DataTable();
           DataSource.Query(strSql.ToString(), null, dt);
           return dt;
       }
       public bool IsShowConfig()
       {
           StringBuilder strSql = new StringBuilder();
           strSql.AppendLine("select count(1) from System_ParamValue  a ");
           strSql.AppendLine("where ParamTypeID='90104010' and ParamValue=1 ");
           strSql.AppendLine("");
         
           DataTable dt = new DataTable();
           DataSource.Query(strSql.ToString(), null, dt);
           // True only when the count is exactly 1; zero or several matching rows give false.
           return dt.Rows[0][0].ToString() == "1";

       }
    }


}
