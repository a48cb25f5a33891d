/*
 * Builds path strings under Root, which is set to the process's current directory when the type is
 * first used.
 */
using System;
using Common;

namespace ZenreVex.Config
{
   public class Directories
   {
      public static string Root;

      public static string Config
      {
         get { return Root + "\\Config"; }
      }

      public static string Images
      {
         get { return Config + "\\Images"; }
      }

      static Directories()
      {
         Root = Environment.CurrentDirectory;
      }
   }
}
