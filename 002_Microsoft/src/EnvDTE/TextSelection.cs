/*
 * An embedded-interop declaration of the EnvDTE TextSelection COM interface that exposes the
 * selected text and the points at its top and bottom. Each member's DispId binds it to an
 * automation slot, so those numbers must match the COM type.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [Guid("1FA0E135-399A-4D2C-A4FE-D21E2480F921")]
    [DefaultMember("Text")]
    [TypeIdentifier]
    [ComImport]
    public interface TextSelection
    {
        VirtualPoint BottomPoint
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(7)]
            get;
        }

        /// <summary>
        /// Text is the default member (DispId 0) and is marshalled as a BSTR in both directions.
        /// </summary>
        string Text
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0)]
            get;
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            [DispId(0)]
            set;
        }

        VirtualPoint TopPoint
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            [DispId(14)]
            get;
        }
    }
}
