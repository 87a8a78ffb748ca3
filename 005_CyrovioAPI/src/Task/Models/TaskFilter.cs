using System;

namespace Cyrovio.Api.Task.Models
{
    /// <summary>
    /// منبع داده فیلتر کردن استانداردهای برنامه ریزی شده
    /// </summary>
    public class TaskFilter
    {
        /// <summary>
        /// شماره پروژه
        /// </summary>
        public int projectId { get; set; }

        /// <summary>
        /// تاریخ سررسید
        /// </summary>
        public DateTime? dueDate { get; set; }

        /// <summary>
        /// تاریخ آغاز
        /// </summary>
        public DateTime? startDate { get; set; }

        /// <summary>
        /// کد پروژه
        /// </summary>
        public Guid projId { get; set; }

        /// <summary>
        /// شماره مدرک
        /// </summary>
        public string documentNo { get; set; }

        /// <summary>
        /// عنوان مدرک
        /// </summary>
        public string documentTitle { get; set; }

        /// <summary>
        /// کد انتساب
        /// </summary>
        public int disciplineId { get; set; }

        /// <summary>
        /// کد برنامه
        /// </summary>
        public int taskId { get; set; }
    }
}
