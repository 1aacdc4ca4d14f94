/*
 * Builds a fresh database by running every .sql script found under the nearest db folder, then
 * drives the library the way a web page would. It publishes one activity row, saves a company's
 * entry through AdvancedCommunity, reads it back by ID and by company name, and prints the menu
 * tree. The script run uses the same connection entry that DataSource reads, so every library call
 * after it sees the freshly built schema.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using RegisterManager;
using RegisterManager.Activity;

namespace RegisterManagerExample
{
    /// <summary>
    /// 示例：像网页一样使用本库。建一个新数据库（db/ 经 SQL Server 替身执行），为命令行给出的公司保存一条先进社区评选，
    /// 按编号读回，并列出菜单树。用法：RegisterManagerExample.exe 公司名称 [小区名称]
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("用法: RegisterManagerExample.exe 公司名称 [小区名称]");
                // Exit code 2 marks a usage error, kept apart from the 1 used when saving or
                // reading back fails.
                return 2;
            }
            // Without a second argument, the community name is the company name plus a fixed
            // suffix.
            string company = args[0], community = args.Length > 1 ? args[1] : company + "小区";

            // 新数据库：按路径顺序执行 db/ 下的全部脚本（如 sqlcmd 在 SQL Server 上那样）
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Sets the folder that a |DataDirectory| placeholder in a connection string expands
            // to, for providers that expand it, so such a database path lands next to the
            // executable.
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            // File.Delete does nothing when the file is absent, so the first run and every later
            // run both start from an empty database.
            File.Delete(Path.Combine(dir, "example.db"));
            // The loop below climbs one parent folder at a time until it finds one holding a db
            // subfolder; at the drive root GetDirectoryName returns null and Path.Combine then
            // throws.
            string root = dir;
            while (!Directory.Exists(Path.Combine(root, "db"))) root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[DataSource.ConnectionName];
            using (DbConnection cn = DbProviderFactories.GetFactory(cs.ProviderName).CreateConnection())
            {
                cn.ConnectionString = cs.ConnectionString;
                cn.Open();
                // Files from all subfolders run in ordinal path order, one command per file, so a
                // script's name and folder decide when it runs; uppercase letters sort before
                // lowercase.
                foreach (string file in Directory.GetFiles(Path.Combine(root, "db"), "*.sql", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    using (DbCommand cmd = cn.CreateCommand()) { cmd.CommandText = File.ReadAllText(file); cmd.ExecuteNonQuery(); }
            }

            // 后台：发布一项评选活动
            ParameterList param = new ParameterList();
            param.addParameter("@Title", DateTime.Now.Year + "年先进社区评选");
            DataTable published = new DataTable();
            // SCOPE_IDENTITY() in the same command returns the identity of the row just inserted,
            // which lands in the first cell of published.
            DataSource.Query("insert into WEB_Resource(KindID,Title,StartDate) values('10600122',@Title,getdate()) select SCOPE_IDENTITY()", param, published);
            string resourceId = published.Rows[0][0].ToString();

            // 企业填报：未登录会员（编号 0）记在临时帐号下
            AdvancedCommunity activity = new AdvancedCommunity("Register_AdvancedCommunity");
            Hashtable ht = new Hashtable { { "resourceId", resourceId }, { "EntName", company }, { "EntOrgCode", "" }, { "CommunityName", community } };
            long id = 0;
            // id is passed by reference and holds the new entry's ID after Save; the last argument
            // is the member ID.
            ReturnCode rc = activity.Save(ht, ref id, 0);
            Console.WriteLine("保存: Code=" + rc.Code + " 明细编号=" + id + (rc.Summary == "" ? "" : " " + rc.Summary));
            // Any code other than 100 ends the run with exit code 1 before anything is read back.
            if (rc.Code != 100) return 1;

            DataTable saved = activity.GetInfoByID(id.ToString());
            foreach (DataRow row in saved.Rows)
                Console.WriteLine("读回: 活动=" + row["Title"] + " 小区=" + row["CommunityName"] + " 状态=" + row["status"] + " 会员编号=" + row["MemberID"]);
            DataTable ofCompany = activity.GetInfoByQurey(" and B.EntName='" + PublicFuction.CStrToSqlStr(company) + "'");
            Console.WriteLine("企业 " + company + " 的评选: " + ofCompany.Rows.Count + " 条");

            Console.WriteLine("菜单:");
            DataTable menus = new WebMenu().query("");
            // Rows whose FatherMenuID is "0" print flush left and all others are indented two
            // spaces, which gives a two-level view.
            foreach (DataRow row in menus.Rows)
                Console.WriteLine((row["FatherMenuID"].ToString() == "0" ? "" : "  ") + row["MenuID"] + " " + row["MenuName"]);
            return saved.Rows.Count == 1 ? 0 : 1;
        }
    }
}
