/*
 * Runs the meeting and training registration data access: each public method builds a T-SQL
 * string, sometimes with a ParameterList, and passes it to COSystemLib.DataSource (Query,
 * QueryDataSet, Execute or RunProc), then returns the filled DataTable or DataSet or the
 * ReturnCode. Many query methods take a raw condition fragment that is appended after a "where
 * 1=1" stub, so callers must begin it with " and ...". Comma-separated numeric ID lists go through
 * the private Ids helper, which rewrites every item as a 64-bit integer string before it is
 * spliced in. The class keeps no state between calls, but IsLocal, Del and the one-argument
 * IsMyTrainingClass read HttpContext.Current.Session and so need a live web request with a
 * session.
 */
using System;
using System.Web;
using System.Data;
using COSystemLib.Base;
using COSystemLib;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace RegisterManagerLib
{
    /// <summary>
    /// 会议参会人员类 
    /// </summary>
    public class Meeting_MemberRegister
    {

        #region 添加或修改发票信息

        /// <summary>
        /// 添加或修改发票信息
        /// </summary>
        /// <param name="ht">对应值</param>
        /// <returns></returns>
        public ReturnCode AddOrUpdInvoiceByID(ParameterList ht)
        {
            // Builds a single UPDATE of register_invoice from the supplied list; it never inserts.
            // Each entry except the one named ID becomes a column assignment bound to @v plus the
            // entry's index, and the ID entry supplies the @ID key used in the where clause.
            ParameterList pl = new ParameterList();
               string strsql = "update register_invoice set  ";
               for (int i = 0; i < ht.ParametersCount; i++)
               {

                   // The comparison is ordinal and case-sensitive, so an entry named "id" or "Id"
                   // is treated as an ordinary column to update rather than as the row key.
                   if (ht.getParameter(i).ParameterName != "ID")
                   {
                       // The column name is wrapped in brackets with any "]" doubled, so it is
                       // sent as a quoted identifier. Placeholder numbers follow the loop index,
                       // so entries (Title, ID, Amount) produce "[Title]=@v0,[Amount]=@v2," and
                       // index 1 is skipped because it went to @ID.
                       strsql = strsql + "[" + ht.getParameter(i).ParameterName.Replace("]", "]]") + "]=@v" + i + ",";
                       pl.addParameter("@v" + i, ht.getParameter(i).Value);

                   }
                   else
                   {
                       pl.addParameter("@ID", ht.getParameter(i).Value);
                   }
               }
               // Strips the trailing comma left by the last assignment. When the list holds no
               // non-ID entries there is no comma to strip, so the final space of "set  " is
               // removed instead and the statement carries no assignments at all.
               strsql = strsql.Substring(0, strsql.Length - 1);
               // The list must contain an ID entry, because @ID is only ever added in the else
               // branch above and this clause depends on it.
               strsql = strsql +"  where id=@ID";
               return COSystemLib.DataSource.Execute(strsql, pl);
        }
      
        #endregion
        /// <summary>
        /// 通过报名ID查询发票信息
        /// </summary>
        /// <param name="regId"></param>
        /// <returns></returns>
        public DataTable QueryInvoiceByRegID(long regId, int kind)
        {
            // regId is a long and kind an int, so concatenation can only put digits (and a leading
            // minus sign) into the text. The result holds every invoice row for that registration
            // and kind, or no rows when none exist.
            string strSQL = "select * from register_invoice where RegisterID="+regId+" and kind="+kind;
            DataTable dt = new DataTable();
            // Values are already inlined, so no parameter list is passed; Query fills dt in place.
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        /// 判断当前的WebService是否本地调用，通过Session["IsLocal"]取得值
        /// </summary>
        public static bool IsLocal
        {
            get
            {
                // Reads the session value and is true only when its string form is exactly "1". If
                // the session has no "IsLocal" key the indexer yields null and ToString throws a
                // NullReferenceException; outside a web request HttpContext.Current is null.
                bool t = HttpContext.Current.Session["IsLocal"].ToString().Equals("1");
                return t;
            }
        }
        /// <summary>
        ///根据条件，查询历史报名情况
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable Query(string Conditon)
        {
            // Joins each registration to its member, company status, class links, training class,
            // agency, resource, print map and summed invoices, and turns codes into display text.
            // BillMoney sums each registration's invoice amounts, counting NULL as 0, as
            // decimal(20,2). ReceiveBookWayName shows names shorter than 6 characters as-is and
            // otherwise emits a label whose title holds the full name; SUBSTRING from position 0
            // for length 5 yields the first 4 characters, so "ABCDEFG" shows "ABCD...". DISTINCT
            // collapses identical rows produced by the one-to-many joins.
            string strSQL = @"Select distinct 
                    case f.BillState when 0then '未审核'when 1 then '已审核'when 2 then '已发送'end BillStateName, 
                    case f.BillFor when 0then '会议费'when 1 then '培训费' else '' end BillForName,
                    A.* ,case a.invoicesendtype when 1 then '增值税专用发票' when 0 then '增值税普通发票'end InvoiceSendTypeName ,f.ResourceID,f.TrainingClassType,f.TrainingClassName,rp.IsMeetSite,rp.IsShowHotel,rp.IsWMeal,   
                    Case When a.PayMode = 1 then '现金' When a.PayMode = 2 then '支票' When a.PayMode = 3 then '汇款' When a.PayMode = 4 then '银行转账'  end PayModeName, 
                    Case When a.BuyBook = 1 then '是' When a.BuyBook = 2 then '否'  end BuyBookName, 
                    b.MemberName,ISNULL(a2.MemberType,1) MemberType,b.HomeAddress,b.District,case b.jobtitle when  0 then b.otherjobTitle else m.ParamValueName end as JobTitleName ,b.JobTitleYears,b.Certificate,b.CertificateNo,convert(varchar(10),b.CertificateDate,102) CertificateDate ,b.OfficeProjectName,b.OfficeProjectAddress,b.ProjectTitleYears,b.MemberProperty,
                    b2.ParamValueName CertificateName,c.ParamValueName StatusName , 
               
                    Case when len(d.ParamValueName)<6 then d.ParamValueName else '<label title=""' + d.ParamValueName + '"" >'+ SUBSTRING(d.ParamValueName, 0, 5)+'...</lable>' end as  ReceiveBookWayName , 

                    e.ParamValueName ReceiveReceiptWayName ,H.AgencyName, 
                    g.IsCertificate,g.IsMeetingMaterial,g.IsSouvenir,g.Amount,g.TrainingClassID,g.BankFile,g.InvoiceName,g.InvoiceContent,g.InvoiceInfo,g.TaxQuestion,a1.StatusID,a1.ID CompanyMemberID,W.DepartmentID,g.ConnectPerson,g.ConnectPhone, 
                    (select count(*) from Register_Meeting_TrainingClassStudent stu where stu.MemberRegistertrainingclassid=g.ID) as stuNum, 
                    (select count(*) from Register_Meeting_TrainingClassStudent stu where stu.MemberRegistertrainingclassid=g.ID and stu.IsSign=1) as stuSignNum 
                    ,case when b.MemberType=2 and ISNULL(b.WorkCompany,'')<>'' then b.WorkCompany when b.MemberType=2 and ISNULL(b.EntName,'')<>'' then b.EntName else b.MemberName end ComPanyName 
                    ,billmoney.billmoney
                    from Register_Meeting_MemberRegister a 
                    LEFT join Register_CompanyMember a1 on a.MemberID=a1.MemberID 
                    left join Register_CompanyMember_Status a2 on a.MemberID=a2.MemberID 
                    left join Register_Member b on a.MemberID = b.ID 
                    left join System_ParamValue b2 on b.Certificate = b2.ParamValueID and b2.ParamTypeID = '10601503' 
                    Left Join System_ParamValue m on b.JobTitle = m.ParamValueID and m.ParamTypeID = '10400501'
                    Left Join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = '10400569'
                    Left Join System_ParamValue d on a.ReceiveBookWay = d.ParamValueID and d.ParamTypeID = '10601501'
                    Left Join System_ParamValue e on a.ReceiveReceiptWay = e.ParamValueID and e.ParamTypeID = '10601502'
                    left join Register_Meeting_MemberRegisterTrainingClass g on a.ID= g.MemberRegisterID 
                    Left Join Register_Meeting_TrainingClass f on g.TrainingClassID=f.ID  
                    left join Register_Agency H on a.agencyId=H.id
                    left join WEB_Resource W on W.ID=f.ResourceID 
                    left join Register_ReportPrintMap rp on rp.ResourceID=W.ResourceId 
                    left join (
                    select registerid,sum( convert(decimal(20,2),isnull(billmoney,0)) )billmoney  from Register_Invoice 
                    group by registerid) billmoney on billmoney.registerid=a.id
                    Where 1=1 ";

            // Conditon is appended verbatim right after "Where 1=1 ", so it must start with " and
            // ..." and may reference any alias above (a, a1, a2, b, f, g, H, W, rp, billmoney);
            // null means no extra filter.
            if (Conditon != null)
                strSQL +=Conditon;
            // Newest registration numbers come first; the leading space keeps ORDER BY apart from
            // the end of the condition.
            strSQL += " Order By A.RegisterID Desc \n";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;

        }
        /// <summary>
        ///根据条件得到班级参会人员
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable GetStudentList(string Conditon)
        {
            // Only students whose parent registration has Status 2 or 3 are returned. Because the
            // where clause tests c.Status, students whose link or registration row is missing are
            // dropped even though the joins are LEFT joins. string.Format turns a null Conditon
            // into an empty string, and braces inside it are not parsed since it is an argument,
            // not the format.
            string strSQL = string.Format(@"select a.*
                                from  Register_Meeting_TrainingClassStudent a 
                                left join Register_Meeting_MemberRegisterTrainingClass b on b.ID=a.MemberRegisterTrainingClassID
                                left join Register_Meeting_MemberRegister c on c.ID=b.MemberRegisterID
                                where 1=1 and c.Status in (2,3) {0}", Conditon);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;

        }

        #region 个人会议签到

        /// <summary>
        /// 个人会议签到
        /// </summary>
        /// <param name="stuID"></param>
        /// <returns></returns>
        public ReturnCode Sign(string stuID)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            // Binds the student row ID as @ID. Signing sets IsSign to the string '1' and stamps
            // SignDate with the database server's current time; calling it again on a signed row
            // overwrites SignDate.
            pl.addParameter("@ID", stuID);

            strSQL = "update Register_Meeting_TrainingClassStudent set IsSign='1',SignDate=getdate() where id =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }


        /// <summary>
        /// 个人会议取消签到
        /// </summary>
        /// <param name="stuID"></param>
        /// <returns></returns>
        public ReturnCode UnSign(string stuID)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", stuID);

            // Undoes Sign for one student row: IsSign goes back to '0' and SignDate to NULL.
            strSQL = "update Register_Meeting_TrainingClassStudent set IsSign='0',SignDate=null where id =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }
        /// <summary>
        /// 个人批量会议签到
        /// </summary>
        /// <param name="stuIDs"></param>
        /// <returns></returns>
        public ReturnCode BatchSign(string stuIDs)
        {

            string strSQL = "";

            // Unlike BatchNewSign, the list is matched against MemberRegistertrainingclassid, so
            // the IDs are registration-class links and every student under each link is signed.
            // Ids rewrites the list into integers, for example "5,,8" becomes "5,0,8".
            strSQL = "update Register_Meeting_TrainingClassStudent set IsSign='1',SignDate=getdate() where MemberRegistertrainingclassid in (" + Ids(stuIDs) + ")";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, null);


            return rc;
        }


        /// <summary>
        /// 个人批量会议取消签到
        /// </summary>
        /// <param name="stuIDs"></param>
        /// <returns></returns>
        public ReturnCode BatchUnSign(string stuIDs)
        {

            string strSQL = "";

            // Reverses BatchSign for every student under the listed registration-class links,
            // clearing IsSign to '0' and SignDate to NULL.
            strSQL = "update Register_Meeting_TrainingClassStudent set IsSign='0',SignDate=null where MemberRegistertrainingclassid in (" + Ids(stuIDs) + ")";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, null);


            return rc;
        }


        #endregion

        #region 个人会议新签到

        /// <summary>
        /// 个人会议签到
        /// </summary>
        /// <param name="stuID"></param>
        /// <returns></returns>
        public ReturnCode SignAction(string stuID, string img)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            // A null img is stored as an empty string, so SignImg is never set to NULL by this
            // method; the image value and the signing time are written in one statement.
            pl.addParameter("@img", SqlDbType.VarChar, 0, img ?? "");
            pl.addParameter("@ID", stuID);

            strSQL = "update Register_Meeting_TrainingClassStudent set IsSign='1',SignDate=getdate(),SignImg=@img where id =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }


        /// <summary>
        /// 个人批量会议签到
        /// </summary>
        /// <param name="stuIDs"></param>
        /// <returns></returns>
        public ReturnCode BatchNewSign(string stuIDs)
        {

            string strSQL = "";

            // Matches on the student row's own ID, so exactly the listed student rows are signed.
            strSQL = "update Register_Meeting_TrainingClassStudent set IsSign='1',SignDate=getdate() where ID in (" + Ids(stuIDs) + ")";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, null);


            return rc;
        }


        /// <summary>
        /// 个人批量会议取消签到
        /// </summary>
        /// <param name="stuIDs"></param>
        /// <returns></returns>
        public ReturnCode BatchNewUnSign(string stuIDs)
        {

            string strSQL = "";

            // Clears IsSign to '0' and SignDate to NULL for the listed student row IDs.
            strSQL = "update Register_Meeting_TrainingClassStudent set IsSign='0',SignDate=null where ID in (" + Ids(stuIDs) + ")";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, null);


            return rc;
        }


        #endregion


        #region 个人批量领取文件

        /// <summary>
        /// 个人批量领取文件
        /// </summary>
        /// <param name="stuIDs"></param>
        /// <returns></returns>
        public ReturnCode BatchRece(string stuIDs)
        {

            string strSQL = "";

            // IsRece is set with a numeric 1, while the signing methods write the string '1' to
            // IsSign; the listed IDs are student row IDs.
            strSQL = "update Register_Meeting_TrainingClassStudent set IsRece=1 where ID in (" + Ids(stuIDs) + ")";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, null);


            return rc;
        }


        /// <summary>
        /// 个人批量取消领取文件
        /// </summary>
        /// <param name="stuIDs"></param>
        /// <returns></returns>
        public ReturnCode BatchUnRece(string stuIDs)
        {

            string strSQL = "";

            // Sets IsRece back to 0 for the listed student row IDs.
            strSQL = "update Register_Meeting_TrainingClassStudent set IsRece=0 where ID in (" + Ids(stuIDs) + ")";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, null);


            return rc;
        }


        #endregion



        #region 会议签到二维码签到

        /// <summary>
        /// 个人会议二维码签到
        /// </summary>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public ReturnCode KeyCodeSign(string Condition)
        {

            string strSQL = "";

            // Uses UPDATE ... FROM with inner joins, so only students whose class link and
            // registration both exist can be touched, and Condition may filter on aliases e, b and
            // a. An empty or null Condition signs every student that has both links.
            strSQL = string.Format(@"update Register_Meeting_TrainingClassStudent set IsSign='1',SignDate=getdate() 
                                from Register_Meeting_TrainingClassStudent e 
                                inner join Register_Meeting_MemberRegisterTrainingClass b on b.ID=e.MemberRegisterTrainingClassID
                                inner join Register_Meeting_MemberRegister a on a.ID=b.MemberRegisterID
                                where 1=1 {0} ", Condition);
            // The caller's fragment is already in the text, so no parameters are passed.
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, null);


            return rc;
        }

        #endregion


        #region 签到领取
        /// <summary>
        /// 个人签到收取
        /// </summary>
        /// <param name="stuID"></param>
        /// <returns></returns>
        public ReturnCode Rece(string stuID)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            // Marks one student row, bound as @ID, as having received materials by setting IsRece
            // to 1.
            pl.addParameter("@ID", stuID);

            strSQL = "update Register_Meeting_TrainingClassStudent set IsRece=1 where id =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }


        /// <summary>
        /// 个人签到取收
        /// </summary>
        /// <param name="stuID"></param>
        /// <returns></returns>
        public ReturnCode UnRece(string stuID)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            // Clears the received flag for one student row by setting IsRece to 0.
            pl.addParameter("@ID", stuID);

            strSQL = "update Register_Meeting_TrainingClassStudent set IsRece=0 where id =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }
        /// <summary>
        /// 个人签到撤销
        /// </summary>
        /// <param name="stuID"></param>
        /// <returns></returns>
        public ReturnCode CancelAction(string stuID)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            // Sets IsCancel to 1 on one student row; the row itself is kept, so counts such as
            // QueryEntranSignSum still see it.
            pl.addParameter("@ID", stuID);

            strSQL = "update Register_Meeting_TrainingClassStudent set IsCancel=1 where id =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }
        /// <summary>
        /// 个人取撤销
        /// </summary>
        /// <param name="stuID"></param>
        /// <returns></returns>
        public ReturnCode UnCancelAction(string stuID)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            // Puts IsCancel back to 0 on one student row.
            pl.addParameter("@ID", stuID);

            strSQL = "update Register_Meeting_TrainingClassStudent set IsCancel=0 where id =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }
        #endregion

        /// <summary>
        ///通过条件得到会议培训类型
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable GetTrainingInfo(string Conditon,string type)
        {
            // type "1" reads Register_TrainingClass and any other value, including null, reads
            // Register_Meeting_TrainingClass; for example type "2" gives
            // "Register_Meeting_TrainingClass". Each class row gains its resource Title and the
            // IsHotelFeeUnion flag from the print map matched through the resource's ResourceId.
            string strSQL = "select b.Title,a.*,c.IsHotelFeeUnion from Register"+(type=="1"?"":"_Meeting")+"_TrainingClass a \r\n"
                                  +"left join WEB_Resource b on a.ResourceID=b.ID\r\n"
                                  +"left join Register_ReportPrintMap c on c.ResourceId=b.ResourceId where 1=1 ";
            // The fragment is appended after "where 1=1 " and may use aliases a, b and c.
            if (Conditon != null)
                strSQL += Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;

        }


        /// <summary>
        ///根据条件，查询会议培训
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable TrainingClassQuery(string Conditon)
        {
            // Reads meeting training classes only, filtered by the appended fragment; null means
            // every class.
            string strSQL = "select * from   Register_Meeting_TrainingClass where 1=1 ";
            if (Conditon != null)
                strSQL += Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }


        /// <summary>
        ///根据条件，查询会议培训房费打包
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable HotelFeeUnionQuery(string Conditon)
        {
            // Same joins as GetTrainingInfo fixed to the meeting class table and without the Title
            // column, so each class row carries its resource's IsHotelFeeUnion value.
            string strSQL = "select a.*,c.IsHotelFeeUnion from Register_Meeting_TrainingClass a \r\n"
                                  + "left join WEB_Resource b on a.ResourceID=b.ID\r\n"
                                  + "left join Register_ReportPrintMap c on c.ResourceId=b.ResourceId where 1=1 ";
            if (Conditon != null)
                strSQL += Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 获得单位ID（没有添加）
        /// </summary>
        /// <param name="CompanyName"></param>
        /// <param name="MemberName"></param>
        /// <returns></returns>
        public int GetRegistMemberID(string CompanyName, string MemberName)
        {
            // Find-or-create in one batch: looks up a Register_Member whose MemberName equals
            // CompanyName and, if none is found (the variable stays 0), inserts one that reuses
            // the name in several columns with MemberType 1 and FatherMemberID 0, then returns the
            // new identity. If several members share the name, the variable keeps whichever value
            // the select assigns last. A null name is looked up and stored as an empty string.
            ParameterList pl = new ParameterList();
            pl.addParameter("@CompanyName", SqlDbType.VarChar, 100, CompanyName ?? "");
            string strSQL = @"declare @RegistMemberID int=0
                                    select @RegistMemberID=a.ID from Register_Member a 
                                    where a.MemberName=@CompanyName 
                                    if(@RegistMemberID<1)
                                    begin
                                    insert into Register_Member(RegisterID,MemberName,MemberID,[PassWord],EntName,MemberType,FatherMemberID,MAC)
                                    select @CompanyName,@CompanyName,@CompanyName,'B49XkOnYCEQ=',@CompanyName,1,0,'AAA'
                                    select @RegistMemberID=@@IDENTITY
                                    end
                                    select @RegistMemberID ";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, pl, dt);
            // The batch always ends with a one-row select, so Rows[0] exists whenever the query
            // succeeds; the value is parsed as int.
            return int.Parse(dt.Rows[0][0].ToString());
        }

        /// <summary>
        ///根据条件得到
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable CompanyMemberQuery(string Conditon)
        {
            // Returns each company member's MemberID with the MemberType of the status row
            // referenced by StatusID; the type is NULL when that status row is missing.
            string strSQL = @"select b.MemberType,a.MemberID from Register_CompanyMember a
                            left join Register_CompanyMember_Status b on a.StatusID=b.ID
                            where 1=1 ";

            if (Conditon != null)
                strSQL += Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;

        }



        /// <summary>
        /// 获得 用户里面的ID
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public int GetMemberID(string Conditon)
        {
            // Starts at "0" so the method returns 0 when nothing matches; TOP 1 with ORDER BY ID
            // DESC picks the highest matching ID.
            string dr = "0";
            string strSQL = "select top 1 ID from Register_Member where 1=1 ";
            if (Conditon != null)
                strSQL += Conditon;
            strSQL += " order by ID desc ";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            if (dt != null && dt.Rows.Count > 0)
                dr = dt.Rows[0][0].ToString();
            return int.Parse(dr);
        }

        /// <summary>
        /// 根据姓名手机号，得到签到人数
        /// </summary>
        /// <param name="type">签到方式0全部1已签2应签</param>
        /// <returns></returns>
        public int PhoneSignSum(int type, int resourceId, string MemberName, string Mobile)
        {
            // resourceId is compared with the training class ID (d.ID), and name and mobile must
            // match exactly. Because the where clause tests d.ID and b's columns, the LEFT joins
            // behave as inner joins here.
            ParameterList pl = new ParameterList();
            pl.addParameter("@resourceId", SqlDbType.Int, 8, resourceId);
            pl.addParameter("@MemberName", SqlDbType.VarChar, 255, MemberName);
            pl.addParameter("@Mobile", SqlDbType.VarChar, 255, Mobile);
            string stype = " ";
            // type 0 adds no filter, 1 keeps signed rows, 2 keeps rows whose class period covers
            // today, and any other value keeps rows where IsSign is not '1' or is NULL. Today is
            // compared as a yyyy-mm-dd string (style 120), so StudyDate and StudyDateEnd must
            // compare correctly against that text.
            if (type == 0)
                stype = " ";
            else if (type == 1)
                stype = " and a.IsSign='1'  ";
            else if (type == 2)
                stype = " and d.StudyDate<=CONVERT(varchar(10),GETDATE(),120) and d.StudyDateEnd>=CONVERT(varchar(10),GETDATE(),120)  ";
            else
                stype = " and (a.IsSign<>'1' or a.IsSign IS NULL) ";
            // The chosen fragment from stype is concatenated after the fixed filters, each option
            // beginning with " and".
            string strSQL = @"select count(a.ID)
                                from  Register_Meeting_TrainingClassStudent a 
                                left join Register_Member b on  a.MemberID = b.ID
                                left join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID
                                left join Register_Meeting_TrainingClass d on d.ID=c.TrainingClassID
                                where 1=1 and d.ID=@resourceId and b.MemberName=@MemberName and b.Mobile=@Mobile " + stype;

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), pl, dt);
            // COUNT always yields one row, so this normally returns the count converted by
            // CNullToInt.
            if (dt != null && dt.Rows.Count > 0)
                return PublicFuction.CNullToInt(dt.Rows[0][0]);
            return 0;
        }


        /// <summary>
        /// 根据姓名手机号会议签到
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="MemberName"></param>
        /// <param name="Mobile"></param>
        /// <returns></returns>
        public ReturnCode PhoneSign(int resourceId, string MemberName, string Mobile)
        {
            // Only rows not yet signed ('0' or NULL) are updated, so calling it twice leaves the
            // first SignDate in place. The target is every matching student of that class with
            // exactly this name and mobile.
            ParameterList pl = new ParameterList();
            pl.addParameter("@resourceId", SqlDbType.Int, 8, resourceId);
            pl.addParameter("@MemberName", SqlDbType.VarChar, 255, MemberName);
            pl.addParameter("@Mobile", SqlDbType.VarChar, 255, Mobile);
            string strSQL = @"update Register_Meeting_TrainingClassStudent set IsSign='1',SignDate=GETDATE()
                                from  Register_Meeting_TrainingClassStudent a 
                                left join Register_Member b on  a.MemberID = b.ID
                                left join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID
                                left join Register_Meeting_TrainingClass d on d.ID=c.TrainingClassID
                                where (a.IsSign='0' or a.IsSign IS NULL) and d.ID=@resourceId and b.MemberName=@MemberName and b.Mobile=@Mobile ";

            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL.ToString(), pl);
            return rc;
        }

        /// <summary>
        /// 根据姓名手机号得到ID字符串
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="MemberName"></param>
        /// <param name="Mobile"></param>
        /// <returns></returns>
        public string PhoneSignStr(int resourceId, string MemberName, string Mobile)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@resourceId", SqlDbType.Int, 8, resourceId);
            pl.addParameter("@MemberName", SqlDbType.VarChar, 255, MemberName);
            pl.addParameter("@Mobile", SqlDbType.VarChar, 255, Mobile);
            // PhoneSignStr is "MemberID#RegisterID" built on the server, for example member 15
            // with registration number R7 gives "15#R7". With SQL Server's default null
            // concatenation, a NULL part makes the whole value NULL, which ToString turns into "".
            string strSQL = @"select a.*,CONVERT(varchar(20),a.MemberID)+'#'+CONVERT(varchar(20),e.RegisterID) PhoneSignStr
                                from  Register_Meeting_TrainingClassStudent a 
                                left join Register_Member b on  a.MemberID = b.ID
                                left join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID
                                left join Register_Meeting_TrainingClass d on d.ID=c.TrainingClassID
                                left join Register_Meeting_MemberRegister e on e.ID=c.MemberRegisterID
                                where  d.ID=@resourceId and b.MemberName=@MemberName and b.Mobile=@Mobile ";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), pl, dt);
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["PhoneSignStr"].ToString();
            return "#";
        }

        /// <summary>
        ///根据条件，查询设置签到数
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public int PhoneSignSum(string Conditon)
        {
            // Same joins as the typed PhoneSignSum, but the whole filter comes from the appended
            // fragment; the count is parsed with int.Parse.
            string strSQL = @"select count(a.ID)
                                from  Register_Meeting_TrainingClassStudent a 
                                left join Register_Member b on  a.MemberID = b.ID
                                left join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID
                                left join Register_Meeting_TrainingClass d on d.ID=c.TrainingClassID
                                where 1=1 " + Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
                return int.Parse(dt.Rows[0][0].ToString());
            return 0;
        }
        /// <summary>
        /// 根据姓名手机号会议签到
        /// </summary>
        /// <param name="MemberName"></param>
        /// <param name="Mobile"></param>
        /// <param name="TCID"></param>
        /// <returns></returns>
        public ReturnCode PhoneSign(string MemberName, string Mobile, long TCID)
        {
            // TCID is a long, so it is spliced in as digits; null name or mobile become "" and
            // then match only members stored with empty values. Already signed rows are left
            // alone.
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberName", SqlDbType.VarChar, 255, MemberName ?? "");
            pl.addParameter("@Mobile", SqlDbType.VarChar, 255, Mobile ?? "");

            string strSQL = @"update Register_Meeting_TrainingClassStudent set IsSign='1',SignDate=GETDATE()
                                from  Register_Meeting_TrainingClassStudent a 
                                left join Register_Member b on  a.MemberID = b.ID
                                left join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID
                                left join Register_Meeting_TrainingClass d on d.ID=c.TrainingClassID
                                where (a.IsSign='0' or a.IsSign IS NULL) and d.ID=" + TCID + " and b.MemberName=@MemberName and b.Mobile=@Mobile ";

            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL.ToString(), pl);
            return rc;
        }


        /// <summary>
        ///根据条件，查询设置扫二维码签到返回二维码图片
        /// </summary>
        /// <returns>返回查询结果集</returns>
        public DataTable PhoneSignImg(string MemberName, string Mobile, long TCID)
        {
            // Returns the registration number, student row ID and QR image name for each matching
            // student of class TCID; the where test on d.ID drops rows whose joins found nothing.
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberName", SqlDbType.VarChar, 255, MemberName ?? "");
            pl.addParameter("@Mobile", SqlDbType.VarChar, 255, Mobile ?? "");
            string strSQL = @"select  e.RegisterID,a.ID TrainingStuID,a.QRCodeImageName
                                from  Register_Meeting_TrainingClassStudent a 
                                left join Register_Member b on  a.MemberID = b.ID
                                left join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID
                                left join Register_Meeting_MemberRegister e on e.ID=c.MemberRegisterID
                                left join Register_Meeting_TrainingClass d on d.ID=c.TrainingClassID
                                where  d.ID=" + TCID + " and b.MemberName=@MemberName and b.Mobile=@Mobile ";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), pl, dt);
            return dt;
        }


        /// <summary>
        /// 检查手机是否已经存在
        /// </summary>
        /// <returns></returns>
        public string CheckMoble(string name, string moble)
        {
            // Returns "1" when some member with a different name already uses the mobile,
            // otherwise "0". Rows whose MemberName is NULL never satisfy the "!=" test and are not
            // counted.
            ParameterList pl = new ParameterList();
            pl.addParameter("@name", SqlDbType.VarChar, 255, name ?? "");
            pl.addParameter("@moble", SqlDbType.VarChar, 255, moble ?? "");
            string strSQL = @"select 1 from Register_Member where MemberName!=@name and Mobile=@moble";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), pl, dt);
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0][0].ToString();
            return "0";
        }


        /// <summary>
        /// 根据手机号找用户
        /// </summary>
        /// <returns></returns>
        public DataTable FindMemberInfo(string moble)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@moble", SqlDbType.VarChar, 255, moble ?? "");
            // RadName is 0 for Sex '女' and 1 for every other value, including NULL.
            string strSQL = @"select *,case when Sex='女' then 0 else 1 end RadName from Register_Member where  Mobile=@moble";

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), pl, dt);
            return dt;
        }


        /// <summary>
        /// 根据条件查用户
        /// </summary>
        /// <returns></returns>
        public DataTable GetMemberInfo(string Conditon)
        {
            // Returns whole Register_Member rows filtered by the appended fragment; an empty
            // fragment returns all members.
            string strSQL = @"select *  from Register_Member where 1=1 "+Conditon;

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// 根据条件查用户
        /// </summary>
        /// <returns></returns>
        public DataTable GetQrMemInfo(string Conditon)
        {
            // Inner joins mean only students with an existing class link, registration and member
            // row are returned.
            string strSQL = @"select s3.MemberName,s3.Mobile,s4.RegisterID,s1.ID TrainingStuID,s1.QRCodeImageName
                                from Register_Meeting_TrainingClassStudent s1
                                inner join Register_Meeting_MemberRegisterTrainingClass s2 on s2.ID=s1.MemberRegistertrainingclassid
                                inner join Register_Meeting_MemberRegister s4 on s4.ID=s2.MemberRegisterID
                                inner join Register_Member s3 on s3.ID=s1.MemberID
                                where 1=1 " + Conditon;

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }


        /// <summary>
        /// 根据条件改微信ID
        /// </summary>
        /// <returns></returns>
        public ReturnCode ChangeMember(string WXID, string Conditon)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@WXID", SqlDbType.VarChar, 255, WXID ?? "");
            // Both statements run as one batch: the first clears this WeChat ID from every member
            // holding it, the second gives it to the rows matched by Conditon. An empty Conditon
            // assigns it to every member.
            string strSQL = "update Register_Member set WeChatID='' where WeChatID=@WXID;" +
                            "update Register_Member set WeChatID=@WXID where 1=1 " + Conditon;

            return COSystemLib.DataSource.Execute(strSQL, pl);
        }


        /// <summary>
        /// 根据姓名手机ID改微信ID
        /// </summary>
        /// <returns></returns>
        public ReturnCode ChangeMember(string WXID, string MemberName, string Mobile, long TCID,string Conditon)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@WXID", SqlDbType.VarChar, 255, WXID ?? "");
            pl.addParameter("@MemberName", SqlDbType.VarChar, 255, MemberName ?? "");
            pl.addParameter("@Mobile", SqlDbType.VarChar, 255, Mobile ?? "");
            // Clears the WeChat ID everywhere, then assigns it to members who are students of
            // class TCID with the given name and mobile; the d.ID test discards members without a
            // matching student chain.
            string strSQL = "update Register_Member set WeChatID='' where WeChatID=@WXID ;" +
                            "update Register_Member set WeChatID=@WXID from Register_Member b \r\n" +
                            "left join Register_Meeting_TrainingClassStudent a on a.MemberID=b.ID\r\n" +
                            "left join Register_Meeting_MemberRegisterTrainingClass c on c.ID=a.MemberRegisterTrainingClassID\r\n" +
                            "left join Register_Meeting_MemberRegister e on e.ID=c.MemberRegisterID\r\n" +
                            "left join Register_Meeting_TrainingClass d on d.ID=c.TrainingClassID\r\n" +
                            "where  d.ID=" + TCID + " and b.MemberName=@MemberName and b.Mobile=@Mobile  ";

            return COSystemLib.DataSource.Execute(strSQL, pl);
        }

        /// <summary>
        ///根据条件，查询历史报名情况  此为微信
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable WeChatQuery(string wConditon,string Conditon)
        {
            // When wConditon is not "", extra k columns are added and an inner join to the student
            // rows follows the other joins. Because wConditon is appended right after that join's
            // ON clause, it extends the join condition and must start with " and ...". A null
            // wConditon also counts as not equal to "", so it adds the columns and the join with
            // nothing appended.
            string strSQL ="Select distinct   A.* ,f.ResourceID,f.TrainingClassType,\n"
            +"  Case When a.PayMode = 1 then '现金' When a.PayMode = 2 then '支票' When a.PayMode = 3 then '汇款' When a.PayMode = 4 then '银行转账'  end PayModeName, \n"
            +"  Case When a.BuyBook = 1 then '是' When a.BuyBook = 2 then '否'  end BuyBookName, \n"
            +"  b.MemberName,a2.MemberType,b.HomeAddress,b.District,case b.jobtitle when  0 then b.otherjobTitle else m.ParamValueName end as JobTitleName ,b.JobTitleYears,b.Certificate,b.CertificateNo,convert(varchar(10),b.CertificateDate,102) CertificateDate ,b.OfficeProjectName,b.OfficeProjectAddress,b.ProjectTitleYears,b.MemberProperty,b.Mobile,b.WorkCompany,b.EntName,\n"
            +"  b2.ParamValueName CertificateName,c.ParamValueName StatusName ,  \n"
            +"  Case when len(d.ParamValueName)<6 then d.ParamValueName else '<label title=\"' + d.ParamValueName + '\" >'+ SUBSTRING(d.ParamValueName, 0, 5)+'...</lable>' end as  ReceiveBookWayName , \n"
            + (wConditon != "" ? "k.MeetSite,k.IsHotel hasHotel,k.IsMeal hasMeal,k.IsSign hasSign,k.IsRece hasRece,k.IsWMeal hasWMeal,k.IsInvoice hasInvoice," : "")
            +"  e.ParamValueName ReceiveReceiptWayName ,H.AgencyName, \n"
            +"   g.IsCertificate,g.IsMeetingMaterial,g.IsSouvenir,g.Amount,a1.StatusID,a1.ID CompanyMemberID,W.DepartmentID, W.resourceid RPresourceid, \n"
            +" (select count(*) from Register_Meeting_TrainingClassStudent stu where stu.MemberRegistertrainingclassid=g.ID) as stuNum, \n"
            +" (select count(*) from Register_Meeting_TrainingClassStudent stu where stu.MemberRegistertrainingclassid=g.ID and stu.IsSign=1) as stuSignNum \n"
            +" from Register_Meeting_MemberRegister a \n"
            +"  LEFT join Register_CompanyMember a1 on a.MemberID=a1.MemberID \n"
            +"  left join Register_CompanyMember_Status a2 on a.MemberID=a2.MemberID \n"
            +"  left join Register_Member b on a.MemberID = b.ID \n"
            +"  left join System_ParamValue b2 on b.Certificate = b2.ParamValueID and b2.ParamTypeID = '10601503' \n"
            +"  Left Join System_ParamValue m on b.JobTitle = m.ParamValueID and m.ParamTypeID = '10400501'\n"
            +"  Left Join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = '10400569'\n"
            +"  Left Join System_ParamValue d on a.ReceiveBookWay = d.ParamValueID and d.ParamTypeID = '10601501'\n"
            +"  Left Join System_ParamValue e on a.ReceiveReceiptWay = e.ParamValueID and e.ParamTypeID = '10601502'\n"
            +"  left join Register_Meeting_MemberRegisterTrainingClass g on a.ID= g.MemberRegisterID \n"
            +"  Left Join Register_Meeting_TrainingClass f on g.TrainingClassID=f.ID  \n"
            +"  left join Register_Agency H on a.agencyId=H.id "
            +"   left join WEB_Resource W on W.ID=f.ResourceID ";


            if (wConditon != "")
                strSQL += " inner join Register_Meeting_TrainingClassStudent k on k.MemberRegisterTrainingClassID=g.ID " + wConditon;

            // The WHERE stub is added after the optional join so the join text stays inside the
            // FROM clause.
            strSQL += " Where 1=1 \n ";

            // Conditon is appended after "Where 1=1" with the newline and space already supplied;
            // null means no filter.
            if (Conditon != null)
                strSQL += Conditon;
            strSQL += " Order By A.RegisterID Desc \n";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 根据条件得到信息
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable GetStuInfo(string Conditon)
        {
            // One row per student across the registration's class links; DaySum is DATEDIFF in
            // days between TrainingBeginDate and TrainingEndDate, so a class running from day 1 to
            // day 3 gives 2.
            string strSQL = @" select a.IsMeal,b.IsHotel,b.IsSign,b.QRCodeImageName,d.Price,d.HotelPrice,d.HotelMealsPrice,d.lunchPrice,DATEDIFF(DD,TrainingBeginDate,TrainingEndDate) DaySum
                             ,e.MemberName,e.Sex,e.Mobile,e.WorkCompany,e.JobTitle,a.InDate,a.OutDate,e.ID
                             from Register_Meeting_MemberRegister a
                             left join Register_Meeting_MemberRegisterTrainingClass c on c.MemberRegisterID=a.ID
                             left join Register_Meeting_TrainingClassStudent b on b.MemberRegisterTrainingClassID=c.ID
                             left join Register_Meeting_TrainingClass d on d.ID=c.TrainingClassID
                             left join Register_Member e on e.ID=b.MemberID
                            where 1=1 " + Conditon;

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 设置信息是否发送
        /// </summary>
        /// <param name="isCertificate"></param>
        /// <param name="isMeetingMaterial"></param>
        /// <param name="isSouvenir"></param>
        /// <param name="registerTrainingClassId"></param>
        /// <returns></returns>
        public ReturnCode InfoSend(string isCertificate,string isMeetingMaterial,string isSouvenir,string registerTrainingClassId)
        {
            // Sets the three delivery flags on one registration-class row in a single update; the
            // values are bound as given, without conversion.
            ParameterList pl = new ParameterList();
            pl.addParameter("@c", isCertificate);
            pl.addParameter("@m", isMeetingMaterial);
            pl.addParameter("@s", isSouvenir);
            pl.addParameter("@cid", registerTrainingClassId);
            string strsql = "update Register_Meeting_MemberRegisterTrainingClass set IsCertificate=@c, IsMeetingMaterial=@m,IsSouvenir=@s where id=@cid";
            ReturnCode rt = COSystemLib.DataSource.Execute(strsql, pl);
            return rt;
        }
        /// <summary>
        ///查询审核信息
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable QuerySign(string Conditon)
        {
            // Lists registrations with one row per class link, counting each link's students
            // (stuNum) and signed students (stuSignNum), joined with member, lookups, agency and
            // resource department.
            string strSQL = "Select distinct A.* ,f.ResourceID,f.TrainingClassType,g.ID ClassID,\n"
            + "Case When a.PayMode = 1 then '现金' When a.PayMode = 2 then '支票' When a.PayMode = 3 then '汇款' When a.PayMode = 4 then '银行转账'  end PayModeName, \n"
            + "Case When a.BuyBook = 1 then '是' When a.BuyBook = 2 then '否'  end BuyBookName, \n"
            + "b.MemberName,b.MemberType,b.HomeAddress,b.District,case b.jobtitle when  0 then b.otherjobTitle else m.ParamValueName end as JobTitleName ,b.JobTitleYears,b.Certificate,b.CertificateNo,convert(varchar(10),b.CertificateDate,102) CertificateDate ,b.OfficeProjectName,b.OfficeProjectAddress,b.ProjectTitleYears,b.MemberProperty,\n"
            + "b2.ParamValueName CertificateName,c.ParamValueName StatusName ,  \n"
            + "(select count(*) from Register_Meeting_TrainingClassStudent stu where stu.MemberRegistertrainingclassid=g.ID) as stuNum, (select count(*) from Register_Meeting_TrainingClassStudent stu where stu.MemberRegistertrainingclassid=g.ID and stu.IsSign=1) as stuSignNum, e.ParamValueName ReceiveReceiptWayName ,H.AgencyName,W.DepartmentID \n"
            + "  from Register_Meeting_MemberRegister a \n"
            + " left join Register_Member b on a.MemberID = b.ID \n"
            + " left join System_ParamValue b2 on b.Certificate = b2.ParamValueID and b2.ParamTypeID = '10601503' \n"
            + " Left Join System_ParamValue m on b.JobTitle = m.ParamValueID and m.ParamTypeID = '10400501'\n"
            + " Left Join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = '10400569'\n"
            + " Left Join System_ParamValue e on a.ReceiveReceiptWay = e.ParamValueID and e.ParamTypeID = '10601502'\n"
            + " left join Register_Meeting_MemberRegisterTrainingClass g on a.ID= g.MemberRegisterID \n"
            + " Left Join Register_Meeting_TrainingClass f on g.TrainingClassID=f.ID  \n"
            + " left join Register_Agency H on a.agencyId=H.id "
            + "  left join WEB_Resource W on W.ID=f.ResourceID "
            + " Where 1=1 \n";
            // Conditon follows "Where 1=1\n"; null means no filter.
            if (Conditon != null)
                strSQL += Conditon;
            strSQL += " Order By a.RegisterID Desc \n";
            DataTable dt = new DataTable();

            // The query result code is stored but the table is returned as filled.
            ReturnCode rt = COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable NewSignList(string Conditon)
        {
            // One row per student. Sex '1' and '0' are mapped to display text and any other value
            // is passed through. JobTitleName and JobTitleNameZzs read the same JobTitle from two
            // lookup types, falling back to otherjobTitle when it is 0. SQL Server sorts NULL
            // lowest, so the SignDate DESC ordering puts unsigned students after signed ones.
            string strSQL = string.Format(@"select e.ID,a.RegisterID,a.Content,a.RegisterDate,a.Status,e.IsRece,a.ID MID
                                ,d.Title,c.TrainingClassName,k.MemberName,f.MemberName Name,case f.Sex when '1' then'男'when '0' then'女' else f.Sex end Sex ,f.Mobile,f.Phone
                                ,case f.jobtitle when 0 then f.otherjobTitle else g.ParamValueName  end JobTitleName
                                ,case f.jobtitle when 0 then f.otherjobTitle else g2.ParamValueName end JobTitleNameZzs
                                ,e.IsSign,e.SignDate,h.ParamValueName StatusName
                                from Register_Meeting_MemberRegister a
                                left join Register_Meeting_MemberRegisterTrainingClass b on b.MemberRegisterID=a.ID
                                Left Join Register_Meeting_TrainingClass c on c.ID=b.TrainingClassID 
                                left join WEB_Resource d on d.ID=c.ResourceID  
                                left join Register_Meeting_TrainingClassStudent e on e.MemberRegisterTrainingClassID=b.ID
                                left join Register_Member f on f.ID=e.MemberID
                                Left Join System_ParamValue g on g.ParamTypeID = '10400501' and g.ParamValueID=f.JobTitle 
                                Left Join System_ParamValue h on h.ParamTypeID = '10400569' and h.ParamValueID=a.Status 
                                left join Register_Member k on k.ID=a.MemberID 
                                Left Join System_ParamValue g2 on g2.ParamTypeID = '107020' and g2.ParamValueID=f.JobTitle                                
                                where 1=1  {0}
                                order by e.SignDate desc,a.RegisterID desc,e.MemberID", Conditon);

            DataTable dt = new DataTable();

            ReturnCode rt = COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }



        /// <summary>
        ///查询审核信息
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable QueryEntranSign(string Conditon)
        {
            // Returns registrations with each student's sign, hotel and cancel state plus the
            // student's name and mobile. The join to MeetDatePlaces adds no columns but lets the
            // appended condition filter on alias place; DISTINCT removes the duplicates that join
            // would otherwise create.
            string strSQL = @"Select distinct A.*,b.MemberName CompanyName ,f.ResourceID,f.TrainingClassType,g.ID ClassID
                                ,c.ParamValueName StatusName ,stu.IsSign,stu.SignDate,stu.IsHotel as IsHotel1,stu.IsCancel,sm.MemberName,sm.Mobile,W.DepartmentID
                                 from Register_Meeting_MemberRegister a 
                                 Left join Register_Member b on a.MemberID = b.ID 
                                 Left Join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = '10400569'
                                 left join Register_Meeting_MemberRegisterTrainingClass g on a.ID= g.MemberRegisterID 
                                 Left Join Register_Meeting_TrainingClass f on g.TrainingClassID=f.ID  
                                 left join Register_Meeting_TrainingClassStudent stu on stu.MemberRegistertrainingclassid=g.ID
                                 left join Register_Member sm on stu.MemberID = sm.ID  
                                 left join WEB_Resource W on W.ID=f.ResourceID
                                 left join Register_Resource_MeetDatePlaces place on place.TrainingClassID= f.ID
                                 Where 1=1";
            if (Conditon != null)
                strSQL += Conditon;
            // Most recent signings come first, then newest registration numbers.
            strSQL += " Order By stu.SignDate Desc,a.RegisterID Desc \n";
            DataTable dt = new DataTable();

            ReturnCode rt = COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 查询汇总
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataTable QueryEntranSignSum(string Conditon)
        {
            // Produces one summary row. SignOn counts IsSign '1' and SignOff all other rows, NULL
            // included; CancelOn counts IsCancel 0 and CancelOff the rest; the Hotel columns count
            // codes 0, 1, 2, 3 and 5 only. For IsSign values '1', '0' and NULL, SignOn is 1 and
            // SignOff is 2. Registrations with no student still add one row through the LEFT
            // joins.
            string strSQL = @"Select distinct COUNT(1) as SignSum
                                ,SUM(case when stu.IsSign='1' then 1 else 0 end) as SignOn
                                ,SUM(case when stu.IsSign='1' then 0 else 1 end) as SignOff
                                ,SUM(case when stu.IsCancel=0 then 1 else 0 end) as CancelOn
                                ,SUM(case when stu.IsCancel=0 then 0 else 1 end) as CancelOff
                                ,SUM(case when stu.IsHotel=0 then 1 else 0 end) as Hotel0
                                ,SUM(case when stu.IsHotel=1 then 1 else 0 end) as Hotel1
                                ,SUM(case when stu.IsHotel=2 then 1 else 0 end) as Hotel2
                                ,SUM(case when stu.IsHotel=3 then 1 else 0 end) as Hotel3
                                ,SUM(case when stu.IsHotel=5 then 1 else 0 end) as Hotel5
                                 from Register_Meeting_MemberRegister a 
                                 Left join Register_Member b on a.MemberID = b.ID 
                                 left join Register_Meeting_MemberRegisterTrainingClass g on a.ID= g.MemberRegisterID 
                                 left join Register_Meeting_TrainingClassStudent stu on stu.MemberRegistertrainingclassid=g.ID
                                 left join Register_Member sm on stu.MemberID = sm.ID  
                                 Where 1=1";
            // The fragment may filter on aliases a, b, g, stu and sm; no ordering is added because
            // the result is a single aggregate row.
            if (Conditon != null)
                strSQL += Conditon;
          
            DataTable dt = new DataTable();

            ReturnCode rt = COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        ///获取会议培训班级
        /// </summary>
        /// <param name="Conditon">条件字符串</param>
        /// <returns>返回查询结果集</returns>
        public DataTable QueryTrainingClass(string Conditon)
        {
            // Lists registration-class links with class details and registration contact and
            // discount data. The derived table c pairs each distinct link ID with one student's
            // member name, picked by TOP 1 without ORDER BY, so which student's name appears is
            // not fixed. StatusName is '正常' only for Status 0; any other value, NULL included,
            // gives '停止'.
            string strSQL = @"Select c.MemberName,
                   a.*,r.InDate,r.OutDate,r.ID cid,r.fileAttach,r.fileAttachName,
                   b.* ,Case When b.Status=0 Then '正常' Else '停止' End As StatusName, 
                    r.DiscountBalance ,r.ContactName ,r.ContactPhone
                    from Register_Meeting_MemberRegisterTrainingClass a 
                    left join Register_Meeting_TrainingClass b on a.TrainingClassID = b.ID 
                    left join Register_Meeting_MemberRegister r on r.ID = a.MemberRegisterID 
                    left join ( SELECT * 
                    FROM( 
                        SELECT DISTINCT  
                            MemberRegistertrainingclassid 
                        FROM Register_Meeting_TrainingClassStudent 
                    )A 
                    OUTER APPLY( 
                        SELECT  
                            MemberName= 
                                ( 
                                    SELECT top 1 MemberName value FROM Register_Meeting_TrainingClassStudent N 
                                    left join Register_Member c on  N.MemberID = c.ID 
                                    WHERE MemberRegistertrainingclassid = A.MemberRegistertrainingclassid 
                                   -- FOR XML AUTO 
                                )
                    )N 
                    ) c  on a.ID = c.MemberRegistertrainingclassid 
                    Where 1=1 ";

            // Fragment goes after "Where 1=1 "; null means no filter.
            if (Conditon != null)
                strSQL += Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 获取报表打印参数列表
        /// </summary>
        /// <param name="TrainingClassID"></param>
        /// <returns></returns>
        public DataTable GetRegister_ReportPrintMap(string TrainingClassID)
        {
            // Returns the print-map columns for the class's resource; when the class exists but
            // has no map row, the LEFT join yields one row of NULLs.
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("select f.* from Register_Meeting_TrainingClass A");
            strSQL.AppendLine("     left join WEB_Resource e on e.id=A.ResourceID");
            strSQL.AppendLine("     left join Register_ReportPrintMap f on e.ResourceID=f.ResourceId");
            strSQL.AppendLine("where a.ID=@TrainingClassID");
            ParameterList pl = new ParameterList();
            pl.addParameter("@TrainingClassID", TrainingClassID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), pl, dt);
            return dt;
        }
        /// <summary>
        /// 通过主表报名ID获取信息
        /// </summary>
        /// <param name="memberRegisterID"></param>
        /// <returns></returns>
        public DataTable GetMemberRigister(long memberRegisterID)
        {
            // One row per class link of the registration, with member, resource and print-map
            // settings; PrintPaged falls back to 1 when the map has no value.
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine(@"select distinct  a.*,b.ID as MemberID
                            ,b.MemberName,b.MemberType,e.Title ,e.ResourceId,f.CompanyReportName
                            ,f.PersonalReportName,isnull(f.PrintPaged,1) PrintPaged
                            ,f.IsHotelFeeUnion,f.HotelDateModify,f.agencyIds,f.agencyNames
                            ,f.RegisterKind,f.IsShowVisit,f.IsShowMeals,f.isShowFileAttach
                            ,f.IsShowHotel,c.InvoiceContent,c.InvoiceName,f.IsAddTax,f.WarmTips
                            ,f.IsMeetSite,f.IsInvoice,f.IsWMeal,f.IsShowInvoice,f.IsShowFileAttach,f.RegPeopleNum  ");

            // Uses Append, not AppendLine, so this text continues the select list; its trailing
            // space keeps "from" on the next line separate.
            strSQL.Append(" ,d.StudyDate,d.StudyDateEnd,c.TrainingClassID ");
            strSQL.AppendLine("from Register_Meeting_MemberRegister a");
            strSQL.AppendLine("     left join Register_Member b on b.ID=a.MemberID");
            strSQL.AppendLine("     left join Register_Meeting_MemberRegisterTrainingClass c on a.ID=c.MemberRegisterID");
            strSQL.AppendLine("     left join Register_Meeting_TrainingClass  d on d.ID=c.TrainingClassID");
            strSQL.AppendLine("     left join WEB_Resource e on e.id=d.ResourceID");
            strSQL.AppendLine("     left join Register_ReportPrintMap f on e.ResourceID=f.ResourceId");
            // memberRegisterID is a long, so only digits reach the where clause.
            strSQL.AppendLine("where a.ID=" + memberRegisterID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);

            return dt;
        }



        /// <summary>
        /// 更新打印
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="companyReportName"></param>
        /// <param name="personalReportName"></param>
        /// <param name="printPaged"></param>
        /// <param name="hotelDateModify"></param>
        /// <param name="isHotelFeeUnion"></param>
        /// <returns></returns>
        public ReturnCode UpdateReportPrint(long resourceId, int isRadioTrainingClass, string companyReportName, string personalReportName, int printPaged
            , int hotelDateModify, int isHotelFeeUnion, string warmTips, string payModeShow, int studentType, string agencyIds, string agencyNames
            , int registerKind, int isShowVisit, int isShowMeals, int isShowFileAttach, int memberType, int IsShowHotel, string CMemberType, string IsAddTax, string IsMeetSite, string isThrough, string isWechat, string IsShowInvoice, string RegPeopleNum, string CCMemberType, string CompanyCategory)
        {
            // Every setting is bound as a typed parameter; the int arguments and the string flags
            // such as IsAddTax and RegPeopleNum all go through CNullToInt before binding.
            ParameterList pl = new ParameterList();
            pl.addParameter("@resourceId", SqlDbType.BigInt, 8, resourceId);
            pl.addParameter("@IsRadioTrainingClass", SqlDbType.Int, 8, isRadioTrainingClass);
            pl.addParameter("@companyReportName", SqlDbType.VarChar, 255, companyReportName);
            pl.addParameter("@personalReportName", SqlDbType.VarChar, 255, personalReportName);
            pl.addParameter("@printPaged", SqlDbType.Int, 8, PublicFuction.CNullToInt(printPaged));
            pl.addParameter("@hotelDateModify", SqlDbType.Int, 8, PublicFuction.CNullToInt(hotelDateModify));
            pl.addParameter("@isHotelFeeUnion", SqlDbType.Int, 8, PublicFuction.CNullToInt(isHotelFeeUnion));
            pl.addParameter("@warmTips", SqlDbType.VarChar, 800, warmTips);
            pl.addParameter("@payModeShow", SqlDbType.VarChar, 800, payModeShow);
            pl.addParameter("@studentType", SqlDbType.Int, 8, PublicFuction.CNullToInt(studentType));
            pl.addParameter("@AgencyIds", SqlDbType.VarChar, 800, agencyIds);
            pl.addParameter("@AgencyNames", SqlDbType.VarChar, 800, agencyNames);
            pl.addParameter("@registerKind", SqlDbType.Int, 8, PublicFuction.CNullToInt(registerKind));
            pl.addParameter("@isShowVisit", SqlDbType.Int, 8, PublicFuction.CNullToInt(isShowVisit));
            pl.addParameter("@isShowMeals", SqlDbType.Int, 8, PublicFuction.CNullToInt(isShowMeals));
            pl.addParameter("@isShowFileAttach", SqlDbType.Int, 8, PublicFuction.CNullToInt(isShowFileAttach));
            pl.addParameter("@MemberType", SqlDbType.Int, 8, PublicFuction.CNullToInt(memberType));
            pl.addParameter("@IsShowHotel", SqlDbType.Int, 8, PublicFuction.CNullToInt(IsShowHotel));
            pl.addParameter("@CMemberType", SqlDbType.VarChar, 50, CMemberType);
            pl.addParameter("@IsAddTax", SqlDbType.Int, 8, PublicFuction.CNullToInt(IsAddTax));
            pl.addParameter("@IsMeetSite", SqlDbType.Int, 8, PublicFuction.CNullToInt(IsMeetSite));
            pl.addParameter("@IsThrough", SqlDbType.Int, 8, PublicFuction.CNullToInt(isThrough));
            pl.addParameter("@IsWechat", SqlDbType.Int, 8, PublicFuction.CNullToInt(isWechat));
            pl.addParameter("@IsShowInvoice", SqlDbType.Int, 8, PublicFuction.CNullToInt(IsShowInvoice));
            pl.addParameter("@RegPeopleNum", SqlDbType.Int, 8, PublicFuction.CNullToInt(RegPeopleNum));
            pl.addParameter("@CCMemberType", SqlDbType.VarChar, 100, CCMemberType);
            pl.addParameter("@CompanyCategory", SqlDbType.VarChar, 100, CompanyCategory);


            // Three statements run as one batch in order: set the resource's single-class flag,
            // delete every print-map row for the resource, then insert one fresh row. Deleting
            // first means a resource ends with exactly one map row after a successful run.
            string strSQL = "update WEB_Resource set IsRadioTrainingClass=@IsRadioTrainingClass where ResourceId=@resourceId "
                +"  delete from Register_ReportPrintMap where resourceId=@resourceId  "
                + "  insert into Register_ReportPrintMap(ResourceId,CompanyReportName,PersonalReportName,PrintPaged,hotelDateModify,isHotelFeeUnion,warmTips,payModeShow,studentType,AgencyIds,AgencyNames,registerKind,isShowVisit,isShowMeals,isShowFileAttach,MemberType,IsShowHotel,CMemberType,IsAddTax,IsMeetSite,IsThrough,IsWechat,IsShowInvoice,RegPeopleNum,CCMemberType,CompanyCategory)  "
                + " values(@resourceId,@companyReportName,@personalReportName,@PrintPaged,@hotelDateModify,@isHotelFeeUnion,@warmTips,@payModeShow,@studentType,@AgencyIds,@AgencyNames,@registerKind,@isShowVisit,@isShowMeals,@isShowFileAttach,@MemberType,@IsShowHotel,@CMemberType,@IsAddTax,@IsMeetSite,@IsThrough,@IsWechat,@IsShowInvoice,@RegPeopleNum,@CCMemberType,@CompanyCategory)  ";


            return COSystemLib.DataSource.Execute(strSQL, pl);
        }

        /// <summary>
        /// 获取报表打印信息
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public DataTable GetReportPrint(long resourceId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@resourceId", SqlDbType.BigInt, 8, resourceId);
            DataTable dt = new DataTable();
            // Returns the print-map rows stored for the resource, normally one after
            // UpdateReportPrint.
            COSystemLib.DataSource.Query("select * from Register_ReportPrintMap where resourceId=@resourceId", pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public DataTable GetReportPrintMap(string where)
        {
            DataTable dt = new DataTable();
            // The fragment may refer to aliases a (print map) and b (resource); each map row is
            // returned with its resource columns.
            COSystemLib.DataSource.Query("select * from Register_ReportPrintMap a left join WEB_Resource b on a.ResourceId=b.ResourceId where 1=1 "+where, null, dt);
            return dt;
        }

        /// <summary>
        /// 设置单位联系人信息
        /// </summary>
        /// <param name="pl">包括@ContactName,@ContactMobile,@MemberID</param>
        /// <returns></returns>
        public ReturnCode SetCompanyInfo(ParameterList pl)
        {
            // The caller owns the list and must supply @ContactName, @ContactMobile and @MemberID;
            // nothing is checked here.
            ReturnCode rc = COSystemLib.DataSource.Execute("update register_member set ContactName=@ContactName,ContactMobile=@ContactMobile where ID=@MemberID  ", pl);
            return rc;
        }

        /// <summary>
        /// 会议注册功能
        /// </summary>
        /// <param name="ht">全部的内容值,包括下列属性如果没有可以为空：
        ///MemberID,ResourceID,Source,RegisterID,MainLinkName,MainLinkPhone,ReceiveReceiptWay,HotelName,MeetPlaceID,StandRoomSum,SingRoomSum</param>
        /// <param name="dt">返回表</param>
        public COSystemLib.Base.ReturnCode Register(Hashtable ht, out DataTable dt)
        {
            ReturnCode rc = new ReturnCode();
            // dt is created before the try so the out parameter is assigned even when an exception
            // occurs; failures of any kind then return Code -999 with the exception message.
            dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                IDictionaryEnumerator d = ht.GetEnumerator();
                while (d.MoveNext())
                {
                    // Each key passes through CStrToSqlStr and has its spaces removed before
                    // becoming a VarChar parameter name. Hashtable enumeration order is
                    // unspecified, so parameters arrive in no fixed order. A null value makes
                    // ToString throw, which the catch turns into -999.
                    pl.addParameter(COSystemLib.Base.PublicFuction.CStrToSqlStr(d.Key.ToString()).Replace(" ", ""), System.Data.SqlDbType.VarChar, 0, d.Value.ToString());
                }
                // The stored procedure's result set fills dt and its outcome becomes the returned
                // code.
                rc = DataSource.RunProc("Register_Meeting_TrainingClassRegister", pl, dt);
                pl.clareParameters();
            }
            catch (Exception ex)
            { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }

        /// <summary>
        /// 会议注册 待审核
        /// </summary>
        /// <param name="ht">全部的内容值,包括下列属性如果没有可以为空：
        ///MemberID,ResourceID,Source,RegisterID,MainLinkName,MainLinkPhone,ReceiveReceiptWay,HotelName,MeetPlaceID,StandRoomSum,SingRoomSum</param>
        /// <param name="dt">返回表</param>
        public ReturnCode ZzsRegister(Hashtable ht, out DataTable dt)
        {
            ReturnCode rc = new ReturnCode();
            dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                IDictionaryEnumerator d = ht.GetEnumerator();
                while (d.MoveNext())
                {
                    // Unlike Register, ZzsCheckRegister and mRegister, keys here are used as they
                    // are, with no CStrToSqlStr call and no space removal.
                    pl.addParameter(d.Key.ToString(), System.Data.SqlDbType.VarChar, 0, d.Value.ToString());
                }
                // Runs the procedure for the pending-review registration path, filling dt.
                rc = DataSource.RunProc("Register_Meeting_ZzsRegister", pl, dt);
                pl.clareParameters();
            }
            catch (Exception ex)
            { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }

        /// <summary>
        /// 会议注册 通过审核
        /// </summary>
        /// <param name="ht">全部的内容值,包括下列属性如果没有可以为空：
        ///MemberID,ResourceID,Source,RegisterID,MainLinkName,MainLinkPhone,ReceiveReceiptWay,HotelName,MeetPlaceID,StandRoomSum,SingRoomSum</param>
        /// <param name="dt">返回表</param>
        public ReturnCode ZzsCheckRegister(Hashtable ht, out DataTable dt)
        {
            ReturnCode rc = new ReturnCode();
            dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                IDictionaryEnumerator d = ht.GetEnumerator();
                while (d.MoveNext())
                {
                    // Keys are cleaned like Register's before calling the review-approval
                    // procedure.
                    pl.addParameter(COSystemLib.Base.PublicFuction.CStrToSqlStr(d.Key.ToString()).Replace(" ", ""), System.Data.SqlDbType.VarChar, 0, d.Value.ToString());
                }
                rc = DataSource.RunProc("Register_Meeting_ZzsCheckRegister", pl, dt);
                pl.clareParameters();
            }
            catch (Exception ex)
            { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }
        /// <summary>
        /// 会议注册功能
        /// </summary>
        /// <param name="ht">全部的内容值,包括下列属性如果没有可以为空：
        ///MemberID,ResourceID,Source,RegisterID,MainLinkName,MainLinkPhone,ReceiveReceiptWay,HotelName,MeetPlaceID,StandRoomSum,SingRoomSum</param>
        /// <param name="dt">返回表</param>
        public ReturnCode mRegister(Hashtable ht, out DataTable dt)
        {
            ReturnCode rc = new ReturnCode();
            dt = new DataTable();
            try
            {
                ParameterList pl = new ParameterList();
                IDictionaryEnumerator d = ht.GetEnumerator();
                while (d.MoveNext())
                {
                    // Same parameter handling as Register, but calls the procedure named
                    // Register_Meeting_mRegister.
                    pl.addParameter(COSystemLib.Base.PublicFuction.CStrToSqlStr(d.Key.ToString()).Replace(" ", ""), System.Data.SqlDbType.VarChar, 0, d.Value.ToString());
                }
                rc = DataSource.RunProc("Register_Meeting_mRegister", pl, dt);
                pl.clareParameters();
            }
            catch (Exception ex)
            { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }

        /// <summary>
        /// 删除（外部用的）
        /// </summary>
        /// <param name="MemberRegisterID"></param>
        /// <returns></returns>
        public ReturnCode Delete(long MemberRegisterID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // Deletes one registration and its dependants in child-first order: students under
                // its class links, its hotel rows, the class links, then the registration. Doing
                // the parent last means no student, hotel or link row is left referring to a
                // removed registration. An unknown ID deletes nothing and still reports the
                // Execute result.
                string strSQL = @" Declare @MemberRegisterID bigint ,@MemberID bigint
 Select @MemberRegisterID=" + MemberRegisterID + @" 
 Delete Register_Meeting_TrainingClassStudent Where MemberRegisterTrainingClassID IN( 
 Select ID From  Register_Meeting_MemberRegisterTrainingClass Where MemberRegisterID IN( 
      Select ID From Register_Meeting_MemberRegister Where  ID=@MemberRegisterID 
      )
 )
 Delete Register_Meeting_HotelList Where MemberRegisterID IN( 
      Select ID From Register_Meeting_MemberRegister Where ID=@MemberRegisterID 
 )
 Delete Register_Meeting_MemberRegisterTrainingClass Where MemberRegisterID IN( 
      Select ID From Register_Meeting_MemberRegister Where ID=@MemberRegisterID 
 )
 Delete Register_Meeting_MemberRegister Where ID IN( 
      Select ID From Register_Meeting_MemberRegister Where  ID=@MemberRegisterID 
 )
";

                rc = COSystemLib.DataSource.Execute(strSQL, null);
            }
            catch (Exception ex) { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }

        /// <summary>
        /// 删除（内部用的）
        /// </summary>
        /// <param name="MemberRegisterID"></param>
        /// <returns></returns>
        public ReturnCode Del(long MemberRegisterID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                // Same cascade as Delete, but every step also requires MemberID to equal the
                // session's WEBUserID, so a registration owned by someone else is left untouched.
                // A missing session value makes ToString throw, and the catch returns -999.
                string strSQL = @" Declare @MemberRegisterID bigint ,@MemberID bigint
 Select @MemberRegisterID=" + MemberRegisterID + ",@MemberID=" + System.Web.HttpContext.Current.Session["WEBUserID"].ToString() + @" 
 Delete Register_Meeting_TrainingClassStudent Where MemberRegisterTrainingClassID IN( 
 Select ID From  Register_Meeting_MemberRegisterTrainingClass Where MemberRegisterID IN( 
      Select ID From Register_Meeting_MemberRegister Where MemberID=@MemberID And ID=@MemberRegisterID 
      )
 )
 Delete Register_Meeting_HotelList Where MemberRegisterID IN( 
      Select ID From Register_Meeting_MemberRegister Where MemberID=@MemberID And ID=@MemberRegisterID 
 )
 Delete Register_Meeting_MemberRegisterTrainingClass Where MemberRegisterID IN( 
      Select ID From Register_Meeting_MemberRegister Where MemberID=@MemberID And ID=@MemberRegisterID 
 )
 Delete Register_Meeting_MemberRegister Where ID IN( 
      Select ID From Register_Meeting_MemberRegister Where MemberID=@MemberID And ID=@MemberRegisterID 
 )
";

                rc = COSystemLib.DataSource.Execute(strSQL, null);
            }
            catch (Exception ex) { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }




        /// <summary>
        /// 删除RegisterTrainingClass
        /// </summary>
        /// <param name="MemberRegisterTrainingClassID"></param>
        /// <returns></returns>
        public ReturnCode DeleteRegisterTrainingClass(string MemberRegisterTrainingClassID)
        {
            ReturnCode rc = new ReturnCode();
            try
            {
                ParameterList pl = new ParameterList();
                pl.addParameter("@ID", MemberRegisterTrainingClassID);
                // Reads the parent registration ID before deleting, because the link row that
                // holds it is removed next. After removing the link's students and the link,
                // ShouldBalance is re-summed over the remaining links; links of 100 and 50 with
                // the 50 removed leave 100, and removing the last link leaves NULL.
                string strSQL = " Declare @MemberRegisterID bigint \n " +
                          " select @MemberRegisterID= MemberRegisterID from Register_Meeting_MemberRegisterTrainingClass where  ID =@ID\n" +
                          "delete from  Register_Meeting_TrainingClassStudent where MemberRegisterTrainingClassID =@ID\n" +
                          "delete from Register_Meeting_MemberRegisterTrainingClass where ID =@ID\n" +
                          "update Register_Meeting_MemberRegister set ShouldBalance = (select sum(ShouldBalance) from Register_Meeting_MemberRegisterTrainingClass where  MemberRegisterID =@MemberRegisterID) where ID =@MemberRegisterID";
                // The link ID is bound as @ID and used in each statement of the batch.
                rc = COSystemLib.DataSource.Execute(strSQL, pl);
            }
            catch (Exception ex) { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }
        /// <summary>
        /// 审批会议报名
        /// </summary>
        /// <param name="Id">id</param>
        /// <param name="Status">状态</param>
        /// <param name="Remark">备注</param>
        /// <param name="RemarkForAdmin">客户备注</param>
        /// <param name="RegisterID">报名编号</param>
        /// <param name="BuyBook">是否购买材料</param>
        /// <param name="ReceiveBookWay">如果购买则</param>
        /// <param name="ReceiveReceiptWay">发票接收方式</param>
        /// <param name="PayMode">付款方式</param>
        /// <param name="isHotel">是否需要住宿</param>
        /// <param name="inDate">入住时间</param>
        /// <param name="outDate">退房时间</param>
        /// <param name="RegisterTrainingClassIDAndShouldBalance">修改Register_MemberRegisterTrainingClass属性的一串字符例如："ID|ShouldBalance|RegisterFee|HotelFee|LunchFee|*ID|ShouldBalance|RegisterFee|HotelFee|LunchFee|*"</param>
        /// <returns></returns>
        public ReturnCode AuditMemberRegister(string Id, string Status, string Remark, string RemarkForAdmin, string RegisterID, string BuyBook, string ReceiveBookWay, string isHotel, string inDate, string outDate, int PayMode, string ReceiveReceiptWay, long agencyId, int studentType, string RegisterTrainingClassIDAndShouldBalance)
        {
            // Binds the free-text fields with null mapped to "" and the remaining codes as given;
            // PayMode, agencyId and studentType are numeric and are spliced into the text.
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark ?? "");
            pl.addParameter("@RemarkForAdmin", SqlDbType.VarChar, 0, RemarkForAdmin ?? "");
            pl.addParameter("@RegisterID", SqlDbType.VarChar, 0, RegisterID ?? "");
            pl.addParameter("@inDate", SqlDbType.VarChar, 0, inDate ?? "");
            pl.addParameter("@outDate", SqlDbType.VarChar, 0, outDate ?? "");
            string strSQL = string.Empty;
            pl.addParameter("@IsHotel", isHotel);
            pl.addParameter("@Id", Id);
            pl.addParameter("@Status", Status);
            pl.addParameter("@BuyBook", BuyBook);
            pl.addParameter("@ReceiveBookWay", ReceiveBookWay);
            pl.addParameter("@ReceiveReceiptWay", ReceiveReceiptWay);
            // Order matters: the per-class fee updates from GetRetTrainClassUpdate run first, so
            // the sums read afterwards see the new fees, and the registration then receives
            // status, remarks and the four totals. For links with ShouldBalance 1280 and 500 the
            // registration gets 1780.
            strSQL = GetRetTrainClassUpdate(RegisterTrainingClassIDAndShouldBalance, pl) +
                     "declare  @ShouldBalance decimal(13,2) ,@RegisterFee decimal(13,2),@HotelFee decimal(13,2),@LunchFee decimal(13,2) \r\n" +
                     "select @ShouldBalance=sum(ShouldBalance),@RegisterFee =SUM(RegisterFee),@HotelFee=SUM(HotelFee),@LunchFee=SUM(LunchFee) \r\n" +
                     "  from Register_Meeting_MemberRegisterTrainingClass where  MemberRegisterID =@Id   \r\n" +
                     "update Register_Meeting_MemberRegister set status=@Status,Remark=@Remark,RemarkForAdmin=@RemarkForAdmin ,RegisterID=@RegisterID \r\n" +
                     ",BuyBook=@BuyBook,ReceiveBookWay=@ReceiveBookWay,PayMode=" + PayMode + ",ReceiveReceiptWay=@ReceiveReceiptWay,IsHotel=@IsHotel,Indate=@inDate,outDate=@outDate,agencyId=" + agencyId + ",studentType=" + studentType + "  \r\n" +
                     ",ShouldBalance = @ShouldBalance,RegisterFee=@RegisterFee,HotelFee=@HotelFee,lunchFee=@LunchFee \r\n" +
                     "where ID =@Id";
            // Only Execute is inside the try; a null fee string makes Split in
            // GetRetTrainClassUpdate throw before this point.
            try
            {
                rc = COSystemLib.DataSource.Execute(strSQL, pl);
            }
            catch (Exception ex) { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }

        /// <summary>
        /// 审批会议报名
        /// </summary>
        /// <param name="Id">id</param>
        /// <param name="Status">状态</param>
        /// <param name="Remark">备注</param>
        /// <param name="RemarkForAdmin">客户备注</param>
        /// <param name="RegisterID">报名编号</param>
        /// <param name="BuyBook">是否购买材料</param>
        /// <param name="ReceiveBookWay">如果购买则</param>
        /// <param name="ReceiveReceiptWay">发票接收方式</param>
        /// <param name="PayMode">付款方式</param>
        /// <param name="isHotel">是否需要住宿</param>
        /// <param name="inDate">入住时间</param>
        /// <param name="outDate">退房时间</param>
        /// <param name="RegisterTrainingClassIDAndShouldBalance">修改Register_MemberRegisterTrainingClass属性的一串字符例如："ID|ShouldBalance|RegisterFee|HotelFee|LunchFee|*ID|ShouldBalance|RegisterFee|HotelFee|LunchFee|*"</param>
        /// <returns></returns>
        public ReturnCode AuditMemberRegisterNew(string ContactPhone, string ContactName, string Id, string Status, string Remark, string RemarkForAdmin, string RegisterID, string BuyBook, string ReceiveBookWay, string isHotel, string inDate, string outDate, int PayMode, string ReceiveReceiptWay, long agencyId, int studentType, string RegisterTrainingClassIDAndShouldBalance)
        {
            // Same flow as AuditMemberRegister, but it also writes ContactPhone and ContactName
            // and does not touch IsHotel.
            ReturnCode rc = new ReturnCode();
            ParameterList pl = new ParameterList();
            pl.addParameter("@ContactPhone", SqlDbType.VarChar, 0, ContactPhone ?? "");
            pl.addParameter("@ContactName", SqlDbType.VarChar, 0, ContactName ?? "");
            pl.addParameter("@Remark", SqlDbType.VarChar, 0, Remark ?? "");
            pl.addParameter("@RemarkForAdmin", SqlDbType.VarChar, 0, RemarkForAdmin ?? "");
            pl.addParameter("@RegisterID", SqlDbType.VarChar, 0, RegisterID ?? "");
            pl.addParameter("@inDate", SqlDbType.VarChar, 0, inDate ?? "");
            pl.addParameter("@outDate", SqlDbType.VarChar, 0, outDate ?? "");
            string strSQL = string.Empty;
            pl.addParameter("@Id", Id);
            pl.addParameter("@Status", Status);
            pl.addParameter("@BuyBook", BuyBook);
            pl.addParameter("@ReceiveBookWay", ReceiveBookWay);
            pl.addParameter("@ReceiveReceiptWay", ReceiveReceiptWay);
            // Fee updates come first, then the sums, then the registration update, as in
            // AuditMemberRegister.
            strSQL = GetRetTrainClassUpdate(RegisterTrainingClassIDAndShouldBalance, pl) +
                     "declare  @ShouldBalance decimal(13,2) ,@RegisterFee decimal(13,2),@HotelFee decimal(13,2),@LunchFee decimal(13,2) \r\n" +
                     "select @ShouldBalance=sum(ShouldBalance),@RegisterFee =SUM(RegisterFee),@HotelFee=SUM(HotelFee),@LunchFee=SUM(LunchFee) \r\n" +
                     "  from Register_Meeting_MemberRegisterTrainingClass where  MemberRegisterID =@Id   \r\n" +
                     "update Register_Meeting_MemberRegister set status=@Status,ContactPhone=@ContactPhone,ContactName=@ContactName,Remark=@Remark,RemarkForAdmin=@RemarkForAdmin ,RegisterID=@RegisterID \r\n" +
                     ",BuyBook=@BuyBook,ReceiveBookWay=@ReceiveBookWay,PayMode=" + PayMode + ",ReceiveReceiptWay=@ReceiveReceiptWay,Indate=@inDate,outDate=@outDate,agencyId=" + agencyId + ",studentType=" + studentType + "  \r\n" +
                     ",ShouldBalance = @ShouldBalance,RegisterFee=@RegisterFee,HotelFee=@HotelFee,lunchFee=@LunchFee \r\n" +
                     "where ID =@Id";
            try
            {
                rc = COSystemLib.DataSource.Execute(strSQL, pl);
            }
            catch (Exception ex) { rc.Code = -999; rc.Summary = ex.Message; }
            return rc;
        }
        /// <summary>
        /// 获得报名编号是否存在，供审批页使用
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="RegisterID"></param>
        /// <returns></returns>
        public int ExistRegisterID(string Id, string RegisterID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@RegisterID", SqlDbType.VarChar, 0, RegisterID ?? "");
            pl.addParameter("@Id", Id);
            // Counts other registrations already using this number; excluding Id keeps a record
            // from clashing with itself, so 0 means the number is free.
            string strSQL = "select count(*) from Register_Meeting_MemberRegister where RegisterID=@RegisterID and Id <> @Id";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, pl, dt);
            return int.Parse(dt.Rows[0][0].ToString());
        }
        /// <summary>
        /// 获得Register_MemberRegisterTrainingClass修改属性的语句
        /// </summary>
        /// <param name="RegisterTrainingClassIDAndShouldBalance">修改Register_MemberRegisterTrainingClass属性的一串字符例如："ID|ShouldBalance|RegisterFee|HotelFee|LunchFee|*ID|ShouldBalance|RegisterFee|HotelFee|LunchFee|*"</param>
        /// <returns></returns>
        private string GetRetTrainClassUpdate(string RegisterTrainingClassIDAndShouldBalance, ParameterList pl)
        {
            string strText = string.Empty;
            // Entries are separated by '§' and fields by '∝'. By the assignments below, the field
            // order is ID, RegisterFee, HotelFee, HotelMealsFee, LunchFee.
            string[] strClass = RegisterTrainingClassIDAndShouldBalance.Split('§');
            foreach (string str in strClass)
            {
                string[] oneUpdate = str.Split('∝');
                // Entries without exactly five fields, such as the empty piece after a trailing
                // separator, are skipped without error.
                if (oneUpdate.Length == 5)
                {
                    // The prefix comes from the list's current size, so names never collide.
                    // AuditMemberRegister has added 11 parameters, so the first entry uses @c11_0
                    // to @c11_4 and the next, after five more, uses @c16_. "n + 1" is string
                    // concatenation, giving "@c11_1".
                    string n = "@c" + pl.ParametersCount + "_";
                    for (int i = 0; i < 5; i++) pl.addParameter(n + i, oneUpdate[i]);
                    strText = strText + "update Register_Meeting_MemberRegisterTrainingClass set RegisterFee = " + n + 1
                        + ", HotelFee = " + n + 2 + ",HotelMealsFee=" + n + 3 + ",LunchFee=" + n + 4 + " where ID = " + n + 0 + "\n";
                    // ShouldBalance is recomputed on the server from the four fees just written,
                    // for example 800+300+120+60 = 1280; if any of them is NULL the sum is NULL.
                    strText = strText + "update Register_Meeting_MemberRegisterTrainingClass set ShouldBalance=RegisterFee+HotelFee+HotelMealsFee+LunchFee  where ID = " + n + 0 + "\n";
                }
            }
            return strText;
        }
        /// <summary>
        ///根据注册人员ID，查询参会人员
        /// </summary>
        /// <returns>返回查询结果集</returns>
        public DataTable QueryByMemberRegisterID(string MemberRegisterID)
        {
            ParameterList pl = new ParameterList();
            // The ID arrives as a string but is declared BigInt, so the parameter layer must
            // convert it; the stored procedure fills dt.
            pl.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, MemberRegisterID);
            DataTable dt = new System.Data.DataTable();
            COSystemLib.DataSource.RunProc("Register_Meeting_TrainingClassStudent_GetByMemberRegisterID", pl, dt);
            return dt;

        }

        /// <summary>
        /// 得到请示单内容
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetPrintContent2(string id)
        {
            ReportManagerLib.Report rp = new ReportManagerLib.Report();
            string resultStr = string.Empty;
            // long.Parse throws on a non-numeric id. In the DataSet, table 0 supplies the
            // print-map row, while tables 1 and 2 feed the reports.
            DataSet ds = MemberRegisterPrint(long.Parse(id));
            DataTable dtMap = ds.Tables[0];
            if (dtMap.Rows.Count > 0)
            {
                string personalReportName = dtMap.Rows[0]["PersonalReportName"].ToString();
                string companyReportName = dtMap.Rows[0]["CompanyReportName"].ToString();
                // MemberType "1" selects the company report name; any other value selects the
                // personal one.
                string printFile = dtMap.Rows[0]["MemberType"].ToString() == "1" ? companyReportName : personalReportName;

                /////查询模块列表
                DataTable dt = rp.findDefinitionByCondition(" where  MenuID='1070' and (ReportName='" + companyReportName + "' or ReportName='" + personalReportName + "' ) \n");


                DataRow[] drPrint = dt.Select("ReportName='" + printFile + "'");
                DataRow[] drPrintPersonal = dt.Select("ReportName='" + dtMap.Rows[0]["PersonalReportName"] + "'");
                // With no map row or no matching definition the method returns "".
                if (drPrint.Length > 0)
                {
                    // PrintPaged "0" renders only the chosen report over table 2; any other value
                    // takes the branch below.
                    if (dtMap.Rows[0]["PrintPaged"].ToString() == "0")
                    {
                        resultStr = rp.ReportView(drPrint[0]["ID"].ToString(), ds.Tables[2]);

                    }
                    else
                    {
                        // Company registrations render their report over table 1 and, when a
                        // personal definition exists, append the personal report over table 2
                        // using a second Report instance.
                        if (dtMap.Rows[0]["MemberType"].ToString() == "1")//单位
                        {
                            resultStr = rp.ReportView(drPrint[0]["ID"].ToString(), ds.Tables[1]);
                            if (drPrintPersonal.Length > 0)
                            {
                                resultStr += (new ReportManagerLib.Report()).ReportView(drPrintPersonal[0]["ID"].ToString(), ds.Tables[2]);
                            }

                        }
                        else//个人
                        {
                            resultStr = rp.ReportView(drPrint[0]["ID"].ToString(), ds.Tables[1]);
                        }

                    }
                }
            }

            return resultStr;
        }




        /// <summary>
        /// 会议请示单打印
        /// </summary>
        /// <param name="memberRegisterID"></param>
        /// <returns></returns>
        public DataSet MemberRegisterPrint(long memberRegisterID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberRegisterID", SqlDbType.BigInt, 8, memberRegisterID);

            DataSet ds = new System.Data.DataSet();


            // The procedure's result sets are returned in order, and GetPrintContent2 depends on
            // that order.
            ReturnCode rc = DataSource.RunProc("Register_Meeting_MemberRegisterPrint", pl, ds);

            return ds;
        }

        /// <summary>
        ///查询会议报名信息
        /// </summary>
        /// <returns>返回查询结果集</returns>
        public DataTable GetRegisterMember(string Content, string BeginRegisterDate, string EndRegisterDate, string TrainingClassIDs, string Status, string memberTypes, string isHotels, string IsSign, string IsCancel)
        {
            // One row per student with registration, fees, hotel and invoice data. IS_HotelFee is
            // nights times HotelPrice, divided by IsHotel except for codes 0, 3 and 5: code 2, 3
            // nights at 400 gives 600, code 1 gives 1200. DisBalance spreads DiscountBalance over
            // the registration's students ordered by MemberID, each share being
            // RegisterFee/Amount: discount 250 with three shares of 100 gives 100, 100, 50 and
            // then 0. The invoice join keeps only each registration's highest invoice id.
            // HotelList joins HotelDate values with commas and is limited to the student's own
            // rows only when the first System_Company row's CompanyID is 128.
            ParameterList pl = new ParameterList();
            string strSQL = @"Select a.id, Payment.OperatorDate,a2.MemberType as MemberType2,b.ID RegisterMemberID,e.RegisterID MemberRegisterID,e.RegisterDate,e.BillNo,e.BookBalance,case when e.BuyBook=1 then '是' else '否' end BuyBookName,
                      case e.isHotel when 1 then '单人间' when 2 then '标间（合）' when 3 then '标间（单）' when 5 then '统一分配' else '不住宿' end as IsHotelName,e.isHotel,e.IsMeal ,a.isVisit ,
 
 
 (select  substring(min(HotelDate),1,4)+'-'+substring(min(HotelDate),5,2)+'-'+substring(min(HotelDate),7,2) from Register_Meeting_HotelList where 1=1  and MemberRegisterID=e.id) InDate,
 (select  substring(max(HotelDate),1,4)+'-'+substring(max(HotelDate),5,2)+'-'+substring(max(HotelDate),7,2) from Register_Meeting_HotelList where 1=1  and MemberRegisterID=e.id)OutDate,
 
                      case when a.isHotel=1 and ISNULL((select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id),'')='' then '单人间'     when a.isHotel=1 and ISNULL((select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id),'')!='' then (select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id)+'【单人间】'  
                              when a.isHotel=2 and ISNULL((select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id),'')='' then '标间（合）' when a.isHotel=2 and ISNULL((select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id),'')!='' then (select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id)+'【标间（合）】' 
                              when a.isHotel=3 and ISNULL((select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id),'')='' then '标间（单）' when a.isHotel=3 and ISNULL((select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id),'')!='' then (select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id)+'【标间（单）】' 
                              when a.isHotel=5 and ISNULL((select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id),'')='' then '统一分配'   when a.isHotel=5 and ISNULL((select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id),'')!='' then (select top 1 HotelName from Register_Meeting_HotelList hot  left join Register_Resource_MeetDatePlaces place on hot.HotelID=place.HotelID where TrainingClassStudentID=a.id)+'【统一分配】' 
                              else '不住宿' end as Is_HotelName 
                      ,case a.IsHotel when 0 then 0 
                                             when 3 then CONVERT(decimal(18,2),DATEDIFF(dd,e.InDate,e.OutDate)*d.HotelPrice) --双人间 单人住 收单人间的钱
                                             when 5 then CONVERT(decimal(18,2),DATEDIFF(dd,e.InDate,e.OutDate)*d.HotelPrice) --统一分配 收单人间的钱
                                             else CONVERT(decimal(18,2),DATEDIFF(dd,e.InDate,e.OutDate)*d.HotelPrice/a.IsHotel)  end IS_HotelFee, 
                     a.IsMeal Is_Meal,a.IsSign,a.IsRece,a.IsCancel,e.Remark AuditRemark,b.IsPM,
                      f.ParamValueName StatusName,d.TrainingClassName,b.* ,n.ParamValueName CertificateName,  
                      g.ParamValueName EducationName,
                      case when b.JobTitle=0 then b.OtherJobTitle else  h.ParamValueName  end JobTitleName ,
                      case when b.JobTitle=0 then b.OtherJobTitle else  hz.ParamValueName  end JobTitleName2 ,
                      case when b.Major=0 then b.OtherMajor else  i.ParamValueName  end MajorName ,j.ParamValueName QualificationLevelName,
                      k.ParamValueName ReceiveBookWayName,l.ParamValueName ReceiveReceiptWayName,m.ParamValueName SquareTypeName,
                      c.RegisterFee,c.HotelFee,case  when e.IsHotel IN(1,2) then Isnull(e.HotelMealsFee,0)  else Isnull(e.lunchFee,0) end as MealsFee ,isnull(c.ShouldBalance,0) ShouldBalance,c.ActuralBalance,
                      c.Amount,case when x.MemberType =1 then '单位报名' else '个人报名' end MemberTypeName, case when x.MemberType =1 then x.LinkMan else x.MemberName end as RegLinkMan ,x.Phone +' '+ x.Mobile  as RegLinkPhone,  
                      x.MemberName as MemberNameX,x.Mobile as MobileX, x.Phone as PhoneX,x.Fax as FaxX,x.Address as AddressX,x.Email as EmailX,x.PostCode as PostCodeX 
                      ,case when b.FatherMemberID>0 then a22.CompanyProvince else a21.CompanyProvince end CompanyProvince 
                      ,case when b.FatherMemberID>0 then a22.CompanyCity else a21.CompanyCity end CompanyCity,W.DepartmentID 

,case invoice.BillType when 0 then '增值税普通发票' when 1 then '增值税专用发票' end BillType
,invoice.BillBank BillCredit 
,invoice.BillCompanyName InvoiceName, invoice.*
                      ,case  when isnull(c.InvoiceContent,'')='' then'*会展服务*会议费'else c.InvoiceContent end InvoiceContent
,c.InvoiceInfo,c.TaxQuestion,c.ConnectPerson,c.ConnectPhone 
                      ,case when e.DiscountBalance-c.RegisterFee/c.Amount*(ROW_NUMBER() over(partition by e.RegisterID order by a.MemberID)) <0 and e.DiscountBalance-c.RegisterFee/c.Amount*((ROW_NUMBER() over(partition by e.RegisterID order by a.MemberID)-1))>0 
                                       then convert(decimal(18,2),e.DiscountBalance-c.RegisterFee/c.Amount*((ROW_NUMBER() over(partition by e.RegisterID order by a.MemberID)-1)))
                              when e.DiscountBalance-c.RegisterFee/c.Amount*(ROW_NUMBER() over(partition by e.RegisterID order by a.MemberID))>=0 then convert(decimal(18,2),c.RegisterFee/c.Amount)
                              else 0.00 end  DisBalance  
                     ,case a.IsHotel when 0 then 0 	when 3 then CONVERT(decimal(18,2),e.Days*d.HotelPrice)     when 5 then CONVERT(decimal(18,2),e.Days*d.HotelPrice)	else CONVERT(decimal(18,2),e.Days*d.HotelPrice/a.IsHotel)  end zHotelFee 
                     ,case a.IsHotel when 0 then d.lunchPrice*e.Days else d.HotelMealsPrice*e.Days end zMealsFee
                      ,(select top 1 stuff((select ',' +convert(varchar(3000),HotelDate) from Register_Meeting_HotelList where MemberRegisterID=c.MemberRegisterID and (( select top 1 CompanyID from System_Company)!=128 or TrainingClassStudentID =a.id) for xml path('') ),1,1,'' ) as HotelDate from  Register_Meeting_HotelList as t where t.MemberRegisterID=c.MemberRegisterID  and (( select top 1 CompanyID from System_Company)!=128 or t.TrainingClassStudentID =a.id)  )HotelList  
                    
                     

                    

                      From Register_Meeting_TrainingClassStudent a 
                      left join Register_Member b on a.MemberID = b.ID --参与会议（或培训）人员
					 
                      left join Register_Meeting_MemberRegisterTrainingClass c on a.MemberRegisterTrainingClassID = c.ID 
                      left join Register_Meeting_TrainingClass d on c.TrainingClassID = d.ID 
                      left join Register_Meeting_MemberRegister e on c.MemberRegisterID = e.ID 
                      Left Join System_ParamValue f on e.Status = f.ParamValueID and f.ParamTypeID = '10400569' 
                      Left Join System_ParamValue g on b.Education = g.ParamValueID and g.ParamTypeID = '5'
                      Left Join System_ParamValue h on b.JobTitle = h.ParamValueID and h.ParamTypeID = '10400501'
                      Left Join System_ParamValue hz on b.JobTitle = hz.ParamValueID and hz.ParamTypeID = '107020'
                      Left Join System_ParamValue i on b.Major = i.ParamValueID and i.ParamTypeID = '10400562'
                      Left Join System_ParamValue j on b.QualificationLevel = j.ParamValueID and j.ParamTypeID = '10400568' 
                      Left Join System_ParamValue k on e.ReceiveBookWay = k.ParamValueID and k.ParamTypeID = '10601501' 
                      Left Join System_ParamValue l on e.ReceiveReceiptWay = l.ParamValueID and l.ParamTypeID = '10601502' 
                      Left Join System_ParamValue m on e.PayMode = m.ParamValueID and m.ParamTypeID = '30350002' 
                      Left Join System_ParamValue n on b.Certificate = n.ParamValueID and n.ParamTypeID = '10601503' 
                      LEFT join Register_Member x on e.MemberID=x.ID --注册报名者（人或单位）
                      left join Register_CompanyMember_Status a2 on x.ID=a2.MemberID 
                      left join Register_CompanyMember a21 on b.ID=a21.MemberID 
                      left join Register_CompanyMember a22 on b.FatherMemberID=a22.MemberID 
                      left join WEB_Resource W on W.ID=d.ResourceID 
                      left join (select min(OperatorDate) OperatorDate, MemberRegisterTrainingClassID from Register_Meeting_MemberRegisterPayment
                      group by MemberRegisterTrainingClassID
                      ) as Payment on Payment.MemberRegisterTrainingClassID = e.ID
                      left join register_invoice invoice on invoice.registerid=e.id and  not exists(select 1 from register_invoice where registerid = invoice.registerid and id > invoice.id) 
                      where 1=1 ";



            // A null filter is not equal to "" either, so null Content adds a LIKE against '' +
            // '%', which matches every non-NULL Content.
            if (Content != "")
            {
                strSQL = strSQL + "  and e.Content like @Content + '%' \n";
                pl.addParameter("@Content", SqlDbType.VarChar, 0, Content ?? "");
            }
            if (BeginRegisterDate != "")
            {
                strSQL = strSQL + " and e.RegisterDate >=@BeginRegisterDate \n";
                pl.addParameter("@BeginRegisterDate", SqlDbType.VarChar, 0, BeginRegisterDate ?? "");
            }
            if (EndRegisterDate != "")
            {
                // Adds ' 23:59:59' so a date-only end bound still includes registrations made
                // later on that day.
                strSQL = strSQL + " and e.RegisterDate <=@EndRegisterDate + ' 23:59:59' \n";
                pl.addParameter("@EndRegisterDate", SqlDbType.VarChar, 0, EndRegisterDate ?? "");
            }
            // ID lists go through Ids, so for example "3,,9" filters classes 3, 0 and 9.
            if (TrainingClassIDs != "") strSQL = strSQL + " and d.ID in (" + Ids(TrainingClassIDs) + " ) \n";
            if (Status != "") strSQL = strSQL + " and e.Status in (" + Ids(Status) + ")\n";
            if (memberTypes != "")
            {
                // "1" keeps registrants whose status MemberType is above 1 and "2" those equal to
                // 1, with a missing status counted as 1; any other value adds no filter.
                if (memberTypes == "1")
                {
                    strSQL += "and  isnull( a2.memberType ,1) >1\n";
                }
                else if (memberTypes == "2")
                {
                    strSQL += "and  isnull( a2.memberType ,1) =1\n";
                }
            }
            if (isHotels != "")
                strSQL = strSQL + " and a.IsHotel in(" + Ids(isHotels) + ") \n";
            if (IsSign != "")
                strSQL = strSQL + " and a.IsSign in(" + Ids(IsSign) + ") \n";
            if (IsCancel != "")
                strSQL = strSQL + " and a.IsCancel in(" + Ids(IsCancel) + ") \n";
            // Sorted by registration number so a registration's students stay together.
            strSQL += " Order by e.RegisterID";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, pl, dt);
            return dt;
        }

        /// <summary>
        /// 验证是不是我的报名记录
        /// </summary>
        /// <param name="memberRegisterID"></param>
        /// <returns></returns>
        public bool IsMyTrainingClass(long memberRegisterID)
        {
            long userID = 0;
            // A non-numeric session value gives false; a missing WEBUserID makes ToString throw
            // before TryParse runs.
            if (long.TryParse(HttpContext.Current.Session["WEBUserID"].ToString(), out userID))
            {
                return IsMyTrainingClass(memberRegisterID, userID);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 验证是不是我的报名记录
        /// </summary>
        /// <param name="memberRegisterID"></param>
        /// <returns></returns>
        public bool IsMyTrainingClass(long memberRegisterID, long userID)
        {
            // Both IDs are longs, so only digits are spliced; any count other than "0" means the
            // registration belongs to that user.
            string strSQL = "select count(*) from Register_Meeting_MemberRegister a where a.ID =" + memberRegisterID + " and a.MemberID=" + userID;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt.Rows[0][0].ToString() != "0";
        }



        /// <summary>
        ///查询主办方人员
        /// </summary>
        /// <param name="Conditon">条件</param>
        /// <returns>返回查询结果集</returns>
        public DataTable GetMeetTopMember(string Conditon)
        {
            // Returns organiser rows for the meeting resource filtered by the appended fragment.
            string strSQL = "select * from Register_Resource_MeetTopMember where 1=1 " + Conditon;
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }


        /// <summary>
        ///查询会议场所
        /// </summary>
        /// <param name="Conditon">条件</param>
        /// <returns>返回查询结果集</returns>
        public DataTable GetMeetPlaces(string Conditon)
        {
            // The fragment must end before ORDER BY, which sorts places by OrderID.
            string strSQL = "select * from Register_Resource_MeetDatePlaces where 1=1 " + Conditon + " order by OrderID asc";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 得到统一会议住宿情况
        /// </summary>
        /// <param name="column"></param>
        /// <param name="ID"></param>
        /// <param name="hotelName"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public int GetRoomSum(string column, string ID, string hotelName,string Condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@hotelName", SqlDbType.VarChar, 0, hotelName ?? "");
            // Sums the requested column over registrations in status 2 or 3 for class @ID at the
            // named hotel; the column is bracketed with "]" doubled. SUM over no rows is NULL,
            // which is passed to CNullToInt.
            string strSQL = string.Format(@"select SUM({0}) from Register_Meeting_MemberRegister a
                                                      inner join Register_Meeting_MemberRegisterTrainingClass b on b.MemberRegisterID=a.ID
                                                      where 1=1 and a.Status in(2,3) and b.TrainingClassID=@ID and a.HotelName=@hotelName  {3}", "[" + column.Replace("]", "]]") + "]", ID, hotelName,Condition);
            pl.addParameter("@ID", ID);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, pl, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }


        /// <summary>
        /// 得到分配会议住宿情况
        /// </summary>
        /// <param name="column"></param>
        /// <param name="ID"></param>
        /// <param name="MeetPlaceID"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public int GetRoomSum(string column, string ID, int MeetPlaceID, string Condition)
        {
            // Same total as the hotel-name overload but keyed on the place ID, which as an int is
            // spliced in directly.
            string strSQL = string.Format(@"select SUM({0}) from Register_Meeting_MemberRegister a
                                                      inner join Register_Meeting_MemberRegisterTrainingClass b on b.MemberRegisterID=a.ID
                                                      where 1=1 and a.Status in(2,3) and b.TrainingClassID=@ID and a.MeetPlaceID={2}  {3}", "[" + column.Replace("]", "]]") + "]", ID, MeetPlaceID, Condition);
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", ID);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, pl, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }


        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="HotelStr"></param>
        /// <param name="iStand"></param>
        /// <param name="iSinge"></param>
        /// <param name="Conditon"></param>
        public void UpRoomSum(string HotelStr,int iStand,int iSinge, string Conditon)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HotelStr", SqlDbType.VarChar, 0, HotelStr ?? "");
            // Sets hotel name and room counts on every registration matched by Conditon; an empty
            // Conditon updates all registrations. The method returns nothing and does not pass on
            // the ReturnCode from Execute.
            string strSQL = string.Format(@"update Register_Meeting_MemberRegister set HotelName=@HotelStr,StandRoomSum={1},SingRoomSum={2} 
                                                      where 1=1 {3} ", HotelStr, iStand, iSinge, Conditon);
            COSystemLib.DataSource.Execute(strSQL, pl); 
        }


        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="HotelStr"></param>
        /// <param name="iStand"></param>
        /// <param name="iSinge"></param>
        /// <param name="Conditon"></param>
        public void UpRoomSum(string HotelStr, int iStand, int iSinge, int MeetPlaceID, string Conditon)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@HotelStr", SqlDbType.VarChar, 0, HotelStr ?? "");
            // As the overload above, but also stores the place ID; all numbers are ints spliced
            // into the text.
            string strSQL = string.Format(@"update Register_Meeting_MemberRegister set HotelName=@HotelStr,StandRoomSum={1},SingRoomSum={2},MeetPlaceID={3} 
                                                      where 1=1 {4} ", HotelStr, iStand, iSinge, MeetPlaceID, Conditon);
            COSystemLib.DataSource.Execute(strSQL, pl);
        }


        /// <summary>
        ///查询会员会议住宿
        /// </summary>
        /// <returns>返回查询结果集</returns>
        public DataTable GetMemberHotel(string TrainingClassID,int MemberID)
        {
            // TrainingClassID is bound and MemberID is an int, so both are typed values in the
            // query.
            string strSQL = string.Format(@"select a.*,c.TrainingClassName from   Register_Meeting_MemberRegister a
                                                   left join Register_Meeting_MemberRegisterTrainingClass b on b.MemberRegisterID=a.ID
                                                   left join Register_Meeting_TrainingClass c on c.ID=b.TrainingClassID
                                                   where b.TrainingClassID=@TrainingClassID and a.MemberID={1}", TrainingClassID, MemberID);
            ParameterList pl = new ParameterList();
            pl.addParameter("@TrainingClassID", TrainingClassID);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, pl, dt);
            return dt;
        }

        /// <summary>
        ///查询列表分页
        /// </summary>
        /// <param name="Conditon">条件</param>
        /// <returns>返回查询结果集</returns>
        public DataSet SeachMeetPlacesList(int pageSize, int curPage, string Conditon)
        {
            // Paging by exclusion with a zero-based page: the inner TOP skips curPage*pageSize
            // rows and the outer TOP takes the next pageSize, so pageSize 10 and curPage 2 return
            // rows 21 to 30. A second statement returns the total count as the DataSet's second
            // table. Conditon appears three times and must be valid in each place.
            string strSQL = string.Format(@"select top {0} a.*,b.TrainingClassName from  Register_Resource_MeetPlaces a
                                                       left join Register_Meeting_TrainingClass b on b.ID=a.TrainingClassID 
                                                       where 1=1 {2} and a.ID not in (
                                                            select top {1} a.ID from  Register_Resource_MeetPlaces a
                                                            left join Register_Meeting_TrainingClass b on b.ID=a.TrainingClassID
                                                            where 1=1 {2} order by a.ID desc,a.OrderID asc
                                                        ) order by a.ID desc,a.OrderID asc  ;
                                                        select count(1) from  Register_Resource_MeetPlaces a
                                                        left join Register_Meeting_TrainingClass b on b.ID=a.TrainingClassID
                                                        where 1=1 {2}  ", pageSize, (curPage * pageSize), Conditon); ;

            DataSet ds = new DataSet();
            COSystemLib.DataSource.Query(strSQL.ToString(), ds);
            return ds;
        }



        /// <summary>
        /// 删除会议场所
        /// </summary>
        /// <returns></returns>
        public ReturnCode DelMeetPlaces(string ids)
        {
            // Deletes the listed places; Ids turns the list into integers, with empty items
            // becoming 0.
            string strSQL = "delete Register_Resource_MeetPlaces where ID in (" + Ids(ids) + ")";

            return COSystemLib.DataSource.Execute(strSQL, null);
        }

        /// <summary>
        /// 查询会议酒店合计
        /// </summary>
        /// <param name="MeetPlaceID"></param>
        /// <param name="MemberRegisterID"></param>
        public DataTable GetMeetHotel(string MeetPlaceID, string MemberRegisterID)
        {
            // The optional exclusion sits in the LEFT join's ON clause, so a registration being
            // edited is left out of the booked totals without dropping the place row. A null
            // MemberRegisterID still adds the clause, and comparing with NULL then excludes every
            // registration, leaving the sums NULL.
            string strSQL = string.Format(@"select a.ID MeetPlaceID,a.HotelName,a.StandRoomSum,a.SingRoomSum,a.StandSup,a.SingSup
                                ,SUM(b.StandRoomSum)StandRoomSup,SUM(b.SingRoomSum)SingRoomSup      
                                From   Register_Resource_MeetPlaces a
                                left join Register_Meeting_MemberRegister b on b.MeetPlaceID=a.ID and b.Status in (1,2,3)   {1}
                                where 1=1  and a.ID=@MeetPlaceID
                                group by a.ID ,a.HotelName,a.StandRoomSum,a.SingRoomSum,a.StandSup,a.SingSup", MeetPlaceID, MemberRegisterID != "" ? "and b.ID<>@MemberRegisterID" : "");
            ParameterList pl = new ParameterList();
            pl.addParameter("@MeetPlaceID", MeetPlaceID);
            pl.addParameter("@MemberRegisterID", MemberRegisterID);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 查询会议酒店余额
        /// </summary>
        /// <param name="TrainingClassID"></param>
        /// <param name="MemberRegisterID"></param>
        public DataTable GetSupMeetHotel(string TrainingClassID, string MemberRegisterID)
        {
            // Remaining rooms per place are capacity minus booked rooms from registrations in
            // status 1, 2 or 3, with none booked counted as 0: 20 standard rooms with 5 and 3
            // booked leave 12.
            string strSQL = string.Format(@"select a.ID MeetPlaceID,a.HotelName,a.StandRoomSum,a.SingRoomSum,a.StandSup,a.SingSup
                                ,(a.StandRoomSum-ISNULL(SUM(b.StandRoomSum),0))StandRoomSup,(a.SingRoomSum-ISNULL(SUM(b.SingRoomSum),0))SingRoomSup  
                                From   Register_Resource_MeetPlaces a
                                left join Register_Meeting_MemberRegister b on b.MeetPlaceID=a.ID and b.Status in (1,2,3)   {1}
                                where 1=1  and a.TrainingClassID=@TrainingClassID
                                group by a.ID ,a.HotelName,a.StandRoomSum,a.SingRoomSum,a.StandSup,a.SingSup", TrainingClassID, MemberRegisterID != "" ? "and b.ID<>@MemberRegisterID" : "");
            ParameterList pl = new ParameterList();
            pl.addParameter("@TrainingClassID", TrainingClassID);
            pl.addParameter("@MemberRegisterID", MemberRegisterID);

            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), pl, dt);
            return dt;
        }

        /// <summary>
        /// 系统签收
        /// </summary>
        /// <returns></returns>
        public DataTable GetRegister(string Conditon)
        {
            // One row per student, with stuNum and signNum counting the whole class and repeated
            // on each of its rows. isWeChat is '微信' only when the remark has that exact text and a
            // WeChatID exists. "where 1=1" has no trailing space, so the fragment must start with
            // one.
            string strSQL = @"select 
                                D.RegisterID,B.MemberName,B.WorkCompany,E.ParamValueName,b.mobile,case isnull(b.IsGuest,0) when 0 then'否' when 1 then '是'end  IsGuestName,
                                case isnull(b.IsInvite,0) when 0 then'否' when 1 then '是'end  IsInvite,
                                case when (d.remark='微信报名直接通过'and b.WeChatID is not null ) then '微信' else '电脑端'end isWeChat,
                                (select COUNT(s1.ID)
                                from Register_Meeting_TrainingClassStudent s1
                                inner join Register_Meeting_MemberRegisterTrainingClass s2 on s2.ID=s1.MemberRegistertrainingclassid
                                where s2.TrainingClassID=C.TrainingClassID)stuNum,
                                (select COUNT(s1.ID)
                                from Register_Meeting_TrainingClassStudent s1
                                inner join Register_Meeting_MemberRegisterTrainingClass s2 on s2.ID=s1.MemberRegistertrainingclassid
                                where s2.TrainingClassID=C.TrainingClassID and s1.IsSign=1)signNum
                                from    Register_Meeting_TrainingClassStudent A
                                left join Register_Member B on B.ID=A.MemberID 
                                left join Register_Meeting_MemberRegisterTrainingClass C on C.ID= A.MemberRegistertrainingclassid 
                                left join Register_Meeting_MemberRegister D on D.ID=C.MemberRegisterID
                                left join System_ParamValue E on E.ParamValueID=B.JobTitle and ParamTypeID=10400501
                                left join Register_Meeting_TrainingClass f on f.id = c.TrainingClassID
                                left join WEB_Resource w on w.id = f.ResourceID
                                where 1=1" + Conditon;

            DataTable dt = new DataTable();

            ReturnCode rt = COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 系统签收
        /// </summary>
        /// <returns></returns>
        public DataTable GetRegisterBytID(string Conditon)
        {
            // One row per training class with its student and signed counts; the empty-string
            // columns give it the same leading column names as GetRegister's output.
            string strSQL = @"select a.ID,''RegisterID,''MemberName,''WorkCompany,''ParamValueName,
                                (select COUNT(s1.ID)
                                from Register_Meeting_TrainingClassStudent s1
                                inner join Register_Meeting_MemberRegisterTrainingClass s2 on s2.ID=s1.MemberRegistertrainingclassid
                                where s2.TrainingClassID=a.ID)stuNum,
                                (select COUNT(s1.ID)
                                from Register_Meeting_TrainingClassStudent s1
                                inner join Register_Meeting_MemberRegisterTrainingClass s2 on s2.ID=s1.MemberRegistertrainingclassid
                                where s2.TrainingClassID=a.ID and s1.IsSign=1)signNum
                                from Register_Meeting_TrainingClass a
                                inner join WEB_Resource b on b.ID=a.ResourceID 
                                where 1=1 " + Conditon;

            DataTable dt = new DataTable();

            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        /// 会议列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetMeetPrompt(string Conditon)
        {
            // Returns prompt rows filtered by the fragment and sorted by OrderID.
            string strSQL = @"select * from Register_Resource_MeetPrompt
                                where 1=1 " + Conditon + "  order by OrderID asc ";

            DataTable dt = new DataTable();

            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }


        #region 物料签收

        /// <summary>
        /// 物料签收
        /// </summary>
        /// <returns></returns>
        public ReturnCode Prompt(string ID)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            // Marks one prompt row as received (IsReceive 1), bound by @ID.
            pl.addParameter("@ID", ID);

            strSQL = "update Register_Resource_MeetPrompt set IsReceive=1 where ID =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }

        /// <summary>
        /// 物料反签收
        /// </summary>
        /// <returns></returns>
        public ReturnCode UnPrompt(string ID)
        {

            string strSQL = "";
            ParameterList pl = new ParameterList();
            // Clears the received mark (IsReceive 0) on one prompt row.
            pl.addParameter("@ID", ID);

            strSQL = "update Register_Resource_MeetPrompt set IsReceive=0 where ID =@ID";
            ReturnCode rc = COSystemLib.DataSource.Execute(strSQL, pl);


            return rc;
        }

        #endregion

        /// <summary>
        /// 会议住宿总览
        /// </summary>
        /// <param name="Conditon"></param>
        /// <returns></returns>
        public DataSet GetMeetDatePlaceNew(string Conditon)
        {
            // Two result sets from one batch: the distinct hotel groups, each with an empty List
            // column, and then every date row ordered by OrderID. Both use the same fragment,
            // which must therefore be valid against that table in each statement.
            string strSQL = @"select ViewState,TrainingClassID,HotelID,HotelName,StateID,Location,Contact,'' as List  
                                    from  Register_Resource_MeetDatePlaces where 1=1  " + Conditon + @" 
                                    group by ViewState,TrainingClassID,HotelID,HotelName,StateID,Location,Contact ;
                                    select * from Register_Resource_MeetDatePlaces where 1=1 " + Conditon + " order by OrderID asc ; ";
            DataSet ds = new DataSet();
            COSystemLib.DataSource.QueryDataSet(strSQL, null, ds);
            return ds;
        }


        /// <summary>
        ///查询会议场所
        /// </summary>
        /// <param name="Conditon">条件</param>
        /// <returns>返回查询结果集</returns>
        public DataTable GetMeetDatePlaces(string Conditon)
        {
            // Returns every date-place row matching the fragment, ordered by OrderID.
            string strSQL = "select * from Register_Resource_MeetDatePlaces where 1=1 " + Conditon + " order by OrderID asc";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }


        /// <summary>
        ///查询酒店
        /// </summary>
        /// <param name="Conditon">条件</param>
        /// <returns>返回查询结果集</returns>
        public DataTable GetMeetDPlaces(string Conditon)
        {
            // Groups date-place rows down to one row per hotel ID, name and ViewState.
            string strSQL = "select HotelID,HotelName,ViewState from Register_Resource_MeetDatePlaces where 1=1 " + Conditon + "  group by HotelID,HotelName,ViewState";
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }

        /// <summary>
        ///查询会议场所
        /// </summary>
        /// <returns>返回查询结果集</returns>
        public DataTable GetHotelList(string wConditon, string hConditon)
        {
            // Per hotel and date, compares capacity with booked rooms from HotelList. hConditon
            // sits in the LEFT join's ON clause, so filtering bookings keeps dates that have none,
            // with NULL sums, while wConditon filters the place rows.
            string strSQL = string.Format(@"select a.TrainingClassID,a.HotelID,a.HotelName,a.HotelDate,a.StandRoomSum,a.SingRoomSum
                                                    ,SUM(b.StandRoom)StandRoom,SUM(b.SingRoom)SingRoom
                                                    from  Register_Resource_MeetDatePlaces a
                                                    left join Register_Meeting_HotelList b on b.HotelID=a.HotelID and b.HotelDate=a.HotelDate  {1}
                                                    where 1=1  {0}
                                                    group by a.TrainingClassID,a.HotelID,a.HotelName,a.HotelDate,a.StandRoomSum,a.SingRoomSum 
                                                    order by a.HotelID ", wConditon, hConditon);
            DataTable dt = new DataTable();
            COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            return dt;
        }

        /// <summary>
        ///查询会议场所
        /// </summary>
        /// <param name="Conditon">条件</param>
        /// <returns>返回查询结果集</returns>
        public DataTable GetMHotelList(string Conditon)
        {
            // Returns raw hotel booking rows filtered by the fragment.
            string strSQL = "select * from Register_Meeting_HotelList where 1=1 " + Conditon;
            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strSQL, null, dt);
            return dt;
        }
        /// <summary>
        /// 得到会议住宿情况
        /// </summary>
        /// <param name="column"></param>
        /// <param name="ID"></param>
        /// <param name="hotelName"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public int GetDateRoomSum(string column, string ID, string hotelName, string Condition)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@hotelName", SqlDbType.VarChar, 0, hotelName ?? "");
            // Same as the hotel-name GetRoomSum, but registrations in status 5 also count.
            string strSQL = string.Format(@"select SUM({0}) from Register_Meeting_MemberRegister a
                                                      inner join Register_Meeting_MemberRegisterTrainingClass b on b.MemberRegisterID=a.ID
                                                      where 1=1 and a.Status in(2,3,5) and b.TrainingClassID=@ID and a.HotelName=@hotelName  {3}", "[" + column.Replace("]", "]]") + "]", ID, hotelName, Condition);
            pl.addParameter("@ID", ID);

            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strSQL, pl, dt);
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }


        /// <summary>
        /// 查询会议场所是否注册
        /// </summary>
        /// <returns>返回查询结果集</returns>
        public int GetHasRegister(string tid, string rid, string mid)
        {
            int dr = 0;
            // All three lists pass through Ids, so an empty rid becomes "0" and excludes only
            // registration 0. The count covers links of the given classes held by the given
            // members outside the excluded registrations.
            string strSQL = string.Format(@"select COUNT(1) 
                            from Register_Meeting_MemberRegisterTrainingClass a
                            inner join Register_Meeting_MemberRegister b on b.ID=a.MemberRegisterID
                            where a.TrainingClassID in ({0}) and b.ID not in ({1})  and b.MemberID in ({2}) ", Ids(tid), Ids(rid), Ids(mid));
            DataTable dt = new DataTable();
            COSystemLib.Base.ReturnCode rc = COSystemLib.DataSource.Query(strSQL.ToString(), null, dt);
            if (dt != null && dt.Rows.Count > 0)
                dr = PublicFuction.CNullToInt(dt.Rows[0][0]);
            return dr;
        }

        /// <summary>
        /// 逗号分隔的ID串，每项按数字（空串为 0）
        /// </summary>
        private static string Ids(string idList)
        {
            // Splits on commas and converts every item with CNullToInt64, empty items becoming 0
            // per the summary, so null gives "0" and "5,,8" gives "5,0,8". The output always holds
            // at least one number, so an IN list built from it is never empty.
            return string.Join(",", Array.ConvertAll((idList ?? "").Split(','), s => PublicFuction.CNullToInt64(s).ToString()));
        }
    }
}
