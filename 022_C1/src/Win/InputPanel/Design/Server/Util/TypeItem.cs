/*
 * Maps the panel's NewItemType values to the concrete item classes that the collection editor
 * creates. GetTypes converts a whole sequence for CreateNewItemTypes. A TypeItem instance bundles
 * one value with its class, its enum name and the image from C1InputPanelDesigner.GetItemImage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace C1.Win.InputPanel.Design.Server.Util
{
    struct TypeItem
    {
        /// <summary>
        /// All four properties are filled here once and are read-only afterwards. TypeName is the
        /// enum member's name, so InputButton gives "InputButton".
        /// </summary>
        public TypeItem(NewItemType itemType)
        {
            ItemType = itemType;
            Type = GetType(ItemType);
            TypeName = ItemType.ToString();
            TypeImage = C1InputPanelDesigner.GetItemImage(itemType);
        }

        public NewItemType ItemType { get; }

        public Image TypeImage { get; }

        public string TypeName { get; }

        public Type Type { get; }

        /// <summary>
        /// Each case returns one fixed class; any value without a case, including an undefined
        /// number cast to the enum, gives null.
        /// </summary>
        public static Type GetType(NewItemType itemType)
        {
            switch (itemType)
            {
                case NewItemType.InputButton:
                    return typeof(InputButton);
                case NewItemType.InputCheckBox:
                    return typeof(InputCheckBox);
                case NewItemType.InputComboBox:
                    return typeof(InputComboBox);
                case NewItemType.InputControlHost:
                    return typeof(InputControlHost);
                case NewItemType.InputDataNavigator:
                    return typeof(InputDataNavigator);
                case NewItemType.InputDateTimePicker:
                    return typeof(InputDatePicker);
                case NewItemType.InputGroupHeader:
                    return typeof(InputGroupHeader);
                case NewItemType.InputHTMLLabel:
                    return typeof(InputHtmlLabel);
                case NewItemType.InputImage:
                    return typeof(InputImage);
                case NewItemType.InputLabel:
                    return typeof(InputLabel);
                case NewItemType.InputMaskedTextBox:
                    return typeof(InputMaskedTextBox);
                case NewItemType.InputMenu:
                    return typeof(InputMenu);
                case NewItemType.InputMeter:
                    return typeof(InputNumericBox);
                case NewItemType.InputOption:
                    return typeof(InputOption);
                case NewItemType.InputProgressBar:
                    return typeof(InputProgressBar);
                case NewItemType.InputRadioButton:
                    return typeof(InputRadioButton);
                case NewItemType.InputSeparator:
                    return typeof(InputSeparator);
                case NewItemType.InputSplitButton:
                    return typeof(InputSplitButton);
                case NewItemType.InputTextBox:
                    return typeof(InputTextBox);
                case NewItemType.InputTimePicker:
                    return typeof(InputTimePicker);
                case NewItemType.InputTrackBar:
                    return typeof(InputTrackBar);
                default:
                    return null;
            }
        }

        public static IEnumerable<Type> GetTypes(IEnumerable<NewItemType> itemTypes)
        {
            // A null or empty sequence returns null, not an empty list. Otherwise there is one
            // entry per input, in order, so [InputButton, InputLabel] becomes
            // [typeof(InputButton), typeof(InputLabel)]. The sequence is enumerated twice, once by
            // Count and once by the loop.
            if (itemTypes == null || itemTypes.Count() == 0)
                return null;

            var result = new List<Type>();
            foreach (var itemType in itemTypes)
            {
                result.Add(GetType(itemType));
            }

            return result;
        }
    }
}
