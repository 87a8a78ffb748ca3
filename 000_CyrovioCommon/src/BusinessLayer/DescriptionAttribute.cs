namespace Cyrovio.Common.BusinessLayer
{
    using System;

    /// <summary>
    /// The display name of a class, property or enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DescriptionAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
