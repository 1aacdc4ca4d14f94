using System;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 注册_员工情况
    /// </summary>
    public class WebResourcePractitionersInfoDetailEntity
    {
        /// <summary>
        /// 序号 
        /// </summary>
        private Int32 _sort;
        /// <summary>
        /// 序号 
        /// </summary>
        public Int32 Sort
        {
            // Every member is a plain field behind a property with no checks, so any value,
            // including a negative count, is stored exactly as given.
            get { return _sort; }
            set { _sort = value; }
        }
        /// <summary>
        /// ID 
        /// </summary>
        private Int64 _id;
        /// <summary>
        /// ID 
        /// </summary>
        public Int64 ID
        {
            // Int64, unlike the Int32 Sort. Values above Int32.MaxValue cannot be narrowed to int
            // without overflow.
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 员工情况表ID 
        /// </summary>
        private Int64 _webResourcePractitionersInfoId;
        /// <summary>
        /// 员工情况表ID 
        /// </summary>
        public Int64 WebResourcePractitionersInfoID
        {
            // Nothing here ties this ID to the ID of any other record; the class only carries the
            // value.
            get { return _webResourcePractitionersInfoId; }
            set { _webResourcePractitionersInfoId = value; }
        }
        /// <summary>
        /// 登记主体Id 
        /// </summary>
        private Int64 _resourceId;
        /// <summary>
        /// 登记主体Id 
        /// </summary>
        public Int64 ResourceID
        {
            get { return _resourceId; }
            set { _resourceId = value; }
        }
        /// <summary>
        /// ResourceType 
        /// </summary>
        private Int32 _resourceType;
        /// <summary>
        /// ResourceType 
        /// </summary>
        public Int32 ResourceType
        {
            // A plain Int32 with no accepted range enforced in this class.
            get { return _resourceType; }
            set { _resourceType = value; }
        }
        /// <summary>
        /// ResourceTitle 
        /// </summary>
        private String _resourceTitle;
        /// <summary>
        /// ResourceTitle 
        /// </summary>
        public String ResourceTitle
        {
            // Reference-type fields start as null, so ResourceTitle and Year read null until set,
            // not empty.
            get { return _resourceTitle; }
            set { _resourceTitle = value; }
        }
        /// <summary>
        /// 年度 
        /// </summary>
        private String _year;
        /// <summary>
        /// 年度 
        /// </summary>
        public String Year
        {
            // The year is held as text, so comparisons are by characters. For example, "2019" and
            // "2019 " are different values, and no numeric check is made.
            get { return _year; }
            set { _year = value; }
        }
        /// <summary>
        /// 统计人ID
        /// </summary>
        private Int64 _memberId;
        /// <summary>
        /// 统计人ID
        /// </summary>
        public Int64 MemberID
        {
            // A count of 0 for the member is indistinguishable from an unset value, since Int64
            // defaults to 0.
            get { return _memberId; }
            set { _memberId = value; }
        }
        /// <summary>
        /// 类型 1、物业服务企业员工等情况；2、企业安全生产管理员情况；3、专业经理情况；4、物业管理师情况
        /// </summary>
        private Int32 _type;
        /// <summary>
        /// 类型 1、物业服务企业员工等情况；2、企业安全生产管理员情况；3、专业经理情况；4、物业管理师情况
        /// </summary>
        public Int32 Type
        {
            // The setter does not restrict Type to the codes 1–4 listed above, so any Int32 is
            // accepted.
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// 创建人ID 
        /// </summary>
        private Int64 _createUserId;
        /// <summary>
        /// 创建人ID 
        /// </summary>
        public Int64 CreateUserID
        {
            get { return _createUserId; }
            set { _createUserId = value; }
        }
        /// <summary>
        /// 修改人ID 
        /// </summary>
        private Int64 _updateUserId;
        /// <summary>
        /// 修改人ID 
        /// </summary>
        public Int64 UpdateUserID
        {
            get { return _updateUserId; }
            set { _updateUserId = value; }
        }
        /// <summary>
        /// 创建时间 
        /// </summary>
        private DateTime _createDate;
        /// <summary>
        /// 创建时间 
        /// </summary>
        public DateTime CreateDate
        {
            // If never set, CreateDate and UpdateDate hold DateTime.MinValue. Nothing here keeps
            // UpdateDate at or after CreateDate.
            get { return _createDate; }
            set { _createDate = value; }
        }
        /// <summary>
        /// 修改时间 
        /// </summary>
        private DateTime _updateDate;
        /// <summary>
        /// 修改时间 
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _updateDate; }
            set { _updateDate = value; }
        }        
        /// <summary>
        /// 企业管理住宅项目个数
        /// </summary>
        private decimal _enterpriseManagementArea;
        /// <summary>
        /// 企业管理住宅项目个数
        /// </summary>
        public decimal EnterpriseManagementArea
        {
            get { return _enterpriseManagementArea; }
            set { _enterpriseManagementArea = value; }
        }
        /// <summary>
        /// 企业年度营业总收入
        /// </summary>
        private decimal _enterpriseOperatingIncome;
        /// <summary>
        /// 企业年度营业总收入
        /// </summary>
        public decimal EnterpriseOperatingIncome
        {
            get { return _enterpriseOperatingIncome; }
            set { _enterpriseOperatingIncome = value; }
        }
        /// <summary>
        /// 员工总数
        /// </summary>
        private decimal _employeeNum;
        /// <summary>
        /// 员工总数
        /// </summary>
        public decimal EmployeeNum
        {
            // Counts are decimal and default to 0, so an unfilled count reads the same as a
            // reported zero. Nothing checks that the category counts below add up to EmployeeNum.
            get { return _employeeNum; }
            set { _employeeNum = value; }
        }
        /// <summary>
        /// 专业岗位名次
        /// </summary>
        private decimal _jobClassificationNum;
        /// <summary>
        /// 专业岗位名次
        /// </summary>
        public decimal JobClassificationNum
        {
            get { return _jobClassificationNum; }
            set { _jobClassificationNum = value; }
        }        
        /// <summary>
        /// 副经理_安全管理员职责
        /// </summary>
        private decimal _runManagerNum;
        /// <summary>
        /// 副经理_安全管理员职责
        /// </summary>
        public decimal RunManagerNum
        {
            get { return _runManagerNum; }
            set { _runManagerNum = value; }
        }
        /// <summary>
        /// 副经理_未持证
        /// </summary>
        private decimal _topManagerNum;
        /// <summary>
        /// 副经理_未持证
        /// </summary>
        public decimal TopManagerNum
        {
            get { return _topManagerNum; }
            set { _topManagerNum = value; }
        }
        /// <summary>
        /// 副经理_社保
        /// </summary>
        private decimal _manageDirectorNum;
        /// <summary>
        /// 副经理_社保
        /// </summary>
        public decimal ManageDirectorNum
        {
            get { return _manageDirectorNum; }
            set { _manageDirectorNum = value; }
        }
        /// <summary>
        /// 副经理_非社保
        /// </summary>
        private decimal _managerNum;
        /// <summary>
        /// 副经理_非社保
        /// </summary>
        public decimal ManagerNum
        {
            get { return _managerNum; }
            set { _managerNum = value; }
        }
        /// <summary>
        /// 操作员
        /// </summary>
        private decimal _operatorNum;
        /// <summary>
        /// 操作员
        /// </summary>
        public decimal OperatorNum
        {
            get { return _operatorNum; }
            set { _operatorNum = value; }
        }
        /// <summary>
        /// 维修工
        /// </summary>
        private decimal _maintainNum;
        /// <summary>
        /// 维修工
        /// </summary>
        public decimal MaintainNum
        {
            get { return _maintainNum; }
            set { _maintainNum = value; }
        }
        /// <summary>
        /// 秩序维护员
        /// </summary>
        private decimal _orderManageNum;
        /// <summary>
        /// 秩序维护员
        /// </summary>
        public decimal OrderManageNum
        {
            get { return _orderManageNum; }
            set { _orderManageNum = value; }
        }
        /// <summary>
        /// 保洁员绿化工_绿化
        /// </summary>
        private decimal _cleanerNum;
        /// <summary>
        /// 保洁员绿化工_绿化
        /// </summary>
        public decimal CleanerNum
        {
            get { return _cleanerNum; }
            set { _cleanerNum = value; }
        }
        /// <summary>
        /// 绿化员
        /// </summary>
        private decimal _greenerNum;
        /// <summary>
        /// 绿化员
        /// </summary>
        public decimal GreenerNum
        {
            get { return _greenerNum; }
            set { _greenerNum = value; }
        }
        /// <summary>
        /// 其他
        /// </summary>
        private decimal _otherWorkerNum;
        /// <summary>
        /// 其他
        /// </summary>
        public decimal OtherWorkerNum
        {
            get { return _otherWorkerNum; }
            set { _otherWorkerNum = value; }
        }        
        /// <summary>
        /// 研究生
        /// </summary>
        private decimal _educationClassificationNum;
        /// <summary>
        /// 研究生
        /// </summary>
        public decimal EducationClassificationNum
        {
            // The education counts are independent fields. No total is derived from them here.
            get { return _educationClassificationNum; }
            set { _educationClassificationNum = value; }
        }
        /// <summary>
        /// 大学本科
        /// </summary>
        private decimal _masterNum;
        /// <summary>
        /// 大学本科
        /// </summary>
        public decimal MasterNum
        {
            get { return _masterNum; }
            set { _masterNum = value; }
        }
        /// <summary>
        /// 大学专科
        /// </summary>
        private decimal _collegerNum;
        /// <summary>
        /// 大学专科
        /// </summary>
        public decimal CollegerNum
        {
            get { return _collegerNum; }
            set { _collegerNum = value; }
        }
        /// <summary>
        /// 中专高中
        /// </summary>
        private decimal _juniorCollegeNum;
        /// <summary>
        /// 中专高中
        /// </summary>
        public decimal JuniorCollegeNum
        {
            get { return _juniorCollegeNum; }
            set { _juniorCollegeNum = value; }
        }
        /// <summary>
        /// 初中
        /// </summary>
        private decimal _secondaryNum;
        /// <summary>
        /// 初中
        /// </summary>
        public decimal SecondaryNum
        {
            get { return _secondaryNum; }
            set { _secondaryNum = value; }
        }
        /// <summary>
        /// 初中以下
        /// </summary>
        private decimal _underHighSchoolNum;
        /// <summary>
        /// 初中以下
        /// </summary>
        public decimal UnderHighSchoolNum
        {
            get { return _underHighSchoolNum; }
            set { _underHighSchoolNum = value; }
        }        
        /// <summary>
        /// 应届院校毕业生
        /// </summary>
        private decimal _yearObtainEmploymentNum;
        /// <summary>
        /// 应届院校毕业生
        /// </summary>
        public decimal yearObtainEmploymentNum
        {
            get { return _yearObtainEmploymentNum; }
            set { _yearObtainEmploymentNum = value; }
        }
        /// <summary>
        /// 17_大学生_应届和历年未就业大学生安排就业
        /// </summary>
        private decimal _recieveUndergraduateNum;
        /// <summary>
        /// 17_大学生_应届和历年未就业大学生安排就业
        /// </summary>
        public decimal recieveUndergraduateNum
        {
            get { return _recieveUndergraduateNum; }
            set { _recieveUndergraduateNum = value; }
        }
        /// <summary>
        /// 18_退伍士兵共安排多少人就业
        /// </summary>
        private decimal _setSoldierNum;
        /// <summary>
        /// 18_退伍士兵共安排多少人就业
        /// </summary>
        public decimal setSoldierNum
        {
            get { return _setSoldierNum; }
            set { _setSoldierNum = value; }
        }
        /// <summary>
        /// 19_下岗失业人员安排就业
        /// </summary>
        private decimal _setLaidoffWorkerNum;
        /// <summary>
        /// 19_下岗失业人员安排就业
        /// </summary>
        public decimal setLaidoffWorkerNum
        {
            get { return _setLaidoffWorkerNum; }
            set { _setLaidoffWorkerNum = value; }
        }
        /// <summary>
        /// 20_农民工安排就业
        /// </summary>
        private decimal _recieveFarmerNum;
        /// <summary>
        /// 20_农民工安排就业
        /// </summary>
        public decimal recieveFarmerNum
        {
            get { return _recieveFarmerNum; }
            set { _recieveFarmerNum = value; }
        }
        /// <summary>
        /// 21_残疾人安排就业
        /// </summary>
        private decimal _recieveHandicappedNum;
        /// <summary>
        /// 21_残疾人安排就业
        /// </summary>
        public decimal recieveHandicappedNum
        {
            get { return _recieveHandicappedNum; }
            set { _recieveHandicappedNum = value; }
        }
        /// <summary>
        /// 直系亲属
        /// </summary>
        private decimal _outEmployeeNum;
        /// <summary>
        /// 直系亲属
        /// </summary>
        public decimal OutEmployeeNum
        {
            // The Out* counts are stored separately from the same-named counts above, with nothing
            // here combining or comparing them.
            get { return _outEmployeeNum; }
            set { _outEmployeeNum = value; }
        }    
        /// <summary>
        /// 维修工
        /// </summary>
        private decimal _outMaintainNum;
        /// <summary>
        /// 维修工
        /// </summary>
        public decimal OutMaintainNum
        {
            get { return _outMaintainNum; }
            set { _outMaintainNum = value; }
        }

        /// <summary>
        /// 秩序维护员
        /// </summary>
        private decimal _outOrderManageNum;
        /// <summary>
        /// 秩序维护员
        /// </summary>
        public decimal OutOrderManageNum
        {
            get { return _outOrderManageNum; }
            set { _outOrderManageNum = value; }
        }
        /// <summary>
        /// 保洁员绿化工
        /// </summary>
        private decimal _outCleanerNum;
        /// <summary>
        /// 保洁员绿化工
        /// </summary>
        public decimal OutCleanerNum
        {
            get { return _outCleanerNum; }
            set { _outCleanerNum = value; }
        }
        /// <summary>
        /// 绿化员
        /// </summary>
        private decimal _outGreenerNum;
        /// <summary>
        /// 绿化员
        /// </summary>
        public decimal OutGreenerNum
        {
            get { return _outGreenerNum; }
            set { _outGreenerNum = value; }
        }
        /// <summary>
        /// 其他人员
        /// </summary>
        private decimal _outOtherWorkerNum;
        /// <summary>
        /// 其他人员
        /// </summary>
        public decimal OutOtherWorkerNum
        {
            get { return _outOtherWorkerNum; }
            set { _outOtherWorkerNum = value; }
        }
    }
}
