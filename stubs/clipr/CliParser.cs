// Stand-in for the clipr command-line parser library (not served on NuGet): CliParser<T>.StrictParse and
// clipr.Core.ParserExit as 006_DatabaseMigrator calls them. Own code, written from its callers: it fills the options
// object from the attributes on its properties, prints help for -h/--help (then throws ParserExit), and on a bad
// command line prints the usage and the error to stderr and exits with code 2.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace clipr.Core
{
    /// <summary>Thrown when the parser has done all the program asked for (help printed).</summary>
    public class ParserExit : Exception
    {
    }
}

namespace clipr
{
    public class CliParser<T> where T : class
    {
        private readonly T _options;

        public CliParser(T options)
        {
            _options = options;
        }

        private static (PropertyInfo Property, TAttribute Attribute)[] Arguments<TAttribute>() where TAttribute : Attribute =>
            typeof(T).GetProperties()
                .Select(p => (p, p.GetCustomAttribute<TAttribute>()))
                .Where(a => a.Item2 != null)
                .ToArray();

        public void StrictParse(string[] args)
        {
            try
            {
                Parse(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(Usage());
                Console.Error.WriteLine("error: " + e.Message);
                Environment.Exit(2);
            }
        }

        private void Parse(string[] args)
        {
            var named = Arguments<NamedArgumentAttribute>();
            var positional = Arguments<PositionalArgumentAttribute>().OrderBy(a => a.Attribute.Index).ToArray();
            var given = 0;
            foreach (var arg in args)
            {
                if (arg == "-h" || arg == "--help")
                {
                    Console.WriteLine(Help());
                    throw new Core.ParserExit();
                }
                if (arg.StartsWith("--"))
                    Apply(named.FirstOrDefault(a => a.Attribute.LongName == arg.Substring(2)), arg);
                else if (arg.StartsWith("-") && arg.Length > 1)
                    foreach (var letter in arg.Substring(1))
                        Apply(named.FirstOrDefault(a => a.Attribute.ShortName == letter), "-" + letter);
                else if (given < positional.Length)
                    Store(positional[given++], arg);
                else
                    throw new ArgumentException($"unrecognized argument: {arg}");
            }
            if (given < positional.Length)
                throw new ArgumentException("missing required argument: " + string.Join(" ",
                    positional.Skip(given).Select(a => a.Attribute.MetaVar)));
        }

        private void Apply((PropertyInfo Property, NamedArgumentAttribute Attribute) argument, string given)
        {
            if (argument.Property == null)
                throw new ArgumentException($"unrecognized argument: {given}");
            // Only Count and StoreTrue act as in clipr here. Any other action also sets the
            // property to true, and a named argument never takes a value, unlike clipr, whose
            // Store action reads the value that follows the flag.
            if (argument.Attribute.Action == ParseAction.Count)
                argument.Property.SetValue(_options, (int) argument.Property.GetValue(_options) + 1);
            else
                argument.Property.SetValue(_options, true);
        }

        private void Store((PropertyInfo Property, PositionalArgumentAttribute Attribute) argument, string value)
        {
            var converter = TypeDescriptor.GetConverter(argument.Property.PropertyType);
            try
            {
                argument.Property.SetValue(_options, converter.ConvertFromInvariantString(value));
            }
            catch (Exception)
            {
                throw new ArgumentException(
                    $"{argument.Attribute.MetaVar}: '{value}' is not a valid {argument.Property.PropertyType.Name}");
            }
        }

        private static string Usage()
        {
            var usage = new StringBuilder("Usage: " + Assembly.GetEntryAssembly().GetName().Name + " [-h]");
            foreach (var (_, a) in Arguments<NamedArgumentAttribute>())
                usage.Append(a.ShortName.HasValue ? $" [-{a.ShortName}]" : $" [--{a.LongName}]");
            foreach (var (_, a) in Arguments<PositionalArgumentAttribute>().OrderBy(a => a.Attribute.Index))
                usage.Append(" " + a.MetaVar);
            return usage.ToString();
        }

        private static string Help()
        {
            var help = new StringBuilder(Usage()).AppendLine().AppendLine();
            var description = typeof(T).GetCustomAttribute<ApplicationInfoAttribute>()?.Description;
            if (description != null)
                help.AppendLine(description).AppendLine();
            help.AppendLine("Positional Arguments:");
            foreach (var (_, a) in Arguments<PositionalArgumentAttribute>().OrderBy(a => a.Attribute.Index))
                help.AppendLine($"  {a.MetaVar,-24}{a.Description}");
            help.AppendLine().AppendLine("Optional Arguments:");
            help.AppendLine($"  {"-h, --help",-24}Show this help and exit.");
            foreach (var (_, a) in Arguments<NamedArgumentAttribute>())
                help.AppendLine($"  {(a.ShortName.HasValue ? $"-{a.ShortName}, " : "") + "--" + a.LongName,-24}{a.Description}");
            return help.ToString().TrimEnd();
        }
    }
}
