/*
 * Integration tests that run the activity classes against a database and check the results with
 * direct SQL through DatabaseTest's Sql and Rows helpers. Each test seeds its own rows
 * (WEB_Resource titles, members, users, parameter values), calls save, query, audit and delete
 * methods, then reads the tables back. Several tests end by deleting what they made and checking
 * that the tables are empty. Ok treats return code 100 as success. Some methods are checked for
 * other codes, such as 1, -1 or 200, where that is what they return.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using RegisterManager.Activity;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>网上活动报名与审核、评优明细（ActivityBase 及其子类）、诚信、专题活动、星级评定</summary>
    public class ActivityTests : DatabaseTest
    {
        [Fact]
        public void AdvancedCommunity_saves_a_new_entry_reads_it_back_and_deletes_it()
        {
            // No ID is given, so the "resourceId" of "1" below only matches if this table starts
            // empty and numbers its first row 1.
            Sql("insert into WEB_Resource(KindID,Title) values('10600122','2026年先进社区评选')");
            var community = new AdvancedCommunity("Register_AdvancedCommunity");
            var ht = new Hashtable { { "resourceId", "1" }, { "EntName", "某物业公司" }, { "EntOrgCode", "X-01" }, { "CommunityName", "阳光小区" }, { "Address", "长江路1号" } };
            long id = 0;
            // An id of 0 passed by ref asks for a new entry, and the new ID is written back into
            // it; 100 is the success code.
            ReturnCode rc = community.Save(ht, ref id, 42);
            Assert.Equal(100, rc.Code);
            Assert.True(id > 0);

            DataTable byId = community.GetInfoByID(id.ToString());
            Assert.Single(byId.Rows);
            Assert.Equal("阳光小区", byId.Rows[0]["CommunityName"]);
            // 42L makes the assertion require a column returned as Int64; an Int32 value would not
            // be equal.
            Assert.Equal(42L, byId.Rows[0]["MemberID"]);
            Assert.Equal("2026年先进社区评选", byId.Rows[0]["Title"]);
            Assert.Equal(2, System.Convert.ToInt32(byId.Rows[0]["status"]));
            string activityId = byId.Rows[0]["WebResourceActivityID"].ToString();
            // Lookup and Delete take the WebResourceActivityID, not the entry ID, and the last
            // assertion shows the delete also empties Register_WebResourceActivity.
            Assert.Single(community.GetInfoByResourceActivityID(activityId).Rows);

            Ok(community.Delete(activityId));
            Assert.Empty(community.GetInfoByID(id.ToString()).Rows);
            Assert.Empty(Rows("select * from Register_WebResourceActivity").Rows);
        }

        /// <summary>
        /// Passing Summary as the message makes a failing call show its own error text in the test
        /// output.
        /// </summary>
        private static void Ok(params ReturnCode[] codes) { foreach (ReturnCode rc in codes) Assert.True(rc.Code == 100, rc.Summary); }
        private const string WRA = "Register_WebResourceActivity";
        /// <summary>
        /// Throws when the query returns no rows, so it only suits queries that must return a row.
        /// </summary>
        private static object One(string sql) { return Rows(sql).Rows[0][0]; }
        /// <summary>
        /// Cells are joined with "|", and DBNull prints as empty; that is why expectations such as
        /// "3|7|" end in a bare separator.
        /// </summary>
        private static string Row(string sql) { return string.Join("|", Rows(sql).Rows[0].ItemArray); }
        /// <summary>
        /// Convert.ToString turns DBNull into "", so NULL and empty cells compare the same.
        /// </summary>
        private static string[] Col(DataTable t, string c) { return t.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[c])).ToArray(); }
        /// <summary>
        /// Gives every Register_WebResourceActivity ID as a comma list, the input format that
        /// Delete and DeleteAll accept.
        /// </summary>
        private static string Ids() { return string.Join(",", Col(Rows("select ID from " + WRA), "ID")); }
        /// <summary>
        /// Sums row counts over all the tables, so 0 means every one of them is empty.
        /// </summary>
        private static int Count(params string[] tables) { return tables.Sum(t => Rows("select ID from " + t).Rows.Count); }

        [Fact]
        public void ActivityBase_updates_uses_the_temporary_account_finds_the_approved_entry_deletes_all()
        {
            Sql("insert into WEB_Resource(ID,Title) values(1,'T1'),(2,'T2')");
            var garden = new AdvancedGarden("Register_AdvancedGarden");
            long id = 0, same, m1 = 0, m2 = 0, s1 = 0;
            Ok(garden.Save(new Hashtable { { "resourceId", "1" }, { "EntName", "E" }, { "EntOrgCode", "X1" }, { "GardenName", "G1" } }, ref id, 0));
            // The ID is copied so that the second Save updates the same entry; `same` is then
            // checked to show that the ID did not change.
            same = id;
            Ok(garden.Save(new Hashtable { { "EntName", "E2" }, { "EntOrgCode", "X2" }, { "GardenName", "G2" } }, ref same, 0));
            DataRow row = garden.GetInfoByID(id.ToString()).Rows[0];
            // The expected string is "id|G2|1|X2|E2". The update omits resourceId yet keeps the
            // entry, changes both tables (EntName is read from Register_WebResourceActivity), and
            // a member of 0 is stored as 1.
            Assert.Equal(id + "|G2|1|X2|E2", string.Join("|", same, row["GardenName"], row["MemberID"], row["EntOrgCode"], One("select EntName from " + WRA)));

            var manager = new AdvancedManager("Register_AdvancedManager");
            manager.Save(new Hashtable { { "resourceId", "1" }, { "ManagerName", "Li" } }, ref m1, 42);
            manager.Save(new Hashtable { { "resourceId", "2" }, { "ManagerName", "Li" } }, ref m2, 42);
            new AdvancedServicer("Register_AdvancedServicer").Save(new Hashtable { { "resourceId", "2" }, { "ProjectName", "P" } }, ref s1, 42);
            // The test treats status 5 as approved; it is set straight on m1's activity row so
            // that GetOldInfo finds m1.
            Sql("update " + WRA + " set status=5 where ID=" + manager.GetWebResourceActivityID(m1.ToString()));
            Assert.Equal(m1.ToString(), manager.GetOldInfo(" and B.MemberID=42").Rows[0]["ID"].ToString());
            // Only the two manager entries of member 42 are listed (titles T1, T2); the servicer
            // entry is kept in its own table.
            Assert.Equal(new[] { "T1", "T2" }, Col(manager.GetInfoByQurey(" and B.MemberID=42 order by A.ID"), "Title"));
            // Calling DeleteAll through the garden instance with every activity ID also clears the
            // manager and servicer tables, as the count proves.
            Ok(garden.DeleteAll(Ids()));
            Assert.Equal(0, Count(WRA, "Register_AdvancedManager", "Register_AdvancedServicer", "Register_AdvancedGarden"));
        }

        [Fact]
        public void Integrity_copies_approved_honours_and_projects_imports_history_deletes()
        {
            Sql("insert into WEB_Resource(ID,Title) values(1,'T1'),(2,'T2')");
            var integrity = new IntegrityActivity("Register_IntegrityActivity");
            long first = 0, second = 0, honor = 0;
            Ok(integrity.NewSave(new Hashtable { { "resourceId", "1" }, { "companyname", "A" }, { "orginizationcode", "O1" } }, ref first, 42));
            Ok(integrity.SaveHonorAndProject(new Hashtable { { "IntegrityID", first.ToString() }, { "respectname", "H" }, { "degree", "city" } }, "Register_IntegrityHonor", ref honor));
            Ok(integrity.SaveHonorAndProject(new Hashtable { { "IntegrityID", first.ToString() }, { "ProjectName", "P" }, { "Area", "1200.5" } }, "Register_IntegrityProject"));
            // A Hashtable with "id" updates the existing honor, changing city to province, which
            // the copy below depends on.
            Ok(integrity.SaveHonorAndProject(new Hashtable { { "id", honor.ToString() }, { "degree", "province" } }, "Register_IntegrityHonor"));
            // Every entry is marked approved, so the next NewSave for member 42 copies the
            // approved entry's honors and projects, as shown by "province|1200.5".
            Sql("update " + WRA + " set status=5");
            Ok(integrity.NewSave(new Hashtable { { "resourceId", "2" }, { "companyname", "A" }, { "orginizationcode", "O1" } }, ref second, 42));
            DataSet copied = integrity.GetHonorAndProjectByIntegrityID(second.ToString());
            Assert.Equal("province|1200.5", copied.Tables[0].Rows[0]["degree"] + "|" + copied.Tables[1].Rows[0]["Area"]);
            Ok(integrity.NewSave(new Hashtable { { "companyname", "A2" }, { "orginizationcode", "O2" } }, ref second, 42));
            // The update reaches Register_WebResourceActivity: only the new entry still has status
            // 2, and it now carries O2.
            Assert.Equal("A2|O2", integrity.GetIntegrityActivityById(second.ToString()).Rows[0]["CompanyName"] + "|" + One("select EntOrgCode from " + WRA + " where status=2"));
            Assert.Equal(new[] { "T1", "T2" }, Col(integrity.GetIntegrityList(" and b.MemberID=42 order by a.ID"), "Title"));
            Assert.Equal("T2", integrity.GetIntegrityNewList(" and b.MemberID=42").Rows[0]["Title"]);
            // Two honors belong to member 42 at this point: the original and its copy.
            Assert.Equal(2, integrity.GetHonorByIntegrityID(" and c.MemberID=42").Rows.Count);
            Assert.Single(integrity.GetIntegrityProject(" and a.IntegrityID=" + second).Rows);

            // 从会员单位备案的荣誉、项目导入
            Sql("insert into Register_CompanyMember(MemberID) values(42) insert into Register_CompanyHonorRalvario(CompanyMemberID,Degree) values(42,'country')"
                + " insert into Register_CompanyProjectRalvario(CompanyMemberID,ProjectName,IntegrityID) values(42,'P2'," + second + ")");
            Assert.Single(integrity.GetMemberHistory(42).Rows);
            // Imports member 42's recorded honor and project into the second entry, so its honors
            // become province then country.
            Ok(integrity.SetMemberHistory(42, second));
            Assert.Equal(new[] { "province", "country" }, Col(integrity.GetIntegrityHonor(" and a.IntegrityID=" + second + " order by a.ID"), "degree"));
            Assert.Equal("P2", integrity.GetProjectByIntegrityID(" and c.MemberID=42").Rows[0]["ProjectName"]);
            Ok(integrity.DelHonor(honor.ToString()));
            Ok(integrity.DelProject(One("select min(ID) from Register_IntegrityProject").ToString()));
            // Before the deletes there were three honors (original, copy, imported) and three
            // projects (original, copy, P2). Removing one of each leaves 2 + 2 = 4.
            Assert.Equal(4, Count("Register_IntegrityHonor", "Register_IntegrityProject"));
            Ok(integrity.Delete(Ids()));
            Assert.Equal(0, Count("Register_IntegrityHonor", "Register_IntegrityProject", "Register_IntegrityActivity", WRA));
        }

        [Fact]
        public void Theme_saves_an_entry_with_its_items_merges_them_and_deletes()
        {
            Sql("insert into WEB_Resource(ID,Title) values(3,'T')");
            var theme = new ThemeActivity("Register_ThemeActivity");
            // List fields are comma-separated, and position i across all of them makes item i. The
            // ItemID of "," means two blank IDs, which creates two new items.
            var ht = new Hashtable { { "CompanyName", "A" }, { "ResourceID", "3" }, { "ItemID", "," }, { "City", "SH,HZ" }, { "AreaName", "a,b" }, { "Content", "c,d" },
                { "ContentDate", "5-1,5-2" }, { "OtherUnit", "," }, { "ItemType", "1,2" }, { "Contacter", "e,f" }, { "Telephone", "1,2" } };
            long id = 0, same, other = 0, item = 0;
            // This Save reports success as 1, not 100.
            Assert.Equal(1, theme.Save(ht, ref id, 0).Code);
            DataTable items = theme.GetActivityItem(id.ToString());
            Assert.Equal(new[] { "SH", "HZ" }, Col(items, "City"));
            Assert.Equal(1L, One("select MemberID from " + WRA)); // 库中的上物协临时帐号
            // The second save keeps the first item's ID, so that item is updated. The old second
            // item is dropped because its ID is no longer listed, and the blank second ID adds NJ.
            string kept = items.Rows[0]["ID"].ToString();   // 第一条改，第二条删，加一条
            ht["ItemID"] = kept + ","; ht["City"] = "SH2,NJ"; ht["CompanyName"] = "A2";
            same = id;
            Assert.Equal(1, theme.Save(ht, ref same, 0).Code);
            // The expected value is kept+"SH2" followed by "NJ"; the ID prefix proves the first
            // row is the same record.
            Assert.Equal(new[] { kept + "SH2", "NJ" }, theme.GetActivityItem(id.ToString()).Rows.Cast<DataRow>().Select(r => (r["ID"].ToString() == kept ? kept : "") + r["City"]));
            Assert.Equal(id + "|A2", same + "|" + One("select EntName from " + WRA));

            Ok(theme.SaveTheme(new Hashtable { { "resourceId", "3" }, { "EntName", "B" }, { "CompanyName", "B" } }, ref other, 43));
            // Because `other` is now non-zero this call updates the entry, and it adds Contact,
            // which is read back below.
            Ok(theme.SaveTheme(new Hashtable { { "EntName", "B2" }, { "EntOrgCode", "Z" }, { "Contact", "Zhao" } }, ref other, 43));
            Ok(theme.SaveItem(new Hashtable { { "ThemeActivityID", other.ToString() }, { "City", "SZ" } }, ref item));
            // `item` already holds the first item's ID, so City SZ becomes WX rather than a second
            // item being added.
            Ok(theme.SaveItem(new Hashtable { { "City", "WX" } }, ref item));
            Assert.Equal("WX|Zhao", theme.GetActivityItem(other.ToString()).Rows[0]["City"] + "|" + theme.GetInfoByID(other.ToString()).Rows[0]["Contact"]);
            Ok(theme.Delete(Ids()));
            Assert.Equal(0, Count("Register_ThemeActivityItem", "Register_ThemeActivity", WRA));
        }

        [Fact]
        public void Theme_items_keep_quotes_and_ampersands_and_missing_values_are_empty()
        {
            var theme = new ThemeActivity("Register_ThemeActivity");
            long id = 0;
            var ht = new Hashtable { { "CompanyName", "A" }, { "ResourceID", "3" }, { "ItemID", "," }, { "City", "SH,HZ" }, { "Content", "\"B&B\" <一>" }, { "Telephone", "1" } };
            Assert.Equal(1, theme.Save(ht, ref id, 0).Code);
            // Content has one value for two cities, so the second item gets empty Content and
            // Telephone. Quotes, ampersands and angle brackets come back unchanged.
            Assert.Equal(new[] { "SH|\"B&B\" <一>|1", "HZ||" }, theme.GetActivityItem(id.ToString()).Rows.Cast<DataRow>().Select(r => r["City"] + "|" + r["Content"] + "|" + r["Telephone"]));
        }

        [Fact]
        public void WebResourceActivity_keeps_pages_and_deletes_entries()
        {
            // Accept numbers are today's yyyyMMdd plus a three-digit serial; after "…004" is
            // stored, GetNewAcceptNo is expected to give "…005".
            string today = DateTime.Today.ToString("yyyyMMdd");
            // The parameter row that GetHurl returns is replaced so that the URL it yields is
            // known.
            Sql(@"insert into WEB_Resource(ID,Title,TypeID) values(1,'R',3) insert into Register_Member(ID,MemberName) values(42,'Zhang')
                  insert into Register_CompanyMember(MemberID,CompanyName) values(42,'A') insert into System_Users(UserID,UserName) values(7,'auditor')
                  delete from System_ParamValue where ParamTypeID='10403015' and ParamValueID='3'
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValue) values('10403015','3','http://127.0.0.1/')");
            var activity = new WebResourceActivity();
            long id1, id2, bad;
            Ok(activity.Insert(new WebResourceActivityEntity { ResourceID = 1, MemberID = 42, status = 2, CreateDate = DateTime.Today, CheckerUserID = 7, CheckerDate = DateTime.Today }, out id1));
            Ok(activity.Insert(new Hashtable { { "ResourceID", "1" }, { "MemberID", "42" }, { "status", "1" }, { "AcceptNo", today + "004" } }, out id2));
            // -1 plus bad giving -1 means the impossible date is rejected and no ID is returned.
            Assert.Equal(-1, activity.Insert(new Hashtable { { "ResourceID", "1" }, { "CreateDate", "2026-02-30" } }, out bad).Code + bad);   // 日期有误
            WebResourceActivityEntity entity = activity.GetEntity(id1);
            entity.status = 3;
            Ok(activity.Update(entity));
            Ok(activity.Update(new Hashtable { { "EntName", "E" } }, id2));
            entity = activity.GetEntity(id1);
            // GetEntity fills in names from the member, company, user and resource rows, and
            // TypeID comes from WEB_Resource.
            Assert.Equal("A|R|Zhang|auditor|3|3", string.Join("|", entity.CompanyName, entity.ResourceTitle, entity.MemberName, entity.CheckerUserName, entity.TypeID, entity.status));
            int total;
            // With one row per page the single row returned is id2, the second by a.ID, while
            // total still counts both matches.
            WebResourceActivityEntity second = activity.GetListByQuery(1, 1, " and a.MemberID=42", "a.ID", out total).Single();
            Assert.Equal(id2 + "|E|2", second.ID + "|" + second.EntName + "|" + total);
            // The count procedure takes a raw filter; only id1 has status 3.
            Assert.Equal(1, Convert.ToInt32(One("exec Register_WebResourceActivity_GetByQueryCount ' and a.status=3'")));
            Assert.Equal(2, activity.GetWebResourceActivity("42", "1").Rows.Count);
            Assert.Equal("R|R", activity.GetResourceActivity(" and A.status=3").Rows.Cast<DataRow>().Single()["Title"] + "|" + activity.GetResourceInfo("1").Rows[0]["Title"]);
            Assert.Equal(today + "005|http://127.0.0.1/", activity.GetNewAcceptNo() + "|" + activity.GetHurl());
            Sql("insert into Register_CompanyDeveloperInfo(ID,WebResourceActivityID) values(1," + id1 + ") insert into Register_CompanyProject(developId) values(1),(1)");
            // Two project rows hang off the developer record of id1, and the count comes back as a
            // string.
            Assert.Equal("2", activity.GetSumProject(id1.ToString()));
            Ok(activity.Delete(id1));
            // The stray "x" in the list does not make the call fail, and id2 is still deleted.
            Ok(activity.Delete(id2 + ",x"));
            // Deleting an entry also removes its developer info and project rows.
            Assert.Equal(0, Count("Register_CompanyProject", "Register_CompanyDeveloperInfo", WRA));
        }

        [Fact]
        public void WebResourceActivity_review_audits_publicises_and_copies_to_the_member()
        {
            Sql(@"insert into Register_WebResourceActivity(ID,MemberID,status) values(1,42,2),(2,43,2),(3,44,2)
                  insert into Register_CompanyMember(MemberID,CompanyName,HouseProjectNum) values(42,'old',1)
                  insert into Register_CompanyDeveloperInfo(WebResourceActivityID,CompanyName,HouseProjectNum,HouseProjectArea,OfficeNum) values(1,'new',12,3400.5,2)");
            var activity = new WebResourceActivity();
            Func<int, string, string> get = (id, columns) => Row("select " + columns + " from " + WRA + " where ID=" + id);
            Ok(activity.UpdateWebResourceActivityStatus("1", "3"));
            Ok(activity.Audit("1,2", 3, "ok", 7));
            Ok(activity.AuditEnd("1", 4, "end", 8));
            // AuditEnd sets status 4 and the end checker but keeps the first checker (7) and the
            // first remark ("ok").
            Assert.Equal("4|7|ok|8", get(1, "status,CheckerUserID,AuditRemark,EndCheckerUserID"));
            Ok(activity.CancelAudit(1, 3));
            // Cancelling back to 3 clears only the end checker; cancelling to 2 below also clears
            // the first checker.
            Assert.Equal("3|7|", get(1, "status,CheckerUserID,EndCheckerUserID"));
            Ok(activity.CancelAudit(1, 2));
            Assert.Equal("2|", get(1, "status,CheckerUserID"));

            Ok(activity.AuditGdwy("2", 3, "pub", 7, "7 days", "A001", ""));
            Ok(activity.AuditGdwy("2", 7, "batch", 7, "", "", "B9"));
            // The second call passes empty publicity and accept values, yet "7 days" and A001
            // survive while BatchNo is set.
            Assert.Equal("7|1|7 days|A001|B9", get(2, "status,IsPublicity,PublicityRemark,AcceptNo,BatchNo"));
            Ok(activity.AuditBathGdwy("2,3", 5, 7));
            // The batch call sets entry 3 to status 5 with IsPublicity 2.
            Assert.Equal("5|2", get(3, "status,IsPublicity"));
            Ok(activity.CancelGdwy(2, 1));
            // CancelGdwy moves entry 2 to status 1 and resets IsPublicity to 0.
            Assert.Equal("1|0", get(2, "status,IsPublicity"));
            Ok(activity.AuditCheckList("2,3", 2, 5, 7, "auditor", "ok", 1, "pub"));
            // Each listed entry gets a check-list row that carries the publicity flag and the
            // checker's name.
            Assert.Equal(new[] { "2", "3" }, Col(Rows("select WebResourceActivityID from Register_Credit_CheckList where IsPublicity=1 and CheckUserName='auditor'"), "WebResourceActivityID"));
            Ok(activity.SaveCertificate("2", 1, "sent"));
            Assert.Equal("1|sent", get(2, "IsBulletin,BulletinRemark"));
            Ok(activity.AuditMemberInfo("1"));
            // This call over sixteen IDs reports success as 1. Afterwards member 42 holds the
            // developer info from entry 1: name, counts and area.
            Assert.Equal(1, activity.AuditRalvarioInfo(string.Join(",", Enumerable.Range(100, 15)) + ",1").Code);
            Assert.Equal("new|12|3400.5|2", Row("select CompanyName,HouseProjectNum,HouseProjectArea,OfficeNum from Register_CompanyMember"));
        }

        [Fact]
        public void StarRating_saves_sheets_with_honours_once_and_reads_them_back()
        {
            // Two file rows share FileID F1, so every sheet saved with ReportingFile F1 counts 2
            // files.
            Sql("insert into WEB_Resource(ID,Title,KindID,TopDays) values(9,'S','9907',15) insert into System_File(FileID) values('F1'),('F1')");
            var comprehensive = new WebResourceStarRating("Register_WebResourceActivity_StarRating_Comprehensive");
            string cid = "", rid = "", nid = "", lid = "";
            // Summary carries the StarRatingID that the save created, and cid receives the
            // comprehensive sheet's ID.
            string starRatingId = comprehensive.SRCSave(new Hashtable { { "resourceid", "9" }, { "CompanyName", "A" } }, ref cid, "42", 0).Summary;
            Ok(comprehensive.SRCSave(new Hashtable { { "CompanyName", "A2" } }, ref cid, "42", 1));
            DataRow c = comprehensive.GetInfoByResourceActivityID(cid).Rows[0];
            // Status takes the last argument of the second save (1), and TopDays is read from
            // WEB_Resource.
            Assert.Equal("A2|1|15|" + starRatingId, string.Join("|", c["CompanyName"], c["Status"], c["TopDays"], c["StarRatingID"]));

            var residential = new WebResourceStarRating("Register_WebResourceActivity_StarRating_Residential");
            // Honor lists separate records with ∝ and fields with §; the assertions below read the
            // first field as HonorName and the second as HonorLevel.
            var ht = new Hashtable { { "resourceid", "9" }, { "ProjectName", "P" }, { "ReportingFile", "F1" }, { "ResidentialHonorList1Str", "H1§city§2024∝H2§district§2023" }, { "ResidentialHonorList2Str", "" } };
            Ok(residential.SRRSave(ht, ref rid, "42", 0, 1));
            ht["ProjectName"] = "P2"; ht["ResidentialHonorList2Str"] = "H3§province§2022";
            // rid now holds the saved ID, so the second call updates the row instead of inserting;
            // the next assertion finds one row.
            Ok(residential.SRRSave(ht, ref rid, "42", 1, 1));   // 第二次保存是修改
            Assert.Equal(new[] { rid + "|P2" }, Rows("select ID,ProjectName from Register_WebResourceActivity_StarRating_Residential").Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]));
            Assert.Equal("P2", residential.GetInfoByTypeID(rid, "1").Rows[0]["ProjectName"]);
            Assert.Equal(new[] { "H1", "H2" }, Col(residential.GetStarRating_ResidentialHonor("9", "42", 1), "HonorName"));
            Assert.Equal("province", residential.GetStarRating_ResidentialHonorByResidentialID(rid, 2).Rows[0]["HonorLevel"]);
            // FileCount is 2 from the two F1 rows, and CompanyName A2 comes from the comprehensive
            // sheet saved earlier.
            Assert.Equal("2|A2", residential.GetSRRInfoByQurey(" and A.ID=" + rid).Rows[0]["FileCount"] + "|" + residential.GetReportInfoByQureyByID(rid).Rows[0]["CompanyName"]);

            var nonResidential = new WebResourceStarRating("Register_WebResourceActivity_StarRating_NonResidential");
            Ok(nonResidential.SRRSave(new Hashtable { { "resourceid", "9" }, { "ProjectName", "O" }, { "ResidentialHonorList1Str", "" }, { "ResidentialHonorList2Str", "H4§city§2024" } }, ref nid, "42", 1, 2));
            Assert.Single(nonResidential.GetStarRating_NonResidentialHonor("9", "42", 2).Rows);
            Assert.Single(nonResidential.GetStarRating_NonResidentialHonorByResidentialID(nid, 2).Rows);
            // No ReportingFile gives FileCount 0. All sheets for resource 9 and member 42 share a
            // single StarRating parent row.
            Assert.Equal("O|0|1", nonResidential.GetInfoByTypeID(nid, "2").Rows[0]["ProjectName"] + "|" + nonResidential.GetSRNRInfoByQurey(" and A.ID=" + nid).Rows[0]["FileCount"] + "|" + Count("Register_WebResourceActivity_StarRating"));

            var level = new WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
            var lht = new Hashtable { { "resourceid", "9" }, { "Score_Total", "88" }, { "ReportingFile", "F1" }, { "HonorList1Str", "country§H5§MOHURD§10§F2" }, { "HonorList2Str", "" } };
            Ok(level.SRLSave(lht, ref lid, "42", 1));
            lht["Score_Total"] = "86";
            Ok(level.SRLSave(lht, ref lid, "42", 1));
            Assert.Equal("86", level.GetInfoByResourceActivityIDNew(lid).Rows.Cast<DataRow>().Single()["Score_Total"].ToString());
            // The fourth §-field of the level honor comes back as HonorScore.
            Assert.Equal("10", level.GetStarRating_LevelAssessmentHonor("9", lid, 1).Rows.Cast<DataRow>().Single()["HonorScore"]);
            Assert.Single(level.GetStarRating_HonorByLevelAssessmentID(lid, 1).Rows);
            Assert.Equal("2|15|S", level.GetSRRInfoByQureyNew(" and A.ID=" + lid).Rows[0]["FileCount"] + "|" + level.GetTopDays(" and a.ID=9").Rows[0]["TopDays"] + "|" + level.GetStarRatingTitle().Rows[0]["Title"]);
            // An empty ID returns no rows rather than throwing.
            Assert.Empty(comprehensive.GetInfoByResourceActivityID("").Rows);
            string blank = "";
            Ok(comprehensive.SRCSave(new Hashtable { { "resourceid", "9" }, { "CompanyName", "B" } }, ref blank, "", 0));
            // An empty member ID is stored as 0, and `blank` receives the new sheet's ID.
            Assert.Equal("0", One("select MemberID from Register_WebResourceActivity_StarRating_Comprehensive where ID=" + blank).ToString());
        }

        [Fact]
        public void StarRating_assessment_is_submitted_audited_graded_published_and_listed()
        {
            // Scores of 90, 75 and 65 decide the star grades checked later. Member 44 has Status
            // 0, which the first SubSRB call rejects.
            Sql(@"insert into Register_CompanyMember(MemberID,CompanyName) values(42,'A'),(43,'B'),(44,'C') insert into WEB_Resource(ID,Title) values(9,'S')
                  insert into Register_WebResourceActivity_LevelAssessment(ResourceID,MemberID,Status,Score_Total) values(9,42,1,90),(9,43,1,75),(9,44,0,65)
                  insert into Register_WebResourceActivity_StarRating(ID,ResourceID,MemberID) values(1,9,42)
                  insert into Register_WebResourceActivity_StarRating_Residential(StarRatingID,ProjectName) values(1,'P')
                  insert into Register_WebResourceActivity_StarRating_NonResidential(StarRatingID,ProjectName) values(1,'O')");
            var level = new WebResourceStarRating("Register_WebResourceActivity_LevelAssessment");
            ReturnCode unsubmitted = level.SubSRB("9", "", "F9", "44");
            Assert.Equal("-1|请先提交", unsubmitted.Code + "|" + unsubmitted.Summary);
            // Each successful submit returns 100, so the sum is 200.
            Assert.Equal(200, level.SubSRB("9", "", "F9", "42").Code + level.SubSRB("9", "", "F9", "43").Code);
            Sql("update Register_WebResourceActivity_LevelAssessment set Status=2 where MemberID=44");
            // No assessment has ID 4, so the audit fails with a message instead of throwing.
            Assert.Equal("审核失败", level.Audit("4", 1, "", "7").Summary);
            foreach (string id in new[] { "1", "2", "3" })
                Assert.Equal(200, level.Audit(id, 1, "ok", "7").Code + level.Audit(id, 1, "ok", "8").Code);
            Ok(level.ReverseAudit("2"));
            // Reversing the audit on entry 2 leaves Status 3, and entry 2 is audited again by user
            // 8 below.
            Assert.Equal("3", One("select Status from Register_WebResourceActivity_LevelAssessment where ID=2").ToString());
            Assert.Equal("审核失败", level.ReverseAudit("4").Summary);
            Ok(level.Audit("2", 1, "ok", "8"));
            // Grades follow Score_Total: 90 gives five stars, 75 four and 65 three.
            Assert.Equal(new[] { "五星级物业服务企业", "四星级物业服务企业", "三星级物业服务企业" }, Col(Rows("select CreditRating from Register_WebResourceActivity_LevelAssessment"), "CreditRating"));
            Assert.Equal("审核失败", level.Audit("1", 1, "again", "7").Summary);
            // Entry 1 is already at final Status 5, so the repeated audit fails and the final
            // remark stays "ok".
            Assert.Equal("5|ok", Row("select Status,FinalAuditReamrk from Register_WebResourceActivity_LevelAssessment where ID=1"));
            Ok(level.Publish("1", "9"));
            Assert.Equal("发布失败", level.Publish("4", "9").Summary);
            // With the last argument 1, only the published entry (member A) is listed.
            Assert.Equal(new[] { "A" }, Col(level.GetStarRating("", "", "", "", "", 1), "CompanyName"));
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // A date range of today to today with the last argument 0 lists all three companies.
            Assert.Equal(new[] { "A", "B", "C" }, Col(level.GetStarRating("", today, today, "", "", 0), "CompanyName"));
            Assert.Equal(new[] { "B" }, Col(level.GetStarRating("B", "", "", "", "四星级物业服务企业", 0), "CompanyName"));
            int total;
            Assert.Equal(new[] { "B", "A" }, Col(level.StarRatingLevelAssessmentByQuery(2, 0, " and a.Score_Total>70", "7", out total), "CompanyName"));
            Assert.Equal("P", level.StarRatingResidentialByQuery(10, 0, " and B.MemberID=42", "7", out total).Rows[0]["ProjectName"]);
            // Only one non-residential project exists, so total is 1.
            Assert.Equal("O|1", level.StarRatingNonResidentialByQuery(10, 0, "", "7", out total).Rows[0]["ProjectName"] + "|" + total);

            // 市级审核记录
            Sql(@"insert into Register_CompanyMember_Status(MemberID,MemberType,status) values(42,2,6) insert into System_Users(UserID,UserName) values(7,'city')");
            long a1, a2, bad;
            Ok(level.InsertCityAudit(new Hashtable { { "MemberID", "42" }, { "StartDate", "2026-01-01" }, { "EndDate", "" }, { "CreateUserID", "7" } }, out a1));
            Ok(level.InsertCityAudit(new Hashtable { { "MemberID", "43" }, { "StartDate", "2026-02-01" } }, out a2));
            Assert.Equal(-1, level.InsertCityAudit(new Hashtable { { "MemberID", "44" }, { "StartDate", "2026-02-30" } }, out bad).Code + bad);   // 日期有误
            Ok(level.UpdateCityAudit(new Hashtable { { "EndDate", "2026-12-31" }, { "UpdateUserID", "7" } }, a1));
            DataRow row = level.GetCityAuditByQuery(10, 0, " and a.MemberID=42", "order by a.ID", out total).Rows[0];
            // The fields are joined from the company, the member status row and the users table,
            // with dates formatted as yyyy-MM-dd. EndDate comes from the update, and only one
            // record matches member 42.
            Assert.Equal("A|1|会员单位|2026-01-01|2026-12-31|city|1", string.Join("|", row["CompanyMemberName"], row["IsMember"], row["MemberTypeName"], row["StartDateStr"], row["EndDateStr"], row["UpdateUserName"], total));
            // Asking for one row per page returns a2, the second by a.ID.
            Assert.Equal(a2.ToString(), level.GetCityAuditByQuery(1, 1, "", "order by a.ID", out total).Rows[0]["ID"].ToString());
            Ok(level.DeleteCityAudit(a1 + "," + a2));
            Assert.Equal(0, Count("Register_City_Audit"));
        }
    }
}
