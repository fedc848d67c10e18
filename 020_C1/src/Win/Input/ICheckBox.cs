/*
 * Internal check box contract that combines two- or three-state checking, appearance, check
 * alignment and auto-check. It adds data binding through a source, member and data type, plus
 * Value and TranslateValues.
 */
using C1.Win.Input.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

#nullable disable
namespace C1.Win.Input
{
    internal interface ICheckBox
    {
        bool ThreeState { get; set; }

        CheckState CheckState { get; set; }

        bool Checked { get; set; }

        ContentAlignment CheckAlign { get; set; }

        Appearance Appearance { get; set; }

        bool AutoCheck { get; set; }

        object DataSource { get; set; }

        string DataMember { get; set; }

        Type DataType { get; set; }

        bool DisableOnNoData { get; set; }

        object Value { get; set; }

        /// <exclude />
        TranslateValues TranslateValues { get; }
    
        /// <summary>
        /// Checked, CheckState and Value each have their own change event, so subscribe to the one
        /// that matches the property being read.
        /// </summary>
        event EventHandler CheckedChanged;

        event EventHandler CheckStateChanged;

        event MouseEventHandler MouseDoubleClick;

        event EventHandler AppearanceChanged;
        
        event EventHandler DoubleClick;
        
        event EventHandler ValueChanged;
    }
}
