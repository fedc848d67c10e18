using C1.WPF.Carousel.Design;
using Microsoft.VisualStudio.DesignTools.Extensibility;

[assembly: Microsoft.VisualStudio.DesignTools.Extensibility.Metadata.ProvideMetadata(typeof(C1.WPF.Carousel.Design.ProvideAttributeTable))]

namespace C1.WPF.Carousel.Design
{
  /// <summary>
  /// Control Design-time attribute table
  /// </summary>
  public class ProvideAttributeTable : ProvideAttributeTableCommon
  {
  }

  /// <summary>
  /// Control Design-time attribute table (Common part)
  /// </summary>
  public class ProvideAttributeTableCommon : ProvideAttributeTableBase
  {
    /// <summary>
    /// Runs as part of building the design-time attribute table and holds the control-specific
    /// registrations.
    /// </summary>
    protected override void AttributeTableHook()
    {
      // Hides the internal layout panel from the designer's browsable lists, since users work with
      // the carousel control itself.
      NoBrowsable("C1CarouselPanel");
      // The About menu of the design assembly, on the control it is made for.
      AddCustomAttributes("C1CarouselPanel", new Microsoft.VisualStudio.DesignTools.Extensibility.Features.FeatureAttribute(typeof(AboutContextMenuProvider)));
    }
  }
}
