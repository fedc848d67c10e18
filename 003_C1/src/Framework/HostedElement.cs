using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// Provides element of custom Framework Element model implementation which is hosted by <see cref="Control"/>.
    /// </summary>
    /// <seealso cref="System.ComponentModel.ISite" />
    public class HostedElement : BasePanel, ISite
    {
        private readonly Control _host;

        /// <summary>
        /// Initializes a new instance of the <see cref="HostedElement"/> class.
        /// </summary>
        /// <param name="host">The host for element to be created.</param>
        public HostedElement(Control host)
        {
            _host = host;
        }

        /// <summary>
        /// Gets or sets element to be hosted.
        /// </summary>
        /// <value>
        /// Element to be hosted.
        /// </value>
        public Element Element
        {
            get
            {
                // The hosted element is always the first child; with no children this returns
                // null.
                return HasChildren ? Children[0] : null;
            }
            set
            {
                // Assigning the current element again does nothing, so it is not removed and
                // re-added.
                if (ReferenceEquals(value, Element))
                    return;

                // Clearing before adding keeps at most one child. Assigning null leaves the panel
                // empty.
                Children.Clear();
                if (value != null)
                    Children.Add(value);
            }
        }

        #region ISite
        /// <summary>
        /// The host control stands as the component and lends its container. No name, no services,
        /// and never design mode.
        /// </summary>
        IComponent ISite.Component => _host;
        IContainer ISite.Container => _host.Container;
        bool ISite.DesignMode => false;
        string ISite.Name { get => null; set { } }
        object IServiceProvider.GetService(Type serviceType) => null;
        #endregion
    }
}
