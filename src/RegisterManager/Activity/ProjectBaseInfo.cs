namespace RegisterManager.Activity
{
    /// <summary>
    /// No member is zero, so an unassigned ProjectStatus holds 0, which names no status.
    /// </summary>
    public enum ProjectStatus
    {
        暂存 = 1,
        提交 = 2
    }

    /// <summary>
    /// Members a1–a10 equal 1–10, with no zero member.
    /// </summary>
    public enum PropertyType
    {
        #region 收入构成及占比

        /// <summary>
        /// 线下课程培训
        /// </summary>
        a1 = 1,

        /// <summary>
        /// 教育培训设备营销
        /// </summary>
        a2 = 2,

        /// <summary>
        /// 产品编辑、开发研制
        /// </summary>
        a3 = 3,

        /// <summary>
        /// 赞助
        /// </summary>
        a4 = 4,

        /// <summary>
        /// 专兑会费配套、参展费用
        /// </summary>
        a5 = 5,

        /// <summary>
        /// 高端培训项目
        /// </summary>
        a6 = 6,

        /// <summary>
        /// 门票销售
        /// </summary>
        a7 = 7,

        /// <summary>
        /// 在线学习课程
        /// </summary>
        a8 = 8,

        /// <summary>
        /// 活动配套服务
        /// </summary>
        a9 = 9,

        /// <summary>
        /// 自主知识产权产品营销
        /// </summary>
        a10 = 10

        #endregion
    }

    /// <summary>
    /// Values sit in separate ranges: 1–2, 10–11 and 100–102. A cast number outside them compiles
    /// but names no member.
    /// </summary>
    public enum ProjectLogType
    {
        预申报 = 1,
        主申报 = 2,

        预审核 = 10,
        主审核 = 11,

        删除项目 = 100,
        新增项目 = 101,
        修改项目 = 102
    }
}
