/*
 * Fetches the running Visual Studio automation object from the COM running object table, typed as
 * DTE2 or DTE.
 */
using System.Runtime.InteropServices;
using EnvDTE80;

namespace CodeStash.Addin
{
    public static class Utility
    {
        const string ACTIVE_OBJECT = "VisualStudio.DTE.10.0";

        public static DTE2 GetDTE2()
        {
            return (DTE2)Marshal.GetActiveObject(ACTIVE_OBJECT);
        }

        public static EnvDTE.DTE GetDTE()
        {
            return (EnvDTE.DTE)Marshal.GetActiveObject(ACTIVE_OBJECT);
        }
    }
}
