namespace Utils
{
   using System;
   using System.Collections.Generic;

   /// <summary>
   /// Compares whole strings after lowercasing; no word stemming is done.
   /// </summary>
   public class CaseInsensitiveRootWordEqualityComparer : System.Collections.Generic.IEqualityComparer<string>
   {
      /// <summary>
      /// considered equal if the words are the same. 
      /// case insensitive.
      /// </summary>
      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <returns></returns>
      public bool Equals(string x, string y)
      {
         if( x?.ToLower() == y?.ToLower() ) { return true; }
         return false;
      }

      public int GetHashCode(string obj)
      {
         // Hashing the lowercased text keeps equal strings consistent; null hashes to 0.
         return obj == null ? 0 : obj.ToLower().GetHashCode();
      }
   }
}
