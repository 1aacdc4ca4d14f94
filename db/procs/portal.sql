-- 门户：资源（培训班发布）
CREATE PROCEDURE dbo.Register_TrainingClass_WEB_ResourceGetByID
    @ID bigint
AS
BEGIN
    SET NOCOUNT ON
    -- 一条发布（WEB_Resource）及其栏目、打印/报名设置（Register_ReportPrintMap）与所属培训班的报名、开班日期
    SELECT A.*,
           CASE WHEN A.LimitDay = 0 OR (GETDATE() BETWEEN A.StartDate AND DATEADD(DD, A.LimitDay + 1, A.StartDate)) THEN 1 ELSE 0 END IsShow,
           K.KindName, ISNULL(H.StudentType, 3) StudentType,
           H.CompanyReportName, H.PersonalReportName, H.PrintPaged, H.IsShowHotel, H.HotelDateModify, H.IsHotelFeeUnion,
           H.WarmTips, H.payModeShow, H.RegisterKind, H.AgencyIds, H.AgencyNames, H.IsShowVisit, H.IsShowMeals,
           ISNULL(T.ClassCount, 0) ClassCount, T.RegisterBeginDate, T.RegisterEndDate, T.TrainingBeginDate, T.TrainingEndDate,
           ISNULL(DATEDIFF(DD, GETDATE(), T.RegisterEndDate), 0) ShowDays, T.TrainingClassType
    FROM WEB_Resource A
        LEFT JOIN WEB_ResourceKind K ON A.KindID = K.KindID
        LEFT JOIN Register_ReportPrintMap H ON H.ResourceId = A.ResourceId
        LEFT JOIN (
            SELECT t.ResourceID, COUNT(*) ClassCount, MIN(t.RegisterBeginDate) RegisterBeginDate, MAX(t.RegisterEndDate) RegisterEndDate,
                   MIN(t.TrainingBeginDate) TrainingBeginDate, MAX(t.TrainingEndDate) TrainingEndDate, MAX(w.ParamValueName) TrainingClassType
            FROM Register_TrainingClass t
                LEFT JOIN System_ParamValue w ON t.TrainingClassType = w.ParamValueID AND w.ParamTypeID = '10604534'
            GROUP BY t.ResourceID
        ) T ON T.ResourceID = A.ID
    WHERE A.ID = @ID
END
GO
