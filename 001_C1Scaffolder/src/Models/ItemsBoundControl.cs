using System;
using C1.Scaffolder.Models.Input;

namespace C1.Scaffolder.Models
{
    /// <summary>
    /// Whether a control shows the items of a model type, and which.
    /// </summary>
    internal class ItemsBoundControl
    {
        bool _isBound;

        public bool IsBound
        {
            get { return _isBound; }
            set
            {
                _isBound = value;
                IsBoundChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ModelTypeDescription ModelType { get; set; }

        public event EventHandler IsBoundChanged;
    }
}
