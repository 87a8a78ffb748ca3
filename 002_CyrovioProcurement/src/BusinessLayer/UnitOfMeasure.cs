/*
 * Wraps one TUnitOfMeasure row for the business layer, exposing its title and measure type through
 * the base domain entity. Instances come from the Make overloads: one builds a wrapper around a
 * fresh row, the other wraps an existing row and returns null when there is nothing to wrap.
 */
using System.Collections.Generic;
using Cyrovio.Common.BusinessLayer.Enums;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Procurement.DataAccessLayer;

namespace Cyrovio.Procurement.BusinessLayer
{
    #region UnitOfMeasure
    /// <summary>
    /// Business Logic Layer class for unit of measure
    /// </summary>
    public class UnitOfMeasure : Cyrovio.Common.BusinessLayer.DomainEntity<ROSEDBProcurementEntities, TUnitOfMeasure>
    {
        /// <summary>
        /// A null entity is replaced with a new TUnitOfMeasure, which is how Make(context) yields
        /// an empty unit.
        /// </summary>
        public UnitOfMeasure(ROSEDBProcurementEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TUnitOfMeasure(), entityPropName)
        {
        }

        #region Make new instance
        internal static UnitOfMeasure Make(ROSEDBProcurementEntities context)
        {
            return new UnitOfMeasure(context, null);
        }

        internal static UnitOfMeasure Make(ROSEDBProcurementEntities context, IEntity entity, string entityProp = null)
        {
            // Returns null both for a null entity and when the base constructor leaves Entity
            // unset.
            if (entity == null) return null;
            var instance = new UnitOfMeasure(context, entity, entityProp);
            if (instance.Entity == null) return null;
            return instance;
        }
        #endregion

        #region Properties
        [Common.BusinessLayer.Description(Name = "Title")]
        public string Title
        {
            get { return Entity.Title; }
            set { Entity.Title = value; }
        }

        [Common.BusinessLayer.Description(Name = "MeasureType")]
        public MeasureType MeasureType
        {
            // Reads the nullable column with .Value, so a row with no measure type throws
            // InvalidOperationException; the cast goes through byte, e.g. a stored 3 gives
            // MeasureType 3.
            get { return (MeasureType)(byte)Entity.MeasureType.Value; }
            // Stores the enum as its int value.
            set {Entity.MeasureType = (int)value; }
        }

        #endregion
        #region Commands
        protected override void Commit(ref List<ServerError> errors)
        {
            // Adds no checks of its own; all commit work and error collection is done by the base
            // class.
            base.Commit(ref errors);
        }
        #endregion


    }
    #endregion
}
