/*
 * Stores and reports exam scores per member and training class in Register_MemberExamScore.
 * Besides the query, insert, batch insert, update and delete pattern shared with the other member
 * records, it runs a stored procedure that imports scores for the session user. It also summarises
 * pass counts per exam name with 60 as the pass mark, lists a class's exam names, and checks
 * whether a name is already used by another class. Caught exceptions become a negative Code with
 * the message as Summary: -99 for plain statements, -999 for the import.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using COSystemLib.Base;
using System.Web.UI;
using COSystemLib;

namespace RegisterManagerLib
{
    public class MemberExamScore
    {
        public DataTable Query(string Conditon)
        {
            // The exam name shown comes from the linked Register_TrainingExam row when there is
            // one and otherwise from the name stored on the score row. Term, category and student
            // number come through TermStudentID, and ordering by newest ID is added only with a
            // non-null condition.
            string queryString = "Select  distinct a.*,x.StudentNo,y.TermName,z.TrainingName,Isnull(m.ExamName,a.ExamName) ExamName,b.MemberName,b.RegisterID,b.MemberID as B_MemberID,c.TrainingClassName ,c.StudyDate,c.StudyPlace \n  from Register_MemberExamScore a \n left join Register_Member b on a.MemberID = b.ID \n Left Join Register_TrainingClass c on a.TrainingClassID = c.ID \n left join Register_ClassSystemUser e on a.TrainingClassID = e.ClassID \n left join Register_TrainingExam m on a.ExamID=m.ID left join Register_TrainingTermStudent x  on a.TermStudentID=x.ID \n left join Register_TrainingTerm y on x.TermID=y.ID \n left join Register_TrainingCategory z on y.TrainingCategoryID=z.ID \n Where 1=1 \n";
            if (Conditon != null)
                queryString = queryString + Conditon + " order by a.id desc";
            DataTable retTable= new DataTable();
            DataSource.Query(queryString, null, retTable);
            return retTable;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns>查询结果</returns>
        public DataTable Query(string Conditon, string orderBy)
        {
            // This overload has none of the term, category or exam joins, so ExamName is the
            // stored value, and ordering is applied only when orderBy is not empty.
            string queryString = "Select distinct a.*,b.MemberName,b.RegisterID,b.MemberID as B_MemberID,c.TrainingClassName ,c.StudyDate,c.StudyPlace \n  from Register_MemberExamScore a \n left join Register_Member b on a.MemberID = b.ID \n Left Join Register_TrainingClass c on a.TrainingClassID = c.ID \n left join Register_ClassSystemUser e on a.TrainingClassID = e.ClassID \n Where 1=1 \n";
            if (Conditon != null)
                queryString += Conditon;
            if (!string.IsNullOrEmpty(orderBy))
                queryString += " order by  "+ orderBy;

            DataTable retTable = new DataTable();
            DataSource.Query(queryString, null, retTable);
            return retTable;
        }

        public ReturnCode DeleteMore(string IDCollection)
        {
            // IDs pass through CNullToInt64 before going into the IN list; a null IDCollection
            // throws here, outside the try.
            string strSql = "delete from Register_MemberExamScore where ID in (" + string.Join(",", Array.ConvertAll(IDCollection.Split(','), s => PublicFuction.CNullToInt64(s).ToString())) + ")";

            ReturnCode returnCode = new ReturnCode();

            try
            {
                if (string.IsNullOrEmpty(strSql.ToString()))
                    return returnCode;
                returnCode = DataSource.Execute(strSql.ToString(), null);
            }
            catch (Exception e)
            {
                returnCode.Code = -99;
                returnCode.Summary = e.Message;
            }


            return returnCode;
        }
        /// <summary>
        /// Arguments start with TrainingClassID and then MemberID, the order InsertMore also uses;
        /// all values, including the score and date text, are bound as parameters.
        /// </summary>
        public ReturnCode Insert(string TrainingClassID, string MemberID, string ExamName, string ExamScore, string ExamDate, string Remark,string UserID)
        {
            string strSql = "insert into Register_MemberExamScore (MemberID,TrainingClassID,ExamName,ExamScore,ExamDate,UserID,Remark)"
                          + "values(@MemberID,@TrainingClassID,@ExamName,@ExamScore,@ExamDate,@UserID,@Remark)";
            ParameterList pList = new ParameterList();
            pList.addParameter("@TrainingClassID", TrainingClassID);
            pList.addParameter("@ExamName", ExamName);
            pList.addParameter("@ExamScore", ExamScore);
            pList.addParameter("@ExamDate", ExamDate);
            pList.addParameter("@UserID", UserID);
            pList.addParameter("@Remark", Remark);
            pList.addParameter("@MemberID", MemberID);
            ReturnCode returnCode = new ReturnCode();

            try
            {
                if (string.IsNullOrEmpty(strSql.ToString()))
                    return returnCode;
                returnCode = DataSource.Execute(strSql.ToString(), pList);
            }
            catch (Exception e)
            {
                returnCode.Code = -99;
                returnCode.Summary = e.Message;
            }


            return returnCode;
        }

        /// <summary>
        /// Sends one insert per member ID in a single command, all sharing the other six
        /// parameters; an empty array sends nothing and returns the new ReturnCode.
        /// </summary>
        public ReturnCode InsertMore(string TrainingClassID, long[] MemberIDCollection, string ExamName, string ExamScore, string ExamDate, string Remark, string UserID)
        {
            StringBuilder strSql = new StringBuilder();
            string strAdd1 = "insert into Register_MemberExamScore (MemberID,TrainingClassID,ExamName,ExamScore,ExamDate,UserID,Remark)";
            foreach (long MemberID in MemberIDCollection)
            {
                strSql.AppendLine(strAdd1);
                strSql.AppendLine("values(" + MemberID + ",@TrainingClassID,@ExamName,@ExamScore,@ExamDate,@UserID,@Remark)");
            }
            ParameterList pList = new ParameterList();
            pList.addParameter("@TrainingClassID", TrainingClassID);
            pList.addParameter("@ExamName", ExamName);
            pList.addParameter("@ExamScore", ExamScore);
            pList.addParameter("@ExamDate", ExamDate);
            pList.addParameter("@UserID", UserID);
            pList.addParameter("@Remark", Remark);
            ReturnCode returnCode = new ReturnCode();

            try
            {
                if (string.IsNullOrEmpty(strSql.ToString()))
                    return returnCode;
                returnCode = DataSource.Execute(strSql.ToString(), pList);
            }
            catch (Exception e)
            {
                returnCode.Code = -99;
                returnCode.Summary = e.Message;
            }


            return returnCode;
        }

        /// <summary>
        /// Takes the row ID first, ahead of TrainingClassID and MemberID, and overwrites all seven
        /// columns of that row.
        /// </summary>
        public ReturnCode Update(string ID, string TrainingClassID, string MemberID, string ExamName, string ExamScore, string ExamDate, string Remark, string UserID)
        {
            string strSql = "Update  Register_MemberExamScore  set  "
                          + " MemberID=@MemberID,TrainingClassID=@TrainingClassID,ExamName=@ExamName,ExamScore=@ExamScore,ExamDate=@ExamDate,UserID=@UserID,Remark=@Remark \nwhere ID=@ID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@TrainingClassID", TrainingClassID);
            pList.addParameter("@ExamName", ExamName);
            pList.addParameter("@ExamScore", ExamScore);
            pList.addParameter("@ExamDate", ExamDate);
            pList.addParameter("@UserID", UserID);
            pList.addParameter("@Remark", Remark);
            pList.addParameter("@MemberID", MemberID);
            pList.addParameter("@ID", ID);
            ReturnCode returnCode = new ReturnCode();

            try
            {
                if (string.IsNullOrEmpty(strSql.ToString()))
                    return returnCode;
                returnCode = DataSource.Execute(strSql.ToString(), pList);
            }
            catch (Exception e)
            {
                returnCode.Code = -99;
                returnCode.Summary = e.Message;
            }
            return returnCode;
        }

        /// <summary>
        /// Calls Register_MemberExamScoreImport with the current session's UserID and the given ID,
        /// both as BigInt. It needs a live HttpContext with a UserID in session; a missing one
        /// throws inside the try and comes back as -999. The parameter list is cleared only when
        /// the procedure returns normally.
        /// </summary>
        public ReturnCode Import(long ID)
        {
            ReturnCode returnCode = new ReturnCode();

            try
            {
                COSystemLib.Base.ParameterList pList = new COSystemLib.Base.ParameterList();
                pList.addParameter("@UserID", System.Data.SqlDbType.BigInt, 0, HttpContext.Current.Session["UserID"].ToString());
                pList.addParameter("@ID", System.Data.SqlDbType.BigInt, 0, ID);
                returnCode = COSystemLib.DataSource.RunProc("Register_MemberExamScoreImport", pList);
                pList.clareParameters();
            }
            catch (Exception e)
            {
                returnCode.Code = -999;
                returnCode.Summary = e.Message;
            }
            return returnCode;
        }
        
        #region 查询汇总
        /// <summary>
        /// 获取查询类别统计结果
        /// </summary>
        /// <returns></returns>
        public DataTable GetSummary(string examNames)
        {
            // examNames goes inside "in (...)" as raw SQL, so it must be a list of quoted names or
            // a subquery, as the long overload passes. Per name, Count is its number of rows and
            // PassCount those scoring at least 60; 40 rows with 30 passes give NoPassCount 10,
            // PassRate 75.00 and NoPassRate 25.00.
            StringBuilder queryString = new StringBuilder();
            queryString.AppendLine("select m.ExamName,m.[Count],m.PassCount,(m.[Count]-m.PassCount) as NoPassCount,");
            // Multiplying by 100.00 first makes the division decimal rather than integer. Count is
            // never zero, because each group holds at least one row.
            queryString.AppendLine(" cast(\t\t  100.00*m.passCount/[Count] as decimal(5,2)) as PassRate,");
            queryString.AppendLine(" cast(100.00-100.00*m.passCount/[Count] as decimal(5,2)) as NoPassRate");
            queryString.AppendLine("  from( ");
            queryString.AppendLine("        select a.ExamName, count(*) as [Count]\t,");
            // This correlated subquery counts over the whole table, matched by name alone.
            queryString.AppendLine("               (select count(*) from Register_MemberExamScore  b where  b.ExamScore>=60 and b.ExamName=a.ExamName) as PassCount ");
            queryString.AppendLine("        from Register_MemberExamScore a ");
            queryString.AppendLine("        group by ExamName having a.ExamName in (" + examNames + ") ");
            queryString.AppendLine("  ) m");
            DataTable retTable = new DataTable();
            COSystemLib.DataSource.Query(queryString.ToString(), null, retTable);

            return retTable;
        }

        public DataTable GetSummary(long TrainingClassID)
        {
            // The name list is a subquery, so the summary covers the exam names this class uses,
            // while Count and PassCount include rows of every class that shares those names.
            return GetSummary("select distinct ExamName from Register_MemberExamScore where TrainingClassID in (" + TrainingClassID + ")");
        }

        public DataTable GetExamName(long TrainingClassID)
        {
            StringBuilder queryString = new StringBuilder();
            // The class ID is written into the SQL as digits; one row comes back per distinct exam
            // name.
            queryString.AppendLine("select distinct ExamName from Register_MemberExamScore where TrainingClassID in (" + TrainingClassID + ")");

            DataTable retTable = new DataTable();
            COSystemLib.DataSource.Query(queryString.ToString(), null, retTable);

            return retTable;
        }
        #endregion

        /// <summary>
        /// 判断考试记录名称是否已存在
        /// </summary>
        /// <returns></returns>
        public bool ExamNameExist(string examName,string trainingClassID)
        {
            // Counts rows with the same name in a class other than the given one, so the result is
            // true only when another class already uses the name.
            string queryString = "select count(*) from Register_MemberExamScore where ExamName=@ExamName and trainingClassID<>@TrainingClassID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@ExamName", examName);
            pList.addParameter("@TrainingClassID", trainingClassID);

            DataTable retTable = new DataTable();
            COSystemLib.DataSource.Query(queryString.ToString(), pList, retTable);
            // count(*) without grouping returns exactly one row, so Rows[0][0] exists.
            return int.Parse(retTable.Rows[0][0].ToString()) > 0;
        }
 
    }
}
