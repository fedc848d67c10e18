namespace C1.Win.InputPanel.Design.Server.Util
{
    /// <summary>
    /// The kinds of item the collection editor offers to add to an input panel.
    /// </summary>
    enum NewItemType
    {
        InputButton,
        InputCheckBox,
        InputComboBox,
        InputControlHost,
        InputDataNavigator,
        InputDateTimePicker,
        InputGroupHeader,
        InputHTMLLabel,
        InputImage,
        InputLabel,
        InputMaskedTextBox,
        InputMenu,
        InputMeter,
        InputOption,
        InputProgressBar,
        InputRadioButton,
        InputSeparator,
        InputSplitButton,
        InputTextBox,
        InputTimePicker,
        InputTrackBar
    }
}
