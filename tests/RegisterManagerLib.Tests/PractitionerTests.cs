/*
 * Drives the practitioner statistics, developer filing, review billing and ranking, and
 * qualification project classes over seeded tables. Save, Filing and Project wrap the form
 * submissions these classes take as name/value collections or dictionaries, assert success and
 * return the record ID. Tests chain these saves to show how later reports roll a member's
 * headcounts forward, how a copied project set is edited and diffed against the original, and how
 * per-type project totals are recounted after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using RegisterManager.Activity;
using RegisterManagerLib.CompanyMember;
using Xunit;
using static RegisterManagerLib.Tests.MemberTests;

namespace RegisterManagerLib.Tests
{
    /// <summary>从业人员统计、开发企业备案与项目、试评优费用与排名、资质申报项目</summary>
    public class PractitionerTests : DatabaseTest
    {
        /// <summary>
        /// Unlike the single-value Q in MemberTests, this one joins every column of the first row
        /// with '|'.
        /// </summary>
        private static string Q(string sql) { return string.Join("|", Rows(sql).Rows[0].ItemArray.Select(Convert.ToString)); }

        /// <summary>甲物业 ID=2、乙物业 ID=3（ID=1 为库中自带的临时帐号）</summary>
        private static void Collection()
        {
            // Resource 1 is a year-end report and resource 2 a quarterly one. Member 2 starts with
            // headcounts 10, 2, 6 and 1.
            Sql(@"insert into WEB_Resource(KindID,TypeID,Title,[Year]) values('10600117',5,'2021年底',2021),('10600117',1,'2022一季度',2022)
                  insert into Register_Member(RegisterID,MemberName) values('m1','甲物业'),('m2','乙物业')
                  insert into Register_CompanyMember(MemberID,EmployeeNum,RunManagerNum,OperatorNum,OutNum) values(2,10,2,6,1)");
        }

        /// <summary>年底（_0 本期、_1）或季度（_2 新增、_3 离职）的员工情况表单</summary>
        private static string Save(string resourceId, string suffix, string employees, int saveType, string member)
        {
            // Suffix 0 is paired with _1 and suffix 2 with _3, and each paired field takes its own
            // suffix as its value; suffix 2 adds EmployeeNum_3 = 3.
            var data = new NameValueCollection { { "step", "1" }, { "resourceID", resourceId }, { "InfoContactName", "张" }, { "JobTitle", "经理" }, { "ContactNumber", "139" },
                { "EmployeeNum_" + suffix, employees }, { "RunManagerNum_" + suffix, "20" }, { "OperatorNum_" + suffix, "70" }, { "OutEmployeeNum_" + suffix, "5" },
                { "EmployeeNum_" + (suffix == "0" ? "1" : "3"), suffix == "0" ? "1" : "3" } };
            // Year-end saves also carry the company info file.
            if (suffix == "0") data.Add("CompanyInfoFile", "info.pdf");
            string id = "";
            // An empty id creates a record, and the new ID is written back through ref.
            Assert.Equal(100, new WebResourcePractitionersInfoDetail().Save(data, ref id, saveType, member, "").Code);
            return id;
        }

        [Fact]
        public void Detail_save_returns_id_rolls_headcount_reads_history()
        {
            Collection();
            var d = new WebResourcePractitionersInfoDetail();
            Assert.Equal("1", Save("1", "0", "100", 1, "2"));
            const string counts = "select EmployeeNum,RunManagerNum,OperatorNum,OutNum from Register_CompanyMember where MemberID=2";
            // A year-end save replaces the member's four counts with the submitted ones.
            Assert.Equal("100|20|70|5", Q(counts));
            Assert.Equal("2", Save("2", "2", "8", 1, "2"));
            // The quarterly save adds 8 new and removes 3 departed employees, 100 + 8 − 3 = 105,
            // and adds its other figures: 20+20, 70+70, 5+5.
            Assert.Equal("105|40|140|10", Q(counts));
            Assert.Equal("1", Save("1", "0", "120", 1, "2"));
            // Saving year-end 120 again still applies the quarter's change: 120 + 8 − 3 = 125.
            Assert.StartsWith("125|", Q(counts));
            // One log row per save, each created under member 2.
            Assert.Equal(new[] { "2", "2", "2" }, Col(Rows("select CreateUserID from Register_CompanyMember_Logs"), "CreateUserID"));
            Assert.StartsWith("企业从业人员总数由[10]变为[100],经营管理人员[2]变为[20]", Q("select CompanyLogs from Register_CompanyMember_Logs where ID=1"));

            Assert.Equal(new[] { "0|120", "1|1" }, d.GetWebResourcePractitionersInfoDetail("1").Rows.Cast<DataRow>().Select(r => V(r, "Type", "EmployeeNum")));
            // History starts with the latest figures, followed by two rows for each report, newest
            // report first.
            Assert.Equal(new[] { "最新数据", "2022第一季度", "2022第一季度", "2021年底", "2021年底" }, Col(d.GetWebResourcePractitionersInfoDetail_DataTable("2"), "ResourceTitle"));
            List<WebResourcePractitionersInfoDetailEntity> list = d.GetWebResourcePractitionersInfoDetailList("2");
            // Latest total 125, the quarter's 8 new and 3 departed, then the year-end 120.
            Assert.Equal(new[] { 125m, 8m, 3m, 120m }, list.Take(4).Select(x => x.EmployeeNum));
            Assert.Equal("2021", list[3].Year);
            string first = "1";   // 后台修改（无会员编号、无用户编号）也结转人数
            var edit = new NameValueCollection { { "resourceID", "1" }, { "InfoContactName", "张" }, { "JobTitle", "经理" }, { "ContactNumber", "139" }, { "CompanyInfoFile", "info.pdf" }, { "EmployeeNum_0", "130" }, { "EmployeeNum_1", "1" } };
            Assert.Equal(100, d.Save(edit, ref first, 1, "", "").Code);
            // 130 + 8 − 3 = 135.
            Assert.StartsWith("135|", Q(counts));
        }

        [Fact]
        public void PractitionersInfo_list_page_audit_sum_delete()
        {
            Collection();
            Sql(@"delete from System_ParamValue where ParamTypeID='10403015' insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10403015','3','http://member.example')
                  insert into Register_CompanyMember_Status(MemberID,MemberType) values(2,2)");
            // With saveType 0 both reports stay pending at status 0, which the page filter below
            // relies on.
            string id1 = Save("1", "0", "100", 0, "2"), id2 = Save("1", "0", "60", 0, "3");
            var info = new WebResourcePractitionersInfo();
            Assert.Equal("http://member.example", info.GetHurl());
            Assert.Single(info.GetWebResourceList("2", "10600117").Rows);
            Assert.Equal(new[] { "2021年底" }, Col(info.GetWebResourcePractitionersInfoList("2", ""), "Title"));
            Assert.Equal(id2, V(info.GetWebResourcePractitionersInfo("3", "1").Rows[0], "ID"));
            int total;
            var page = info.GetListByQuery(1, 1, " and a.status=0", "a.ID", out total);
            Assert.Equal(2, total);
            // The page shows the second pending report, with the resource's TypeID and today's
            // creation date.
            Assert.Equal("乙物业|2021年底|5|" + DateTime.Today, string.Join("|", page.Select(x => x.MemberName + "|" + x.ResourceTitle + "|" + x.TypeId + "|" + x.CreateDate.Date)));

            Assert.Equal(100, info.Audit(id1, 1, 7, "通过").Code);
            Assert.Equal("2021年底|1|7|通过", V(info.GetWebResourcePractitionersInfo(id1).Rows[0], "Title", "status", "CheckerUserID", "CheckerReason"));
            // Approval applies the report's 100 to member 2 and logs it under checker 7.
            Assert.Equal("100|7", Q("select b.EmployeeNum,a.CreateUserName from Register_CompanyMember_Logs a join Register_CompanyMember b on a.MemberID=b.MemberID"));
            Save("2", "2", "8", 1, "2");
            Assert.Equal(new[] { "新增人员|8", "离职人员|3" }, info.GetQuarterData().Rows.Cast<DataRow>().Select(r => V(r, "TypeName", "EmployeeNum")).OrderBy(x => x));
            // Latest list: member 2 at 100 + 8 − 3 = 105, named by the MemberType 2 status row.
            Assert.Equal(new[] { "2|105|会员单位" }, info.GetDataNewListByQuery_DataTable().Rows.Cast<DataRow>().Select(r => V(r, "MemberID", "EmployeeNum_0", "MemberTypeName")));

            // Delete takes a comma list, and the non-numeric entry does not make the call fail.
            Assert.Equal(100, info.Delete(id2 + ",x").Code);
            Assert.Empty(new WebResourcePractitionersInfoDetail().GetWebResourcePractitionersInfoDetail(id2).Rows);
            info.GetByQuery(10, 0, "", "", out total);
            // The approved report and the quarterly one remain.
            Assert.Equal(2, total);
        }

        private static string Filing(string resourceId)
        {
            string id = "";
            var data = new NameValueCollection { { "step", "step1" }, { "resourceID", resourceId }, { "CompanyName", "甲开发" }, { "CompanyCity", "武汉" }, { "MemberType", "2" } };
            // step1 creates the activity and developer rows for member 12, and returns the new
            // developer ID.
            Assert.Equal(100, new CompanyDeveloperInfo().Save(data, ref id, "12").Code);
            return id;
        }

        /// <summary>SonProperty：类型#面积#收费标准#调价年份#调价后#说明#户数，多个以 | 分隔</summary>
        private static string Project(string developId, string id, string name, string city, string reward, string son)
        {
            var datas = new Dictionary<string, string> { { "id", id }, { "developId", developId }, { "ProjectName", name }, { "City", city }, { "RewardInfo", reward }, { "SonProperty", son } };
            // An empty id adds a project and a given id updates it; either way the project's ID is
            // returned.
            Assert.Equal(100, new CompanyDeveloperInfo().SaveProjectItems(datas, ref id).Code);
            return id;
        }

        [Fact]
        public void CompanyDeveloperInfo_filing_crud()
        {
            // Developer row 1 and its activity already exist with YearCapital 900, so the new
            // filing gets ID 2 and its trial list reads 900 as YearCapital2.
            Sql(@"insert into WEB_Resource(KindID,Title) values('105','2026物业企业备案')
                  insert into System_Users(UserID,UserName) values(5,'审核员')
                  insert into Register_WebResourceActivity(ResourceID,MemberID,CreateDate) values(0,12,'2025-05-01')
                  insert into Register_CompanyDeveloperInfo(WebResourceActivityID,CompanyName,YearCapital) values(1,'甲开发',900)");
            var c = new CompanyDeveloperInfo();
            string id = Filing("1");
            Assert.Equal("2", id);
            // step2 updates the same record; the non-numeric EmployeeNum is stored as 0.
            var step2 = new NameValueCollection { { "step", "step2" }, { "YearCapital", "1200.5" }, { "EmployeeNum", "abc" }, { "CompanyInfo", "简介" } };
            Assert.Equal(100, c.Save(step2, ref id, "12").Code);
            Sql("update Register_WebResourceActivity set CheckerUserID=5 where ID=2");
            Assert.Equal("12|1|1200.5|0|简介|武汉", V(c.GetCompanyDeveloperInfo("2").Rows[0], "MemberID", "status", "YearCapital", "EmployeeNum", "CompanyInfo", "CompanyCity"));
            Assert.Equal(new[] { 1, 1 }, new[] { c.GetByResource("1", "12").Rows.Count, c.GetBymemberid("12").Rows.Count });
            Assert.Equal(new[] { "会员单位" }, Col(c.GetByResourceId("2"), "MemberTypeName"));
            Assert.Equal(new[] { "审核员", "" }, Col(c.GetAllCompanyDeveloperInfo("1,2"), "CheckerUserName"));
            Assert.Equal(new[] { "2" }, Col(c.GetTopComDeveloperInfo(" and b.MemberID=12 order by a.ID desc"), "ID"));
            Assert.Equal(new[] { "2" }, Col(c.GetCompanyDevelopInfos(" and C.Title='2026物业企业备案'"), "WID"));
            Assert.Equal(new[] { "900" }, Col(c.GetTrialList("2"), "YearCapital2"));
            Assert.Equal(100, c.SetApplygood("1", id).Code);
            Assert.Equal(new[] { "1" }, Col(c.GetCompanyDeveloperInfoById(id), "IsApplyGood"));
            // Deleting the filing also removes its activity and leaves only the pre-existing one.
            Assert.Equal(100, c.del("2").Code);
            Assert.Empty(c.GetCompanyDeveloperInfoById(id).Rows);
            Assert.Single(Rows("select * from Register_WebResourceActivity").Rows);
        }

        [Fact]
        public void CompanyDeveloperInfo_projects_recount_copy_diff()
        {
            Sql(@"insert into Public_Info(Province,City) values('湖北','武汉'),('湖北','宜昌'),('湖南','长沙')
                  insert into Wygl_Charge_CalcError(ChargeItemTypeID,UserID) values('107510',12)");
            var c = new CompanyDeveloperInfo();
            // Each item is type#area#…#households, and items are separated by '|'. This string
            // holds two items.
            string a = Filing("1"), sun = "1#1000#2.5#2020#2.8#调价#500|6#300#3#2020#3#无#0";
            Project(a, "", "阳光小区", "武汉", "全国", sun);
            Project(a, "", "长江大厦", "宜昌", "省级", "4#2000#5#2021#5#无#0");
            Func<string, string> counts = d => Q("select ManagerProjectNum,ManagerProjectArea,HouseProjectNum,HouseProjectArea,OtherProjectNum,OfficeNum,SchoolArea,DemonstrationNum from Register_CompanyDeveloperInfo where ID=" + d);
            // Three items across two projects give managed area 1000+300+2000 = 3300. The two
            // projects that carry reward info give DemonstrationNum 2.
            Assert.Equal("3|3300|1|1000|1|1|300|2", counts(a));
            Assert.Equal(2, c.GetSumProject("1"));
            Assert.Equal(new[] { "甲开发", "甲开发" }, Col(c.GetAllCompanyDeveloperProjects("1"), "CompanyName"));

            string b = Filing("2");
            // Copies member 12's two projects from resource 1 into filing b and returns the count.
            Assert.Equal(2, c.CopyProject("12", b, "1"));
            DataTable copied = c.GetProjectsByDevelopId(b);
            Assert.Equal(100, c.DelProject(copied.Rows[1]["ID"].ToString()).Code);
            // With the copied second project deleted: 1000+300 = 1300 over two items, and
            // DemonstrationNum drops to 1.
            Assert.Equal("2|1300|1|1000|1|0|300|1", counts(b));
            Project(b, copied.Rows[0]["ID"].ToString(), "阳光小区", "汉口", "全国", sun);
            Project(b, "", "新苑", "武汉", "", "2#800#2#2022#2#无#0");
            // Adding the 800 item: 1300+800 = 2100 managed area and 1000+800 = 1800 house area.
            // Its empty reward info leaves DemonstrationNum at 1.
            Assert.Equal("3|2100|2|1800|1|0|300|1", counts(b));
            // The diff against the original marks each project as deleted, changed (with the old
            // city) or new (no old city).
            Assert.Equal(new[] { "删除|长江大厦|宜昌", "变更|阳光小区|武汉", "新增|新苑|" }, c.GetOldProject("2", b).Rows.Cast<DataRow>().Select(r => V(r, "DiffType", "ProjectName", "OldCity")).OrderBy(x => x));
            // The original filing's totals are untouched by edits to the copy.
            Assert.StartsWith("3|3300|", counts(a));

            Assert.Equal(new[] { "湖北", "湖南" }, Col(c.GetProvinces(), "Province").OrderBy(x => x));
            Assert.Equal(new[] { "宜昌", "武汉" }, Col(c.GetCitys("湖北"), "City").OrderBy(x => x));
            Assert.Equal(new[] { 1, 1 }, new[] { c.GetProjectError("12").Rows.Count, c.CopyUpProject("12").Rows.Count });
        }

        [Fact]
        public void CompanyDeveloperInfo_project_remarks_keep_quotes_and_short_or_empty_properties_save()
        {
            string a = Filing("1");
            // Quotes, an ampersand and angle brackets in the remark must survive the XML storage,
            // as the final check reads back.
            Project(a, "", "阳光小区", "武汉", "", "1#1000#2.5#2020#2.8#\"A&B\"<调价>#500");
            Project(a, "", "长江大厦", "宜昌", "", "");
            Project(a, "", "新苑", "武汉", "", "2#800");
            // The project with no properties adds nothing, and the short item still counts its
            // area: 1000+800 = 1800.
            Assert.Equal("2|1800|2|1800", Q("select ManagerProjectNum,ManagerProjectArea,HouseProjectNum,HouseProjectArea from Register_CompanyDeveloperInfo where ID=" + a));
            Assert.Equal("\"A&B\"<调价>", System.Xml.Linq.XElement.Parse(Q("select SonProperty from Register_CompanyProject where ID=1")).Element("Item").Attribute("AdjustRemark").Value);
        }

        [Fact]
        public void Review_bills_and_ranking()
        {
            Sql("insert into Register_CompanyDeveloperInfo(CompanyName) values('甲开发')");
            var c = new CompanyDeveloperInfo();
            Func<long, string, ParameterList> bill = (regist, item) =>
            {
                var pl = new ParameterList();
                // @ErrMsg comes first because the failure message is read back by index 0.
                pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
                pl.addParameter("@ReviewRegistID", regist);
                pl.addParameter("@PayItem", item);
                pl.addParameter("@Amount", 800m);
                return pl;
            };
            var ds = new DataSet();
            Assert.Equal(1, c.SaveBill(bill(1, "评审费"), new DataSet()).Code);
            // Code counts the bills for registration 1 after each save (1, then 2), and the
            // supplied DataSet receives their rows.
            Assert.Equal(2, c.SaveBill(bill(1, "资料费"), ds).Code);
            Assert.Equal(new[] { "评审费|800", "资料费|800" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => V(r, "PayItem", "Amount")));
            ParameterList bad = bill(9, "评审费");
            Assert.Equal(-9010, c.SaveBill(bad, new DataSet()).Code);
            // Registration 9 has no developer, so nothing is saved and the reason goes to @ErrMsg.
            Assert.Equal("开发企业不存在", bad.getParameter(0).Value);
            Assert.Equal(100, c.DelBill("1").Code);
            Assert.Equal(new[] { "资料费" }, Col(c.GetBillsByRegistID("1"), "PayItem"));

            for (int i = 1; i <= 5; i++)
                Sql("insert into Register_CompanyMember(MemberID,CompanyName) values(" + i + ",'企业" + i + "') insert into Register_ReviewRank(CompanyMemberID,FinalSorce) values(" + i + "," + (100 - 10 * i) + ")");
            var rank = new DataSet();
            Assert.Equal(100, c.SearchReviewRank(2, 1, "", rank).Code);
            // Ranked by score, the zero-based page 1 of size 2 holds the third and fourth
            // companies.
            Assert.Equal(new[] { "企业3", "企业4" }, Col(rank.Tables[0], "CompanyName"));
            // The second table holds the total row count.
            Assert.Equal(5, rank.Tables[1].Rows[0][0]);
            Assert.Equal(100, c.ReviewRankAddSorce(3, "5").Code);
            Assert.Equal("5", Q("select AddSorce from Register_ReviewRank where ID=3"));
        }

        [Fact]
        public void CompanyProjectRalvario_crud()
        {
            var r = new CompanyProjectRalvario();
            long id = 0, id2 = 0;
            Assert.Equal(100, r.SaveProject(H("CompanyMemberID", "8", "ProjectName", "阳光小区", "Area", "100"), ref id).Code);
            Assert.Equal(100, r.SaveProject(H("CompanyMemberID", "8", "ProjectName", "长江大厦"), ref id2).Code);
            // Each new project's ID comes back through ref, in insert order.
            Assert.Equal(new[] { 1L, 2L }, new[] { id, id2 });
            // An ID in the Hashtable updates that project, and the ref id is still passed.
            Assert.Equal(100, r.SaveProject(H("ID", "1", "ProjectName", "阳光小区二期"), ref id).Code);
            Assert.Equal(new[] { "阳光小区二期", "长江大厦" }, Col(r.GetProject(8), "ProjectName"));
            Assert.Equal(100, r.DelProject(2).Code);
            Assert.Single(r.GetProject(8).Rows);
        }
    }
}
