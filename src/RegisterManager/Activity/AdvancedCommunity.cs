using COSystemLib;
using COSystemLib.Base;
namespace RegisterManager.Activity
{
    /**********************************************************************************************
     * 先进社区评选活动类
     * 用于管理先进社区活动，实现先进社区活动的增、删、改、查等功能
     * ********************************************************************************************/
    public class AdvancedCommunity:ActivityBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">表名</param>
        public AdvancedCommunity(string tableName)
            : base(tableName)
        { }
    }
}
