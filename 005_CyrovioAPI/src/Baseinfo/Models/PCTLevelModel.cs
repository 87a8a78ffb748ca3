/*
 * Maps a PCT level between the API and the business layer, along with its customer, project,
 * purpose of issue, document class, pct value and conditions. On read, each entity condition is
 * copied into a PCTConditionModel. On write, the stored level is loaded by id and its scalar
 * fields are overwritten. The posted conditions are then merged in by id, with added ones tagged
 * New and dropped ones tagged Delete.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.AttachFile.BusinessLayer;
using Cyrovio.BaseInfo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Api.Baseinfo.Models
{
    public class PCTLevelModel : BaseModel<PCTLevel>
    {
        public PCTLevelModel() : base()
        {
            // The list starts empty, so the merge loop in MakeFilledDomainEntity gets an empty
            // list rather than null when no conditions were set.
            conditions = new List<PCTConditionModel>();
        }
        public PCTLevelModel(PCTLevel c) : base()
        {
            conditions = new List<PCTConditionModel>();
            FillFromDomainEntity(c);
        }

        public LookupGuidValue customer { get; set; }
        public LookupGuidValue project { get; set; }
        public LookupValue purposeOfIssue { get; set; }
        public string documentClass { get; set; }
        public double pct { get; set; }
        public List<PCTConditionModel> conditions { get; set; }

        public override void FillFromDomainEntity()
        {
            var m = new BaseInfoManager();
            var i = m.MakePCTLevelInstance();
            i.ID = this.id;
            // The fields are copied only when the load by id reports success.
            if (i.FillFromContext())
                FillFromDomainEntity(i);
        }

        public override void FillFromDomainEntity(PCTLevel entity)
        {
            base.FillFromDomainEntity(entity);
            this.customer = new LookupGuidValue() { id = entity.CustomerID, title=entity.CustomerTitle };
            this.project = new LookupGuidValue() { id = entity.ProjectID, title=entity.ProjectName };
            this.purposeOfIssue = new LookupValue() { id = entity.PurposeOfIssueID, title=entity.PurposeOfIssue };
            this.documentClass = entity.Class;
            this.pct = entity.PCT;
            this.conditions = entity.Conditions.Select(a => new PCTConditionModel(a)).ToList();
        }

        /// <summary>
        /// Merges the posted conditions into the stored ones: unknown ids are added as New, stored
        /// ids missing from the post are marked Delete, and matching ids take the posted values.
        /// </summary>
        public PCTLevel MakeFilledDomainEntity()
        {
            var m = new BaseInfoManager();
            var i = m.MakePCTLevelInstance();
            i.ID = this.id;
            i.FillFromContext();
            // Customer, project and purposeOfIssue are read without a null check, so a post must
            // carry all three.
            i.CustomerID = this.customer.id;
            i.ProjectID = this.project.id;
            i.PurposeOfIssueID = this.purposeOfIssue.id;
            i.Class = this.documentClass;
            i.PCT = this.pct;
            foreach (var item in conditions)
            {
                // A posted condition whose id is already stored takes the posted field, operator
                // and value; id 0 is always a new condition.
                if (item.id == 0 || !(i.Conditions.Any(p => p.ID == item.id)))
                {
                    // Each new condition is created through the level itself and appended to its
                    // Conditions. It carries no stored id yet.
                    var c = i.MakeConditionInstance();
                    c.Feild = (Cyrovio.Common.BusinessLayer.Enums.ConditionFeild)item.feild;
                    c.ConditionOprand = (Cyrovio.Common.BusinessLayer.Enums.ConditionOprand)item.conditionOprand;
                    c.Value = item.value;
                    c.State = Cyrovio.Common.BusinessLayer.States.New;
                    i.Conditions.Add(c);
                }
                else
                {
                    // This branch runs only when the Any check above found the id, so First cannot
                    // come up empty here.
                    var c = i.Conditions.First(p => p.ID == item.id);
                    c.Feild = (Cyrovio.Common.BusinessLayer.Enums.ConditionFeild)item.feild;
                    c.ConditionOprand = (Cyrovio.Common.BusinessLayer.Enums.ConditionOprand)item.conditionOprand;
                    c.Value = item.value;
                }
            }
            // Stored conditions whose ids are absent from the post are marked Delete. Conditions
            // with ID 0 are skipped, so unsaved ones are never deleted. For example, stored {3, 5}
            // and posted {3, 0} update 3, add one New condition and mark 5 Delete.
            i.Conditions.Where(p => p.ID != 0 && !conditions.Select(v => v.id).Contains(p.ID)).ToList().ForEach(p => p.State = Cyrovio.Common.BusinessLayer.States.Delete);
            return i;
        }

        /// <summary>
        /// Loads the stored level by id with no posted changes, so the caller has the full record
        /// to delete.
        /// </summary>
        public PCTLevel MakeFillDelete()
        {
            var m = new BaseInfoManager();
            var i = m.MakePCTLevelInstance();
            i.ID = this.id;
            i.FillFromContext();
            return i;
        }
    }

    /// <summary>
    /// A flat copy of one PCT condition. The field and operator enums travel as bytes and are cast
    /// back to the enums when merged.
    /// </summary>
    public class PCTConditionModel
    {
        public PCTConditionModel() : base() { }
        public PCTConditionModel(PCTCondition p)
        {
            FillFromDomainEntity(p);
        }
        public int id { get; set; }
        public byte feild { get; set; }
        public byte conditionOprand { get; set; }
        public string value { get; set; }

        public void FillFromDomainEntity(PCTCondition entity)
        {
            this.id = entity.ID;
            this.feild = (byte)entity.Feild;
            this.value = entity.Value;
            this.conditionOprand = (byte)entity.ConditionOprand;
        }
    }
}
