/*
 * UI element collection that reports changes through events. Add raises ItemAdded after the base
 * add, and Remove raises ItemRemoved after the element is gone. RemoveAt raises PreviewItemRemoved
 * before the removal and ItemRemoved after it, passing the same element to both.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class ObservableUIElementCollection : UIElementCollection
    {
        #region Events

        public event Action<UIElement> ItemAdded;

        /// <summary>
        /// Raised only from RemoveAt, while the element is still in the collection; Remove does not
        /// raise it.
        /// </summary>
        public event Action<UIElement> PreviewItemRemoved;

        public event Action<UIElement> ItemRemoved;

        #endregion

        #region Constructor

        public ObservableUIElementCollection(UIElement visualParent, 
                                              FrameworkElement logicalParent)
            : base(visualParent, logicalParent) { }

        #endregion

        #region Methods - public

        public override int Add(UIElement element)
        {
            int addResultIndex = base.Add(element);

            // Add and Remove raise their events only when a handler is attached.
            if (ItemAdded != null)
            {
                ItemAdded(element);
            }

            return addResultIndex;
        }

        public override void Remove(UIElement element)
        {
            base.Remove(element);

            if (ItemRemoved != null)
            {
                ItemRemoved(element);
            }
        }

        public override void RemoveAt(int index)
        {
            // Read before the removal because the index no longer points to this element
            // afterwards, and both events need it.
            UIElement elementToBeRemoved = this[index];

            if (PreviewItemRemoved != null)
            {
                PreviewItemRemoved(elementToBeRemoved);
            }

            // perform remove op
            base.RemoveAt(index);

            if (ItemRemoved != null)
            {
                ItemRemoved(elementToBeRemoved);
            }
        }

        #endregion
    }
}
