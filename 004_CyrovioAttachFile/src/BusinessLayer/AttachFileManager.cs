/*
 * Creates and looks up attached-file records through the context supplied to the base manager, and
 * wraps each row in an AttachedFile domain object that shares that same context.
 */
namespace Cyrovio.AttachFile.BusinessLayer
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyrovio.Common.BusinessLayer;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.Enums;
    using DataAccess = Cyrovio.AttachFile.DataAccessLayer;

    public class AttachFileManager : BaseManager<DataAccess.ROSEDBFileEntities>
    {
        private DataAccess.ROSEDBFileEntities ctx = new DataAccess.ROSEDBFileEntities();
        public AttachFileManager()
            : base(new DataAccess.ROSEDBFileEntities())
        { }

        /// <summary>
        /// The new AttachedFile wraps a fresh, unsaved row and is bound to the manager's Context.
        /// </summary>
        public AttachedFile MakeAttachedFileInstance()
        {
            return AttachedFile.Make(Context);
        }

        public List<AttachedFile> GetAttachedFiles(int entityId, EntityType type)
        {
            // Rows are filtered by owner ID and by the enum narrowed to byte, as stored, with the
            // highest ID first. The first ToList runs the query, so the wrapping happens in
            // memory. No matches give an empty list.
            return Context.TAttachedFiles
                .Where(m => m.EntityID == entityId && m.EntityType == (byte)type)
                .OrderByDescending(p => p.ID)
                .ToList()
                .Select(a => AttachedFile.Make(Context, a))
                .ToList();
        }
    }
}
