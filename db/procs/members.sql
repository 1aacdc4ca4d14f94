-- 会员、从业人员、资料征订的存储过程（Member.cs、MemberPracticing.cs、MaterialOrder.cs 调用）

-- 会员高级查询：按页返回（PageIndex 从 0 起）及总数；别名同 Member.Query（A 会员，b 学历，c 职务，d 专业，e 证书）
CREATE PROCEDURE dbo.Register_Member_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'A.ID desc'
    SET @from = N' From Register_Member A
 Left Join System_ParamValue b on a.Education = b.ParamValueID and b.ParamTypeID = ''5''
 Left Join System_ParamValue c on a.JobTitle = c.ParamValueID and c.ParamTypeID = ''10400501''
 Left Join System_ParamValue d on a.Major = d.ParamValueID and d.ParamTypeID = ''10400562''
 Left Join System_ParamValue e on a.Certificate = e.ParamValueID and e.ParamTypeID = ''10601503''
 Where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = N'select * from (select row_number() over(order by ' + @OrderBy + N') rowIndex, a.*, convert(varchar(10),a.CertificateDate,102) CertificateDateYYMMDD,
 case when a.IsMember = 1 then N''会员单位'' else N''非会员单位'' end IsMemberName,
 case when a.MemberType = 1 then N''企业'' else N''个人'' end MemberTypeName,
 case a.QualificationLevel when 1 then N''一级'' when 2 then N''二级'' when 3 then N''三级'' end QualificationLevelName,
 case a.Major when 0 then a.OtherMajor else d.ParamValueName end MajorName,
 b.ParamValueName EducationName, e.ParamValueName CertificateName,
 case a.JobTitle when 0 then a.OtherJobTitle else c.ParamValueName end JobTitleName' + @from + N') list
 where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1)) + N' order by list.rowIndex;
 select count(1)' + @from
    EXEC(@sql)
END
GO

-- 报名统计报表：每名学员一行；别名同 Member.GetMemberMobile（a 学员，b 会员，c 报名班级，d 培训班，e 报名），
-- map 培训班的报表设置，a2 报名单位的入会状态；@OrderBy 含 Order by
CREATE PROCEDURE dbo.Register_MemberRegister_QueryForReport
    @Condition nvarchar(2000) = '',
    @OrderBy nvarchar(800) = ''
AS
BEGIN
    DECLARE @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = ' Order by e.RegisterID'
    SET @sql = N'select e.ID MemberRegisterID, e.RegisterID, e.RegisterDate, e.Status, e.Content, e.ShouldBalance, e.ActuralBalance,
 d.ID TrainingClassID, d.TrainingClassName, b.ID MemberID, b.MemberName, b.Sex, b.Mobile, b.CardID, b.Email, b.EntName, b.EntAddress,
 a.ID StudentID, a.MealsStr, a.IsHotel, isnull(a2.MemberType, 1) MemberType
 from Register_TrainingClassStudent a
 join Register_Member b on a.MemberID = b.ID
 join Register_MemberRegisterTrainingClass c on a.MemberRegisterTrainingClassID = c.ID
 join Register_TrainingClass d on c.TrainingClassID = d.ID
 join Register_MemberRegister e on c.MemberRegisterID = e.ID
 left join Register_ReportPrintMap map on map.ResourceID = d.ResourceID
 left join Register_CompanyMember a1 on a1.MemberID = e.MemberID
 left join Register_CompanyMember_Status a2 on a2.ID = a1.StatusID
 where 1=1 ' + ISNULL(@Condition, '') + @OrderBy
    EXEC(@sql)
END
GO

-- 按法定代表人或总经理姓名找回密码：对上则返回加密的密码（列 Password）
CREATE PROCEDURE dbo.Register_Member_RetakePwd
    @ErrMsg nvarchar(500) = '' OUTPUT,
    @RegisterID varchar(50),
    @corporation varchar(50) = '',
    @generalManager varchar(20) = ''
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_Member m JOIN Register_CompanyMember c ON c.MemberID = m.ID
                   WHERE m.RegisterID = @RegisterID
                     AND ((ISNULL(@corporation, '') <> '' AND c.Corporation = @corporation)
                       OR (ISNULL(@generalManager, '') <> '' AND c.GeneralManager = @generalManager)))
    BEGIN
        SET @ErrMsg = N'输入的账号和管理人员姓名不匹配'
        RETURN -9010
    END
    SELECT TOP 1 m.ID, m.RegisterID, m.PassWord AS Password FROM Register_Member m WHERE m.RegisterID = @RegisterID
    RETURN 1
END
GO

-- 修改会员手机号：手机号已被其他账号使用则不改
CREATE PROCEDURE dbo.Register_Member_ByPhoneUp
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @ID bigint,
    @Mobile varchar(50)
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_Member WHERE ID = @ID)
    BEGIN
        SET @ErrMsg = N'账号不存在'
        RETURN -9011
    END
    IF EXISTS (SELECT 1 FROM Register_Member WHERE Mobile = @Mobile AND ID <> @ID)
    BEGIN
        SET @ErrMsg = N'该手机号已被其他账号使用'
        RETURN -9010
    END
    UPDATE Register_Member SET Mobile = @Mobile WHERE ID = @ID
    RETURN 1
END
GO

-- 从业人员及其培训、考核、荣誉、不良记录、待审核记录（6 个结果集）
CREATE PROCEDURE dbo.Practicing_GetListByID
    @ID nvarchar(50)
AS
BEGIN
    SELECT p.*, m.RegisterID, m.MemberName, m.MemberType, m.Sex, m.CardID AS PostTitle, m.Mobile
    FROM Register_Practicing p LEFT JOIN Register_Member m ON m.ID = p.MemberID WHERE p.ID = @ID
    SELECT * FROM Register_Practicing_Train WHERE PractID = @ID ORDER BY TrainDate DESC
    SELECT * FROM Register_Practicing_Contest WHERE PractID = @ID ORDER BY ContestDate DESC
    SELECT * FROM Register_Practicing_Honor WHERE PractID = @ID ORDER BY HonorDate DESC
    SELECT * FROM Register_Practicing_BadNews WHERE PractID = @ID ORDER BY BadNewsDate DESC
    SELECT * FROM Register_Practicing_Temp WHERE PractID = @ID AND ISNULL(Status, 0) = 0 ORDER BY ID
END
GO

-- 按条件（"名_值§名_值"，每项一个参数，未给的不限）查从业人员
CREATE PROCEDURE dbo.Practicing_GetListByCondition
    @Name nvarchar(50) = '',
    @UserIdent nvarchar(50) = '',
    @CompanyName nvarchar(50) = '',
    @Mobile nvarchar(50) = '',
    @MemberType nvarchar(50) = ''
AS
BEGIN
    SELECT p.*, m.RegisterID, m.MemberName, m.MemberType, m.Sex, m.CardID AS PostTitle, m.Mobile
    FROM Register_Practicing p LEFT JOIN Register_Member m ON m.ID = p.MemberID
    WHERE (ISNULL(@Name, '') = '' OR p.Name LIKE '%' + @Name + '%')
      AND (ISNULL(@UserIdent, '') = '' OR p.UserIdent = @UserIdent)
      AND (ISNULL(@CompanyName, '') = '' OR p.CompanyName LIKE '%' + @CompanyName + '%')
      AND (ISNULL(@Mobile, '') = '' OR m.Mobile = @Mobile)
      AND (ISNULL(@MemberType, '') = '' OR m.MemberType = @MemberType)
    ORDER BY p.ID DESC
END
GO

-- 用户选择服务：1 订阅（当前征订的订单），2 入会（入会申请）；已有的不重复建
CREATE PROCEDURE dbo.Register_MemberSetService
    @MemberID bigint,
    @ServiceIndex smallint
AS
BEGIN
    DECLARE @OrderID bigint
    IF NOT EXISTS (SELECT 1 FROM Register_Member WHERE ID = @MemberID) RETURN -1
    IF @ServiceIndex = 1
    BEGIN
        SELECT TOP 1 @OrderID = ID FROM Register_MaterialOrder
        WHERE LimitDate IS NULL OR LimitDate >= CONVERT(varchar(10), GETDATE(), 120) ORDER BY CreateDate DESC, ID DESC
        IF @OrderID IS NULL RETURN -2
        IF NOT EXISTS (SELECT 1 FROM Register_MaterialOrderBook WHERE MaterialOrderID = @OrderID AND MemberID = @MemberID)
            INSERT INTO Register_MaterialOrderBook(MaterialOrderID, MemberID, CompanyName, Phone, EMail, BookNum, MaterialType, PayStatus, CreateDate)
            SELECT @OrderID, ID, ISNULL(WorkCompany, MemberName), Mobile, Email, 1, 0, 0, GETDATE() FROM Register_Member WHERE ID = @MemberID
        RETURN 1
    END
    IF @ServiceIndex = 2
    BEGIN
        IF NOT EXISTS (SELECT 1 FROM Register_CompanyMember_Status WHERE MemberID = @MemberID)
            INSERT INTO Register_CompanyMember_Status(MemberID, status, CreateDate) VALUES(@MemberID, 1, GETDATE())
        RETURN 1
    END
    RETURN -1
END
GO
