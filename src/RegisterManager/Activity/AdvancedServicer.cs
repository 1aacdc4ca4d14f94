using COSystemLib;
using COSystemLib.Base;
namespace RegisterManager.Activity
{
    /**********************************************************************************************
    * 先进物业项目经理评选活动类
    * 用于管理先进物业项目经理活动，实现先进物业项目经理活动的增、删、改、查等功能
    * ********************************************************************************************/
    public class AdvancedServicer:ActivityBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">表名</param>
        public AdvancedServicer(string tableName)
            : base(tableName)
        { }
    }
}
