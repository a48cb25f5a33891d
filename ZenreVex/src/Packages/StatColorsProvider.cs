/*
 * Groups stat font settings by position and by street, alongside one common policy; each
 * StatFontPolicy holds three FontOptions levels: Primary, Usual and Secondary.
 */
using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.Packages
{
    public class StatColorsProvider
    {
        public Dictionary<Poker.Positions, StatFontPolicy> PositionFontPolicies;
        public Dictionary<Poker.Streets, StatFontPolicy> StreetFontPolicies;
        public StatFontPolicy CommonFontPolicy;
    }
    

    public class StatFontPolicy
    {
        public FontOptions Primary;
        public FontOptions Usual;
        public FontOptions Secondary;
    }
}
