// Stand-in for the clipr command-line parser library (not served on NuGet): the attributes and the action enum that
// 006_DatabaseMigrator's Options class uses, nothing more. Own code, written from its callers.
using System;

namespace clipr
{
    /// <summary>What a named argument does each time it is given.</summary>
    public enum ParseAction
    {
        /// <summary>Counts how often the flag is given (<c>-vvv</c> is 3).</summary>
        Count,
        /// <summary>Sets the bool property to true.</summary>
        StoreTrue,
    }

    /// <summary>Text for the help page.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationInfoAttribute : Attribute
    {
        public string Description { get; set; }
    }

    /// <summary>A required argument taken by its place among the non-option arguments.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PositionalArgumentAttribute : Attribute
    {
        public PositionalArgumentAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; }
        public string MetaVar { get; set; }
        public string Description { get; set; }
    }

    /// <summary>An option given as <c>-x</c> (several may share one dash) or as <c>--long-name</c>.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NamedArgumentAttribute : Attribute
    {
        public NamedArgumentAttribute(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public NamedArgumentAttribute(string longName)
        {
            LongName = longName;
        }

        public char? ShortName { get; }
        public string LongName { get; }
        public ParseAction Action { get; set; }
        public string Description { get; set; }
    }
}
