using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using RegisterManager.Activity;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>星级评优：预申报、申报六张表与项目统计、评审与发布（CreditInfoProject）</summary>
    public class CreditTests : DatabaseTest
    {
        private readonly CreditInfoProject credit = new CreditInfoProject();

        private static NameValueCollection Form(params string[] kv)
        {
            var f = new NameValueCollection();
            // Keys and values alternate. An odd trailing key has no value and is dropped.
            for (int i = 0; i + 1 < kv.Length; i += 2) f[kv[i]] = kv[i + 1];
            return f;
        }

        private static string[] Col(DataTable dt, string column)
        {
            // DBNull becomes "", so empty columns compare as empty strings.
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();
        }

        private static decimal Dec(object v) { return Convert.ToDecimal(v); }

        /// <summary>评优活动 501、502（KindID 10600122，已开始）；审核人：21 省级，22 中物协，23 录入员（非审核人）</summary>
        private static void Seed()
        {
            Sql(@"insert into WEB_Resource(ResourceID,KindID,Title,StartDate,LimitDay,PublicDate) values(501,'10600122','2026年星级评优',dateadd(d,-5,getdate()),0,'2026-03-01')
                  insert into WEB_Resource(ResourceID,KindID,Title,StartDate,LimitDay,PublicDate) values(502,'10600122','2026年星级评优（二批）',dateadd(d,-1,getdate()),30,'2026-04-01')
                  insert into System_Roles(RoleID,RoleName) values(1,'省级审核人'),(2,'中物协审核人'),(3,'录入员')
                  insert into System_RoleUser(RoleID,UserID) values(1,21),(2,22),(3,23)");
        }

        /// <summary>会员 member 在活动 resource 上填完六张表（每张表状态 status）并有两个项目；返回申报ID</summary>
        private string Apply(string resource, string member, int status, string company = "甲物业公司")
        {
            string id = Convert.ToString(credit.SaveCreditInfoBasicInfo(Form("CompanyName", company, "FoundDate", "2001-05-08", "RegisteredCapital", "500.5",
                "HasBuiltParty", "1", "PartyName", "甲物业党支部", "EquipElevatorIsNormal", "1", "SmartPropertyPlatform", "已建成", "ContingencyManagement", "有"),
                "", resource, status, member).Rows[0]["MainID"]);
            credit.SaveCreditInfoPersonnelInfo(Form("EmployeeNum", "120", "EmployeeAWage", "5600.5", "CleanerNum", "30", "OutCleanerNum", "12"), id, resource, status, member);
            credit.SaveCreditInfoStatementOfOperations(Form("TotalCapital", "1000", "YearTaxation", "88.8"), id, resource, status, member);
            // List items are joined by ∝ and their fields by §, in the order name, level, date,
            // file. Empty fields are allowed.
            credit.SaveCreditInfoOwnerSatisfaction(Form("SatisfiedScore", "95", "Satisfaction", "满意", "PublicityFile", "gs.pdf",
                "WorkListStr", "市级优秀项目§市级§2025-06-01§w1.pdf∝区级文明单位§区级§§", "AwardListStr", "物业服务奖§省级§2024-12-01§a1.jpg"), id, resource, status, member);
            credit.SaveCreditInfoBadCredit(Form("BadCreditListStr", "投诉未处理§区住建委§2025-03-02§b1.pdf"), id, resource, status, member);
            // SonProperty items are "type§area§fee", joined by ∝.
            credit.SaveCreditInfoProject(Form("ProjectName", "一号小区", "SonProperty", "1§1000§2.5", "PropertyServiceFeesRate", "2"), id, resource, status, member);
            credit.SaveCreditInfoProject(Form("ProjectName", "二号写字楼", "SonProperty", "4§800§5", "PropertyServiceFeesRate", "4"), id, resource, status, member);
            // A code above 0 means the recomputation succeeded.
            Assert.True(credit.UpdateProjectNumAndArea(id, resource, status, member).Code > 0);
            return id;
        }

        [Fact]
        public void PreReporting_saves_reads_pages_and_is_passed_or_failed()
        {
            Seed();
            string id1 = Convert.ToString(credit.SaveCreditPreReporting(Form("CompanyName", "甲物业", "FirstAssessmentProvincial", "江苏", "Contacts", "张三", "PhoneNumber", "13800000001"), "", "7").Rows[0]["ID"]);
            string id2 = Convert.ToString(credit.SaveCreditPreReporting(Form("CompanyName", "乙物业", "FirstAssessmentProvincial", "浙江"), "", "8").Rows[0]["ID"]);
            credit.SaveCreditPreReporting(Form("CompanyName", "甲物业有限公司", "FirstAssessmentProvincial", "江苏", "BusinessLicense", "L-01"), id1, "7");

            DataRow row = credit.GetCreditInfoPreById(id1).Rows[0];
            Assert.Equal("甲物业有限公司", row["CompanyName"]);
            Assert.Equal("L-01", row["BusinessLicense"]);
            // Resaving with an existing ID keeps the original creator.
            Assert.Equal(7L, row["CreateMemberID"]);
            Assert.Equal(new[] { "乙物业" }, Col(credit.GetCreditInfoPreByMemberId("8"), "CompanyName"));

            int total;
            // The call takes page size, then page index. Page 0 of size 1 holds the later entry,
            // while total still counts both.
            DataTable page = credit.GetByQuery(1, 0, "", out total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "乙物业" }, Col(page, "CompanyName"));
            // The filter is raw SQL appended to the query, so it must start with " and " and use
            // the query's aliases.
            Assert.Equal(new[] { "甲物业有限公司" }, Col(credit.GetByQuery(10, 0, " and a.FirstAssessmentProvincial = '江苏'", out total), "CompanyName"));
            Assert.Equal(1, total);

            Assert.Equal(1, credit.PrePass(id1, "21").Code);
            Assert.Equal(1, credit.PreNoPass(id2, "21", "材料不全").Code);
            // A pass sets AuditStatus 1 with no remark. A fail sets 2 and stores the reason.
            Assert.Equal(new[] { "1||21", "2|材料不全|21" }, Rows("select AuditStatus, AuditRemark, AuditUserID from CreditPreReporting order by ID")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]).ToArray());
            // An unknown pre-report ID answers -2.
            Assert.Equal(-2, credit.PrePass("999", "21").Code);
            // 修改后重新待审核
            credit.SaveCreditPreReporting(Form("CompanyName", "乙物业"), id2, "8");
            Assert.Equal(0, Convert.ToInt32(credit.GetCreditInfoPreById(id2).Rows[0]["AuditStatus"]));
        }

        [Fact]
        public void Application_sheets_are_saved_read_back_and_submitted_when_all_are_complete()
        {
            Seed();
            string id = Apply("501", "7", 1);
            Assert.Equal(new[] { id }, Col(credit.GetMainIDByResourceIDAndUserID("501", "7"), "ID"));
            Assert.Single(Rows("select ID from CreditReportingMain").Rows);

            DataRow r = credit.GetCreditInfoReportingInfoById(id).Rows[0];
            Assert.Equal("甲物业公司", r["CompanyName"]);
            Assert.Equal(new DateTime(2001, 5, 8), r["FoundDate"]);
            Assert.Equal(500.5m, Dec(r["RegisteredCapital"]));
            Assert.Equal("甲物业党支部", r["PartyName"]);
            Assert.Equal("1", r["EquipElevatorIsNormal"]);
            Assert.Equal("已建成", r["SmartPropertyPlatform"]);
            Assert.Equal("有", r["ContingencyManagement"]);
            Assert.Equal(120, Convert.ToInt32(r["EmployeeNum"]));
            Assert.Equal(5600.5m, Dec(r["EmployeeAWage"]));
            Assert.Equal(12, Convert.ToInt32(r["OutCleanerNum"]));
            Assert.Equal(88.8m, Dec(r["YearTaxation"]));
            Assert.Equal("95", r["SatisfiedScore"]);
            Assert.Equal("gs.pdf", r["PublicityFile"]);
            Assert.Equal(2, Convert.ToInt32(r["ManagerProjectNum"]));
            Assert.Equal(new[] { "1", "1", "1", "1", "1", "1" }, new[] { "Status1", "Status2", "Status3", "Status4", "Status5", "Status6" }.Select(c => Convert.ToString(r[c])).ToArray());
            // Status 5 is the state of an application whose sheets are not all complete, here all
            // six at 1.
            Assert.Equal(5, Convert.ToInt32(credit.GetCreditInfoReportingMain(id, "501", "7").Rows[0]["ReportingStatus"]));

            DataTable work = credit.GetCreditInfoWorkByMainId(id);
            Assert.Equal(new[] { "市级优秀项目", "区级文明单位" }, Col(work, "WorkName"));
            Assert.Equal(new DateTime(2025, 6, 1), work.Rows[0]["WorkDate"]);
            // An empty date field in a list item is stored as DBNull.
            Assert.Equal(DBNull.Value, work.Rows[1]["WorkDate"]);
            Assert.Equal(new[] { "物业服务奖|省级|a1.jpg" }, credit.GetCreditInfoAwardByMainId(id).Rows.Cast<DataRow>().Select(x => x["AwardName"] + "|" + x["AwardLevel"] + "|" + x["AwardFile"]).ToArray());
            Assert.Equal(new[] { "投诉未处理|区住建委" }, credit.GetBadCreditByMainId(id).Rows.Cast<DataRow>().Select(x => x["BadContent"] + "|" + x["BadDepartment"]).ToArray());

            // 再存一次替换列表；六张表都完成（2）时申报
            credit.SaveCreditInfoOwnerSatisfaction(Form("SatisfiedScore", "96", "WorkListStr", "省级示范项目§省级§2025-09-09§"), id, "501", 2, "7");
            // Saving the sheet again replaces the whole work list rather than appending to it.
            Assert.Equal(new[] { "省级示范项目" }, Col(credit.GetCreditInfoWorkByMainId(id), "WorkName"));
            foreach (var save in new Func<NameValueCollection, string, string, int, string, DataTable>[] { credit.SaveCreditInfoBasicInfo, credit.SaveCreditInfoPersonnelInfo,
                credit.SaveCreditInfoStatementOfOperations, credit.SaveCreditInfoBadCredit })
                save(Form("CompanyName", "甲物业公司"), id, "501", 2, "7");
            // Five sheets at 2 are not enough, because the project sheet is still at 1, so the
            // application is not yet submitted.
            Assert.Equal(5, Convert.ToInt32(credit.GetCreditInfoReportingMain(id, "501", "7").Rows[0]["ReportingStatus"]));
            // Recomputing the projects with status 2 completes the sixth sheet, and this is the
            // step that submits the application.
            Assert.True(credit.UpdateProjectNumAndArea(id, "501", 2, "7").Code > 0);
            DataRow main = credit.GetCreditInfoReportingMain(id, "501", "7").Rows[0];
            Assert.Equal(1, Convert.ToInt32(main["ReportingStatus"]));
            Assert.Equal(7L, main["ReportingMemberID"]);
            Assert.NotEqual(DBNull.Value, main["ReportingDate"]);
        }

        [Fact]
        public void Projects_are_saved_listed_deleted_and_their_numbers_and_areas_recomputed()
        {
            Sql("insert into System_Area(AreaCode,AreaName) values('32','江苏省'),('3201','南京市')");
            var p = credit;
            string main = Convert.ToString(p.SaveCreditInfoProject(Form("ProjectName", "一号小区", "Province", "32", "City", "3201", "SonProperty", "1§1000§2.5∝4§500§3",
                "PropertyServiceFeesRate", "2", "IsInformationDisclosure", "2", "IsAffordableHousing", "2"), "", "501", 1, "7").Rows[0]["MainID"]);
            DataTable t = p.SaveCreditInfoProject(Form("ProjectName", "二号写字楼", "SonProperty", "4§800§5∝6§200§1", "PropertyServiceFeesRate", "4", "IsInformationDisclosure", "2"), main, "501", 1, "7");
            string office = Convert.ToString(t.Rows[0]["ProjectID"]);
            p.SaveCreditInfoProject(Form("ProjectName", "三号", "SonProperty", "2§300§2∝3§100§8", "PropertyServiceFeesRate", "3", "IsOldResidentialArea", "2"), main, "501", 1, "7");
            // 修改项目（不传 SonProperty 时保留原值）
            p.SaveCreditInfoProject(Form("ProjectID", office, "ProjectName", "二号商务楼", "PropertyServiceFeesRate", "4", "IsInformationDisclosure", "2"), main, "501", 1, "7");

            DataTable list = p.GetProjectsByMainID(main);
            Assert.Equal(new[] { "一号小区", "二号商务楼", "三号" }, Col(list, "ProjectName"));
            Assert.Equal("江苏省|南京市|5", list.Rows[0]["ProvinceName"] + "|" + list.Rows[0]["CityName"] + "|" + list.Rows[0]["ReportingStatus"]);
            // SonProperty is stored as markup with PropertyType and buildArea attributes, and a
            // save without SonProperty keeps the old value.
            Assert.Contains("PropertyType=\"6\" buildArea=\"200\"", Convert.ToString(p.GetProjectByID(office).Rows[0]["SonProperty"]));

            // On success the recomputation answers the main application ID as its code.
            Assert.Equal(Convert.ToInt32(main), p.UpdateProjectNumAndArea(main, "501", 1, "7").Code);
            DataRow s = Rows("select * from CreditPropertyServiceProjects where MainID = " + main).Rows[0];
            string Nums(params string[] cols) => string.Join(",", cols.Select(c => Dec(s[c]).ToString("0.##")));
            // 住宅：多层 1 个 1000，高层 1 个 400；写字楼 1 个 800；学校 1 个 200（其他类型）
            Assert.Equal("4,2400,2,1400,1,1000,1,400,0,0", Nums("ManagerProjectNum", "ManagerProjectArea", "HouseProjectNum", "HouseProjectArea", "MutipleFloorNum", "MutipleFloorArea", "HignFloorNum", "HighFloorArea", "SingleFloorNum", "SingleFloorArea"));
            // Security takes the whole of project one (1000 + 500 = 1500), which is the project
            // flagged IsAffordableHousing. Old-project area is project three's 300 + 100 = 400.
            Assert.Equal("1,800,1,200,1,200,1,1500,1,400", Nums("OfficeNum", "OfficeArea", "OtherTypeProjectNum", "OtherTypeProjectArea", "SchoolNum", "SchoolArea", "SecurityNum", "SecurityArea", "OldProjNum", "OldProjArea"));
            // Statistics_Area is 1000 + 500 + 800 + 200 + 300 + 100 = 2900. The fee rate is the
            // project average, (2 + 4 + 3) / 3 = 3. The flag columns are the share of projects
            // sending "2", as a percentage: 2 of 3 gives 66.67 and 1 of 3 gives 33.33.
            Assert.Equal("2900,3,66.67,33.33,33.33", Nums("Statistics_Area", "Statistics_PropertyServiceFeesRate", "Statistics_IsInformationDisclosure", "Statistics_IsAffordableHousing", "Statistics_IsOldResidentialArea"));

            // DeleteProject answers 100 on success.
            Assert.Equal(100, p.DeleteProject(office).Code);
            Assert.Equal(2, p.GetProjectsByMainID(main).Rows.Count);
            p.UpdateProjectNumAndArea(main, "501", 1, "7");
            s = Rows("select * from CreditPropertyServiceProjects where MainID = " + main).Rows[0];
            // Deleting the office project drops its 800 + 200, so Statistics_Area falls from 2900
            // to 1900.
            Assert.Equal("2,0,0,1900", Nums("ManagerProjectNum", "OfficeNum", "SchoolNum", "Statistics_Area"));
        }

        [Fact]
        public void Project_statistics_count_an_empty_fee_rate_as_zero()
        {
            string main = Convert.ToString(credit.SaveCreditInfoProject(Form("ProjectName", "一号小区", "SonProperty", "1§1000§2.5", "PropertyServiceFeesRate", "4"), "", "501", 1, "7").Rows[0]["MainID"]);
            credit.SaveCreditInfoProject(Form("ProjectName", "二号", "SonProperty", "4§800§5", "PropertyServiceFeesRate", ""), main, "501", 1, "7");
            Assert.Equal(Convert.ToInt32(main), credit.UpdateProjectNumAndArea(main, "501", 1, "7").Code);
            // The empty fee rate counts as 0 and still takes part in the average, (4 + 0) / 2 = 2.
            Assert.Equal(2m, Dec(Rows("select Statistics_PropertyServiceFeesRate from CreditPropertyServiceProjects where MainID = " + main).Rows[0][0]));
        }

        [Fact]
        public void Develop_logs_and_project_errors()
        {
            credit.AddDevelopOperateLogs("21", "5", ProjectLogType.预审核, "通过");
            credit.AddDevelopOperateLogs("7", "5", ProjectLogType.新增项目, "一号小区");
            // A reviewer ID is written to CheckerId and a member ID to MemberId. The event text is
            // the log type name, "-", then the given text.
            Assert.Equal(new[] { "21||预审核-通过", "|7|新增项目-一号小区" }, Rows("select CheckerId, MemberId, Event from Register_DevelopLogs where DevelopId = 5 order by ID")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]).ToArray());

            Sql(@"insert into Wygl_Charge_CalcError(ChargeItemTypeID,OpDate,UserID) values('10101','2026-01-01',7),('10101','2026-02-01',7),('107510','2026-03-01',7),('10101','2026-03-01',8)");
            // Only rows of user 7 with item type '10101' are returned, latest OpDate first.
            Assert.Equal(new[] { "2", "1" }, Col(credit.GetProjectError("7"), "ID"));
        }

        [Fact]
        public void Member_sees_open_activities_and_the_record_of_submitted_applications()
        {
            Seed();
            Sql("insert into WEB_Resource(ResourceID,KindID,Title,StartDate,LimitDay,PublicDate) values(503,'10600122','已截止',dateadd(d,-40,getdate()),30,'2026-01-01')");
            string id = Apply("501", "7", 2);
            // Activity 503 began 40 days ago with a 30-day limit and is left out. Activity 501
            // with LimitDay 0 is still listed. Activity 502 has no application, so its ID is
            // empty.
            Assert.Equal(new[] { "502|", "501|" + id }, credit.GetCreditInfoReportingMainByMemberId("7").Rows.Cast<DataRow>().Select(r => r["ResourceId1"] + "|" + r["ID"]).ToArray());
            // The record lists only submitted applications, with ReportingStatus 1 here.
            Assert.Equal(new[] { "2026年星级评优|1" }, credit.GetCreditInfoReportingRecordByMemberId("7").Rows.Cast<DataRow>().Select(r => r["Title"] + "|" + r["ReportingStatus"]).ToArray());
            Assert.Empty(credit.GetCreditInfoReportingRecordByMemberId("8").Rows);
        }

        [Fact]
        public void Reviewers_see_applications_by_their_rights_score_and_pass_them_to_publication()
        {
            Seed();
            string id = Apply("501", "7", 2);
            Apply("502", "8", 1, "乙物业公司");
            Assert.Single(CreditInfoProject.IsOrNotCheckPerson("21").Rows);
            Assert.Empty(CreditInfoProject.IsOrNotCheckPerson("23").Rows);
            Func<string, string> auth = user => { DataRow a = credit.GetCreditUserAuth(id, user).Rows[0]; return a["AuthCode"] + "|" + a["Auth1"] + a["Auth2"] + a["Auth3"]; };
            // AuthCode 1 marks the provincial reviewer. The three Auth flags change after the
            // provincial pass: 21 goes from 110 to 100 and 22 from 100 to 101.
            Assert.Equal("1|110", auth("21"));
            Assert.Equal("2|100", auth("22"));
            // A user with no reviewer role gets an empty AuthCode, because Convert.ToString turns
            // DBNull into "".
            Assert.Equal("|000", auth("23"));

            int total;
            // Only the submitted application on 501 is listed. The one on 502 was saved with sheet
            // status 1 and never submitted.
            Assert.Equal(new[] { "甲物业公司|2026年星级评优" }, credit.GetCreditReportingByQuery(10, 0, "", "1", "21", out total).Rows.Cast<DataRow>().Select(r => r["CompanyName"] + "|" + r["Title"]).ToArray());
            Assert.Equal(1, total);
            // The second-level reviewer sees nothing until the provincial pass.
            Assert.Empty(credit.GetCreditReportingByQuery(10, 0, "", "2", "22", out total).Rows);
            Assert.Empty(credit.GetCreditReportingByQuery(10, 0, "", "1", "23", out total).Rows);
            Assert.Equal(0, total);

            // 省级评分并通过：各项得分、逐条得分与合计
            string[] work = Col(credit.GetCreditInfoWorkByMainId(id), "ID"), award = Col(credit.GetCreditInfoAwardByMainId(id), "ID"), bad = Col(credit.GetBadCreditByMainId(id), "ID");
            ReturnCode rc = credit.ActityPass(Form("Score2_CompanyOperatingYearFile", "5", "Score2_EmployeeNum", "10", "Score2_YearTaxation", "8.5", "Score2_SatisfiedScore", "20",
                "Score2_ContractExecution", "2", "Score2_SecurityNum", "3", "Score2_BasicInfo", "4", "Score3_EmployeeNum", "99",
                "ProvinceWorkStr", work[0] + "§2∝" + work[1] + "§1", "ProvinceAwardStr", award[0] + "§3", "ProvinceBadStr", bad[0] + "§2",
                "Sum_ProvinceWork", "3", "Sum_ProvinceAward", "3", "Sum_ProvinceBad", "2"), id, "21");
            Assert.Equal(1, rc.Code);
            DataRow r1 = credit.GetCreditInfoReportingInfoById(id).Rows[0];
            // Score3_EmployeeNum was posted as 99 by the provincial reviewer, yet it stays null,
            // so only Score2 fields are written at this stage.
            Assert.Equal("5|10|8.5|20|2|3|4|", string.Join("|", new[] { "Score2_CompanyOperatingYearFile", "Score2_EmployeeNum", "Score2_YearTaxation", "Score2_SatisfiedScore",
                "Score2_ContractExecution", "Score2_SecurityNum", "Score2_BasicInfo", "Score3_EmployeeNum" }.Select(c => r1[c] == DBNull.Value ? "" : Dec(r1[c]).ToString("0.##"))));
            // The province score is the seven Score2 items (5 + 10 + 8.5 + 20 + 2 + 3 + 4 = 52.5),
            // plus work 3 and award 3, minus bad credit 2, giving 56.5. ProvinceAuditStatus and
            // ReportingStatus both become 2.
            Assert.Equal("56.5|2|2", Dec(r1["ProvinceScore"]).ToString("0.##") + "|" + r1["ProvinceAuditStatus"] + "|" + r1["ReportingStatus"]);
            DataTable w = credit.GetCreditInfoWorkByMainId(id);
            Assert.Equal(new[] { "2", "1" }, w.Rows.Cast<DataRow>().Select(x => Dec(x["Score2"]).ToString("0.##")).ToArray());
            // Score2_CreditWork holds the sum of the item scores, 2 + 1 = 3, and is read from the
            // first work row.
            Assert.Equal(3m, Dec(w.Rows[0]["Score2_CreditWork"]));
            Assert.Equal(2m, Dec(credit.GetBadCreditByMainId(id).Rows[0]["Score2"]));

            Assert.Equal("2|101", auth("22"));
            Assert.Equal("1|100", auth("21"));
            Assert.Equal(new[] { "56.5" }, credit.GetCreditReportingByQuery(10, 0, " and b1.CompanyName like '甲%'", "2", "22", out total).Rows.Cast<DataRow>().Select(x => Dec(x["ProvinceScore"]).ToString("0.##")).ToArray());

            // 中物协通过：评审完成，进入成绩发布；发布后进入公示列表
            Assert.Equal(1, credit.ActityPass(id, "22", "同意").Code);
            DataRow m = credit.GetCreditInfoReportingMain(id, "501", "7").Rows[0];
            Assert.Equal("4|2|同意|22", m["ReportingStatus"] + "|" + m["ZwxAuditStatus"] + "|" + m["ZwxAuditReamrk"] + "|" + m["ZwxAuditUser"]);
            Assert.Equal(new[] { "甲物业公司" }, Col(credit.GetCreditScoreReleaseByQuery(10, 0, " and b.Title like '%星级%'", out total), "CompanyName"));
            Assert.Equal(1, total);
            // Publicity lists only rows with PublishStatus 1, so an unpublished score release does
            // not appear here.
            Assert.Empty(credit.GetCreditPublicityByQuery(10, 0, "", out total).Rows);
            Sql("update CreditReportingMain set PublishStatus = 1, PublishDate = '2026-05-01', CreditRating = '五星' where ID = " + id
                + " insert into CreditReportingMain(ResourceID, ReportingStatus, PublishStatus, PublishDate, CreditRating) values(502, 4, 1, '2026-04-01', '四星')");
            // With a page size of 1, page 0 holds the later PublishDate and page 1 the earlier,
            // and total counts both rows.
            Assert.Equal(new[] { "五星" }, Col(credit.GetCreditPublicityByQuery(1, 0, "", out total), "CreditRating"));
            Assert.Equal(2, total);
            Assert.Equal(new[] { "四星" }, Col(credit.GetCreditPublicityByQuery(1, 1, "", out total), "CreditRating"));
            Assert.Equal(new[] { "五星|1" }, credit.GetCreditInfoReportingRecordByMemberId("7").Rows.Cast<DataRow>().Select(x => x["CreditRating"] + "|" + x["PublishStatus"]).ToArray());
        }

        [Fact]
        public void Reject_needs_a_reason_and_the_right_reviewer_and_returns_the_application()
        {
            Seed();
            string id = Apply("501", "7", 2);
            // A whitespace-only reason is refused with -9013.
            ReturnCode rc = credit.ActityReject(id, "21", " ");
            Assert.Equal("-9013 请填写不通过的原因", rc.Code + " " + rc.Summary);
            // Reviewer 22 has no rights on this application before the provincial pass, so the
            // call answers -9012.
            rc = credit.ActityReject(id, "22", "资料不实");
            Assert.Equal("-9012 您没有此申报的审核权限", rc.Code + " " + rc.Summary);
            rc = credit.ActityReject("999", "21", "资料不实");
            Assert.Equal("-9010 申报不存在", rc.Code + " " + rc.Summary);

            Assert.Equal(1, credit.ActityReject(id, "21", "资料不实").Code);
            DataRow m = credit.GetCreditInfoReportingMain(id, "501", "7").Rows[0];
            // A rejection sets both ReportingStatus and ProvinceAuditStatus to 3 and records the
            // reason and the reviewer.
            Assert.Equal("3|3|资料不实|21", m["ReportingStatus"] + "|" + m["ProvinceAuditStatus"] + "|" + m["ProvinceAuditReamrk"] + "|" + m["ProvinceAuditUser"]);
            rc = credit.ActityPass(id, "21", "");
            // A rejected application is out of review, so a pass is refused with -9011.
            Assert.Equal("-9011 该申报不在审核中", rc.Code + " " + rc.Summary);
            // 退回后会员可再编辑，不在申报记录中；再次完成一张表即重新申报
            Assert.Contains(id, Col(credit.GetCreditInfoReportingMainByMemberId("7"), "ID"));
            Assert.Empty(credit.GetCreditInfoReportingRecordByMemberId("7").Rows);
            // Saving an empty bad-credit sheet with status 2 completes all six sheets again. This
            // resubmits the application and also empties its bad-credit list.
            credit.SaveCreditInfoBadCredit(Form(), id, "501", 2, "7");
            m = credit.GetCreditInfoReportingMain(id, "501", "7").Rows[0];
            // After resubmission ProvinceAuditStatus is cleared and ReportingStatus is back to 1.
            Assert.Equal("1|", m["ReportingStatus"] + "|" + m["ProvinceAuditStatus"]);
            Assert.Empty(credit.GetBadCreditByMainId(id).Rows);
        }
    }

    /// <summary>信用评价申报（RegisterCreditInfo）</summary>
    public class CreditEvaluationTests : DatabaseTest
    {
        private readonly RegisterCreditInfo info = new RegisterCreditInfo();

        private static NameValueCollection Form(params object[] kv)
        {
            var f = new NameValueCollection();
            // Keys must be strings. Values of any type are converted with Convert.ToString.
            for (int i = 0; i + 1 < kv.Length; i += 2) f[(string)kv[i]] = Convert.ToString(kv[i + 1]);
            return f;
        }

        private static string[] Col(DataTable dt, string column)
        {
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();
        }

        /// <summary>信用评价活动（WEB_Resource ID 1，TypeID 11）上会员的基本情况；返回活动报名ID</summary>
        private long Basic(string member, string company)
        {
            // The activity is inserted only once, so every call in a test shares ResourceID 1.
            Sql("if not exists (select 1 from WEB_Resource) insert into WEB_Resource(KindID,TypeID,Title,MemberType) values('1075',11,'2026年信用评价','2,3,')");
            long id = 0;
            ReturnCode rc = info.SaveBasic(Form("ResourceID", "1", "MemberID", member, "CreditType", "2", "OldCreditType", "1", "CompanyName", company, "BusinessLicense", "9132-" + member), ref id);
            Assert.Equal(100, rc.Code);
            return id;
        }

        /// <summary>
        /// The result's properties are read by reflection. A missing property makes GetProperty
        /// return null and the call throw.
        /// </summary>
        private static object Prop(object o, string name) { return o.GetType().GetProperty(name).GetValue(o); }

        [Fact]
        public void Application_creates_the_entry_saves_employees_projects_and_letter_and_completes()
        {
            long id = Basic("7", "甲物业");
            Assert.True(id > 0);
            DataRow a = Rows("select * from Register_WebResourceActivity").Rows[0];
            // A new application creates an activity entry with Status 1, whose ActivityTerm
            // follows CreditType.
            Assert.Equal("1|7|1|甲物业|9132-7|2", a["ResourceID"] + "|" + a["MemberID"] + "|" + a["Status"] + "|" + a["EntName"] + "|" + a["EntOrgCode"] + "|" + a["ActivityTerm"]);
            long same = id;
            Assert.Equal(100, info.SaveBasic(Form("ResourceID", "1", "MemberID", "7", "CreditType", "3", "CompanyName", "甲物业有限公司"), ref same).Code);
            // Saving with an existing ID updates the same entry and leaves the ID unchanged.
            Assert.Equal(id, same);
            DataRow b = info.getBasicList(" and b.MemberID = 7").Rows[0];
            // OldCreditType was not posted again and keeps 1, while ActivityTerm follows the new
            // CreditType 3.
            Assert.Equal("甲物业有限公司|3|1|3", b["CompanyName"] + "|" + b["CreditType"] + "|" + b["OldCreditType"] + "|" + Rows("select ActivityTerm from Register_WebResourceActivity").Rows[0][0]);
            Assert.Equal(new[] { "2026年信用评价" }, Col(info.getCreditList(" and a.MemberID = 7"), "Title"));

            long e1 = 0, e2 = 0, p1 = 0, p2 = 0;
            info.SaveEmployee(Form("WebResourceActivityID", id, "EmployeeType", 1, "EmployeeName", "张三"), ref e1);
            info.SaveEmployee(Form("WebResourceActivityID", id, "EmployeeType", 2, "EmployeeName", "李四"), ref e2);
            // Updating without EmployeeType keeps the stored type 2.
            Assert.Equal(100, info.SaveEmployee(Form("WebResourceActivityID", id, "EmployeeName", "李四四"), ref e2).Code);
            Assert.Equal(new[] { "张三|1", "李四四|2" }, info.getEmployeeList(" and a.WebResourceActivityID = " + id + " order by a.ID").Rows.Cast<DataRow>().Select(r => r["EmployeeName"] + "|" + r["EmployeeType"]).ToArray());
            info.SaveProject(Form("WebResourceActivityID", id, "ProjectName", "一号小区"), ref p1);
            info.SaveProject(Form("WebResourceActivityID", id, "ProjectName", "二号"), ref p2);
            // Updating without WebResourceActivityID keeps the project under its entry.
            Assert.Equal(100, info.SaveProject(Form("ProjectName", "二号大厦"), ref p2).Code);
            Assert.True(p1 > 0 && p2 > p1);
            Assert.Equal(new[] { "一号小区|甲物业", "二号大厦|甲物业" }, info.getProjectList(" and a.WebResourceActivityID = " + id + " order by a.ID").Rows.Cast<DataRow>().Select(r => r["ProjectName"] + "|" + r["EntName"]).ToArray());

            object letter = info.SaveRecommenFile("tjh.pdf", id);
            // The test expects employ1 and employ2 to be 1 after one type-1 and one type-2
            // employee were saved.
            Assert.Equal("100|1|1|", Prop(letter, "Code") + "|" + Prop(letter, "employ1") + "|" + Prop(letter, "employ2") + "|" + Prop(letter, "Message"));
            Assert.Equal(100, info.CompleteCredit(id).Code);
            // Completion sets the entry's status to 2.
            Assert.Equal("tjh.pdf|2", info.getBasicList("").Rows[0]["RecommenFile"] + "|" + info.getBasicList("").Rows[0]["status"]);
        }

        [Fact]
        public void Completion_without_a_recommendation_letter_answers_minus_26()
        {
            long id = Basic("7", "甲物业");
            // Without a recommendation letter, completion answers -26 and the status stays at 1.
            Assert.Equal(-26, info.CompleteCredit(id).Code);
            Assert.Equal(1, Convert.ToInt32(Rows("select Status from Register_WebResourceActivity").Rows[0][0]));
        }

        [Fact]
        public void Deletes_remove_parts_or_the_whole_application()
        {
            long a = Basic("7", "甲物业"), b = Basic("8", "乙物业");
            foreach (long id in new[] { a, b })
            {
                long e = 0, p = 0;
                info.SaveEmployee(Form("WebResourceActivityID", id, "EmployeeType", 1, "EmployeeName", "员工"), ref e);
                info.SaveProject(Form("WebResourceActivityID", id, "ProjectName", "项目"), ref p);
                Sql("insert into Register_Credit_CheckList(WebResourceActivityID,CheckDateTime,IsBulletin) values(" + id + ",'2026-03-01',0)");
            }
            Assert.Equal(100, info.delEmployeeInfo(" and WebResourceActivityID = " + a).Code);
            Assert.Equal(100, info.delProjectInfo(" and WebResourceActivityID = " + a).Code);
            // Deleting parts leaves the activity entry and its check list in place.
            Assert.Equal(100, info.delBasicInfo(" and WebResourceActivityID = " + a).Code);
            Assert.Equal(new[] { b.ToString() }, Col(info.getEmployeeList(""), "WebResourceActivityID"));
            Assert.Equal(new[] { b.ToString() }, Col(info.getProjectList(""), "WebResourceActivityID"));
            Assert.Equal(new[] { "乙物业" }, Col(info.getBasicList(""), "CompanyName"));

            Assert.Equal(100, info.DelActivityInfo(b).Code);
            Assert.Equal(new[] { a.ToString() }, Col(Rows("select ID from Register_WebResourceActivity"), "ID"));
            // Deleting the whole activity also removes its employees, projects, basic info and
            // check list. The remaining check list row belongs to the other entry.
            Assert.Equal("0|0|0|1", Rows("select (select count(*) from Register_Credit_EmployeeInfo), (select count(*) from Register_Credit_ServiceProject),"
                + " (select count(*) from Register_Credit_BasicInfo), (select count(*) from Register_Credit_CheckList)").Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2] + "|" + r[3]).Single());
        }

        [Fact]
        public void Check_list_bulletin_dates_and_print_data()
        {
            long id = Basic("7", "甲物业");
            Sql("insert into Register_Credit_CheckList(WebResourceActivityID,CheckDateTime,IsBulletin,CheckRemark) values(" + id + ",'2026-03-01 09:00',0,'初审'),(" + id + ",'2026-03-05 10:30',1,'公告'),(" + id + ",'2026-03-09',1,'再公告'),(99,'2026-03-10',1,'别家')"
                + " insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamFlag) values('10750005','2','2026年度',2026),('10750004','2','A级',NULL),('10750006','1','B级',NULL),('10750004','1','B级',NULL)"
                + " update Register_WebResourceActivity set AcceptNo = 'XY001'");
            // Only the row with the latest CheckDateTime is returned.
            Assert.Equal(new[] { "再公告" }, Col(info.GetTopCheckList(" and WebResourceActivityID = " + id), "CheckRemark"));
            Assert.Equal(3, info.GetCheckList(" and WebResourceActivityID = " + id).Rows.Count);
            // With 1 the earlier bulletin row is returned, at 2026-03-05 10:30. With 2 the result
            // is an empty string.
            Assert.Equal(new DateTime(2026, 3, 5, 10, 30, 0), DateTime.Parse(info.GetBulletinDate(id, 1)));
            Assert.Equal("", info.GetBulletinDate(id, 2));

            DataRow p = info.getCreditPrint(" and b.ID = " + id).Rows[0];
            // Term, credit type and previous credit type are names looked up in System_ParamValue,
            // and TermYear comes from ParamFlag.
            Assert.Equal("甲物业|XY001|2026年度|2026|A级|B级", p["CompanyName"] + "|" + p["AcceptNo"] + "|" + p["ActivityTermName"] + "|" + p["TermYear"] + "|" + p["CreditTypeName"] + "|" + p["OldCreditTypeName"]);
        }
    }
}
