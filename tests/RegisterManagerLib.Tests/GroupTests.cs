/*
 * Runs the training classes of RegisterManagerLib against a real database through the DatabaseTest
 * base. Each test seeds rows with Sql, calls the class under test, then checks the returned
 * objects or reads tables back with Rows. Terms, Evals, Survey and Permits build the shared
 * fixtures. The literal IDs in the assertions assume each test starts from empty tables whose
 * identities begin at 1. Insert, Update and Delete calls mostly expect 100; TrainingGroup's Save,
 * Delete and student calls expect 1; SendMsg expects the number of messages queued; rejected input
 * expects a negative code with the message in Summary.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib.Training;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>培训分组、课程表、讲师、教学评估、授课评价、培训通知、学习评价</summary>
    public class GroupTests : DatabaseTest
    {
        /// <summary>科目 1，期数 1、2；会员 2 张三(男) 3 李四(男) 4 王芳(女) 5 赵六（会员 1 为内置的临时帐号）；期数学员 1-3 在第 1 期，4 在第 2 期</summary>
        private static void Terms()
        {
            // All statements go in one batch, so the IDs the summary gives follow from insert
            // order: category 1, terms 1 and 2, members 2 to 5 and term students 1 to 4.
            Sql(@"insert into Register_TrainingCategory(TrainingCode,TrainingName) values('WY','物业管理')
insert into Register_TrainingTerm(TrainingCategoryID,TermNo,TermName) values(1,'2026-01','物业管理第1期')
insert into Register_TrainingTerm(TrainingCategoryID,TermNo,TermName) values(1,'2026-02','物业管理第2期')
insert into Register_Member(MemberName,Sex,Mobile) values('张三','男','13800000001')
insert into Register_Member(MemberName,Sex,Mobile) values('李四','男','13800000002')
insert into Register_Member(MemberName,Sex,Mobile) values('王芳','女','13800000003')
insert into Register_Member(MemberName,Sex,Mobile) values('赵六','男','')
insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(1,2,'001')
insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(1,3,'002')
insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(1,4,'003')
insert into Register_TrainingTermStudent(TermID,MemberID,StudentNO) values(2,5,'001')");
        }

        /// <summary>
        /// Reads one column of every row as text in row order; DBNull turns into "", which the
        /// MsgCount check relies on.
        /// </summary>
        private static string[] Column(DataTable dt, string name) { return dt.Rows.Cast<DataRow>().Select(r => r[name].ToString()).ToArray(); }

        /// <summary>
        /// Reads the first cell of the first row, so the query must return at least one row with a
        /// non-null value.
        /// </summary>
        private static int Count(string sql) { return Convert.ToInt32(Rows(sql).Rows[0][0]); }

        /// <summary>类中私有 GetByQueryCount 所调用的计数存储过程</summary>
        private static int ProcCount(string proc, string condition)
        {
            // Calls the count procedure directly, with the same @Condition parameter shape the
            // class passes it, so the count path is tested apart from the paging path.
            var ds = new DataSet();
            var p = new ParameterList();
            // The condition is a raw SQL fragment; every caller here starts it with " and " and
            // uses the table aliases of the matching list query.
            p.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSource.RunProc(proc, p, ds);
            return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// Save takes a term ID and a list of groups: entries are split by § and each entry is
        /// "id∝name", where id 0 or empty creates a group and a known id renames it.
        /// </summary>
        [Fact]
        public void TrainingGroup_Save_keeps_the_terms_groups_as_the_string_lists_them_and_pages_them()
        {
            Terms();
            var groups = new TrainingGroup();
            // Both entries have id 0, so two groups are created in string order and get IDs 1 and
            // 2.
            Assert.Equal(1, groups.Save(1, "0∝第一组§0∝第二组", 7).Code);
            Assert.Equal(new[] { "第一组", "第二组" }, Column(Rows("select GroupName from Register_TrainingGroup where TermID=1 order by ID"), "GroupName"));

            Assert.Equal(1, groups.Save(1, "1∝一组§∝第三组", 7).Code);   // 第二组 不在串中：删除
            // Traced: entry "1∝一组" renames group 1, entry "∝第三组" is new and takes ID 3, and group
            // 2 is gone, so ID and name pairs read 1:一组 and 3:第三组.
            Assert.Equal(new[] { "1:一组", "3:第三组" }, Column(Rows("select cast(ID as varchar(9))+':'+GroupName n from Register_TrainingGroup order by ID"), "n"));

            int total;
            // The arguments are page size, zero-based page index, where fragment, order and total;
            // total counts every match, not just the page.
            var list = groups.GetListByQuery(10, 0, " and a.TermID=1", "a.ID desc", out total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "第三组", "一组" }, list.Select(g => g.GroupName).ToArray());
            // The entity also carries the joined term name and category code, not only the group
            // columns.
            Assert.Equal("物业管理第1期", list[0].TermName);
            Assert.Equal("WY", list[0].TrainingCode);
            // Alias b is the term table. With no order given, rows come back in ID order, so page
            // index 1 of size 1 skips ID 1 and returns ID 3, 第三组, while total stays 2.
            DataTable page = groups.GetByQuery(1, 1, " and b.TermNo='2026-01'", "", out total);
            Assert.Equal(2, total);
            Assert.Equal("第三组", page.Rows[0]["GroupName"]);

            // Alias c is the training category; both groups of term 1 are in category WY.
            Assert.Equal(2, ProcCount("Register_TrainingGroup_GetByQueryCount", " and c.TrainingCode='WY'"));
        }

        /// <summary>
        /// Covers the single-row API: entity and Hashtable inserts and updates, GetEntity, and
        /// Delete by one ID or by a comma list.
        /// </summary>
        [Fact]
        public void TrainingGroup_inserts_updates_gets_and_deletes_one_group_or_a_list()
        {
            Terms();
            var groups = new TrainingGroup();
            long id1, id2, id3;
            // Constructor order, matched by the check below, is ID, TermID, GroupName,
            // StudentCount, MaleCount, FemaleCount; ID 0 lets the database assign one.
            Assert.Equal(100, groups.Insert(new TrainingGroupEntity(0, 1, "甲组", 5, 3, 2), out id1).Code);
            // A Hashtable insert only needs the columns it names, with every value as a string.
            Assert.Equal(100, groups.Insert(new Hashtable { { "TermID", "1" }, { "GroupName", "乙组" } }, out id2).Code);
            groups.Insert(new TrainingGroupEntity(0, 2, "丙组", 0, 0, 0), out id3);
            Assert.Equal(new long[] { 1, 2, 3 }, new[] { id1, id2, id3 });

            Assert.Equal(100, groups.Update(new TrainingGroupEntity(id1, 1, "甲组A", 6, 4, 2)).Code);
            // An empty string is passed for a numeric column, and the update is still expected to
            // return 100.
            Assert.Equal(100, groups.Update(new Hashtable { { "GroupName", "乙组B" }, { "StudentCount", "" } }, id2).Code);
            TrainingGroupEntity g = groups.GetEntity(id1);
            // TermID reads back as long and the three counts as int, so the expected array uses 1L
            // against plain ints.
            Assert.Equal(new object[] { "甲组A", 1L, 6, 4, 2 }, new object[] { g.GroupName, g.TermID, g.StudentCount, g.MaleCount, g.FemaleCount });
            Assert.Equal("乙组B", groups.GetEntity(id2).GroupName);

            // Links a student to group 2 so the next deletes show that removing a group also
            // removes its member rows.
            Sql("insert into Register_TrainingGroupStudent(GroupID,TermStudentID) values(2,1)");
            // Group Delete reports 1, unlike the 100 from Insert and Update.
            Assert.Equal(1, groups.Delete(id1).Code);
            Assert.Equal(1, groups.Delete(id2 + "," + id3).Code);
            Assert.Equal(0, Count("select count(*) from Register_TrainingGroup"));
            Assert.Equal(0, Count("select count(*) from Register_TrainingGroupStudent"));
        }

        /// <summary>
        /// Group membership: StudentAdd, moving between groups, the count columns, leaders, the
        /// print list and StudentDelete all act on the two groups of term 1.
        /// </summary>
        [Fact]
        public void TrainingGroup_students_are_added_moved_listed_led_printed_and_removed()
        {
            Terms();
            var groups = new TrainingGroup();
            Assert.Equal(1, groups.Save(1, "0∝第一组§0∝第二组", 7).Code);
            // The second argument is a comma list of term student IDs for the given group.
            Assert.Equal(1, groups.StudentAdd(1, "1,2,3,4").Code);          // 4 是第 2 期学员，不加入
            Assert.Equal(1, groups.StudentAdd(2, "3").Code);                // 王芳移到第二组
            // Counts are rebuilt from membership: group 1 keeps 张三 and 李四, giving 2 students, 2
            // male, 0 female; group 2 has 王芳 only, giving 1:0:1. So the move also updated group
            // 1's totals.
            Assert.Equal(new[] { "1:2:2:0", "2:1:0:1" }, Column(Rows("select cast(ID as varchar(9))+':'+cast(StudentCount as varchar(9))+':'+cast(MaleCount as varchar(9))+':'+cast(FemaleCount as varchar(9)) n from Register_TrainingGroup order by ID"), "n"));

            int total;
            // Alias a is the group membership table; the rows are joined to member and group
            // names.
            DataTable members = groups.GetByQueryStudent(10, 0, " and a.GroupID=1", "", out total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "张三", "李四" }, Column(members, "MemberName"));
            Assert.Equal("第一组", members.Rows[0]["GroupName"]);

            // The two calls mark 张三's and then 李四's membership row as group leader; the second
            // call clears the first, as the next check shows.
            ReturnCode rc = groups.StudentLeader(1, 1);
            Assert.Equal(1, rc.Code);
            Assert.Equal("", rc.Summary);      // rc.Code<=9010 也读 @ErrMsg：成功时为空，结果无误
            Assert.Equal(1, groups.StudentLeader(2, 1).Code);   // 一组只有一个组长
            // Term leader is a separate flag from group leader; after the calls, 张三 holds only the
            // term flag and 李四 only the group flag, as the 0:1 and 1:0 rows show.
            Assert.Equal(1, groups.StudentTermLeader(1, 1).Code);
            Assert.Equal(new[] { "0:1", "1:0", "0:0" }, Column(Rows("select cast(GroupLeader as varchar(3))+':'+cast(TermLeader as varchar(3)) n from Register_TrainingGroupStudent order by ID"), "n"));
            // An unknown student gives -9010 with its text in Summary; both leader methods use the
            // same message.
            rc = groups.StudentLeader(99, 1);
            Assert.Equal(new object[] { -9010, "该学员不在小组中" }, new object[] { rc.Code, rc.Summary });
            rc = groups.StudentTermLeader(99, 1);
            Assert.Equal(new object[] { -9010, "该学员不在小组中" }, new object[] { rc.Code, rc.Summary });

            // GetPrint takes the term ID and lists every group of that term; within 第一组 the group
            // leader comes first and has 组长 in GroupLeaderName, others have an empty value.
            DataTable print = groups.GetPrint(1);
            Assert.Equal(new[] { "第一组:李四:组长", "第一组:张三:", "第二组:王芳:" },
                print.Rows.Cast<DataRow>().Select(r => r["GroupName"] + ":" + r["MemberName"] + ":" + r["GroupLeaderName"]).ToArray());

            // Removing both members of group 1 also resets its StudentCount to 0; 王芳's row in
            // group 2 stays.
            Assert.Equal(1, groups.StudentDelete(1, "1,2").Code);
            Assert.Equal(0, Count("select StudentCount from Register_TrainingGroup where ID=1"));
            Assert.Equal(1, Count("select count(*) from Register_TrainingGroupStudent"));
        }

        /// <summary>
        /// SendMsg adds rows to CRM_MessageSend: to the listed numbers when a phone list is given,
        /// otherwise to the mobiles of the group's members.
        /// </summary>
        [Fact]
        public void TrainingGroup_SendMsg_queues_a_message_per_phone_or_per_group_member()
        {
            Terms();
            var groups = new TrainingGroup();
            groups.Save(1, "0∝第一组", 7);
            groups.StudentAdd(1, "1,3");
            // The list is split on commas with the space after the comma ignored; Code is the
            // number of messages queued, 2, and Summary is empty.
            ReturnCode rc = groups.SendMsg(1, 1, "明天8点开课", "13900000001, 13900000002", 7);
            Assert.Equal(new object[] { 2, "" }, new object[] { rc.Code, rc.Summary });
            // With no phone list, group 1's members 张三 and 王芳 are texted at their member mobiles,
            // again 2 messages.
            Assert.Equal(2, groups.SendMsg(1, 1, "请带身份证", "", 7).Code);
            Assert.Equal(new[] { "13800000001:请带身份证", "13800000003:请带身份证", "13900000001:明天8点开课", "13900000002:明天8点开课" },
                Column(Rows("select Destination+':'+MessageContent n from CRM_MessageSend order by Destination"), "n"));

            // Content of a single space counts as empty, so trimming happens before the check.
            rc = groups.SendMsg(1, 1, " ", "", 7);
            Assert.Equal(new object[] { -9010, "短信内容不能为空" }, new object[] { rc.Code, rc.Summary });
            rc = groups.SendMsg(1, 2, "通知", "", 7);   // 没有学员的组
            Assert.Equal(new object[] { -9011, "没有可以接收短信的手机号码" }, new object[] { rc.Code, rc.Summary });
            // Only the two successful calls queued rows, 2 + 2 = 4, so the rejected calls add
            // none.
            Assert.Equal(4, Count("select count(*) from CRM_MessageSend"));
        }

        /// <summary>
        /// The timetable API: inserts, updates, the display fields computed on read, paging, Copy
        /// to another term and Delete.
        /// </summary>
        [Fact]
        public void TrainingCourse_timetable_is_kept_listed_copied_and_deleted()
        {
            Terms();
            Sql("insert into Register_TrainingTeacher(TeacherName,ShortWorkDept,MobilePhone) values('张老师','同济','13700000001')");
            var courses = new TrainingCourse();
            long id1, id2, id3;
            // Constructor order is ID, TermID, TeacherID, teacher name, CourseName, CourseDate,
            // TimeName; 2026-03-02 is a Monday.
            var monday = new TrainingCourseEntity(0, 1, 1, "张老师", "物业法规", new DateTime(2026, 3, 2), "上午") { CourseID = 5, OrderID = 1, TrainingCourseUnit = "4" };
            Assert.Equal(100, courses.Insert(monday, out id1).Code);
            courses.Insert(new TrainingCourseEntity(0, 1, 1, "张老师", "设备管理", new DateTime(2026, 3, 1), "下午") { OrderID = 2 }, out id2);
            // The third course has no teacher, given as an empty TeacherID, so its joined teacher
            // name reads back as "".
            Assert.Equal(100, courses.Insert(new Hashtable { { "TermID", "1" }, { "CourseName", "消防安全" }, { "CourseDate", "2026-03-03" }, { "OrderID", "3" }, { "TeacherID", "" } }, out id3).Code);

            monday.ID = id1; monday.CourseName = "物业管理法规"; monday.CourseID = 6;
            Assert.Equal(100, courses.Update(monday).Code);
            Assert.Equal(100, courses.Update(new Hashtable { { "TimeName", "晚上" } }, id3).Code);
            TrainingCourseEntity e = courses.GetEntity(id1);
            // On read, TeacherName is built as the teacher's name plus the short department in
            // brackets, and DayOfWeek is computed from CourseDate as a Chinese day character.
            Assert.Equal(new object[] { "物业管理法规", 6L, "张老师(同济)", "一", 1, "4" }, new object[] { e.CourseName, e.CourseID, e.TeacherName, e.DayOfWeek, e.OrderID, e.TrainingCourseUnit });
            // The static helper maps an English day name to its character; Sunday gives 日.
            Assert.Equal("日", TrainingCourse.GetDayOfWeek("Sunday"));

            int total;
            var list = courses.GetListByQuery(10, 0, " and c.TermNo='2026-01'", "", out total);
            Assert.Equal(3, total);
            // The default order follows CourseDate: 03-01, 03-02, 03-03. This is neither ID order
            // (物业 1, 设备 2, 消防 3) nor OrderID order.
            Assert.Equal(new[] { "设备管理", "物业管理法规", "消防安全" }, list.Select(c => c.CourseName).ToArray());
            Assert.Equal(new[] { "物业管理第1期", "晚上", "" }, new[] { list[0].TermName, list[2].TimeName, list[2].TeacherName });
            Assert.Equal("日", list[0].DayOfWeek);
            // Page size 2 with page index 1 leaves only the third of three rows.
            Assert.Single(courses.GetByQuery(2, 1, " and a.TermID=1", "a.OrderID", out total).Rows);
            // Alias b is the teacher table; only the two courses with teacher 1 match 同济.
            Assert.Equal(2, ProcCount("Register_TrainingCourse_GetByQueryCount", " and b.ShortWorkDept='同济'"));

            // Copy takes source and target term IDs as strings; the copies keep source ID order
            // and leave CourseDate null.
            Assert.Equal(100, courses.Copy("1", "2").Code);
            Assert.Equal(new[] { "物业管理法规", "设备管理", "消防安全" }, Column(Rows("select CourseName from Register_TrainingCourse where TermID=2 and CourseDate is null order by ID"), "CourseName"));

            Assert.Equal(100, courses.Delete(id1 + "," + id2).Code);
            Assert.Equal(100, courses.Delete(id3).Code);
            Assert.Equal(0, Count("select count(*) from Register_TrainingCourse where TermID=1"));
        }

        /// <summary>
        /// Course SendMsg texts each teacher of the chosen courses once, and counts the message on
        /// each course it covered.
        /// </summary>
        [Fact]
        public void TrainingCourse_SendMsg_texts_each_teacher_of_the_chosen_slots_once()
        {
            // No term rows are seeded; courses 1 and 2 share teacher 1, and course 3's teacher 李老师
            // has no mobile.
            Sql(@"insert into Register_TrainingTeacher(TeacherName,MobilePhone) values('张老师','13700000001')
insert into Register_TrainingTeacher(TeacherName,MobilePhone) values('李老师',null)
insert into Register_TrainingCourse(TermID,TeacherID,CourseName) values(1,1,'物业法规')
insert into Register_TrainingCourse(TermID,TeacherID,CourseName) values(1,1,'设备管理')
insert into Register_TrainingCourse(TermID,TeacherID,CourseName) values(1,2,'消防安全')");
            var courses = new TrainingCourse();
            // Teacher 1 appears twice but gets a single message, so Code is 1; 李老师 is skipped
            // because there is no number.
            ReturnCode rc = courses.SendMsg("1,2,3", "周一上午授课", 7);
            Assert.Equal(1, rc.Code);
            Assert.Equal("13700000001:周一上午授课", Rows("select Destination+':'+MessageContent n from CRM_MessageSend").Rows[0]["n"]);
            // MsgCount rises only on the courses whose teacher was texted; course 3 stays null,
            // shown as "".
            Assert.Equal(new[] { "1", "1", "" }, Column(Rows("select MsgCount from Register_TrainingCourse order by ID"), "MsgCount"));
            int total;
            Assert.Equal(1, courses.GetListByQuery(10, 0, " and a.ID=1", "", out total)[0].MsgCount);

            // Empty content is checked before any lookup and rejected with -9010.
            rc = courses.SendMsg("1", "", 7);
            Assert.Equal(new object[] { -9010, "短信内容不能为空" }, new object[] { rc.Code, rc.Summary });
            // When none of the chosen courses has a teacher with a mobile, the result is -9011 and
            // nothing is queued.
            rc = courses.SendMsg("3", "通知", 7);
            Assert.Equal(new object[] { -9011, "所选课程的讲师没有手机号码" }, new object[] { rc.Code, rc.Summary });
            Assert.Equal(1, Count("select count(*) from CRM_MessageSend"));
        }

        /// <summary>
        /// Teacher records: entity and Hashtable inserts and updates, GetEntity, paging and Delete.
        /// </summary>
        [Fact]
        public void TrainingTeacher_teachers_are_kept_listed_and_deleted()
        {
            var teachers = new TrainingTeacher();
            long id1, id2, id3;
            // The object initializer sets fields the constructor does not take; JobTitle is text,
            // so "2" is stored as given.
            var t = new TrainingTeacherEntity(0, "张老师", "男", new DateTime(1970, 5, 1), "同济大学", "13700000001", "021-1", "物业法规") { ShortWorkDept = "同济", JobTitle = "2", CardNo = "310101" };
            Assert.Equal(100, teachers.Insert(t, out id1).Code);
            teachers.Insert(new TrainingTeacherEntity(0, "李老师", "女", new DateTime(1980, 1, 1), "复旦大学", "", "", "") { JobTitle = "" }, out id2);
            // An empty BirthDate string is accepted by the Hashtable insert.
            Assert.Equal(100, teachers.Insert(new Hashtable { { "TeacherName", "王老师" }, { "Sex", "女" }, { "BirthDate", "" } }, out id3).Code);

            t.ID = id1; t.WorkDept = "同济大学经管学院"; t.BankCardNo = "6222";
            Assert.Equal(100, teachers.Update(t).Code);
            Assert.Equal(100, teachers.Update(new Hashtable { { "Summary", "消防" }, { "MobilePhone", "13700000003" } }, id3).Code);
            TrainingTeacherEntity e = teachers.GetEntity(id1);
            // Fields not changed by the update, such as JobTitle, ShortWorkDept and BirthDate,
            // keep their inserted values.
            Assert.Equal(new object[] { "张老师", "同济大学经管学院", "6222", "2", "同济", new DateTime(1970, 5, 1) }, new object[] { e.TeacherName, e.WorkDept, e.BankCardNo, e.JobTitle, e.ShortWorkDept, e.BirthDate });
            Assert.Equal("", teachers.GetEntity(id2).JobTitle);

            int total;
            var women = teachers.GetListByQuery(10, 0, " and a.Sex='女'", "", out total);
            Assert.Equal(2, total);
            // The default order is newest first: 王老师 (ID 3) comes before 李老师 (ID 2).
            Assert.Equal(new[] { "王老师", "李老师" }, women.Select(x => x.TeacherName).ToArray());
            Assert.Equal("13700000003", women[0].MobilePhone);
            // Ordered by a.ID, page index 1 of size 1 is the second teacher; with no condition,
            // total counts all 3.
            Assert.Equal("李老师", teachers.GetListByQuery(1, 1, "", "a.ID", out total)[0].TeacherName);
            Assert.Equal(3, total);
            Assert.Equal(1, ProcCount("Register_TrainingTeacher_GetByQueryCount", " and a.Sex='男'"));

            Assert.Equal(100, teachers.Delete(id1 + "," + id2).Code);
            Assert.Equal(100, teachers.Delete(id3).Code);
            Assert.Equal(0, Count("select count(*) from Register_TrainingTeacher"));
        }

        /// <summary>
        /// SaveTeacherCourse replaces a teacher's whole course list with the comma list given,
        /// rather than adding to it.
        /// </summary>
        [Fact]
        public void TrainingTeacher_SaveTeacherCourse_replaces_the_courses_a_teacher_teaches()
        {
            Sql(@"insert into Register_TrainingTeacher(TeacherName) values('张老师')
insert into Register_Course(CourseName) values('物业法规')
insert into Register_Course(CourseName) values('设备管理')
insert into Register_Course(CourseName) values('消防安全')");
            var teachers = new TrainingTeacher();
            Assert.Equal(1, teachers.SaveTeacherCourse(1, "1,2").Code);
            // GetCourse takes the teacher ID as a string and returns that teacher's course rows.
            Assert.Equal(new[] { "物业法规", "设备管理" }, Column(teachers.GetCourse("1"), "CourseName"));
            Assert.Equal(1, teachers.SaveTeacherCourse(1, "2,3").Code);
            Assert.Equal(new[] { "设备管理", "消防安全" }, Column(teachers.GetCourse("1"), "CourseName"));
            // GetTeachers takes a course ID; course 1 was dropped by the second save, so no
            // teacher is listed for it any more.
            Assert.Empty(teachers.GetTeachers("1").Rows);
            Assert.Equal("1", teachers.GetTeachers("3").Rows[0]["TeacherID"].ToString());
        }

        /// <summary>第 1 期学员 1（张三）、2（李四）各一份评估；张三在第 2 期没有</summary>
        private static void Evals()
        {
            // Builds on Terms, so term students 1 and 2 are 张三 and 李四 in term 1, and the two
            // evaluations get IDs 1 and 2.
            Terms();
            Sql(@"insert into Register_TrainingEval(TermStudentID,EvalKind,IsEval,EvalRemark) values(1,1,0,'')
insert into Register_TrainingEval(TermStudentID,EvalKind,IsEval,EvalRemark) values(2,1,0,'')");
        }

        /// <summary>
        /// Evaluation records: inserts, updates, reads, queries by condition and by member, and
        /// Delete removing linked survey answers.
        /// </summary>
        [Fact]
        public void TrainingEval_evaluations_are_kept_listed_by_query_and_by_member_and_deleted()
        {
            Evals();
            var evals = new TrainingEval();
            long id3, id4;
            var now = new DateTime(2026, 3, 2, 9, 0, 0);
            var entity = new TrainingEvalEntity { TermStudentID = 3, EvalKind = 2, EvalDate = now, IsEval = 0, EvalRemark = "待评", CreateDate = now, UpdateDate = now };
            Assert.Equal(100, evals.Insert(entity, out id3).Code);
            Assert.Equal(100, evals.Insert(new Hashtable { { "TermStudentID", "1" }, { "EvalKind", "2" }, { "IsEval", "1" }, { "EvalRemark", "" } }, out id4).Code);
            entity.ID = id3; entity.EvalRemark = "已通知";
            Assert.Equal(100, evals.Update(entity).Code);
            Assert.Equal(100, evals.Update(new Hashtable { { "EvalRemark", "建议增加案例" } }, id4).Code);
            long bad;
            // IsEval is numeric, so the value 是 makes the insert fail with a negative code instead
            // of an exception.
            Assert.True(evals.Insert(new Hashtable { { "TermStudentID", "1" }, { "IsEval", "是" } }, out bad).Code < 0);
            TrainingEvalEntity e = evals.GetEntity(id3);
            // TermStudentID reads back as long and EvalKind as byte, which is why the expected
            // array uses 3L and (byte)2.
            Assert.Equal(new object[] { 3L, (byte)2, "已通知", now }, new object[] { e.TermStudentID, e.EvalKind, e.EvalRemark, e.EvalDate });
            Assert.Equal("建议增加案例", evals.Get(id4).Rows[0]["EvalRemark"]);

            int total;
            // Alias c is the member table; 张三 owns evaluations 1 and 4, and a.ID order puts 1
            // first with its term and category fields joined in.
            var list = evals.GetListByQuery(10, 0, " and c.MemberName='张三'", "a.ID", out total);
            Assert.Equal(2, total);
            Assert.Equal(new object[] { "001", "张三", 2L, "2026-01", "物业管理第1期", "WY", "物业管理" },
                new object[] { list[0].StudentNo, list[0].MemberName, list[0].MemberID, list[0].TermNo, list[0].TermName, list[0].TrainingCode, list[0].TrainingName });
            // This GetByQuery has no total output; the default order is newest first, so the first
            // EvalKind 1 row is ID 2, not 1.
            Assert.Equal("2", evals.GetByQuery(1, 0, " and a.EvalKind=1", "").Rows[0]["ID"].ToString());
            Assert.Equal(2, evals.GetByQueryCount(" and a.EvalKind=1"));
            // An empty condition counts every evaluation: the two seeded plus the two inserted.
            Assert.Equal(4, evals.GetByQueryCount(""));

            // The argument is the member ID.
            DataTable todo = evals.GetTermToEval(2);                 // 张三：评估 1 待做，4 已评
            Assert.Equal(new[] { "1" }, Column(todo, "ID"));
            Assert.Equal("物业管理第1期", todo.Rows[0]["TermName"]);

            // An answer tied to evaluation 1 must disappear with it.
            Sql("insert into CRM_InvestResult(TrainingEvalID,QuestionID) values(1,1)");
            Assert.Equal(100, evals.Delete("1," + id4).Code);
            Assert.Equal(100, evals.Delete(id3).Code);
            // Deleting "1,4" and then 3 leaves only 李四's evaluation 2.
            Assert.Equal(new[] { "2" }, Column(Rows("select ID from Register_TrainingEval"), "ID"));
            Assert.Equal(0, Count("select count(*) from CRM_InvestResult"));
        }

        /// <summary>问卷 InvestCode/InvestType：一组两题，第 1 题两个选项</summary>
        private static void Survey(string code, string type)
        {
            // The plan, item and question group are the only rows of their tables, so the later
            // inserts can refer to each of them as ID 1; questions get IDs 1 and 2, and question
            // 1's answers get IDs 1 and 2.
            Sql(@"insert into CRM_InvestPlan(InvestCode,InvestType) values('" + code + "','" + type + @"')
insert into CRM_InvestItem(InvestID) values(1)
insert into CRM_InvestQuestionGroup(InvestItemID,QuestionGroupName) values(1,'课程内容')
insert into CRM_InvestQuestion(QuestionGroupID,QuestionName) values(1,'内容是否实用')
insert into CRM_InvestQuestion(QuestionGroupID,QuestionName) values(1,'其他建议')
insert into CRM_InvestAnswer(QuestionID,AnswerName,AnswerSonType) values(1,'实用',1)
insert into CRM_InvestAnswer(QuestionID,AnswerName,AnswerSonType) values(1,'一般',2)");
        }

        /// <summary>
        /// Survey answers for a training evaluation, using a plan seeded with code 0009 and type 9.
        /// </summary>
        [Fact]
        public void TrainingEval_questionnaire_answers_are_saved_and_read_back()
        {
            Evals();
            Survey("0009", "9");
            var evals = new TrainingEval();
            // Returns one row per question, with that question's answers spread across numbered
            // columns.
            DataTable questions = evals.GetEvalQuestion();
            Assert.Equal(new[] { "内容是否实用", "其他建议" }, Column(questions, "QuestionName"));
            // AnswerName1 and AnswerName2 are question 1's options in order, and AnswerID2 is the
            // second option's ID as a long; question 2 has no options.
            Assert.Equal(new object[] { "实用", "一般", 2L }, new[] { questions.Rows[0]["AnswerName1"], questions.Rows[0]["AnswerName2"], questions.Rows[0]["AnswerID2"] });

            // Entries are split by § and each is "questionID∝answerID∝text": question 1 picks
            // answer 2 with no text, question 2 has no answer and free text.
            Assert.Equal(1, evals.SaveEvalAnswer(1, "1∝2∝§2∝∝多些案例").Code);
            Assert.Equal(1, evals.SaveEvalAnswer(1, "1∝1∝§2∝∝多些案例").Code);   // 重新保存：替换
            DataTable answers = evals.GetEvalQuestionResult(1);
            // Only the second save remains, question 1 now on answer 1; question 2's missing
            // AnswerID reads back as "".
            Assert.Equal(new[] { "1:1:", "2::多些案例" }, answers.Rows.Cast<DataRow>().Select(r => r["QuestionID"] + ":" + r["AnswerID"] + ":" + r["AnswerContent"]).ToArray());
            // Saving answers also sets IsEval to 1 on the evaluation.
            Assert.Equal(1, Count("select IsEval from Register_TrainingEval where ID=1"));
            // As a result, member 2 has nothing left to evaluate: evaluation 1 is done and
            // evaluation 4 was already marked.
            Assert.Empty(evals.GetTermToEval(2).Rows);
        }

        /// <summary>培训班 1，教室 1、2；会员 2 在两个教室各有听课证 1、2，会员 3 在教室 1 有听课证 3（会员 1 为内置的临时帐号）</summary>
        private static void Permits()
        {
            // Member IDs 2 and 3 follow from the built-in account holding ID 1; permits 1 to 3 are
            // in insert order.
            Sql(@"insert into Register_Member(MemberName) values('张三')
insert into Register_Member(MemberName) values('李四')
insert into Register_TrainingClass(TrainingClassName) values('项目经理班')
insert into Register_TrainingClassRoom(TrainingClassID,ClassRoomName) values(1,'一教室')
insert into Register_TrainingClassRoom(TrainingClassID,ClassRoomName) values(1,'二教室')
insert into Register_MemberClassPermit(MemberID,TrainingClassID,TrainingClassRoomID) values(2,1,1)
insert into Register_MemberClassPermit(MemberID,TrainingClassID,TrainingClassRoomID) values(2,1,2)
insert into Register_MemberClassPermit(MemberID,TrainingClassID,TrainingClassRoomID) values(3,1,1)");
        }

        /// <summary>
        /// Classroom evaluations tied to permits, with the level stored as a number and shown as a
        /// name in queries.
        /// </summary>
        [Fact]
        public void TeachingEvaluation_evaluations_are_kept_listed_and_deleted()
        {
            Permits();
            var evals = new TeachingEvaluation();
            long id1, id2, id3;
            Assert.Equal(100, evals.Insert(new Hashtable { { "PermitID", "1" }, { "EvaluationLevel", "1" } }, out id1).Code);
            evals.Insert(new Hashtable { { "PermitID", "3" }, { "EvaluationLevel", "3" } }, out id2);
            Assert.Equal(100, evals.Update(new Hashtable { { "EvaluationLevel", "2" } }, id1).Code);
            // A non-numeric level makes the insert return a negative code.
            Assert.True(evals.Insert(new Hashtable { { "PermitID", "1" }, { "EvaluationLevel", "良" } }, out id3).Code < 0);
            Assert.Equal(2, Convert.ToInt32(evals.Get(id1).Rows[0]["EvaluationLevel"]));

            int total;
            DataTable page = evals.GetByQuery(10, 0, " and f.ID=1", "a.ID", out total);
            Assert.Equal(2, total);
            // Levels are shown as names: 2 gives 良 and 3 gives 中, with room and class names joined
            // through the permit.
            Assert.Equal(new[] { "张三:良:一教室:项目经理班", "李四:中:一教室:项目经理班" },
                page.Rows.Cast<DataRow>().Select(r => r["MemberName"] + ":" + r["EvaluationLevelName"] + ":" + r["TrainingClassRoomName"] + ":" + r["TrainingClassName"]).ToArray());
            // Alias a has a MemberID column, reached through the permit; only permit 3 belongs to
            // member 3.
            Assert.Equal("3", evals.GetByQuery(1, 0, " and a.MemberID=3", "").Rows[0]["MemberID"].ToString());
            Assert.Equal(2, evals.GetByQueryCount(""));
            // The last argument is the member ID; every room of the member's permits is listed,
            // with a blank level name where no evaluation exists yet.
            DataTable toEval = evals.GetClassRoomToEval(10, 0, "", 2);    // 会员 2：二教室未评，一教室已评
            Assert.Equal(new[] { "二教室:", "一教室:良" }, toEval.Rows.Cast<DataRow>().Select(r => r["TrainingClassRoomName"] + ":" + r["EvaluationLevelName"]).ToArray());

            evals.Insert(new Hashtable { { "PermitID", "2" }, { "EvaluationLevel", "" } }, out id3);
            Assert.Equal(100, evals.Delete(id1 + "," + id3).Code);
            Assert.Equal(100, evals.Delete(id2).Code);
            Assert.Equal(0, Count("select count(*) from Register_TeachingEvaluation"));
        }

        /// <summary>
        /// Same answer format and replace-on-save behaviour as training evaluations, using the plan
        /// with code 0007 and type 7.
        /// </summary>
        [Fact]
        public void TeachingEvaluation_questionnaire_answers_are_saved_and_read_back()
        {
            Permits();
            Survey("0007", "7");
            var evals = new TeachingEvaluation();
            Assert.Equal(new[] { "内容是否实用", "其他建议" }, Column(evals.GetTeachingEvalQuestion(), "QuestionName"));
            // Unlike GetEvalQuestion, options come as one row per answer rather than as columns
            // per question.
            Assert.Equal(new[] { "实用", "一般" }, Column(evals.GetTeachingEvalQuestionAnswer(), "AnswerName"));
            long id;
            evals.Insert(new Hashtable { { "PermitID", "1" }, { "EvaluationLevel", "1" } }, out id);
            Assert.Equal(1, evals.SaveTeachingEvalQuestion(id, "1∝2∝§2∝∝讲得好").Code);
            Assert.Equal(1, evals.SaveTeachingEvalQuestion(id, "1∝1∝§2∝∝讲得很好").Code);
            DataTable answers = evals.GetTeachingEvalQuestionResult(id);
            Assert.Equal(new[] { "1:1:", "2::讲得很好" }, answers.Rows.Cast<DataRow>().Select(r => r["QuestionID"] + ":" + r["AnswerID"] + ":" + r["AnswerContent"]).ToArray());
        }

        /// <summary>
        /// Training notices per classroom: inserts, updates, Get with joined names, paging and
        /// counting.
        /// </summary>
        [Fact]
        public void TrainingNotice_notices_are_kept_listed_and_deleted()
        {
            Permits();
            var notices = new TrainingNotice();
            long id1, id2, id3;
            // An empty NoticeDate string is accepted on insert.
            Assert.Equal(100, notices.Insert(new Hashtable { { "TrainingClassRoomId", "1" }, { "NoticeTitle", "开课通知" }, { "NoticeType", "1" }, { "NoticeDate", "" } }, out id1).Code);
            notices.Insert(new Hashtable { { "TrainingClassRoomId", "2" }, { "NoticeTitle", "考试通知" }, { "NoticeType", "2" } }, out id2);
            notices.Insert(new Hashtable { { "TrainingClassRoomId", "1" }, { "NoticeTitle", "结业通知" }, { "NoticeType", "2" } }, out id3);
            Assert.Equal(100, notices.Update(new Hashtable { { "NoticeContent", "3月2日8点开课" }, { "NoticeDate", "2020-03-01" } }, id1).Code);
            DataTable one = notices.Get(id1);
            Assert.Equal(new object[] { "开课通知", "3月2日8点开课", "一教室" }, new[] { one.Rows[0]["NoticeTitle"], one.Rows[0]["NoticeContent"], one.Rows[0]["TrainingClassRoomName"] });

            int total;
            DataTable page = notices.GetByQuery(10, 0, " and a.NoticeType=2", "", out total);
            Assert.Equal(2, total);
            // The default order is newest first, so 结业通知 (ID 3) comes before 考试通知 (ID 2).
            Assert.Equal(new[] { "结业通知:一教室:项目经理班", "考试通知:二教室:项目经理班" },
                page.Rows.Cast<DataRow>().Select(r => r["NoticeTitle"] + ":" + r["TrainingClassRoomName"] + ":" + r["TrainingClassName"]).ToArray());
            // Page index 1 of size 1 is the second match of the same query.
            Assert.Equal("考试通知", notices.GetByQuery(1, 1, " and a.NoticeType=2", "").Rows[0]["NoticeTitle"]);
            // Alias b is the classroom; notices 1 and 3 are in 一教室.
            Assert.Equal(2, notices.GetByQueryCount(" and b.ClassRoomName='一教室'"));

            Assert.Equal(100, notices.Delete(id1 + "," + id2).Code);
            Assert.Equal(100, notices.Delete(id3).Code);
            Assert.Equal(0, notices.GetByQueryCount(""));
        }

        /// <summary>
        /// GetMyTrainingNotice takes a member ID, a permit ID where 0 means every permit of that
        /// member, and a notice type where 0 means every type.
        /// </summary>
        [Fact]
        public void TrainingNotice_GetMyTrainingNotice_gives_a_members_due_notices_of_the_permits_class_rooms()
        {
            Permits();
            // Permit 1 is in room 1 and permit 2 in room 2. The notice dated 2099 is never in any
            // result below, so a notice with a future date is expected to stay hidden.
            Sql(@"insert into Register_TrainingNotice(TrainingClassRoomId,NoticeType,NoticeTitle,NoticeDate) values(1,1,'开课通知','2020-01-01')
insert into Register_TrainingNotice(TrainingClassRoomId,NoticeType,NoticeTitle,NoticeDate) values(1,2,'作业通知','2020-01-02')
insert into Register_TrainingNotice(TrainingClassRoomId,NoticeType,NoticeTitle,NoticeDate) values(2,1,'考试通知','2020-01-03')
insert into Register_TrainingNotice(TrainingClassRoomId,NoticeType,NoticeTitle,NoticeDate) values(1,1,'结业通知','2099-01-01')");
            var notices = new TrainingNotice();
            Assert.Equal(new[] { "开课通知" }, Column(notices.GetMyTrainingNotice(2, 1, 1), "NoticeTitle"));
            // With type 0, both room 1 notices appear with the newer date first: 01-02 before
            // 01-01.
            Assert.Equal(new[] { "作业通知", "开课通知" }, Column(notices.GetMyTrainingNotice(2, 1, 0), "NoticeTitle"));
            DataTable all = notices.GetMyTrainingNotice(2, 0, 1);
            // Permit 0 covers both of member 2's rooms; type 1 keeps 考试通知 from room 2 and 开课通知
            // from room 1, newest first.
            Assert.Equal(new[] { "考试通知", "开课通知" }, Column(all, "NoticeTitle"));
            Assert.Equal("二教室", all.Rows[0]["TrainingClassRoomName"]);
            Assert.Empty(notices.GetMyTrainingNotice(3, 1, 0).Rows);      // 听课证 1 不是会员 3 的
        }

        /// <summary>
        /// Study evaluations: single and bulk inserts, queries limited by the class and user link,
        /// updates and bulk deletes.
        /// </summary>
        [Fact]
        public void MemberStudyEvaluation_evaluations_are_added_one_or_many_listed_updated_and_deleted()
        {
            Permits();
            // Links class 1 to the value 7 that every call below passes, so the e.UserID=7 query
            // can find the rows.
            Sql("insert into Register_ClassSystemUser(ClassID,UserID) values(1,7)");
            var study = new MemberStudyEvaluation();
            Assert.Equal(100, study.Insert("2", "1", "优秀", "32", "1", "7", "").Code);
            // insertMore adds one row per array element, here rows 2 and 3, sharing the other
            // arguments.
            Assert.Equal(100, study.insertMore(new long[] { 2, 3 }, "1", "合格", "16", "0", "7", "补课").Code);
            DataTable list = study.Query(" and e.UserID=7");
            // Newest first: row 3 李四, row 2 张三, row 1 张三 with 优秀; class names are joined in.
            Assert.Equal(new[] { "李四:合格", "张三:合格", "张三:优秀" }, list.Rows.Cast<DataRow>().Select(r => r["MemberName"] + ":" + r["StudyEvaluation"]).ToArray());
            Assert.Equal("项目经理班", list.Rows[0]["TrainingClassName"]);

            // The first argument is the row ID; the checked columns show StudyEvaluation,
            // StudyTimes and Remark replaced together.
            Assert.Equal(100, study.Update("1", "2", "1", "良好", "30", "1", "7", "复评").Code);
            Assert.Equal("良好:30:复评", Rows("select StudyEvaluation+':'+StudyTimes+':'+Remark n from Register_MemberStudyEvaluation where ID=1").Rows[0]["n"]);
            // A quoted ID in the list is also accepted; rows 1 and 3 go and row 2 remains.
            Assert.Equal(100, study.DeleteMore("1,'3'").Code);
            Assert.Equal(new[] { "2" }, Column(study.Query(""), "ID"));
        }
    }
}
