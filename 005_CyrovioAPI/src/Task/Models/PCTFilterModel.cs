/*
 * A plain filter that carries a customer ID, a project ID and an optional plan date, and has no
 * behaviour of its own.
 */
namespace Cyrovio.Api.Task.Models
{
    #region Usings

    using System;

    using Cyrovio.Api.Common.Models;

    using Cyrovio.TimeAttendance.BusinessLayer;

    #endregion

    public class PCTFilterModel
    {
        #region Properties

        public Guid customerId { get; set; }

        public Guid projectId { get; set; }
        
        public DateTime? planDate { get; set; }
        #endregion
    }
}
