/*
 * Holds syntax word lists for the expression editor in four groups: functions, fields, constants
 * and operators. Each group is a mutable list of strings with its own Enabled flag, and two more
 * flags cover integer and string literals. These classes only store the values.
 */
using System.Collections.Generic;

namespace C1.Win.ExpressionEditor.UI
{
    internal class SyntaxList
    {
        private List<string> _list;
        private bool _enabled;

        public SyntaxList()
        {
            _list = new List<string>();
            // New lists start enabled.
            _enabled = true;
        }

        /// <summary>
        /// Returns the live list, so callers add and remove entries directly; there is no setter.
        /// </summary>
        public List<string> Items
        {
            get { return _list; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }

    internal class SyntaxSettings
    {
        private SyntaxList _functions;
        private SyntaxList _fields;
        private SyntaxList _constants;
        private SyntaxList _operators;
        /// <summary>
        /// The constructor does not set these two flags, so both start false.
        /// </summary>
        private bool _enableStrings;
        private bool _enableIntegers;

        /// <summary>
        /// All four lists are created here and have no setters, so they are never null.
        /// </summary>
        public SyntaxSettings()
        {
            _functions = new SyntaxList();
            _fields = new SyntaxList();
            _constants = new SyntaxList();
            _operators = new SyntaxList();
        }

        public SyntaxList Functions
        {
            get { return _functions; }
        }

        public SyntaxList Fields
        {
            get { return _fields; }
        }

        public SyntaxList Constants
        {
            get { return _constants; }
        }

        public SyntaxList Operators
        {
            get { return _operators; }
        }

        public bool EnableIntegers
        {
            get { return _enableIntegers; }
            set { _enableIntegers = value; }
        }

        public bool EnableStrings
        {
            get { return _enableStrings; }
            set { _enableStrings = value; }
        }
    }
}
