/*
 * Returns the root name of the first ready fixed disk, in the order DriveInfo.GetDrives lists the
 * drives.
 */
namespace Utils
{
   using System;
   using System.IO;

   using Microsoft.Win32;

   public class DirectoryUtils
   {
      /// <summary>
      /// Used to fix hard coded name building criteria.
      /// </summary>
      /// <returns></returns>
      public static string GetFirstFixedDiskDriveName()
      {
         DriveInfo[] drives = DriveInfo.GetDrives();
         foreach (DriveInfo drive in drives)
         {
            // IsReady is checked first, so drives without media or not yet available are skipped.
            if (drive.IsReady)
            {
               if (drive.DriveType == DriveType.Fixed)
               {
                  return drive.Name;
               }
            }
         }
         // If no fixed drive is ready, the method throws rather than returning null.
         throw new InvalidOperationException("Can't detect fixed drive");
      }
   }
}
