/*
 * Finds WPF elements that take part in data binding and picks the one tied to a named property.
 * GetControlsBinding walks the logical tree depth-first. It collects every element whose type name
 * is ComboBox, plus any other element that has a binding on a dependency property reported by its
 * markup object. Filter then scans that list in order and returns the first ComboBox whose items
 * source type name contains ".Name[]", or the first other element with a Binding path containing
 * ".Name".
 */
namespace C1.Scaffolder.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup.Primitives;

    public static class DependencyObjectHelper
    {
        /// <summary>
        /// The sources list is filled in place and a copy is returned. Each child is searched with
        /// a fresh list whose results are appended after the parent, so the result is in pre-order.
        /// </summary>
        public static List<DependencyObject> GetControlsBinding(DependencyObject dependencyObject, List<DependencyObject> sources)
        {
            // Matches on the runtime type's short name, so any type named ComboBox is collected
            // whether bound or not.
            if (dependencyObject.GetType().Name.Equals("ComboBox"))
            {
                sources.Add(dependencyObject);
            }
            else
            {
                List<DependencyProperty> dependencyProperties = new List<DependencyProperty>();
                dependencyProperties.AddRange(MarkupWriter.GetMarkupObjectFor(dependencyObject).Properties
                        .Where(x => x.DependencyProperty != null).Select(x => x.DependencyProperty).ToList());
                dependencyProperties.AddRange(MarkupWriter.GetMarkupObjectFor(dependencyObject).Properties.Where(x => x.IsAttached && x.DependencyProperty != null).Select(x => x.DependencyProperty).ToList());
                List<BindingBase> bindings = dependencyProperties.Select(x => BindingOperations.GetBindingBase(dependencyObject, x)).Where(x => x != null).ToList();
                if (bindings != null && bindings.Count > 0)
                {
                    sources.Add(dependencyObject);
                }
            }

            // Only DependencyObject children are followed; other logical children, such as plain
            // strings, are skipped.
            List<DependencyObject> activeControls = LogicalTreeHelper.GetChildren(dependencyObject).OfType<DependencyObject>().ToList();
            if (activeControls.Count == 0)
            {
                return sources.ToList();
            }

            foreach (DependencyObject activeDependencyObject in activeControls)
            {
                sources.AddRange(GetControlsBinding(activeDependencyObject, new List<DependencyObject>()));
            }

            return sources.ToList();
        }

        public static DependencyObject Filter(List<DependencyObject> source, string propertyName)
        {
            Predicate<Binding> bindingMatches = (Binding binding) =>
            {
                // Example: for propertyName "Header", the path "Settings.Header" matches, and so
                // does "Settings.HeaderStyle" because this is a substring test. A bare path
                // "Header" with no dot does not match.
                return binding != null && binding.Path != null && binding.Path.Path != null && binding.Path.Path.Contains("." + propertyName);
            };

            Predicate<System.Windows.Controls.ComboBox> comboBinding = (System.Windows.Controls.ComboBox cbb) =>
            {
                // Tests the ItemsSource type's full name. For example, an array of type Ns.Column
                // has the full name "Ns.Column[]", which matches propertyName "Column".
                return cbb != null && cbb.ItemsSource != null && cbb.ItemsSource.GetType().FullName.Contains("." + propertyName + "[]");
            };

            for (int i = 0; i < source.Count; i++)
            {
                DependencyObject item = source[i];

                if (item is System.Windows.Controls.ComboBox)
                {
                    if (comboBinding(item as System.Windows.Controls.ComboBox))
                    {
                        return item;
                    }

                    // A ComboBox that fails the items-source test is skipped without its own
                    // bindings being checked.
                    continue;
                }

                List<DependencyProperty> dependencyProperties = new List<DependencyProperty>();
                dependencyProperties.AddRange(MarkupWriter.GetMarkupObjectFor(item).Properties
                        .Where(x => x.DependencyProperty != null).Select(x => x.DependencyProperty).ToList());
                dependencyProperties.AddRange(MarkupWriter.GetMarkupObjectFor(item).Properties.Where(x => x.IsAttached && x.DependencyProperty != null).Select(x => x.DependencyProperty).ToList());
                List<BindingBase> bindings = dependencyProperties.Select(x => BindingOperations.GetBindingBase(item, x)).Where(x => x != null).ToList();

                foreach (BindingBase bb in bindings)
                {
                    // Only Binding is tested; MultiBinding and PriorityBinding entries never
                    // match.
                    if (bb is Binding)
                    {
                        if (bindingMatches(bb as Binding))
                        {
                            return item;
                        }
                    }
                }
            }

            // Null when nothing matches, including when the list is empty.
            return null;
        }
    }
}
