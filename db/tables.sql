-- 数据库表（SQL Server）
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
