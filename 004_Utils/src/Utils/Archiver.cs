/*
 * Zips a whole directory into an archive file at the optimal compression level. It passes ZipFile
 * a custom UTF-8 encoder so that entry names are stored with forward slashes instead of
 * backslashes.
 */
#region using
using System.IO.Compression;
using System.Text;
#endregion

namespace Utils
{
   public class Archiver
   {
      public static void CreateZipFromDirectory( string sourceDirectoryName, string destinationArchiveName )
      {
         // Because includeBaseDirectory is true, every entry is stored under the source folder's
         // own name.
         ZipFile.CreateFromDirectory
         (
            sourceDirectoryName, 
            destinationArchiveName, 
            CompressionLevel.Optimal,
            true,
            new Encoder() 
         );
      }
      private class Encoder : UTF8Encoding
      {
         public override byte[] GetBytes( string s )
         {
            // For example, "sub\a.txt" becomes "sub/a.txt" before it is encoded as UTF-8.
            s = s.Replace( "\\", "/" );
            return base.GetBytes( s );
         }
      }
   }
}
