// Stand-in for the designer API's features (Microsoft.VisualStudio.DesignTools.Extensibility.Features): the attribute
// that ties a feature provider (initializer, menu, task provider, parent adapter) to a type.
using System;

namespace Microsoft.VisualStudio.DesignTools.Extensibility.Features
{
    /// <summary>Base of every feature the designer creates for a type.</summary>
    public abstract class FeatureProvider
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(Type featureProviderType) { FeatureProviderType = featureProviderType; }

        public Type FeatureProviderType { get; private set; }

        public override object TypeId { get { return this; } }
    }
}
