/*
 * Reads and writes teacher-evaluation records in the Register_TrainingEval table through the
 * shared DataSource helper, returning ReturnCode results or DataTables. Writes come in two shapes:
 * Hashtable-based Insert and Update build a parameterised statement at run time from column/value
 * pairs, while the entity-based overloads bind a fixed column list. Reads either select by ID or
 * call stored procedures for paged search, and ConvertEntity turns the rows into
 * TrainingEvalEntity objects. Deleting evaluations also removes their CRM_InvestResult rows, and
 * the last methods load the survey questions and the saved answers for an evaluation.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 教师评估业务类
    /// </summary>
   public class TrainingEval
    {
        /// <summary>
        /// 根据指定条件删除多条记录
        /// </summary>
        /// <param name="ids">ID集合（如果为多条则逗号隔开）</param>
        /// <returns>返回成功与否</returns>
        public ReturnCode Delete(String ids)
        {
            // Rebuilds the comma list from only the trimmed parts that parse as long, so " 5, x,7"
            // becomes "5,7"; a null ids is treated as an empty string.
            StringBuilder idList = new StringBuilder();
            foreach (string part in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(part.Trim(), out value))
                {
                    if (idList.Length > 0)
                    {
                        idList.Append(",");
                    }
                    idList.Append(value);
                }
            }
            string safeIds = idList.ToString();

            ReturnCode rtn = new ReturnCode();
            // The CRM_InvestResult rows that point at the evaluations are deleted before the
            // evaluation rows themselves, both statements sent together in one batch.
            rtn = DataSource.Execute("delete from CRM_InvestResult  where TrainingEvalID IN("+safeIds+")  "
                + "Delete from Register_TrainingEval where id in("+safeIds+")", null);
            return rtn;
        }

        /// <summary>
        /// 根据指定条件删除一条记录
        /// </summary>
        /// <param name="id">主键值</param>
        /// <returns>返回成功与否</returns>
        public ReturnCode Delete(long id)
        {
            // Goes through the string overload, so deleting a single ID also clears its
            // CRM_InvestResult rows.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 写入一条記錄
        /// </summary>
        /// <param name="ht">HashTable</param>
        /// <param name="id">新增记录的主键值</param>
        /// <returns>返回成功與否</returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator ie = ht.GetEnumerator();
            StringBuilder insStr = new StringBuilder();
            StringBuilder insField = new StringBuilder();
            StringBuilder insValue = new StringBuilder();
            ParameterList p = new ParameterList();
            int paramIndex = 0;
            while (ie.MoveNext())
            {

                // Each Hashtable entry becomes one bracketed column name: the key is passed
                // through CStrToSqlStr, has its spaces removed and has any ']' doubled.
                insField.Append("[" + PublicFuction.CStrToSqlStr(ie.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // A value whose text is exactly empty is written as SQL Null; any other value is
                // bound as an NVarChar(max) parameter named @p0, @p1 and so on in enumeration
                // order. Unlike Update, whitespace-only text is bound as it is.
                if (!ie.Value.ToString().Equals(""))
                {
                    string paramName = "@p" + paramIndex++;
                    insValue.Append(paramName + ",");
                    p.addParameter(paramName, SqlDbType.NVarChar, -1, ie.Value.ToString());
                }
                else
                {
                    insValue.Append("Null,");
                }
                
            }
            // Substring drops the trailing comma from both lists; for keys A and B the column list
            // reads "[A],[B]".
            if (insField.Length > 0)
            {
                insStr.AppendLine("Insert into Register_TrainingEval ");
                insStr.AppendLine("(");
                insStr.AppendLine(insField.ToString().Substring(0, insField.ToString().Length - 1));
                insStr.AppendLine(")");
                insStr.AppendLine("values");
                insStr.AppendLine("(");
                insStr.AppendLine(insValue.ToString().Substring(0, insValue.ToString().Length - 1));
                insStr.AppendLine(")");
                // SCOPE_IDENTITY returns the identity value generated by this insert, which is
                // read back below as the new key.
                insStr.AppendLine("select SCOPE_IDENTITY()");

            }

            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.Query(insStr.ToString(), p, dt);
            // id is 0 when the query returns no row.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rtn;

        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="ht">HashTable</param>
        /// <param name="id">主键值</param>
        public ReturnCode Update(Hashtable ht, long id)
        {

            StringBuilder updStr = new StringBuilder();

            IDictionaryEnumerator ie = ht.GetEnumerator();
            updStr.AppendLine("Update Register_TrainingEval Set");

            ParameterList p = new ParameterList();
            int paramIndex = 0;
            int counter = 1;
            // On the first entry counter is bumped instead of a comma being written, so a comma
            // goes before every later assignment only.
            while (ie.MoveNext())
            {
                if (counter > 1)
                {
                    updStr.Append(",");
                }
                else
                {
                    counter++;
                }
                // Unlike Insert, the key only has ']' doubled; it is not passed through
                // CStrToSqlStr and keeps its spaces.
                updStr.Append("[" + ie.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty after trimming set the column to Null; any other value is
                // bound untrimmed as an NVarChar(max) parameter.
                if (!ie.Value.ToString().Trim().Equals(""))
                {
                    string paramName = "@p" + paramIndex++;
                    updStr.Append(paramName);
                    p.addParameter(paramName, SqlDbType.NVarChar, -1, ie.Value.ToString());
                }
                else
                {

                    updStr.Append("Null");

                }

            }

            // updStr already holds the header line here, so the where clause is always appended;
            // id is a long and is concatenated into the SQL as a number.
            if (updStr.Length > 0)
            {
                updStr.AppendLine(" where ID=" + id);
            }

            ReturnCode rtn = DataSource.Execute(updStr.ToString(),  p);
            return rtn;



        }

        /// <summary>
        /// 新增TrainingEval
        /// </summary>
        /// <param name="trainingEval">TrainingEval实体</param>
        public ReturnCode Insert(TrainingEvalEntity trainingEval, out long id)
        {
            // Parameter sizes follow the column types: 8 for BigInt and DateTime, 1 for TinyInt
            // and 800 characters for EvalRemark.
            ParameterList p = new ParameterList();
            p.addParameter("@TermStudentID", SqlDbType.BigInt, 8, trainingEval.TermStudentID);
            p.addParameter("@EvalKind", SqlDbType.TinyInt, 1, trainingEval.EvalKind);
            p.addParameter("@EvalDate", SqlDbType.DateTime, 8, trainingEval.EvalDate);
            p.addParameter("@IsEval", SqlDbType.TinyInt, 1, trainingEval.IsEval);
            p.addParameter("@EvalRemark", SqlDbType.NVarChar, 800, trainingEval.EvalRemark);
            p.addParameter("@CreateDate", SqlDbType.DateTime, 8, trainingEval.CreateDate);
            p.addParameter("@UpdateDate", SqlDbType.DateTime, 8, trainingEval.UpdateDate);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Insert into  Register_TrainingEval(TermStudentID,EvalKind,EvalDate,IsEval,EvalRemark,CreateDate,UpdateDate)");
            sbSql.AppendLine("     values(@TermStudentID,@EvalKind,@EvalDate,@IsEval,@EvalRemark,@CreateDate,@UpdateDate)");
            // Same identity read-back as the Hashtable Insert; id falls back to 0 below if no row
            // comes back.
            sbSql.AppendLine("select SCOPE_IDENTITY()");

            DataTable dt = new DataTable();
            ReturnCode rtn = DataSource.Query(sbSql.ToString(), p, dt);
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }

            return rtn;
        }

        /// <summary>
        /// 修改TrainingEval
        /// </summary>
        /// <param name="trainingEval">TrainingEval实体</param>
        public ReturnCode Update(TrainingEvalEntity trainingEval)
        {
            // Every column, CreateDate included, is overwritten from the entity, so a partly
            // filled entity writes its default values over the stored ones.
            ParameterList p = new ParameterList();
            p.addParameter("@ID", SqlDbType.BigInt, 8, trainingEval.ID);
            p.addParameter("@TermStudentID", SqlDbType.BigInt, 8, trainingEval.TermStudentID);
            p.addParameter("@EvalKind", SqlDbType.TinyInt, 1, trainingEval.EvalKind);
            p.addParameter("@EvalDate", SqlDbType.DateTime, 8, trainingEval.EvalDate);
            p.addParameter("@IsEval", SqlDbType.TinyInt, 1, trainingEval.IsEval);
            p.addParameter("@EvalRemark", SqlDbType.NVarChar, 800, trainingEval.EvalRemark);
            p.addParameter("@CreateDate", SqlDbType.DateTime, 8, trainingEval.CreateDate);
            p.addParameter("@UpdateDate", SqlDbType.DateTime, 8, trainingEval.UpdateDate);

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("Update Register_TrainingEval set TermStudentID=@TermStudentID,EvalKind=@EvalKind,EvalDate=@EvalDate,IsEval=@IsEval,EvalRemark=@EvalRemark,CreateDate=@CreateDate,UpdateDate=@UpdateDate");
            sbSql.AppendLine("where ID=@ID");

            ReturnCode rtn = DataSource.Execute(sbSql.ToString(), p);
            return rtn;
        }

        /// <summary>
        /// 获取TrainingEval实体
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>TrainingEval实体</returns>
        public TrainingEvalEntity GetEntity(long id)
        {
            // Returns null when no row has this ID.
            DataTable dt = Get(id);
            return dt.Rows.Count > 0 ? ConvertEntity(dt.Rows[0]) : null;
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        public List<TrainingEvalEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Each row of the page is converted by ConvertEntity, which fills the joined fields
            // such as TrainingName only when the result has those columns.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TrainingEvalEntity> _List = new List<TrainingEvalEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                TrainingEvalEntity _TrainingEvalEntity = ConvertEntity(dr);
                _List.Add(_TrainingEvalEntity);
            }
            return _List;
        }

        /// <summary>
        /// 根据ID获取一条记录
        /// </summary>
        /// <param name="id">主键值</param>
        /// <returns>一条记录DataTable</returns>
        public DataTable Get(long id)
        {
            StringBuilder sqlCommand = new StringBuilder();
            sqlCommand.AppendLine("select a.* from Register_TrainingEval a ");
            sqlCommand.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            // The ReturnCode of the query is not passed back; callers only get the DataTable.
            DataSource.Query(sqlCommand.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 简单查询（分页）
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Paging values, the condition and the sort order are all handed to the stored
            // procedure as parameters.
            ParameterList p = new ParameterList();
            p.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            p.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            p.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            p.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Register_TrainingEval_GetByQuery", p, ds);
            // The procedure's second result set holds the total row count in its first cell; the
            // first result set holds the rows of the requested page.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }

        /// <summary>
        /// For callers that do not need the total; it is still read from the procedure and then
        /// discarded.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalCount = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
        }

        /// <summary>
        /// 简单查询记录数（分页）
        /// </summary>
        public int GetByQueryCount(string condition)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Register_TrainingEval_GetByQueryCount", p, ds);
            // The count is taken from the first cell of the procedure's first result set.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }


        /// <summary>
        /// 将DATAROW转换为实体
        /// </summary>
        private TrainingEvalEntity ConvertEntity(DataRow dr)
        {
            TrainingEvalEntity _TrainingEvalEntity = new TrainingEvalEntity();
            // Joined columns such as TrainingCode, TermName and MemberID are read only when the
            // source table has them, so the same conversion works for rows with or without these
            // columns.
            if (dr.Table.Columns.Contains("TrainingCode"))
            {
                _TrainingEvalEntity.TrainingCode = dr["TrainingCode"].ToString();
            }
            if (dr.Table.Columns.Contains("TrainingName"))
            {
                _TrainingEvalEntity.TrainingName = dr["TrainingName"].ToString();
            }
            if (dr.Table.Columns.Contains("TermNo"))
            {
                _TrainingEvalEntity.TermNo = dr["TermNo"].ToString();
            }
            if (dr.Table.Columns.Contains("TermName"))
            {
                _TrainingEvalEntity.TermName = dr["TermName"].ToString();
            }
            if (dr.Table.Columns.Contains("StudentNo"))
            {
                _TrainingEvalEntity.StudentNo = dr["StudentNo"].ToString();
            }
            if (dr.Table.Columns.Contains("MemberName"))
            {
                _TrainingEvalEntity.MemberName = dr["MemberName"].ToString();
            }
            // MemberID needs both the column and a non-empty value; a database NULL turns into an
            // empty string and leaves the property at its default.
            if (dr.Table.Columns.Contains("MemberID") && dr["MemberID"].ToString() != "")
            {
                _TrainingEvalEntity.MemberID = long.Parse(dr["MemberID"].ToString());
            }
            // The table's own columns are read without a Contains check, so they must be present;
            // each is parsed only when its text is non-empty, so a NULL keeps the property's
            // default value.
            if (dr["ID"].ToString() != "")
            {
                _TrainingEvalEntity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["TermStudentID"].ToString() != "")
            {
                _TrainingEvalEntity.TermStudentID = long.Parse(dr["TermStudentID"].ToString());
            }
            if (dr["EvalKind"].ToString() != "")
            {
                _TrainingEvalEntity.EvalKind = byte.Parse(dr["EvalKind"].ToString());
            }
            if (dr["EvalDate"].ToString() != "")
            {
                _TrainingEvalEntity.EvalDate = DateTime.Parse(dr["EvalDate"].ToString());
            }
            if (dr["IsEval"].ToString() != "")
            {
                _TrainingEvalEntity.IsEval = byte.Parse(dr["IsEval"].ToString());
            }
            // EvalRemark is copied without a check, so a NULL becomes an empty string.
            _TrainingEvalEntity.EvalRemark = dr["EvalRemark"].ToString();
            if (dr["CreateDate"].ToString() != "")
            {
                _TrainingEvalEntity.CreateDate = DateTime.Parse(dr["CreateDate"].ToString());
            }
            if (dr["UpdateDate"].ToString() != "")
            {
                _TrainingEvalEntity.UpdateDate = DateTime.Parse(dr["UpdateDate"].ToString());
            }

            return _TrainingEvalEntity;

        }

        /// <summary>
        /// Passes all answers for one evaluation to the Register_TrainingEvalAnswer_Save procedure
        /// as a single VarChar(max) string; the layout of saveStr is left to that procedure.
        /// </summary>
        public ReturnCode SaveEvalAnswer(long trainingEvalID,string saveStr)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@trainingEvalID", SqlDbType.BigInt, 8,trainingEvalID);
            p.addParameter("@SaveStr", SqlDbType.VarChar, -1, saveStr);

            ReturnCode rtn=COSystemLib.DataSource.RunProc("Register_TrainingEvalAnswer_Save", p);
            return rtn;
        }

        /// <summary>
        /// Returns the first result set of Register_TrainingEval_GetByMember for the given member
        /// ID.
        /// </summary>
        public DataTable GetTermToEval(long mebmerID)
        {
            ParameterList p = new ParameterList();
            p.addParameter("@MemberID", SqlDbType.BigInt, 8, mebmerID);
            DataSet MyDs = new DataSet();
            ReturnCode rtn = DataSource.RunProc("Register_TrainingEval_GetByMember", p, MyDs);
            return MyDs.Tables[0];

        }


        /// <summary>
        /// Builds one row per question, with up to four answers spread across columns by
        /// AnswerSonType 1 to 4 through left joins, so a question lacking an answer type gets nulls
        /// there. Two answers with the same type on one question give that question more than one
        /// row. Only plans matching the fixed InvestCode and InvestType are used, ordered by group
        /// ID, then question ID.
        /// </summary>
        public DataTable GetEvalQuestion()
        {
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.AppendLine("select  b.QuestionGroupName,c.QuestionGroupID, c.QuestionName,c.ID QuestionID,");
            sqlStr.AppendLine("	    d1.AnswerName AnswerName1,d1.ID as AnswerID1 ,d1.AnswerSonType AnswerSonType1,");
            sqlStr.AppendLine("	    d2.AnswerName AnswerName2,d2.ID as AnswerID2 ,d2.AnswerSonType AnswerSonType2,");
            sqlStr.AppendLine("     d3.AnswerName AnswerName3,d3.ID as AnswerID3 ,d3.AnswerSonType AnswerSonType3,");
            sqlStr.AppendLine(" 	d4.AnswerName AnswerName4,d4.ID as AnswerID4 ,d4.AnswerSonType AnswerSonType4");
            sqlStr.AppendLine("");
            sqlStr.AppendLine("");
            sqlStr.AppendLine("");
            sqlStr.AppendLine("from CRM_InvestItem a");
            sqlStr.AppendLine("     join CRM_InvestQuestionGroup b on a.ID=b.InvestItemID");
            sqlStr.AppendLine("     join CRM_InvestQuestion c on b.ID=c.QuestionGroupID");
            sqlStr.AppendLine("     left join CRM_InvestAnswer d1 on c.ID=d1.QuestionID and d1.AnswerSonType=1");
            sqlStr.AppendLine("     left join CRM_InvestAnswer d2 on c.ID=d2.QuestionID and d2.AnswerSonType=2");
            sqlStr.AppendLine("     left join CRM_InvestAnswer d3 on c.ID=d3.QuestionID and d3.AnswerSonType=3");
            sqlStr.AppendLine("     left join CRM_InvestAnswer d4 on c.ID=d4.QuestionID and d4.AnswerSonType=4");
            sqlStr.AppendLine("");
            sqlStr.AppendLine("where a.InvestID in(select ID from CRM_InvestPlan where InvestCode='0009' and InvestType='9')");
            sqlStr.AppendLine("order by b.ID,c.ID");


            DataSet MyDs = new DataSet();
            COSystemLib.DataSource.Query(sqlStr.ToString(),  MyDs);
            return MyDs.Tables[0];


        }

        /// <summary>
        /// Loads the saved CRM_InvestResult rows for one evaluation, the same rows that Delete
        /// removes.
        /// </summary>
        public DataTable GetEvalQuestionResult(long trainingEvalID)
        {
            StringBuilder sqlStr = new StringBuilder();
            ParameterList p = new ParameterList();
            p.addParameter("@TrainingEvalID", SqlDbType.BigInt, 8, trainingEvalID);
            sqlStr.AppendLine("select * from CRM_InvestResult where TrainingEvalID=@TrainingEvalID");
            DataSet MyDs = new DataSet();
            COSystemLib.DataSource.Query(sqlStr.ToString(),p, MyDs);
            return MyDs.Tables[0];

        }
    }
}
