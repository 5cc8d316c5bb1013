/*
 * Compares strings without regard to case by lowercasing both sides. Two nulls count as equal, and
 * a null hashes to 0.
 */
namespace Utils
{
   using System;
   using System.Collections.Generic;

   class CaseInsensitiveEqualityComparer : System.Collections.Generic.IEqualityComparer<string>
   {
      public bool Equals(string x, string y)
      {
         if( x?.ToLower() == y?.ToLower() ) { return true; }
         else return false;
      }

      public int GetHashCode(string obj)
      {
         // The hash is taken from the same lowercased form so that it agrees with Equals.
         return obj == null ? 0 : obj.ToLower().GetHashCode();
      }
   }
}
