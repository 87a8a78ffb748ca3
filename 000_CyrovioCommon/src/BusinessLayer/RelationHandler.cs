namespace Cyrovio.Common.BusinessLayer
{
    using System;

    /// <summary>
    /// A value read and written through the two functions given.
    /// </summary>
    public class Ref<T>
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;

        public Ref(Func<T> getter, Action<T> setter)
        {
            this.getter = getter;
            this.setter = setter;
        }

        public T Value
        {
            get { return getter(); }
            set { setter(value); }
        }
    }

    /// <summary>
    /// The link from a domain object to a related one: the foreign key (through a Ref) and the
    /// related object, which may be null. Two handlers are equal when their keys are.
    /// </summary>
    public class RelationHandler<T> where T : class
    {
        private readonly Ref<int?> idRef;

        public RelationHandler(Ref<int?> idRef, T domainEntity)
        {
            this.idRef = idRef;
            DomainEntity = domainEntity;
        }

        public int? ID
        {
            get { return idRef.Value; }
            set { idRef.Value = value; }
        }

        public T DomainEntity { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as RelationHandler<T>;
            return other != null && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
