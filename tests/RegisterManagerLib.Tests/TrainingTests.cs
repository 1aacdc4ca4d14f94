/*
 * Checks the Term, Category, Course, TermReport and TermStudent classes against a test database.
 * Seed and SeedStudents build a shared start: one category, two terms, three members, and
 * optionally three students in term 1. Each test then calls the library and reads tables back with
 * Rows to check side effects. Most operations return a ReturnCode whose Code is a new ID, an
 * affected count, 100, or a negative value whose Summary carries the user-facing message. Paging
 * methods take a page size, a zero-based page index, a SQL filter fragment and an order clause,
 * and report the full match count through out total.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using RegisterManager.Training;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>培训：期数、班级（类别）、课程、期数报表、期数学员</summary>
    public class TrainingTests : DatabaseTest
    {
        /// <summary>类别1 C01；期数1（2026-01，培训班1）、期数2（2026-02）；会员2 张三、3 李四、4 王五（无手机；会员1 为库中自带的临时帐号）</summary>
        private static void Seed()
        {
            // Terms get IDs 1 and 2, and only term 1 holds training class 1, which the
            // linked-class refusal depends on. 张三 has JobTitle 0 together with an OtherJobTitle,
            // which the job title name checks rely on.
            Sql(@"insert into Register_TrainingCategory(TrainingCode,TrainingName,IsShow) values('C01','物业管理员',1)
                  insert into Register_TrainingTerm(TermNo,TermName,TrainingCategoryID,TrainingClassID,IsShow) values('2026-01','第1期',1,1,1),('2026-02','第2期',1,NULL,1)
                  insert into Register_Member(MemberName,Mobile,Sex,WorkCompany,JobTitle,OtherJobTitle) values('张三','13800000001','男','甲物业',0,'项目经理'),('李四','13800000002','女','乙物业',1,NULL),('王五',NULL,'男','丙物业',0,NULL)");
        }

        /// <summary>期数1 的学员：张三 0001、李四 0002、王五 0003（期数学员 ID 1..3）</summary>
        private static void SeedStudents()
        {
            Seed();
            Sql("insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(1,2,'0001'),(1,3,'0002'),(1,4,'0003')");
        }

        private static string[] Col(DataTable dt, string column)
        {
            // Convert.ToString turns DBNull into an empty string and booleans into 'True'/'False',
            // which the IsShow check depends on.
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();
        }

        [Fact]
        public void Term_saves_with_reports_reads_back_pages_and_updates()
        {
            Seed();
            Sql("insert into Exam_TestPaper(TestPaperName) values('物业管理员试卷')");
            var term = new Term();
            // ID 0 makes a new term. The third and fourth arguments are category ID '1' and
            // training class ID '0'. The report list '7,021-|8' splits on '|', and each entry is a
            // ReportID, optionally followed by ',' and a phone prefix.
            ReturnCode rc = term.TermSave(0, "2026-03", "1", "0", "1", "第3期", "三期", 5, "2026年", "2026", "2026-03-01", "2026-03-10", "2026-03-20", "7,021-|8", 9);
            // On insert Code is the new term ID, so anything above the two seeded terms means
            // success.
            Assert.True(rc.Code > 2, rc.Summary);
            string id = rc.Code.ToString();

            DataRow row = term.GetTermByID(id).Tables[0].Rows[0];
            Assert.Equal("第3期", row["TermName"]);
            Assert.Equal("C01", row["TrainingCode"]);
            Assert.Equal("物业管理员试卷", row["TestPaperName"]);
            Assert.Equal(new DateTime(2026, 3, 10), row["TermEndDate"]);
            Assert.Equal(2026, Convert.ToInt32(row["TermYear"]));
            // Entry '8' has no prefix, so its PhoneFront reads back empty.
            Assert.Equal(new[] { "7|021-", "8|" }, Rows("select ReportID, PhoneFront from Register_TrainingTermReport where TermID = " + id + " order by ReportID")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]).ToArray());

            // Terms of category 1 come back with the highest number first.
            Assert.Equal(new[] { "2026-03", "2026-02", "2026-01" }, Col(term.GetTermByCateID("1").Tables[0], "TermNo"));
            int total;
            // Page size 2 and page index 1: the three matches split 2 + 1, so the second page
            // holds only 2026-01.
            DataTable page = term.GetByQuery(2, 1, " and B.TrainingCode = 'C01'", "", out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { "2026-01" }, Col(page, "TermNo"));

            // Saving with an existing ID updates in place and returns that ID. An empty close date
            // is stored as NULL, and report list '8' replaces both earlier rows instead of adding
            // to them.
            rc = term.TermSave(long.Parse(id), "2026-03", "1", "0", "1", "第三期", "三期", 5, "2026年", "2026", "2026-03-02", "2026-03-10", "", "8", 9);
            Assert.Equal(long.Parse(id), rc.Code);
            row = term.GetTermByID(id).Tables[0].Rows[0];
            Assert.Equal("第三期", row["TermName"]);
            Assert.Equal(DBNull.Value, row["TermCloseDate"]);
            Assert.Equal(new[] { "8" }, Col(Rows("select ReportID from Register_TrainingTermReport where TermID = " + id), "ReportID"));
        }

        [Fact]
        public void Term_show_course_remark_and_update_change_the_term()
        {
            Seed();
            var term = new Term();
            // Hides term 2; the third argument ends up as its UpdateUserID.
            Assert.Equal(100, term.TermShow("2", "0", "9").Code);
            // ID 1213 contains both 12 and 13 as text, so it shows whether the ID list is matched
            // whole or by substring.
            Sql("insert into Register_TrainingTerm(ID,TermNo,IsShow) values(1213,'2026-13',1)");
            // '12,13' is split into IDs 12 and 13, neither of which exists; term 1213 keeps IsShow
            // 1 and the call still reports 100.
            Assert.Equal(100, term.TermShow("12,13", "0", "9").Code);
            Assert.Equal(new[] { "True", "False", "True" }, Col(Rows("select IsShow from Register_TrainingTerm order by ID"), "IsShow"));
            // GetTermByCateID lists only shown terms, so hidden term 2 is left out.
            Assert.Equal(new[] { "2026-01" }, Col(term.GetTermByCateID("1").Tables[0], "TermNo"));
            Assert.Equal(100, term.TermSaveCourseRemark("上午理论，下午实操", "1").Code);
            // Each Hashtable key is written as a column of term 1, and an empty string value is
            // stored as NULL.
            Assert.Equal(100, term.Update(new Hashtable { { "TermName", "第一期" }, { "TermShortName", "" } }, 1).Code);
            DataRow row = term.GetTermByID("1").Tables[0].Rows[0];
            Assert.Equal("上午理论，下午实操", row["CourseRemark"]);
            Assert.Equal("第一期", row["TermName"]);
            Assert.Equal(DBNull.Value, row["TermShortName"]);
            Assert.Equal(9L, Rows("select UpdateUserID from Register_TrainingTerm where ID = 2").Rows[0][0]);
        }

        [Fact]
        public void Term_save_refuses_an_existing_number_and_a_class_linked_to_another_term()
        {
            Seed();
            var term = new Term();
            // A new term reusing number 2026-02 is refused with -2.
            ReturnCode rc = term.TermSave(0, "2026-02", "1", "0", "0", "重复", "", 0, "", "2026", "", "", "", "", 9);
            Assert.Equal(-2, rc.Code);
            Assert.Equal("保存失败，期数编号已存在！", rc.Summary);
            // Updating term 2 to training class 1, already held by term 1, is refused with -3.
            rc = term.TermSave(2, "2026-02", "1", "1", "0", "第2期", "", 0, "", "2026", "", "", "", "", 9);
            Assert.Equal(-3, rc.Code);
            Assert.Equal("保存失败，你选择的培训班已关联其它期数！", rc.Summary);
            // Neither refusal writes a row.
            Assert.Equal(2, Rows("select * from Register_TrainingTerm").Rows.Count);
        }

        [Fact]
        public void Term_delete_removes_its_scores_certificates_reports_and_students()
        {
            SeedStudents();
            // Term 2 gets a fourth student (ID 4) with its own score, certificate and report, so
            // the delete can be shown to stay inside term 1.
            Sql(@"insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(2,2,'0001')
                  insert into Register_MemberExamScore(TermStudentID,ExamScore) values(1,80),(4,90)
                  insert into Register_MemberCertificate(TermStudentID,CertificateID) values(2,'Z001'),(4,'Z002')
                  insert into Register_TrainingTermReport(TermID,ReportID) values(1,7),(2,7)");
            // Deleting term 1 also removes students 1 to 3, student 1's score, student 2's
            // certificate and term 1's report row; everything tied to student 4 or term 2 remains.
            Assert.Equal(100, new Term().TermDelete("1").Code);
            Assert.Equal(new[] { "2" }, Col(Rows("select ID from Register_TrainingTerm"), "ID"));
            Assert.Equal(new[] { "4" }, Col(Rows("select ID from Register_TrainingTermStudent"), "ID"));
            Assert.Equal(new[] { "4" }, Col(Rows("select TermStudentID from Register_MemberExamScore"), "TermStudentID"));
            Assert.Equal(new[] { "Z002" }, Col(Rows("select CertificateID from Register_MemberCertificate"), "CertificateID"));
            Assert.Equal(new[] { "2" }, Col(Rows("select TermID from Register_TrainingTermReport"), "TermID"));
        }

        [Fact]
        public void Category_saves_with_subjects_and_sign_times_lists_shows_and_deletes()
        {
            var category = new Category();
            var times = new SignTime { taMSignInTime = "2026-01-01 08:30", taMSignOffTime = "2026-01-01 11:30", tpMSignInTime = "2026-01-01 13:30", tpMSignOffTime = "2026-01-01 16:30" };
            // Teachers '3,4'. In the subject list '|' separates subjects and ',' separates code,
            // name and study hours. Code is the new category ID, 1 here and 2 on the next save,
            // not 100.
            ReturnCode rc = category.CategorySave(0, "C01", "物业管理员", "物业管理员岗位培训", "协会", "岗位证书", "", "WY", 6, "F1", 9, "3,4", "K1,法规,8|K2,实务,16", times);
            Assert.Equal(1, rc.Code);
            rc = category.CategorySave(0, "C02", "电工", "电工培训", "协会", "", "", "DG", 5, "", 9, "", "", new SignTime());
            Assert.Equal(2, rc.Code);

            DataRow row = category.GetCategoryByID("1").Rows[0];
            Assert.Equal("物业管理员岗位培训", row["TrainingFullName"]);
            Assert.Equal("3,4", row["TeacherIDs"]);
            Assert.Equal(6, Convert.ToInt32(row["Certificatelength"]));
            // PMSignInTime comes from tpMSignInTime; no night time is given, so NightSignInTime
            // reads back NULL.
            Assert.Equal(new DateTime(2026, 1, 1, 13, 30, 0), row["PMSignInTime"]);
            Assert.Equal(DBNull.Value, row["NightSignInTime"]);
            Assert.Equal(new[] { "K1|法规|8", "K2|实务|16" }, category.GetExamsByCateID("1").Rows.Cast<DataRow>()
                .OrderBy(r => r["ExamCode"]).Select(r => r["ExamCode"] + "|" + r["ExamName"] + "|" + r["StudyHours"]).ToArray());

            // 修改：K1 改名，K2 去掉，K3 新增；K1 的 ID 不变（成绩仍指向它）
            long k1 = (long)Rows("select ID from Register_TrainingExam where ExamCode = 'K1'").Rows[0][0];
            // The saved subject list replaces the old one: K2 is removed, K3 is added and K1 is
            // renamed.
            rc = category.CategorySave(1, "C01", "物业管理员", "物业管理员岗位培训", "协会", "岗位证书", "", "WY", 6, "F1", 9, "3", "K1,法律法规,8|K3,案例,4", times);
            Assert.Equal(1, rc.Code);
            Assert.Equal(new[] { "K1|法律法规", "K3|案例" }, category.GetExamsByCateID("1").Rows.Cast<DataRow>()
                .OrderBy(r => r["ExamCode"]).Select(r => r["ExamCode"] + "|" + r["ExamName"]).ToArray());
            Assert.Equal(k1, (long)Rows("select ID from Register_TrainingExam where ExamCode = 'K1'").Rows[0][0]);

            int total;
            // Page size 1, index 0, with two shown categories returns C02, so the default order
            // puts the later category first.
            DataTable page = category.GetByQuery(1, 0, " and A.IsShow = 1", "", out total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "C02" }, Col(page, "TrainingCode"));
            // Hiding category 2 removes it from GetAllCategory and GetAllCategoryDetail, which
            // list only shown categories.
            Assert.Equal(100, category.CategoryShow("2", "0", "9").Code);
            Assert.Equal(new[] { "C01" }, Col(category.GetAllCategory(), "TrainingCode"));
            Assert.Equal(new[] { "物业管理员岗位培训" }, Col(category.GetAllCategoryDetail(), "TrainingFullName"));
            Assert.Equal(100, category.CategoryDelete("2").Code);
            Assert.Empty(category.GetCategoryByID("2").Rows);
        }

        [Fact]
        public void Category_save_refuses_an_existing_class_number_and_names_a_subject_number_in_use()
        {
            var category = new Category();
            Assert.Equal(1, category.CategorySave(0, "C01", "物业管理员", "", "", "", "", "", 0, "", 9, "", "K1,法规,8", new SignTime()).Code);
            // Reusing code C01 is refused with -2.
            ReturnCode rc = category.CategorySave(0, "C01", "另一个", "", "", "", "", "", 0, "", 9, "", "", new SignTime());
            Assert.Equal(-2, rc.Code);
            Assert.Equal("保存失败，班级编号已存在！", rc.Summary);
            // A subject code already owned by another category is refused with -3, naming that
            // code, even though D1 before it is new.
            rc = category.CategorySave(0, "C02", "电工", "", "", "", "", "", 0, "", 9, "", "D1,安全,2|K1,法规,8", new SignTime());
            Assert.Equal(-3, rc.Code);
            Assert.Equal("保存失败，科目编号K1已存在！", rc.Summary);
            // A code repeated inside one subject list is refused with the same message.
            rc = category.CategorySave(0, "C02", "电工", "", "", "", "", "", 0, "", 9, "", "D1,安全,2|D1,安全,2", new SignTime());
            Assert.Equal("保存失败，科目编号D1已存在！", rc.Summary);
            // None of the refused saves leaves a category or subject row behind.
            Assert.Single(Rows("select * from Register_TrainingCategory").Rows);
            Assert.Single(Rows("select * from Register_TrainingExam").Rows);
        }

        [Fact]
        public void Course_saves_new_and_changed_courses_pages_them_and_deletes_a_list()
        {
            Sql("insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName) values('10604534','1','岗位培训'),('10604534','2','继续教育')");
            var course = new RegisterManagerLib.Training.Course();
            // Without an ID key, or with an empty ID, Save inserts; CourseName is trimmed, so '
            // 物业法规 ' is stored as '物业法规'.
            Assert.Equal(100, course.Save(new Hashtable { { "CourseName", " 物业法规 " }, { "TrainType", "1" } }).Code);
            Assert.Equal(100, course.Save(new Hashtable { { "ID", "" }, { "CourseName", "消防安全" }, { "TrainType", "2" } }).Code);
            Assert.Equal(100, course.Save(new Hashtable { { "CourseName", "电梯管理" }, { "TrainType", "1" } }).Code);
            // ID 2 updates that course. TrainType is absent from the table and stays 2, as the
            // TrainType = 2 page below shows.
            Assert.Equal(100, course.Save(new Hashtable { { "ID", "2" }, { "CourseName", "消防与安全" } }).Code);

            Assert.Equal("物业法规", course.GetCourseByID("1").Rows[0]["CourseName"]);
            int total;
            DataTable page = course.GetByQuery(2, 0, " and A.TrainType = 2", "", out total);
            Assert.Equal(1, total);
            Assert.Equal("消防与安全", page.Rows[0]["CourseName"]);
            // ParamValueName is the 10604534 name of the course's TrainType.
            Assert.Equal("继续教育", page.Rows[0]["ParamValueName"]);
            // Ordered by ID descending with page size 2, page index 1 holds the third course, ID
            // 1.
            page = course.GetByQuery(2, 1, "", "A.ID desc", out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { "物业法规" }, Col(page, "CourseName"));

            // Del takes a comma-separated ID list.
            Assert.Equal(100, course.Del("1,3").Code);
            Assert.Equal(new[] { "2" }, Col(Rows("select ID from Register_Course"), "ID"));
        }

        [Fact]
        public void TermReport_lists_the_reports_of_a_term_and_the_default_reports_of_a_category()
        {
            // Report IDs are captured with SCOPE_IDENTITY so the links do not depend on identity
            // values. Term 1 links the sign-in sheet, with prefix '021', and the score sheet;
            // category 1 defaults to the sign-in sheet and the address book.
            Sql(@"declare @sign bigint, @score bigint, @book bigint
                  insert into System_ReportDefinition(ReportName,FineReportURL,TrainingReportKind) values('签到表','sign.cpt',2) set @sign = SCOPE_IDENTITY()
                  insert into System_ReportDefinition(ReportName,FineReportURL,TrainingReportKind) values('成绩单','score.cpt',1) set @score = SCOPE_IDENTITY()
                  insert into System_ReportDefinition(ReportName,FineReportURL,TrainingReportKind) values('通讯录','book.cpt',3) set @book = SCOPE_IDENTITY()
                  insert into Register_TrainingTermReport(TermID,ReportID,PhoneFront) values(1,@sign,'021'),(1,@score,NULL),(2,@book,NULL)
                  insert into Register_TrainingCategoryReport(CategoryID,ReportID) values(1,@sign),(1,@book),(2,@score)");
            int total;
            DataTable reports = new TermReport().GetByQuery(10, 0, " and A.TermID = 1", "", out total);
            Assert.Equal(2, total);
            // The score sheet is listed before the sign-in sheet, so reports[1] carries the '021'
            // prefix.
            Assert.Equal(new[] { "成绩单", "签到表" }, Col(reports, "ReportName"));
            Assert.Equal("021", reports.Rows[1]["PhoneFront"]);
            // The names are sorted here, since the default-report order is not fixed.
            Assert.Equal(new[] { "签到表", "通讯录" }, Col(new TermReport().GetCateDefaultReport("1"), "ReportName").OrderBy(x => x).ToArray());
        }

        [Fact]
        public void TermStudent_loads_registered_class_students_numbering_them_and_skipping_loaded_ones()
        {
            Seed();
            // Registrations 1 (status 2) and 2 (status 1) both point at class 1. Class students 1
            // and 2 (members 2 and 3) sit under registration-class 1, and class student 3 (member
            // 4) under registration-class 2.
            Sql(@"insert into Register_MemberRegister(RegisterID,Status,MemberID) values('R001',2,2),('R002',1,3)
                  insert into Register_MemberRegisterTrainingClass(MemberRegisterID,TrainingClassID) values(1,1),(2,1)
                  insert into Register_TrainingClassStudent(MemberRegisterTrainingClassID,MemberID) values(1,2),(1,3),(2,4)");
            var students = new TermStudent();
            int total;
            // Only class students 1 and 2 are candidates under the B.ID = 1 filter.
            DataTable candidates = students.GetClassStudent(10, 0, " and B.ID = 1", "D.ID", out total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "1", "2" }, Col(candidates, "TrainingClassStudentID"));
            // 张三 has JobTitle 0, so JobTitleName falls back to his OtherJobTitle.
            Assert.Equal("项目经理", candidates.Rows[0]["JobTitleName"]);

            // Loads two candidates into term 1, returns the count 2 and numbers them 0001 and 0002
            // in order.
            Assert.Equal(2, students.LoadTermStudent("1,2", 1, 9).Code);
            // Class student 2 is already loaded, so it is skipped and the count is 0.
            Assert.Equal(0, students.LoadTermStudent("2", 1, 9).Code);
            // Loaded students no longer appear as candidates.
            Assert.Empty(students.GetClassStudent(10, 0, " and B.ID = 1", "D.ID", out total).Rows);
            DataTable loaded = students.GetStusNoByTermId("1");
            Assert.Equal(new[] { "0001|张三", "0002|李四" }, loaded.Rows.Cast<DataRow>().Select(r => r["StudentNO"] + "|" + r["MemberName"]).ToArray());
            // Each term student records the class student it came from.
            Assert.Equal("2", Rows("select TrainingClassStudentID from Register_TrainingTermStudent where MemberID = 3").Rows[0][0].ToString());
            // Returns 0003 while the highest loaded number is 0002, so it gives the next number to
            // hand out.
            Assert.Equal("0003", students.GetMaxStudentNoByTermId("1"));

            // Term 99 does not exist, so the load is refused with -1.
            ReturnCode rc = students.LoadTermStudent("3", 99, 9);
            Assert.Equal(-1, rc.Code);
            Assert.Equal("导入失败！", rc.Summary);
        }

        [Fact]
        public void TermStudent_pages_reads_one_and_lists_printable_numbers()
        {
            SeedStudents();
            // 李四's JobTitle 1 is named 工程师 by 10400501, and only student 2's certificate has
            // IsCanPrint 1.
            Sql(@"insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName) values('10400501','1','工程师')
                  insert into Register_MemberCertificate(TermStudentID,CertificateID,IsCanPrint) values(2,'WY0002',1),(3,'WY0003',0)
                  insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(2,2,'0001')");
            var students = new TermStudent();
            int total;
            // Term 1 has three students; the first page of two holds 0001 and 0002, with student
            // 2's certificate number joined on.
            DataTable page = students.GetByQuery(2, 0, " and A.TermID = 1", "", out total);
            Assert.Equal(3, total);
            Assert.Equal(new[] { "0001", "0002" }, Col(page, "StudentNO"));
            Assert.Equal(new[] { "项目经理", "工程师" }, Col(page, "JobTitleName"));
            Assert.Equal("WY0002", page.Rows[1]["CertificateID"]);
            // The procedure variant filters on term number through alias D. Page index 1 of size
            // 2, ordered by StudentNO, leaves 王五 (0003), with the term and category names joined
            // on.
            page = students.GetByQuery_Proc(2, 1, " and D.TermNo = '2026-01'", "A.StudentNO", out total);
            Assert.Equal(3, total);
            Assert.Equal("王五|第1期|物业管理员", page.Rows[0]["MemberName"] + "|" + page.Rows[0]["TermName"] + "|" + page.Rows[0]["TrainingName"]);

            var para = new ParameterList();
            para.addParameter("@TermID", SqlDbType.BigInt, 8, 1);
            // Runs caller SQL with the given parameter list; the three students of term 1 match.
            Assert.Equal(3, students.GetStudentByQuery("select * from Register_TrainingTermStudent where TermID = @TermID", para).Rows.Count);
            Sql("update Register_TrainingTerm set TermBeginDate='2026-03-01',TermEndDate='2026-03-20' where ID=1");
            // Get builds TermName as the category name plus the term name in brackets, and
            // TermDate as the begin and end dates in yyyy-MM-dd joined by 至.
            DataRow one = students.Get(2).Rows[0];
            Assert.Equal("物业管理员(第1期)|2026-03-01至2026-03-20", one["TermName"] + "|" + one["TermDate"]);
            Assert.Equal("李四", one["MemberName"]);
            // Only students whose certificate has IsCanPrint 1 are listed.
            Assert.Equal(new[] { "0002" }, Col(students.GetStusNoByTermId_CanPrint("1"), "StudentNO"));
        }

        [Fact]
        public void TermStudent_copies_students_of_another_term_and_says_when_all_are_there()
        {
            SeedStudents();
            // Member 3 (李四) is already in term 2 as 0001.
            Sql("insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(2,3,'0001')");
            var students = new TermStudent();
            // Copying term students 1 to 3 into term 2 skips member 3 and returns 2; the copies
            // are numbered after the existing 0001.
            Assert.Equal(2, students.StudentCopy(2, "1,2,3", 9).Code);
            Assert.Equal(new[] { "0001|3", "0002|2", "0003|4" }, Rows("select StudentNO, MemberID from Register_TrainingTermStudent where TermID = 2 order by StudentNO")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]).ToArray());
            // Copying leaves term 1 untouched.
            Assert.Equal(3, Rows("select * from Register_TrainingTermStudent where TermID = 1").Rows.Count);
            // When every selected student is already in the target term, -9011 explains why
            // nothing was copied.
            ReturnCode rc = students.StudentCopy(2, "1", 9);
            Assert.Equal(-9011, rc.Code);
            Assert.Equal("所选学员都已在本期中！", rc.Summary);
        }

        [Fact]
        public void TermStudent_moves_one_student_or_a_number_range_to_another_term()
        {
            SeedStudents();
            // Term 2 already holds 0001 for member 5, and term student 2 has a score.
            Sql("insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(2,5,'0001')");
            Sql("insert into Register_MemberExamScore(TermStudentID,ExamScore) values(2,75)");
            var students = new TermStudent();
            // First argument '2' with last argument '1' moves term student 2 (李四) alone into term
            // 2, and the count is 1.
            Assert.Equal(1, students.MoveStudent("2", "2", "1", "", "", "", "9", "1").Code);
            // Last argument '2' moves a number range, '1' to '3' of term 1; start number 0002 is
            // already taken in term 2, so -2.
            Assert.Equal(-2, students.MoveStudent("0", "2", "1", "1", "3", "0002", "9", "2").Code);
            // Start number 0005 is free: the remaining two, 张三 (0001) and 王五 (0003), become 0005
            // and 0006, and the count is 2.
            Assert.Equal(2, students.MoveStudent("0", "2", "1", "1", "3", "0005", "9", "2").Code);
            Assert.Equal(new[] { "0001|5", "0002|3", "0005|2", "0006|4" }, Rows("select StudentNO, MemberID from Register_TrainingTermStudent where TermID = 2 order by StudentNO")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]).ToArray());
            Assert.Empty(Rows("select * from Register_TrainingTermStudent where TermID = 1").Rows);
            // The score still points at term student 2, so a move keeps the term student row's ID.
            Assert.Equal(2L, Rows("select TermStudentID from Register_MemberExamScore").Rows[0][0]);
            // An empty start number is refused with -1.
            Assert.Equal(-1, students.MoveStudent("0", "2", "1", "1", "3", "", "9", "2").Code);
        }

        [Fact]
        public void TermStudent_alterations_are_saved_listed_and_moved_into_a_new_term()
        {
            SeedStudents();
            var students = new TermStudent();
            // Queues term students 1 and 3 for change and returns the count 2.
            Assert.Equal(2, students.StudentAlter_Save("1,3", 9).Code);
            // A student already queued is refused with -9011, and the message names them.
            ReturnCode rc = students.StudentAlter_Save("3", 9);
            Assert.Equal(-9011, rc.Code);
            Assert.Equal("学员王五已在变更名单中！", rc.Summary);
            // An empty list gives a prompt instead of a count.
            Assert.Equal("请选择要变更的学员！", students.StudentAlter_Save("", 9).Summary);

            int total;
            // Pending changes have Status 0; 张三 and 王五 come back ordered by StudentNO.
            DataTable pending = students.StudentAlter_GetByQruey(10, 0, " and A.Status = 0 and D.TermNo = '2026-01'", "A.StudentNO", out total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "张三", "王五" }, Col(pending, "MemberName"));

            // Moves both pending changes into term 2, which has no students yet, numbering them
            // 0001 and 0002 and returning 2.
            Assert.Equal(2, students.StudentAlter_MoveIn(2, pending.Rows[0]["ID"] + "," + pending.Rows[1]["ID"], 9).Code);
            Assert.Equal(new[] { "0001|2", "0002|4" }, Rows("select StudentNO, MemberID from Register_TrainingTermStudent where TermID = 2 order by StudentNO")
                .Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]).ToArray());
            // Moved changes have Status 1 and record the target term number as InTermNo.
            DataTable done = students.StudentAlter_GetByQruey(10, 0, " and A.Status = 1", "", out total);
            Assert.Equal(2, total);
            Assert.Equal("2026-02", done.Rows[0]["InTermNo"]);
            // Term 99 does not exist, so -1.
            Assert.Equal(-1, students.StudentAlter_MoveIn(99, "1", 9).Code);
        }

        [Fact]
        public void TermStudent_delete_removes_the_student_with_scores_certificates_and_evaluations()
        {
            SeedStudents();
            Sql(@"insert into Register_MemberExamScore(TermStudentID,ExamScore) values(1,80),(2,70)
                  insert into Register_MemberCertificate(TermStudentID,CertificateID) values(1,'Z001')
                  insert into Register_TrainingEval(TermStudentID,IsEval) values(1,1)");
            // Returns 1 and removes student 1 with its score, certificate and evaluation; student
            // 2's score stays.
            Assert.Equal(1, new TermStudent().TermStudentDelete("1").Code);
            Assert.Equal(new[] { "2", "3" }, Col(Rows("select ID from Register_TrainingTermStudent order by ID"), "ID"));
            Assert.Equal(new[] { "2" }, Col(Rows("select TermStudentID from Register_MemberExamScore"), "TermStudentID"));
            Assert.Empty(Rows("select * from Register_MemberCertificate").Rows);
            Assert.Empty(Rows("select * from Register_TrainingEval").Rows);
        }

        [Fact]
        public void TermStudent_sends_messages_to_students_and_extra_phones_and_lists_the_log()
        {
            SeedStudents();
            Sql("insert into System_Users(UserID,UserName) values(9,'管理员')");
            var students = new TermStudent();
            // Extra numbers are split on the full-width comma. 王五 has no mobile and 13800000002
            // appears twice, so three distinct destinations are written and Code is 3.
            ReturnCode rc = students.SendMsg("1,2,3", "13800000002，13900000009", "明天上午8点开课", 9);
            Assert.Equal(3, rc.Code);
            Assert.Equal(new[] { "13800000001", "13800000002", "13900000009" }, Col(Rows("select Destination from CRM_MessageSend order by Destination"), "Destination"));

            int total;
            // The term 1 log has two rows, one per student with a mobile, ordered by phone.
            DataTable log = students.GetMsg(10, 0, " and A.TermID = 1", "A.Phone", out total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "张三", "李四" }, Col(log, "MemberName"));
            // Each log row carries the sender's name from System_Users, the term name and the
            // message.
            Assert.Equal("管理员|第1期|明天上午8点开课", log.Rows[0]["UserName"] + "|" + log.Rows[0]["TermName"] + "|" + log.Rows[0]["Msg"]);

            // 王五 has no mobile and no extra number is given, so -9011.
            rc = students.SendMsg("3", "", "通知", 9);
            Assert.Equal(-9011, rc.Code);
            Assert.Equal("没有可发送的手机号码！", rc.Summary);
            // Whitespace-only content is refused.
            Assert.Equal("短信内容不能为空！", students.SendMsg("1", "", " ", 9).Summary);
            // Neither refusal adds a message row.
            Assert.Equal(3, Rows("select * from CRM_MessageSend").Rows.Count);
        }

        [Fact]
        public void TermStudent_test_paper_is_listed_and_login_gives_a_temporary_password()
        {
            SeedStudents();
            // Term 1 stays open until 2099 and term 2 closed in 2025. 张三 (member 2) is term
            // student 1 in term 1 and term student 4 in term 2.
            Sql(@"insert into Exam_TestPaper(TestPaperName) values('管理员试卷')
                  update Register_TrainingTerm set TestPaperID = 1, TermBeginDate = '2026-01-01', TermCloseDate = '2099-12-31' where ID = 1
                  update Register_TrainingTerm set TestPaperID = 1, TermBeginDate = '2025-01-01', TermCloseDate = '2025-02-01' where ID = 2
                  insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(2,2,'0007')");
            var students = new TermStudent();
            DataTable papers = students.GetTestPaper(2);
            // Lists member 2's term students, with IsOpen 1 for the open term and 0 for the closed
            // one.
            Assert.Equal(new[] { "1|1", "4|0" }, papers.Rows.Cast<DataRow>().Select(r => r["TermStudentID"] + "|" + r["IsOpen"]).ToArray());
            Assert.Equal("管理员试卷", papers.Rows[0]["TestPaperName"]);

            ReturnCode rc;
            // Takes member ID then term student ID. On success Code is the new login row ID, and
            // that row holds the 8-character password returned.
            DataTable login = students.LoginTestPaper(2, 1, out rc);
            Assert.True(rc.Code > 0, rc.Summary);
            Assert.Equal(8, login.Rows[0]["PassWord"].ToString().Length);
            Assert.Equal("0001", login.Rows[0]["StudentNO"]);
            Assert.Equal(login.Rows[0]["PassWord"], Rows("select PassWord from Register_TrainingTestPaperLogin where ID = " + rc.Code).Rows[0][0]);

            // Term student 4's term has closed: -9012.
            students.LoginTestPaper(2, 4, out rc);
            Assert.Equal(-9012, rc.Code);
            Assert.Equal("考试已截止！", rc.Summary);
            // Term student 2 belongs to member 3, not member 2.
            students.LoginTestPaper(2, 2, out rc);
            Assert.Equal("没有找到你的培训期数！", rc.Summary);
            Sql("update Register_TrainingTerm set TestPaperID = NULL where ID = 1");
            // Member 3 with term student 2 now finds the term, but its TestPaperID is NULL.
            students.LoginTestPaper(3, 2, out rc);
            Assert.Equal("该期没有安排考试！", rc.Summary);
        }

        [Fact]
        public void TermStudent_exam_and_evaluation_sums_filter_by_examined_and_evaluated()
        {
            SeedStudents();
            // Student 1 has two scores and one evaluation; student 2 has one score and an IsEval 0
            // row; student 3 has no score and one evaluation.
            Sql(@"insert into Register_MemberExamScore(TermStudentID,ExamScore) values(1,80),(1,90),(2,60)
                  insert into Register_TrainingEval(TermStudentID,IsEval) values(1,1),(3,1),(2,0)");
            var students = new TermStudent();
            DataTable all = students.ExamEvalSum(1, "", "");
            // EvalCount counts only IsEval 1 rows, so student 2 shows 0; IsExam is 1 for students
            // with at least one score.
            Assert.Equal(new[] { "0001|2|1|1", "0002|1|0|1", "0003|0|1|0" }, all.Rows.Cast<DataRow>()
                .Select(r => r["StudentNO"] + "|" + r["ExamCount"] + "|" + r["EvalCount"] + "|" + r["IsExam"]).ToArray());
            // The second argument filters on examined and the third on evaluated, with empty
            // meaning no filter; '1','1' keeps only 张三.
            Assert.Equal(new[] { "张三" }, Col(students.ExamEvalSum(1, "1", "1"), "MemberName"));
            // '0' for exam keeps the student with no scores.
            Assert.Equal(new[] { "王五" }, Col(students.ExamEvalSum(1, "0", ""), "MemberName"));
            // '0' for evaluation keeps 李四, whose only evaluation row has IsEval 0.
            Assert.Equal(new[] { "李四" }, Col(students.ExamEvalSum(1, "", "0"), "MemberName"));
        }
    }
}
