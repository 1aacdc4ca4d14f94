/*
 * Holds one company member's registration record as a mutable object that callers fill and read.
 * It carries company identity, contacts, staff and education headcounts, project counts and areas,
 * capital and profit figures, satisfaction-survey answers, uploaded-file references, and create,
 * update and review bookkeeping. Values come in through the long positional constructor or through
 * the property setters. Those paths overlap but are not the same, because the block of
 * auto-properties near the top is reachable only through setters. No member validates, derives or
 * cross-checks anything: each value is kept as assigned until it is overwritten.
 */
namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// Plain data carrier with no behaviour. Nothing here keeps related values consistent, such as
    /// a count and its matching area, or a coded byte and its free-text "Other" companion; callers
    /// keep those rules themselves.
    /// </summary>
    public class CompanyMemberEntity
    {
        /// <summary>
        /// Leaves every field at its language default: strings null, numeric fields 0, and DateTime
        /// fields DateTime.MinValue. A record built this way and only partly filled will still
        /// report MinValue for unset dates and 0 for unset counts. Callers cannot tell those from
        /// real entries without checking for the sentinel.
        /// </summary>
        public CompanyMemberEntity()
        {
        }

        /// <summary>
        /// Copies each argument into its backing field in declaration order, and nothing else. Most
        /// neighbouring parameters share a type (long runs of int, decimal and string), so two
        /// arguments swapped by mistake still compile and land in the wrong field. Named arguments
        /// let the compiler match values by name and guard against this. The auto-properties
        /// declared below (CompanyCategory through AccountPhone, and StatusID) have no parameter
        /// here and stay at their defaults until set afterwards.
        /// </summary>
        public CompanyMemberEntity(long iD, long memberID, string memberNo, System.DateTime memberDate, string companyName, byte memberType, string contactAddress, string postCode, string companyProvince, string companyCity, string fax, string webSite, string corporationCode, string registerType, string constructionQuality, System.DateTime foundDate, string corporation, string telephone, string generalManager, string managerMobile, string managerPhone, string managerMail, string contactName, string contactTelephone, string contactMobile, string contactMail, byte companyRange, byte relation, string honor, int employeeNum, int propertyManagerNum, int runManagerNum, int topManagerNum, int manageDirectorNum, int managerNum, int operatorNum, int maintainNum, int orderManageNum, int cleanerNum, int greenerNum, int otherWorkerNum, int doctorNum, int masterNum, int collegerNum, int juniorCollegeNum, int secondaryNum, int underHighSchoolNum, int managerProjectNum, decimal managerProjectArea, int houseProjectNum, decimal houseProjectArea, decimal mutipleFloorArea, decimal highFloorArea, decimal oneFloorArea, int officeNum, decimal officeArea, int industryNum, decimal industryArea, int otherProjectNum, decimal otherProjectArea, int schoolNum, decimal schoolArea, int hospitalNum, decimal hospitalArea, int businessNum, decimal businessArea, int arenaNum, decimal arenaArea, int otherNum, decimal otherArea, int consultantNum, decimal consultantArea, int demonstrationNum, int demonstrationCountryNum, int demonstrationProvinceNum, int outMaintainNum, decimal outMaintainArea, int outMaintainerNum, int outOrderManageNum, decimal outOrderManageArea, int outOrderManagerNum, int outCleanNum, decimal outCleanArea, int outCleanerNum, int outGreenNum, decimal outGreenArea, int outGreenerNum, decimal registeredCapital, decimal totalCapital, decimal yearCapital, decimal manageCapital, decimal runCapital, decimal maintainCapital, decimal otherCapital, decimal runCost, decimal totalProfit, decimal yearProfit, decimal yearTaxation, byte satisfiedFrequency, string satisfiedFrequencyOther, string satisfiedContent, string satisfiedContentOther, decimal satisfiedSample, byte evaluatOrganization, string evaluatOrganizationOther, string companyInfoFile, string satisfiedFile, string bankFile, string logoFile, string companyInfo, long createUserID, string createUserName, System.DateTime createDate, System.DateTime updateDate, long updateUserID, string updateUserName, long checkerUserID, string checkerUserName, System.DateTime checkerDate, byte status, string quitMemberReason, string auditRemark, string RegAddress, string OtherContact)
        {
            // Assignments write to the private fields directly rather than through the properties.
            // This has the same effect today, because every backed property below is a plain
            // get/set with no extra logic.
            _ID = iD;
            _MemberID = memberID;
            _MemberNo = memberNo;
            _MemberDate = memberDate;
            _CompanyName = companyName;
            // memberType is a byte, so it holds 0 to 255. An int variable holding 300, cast to
            // byte for this argument, becomes 44 in an unchecked context and throws
            // OverflowException in a checked one.
            _MemberType = memberType;
            _ContactAddress = contactAddress;
            _PostCode = postCode;
            _CompanyProvince = companyProvince;
            _CompanyCity = companyCity;
            _Fax = fax;
            _WebSite = webSite;
            _CorporationCode = corporationCode;
            _RegisterType = registerType;
            _ConstructionQuality = constructionQuality;
            // A DateTime, not DateTime?, so "no founding date" can only be expressed with a
            // sentinel such as DateTime.MinValue.
            _FoundDate = foundDate;
            _Corporation = corporation;
            _Telephone = telephone;
            _GeneralManager = generalManager;
            _ManagerMobile = managerMobile;
            _ManagerPhone = managerPhone;
            _ManagerMail = managerMail;
            _ContactName = contactName;
            _ContactTelephone = contactTelephone;
            _ContactMobile = contactMobile;
            _ContactMail = contactMail;
            _CompanyRange = companyRange;
            _Relation = relation;
            _Honor = honor;
            // The headcount is stored as given; the constructor does not compare it with the
            // breakdown counts that follow.
            _EmployeeNum = employeeNum;
            _PropertyManagerNum = propertyManagerNum;
            _RunManagerNum = runManagerNum;
            _TopManagerNum = topManagerNum;
            _ManageDirectorNum = manageDirectorNum;
            _ManagerNum = managerNum;
            _OperatorNum = operatorNum;
            _MaintainNum = maintainNum;
            _OrderManageNum = orderManageNum;
            _CleanerNum = cleanerNum;
            _GreenerNum = greenerNum;
            _OtherWorkerNum = otherWorkerNum;
            _DoctorNum = doctorNum;
            _MasterNum = masterNum;
            _CollegerNum = collegerNum;
            _JuniorCollegeNum = juniorCollegeNum;
            _SecondaryNum = secondaryNum;
            _UnderHighSchoolNum = underHighSchoolNum;
            _ManagerProjectNum = managerProjectNum;
            // Area values are decimal, so a figure such as 1200.5 is stored exactly, without
            // binary floating-point rounding.
            _ManagerProjectArea = managerProjectArea;
            _HouseProjectNum = houseProjectNum;
            _HouseProjectArea = houseProjectArea;
            _MutipleFloorArea = mutipleFloorArea;
            _HighFloorArea = highFloorArea;
            _OneFloorArea = oneFloorArea;
            _OfficeNum = officeNum;
            _OfficeArea = officeArea;
            _IndustryNum = industryNum;
            _IndustryArea = industryArea;
            _OtherProjectNum = otherProjectNum;
            _OtherProjectArea = otherProjectArea;
            _SchoolNum = schoolNum;
            _SchoolArea = schoolArea;
            _HospitalNum = hospitalNum;
            _HospitalArea = hospitalArea;
            _BusinessNum = businessNum;
            _BusinessArea = businessArea;
            _ArenaNum = arenaNum;
            _ArenaArea = arenaArea;
            _OtherNum = otherNum;
            _OtherArea = otherArea;
            _ConsultantNum = consultantNum;
            _ConsultantArea = consultantArea;
            _DemonstrationNum = demonstrationNum;
            _DemonstrationCountryNum = demonstrationCountryNum;
            _DemonstrationProvinceNum = demonstrationProvinceNum;
            _OutMaintainNum = outMaintainNum;
            _OutMaintainArea = outMaintainArea;
            _OutMaintainerNum = outMaintainerNum;
            _OutOrderManageNum = outOrderManageNum;
            _OutOrderManageArea = outOrderManageArea;
            _OutOrderManagerNum = outOrderManagerNum;
            _OutCleanNum = outCleanNum;
            _OutCleanArea = outCleanArea;
            _OutCleanerNum = outCleanerNum;
            _OutGreenNum = outGreenNum;
            _OutGreenArea = outGreenArea;
            _OutGreenerNum = outGreenerNum;
            // Money figures arrive as decimal and are copied unchanged; no scale or rounding is
            // applied here.
            _RegisteredCapital = registeredCapital;
            _TotalCapital = totalCapital;
            _YearCapital = yearCapital;
            _ManageCapital = manageCapital;
            _RunCapital = runCapital;
            _MaintainCapital = maintainCapital;
            _OtherCapital = otherCapital;
            _RunCost = runCost;
            _TotalProfit = totalProfit;
            _YearProfit = yearProfit;
            _YearTaxation = yearTaxation;
            _SatisfiedFrequency = satisfiedFrequency;
            _SatisfiedFrequencyOther = satisfiedFrequencyOther;
            _SatisfiedContent = satisfiedContent;
            _SatisfiedContentOther = satisfiedContentOther;
            _SatisfiedSample = satisfiedSample;
            _EvaluatOrganization = evaluatOrganization;
            _EvaluatOrganizationOther = evaluatOrganizationOther;
            _CompanyInfoFile = companyInfoFile;
            _SatisfiedFile = satisfiedFile;
            _BankFile = bankFile;
            _LogoFile = logoFile;
            _CompanyInfo = companyInfo;
            _CreateUserID = createUserID;
            _CreateUserName = createUserName;
            _CreateDate = createDate;
            _UpdateDate = updateDate;
            _UpdateUserID = updateUserID;
            _UpdateUserName = updateUserName;
            _CheckerUserID = checkerUserID;
            _CheckerUserName = checkerUserName;
            _CheckerDate = checkerDate;
            // status is a byte like the other coded fields, kept apart from the StatusID
            // auto-property, which this constructor does not set.
            _Status = status;
            _QuitMemberReason = quitMemberReason;
            _AuditRemark = auditRemark;
            // The parameter is named RegAddress, the same as the property. Inside this constructor
            // the simple name resolves to the parameter, so the field gets the argument value, not
            // the property's current value. Renaming the parameter without updating this line
            // would change what is assigned.
            _RegAddress = RegAddress;
            // Same shadowing as above: OtherContact here is the parameter, which hides the
            // property of the same name.
            _OtherContact = OtherContact;
        }

        /// <summary>
        /// This auto-property and the ones after it up to AccountPhone have no explicit backing
        /// field and no constructor parameter. They are filled only through their setters.
        /// </summary>
        public string CompanyCategory { get; set; }//公司类别

        public string ContactJob { get; set; }//联系人职务

        public string ManagerJob { get; set; }//经理职务

        public string Corporationjob { get; set; }//法人职务

        /// <summary>
        /// Not set by either constructor, so it reads DateTime.MinValue until a caller assigns it.
        /// </summary>
        public System.DateTime SubmitDate { get; set; }//申报日期

        /// <summary>
        /// A byte flag rather than a bool, so values other than 0 and 1 are accepted and kept; the
        /// class does not limit the range below 255.
        /// </summary>
        public byte IsSend { get; set; }//是否寄出

        /// <summary>
        /// Defaults to 0 when never assigned, which callers may need to treat as "no shipment
        /// linked".
        /// </summary>
        public long ExpressID { get; set; }//快递ID

        /// <summary>
        /// A display string kept apart from MemberID and MemberNo; setting one does not change the
        /// others.
        /// </summary>
        public string MemberName { get; set; }//所属会员

        /// <summary>
        /// Stored as a string, distinct from the numeric ID and MemberID fields; nothing ties the
        /// three together.
        /// </summary>
        public string RegisterID { get; set; }//注册ID

        /// <summary>
        /// The setter keeps whatever string is assigned; this class applies no transformation to
        /// it.
        /// </summary>
        public string Password { get; set; }//口令

        public string Remark { get; set; }//备注

        /// <summary>
        /// A text counterpart of the byte MemberType. Assigning either one leaves the other
        /// unchanged, so callers that show the name must set it themselves.
        /// </summary>
        public string MemberTypeName { get; set; }//会员类型

        public string Committee { get; set; }//所在委员会

        /// <summary>
        /// WorkDept and WorkDeptName are two independent strings; updating one does not update the
        /// other.
        /// </summary>
        public string WorkDept { get; set; }//所在工作部

        public string WorkDeptName { get; set; }//所在工作部

        /// <summary>
        /// Kept apart from Corporation, Telephone and the manager and contact phone fields; no
        /// copying happens between them.
        /// </summary>
        public string CorporationMobile { get; set; }//法人手机

        public string AccountPhone { get; set; }//财务电话

        /// <summary>
        /// Backing field for ID. The full constructor writes it directly and the property reads and
        /// writes it, so both paths share this one value.
        /// </summary>
        private long _ID;
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// A long, separate from the byte Status further down; the two are never synchronised here,
        /// and the full constructor sets only Status.
        /// </summary>
        public long StatusID { get; set; }//申请时的状态ID

        /// <summary>
        /// MemberID is distinct from ID; both are long and default to 0, so a record built without
        /// them cannot be told apart by either.
        /// </summary>
        private long _MemberID;
        public long MemberID
        {
            get { return _MemberID; }
            set { _MemberID = value; }
        }

        private string _MemberNo;
        public string MemberNo
        {
            get { return _MemberNo; }
            set { _MemberNo = value; }
        }

        /// <summary>
        /// Non-nullable DateTime; unset means DateTime.MinValue.
        /// </summary>
        private System.DateTime _MemberDate;
        public System.DateTime MemberDate
        {
            get { return _MemberDate; }
            set { _MemberDate = value; }
        }

        private string _CompanyName;
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

        /// <summary>
        /// Byte-coded value in the range 0 to 255; MemberTypeName holds any text form separately.
        /// </summary>
        private byte _MemberType;
        public byte MemberType
        {
            get { return _MemberType; }
            set { _MemberType = value; }
        }

        private string _ContactAddress;
        public string ContactAddress
        {
            get { return _ContactAddress; }
            set { _ContactAddress = value; }
        }

        private string _PostCode;
        public string PostCode
        {
            get { return _PostCode; }
            set { _PostCode = value; }
        }

        /// <summary>
        /// Province and city are separate free strings; no pairing or lookup check is applied when
        /// either is set.
        /// </summary>
        private string _CompanyProvince;
        public string CompanyProvince
        {
            get { return _CompanyProvince; }
            set { _CompanyProvince = value; }
        }

        private string _CompanyCity;
        public string CompanyCity
        {
            get { return _CompanyCity; }
            set { _CompanyCity = value; }
        }

        private string _Fax;
        public string Fax
        {
            get { return _Fax; }
            set { _Fax = value; }
        }

        private string _WebSite;
        public string WebSite
        {
            get { return _WebSite; }
            set { _WebSite = value; }
        }

        private string _CorporationCode;
        public string CorporationCode
        {
            get { return _CorporationCode; }
            set { _CorporationCode = value; }
        }

        private string _RegisterType;
        public string RegisterType
        {
            get { return _RegisterType; }
            set { _RegisterType = value; }
        }

        private string _ConstructionQuality;
        public string ConstructionQuality
        {
            get { return _ConstructionQuality; }
            set { _ConstructionQuality = value; }
        }

        /// <summary>
        /// Like the other dates, an unassigned FoundDate is DateTime.MinValue rather than null.
        /// </summary>
        private System.DateTime _FoundDate;
        public System.DateTime FoundDate
        {
            get { return _FoundDate; }
            set { _FoundDate = value; }
        }

        /// <summary>
        /// Corporation holds a name string; CorporationCode, Corporationjob and CorporationMobile
        /// are stored in independent properties.
        /// </summary>
        private string _Corporation;
        public string Corporation
        {
            get { return _Corporation; }
            set { _Corporation = value; }
        }

        private string _Telephone;
        public string Telephone
        {
            get { return _Telephone; }
            set { _Telephone = value; }
        }

        private string _GeneralManager;
        public string GeneralManager
        {
            get { return _GeneralManager; }
            set { _GeneralManager = value; }
        }

        private string _ManagerMobile;
        public string ManagerMobile
        {
            get { return _ManagerMobile; }
            set { _ManagerMobile = value; }
        }

        private string _ManagerPhone;
        public string ManagerPhone
        {
            get { return _ManagerPhone; }
            set { _ManagerPhone = value; }
        }

        private string _ManagerMail;
        public string ManagerMail
        {
            get { return _ManagerMail; }
            set { _ManagerMail = value; }
        }

        private string _ContactName;
        public string ContactName
        {
            get { return _ContactName; }
            set { _ContactName = value; }
        }

        private string _ContactTelephone;
        public string ContactTelephone
        {
            get { return _ContactTelephone; }
            set { _ContactTelephone = value; }
        }

        private string _ContactMobile;
        public string ContactMobile
        {
            get { return _ContactMobile; }
            set { _ContactMobile = value; }
        }

        private string _ContactMail;
        public string ContactMail
        {
            get { return _ContactMail; }
            set { _ContactMail = value; }
        }

        /// <summary>
        /// Byte-coded, so only 0 to 255 can be held; its meaning comes from callers, not from this
        /// class.
        /// </summary>
        private byte _CompanyRange;
        public byte CompanyRange
        {
            get { return _CompanyRange; }
            set { _CompanyRange = value; }
        }

        /// <summary>
        /// Another byte code, separate from CompanyRange; assigning one has no effect on the other.
        /// </summary>
        private byte _Relation;
        public byte Relation
        {
            get { return _Relation; }
            set { _Relation = value; }
        }

        /// <summary>
        /// Free text with no length limit enforced here.
        /// </summary>
        private string _Honor;
        public string Honor
        {
            get { return _Honor; }
            set { _Honor = value; }
        }

        /// <summary>
        /// Total headcount, stored on its own. The role counts below (PropertyManagerNum through
        /// OtherWorkerNum) and the education counts are not summed or compared with it, so they can
        /// disagree without any error.
        /// </summary>
        private int _EmployeeNum;
        public int EmployeeNum
        {
            get { return _EmployeeNum; }
            set { _EmployeeNum = value; }
        }

        /// <summary>
        /// Role-based headcounts are plain ints and accept negative values as well; nothing here
        /// rejects them.
        /// </summary>
        private int _PropertyManagerNum;
        public int PropertyManagerNum
        {
            get { return _PropertyManagerNum; }
            set { _PropertyManagerNum = value; }
        }

        private int _RunManagerNum;
        public int RunManagerNum
        {
            get { return _RunManagerNum; }
            set { _RunManagerNum = value; }
        }

        private int _TopManagerNum;
        public int TopManagerNum
        {
            get { return _TopManagerNum; }
            set { _TopManagerNum = value; }
        }

        private int _ManageDirectorNum;
        public int ManageDirectorNum
        {
            get { return _ManageDirectorNum; }
            set { _ManageDirectorNum = value; }
        }

        private int _ManagerNum;
        public int ManagerNum
        {
            get { return _ManagerNum; }
            set { _ManagerNum = value; }
        }

        private int _OperatorNum;
        public int OperatorNum
        {
            get { return _OperatorNum; }
            set { _OperatorNum = value; }
        }

        private int _MaintainNum;
        public int MaintainNum
        {
            get { return _MaintainNum; }
            set { _MaintainNum = value; }
        }

        private int _OrderManageNum;
        public int OrderManageNum
        {
            get { return _OrderManageNum; }
            set { _OrderManageNum = value; }
        }

        private int _CleanerNum;
        public int CleanerNum
        {
            get { return _CleanerNum; }
            set { _CleanerNum = value; }
        }

        private int _GreenerNum;
        public int GreenerNum
        {
            get { return _GreenerNum; }
            set { _GreenerNum = value; }
        }

        private int _OtherWorkerNum;
        public int OtherWorkerNum
        {
            get { return _OtherWorkerNum; }
            set { _OtherWorkerNum = value; }
        }

        /// <summary>
        /// Education-level headcounts, from DoctorNum to UnderHighSchoolNum. Like the role counts,
        /// they are independent ints with no check that they add up to EmployeeNum.
        /// </summary>
        private int _DoctorNum;
        public int DoctorNum
        {
            get { return _DoctorNum; }
            set { _DoctorNum = value; }
        }

        private int _MasterNum;
        public int MasterNum
        {
            get { return _MasterNum; }
            set { _MasterNum = value; }
        }

        private int _CollegerNum;
        public int CollegerNum
        {
            get { return _CollegerNum; }
            set { _CollegerNum = value; }
        }

        private int _JuniorCollegeNum;
        public int JuniorCollegeNum
        {
            get { return _JuniorCollegeNum; }
            set { _JuniorCollegeNum = value; }
        }

        private int _SecondaryNum;
        public int SecondaryNum
        {
            get { return _SecondaryNum; }
            set { _SecondaryNum = value; }
        }

        private int _UnderHighSchoolNum;
        public int UnderHighSchoolNum
        {
            get { return _UnderHighSchoolNum; }
            set { _UnderHighSchoolNum = value; }
        }

        /// <summary>
        /// Project counts are int and areas decimal, set in pairs. A count of 0 alongside a
        /// non-zero area, or the reverse, is accepted as given.
        /// </summary>
        private int _ManagerProjectNum;
        public int ManagerProjectNum
        {
            get { return _ManagerProjectNum; }
            set { _ManagerProjectNum = value; }
        }

        private decimal _ManagerProjectArea;
        public decimal ManagerProjectArea
        {
            get { return _ManagerProjectArea; }
            set { _ManagerProjectArea = value; }
        }

        /// <summary>
        /// House-project figures. The floor-type areas that follow (MutipleFloorArea,
        /// HighFloorArea, OneFloorArea) are stored separately and not summed into HouseProjectArea.
        /// </summary>
        private int _HouseProjectNum;
        public int HouseProjectNum
        {
            get { return _HouseProjectNum; }
            set { _HouseProjectNum = value; }
        }

        private decimal _HouseProjectArea;
        public decimal HouseProjectArea
        {
            get { return _HouseProjectArea; }
            set { _HouseProjectArea = value; }
        }

        /// <summary>
        /// The property keeps the field's spelling, so any mapping by property name must use
        /// MutipleFloorArea exactly.
        /// </summary>
        private decimal _MutipleFloorArea;
        public decimal MutipleFloorArea
        {
            get { return _MutipleFloorArea; }
            set { _MutipleFloorArea = value; }
        }

        private decimal _HighFloorArea;
        public decimal HighFloorArea
        {
            get { return _HighFloorArea; }
            set { _HighFloorArea = value; }
        }

        private decimal _OneFloorArea;
        public decimal OneFloorArea
        {
            get { return _OneFloorArea; }
            set { _OneFloorArea = value; }
        }

        /// <summary>
        /// Office, industry, school, hospital, business, arena and other project categories each
        /// have an int count and a decimal area. Nothing here sums them into ManagerProjectArea or
        /// ManagerProjectNum.
        /// </summary>
        private int _OfficeNum;
        public int OfficeNum
        {
            get { return _OfficeNum; }
            set { _OfficeNum = value; }
        }

        private decimal _OfficeArea;
        public decimal OfficeArea
        {
            get { return _OfficeArea; }
            set { _OfficeArea = value; }
        }

        private int _IndustryNum;
        public int IndustryNum
        {
            get { return _IndustryNum; }
            set { _IndustryNum = value; }
        }

        private decimal _IndustryArea;
        public decimal IndustryArea
        {
            get { return _IndustryArea; }
            set { _IndustryArea = value; }
        }

        /// <summary>
        /// OtherProjectNum and OtherProjectArea are separate from OtherNum and OtherArea further
        /// down; the class keeps both pairs without relating them.
        /// </summary>
        private int _OtherProjectNum;
        public int OtherProjectNum
        {
            get { return _OtherProjectNum; }
            set { _OtherProjectNum = value; }
        }

        private decimal _OtherProjectArea;
        public decimal OtherProjectArea
        {
            get { return _OtherProjectArea; }
            set { _OtherProjectArea = value; }
        }

        private int _SchoolNum;
        public int SchoolNum
        {
            get { return _SchoolNum; }
            set { _SchoolNum = value; }
        }

        private decimal _SchoolArea;
        public decimal SchoolArea
        {
            get { return _SchoolArea; }
            set { _SchoolArea = value; }
        }

        private int _HospitalNum;
        public int HospitalNum
        {
            get { return _HospitalNum; }
            set { _HospitalNum = value; }
        }

        private decimal _HospitalArea;
        public decimal HospitalArea
        {
            get { return _HospitalArea; }
            set { _HospitalArea = value; }
        }

        private int _BusinessNum;
        public int BusinessNum
        {
            get { return _BusinessNum; }
            set { _BusinessNum = value; }
        }

        private decimal _BusinessArea;
        public decimal BusinessArea
        {
            get { return _BusinessArea; }
            set { _BusinessArea = value; }
        }

        private int _ArenaNum;
        public int ArenaNum
        {
            get { return _ArenaNum; }
            set { _ArenaNum = value; }
        }

        private decimal _ArenaArea;
        public decimal ArenaArea
        {
            get { return _ArenaArea; }
            set { _ArenaArea = value; }
        }

        private int _OtherNum;
        public int OtherNum
        {
            get { return _OtherNum; }
            set { _OtherNum = value; }
        }

        private decimal _OtherArea;
        public decimal OtherArea
        {
            get { return _OtherArea; }
            set { _OtherArea = value; }
        }

        /// <summary>
        /// Consultant count and area, stored independently like the other project pairs.
        /// </summary>
        private int _ConsultantNum;
        public int ConsultantNum
        {
            get { return _ConsultantNum; }
            set { _ConsultantNum = value; }
        }

        private decimal _ConsultantArea;
        public decimal ConsultantArea
        {
            get { return _ConsultantArea; }
            set { _ConsultantArea = value; }
        }

        /// <summary>
        /// Three separate ints; DemonstrationCountryNum and DemonstrationProvinceNum are not added
        /// into DemonstrationNum here.
        /// </summary>
        private int _DemonstrationNum;
        public int DemonstrationNum
        {
            get { return _DemonstrationNum; }
            set { _DemonstrationNum = value; }
        }

        private int _DemonstrationCountryNum;
        public int DemonstrationCountryNum
        {
            get { return _DemonstrationCountryNum; }
            set { _DemonstrationCountryNum = value; }
        }

        private int _DemonstrationProvinceNum;
        public int DemonstrationProvinceNum
        {
            get { return _DemonstrationProvinceNum; }
            set { _DemonstrationProvinceNum = value; }
        }

        /// <summary>
        /// Outsourced-service figures come in groups of three (count, area, worker count) for
        /// maintenance, order management, cleaning and greening. Each value is kept on its own with
        /// no cross-check.
        /// </summary>
        private int _OutMaintainNum;
        public int OutMaintainNum
        {
            get { return _OutMaintainNum; }
            set { _OutMaintainNum = value; }
        }

        private decimal _OutMaintainArea;
        public decimal OutMaintainArea
        {
            get { return _OutMaintainArea; }
            set { _OutMaintainArea = value; }
        }

        private int _OutMaintainerNum;
        public int OutMaintainerNum
        {
            get { return _OutMaintainerNum; }
            set { _OutMaintainerNum = value; }
        }

        /// <summary>
        /// OutOrderManageNum and OutOrderManagerNum differ by one letter and hold different values
        /// (a project count and a worker count), so an accidental mix-up still compiles.
        /// </summary>
        private int _OutOrderManageNum;
        public int OutOrderManageNum
        {
            get { return _OutOrderManageNum; }
            set { _OutOrderManageNum = value; }
        }

        private decimal _OutOrderManageArea;
        public decimal OutOrderManageArea
        {
            get { return _OutOrderManageArea; }
            set { _OutOrderManageArea = value; }
        }

        private int _OutOrderManagerNum;
        public int OutOrderManagerNum
        {
            get { return _OutOrderManagerNum; }
            set { _OutOrderManagerNum = value; }
        }

        private int _OutCleanNum;
        public int OutCleanNum
        {
            get { return _OutCleanNum; }
            set { _OutCleanNum = value; }
        }

        private decimal _OutCleanArea;
        public decimal OutCleanArea
        {
            get { return _OutCleanArea; }
            set { _OutCleanArea = value; }
        }

        private int _OutCleanerNum;
        public int OutCleanerNum
        {
            get { return _OutCleanerNum; }
            set { _OutCleanerNum = value; }
        }

        private int _OutGreenNum;
        public int OutGreenNum
        {
            get { return _OutGreenNum; }
            set { _OutGreenNum = value; }
        }

        private decimal _OutGreenArea;
        public decimal OutGreenArea
        {
            get { return _OutGreenArea; }
            set { _OutGreenArea = value; }
        }

        private int _OutGreenerNum;
        public int OutGreenerNum
        {
            get { return _OutGreenerNum; }
            set { _OutGreenerNum = value; }
        }

        /// <summary>
        /// Capital and cost figures are decimal and take any signed value; the sub-capitals that
        /// follow are not summed into TotalCapital.
        /// </summary>
        private decimal _RegisteredCapital;
        public decimal RegisteredCapital
        {
            get { return _RegisteredCapital; }
            set { _RegisteredCapital = value; }
        }

        private decimal _TotalCapital;
        public decimal TotalCapital
        {
            get { return _TotalCapital; }
            set { _TotalCapital = value; }
        }

        private decimal _YearCapital;
        public decimal YearCapital
        {
            get { return _YearCapital; }
            set { _YearCapital = value; }
        }

        private decimal _ManageCapital;
        public decimal ManageCapital
        {
            get { return _ManageCapital; }
            set { _ManageCapital = value; }
        }

        private decimal _RunCapital;
        public decimal RunCapital
        {
            get { return _RunCapital; }
            set { _RunCapital = value; }
        }

        private decimal _MaintainCapital;
        public decimal MaintainCapital
        {
            get { return _MaintainCapital; }
            set { _MaintainCapital = value; }
        }

        private decimal _OtherCapital;
        public decimal OtherCapital
        {
            get { return _OtherCapital; }
            set { _OtherCapital = value; }
        }

        private decimal _RunCost;
        public decimal RunCost
        {
            get { return _RunCost; }
            set { _RunCost = value; }
        }

        /// <summary>
        /// Profit values are decimal and may be negative. Nothing here relates TotalProfit,
        /// YearProfit or YearTaxation to each other or to RunCost.
        /// </summary>
        private decimal _TotalProfit;
        public decimal TotalProfit
        {
            get { return _TotalProfit; }
            set { _TotalProfit = value; }
        }

        private decimal _YearProfit;
        public decimal YearProfit
        {
            get { return _YearProfit; }
            set { _YearProfit = value; }
        }

        private decimal _YearTaxation;
        public decimal YearTaxation
        {
            get { return _YearTaxation; }
            set { _YearTaxation = value; }
        }

        /// <summary>
        /// Byte-coded answer; a free-text alternative goes in SatisfiedFrequencyOther. The class
        /// neither requires nor clears that text based on the code.
        /// </summary>
        private byte _SatisfiedFrequency;
        public byte SatisfiedFrequency
        {
            get { return _SatisfiedFrequency; }
            set { _SatisfiedFrequency = value; }
        }

        private string _SatisfiedFrequencyOther;
        public string SatisfiedFrequencyOther
        {
            get { return _SatisfiedFrequencyOther; }
            set { _SatisfiedFrequencyOther = value; }
        }

        /// <summary>
        /// SatisfiedContent and SatisfiedContentOther are both strings, held apart with no link
        /// between them.
        /// </summary>
        private string _SatisfiedContent;
        public string SatisfiedContent
        {
            get { return _SatisfiedContent; }
            set { _SatisfiedContent = value; }
        }

        private string _SatisfiedContentOther;
        public string SatisfiedContentOther
        {
            get { return _SatisfiedContentOther; }
            set { _SatisfiedContentOther = value; }
        }

        /// <summary>
        /// Held as decimal, so fractional values are accepted.
        /// </summary>
        private decimal _SatisfiedSample;
        public decimal SatisfiedSample
        {
            get { return _SatisfiedSample; }
            set { _SatisfiedSample = value; }
        }

        /// <summary>
        /// Byte code paired with the free-text EvaluatOrganizationOther; as with the satisfaction
        /// fields, the pair is not kept consistent here.
        /// </summary>
        private byte _EvaluatOrganization;
        public byte EvaluatOrganization
        {
            get { return _EvaluatOrganization; }
            set { _EvaluatOrganization = value; }
        }

        private string _EvaluatOrganizationOther;
        public string EvaluatOrganizationOther
        {
            get { return _EvaluatOrganizationOther; }
            set { _EvaluatOrganizationOther = value; }
        }

        /// <summary>
        /// The file fields (CompanyInfoFile, SatisfiedFile, BankFile, LogoFile) are plain strings;
        /// this class does not check that they point to anything.
        /// </summary>
        private string _CompanyInfoFile;
        public string CompanyInfoFile
        {
            get { return _CompanyInfoFile; }
            set { _CompanyInfoFile = value; }
        }

        private string _SatisfiedFile;
        public string SatisfiedFile
        {
            get { return _SatisfiedFile; }
            set { _SatisfiedFile = value; }
        }

        private string _BankFile;
        public string BankFile
        {
            get { return _BankFile; }
            set { _BankFile = value; }
        }

        private string _LogoFile;
        public string LogoFile
        {
            get { return _LogoFile; }
            set { _LogoFile = value; }
        }

        /// <summary>
        /// Free-text company description, distinct from CompanyInfoFile.
        /// </summary>
        private string _CompanyInfo;
        public string CompanyInfo
        {
            get { return _CompanyInfo; }
            set { _CompanyInfo = value; }
        }

        /// <summary>
        /// Creation bookkeeping: a long ID, a name string and a DateTime, all independent. Setting
        /// the ID does not look up or fill the name.
        /// </summary>
        private long _CreateUserID;
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }

        private string _CreateUserName;
        public string CreateUserName
        {
            get { return _CreateUserName; }
            set { _CreateUserName = value; }
        }

        private System.DateTime _CreateDate;
        public System.DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; }
        }

        /// <summary>
        /// Update bookkeeping follows the same pattern; UpdateDate is not refreshed by any setter
        /// in this class, so callers must assign it on each change.
        /// </summary>
        private System.DateTime _UpdateDate;
        public System.DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { _UpdateDate = value; }
        }

        private long _UpdateUserID;
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }

        private string _UpdateUserName;
        public string UpdateUserName
        {
            get { return _UpdateUserName; }
            set { _UpdateUserName = value; }
        }

        /// <summary>
        /// Reviewer ID, name and date; an unreviewed record shows 0, null and DateTime.MinValue
        /// unless callers set other placeholders.
        /// </summary>
        private long _CheckerUserID;
        public long CheckerUserID
        {
            get { return _CheckerUserID; }
            set { _CheckerUserID = value; }
        }

        private string _CheckerUserName;
        public string CheckerUserName
        {
            get { return _CheckerUserName; }
            set { _CheckerUserName = value; }
        }

        private System.DateTime _CheckerDate;
        public System.DateTime CheckerDate
        {
            get { return _CheckerDate; }
            set { _CheckerDate = value; }
        }

        /// <summary>
        /// Byte-coded state from 0 to 255, set by the full constructor and by this setter; StatusID
        /// is unrelated and must be set separately.
        /// </summary>
        private byte _Status;
        public byte Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// Free text kept as assigned; the class does not require it to match any particular Status
        /// value.
        /// </summary>
        private string _QuitMemberReason;
        public string QuitMemberReason
        {
            get { return _QuitMemberReason; }
            set { _QuitMemberReason = value; }
        }

        /// <summary>
        /// Reviewer remark string, stored apart from the checker fields and not cleared when they
        /// change.
        /// </summary>
        private string _AuditRemark;
        public string AuditRemark
        {
            get { return _AuditRemark; }
            set { _AuditRemark = value; }
        }

        /// <summary>
        /// Uses this. to reach the field, which behaves the same as the unqualified form in the
        /// other properties.
        /// </summary>
        private string _RegAddress;
        public string RegAddress
        {
            get { return this._RegAddress; }
            set { this._RegAddress = value; }
        }

        /// <summary>
        /// Last value the full constructor sets, again through the same-named parameter rather than
        /// this property.
        /// </summary>
        private string _OtherContact;
        public string OtherContact
        {
            get { return this._OtherContact; }
            set { this._OtherContact = value; }
        }
    }
}
