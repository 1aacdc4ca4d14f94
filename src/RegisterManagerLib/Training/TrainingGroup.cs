/*
 * Reads and writes training groups of a term, and the students in each group, in the
 * Register_TrainingGroup tables, and maps rows to TrainingGroupEntity objects. The typed Insert
 * and Update send parameterized SQL. The Hashtable overloads build SQL text from key/value pairs.
 * The other operations pass parameters to named stored procedures through COSystemLib's
 * DataSource. GetEntity and GetListByQuery both turn rows into entities through ConvertEntity, and
 * the paged queries expect the page in the first result table and the total count in the second.
 * The class has no fields, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
namespace RegisterManagerLib.Training
{
    public class TrainingGroup
    {
        /// <summary>
        /// Sends the whole save payload as one text parameter of size -1, which is nvarchar(max) in
        /// SqlClient, to Register_TrainingGroup_Save along with the term and user IDs; how that
        /// text is read is left to the procedure.
        /// </summary>
        public ReturnCode Save(long termID, string saveStr, long UserID)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@TermID", SqlDbType.BigInt, 8, termID);
            para.addParameter("@UserID", SqlDbType.BigInt, 8, UserID);
            para.addParameter("@SaveStr", SqlDbType.NVarChar, -1, saveStr);
            return COSystemLib.DataSource.RunProc("Register_TrainingGroup_Save", para);
        }
        /// <summary>
        /// 添加一个实体
        /// </summary>
        /// <param name="trainingGroup"></param>
        /// <returns></returns>
        public ReturnCode Insert(TrainingGroupEntity trainingGroup, out long id)
        {
            ParameterList Param = new ParameterList();
            Param.addParameter("@TermID", SqlDbType.BigInt, 8, trainingGroup.TermID);
            Param.addParameter("@GroupName", SqlDbType.NVarChar, 50, trainingGroup.GroupName);
            Param.addParameter("@StudentCount", SqlDbType.Int, 4, trainingGroup.StudentCount);
            Param.addParameter("@MaleCount", SqlDbType.Int, 4, trainingGroup.MaleCount);
            Param.addParameter("@FemaleCount", SqlDbType.Int, 4, trainingGroup.FemaleCount);
        
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("Insert into  Register_TrainingGroup(TermID,GroupName,StudentCount,MaleCount,FemaleCount)");
            strSql.AppendLine("     values(@TermID,@GroupName,@StudentCount,@MaleCount,@FemaleCount)");
            // The insert and SELECT SCOPE_IDENTITY() run in one batch, so the identity created by
            // this insert comes back as the single cell of the result table.
            strSql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), Param, dt);
            // When the batch returns no row, id is set to 0, so 0 stands for no new record.
            if (dt.Rows.Count > 0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return rc;
        }
        /// <summary>
        /// 修改一个对象
        /// </summary>
        /// <param name="trainingGroup"></param>
        public ReturnCode Update(TrainingGroupEntity trainingGroup)
        {
              
            ParameterList Param = new ParameterList();
            Param.addParameter("@ID", SqlDbType.BigInt, 8, trainingGroup.ID);
            Param.addParameter("@TermID", SqlDbType.BigInt, 8, trainingGroup.TermID);
            Param.addParameter("@GroupName", SqlDbType.NVarChar, 50, trainingGroup.GroupName);
            Param.addParameter("@StudentCount", SqlDbType.Int, 4, trainingGroup.StudentCount);
            Param.addParameter("@MaleCount", SqlDbType.Int, 4, trainingGroup.MaleCount);
            Param.addParameter("@FemaleCount", SqlDbType.Int, 4, trainingGroup.FemaleCount);
        
            StringBuilder strSql = new StringBuilder();
            // Every column is overwritten, TermID included, so the entity must carry all current
            // values and not only the changed ones.
            strSql.AppendLine("Update Register_TrainingGroup set TermID=@TermID,GroupName=@GroupName,StudentCount=@StudentCount,MaleCount=@MaleCount,FemaleCount=@FemaleCount");
            strSql.AppendLine("where ID=@ID");
            ReturnCode rc = DataSource.Execute(strSql.ToString(), Param);
            return rc;
        }
        /// <summary>
        /// 删除一个对象
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            ParameterList Param = new ParameterList();
            Param.addParameter("@IDs", SqlDbType.NVarChar, 1000, ids);
            // The ids text goes unchanged to Register_TrainingGroup_Delete, capped at 1000
            // characters by the parameter size; the procedure decides how to split it.
            return DataSource.RunProc("Register_TrainingGroup_Delete", Param);
        }
        /// <summary>
        /// 删除一个对象
        /// </summary>
        /// <param name="id"></param>
        public ReturnCode Delete(long id)
        {
            // A single id is sent as its decimal text, so deleting one group and deleting a list
            // go through the same procedure.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 得到一个实体对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TrainingGroupEntity GetEntity(long id)
        {
            DataTable dt = Get(id);
            // Returns null when no row matches the id, so callers must check the result before
            // using it.
            return dt.Rows.Count > 0 ? ConvertEntity(dt.Rows[0]) : null;
        }
        /// <summary>
        /// 取实体表
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select a.* from Register_TrainingGroup a ");
            // The id is a long, so the text holds only digits and an optional minus sign; for
            // example, id 42 gives where a.Id=42.
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        /// <summary>
        /// 将DataRow数据转换为实体对象
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private TrainingGroupEntity ConvertEntity(DataRow dr)
        {
            TrainingGroupEntity trainingGroup = new TrainingGroupEntity();
            // DBNull.ToString gives an empty string, so empty text means a NULL column, and the
            // entity keeps the field's default value.
            if (dr["ID"].ToString() != "")
            {
                trainingGroup.ID = Int64.Parse(dr["ID"].ToString());
            }
            // Columns.Contains is checked first because the DataRow indexer throws for a column
            // the table lacks; the other columns are read directly and must be present.
            if (dr.Table.Columns.Contains("TermName")&&dr["TermName"].ToString() != "")
            {
                trainingGroup.TermName = dr["TermName"].ToString();
            }
            if (dr.Table.Columns.Contains("TrainingCode") && dr["TrainingCode"].ToString() != "")
            {
                trainingGroup.TrainingCode = dr["TrainingCode"].ToString();
            }

            if (dr["TermID"].ToString() != "")
            {
                trainingGroup.TermID = Int64.Parse(dr["TermID"].ToString());
            }
            // GroupName is copied without a check, so a NULL name becomes an empty string rather
            // than null.
            trainingGroup.GroupName = dr["GroupName"].ToString();
            if (dr["StudentCount"].ToString() != "")
            {
                // int.Parse throws on text that isn't a number, so the count columns must hold
                // integers whenever they are not NULL.
                trainingGroup.StudentCount = int.Parse(dr["StudentCount"].ToString());
            }
            if (dr["MaleCount"].ToString() != "")
            {
                trainingGroup.MaleCount = int.Parse(dr["MaleCount"].ToString());
            }
            if (dr["FemaleCount"].ToString() != "")
            {
                trainingGroup.FemaleCount = int.Parse(dr["FemaleCount"].ToString());
            }
            return trainingGroup;
        }
        /// <summary>
        /// 得到一个对象实体 根据查询条件
        /// </summary>
        /// <returns></returns>
        public List<TrainingGroupEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Uses the same paging as GetByQuery and turns each row of the page into one entity,
            // in the order the procedure returned them.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TrainingGroupEntity> list = new List<TrainingGroupEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                TrainingGroupEntity trainingGroup = ConvertEntity(dr);
                list.Add(trainingGroup);
            }
            return list;
        }

        /// <summary>
        /// 添加一个实体
        /// </summary>
        /// <returns></returns>
        public ReturnCode Insert(System.Collections.Hashtable ht, out long id)
        {
            
            // Keys and values are appended in one pass over the table, so the column list and the
            // value list stay aligned even though Hashtable order isn't fixed.
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();

            StringBuilder strKeys = new StringBuilder();
            StringBuilder strValues = new StringBuilder();
            while (ide.MoveNext())
            {
                // Each column name goes through CStrToSqlStr, has its spaces removed and any ']'
                // doubled, and is then wrapped in brackets; every entry ends with a comma that is
                // cut off later.
                strKeys.Append("[" + PublicFuction.CStrToSqlStr(ide.Key.ToString()).Replace(" ", "").Replace("]", "]]") + "],");
                // An empty value becomes SQL Null, and anything else becomes a quoted literal. For
                // example, {GroupName: "A", StudentCount: ""} gives columns
                // [GroupName],[StudentCount] and values 'A',Null, with the pair order possibly
                // reversed.
                if (!ide.Value.ToString().Equals(""))
                {
                    strValues.Append("'" + PublicFuction.CStrToSqlStr(ide.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }
            }
            if (strKeys.Length > 0)
            {
                strSql.AppendLine("Insert into Register_TrainingGroup ");
                strSql.AppendLine("(");
                // Substring removes the trailing comma left by the loop, here and for the value
                // list.
                strSql.AppendLine(strKeys.ToString().Substring(0, strKeys.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(strSql.ToString(), null, dt);
            // The new identity is read from the first cell of the first row of the batch result.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return rc;
        }
        /// <summary>
        /// 修改一个对象
        /// </summary>
        /// <returns></returns>
        public ReturnCode Update(System.Collections.Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            System.Collections.IDictionaryEnumerator ide = ht.GetEnumerator();
            strSql.AppendLine("Update Register_TrainingGroup Set");
            // i marks the first pair. The first pass only raises it to 2, and later passes add a
            // comma before their pair, so the list has no leading comma.
            int i = 1;
            while (ide.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    i++;
                }
                strSql.Append("[" + ide.Key.ToString().Replace("]", "]]") + "]=");
                // The value is trimmed only for this test. A blank or whitespace-only value sets
                // the column to Null, while other values keep their spaces and have single quotes
                // doubled. For example, {GroupName: "B", MaleCount: " "} with id 5 gives
                // [GroupName]='B',[MaleCount]=Null where ID=5.
                if (!ide.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + ide.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }

            string strWhere = string.Empty;

            // strSql already holds the Update header here, so the ID filter is always appended.
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode rc = DataSource.Execute(strSql.ToString(), null);
            
            return rc;
        }
        /// <summary>
        /// 取得一个表
        /// </summary>
        /// <param name="pageSize">每页返回记录数</param>
        /// <param name="currentPage">当前返回的页码</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序字段</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList para = new ParameterList();
            // currentPage is passed as @PageIndex; whether pages count from 0 or 1 is up to the
            // procedure.
            para.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            para.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            para.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            para.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            
            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Register_TrainingGroup_GetByQuery", para, ds);
            // The procedure must return two result sets: the page rows in Tables[0] and the total
            // number of matching rows in the first cell of Tables[1].
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];

        }
        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="termID"></param>
        /// <returns></returns>
        public DataTable GetPrint(long termID)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@TermID", SqlDbType.BigInt, 4, termID);
            DataSet ds = new DataSet();
            ReturnCode rc = DataSource.RunProc("Register_TrainingGroup_Print", para, ds);
            // Only the first result table of Register_TrainingGroup_Print is returned to the
            // caller.
            return ds.Tables[0];
        }

        /// <summary>
        /// 取得一个表
        /// </summary>
        /// <param name="pageSize">每页返回记录数</param>
        /// <param name="currentPage">当前返回的页码</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序字段</param>
        /// <returns></returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // Runs the public overload and drops the total count, for callers that need only the
            // page rows.
            int i=0;
            return GetByQuery(pageSize, currentPage, condition, orderby,out i);
        }
        /// <summary>
        /// 取得记录数
        /// </summary>
        /// <param name="condition">条件语句</param>
        /// <returns></returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@Condition",SqlDbType.NVarChar,1000,condition);
            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Register_TrainingGroup_GetByQueryCount", para, ds);
            // The count is taken from the first cell of the procedure's first result table.
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        /// <summary>
        /// 取得小组学员
        /// </summary>
        /// <param name="pageSize">每页返回记录数</param>
        /// <param name="currentPage">当前返回的页码</param>
        /// <param name="condition">条件</param>
        /// <param name="orderby">排序字段</param>
        /// <returns></returns>
        public DataTable GetByQueryStudent(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            para.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            para.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            para.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();

            ReturnCode rc = DataSource.RunProc("Register_TrainingGroupStudent_GetByQuery", para, ds);
            // Same two-table contract as GetByQuery: the student rows come from Tables[0] and the
            // total from Tables[1].
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 删除小组学员
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ReturnCode StudentDelete(long groupID, string ids)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@groupID", SqlDbType.BigInt, 8,groupID);
            // The groupID sets which group's members the listed ids refer to; the procedure parses
            // the list of up to 1000 characters.
            para.addParameter("@ids", SqlDbType.NVarChar,1000,ids);
            ReturnCode rc = DataSource.RunProc("Register_TrainingGroupStudent_Delete", para);
            return rc;
        }

        /// <summary>
        /// 添加小组学员
        /// </summary>
        /// <param name="termStudentIDs"></param>
        /// <returns></returns>
        public ReturnCode StudentAdd(long groupID, string termStudentIDs)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@groupID", SqlDbType.BigInt, 8, groupID);
            // The term-student IDs are sent as one text of up to 1000 characters, and the
            // procedure links them to the group.
            para.addParameter("@termStudentIDs", SqlDbType.NVarChar, 1000, termStudentIDs);
            ReturnCode rc = DataSource.RunProc("Register_TrainingGroupStudent_Add", para);
            return rc;
        }
        /// <summary>
        /// 设置组长
        /// </summary>
        /// <param name="groupStudentID"></param>
        /// <param name="GroupLeader"></param>
        /// <returns></returns>
        public ReturnCode StudentLeader(long groupStudentID, int GroupLeader)
        {
            ParameterList para = new ParameterList();
            // @ErrMsg is added first and without a value, so getParameter(0) reads it back after
            // the call.
            para.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            para.addParameter("@groupStudentID", SqlDbType.BigInt, 8,groupStudentID);
            para.addParameter("@GroupLeader", SqlDbType.TinyInt,4,GroupLeader);
            ReturnCode rc = DataSource.RunProc("Register_TrainingGroupStudent_Leader", para);
            // When the return code is 9010 or lower, Summary is replaced with the @ErrMsg text;
            // higher codes leave Summary as RunProc returned it.
            if(rc.Code<=9010) rc.Summary=para.getParameter(0).Value.ToString();
            return rc;
        }
        /// <summary>
        /// 设置班干部
        /// </summary>
        /// <param name="groupStudentID"></param>
        /// <param name="termLeader"></param>
        /// <returns></returns>
        public ReturnCode StudentTermLeader(long groupStudentID, int termLeader)
        {
            ParameterList para = new ParameterList();
            para.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            para.addParameter("@groupStudentID", SqlDbType.BigInt, 8, groupStudentID);
            para.addParameter("@termLeader", SqlDbType.TinyInt, 4, termLeader);
            ReturnCode rc = DataSource.RunProc("Register_TrainingGroupStudent_TermLeader", para);
            // Same @ErrMsg handling as StudentLeader: for codes of 9010 or lower, the message
            // parameter at index 0 becomes Summary.
            if (rc.Code <= 9010) rc.Summary=para.getParameter(0).Value.ToString();
            return rc;
        }
        
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="termID"></param>
        /// <param name="groupID"></param>
        /// <param name="msg"></param>
        /// <param name="phs"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ReturnCode SendMsg(long termID, long groupID,string msg,string phs,long userID)
        {
            ParameterList para = new ParameterList();
            // @ErrMsg stays at index 0 so the check below can read it, and here it holds up to 100
            // characters.
            para.addParameter("@ErrMsg", SqlDbType.NVarChar, 100);
            para.addParameter("@TermID", SqlDbType.BigInt, 8,termID);
            para.addParameter("@GroupID", SqlDbType.BigInt, 8,groupID);
            // The phone numbers go as one nvarchar(max) text, while the message is capped at 500
            // characters by its parameter size.
            para.addParameter("@Phones", SqlDbType.NVarChar, -1,phs);
            para.addParameter("@Msg", SqlDbType.NVarChar, 500, msg);
            para.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode rc = DataSource.RunProc("Register_TrainingGroup_SendMsg", para);
            if (rc.Code <= 9010) rc.Summary = para.getParameter(0).Value.ToString();
            return rc;
        } 
    }
}
