/*
 * Exercises the member registry classes against a database. Each test seeds tables with raw SQL
 * through the inherited Sql helper, sets session values where a call needs a current user, then
 * drives one business class and checks its return codes, stored rows and returned tables. The
 * small static helpers turn key/value pairs into Hashtables and flatten rows or columns into
 * strings, so a whole result can be compared in one assertion; PractitionerTests imports them
 * statically. Member ID 1 already exists, so the first member a test inserts gets ID 2, and every
 * asserted ID follows the order of inserts within the test.
 */
using System;
using System.Collections;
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
        /// <summary>
        /// Seeded members store their password already encrypted, so the retrieval tests can expect
        /// the plain text pw-123 in the mails and messages they produce.
        /// </summary>
        private static readonly string Pw = PublicFuction.Encrypt("pw-123");
        /// <summary>
        /// Success reply of the practitioner methods, compared as an exact string, so key order,
        /// spacing and the message text must all match.
        /// </summary>
        private const string Ok = "{\"code\":200,\"msg\":\"操作成功！\"}";

        /// <summary>
        /// Takes alternating keys and values, so H("a","1","b","2") gives a→1, b→2. A repeated key
        /// keeps its last value, and an odd argument count throws IndexOutOfRangeException when it
        /// reads the missing value.
        /// </summary>
        internal static Hashtable H(params string[] kv) { var h = new Hashtable(); for (int i = 0; i < kv.Length; i += 2) h[kv[i]] = kv[i + 1]; return h; }
        /// <summary>
        /// Returns one column from every row, in row order. Convert.ToString turns DBNull into an
        /// empty string, so null cells compare equal to "".
        /// </summary>
        internal static string[] Col(DataTable dt, string c) { return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[c])).ToArray(); }
        /// <summary>
        /// Joins the named columns of one row with '|'; a row with A=1 and a null B gives "1|".
        /// </summary>
        internal static string V(DataRow r, params string[] c) { return string.Join("|", c.Select(x => Convert.ToString(r[x]))); }
        /// <summary>
        /// Joins code and summary with a space, so one assertion checks both, e.g. "-10 " followed
        /// by the message.
        /// </summary>
        internal static string Rc(ReturnCode rc) { return rc.Code + " " + rc.Summary; }
        /// <summary>
        /// Reads the first column of the first row as a string; a query that returns no rows throws
        /// instead of returning empty.
        /// </summary>
        private static string Q(string sql) { return Convert.ToString(Rows(sql).Rows[0][0]); }

        [Fact]
        public void Member_add_duplicate_edit_password_delete()
        {
            // The member company has the same name as the WorkCompany passed to Add, and the new
            // member is expected back with IsMember 1 and IsMemberName set to member unit.
            Sql("insert into Register_MemberCompany(MemberCompanyID,MemberCompanyName) values('C1','甲公司')");
            // Operator 9 is the user that the operation log is filtered by further down.
            WebSession("UserID", 9L);
            var m = new Member();
            ReturnCode rc = m.Add(H("RegisterID", "li", "MemberName", "李四", "PassWord", "old", "MemberType", "2", "WorkCompany", "甲公司"));
            // On success Add returns the new member ID in Code rather than 100.
            string id = rc.Code.ToString();
            // The stored row is expected to hold the encrypted password, the account copied into
            // CardID, and fixed MAC and IP values.
            Assert.Equal(PublicFuction.Encrypt("old") + "|li|1|AAA|127.0.0.1", V(m.GetMemberById(id).Rows[0], "PassWord", "CardID", "IsMember", "MAC", "IP"));
            // ChkMember returns the member ID for an existing account and -1 once the account is
            // gone, as the final check shows.
            Assert.Equal(rc.Code, m.ChkMember("li"));
            // A repeated RegisterID is refused with -10 before any other field is looked at, which
            // is why the Hashtable holds nothing else.
            Assert.Equal("-10 已经存在账号li", Rc(m.Add(H("RegisterID", "li"))));
            Assert.Equal("-10 用户已超时,请重新登录!", Rc(m.PassWord("old", "new"))); // 会话中已没有 WEBUserID

            // With WEBUserID set to the new ID, PassWord, Edit and GetMember act on that member.
            WebSession("UserID", 9L, "WEBUserID", id);
            // The old password is compared first; a mismatch returns -20 and leaves the stored
            // password unchanged.
            Assert.Equal("-20 旧密码不正确!", Rc(m.PassWord("wrong", "new")));
            Assert.Equal(100, m.PassWord("old", "new").Code);
            // Edit takes the member ID as a separate argument. It also writes an operation-log
            // line under operator 9 that names the member and the ID.
            Assert.Equal(100, m.Edit(H("MemberName", "李小四", "Email", ""), id).Code);
            Assert.Equal(PublicFuction.Encrypt("new") + "|李小四||会员单位", V(m.GetMember(), "PassWord", "MemberName", "Email", "IsMemberName"));
            Assert.Equal("修改会员注册信息:李小四,学习班编号:" + id, Q("select Content from System_OperationLog where UserID=9"));
            // MealsStr holds one digit per flag, lunch first, so IsLunch 1 and IsDinner 0 give
            // "10".
            Assert.Equal(100, m.Edit2(H("IsLunch", "1", "IsDinner", "0"), id).Code);
            Assert.Equal("10", Q("select MealsStr from Register_Member where ID=" + id));

            // A status row for the member makes Del refuse, and its string result then starts with
            // -100#.
            Sql("insert into Register_CompanyMember_Status(MemberID,status) values(" + id + ",1)");
            Assert.StartsWith("-100#", m.Del(id));
            // Clearing the status rows unblocks the delete, and a second member is added so Del
            // can be called with a comma-separated list of IDs.
            Sql("delete from Register_CompanyMember_Status insert into Register_Member(RegisterID) values('wu')");
            Assert.StartsWith("100#", m.Del(id + "," + m.ChkMember("wu")));
            // After the delete, ChkMember returns -1 for both accounts.
            Assert.Equal(new[] { -1, -1 }, new[] { m.ChkMember("li"), m.ChkMember("wu") });
        }

        [Fact]
        public void SendPass_mails_default_text_then_template()
        {
            Sql("insert into Register_Member(RegisterID,MemberName,Email,PassWord) values('zhang','张三','zhang@example.com','" + Pw + "')");
            WebSession();
            // The mail directory is removed before the server starts, so only mails from this run
            // are counted.
            string dir = Path.Combine(Directory, "maildir");
            if (System.IO.Directory.Exists(dir)) System.IO.Directory.Delete(dir, true);
            // 本机邮件服务器（App.config 的 system.net/mailSettings/smtp 指向 127.0.0.1:28025），收到的邮件存入 Maildir
            var server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:28025 -c aiosmtpd.handlers.Mailbox " + dir) { UseShellExecute = false });
            try
            {
                // Waits for the SMTP server by trying to connect up to 100 times, 100 ms apart
                // (about ten seconds). If it never answers, the loop ends quietly and the test
                // goes on.
                for (int i = 0; i < 100; i++)
                    try { using (new System.Net.Sockets.TcpClient("127.0.0.1", 28025)) break; }
                    catch (System.Net.Sockets.SocketException) { System.Threading.Thread.Sleep(100); }
                var m = new Member();
                // With no report template the default text is sent, and the summary is the
                // recipient address.
                Assert.Equal("1 zhang@example.com", Rc(m.SendPass("zhang")));
                // Once a template exists under this menu ID, the next mail uses it, with
                // {MemberName} and {DePassWord} filled in.
                Sql("insert into System_ReportDefinition(MenuID,ReportName,ReportContent) values('10100005','找回密码','{MemberName}的密码是{DePassWord}')");
                Assert.Equal(1, m.SendPass("zhang").Code);
                // An unknown account sends nothing, which is why exactly two mails are expected.
                Assert.Equal("-10 系统中不存在此用户名", Rc(m.SendPass("nobody")));
            }
            finally { server.Kill(); server.WaitForExit(); }
            // Maildir places delivered messages in its new subfolder, one file per mail.
            var mails = System.IO.Directory.GetFiles(Path.Combine(dir, "new")).Select(File.ReadAllText).ToList();
            Assert.Equal(2, mails.Count);
            // RFC 2047 Q-encoding writes each UTF-8 byte as =XX in upper-case hex. Every character
            // of this subject is non-ASCII, so every byte is encoded.
            string subject = "Subject: =?utf-8?Q?" + string.Concat(Encoding.UTF8.GetBytes("忘记密码").Select(b => "=" + b.ToString("X2"))) + "?=";
            Assert.All(mails, t => Assert.True(t.Contains("To: zhang@example.com") && t.Contains(subject)));
            // The body is taken after the first blank line and decoded as a single base64 block of
            // UTF-8. This assumes LF line endings in the stored file.
            var bodies = mails.Select(t => Encoding.UTF8.GetString(Convert.FromBase64String(t.Substring(t.IndexOf("\n\n") + 2).Trim()))).ToList();
            // The default text carries the account, the decrypted password and the site's default
            // page.
            Assert.Contains(bodies, b => b.Contains("登录名为：zhang，密码：pw-123") && b.Contains("http://localhost/default.aspx"));
            Assert.Contains("张三的密码是pw-123", bodies);
        }

        [Fact]
        public void SendPassMobile_two_sms_a_day_and_SendPassQuestion()
        {
            // Member 2 has an 11-digit mobile and member 3 a four-digit one. The company row for
            // member 2 supplies the legal-person and manager names that SendPassQuestion compares
            // against.
            Sql(@"insert into Register_Member(RegisterID,MemberName,Mobile,PassWord) values('wang','王五','13800001111','" + Pw + @"'),('zhao','赵六','1380','" + Pw + @"')
                  insert into Register_CompanyMember(MemberID,Corporation,GeneralManager) values(2,'王法人','王总')
                  insert into System_ReportDefinition(MenuID,ReportName,ReportContent) values('10100005','找回密码','{RegisterID}:{DePassWord}')");
            var m = new Member();
            // The summary is the mobile number the SMS went to.
            Assert.Equal("1 13800001111", Rc(m.SendPassMobile("wang")));
            Assert.Equal(1, m.SendPassMobile("wang").Code);
            // The third request for the same account within 24 hours is refused, so each account
            // gets at most two SMS a day.
            Assert.Equal("-10 操作失败。原因：手机短信找回密码，24小时内最多发送2次", Rc(m.SendPassMobile("wang")));
            // Member 3 with the short number also gets -10, and nothing is queued for it.
            Assert.Equal(-10, m.SendPassMobile("zhao").Code);
            // Each accepted SMS is stored as a CRM_MessageSend row filled from the template, so
            // exactly two identical rows are expected.
            Assert.Equal(new[] { "wang:pw-123", "wang:pw-123" }, Col(Rows("select MessageContent from CRM_MessageSend"), "MessageContent"));

            // The second argument is matched against Corporation and the third against
            // GeneralManager. Either one alone is enough, and the plain password comes back in
            // Summary.
            Assert.Equal("1 pw-123", Rc(m.SendPassQuestion("wang", "", "王总")));
            Assert.Equal("1 pw-123", Rc(m.SendPassQuestion("wang", "王法人", "")));
            Assert.Equal("-9010 输入的账号和管理人员姓名不匹配", Rc(m.SendPassQuestion("wang", "别人", "")));
        }

        [Fact]
        public void Member_lists_pages_statistics()
        {
            // Education values 1 and 2 are replaced so EducationName is predictable. Member 2 is
            // type 1 with JobTitle 0 and a custom title, and members 3 and 4 are type 2. The
            // status row gives member 2 MemberType 3.
            Sql(@"delete from System_ParamValue where ParamTypeID='5' insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,OrderID) values('5','1','本科','1'),('5','2','硕士','2')
                  insert into Register_Member(RegisterID,MemberName,MemberType,Education,Sex,Mobile,JobTitle,OtherJobTitle) values('a','甲',1,1,'男','139',0,'顾问')
                  insert into Register_Member(RegisterID,MemberName,MemberType,Education,Sex,Mobile) values('b','乙',2,2,'女','138'),('c','丙',2,1,'女','138')
                  insert into Register_CompanyMember(MemberID,StatusID) values(2,1)
                  insert into Register_CompanyMember_Status(MemberID,status,MemberType) values(2,6,3)");
            var m = new Member();
            int count;
            Assert.Equal(new[] { "丙" }, Col(m.GetByQuery(1, 1, " and A.Education=1", "A.ID", out count), "MemberName"));
            // count is the total number of matching rows: the two education-1 members, not the
            // one-row page.
            Assert.Equal(2, count);
            DataTable page = m.GetByQuery(0, 2, "", "", out count);
            Assert.Equal(4, count); // 含库中的上物协临时帐号
            // EducationName is looked up from the type 5 parameter values seeded above.
            Assert.Equal(new[] { "丙|本科", "乙|硕士" }, page.Rows.Cast<DataRow>().Select(r => V(r, "MemberName", "EducationName")));
            // A JobTitle of 0 is expected to show OtherJobTitle as the job title name.
            Assert.Equal("企业|顾问", V(m.Query(" and A.RegisterID='a'").Rows[0], "MemberTypeName", "JobTitleName"));
            // Member 2 takes type 3 from its status row; member 3 has no status row and is
            // expected to report 1.
            Assert.Equal(new[] { 3, 1 }, new[] { m.GetMemberType(" and A.ID=2"), m.GetMemberType(" and A.ID=3") });
            Assert.Equal(2, m.QueryMobile(" and b.MemberType=2 or b.ID=2").Rows.Count);
            // rate is each group's percentage to two decimals: 2 of 3 gives 66.67 and 1 of 3 gives
            // 33.33.
            Assert.Equal(new[] { "女|2|66.67", "男|1|33.33" }, m.StatSex(" and z.ID<>1").Rows.Cast<DataRow>().Select(r => V(r, "sex", "amount", "rate"))); // 不计库中的上物协临时帐号（ID 1）
            // Each education held by a type-2 member appears once.
            Assert.Equal(new[] { "本科", "硕士" }, Col(m.StatEducation(" and z.MemberType=2"), "EducationName"));
        }

        [Fact]
        public void QueryComPanyInfo_lists_association_members_by_register_type()
        {
            // Only the individual-member and property-company register types are expected; the
            // third row's type is left out. The individual row takes its company from the member
            // record and has no district, while the company row uses CompanyName and CompanyCity.
            Sql(@"insert into Register_Member(RegisterID,MemberName,WorkCompany) values('p1','赵六','丁物业')
                  insert into Register_CompanyMember(MemberID,RegisterType,CompanyName,CompanyCity,ContactMobile) values(2,'武汉协会个人会员','赵六','','139'),(0,'武汉协会物业企业','甲物业','江岸',''),(0,'其他','乙物业','','')");
            DataTable dt = new Member().QueryComPanyInfo(" order by A.ID");
            Assert.Equal(new[] { "丁物业||赵六|139", "甲物业|江岸||" }, dt.Rows.Cast<DataRow>().Select(r => V(r, "WorkCompany", "District", "MemberName", "Mobile")));
        }

        [Fact]
        public void GetRegisterMember_report()
        {
            // Class 1 belongs to resource 7, which department 3 is mapped to view. Registration
            // R002 (member 2) has two students and R001 (member 4) has one.
            Sql(@"insert into Register_TrainingClass(TrainingClassName,ResourceID) values('物业经理班',7)
                  insert into Register_ReportPrintMap(ResourceID,ViewDept) values(7,'3')
                  insert into Register_Member(RegisterID,MemberName,EntAddress) values('s1','学员甲','长江路1号'),('s2','学员乙','长江路1号'),('s3','学员丙','黄河路')
                  insert into Register_MemberRegister(RegisterID,MemberID,RegisterDate,Status,Content) values('R002',2,'2026-03-02',2,'春季'),('R001',4,'2026-03-01',1,'春季')
                  insert into Register_MemberRegisterTrainingClass(MemberRegisterID,TrainingClassID) values(1,1),(2,1)
                  insert into Register_TrainingClassStudent(MemberID,MemberRegisterTrainingClassID,IsHotel) values(2,1,1),(3,1,0),(4,2,0)");
            var m = new Member();
            // One row per student, ordered by registration; department 3 matches the class's print
            // mapping.
            DataTable all = m.GetRegisterMember("春", "", "2026-03-01", "2026-03-02", "1", "", "", "", "", "3");
            Assert.Equal(new[] { "R001|物业经理班", "R002|物业经理班", "R002|物业经理班" }, all.Rows.Cast<DataRow>().Select(r => V(r, "RegisterID", "TrainingClassName")));
            // Only the student on R002 with IsHotel 0 whose address contains the filter text is
            // expected.
            Assert.Equal(new[] { "学员乙" }, Col(m.GetRegisterMember("", "长江", "", "", "", "2", "2", "0", "b.MemberName", ""), "MemberName"));
            // Department 4 has no print mapping for the resource, so nothing is returned.
            Assert.Empty(m.GetRegisterMember("", "", "", "", "", "", "", "", "", "4").Rows);
        }

        [Fact]
        public void Member_phone_regtype_add_or_edit()
        {
            Sql(@"insert into Register_Member(RegisterID,MemberName,Mobile) values('a','甲','139'),('b','乙','138')
                  delete from System_ParamValue where ParamTypeID='10403015' insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10403015','0','4')");
            var m = new Member();
            var pl = new ParameterList();
            // @ErrMsg is added first because it is read back by index 0 after the call; @Mobile
            // ends up at index 2.
            pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pl.addParameter("@ID", 2L);
            pl.addParameter("@Mobile", "138");
            // Mobile 138 already belongs to member 3, so moving member 2 to it fails with -9010
            // and the message is written to @ErrMsg.
            Assert.Equal(-9010, m.UpPhoneMember(pl).Code);
            Assert.Equal("该手机号已被其他账号使用", pl.getParameter(0).Value);
            // Index 2 is @Mobile; changing its value reuses the same list for the retry.
            pl.getParameter(2).Value = "137";
            Assert.Equal(1, m.UpPhoneMember(pl).Code);
            Assert.Equal("137", m.GetMemberInfo(" and ID=2").Rows[0]["Mobile"]);

            // GetRegType is expected to return the value stored under ParamValueID 0 for this
            // parameter type.
            Assert.Equal(4, m.GetRegType());
            Hashtable b = H("Mobile", "138", "MemberName", "乙", "CardID", "X1", "Email", "b@example.com"), d = H("Mobile", "136", "MemberName", "丁");
            // With ID 0, AddOrEdit matches on mobile: the first table updates existing member 3
            // and the second adds member 4. Each Hashtable gets the resulting ID written back.
            Assert.Equal(new[] { 100, 100 }, new[] { m.AddOrEdit(b, 0).Code, m.AddOrEdit(d, 0).Code });
            Assert.Equal(new object[] { 3, 4 }, new[] { b["ID"], d["ID"] });
            Assert.Equal("b@example.com", m.GetMemberById("3").Rows[0]["Email"]);
            Sql("insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10403015','9','1')");
            // A second value for the same parameter type changes the result to 0.
            Assert.Equal(0, m.GetRegType());
        }

        [Fact]
        public void MemberPracticing_register_lists_audit()
        {
            WebSession("UserID", 9L);
            var p = new MemberPracticing();
            // Success returns the Ok JSON, and the creator is taken from session user 9.
            Assert.Equal(Ok, p.AddPracticing("2", "P01", "pr01", "王工", "pw", "王工程师", "高级工程师", "13900000000"));
            Assert.Equal(Ok, p.AddPracticing("2", "P02", "pr02", "李工", "pw", "李工程师", "工程师", "13900000001"));
            Assert.Equal("9", Q("select CreateUserID from Register_Practicing where ID=1"));
            // The JSON arrays hold training, contest, an empty third list and bad-news records,
            // with one-, zero- and one-item lists landing in the tables checked below.
            Assert.Equal(Ok, p.AddPracticingAll("F1", "P01", "王工程师", "甲物业", "男", "正高", "7", "1",
                "[{'TrainDate':'2025-05-01','TrainName':'消防培训'},{'TrainDate':'2025-06-01','TrainName':'安全培训'}]",
                "[{'ContestDate':'2025-07-01','ContestName':'技能赛'}]", "[]", "[{'BadNewsDate':'2025-08-01','BadNewsRemark':'投诉'}]"));
            // The DataSet has a fixed table order: person, trainings, contests, honours, bad-news
            // records, then pending audit items.
            DataSet one = p.GetPracticingById("1");
            Assert.Equal("甲物业|正高|男", V(one.Tables[0].Rows[0], "CompanyName", "PostTitle", "Sex"));
            // Trainings come back newest first.
            Assert.Equal(new[] { "安全培训", "消防培训" }, Col(one.Tables[1], "TrainName"));
            Assert.Equal(new[] { 1, 0, 1 }, new[] { one.Tables[2].Rows.Count, one.Tables[3].Rows.Count, one.Tables[4].Rows.Count });
            Assert.Equal(new[] { "李工程师", "王工程师" }, Col(p.GetPracticingByCondition("").Tables[0], "Name"));
            // Conditions are field_value pairs separated by §, and all of them must match.
            Assert.Equal(new[] { "王工程师" }, Col(p.GetPracticingByCondition("CompanyName_甲§Mobile_13900000000").Tables[0], "Name"));
            // DeletePract removes the listed practitioners' records of the named kind only; the
            // practitioners themselves remain.
            Assert.Equal(Ok, p.DeletePract("1,2", "Train"));
            Assert.Empty(p.GetPracticingById("1").Tables[1].Rows);

            // InsertTemp returns a plain int code, and the item waits in the pending table until
            // it is audited.
            Assert.Equal(100, p.InsertTemp(H("PractID", "1", "InfoType", "3", "InfoDate", "2025-09-01", "InfoName", "优秀员工")));
            Assert.Equal("优秀员工", p.GetPracticingAuditById(1).Rows[0]["InfoName"]);
            Assert.Single(p.GetPracticingById("1").Tables[5].Rows);
            // Approving the pending honour moves it into the honour table with the awarding body,
            // and empties the pending list.
            Assert.Equal(Ok, p.AddAudit("1", "1", "3", "2025-09-01", "优秀员工", "市协会", "1", "通过", "1"));
            one = p.GetPracticingById("1");
            Assert.Equal("市协会", one.Tables[3].Rows[0]["HonorCompanyName"]);
            Assert.Empty(one.Tables[5].Rows);
        }

        [Fact]
        public void Study_Centre_crud_and_pages()
        {
            var c = new Study_Centre();
            foreach (var t in new[] { "物业法规", "消防知识", "电梯管理" })
                Assert.Equal(100, c.SaveStudyCenter(H("Title", t, "MemberType", "1", "ValidDays", "30")).Code);
            // A Hashtable that carries an ID updates that row; the other two rows keep their
            // values.
            Assert.Equal(100, c.SaveStudyCenter(H("ID", "2", "Title", "消防知识2026", "ValidDays", "60")).Code);
            Assert.Equal("消防知识2026|60", V(c.GetStudyCenterById("2").Rows[0], "Title", "ValidDays"));
            int total;
            Assert.Equal(new[] { "消防知识2026" }, Col(c.GetByQuery(2, 0, " and A.ValidDays=60", "", out total), "Title"));
            Assert.Equal(new[] { "物业法规" }, Col(c.GetByQuery(2, 1, "", "", out total), "Title"));
            // total counts all three rows, not the rows on the returned page.
            Assert.Equal(3, total);
            Assert.Equal(100, c.Del("1").Code);
            Assert.Empty(c.GetStudyCenterById("1").Rows);
        }

        [Fact]
        public void MaterialOrder_books_review_catalogue()
        {
            Sql(@"insert into Register_Member(RegisterID,MemberName) values('a','甲')
                  insert into Register_member_MaterialInfo(MaterialName,Price) values('物业月刊',12),('年鉴',80)");
            Assert.Equal(new[] { "年鉴" }, Col(new RegisterManagerLib.CompanyMember.MemberMaterialInfo().GetMaterialInfo(" and a.Price>50"), "MaterialName"));
            var o = new MaterialOrder();
            // Three saves: two new orders, then one update of order 2 that touches only Remark, so
            // its MaterialName stays.
            Assert.Equal(100, o.SaveMaterialOrder(H("MaterialTitle", "2026征订", "MaterialName", "物业月刊", "PostType", "1", "CreateDate", "2026-01-01")).Code);
            Assert.Equal(100, o.SaveMaterialOrder(H("MaterialTitle", "2027征订", "MaterialName", "年鉴", "CreateDate", "2027-01-01")).Code);
            Assert.Equal(100, o.SaveMaterialOrder(H("ID", "2", "Remark", "限会员")).Code);
            int total;
            Assert.Equal(new[] { "年鉴", "物业月刊" }, Col(o.GetByQuery(5, 0, "", "", out total), "MaterialName"));
            // Two book items. The order book info is expected to sum them: MailPrice 5+5=10 and
            // EachPrice 12+24=36.
            string book = "<Root><Items><MailPrice>5</MailPrice><EachPrice>12</EachPrice></Items><Items><MailPrice>5</MailPrice><EachPrice>24</EachPrice></Items></Root>";
            // The second book has no list or price, which shows that those fields are optional.
            Hashtable b1 = H("MaterialOrderID", "1", "MemberID", "2", "BookList", book, "PayPrice", "46"), b2 = H("MaterialOrderID", "1", "MemberID", "2");
            Assert.Equal(new[] { 100, 100 }, new[] { o.SaveMaterialOrderBook(b1).Code, o.SaveMaterialOrderBook(b2).Code });
            string month = DateTime.Now.ToString("yyyyMM");
            // TradeNo is the current year and month followed by a six-digit sequence, here 000001
            // and 000002.
            Assert.Equal(new[] { month + "000001", month + "000002" }, Col(o.GetMaterialOrderBooks("1", "2"), "TradeNo").OrderBy(x => x));
            Assert.Equal(2, Convert.ToInt32(b2["ID"]));
            // BookNum per material for member 2: two books under order 1 and none under order 2.
            Assert.Equal(new[] { "2", "0" }, Col(o.GetMaterials("2"), "BookNum"));
            Assert.Equal(new[] { "订阅" }, Col(o.GetOrderBookByQuery(1, 0, " and A.ID=1", "", out total), "MaterialTypeName"));
            Assert.Equal(2, total);
            Assert.Equal("10|36", V(o.GetMaterialOrderBookInfo("1").Rows[0], "MailPrice", "EachPrice"));
            Assert.Equal(2, o.GetMaxBookSum(""));

            // Approve book 1 and record its payment, then cancel book 2.
            Assert.Equal(100, o.SetThrou("1", "6", "折扣", "2026-01-05", "审核员", "", book, "46", "2"));
            Assert.Equal(100, o.PayMaterialOrderBook("1", "40", "6", "3", "2026-01-06", "已到账"));
            Assert.Equal(100, o.SetCancel("2", "0", "不符", "2026-01-05", "审核员", "", "", "0", "0"));
            // After approval and payment, and after cancellation, the two books hold statuses 1
            // and 3; book 1's status is named complete.
            Assert.Equal(new[] { "1", "3" }, Col(o.GetMaterialInfo(" and C.ID=2"), "PayStatus").OrderBy(x => x));
            Assert.Equal("已完成", o.GetPayStatusName(o.GetMaterialOrderBookByID("1").Rows[0]["PayStatus"]));
            // DelBook removes a single book by ID, while DelBooks removes every remaining book of
            // an order.
            Assert.Equal(100, o.DelBook("2").Code);
            Assert.Single(o.GetMaterialOrderBooks("1", "").Rows);
            Assert.Equal(100, o.DelBooks("1").Code);
            Assert.Empty(o.GetMaterialOrderBooks("1", "").Rows);
        }

        [Fact]
        public void MaterialOrder_payment_services_dispatch()
        {
            // Order 1 has expired; order 2 runs on. Book 1 has price 50, discount 5 and PayStatus
            // 2.
            Sql(@"insert into Register_Member(RegisterID,MemberName,WorkCompany) values('a','甲','甲公司')
                  insert into Register_MaterialOrder(MaterialName,PostType,CreateDate,LimitDate) values('旧刊',2,'2019-01-01','2019-12-31'),('物业月刊',2,'2020-01-01','2999-12-31')
                  insert into Register_MaterialOrderBook(MaterialOrderID,MemberID,PayPrice,DiscountPrice,PayStatus,CompanyName) values(1,2,50,5,2,'甲')");
            var o = new MaterialOrder();
            Assert.Equal(100, o.UpMTradeNo(1, "T1").Code);
            // Two payment records share trade number T1; only the second carries a transaction
            // number.
            Assert.Equal(100, o.AddTradePay(0, "T1", "", "月刊", 1).Code);
            Assert.Equal(100, o.AddTradePay(1, "T1", "WX9", "月刊", 1).Code);
            Assert.Equal(100, o.UpMaterialPhone(1, 1, "T1").Code);
            // Confirming payment stores the transaction number and the actual price 50 − 5 = 45.
            Assert.Equal("WX9|45", V(o.GetMaterialOrderBook("1").Rows[0], "TransactionNo", "ActuralPrice"));
            Assert.Single(o.GetMaterialBookInfo(" and P.Status=1").Rows);

            // Each call returns true. Member 2 gets a book for order 2 named after their work
            // company, and the repeat call on order 1 adds no second row.
            Assert.True(o.SetService(1, 2) && o.SetService(2, 2) && o.SetService(1, 2));
            Assert.Equal(new[] { "甲", "甲公司" }, Col(Rows("select CompanyName from Register_MaterialOrderBook order by ID"), "CompanyName"));
            // Setting the service also sets member 2's status to 1.
            Assert.Equal("1", Q("select status from Register_CompanyMember_Status where MemberID=2"));

            foreach (var mark in new[] { "A1", "A2" })
            {
                var pl = new ParameterList();
                foreach (var k in "MemberID,OrderBookID,ExpressType,ExpressState,SendName,AcceptName,AcceptMobile,AcceptAddress,MailCode,MailType,ExpressMark,Title,CreateName,Content".Split(','))
                    pl.addParameter("@" + k, k == "ExpressMark" ? mark : k == "MemberID" ? "2" : k.EndsWith("ID") || k.StartsWith("Express") || k == "MailType" ? "1" : "x");
                Assert.Equal(100, o.AddExpressRZzs(pl).Code);
            }
            // Only record 2 is updated; record 1 keeps MailCode x.
            Assert.Equal(100, new ExpressRecord().SaveExpressRecordZzs(H("ID", "2", "MailCode", "SF2", "SendDate", "")).Code);
            Assert.Equal(new[] { "SF2", "x" }, Col(new ExpressRecord().GetExRecordDetailZzs("1"), "MailCode").OrderBy(x => x));
            int total;
            Assert.Equal(new[] { "A2" }, Col(o.GetExpressRecordZzsInfo(1, 1, "", "", out total), "ExpressMark"));
            // ExpSum counts the express records linked to book 1, which is two here.
            Assert.Equal("2", V(o.GetMaterialOrderBookByID("1").Rows[0], "ExpSum"));
            Assert.Equal(100, o.DelExpressRecordZzs("1").Code);
            // Unlike the delete, the cancel call takes IDs that are already quoted.
            Assert.Equal(100, o.CancelExpressRecordZzs("'2'").Code);
            o.GetExpressRecordZzsInfo(5, 0, "", "", out total);
            Assert.Equal(1, total);
            // After cancellation the record remains with state 0, and CompanyName comes from the
            // linked book.
            Assert.Equal("甲|0", V(o.GetExpressRecordZzsInfo("2").Rows[0], "CompanyName", "ExpressState"));
        }

        [Fact]
        public void ExpressRecord_crud_and_order_links()
        {
            Sql(@"insert into Register_MaterialOrder(MaterialName,PostType) values('物业月刊',2)
                  insert into Register_MaterialOrderBook(MaterialOrderID,MemberID,ExpressID) values(1,5,'1,2')");
            var e = new ExpressRecord();
            Hashtable h1 = H("MemberID", "5", "RecordType", "1", "FromId", "1", "ExpressNo", "SF1", "ExpressDate", "2026-02-01");
            // A new save writes its ID back into the Hashtable, so saving h1 again updates record
            // 1 instead of adding.
            Assert.Equal(100, e.Save(h1).Code);
            Assert.Equal(100, e.Save(H("MemberID", "5", "RecordType", "2", "ExpressNo", "SF2", "ExpressDate", "2026-03-01")).Code);
            Assert.Equal("1", Convert.ToString(h1["ID"]));
            h1["ExpressCompany"] = "顺丰";
            Assert.Equal(100, e.Save(h1).Code);
            // A member's records are listed newest express date first.
            Assert.Equal(new[] { "SF2", "SF1" }, Col(e.GetExpressRecords("5"), "ExpressNo"));
            Assert.Equal(new[] { "顺丰" }, Col(e.GetExpressRecordByFrom("1", "1"), "ExpressCompany"));
            // The two-argument form returns the stored ExpressID list from the named table and
            // column.
            Assert.Equal(new[] { "2", "1,2" }, new[] { e.GetExpressIDs("2"), e.GetExpressIDs("Register_MaterialOrderBook", "ExpressID") });
            int total;
            Assert.Equal(new[] { "SF1" }, Col(e.GetOrderExpressRecords(1, 1, "", "", out total), "ExpressNo"));
            Assert.Equal(2, total);
            // Both records join through the book's ExpressID list to order 1, so each shows
            // PostType 2.
            Assert.Equal(new[] { "SF1|2", "SF2|2" }, e.GetOrderBookRecordByQuery(5, 0, "", "A.ID", out total).Rows.Cast<DataRow>().Select(r => V(r, "ExpressNo", "PostType")));
            Assert.Single(e.GetOrderBookRecordByQuery(1, 1, " and C.PostType=2", "A.ID", out total).Rows);
            Assert.Equal(2, total);
            Assert.Equal(2, e.GetERDPostType("2"));
            Assert.Equal(100, e.Del("1").Code);
            // After record 1 is deleted, only the second ID in the list still resolves.
            Assert.Equal(new[] { "SF2" }, Col(e.GetExpressRecordDetail("1,2"), "ExpressNo"));
        }
    }
}
