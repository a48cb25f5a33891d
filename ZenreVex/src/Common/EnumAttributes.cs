using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Display name of an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NameAttribute : Attribute
    {
        public string Name { get; }

        public NameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Short name of an enum member, as stored in the database.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AbbreviationAttribute : Attribute
    {
        public string Abbreviation { get; }

        public AbbreviationAttribute(string abbreviation)
        {
            Abbreviation = abbreviation;
        }
    }

    /// <summary>
    /// Window class name of a room's table windows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ClassNameAttribute : Attribute
    {
        public string ClassName { get; }

        public ClassNameAttribute(string className)
        {
            ClassName = className;
        }
    }

    /// <summary>
    /// Marks a room the HUD supports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SupportedAttribute : Attribute
    {
    }

    /// <summary>
    /// Hand-history converters that produce a room's histories.
    /// </summary>
    public enum HhConverters
    {
        PlanetConverter,
        KingsConverter,
        PokerMasterPrivateConverter
    }

    /// <summary>
    /// Hand-history converters a room's histories come from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HhConvertersAttribute : Attribute
    {
        public HhConverters[] HhConverters { get; }

        public HhConvertersAttribute(HhConverters[] hhConverters)
        {
            HhConverters = hhConverters;
        }
    }

    /// <summary>
    /// Side software (table captions, tools) that sends dynamic messages for a room.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SideSoftwareAttribute : Attribute
    {
        public Hud.SideSoftware[] SideSoftwares { get; }

        public SideSoftwareAttribute(Hud.SideSoftware[] sideSoftwares)
        {
            SideSoftwares = sideSoftwares;
        }
    }
}
