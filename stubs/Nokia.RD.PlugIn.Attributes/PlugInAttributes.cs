// Stand-in for the outside library Nokia.RD.PlugIn.Attributes: the marker attributes plug-in classes
// carry. [PlugIn] marks a class the plug-in catalogs build; [Feature] adds the name, display name and
// icon a host shows for it.
namespace Nokia.RD.PlugIn.Attributes
{
    using System;

    /// <summary>
    /// Marks a class as a plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class PlugInAttribute : Attribute
    {
    }

    /// <summary>
    /// Describes the feature a plug-in class offers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class FeatureAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureAttribute"/> class.
        /// </summary>
        /// <param name="name">The feature name.</param>
        /// <param name="resourceType">The resource class holding display name and icon.</param>
        /// <param name="displayNameResourceKey">The resource key of the display name.</param>
        /// <param name="iconResourceKey">The resource key of the icon.</param>
        public FeatureAttribute(string name, Type resourceType, string displayNameResourceKey, string iconResourceKey)
        {
            this.Name = name;
            this.ResourceType = resourceType;
            this.DisplayNameResourceKey = displayNameResourceKey;
        }

        /// <summary>Gets the feature name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets the resource class holding display name and icon.</summary>
        public Type ResourceType { get; private set; }

        /// <summary>Gets the resource key of the display name.</summary>
        public string DisplayNameResourceKey { get; private set; }
    }
}
