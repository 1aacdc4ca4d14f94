-- 网上活动、评优（专题活动）与星级评定（SQL Server 存储过程）
-- Register_WebResourceActivity.status：2 已提交待审核，3 初审通过，4/5/6 终审结果（资质类活动的公示状态见 WebResourceActivity.AuditGdwy）
-- Register_WebResourceActivity_LevelAssessment.Status：1 已保存，2 已提交，3 初审通过，4 初审未通过，5 复审通过，6 复审未通过

-- 活动报名分页（与 WebResourceActivity.Get 同样的别名：a 报名，a5/a6 审核人，b 会员，c 活动，com 会员单位）
CREATE PROCEDURE dbo.Register_WebResourceActivity_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = ' from Register_WebResourceActivity a
        left join System_Users a5 on a.CheckerUserID=a5.UserID
        left join Register_Member b on a.MemberID=b.ID
        left join WEB_Resource c on a.ResourceID=c.ID
        left join System_Users a6 on a.EndCheckerUserID=a6.UserID
        left join Register_CompanyMember com on com.MemberID=b.ID
        where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') RowIndex, a.*, com.CompanyName, a5.UserName CheckerUserName,'
        + ' a6.UserName EndCheckerUserName, c.Title ResourceTitle, c.TypeID, b.MemberName' + @from
        + ') t where t.RowIndex between ' + CONVERT(varchar(20), @PageIndex * @PageSize + 1) + ' and ' + CONVERT(varchar(20), (@PageIndex + 1) * @PageSize)
        + ' order by t.RowIndex; select count(1)' + @from
    EXEC(@sql)
END
GO

CREATE PROCEDURE dbo.Register_WebResourceActivity_GetByQueryCount
    @Condition nvarchar(1000) = ''
AS
BEGIN
    DECLARE @sql nvarchar(max)
    SET @sql = 'select count(1) from Register_WebResourceActivity a
        left join Register_Member b on a.MemberID=b.ID
        left join WEB_Resource c on a.ResourceID=c.ID
        left join Register_CompanyMember com on com.MemberID=b.ID
        where 1=1 ' + ISNULL(@Condition, '')
    EXEC(@sql)
END
GO

-- 资质申报公示类：把审核后的申报（Register_CompanyDeveloperInfo）中的在管项目数量与面积写入会员单位资料
CREATE PROCEDURE dbo.Register_WebResourceActivity_UpRalvarioInfo
    @ActivityIDs nvarchar(max)
AS
BEGIN
    UPDATE c SET
        c.HouseProjectNum = a.HouseProjectNum, c.HouseProjectArea = a.HouseProjectArea,
        c.OfficeNum = a.OfficeNum, c.OfficeArea = a.OfficeArea,
        c.BusinessNum = a.BusinessNum, c.BusinessArea = a.BusinessArea,
        c.IndustryNum = a.IndustryNum, c.IndustryArea = a.IndustryArea,
        c.SchoolNum = a.SchoolNum, c.SchoolArea = a.SchoolArea,
        c.HospitalNum = a.HospitalNum, c.HospitalArea = a.HospitalArea,
        c.ArenaNum = a.ArenaNum, c.ArenaArea = a.ArenaArea,
        c.OtherNum = a.OtherNum, c.OtherArea = a.OtherArea,
        c.ManagerProjectNum = a.ManagerProjectNum, c.ManagerProjectArea = a.ManagerProjectArea,
        c.OtherProjectNum = a.OtherProjectNum, c.OtherProjectArea = a.OtherProjectArea,
        c.HighFloorArea = a.HighFloorArea, c.MutipleFloorArea = a.MutipleFloorArea, c.OneFloorArea = a.OneFloorArea,
        c.DemonstrationNum = a.DemonstrationNum, c.DemonstrationCountryNum = a.DemonstrationCountryNum,
        c.DemonstrationProvinceNum = a.DemonstrationProvinceNum,
        c.UpdateDate = GETDATE()
    FROM Register_CompanyDeveloperInfo a
        INNER JOIN Register_WebResourceActivity b ON a.WebResourceActivityID = b.ID
        INNER JOIN Register_CompanyMember c ON b.MemberID = c.MemberID
    WHERE b.ID IN (SELECT CONVERT(bigint, F1) FROM dbo.f_splitstr(@ActivityIDs, ',') WHERE LTRIM(RTRIM(F1)) <> '')
    RETURN 1
END
GO

-- 专题活动保存：@ID=0 新增报名（会员为 @CreateUserID，0 时用上物协临时帐号）与专题表，否则修改；
-- 明细以 XML 传入（<root><item ID="" City="" .../></root>）：有 ID 的修改，无 ID 的新增，不在其中的删除。返回结果集为专题表ID
CREATE PROCEDURE dbo.Register_ThemeActivitySave
    @ID bigint = 0,
    @CompanyName nvarchar(50) = '',
    @ConstructionQuality nvarchar(20) = '',
    @CompanyAddress nvarchar(100) = '',
    @PostCode nvarchar(10) = '',
    @Contact nvarchar(20) = '',
    @Tel nvarchar(20) = '',
    @Mobile nvarchar(30) = '',
    @ResourceID bigint = 0,
    @CreateUserID bigint = 0,
    @ItemStr nvarchar(max) = ''
AS
BEGIN
    DECLARE @items xml, @ActivityID bigint, @MemberID bigint, @mess nvarchar(2000)
    SET @items = @ItemStr
    BEGIN TRY
        BEGIN TRAN
        IF ISNULL(@ID, 0) = 0
        BEGIN
            SET @MemberID = @CreateUserID
            IF ISNULL(@MemberID, 0) <= 0
                SELECT @MemberID = ID FROM Register_Member WHERE RegisterID = '上物协临时帐号'
            INSERT INTO Register_WebResourceActivity(ResourceID, MemberID, [status], EntName, CreateDate)
            VALUES(@ResourceID, @MemberID, 2, @CompanyName, GETDATE())
            SET @ActivityID = SCOPE_IDENTITY()
            INSERT INTO Register_ThemeActivity(WebResourceActivityID, ResourceID, CompanyName, ConstructionQuality, CompanyAddress, PostCode, Contact, Tel, Mobile, CreateUserID)
            VALUES(@ActivityID, @ResourceID, @CompanyName, @ConstructionQuality, @CompanyAddress, @PostCode, @Contact, @Tel, @Mobile, @CreateUserID)
            SET @ID = SCOPE_IDENTITY()
        END
        ELSE
        BEGIN
            UPDATE Register_ThemeActivity SET CompanyName = @CompanyName, ConstructionQuality = @ConstructionQuality, CompanyAddress = @CompanyAddress,
                PostCode = @PostCode, Contact = @Contact, Tel = @Tel, Mobile = @Mobile
            WHERE ID = @ID
            UPDATE Register_WebResourceActivity SET EntName = @CompanyName
            WHERE ID IN (SELECT WebResourceActivityID FROM Register_ThemeActivity WHERE ID = @ID)
        END
        DELETE FROM Register_ThemeActivityItem
        WHERE ThemeActivityID = @ID AND ID NOT IN (SELECT T.c.value('@ID', 'nvarchar(20)') FROM @items.nodes('/root/item') T(c))
        UPDATE i SET i.City = T.c.value('@City', 'nvarchar(50)'), i.AreaName = T.c.value('@AreaName', 'nvarchar(50)'),
            i.Content = T.c.value('@Content', 'nvarchar(max)'), i.ContentDate = T.c.value('@ContentDate', 'nvarchar(50)'),
            i.OtherUnit = T.c.value('@OtherUnit', 'nvarchar(200)'), i.ItemType = T.c.value('@ItemType', 'nvarchar(50)'),
            i.Contacter = T.c.value('@Contacter', 'nvarchar(50)'), i.Telephone = T.c.value('@Telephone', 'nvarchar(50)')
        FROM Register_ThemeActivityItem i
            INNER JOIN @items.nodes('/root/item') T(c) ON i.ID = T.c.value('@ID', 'nvarchar(20)')
        WHERE i.ThemeActivityID = @ID
        INSERT INTO Register_ThemeActivityItem(ThemeActivityID, City, AreaName, Content, ContentDate, OtherUnit, ItemType, Contacter, Telephone)
        SELECT @ID, T.c.value('@City', 'nvarchar(50)'), T.c.value('@AreaName', 'nvarchar(50)'), T.c.value('@Content', 'nvarchar(max)'),
            T.c.value('@ContentDate', 'nvarchar(50)'), T.c.value('@OtherUnit', 'nvarchar(200)'), T.c.value('@ItemType', 'nvarchar(50)'),
            T.c.value('@Contacter', 'nvarchar(50)'), T.c.value('@Telephone', 'nvarchar(50)')
        FROM @items.nodes('/root/item') T(c)
        WHERE ISNULL(T.c.value('@ID', 'nvarchar(20)'), '') IN ('', '0')
        COMMIT TRAN
        SELECT @ID AS ID
        RETURN 1
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        SET @mess = ERROR_MESSAGE()
        RAISERROR(@mess, 16, 1)
        RETURN -1
    END CATCH
END
GO

-- 星级评定结果：复审通过（Status 5）的 3A 评定；@Type 1 只取已发布的。
-- @MemberName 单位名称（模糊），@EvaluateBeginDate/@EvaluateEndDate 复审日期，@MemberLevelType 会员类型，@MemberLevel 星级
CREATE PROCEDURE dbo.Register_WebResourceStarRatingLevel_GetByQuery
    @MemberName nvarchar(1000) = '',
    @EvaluateBeginDate nvarchar(20) = '',
    @EvaluateEndDate nvarchar(20) = '',
    @MemberLevelType nvarchar(20) = '',
    @MemberLevel nvarchar(20) = '',
    @Type int = 0
AS
BEGIN
    SELECT a.ID, a.ResourceID, c.Title, a.MemberID, com.CompanyName, s.MemberType, a.Score_Total, a.CreditRating,
        a.FinalAuditDate, a.PublishStatus, a.PublishDate
    FROM Register_WebResourceActivity_LevelAssessment a
        LEFT JOIN WEB_Resource c ON a.ResourceID = c.ID
        LEFT JOIN Register_CompanyMember com ON com.MemberID = a.MemberID
        LEFT JOIN Register_CompanyMember_Status s ON s.MemberID = a.MemberID
    WHERE a.[Status] = 5
        AND (@Type <> 1 OR a.PublishStatus = 1)
        AND (ISNULL(@MemberName, '') = '' OR com.CompanyName LIKE '%' + @MemberName + '%')
        AND (ISNULL(@EvaluateBeginDate, '') = '' OR a.FinalAuditDate >= CONVERT(datetime, @EvaluateBeginDate))
        AND (ISNULL(@EvaluateEndDate, '') = '' OR a.FinalAuditDate < DATEADD(dd, 1, CONVERT(datetime, @EvaluateEndDate)))
        AND (ISNULL(@MemberLevelType, '') = '' OR s.MemberType = @MemberLevelType)
        AND (ISNULL(@MemberLevel, '') = '' OR a.CreditRating = @MemberLevel)
    ORDER BY a.Score_Total DESC, a.ID
END
GO

-- 3A 评定分页（a 评定表，c 活动，com 会员单位，m 会员）；@UserID 为查询人，不限定范围
CREATE PROCEDURE dbo.Register_WebResourceStarRatingLevelAssessment_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(1000) = '',
    @UserID nvarchar(10) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = ' from Register_WebResourceActivity_LevelAssessment a
        left join WEB_Resource c on a.ResourceID=c.ID
        left join Register_CompanyMember com on com.MemberID=a.MemberID
        left join Register_Member m on m.ID=a.MemberID
        where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') RowIndex, a.*, c.Title, com.CompanyName, m.MemberName' + @from
        + ') t where t.RowIndex between ' + CONVERT(varchar(20), @PageIndex * @PageSize + 1) + ' and ' + CONVERT(varchar(20), (@PageIndex + 1) * @PageSize)
        + ' order by t.RowIndex; select count(1)' + @from
    EXEC(@sql)
END
GO

-- 住宅项目申报分页（与 WebResourceStarRating.GetInfoByQurey 同样的别名：A 项目表，B 星级评定，C 活动）
CREATE PROCEDURE dbo.Register_WebResourceStarRatingResidential_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @UserID nvarchar(10) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    SET @from = ' from Register_WebResourceActivity_StarRating_Residential A
        inner join Register_WebResourceActivity_StarRating B on A.StarRatingID = B.ID
        inner join WEB_Resource C on B.ResourceID = C.ID
        left join Register_CompanyMember com on com.MemberID = B.MemberID
        where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by A.ID desc) RowIndex, A.*, C.Title, C.TopDays, com.CompanyName' + @from
        + ') t where t.RowIndex between ' + CONVERT(varchar(20), @PageIndex * @PageSize + 1) + ' and ' + CONVERT(varchar(20), (@PageIndex + 1) * @PageSize)
        + ' order by t.RowIndex; select count(1)' + @from
    EXEC(@sql)
END
GO

-- 非住宅项目申报分页（同住宅）
CREATE PROCEDURE dbo.Register_WebResourceStarRatingNonResidential_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @UserID nvarchar(10) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    SET @from = ' from Register_WebResourceActivity_StarRating_NonResidential A
        inner join Register_WebResourceActivity_StarRating B on A.StarRatingID = B.ID
        inner join WEB_Resource C on B.ResourceID = C.ID
        left join Register_CompanyMember com on com.MemberID = B.MemberID
        where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by A.ID desc) RowIndex, A.*, C.Title, C.TopDays, com.CompanyName' + @from
        + ') t where t.RowIndex between ' + CONVERT(varchar(20), @PageIndex * @PageSize + 1) + ' and ' + CONVERT(varchar(20), (@PageIndex + 1) * @PageSize)
        + ' order by t.RowIndex; select count(1)' + @from
    EXEC(@sql)
END
GO
