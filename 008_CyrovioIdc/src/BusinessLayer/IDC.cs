namespace Cyrovio.Idc.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.User;
    using Cyrovio.Common.DataAccessLayer;
    using Cyrovio.Idc.DataAccessLayer;

    /// <summary>
    /// An inter-discipline check: a record sent by one discipline to others for review, with one
    /// distribution per reviewing discipline.
    /// </summary>
    public class IDC : DomainEntity<ROSEDBIdcEntities, TIDC>
    {
        private List<IDCDistribution> idcDistributions;

        public IDC(ROSEDBIdcEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TIDC(), entityPropName) { }

        internal static IDC Make(ROSEDBIdcEntities context)
        {
            return new IDC(context, null);
        }

        internal static IDC Make(ROSEDBIdcEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null) return null;
            IDC item = new IDC(context, entity, entityProp);
            if (item.Entity == null) return null;
            return item;
        }

        public IDCStatus Status { get { return (IDCStatus)Entity.Status; } set { Entity.Status = (byte)value; } }

        /// <summary>
        /// The originating discipline.
        /// </summary>
        public int DesciplineID { get { return Entity.DesciplineID; } set { Entity.DesciplineID = value; } }

        public string DesciplineName
        {
            get
            {
                var discipline = Context.t100SecutityUserType.Find(Entity.DesciplineID);
                return discipline == null ? null : discipline.UserTypeName;
            }
        }

        public Guid ProjectID { get { return Entity.ProjectID; } set { Entity.ProjectID = value; } }

        public string Description { get { return Entity.Description; } set { Entity.Description = value; } }

        public string FileDirection { get { return Entity.FileDirection; } set { Entity.FileDirection = value; } }

        public int EntityID { get { return Entity.EntityID; } set { Entity.EntityID = value; } }

        public EntityType EntityType { get { return (EntityType)Entity.EntityType; } set { Entity.EntityType = (byte)value; } }

        public int CreationUserID { get { return Entity.CreationUserID; } }

        /// <summary>
        /// The creator's first and last name.
        /// </summary>
        public string CreationUserName
        {
            get
            {
                var user = Context.t100SecurityUsers.Find(Entity.CreationUserID);
                return user == null ? null : user.FirstName + " " + user.LastName;
            }
        }

        /// <summary>
        /// Built once from the stored distributions; New ones added to the list are inserted on save.
        /// </summary>
        public List<IDCDistribution> IDCDistributions
        {
            get
            {
                if (idcDistributions == null)
                    idcDistributions = Entity.TIDCDistributions.OrderBy(d => d.ID).Select(d => IDCDistribution.Make(Context, Entity, d)).ToList();
                return idcDistributions;
            }
        }

        /// <summary>
        /// A new distribution bound to this check's record, so it can be made before the check is
        /// first saved.
        /// </summary>
        public IDCDistribution MakeIDCDistribution()
        {
            return IDCDistribution.Make(Context, Entity);
        }

        /// <summary>
        /// Stamps creation once and modification on every save; New distributions go in with the
        /// check, and changed stored ones (replies) are saved with it.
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
            AddToEntityCollection(Entity.TIDCDistributions, IDCDistributions, ref errors);
        }
    }
}
