/*
 * Hosts the modal dialog where a control's scaffolding options are edited against a view model
 * passed in as DataContext. The constructor subscribes to view-model events that refresh the OK
 * button's enabled binding and the tab list, and hooks a one-time font shrink for the control name
 * label. Pages loaded in a Frame receive the same DataContext, and the Frame keeps no back
 * history. OK may first ask for confirmation before closing with a true result.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using C1.Scaffolder.Models;
using System.Windows.Media;
using C1.Web.Mvc;
using C1.Scaffolder.Localization;
using System.Windows.Navigation;

namespace C1.Scaffolder.UI
{
    /// <summary>
    /// Interaction logic for ControlConfigurationWindow.xaml
    /// </summary>
    public partial class ControlConfigurationWindow : Window
    {

        /// <summary>
        /// Descriptor for Label.Content, kept so the handler can detach itself after its first run.
        /// </summary>
        DependencyPropertyDescriptor dp;
        EventHandler controlName_handler;

        internal ControlConfigurationWindow(ComponentOptionsModel viewModel)
        {
            // Every start (insert, update, Add > New Scaffolded Item) configures its control here, so the
            // trial is checked, and its nag shown, before the dialog opens.
            C1.Util.Licensing.ProviderInfo.Validate(typeof(C1ScaffolderCodeGeneratorFactory), this);
            InitializeComponent();
            // With these gestures cleared and back entries removed on navigation, the keyboard
            // cannot move the Frame back or forward.
            NavigationCommands.BrowseBack.InputGestures.Clear();
            NavigationCommands.BrowseForward.InputGestures.Clear();

            DataContext = viewModel;
            viewModel.IsValidChanged += ViewModel_IsValidChanged;
            // Only data-bound models expose a bound state that changes which tabs apply.
            if(viewModel is DataBoundOptionsModel)
            {
                ((DataBoundOptionsModel)viewModel).ItemsBoundControl.IsBoundChanged += ViewModel_IsBoundChanged;
            }
            viewModel.SelectedControllerChanged += ViewModel_SelectedControllerChanged;
            viewModel.SelectedActionChanged += ViewModel_SelectedActionChanged;

            // Add a dependency property descriptor for the Content property on labelname
            dp = DependencyPropertyDescriptor.FromProperty(ContentProperty, typeof(Label));

            // Add a value changed event handler to the Content property
            controlName_handler = new EventHandler(MeasureString);
            dp.AddValueChanged(controlName, controlName_handler);
        }

        //Method handles the change of font size depending on word length
        void MeasureString(object obj, EventArgs args)
        {
            // Runs once: the handler removes itself below, so only the first Content change
            // resizes the label.
            string candidate = controlName.Content.ToString();
            Typeface typeface = new Typeface(controlName.FontFamily, controlName.FontStyle, controlName.FontWeight, controlName.FontStretch);
            FormattedText formattedText = null;
            double fontSize = controlName.FontSize;
            // Usable text width, e.g. Width 200, borders 1 and 1, margins 5 and 5 gives 188. If
            // Width is NaN (auto), the comparison below is false and the font is left unchanged.
            double width = controlName.Width
                                    - controlName.BorderThickness.Left
                                    - controlName.BorderThickness.Right
                                    - controlName.Margin.Left
                                    - controlName.Margin.Right;
            // Shrinks the font by 0.5 per pass until the measured text is no wider than the usable
            // width.
            while (true)
            {
                formattedText = new FormattedText(
                 candidate,
                 CultureInfo.CurrentCulture,
                 FlowDirection.LeftToRight,
                 typeface,
                 fontSize,
                 Brushes.Black);

                if (!(formattedText.Width > width)) break;
                fontSize -= .5;
            }
            controlName.FontSize=fontSize;

            // Cleanup
            formattedText = null;
            typeface = null;
            candidate = null;

            // Remove the value changed event handler from the Content property
            dp.RemoveValueChanged(controlName, controlName_handler);

            // Cleanup
            controlName_handler = null;
            dp = null;
        }
        void MeasureString(string candidate)
        {
        }

        private void ViewModel_SelectedActionChanged(object sender, EventArgs e)
        {
            UpdateButtonOk();
        }

        private void ViewModel_SelectedControllerChanged(object sender, EventArgs e)
        {
            UpdateButtonOk();
        }

        private void ViewModel_IsBoundChanged(object sender, EventArgs e)
        {
            // Refreshing the default view re-applies its filter and sort to the tab items after
            // the bound state changes.
            CollectionViewSource.GetDefaultView(TabControl.Items).Refresh();

        }

        private void ViewModel_IsValidChanged(object sender, EventArgs e)
        {
            UpdateButtonOk();
        }

        /// <summary>
        /// Forces ButtonOk.IsEnabled to re-read its binding source; the null check covers the case
        /// where no binding is set.
        /// </summary>
        private void UpdateButtonOk()
        {
            var be = ButtonOk.GetBindingExpression(IsEnabledProperty);
            be?.UpdateTarget();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            ControlOptionsModel _viewModel = DataContext as ControlOptionsModel;
            // Only when not inserting on a code page and the controller already exists does OK ask
            // first; choosing No leaves the dialog open.
            if (_viewModel != null && !_viewModel.IsInsertOnCodePage && _viewModel.ControllerExist())
            {
                MessageBoxResult result = MessageBox.Show(
                                   string.Format(CultureInfo.CurrentCulture, global::C1.Scaffolder.Localization.Resources.ControllerExistWarning, _viewModel.ControllerName),
                                   "VelteNor MVC Scaffolder",
                                   MessageBoxButton.YesNo);

                if (result == MessageBoxResult.Yes)
                {
                    // Setting DialogResult closes the dialog and returns this value to its
                    // ShowDialog caller.
                    this.DialogResult = true;
                }
            }
            else
            {
                this.DialogResult = true;
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        void Frame_LoadCompleted(object sender, NavigationEventArgs e)
        {
            Frame frame = sender as Frame;
            if (frame == null)
                return;
            var content = frame.Content as FrameworkElement;
            if (content == null)
                return;
            // Frame content does not inherit the window's DataContext, so it is assigned when each
            // page loads.
            content.DataContext = this.DataContext;

            UIUpdateUtils uiUpdateUtils = new UIUpdateUtils();
            ControlOptionsModel _viewModel = DataContext as ControlOptionsModel;
            var updatable = _viewModel.Component as ISupportUpdater;
            // A component with parsed settings is being updated, so the button is relabelled and
            // the page's controls are adjusted to those settings.
            if (updatable != null && updatable.ParsedSetting != null)
            {
                this.ButtonOk.Content = global::C1.Scaffolder.Localization.Resources.UpdateButtonText;
                uiUpdateUtils.AdjustContentControl(content as ContentControl, updatable.ParsedSetting);
            }
        }

        void Frame_Navigated(object sender, NavigationEventArgs e)
        {
            Frame frame = sender as Frame;
            if (frame == null)
            {
                return;
            }

            // Drops the journal entry for the previous page, so no back history builds up.
            frame.NavigationService.RemoveBackEntry();
        }
    }
}
