using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.Model
{
    /// <summary>
    /// The filter's description as text.
    /// </summary>
    public partial class Filter
    {
        /// <summary>
        /// The name and description; with withActions (and the auto description not hidden), each
        /// street's actions, one per line.
        /// </summary>
        public TextBlock GetDescriptionView(bool withActions)
        {
            var config = ConfigFilterDescription.I;
            var tb = new TextBlock();
            tb.Inlines.Add(new Run(Name).WithFontOptions(config.Header1));
            // The description line appears only when it is not empty.
            if (!string.IsNullOrEmpty(Description))
            {
                tb.Inlines.Add(new LineBreak());
                tb.Inlines.Add(new Run(Description).WithFontOptions(config.DetailsFont));
            }
            // A hidden auto description leaves out the actions even when withActions is set.
            if (!withActions || IsAutoDescriptionHidden)
                return tb;

            // Only streets with at least one action, in street order.
            foreach (var street in Streets.Where(x => x.ActionRows.Any(r => r.Actions.Count > 0)).OrderBy(x => x.Street))
            {
                tb.Inlines.Add(new LineBreak());
                tb.Inlines.Add(new Run(street.Street.ToString().ToUpper()).WithFontOptions(config.Header1));
                // Each action may give several inlines; each goes on its own line.
                foreach (var inline in street.ActionRows.SelectMany(x => x.Actions).SelectMany(x => x.GetDescriptionInlines()))
                {
                    tb.Inlines.Add(new LineBreak());
                    tb.Inlines.Add(inline);
                }
            }
            return tb;
        }
    }
}
