/*
 * Exercises Resource and WelfareManage against a test database. Each test seeds rows with Sql,
 * calls a library method, and checks the returned DataTable or reads tables back with Rows. The
 * expectations pin down several rules: how portal releases are filtered by start date, LimitDay
 * and kind; how print settings and training classes are joined onto them; how courseware is
 * offered through a student's class registrations; and how site addresses are built from
 * System_ParamValue type 10403015. Visibility dates are seeded relative to getdate() so the
 * windows hold on any run day, and the fixed TrainingBeginDate values only matter as the value
 * read back.
 */
using System.Data;
using System.Linq;
using RegisterManager.Welfare;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>门户资源（发布、栏目、课件下载）</summary>
    public class ResourceTests : DatabaseTest
    {
        /// <summary>
        /// Casts each Title straight to string, so a row whose Title is DBNull would throw
        /// InvalidCastException; every seeded resource here has a title.
        /// </summary>
        private static string[] Titles(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => (string)r["Title"]).ToArray();

        [Fact]
        public void Get_returns_a_training_class_release_with_its_kind_print_settings_and_classes()
        {
            // Get takes the row ID, not ResourceID: the first insert gets ID 1 although its
            // ResourceID is 501. The print map row is keyed by ResourceID 501 while both classes
            // point at ResourceID 1, and the assertions expect both to attach to Get(1).
            Sql(@"insert into WEB_ResourceKind(KindID,KindName,Parent,Flag) values('10600103','培训通知','1060',1)
                  insert into WEB_Resource(ResourceID,KindID,Title,LimitDay,StartDate,PublicDate) values(501,'10600103','物业经理培训班',0,dateadd(dd,-1,getdate()),getdate())
                  insert into WEB_Resource(ResourceID,KindID,Title,LimitDay,StartDate,PublicDate) values(502,'10600103','项目经理培训班',0,dateadd(dd,-1,getdate()),getdate())
                  insert into Register_ReportPrintMap(ResourceID,StudentType,CompanyReportName,PersonalReportName,IsShowHotel) values(501,1,'企业报名表','个人报名表',1)
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName) values('10604534','1','岗位培训')
                  insert into Register_TrainingClass(ResourceID,TrainingClassName,RegisterEndDate,TrainingBeginDate,TrainingClassType) values(1,'一班',dateadd(dd,5,getdate()),'2026-05-10',1)
                  insert into Register_TrainingClass(ResourceID,TrainingClassName,RegisterEndDate,TrainingBeginDate,TrainingClassType) values(1,'二班',dateadd(dd,20,getdate()),'2026-06-10',1)");
            var resource = new Resource();
            DataRow release = resource.Get(1).Rows.Cast<DataRow>().Single();
            Assert.Equal("物业经理培训班", release["Title"]);
            Assert.Equal("培训通知", release["KindName"]);
            Assert.Equal(1, System.Convert.ToInt32(release["StudentType"]));
            Assert.Equal("企业报名表", release["CompanyReportName"]);
            // Derived from the two classes: ClassCount 2; ShowDays 20, matching the class whose
            // RegisterEndDate is 20 days ahead rather than the 5-day one; TrainingClassType is the
            // 10604534 name for type 1; TrainingBeginDate is 2026-05-10, the earlier begin date.
            Assert.Equal(2, System.Convert.ToInt32(release["ClassCount"]));
            Assert.Equal(20, System.Convert.ToInt32(release["ShowDays"]));
            Assert.Equal("岗位培训", release["TrainingClassType"]);
            Assert.Equal(new System.DateTime(2026, 5, 10), System.Convert.ToDateTime(release["TrainingBeginDate"]));

            // Release 2 has no print map row and no classes, yet it still comes back, with
            // StudentType 3 and ClassCount 0, so neither join drops it.
            DataRow other = resource.Get(2).Rows.Cast<DataRow>().Single();
            Assert.Equal(3, System.Convert.ToInt32(other["StudentType"]));
            Assert.Equal(0, System.Convert.ToInt32(other["ClassCount"]));
            // An unknown ID gives an empty table rather than an exception.
            Assert.Empty(resource.Get(99).Rows);
        }

        [Fact]
        public void Query_lists_the_resources_still_shown_and_GetResourceById_GetResourceValue_read_them()
        {
            // Traced: A has LimitDay 0 and started 40 days ago; B has LimitDay 5 and started 10
            // days ago; C has LimitDay 30 and started 2 days ago but state 0; D has LimitDay 0 and
            // a kind with no WEB_ResourceKind row here. Query keeps A, C and D and drops B, whose
            // 5 days have run out.
            Sql(@"insert into WEB_ResourceKind(KindID,KindName,Parent,Flag) values('10600103','培训通知','1060',1)
                  insert into WEB_Resource(ResourceID,KindID,Title,LimitDay,StartDate,PublicDate,state) values(1,'10600103','A',0,dateadd(dd,-40,getdate()),dateadd(dd,-40,getdate()),1)
                  insert into WEB_Resource(ResourceID,KindID,Title,LimitDay,StartDate,PublicDate,state) values(2,'10600103','B',5,dateadd(dd,-10,getdate()),dateadd(dd,-10,getdate()),1)
                  insert into WEB_Resource(ResourceID,KindID,Title,LimitDay,StartDate,PublicDate,state) values(3,'10600103','C',30,dateadd(dd,-2,getdate()),dateadd(dd,-2,getdate()),0)
                  insert into WEB_Resource(ResourceID,KindID,Title,LimitDay,StartDate,PublicDate,state) values(4,'106030','D',0,dateadd(dd,-1,getdate()),dateadd(dd,-1,getdate()),1)
                  insert into Register_ReportPrintMap(ResourceID,StudentType) values(3,2)");
            var resource = new Resource();
            DataTable shown = resource.Query(null);
            // Newest PublicDate first: D (1 day ago), C (2), A (40).
            Assert.Equal(new[] { "D", "C", "A" }, Titles(shown));
            // Only C has a print map row (StudentType 2); the other two fall back to 3.
            Assert.Equal(new[] { 3, 2, 3 }, shown.Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r["StudentType"])));
            Assert.All(shown.Rows.Cast<DataRow>(), r => Assert.Equal(1, System.Convert.ToInt32(r["IsShow"])));
            // Filters are passed as SQL fragments that begin with ' and ' and use alias A, as
            // every call here does.
            Assert.Equal("培训通知", resource.Query(" and A.KindID='10600103'").Rows[0]["KindName"]);
            Assert.Equal(new[] { "C", "A" }, Titles(resource.Query(" and A.KindID='10600103'")));

            // GetResourceById returns B even though Query hides it, so the display window does not
            // apply here.
            Assert.Equal("B", resource.GetResourceById("2").Rows[0]["Title"]);
            // An ID string with extra SQL text after the number matches no row instead of widening
            // the result.
            Assert.Empty(resource.GetResourceById("2 or 1=1").Rows);

            // GetResourceValue returns B before A; neither C (state 0) nor D appears, while B's
            // spent LimitDay does not hide it.
            Assert.Equal(new[] { "B", "A" }, Titles(resource.GetResourceValue("")));
            Assert.Equal(new[] { "A" }, Titles(resource.GetResourceValue(" and Title='A'")));
        }

        [Fact]
        public void QueryKind_and_QueryKindList_list_kinds_in_KindID_order()
        {
            // Flag 0 on 10600103 only matters where the caller filters on A.Flag; QueryKind still
            // returns it.
            Sql(@"insert into WEB_ResourceKind(KindID,KindName,Parent,Flag) values('1070','会议','0',1)
                  insert into WEB_ResourceKind(KindID,KindName,Parent,Flag) values('106030','课件下载','1060',1)
                  insert into WEB_ResourceKind(KindID,KindName,Parent,Flag) values('10600103','培训通知','1060',0)
                  insert into WEB_ResourceKind(KindID,KindName,Parent,Flag) values('1060','培训','0',1)");
            var resource = new Resource();
            string[] Kinds(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => (string)r["KindID"]).ToArray();
            // Kinds whose Parent is 1060, ordered as strings, so '10600103' sorts before '106030'.
            Assert.Equal(new[] { "10600103", "106030" }, Kinds(resource.QueryKind("1060")));
            // With null the parent filter is dropped and all four kinds come back in string order.
            Assert.Equal(new[] { "1060", "10600103", "106030", "1070" }, Kinds(resource.QueryKind(null)));
            Assert.Equal(new[] { "1060", "106030", "1070" }, Kinds(resource.QueryKindList(" and A.Flag=1")));
        }

        [Fact]
        public void QueryKindResource_lists_the_newest_started_resources_of_a_kind_with_their_classes()
        {
            // R1 to R4 get IDs 1 to 4; the training class row points at ResourceID 2, so it
            // attaches to R2.
            Sql(@"insert into WEB_ResourceKind(KindID,KindName,Parent,Flag) values('10600103','培训通知','1060',1)
                  insert into WEB_Resource(KindID,Title,LimitDay,StartDate,PublicDate) values('10600103','R1',0,dateadd(dd,-40,getdate()),dateadd(dd,-40,getdate()))
                  insert into WEB_Resource(KindID,Title,LimitDay,StartDate,PublicDate) values('10600103','R2',0,dateadd(dd,-3,getdate()),dateadd(dd,-3,getdate()))
                  insert into WEB_Resource(KindID,Title,LimitDay,StartDate,PublicDate) values('10600103','R3',0,dateadd(dd,2,getdate()),dateadd(dd,2,getdate()))
                  insert into WEB_Resource(KindID,Title,LimitDay,StartDate,PublicDate) values('1070','R4',0,dateadd(dd,-1,getdate()),dateadd(dd,-1,getdate()))
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName) values('10604534','2','继续教育')
                  insert into Register_TrainingClass(ResourceID,TrainingClassName,RegisterEndDate,TrainingClassType) values(2,'一班',dateadd(dd,5,getdate()),2)");
            var resource = new Resource();
            DataTable list = resource.QueryKindResource("10600103", 10);
            // R3 starts 2 days in the future and R4 is another kind, so only R2 then R1 are
            // listed, newest first.
            Assert.Equal(new[] { "R2", "R1" }, Titles(list));
            // IsNew is 1 for R2 (3 days old) and 0 for R1 (40 days old).
            Assert.Equal(new[] { 1, 0 }, list.Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r["IsNew"])));
            // ShowDays is 5 for R2, from its class's RegisterEndDate, and 0 for R1, which has no
            // class.
            Assert.Equal(new[] { 5, 0 }, list.Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r["ShowDays"])));
            Assert.Equal("继续教育", list.Rows[0]["TrainingClassType"]);
            // The count argument caps the rows: 1 keeps only the newest, R2.
            Assert.Equal(new[] { "R2" }, Titles(resource.QueryKindResource("10600103", 1)));
            // An optional fragment narrows the list further.
            Assert.Equal(new[] { "R1" }, Titles(resource.QueryKindResource("10600103", 10, " and A.Title='R1'")));
            // An empty kind drops the kind filter, so R4 joins the list and sorts first as the
            // newest.
            Assert.Equal(new[] { "R4", "R2", "R1" }, Titles(resource.QueryKindResource("", 10)));
        }

        [Fact]
        public void QueryKindResource2_shows_only_resources_for_the_members_membership_type()
        {
            // Member 7's membership type is 3. A resource's MemberType is a comma-terminated list:
            // '2,3,' contains 3 and '1,2,' does not, so only the first resource is shown. The
            // activity row ties member 7 to resource 1.
            Sql(@"insert into WEB_Resource(KindID,Title,LimitDay,StartDate,PublicDate,MemberType) values('10600122','理事单位评选',0,dateadd(dd,-2,getdate()),dateadd(dd,-2,getdate()),'2,3,')
                  insert into WEB_Resource(KindID,Title,LimitDay,StartDate,PublicDate,MemberType) values('10600122','会员单位评选',0,dateadd(dd,-1,getdate()),dateadd(dd,-1,getdate()),'1,2,')
                  insert into Register_CompanyMember_Status(MemberID,MemberType,status) values(7,3,2)
                  insert into Register_WebResourceActivity(ResourceID,MemberID,Status) values(1,7,1)");
            var resource = new Resource();
            DataTable list = resource.QueryKindResource2("10600122", 10, "", "7");
            Assert.Equal(new[] { "理事单位评选" }, Titles(list));
            // MemberID comes back from the activity row as a long.
            Assert.Equal(7L, list.Rows[0]["MemberID"]);
            // Member 8 has no status row, so nothing matches.
            Assert.Empty(resource.QueryKindResource2("10600122", 10, "", "8").Rows);
        }

        [Fact]
        public void QueryDownload_offers_courseware_to_paid_students_and_Down_counts_the_hit()
        {
            // Member 7 has two registrations: ID 1 with status 3 on class 11, and ID 2 with status
            // 1 on class 12. Office_RelateUser ties W1 to class 11 and W3 to class 12 through
            // TypeID 51 and CID, while W2 has TypeID 0 and CID 0. No resource refers to F4.
            Sql(@"insert into WEB_ResourceKind(KindID,KindName,Parent,Flag) values('106030','课件下载','1060',1)
                  insert into System_File(FileID,FileName,Hits) values('F1','一班课件.pdf',2)
                  insert into System_File(FileID,FileName,Hits) values('F2','公共课件.pdf',0)
                  insert into System_File(FileID,FileName,Hits) values('F3','二班课件.pdf',0)
                  insert into System_File(FileID,FileName,Hits) values('F4','未发布.pdf',0)
                  insert into WEB_Resource(ResourceID,KindID,Title,FileID,LimitDay,StartDate,PublicDate) values(601,'106030','W1','F1',0,dateadd(dd,-5,getdate()),dateadd(dd,-5,getdate()))
                  insert into WEB_Resource(ResourceID,KindID,Title,FileID,LimitDay,StartDate,PublicDate) values(602,'106030','W2','F2',0,dateadd(dd,-3,getdate()),dateadd(dd,-3,getdate()))
                  insert into WEB_Resource(ResourceID,KindID,Title,FileID,LimitDay,StartDate,PublicDate) values(603,'106030','W3','F3',0,dateadd(dd,-1,getdate()),dateadd(dd,-1,getdate()))
                  insert into Office_RelateUser(RelateID,TableName,TypeID,CID) values(601,'WEB_Resource',51,11)
                  insert into Office_RelateUser(RelateID,TableName,TypeID,CID) values(602,'WEB_Resource',0,0)
                  insert into Office_RelateUser(RelateID,TableName,TypeID,CID) values(603,'WEB_Resource',51,12)
                  insert into Register_MemberRegister(MemberID,Status) values(7,3)
                  insert into Register_MemberRegister(MemberID,Status) values(7,1)
                  insert into Register_MemberRegisterTrainingClass(MemberRegisterID,TrainingClassID) values(1,11)
                  insert into Register_MemberRegisterTrainingClass(MemberRegisterID,TrainingClassID) values(2,12)
                  insert into Register_TrainingClassStudent(MemberRegisterTrainingClassID,MemberID) values(1,7)
                  insert into Register_TrainingClassStudent(MemberRegisterTrainingClassID,MemberID) values(2,7)");
            var resource = new Resource();
            string[] Files(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => (string)r["FileName"]).ToArray();
            // Member 7 gets W2's file, open to everyone through TypeID 0, and W1's file, whose
            // class 11 sits under the status 3 registration. W3's file is left out because its
            // class is reached only through the status 1 registration. Newest first.
            Assert.Equal(new[] { "公共课件.pdf", "一班课件.pdf" }, Files(resource.QueryDownload("", "7")));
            // Member 8 has no registration and gets only the public file.
            Assert.Equal(new[] { "公共课件.pdf" }, Files(resource.QueryDownload("", "8")));
            // Without a member argument no class check applies, and all three releases of the kind
            // come back newest first.
            DataTable all = resource.QueryDownload(" and A.KindID='106030'");
            Assert.Equal(new[] { "W3", "W2", "W1" }, Titles(all));
            // FileHits carries System_File.Hits, which is 2 for W1.
            Assert.Equal(2, System.Convert.ToInt32(all.Rows[2]["FileHits"]));

            // Down takes the System_File ID: it returns that file's row and raises Hits from 2 to
            // 3.
            DataTable file = resource.Down(1);
            Assert.Equal("一班课件.pdf", file.Rows.Cast<DataRow>().Single()["FileName"]);
            Assert.Equal(3, System.Convert.ToInt32(Rows("select Hits from System_File where ID=1").Rows[0][0]));
            // F4 (ID 4) belongs to no resource, so Down returns no row and its Hits stay at 0.
            Assert.Empty(resource.Down(4).Rows);
            Assert.Equal(0, System.Convert.ToInt32(Rows("select Hits from System_File where ID=4").Rows[0][0]));
        }

        [Fact]
        public void Del_deletes_the_resource_with_that_id()
        {
            Sql(@"insert into WEB_Resource(KindID,Title) values('10600103','A'),('10600103','B')
                  insert into Register_Member(MemberName) values('甲')");   // 甲 ID=2（ID=1 为库中的临时帐号）
            // Del returns a string whose '100#' prefix marks success, and removes only resource ID
            // 2 (B).
            Assert.StartsWith("100#", new Resource().Del("2"));
            Assert.Equal(new[] { "A" }, Titles(Rows("select Title from WEB_Resource")));
            // Member ID 2 shares the number but lives in another table, and it survives the
            // delete.
            Assert.Single(Rows("select ID from Register_Member where MemberName='甲'").Rows);
        }
    }

    /// <summary>福利申领与站点地址（System_ParamValue 10403015）</summary>
    public class WelfareTests : DatabaseTest
    {
        [Fact]
        public void deleteWelfare_deletes_that_claim_only()
        {
            // Three default rows get IDs 1 to 3.
            Sql("insert into Register_Welfare default values insert into Register_Welfare default values insert into Register_Welfare default values");
            // Success comes back as a ReturnCode with Code 100.
            Assert.Equal(100, new WelfareManage().deleteWelfare("2").Code);
            // IDs 1 and 3 remain, so the string ID removes exactly one claim.
            Assert.Equal(new[] { 1L, 3L }, Rows("select ID from Register_Welfare order by ID").Rows.Cast<DataRow>().Select(r => (long)r[0]));
        }

        [Fact]
        public void The_site_addresses_and_paths_come_from_the_system_settings()
        {
            var welfare = new WelfareManage();
            // With every 10403015 row removed, each getter returns an empty string and
            // GetFilePhysicalPath returns the relative path unchanged.
            Sql("delete from System_ParamValue where ParamTypeID='10403015'");
            Assert.Equal(new[] { "", "", "", "", "upload/a.pdf" }, new[] { welfare.GetFrontFileSaveUrl(), welfare.GetWebRootUrl(), welfare.GetWebRootDirectoryName(), welfare.GetFrontWebUrl(), welfare.GetFilePhysicalPath("upload/a.pdf") });

            // ParamValueID 3 feeds GetFrontFileSaveUrl, 10 feeds GetWebRootDirectoryName, 11 feeds
            // GetWebRootUrl and GetFilePhysicalPath, and 12 feeds GetFrontWebUrl.
            Sql(@"insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamValue) values('10403015','3','前台地址','http://127.0.0.1:8080')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamValue) values('10403015','10','后台虚拟目录','RegisterAdmin')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamValue) values('10403015','11','后台地址','/srv/register/')
                  insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName,ParamValue) values('10403015','12','协会网站网址','http://127.0.0.1/')");
            Assert.Equal("http://127.0.0.1:8080/ZwxMember/upload/", welfare.GetFrontFileSaveUrl());
            Assert.Equal("/srv/register/", welfare.GetWebRootUrl());
            Assert.Equal("RegisterAdmin", welfare.GetWebRootDirectoryName());
            // The physical path is the ID 11 value followed by the relative path: '/srv/register/'
            // plus 'upload/a.pdf'.
            Assert.Equal("/srv/register/upload/a.pdf", welfare.GetFilePhysicalPath("upload/a.pdf"));
            Assert.Equal("http://127.0.0.1/", welfare.GetFrontWebUrl());
        }
    }
}
