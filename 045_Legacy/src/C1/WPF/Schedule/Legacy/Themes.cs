/*
 * Provides four WPF theme resource dictionaries, each built from XAML on the first read of its
 * property and cached in a static field, so later reads return that same instance.
 */
using System;

namespace C1.WPF.Schedule.Legacy
{
    public static class Themes
    {
        /// <summary>
        /// Each field stays null until its matching property is first read.
        /// </summary>
        private static System.Windows.ResourceDictionary _duskBlue, _duskGreen, _vista, _mediaPlayer;

        public static System.Windows.ResourceDictionary DuskBlue
        {
            get
            {
                // The ?? only calls LoadTheme while the field is null; the assignment then keeps
                // the result for every later read.
                return (_duskBlue = _duskBlue ?? LoadTheme("DuskBlue"));
            }
        }

        public static System.Windows.ResourceDictionary DuskGreen
        {
            get
            {
                return (_duskGreen = _duskGreen ?? LoadTheme("DuskGreen"));
            }
        }

        public static System.Windows.ResourceDictionary Vista
        {
            get
            {
                return (_vista = _vista ?? LoadTheme("Vista"));
            }
        }

        public static System.Windows.ResourceDictionary MediaPlayer
        {
            get
            {
                return (_mediaPlayer = _mediaPlayer ?? LoadTheme("MediaPlayer"));
            }
        }

        /// <summary>
        /// The name becomes the file name, so "Vista" resolves to ";component/themes/Vista.xaml"
        /// after the assembly name.
        /// </summary>
        private static System.Windows.ResourceDictionary LoadTheme(string themeName)
        {
            // The pack URI is built from the executing assembly's name, so the XAML files
            // must be compiled into this same assembly under themes/.
            return new System.Windows.ResourceDictionary()
            {
                Source = new System.Uri("/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/themes/" + themeName + ".xaml", System.UriKind.RelativeOrAbsolute)
            };
        }
    }
}
