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
        [Fact]
        public void SendPassMobile_queues_at_most_two_sms_a_day_and_SendPassQuestion_checks_the_manager_name()
        {
            Sql(@"insert into Register_Member(RegisterID,MemberName,Mobile,PassWord) values('wang','王五','13800001111','" + Pw + @"')
                  insert into Register_Member(RegisterID,MemberName,Mobile,PassWord) values('zhao','赵六','1380','" + Pw + @"')
                  insert into Register_CompanyMember(MemberID,Corporation,GeneralManager) values(1,'王法人','王总')
                  insert into System_ReportDefinition(MenuID,ReportName,ReportContent) values('10100005','找回密码','{RegisterID}:{DePassWord}')");
            var m = new Member();
            Assert.Equal("13800001111", m.SendPassMobile("wang").Summary);
            Assert.Equal(1, m.SendPassMobile("wang").Code);
            ReturnCode third = m.SendPassMobile("wang");
            Assert.Equal(-10, third.Code);
            Assert.Equal("操作失败。原因：手机短信找回密码，24小时内最多发送2次", third.Summary);
            Assert.Equal(-10, m.SendPassMobile("zhao").Code);
            DataTable sms = Rows("select Destination,MessageContent from CRM_MessageSend");
            Assert.Equal(2, sms.Rows.Count);
            Assert.Equal("wang:pw-123", sms.Rows[1]["MessageContent"]);

            ReturnCode byName = m.SendPassQuestion("wang", "", "王总");
            Assert.True(byName.Code > 0);
            Assert.Equal("pw-123", byName.Summary);
            Assert.Equal("pw-123", m.SendPassQuestion("wang", "王法人", "").Summary);
            ReturnCode wrong = m.SendPassQuestion("wang", "别人", "");
            Assert.Equal(-9010, wrong.Code);
            Assert.Equal("输入的账号和管理人员姓名不匹配", wrong.Summary);
        }

        [Fact]
        public void Member_lists_page_queries_and_statistics()
        {
            Sql(@"insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,OrderID) values('5','1','本科','1')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,OrderID) values('5','2','硕士','2')
                  insert into Register_Member(RegisterID,MemberName,MemberType,Education,Sex,Mobile,JobTitle,OtherJobTitle) values('a','甲',1,1,'男','139',0,'顾问')
                  insert into Register_Member(RegisterID,MemberName,MemberType,Education,Sex,Mobile) values('b','乙',2,2,'女','138')
                  insert into Register_Member(RegisterID,MemberName,MemberType,Education,Sex,Mobile) values('c','丙',2,1,'女','138')
                  insert into Register_CompanyMember(MemberID,StatusID) values(1,1)
                  insert into Register_CompanyMember_Status(MemberID,status,MemberType) values(1,6,3)");
            var m = new Member();
            int count;
            DataTable page = m.GetByQuery(1, 1, " and A.Education=1", "A.ID", out count);
            Assert.Equal(2, count);
            Assert.Equal("丙", Assert.Single(page.Rows.Cast<DataRow>())["MemberName"]);
            page = m.GetByQuery(0, 2, "", "", out count);
            Assert.Equal(3, count);
            Assert.Equal(new[] { "丙", "乙" }, page.Rows.Cast<DataRow>().Select(r => (string)r["MemberName"]));
            Assert.Equal("硕士", page.Rows[1]["EducationName"]);
            DataRow a = m.Query(" and A.RegisterID='a'").Rows[0];
            Assert.Equal("企业", a["MemberTypeName"]);
            Assert.Equal("顾问", a["JobTitleName"]);
            Assert.Equal(3, m.GetMemberType(" and A.ID=1"));
            Assert.Equal(1, m.GetMemberType(" and A.ID=2"));
            Assert.Equal(2, m.QueryMobile(" and b.MemberType=2 or b.ID=1").Rows.Count);
            DataTable sex = m.StatSex("");
            Assert.Equal(new[] { "女", "男" }, sex.Rows.Cast<DataRow>().Select(r => (string)r["sex"]));
            Assert.Equal(66.67m, sex.Rows[0]["rate"]);
            DataTable edu = m.StatEducation(" and z.MemberType=2");
            Assert.Equal(new[] { "本科", "硕士" }, edu.Rows.Cast<DataRow>().Select(r => (string)r["EducationName"]));
        }

        [Fact]
        public void GetRegisterMember_reports_the_students_of_registrations_by_condition()
        {
            Sql(@"insert into Register_TrainingClass(TrainingClassName,ResourceID) values('物业经理班',7)
                  insert into Register_ReportPrintMap(ResourceID,ViewDept) values(7,'3')
                  insert into Register_Member(RegisterID,MemberName,EntAddress) values('s1','学员甲','长江路1号')
                  insert into Register_Member(RegisterID,MemberName,EntAddress) values('s2','学员乙','长江路1号')
                  insert into Register_Member(RegisterID,MemberName,EntAddress) values('s3','学员丙','黄河路')
                  insert into Register_MemberRegister(RegisterID,MemberID,RegisterDate,Status,Content) values('R002',1,'2026-03-02',2,'春季')
                  insert into Register_MemberRegister(RegisterID,MemberID,RegisterDate,Status,Content) values('R001',3,'2026-03-01',1,'春季')
                  insert into Register_MemberRegisterTrainingClass(MemberRegisterID,TrainingClassID) values(1,1)
                  insert into Register_MemberRegisterTrainingClass(MemberRegisterID,TrainingClassID) values(2,1)
                  insert into Register_TrainingClassStudent(MemberID,MemberRegisterTrainingClassID,IsHotel) values(1,1,1)
                  insert into Register_TrainingClassStudent(MemberID,MemberRegisterTrainingClassID,IsHotel) values(2,1,0)
                  insert into Register_TrainingClassStudent(MemberID,MemberRegisterTrainingClassID,IsHotel) values(3,2,0)");
            var m = new Member();
            DataTable all = m.GetRegisterMember("春", "", "2026-03-01", "2026-03-02", "1", "", "", "", "", "3");
            Assert.Equal(new[] { "R001", "R002", "R002" }, all.Rows.Cast<DataRow>().Select(r => (string)r["RegisterID"]));
            Assert.Equal("物业经理班", all.Rows[0]["TrainingClassName"]);
            DataTable some = m.GetRegisterMember("", "长江", "", "", "", "2", "2", "0", "b.MemberName", "");
            Assert.Equal("学员乙", Assert.Single(some.Rows.Cast<DataRow>())["MemberName"]);
            Assert.Empty(m.GetRegisterMember("", "", "", "", "", "", "", "", "", "4").Rows);
        }

        [Fact]
        public void Member_phone_update_registration_type_and_add_or_edit()
        {
            Sql(@"insert into Register_Member(RegisterID,MemberName,Mobile) values('a','甲','139')
                  insert into Register_Member(RegisterID,MemberName,Mobile) values('b','乙','138')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10403015','0','4')");
            var m = new Member();
            var pl = new ParameterList();
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@ID", 1L);
            pl.addParameter("@Mobile", "138");
            Assert.Equal(-9010, m.UpPhoneMember(pl).Code);
            Assert.Equal("该手机号已被其他账号使用", pl.getParameter(0).Value);
            pl.getParameter(2).Value = "137";
            Assert.Equal(1, m.UpPhoneMember(pl).Code);
            Assert.Equal("137", m.GetMemberInfo(" and ID=1").Rows[0]["Mobile"]);

            Assert.Equal(4, m.GetRegType());
            var ht = new Hashtable { { "Mobile", "138" }, { "MemberName", "乙" }, { "CardID", "X1" }, { "Email", "b@example.com" } };
            Assert.Equal(100, m.AddOrEdit(ht, 0).Code);
            Assert.Equal(2, ht["ID"]);
            Assert.Equal("b@example.com", m.GetMemberById("2").Rows[0]["Email"]);
            ht = new Hashtable { { "Mobile", "136" }, { "MemberName", "丁" } };
            Assert.Equal(100, m.AddOrEdit(ht, 0).Code);
            Assert.Equal(3, ht["ID"]);
            Sql("insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10403015','9','1')");
            Assert.Equal(0, m.GetRegType());
        }
    }
}
