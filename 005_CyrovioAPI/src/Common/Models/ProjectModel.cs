/*
 * Project data-transfer shapes: a project keyed by Guid that also carries an integer pmProjectId,
 * tender and feasibility flags and its roles.
 */
using System;
using System.Collections.Generic;

namespace Cyrovio.Api.Common.Models
{
    public class ProjectModel
    {
        public Guid id { get; set; }
        public int pmProjectId { get; set; }
        public string title { get; set; }
        public bool isTender { get; set; }
        public bool isFeasibility { get; set; }
        public List<RoleModel> roles { get; set; }
    }

    public class RoleModel
    {
        public int positionId { get; set; }

        /// <summary>
        /// Nullable, so a role can have no discipline.
        /// </summary>
        public int? disciplineId { get; set; }

        public string disciplineName { get; set; }
    }
}
