/*
 * Three small data-access helpers over DataSource: one appends an operation-log row stamped with
 * the current back-office user, one reads that user's ID from the web session, and one lists the
 * values of a parameter type in display order.
 */
using System;
using System.Data;
using System.Web;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 系统操作日志（System_OperationLog）
    /// </summary>
    public class SystemOperationLog
    {
        public void add(string content)
        {
            ParameterList param = new ParameterList();
            // Size -1 lets SqlClient send the content as nvarchar(max), so long text is not cut to
            // a fixed length.
            param.addParameter("@UserID", SqlDbType.BigInt, 0, SystemUsers.UserID);
            param.addParameter("@Content", SqlDbType.NVarChar, -1, content);
            DataSource.Execute("insert into System_OperationLog(UserID,Content,OperateDate) values(@UserID,@Content,getdate())", param);
        }
    }

    /// <summary>
    /// 当前登录的后台用户
    /// </summary>
    public static class SystemUsers
    {
        public static long UserID
        {
            get
            {
                HttpContext context = HttpContext.Current;
                // A missing HttpContext and a missing session both give 0 rather than an
                // exception, so console callers log under user 0.
                return context == null || context.Session == null ? 0 : PublicFuction.CNullToInt64(context.Session["UserID"]);
            }
        }
    }

    /// <summary>
    /// 系统参数值（System_ParamValue）
    /// </summary>
    public class SystemParamValue
    {
        public DataTable queryParam(int paramId)
        {
            ParameterList param = new ParameterList();
            param.addParameter("@ParamTypeID", SqlDbType.VarChar, 20, paramId.ToString());
            DataTable dt = new DataTable();
            DataSource.Query("select * from System_ParamValue where ParamTypeID=@ParamTypeID order by OrderID", param, dt);
            return dt;
        }
    }
}
