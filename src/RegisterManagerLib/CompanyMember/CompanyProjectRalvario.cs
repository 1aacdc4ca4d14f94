/*
 * Saves, deletes and reads rows of Register_CompanyProjectRalvario through DataSource. SaveProject
 * turns a Hashtable keyed by column name into an insert or an update and reports the row's ID
 * through its ref parameter, while GetProject lists rows by CompanyMemberID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib.CompanyMember
{
    public class CompanyProjectRalvario
    {

        public ReturnCode SaveProject(System.Collections.Hashtable ht,ref long id)
        {
            id = PublicFuction.CNullToInt64(ht["ID"]);
            string tag = id > 0 ? "update" : "insert";
            ParameterList parameterList = new COSystemLib.Base.ParameterList();
            StringBuilder sbStart = new StringBuilder();
            StringBuilder sbEnd = new StringBuilder();
            if (tag == "insert")
            {
                sbStart.Append("insert into Register_CompanyProjectRalvario(");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString().ToLower() == "id")
                    {
                        continue;
                    }
                    sbStart.Append(key + ",");
                    sbEnd.Append("@" + key + ",");
                    parameterList.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sbStart.Remove(sbStart.Length - 1, 1).Append(") values(").Append(sbEnd.Remove(sbEnd.Length - 1, 1)).Append(")");

                // The batch ends by selecting the new identity, so it arrives as the first cell of
                // the first result table.
                sbStart.Append(";select SCOPE_IDENTITY();");
            }
            else
            {
                sbStart.Append("update Register_CompanyProjectRalvario set ");
                foreach (object key in ht.Keys)
                {
                    if (key.ToString().ToLower() == "id")
                    {
                        continue;
                    }
                    sbStart.Append(key + "=@" + key + ",");
                    parameterList.addParameter("@" + key, PublicFuction.CNullToStr(ht[key]).Trim());
                }
                sbStart.Remove(sbStart.Length - 1, 1).Append(" where ID= @ID");
                parameterList.addParameter("@ID", id.ToString());

            }
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.Query(sbStart.ToString(), parameterList, ds);
            // After an insert, id (still 0 or less) is replaced by that identity so the caller
            // receives the new key; after an update id keeps the value read from ht.
            if (id<1)
            {
                if (ds.Tables.Count > 0)
                {
                    id = PublicFuction.CNullToInt64(ds.Tables[0].Rows[0][0]);
                }
            }
            return rc;
            
        }

        /// <summary>
        /// Deletes the row whose ID equals id; because id is a long, the IN list holds exactly one
        /// value.
        /// </summary>
        public ReturnCode DelProject(long id)
        {
            ReturnCode rc = new ReturnCode();
            rc = DataSource.Execute("Delete from Register_CompanyProjectRalvario where ID in(" + id + ")", null);
            return rc;
        }

        /// <summary>
        /// Selects every row whose CompanyMemberID equals the argument, so id is a company member
        /// key, not a project ID.
        /// </summary>
        public DataTable GetProject(long id)
        {
            string sql = "select * from Register_CompanyProjectRalvario where CompanyMemberID= " + id;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
