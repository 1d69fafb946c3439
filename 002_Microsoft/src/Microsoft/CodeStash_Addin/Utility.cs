/*
 * Fetches a running Visual Studio automation object from the COM running object table by program
 * id, cast to DTE or DTE2.
 */
using System.Runtime.InteropServices;

namespace Microsoft.CodeStash_Addin
{
     public static class Utility
     {
         const string ACTIVE_OBJECT = "VisualStudio.DTE.10.0";

         /// <summary>  
         /// Returns DTE interface.
         /// </summary>  
         public static EnvDTE80.DTE2 GetDTE2()
         {
             // GetActiveObject throws a COMException when nothing is registered under that id.
             return (EnvDTE80.DTE2)Marshal.GetActiveObject(ACTIVE_OBJECT);
         }

         /// <summary>  
         /// Returns DTE interface.
         /// </summary>  
         public static EnvDTE.DTE GetDTE()
         {
             return (EnvDTE.DTE)Marshal.GetActiveObject(ACTIVE_OBJECT);
         }
     }
}
