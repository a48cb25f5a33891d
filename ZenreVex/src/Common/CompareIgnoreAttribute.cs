using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a property that object comparisons leave out (given to CompareLogic's AttributesToIgnore).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CompareIgnoreAttribute : Attribute
    {
    }
}
