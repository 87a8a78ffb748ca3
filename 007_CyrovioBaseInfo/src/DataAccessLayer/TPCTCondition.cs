namespace Cyrovio.BaseInfo.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// One condition of a level: a field compared with a value.
    /// </summary>
    public class TPCTCondition : IEntity
    {
        public int ID { get; set; }
        public byte Feild { get; set; }
        public string Value { get; set; }
        public int PCTLevelID { get; set; }
        public byte ConditionOprand { get; set; }
        public DateTime CreationDate { get; set; }

        public virtual TPCTLevel TPCTLevel { get; set; }
    }
}
