/*
 * Wraps database access for member certificate records. It pages certificate lists either through
 * an inline SQL batch or through a stored procedure, and it reads the certificate number and date
 * for one term student. The remaining methods call stored procedures that assign certificate
 * numbers, set certificate dates, unlock certificates, toggle web display and approve printing.
 * Each method builds its own ParameterList and calls DataSource, so the class holds no state and
 * its methods can be called in any order.
 */
using System;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
namespace RegisterManager.Training
{
    public class Certificate
    {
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
            // The inner query numbers rows with row_number over the requested order. TermBeginDate
            // and TermEndDate take the certificate's own dates and fall back to the term's dates
            // when those are null. The condition text is placed after "where 1 = 1 ", so it must
            // begin with "and ...". The ordering defaults to B.StudentNo asc, and any orderby
            // passed in may only use the aliases A to D.
            sb.AppendFormat(@"select * from (select row_number() over(order by {1})  rowIndex, A.*, B.StudentNo,Isnull(A.TermDateBegin,C.TermBeginDate) TermBeginDate, 
            Isnull(A.TermDateEnd,C.TermEndDate) TermEndDate,D.MemberName from Register_MemberCertificate A inner join Register_TrainingTermStudent B on A.TermStudentID = B.ID 
            inner join Register_TrainingTerm C on B.TermID = C.ID inner join Register_Member D on A.MemberID = D.ID   {0}) list", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, string.IsNullOrEmpty(orderby) ? "B.StudentNo asc" : orderby);
            // currentPage is zero-based. For example, pageSize 20 with currentPage 2 selects
            // rowIndex 41 to 60, and currentPage 0 selects rows 1 to 20.
            sb.AppendFormat(" where list.rowIndex between {0} and  {1}", pageSize * currentPage + 1, pageSize * (currentPage + 1));
            // This second statement runs in the same batch with the same joins and filter, so its
            // count matches the paged rows and comes back as the second result table.
            sb.AppendFormat(@" select count(A.ID)  from  Register_MemberCertificate A inner join Register_TrainingTermStudent B on A.TermStudentID = B.ID 
            inner join Register_TrainingTerm C on B.TermID = C.ID inner join Register_Member D on A.MemberID = D.ID   {0} ", string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition);

            DataSet ds = new DataSet();
            DataSource.Query(sb.ToString(), ds);
            // Tables[0] holds the page of rows and Tables[1] holds the single count cell,
            // following the order of the two statements in the batch.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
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
        public DataTable GetByQuery_Proc(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // A null orderby becomes an empty string, so the procedure receives "" and not a null
            // value.
            if (string.IsNullOrEmpty(orderby))
            {
                orderby = "";
            }
            ParameterList pList = new ParameterList();
            pList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode rc = DataSource.RunProc("Register_MemberCertificate_GetByQuery", pList, ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取证书编号
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable GetCerNoByTermStudentId(string id)
        {
            // Looks up the certificate date and number for one term student. The string id is
            // bound as a BigInt parameter.
            string strSql = "select CertificateDate, CertificateId from Register_MemberCertificate where TermStudentID = @ID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            DataSet ds = new DataSet();
            DataSource.Query(strSql, pList, ds);
            return ds.Tables[0];
        }

        /// <summary>
        /// 获取最大编号
        /// </summary>
        /// <returns></returns>
        public string GetMaxCerID(string categoryId)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@CategorID", SqlDbType.BigInt, 64, categoryId);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_Training_GetStartCertificateID", pList, ds);
            return rc.Code.ToString();
        }

        /// <summary>
        /// 生成编号
        /// </summary>
        /// <param name="cerIds"></param>
        /// <param name="startCerID"></param>
        /// <param name="cerDate"></param>
        /// <param name="cateId"></param>
        /// <returns></returns>
        public ReturnCode CreateCertificateNo(string cerIds, string startCerID, string cerDate, string cateId)
        {
            // Assigns numbers to the certificates listed in cerIds, a single text value of up to
            // 4000 characters, starting from startCerID. The date is passed as text, and how the
            // list is split is left to the procedure.
            ParameterList pList = new ParameterList();
            pList.addParameter("@cateID", SqlDbType.BigInt, 64, cateId);
            pList.addParameter("@cerIds", SqlDbType.NVarChar, 4000, cerIds);
            pList.addParameter("@startCerNo", SqlDbType.Int, 32, startCerID);
            pList.addParameter("@createDate", SqlDbType.NVarChar, 20, cerDate);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_Training_CreateCertificateNo", pList, ds);
            return rc;
        }

        /// <summary>
        /// 生成编号
        /// </summary>
        /// <param name="termID"></param>
        /// <param name="stuNoB"></param>
        /// <param name="stuNoE"></param>
        /// <param name="certID"></param>
        /// <param name="certDate"></param>
        /// <returns></returns>
        public ReturnCode CreateCertificateNo(long termID, string stuNoB, string stuNoE, string certID, string certDate)
        {
            // This overload selects certificates by term and by the student-number range stuNoB to
            // stuNoE, each up to 10 characters. It passes no DataSet, so only the ReturnCode comes
            // back.
            ParameterList pList = new ParameterList();
            pList.addParameter("@termID", SqlDbType.BigInt, 8, termID);
            pList.addParameter("@stuNoB", SqlDbType.NVarChar, 10, stuNoB);
            pList.addParameter("@stuNoE", SqlDbType.NVarChar, 10, stuNoE);
            pList.addParameter("@certID", SqlDbType.Int, 8, certID);
            pList.addParameter("@certDate", SqlDbType.DateTime, 20, certDate);

            ReturnCode rc = DataSource.RunProc("Register_MemberCertificate_UpdateCertID", pList);
            return rc;
        }

        /// <summary>
        /// 解锁证书
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="TermID"></param>
        /// <returns></returns>
        public ReturnCode UnLock(string ID, string TermID)
        {
            ParameterList pList = new ParameterList();
            // TermID and the certificate ID are both bound as BigInt and handed to the unlock
            // procedure.
            pList.addParameter("@TermID", SqlDbType.BigInt, 32, TermID);
            pList.addParameter("@CertID", SqlDbType.BigInt, 32, ID);
            ReturnCode rc = DataSource.RunProc("Register_MemberCertificate_UnLock", pList);
            return rc;
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        /// <param name="cerIds"></param>
        /// <returns></returns>
        public ReturnCode UpdateDate(string cerIds)
        {
            ParameterList pList = new ParameterList();
            // The whole id list is sent as one text parameter with size -1, the same size
            // ShowOnWeb and Audit use for their id lists.
            pList.addParameter("@cerIds", SqlDbType.NVarChar, -1, cerIds);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_Training_UpdateCertificateDate", pList);
            return rc;
        }
        /// <summary>
        /// Sets the certificate date for the students in the range stuNoB to stuNoE of one term.
        /// certDate is bound as DateTime.
        /// </summary>
        public ReturnCode UpdateDate(long termID, string stuNoB, string stuNoE, string certDate)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@termID", SqlDbType.BigInt, 8, termID);
            pList.addParameter("@stuNoB", SqlDbType.NVarChar, 10, stuNoB);
            pList.addParameter("@stuNoE", SqlDbType.NVarChar, 10, stuNoE);
            pList.addParameter("@certDate", SqlDbType.DateTime, 8, certDate);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_MemberCertificate_UpdateDate", pList, ds);
            return rc;
        }

        /// <summary>
        /// 课证网站上显示
        /// </summary>
        /// <param name="termID"></param>
        /// <param name="ids"></param>
        /// <param name="isWebShow"></param>
        /// <returns></returns>
        public ReturnCode ShowOnWeb(long termID, string ids,int isWebShow)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pList.addParameter("@TermID", SqlDbType.BigInt, 8, termID);
            pList.addParameter("@IDs", SqlDbType.NVarChar, -1, ids);
            pList.addParameter("@IsWebShow", SqlDbType.SmallInt, 1, isWebShow);

            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_MemberCertificate_ShowOnWeb", pList, ds);
            // When the code is -9010 or lower, for example -9012, the Summary is replaced by the
            // procedure's @ErrMsg text. Higher codes, such as -5, keep the Summary that RunProc
            // set.
            if (rc.Code <= -9010)
                rc.Summary = pList.getParameter(0).Value.ToString();
            return rc;
        }

        /// <summary>
        /// 审核证书
        /// </summary>
        /// <param name="termID"></param>
        /// <param name="ids"></param>
        /// <param name="isCanPrint"></param>
        /// <returns></returns>
        public ReturnCode Audit(long termID, string ids, int isCanPrint)
        {
            ParameterList pList = new ParameterList();
            pList.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            pList.addParameter("@TermID", SqlDbType.BigInt, 8, termID);
            pList.addParameter("@IDs", SqlDbType.NVarChar, -1, ids);
            pList.addParameter("@IsCanPrint", SqlDbType.SmallInt, 1, isCanPrint);

            DataSet ds = new DataSet();
            // isCanPrint is sent as a SmallInt flag together with the term and the id list.
            ReturnCode rc = DataSource.RunProc("Register_MemberCertificate_CanPrint", pList, ds);
            if (rc.Code <= -9010)
                rc.Summary = pList.getParameter(0).Value.ToString();
            return rc;
        }
    }
}
