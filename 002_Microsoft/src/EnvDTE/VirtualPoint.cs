/*
 * An embedded-interop declaration of EnvDTE VirtualPoint that extends TextPoint with
 * CreateEditPoint, which returns an EditPoint at that position.
 */
using System;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [Guid("42320454-626C-4DD0-9ECB-357C4F1966D8")]
    [ComImport]
    [TypeIdentifier]
    public interface VirtualPoint : TextPoint
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(34)]
        EditPoint CreateEditPoint();
    }
}
