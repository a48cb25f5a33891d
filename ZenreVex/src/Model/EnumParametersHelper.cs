/*
 * Gives subclasses typed reads over a dictionary keyed by an enum. Absent keys become null, values
 * near 1 become true, and left/right key pairs become a Range with 0 and infinity filling in a
 * missing bound.
 */
using Common;
using System;
using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class EnumParametersHelper<T>
    {
        protected readonly Dictionary<T, double> Pars;

        public EnumParametersHelper(Dictionary<T, double> pars) 
            => Pars = pars;

        protected bool? GetBool(T par)
        {
            // Uses a tolerance rather than an exact match, so 0.9999995 counts as true and 0 or 2
            // count as false.
            if (Pars.TryGetValue(par, out double d))
                return d.IsAlmostEqual(1, 1e-06);

            return null;
        }

        protected Range GetRange(T parLeft, T parRight)
        {
            // Only the case with both keys missing gives null. One key is enough to build a Range.
            if (!Pars.ContainsKey(parLeft) && !Pars.ContainsKey(parRight))
                return null;
                        
            return new Range(
                (GetDouble(parLeft) ?? 0),
                (GetDouble(parRight) ?? double.PositiveInfinity)
                );
        }

        protected double? GetDouble(T par)
        {
            if (Pars.TryGetValue(par, out double d))
                return d;

            return null;
        }
        
    }
}
