/*
 * Exercises the registration library against a test database. Most facts call Seed or Registered,
 * set the web session, call one library class, and then check the returned ReturnCode or text
 * answer. They also re-read the tables with raw SQL to confirm what was written. Seed builds one
 * publication with two classes priced 800, or 600 at member price, a company member, and two
 * trainees who work for it. Registered adds a first form on top of that. Answers returned as text
 * have a "code#message" shape, which Code parses.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using Xunit;

namespace RegisterManagerLib.Tests
{
    /// <summary>培训班报名：报名单、调班、审核、打印、缴费、班级与排班、学员、机构、留言</summary>
    public class RegistrationTests : DatabaseTest
    {
        /// <summary>
        /// Row IDs captured by Seed: the WEB_Resource row, the two classes, the company member and
        /// its two trainees. They stay zero in a fact that never calls Seed.
        /// </summary>
        private long res, class1, class2, company, zhang, li;

        /// <summary>
        /// Reads the first column of the first row, so the query must return at least one row or
        /// the indexer throws.
        /// </summary>
        private static object Value(string sql) { return Rows(sql).Rows[0][0]; }
        /// <summary>
        /// Converts that scalar to long, which covers both identity columns and count(*) results.
        /// </summary>
        private static long Id(string sql) { return Convert.ToInt64(Value(sql)); }
        /// <summary>
        /// Asserts exactly one row before returning it, so a filter matching zero or several rows
        /// fails here rather than at a later column read.
        /// </summary>
        private static DataRow One(DataTable dt) { Assert.Single(dt.Rows); return dt.Rows[0]; }
        /// <summary>
        /// Counts non-overlapping occurrences: splitting "a-b-c" on "-" gives three pieces, so two
        /// matches.
        /// </summary>
        private static int Count(string text, string part) { return text.Split(new[] { part }, StringSplitOptions.None).Length - 1; }
        /// <summary>
        /// Takes the number before the first '#': "100#" gives 100 and "-1#报名单不存在" gives -1. Text
        /// with no number there makes long.Parse throw.
        /// </summary>
        private static long Code(string answer) { return long.Parse(answer.Split('#')[0]); }

        /// <summary>一条发布信息下两个同价培训班；会员单位（会员价）与它的两名学员</summary>
        private void Seed()
        {
            // Both classes come from a select over WEB_Resource, which holds only this row, so
            // each union branch adds one class. The first class has a 2026 CreateTime and the
            // second a 2025 one, and each allows 3 trainees and 1 hotel place. Only the company
            // gets a Register_CompanyMember_Status row, and the tests expect it, not the trainees,
            // to be charged member price.
            Sql(@"insert into WEB_Resource(ResourceID,Title) values(500,'2026年物业经理培训')
                  insert into Register_TrainingClass(ResourceID,TrainingClassName,OrderID,CreateTime,Status,Price,DiscountPrice,HotelPrice,LunchPrice,StudentCount,HotelCount,TrainingClassType)
                    select ID,'一期班','1','2026-03-01',0,800,600,200,30,3,1,1 from WEB_Resource union all select ID,'二期班','2','2025-03-01',0,800,600,200,30,3,1,1 from WEB_Resource
                  insert into Register_Member(MemberName,MemberType,RegisterID,Address,Phone) values('示例物业',1,'wy01','长江路1号','021-1')
                  insert into Register_Member(MemberName,Sex,CardID,Mobile,WorkCompany) values('张三','男','310101199001011234','139001','示例物业')
                  insert into Register_Member(MemberName,Sex,CardID,Mobile,WorkCompany) values('李四','女','310101199202022345','139002','示例物业')
                  insert into Register_CompanyMember_Status(MemberID,MemberType,status) select ID,2,6 from Register_Member where MemberName='示例物业'");
            // IDs are looked up by the seeded values, so no fact depends on which identity values
            // the database assigned.
            res = Id("select ID from WEB_Resource where ResourceID=500");
            class1 = Id("select ID from Register_TrainingClass where TrainingClassName='一期班'");
            class2 = Id("select ID from Register_TrainingClass where TrainingClassName='二期班'");
            company = Id("select ID from Register_Member where MemberName='示例物业'");
            zhang = Id("select ID from Register_Member where MemberName='张三'");
            li = Id("select ID from Register_Member where MemberName='李四'");
        }

        /// <summary>示例物业给张三、李四报一期班（新报名单），返回报名单 ID</summary>
        private long Registered()
        {
            Seed();
            // Logs in as the company on the web side and as back-office user 9. Payment, import
            // and log checks later find their rows through that UserID.
            WebSession("WEBUserID", company, "UserID", 9L);
            // Form ID "0" asks for a new form. Trainees are passed as a comma-separated list of
            // member IDs, and the answer's Code is the new form's ID.
            ReturnCode rc = new MemberRegister().Register(class1.ToString(), zhang + "," + li, "0");
            Assert.True(rc.Code > 0, rc.Summary);
            return rc.Code;
        }

        [Fact]
        public void Register_numbers_a_new_form_adds_classes_to_it_and_keeps_the_class_size()
        {
            long id = Registered();
            DataRow form = Rows("select * from Register_MemberRegister where ID=" + id).Rows[0];
            // The number is "BM", the current date and a four-digit serial, so the first form of
            // the day ends in 0001.
            Assert.Equal("BM" + DateTime.Now.ToString("yyyyMMdd") + "0001", form["RegisterID"]);
            Assert.Equal(company, form["MemberID"]);
            Assert.Equal(1200m, form["ShouldBalance"]); // 会员价 600 × 2
            // Rule 10601501 holds the serial counter behind that number, and after one form it
            // stands at 1.
            Assert.Equal(1L, Id("select CurrentSerial from System_CodeRule where RuleID='10601501'"));
            var register = new MemberRegister();
            // Passing the existing ID adds class2 to the same form and returns that ID again. The
            // total grows by one member price: 1200 + 600 = 1800.
            Assert.Equal(id, register.Register(class2.ToString(), zhang.ToString(), id.ToString()).Code);
            Assert.Equal(1800m, Value("select ShouldBalance from Register_MemberRegister where ID=" + id));
            // Class2 now has two places and zhang already holds one. Adding li and the company
            // would make three, so the call is refused with -1.
            Sql("update Register_TrainingClass set StudentCount=2 where ID=" + class2);
            ReturnCode full = register.Register(class2.ToString(), li + "," + company, id.ToString());
            Assert.Equal(-1, full.Code);
            Assert.Contains("超出了培训班的报名人数", full.Summary);
            // With li as the web user the form belongs to someone else, so the call is refused on
            // ownership.
            WebSession("WEBUserID", li);
            Assert.Contains("不属于当前会员", register.Register(class2.ToString(), li.ToString(), id.ToString()).Summary);
        }

        [Fact]
        public void Register_from_a_form_hashtable_returns_the_new_form_and_keeps_values_as_typed()
        {
            Seed();
            var ht = new Hashtable { { "MemberID", zhang.ToString() }, { "TrainingClassID", class2.ToString() }, { "RegisterID", "BM-001" },
                { "IsHotel", "1" }, { "BillHead", "上海 示例 物业 O'Neil" } };
            DataTable dt;
            // The out table holds the saved form row, and its ID equals the returned code.
            ReturnCode rc = new MemberRegister().Register(ht, out dt);
            Assert.True(rc.Code > 0, rc.Summary);
            Assert.Equal((long)rc.Code, dt.Rows[0]["ID"]);
            Assert.Equal(1000m, dt.Rows[0]["ShouldBalance"]); // 非会员价 800 + 住宿 200，学员为本人
            DataRow form = Rows("select * from Register_MemberRegister where ID=" + rc.Code).Rows[0];
            Assert.Equal("BM-001", form["RegisterID"]);
            Assert.Equal("上海 示例 物业 O'Neil", form["BillHead"]);
        }

        [Fact]
        public void Lists_of_forms_classes_and_trainees_show_names_and_pages()
        {
            long id = Registered();
            var register = new MemberRegister();
            // Adds class2 for zhang, so the form has two class rows with different trainee lists.
            register.Register(class2.ToString(), zhang.ToString(), id.ToString());
            Sql("insert into Register_Agency(AgencyName) values('示例培训中心') update Register_MemberRegister set AgencyID=(select max(ID) from Register_Agency) where ID=" + id);
            // Query returns one row per class on the form, and each row carries form-level columns
            // such as the joined agency name.
            DataTable all = register.Query(" and a.ID=" + id);
            Assert.Equal(2, all.Rows.Count);
            Assert.Equal("示例培训中心", all.Rows[0]["AgencyName"]);
            Assert.Equal("示例物业", register.Query(" and a.ID=" + id, 1, 10).Rows[0]["MemberName"]);
            Assert.Equal(1800m, register.QueryMoreDetail(" and a.ID=" + id).Rows[0]["ShouldBalance"]);
            // Each class row joins its trainee names into one comma-separated string: 张三,李四 for
            // class1, and 张三 alone for class2.
            DataTable classes = register.QueryTrainingClass(" and a.MemberRegisterID=" + id + " order by b.OrderID");
            Assert.Equal("张三,李四", classes.Rows[0]["MemberName"]);
            Assert.Equal("张三", classes.Rows[1]["MemberName"]);
            int count;
            // One-row pages ordered by class OrderID: page 1 is the second class, while count
            // still reports both rows.
            DataTable page = register.GetByQuery(1, 1, " and a.ID=" + id, "f.OrderID", out count);
            Assert.Equal(2, count);
            Assert.Equal("二期班", One(page)["TrainingClassName"]);
            // A single page of ten in descending OrderID puts the class2 row first.
            page = register.GetByQuery_TrainingClass(0, 10, " and a.MemberRegisterID=" + id, "b.OrderID desc", out count);
            Assert.Equal(2, count);
            Assert.Equal("张三", page.Rows[0]["MemberName"]);
            Assert.Equal("张三,李四", page.Rows[1]["MemberName"]);
            // Three rows, one for each trainee entry on the form: zhang and li in class1, and
            // zhang in class2.
            Assert.Equal(3, register.QueryByMemberRegisterID(id.ToString()).Rows.Count);
            // Filtering on the trainee name leaves li's only class, with MId set to the owning
            // company's member ID.
            DataTable change = register.GetChangeClass(" and b.ID=" + id + " and f2.MemberName='李四'");
            Assert.Equal("一期班", One(change)["TrainingClassName"]);
            Assert.Equal(company, change.Rows[0]["MId"]);
            Assert.Equal("2026年物业经理培训", register.GetMemberRigister(id).Rows[1]["Title"]);
        }

        [Fact]
        public void Ownership_payment_need_and_discount_checks_follow_the_forms()
        {
            long id = Registered();
            var register = new MemberRegister();
            // Without a member argument the check uses the session member, which is the company.
            // Passing li gives false.
            Assert.True(register.IsMyTrainingClass(id));
            Assert.False(register.IsMyTrainingClass(id, li));
            // No paid form exists yet. Once the form has status 3, a register date, and a company
            // card number, the same call returns true, also with zhang in the session.
            Assert.False(register.IsPay());
            Sql("update Register_MemberRegister set Status=3, RegisterDate='2024-05-01' where ID=" + id + " update Register_Member set CardID='C-001' where ID=" + company);
            Assert.True(register.IsPay());
            WebSession("WEBUserID", zhang);
            Assert.True(register.IsPay());
            string number = (string)Value("select RegisterID from Register_MemberRegister where ID=" + id);
            // The first argument names the form to leave out. With "0" the number is found once;
            // with the form's own ID its only match is excluded.
            Assert.Equal(1, register.ExistRegisterID("0", number));
            Assert.Equal(0, register.ExistRegisterID(id.ToString(), number));
            // HasDiscountPrice looks up a card number: the company's C-001 qualifies and zhang's
            // card does not. HasDiscountPriceWuh answers by member ID instead.
            Assert.True(register.HasDiscountPrice("C-001"));
            Assert.False(register.HasDiscountPrice("310101199001011234"));
            Assert.True(register.HasDiscountPriceWuh(company.ToString()));
            Assert.False(register.HasDiscountPriceWuh(zhang.ToString()));
            // Returns the class type of the form's classes as text, here from the
            // TrainingClassType 1 set in Seed.
            Assert.Equal("1", register.GetTrainClassType(id.ToString()));
            Assert.Equal("示例物业", register.GetOldRigister(" and e.ID=" + zhang).Rows[0]["WorkCompany"]);
            // Returns null until a question_Customer row with that name exists.
            Assert.Null(register.GetQuestionUser("示例客户"));
            Sql("insert into question_Customer(CustomerName) values('示例客户')");
            Assert.NotNull(register.GetQuestionUser("示例客户"));
        }

        [Fact]
        public void Forms_are_deleted_per_class_by_their_member_and_by_the_back_office()
        {
            long id = Registered();
            var register = new MemberRegister();
            register.Register(class2.ToString(), zhang.ToString(), id.ToString());
            // Class2 has only one class row, so this picks the row just added for zhang.
            long row2 = Id("select ID from Register_MemberRegisterTrainingClass where TrainingClassID=" + class2);
            // Removing that row takes its 600 off the total, leaving 1200. The two class1 trainee
            // rows stay.
            Assert.Equal(100, register.DeleteRegisterTrainingClass(row2.ToString()).Code);
            Assert.Equal(1200m, Value("select ShouldBalance from Register_MemberRegister where ID=" + id));
            Assert.Equal(2L, Id("select count(*) from Register_TrainingClassStudent"));
            // Del answers 100 for li yet deletes nothing, since li does not own the form. Called
            // as the company, it removes the form and its trainee rows.
            WebSession("WEBUserID", li);
            Assert.Equal(100, register.Del(id).Code);
            Assert.Single(Rows("select * from Register_MemberRegister").Rows);
            WebSession("WEBUserID", company);
            Assert.Equal(100, register.Del(id).Code);
            Assert.Empty(Rows("select * from Register_MemberRegister").Rows);
            Assert.Empty(Rows("select * from Register_TrainingClassStudent").Rows);
            long id2 = register.Register(class1.ToString(), zhang.ToString(), "0").Code;
            // Delete answers 1 rather than 100, and clears both the form and its class rows.
            Assert.Equal(1, register.Delete(id2).Code);
            Assert.Empty(Rows("select * from Register_MemberRegister").Rows);
            Assert.Empty(Rows("select * from Register_MemberRegisterTrainingClass").Rows);
        }

        [Fact]
        public void ChangeClass_moves_a_trainee_with_its_fee_and_answers_each_rule()
        {
            long id = Registered();
            var register = new MemberRegister();
            // ChangeClass moves a trainee row, not a member, so each trainee's
            // Register_TrainingClassStudent ID is read first.
            long zs = Id("select ID from Register_TrainingClassStudent where MemberID=" + zhang);
            long ls = Id("select ID from Register_TrainingClassStudent where MemberID=" + li);
            // Moving zhang to class2 leaves two class rows of one trainee each, at 600 apiece. The
            // form total stays 1200.
            Assert.Equal(1, register.ChangeClass(company, zs, class2).Code);
            DataTable rows = Rows("select TrainingClassID,Amount,ShouldBalance from Register_MemberRegisterTrainingClass order by TrainingClassID");
            Assert.Equal(600m, rows.Rows[0]["ShouldBalance"]);
            Assert.Equal(600m, rows.Rows[1]["ShouldBalance"]);
            Assert.Equal(class2, rows.Rows[1]["TrainingClassID"]);
            Assert.Equal(1200m, Value("select ShouldBalance from Register_MemberRegister"));
            Assert.Equal("新培训班与原培训班相同", register.ChangeClass(company, zs, class2).Summary);
            // Each rule changes one property of class2 so it differs from class1, and expects its
            // own code and message. The rules cover publication, non-member price, member price,
            // hotel fee, lunch fee, and a size of one that zhang already fills.
            var rules = new[] {
                Tuple.Create("ResourceID=ResourceID+1000", -9001, "不在同一个发布信息"), Tuple.Create("Price=900", -9002, "非会员价"),
                Tuple.Create("DiscountPrice=650", -9003, "新培训班会员价与原培训班会员价不相同"), Tuple.Create("HotelPrice=250", -9100, "住宿费"),
                Tuple.Create("LunchPrice=40", -9200, "午餐费"), Tuple.Create("StudentCount=1", -9004, "报名人数") };
            foreach (var rule in rules)
            {
                Sql("update Register_TrainingClass set " + rule.Item1 + " where ID=" + class2);
                ReturnCode rc = register.ChangeClass(company, ls, class2);
                Assert.Equal(rule.Item2, rc.Code);
                Assert.Contains(rule.Item3, rc.Summary);
                // Resets class2 after each rule, so every call sees exactly one difference.
                Sql("update Register_TrainingClass set ResourceID=" + res + ",Price=800,DiscountPrice=600,HotelPrice=200,LunchPrice=30,StudentCount=3 where ID=" + class2);
            }
            // With hotel wanted on the form, class2's single hotel place is already taken by
            // zhang, so li would be a second hotel guest.
            Sql("update Register_MemberRegister set IsHotel=1");
            Assert.Equal("超出了新培训班的住宿人数", register.ChangeClass(company, ls, class2).Summary);
            // Registering zhang into class1 again creates a second trainee row for zhang. Moving
            // it to class2, where zhang already is, answers -9006.
            register.Register(class1.ToString(), zhang.ToString(), id.ToString());
            long zs1 = Id("select s.ID from Register_TrainingClassStudent s join Register_MemberRegisterTrainingClass t on s.MemberRegisterTrainingClassID=t.ID where t.TrainingClassID=" + class1 + " and s.MemberID=" + zhang);
            Assert.Equal(-9006, register.ChangeClass(company, zs1, class2).Code);
            // Given li as the member, who does not own the form, the move answers 0.
            Assert.Equal(0, register.ChangeClass(li, ls, class2).Code);
        }

        [Fact]
        public void Audit_updates_the_form_and_class_fees_rejects_a_used_number_and_import_makes_trainees_members()
        {
            long id = Registered();
            long row = Id("select ID from Register_MemberRegisterTrainingClass where MemberRegisterID=" + id);
            var register = new MemberRegister();
            // The fee text has one segment per class row, separated by §, each holding the row ID
            // and four amounts separated by ∝. The amounts 1000, 400, 60 and 40 add up to the 1500
            // total, with 400 as the hotel fee. The second segment, with x as its first amount,
            // leaves those values as they are. An empty out date is stored as NULL.
            ReturnCode rc = register.AuditMemberRegister(id.ToString(), "3", "审核通过", "内部备注", "BM-2026-01", "1", "1", "1", "2026-05-31", "", 1, 4, "1", 0, 1,
                "示例物业有限公司", row + "∝1000∝400∝60∝40§" + row + "∝x∝1∝1∝1", "长江路1号", "王五", "139003");
            Assert.Equal(1, rc.Code);
            DataRow form = Rows("select * from Register_MemberRegister where ID=" + id).Rows[0];
            Assert.Equal("BM-2026-01", form["RegisterID"]);
            Assert.Equal(3, Convert.ToInt32(form["Status"]));
            Assert.Equal(1500m, form["ShouldBalance"]);
            Assert.Equal(400m, form["HotelFee"]);
            Assert.Equal(new DateTime(2026, 5, 31), form["InDate"]);
            Assert.Equal(DBNull.Value, form["OutDate"]);
            Assert.Equal("王五", form["ContactName"]);
            // Another form already holds BM-USED, so the audit refuses it with -9010 and a message
            // naming the number.
            Sql("insert into Register_MemberRegister(RegisterID,MemberID) values('BM-USED'," + li + ")");
            rc = register.AuditMemberRegister(id.ToString(), "3", "", "", "BM-USED", "1", "1", "0", "", "", 0, 4, "1", 0, 1, "", "", "", "", "");
            Assert.Equal(-9010, rc.Code);
            Assert.Equal("报名编号已存在：BM-USED", rc.Summary);
            // The company's RegisterID now equals li's card number, so import cannot give li that
            // number.
            Sql("update Register_Member set RegisterID='310101199202022345' where ID=" + company);
            WebSession("UserID", 9L);
            // Import makes each trainee a member whose RegisterID is its card number and whose
            // FatherMemberID is the company. It logs the count under back-office user 9, so only
            // one is reported here.
            Assert.Equal(1, register.Import(id).Code);
            DataRow zs = Rows("select * from Register_Member where ID=" + zhang).Rows[0];
            Assert.Equal("310101199001011234", zs["RegisterID"]);
            Assert.Equal(company, zs["FatherMemberID"]);
            Assert.Equal(DBNull.Value, Value("select RegisterID from Register_Member where ID=" + li)); // 身份证号已被占用
            Assert.Contains("BM-2026-01导入到会员：1人", (string)Value("select Content from System_OperationLog where UserID=9"));
            // PassWord acts on the session member, so zhang's account must accept the initial
            // 123456 set by import.
            WebSession("WEBUserID", zhang.ToString());
            Assert.Equal(100, new Member().PassWord("123456", "new-pw").Code); // 导入的账号初始密码 123456
        }

        [Fact]
        public void Forms_and_file_cards_print_with_the_report_definitions_of_their_publication()
        {
            long id = Registered();
            var register = new MemberRegister();
            // Report definitions are keyed by the publication's ResourceID value 500, not by its
            // row ID. GetReportPrintMap is filtered on the row ID through alias b.
            Assert.Equal(100, register.UpdateReportPrint(500, 1, "企业报名表", "个人报名表", 1, 1, 0, 0, "请带身份证", "1,2", 1, "", "", 1, "", "1").Code);
            Assert.Equal("企业报名表", register.GetReportPrint(500).Rows[0]["CompanyReportName"]);
            Assert.Equal(1, register.GetReportPrintMap(" and b.ID=" + res).Rows[0]["IsRadioTrainingClass"]);
            // With no kind given, the output is the company form headed by the publication title
            // and report name, then one personal form per trainee.
            string html = register.GetPrintContent2(id.ToString());
            Assert.StartsWith("<div class=\"report company\"><h3>2026年物业经理培训企业报名表", html);
            Assert.Contains("<td>报名单位</td><td>示例物业</td></tr><tr><td>培训班</td><td>一期班</td><td>人数</td><td>2</td>", html);
            Assert.Equal(2, Count(html, "个人报名表"));
            Assert.Contains("<td>姓名</td><td>李四</td>", html);
            // Kind "2" prints file cards, and answers with this message while the map has no
            // FileCard name.
            Assert.Equal("档案卡未设置，请到班别管理中设置档案卡！", register.GetPrintContent2(id.ToString(), "2"));
            Sql("update Register_ReportPrintMap set FileCard='学员档案卡'");
            // Gives only zhang a term student number, which the card and term printouts show.
            Sql("insert into Register_TrainingTermStudent(TrainingClassStudentID,StudentNO) select ID,'S001' from Register_TrainingClassStudent where MemberID=" + zhang);
            string cards = register.GetPrintContent2(id + "", "2");
            Assert.Equal(2, Count(cards, "学员档案卡"));
            Assert.Contains("<td>学号</td><td>S001</td>", cards);
            string students = register.GetPrintContent_Students(id + ",0");
            Assert.Contains("承接查验", students);
            Assert.Contains("李四", students);
            // Prints by term student row ID. Only zhang has one, so li is absent, and an ID with
            // no row gives "无数据！".
            string term = register.GetPrintContent_TermStudentIDs(Id("select ID from Register_TrainingTermStudent").ToString());
            Assert.Contains("<td>S001</td>", term);
            Assert.DoesNotContain("李四", term);
            Assert.Equal("无数据！", register.GetPrintContent_TermStudentIDs("0"));
            // A shorter overload rewrites the map, setting RegisterKind 2 and clearing FileCard.
            Assert.Equal(100, register.UpdateReportPrint(500, 0, "企业报名表", "个人报名表", 0, 0, 0, "", "", 1, "", "", 2, 1, 1).Code);
            DataRow map = One(register.GetReportPrint(500));
            Assert.Equal(2, map["RegisterKind"]);
            Assert.Equal(DBNull.Value, map["FileCard"]);
            Sql("update Register_MemberRegister set ContactName='王五',ContactMobile='139003',BillHead='示例物业有限公司' where ID=" + id);
            // In this mode each trainee gets a copy of the company form filled with the form's
            // number, contact, fee and bill head.
            string copies = register.GetPrintContent2(id.ToString());
            Assert.Equal(2, Count(copies, "企业报名表")); // 不分页：每名学员一张企业报名表，印报名单的数据
            Assert.Equal(2, Count(copies, "<td>" + Value("select RegisterID from Register_MemberRegister where ID=" + id) + "</td><td>报名单位</td><td>示例物业</td></tr><tr><td>培训班</td><td>一期班</td><td>人数</td><td>2</td></tr><tr><td>联系人</td><td>王五 139003</td><td>应缴费用</td><td>1200"));
            Assert.Equal(2, Count(copies, "<td colspan=\"3\">示例物业有限公司</td>"));
            // No brace character may remain anywhere in the printed output.
            Assert.DoesNotContain("{", copies);
        }

        [Fact]
        public void Payments_are_paid_reversed_and_collected_again_and_list_the_trainees()
        {
            long id = Registered();
            // User 9 is the back-office user in the session, so payment lists resolve its name.
            Sql("insert into System_Users(UserID,UserName) values(9,'财务')");
            var pay = new MemberRegisterPayment();
            // Paying 1000 against 1200 due raises the form's actual balance to 1000. The answer
            // starts with the payment ID.
            long pid = Code(pay.Pay(id.ToString(), class1.ToString(), "1000", "1200", "1", "No.001", "2026-05-01", "首付"));
            Assert.Equal(1000m, Value("select ActuralBalance from Register_MemberRegister"));
            DataRow listed = One(pay.Query(" and a.MemberRegisterTrainingClassID=" + id));
            Assert.Equal("示例物业", listed["MemberName"]);
            Assert.Equal("财务", listed["UserName"]);
            Assert.Equal("张三,李四", One(pay.QueryForshenzhen(" and a.ID=" + pid))["MemberName"]);
            // Cancel answers with a newer record ID and brings the balance back to 0. A second
            // cancel of the same payment is refused.
            Assert.True(Code(pay.Cancel(pid.ToString())) > pid);
            Assert.Equal(0m, Value("select ActuralBalance from Register_MemberRegister"));
            Assert.Equal("-1#缴费记录不存在或已冲帐", pay.Cancel(pid.ToString()));
            long pid2 = Code(pay.Pay(id.ToString(), class1.ToString(), "1200", "1200", "1", "No.002", "2026-05-02", ""));
            // RePay answers with a newer record and leaves the balance at 1200. A second RePay is
            // refused the same way.
            Assert.True(Code(pay.RePay(pid2.ToString())) > pid2);
            Assert.Equal(1200m, Value("select ActuralBalance from Register_MemberRegister"));
            // The two payments plus the records added by Cancel and RePay come to five rows under
            // user 9.
            Assert.Equal(5L, Id("select count(*) from Register_MemberRegisterPayment where UserID=9"));
            Assert.Equal("-1#缴费记录不存在或已冲帐", pay.RePay(pid2.ToString()));
            // Form ID 0 matches no form, so Pay answers -1 with that message.
            Assert.Equal("-1#报名单不存在", pay.Pay("0", "", "10", "10", "1", "", "2026-05-01", ""));
        }

        [Fact]
        public void TrainingClass_lists_classes_with_counts_and_saves_them_from_forms_and_encoded_strings()
        {
            long id = Registered();
            var tc = new TrainingClass();
            // RegisterAmount and studentamount both count class1's two trainees.
            DataRow first = tc.Query(" and A.ResourceID=" + res).Rows[0];
            Assert.Equal(2, Convert.ToInt32(first["RegisterAmount"]));
            Assert.Equal(2, Convert.ToInt32(first["studentamount"]));
            Assert.Equal(100, tc.Insert(new Hashtable { { "TrainingClassName", "三期班" }, { "ResourceID", res.ToString() }, { "OrderID", "3" }, { "Price", "500" } }).Code);
            // Records are separated by №, fields by §, and name from value by ∝. A record with ID
            // updates that class, and one without inserts a new class; an empty value such as
            // Price is stored as NULL.
            Assert.Equal(100, tc.InsertUpdateMore("ID∝" + class2 + "§TrainingClassName∝二期班（周末）§CreateUserID∝7№ResourceID∝" + res + "§TrainingClassName∝四期班§OrderID∝4§Price∝").Code);
            Assert.Equal(100, tc.InsertMore("ResourceID∝" + res + "§TrainingClassName∝五期班§OrderID∝5").Code);
            // OrderID is text, so a string sort of "1" to "5" gives the class order.
            DataRow[] all = tc.GetTrainingClass(" and ResourceID=" + res).Rows.Cast<DataRow>().OrderBy(r => (string)r["OrderID"]).ToArray();
            Assert.Equal(new[] { "一期班", "二期班（周末）", "三期班", "四期班", "五期班" }, all.Select(r => (string)r["TrainingClassName"]).ToArray());
            Assert.Equal(DBNull.Value, all[3]["Price"]);
            Sql("insert into System_ParamValue(ParamTypeID,ParamValueID,ParamValueName) values('10601503','1','物业管理员证')");
            Assert.Equal("物业管理员证", tc.GetCertificate().Rows[0]["ParamValueName"]);
            // RemainAmount is class1's three places less its two trainees. MyAmount and
            // MemberRegisterID describe the given member's own registration, so for li MyAmount is
            // 0.
            DataTable mine = tc.GetByResourceID(res, company, " and A.Status=0");
            Assert.Equal(1, Convert.ToInt32(mine.Rows[0]["RemainAmount"]));
            Assert.Equal(2, Convert.ToInt32(mine.Rows[0]["MyAmount"]));
            Assert.Equal(id, Convert.ToInt64(mine.Rows[0]["MemberRegisterID"]));
            Assert.Equal(0, Convert.ToInt32(tc.GetByResourceID(res, li, "").Rows[0]["MyAmount"]));
            Assert.Equal(2, Convert.ToInt32(One(tc.QueryList(" and a.ID=" + id))["stuNum"]));
            Assert.Equal("张三,李四", One(tc.QueryTrainingClass(" and a.MemberRegisterID=" + id))["MemberName"]);
            Sql("insert into Register_TrainingTermStudent(TrainingClassStudentID,StudentNO) select ID,'S1' from Register_TrainingClassStudent");
            // In this list the RegisterID column carries the term student number.
            Assert.Equal("S1", tc.QueryNewTrainingClass(" and a.MemberRegisterID=" + id).Rows[0]["RegisterID"]);
        }

        [Fact]
        public void TrainingClass_and_room_deletes_keep_their_guards_and_rooms_are_kept_and_paged()
        {
            Seed();
            var tc = new TrainingClass();
            var room = new TrainingClassRoom();
            long r1, r2;
            // The new room ID comes back through the out parameter, and an empty ClassRoomPlace is
            // accepted.
            Assert.Equal(100, room.Insert(new Hashtable { { "TrainingClassID", class2.ToString() }, { "ClassRoomName", "201教室" }, { "ClassRoomPlace", "" } }, out r1).Code);
            room.Insert(new Hashtable { { "TrainingClassID", class2.ToString() }, { "ClassRoomName", "202教室" }, { "SignInTime", "2026-07-01 08:30" } }, out r2);
            long none;
            // A sign-in value that is not a time makes Insert answer -1 and leaves the out ID at
            // 0.
            Assert.Equal(-1, room.Insert(new Hashtable { { "TrainingClassID", class2.ToString() }, { "AMSignInTime", "上午八点" } }, out none).Code);
            Assert.Equal(0L, none);
            Assert.Equal(100, room.Update(new Hashtable { { "ClassRoomPlace", "长江路1号" } }, r1).Code);
            DataRow got = One(room.Get(r1));
            Assert.Equal("长江路1号", got["ClassRoomPlace"]);
            Assert.Equal("二期班", got["TrainingClassName"]);
            int total;
            // One-row pages ordered by room ID: page 1 is the second room, while total counts
            // both.
            Assert.Equal("202教室", One(room.GetByQuery(1, 1, " and a.TrainingClassID=" + class2, "a.ID", out total))["ClassRoomName"]);
            Assert.Equal(2, total);
            Assert.Single(room.GetByQuery(1, 0, " and b.TrainingClassName='二期班'", "", out total).Rows);
            Assert.Equal(2, total);
            Assert.Equal(2, room.GetByQuery(10, 0, " and b.TrainingClassName='二期班'", null).Rows.Count);
            Assert.Equal(2, room.GetByQueryCount(" and b.TrainingClassName='二期班'"));
            Assert.Equal(2, room.GetTrainingClassRoom().Rows.Count);
            // Years come from the classes' CreateTime, newest first.
            Assert.Equal(new[] { 2026, 2025 }, room.GetCreateYear().Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["CreateYear"])).ToArray());
            Assert.Equal("二期班", room.GetTrainingClass().Rows[1]["TrainingClassName"]);
            // A permit row for r1 blocks its deletion with -10, also when r1 is part of a list.
            Sql("insert into Register_MemberClassPermit(MemberID,TrainingClassRoomID) values(" + zhang + "," + r1 + ")");
            ReturnCode rc = room.Delete(r1 + "," + r2);
            Assert.Equal(-10, rc.Code);
            Assert.Equal("该班级已经存在排班信息，不能删除", rc.Summary);
            Assert.Equal(-10, room.Delete(r1).Code);
            // An ID list that is not comma-separated numbers is refused with -99. The class
            // deletes below refuse such input, and an empty list, with "-99#".
            Assert.Equal(-99, room.Delete("1;delete from Register_TrainingClassRoom").Code);
            Assert.Equal(100, room.Delete(r2).Code);
            Assert.Equal(1, room.GetByQueryCount(""));
            Assert.Equal("-99#参数格式不正确", tc.Delete("1 or 1=1"));
            Assert.Equal("-99#参数格式不正确", tc.DeleteMore(""));
            Assert.Equal("100#", tc.Delete(class1.ToString()));
            Sql("insert into Register_TrainingClass(ResourceID,TrainingClassName) values(" + res + ",'三期班')");
            // DeleteMore takes a comma list; the 0 matches no class.
            Assert.Equal("100#", tc.DeleteMore(Id("select max(ID) from Register_TrainingClass") + ",0"));
            // Links a file and a report map to the publication, so the combined delete can be
            // shown to clear all four tables.
            Sql("update WEB_Resource set FileID='F1' where ID=" + res + " insert into System_File(FileID,FileName) values('F1','课程表.pdf') insert into Register_ReportPrintMap(ResourceID,PrintPaged) values(500,1)");
            Assert.Equal("-99#参数格式不正确", tc.DeleteResourceAndTraining("0) or (1=1"));
            Assert.Equal("100#", tc.DeleteResourceAndTraining(res.ToString()));
            foreach (string t in new[] { "Register_TrainingClass", "WEB_Resource", "System_File", "Register_ReportPrintMap" })
                Assert.Empty(Rows("select * from " + t).Rows);
        }

        [Fact]
        public void TrainingClassStudent_saves_changed_and_new_trainees_in_one_batch_and_removes_one()
        {
            long id = Registered();
            long row = Id("select ID from Register_MemberRegisterTrainingClass where MemberRegisterID=" + id);
            var students = new TrainingClassStudent();
            // The batch uses the same separators. A record with ID updates that member, here li's
            // mobile. Records without ID create members and add them to the class row, raising its
            // Amount from 2 to 4.
            ReturnCode rc = students.SaveStudents(row.ToString(), "ID∝" + li + "§Mobile∝139999№MemberName∝王五§Sex∝男§CardID∝310101199303033456№MemberName∝孙丽§Sex∝女");
            Assert.Equal(100, rc.Code);
            Assert.Equal("139999", Value("select Mobile from Register_Member where ID=" + li));
            DataTable list = students.Query(" and c.ID=" + row + " order by a.ID");
            Assert.Equal(new[] { "张三", "李四", "王五", "孙丽" }, list.Rows.Cast<DataRow>().Select(r => (string)r["memberName"]).ToArray());
            Assert.Equal("一期班", list.Rows[2]["trainingClassName"]);
            Assert.Equal(4L, Id("select Amount from Register_MemberRegisterTrainingClass where ID=" + row));
            // An unknown column fails the whole batch with -1 naming the column, and the valid 赵六
            // record in it is not saved either.
            rc = students.SaveStudents(row.ToString(), "MemberName∝赵六№NoSuchColumn∝x");
            Assert.Equal(-1, rc.Code);
            Assert.Contains("NoSuchColumn", rc.Summary);
            Assert.Empty(Rows("select * from Register_Member where MemberName='赵六'").Rows);
            long wang = Id("select ID from Register_Member where MemberName='王五'");
            // Removing 王五 lowers Amount to 3; removing him again finds nothing and answers 0.
            Assert.Equal(1, students.Delete(wang.ToString(), row.ToString()).Code);
            Assert.Equal(3L, Id("select Amount from Register_MemberRegisterTrainingClass where ID=" + row));
            Assert.Equal(0, students.Delete(wang.ToString(), row.ToString()).Code);
        }

        [Fact]
        public void ClassSystemUser_replaces_a_users_classes_and_lists_them()
        {
            Seed();
            var users = new ClassSystemUser();
            // Insert replaces the user's class list and drops the non-numeric x. The listing joins
            // IDs and names with commas in the same order.
            Assert.Equal(100, users.Insert("9", class1 + "," + class2 + ",x").Code);
            DataRow both = users.GetClassIdsAndNames(" and a.UserID=9").Rows[0];
            Assert.Equal(class1 + "," + class2, both["ClassID"]);
            Assert.Equal("一期班,二期班", both["ClassName"]);
            users.Insert("9", class2.ToString());
            Assert.Equal("二期班", One(users.GetClasses(" and a.UserID=9"))["TrainingClassName"]);
            Assert.Equal(100, users.Insert("9", "").Code);    // 未选培训班：清空
            Assert.Empty(users.GetClasses(" and a.UserID=9").Rows);
            // Follows System_ParamValue type 90104010, which is false until its ParamValue is '1'.
            Assert.False(users.IsShowConfig());
            Sql("update System_ParamValue set ParamValue='1' where ParamTypeID='90104010'");
            Assert.True(users.IsShowConfig());
        }

        [Fact]
        public void Agency_is_kept_paged_and_not_deleted_while_registrations_or_publications_use_it()
        {
            Sql("insert into System_Users(UserID,UserName) values(9,'管理员')");
            var agency = new Agency();
            long a1, a2, a3;
            // Status 1 lists as "有效", and InsertUserID resolves to the user's name. An empty
            // InsertUserID is also accepted.
            Assert.Equal(100, agency.Insert(new Hashtable { { "AgencyName", "示例培训中心" }, { "Status", "1" }, { "InsertUserID", "9" } }, out a1).Code);
            agency.Insert(new Hashtable { { "AgencyName", "停用机构" }, { "Status", "0" }, { "InsertUserID", "" } }, out a2);
            agency.Insert(new Hashtable { { "AgencyName", "第三机构" }, { "Status", "1" }, { "InsertUserID", "9" } }, out a3);
            Assert.Equal(100, agency.Update(new Hashtable { { "AgencyName", "示例培训中心（浦东）" } }, a1).Code);
            Assert.Equal("示例培训中心（浦东）", One(agency.Get(a1))["AgencyName"]);
            int total;
            // Of the two active agencies, the second one-row page by ID is 第三机构.
            DataRow page = One(agency.GetByQuery(1, 1, " and a.Status=1", "a.ID", out total));
            Assert.Equal(2, total);
            Assert.Equal("第三机构", page["AgencyName"]);
            Assert.Equal("有效", page["StatusName"]);
            Assert.Equal("管理员", page["InsertUserName"]);
            Assert.Equal("停用机构", agency.GetByQuery(10, 0, "", null).Rows[1]["AgencyName"]);
            Assert.Equal(1, agency.GetByQueryCount(" and a.Status=0"));
            // The form uses a1 directly, and the report map lists a3 inside its comma-separated
            // AgencyIds. Each single delete is therefore refused with its own message, while
            // unused a2 goes.
            Sql("insert into Register_MemberRegister(AgencyID) values(" + a1 + ") insert into Register_ReportPrintMap(ResourceID,AgencyIds) values(1,'" + a3 + ",99')");
            ReturnCode rc = agency.Delete(a1);
            Assert.Equal(-9010, rc.Code);
            Assert.Equal("培训机构已经在报名中使用，不能删除！", rc.Summary);
            Assert.Equal("培训机构已经在培训班发布中使用，不能删除！", agency.Delete(a3).Summary);
            Assert.Equal(100, agency.Delete(a2).Code);
            Assert.Equal(2, agency.GetByQueryCount(""));
            Assert.Equal(100, agency.Delete(a1 + ",x").Code); // 按列表删除不检查
            Assert.Equal(1, agency.GetByQueryCount(""));
        }

        [Fact]
        public void Feedback_is_posted_replied_paged_and_deleted()
        {
            Seed();
            // The company gets a Register_CompanyMember name, so feedback from it can show that
            // name.
            Sql("insert into System_Users(UserID,UserName) values(9,'客服') insert into Register_CompanyMember(MemberID,CompanyName) values(" + company + ",'示例物业有限公司')");
            var feedback = new Feedback();
            long f1, f2;
            Assert.Equal(100, feedback.Insert(new Hashtable { { "MemberID", zhang.ToString() }, { "Title", "报名咨询" }, { "Content", "一期班何时开课？" }, { "Isreply", "0" } }, out f1).Code);
            feedback.Insert(new Hashtable { { "MemberID", company.ToString() }, { "Title", "发票" }, { "Content", "请开专票" }, { "Isreply", "0" } }, out f2);
            Assert.Equal(100, feedback.Update(new Hashtable { { "Isreply", "1" }, { "ReplyUserID", "9" }, { "ReplyContent", "6月1日开课" } }, f1).Code);
            long bad;
            // A non-numeric Isreply makes Insert answer with a negative code.
            Assert.True(feedback.Insert(new Hashtable { { "Title", "咨询" }, { "Isreply", "否" } }, out bad).Code < 0);
            Assert.Equal("6月1日开课", One(feedback.Get(f1))["ReplyContent"]);
            int total;
            // The replied entry shows its reply state and the replying user. CompanyName is the
            // member's own name for a person and the Register_CompanyMember name for the company.
            DataRow replied = One(feedback.GetByQuery(10, 0, " and a.Isreply=1", "", out total));
            Assert.Equal(1, total);
            Assert.Equal("已回复", replied["IsReplyName"]);
            Assert.Equal("客服", replied["ReplyUserName"]);
            Assert.Equal("张三", replied["CompanyName"]);
            Assert.Equal("示例物业有限公司", feedback.GetByQuery(10, 0, " and a.ID=" + f2, null, out total).Rows[0]["CompanyName"]);
            Assert.Equal("发票", One(feedback.GetByQuery(1, 1, "", "a.ID"))["Title"]);
            Assert.Equal(2, feedback.GetByQueryCount(""));
            Assert.Equal(100, feedback.Delete(f1).Code);
            // The non-numeric entry is skipped and the valid ID is deleted.
            Assert.Equal(100, feedback.Delete(f2 + ",abc").Code);
            Assert.Equal(0, feedback.GetByQueryCount(""));
        }
    }
}
