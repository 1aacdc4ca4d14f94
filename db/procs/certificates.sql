-- 证书、考试成绩、考勤与听课证：存储过程，及只有这些过程用到的表

-- 导入暂存表：网页把上传的 Excel 逐行写入，同一次上传用同一个导入批号 ImportID；
-- 导入过程按批号读取待导入（ImportStatus=0）的行，导入成功置 1，失败置 2 并写 ErrMsg。
CREATE TABLE dbo.[Register_StudentAttendanceImportData] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ImportID] bigint NOT NULL,
    [StudentID] nvarchar(50) NULL,          -- 听课证号 Register_MemberClassPermit.StudentID
    [StudyDate] datetime NULL,
    [StudyDatePart] int NULL,               -- 1 上午 2 下午 3 晚上
    [SignInTime] datetime NULL,
    [SignInStatus] int NULL,                -- 1 正常 2 迟到 3 缺勤；空则按教室签到时间计算
    [Remark] nvarchar(500) NULL,
    [ImportStatus] int NOT NULL DEFAULT (0),
    [ErrMsg] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_StudentAttendance2ImportData] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ImportID] bigint NOT NULL,
    [TermID] bigint NULL,
    [StudentNO] nvarchar(50) NULL,          -- 期学员学号 Register_TrainingTermStudent.StudentNO
    [StudyDate] datetime NULL,
    [StudyDatePart] int NULL,
    [SignInTime] datetime NULL,
    [SignOffTime] datetime NULL,
    [SignInStatus] int NULL,                -- 空则按培训科目的签到时间计算
    [Remark] nvarchar(500) NULL,
    [ImportStatus] int NOT NULL DEFAULT (0),
    [ErrMsg] nvarchar(200) NULL
)
GO
CREATE TABLE dbo.[Register_MemberExamScoreImportData] (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ImportID] bigint NOT NULL,
    [TrainingClassID] bigint NULL,
    [CardID] nvarchar(100) NULL,            -- 身份证号 Register_Member.CardID
    [MemberName] nvarchar(100) NULL,
    [ExamName] nvarchar(200) NULL,
    [ExamScore] decimal(18,2) NULL,
    [ExamDate] datetime NULL,
    [Remark] nvarchar(500) NULL,
    [ImportStatus] int NOT NULL DEFAULT (0),
    [ErrMsg] nvarchar(200) NULL
)
GO

-- ---------------------------------------------------------------- 证书（Certificate）

-- 证书分页：与 Certificate.GetByQuery 同一查询与别名（A 证书 B 期学员 C 期 D 会员）
CREATE PROCEDURE dbo.Register_MemberCertificate_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'B.StudentNo asc'
    SET @from = N' from Register_MemberCertificate A inner join Register_TrainingTermStudent B on A.TermStudentID = B.ID'
        + N' inner join Register_TrainingTerm C on B.TermID = C.ID inner join Register_Member D on A.MemberID = D.ID where 1 = 1 ' + ISNULL(@Condition, '')
    SET @sql = N'select * from (select row_number() over(order by ' + @OrderBy + N') rowIndex, A.*, B.StudentNo,'
        + N' Isnull(A.TermDateBegin,C.TermBeginDate) TermBeginDate, Isnull(A.TermDateEnd,C.TermEndDate) TermEndDate, D.MemberName' + @from
        + N') list where list.rowIndex between ' + CAST(@PageSize * @PageIndex + 1 AS nvarchar(20)) + N' and ' + CAST(@PageSize * (@PageIndex + 1) AS nvarchar(20))
        + N' order by list.rowIndex'
    EXEC(@sql)
    SET @sql = N'select count(A.ID)' + @from
    EXEC(@sql)
END
GO

-- 科目的起始证书号：该科目各期证书中最大的流水号 + 1（证书号 = 科目证书前缀 + 流水号）；返回值即号码
CREATE PROCEDURE dbo.Register_Training_GetStartCertificateID
    @CategorID bigint
AS
BEGIN
    DECLARE @prefix nvarchar(100), @max int
    SELECT @prefix = ISNULL(CertificatePrefix, '') FROM Register_TrainingCategory WHERE ID = @CategorID
    SET @prefix = ISNULL(@prefix, '')
    SELECT @max = MAX(CASE WHEN ISNUMERIC(SUBSTRING(A.CertificateID, LEN(@prefix) + 1, 50)) = 1
                           THEN CAST(SUBSTRING(A.CertificateID, LEN(@prefix) + 1, 50) AS int) END)
    FROM Register_MemberCertificate A
        INNER JOIN Register_TrainingTermStudent B ON A.TermStudentID = B.ID
        INNER JOIN Register_TrainingTerm C ON B.TermID = C.ID
    WHERE C.TrainingCategoryID = @CategorID AND ISNULL(A.CertificateID, '') <> '' AND LEFT(A.CertificateID, LEN(@prefix)) = @prefix
    RETURN ISNULL(@max, 0) + 1
END
GO

-- 给选中的证书（@cerIds：证书 ID 逗号列表）按学号顺序从 @startCerNo 起编号并写发证日期；
-- 已审核可打印（IsCanPrint=1，即锁定）的证书不动
CREATE PROCEDURE dbo.Register_Training_CreateCertificateNo
    @cateID bigint,
    @cerIds nvarchar(4000),
    @startCerNo int,
    @createDate nvarchar(20) = ''
AS
BEGIN
    DECLARE @prefix nvarchar(100), @len int, @list nvarchar(4000)
    SELECT @prefix = ISNULL(CertificatePrefix, ''), @len = ISNULL(Certificatelength, 0) FROM Register_TrainingCategory WHERE ID = @cateID
    SET @prefix = ISNULL(@prefix, '')
    SET @len = ISNULL(@len, 0)
    SET @list = ',' + REPLACE(ISNULL(@cerIds, ''), ' ', '') + ','

    UPDATE A SET CertificateID = @prefix + CASE WHEN @len > LEN(CAST(@startCerNo + N.rn - 1 AS nvarchar(20)))
                THEN RIGHT('00000000000000000000' + CAST(@startCerNo + N.rn - 1 AS nvarchar(20)), @len)
                ELSE CAST(@startCerNo + N.rn - 1 AS nvarchar(20)) END,
        CertificateDate = CASE WHEN ISNULL(@createDate, '') = '' THEN A.CertificateDate ELSE CAST(@createDate AS datetime) END
    FROM Register_MemberCertificate A
        INNER JOIN (SELECT A2.ID, ROW_NUMBER() OVER (ORDER BY B2.StudentNO, A2.ID) rn
                    FROM Register_MemberCertificate A2 INNER JOIN Register_TrainingTermStudent B2 ON A2.TermStudentID = B2.ID
                    WHERE CHARINDEX(',' + CAST(A2.ID AS nvarchar(20)) + ',', @list) > 0 AND ISNULL(A2.IsCanPrint, 0) = 0) N ON N.ID = A.ID
    RETURN 1
END
GO

-- 一期中学号在 @stuNoB～@stuNoE（空为不限）的学员证书，按学号从 @certID 起编号并写发证日期；锁定的不动
CREATE PROCEDURE dbo.Register_MemberCertificate_UpdateCertID
    @termID bigint,
    @stuNoB nvarchar(10) = '',
    @stuNoE nvarchar(10) = '',
    @certID int,
    @certDate datetime = NULL
AS
BEGIN
    DECLARE @prefix nvarchar(100), @len int
    SELECT @prefix = ISNULL(D.CertificatePrefix, ''), @len = ISNULL(D.Certificatelength, 0)
    FROM Register_TrainingTerm C INNER JOIN Register_TrainingCategory D ON C.TrainingCategoryID = D.ID WHERE C.ID = @termID
    SET @prefix = ISNULL(@prefix, '')
    SET @len = ISNULL(@len, 0)

    UPDATE A SET CertificateID = @prefix + CASE WHEN @len > LEN(CAST(@certID + N.rn - 1 AS nvarchar(20)))
                THEN RIGHT('00000000000000000000' + CAST(@certID + N.rn - 1 AS nvarchar(20)), @len)
                ELSE CAST(@certID + N.rn - 1 AS nvarchar(20)) END,
        CertificateDate = ISNULL(@certDate, A.CertificateDate)
    FROM Register_MemberCertificate A
        INNER JOIN (SELECT A2.ID, ROW_NUMBER() OVER (ORDER BY B2.StudentNO, A2.ID) rn
                    FROM Register_MemberCertificate A2 INNER JOIN Register_TrainingTermStudent B2 ON A2.TermStudentID = B2.ID
                    WHERE B2.TermID = @termID AND ISNULL(A2.IsCanPrint, 0) = 0
                      AND (ISNULL(@stuNoB, '') = '' OR B2.StudentNO >= @stuNoB)
                      AND (ISNULL(@stuNoE, '') = '' OR B2.StudentNO <= @stuNoE)) N ON N.ID = A.ID
    RETURN 1
END
GO

-- 解锁证书：撤销一期中该证书的审核打印（IsCanPrint=0），之后可重新编号、改日期
CREATE PROCEDURE dbo.Register_MemberCertificate_UnLock
    @TermID bigint,
    @CertID bigint
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Register_MemberCertificate A INNER JOIN Register_TrainingTermStudent B ON A.TermStudentID = B.ID
                   WHERE A.ID = @CertID AND B.TermID = @TermID)
        RETURN -1
    UPDATE Register_MemberCertificate SET IsCanPrint = 0 WHERE ID = @CertID
    RETURN 1
END
GO

-- 选中证书（证书 ID 逗号列表）的发证日期取该期结业日期（证书自己的 TermDateEnd 优先）；锁定的不动
CREATE PROCEDURE dbo.Register_Training_UpdateCertificateDate
    @cerIds nvarchar(max)
AS
BEGIN
    DECLARE @list nvarchar(max)
    SET @list = ',' + REPLACE(ISNULL(@cerIds, ''), ' ', '') + ','
    UPDATE A SET CertificateDate = ISNULL(A.TermDateEnd, C.TermEndDate)
    FROM Register_MemberCertificate A
        INNER JOIN Register_TrainingTermStudent B ON A.TermStudentID = B.ID
        INNER JOIN Register_TrainingTerm C ON B.TermID = C.ID
    WHERE CHARINDEX(',' + CAST(A.ID AS nvarchar(20)) + ',', @list) > 0 AND ISNULL(A.IsCanPrint, 0) = 0
    RETURN 1
END
GO

-- 一期中学号在范围内（空为不限）的学员证书改发证日期；锁定的不动
CREATE PROCEDURE dbo.Register_MemberCertificate_UpdateDate
    @termID bigint,
    @stuNoB nvarchar(10) = '',
    @stuNoE nvarchar(10) = '',
    @certDate datetime
AS
BEGIN
    UPDATE A SET CertificateDate = @certDate
    FROM Register_MemberCertificate A INNER JOIN Register_TrainingTermStudent B ON A.TermStudentID = B.ID
    WHERE B.TermID = @termID AND ISNULL(A.IsCanPrint, 0) = 0
      AND (ISNULL(@stuNoB, '') = '' OR B.StudentNO >= @stuNoB)
      AND (ISNULL(@stuNoE, '') = '' OR B.StudentNO <= @stuNoE)
    RETURN 1
END
GO

-- 证书在网站上显示与否（@IDs：证书 ID 逗号列表，空为全期）；未审核打印的证书不能显示（-9011）
CREATE PROCEDURE dbo.Register_MemberCertificate_ShowOnWeb
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @TermID bigint,
    @IDs nvarchar(max) = '',
    @IsWebShow smallint = 1
AS
BEGIN
    DECLARE @list nvarchar(max), @nos nvarchar(max)
    SET @list = ',' + REPLACE(ISNULL(@IDs, ''), ' ', '') + ','
    IF @IsWebShow = 1
    BEGIN
        SET @nos = STUFF((SELECT ',' + B.StudentNO FROM Register_MemberCertificate A INNER JOIN Register_TrainingTermStudent B ON A.TermStudentID = B.ID
                          WHERE B.TermID = @TermID AND (@list = ',,' OR CHARINDEX(',' + CAST(A.ID AS nvarchar(20)) + ',', @list) > 0)
                            AND ISNULL(A.IsCanPrint, 0) <> 1
                          ORDER BY B.StudentNO FOR XML PATH('')), 1, 1, '')
        IF ISNULL(@nos, '') <> ''
        BEGIN
            SET @ErrMsg = N'学号 ' + @nos + N' 的证书尚未审核，不能在网站上显示'
            RETURN -9011
        END
    END
    UPDATE A SET IsWebShow = @IsWebShow
    FROM Register_MemberCertificate A INNER JOIN Register_TrainingTermStudent B ON A.TermStudentID = B.ID
    WHERE B.TermID = @TermID AND (@list = ',,' OR CHARINDEX(',' + CAST(A.ID AS nvarchar(20)) + ',', @list) > 0)
    RETURN 1
END
GO

-- 审核证书可否打印（@IDs：证书 ID 逗号列表，空为全期）；没有证书号或发证日期的不能审核为可打印（-9010）
CREATE PROCEDURE dbo.Register_MemberCertificate_CanPrint
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @TermID bigint,
    @IDs nvarchar(max) = '',
    @IsCanPrint smallint = 1
AS
BEGIN
    DECLARE @list nvarchar(max), @nos nvarchar(max)
    SET @list = ',' + REPLACE(ISNULL(@IDs, ''), ' ', '') + ','
    IF @IsCanPrint = 1
    BEGIN
        SET @nos = STUFF((SELECT ',' + B.StudentNO FROM Register_MemberCertificate A INNER JOIN Register_TrainingTermStudent B ON A.TermStudentID = B.ID
                          WHERE B.TermID = @TermID AND (@list = ',,' OR CHARINDEX(',' + CAST(A.ID AS nvarchar(20)) + ',', @list) > 0)
                            AND (ISNULL(A.CertificateID, '') = '' OR A.CertificateDate IS NULL)
                          ORDER BY B.StudentNO FOR XML PATH('')), 1, 1, '')
        IF ISNULL(@nos, '') <> ''
        BEGIN
            SET @ErrMsg = N'学号 ' + @nos + N' 的证书没有证书号或发证日期，不能审核打印'
            RETURN -9010
        END
    END
    UPDATE A SET IsCanPrint = @IsCanPrint
    FROM Register_MemberCertificate A INNER JOIN Register_TrainingTermStudent B ON A.TermStudentID = B.ID
    WHERE B.TermID = @TermID AND (@list = ',,' OR CHARINDEX(',' + CAST(A.ID AS nvarchar(20)) + ',', @list) > 0)
    RETURN 1
END
GO

-- ---------------------------------------------------------------- 考试成绩（ExamScore、MemberExamScore）

-- 录入成绩：@scoreValues = 期学员ID∝考试ID∝成绩§期学员ID∝考试ID∝成绩§…；@examKind 考试类别（如 正考/补考）。
-- 同一学员、考试、类别已有成绩则改写，成绩为空则删除；成绩是数字时同时记入 ExamScore
CREATE PROCEDURE dbo.Register_ExamScoreSave
    @scoreValues nvarchar(max),
    @examKind nvarchar(2) = '',
    @UserID bigint = 0
AS
BEGIN
    SET XACT_ABORT ON
    SET @examKind = ISNULL(@examKind, '')
    BEGIN TRAN
    DELETE A FROM Register_MemberExamScore A
        INNER JOIN dbo.f_splitstr(@scoreValues, N'§') S
            ON A.TermStudentID = CAST(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 1) AS bigint) AND A.ExamID = CAST(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 2) AS bigint)
    WHERE ISNULL(A.ExamKind, '') = @examKind AND LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3))) = ''

    UPDATE A SET ScoreName = LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3))),
        ExamScore = CASE WHEN ISNUMERIC(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3)) = 1 THEN CAST(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3) AS decimal(18,2)) END,
        UserID = @UserID, ExamDate = GETDATE()
    FROM Register_MemberExamScore A
        INNER JOIN dbo.f_splitstr(@scoreValues, N'§') S
            ON A.TermStudentID = CAST(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 1) AS bigint) AND A.ExamID = CAST(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 2) AS bigint)
    WHERE ISNULL(A.ExamKind, '') = @examKind AND LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3))) <> ''

    INSERT INTO Register_MemberExamScore (TermStudentID, ExamID, MemberID, ExamName, ScoreName, ExamScore, ExamKind, ExamDate, UserID)
    SELECT C.ID, B.ID, C.MemberID, B.ExamName, LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3))),
        CASE WHEN ISNUMERIC(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3)) = 1 THEN CAST(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3) AS decimal(18,2)) END,
        @examKind, GETDATE(), @UserID
    FROM dbo.f_splitstr(@scoreValues, N'§') S
        INNER JOIN Register_TrainingTermStudent C ON C.ID = CAST(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 1) AS bigint)
        INNER JOIN Register_TrainingExam B ON B.ID = CAST(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 2) AS bigint)
    WHERE LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(S.F1, N'∝', 3))) <> ''
      AND NOT EXISTS (SELECT 1 FROM Register_MemberExamScore A WHERE A.TermStudentID = C.ID AND A.ExamID = B.ID AND ISNULL(A.ExamKind, '') = @examKind)
    COMMIT
    RETURN 1
END
GO

-- 导入会员考试成绩：批号 @ID 的暂存行按身份证号找会员，写入（或改写同一班级同名考试的）成绩；返回导入的行数
CREATE PROCEDURE dbo.Register_MemberExamScoreImport
    @UserID bigint = 0,
    @ID bigint
AS
BEGIN
    SET XACT_ABORT ON
    DECLARE @count int
    BEGIN TRAN
    UPDATE Register_MemberExamScoreImportData SET ImportStatus = 2, ErrMsg = N'身份证号找不到会员'
    WHERE ImportID = @ID AND ImportStatus = 0
      AND NOT EXISTS (SELECT 1 FROM Register_Member b WHERE b.CardID = Register_MemberExamScoreImportData.CardID)

    DELETE a FROM Register_MemberExamScore a
        INNER JOIN Register_Member b ON a.MemberID = b.ID
        INNER JOIN Register_MemberExamScoreImportData s ON s.CardID = b.CardID AND s.TrainingClassID = a.TrainingClassID AND s.ExamName = a.ExamName
    WHERE s.ImportID = @ID AND s.ImportStatus = 0

    INSERT INTO Register_MemberExamScore (MemberID, TrainingClassID, ExamName, ExamScore, ExamDate, UserID, Remark)
    SELECT b.ID, s.TrainingClassID, s.ExamName, s.ExamScore, s.ExamDate, @UserID, s.Remark
    FROM Register_MemberExamScoreImportData s
        INNER JOIN Register_Member b ON b.ID = (SELECT MIN(m.ID) FROM Register_Member m WHERE m.CardID = s.CardID)
    WHERE s.ImportID = @ID AND s.ImportStatus = 0
    SET @count = @@ROWCOUNT

    UPDATE Register_MemberExamScoreImportData SET ImportStatus = 1, ErrMsg = NULL WHERE ImportID = @ID AND ImportStatus = 0
    COMMIT
    RETURN @count
END
GO

-- ---------------------------------------------------------------- 考勤（StudentAttendance2：期学员签到）
-- 别名：a 考勤 b 期学员 c 期 d 培训科目（签到时间） e 会员

CREATE PROCEDURE dbo.Register_StudentAttendance2_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = N' from Register_StudentAttendance2 a left join Register_TrainingTermStudent b on a.TermStudentID = b.ID'
        + N' left join Register_TrainingTerm c on b.TermID = c.ID left join Register_TrainingCategory d on c.TrainingCategoryID = d.ID'
        + N' left join Register_Member e on b.MemberID = e.ID where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = N'select * from (select row_number() over(order by ' + @OrderBy + N') rowIndex, a.*,'
        + N' case a.SignInStatus when 1 then ''正常'' when 2 then ''迟到'' when 3 then ''缺勤'' else ''正常'' end SignInStatusName,'
        + N' case a.StudyDatePart when 1 then ''上午'' when 2 then ''下午'' when 3 then ''晚上'' else ''上午'' end StudyDatePartName,'
        + N' case a.StudyDatePart when 2 then d.PMSignInTime when 3 then d.NightSignInTime else d.AMSignInTime end NormalSignInTime,'
        + N' b.StudentNO, b.TermID, c.TermName, d.TrainingName, e.MemberName' + @from
        + N') list where list.rowIndex between ' + CAST(@PageSize * @PageIndex + 1 AS nvarchar(20)) + N' and ' + CAST(@PageSize * (@PageIndex + 1) AS nvarchar(20))
        + N' order by list.rowIndex'
    EXEC(@sql)
    SET @sql = N'select count(*)' + @from
    EXEC(@sql)
END
GO

-- 同上，另加排队状态：同一期、同一天、同一时段中按签到时间的先后序号 QueueNo 与 QueueStatusName（已签到/未签到）
CREATE PROCEDURE dbo.Register_StudentAttendance3_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    DECLARE @from nvarchar(max), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'a.ID desc'
    SET @from = N' from Register_StudentAttendance2 a left join Register_TrainingTermStudent b on a.TermStudentID = b.ID'
        + N' left join Register_TrainingTerm c on b.TermID = c.ID left join Register_TrainingCategory d on c.TrainingCategoryID = d.ID'
        + N' left join Register_Member e on b.MemberID = e.ID where 1=1 ' + ISNULL(@Condition, '')
    SET @sql = N'select * from (select row_number() over(order by ' + @OrderBy + N') rowIndex, a.*,'
        + N' case a.SignInStatus when 1 then ''正常'' when 2 then ''迟到'' when 3 then ''缺勤'' else ''正常'' end SignInStatusName,'
        + N' case a.StudyDatePart when 1 then ''上午'' when 2 then ''下午'' when 3 then ''晚上'' else ''上午'' end StudyDatePartName,'
        + N' case a.StudyDatePart when 2 then d.PMSignInTime when 3 then d.NightSignInTime else d.AMSignInTime end NormalSignInTime,'
        + N' b.StudentNO, b.TermID, c.TermName, d.TrainingName, e.MemberName,'
        + N' case when a.SignInTime is null then null else row_number() over(partition by b.TermID, a.StudyDate, a.StudyDatePart'
        + N' order by case when a.SignInTime is null then 1 else 0 end, a.SignInTime, a.ID) end QueueNo,'
        + N' case when a.SignInTime is null then ''未签到'' else ''已签到'' end QueueStatusName' + @from
        + N') list where list.rowIndex between ' + CAST(@PageSize * @PageIndex + 1 AS nvarchar(20)) + N' and ' + CAST(@PageSize * (@PageIndex + 1) AS nvarchar(20))
        + N' order by list.rowIndex'
    EXEC(@sql)
    SET @sql = N'select count(*)' + @from
    EXEC(@sql)
END
GO

-- 考勤统计：每个期学员的考勤次数及正常、迟到、缺勤次数
CREATE PROCEDURE dbo.Register_StudentAttendance2_Stat
    @Condition nvarchar(1000) = ''
AS
BEGIN
    DECLARE @sql nvarchar(max)
    SET @sql = N'select b.TermID, c.TermName, a.TermStudentID, b.StudentNO, e.MemberName, count(*) AttendanceCount,'
        + N' sum(case when isnull(a.SignInStatus,1) = 1 then 1 else 0 end) NormalCount,'
        + N' sum(case when a.SignInStatus = 2 then 1 else 0 end) LateCount,'
        + N' sum(case when a.SignInStatus = 3 then 1 else 0 end) AbsentCount'
        + N' from Register_StudentAttendance2 a left join Register_TrainingTermStudent b on a.TermStudentID = b.ID'
        + N' left join Register_TrainingTerm c on b.TermID = c.ID left join Register_TrainingCategory d on c.TrainingCategoryID = d.ID'
        + N' left join Register_Member e on b.MemberID = e.ID where 1=1 ' + ISNULL(@Condition, '')
        + N' group by b.TermID, c.TermName, a.TermStudentID, b.StudentNO, e.MemberName order by b.TermID, b.StudentNO'
    EXEC(@sql)
END
GO

-- 导入签到（v2）：批号 @ID 的暂存行按期与学号找期学员；同一学员同一天同一时段已有的考勤被替换；
-- 未给状态的按培训科目签到时间判定（无签到时间为缺勤，晚于签到时间为迟到）；返回导入的行数
CREATE PROCEDURE dbo.Register_StudentAttendanceImport2
    @UserID bigint = 0,
    @ID bigint
AS
BEGIN
    SET XACT_ABORT ON
    DECLARE @count int
    BEGIN TRAN
    UPDATE Register_StudentAttendance2ImportData SET ImportStatus = 2, ErrMsg = N'该期没有这个学号'
    WHERE ImportID = @ID AND ImportStatus = 0
      AND NOT EXISTS (SELECT 1 FROM Register_TrainingTermStudent b
                      WHERE b.TermID = Register_StudentAttendance2ImportData.TermID AND b.StudentNO = Register_StudentAttendance2ImportData.StudentNO)

    DELETE a FROM Register_StudentAttendance2 a
        INNER JOIN Register_TrainingTermStudent b ON a.TermStudentID = b.ID
        INNER JOIN Register_StudentAttendance2ImportData s ON s.TermID = b.TermID AND s.StudentNO = b.StudentNO
            AND s.StudyDate = a.StudyDate AND ISNULL(s.StudyDatePart, 1) = ISNULL(a.StudyDatePart, 1)
    WHERE s.ImportID = @ID AND s.ImportStatus = 0

    INSERT INTO Register_StudentAttendance2 (TermStudentID, StudyDate, StudyDatePart, SignInTime, SignOffTime, SignInStatus, Remark, CreateUserID, CreateDate)
    SELECT b.ID, s.StudyDate, ISNULL(s.StudyDatePart, 1), s.SignInTime, s.SignOffTime,
        ISNULL(s.SignInStatus, CASE WHEN s.SignInTime IS NULL THEN 3
            WHEN CONVERT(varchar(8), s.SignInTime, 108) > CONVERT(varchar(8), CASE ISNULL(s.StudyDatePart, 1) WHEN 2 THEN d.PMSignInTime WHEN 3 THEN d.NightSignInTime ELSE d.AMSignInTime END, 108) THEN 2
            ELSE 1 END),
        s.Remark, @UserID, GETDATE()
    FROM Register_StudentAttendance2ImportData s
        INNER JOIN Register_TrainingTermStudent b ON b.TermID = s.TermID AND b.StudentNO = s.StudentNO
        LEFT JOIN Register_TrainingTerm c ON b.TermID = c.ID
        LEFT JOIN Register_TrainingCategory d ON c.TrainingCategoryID = d.ID
    WHERE s.ImportID = @ID AND s.ImportStatus = 0
    SET @count = @@ROWCOUNT

    UPDATE Register_StudentAttendance2ImportData SET ImportStatus = 1, ErrMsg = NULL WHERE ImportID = @ID AND ImportStatus = 0
    COMMIT
    RETURN @count
END
GO

-- ---------------------------------------------------------------- 考勤（StudentAttendance：听课证签到）

-- 导入考勤：批号 @ID 的暂存行按听课证号找听课证；同一听课证同一天同一时段已有的考勤被替换；
-- 未给状态的按教室签到时间判定；返回导入的行数
CREATE PROCEDURE dbo.Register_StudentAttendanceImport
    @UserID bigint = 0,
    @ID bigint
AS
BEGIN
    SET XACT_ABORT ON
    DECLARE @count int
    BEGIN TRAN
    UPDATE Register_StudentAttendanceImportData SET ImportStatus = 2, ErrMsg = N'听课证号不存在'
    WHERE ImportID = @ID AND ImportStatus = 0
      AND NOT EXISTS (SELECT 1 FROM Register_MemberClassPermit b WHERE b.StudentID = Register_StudentAttendanceImportData.StudentID)

    DELETE a FROM Register_StudentAttendance a
        INNER JOIN Register_MemberClassPermit b ON a.MemberClassPermitID = b.ID
        INNER JOIN Register_StudentAttendanceImportData s ON s.StudentID = b.StudentID
            AND s.StudyDate = a.StudyDate AND ISNULL(s.StudyDatePart, 1) = ISNULL(a.StudyDatePart, 1)
    WHERE s.ImportID = @ID AND s.ImportStatus = 0

    INSERT INTO Register_StudentAttendance (MemberClassPermitID, StudyDate, StudyDatePart, SignInTime, SignInStatus, Remark, CreateUserID, CreateDate)
    SELECT b.ID, s.StudyDate, ISNULL(s.StudyDatePart, 1), s.SignInTime,
        ISNULL(s.SignInStatus, CASE WHEN s.SignInTime IS NULL THEN 3
            WHEN CONVERT(varchar(8), s.SignInTime, 108) > CONVERT(varchar(8), CASE ISNULL(s.StudyDatePart, 1) WHEN 2 THEN d.PMSignInTime WHEN 3 THEN d.NightSignInTime ELSE d.AMSignInTime END, 108) THEN 2
            ELSE 1 END),
        s.Remark, @UserID, GETDATE()
    FROM Register_StudentAttendanceImportData s
        INNER JOIN Register_MemberClassPermit b ON b.ID = (SELECT MIN(p.ID) FROM Register_MemberClassPermit p WHERE p.StudentID = s.StudentID)
        LEFT JOIN Register_TrainingClassRoom d ON b.TrainingClassRoomID = d.ID
    WHERE s.ImportID = @ID AND s.ImportStatus = 0
    SET @count = @@ROWCOUNT

    UPDATE Register_StudentAttendanceImportData SET ImportStatus = 1, ErrMsg = NULL WHERE ImportID = @ID AND ImportStatus = 0
    COMMIT
    RETURN @count
END
GO
