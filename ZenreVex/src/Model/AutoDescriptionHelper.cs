using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Documents;

namespace ZenreVex.Model
{
    /// <summary>
    /// Plain-text descriptions of filter parameters and ranges built from their names: a
    /// Left/Right pair becomes one range line, a flag becomes its name or "Not" and its name.
    /// </summary>
    public static class AutoDescriptionHelper
    {
        public static IEnumerable<Run> GetDescription<T>(Dictionary<T, double> pars, Func<T, string> getName) where T : struct, Enum
        {
            // Ordered by enum value, which sets the order of the lines.
            foreach (var par in pars.Keys.OrderBy(x => x))
            {
                var name = par.ToString();
                // A Right whose Left exists is skipped, so the pair yields one line, written when
                // the Left comes up.
                if (name.EndsWith("Right") && pars.Keys.Any(x => x.ToString() == name.Substring(0, name.Length - 5) + "Left"))
                    continue;

                // A key without a Left or Right suffix is a flag: value 1 gives its name, any
                // other value "Not " and its name.
                if (name.EndsWith("Left") || name.EndsWith("Right"))
                {
                    var baseName = name.EndsWith("Left") ? name.Substring(0, name.Length - 4) : name.Substring(0, name.Length - 5);
                    // A missing Left becomes 0 and a missing Right becomes +infinity, so a single
                    // bound leaves the other end open.
                    var left = pars.Where(x => x.Key.ToString() == baseName + "Left").Select(x => (double?)x.Value).FirstOrDefault() ?? 0;
                    var right = pars.Where(x => x.Key.ToString() == baseName + "Right").Select(x => (double?)x.Value).FirstOrDefault() ?? double.PositiveInfinity;
                    yield return new Run(new Range(left, right).GetDescription(SplitWords(baseName), 2));
                }
                else
                    yield return new Run((pars[par] == 1 ? null : "Not ") + getName(par));
            }
        }

        public static string GetDescription(ActionParameters par)
        {
            return SplitWords(par.ToString());
        }

        public static string GetRangeDescription(Range range, string fieldName, Type ownerType)
        {
            // "Range" is removed wherever it appears in the field name.
            return range.GetDescription(SplitWords(fieldName.Replace("Range", "")), 2);
        }

        private static string SplitWords(string name)
        {
            // Inserts a space between a lower-case letter or digit and a capital: "AmountInBB"
            // gives "Amount In BB".
            return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }
    }
}
