-- 培训：期数、班级（培训类别）、期数学员
-- 只由下面的存储过程使用的表

-- 报名名单变更：从原期数登记出来、等待转入其它期数的学员
CREATE TABLE dbo.Register_TrainingTermStudentAlter (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TermStudentID bigint NOT NULL,
    MemberID bigint NULL,
    TermID bigint NULL,                 -- 变更前期数
    StudentNO nvarchar(50) NULL,        -- 变更前学号
    Status int NOT NULL DEFAULT (0),    -- 0 待转入，1 已转入
    UserID bigint NULL,
    CreateDate datetime NULL,
    InTermID bigint NULL,               -- 转入的期数
    InUserID bigint NULL,
    InDate datetime NULL
)
GO
-- 期数学员短信日志（每个号码一行；发送队列为 CRM_MessageSend）
CREATE TABLE dbo.Register_TrainingTermStudentMsg (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TermStudentID bigint NULL,
    TermID bigint NULL,
    MemberID bigint NULL,
    Phone nvarchar(50) NULL,
    Msg nvarchar(500) NULL,
    UserID bigint NULL,
    SendDate datetime NULL
)
GO
-- 在线考试登录日志（临时密码）
CREATE TABLE dbo.Register_TrainingTestPaperLogin (
    ID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MemberID bigint NULL,
    TermStudentID bigint NULL,
    TestPaperID bigint NULL,
    PassWord nvarchar(20) NULL,
    LoginDate datetime NULL
)
GO

-- 保存期数：@ID=0 新增。@ReportStr = 'ReportID,PhoneFront|ReportID,PhoneFront…'（期数的报表，整体替换）
-- 返回期数ID；-2 同一培训类别下期数编号已存在；-3 培训班已关联其它期数；-1 保存出错
CREATE PROCEDURE dbo.Register_Training_TermSave
    @ID bigint = 0,
    @TermNo nvarchar(100),
    @TrainingCategoryID bigint = 0,
    @TrainingClassID bigint = 0,
    @TestPaperID bigint = 0,
    @TermName nvarchar(100) = '',
    @TermNameFront nvarchar(100) = '',
    @TermYear int = 0,
    @TermBeginDate nvarchar(20) = '',
    @TermEndDate nvarchar(20) = '',
    @TermCloseDate nvarchar(20) = '',
    @UpdateUserID bigint = 0,
    @ReportStr nvarchar(max) = '',
    @TermShortName nvarchar(100) = '',
    @ExamID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    SET @ID = ISNULL(@ID, 0)
    IF EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE TermNo = @TermNo AND TrainingCategoryID = @TrainingCategoryID AND ID <> @ID)
        RETURN -2
    IF ISNULL(@TrainingClassID, 0) > 0 AND EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE TrainingClassID = @TrainingClassID AND ID <> @ID)
        RETURN -3
    BEGIN TRY
        BEGIN TRAN
        IF @ID = 0
        BEGIN
            INSERT INTO Register_TrainingTerm(TermNo, TrainingCategoryID, TrainingClassID, TestPaperID, TermName, TermNameFront, TermShortName, TermYear,
                TermBeginDate, TermEndDate, TermCloseDate, ExamID, IsShow, UpdateUserID, UpdateDate)
            VALUES (@TermNo, @TrainingCategoryID, @TrainingClassID, @TestPaperID, @TermName, @TermNameFront, @TermShortName, @TermYear,
                NULLIF(@TermBeginDate, ''), NULLIF(@TermEndDate, ''), NULLIF(@TermCloseDate, ''), @ExamID, 1, @UpdateUserID, GETDATE())
            SET @ID = SCOPE_IDENTITY()
        END
        ELSE
            UPDATE Register_TrainingTerm SET TermNo = @TermNo, TrainingCategoryID = @TrainingCategoryID, TrainingClassID = @TrainingClassID,
                TestPaperID = @TestPaperID, TermName = @TermName, TermNameFront = @TermNameFront, TermShortName = @TermShortName, TermYear = @TermYear,
                TermBeginDate = NULLIF(@TermBeginDate, ''), TermEndDate = NULLIF(@TermEndDate, ''), TermCloseDate = NULLIF(@TermCloseDate, ''),
                ExamID = @ExamID, UpdateUserID = @UpdateUserID, UpdateDate = GETDATE()
            WHERE ID = @ID
        DELETE FROM Register_TrainingTermReport WHERE TermID = @ID
        INSERT INTO Register_TrainingTermReport(TermID, ReportID, PhoneFront)
        SELECT @ID, CONVERT(bigint, dbo.Get_StrArrayStrOfIndex(s.F1, ',', 1)), NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 2))), '')
        FROM dbo.f_splitstr(@ReportStr, '|') s
        WHERE LTRIM(RTRIM(s.F1)) <> ''
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    RETURN @ID
END
GO

-- 保存培训类别（班级）及其考试科目：@ID=0 新增。@ExamStr = 'ExamCode,ExamName,StudyHours|…'
-- （本类别的科目按编号整体替换：已有编号更新，新编号新增，不在列表中的删除）
-- 返回类别ID；-2 班级编号已存在；-3 科目编号已存在（第一个结果集为该科目编号）；-1 保存出错
CREATE PROCEDURE dbo.Register_Category_Save
    @ID bigint = 0,
    @TrainingCode nvarchar(100),
    @TeacherIDS nvarchar(200) = '',
    @TrainingName nvarchar(100) = '',
    @TrainingFullName nvarchar(100) = '',
    @TrainingEnterprise nvarchar(100) = '',
    @CertificateName nvarchar(100) = '',
    @CertificateNameSecond nvarchar(100) = '',
    @CertificatePrefix nvarchar(100) = '',
    @Certificatelength int = 0,
    @FileCard nchar(50) = '',
    @UpdateUserID bigint = 0,
    @ExamStr nvarchar(max) = '',
    @aMSignInTime datetime = NULL,
    @aMSignOffTime datetime = NULL,
    @pMSignInTime datetime = NULL,
    @pMSignOffTime datetime = NULL,
    @nightSignInTime datetime = NULL,
    @nightSignOffTime datetime = NULL
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @code nvarchar(50)
    SET @ID = ISNULL(@ID, 0)
    SET @ExamStr = ISNULL(@ExamStr, '')
    IF EXISTS (SELECT 1 FROM Register_TrainingCategory WHERE TrainingCode = @TrainingCode AND ID <> @ID)
        RETURN -2
    -- 科目编号：列表内重复，或已属于其它类别
    SET @code = NULL
    SELECT TOP 1 @code = x.ExamCode
    FROM (SELECT LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 1))) ExamCode FROM dbo.f_splitstr(@ExamStr, '|') s WHERE LTRIM(RTRIM(s.F1)) <> '') x
    GROUP BY x.ExamCode
    HAVING COUNT(*) > 1
    IF @code IS NULL
        SELECT TOP 1 @code = e.ExamCode
        FROM Register_TrainingExam e
        WHERE e.TrainingCategoryID <> @ID
          AND e.ExamCode IN (SELECT LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 1))) FROM dbo.f_splitstr(@ExamStr, '|') s WHERE LTRIM(RTRIM(s.F1)) <> '')
    IF @code IS NOT NULL
    BEGIN
        SELECT @code AS ExamCode
        RETURN -3
    END
    BEGIN TRY
        BEGIN TRAN
        IF @ID = 0
        BEGIN
            INSERT INTO Register_TrainingCategory(TrainingCode, TeacherIDs, TrainingName, TrainingFullName, TrainingEnterprise, CertificateName, CertificateNameSecond,
                CertificatePrefix, Certificatelength, FileCard, AMSignInTime, AMSignOffTime, PMSignInTime, PMSignOffTime, NightSignInTime, NightSignOffTime,
                IsShow, CreateDate, UpdateUserID, UpdateDate)
            VALUES (@TrainingCode, @TeacherIDS, @TrainingName, @TrainingFullName, @TrainingEnterprise, @CertificateName, @CertificateNameSecond,
                @CertificatePrefix, @Certificatelength, @FileCard, @aMSignInTime, @aMSignOffTime, @pMSignInTime, @pMSignOffTime, @nightSignInTime, @nightSignOffTime,
                1, GETDATE(), @UpdateUserID, GETDATE())
            SET @ID = SCOPE_IDENTITY()
        END
        ELSE
            UPDATE Register_TrainingCategory SET TrainingCode = @TrainingCode, TeacherIDs = @TeacherIDS, TrainingName = @TrainingName, TrainingFullName = @TrainingFullName,
                TrainingEnterprise = @TrainingEnterprise, CertificateName = @CertificateName, CertificateNameSecond = @CertificateNameSecond,
                CertificatePrefix = @CertificatePrefix, Certificatelength = @Certificatelength, FileCard = @FileCard,
                AMSignInTime = @aMSignInTime, AMSignOffTime = @aMSignOffTime, PMSignInTime = @pMSignInTime, PMSignOffTime = @pMSignOffTime,
                NightSignInTime = @nightSignInTime, NightSignOffTime = @nightSignOffTime, UpdateUserID = @UpdateUserID, UpdateDate = GETDATE()
            WHERE ID = @ID
        DELETE FROM Register_TrainingExam
        WHERE TrainingCategoryID = @ID
          AND ExamCode NOT IN (SELECT LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 1))) FROM dbo.f_splitstr(@ExamStr, '|') s WHERE LTRIM(RTRIM(s.F1)) <> '')
        UPDATE e SET ExamName = LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 2))), StudyHours = NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 3))), '')
        FROM Register_TrainingExam e
        INNER JOIN dbo.f_splitstr(@ExamStr, '|') s ON e.ExamCode = LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 1)))
        WHERE e.TrainingCategoryID = @ID
        INSERT INTO Register_TrainingExam(TrainingCategoryID, ExamCode, ExamName, StudyHours)
        SELECT @ID, LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 1))), LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 2))),
            NULLIF(LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 3))), '')
        FROM dbo.f_splitstr(@ExamStr, '|') s
        WHERE LTRIM(RTRIM(s.F1)) <> ''
          AND LTRIM(RTRIM(dbo.Get_StrArrayStrOfIndex(s.F1, ',', 1))) NOT IN (SELECT ExamCode FROM Register_TrainingExam WHERE TrainingCategoryID = @ID)
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    RETURN @ID
END
GO

-- 期数学员分页（别名：A 期数学员，B 会员，D 期数，E 培训类别）
CREATE PROCEDURE dbo.Register_TrainingTermStudent_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'A.StudentNO'
    SET @from = ' from Register_TrainingTermStudent A left join Register_Member B on A.MemberID = B.ID'
        + ' left join Register_TrainingTerm D on A.TermID = D.ID left join Register_TrainingCategory E on D.TrainingCategoryID = E.ID'
        + ' where 1 = 1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') rowIndex, A.ID, A.TermID, A.MemberID, A.StudentNO, A.TrainingClassStudentID,'
        + ' B.MemberName, B.Sex, B.Mobile, B.Phone, B.WorkCompany, B.CardID, D.TermNo, D.TermName, E.TrainingName' + @from
        + ') list where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1))
        + ' order by list.rowIndex; select count(A.ID)' + @from
    EXEC(@sql)
END
GO

-- 期数学员分页（含职称、报名号、证书）：别名 A 期数学员，B 会员，C 证书，D 期数，E 培训类别，F 班级学员，G 报名培训班，H 报名，P 职称
CREATE PROCEDURE dbo.Register_TrainingTermStudent_GetByQuery2
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'A.StudentNO'
    SET @from = ' from Register_TrainingTermStudent A left join Register_Member B on A.MemberID = B.ID'
        + ' left join Register_MemberCertificate C on C.TermStudentID = A.ID'
        + ' left join Register_TrainingTerm D on A.TermID = D.ID left join Register_TrainingCategory E on D.TrainingCategoryID = E.ID'
        + ' left join Register_TrainingClassStudent F on A.TrainingClassStudentID = F.ID'
        + ' left join Register_MemberRegisterTrainingClass G on F.MemberRegisterTrainingClassID = G.ID'
        + ' left join Register_MemberRegister H on G.MemberRegisterID = H.ID'
        + ' left join System_ParamValue P on B.JobTitle = P.ParamValueID and P.ParamTypeID = ''10400501'''
        + ' where 1 = 1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') rowIndex, A.ID, A.TermID, A.MemberID, A.StudentNO, A.TrainingClassStudentID,'
        + ' B.MemberName, B.Sex, B.Mobile, B.Phone, B.WorkCompany, B.CardID, B.Address, B.Education,'
        + ' case when B.JobTitle = 0 then B.OtherJobTitle else P.ParamValueName end JobTitleName,'
        + ' H.RegisterID RegID, C.CertificateID, C.IsCanPrint, D.TermNo, D.TermName, E.TrainingName' + @from
        + ') list where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1))
        + ' order by list.rowIndex; select count(A.ID)' + @from
    EXEC(@sql)
END
GO

-- 删除期数学员及其成绩、证书、评价、变更记录；返回删除的学员数
CREATE PROCEDURE dbo.Register_TrainingTermStudent_Delete
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @n int
    BEGIN TRY
        BEGIN TRAN
        DELETE FROM Register_MemberExamScore WHERE TermStudentID = @ID
        DELETE FROM Register_MemberCertificate WHERE TermStudentID = @ID
        DELETE FROM Register_TrainingEval WHERE TermStudentID = @ID
        DELETE FROM Register_TrainingTermStudentAlter WHERE TermStudentID = @ID
        DELETE FROM Register_TrainingTermStudent WHERE ID = @ID
        SET @n = @@ROWCOUNT
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    RETURN @n
END
GO

-- 导入班级学员：@TrainingClassStudentIDs 为 Register_TrainingClassStudent.ID 列表（逗号分隔），
-- 已在本期的会员跳过，学号接本期最大学号（4 位补零）。返回导入人数；-1 导入失败（期数不存在、出错）
CREATE PROCEDURE dbo.Register_Training_TermStudentLoad
    @TrainingClassStudentIDs nvarchar(3000),
    @TermId bigint,
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @last bigint = 0, @csid bigint, @memberId bigint, @no int, @n int = 0
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @TermId)
        RETURN -1
    BEGIN TRY
        BEGIN TRAN
        WHILE 1 = 1
        BEGIN
            SET @csid = NULL
            SELECT TOP 1 @csid = D.ID, @memberId = D.MemberID
            FROM Register_TrainingClassStudent D
            WHERE D.ID > @last
              AND D.ID IN (SELECT CONVERT(bigint, s.F1) FROM dbo.f_splitstr(@TrainingClassStudentIDs, ',') s WHERE LTRIM(RTRIM(s.F1)) <> '')
            ORDER BY D.ID
            IF @csid IS NULL BREAK
            SET @last = @csid
            IF NOT EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @TermId AND MemberID = @memberId)
            BEGIN
                SELECT @no = ISNULL(MAX(CONVERT(int, StudentNO)), 0) + 1 FROM Register_TrainingTermStudent WHERE TermID = @TermId
                INSERT INTO Register_TrainingTermStudent(TermID, MemberID, TrainingClassStudentID, StudentNO)
                VALUES (@TermId, @memberId, @csid, CASE WHEN @no < 10000 THEN RIGHT('000' + CONVERT(varchar(10), @no), 4) ELSE CONVERT(varchar(10), @no) END)
                SET @n = @n + 1
            END
        END
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    RETURN @n
END
GO

-- 学员调期：@moveType '1' 移动学员 @id；'2' 移动 @termOut 中学号 @stuNoOut1～@stuNoOut2 的学员。
-- 转入 @termIn 后学号从 @stuNoIn 起连续编号（空则接该期最大学号）。
-- 返回移动人数；-1 期数不存在或没有可移动的学员；-2 转入期数的学号已被占用
CREATE PROCEDURE dbo.Register_Training_MoveStudent
    @id bigint = 0,
    @termIn bigint,
    @termOut bigint,
    @stuNoOut1 nvarchar(20) = '',
    @stuNoOut2 nvarchar(20) = '',
    @stuNoIn nvarchar(20) = '',
    @userId bigint = 0,
    @moveType nvarchar(20) = '1'
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @count int, @start int, @no int, @sid bigint, @n int = 0
    IF @termIn = @termOut OR NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @termIn)
        RETURN -1
    IF @moveType = '2'
        SELECT @count = COUNT(*) FROM Register_TrainingTermStudent
        WHERE TermID = @termOut AND CONVERT(int, StudentNO) BETWEEN CONVERT(int, @stuNoOut1) AND CONVERT(int, @stuNoOut2)
    ELSE
        SELECT @count = COUNT(*) FROM Register_TrainingTermStudent WHERE ID = @id AND TermID = @termOut
    IF @count = 0
        RETURN -1
    IF ISNULL(@stuNoIn, '') = ''
        SELECT @start = ISNULL(MAX(CONVERT(int, StudentNO)), 0) + 1 FROM Register_TrainingTermStudent WHERE TermID = @termIn
    ELSE
        SET @start = CONVERT(int, @stuNoIn)
    IF EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @termIn AND CONVERT(int, StudentNO) BETWEEN @start AND @start + @count - 1)
        RETURN -2
    BEGIN TRY
        BEGIN TRAN
        SET @no = @start
        WHILE 1 = 1
        BEGIN
            SET @sid = NULL
            IF @moveType = '2'
                SELECT TOP 1 @sid = ID FROM Register_TrainingTermStudent
                WHERE TermID = @termOut AND CONVERT(int, StudentNO) BETWEEN CONVERT(int, @stuNoOut1) AND CONVERT(int, @stuNoOut2)
                ORDER BY CONVERT(int, StudentNO)
            ELSE
                SELECT @sid = ID FROM Register_TrainingTermStudent WHERE ID = @id AND TermID = @termOut
            IF @sid IS NULL BREAK
            UPDATE Register_TrainingTermStudent
            SET TermID = @termIn, StudentNO = CASE WHEN @no < 10000 THEN RIGHT('000' + CONVERT(varchar(10), @no), 4) ELSE CONVERT(varchar(10), @no) END
            WHERE ID = @sid
            SET @no = @no + 1
            SET @n = @n + 1
        END
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    RETURN @n
END
GO

-- 报名名单变更：把所选期数学员登记为待转入（Status 0）。返回登记人数；
-- -9010 未选择学员，-9011 学员已在变更名单中（@ErrMsg 说明）
CREATE PROCEDURE dbo.Register_TrainingTermStudentAlter_Save
    @ErrMsg nvarchar(100) = '' OUTPUT,
    @TermStudentIDs nvarchar(2000),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @name nvarchar(100), @n int
    SET @ErrMsg = ''
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingTermStudent
                   WHERE ID IN (SELECT CONVERT(bigint, s.F1) FROM dbo.f_splitstr(@TermStudentIDs, ',') s WHERE LTRIM(RTRIM(s.F1)) <> ''))
    BEGIN
        SET @ErrMsg = N'请选择要变更的学员！'
        RETURN -9010
    END
    SET @name = NULL
    SELECT TOP 1 @name = B.MemberName
    FROM Register_TrainingTermStudentAlter X
    INNER JOIN Register_TrainingTermStudent A ON X.TermStudentID = A.ID
    LEFT JOIN Register_Member B ON A.MemberID = B.ID
    WHERE X.Status = 0 AND X.TermStudentID IN (SELECT CONVERT(bigint, s.F1) FROM dbo.f_splitstr(@TermStudentIDs, ',') s WHERE LTRIM(RTRIM(s.F1)) <> '')
    IF @name IS NOT NULL
    BEGIN
        SET @ErrMsg = N'学员' + @name + N'已在变更名单中！'
        RETURN -9011
    END
    INSERT INTO Register_TrainingTermStudentAlter(TermStudentID, MemberID, TermID, StudentNO, Status, UserID, CreateDate)
    SELECT A.ID, A.MemberID, A.TermID, A.StudentNO, 0, @UserID, GETDATE()
    FROM Register_TrainingTermStudent A
    WHERE A.ID IN (SELECT CONVERT(bigint, s.F1) FROM dbo.f_splitstr(@TermStudentIDs, ',') s WHERE LTRIM(RTRIM(s.F1)) <> '')
    SET @n = @@ROWCOUNT
    RETURN @n
END
GO

-- 报名名单变更分页（别名：A 变更记录，B 会员，D 原期数，E 培训类别，I 转入期数）
CREATE PROCEDURE dbo.Register_TrainingTermStudentAlter_GetByQuery
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'A.ID desc'
    SET @from = ' from Register_TrainingTermStudentAlter A left join Register_Member B on A.MemberID = B.ID'
        + ' left join Register_TrainingTerm D on A.TermID = D.ID left join Register_TrainingCategory E on D.TrainingCategoryID = E.ID'
        + ' left join Register_TrainingTerm I on A.InTermID = I.ID'
        + ' where 1 = 1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') rowIndex, A.*, B.MemberName, B.Sex, B.Mobile, B.WorkCompany,'
        + ' D.TermNo, D.TermName, E.TrainingName, I.TermNo InTermNo, I.TermName InTermName' + @from
        + ') list where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1))
        + ' order by list.rowIndex; select count(A.ID)' + @from
    EXEC(@sql)
END
GO

-- 变更学员转入 @termID：学员记录移到该期（学号接该期最大学号），变更记录置为已转入。返回转入人数；-1 期数不存在
CREATE PROCEDURE dbo.Register_TrainingTermStudentAlter_MoveIn
    @termID bigint,
    @termStudentAlterIDs nvarchar(2000),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @aid bigint, @sid bigint, @no int, @n int = 0
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @termID)
        RETURN -1
    BEGIN TRY
        BEGIN TRAN
        WHILE 1 = 1
        BEGIN
            SET @aid = NULL
            SELECT TOP 1 @aid = X.ID, @sid = X.TermStudentID
            FROM Register_TrainingTermStudentAlter X
            WHERE X.Status = 0
              AND X.ID IN (SELECT CONVERT(bigint, s.F1) FROM dbo.f_splitstr(@termStudentAlterIDs, ',') s WHERE LTRIM(RTRIM(s.F1)) <> '')
            ORDER BY X.ID
            IF @aid IS NULL BREAK
            SELECT @no = ISNULL(MAX(CONVERT(int, StudentNO)), 0) + 1 FROM Register_TrainingTermStudent WHERE TermID = @termID
            UPDATE Register_TrainingTermStudent
            SET TermID = @termID, StudentNO = CASE WHEN @no < 10000 THEN RIGHT('000' + CONVERT(varchar(10), @no), 4) ELSE CONVERT(varchar(10), @no) END
            WHERE ID = @sid
            UPDATE Register_TrainingTermStudentAlter SET Status = 1, InTermID = @termID, InUserID = @UserID, InDate = GETDATE() WHERE ID = @aid
            SET @n = @n + 1
        END
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        RETURN -1
    END CATCH
    RETURN @n
END
GO

-- 复制其它期数的学员到 @termID（已在本期的会员跳过，学号接本期最大学号）。返回复制人数；
-- -9010 期数不存在，-9011 所选学员都已在本期（@ErrMsg 说明）
CREATE PROCEDURE dbo.Register_Training_TermStudentCopy
    @ErrMsg nvarchar(50) = '' OUTPUT,
    @termID bigint,
    @TermStudentIDs nvarchar(2000),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @last bigint = 0, @sid bigint, @memberId bigint, @csid bigint, @no int, @n int = 0
    SET @ErrMsg = ''
    IF NOT EXISTS (SELECT 1 FROM Register_TrainingTerm WHERE ID = @termID)
    BEGIN
        SET @ErrMsg = N'期数不存在！'
        RETURN -9010
    END
    BEGIN TRY
        BEGIN TRAN
        WHILE 1 = 1
        BEGIN
            SET @sid = NULL
            SELECT TOP 1 @sid = A.ID, @memberId = A.MemberID, @csid = A.TrainingClassStudentID
            FROM Register_TrainingTermStudent A
            WHERE A.ID > @last
              AND A.ID IN (SELECT CONVERT(bigint, s.F1) FROM dbo.f_splitstr(@TermStudentIDs, ',') s WHERE LTRIM(RTRIM(s.F1)) <> '')
            ORDER BY A.ID
            IF @sid IS NULL BREAK
            SET @last = @sid
            IF NOT EXISTS (SELECT 1 FROM Register_TrainingTermStudent WHERE TermID = @termID AND MemberID = @memberId)
            BEGIN
                SELECT @no = ISNULL(MAX(CONVERT(int, StudentNO)), 0) + 1 FROM Register_TrainingTermStudent WHERE TermID = @termID
                INSERT INTO Register_TrainingTermStudent(TermID, MemberID, TrainingClassStudentID, StudentNO)
                VALUES (@termID, @memberId, @csid, CASE WHEN @no < 10000 THEN RIGHT('000' + CONVERT(varchar(10), @no), 4) ELSE CONVERT(varchar(10), @no) END)
                SET @n = @n + 1
            END
        END
        COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        SET @ErrMsg = N'复制失败！'
        RETURN -9012
    END CATCH
    IF @n = 0
    BEGIN
        SET @ErrMsg = N'所选学员都已在本期中！'
        RETURN -9011
    END
    RETURN @n
END
GO

-- 给期数学员发短信：所选学员的手机号和 @Phones 中的号码（逗号分隔，重复的只发一次）
-- 记入短信日志并放入发送队列 CRM_MessageSend。返回发送条数；-9010 内容为空，-9011 没有手机号码，-9012 出错
CREATE PROCEDURE dbo.Register_TrainingTermStudent_SendMsg
    @ErrMsg nvarchar(500) = '' OUTPUT,
    @TermStudentIDs nvarchar(4000) = '',
    @Phones nvarchar(max) = '',
    @Msg nvarchar(490),
    @UserID bigint = 0
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @first bigint, @now datetime, @n int
    SET @ErrMsg = ''
    IF LTRIM(RTRIM(ISNULL(@Msg, ''))) = ''
    BEGIN
        SET @ErrMsg = N'短信内容不能为空！'
        RETURN -9010
    END
    SET @now = GETDATE()
    SET @Phones = REPLACE(REPLACE(ISNULL(@Phones, ''), N'，', ','), ';', ',')
    SELECT @first = ISNULL(MAX(ID), 0) FROM Register_TrainingTermStudentMsg
    BEGIN TRY
    BEGIN TRAN
    INSERT INTO Register_TrainingTermStudentMsg(TermStudentID, TermID, MemberID, Phone, Msg, UserID, SendDate)
    SELECT A.ID, A.TermID, A.MemberID, LTRIM(RTRIM(B.Mobile)), @Msg, @UserID, @now
    FROM Register_TrainingTermStudent A INNER JOIN Register_Member B ON A.MemberID = B.ID
    WHERE A.ID IN (SELECT CONVERT(bigint, s.F1) FROM dbo.f_splitstr(@TermStudentIDs, ',') s WHERE LTRIM(RTRIM(s.F1)) <> '')
      AND LTRIM(RTRIM(ISNULL(B.Mobile, ''))) <> ''
    INSERT INTO Register_TrainingTermStudentMsg(TermStudentID, TermID, MemberID, Phone, Msg, UserID, SendDate)
    SELECT DISTINCT NULL, NULL, NULL, LTRIM(RTRIM(s.F1)), @Msg, @UserID, @now
    FROM dbo.f_splitstr(@Phones, ',') s
    WHERE LTRIM(RTRIM(s.F1)) <> ''
      AND LTRIM(RTRIM(s.F1)) NOT IN (SELECT Phone FROM Register_TrainingTermStudentMsg WHERE ID > @first)
    SELECT @n = COUNT(*) FROM Register_TrainingTermStudentMsg WHERE ID > @first
    IF @n = 0
    BEGIN
        ROLLBACK TRAN
        SET @ErrMsg = N'没有可发送的手机号码！'
        RETURN -9011
    END
    INSERT INTO CRM_MessageSend(MessageID, Destination, MessageContent, SendTime)
    SELECT ID, Phone, Msg, SendDate FROM Register_TrainingTermStudentMsg WHERE ID > @first
    COMMIT TRAN
    END TRY
    BEGIN CATCH
        IF @@TRANCOUNT > 0 ROLLBACK TRAN
        SET @ErrMsg = N'短信发送失败：' + ERROR_MESSAGE()
        RETURN -9012
    END CATCH
    RETURN @n
END
GO

-- 短信日志分页（别名：A 短信日志，B 会员，C 期数，U 发送人）
CREATE PROCEDURE dbo.Register_TrainingTermStudent_GetMsg
    @PageIndex int = 0,
    @PageSize int = 20,
    @Condition nvarchar(1000) = '',
    @OrderBy nvarchar(250) = ''
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @from nvarchar(2000), @sql nvarchar(max)
    IF ISNULL(@OrderBy, '') = '' SET @OrderBy = 'A.ID desc'
    SET @from = ' from Register_TrainingTermStudentMsg A left join Register_Member B on A.MemberID = B.ID'
        + ' left join Register_TrainingTerm C on A.TermID = C.ID left join System_Users U on A.UserID = U.UserID'
        + ' where 1 = 1 ' + ISNULL(@Condition, '')
    SET @sql = 'select * from (select row_number() over(order by ' + @OrderBy + ') rowIndex, A.*, B.MemberName, C.TermNo, C.TermName, U.UserName' + @from
        + ') list where list.rowIndex between ' + CONVERT(varchar(20), @PageSize * @PageIndex + 1) + ' and ' + CONVERT(varchar(20), @PageSize * (@PageIndex + 1))
        + ' order by list.rowIndex; select count(A.ID)' + @from
    EXEC(@sql)
END
GO

-- 会员参加的、安排了试卷的期数（最近的在前）；IsOpen = 截止日（含当日）未过
CREATE PROCEDURE dbo.Register_TrainingTermStudent_GetTestPaper
    @MemberID bigint
AS
BEGIN
    SET NOCOUNT ON
    SELECT A.ID TermStudentID, A.StudentNO, B.ID TermID, B.TermNo, B.TermName, B.TermBeginDate, B.TermEndDate, B.TermCloseDate,
        B.TestPaperID, C.TestPaperName, D.TrainingName,
        CASE WHEN B.TermCloseDate IS NULL OR DATEADD(day, 1, B.TermCloseDate) > GETDATE() THEN 1 ELSE 0 END IsOpen
    FROM Register_TrainingTermStudent A
    INNER JOIN Register_TrainingTerm B ON A.TermID = B.ID
    INNER JOIN Exam_TestPaper C ON B.TestPaperID = C.ID
    LEFT JOIN Register_TrainingCategory D ON B.TrainingCategoryID = D.ID
    WHERE A.MemberID = @MemberID
    ORDER BY B.TermBeginDate DESC, B.ID DESC
END
GO

-- 登录考试系统：生成临时密码并记登录日志，返回登录信息（一行）与日志ID；
-- -9010 不是该会员的期数学员，-9011 该期没有试卷，-9012 考试已截止（@ErrMsg 说明）
CREATE PROCEDURE dbo.Register_TrainingTermStudent_LoginTestPaper
    @ErrMsg nvarchar(500) = '' OUTPUT,
    @MemberID bigint,
    @TermStudentID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @TermID bigint, @StudentNO nvarchar(50), @TestPaperID bigint, @CloseDate datetime, @pwd nvarchar(20), @LoginID bigint, @now datetime
    SET @ErrMsg = ''
    SELECT @TermID = A.TermID, @StudentNO = A.StudentNO, @TestPaperID = B.TestPaperID, @CloseDate = B.TermCloseDate
    FROM Register_TrainingTermStudent A INNER JOIN Register_TrainingTerm B ON A.TermID = B.ID
    WHERE A.ID = @TermStudentID AND A.MemberID = @MemberID
    IF @TermID IS NULL
    BEGIN
        SET @ErrMsg = N'没有找到你的培训期数！'
        RETURN -9010
    END
    IF ISNULL(@TestPaperID, 0) = 0 OR NOT EXISTS (SELECT 1 FROM Exam_TestPaper WHERE ID = @TestPaperID)
    BEGIN
        SET @ErrMsg = N'该期没有安排考试！'
        RETURN -9011
    END
    SET @now = GETDATE()
    IF @CloseDate IS NOT NULL AND DATEADD(day, 1, @CloseDate) <= @now
    BEGIN
        SET @ErrMsg = N'考试已截止！'
        RETURN -9012
    END
    SET @pwd = LEFT(REPLACE(CONVERT(varchar(36), NEWID()), '-', ''), 8)
    INSERT INTO Register_TrainingTestPaperLogin(MemberID, TermStudentID, TestPaperID, PassWord, LoginDate)
    VALUES (@MemberID, @TermStudentID, @TestPaperID, @pwd, @now)
    SET @LoginID = SCOPE_IDENTITY()
    SELECT @LoginID LoginID, @TermStudentID TermStudentID, @StudentNO StudentNO, @TermID TermID, P.ID TestPaperID, P.TestPaperName, @pwd PassWord, @now LoginDate
    FROM Exam_TestPaper P WHERE P.ID = @TestPaperID
    RETURN @LoginID
END
GO

-- 考评人员汇总：期数学员的考试成绩条数与已评价次数。@IsExam/@IsEval：'' 全部，'1' 已考/已评，'0' 未考/未评
CREATE PROCEDURE dbo.Register_TrainingTerm_ExamEvalSum
    @TermID bigint,
    @IsExam nvarchar(10) = '',
    @IsEval nvarchar(10) = ''
AS
BEGIN
    SET NOCOUNT ON
    SELECT T.*, CASE WHEN T.ExamCount > 0 THEN 1 ELSE 0 END IsExam, CASE WHEN T.EvalCount > 0 THEN 1 ELSE 0 END IsEval
    FROM (SELECT A.ID TermStudentID, A.StudentNO, A.MemberID, B.MemberName, B.Sex, B.WorkCompany, B.Mobile,
              (SELECT COUNT(*) FROM Register_MemberExamScore S WHERE S.TermStudentID = A.ID) ExamCount,
              (SELECT COUNT(*) FROM Register_TrainingEval V WHERE V.TermStudentID = A.ID AND V.IsEval = 1) EvalCount
          FROM Register_TrainingTermStudent A LEFT JOIN Register_Member B ON A.MemberID = B.ID
          WHERE A.TermID = @TermID) T
    WHERE (ISNULL(@IsExam, '') = '' OR (@IsExam = '1' AND T.ExamCount > 0) OR (@IsExam = '0' AND T.ExamCount = 0))
      AND (ISNULL(@IsEval, '') = '' OR (@IsEval = '1' AND T.EvalCount > 0) OR (@IsEval = '0' AND T.EvalCount = 0))
    ORDER BY T.StudentNO
END
GO
