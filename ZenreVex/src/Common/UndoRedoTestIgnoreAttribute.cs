using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a property that undo/redo checks leave out when they compare a view model's states.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UndoRedoTestIgnoreAttribute : Attribute
    {
    }
}
