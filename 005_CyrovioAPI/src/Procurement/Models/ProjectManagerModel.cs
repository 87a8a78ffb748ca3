/*
 * Holds two plain data-transfer shapes with no behavior: MRDocumentModel uses int ids, discipline
 * id and name, and optional dates, while DocumentModel uses Guid ids and gives discipline as text.
 */
using System;
using Cyrovio.Api.Common.Models;

namespace Cyrovio.Api.Procurement.Models
{

    public class MRDocumentModel
    {
        public int id { get; set; }
        public int mrProjId { get; set; }
        public string mrShortName { get; set; }
        public string mrTitle { get; set; }
        public int disciplineId { get; set; }
        public string disciplineName { get; set; }
        public DateTime? startDate { get; set; }
        public DateTime? endDate { get; set; }

    }

    /// <summary>
    /// Document and project are identified by Guid here, not by the int ids used in
    /// MRDocumentModel.
    /// </summary>
    public class DocumentModel
    {
        public Guid id { get; set; }
        public Guid projectId { get; set; }
        public string docShortName { get; set; }
        public string docTitle { get; set; }
        public string discipline { get; set; }

    }

}
