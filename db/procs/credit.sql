-- 星级评优：预申报、申报（六张表）、评审、已发布结果
--
-- 申报主表 CreditReportingMain：
--   ReportingStatus  5(或空) 填报中，1 已申报待省级审核，2 省级通过待中物协审核，3 退回，4 评审完成
--   Table1Status..Table6Status  各表的状态（保存时页面传入 @Status）：0 未填，1 暂存，2 已完成
--     表一 基本情况(CreditBasicInfo/党建/设备/信息化/机构)，表二 人员，表三 项目及统计，
--     表四 经营，表五 满意度/良好信用/工作荣誉/奖励，表六 不良信用
--   六张表都为 2 时申报（ReportingStatus=1，重新申报时清除上次的审核结果）
-- 审核人：System_RoleUser 中角色名含“审核人”的用户；角色名含“中物协”的为中物协审核人（评 Score3_*），
--   其余为省级审核人（评 Score2_*）
-- 列表串：项目之间以 ∝ 分隔、字段之间以 § 分隔（同 SonProperty 的页面写法）
--   @WorkListStr  名称§级别§日期§文件∝…   @AwardListStr 同左   @BadCreditListStr 内容§处罚部门§日期§文件∝…
--   评审的逐条得分 @ProvinceWorkStr/@ZwxWorkStr 等：行ID§得分∝…

-- 取得（或新建）申报主表：@MainID 为空时按 资源+会员 查找，没有则新建（填报中）
CREATE PROCEDURE dbo.Credit_GetReportingMain
    @MainID nvarchar(20) = '',
    @ResourceID nvarchar(20) = '',
    @UserID nvarchar(10) = '',
    @ID bigint = 0 OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @ID = CONVERT(bigint, ISNULL(NULLIF(LTRIM(RTRIM(@MainID)), ''), '0'))
    IF @ID = 0
        SELECT TOP 1 @ID = ID FROM CreditReportingMain WHERE ResourceID = @ResourceID AND CreateMemberID = @UserID ORDER BY ID
    IF ISNULL(@ID, 0) = 0
    BEGIN
        INSERT INTO CreditReportingMain(ResourceID, CreateMemberID, CreateDate, ReportingStatus,
            Table1Status, Table2Status, Table3Status, Table4Status, Table5Status, Table6Status)
        VALUES (NULLIF(@ResourceID, ''), NULLIF(@UserID, ''), GETDATE(), 5, 0, 0, 0, 0, 0, 0)
        SET @ID = SCOPE_IDENTITY()
    END
END
GO

-- 记下第 @Table 张表的状态；六张表都已完成时申报
CREATE PROCEDURE dbo.Credit_SetTableStatus
    @ID bigint,
    @Table int,
    @Status int = 0,
    @UserID nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    UPDATE CreditReportingMain SET
        Table1Status = CASE WHEN @Table = 1 THEN @Status ELSE Table1Status END,
        Table2Status = CASE WHEN @Table = 2 THEN @Status ELSE Table2Status END,
        Table3Status = CASE WHEN @Table = 3 THEN @Status ELSE Table3Status END,
        Table4Status = CASE WHEN @Table = 4 THEN @Status ELSE Table4Status END,
        Table5Status = CASE WHEN @Table = 5 THEN @Status ELSE Table5Status END,
        Table6Status = CASE WHEN @Table = 6 THEN @Status ELSE Table6Status END
    WHERE ID = @ID
    UPDATE CreditReportingMain SET ReportingStatus = 1, ReportingDate = GETDATE(), ReportingMemberID = NULLIF(@UserID, ''),
        ProvinceAuditStatus = NULL, ZwxAuditStatus = NULL
    WHERE ID = @ID AND ISNULL(ReportingStatus, 5) IN (3, 5)
      AND Table1Status = 2 AND Table2Status = 2 AND Table3Status = 2 AND Table4Status = 2 AND Table5Status = 2 AND Table6Status = 2
END
GO

-- 审核人级别：0 不是审核人，1 省级，2 中物协（两种角色都有时为 3）
CREATE PROCEDURE dbo.Credit_GetAuditLevel
    @UserID nvarchar(200) = '',
    @Level int = 0 OUTPUT
AS
BEGIN
    SET NOCOUNT ON
    SET @Level = 0
    IF EXISTS (SELECT 1 FROM System_RoleUser ru INNER JOIN System_Roles r ON ru.RoleID = r.RoleID
               WHERE ru.UserID = @UserID AND r.RoleName LIKE '%审核人%' AND r.RoleName NOT LIKE '%中物协%')
        SET @Level = @Level + 1
    IF EXISTS (SELECT 1 FROM System_RoleUser ru INNER JOIN System_Roles r ON ru.RoleID = r.RoleID
               WHERE ru.UserID = @UserID AND r.RoleName LIKE '%中物协%审核人%')
        SET @Level = @Level + 2
END
GO

-- 预申报保存：@ID 为空新增（待审核），否则修改并重新待审核。结果集：ID
CREATE PROCEDURE dbo.Credit_SaveCreditPreReporting
    @ID nvarchar(20) = '',
    @CompanyName nvarchar(200) = NULL,
    @FirstAssessmentProvincial nvarchar(200) = NULL,
    @CorporationCode nvarchar(200) = NULL,
    @BusinessLicense nvarchar(100) = NULL,
    @Contacts nvarchar(200) = NULL,
    @PhoneNumber nvarchar(50) = NULL,
    @UserID nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @pid bigint
    SET @pid = CONVERT(bigint, ISNULL(NULLIF(LTRIM(RTRIM(@ID)), ''), '0'))
    IF @pid > 0 AND NOT EXISTS (SELECT 1 FROM CreditPreReporting WHERE ID = @pid)
        RETURN -2
    IF @pid = 0
    BEGIN
        INSERT INTO CreditPreReporting(CompanyName, FirstAssessmentProvincial, CorporationCode, BusinessLicense, Contacts, PhoneNumber,
            CreateMemberID, CreateDate, AuditStatus)
        VALUES (@CompanyName, @FirstAssessmentProvincial, @CorporationCode, @BusinessLicense, @Contacts, @PhoneNumber,
            NULLIF(@UserID, ''), GETDATE(), 0)
        SET @pid = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE CreditPreReporting SET CompanyName = @CompanyName, FirstAssessmentProvincial = @FirstAssessmentProvincial,
            CorporationCode = @CorporationCode, BusinessLicense = @BusinessLicense, Contacts = @Contacts, PhoneNumber = @PhoneNumber,
            AuditStatus = 0
        WHERE ID = @pid
    SELECT @pid AS ID
    RETURN 1
END
GO

-- 预申报分页（别名 a 预申报，u 审核人）；按 ID 倒序
CREATE PROCEDURE dbo.Credit_CreditPreReporting_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    SET @from = ' from CreditPreReporting a left join System_Users u on u.UserID = a.AuditUserID where 1 = 1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by a.ID desc) rowIndex, a.*, u.UserName AuditUserName' + @from
        + ') list where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1))
        + ' order by list.rowIndex; select count(a.ID)' + @from
    EXEC(@sql)
END
GO

-- 预申报审核：@Type 1 通过，2 不通过（@Remark 为原因）。返回 1；-2 预申报不存在
CREATE PROCEDURE dbo.Credit_AuditCreditPreReporting
    @ID nvarchar(20),
    @Type int,
    @Remark nvarchar(500) = '',
    @UserID nvarchar(200) = ''
AS
BEGIN
    SET NOCOUNT ON
    IF NOT EXISTS (SELECT 1 FROM CreditPreReporting WHERE ID = @ID)
        RETURN -2
    UPDATE CreditPreReporting SET AuditStatus = @Type, AuditRemark = @Remark, AuditUserID = @UserID, AuditDate = GETDATE()
    WHERE ID = @ID
    RETURN 1
END
GO

-- 表一：基本情况、党建、设备设施、信息化、机构。结果集：MainID
CREATE PROCEDURE dbo.Credit_SaveCreditInfoBasicInfo
    @MainID nvarchar(20) = '',
    @ResourceID nvarchar(20) = '',
    @Status int = 0,
    @UserID nvarchar(10) = '',
    @CompanyName nvarchar(200) = NULL,
    @RegisterType nvarchar(50) = NULL,
    @RegistAddress nvarchar(500) = NULL,
    @FoundDate datetime = NULL,
    @CorporationCode nvarchar(100) = NULL,
    @ContactAddress nvarchar(200) = NULL,
    @CompanyRange nvarchar(10) = NULL,
    @MemberLevel nvarchar(100) = NULL,
    @ConstructionQuali nvarchar(100) = NULL,
    @RegisteredCapital decimal(18,2) = NULL,
    @WebSite nvarchar(100) = NULL,
    @Corporation nvarchar(100) = NULL,
    @PostCode nvarchar(50) = NULL,
    @Relation nvarchar(50) = NULL,
    @MainBusiness nvarchar(200) = NULL,
    @EvaluationGrade nvarchar(50) = NULL,
    @EvaluationCompany nvarchar(100) = NULL,
    @EvaluationCertificateNo nvarchar(100) = NULL,
    @EvaluationDate datetime = NULL,
    @EvaluationPeriodOfValidity datetime = NULL,
    @EvaluationApplyForUserName nvarchar(100) = NULL,
    @EvaluationApplyForJob nvarchar(50) = NULL,
    @EvaluationApplyForPhone nvarchar(50) = NULL,
    @EvaluationApplyForFax nvarchar(50) = NULL,
    @EvaluationApplyForMobilePhone nvarchar(50) = NULL,
    @EvaluationApplyForEMail nvarchar(50) = NULL,
    @CompanyOperatingYearFile nvarchar(50) = NULL,
    @HasBuiltParty nvarchar(10) = NULL,
    @PartyName nvarchar(100) = NULL,
    @PartyMemberNum nvarchar(10) = NULL,
    @PartyMemberFloatingNum nvarchar(10) = NULL,
    @ParentPartyName nvarchar(100) = NULL,
    @CommunityGovernanceFile nvarchar(50) = NULL,
    @PartyOrganizationFile nvarchar(50) = NULL,
    @EquipSharedSupportingFacilities nvarchar(10) = NULL,
    @EquipSmoothDrainagePipeline nvarchar(10) = NULL,
    @EquipNormalWaterSupply nvarchar(10) = NULL,
    @EquipPowerSupplyIsNormal nvarchar(10) = NULL,
    @EquipElevatorIsNormal nvarchar(10) = NULL,
    @EquipFireProtectionIsNormal nvarchar(10) = NULL,
    @EquipSecurityCheck nvarchar(10) = NULL,
    @SelfBuiltWebsite nvarchar(100) = NULL,
    @OfficeAutomation nvarchar(100) = NULL,
    @SmartPropertyPlatform nvarchar(100) = NULL,
    @CompanyCertificationStatus nvarchar(100) = NULL,
    @ContingencyManagement nvarchar(100) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint
    BEGIN TRY
        BEGIN TRAN
        EXEC dbo.Credit_GetReportingMain @MainID, @ResourceID, @UserID, @mid OUTPUT
        IF EXISTS (SELECT 1 FROM CreditBasicInfo WHERE MainID = @mid)
            UPDATE CreditBasicInfo SET CompanyName = @CompanyName, RegisterType = @RegisterType, RegistAddress = @RegistAddress, FoundDate = @FoundDate,
                CorporationCode = @CorporationCode, ContactAddress = @ContactAddress, CompanyRange = @CompanyRange, MemberLevel = @MemberLevel,
                ConstructionQuali = @ConstructionQuali, RegisteredCapital = @RegisteredCapital, WebSite = @WebSite, Corporation = @Corporation,
                PostCode = @PostCode, Relation = @Relation, MainBusiness = @MainBusiness, EvaluationGrade = @EvaluationGrade,
                EvaluationCompany = @EvaluationCompany, EvaluationCertificateNo = @EvaluationCertificateNo, EvaluationDate = @EvaluationDate,
                EvaluationPeriodOfValidity = @EvaluationPeriodOfValidity, EvaluationApplyForUserName = @EvaluationApplyForUserName,
                EvaluationApplyForJob = @EvaluationApplyForJob, EvaluationApplyForPhone = @EvaluationApplyForPhone, EvaluationApplyForFax = @EvaluationApplyForFax,
                EvaluationApplyForMobilePhone = @EvaluationApplyForMobilePhone, EvaluationApplyForEMail = @EvaluationApplyForEMail,
                CompanyOperatingYearFile = @CompanyOperatingYearFile
            WHERE MainID = @mid
        ELSE
            INSERT INTO CreditBasicInfo(MainID, CompanyName, RegisterType, RegistAddress, FoundDate, CorporationCode, ContactAddress, CompanyRange, MemberLevel,
                ConstructionQuali, RegisteredCapital, WebSite, Corporation, PostCode, Relation, MainBusiness, EvaluationGrade, EvaluationCompany,
                EvaluationCertificateNo, EvaluationDate, EvaluationPeriodOfValidity, EvaluationApplyForUserName, EvaluationApplyForJob,
                EvaluationApplyForPhone, EvaluationApplyForFax, EvaluationApplyForMobilePhone, EvaluationApplyForEMail, CompanyOperatingYearFile)
            VALUES (@mid, @CompanyName, @RegisterType, @RegistAddress, @FoundDate, @CorporationCode, @ContactAddress, @CompanyRange, @MemberLevel,
                @ConstructionQuali, @RegisteredCapital, @WebSite, @Corporation, @PostCode, @Relation, @MainBusiness, @EvaluationGrade, @EvaluationCompany,
                @EvaluationCertificateNo, @EvaluationDate, @EvaluationPeriodOfValidity, @EvaluationApplyForUserName, @EvaluationApplyForJob,
                @EvaluationApplyForPhone, @EvaluationApplyForFax, @EvaluationApplyForMobilePhone, @EvaluationApplyForEMail, @CompanyOperatingYearFile)

        IF EXISTS (SELECT 1 FROM CreditPartyBuildingInfo WHERE MainID = @mid)
            UPDATE CreditPartyBuildingInfo SET HasBuiltParty = @HasBuiltParty, PartyName = @PartyName, PartyMemberNum = @PartyMemberNum,
                PartyMemberFloatingNum = @PartyMemberFloatingNum, ParentPartyName = @ParentPartyName,
                CommunityGovernanceFile = @CommunityGovernanceFile, PartyOrganizationFile = @PartyOrganizationFile
            WHERE MainID = @mid
        ELSE
            INSERT INTO CreditPartyBuildingInfo(MainID, HasBuiltParty, PartyName, PartyMemberNum, PartyMemberFloatingNum, ParentPartyName,
                CommunityGovernanceFile, PartyOrganizationFile)
            VALUES (@mid, @HasBuiltParty, @PartyName, @PartyMemberNum, @PartyMemberFloatingNum, @ParentPartyName, @CommunityGovernanceFile, @PartyOrganizationFile)

        IF EXISTS (SELECT 1 FROM CreditEquipOperation WHERE MainID = @mid)
            UPDATE CreditEquipOperation SET EquipSharedSupportingFacilities = @EquipSharedSupportingFacilities,
                EquipSmoothDrainagePipeline = @EquipSmoothDrainagePipeline, EquipNormalWaterSupply = @EquipNormalWaterSupply,
                EquipPowerSupplyIsNormal = @EquipPowerSupplyIsNormal, EquipElevatorIsNormal = @EquipElevatorIsNormal,
                EquipFireProtectionIsNormal = @EquipFireProtectionIsNormal, EquipSecurityCheck = @EquipSecurityCheck
            WHERE MainID = @mid
        ELSE
            INSERT INTO CreditEquipOperation(MainID, EquipSharedSupportingFacilities, EquipSmoothDrainagePipeline, EquipNormalWaterSupply,
                EquipPowerSupplyIsNormal, EquipElevatorIsNormal, EquipFireProtectionIsNormal, EquipSecurityCheck)
            VALUES (@mid, @EquipSharedSupportingFacilities, @EquipSmoothDrainagePipeline, @EquipNormalWaterSupply,
                @EquipPowerSupplyIsNormal, @EquipElevatorIsNormal, @EquipFireProtectionIsNormal, @EquipSecurityCheck)

        IF EXISTS (SELECT 1 FROM CreditInfoconstruction WHERE MainID = @mid)
            UPDATE CreditInfoconstruction SET SelfBuiltWebsite = @SelfBuiltWebsite, OfficeAutomation = @OfficeAutomation, SmartPropertyPlatform = @SmartPropertyPlatform
            WHERE MainID = @mid
        ELSE
            INSERT INTO CreditInfoconstruction(MainID, SelfBuiltWebsite, OfficeAutomation, SmartPropertyPlatform)
            VALUES (@mid, @SelfBuiltWebsite, @OfficeAutomation, @SmartPropertyPlatform)

        IF EXISTS (SELECT 1 FROM CreditInstitutionalConstruction WHERE MainID = @mid)
            UPDATE CreditInstitutionalConstruction SET CompanyCertificationStatus = @CompanyCertificationStatus, ContingencyManagement = @ContingencyManagement
            WHERE MainID = @mid
        ELSE
            INSERT INTO CreditInstitutionalConstruction(MainID, CompanyCertificationStatus, ContingencyManagement)
            VALUES (@mid, @CompanyCertificationStatus, @ContingencyManagement)

        EXEC dbo.Credit_SetTableStatus @mid, 1, @Status, @UserID
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    SELECT @mid AS MainID
    RETURN @mid
END
GO

-- 表二：人员（自有）及外包人员。结果集：MainID
CREATE PROCEDURE dbo.Credit_SaveCreditInfoPersonnelInfo
    @MainID nvarchar(20) = '',
    @ResourceID nvarchar(20) = '',
    @Status int = 0,
    @UserID nvarchar(10) = '',
    @EmployeeNum int = 0, @EmployeeAWage decimal(18,2) = 0, @EmployeeCertificateNum int = 0,
    @JobTypeNum int = 0, @JobTypeAWage decimal(18,2) = 0, @JobTypeCertificateNum int = 0,
    @RunManagerNum int = 0, @RunManagerAWage decimal(18,2) = 0, @RunManagerCertificateNum int = 0,
    @TopManagerNum int = 0, @TopManagerAWage decimal(18,2) = 0, @TopManagerCertificateNum int = 0,
    @ManageDirectorNum int = 0, @ManageDirectorAWage decimal(18,2) = 0, @ManageDirectorCertificateNum int = 0,
    @ManagerNum int = 0, @ManagerAWage decimal(18,2) = 0, @ManagerCertificateNum int = 0,
    @OperatorNum int = 0, @OperatorAWage decimal(18,2) = 0, @OperatorCertificateNum int = 0,
    @MaintainNum int = 0, @MaintainAWage decimal(18,2) = 0, @MaintainCertificateNum int = 0,
    @OrderManageNum int = 0, @OrderManageAWage decimal(18,2) = 0, @OrderManageCertificateNum int = 0,
    @CleanerNum int = 0, @CleanerAWage decimal(18,2) = 0, @CleanerCertificateNum int = 0,
    @GreenerNum int = 0, @GreenerAWage decimal(18,2) = 0, @GreenerCertificateNum int = 0,
    @OtherWorkerNum int = 0, @OtherWorkerAWage decimal(18,2) = 0, @OtherWorkerCertificateNum int = 0,
    @EducationTypeNum int = 0, @MasterNum int = 0, @CollegerNum int = 0, @JuniorCollegeNum int = 0, @SecondaryNum int = 0, @UnderHighSchoolNum int = 0,
    @yearObtainEmploymentNum int = 0, @recieveUndergraduateNum int = 0, @setSoldierNum int = 0, @setLaidoffWorkerNum int = 0,
    @recieveFarmerNum int = 0, @recieveHandicappedNum int = 0, @EmployeeCertifiedCertificateNum int = 0,
    @OutEmployeeNum int = 0, @OutMaintainNum int = 0, @OutOrderManageNum int = 0, @OutCleanerNum int = 0, @OutGreenerNum int = 0, @OutOtherWorkerNum int = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint
    BEGIN TRY
        BEGIN TRAN
        EXEC dbo.Credit_GetReportingMain @MainID, @ResourceID, @UserID, @mid OUTPUT
        IF NOT EXISTS (SELECT 1 FROM CreditPersonnelInfo WHERE MainID = @mid)
            INSERT INTO CreditPersonnelInfo(MainID) VALUES (@mid)
        UPDATE CreditPersonnelInfo SET
            EmployeeNum = @EmployeeNum, EmployeeAWage = @EmployeeAWage, EmployeeCertificateNum = @EmployeeCertificateNum,
            JobTypeNum = @JobTypeNum, JobTypeAWage = @JobTypeAWage, JobTypeCertificateNum = @JobTypeCertificateNum,
            RunManagerNum = @RunManagerNum, RunManagerAWage = @RunManagerAWage, RunManagerCertificateNum = @RunManagerCertificateNum,
            TopManagerNum = @TopManagerNum, TopManagerAWage = @TopManagerAWage, TopManagerCertificateNum = @TopManagerCertificateNum,
            ManageDirectorNum = @ManageDirectorNum, ManageDirectorAWage = @ManageDirectorAWage, ManageDirectorCertificateNum = @ManageDirectorCertificateNum,
            ManagerNum = @ManagerNum, ManagerAWage = @ManagerAWage, ManagerCertificateNum = @ManagerCertificateNum,
            OperatorNum = @OperatorNum, OperatorAWage = @OperatorAWage, OperatorCertificateNum = @OperatorCertificateNum,
            MaintainNum = @MaintainNum, MaintainAWage = @MaintainAWage, MaintainCertificateNum = @MaintainCertificateNum,
            OrderManageNum = @OrderManageNum, OrderManageAWage = @OrderManageAWage, OrderManageCertificateNum = @OrderManageCertificateNum,
            CleanerNum = @CleanerNum, CleanerAWage = @CleanerAWage, CleanerCertificateNum = @CleanerCertificateNum,
            GreenerNum = @GreenerNum, GreenerAWage = @GreenerAWage, GreenerCertificateNum = @GreenerCertificateNum,
            OtherWorkerNum = @OtherWorkerNum, OtherWorkerAWage = @OtherWorkerAWage, OtherWorkerCertificateNum = @OtherWorkerCertificateNum,
            EducationTypeNum = @EducationTypeNum, MasterNum = @MasterNum, CollegerNum = @CollegerNum, JuniorCollegeNum = @JuniorCollegeNum,
            SecondaryNum = @SecondaryNum, UnderHighSchoolNum = @UnderHighSchoolNum,
            yearObtainEmploymentNum = @yearObtainEmploymentNum, recieveUndergraduateNum = @recieveUndergraduateNum, setSoldierNum = @setSoldierNum,
            setLaidoffWorkerNum = @setLaidoffWorkerNum, recieveFarmerNum = @recieveFarmerNum, recieveHandicappedNum = @recieveHandicappedNum,
            EmployeeCertifiedCertificateNum = @EmployeeCertifiedCertificateNum
        WHERE MainID = @mid
        IF NOT EXISTS (SELECT 1 FROM CreditOutsourcingPersonnelInfo WHERE MainID = @mid)
            INSERT INTO CreditOutsourcingPersonnelInfo(MainID) VALUES (@mid)
        UPDATE CreditOutsourcingPersonnelInfo SET OutEmployeeNum = @OutEmployeeNum, OutMaintainNum = @OutMaintainNum, OutOrderManageNum = @OutOrderManageNum,
            OutCleanerNum = @OutCleanerNum, OutGreenerNum = @OutGreenerNum, OutOtherWorkerNum = @OutOtherWorkerNum
        WHERE MainID = @mid
        EXEC dbo.Credit_SetTableStatus @mid, 2, @Status, @UserID
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    SELECT @mid AS MainID
    RETURN @mid
END
GO

-- 表四：经营情况。结果集：MainID
CREATE PROCEDURE dbo.Credit_SaveCreditInfoStatementOfOperations
    @MainID nvarchar(20) = '',
    @ResourceID nvarchar(20) = '',
    @Status int = 0,
    @UserID nvarchar(10) = '',
    @TotalCapital decimal(18,2) = 0,
    @PureCapital decimal(18,2) = 0,
    @YearCapital decimal(18,2) = 0,
    @ServPropCapital decimal(18,2) = 0,
    @ManyManageCapital decimal(18,2) = 0,
    @CommunServCapital decimal(18,2) = 0,
    @AdviceServCapital decimal(18,2) = 0,
    @OtherServCapital decimal(18,2) = 0,
    @RunCost decimal(18,2) = 0,
    @TotalProfit decimal(18,2) = 0,
    @YearProfit decimal(18,2) = 0,
    @YProfitTaxation decimal(18,2) = 0,
    @YearTaxation decimal(18,2) = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint
    BEGIN TRY
        BEGIN TRAN
        EXEC dbo.Credit_GetReportingMain @MainID, @ResourceID, @UserID, @mid OUTPUT
        IF NOT EXISTS (SELECT 1 FROM CreditStatementOfOperations WHERE MainID = @mid)
            INSERT INTO CreditStatementOfOperations(MainID) VALUES (@mid)
        UPDATE CreditStatementOfOperations SET TotalCapital = @TotalCapital, PureCapital = @PureCapital, YearCapital = @YearCapital,
            ServPropCapital = @ServPropCapital, ManyManageCapital = @ManyManageCapital, CommunServCapital = @CommunServCapital,
            AdviceServCapital = @AdviceServCapital, OtherServCapital = @OtherServCapital, RunCost = @RunCost, TotalProfit = @TotalProfit,
            YearProfit = @YearProfit, YProfitTaxation = @YProfitTaxation, YearTaxation = @YearTaxation
        WHERE MainID = @mid
        EXEC dbo.Credit_SetTableStatus @mid, 4, @Status, @UserID
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    SELECT @mid AS MainID
    RETURN @mid
END
GO

-- 表五：业主满意度、良好信用，工作荣誉与奖励列表（整体替换）。结果集：MainID
CREATE PROCEDURE dbo.Credit_SaveCreditInfoOwnerSatisfaction
    @MainID nvarchar(20) = '',
    @ResourceID nvarchar(20) = '',
    @Status int = 0,
    @UserID nvarchar(10) = '',
    @SatisfiedScore nvarchar(100) = NULL,
    @EvaluatOrganizationOther nvarchar(100) = NULL,
    @SatisfiedSample nvarchar(100) = NULL,
    @SatisfiedContentOther nvarchar(100) = NULL,
    @LifeServices nvarchar(100) = NULL,
    @ContradictionsMediateNum nvarchar(100) = NULL,
    @ContractExecution nvarchar(100) = NULL,
    @Satisfaction nvarchar(100) = NULL,
    @CharitableActivities nvarchar(100) = NULL,
    @LastYearCreditRating nvarchar(100) = NULL,
    @RefuseClassification nvarchar(100) = NULL,
    @OldCommunityAddElevator nvarchar(100) = NULL,
    @PublicityFile nvarchar(100) = NULL,
    @WorkListStr nvarchar(max) = '',
    @AwardListStr nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint
    BEGIN TRY
        BEGIN TRAN
        EXEC dbo.Credit_GetReportingMain @MainID, @ResourceID, @UserID, @mid OUTPUT
        IF NOT EXISTS (SELECT 1 FROM CreditOwnerSatisfaction WHERE MainID = @mid)
            INSERT INTO CreditOwnerSatisfaction(MainID) VALUES (@mid)
        UPDATE CreditOwnerSatisfaction SET SatisfiedScore = @SatisfiedScore, EvaluatOrganizationOther = @EvaluatOrganizationOther,
            SatisfiedSample = @SatisfiedSample, SatisfiedContentOther = @SatisfiedContentOther, LifeServices = @LifeServices,
            ContradictionsMediateNum = @ContradictionsMediateNum
        WHERE MainID = @mid
        IF NOT EXISTS (SELECT 1 FROM CreditGoodCreditInfo WHERE MainID = @mid)
            INSERT INTO CreditGoodCreditInfo(MainID) VALUES (@mid)
        UPDATE CreditGoodCreditInfo SET ContractExecution = @ContractExecution, Satisfaction = @Satisfaction,
            CharitableActivities = @CharitableActivities, LastYearCreditRating = @LastYearCreditRating,
            RefuseClassification = @RefuseClassification, OldCommunityAddElevator = @OldCommunityAddElevator, PublicityFile = @PublicityFile
        WHERE MainID = @mid

        DELETE FROM CreditWork WHERE MainID = @mid
        INSERT INTO CreditWork(MainID, WorkName, WorkLevel, WorkDate, WorkFile)
        SELECT @mid, dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2),
            CONVERT(datetime, NULLIF(dbo.Get_StrArrayStrOfIndex(s.F1, '§', 3), '')), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 4)
        FROM dbo.f_splitstr(ISNULL(@WorkListStr, ''), '∝') s
        WHERE LTRIM(RTRIM(s.F1)) <> ''

        DELETE FROM CreditAward WHERE MainID = @mid
        INSERT INTO CreditAward(MainID, AwardName, AwardLevel, AwardDate, AwardFile)
        SELECT @mid, dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2),
            CONVERT(datetime, NULLIF(dbo.Get_StrArrayStrOfIndex(s.F1, '§', 3), '')), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 4)
        FROM dbo.f_splitstr(ISNULL(@AwardListStr, ''), '∝') s
        WHERE LTRIM(RTRIM(s.F1)) <> ''

        EXEC dbo.Credit_SetTableStatus @mid, 5, @Status, @UserID
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    SELECT @mid AS MainID
    RETURN @mid
END
GO

-- 表六：不良信用列表（整体替换，每行记下表的状态）。结果集：MainID
CREATE PROCEDURE dbo.Credit_SaveCreditInfoBadCredit
    @MainID nvarchar(20) = '',
    @ResourceID nvarchar(20) = '',
    @Status int = 0,
    @UserID nvarchar(10) = '',
    @BadCreditListStr nvarchar(max) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint
    BEGIN TRY
        BEGIN TRAN
        EXEC dbo.Credit_GetReportingMain @MainID, @ResourceID, @UserID, @mid OUTPUT
        DELETE FROM CreditBadCredit WHERE MainID = @mid
        INSERT INTO CreditBadCredit(MainID, Status, BadContent, BadDepartment, BadDate, BadFile)
        SELECT @mid, @Status, dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2),
            CONVERT(datetime, NULLIF(dbo.Get_StrArrayStrOfIndex(s.F1, '§', 3), '')), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 4)
        FROM dbo.f_splitstr(ISNULL(@BadCreditListStr, ''), '∝') s
        WHERE LTRIM(RTRIM(s.F1)) <> ''
        EXEC dbo.Credit_SetTableStatus @mid, 6, @Status, @UserID
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    SELECT @mid AS MainID
    RETURN @mid
END
GO

-- 表三：管理项目（@ProjectID 为空新增）。@SonProperty：<Root><Item PropertyType buildArea CostStandard/>…</Root>，
-- 不传时新项目记为 <Root></Root>，已有项目保留原值。结果集：MainID, ProjectID
CREATE PROCEDURE dbo.Credit_SaveCreditInfoProject
    @SonProperty nvarchar(max) = NULL,
    @ProjectID nvarchar(20) = '',
    @MainID nvarchar(20) = '',
    @ResourceID nvarchar(20) = '',
    @Status int = 0,
    @UserID nvarchar(10) = '',
    @Province nvarchar(100) = NULL,
    @City nvarchar(100) = NULL,
    @ProjectName nvarchar(100) = NULL,
    @ContractDeadline nvarchar(100) = NULL,
    @PropertyServiceFeesRate nvarchar(100) = NULL,
    @ChargeMethod nvarchar(100) = NULL,
    @OwnerCommitteeMember nvarchar(100) = NULL,
    @IsInformationDisclosure nvarchar(100) = NULL,
    @IsrefuseClassification nvarchar(100) = NULL,
    @IsPartyOrganization nvarchar(100) = NULL,
    @IsAffordableHousing nvarchar(100) = NULL,
    @IsOldResidentialArea nvarchar(100) = NULL,
    @Honor nvarchar(100) = NULL,
    @HonorFile nvarchar(100) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint, @pid bigint
    SET @pid = CONVERT(bigint, ISNULL(NULLIF(LTRIM(RTRIM(@ProjectID)), ''), '0'))
    BEGIN TRY
        BEGIN TRAN
        EXEC dbo.Credit_GetReportingMain @MainID, @ResourceID, @UserID, @mid OUTPUT
        IF @pid = 0
        BEGIN
            INSERT INTO CreditProject(MainID, ResourceID, SonProperty, Province, City, ProjectName, ContractDeadline, PropertyServiceFeesRate, ChargeMethod,
                OwnerCommitteeMember, IsInformationDisclosure, IsrefuseClassification, IsPartyOrganization, IsAffordableHousing, IsOldResidentialArea,
                Honor, HonorFile)
            VALUES (@mid, NULLIF(@ResourceID, ''), ISNULL(@SonProperty, '<Root></Root>'), @Province, @City, @ProjectName, @ContractDeadline,
                @PropertyServiceFeesRate, @ChargeMethod, @OwnerCommitteeMember, @IsInformationDisclosure, @IsrefuseClassification, @IsPartyOrganization,
                @IsAffordableHousing, @IsOldResidentialArea, @Honor, @HonorFile)
            SET @pid = SCOPE_IDENTITY()
        END
        ELSE
            UPDATE CreditProject SET SonProperty = ISNULL(@SonProperty, SonProperty), Province = @Province, City = @City, ProjectName = @ProjectName,
                ContractDeadline = @ContractDeadline, PropertyServiceFeesRate = @PropertyServiceFeesRate, ChargeMethod = @ChargeMethod,
                OwnerCommitteeMember = @OwnerCommitteeMember, IsInformationDisclosure = @IsInformationDisclosure,
                IsrefuseClassification = @IsrefuseClassification, IsPartyOrganization = @IsPartyOrganization,
                IsAffordableHousing = @IsAffordableHousing, IsOldResidentialArea = @IsOldResidentialArea, Honor = @Honor, HonorFile = @HonorFile
            WHERE ID = @pid AND MainID = @mid
        EXEC dbo.Credit_SetTableStatus @mid, 3, @Status, @UserID
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    SELECT @mid AS MainID, @pid AS ProjectID
    RETURN @pid
END
GO

-- 表三：物业服务项目统计（@Type 1 = 由 CreditProject 计算出的数量、面积和比例）。返回 MainID
CREATE PROCEDURE dbo.Credit_SaveCreditPropertyServiceProjects
    @Type int = 1,
    @MainID nvarchar(20) = '',
    @ResourceID nvarchar(20) = '',
    @Status int = 0,
    @UserID nvarchar(10) = '',
    @ManagerProjectNum int = 0, @ManagerProjectArea decimal(18,2) = 0,
    @HouseProjectNum int = 0, @HouseProjectArea decimal(18,2) = 0,
    @MutipleFloorNum int = 0, @MutipleFloorArea decimal(18,2) = 0,
    @HignFloorNum int = 0, @HighFloorArea decimal(18,2) = 0,
    @SingleFloorNum int = 0, @SingleFloorArea decimal(18,2) = 0,
    @OfficeNum int = 0, @OfficeArea decimal(18,2) = 0,
    @IndustryNum int = 0, @IndustryArea decimal(18,2) = 0,
    @OtherTypeProjectNum int = 0, @OtherTypeProjectArea decimal(18,2) = 0,
    @SchoolNum int = 0, @SchoolArea decimal(18,2) = 0,
    @HospitalNum int = 0, @HospitalArea decimal(18,2) = 0,
    @BusinessNum int = 0, @BusinessArea decimal(18,2) = 0,
    @ArenaNum int = 0, @ArenaArea decimal(18,2) = 0,
    @OtherNum int = 0, @OtherArea decimal(18,2) = 0,
    @SecurityNum int = 0, @SecurityArea decimal(18,2) = 0,
    @OldProjNum int = 0, @OldProjArea decimal(18,2) = 0,
    @statistics_Area decimal(18,2) = 0,
    @statistics_PropertyServiceFeesRate decimal(18,2) = 0,
    @statistics_IsInformationDisclosure decimal(18,2) = 0,
    @statistics_IsrefuseClassification decimal(18,2) = 0,
    @statistics_IsPartyOrganization decimal(18,2) = 0,
    @statistics_IsAffordableHousing decimal(18,2) = 0,
    @statistics_IsOldResidentialArea decimal(18,2) = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint
    BEGIN TRY
        BEGIN TRAN
        EXEC dbo.Credit_GetReportingMain @MainID, @ResourceID, @UserID, @mid OUTPUT
        IF NOT EXISTS (SELECT 1 FROM CreditPropertyServiceProjects WHERE MainID = @mid)
            INSERT INTO CreditPropertyServiceProjects(MainID) VALUES (@mid)
        UPDATE CreditPropertyServiceProjects SET ManagerProjectNum = @ManagerProjectNum, ManagerProjectArea = @ManagerProjectArea,
            HouseProjectNum = @HouseProjectNum, HouseProjectArea = @HouseProjectArea, MutipleFloorNum = @MutipleFloorNum, MutipleFloorArea = @MutipleFloorArea,
            HignFloorNum = @HignFloorNum, HighFloorArea = @HighFloorArea, SingleFloorNum = @SingleFloorNum, SingleFloorArea = @SingleFloorArea,
            OfficeNum = @OfficeNum, OfficeArea = @OfficeArea, IndustryNum = @IndustryNum, IndustryArea = @IndustryArea,
            OtherTypeProjectNum = @OtherTypeProjectNum, OtherTypeProjectArea = @OtherTypeProjectArea, SchoolNum = @SchoolNum, SchoolArea = @SchoolArea,
            HospitalNum = @HospitalNum, HospitalArea = @HospitalArea, BusinessNum = @BusinessNum, BusinessArea = @BusinessArea,
            ArenaNum = @ArenaNum, ArenaArea = @ArenaArea, OtherNum = @OtherNum, OtherArea = @OtherArea,
            SecurityNum = @SecurityNum, SecurityArea = @SecurityArea, OldProjNum = @OldProjNum, OldProjArea = @OldProjArea,
            Statistics_Area = @statistics_Area, Statistics_PropertyServiceFeesRate = @statistics_PropertyServiceFeesRate,
            Statistics_IsInformationDisclosure = @statistics_IsInformationDisclosure, Statistics_IsrefuseClassification = @statistics_IsrefuseClassification,
            Statistics_IsPartyOrganization = @statistics_IsPartyOrganization, Statistics_IsAffordableHousing = @statistics_IsAffordableHousing,
            Statistics_IsOldResidentialArea = @statistics_IsOldResidentialArea
        WHERE MainID = @mid
        EXEC dbo.Credit_SetTableStatus @mid, 3, @Status, @UserID
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    RETURN @mid
END
GO

-- 当前审核人对某申报的权限：一行 AuthCode（''/1 省级/2 中物协，两种都有时为 2），
-- Auth1 可查看自评分，Auth2 可评省级分（申报待省级审核），Auth3 可评中物协分（申报待中物协审核）
CREATE PROCEDURE dbo.Credit_GetUserAuth
    @MainID nvarchar(10),
    @UserID nvarchar(10)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @level int, @rs int
    EXEC dbo.Credit_GetAuditLevel @UserID, @level OUTPUT
    SELECT @rs = ISNULL(ReportingStatus, 5) FROM CreditReportingMain WHERE ID = @MainID
    SELECT CASE WHEN @level >= 2 THEN '2' WHEN @level = 1 THEN '1' ELSE '' END AS AuthCode,
        CASE WHEN @level > 0 THEN 1 ELSE 0 END AS Auth1,
        CASE WHEN @level IN (1, 3) AND @rs = 1 THEN 1 ELSE 0 END AS Auth2,
        CASE WHEN @level >= 2 AND @rs = 2 THEN 1 ELSE 0 END AS Auth3
END
GO

-- 评审列表（别名 a 申报，b 评优活动 WEB_Resource，b1 基本情况）：
-- @AuthCode 1 省级审核人看全部已申报的，2 中物协审核人看省级已通过的；@UserID 须有该权限，否则为空
CREATE PROCEDURE dbo.Credit_CreditReporting_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @AuthCode nvarchar(10) = '',
    @UserID nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @level int, @auth nvarchar(200), @from nvarchar(2000), @sql nvarchar(max)
    EXEC dbo.Credit_GetAuditLevel @UserID, @level OUTPUT
    IF @AuthCode = '1' AND @level IN (1, 3)
        SET @auth = ' and a.ReportingStatus in (1, 2, 3, 4)'
    ELSE IF @AuthCode = '2' AND @level >= 2
        SET @auth = ' and a.ProvinceAuditStatus = 2'
    ELSE
        SET @auth = ' and 1 = 0'
    SET @from = ' from CreditReportingMain a left join WEB_Resource b on a.ResourceID = b.ResourceID'
        + ' left join CreditBasicInfo b1 on a.ID = b1.MainID where 1 = 1' + @auth + ' ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by a.ReportingDate desc, a.ID desc) rowIndex, a.ID, a.ResourceID, b.Title,'
        + ' b1.CompanyName, b1.CorporationCode, a.CreateMemberID, a.ReportingDate, a.ReportingStatus, a.SystemScore, a.ProvinceScore,'
        + ' a.ProvinceAuditStatus, a.ProvinceAuditReamrk, a.ZwxScore, a.ZwxAuditStatus, a.ZwxAuditReamrk, a.CreditRating, a.PublishStatus' + @from
        + ') list where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1))
        + ' order by list.rowIndex; select count(a.ID)' + @from
    EXEC(@sql)
END
GO

-- 评审：@Status 1 评分并通过（Score2_*/Score3_* 按审核人级别取一组，逐条得分与合计），2 通过，3 不通过（须有原因）。
-- 省级通过：ReportingStatus 2；中物协通过：4；不通过：3（退回）。
-- 返回 1；-9010 申报不存在，-9011 不在审核中，-9012 无审核权限，-9013 不通过未填原因（@ErrMsg 为说明）
CREATE PROCEDURE dbo.Credit_AuditCreditReporting
    @ErrMsg nvarchar(50) = '' OUTPUT,
    @ID nvarchar(20),
    @Status int,
    @Remark nvarchar(500) = '',
    @UserID nvarchar(200) = '',
    @Score2_CompanyOperatingYearFile decimal(18,2) = NULL,
    @Score2_CommunityGovernanceFile decimal(18,2) = NULL,
    @Score2_PartyOrganizationFile decimal(18,2) = NULL,
    @Score2_EquipSharedSupportingFacilities decimal(18,2) = NULL,
    @Score2_SmartPropertyPlatform decimal(18,2) = NULL,
    @Score2_CompanyCertificationStatus decimal(18,2) = NULL,
    @Score2_ContingencyManagement decimal(18,2) = NULL,
    @Score2_EmployeeNum decimal(18,2) = NULL,
    @Score2_recieveUndergraduateNum decimal(18,2) = NULL,
    @Score2_setSoldierNum decimal(18,2) = NULL,
    @Score2_recieveHandicappedNum decimal(18,2) = NULL,
    @Score2_EmployeeCertifiedNum decimal(18,2) = NULL,
    @Score2_YearTaxation decimal(18,2) = NULL,
    @Score2_SatisfiedScore decimal(18,2) = NULL,
    @Score2_LifeServices decimal(18,2) = NULL,
    @Score2_ContradictionsMediateNum decimal(18,2) = NULL,
    @Score2_ContractExecution decimal(18,2) = NULL,
    @Score2_Satisfaction decimal(18,2) = NULL,
    @Score2_CharitableActivities decimal(18,2) = NULL,
    @Score2_LastYearCreditRating decimal(18,2) = NULL,
    @Score2_OldCommunityAddElevator decimal(18,2) = NULL,
    @Score2_SecurityNum decimal(18,2) = NULL,
    @Score2_BasicInfo decimal(18,2) = NULL,
    @Score2_PropertyServiceScale decimal(18,2) = NULL,
    @Score2_PropertyServiceFeesRate decimal(18,2) = NULL,
    @Score2_IsInformationDisclosure decimal(18,2) = NULL,
    @Score2_IsrefuseClassification decimal(18,2) = NULL,
    @Score3_CompanyOperatingYearFile decimal(18,2) = NULL,
    @Score3_CommunityGovernanceFile decimal(18,2) = NULL,
    @Score3_PartyOrganizationFile decimal(18,2) = NULL,
    @Score3_EquipSharedSupportingFacilities decimal(18,2) = NULL,
    @Score3_SmartPropertyPlatform decimal(18,2) = NULL,
    @Score3_CompanyCertificationStatus decimal(18,2) = NULL,
    @Score3_ContingencyManagement decimal(18,2) = NULL,
    @Score3_EmployeeNum decimal(18,2) = NULL,
    @Score3_recieveUndergraduateNum decimal(18,2) = NULL,
    @Score3_setSoldierNum decimal(18,2) = NULL,
    @Score3_recieveHandicappedNum decimal(18,2) = NULL,
    @Score3_EmployeeCertifiedNum decimal(18,2) = NULL,
    @Score3_YearTaxation decimal(18,2) = NULL,
    @Score3_SatisfiedScore decimal(18,2) = NULL,
    @Score3_LifeServices decimal(18,2) = NULL,
    @Score3_ContradictionsMediateNum decimal(18,2) = NULL,
    @Score3_ContractExecution decimal(18,2) = NULL,
    @Score3_Satisfaction decimal(18,2) = NULL,
    @Score3_CharitableActivities decimal(18,2) = NULL,
    @Score3_LastYearCreditRating decimal(18,2) = NULL,
    @Score3_OldCommunityAddElevator decimal(18,2) = NULL,
    @Score3_SecurityNum decimal(18,2) = NULL,
    @Score3_BasicInfo decimal(18,2) = NULL,
    @Score3_PropertyServiceScale decimal(18,2) = NULL,
    @Score3_PropertyServiceFeesRate decimal(18,2) = NULL,
    @Score3_IsInformationDisclosure decimal(18,2) = NULL,
    @Score3_IsrefuseClassification decimal(18,2) = NULL,
    @ProvinceWorkStr nvarchar(4000) = '',
    @ProvinceAwardStr nvarchar(4000) = '',
    @ProvinceBadStr nvarchar(4000) = '',
    @Sum_ProvinceWork decimal(18,2) = NULL,
    @Sum_ProvinceAward decimal(18,2) = NULL,
    @Sum_ProvinceBad decimal(18,2) = NULL,
    @ZwxWorkStr nvarchar(4000) = '',
    @ZwxAwardStr nvarchar(4000) = '',
    @ZwxBadStr nvarchar(4000) = '',
    @Sum_ZwxWork decimal(18,2) = NULL,
    @Sum_ZwxAward decimal(18,2) = NULL,
    @Sum_ZwxBad decimal(18,2) = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint, @rs int, @level int, @stage int, @total decimal(18,2)
    SET @ErrMsg = ''
    SELECT @mid = ID, @rs = ISNULL(ReportingStatus, 5) FROM CreditReportingMain WHERE ID = @ID
    IF @mid IS NULL
    BEGIN
        SET @ErrMsg = '申报不存在'
        RETURN -9010
    END
    -- 审核阶段：1 省级，2 中物协
    SET @stage = CASE @rs WHEN 1 THEN 1 WHEN 2 THEN 2 ELSE 0 END
    IF @stage = 0
    BEGIN
        SET @ErrMsg = '该申报不在审核中'
        RETURN -9011
    END
    EXEC dbo.Credit_GetAuditLevel @UserID, @level OUTPUT
    IF (@stage = 1 AND @level NOT IN (1, 3)) OR (@stage = 2 AND @level < 2)
    BEGIN
        SET @ErrMsg = '您没有此申报的审核权限'
        RETURN -9012
    END
    IF @Status = 3 AND LTRIM(RTRIM(ISNULL(@Remark, ''))) = ''
    BEGIN
        SET @ErrMsg = '请填写不通过的原因'
        RETURN -9013
    END
    BEGIN TRY
        BEGIN TRAN
        IF @Status = 1 AND @stage = 1
        BEGIN
            UPDATE CreditBasicInfo SET Score2_CompanyOperatingYearFile = @Score2_CompanyOperatingYearFile WHERE MainID = @mid
            UPDATE CreditPartyBuildingInfo SET Score2_CommunityGovernanceFile = @Score2_CommunityGovernanceFile,
                Score2_PartyOrganizationFile = @Score2_PartyOrganizationFile WHERE MainID = @mid
            UPDATE CreditEquipOperation SET Score2_EquipSharedSupportingFacilities = @Score2_EquipSharedSupportingFacilities WHERE MainID = @mid
            UPDATE CreditInfoconstruction SET Score2_SmartPropertyPlatform = @Score2_SmartPropertyPlatform WHERE MainID = @mid
            UPDATE CreditInstitutionalConstruction SET Score2_CompanyCertificationStatus = @Score2_CompanyCertificationStatus,
                Score2_ContingencyManagement = @Score2_ContingencyManagement WHERE MainID = @mid
            UPDATE CreditPersonnelInfo SET Score2_EmployeeNum = @Score2_EmployeeNum, Score2_recieveUndergraduateNum = @Score2_recieveUndergraduateNum,
                Score2_setSoldierNum = @Score2_setSoldierNum, Score2_recieveHandicappedNum = @Score2_recieveHandicappedNum,
                Score2_EmployeeCertifiedNum = @Score2_EmployeeCertifiedNum WHERE MainID = @mid
            UPDATE CreditStatementOfOperations SET Score2_YearTaxation = @Score2_YearTaxation WHERE MainID = @mid
            UPDATE CreditOwnerSatisfaction SET Score2_SatisfiedScore = @Score2_SatisfiedScore, Score2_LifeServices = @Score2_LifeServices,
                Score2_ContradictionsMediateNum = @Score2_ContradictionsMediateNum WHERE MainID = @mid
            UPDATE CreditGoodCreditInfo SET Score2_ContractExecution = @Score2_ContractExecution, Score2_Satisfaction = @Score2_Satisfaction,
                Score2_CharitableActivities = @Score2_CharitableActivities, Score2_LastYearCreditRating = @Score2_LastYearCreditRating,
                Score2_OldCommunityAddElevator = @Score2_OldCommunityAddElevator WHERE MainID = @mid
            UPDATE CreditPropertyServiceProjects SET Score2_SecurityNum = @Score2_SecurityNum, Score2_BasicInfo = @Score2_BasicInfo,
                Score2_PropertyServiceScale = @Score2_PropertyServiceScale, Score2_PropertyServiceFeesRate = @Score2_PropertyServiceFeesRate,
                Score2_IsInformationDisclosure = @Score2_IsInformationDisclosure, Score2_IsrefuseClassification = @Score2_IsrefuseClassification
            WHERE MainID = @mid
            UPDATE w SET Score2 = CONVERT(decimal(18,2), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2))
            FROM CreditWork w INNER JOIN dbo.f_splitstr(ISNULL(@ProvinceWorkStr, ''), '∝') s ON w.ID = dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1)
            WHERE w.MainID = @mid
            UPDATE w SET Score2 = CONVERT(decimal(18,2), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2))
            FROM CreditAward w INNER JOIN dbo.f_splitstr(ISNULL(@ProvinceAwardStr, ''), '∝') s ON w.ID = dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1)
            WHERE w.MainID = @mid
            UPDATE w SET Score2 = CONVERT(decimal(18,2), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2))
            FROM CreditBadCredit w INNER JOIN dbo.f_splitstr(ISNULL(@ProvinceBadStr, ''), '∝') s ON w.ID = dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1)
            WHERE w.MainID = @mid
            -- 合计：各项得分 + 工作荣誉 + 奖励 - 不良信用扣分
            SET @total = ISNULL(@Score2_CompanyOperatingYearFile, 0) + ISNULL(@Score2_CommunityGovernanceFile, 0) + ISNULL(@Score2_PartyOrganizationFile, 0)
                + ISNULL(@Score2_EquipSharedSupportingFacilities, 0) + ISNULL(@Score2_SmartPropertyPlatform, 0) + ISNULL(@Score2_CompanyCertificationStatus, 0)
                + ISNULL(@Score2_ContingencyManagement, 0) + ISNULL(@Score2_EmployeeNum, 0) + ISNULL(@Score2_recieveUndergraduateNum, 0)
                + ISNULL(@Score2_setSoldierNum, 0) + ISNULL(@Score2_recieveHandicappedNum, 0) + ISNULL(@Score2_EmployeeCertifiedNum, 0)
                + ISNULL(@Score2_YearTaxation, 0) + ISNULL(@Score2_SatisfiedScore, 0) + ISNULL(@Score2_LifeServices, 0)
                + ISNULL(@Score2_ContradictionsMediateNum, 0) + ISNULL(@Score2_ContractExecution, 0) + ISNULL(@Score2_Satisfaction, 0)
                + ISNULL(@Score2_CharitableActivities, 0) + ISNULL(@Score2_LastYearCreditRating, 0) + ISNULL(@Score2_OldCommunityAddElevator, 0)
                + ISNULL(@Score2_SecurityNum, 0) + ISNULL(@Score2_BasicInfo, 0) + ISNULL(@Score2_PropertyServiceScale, 0)
                + ISNULL(@Score2_PropertyServiceFeesRate, 0) + ISNULL(@Score2_IsInformationDisclosure, 0) + ISNULL(@Score2_IsrefuseClassification, 0)
                + ISNULL(@Sum_ProvinceWork, 0) + ISNULL(@Sum_ProvinceAward, 0) - ISNULL(@Sum_ProvinceBad, 0)
            UPDATE CreditReportingMain SET Score2_CreditWork = @Sum_ProvinceWork, Score2_CreditAward = @Sum_ProvinceAward,
                Score2_CreditBadCredit = @Sum_ProvinceBad, ProvinceScore = @total
            WHERE ID = @mid
        END
        IF @Status = 1 AND @stage = 2
        BEGIN
            UPDATE CreditBasicInfo SET Score3_CompanyOperatingYearFile = @Score3_CompanyOperatingYearFile WHERE MainID = @mid
            UPDATE CreditPartyBuildingInfo SET Score3_CommunityGovernanceFile = @Score3_CommunityGovernanceFile,
                Score3_PartyOrganizationFile = @Score3_PartyOrganizationFile WHERE MainID = @mid
            UPDATE CreditEquipOperation SET Score3_EquipSharedSupportingFacilities = @Score3_EquipSharedSupportingFacilities WHERE MainID = @mid
            UPDATE CreditInfoconstruction SET Score3_SmartPropertyPlatform = @Score3_SmartPropertyPlatform WHERE MainID = @mid
            UPDATE CreditInstitutionalConstruction SET Score3_CompanyCertificationStatus = @Score3_CompanyCertificationStatus,
                Score3_ContingencyManagement = @Score3_ContingencyManagement WHERE MainID = @mid
            UPDATE CreditPersonnelInfo SET Score3_EmployeeNum = @Score3_EmployeeNum, Score3_recieveUndergraduateNum = @Score3_recieveUndergraduateNum,
                Score3_setSoldierNum = @Score3_setSoldierNum, Score3_recieveHandicappedNum = @Score3_recieveHandicappedNum,
                Score3_EmployeeCertifiedNum = @Score3_EmployeeCertifiedNum WHERE MainID = @mid
            UPDATE CreditStatementOfOperations SET Score3_YearTaxation = @Score3_YearTaxation WHERE MainID = @mid
            UPDATE CreditOwnerSatisfaction SET Score3_SatisfiedScore = @Score3_SatisfiedScore, Score3_LifeServices = @Score3_LifeServices,
                Score3_ContradictionsMediateNum = @Score3_ContradictionsMediateNum WHERE MainID = @mid
            UPDATE CreditGoodCreditInfo SET Score3_ContractExecution = @Score3_ContractExecution, Score3_Satisfaction = @Score3_Satisfaction,
                Score3_CharitableActivities = @Score3_CharitableActivities, Score3_LastYearCreditRating = @Score3_LastYearCreditRating,
                Score3_OldCommunityAddElevator = @Score3_OldCommunityAddElevator WHERE MainID = @mid
            UPDATE CreditPropertyServiceProjects SET Score3_SecurityNum = @Score3_SecurityNum, Score3_BasicInfo = @Score3_BasicInfo,
                Score3_PropertyServiceScale = @Score3_PropertyServiceScale, Score3_PropertyServiceFeesRate = @Score3_PropertyServiceFeesRate,
                Score3_IsInformationDisclosure = @Score3_IsInformationDisclosure, Score3_IsrefuseClassification = @Score3_IsrefuseClassification
            WHERE MainID = @mid
            UPDATE w SET Score3 = CONVERT(decimal(18,2), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2))
            FROM CreditWork w INNER JOIN dbo.f_splitstr(ISNULL(@ZwxWorkStr, ''), '∝') s ON w.ID = dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1)
            WHERE w.MainID = @mid
            UPDATE w SET Score3 = CONVERT(decimal(18,2), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2))
            FROM CreditAward w INNER JOIN dbo.f_splitstr(ISNULL(@ZwxAwardStr, ''), '∝') s ON w.ID = dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1)
            WHERE w.MainID = @mid
            UPDATE w SET Score3 = CONVERT(decimal(18,2), dbo.Get_StrArrayStrOfIndex(s.F1, '§', 2))
            FROM CreditBadCredit w INNER JOIN dbo.f_splitstr(ISNULL(@ZwxBadStr, ''), '∝') s ON w.ID = dbo.Get_StrArrayStrOfIndex(s.F1, '§', 1)
            WHERE w.MainID = @mid
            SET @total = ISNULL(@Score3_CompanyOperatingYearFile, 0) + ISNULL(@Score3_CommunityGovernanceFile, 0) + ISNULL(@Score3_PartyOrganizationFile, 0)
                + ISNULL(@Score3_EquipSharedSupportingFacilities, 0) + ISNULL(@Score3_SmartPropertyPlatform, 0) + ISNULL(@Score3_CompanyCertificationStatus, 0)
                + ISNULL(@Score3_ContingencyManagement, 0) + ISNULL(@Score3_EmployeeNum, 0) + ISNULL(@Score3_recieveUndergraduateNum, 0)
                + ISNULL(@Score3_setSoldierNum, 0) + ISNULL(@Score3_recieveHandicappedNum, 0) + ISNULL(@Score3_EmployeeCertifiedNum, 0)
                + ISNULL(@Score3_YearTaxation, 0) + ISNULL(@Score3_SatisfiedScore, 0) + ISNULL(@Score3_LifeServices, 0)
                + ISNULL(@Score3_ContradictionsMediateNum, 0) + ISNULL(@Score3_ContractExecution, 0) + ISNULL(@Score3_Satisfaction, 0)
                + ISNULL(@Score3_CharitableActivities, 0) + ISNULL(@Score3_LastYearCreditRating, 0) + ISNULL(@Score3_OldCommunityAddElevator, 0)
                + ISNULL(@Score3_SecurityNum, 0) + ISNULL(@Score3_BasicInfo, 0) + ISNULL(@Score3_PropertyServiceScale, 0)
                + ISNULL(@Score3_PropertyServiceFeesRate, 0) + ISNULL(@Score3_IsInformationDisclosure, 0) + ISNULL(@Score3_IsrefuseClassification, 0)
                + ISNULL(@Sum_ZwxWork, 0) + ISNULL(@Sum_ZwxAward, 0) - ISNULL(@Sum_ZwxBad, 0)
            UPDATE CreditReportingMain SET Score3_CreditWork = @Sum_ZwxWork, Score3_CreditAward = @Sum_ZwxAward,
                Score3_CreditBadCredit = @Sum_ZwxBad, ZwxScore = @total
            WHERE ID = @mid
        END
        IF @stage = 1
            UPDATE CreditReportingMain SET ProvinceAuditStatus = CASE WHEN @Status = 3 THEN 3 ELSE 2 END, ProvinceAuditReamrk = @Remark,
                ProvinceAuditUser = @UserID, ProvinceAuditDate = GETDATE(), ReportingStatus = CASE WHEN @Status = 3 THEN 3 ELSE 2 END
            WHERE ID = @mid
        ELSE
            UPDATE CreditReportingMain SET ZwxAuditStatus = CASE WHEN @Status = 3 THEN 3 ELSE 2 END, ZwxAuditReamrk = @Remark,
                ZwxAuditUser = @UserID, ZwxAuditDate = GETDATE(), ReportingStatus = CASE WHEN @Status = 3 THEN 3 ELSE 4 END
            WHERE ID = @mid
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        SET @ErrMsg = LEFT(ERROR_MESSAGE(), 50)
        RETURN -9014
    END CATCH
    RETURN 1
END
GO

-- 评审完成的成绩（别名 a 申报，b 评优活动，b1 基本情况）；按中物协得分从高到低
CREATE PROCEDURE dbo.Credit_CreditScoreRelease_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    SET @from = ' from CreditReportingMain a left join WEB_Resource b on a.ResourceID = b.ResourceID'
        + ' left join CreditBasicInfo b1 on a.ID = b1.MainID where a.ReportingStatus = 4 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by a.ZwxScore desc, a.ID) rowIndex, a.ID, a.ResourceID, b.Title, b1.CompanyName,'
        + ' a.ReportingDate, a.SystemScore, a.ProvinceScore, a.ZwxScore, a.ZwxAuditDate, a.CreditRating, a.PublishStatus, a.PublishDate' + @from
        + ') list where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1))
        + ' order by list.rowIndex; select count(a.ID)' + @from
    EXEC(@sql)
END
GO

-- 已发布（公示）的评优结果（别名 a 申报，b 评优活动，b1 基本情况）
CREATE PROCEDURE dbo.Credit_CreditPublicity_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    IF LTRIM(RTRIM(ISNULL(@OrderBy, ''))) = '' SET @OrderBy = 'a.PublishDate desc'
    SET @from = ' from CreditReportingMain a left join WEB_Resource b on a.ResourceID = b.ResourceID'
        + ' left join CreditBasicInfo b1 on a.ID = b1.MainID where a.PublishStatus = 1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ', a.ID) rowIndex, a.ID, a.ResourceID, b.Title, b1.CompanyName,'
        + ' a.ZwxScore, a.CreditRating, a.PublishDate' + @from
        + ') list where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1))
        + ' order by list.rowIndex; select count(a.ID)' + @from
    EXEC(@sql)
END
GO
