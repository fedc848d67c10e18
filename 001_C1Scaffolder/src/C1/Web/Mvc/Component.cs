using System.ComponentModel;

namespace C1.Web.Mvc
{
    /// <summary>
    /// The design model of a control: the settings the configuration dialog edits and the view serializer writes.
    /// </summary>
    internal class Component : ISupportUpdater
    {
        public Component(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The control's name, such as "FlexGrid".
        /// </summary>
        [Browsable(false)]
        public string Name { get; private set; }

        [Browsable(false)]
        public MVCControl ParsedSetting { get; set; }

        [DefaultValue(null)]
        public string Id { get; set; }

        [DefaultValue(null)]
        public string Width { get; set; }

        [DefaultValue(null)]
        public string Height { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
