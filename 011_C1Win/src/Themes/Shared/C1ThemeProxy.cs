/*
 * Wraps a theme object whose type is not known at compile time and reads it through reflection.
 * The constructor looks up each accessor once by name and exact parameter signature, caching the
 * MethodInfo objects. Each public method then invokes the cached method on the wrapped theme. Most
 * getters come in pairs: a plain one that returns whatever the theme returns, and one with a
 * default that first asks HasValue and calls the getter only when a value exists. FormatVersion is
 * read once from a static property on the theme type, with a fallback when that property is
 * absent.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;

namespace C1.Win.Themes.Shared
{
    class C1ThemeProxy
    {
        /// <summary>
        /// The wrapped theme; every cached MethodInfo below is invoked against this instance.
        /// </summary>
        private object _theme;

        private Version _formatVersion;

        /// <summary>
        /// Shared parameter signature for the lookups whose method takes a single string path.
        /// </summary>
        private static Type[] s_Types = { typeof(String) };

        /// <summary>
        /// Each cached method is null when the theme type has no method with that name and exact
        /// signature. Only GetBrush, ApplyThemeToObject and ApplyThemeToControlTree check for null
        /// before invoking.
        /// </summary>
        private MethodInfo _hasValue;
        private MethodInfo _getBool;
        private MethodInfo _getInt;
        private MethodInfo _getDouble;
        private MethodInfo _getColor;
        private MethodInfo _getFont;
        private MethodInfo _getMergedFont;
        private MethodInfo _getFontDef;
        private MethodInfo _getImage;
        private MethodInfo _getEnumStr;
        private MethodInfo _getBlend;
        private MethodInfo _getColorBlend;
        private MethodInfo _getString;
        private MethodInfo _getPoint;
        private MethodInfo _getThickness;
        private MethodInfo _getBackgroundBrushStr;
        private MethodInfo _applyThemeToObject;
        private MethodInfo _applyThemeToControlTree;

        private MethodInfo _isEmpty;
        private MethodInfo _isTreeEmpty;
        private MethodInfo _isHidden;

        public C1ThemeProxy(object theme)
        {
            _theme = theme;

            Type thmType = _theme.GetType();

            // NonPublic is included so internal or private theme methods are found as well. The
            // string-only signature excludes overloads with other parameters.
            _hasValue = thmType.GetMethod("HasValue", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);

            _getBool = thmType.GetMethod("GetBool", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getInt = thmType.GetMethod("GetInt", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getDouble = thmType.GetMethod("GetDouble", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getColor = thmType.GetMethod("GetColor", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getFont = thmType.GetMethod("GetFont", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            // GetMergedFont and the two-argument GetFont overload both take (string, Font).
            // Because of that signature, _getFontDef resolves to a different overload than
            // _getFont.
            _getMergedFont = thmType.GetMethod("GetMergedFont", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new Type[] { typeof(String), typeof(Font) }, null);
            _getFontDef = thmType.GetMethod("GetFont", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new Type[] { typeof(String), typeof(Font) }, null);
            _getImage = thmType.GetMethod("GetImage", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getEnumStr = thmType.GetMethod("GetEnumStr", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getBlend = thmType.GetMethod("GetBlend", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getString = thmType.GetMethod("GetString", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getPoint = thmType.GetMethod("GetPoint", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getColorBlend = thmType.GetMethod("GetColorBlend", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getBackgroundBrushStr = thmType.GetMethod("GetBackgroundBrushStr", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);

            _applyThemeToObject = thmType.GetMethod("ApplyThemeToObject", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new Type[] { typeof(object) }, null);
            // The signature must be exactly (Control, Predicate<Control>); a theme type with any
            // other parameter list leaves this field null.
            _applyThemeToControlTree = thmType.GetMethod("ApplyThemeToControlTree", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new Type[] { typeof(Control), typeof(Predicate<Control>) }, null);

            _isEmpty = thmType.GetMethod("IsEmpty", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _isTreeEmpty = thmType.GetMethod("IsTreeEmpty", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _getThickness = thmType.GetMethod("GetThickness", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);
            _isHidden = thmType.GetMethod("IsHidden", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, s_Types, null);

            // FormatVersion is a static property, so GetValue receives a null target and no index
            // arguments. When the theme type lacks it, the proxy falls back to
            // ThemeVersions.InitialFormatVersion.
            PropertyInfo thmFormatVersion = thmType.GetProperty("FormatVersion", BindingFlags.Static | BindingFlags.Public);
            if (thmFormatVersion != null)
                _formatVersion = (Version)thmFormatVersion.GetValue(null, null);
            else
                _formatVersion = ThemeVersions.InitialFormatVersion;
        }

        /// <summary>
        /// Any exception thrown inside the theme's method reaches the caller wrapped in
        /// TargetInvocationException. The result is unboxed, so the theme must return a bool.
        /// </summary>
        public bool IsEmpty(string path)
        {
            return (bool)_isEmpty.Invoke(_theme, new object[] { path });
        }

        public bool IsTreeEmpty(string path)
        {
            return (bool)_isTreeEmpty.Invoke(_theme, new object[] { path });
        }

        public bool HasValue(string path)
        {
            return (bool)_hasValue.Invoke(_theme, new object[] { path });
        }

        public Padding GetThickness(string path)
        {
            return (Padding)_getThickness.Invoke(_theme, new object[] { path });
        }


        /// <summary>
        /// Asks HasValue first and then invokes the theme's getter directly. A path with no value
        /// returns defaultValue without calling GetThickness on the theme.
        /// </summary>
        public Padding GetThickness(string path, Padding defaultValue)
        {
            if (HasValue(path)) 
                return (Padding)_getThickness.Invoke(_theme, new object[] { path });

            return defaultValue;
        }

        public bool GetBool(string path)
        {
            return (bool)_getBool.Invoke(_theme, new object[] { path });
        }

        public bool GetBool(string path, bool defaultValue)
        {
            if (HasValue(path))
                return GetBool(path);
            return defaultValue;
        }

        public int GetInt(string path)
        {
            return (int)_getInt.Invoke(_theme, new object[] { path });
        }

        public int GetInt(string path, int defaultValue)
        {
            if(HasValue(path))
                return GetInt(path);
            return defaultValue;
        }

        public double GetDouble(string path)
        {
            return (double)_getDouble.Invoke(_theme, new object[] { path });
        }

        public double GetDouble(string path, double defaultValue)
        {
            if (HasValue(path))
                return GetDouble(path);
            return defaultValue;
        }

        public Color GetColor(string path)
        {
            return (Color)_getColor.Invoke(_theme, new object[] { path });
        }

        public Color GetColor(string path, Color defaultValue)
        {
            if (HasValue(path))
                return GetColor(path);
            return defaultValue;
        }

        /// <summary>
        /// Treats a missing value, Transparent and Empty alike. For example, if the theme holds
        /// Transparent, the result is defaultValue; if it holds Red, the result is Red.
        /// </summary>
        public Color GetColorNoTransparentOrEmpty(string path, Color defaultValue)
        {
            if (!HasValue(path))
                return defaultValue;

            Color c = GetColor(path);

            if (c == Color.Transparent || c == Color.Empty)
                return defaultValue;

            return c;
        }

        public string GetEnum(string path)
        {
            return (string)_getEnumStr.Invoke(_theme, new object[] { path });
        }

        public string GetEnum(string path, string defaultValue)
        {
            if (HasValue(path))
                return GetEnum(path);
            return defaultValue;
        }

        /// <summary>
        /// Reads the enum as text and parses it into T. For example, a stored "Horizontal" becomes
        /// the member of T with that name; this Enum.Parse overload is case-sensitive and also
        /// accepts numeric strings. Any failure returns defaultValue, whether a null string, a name
        /// not in T, or T not being an enum.
        /// </summary>
        public T GetEnum<T>(string path, T defaultValue)
        {
            if (!HasValue(path))
                return defaultValue;

            try
            {
                string value = (string)_getEnumStr.Invoke(_theme, new object[] { path });
                return (T)Enum.Parse(typeof(T), value);
            }
            catch
            {
                return defaultValue;
            }
        }

        public Font GetFont(string path)
        {
            return (Font)_getFont.Invoke(_theme, new object[] { path });
        }

        /// <summary>
        /// Unlike the other defaulted getters, this one does not call HasValue. It passes
        /// defaultValue to the theme's own two-argument GetFont, which decides when to use it.
        /// </summary>
        public Font GetFont(string path, Font defaultValue)
        { 
            return (Font)_getFontDef.Invoke(_theme, new object[] { path, defaultValue });
        }

         /// <summary>
         /// Like GetFont with a default, it leaves both the merging and the use of defaultValue to
         /// the theme's GetMergedFont.
         /// </summary>
         public Font GetMergedFont(string path, Font defaultValue)
        { 
            return (Font)_getMergedFont.Invoke(_theme, new object[] { path, defaultValue });
        }

        public Image GetImage(string path)
        {
            return (Image)_getImage.Invoke(_theme, new object[] { path });
        }

        public Image GetImage(string path, Image defaultValue)
        {
            if (HasValue(path))
                return GetImage(path);
            return defaultValue;
        }

        public System.Drawing.Drawing2D.Blend GetBlend(string path)
        {
            return (System.Drawing.Drawing2D.Blend)_getBlend.Invoke(_theme, new object[] { path });
        }

        public System.Drawing.Drawing2D.Blend GetBlend(string path, System.Drawing.Drawing2D.Blend defaultValue)
        {
            if (HasValue(path))
                return (System.Drawing.Drawing2D.Blend)_getBlend.Invoke(_theme, new object[] { path });
            return defaultValue;
        }

        public System.Drawing.Drawing2D.ColorBlend GetColorBlend(string path)
        {
            return (System.Drawing.Drawing2D.ColorBlend)_getColorBlend.Invoke(_theme, new object[] { path });
        }

        public System.Drawing.Drawing2D.ColorBlend GetColorBlend(string path, System.Drawing.Drawing2D.ColorBlend defaultValue)
        {
            if (HasValue(path))
                return (System.Drawing.Drawing2D.ColorBlend)_getColorBlend.Invoke(_theme, new object[] { path });
            return defaultValue;
        }

        public string GetString(string path)
        {
            return (string)_getString.Invoke(_theme, new object[] { path });
        }

        public string GetString(string path, string defaultValue)
        {
            if (HasValue(path))
                return GetString(path);
            return defaultValue;
        }

        public Point GetPoint(string path)
        {
            return (Point)_getPoint.Invoke(_theme, new object[] { path });
        }

        public Point GetPoint(string path, Point defaultValue)
        {
            if (HasValue(path))
                return (Point)_getPoint.Invoke(_theme, new object[] { path });
            return defaultValue;
        }

        /// <summary>
        /// Falls back to defaultValue in three cases: the theme type lacks GetBackgroundBrushStr,
        /// the theme returns null or an empty string, or ThemeBrushBase cannot decode the string.
        /// No HasValue check is made first.
        /// </summary>
        public ThemeBrushBase GetBrush(string path, ThemeBrushBase defaultValue)
        {
            if (_getBackgroundBrushStr == null)
                return defaultValue;

            string brushstr = (string)_getBackgroundBrushStr.Invoke(_theme, new object[] { path });
            if (string.IsNullOrEmpty(brushstr))
                return defaultValue;

            ThemeBrushBase brush;
            if (!ThemeBrushBase.TryDecodeFromString(brushstr, out brush))
                return defaultValue;

            return brush;
        }

        public bool IsHidden(string path)
        {
            return (bool)_isHidden.Invoke(_theme, new object[] { path });
        }

        /// <summary>
        /// Returns false without invoking anything when the theme type has no ApplyThemeToObject.
        /// Otherwise it returns the theme's own boolean result.
        /// </summary>
        public bool ApplyThemeToObject(object obj)
        {
            if(_applyThemeToObject == null)
                return false;

            return (bool)_applyThemeToObject.Invoke(_theme, new object[] { obj });
        }

        /// <summary>
        /// Passes a null predicate; how a null predicate is treated is left to the theme's method.
        /// </summary>
        public void ApplyThemeToControlTree(Control root)
        {
            ApplyThemeToControlTree(root, null);
        }

        public void ApplyThemeToControlTree(Control root, Predicate<Control> applyThemeToSubTree)
        {
            // Does nothing when the theme type lacks a matching ApplyThemeToControlTree, so
            // callers get no signal that nothing was applied.
            if (_applyThemeToControlTree == null)
                return;

            _applyThemeToControlTree.Invoke(_theme, new object[] { root, applyThemeToSubTree });
        }

        /// <summary>
        /// Fixed when the proxy is constructed; it reflects the theme type, not the individual
        /// theme instance.
        /// </summary>
        public Version FormatVersion
        {
            get { return _formatVersion; }
        }
    }
}
