/*
 * Wraps one vendor print index row of a contract and passes each property through to the entity.
 * The contract manager creates and loads these rows through Make, and vendor transmittal documents
 * point at them by VPISID. The project VPIS report reads their discipline and plan date. Commit
 * stamps the audit columns from the current user.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// A line of the vendor print index: a document the contract's vendor must deliver.
    /// </summary>
    [Description(Name = "VPIS")]
    public class VPIS : DomainEntity<ROSEDBContractEntities, TVPIS>
    {
        public VPIS(ROSEDBContractEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TVPIS(), entityPropName) { }

        internal static VPIS Make(ROSEDBContractEntities context)
        {
            return new VPIS(context, null);
        }

        /// <summary>
        /// Returns null instead of an empty wrapper when there is no row to wrap.
        /// </summary>
        internal static VPIS Make(ROSEDBContractEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            VPIS item = new VPIS(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public int ContractID { get { return Entity.ContractID; } set { Entity.ContractID = value; } }

        [RequieredField("")]
        [Description(Name = "Document No")]
        public string DocumentNo { get { return Entity.DocumentNo; } set { Entity.DocumentNo = value; } }

        public string Description { get { return Entity.Description; } set { Entity.Description = value; } }

        public string Classification { get { return Entity.Classification; } set { Entity.Classification = value; } }

        /// <summary>
        /// PlanDate drives the delay flag of the VPIS report, and a line with no plan date is never
        /// reported as delayed.
        /// </summary>
        public DateTime? PlanDate { get { return Entity.PlanDate; } set { Entity.PlanDate = value; } }

        /// <summary>
        /// The discipline name is stored on the row next to its id, so the VPIS report shows it
        /// without a lookup; the two are set independently here.
        /// </summary>
        public int DesciplineID { get { return Entity.DesciplineID; } set { Entity.DesciplineID = value; } }

        public string DesciplineName { get { return Entity.DesciplineName; } set { Entity.DesciplineName = value; } }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            // The current user is read on every commit. Creation fields are set only while unset,
            // and the last-modified fields are set each time.
            int uid = UserManager.GetCurrentUser().ID;
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
        }
    }
}
