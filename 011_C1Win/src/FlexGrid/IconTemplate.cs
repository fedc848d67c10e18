/*
 * Holds a fixed set of shared vector icon templates for the grid: sort arrows, check box states,
 * outline and detail buttons, database row markers, an error indicator, and filter and expression
 * editor glyphs. Each static property is assigned once by its initializer to a C1IconTemplate
 * built around a factory delegate. That delegate returns a newly created C1PathIcon, or a
 * composite of several, each time it runs, carrying path data, a key and a size. When the
 * delegates run is decided by C1IconTemplate. Every key starts with "C1IconTemplate_" and no two
 * keys repeat.
 */
using C1.Framework;
using C1.Win.FlexGrid;
using System.Drawing;

namespace C1.Win.FlexGrid
{	
	/// <summary>
	/// All members are static, so every grid in the process shares these templates. The
	/// initializers run in declaration order when the class is first used, and the private setters
	/// keep any code outside this class from replacing a template.
	/// </summary>
	internal class IconTemplate
	{
        // This class is not for public usage.
        // This is a workaround to make the Icon templates Global.
        // user can not change the settings.
        public static C1IconTemplate Ascending { get; private set; } = new C1IconTemplate(() =>
        {
            // Ascending and Descending share a size of 9 by 5 and leave AllowSmoothing unset. Most
            // of the other glyphs here turn it off.
            return new C1PathIcon("C1IconTemplate_Ascending")
            {
                Data = "M 1,4 4,0 7,4 z",
                Size = new Size(9, 5)                
            };
        });

        public static C1IconTemplate Descending { get; private set; } = new C1IconTemplate(() =>
        {
            return new C1PathIcon("C1IconTemplate_Descending")
            {
                Data = "M 1,0 4,4 7,0 z",
                Size = new Size(9, 5)
            };
        });

        public static C1IconTemplate Checked { get; private set; } = new C1IconTemplate(() =>
        {
            // Checked, Unchecked and Grayed share the same first four subpaths and a size of 13 by
            // 13. Checked appends one more subpath to that shared part, so a change to the shared
            // part must be copied into all three strings.
            return new C1PathIcon("C1IconTemplate_Checked")
            {
                Data = "M 0,0 12,0 12,0.5 0,0.5 z M 0,0.5 0.5,0.5 0.5,11 0,11 z M 10.5,0.5 12,0.5 12,11 10.5,11 z M 0,10.5 12,10.5 12,12 0,12 z M 1.5,6.25 4.5,10 10,4 10,2 4.5,8 1.5,4.25 z",
                Size = new Size(13, 13),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate Unchecked { get; private set; } = new C1IconTemplate(() =>
        {
            // Unchecked is the shared four-subpath part alone, with nothing appended.
            return new C1PathIcon("C1IconTemplate_Unchecked")
            {
                Data = "M 0,0 12,0 12,0.5 0,0.5 z M 0,0.5 0.5,0.5 0.5,11 0,11 z M 10.5,0.5 12,0.5 12,11 10.5,11 z M 0,10.5 12,10.5 12,12 0,12 z",
                Size = new Size(13, 13),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate Grayed { get; private set; } = new C1IconTemplate(() =>
        {
            // Grayed appends its own single extra subpath to the shared four-subpath part used by
            // Checked and Unchecked.
            return new C1PathIcon("C1IconTemplate_Grayed")
            {
                Data = "M 0,0 12,0 12,0.5 0,0.5 z M 0,0.5 0.5,0.5 0.5,11 0,11 z M 10.5,0.5 12,0.5 12,11 10.5,11 z M 0,10.5 12,10.5 12,12 0,12 z M 2,2 9,2 9,9 2,9 z",
                Size = new Size(13, 13),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate Collapsed { get; private set; } = new C1IconTemplate(() =>
        {
            // Collapsed and Expanded share a size of 9 by 9 and the same first four subpaths, and
            // they differ only in the last subpath. DetailCollapsed and DetailExpanded below
            // repeat these two strings exactly.
            return new C1PathIcon("C1IconTemplate_Collapsed")
            {
                Data = "M 0,0 8,0 8,0.5 0,0.5 z M 0,0.5 0.5,0.5 0.5,7 0,7 z M 6.5,0.5 8,0.5 8,7 6.5,7 z M 0,6.5 8,6.5 8,8 0,8 z M 1.5,3 3,3 3,1 4,1 4,3 6,3 6,4 4,4 4,6 3,6 3,4 1.5,4 z",
                Size = new Size(9, 9),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate Expanded { get; private set; } = new C1IconTemplate(() =>
        {
            // Its data and size match DetailExpanded; only the key differs.
            return new C1PathIcon("C1IconTemplate_Expanded")
            {
                Data = "M 0,0 8,0 8,0.5 0,0.5 z M 0,0.5 0.5,0.5 0.5,7 0,7 z M 6.5,0.5 8,0.5 8,7 6.5,7 z M 0,6.5 8,6.5 8,8 0,8 z M 1.5,3 6,3 6,4 1.5,4 z",
                Size = new Size(9, 9),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate DBCursor { get; private set; } = new C1IconTemplate(() =>
        {
            // A single closed subpath at 10 by 9 with smoothing turned off.
            return new C1PathIcon("C1IconTemplate_DBCursor")
            {
                Data = "M 4,0 8,4 4,8 z",
                Size = new Size(10, 9),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate DBAdd { get; private set; } = new C1IconTemplate(() =>
        {
            // Unlike DBCursor, this glyph leaves AllowSmoothing at its default, and its path uses
            // explicit L commands with fractional coordinates.
            return new C1PathIcon("C1IconTemplate_DBAdd")
            {
                Data = "M 4.9980469 0.029296875 L 4.9980469 3.3046875 L 2.6816406 0.98828125 L 1.9746094 1.6953125 L 4.2910156 4.0117188 L 1 4.0117188 L 1 5.0117188 L 4.2910156 5.0117188 L 1.9746094 7.328125 L 2.6816406 8.0351562 L 4.9980469 5.71875 L 4.9980469 8.9960938 L 5.9980469 8.9960938 L 5.9980469 5.71875 L 8.3144531 8.0351562 L 9.0214844 7.328125 L 6.7050781 5.0117188 L 9.9648438 5.0117188 L 9.9648438 4.0117188 L 6.7050781 4.0117188 L 9.0214844 1.6953125 L 8.3144531 0.98828125 L 5.9980469 3.3046875 L 5.9980469 0.029296875 L 4.9980469 0.029296875 z",
                Size = new Size(11, 9)
            };
        });

        public static C1IconTemplate ErrorInfo { get; private set; } = new C1IconTemplate(() =>
        {
            // ErrorInfo is the only template that returns a composite and the only one that sets
            // colors. The red circle and the white mark are separate path icons with their own
            // keys.
            C1PathIcon circle = new C1PathIcon("C1IconTemplate_ErrorInfoCircle") 
            { 
                Data = "M 12,6 A 6,6 0 0 1 6,12 6,6 0 0 1 0,6 6,6 0 0 1 6,0 6,6 0 0 1 12,6 z",
                Size = new Size(12,12),
                Color = Color.Red
            };
            // The mark is 12 by 11, one less in height than the circle and the composite it joins.
            C1PathIcon mark = new C1PathIcon("C1IconTemplate_ErrorInfoMark")
            {
                Data = "M 5,2.5 h 2 v 4 h -2 z M 5,8 h 2 v 2 h -2 z",
                Size = new Size(12, 11),
                Color = Color.White
            };
            // The composite's key is set through a property initializer, not a constructor
            // argument as for the path icons. Its size of 12 by 12 matches the circle.
            C1CompositeIcon compisite = new C1CompositeIcon
            {
                Key = "C1IconTemplate_ErrorInfo",
                Size = new Size(12, 12),
            };
            // The children are added to Icons in this order, circle first and mark second. The
            // template hands out the composite, not the children alone.
            compisite.Icons.Add(circle);
            compisite.Icons.Add(mark);
            return compisite;
        });

        public static C1IconTemplate FilterEditor { get; private set; } = new C1IconTemplate(() =>
        {
            // FilterEditor and FilteredColumn share a size of 19 by 13 and the same first subpath,
            // and they differ only in the second subpath.
            return new C1PathIcon("C1IconTemplate_FilterEditor")
            {
                Data = "M 2,0 2,13 3,13 3,0 z M 7,5 10,8 13,5 z",
                Size = new Size(19, 13),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate FilteredColumn { get; private set; } = new C1IconTemplate(() =>
        {
            // Same size, smoothing setting and first subpath as FilterEditor; only the second
            // subpath differs.
            return new C1PathIcon("C1IconTemplate_FilteredColumn")
            {
                Data = "M 2,0 2,13 3,13 3,0 z M 6,7 9,10 15,3 15,1 9,8 6,5 z",
                Size = new Size(19, 13),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate ExpressionEditor { get; private set; } = new C1IconTemplate(() =>
        {
            // A size of 19 by 12 with default smoothing. The path uses cubic curve commands with
            // fractional coordinates, unlike the straight-edged glyphs above.
            return new C1PathIcon("C1IconTemplate_ExpressionEditor")
            {
                Data = "M 6.5078125 0.22460938 C 5.9359625 0.28977065 5.3244905 0.43090826 4.8789062 0.94335938 C 4.5335806 1.3405065 4.3643343 2.0766385 4.1855469 2.8671875 L 2.9863281 2.8671875 L 2.9863281 3.9511719 L 3.875 3.9511719 C 3.3622273 6.8074997 2.9746094 8.2832031 2.9746094 8.2832031 L 2.9589844 8.3300781 L 2.953125 8.3789062 C 2.953125 8.3789062 2.8851518 8.7815221 2.5859375 9.1230469 C 2.2867232 9.4645716 1.8153905 9.7860487 0.62304688 9.5058594 L 0.375 10.560547 C 1.8519953 10.907627 2.8736561 10.441337 3.4023438 9.8378906 C 3.9262353 9.239918 4.0178094 8.559377 4.0195312 8.546875 C 4.0324331 8.5081259 4.4285452 7.1059232 4.9824219 3.9511719 L 6.5273438 3.9511719 L 6.5273438 2.8671875 L 5.296875 2.8671875 C 5.4322668 2.4057007 5.5665524 1.8046257 5.6972656 1.6542969 C 5.9074945 1.4125199 6.1228727 1.360396 6.6289062 1.3027344 C 7.085215 1.2507388 7.6699219 1.4628906 7.6699219 1.4628906 L 8.0800781 0.45898438 C 8.0800781 0.45898438 7.3437834 0.12935202 6.5078125 0.22460938 z M 10.626953 3.1835938 C 10.407866 3.2685239 10.228755 3.41276 10.041016 3.6132812 C 9.8011338 3.8694955 9.4834809 4.4682862 9.1875 4.9746094 L 8.3769531 3.3183594 L 7.4785156 3.7578125 L 8.5644531 5.9765625 C 8.1299045 6.8031568 7.7523326 7.4291118 7.5214844 7.6933594 C 7.4619687 7.7614858 7.446473 7.7617586 7.4042969 7.7988281 C 7.3923356 7.7301867 7.3769531 7.6464844 7.3769531 7.6464844 L 6.3789062 7.7011719 C 6.3789062 7.7011719 6.3881965 7.903856 6.4511719 8.1347656 C 6.5141472 8.3656753 6.6134861 8.7322849 7.0546875 8.8828125 C 7.2752882 8.9580763 7.5300082 8.9149023 7.7265625 8.8125 C 7.9231168 8.7100977 8.0913883 8.5579976 8.2734375 8.3496094 C 8.4957334 8.0951515 8.8035043 7.5094239 9.0820312 7.0332031 L 9.9277344 8.7597656 L 10.826172 8.3203125 L 9.7011719 6.0253906 C 10.157164 5.1510916 10.542974 4.5409436 10.771484 4.296875 C 10.829225 4.2352033 10.833989 4.2415817 10.871094 4.2128906 C 10.886699 4.2434975 10.872273 4.2215596 10.882812 4.265625 C 10.917119 4.4090586 10.925781 4.5449219 10.925781 4.5449219 L 11.925781 4.4941406 C 11.925781 4.4941406 11.914421 4.2796793 11.855469 4.0332031 C 11.796517 3.786727 11.731374 3.4406431 11.330078 3.21875 C 11.12943 3.1078035 10.84604 3.0986636 10.626953 3.1835938 z",
                Size = new Size(19, 12),
            };
        });

        public static C1IconTemplate DetailExpanded { get; private set; } = new C1IconTemplate(() =>
        {
            // Identical data, size and smoothing to Expanded, under its own key, so the detail
            // button and the outline button can be told apart by key while producing the same
            // path.
            return new C1PathIcon("C1IconTemplate_DetailExpanded")
            {
                Data = "M 0,0 8,0 8,0.5 0,0.5 z M 0,0.5 0.5,0.5 0.5,7 0,7 z M 6.5,0.5 8,0.5 8,7 6.5,7 z M 0,6.5 8,6.5 8,8 0,8 z M 1.5,3 6,3 6,4 1.5,4 z",
                Size = new Size(9, 9),
                AllowSmoothing = false
            };
        });

        public static C1IconTemplate DetailCollapsed { get; private set; } = new C1IconTemplate(() =>
        {
            // Identical data, size and smoothing to Collapsed, differing only in the key.
            return new C1PathIcon("C1IconTemplate_DetailCollapsed")
            {
                Data = "M 0,0 8,0 8,0.5 0,0.5 z M 0,0.5 0.5,0.5 0.5,7 0,7 z M 6.5,0.5 8,0.5 8,7 6.5,7 z M 0,6.5 8,6.5 8,8 0,8 z M 1.5,3 3,3 3,1 4,1 4,3 6,3 6,4 4,4 4,6 3,6 3,4 1.5,4 z",
                Size = new Size(9, 9),
                AllowSmoothing = false
            };
        });
    }
}
