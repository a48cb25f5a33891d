using System;

namespace Common
{
    /// <summary>
    /// Names the view model class that edits the marked model class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelAttribute : Attribute
    {
        public ViewModelAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }
    }

    /// <summary>
    /// Marks a model class whose editing view is built automatically from its view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoViewAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a class as a settings (config) class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a field that is tested on the initial state of a hand.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InitialAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a field that is tested on the current (dynamic) state of a hand.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DynamicAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a field that is left out of generated descriptions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DescriptionIgnoreAttribute : Attribute
    {
    }
}
