/*
 * Holds a fiscal year's ID and its timesheets; the constructor starts that collection empty.
 */
using System.Collections.Generic;

namespace Cyrovio.TimeAttendance.DataAccessLayer
{
    public partial class TFiscalYear
    {
        public TFiscalYear()
        {
            this.TTimeSheets = new HashSet<TTimeSheet>();
        }
    
        public int ID { get; set; }

        public virtual ICollection<TTimeSheet> TTimeSheets { get; set; }
    }
}
