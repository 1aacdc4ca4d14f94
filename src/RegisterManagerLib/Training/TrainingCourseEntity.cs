/*
 * Holds the data for one scheduled course session in a training term: teacher, course name, date
 * and time slot. It also carries display fields such as term number and name, message count, order
 * and course unit. The full constructor fills seven fields, and the rest keep their defaults (0 or
 * null) until set through properties. DayOfWeek is the only computed member and has no setter.
 */
using System;
using COSystemLib.Base;
namespace RegisterManagerLib.Training
{
    /// <summary>
    /// 培训课程表
    /// </summary>
    public class TrainingCourseEntity
    {
        //构造函数
        public TrainingCourseEntity() { }
        /// <summary>
        /// Sets ID, term, teacher ID and name, course name, date and time name. CourseID, MsgCount,
        /// TrainingCourseUnit, TermNo, TermName and OrderID are left for the caller to assign.
        /// </summary>
        public TrainingCourseEntity(long iD, long termID, long teacherID, string teacherName, string courseName, DateTime courseDate, string timeName)
        {
            this._ID = iD;
            this._TermID = termID;
            this._TeacherID = teacherID;
            this._TeacherName = teacherName;
            this._CourseName = courseName;
            this._CourseDate = courseDate;
            this._TimeName = timeName;
        }
        private long _ID;
        private long _TermID;
        private long _TeacherID;
        private string _TeacherName;
        private string _CourseName;
        private DateTime _CourseDate;
        private string _TimeName;
        private long _CourseID;
        private int _MsgCount;
        private string _TrainingCourseUnit;
        private string _TermNo;

        public string TermNo
        {
            get { return _TermNo; }
            set { _TermNo = value; }
        }
        private string _TermName;

        public string TermName
        {
            get { return _TermName; }
            set { _TermName = value; }
        }

        private int _OrderID;

        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
        #region public property
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public long TermID
        {
            get { return _TermID; }
            set { _TermID = value; }
        }

        public long TeacherID
        {
            get { return _TeacherID; }
            set { _TeacherID = value; }
        }

        public string TeacherName
        {
            get { return _TeacherName; }
            set { _TeacherName = value; }
        }

        public string CourseName
        {
            get { return _CourseName; }
            set { _CourseName = value; }
        }

        public DateTime CourseDate
        {
            get { return _CourseDate; }
            set { _CourseDate = value; }
        }

        public string TimeName
        {
            get { return _TimeName; }
            set { _TimeName = value; }
        }

        public int MsgCount
        {
            get { return _MsgCount; }
            set { _MsgCount = value; }
        }

       
        public long CourseID
        {
            get { return _CourseID; }
            set { _CourseID = value; }
        }

        public string TrainingCourseUnit
        {
            get { return _TrainingCourseUnit; }
            set { _TrainingCourseUnit = value; }
        }

        /// <summary>
        /// Computed from CourseDate on each read. The DayOfWeek enum name, for example "Wednesday",
        /// is passed to TrainingCourse.GetDayOfWeek and its result is returned, so changing
        /// CourseDate changes this value.
        /// </summary>
        public string DayOfWeek
        {
            get
            {
                return TrainingCourse.GetDayOfWeek(_CourseDate.DayOfWeek.ToString());
            }
        }
        #endregion
    }
}
