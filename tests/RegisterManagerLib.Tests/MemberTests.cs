using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using COSystemLib.Base;
using RegisterManager;
using RegisterManager.CompanyMember;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>会员账号与找回密码、从业人员、学习中心、资料征订与快递记录</summary>
    public class MemberTests : DatabaseTest
    {
        private static readonly string Pw = PublicFuction.Encrypt("pw-123");

        private static long Id(string sql) { return Convert.ToInt64(Rows(sql).Rows[0][0]); }

        [Fact]
        public void Member_add_encrypts_refuses_a_duplicate_account_edits_changes_password_and_deletes()
        {
            Sql("insert into Register_MemberCompany(MemberCompanyID,MemberCompanyName) values('C1','甲公司')");
            WebSession("UserID", 9L);
            var m = new Member();
            ReturnCode rc = m.Add(new Hashtable { { "RegisterID", "li" }, { "MemberName", "李四" }, { "PassWord", "old" }, { "MemberType", "2" }, { "WorkCompany", "甲公司" } });
            Assert.True(rc.Code > 0, rc.Summary);
            DataRow row = m.GetMemberById(rc.Code.ToString()).Rows[0];
            Assert.Equal(PublicFuction.Encrypt("old"), row["PassWord"]);
            Assert.Equal("li", row["CardID"]);
            Assert.Equal(1, Convert.ToInt32(row["IsMember"]));
            Assert.Equal("AAA", row["MAC"]); Assert.Equal("127.0.0.1", row["IP"]);
            Assert.Equal(rc.Code, m.ChkMember("li"));
            ReturnCode dup = m.Add(new Hashtable { { "RegisterID", "li" } });
            Assert.Equal(-10, dup.Code);
            Assert.Equal("已经存在账号li", dup.Summary);

            WebSession("UserID", 9L, "WEBUserID", rc.Code.ToString());
            Assert.Equal(-20, m.PassWord("wrong", "new").Code);
            Assert.Equal(100, m.PassWord("old", "new").Code);
            Assert.Equal(100, m.Edit(new Hashtable { { "MemberName", "李小四" }, { "Email", "" } }, rc.Code.ToString()).Code);
            row = m.GetMember();
            Assert.Equal(PublicFuction.Encrypt("new"), row["PassWord"]);
            Assert.Equal("李小四", row["MemberName"]);
            Assert.Equal(DBNull.Value, row["Email"]);
            Assert.Equal("会员单位", row["IsMemberName"]);
            Assert.Equal("修改会员注册信息:李小四,学习班编号:" + rc.Code, Rows("select Content from System_OperationLog where UserID=9").Rows[0][0]);

            Sql("insert into Register_CompanyMember_Status(MemberID,status) values(" + rc.Code + ",1)");
            Assert.StartsWith("-100#", m.Del(rc.Code.ToString()));
            Sql("delete from Register_CompanyMember_Status");
            Assert.StartsWith("100#", m.Del(rc.Code.ToString()));
            Assert.Equal(-1, m.ChkMember("li"));
        }

        [Fact]
        public void SendPass_mails_the_password_by_the_default_text_then_by_the_template()
        {
            Sql("insert into Register_Member(RegisterID,MemberName,Email,PassWord) values('zhang','张三','zhang@example.com','" + Pw + "')");
            WebSession();
            string dir = Path.Combine(Directory, "maildir");
            if (System.IO.Directory.Exists(dir)) System.IO.Directory.Delete(dir, true);
            var server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:28025 -c aiosmtpd.handlers.Mailbox " + dir) { UseShellExecute = false });
            try
            {
                for (int i = 0; i < 100; i++)
                {
                    try { using (new System.Net.Sockets.TcpClient("127.0.0.1", 28025)) break; }
                    catch (System.Net.Sockets.SocketException) { System.Threading.Thread.Sleep(100); }
                }
                var m = new Member();
                ReturnCode rc = m.SendPass("zhang");
                Assert.True(rc.Code > 0, rc.Summary);
                Assert.Equal("zhang@example.com", rc.Summary);
                Sql("insert into System_ReportDefinition(MenuID,ReportName,ReportContent) values('10100005','找回密码','{MemberName}的密码是{DePassWord}')");
                Assert.True(m.SendPass("zhang").Code > 0);
                ReturnCode unknown = m.SendPass("nobody");
                Assert.Equal(-10, unknown.Code);
                Assert.Equal("系统中不存在此用户名", unknown.Summary);
            }
            finally { server.Kill(); server.WaitForExit(); }
            var mails = System.IO.Directory.GetFiles(Path.Combine(dir, "new")).Select(File.ReadAllText).ToList();
            Assert.Equal(2, mails.Count);
            string subject = "=?utf-8?Q?" + string.Concat(Encoding.UTF8.GetBytes("忘记密码").Select(b => "=" + b.ToString("X2"))) + "?=";
            Assert.All(mails, t => Assert.Contains("To: zhang@example.com", t));
            Assert.All(mails, t => Assert.Contains("Subject: " + subject, t));
            var bodies = mails.Select(t => Encoding.UTF8.GetString(Convert.FromBase64String(t.Substring(t.IndexOf("\n\n") + 2).Trim()))).ToList();
            Assert.Contains(bodies, b => b.Contains("登录名为：zhang，密码：pw-123") && b.Contains("http://localhost/default.aspx"));
            Assert.Contains("张三的密码是pw-123", bodies);
        }
    }
}
