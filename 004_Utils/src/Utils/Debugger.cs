/*
 * Offers to attach a debugger to the running process unless one is already attached.
 */
namespace Utils
{
   using System.Diagnostics;

   public class Debugger
   {
      public static void LaunchIfNotAttached( )
      {
         if (!System.Diagnostics.Debugger.IsAttached)
         {
            System.Diagnostics.Debugger.Launch();
         }
      }
   }
}
