/*
 * Holds one row of clock, gate, direction and station values plus the person's name, and exposes
 * it through IEntity.
 */
using System;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class VPersonnelInOut : Cyrovio.Common.DataAccessLayer.IEntity
    {

        /// <summary>
        /// Reads return the current time; writes are ignored.
        /// </summary>
        public System.DateTime CreationDate
        {
            get { return System.DateTime.Now; }
            set { }
        }
        /// <summary>
        /// Explicit interface member, reachable only through an IEntity reference. It casts RowId
        /// to int, so a null RowId makes the read throw InvalidOperationException, and in an
        /// unchecked context a value above int.MaxValue wraps around. Assignments are ignored.
        /// </summary>
        int Cyrovio.Common.DataAccessLayer.IEntity.ID
        {
            get
            {
                return (int)RowId.Value;
            }
            set
            {

            }
        }
        public short STATUS { get; set; }
        public Nullable<System.DateTime> UserDate { get; set; }
        public double DATE_ { get; set; }
        public short TIME_ { get; set; }
        public double EMP_NO { get; set; }
        public bool MODIFY { get; set; }
        public int Clock_No { get; set; }
        public Nullable<byte> SR_Type { get; set; }
        public Nullable<byte> Direction { get; set; }
        public Nullable<int> Passenger { get; set; }
        public Nullable<int> GateID { get; set; }
        public Nullable<int> Station { get; set; }
        public string NAME { get; set; }
        public string FAMILY { get; set; }
        public bool SEX { get; set; }
        public Nullable<long> RowId { get; set; }
    }
}
