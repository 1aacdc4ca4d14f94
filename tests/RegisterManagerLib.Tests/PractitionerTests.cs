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
    }
}
