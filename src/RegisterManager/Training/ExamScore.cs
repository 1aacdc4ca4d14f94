/*
 * Reads and writes exam score rows. It can check whether an exam has any score recorded, page
 * through scores joined to exam, student, member and certificate data, and save a batch of scores
 * through one stored procedure call. The class holds no state, and each method issues its own
 * query.
 */
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
namespace RegisterManager.Training
{
    public class ExamScore
    {
        /// <summary>
        /// 根据考试ID检查这场考试是否已录入成绩
        /// </summary>
        /// <param name="examId"></param>
        /// <returns></returns>
        public bool ExistsScoreByExamID(string examId)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ExamID", SqlDbType.BigInt, 8, examId);
            DataSet ds = new DataSet();
            // top 1 is enough because only the existence of a row matters, not how many rows there
            // are.
            ReturnCode rc = DataSource.Query("select top 1 ID from Register_MemberExamScore where ExamID = @ExamID", pList, ds);
            DataTable dt = ds.Tables[0];
            // Returns true when at least one score row exists for the exam and false when the
            // table is empty.
            if (dt.Rows != null && dt.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = "C.StudentNo asc";
            }
            // The left join to Register_MemberCertificate as A1 keeps scores for students who have
            // no certificate, and it lets the condition filter on A1 columns. The condition must
            // start with "and" because it follows "where 1 = 1 ".
            sb.AppendFormat(@"select * from (
             select row_number() over(order by {1}) rowIndex, A.ID, C.StudentNo, B.ExamCode,B.ExamName,
            B.StudyHours,D.MemberName,A.ScoreName from Register_MemberExamScore A 
            inner join Register_TrainingExam B on A.ExamID = B.ID
            inner join Register_TrainingTermStudent C on A.TermStudentID = C.ID
            inner join Register_Member D on C.MemberID = D.ID 
            left join Register_MemberCertificate A1 on A1.TermStudentID=C.ID 
            {0}) list ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, orderby);
            // Zero-based paging. For example, pageSize 10 with currentPage 1 returns rowIndex 11
            // to 20.
            sb.AppendFormat(" where list.rowIndex between {0} and  {1}", pageSize * currentPage + 1, pageSize * (currentPage + 1));
            // The count repeats every join of the page query, including A1, so the same condition
            // is valid in both statements and the total matches.
            sb.AppendFormat(@" select count(A.ID)  from Register_MemberExamScore A 
            inner join Register_TrainingExam B on A.ExamID = B.ID
            inner join Register_TrainingTermStudent C on A.TermStudentID = C.ID
            inner join Register_Member D on C.MemberID = D.ID left join Register_MemberCertificate A1 on A1.TermStudentID=C.ID  {0} ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        public ReturnCode Save(string scores, string examKind, long UserID)
        {
            ParameterList pList = new ParameterList();
            // All scores travel as one unbounded text value. The procedure parses it and applies
            // examKind, which is at most 2 characters, and UserID.
            pList.addParameter("@scoreValues", SqlDbType.NVarChar, -1, scores);
            pList.addParameter("@examKind", SqlDbType.NVarChar, 2, examKind);
            pList.addParameter("@UserID", SqlDbType.BigInt,64, UserID);           
            ReturnCode rc =  DataSource.RunProc("Register_ExamScoreSave", pList);
            return rc;
        }
    }
}
