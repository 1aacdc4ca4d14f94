/*
 * Reads and deletes project rows in Register_CompanyProjectGy for property service registrations.
 * Projects can be listed by developer id, or by registration activity ids joined through the
 * activity and resource tables. Deleting a project first reads its developId, then removes the
 * row, then passes the delete result and that developId to
 * CompanyDeveloperInfo.GyUpdateNumAreaNew. All SQL values are bound as parameters through
 * DataSource.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Controls;
using COSystemLib.ExtendControls;
using COSystemLib.PageForm;
using RegisterManager.Address;

namespace RegisterManager.Activity
{
    public class WebResourcePropertyServiceBasicInfo : ActivityBase
    {
        public WebResourcePropertyServiceBasicInfo(string tableName)
           : base(tableName)
        { 
        }
    }

    public class WebResourcePropertyServiceInfo : ActivityBase
    {
        CompanyDeveloperInfo developBll = new CompanyDeveloperInfo();
        public WebResourcePropertyServiceInfo(string tableName)
           : base(tableName)
        { 
        }

        public DataTable GetProjectsByDevelopId(string developId)
        {
            string sql = @"select  cp.* from Register_CompanyProjectGy cp with(nolock)where developId=@developId";
            ParameterList param = new ParameterList();
            param.addParameter("@developId", developId);
            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            return dt;
        }

        /// <summary>
        /// When ids is null or empty, no activity filter is added, and every project joined to a
        /// resource of that kind is returned.
        /// </summary>
        public DataTable GetProjectsByActivityId(string ids)
        {
            string sql = @"
select A.CompanyName,C.*  from Register_WebResource_PropertyServiceInfo A WITH(NOLOCK) 
inner join Register_WebResourceActivity B WITH(NOLOCK) on A.WebResourceActivityID = B.ID 
inner join Register_CompanyProjectGy C WITH(NOLOCK) on A.ID = C.developId 
inner join WEB_Resource we WITH(NOLOCK) on B.ResourceID=we.id where we.KindId='10600115'";
            ParameterList param = new ParameterList();
            if (!string.IsNullOrEmpty(ids))
            {
                // Each comma-separated id gets its own parameter. For example, "5, 7" becomes
                // "@activityId0,@activityId1", bound to "5" and "7", so no id text is placed in
                // the SQL.
                string[] idArray = ids.Split(',');
                string[] names = new string[idArray.Length];
                for (int i = 0; i < idArray.Length; i++)
                {
                    names[i] = "@activityId" + i;
                    param.addParameter(names[i], idArray[i].Trim());
                }
                // This is appended with "and", so it relies on the base query already ending in a
                // WHERE condition.
                sql += " and A.WebResourceActivityID in (" + string.Join(",", names) + ")";
            }

            DataTable table = new DataTable();
            DataSource.Query(sql, param, table);
            return table;
        }

        public ReturnCode DelProject(string id)
        {
            // The developId is read before the delete, because the row no longer exists
            // afterwards.
            string selectSql = "select developId from Register_CompanyProjectGy where id = @ID";
            ParameterList selectParam = new ParameterList();
            selectParam.addParameter("@ID", id);
            DataTable selectTable = new DataTable();
            DataSource.Query(selectSql, selectParam, selectTable);
            // If no row matches the id, developId stays empty and the delete still runs.
            string developId = "";
            if (selectTable.Rows.Count > 0)
            {
                developId = PublicFuction.CNullToStr(selectTable.Rows[0]["developId"]);
            }
            string sql = "delete  from Register_CompanyProjectGy where ID=@ID";
            ParameterList param = new ParameterList();
            param.addParameter("@ID", id);
            ReturnCode code = DataSource.Execute(sql, param);
            // Runs whatever the delete returned; the ReturnCode is handed over so the callee sees
            // the outcome.
            developBll.GyUpdateNumAreaNew(code, developId);
            return code;
        }
    }
}
