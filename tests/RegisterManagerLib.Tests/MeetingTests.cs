using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>会议：报名、审核、签到、住宿、发票、打印、缴费、会议场次与参会人员</summary>
    public class MeetingTests : DatabaseTest
    {
        private static readonly Meeting_MemberRegister M = new Meeting_MemberRegister();

        /// <summary>会议 WEB_Resource 1（ResourceID 700）：场次 1 主会场（300 元，房价 400）、2 分会场（200 元）、3 已停止；
        /// 会员 1 甲物业公司（单位），2 张三，3 李四，4 王五</summary>
        private static void Meeting()
        {
            Sql(@"insert into WEB_Resource(ResourceID,Title,DepartmentID) values(700,'2026年物业管理年会',3)
                  insert into Register_Meeting_TrainingClass(ResourceID,TrainingClassName,OrderID,Price,HotelPrice,Status,RegisterBeginDate,RegisterEndDate,StudyDate,StudyDateEnd,StudyPlace,TrainingBeginDate,TrainingEndDate)
                  values(1,'主会场','1',300,400,0,'2020-01-01','2099-12-31',dateadd(dd,-1,getdate()),dateadd(dd,1,getdate()),'国际会议中心','2026-05-01','2026-05-03'),
                        (1,'分会场','2',200,0,0,'2020-01-01','2099-12-31',dateadd(dd,-1,getdate()),dateadd(dd,1,getdate()),'二号厅','2026-05-01','2026-05-02'),
                        (1,'闭幕式','3',100,0,1,'2020-01-01','2099-12-31',null,null,'','2026-05-03','2026-05-03')
                  insert into Register_Member(MemberName,MemberType,FatherMemberID,Mobile) values('甲物业公司',1,0,'02100000000')
                  insert into Register_Member(MemberName,MemberType,FatherMemberID,Mobile,Sex,WorkCompany) values('张三',2,1,'13800000001','男','甲物业公司'),
                        ('李四',2,1,'13800000002','女','甲物业公司'),('王五',2,0,'13800000003','男','乙公司')");
        }

        private static ReturnCode Register(string kind, out DataTable dt, params string[] keysAndValues)
        {
            var ht = new Hashtable();
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2) ht[keysAndValues[i]] = keysAndValues[i + 1];
            switch (kind)
            {
                case "Zzs": return M.ZzsRegister(ht, out dt);
                case "ZzsCheck": return M.ZzsCheckRegister(ht, out dt);
                case "m": return M.mRegister(ht, out dt);
                default: return M.Register(ht, out dt);
            }
        }

        private static long Register(params string[] keysAndValues)
        {
            DataTable dt;
            ReturnCode rc = Register("", out dt, keysAndValues);
            Assert.True(rc.Code > 0, rc.Code + " " + rc.Summary);
            return rc.Code;
        }

        private static object One(string sql) { return Rows(sql).Rows[0][0]; }

        [Fact]
        public void Register_saves_a_pending_registration_with_its_attendees_fees_and_number()
        {
            Meeting();
            DataTable dt;
            ReturnCode rc = Register("", out dt, "MemberID", "1", "TrainingClassID", "1", "StudentID", "2,3", "MainLinkName", "王经理", "MainLinkPhone", "021-5555",
                "IsHotel", "2", "InDate", "2026-05-01", "OutDate", "2026-05-03");
            Assert.True(rc.Code > 0);
            Assert.Equal(rc.Code, Convert.ToInt64(dt.Rows[0]["ID"]));
            Assert.StartsWith("HY" + DateTime.Now.ToString("yyyyMMdd"), (string)dt.Rows[0]["RegisterID"]);
            DataRow r = Rows("select * from Register_Meeting_MemberRegister").Rows[0];
            Assert.Equal(1, Convert.ToInt32(r["Status"]));
            Assert.Equal("王经理", r["ContactName"]);
            Assert.Equal(600m + 2 * 2 * 400m / 2, Convert.ToDecimal(r["ShouldBalance"])); // 会务费 2×300，标间合住 2 晚 × 400 / 2 每人
            DataTable students = M.QueryByMemberRegisterID(rc.Code.ToString());
            Assert.Equal(new[] { "张三", "李四" }, students.Rows.Cast<DataRow>().Select(x => (string)x["MemberName"]));
            Assert.Equal(2, Convert.ToInt32(One("select Amount from Register_Meeting_MemberRegisterTrainingClass")));

            // 没有场次则报该会议全部正常场次；本人参会
            long two = Register("MemberID", "4", "ResourceID", "1");
            Assert.Equal(new[] { 1L, 2L }, Rows("select TrainingClassID from Register_Meeting_MemberRegisterTrainingClass where MemberRegisterID=" + two + " order by 1").Rows.Cast<DataRow>().Select(x => Convert.ToInt64(x[0])));
            Assert.Equal(500m, Convert.ToDecimal(One("select ShouldBalance from Register_Meeting_MemberRegister where ID=" + two)));

            // 规则：报名人、会议、停止报名、重复报名、参会人员
            Assert.Equal(-1, Register("", out dt, "MemberID", "99", "TrainingClassID", "1").Code);
            Assert.Equal(-2, Register("", out dt, "MemberID", "1", "TrainingClassID", "9").Code);
            Assert.Equal("会议不存在", dt.Rows[0]["ErrMsg"]);
            Assert.Equal(-3, Register("", out dt, "MemberID", "1", "TrainingClassID", "3").Code);
            Assert.Equal(-4, Register("", out dt, "MemberID", "1", "TrainingClassID", "1", "StudentID", "4").Code);
            Assert.Equal(-5, Register("", out dt, "MemberID", "1", "TrainingClassID", "2", "StudentID", "2,77").Code);
            Assert.Equal(2L, Convert.ToInt64(One("select count(*) from Register_Meeting_MemberRegister")));
        }

        [Fact]
        public void Zzs_registrations_are_pending_or_approved_and_mobile_registration_finds_or_creates_the_member()
        {
            Meeting();
            DataTable dt;
            long pending = Register("Zzs", out dt, "MemberID", "2", "TrainingClassID", "1").Code;
            long approved = Register("ZzsCheck", out dt, "MemberID", "3", "TrainingClassID", "1").Code;
            long known = Register("m", out dt, "MemberName", "王五", "Mobile", "13800000003", "TrainingClassID", "2", "WeChatID", "wx-5").Code;
            long created = Register("m", out dt, "MemberName", "赵六", "Mobile", "13900000006", "TrainingClassID", "2", "Sex", "男").Code;
            DataTable all = Rows("select a.ID,a.Status,a.Remark,a.MemberID,b.MemberName,b.WeChatID from Register_Meeting_MemberRegister a join Register_Member b on b.ID=a.MemberID order by a.ID");
            Assert.Equal(new[] { pending, approved, known, created }, all.Rows.Cast<DataRow>().Select(x => Convert.ToInt64(x["ID"])));
            Assert.Equal(new[] { 1, 2, 2, 2 }, all.Rows.Cast<DataRow>().Select(x => Convert.ToInt32(x["Status"])));
            Assert.Equal("微信报名直接通过", all.Rows[3]["Remark"]);
            Assert.Equal(4L, Convert.ToInt64(all.Rows[2]["MemberID"]));
            Assert.Equal("wx-5", all.Rows[2]["WeChatID"]);
            Assert.Equal("赵六", all.Rows[3]["MemberName"]);
            Assert.Equal("13900000006", M.FindMemberInfo("13900000006").Rows[0]["Mobile"]);
        }

        private static long[] Ids(string sql) { return Rows(sql).Rows.Cast<DataRow>().Select(x => Convert.ToInt64(x[0])).ToArray(); }

        [Fact]
        public void Audit_sets_status_fees_and_number_and_deletes_remove_a_registration_with_its_rows()
        {
            Meeting();
            long id = Register("MemberID", "1", "TrainingClassID", "1,2", "StudentID", "2,3");
            long[] g = Ids("select ID from Register_Meeting_MemberRegisterTrainingClass order by ID");
            string fees = g[0] + "∝250∝400∝0∝50§" + g[1] + "∝200∝0∝0∝0§";
            Assert.Equal(100, M.AuditMemberRegister(id.ToString(), "2", "同意", "请按时参会", "HY-001", "1", "1", "2", "2026-05-01", "2026-05-03", 3, "1", 0, 1, fees).Code);
            DataRow r = Rows("select * from Register_Meeting_MemberRegister").Rows[0];
            Assert.Equal(new object[] { 2, "HY-001", 900m, 2, "同意" }, new object[] { Convert.ToInt32(r["Status"]), r["RegisterID"], Convert.ToDecimal(r["ShouldBalance"]), Convert.ToInt32(r["IsHotel"]), r["Remark"] });
            Assert.Equal(700m, Convert.ToDecimal(One("select ShouldBalance from Register_Meeting_MemberRegisterTrainingClass where ID=" + g[0])));
            Assert.Equal(0, M.ExistRegisterID(id.ToString(), "HY-001"));
            Assert.Equal(1, M.ExistRegisterID("0", "HY-001"));
            Assert.Equal(100, M.AuditMemberRegisterNew("13700000000", "王经理", id.ToString(), "3", "", "", "HY-001", "1", "1", "0", "2026-05-01", "2026-05-03", 3, "1", 0, 1, "").Code);
            Assert.Equal("王经理", One("select ContactName from Register_Meeting_MemberRegister"));

            // 删除一个场次：重算报名的应缴
            Assert.Equal(100, M.DeleteRegisterTrainingClass(g[1].ToString()).Code);
            Assert.Equal(700m, Convert.ToDecimal(One("select ShouldBalance from Register_Meeting_MemberRegister")));
            Assert.Equal(2L, Convert.ToInt64(One("select count(*) from Register_Meeting_TrainingClassStudent")));

            // 内部删除只删自己的报名（Session WEBUserID）
            Sql("insert into Register_Meeting_HotelList(MemberRegisterID,HotelID,HotelDate,StandRoom) values(" + id + ",1,'20260501',1)");
            WebSession("WEBUserID", "4", "IsLocal", "1");
            Assert.True(Meeting_MemberRegister.IsLocal);
            Assert.False(M.IsMyTrainingClass(id));
            M.Del(id);
            Assert.Equal(1L, Convert.ToInt64(One("select count(*) from Register_Meeting_MemberRegister")));
            WebSession("WEBUserID", "1");
            Assert.True(M.IsMyTrainingClass(id));
            Assert.Equal(100, M.Del(id).Code);
            Assert.Equal(0L, Convert.ToInt64(One("select (select count(*) from Register_Meeting_MemberRegister)+(select count(*) from Register_Meeting_MemberRegisterTrainingClass)+(select count(*) from Register_Meeting_TrainingClassStudent)+(select count(*) from Register_Meeting_HotelList)")));
            long other = Register("MemberID", "4", "TrainingClassID", "2");
            Assert.Equal(100, M.Delete(other).Code);
            Assert.Empty(Rows("select * from Register_Meeting_MemberRegister").Rows);
        }

        [Fact]
        public void Registration_lists_and_queries_show_registrations_their_classes_and_attendees()
        {
            Meeting();
            long r0 = Register("MemberID", "4", "TrainingClassID", "1,2");
            long r1 = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2,3");
            Sql("update Register_Meeting_MemberRegister set Status=2 where ID=" + r1);
            DataTable q = M.Query(" and a.ID=" + r1);
            Assert.Single(q.Rows);
            Assert.Equal(new object[] { "甲物业公司", "主会场", 2, 0 }, new object[] { q.Rows[0]["MemberName"], q.Rows[0]["TrainingClassName"], Convert.ToInt32(q.Rows[0]["stuNum"]), Convert.ToInt32(q.Rows[0]["stuSignNum"]) });
            Assert.Equal(2, M.Query(" and f.ResourceID=1 and g.TrainingClassID=1").Rows.Count);
            Assert.Equal(2, Convert.ToInt32(M.QuerySign(" and a.ID=" + r1).Rows[0]["stuNum"]));
            Assert.Equal(2, M.WeChatQuery("", " and f.ID=2 or a.ID=" + r1).Rows.Count);
            DataTable wx = M.WeChatQuery(" and k.MemberID=3", "");
            Assert.Equal(r1, Convert.ToInt64(wx.Rows.Cast<DataRow>().Single()["ID"]));
            DataTable classes = M.QueryTrainingClass(" and a.MemberRegisterID=" + r1);
            Assert.Equal("张三", classes.Rows.Cast<DataRow>().Single()["MemberName"]);
            Assert.Equal(new[] { "张三", "李四" }, M.GetStudentList(" and c.ID in (" + r0 + "," + r1 + ")").Rows.Cast<DataRow>().Select(x => Name(x["MemberID"])));
            DataTable info = M.GetStuInfo(" and a.ID=" + r1);
            Assert.Equal(new[] { "张三", "李四" }, info.Rows.Cast<DataRow>().Select(x => (string)x["MemberName"]));
            Assert.Equal(300m, Convert.ToDecimal(info.Rows[0]["Price"]));
            DataTable members = M.GetRegisterMember("", DateTime.Today.ToString("yyyy-MM-dd"), DateTime.Today.ToString("yyyy-MM-dd"), "1", "2", "", "", "", "");
            Assert.Equal(new[] { "张三", "李四" }, members.Rows.Cast<DataRow>().Select(x => (string)x["MemberName"]));
            Assert.Equal("单位报名", members.Rows[0]["MemberTypeName"]);
            Assert.Equal(3, M.GetRegisterMember("", "", "", "1", "", "", "", "", "").Rows.Count);
            DataTable mine = M.GetMemberRigister(r0);
            Assert.Equal(new[] { 1L, 2L }, mine.Rows.Cast<DataRow>().Select(x => Convert.ToInt64(x["TrainingClassID"])).OrderBy(x => x));
            Assert.Equal("2026年物业管理年会", mine.Rows[0]["Title"]);
            Assert.Equal("2026年物业管理年会", M.GetTrainingInfo(" and a.ID=1", "").Rows[0]["Title"]);
            Assert.Equal(3, M.TrainingClassQuery(" and ResourceID=1").Rows.Count);
            Assert.Equal(2, M.HotelFeeUnionQuery(" and a.Status=0").Rows.Count);
            Assert.Equal(1, M.GetHasRegister("1", "0", "1"));
            Assert.Equal(0, M.GetHasRegister("1", r1.ToString(), "1"));
        }

        private static string Name(object memberId) { return (string)One("select MemberName from Register_Member where ID=" + memberId); }

        [Fact]
        public void Member_helpers_find_create_and_update_members_for_a_registration()
        {
            Meeting();
            Sql("insert into Register_CompanyMember_Status(MemberID,MemberType) values(1,2) insert into Register_CompanyMember(MemberID,StatusID) values(1,1)");
            Assert.Equal(2, Convert.ToInt32(M.CompanyMemberQuery(" and a.MemberID=1").Rows[0]["MemberType"]));
            int company = M.GetRegistMemberID("丙公司", "");
            Assert.True(company > 4);
            Assert.Equal(company, M.GetRegistMemberID("丙公司", ""));
            Assert.Equal(3, M.GetMemberID(" and Mobile='13800000002'"));
            Assert.Equal(0, M.GetMemberID(" and Mobile='0'"));
            Assert.Equal("0", M.CheckMoble("张三", "13800000001"));
            Assert.Equal("1", M.CheckMoble("张五", "13800000001"));
            Assert.Equal(1, Convert.ToInt32(M.FindMemberInfo("13800000001").Rows[0]["RadName"]));
            Assert.Equal(2, M.GetMemberInfo(" and FatherMemberID=1").Rows.Count);
            var pl = new ParameterList();
            pl.addParameter("@ContactName", "王经理");
            pl.addParameter("@ContactMobile", "13700000000");
            pl.addParameter("@MemberID", 1L);
            Assert.Equal(100, M.SetCompanyInfo(pl).Code);
            Assert.Equal("王经理|13700000000", One("select ContactName+'|'+ContactMobile from Register_Member where ID=1"));
            long r = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2");
            long g = Ids("select ID from Register_Meeting_MemberRegisterTrainingClass")[0];
            Assert.Equal(100, M.InfoSend("1", "0", "1", g.ToString()).Code);
            Assert.Equal("1|0|1", One("select convert(varchar(1),IsCertificate)+'|'+convert(varchar(1),IsMeetingMaterial)+'|'+convert(varchar(1),IsSouvenir) from Register_Meeting_MemberRegisterTrainingClass"));
            Sql("insert into Register_Resource_MeetTopMember(ResourceID,MemberName,Mobile) values(1,'会长','13600000000'),(2,'其他','1')");
            Assert.Equal("会长", M.GetMeetTopMember(" and ResourceID=1").Rows.Cast<DataRow>().Single()["MemberName"]);
        }

        private static string Flags(string column) { return string.Join(",", Rows("select isnull(" + column + ",0) from Register_Meeting_TrainingClassStudent order by ID").Rows.Cast<DataRow>().Select(x => x[0].ToString())); }

        [Fact]
        public void Check_in_signs_receives_and_cancels_attendees_singly_in_batches_and_by_key_code()
        {
            Meeting();
            long r1 = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2,3");
            long r2 = Register("MemberID", "4", "TrainingClassID", "1");
            long[] g = Ids("select ID from Register_Meeting_MemberRegisterTrainingClass order by ID");
            long[] s = Ids("select ID from Register_Meeting_TrainingClassStudent order by ID");
            Sql("update Register_Meeting_MemberRegister set Status=2");
            Assert.Equal(100, M.Sign(s[0].ToString()).Code);
            Assert.Equal("1,0,0", Flags("IsSign"));
            Assert.Equal(1L, Convert.ToInt64(One("select count(*) from Register_Meeting_TrainingClassStudent where SignDate is not null")));
            M.UnSign(s[0].ToString());
            Assert.Equal("0,0,0", Flags("IsSign"));
            M.SignAction(s[1].ToString(), "data:image/png;base64,AAA");
            Assert.Equal("data:image/png;base64,AAA", One("select SignImg from Register_Meeting_TrainingClassStudent where ID=" + s[1]));
            M.BatchSign(g[0] + "," + g[1]);
            Assert.Equal("1,1,1", Flags("IsSign"));
            M.BatchUnSign(g[1].ToString());
            Assert.Equal("1,1,0", Flags("IsSign"));
            M.BatchNewUnSign(s[0] + "," + s[1]);
            M.BatchNewSign(s[2].ToString());
            Assert.Equal("0,0,1", Flags("IsSign"));
            string no = (string)One("select RegisterID from Register_Meeting_MemberRegister where ID=" + r1);
            Assert.Equal(100, M.KeyCodeSign(" and a.RegisterID='" + no + "' and e.MemberID=3").Code);
            Assert.Equal("0,1,1", Flags("IsSign"));
            M.Rece(s[0].ToString()); M.BatchRece(s[1] + "," + s[2]); M.UnRece(s[2].ToString());
            Assert.Equal("1,1,0", Flags("IsRece"));
            M.BatchUnRece(s[0].ToString());
            Assert.Equal("0,1,0", Flags("IsRece"));
            M.CancelAction(s[0].ToString()); M.CancelAction(s[1].ToString()); M.UnCancelAction(s[1].ToString());
            Assert.Equal("1,0,0", Flags("IsCancel"));

            // 签到名单与汇总
            DataTable list = M.NewSignList(" and a.ID=" + r1);
            Assert.Equal(new[] { "李四", "张三" }, list.Rows.Cast<DataRow>().Select(x => (string)x["Name"]));
            Assert.Equal("2026年物业管理年会", list.Rows[0]["Title"]);
            DataTable entrance = M.QueryEntranSign(" and f.ID=1");
            Assert.Equal(3, entrance.Rows.Count);
            Assert.Equal("李四", entrance.Rows[0]["MemberName"]);
            DataRow sum = M.QueryEntranSignSum(" and g.TrainingClassID=1").Rows[0];
            Assert.Equal(new[] { 3, 2, 1, 2, 1 }, new[] { "SignSum", "SignOn", "SignOff", "CancelOn", "CancelOff" }.Select(c => Convert.ToInt32(sum[c])));
            DataTable reg = M.GetRegister(" and f.ID=1 and a.IsSign=1");
            Assert.Equal(new[] { "李四", "王五" }.OrderBy(x => x), reg.Rows.Cast<DataRow>().Select(x => (string)x["MemberName"]).OrderBy(x => x));
            Assert.Equal(new[] { 3, 2 }, new[] { "stuNum", "signNum" }.Select(c => Convert.ToInt32(reg.Rows[0][c])));
            DataRow byClass = M.GetRegisterBytID(" and a.ID=1").Rows[0];
            Assert.Equal(new[] { 3, 2 }, new[] { "stuNum", "signNum" }.Select(c => Convert.ToInt32(byClass[c])));
            Assert.Equal(2, M.GetQrMemInfo(" and s4.ID=" + r1).Rows.Count);
            Assert.Equal(One("select RegisterID from Register_Meeting_MemberRegister where ID=" + r2), M.GetQrMemInfo(" and s3.Mobile='13800000003'").Rows[0]["RegisterID"]);

            // 绑定微信：同一微信号只绑一人
            M.ChangeMember("wx-1", " and ID=2");
            M.ChangeMember("wx-1", " and ID=3");
            Assert.Equal("3", string.Join(",", Ids("select ID from Register_Member where WeChatID='wx-1'")));

            // 物料签收
            Sql("insert into Register_Resource_MeetPrompt(OrderID,IsReceive) values('2',0),('1',0)");
            Assert.Equal(new[] { 2L, 1L }, M.GetMeetPrompt("").Rows.Cast<DataRow>().Select(x => Convert.ToInt64(x["ID"])));
            M.Prompt("1"); M.Prompt("2"); M.UnPrompt("2");
            Assert.Equal("1,0", string.Join(",", Ids("select IsReceive from Register_Resource_MeetPrompt order by ID")));
        }

        [Fact]
        public void Check_in_by_name_and_mobile_finds_the_attendee_of_the_session()
        {
            Meeting();
            long r0 = Register("MemberID", "4", "TrainingClassID", "1,2");                  // 报名 ID 与报名场次 ID 从此不同
            long r1 = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2,3");
            Sql("update Register_Meeting_TrainingClassStudent set QRCodeImageName='qr'+convert(varchar(10),ID)+'.png'");
            string no = (string)One("select RegisterID from Register_Meeting_MemberRegister where ID=" + r1);
            Assert.Equal(1, M.PhoneSignSum(0, 1, "张三", "13800000001"));
            Assert.Equal(1, M.PhoneSignSum(3, 1, "张三", "13800000001"));
            Assert.Equal(0, M.PhoneSignSum(0, 2, "张三", "13800000001"));
            Assert.Equal(100, M.PhoneSign(1, "张三", "13800000001").Code);
            Assert.Equal("0,0,1,0", Flags("IsSign")); // 只签到张三（王五两个场次在前）
            Assert.Equal(1, M.PhoneSignSum(1, 1, "张三", "13800000001"));
            Assert.Equal(1, M.PhoneSignSum(2, 1, "张三", "13800000001"));
            Assert.Equal(0, M.PhoneSignSum(3, 1, "张三", "13800000001"));
            Assert.Equal("2#" + no, M.PhoneSignStr(1, "张三", "13800000001"));
            Assert.Equal("#", M.PhoneSignStr(2, "张三", "13800000001"));
            Assert.Equal(100, M.PhoneSign("李四", "13800000002", 1).Code);
            Assert.Equal(2, M.PhoneSignSum(" and d.ID=1 and a.IsSign=1"));
            DataRow img = M.PhoneSignImg("王五", "13800000003", 2).Rows.Cast<DataRow>().Single();
            long s = Ids("select a.ID from Register_Meeting_TrainingClassStudent a join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID where c.TrainingClassID=2")[0];
            Assert.Equal(new object[] { One("select RegisterID from Register_Meeting_MemberRegister where ID=" + r0), s, "qr" + s + ".png" }, new object[] { img["RegisterID"], Convert.ToInt64(img["TrainingStuID"]), img["QRCodeImageName"] });
            Assert.Equal(100, M.ChangeMember("wx-2", "张三", "13800000001", 1, "").Code);
            Assert.Equal("wx-2", One("select WeChatID from Register_Member where ID=2"));
        }

        [Fact]
        public void Hotels_rooms_and_venues_of_a_meeting_are_allotted_counted_and_listed()
        {
            Meeting();
            long r1 = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2,3");
            long r2 = Register("MemberID", "4", "TrainingClassID", "1");
            Sql(@"update Register_Meeting_MemberRegister set Status=2
                  insert into Register_Resource_MeetPlaces(HotelName,StandRoomSum,SingRoomSum,TrainingClassID,OrderID) values('锦江饭店',10,5,1,'1'),('和平饭店',8,4,1,'2')");
            M.UpRoomSum("锦江饭店", 2, 1, 1, " and ID=" + r1);
            M.UpRoomSum("锦江饭店", 1, 0, " and ID=" + r2);
            Assert.Equal("锦江饭店|2|1|1", One("select HotelName+'|'+convert(varchar(5),StandRoomSum)+'|'+convert(varchar(5),SingRoomSum)+'|'+convert(varchar(5),MeetPlaceID) from Register_Meeting_MemberRegister where ID=" + r1));
            Assert.Equal(3, M.GetRoomSum("StandRoomSum", "1", "锦江饭店", ""));
            Assert.Equal(2, M.GetRoomSum("StandRoomSum", "1", 1, ""));
            Assert.Equal(1, M.GetDateRoomSum("SingRoomSum", "1", "锦江饭店", ""));
            Assert.Equal(2, Convert.ToInt32(M.GetMeetHotel("1", "").Rows[0]["StandRoomSup"]));
            Assert.Equal(DBNull.Value, M.GetMeetHotel("1", r1.ToString()).Rows[0]["StandRoomSup"]);
            DataTable sup = M.GetSupMeetHotel("1", "");
            Assert.Equal(new[] { 8, 8 }, sup.Rows.Cast<DataRow>().OrderBy(x => Convert.ToInt64(x["MeetPlaceID"])).Select(x => Convert.ToInt32(x["StandRoomSup"])));
            Assert.Equal("主会场", M.GetMemberHotel("1", 1).Rows[0]["TrainingClassName"]);
            DataSet page = M.SeachMeetPlacesList(1, 1, " and a.TrainingClassID=1");
            Assert.Equal("锦江饭店", page.Tables[0].Rows.Cast<DataRow>().Single()["HotelName"]);
            Assert.Equal(2, Convert.ToInt32(page.Tables[1].Rows[0][0]));
            Assert.Equal(100, M.DelMeetPlaces("2").Code);
            Assert.Equal(new[] { 1L }, Ids("select ID from Register_Resource_MeetPlaces"));

            // 按日期的住宿（酒店、日期、房间数）与各报名的住宿记录
            long s1 = Ids("select min(ID) from Register_Meeting_TrainingClassStudent")[0];
            Sql(@"insert into Register_Resource_MeetDatePlaces(TrainingClassID,HotelID,HotelName,HotelDate,StandRoomSum,SingRoomSum,ViewState,OrderID) values
                  (1,11,'锦江饭店','20260501',5,2,1,'1'),(1,11,'锦江饭店','20260502',5,2,1,'2'),(1,12,'和平饭店','20260501',3,1,1,'3')
                  insert into Register_Meeting_HotelList(MemberRegisterID,HotelID,HotelDate,StandRoom,SingRoom,TrainingClassStudentID) values
                  (" + r1 + ",11,'20260501',1,0," + s1 + "),(" + r1 + ",11,'20260502',1,0," + s1 + ")");
            Assert.Equal(new[] { "20260501", "20260502", "20260501" }, M.GetMeetDatePlaces(" and TrainingClassID=1").Rows.Cast<DataRow>().Select(x => (string)x["HotelDate"]));
            Assert.Equal(3, M.GetMeetPlaces(" and TrainingClassID=1").Rows.Count);
            Assert.Equal(2, M.GetMeetDPlaces(" and TrainingClassID=1").Rows.Count);
            DataSet overview = M.GetMeetDatePlaceNew(" and TrainingClassID=1");
            Assert.Equal(new[] { 2, 3 }, new[] { overview.Tables[0].Rows.Count, overview.Tables[1].Rows.Count });
            DataTable used = M.GetHotelList(" and a.TrainingClassID=1", " and b.MemberRegisterID=" + r1);
            Assert.Equal(new object[] { 1, 1, DBNull.Value }, used.Rows.Cast<DataRow>().Select(x => x["StandRoom"] is DBNull ? x["StandRoom"] : (object)Convert.ToInt32(x["StandRoom"])).ToArray());
            Assert.Equal(2, M.GetMHotelList(" and MemberRegisterID=" + r1).Rows.Count);
            DataRow member = M.GetRegisterMember("", "", "", "1", "", "", "", "", "").Rows[0];
            Assert.Equal(new object[] { "2026-05-01", "2026-05-02", "20260501,20260502" }, new[] { member["InDate"], member["OutDate"], member["HotelList"] });
        }

        [Fact]
        public void Invoice_titles_of_a_registration_are_saved_queried_and_updated()
        {
            Meeting();
            long r = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2,3");
            long g = Ids("select ID from Register_Meeting_MemberRegisterTrainingClass")[0];
            var st = new Meeting_TrainingClassStudent();
            Assert.Equal(100, st.SaveInvoices(g.ToString(), "RegisterID∝" + r + "§BillCompanyName∝甲物业公司§billmoney∝400§kind∝1§BillType∝1№RegisterID∝" + r + "§BillCompanyName∝乙公司§billmoney∝200§kind∝1§BillType∝0").Code);
            DataTable inv = M.QueryInvoiceByRegID(r, 1);
            Assert.Equal(new[] { "甲物业公司", "乙公司" }, inv.Rows.Cast<DataRow>().Select(x => (string)x["BillCompanyName"]));
            Assert.Equal(2L, Convert.ToInt64(One("select count(*) from Register_Meeting_TrainingClassStudent")));
            Assert.Equal(2, Convert.ToInt32(One("select Amount from Register_Meeting_MemberRegisterTrainingClass")));
            Assert.Equal(600m, Convert.ToDecimal(M.Query(" and a.ID=" + r).Rows[0]["billmoney"]));
            Assert.Empty(M.QueryInvoiceByRegID(r, 2).Rows);
            var pl = new ParameterList();
            pl.addParameter("BillCompanyName", "乙有限公司");
            pl.addParameter("BillBank", "工行 001");
            pl.addParameter("ID", inv.Rows[1]["ID"]);
            Assert.Equal(100, M.AddOrUpdInvoiceByID(pl).Code);
            Assert.Equal("乙有限公司|工行 001", One("select BillCompanyName+'|'+BillBank from Register_Invoice where ID=" + inv.Rows[1]["ID"]));
            Assert.Equal("甲物业公司", One("select BillCompanyName from Register_Invoice where ID=" + inv.Rows[0]["ID"]));
        }

        [Fact]
        public void Print_settings_are_kept_per_meeting_and_print_the_company_and_personal_forms()
        {
            Meeting();
            Assert.Equal(100, M.UpdateReportPrint(700, 1, "会议报名表（单位）", "会议报名表（个人）", 1, 0, 0, "请携带身份证", "1,3", 3, "", "", 1, 0, 0, 0, 1, 1, "", "0", "1", "0", "1", "1", "50", "", "").Code);
            Assert.Equal(100, M.UpdateReportPrint(700, 1, "会议报名表（单位）", "会议报名表（个人）", 1, 0, 0, "请携带身份证", "1,3", 3, "", "", 1, 0, 0, 0, 1, 1, "", "0", "1", "0", "1", "1", "60", "", "").Code);
            Assert.Equal(60, Convert.ToInt32(M.GetReportPrint(700).Rows.Cast<DataRow>().Single()["RegPeopleNum"]));
            Assert.Equal(1, Convert.ToInt32(One("select IsRadioTrainingClass from WEB_Resource")));
            Assert.Equal("2026年物业管理年会", M.GetReportPrintMap(" and b.ID=1").Rows[0]["Title"]);
            Assert.Equal("会议报名表（个人）", M.GetRegister_ReportPrintMap("1").Rows[0]["PersonalReportName"]);

            long company = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2,3", "MainLinkName", "王经理");
            DataSet ds = M.MemberRegisterPrint(company);
            Assert.Equal(new[] { 1, 1, 2 }, ds.Tables.Cast<DataTable>().Select(t => t.Rows.Count));
            Assert.Equal("张三,李四", ds.Tables[1].Rows[0]["StudentNames"]);
            string html = M.GetPrintContent2(company.ToString());
            Assert.Equal(1, Count(html, "报名表（单位）"));
            Assert.Equal(2, Count(html, "报名表（个人）"));
            Assert.Contains("报名单位</td><td colspan=\"3\">甲物业公司</td>", html);
            Assert.Contains(">张三,李四</td>", html);
            Assert.Contains("<td>李四</td><td>性别</td><td>女</td>", html);
            Assert.DoesNotContain("{", html);

            long person = Register("MemberID", "4", "TrainingClassID", "2");
            html = M.GetPrintContent2(person.ToString());
            Assert.Equal(new[] { 0, 1 }, new[] { Count(html, "报名表（单位）"), Count(html, "报名表（个人）") });
            Assert.Contains("<td>王五</td><td>性别</td><td>男</td>", html);
            Sql("update Register_ReportPrintMap set PrintPaged=0");
            Assert.Equal(new[] { 2, 0 }, new[] { "报名表（单位）", "报名表（个人）" }.Select(x => Count(M.GetPrintContent2(company.ToString()), x)));
            Assert.Equal("", M.GetPrintContent2("999"));
        }

        private static int Count(string text, string part) { return (text.Length - text.Replace(part, "").Length) / part.Length; }

        [Fact]
        public void Payments_collect_with_discount_mark_the_registration_paid_and_are_reversed_and_collected_again()
        {
            Meeting();
            WebSession("UserID", "9");
            Sql("insert into System_Users(UserID,UserName) values(9,'收费员')");
            long r = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2,3");
            var pay = new Meeting_MemberRegisterPayment();
            Func<string> state = () => (string)One("select convert(varchar(5),a.Status)+'|'+convert(varchar(20),convert(int,g.ActuralBalance))+'|'+convert(varchar(20),convert(int,a.DiscountBalance)) from Register_Meeting_MemberRegister a join Register_Meeting_MemberRegisterTrainingClass g on g.MemberRegisterID=a.ID");
            Assert.Equal("-9012#报名尚未审核，不能缴费", pay.Pay(r.ToString(), "1", "100", "0", "1", "B-0", "2026-04-01", "", ""));
            Sql("update Register_Meeting_MemberRegister set Status=2");
            string first = pay.Pay(r.ToString(), "1", "300", "100", "0", "1", "B-001", "2026-04-01", "首付", "O-1");
            Assert.Matches(@"^\d+#$", first);
            Assert.Equal("2|300|100", state());
            Assert.Equal("-9014#缴费金额超过应缴金额", pay.Pay(r.ToString(), "1", "300", "0", "1", "B-002", "2026-04-02", "", ""));
            Assert.Equal("-9013#缴费金额必须大于0", pay.Pay(r.ToString(), "1", "0", "0", "1", "B-002", "2026-04-02", "", ""));
            Assert.Equal("-9011#报名记录不存在", pay.Pay("999", "1", "10", "0", "1", "B-002", "2026-04-02", "", ""));
            string second = pay.Pay(r.ToString(), "1", "200", "0", "1", "B-002", "2026-04-02", "", "");
            Assert.Equal("3|500|100", state());
            DataTable list = pay.Query(" and a.MemberRegisterTrainingClassID=" + r + " order by a.ID");
            Assert.Equal(new[] { "B-001", "B-002" }, list.Rows.Cast<DataRow>().Select(x => (string)x["BillNo"]));
            Assert.Equal(new object[] { "甲物业公司", "收费员", One("select RegisterID from Register_Meeting_MemberRegister"), 9L },
                new[] { list.Rows[0]["MemberName"], list.Rows[0]["UserName"], list.Rows[0]["RegisterID"], Convert.ToInt64(list.Rows[0]["UserID"]) });

            string id2 = second.Split('#')[0];
            Assert.Equal("1#", pay.Cancel(id2));
            Assert.Equal("2|300|100", state());
            Assert.Equal("-2#", pay.Cancel(id2));
            Assert.Equal("-1#", pay.Cancel("999"));
            Assert.Equal("-2#", pay.RePay(first.Split('#')[0]));
            Assert.Matches(@"^\d+#$", pay.RePay(id2));
            Assert.Equal("3|500|100", state());
            Assert.Equal("-4#", pay.RePay(id2));
            Assert.Equal(3L, Convert.ToInt64(One("select count(*) from Register_Meeting_MemberRegisterPayment")));
        }

        [Fact]
        public void Meeting_sessions_are_listed_for_a_member_saved_in_bulk_and_deleted_with_the_meeting()
        {
            Meeting();
            long r = Register("MemberID", "2", "TrainingClassID", "1");
            var tc = new Meeting_TrainingClass();
            DataTable mine = tc.GetByResourceID(1, 2, " and A.TrainingClassName<>@闭幕式@");
            Assert.Equal(new[] { "主会场", "分会场" }, mine.Rows.Cast<DataRow>().Select(x => (string)x["TrainingClassName"]));
            Assert.Equal(new[] { r, 0L }, mine.Rows.Cast<DataRow>().Select(x => Convert.ToInt64(x["MemberRegisterID"])));
            Assert.Equal(new[] { 1, 0 }, mine.Rows.Cast<DataRow>().Select(x => Convert.ToInt32(x["RegisterAmount"])));
            Assert.Equal(new[] { 0L, 0L, 0L }, tc.GetByResourceID(1, 3, "").Rows.Cast<DataRow>().Select(x => Convert.ToInt64(x["MemberRegisterID"])));
            DataTable all = tc.Query(" and A.ResourceID=1");
            Assert.Equal(new object[] { "主会场", 1, 1, "正常" }, new[] { all.Rows[0]["TrainingClassName"], Convert.ToInt32(all.Rows[0]["RegisterAmount"]), Convert.ToInt32(all.Rows[0]["studentamount"]), all.Rows[0]["StatusExpress"] });
            Assert.Equal("停止", all.Rows[2]["StatusExpress"]);
            Assert.Equal(3, tc.mQuery(" and a.ResourceID=1").Rows.Count);
            Assert.Equal(100, tc.InsertUpdateMore("ResourceID∝1§TrainingClassName∝晚宴§Price∝50§Status∝0№ID∝2§TrainingClassName∝分会场B").Code);
            Assert.Equal("主会场,分会场B,闭幕式,晚宴", string.Join(",", Rows("select TrainingClassName from Register_Meeting_TrainingClass order by ID").Rows.Cast<DataRow>().Select(x => x[0])));
            Assert.Equal("100#", tc.DeleteMore("3,4"));
            Sql("insert into Register_Resource_MeetPlaces(HotelName,StandRoomSum,SingRoomSum,TrainingClassID) values('锦江饭店',10,5,1),('和平饭店',8,4,2)");
            Assert.Equal(2, tc.GetMeetHotel("1").Rows.Count);
            Assert.Equal("和平饭店", tc.GetMeetHotel("1", "2").Rows.Cast<DataRow>().Single()["HotelName"]);
            Sql("update WEB_Resource set FileID='F1' insert into System_File(FileID,FileName) values('F1','议程.pdf') insert into Register_ReportPrintMap(ResourceID,PrintPaged) values(700,1)");
            Assert.Equal("100#", tc.DeleteResourceAndTraining("1"));
            Assert.Equal(0L, Convert.ToInt64(One("select (select count(*) from Register_Meeting_TrainingClass)+(select count(*) from WEB_Resource)+(select count(*) from System_File)+(select count(*) from Register_ReportPrintMap)")));
        }

        [Fact]
        public void Attendees_of_a_registration_are_listed_saved_in_bulk_and_deleted()
        {
            Meeting();
            long r = Register("MemberID", "1", "TrainingClassID", "1", "StudentID", "2");
            string g = Ids("select ID from Register_Meeting_MemberRegisterTrainingClass")[0].ToString();
            var st = new Meeting_TrainingClassStudent();
            Assert.Equal("张三", st.Query(" and d.ID=" + r).Rows.Cast<DataRow>().Single()["memberName"]);
            Assert.Equal(100, st.SaveStudents(g, "MemberName∝钱七§Mobile∝13900000007§FatherMemberID∝1№MemberName∝孙八§Mobile∝13900000008№ID∝2§Mobile∝13811111111").Code);
            Assert.Equal(new[] { "张三", "钱七", "孙八" }, st.Query(" and c.ID=" + g + " order by a.ID").Rows.Cast<DataRow>().Select(x => (string)x["memberName"]));
            Assert.Equal("13811111111", One("select Mobile from Register_Member where ID=2"));
            Assert.Equal(3, Convert.ToInt32(One("select Amount from Register_Meeting_MemberRegisterTrainingClass")));
            long qian = Ids("select ID from Register_Member where MemberName='钱七'")[0];
            Assert.Equal(100, st.Delete(qian.ToString(), g).Code);
            Assert.Equal(2, Convert.ToInt32(One("select Amount from Register_Meeting_MemberRegisterTrainingClass")));
            long zhang = Ids("select ID from Register_Meeting_TrainingClassStudent where MemberID=2")[0];
            Sql("insert into Register_Meeting_HotelList(MemberRegisterID,HotelID,HotelDate,StandRoom,TrainingClassStudentID) values(" + r + ",1,'20260501',1," + zhang + ")");
            Assert.Equal(1, st.Delete(zhang).Code);
            Assert.Equal(new[] { "孙八" }, M.QueryByMemberRegisterID(r.ToString()).Rows.Cast<DataRow>().Select(x => (string)x["MemberName"]));
            Assert.Equal(1, Convert.ToInt32(One("select Amount from Register_Meeting_MemberRegisterTrainingClass")));
            Assert.Empty(Rows("select * from Register_Meeting_HotelList").Rows);
            Assert.Equal(-1, st.Delete(zhang).Code);
        }
    }
}
