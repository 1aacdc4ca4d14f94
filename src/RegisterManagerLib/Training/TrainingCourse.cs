/*
 * Reads and writes rows of the Register_TrainingCourse table through the DataSource helper, using
 * ParameterList for typed queries and stored procedures, and building SQL text directly in the
 * Hashtable and id-list paths. Reads go through Get or the GetByQuery procedure into a DataTable,
 * and ConvertEntity turns each row into a TrainingCourseEntity, so every query that feeds it must
 * return the columns it indexes. Inserts get the new identity back by selecting SCOPE_IDENTITY()
 * in the same batch. The class also copies one term's schedule into another, sends a message
 * through a stored procedure, and maps English weekday names to Chinese numerals.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using COSystemLib;
using COSystemLib.Base;
using RegisterManagerLib.Register;
using System.Collections.Generic;

namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 课程表-管理类
    /// </summary>
    public class TrainingCourse
    {
        //获取周
        public static string GetDayOfWeek(string weekstr)
        {
            // Matches the exact, case-sensitive English spelling that DayOfWeek.ToString() gives,
            // e.g. "Monday" becomes "一" and "Sunday" becomes "日". Any other text, including
            // "monday" or null, matches no case and is returned unchanged.
            switch (weekstr)
            {
                case "Monday":
                    weekstr = "一";
                    break;
                case "Tuesday":
                    weekstr = "二";
                    break;
                case "Wednesday":
                    weekstr = "三";
                    break;
                case "Thursday":
                    weekstr = "四";
                    break;
                case "Friday":
                    weekstr = "五";
                    break;
                case "Saturday":
                    weekstr = "六";
                    break;
                case "Sunday":
                    weekstr = "日";
                    break;
            }

            return weekstr;
        }

        /// <summary>
        /// 向Register_TrainingCourse表中插入数据
        /// </summary>
        /// <param name="trainingCourse">插入的数据</param>    
        public ReturnCode Insert(TrainingCourseEntity trainingCourse, out long id)
        {   
            ParameterList list = new ParameterList();     
            list.addParameter("@TermID", SqlDbType.BigInt, 8, trainingCourse.TermID);
            list.addParameter("@TeacherID", SqlDbType.BigInt, 8, trainingCourse.TeacherID);
            list.addParameter("@CourseID", SqlDbType.BigInt, 8, trainingCourse.CourseID);

            list.addParameter("@TeacherName", SqlDbType.NVarChar, 100, trainingCourse.TeacherName);
            list.addParameter("@CourseName", SqlDbType.NVarChar, 50, trainingCourse.CourseName);
            list.addParameter("@CourseDate", SqlDbType.DateTime, 8, trainingCourse.CourseDate);
            list.addParameter("@TimeName", SqlDbType.NVarChar, 10, trainingCourse.TimeName);
            list.addParameter("@OrderID", SqlDbType.NVarChar, 10, trainingCourse.OrderID);
            list.addParameter("@TrainingCourseUnit", SqlDbType.NVarChar, 10, trainingCourse.TrainingCourseUnit);
            

            StringBuilder cmd_sql = new StringBuilder();
            cmd_sql.AppendLine("Insert into  Register_TrainingCourse(TermID,TeacherID,TeacherName,CourseName,CourseDate,TimeName,OrderID,CourseID,TrainingCourseUnit)");
            cmd_sql.AppendLine("     values(@TermID,@TeacherID,@TeacherName,@CourseName,@CourseDate,@TimeName,@OrderID,@CourseID,@TrainingCourseUnit)");
            // SCOPE_IDENTITY() runs in the same batch as the insert, so it returns the identity
            // generated by this insert; sending it as a separate call would put it in another
            // scope and lose that value.
            cmd_sql.AppendLine("select SCOPE_IDENTITY()");

            

            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(cmd_sql.ToString(), list, dt);
            // If the batch returns no row, id falls back to 0; the ReturnCode from Query is
            // returned in both cases.
            if (dt.Rows.Count>0)
            {
                id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                id = 0;
            }
            return returnCode;
        }

        /// <summary>
        /// 课程安排修改
        /// </summary>
        /// <param name="trainingCourse">实体类</param>
        /// <returns></returns>
        public ReturnCode Update(TrainingCourseEntity trainingCourse)
        {
            // Every column is overwritten from the entity for the row whose ID matches, so unset
            // entity fields overwrite stored values. An ID with no matching row updates nothing.
            ParameterList list = new ParameterList();
            list.addParameter("@ID", SqlDbType.BigInt, 8, trainingCourse.ID);
            list.addParameter("@TermID", SqlDbType.BigInt, 8, trainingCourse.TermID);
            list.addParameter("@TeacherID", SqlDbType.BigInt, 8, trainingCourse.TeacherID);
            list.addParameter("@TeacherName", SqlDbType.NVarChar, 100, trainingCourse.TeacherName);
            list.addParameter("@CourseName", SqlDbType.NVarChar, 50, trainingCourse.CourseName);
            list.addParameter("@CourseDate", SqlDbType.DateTime, 8, trainingCourse.CourseDate);
            list.addParameter("@TimeName", SqlDbType.NVarChar, 10, trainingCourse.TimeName);
            list.addParameter("@OrderID", SqlDbType.NVarChar, 10, trainingCourse.OrderID);

            list.addParameter("@CourseID", SqlDbType.NVarChar, 10, trainingCourse.CourseID);
            list.addParameter("@TrainingCourseUnit", SqlDbType.NVarChar, 10, trainingCourse.TrainingCourseUnit);

            StringBuilder cmd_sql = new StringBuilder();

            cmd_sql.AppendLine("Update Register_TrainingCourse set TermID=@TermID,TeacherID=@TeacherID,TeacherName=@TeacherName,CourseName=@CourseName,CourseDate=@CourseDate,TimeName=@TimeName,OrderID=@OrderID,CourseID = @CourseID,TrainingCourseUnit=@TrainingCourseUnit");
            cmd_sql.AppendLine("where ID=@ID");
            ReturnCode returnCode = DataSource.Execute(cmd_sql.ToString(), list);
            return returnCode;
        }

        public ReturnCode SendMsg(string TrainCourseIDs,string msg,long userID)
        {
            // @ErrMsg is added first and without a value, so it sits at index 0, where the code
            // below reads it back; adding a parameter before it would change which value ends up
            // in Summary.
            ParameterList list = new ParameterList();
            list.addParameter("@ErrMsg", SqlDbType.NVarChar, 500);
            list.addParameter("@TrainCourseIDs", SqlDbType.NVarChar, 4000, TrainCourseIDs);
            list.addParameter("@Msg", SqlDbType.NVarChar, 490, msg);
            list.addParameter("@UserID", SqlDbType.BigInt, 8, userID);
            ReturnCode returnCode = DataSource.RunProc("Register_TrainCourseTeacher_SendMsg", list);
            // For codes at or below -9010 the procedure's @ErrMsg text replaces Summary, e.g.
            // -9012 takes the message, while -9000 or 0 keeps whatever RunProc set.
            if (returnCode.Code <= -9010)
            {
                returnCode.Summary = list.getParameter(0).Value.ToString();
            }
            return returnCode;
        }



        /// <summary>
        /// 课程安排-删除
        /// </summary>
        /// <param name="ids">课程安排ID</param>
        /// <returns></returns>
        public ReturnCode Delete(string ids)
        {
            // Rebuilds the id list from tokens that parse as long after trimming spaces and single
            // quotes, dropping every other token, e.g. "12, '7',x" gives "12,7".
            StringBuilder safeIds = new StringBuilder();
            if (ids != null)
            {
                foreach (string part in ids.Split(','))
                {
                    long value;
                    if (long.TryParse(part.Trim().Trim('\''), out value))
                    {
                        if (safeIds.Length > 0)
                        {
                            safeIds.Append(",");
                        }
                        safeIds.Append(value);
                    }
                }
            }
            ReturnCode returnCode = new ReturnCode();
            // When no token survives, including for null or empty ids, the list becomes 0 so the
            // IN clause is still valid SQL and can match only a row whose id is 0.
            returnCode=DataSource.Execute("Delete from Register_TrainingCourse where id in("+(safeIds.Length > 0 ? safeIds.ToString() : "0")+")", null);
            return returnCode;
        }
        /// <summary>
        /// 跨学期复制
        /// </summary>
        /// <param name="oldTermID">原学期ID</param>
        /// <param name="newTermID">新学期ID</param>
        /// <returns></returns>
        public ReturnCode Copy(string oldTermID, string newTermID)
        {
            ParameterList list = new ParameterList();
            list.addParameter("@NewTermID", SqlDbType.NVarChar, 50, newTermID);
            list.addParameter("@OldTermID", SqlDbType.NVarChar, 50, oldTermID);
            ReturnCode returnCode = new ReturnCode();
            // Copies each row of the old term under the new term ID, keeping teacher, course,
            // TimeName, OrderID and unit. CourseDate and ID are not in the column list, so the
            // copies get whatever the table supplies for omitted columns. Nothing checks for
            // existing rows, so running it twice for the same pair adds the rows twice.
            returnCode = DataSource.Execute(@"insert into Register_TrainingCourse(TermID,TeacherID,TeacherName,CourseName,TimeName,OrderID,CourseID,TrainingCourseUnit) select 
            @NewTermID,TeacherID,TeacherName,CourseName,TimeName,OrderID,CourseID,TrainingCourseUnit from Register_TrainingCourse where TermID=@OldTermID", list);
            return returnCode;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        public ReturnCode Delete(long id)
        {
            // A single id goes through the same parsing as a list, so a negative id still parses
            // and is used as it is.
            return Delete(id.ToString());
        }

        /// <summary>
        /// 取得实体类
        /// </summary>
        public TrainingCourseEntity GetEntity(long id)
        {

            // The row must exist, because reading Rows[0] of an empty table throws an
            // IndexOutOfRangeException.
            DataTable dt = Get(id);
            return ConvertEntity(dt.Rows[0]);

        }

        /// <summary>
        /// 取得列表
        /// </summary>
        public List<TrainingCourseEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Rows keep the order the procedure returned them in; totalCount comes from the
            // procedure's second result set, not from the size of this list.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);
            List<TrainingCourseEntity> list = new List<TrainingCourseEntity>();
            foreach (DataRow dr in dt.Rows)
            {
                TrainingCourseEntity entity = ConvertEntity(dr);
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 插入新记录
        /// </summary>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            // Field and value lists are built in the same pass over the Hashtable, so although its
            // order is unspecified, the n-th column always lines up with the n-th value.
            IDictionaryEnumerator it = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder sbfield = new StringBuilder();
            StringBuilder sbvalues = new StringBuilder();
            while (it.MoveNext())
            {
                // Each key is passed through CStrToSqlStr, has its spaces removed and is wrapped
                // in brackets, followed by a comma.
                sbfield.Append("[" + PublicFuction.CStrToSqlStr(it.Key.ToString()).Replace(" ", "") + "],");
                // Only an exactly empty string becomes SQL Null; a value of only spaces is stored
                // as quoted text, unlike in the Hashtable Update, which trims first.
                if (!it.Value.ToString().Equals(""))
                {
                    sbvalues.Append("'" + PublicFuction.CStrToSqlStr(it.Value.ToString()) + "',");
                }
                else
                {
                    sbvalues.Append("Null,");
                }
            }
            // With an empty Hashtable no SQL is built and strSql stays empty.
            if (sbfield.Length > 0)
            {

                strSql.AppendLine("Insert into Register_TrainingCourse ");
                strSql.AppendLine("(");
                // Every entry added a trailing comma, so Substring drops the last character of
                // both the field list and the value list.
                strSql.AppendLine(sbfield.ToString().Substring(0, sbfield.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(sbvalues.ToString().Substring(0, sbvalues.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();
            ReturnCode returnCode = DataSource.Query(strSql.ToString(), null, dt);
            // The identity is read from Rows[0] without a row check, so the batch must return a
            // row.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return returnCode;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator it = ht.GetEnumerator();

            //设置更新条件
            strSql.AppendLine("Update Register_TrainingCourse Set");
            // indexnum only records whether the first pair has been written: no comma goes before
            // the first pair, and each later pair is preceded by one.
            int indexnum = 1;
            while (it.MoveNext())
            {
                if (indexnum > 1)
                {
                    strSql.Append(",");
                }
                else
                {
                    indexnum++;
                }
                strSql.Append("[" + it.Key.ToString() + "]=");
                // Empty or whitespace-only values become Null; other values are quoted with single
                // quotes doubled, e.g. it's becomes 'it''s'.
                if (!it.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + it.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            if (strSql.Length > 0)
            {
                // The id is a long, so it is appended as plain digits; strSql already holds the
                // Update header here, so the where clause is always added.
                strSql.AppendLine(" where ID=" + id);
            }
            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// 获取记录
        /// </summary>
        private DataTable Get(long id)
        {

            StringBuilder cmd_sql = new StringBuilder();
            // The left join keeps course rows that have no matching teacher. TeacherNameDept joins
            // name and ShortWorkDept, e.g. name T with no department gives "T()". With no teacher
            // row the whole expression is null under SQL Server's default null concatenation.
            cmd_sql.AppendLine("select a.*,b.TeacherName+'('+isnull(b.ShortWorkDept,'')+')' as TeacherNameDept from Register_TrainingCourse a left join Register_TrainingTeacher b on a.TeacherID = b.ID ");
            cmd_sql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(cmd_sql.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 把dr转换成TrainingCourseEntity实体
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <returns>TrainingCourseEntity</returns>
        private TrainingCourseEntity ConvertEntity(DataRow dr)
        {
            TrainingCourseEntity entity = new TrainingCourseEntity();
            // TermNo, MsgCount and TermName are read only when the source query includes them, so
            // rows from queries without those columns still convert and leave them at their
            // defaults.
            if (dr.Table.Columns.Contains("TermNo"))
            {
                entity.TermNo = dr["TermNo"].ToString();
            }
            if (dr.Table.Columns.Contains("MsgCount"))
            {
                entity.MsgCount = PublicFuction.CNullToInt(dr["MsgCount"]);
            }
            if (dr.Table.Columns.Contains("TermName"))
            {
                entity.TermName = dr["TermName"].ToString();
            }
            // The remaining columns are required, and indexing a missing one throws. A DBNull
            // reads as an empty string, so a null ID, CourseID, TermID or TeacherID leaves the
            // property at its default instead of reaching long.Parse.
            if (dr["ID"].ToString() != "")
            {
                entity.ID = long.Parse(dr["ID"].ToString());
            }
            if (dr["CourseID"].ToString() != "")
            {
                entity.CourseID = long.Parse(dr["CourseID"].ToString());
            }
            if (dr["TermID"].ToString() != "")
            {
                entity.TermID = long.Parse(dr["TermID"].ToString());
            }
            if (dr["TeacherID"].ToString() != "")
            {
                entity.TeacherID = long.Parse(dr["TeacherID"].ToString());
            }
            // TeacherName is filled from the joined TeacherNameDept text, not from the stored
            // TeacherName column, so an entity read through Get carries the combined form such as
            // "T(D)".
            entity.TeacherName = dr["TeacherNameDept"].ToString();
            entity.CourseName = dr["CourseName"].ToString();
            if (dr["CourseDate"].ToString() != "")
            {
                // DateTime.Parse reads the text form of the stored value using the current
                // culture.
                entity.CourseDate = DateTime.Parse(dr["CourseDate"].ToString());
            }
            entity.TimeName = dr["TimeName"].ToString();
            if (dr["OrderID"].ToString() != "")
            {
                entity.OrderID = int.Parse(dr["OrderID"].ToString());
            }
            entity.TrainingCourseUnit = dr["TrainingCourseUnit"].ToString();
            return entity;
        }

        /// <summary>
        /// 根据查询条件
        /// </summary>
        /// <param name="condition">Register_TrainingCourse的where后条件</param>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            parameterList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);
            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("Register_TrainingCourse_GetByQuery", parameterList, ds);
            // The procedure must return two result sets: Tables[0] holds the page rows and the
            // first cell of Tables[1] holds the total count. Without the second table, this line
            // throws.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        /// <summary>
        /// 根据查询条件
        /// </summary>
        /// <param name="condition">Register_TrainingCourse的where后条件</param>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            int totalcount = 0;
            // Calls the public overload and discards the total count.
            return GetByQuery(pageSize, currentPage, condition, orderby, out totalcount);
        }

        /// <summary>
        /// 根据查询条件取得数据的总行数
        /// </summary>
        private int GetByQueryCount(string condition)
        {
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            DataSet ds = new DataSet();
            // The count comes from a separate procedure and is read from the first cell of its
            // first table.
            ReturnCode returnCode = DataSource.RunProc("Register_TrainingCourse_GetByQueryCount", parameterList, ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }


    }
}
