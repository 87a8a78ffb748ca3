/*
 * Abstract base for API models mapped from an IDomainEntity, with shared id, date and text fields.
 */
using Cyrovio.Common.BusinessLayer;
using System;

namespace Cyrovio.Api.Common.Models
{
    public abstract class BaseModel<T> where T : IDomainEntity
    {
        public int id { get; set; }
        public DateTime creationDate { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string name { get; set; }
        public abstract void FillFromDomainEntity();

        public virtual void FillFromDomainEntity(T entity)
        {
            // A null entity leaves every field as it was.
            if(entity != null)
            {
                id = entity.ID;
                // Only the date part is kept, so 14:30 becomes 00:00 of the same day.
                creationDate = entity.CreationDate.Date;           
            }
        }
    }
}
