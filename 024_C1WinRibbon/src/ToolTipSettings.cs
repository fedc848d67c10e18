using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.SuperTooltip;
using C1.Win.Ribbon.Localization;
using ToolTipGradient = C1.Win.SuperTooltip.BackgroundGradient;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Class that encapsulates rich tooltip settings.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableConverter))]
    public class ToolTipSettings
    {
        #region Fields

        /// <summary>
        /// Most properties forward to the wrapped tooltip, which holds the live values. This object
        /// keeps the defaults and, for some properties, flags that record an explicit set.
        /// </summary>
        private readonly C1SuperTooltipBase _toolTip;
        private Font _defaultFont;
        private ToolTipGradient _defaultGradient;
        private Color _defaultBorderColor;
        private Color _defaultForeColor;
        private Color _defaultBackColor;
        private bool _defaultBorder;
        private bool _defaultShadow;
        private bool _defaultRoundedCorners;
        private bool _defaultUseFading;
        private bool _serializeRoundedCorners;
        private bool _serializeUseFading;
        private bool _serializeBackgroundGradient;
        private bool _serializeShadow;
        private bool _serializeBorder;

        #endregion

        #region Construct

        /// <summary>
        /// Only the two delays, border color, gradient and font are pushed to the tooltip here. The
        /// other default fields are used by the Reset methods and the Default setters.
        /// </summary>
        internal ToolTipSettings(C1SuperTooltipBase toolTip, Font defaultFont)
        {
            _defaultGradient = ToolTipGradient.Blue;
            _defaultBorderColor = Color.Gray;
            _defaultForeColor = SystemColors.InfoText;
            _defaultBackColor = SystemColors.Info;
            _defaultBorder = true;
            _defaultShadow = true;
            _defaultRoundedCorners = true;
            _defaultUseFading = true;
            _toolTip = toolTip;
            _defaultFont = defaultFont;
            // These values match the DefaultValue attributes and the fallbacks in the delay
            // setters and Load. They are written straight to the tooltip, so the AutoPopDelay
            // reset in the AutomaticDelay setter does not run.
            _toolTip.AutomaticDelay = 900;
            _toolTip.AutoPopDelay = 1000000;
            _toolTip.BorderColor = _defaultBorderColor;
            _toolTip.BackgroundGradient = _defaultGradient;
            _toolTip.Font = defaultFont;
        }

        #endregion

        #region Persistence

        internal void Load(XmlNode node)
        {
            Active = XmlUtil.Read(node, "active", true);
            // AutomaticDelay must be read before AutoPopDelay, InitialDelay and ReshowDelay. Its
            // setter resets AutoPopDelay, and the other two take their defaults from it. Reading
            // it later would overwrite the loaded AutoPopDelay and compare the loaded delays
            // against the wrong default.
            AutomaticDelay = XmlUtil.Read(node, "automaticDelay", 900);
            AutoPopDelay = XmlUtil.Read(node, "autoPopDelay", 1000000);
            ShowAlways = XmlUtil.Read(node, "showAlways", false);
            string val = XmlUtil.Read(node, "initialDelay", string.Empty);
            // An empty value resets the delay to its derived default. A non-numeric value makes
            // int.Parse throw, and properties read before it stay applied.
            if (val.Length > 0)
                InitialDelay = int.Parse(val);
            else
                ResetInitialDelay();
            val = XmlUtil.Read(node, "reshowDelay", string.Empty);
            if (val.Length > 0)
                ReshowDelay = int.Parse(val);
            else
                ResetReshowDelay();
            // The name is the one Save wrote with ToString. This Enum.Parse overload is
            // case-sensitive and throws on an unknown name.
            val = XmlUtil.Read(node, "backgroundGradient", string.Empty);
            if (val.Length > 0)
                BackgroundGradient = (ToolTipGradient) Enum.Parse(typeof (ToolTipGradient), val);
            else
                ResetBackgroundGradient();
            // Colors are saved as eight hex digits of the ARGB value, for example Color.Gray as
            // FF808080. Parsing with AllowHexSpecifier returns values above int.MaxValue as
            // negative ints, which is the form ColorFromArgb receives. The decimal "backColor"
            // attribute is read only when "backColor0x" is empty.
            val = XmlUtil.Read(node, "backColor0x", string.Empty);
			if (val.Length > 0)
				BackColor = RibbonColorPalette.ColorFromArgb(int.Parse(val, NumberStyles.AllowHexSpecifier));
			else
			{
				val = XmlUtil.Read(node, "backColor", string.Empty);
				if (val.Length > 0)
					BackColor = RibbonColorPalette.ColorFromArgb(int.Parse(val));
				else
					ResetBackColor();
			}
			// Same hex-then-decimal lookup as BackColor. ForeColor has no alpha check, so any
			// parsed color is applied.
			val = XmlUtil.Read(node, "foreColor0x", string.Empty);
			if (val.Length > 0)
				ForeColor = RibbonColorPalette.ColorFromArgb(int.Parse(val, NumberStyles.AllowHexSpecifier));
			else
			{
				val = XmlUtil.Read(node, "foreColor", string.Empty);
				if (val.Length > 0)
					ForeColor = RibbonColorPalette.ColorFromArgb(int.Parse(val));
				else
					ResetForeColor();
			}
            val = XmlUtil.Read(node, "font", string.Empty);
            if (val.Length > 0)
            {
                // Font text uses the invariant culture both here and in Save. A size such as 8.25
                // therefore keeps the same decimal separator whatever the current culture is.
                TypeConverter conv = TypeDescriptor.GetConverter(typeof (Font));
                Font = (Font) conv.ConvertFromString(null,
                                                     CultureInfo.InvariantCulture, val);
            }
            else
                ResetFont();
            // The attribute's presence is tested directly instead of reading with a fallback
            // value. A saved value equal to the default still sets the flag, and a missing
            // attribute clears the flag through Reset.
            XmlAttribute attr = node.Attributes["shadow"];
            if (attr != null)
                Shadow = bool.Parse(attr.Value);
            else
                ResetShadow();
            attr = node.Attributes["border"];
            if (attr != null)
                Border = bool.Parse(attr.Value);
            else
                ResetBorder();
			// Same hex-then-decimal lookup as BackColor. Save writes only the hex form.
			val = XmlUtil.Read(node, "borderColor0x", string.Empty);
			if (val.Length > 0)
				BorderColor = RibbonColorPalette.ColorFromArgb(int.Parse(val, NumberStyles.AllowHexSpecifier));
			else
			{
				val = XmlUtil.Read(node, "borderColor", string.Empty);
				if (val.Length > 0)
					BorderColor = RibbonColorPalette.ColorFromArgb(int.Parse(val));
				else
					ResetBorderColor();
			}
			BackgroundImage = XmlUtil.ReadImage(node, "backgroundImage");
            val = XmlUtil.Read(node, "backgroundImageLayout", string.Empty);
            if (val.Length > 0)
                BackgroundImageLayout = (BackgroundImageLayout) Enum.Parse(typeof (BackgroundImageLayout), val);
            else
                BackgroundImageLayout = BackgroundImageLayout.TileStretch;
            IsBalloon = XmlUtil.Read(node, "isBalloon", false);
            attr = node.Attributes["roundedCorners"];
            if (attr != null)
                RoundedCorners = bool.Parse(attr.Value);
            else
                ResetRoundedCorners();
            StripAmpersands = XmlUtil.Read(node, "stripAmpersands", false);
            attr = node.Attributes["useFading"];
            if (attr != null)
                UseFading = bool.Parse(attr.Value);
            else
                ResetUseFading();
            Opacity = XmlUtil.Read(node, "opacity", 1.0);
            HitTestVisible = XmlUtil.Read(node, "hitTestVisible", false);
            MaximumWidth = XmlUtil.Read(node, "maximumWidth", 0);
            val = XmlUtil.Read(node, "placementMode", string.Empty);
            if (val.Length > 0)
                PlacementMode = (PlacementMode) Enum.Parse(typeof (PlacementMode), val);
            else
                PlacementMode = PlacementMode.Default;
            // The collection is emptied first, so loaded entries replace the existing images
            // rather than adding to them. From here on, node refers to the "images" child, so no
            // attribute of the settings element can be read after this line.
            Images.Clear();
            node = node.SelectSingleNode("images");
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        ImageEntry img = new ImageEntry
                                             {Key = XmlUtil.Read(child, "key", string.Empty),
                                              Image = XmlUtil.ReadImage(child, "image")};
                        // Entries without a key or an image are dropped. Save skips the same
                        // entries, so both sides keep the same set.
                        if (img.Key.Length > 0 && img.Image != null)
                            Images.Add(img);
                    }
                }
            }
        }

        internal void Save(XmlWriter writer)
        {
            // Each name and default passed to XmlUtil.Write must match what Load passes to
            // XmlUtil.Read for the same name, or a value equal to the default will not round-trip.
            writer.WriteStartElement("toolTipSettings");
            XmlUtil.Write(writer, "active", Active, true);
            XmlUtil.Write(writer, "automaticDelay", AutomaticDelay, 900);
            XmlUtil.Write(writer, "autoPopDelay", AutoPopDelay, 1000000);
            XmlUtil.Write(writer, "showAlways", ShowAlways, false);
            if (ShouldSerializeInitialDelay())
                writer.WriteAttributeString("initialDelay", InitialDelay.ToString());
            if (ShouldSerializeReshowDelay())
                writer.WriteAttributeString("reshowDelay", ReshowDelay.ToString());
            if (ShouldSerializeBackgroundGradient())
                writer.WriteAttributeString("backgroundGradient", BackgroundGradient.ToString());
            if (ShouldSerializeBackColor())
                writer.WriteAttributeString("backColor0x", ((uint)BackColor.ToArgb()).ToString("X8"));
            if (ShouldSerializeForeColor())
                writer.WriteAttributeString("foreColor0x", ((uint)ForeColor.ToArgb()).ToString("X8"));
            if (ShouldSerializeFont())
            {
                string fontValue =
                    TypeDescriptor.GetConverter(typeof (Font)).ConvertToString(null,
                                                                              CultureInfo.InvariantCulture, Font);
                writer.WriteAttributeString("font", fontValue);
            }
            if (ShouldSerializeShadow())
                writer.WriteAttributeString("shadow", Shadow.ToString());
            if (ShouldSerializeBorder())
                writer.WriteAttributeString("border", Border.ToString());
            if (ShouldSerializeBorderColor())
                writer.WriteAttributeString("borderColor0x", ((uint)BorderColor.ToArgb()).ToString("X8"));
            if (BackgroundImage != null)
                XmlUtil.WriteImage(writer, "backgroundImage", BackgroundImage);
            // Save and Load both treat TileStretch as the layout default. It is omitted here, and
            // Load restores it when the attribute is empty.
            if (BackgroundImageLayout != BackgroundImageLayout.TileStretch)
                writer.WriteAttributeString("backgroundImageLayout", BackgroundImageLayout.ToString());
            XmlUtil.Write(writer, "isBalloon", IsBalloon, false);
            if (ShouldSerializeRoundedCorners())
                writer.WriteAttributeString("roundedCorners", RoundedCorners.ToString());
            XmlUtil.Write(writer, "stripAmpersands", StripAmpersands, false);
            if (ShouldSerializeUseFading())
                writer.WriteAttributeString("useFading", UseFading.ToString());
            XmlUtil.Write(writer, "opacity", Opacity, 1.0);
            XmlUtil.Write(writer, "hitTestVisible", HitTestVisible, false);
            XmlUtil.Write(writer, "maximumWidth", MaximumWidth, 0);
            // PlacementMode is kept only on this object as an auto-property. It is saved unless it
            // is Default, which Load restores when the attribute is empty.
            if (PlacementMode != PlacementMode.Default)
                writer.WriteAttributeString("placementMode", PlacementMode.ToString());
            // The images element is written after every attribute, because XmlWriter cannot add
            // attributes to an element once child content has started.
            if (Images.Count > 0)
            {
                writer.WriteStartElement("images");
                foreach (ImageEntry entry in Images)
                {
                    // This is the same filter as Load: entries with a null or empty key or no
                    // image are not written.
                    if (!string.IsNullOrEmpty(entry.Key) && entry.Image != null)
                    {
                        writer.WriteStartElement("imageEntry");
                        writer.WriteAttributeString("key", entry.Key);
                        XmlUtil.WriteImage(writer, "image", entry.Image);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Defaults

        internal Font DefaultFont
        {
            get { return _defaultFont; }
            set
            {
                // The check runs before the new default is stored, so it compares the current font
                // with the old default. Only a tooltip still showing the old default moves to the
                // new one, and a font chosen through the Font property is kept. If the two lines
                // were swapped, the check would compare against the new default and leave the
                // tooltip on the old font.
                if (!ShouldSerializeFont())
                    _toolTip.Font = value;
                _defaultFont = value;
            }
        }

        internal ToolTipGradient DefaultGradient
        {
            get { return _defaultGradient; }
            set
            {
                // The default gradient reaches the tooltip only while the gradient has not been
                // set explicitly. The flag does not depend on the current value.
                if (!ShouldSerializeBackgroundGradient())
                    _toolTip.BackgroundGradient = value;
                _defaultGradient = value;
            }
        }

        internal Color DefaultBackColor
        {
            get { return _defaultBackColor; }
            set
            {
                // Same order rule as DefaultFont: test against the old default first, then store
                // the new one. This path writes the tooltip directly, so it skips the alpha check
                // in the BackColor setter.
                if (!ShouldSerializeBackColor())
                    _toolTip.BackColor = value;
                _defaultBackColor = value;
            }
        }

        internal void ResetDefaultBackColor()
        {
            DefaultBackColor = SystemColors.Info;
        }

        internal Color DefaultForeColor
        {
            get { return _defaultForeColor; }
            set
            {
                if (!ShouldSerializeForeColor())
                    _toolTip.ForeColor = value;
                _defaultForeColor = value;
            }
        }

        internal void ResetDefaultForeColor()
        {
            DefaultForeColor = SystemColors.InfoText;
        }

        internal Color DefaultBorderColor
        {
            get { return _defaultBorderColor; }
            set
            {
                if (!ShouldSerializeBorderColor())
                    _toolTip.BorderColor = value;
                _defaultBorderColor = value;
            }
        }

        internal void ResetDefaultBorderColor()
        {
            DefaultBorderColor = Color.Gray;
        }

        internal bool DefaultBorder
        {
            get { return _defaultBorder; }
            set
            {
                if (!ShouldSerializeBorder())
                    _toolTip.Border = value;
                _defaultBorder = value;
            }
        }

        internal void ResetDefaultBorder()
        {
            DefaultBorder = true;
        }

        internal bool DefaultShadow
        {
            get { return _defaultShadow; }
            set
            {
                if (!ShouldSerializeShadow())
                    _toolTip.Shadow = value;
                _defaultShadow = value;
            }
        }

        internal void ResetDefaultShadow()
        {
            DefaultShadow = true;
        }

        internal bool DefaultRoundedCorners
        {
            get { return _defaultRoundedCorners; }
            set
            {
                // RoundedCorners and UseFading keep their flags in fields. Once the property has
                // been set, a new default is stored but no longer reaches the tooltip.
                if (!_serializeRoundedCorners)
                    _toolTip.RoundedCorners = value;
                _defaultRoundedCorners = value;
            }
        }

        internal void ResetDefaultRoundedCorners()
        {
            DefaultRoundedCorners = true;
        }

        internal bool DefaultUseFading
        {
            get { return _defaultUseFading; }
            set
            {
                if (!_serializeUseFading)
                    _toolTip.UseFading = value;
                _defaultUseFading = value;
            }
        }

        internal void ResetDefaultUseFading()
        {
            DefaultUseFading = true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip is currently active.
        /// </summary>
        /// <value>True when the tooltip is active; false otherwise.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.Active", "Gets or sets a value indicating whether the tooltip is currently active."),
        DefaultValue(true),
        ]
        public bool Active
        {
            get { return _toolTip.Active; }
            set { _toolTip.Active = value; }
        }

        /// <summary>
        /// Gets or sets the automatic delay for the rich tooltip.
        /// </summary>
        /// <value>The default value is 900 milliseconds.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.AutomaticDelay", "The automatic delay for the rich tooltip."),
        RefreshProperties(RefreshProperties.Repaint),
        DefaultValue(900),
        ]
        public int AutomaticDelay
        {
            get
            {
                return _toolTip.AutomaticDelay;
            }
            set
            {
                // A negative delay falls back to the 900 default instead of being stored or
                // throwing.
                if (value < 0)
                    value = 900;
                _toolTip.AutomaticDelay = value;
                // Any change to AutomaticDelay also puts AutoPopDelay back to 1000000, because the
                // AutoPopDelay setter turns -1 into that value. Code that sets both must set
                // AutoPopDelay second, as Load does.
                AutoPopDelay = -1;
            }
        }

        /// <summary>
        /// Gets or sets the time that the tooltip remains visible if the mouse pointer is stationary within a control.
        /// </summary>
        /// <value>The default value is 1000000 milliseconds.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.AutoPopDelay", "The period of time (in milliseconds) the tooltip remains visible if the mouse pointer is stationary within a control."),
        DefaultValue(1000000),
        ]
        public int AutoPopDelay
        {
            get
            {
                return _toolTip.AutoPopDelay;
            }
            set
            {
                // A negative value falls back to the 1000000 default.
                if (value < 0)
                    value = 1000000;
                _toolTip.AutoPopDelay = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip window is displayed even when its parent control is not active. 
        /// </summary>
        /// <value>true if the tooltip is displayed; otherwise, false. The default is false.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.ShowAlways", "Indicates whether a tooltip window is displayed even when its parent control is not active."),
        DefaultValue(false),
        ]
        public bool ShowAlways
        {
            get
            {
                return _toolTip.ShowAlways;
            }
            set
            {
                _toolTip.ShowAlways = value;
            }
        }

        /// <summary>
        /// Gets or sets the initial delay for the rich tooltip.
        /// </summary>
        /// <value>The default value is AutomaticDelay.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.InitialDelay", "The time that passes before the tooltip appears."),
        ]
        public int InitialDelay
        {
            get
            {
                return _toolTip.InitialDelay;
            }
            set
            {
                // A negative value resets InitialDelay to its AutomaticDelay default instead of
                // being stored.
                if (value >= 0)
                    _toolTip.InitialDelay = value;
                else
                    ResetInitialDelay();
            }
        }

        /// <summary>
        /// Tells whether the InitialDelay property should be persisted.
        /// </summary>
        /// <value>true if the InitialDelay proeprty should be persisted; otherwise false.</value>
        protected bool ShouldSerializeInitialDelay()
        {
            // This uses a comparison with AutomaticDelay, not a flag. An InitialDelay equal to
            // AutomaticDelay counts as default and is not saved.
            return InitialDelay != AutomaticDelay;
        }

        /// <summary>
        /// Resets the InitialDelay property to its default value.
        /// </summary>
        protected void ResetInitialDelay()
        {
            InitialDelay = AutomaticDelay;
        }

        /// <summary>
        /// Gets or sets the length of time that must transpire before subsequent tooltip windows appear as the mouse pointer moves from one control to another.
        /// </summary>
        /// <value>The default value is AutomaticDelay / 5.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.ReshowDelay", "The length of time that must transpire before subsequent tooltip windows appear as the mouse pointer moves from one control to another."),
        ]
        public int ReshowDelay
        {
            get
            {
                return _toolTip.ReshowDelay;
            }
            set
            {
                // A negative value resets ReshowDelay to AutomaticDelay / 5 instead of being
                // stored.
                if (value >= 0)
                    _toolTip.ReshowDelay = value;
                else
                    ResetReshowDelay();
            }
        }

        /// <summary>
        /// Tells whether the ReshowDelay property should be persisted.
        /// </summary>
        /// <value>true if the ReshowDelay property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeReshowDelay()
        {
            // The default is AutomaticDelay / 5 with integer division: 900 gives 180, and 904 also
            // gives 180. A ReshowDelay equal to that value is not saved.
            return ReshowDelay != AutomaticDelay / 5;
        }

        /// <summary>
        /// Resets the ReshowDelay property to its default value.
        /// </summary>
        protected void ResetReshowDelay()
        {
            ReshowDelay = AutomaticDelay / 5;
        }

        /// <summary>
        /// Specifies a background gradient for the tooltips.
        /// </summary>
        /// <value>The default value is ToolTipGradient.Blue.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.BackgroundGradient", "Specifies a background gradient for the tooltips."),
        ]
        public ToolTipGradient BackgroundGradient
        {
            get
            {
                return _toolTip.BackgroundGradient;
            }
            set
            {
                _toolTip.BackgroundGradient = value;
                // Gradient, shadow, border, rounded corners and fading track a flag rather than
                // comparing values. Once one is set through its property, it is saved even when it
                // equals the default, until the matching Reset clears the flag.
                _serializeBackgroundGradient = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the BackgroundGradient property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the BackgroundGradient property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeBackgroundGradient()
        {
            return _serializeBackgroundGradient;
        }

        /// <summary>
        /// Resets the BackgroundGradient property to its default value.
        /// </summary>
        protected void ResetBackgroundGradient()
        {
            _toolTip.BackgroundGradient = _defaultGradient;
            _serializeBackgroundGradient = false;
        }

        /// <summary>
        /// Gets or sets the background color of the tooltip window.
        /// </summary>
        /// <value>The default value is SystemColors.Info.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.BackColor", "The background color of the tooltip window."),
        ]
        public Color BackColor
        {
            get
            {
                return _toolTip.BackColor;
            }
            set
            {
                // Colors that are not fully opaque are replaced by the current default back color,
                // so a transparent or semi-transparent background cannot be set. Color.Empty has
                // alpha 0 and falls back to the default the same way.
                if (value.A < 255)
                    value = _defaultBackColor;
                _toolTip.BackColor = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the BackColor property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the BackColor property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeBackColor()
        {
            // This is a value comparison with no flag. Setting BackColor to the default makes
            // it unsaved. After DefaultBackColor changes, the same color is judged against the
            // new default.
            return BackColor != _defaultBackColor;
        }

        /// <summary>
        /// Resets the BackColor property to its default value.
        /// </summary>
        protected void ResetBackColor()
        {
            BackColor = _defaultBackColor;
        }

        /// <summary>
        /// Gets or sets the foreground color of the tooltip window.
        /// </summary>
        /// <value>The default value is SystemColors.InfoText.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.ForeColor", "The foreground color of the tooltip window."),
        ]
        public Color ForeColor
        {
            get
            {
                return _toolTip.ForeColor;
            }
            set
            {
                // ForeColor has no alpha check, unlike BackColor, so a transparent color is stored
                // as given.
                _toolTip.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the ForeColor property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the ForeColor property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeForeColor()
        {
            return ForeColor != _defaultForeColor;
        }

        /// <summary>
        /// Resets the ForeColor property to its default value.
        /// </summary>
        protected void ResetForeColor()
        {
            ForeColor = _defaultForeColor;
        }
        /// <summary>
        /// Gets or sets the default font used to display the tooltip.
        /// </summary>
        /// <value>The default value is Control.DefaultFont.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.Font", "The default font used to display the tooltip."),
        ]
        public Font Font
        {
            get
            {
                return _toolTip.Font;
            }
            set
            {
                _toolTip.Font = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Font property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the Font property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeFont()
        {
            // The comparison goes through Font.Equals on the default font. A null default font
            // throws here, so the constructor argument and DefaultFont must not be null.
            return !_defaultFont.Equals(Font);
        }

        /// <summary>
        /// Resets the Font property to its default value.
        /// </summary>
        protected void ResetFont()
        {
            Font = _defaultFont;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip window should display a shadow.
        /// </summary>
        /// <value>True to display a shadow; otherwise, false. The default is true.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.Shadow", "Indicates whether the tooltip window should display a shadow."),
        ]
        public bool Shadow
        {
            get
            {
                return _toolTip.Shadow;
            }
            set
            {
                _toolTip.Shadow = value;
                _serializeShadow = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Shadow property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the Shadow property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeShadow()
        {
            return _serializeShadow;
        }

        /// <summary>
        /// Resets the Shadow property to its default value.
        /// </summary>
        protected void ResetShadow()
        {
            _toolTip.Shadow = _defaultShadow;
            _serializeShadow = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip window should display a solid border.
        /// </summary>
        /// <value>True to display a solid border; otherwise, false. The default is true.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.Border", "Indicates whether the tooltip window should display a solid border."),
        ]
        public bool Border
        {
            get
            {
                return _toolTip.Border;
            }
            set
            {
                _toolTip.Border = value;
                _serializeBorder = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Border property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the Border property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeBorder()
        {
            return _serializeBorder;
        }

        /// <summary>
        /// Resets the Border property to its default value.
        /// </summary>
        protected void ResetBorder()
        {
            _toolTip.Border = _defaultBorder;
            _serializeBorder = false;
        }

        /// <summary>
        /// Gets or sets the color of the border drawn around the tooltip when the Border property is set to true.
        /// </summary>
        /// <value>The default value is Color.Gray. </value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.BorderColor", "The color of the border drawn around the tooltip when the Border property is set to true."),
        ]
        public Color BorderColor
        {
            get
            {
                return _toolTip.BorderColor;
            }
            set
            {
                _toolTip.BorderColor = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the BorderColor property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the BorderColor property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeBorderColor()
        {
            // This is a value comparison with no flag. Setting BorderColor to the default makes it
            // unsaved.
            return BorderColor != _defaultBorderColor;
        }

        /// <summary>
        /// Resets the BorderColor property to its default value.
        /// </summary>
        protected void ResetBorderColor()
        {
            BorderColor = _defaultBorderColor;
        }

        /// <summary>
        /// Gets or sets the background image displayed in tooltip window.
        /// </summary>
        /// <value>The default value is null.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.BackgroundImage", "The background image displayed in tooltip window."),
        DefaultValue(null),
        ]
        public Image BackgroundImage
        {
            get
            {
                return _toolTip.BackgroundImage;
            }
            set
            {
                _toolTip.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Gets or sets the background image layout as defined in the C1.Win.Ribbon.BackgroundImageLayout enumeration.
        /// </summary>
        /// <value>The default value is BackgroundImageLayout.TileStretch.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.BackgroundImageLayout", "The background image layout as defined in the C1.Win.Ribbon.BackgroundImageLayout enumeration."),
        DefaultValue(BackgroundImageLayout.TileStretch),
        ]
        public BackgroundImageLayout BackgroundImageLayout
        {
            get
            {
                return _toolTip.BackgroundImageLayout;
            }
            set
            {
                _toolTip.BackgroundImageLayout = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip is shown in a balloon shape.
        /// </summary>
        /// <value>True to show the tooltip in a balloon shape; otherwise, false.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.IsBalloon", "Indicates whether the tooltip is shown in a balloon shape."),
        DefaultValue(false),
        ]
        public bool IsBalloon
        {
            get
            {
                return _toolTip.IsBalloon;
            }
            set
            {
                _toolTip.IsBalloon = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip window has rounded corners.
        /// </summary>
        /// <value>True to display a window with rounded corners; otherwise, false.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.RoundedCorners", "Indicates whether the tooltip window has rounded corners."),
        ]
        public bool RoundedCorners
        {
            get
            {
                return _toolTip.RoundedCorners;
            }
            set
            {
                _toolTip.RoundedCorners = value;
                _serializeRoundedCorners = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the RoundedCorners property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the RoundedCorners property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeRoundedCorners()
        {
            return _serializeRoundedCorners;
        }

        /// <summary>
        /// Resets the RoundedCorners property to its default value.
        /// </summary>
        protected void ResetRoundedCorners()
        {
            _toolTip.RoundedCorners = _defaultRoundedCorners;
            _serializeRoundedCorners = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether ampersands in the text should be hidden.
        /// </summary>
        /// <value>True to hide ampersands; otherwise, false. The default is false.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.StripAmpersands", "Indicates whether ampersands in the text should be hidden."),
        DefaultValue(false),
        ]
        public bool StripAmpersands
        {
            get
            {
                return _toolTip.StripAmpersands;
            }
            set
            {
                _toolTip.StripAmpersands = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a fade effect should be used when displaying the tooltip.
        /// </summary>
        /// <value>True to use a fade effect; otherwise, false.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.UseFading", "Indicates whether a fade effect should be used when displaying the tooltip."),
        ]
        public bool UseFading
        {
            get
            {
                return _toolTip.UseFading;
            }
            set
            {
                _toolTip.UseFading = value;
                _serializeUseFading = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the UseFading property has been modified and should be persisted.
        /// </summary>
        /// <value>true of the UseFading property should be persisted; otherwise, false.</value>
        protected bool ShouldSerializeUseFading()
        {
            return _serializeUseFading;
        }

        /// <summary>
        /// Resets the UseFading property to its default value.
        /// </summary>
        protected void ResetUseFading()
        {
            _toolTip.UseFading = _defaultUseFading;
            _serializeUseFading = false;
        }

        /// <summary>
        /// Gets or sets the opacity of the tooltips.
        /// </summary>
        /// <value>The default value is 1.0.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.Opacity", "Gets or sets the opacity of the tooltips."),
        TypeConverter(typeof(OpacityConverter)),
        DefaultValue(1.0),
        ]
        public double Opacity
        {
            get
            {
                return _toolTip.Opacity;
            }
            set
            {
                _toolTip.Opacity = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tooltip is visible to the mouse, or transparent.
        /// </summary>
        /// <value>True if HitTestVisible; otherwise, false. The default is false.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.HitTestVisible", "Specifies whether the tooltip is visible to the mouse."),
        DefaultValue(false),
        ]
        public bool HitTestVisible
        {
            get
            {
                return _toolTip.HitTestVisible;
            }
            set
            {
                _toolTip.HitTestVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum width of the tooltips.
        /// </summary>
        /// <value>The default value is 0. This means no maximum width, so tooltips will be as wide as their text and images.</value>
        [
        C1Category("Behavior"),
        C1Description("ToolTipSettings.MaximumWidth", "The maximum width of the tooltips."),
        DefaultValue(0),
        ]
        public int MaximumWidth
        {
            get
            {
                return _toolTip.MaximumWidth;
            }
            set
            {
                _toolTip.MaximumWidth = value;
            }
        }

        /// <summary>
        /// Gets the collection of images that may be shown in the tooltips.
        /// </summary>
        /// <value>The Images collection is empty by default.</value>
        [
        C1Category("Appearance"),
        C1Description("ToolTipSettings.Images", "Collection of images that may be shown in the tooltips."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ]
        public ImageCollection Images
        {
            get
            {
                // This is the tooltip's own collection. Load clears and refills it in place rather
                // than replacing it.
                return _toolTip.Images;
            }
        }

        /// <summary>
        /// Tells whether the collection of images should be persisted.
        /// </summary>
        /// <returns>True if the collection is persisted; otherwise, false.</returns>
        protected bool ShouldSerializeImages()
        {
            // An empty collection is not persisted. Save likewise writes no images element when
            // Count is 0.
            return Images.Count > 0;
        }

        /// <summary>
        /// Gets or sets the placement of where a tooltip appears on the screen.
        /// </summary>
        /// <value>The default value is PlacementMode.Default.</value>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.PlacementMode", "The placement of where a tooltip appears on the screen.")]
        [DefaultValue(PlacementMode.Default)]
        public PlacementMode PlacementMode { get; set; }
        
        #endregion
    }
}
