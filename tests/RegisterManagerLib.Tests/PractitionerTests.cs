using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using RegisterManager.Activity;
using RegisterManagerLib.CompanyMember;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>从业人员统计、开发企业备案与项目、试评优费用与排名、资质申报项目</summary>
    public class PractitionerTests : DatabaseTest
    {
        private static string[] Col(DataTable dt, string column) { return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray(); }

        private static void Collection()
        {
            Sql(@"insert into WEB_Resource(KindID,TypeID,Title,[Year]) values('10600117',5,'2021年底',2021)
                  insert into WEB_Resource(KindID,TypeID,Title,[Year]) values('10600117',1,'2022一季度',2022)
                  insert into Register_Member(RegisterID,MemberName) values('m1','甲物业')
                  insert into Register_Member(RegisterID,MemberName) values('m2','乙物业')
                  insert into Register_CompanyMember(MemberID,EmployeeNum,RunManagerNum,OperatorNum,OutNum) values(1,10,2,6,1)
                  insert into Register_CompanyMember(MemberID,EmployeeNum) values(2,50)");
        }

        private static NameValueCollection Report(string resourceId, string suffix, string employees, string left = null)
        {
            var data = new NameValueCollection { { "step", "1" }, { "resourceID", resourceId }, { "InfoContactName", "张" }, { "JobTitle", "经理" }, { "ContactNumber", "139" },
                { "EmployeeNum_" + suffix, employees }, { "RunManagerNum_" + suffix, "20" }, { "OperatorNum_" + suffix, "70" }, { "OutEmployeeNum_" + suffix, "5" } };
            if (suffix == "0") data.Add("CompanyInfoFile", "info.pdf");
            data.Add("EmployeeNum_" + (suffix == "0" ? "1" : "3"), left ?? "1");
            return data;
        }

        [Fact]
        public void Detail_save_returns_the_new_id_rolls_the_headcount_into_the_member_and_reads_the_history()
        {
            Collection();
            var d = new WebResourcePractitionersInfoDetail();
            string id = "";
            Assert.Equal(100, d.Save(Report("1", "0", "100"), ref id, 1, "1", "").Code);
            Assert.Equal("1", id);
            DataRow company = Rows("select * from Register_CompanyMember where MemberID=1").Rows[0];
            Assert.Equal(new object[] { 100, 20, 70, 5 }, new[] { company["EmployeeNum"], company["RunManagerNum"], company["OperatorNum"], company["OutNum"] });
            string quarter = "";
            Assert.Equal(100, d.Save(Report("2", "2", "8", "3"), ref quarter, 1, "1", "").Code);
            Assert.Equal("2", quarter);
            Assert.Equal(105, Rows("select EmployeeNum from Register_CompanyMember where MemberID=1").Rows[0][0]);
            string again = "";
            Assert.Equal(100, d.Save(Report("1", "0", "120"), ref again, 1, "1", "").Code);
            Assert.Equal("1", again);
            Assert.Equal(125, Rows("select EmployeeNum from Register_CompanyMember where MemberID=1").Rows[0][0]);
            DataTable logs = Rows("select CompanyLogs,CreateUserID from Register_CompanyMember_Logs order by ID");
            Assert.Equal(3, logs.Rows.Count);
            Assert.StartsWith("企业从业人员总数由[10]变为[100],经营管理人员[2]变为[20]", Convert.ToString(logs.Rows[0][0]));
            Assert.Equal(1L, logs.Rows[2][1]);

            Assert.Equal(new[] { "0", "1" }, Col(d.GetWebResourcePractitionersInfoDetail("1"), "Type"));
            Assert.Equal(new[] { "最新数据", "2022第一季度", "2022第一季度", "2021年底", "2021年底" }, Col(d.GetWebResourcePractitionersInfoDetail_DataTable("1"), "ResourceTitle"));
            List<WebResourcePractitionersInfoDetailEntity> list = d.GetWebResourcePractitionersInfoDetailList("1");
            Assert.Equal(125m, list[0].EmployeeNum);
            Assert.Equal(3m, list[2].EmployeeNum);
            Assert.Equal("2021", list[3].Year);
        }

        [Fact]
        public void PractitionersInfo_lists_pages_audits_sums_and_deletes()
        {
            Collection();
            Sql(@"insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10403015','3','http://member.example')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName) values('105513','2','理事')
                  insert into Register_CompanyMember_Status(MemberID,MemberType) values(1,2)");
            var d = new WebResourcePractitionersInfoDetail();
            string id1 = "", id2 = "", q = "";
            d.Save(Report("1", "0", "100"), ref id1, 0, "1", "");
            d.Save(Report("1", "0", "60"), ref id2, 0, "2", "");
            var info = new WebResourcePractitionersInfo();
            Assert.Equal("http://member.example", info.GetHurl());
            Assert.Single(info.GetWebResourceList("2", "10600117").Rows);
            Assert.Equal("2021年底", Assert.Single(info.GetWebResourcePractitionersInfoList("1", "").Rows.Cast<DataRow>())["Title"]);
            Assert.Equal(id2, info.GetWebResourcePractitionersInfo("2", "1").Rows[0]["ID"].ToString());
            int total;
            var page = info.GetListByQuery(1, 1, " and a.status=0", "a.ID", out total);
            Assert.Equal(2, total);
            Assert.Equal("乙物业", Assert.Single(page).MemberName);
            Assert.Equal(5, page[0].TypeId);
            Assert.Equal(DateTime.Today, page[0].CreateDate.Date);

            Assert.Equal(100, info.Audit(id1, 1, 7, "通过").Code);
            DataRow audited = info.GetWebResourcePractitionersInfo(id1).Rows[0];
            Assert.Equal(7L, audited["CheckerUserID"]);
            Assert.Equal("2021年底", audited["Title"]);
            Assert.Equal(100, Rows("select EmployeeNum from Register_CompanyMember where MemberID=1").Rows[0][0]);
            Assert.Equal("7", Rows("select CreateUserName from Register_CompanyMember_Logs").Rows[0][0]);
            d.Save(Report("2", "2", "8", "3"), ref q, 1, "1", "");
            DataTable quarters = info.GetQuarterData();
            Assert.Equal(new[] { "新增人员", "离职人员" }, Col(quarters, "TypeName").OrderBy(x => x));
            Assert.Equal(new[] { "3", "8" }, Col(quarters, "EmployeeNum").OrderBy(x => x));
            DataRow sum = Assert.Single(info.GetDataNewListByQuery_DataTable().Rows.Cast<DataRow>());
            Assert.Equal(105m, sum["EmployeeNum_0"]);
            Assert.Equal("理事", sum["MemberTypeName"]);

            Assert.Equal(100, info.Delete(id2 + ",x").Code);
            Assert.Empty(d.GetWebResourcePractitionersInfoDetail(id2).Rows);
            info.GetByQuery(10, 0, "", "", out total);
            Assert.Equal(2, total);
        }
        private static string Filing(string resourceId, string member)
        {
            string id = "";
            var data = new NameValueCollection { { "step", "step1" }, { "resourceID", resourceId }, { "CompanyName", "甲开发" }, { "CompanyCity", "武汉" }, { "MemberType", "2" } };
            Assert.Equal(100, new CompanyDeveloperInfo().Save(data, ref id, member).Code);
            return id;
        }

        private static string Project(string developId, string id, string name, string city, string reward, string son)
        {
            var datas = new Dictionary<string, string> { { "id", id }, { "developId", developId }, { "ProjectName", name }, { "City", city }, { "RewardInfo", reward }, { "SonProperty", son } };
            Assert.Equal(100, new CompanyDeveloperInfo().SaveProjectItems(datas, ref id).Code);
            return id;
        }

        [Fact]
        public void CompanyDeveloperInfo_saves_a_filing_reads_it_marks_it_and_deletes_it()
        {
            Sql(@"insert into WEB_Resource(KindID,Title) values('105','2026物业企业备案')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName) values('105513','2','理事')
                  insert into System_Users(UserID,UserName) values(5,'审核员')
                  insert into Register_WebResourceActivity(ResourceID,MemberID,CreateDate) values(0,12,'2025-05-01')
                  insert into Register_CompanyDeveloperInfo(WebResourceActivityID,CompanyName,YearCapital) values(1,'甲开发',900)");
            var c = new CompanyDeveloperInfo();
            string id = Filing("1", "12");
            Assert.Equal("2", id);
            var step2 = new NameValueCollection { { "step", "step2" }, { "YearCapital", "1200.5" }, { "EmployeeNum", "abc" }, { "CompanyInfo", "简介" } };
            Assert.Equal(100, c.Save(step2, ref id, "12").Code);
            Sql("update Register_WebResourceActivity set CheckerUserID=5 where ID=2");
            DataRow row = c.GetCompanyDeveloperInfo("2").Rows[0];
            Assert.Equal(new object[] { 12L, 1200.5m, 0, "简介" }, new[] { row["MemberID"], row["YearCapital"], row["EmployeeNum"], row["CompanyInfo"] });
            Assert.Single(c.GetByResource("1", "12").Rows);
            Assert.Single(c.GetBymemberid("12").Rows);
            Assert.Equal("理事单位", c.GetByResourceId("2").Rows[0]["MemberTypeName"]);
            Assert.Equal("审核员", c.GetAllCompanyDeveloperInfo("1,2").Rows[0]["CheckerUserName"]);
            Assert.Equal("2", c.GetTopComDeveloperInfo(" and b.MemberID=12 order by a.ID desc").Rows[0]["ID"].ToString());
            Assert.Single(c.GetCompanyDevelopInfos(" and C.Title='2026物业企业备案'").Rows);
            Assert.Equal(900m, c.GetTrialList("2").Rows[0]["YearCapital2"]);
            Assert.Equal(100, c.SetApplygood("1", id).Code);
            Assert.Equal(1, c.GetCompanyDeveloperInfoById(id).Rows[0]["IsApplyGood"]);
            Assert.Equal(100, c.del("2").Code);
            Assert.Empty(c.GetCompanyDeveloperInfoById(id).Rows);
            Assert.Single(Rows("select * from Register_WebResourceActivity").Rows);
        }

        [Fact]
        public void CompanyDeveloperInfo_projects_recount_copy_compare_and_places()
        {
            Sql(@"insert into Public_Info(Province,City) values('湖北','武汉')
                  insert into Public_Info(Province,City) values('湖北','宜昌')
                  insert into Public_Info(Province,City) values('湖南','长沙')
                  insert into Wygl_Charge_CalcError(ChargeItemTypeID,UserID) values('107510',12)");
            var c = new CompanyDeveloperInfo();
            string a = Filing("1", "12");
            Project(a, "", "阳光小区", "武汉", "全国", "1#1000#2.5#2020#2.8#调价#500|6#300#3#2020#3#无#0");
            string p2 = Project(a, "", "长江大厦", "宜昌", "省级", "4#2000#5#2021#5#无#0");
            Func<string, string> counts = d => string.Join(",", Rows("select ManagerProjectNum,ManagerProjectArea,HouseProjectNum,HouseProjectArea,OtherProjectNum,OfficeNum,SchoolArea,DemonstrationNum from Register_CompanyDeveloperInfo where ID=" + d).Rows[0].ItemArray.Select(Convert.ToDecimal));
            Assert.Equal("3,3300,1,1000,1,1,300,2", counts(a));
            Assert.Equal(2, c.GetSumProject("1"));
            Assert.Equal(new[] { "甲开发", "甲开发" }, Col(c.GetAllCompanyDeveloperProjects("1"), "CompanyName"));

            string b = Filing("2", "12");
            Assert.Equal(2, c.CopyProject("12", b, "1"));
            DataTable copied = c.GetProjectsByDevelopId(b);
            Assert.Equal(100, c.DelProject(copied.Rows[1]["ID"].ToString()).Code);
            Assert.Equal("2,1300,1,1000,1,0,300,1", counts(b));
            Project(b, copied.Rows[0]["ID"].ToString(), "阳光小区", "汉口", "全国", "1#1000#2.5#2020#2.8#调价#500|6#300#3#2020#3#无#0");
            Project(b, "", "新苑", "武汉", "", "2#800#2#2022#2#无#0");
            DataTable diff = c.GetOldProject("2", b);
            Assert.Equal(new[] { "删除 长江大厦 宜昌", "变更 阳光小区 武汉", "新增 新苑 " }, diff.Rows.Cast<DataRow>().Select(r => r["DiffType"] + " " + r["ProjectName"] + " " + r["OldCity"]).OrderBy(x => x));
            Assert.Equal("3,2100,2,1800,1,0,300,1", counts(b));
            Assert.Equal(3, counts(a).Split(',').Select(int.Parse).First());

            Assert.Equal(new[] { "湖北", "湖南" }, Col(c.GetProvinces(), "Province").OrderBy(x => x));
            Assert.Equal(new[] { "宜昌", "武汉" }, Col(c.GetCitys("湖北"), "City").OrderBy(x => x));
            Assert.Single(c.GetProjectError("12").Rows);
            Assert.Single(c.CopyUpProject("12").Rows);
        }

        [Fact]
        public void Review_bills_are_saved_by_the_procedure_and_the_ranking_pages_and_adds_scores()
        {
            Sql("insert into Register_CompanyDeveloperInfo(CompanyName) values('甲开发')");
            var c = new CompanyDeveloperInfo();
            foreach (var item in new[] { "评审费", "资料费" })
            {
                var pl = new ParameterList();
                pl.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
                pl.addParameter("@ReviewRegistID", 1L);
                pl.addParameter("@PayItem", item);
                pl.addParameter("@Amount", 800m);
                var ds = new DataSet();
                Assert.True(c.SaveBill(pl, ds).Code > 0);
                Assert.Equal(item, ds.Tables[0].Rows[ds.Tables[0].Rows.Count - 1]["PayItem"]);
            }
            var bad = new ParameterList();
            bad.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            bad.addParameter("@ReviewRegistID", 9L);
            Assert.Equal(-9010, c.SaveBill(bad, new DataSet()).Code);
            Assert.Equal("开发企业不存在", bad.getParameter(0).Value);
            Assert.Equal(2, c.GetBillsByRegistID("1").Rows.Count);
            Assert.Equal(100, c.DelBill("1").Code);
            Assert.Equal(new[] { "资料费" }, Col(c.GetBillsByRegistID("1"), "PayItem"));

            for (int i = 1; i <= 5; i++)
                Sql("insert into Register_CompanyMember(MemberID,CompanyName) values(" + i + ",'企业" + i + "') insert into Register_ReviewRank(CompanyMemberID,FinalSorce) values(" + i + "," + (100 - 10 * i) + ")");
            var rank = new DataSet();
            Assert.Equal(100, c.SearchReviewRank(2, 1, "", rank).Code);
            Assert.Equal(new[] { "企业3", "企业4" }, Col(rank.Tables[0], "CompanyName"));
            Assert.Equal(5, rank.Tables[1].Rows[0][0]);
            Assert.Equal(100, c.ReviewRankAddSorce(3, "5").Code);
            Assert.Equal(5m, Rows("select AddSorce from Register_ReviewRank where ID=3").Rows[0][0]);
        }

        [Fact]
        public void CompanyProjectRalvario_saves_lists_and_deletes_declaration_projects()
        {
            var r = new CompanyProjectRalvario();
            long id = 0, id2 = 0;
            Assert.Equal(100, r.SaveProject(new Hashtable { { "CompanyMemberID", "8" }, { "ProjectName", "阳光小区" }, { "Area", "100" } }, ref id).Code);
            Assert.Equal(100, r.SaveProject(new Hashtable { { "CompanyMemberID", "8" }, { "ProjectName", "长江大厦" } }, ref id2).Code);
            Assert.Equal(new[] { 1L, 2L }, new[] { id, id2 });
            Assert.Equal(100, r.SaveProject(new Hashtable { { "ID", "1" }, { "ProjectName", "阳光小区二期" } }, ref id).Code);
            Assert.Equal(new[] { "阳光小区二期", "长江大厦" }, Col(r.GetProject(8), "ProjectName"));
            Assert.Equal(100, r.DelProject(2).Code);
            Assert.Single(r.GetProject(8).Rows);
        }
    }
}
