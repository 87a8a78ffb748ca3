/*
 * Holds one condition attached to a TPCTLevel through PCTLevelID. Feild and ConditionOprand are
 * byte codes in the range 0 to 255, and Value is kept as text.
 */
namespace Cyrovio.Task.DataAccessLayer
{
    using System;
    
    public class TPCTCondition
    {
        public int ID { get; set; }
        public byte Feild { get; set; }
        public string Value { get; set; }
        public int PCTLevelID { get; set; }
        public byte ConditionOprand { get; set; }
        public System.DateTime CreationDate { get; set; }
    
        public virtual TPCTLevel TPCTLevel { get; set; }
    }
}
