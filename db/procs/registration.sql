-- 培训班报名：报名、审核、调班、删除、缴费、打印、导入到会员、班级列表（存储过程）

-- 报名单合计：各培训班明细的费用之和（报名、审核、调班后调用）
CREATE PROCEDURE dbo.Register_MemberRegister_Total
    @MemberRegisterID bigint
AS
BEGIN
    UPDATE Register_MemberRegister SET
        RegisterFee = (SELECT ISNULL(SUM(RegisterFee), 0) FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID),
        HotelFee = (SELECT ISNULL(SUM(HotelFee), 0) FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID),
        HotelMealsFee = (SELECT ISNULL(SUM(HotelMealsFee), 0) FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID),
        LunchFee = (SELECT ISNULL(SUM(LunchFee), 0) FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID),
        ShouldBalance = (SELECT ISNULL(SUM(ShouldBalance), 0) FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID)
    WHERE ID = @MemberRegisterID
END
GO

-- 会员报名：@MemberRegisterID 为 0 时新建报名单（编号 @RegisterID），否则在本会员的报名单上追加；
-- @StudentID 为学员（Register_Member.ID）列表，逗号分隔，空则为会员本人。返回报名单 ID，并返回报名单行。
-- 会员单位（会员状态 6，会员类型 2-9）按会员价 DiscountPrice 计费，否则按 Price。
CREATE PROCEDURE dbo.Register_TrainingClassRegister
    @MemberID bigint = 0,
    @StudentID varchar(4000) = '',
    @MemberRegisterID varchar(50) = '0',
    @RegisterID varchar(50) = '',
    @TrainingClassID varchar(50) = '',
    @IsHotel tinyint = 0,
    @IsMeal tinyint = 0,
    @InDate datetime = NULL,
    @OutDate datetime = NULL,
    @PayMode int = NULL,
    @AgencyID bigint = NULL,
    @StudentType int = NULL,
    @BillHead nvarchar(100) = NULL,
    @Remark nvarchar(800) = NULL,
    @ContactName nvarchar(100) = NULL,
    @ContactMobile nvarchar(50) = NULL
AS
BEGIN
    DECLARE @ID bigint, @ClassID bigint, @RowID bigint, @StudentCount int, @Registered int, @Adding int, @IsMemberUnit int
    SET @ID = CAST(ISNULL(NULLIF(@MemberRegisterID, ''), '0') AS bigint)
    SET @ClassID = CAST(ISNULL(NULLIF(@TrainingClassID, ''), '0') AS bigint)
    IF ISNULL(@StudentID, '') = '' SET @StudentID = CAST(@MemberID AS varchar(20))

    SELECT @StudentCount = ISNULL(StudentCount, 0) FROM Register_TrainingClass WHERE ID = @ClassID AND ISNULL(Status, 0) = 0
    IF @StudentCount IS NULL
    BEGIN
        RAISERROR(N'培训班不存在或已停止报名', 16, 1)
        RETURN -1
    END
    IF @ID <> 0 AND NOT EXISTS (SELECT 1 FROM Register_MemberRegister WHERE ID = @ID AND MemberID = @MemberID)
    BEGIN
        RAISERROR(N'报名单不存在或不属于当前会员', 16, 1)
        RETURN -2
    END
    SELECT @Registered = COUNT(*) FROM Register_TrainingClassStudent s
        JOIN Register_MemberRegisterTrainingClass t ON s.MemberRegisterTrainingClassID = t.ID
        WHERE t.TrainingClassID = @ClassID
    SELECT @Adding = COUNT(*) FROM Register_Member m
        WHERE m.ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@StudentID, ','))
          AND NOT EXISTS (SELECT 1 FROM Register_TrainingClassStudent s
                JOIN Register_MemberRegisterTrainingClass t ON s.MemberRegisterTrainingClassID = t.ID
                WHERE t.MemberRegisterID = @ID AND t.TrainingClassID = @ClassID AND s.MemberID = m.ID)
    IF @Adding = 0
    BEGIN
        RAISERROR(N'没有可报名的学员', 16, 1)
        RETURN -3
    END
    IF @StudentCount > 0 AND @Registered + @Adding > @StudentCount
    BEGIN
        RAISERROR(N'超出了培训班的报名人数', 16, 1)
        RETURN -4
    END
    SELECT @IsMemberUnit = COUNT(*) FROM Register_CompanyMember_Status
        WHERE MemberID = @MemberID AND MemberType IN (2, 3, 4, 5, 6, 7, 8, 9) AND status = 6

    BEGIN TRAN
    IF @ID = 0
    BEGIN
        INSERT INTO Register_MemberRegister(MemberID, RegisterID, RegisterDate, Status, IsHotel, IsMeal, InDate, OutDate, PayMode,
            AgencyID, StudentType, BillHead, Remark, ContactName, ContactMobile, ActuralBalance)
        VALUES (@MemberID, NULLIF(@RegisterID, ''), GETDATE(), 1, @IsHotel, @IsMeal, @InDate, @OutDate, @PayMode,
            NULLIF(@AgencyID, 0), @StudentType, @BillHead, @Remark, @ContactName, @ContactMobile, 0)
        SET @ID = SCOPE_IDENTITY()
    END
    SELECT @RowID = ID FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @ID AND TrainingClassID = @ClassID
    IF @RowID IS NULL
    BEGIN
        INSERT INTO Register_MemberRegisterTrainingClass(MemberRegisterID, TrainingClassID, Amount) VALUES (@ID, @ClassID, 0)
        SET @RowID = SCOPE_IDENTITY()
    END
    INSERT INTO Register_TrainingClassStudent(MemberRegisterTrainingClassID, MemberID)
        SELECT @RowID, m.ID FROM Register_Member m
        WHERE m.ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@StudentID, ','))
          AND NOT EXISTS (SELECT 1 FROM Register_TrainingClassStudent s WHERE s.MemberRegisterTrainingClassID = @RowID AND s.MemberID = m.ID)
    UPDATE Register_MemberRegisterTrainingClass
        SET Amount = (SELECT COUNT(*) FROM Register_TrainingClassStudent WHERE MemberRegisterTrainingClassID = @RowID)
        WHERE ID = @RowID
    UPDATE a SET
        RegisterFee = a.Amount * (CASE WHEN @IsMemberUnit > 0 AND b.DiscountPrice IS NOT NULL THEN b.DiscountPrice ELSE ISNULL(b.Price, 0) END),
        HotelFee = CASE WHEN r.IsHotel = 1 THEN a.Amount * ISNULL(b.HotelPrice, 0) ELSE 0 END,
        HotelMealsFee = CASE WHEN r.IsHotel = 1 THEN a.Amount * ISNULL(b.HotelMealsPrice, 0) ELSE 0 END,
        LunchFee = CASE WHEN r.IsMeal = 1 THEN a.Amount * ISNULL(b.LunchPrice, 0) ELSE 0 END
    FROM Register_MemberRegisterTrainingClass a
        JOIN Register_TrainingClass b ON a.TrainingClassID = b.ID
        JOIN Register_MemberRegister r ON a.MemberRegisterID = r.ID
    WHERE a.ID = @RowID
    UPDATE Register_MemberRegisterTrainingClass SET ShouldBalance = RegisterFee + HotelFee + HotelMealsFee + LunchFee WHERE ID = @RowID
    EXEC dbo.Register_MemberRegister_Total @ID
    COMMIT TRAN

    SELECT ID, RegisterID, MemberID, ShouldBalance FROM Register_MemberRegister WHERE ID = @ID
    RETURN @ID
END
GO

-- 报名单分页（别名同 MemberRegister.Query：a 报名单, b 会员, c 状态, d/e 领书/领票方式, g 报名班级, f 培训班, H 培训机构）
CREATE PROCEDURE dbo.Register_MemberRegister_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @From nvarchar(4000), @Sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @From = ' from Register_MemberRegister a
 left join Register_Member b on a.MemberID = b.ID
 left join System_ParamValue b2 on b.Certificate = b2.ParamValueID and b2.ParamTypeID = ''10601503''
 left join System_ParamValue m on b.JobTitle = m.ParamValueID and m.ParamTypeID = ''10400501''
 left join System_ParamValue c on a.Status = c.ParamValueID and c.ParamTypeID = ''10400569''
 left join System_ParamValue d on a.ReceiveBookWay = d.ParamValueID and d.ParamTypeID = ''10601501''
 left join System_ParamValue e on a.ReceiveReceiptWay = e.ParamValueID and e.ParamTypeID = ''10601502''
 left join Register_MemberRegisterTrainingClass g on a.ID = g.MemberRegisterID
 left join Register_TrainingClass f on g.TrainingClassID = f.ID
 left join Register_Agency H on a.AgencyID = H.ID
 where 1=1 ' + ISNULL(@Condition, '')
    SET @Sql = 'select * from (select row_number() over (order by ' + @OrderBy + ') RowIndex, a.*,
 b.MemberName, b.MemberType, b.Mobile, b.WorkCompany, c.ParamValueName StatusName, d.ParamValueName ReceiveBookWayName,
 e.ParamValueName ReceiveReceiptWayName, g.ID MemberRegisterTrainingClassID, g.Amount, f.ID TrainingClassID, f.TrainingClassName,
 f.ResourceID, H.AgencyName' + @From + ') list where list.RowIndex between '
        + CAST(@PageIndex * @PageSize + 1 AS varchar(20)) + ' and ' + CAST((@PageIndex + 1) * @PageSize AS varchar(20)) + ' order by list.RowIndex'
    EXEC(@Sql)
    SET @Sql = 'select count(*)' + @From
    EXEC(@Sql)
END
GO

-- 报名班级分页（别名同 MemberRegister.QueryTrainingClass：a 报名班级, b 培训班, c 学员姓名；另 r 报名单）
CREATE PROCEDURE dbo.Register_MemberRegisterTrainingClass_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @From nvarchar(4000), @Sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @From = ' from Register_MemberRegisterTrainingClass a
 left join Register_TrainingClass b on a.TrainingClassID = b.ID
 left join Register_MemberRegister r on a.MemberRegisterID = r.ID
 left join (select t.MemberRegisterTrainingClassID, stuff((select '','' + m.MemberName from Register_TrainingClassStudent s
     left join Register_Member m on s.MemberID = m.ID where s.MemberRegisterTrainingClassID = t.MemberRegisterTrainingClassID
     order by s.ID for xml path('''')), 1, 1, '''') MemberName
   from (select distinct MemberRegisterTrainingClassID from Register_TrainingClassStudent) t) c on a.ID = c.MemberRegisterTrainingClassID
 where 1=1 ' + ISNULL(@Condition, '')
    SET @Sql = 'select * from (select row_number() over (order by ' + @OrderBy + ') RowIndex, a.*,
 b.TrainingClassName, b.OrderID, b.ResourceID, b.TrainingBeginDate, b.TrainingEndDate, b.Price, b.DiscountPrice,
 case when b.Status = 0 then ''正常'' else ''停止'' end StatusName, r.RegisterID, r.MemberID, c.MemberName' + @From
        + ') list where list.RowIndex between ' + CAST(@PageIndex * @PageSize + 1 AS varchar(20)) + ' and ' + CAST((@PageIndex + 1) * @PageSize AS varchar(20))
        + ' order by list.RowIndex'
    EXEC(@Sql)
    SET @Sql = 'select count(*)' + @From
    EXEC(@Sql)
END
GO

-- 报名单的学员
CREATE PROCEDURE dbo.Register_TrainingClassStudent_GetByMemberRegisterID
    @MemberRegisterID bigint
AS
BEGIN
    SELECT s.*, m.MemberName, m.Sex, m.CardID, m.Mobile, m.WorkCompany, t.MemberRegisterID, t.TrainingClassID, c.TrainingClassName
    FROM Register_TrainingClassStudent s
        JOIN Register_MemberRegisterTrainingClass t ON s.MemberRegisterTrainingClassID = t.ID
        LEFT JOIN Register_Member m ON s.MemberID = m.ID
        LEFT JOIN Register_TrainingClass c ON t.TrainingClassID = c.ID
    WHERE t.MemberRegisterID = @MemberRegisterID
    ORDER BY s.ID
END
GO

-- 删除报名单（后台）：学员、报名班级与报名单
CREATE PROCEDURE dbo.Register_MemberRegister_Delete
    @MemberRegisterID bigint
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_MemberRegister WHERE ID = @MemberRegisterID) RETURN 0
    BEGIN TRAN
    DELETE FROM Register_TrainingClassStudent WHERE MemberRegisterTrainingClassID IN
        (SELECT ID FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID)
    DELETE FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID
    DELETE FROM Register_MemberRegister WHERE ID = @MemberRegisterID
    COMMIT TRAN
    RETURN 1
END
GO

-- 报名单审核：更新报名单，执行各班费用调整（@ShouldBalanceSql），重算合计。-9010 报名编号重复，-9011 报名单不存在
CREATE PROCEDURE dbo.Register_MemberRegister_Audit
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @ID bigint,
    @Status int,
    @Remark nvarchar(800) = NULL,
    @RemarkForAdmin nvarchar(800) = NULL,
    @RegisterID nvarchar(50) = '',
    @BuyBook int = NULL,
    @ReceiveBookWay int = NULL,
    @IsHotel tinyint = 0,
    @InDate datetime = '1900-01-01',
    @OutDate datetime = '1900-01-01',
    @IsMeal tinyint = 0,
    @PayMode int = NULL,
    @ReceiveReceiptWay int = NULL,
    @AgencyID bigint = 0,
    @StudentType int = NULL,
    @BillHead nvarchar(100) = NULL,
    @ShouldBalanceSql nvarchar(4000) = '',
    @CerMailAddr nvarchar(4000) = NULL,
    @ContactName nvarchar(4000) = NULL,
    @ContactMobile nvarchar(4000) = NULL
AS
BEGIN
    SET @ErrMsg = ''
    IF NOT EXISTS (SELECT 1 FROM Register_MemberRegister WHERE ID = @ID)
    BEGIN
        SET @ErrMsg = N'报名单不存在'
        RETURN -9011
    END
    IF ISNULL(@RegisterID, '') <> '' AND EXISTS (SELECT 1 FROM Register_MemberRegister WHERE RegisterID = @RegisterID AND ID <> @ID)
    BEGIN
        SET @ErrMsg = N'报名编号已存在：' + @RegisterID
        RETURN -9010
    END
    BEGIN TRAN
    UPDATE Register_MemberRegister SET
        Status = @Status, Remark = @Remark, RemarkForAdmin = @RemarkForAdmin,
        RegisterID = CASE WHEN ISNULL(@RegisterID, '') = '' THEN RegisterID ELSE @RegisterID END,
        BuyBook = @BuyBook, ReceiveBookWay = @ReceiveBookWay, IsHotel = @IsHotel,
        InDate = NULLIF(@InDate, '1900-01-01'), OutDate = NULLIF(@OutDate, '1900-01-01'), IsMeal = @IsMeal,
        PayMode = @PayMode, ReceiveReceiptWay = @ReceiveReceiptWay, AgencyID = NULLIF(@AgencyID, 0), StudentType = @StudentType,
        BillHead = @BillHead, CerMailAddr = @CerMailAddr, ContactName = @ContactName, ContactMobile = @ContactMobile
    WHERE ID = @ID
    IF ISNULL(@ShouldBalanceSql, '') <> '' EXEC(@ShouldBalanceSql)
    EXEC dbo.Register_MemberRegister_Total @ID
    COMMIT TRAN
    RETURN 1
END
GO

-- 调班：学员从原培训班转到同一发布信息下价格相同的新培训班（-9000…-9006、-9100、-9200 见 MemberRegister.ChangeClass）；
-- 一个学员的费用随学员转入新班，原班无学员时删除原报名班级。@MemberId 为报名会员。
CREATE PROCEDURE dbo.Register_ChangeTrainingClass
    @MemberId bigint,
    @trainingClassStudentId bigint,
    @newTrainingClassId bigint
AS
BEGIN
    DECLARE @OldRowID bigint, @NewRowID bigint, @RegID bigint, @OldClassID bigint, @StudentMemberID bigint, @IsHotel int, @Amount int,
        @oRes bigint, @oPrice decimal(18,2), @oDiscount decimal(18,2), @oHotel decimal(18,2), @oLunch decimal(18,2),
        @nRes bigint, @nPrice decimal(18,2), @nDiscount decimal(18,2), @nHotel decimal(18,2), @nLunch decimal(18,2), @nStudentCount int, @nHotelCount int,
        @fReg decimal(18,2), @fHotel decimal(18,2), @fHotelMeals decimal(18,2), @fLunch decimal(18,2)
    SELECT @OldRowID = t.ID, @RegID = t.MemberRegisterID, @OldClassID = t.TrainingClassID, @StudentMemberID = s.MemberID, @IsHotel = ISNULL(r.IsHotel, 0)
    FROM Register_TrainingClassStudent s
        JOIN Register_MemberRegisterTrainingClass t ON s.MemberRegisterTrainingClassID = t.ID
        JOIN Register_MemberRegister r ON t.MemberRegisterID = r.ID
    WHERE s.ID = @trainingClassStudentId AND r.MemberID = @MemberId
    IF @OldRowID IS NULL RETURN 0
    IF @OldClassID = @newTrainingClassId RETURN -9000
    SELECT @oRes = ResourceID, @oPrice = ISNULL(Price, 0), @oDiscount = ISNULL(DiscountPrice, 0), @oHotel = ISNULL(HotelPrice, 0), @oLunch = ISNULL(LunchPrice, 0)
    FROM Register_TrainingClass WHERE ID = @OldClassID
    SELECT @nRes = ResourceID, @nPrice = ISNULL(Price, 0), @nDiscount = ISNULL(DiscountPrice, 0), @nHotel = ISNULL(HotelPrice, 0), @nLunch = ISNULL(LunchPrice, 0),
        @nStudentCount = ISNULL(StudentCount, 0), @nHotelCount = ISNULL(HotelCount, 0)
    FROM Register_TrainingClass WHERE ID = @newTrainingClassId
    IF @nRes IS NULL OR @nRes <> @oRes RETURN -9001
    IF @nPrice <> @oPrice RETURN -9002
    IF @nDiscount <> @oDiscount RETURN -9003
    IF @nHotel <> @oHotel RETURN -9100
    IF @nLunch <> @oLunch RETURN -9200
    IF EXISTS (SELECT 1 FROM Register_TrainingClassStudent s JOIN Register_MemberRegisterTrainingClass t ON s.MemberRegisterTrainingClassID = t.ID
               WHERE t.TrainingClassID = @newTrainingClassId AND s.MemberID = @StudentMemberID) RETURN -9006
    IF @nStudentCount > 0 AND (SELECT COUNT(*) FROM Register_TrainingClassStudent s JOIN Register_MemberRegisterTrainingClass t ON s.MemberRegisterTrainingClassID = t.ID
               WHERE t.TrainingClassID = @newTrainingClassId) >= @nStudentCount RETURN -9004
    IF @IsHotel = 1 AND @nHotelCount > 0 AND (SELECT COUNT(*) FROM Register_TrainingClassStudent s JOIN Register_MemberRegisterTrainingClass t ON s.MemberRegisterTrainingClassID = t.ID
               JOIN Register_MemberRegister r ON t.MemberRegisterID = r.ID WHERE t.TrainingClassID = @newTrainingClassId AND r.IsHotel = 1) >= @nHotelCount RETURN -9005

    SELECT @Amount = COUNT(*) FROM Register_TrainingClassStudent WHERE MemberRegisterTrainingClassID = @OldRowID
    SELECT @fReg = ISNULL(RegisterFee, 0) / @Amount, @fHotel = ISNULL(HotelFee, 0) / @Amount,
        @fHotelMeals = ISNULL(HotelMealsFee, 0) / @Amount, @fLunch = ISNULL(LunchFee, 0) / @Amount
    FROM Register_MemberRegisterTrainingClass WHERE ID = @OldRowID
    BEGIN TRAN
    SELECT @NewRowID = ID FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @RegID AND TrainingClassID = @newTrainingClassId
    IF @NewRowID IS NULL
    BEGIN
        INSERT INTO Register_MemberRegisterTrainingClass(MemberRegisterID, TrainingClassID, Amount, RegisterFee, HotelFee, HotelMealsFee, LunchFee, ShouldBalance)
        VALUES (@RegID, @newTrainingClassId, 0, 0, 0, 0, 0, 0)
        SET @NewRowID = SCOPE_IDENTITY()
    END
    UPDATE Register_TrainingClassStudent SET MemberRegisterTrainingClassID = @NewRowID WHERE ID = @trainingClassStudentId
    UPDATE Register_MemberRegisterTrainingClass SET Amount = ISNULL(Amount, 0) + 1, RegisterFee = ISNULL(RegisterFee, 0) + @fReg,
        HotelFee = ISNULL(HotelFee, 0) + @fHotel, HotelMealsFee = ISNULL(HotelMealsFee, 0) + @fHotelMeals, LunchFee = ISNULL(LunchFee, 0) + @fLunch
    WHERE ID = @NewRowID
    UPDATE Register_MemberRegisterTrainingClass SET Amount = @Amount - 1, RegisterFee = ISNULL(RegisterFee, 0) - @fReg,
        HotelFee = ISNULL(HotelFee, 0) - @fHotel, HotelMealsFee = ISNULL(HotelMealsFee, 0) - @fHotelMeals, LunchFee = ISNULL(LunchFee, 0) - @fLunch
    WHERE ID = @OldRowID
    UPDATE Register_MemberRegisterTrainingClass SET ShouldBalance = RegisterFee + HotelFee + HotelMealsFee + LunchFee WHERE ID IN (@OldRowID, @NewRowID)
    DELETE FROM Register_MemberRegisterTrainingClass WHERE ID = @OldRowID AND Amount = 0
    EXEC dbo.Register_MemberRegister_Total @RegID
    COMMIT TRAN
    RETURN 1
END
GO

-- 导入到会员：报名单的学员（有身份证号、尚无登录帐号）成为个人会员帐号（帐号为身份证号，初始密码），记操作日志
CREATE PROCEDURE dbo.Wygl_System_TransDataForMember
    @UserID bigint,
    @ID bigint
AS
BEGIN
    DECLARE @Count int, @RegisterID nvarchar(50), @MemberID bigint
    SELECT @RegisterID = RegisterID, @MemberID = MemberID FROM Register_MemberRegister WHERE ID = @ID
    IF @MemberID IS NULL
    BEGIN
        RAISERROR(N'报名单不存在', 16, 1)
        RETURN -1
    END
    BEGIN TRAN
    UPDATE Register_Member SET RegisterID = CardID, PassWord = ISNULL(PassWord, 'B49XkOnYCEQ='), MemberType = ISNULL(MemberType, 2),
        FatherMemberID = @MemberID
    WHERE ID IN (SELECT s.MemberID FROM Register_TrainingClassStudent s
                 JOIN Register_MemberRegisterTrainingClass t ON s.MemberRegisterTrainingClassID = t.ID WHERE t.MemberRegisterID = @ID)
      AND ISNULL(RegisterID, '') = '' AND ISNULL(CardID, '') <> ''
      AND NOT EXISTS (SELECT 1 FROM Register_Member x WHERE x.RegisterID = Register_Member.CardID)
    SET @Count = @@ROWCOUNT
    INSERT INTO System_OperationLog(UserID, Content, OperateDate)
    VALUES (@UserID, N'报名单' + ISNULL(@RegisterID, CAST(@ID AS varchar(20))) + N'导入到会员：' + CAST(@Count AS varchar(10)) + N'人', GETDATE())
    COMMIT TRAN
    RETURN 1
END
GO

-- 打印报名单：表0 报名单与打印设置（报表名、档案卡、是否分页、会员类型），表1 报名单（企业报名表），表2 学员（个人报名表/档案卡）
CREATE PROCEDURE dbo.Register_MemberRegisterPrint
    @MemberRegisterID bigint
AS
BEGIN
    -- 报名单的人数与培训班名称：企业报名表（表1，及不分页时逐学员的表2）用
    DECLARE @StudentAmount int, @TrainingClassNames nvarchar(4000)
    SELECT @StudentAmount = ISNULL(SUM(Amount), 0) FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID
    SET @TrainingClassNames = STUFF((SELECT ',' + d.TrainingClassName FROM Register_MemberRegisterTrainingClass c JOIN Register_TrainingClass d ON c.TrainingClassID = d.ID
        WHERE c.MemberRegisterID = @MemberRegisterID ORDER BY c.ID FOR XML PATH('')), 1, 1, '')

    SELECT TOP 1 a.ID, a.RegisterID, b.MemberName, b.MemberType, ISNULL(f.PrintPaged, 1) PrintPaged,
        f.CompanyReportName, f.PersonalReportName, f.FileCard, e.Title
    FROM Register_MemberRegister a
        LEFT JOIN Register_Member b ON a.MemberID = b.ID
        LEFT JOIN Register_MemberRegisterTrainingClass c ON c.MemberRegisterID = a.ID
        LEFT JOIN Register_TrainingClass d ON c.TrainingClassID = d.ID
        LEFT JOIN WEB_Resource e ON d.ResourceID = e.ID
        LEFT JOIN Register_ReportPrintMap f ON e.ResourceID = f.ResourceID
    WHERE a.ID = @MemberRegisterID
    ORDER BY c.ID

    SELECT a.*, b.MemberName, b.MemberName RegisterMemberName, b.WorkCompany, b.Address, b.Phone, @StudentAmount StudentAmount,
        (SELECT TOP 1 e.Title FROM Register_MemberRegisterTrainingClass c JOIN Register_TrainingClass d ON c.TrainingClassID = d.ID
            JOIN WEB_Resource e ON d.ResourceID = e.ID WHERE c.MemberRegisterID = a.ID ORDER BY c.ID) Title,
        @TrainingClassNames TrainingClassNames
    FROM Register_MemberRegister a
        LEFT JOIN Register_Member b ON a.MemberID = b.ID
    WHERE a.ID = @MemberRegisterID

    SELECT s.ID, a.RegisterID, m.MemberName, m.Sex, m.CardID, m.Mobile, m.WorkCompany, d.TrainingClassName, d.TrainingBeginDate,
        b.MemberName RegisterMemberName, e.Title,
        (SELECT TOP 1 q.StudentNO FROM Register_TrainingTermStudent q WHERE q.TrainingClassStudentID = s.ID ORDER BY q.ID) StudentNo,
        -- 不分页打印时企业报名表逐学员印一份：每行带上报名单的数据
        a.ContactName, a.ContactMobile, a.ShouldBalance, a.BillHead, @StudentAmount StudentAmount, @TrainingClassNames TrainingClassNames
    FROM Register_TrainingClassStudent s
        JOIN Register_MemberRegisterTrainingClass c ON s.MemberRegisterTrainingClassID = c.ID
        JOIN Register_MemberRegister a ON c.MemberRegisterID = a.ID
        LEFT JOIN Register_Member b ON a.MemberID = b.ID
        LEFT JOIN Register_Member m ON s.MemberID = m.ID
        LEFT JOIN Register_TrainingClass d ON c.TrainingClassID = d.ID
        LEFT JOIN WEB_Resource e ON d.ResourceID = e.ID
    WHERE a.ID = @MemberRegisterID
    ORDER BY s.ID
END
GO

-- 打印多张报名单的学员档案卡：表0 报名单，表1 学员
CREATE PROCEDURE dbo.Register_MemberRegisterPrint_Students
    @MemberRegisterIDs nvarchar(4000)
AS
BEGIN
    SELECT a.ID, a.RegisterID, b.MemberName
    FROM Register_MemberRegister a
        LEFT JOIN Register_Member b ON a.MemberID = b.ID
    WHERE a.ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@MemberRegisterIDs, ','))
    ORDER BY a.ID

    SELECT s.ID, a.RegisterID, m.MemberName, m.Sex, m.CardID, m.Mobile, m.WorkCompany, d.TrainingClassName, d.TrainingBeginDate,
        b.MemberName RegisterMemberName, e.Title,
        (SELECT TOP 1 q.StudentNO FROM Register_TrainingTermStudent q WHERE q.TrainingClassStudentID = s.ID ORDER BY q.ID) StudentNo
    FROM Register_TrainingClassStudent s
        JOIN Register_MemberRegisterTrainingClass c ON s.MemberRegisterTrainingClassID = c.ID
        JOIN Register_MemberRegister a ON c.MemberRegisterID = a.ID
        LEFT JOIN Register_Member b ON a.MemberID = b.ID
        LEFT JOIN Register_Member m ON s.MemberID = m.ID
        LEFT JOIN Register_TrainingClass d ON c.TrainingClassID = d.ID
        LEFT JOIN WEB_Resource e ON d.ResourceID = e.ID
    WHERE a.ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@MemberRegisterIDs, ','))
    ORDER BY a.ID, s.ID
END
GO

-- 按期学员（Register_TrainingTermStudent.ID 列表）打印档案卡：每行带其培训班发布的档案卡报表名 FileCard
CREATE PROCEDURE dbo.Register_MemberRegisterPrint_Members
    @TermStudentIDs nvarchar(4000)
AS
BEGIN
    SELECT q.ID, q.StudentNO StudentNo, a.RegisterID, m.MemberName, m.Sex, m.CardID, m.Mobile, m.WorkCompany, d.TrainingClassName, d.TrainingBeginDate,
        tt.TermName, b.MemberName RegisterMemberName, e.Title, f.FileCard
    FROM Register_TrainingTermStudent q
        JOIN Register_TrainingClassStudent s ON q.TrainingClassStudentID = s.ID
        JOIN Register_MemberRegisterTrainingClass c ON s.MemberRegisterTrainingClassID = c.ID
        JOIN Register_MemberRegister a ON c.MemberRegisterID = a.ID
        LEFT JOIN Register_Member b ON a.MemberID = b.ID
        LEFT JOIN Register_Member m ON s.MemberID = m.ID
        LEFT JOIN Register_TrainingTerm tt ON q.TermID = tt.ID
        LEFT JOIN Register_TrainingClass d ON c.TrainingClassID = d.ID
        LEFT JOIN WEB_Resource e ON d.ResourceID = e.ID
        LEFT JOIN Register_ReportPrintMap f ON e.ResourceID = f.ResourceID
    WHERE q.ID IN (SELECT CAST(F1 AS bigint) FROM dbo.f_splitstr(@TermStudentIDs, ','))
    ORDER BY q.ID
END
GO

-- 报名缴费：记一笔缴费（MemberRegisterTrainingClassID 存报名单 ID，同 MemberRegisterPayment.Query 的连接），更新报名单实收
CREATE PROCEDURE dbo.Register_MemberRegisterPaymentAdd
    @MemberRegisterID bigint,
    @TrainingClassID varchar(50) = '',
    @PaidBalance decimal(18,2),
    @BookBalance decimal(18,2) = 0,
    @SquareType int = NULL,
    @BillNo varchar(50) = '',
    @OccurDate smalldatetime = NULL,
    @Remark varchar(500) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @MemberID bigint, @ID bigint
    SELECT @MemberID = MemberID FROM Register_MemberRegister WHERE ID = @MemberRegisterID
    IF @MemberID IS NULL
    BEGIN
        RAISERROR(N'报名单不存在', 16, 1)
        RETURN -1
    END
    BEGIN TRAN
    INSERT INTO Register_MemberRegisterPayment(MemberID, MemberRegisterTrainingClassID, TrainingClassID, PaidBalance, BookBalance, SquareType,
        BillNo, OccurDate, Remark, UserID)
    VALUES (@MemberID, @MemberRegisterID, @TrainingClassID, @PaidBalance, @BookBalance, @SquareType, @BillNo, ISNULL(@OccurDate, GETDATE()), @Remark, @UserID)
    SET @ID = SCOPE_IDENTITY()
    UPDATE Register_MemberRegister SET ActuralBalance = (SELECT ISNULL(SUM(PaidBalance), 0) FROM Register_MemberRegisterPayment
        WHERE MemberRegisterTrainingClassID = @MemberRegisterID) WHERE ID = @MemberRegisterID
    COMMIT TRAN
    RETURN @ID
END
GO

-- 冲帐：以一笔负数缴费（RedID 指向原缴费）冲销原缴费；冲帐记录与已冲销的缴费不能再冲
CREATE PROCEDURE dbo.Register_MemberRegisterPaymentCancel
    @MemberRegisterPaymentID bigint,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @MemberRegisterID bigint, @ID bigint
    SELECT @MemberRegisterID = MemberRegisterTrainingClassID FROM Register_MemberRegisterPayment WHERE ID = @MemberRegisterPaymentID AND RedID IS NULL
    IF @MemberRegisterID IS NULL OR EXISTS (SELECT 1 FROM Register_MemberRegisterPayment WHERE RedID = @MemberRegisterPaymentID)
    BEGIN
        RAISERROR(N'缴费记录不存在或已冲帐', 16, 1)
        RETURN -1
    END
    BEGIN TRAN
    INSERT INTO Register_MemberRegisterPayment(MemberID, MemberRegisterTrainingClassID, TrainingClassID, PaidBalance, BookBalance, SquareType,
        SubjectCode, BillNo, OccurDate, Remark, UserID, RedID)
    SELECT MemberID, MemberRegisterTrainingClassID, TrainingClassID, -PaidBalance, -BookBalance, SquareType,
        SubjectCode, BillNo, GETDATE(), N'冲帐', @UserID, ID
    FROM Register_MemberRegisterPayment WHERE ID = @MemberRegisterPaymentID
    SET @ID = SCOPE_IDENTITY()
    UPDATE Register_MemberRegister SET ActuralBalance = (SELECT ISNULL(SUM(PaidBalance), 0) FROM Register_MemberRegisterPayment
        WHERE MemberRegisterTrainingClassID = @MemberRegisterID) WHERE ID = @MemberRegisterID
    COMMIT TRAN
    RETURN @ID
END
GO

-- 红冲再收：冲销一笔缴费并按原金额重新收一笔（由当前用户经手），实收不变
CREATE PROCEDURE dbo.Register_MemberRegisterPaymentRePay
    @ID bigint,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @rc int, @NewID bigint
    BEGIN TRAN
    EXEC @rc = dbo.Register_MemberRegisterPaymentCancel @ID, @UserID
    IF @rc < 0
    BEGIN
        ROLLBACK TRAN
        RETURN @rc
    END
    INSERT INTO Register_MemberRegisterPayment(MemberID, MemberRegisterTrainingClassID, TrainingClassID, PaidBalance, BookBalance, SquareType,
        SubjectCode, BillNo, OccurDate, Remark, UserID)
    SELECT MemberID, MemberRegisterTrainingClassID, TrainingClassID, PaidBalance, BookBalance, SquareType,
        SubjectCode, BillNo, GETDATE(), N'红冲再收', @UserID
    FROM Register_MemberRegisterPayment WHERE ID = @ID
    SET @NewID = SCOPE_IDENTITY()
    UPDATE Register_MemberRegister SET ActuralBalance = (SELECT ISNULL(SUM(p.PaidBalance), 0) FROM Register_MemberRegisterPayment p
        WHERE p.MemberRegisterTrainingClassID = Register_MemberRegister.ID)
    WHERE ID = (SELECT MemberRegisterTrainingClassID FROM Register_MemberRegisterPayment WHERE ID = @ID)
    COMMIT TRAN
    RETURN @NewID
END
GO

-- 发布信息（WEB_Resource.ID）下的培训班：已报名人数、剩余名额、该会员已报人数与报名单（条件别名 A）
CREATE PROCEDURE dbo.Register_Meeting_TrainingClass_GetByResourceID2
    @ResourceID bigint,
    @MemberID bigint = 0,
    @Condition nvarchar(800) = ''
AS
BEGIN
    DECLARE @Sql nvarchar(max)
    SET @Sql = 'select A.*, isnull(R.RegisterAmount, 0) RegisterAmount,
 case when isnull(A.StudentCount, 0) = 0 then null else A.StudentCount - isnull(R.RegisterAmount, 0) end RemainAmount,
 isnull(M.MyAmount, 0) MyAmount, M.MemberRegisterID
 from Register_TrainingClass A
 left join (select b.TrainingClassID, count(*) RegisterAmount from Register_TrainingClassStudent s
     join Register_MemberRegisterTrainingClass b on s.MemberRegisterTrainingClassID = b.ID group by b.TrainingClassID) R on A.ID = R.TrainingClassID
 left join (select b.TrainingClassID, max(b.MemberRegisterID) MemberRegisterID, sum(b.Amount) MyAmount from Register_MemberRegisterTrainingClass b
     join Register_MemberRegister r on b.MemberRegisterID = r.ID where r.MemberID = ' + CAST(@MemberID AS varchar(20)) + '
     group by b.TrainingClassID) M on A.ID = M.TrainingClassID
 where A.ResourceID = ' + CAST(@ResourceID AS varchar(20)) + ' ' + ISNULL(@Condition, '') + ' order by A.OrderID, A.ID'
    EXEC(@Sql)
END
GO

-- 删除学员安排：从报名班级中去掉学员，重算人数
CREATE PROCEDURE dbo.Register_TrainingClassStudent_Delete
    @MemberID bigint,
    @MemberRegisterTrainingClassID bigint
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingClassStudent WHERE MemberID = @MemberID AND MemberRegisterTrainingClassID = @MemberRegisterTrainingClassID) RETURN 0
    DELETE FROM Register_TrainingClassStudent WHERE MemberID = @MemberID AND MemberRegisterTrainingClassID = @MemberRegisterTrainingClassID
    UPDATE Register_MemberRegisterTrainingClass
        SET Amount = (SELECT COUNT(*) FROM Register_TrainingClassStudent WHERE MemberRegisterTrainingClassID = @MemberRegisterTrainingClassID)
        WHERE ID = @MemberRegisterTrainingClassID
    RETURN 1
END
GO
