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
    }
}
