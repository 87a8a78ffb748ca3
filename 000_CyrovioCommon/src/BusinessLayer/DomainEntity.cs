namespace Cyrovio.Common.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Validation;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using Cyrovio.Common.BusinessLayer.Exceptions;
    using Cyrovio.Common.BusinessLayer.ValidatorAttributes;
    using Cyrovio.Common.DataAccessLayer;

    /// <summary>
    /// A business object over one stored row (Entity) of a database-first context.
    /// </summary>
    public abstract class DomainEntity<TContext, TEntity> : IDomainEntity
        where TContext : DbContext
        where TEntity : class, IEntity, new()
    {
        private TEntity entity;

        /// <summary>
        /// entity is the row itself; with entityPropName, a related row whose property of that name
        /// holds the row; otherwise a parent row whose one TEntity property holds the row, or whose
        /// one TEntity collection receives a new row.
        /// </summary>
        protected DomainEntity(TContext context, IEntity entity, string entityPropName = null)
        {
            Context = context;
            entity = entity ?? new TEntity();
            if (!string.IsNullOrEmpty(entityPropName))
                Entity = (TEntity)entity.GetType().GetProperty(entityPropName).GetValue(entity);
            else if (entity is TEntity)
                Entity = (TEntity)entity;
            else
                Entity = FromParent(entity);
        }

        /// <summary>
        /// Setting a stored row (ID above zero) makes the object Unchanged; any other row makes it New.
        /// </summary>
        public TEntity Entity
        {
            get { return entity; }
            protected set
            {
                entity = value;
                State = value != null && value.ID > 0 ? States.Unchanged : States.New;
            }
        }

        protected TContext Context { get; private set; }

        public int ID
        {
            get { return Entity.ID; }
            set { Entity.ID = value; }
        }

        public DateTime CreationDate
        {
            get { return Entity.CreationDate; }
        }

        public States State { get; set; }

        /// <summary>
        /// Loads the stored row of ID; false, and the object left as it is, when there is none.
        /// </summary>
        public virtual bool FillFromContext()
        {
            if (ID <= 0)
                return false;
            TEntity row = Context.Set<TEntity>().Find(ID);
            if (row == null)
                return false;
            Entity = row;
            return true;
        }

        /// <summary>
        /// Deletes a Deleted object's row; otherwise commits (validation and the subclass's rules)
        /// and inserts or updates the row. Failures go into errors; it never throws.
        /// </summary>
        public bool Save(ref List<ServerError> errors)
        {
            if (errors == null)
                errors = new List<ServerError>();
            int before = errors.Count;
            try
            {
                if (State == States.Deleted)
                {
                    RemoveRow(Entity);
                    Context.SaveChanges();
                    return true;
                }
                Commit(ref errors);
                if (errors.Count > before)
                    return false;
                if (Context.Entry(Entity).State == EntityState.Detached)
                {
                    if (State == States.New || ID == 0)
                        Context.Set<TEntity>().Add(Entity);
                    else
                    {
                        Context.Set<TEntity>().Attach(Entity);
                        Context.Entry(Entity).State = EntityState.Modified;
                    }
                }
                else if (State == States.Modified)
                    Context.Entry(Entity).State = EntityState.Modified;
                Context.SaveChanges();
                return true;
            }
            catch (DbEntityValidationException e)
            {
                foreach (var error in e.EntityValidationErrors.SelectMany(v => v.ValidationErrors))
                    errors.Add(new ServerError { PropertyName = error.PropertyName, DisplayName = error.PropertyName, Message = error.ErrorMessage, Exception = e });
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null)
                    inner = inner.InnerException;
                errors.Add(new ServerError { Message = inner.Message, Exception = e });
            }
            return false;
        }

        /// <summary>
        /// Deletes the stored row; false when there is none or the delete fails.
        /// </summary>
        public bool Remove()
        {
            if (Entity == null || ID <= 0)
                return false;
            try
            {
                RemoveRow(Entity);
                Context.SaveChanges();
                State = States.Deleted;
                return true;
            }
            catch (Exception)
            {
                Context.Entry(Entity).State = EntityState.Detached;
                return false;
            }
        }

        /// <summary>
        /// Checks the [RequieredField] properties; subclasses add their rules after calling it.
        /// It saves nothing.
        /// </summary>
        protected virtual void Commit(ref List<ServerError> errors)
        {
            if (errors == null)
                errors = new List<ServerError>();
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var required = property.GetCustomAttribute<RequieredFieldAttribute>();
                if (required == null || !IsMissing(property.GetValue(this), required.EmptyValue))
                    continue;
                var description = property.GetCustomAttribute<DescriptionAttribute>();
                string name = description != null && !string.IsNullOrEmpty(description.Name) ? description.Name : property.Name;
                errors.Add(new ServerError { PropertyName = property.Name, DisplayName = name, Message = name + " is required" });
            }
        }

        /// <summary>
        /// Commits each New child and adds its row to the parent's collection; the parent's save
        /// inserts it.
        /// </summary>
        protected void AddToEntityCollection<TChild>(ICollection<TChild> entityCollection, IEnumerable<DomainEntity<TContext, TChild>> domainEntities, ref List<ServerError> errors)
            where TChild : class, IEntity, new()
        {
            if (domainEntities == null)
                return;
            foreach (var child in domainEntities.ToList())
            {
                if (child == null || child.State != States.New)
                    continue;
                child.Commit(ref errors);
                if (!entityCollection.Contains(child.Entity))
                    entityCollection.Add(child.Entity);
            }
        }

        /// <summary>
        /// Takes each Deleted child's row out of the parent's collection and out of the context.
        /// </summary>
        protected void DeleteFromEntityCollection<TChild>(ICollection<TChild> entityCollection, IEnumerable<DomainEntity<TContext, TChild>> domainEntities, ref List<ServerError> errors)
            where TChild : class, IEntity, new()
        {
            if (domainEntities == null)
                return;
            foreach (var child in domainEntities.ToList())
            {
                if (child == null || child.State != States.Deleted || child.Entity == null)
                    continue;
                entityCollection.Remove(child.Entity);
                child.RemoveRow(child.Entity);
            }
        }

        private void RemoveRow(TEntity row)
        {
            DbSet<TEntity> set = Context.Set<TEntity>();
            if (Context.Entry(row).State == EntityState.Detached)
                set.Attach(row);
            set.Remove(row);
        }

        private static TEntity FromParent(IEntity parent)
        {
            var properties = parent.GetType().GetProperties();
            var single = properties.Where(p => p.PropertyType == typeof(TEntity)).ToList();
            if (single.Count == 1)
                return (TEntity)single[0].GetValue(parent);
            var collections = properties.Where(p => typeof(ICollection<TEntity>).IsAssignableFrom(p.PropertyType)).ToList();
            if (collections.Count != 1)
                return null;
            var row = new TEntity();
            ((ICollection<TEntity>)collections[0].GetValue(parent)).Add(row);
            return row;
        }

        private static bool IsMissing(object value, object emptyValue)
        {
            if (value == null)
                return true;
            if (value is string text && string.IsNullOrWhiteSpace(text))
                return true;
            return emptyValue != null
                && Convert.ToString(value, CultureInfo.InvariantCulture) == Convert.ToString(emptyValue, CultureInfo.InvariantCulture);
        }
    }
}
