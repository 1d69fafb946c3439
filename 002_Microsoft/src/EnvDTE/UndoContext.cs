/*
 * An embedded-interop declaration of the EnvDTE UndoContext interface: Open starts a named undo
 * unit, Close ends it, and IsOpen reports whether one is open.
 */
using System;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [Guid("D8DEC44D-CAF2-4B39-A539-B91AE921BA92")]
    [ComImport]
    [TypeIdentifier]
    public interface UndoContext
    {
        [DispId(3)]
        void Open([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] bool Strict = false);
        
        [DispId(4)]
        void Close();
        
        bool IsOpen
        {
            [DispId(8)]
            get;
        }
    }
}
