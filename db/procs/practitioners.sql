-- 从业人员统计、开发企业备案项目、试评优费用的存储过程
-- （WebResourcePractitionersInfo.cs、CompanyDeveloperInfo.cs 调用）

-- 行业信息采集列表：按页返回（PageIndex 从 0 起）及总数；别名 a 采集表，b 方案（WEB_Resource），d 会员
CREATE PROCEDURE dbo.Register_WebResourcePractitionersInfo_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = N' from Register_WebResourcePractitionersInfo a
 join WEB_Resource b on a.ResourceID = b.ID
 left join Register_Member d on a.MemberID = d.ID
 where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = N'select * from (select row_number() over(order by ' + @OrderBy + N') rowIndex,
 a.ID, a.ResourceID, a.IndexID, b.TypeId, b.Title ResourceTitle, b.Year, a.MemberID, d.MemberName, a.status, a.CreateDate,
 a.InfoContactName, a.JobTitle, a.ContactNumber, a.MemberUpdateDate, a.CheckerReason, a.CheckerDate' + @from + N') list
 where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1)) + N' order by list.rowIndex;
 select count(1)' + @from
    EXEC(@sql)
END
GO

-- 复制前期物业项目：同一会员此前最近一次有项目的备案，其项目复制到 @developId（原有项目先删）；
-- @type 1 企业备案、2 项目备案，两种备案的项目同在 Register_CompanyProject，复制方式相同。返回复制的个数
CREATE PROCEDURE dbo.Register_CompanyProject_Copy
    @MemberID int,
    @developId int,
    @type int = 1
AS
BEGIN
    DECLARE @fromId bigint
    SELECT TOP 1 @fromId = a.ID FROM Register_CompanyDeveloperInfo a
    JOIN Register_WebResourceActivity b ON b.ID = a.WebResourceActivityID
    WHERE b.MemberID = @MemberID AND a.ID <> @developId
      AND EXISTS (SELECT 1 FROM Register_CompanyProject p WHERE p.developId = a.ID)
    ORDER BY a.ID DESC
    IF @fromId IS NULL RETURN 0
    DELETE FROM Register_CompanyProject WHERE developId = @developId
    INSERT INTO Register_CompanyProject(developId, ProjectName, City, RewardInfo, SonProperty)
    SELECT @developId, ProjectName, City, RewardInfo, SonProperty FROM Register_CompanyProject WHERE developId = @fromId ORDER BY ID
    RETURN @@ROWCOUNT
END
GO

-- 与上一次备案比较项目（按项目名称）：DiffType 新增 / 变更（城市、获奖、面积构成不同）/ 删除，Old* 为上次的值
CREATE PROCEDURE dbo.Register_CompanyProject_Diff
    @ActivityID int,
    @developId int
AS
BEGIN
    DECLARE @MemberID bigint, @oldId bigint
    SELECT @MemberID = MemberID FROM Register_WebResourceActivity WHERE ID = @ActivityID
    SELECT TOP 1 @oldId = a.ID FROM Register_CompanyDeveloperInfo a
    JOIN Register_WebResourceActivity b ON b.ID = a.WebResourceActivityID
    WHERE b.MemberID = @MemberID AND b.ID < @ActivityID ORDER BY b.ID DESC
    SELECT N'新增' AS DiffType, n.ID, n.ProjectName, n.City, n.RewardInfo, n.SonProperty,
           NULL AS OldCity, NULL AS OldRewardInfo, NULL AS OldSonProperty
    FROM Register_CompanyProject n
    WHERE n.developId = @developId
      AND NOT EXISTS (SELECT 1 FROM Register_CompanyProject o WHERE o.developId = @oldId AND o.ProjectName = n.ProjectName)
    UNION ALL
    SELECT N'变更', n.ID, n.ProjectName, n.City, n.RewardInfo, n.SonProperty, o.City, o.RewardInfo, o.SonProperty
    FROM Register_CompanyProject n JOIN Register_CompanyProject o ON o.developId = @oldId AND o.ProjectName = n.ProjectName
    WHERE n.developId = @developId
      AND (ISNULL(n.City, '') <> ISNULL(o.City, '') OR ISNULL(n.RewardInfo, '') <> ISNULL(o.RewardInfo, '') OR ISNULL(n.SonProperty, '') <> ISNULL(o.SonProperty, ''))
    UNION ALL
    SELECT N'删除', o.ID, o.ProjectName, NULL, NULL, NULL, o.City, o.RewardInfo, o.SonProperty
    FROM Register_CompanyProject o
    WHERE o.developId = @oldId
      AND NOT EXISTS (SELECT 1 FROM Register_CompanyProject n WHERE n.developId = @developId AND n.ProjectName = o.ProjectName)
    ORDER BY ProjectName
END
GO

-- 保存试评优费用账单（@ID 为 0 新增，否则修改）：返回账单 ID 与该开发企业的全部账单
CREATE PROCEDURE dbo.Register_Review_RatePaySave
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @ID bigint = 0,
    @ReviewRegistID bigint,
    @PayItem nvarchar(100) = '',
    @Amount decimal(18,2) = 0,
    @PayDate datetime = NULL,
    @Remark nvarchar(500) = ''
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_CompanyDeveloperInfo WHERE ID = @ReviewRegistID)
    BEGIN
        SET @ErrMsg = N'开发企业不存在'
        RETURN -9010
    END
    IF ISNULL(@ID, 0) = 0
    BEGIN
        INSERT INTO Register_ReviewRatePayList(ReviewRegistID, PayItem, Amount, PayDate, Remark)
        VALUES(@ReviewRegistID, @PayItem, @Amount, ISNULL(@PayDate, GETDATE()), @Remark)
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE Register_ReviewRatePayList SET PayItem = @PayItem, Amount = @Amount, PayDate = ISNULL(@PayDate, PayDate), Remark = @Remark
        WHERE ID = @ID AND ReviewRegistID = @ReviewRegistID
    SELECT * FROM Register_ReviewRatePayList WHERE ReviewRegistID = @ReviewRegistID ORDER BY ID
    RETURN @ID
END
GO
