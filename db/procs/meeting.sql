-- 会议：报名（普通、待审核 Zzs、通过审核 Zzs、手机/微信）、参会人员、请示单/报名表打印、缴费、会议场次
-- 报名状态（Register_Meeting_MemberRegister.Status，参数 10400569）：1 待审核，2 已审核，3 已缴费
-- 缴费记录 Register_Meeting_MemberRegisterPayment.MemberRegisterTrainingClassID 存的是报名主表 ID（调用方按此联接）

-- 会议报名的公共部分：被 Register_Meeting_TrainingClassRegister / ZzsRegister / ZzsCheckRegister / mRegister 调用
-- 参数即网页 Hashtable 的键（都可省略）。@TrainingClassID 为逗号分隔的会议场次，空则取 @ResourceID 下全部正常场次；
-- @StudentID 为逗号分隔的参会人员（Register_Member.ID），空则报名人本人参会；
-- 没有 @MemberID 而有 @MemberName + @Mobile（手机报名）时按姓名+手机找会员，没有则新建个人会员。
-- 返回：成功 = 新报名 ID，并返回一行（ID, RegisterID, MemberID, Status, ShouldBalance）；
-- 失败返回负数并返回一行（Code, ErrMsg）：-1 报名人不存在，-2 会议不存在，-3 会议已停止报名，-4 已报名，-5 参会人员不存在
CREATE PROCEDURE dbo.Register_Meeting_RegisterSave
    @Status int = 1,
    @Remark nvarchar(800) = '',
    @MemberID varchar(50) = '',
    @ResourceID varchar(50) = '',
    @TrainingClassID varchar(1000) = '',
    @StudentID varchar(max) = '',
    @Source varchar(50) = '',
    @RegisterID varchar(50) = '',
    @MainLinkName nvarchar(100) = '',
    @MainLinkPhone nvarchar(50) = '',
    @ReceiveReceiptWay varchar(20) = '',
    @HotelName nvarchar(200) = '',
    @MeetPlaceID varchar(20) = '',
    @StandRoomSum varchar(20) = '',
    @SingRoomSum varchar(20) = '',
    @IsHotel varchar(20) = '',
    @IsMeal varchar(20) = '',
    @InDate varchar(30) = '',
    @OutDate varchar(30) = '',
    @PayMode varchar(20) = '',
    @Content nvarchar(max) = '',
    @MemberName varchar(255) = '',
    @Mobile varchar(255) = '',
    @Sex nvarchar(10) = '',
    @WorkCompany nvarchar(200) = '',
    @JobTitle varchar(20) = '',
    @WeChatID varchar(255) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @mid bigint, @id bigint, @classes varchar(1000), @students varchar(max), @n int, @days int, @hotel int, @now datetime
    SET @now = GETDATE()
    SET @hotel = CONVERT(int, ISNULL(@IsHotel, ''))

    -- 报名人
    IF ISNULL(@MemberID, '') = '' AND ISNULL(@Mobile, '') <> ''
    BEGIN
        SELECT TOP 1 @mid = ID FROM Register_Member WHERE Mobile = @Mobile AND MemberName = @MemberName ORDER BY ID DESC
        IF @mid IS NULL
        BEGIN
            INSERT INTO Register_Member(MemberName, Mobile, Sex, WorkCompany, JobTitle, WeChatID, MemberType, FatherMemberID)
            VALUES (@MemberName, @Mobile, @Sex, @WorkCompany, CONVERT(int, ISNULL(@JobTitle, '')), NULLIF(@WeChatID, ''), 2, 0)
            SET @mid = SCOPE_IDENTITY()
        END
        ELSE IF ISNULL(@WeChatID, '') <> ''
            UPDATE Register_Member SET WeChatID = @WeChatID WHERE ID = @mid
    END
    ELSE IF ISNULL(@MemberID, '') <> ''
        SELECT @mid = ID FROM Register_Member WHERE ID = CONVERT(bigint, @MemberID)
    IF @mid IS NULL
    BEGIN
        SELECT -1 Code, '报名人不存在' ErrMsg
        RETURN -1
    END

    -- 会议场次
    IF ISNULL(@TrainingClassID, '') = ''
        SELECT @classes = STUFF((SELECT ',' + CONVERT(varchar(20), ID) FROM Register_Meeting_TrainingClass
                                 WHERE ResourceID = CONVERT(bigint, ISNULL(@ResourceID, '')) AND ISNULL(Status, 0) = 0 ORDER BY OrderID, ID FOR XML PATH('')), 1, 1, '')
    ELSE
        SET @classes = @TrainingClassID
    IF ISNULL(@classes, '') = ''
        OR EXISTS (SELECT 1 FROM dbo.f_splitstr(@classes, ',') s LEFT JOIN Register_Meeting_TrainingClass c ON c.ID = s.F1 WHERE c.ID IS NULL)
    BEGIN
        SELECT -2 Code, '会议不存在' ErrMsg
        RETURN -2
    END
    IF EXISTS (SELECT 1 FROM dbo.f_splitstr(@classes, ',') s JOIN Register_Meeting_TrainingClass c ON c.ID = s.F1
               WHERE ISNULL(c.Status, 0) <> 0 OR c.RegisterEndDate < @now OR c.RegisterBeginDate > @now)
    BEGIN
        SELECT -3 Code, '会议已停止报名' ErrMsg
        RETURN -3
    END
    IF EXISTS (SELECT 1 FROM Register_Meeting_MemberRegister a
                   JOIN Register_Meeting_MemberRegisterTrainingClass g ON g.MemberRegisterID = a.ID
                   JOIN dbo.f_splitstr(@classes, ',') s ON g.TrainingClassID = s.F1
               WHERE a.MemberID = @mid)
    BEGIN
        SELECT -4 Code, '已报名该会议' ErrMsg
        RETURN -4
    END

    -- 参会人员
    SET @students = CASE WHEN ISNULL(@StudentID, '') = '' THEN CONVERT(varchar(20), @mid) ELSE @StudentID END
    IF EXISTS (SELECT 1 FROM dbo.f_splitstr(@students, ',') s LEFT JOIN Register_Member b ON b.ID = s.F1 WHERE b.ID IS NULL)
    BEGIN
        SELECT -5 Code, '参会人员不存在' ErrMsg
        RETURN -5
    END
    SELECT @n = COUNT(*) FROM dbo.f_splitstr(@students, ',')
    SET @days = CASE WHEN ISNULL(@InDate, '') = '' OR ISNULL(@OutDate, '') = '' THEN 0 ELSE DATEDIFF(dd, @InDate, @OutDate) END

    BEGIN TRANSACTION
    INSERT INTO Register_Meeting_MemberRegister(MemberID, RegisterID, RegisterDate, Status, Remark, ContactName, ContactPhone, ReceiveReceiptWay,
        HotelName, MeetPlaceID, StandRoomSum, SingRoomSum, IsHotel, IsMeal, InDate, OutDate, Days, PayMode, Content, DiscountBalance)
    VALUES (@mid, @RegisterID, @now, @Status, @Remark, @MainLinkName, @MainLinkPhone, NULLIF(@ReceiveReceiptWay, ''),
        @HotelName, NULLIF(@MeetPlaceID, ''), CONVERT(int, ISNULL(@StandRoomSum, '')), CONVERT(int, ISNULL(@SingRoomSum, '')), @hotel,
        CONVERT(int, ISNULL(@IsMeal, '')), NULLIF(@InDate, ''), NULLIF(@OutDate, ''), @days, NULLIF(@PayMode, ''), @Content, 0)
    SET @id = SCOPE_IDENTITY()
    IF ISNULL(@RegisterID, '') = ''
        UPDATE Register_Meeting_MemberRegister SET RegisterID = 'HY' + CONVERT(varchar(8), @now, 112) + RIGHT('00000' + CONVERT(varchar(20), @id), 5) WHERE ID = @id

    -- 每个场次一行：会务费 = 单价 × 人数；住宿费按人：单人间/统一分配/标间单住 = 天数 × 房价，标间合住 = 天数 × 房价 / 2
    INSERT INTO Register_Meeting_MemberRegisterTrainingClass(MemberRegisterID, TrainingClassID, Amount, RegisterFee, HotelFee, HotelMealsFee, LunchFee, ShouldBalance, ActuralBalance)
    SELECT @id, c.ID, @n, ISNULL(c.Price, 0) * @n,
           CASE WHEN @hotel = 0 THEN 0 WHEN @hotel IN (3, 5) THEN @days * ISNULL(c.HotelPrice, 0) * @n ELSE @days * ISNULL(c.HotelPrice, 0) / @hotel * @n END,
           0, 0, 0, 0
    FROM Register_Meeting_TrainingClass c
    WHERE c.ID IN (SELECT F1 FROM dbo.f_splitstr(@classes, ','))
    UPDATE Register_Meeting_MemberRegisterTrainingClass SET ShouldBalance = RegisterFee + HotelFee + HotelMealsFee + LunchFee WHERE MemberRegisterID = @id

    INSERT INTO Register_Meeting_TrainingClassStudent(MemberRegisterTrainingClassID, MemberID, IsSign, IsRece, IsCancel, IsHotel, IsMeal)
    SELECT g.ID, s.F1, 0, 0, 0, @hotel, CONVERT(int, ISNULL(@IsMeal, ''))
    FROM Register_Meeting_MemberRegisterTrainingClass g CROSS JOIN dbo.f_splitstr(@students, ',') s
    WHERE g.MemberRegisterID = @id

    UPDATE Register_Meeting_MemberRegister
    SET RegisterFee = (SELECT SUM(RegisterFee) FROM Register_Meeting_MemberRegisterTrainingClass WHERE MemberRegisterID = @id),
        HotelFee = (SELECT SUM(HotelFee) FROM Register_Meeting_MemberRegisterTrainingClass WHERE MemberRegisterID = @id),
        ShouldBalance = (SELECT SUM(ShouldBalance) FROM Register_Meeting_MemberRegisterTrainingClass WHERE MemberRegisterID = @id)
    WHERE ID = @id
    COMMIT TRANSACTION

    SELECT ID, RegisterID, MemberID, Status, ShouldBalance FROM Register_Meeting_MemberRegister WHERE ID = @id
    RETURN @id
END
GO

-- 会议报名（网站）：待审核
CREATE PROCEDURE dbo.Register_Meeting_TrainingClassRegister
    @MemberID varchar(50) = '', @ResourceID varchar(50) = '', @TrainingClassID varchar(1000) = '', @StudentID varchar(max) = '',
    @Source varchar(50) = '', @RegisterID varchar(50) = '', @MainLinkName nvarchar(100) = '', @MainLinkPhone nvarchar(50) = '',
    @ReceiveReceiptWay varchar(20) = '', @HotelName nvarchar(200) = '', @MeetPlaceID varchar(20) = '', @StandRoomSum varchar(20) = '',
    @SingRoomSum varchar(20) = '', @IsHotel varchar(20) = '', @IsMeal varchar(20) = '', @InDate varchar(30) = '', @OutDate varchar(30) = '',
    @PayMode varchar(20) = '', @Content nvarchar(max) = '', @Remark nvarchar(800) = '', @MemberName varchar(255) = '', @Mobile varchar(255) = '',
    @Sex nvarchar(10) = '', @WorkCompany nvarchar(200) = '', @JobTitle varchar(20) = '', @WeChatID varchar(255) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int
    EXEC @rc = dbo.Register_Meeting_RegisterSave @Status = 1, @Remark = @Remark, @MemberID = @MemberID, @ResourceID = @ResourceID,
        @TrainingClassID = @TrainingClassID, @StudentID = @StudentID, @Source = @Source, @RegisterID = @RegisterID,
        @MainLinkName = @MainLinkName, @MainLinkPhone = @MainLinkPhone, @ReceiveReceiptWay = @ReceiveReceiptWay, @HotelName = @HotelName,
        @MeetPlaceID = @MeetPlaceID, @StandRoomSum = @StandRoomSum, @SingRoomSum = @SingRoomSum, @IsHotel = @IsHotel, @IsMeal = @IsMeal,
        @InDate = @InDate, @OutDate = @OutDate, @PayMode = @PayMode, @Content = @Content, @MemberName = @MemberName, @Mobile = @Mobile,
        @Sex = @Sex, @WorkCompany = @WorkCompany, @JobTitle = @JobTitle, @WeChatID = @WeChatID
    RETURN @rc
END
GO

-- 会议报名 待审核（Zzs）
CREATE PROCEDURE dbo.Register_Meeting_ZzsRegister
    @MemberID varchar(50) = '', @ResourceID varchar(50) = '', @TrainingClassID varchar(1000) = '', @StudentID varchar(max) = '',
    @Source varchar(50) = '', @RegisterID varchar(50) = '', @MainLinkName nvarchar(100) = '', @MainLinkPhone nvarchar(50) = '',
    @ReceiveReceiptWay varchar(20) = '', @HotelName nvarchar(200) = '', @MeetPlaceID varchar(20) = '', @StandRoomSum varchar(20) = '',
    @SingRoomSum varchar(20) = '', @IsHotel varchar(20) = '', @IsMeal varchar(20) = '', @InDate varchar(30) = '', @OutDate varchar(30) = '',
    @PayMode varchar(20) = '', @Content nvarchar(max) = '', @Remark nvarchar(800) = '', @MemberName varchar(255) = '', @Mobile varchar(255) = '',
    @Sex nvarchar(10) = '', @WorkCompany nvarchar(200) = '', @JobTitle varchar(20) = '', @WeChatID varchar(255) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int
    EXEC @rc = dbo.Register_Meeting_RegisterSave @Status = 1, @Remark = @Remark, @MemberID = @MemberID, @ResourceID = @ResourceID,
        @TrainingClassID = @TrainingClassID, @StudentID = @StudentID, @Source = @Source, @RegisterID = @RegisterID,
        @MainLinkName = @MainLinkName, @MainLinkPhone = @MainLinkPhone, @ReceiveReceiptWay = @ReceiveReceiptWay, @HotelName = @HotelName,
        @MeetPlaceID = @MeetPlaceID, @StandRoomSum = @StandRoomSum, @SingRoomSum = @SingRoomSum, @IsHotel = @IsHotel, @IsMeal = @IsMeal,
        @InDate = @InDate, @OutDate = @OutDate, @PayMode = @PayMode, @Content = @Content, @MemberName = @MemberName, @Mobile = @Mobile,
        @Sex = @Sex, @WorkCompany = @WorkCompany, @JobTitle = @JobTitle, @WeChatID = @WeChatID
    RETURN @rc
END
GO

-- 会议报名 通过审核（Zzs）：直接为已审核
CREATE PROCEDURE dbo.Register_Meeting_ZzsCheckRegister
    @MemberID varchar(50) = '', @ResourceID varchar(50) = '', @TrainingClassID varchar(1000) = '', @StudentID varchar(max) = '',
    @Source varchar(50) = '', @RegisterID varchar(50) = '', @MainLinkName nvarchar(100) = '', @MainLinkPhone nvarchar(50) = '',
    @ReceiveReceiptWay varchar(20) = '', @HotelName nvarchar(200) = '', @MeetPlaceID varchar(20) = '', @StandRoomSum varchar(20) = '',
    @SingRoomSum varchar(20) = '', @IsHotel varchar(20) = '', @IsMeal varchar(20) = '', @InDate varchar(30) = '', @OutDate varchar(30) = '',
    @PayMode varchar(20) = '', @Content nvarchar(max) = '', @Remark nvarchar(800) = '', @MemberName varchar(255) = '', @Mobile varchar(255) = '',
    @Sex nvarchar(10) = '', @WorkCompany nvarchar(200) = '', @JobTitle varchar(20) = '', @WeChatID varchar(255) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int
    EXEC @rc = dbo.Register_Meeting_RegisterSave @Status = 2, @Remark = @Remark, @MemberID = @MemberID, @ResourceID = @ResourceID,
        @TrainingClassID = @TrainingClassID, @StudentID = @StudentID, @Source = @Source, @RegisterID = @RegisterID,
        @MainLinkName = @MainLinkName, @MainLinkPhone = @MainLinkPhone, @ReceiveReceiptWay = @ReceiveReceiptWay, @HotelName = @HotelName,
        @MeetPlaceID = @MeetPlaceID, @StandRoomSum = @StandRoomSum, @SingRoomSum = @SingRoomSum, @IsHotel = @IsHotel, @IsMeal = @IsMeal,
        @InDate = @InDate, @OutDate = @OutDate, @PayMode = @PayMode, @Content = @Content, @MemberName = @MemberName, @Mobile = @Mobile,
        @Sex = @Sex, @WorkCompany = @WorkCompany, @JobTitle = @JobTitle, @WeChatID = @WeChatID
    RETURN @rc
END
GO

-- 手机（微信）报名：按姓名+手机找到或新建会员，直接通过审核
CREATE PROCEDURE dbo.Register_Meeting_mRegister
    @MemberID varchar(50) = '', @ResourceID varchar(50) = '', @TrainingClassID varchar(1000) = '', @StudentID varchar(max) = '',
    @Source varchar(50) = '', @RegisterID varchar(50) = '', @MainLinkName nvarchar(100) = '', @MainLinkPhone nvarchar(50) = '',
    @ReceiveReceiptWay varchar(20) = '', @HotelName nvarchar(200) = '', @MeetPlaceID varchar(20) = '', @StandRoomSum varchar(20) = '',
    @SingRoomSum varchar(20) = '', @IsHotel varchar(20) = '', @IsMeal varchar(20) = '', @InDate varchar(30) = '', @OutDate varchar(30) = '',
    @PayMode varchar(20) = '', @Content nvarchar(max) = '', @Remark nvarchar(800) = '', @MemberName varchar(255) = '', @Mobile varchar(255) = '',
    @Sex nvarchar(10) = '', @WorkCompany nvarchar(200) = '', @JobTitle varchar(20) = '', @WeChatID varchar(255) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @rc int
    EXEC @rc = dbo.Register_Meeting_RegisterSave @Status = 2, @Remark = '微信报名直接通过', @MemberID = @MemberID, @ResourceID = @ResourceID,
        @TrainingClassID = @TrainingClassID, @StudentID = @StudentID, @Source = @Source, @RegisterID = @RegisterID,
        @MainLinkName = @MainLinkName, @MainLinkPhone = @MainLinkPhone, @ReceiveReceiptWay = @ReceiveReceiptWay, @HotelName = @HotelName,
        @MeetPlaceID = @MeetPlaceID, @StandRoomSum = @StandRoomSum, @SingRoomSum = @SingRoomSum, @IsHotel = @IsHotel, @IsMeal = @IsMeal,
        @InDate = @InDate, @OutDate = @OutDate, @PayMode = @PayMode, @Content = @Content, @MemberName = @MemberName, @Mobile = @Mobile,
        @Sex = @Sex, @WorkCompany = @WorkCompany, @JobTitle = @JobTitle, @WeChatID = @WeChatID
    RETURN @rc
END
GO

-- 一个报名的参会人员
CREATE PROCEDURE dbo.Register_Meeting_TrainingClassStudent_GetByMemberRegisterID
    @MemberRegisterID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT a.*, b.MemberName, b.Sex, b.Mobile, b.WorkCompany, b.JobTitle, c.MemberRegisterID, c.TrainingClassID, d.TrainingClassName
    FROM Register_Meeting_TrainingClassStudent a
        JOIN Register_Meeting_MemberRegisterTrainingClass c ON c.ID = a.MemberRegisterTrainingClassID
        LEFT JOIN Register_Member b ON b.ID = a.MemberID
        LEFT JOIN Register_Meeting_TrainingClass d ON d.ID = c.TrainingClassID
    WHERE c.MemberRegisterID = @MemberRegisterID
    ORDER BY a.ID
END
GO

-- 请示单/报名表打印：
-- 表0 打印设置（CompanyReportName, PersonalReportName, PrintPaged, MemberType 报名人类型 1 单位）
-- 表1 报名（一行），表2 参会人员（每人一行）；列名即报表模板（System_ReportDefinition.ReportContent，MenuID 1070）里的 {列名}
CREATE PROCEDURE dbo.Register_Meeting_MemberRegisterPrint
    @MemberRegisterID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 f.CompanyReportName, f.PersonalReportName, ISNULL(f.PrintPaged, 1) PrintPaged, ISNULL(b.MemberType, 2) MemberType, a.ID, a.RegisterID
    FROM Register_Meeting_MemberRegister a
        LEFT JOIN Register_Member b ON b.ID = a.MemberID
        LEFT JOIN Register_Meeting_MemberRegisterTrainingClass c ON c.MemberRegisterID = a.ID
        LEFT JOIN Register_Meeting_TrainingClass d ON d.ID = c.TrainingClassID
        LEFT JOIN WEB_Resource e ON e.ID = d.ResourceID
        LEFT JOIN Register_ReportPrintMap f ON f.ResourceID = e.ResourceID
    WHERE a.ID = @MemberRegisterID
    ORDER BY c.ID

    -- 表1 与表2 列相同：报名的列 + 一个人的列（表1 为报名人本人，表2 为每个参会人员）
    SELECT TOP 1 a.ID, a.RegisterID, CONVERT(varchar(10), a.RegisterDate, 120) RegisterDate,
           CASE WHEN b.MemberType = 1 THEN b.MemberName ELSE ISNULL(b.WorkCompany, '') END CompanyName,
           ISNULL(a.ContactName, '') ContactName, ISNULL(a.ContactPhone, '') ContactPhone, e.Title, d.TrainingClassName,
           CONVERT(varchar(10), d.StudyDate, 120) StudyDate, ISNULL(d.StudyPlace, '') StudyPlace,
           (SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent s JOIN Register_Meeting_MemberRegisterTrainingClass g ON g.ID = s.MemberRegisterTrainingClassID
            WHERE g.MemberRegisterID = a.ID) Amount,
           ISNULL(a.ShouldBalance, 0) ShouldBalance,
           STUFF((SELECT ',' + m.MemberName FROM Register_Meeting_TrainingClassStudent s
                      JOIN Register_Meeting_MemberRegisterTrainingClass g ON g.ID = s.MemberRegisterTrainingClassID
                      JOIN Register_Member m ON m.ID = s.MemberID
                  WHERE g.MemberRegisterID = a.ID ORDER BY s.ID FOR XML PATH('')), 1, 1, '') StudentNames,
           1 RowNo, b.MemberName, ISNULL(b.Sex, '') Sex, ISNULL(b.Mobile, '') Mobile, ISNULL(b.WorkCompany, '') WorkCompany
    FROM Register_Meeting_MemberRegister a
        LEFT JOIN Register_Member b ON b.ID = a.MemberID
        LEFT JOIN Register_Meeting_MemberRegisterTrainingClass c ON c.MemberRegisterID = a.ID
        LEFT JOIN Register_Meeting_TrainingClass d ON d.ID = c.TrainingClassID
        LEFT JOIN WEB_Resource e ON e.ID = d.ResourceID
    WHERE a.ID = @MemberRegisterID
    ORDER BY c.ID

    SELECT a.ID, a.RegisterID, CONVERT(varchar(10), a.RegisterDate, 120) RegisterDate,
           CASE WHEN x.MemberType = 1 THEN x.MemberName ELSE ISNULL(m.WorkCompany, '') END CompanyName,
           ISNULL(a.ContactName, '') ContactName, ISNULL(a.ContactPhone, '') ContactPhone, e.Title, d.TrainingClassName,
           CONVERT(varchar(10), d.StudyDate, 120) StudyDate, ISNULL(d.StudyPlace, '') StudyPlace, c.Amount, ISNULL(a.ShouldBalance, 0) ShouldBalance,
           STUFF((SELECT ',' + n.MemberName FROM Register_Meeting_TrainingClassStudent t JOIN Register_Member n ON n.ID = t.MemberID
                  WHERE t.MemberRegisterTrainingClassID = c.ID ORDER BY t.ID FOR XML PATH('')), 1, 1, '') StudentNames,
           ROW_NUMBER() OVER (ORDER BY s.ID) RowNo, m.MemberName, ISNULL(m.Sex, '') Sex, ISNULL(m.Mobile, '') Mobile, ISNULL(m.WorkCompany, '') WorkCompany
    FROM Register_Meeting_TrainingClassStudent s
        JOIN Register_Meeting_MemberRegisterTrainingClass c ON c.ID = s.MemberRegisterTrainingClassID
        JOIN Register_Meeting_MemberRegister a ON a.ID = c.MemberRegisterID
        LEFT JOIN Register_Member x ON x.ID = a.MemberID
        LEFT JOIN Register_Member m ON m.ID = s.MemberID
        LEFT JOIN Register_Meeting_TrainingClass d ON d.ID = c.TrainingClassID
        LEFT JOIN WEB_Resource e ON e.ID = d.ResourceID
    WHERE a.ID = @MemberRegisterID
    ORDER BY s.ID
END
GO

-- 会议缴费（可含优惠）：记一笔缴费，累计实收到报名的会议场次（@TrainingClassID 空则第一个场次），优惠计入报名；
-- 实收 + 优惠达到应缴则报名状态改为 3（已缴费）。返回新缴费记录 ID；
-- -9011 报名不存在，-9012 未审核，-9013 金额须大于 0，-9014 超过应缴（@ErrMsg 为说明）
CREATE PROCEDURE dbo.Register_Meeting_MemberRegisterPaymentAdd
    @ErrMsg nvarchar(50) = '' OUTPUT,
    @MemberRegisterID bigint,
    @TrainingClassID varchar(50) = '',
    @PaidBalance decimal(18,2) = 0,
    @DiscountBalance decimal(18,2) = 0,
    @BookBalance decimal(18,2) = 0,
    @SquareType int = NULL,
    @BillNo varchar(50) = '',
    @OccurDate smalldatetime = NULL,
    @Remark varchar(500) = '',
    @OrderID varchar(50) = '',
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @status int, @should decimal(18,2), @paid decimal(18,2), @discount decimal(18,2), @g bigint, @id bigint
    SELECT @status = Status, @should = ISNULL(ShouldBalance, 0), @discount = ISNULL(DiscountBalance, 0)
    FROM Register_Meeting_MemberRegister WHERE ID = @MemberRegisterID
    IF @status IS NULL
    BEGIN
        SET @ErrMsg = '报名记录不存在'
        RETURN -9011
    END
    IF @status NOT IN (2, 3)
    BEGIN
        SET @ErrMsg = '报名尚未审核，不能缴费'
        RETURN -9012
    END
    SET @PaidBalance = ISNULL(@PaidBalance, 0)
    SET @DiscountBalance = ISNULL(@DiscountBalance, 0)
    IF @PaidBalance < 0 OR @DiscountBalance < 0 OR @PaidBalance + @DiscountBalance <= 0
    BEGIN
        SET @ErrMsg = '缴费金额必须大于0'
        RETURN -9013
    END
    SELECT @paid = ISNULL(SUM(ActuralBalance), 0) FROM Register_Meeting_MemberRegisterTrainingClass WHERE MemberRegisterID = @MemberRegisterID
    IF @paid + @discount + @PaidBalance + @DiscountBalance > @should
    BEGIN
        SET @ErrMsg = '缴费金额超过应缴金额'
        RETURN -9014
    END
    SELECT TOP 1 @g = ID FROM Register_Meeting_MemberRegisterTrainingClass
    WHERE MemberRegisterID = @MemberRegisterID AND (ISNULL(@TrainingClassID, '') = '' OR TrainingClassID = @TrainingClassID)
    ORDER BY ID

    BEGIN TRANSACTION
    INSERT INTO Register_Meeting_MemberRegisterPayment(MemberRegisterTrainingClassID, MemberID, PaidBalance, DiscountBalance, BookBalance, SquareType,
        BillNo, OccurDate, Remark, OrderID, UserID, OperatorDate, IsCancel)
    SELECT ID, MemberID, @PaidBalance, @DiscountBalance, @BookBalance, @SquareType, @BillNo, ISNULL(@OccurDate, GETDATE()), @Remark, @OrderID, @UserID, GETDATE(), 0
    FROM Register_Meeting_MemberRegister WHERE ID = @MemberRegisterID
    SET @id = SCOPE_IDENTITY()
    UPDATE Register_Meeting_MemberRegisterTrainingClass SET ActuralBalance = ISNULL(ActuralBalance, 0) + @PaidBalance WHERE ID = @g
    UPDATE Register_Meeting_MemberRegister
    SET DiscountBalance = @discount + @DiscountBalance, BillNo = CASE WHEN ISNULL(@BillNo, '') = '' THEN BillNo ELSE @BillNo END,
        Status = CASE WHEN @paid + @discount + @PaidBalance + @DiscountBalance >= @should THEN 3 ELSE Status END
    WHERE ID = @MemberRegisterID
    COMMIT TRANSACTION
    SET @ErrMsg = ''
    RETURN @id
END
GO

-- 缴费冲帐：该笔缴费作废（IsCancel = 1），实收与优惠退回，已缴费的报名回到已审核。返回 1；-1 缴费记录不存在，-2 已冲帐
CREATE PROCEDURE dbo.Register_Meeting_MemberRegisterPaymentCancel
    @MemberRegisterPaymentID bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @r bigint, @cancel int, @paid decimal(18,2), @discount decimal(18,2)
    SELECT @r = MemberRegisterTrainingClassID, @cancel = ISNULL(IsCancel, 0), @paid = ISNULL(PaidBalance, 0), @discount = ISNULL(DiscountBalance, 0)
    FROM Register_Meeting_MemberRegisterPayment WHERE ID = @MemberRegisterPaymentID
    IF @r IS NULL RETURN -1
    IF @cancel = 1 RETURN -2
    BEGIN TRANSACTION
    UPDATE Register_Meeting_MemberRegisterPayment SET IsCancel = 1, CancelUserID = @UserID, CancelDate = GETDATE() WHERE ID = @MemberRegisterPaymentID
    UPDATE Register_Meeting_MemberRegisterTrainingClass SET ActuralBalance = ISNULL(ActuralBalance, 0) - @paid
    WHERE ID = (SELECT TOP 1 ID FROM Register_Meeting_MemberRegisterTrainingClass WHERE MemberRegisterID = @r AND ISNULL(ActuralBalance, 0) >= @paid ORDER BY ID)
    UPDATE Register_Meeting_MemberRegister
    SET DiscountBalance = ISNULL(DiscountBalance, 0) - @discount, Status = CASE WHEN Status = 3 THEN 2 ELSE Status END
    WHERE ID = @r
    COMMIT TRANSACTION
    RETURN 1
END
GO

-- 红冲再收：已冲帐的一笔缴费重新收取（另记一笔相同金额的缴费），规则同缴费。返回新缴费记录 ID；
-- -1 缴费记录不存在，-2 该缴费未冲帐，-3 报名未审核，-4 超过应缴
CREATE PROCEDURE dbo.Register_Meeting_MemberRegisterPaymentRePay
    @ID bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @r bigint, @cancel int, @pay decimal(18,2), @dis decimal(18,2), @book decimal(18,2), @square int, @bill varchar(50),
        @remark varchar(500), @order varchar(50), @class varchar(50), @rc int, @msg nvarchar(50)
    SELECT @r = p.MemberRegisterTrainingClassID, @cancel = ISNULL(p.IsCancel, 0), @pay = p.PaidBalance, @dis = p.DiscountBalance,
           @book = p.BookBalance, @square = p.SquareType, @bill = p.BillNo, @remark = p.Remark, @order = p.OrderID
    FROM Register_Meeting_MemberRegisterPayment p WHERE p.ID = @ID
    IF @r IS NULL RETURN -1
    IF @cancel = 0 RETURN -2
    EXEC @rc = dbo.Register_Meeting_MemberRegisterPaymentAdd @ErrMsg = @msg OUTPUT, @MemberRegisterID = @r, @TrainingClassID = '',
        @PaidBalance = @pay, @DiscountBalance = @dis, @BookBalance = @book, @SquareType = @square, @BillNo = @bill, @OccurDate = NULL,
        @Remark = @remark, @OrderID = @order, @UserID = @UserID
    IF @rc = -9012 RETURN -3
    IF @rc <= -9013 RETURN -4
    RETURN @rc
END
GO

-- 会议的场次（报名选场次时用）：A = Register_Meeting_TrainingClass（@Condition 按别名 A 写，单引号以 @ 代替），
-- 含已报人数 RegisterAmount 与该会员已有的报名 MemberRegisterID（没有为 0）
CREATE PROCEDURE dbo.Register_Meeting_TrainingClass_GetByResourceID
    @ResourceID bigint = 0,
    @MemberID bigint = 0,
    @Condition nvarchar(800) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @sql nvarchar(max)
    SET @sql = 'SELECT A.*, B.Title, ISNULL(R.RegisterAmount, 0) RegisterAmount, ISNULL(M.MemberRegisterID, 0) MemberRegisterID
    FROM Register_Meeting_TrainingClass A
        LEFT JOIN WEB_Resource B ON B.ID = A.ResourceID
        LEFT JOIN (SELECT g.TrainingClassID, COUNT(s.ID) RegisterAmount FROM Register_Meeting_MemberRegisterTrainingClass g
                   JOIN Register_Meeting_TrainingClassStudent s ON s.MemberRegisterTrainingClassID = g.ID GROUP BY g.TrainingClassID) R ON R.TrainingClassID = A.ID
        LEFT JOIN (SELECT g.TrainingClassID, MAX(r.ID) MemberRegisterID FROM Register_Meeting_MemberRegisterTrainingClass g
                   JOIN Register_Meeting_MemberRegister r ON r.ID = g.MemberRegisterID
                   WHERE r.MemberID = ' + CONVERT(varchar(20), ISNULL(@MemberID, 0)) + ' GROUP BY g.TrainingClassID) M ON M.TrainingClassID = A.ID
    WHERE A.ResourceID = ' + CONVERT(varchar(20), ISNULL(@ResourceID, 0)) + ' ' + REPLACE(ISNULL(@Condition, ''), '@', '''') + '
    ORDER BY A.OrderID, A.ID'
    EXEC(@sql)
END
GO

-- 删除一个参会人员（及其住宿记录），重算该报名场次的人数
CREATE PROCEDURE dbo.Register_Meeting_TrainingClassStudent_Delete
    @TrainingClassStudentID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @g bigint
    SELECT @g = MemberRegisterTrainingClassID FROM Register_Meeting_TrainingClassStudent WHERE ID = @TrainingClassStudentID
    IF @g IS NULL RETURN -1
    DELETE FROM Register_Meeting_HotelList WHERE TrainingClassStudentID = @TrainingClassStudentID
    DELETE FROM Register_Meeting_TrainingClassStudent WHERE ID = @TrainingClassStudentID
    UPDATE Register_Meeting_MemberRegisterTrainingClass
    SET Amount = (SELECT COUNT(*) FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterTrainingClassID = @g)
    WHERE ID = @g
    RETURN 1
END
GO
