namespace Cyrovio.Common.BusinessLayer.ValidatorAttributes
{
    using System;

    /// <summary>
    /// The property must have a value: not null, not blank, and not EmptyValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequieredFieldAttribute : Attribute
    {
        public RequieredFieldAttribute(object emptyValue = null)
        {
            EmptyValue = emptyValue;
        }

        public object EmptyValue { get; private set; }
    }
}
