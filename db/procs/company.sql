-- 企业会员：入会申请与审核、理事自荐、会费、审核记录（SQL Server 存储过程）
-- 状态（Register_CompanyMember_Status.status）：0 待提交，1 已提交待网上初审，2 网上初审未通过，3 初审通过待资料审核，
--   4 资料审核未通过，5 资料审核通过待收会费，6 已入会，7 已退会
-- 自荐状态（Register_CompanyMemberRecommen.status）：0 未提交，1 已提交待初审，2 初审未通过，3 待上传自荐表，
--   4 待理事会讨论，5 理事会未通过，6 待缴会费，7 已收会费
-- 审核记录 StatusType：1 入会申请（Register_CompanyMember_Status），2 理事自荐（Register_CompanyMemberRecommen）

-- 只有存储过程使用的表：审核记录
CREATE TABLE dbo.Register_CompanyMember_StatusLog (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    StatusID bigint NULL,
    StatusType int NULL,
    [Status] int NULL,
    CheckUserID bigint NULL,
    CheckRemark nvarchar(1024) NULL,
    CheckDate datetime NULL DEFAULT (getdate())
)
GO

-- 记一条（或逗号分隔的多条）审核记录
CREATE PROCEDURE dbo.Register_CompanyMember_StatusLog_Save
    @StatusIDs nvarchar(max),
    @StatusType int,
    @Status int,
    @CheckUserID bigint = 0,
    @CheckRemark nvarchar(1024) = ''
AS
BEGIN
    INSERT INTO Register_CompanyMember_StatusLog(StatusID, StatusType, [Status], CheckUserID, CheckRemark, CheckDate)
    SELECT CONVERT(bigint, F1), @StatusType, @Status, ISNULL(@CheckUserID, 0), ISNULL(@CheckRemark, ''), GETDATE()
    FROM dbo.f_splitstr(@StatusIDs, ',') WHERE LTRIM(RTRIM(F1)) <> ''
    RETURN 1
END
GO

-- 审核记录分页：a 审核记录，u 审核人
CREATE PROCEDURE dbo.Register_CompanyMember_StatusLog_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = ' from Register_CompanyMember_StatusLog a left join System_Users u on a.CheckUserID=u.UserID where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') RowIndex, a.*, u.UserName CheckUserName' + @from
        + ') t where t.RowIndex between ' + CONVERT(varchar(20), @PageIndex * @PageSize + 1) + ' and ' + CONVERT(varchar(20), (@PageIndex + 1) * @PageSize)
        + ' order by t.RowIndex; select count(1)' + @from
    EXEC(@sql)
END
GO

-- 入会申请分页（与 CompanyMember_Status.Get 同样的别名：a 状态，a1 会员单位，b 会员，c 会费，a6/a7/a8 审核人，p 会费标准）
CREATE PROCEDURE dbo.Register_CompanyMember_Status_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = ' from Register_CompanyMember_Status a
        left join Register_CompanyMember a1 on a.ID=a1.StatusID
        left join Register_Member b on b.ID=a.MemberID
        left join Register_CompanyMemberFee c on a.FeeID=c.ID
        left join System_Users a6 on a.CheckerUserID=a6.UserID
        left join System_Users a7 on a.Checker2UserID=a7.UserID
        left join System_Users a8 on a.QuitUserID=a8.UserID
        left join System_ParamValue p on p.ParamTypeID=''105511'' and p.ParamValueID=a.MemberType
        where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') RowIndex, a.*, a1.ID CompanyMemberID, b.MemberName, a1.CompanyName,'
        + ' a6.UserName CheckerUserName, a7.UserName Checker2UserName, a8.UserName QuitUserName, ISNULL(p.ParamValue,0) FeePrice, c.FeeYear, c.Cost' + @from
        + ') t where t.RowIndex between ' + CONVERT(varchar(20), @PageIndex * @PageSize + 1) + ' and ' + CONVERT(varchar(20), (@PageIndex + 1) * @PageSize)
        + ' order by t.RowIndex; select count(1)' + @from
    EXEC(@sql)
END
GO

CREATE PROCEDURE dbo.Register_CompanyMember_Status_GetByQueryCount
    @Condition nvarchar(1000) = ''
AS
BEGIN
    DECLARE @sql nvarchar(max)
    SET @sql = 'select count(1) from Register_CompanyMember_Status a
        left join Register_CompanyMember a1 on a.ID=a1.StatusID
        left join Register_Member b on b.ID=a.MemberID
        left join Register_CompanyMemberFee c on a.FeeID=c.ID
        where 1=1 ' + ISNULL(@Condition, '')
    EXEC(@sql)
END
GO

-- 湖北（武汉协会）会员：同 Register_CompanyMember_Status_GetByQuery，只取武汉协会的注册类型
CREATE PROCEDURE dbo.Register_CompanyMember_Status_GetWuhQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @where nvarchar(max)
    SET @where = ' and a.RegisterType in (''武汉协会个人会员'',''武汉协会物业企业'',''武汉协会关联单位'')' + ISNULL(@Condition, '')
    EXEC dbo.Register_CompanyMember_Status_GetByQuery @PageIndex, @PageSize, @where, @OrderBy
END
GO

-- 入会申请提交：只有待提交、审核未通过的申请可以提交；@Type 为填写方式（FillType）
CREATE PROCEDURE dbo.Register_CompanyMember_Status_Submit
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @StatusIDs nvarchar(max),
    @status tinyint = 1,
    @CheckerUserID bigint = 0,
    @Type tinyint = 0
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM dbo.f_splitstr(@StatusIDs, ',') WHERE LTRIM(RTRIM(F1)) <> '')
    BEGIN
        SET @ErrMsg = '请选择要提交的申请'
        RETURN -9010
    END
    IF EXISTS (SELECT 1 FROM dbo.f_splitstr(@StatusIDs, ',') s LEFT JOIN Register_CompanyMember_Status a ON a.ID = CONVERT(bigint, s.F1)
               WHERE LTRIM(RTRIM(s.F1)) <> '' AND (a.ID IS NULL OR ISNULL(a.[status], 0) NOT IN (0, 2, 4)))
    BEGIN
        SET @ErrMsg = '只有待提交或审核未通过的申请可以提交'
        RETURN -9011
    END
    UPDATE Register_CompanyMember_Status SET [status] = @status, SubmitDate = GETDATE(), FillType = @Type
    WHERE ID IN (SELECT CONVERT(bigint, F1) FROM dbo.f_splitstr(@StatusIDs, ',') WHERE LTRIM(RTRIM(F1)) <> '')
    EXEC dbo.Register_CompanyMember_StatusLog_Save @StatusIDs = @StatusIDs, @StatusType = 1, @Status = @status, @CheckUserID = @CheckerUserID, @CheckRemark = '提交申请'
    RETURN 1
END
GO

-- 删除入会申请（已入会的不能删除）及其审核记录
CREATE PROCEDURE dbo.Register_CompanyMember_Status_Delete
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @IDs nvarchar(2000),
    @UserID bigint = 0
AS
BEGIN
    IF EXISTS (SELECT 1 FROM Register_CompanyMember_Status WHERE [status] = 6
               AND ID IN (SELECT CONVERT(bigint, F1) FROM dbo.f_splitstr(@IDs, ',') WHERE LTRIM(RTRIM(F1)) <> ''))
    BEGIN
        SET @ErrMsg = '已入会的会员不能删除'
        RETURN -9010
    END
    DELETE FROM Register_CompanyMember_StatusLog WHERE StatusType = 1
        AND StatusID IN (SELECT CONVERT(bigint, F1) FROM dbo.f_splitstr(@IDs, ',') WHERE LTRIM(RTRIM(F1)) <> '')
    DELETE FROM Register_CompanyMember_Status
    WHERE ID IN (SELECT CONVERT(bigint, F1) FROM dbo.f_splitstr(@IDs, ',') WHERE LTRIM(RTRIM(F1)) <> '')
    RETURN 1
END
GO

-- 审核一步：@stepID 1 网上初审（1 → 2/3），2 资料审核（3 → 4/5）
CREATE PROCEDURE dbo.Register_CompanyMember_Audit
    @ErrMsg nvarchar(50) = '' OUTPUT,
    @statusID bigint,
    @stepID int,
    @Status int,
    @AuditRemark nvarchar(500) = '',
    @checkerDate datetime = NULL,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @current int
    SELECT @current = [status] FROM Register_CompanyMember_Status WHERE ID = @statusID
    IF @current IS NULL
    BEGIN
        SET @ErrMsg = '入会申请不存在'
        RETURN -9010
    END
    IF NOT ((@stepID = 1 AND @current = 1 AND @Status IN (2, 3)) OR (@stepID = 2 AND @current = 3 AND @Status IN (4, 5)))
    BEGIN
        SET @ErrMsg = '申请的当前状态不能做这一步审核'
        RETURN -9011
    END
    IF @stepID = 1
        UPDATE Register_CompanyMember_Status SET [status] = @Status, CheckerUserID = @UserID, CheckerDate = ISNULL(@checkerDate, GETDATE()), AuditRemark = @AuditRemark
        WHERE ID = @statusID
    ELSE
        UPDATE Register_CompanyMember_Status SET [status] = @Status, Checker2UserID = @UserID, Checker2Date = ISNULL(@checkerDate, GETDATE()), AuditRemark = @AuditRemark
        WHERE ID = @statusID
    EXEC dbo.Register_CompanyMember_StatusLog_Save @StatusIDs = @statusID, @StatusType = 1, @Status = @Status, @CheckUserID = @UserID, @CheckRemark = @AuditRemark
    RETURN 1
END
GO

-- 退会
CREATE PROCEDURE dbo.Register_CompanyMember_Quit
    @StatusID bigint,
    @Status tinyint = 7,
    @AuditRemark nvarchar(500) = '',
    @UserID bigint = 0
AS
BEGIN
    UPDATE Register_CompanyMember_Status SET [status] = @Status, QuitUserID = @UserID, QuitDate = GETDATE(), QuitMemberReason = @AuditRemark
    WHERE ID = @StatusID
    IF @@ROWCOUNT = 0 RETURN -1
    EXEC dbo.Register_CompanyMember_StatusLog_Save @StatusIDs = @StatusID, @StatusType = 1, @Status = @Status, @CheckUserID = @UserID, @CheckRemark = @AuditRemark
    RETURN 1
END
GO

-- 会员证书寄送：@IsExpress=1 时登记（@ExpressID>0 则修改）快递记录（RecordType 1，FromId 为状态ID）
CREATE PROCEDURE dbo.Register_CompanyMember_SendExp
    @StatusID bigint,
    @MemberNo nvarchar(50) = '',
    @IsSend int = 1,
    @IsExpress int = 0,
    @ExpressID bigint = 0,
    @ExpressNo nvarchar(50) = '',
    @ExpressCompany nvarchar(50) = '',
    @ExpressDate datetime = NULL,
    @AcceptName nvarchar(50) = '',
    @AcceptAddress nvarchar(1000) = '',
    @UserID bigint = 0,
    @ExpressRemark nvarchar(500) = ''
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_CompanyMember_Status WHERE ID = @StatusID) RETURN -1
    IF @IsExpress = 1
    BEGIN
        IF ISNULL(@ExpressID, 0) > 0
            UPDATE Register_ExpressRecord SET ExpressNo = @ExpressNo, ExpressCompany = @ExpressCompany, ExpressDate = @ExpressDate,
                AcceptName = @AcceptName, AcceptAddress = @AcceptAddress WHERE ID = @ExpressID
        ELSE
        BEGIN
            INSERT INTO Register_ExpressRecord(Title, ExpressNo, ExpressCompany, ExpressDate, AcceptName, AcceptAddress, MemberID, CreateUserID, CreateDate, RecordType, FromId)
            SELECT '会员证书', @ExpressNo, @ExpressCompany, @ExpressDate, @AcceptName, @AcceptAddress, MemberID, @UserID, GETDATE(), 1, @StatusID
            FROM Register_CompanyMember_Status WHERE ID = @StatusID
            SET @ExpressID = SCOPE_IDENTITY()
        END
    END
    UPDATE Register_CompanyMember_Status SET MemberNo = @MemberNo, IsSend = @IsSend, ExpressID = CASE WHEN @IsExpress = 1 THEN @ExpressID ELSE 0 END,
        ExpressRemark = @ExpressRemark
    WHERE ID = @StatusID
    RETURN 1
END
GO

-- 总会定级：@StatusIDs 为已收会费（status 7）的自荐ID；会员升为理事（5）/常务理事（6）单位
CREATE PROCEDURE dbo.Register_CompanyMemberRecommen_General
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @StatusIDs nvarchar(max),
    @UserID bigint = 0
AS
BEGIN
    IF EXISTS (SELECT 1 FROM dbo.f_splitstr(@StatusIDs, ',') s LEFT JOIN Register_CompanyMemberRecommen r ON r.ID = CONVERT(bigint, s.F1)
               WHERE LTRIM(RTRIM(s.F1)) <> '' AND (r.ID IS NULL OR r.[status] <> 7))
    BEGIN
        SET @ErrMsg = '只有已收会费的自荐可以定级'
        RETURN -9010
    END
    UPDATE a SET a.MemberType = r.MemberType, a.GeneralStatus = 1,
        a.CouncilID = CASE WHEN r.MemberType = 5 THEN r.ID ELSE 0 END,
        a.EexCouncilID = CASE WHEN r.MemberType = 6 THEN r.ID ELSE 0 END,
        a.LiMemberDate = CASE WHEN r.MemberType = 5 THEN GETDATE() ELSE a.LiMemberDate END,
        a.CLiMemberDate = CASE WHEN r.MemberType = 6 THEN GETDATE() ELSE a.CLiMemberDate END
    FROM Register_CompanyMember_Status a
        JOIN Register_CompanyMemberRecommen r ON r.MemberID = a.MemberID
    WHERE r.ID IN (SELECT CONVERT(bigint, F1) FROM dbo.f_splitstr(@StatusIDs, ',') WHERE LTRIM(RTRIM(F1)) <> '')
    RETURN 1
END
GO

-- 理事自荐分页（与 CompanyMemberRecommen.GetRecommenByCondition 同样的别名：A 自荐，F 状态，C 会员，D 会员单位）
CREATE PROCEDURE dbo.Register_CompanyMemberRecommen_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'A.CreateDate desc'
    SET @from = ' from Register_CompanyMemberRecommen A
        join Register_CompanyMember_Status F on A.ID = F.CouncilID or A.ID = F.EexCouncilID
        left join Register_Member C on A.MemberID = C.ID
        left join Register_CompanyMember D on A.MemberID = D.MemberID
        left join System_ParamValue A1 on A1.ParamTypeID=''10400501'' and A1.ParamValue=CONVERT(varchar(10), A.JobTitle)
        left join System_Users b on A.CheckerUserID=b.UserID
        left join System_Users b1 on A.CheckerUserID2=b1.UserID
        where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') RowIndex, A.*, C.MemberName, D.ConstructionQuality, D.ID CompanyMemberID,'
        + ' b.UserName CheckerUserName, b1.UserName CheckerUserName2, F.CouncilID, F.EexCouncilID,'
        + ' case D.ConstructionQuality when 1 then ''一级'' when 2 then ''二级'' when 3 then ''三级'' else ''其他'' end ConstructionQualityName,'
        + ' case when A.MemberType=6 then ''常务理事'' else ''理事'' end MemberTypeName, A1.ParamValueName DutyJobTitle' + @from
        + ') t where t.RowIndex between ' + CONVERT(varchar(20), @PageIndex * @PageSize + 1) + ' and ' + CONVERT(varchar(20), (@PageIndex + 1) * @PageSize)
        + ' order by t.RowIndex; select count(1)' + @from
    EXEC(@sql)
END
GO

-- 理事提交自荐表：未提交、初审未通过的可以提交
CREATE PROCEDURE dbo.Register_CompanyMemberRecommen_Submit
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @ID bigint,
    @Status int = 1
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_CompanyMemberRecommen WHERE ID = @ID AND ISNULL([status], 0) IN (0, 2))
    BEGIN
        SET @ErrMsg = '只有未提交或初审未通过的自荐可以提交'
        RETURN -9010
    END
    UPDATE Register_CompanyMemberRecommen SET [status] = @Status WHERE ID = @ID
    EXEC dbo.Register_CompanyMember_StatusLog_Save @StatusIDs = @ID, @StatusType = 2, @Status = @Status, @CheckUserID = 0, @CheckRemark = '提交自荐'
    RETURN 1
END
GO

-- 理事初审（1 → 2/3）、复审（4 → 5/6）
CREATE PROCEDURE dbo.Register_CompanyMemberRecommen_Audit
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @RecommenID bigint,
    @Status int,
    @UserID bigint = 0,
    @CheckerDate datetime = NULL,
    @AuditRemark nvarchar(1024) = ''
AS
BEGIN
    DECLARE @current int
    SELECT @current = ISNULL([status], 0) FROM Register_CompanyMemberRecommen WHERE ID = @RecommenID
    IF NOT ((@current = 1 AND @Status IN (2, 3)) OR (@current = 4 AND @Status IN (5, 6)))
    BEGIN
        SET @ErrMsg = '自荐的当前状态不能做这一步审核'
        RETURN -9010
    END
    IF @current = 1
        UPDATE Register_CompanyMemberRecommen SET [status] = @Status, CheckerUserID = @UserID, CheckerDate = ISNULL(@CheckerDate, GETDATE()), AuditRemark = @AuditRemark
        WHERE ID = @RecommenID
    ELSE
        UPDATE Register_CompanyMemberRecommen SET [status] = @Status, CheckerUserID2 = @UserID, CheckerDate2 = ISNULL(@CheckerDate, GETDATE()), AuditRemark2 = @AuditRemark
        WHERE ID = @RecommenID
    EXEC dbo.Register_CompanyMember_StatusLog_Save @StatusIDs = @RecommenID, @StatusType = 2, @Status = @Status, @CheckUserID = @UserID, @CheckRemark = @AuditRemark
    RETURN 1
END
GO

-- 理事上传签字的自荐表（3 → 4），只能上传自己的
CREATE PROCEDURE dbo.Register_CompanyMemberRecommen_Upload
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @RecommenID bigint,
    @MemberID bigint,
    @recommenFile nvarchar(1024)
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_CompanyMemberRecommen WHERE ID = @RecommenID AND MemberID = @MemberID AND [status] = 3)
    BEGIN
        SET @ErrMsg = '自荐不是待上传自荐表的状态'
        RETURN -9010
    END
    UPDATE Register_CompanyMemberRecommen SET RecommenFile = @recommenFile, [status] = 4 WHERE ID = @RecommenID
    EXEC dbo.Register_CompanyMember_StatusLog_Save @StatusIDs = @RecommenID, @StatusType = 2, @Status = 4, @CheckUserID = 0, @CheckRemark = '上传自荐表'
    RETURN 1
END
GO

-- 理事证书寄送：@IsExpress=1 时登记（@ExpressID>0 则修改）快递记录（RecordType 2，FromId 为自荐ID）
CREATE PROCEDURE dbo.Register_CompanyMemberRecommon_SendExp
    @RecommonID bigint,
    @IsSend int = 1,
    @IsExpress int = 0,
    @ExpressID bigint = 0,
    @ExpressNo nvarchar(50) = '',
    @ExpressCompany nvarchar(50) = '',
    @ExpressDate datetime = NULL,
    @AcceptName nvarchar(50) = '',
    @AcceptAddress nvarchar(1000) = '',
    @UserID bigint = 0,
    @ExpressRemark nvarchar(500) = ''
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_CompanyMemberRecommen WHERE ID = @RecommonID) RETURN -1
    IF @IsExpress = 1
    BEGIN
        IF ISNULL(@ExpressID, 0) > 0
            UPDATE Register_ExpressRecord SET ExpressNo = @ExpressNo, ExpressCompany = @ExpressCompany, ExpressDate = @ExpressDate,
                AcceptName = @AcceptName, AcceptAddress = @AcceptAddress WHERE ID = @ExpressID
        ELSE
        BEGIN
            INSERT INTO Register_ExpressRecord(Title, ExpressNo, ExpressCompany, ExpressDate, AcceptName, AcceptAddress, MemberID, CreateUserID, CreateDate, RecordType, FromId)
            SELECT '理事证书', @ExpressNo, @ExpressCompany, @ExpressDate, @AcceptName, @AcceptAddress, MemberID, @UserID, GETDATE(), 2, @RecommonID
            FROM Register_CompanyMemberRecommen WHERE ID = @RecommonID
            SET @ExpressID = SCOPE_IDENTITY()
        END
    END
    UPDATE Register_CompanyMemberRecommen SET IsSend = @IsSend, ExpressID = CASE WHEN @IsExpress = 1 THEN @ExpressID ELSE 0 END
    WHERE ID = @RecommonID
    RETURN 1
END
GO

-- 会费收取：@ID=0 新增（一条记录覆盖 FeeYear..FeeYearEnd，不能与已收年份重叠），否则修改；
-- 状态记录指向最近一年的会费，资料审核通过待收会费（5）的申请入会（6）
CREATE PROCEDURE dbo.Register_CompanyMemberFee_Save
    @ErrMsg nvarchar(80) = '' OUTPUT,
    @ID bigint = 0,
    @MemberID bigint,
    @FeeYear int,
    @FeeYearEnd int = 0,
    @FeePrice decimal(18,2) = 0,
    @Cost decimal(18,2) = 0,
    @PayType nvarchar(20) = '',
    @PayDate datetime = NULL,
    @Remark nvarchar(500) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @StatusID bigint, @MemberType int, @status int
    IF ISNULL(@FeeYearEnd, 0) = 0 SET @FeeYearEnd = @FeeYear
    IF @FeeYearEnd < @FeeYear
    BEGIN
        SET @ErrMsg = '截止年份不能早于起始年份'
        RETURN -9010
    END
    IF EXISTS (SELECT 1 FROM Register_CompanyMemberFee WHERE MemberID = @MemberID AND ID <> ISNULL(@ID, 0)
               AND FeeYear <= @FeeYearEnd AND ISNULL(FeeYearEnd, FeeYear) >= @FeeYear)
    BEGIN
        SET @ErrMsg = '所选年份的会费已经收取'
        RETURN -9011
    END
    SELECT TOP 1 @StatusID = ID, @MemberType = MemberType, @status = [status] FROM Register_CompanyMember_Status WHERE MemberID = @MemberID ORDER BY ID DESC
    IF ISNULL(@ID, 0) = 0
    BEGIN
        INSERT INTO Register_CompanyMemberFee(MemberID, FeeYear, FeeYearEnd, FeeType, FeePrice, Cost, PayType, PayDate, Remark, [status], UpdateUserID, UpdateUserDate)
        VALUES(@MemberID, @FeeYear, @FeeYearEnd, ISNULL(@MemberType, 2), @FeePrice, @Cost, @PayType, @PayDate, @Remark, 1, @UserID, GETDATE())
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE Register_CompanyMemberFee SET FeeYear = @FeeYear, FeeYearEnd = @FeeYearEnd, FeePrice = @FeePrice, Cost = @Cost, PayType = @PayType,
            PayDate = @PayDate, Remark = @Remark, [status] = 1, UpdateUserID = @UserID, UpdateUserDate = GETDATE()
        WHERE ID = @ID
    IF @StatusID IS NOT NULL
    BEGIN
        UPDATE Register_CompanyMember_Status SET FeeID = (SELECT TOP 1 f.ID FROM Register_CompanyMemberFee f WHERE f.MemberID = @MemberID ORDER BY f.FeeYear DESC, f.ID DESC)
        WHERE ID = @StatusID
        IF @status = 5
        BEGIN
            UPDATE Register_CompanyMember_Status SET [status] = 6, MemberDate = ISNULL(MemberDate, ISNULL(@PayDate, GETDATE())) WHERE ID = @StatusID
            EXEC dbo.Register_CompanyMember_StatusLog_Save @StatusIDs = @StatusID, @StatusType = 1, @Status = 6, @CheckUserID = @UserID, @CheckRemark = '收取会费'
        END
    END
    RETURN 1
END
GO

-- 理事/常务理事增补收费：自荐须为本会员待缴会费（6）的，收费后自荐为已收会费（7）
CREATE PROCEDURE dbo.Register_CompanyMemberFeeAdd_Save
    @ErrMsg nvarchar(80) = '' OUTPUT,
    @ID bigint = 0,
    @MemberID bigint,
    @RecommendID bigint,
    @FeeYear int,
    @FeeYearEnd int = 0,
    @FeePrice decimal(18,2) = 0,
    @Cost decimal(18,2) = 0,
    @PayType nvarchar(20) = '',
    @PayDate datetime = NULL,
    @Remark nvarchar(500) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @RecommenType int
    IF ISNULL(@FeeYearEnd, 0) = 0 SET @FeeYearEnd = @FeeYear
    IF ISNULL(@ID, 0) > 0
    BEGIN
        UPDATE Register_CompanyMemberFee SET FeeYear = @FeeYear, FeeYearEnd = @FeeYearEnd, FeePrice = @FeePrice, Cost = @Cost, PayType = @PayType,
            PayDate = @PayDate, Remark = @Remark, UpdateUserID = @UserID, UpdateUserDate = GETDATE()
        WHERE ID = @ID
        RETURN 1
    END
    SELECT @RecommenType = MemberType FROM Register_CompanyMemberRecommen WHERE ID = @RecommendID AND MemberID = @MemberID AND [status] = 6
    IF @RecommenType IS NULL
    BEGIN
        SET @ErrMsg = '自荐不是待缴会费的状态'
        RETURN -9010
    END
    INSERT INTO Register_CompanyMemberFee(MemberID, RecommendID, FeeYear, FeeYearEnd, FeeType, FeePrice, Cost, PayType, PayDate, Remark, [status], UpdateUserID, UpdateUserDate)
    VALUES(@MemberID, @RecommendID, @FeeYear, @FeeYearEnd, CASE WHEN @RecommenType = 6 THEN 8 ELSE 7 END, @FeePrice, @Cost, @PayType, @PayDate, @Remark, 1, @UserID, GETDATE())
    UPDATE Register_CompanyMemberRecommen SET [status] = 7 WHERE ID = @RecommendID
    EXEC dbo.Register_CompanyMember_StatusLog_Save @StatusIDs = @RecommendID, @StatusType = 2, @Status = 7, @CheckUserID = @UserID, @CheckRemark = '收取增补会费'
    RETURN 1
END
GO

-- 生成一年的会费单：每个已入会会员一条待缴（status 0）的会费，@ValueN 为会员类型 N 的会费标准；已有的不重复生成
CREATE PROCEDURE dbo.Register_CompanyMemberFee_Create
    @Value2 decimal(18,2) = 0, @Value3 decimal(18,2) = 0, @Value4 decimal(18,2) = 0, @Value5 decimal(18,2) = 0,
    @Value6 decimal(18,2) = 0, @Value7 decimal(18,2) = 0, @Value8 decimal(18,2) = 0, @Value9 decimal(18,2) = 0,
    @Value10 decimal(18,2) = 0, @Value11 decimal(18,2) = 0, @Value12 decimal(18,2) = 0, @Value13 decimal(18,2) = 0,
    @Value14 decimal(18,2) = 0, @Value15 decimal(18,2) = 0,
    @FeeYear int,
    @UserID bigint = 0
AS
BEGIN
    INSERT INTO Register_CompanyMemberFee(MemberID, FeeYear, FeeYearEnd, FeeType, FeePrice, Cost, [status], UpdateUserID, UpdateUserDate)
    SELECT a.MemberID, @FeeYear, @FeeYear, a.MemberType,
        CASE a.MemberType WHEN 2 THEN @Value2 WHEN 3 THEN @Value3 WHEN 4 THEN @Value4 WHEN 5 THEN @Value5 WHEN 6 THEN @Value6
            WHEN 7 THEN @Value7 WHEN 8 THEN @Value8 WHEN 9 THEN @Value9 WHEN 10 THEN @Value10 WHEN 11 THEN @Value11
            WHEN 12 THEN @Value12 WHEN 13 THEN @Value13 WHEN 14 THEN @Value14 WHEN 15 THEN @Value15 ELSE 0 END,
        0, 0, @UserID, GETDATE()
    FROM Register_CompanyMember_Status a
    WHERE a.[status] = 6 AND NOT EXISTS (SELECT 1 FROM Register_CompanyMemberFee f WHERE f.MemberID = a.MemberID
        AND f.FeeYear <= @FeeYear AND ISNULL(f.FeeYearEnd, f.FeeYear) >= @FeeYear)
    RETURN 1
END
GO

-- 删除会费；状态记录重新指向该会员最近一年的会费
CREATE PROCEDURE dbo.Register_CompanyMemberFee_Delete
    @ID bigint,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @MemberID bigint
    SELECT @MemberID = MemberID FROM Register_CompanyMemberFee WHERE ID = @ID
    IF @MemberID IS NULL RETURN -1
    DELETE FROM Register_CompanyMemberFee WHERE ID = @ID
    UPDATE Register_CompanyMember_Status SET FeeID = (SELECT TOP 1 f.ID FROM Register_CompanyMemberFee f WHERE f.MemberID = @MemberID ORDER BY f.FeeYear DESC, f.ID DESC)
    WHERE MemberID = @MemberID
    RETURN 1
END
GO

-- 会费分页（别名：a 会费，a9 更新人，b 会员，s 状态，c 会员单位）
CREATE PROCEDURE dbo.Register_CompanyMemberFee_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.FeeYear desc, a.ID desc'
    SET @from = ' from Register_CompanyMemberFee a
        left join System_Users a9 on a.UpdateUserID=a9.UserID
        left join Register_Member b on a.MemberID=b.ID
        left join Register_CompanyMember_Status s on s.MemberID=a.MemberID
        left join Register_CompanyMember c on c.StatusID=s.ID
        where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') RowIndex, a.*, a9.UserName UpdateUserName, b.MemberName,'
        + ' s.ID StatusID, s.MemberNo, s.MemberDate, s.MemberType, c.CompanyName' + @from
        + ') t where t.RowIndex between ' + CONVERT(varchar(20), @PageIndex * @PageSize + 1) + ' and ' + CONVERT(varchar(20), (@PageIndex + 1) * @PageSize)
        + ' order by t.RowIndex; select count(1)' + @from
    EXEC(@sql)
END
GO

CREATE PROCEDURE dbo.Register_CompanyMemberFee_GetByQueryCount
    @Condition nvarchar(1000) = ''
AS
BEGIN
    DECLARE @sql nvarchar(max)
    SET @sql = 'select count(1) from Register_CompanyMemberFee a
        left join Register_Member b on a.MemberID=b.ID
        left join Register_CompanyMember_Status s on s.MemberID=a.MemberID
        left join Register_CompanyMember c on c.StatusID=s.ID
        where 1=1 ' + ISNULL(@Condition, '')
    EXEC(@sql)
END
GO
