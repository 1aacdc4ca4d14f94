/*
 * Checks the certificate, exam-score, class-permit and attendance classes against a database
 * seeded with raw SQL, asserting on the DataTables and ReturnCode values they produce and on the
 * stored rows. Term builds a training category, one term with three students and their certificate
 * rows, and ClassWithPermits builds a class, a classroom, three members and their permits; each
 * test calls one of them first and then drives one class. Results are read back either from the
 * returned tables or straight from the tables, with Col flattening one column so it compares as an
 * array. Success codes differ by class: 1 for Certificate and ExamScore, 100 for the member and
 * attendance classes, and in every import test the code equals the number of rows marked imported.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using RegisterManager.Training;
using Xunit;
using MemberCertificate = RegisterManagerLib.MemberCertificate;
using MemberClassPermit = RegisterManagerLib.MemberClassPermit;
using MemberExamScore = RegisterManagerLib.MemberExamScore;
using StudentAttendance = RegisterManagerLib.StudentAttendance;

namespace RegisterManagerLib.Tests
{
    /// <summary>证书、考试成绩、考勤与听课证</summary>
    public class CertificateTests : DatabaseTest
    {
        /// <summary>科目 1（证书前缀 WY、6 位）、第 1 期、三名学员（会员 2..4，学号 003/001/002）及其证书 1/2/3</summary>
        private static void Term()
        {
            // Members get IDs 2..4, so term students 1..3 map to members 2..4 with student numbers
            // 003, 001 and 002; sorting by student number therefore yields term students 2, 3, 1.
            // Only certificate 3 carries its own TermDateEnd (2026-03-25); the others rely on the
            // term end (2026-03-20). Prefix WY with length 6 gives numbers such as WY000041.
            Sql(@"insert into Register_TrainingCategory(TrainingName,CertificatePrefix,Certificatelength,AMSignInTime,PMSignInTime) values('物业管理员','WY',6,'1900-01-01 08:30','1900-01-01 13:30')
                  insert into Register_TrainingTerm(TermName,TrainingCategoryID,TermBeginDate,TermEndDate) values('第1期',1,'2026-03-01','2026-03-20')
                  insert into Register_Member(MemberName,CardID) values('张三','310101199001011234'),('李四','310101199202022345'),('王五','310101199303033456')
                  insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(1,2,'003'),(1,3,'001'),(1,4,'002')
                  insert into Register_MemberCertificate(MemberID,TermStudentID) values(2,1),(3,2)
                  insert into Register_MemberCertificate(MemberID,TermStudentID,TermDateEnd) values(4,3,'2026-03-25')");
        }

        /// <summary>培训班 1、教室 1（上午 08:30、下午 13:30 签到）、会员 2..4 的听课证 1..3</summary>
        private static void ClassWithPermits()
        {
            // Inserts the same three members as Term, so no test calls both helpers. The
            // classroom's 08:30 and 13:30 times are what attendance listings report as the normal
            // sign-in time and what imports judge lateness against.
            Sql(@"insert into Register_TrainingClass(TrainingClassName,StudyPlace) values('物业经理班','协会三楼')
                  insert into Register_TrainingClassRoom(TrainingClassID,ClassRoomName,AMSignInTime,PMSignInTime) values(1,'301室','1900-01-01 08:30','1900-01-01 13:30')
                  insert into Register_Member(MemberName,CardID) values('张三','310101199001011234'),('李四','310101199202022345'),('王五','310101199303033456')
                  insert into Register_MemberClassPermit(MemberID,TrainingClassID,TrainingClassRoomID,StudentID) values(2,1,1,'202600001'),(3,1,1,'202600002'),(4,1,1,'202600003')");
        }

        /// <summary>
        /// Turns DBNull into null so a column containing missing values still compares with
        /// Assert.Equal against an array literal, in row order.
        /// </summary>
        private static object[] Col(DataTable dt, string name) { return dt.Rows.Cast<DataRow>().Select(r => r[name] is DBNull ? null : r[name]).ToArray(); }

        /// <summary>
        /// Reads the row straight from the table rather than through the class under test; Rows[0]
        /// throws if the ID does not exist. new Certificate() elsewhere still binds to the type,
        /// not to this method.
        /// </summary>
        private static DataRow Certificate(int id) { return Rows("select * from Register_MemberCertificate where ID=" + id).Rows[0]; }

        // ---------------------------------------------------------------- Certificate

        [Fact]
        public void Certificate_lists_a_terms_certificates_inline_and_by_procedure_page_by_page()
        {
            Term();
            var cert = new Certificate();
            int total;
            // Page size 2, page index 0; total counts all three matching certificates, not just
            // the rows on the page. The filter is a raw SQL fragment appended to the class's own
            // query, so its aliases must match that query.
            DataTable page = cert.GetByQuery(2, 0, " and C.ID=1", "", out total);
            Assert.Equal(3, total);
            // With an empty sort the rows come back in student-number order.
            Assert.Equal(new object[] { "001", "002" }, Col(page, "StudentNo"));
            Assert.Equal("李四", page.Rows[0]["MemberName"]);
            // Student 001 belongs to certificate 2, which has no TermDateEnd, so the term end date
            // is shown.
            Assert.Equal(new DateTime(2026, 3, 20), page.Rows[0]["TermEndDate"]);
            // Student 002 belongs to certificate 3, whose own TermDateEnd of 2026-03-25 takes
            // precedence over the term end.
            Assert.Equal(new DateTime(2026, 3, 25), page.Rows[1]["TermEndDate"]);

            // Page index 1 with size 2 leaves only the third of three rows, student 003; a null
            // sort is accepted like an empty one.
            DataTable proc = cert.GetByQuery_Proc(2, 1, " and C.ID=1", null, out total);
            Assert.Equal(3, total);
            Assert.Equal(new object[] { "003" }, Col(proc, "StudentNo"));
            Assert.Equal("张三", proc.Rows[0]["MemberName"]);
            Assert.Equal(new DateTime(2026, 3, 1), proc.Rows[0]["TermBeginDate"]);
            // A page size of 5 holds everything; excluding member 2 leaves students 001 and 002,
            // and the explicit descending sort reverses them.
            Assert.Equal(new object[] { "002", "001" }, Col(cert.GetByQuery_Proc(5, 0, " and D.MemberName<>'张三'", "B.StudentNo desc", out total), "StudentNo"));
            Assert.Equal(2, total);
        }

        [Fact]
        public void Certificate_numbers_from_the_next_free_number_and_leaves_approved_certificates_alone()
        {
            Term();
            var cert = new Certificate();
            // With no number issued yet, the next free number is 1.
            Assert.Equal("1", cert.GetMaxCerID("1"));

            // 选中的证书按学号顺序编号
            Assert.Equal(1, cert.CreateCertificateNo("3,2", "41", "2026-03-28", "1").Code);
            // Certificates are numbered in student-number order, not in the order of the ID list
            // "3,2": certificate 2 (student 001) gets 41 and certificate 3 (student 002) gets 42,
            // each padded to six digits after the prefix.
            Assert.Equal("WY000041", Certificate(2)["CertificateID"]);
            Assert.Equal("WY000042", Certificate(3)["CertificateID"]);
            Assert.Equal(new DateTime(2026, 3, 28), Certificate(3)["CertificateDate"]);
            // Certificate 1 was not selected, so it keeps no number.
            Assert.Equal(DBNull.Value, Certificate(1)["CertificateID"]);
            // The next free number is one past the highest issued, 42 + 1 = 43.
            Assert.Equal("43", cert.GetMaxCerID("1"));

            // 按期与学号范围编号；已审核可打印的证书（2）锁定不变
            Assert.Equal(1, cert.Audit(1, "2", 1).Code);
            // Term-wide numbering with an empty student range from 43: certificate 2 was just
            // approved for printing and is skipped, so certificate 3 (002) gets 43 and certificate
            // 1 (003) gets 44.
            Assert.Equal(1, cert.CreateCertificateNo(1, "", "", "43", "2026-04-01").Code);
            Assert.Equal("WY000041", Certificate(2)["CertificateID"]);
            Assert.Equal(new DateTime(2026, 3, 28), Certificate(2)["CertificateDate"]);
            Assert.Equal("WY000043", Certificate(3)["CertificateID"]);
            // Looks up by term student 1, whose certificate is certificate 1, the one numbered
            // last.
            DataTable no = cert.GetCerNoByTermStudentId("1");
            Assert.Equal("WY000044", no.Rows[0]["CertificateId"]);
            Assert.Equal(new DateTime(2026, 4, 1), no.Rows[0]["CertificateDate"]);
            // After 44 was issued, the next free number is 45.
            Assert.Equal("45", cert.GetMaxCerID("1"));
        }

        [Fact]
        public void Certificate_dates_come_from_the_term_end_or_the_given_date_for_a_student_number_range()
        {
            Term();
            var cert = new Certificate();
            // Without a date, each listed certificate gets its effective term end: certificate 1
            // the term's 03-20, certificate 3 its own 03-25; certificate 2 is not listed and stays
            // null.
            Assert.Equal(1, cert.UpdateDate("1,3").Code);
            Assert.Equal(new DateTime(2026, 3, 20), Certificate(1)["CertificateDate"]);
            Assert.Equal(new DateTime(2026, 3, 25), Certificate(3)["CertificateDate"]);
            Assert.Equal(DBNull.Value, Certificate(2)["CertificateDate"]);

            // The student-number range 001..002 is inclusive and covers certificates 2 and 3;
            // certificate 1 (student 003) lies outside it and keeps its earlier date.
            Assert.Equal(1, cert.UpdateDate(1, "001", "002", "2026-04-10").Code);
            Assert.Equal(new DateTime(2026, 4, 10), Certificate(2)["CertificateDate"]);
            Assert.Equal(new DateTime(2026, 4, 10), Certificate(3)["CertificateDate"]);
            Assert.Equal(new DateTime(2026, 3, 20), Certificate(1)["CertificateDate"]);
        }

        [Fact]
        public void Certificate_approves_for_printing_publishes_and_unlocks_refusing_with_ErrMsg()
        {
            Term();
            var cert = new Certificate();
            // Only certificates 1 and 2 get a number and a date; certificate 3 keeps neither,
            // which is what makes the next approval fail.
            Sql("update Register_MemberCertificate set CertificateID='WY000001',CertificateDate='2026-03-20' where ID in (1,2)");

            // Certificate 3 lacks a number and date, so the batch is refused with -9010 and a
            // message naming its student number, 002.
            ReturnCode refused = cert.Audit(1, "1,3", 1);
            Assert.Equal(-9010, refused.Code);
            Assert.Equal("学号 002 的证书没有证书号或发证日期，不能审核打印", refused.Summary);
            // Showing on the web requires prior approval; certificate 1 (student 003) was not
            // approved because the whole previous batch was refused.
            ReturnCode notShown = cert.ShowOnWeb(1, "1", 1);
            Assert.Equal(-9011, notShown.Code);
            Assert.Equal("学号 003 的证书尚未审核，不能在网站上显示", notShown.Summary);
            // Both refusals are all-or-nothing: certificate 1, valid on its own, was neither
            // approved nor shown.
            Assert.Empty(Rows("select * from Register_MemberCertificate where IsCanPrint=1 or IsWebShow=1").Rows);

            Assert.Equal(1, cert.Audit(1, "1,2", 1).Code);
            Assert.Equal(1, cert.ShowOnWeb(1, "1,2", 1).Code);
            // Once both certificates have a number and a date, approval and web display succeed in
            // turn.
            Assert.Equal(new object[] { 1L, 2L }, Col(Rows("select ID from Register_MemberCertificate where IsCanPrint=1 and IsWebShow=1 order by ID"), "ID"));

            // Unlocking clears the print approval so the certificate can be renumbered again.
            Assert.Equal(1, cert.UnLock("1", "1").Code);
            Assert.Equal((short)0, Certificate(1)["IsCanPrint"]);
            // With "9" as the second argument the call returns -1 and certificate 2 stays
            // approved.
            Assert.Equal(-1, cert.UnLock("2", "9").Code);
            Assert.Equal((short)1, Certificate(2)["IsCanPrint"]);
        }

        // ---------------------------------------------------------------- ExamScore

        [Fact]
        public void ExamScore_records_a_terms_scores_from_the_score_string_and_lists_them()
        {
            Term();
            // Two exams in category 1 with 16 and 8 study hours; the listing takes StudyHours from
            // the exam row.
            Sql("insert into Register_TrainingExam(ExamCode,ExamName,StudyHours,TrainingCategoryID) values('E1','理论',16,1),('E2','实操',8,1)");
            var exam = new ExamScore();
            // Entries are separated by § and fields by ∝; in the later asserts the first field
            // lines up with the term student and the last with the score text, which may be a
            // number, a word, or blank. The last two arguments are the exam type and the user ID.
            Assert.Equal(1, exam.Save("1∝1∝85§2∝1∝合格§3∝1∝", "正考", 7).Code);
            // Every entry uses exam 1, so only exam 1 reports stored scores.
            Assert.True(exam.ExistsScoreByExamID("1"));
            Assert.False(exam.ExistsScoreByExamID("2"));

            // Saved again by user 8: term student 1 now scores 90, term student 3 scores 76, and
            // term student 2 is blank.
            Assert.Equal(1, exam.Save("1∝1∝90§2∝1∝§3∝1∝76", "正考", 8).Code);
            int total;
            DataTable list = exam.GetByQuery(10, 0, " and B.ID=1", null, out total);
            // Term student 2 had a score after the first save but is blank now and is absent from
            // the listing, leaving two rows.
            Assert.Equal(2, total);
            Assert.Equal(new object[] { "002", "003" }, Col(list, "StudentNo"));
            // ScoreName holds the score as text, while the stored ExamScore below is a decimal.
            Assert.Equal(new object[] { "76", "90" }, Col(list, "ScoreName"));
            Assert.Equal(new object[] { "王五", "张三" }, Col(list, "MemberName"));
            Assert.Equal("理论", list.Rows[0]["ExamName"]);
            Assert.Equal(16, Convert.ToInt32(list.Rows[0]["StudyHours"]));
            DataRow saved = Rows("select * from Register_MemberExamScore where TermStudentID=1").Rows[0];
            // The second save replaced term student 1's score and recorded user 8; MemberID is
            // resolved from the term student (1 maps to member 2).
            Assert.Equal(90m, saved["ExamScore"]);
            Assert.Equal(8L, saved["UserID"]);
            Assert.Equal(2L, saved["MemberID"]);
        }

        // ---------------------------------------------------------------- MemberExamScore

        [Fact]
        public void MemberExamScore_adds_updates_lists_summarises_and_deletes_scores()
        {
            ClassWithPermits();
            var score = new MemberExamScore();
            // The apostrophes in the remarks check that text values are quoted correctly when
            // stored and queried.
            Assert.Equal(100, score.Insert("1", "2", "结业考试", "88", "2026-05-01", "一次'通过", "7").Code);
            // One score row per member ID in the array; members 3 and 4 each get 50.
            Assert.Equal(100, score.InsertMore("1", new long[] { 3, 4 }, "结业考试", "50", "2026-05-01", "补'考", "7").Code);
            // Rewrites score row 2 as member 3 with 65, so the rows hold 88, 65 and 50.
            Assert.Equal(100, score.Update("2", "1", "3", "结业考试", "65", "2026-05-02", "复'核", "7").Code);

            DataTable all = score.Query(" and a.TrainingClassID=1");
            // Without a sort argument, rows come back newest ID first.
            Assert.Equal(new object[] { 3L, 2L, 1L }, Col(all, "ID"));
            Assert.Equal("物业经理班", all.Rows[0]["TrainingClassName"]);
            Assert.Equal(new object[] { 88m, 65m, 50m }, Col(score.Query(" and a.TrainingClassID=1", "a.ExamScore desc"), "ExamScore"));
            Assert.Equal("复'核", score.Query(" and a.ID=2", null).Rows[0]["Remark"]);

            // Three scores with 88 and 65 passing and 50 failing give a pass rate of 2 / 3 =
            // 66.67, rounded to two decimals.
            DataRow sum = score.GetSummary(1L).Rows[0];
            Assert.Equal("结业考试", sum["ExamName"]);
            Assert.Equal(3, Convert.ToInt32(sum["Count"]));
            Assert.Equal(2, Convert.ToInt32(sum["PassCount"]));
            Assert.Equal(1, Convert.ToInt32(sum["NoPassCount"]));
            Assert.Equal(66.67m, sum["PassRate"]);
            Assert.Equal(new object[] { "结业考试" }, Col(score.GetExamName(1), "ExamName"));
            // The name exists for argument "2" but not for "1", though every score row belongs to
            // class 1.
            Assert.True(score.ExamNameExist("结业考试", "2"));
            Assert.False(score.ExamNameExist("结业考试", "1"));
            // A name containing an apostrophe is looked up without a SQL error and simply is not
            // found.
            Assert.False(score.ExamNameExist("张'三的考试", "2"));

            Assert.Equal(100, score.DeleteMore("1,2").Code);
            Assert.Equal(new object[] { 3L }, Col(Rows("select ID from Register_MemberExamScore"), "ID"));
        }

        [Fact]
        public void MemberExamScore_imports_a_batch_by_card_number_and_marks_unknown_cards()
        {
            ClassWithPermits();
            // Member 2 already has a score of 40 in class 1. Batch 5 holds two known cards and one
            // unknown card; batch 6 holds a row that importing batch 5 must leave alone.
            Sql(@"insert into Register_MemberExamScore(MemberID,TrainingClassID,ExamName,ExamScore) values(2,1,'结业考试',40)
                  insert into Register_MemberExamScoreImportData(ImportID,TrainingClassID,CardID,ExamName,ExamScore,ExamDate) values
                    (5,1,'310101199001011234','结业考试',81,'2026-05-01'),(5,1,'310101199202022345','结业考试',59,'2026-05-01'),(5,1,'999','结业考试',70,'2026-05-01'),
                    (6,1,'310101199303033456','结业考试',99,'2026-05-01')");
            WebSession("UserID", "7");
            // Two of batch 5's three rows import; the unknown card fails.
            Assert.Equal(2, new MemberExamScore().Import(5).Code);
            DataTable scores = Rows("select MemberID,ExamScore,UserID from Register_MemberExamScore order by MemberID");
            // Member 2's existing score is replaced by 81 rather than duplicated, and member 4's
            // batch-6 score was not imported.
            Assert.Equal(new object[] { 2L, 3L }, Col(scores, "MemberID"));
            Assert.Equal(new object[] { 81m, 59m }, Col(scores, "ExamScore"));
            // The importing user comes from the web session value set above.
            Assert.Equal(7L, scores.Rows[0]["UserID"]);
            // Status 1 means imported, 2 failed, and 0 is the batch-6 row that was not processed.
            Assert.Equal(new object[] { 1, 1, 2, 0 }, Col(Rows("select ImportStatus from Register_MemberExamScoreImportData order by ID"), "ImportStatus"));
            Assert.Equal("身份证号找不到会员", Rows("select ErrMsg from Register_MemberExamScoreImportData where ID=3").Rows[0][0]);
        }

        // ---------------------------------------------------------------- MemberCertificate

        [Fact]
        public void MemberCertificate_adds_updates_lists_and_deletes_members_certificates()
        {
            ClassWithPermits();
            // Parameter type 10604501 maps certificate type 1 and 2 to display names; the listing
            // reads CertificateTypeName from it.
            Sql("insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName) values('10604501','1','岗位证书'),('10604501','2','培训证书')");
            var mc = new MemberCertificate();
            // A member certificate added by hand, with type 1, issuing authority, validity dates
            // and remark.
            Assert.Equal(100, mc.Insert("2", "物业管理员证", "WY0001", "1", "物业管理行业协会", "2026-01-01", "2029-12-31", "张'三").Code);
            // Adds one certificate per member, 3 and 4, with an empty certificate number.
            Assert.Equal(100, mc.InsertMore(new long[] { 3, 4 }, "物业经理证", "", "2", "物业管理行业协会", "2026-02-01", "2030-01-31", "批'量").Code);
            // Rewrites certificate 2 to member 3 with number WY0002; as a result, CertificateID
            // and the other fields come from this call.
            Assert.Equal(100, mc.Update("2", "3", "物业经理证", "WY0002", "2", "物业管理行业协会", "2026-02-01", "2030-01-31", "已'发").Code);

            DataTable all = mc.Query(" and a.CertifyingAuthority='物业管理行业协会'");
            Assert.Equal(new object[] { 3L, 2L, 1L }, Col(all, "ID"));
            Assert.Equal(new object[] { "培训证书", "培训证书", "岗位证书" }, Col(all, "CertificateTypeName"));
            Assert.Equal(new object[] { "王五", "李四", "张三" }, Col(all, "MemberName"));
            Assert.Equal(new object[] { "批'量", "已'发", "张'三" }, Col(all, "Remark"));
            // Certificates added this way have no term student, unlike the ones Term inserts.
            Assert.Equal(3, mc.Query(" and a.TermStudentID is null").Rows.Count);
            DataTable two = mc.Query(" and a.ID=2", "a.ID");
            Assert.Equal("WY0002", two.Rows[0]["CertificateID"]);
            Assert.Equal(new DateTime(2030, 1, 31), two.Rows[0]["EffectEndDate"]);

            Assert.Equal(100, mc.DeleteMore("1,3").Code);
            Assert.Equal(new object[] { 2L }, Col(Rows("select ID from Register_MemberCertificate"), "ID"));
        }

        // ---------------------------------------------------------------- MemberClassPermit

        [Fact]
        public void MemberClassPermit_issues_numbered_permits_lists_and_updates_them()
        {
            Sql(@"insert into Register_TrainingClass(TrainingClassName) values('物业经理班')
                  insert into Register_TrainingClassRoom(TrainingClassID,ClassRoomName,ClassRoomPlace) values(1,'301室','协会三楼'),(1,'302室','协会三楼')
                  insert into Register_Member(MemberName,CardID,WorkCompany) values('张三','310101199001011234','甲物业'),('李四','310101199202022345','乙物业')");
            var permit = new MemberClassPermit();
            // Issues permits to members 2 and 3 in class 1, room 1. Each permit number is the
            // current year followed by a five-digit serial from code rule 10602501, so the first
            // two are year+00001 and year+00002.
            Assert.Equal(100, permit.InsertMore("2,3", "1", 1, "第'一批").Code);
            // The year is taken at run time so the expected numbers match whenever the test runs.
            string year = DateTime.Now.ToString("yyyy");
            DataTable all = permit.Query(" and a.TrainingClassID=1");
            Assert.Equal(new object[] { year + "00002", year + "00001" }, Col(all, "StudentID"));
            Assert.Equal(new object[] { "李四", "张三" }, Col(all, "MemberName"));
            Assert.Equal("301室", all.Rows[0]["ClassRoomName"]);
            // Each issued permit gets a generated QR image name ending in .jpg.
            Assert.EndsWith(".jpg", (string)all.Rows[0]["QRCodeImageName"]);
            // The rule's serial has advanced by one per permit issued.
            Assert.Equal(2, Rows("select CurrentSerial from System_CodeRule where RuleID='10602501'").Rows[0][0]);

            // The QR image name is cleared so that the update below must regenerate it.
            Sql("update Register_MemberClassPermit set QRCodeImageName=null where ID=2");
            // Moves permit 2 to member 3 in room 2; the listing then shows room 302 and member 3's
            // work company as EntName.
            Assert.Equal(100, permit.Update("2", "3", "1", 2, "换'教室").Code);
            DataRow changed = permit.Query(" and a.ID=2", "a.ID").Rows[0];
            Assert.Equal("302室", changed["ClassRoomName"]);
            Assert.Equal("换'教室", changed["Remark"]);
            Assert.Equal("乙物业", changed["EntName"]);
            Assert.EndsWith(".jpg", (string)changed["QRCodeImageName"]);
        }

        [Fact]
        public void MemberClassPermit_is_not_deleted_while_the_student_has_attendance()
        {
            ClassWithPermits();
            Sql("insert into Register_StudentAttendance(MemberClassPermitID,StudyDatePart,SignInStatus) values(1,1,1)");
            var permit = new MemberClassPermit();
            // Permit 1 has attendance, so the whole batch is refused with -10 and permit 2 is not
            // deleted either.
            ReturnCode refused = permit.DeleteMore("1,2");
            Assert.Equal(-10, refused.Code);
            Assert.Equal("学员已经存在考勤信息，不能删除", refused.Summary);
            Assert.Equal(3, Rows("select * from Register_MemberClassPermit").Rows.Count);
            // An empty list is accepted and deletes nothing.
            Assert.Equal(100, permit.DeleteMore("").Code);   // 未选学员

            Assert.Equal(100, permit.DeleteMore("2,3").Code);
            Assert.Equal(new object[] { 1L }, Col(Rows("select ID from Register_MemberClassPermit"), "ID"));
        }

        // ---------------------------------------------------------------- StudentAttendance（听课证考勤）

        [Fact]
        public void StudentAttendance_records_lists_counts_and_deletes_attendance()
        {
            ClassWithPermits();
            var att = new StudentAttendance();
            long first, second, third;
            // Column values are passed in a Hashtable, and the new row's ID is returned through
            // the out parameter.
            Assert.Equal(100, att.Insert(new Hashtable { { "MemberClassPermitID", "1" }, { "StudyDate", "2026-05-01" }, { "StudyDatePart", "1" }, { "SignInTime", "2026-05-01 08:40" }, { "SignInStatus", "2" } }, out first).Code);
            Assert.Equal(100, att.Insert(new Hashtable { { "MemberClassPermitID", "2" }, { "StudyDate", "2026-05-01" }, { "StudyDatePart", "2" }, { "SignInStatus", "1" }, { "Remark", "" } }, out second).Code);
            att.Insert(new Hashtable { { "MemberClassPermitID", "3" }, { "StudyDate", "2026-05-02" }, { "StudyDatePart", "1" }, { "SignInStatus", "1" } }, out third);
            // IDs are assigned consecutively, which the ordering asserts below rely on.
            Assert.True(first > 0 && second == first + 1);
            // Only the columns in the Hashtable change; the row is chosen by the ID argument.
            Assert.Equal(100, att.Update(new Hashtable { { "SignInStatus", "3" }, { "Remark", "病假" } }, second).Code);

            int total;
            DataTable page = att.GetByQuery(2, 0, " and a.StudyDate='2026-05-01'", "", out total);
            Assert.Equal(2, total);
            // Page size 2 on 2026-05-01 holds both records of that day, newest ID first.
            Assert.Equal(new object[] { second, first }, Col(page, "ID"));
            // Status 3 is shown as absent and 2 as late; record 2 was just updated to status 3.
            Assert.Equal(new object[] { "缺勤", "迟到" }, Col(page, "SignInStatusName"));
            Assert.Equal(new object[] { "下午", "上午" }, Col(page, "StudyDatePartName"));
            // Record 2 is an afternoon record, so its normal sign-in time is the classroom's
            // 13:30.
            Assert.Equal(new DateTime(1900, 1, 1, 13, 30, 0), page.Rows[0]["NormalSignInTime"]);
            Assert.Equal("202600002", page.Rows[0]["StudentID"]);
            Assert.Equal("李四", page.Rows[0]["MemberName"]);
            Assert.Equal("物业经理班", page.Rows[0]["TrainingClassName"]);
            Assert.Equal("301室", page.Rows[0]["ClassRoomName"]);
            // Page size 1, index 1, ascending by ID: of the two records on permit 1's class, the
            // second page holds the second ID.
            Assert.Equal(new object[] { second }, Col(att.GetByQuery(1, 1, " and c.ID=1", "a.ID asc"), "ID"));
            Assert.Equal(3, att.GetByQueryCount(" and e.MemberName<>''"));
            Assert.Equal("病假", att.Get(second).Rows[0]["Remark"]);

            // Delete accepts a list whose IDs may be quoted.
            Assert.Equal(100, att.Delete(first + ",'" + second + "'").Code);
            // A single long ID is accepted as well.
            Assert.Equal(100, att.Delete(third).Code);
            Assert.Equal(0, att.GetByQueryCount(""));
        }

        [Fact]
        public void StudentAttendance_imports_a_batch_by_permit_number_and_judges_lateness()
        {
            ClassWithPermits();
            // Permit 1 already has an absent record for this date and half-day. The batch covers
            // each of the three permits plus a permit number that does not exist.
            Sql(@"insert into Register_StudentAttendance(MemberClassPermitID,StudyDate,StudyDatePart,SignInStatus) values(1,'2026-05-01',1,3)
                  insert into Register_StudentAttendanceImportData(ImportID,StudentID,StudyDate,StudyDatePart,SignInTime) values
                    (3,'202600001','2026-05-01',1,'2026-05-01 08:20'),(3,'202600002','2026-05-01',1,'2026-05-01 08:45'),
                    (3,'202600003','2026-05-01',1,null),(3,'209900009','2026-05-01',1,'2026-05-01 08:00')");
            WebSession("UserID", "12");
            // Three rows import; the unknown permit number fails.
            Assert.Equal(3, new StudentAttendance().Import(3).Code);
            DataTable rows = Rows("select MemberClassPermitID,SignInStatus,CreateUserID from Register_StudentAttendance order by MemberClassPermitID");
            // Permit 1 still has one record, so the import replaced the existing record instead of
            // adding another.
            Assert.Equal(new object[] { 1L, 2L, 3L }, Col(rows, "MemberClassPermitID"));
            // Judged against the classroom's 08:30: 08:20 is on time (1), 08:45 is late (2), and
            // no sign-in time counts as absent (3).
            Assert.Equal(new object[] { 1, 2, 3 }, Col(rows, "SignInStatus"));
            Assert.Equal(12L, rows.Rows[0]["CreateUserID"]);
            // Only the unknown permit number, the last row, is marked failed with status 2.
            Assert.Equal(new object[] { 1, 1, 1, 2 }, Col(Rows("select ImportStatus from Register_StudentAttendanceImportData order by ID"), "ImportStatus"));
        }

        // ---------------------------------------------------------------- StudentAttendance2（期学员签到）

        [Fact]
        public void StudentAttendance2_records_changes_sign_in_status_reads_and_deletes()
        {
            Term();
            var att = new StudentAttendance2();
            long a, b, c;
            // Same Hashtable pattern as StudentAttendance, but records are keyed by term student
            // rather than by permit.
            Assert.Equal(100, att.Insert(new Hashtable { { "TermStudentID", "1" }, { "StudyDate", "2026-03-02" }, { "StudyDatePart", "1" }, { "SignInTime", "2026-03-02 08:50" }, { "SignInStatus", "2" } }, out a).Code);
            att.Insert(new Hashtable { { "TermStudentID", "2" }, { "StudyDate", "2026-03-02" }, { "StudyDatePart", "1" }, { "SignInStatus", "1" }, { "Remark", "" } }, out b);
            att.Insert(new Hashtable { { "TermStudentID", "3" }, { "StudyDate", "2026-03-02" }, { "StudyDatePart", "1" }, { "SignInStatus", "1" } }, out c);
            Assert.Equal(a + 1, b);

            // A partial update: the sign-in time and remark change while the status stays as
            // inserted.
            Assert.Equal(100, att.Update(new Hashtable { { "SignInTime", "2026-03-02 08:10" }, { "Remark", "补签" } }, b).Code);
            DataRow row = att.Get(b).Rows[0];
            Assert.Equal(new DateTime(2026, 3, 2, 8, 10, 0), row["SignInTime"]);
            Assert.Equal("补签", row["Remark"]);

            // The non-numeric entry "x" is ignored; records a and c become status 3 and record b
            // keeps its status 1.
            Assert.Equal(100, att.UpdateSignInStatus(a + "," + c + ",x", 3).Code);
            Assert.Equal(new object[] { 3, 1, 3 }, Col(Rows("select SignInStatus from Register_StudentAttendance2 order by ID"), "SignInStatus"));

            Assert.Equal(100, att.Delete(a + "," + b).Code);
            Assert.Equal(100, att.Delete(c).Code);
            Assert.Empty(Rows("select * from Register_StudentAttendance2").Rows);
        }

        [Fact]
        public void StudentAttendance2_pages_with_queue_status_and_counts_per_student()
        {
            Term();
            // Term student 1 (003) has one late and one normal record, term student 2 (001) is on
            // time, and term student 3 (002) is absent with no sign-in time.
            Sql(@"insert into Register_StudentAttendance2(TermStudentID,StudyDate,StudyDatePart,SignInTime,SignInStatus) values
                    (1,'2026-03-02',1,'2026-03-02 08:50',2),(2,'2026-03-02',1,'2026-03-02 08:10',1),(3,'2026-03-02',1,null,3),
                    (1,'2026-03-03',2,'2026-03-03 13:00',1)");
            var att = new StudentAttendance2();
            int total;
            // Sorted by student number, then date, page one holds 001 and 002; total counts all
            // four records.
            DataTable page = att.GetByQuery(2, 0, " and b.TermID=1", "b.StudentNO, a.StudyDate", out total);
            Assert.Equal(4, total);
            Assert.Equal(new object[] { "001", "002" }, Col(page, "StudentNO"));
            Assert.Equal(new object[] { "正常", "缺勤" }, Col(page, "SignInStatusName"));
            Assert.Equal("李四", page.Rows[0]["MemberName"]);
            Assert.Equal("第1期", page.Rows[0]["TermName"]);
            // The normal sign-in time here comes from the training category's morning time, not
            // from a classroom.
            Assert.Equal(new DateTime(1900, 1, 1, 8, 30, 0), page.Rows[0]["NormalSignInTime"]);

            // On 2026-03-02 the queue number ranks records that have a sign-in time by that time:
            // 08:10 gets 1 and 08:50 gets 2. The record without a time gets no number and is shown
            // as not signed in.
            DataTable queue = att.GetByQuery2(10, 0, " and a.StudyDate='2026-03-02'", "a.ID", out total);
            Assert.Equal(3, total);
            Assert.Equal(new long?[] { 2, 1, null }, Col(queue, "QueueNo").Select(x => x == null ? (long?)null : Convert.ToInt64(x)));
            Assert.Equal(new object[] { "已签到", "已签到", "未签到" }, Col(queue, "QueueStatusName"));

            // One row per student, ordered by student number, so the third row is 003 (term
            // student 1), with two records: one normal and one late.
            DataTable stat = att.StudentAttendanceStat(" and b.TermID=1");
            Assert.Equal(new object[] { "001", "002", "003" }, Col(stat, "StudentNO"));
            DataRow zhang = stat.Rows[2];
            Assert.Equal("张三", zhang["MemberName"]);
            Assert.Equal(2, Convert.ToInt32(zhang["AttendanceCount"]));
            Assert.Equal(1, Convert.ToInt32(zhang["NormalCount"]));
            Assert.Equal(1, Convert.ToInt32(zhang["LateCount"]));
            Assert.Equal(1, Convert.ToInt32(stat.Rows[1]["AbsentCount"]));
        }

        [Fact]
        public void StudentAttendance2_imports_a_batch_by_term_and_student_number()
        {
            Term();
            // Term student 2 already has an absent afternoon record on this date; importing batch
            // 8 replaces it.
            Sql(@"insert into Register_StudentAttendance2(TermStudentID,StudyDate,StudyDatePart,SignInStatus) values(2,'2026-03-02',2,3)
                  insert into Register_StudentAttendance2ImportData(ImportID,TermID,StudentNO,StudyDate,StudyDatePart,SignInTime,SignInStatus) values
                    (8,1,'001','2026-03-02',2,'2026-03-02 13:20',null),(8,1,'002','2026-03-02',2,'2026-03-02 13:40',null),
                    (8,1,'003','2026-03-02',2,'2026-03-02 13:45',1),(8,2,'001','2026-03-02',2,'2026-03-02 13:00',null)");
            WebSession("UserID", "12");
            // The three term-1 rows import; the term-2 row fails because term 2 has no student
            // 001.
            Assert.Equal(3, new StudentAttendance2().Import(8).Code);
            DataTable rows = Rows("select TermStudentID,SignInStatus,CreateUserID from Register_StudentAttendance2 order by TermStudentID");
            Assert.Equal(new object[] { 1L, 2L, 3L }, Col(rows, "TermStudentID"));
            // Student 001 at 13:20 is on time and replaces the absent record; student 002 at 13:40
            // is late against 13:30; student 003 is given status 1 explicitly, which is kept even
            // though 13:45 is past 13:30.
            Assert.Equal(new object[] { 1, 1, 2 }, Col(rows, "SignInStatus"));
            Assert.Equal(12L, rows.Rows[0]["CreateUserID"]);
            Assert.Equal("该期没有这个学号", Rows("select ErrMsg from Register_StudentAttendance2ImportData where ImportStatus=2").Rows[0][0]);
        }
    }
}
