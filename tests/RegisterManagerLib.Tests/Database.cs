using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RegisterManagerLib.Tests
{
    /// <summary>
    /// 每个测试从新数据库开始：db/ 下的脚本经 SQL Server 替身执行一次得到模板，之后每次复制模板文件。
    /// 库的 DataSource 经测试项目 App.config 指向 |DataDirectory|registermanager-test.db。
    /// </summary>
    public abstract class DatabaseTest
    {
        /// <summary>
        /// Null until a template has been built; it is assigned only after Run returns, so a
        /// failing script leaves it null and the next test tries the build again.
        /// </summary>
        private static string template;
        /// <summary>
        /// The process ID in the folder name keeps concurrent test processes from sharing one
        /// database file.
        /// </summary>
        protected static readonly string Directory = Path.Combine(Path.GetTempPath(), "registermanager-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        protected DatabaseTest()
        {
            if (template == null)
            {
                // Mono 的 System.Web 一经使用（会话、SOAP 客户端）即只读“宿主”应用目录的 Web.config（连接串、邮件设置）：像宿主那样告知应用目录
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
                AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
                System.IO.Directory.CreateDirectory(Directory);
                // The trailing separator makes |DataDirectory|registermanager-test.db resolve to a
                // file inside Directory, and it is set before the first connection is opened.
                AppDomain.CurrentDomain.SetData("DataDirectory", Directory + Path.DirectorySeparatorChar);
                string path = Path.Combine(Directory, "template.db");
                Run(path, Scripts());
                template = path;
            }
            // Overwrite is true, so each test discards whatever the previous test wrote.
            File.Copy(template, Path.Combine(Directory, "registermanager-test.db"), true);
            // Clears any session a previous test installed with WebSession; a test that needs one
            // sets it again.
            System.Web.HttpContext.Current = null;
        }

        /// <summary>db/ 下的全部 .sql，按路径排序（表、数据、函数、存储过程）</summary>
        public static IEnumerable<string> Scripts()
        {
            // Climbs parent directories from the output folder until one contains db/. Ordinal
            // ordering keeps the script sequence the same under any culture.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.Directory.Exists(Path.Combine(dir, "db"))) dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return System.IO.Directory.GetFiles(Path.Combine(dir, "db"), "*.sql", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal);
        }

        private static void Run(string database, IEnumerable<string> files)
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory("SqlServerStandIn");
            using (DbConnection cn = factory.CreateConnection())
            {
                cn.ConnectionString = "Data Source=" + database;
                cn.Open();
                foreach (string file in files)
                    using (DbCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = File.ReadAllText(file);
                        // Each file runs as one batch; a failure is rethrown with the script's
                        // path so the broken file is named in the test output.
                        try { cmd.ExecuteNonQuery(); }
                        catch (DbException ex) { throw new InvalidOperationException(file + ": " + ex.Message, ex); }
                    }
            }
        }

        /// <summary>测试自己的数据：执行一段 T-SQL，失败即报错</summary>
        protected static void Sql(string sql)
        {
            ReturnCode rc = DataSource.Execute(sql, null);
            // Code 100 is what these helpers treat as success; Summary becomes the assertion
            // message otherwise.
            Assert.True(rc.Code == 100, rc.Summary);
        }

        /// <summary>像网页一样设置 HttpContext.Current：请求与会话（如 UserID、WEBUserID）</summary>
        protected static void WebSession(params object[] keysAndValues)
        {
            var context = new System.Web.HttpContext(new Request());
            var session = new System.Web.SessionState.HttpSessionStateContainer("test", new System.Web.SessionState.SessionStateItemCollection(),
                new System.Web.HttpStaticObjectsCollection(), 20, true, System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false);
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(context, session);
            // Arguments are read as key/value pairs, e.g. ("UserID", "12") stores "12" under
            // UserID; a trailing unpaired key is ignored.
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2) context.Session[(string)keysAndValues[i]] = keysAndValues[i + 1];
            System.Web.HttpContext.Current = context;
        }

        /// <summary>http://localhost/default.aspx，来自 127.0.0.1（REMOTE_ADDR 等服务器变量由工作请求给出）</summary>
        private sealed class Request : System.Web.Hosting.SimpleWorkerRequest
        {
            /// <summary>
            /// Page default.aspx with an empty query string, writing output to a throwaway
            /// StringWriter; only the server name is overridden.
            /// </summary>
            public Request() : base("default.aspx", "", new StringWriter()) { }
            public override string GetServerName() { return "localhost"; }
        }

        protected static System.Data.DataTable Rows(string sql)
        {
            var dt = new System.Data.DataTable();
            ReturnCode rc = DataSource.Query(sql, null, dt);
            Assert.True(rc.Code == 100, rc.Summary);
            return dt;
        }
    }
}
