/*
 * Handles training terms, each linked to a training category and a test paper. It reads one term
 * or the visible terms of a category, pages through terms, and deletes a term together with its
 * dependent rows. It also updates the show flag and the course remark, saves a term through a
 * stored procedure that returns specific error codes, and applies free-form column updates from a
 * Hashtable.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
namespace RegisterManager.Training
{
    /// <summary>
    /// 期数
    /// </summary>
    public class Term
    {
        /// <summary>
        /// 根据ID获取期数基本信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public DataSet GetTermByID(string ID)
        {
            // The left joins return the term even when it has no category or no test paper, in
            // which case those columns are null. The result is a DataSet with one table.
            string strSql = @"select a.* , B.TrainingCode,B.TrainingName,c.TestPaperName from Register_TrainingTerm a 
                                left join Register_TrainingCategory B on A.TrainingCategoryID = B.ID 
                                left join Exam_TestPaper c on c.ID=a.TestPaperID
                    where a.ID = @ID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            DataSet ds = new DataSet(); 
            DataSource.Query(strSql, pList, ds);
            return ds;
        }
        /// <summary>
        /// 根据编号获取期数基本信息
        /// </summary>
        /// <param name="cateID"></param>
        /// <returns></returns>
        public DataSet GetTermByCateID(string cateID)
        {
            // Only terms with IsShow = 1 are listed, newest term number first.
            string strSql = @"select ID, TermName,TermNo,TermBeginDate,TermEndDate,TrainingClassID,TermNameFront from Register_TrainingTerm where IsShow = 1 and TrainingCategoryID = @CateID  order by TermNo DESC";
            ParameterList pList = new ParameterList();
            pList.addParameter("@CateID", SqlDbType.BigInt, 8, cateID);
            DataSet ds = new DataSet();
            DataSource.Query(strSql, pList, ds);
            return ds;
        }

        /// <summary>
        /// 分页获取考试期数数据表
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
                orderby = "A.TermNo desc, A.ID desc";
            sb.AppendFormat(@"select * from (select row_number() over(order by  {1}) rowIndex, A.*, B.TrainingCode,B.TrainingName  from Register_TrainingTerm A left join 
            Register_TrainingCategory B on A.TrainingCategoryID = B.ID {0}) list", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, orderby);
            // Zero-based paging. For example, pageSize 15 with currentPage 0 gives rowIndex 1 to
            // 15.
            sb.AppendFormat(" where list.rowIndex between {0} and  {1}", pageSize * currentPage + 1, pageSize * (currentPage + 1));
            sb.AppendFormat(" select count(A.ID) from Register_TrainingTerm A left join  Register_TrainingCategory B on A.TrainingCategoryID = B.ID {0} ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition);

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 删除期数考试数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public ReturnCode TermDelete(string ID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, ID);
            // Deletes run from child to parent. Scores and certificates that reference the term's
            // students go first, then reports, then the term students, and the term row comes
            // last.
            ReturnCode rc = DataSource.Execute(@"
            delete from Register_MemberExamScore where TermStudentID in (select ID from Register_TrainingTermStudent where termID = @ID);
            delete from Register_MemberCertificate where TermStudentID in(select ID from Register_TrainingTermStudent where TermID =@ID);
            delete from Register_TrainingTermReport where termID = @ID;
            delete from Register_TrainingTermStudent where termID = @ID;
            delete from Register_TrainingTerm where ID = @ID", pList);
            return rc;
        }

        /// <summary>
        /// 期数显示的状态
        /// </summary>
        /// <param name="IDs"></param>
        /// <param name="IsShow"></param>
        /// <param name="updateUserID"></param>
        /// <returns></returns>
        public ReturnCode TermShow(string IDs, string IsShow, string updateUserID)
        {
            ParameterList pList = new ParameterList();
            // IDs is converted to a single Int64, and the update matches that one term ID.
            pList.addParameter("@IDs", SqlDbType.BigInt, 64, PublicFuction.CNullToInt64(IDs));
            // IsShow is converted to int and bound as a Bit value.
            pList.addParameter("@IsShow", SqlDbType.Bit, 2, PublicFuction.CNullToInt(IsShow));
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 64, PublicFuction.CNullToInt64(updateUserID));
            ReturnCode rc = DataSource.Execute(@"Update  Register_TrainingTerm set  IsShow = @IsShow, UpdateUserID = @UpdateUserID, UpdateDate = GETDATE() where ID = @IDs", pList);
            return rc;
        }
        /// <summary>
        /// 保存课程备注
        /// </summary>
        /// <param name="remark"></param>
        /// <param name="termid"></param>
        /// <returns></returns>
        public ReturnCode TermSaveCourseRemark(string remark,string termid)
        { 
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt,64,termid);
            pList.addParameter("@CourseRemark", SqlDbType.NVarChar, 500, remark);
            // Overwrites the term's CourseRemark, which is bound with a 500-character limit.
            return DataSource.Execute(@"update Register_TrainingTerm set CourseRemark=@CourseRemark where Id=@ID", pList);
        }

        /// <summary>
        /// 保存期数通知书
        /// </summary>
        /// <returns></returns>
        public ReturnCode TermSave(long ID, string TermNo, string TrainingCategoryID, string TrainingClassID, string TestPaperID, string TermName, string shortTermName, long ExamID, string TermNameFront, string TermYear, string TermBeginDate, string TermEndDate, string TermCloseDate, string reportStr, long UpdateUserID)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 64, ID);
            pList.addParameter("@TermNo", SqlDbType.NVarChar, 100, TermNo);
            pList.addParameter("@TrainingCategoryID", SqlDbType.BigInt, 64, TrainingCategoryID);
            pList.addParameter("@TrainingClassID", SqlDbType.BigInt, 64, TrainingClassID);
            pList.addParameter("@TestPaperID", SqlDbType.BigInt, 64, TestPaperID);
            pList.addParameter("@TermName", SqlDbType.NVarChar, 100, TermName);
            pList.addParameter("@TermNameFront", SqlDbType.NVarChar, 100, TermNameFront);
            pList.addParameter("@TermYear", SqlDbType.Int, 32, PublicFuction.CNullToInt(TermYear));
            pList.addParameter("@TermBeginDate", SqlDbType.NVarChar, 20, TermBeginDate);
            pList.addParameter("@TermEndDate", SqlDbType.NVarChar, 20, TermEndDate);
            pList.addParameter("@TermCloseDate", SqlDbType.NVarChar, 20, TermCloseDate);
            pList.addParameter("@UpdateUserID", SqlDbType.BigInt, 64, UpdateUserID);
            // The report content is sent as one Text parameter. Its layout is read by
            // Register_Training_TermSave.
            pList.addParameter("@ReportStr", SqlDbType.Text, 100000, reportStr);
            pList.addParameter("@TermShortName", SqlDbType.NVarChar, 100, shortTermName);
            pList.addParameter("@ExamID", SqlDbType.BigInt, 64, ExamID);

            ReturnCode rc = null;
            DataSet ds = new DataSet();
            rc = DataSource.RunProc("Register_Training_TermSave", pList, ds);
            // Code -2 means the term number already exists, and the summary says "Save failed,
            // term number already exists!". Any other code keeps the procedure's own summary.
            if (rc.Code == -2)
            {
                rc.Summary = "保存失败，期数编号已存在！";
            }
            // Code -3 reports that the chosen training class is already linked to another term.
            if (rc.Code == -3)
            {
                rc.Summary = "保存失败，你选择的培训班已关联其它期数！";
            }
            return rc;
        }

        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            #region  组装SQL语句
            StringBuilder strSQL = new StringBuilder();
            IDictionaryEnumerator _enumerator = ht.GetEnumerator();
            strSQL.AppendLine("Update Register_TrainingTerm Set");
            // Same comma handling as StudentAttendance2.Update. The first key raises index to 2,
            // and every later key is preceded by a comma.
            int index = 1;
            while (_enumerator.MoveNext())
            {
                if (index > 1)
                {
                    strSQL.Append(",");
                }
                else
                {
                    index++;
                }
                strSQL.Append("[" + _enumerator.Key.ToString() + "]=");
                // Blank values, including whitespace-only ones, become Null. Other values are
                // quoted with any single quote doubled.
                if (!_enumerator.Value.ToString().Trim().Equals(""))
                {
                    strSQL.Append("'" + _enumerator.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSQL.Append("Null");
                }
            }
            string strWhere = string.Empty;

            // The header text is always present, so " where ID=" plus the id is always appended.
            if (strSQL.Length > 0)//如果有数据
            {
                strSQL.AppendLine(" where ID=" + id);
            }
            #endregion
            //运行更新
            ReturnCode _return = DataSource.Execute(strSQL.ToString(), null);//运行更新列表语句
            return _return;
        }
    }
}
