/*
 * Reads and writes Register_MemberCertificate rows through the shared DataSource helper. The two
 * Query overloads put a fixed select ending in "Where 1=1" ahead of caller-supplied SQL text, so a
 * condition must begin with a connective such as "and". Insert and Update bind every value as a
 * named parameter. InsertMore sends one insert per member in a single command, and DeleteMore
 * builds its ID list from a comma-separated string. When executing a write throws, the exception
 * is caught and comes back as a ReturnCode with Code -99 and the exception message as Summary.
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
    public class MemberCertificate
    {
        /// <summary>
        /// Returns certificates joined with the member, the certificate type name and, through the
        /// term student row, the student number, term name and training name. The newest-ID-first
        /// ordering is added only together with a non-null condition, so null returns the whole
        /// table in no set order.
        /// </summary>
        public DataTable Query(string Conditon)
        {
            // Every join is a left join, so a certificate whose member, type or term student is
            // missing still appears, with nulls in those columns. CertificateTypeName is looked up
            // only among System_ParamValue rows of the given ParamTypeID.
            string queryString = "Select distinct a.*,x.StudentNo,y.TermName,z.TrainingName,b.MemberName,b.MemberID as B_MemberID ,c.ParamValueName as CertificateTypeName \n from Register_MemberCertificate a \n left join Register_Member b on a.MemberID = b.ID \n Left Join System_ParamValue c on a.CertificateType = c.ParamValueID and c.ParamTypeID = '10604501'\nleft join Register_TrainingTermStudent x  on a.TermStudentID=x.ID \nleft join Register_TrainingTerm y on x.TermID=y.ID \nleft join Register_TrainingCategory z on y.TrainingCategoryID=z.ID \n Where 1=1 \n";
            if (Conditon != null)
                queryString = queryString + Conditon + " order by a.id desc";
            DataTable retTable=new DataTable();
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
            // Same select without the term, student number and training columns. Here condition
            // and ordering are independent: orderBy is appended after "order by" when it is not
            // empty, so passing "a.id desc" reproduces the one-argument overload's order.
            string queryString = "Select  distinct a.*,b.MemberName,b.MemberID as B_MemberID ,c.ParamValueName as CertificateTypeName \n from Register_MemberCertificate a \n left join Register_Member b on a.MemberID = b.ID \n Left Join System_ParamValue c on a.CertificateType = c.ParamValueID and c.ParamTypeID = '10604501'\n Where 1=1 \n";
            if (Conditon != null)
                queryString += Conditon;
            if (!string.IsNullOrEmpty(orderBy))
                queryString += " order by "+orderBy;

            DataTable retTable = new DataTable();
            DataSource.Query(queryString, null, retTable);
            return retTable;
        }
        /// <summary>
        /// 添加一条数据
        /// </summary>
        /// <returns>返回编码</returns>
        public ReturnCode Insert(string MemberID, string CertificateName, string CertificateID, string CertificateType, string CertifyingAuthority, string EffectBeginDate, string EffectEndDate, string Remark)
        {
            // MemberID is bound as a parameter here too, so the command text never changes and
            // only the values vary.
            string strSql = "insert into "
                          + "Register_MemberCertificate ( MemberID, CertificateName, CertificateID, CertificateType,CertifyingAuthority, EffectBeginDate,EffectEndDate, Remark)"
                          + "values(@MemberID,@CertificateName,@CertificateID,@CertificateType,@CertifyingAuthority,@EffectBeginDate,@EffectEndDate,@Remark)";
            ParameterList pList = new ParameterList();
            pList.addParameter("@CertificateName", CertificateName);
            pList.addParameter("@CertificateID", CertificateID);
            pList.addParameter("@CertificateType", CertificateType);
            pList.addParameter("@CertifyingAuthority", CertifyingAuthority);
            pList.addParameter("@EffectBeginDate", EffectBeginDate);
            pList.addParameter("@EffectEndDate", EffectEndDate);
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
        /// 更新一条记录
        /// </summary>
        /// <returns>返回编码</returns>
        public ReturnCode Update(string ID, string MemberID, string CertificateName, string CertificateID, string CertificateType, string CertifyingAuthority, string EffectBeginDate, string EffectEndDate, string Remark)
        {
            // Overwrites every column of the row with the given ID, so a caller changing one field
            // must still pass the current values of all the others.
            string strSql = "update  Register_MemberCertificate set "
                          + "MemberID=@MemberID,CertificateName=@CertificateName,CertificateID=@CertificateID,CertificateType=@CertificateType,CertifyingAuthority=@CertifyingAuthority,EffectBeginDate=@EffectBeginDate,EffectEndDate=@EffectEndDate,Remark=@Remark"
                          + " where ID=@ID";
            ParameterList pList = new ParameterList();
            pList.addParameter("@CertificateName", CertificateName);
            pList.addParameter("@CertificateID", CertificateID);
            pList.addParameter("@CertificateType", CertificateType);
            pList.addParameter("@CertifyingAuthority", CertifyingAuthority);
            pList.addParameter("@EffectBeginDate", EffectBeginDate);
            pList.addParameter("@EffectEndDate", EffectEndDate);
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
        /// Writes one insert statement per member ID and sends them all as one command sharing the
        /// seven parameters; for IDs 5 and 8 the text holds two inserts whose values begin with 5
        /// and 8.
        /// </summary>
        public ReturnCode InsertMore(long[] MemberIDCollection, string CertificateName, string CertificateID, string CertificateType, string CertifyingAuthority, string EffectBeginDate, string EffectEndDate, string Remark)
        {
            StringBuilder strSql = new StringBuilder(); 
            string strAdd1 = "insert into Register_MemberCertificate ( MemberID, CertificateName, CertificateID, CertificateType,CertifyingAuthority, EffectBeginDate,EffectEndDate, Remark)";
            // A null array throws here, before the try block, so the exception reaches the caller
            // instead of becoming code -99.
            foreach (long MemberID in MemberIDCollection)
            {
                strSql.AppendLine(strAdd1);
                // Member IDs are longs, so they go into the SQL text as digits rather than as
                // parameters.
                strSql.AppendLine("values(" + MemberID + ",@CertificateName,@CertificateID,@CertificateType,@CertifyingAuthority,@EffectBeginDate,@EffectEndDate,@Remark)");
            }
            ParameterList pList = new ParameterList();
            pList.addParameter("@CertificateName", CertificateName);
            pList.addParameter("@CertificateID", CertificateID);
            pList.addParameter("@CertificateType", CertificateType);
            pList.addParameter("@CertifyingAuthority", CertifyingAuthority);
            pList.addParameter("@EffectBeginDate", EffectBeginDate);
            pList.addParameter("@EffectEndDate", EffectEndDate);
            pList.addParameter("@Remark", Remark);
            ReturnCode returnCode = new ReturnCode();

            try
            {
                // An empty array leaves the builder empty, and the method returns the new
                // ReturnCode without touching the database.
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

        public ReturnCode DeleteMore(string IDCollection)
        {
            // Each comma-separated piece passes through CNullToInt64 and is written back as text,
            // so the IN list holds only the numbers that function returns; "3,7" becomes "where ID
            // in (3,7)". Splitting a null string throws here, outside the try.
            string strSql = "delete from Register_MemberCertificate where ID in (" + string.Join(",", Array.ConvertAll(IDCollection.Split(','), s => PublicFuction.CNullToInt64(s).ToString())) + ")";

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


    }
}
