/*
 * Maps the shared unit table and reaches back to the contracts and contract items that point at a
 * unit.
 */
namespace Cyrovio.Contract.DataAccessLayer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Shared unit list; here the currencies of contracts and contract items.
    /// </summary>
    public class t000Units
    {
        /// <summary>
        /// Both back collections start empty rather than null.
        /// </summary>
        public t000Units()
        {
            this.TContracts = new HashSet<TContract>();
            this.TContractItems = new HashSet<TContractItem>();
        }

        /// <summary>
        /// The key is UnitID rather than ID, and this class does not implement IEntity, unlike the
        /// contract rows.
        /// </summary>
        public int UnitID { get; set; }
        public string Unit { get; set; }
        public string Abriviation { get; set; }
        public Nullable<int> sort { get; set; }

        public virtual ICollection<TContract> TContracts { get; set; }
        public virtual ICollection<TContractItem> TContractItems { get; set; }
    }
}
