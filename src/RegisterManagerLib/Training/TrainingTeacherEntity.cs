/*
 * Holds one training teacher's personal, contact and job details as a plain data object. Each
 * private field has a get/set property that stores and returns the value with no checks. The
 * eight-argument constructor fills only the core fields, so CardNo, BankCardNo, JobTitle,
 * OtherJobTitle, Attachment and ShortWorkDept stay null until their setters are called.
 */
using System;
using COSystemLib.Base;

namespace RegisterManagerLib.Training
{
    public class TrainingTeacherEntity
    {
        private long _ID;
        private string _TeacherName;
        private string _Sex;
        private DateTime _BirthDate;
        private string _WorkDept;
        private string _MobilePhone;
        private string _Phone;
        private string _Summary;
        private string _CardNo;
        private string _JobTitle;
        private string _OtherJobTitle;
        private string _Attachment;
        private string _BankCardNo;
        private string _shortWorkDept;
        /// <summary>
        /// Leaves every string null, ID at 0 and BirthDate at DateTime.MinValue; callers fill the
        /// fields through the setters.
        /// </summary>
        public TrainingTeacherEntity()
        { 
        }
        /// <summary>
        /// Sets only the eight listed fields; the other six string fields stay null.
        /// </summary>
        public TrainingTeacherEntity(long iD, string teacherName, string sex, DateTime birthDate, string workDept, string mobilePhone, string phone, string summary)
        {
            _ID = iD;
            _TeacherName = teacherName;
            _Sex = sex;
            _BirthDate = birthDate;
            _WorkDept = workDept;
            _MobilePhone = mobilePhone;
            _Phone = phone;
            _Summary = summary;
        }
        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        public string TeacherName
        {
            get
            {
                return _TeacherName;
            }
            set
            {
                _TeacherName = value;
            }
        }
        public string Sex
        {
            get
            {
                return _Sex;
            }
            set
            {
                _Sex = value;
            }
        }
        /// <summary>
        /// BirthDate is a DateTime value type, so it is never null; a date that was never set reads
        /// as DateTime.MinValue.
        /// </summary>
        public DateTime BirthDate
        {
            get
            {
                return _BirthDate;
            }
            set
            {
                _BirthDate = value;
            }
        }
        public string WorkDept
        {
            get
            {
                return _WorkDept;
            }
            set
            {
                _WorkDept = value;
            }
        }
        /// <summary>
        /// ShortWorkDept is stored apart from WorkDept and isn't derived from it; neither
        /// constructor sets it, so it changes only through this setter.
        /// </summary>
        public string ShortWorkDept
        {
            get
            {
                return _shortWorkDept;
            }
            set
            {
                _shortWorkDept = value;
            }
        }
        public string MobilePhone
        {
            get
            {
                return _MobilePhone;
            }
            set
            {
                _MobilePhone = value;
            }
        }
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                _Phone = value;
            }
        }
        public string Summary
        {
            get
            {
                return _Summary;
            }
            set
            {
                _Summary = value;
            }
        }
        public string CardNo
        {
            get
            {
                return _CardNo;
            }
            set
            {
                _CardNo = value;
            }
        }
        public string BankCardNo
        {
            get
            {
                return _BankCardNo;
            }
            set
            {
                _BankCardNo = value;
            }
        }
        public string JobTitle
        {
            get
            {
                return _JobTitle;
            }
            set
            {
                _JobTitle = value;
            }
        }
        public string OtherJobTitle
        {
            get
            {
                return _OtherJobTitle;
            }
            set
            {
                _OtherJobTitle = value;
            }
        }
        public string Attachment
        {
            get
            {
                return _Attachment;
            }
            set
            {
                _Attachment = value;
            }
        }
    }

}
