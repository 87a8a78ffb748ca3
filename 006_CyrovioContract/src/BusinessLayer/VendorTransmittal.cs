/*
 * Wraps one vendor transmittal row of a contract. It passes fields through to the entity, caches a
 * link to the contract, and converts the stored type byte to VendorTransmittalType. Commit stamps
 * the audit fields and, when no project is set, copies the project from the contract. This matters
 * because the vendor document inbox and register find transmittals by ProjectID.
 */
namespace Cyrovio.Contract.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Contract.DataAccessLayer;

    /// <summary>
    /// A transmittal of vendor documents under a contract: issued by the vendor or the company's
    /// reply to it.
    /// </summary>
    [Description(Name = "Vendor Transmittal")]
    public class VendorTransmittal : DomainEntity<ROSEDBContractEntities, TVendorTransmittal>
    {
        private RelationHandler<Contract> contractInfo;

        public VendorTransmittal(ROSEDBContractEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TVendorTransmittal(), entityPropName) { }

        internal static VendorTransmittal Make(ROSEDBContractEntities context)
        {
            return new VendorTransmittal(context, null);
        }

        internal static VendorTransmittal Make(ROSEDBContractEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            VendorTransmittal item = new VendorTransmittal(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        [RequieredField(0)]
        [Description(Name = "Contract")]
        public int ContractID { get { return Entity.ContractID; } set { Entity.ContractID = value; } }

        public RelationHandler<Contract> ContractInfo
        {
            get
            {
                // Built on first read and then cached, so Contract.Make sees the contract
                // navigation as loaded at that moment. Writes through the Ref need a non-null id
                // because they read a.Value.
                if (contractInfo == null)
                    contractInfo = new RelationHandler<Contract>(new Ref<int?>(() => Entity.ContractID, a => Entity.ContractID = a.Value),
                        Contract.Make(Context, Entity.TContract));
                return contractInfo;
            }
        }

        public string TransmittalNo { get { return Entity.TransmittalNo; } set { Entity.TransmittalNo = value; } }

        public DateTime TransmittalDate { get { return Entity.TransmittalDate; } set { Entity.TransmittalDate = value; } }

        /// <summary>
        /// The enum is kept in a byte column. ContractManager.GetPurposeOfIssues takes this value
        /// as an int to pick the matching purposes.
        /// </summary>
        public VendorTransmittalType TransmittalType { get { return (VendorTransmittalType)Entity.TransmittalType; } set { Entity.TransmittalType = (byte)value; } }

        public string Description { get { return Entity.Description; } set { Entity.Description = value; } }

        public Guid ProjectID { get { return Entity.ProjectID; } set { Entity.ProjectID = value; } }

        public bool HasDocument
        {
            // False when the document collection is null or has no items.
            get { return Entity.TVendorTransmittalDocuments != null && Entity.TVendorTransmittalDocuments.Count > 0; }
        }

        /// <summary>
        /// Audit stamps; an empty ProjectID takes the contract's project.
        /// </summary>
        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            int uid = UserManager.GetCurrentUser().ID;
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = uid;
            Entity.LastModifiedUserID = uid;
            Entity.LastModifiedDate = DateTime.Now;
            // Guid.Empty marks an unset project, so a transmittal saved without one inherits its
            // contract's project. If the contract is not found or has no project, ProjectID stays
            // empty.
            if (Entity.ProjectID == Guid.Empty)
            {
                // DbSet.Find checks the entities this context already tracks before it queries the
                // database, so a contract added to this context but not yet saved can still be
                // found.
                TContract contract = Context.TContracts.Find(Entity.ContractID);
                if (contract != null && contract.ProjectID.HasValue)
                    Entity.ProjectID = contract.ProjectID.Value;
            }
        }
    }
}
