namespace Cyrovio.Common.BusinessLayer
{
    using System;

    /// <summary>
    /// What the API's models need of any domain entity.
    /// </summary>
    public interface IDomainEntity
    {
        int ID { get; set; }
        DateTime CreationDate { get; }
        bool FillFromContext();
    }
}
