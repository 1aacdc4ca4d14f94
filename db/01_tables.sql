-- 数据库表（SQL Server）：代码中 SQL 用到的每张表，及各作业读写的列

CREATE TABLE dbo.[Activity_Plan] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [DateBegin] datetime NULL,
    [DateEnd] datetime NULL,
    [Kind] int NULL,
    [Month] int NULL,
    [Theme] nvarchar(100) NULL,
    [Type] int NULL
)
GO
CREATE TABLE dbo.[Activity_PlanArrangement] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateUserID] bigint NULL,
    [DepartmentID] bigint NULL,
    [PlanID] bigint NULL
)
GO
CREATE TABLE dbo.[CreditAward] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MainID] bigint NULL,
    [AwardName] nvarchar(200) NULL,
    [AwardLevel] nvarchar(50) NULL,
    [AwardDate] datetime NULL,
    [AwardFile] nvarchar(200) NULL,
    [Score1] decimal(18,2) NULL,
    [Score2] decimal(18,2) NULL,
    [Score3] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditBadCredit] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MainID] bigint NULL,
    [Status] int NULL,
    [BadContent] nvarchar(500) NULL,
    [BadDepartment] nvarchar(200) NULL,
    [BadDate] datetime NULL,
    [BadFile] nvarchar(200) NULL,
    [Score1] decimal(18,2) NULL,
    [Score2] decimal(18,2) NULL,
    [Score3] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditBasicInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyName] nvarchar(200) NULL,
    [CompanyOperatingYearFile] nvarchar(50) NULL,
    [CompanyRange] nvarchar(10) NULL,
    [ConstructionQuali] nvarchar(100) NULL,
    [ContactAddress] nvarchar(200) NULL,
    [Corporation] nvarchar(100) NULL,
    [CorporationCode] nvarchar(100) NULL,
    [EvaluationApplyForEMail] nvarchar(50) NULL,
    [EvaluationApplyForFax] nvarchar(50) NULL,
    [EvaluationApplyForJob] nvarchar(50) NULL,
    [EvaluationApplyForMobilePhone] nvarchar(50) NULL,
    [EvaluationApplyForPhone] nvarchar(50) NULL,
    [EvaluationApplyForUserName] nvarchar(100) NULL,
    [EvaluationCertificateNo] nvarchar(100) NULL,
    [EvaluationCompany] nvarchar(100) NULL,
    [EvaluationDate] datetime NULL,
    [EvaluationGrade] nvarchar(50) NULL,
    [EvaluationPeriodOfValidity] datetime NULL,
    [FoundDate] datetime NULL,
    [MainBusiness] nvarchar(200) NULL,
    [MainID] bigint NULL,
    [MemberLevel] nvarchar(100) NULL,
    [PostCode] nvarchar(50) NULL,
    [RegistAddress] nvarchar(500) NULL,
    [RegisteredCapital] decimal(18,2) NULL,
    [RegisterType] nvarchar(50) NULL,
    [Relation] nvarchar(50) NULL,
    [Score1_CompanyOperatingYearFile] decimal(18,2) NULL,
    [Score2_CompanyOperatingYearFile] decimal(18,2) NULL,
    [Score3_CompanyOperatingYearFile] decimal(18,2) NULL,
    [WebSite] nvarchar(100) NULL
)
GO
CREATE TABLE dbo.[CreditEquipOperation] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EquipElevatorIsNormal] nvarchar(10) NULL,
    [EquipFireProtectionIsNormal] nvarchar(10) NULL,
    [EquipNormalWaterSupply] nvarchar(10) NULL,
    [EquipPowerSupplyIsNormal] nvarchar(10) NULL,
    [EquipSecurityCheck] nvarchar(10) NULL,
    [EquipSharedSupportingFacilities] nvarchar(10) NULL,
    [EquipSmoothDrainagePipeline] nvarchar(10) NULL,
    [MainID] bigint NULL,
    [Score1_EquipSharedSupportingFacilities] decimal(18,2) NULL,
    [Score2_EquipSharedSupportingFacilities] decimal(18,2) NULL,
    [Score3_EquipSharedSupportingFacilities] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditGoodCreditInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CharitableActivities] nvarchar(100) NULL,
    [ContractExecution] nvarchar(100) NULL,
    [LastYearCreditRating] nvarchar(100) NULL,
    [MainID] bigint NULL,
    [OldCommunityAddElevator] nvarchar(100) NULL,
    [PublicityFile] nvarchar(100) NULL,
    [RefuseClassification] nvarchar(100) NULL,
    [Satisfaction] nvarchar(100) NULL,
    [Score1_CharitableActivities] decimal(18,2) NULL,
    [Score1_ContractExecution] decimal(18,2) NULL,
    [Score1_LastYearCreditRating] decimal(18,2) NULL,
    [Score1_OldCommunityAddElevator] decimal(18,2) NULL,
    [Score1_Satisfaction] decimal(18,2) NULL,
    [Score2_CharitableActivities] decimal(18,2) NULL,
    [Score2_ContractExecution] decimal(18,2) NULL,
    [Score2_LastYearCreditRating] decimal(18,2) NULL,
    [Score2_OldCommunityAddElevator] decimal(18,2) NULL,
    [Score2_Satisfaction] decimal(18,2) NULL,
    [Score3_CharitableActivities] decimal(18,2) NULL,
    [Score3_ContractExecution] decimal(18,2) NULL,
    [Score3_LastYearCreditRating] decimal(18,2) NULL,
    [Score3_OldCommunityAddElevator] decimal(18,2) NULL,
    [Score3_Satisfaction] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditInfoconstruction] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MainID] bigint NULL,
    [OfficeAutomation] nvarchar(100) NULL,
    [Score1_SmartPropertyPlatform] decimal(18,2) NULL,
    [Score2_SmartPropertyPlatform] decimal(18,2) NULL,
    [Score3_SmartPropertyPlatform] decimal(18,2) NULL,
    [SelfBuiltWebsite] nvarchar(100) NULL,
    [SmartPropertyPlatform] nvarchar(100) NULL
)
GO
CREATE TABLE dbo.[CreditInstitutionalConstruction] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyCertificationStatus] nvarchar(100) NULL,
    [ContingencyManagement] nvarchar(100) NULL,
    [MainID] bigint NULL,
    [Score1_CompanyCertificationStatus] decimal(18,2) NULL,
    [Score1_ContingencyManagement] decimal(18,2) NULL,
    [Score2_CompanyCertificationStatus] decimal(18,2) NULL,
    [Score2_ContingencyManagement] decimal(18,2) NULL,
    [Score3_CompanyCertificationStatus] decimal(18,2) NULL,
    [Score3_ContingencyManagement] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditOutsourcingPersonnelInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MainID] bigint NULL,
    [OutCleanerNum] int NULL,
    [OutEmployeeNum] int NULL,
    [OutGreenerNum] int NULL,
    [OutMaintainNum] int NULL,
    [OutOrderManageNum] int NULL,
    [OutOtherWorkerNum] int NULL
)
GO
CREATE TABLE dbo.[CreditOwnerSatisfaction] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ContradictionsMediateNum] nvarchar(100) NULL,
    [EvaluatOrganizationOther] nvarchar(100) NULL,
    [LifeServices] nvarchar(100) NULL,
    [MainID] bigint NULL,
    [SatisfiedContentOther] nvarchar(100) NULL,
    [SatisfiedSample] nvarchar(100) NULL,
    [SatisfiedScore] nvarchar(100) NULL,
    [Score1_ContradictionsMediateNum] decimal(18,2) NULL,
    [Score1_LifeServices] decimal(18,2) NULL,
    [Score1_SatisfiedScore] decimal(18,2) NULL,
    [Score2_ContradictionsMediateNum] decimal(18,2) NULL,
    [Score2_LifeServices] decimal(18,2) NULL,
    [Score2_SatisfiedScore] decimal(18,2) NULL,
    [Score3_ContradictionsMediateNum] decimal(18,2) NULL,
    [Score3_LifeServices] decimal(18,2) NULL,
    [Score3_SatisfiedScore] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditPartyBuildingInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CommunityGovernanceFile] nvarchar(50) NULL,
    [HasBuiltParty] nvarchar(10) NULL,
    [MainID] bigint NULL,
    [ParentPartyName] nvarchar(100) NULL,
    [PartyMemberFloatingNum] nvarchar(10) NULL,
    [PartyMemberNum] nvarchar(10) NULL,
    [PartyName] nvarchar(100) NULL,
    [PartyOrganizationFile] nvarchar(50) NULL,
    [Score1_CommunityGovernanceFile] decimal(18,2) NULL,
    [Score1_PartyOrganizationFile] decimal(18,2) NULL,
    [Score2_CommunityGovernanceFile] decimal(18,2) NULL,
    [Score2_PartyOrganizationFile] decimal(18,2) NULL,
    [Score3_CommunityGovernanceFile] decimal(18,2) NULL,
    [Score3_PartyOrganizationFile] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditPersonnelInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CleanerAWage] decimal(18,2) NULL,
    [CleanerCertificateNum] int NULL,
    [CleanerNum] int NULL,
    [CollegerAWage] decimal(18,2) NULL,
    [CollegerCertificateNum] int NULL,
    [CollegerNum] int NULL,
    [EducationTypeAWage] decimal(18,2) NULL,
    [EducationTypeCertificateNum] int NULL,
    [EducationTypeNum] int NULL,
    [EmployeeAWage] decimal(18,2) NULL,
    [EmployeeCertificateNum] int NULL,
    [EmployeeCertifiedAWage] decimal(18,2) NULL,
    [EmployeeCertifiedCertificateNum] int NULL,
    [EmployeeCertifiedNum] int NULL,
    [EmployeeNum] int NULL,
    [GreenerAWage] decimal(18,2) NULL,
    [GreenerCertificateNum] int NULL,
    [GreenerNum] int NULL,
    [JobTypeAWage] decimal(18,2) NULL,
    [JobTypeCertificateNum] int NULL,
    [JobTypeNum] int NULL,
    [JuniorCollegeAWage] decimal(18,2) NULL,
    [JuniorCollegeCertificateNum] int NULL,
    [JuniorCollegeNum] int NULL,
    [MainID] bigint NULL,
    [MaintainAWage] decimal(18,2) NULL,
    [MaintainCertificateNum] int NULL,
    [MaintainNum] int NULL,
    [ManageDirectorAWage] decimal(18,2) NULL,
    [ManageDirectorCertificateNum] int NULL,
    [ManageDirectorNum] int NULL,
    [ManagerAWage] decimal(18,2) NULL,
    [ManagerCertificateNum] int NULL,
    [ManagerNum] int NULL,
    [MasterAWage] decimal(18,2) NULL,
    [MasterCertificateNum] int NULL,
    [MasterNum] int NULL,
    [OperatorAWage] decimal(18,2) NULL,
    [OperatorCertificateNum] int NULL,
    [OperatorNum] int NULL,
    [OrderManageAWage] decimal(18,2) NULL,
    [OrderManageCertificateNum] int NULL,
    [OrderManageNum] int NULL,
    [OtherWorkerAWage] decimal(18,2) NULL,
    [OtherWorkerCertificateNum] int NULL,
    [OtherWorkerNum] int NULL,
    [recieveFarmerAWage] decimal(18,2) NULL,
    [recieveFarmerCertificateNum] int NULL,
    [recieveFarmerNum] int NULL,
    [recieveHandicappedAWage] decimal(18,2) NULL,
    [recieveHandicappedCertificateNum] int NULL,
    [recieveHandicappedNum] int NULL,
    [recieveUndergraduateAWage] decimal(18,2) NULL,
    [recieveUndergraduateCertificateNum] int NULL,
    [recieveUndergraduateNum] int NULL,
    [RunManagerAWage] decimal(18,2) NULL,
    [RunManagerCertificateNum] int NULL,
    [RunManagerNum] int NULL,
    [Score1_EmployeeCertifiedNum] decimal(18,2) NULL,
    [Score1_EmployeeNum] decimal(18,2) NULL,
    [Score1_recieveHandicappedNum] decimal(18,2) NULL,
    [Score1_recieveUndergraduateNum] decimal(18,2) NULL,
    [Score1_setSoldierNum] decimal(18,2) NULL,
    [Score2_EmployeeCertifiedNum] decimal(18,2) NULL,
    [Score2_EmployeeNum] decimal(18,2) NULL,
    [Score2_recieveHandicappedNum] decimal(18,2) NULL,
    [Score2_recieveUndergraduateNum] decimal(18,2) NULL,
    [Score2_setSoldierNum] decimal(18,2) NULL,
    [Score3_EmployeeCertifiedNum] decimal(18,2) NULL,
    [Score3_EmployeeNum] decimal(18,2) NULL,
    [Score3_recieveHandicappedNum] decimal(18,2) NULL,
    [Score3_recieveUndergraduateNum] decimal(18,2) NULL,
    [Score3_setSoldierNum] decimal(18,2) NULL,
    [SecondaryAWage] decimal(18,2) NULL,
    [SecondaryCertificateNum] int NULL,
    [SecondaryNum] int NULL,
    [setLaidoffWorkerAWage] decimal(18,2) NULL,
    [setLaidoffWorkerCertificateNum] int NULL,
    [setLaidoffWorkerNum] int NULL,
    [setSoldierAWage] decimal(18,2) NULL,
    [setSoldierCertificateNum] int NULL,
    [setSoldierNum] int NULL,
    [TopManagerAWage] decimal(18,2) NULL,
    [TopManagerCertificateNum] int NULL,
    [TopManagerNum] int NULL,
    [UnderHighSchoolAWage] decimal(18,2) NULL,
    [UnderHighSchoolCertificateNum] int NULL,
    [UnderHighSchoolNum] int NULL,
    [yearObtainEmploymentAWage] decimal(18,2) NULL,
    [yearObtainEmploymentCertificateNum] int NULL,
    [yearObtainEmploymentNum] int NULL
)
GO
CREATE TABLE dbo.[CreditPreReporting] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AuditRemark] nvarchar(500) NULL,
    [AuditStatus] int NULL,
    [AuditUserID] nvarchar(200) NULL,
    [AuditDate] datetime NULL,
    [BusinessLicense] nvarchar(100) NULL,
    [CompanyName] nvarchar(200) NULL,
    [Contacts] nvarchar(200) NULL,
    [CorporationCode] nvarchar(200) NULL,
    [CreateDate] datetime NULL,
    [CreateMemberID] bigint NULL,
    [FirstAssessmentProvincial] nvarchar(200) NULL,
    [PhoneNumber] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[CreditProject] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ChargeMethod] nvarchar(100) NULL,
    [City] nvarchar(100) NULL,
    [ContractDeadline] nvarchar(100) NULL,
    [Honor] nvarchar(100) NULL,
    [HonorFile] nvarchar(100) NULL,
    [IsAffordableHousing] nvarchar(100) NULL,
    [IsInformationDisclosure] nvarchar(100) NULL,
    [IsOldResidentialArea] nvarchar(100) NULL,
    [IsPartyOrganization] nvarchar(100) NULL,
    [IsrefuseClassification] nvarchar(100) NULL,
    [MainID] bigint NULL,
    [OwnerCommitteeMember] nvarchar(100) NULL,
    [ProjectName] nvarchar(100) NULL,
    [PropertyServiceFeesRate] nvarchar(100) NULL,
    [Province] nvarchar(100) NULL,
    [ResourceID] bigint NULL,
    [SonProperty] nvarchar(max) NULL
)
GO
CREATE TABLE dbo.[CreditPropertyServiceProjects] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ArenaArea] decimal(18,2) NULL,
    [ArenaNum] int NULL,
    [BusinessArea] decimal(18,2) NULL,
    [BusinessNum] int NULL,
    [ConsultantArea] decimal(18,2) NULL,
    [ConsultantNum] int NULL,
    [ContractReserveArea] decimal(18,2) NULL,
    [ContractReserveNum] int NULL,
    [HighFloorArea] decimal(18,2) NULL,
    [HignFloorNum] int NULL,
    [HospitalArea] decimal(18,2) NULL,
    [HospitalNum] int NULL,
    [HouseProjectArea] decimal(18,2) NULL,
    [HouseProjectNum] int NULL,
    [IndustryArea] decimal(18,2) NULL,
    [IndustryNum] int NULL,
    [MainID] bigint NULL,
    [ManagerProjectArea] decimal(18,2) NULL,
    [ManagerProjectNum] int NULL,
    [MutipleFloorArea] decimal(18,2) NULL,
    [MutipleFloorNum] int NULL,
    [OfficeArea] decimal(18,2) NULL,
    [OfficeNum] int NULL,
    [OldProjArea] decimal(18,2) NULL,
    [OldProjNum] int NULL,
    [OtherArea] decimal(18,2) NULL,
    [OtherNum] int NULL,
    [OtherTypeProjectArea] decimal(18,2) NULL,
    [OtherTypeProjectNum] int NULL,
    [SchoolArea] decimal(18,2) NULL,
    [SchoolNum] int NULL,
    [Score1_BasicInfo] decimal(18,2) NULL,
    [Score1_IsInformationDisclosure] decimal(18,2) NULL,
    [Score1_IsrefuseClassification] decimal(18,2) NULL,
    [Score1_OldProjNum] decimal(18,2) NULL,
    [Score1_PropertyServiceFeesRate] decimal(18,2) NULL,
    [Score1_PropertyServiceScale] decimal(18,2) NULL,
    [Score1_SecurityNum] decimal(18,2) NULL,
    [Score2_BasicInfo] decimal(18,2) NULL,
    [Score2_IsInformationDisclosure] decimal(18,2) NULL,
    [Score2_IsrefuseClassification] decimal(18,2) NULL,
    [Score2_OldProjNum] decimal(18,2) NULL,
    [Score2_PropertyServiceFeesRate] decimal(18,2) NULL,
    [Score2_PropertyServiceScale] decimal(18,2) NULL,
    [Score2_SecurityNum] decimal(18,2) NULL,
    [Score3_BasicInfo] decimal(18,2) NULL,
    [Score3_IsInformationDisclosure] decimal(18,2) NULL,
    [Score3_IsrefuseClassification] decimal(18,2) NULL,
    [Score3_OldProjNum] decimal(18,2) NULL,
    [Score3_PropertyServiceFeesRate] decimal(18,2) NULL,
    [Score3_PropertyServiceScale] decimal(18,2) NULL,
    [Score3_SecurityNum] decimal(18,2) NULL,
    [SecurityArea] decimal(18,2) NULL,
    [SecurityNum] int NULL,
    [SingleFloorArea] decimal(18,2) NULL,
    [SingleFloorNum] int NULL,
    [Statistics_Area] decimal(18,2) NULL,
    [Statistics_IsAffordableHousing] decimal(18,2) NULL,
    [Statistics_IsInformationDisclosure] decimal(18,2) NULL,
    [Statistics_IsOldResidentialArea] decimal(18,2) NULL,
    [Statistics_IsPartyOrganization] decimal(18,2) NULL,
    [Statistics_IsrefuseClassification] decimal(18,2) NULL,
    [Statistics_PropertyServiceFeesRate] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditReportingMain] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateDate] datetime NULL,
    [CreateMemberID] bigint NULL,
    [CreditRating] nvarchar(100) NULL,
    [ProvinceAuditDate] datetime NULL,
    [ProvinceAuditReamrk] nvarchar(500) NULL,
    [ProvinceAuditStatus] int NULL,
    [ProvinceAuditUser] nvarchar(100) NULL,
    [ProvinceScore] decimal(18,2) NULL,
    [PublishDate] datetime NULL,
    [PublishStatus] int NULL,
    [ReportingDate] datetime NULL,
    [ReportingMemberID] bigint NULL,
    [ReportingStatus] int NULL,
    [ResourceID] bigint NULL,
    [Score1_CreditAward] decimal(18,2) NULL,
    [Score1_CreditBadCredit] decimal(18,2) NULL,
    [Score1_CreditWork] decimal(18,2) NULL,
    [Score2_CreditAward] decimal(18,2) NULL,
    [Score2_CreditBadCredit] decimal(18,2) NULL,
    [Score2_CreditWork] decimal(18,2) NULL,
    [Score3_CreditAward] decimal(18,2) NULL,
    [Score3_CreditBadCredit] decimal(18,2) NULL,
    [Score3_CreditWork] decimal(18,2) NULL,
    [SystemScore] decimal(18,2) NULL,
    [Table1Status] int NULL,
    [Table2Status] int NULL,
    [Table3Status] int NULL,
    [Table4Status] int NULL,
    [Table5Status] int NULL,
    [Table6Status] int NULL,
    [ZwxAuditDate] datetime NULL,
    [ZwxAuditReamrk] nvarchar(500) NULL,
    [ZwxAuditStatus] int NULL,
    [ZwxAuditUser] nvarchar(100) NULL,
    [ZwxScore] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditStatementOfOperations] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AdviceServCapital] decimal(18,2) NULL,
    [CommunServCapital] decimal(18,2) NULL,
    [MainID] bigint NULL,
    [ManyManageCapital] decimal(18,2) NULL,
    [OtherServCapital] decimal(18,2) NULL,
    [PureCapital] decimal(18,2) NULL,
    [RunCost] decimal(18,2) NULL,
    [Score1_YearTaxation] decimal(18,2) NULL,
    [Score2_YearTaxation] decimal(18,2) NULL,
    [Score3_YearTaxation] decimal(18,2) NULL,
    [ServPropCapital] decimal(18,2) NULL,
    [TotalCapital] decimal(18,2) NULL,
    [TotalProfit] decimal(18,2) NULL,
    [YearCapital] decimal(18,2) NULL,
    [YearProfit] decimal(18,2) NULL,
    [YearTaxation] decimal(18,2) NULL,
    [YProfitTaxation] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CreditWork] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MainID] bigint NULL,
    [WorkName] nvarchar(200) NULL,
    [WorkLevel] nvarchar(50) NULL,
    [WorkDate] datetime NULL,
    [WorkFile] nvarchar(200) NULL,
    [Score1] decimal(18,2) NULL,
    [Score2] decimal(18,2) NULL,
    [Score3] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[CRM_InvestAnswer] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AnswerName] nvarchar(200) NULL,
    [AnswerSonType] int NULL,
    [QuestionID] bigint NULL
)
GO
CREATE TABLE dbo.[CRM_InvestItem] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InvestID] bigint NULL
)
GO
CREATE TABLE dbo.[CRM_InvestPlan] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InvestCode] varchar(10) NULL,
    [InvestType] varchar(10) NULL
)
GO
CREATE TABLE dbo.[CRM_InvestQuestion] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [QuestionGroupID] bigint NULL,
    [QuestionName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[CRM_InvestQuestionGroup] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InvestItemID] bigint NULL,
    [QuestionGroupName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[CRM_InvestResult] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AnswerContent] nvarchar(max) NULL,
    [AnswerID] bigint NULL,
    [QuestionID] bigint NULL,
    [TeachingEvaluationID] bigint NULL,
    [TrainingEvalID] bigint NULL
)
GO
CREATE TABLE dbo.[CRM_MessageSend] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Destination] nvarchar(100) NULL,
    [MessageContent] nvarchar(max) NULL,
    [MessageID] bigint NULL,
    [SendTime] datetime NULL
)
GO
CREATE TABLE dbo.[Exam_TestPaper] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TestPaperName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Office_RelateUser] (
    [CID] bigint NULL,
    [RelateID] bigint NULL,
    [TableName] nvarchar(200) NULL,
    [TypeID] bigint NULL
)
GO
CREATE TABLE dbo.[Public_Info] (
    [City] nvarchar(100) NULL,
    [Province] nvarchar(100) NULL
)
GO
CREATE TABLE dbo.[question_Customer] (
    [CustomerName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.Register_AdvancedCommunity (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    CommunityName nvarchar(200) NULL,
    Address nvarchar(500) NULL,
    Manager nvarchar(50) NULL,
    Telphone nvarchar(50) NULL,
    Remark nvarchar(500) NULL
)
GO
CREATE TABLE dbo.[Register_AdvancedGarden] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WebResourceActivityID] bigint NULL,
    [GardenName] nvarchar(200) NULL,
    [Address] nvarchar(500) NULL
)
GO
CREATE TABLE dbo.[Register_AdvancedManager] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WebResourceActivityID] bigint NULL,
    [ManagerName] nvarchar(50) NULL,
    [ProjectName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_AdvancedServicer] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WebResourceActivityID] bigint NULL,
    [ProjectName] nvarchar(200) NULL,
    [Address] nvarchar(500) NULL
)
GO
CREATE TABLE dbo.[Register_Agency] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AgencyName] nvarchar(200) NULL,
    [InsertUserID] bigint NULL,
    [Status] int NULL
)
GO
CREATE TABLE dbo.[Register_BasicInfoSetting] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreatDate] datetime NULL,
    [CreatID] bigint NULL,
    [IsEdit] int NULL,
    [IsStatus] int NULL,
    [UpdateDate] datetime NULL,
    [UpdateID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_City_Audit] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateUserID] bigint NULL,
    [EndDate] datetime NULL,
    [MemberID] bigint NULL,
    [StartDate] datetime NULL,
    [UpdateUserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_ClassSystemUser] (
    [ClassID] bigint NULL,
    [UserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_CompanyDeveloperInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ArenaArea] decimal(18,2) NULL,
    [ArenaNum] int NULL,
    [BusinessArea] decimal(18,2) NULL,
    [BusinessNum] int NULL,
    [CollegerNum] int NULL,
    [CompanyCity] nvarchar(100) NULL,
    [CompanyInfo] ntext NULL,
    [CompanyName] nvarchar(200) NULL,
    [CompanyProvince] nvarchar(100) NULL,
    [CompanyRange] nvarchar(100) NULL,
    [ConstructionQuality] nvarchar(20) NULL,
    [ContactAddress] nvarchar(200) NULL,
    [ContactMail] nvarchar(50) NULL,
    [ContactMobile] nvarchar(50) NULL,
    [ContactTelephone] nvarchar(50) NULL,
    [Corporation] nvarchar(100) NULL,
    [CorporationCode] nvarchar(50) NULL,
    [CreateUserID] bigint NULL,
    [DemonstrationCountryNum] int NULL,
    [DemonstrationNum] int NULL,
    [DemonstrationProvinceNum] int NULL,
    [DoctorNum] int NULL,
    [DonationCapital] decimal(18,2) NULL,
    [EmployeeNum] int NULL,
    [Fax] nvarchar(50) NULL,
    [FoundDate] datetime NULL,
    [GeneralManager] nvarchar(100) NULL,
    [GoodReason] ntext NULL,
    [HighFloorArea] decimal(18,2) NULL,
    [Honor] nvarchar(100) NULL,
    [HospitalArea] decimal(18,2) NULL,
    [HospitalNum] int NULL,
    [HouseProjectArea] decimal(18,2) NULL,
    [HouseProjectNum] int NULL,
    [IndustryArea] decimal(18,2) NULL,
    [IndustryNum] int NULL,
    [IsApplyGood] int NULL,
    [MaintainCapital] decimal(18,2) NULL,
    [ManageCapital] decimal(18,2) NULL,
    [ManagerMail] nvarchar(50) NULL,
    [ManagerPhone] nvarchar(50) NULL,
    [ManagerProjectArea] decimal(18,2) NULL,
    [ManagerProjectNum] int NULL,
    [MasterNum] int NULL,
    [MemberType] int NULL,
    [MobilePhone] nvarchar(50) NULL,
    [MutipleFloorArea] decimal(18,2) NULL,
    [OfficeArea] decimal(18,2) NULL,
    [OfficeNum] int NULL,
    [OneFloorArea] decimal(18,2) NULL,
    [OperatorNum] int NULL,
    [OtherArea] decimal(18,2) NULL,
    [OtherCapital] decimal(18,2) NULL,
    [OtherNum] int NULL,
    [OtherProjectArea] decimal(18,2) NULL,
    [OtherProjectNum] int NULL,
    [PostCode] nvarchar(50) NULL,
    [PropertyManagerNum] int NULL,
    [RegisteredCapital] decimal(18,2) NULL,
    [RegisterType] nvarchar(50) NULL,
    [Relation] nvarchar(100) NULL,
    [RenewalRate] decimal(18,2) NULL,
    [ReserveArea] decimal(18,2) NULL,
    [RunCapital] decimal(18,2) NULL,
    [RunCost] decimal(18,2) NULL,
    [RunManagerNum] int NULL,
    [SatisfiedSample] decimal(18,2) NULL,
    [SchoolArea] decimal(18,2) NULL,
    [SchoolNum] int NULL,
    [SecurityArea] decimal(18,2) NULL,
    [ServCollRate] decimal(18,2) NULL,
    [Telephone] nvarchar(50) NULL,
    [TotalCapital] decimal(18,2) NULL,
    [TotalProfit] decimal(18,2) NULL,
    [WebResourceActivityID] bigint NULL,
    [WebSite] nvarchar(100) NULL,
    [YearCapital] decimal(18,2) NULL,
    [YearProfit] decimal(18,2) NULL,
    [YearTaxation] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[Register_CompanyHonorRalvario] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyMemberID] bigint NULL,
    [Degree] nvarchar(50) NULL,
    [DepartName] nvarchar(200) NULL,
    [OnTime] nvarchar(50) NULL,
    [RespectName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_CompanyMember] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AccountPhone] nvarchar(50) NULL,
    [ArenaArea] decimal(18,2) NULL,
    [ArenaNum] int NULL,
    [AuditRemark] nvarchar(500) NULL,
    [BankFile] nvarchar(200) NULL,
    [BusinessArea] decimal(18,2) NULL,
    [BusinessNum] int NULL,
    [CheckerDate] datetime NULL,
    [CheckerUserID] bigint NULL,
    [CheckerUserName] nvarchar(50) NULL,
    [CleanerNum] int NULL,
    [CollegerNum] int NULL,
    [Committee] nvarchar(100) NULL,
    [CompanyCategory] nvarchar(100) NULL,
    [CompanyCity] nvarchar(100) NULL,
    [CompanyInfo] nvarchar(500) NULL,
    [CompanyInfoFile] nvarchar(200) NULL,
    [CompanyName] nvarchar(200) NULL,
    [CompanyProvince] nvarchar(100) NULL,
    [CompanyRange] nvarchar(100) NULL,
    [ConstructionQuality] nvarchar(20) NULL,
    [ConsultantArea] decimal(18,2) NULL,
    [ConsultantNum] int NULL,
    [ContactAddress] nvarchar(200) NULL,
    [ContactJob] nvarchar(100) NULL,
    [ContactMail] nvarchar(50) NULL,
    [ContactMobile] nvarchar(50) NULL,
    [ContactName] nvarchar(200) NULL,
    [ContactOtherJobTitle] nvarchar(200) NULL,
    [ContactTelephone] nvarchar(50) NULL,
    [Corporation] varchar(50) NULL,
    [CorporationCode] nvarchar(50) NULL,
    [Corporationjob] nvarchar(50) NULL,
    [CorporationMobile] nvarchar(50) NULL,
    [CreateDate] datetime NULL,
    [CreateUserID] bigint NULL,
    [CreateUserName] nvarchar(50) NULL,
    [DemonstrationCountryNum] int NULL,
    [DemonstrationNum] int NULL,
    [DemonstrationProvinceNum] int NULL,
    [DoctorNum] int NULL,
    [EmployeeNum] int NULL,
    [EvaluatOrganization] tinyint NULL,
    [EvaluatOrganizationOther] nvarchar(200) NULL,
    [ExpressID] bigint NULL,
    [Fax] nvarchar(50) NULL,
    [FoundDate] datetime NULL,
    [GeneralManager] varchar(20) NULL,
    [GreenerNum] int NULL,
    [HighFloorArea] decimal(18,2) NULL,
    [Honor] nvarchar(100) NULL,
    [HospitalArea] decimal(18,2) NULL,
    [HospitalNum] int NULL,
    [HouseProjectArea] decimal(18,2) NULL,
    [HouseProjectNum] int NULL,
    [IndustryArea] decimal(18,2) NULL,
    [IndustryNum] int NULL,
    [IsSend] tinyint NULL,
    [JuniorCollegeNum] int NULL,
    [LogoFile] nvarchar(200) NULL,
    [MaintainCapital] decimal(18,2) NULL,
    [MaintainNum] int NULL,
    [ManageCapital] decimal(18,2) NULL,
    [ManageDirectorNum] int NULL,
    [ManagerJob] nvarchar(50) NULL,
    [ManagerMail] nvarchar(50) NULL,
    [ManagerMobile] nvarchar(50) NULL,
    [ManagerNum] int NULL,
    [ManagerPhone] nvarchar(50) NULL,
    [ManagerProjectArea] decimal(18,2) NULL,
    [ManagerProjectNum] int NULL,
    [MasterNum] int NULL,
    [MemberDate] datetime NULL,
    [MemberID] bigint NULL,
    [MemberNo] nvarchar(50) NULL,
    [MemberType] tinyint NULL,
    [MutipleFloorArea] decimal(18,2) NULL,
    [OfficeArea] decimal(18,2) NULL,
    [OfficeNum] int NULL,
    [OneFloorArea] decimal(18,2) NULL,
    [OperatorNum] int NULL,
    [OrderManageNum] int NULL,
    [OtherArea] decimal(18,2) NULL,
    [OtherCapital] decimal(18,2) NULL,
    [OtherContact] nvarchar(200) NULL,
    [OtherNum] int NULL,
    [OtherProjectArea] decimal(18,2) NULL,
    [OtherProjectNum] int NULL,
    [OtherWorkerNum] int NULL,
    [OutCleanArea] decimal(18,2) NULL,
    [OutCleanerNum] int NULL,
    [OutCleanNum] int NULL,
    [OutGreenArea] decimal(18,2) NULL,
    [OutGreenerNum] int NULL,
    [OutGreenNum] int NULL,
    [OutMaintainArea] decimal(18,2) NULL,
    [OutMaintainerNum] int NULL,
    [OutMaintainNum] int NULL,
    [OutNum] int NULL,
    [OutOrderManageArea] decimal(18,2) NULL,
    [OutOrderManageNum] int NULL,
    [OutOrderManagerNum] int NULL,
    [Password] nvarchar(100) NULL,
    [PostCode] nvarchar(50) NULL,
    [PropertyManagerNum] int NULL,
    [QuitMemberReason] nvarchar(500) NULL,
    [RegAddress] nvarchar(200) NULL,
    [RegisteredCapital] decimal(18,2) NULL,
    [RegisterType] nvarchar(50) NULL,
    [Relation] nvarchar(100) NULL,
    [Remark] nvarchar(500) NULL,
    [RunCapital] decimal(18,2) NULL,
    [RunCost] decimal(18,2) NULL,
    [RunManagerNum] int NULL,
    [SatisfiedContent] nvarchar(200) NULL,
    [SatisfiedContentOther] nvarchar(200) NULL,
    [SatisfiedFile] nvarchar(200) NULL,
    [SatisfiedFrequency] tinyint NULL,
    [SatisfiedFrequencyOther] nvarchar(200) NULL,
    [SatisfiedSample] decimal(18,2) NULL,
    [SchoolArea] decimal(18,2) NULL,
    [SchoolNum] int NULL,
    [SecondaryNum] int NULL,
    [Status] tinyint NULL,
    [StatusID] bigint NULL,
    [SubmitDate] datetime NULL,
    [Telephone] nvarchar(50) NULL,
    [TopManagerNum] int NULL,
    [TotalCapital] decimal(18,2) NULL,
    [TotalProfit] decimal(18,2) NULL,
    [UnderHighSchoolNum] int NULL,
    [UpdateDate] datetime NULL,
    [UpdateUserID] bigint NULL,
    [UpdateUserName] nvarchar(50) NULL,
    [WebSite] nvarchar(100) NULL,
    [WorkDept] nvarchar(100) NULL,
    [YearCapital] decimal(18,2) NULL,
    [YearProfit] decimal(18,2) NULL,
    [YearTaxation] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[Register_CompanyMember_Logs] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyLogs] nvarchar(max) NULL,
    [CreateDate] datetime NULL,
    [CreateUserID] bigint NULL,
    [CreateUserName] nvarchar(200) NULL,
    [LogType] int NULL,
    [MemberID] bigint NULL,
    [Remark] nvarchar(500) NULL
)
GO
CREATE TABLE dbo.[Register_CompanyMember_Message] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PowerType] int NULL,
    [PublishDate] datetime NULL,
    [StartDate] datetime NULL,
    [Title] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_CompanyMember_Status] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AuditRemark] nvarchar(500) NULL,
    [Checker2Date] datetime NULL,
    [Checker2UserID] bigint NULL,
    [CheckerDate] datetime NULL,
    [CheckerUserID] bigint NULL,
    [CLiMemberDate] datetime NULL,
    [CouncilID] bigint NULL,
    [CreateDate] datetime NULL,
    [EexCouncilID] bigint NULL,
    [ExpressID] bigint NULL,
    [ExpressRemark] nvarchar(500) NULL,
    [FeeID] bigint NULL,
    [FillType] int NULL,
    [GeneralStatus] int NULL,
    [IsSend] tinyint NULL,
    [LiMemberDate] datetime NULL,
    [MemberDate] datetime NULL,
    [MemberID] bigint NULL,
    [MemberNo] nvarchar(50) NULL,
    [MemberType] tinyint NULL,
    [QuitDate] datetime NULL,
    [QuitMemberReason] nvarchar(500) NULL,
    [QuitUserID] bigint NULL,
    [RegisterType] nvarchar(50) NULL,
    [status] tinyint NULL,
    [SubmitDate] datetime NULL
)
GO
CREATE TABLE dbo.[Register_CompanyMemberFee] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Cost] decimal(18,2) NULL,
    [ExpressID] bigint NULL,
    [FeePrice] decimal(18,2) NULL,
    [FeeType] int NULL,
    [FeeYear] int NULL,
    [FeeYearEnd] int NULL,
    [MemberID] bigint NULL,
    [PayDate] datetime NULL,
    [PayType] nvarchar(20) NULL,
    [RecommendID] bigint NULL,
    [Remark] nvarchar(500) NULL,
    [status] tinyint NULL,
    [UpdateUserDate] datetime NULL,
    [UpdateUserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_CompanyMemberRecommen] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AuditRemark] nvarchar(1024) NULL,
    [AuditRemark2] nvarchar(1024) NULL,
    [CheckerDate] datetime NULL,
    [CheckerDate2] datetime NULL,
    [CheckerUserID] bigint NULL,
    [CheckerUserID2] bigint NULL,
    [CreateDate] datetime NULL,
    [ExpressID] bigint NULL,
    [IsSend] int NULL,
    [JobTitle] int NULL,
    [MemberID] bigint NULL,
    [MemberType] int NULL,
    [OrgMemberType] int NULL,
    [QuitDate] datetime NULL,
    [QuitMemberReason] nvarchar(500) NULL,
    [RecommenFile] nvarchar(1024) NULL,
    [status] int NULL
)
GO
CREATE TABLE dbo.[Register_CompanyProject] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [City] nvarchar(100) NULL,
    [developId] int NULL,
    [ProjectName] nvarchar(200) NULL,
    [RewardInfo] nvarchar(50) NULL,
    [SonProperty] nvarchar(max) NULL
)
GO
CREATE TABLE dbo.[Register_CompanyProjectGy] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [developId] bigint NULL
)
GO
CREATE TABLE dbo.[Register_CompanyProjectRalvario] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Address] nvarchar(200) NULL,
    [Area] decimal(18,2) NULL,
    [CompanyMemberID] bigint NULL,
    [Degree] nvarchar(50) NULL,
    [IntegrityID] bigint NULL,
    [Manager] nvarchar(50) NULL,
    [ProjectName] nvarchar(200) NULL,
    [ProjectType] nvarchar(50) NULL,
    [Region] nvarchar(100) NULL,
    [Respect] nvarchar(200) NULL,
    [Telphone] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[Register_Course] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CourseName] nvarchar(200) NULL,
    [TrainType] int NULL
)
GO
CREATE TABLE dbo.[Register_Credit_BasicInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BusinessLicense] nvarchar(100) NULL,
    [CompanyName] nvarchar(200) NULL,
    [CreditType] int NULL,
    [OldCreditType] int NULL,
    [RecommenFile] nvarchar(200) NULL,
    [WebResourceActivityID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Credit_CheckList] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CheckDateTime] datetime NULL,
    [CheckRemark] nvarchar(2000) NULL,
    [CheckStatus] tinyint NULL,
    [CheckUserID] bigint NULL,
    [CheckUserName] nvarchar(50) NULL,
    [IsBulletin] int NULL,
    [IsPublicity] bigint NULL,
    [PublicityRemark] nvarchar(2000) NULL,
    [StatusLevel] bigint NULL,
    [WebResourceActivityID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Credit_EmployeeInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EmployeeType] int NULL,
    [EmployeeName] nvarchar(50) NULL,
    [WebResourceActivityID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Credit_ServiceProject] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ProjectName] nvarchar(200) NULL,
    [WebResourceActivityID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_DevelopLogs] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CheckerId] bigint NULL,
    [CreateDate] datetime NULL,
    [DevelopId] bigint NULL,
    [Event] nvarchar(4000) NULL,
    [MemberId] bigint NULL
)
GO
CREATE TABLE dbo.[Register_ExpressRecord] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AcceptAddress] nvarchar(1000) NULL,
    [AcceptName] nvarchar(50) NULL,
    [CreateDate] datetime NULL,
    [CreateUserID] bigint NULL,
    [ExpressCompany] nvarchar(50) NULL,
    [ExpressDate] datetime NULL,
    [ExpressNo] nvarchar(50) NULL,
    [FromId] bigint NULL,
    [MemberID] bigint NULL,
    [RecordType] int NULL,
    [Title] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[Register_ExpressRecordZzs] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AcceptAddress] nvarchar(200) NULL,
    [AcceptMobile] nvarchar(50) NULL,
    [AcceptName] nvarchar(200) NULL,
    [Content] nvarchar(max) NULL,
    [CreateName] nvarchar(200) NULL,
    [ExpressMark] nvarchar(100) NULL,
    [ExpressState] int NULL,
    [ExpressType] int NULL,
    [MailCode] nvarchar(50) NULL,
    [MailType] int NULL,
    [MemberID] bigint NULL,
    [OrderBookID] bigint NULL,
    [SendDate] datetime NULL,
    [SendName] nvarchar(200) NULL,
    [Title] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_Feedback] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Isreply] int NULL,
    [MemberID] bigint NULL,
    [ReplyUserID] bigint NULL,
    [Title] nvarchar(200) NULL,
    [Content] nvarchar(max) NULL,
    [CreateDate] datetime NULL,
    [ReplyContent] nvarchar(max) NULL,
    [ReplyDate] datetime NULL
)
GO
CREATE TABLE dbo.[Register_IntegrityActivity] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [WebResourceActivityID] bigint NULL,
    [CompanyName] nvarchar(200) NULL,
    [OrginizationCode] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[Register_IntegrityHonor] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [degree] nvarchar(100) NULL,
    [department] nvarchar(100) NULL,
    [IntegrityID] bigint NULL,
    [ontime] nvarchar(50) NULL,
    [respectname] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_IntegrityProject] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Address] nvarchar(200) NULL,
    [Area] decimal(18,2) NULL,
    [Degree] nvarchar(100) NULL,
    [IntegrityID] bigint NULL,
    [Manager] nvarchar(100) NULL,
    [ProjectName] nvarchar(200) NULL,
    [ProjectType] nvarchar(50) NULL,
    [Region] nvarchar(100) NULL,
    [Respect] nvarchar(100) NULL,
    [Telphone] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[Register_Invoice] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BillBank] nvarchar(100) NULL,
    [BillCompanyName] nvarchar(200) NULL,
    [billmoney] decimal(20,2) NULL,
    [BillType] int NULL,
    [kind] int NULL,
    [RegisterID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_MaterialOrder] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateDate] datetime NULL,
    [LimitDate] datetime NULL,
    [MaterialName] nvarchar(200) NULL,
    [MaterialTitle] nvarchar(200) NULL,
    [MaterialYear] int NULL,
    [Postage] decimal(18,2) NULL,
    [PostType] int NULL,
    [Remark] nvarchar(500) NULL,
    [UnitPrice] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[Register_MaterialOrderBook] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AcceptPayDate] datetime NULL,
    [AcceptPayUserID] bigint NULL,
    [ActuralPrice] decimal(18,2) NULL,
    [BillList] varchar(max) NULL,
    [BillTitle] nvarchar(200) NULL,
    [BookList] varchar(max) NULL,
    [BookNum] int NULL,
    [CheckName] nvarchar(200) NULL,
    [CheckRemark] nvarchar(500) NULL,
    [CheckTime] datetime NULL,
    [CompanyName] nvarchar(200) NULL,
    [CreateDate] datetime NULL,
    [DiscountPrice] decimal(18,2) NULL,
    [EMail] nvarchar(50) NULL,
    [ExpressID] varchar(200) NULL,
    [IsBill] int NULL,
    [MaterialOrderID] bigint NULL,
    [MaterialType] int NULL,
    [MemberID] bigint NULL,
    [PayDate] datetime NULL,
    [PayPrice] decimal(18,2) NULL,
    [PayStatus] int NULL,
    [Phone] nvarchar(50) NULL,
    [Remark] nvarchar(500) NULL,
    [SendDate] datetime NULL,
    [TradeNo] nvarchar(50) NULL,
    [TransName] nvarchar(200) NULL,
    [TransWay] int NULL
)
GO
CREATE TABLE dbo.[Register_Meeting_HotelList] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [HotelDate] varchar(8) NULL,
    [HotelID] bigint NULL,
    [MemberRegisterID] bigint NULL,
    [SingRoom] int NULL,
    [StandRoom] int NULL,
    [TrainingClassStudentID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Meeting_MemberRegister] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [agencyId] bigint NULL,
    [BillNo] nvarchar(50) NULL,
    [BookBalance] decimal(18,2) NULL,
    [BuyBook] int NULL,
    [ContactName] nvarchar(100) NULL,
    [ContactPhone] nvarchar(50) NULL,
    [Content] nvarchar(max) NULL,
    [Days] int NULL,
    [DiscountBalance] decimal(18,2) NULL,
    [fileAttach] nvarchar(100) NULL,
    [fileAttachName] nvarchar(200) NULL,
    [HotelFee] decimal(18,2) NULL,
    [HotelMealsFee] decimal(18,2) NULL,
    [HotelName] nvarchar(200) NULL,
    [InDate] datetime NULL,
    [invoicesendtype] int NULL,
    [IsHotel] int NULL,
    [IsMeal] int NULL,
    [lunchFee] decimal(18,2) NULL,
    [MeetPlaceID] bigint NULL,
    [MemberID] bigint NULL,
    [OutDate] datetime NULL,
    [PayMode] int NULL,
    [ReceiveBookWay] int NULL,
    [ReceiveReceiptWay] int NULL,
    [RegisterDate] datetime NULL,
    [RegisterFee] decimal(18,2) NULL,
    [RegisterID] nvarchar(50) NULL,
    [Remark] nvarchar(800) NULL,
    [RemarkForAdmin] nvarchar(800) NULL,
    [ShouldBalance] decimal(18,2) NULL,
    [SingRoomSum] int NULL,
    [StandRoomSum] int NULL,
    [Status] int NULL,
    [studentType] int NULL
)
GO
CREATE TABLE dbo.[Register_Meeting_MemberRegisterPayment] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BillNo] varchar(50) NULL,
    [BookBalance] decimal(18,2) NULL,
    [DiscountBalance] decimal(18,2) NULL,
    [MemberID] bigint NULL,
    [MemberRegisterTrainingClassID] bigint NULL,
    [OccurDate] smalldatetime NULL,
    [OperatorDate] datetime NULL,
    [OrderID] varchar(50) NULL,
    [PaidBalance] decimal(18,2) NULL,
    [Remark] varchar(500) NULL,
    [SquareType] int NULL,
    [SubjectCode] varchar(20) NULL,
    [UserID] bigint NULL,
    [IsCancel] int NULL,
    [CancelUserID] bigint NULL,
    [CancelDate] datetime NULL
)
GO
CREATE TABLE dbo.[Register_Meeting_MemberRegisterTrainingClass] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ActuralBalance] decimal(18,2) NULL,
    [Amount] int NULL,
    [BankFile] nvarchar(200) NULL,
    [ConnectPerson] nvarchar(100) NULL,
    [ConnectPhone] nvarchar(50) NULL,
    [HotelFee] decimal(18,2) NULL,
    [HotelMealsFee] decimal(18,2) NULL,
    [InvoiceContent] nvarchar(500) NULL,
    [InvoiceInfo] nvarchar(500) NULL,
    [InvoiceName] nvarchar(200) NULL,
    [IsCertificate] int NULL,
    [IsMeetingMaterial] int NULL,
    [IsSouvenir] int NULL,
    [LunchFee] decimal(18,2) NULL,
    [MemberRegisterID] bigint NULL,
    [RegisterFee] decimal(18,2) NULL,
    [ShouldBalance] decimal(18,2) NULL,
    [TaxQuestion] nvarchar(500) NULL,
    [TrainingClassID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Meeting_TrainingClass] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BillFor] int NULL,
    [BillState] int NULL,
    [ClassHour] decimal(18,1) NULL,
    [CreateTime] datetime NULL,
    [CreateUserID] bigint NULL,
    [DiscountPrice] decimal(18,2) NULL,
    [HotelCount] int NULL,
    [HotelMealsPrice] decimal(18,2) NULL,
    [HotelPrice] decimal(18,2) NULL,
    [LunchPrice] decimal(18,2) NULL,
    [OrderID] nvarchar(50) NULL,
    [OutsideRegisterBeginDate] datetime NULL,
    [OutsideRegisterEndDate] datetime NULL,
    [Price] decimal(18,2) NULL,
    [RegisterBeginDate] datetime NULL,
    [RegisterEndDate] datetime NULL,
    [RegisterEndDateContent] nvarchar(200) NULL,
    [Remark] nvarchar(500) NULL,
    [ResourceID] bigint NULL,
    [Status] int NULL,
    [StudentCount] int NULL,
    [StudyDate] datetime NULL,
    [StudyDateEnd] datetime NULL,
    [StudyLink] nvarchar(200) NULL,
    [StudyPlace] nvarchar(200) NULL,
    [TrainingBeginDate] datetime NULL,
    [TrainingClassName] nvarchar(200) NULL,
    [TrainingClassType] int NULL,
    [TrainingEndDate] datetime NULL,
    [TrainingEndDateContent] nvarchar(200) NULL,
    [UpdateTime] datetime NULL,
    [UpdateUserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Meeting_TrainingClassStudent] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IsCancel] int NULL,
    [IsHotel] int NULL,
    [IsInvoice] int NULL,
    [IsMeal] int NULL,
    [IsRece] int NULL,
    [IsSign] int NULL,
    [isVisit] int NULL,
    [IsWMeal] int NULL,
    [MeetSite] nvarchar(100) NULL,
    [MemberID] bigint NULL,
    [MemberRegisterTrainingClassID] bigint NULL,
    [QRCodeImageName] nvarchar(200) NULL,
    [SignDate] datetime NULL,
    [SignImg] nvarchar(max) NULL
)
GO
CREATE TABLE dbo.[Register_Member] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Address] nvarchar(200) NULL,
    [BeginWorkDate] datetime NULL,
    [BirthDay] datetime NULL,
    [CardID] nvarchar(100) NULL,
    [Certificate] int NULL,
    [CertificateDate] datetime NULL,
    [CertificateNo] nvarchar(50) NULL,
    [ContactMobile] nvarchar(50) NULL,
    [ContactName] nvarchar(50) NULL,
    [District] nvarchar(100) NULL,
    [Education] int NULL,
    [Email] nvarchar(50) NULL,
    [EntAddress] nvarchar(200) NULL,
    [EntName] nvarchar(200) NULL,
    [EntPhone] nvarchar(50) NULL,
    [FatherMemberID] bigint NULL,
    [Fax] nvarchar(50) NULL,
    [HomeAddress] nvarchar(200) NULL,
    [IP] nvarchar(100) NULL,
    [IsGuest] int NULL,
    [IsInvite] int NULL,
    [IsMember] int NULL,
    [IsPM] int NULL,
    [JobTitle] int NULL,
    [JobTitleYears] int NULL,
    [LinkMan] nvarchar(100) NULL,
    [MAC] nvarchar(100) NULL,
    [Major] int NULL,
    [MealsStr] nvarchar(500) NULL,
    [MemberID] nvarchar(100) NULL,
    [MemberName] varchar(255) NULL,
    [MemberProperty] nvarchar(100) NULL,
    [MemberType] int NULL,
    [Mobile] varchar(255) NULL,
    [OfficeProjectAddress] nvarchar(200) NULL,
    [OfficeProjectName] nvarchar(200) NULL,
    [OtherJobTitle] nvarchar(100) NULL,
    [OtherMajor] nvarchar(100) NULL,
    [PassWord] nvarchar(100) NULL,
    [Phone] nvarchar(50) NULL,
    [PostCode] nvarchar(50) NULL,
    [ProjectTitleYears] int NULL,
    [QualificationLevel] int NULL,
    [RegisterID] nvarchar(50) NULL,
    [Sex] nvarchar(10) NULL,
    [ShengFen] nvarchar(100) NULL,
    [TaxRegistBank] nvarchar(100) NULL,
    [TaxRegistBankAccount] nvarchar(100) NULL,
    [TaxRegistNo] nvarchar(50) NULL,
    [WeChatID] varchar(255) NULL,
    [WorkCompany] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_member_MaterialInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MaterialName] nvarchar(200) NULL,
    [Price] decimal(18,2) NULL,
    [Remark] nvarchar(500) NULL
)
GO
CREATE TABLE dbo.[Register_MemberCertificate] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CertificateDate] datetime NULL,
    [CertificateID] nvarchar(50) NULL,
    [CertificateName] nvarchar(200) NULL,
    [CertificateType] int NULL,
    [CertifyingAuthority] nvarchar(100) NULL,
    [EffectBeginDate] datetime NULL,
    [EffectEndDate] datetime NULL,
    [IsCanPrint] smallint NULL,
    [IsWebShow] smallint NULL,
    [MemberID] bigint NULL,
    [Remark] nvarchar(500) NULL,
    [TermDateBegin] datetime NULL,
    [TermDateEnd] datetime NULL,
    [TermStudentID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_MemberClassPermit] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MemberID] bigint NULL,
    [QRCodeImageName] nvarchar(200) NULL,
    [Remark] nvarchar(500) NULL,
    [StudentID] nvarchar(50) NULL,
    [TrainingClassID] bigint NULL,
    [TrainingClassRoomID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_MemberCompany] (
    [MemberCompanyID] nvarchar(50) NULL,
    [MemberCompanyName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_MemberExamScore] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ExamDate] datetime NULL,
    [ExamID] bigint NULL,
    [ExamKind] nvarchar(2) NULL,
    [ExamName] nvarchar(200) NULL,
    [ExamScore] decimal(18,2) NULL,
    [MemberID] bigint NULL,
    [Remark] nvarchar(500) NULL,
    [ScoreName] nvarchar(50) NULL,
    [TermStudentID] bigint NULL,
    [TrainingClassID] bigint NULL,
    [UserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_MemberRegister] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ActuralBalance] decimal(18,2) NULL,
    [agencyId] bigint NULL,
    [BillHead] nvarchar(100) NULL,
    [BillType] int NULL,
    [BuyBook] int NULL,
    [CerMailAddr] nvarchar(4000) NULL,
    [CertificateSendType] int NULL,
    [ContactMobile] nvarchar(4000) NULL,
    [ContactName] nvarchar(4000) NULL,
    [Content] nvarchar(max) NULL,
    [HotelFee] decimal(18,2) NULL,
    [HotelMealsFee] decimal(18,2) NULL,
    [InDate] datetime NULL,
    [InvoiceSendType] int NULL,
    [IsHotel] tinyint NULL,
    [IsMeal] tinyint NULL,
    [LunchFee] decimal(18,2) NULL,
    [MemberID] bigint NULL,
    [OutDate] datetime NULL,
    [PayMode] int NULL,
    [QRCodeImageName] nvarchar(200) NULL,
    [ReceiveBookWay] int NULL,
    [ReceiveReceiptWay] int NULL,
    [RegisterDate] datetime NULL,
    [RegisterFee] decimal(18,2) NULL,
    [RegisterID] nvarchar(50) NULL,
    [Remark] nvarchar(800) NULL,
    [RemarkForAdmin] nvarchar(800) NULL,
    [ShouldBalance] decimal(18,2) NULL,
    [Status] int NULL,
    [StudentType] int NULL
)
GO
CREATE TABLE dbo.[Register_MemberRegisterPayment] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BillNo] varchar(50) NULL,
    [BookBalance] decimal(18,2) NULL,
    [MemberID] bigint NULL,
    [MemberRegisterTrainingClassID] bigint NULL,
    [OccurDate] smalldatetime NULL,
    [PaidBalance] decimal(18,2) NULL,
    [Remark] varchar(500) NULL,
    [SquareType] int NULL,
    [SubjectCode] varchar(20) NULL,
    [TrainingClassID] varchar(50) NULL,
    [UserID] bigint NULL,
    [RedID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_MemberRegisterTrainingClass] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Amount] int NULL,
    [HotelFee] decimal(18,2) NULL,
    [HotelMealsFee] decimal(18,2) NULL,
    [LunchFee] decimal(18,2) NULL,
    [MemberRegisterID] bigint NULL,
    [RegisterFee] decimal(18,2) NULL,
    [ShouldBalance] decimal(18,2) NULL,
    [TrainingClassID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_MemberStudyEvaluation] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IsExam] int NULL,
    [MemberID] bigint NULL,
    [Remark] nvarchar(500) NULL,
    [StudyEvaluation] nvarchar(100) NULL,
    [StudyTimes] nvarchar(100) NULL,
    [TrainingClassID] bigint NULL,
    [UserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Practicing] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyName] nvarchar(200) NULL,
    [CreateUserID] bigint NULL,
    [EmployeeID] bigint NULL,
    [HeadFileID] varchar(50) NULL,
    [MemberID] bigint NULL,
    [Name] nvarchar(200) NULL,
    [UserIdent] nvarchar(100) NULL
)
GO
CREATE TABLE dbo.[Register_Practicing_BadNews] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [BadNewsDate] datetime NULL,
    [BadNewsRemark] nvarchar(500) NULL,
    [PractID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Practicing_Contest] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ContestCompanyName] nvarchar(200) NULL,
    [ContestDate] datetime NULL,
    [ContestName] nvarchar(200) NULL,
    [PractID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Practicing_Honor] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [HonorCompanyName] nvarchar(200) NULL,
    [HonorDate] datetime NULL,
    [HonorName] nvarchar(200) NULL,
    [PractID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Practicing_Temp] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [InfoCompanyName] nvarchar(200) NULL,
    [InfoDate] datetime NULL,
    [InfoFileID] varchar(50) NULL,
    [InfoMobile] nvarchar(50) NULL,
    [InfoName] nvarchar(200) NULL,
    [InfoRemark] nvarchar(500) NULL,
    [InfoType] int NULL,
    [PractID] bigint NULL,
    [Remark] nvarchar(500) NULL,
    [Status] int NULL
)
GO
CREATE TABLE dbo.[Register_Practicing_Train] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PractID] bigint NULL,
    [TrainCompanyName] nvarchar(200) NULL,
    [TrainDate] datetime NULL,
    [TrainName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_ReportPrintMap] (
    [AgencyIds] varchar(800) NULL,
    [AgencyNames] varchar(800) NULL,
    [CCMemberType] varchar(100) NULL,
    [CMemberType] varchar(50) NULL,
    [CompanyCategory] varchar(100) NULL,
    [CompanyReportName] varchar(255) NULL,
    [FileCard] nchar(50) NULL,
    [HotelDateModify] int NULL,
    [IsAddTax] int NULL,
    [IsHotelFeeUnion] int NULL,
    [IsInvoice] int NULL,
    [IsMeetSite] int NULL,
    [IsShowCerMailAddr] varchar(20) NULL,
    [IsShowFileAttach] int NULL,
    [IsShowHotel] int NULL,
    [IsShowInvoice] int NULL,
    [IsShowMeals] int NULL,
    [IsShowVisit] int NULL,
    [IsThrough] int NULL,
    [IsWechat] int NULL,
    [IsWMeal] int NULL,
    [MemberType] int NULL,
    [payModeShow] varchar(800) NULL,
    [PersonalReportName] varchar(255) NULL,
    [PrintPaged] int NULL,
    [RegisterKind] int NULL,
    [RegPeopleNum] int NULL,
    [ResourceID] bigint NULL,
    [StudentType] int NULL,
    [ViewDept] varchar(20) NULL,
    [WarmTips] varchar(800) NULL
)
GO
CREATE TABLE dbo.[Register_Resource_MeetDatePlaces] (
    [Contact] nvarchar(100) NULL,
    [HotelDate] varchar(8) NULL,
    [HotelID] bigint NULL,
    [HotelName] nvarchar(200) NULL,
    [Location] nvarchar(100) NULL,
    [OrderID] nvarchar(50) NULL,
    [SingRoomSum] int NULL,
    [StandRoomSum] int NULL,
    [StateID] bigint NULL,
    [TrainingClassID] bigint NULL,
    [ViewState] int NULL
)
GO
CREATE TABLE dbo.[Register_Resource_MeetPlaces] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [HotelName] nvarchar(200) NULL,
    [OrderID] nvarchar(50) NULL,
    [SingRoomSum] int NULL,
    [SingSup] nvarchar(100) NULL,
    [StandRoomSum] int NULL,
    [StandSup] nvarchar(100) NULL,
    [TrainingClassID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_Resource_MeetPrompt] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IsReceive] int NULL,
    [OrderID] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[Register_Resource_MeetTopMember] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ResourceID] bigint NULL,
    [MemberName] nvarchar(50) NULL,
    [Mobile] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[Register_ReviewRank] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AddSorce] decimal(18,2) NULL,
    [CompanyMemberID] bigint NULL,
    [FinalSorce] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[Register_ReviewRatePayList] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Amount] decimal(18,2) NULL,
    [PayDate] datetime NULL,
    [PayItem] nvarchar(100) NULL,
    [Remark] nvarchar(500) NULL,
    [ReviewRegistID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_StudentAttendance] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateDate] datetime NULL,
    [CreateUserID] bigint NULL,
    [MemberClassPermitID] bigint NULL,
    [Remark] nvarchar(500) NULL,
    [SignInStatus] int NULL,
    [SignInTime] datetime NULL,
    [StudyDate] datetime NULL,
    [StudyDatePart] int NULL
)
GO
CREATE TABLE dbo.[Register_StudentAttendance2] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateDate] datetime NULL,
    [CreateUserID] bigint NULL,
    [Remark] nvarchar(500) NULL,
    [SignInStatus] int NULL,
    [SignInTime] datetime NULL,
    [SignOffTime] datetime NULL,
    [StudyDate] datetime NULL,
    [StudyDatePart] int NULL,
    [TermStudentID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TeacherCourse] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CourseID] bigint NULL,
    [TeacherID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TeachingEvaluation] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [EvaluationLevel] int NULL,
    [PermitID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_ThemeActivity] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyAddress] nvarchar(100) NULL,
    [CompanyName] nvarchar(50) NULL,
    [ConstructionQuality] nvarchar(20) NULL,
    [Contact] nvarchar(20) NULL,
    [CreateUserID] bigint NULL,
    [Mobile] nvarchar(30) NULL,
    [PostCode] nvarchar(10) NULL,
    [ResourceID] bigint NULL,
    [Tel] nvarchar(20) NULL,
    [WebResourceActivityID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_ThemeActivityItem] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AreaName] nvarchar(50) NULL,
    [City] nvarchar(50) NULL,
    [Contacter] nvarchar(50) NULL,
    [Content] nvarchar(max) NULL,
    [ContentDate] nvarchar(50) NULL,
    [ItemType] nvarchar(50) NULL,
    [OtherUnit] nvarchar(200) NULL,
    [Telephone] nvarchar(50) NULL,
    [ThemeActivityID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TradePay] (
    [GoodName] nvarchar(200) NULL,
    [PayType] int NULL,
    [Status] int NULL,
    [TradeNo] nvarchar(50) NULL,
    [TransactionNo] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[Register_TrainingCategory] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AMSignInTime] datetime NULL,
    [AMSignOffTime] datetime NULL,
    [Certificatelength] int NULL,
    [CertificateName] nvarchar(100) NULL,
    [CertificateNameSecond] nvarchar(100) NULL,
    [CertificatePrefix] nvarchar(100) NULL,
    [CreateDate] datetime NULL,
    [FileCard] nchar(50) NULL,
    [IsShow] bit NULL,
    [NightSignInTime] datetime NULL,
    [NightSignOffTime] datetime NULL,
    [PMSignInTime] datetime NULL,
    [PMSignOffTime] datetime NULL,
    [TeacherIDs] nvarchar(200) NULL,
    [TrainingCode] nvarchar(100) NULL,
    [TrainingEnterprise] nvarchar(100) NULL,
    [TrainingFullName] nvarchar(100) NULL,
    [TrainingName] nvarchar(100) NULL,
    [UpdateDate] datetime NULL,
    [UpdateUserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingCategoryReport] (
    [CategoryID] bigint NULL,
    [ReportID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingClass] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ClassHour] decimal(18,1) NULL,
    [CourseStartDate] datetime NULL,
    [CreateTime] datetime NULL,
    [CreateUserID] bigint NULL,
    [DiscountPrice] decimal(18,2) NULL,
    [HotelCount] int NULL,
    [HotelMealsPrice] decimal(18,2) NULL,
    [HotelPrice] decimal(18,2) NULL,
    [HotelPrice2] decimal(18,2) NULL,
    [LunchPrice] decimal(18,2) NULL,
    [MealsCount] int NULL,
    [OrderID] nvarchar(50) NULL,
    [OutsideRegisterBeginDate] datetime NULL,
    [OutsideRegisterEndDate] datetime NULL,
    [Price] decimal(18,2) NULL,
    [RegisterBeginDate] datetime NULL,
    [RegisterEndDate] datetime NULL,
    [RegisterEndDateContent] nvarchar(200) NULL,
    [Remark] nvarchar(500) NULL,
    [ResourceID] bigint NULL,
    [Status] int NULL,
    [StudentCount] int NULL,
    [StudyDate] datetime NULL,
    [StudyLink] nvarchar(200) NULL,
    [StudyPlace] nvarchar(100) NULL,
    [TrainingBeginDate] datetime NULL,
    [TrainingClassName] nvarchar(200) NULL,
    [TrainingClassType] int NULL,
    [TrainingEndDate] datetime NULL,
    [TrainingEndDateContent] nvarchar(200) NULL,
    [UpdateTime] datetime NULL,
    [UpdateUserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingClassRoom] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AMSignInTime] datetime NULL,
    [ClassRoomName] nvarchar(200) NULL,
    [ClassRoomPlace] nvarchar(100) NULL,
    [CooperatePartner] nvarchar(100) NULL,
    [NightSignInTime] datetime NULL,
    [PMSignInTime] datetime NULL,
    [SignInTime] datetime NULL,
    [TrainingClassID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingClassStudent] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IsHotel] tinyint NULL,
    [IsTaxRegist] int NULL,
    [MealsStr] nvarchar(500) NULL,
    [MemberID] bigint NULL,
    [MemberRegisterTrainingClassID] bigint NULL,
    [StudentID] nvarchar(50) NULL,
    [TrainingAddress] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_TrainingCourse] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CourseDate] datetime NULL,
    [CourseID] bigint NULL,
    [CourseName] nvarchar(50) NULL,
    [MsgCount] int NULL,
    [OrderID] nvarchar(50) NULL,
    [TeacherID] bigint NULL,
    [TeacherName] nvarchar(100) NULL,
    [TermID] bigint NULL,
    [TimeName] nvarchar(10) NULL,
    [TrainingCourseUnit] nvarchar(10) NULL
)
GO
CREATE TABLE dbo.[Register_TrainingEval] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateDate] datetime NULL,
    [EvalDate] datetime NULL,
    [EvalKind] tinyint NULL,
    [EvalRemark] nvarchar(800) NULL,
    [IsEval] tinyint NULL,
    [TermStudentID] bigint NULL,
    [UpdateDate] datetime NULL
)
GO
CREATE TABLE dbo.[Register_TrainingExam] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ExamCode] nvarchar(50) NULL,
    [ExamName] nvarchar(200) NULL,
    [StudyHours] int NULL,
    [TrainingCategoryID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingGroup] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FemaleCount] int NULL,
    [GroupName] nvarchar(50) NULL,
    [MaleCount] int NULL,
    [StudentCount] int NULL,
    [TermID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingNotice] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [NoticeContent] nvarchar(max) NULL,
    [NoticeDate] datetime NULL,
    [NoticeTitle] nvarchar(200) NULL,
    [NoticeType] int NULL,
    [TrainingClassRoomId] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingTeacher] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Attachment] nvarchar(100) NULL,
    [BankCardNo] nvarchar(50) NULL,
    [BirthDate] datetime NULL,
    [CardNo] nvarchar(50) NULL,
    [JobTitle] int NULL,
    [MobilePhone] varchar(50) NULL,
    [OtherJobTitle] nvarchar(100) NULL,
    [Phone] varchar(50) NULL,
    [Sex] nvarchar(1) NULL,
    [ShortWorkDept] nvarchar(100) NULL,
    [Summary] nvarchar(500) NULL,
    [TeacherName] nvarchar(50) NULL,
    [WorkDept] nvarchar(100) NULL
)
GO
CREATE TABLE dbo.[Register_TrainingTerm] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CourseRemark] nvarchar(500) NULL,
    [ExamID] bigint NULL,
    [IsShow] bit NULL,
    [TermBeginDate] datetime NULL,
    [TermCloseDate] datetime NULL,
    [TermEndDate] datetime NULL,
    [TermName] nvarchar(100) NULL,
    [TermNameFront] nvarchar(100) NULL,
    [TermNo] nvarchar(100) NULL,
    [TermShortName] nvarchar(100) NULL,
    [TermYear] int NULL,
    [TestPaperID] bigint NULL,
    [TrainingCategoryID] bigint NULL,
    [TrainingClassID] bigint NULL,
    [UpdateDate] datetime NULL,
    [UpdateUserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingTermReport] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PhoneFront] nvarchar(100) NULL,
    [ReportID] bigint NULL,
    [TermID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_TrainingTermStudent] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MemberID] bigint NULL,
    [StudentNO] nvarchar(50) NULL,
    [TermID] bigint NULL,
    [TrainingClassStudentID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_WebResource_PropertyServiceInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CompanyName] nvarchar(200) NULL,
    [WebResourceActivityID] bigint NULL
)
GO
CREATE TABLE dbo.Register_WebResourceActivity (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ResourceID bigint NULL,
    MemberID bigint NULL,
    [Status] tinyint NULL,
    StatusLevel int NULL,
    EntName nvarchar(200) NULL,
    EntOrgCode nvarchar(50) NULL,
    AcceptNo nvarchar(50) NULL,
    ActivityTerm nvarchar(100) NULL,
    BatchNo nvarchar(50) NULL,
    AuditRemark nvarchar(2000) NULL,
    CheckerDate datetime NULL,
    CheckerUserID bigint NULL,
    EndAuditRemark nvarchar(2000) NULL,
    EndCheckerDate datetime NULL,
    EndCheckerUserID bigint NULL,
    IsPublicity int NULL,
    PublicityRemark nvarchar(2000) NULL,
    IsBulletin tinyint NULL,
    BulletinRemark nvarchar(2000) NULL,
    CreateDate datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE dbo.[Register_WebResourceActivity_LevelAssessment] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreditRating] nvarchar(100) NULL,
    [FinalAuditDate] datetime NULL,
    [FinalAuditReamrk] nvarchar(500) NULL,
    [FinalAuditUser] nvarchar(100) NULL,
    [FirstAuditDate] datetime NULL,
    [FirstAuditReamrk] nvarchar(500) NULL,
    [FirstAuditUser] nvarchar(100) NULL,
    [MemberID] bigint NULL,
    [PublishDate] datetime NULL,
    [PublishStatus] int NULL,
    [PublishUser] nvarchar(100) NULL,
    [ReportingDate] datetime NULL,
    [ReportingFile] nvarchar(200) NULL,
    [ResourceID] bigint NULL,
    [Score_Total] decimal(18,2) NULL,
    [Status] int NULL
)
GO
CREATE TABLE dbo.[Register_WebResourceActivity_StarRating] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MemberID] bigint NULL,
    [ResourceID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_WebResourceActivity_StarRating_Comprehensive] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MemberID] bigint NULL,
    [ResourceID] bigint NULL,
    [StarRatingID] bigint NULL,
    [Status] int NULL,
    [CompanyName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_WebResourceActivity_StarRating_NonResidential] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MemberID] bigint NULL,
    [ReportingFile] nvarchar(200) NULL,
    [ResourceID] bigint NULL,
    [StarRatingID] bigint NULL,
    [Status] int NULL,
    [ProjectName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_WebResourceActivity_StarRating_Residential] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [MemberID] bigint NULL,
    [ReportingFile] nvarchar(200) NULL,
    [ResourceID] bigint NULL,
    [StarRatingID] bigint NULL,
    [Status] int NULL,
    [ProjectName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_WebResourcePractitionersInfo] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CheckerDate] datetime NULL,
    [CheckerReason] nvarchar(4000) NULL,
    [CheckerUserID] bigint NULL,
    [CompanyInfoFile] nvarchar(200) NULL,
    [ContactNumber] nvarchar(100) NULL,
    [CreateDate] datetime NULL DEFAULT (getdate()),
    [IndexID] int NULL,
    [InfoContactName] nvarchar(200) NULL,
    [JobTitle] nvarchar(100) NULL,
    [MemberID] bigint NULL,
    [MemberUpdateDate] datetime NULL,
    [ResourceID] bigint NULL,
    [status] tinyint NULL,
    [UpdateDate] datetime NULL,
    [UpdateMemberID] bigint NULL,
    [UpdateUserID] bigint NULL
)
GO
CREATE TABLE dbo.[Register_WebResourcePractitionersInfoDetail] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CleanerNum] decimal(18,2) NULL,
    [CollegerNum] decimal(18,2) NULL,
    [CreateDate] datetime NULL,
    [CreateUserID] bigint NULL,
    [EducationClassificationNum] decimal(18,2) NULL,
    [EmployeeNum] decimal(18,2) NULL,
    [EnterpriseManagementArea] decimal(18,2) NULL,
    [EnterpriseOperatingIncome] decimal(18,2) NULL,
    [GreenerNum] decimal(18,2) NULL,
    [JobClassificationNum] decimal(18,2) NULL,
    [JuniorCollegeNum] decimal(18,2) NULL,
    [MaintainNum] decimal(18,2) NULL,
    [ManageDirectorNum] decimal(18,2) NULL,
    [ManagerNum] decimal(18,2) NULL,
    [MasterNum] decimal(18,2) NULL,
    [MemberID] bigint NULL,
    [MemberUpdateDate] datetime NULL,
    [OperatorNum] decimal(18,2) NULL,
    [OrderManageNum] decimal(18,2) NULL,
    [OtherWorkerNum] decimal(18,2) NULL,
    [OutCleanerNum] decimal(18,2) NULL,
    [OutEmployeeNum] decimal(18,2) NULL,
    [OutGreenerNum] decimal(18,2) NULL,
    [OutMaintainNum] decimal(18,2) NULL,
    [OutOrderManageNum] decimal(18,2) NULL,
    [OutOtherWorkerNum] decimal(18,2) NULL,
    [recieveFarmerNum] decimal(18,2) NULL,
    [recieveHandicappedNum] decimal(18,2) NULL,
    [recieveUndergraduateNum] decimal(18,2) NULL,
    [ResourceID] bigint NULL,
    [RunManagerNum] decimal(18,2) NULL,
    [SecondaryNum] decimal(18,2) NULL,
    [setLaidoffWorkerNum] decimal(18,2) NULL,
    [setSoldierNum] decimal(18,2) NULL,
    [TopManagerNum] decimal(18,2) NULL,
    [Type] int NULL,
    [UnderHighSchoolNum] decimal(18,2) NULL,
    [UpdateDate] datetime NULL,
    [UpdateMemberID] bigint NULL,
    [UpdateUserID] bigint NULL,
    [WebResourcePractitionersInfoID] bigint NULL,
    [yearObtainEmploymentNum] decimal(18,2) NULL
)
GO
CREATE TABLE dbo.[Register_Welfare] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE dbo.[StarRating_LevelAssessmentHonor] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateMemberID] bigint NULL,
    [HonorAwardingCompany] nvarchar(200) NULL,
    [HonorFile] nvarchar(200) NULL,
    [HonorLevel] nvarchar(100) NULL,
    [HonorName] nvarchar(200) NULL,
    [HonorScore] nvarchar(50) NULL,
    [LevelAssessmentlID] bigint NULL,
    [ResourceID] bigint NULL,
    [Type] int NULL
)
GO
CREATE TABLE dbo.[StarRating_NonResidentialHonor] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateMemberID] bigint NULL,
    [HonorDate] nvarchar(50) NULL,
    [HonorLevel] nvarchar(100) NULL,
    [HonorName] nvarchar(200) NULL,
    [ResidentialID] bigint NULL,
    [ResourceID] bigint NULL,
    [Type] int NULL
)
GO
CREATE TABLE dbo.[StarRating_ResidentialHonor] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [CreateMemberID] bigint NULL,
    [HonorDate] nvarchar(50) NULL,
    [HonorLevel] nvarchar(100) NULL,
    [HonorName] nvarchar(200) NULL,
    [ResidentialID] bigint NULL,
    [ResourceID] bigint NULL,
    [Type] int NULL
)
GO
CREATE TABLE dbo.[Study_Centre] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IsDownload] int NULL,
    [MemberType] int NULL,
    [StartDate] datetime NULL,
    [Title] nvarchar(200) NULL,
    [ValidDays] int NULL
)
GO
CREATE TABLE dbo.[System_Area] (
    [AreaCode] varchar(20) NULL,
    [AreaName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[System_Company] (
    [CompanyID] bigint NULL,
    [CompanyName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[System_Department] (
    [AncestorName] nvarchar(200) NULL,
    [DepartmentID] bigint NULL,
    [DepartmentName] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[System_File] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FileID] varchar(50) NULL,
    [FileName] nvarchar(200) NULL,
    [FileSize] bigint NULL,
    [Hits] int NULL,
    [URL] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[System_ParamValue] (
    [OrderID] varchar(20) NULL,
    [ParamFlag] int NULL,
    [ParamFlagName] nvarchar(200) NULL,
    [ParamTag] nvarchar(200) NULL,
    [ParamText] nvarchar(500) NULL,
    [ParamTypeID] varchar(20) NULL,
    [ParamValue] nvarchar(500) NULL,
    [ParamValueID] varchar(20) NULL,
    [ParamValueName] nvarchar(200) NULL,
    [Remark] nvarchar(500) NULL
)
GO
CREATE TABLE dbo.[System_ReportDefinition] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FineReportURL] nvarchar(200) NULL,
    [MenuID] varchar(20) NULL,
    [ReportName] nvarchar(200) NULL,
    [SqlText] nvarchar(max) NULL,
    [TrainingReportKind] int NULL,
    [ReportContent] nvarchar(max) NULL
)
GO
CREATE TABLE dbo.[System_OperationLog] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserID] bigint NULL,
    [Content] nvarchar(max) NULL,
    [OperateDate] datetime NULL
)
GO
CREATE TABLE dbo.[System_CodeRule] (
    [RuleID] varchar(20) NOT NULL PRIMARY KEY,
    [Prefix] nvarchar(20) NULL,
    [DateFormat] varchar(20) NULL,
    [SerialLength] int NOT NULL,
    [CurrentSerial] int NOT NULL DEFAULT (0),
    [SerialDate] varchar(20) NULL
)
GO
CREATE TABLE dbo.System_Roles (
    RoleID bigint NOT NULL PRIMARY KEY,
    RoleName nvarchar(100) NULL
)
GO
CREATE TABLE dbo.System_RoleUser (
    RoleID bigint NOT NULL,
    UserID bigint NOT NULL
)
GO
CREATE TABLE dbo.[System_Users] (
    [UserID] bigint NULL,
    [UserName] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.Web_Menu (
    MenuID varchar(20) NOT NULL PRIMARY KEY,
    MenuName nvarchar(200) NULL,
    FatherMenuID varchar(20) NULL,
    URL nvarchar(200) NULL,
    Layer nvarchar(100) NULL,
    ContainUrl nvarchar(200) NULL,
    IsLeaf int NULL,
    IsShow int NOT NULL DEFAULT (1),
    OrderID nvarchar(50) NULL,
    IconIndex nvarchar(100) NULL
)
GO
CREATE TABLE dbo.WEB_Resource (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ResourceID bigint NULL,
    KindID varchar(20) NULL,
    TypeID int NULL,
    Title nvarchar(200) NULL,
    content nvarchar(max) NULL,
    DepartmentID bigint NULL,
    FileID varchar(50) NULL,
    IsRadioTrainingClass int NULL,
    LimitDay int NULL,
    MemberType nvarchar(100) NULL,
    PublicDate datetime NULL,
    StartDate datetime NULL,
    [state] int NULL,
    TopDays int NULL,
    [Year] int NULL
)
GO
CREATE TABLE dbo.[WEB_ResourceKind] (
    [Flag] int NULL,
    [KindID] varchar(20) NULL,
    [KindName] nvarchar(200) NULL,
    [Parent] nvarchar(50) NULL
)
GO
CREATE TABLE dbo.[Wygl_Charge_CalcError] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ChargeItemTypeID] varchar(20) NULL,
    [OpDate] datetime NULL,
    [UserID] bigint NULL
)
GO
CREATE TABLE dbo.[wygl_charge_syssubject] (
    [SubjectCode] varchar(50) NULL,
    [SubjectName] nvarchar(100) NULL
)
GO
