/*
 * An embedded-interop (TypeIdentifier) declaration of the EnvDTE Document COM interface that
 * exposes only Selection, returned as an IDispatch object.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [Guid("63EB5C39-CA8F-498E-9A66-6DD4A27AC95B")]
    [DefaultMember("Name")]
    [ComImport]
    [TypeIdentifier]
    public interface Document
    {
        object Selection
        {
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [DispId(131)]
            get;
        }
    }
}
