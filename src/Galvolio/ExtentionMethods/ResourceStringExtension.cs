/*
 * A XAML markup extension that keeps a resource key from its constructor and yields the matching
 * string from the project's Resources, or null if no such key exists.
 */
using System;
using System.Windows.Markup;

using Galvolio.Properties;

namespace Galvolio.ExtentionMethods
{
    public class ResourceStringExtension : MarkupExtension
    {
        private readonly string m_resourceKey;

        public ResourceStringExtension(string resourceKey)
        {
            this.m_resourceKey = resourceKey;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Resources.ResourceManager.GetString(this.m_resourceKey);
        }
    }
}
