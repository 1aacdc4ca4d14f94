/*
 * Stores and reads the star-rating appraisal data: a member's pre-report, the sections of a main
 * report, its property projects and the reviewers' scores and audit decisions. Reads send
 * parameterised SQL through DataSource.Query into a new DataTable. Section saves and audits bind
 * form values into a ParameterList and call a named stored procedure through DataSource.RunProc;
 * deletes and log inserts use DataSource.Execute. The CreditReportingMain ID links everything:
 * each section save sends it as @MainID, and GetCreditInfoReportingInfoById joins every section
 * table back to it. UpdateProjectNumAndArea parses the same Item/PropertyType/buildArea XML shape
 * that SaveCreditInfoProject builds and saves counts, areas and percentages, so it has to be rerun
 * after projects change.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Text;
using System.Security.Cryptography;
using COSystemLib;
using COSystemLib.Base;
using Newtonsoft.Json.Linq;
using COSystemLib.Model;
using ReportManagerLib.COCommon;
using System.Xml.Linq;
using System.Linq;

namespace RegisterManager.Activity
{
    /// <summary>
    /// Holds no fields, so an instance keeps nothing between calls; IsOrNotCheckPerson and
    /// CStrToDecimal are static and need no instance at all.
    /// </summary>
    public class CreditInfoProject
    {
        #region 星级评优
        /// <summary>
        /// 星级评优-（预申报）-根据ID获取预申报信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetCreditInfoPreById(string id)
        {
            // with(nolock) reads without waiting on locks, so a row that a concurrent save has not
            // yet committed can be seen or missed; the same hint appears on most reads in this
            // class. An id with no pre-report gives an empty table, not null.
            String strSql = " select *  from CreditPreReporting with(nolock) where id=@ID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            DataTable dt = new DataTable();
            // DataSource.Query fills the table passed to it, and the method returns that same
            // instance to the caller.
            DataSource.Query(strSql, paraList, dt);
            return dt;
        }
        /// <summary>
        /// 星级评优-预申报-根据当前人员id获取预评信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetCreditInfoPreByMemberId(string memberId)
        {
            // Filters on CreateMemberID rather than the row id, so the result holds every
            // pre-report that member created, which can be zero or more rows.
            String strSql = " select *  from CreditPreReporting with(nolock) where CreateMemberID=@MemberID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MemberID", SqlDbType.NVarChar, 20, memberId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paraList, dt);
            return dt;
        }
        /// <summary>
        /// Sends the pre-report form fields plus the id and user to Credit_SaveCreditPreReporting
        /// and returns the table the procedure yields. A key missing from the NameValueCollection
        /// reads as null and is bound as null, so absent form fields reach the procedure as empty
        /// parameters rather than throwing here.
        /// </summary>
        public DataTable SaveCreditPreReporting(NameValueCollection data, string id, string userID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@CompanyName", SqlDbType.NVarChar, 200, data["CompanyName"]);
            paraList.addParameter("@FirstAssessmentProvincial", SqlDbType.NVarChar, 200, data["FirstAssessmentProvincial"]);
            paraList.addParameter("@CorporationCode", SqlDbType.NVarChar, 200, data["CorporationCode"]);
            paraList.addParameter("@BusinessLicense", SqlDbType.NVarChar, 100, data["BusinessLicense"]);
            paraList.addParameter("@Contacts", SqlDbType.NVarChar, 200, data["Contacts"]);
            paraList.addParameter("@PhoneNumber", SqlDbType.NVarChar, 50, data["PhoneNumber"]);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);
            DataTable result = new DataTable();
            // The procedure name and the @ names added above form the contract with the database;
            // renaming a parameter here without changing the procedure breaks the call.
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_SaveCreditPreReporting", paraList, result);

            return result;
        }

        /// <summary>
        /// Finds the main report this member created for one resource; an empty table means the
        /// member has not started a report for it. The StringBuilder holds one line and is turned
        /// into a string only when the query runs.
        /// </summary>
        public DataTable GetMainIDByResourceIDAndUserID(string ResourceID, string UserID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select ID from CreditReportingMain with(nolock) where ResourceID =@ResourceID And CreateMemberID=@UserID");
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, ResourceID);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 20, UserID);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, dt);
            return dt;
        }

        /// <summary>
        /// Builds the full view of one report: a single row with the main record's scoring and
        /// audit fields, every section's answers and the three score columns per scored item, for a
        /// form to bind in one read.
        /// </summary>
        public DataTable GetCreditInfoReportingInfoById(string id)
        {
            StringBuilder strSql = new StringBuilder();
            // Every section table is left-joined on MainID, so a report with unsaved sections
            // still returns its main row with those columns null. Status1-Status6 and ID1-ID5 pass
            // through isnull(...,0), so callers test for 0 rather than DBNull to see whether a
            // section exists. Each joined table should hold at most one row per MainID; a second
            // row would repeat the main row. An id not found in CreditReportingMain gives an empty
            // table.
            strSql.AppendLine(@"select  
                                    a.ID
                                   ,a.ResourceID
                                   ,a.CreateMemberID
                                   ,a.CreateDate
                                   ,a.ReportingStatus
                                   ,a.ReportingDate
                                   ,a.ReportingMemberID
                                   ,a.SystemScore
                                   ,a.ProvinceScore
                                   ,a.ProvinceAuditStatus
                                   ,a.ProvinceAuditReamrk
                                   ,a.ProvinceAuditUser
                                   ,a.ProvinceAuditDate
                                   ,a.ZwxScore
                                   ,a.ZwxAuditStatus
                                   ,a.ZwxAuditReamrk
                                   ,a.ZwxAuditUser
                                   ,a.ZwxAuditDate

                                   ,isnull(a.Table1Status,0) as Status1
                                   ,isnull(a.Table2Status,0) as Status2
                                   ,isnull(a.Table3Status,0) as Status3
                                   ,isnull(a.Table4Status,0) as Status4
                                   ,isnull(a.Table5Status,0) as Status5
                                   ,isnull(a.Table6Status,0) as Status6

                                   ,isnull(b1.ID,0) as ID1
                                   ,isnull(c1.ID,0) as ID2
                                   ,isnull(d1.ID,0) as ID3
                                   ,isnull(e1.ID,0) as ID4
                                   ,isnull(f1.ID,0) as ID5

                                   ,b1.CompanyName
                                   ,b1.RegisterType
                                   ,b1.RegistAddress
                                   ,b1.FoundDate
                                   ,b1.CorporationCode
                                   ,b1.ContactAddress
                                   ,b1.CompanyRange
                                   ,b1.MemberLevel
                                   ,b1.ConstructionQuali
                                   ,b1.RegisteredCapital
                                   ,b1.WebSite
                                   ,b1.Corporation
                                   ,b1.PostCode
                                   ,b1.Relation
                                   ,b1.MainBusiness
                                   ,b1.EvaluationGrade
                                   ,b1.EvaluationCompany
                                   ,b1.EvaluationCertificateNo
                                   ,b1.EvaluationDate
                                   ,b1.EvaluationPeriodOfValidity
                                   ,b1.EvaluationApplyForUserName
                                   ,b1.EvaluationApplyForJob
                                   ,b1.EvaluationApplyForPhone
                                   ,b1.EvaluationApplyForFax
                                   ,b1.EvaluationApplyForMobilePhone
                                   ,b1.EvaluationApplyForEMail
                                   ,b1.CompanyOperatingYearFile
                                   ,b2.HasBuiltParty
                                   ,b2.PartyName
                                   ,b2.PartyMemberNum
                                   ,b2.PartyMemberFloatingNum
                                   ,b2.ParentPartyName
                                   ,b2.CommunityGovernanceFile
                                   ,b2.PartyOrganizationFile 
                                   ,b3.EquipSharedSupportingFacilities 
                                   ,b3.EquipSmoothDrainagePipeline 
                                   ,b3.EquipNormalWaterSupply 
                                   ,b3.EquipPowerSupplyIsNormal 
                                   ,b3.EquipElevatorIsNormal 
                                   ,b3.EquipFireProtectionIsNormal 
                                   ,b3.EquipSecurityCheck 
                                   ,b4.SelfBuiltWebsite
                                   ,b4.OfficeAutomation
                                   ,b4.SmartPropertyPlatform
                                   ,b5.CompanyCertificationStatus
                                   ,b5.ContingencyManagement
                                   ,c1.EmployeeNum
                                   ,c1.EmployeeAWage
                                   ,c1.EmployeeCertificateNum
                                   ,c1.JobTypeNum
                                   ,c1.JobTypeAWage
                                   ,c1.JobTypeCertificateNum
                                   ,c1.RunManagerNum
                                   ,c1.RunManagerAWage
                                   ,c1.RunManagerCertificateNum
                                   ,c1.TopManagerNum
                                   ,c1.TopManagerAWage
                                   ,c1.TopManagerCertificateNum
                                   ,c1.ManageDirectorNum
                                   ,c1.ManageDirectorAWage
                                   ,c1.ManageDirectorCertificateNum
                                   ,c1.ManagerNum
                                   ,c1.ManagerAWage
                                   ,c1.ManagerCertificateNum
                                   ,c1.OperatorNum
                                   ,c1.OperatorAWage
                                   ,c1.OperatorCertificateNum
                                   ,c1.MaintainNum
                                   ,c1.MaintainAWage
                                   ,c1.MaintainCertificateNum
                                   ,c1.OrderManageNum
                                   ,c1.OrderManageAWage
                                   ,c1.OrderManageCertificateNum
                                   ,c1.CleanerNum
                                   ,c1.CleanerAWage
                                   ,c1.CleanerCertificateNum
                                   ,c1.GreenerNum
                                   ,c1.GreenerAWage
                                   ,c1.GreenerCertificateNum
                                   ,c1.OtherWorkerNum
                                   ,c1.OtherWorkerAWage
                                   ,c1.OtherWorkerCertificateNum
                                   ,c1.EducationTypeNum
                                   ,c1.EducationTypeAWage
                                   ,c1.EducationTypeCertificateNum
                                   ,c1.MasterNum
                                   ,c1.MasterAWage
                                   ,c1.MasterCertificateNum
                                   ,c1.CollegerNum
                                   ,c1.CollegerAWage
                                   ,c1.CollegerCertificateNum
                                   ,c1.JuniorCollegeNum
                                   ,c1.JuniorCollegeAWage
                                   ,c1.JuniorCollegeCertificateNum
                                   ,c1.SecondaryNum
                                   ,c1.SecondaryAWage
                                   ,c1.SecondaryCertificateNum
                                   ,c1.UnderHighSchoolNum
                                   ,c1.UnderHighSchoolAWage
                                   ,c1.UnderHighSchoolCertificateNum
                                   ,c1.yearObtainEmploymentNum
                                   ,c1.yearObtainEmploymentAWage
                                   ,c1.yearObtainEmploymentCertificateNum
                                   ,c1.recieveUndergraduateNum
                                   ,c1.recieveUndergraduateAWage
                                   ,c1.recieveUndergraduateCertificateNum
                                   ,c1.setSoldierNum
                                   ,c1.setSoldierAWage
                                   ,c1.setSoldierCertificateNum
                                   ,c1.setLaidoffWorkerNum
                                   ,c1.setLaidoffWorkerAWage
                                   ,c1.setLaidoffWorkerCertificateNum
                                   ,c1.recieveFarmerNum
                                   ,c1.recieveFarmerAWage
                                   ,c1.recieveFarmerCertificateNum
                                   ,c1.recieveHandicappedNum
                                   ,c1.recieveHandicappedAWage
                                   ,c1.recieveHandicappedCertificateNum
                                   ,c1.EmployeeCertifiedNum
                                   ,c1.EmployeeCertifiedAWage
                                   ,c1.EmployeeCertifiedCertificateNum
                                   ,c2.OutEmployeeNum
                                   ,c2.OutMaintainNum
                                   ,c2.OutOrderManageNum
                                   ,c2.OutCleanerNum
                                   ,c2.OutGreenerNum
                                   ,c2.OutOtherWorkerNum

                                   ,d1.ManagerProjectNum
                                   ,d1.ManagerProjectArea
                                   ,d1.HouseProjectNum
                                   ,d1.HouseProjectArea
                                   ,d1.MutipleFloorNum
                                   ,d1.MutipleFloorArea
                                   ,d1.HignFloorNum
                                   ,d1.HighFloorArea
                                   ,d1.SingleFloorNum
                                   ,d1.SingleFloorArea
                                   ,d1.OfficeNum
                                   ,d1.OfficeArea
                                   ,d1.IndustryNum
                                   ,d1.IndustryArea
                                   ,d1.OtherTypeProjectNum
                                   ,d1.OtherTypeProjectArea
                                   ,d1.SchoolNum
                                   ,d1.SchoolArea
                                   ,d1.HospitalNum
                                   ,d1.HospitalArea
                                   ,d1.BusinessNum
                                   ,d1.BusinessArea
                                   ,d1.ArenaNum
                                   ,d1.ArenaArea
                                   ,d1.OtherNum
                                   ,d1.OtherArea
                                   ,d1.SecurityNum
                                   ,d1.SecurityArea
                                   ,d1.OldProjNum
                                   ,d1.OldProjArea
                                   ,d1.ConsultantNum
                                   ,d1.ConsultantArea
                                   ,d1.ContractReserveNum
                                   ,d1.ContractReserveArea

                                   ,d1.Statistics_Area
                                   ,d1.Statistics_PropertyServiceFeesRate
                                   ,d1.Statistics_IsInformationDisclosure
                                   ,d1.Statistics_IsrefuseClassification
                                   ,d1.Statistics_IsPartyOrganization
                                   ,d1.Statistics_IsAffordableHousing
                                   ,d1.Statistics_IsOldResidentialArea

                                   ,e1.TotalCapital
                                   ,e1.PureCapital
                                   ,e1.YearCapital
                                   ,e1.ServPropCapital
                                   ,e1.ManyManageCapital
                                   ,e1.CommunServCapital
                                   ,e1.AdviceServCapital
                                   ,e1.OtherServCapital
                                   ,e1.RunCost
                                   ,e1.TotalProfit
                                   ,e1.YearProfit
                                   ,e1.YProfitTaxation
                                   ,e1.YearTaxation
                                   ,f1.SatisfiedScore
                                   ,f1.EvaluatOrganizationOther
                                   ,f1.SatisfiedSample
                                   ,f1.SatisfiedContentOther
                                   ,f1.LifeServices
                                   ,f1.ContradictionsMediateNum
                                   ,f2.ContractExecution
                                   ,f2.Satisfaction
                                   ,f2.CharitableActivities
                                   ,f2.LastYearCreditRating
                                   ,f2.RefuseClassification
                                   ,f2.OldCommunityAddElevator
                                   ,f2.PublicityFile

                                   ,b1.Score1_CompanyOperatingYearFile
                                   ,b1.Score2_CompanyOperatingYearFile
                                   ,b1.Score3_CompanyOperatingYearFile
                                   ,b2.Score1_CommunityGovernanceFile
                                   ,b2.Score2_CommunityGovernanceFile
                                   ,b2.Score3_CommunityGovernanceFile
                                   ,b2.Score1_PartyOrganizationFile
                                   ,b2.Score2_PartyOrganizationFile
                                   ,b2.Score3_PartyOrganizationFile
                                   ,b3.Score1_EquipSharedSupportingFacilities
                                   ,b3.Score2_EquipSharedSupportingFacilities
                                   ,b3.Score3_EquipSharedSupportingFacilities
                                   ,b4.Score1_SmartPropertyPlatform
                                   ,b4.Score2_SmartPropertyPlatform
                                   ,b4.Score3_SmartPropertyPlatform
                                   ,b5.Score1_CompanyCertificationStatus
                                   ,b5.Score2_CompanyCertificationStatus
                                   ,b5.Score3_CompanyCertificationStatus
                                   ,b5.Score1_ContingencyManagement
                                   ,b5.Score2_ContingencyManagement
                                   ,b5.Score3_ContingencyManagement
                                   ,c1.Score1_EmployeeNum
                                   ,c1.Score2_EmployeeNum
                                   ,c1.Score3_EmployeeNum
                                   ,c1.Score1_recieveUndergraduateNum
                                   ,c1.Score2_recieveUndergraduateNum
                                   ,c1.Score3_recieveUndergraduateNum
                                   ,c1.Score1_setSoldierNum
                                   ,c1.Score2_setSoldierNum
                                   ,c1.Score3_setSoldierNum
                                   ,c1.Score1_recieveHandicappedNum
                                   ,c1.Score2_recieveHandicappedNum
                                   ,c1.Score3_recieveHandicappedNum
                                   ,c1.Score1_EmployeeCertifiedNum
                                   ,c1.Score2_EmployeeCertifiedNum
                                   ,c1.Score3_EmployeeCertifiedNum
                                   ,e1.Score1_YearTaxation
                                   ,e1.Score2_YearTaxation
                                   ,e1.Score3_YearTaxation
                                   ,f1.Score1_SatisfiedScore
                                   ,f1.Score2_SatisfiedScore
                                   ,f1.Score3_SatisfiedScore
                                   ,f1.Score1_LifeServices
                                   ,f1.Score2_LifeServices
                                   ,f1.Score3_LifeServices
                                   ,f1.Score1_ContradictionsMediateNum
                                   ,f1.Score2_ContradictionsMediateNum
                                   ,f1.Score3_ContradictionsMediateNum
                                   ,f2.Score1_ContractExecution
                                   ,f2.Score2_ContractExecution
                                   ,f2.Score3_ContractExecution
                                   ,f2.Score1_Satisfaction
                                   ,f2.Score2_Satisfaction
                                   ,f2.Score3_Satisfaction
                                   ,f2.Score1_CharitableActivities
                                   ,f2.Score2_CharitableActivities
                                   ,f2.Score3_CharitableActivities
                                   ,f2.Score1_LastYearCreditRating
                                   ,f2.Score2_LastYearCreditRating
                                   ,f2.Score3_LastYearCreditRating
                                   ,f2.Score1_OldCommunityAddElevator
                                   ,f2.Score2_OldCommunityAddElevator
                                   ,f2.Score3_OldCommunityAddElevator
                                   ,f2.Score1_OldCommunityAddElevator

                                   ,d1.Score1_SecurityNum
                                   ,d1.Score2_SecurityNum
                                   ,d1.Score3_SecurityNum
                                   ,d1.Score1_OldProjNum
                                   ,d1.Score2_OldProjNum
                                   ,d1.Score3_OldProjNum
                                   ,d1.Score1_BasicInfo
                                   ,d1.Score2_BasicInfo
                                   ,d1.Score3_BasicInfo
                                   ,d1.Score1_PropertyServiceScale
                                   ,d1.Score2_PropertyServiceScale
                                   ,d1.Score3_PropertyServiceScale
                                   ,d1.Score1_PropertyServiceFeesRate
                                   ,d1.Score2_PropertyServiceFeesRate
                                   ,d1.Score3_PropertyServiceFeesRate
                                   ,d1.Score1_IsInformationDisclosure
                                   ,d1.Score2_IsInformationDisclosure
                                   ,d1.Score3_IsInformationDisclosure
                                   ,d1.Score1_IsrefuseClassification
                                   ,d1.Score2_IsrefuseClassification
                                   ,d1.Score3_IsrefuseClassification

                             from CreditReportingMain a with(nolock)
                             left join CreditBasicInfo b1 with(nolock) on a.id = b1.MainID
                             left join CreditPartyBuildingInfo b2 with(nolock) on a.id = b2.MainID
                             left join CreditEquipOperation b3 with(nolock) on a.id = b3.MainID
                             left join CreditInfoconstruction b4 with(nolock) on a.id = b4.MainID
                             left join CreditInstitutionalConstruction b5 with(nolock) on a.id = b5.MainID
                             left join CreditPersonnelInfo c1 with(nolock) on a.id = c1.MainID
                             left join CreditOutsourcingPersonnelInfo c2 with(nolock) on a.id = c2.MainID
                             left join CreditPropertyServiceProjects d1 with(nolock) on a.id = d1.MainID

                             left join CreditStatementOfOperations e1 with(nolock) on a.id = e1.MainID
                             left join CreditOwnerSatisfaction f1 with(nolock) on a.id = f1.MainID
                             left join CreditGoodCreditInfo f2 with(nolock) on a.id = f2.MainID
                             left join (
                                select MainID,Status from CreditBadCredit with(nolock) group by MainID,Status
                             ) g1 on a.id = g1.MainID

                             where a.id =@ID");
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);

            DataTable dt = new DataTable();
            // The single @ID value drives the whole query, since every section table is reached
            // only through a.id.
            DataSource.Query(strSql.ToString(), paraList, dt);
            return dt;
        }

        /// <summary>
        /// Returns the work-honour rows of a report, each carrying the main record's
        /// Score1/Score2/Score3_CreditWork values alongside. The inner join returns nothing when
        /// the main record is missing, and a report with no CreditWork rows yields an empty table,
        /// so its work scores cannot be read through this method either.
        /// </summary>
        public DataTable GetCreditInfoWorkByMainId(string mainId)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine("select b.Score1_CreditWork,b.Score2_CreditWork,b.Score3_CreditWork,a.* from CreditWork a with(nolock) inner join CreditReportingMain b with(nolock) on b.ID=a.MainID where a.MainID =@MainID");
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, mainId);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, dt);
            return dt;
        }

        /// <summary>
        /// Same shape as GetCreditInfoWorkByMainId but over CreditAward: the main record's three
        /// CreditAward score columns repeat on every award row, and a report without award rows
        /// returns no scores.
        /// </summary>
        public DataTable GetCreditInfoAwardByMainId(string mainId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select b.Score1_CreditAward,b.Score2_CreditAward,b.Score3_CreditAward,a.* from CreditAward a with(nolock) inner join CreditReportingMain b with(nolock) on b.ID=a.MainID where a.MainID =@MainID");
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, mainId);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, dt);
            return dt;
        }

        /// <summary>
        /// Returns the bad-credit rows of a report with the main record's three CreditBadCredit
        /// score columns copied onto each; no bad-credit rows means an empty table, even when the
        /// main record exists.
        /// </summary>
        public DataTable GetBadCreditByMainId(string mainId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine("select b.Score1_CreditBadCredit,b.Score2_CreditBadCredit,b.Score3_CreditBadCredit,a.* from CreditBadCredit a with(nolock) inner join CreditReportingMain b with(nolock) on b.ID=a.MainID where a.MainID =@MainID");
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, mainId);

            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, dt);
            return dt;
        }

        /// <summary>
        /// All three conditions must match, so the query also checks ownership: a valid ID paired
        /// with another member's id or another resource returns no rows.
        /// </summary>
        public DataTable GetCreditInfoReportingMain(string id, string resourceID,string memberId)
        {
            String strSql = " select * from CreditReportingMain with(nolock) where ID=@ID and ResourceID=@ResourceID and CreateMemberID=@MemberID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paraList.addParameter("@MemberID", SqlDbType.NVarChar, 20, memberId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paraList, dt);
            return dt;
        }

        /// <summary>
        /// Lists the appraisal resources open today together with this member's report on each,
        /// newest PublicDate first.
        /// </summary>
        public DataTable GetCreditInfoReportingMainByMemberId(string memberId)
        {
            // The member filter sits in the ON clause, so resources the member has not reported on
            // still appear, with the b columns null; ResourceId1 gives the resource id in that
            // case. isnull(ReportingStatus,5)<>4 keeps those unreported rows and drops reports
            // with status 4. A resource is open once StartDate is today or earlier and while no
            // more than LimitDay days have passed, with LimitDay 0 meaning no end: started 10 days
            // ago with LimitDay 7 is hidden, with LimitDay 0 it is listed.
            String strSql = @" select  a.Title,a.PublicDate,a.ResourceId  as ResourceId1,b.* from WEB_Resource a with(nolock)
                           left join CreditReportingMain b with(nolock)  on a.ResourceID=b.ResourceId and isnull(b.CreateMemberID,'')=@MemberID where a.KindId='10600122' and isnull(b.ReportingStatus,5)<>4 And DateDiff(d,A.StartDate,getdate())>=0 and (DateDiff(d, A.StartDate,GETDATE())<=A.LimitDay or A.LimitDay = 0) order by PublicDate desc";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MemberID", SqlDbType.NVarChar, 20, memberId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paraList, dt);
            return dt;
        }

        /// <summary>
        /// Lists the reports this member has filed under the fixed resource KindId, with the
        /// resource title for display.
        /// </summary>
        public DataTable GetCreditInfoReportingRecordByMemberId(string memberId)
        {
            // The WHERE on b.KindId drops reports whose resource is missing, so the left join
            // returns only matched rows; ReportingStatus 3 and 5 are excluded.
            // isnull(CreateMemberID,'') turns a null creator into an empty string, so a blank
            // @MemberID would match reports that have no creator.
            String strSql = @"select b.Title,a.ID,a.ReportingDate,a.ReportingStatus,a.CreditRating,a.ZwxAuditReamrk,a.PublishStatus from CreditReportingMain a with(nolock)
                           left join WEB_Resource b with(nolock) on a.ResourceID=b.ResourceId
                           where b.KindId='10600122' and a.ReportingStatus not in (3,5) and isnull(a.CreateMemberID,'')=@MemberID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MemberID", SqlDbType.NVarChar, 20, memberId);
            DataTable dt = new DataTable();
            DataSource.Query(strSql, paraList, dt);
            return dt;
        }

        #region 保存信息
        /// <summary>
        /// Saves the company, party-building, equipment, information-system and institution
        /// sections of a report in one call. MainID, ResourceID, Status and UserID lead the list as
        /// in every section save, followed by the section fields read from the posted form by key.
        /// </summary>
        public DataTable SaveCreditInfoBasicInfo(NameValueCollection data, string id, string resourceID, int status, string userID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paraList.addParameter("@Status", SqlDbType.Int, 10, status);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            //企业基本情况
            paraList.addParameter("@CompanyName", SqlDbType.NVarChar, 200, data["CompanyName"]);//企业名称
            paraList.addParameter("@RegisterType", SqlDbType.NVarChar, 50, data["RegisterType"]);//注册类型
            paraList.addParameter("@RegistAddress", SqlDbType.NVarChar, 500, data["RegistAddress"]);//注册地址
            // Date fields pass through IsNullOrWhiteSpace first: a blank or whitespace-only value
            // becomes null, while any other text is sent unparsed, so "2015-06-01" reaches the
            // DateTime parameter as a string and conversion happens in the data layer.
            paraList.addParameter("@FoundDate", SqlDbType.DateTime, 8, string.IsNullOrWhiteSpace(data["FoundDate"]) == true ? null : data["FoundDate"]);//成立时间
            paraList.addParameter("@CorporationCode", SqlDbType.NVarChar, 100, data["CorporationCode"]);//社会信息代码
            paraList.addParameter("@ContactAddress", SqlDbType.NVarChar, 200, data["ContactAddress"]);//联系地址

            paraList.addParameter("@CompanyRange", SqlDbType.NVarChar, 10, data["CompanyRange"]);//企业性质
            paraList.addParameter("@MemberLevel", SqlDbType.NVarChar, 100, data["MemberLevel"]);//物业管理企业资质等级
            paraList.addParameter("@ConstructionQuali", SqlDbType.NVarChar, 100, data["ConstructionQuali"]);//安防施工资质等级
            // RegisteredCapital follows the same blank-to-null rule; a value such as "500" is sent
            // as text to the Decimal parameter.
            paraList.addParameter("@RegisteredCapital", SqlDbType.Decimal, 18, string.IsNullOrWhiteSpace(data["RegisteredCapital"]) == true ? null : data["RegisteredCapital"]);//注册资金
            paraList.addParameter("@WebSite", SqlDbType.NVarChar, 100, data["WebSite"]);//企业官网
            paraList.addParameter("@Corporation", SqlDbType.NVarChar, 100, data["Corporation"]);//法定代表人
            paraList.addParameter("@PostCode", SqlDbType.NVarChar, 50, data["PostCode"]);//企业邮编
            paraList.addParameter("@Relation", SqlDbType.NVarChar, 50, data["Relation"]);//申报联系人
            paraList.addParameter("@MainBusiness", SqlDbType.NVarChar, 200, data["MainBusiness"]);//主营业务
            paraList.addParameter("@EvaluationGrade", SqlDbType.NVarChar, 50, data["EvaluationGrade"]);//评估等级
            paraList.addParameter("@EvaluationCompany", SqlDbType.NVarChar, 100, data["EvaluationCompany"]);//评估单位
            paraList.addParameter("@EvaluationCertificateNo", SqlDbType.NVarChar, 100, data["EvaluationCertificateNo"]);//评估证书编号
            paraList.addParameter("@EvaluationDate", SqlDbType.DateTime, 8, string.IsNullOrWhiteSpace(data["EvaluationDate"]) == true ? null : data["EvaluationDate"]);//评估日期
            paraList.addParameter("@EvaluationPeriodOfValidity", SqlDbType.DateTime, 8, string.IsNullOrWhiteSpace(data["EvaluationPeriodOfValidity"]) == true ? null : data["EvaluationPeriodOfValidity"]);//有效期限
            paraList.addParameter("@EvaluationApplyForUserName", SqlDbType.NVarChar, 100, data["EvaluationApplyForUserName"]);//评估联系人
            paraList.addParameter("@EvaluationApplyForJob", SqlDbType.NVarChar, 50, data["EvaluationApplyForJob"]);//评估联系人职务
            paraList.addParameter("@EvaluationApplyForPhone", SqlDbType.NVarChar, 50, data["EvaluationApplyForPhone"]);//评估联系人座机
            paraList.addParameter("@EvaluationApplyForFax", SqlDbType.NVarChar, 50, data["EvaluationApplyForFax"]);//评估联系人传真
            paraList.addParameter("@EvaluationApplyForMobilePhone", SqlDbType.NVarChar, 50, data["EvaluationApplyForMobilePhone"]);//评估联系人手机
            paraList.addParameter("@EvaluationApplyForEMail", SqlDbType.NVarChar, 50, data["EvaluationApplyForEMail"]);//评估联系人邮箱
            paraList.addParameter("@CompanyOperatingYearFile", SqlDbType.NVarChar, 50, data["CompanyOperatingYearFile"]);//企业成建设时间

            //党建情况
            paraList.addParameter("@HasBuiltParty", SqlDbType.NVarChar, 10, data["HasBuiltParty"]);//是否建立党组织
            paraList.addParameter("@PartyName", SqlDbType.NVarChar, 100, data["PartyName"]);//党组织名称
            paraList.addParameter("@PartyMemberNum", SqlDbType.NVarChar, 10, data["PartyMemberNum"]);//党员人数
            paraList.addParameter("@PartyMemberFloatingNum", SqlDbType.NVarChar, 10, data["PartyMemberFloatingNum"]);//流动党员人数
            paraList.addParameter("@ParentPartyName", SqlDbType.NVarChar, 100, data["ParentPartyName"]);//上级党组织
            paraList.addParameter("@CommunityGovernanceFile", SqlDbType.NVarChar, 50, data["CommunityGovernanceFile"]);//物业党建参按与社区共治共建文件
            paraList.addParameter("@PartyOrganizationFile", SqlDbType.NVarChar, 50, data["PartyOrganizationFile"]);//企业成立党组织的证明文件

            //设备设施与运行状态
            paraList.addParameter("@EquipSharedSupportingFacilities", SqlDbType.NVarChar, 10, data["EquipSharedSupportingFacilities"]);//共用设施设备是否台账清楚完备
            paraList.addParameter("@EquipSmoothDrainagePipeline", SqlDbType.NVarChar, 10, data["EquipSmoothDrainagePipeline"]);//雨污管网道疏通排放是否管理到位
            paraList.addParameter("@EquipNormalWaterSupply", SqlDbType.NVarChar, 10, data["EquipNormalWaterSupply"]);//是否无二次供水
            paraList.addParameter("@EquipPowerSupplyIsNormal", SqlDbType.NVarChar, 10, data["EquipPowerSupplyIsNormal"]);//供电系统是否运行正常
            paraList.addParameter("@EquipElevatorIsNormal", SqlDbType.NVarChar, 10, data["EquipElevatorIsNormal"]);//电梯设备是否运行安全
            paraList.addParameter("@EquipFireProtectionIsNormal", SqlDbType.NVarChar, 10, data["EquipFireProtectionIsNormal"]);//消防设备设施是否运行正常
            paraList.addParameter("@EquipSecurityCheck", SqlDbType.NVarChar, 10, data["EquipSecurityCheck"]);//问题排查机制是否常态可倒查

            //信息化建设
            paraList.addParameter("@SelfBuiltWebsite", SqlDbType.NVarChar, 100, data["SelfBuiltWebsite"]);//是否专项自建企业官网
            paraList.addParameter("@OfficeAutomation", SqlDbType.NVarChar, 100, data["OfficeAutomation"]);//是否建立办公自动化系统
            paraList.addParameter("@SmartPropertyPlatform", SqlDbType.NVarChar, 100, data["SmartPropertyPlatform"]);//智慧物业管理平台建设完成情况

            //机构情况
            paraList.addParameter("@CompanyCertificationStatus", SqlDbType.NVarChar, 100, data["CompanyCertificationStatus"]);//企业是否建立ISO9000/ISO14000等质量（环境）管理体系认证
            paraList.addParameter("@ContingencyManagement", SqlDbType.NVarChar, 100, data["ContingencyManagement"]);//是否可建立突发事件应急预案和响应程序

            DataTable result = new DataTable();
            // The table the procedure returns is handed back as the method's result; callers read
            // any outcome from it.
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_SaveCreditInfoBasicInfo", paraList, result);

            return result;
        }

        /// <summary>
        /// Saves the staff section of a report. Each head count and certificate count passes
        /// through PublicFuction.CNullToInt and each average wage through PublicFuction.CNullToDec
        /// before binding, so the procedure receives converted values rather than raw form text.
        /// </summary>
        public DataTable SaveCreditInfoPersonnelInfo(NameValueCollection data, string id, string resourceID, int status, string userID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paraList.addParameter("@Status", SqlDbType.Int, 10, status);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            paraList.addParameter("@EmployeeNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["EmployeeNum"])));
            paraList.addParameter("@EmployeeAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["EmployeeAWage"])));
            paraList.addParameter("@EmployeeCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["EmployeeCertificateNum"])));
            paraList.addParameter("@JobTypeNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["JobTypeNum"])));
            paraList.addParameter("@JobTypeAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["JobTypeAWage"])));
            paraList.addParameter("@JobTypeCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["JobTypeCertificateNum"])));
            paraList.addParameter("@RunManagerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["RunManagerNum"])));
            paraList.addParameter("@RunManagerAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["RunManagerAWage"])));
            paraList.addParameter("@RunManagerCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["RunManagerCertificateNum"])));
            paraList.addParameter("@TopManagerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["TopManagerNum"])));
            paraList.addParameter("@TopManagerAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["TopManagerAWage"])));
            paraList.addParameter("@TopManagerCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["TopManagerCertificateNum"])));
            paraList.addParameter("@ManageDirectorNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["ManageDirectorNum"])));
            paraList.addParameter("@ManageDirectorAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["ManageDirectorAWage"])));
            paraList.addParameter("@ManageDirectorCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["ManageDirectorCertificateNum"])));
            paraList.addParameter("@ManagerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["ManagerNum"])));
            paraList.addParameter("@ManagerAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["ManagerAWage"])));
            paraList.addParameter("@ManagerCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["ManagerCertificateNum"])));
            paraList.addParameter("@OperatorNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["OperatorNum"])));
            paraList.addParameter("@OperatorAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["OperatorAWage"])));
            paraList.addParameter("@OperatorCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["OperatorCertificateNum"])));
            paraList.addParameter("@MaintainNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["MaintainNum"])));
            paraList.addParameter("@MaintainAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["MaintainAWage"])));
            paraList.addParameter("@MaintainCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["MaintainCertificateNum"])));
            paraList.addParameter("@OrderManageNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["OrderManageNum"])));
            paraList.addParameter("@OrderManageAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["OrderManageAWage"])));
            paraList.addParameter("@OrderManageCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["OrderManageCertificateNum"])));
            paraList.addParameter("@CleanerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["CleanerNum"])));
            paraList.addParameter("@CleanerAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["CleanerAWage"])));
            paraList.addParameter("@CleanerCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["CleanerCertificateNum"])));
            paraList.addParameter("@GreenerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["GreenerNum"])));
            paraList.addParameter("@GreenerAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["GreenerAWage"])));
            paraList.addParameter("@GreenerCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["GreenerCertificateNum"])));
            paraList.addParameter("@OtherWorkerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["OtherWorkerNum"])));
            paraList.addParameter("@OtherWorkerAWage", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["OtherWorkerAWage"])));
            paraList.addParameter("@OtherWorkerCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["OtherWorkerCertificateNum"])));
            // From EducationTypeNum onward only the head count of each row is sent; no wage or
            // certificate values go out for the education and special-group rows in this call.
            paraList.addParameter("@EducationTypeNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["EducationTypeNum"])));
            paraList.addParameter("@MasterNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["MasterNum"])));
            paraList.addParameter("@CollegerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["CollegerNum"])));
            paraList.addParameter("@JuniorCollegeNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["JuniorCollegeNum"])));
            paraList.addParameter("@SecondaryNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["SecondaryNum"])));
            paraList.addParameter("@UnderHighSchoolNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["UnderHighSchoolNum"])));
            paraList.addParameter("@yearObtainEmploymentNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["yearObtainEmploymentNum"])));
            paraList.addParameter("@recieveUndergraduateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["recieveUndergraduateNum"])));
            paraList.addParameter("@setSoldierNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["setSoldierNum"])));
            paraList.addParameter("@setLaidoffWorkerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["setLaidoffWorkerNum"])));
            paraList.addParameter("@recieveFarmerNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["recieveFarmerNum"])));
            paraList.addParameter("@recieveHandicappedNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["recieveHandicappedNum"])));
            paraList.addParameter("@EmployeeCertifiedCertificateNum", SqlDbType.Int, 8, PublicFuction.CNullToInt((data["EmployeeCertifiedCertificateNum"])));

            // The outsourced-staff counts go through the same conversion and are saved in this
            // same procedure call rather than in a separate one.
            paraList.addParameter("@OutEmployeeNum", SqlDbType.Int, 10, PublicFuction.CNullToInt((data["OutEmployeeNum"])));
            paraList.addParameter("@OutMaintainNum", SqlDbType.Int, 10, PublicFuction.CNullToInt((data["OutMaintainNum"])));//外包维修人员
            paraList.addParameter("@OutOrderManageNum", SqlDbType.Int, 10, PublicFuction.CNullToInt((data["OutOrderManageNum"])));//外包秩序维护人员
            paraList.addParameter("@OutCleanerNum", SqlDbType.Int, 10, PublicFuction.CNullToInt((data["OutCleanerNum"])));//外包保洁人员
            paraList.addParameter("@OutGreenerNum", SqlDbType.Int, 10, PublicFuction.CNullToInt((data["OutGreenerNum"])));//外包绿化人员
            paraList.addParameter("@OutOtherWorkerNum", SqlDbType.Int, 10, PublicFuction.CNullToInt((data["OutOtherWorkerNum"])));//外包其他人员

            DataTable result = new DataTable();
            // Credit_SaveCreditInfoPersonnelInfo receives every staff value in one call, so a
            // partial form still sends all keys, with missing ones converted from null.
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_SaveCreditInfoPersonnelInfo", paraList, result);

            return result;
        }

        /// <summary>
        /// Saves the financial section of a report; all thirteen money figures are converted with
        /// PublicFuction.CNullToDec before binding, and no range or consistency check between them
        /// is made here.
        /// </summary>
        public DataTable SaveCreditInfoStatementOfOperations(NameValueCollection data, string id, string resourceID, int status, string userID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paraList.addParameter("@Status", SqlDbType.Int, 10, status);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            paraList.addParameter("@TotalCapital", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["TotalCapital"])));
            paraList.addParameter("@PureCapital", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["PureCapital"])));
            paraList.addParameter("@YearCapital", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["YearCapital"])));
            paraList.addParameter("@ServPropCapital", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["ServPropCapital"])));
            paraList.addParameter("@ManyManageCapital", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["ManyManageCapital"])));
            paraList.addParameter("@CommunServCapital", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["CommunServCapital"])));
            paraList.addParameter("@AdviceServCapital", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["AdviceServCapital"])));
            paraList.addParameter("@OtherServCapital", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["OtherServCapital"])));
            paraList.addParameter("@RunCost", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["RunCost"])));
            paraList.addParameter("@TotalProfit", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["TotalProfit"])));
            paraList.addParameter("@YearProfit", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["YearProfit"])));
            paraList.addParameter("@YProfitTaxation", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["YProfitTaxation"])));
            paraList.addParameter("@YearTaxation", SqlDbType.Decimal, 18, PublicFuction.CNullToDec((data["YearTaxation"])));

            DataTable result = new DataTable();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_SaveCreditInfoStatementOfOperations", paraList, result);

            return result;
        }

        /// <summary>
        /// Saves the owner-satisfaction and good-credit answers of a report together with the
        /// work-honour and award lists in one procedure call.
        /// </summary>
        public DataTable SaveCreditInfoOwnerSatisfaction(NameValueCollection data, string id, string resourceID, int status, string userID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paraList.addParameter("@Status", SqlDbType.Int, 10, status);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            // These answers stay as NVarChar(100) text, including SatisfiedScore and
            // ContradictionsMediateNum, which are not converted to numbers in this method.
            paraList.addParameter("@SatisfiedScore", SqlDbType.NVarChar, 100, data["SatisfiedScore"]);
            paraList.addParameter("@EvaluatOrganizationOther", SqlDbType.NVarChar, 100, data["EvaluatOrganizationOther"]);
            paraList.addParameter("@SatisfiedSample", SqlDbType.NVarChar, 100, data["SatisfiedSample"]);
            paraList.addParameter("@SatisfiedContentOther", SqlDbType.NVarChar, 100, data["SatisfiedContentOther"]);
            paraList.addParameter("@LifeServices", SqlDbType.NVarChar, 100, data["LifeServices"]);
            paraList.addParameter("@ContradictionsMediateNum", SqlDbType.NVarChar, 100, data["ContradictionsMediateNum"]);
            paraList.addParameter("@ContractExecution", SqlDbType.NVarChar, 100, data["ContractExecution"]);
            paraList.addParameter("@Satisfaction", SqlDbType.NVarChar, 100, data["Satisfaction"]);
            paraList.addParameter("@CharitableActivities", SqlDbType.NVarChar, 100, data["CharitableActivities"]);
            paraList.addParameter("@LastYearCreditRating", SqlDbType.NVarChar, 100, data["LastYearCreditRating"]);
            paraList.addParameter("@RefuseClassification", SqlDbType.NVarChar, 100, data["RefuseClassification"]);
            paraList.addParameter("@OldCommunityAddElevator", SqlDbType.NVarChar, 100, data["OldCommunityAddElevator"]);
            paraList.addParameter("@PublicityFile", SqlDbType.NVarChar, 100, data["PublicityFile"]);

            // WorkListStr and AwardListStr each carry a whole list packed into one string of up to
            // 8000 characters; this method does not parse them, so their format is whatever the
            // caller and Credit_SaveCreditInfoOwnerSatisfaction agree on.
            paraList.addParameter("@WorkListStr", SqlDbType.NVarChar, 8000, data["WorkListStr"]);//工作荣誉
            paraList.addParameter("@AwardListStr", SqlDbType.NVarChar, 8000, data["AwardListStr"]);//奖励

            DataTable result = new DataTable();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_SaveCreditInfoOwnerSatisfaction", paraList, result);

            return result;
        }
        /// <summary>
        /// Saves the bad-credit list of a report; the whole list travels as the single
        /// BadCreditListStr string, passed through unparsed.
        /// </summary>
        public DataTable SaveCreditInfoBadCredit(NameValueCollection data, string id, string resourceID, int status, string userID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paraList.addParameter("@Status", SqlDbType.Int, 10, status);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            paraList.addParameter("@BadCreditListStr", SqlDbType.NVarChar, 8000, data["BadCreditListStr"]);//企业不良信用

            DataTable result = new DataTable();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_SaveCreditInfoBadCredit", paraList, result);

            return result;
        }

        /// <summary>
        /// Saves one property project of a report, turning the packed SonProperty form value into
        /// XML with one Item element per sub-property before calling Credit_SaveCreditInfoProject.
        /// </summary>
        public DataTable SaveCreditInfoProject(NameValueCollection data, string id, string resourceID, int status, string userID)
        {
            ParameterList paraList = new ParameterList();
            // The XML is built only when SonProperty holds non-blank text; otherwise no
            // @SonProperty parameter is added at all.
            if (!string.IsNullOrWhiteSpace(data["SonProperty"]))
            {
                StringBuilder sb = new StringBuilder("<Root>");
                // Items are split on '∝' and their fields on '§': "1§1200.5§2.3∝4§800§5" becomes
                // <Root><Item PropertyType="1" buildArea="1200.5" CostStandard="2.3" /><Item
                // PropertyType="4" buildArea="800" CostStandard="5" /></Root>.
                string[] sonPropertyArr = data["SonProperty"].ToString().Split('∝');
                foreach (var p in sonPropertyArr)
                {
                    // Each item needs at least three '§' parts; with fewer, propertyArr[1] or
                    // propertyArr[2] throws IndexOutOfRangeException, and parts after the third
                    // are ignored.
                    string[] propertyArr = p.Split('§');
                    // SecurityElement.Escape rewrites quotes, ampersands and angle brackets, so
                    // user text cannot break the attribute syntax. PropertyType and buildArea are
                    // the attribute names UpdateProjectNumAndArea looks up, so renaming them here
                    // would leave that method unable to find them.
                    sb.AppendFormat("<Item PropertyType=\"{0}\" buildArea=\"{1}\" CostStandard=\"{2}\" />", System.Security.SecurityElement.Escape(propertyArr[0]), System.Security.SecurityElement.Escape(propertyArr[1]), System.Security.SecurityElement.Escape(propertyArr[2]));
                }
                sb.Append("</Root>");
                // This overload takes only a name and a value, with no SqlDbType or size, unlike
                // every other parameter in the method.
                paraList.addParameter("@SonProperty", sb.ToString());
            }


            // ProjectID comes from the posted form, while the id argument goes to @MainID, so the
            // project and its report are identified separately.
            paraList.addParameter("@ProjectID", SqlDbType.NVarChar, 20, data["ProjectID"]);

            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paraList.addParameter("@Status", SqlDbType.Int, 10, status);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            paraList.addParameter("@Province", SqlDbType.NVarChar, 100, data["Province"]);
            paraList.addParameter("@City", SqlDbType.NVarChar, 100, data["City"]);
            paraList.addParameter("@ProjectName", SqlDbType.NVarChar, 100, data["ProjectName"]);
            paraList.addParameter("@ContractDeadline", SqlDbType.NVarChar, 100, data["ContractDeadline"]);
            paraList.addParameter("@PropertyServiceFeesRate", SqlDbType.NVarChar, 100, data["PropertyServiceFeesRate"]);
            paraList.addParameter("@ChargeMethod", SqlDbType.NVarChar, 100, data["ChargeMethod"]);
            paraList.addParameter("@OwnerCommitteeMember", SqlDbType.NVarChar, 100, data["OwnerCommitteeMember"]);
            paraList.addParameter("@IsInformationDisclosure", SqlDbType.NVarChar, 100, data["IsInformationDisclosure"]);
            paraList.addParameter("@IsrefuseClassification", SqlDbType.NVarChar, 100, data["IsrefuseClassification"]);
            paraList.addParameter("@IsPartyOrganization", SqlDbType.NVarChar, 100, data["IsPartyOrganization"]);
            paraList.addParameter("@IsAffordableHousing", SqlDbType.NVarChar, 100, data["IsAffordableHousing"]);
            paraList.addParameter("@IsOldResidentialArea", SqlDbType.NVarChar, 100, data["IsOldResidentialArea"]);
            paraList.addParameter("@Honor", SqlDbType.NVarChar, 100, data["Honor"]);
            paraList.addParameter("@HonorFile", SqlDbType.NVarChar, 100, data["HonorFile"]);

            DataTable result = new DataTable();
            // The project save does not recompute the report's property totals;
            // UpdateProjectNumAndArea does that from the stored projects.
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_SaveCreditInfoProject", paraList, result);

            return result;
        }
        /// <summary>
        /// Lists the projects of one report with readable province and city names and the report's
        /// ReportingStatus on each row.
        /// </summary>
        public DataTable GetProjectsByMainID(string MainID)
        {
            // The inner join drops projects whose report is missing; the two left joins to
            // System_Area turn the Province and City codes into names and leave them null when a
            // code is unknown. ReportingStatus falls back to 5 when the main record's status is
            // null.
            string strSql = @"select cp.*,ar1.AreaName ProvinceName,ar2.AreaName CityName,isnull(main.ReportingStatus,5) as ReportingStatus
                           from CreditProject cp
                           inner join CreditReportingMain main on cp.MainID = main.id
                           left join System_Area ar1 on cp.Province = ar1.AreaCode
                           left join System_Area ar2 on cp.City = ar2.AreaCode
                           where cp.MainID=@MainID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, MainID);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, dt);
            return dt;
        }
        public DataTable GetProjectByID(string id)
        {
            // Filters by id alone; an unknown id returns an empty table, and the row's MainID
            // shows which report the project belongs to.
            string strSql = "select * from CreditProject where id=@ID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            DataTable dt = new DataTable();
            DataSource.Query(strSql.ToString(), paraList, dt);
            return dt;
        }
        public ReturnCode DeleteProject(string id)
        {
            // Removes only the project row; the totals in CreditPropertyServiceProjects are left
            // as they were until UpdateProjectNumAndArea runs again for that report.
            string strSql = "delete CreditProject where id=@ID";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            ReturnCode retCode = DataSource.Execute(strSql, paraList);
            return retCode;
        }
        #endregion
        #region 日志记录
        /// <summary>
        /// Writes one row to Register_DevelopLogs with the current server time from Getdate().
        /// </summary>
        public void AddDevelopOperateLogs(string userId, string developId, ProjectLogType type, string events)
        {
            string sql = string.Empty;
            // For the two review types the user id goes into CheckerId; every other type puts it
            // into MemberId, and the other column is not set by the insert.
            if (type == ProjectLogType.预审核 || type == ProjectLogType.主审核)
                sql = "insert into Register_DevelopLogs(CheckerId,DevelopId,Event,CreateDate) values(@UserId,@DevelopId,@Event,Getdate())";
            else
                sql = "insert into Register_DevelopLogs(MemberId,DevelopId,Event,CreateDate) values(@UserId,@DevelopId,@Event,Getdate())";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@UserId", SqlDbType.NVarChar, 20, userId);
            paraList.addParameter("@DevelopId", SqlDbType.NVarChar, 50, developId);
            // Event stores the enum name, a hyphen and the text: type 主审核 with events "ok" gives
            // "主审核-ok", capped at 4000 characters by the parameter.
            paraList.addParameter("@Event", SqlDbType.NVarChar, 4000, type + "-" + events);
            DataSource.Execute(sql, paraList);
        }
        /// <summary>
        /// 计算物业统计数据
        /// </summary>
        /// <returns></returns>
        public ReturnCode UpdateProjectNumAndArea(string MainID, string resourceID, int status, string userID)
        {
            // Recomputes every project total of a report from the CreditProject rows and saves
            // them in one procedure call. Because it reads the current rows each time, it has to
            // run after SaveCreditInfoProject or DeleteProject for the stored totals to reflect
            // the change; running it twice gives the same totals.
            ReturnCode retc = new ReturnCode();
            #region 变量声明
            //-----------------------------物业数量面积总数及类型统计------------------------------------------------------
            int numCount = 0;                     //物业项目总数
            // numCount counts project rows, while several of the *Num counters below count
            // projects in the residential branches but items in the non-residential loop.
            float cCountArea = 0;                 //物业项目管理总面积
            //-----------------------------星级物业服务项目(含保安)类型统计----------------------------------------------
            int managerProjectNum = 0;       //管理物业项目总数
            int mutipleFloorProjNum = 0;     //多层类住宅
            int HighFloorProjNum = 0;        //高层类住宅
            int singleFloorProjNum = 0;      //别墅类住宅
            int numCountType = 0;            //住宅物业项目总数
            int officeNum = 0;               //写字楼物业项目总数
            int industryNum = 0;             //工业区物业项目总数
            int otherTypeProjectNum = 0;     //其他类型物业项目总数
            int schoolNum = 0;               //学校物业项目总数
            int hospitalNum = 0;             //医院物业项目总数
            int businessNum = 0;             //商服物业项目总数
            int arenaNum = 0;                //体育娱乐场馆物业项目总数
            int otherNum = 0;                //其他物业项目总数
            int affordableHousingNum = 0;    //保障类住宅
            int oldResidentialAreaNum = 0;   //老旧小区
            float managerProjectArea = 0;    //管理物业项目总面积
            float houseProjectArea = 0;      //住宅物业项目管理总面积
            float mutipleFloorArea = 0;      //多层类住宅物业项目管理总面积
            float HighFloorArea = 0;         //高层类住宅物业项目管理总面积
            float singleFloorArea = 0;       //别墅类住宅物业项目管理总面积
            float officeArea = 0;            //写字楼物业项目管理总面积
            float industryArea = 0;          //工业区物业项目管理总面积
            float otherTypeProjectArea = 0;  //其他类型物业项目管理总面积
            float schoolArea = 0;            //学校物业项目管理总面积
            float hospitalArea = 0;          //医院物业项目管理总面积
            float businessArea = 0;          //商服物业项目管理总面积
            float arenaArea = 0;             //体育娱乐场馆物业项目管理总面积
            float otherArea = 0;             //其他类型物业管理总面积
            float IsAffordableHousingArea = 0; //保障类住宅管理面积
            float IsOldResidentialAreaArea = 0;//老旧小区管理面积
            //-----------------------------基本物业服务项目情况表-------------------------------------------------------
            float Avg = 0;                   //物业服务费收费标准平均
            float informationCount = 0;        //信息公开是否正常
            float refuseClassificationCount = 0;//垃圾分类处理
            float partyOrganizationCount = 0;  //是否成立党组织
            float IsAffordableHousingCount = 0;//物业项目是否保障性住宅
            float IsOldResidentialAreaCount = 0;//是否老旧小区改造项目
            #endregion

            #region 星级物业服务项目(含保安)管理情况-数量面积总数及类型统计
            // Reads every project of the report; only SonProperty, PropertyServiceFeesRate and the
            // flag columns are used afterwards.
            string sqlM = @"select IsAffordableHousing,IsOldResidentialArea,SonProperty,
                PropertyServiceFeesRate,IsInformationDisclosure,IsrefuseClassification,IsPartyOrganization,IsAffordableHousing,IsOldResidentialArea 
                from CreditProject with(nolock) where MainID=@MainID";
            ParameterList queryParaList = new ParameterList();
            queryParaList.addParameter("@MainID", SqlDbType.NVarChar, 20, MainID);
            DataTable dtM = new DataTable();
            DataSource.Query(sqlM, queryParaList, dtM);
            // With no projects the whole block is skipped and every count, area, average and
            // percentage stays 0, so the save below replaces earlier totals with zeros.
            if (dtM.Rows.Count > 0)
            {
                numCount = dtM.Rows.Count;

                for (int i = 0; i < numCount; i++)
                {
                    // SonProperty must hold well-formed XML with one root, as
                    // SaveCreditInfoProject builds it; text that is not, including an empty
                    // string, makes XElement.Parse throw and ends the method before anything is
                    // saved.
                    XElement SonPropertyRoot = XElement.Parse(PublicFuction.CNullToStr(dtM.Rows[i]["SonProperty"]));
                    // Every Item must carry a PropertyType that int.Parse accepts and a buildArea
                    // attribute; a missing attribute or a non-integer type makes the Any, Where,
                    // Sum or switch below throw, again before the save.
                    var SonPropertyItems = SonPropertyRoot.Elements();

                    //住宅类物业计算数量和面积
                    if (SonPropertyItems.Any(a => int.Parse(a.Attribute("PropertyType").Value) == 1))
                    {
                        // A project is classified once, by its lowest residential type: any type 1
                        // item puts it here even if it also has type 2 or 3 items. A project with
                        // residential and non-residential items goes only into a residential
                        // branch, so its non-residential items count toward cCountArea but toward
                        // no type total.
                        mutipleFloorProjNum += 1;
                        // Sums the area of all type 1, 2 and 3 items: a project with items 1
                        // (1000) and 3 (400) adds 1 to mutipleFloorProjNum and 1400 to
                        // mutipleFloorArea, and nothing to the villa totals.
                        mutipleFloorArea += (SonPropertyItems.Where(a => int.Parse(a.Attribute("PropertyType").Value) == 1
                                                                      || int.Parse(a.Attribute("PropertyType").Value) == 2
                                                                      || int.Parse(a.Attribute("PropertyType").Value) == 3).Sum(a => (float)PublicFuction.CNullToDec(a.Attribute("buildArea").Value)));
                    }
                    else if (SonPropertyItems.Any(a => int.Parse(a.Attribute("PropertyType").Value) == 2))
                    {
                        // Reached only when no item is type 1; type 2 and 3 items are summed
                        // together, so items 2 (500) and 3 (200) add 1 to HighFloorProjNum and 700
                        // to HighFloorArea.
                        HighFloorProjNum += 1;
                        HighFloorArea += (SonPropertyItems.Where(a => int.Parse(a.Attribute("PropertyType").Value) == 2
                                                                      || int.Parse(a.Attribute("PropertyType").Value) == 3).Sum(a => (float)PublicFuction.CNullToDec(a.Attribute("buildArea").Value)));
                    }
                    else if (SonPropertyItems.Any(a => int.Parse(a.Attribute("PropertyType").Value) == 3))
                    {
                        // Reached only when type 3 is the sole residential type present; only
                        // those items' areas are added to singleFloorArea.
                        singleFloorProjNum += 1;
                        singleFloorArea += (SonPropertyItems.Where(a => int.Parse(a.Attribute("PropertyType").Value) == 3
                                                                      ).Sum(a => (float)PublicFuction.CNullToDec(a.Attribute("buildArea").Value)));
                    }
                    else
                    {
                        //非住宅类物业按类型计算数量和面积
                        foreach (XElement xe in SonPropertyItems)
                        {
                            // Only projects with no type 1-3 item reach this loop, and it counts
                            // items, not projects: items 4 (300) and 6 (100) add 1 each to
                            // officeNum and schoolNum, with 300 and 100 to their areas. Types
                            // outside 4-10 match no case and are counted nowhere.
                            switch (int.Parse(xe.Attribute("PropertyType").Value))
                            {
                                // buildArea passes through PublicFuction.CNullToDec and a float
                                // cast, so areas accumulate in single precision in every branch.
                                case 4: officeNum += 1; officeArea += (float)PublicFuction.CNullToDec(xe.Attribute("buildArea").Value); break;
                                case 5: industryNum += 1; industryArea += (float)PublicFuction.CNullToDec(xe.Attribute("buildArea").Value); break;
                                case 6: schoolNum += 1; schoolArea += (float)PublicFuction.CNullToDec(xe.Attribute("buildArea").Value); break;
                                case 7: hospitalNum += 1; hospitalArea += (float)PublicFuction.CNullToDec(xe.Attribute("buildArea").Value); break;
                                case 8: businessNum += 1; businessArea += (float)PublicFuction.CNullToDec(xe.Attribute("buildArea").Value); break;
                                case 9: arenaNum += 1; arenaArea += (float)PublicFuction.CNullToDec(xe.Attribute("buildArea").Value); break;
                                case 10: otherNum += 1; otherArea += (float)PublicFuction.CNullToDec(xe.Attribute("buildArea").Value); break;
                            }
                        }
                    }

                    //计算管理总面积
                    cCountArea += (SonPropertyItems.Sum(a => (float)PublicFuction.CNullToDec(a.Attribute("buildArea").Value)));

                    //如果保障类住宅不为否继续计算面积和项目数量(只计算项目数量和总面积)
                    if (PublicFuction.CNullToInt(dtM.Rows[i]["IsAffordableHousing"]).Equals(2))
                    {
                        // A project whose IsAffordableHousing equals 2 adds 1 and the area of all
                        // its items, whatever their types; these totals are sent later as
                        // @SecurityNum and @SecurityArea.
                        affordableHousingNum += 1;
                        IsAffordableHousingArea += (SonPropertyItems.Sum(a => (float)PublicFuction.CNullToDec(a.Attribute("buildArea").Value)));
                    }

                    //如果老旧小区不为否继续计算面积和项目数量
                    if (PublicFuction.CNullToInt(dtM.Rows[i]["IsOldResidentialArea"]).Equals(2))
                    {
                        // The same rule for IsOldResidentialArea equal to 2; the totals are sent
                        // as @OldProjNum and @OldProjArea.
                        oldResidentialAreaNum += 1;
                        IsOldResidentialAreaArea += (SonPropertyItems.Sum(a => (float)PublicFuction.CNullToDec(a.Attribute("buildArea").Value)));
                    }

                    //物业服务费收费标准
                    Avg += (float)PublicFuction.CNullToDec(dtM.Rows[i]["PropertyServiceFeesRate"]);
                    // A flag counts only when its text is exactly "2"; DBNull.ToString() gives an
                    // empty string, so a null flag counts 0. The fee rate is stored as text and
                    // summed through CNullToDec for the mean below.
                    informationCount += dtM.Rows[i]["IsInformationDisclosure"].ToString() == "2" ? 1 : 0;
                    refuseClassificationCount += dtM.Rows[i]["IsrefuseClassification"].ToString() == "2" ? 1 : 0;
                    partyOrganizationCount += dtM.Rows[i]["IsPartyOrganization"].ToString() == "2" ? 1 : 0;
                    IsAffordableHousingCount += dtM.Rows[i]["IsAffordableHousing"].ToString() == "2" ? 1 : 0;
                    IsOldResidentialAreaCount += dtM.Rows[i]["IsOldResidentialArea"].ToString() == "2" ? 1 : 0;
                }

                //其他类型、住宅类及全部物业项目数量总数
                otherTypeProjectNum = schoolNum + hospitalNum + businessNum + arenaNum + otherNum;
                // numCountType counts residential projects only; otherTypeProjectNum groups
                // school, hospital, business, arena and other, leaving office and industry as
                // separate totals.
                numCountType = mutipleFloorProjNum + HighFloorProjNum + singleFloorProjNum;
                // managerProjectNum adds all ten buckets and can differ from numCount: the project
                // with items 4 and 6 counts twice, and a project whose items all fall outside
                // types 1-10 counts zero.
                managerProjectNum = mutipleFloorProjNum + HighFloorProjNum + singleFloorProjNum + officeNum + industryNum + schoolNum + hospitalNum + businessNum + arenaNum + otherNum;

                //其他类型、住宅类及全部物业项目管理面积总和
                otherTypeProjectArea = schoolArea + hospitalArea + businessArea + arenaArea + otherArea;
                // managerProjectArea sums only the type buckets, so it can be below cCountArea,
                // which adds every item of every project, including non-residential items inside
                // residential projects.
                houseProjectArea = mutipleFloorArea + HighFloorArea + singleFloorArea;
                managerProjectArea = mutipleFloorArea + HighFloorArea + singleFloorArea + officeArea + industryArea + schoolArea + hospitalArea + businessArea + arenaArea + otherArea;

                //物业服务费收费标准
                Avg = numCount == 0 ? 0 : Avg / numCount;
                informationCount = numCount == 0 ? 0 : informationCount / numCount * 100;
                refuseClassificationCount = numCount == 0 ? 0 : refuseClassificationCount / numCount * 100;
                partyOrganizationCount = numCount == 0 ? 0 : partyOrganizationCount / numCount * 100;
                IsAffordableHousingCount = numCount == 0 ? 0 : IsAffordableHousingCount / numCount * 100;
                IsOldResidentialAreaCount = numCount == 0 ? 0 : IsOldResidentialAreaCount / numCount * 100;
            }
            #endregion
            // The totals go to Credit_SaveCreditPropertyServiceProjects with @Type fixed at 1 and
            // the usual MainID, ResourceID, Status and UserID; float values are bound to Decimal
            // parameters, so any single-precision rounding in the sums is carried into what is
            // sent.
            COSystemLib.Base.ParameterList paraList = new COSystemLib.Base.ParameterList();
            paraList.addParameter("@Type", SqlDbType.Int, 5, 1);

            paraList.addParameter("@MainID", SqlDbType.NVarChar, 20, MainID);
            paraList.addParameter("@ResourceID", SqlDbType.NVarChar, 20, resourceID);
            paraList.addParameter("@Status", SqlDbType.Int, 10, status);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            paraList.addParameter("@ManagerProjectNum", SqlDbType.Int, 10, managerProjectNum);
            paraList.addParameter("@ManagerProjectArea", SqlDbType.Decimal, 18, managerProjectArea);
            paraList.addParameter("@HouseProjectNum", SqlDbType.Int, 10, numCountType);
            paraList.addParameter("@HouseProjectArea", SqlDbType.Decimal, 18, houseProjectArea);
            paraList.addParameter("@MutipleFloorNum", SqlDbType.Int, 10, mutipleFloorProjNum);
            paraList.addParameter("@MutipleFloorArea", SqlDbType.Decimal, 18, mutipleFloorArea);
            paraList.addParameter("@HignFloorNum", SqlDbType.Int, 10, HighFloorProjNum);
            paraList.addParameter("@HighFloorArea", SqlDbType.Decimal, 18, HighFloorArea);
            paraList.addParameter("@SingleFloorNum", SqlDbType.Int, 10, singleFloorProjNum);
            paraList.addParameter("@SingleFloorArea", SqlDbType.Decimal, 18, singleFloorArea);
            paraList.addParameter("@OfficeNum", SqlDbType.Int, 10, officeNum);
            paraList.addParameter("@OfficeArea", SqlDbType.Decimal, 18, officeArea);
            paraList.addParameter("@IndustryNum", SqlDbType.Int, 10, industryNum);
            paraList.addParameter("@IndustryArea", SqlDbType.Decimal, 18, industryArea);
            paraList.addParameter("@OtherTypeProjectNum", SqlDbType.Int, 10, otherTypeProjectNum);
            paraList.addParameter("@OtherTypeProjectArea", SqlDbType.Decimal, 18, otherTypeProjectArea);
            paraList.addParameter("@SchoolNum", SqlDbType.Int, 10, schoolNum);
            paraList.addParameter("@SchoolArea", SqlDbType.Decimal, 18, schoolArea);
            paraList.addParameter("@HospitalNum", SqlDbType.Int, 10, hospitalNum);
            paraList.addParameter("@HospitalArea", SqlDbType.Decimal, 18, hospitalArea);
            paraList.addParameter("@BusinessNum", SqlDbType.Int, 10, businessNum);
            paraList.addParameter("@BusinessArea", SqlDbType.Decimal, 18, businessArea);
            paraList.addParameter("@ArenaNum", SqlDbType.Int, 10, arenaNum);
            paraList.addParameter("@ArenaArea", SqlDbType.Decimal, 18, arenaArea);
            paraList.addParameter("@OtherNum", SqlDbType.Int, 10, otherNum);
            paraList.addParameter("@OtherArea", SqlDbType.Decimal, 18, otherArea);
            // The affordable-housing totals travel under the Security parameter names, the same
            // names GetCreditInfoReportingInfoById selects as d1.SecurityNum and d1.SecurityArea.
            paraList.addParameter("@SecurityNum", SqlDbType.Int, 10, affordableHousingNum);
            paraList.addParameter("@SecurityArea", SqlDbType.Decimal, 18, IsAffordableHousingArea);
            paraList.addParameter("@OldProjNum", SqlDbType.Int, 10, oldResidentialAreaNum);
            paraList.addParameter("@OldProjArea", SqlDbType.Decimal, 18, IsOldResidentialAreaArea);
            // cCountArea, the area of every item, is sent as statistics_Area, separately from the
            // type-based ManagerProjectArea.
            paraList.addParameter("@statistics_Area", SqlDbType.Decimal, 18, cCountArea);
            paraList.addParameter("@statistics_PropertyServiceFeesRate", SqlDbType.Decimal, 18, Avg);
            paraList.addParameter("@statistics_IsInformationDisclosure", SqlDbType.Decimal, 18, informationCount);
            paraList.addParameter("@statistics_IsrefuseClassification", SqlDbType.Decimal, 18, refuseClassificationCount);
            paraList.addParameter("@statistics_IsPartyOrganization", SqlDbType.Decimal, 18, partyOrganizationCount);
            paraList.addParameter("@statistics_IsAffordableHousing", SqlDbType.Decimal, 18, IsAffordableHousingCount);
            paraList.addParameter("@statistics_IsOldResidentialArea", SqlDbType.Decimal, 18, IsOldResidentialAreaCount);

            DataTable result = new DataTable();
            // The procedure's ReturnCode is what the caller gets back; the result table is not
            // returned.
            retc = COSystemLib.DataSource.RunProc("Credit_SaveCreditPropertyServiceProjects", paraList, result);


            return retc;
        }
        #endregion
        #region 应用案例
        /// <summary>
        /// 获取计算统计结果异常项
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public DataTable GetProjectError(string uid)
        {
            // ChargeItemTypeID is fixed in the SQL, so only errors of that item type for this user
            // come back, newest OpDate first.
            string sql = "select * from Wygl_Charge_CalcError where ChargeItemTypeID='10101' and UserID=@UserID order by OpDate desc";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 20, uid);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paraList, dt);

            return dt;
        }

        #endregion

        #region 审核
        /// <summary>
        /// 判断是否是星级评优的审核人
        /// </summary>
        /// <param name="userId">会员ID</param>
        /// <returns></returns>
        public static DataTable IsOrNotCheckPerson(string userId)
        {
            // A user counts as a reviewer when any of their roles has a RoleName containing 审核人; a
            // non-empty table means yes, with one row per matching role.
            string sql = @"select * from System_RoleUser ru WITH(NOLOCK) where UserID=@UserID and RoleID in (select RoleID from System_Roles where RoleName like '%审核人%')";
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 20, userId);
            DataTable dt = new DataTable();
            DataSource.Query(sql, paraList, dt);

            return dt;
        }
        /// <summary>
        /// 预申报-根据条件获取数据
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="totalCount">条数</param>
        /// <returns></returns>
        public DataTable GetByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // Paging happens in Credit_CreditPreReporting_GetByQuery, which has to return the page
            // as its first table and the total row count in the first cell of its second table;
            // without that second table, reading totalCount throws.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            // condition is passed as one text value of up to 1000 characters; its syntax is agreed
            // between the caller and the procedure.
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_CreditPreReporting_GetByQuery", paraList, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];

        }
        /// <summary>
        /// 预审数据通过
        /// </summary>
        /// <param name="id">预审ID</param>
        /// <param name="userID">用户ID</param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode PrePass(string id, string userID)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            // @Type 1 is the only difference from PreNoPass, which calls the same procedure with
            // @Type 2; the remark here is an empty string, not null.
            paraList.addParameter("@Type", SqlDbType.Int, 200, 1);
            paraList.addParameter("@Remark", SqlDbType.NVarChar, 500, "");
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 200, userID);

            DataTable result = new DataTable();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_AuditCreditPreReporting", paraList, result);

            return retCode;
        }
        /// <summary>
        /// 预审数据不通过
        /// </summary>
        /// <param name="id">预审ID</param>
        /// <param name="userID">用户ID</param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode PreNoPass(string id, string userID, string remark)
        {
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            // Same call as PrePass, but with @Type 2 and the caller's remark of up to 500
            // characters.
            paraList.addParameter("@Type", SqlDbType.Int, 200, 2);
            paraList.addParameter("@Remark", SqlDbType.NVarChar, 500, remark);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 200, userID);

            DataTable result = new DataTable();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_AuditCreditPreReporting", paraList, result);

            return retCode;
        }
        #endregion

        #region 评优评审
        /// <summary>
        /// 评优评审-根据条件获取数据
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="AuthCode">权限类型</param>
        /// <param name="userID">当前操作人id</param>
        /// <param name="totalCount">条数</param>
        /// <returns></returns>
        public DataTable GetCreditReportingByQuery(int pageSize, int currentPage, string condition, string AuthCode, string userID, out int totalCount)
        {
            // Same paging contract as GetByQuery: page in the first table, total count in the
            // first cell of the second. AuthCode and userID go to the procedure along with the
            // condition.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paraList.addParameter("@AuthCode", SqlDbType.NVarChar, 10, AuthCode);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);
            DataSet ds = new DataSet();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_CreditReporting_GetByQuery", paraList, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 获取当前审核人的权限标识表一二三
        /// </summary>
        /// <param name="mainID"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DataTable GetCreditUserAuth(string mainID, string userID)
        {
            COSystemLib.Base.ParameterList paraList = new COSystemLib.Base.ParameterList();
            // Only the first table the procedure returns is used; a DataSet with no tables would
            // throw on Tables[0].
            paraList.addParameter("@MainID", SqlDbType.NVarChar, 10, mainID);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);
            DataSet ds = new DataSet();
            COSystemLib.Base.ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_GetUserAuth", paraList, ds);

            return ds.Tables[0];
        }
        /// <summary>
        /// 评优评审通过
        /// </summary>
        /// <param name="data"></param>
        /// <param name="id"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ActityPass(NameValueCollection data, string id, string userID)
        {
            COSystemLib.Base.ParameterList paraList = new COSystemLib.Base.ParameterList();
            // @ErrMsg is added first and without a value because after the call it is read back
            // with getParameter(0); adding any parameter ahead of it would make that lookup read
            // the wrong parameter.
            paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            // Status 1 marks this scoring overload; ActityPass(id, userID, remark) sends 2 and
            // ActityReject sends 3 to the same procedure.
            paraList.addParameter("@Status", SqlDbType.Int, 10, 1);
            paraList.addParameter("@Remark", SqlDbType.NVarChar, 500, "");
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 200, userID);

            // Only Score2_ and Score3_ values are sent, not Score1_. The form strings go to
            // Decimal parameters as received, with no blank-to-null check like the one in
            // SaveCreditInfoBasicInfo.
            paraList.addParameter("@Score2_CompanyOperatingYearFile", SqlDbType.Decimal, 18, data["Score2_CompanyOperatingYearFile"]);
            paraList.addParameter("@Score2_CommunityGovernanceFile", SqlDbType.Decimal, 18, data["Score2_CommunityGovernanceFile"]);
            paraList.addParameter("@Score2_PartyOrganizationFile", SqlDbType.Decimal, 18, data["Score2_PartyOrganizationFile"]);
            paraList.addParameter("@Score2_EquipSharedSupportingFacilities", SqlDbType.Decimal, 18, data["Score2_EquipSharedSupportingFacilities"]);
            paraList.addParameter("@Score2_SmartPropertyPlatform", SqlDbType.Decimal, 18, data["Score2_SmartPropertyPlatform"]);
            paraList.addParameter("@Score2_CompanyCertificationStatus", SqlDbType.Decimal, 18, data["Score2_CompanyCertificationStatus"]);
            paraList.addParameter("@Score2_ContingencyManagement", SqlDbType.Decimal, 18, data["Score2_ContingencyManagement"]);
            paraList.addParameter("@Score2_EmployeeNum", SqlDbType.Decimal, 18, data["Score2_EmployeeNum"]);
            paraList.addParameter("@Score2_recieveUndergraduateNum", SqlDbType.Decimal, 18, data["Score2_recieveUndergraduateNum"]);
            paraList.addParameter("@Score2_setSoldierNum", SqlDbType.Decimal, 18, data["Score2_setSoldierNum"]);
            paraList.addParameter("@Score2_recieveHandicappedNum", SqlDbType.Decimal, 18, data["Score2_recieveHandicappedNum"]);
            paraList.addParameter("@Score2_EmployeeCertifiedNum", SqlDbType.Decimal, 18, data["Score2_EmployeeCertifiedNum"]);
            paraList.addParameter("@Score2_YearTaxation", SqlDbType.Decimal, 18, data["Score2_YearTaxation"]);
            paraList.addParameter("@Score2_SatisfiedScore", SqlDbType.Decimal, 18, data["Score2_SatisfiedScore"]);
            paraList.addParameter("@Score2_LifeServices", SqlDbType.Decimal, 18, data["Score2_LifeServices"]);
            paraList.addParameter("@Score2_ContradictionsMediateNum", SqlDbType.Decimal, 18, data["Score2_ContradictionsMediateNum"]);
            paraList.addParameter("@Score2_ContractExecution", SqlDbType.Decimal, 18, data["Score2_ContractExecution"]);
            paraList.addParameter("@Score2_Satisfaction", SqlDbType.Decimal, 18, data["Score2_Satisfaction"]);
            paraList.addParameter("@Score2_CharitableActivities", SqlDbType.Decimal, 18, data["Score2_CharitableActivities"]);
            paraList.addParameter("@Score2_LastYearCreditRating", SqlDbType.Decimal, 18, data["Score2_LastYearCreditRating"]);
            paraList.addParameter("@Score2_OldCommunityAddElevator", SqlDbType.Decimal, 18, data["Score2_OldCommunityAddElevator"]);
            paraList.addParameter("@Score2_SecurityNum", SqlDbType.Decimal, 18, data["Score2_SecurityNum"]);
            paraList.addParameter("@Score2_BasicInfo", SqlDbType.Decimal, 18, data["Score2_BasicInfo"]);
            paraList.addParameter("@Score2_PropertyServiceScale", SqlDbType.Decimal, 18, data["Score2_PropertyServiceScale"]);
            paraList.addParameter("@Score2_PropertyServiceFeesRate", SqlDbType.Decimal, 18, data["Score2_PropertyServiceFeesRate"]);
            paraList.addParameter("@Score2_IsInformationDisclosure", SqlDbType.Decimal, 18, data["Score2_IsInformationDisclosure"]);
            paraList.addParameter("@Score2_IsrefuseClassification", SqlDbType.Decimal, 18, data["Score2_IsrefuseClassification"]);
            paraList.addParameter("@Score3_CompanyOperatingYearFile", SqlDbType.Decimal, 18, data["Score3_CompanyOperatingYearFile"]);
            paraList.addParameter("@Score3_CommunityGovernanceFile", SqlDbType.Decimal, 18, data["Score3_CommunityGovernanceFile"]);
            paraList.addParameter("@Score3_PartyOrganizationFile", SqlDbType.Decimal, 18, data["Score3_PartyOrganizationFile"]);
            paraList.addParameter("@Score3_EquipSharedSupportingFacilities", SqlDbType.Decimal, 18, data["Score3_EquipSharedSupportingFacilities"]);
            paraList.addParameter("@Score3_SmartPropertyPlatform", SqlDbType.Decimal, 18, data["Score3_SmartPropertyPlatform"]);
            paraList.addParameter("@Score3_CompanyCertificationStatus", SqlDbType.Decimal, 18, data["Score3_CompanyCertificationStatus"]);
            paraList.addParameter("@Score3_ContingencyManagement", SqlDbType.Decimal, 18, data["Score3_ContingencyManagement"]);
            paraList.addParameter("@Score3_EmployeeNum", SqlDbType.Decimal, 18, data["Score3_EmployeeNum"]);
            paraList.addParameter("@Score3_recieveUndergraduateNum", SqlDbType.Decimal, 18, data["Score3_recieveUndergraduateNum"]);
            paraList.addParameter("@Score3_setSoldierNum", SqlDbType.Decimal, 18, data["Score3_setSoldierNum"]);
            paraList.addParameter("@Score3_recieveHandicappedNum", SqlDbType.Decimal, 18, data["Score3_recieveHandicappedNum"]);
            paraList.addParameter("@Score3_EmployeeCertifiedNum", SqlDbType.Decimal, 18, data["Score3_EmployeeCertifiedNum"]);
            paraList.addParameter("@Score3_YearTaxation", SqlDbType.Decimal, 18, data["Score3_YearTaxation"]);
            paraList.addParameter("@Score3_SatisfiedScore", SqlDbType.Decimal, 18, data["Score3_SatisfiedScore"]);
            paraList.addParameter("@Score3_LifeServices", SqlDbType.Decimal, 18, data["Score3_LifeServices"]);
            paraList.addParameter("@Score3_ContradictionsMediateNum", SqlDbType.Decimal, 18, data["Score3_ContradictionsMediateNum"]);
            paraList.addParameter("@Score3_ContractExecution", SqlDbType.Decimal, 18, data["Score3_ContractExecution"]);
            paraList.addParameter("@Score3_Satisfaction", SqlDbType.Decimal, 18, data["Score3_Satisfaction"]);
            paraList.addParameter("@Score3_CharitableActivities", SqlDbType.Decimal, 18, data["Score3_CharitableActivities"]);
            paraList.addParameter("@Score3_LastYearCreditRating", SqlDbType.Decimal, 18, data["Score3_LastYearCreditRating"]);
            paraList.addParameter("@Score3_OldCommunityAddElevator", SqlDbType.Decimal, 18, data["Score3_OldCommunityAddElevator"]);
            paraList.addParameter("@Score3_SecurityNum", SqlDbType.Decimal, 18, data["Score3_SecurityNum"]);
            paraList.addParameter("@Score3_BasicInfo", SqlDbType.Decimal, 18, data["Score3_BasicInfo"]);
            paraList.addParameter("@Score3_PropertyServiceScale", SqlDbType.Decimal, 18, data["Score3_PropertyServiceScale"]);
            paraList.addParameter("@Score3_PropertyServiceFeesRate", SqlDbType.Decimal, 18, data["Score3_PropertyServiceFeesRate"]);
            paraList.addParameter("@Score3_IsInformationDisclosure", SqlDbType.Decimal, 18, data["Score3_IsInformationDisclosure"]);
            paraList.addParameter("@Score3_IsrefuseClassification", SqlDbType.Decimal, 18, data["Score3_IsrefuseClassification"]);

            // The Province and Zwx groups each send three list strings of up to 4000 characters
            // for work, award and bad-credit items, plus three matching Sum_ values; the strings
            // are not parsed here.
            paraList.addParameter("@ProvinceWorkStr", SqlDbType.NVarChar, 4000, data["ProvinceWorkStr"]);
            paraList.addParameter("@ProvinceAwardStr", SqlDbType.NVarChar, 4000, data["ProvinceAwardStr"]);
            paraList.addParameter("@ProvinceBadStr", SqlDbType.NVarChar, 4000, data["ProvinceBadStr"]);
            paraList.addParameter("@Sum_ProvinceWork", SqlDbType.Decimal, 18, data["Sum_ProvinceWork"]);
            paraList.addParameter("@Sum_ProvinceAward", SqlDbType.Decimal, 18, data["Sum_ProvinceAward"]);
            paraList.addParameter("@Sum_ProvinceBad", SqlDbType.Decimal, 18, data["Sum_ProvinceBad"]);

            paraList.addParameter("@ZwxWorkStr", SqlDbType.NVarChar, 4000, data["ZwxWorkStr"]);
            paraList.addParameter("@ZwxAwardStr", SqlDbType.NVarChar, 4000, data["ZwxAwardStr"]);
            paraList.addParameter("@ZwxBadStr", SqlDbType.NVarChar, 4000, data["ZwxBadStr"]);
            paraList.addParameter("@Sum_ZwxWork", SqlDbType.Decimal, 18, data["Sum_ZwxWork"]);
            paraList.addParameter("@Sum_ZwxAward", SqlDbType.Decimal, 18, data["Sum_ZwxAward"]);
            paraList.addParameter("@Sum_ZwxBad", SqlDbType.Decimal, 18, data["Sum_ZwxBad"]);

            DataTable result = new DataTable();
            COSystemLib.Base.ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_AuditCreditReporting", paraList, result);
            // On a negative Code, Summary is replaced with the text of @ErrMsg, so the caller sees
            // the database's message; a zero or positive Code leaves Summary as returned.
            if (retCode.Code < 0) retCode.Summary = paraList.getParameter(0).Value.ToString();
            return retCode;
        }
        /// <summary>
        /// 评优评审通过
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userID"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ActityPass(string id, string userID, string remark)
        {
            // Same procedure and @ErrMsg handling as the scoring overload, but with Status 2, the
            // caller's remark and no score or list parameters.
            COSystemLib.Base.ParameterList paraList = new COSystemLib.Base.ParameterList();
            paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@Status", SqlDbType.Int, 10, 2);
            paraList.addParameter("@Remark", SqlDbType.NVarChar, 500, remark);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            DataTable result = new DataTable();
            COSystemLib.Base.ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_AuditCreditReporting", paraList, result);
            if (retCode.Code < 0) retCode.Summary = paraList.getParameter(0).Value.ToString();
            return retCode;
        }
        /// <summary>
        /// 评优评审未通过
        /// </summary>
        /// <param name="id"></param>
        /// <param name="userID"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public COSystemLib.Base.ReturnCode ActityReject(string id, string userID, string remark)
        {
            // Same call shape as ActityPass(id, userID, remark), differing only in Status 3.
            COSystemLib.Base.ParameterList paraList = new COSystemLib.Base.ParameterList();
            paraList.addParameter("@ErrMsg", SqlDbType.NVarChar, 50);
            paraList.addParameter("@ID", SqlDbType.NVarChar, 20, id);
            paraList.addParameter("@Status", SqlDbType.Int, 10, 3);
            paraList.addParameter("@Remark", SqlDbType.NVarChar, 500, remark);
            paraList.addParameter("@UserID", SqlDbType.NVarChar, 10, userID);

            DataTable result = new DataTable();
            COSystemLib.Base.ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_AuditCreditReporting", paraList, result);
            if (retCode.Code < 0) retCode.Summary = paraList.getParameter(0).Value.ToString();
            return retCode;
        }
        #endregion

        #region 已发布评优列表
        /// <summary>
        /// 星级评优-已发布评优结果-列表
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="totalCount">总记录条数</param>
        /// <returns></returns>
        public DataTable GetCreditScoreReleaseByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // Same paging contract as the other query methods: rows in the first table, total
            // count in the first cell of the second.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);

            DataSet ds = new DataSet();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_CreditScoreRelease_GetByQuery", paraList, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }
        /// <summary>
        /// 星级评优-已发布评优列表-获取列表
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <param name="totalCount">总记录条数</param>
        /// <returns></returns>
        public DataTable GetCreditPublicityByQuery(int pageSize, int currentPage, string condition, out int totalCount)
        {
            // Same paging contract, plus an @OrderBy clause fixed to newest PublishDate first,
            // which callers cannot change.
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@PageIndex", SqlDbType.Int, 4, currentPage);
            paraList.addParameter("@PageSize", SqlDbType.Int, 4, pageSize);
            paraList.addParameter("@Condition", SqlDbType.NVarChar, 1000, condition);
            paraList.addParameter("@OrderBy", SqlDbType.NVarChar, 250, " a.PublishDate desc ");

            DataSet ds = new DataSet();
            ReturnCode retCode = COSystemLib.DataSource.RunProc("Credit_CreditPublicity_GetByQuery", paraList, ds);

            totalCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]);
            return ds.Tables[0];
        }

        #endregion
        #region 业绩打分统计
        /// <summary>
        /// 将数据转为10进位格式的decimal
        /// </summary>
        /// <param name="objValue">参数值</param>
        /// <returns></returns>
        public static string CStrToDecimal(string objValue)
        {
            // Returns "0" for null or empty input and for any text Convert.ToDecimal rejects;
            // otherwise the number is formatted again as a string.
            try
            {
                if (!string.IsNullOrEmpty(objValue))
                {
                    // Convert.ToDecimal uses the current culture, so the accepted decimal
                    // separator depends on the server's settings; "007.50" comes back as "7.50"
                    // after Decimal.ToString.
                    return Convert.ToDecimal(objValue).ToString();
                }
            }
            catch
            {
                // Any conversion failure, such as "abc" or a whitespace-only string that passed
                // the IsNullOrEmpty check, lands here and gives "0", the same as empty input.
                return "0";
            }
            return "0";
        }
        #endregion
        #endregion
    }
}
