/*
 * Wraps one stored condition row of a PCT level. The field and operator are exposed as enums over
 * byte columns, and the comparison value as text. A condition is built either new or from a loaded
 * row, and PCTLevel.Commit saves it through the level's condition collection.
 */
namespace Cyrovio.BaseInfo.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using Cyrovio.BaseInfo.DataAccessLayer;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Enums;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A condition of a PCT level: a field compared with a value.
    /// </summary>
    public class PCTCondition : DomainEntity<ROSEDBBaseInfoEntities, TPCTCondition>
    {
        /// <summary>
        /// A null entity is replaced by a fresh TPCTCondition, which is how the first Make yields
        /// an unsaved condition.
        /// </summary>
        public PCTCondition(ROSEDBBaseInfoEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TPCTCondition(), entityPropName) { }

        internal static PCTCondition Make(ROSEDBBaseInfoEntities context)
        {
            return new PCTCondition(context, null);
        }

        internal static PCTCondition Make(ROSEDBBaseInfoEntities context, IEntity entity, string entityProp = null)
        {
            // Unlike the first Make, a null entity here gives null instead of a new row, so
            // mapping loaded rows never produces blank ones.
            if (entity == null) return null;
            PCTCondition item = new PCTCondition(context, entity, entityProp);
            // Also returns null if the base class leaves Entity unset for the given row.
            if (item.Entity == null) return null;
            return item;
        }

        /// <summary>
        /// The byte casts truncate in the default unchecked context, so an enum value of 256 would
        /// be stored as 0.
        /// </summary>
        public ConditionFeild Feild { get { return (ConditionFeild)Entity.Feild; } set { Entity.Feild = (byte)value; } }

        public ConditionOprand ConditionOprand { get { return (ConditionOprand)Entity.ConditionOprand; } set { Entity.ConditionOprand = (byte)value; } }

        public string Value { get { return Entity.Value; } set { Entity.Value = value; } }

        protected override void Commit(ref List<ServerError> errors)
        {
            base.Commit(ref errors);
            // CreationDate is stamped only while it is still DateTime.MinValue, so a condition
            // that is saved again keeps its first date.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
        }
    }
}
