using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata;

namespace C1.WPF.Core.DesignTools
{
    /// <summary>
    /// Base of the DesignTools attribute tables: the designer reads <see cref="AttributeTable"/>, which runs the derived
    /// table's <see cref="AttributeTableHook"/> on a new <see cref="Builder"/>. Types are named by their full names.
    /// </summary>
    public abstract class ProvideAttributeTableBase : IProvideAttributeTable
    {
        /// <summary>
        /// The builder the hook adds attributes to.
        /// </summary>
        protected AttributeTableBuilder Builder { get; private set; }

        /// <summary>
        /// Gets a new table with the attributes the derived table adds.
        /// </summary>
        public AttributeTable AttributeTable
        {
            get
            {
                Builder = new AttributeTableBuilder();
                AttributeTableHook();
                return Builder.CreateTable();
            }
        }

        /// <summary>
        /// Adds the table's attributes through <see cref="Builder"/>.
        /// </summary>
        protected abstract void AttributeTableHook();
    }
}
