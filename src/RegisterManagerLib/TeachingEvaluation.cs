/*
 * Data access for teaching evaluation records, which are stored in Register_TeachingEvaluation and
 * linked to member class permits through PermitID. Every method builds a SQL batch as text and
 * runs it through the shared static DataSource, so the methods share no state and can be called in
 * any order. Insert and Update turn a Hashtable of column names and values into statements, and
 * Insert reads back the new identity. The query methods join permits, members, classes and
 * classrooms, and page results with row_number. The remaining methods read the survey questions
 * and answers used for grading, and pass an answer string to a stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    ///讲师授课评价Register_TeachingEvaluation
    /// </summary>
    public class TeachingEvaluation
    {
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Field names and values are appended in the same loop step, so the two lists stay
            // aligned whatever order the Hashtable enumerates in.
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder oSqlComm = new StringBuilder();
            StringBuilder sqlField = new StringBuilder();
            StringBuilder sqlValue = new StringBuilder();

            while (ide.MoveNext())
            {
                // Entries whose value is null are left out entirely, so those columns take their
                // database defaults.
                if (ide.Value != null)
                {
                    // Only an exact empty string becomes SQL Null here, with no trimming, so a
                    // value of a single space is stored as a quoted space.
                    if (!ide.Value.ToString().Equals(""))
                    {
                        sqlValue.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                    }
                    else
                    {
                        sqlValue.Append("Null,");
                    }
                    // The key goes through the same quoting helper as the values, and its spaces
                    // are removed, so "Eval Level" becomes the column [EvalLevel].
                    sqlField.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ","") + "],");
                }
            }
            // If every value was null, no statement is built and the command text passed to Query
            // is empty.
            if (sqlField.Length > 0)
            {
                oSqlComm.AppendLine("Insert into Register_TeachingEvaluation ");
                oSqlComm.AppendLine("(");
                // Substring drops the trailing comma left by the loop, so "[A],[B]," becomes
                // "[A],[B]".
                oSqlComm.AppendLine(sqlField.ToString().Substring(0, sqlField.ToString().Length - 1));
                oSqlComm.AppendLine(")");
                oSqlComm.AppendLine("values");
                oSqlComm.AppendLine("(");
                oSqlComm.AppendLine(sqlValue.ToString().Substring(0, sqlValue.ToString().Length - 1));
                oSqlComm.AppendLine(")");
                // SCOPE_IDENTITY() returns the identity generated by this insert in the same
                // batch, and that result fills the table read below.
                oSqlComm.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dsIdentity = new DataTable();
            ReturnCode rc = DataSource.Query(oSqlComm.ToString(), null, dsIdentity);
            // When no row comes back, id is set to 0, so a caller can treat 0 as meaning no new
            // record.
            id = dsIdentity.Rows.Count > 0 ? PublicFuction.CNullToInt64(dsIdentity.Rows[0][0]) : 0;
            return rc;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder sqlText = new StringBuilder();
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            sqlText.AppendLine("Update Register_TeachingEvaluation Set");
            // The counter i only marks whether a column has already been written, so a comma goes
            // before the second and later assignments and never before the first.
            int i = 1;
            while (ide.MoveNext())
            {
                if (ide.Value != null)
                {
                    if (i > 1)
                    {
                        sqlText.Append(",");
                    }
                    else
                    {
                        i++;
                    }
                    sqlText.Append("[" + ide.Key.ToString() + "]=");
                    // Unlike Insert, the value is trimmed before the empty check, so
                    // whitespace-only values are written as Null.
                    if (!ide.Value.ToString().Trim().Equals(""))
                    {
                        // Single quotes are doubled inline here rather than through the helper, so
                        // O'Neil is written as 'O''Neil'.
                        sqlText.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                    }
                    else
                    {
                        sqlText.Append("Null");
                    }
                }
            }
            if (sqlText.Length > 0)
            {
                // The id filter limits the update to one evaluation row.
                sqlText.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(sqlText.ToString(), null);
            return rc;
        }
        /// <summary>
        /// 删除ID列表中的评价
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            List<string> idList = new List<string>();
            // A null ids string is treated as empty, and each comma-separated piece is trimmed and
            // parsed as a long.
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long parsed;
                if (long.TryParse(part.Trim(), out parsed))
                {
                    // Pieces that do not parse are dropped, so "3, 5,x" yields the list "3,5".
                    idList.Add(parsed.ToString());
                }
            }
            string safeIds = string.Join(",", idList);
            ReturnCode result = new ReturnCode();
            result = DataSource.Execute("Delete from Register_TeachingEvaluation where id in(" + safeIds + ")", null);
            return result;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ReturnCode Delete(long id)
        {
            ReturnCode result = new ReturnCode();
            result = DataSource.Execute("Delete from Register_TeachingEvaluation where id =" + id, null);
            return result;
        }
        /// <summary>
        /// 根据查询条件返回Register_TeachingEvaluation所有字段和所有数据，
        /// 参数条件最好传入相应的参数，避免SQL注入
        /// </summary>
        /// <param name="pageSize">每页显示多少条</param>
        /// <param name="currentPage">第几页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序字段</param>
        /// <param name="totalCount">返回查询总数</param>
        /// <returns>查询到的数据表</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby,out int totalCount)
        {
            // When no ordering is given, results are sorted by permit ID descending, which uses
            // the alias a of Register_MemberClassPermit.
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder oSqlComm = new StringBuilder();
            oSqlComm.AppendLine("select * from ");
            oSqlComm.AppendLine("(");
            // row_number numbers every matching row in the requested order, and the outer query
            // then keeps one page of those numbers.
            oSqlComm.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            oSqlComm.AppendLine("         v.*,c.TrainingClassName,f.ClassRoomName as TrainingClassRoomName,b.MemberName,a.ID as ClassPermitID,");
            
            // EvaluationLevel values 1 to 4 are turned into display labels, and any other value
            // gives a null label.
            oSqlComm.AppendLine("         case v.EvaluationLevel when 1 then '优' when 2 then '良' when 3 then '中' when 4 then '差' end as  EvaluationLevelName  ");
            oSqlComm.AppendLine("     from Register_MemberClassPermit a");
            // This is an inner join, so only permits that already have an evaluation are returned.
            oSqlComm.AppendLine("         join Register_TeachingEvaluation v on a.ID=v.PermitID");
            oSqlComm.AppendLine("         left join Register_Member b on a.MemberID = b.ID ");
            oSqlComm.AppendLine("         Left Join Register_TrainingClass c on a.TrainingClassID = c.ID");
            oSqlComm.AppendLine("         Left Join Register_TrainingClassRoom f on a.TrainingClassRoomID = f.ID ");
            // The condition is appended directly after "where 1=1", so it must start with a
            // connector such as " and ...", or be empty.
            oSqlComm.AppendLine("     where 1=1 " + condition);
            oSqlComm.AppendLine(") mail");
            // currentPage is zero-based: with pageSize 10, page 0 covers rows 1 to 10 and page 2
            // covers rows 21 to 30.
            oSqlComm.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            oSqlComm.AppendLine("");
            // The count runs in the same batch with the same joins and condition, so it arrives as
            // the second table of the DataSet.
            oSqlComm.AppendLine("select COUNT(*) from Register_MemberClassPermit a");
            oSqlComm.AppendLine("     join Register_TeachingEvaluation v on a.ID=v.PermitID");
            oSqlComm.AppendLine("     left join Register_Member b on a.MemberID = b.ID ");
            oSqlComm.AppendLine("     Left Join Register_TrainingClass c on a.TrainingClassID = c.ID");
            oSqlComm.AppendLine("     Left Join Register_TrainingClassRoom f on a.TrainingClassRoomID = f.ID ");
            oSqlComm.AppendLine(" where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(oSqlComm.ToString(), ds);
            // totalCount counts every matching row, ignoring paging, which lets callers work out
            // how many pages there are.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据查询条件返回Register_TeachingEvaluation所有字段和所有数据，
        /// 参数条件最好传入相应的参数，避免SQL注入
        /// </summary>
        /// <param name="pageSize">每页显示多少条</param>
        /// <param name="currentPage">第几页</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序字段</param>
        /// <returns>查询到的数据表</returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder oSqlComm = new StringBuilder();
            oSqlComm.AppendLine("select * from ");
            oSqlComm.AppendLine("(");
            oSqlComm.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            // This overload also returns a.MemberID and runs no count, so it sends one statement
            // per page instead of two.
            oSqlComm.AppendLine("         v.*,c.TrainingClassName,f.ClassRoomName as TrainingClassRoomName,b.MemberName,a.ID as ClassPermitID,a.MemberID,");

            oSqlComm.AppendLine("         case v.EvaluationLevel when 1 then '优' when 2 then '良' when 3 then '中' when 4 then '差' end as  EvaluationLevelName  ");
            oSqlComm.AppendLine("     from Register_MemberClassPermit a");
            oSqlComm.AppendLine("         join Register_TeachingEvaluation v on a.ID=v.PermitID");
            oSqlComm.AppendLine("         left join Register_Member b on a.MemberID = b.ID ");
            oSqlComm.AppendLine("         Left Join Register_TrainingClass c on a.TrainingClassID = c.ID");
            oSqlComm.AppendLine("         Left Join Register_TrainingClassRoom f on a.TrainingClassRoomID = f.ID ");
            oSqlComm.AppendLine("     where 1=1 " + condition);
            oSqlComm.AppendLine(") mail");
            // Paging follows the same zero-based rule as the overload that returns totalCount.
            oSqlComm.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            oSqlComm.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(oSqlComm.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 根据查询条件返回记录总数，
        /// 参数条件最好传入相应的参数，避免SQL注入
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>查询总数</returns>
        public int GetByQueryCount(string condition)
        {
        
            StringBuilder oSqlComm = new StringBuilder();
            // The joins and condition match GetByQuery, so the count agrees with the rows those
            // pages can return.
            oSqlComm.AppendLine("select COUNT(*) from Register_MemberClassPermit a");
            oSqlComm.AppendLine("     join Register_TeachingEvaluation v on a.ID=v.PermitID");
            oSqlComm.AppendLine("     left join Register_Member b on a.MemberID = b.ID ");
            oSqlComm.AppendLine("     Left Join Register_TrainingClass c on a.TrainingClassID = c.ID");
            oSqlComm.AppendLine("     Left Join Register_TrainingClassRoom f on a.TrainingClassRoomID = f.ID ");
            oSqlComm.AppendLine(" where 1=1 " + condition);
            DataSet ds = new DataSet();
            DataSource.Query(oSqlComm.ToString(), ds);
            // COUNT(*) always yields one row, so reading row 0 of the first table is expected to
            // succeed when the query runs.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
        /// <summary>
        /// 获取一条信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DataTable Get(long id)
        {
            DataTable result = new DataTable();
            // Returns an empty table when no evaluation has that id.
            DataSource.Query("select * from Register_TeachingEvaluation a where a.Id=" + id, null, result);
            return result;
        }
        /// <summary>
        /// 讲师评价班级查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="currentPage"></param>
        /// <param name="condition"></param>
        /// <param name="mebmerID"></param>
        /// <returns></returns>
        public DataTable GetClassRoomToEval(int pageSize, int currentPage, string condition,long mebmerID)
        {
            // Rows are sorted by training class and then classroom, newest IDs first, and callers
            // cannot change this order.
            string orderby = "c.ID desc,f.ID desc";
            StringBuilder oSqlComm = new StringBuilder();
            oSqlComm.AppendLine("select * from ");
            oSqlComm.AppendLine("(");
            oSqlComm.AppendLine("\t    select row_number()over (order by " + orderby + ") rowIndex,");
            oSqlComm.AppendLine("         v.*,c.TrainingClassName,f.ClassRoomName as TrainingClassRoomName,b.MemberName,a.ID as ClassPermitID,");

            oSqlComm.AppendLine("         case v.EvaluationLevel when 1 then '优' when 2 then '良' when 3 then '中' when 4 then '差' end as  EvaluationLevelName  ");
            oSqlComm.AppendLine("     from Register_MemberClassPermit a");
            // A left join is used here, so the member's permits with no evaluation yet still
            // appear, with null evaluation columns and a null level label.
            oSqlComm.AppendLine("         Left join Register_TeachingEvaluation v on a.ID=v.PermitID");
            oSqlComm.AppendLine("         left join Register_Member b on a.MemberID = b.ID ");
            oSqlComm.AppendLine("         Left Join Register_TrainingClass c on a.TrainingClassID = c.ID");
            oSqlComm.AppendLine("         Left Join Register_TrainingClassRoom f on a.TrainingClassRoomID = f.ID ");
            // The member filter comes first and the condition is appended straight after the
            // member ID, so it must start with " and" or be empty.
            oSqlComm.AppendLine("     where 1=1 and a.MemberID=" + mebmerID + condition);
            oSqlComm.AppendLine(") mail");
            // Zero-based paging as in GetByQuery: pageSize 20 and currentPage 1 select rows 21 to
            // 40.
            oSqlComm.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + pageSize * (currentPage + 1));
            oSqlComm.AppendLine("");
            DataSet ds = new DataSet();
            DataSource.Query(oSqlComm.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取评课问题列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetTeachingEvalQuestion()
        {
            StringBuilder oSqlComm = new StringBuilder();
            // One row per question, with up to four answer slots laid out side by side as columns.
            oSqlComm.AppendLine("select  b.QuestionGroupName,c.QuestionGroupID, c.QuestionName,c.ID QuestionID,");
            oSqlComm.AppendLine("\t    d1.AnswerName AnswerName1,d1.ID as AnswerID1 ,d1.AnswerSonType AnswerSonType1,");
            oSqlComm.AppendLine("\t    d2.AnswerName AnswerName2,d2.ID as AnswerID2 ,d2.AnswerSonType AnswerSonType2,");
            oSqlComm.AppendLine("     d3.AnswerName AnswerName3,d3.ID as AnswerID3 ,d3.AnswerSonType AnswerSonType3,");
            oSqlComm.AppendLine(" \td4.AnswerName AnswerName4,d4.ID as AnswerID4 ,d4.AnswerSonType AnswerSonType4");
            oSqlComm.AppendLine("");
            oSqlComm.AppendLine("");
            oSqlComm.AppendLine("");
            oSqlComm.AppendLine("from CRM_InvestItem a");
            oSqlComm.AppendLine("     join CRM_InvestQuestionGroup b on a.ID=b.InvestItemID");
            oSqlComm.AppendLine("     join CRM_InvestQuestion c on b.ID=c.QuestionGroupID");
            // Each of d1 to d4 joins only answers of one AnswerSonType from 1 to 4, so a missing
            // type leaves that slot null, and two answers with the same type for a question give
            // that question duplicate rows.
            oSqlComm.AppendLine("     left join CRM_InvestAnswer d1 on c.ID=d1.QuestionID and d1.AnswerSonType=1");
            oSqlComm.AppendLine("     left join CRM_InvestAnswer d2 on c.ID=d2.QuestionID and d2.AnswerSonType=2");
            oSqlComm.AppendLine("     left join CRM_InvestAnswer d3 on c.ID=d3.QuestionID and d3.AnswerSonType=3");
            oSqlComm.AppendLine("     left join CRM_InvestAnswer d4 on c.ID=d4.QuestionID and d4.AnswerSonType=4");
            oSqlComm.AppendLine("");
            // Questions are limited to survey items whose plan matches the fixed InvestCode and
            // InvestType values.
            oSqlComm.AppendLine("where a.InvestID in(select ID from CRM_InvestPlan where InvestCode='0007' and InvestType='7')");
            // Ordering by group ID and then question ID keeps each group's questions together.
            oSqlComm.AppendLine("order by b.ID,c.ID");
            DataSet ds = new DataSet();
            DataSource.Query(oSqlComm.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取评课问题答案列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetTeachingEvalQuestionAnswer()
        {
            StringBuilder oSqlComm = new StringBuilder();
            // Unlike GetTeachingEvalQuestion, this returns one row per answer rather than one row
            // per question.
            oSqlComm.AppendLine("select  b.QuestionGroupName,c.QuestionGroupID, c.QuestionName,d.QuestionID,d.AnswerName,d.ID as AnswerID ,d.AnswerSonType");
            oSqlComm.AppendLine("from CRM_InvestItem a");
            oSqlComm.AppendLine("     join CRM_InvestQuestionGroup b on a.ID=b.InvestItemID");
            oSqlComm.AppendLine("     join CRM_InvestQuestion c on b.ID=c.QuestionGroupID");
            // The inner join leaves out questions that have no answers, and no ORDER BY is given,
            // so row order is not defined.
            oSqlComm.AppendLine("     join CRM_InvestAnswer d on c.ID=d.QuestionID");
            oSqlComm.AppendLine("where a.InvestID in(select ID from CRM_InvestPlan where InvestCode='0007' and InvestType='7')");
            DataSet ds = new DataSet();
            DataSource.Query(oSqlComm.ToString(), ds);
            return ds.Tables[0];
        }
        /// <summary>
        /// 保存提课堂评价问题
        /// </summary>
        /// <param name="teachingEvaluationID"></param>
        /// <param name="saveStr"></param>
        /// <returns></returns>
        public ReturnCode SaveTeachingEvalQuestion(long teachingEvaluationID,string saveStr)
        {
            ParameterList paramList = new ParameterList();
            // The evaluation ID and the answer string are passed as typed parameters to the stored
            // procedure, which decides how the string is read.
            paramList.addParameter("@TeachingEvaluationID", SqlDbType.BigInt, 8, teachingEvaluationID);
            // A size of -1 with VarChar maps to varchar(max), so the string is not cut to a fixed
            // length.
            paramList.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);
            ReturnCode rReturnCode = DataSource.RunProc("Register_SaveTeachingEvalQuestion", paramList);
            return rReturnCode;
        }
        /// <summary>
        /// 返回评课问题结果
        /// </summary>
        /// <param name="teachingEvaluationID"></param>
        /// <returns></returns>
        public DataTable GetTeachingEvalQuestionResult(long teachingEvaluationID)
        {
            StringBuilder oSqlComm = new StringBuilder();
            ParameterList paramList = new ParameterList();
            paramList.addParameter("@TeachingEvaluationID", SqlDbType.BigInt, 8, teachingEvaluationID);
            // The evaluation ID is bound as the @TeachingEvaluationID parameter rather than pasted
            // into the text, and every stored result row for that evaluation is returned.
            oSqlComm.AppendLine("select * from CRM_InvestResult where TeachingEvaluationID=@TeachingEvaluationID");
            DataSet ds = new DataSet();
            DataSource.Query(oSqlComm.ToString(), paramList, ds);
            return ds.Tables[0];
        }
    }
}
