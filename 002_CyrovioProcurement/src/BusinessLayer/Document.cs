/*
 * Plain data holder for a project document, keyed by Guid and tied to a project and a discipline;
 * it has no behaviour.
 */
using System;

namespace Cyrovio.Procurement.BusinessLayer
{
    public class Document
    {
        #region public fields

        public Guid Id { get; set; }
        public Guid ProjectId { get; set; }
        public string DocShortName { get; set; }
        public string DocTitle { get; set; }
        public string Discipline { get; set; }
        public int DisciplineId { get; set; }
        #endregion
    }
}
