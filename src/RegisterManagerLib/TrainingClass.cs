/*
 * Builds SQL text for training classes, their class rooms and related registration tables, and
 * runs it through COSystemLib.DataSource. Reads return DataTables. Writes return either a
 * "code#summary" string or a ReturnCode. In TrainingClass, a batch string is split by № into
 * records, by § into fields and by ∝ into name/value pairs, and each record becomes one INSERT or
 * UPDATE statement joined into a single batch. IsIdList is the character check run before an ID
 * list is spliced into SQL, and TrainingClassRoom reuses it. Query methods append caller text
 * after "where 1=1", so a condition is expected to start with a connective such as " And ".
 */
using System;
using System.Text;
using System.Data;
using System.Collections;

using COSystemLib.Base;

namespace RegisterManagerLib
{
    //班级管理
    public class TrainingClass
    {
        /// <summary>
        /// 根据条件返回班级列表
        /// </summary>
        /// <param name="Conditon">查询条件</param>
        /// <returns>列表数据</returns>
        public DataTable Query(string Conditon)
        {
            //编写需返回的SQL查询语句
            //执行查询，并返回数据
            string mSql = @"Select A.ID,A.TrainingClassName,A.OrderID,A.MealsCount,
	RegisterBeginDate,RegisterEndDate,OutsideRegisterBeginDate,OutsideRegisterEndDate,RegisterEndDateContent,TrainingBeginDate,TrainingEndDate,TrainingEndDateContent,StudyDate,CourseStartDate,StudyPlace,StudyLink,ClassHour,Price,DiscountPrice,HotelPrice,HotelPrice2,HotelMealsPrice,LunchPrice,
Case When Status = 0 then '正常' else '停止' end  as StatusExpress,Status,Remark,A.ResourceID,CreateUserID,CreateTime,UpdateUserID,TrainingClassType,IsShowHotel,StudentCount,HotelCount,HotelPrice,LunchPrice,isnull(b.amount,0) studentamount,UpdateTime 
,R.RegisterAmount,R1.RegisterHotelAmount,A2.PublicDate,A2.FileId 
from Register_TrainingClass A 
  left join WEB_Resource A2 on A.ResourceID=A2.ID 
  left join Register_ReportPrintMap A3 on A2.ResourceId=A3.ResourceId 
 Left  join  (
     select TrainingClassID,SUM(amount) amount  from Register_MemberRegisterTrainingClass  
     group by TrainingClassID 
  ) b on a.ID=b.TrainingClassID 
 Left Join ( 
       Select B.TrainingClassID,Count(*) RegisterAmount from Register_TrainingClassStudent A 
       Left Join Register_MemberRegisterTrainingClass B On A.MemberRegisterTrainingClassID=B.ID 
       Group By B.TrainingClassID 
   ) R On A.ID=R.TrainingClassID  Left Join ( 
       Select B.TrainingClassID,Count(*) RegisterHotelAmount from Register_TrainingClassStudent A 
       Left Join Register_MemberRegisterTrainingClass B On A.MemberRegisterTrainingClassID=B.ID 
       Left Join Register_MemberRegister C On B.MemberRegisterID=C.ID Where C.IsHotel IN(1) 
       Group By B.TrainingClassID 
   ) R1 On A.ID=R1.TrainingClassID
 where  1=1   
";

            // The caller's condition goes straight after "where 1=1", for example " And
            // A.Status=0", and a null condition adds nothing. The left joins keep classes that
            // have no registrations. b sums amount per class and isnull turns a missing sum into
            // 0. R counts student rows per class, and R1 counts only those whose parent register
            // has IsHotel = 1. RegisterAmount and RegisterHotelAmount stay null for classes with
            // no matching rows.
            if (Conditon != null) mSql += Conditon;
            // The Order By is appended after the condition, so the condition must not carry its
            // own ordering. Rows come newest resource first, then by OrderID within a resource,
            // with ID as the tie-break.
            mSql += " Order By A.ResourceID Desc, A.OrderID, A.ID  ";
            DataTable dt = new DataTable();
            // The ReturnCode from Query is ignored, so callers get whatever rows were filled,
            // possibly none.
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 检查编号列表只含数字、逗号、空格、单引号和负号
        /// </summary>
        internal static bool IsIdList(string ids)
        {
            // Null or empty input is rejected, so callers return their format error instead of
            // building a statement with no ID.
            if (string.IsNullOrEmpty(ids)) return false;
            foreach (char ch in ids)
            {
                // Each character is tested on its own and their arrangement is not, so "1, 2,3"
                // and "'-4'" both pass while "1;2" or "1 or 2" fail on ';' or a letter.
                if (!char.IsDigit(ch) && ch != ',' && ch != ' ' && ch != '\'' && ch != '-')
                    return false;
            }
            // Reached only when every character passed.
            return true;
        }

        /// <summary>
        /// 根据条件删除班级信息
        /// </summary>
        /// <param name="ID">班级编号</param>
        /// <returns>返回码#说明</returns>
        public string Delete(string ID)
        {
            // The check runs before any SQL is built, so bad input returns "-99#..." without a
            // database call.
            if (!IsIdList(ID))
                return "-99#参数格式不正确";
            // ID is inserted unquoted as a single value. DeleteMore is the form for comma lists.
            string mSql = " Delete From Register_TrainingClass Where ID = " + ID;
            ReturnCode rc = COSystemLib.DataSource.Execute(mSql, null);
            // Callers read the result by splitting on '#' into the ReturnCode's code and summary.
            return rc.Code + "#" + rc.Summary;
        }
        /// <summary>
        /// 根据IdList(,分隔)删除班级信息
        /// </summary>
        /// <param name="IDList">班级IdList 1,2,3</param>
        /// <returns>返回码#说明</returns>
        public string DeleteMore(string IDList)
        {
            if (!IsIdList(IDList))
                return "-99#参数格式不正确";
            // The list is wrapped in parentheses, so "1,2,3" becomes "in (1,2,3)".
            string mSql = " Delete From Register_TrainingClass Where ID in ("+IDList+")";
            ReturnCode rc = COSystemLib.DataSource.Execute(mSql , null);
            return rc.Code + "#" + rc.Summary;
        }  
      
        /// <summary>
        /// Takes WEB_Resource IDs and removes each resource together with its classes, its
        /// system_file row and its report print map rows, in one transaction batch.
        /// </summary>
        public string DeleteResourceAndTraining(string web_resourceIdList)
        {
            ReturnCode rc=new ReturnCode();
            // Rejects the list before any SQL is built. The result uses the same "code#summary"
            // shape as the other deletes.
            if (!IsIdList(web_resourceIdList))
            {
                rc.Code = -99;
                rc.Summary = "参数格式不正确";
                return rc.Code + "#" + rc.Summary;
            }
            StringBuilder sbSql=new StringBuilder();
            // The order matters. The system_file and Register_ReportPrintMap deletes look up
            // fileID and ResourceId from web_resource, so web_resource must be deleted last or
            // those subqueries would find nothing.
            sbSql.AppendLine ("Begin Transaction ");                       
            // Register_TrainingClass.resourceId holds WEB_Resource IDs, matching the A.ResourceID
            // = A2.ID join in Query, so the same list is used directly here.
            sbSql.AppendLine("Delete  from Register_TrainingClass where resourceId in (" + web_resourceIdList + " ) ");
            sbSql.AppendLine ( "Delete  from system_file where fileID in");
            sbSql.AppendLine ("(select fileID from web_resource where id in (" + web_resourceIdList + ") )");           
            // Print map rows are keyed by web_resource.ResourceId rather than web_resource.ID,
            // hence the subquery instead of the raw list.
            sbSql.AppendLine("Delete  from Register_ReportPrintMap where resourceId in ");
            sbSql.AppendLine ("( select resourceId from web_resource where id in (" + web_resourceIdList + ") )");
            sbSql.AppendLine("Delete From web_resource Where ID in (" + web_resourceIdList + ")");
            sbSql.Append("Commit Transaction");
            
            try
            {               
                rc = COSystemLib.DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception ex)
            {
                // On an exception only Summary is replaced. Code keeps the value the freshly
                // constructed ReturnCode had, because rc was never reassigned.
                rc.Summary=ex.Message ;                
            }            
            return rc.Code  + "#" + rc.Summary;
        }

        /// <summary>
        /// 插入班级信息
        /// </summary>
        /// <param name="ht">班级键值信息</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode Insert(Hashtable ht)
        {
            // Each Hashtable key becomes a bracketed column name with spaces removed and ']'
            // doubled. Each value becomes a quoted literal prepared by PublicFuction.CStrToSqlStr,
            // and an empty value becomes ''. Everything runs inside Begin/Commit Transaction text.
            ReturnCode rc=new ReturnCode();
            try
            {
                StringBuilder sbSql=new StringBuilder();                
                StringBuilder sbFieldList = new StringBuilder();
                StringBuilder sbValueList = new StringBuilder();
                

                sbSql.Append("Begin Transaction \nInsert Into Register_TrainingClass \n(");
                IDictionaryEnumerator etr = ht.GetEnumerator();
                // Hashtable enumeration order is unspecified. Column and value lists are filled in
                // the same pass, so the n-th column always lines up with the n-th value.
                while(etr.MoveNext())
                {
                    sbFieldList.Append("[" + etr.Key.ToString().Replace(" ","").Replace("]", "]]") + "],");

                    // A null value makes ToString throw. The catch below turns that into Code -99.
                    if (!etr.Value.ToString().Equals(""))
                    {
                        sbValueList.Append("'" + PublicFuction.CStrToSqlStr(etr.Value.ToString()) + "',");
                    }
                    else
                    {
                        sbValueList.Append("'',");
                    }
                }

                // With an empty Hashtable no Insert is added, and the batch holds only the
                // transaction statements.
                if(!sbFieldList.ToString().Equals(""))
                {                  
                    // Substring drops the trailing comma of each list. For example
                    // {TrainingClassName:"A", OrderID:"1"} yields
                    // "([TrainingClassName],[OrderID])Values('A','1')", in enumeration order.
                    sbSql.Append(sbFieldList.ToString().Substring(0,sbFieldList.ToString().Length-1) + "\n)Values(\n" + sbValueList.ToString().Substring(0,sbValueList.ToString().Length-1) + ")\n");
                }
                sbSql.Append("Commit Transaction");
                rc = COSystemLib.DataSource.Execute(sbSql.ToString(), null);
            }
            catch (Exception ex)
            {
                // Any failure while building or executing becomes Code -99 with the exception
                // message.
                rc.Code = -99;
                rc.Summary = ex.Message;
            }
            return rc;
        }
        
        /// <summary>
        /// 根据传入班级参数信息 更新 或 插入到班级表里面
        /// </summary>
        /// <param name="trainingClasses">参数化的班级列表，班级之间以 № 分隔，字段之间以 § 分隔，字段名与值以 ∝ 分隔，
        /// 如 ID∝1§ResourceID∝612§OrderID∝1№...；以 ID∝ 开头的为更新，否则为插入</param>
        /// <returns>ReturnCode</returns>
        public ReturnCode InsertUpdateMore(string trainingClasses)
        {
            ReturnCode rc = new ReturnCode();
            // Conversion runs outside the try, so a null input string throws to the caller from
            // Split instead of returning -99.
            string appendSql = ConvertToAllInsertUpdateSql(trainingClasses, "Register_TrainingClass");
            try
            {                
                // If no statement came out of the input, the default ReturnCode is returned and
                // the database is not called.
                if (string.IsNullOrEmpty(appendSql))
                {
                    return rc;
                }
                rc = COSystemLib.DataSource.Execute(appendSql.ToString(), null);
            }
            catch (Exception ex)
            {
                rc.Code = -99;
                rc.Summary = ex.Message;
            }
            return rc;
        }
        /// <summary>
        /// Same flow as InsertUpdateMore, except every record becomes an INSERT, even one that
        /// starts with ID∝.
        /// </summary>
        public ReturnCode InsertMore(string trainingClasses)
        {
            ReturnCode rc = new ReturnCode();
            string appendSql = ConvertToAllInsertSql(trainingClasses, "Register_TrainingClass");
            try
            {
                if (string.IsNullOrEmpty(appendSql))
                {
                    return rc;
                }
                rc = COSystemLib.DataSource.Execute(appendSql.ToString(), null);
            }
            catch (Exception ex)
            {
                rc.Code = -99;
                rc.Summary = ex.Message;
            }
            return rc;
        }

        private string ConvertToAllInsertSql(string trainingClasses, string dbTableName)
        {
            string appendSql = string.Empty;
            // Each piece between № separators yields one statement. Empty pieces, such as one
            // after a trailing №, yield an empty string and add nothing.
            string[] trainingClassArray = trainingClasses.Split('№');
            foreach (string trainingClass in trainingClassArray)
            {
                appendSql += ConvertToOneInsertSql(trainingClass, dbTableName);
            }
            return appendSql;
        }

        private string ConvertToOneInsertSql(string trainingClass, string dbTableName)
        {
            // Fields are separated by § and split on ∝. Only pieces with exactly two parts are
            // kept, so "A∝b∝c" or a piece with no ∝ is silently dropped.
            string[] tempTrainingClassArray = trainingClass.Split('§');
            string updatePros = string.Empty;
            string updateVals = string.Empty;
            int flagTemp = 0;
            foreach (string tempTrainingClass in tempTrainingClassArray)
            {
                string[] TrainingClassArray = tempTrainingClass.Split('∝');
                if (TrainingClassArray.Length == 2)
                {
                    if (flagTemp == 0)
                    {
                        // flagTemp only marks that the first field was written, so every later
                        // field is prefixed with a comma.
                        updatePros += "[" + TrainingClassArray[0].Replace("]", "]]") + "]";
                        // An empty value becomes SQL Null. Otherwise single quotes are doubled, so
                        // O'Neil becomes 'O''Neil'.
                        updateVals += TrainingClassArray[1].Equals(string.Empty) ? "Null" : "'" + TrainingClassArray[1].Replace("'", "''") + "'";
                        flagTemp++;
                    }
                    else
                    {
                        updatePros = updatePros + ",[" + TrainingClassArray[0].Replace("]", "]]") + "]";
                        updateVals = updateVals + "," + (TrainingClassArray[1].Equals(string.Empty) ? "Null" : "'" + TrainingClassArray[1].Replace("'", "''") + "'");
                    }
                }
            }
            // For example "TrainingClassName∝A§OrderID∝" yields "insert into T
            // ([TrainingClassName],[OrderID]) values('A',Null)" plus a newline separator. A record
            // with no usable field yields an empty string.
            return string.IsNullOrEmpty(updatePros) ? string.Empty : "insert into " + dbTableName + " (" + updatePros + ") values(" + updateVals + ")  \n";
        }

        private string ConvertToOneUpdateSql(string trainingClass, string dbTableName)
        {
            string[] tempTrainingClassArray = trainingClass.Split('§');
            StringBuilder updateSQL = new StringBuilder("Update " + dbTableName + " set ");
            StringBuilder SetEp = new StringBuilder();
            StringBuilder IdEp = new StringBuilder();
            int flagTemp = 0;
            foreach (string tempTrainingClass in tempTrainingClassArray)
            {
                string[] TrainingClassArray = tempTrainingClass.Split('∝');

                if (TrainingClassArray.Length == 2)//id∝'1'
                {
                    // The key is matched case-insensitively to "id". Its value becomes the WHERE
                    // filter only when it passes IsIdList.
                    if (TrainingClassArray[0].ToLower() == "id")
                    {
                        if (IsIdList(TrainingClassArray[1]))
                            IdEp.Append(" id= " + TrainingClassArray[1]);
                    }
                    else
                    {
                        // Any field whose lower-cased name contains createuserid or createtime is
                        // skipped, so updates leave creation columns untouched. Because this is a
                        // substring test, names such as XCreateTime are skipped too.
                        if (TrainingClassArray[0].ToLower().IndexOf("createuserid") >= 0
                            || TrainingClassArray[0].ToLower().IndexOf("createtime") >= 0)
                            continue;
                        if (flagTemp == 0)
                        {
                            // An empty value sets the column to null. Otherwise the value is
                            // quoted with single quotes doubled, the same as in inserts.
                            if (string.IsNullOrEmpty(TrainingClassArray[1]))
                                SetEp.Append("[" + TrainingClassArray[0].Replace("]", "]]") + "] = null");
                            else
                                SetEp.Append("[" + TrainingClassArray[0].Replace("]", "]]") + "] = '" + TrainingClassArray[1].Replace("'", "''") + "'");
                            flagTemp++;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(TrainingClassArray[1]))
                                SetEp.Append(",[" + TrainingClassArray[0].Replace("]", "]]") + "] = null");
                            else
                                SetEp.Append(",[" + TrainingClassArray[0].Replace("]", "]]") + "] = '" + TrainingClassArray[1].Replace("'", "''") + "'");
                        }
                    }
                }
            }
            // Example: "ID∝5§OrderID∝2§Remark∝" yields "Update T set [OrderID] = '2',[Remark] =
            // null where  id= 5".
            updateSQL.Append(SetEp.ToString() + " where " + IdEp.ToString());
            return updateSQL.ToString();
        }
        /// <summary>
        /// Split-and-join counterpart of ConvertToAllInsertSql, but it routes every record to
        /// ConvertToOneUpdateSql.
        /// </summary>
        private string ConvertToAllUpdateSql(string trainingClasses, string dbTableName)
        {
            string updateSQL = string.Empty;
            string[] trainingClassArray = trainingClasses.Split('№');
            foreach (string trainingClass in trainingClassArray)
            {
                updateSQL += ConvertToOneUpdateSql(trainingClass, dbTableName);
            }
            return updateSQL;
        }

        private string ConvertToOneInsertUpdateSql(string trainingClass, string dbTableName)
        {
            // Only a record whose first field is ID∝, in any case, becomes an update.
            // "ID∝1§Name∝A" updates row 1, while "Name∝A§ID∝1" is treated as an insert that
            // includes an ID column.
            if (trainingClass.ToLower().IndexOf("id∝") == 0)//以 ID∝ 开头则是更新语句 否则为插入语句
            {
                return ConvertToOneUpdateSql(trainingClass, dbTableName);
            }
            else
            {
                return ConvertToOneInsertSql(trainingClass, dbTableName);
            }
        }
        /// <summary>
        /// Public entry used by InsertUpdateMore. It concatenates one statement per №-separated
        /// record, each chosen by ConvertToOneInsertUpdateSql.
        /// </summary>
        public string ConvertToAllInsertUpdateSql(string trainingClasses, string dbTableName)
        {
            string updateSQL = string.Empty;
            string[] trainingClassArray = trainingClasses.Split('№');
            foreach (string trainingClass in trainingClassArray)
            {
                updateSQL += ConvertToOneInsertUpdateSql(trainingClass, dbTableName);
            }
            return updateSQL;
        }
        /// <summary>
        /// 获取全部班级
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns>全部班级数据</returns>
        public DataTable GetTrainingClass(string condition)
        {
            // A null condition concatenates as an empty string in C#, so all classes are returned,
            // ordered by ResourceId.
            string mSql = @"select * from Register_TrainingClass where 1=1 "+condition+" order by ResourceId ";
            DataTable dt=new DataTable();
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
      
        }
        /// <summary>
        /// 查询培训证书下拉列表  sys_paramtypeid=10601503
        /// </summary>
        /// <returns>datatable</returns>
        public DataTable GetCertificate()
        {
            // Returns parameter values of one fixed type, the same type QueryList joins to produce
            // CertificateName.
            string mSql = "select * from System_ParamValue where ParamTypeID='10601503'";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
        }

        /// <summary>
        /// 根据成员资源ID，获取班级信息列表
        /// </summary>
        /// <param name="resourceID"></param>
        /// <param name="memberID"></param>
        /// <param name="condition">查询附加条件</param>
        /// <returns></returns>
        public DataTable GetByResourceID(long resourceID,long memberID, string condition)
        {
            // Unlike the other reads, values go to the stored procedure as typed parameters. The
            // condition is passed as NVarChar of length 800.
            ParameterList parameters = new ParameterList();
            parameters.addParameter("@ResourceID", SqlDbType.BigInt, 8, resourceID);
            parameters.addParameter("@MemberID", SqlDbType.BigInt, 8, memberID);
            parameters.addParameter("@Condition", SqlDbType.NVarChar, 800, condition);
            DataTable dt = new DataTable();
            // The ReturnCode is kept but not inspected, so a failed call returns an empty table.
            ReturnCode rc=COSystemLib.DataSource.RunProc("Register_Meeting_TrainingClass_GetByResourceID2",
                parameters, dt);
            return dt;
        }        

        /// <summary>
        /// Lists registrations with member details, parameter lookups, class, agency and
        /// department, plus stuNum, the count of student rows for each registration-class link.
        /// </summary>
        public DataTable QueryList(string Conditon)
        {
            //编写需返回的SQL查询语句
            //执行查询，并返回数据
            string mSql = @"Select distinct   A.* ,f.ResourceID,f.TrainingClassType,
  Case When a.PayMode = 1 then '现金' When a.PayMode = 2 then '支票' When a.PayMode = 3 then '汇款' When a.PayMode = 4 then '银行转账'  end PayModeName, 
  Case When a.BuyBook = 1 then '是' When a.BuyBook = 2 then '否'  end BuyBookName, 
  b.MemberName,a2.MemberType,b.HomeAddress,b.District,case b.jobtitle when  0 then b.otherjobTitle else m.ParamValueName end as JobTitleName ,b.JobTitleYears,b.Certificate,b.CertificateNo,convert(varchar(10),b.CertificateDate,102) CertificateDate ,b.OfficeProjectName,b.OfficeProjectAddress,b.ProjectTitleYears,b.MemberProperty,
  b2.ParamValueName CertificateName,c.ParamValueName StatusName ,  
  Case when len(d.ParamValueName)<6 then d.ParamValueName else '<label title=""' + d.ParamValueName + '"" >'+ SUBSTRING(d.ParamValueName, 0, 5)+'...</lable>' end as  ReceiveBookWayName , 
  e.ParamValueName ReceiveReceiptWayName ,H.AgencyName, 
   g.Amount,g.TrainingClassID,a1.StatusID,a1.ID CompanyMemberID,W.DepartmentID, 
 (select count(*) from Register_TrainingClassStudent stu where stu.MemberRegistertrainingclassid=g.ID) as stuNum

from Register_MemberRegister a 
  LEFT join Register_CompanyMember a1 on a.MemberID=a1.MemberID 
  left join Register_CompanyMember_Status a2 on a.MemberID=a2.MemberID 
  left join Register_Member b on a.MemberID = b.ID 
  left join System_ParamValue b2 on b.Certificate = b2.ParamValueID and b2.ParamTypeID = '10601503' 
  Left Join System_ParamValue m on b.JobTitle = m.ParamValueID and m.ParamTypeID = '10400501'
  Left Join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = '10400569'
  Left Join System_ParamValue d on a.ReceiveBookWay = d.ParamValueID and d.ParamTypeID = '10601501'
  Left Join System_ParamValue e on a.ReceiveReceiptWay = e.ParamValueID and e.ParamTypeID = '10601502'
  left join Register_MemberRegisterTrainingClass g on a.ID= g.MemberRegisterID 
  Left Join Register_TrainingClass f on g.TrainingClassID=f.ID  
  left join Register_Agency H on a.agencyId=H.id   left join WEB_Resource W on W.ID=f.ResourceID  Where 1=1 
";

            // Conditions refer to the aliases a, a1, a2, b, f, g, H and W. ReceiveBookWayName
            // values of six or more characters become a label whose title holds the full text;
            // because SUBSTRING(x, 0, 5) starts before position 1, it shows the first four
            // characters and "...".
            if (Conditon != null) mSql += Conditon;
            // Newest registrations first, by A.RegisterID descending.
            mSql += " Order By A.RegisterID Desc \n";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
        }
        /// <summary>
        /// Returns one row per registration-class link joined with its class, resource, print map,
        /// register and member status.
        /// </summary>
        public DataTable QueryTrainingClass(string Conditon)
        {
            //编写需返回的SQL查询语句
            //执行查询，并返回数据
            string mSql = @"Select a.*,b.* ,Case When b.Status=0 Then '正常' Else '停止' End As StatusName, 
 c.MemberName,r.InDate,r.OutDate,s.Title,m.MemberType,f.IsHotelFeeUnion   from Register_MemberRegisterTrainingClass a 
 left join Register_TrainingClass b on a.TrainingClassID = b.ID 
 left join WEB_Resource s on s.ID = b.ResourceId 
 left join Register_ReportPrintMap f on s.ResourceID=f.ResourceId 
 left join Register_MemberRegister r on r.ID=a.MemberRegisterID 
 left join Register_CompanyMember_Status m on r.MemberID=m.MemberID 
 left join ( SELECT * 
 FROM( 
  SELECT DISTINCT  
  MemberRegistertrainingclassid 
  FROM Register_TrainingClassStudent 
 )A 
 OUTER APPLY( 
 SELECT  
 MemberName= STUFF(REPLACE(REPLACE( 
 ( 
 SELECT MemberName value FROM Register_TrainingClassStudent N 
 left join Register_Member c on  N.MemberID = c.ID 
 WHERE MemberRegistertrainingclassid = A.MemberRegistertrainingclassid 
 FOR XML AUTO 
 ), '<c value=""', ','), '""/>', ''), 1, 1, '') 
 )N 
 ) c  on a.ID = c.MemberRegistertrainingclassid 
 Where 1=1 
";

            // MemberName is built with FOR XML AUTO and two REPLACEs, then STUFF drops the leading
            // comma. Students A and B give <c value="A"/><c value="B"/>, then ",A,B", then "A,B".
            // No ordering is appended.
            if (Conditon != null) mSql += Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
        }
        /// <summary>
        /// Same shape as QueryTrainingClass, but it also joins class students and term students to
        /// expose StudentNo as RegisterID.
        /// </summary>
        public DataTable QueryNewTrainingClass(string Conditon)
        {
            //编写需返回的SQL查询语句
            //执行查询，并返回数据
            string mSql = @"Select distinct a.*,b.* ,Case When b.Status=0 Then '正常' Else '停止' End As StatusName, 
 c.MemberName,r.InDate,r.OutDate,s.Title,m.MemberType,q.StudentNo RegisterID,f.IsHotelFeeUnion   from Register_MemberRegisterTrainingClass a 
 left join Register_TrainingClass b on a.TrainingClassID = b.ID 
  left join Register_TrainingClassStudent p on p.MemberRegisterTrainingClassID=a.ID 
  left join Register_TrainingTermStudent q on q.TrainingClassStudentID=p.ID 
 left join WEB_Resource s on s.ID = b.ResourceId 
 left join Register_ReportPrintMap f on s.ResourceID=f.ResourceId 
 left join Register_MemberRegister r on r.ID=a.MemberRegisterID 
 left join Register_CompanyMember_Status m on r.MemberID=m.MemberID 
 left join ( SELECT * 
 FROM( 
  SELECT DISTINCT  
  MemberRegistertrainingclassid 
  FROM Register_TrainingClassStudent 
 )A 
 OUTER APPLY( 
 SELECT  
 MemberName= STUFF(REPLACE(REPLACE( 
 ( 
 SELECT MemberName value FROM Register_TrainingClassStudent N 
 left join Register_Member c on  N.MemberID = c.ID 
 WHERE MemberRegistertrainingclassid = A.MemberRegistertrainingclassid 
 FOR XML AUTO 
 ), '<c value=""', ','), '""/>', ''), 1, 1, '') 
 )N 
 ) c  on a.ID = c.MemberRegistertrainingclassid 
 Where 1=1 
";

            // distinct collapses rows that are fully identical. A link with several students whose
            // StudentNo differ still yields one row per StudentNo.
            if (Conditon != null) mSql += Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
        }
    }

    //排班管理
    public class TrainingClassRoom
    {
        /// <summary>
        /// Builds an INSERT from the Hashtable the same way TrainingClass.Insert does, except that
        /// empty values become Null rather than ''. It returns the new row's identity through id.
        /// </summary>
        public ReturnCode Insert(Hashtable ht,out long id)
        {
            IDictionaryEnumerator etr = ht.GetEnumerator();
            StringBuilder str=new StringBuilder();
            StringBuilder keys = new StringBuilder();
            StringBuilder values = new StringBuilder();
            while (etr.MoveNext())
            {
                keys.Append("[" + etr.Key.ToString().Replace(" ", "").Replace("]", "]]") + "],");
                if (!etr.Value.ToString().Equals(""))
                {
                    values.Append("'" + PublicFuction.CStrToSqlStr(etr.Value.ToString()) + "',");
                }
                else
                {
                    values.Append("Null,");
                }
            }
            // An empty Hashtable leaves str empty, so Query receives empty text and id ends up 0.
            if (keys.Length > 0)
            {
                str.AppendLine("Insert into Register_TrainingClassRoom ");
                str.AppendLine("(");
                str.AppendLine(keys.ToString().Substring(0, keys.ToString().Length-1));
                str.AppendLine(")");
                str.AppendLine("values");
                str.AppendLine("(");
                str.AppendLine(values.ToString().Substring(0, values.ToString().Length-1));
                str.AppendLine(")");
                // SCOPE_IDENTITY returns the identity generated by this batch's insert. Query
                // reads it back as the first cell of the result.
                str.AppendLine("select SCOPE_IDENTITY()");
            }
            DataTable dt = new DataTable(); 
            ReturnCode rc=COSystemLib.DataSource.Query(str.ToString(), null,dt);
            // With no result row, id falls back to 0.
            id = dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0][0]) : 0;
            return rc;
        }
        public ReturnCode Update(Hashtable ht,long id)
        {
            StringBuilder str = new StringBuilder();
            IDictionaryEnumerator etr = ht.GetEnumerator();
            str.AppendLine("Update Register_TrainingClassRoom Set");
            // flag starts at 1 and is raised after the first field, so a comma precedes every
            // field except the first.
            int flag = 1;
            while (etr.MoveNext())
            {
                if (flag > 1) str.Append(",");
                else flag++;
                // Unlike Insert, spaces in the key are kept, and only ']' is doubled.
                str.Append("[" + etr.Key.ToString().Replace("]", "]]") + "]=");
                // Values that are empty or whitespace-only are written as Null.
                if (!etr.Value.ToString().Trim().Equals(""))
                {
                    str.Append("'" + etr.Value.ToString().Replace("'", "''") + "'");
                }
                else
                {
                    str.Append("Null");
                }
            }
           // str already holds the Update header, so this test always passes and the ID filter is
           // always appended.
           if (str.Length > 0)
           {
               str.AppendLine(" where ID="+id);
           }
        
           ReturnCode rc = COSystemLib.DataSource.Execute(str.ToString(), null);
           return rc;
        }
        /// <summary>
        /// Checks run in order: format first (-99), then existing permits (-10), and only then the
        /// delete. InPermit returns false for bad input, so the format check must come first or bad
        /// input would look like "no permits".
        /// </summary>
        public ReturnCode Delete(string ids)
        {
            ReturnCode rc = new ReturnCode();
            if (!TrainingClass.IsIdList(ids))
            {
                rc.Code = -99;
                rc.Summary = "参数格式不正确";
            }
            else if(InPermit(ids))
            {
                rc.Code = -10;
                rc.Summary = "该班级已经存在排班信息，不能删除";
            }
            else
            {
                rc = COSystemLib.DataSource.Execute("Delete from Register_TrainingClassRoom where id in(" + ids + ")", null);
            }
            return rc;
        }
        /// <summary>
        /// A long cannot hold invalid characters, so only the permit check runs. IsIdList inside
        /// InPermit accepts negative values because '-' is allowed.
        /// </summary>
        public ReturnCode Delete(long id)
        {
            ReturnCode rc =new ReturnCode();
            if (InPermit(id.ToString()))
            {
                rc.Code = -10;
                rc.Summary = "该班级已经存在排班信息，不能删除";
            }
            else
            {
               rc= COSystemLib.DataSource.Execute("Delete from Register_TrainingClassRoom where id =" + id, null);
            }
            return rc;
        }
        /// <summary>
        /// Returns true when any Register_MemberClassPermit row references one of the rooms. It
        /// returns false for input that fails IsIdList without querying.
        /// </summary>
        public bool InPermit(string ids)
        {
            if (!TrainingClass.IsIdList(ids)) return false;
            string str = " select count(*) from Register_MemberClassPermit where TrainingClassRoomID in(" + ids + ")";
            DataTable dt = new DataTable(); 
            COSystemLib.DataSource.Query(str, null, dt);
            // COUNT(*) always yields one row, so row 0 holds the count.
            return PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }
        /// <summary>
        /// currentPage is zero-based. With pageSize 10, page 0 covers rows 1 to 10 and page 2
        /// covers rows 21 to 30. The default order "A.ID desc" works because SQL Server matches the
        /// alias a case-insensitively.
        /// </summary>
        public DataTable GetByQuery(int pageSize,int currentPage,string condition,string orderby,out int totalCount)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder str = new StringBuilder();
            str.AppendLine("select * from ");
            str.AppendLine("(");
            str.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            str.AppendLine("         a.*,b.TrainingClassName");
            str.AppendLine("     from Register_TrainingClassRoom a");
            str.AppendLine("         left join Register_TrainingClass b on a.TrainingClassID=b.ID");
            str.AppendLine("     ");
            str.AppendLine("     ");
            str.AppendLine("     where 1=1 " + condition);
            str.AppendLine(") mail");
            str.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            str.AppendLine("");
            // A second statement in the same batch counts with the same joins and condition, so
            // totalCount matches the filtered rows. It arrives as ds.Tables[1].
            str.AppendLine("select COUNT(*) from Register_TrainingClassRoom a left join Register_TrainingClass b on a.TrainingClassID=b.ID where 1=1 " + condition);

            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(str.ToString(), ds);
            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// Same paging as the overload above without the count statement. GetByQueryCount supplies
        /// the total separately using the same joins and condition.
        /// </summary>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, string orderby)
        {
            orderby = string.IsNullOrEmpty(orderby) ? "A.ID desc" : orderby;
            StringBuilder str = new StringBuilder();
            str.AppendLine("select * from ");
            str.AppendLine("(");
            str.AppendLine("	    select row_number()over (order by " + orderby + ") rowIndex,");
            str.AppendLine("         a.*,b.TrainingClassName");
            str.AppendLine("     from Register_TrainingClassRoom a");
            str.AppendLine("         left join Register_TrainingClass b on a.TrainingClassID=b.ID");
            str.AppendLine("     where 1=1 " + condition);
            str.AppendLine(") mail");
            str.AppendLine("where mail.rowIndex between " + (pageSize * currentPage + 1) + " and  " + (pageSize * (currentPage + 1)));
            str.AppendLine("");

            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(str.ToString(), ds);
            return ds.Tables[0];
        }
        public int GetByQueryCount(string condition)
        {
            StringBuilder str = new StringBuilder();
            str.AppendLine("select COUNT(*) from Register_TrainingClassRoom a left join Register_TrainingClass b on a.TrainingClassID=b.ID where 1=1 " + condition);
            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(str.ToString(), ds);
            return PublicFuction.CNullToInt(ds.Tables[0].Rows[0][0]);
        }

        public DataTable Get(long id)
        {
            DataTable dt = new DataTable();
            // Returns the room with this ID plus its class name, or an empty table when none
            // exists.
            COSystemLib.DataSource.Query("select *,b.TrainingClassName from Register_TrainingClassRoom a left join Register_TrainingClass b on a.TrainingClassID=b.ID where a.Id=" + id, null, dt);
            return dt;
        }

        public DataTable GetCreateYear()
        {
            // Lists each distinct creation year of training classes, newest first. Rows with a
            // null CreateTime form a null year group.
            string mSql = @"select DATEPART(yyyy,CreateTime) CreateYear from Register_TrainingClass group by DATEPART(yyyy,CreateTime) order by DATEPART(yyyy,CreateTime) desc";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
        }

        public DataTable GetTrainingClass()
        {
            // Adds CreateYear in front of all class columns and sorts newest year first, then by
            // id descending within a year.
            string mSql = @"select DATEPART(yyyy,CreateTime) CreateYear,* from Register_TrainingClass order by  DATEPART(yyyy,CreateTime) desc,id desc";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
        }

        public DataTable GetTrainingClassRoom()
        {
            // All rooms, grouped by TrainingClassID descending and newest room first within each
            // class.
            string mSql = @"select * from Register_TrainingClassRoom order by TrainingClassID desc ,id desc";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(mSql, null, dt);
            return dt;
        }
    }
}
