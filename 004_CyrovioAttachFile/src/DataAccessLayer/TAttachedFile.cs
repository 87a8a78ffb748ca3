/*
 * Plain row for one attached file. It links a stored path, name and size to an owning record,
 * which is identified by EntityID together with EntityType.
 */
namespace Cyrovio.AttachFile.DataAccessLayer
{
    using System;
    using Cyrovio.Common.DataAccessLayer;

    public class TAttachedFile : IEntity
    {
        public int ID { get ; set; }
        public int EntityID { get; set; }
        public byte EntityType { get; set; }
        public string Path { get; set; }
        public string FileName { get; set; }
        public int FileSize { get; set; }
        public int CreationUserID { get; set; }
        /// <summary>
        /// When left at DateTime.MinValue, this value is treated as unset and filled in on commit.
        /// </summary>
        public System.DateTime CreationDate { get; set; }
    }
}
