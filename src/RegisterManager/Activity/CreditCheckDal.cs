/*
 * Looks up the user's role assignments whose role name contains 审核人 and returns them as a
 * DataTable; callers can use the row count to tell whether the user holds such a role.
 */
using System.Linq;


using System.Data;

using System.Web;



using COSystemLib.Base;



namespace RegisterManager.Activity

{
    public class CreditCheckDal

    {

        /// <summary>

        /// 当前人是否是审核人

        /// </summary>

        public static DataTable IsOrNotCheckPerson(string userId)

        {

            DataTable dt = new DataTable();

            long id;

            if (!long.TryParse(userId, out id))

            {

                // A non-numeric id gives an empty table, the same result as a user with no
                // matching role.
                return dt;

            }

            string sql = "select * from System_RoleUser ru WITH(NOLOCK) where UserID=" + id + " and RoleID in (select RoleID from System_Roles where RoleName like '%审核人%')";

            COSystemLib.DataSource.Query(sql, null, dt);

            return dt;

        }

    }

}
