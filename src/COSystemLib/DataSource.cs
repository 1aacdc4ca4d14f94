/*
 * Every public method funnels into Run. Run opens a new connection per call from the configured
 * provider, copies the caller's ParameterList onto a provider-neutral command, runs a delegate,
 * and writes output values back into the list. Query and Execute pass Fill as that delegate.
 * RunProc wraps Fill so that the procedure's return value becomes the code.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>
    /// 数据访问：连接串与提供程序取自调用方配置文件的 connectionStrings["ConnectionString"]
    /// （生产为 System.Data.SqlClient）。Query/Execute 成功 Code=100；RunProc 的 Code 为存储过程的返回值；
    /// 数据库错误返回负 Code，错误信息在 Summary。
    /// </summary>
    public static class DataSource
    {
        public const string ConnectionName = "ConnectionString";

        /// <summary>
        /// A missing entry throws ConfigurationErrorsException instead of returning a code; a blank
        /// provider name falls back to SqlClient.
        /// </summary>
        private static DbProviderFactory Factory(out string connectionString)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[ConnectionName];
            if (cs == null) throw new ConfigurationErrorsException("缺少连接串 " + ConnectionName);
            connectionString = cs.ConnectionString;
            return DbProviderFactories.GetFactory(string.IsNullOrEmpty(cs.ProviderName) ? "System.Data.SqlClient" : cs.ProviderName);
        }

        /// <summary>
        /// Parameters are copied before the connection opens. Open and the work both sit inside the
        /// try, so a connection failure and a statement failure alike give Code -1. Exceptions of
        /// other types, including the one from Factory, reach the caller.
        /// </summary>
        private static ReturnCode Run(string text, CommandType type, ParameterList parameters, Func<DbProviderFactory, DbCommand, int> work)
        {
            ReturnCode rc = new ReturnCode();
            string connectionString;
            DbProviderFactory factory = Factory(out connectionString);
            using (DbConnection cn = factory.CreateConnection())
            using (DbCommand cmd = cn.CreateCommand())
            {
                cn.ConnectionString = connectionString;
                cmd.CommandText = text;
                cmd.CommandType = type;
                int count = parameters == null ? 0 : parameters.ParametersCount;
                for (int i = 0; i < count; i++)
                {
                    SqlParameter sp = parameters.getParameter(i);
                    DbParameter p = cmd.CreateParameter();
                    p.ParameterName = sp.ParameterName;
                    p.DbType = sp.DbType;
                    p.Size = sp.Size;
                    p.Direction = sp.Direction;
                    // A null value is sent as DBNull.Value, that is, SQL NULL.
                    p.Value = sp.Value ?? DBNull.Value;
                    cmd.Parameters.Add(p);
                }
                try
                {
                    cn.Open();
                    rc.Code = work(factory, cmd);
                }
                catch (DbException ex)
                {
                    rc.Code = -1;
                    rc.Summary = ex.Message;
                    // Returning here skips the copy-back, so after a failure the output parameters
                    // keep the caller's values.
                    return rc;
                }
                for (int i = 0; i < count; i++)
                {
                    // cmd.Parameters[i] matches parameters index i because both were filled in the
                    // same order; RunProc's return parameter is appended after all of them.
                    if (parameters.getParameter(i).Direction != ParameterDirection.Input)
                        parameters.getParameter(i).Value = cmd.Parameters[i].Value;
                }
            }
            return rc;
        }

        private static int Fill(DbProviderFactory factory, DbCommand cmd, DataSet ds, DataTable dt)
        {
            using (DbDataAdapter da = factory.CreateDataAdapter())
            {
                da.SelectCommand = cmd;
                // A DataSet wins over a DataTable; with neither, the statement runs as a non-query
                // and its row count is dropped.
                if (ds != null) da.Fill(ds); else if (dt != null) da.Fill(dt); else cmd.ExecuteNonQuery();
            }
            // The code is 100 whatever the statement did, including when it touches zero rows.
            return 100;
        }

        public static ReturnCode Query(string sql, DataSet ds)
        {
            return Query(sql, null, ds);
        }

        public static ReturnCode Query(string sql, ParameterList parameters, DataSet ds)
        {
            return Run(sql, CommandType.Text, parameters, (f, cmd) => Fill(f, cmd, ds, null));
        }

        public static ReturnCode Query(string sql, ParameterList parameters, DataTable dt)
        {
            return Run(sql, CommandType.Text, parameters, (f, cmd) => Fill(f, cmd, null, dt));
        }

        public static ReturnCode QueryDataSet(string sql, ParameterList parameters, DataSet ds)
        {
            return Query(sql, parameters, ds);
        }

        public static ReturnCode Execute(string sql, ParameterList parameters)
        {
            return Run(sql, CommandType.Text, parameters, (f, cmd) => Fill(f, cmd, null, null));
        }

        public static ReturnCode RunProc(string procName, ParameterList parameters)
        {
            return RunProc(procName, parameters, null, null);
        }

        public static ReturnCode RunProc(string procName, ParameterList parameters, DataSet ds)
        {
            return RunProc(procName, parameters, ds, null);
        }

        public static ReturnCode RunProc(string procName, ParameterList parameters, DataTable dt)
        {
            return RunProc(procName, parameters, null, dt);
        }

        private static ReturnCode RunProc(string procName, ParameterList parameters, DataSet ds, DataTable dt)
        {
            return Run(procName, CommandType.StoredProcedure, parameters, (f, cmd) =>
            {
                // Added inside the work delegate, after Run has copied the caller's parameters, so
                // it sits beyond the range of the copy-back loop.
                DbParameter ret = cmd.CreateParameter();
                ret.ParameterName = "@RETURN_VALUE";
                ret.DbType = DbType.Int32;
                ret.Direction = ParameterDirection.ReturnValue;
                cmd.Parameters.Add(ret);
                Fill(f, cmd, ds, dt);
                // The procedure's RETURN value replaces Fill's 100: a procedure ending in RETURN 5
                // gives Code 5, and under SQL Server one without RETURN gives 0.
                return PublicFuction.CNullToInt(ret.Value);
            });
        }
    }
}
