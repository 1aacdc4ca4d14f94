/*
 * Deletes welfare claim rows by id and reads single configuration values from System_ParamValue
 * under parameter type 10403015. Each lookup runs its own query and returns the first column of
 * the first row, or an empty string when no row matches. GetFilePhysicalPath builds on
 * GetWebRootUrl by plain string joining. No state is kept between calls, so the methods can be
 * called in any order.
 */
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace RegisterManager.Welfare
{
    public class WelfareManage
    {

        /// <summary>
        /// 根据Id删除福利申领
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode deleteWelfare(string id)
        {
            // The id goes through the @id parameter instead of being spliced into the SQL text, so
            // any string value is passed as data.
            string sql = "delete from Register_Welfare where id=@id";
            ParameterList param = new ParameterList();
            param.addParameter("@id", id);
            return DataSource.Execute(sql, param);
        }


        /// <summary>
        /// 获取附件前台保存路径
        /// </summary>
        /// <returns></returns>
        public string GetFrontFileSaveUrl()
        {
            string sql = "select ParamValue from System_ParamValue where ParamValueID=3 and ParamTypeID=10403015";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                // The fixed upload folder is appended to the stored value, e.g. a stored value "X"
                // gives "X/ZwxMember/upload/".
                return dt.Rows[0][0].ToString() + "/ZwxMember/upload/";
            }
            // Callers get an empty string, not null, when the setting row is missing.
            return string.Empty;
        }


        /// <summary>
        /// 获取后台部署物理路径
        /// </summary>
        /// <returns></returns>
        public string GetWebRootUrl()
        {
            // The row is selected by its name column here, while the neighbouring lookups select
            // by ParamValueID.
            string sql = "select ParamValue from System_ParamValue where ParamValueName='后台地址' and ParamTypeID=10403015";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取后台虚拟目录
        /// </summary>
        /// <returns></returns>
        public string GetWebRootDirectoryName()
        {
            string sql = "select ParamValue from System_ParamValue where ParamValueID='10' and ParamTypeID=10403015";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            return string.Empty;
        }




        /// <summary>
        /// 根据数据库保存的相对路径获取文件物理路径
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public string GetFilePhysicalPath(string relativePath)
        {
            string diskUrl = GetWebRootUrl();
            // The two strings are joined with no separator added, so the stored root or the
            // relative path must carry it. For example, "D:\site\" plus "files\a.pdf" gives
            // "D:\site\files\a.pdf". If the root setting is missing, the result is just
            // relativePath.
            string filePhysicalPath = diskUrl + relativePath;
            return filePhysicalPath;
        }

        /// <summary>
        /// Looks up the setting by its name column and returns its value, or an empty string when
        /// no row matches.
        /// </summary>
        public string GetFrontWebUrl()
        {
            string sql = "select ParamValue from System_ParamValue where ParamValueName='协会网站网址' and ParamTypeID=10403015";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][0].ToString();
            }
            return string.Empty;
        }
    }
}
