/*
 * Handles data access for students enrolled in a training term: paged listings, deletion,
 * importing class students, generating student numbers, moving and copying students, sending SMS
 * and reading its logs, and exam login. Most members hand a ParameterList to a stored procedure
 * through COSystemLib.DataSource.RunProc. A few build SQL text and call Query instead. Every paged
 * listing expects the page in the first result table and a single total count in the second. Calls
 * that report errors add a value-less @ErrMsg parameter first, so its text can be read back with
 * getParameter(0) when the return code is -9010 or lower.
 */
using System.Data;
using System.Text;
using COSystemLib.Base;

namespace RegisterManager.Training
{
    public class TermStudent
    {
        #region  根据条件查询_存储过程

        /// <summary>
        /// Defaults orderby to A.StudentNo and calls the GetByQuery2 procedure. Page index, size,
        /// filter and sort are passed through unchanged. The procedure must return the page first
        /// and the total second, because Tables[1].Rows[0][0] is read without checks.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            if (string.IsNullOrEmpty(orderby))
                orderby = "A.StudentNo";

            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudent_GetByQuery2", parameters, ds);
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 存储过程
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery_Proc(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Has the same shape as GetByQuery, but calls the procedure without the 2 suffix and
            // passes an empty or null orderby straight through.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudent_GetByQuery", parameters, ds);
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        #endregion

        /// <summary>
        /// 查询学员
        /// </summary>
        /// <returns></returns>
        public DataTable GetStudentByQuery(string commondText, COSystemLib.Base.ParameterList para)
        {
            // Runs caller-supplied command text with caller-supplied parameters and returns the
            // first result table, so the caller owns both the SQL and its parameter list.
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(commondText, para, ds);
            if (ds != null && ds.Tables != null)
            {
                return ds.Tables[0];
            }
            else
                return null;
        }

        #region Delete
        /// <summary>
        /// Deletes one term-student row by ID through a procedure. The ID string is bound to a
        /// BigInt parameter, and the procedure's ReturnCode is returned unchanged.
        /// </summary>
        public ReturnCode TermStudentDelete(string iD)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ID", SqlDbType.BigInt, 8, iD);
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudent_Delete", parameters);

            return rc;
        }
        #endregion

        #region  导入班级学员
        /// <summary>
        /// Imports class students into a term. IDs is a single string of up to 3000 characters
        /// holding TrainingClassStudent IDs, the D.ID values that GetClassStudent returns as
        /// TrainingClassStudentID.
        /// </summary>
        public ReturnCode LoadTermStudent(string IDs, long termId, long UserID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TrainingClassStudentIDs", SqlDbType.NVarChar, 3000, IDs);
            parameters.addParameter("@TermId", SqlDbType.BigInt, 64, termId);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 64, UserID);
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_Training_TermStudentLoad", parameters);
            // Only a code of exactly -1 gets the fixed import-failed text. Every other code keeps
            // whatever Summary the call returned.
            if (rc.Code == -1)
                rc.Summary = "导入失败！";

            return rc;
        }
        #endregion
        /// <summary>
        /// Lists class students who can be imported into a term. It keeps registrations with status
        /// 2 or 3 whose member has no Register_TrainingTermStudent row for that term yet (the left
        /// join to F with F.ID is null). Paging matches TermReport.GetByQuery: currentPage is
        /// zero-based and the rows run from pageSize*currentPage+1 to pageSize*(currentPage+1).
        /// </summary>
        public DataTable GetClassStudent(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            StringBuilder builder = new StringBuilder();
            if (string.IsNullOrEmpty(orderby))
                orderby = "C.RegisterID asc";


            // condition follows "F.ID is null" directly, so it must begin with "and". It is also
            // appended to the count query, which has no h join, so it may use only aliases A to F
            // and x. JobTitleName takes OtherJobTitle when JobTitle is 0, and otherwise the name
            // from System_ParamValue.
            builder.AppendFormat(@"select * from (select row_number() over(order by {1}) rowIndex,D.ID TrainingClassStudentID,C.RegisterID RegID,C.Status, B.TermNo,B.TermName , E.ID, E.MemberName, E.Address,
            E.Sex,E.OtherJobTitle, E.WorkCompany, E.Phone,E.Mobile, E.Fax, E.ShengFen, E.Education,
            case when E.JobTitle=0 then E.OtherJobTitle else  h.ParamValueName  end JobTitleName
            from Register_MemberRegisterTrainingClass A 
            inner join Register_TrainingTerm B on A.TrainingClassID = B.TrainingClassID 
            inner join Register_MemberRegister C on A.MemberRegisterID=C.ID 
            inner join Register_TrainingClassStudent D on D.MemberRegisterTrainingClassID = A.ID
            inner join Register_Member E on D.MemberID  = E.ID  
            left join Register_TrainingTermStudent  F  on E.ID = F.MemberID and B.ID = F.TermID
            LEFT join Register_Member x on C.MemberID=x.ID --注册报名者（人或单位)
            Left Join System_ParamValue h on E.JobTitle = h.ParamValueID and h.ParamTypeID = '10400501' 
            where (C.Status = 2 or C.Status = 3) and F.ID is null  {0}) list", string.IsNullOrEmpty(condition) ? "" : condition, orderby);
            builder.AppendFormat(" where list.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));


            // Repeats the list's joins and filter without the h join. Its single value, read from
            // Tables[1], becomes totalCount.
            builder.AppendFormat(@" select  Count(E.ID)  from Register_MemberRegisterTrainingClass A  
            inner join Register_TrainingTerm B on A.TrainingClassID = B.TrainingClassID  
            inner join Register_MemberRegister C on A.MemberRegisterID=C.ID  
            inner join Register_TrainingClassStudent D on D.MemberRegisterTrainingClassID = A.ID
            inner join Register_Member E on D.MemberID  = E.ID  
            left join Register_TrainingTermStudent  F  on E.ID = F.MemberID and B.ID = F.TermID
            LEFT join Register_Member x on C.MemberID=x.ID --注册报名者（人或单位)
            where (C.Status = 2 or C.Status = 3) and F.ID is null  {0}", string.IsNullOrEmpty(condition) ? "" : condition);


            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(builder.ToString(), ds);

            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        #region 成绩录入：根据培训期查学员和学号
        /// <summary>
        /// Works like GetStusNoByTermId, but the inner join to Register_MemberCertificate keeps
        /// only students with a certificate row where IsCanPrint = 1. A student with several such
        /// rows appears once per row.
        /// </summary>
        public DataTable GetStusNoByTermId_CanPrint(string termID)
        {
            //取学员是Register_MemberCertificate的	IsCanPrint = 1 				
            string sql = @"select A.ID, A.StudentNO, B.MemberName from Register_TrainingTermStudent A inner join Register_Member B on A.MemberID = B.ID  inner join Register_MemberCertificate C on c.TermStudentID=a.ID and C.IsCanPrint=1 where A.TermID = @TermID order by A.StudentNO ASC";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TermID", SqlDbType.BigInt, 8, termID);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sql, parameters, ds);

            return ds.Tables[0];
        }

        public DataTable GetStusNoByTermId(string termID)
        {
            // Returns every student of the term with student number and member name, sorted by
            // StudentNO. termID is bound to a BigInt parameter, so it must hold a whole number.
            string sql = @"select A.ID, A.StudentNO, B.MemberName from Register_TrainingTermStudent A inner join Register_Member B on A.MemberID = B.ID   where A.TermID = @TermID order by A.StudentNO ASC";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TermID", SqlDbType.BigInt, 8, termID);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sql, parameters, ds);

            return ds.Tables[0];
        }
        #endregion

        #region 新增：取当前学员的最大学号
        public string GetMaxStudentNoByTermId(string termID)
        {
            // Takes the highest StudentNO in the term and casts it to int so that the next number
            // can be worked out as an integer.
            string sql = "select Cast(Max(StudentNO) as int) as StudentNo from Register_TrainingTermStudent where TermID = @TermID";
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TermID", SqlDbType.BigInt, 8, termID);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(sql, parameters, ds);

            // Adds one to the current maximum to get the next student number.
            int maxNo = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]) + 1;
            string studentNo;
            // Left-pads the number to four digits: 7 becomes "0007", 42 becomes "0042" and 123
            // becomes "0123". From 1000 upward the number is used as-is, so 12345 stays "12345".
            switch (maxNo.ToString().Length)
            {
                case 1:
                    studentNo = "000" + maxNo;
                    break;
                case 2:
                    studentNo = "00" + maxNo;
                    break;
                case 3:
                    studentNo = "0" + maxNo;
                    break;
                default:
                    studentNo = maxNo.ToString();
                    break;
            }

            return studentNo;
        }
        #endregion 

        #region Move
        /// <summary>
        /// Moves a term student between terms in a single procedure call. Every value, including
        /// IDs given as strings, goes to the procedure unchanged, and the procedure interprets
        /// moveType and the three student numbers.
        /// </summary>
        public ReturnCode MoveStudent(string id, string termIn, string termOut, string stuNoOut1, string stuNoOut2, string stuNoIn,
            string userId, string moveType)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@id", SqlDbType.BigInt, 64, id);
            parameters.addParameter("@termIn", SqlDbType.BigInt, 64, termIn);
            parameters.addParameter("@termOut", SqlDbType.BigInt, 64, termOut);
            parameters.addParameter("@stuNoOut1", SqlDbType.NVarChar, 20, stuNoOut1);
            parameters.addParameter("@stuNoOut2", SqlDbType.NVarChar, 20, stuNoOut2);
            parameters.addParameter("@stuNoIn", SqlDbType.NVarChar, 20, stuNoIn);
            parameters.addParameter("@userId", SqlDbType.BigInt, 64, userId);
            parameters.addParameter("@moveType", SqlDbType.NVarChar, 20, moveType);
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_Training_MoveStudent", parameters);

            return rc;
        }
        #endregion


        #region 变更学员

        #region 报名名单变更审核

        #region Save
        public ReturnCode StudentAlter_Save(string ids, long userID)
        {
            ParameterList parameters = new ParameterList();
            // @ErrMsg must remain the first parameter added, because the failure branch reads it
            // by index 0. It carries no input value.
            parameters.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            parameters.addParameter("@TermStudentIDs", SqlDbType.NVarChar, 2000, ids);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 64, userID);
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudentAlter_Save", parameters);
            // A return code of -9010 or lower replaces Summary with the @ErrMsg text. Higher
            // codes, including other negative ones, keep the Summary the call returned.
            if (rc.Code <= -9010)
                rc.Summary = parameters.getParameter(0).Value.ToString();
            return rc;
        }
        #endregion

        /// <summary>
        /// 根据条件查询报名名单变更
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable StudentAlter_GetByQruey(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paged listing of roster change records. Like GetByQuery_Proc, it passes orderby
            // through with no default and reads the total from the second table.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudentAlter_GetByQuery", parameters, ds);
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];

        }

        #region StudentAlter_MoveIn
        /// <summary>
        /// Moves the selected change records into the given term; their IDs come as one string of
        /// up to 2000 characters. The ReturnCode is returned without any Summary adjustment.
        /// </summary>
        public ReturnCode StudentAlter_MoveIn(long termID, string termStudentAlterIDs, long userID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@termID", SqlDbType.BigInt, 64, termID);
            parameters.addParameter("@termStudentAlterIDs", SqlDbType.NVarChar, 2000, termStudentAlterIDs);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 64, userID);
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudentAlter_MoveIn", parameters);

            return rc;
        }
        #endregion
        #endregion


        #region Copy
        public ReturnCode StudentCopy(long termID, string termStudentIDs, long userID)
        {
            ParameterList parameters = new ParameterList();
            // Follows the same @ErrMsg-first pattern as StudentAlter_Save, with room for a
            // 50-character message.
            parameters.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            parameters.addParameter("@termID", SqlDbType.BigInt, 64, termID);
            parameters.addParameter("@TermStudentIDs", SqlDbType.NVarChar, 2000, termStudentIDs);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 64, userID);
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_Training_TermStudentCopy", parameters);
            if (rc.Code <= -9010)
                rc.Summary = parameters.getParameter(0).Value.ToString();
            return rc;
        }
        #endregion
        #endregion

        #region 学员论文、成员表
        public DataTable Get(long ID)
        {
            // ID is a long, so appending it produces only a numeric literal. TermName reads
            // "category name(term name)". TermDate joins the first ten characters of the style-120
            // dates (yyyy-mm-dd) with 至. The left joins keep the student row even when its term,
            // category or member is missing.
            string commandText = @"select a.*, b1.TrainingName+'('+b.TermName+')' TermName,c.MemberName ,
                        CONVERT(varchar(10),b.TermBeginDate,120)+'至'+CONVERT(varchar(10),b.TermEndDate,120)  TermDate
                        from Register_TrainingTermStudent a
                        left join Register_TrainingTerm b on a.TermID=b.ID
                        left join Register_TrainingCategory b1 on b1.ID=b.TrainingCategoryID
                        left join Register_Member c on a.MemberID=c.ID 
                        where a.ID=" + ID;
            DataTable dt = new DataTable();
            // Passes null as the parameter list because the query carries no parameters.
            COSystemLib.DataSource.Query(commandText, null, dt);


            return dt;
        }
        #endregion



        #region SendMsg 发送短信
        public ReturnCode SendMsg(string termStudentIDs, string phs, string msg, long userID)
        {
            ParameterList parameters = new ParameterList();
            // @ErrMsg goes first so the failure branch below can read it with getParameter(0).
            parameters.addParameter("@ErrMsg", SqlDbType.NVarChar, 500);
            parameters.addParameter("@TermStudentIDs", SqlDbType.NVarChar, 4000, termStudentIDs);
            // With SqlParameter, a size of -1 means nvarchar(max), so this parameter sets no fixed
            // length cap on the phone list.
            parameters.addParameter("@Phones", SqlDbType.NVarChar, -1, phs);
            // The message parameter holds at most 490 characters.
            parameters.addParameter("@Msg", SqlDbType.NVarChar, 490, msg);
            parameters.addParameter("@UserID", SqlDbType.BigInt, 8, userID);


            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudent_SendMsg", parameters);
            // A return code of -9010 or lower takes its Summary from the @ErrMsg text. All other
            // codes leave Summary as returned.
            if (rc.Code <= -9010)
                rc.Summary = parameters.getParameter(0).Value.ToString();



            return rc;
        }
        #endregion

        #region 短信日志查询
        /// <summary>
        /// Paged SMS log listing through its own procedure. It follows the same two-table contract
        /// as the other paged queries.
        /// </summary>
        public DataTable GetMsg(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameters.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameters.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudent_GetMsg", parameters, ds);
            totalCount = COSystemLib.Base.PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        #endregion

        #region 取当前登录成员的试题
        /// <summary>
        /// Fills a table with the test papers for memberID through a procedure. Callers receive
        /// only the table, not the ReturnCode.
        /// </summary>
        public DataTable GetTestPaper(long memberID)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@MemberID", SqlDbType.BigInt, 8, memberID);

            DataTable dt = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudent_GetTestPaper", parameters, dt);
            return dt;
        }
        #endregion

        #region 登录学考试系统 
        //获取当前登录成员的临时登录密码,并保存登录日志
        public DataTable LoginTestPaper(long memberID, long termStudentID, out ReturnCode rc)
        {
            // rc is exposed as an out parameter so the caller can check the login result along
            // with the table. @ErrMsg is added first so the failure branch can read it by index.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ErrMsg", SqlDbType.NVarChar, 500);
            parameters.addParameter("@MemberID", SqlDbType.BigInt, 8, memberID);
            parameters.addParameter("@TermStudentID", SqlDbType.BigInt, 8, termStudentID);

            DataTable dt = new DataTable();
            rc = COSystemLib.DataSource.RunProc("Register_TrainingTermStudent_LoginTestPaper", parameters, dt);
            if (rc.Code <= -9010)
                rc.Summary = parameters.getParameter(0).Value.ToString();
            return dt;
        }
        #endregion

        #region 考评人人员汇总表
        /// <summary>
        /// Builds a summary table for one term. isExam and isEval are passed as text of up to 10
        /// characters, and the procedure interprets them.
        /// </summary>
        public DataTable ExamEvalSum(long termID, string isExam, string isEval)
        {
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@TermID", SqlDbType.BigInt, 8, termID);
            parameters.addParameter("@IsExam", SqlDbType.NVarChar, 10, isExam);
            parameters.addParameter("@IsEval", SqlDbType.NVarChar, 10, isEval);

            DataTable dt = new DataTable();
            ReturnCode rc = COSystemLib.DataSource.RunProc("Register_TrainingTerm_ExamEvalSum", parameters, dt);
            return dt;
        }
        #endregion
    }
}
