/*
 * Holds three flags and gives them value equality, so two instances with the same flags compare
 * equal and hash alike as keys.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    public class HitCaseOpp : IEquatable<HitCaseOpp>
    {
        public bool Hit;
        public bool Case;
        public bool Opp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(HitCaseOpp other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Hit == other.Hit && Case == other.Case && Opp == other.Opp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact same runtime type means a subclass instance never equals a base
            // instance, which keeps Equals symmetric.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((HitCaseOpp) obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            unchecked
            {
                // Each bool hashes to 1 or 0, and each step multiplies by 397 and XORs in the next
                // flag. Unchecked lets overflow wrap, so all-true gives (396*397)^1 = 157213.
                var hashCode = Hit.GetHashCode();
                hashCode = (hashCode * 397) ^ Case.GetHashCode();
                hashCode = (hashCode * 397) ^ Opp.GetHashCode();
                return hashCode;
            }
        }
    }
}
