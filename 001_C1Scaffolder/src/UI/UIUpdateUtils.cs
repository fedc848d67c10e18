/*
 * Adds an expression editor to generated settings panels. AdjustContentControl collects the bound
 * elements under a content control's StackPanel and, for each property flagged NeedTextEditor,
 * finds the element bound to it. It disables that element and wraps it, together with a red "(!)"
 * button, in a horizontal StackPanel placed at the element's old position. Clicking the button
 * opens PromptDialog on the property's current value and, when confirmed, passes the edited text
 * to AdjustRenderedText.
 */
namespace C1.Scaffolder.UI
{
    using C1.Web.Mvc;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    internal class UIUpdateUtils
    {
        public UIUpdateUtils()
        {
        }

        internal void AdjustContentControl(ContentControl contentControl, MVCControl controlSettings)
        {
            if (contentControl != null && controlSettings != null)
            {
                StackPanel sp = contentControl.Content as StackPanel;
                if (sp != null)
                {
                    List<DependencyObject> dependencyObjects = new List<DependencyObject>();
                    dependencyObjects = DependencyObjectHelper.GetControlsBinding(sp, new List<DependencyObject>());

                    // Only properties that need a text editor get a button; the property itself
                    // travels in the button's Tag.
                    List<KeyValuePair<string, MVCProperty>> erightProperty = controlSettings.Properties.Where(p => p.Value.NeedTextEditor).ToList();
                    for (int bindIndex = 0; bindIndex < erightProperty.Count; bindIndex++)
                    {
                        // Filter matches by the property key. For example, the key "Width" finds
                        // an element bound to a path containing ".Width".
                        UIElement uie = (UIElement)DependencyObjectHelper.Filter(dependencyObjects, erightProperty.ElementAt(bindIndex).Key);
                        if (uie != null)
                        {
                            StackPanel stack = new StackPanel();
                            stack.Orientation = Orientation.Horizontal;
                            // Because the element is disabled below, a second run over the same
                            // panel finds it disabled and adds no further button.
                            if (uie.IsEnabled)
                            {
                                // The cast expects the visual parent to be a StackPanel. The
                                // element is removed and the wrapper is inserted at the same
                                // index, so the panel's order is kept.
                                var p = (StackPanel)VisualTreeHelper.GetParent(uie);
                                if (p != null)
                                {
                                    int index = p.Children.IndexOf(uie);
                                    uie.IsEnabled = false;
                                    p.Children.RemoveAt(index);
                                    p.Children.Insert(index, stack);

                                    stack.Children.Add(uie);

                                    Button editBtn = new Button();
                                    editBtn.Content = "(!)";
                                    editBtn.Margin = new Thickness(4, 0, 0, 0);
                                    editBtn.ToolTip = C1.Scaffolder.Localization.Resources.ExpressionValueTooltip;
                                    editBtn.Tag = erightProperty.ElementAt(bindIndex).Value;
                                    editBtn.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                                    // A fully transparent background and no border leave only the
                                    // red text visible.
                                    editBtn.Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                                    editBtn.BorderThickness = new Thickness(0);
                                    editBtn.Click += new RoutedEventHandler(EditButton_Click);

                                    stack.Children.Add(editBtn);
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void EditButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                MVCProperty mvcProperty = btn.Tag as MVCProperty;
                // Tag holds the MVCProperty set in AdjustContentControl; its current value seeds
                // the prompt.
                PromptDialog prompt = new PromptDialog(mvcProperty.Value.ToString());
                var showResult = prompt.ShowDialog();
                // ShowDialog returns true only when OK set DialogResult; cancelling or closing the
                // dialog leaves the property unchanged.
                if (showResult.HasValue && showResult.Value)
                {
                    mvcProperty.AdjustRenderedText(prompt.EditedValue);
                }
            }
        }
    }
}
