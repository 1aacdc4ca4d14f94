using COSystemLib;
using COSystemLib.Base;
namespace RegisterManager.Activity
{
    /**********************************************************************************************
    * 先进物业管理处评选活动类
    * 用于管理先进物业管理处活动，实现先进物业管理处活动的增、删、改、查等功能
    * ********************************************************************************************/
    public class AdvancedManager:ActivityBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">表名</param>
        public AdvancedManager(string tableName)
            : base(tableName)
        { }
    }
}
