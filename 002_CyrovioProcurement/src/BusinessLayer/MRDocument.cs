/*
 * Plain data holder for an MR document, with integer ids, a discipline and an optional start and
 * end date; it carries no behaviour of its own.
 */
using System;

namespace Cyrovio.Procurement.BusinessLayer
{
    public class MRDocument
    {
        #region public fields

        public int Id { get; set; }
        public int MrProjId { get; set; }
        public string MrShortName { get; set; }
        public string MrTitle { get; set; }
        public string DisciplineName { get; set; }
        public int DisciplineId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        #endregion
    }
}
