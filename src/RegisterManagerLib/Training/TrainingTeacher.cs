/*
 * Stores and reads training teachers in Register_TrainingTeacher and maps rows to
 * TrainingTeacherEntity objects. The entity-based Insert and Update bind every field as a
 * parameter, while the Hashtable-based Insert and Update build literal SQL from column-value
 * pairs. Listing and counting go through stored procedures that take paging, condition and order
 * as parameters, and ConvertEntity turns each returned row into an entity. Teacher-course links
 * are saved through a stored procedure and read back by teacher or by course.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using COSystemLib;
using COSystemLib.Base;
using System.Data;

namespace RegisterManagerLib.Training{
    public class TrainingTeacher
    {
        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="trainingTeacher">实体类</param>
        /// <param name="id">返回主键</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Insert(TrainingTeacherEntity trainingTeacher, out long id)
        {
            ParameterList pl = new ParameterList();
			
			pl.addParameter("@TeacherName",System.Data.SqlDbType.NVarChar,50,trainingTeacher.TeacherName);
			pl.addParameter("@Sex",System.Data.SqlDbType.NVarChar,1,trainingTeacher.Sex);
			pl.addParameter("@BirthDate",System.Data.SqlDbType.DateTime,8,trainingTeacher.BirthDate);
			pl.addParameter("@WorkDept",System.Data.SqlDbType.NVarChar,100,trainingTeacher.WorkDept);
			pl.addParameter("@MobilePhone",System.Data.SqlDbType.VarChar,50,trainingTeacher.MobilePhone);
			pl.addParameter("@Phone",System.Data.SqlDbType.VarChar,50,trainingTeacher.Phone);
			pl.addParameter("@Summary",System.Data.SqlDbType.NVarChar,500,trainingTeacher.Summary);
			pl.addParameter("@JobTitle", System.Data.SqlDbType.NVarChar, 32, trainingTeacher.JobTitle);
			pl.addParameter("@OtherJobTitle",System.Data.SqlDbType.NVarChar,100,trainingTeacher.OtherJobTitle);
			pl.addParameter("@CardNo",System.Data.SqlDbType.NVarChar,50,trainingTeacher.CardNo);
			pl.addParameter("@BankCardNo", System.Data.SqlDbType.NVarChar, 50, trainingTeacher.BankCardNo);
			pl.addParameter("@Attachment",System.Data.SqlDbType.NVarChar,100,trainingTeacher.Attachment);
			pl.addParameter("@ShortWorkDept",System.Data.SqlDbType.NVarChar,100,trainingTeacher.ShortWorkDept);

            // Every field value travels as a parameter; the only thing written into the text
            // itself is the choice between NULL and @JobTitle.
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("Insert into  Register_TrainingTeacher(TeacherName,Sex,BirthDate,WorkDept,ShortWorkDept,MobilePhone,Phone,Summary,JobTitle,OtherJobTitle,CardNo,BankCardNo,Attachment)");
            // A null or empty JobTitle writes a literal NULL in place of @JobTitle, so the column
            // is stored as NULL rather than as an empty string.
            sql.AppendLine("     values(@TeacherName,@Sex,@BirthDate,@WorkDept,@ShortWorkDept,@MobilePhone,@Phone,@Summary," + (string.IsNullOrEmpty(trainingTeacher.JobTitle) ? "NULL" : "@JobTitle") + ",@OtherJobTitle,@CardNo,@BankCardNo,@Attachment)");
            // SCOPE_IDENTITY in the same batch yields the new row's key as the single value of dt.
            sql.AppendLine("select SCOPE_IDENTITY()");
            DataTable dt = new DataTable();
           // The ReturnCode from Query is passed back unchanged; the key is read from dt.
           ReturnCode returnCode= COSystemLib.DataSource.Query(sql.ToString(), pl, dt);
            // When no row comes back, id is set to 0 rather than read from dt.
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
        /// 更新
        /// </summary>
        /// <param name="trainingTeacher">实体类</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Update(TrainingTeacherEntity trainingTeacher)
        {
            ParameterList pl = new ParameterList();

    			// @ID picks the row to change, so the entity's ID must hold an existing key before
    			// this call.
    			pl.addParameter("@ID",System.Data.SqlDbType.BigInt,8,trainingTeacher.ID);
			pl.addParameter("@TeacherName",System.Data.SqlDbType.NVarChar,50,trainingTeacher.TeacherName);
			pl.addParameter("@Sex",System.Data.SqlDbType.NVarChar,1,trainingTeacher.Sex);
			pl.addParameter("@BirthDate",System.Data.SqlDbType.DateTime,8,trainingTeacher.BirthDate);
			pl.addParameter("@WorkDept",System.Data.SqlDbType.NVarChar,100,trainingTeacher.WorkDept);
			pl.addParameter("@MobilePhone",System.Data.SqlDbType.VarChar,50,trainingTeacher.MobilePhone);
			pl.addParameter("@Phone",System.Data.SqlDbType.VarChar,50,trainingTeacher.Phone);
			pl.addParameter("@Summary",System.Data.SqlDbType.NVarChar,500,trainingTeacher.Summary);
			pl.addParameter("@JobTitle",System.Data.SqlDbType.NVarChar,32,trainingTeacher.JobTitle);
			pl.addParameter("@OtherJobTitle",System.Data.SqlDbType.NVarChar,100,trainingTeacher.OtherJobTitle);
			pl.addParameter("@CardNo",System.Data.SqlDbType.NVarChar,50,trainingTeacher.CardNo);
			pl.addParameter("@BankCardNo", System.Data.SqlDbType.NVarChar, 50, trainingTeacher.BankCardNo);
			pl.addParameter("@Attachment",System.Data.SqlDbType.NVarChar,100,trainingTeacher.Attachment);
			pl.addParameter("@ShortWorkDept",System.Data.SqlDbType.NVarChar,100,trainingTeacher.ShortWorkDept);

              StringBuilder sql = new StringBuilder();
              // JobTitle follows the same rule as in Insert: empty becomes NULL. Every other
              // listed column is overwritten with the entity's value, so properties left unset
              // replace the stored data.
              sql.AppendLine("Update Register_TrainingTeacher set TeacherName=@TeacherName,Sex=@Sex,BirthDate=@BirthDate,WorkDept=@WorkDept,ShortWorkDept=@ShortWorkDept,MobilePhone=@MobilePhone,Phone=@Phone,Summary=@Summary,JobTitle=" + (string.IsNullOrEmpty(trainingTeacher.JobTitle)?"NULL":"@JobTitle") + ",OtherJobTitle=@OtherJobTitle,CardNo=@CardNo,BankCardNo=@BankCardNo,Attachment=@Attachment");
              sql.AppendLine("where ID=@ID");
             ReturnCode returnCode= COSystemLib.DataSource.Execute(sql.ToString(),pl);
             return returnCode;
        }

         /// <summary>
         /// 保存讲师课程 
         /// </summary>
         /// <param name="ID"></param>
         /// <param name="courseStr"></param>
         /// <returns></returns>
        public ReturnCode SaveTeacherCourse(long ID, string courseStr)
        {
            ParameterList pl = new ParameterList();
            // The whole course string goes to Register_TeacherCourseSave in one parameter; its
            // format is whatever that procedure reads.
            pl.addParameter("@ID", System.Data.SqlDbType.BigInt, 64, ID);
            pl.addParameter("@CourseStr", System.Data.SqlDbType.Text, 100000, courseStr);

            ReturnCode returnCode = null;
            DataSet ds = new DataSet();
            // The DataSet filled by the call is not read; only the ReturnCode is returned.
            returnCode = DataSource.RunProc("Register_TeacherCourseSave", pl, ds);

            return returnCode;
        }
      

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="ids">ids用逗号隔开</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Delete(string ids)
        {
            ReturnCode returnCode = new ReturnCode();

            if (ids != null)
            {
                // Keeps only the parts that parse as long after trimming, e.g. "4,,x,8" becomes
                // "4,8".
                ids = string.Join(",", ids.Split(',').Where(s => { long n; return long.TryParse(s.Trim(), out n); }));
            }
            returnCode = DataSource.Execute("Delete from Register_TrainingTeacher where id in(" + ids + ")", null);
            return returnCode;
        }
        /// <summary>
        /// 根据讲师Id获取课程
        /// </summary>
        /// <param name="teachId"></param>
        /// <returns></returns>
        public DataTable GetCourse(string  teachId)
        {
            ParameterList pl = new ParameterList();
            // teachId is bound as text. The inner join drops links whose course has no row in
            // Register_Course.
            pl.addParameter("@TeacherID", SqlDbType.NVarChar, 50, teachId);
            string sql = "select A.*,B.CourseName from Register_TeacherCourse A inner join Register_Course B on A.CourseID=b.ID where  A.TeacherID= @TeacherID";
             DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;
 
        }
        /// <summary>
        /// 根据课程id获取讲师
        /// </summary>
        /// <param name="courseId"></param>
        /// <returns></returns>
        public DataTable GetTeachers(string courseId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@CourseID", SqlDbType.NVarChar, 50, courseId);
            // Returns only the link rows, without teacher details.
            string sql = "select A.* from Register_TeacherCourse A where   A.CourseID= @CourseID";
            DataTable dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            return dt;


        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Delete(long id)
        {
            // Delegates to the list overload, so a single id goes through the same filtering and
            // delete statement.
            return Delete(id.ToString());
        }
        /// <summary>
        /// 根据主键获取实体对象
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>实体对象</returns>
        public TrainingTeacherEntity GetEntity(long id)
        {
            // Expects the id to exist: when no row is found, dt.Rows[0] throws
            // IndexOutOfRangeException.
            DataTable dt = Get(id);

            return ConvertEntity(dt.Rows[0]);
        }


        /// <summary>
        ///根据查询条件获取实体类 
        /// </summary>
        /// <param name="pageSize">每页总数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">查询条件</param>
        /// <param name="orderby">排序条件</param>
        /// <param name="totalCount">返回总数</param>
        /// <returns>特定实体</returns>
        public List<TrainingTeacherEntity> GetListByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            // Fetches the page through the stored procedure and converts the rows in order, so the
            // list has one entity per returned row and totalCount comes straight from the
            // procedure.
            DataTable dt = GetByQuery(pageSize, currentPage, condition, orderby, out totalCount);

            List<TrainingTeacherEntity> teachers = new List<TrainingTeacherEntity>();

            TrainingTeacherEntity teacher;
            foreach (DataRow dr in dt.Rows)
            {
                teacher = ConvertEntity(dr);
                teachers.Add(teacher);
            }

            return teachers;
        }
        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="ht">字段和值的键值对象</param>
        /// <param name="id">返回主键</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Insert(Hashtable ht, out long id)
        {
            IDictionaryEnumerator en = ht.GetEnumerator();
            StringBuilder strSql = new StringBuilder();
            StringBuilder strFields = new StringBuilder();
            StringBuilder strValues = new StringBuilder();

            while (en.MoveNext())
            {
                // Spaces are removed from each key before it is bracketed as a column name.
                // Columns and values are built in the same pass, so they stay aligned.
                strFields.Append("[" + PublicFuction.CStrToSqlStr(en.Key.ToString()).Replace(" ", "") + "],");
                // Only an exactly empty string becomes Null; whitespace-only values are quoted as
                // they are.
                if (!en.Value.ToString().Equals(""))
                {
                    strValues.Append("'" + PublicFuction.CStrToSqlStr(en.Value.ToString()) + "',");
                }
                else
                {
                    strValues.Append("Null,");
                }

            }
            if (strFields.Length > 0)
            {
                strSql.AppendLine("Insert into Register_TrainingTeacher ");
                strSql.AppendLine("(");
                // Substring removes the trailing comma from both lists before they are placed in
                // the statement.
                strSql.AppendLine(strFields.ToString().Substring(0, strFields.ToString().Length - 1));
                strSql.AppendLine(")");
                strSql.AppendLine("values");
                strSql.AppendLine("(");
                strSql.AppendLine(strValues.ToString().Substring(0, strValues.ToString().Length - 1));
                strSql.AppendLine(")");

                strSql.AppendLine("select SCOPE_IDENTITY()");
            }

            DataTable dt = new DataTable();

            ReturnCode returnCode = DataSource.Query(strSql.ToString(), null, dt);


            // Unlike the entity Insert, there is no row check here: reading Rows[0] throws if the
            // batch returns no row.
            id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            return returnCode;
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="ht">字段和值的键值对象</param>
        /// <param name="id">主键</param>
        /// <returns>返回码对象</returns>
        public ReturnCode Update(Hashtable ht, long id)
        {
            StringBuilder strSql = new StringBuilder();
            IDictionaryEnumerator en = ht.GetEnumerator();

            strSql.AppendLine("Update Register_TrainingTeacher Set");
            // i is 1 only on the first pass, so the first pair gets no comma; every later pair is
            // preceded by one.
            int i = 1;
            while (en.MoveNext())
            {
                if (i > 1)
                {
                    strSql.Append(",");
                }
                else
                { i++; }
                strSql.Append("[" + en.Key.ToString() + "]=");
                // Values that are empty after trimming become Null; others have single quotes
                // doubled and are then quoted.
                if (!en.Value.ToString().Trim().Equals(""))
                {
                    strSql.Append("'" + en.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    strSql.Append("Null");
                }
            }
            if (strSql.Length > 0)
            {
                strSql.AppendLine(" where ID=" + id);
            }

            ReturnCode returnCode = DataSource.Execute(strSql.ToString(), null);
            return returnCode;
        }

        /// <summary>
        /// 根据主键获取实体
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns>dt</returns>
        private DataTable Get(long id)
        {
            StringBuilder strSql = new StringBuilder();
            // Reads every column so that ConvertEntity finds each field it names.
            strSql.AppendLine("select a.* from Register_TrainingTeacher a ");
            strSql.AppendLine("where a.Id=" + id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), null, dt);
            return dt;
        }
        private TrainingTeacherEntity ConvertEntity(DataRow dr)
        {
            TrainingTeacherEntity trainingTeacher = new TrainingTeacherEntity();


            // ToString gives "" for DBNull, so ID and BirthDate are parsed only when present;
            // otherwise they keep the entity's default values.
            if (dr["ID"].ToString() != "")
            {
                trainingTeacher.ID = long.Parse(dr["ID"].ToString());
            }
            trainingTeacher.TeacherName = dr["TeacherName"].ToString();
            trainingTeacher.Sex = dr["Sex"].ToString();
            if (dr["BirthDate"].ToString() != "")
            {
                trainingTeacher.BirthDate = DateTime.Parse(dr["BirthDate"].ToString());
            }
            trainingTeacher.WorkDept = dr["WorkDept"].ToString();
            trainingTeacher.ShortWorkDept = dr["ShortWorkDept"].ToString();
            trainingTeacher.MobilePhone = dr["MobilePhone"].ToString();
            trainingTeacher.Phone = dr["Phone"].ToString();
            trainingTeacher.Summary = dr["Summary"].ToString();
            // BankCardNo and JobTitle go through PublicFuction.CNullToStr. The other text columns
            // use ToString, which turns DBNull into an empty string.
            trainingTeacher.BankCardNo = PublicFuction.CNullToStr(dr["BankCardNo"]);
            trainingTeacher.JobTitle = PublicFuction.CNullToStr(dr["JobTitle"]);
            trainingTeacher.OtherJobTitle = dr["OtherJobTitle"].ToString();
            trainingTeacher.CardNo = dr["CardNo"].ToString();
            trainingTeacher.Attachment = dr["Attachment"].ToString();



            return trainingTeacher;
        }
        /// <summary>
        /// 根据查询条件获取dt 
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">要查询的条件</param>
        /// <param name="orderby">要排序的条件</param>
        /// <param name="totalCount">输出总数</param>
        /// <returns>dt</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby, out int totalCount)
        {
            ParameterList pl = new ParameterList();

            // Page index, size, condition and order are all passed as parameters; how the page is
            // cut is decided by Register_TrainingTeacher_GetByQuery.
            pl.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            pl.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            pl.addParameter("@OrderBy", SqlDbType.NVarChar, 250, orderby);

            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("Register_TrainingTeacher_GetByQuery", pl, ds);

            // Reads the total from the procedure's second result set, taken as a single value in
            // row 0, column 0; the page rows come from the first.
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);

            return ds.Tables[0];
        }


        /// <summary>
        /// 根据查询条件获取dt 
        /// </summary>
        /// <param name="pageSize">每页条数</param>
        /// <param name="currentPage">当前页数</param>
        /// <param name="condition">要查询的条件</param>
        /// <param name="orderby">要排序的条件</param>
        /// <returns>dt</returns>
        private DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            // temp receives the total count, which this overload discards.
            int temp = 0;
            return GetByQuery(pageSize, currentPage, condition, orderby, out temp);
        }
        /// <summary>
        /// 根据查询条件获取count
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>总数</returns>
        private int GetByQueryCount(string condition)
        {
            ParameterList pl = new ParameterList();
            // Only the condition is passed; the count is read from row 0, column 0 of the
            // procedure's first result set.
            pl.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode returnCode = DataSource.RunProc("Register_TrainingTeacher_GetByQueryCount", pl, ds);

            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }
       
       
    }

    
}
