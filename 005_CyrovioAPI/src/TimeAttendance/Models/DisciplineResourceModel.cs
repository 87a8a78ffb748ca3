using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Cyrovio.Api.Common.Models;
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.TimeAttendance.BusinessLayer;

namespace Cyrovio.API.TimeAttendance.Models
{
    /// <summary>
    /// Maps a specialty's available resource count to and from the client model.
    /// </summary>
    public class DisciplineResourceModel : BaseModel<DisciplineResource>
    {
        public DisciplineResourceModel()
        {
        }

        /// <summary>
        /// constructor get entity and fill model
        /// </summary>
        /// <param name="c"></param>
        public DisciplineResourceModel(DisciplineResource c)
        {
            FillFromDomainEntity(c);
        }

        /// <summary>
        /// عنوان انتخاب تخصصها
        /// </summary>
		public string disciplineTitle { get; set; }

        /// <summary>
        /// startDate and endDate read 0001-01-01 when none is stored.
        /// </summary>
        public DateTime startDate { get; set; }
        /// <summary>
        /// شناسه تخصص
        /// </summary>
        public int disciplineId { get; set; }
        /// <summary>
        /// تعداد منابع قابل دسترس
        /// </summary>
        public decimal? availableResources { get; set; }
        public DateTime endDate { get; set; }

        /// <summary>
        /// get entity and fill model
        /// </summary>
        public override void FillFromDomainEntity()
        {
            // Copies the stored record into the model only when one exists for this id.
            TimesheetManager m = new TimesheetManager();
            DisciplineResource c = m.MakeDisciplineResourceInstance();
            c.ID = this.id;
            // آیا شماره ای که به مدل مپ شده فعالیت است؟
            if (c.FillFromContext())
                FillFromDomainEntity(c);
        }


        /// <summary>
        /// get entity and fill model
        /// </summary>
        public override void FillFromDomainEntity(DisciplineResource entity)
        {

            base.FillFromDomainEntity(entity);
            this.disciplineTitle = entity.DisciplineTitle;
            this.disciplineId = entity.DisciplineID;
            this.availableResources = entity.AvailableResources;
            this.startDate = entity.StartDate.GetValueOrDefault();
            this.endDate = entity.EndDate.GetValueOrDefault();


        }

        /// <summary>
        /// The stored record is loaded first and only the count, specialty id and dates are overwritten,
        /// so other stored fields stay as they are.
        /// </summary>
        public DisciplineResource MakeFilledDomainEntity()
        {
            TimesheetManager m = new TimesheetManager();
            DisciplineResource dr = m.MakeDisciplineResourceInstance();
            dr.ID = this.id;
            dr.FillFromContext();
            dr.AvailableResources = availableResources;
            dr.DisciplineID = disciplineId;
            dr.StartDate = startDate;
            dr.EndDate = endDate;
            return dr;
        }
    }

    /// <summary>
    /// ViewModel برای جستحوی فعالیت
    /// </summary>
    public class SummaryActivityModel : BaseModel<Activity>
    {
        public SummaryActivityModel()
        {
        }

        /// <summary>
        /// constructor get entity and fill model
        /// </summary>
        /// <param name="c"></param>
        public SummaryActivityModel(Activity c)
        {
            FillFromDomainEntity(c);
        }

        /// <summary>
        /// کد
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// ایا وابسته به پروژه است؟
        /// </summary>
        public bool isProjectize { get; set; }
        /// <summary>
        /// پدر
        /// </summary>
        public int? parentId { get; set; }
        /// <summary>
        /// نوع فعالیت
        /// </summary>
        public byte activityType { get; set; }

        /// <summary>
        /// پدر فعالیت
        /// </summary>
        public LookupValue activity { get; set; }
        /// <summary>
        /// مربوط به طراحی و ساخت تجهیز است؟
        /// </summary>
        public bool isForCunstruction { get; set; }

        /// <summary>
        /// مربوط به مطالعات تجهیز است؟
        /// </summary>
        public bool isForFeasibility { get; set; }


        /// <summary>
        /// مربوط به تهیه تجهیز است؟
        /// </summary>
        public bool isForProcurement { get; set; }
        /// <summary>
        /// مربوط به مناقصه تجهیز است؟
        /// </summary>
        public bool isForTender { get; set; }


        /// <summary>
        /// سرفصل اصلی است؟
        /// </summary>
        public bool isMain { get; set; }

        /// <summary>
        /// فعالیت مستقل از پروژه
        /// </summary>
        public bool noneProjectize { get; set; }

        /// <summary>
        /// get entity and fill model
        /// </summary>
        public override void FillFromDomainEntity()
        {
            TimesheetManager m = new TimesheetManager();
            Activity c = m.MakeActivityInstance();
            c.ID = this.id;
            // آیا شماره ای که به مدل مپ شده فعالیت است؟
            if (c.FillFromContext())
                FillFromDomainEntity(c);
        }


        /// <summary>
        /// get entity and fill model
        /// </summary>
        public override void FillFromDomainEntity(Activity entity)
        {

            base.FillFromDomainEntity(entity);
            this.title = entity.Title;
            this.code = entity.Code;
            this.activityType = (byte)entity.ActivityType;
            this.isProjectize = entity.IsProjectize;
            this.parentId = entity.ParentID;
            // A root activity gets an empty lookup instead of null, so the client always receives
            // an object.
            this.activity = !entity.ParentID.HasValue
                ? new LookupValue()
                : new LookupValue() { id = entity.ParentID.Value, title = entity.ParentTitle };

            this.isForCunstruction = entity.IsForCunstruction;
            this.isForFeasibility = entity.IsForFeasibility;
            this.noneProjectize = entity.NoneProjectize;
            this.isForProcurement = entity.IsForProcurement;
            this.isForTender = entity.IsForTender;
            this.isMain = entity.IsMain;
            this.description = entity.Description;


        }
    }

    /// <summary>
    /// مدل فعالیت
    /// </summary>
    public class ActivityModel : BaseModel<Activity>
    {
        /// <summary>
        /// This constructor leaves sections null, while the entity constructor starts it as an
        /// empty list.
        /// </summary>
        public ActivityModel()
        {
        }

        /// <summary>
        /// constructor get entity and fill model
        /// </summary>
        /// <param name="c"></param>
        public ActivityModel(Activity c)
        {
            sections = new List<ActivitySectionModel>();
            FillFromDomainEntity(c);
        }
        /// <summary>
        /// کد
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// ایا وابسته به پروژه است؟
        /// </summary>
        public bool isProjectize { get; set; }
        /// <summary>
        /// پدر
        /// </summary>
        public int? parentId { get; set; }
        /// <summary>
        /// نوع فعالیت
        /// </summary>
        public byte activityType { get; set; }

        /// <summary>
        /// پدر فعالیت
        /// </summary>
        public LookupValue activity { get; set; }
        /// <summary>
        /// مربوط به طراحی و ساخت تجهیز است؟
        /// </summary>
        public bool isForCunstruction { get; set; }

        /// <summary>
        /// مربوط به مطالعات تجهیز است؟
        /// </summary>
        public bool isForFeasibility { get; set; }

        /// <summary>
        /// مربوط به تهیه تجهیز است؟
        /// </summary>
        public bool isForProcurement { get; set; }
        /// <summary>
        /// مربوط به مناقصه تجهیز است؟
        /// </summary>
        public bool isForTender { get; set; }
        /// <summary>
        /// سرفصل اصلی است؟
        /// </summary>
        public bool isMain { get; set; }

        /// <summary>
        /// فعالیت مستقل از پروژه
        /// </summary>
        public bool noneProjectize { get; set; }

        /// <summary>
        /// دسترسی به فعالیت ها برای نمایش آنها در نقش های سازمانی
        /// </summary>
        public List<ActivitySectionModel> sections { get; set; }

        /// <summary>
        /// get entity and fill model
        /// </summary>
        public override void FillFromDomainEntity()
        {
            TimesheetManager m = new TimesheetManager();
            Activity c = m.MakeActivityInstance();
            c.ID = this.id;
            // آیا شماره ای که به مدل مپ شده فعالیت است؟
            if (c.FillFromContext())
                FillFromDomainEntity(c);
        }


        /// <summary>
        /// get entity and fill model
        /// </summary>
        public override void FillFromDomainEntity(Activity entity)
        {

            base.FillFromDomainEntity(entity);
            this.title = entity.Title;
            this.code = entity.Code;
            this.isProjectize = entity.IsProjectize;
            this.parentId = entity.ParentID;
            // Only the parent id is set here; the parent title stays empty, unlike in
            // SummaryActivityModel.
            this.activity = !entity.ParentID.HasValue ? new LookupValue() : new LookupValue() { id = entity.ParentID.Value };

            this.isForCunstruction = entity.IsForCunstruction;
            this.isForFeasibility = entity.IsForFeasibility;
            this.noneProjectize = entity.NoneProjectize;

            this.isForProcurement = entity.IsForProcurement;
            this.isForTender = entity.IsForTender;
            this.isMain = entity.IsMain;
            this.description = entity.Description;

            this.activityType = (byte)entity.ActivityType;
            // سرفصل هایی که به فعالیت دسترسی داذن را بگردانیم
            this.sections = entity.SectionActivities.Select(a => new ActivitySectionModel(a)).ToList();
        }

        /// <summary>
        /// make and return entity from this model
        /// </summary>
        /// <returns></returns>
        public Activity MakeFilledDomainEntity()
        {
            TimesheetManager m = new TimesheetManager();
            Activity a = m.MakeActivityInstance();
            a.ID = this.id;
            a.FillFromContext();
            a.Title = this.title;
            a.Code = this.code;
            a.IsProjectize = this.isProjectize;
            // A missing parent or a parent id of 0 both mean no parent, so 0 cannot be used as a
            // real parent id.
            a.ParentID = this.activity != null && this.activity.id != 0 ? (int?)this.activity.id : null;

            a.NoneProjectize = this.noneProjectize;
            a.IsForCunstruction = this.isForCunstruction;
            a.IsForProcurement = this.isForProcurement;
            a.IsMain = this.isMain;
            a.IsForTender = this.isForTender;
            a.IsForFeasibility = this.isForFeasibility;
            a.Description = this.description;
            a.ActivityType = (EventType)this.activityType;
            // اضافه کردن سرفصل هایی که برای فعالیت دسترسی داذن را اضافه کنیم
            if (sections != null)
                foreach (var item in sections)
                {
                    // Only roles not already linked get a new link marked New. A role listed twice
                    // in sections is added once, because the second pass finds the first link.
                    if (!a.SectionActivities.Any(p => p.OrganisationRoleID == item.id))
                    {
                        SectionActivity s = a.MakeSectionActivityInstance();
                        s.OrganisationRoleID = item.id;
                        s.State = States.New;
                        a.SectionActivities.Add(s);
                    }
                }
            // اگر در لیست جدید سرفصلی معدوم وجود داشته باشد ان را از دسترسی به فعالیت خارج می کنیم
            a.SectionActivities.Where(p => sections == null || !sections.Select(v => v.id).Contains(p.OrganisationRoleID)).ToList().ForEach(p => p.State = States.Deleted);
            return a;
        }

        /// <summary>
        /// Loads the stored activity by id only, for a delete.
        /// </summary>
        public Activity MakeFillDelete()
        {
            TimesheetManager m = new TimesheetManager();
            Activity a = m.MakeActivityInstance();
            a.ID = this.id;
            a.FillFromContext();
            return a;
        }
    }

    /// <summary>
    /// A single organisational role that has access to an activity. Its id is the role id, not the
    /// link's own id.
    /// </summary>
    public class ActivitySectionModel
    {
        public ActivitySectionModel()
        {
        }

        public ActivitySectionModel(SectionActivity s)
        {
            FillFromDomainEntity(s);
        }

        public int id { get; set; }

        public string title { get; set; }

        public void FillFromDomainEntity(SectionActivity entity)
        {
            this.id = entity.OrganisationRoleID;
            this.title = entity.OrganisationRoleTitle;
        }
    }
}
