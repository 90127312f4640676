// Stand-in for Interop.Shell32 (COM interop of Windows' Shell Controls and Automation): only the three types
// ProcessarMetadados declares fields of, with none of their members (the code calls none). Each is a COM interface
// known only as IUnknown, so the shell object the window creates by its CLSID casts to Shell.
using System.Runtime.InteropServices;

namespace Shell32
{
    [ComImport, Guid("00000000-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Shell { }

    [ComImport, Guid("00000000-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Folder { }

    [ComImport, Guid("00000000-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface FolderItem { }
}
