/*
 * Evaluates boolean expression strings with NCalc and keeps each result under the exact input
 * text. The literals "True" and "False" return at once without using the caches. Other text is
 * lowercased before it is evaluated, but the original string stays the cache key.
 */
using System;
using System.Collections.Generic;


namespace ZenreVex
{
  public class HandStrengthExpressionHelper
  {
    public static Dictionary<string, bool> ShortCache;
    public static Dictionary<string, bool> LongCache;

    public static bool Evaluate(string expression)
    {
      if (expression == "True")
        return true;

      if (expression == "False")
        return false;

      // Splits work by length: a 25-character expression goes to ShortCache and a 26-character one
      // to LongCache, and each cache has its own lock.
      if (expression.Length <= 25)
      {
        bool flag;
        lock (ShortCache)
        {
          // Checked under the lock so two threads evaluating the same text add it only once,
          // since Add throws on a duplicate key.
          if (!ShortCache.TryGetValue(expression, out flag))
          {
            // NoCache turns off NCalc's own caching, so memoizing happens only in these
            // dictionaries.
            flag = Convert.ToBoolean(new NCalc.Expression(expression.ToLower(), NCalc.EvaluateOptions.NoCache).Evaluate());
            ShortCache.Add(expression, flag);
          }
          return flag;
        }
      }
      else
      {
        bool flag;
        lock (LongCache)
        {
          if (!LongCache.TryGetValue(expression, out flag))
          {
            flag = Convert.ToBoolean(new NCalc.Expression(expression.ToLower(), NCalc.EvaluateOptions.NoCache).Evaluate());
            LongCache.Add(expression, flag);
          }
          return flag;
        }
      }
    }

    /// <summary>
    /// Runs before the first Evaluate call, so the locked dictionaries are never null.
    /// </summary>
    static HandStrengthExpressionHelper()
    {
      ShortCache = new Dictionary<string, bool>();
      LongCache = new Dictionary<string, bool>();
    }
  }
}
