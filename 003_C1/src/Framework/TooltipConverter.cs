/*
 * Converts super tooltip component references and reports property support so callers can expand
 * their properties.
 */
using System.ComponentModel;

namespace C1.Framework
{
    /// <summary>
    /// Type converter for super tooltip components.
    /// </summary>
    internal class TooltipConverter : ComponentConverter
    {
        public TooltipConverter() :
            base(typeof(C1.Win.SuperTooltip.C1SuperTooltipBase))
        {
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // The context is ignored, so even a null context gets true.
            return true;
        }
    }
}
