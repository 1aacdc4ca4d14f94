/*
 * Reads rows from Register_member_MaterialInfo filtered by a raw SQL fragment that follows where
 * 1=1, so the fragment must begin with 'and' and may use alias a.
 */
using System.Data;
using System.Data.SqlClient;
using COSystemLib.Base;
using COSystemLib;
namespace RegisterManagerLib.CompanyMember
{
    public class MemberMaterialInfo
    {
        /// <summary>
        /// 获取报刊目录表数据
        /// </summary>
        public DataTable GetMaterialInfo(string condition)
        {
            string sql = "select * from Register_member_MaterialInfo a where 1=1 " + condition;
            DataTable dt = new DataTable();
            ReturnCode result = DataSource.Query(sql, null, dt);
            return dt;
        }
    }
}
