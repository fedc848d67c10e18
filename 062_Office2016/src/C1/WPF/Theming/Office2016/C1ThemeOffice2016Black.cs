namespace C1.WPF.Theming.Office2016
{
    /// <summary>
    /// Provides basic stuff required for working with C1ThemeOffice2016Black.
    /// </summary>
    public class C1ThemeOffice2016Black : C1Theme
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ThemeOffice2016Black"/> class.
        /// </summary>
        public C1ThemeOffice2016Black() : this(null, string.Empty)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ThemeOffice2016Black"/> class, which has resource overrides.
        /// </summary>
        /// <param name="assembly">
        /// An assembly to search the caller's embedded resources with respect to the caller's namespace using given overrides.
        /// Set it to null to search current assembly.
        /// </param>
        /// <param name ="overrides">The resource override</param>
        public C1ThemeOffice2016Black(System.Reflection.Assembly assembly, string overrides) 
            : base(typeof(C1ThemeOffice2016Black).Assembly, "Office2016Black", "Office2016", assembly, overrides)            
        {

        }
    }
}
