/*
 * Checks the meeting registration library against a test database: each test seeds one meeting and
 * its members with Meeting(), creates registrations through the Register helpers, calls the
 * library, then reads tables back and compares them with literal strings. Col and Val flatten
 * tables into comma- and pipe-joined text, so a whole column or row set fits one assertion. The
 * shared M instance serves every test, and the session values set through WebSession decide
 * ownership and who is recorded as the collector. The expected IDs are literal numbers, so they
 * depend on the seeded rows and the order of inserts within each test.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using COSystemLib.Base;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>会议：报名、审核、签到、住宿、发票、打印、缴费、会议场次与参会人员</summary>
    public class MeetingTests : DatabaseTest
    {
        /// <summary>
        /// Shared by every test and helper; Register sends each call to one of its four
        /// registration entry points.
        /// </summary>
        private static readonly Meeting_MemberRegister M = new Meeting_MemberRegister();

        /// <summary>会议 WEB_Resource 1（ResourceID 700）：场次 1 主会场（300 元，房价 400）、2 分会场（200 元）、3 闭幕式（已停止）；
        /// 会员 2 甲物业公司（单位），3 张三、4 李四（甲物业公司的人），5 王五（1 是库中的上物协临时帐号）</summary>
        private static void Meeting()
        {
            // The sessions point to the meeting through its row ID 1, while 700 is the ResourceID
            // column used by the print settings. The signup window of 2020 to 2099 keeps sessions
            // 1 and 2 open whenever the tests run. Their meeting dates run from yesterday to
            // tomorrow, so queries filtered on today's date find them. Session 3 has Status 1 and
            // no dates. The three people have FatherMemberID 2, which ties them to the company
            // row.
            Sql(@"insert into WEB_Resource(ResourceID,Title,DepartmentID) values(700,'2026年物业管理年会',3)
                  insert into Register_Meeting_TrainingClass(ResourceID,TrainingClassName,OrderID,Price,HotelPrice,Status,RegisterBeginDate,RegisterEndDate,StudyDate,StudyDateEnd,StudyPlace)
                  values(1,'主会场','1',300,400,0,'2020-01-01','2099-12-31',dateadd(dd,-1,getdate()),dateadd(dd,1,getdate()),'国际会议中心'),
                        (1,'分会场','2',200,0,0,'2020-01-01','2099-12-31',dateadd(dd,-1,getdate()),dateadd(dd,1,getdate()),'二号厅'),
                        (1,'闭幕式','3',100,0,1,'2020-01-01','2099-12-31',null,null,'')
                  insert into Register_Member(MemberName,MemberType,FatherMemberID,Mobile) values('甲物业公司',1,0,'02100000000')
                  insert into Register_Member(MemberName,MemberType,FatherMemberID,Mobile,Sex,WorkCompany) values('张三',2,2,'13800000001','男','甲物业公司'),
                        ('李四',2,2,'13800000002','女','甲物业公司'),('王五',2,0,'13800000003','男','乙公司')");
        }

        /// <summary>
        /// Turns alternating key/value arguments into the Hashtable the library reads, then picks
        /// the entry point by kind: "Zzs", "ZzsCheck", "m", or any other value for the plain
        /// Register. For example, ("MemberID","2","TrainingClassID","1") becomes {MemberID=2,
        /// TrainingClassID=1}.
        /// </summary>
        private static ReturnCode Register(string kind, out DataTable dt, params string[] keysAndValues)
        {
            var ht = new Hashtable();
            // The i + 1 bound drops a trailing key that has no value instead of reading past the
            // array.
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2) ht[keysAndValues[i]] = keysAndValues[i + 1];
            return kind == "Zzs" ? M.ZzsRegister(ht, out dt) : kind == "ZzsCheck" ? M.ZzsCheckRegister(ht, out dt) : kind == "m" ? M.mRegister(ht, out dt) : M.Register(ht, out dt);
        }

        private static long Register(params string[] keysAndValues)
        {
            DataTable dt;
            ReturnCode rc = Register("", out dt, keysAndValues);
            Assert.True(rc.Code > 0, rc.Code + " " + rc.Summary);
            return rc.Code;
        }

        /// <summary>一列的值，逗号分隔</summary>
        private static string Col(DataTable dt, string column = null)
        {
            // A null column name means the first column. Invariant culture keeps decimals written
            // with a dot, and DBNull becomes an empty item, as in ",,wx-5,".
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(column == null ? r[0] : r[column], CultureInfo.InvariantCulture)));
        }

        /// <summary>查询结果：一行的各列以 | 分隔，各行以逗号分隔</summary>
        private static string Val(string sql)
        {
            // For example, rows (1,a) and (2,b) give "1|a,2|b". With a scalar query the result is
            // just the value.
            return string.Join(",", Rows(sql).Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
        }

        /// <summary>
        /// One flag per attendee row in ID order, with null read as 0. For example, "1,0,0" means
        /// only the first attendee row has the flag. The column name is pasted into the SQL.
        /// </summary>
        private static string Flags(string column) { return Val("select isnull(" + column + ",0) from Register_Meeting_TrainingClassStudent order by ID"); }

        /// <summary>
        /// Reads the registration number that the library assigned, so tests can compare it without
        /// knowing its format.
        /// </summary>
        private static string Number(long registration) { return Val("select RegisterID from Register_Meeting_MemberRegister where ID=" + registration); }

        [Fact]
        public void Register_saves_a_pending_registration_with_its_attendees_fees_and_number()
        {
            Meeting();
            DataTable dt;
            // Company 2 registers session 1 for members 3 and 4 with a two-night hotel stay
            // (IsHotel 2).
            ReturnCode rc = Register("", out dt, "MemberID", "2", "TrainingClassID", "1", "StudentID", "3,4", "MainLinkName", "王经理",
                "IsHotel", "2", "InDate", "2026-05-01", "OutDate", "2026-05-03");
            Assert.True(rc.Code > 0);
            Assert.Equal(rc.Code.ToString(), Col(dt, "ID"));
            // The number must start with HY and today's date, so this check follows the machine
            // clock.
            Assert.StartsWith("HY" + DateTime.Now.ToString("yyyyMMdd"), Col(dt, "RegisterID"));
            // 会务费 2×300 + 标间合住 2 晚×400/2×2 人
            Assert.Equal("1|王经理|1400", Val("select Status,ContactName,convert(int,ShouldBalance) from Register_Meeting_MemberRegister"));
            // The attendees come back in insertion order.
            Assert.Equal("张三,李四", Col(M.QueryByMemberRegisterID(rc.Code.ToString()), "MemberName"));
            // Amount holds the attendee count of the registration's session group.
            Assert.Equal("2", Val("select Amount from Register_Meeting_MemberRegisterTrainingClass"));

            // 没有场次则报该会议全部正常场次；没有参会人员则本人参会
            long two = Register("MemberID", "5", "ResourceID", "1", "MainLinkName", "O'Neil Li");
            // Only the open sessions 1 and 2 are added, not the stopped session 3, so member 5
            // alone owes 300 + 200 = 500.
            Assert.Equal("1,2", Val("select TrainingClassID from Register_Meeting_MemberRegisterTrainingClass where MemberRegisterID=" + two + " order by 1"));
            // The apostrophe in the contact name must be stored as entered.
            Assert.Equal("500|O'Neil Li", Val("select convert(int,ShouldBalance),ContactName from Register_Meeting_MemberRegister where ID=" + two));

            // 规则：报名人、会议、停止报名、重复报名、参会人员
            Assert.Equal(-1, Register("", out dt, "MemberID", "99", "TrainingClassID", "1").Code);
            Assert.Equal(-2, Register("", out dt, "MemberID", "2", "TrainingClassID", "9").Code);
            Assert.Equal("会议不存在", Col(dt, "ErrMsg"));
            Assert.Equal(-3, Register("", out dt, "MemberID", "2", "TrainingClassID", "3").Code);
            Assert.Equal(-4, Register("", out dt, "MemberID", "2", "TrainingClassID", "1", "StudentID", "5").Code);
            Assert.Equal(-5, Register("", out dt, "MemberID", "2", "TrainingClassID", "2", "StudentID", "3,77").Code);
            // The failed calls must leave no rows: only the two successful registrations exist.
            Assert.Equal("2", Val("select count(*) from Register_Meeting_MemberRegister"));
        }

        [Fact]
        public void Zzs_registrations_are_pending_or_approved_and_mobile_registration_finds_or_creates_the_member()
        {
            Meeting();
            DataTable dt;
            // Zzs saves a pending registration (Status 1) and ZzsCheck an approved one (Status 2).
            long pending = Register("Zzs", out dt, "MemberID", "3", "TrainingClassID", "1").Code;
            long approved = Register("ZzsCheck", out dt, "MemberID", "4", "TrainingClassID", "1").Code;
            // The mobile path matches 王五 by name and mobile to the existing member 5 and stores
            // the WeChat ID on that member.
            long known = Register("m", out dt, "MemberName", "王五", "Mobile", "13800000003", "TrainingClassID", "2", "WeChatID", "wx-5").Code;
            // No member has this name and mobile, so a new member row is expected, ID 6.
            long created = Register("m", out dt, "MemberName", "赵六", "Mobile", "13900000006", "TrainingClassID", "2", "Sex", "男").Code;
            DataTable all = Rows("select a.ID,a.Status,a.Remark,a.MemberID,b.MemberName,b.WeChatID from Register_Meeting_MemberRegister a join Register_Member b on b.ID=a.MemberID order by a.ID");
            Assert.Equal(string.Join(",", pending, approved, known, created), Col(all, "ID"));
            Assert.Equal("1,2,2,2", Col(all, "Status"));
            // Substring(4) skips "3,4,", the two one-digit member IDs and their commas, and leaves
            // the members of the two mobile registrations.
            Assert.Equal("5,6", Col(all, "MemberID").Substring(4));
            // Substring(6) skips "张三,李四,", two two-character names and two commas.
            Assert.Equal("王五,赵六", Col(all, "MemberName").Substring(6));
            Assert.Equal(",,wx-5,", Col(all, "WeChatID"));
            // Only the registration that created a member is checked for this remark.
            Assert.Equal("微信报名直接通过", all.Rows[3]["Remark"]);
        }

        [Fact]
        public void Audit_sets_status_fees_and_number_and_deletes_remove_a_registration_with_its_rows()
        {
            Meeting();
            // Two sessions for two attendees each give two session groups, whose IDs the fee
            // string below must name.
            long id = Register("MemberID", "2", "TrainingClassID", "1,2", "StudentID", "3,4");
            string[] g = Val("select ID from Register_Meeting_MemberRegisterTrainingClass order by ID").Split(',');
            // Each §-ended group holds the group ID followed by four ∝-separated amounts. The
            // expected results are 700 for the first group and 200 for the second, 900 in all.
            string fees = g[0] + "∝250∝400∝0∝50§" + g[1] + "∝200∝0∝0∝0§";
            // Sets status 2, the remark, the number HY-001 and hotel fields. Success is code 100,
            // as in every other write call in these tests.
            Assert.Equal(100, M.AuditMemberRegister(id.ToString(), "2", "同意", "请按时参会", "HY-001", "1", "1", "2", "2026-05-01", "2026-05-03", 3, "1", 0, 1, fees).Code);
            Assert.Equal("2|HY-001|900|2|同意", Val("select Status,RegisterID,convert(int,ShouldBalance),IsHotel,Remark from Register_Meeting_MemberRegister"));
            Assert.Equal("700,200", Val("select convert(int,ShouldBalance) from Register_Meeting_MemberRegisterTrainingClass order by ID"));
            // ExistRegisterID returns 0 when the only holder of the number is the given
            // registration itself, and 1 when the number is checked for another ID such as 0.
            Assert.Equal(0, M.ExistRegisterID(id.ToString(), "HY-001"));
            Assert.Equal(1, M.ExistRegisterID("0", "HY-001"));
            // The second audit method also replaces the contact name and moves the status to 3.
            Assert.Equal(100, M.AuditMemberRegisterNew("13700000000", "王经理", id.ToString(), "3", "", "", "HY-001", "1", "1", "0", "2026-05-01", "2026-05-03", 3, "1", 0, 1, "").Code);
            Assert.Equal("3|王经理", Val("select Status,ContactName from Register_Meeting_MemberRegister"));

            // 删除一个场次：重算报名的应缴
            Assert.Equal(100, M.DeleteRegisterTrainingClass(g[1]).Code);
            // Removing the second group leaves the first group's 700 as the total and deletes that
            // group's two attendee rows, leaving 2 of 4.
            Assert.Equal("700|2", Val("select convert(int,ShouldBalance),(select count(*) from Register_Meeting_TrainingClassStudent) from Register_Meeting_MemberRegister"));

            // 内部删除只删自己的报名（Session WEBUserID）
            Sql("insert into Register_Meeting_HotelList(MemberRegisterID,HotelID,HotelDate,StandRoom) values(" + id + ",1,'20260501',1)");
            // As user 5, who did not make this registration, the ownership check fails and Del
            // leaves the registration in place.
            WebSession("WEBUserID", "5", "IsLocal", "1");
            Assert.True(Meeting_MemberRegister.IsLocal);
            Assert.False(M.IsMyTrainingClass(id));
            M.Del(id);
            Assert.Equal("1", Val("select count(*) from Register_Meeting_MemberRegister"));
            // Switching the session to member 2, the registering company, makes the same Del
            // succeed.
            WebSession("WEBUserID", "2");
            Assert.True(M.IsMyTrainingClass(id));
            Assert.Equal(100, M.Del(id).Code);
            // Every dependent table must be empty, which the summed count shows as 0.
            Assert.Equal("0", Val("select (select count(*) from Register_Meeting_MemberRegister)+(select count(*) from Register_Meeting_MemberRegisterTrainingClass)+(select count(*) from Register_Meeting_TrainingClassStudent)+(select count(*) from Register_Meeting_HotelList)"));
            // Delete takes a registration ID and must remove the registration on its own.
            Assert.Equal(100, M.Delete(Register("MemberID", "5", "TrainingClassID", "2")).Code);
            Assert.Empty(Rows("select * from Register_Meeting_MemberRegister").Rows);
        }

        [Fact]
        public void Registration_lists_and_queries_show_registrations_their_classes_and_attendees()
        {
            Meeting();
            long r0 = Register("MemberID", "5", "TrainingClassID", "1,2");
            long r1 = Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3,4");
            // Only r1 is approved; r0 stays pending with Status 1.
            Sql("update Register_Meeting_MemberRegister set Status=2 where ID=" + r1);
            DataTable q = M.Query(" and a.ID=" + r1);
            // The four columns of the single row are joined with |: company, session, two
            // attendees and none signed in.
            Assert.Equal("甲物业公司|主会场|2|0", string.Join("|", new[] { "MemberName", "TrainingClassName", "stuNum", "stuSignNum" }.Select(c => Col(q, c))));
            Assert.Equal("2", Col(M.QuerySign(" and a.ID=" + r1), "stuNum"));
            // The OR condition is added after the other filters, so the count shows how it widens
            // the result. Two rows are expected.
            Assert.Equal(2, M.WeChatQuery("", " and f.ID=2 or a.ID=" + r1).Rows.Count);
            // Filtering on attendee member 4 finds the registration that carries that attendee.
            Assert.Equal(r1.ToString(), Col(M.WeChatQuery(" and k.MemberID=4", ""), "ID"));
            Assert.Equal("张三", Col(M.QueryTrainingClass(" and a.MemberRegisterID=" + r1), "MemberName"));
            // Both registrations are in the filter, but only the approved r1's attendees 3 and 4
            // come back.
            Assert.Equal("3,4", Col(M.GetStudentList(" and c.ID in (" + r0 + "," + r1 + ")"), "MemberID"));
            DataTable info = M.GetStuInfo(" and a.ID=" + r1);
            Assert.Equal("张三,李四|300,300", Col(info, "MemberName") + "|" + Col(info, "Price"));
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Today's date lies inside the session dates that Meeting() set, so the date filter
            // keeps both company attendees.
            DataTable members = M.GetRegisterMember("", today, today, "1", "2", "", "", "", "");
            Assert.Equal("张三,李四|单位报名,单位报名", Col(members, "MemberName") + "|" + Col(members, "MemberTypeName"));
            // Without other filters, session 1 has three attendees: two from the company and
            // member 5.
            Assert.Equal(3, M.GetRegisterMember("", "", "", "1", "", "", "", "", "").Rows.Count);
            DataTable mine = M.GetMemberRigister(r0);
            // Session IDs are sorted before comparing, so their row order is not part of the
            // check.
            Assert.Equal("1,2|2026年物业管理年会", string.Join(",", Col(mine, "TrainingClassID").Split(',').OrderBy(x => x)) + "|" + mine.Rows[0]["Title"]);
            Assert.Equal("2026年物业管理年会", Col(M.GetTrainingInfo(" and a.ID=1", ""), "Title"));
            Assert.Equal(3, M.TrainingClassQuery(" and ResourceID=1").Rows.Count);
            Assert.Equal(2, M.HotelFeeUnionQuery(" and a.Status=0").Rows.Count);
            Assert.Equal(1, M.GetHasRegister("1", "0", "2"));
            // Passing r1's own ID as the second argument turns the 1 into 0.
            Assert.Equal(0, M.GetHasRegister("1", r1.ToString(), "2"));
        }

        [Fact]
        public void Member_helpers_find_create_and_update_members_for_a_registration()
        {
            Meeting();
            // Gives company 2 a member-status row of type 2 for CompanyMemberQuery to return.
            Sql("insert into Register_CompanyMember_Status(MemberID,MemberType) values(2,2) insert into Register_CompanyMember(MemberID,StatusID) values(2,1)");
            Assert.Equal("2", Col(M.CompanyMemberQuery(" and a.MemberID=2"), "MemberType"));
            // An unknown company name creates a member. The repeated call below must return the
            // same ID, not make a second row.
            int company = M.GetRegistMemberID("丙公司", "");
            Assert.True(company > 5);
            Assert.Equal(company, M.GetRegistMemberID("丙公司", ""));
            // The stored password decrypts to 123456.
            Assert.Equal("123456", PublicFuction.Decrypt((string)Rows("select PassWord from Register_Member where ID=" + company).Rows[0][0]));
            Assert.Equal(4, M.GetMemberID(" and Mobile='13800000002'"));
            // A filter that matches no member yields 0.
            Assert.Equal(0, M.GetMemberID(" and Mobile='0'"));
            // 0 when the mobile belongs to that name, 1 when the same mobile is paired with
            // another name.
            Assert.Equal("0|1", M.CheckMoble("张三", "13800000001") + "|" + M.CheckMoble("张五", "13800000001"));
            Assert.Equal("1", Col(M.FindMemberInfo("13800000001"), "RadName"));
            Assert.Equal(2, M.GetMemberInfo(" and FatherMemberID=2").Rows.Count);
            // Parameter names carry the @ prefix here, unlike the invoice update further down.
            var pl = new ParameterList();
            pl.addParameter("@ContactName", "王经理");
            pl.addParameter("@ContactMobile", "13700000000");
            pl.addParameter("@MemberID", 2L);
            Assert.Equal(100, M.SetCompanyInfo(pl).Code);
            Assert.Equal("王经理|13700000000", Val("select ContactName,ContactMobile from Register_Member where ID=2"));
            Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3");
            // Sets the certificate and souvenir flags and clears the material flag on the group
            // named by ID.
            Assert.Equal(100, M.InfoSend("1", "0", "1", Val("select ID from Register_Meeting_MemberRegisterTrainingClass")).Code);
            Assert.Equal("1|0|1", Val("select IsCertificate,IsMeetingMaterial,IsSouvenir from Register_Meeting_MemberRegisterTrainingClass"));
            // The second row belongs to another resource, so the ResourceID filter must leave it
            // out.
            Sql("insert into Register_Resource_MeetTopMember(ResourceID,MemberName,Mobile) values(1,'会长','13600000000'),(2,'其他','1')");
            Assert.Equal("会长", Col(M.GetMeetTopMember(" and ResourceID=1"), "MemberName"));
        }

        [Fact]
        public void Check_in_signs_receives_and_cancels_attendees_singly_in_batches_and_by_key_code()
        {
            Meeting();
            // Attendee rows in ID order are 张三 and 李四 for r1, then 王五 for r2. Group g[0] is r1's
            // and g[1] is r2's.
            long r1 = Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3,4");
            long r2 = Register("MemberID", "5", "TrainingClassID", "1");
            string[] g = Val("select ID from Register_Meeting_MemberRegisterTrainingClass order by ID").Split(',');
            string[] s = Val("select ID from Register_Meeting_TrainingClassStudent order by ID").Split(',');
            Sql("update Register_Meeting_MemberRegister set Status=2");
            // Signing in sets IsSign and a SignDate on that attendee only.
            Assert.Equal(100, M.Sign(s[0]).Code);
            Assert.Equal("1,0,0|1", Flags("IsSign") + "|" + Val("select count(SignDate) from Register_Meeting_TrainingClassStudent"));
            M.UnSign(s[0]);
            Assert.Equal("0,0,0", Flags("IsSign"));
            // The signature image string is stored as given.
            M.SignAction(s[1], "data:image/png;base64,AAA");
            Assert.Equal("data:image/png;base64,AAA", Val("select SignImg from Register_Meeting_TrainingClassStudent where ID=" + s[1]));
            // The batch methods take session group IDs and change every attendee in those groups.
            M.BatchSign(g[0] + "," + g[1]);
            Assert.Equal("1,1,1", Flags("IsSign"));
            Assert.Equal(100, M.BatchSign("").Code); // 没有选中的报名
            M.BatchUnSign(g[1]);
            Assert.Equal("1,1,0", Flags("IsSign"));
            // The BatchNew methods take attendee row IDs rather than group IDs.
            M.BatchNewUnSign(s[0] + "," + s[1]);
            M.BatchNewSign(s[2]);
            Assert.Equal("0,0,1", Flags("IsSign"));
            // The registration number plus member 4 narrows the sign-in to 李四's row alone.
            Assert.Equal(100, M.KeyCodeSign(" and a.RegisterID='" + Number(r1) + "' and e.MemberID=4").Code);
            Assert.Equal("0,1,1", Flags("IsSign"));
            // Received-status calls follow the same single and batch pattern, on attendee row IDs.
            M.Rece(s[0]); M.BatchRece(s[1] + "," + s[2]); M.UnRece(s[2]);
            Assert.Equal("1,1,0", Flags("IsRece"));
            M.BatchUnRece(s[0]);
            Assert.Equal("0,1,0", Flags("IsRece"));
            // Cancelling and then uncancelling 李四 leaves only 张三 cancelled.
            M.CancelAction(s[0]); M.CancelAction(s[1]); M.UnCancelAction(s[1]);
            Assert.Equal("1,0,0", Flags("IsCancel"));

            // 签到名单与汇总
            DataTable list = M.NewSignList(" and a.ID=" + r1);
            Assert.Equal("李四,张三|2026年物业管理年会", Col(list, "Name") + "|" + list.Rows[0]["Title"]);
            Assert.Equal("李四,王五,张三", Col(M.QueryEntranSign(" and f.ID=1"), "MemberName"));
            DataTable sum = M.QueryEntranSignSum(" and g.TrainingClassID=1");
            // The summary is checked with sign flags 0,1,1 and cancel flags 1,0,0.
            Assert.Equal("3,2,1,2,1", string.Join(",", new[] { "SignSum", "SignOn", "SignOff", "CancelOn", "CancelOff" }.Select(c => Col(sum, c))));
            DataTable reg = M.GetRegister(" and f.ID=1 and a.IsSign=1");
            // Names are sorted before comparing, so only the set of names is fixed.
            Assert.Equal("李四,王五|3,3|2,2", string.Join(",", Col(reg, "MemberName").Split(',').OrderBy(x => x)) + "|" + Col(reg, "stuNum") + "|" + Col(reg, "signNum"));
            Assert.Equal("3|2", string.Join("|", new[] { "stuNum", "signNum" }.Select(c => Col(M.GetRegisterBytID(" and a.ID=1"), c))));
            Assert.Equal(2, M.GetQrMemInfo(" and s4.ID=" + r1).Rows.Count);
            Assert.Equal(Number(r2), Col(M.GetQrMemInfo(" and s3.Mobile='13800000003'"), "RegisterID"));

            // 绑定微信：同一微信号只绑一人
            M.ChangeMember("wx-1", " and ID=3");
            M.ChangeMember("wx-1", " and ID=4");
            Assert.Equal("4", Val("select ID from Register_Member where WeChatID='wx-1'"));

            // 物料签收
            Sql("insert into Register_Resource_MeetPrompt(OrderID,IsReceive) values('2',0),('1',0)");
            Assert.Equal("2,1", Col(M.GetMeetPrompt(""), "ID"));
            M.Prompt("1"); M.Prompt("2"); M.UnPrompt("2");
            Assert.Equal("1,0", Val("select IsReceive from Register_Resource_MeetPrompt order by ID"));
        }

        [Fact]
        public void Check_in_by_name_and_mobile_finds_the_attendee_of_the_session()
        {
            Meeting();
            long r0 = Register("MemberID", "5", "TrainingClassID", "1,2"); // 此后报名 ID 与报名场次 ID 不同
            long r1 = Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3,4");
            // The QR image names are built from each attendee row's own ID, so the checks below
            // can predict them.
            Sql("update Register_Meeting_TrainingClassStudent set QRCodeImageName='qr'+convert(varchar(10),ID)+'.png'");
            // Only the second argument, the session, and the first one vary here. Session 2 has no
            // 张三 and gives 0.
            Assert.Equal("1,1,0", string.Join(",", M.PhoneSignSum(0, 1, "张三", "13800000001"), M.PhoneSignSum(3, 1, "张三", "13800000001"), M.PhoneSignSum(0, 2, "张三", "13800000001")));
            Assert.Equal(100, M.PhoneSign(1, "张三", "13800000001").Code);
            // Member 5's two rows come first, so 张三 is the third attendee row and the only one
            // set.
            Assert.Equal("0,0,1,0", Flags("IsSign")); // 只签到张三（王五的两个场次在前）
            Assert.Equal("1,1,0", string.Join(",", M.PhoneSignSum(1, 1, "张三", "13800000001"), M.PhoneSignSum(2, 1, "张三", "13800000001"), M.PhoneSignSum(3, 1, "张三", "13800000001")));
            // The result is attendee row ID, then #, then registration number. With no match both
            // parts are empty, leaving "#".
            Assert.Equal("3#" + Number(r1), M.PhoneSignStr(1, "张三", "13800000001"));
            Assert.Equal("#", M.PhoneSignStr(2, "张三", "13800000001"));
            // This overload takes name and mobile first and the session last.
            Assert.Equal(100, M.PhoneSign("李四", "13800000002", 1).Code);
            Assert.Equal(2, M.PhoneSignSum(" and d.ID=1 and a.IsSign=1"));
            // Member 5's attendee row in session 2, whose ID fixes the QR name expected below.
            string s = Val("select a.ID from Register_Meeting_TrainingClassStudent a join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID where c.TrainingClassID=2");
            DataTable img = M.PhoneSignImg("王五", "13800000003", 2);
            Assert.Equal(Number(r0) + "|" + s + "|qr" + s + ".png", Col(img, "RegisterID") + "|" + Col(img, "TrainingStuID") + "|" + Col(img, "QRCodeImageName"));
            // Binding by name, mobile and session writes the WeChat ID onto member 3.
            Assert.Equal(100, M.ChangeMember("wx-2", "张三", "13800000001", 1, "").Code);
            Assert.Equal("wx-2", Val("select WeChatID from Register_Member where ID=3"));
        }

        [Fact]
        public void Hotels_rooms_and_venues_of_a_meeting_are_allotted_counted_and_listed()
        {
            Meeting();
            long r1 = Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3,4");
            long r2 = Register("MemberID", "5", "TrainingClassID", "1");
            Sql(@"update Register_Meeting_MemberRegister set Status=2
                  insert into Register_Resource_MeetPlaces(HotelName,StandRoomSum,SingRoomSum,TrainingClassID,OrderID) values('锦江饭店',10,5,1,'1'),('和平饭店',8,4,1,'2')");
            // This overload also stores meet place ID 1. The one below stores rooms by hotel name
            // only.
            M.UpRoomSum("锦江饭店", 2, 1, 1, " and ID=" + r1);
            M.UpRoomSum("锦江饭店", 1, 0, " and ID=" + r2);
            Assert.Equal("锦江饭店|2|1|1", Val("select HotelName,StandRoomSum,SingRoomSum,MeetPlaceID from Register_Meeting_MemberRegister where ID=" + r1));
            // By hotel name, r1's 2 and r2's 1 standard rooms give 3. By place ID only r1 counts,
            // giving 2. r1's single room gives 1.
            Assert.Equal("3,2,1", string.Join(",", M.GetRoomSum("StandRoomSum", "1", "锦江饭店", ""), M.GetRoomSum("StandRoomSum", "1", 1, ""), M.GetDateRoomSum("SingRoomSum", "1", "锦江饭店", "")));
            Assert.Equal("2|", Col(M.GetMeetHotel("1", ""), "StandRoomSup") + "|" + Col(M.GetMeetHotel("1", r1.ToString()), "StandRoomSup"));
            Assert.Equal("8,8", Col(M.GetSupMeetHotel("1", ""), "StandRoomSup"));
            Assert.Equal("主会场", Col(M.GetMemberHotel("1", 2), "TrainingClassName"));
            Sql("insert into Register_Resource_MeetPlaces(HotelName,TrainingClassID,OrderID) values('国际饭店',1,'3')");
            // The first table holds one page row and the second the total of 3 places.
            DataSet page = M.SeachMeetPlacesList(1, 1, " and a.TrainingClassID=1");
            Assert.Equal("和平饭店|3", Col(page.Tables[0], "HotelName") + "|" + Col(page.Tables[1]));
            // The comma list deletes places 2 and 3 and keeps place 1.
            Assert.Equal(100, M.DelMeetPlaces("2,3").Code);
            Assert.Equal("1", Val("select ID from Register_Resource_MeetPlaces"));

            // 按日期的住宿（酒店、日期、房间数）与各报名的住宿记录
            string s1 = Val("select min(ID) from Register_Meeting_TrainingClassStudent");
            // Three dated room rows: 锦江 on two nights and 和平 on one. r1's first attendee books one
            // standard room at 锦江 on both nights.
            Sql(@"insert into Register_Resource_MeetDatePlaces(TrainingClassID,HotelID,HotelName,HotelDate,StandRoomSum,SingRoomSum,ViewState,OrderID) values
                  (1,11,'锦江饭店','20260501',5,2,1,'1'),(1,11,'锦江饭店','20260502',5,2,1,'2'),(1,12,'和平饭店','20260501',3,1,1,'3')
                  insert into Register_Meeting_HotelList(MemberRegisterID,HotelID,HotelDate,StandRoom,SingRoom,TrainingClassStudentID) values
                  (" + r1 + ",11,'20260501',1,0," + s1 + "),(" + r1 + ",11,'20260502',1,0," + s1 + ")");
            Assert.Equal("20260501,20260502,20260501", Col(M.GetMeetDatePlaces(" and TrainingClassID=1"), "HotelDate"));
            Assert.Equal(3, M.GetMeetPlaces(" and TrainingClassID=1").Rows.Count);
            Assert.Equal(2, M.GetMeetDPlaces(" and TrainingClassID=1").Rows.Count);
            DataSet overview = M.GetMeetDatePlaceNew(" and TrainingClassID=1");
            Assert.Equal("2,3", overview.Tables[0].Rows.Count + "," + overview.Tables[1].Rows.Count);
            // The empty third item comes from a DBNull, where r1 has no room at 和平.
            Assert.Equal("1,1,", Col(M.GetHotelList(" and a.TrainingClassID=1", " and b.MemberRegisterID=" + r1), "StandRoom"));
            Assert.Equal(2, M.GetMHotelList(" and MemberRegisterID=" + r1).Rows.Count);
            DataRow member = M.GetRegisterMember("", "", "", "1", "", "", "", "", "").Rows[0];
            // The attendee row shows its first and last booked nights as dates and lists the
            // booked nights.
            Assert.Equal("2026-05-01|2026-05-02|20260501,20260502", member["InDate"] + "|" + member["OutDate"] + "|" + member["HotelList"]);
        }

        [Fact]
        public void Invoice_titles_of_a_registration_are_saved_queried_and_updated()
        {
            Meeting();
            long r = Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3,4");
            string g = Val("select ID from Register_Meeting_MemberRegisterTrainingClass");
            // Records are split by №, fields by §, and key from value by ∝. Two invoices of 400
            // and 200 go to one session group.
            Assert.Equal(100, new Meeting_TrainingClassStudent().SaveInvoices(g, "RegisterID∝" + r + "§BillCompanyName∝甲物业公司§billmoney∝400§kind∝1§BillType∝1№RegisterID∝" + r + "§BillCompanyName∝乙公司§billmoney∝200§kind∝1§BillType∝0").Code);
            DataTable inv = M.QueryInvoiceByRegID(r, 1);
            Assert.Equal("甲物业公司,乙公司", Col(inv, "BillCompanyName"));
            // Saving invoices must leave the two attendee rows and the Amount of 2 as they were.
            Assert.Equal("2|2", Val("select count(*),max(g.Amount) from Register_Meeting_TrainingClassStudent s join Register_Meeting_MemberRegisterTrainingClass g on g.ID=s.MemberRegisterTrainingClassID"));
            // billmoney sums both invoices: 400 + 200 = 600.
            Assert.Equal(600m, Convert.ToDecimal(M.Query(" and a.ID=" + r).Rows[0]["billmoney"]));
            Assert.Empty(M.QueryInvoiceByRegID(r, 2).Rows);
            var pl = new ParameterList();
            pl.addParameter("BillCompanyName", "乙有限公司");
            pl.addParameter("BillBank", "工行 001");
            // Parameter names here have no @ prefix. The row ID picks the invoice to update.
            pl.addParameter("ID", inv.Rows[1]["ID"]);
            Assert.Equal(100, M.AddOrUpdInvoiceByID(pl).Code);
            // Only the second invoice gets a bank. The first keeps null, which shows as empty.
            Assert.Equal("甲物业公司|,乙有限公司|工行 001", Val("select BillCompanyName,BillBank from Register_Invoice order by ID"));
            pl = new ParameterList();
            pl.addParameter("BillCompanyName", "O'Neil 物业");
            pl.addParameter("ID", inv.Rows[0]["ID"]);
            // An apostrophe in the new name must be stored as entered.
            Assert.Equal("100|O'Neil 物业", M.AddOrUpdInvoiceByID(pl).Code + "|" + Val("select BillCompanyName from Register_Invoice where ID=" + inv.Rows[0]["ID"]));
        }

        [Fact]
        public void Print_settings_are_kept_per_meeting_and_print_the_company_and_personal_forms()
        {
            Meeting();
            for (int people = 50; people <= 60; people += 10)
                Assert.Equal(100, M.UpdateReportPrint(700, 1, "会议报名表（单位）", "会议报名表（个人）", 1, 0, 0, "请携带身份证", "1,3", 3, "", "", 1, 0, 0, 0, 1, 1, "", "0", "1", "0", "1", "1", people.ToString(), "", "").Code);
            Assert.Equal("60|1", Col(M.GetReportPrint(700), "RegPeopleNum") + "|" + Val("select IsRadioTrainingClass from WEB_Resource"));
            Assert.Equal("2026年物业管理年会", Col(M.GetReportPrintMap(" and b.ID=1"), "Title"));
            Assert.Equal("会议报名表（个人）", Col(M.GetRegister_ReportPrintMap("1"), "PersonalReportName"));

            long company = Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3,4", "MainLinkName", "王经理");
            DataSet ds = M.MemberRegisterPrint(company);
            // Row counts of the three returned tables, then the attendee names joined in one
            // field.
            Assert.Equal("1,1,2|张三,李四", string.Join(",", ds.Tables.Cast<DataTable>().Select(t => t.Rows.Count)) + "|" + Col(ds.Tables[1], "StudentNames"));
            string html = M.GetPrintContent2(company.ToString());
            // The company form appears once and the personal form once per attendee.
            Assert.Equal("1,2", Count(html, "报名表（单位）") + "," + Count(html, "报名表（个人）"));
            Assert.Contains("报名单位</td><td colspan=\"3\">甲物业公司</td>", html);
            Assert.Contains(">张三,李四</td>", html);
            Assert.Contains("<td>李四</td><td>性别</td><td>女</td>", html);
            // No "{" may be left in the output.
            Assert.DoesNotContain("{", html);

            long person = Register("MemberID", "5", "TrainingClassID", "2");
            html = M.GetPrintContent2(person.ToString());
            // A registration with no company gets only the personal form.
            Assert.Equal("0,1", Count(html, "报名表（单位）") + "," + Count(html, "报名表（个人）"));
            Assert.Contains("<td>王五</td><td>性别</td><td>男</td>", html);
            // With PrintPaged 0 the company form is printed twice and no personal form.
            Sql("update Register_ReportPrintMap set PrintPaged=0");
            html = M.GetPrintContent2(company.ToString());
            Assert.Equal("2,0", Count(html, "报名表（单位）") + "," + Count(html, "报名表（个人）"));
            // An unknown registration yields an empty string.
            Assert.Equal("", M.GetPrintContent2("999"));
        }

        /// <summary>
        /// Counts non-overlapping matches by how much the text shrinks. For example, two matches of
        /// a 7-character part shorten it by 14, giving 2. An empty part would divide by zero.
        /// </summary>
        private static int Count(string text, string part) { return (text.Length - text.Replace(part, "").Length) / part.Length; }

        [Fact]
        public void Payments_collect_with_discount_mark_the_registration_paid_and_are_reversed_and_collected_again()
        {
            Meeting();
            // The collector is user 9, and the payment list below must show that user's name.
            WebSession("UserID", "9");
            Sql("insert into System_Users(UserID,UserName) values(9,'收费员')");
            string r = Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3,4").ToString();
            var pay = new Meeting_MemberRegisterPayment();
            // Reads the registration status, the group's paid amount and the discount. The
            // registration owes 2 × 300 = 600.
            Func<string> state = () => Val("select a.Status,convert(int,g.ActuralBalance),convert(int,a.DiscountBalance) from Register_Meeting_MemberRegister a join Register_Meeting_MemberRegisterTrainingClass g on g.MemberRegisterID=a.ID");
            // A registration still pending may not be paid.
            Assert.Equal("-9012#报名尚未审核，不能缴费", pay.Pay(r, "1", "100", "0", "1", "B-0", "2026-04-01", "", ""));
            Sql("update Register_Meeting_MemberRegister set Status=2");
            // The 10-argument overload pays 300 with a 100 discount. That covers 400 of 600, so
            // the status stays 2.
            string first = pay.Pay(r, "1", "300", "100", "0", "1", "B-001", "2026-04-01", "首付", "O-1");
            Assert.Matches(@"^\d+#$", first);
            Assert.Equal("2|300|100", state());
            // Only 200 is left, so paying 300 is refused.
            Assert.Equal("-9014#缴费金额超过应缴金额", pay.Pay(r, "1", "300", "0", "1", "B-002", "2026-04-02", "", ""));
            Assert.Equal("-9013#缴费金额必须大于0", pay.Pay(r, "1", "0", "0", "1", "B-002", "2026-04-02", "", ""));
            Assert.Equal("-9011#报名记录不存在", pay.Pay("999", "1", "10", "0", "1", "B-002", "2026-04-02", "", ""));
            string second = pay.Pay(r, "1", "200", "0", "1", "B-002", "2026-04-02", "", "").Split('#')[0];
            // 300 + 200 paid plus the 100 discount reach 600, and the status turns to 3.
            Assert.Equal("3|500|100", state());
            // The group ID filter can use r because this test's only registration and its only
            // group both take the first ID.
            DataTable list = pay.Query(" and a.MemberRegisterTrainingClassID=" + r + " order by a.ID");
            Assert.Equal("B-001,B-002|甲物业公司|收费员|" + Number(long.Parse(r)), Col(list, "BillNo") + "|" + list.Rows[0]["MemberName"] + "|" + list.Rows[0]["UserName"] + "|" + list.Rows[0]["RegisterID"]);

            // Cancelling the second payment sets the paid amount and status back.
            Assert.Equal("1#", pay.Cancel(second));
            Assert.Equal("2|300|100", state());
            // Cancelling twice gives -2, an unknown ID gives -1, and re-paying a payment still in
            // force gives -2.
            Assert.Equal("-2#|-1#|-2#", pay.Cancel(second) + "|" + pay.Cancel("999") + "|" + pay.RePay(first.Split('#')[0]));
            Assert.Matches(@"^\d+#$", pay.RePay(second));
            Assert.Equal("3|500|100", state());
            // A payment that was already re-paid gives -4.
            Assert.Equal("-4#", pay.RePay(second));
            // Three rows after two payments and one repayment.
            Assert.Equal("3", Val("select count(*) from Register_Meeting_MemberRegisterPayment"));
        }

        [Fact]
        public void Meeting_sessions_are_listed_for_a_member_saved_in_bulk_and_deleted_with_the_meeting()
        {
            Meeting();
            long r = Register("MemberID", "3", "TrainingClassID", "1");
            var tc = new Meeting_TrainingClass();
            // The @ delimiters sit where quotes would be. The result leaves out 闭幕式, so the filter
            // works on that name.
            DataTable mine = tc.GetByResourceID(1, 3, " and A.TrainingClassName<>@闭幕式@");
            Assert.Equal("主会场,分会场|" + r + ",0|1,0", Col(mine, "TrainingClassName") + "|" + Col(mine, "MemberRegisterID") + "|" + Col(mine, "RegisterAmount"));
            // Member 4 has no registration, so every session shows 0.
            Assert.Equal("0,0,0", Col(tc.GetByResourceID(1, 4, ""), "MemberRegisterID"));
            DataTable all = tc.Query(" and A.ResourceID=1");
            // Only session 1 has a registration. The two empty items are DBNull for the other
            // sessions.
            Assert.Equal("1,,|1,0,0|正常,正常,停止", Col(all, "RegisterAmount") + "|" + Col(all, "studentamount") + "|" + Col(all, "StatusExpress"));
            Assert.Equal(3, tc.mQuery(" and a.ResourceID=1").Rows.Count);
            // A record without an ID inserts a session; one with ID 2 renames session 2.
            Assert.Equal(100, tc.InsertUpdateMore("ResourceID∝1§TrainingClassName∝晚宴§Price∝50§Status∝0№ID∝2§TrainingClassName∝分会场B").Code);
            Assert.Equal("主会场,分会场B,闭幕式,晚宴", Val("select TrainingClassName from Register_Meeting_TrainingClass order by ID"));
            // An empty list still returns "100#".
            Assert.Equal("100#", tc.DeleteMore("3,4"));
            Assert.Equal("100#", tc.DeleteMore("")); // 没有选中的场次
            Sql("insert into Register_Resource_MeetPlaces(HotelName,StandRoomSum,SingRoomSum,TrainingClassID) values('锦江饭店',10,5,1),('和平饭店',8,4,2)");
            Assert.Equal(2, tc.GetMeetHotel("1").Rows.Count);
            Assert.Equal("和平饭店", Col(tc.GetMeetHotel("1", "2"), "HotelName"));
            Sql("update WEB_Resource set FileID='F1' insert into System_File(FileID,FileName) values('F1','议程.pdf') insert into Register_ReportPrintMap(ResourceID,PrintPaged) values(700,1)");
            Assert.Equal("100#", tc.DeleteResourceAndTraining(""));
            // Removes the meeting's sessions, resource row, attached file and print settings, so
            // the summed count is 0.
            Assert.Equal("100#", tc.DeleteResourceAndTraining("1"));
            Assert.Equal("0", Val("select (select count(*) from Register_Meeting_TrainingClass)+(select count(*) from WEB_Resource)+(select count(*) from System_File)+(select count(*) from Register_ReportPrintMap)"));
        }

        [Fact]
        public void Attendees_of_a_registration_are_listed_saved_in_bulk_and_deleted()
        {
            Meeting();
            long r = Register("MemberID", "2", "TrainingClassID", "1", "StudentID", "3");
            string g = Val("select ID from Register_Meeting_MemberRegisterTrainingClass");
            var st = new Meeting_TrainingClassStudent();
            Assert.Equal("张三", Col(st.Query(" and d.ID=" + r), "memberName"));
            // Records split by № add two members, one under company 2, and update member 3's
            // mobile by ID.
            Assert.Equal(100, st.SaveStudents(g, "MemberName∝钱七§Mobile∝13900000007§FatherMemberID∝2№MemberName∝孙八§Mobile∝13900000008№ID∝3§Mobile∝13811111111").Code);
            Assert.Equal("张三,钱七,孙八", Col(st.Query(" and c.ID=" + g + " order by a.ID"), "memberName"));
            // The group's Amount rises to 3 for the three attendees.
            Assert.Equal("13811111111|3", Val("select Mobile,(select Amount from Register_Meeting_MemberRegisterTrainingClass) from Register_Member where ID=3"));
            // This overload takes a member ID and group ID and lowers Amount back to 2.
            Assert.Equal(100, st.Delete(Val("select ID from Register_Member where MemberName='钱七'"), g).Code);
            Assert.Equal("2", Val("select Amount from Register_Meeting_MemberRegisterTrainingClass"));
            long zhang = long.Parse(Val("select ID from Register_Meeting_TrainingClassStudent where MemberID=3"));
            // Ties a hotel row to 张三's attendee row so deleting that row must clear it.
            Sql("insert into Register_Meeting_HotelList(MemberRegisterID,HotelID,HotelDate,StandRoom,TrainingClassStudentID) values(" + r + ",1,'20260501',1," + zhang + ")");
            // Deleting by attendee row ID returns 1, drops Amount to 1 and removes the hotel row.
            Assert.Equal(1, st.Delete(zhang).Code);
            Assert.Equal("孙八|1|0", Col(M.QueryByMemberRegisterID(r.ToString()), "MemberName") + "|" + Val("select Amount,(select count(*) from Register_Meeting_HotelList) from Register_Meeting_MemberRegisterTrainingClass"));
            // The row is already gone, so a second delete gives -1.
            Assert.Equal(-1, st.Delete(zhang).Code);
            // Apostrophes in a new name and in an updated company must both be stored as entered.
            Assert.Equal(100, st.SaveStudents(g, "MemberName∝O'Neil№ID∝3§WorkCompany∝D'Arcy物业").Code);
            Assert.Equal("D'Arcy物业|1", Val("select WorkCompany,(select count(*) from Register_Member where MemberName='O''Neil') from Register_Member where ID=3"));
        }
    }
}
