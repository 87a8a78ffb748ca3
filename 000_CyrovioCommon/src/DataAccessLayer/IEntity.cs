namespace Cyrovio.Common.DataAccessLayer
{
    using System;

    /// <summary>
    /// A stored row that a domain entity wraps: its key and its creation date.
    /// </summary>
    public interface IEntity
    {
        int ID { get; set; }
        DateTime CreationDate { get; set; }
    }
}
