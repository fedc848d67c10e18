/*
 * Removes every child of an element after disposing each child's style.
 */
using C1.Framework;

namespace C1.Win.Input
{
    static class ElementEx
    {
        internal static void ClearChildren(this Element element)
        {
            // The styles are disposed first, while the children can still be reached through the
            // collection.
            foreach (var child in element.Children)
            {
                ((Element)child).Style?.Dispose();
            }
            element.Children?.Clear();
        }
    }
}
