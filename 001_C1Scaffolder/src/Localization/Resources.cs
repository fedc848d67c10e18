using System.Drawing;

namespace C1.Scaffolder.Localization
{
    /// <summary>
    /// The texts and the icon the scaffolder shows.
    /// </summary>
    internal static class Resources
    {
        public static string InformationName => "VelteNor MVC Scaffolder";
        public static string InformationDescription => "Inserts a configured VelteNor MVC control into a view and its code into the controller.";
        public static string InformationAuthor => "VelteNor";
        public static string QuickActionText => "Update the MVC control";
        /// <summary>
        /// {0} is a format placeholder for the controller name and must be kept when the text
        /// changes.
        /// </summary>
        public static string ControllerExistWarning => "The controller {0} already exists. Do you want to add the code to it?";
        public static string UpdateButtonText => "Update";
        public static string ExpressionValueTooltip => "The value is an expression: click to edit its text.";
        public static string CircleText => "Circle";
        public static string EllipseText => "Ellipse";
        public static string LineText => "Line";
        public static string ImageText => "Image";
        public static string RectangleText => "Rectangle";
        public static string SquareText => "Square";
        public static string PolygonText => "Polygon";
        public static string Text => "Text";
        public static string BoundSheet => "Bound Sheet";
        public static string UnboundSheet => "Unbound Sheet";

        /// <summary>
        /// The icon of the generator in the Add New Scaffolded Item dialog.
        /// </summary>
        public static Icon TemplateIcon => new Icon(typeof(Resources).Assembly.GetManifestResourceStream("C1.Scaffolder.Localization.TemplateIcon.ico"));
    }
}
