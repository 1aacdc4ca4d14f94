using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using RegisterManager.Activity;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>评优活动明细（ActivityBase 及其子类）</summary>
    public class ActivityTests : DatabaseTest
    {
        [Fact]
        public void AdvancedCommunity_saves_a_new_entry_reads_it_back_and_deletes_it()
        {
            Sql("insert into WEB_Resource(KindID,Title) values('10600122','2026年先进社区评选')");
            var community = new AdvancedCommunity("Register_AdvancedCommunity");
            var ht = new Hashtable { { "resourceId", "1" }, { "EntName", "某物业公司" }, { "EntOrgCode", "X-01" }, { "CommunityName", "阳光小区" }, { "Address", "长江路1号" } };
            long id = 0;
            ReturnCode rc = community.Save(ht, ref id, 42);
            Assert.Equal(100, rc.Code);
            Assert.True(id > 0);

            DataTable byId = community.GetInfoByID(id.ToString());
            Assert.Single(byId.Rows);
            Assert.Equal("阳光小区", byId.Rows[0]["CommunityName"]);
            Assert.Equal(42L, byId.Rows[0]["MemberID"]);
            Assert.Equal("2026年先进社区评选", byId.Rows[0]["Title"]);
            Assert.Equal(2, System.Convert.ToInt32(byId.Rows[0]["status"]));
            string activityId = byId.Rows[0]["WebResourceActivityID"].ToString();
            Assert.Single(community.GetInfoByResourceActivityID(activityId).Rows);

            Assert.Equal(100, community.Delete(activityId).Code);
            Assert.Empty(community.GetInfoByID(id.ToString()).Rows);
            Assert.Empty(Rows("select * from Register_WebResourceActivity").Rows);
        }

        private static long Long(object v) { return Convert.ToInt64(v); }
        private static string[] Col(DataTable dt, string column) { return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray(); }

        [Fact]
        public void ActivityBase_updates_falls_back_to_the_temporary_account_finds_the_last_approved_entry_and_deletes_all()
        {
            Sql(@"insert into Register_Member(ID,RegisterID) values(5,'上物协临时帐号')
                  insert into WEB_Resource(ID,Title) values(1,'2025年评选')
                  insert into WEB_Resource(ID,Title) values(2,'2026年评选')");
            var garden = new AdvancedGarden("Register_AdvancedGarden");
            long id = 0;
            Assert.Equal(100, garden.Save(new Hashtable { { "resourceId", "1" }, { "EntName", "某物业" }, { "EntOrgCode", "X-01" }, { "GardenName", "桂园" } }, ref id, 0).Code);
            long same = id;
            Assert.Equal(100, garden.Save(new Hashtable { { "EntName", "某物业公司" }, { "EntOrgCode", "X-02" }, { "GardenName", "兰园" } }, ref same, 0).Code);
            Assert.Equal(id, same);
            DataRow row = garden.GetInfoByID(id.ToString()).Rows[0];
            Assert.Equal("兰园", row["GardenName"]);
            Assert.Equal(5L, row["MemberID"]);
            Assert.Equal("X-02", row["EntOrgCode"]);
            Assert.Equal("某物业公司", Rows("select EntName from Register_WebResourceActivity").Rows[0][0]);

            var manager = new AdvancedManager("Register_AdvancedManager");
            long m1 = 0, m2 = 0, s1 = 0;
            manager.Save(new Hashtable { { "resourceId", "1" }, { "ManagerName", "李经理" } }, ref m1, 42);
            manager.Save(new Hashtable { { "resourceId", "2" }, { "ManagerName", "李经理" } }, ref m2, 42);
            new AdvancedServicer("Register_AdvancedServicer").Save(new Hashtable { { "resourceId", "2" }, { "ProjectName", "阳光小区" } }, ref s1, 42);
            string approved = manager.GetWebResourceActivityID(m1.ToString());
            Sql("update Register_WebResourceActivity set status=5 where ID=" + approved);
            Assert.Equal(m1, Long(manager.GetOldInfo(" and B.MemberID=42").Rows[0]["ID"]));
            Assert.Equal(new[] { "2025年评选", "2026年评选" }, Col(manager.GetInfoByQurey(" and B.MemberID=42 order by A.ID"), "Title"));

            Assert.Equal(100, garden.DeleteAll(string.Join(",", Col(Rows("select ID from Register_WebResourceActivity"), "ID"))).Code);
            Assert.Empty(Rows("select ID from Register_WebResourceActivity union all select ID from Register_AdvancedManager union all select ID from Register_AdvancedServicer union all select ID from Register_AdvancedGarden").Rows);
        }

        [Fact]
        public void IntegrityActivity_copies_the_last_approved_honours_and_projects_imports_history_and_deletes()
        {
            Sql(@"insert into WEB_Resource(ID,Title) values(1,'2025诚信')
                  insert into WEB_Resource(ID,Title) values(2,'2026诚信')");
            var integrity = new IntegrityActivity("Register_IntegrityActivity");
            long first = 0, second = 0, honor = 0;
            Assert.Equal(100, integrity.NewSave(new Hashtable { { "resourceId", "1" }, { "companyname", "甲物业" }, { "orginizationcode", "ORG1" } }, ref first, 42).Code);
            Assert.Equal(100, integrity.SaveHonorAndProject(new Hashtable { { "IntegrityID", first.ToString() }, { "respectname", "文明单位" }, { "degree", "市级" } }, "Register_IntegrityHonor", ref honor).Code);
            Assert.True(honor > 0);
            Assert.Equal(100, integrity.SaveHonorAndProject(new Hashtable { { "IntegrityID", first.ToString() }, { "ProjectName", "阳光小区" }, { "Area", "1200.5" } }, "Register_IntegrityProject").Code);
            Assert.Equal(100, integrity.SaveHonorAndProject(new Hashtable { { "id", honor.ToString() }, { "degree", "省级" } }, "Register_IntegrityHonor").Code);
            Sql("update Register_WebResourceActivity set status=5");

            Assert.Equal(100, integrity.NewSave(new Hashtable { { "resourceId", "2" }, { "companyname", "甲物业" }, { "orginizationcode", "ORG1" } }, ref second, 42).Code);
            DataSet copied = integrity.GetHonorAndProjectByIntegrityID(second.ToString());
            Assert.Equal("省级", copied.Tables[0].Rows[0]["degree"]);
            Assert.Equal(1200.5m, copied.Tables[1].Rows[0]["Area"]);
            Assert.Equal(100, integrity.NewSave(new Hashtable { { "companyname", "甲物业公司" }, { "orginizationcode", "ORG2" } }, ref second, 42).Code);
            Assert.Equal("甲物业公司", integrity.GetIntegrityActivityById(second.ToString()).Rows[0]["CompanyName"]);
            Assert.Equal("ORG2", Rows("select EntOrgCode from Register_WebResourceActivity where status=2").Rows[0][0]);
            Assert.Equal(new[] { "2025诚信", "2026诚信" }, Col(integrity.GetIntegrityList(" and b.MemberID=42 order by a.ID"), "Title"));
            Assert.Equal("2026诚信", integrity.GetIntegrityNewList(" and b.MemberID=42").Rows[0]["Title"]);
            Assert.Equal(2, integrity.GetHonorByIntegrityID(" and c.MemberID=42").Rows.Count);
            Assert.Single(integrity.GetIntegrityProject(" and a.IntegrityID=" + second).Rows);

            // 从会员单位的备案荣誉、项目导入
            Sql(@"insert into Register_CompanyMember(MemberID,CompanyName) values(42,'甲物业')
                  insert into Register_CompanyHonorRalvario(CompanyMemberID,RespectName,Degree,DepartName,OnTime) values(42,'优秀企业','国家级','住建部','2024')
                  insert into Register_CompanyProjectRalvario(CompanyMemberID,ProjectName,Area,IntegrityID) values(42,'星河湾',800," + second + ")");
            Assert.Single(integrity.GetMemberHistory(42).Rows);
            Assert.Equal(100, integrity.SetMemberHistory(42, second).Code);
            Assert.Equal(new[] { "省级", "国家级" }, Col(integrity.GetIntegrityHonor(" and a.IntegrityID=" + second + " order by a.ID"), "degree"));
            Assert.Equal("星河湾", integrity.GetProjectByIntegrityID(" and c.MemberID=42").Rows[0]["ProjectName"]);

            Assert.Equal(100, integrity.DelHonor(honor.ToString()).Code);
            Assert.Equal(100, integrity.DelProject(Rows("select min(ID) from Register_IntegrityProject").Rows[0][0].ToString()).Code);
            Assert.Equal(4, Rows("select ID from Register_IntegrityHonor union all select ID from Register_IntegrityProject").Rows.Count);
            Assert.Equal(100, integrity.Delete(string.Join(",", Col(Rows("select ID from Register_WebResourceActivity"), "ID"))).Code);
            Assert.Empty(Rows("select ID from Register_IntegrityHonor union all select ID from Register_IntegrityProject union all select ID from Register_IntegrityActivity union all select ID from Register_WebResourceActivity").Rows);
        }

        [Fact]
        public void ThemeActivity_saves_an_entry_with_its_items_merges_them_and_deletes()
        {
            Sql("insert into Register_Member(ID,RegisterID) values(5,'上物协临时帐号') insert into WEB_Resource(ID,Title) values(3,'主题活动')");
            var theme = new ThemeActivity("Register_ThemeActivity");
            var ht = new Hashtable { { "CompanyName", "甲物业" }, { "Contact", "王五" }, { "ResourceID", "3" }, { "ItemID", "," }, { "City", "上海,杭州" }, { "AreaName", "浦东,西湖" },
                { "Content", "义诊,讲座" }, { "ContentDate", "2026-05-01,2026-05-02" }, { "OtherUnit", "," }, { "ItemType", "1,2" }, { "Contacter", "甲,乙" }, { "Telephone", "1,2" } };
            long id = 0;
            Assert.Equal(1, theme.Save(ht, ref id, 0).Code);
            Assert.True(id > 0);
            DataTable items = theme.GetActivityItem(id.ToString());
            Assert.Equal(new[] { "上海", "杭州" }, Col(items, "City"));
            Assert.Equal(5L, Rows("select MemberID from Register_WebResourceActivity").Rows[0][0]);

            // 第一条改，第二条删，再加一条
            string kept = items.Rows[0]["ID"].ToString();
            ht["ItemID"] = kept + ","; ht["City"] = "上海市,南京"; ht["CompanyName"] = "甲物业公司";
            long same = id;
            Assert.Equal(1, theme.Save(ht, ref same, 0).Code);
            Assert.Equal(id, same);
            items = theme.GetActivityItem(id.ToString());
            Assert.Equal(new[] { "上海市", "南京" }, Col(items, "City"));
            Assert.Equal(kept, items.Rows[0]["ID"].ToString());
            Assert.Equal("甲物业公司", Rows("select EntName from Register_WebResourceActivity").Rows[0][0]);

            long other = 0, item = 0;
            Assert.Equal(100, theme.SaveTheme(new Hashtable { { "resourceId", "3" }, { "EntName", "乙物业" }, { "CompanyName", "乙物业" } }, ref other, 43).Code);
            Assert.Equal(100, theme.SaveTheme(new Hashtable { { "EntName", "乙物业公司" }, { "EntOrgCode", "Z" }, { "Contact", "赵六" } }, ref other, 43).Code);
            Assert.Equal(100, theme.SaveItem(new Hashtable { { "ThemeActivityID", other.ToString() }, { "City", "苏州" } }, ref item).Code);
            Assert.Equal(100, theme.SaveItem(new Hashtable { { "City", "无锡" } }, ref item).Code);
            Assert.Equal("无锡", theme.GetActivityItem(other.ToString()).Rows[0]["City"]);
            Assert.Equal("赵六", theme.GetInfoByID(other.ToString()).Rows[0]["Contact"]);

            Assert.Equal(100, theme.Delete(string.Join(",", Col(Rows("select ID from Register_WebResourceActivity"), "ID"))).Code);
            Assert.Empty(Rows("select ID from Register_ThemeActivityItem union all select ID from Register_ThemeActivity union all select ID from Register_WebResourceActivity").Rows);
        }

        [Fact]
        public void WebResourceActivity_keeps_entries_pages_them_and_answers_resource_facts()
        {
            string today = DateTime.Today.ToString("yyyyMMdd");
            Sql(@"insert into WEB_Resource(ID,Title,TypeID) values(1,'资质申报',3)
                  insert into Register_Member(ID,MemberName) values(42,'张三')
                  insert into Register_CompanyMember(MemberID,CompanyName) values(42,'甲物业')
                  insert into System_Users(UserID,UserName) values(7,'审核员')
                  delete from System_ParamValue where ParamTypeID='10403015' and ParamValueID='3'
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10403015','3','http://127.0.0.1/')");
            var activity = new WebResourceActivity();
            long id1, id2;
            Assert.Equal(100, activity.Insert(new WebResourceActivityEntity { ResourceID = 1, MemberID = 42, status = 2, CreateDate = DateTime.Today, CheckerUserID = 7, CheckerDate = DateTime.Today }, out id1).Code);
            Assert.Equal(100, activity.Insert(new Hashtable { { "ResourceID", "1" }, { "MemberID", "42" }, { "status", "1" }, { "AcceptNo", today + "004" } }, out id2).Code);
            WebResourceActivityEntity entity = activity.GetEntity(id1);
            entity.status = 3;
            Assert.Equal(100, activity.Update(entity).Code);
            Assert.Equal(100, activity.Update(new Hashtable { { "EntName", "甲物业" } }, id2).Code);

            entity = activity.GetEntity(id1);
            Assert.Equal(new object[] { "甲物业", "资质申报", "张三", "审核员", 3, (byte)3 }, new object[] { entity.CompanyName, entity.ResourceTitle, entity.MemberName, entity.CheckerUserName, entity.TypeID, entity.status });
            int total;
            var page = activity.GetListByQuery(1, 1, " and a.MemberID=42", "a.ID", out total);
            Assert.Equal(2, total);
            Assert.Equal(id2, page.Single().ID);
            Assert.Equal("甲物业", page.Single().EntName);
            Assert.Equal(1, Convert.ToInt32(Rows("exec Register_WebResourceActivity_GetByQueryCount ' and a.status=3'").Rows[0][0]));

            Assert.Equal(2, activity.GetWebResourceActivity("42", "1").Rows.Count);
            Assert.Equal("资质申报", activity.GetResourceActivity(" and A.status=3").Rows.Cast<DataRow>().Single()["Title"]);
            Assert.Equal("资质申报", activity.GetResourceInfo("1").Rows[0]["Title"]);
            Assert.Equal(today + "005", activity.GetNewAcceptNo());
            Assert.Equal("http://127.0.0.1/", activity.GetHurl());

            Sql("insert into Register_CompanyDeveloperInfo(ID,WebResourceActivityID) values(1," + id1 + ") insert into Register_CompanyProject(developId) values(1) insert into Register_CompanyProject(developId) values(1)");
            Assert.Equal("2", activity.GetSumProject(id1.ToString()));
            Assert.Equal(100, activity.Delete(id1).Code);
            Assert.Equal(100, activity.Delete(id2 + ",x").Code);
            Assert.Empty(Rows("select ID from Register_CompanyProject union all select ID from Register_CompanyDeveloperInfo union all select ID from Register_WebResourceActivity").Rows);
        }

        [Fact]
        public void WebResourceActivity_review_audits_publicises_lists_and_copies_the_audited_data_to_the_member()
        {
            Sql(@"insert into Register_WebResourceActivity(ID,ResourceID,MemberID,status) values(1,1,42,2)
                  insert into Register_WebResourceActivity(ID,ResourceID,MemberID,status) values(2,1,43,2)
                  insert into Register_WebResourceActivity(ID,ResourceID,MemberID,status) values(3,1,44,2)
                  insert into Register_CompanyMember(MemberID,CompanyName,HouseProjectNum) values(42,'旧名',1)
                  insert into Register_CompanyDeveloperInfo(WebResourceActivityID,CompanyName,HouseProjectNum,HouseProjectArea,OfficeNum) values(1,'新名',12,3400.5,2)");
            var activity = new WebResourceActivity();
            Func<int, DataRow> row = i => Rows("select * from Register_WebResourceActivity where ID=" + i).Rows[0];
            Assert.Equal(100, activity.UpdateWebResourceActivityStatus("1", "3").Code);
            Assert.Equal(100, activity.Audit("1,2", 3, "初审通过", 7).Code);
            Assert.Equal(100, activity.AuditEnd("1", 4, "终审通过", 8).Code);
            Assert.Equal(new object[] { 4, 7L, "初审通过", 8L }, new object[] { Convert.ToInt32(row(1)["status"]), row(1)["CheckerUserID"], row(1)["AuditRemark"], row(1)["EndCheckerUserID"] });
            Assert.Equal(100, activity.CancelAudit(1, 3).Code);
            Assert.Equal(DBNull.Value, row(1)["EndCheckerUserID"]);
            Assert.Equal(100, activity.CancelAudit(1, 2).Code);
            Assert.Equal(DBNull.Value, row(1)["CheckerUserID"]);

            Assert.Equal(100, activity.AuditGdwy("2", 3, "公示", 7, "公示七天", "A001", "").Code);
            Assert.Equal(new object[] { 1, "公示七天", "A001" }, new object[] { Convert.ToInt32(row(2)["IsPublicity"]), row(2)["PublicityRemark"], row(2)["AcceptNo"] });
            Assert.Equal(100, activity.AuditGdwy("2", 7, "分批", 7, "", "", "B9").Code);
            Assert.Equal("B9", row(2)["BatchNo"]);
            Assert.Equal(100, activity.AuditBathGdwy("2,3", 5, 7).Code);
            Assert.Equal(2, Convert.ToInt32(row(3)["IsPublicity"]));
            Assert.Equal(100, activity.CancelGdwy(2, 1).Code);
            Assert.Equal(new[] { 1, 0 }, new[] { Convert.ToInt32(row(2)["status"]), Convert.ToInt32(row(2)["IsPublicity"]) });
            Assert.Equal(100, activity.AuditCheckList("2,3", 2, 5, 7, "审核员", "通过", 1, "公示").Code);
            Assert.Equal(new[] { "2", "3" }, Col(Rows("select WebResourceActivityID from Register_Credit_CheckList where IsPublicity=1 and CheckUserName='审核员' order by ID"), "WebResourceActivityID"));
            Assert.Equal(100, activity.SaveCertificate("2", 1, "已发证书").Code);
            Assert.Equal("已发证书", row(2)["BulletinRemark"]);

            Assert.Equal(100, activity.AuditMemberInfo("1").Code);
            Assert.Equal(1, activity.AuditRalvarioInfo("1").Code);
            DataRow member = Rows("select CompanyName,HouseProjectNum,HouseProjectArea,OfficeNum from Register_CompanyMember").Rows[0];
            Assert.Equal(new object[] { "新名", 12, 3400.5m, 2 }, member.ItemArray);
        }

        [Fact]
        public void StarRating_saves_sheets_with_honours_once_and_reads_them_back()
        {
            Sql(@"insert into WEB_Resource(ID,Title,KindID,TopDays) values(9,'2026星级评定','9907',15)
                  insert into System_File(FileID) values('F1')
                  insert into System_File(FileID) values('F1')");
            var comprehensive = new WebResourceStarRating("Register_WebResourceActivity_StarRating_Comprehensive");
            string cid = "";
            string starRatingId = comprehensive.SRCSave(new Hashtable { { "resourceid", "9" }, { "CompanyName", "甲物业" } }, ref cid, "42", 0).Summary;
            Assert.Equal(100, comprehensive.SRCSave(new Hashtable { { "CompanyName", "甲物业公司" } }, ref cid, "42", 1).Code);
            DataRow c = comprehensive.GetInfoByResourceActivityID(cid).Rows[0];
            Assert.Equal(new object[] { "甲物业公司", 1, 15, starRatingId }, new object[] { c["CompanyName"], c["Status"], c["TopDays"], c["StarRatingID"].ToString() });

            var residential = new WebResourceStarRating("Register_WebResourceActivity_StarRating_Residential");
            var ht = new Hashtable { { "resourceid", "9" }, { "ProjectName", "阳光小区" }, { "ReportingFile", "F1" }, { "ResidentialHonorList1Str", "优秀小区§市级§2024∝文明小区§区级§2023" }, { "ResidentialHonorList2Str", "" } };
            string rid = "";
            Assert.Equal(100, residential.SRRSave(ht, ref rid, "42", 0, 1).Code);
            ht["ProjectName"] = "阳光花园"; ht["ResidentialHonorList2Str"] = "绿化奖§省级§2022";
            Assert.Equal(100, residential.SRRSave(ht, ref rid, "42", 1, 1).Code);
            Assert.Equal(rid, Rows("select ID from Register_WebResourceActivity_StarRating_Residential").Rows.Cast<DataRow>().Single()[0].ToString());
            Assert.Equal("阳光花园", residential.GetInfoByTypeID(rid, "1").Rows[0]["ProjectName"]);
            Assert.Equal(new[] { "优秀小区", "文明小区" }, Col(residential.GetStarRating_ResidentialHonor("9", "42", 1), "HonorName"));
            Assert.Equal("省级", residential.GetStarRating_ResidentialHonorByResidentialID(rid, 2).Rows[0]["HonorLevel"]);
            Assert.Equal(2, Convert.ToInt32(residential.GetSRRInfoByQurey(" and A.ID=" + rid).Rows[0]["FileCount"]));
            Assert.Equal("甲物业公司", residential.GetReportInfoByQureyByID(rid).Rows[0]["CompanyName"]);

            var nonResidential = new WebResourceStarRating("Register_WebResourceActivity_StarRating_NonResidential");
            string nid = "";
            Assert.Equal(100, nonResidential.SRRSave(new Hashtable { { "resourceid", "9" }, { "ProjectName", "写字楼" }, { "ResidentialHonorList1Str", "" }, { "ResidentialHonorList2Str", "安全奖§市级§2024" } }, ref nid, "42", 1, 2).Code);
            Assert.Single(nonResidential.GetStarRating_NonResidentialHonor("9", "42", 2).Rows);
            Assert.Single(nonResidential.GetStarRating_NonResidentialHonorByResidentialID(nid, 2).Rows);
            Assert.Equal("写字楼", nonResidential.GetInfoByTypeID(nid, "2").Rows[0]["ProjectName"]);
            Assert.Equal(0, Convert.ToInt32(nonResidential.GetSRNRInfoByQurey(" and A.ID=" + nid).Rows[0]["FileCount"]));
            Assert.Single(Rows("select * from Register_WebResourceActivity_StarRating").Rows);

            var level = new WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
            string lid = "";
            var lht = new Hashtable { { "resourceid", "9" }, { "Score_Total", "88" }, { "ReportingFile", "F1" }, { "HonorList1Str", "国家级§优秀企业§住建部§10§F2" }, { "HonorList2Str", "" } };
            Assert.Equal(100, level.SRLSave(lht, ref lid, "42", 1).Code);
            lht["Score_Total"] = "86";
            Assert.Equal(100, level.SRLSave(lht, ref lid, "42", 1).Code);
            Assert.Equal("86", level.GetInfoByResourceActivityIDNew(lid).Rows.Cast<DataRow>().Single()["Score_Total"].ToString());
            Assert.Equal("10", level.GetStarRating_LevelAssessmentHonor("9", lid, 1).Rows.Cast<DataRow>().Single()["HonorScore"]);
            Assert.Single(level.GetStarRating_HonorByLevelAssessmentID(lid, 1).Rows);
            Assert.Equal(2, Convert.ToInt32(level.GetSRRInfoByQureyNew(" and A.ID=" + lid).Rows[0]["FileCount"]));
            Assert.Equal(15, level.GetTopDays(" and a.ID=9").Rows[0]["TopDays"]);
            Assert.Equal("2026星级评定", level.GetStarRatingTitle().Rows[0]["Title"]);
        }

        [Fact]
        public void StarRating_level_assessment_is_submitted_audited_graded_published_and_listed()
        {
            Sql(@"insert into WEB_Resource(ID,Title) values(9,'2026星级评定')
                  insert into Register_CompanyMember(MemberID,CompanyName) values(42,'甲物业')
                  insert into Register_CompanyMember(MemberID,CompanyName) values(43,'乙物业')
                  insert into Register_CompanyMember(MemberID,CompanyName) values(44,'丙物业')
                  insert into Register_WebResourceActivity_LevelAssessment(ResourceID,MemberID,Status,Score_Total) values(9,42,1,90)
                  insert into Register_WebResourceActivity_LevelAssessment(ResourceID,MemberID,Status,Score_Total) values(9,43,1,75)
                  insert into Register_WebResourceActivity_LevelAssessment(ResourceID,MemberID,Status,Score_Total) values(9,44,0,65)
                  insert into Register_WebResourceActivity_StarRating(ID,ResourceID,MemberID) values(1,9,42)
                  insert into Register_WebResourceActivity_StarRating_Residential(StarRatingID,ResourceID,MemberID,ProjectName) values(1,9,42,'阳光小区')
                  insert into Register_WebResourceActivity_StarRating_NonResidential(StarRatingID,ResourceID,MemberID,ProjectName) values(1,9,42,'写字楼')");
            var level = new WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
            ReturnCode unsubmitted = level.SubSRB("9", "", "F9", "44");
            Assert.Equal(new object[] { -1, "请先提交" }, new object[] { unsubmitted.Code, unsubmitted.Summary });
            Assert.Equal(100, level.SubSRB("9", "", "F9", "42").Code);
            Assert.Equal(100, level.SubSRB("9", "", "F9", "43").Code);
            Sql("update Register_WebResourceActivity_LevelAssessment set Status=2 where MemberID=44");
            Assert.Equal("审核失败", level.Audit("4", 1, "", "7").Summary);
            foreach (string id in new[] { "1", "2", "3" })
            {
                Assert.Equal(100, level.Audit(id, 1, "初审通过", "7").Code);
                Assert.Equal(100, level.Audit(id, 1, "复审通过", "8").Code);
            }
            Assert.Equal(100, level.ReverseAudit("2").Code);
            Assert.Equal(3, Convert.ToInt32(Rows("select Status from Register_WebResourceActivity_LevelAssessment where ID=2").Rows[0][0]));
            Assert.Equal("审核失败", level.ReverseAudit("4").Summary);
            Assert.Equal(100, level.Audit("2", 1, "复审通过", "8").Code);
            Assert.Equal(new[] { "五星级物业服务企业", "四星级物业服务企业", "三星级物业服务企业" }, Col(Rows("select CreditRating from Register_WebResourceActivity_LevelAssessment order by ID"), "CreditRating"));

            Assert.Equal(100, level.Publish("1", "9").Code);
            Assert.Equal("发布失败", level.Publish("4", "9").Summary);
            Assert.Equal(new[] { "甲物业" }, Col(level.GetStarRating("", "", "", "", "", 1), "CompanyName"));
            Assert.Equal(new[] { "甲物业", "乙物业", "丙物业" }, Col(level.GetStarRating("物业", DateTime.Today.ToString("yyyy-MM-dd"), DateTime.Today.ToString("yyyy-MM-dd"), "", "", 0), "CompanyName"));
            Assert.Equal(new[] { "乙物业" }, Col(level.GetStarRating("", "", "", "", "四星级物业服务企业", 0), "CompanyName"));

            int total;
            Assert.Equal(new[] { "乙物业", "甲物业" }, Col(level.StarRatingLevelAssessmentByQuery(2, 0, " and a.Score_Total>70", "7", out total), "CompanyName"));
            Assert.Equal(2, total);
            Assert.Equal("阳光小区", level.StarRatingResidentialByQuery(10, 0, " and B.MemberID=42", "7", out total).Rows[0]["ProjectName"]);
            Assert.Equal("写字楼", level.StarRatingNonResidentialByQuery(10, 0, "", "7", out total).Rows[0]["ProjectName"]);
            Assert.Equal(1, total);
        }

        [Fact]
        public void StarRating_city_audit_records_are_kept_and_paged()
        {
            Sql(@"insert into Register_CompanyMember(MemberID,CompanyName) values(42,'甲物业')
                  insert into Register_CompanyMember_Status(MemberID,MemberType,status,MemberNo) values(42,2,6,'HY-1')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamFlag) values('105513','2','会员单位',1)
                  insert into System_Users(UserID,UserName) values(7,'市审核员')");
            var rating = new WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
            long id1, id2;
            Assert.Equal(100, rating.InsertCityAudit(new Hashtable { { "MemberID", "42" }, { "StartDate", "2026-01-01" }, { "EndDate", "" }, { "CreateUserID", "7" } }, out id1).Code);
            Assert.Equal(100, rating.InsertCityAudit(new Hashtable { { "MemberID", "43" }, { "StartDate", "2026-02-01" } }, out id2).Code);
            Assert.Equal(100, rating.UpdateCityAudit(new Hashtable { { "EndDate", "2026-12-31" }, { "UpdateUserID", "7" } }, id1).Code);
            int total;
            DataRow row = rating.GetCityAuditByQuery(10, 0, " and a.MemberID=42", "order by a.ID", out total).Rows[0];
            Assert.Equal(1, total);
            Assert.Equal(new object[] { "甲物业", 1, "会员单位", "2026-01-01", "2026-12-31", "市审核员" },
                new object[] { row["CompanyMemberName"], Convert.ToInt32(row["IsMember"]), row["MemberTypeName"], row["StartDateStr"], row["EndDateStr"], row["UpdateUserName"] });
            Assert.Equal(2, rating.GetCityAuditByQuery(1, 1, "", "order by a.ID", out total).Rows.Cast<DataRow>().Select(r => Long(r["ID"])).Concat(new[] { id1 }).Distinct().Count());
            Assert.Equal(100, rating.DeleteCityAudit(id1 + "," + id2).Code);
            Assert.Empty(Rows("select * from Register_City_Audit").Rows);
        }
    }
}
