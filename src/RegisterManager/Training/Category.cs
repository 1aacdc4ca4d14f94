/*
 * Reads and changes training category rows in Register_TrainingCategory, and reads their exams
 * from Register_TrainingExam, all through DataSource. The lookups build SQL text, but each ID is
 * first converted to a 64-bit integer. Delete, show/hide and save pass typed parameters instead.
 * Paging sends a windowed page query and a count query in one batch and takes each result from its
 * own table. Saving calls the Register_Category_Save procedure, turns its -2 and -3 codes into
 * readable duplicate messages, and takes sign-in and sign-off times from a SignTime.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using RegisterManagerLib;

namespace RegisterManager.Training
{
    /// <summary>
    /// 课程
    /// </summary>
    public class Category
    {
        public DataTable GetCategoryByID(string ID)
        {
            // The ID text is converted to Int64 before it is joined into the SQL, so only a number
            // reaches the query. The first table is returned even when it has no rows.
            string sqlStr = " select * from Register_TrainingCategory where ID = " + PublicFuction.CNullToInt64(ID);
            DataSet ds = new DataSet();
            DataSource.Query(sqlStr, ds);
            return ds.Tables[0];
        }

        public DataTable GetExamsByCateID(string ID)
        {
            string sqlStr = " select * from Register_TrainingExam where TrainingCategoryID = " + PublicFuction.CNullToInt64(ID);
            DataSet ds = new DataSet();
            DataSource.Query(sqlStr, ds);
            // Unlike GetCategoryByID, this returns null when the query produced no table, so
            // callers must check for null. An empty table is still returned as it is.
            if (ds.Tables != null && ds.Tables.Count > 0)
            {
                return ds.Tables[0];
            }
            return null;
        }

        /// <summary>
        /// 培训页面
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="orderby"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {

            StringBuilder sqlStr = new StringBuilder();
            // With no orderby given, the newest training code comes first, and creation date
            // breaks ties.
            if (string.IsNullOrEmpty(orderby))
                orderby = "A.TrainingCode desc, A.CreateDate desc";

            // The condition is appended after "where 1 = 1 ", so it must start with a connector
            // such as " and ...". An empty condition drops the where clause. row_number numbers
            // the filtered rows in orderby order, and the outer query then cuts one page from that
            // numbering.
            sqlStr.AppendFormat(@"select * from (select row_number() over(order by {1}) rowIndex, A.* from Register_TrainingCategory A  {0}) list ",
                 string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition, orderby
                );
            // currentPage is zero-based. For example, pageSize 10 with currentPage 2 selects rows
            // 21 to 30, and currentPage 0 selects rows 1 to 10.
            sqlStr.AppendFormat("where list.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1) + "");
            // The count reuses the same condition, so totalCount is the filtered total before
            // paging. Because it runs in the same batch, it lands in the second result table.
            sqlStr.AppendFormat("select count(A.ID)   from Register_TrainingCategory A  {0} ",
                string.IsNullOrEmpty(condition) ? "" : "where 1 = 1 " + condition
                );
            DataSet ds = new DataSet();
            DataSource.Query(sqlStr.ToString(), ds);
            // The total is read from the first cell of the second table; the page rows stay in the
            // first table.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 报名页面
        /// </summary>
        /// <returns></returns>
        public DataTable GetAllCategory()
        {
            StringBuilder sqlStr = new StringBuilder();
            // Returns only rows with IsShow = 1, with three columns, newest code first.
            // GetAllCategoryDetail below returns every column of the same rows in the same order.
            sqlStr.AppendFormat(@"select ID, TrainingName, TrainingCode from Register_TrainingCategory a where IsShow = 1 order by a.TrainingCode desc");
            DataSet ds = new DataSet();
            DataSource.Query(sqlStr.ToString(), ds);
            return ds.Tables[0];
        }

        public DataTable GetAllCategoryDetail()
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.AppendFormat(@"select  *  from Register_TrainingCategory a where IsShow = 1 order by a.TrainingCode desc");
            DataSet ds = new DataSet();
            DataSource.Query(sqlStr.ToString(), ds);
            return ds.Tables[0];
        }

        public ReturnCode CategoryDelete(string ID)
        {
            ParameterList listParam = new ParameterList();
            // The ID text is bound to a BigInt parameter, and the Execute result is returned
            // unchanged. An ID that matches no row deletes nothing.
            listParam.addParameter("@ID", System.Data.SqlDbType.BigInt, 8, ID);
            ReturnCode returnCode = null;
            returnCode = DataSource.Execute(" delete from Register_TrainingCategory where ID = @ID", listParam);
            return returnCode;
        }

        public ReturnCode CategoryShow(string IDs, string IsShow, string updateUserID)
        {
            ParameterList listParam = new ParameterList();
            // IDs is converted to a single 64-bit number, so the update matches only the row whose
            // ID equals that number.
            listParam.addParameter("@IDs", System.Data.SqlDbType.BigInt, 64, PublicFuction.CNullToInt64(IDs));
            // Store 0 to hide the category and 1 to show it; the listing methods above filter on
            // IsShow = 1.
            listParam.addParameter("@IsShow", System.Data.SqlDbType.Bit, 2, PublicFuction.CNullToInt(IsShow));
            listParam.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 64, PublicFuction.CNullToInt64(updateUserID));
            ReturnCode returnCode = null;
            // UpdateDate comes from the database server clock through GETDATE(), not from the
            // application's clock.
            returnCode = DataSource.Execute(" Update  Register_TrainingCategory set "
                + " IsShow = @IsShow, UpdateUserID = @UpdateUserID, UpdateDate = GETDATE() where ID = @IDs ", listParam);
            return returnCode;
        }

        public ReturnCode CategorySave(long ID, string trainingCode, string TrainingName, string TrainingFullName, string TrainingEnterprise,
            string CertificateName, string CertificateNameSecond, string CertificatePrefix, int Certificatelength,
            string fileCard, long UpdateUserID,string TeacherIDs,String examStr,SignTime signTime)
        {
            ParameterList listParam = new ParameterList();
            listParam.addParameter("@ID", System.Data.SqlDbType.BigInt, 64, ID);
            listParam.addParameter("@TrainingCode", System.Data.SqlDbType.NVarChar, 100, trainingCode);
            listParam.addParameter("@TeacherIDS", System.Data.SqlDbType.NVarChar, 200, TeacherIDs);
            listParam.addParameter("@TrainingName", System.Data.SqlDbType.NVarChar, 100, TrainingName);
            listParam.addParameter("@TrainingFullName", System.Data.SqlDbType.NVarChar, 100, TrainingFullName);
            listParam.addParameter("@TrainingEnterprise", System.Data.SqlDbType.NVarChar, 100, TrainingEnterprise);
            listParam.addParameter("@CertificateName", System.Data.SqlDbType.NVarChar, 100, CertificateName);
            listParam.addParameter("@CertificateNameSecond", System.Data.SqlDbType.NVarChar, 100, CertificateNameSecond);
            listParam.addParameter("@CertificatePrefix", System.Data.SqlDbType.NVarChar, 100, CertificatePrefix);
            listParam.addParameter("@Certificatelength", System.Data.SqlDbType.Int, 10, Certificatelength);
            listParam.addParameter("@FileCard", System.Data.SqlDbType.NChar, 50, fileCard);
            listParam.addParameter("@UpdateUserID", System.Data.SqlDbType.BigInt, 64, UpdateUserID);
            // examStr is sent as a Text parameter sized 100000, far above the 100-character limits
            // of the name fields.
            listParam.addParameter("@ExamStr", System.Data.SqlDbType.Text, 100000, examStr);


            // The SignTime values are strings bound to DateTime parameters, so each one must be
            // text that the provider can convert to a date.
            listParam.addParameter("@aMSignInTime", System.Data.SqlDbType.DateTime, 100, signTime.taMSignInTime);
            listParam.addParameter("@aMSignOffTime", System.Data.SqlDbType.DateTime, 100, signTime.taMSignOffTime);
            listParam.addParameter("@pMSignInTime", System.Data.SqlDbType.DateTime, 100, signTime.tpMSignInTime);
            listParam.addParameter("@pMSignOffTime", System.Data.SqlDbType.DateTime, 100, signTime.tpMSignOffTime);
            listParam.addParameter("@nightSignInTime", System.Data.SqlDbType.DateTime, 100, signTime.tnightSignInTime);
            listParam.addParameter("@nightSignOffTime", System.Data.SqlDbType.DateTime, 100, signTime.tnightSignOffTime);


            ReturnCode returnCode = null;
            DataSet ds = new DataSet();
            // The procedure's result sets fill ds, which the -3 branch below reads. Any other code
            // keeps the summary the procedure returned.
            returnCode = DataSource.RunProc("Register_Category_Save", listParam, ds);
            if (returnCode.Code == -2)
            {
                returnCode.Summary = "保存失败，班级编号已存在！";
            }
            if(returnCode.Code == -3)
            {
                // For -3, the first cell of the first result table is taken as the duplicate
                // subject code. This relies on the procedure returning that row along with the
                // code.
                returnCode.Summary = "保存失败，科目编号"+ COSystemLib.Base.PublicFuction.CNullToStr(ds.Tables[0].Rows[0][0]) +"已存在！";
            }


            return returnCode;
        }
    }
}
