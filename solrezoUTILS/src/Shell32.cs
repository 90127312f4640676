using System;
using System.Runtime.InteropServices;

namespace _solrezo.UTILS
{
    /// <summary>
    /// shell32.dll calls used by ImagemHelper to read the shell icon of a file name (Windows only).
    /// </summary>
    public static class Shell32
    {
        public const uint ShgfiLargeicon = 0x0;
        public const uint ShgfiSmallicon = 0x1;
        public const uint ShgfiUsefileattributes = 0x10;
        public const uint ShgfiIcon = 0x100;
        public const uint ShgfiLinkoverlay = 0x8000;
        public const uint FileAttributeNormal = 0x80;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct Shfileinfo
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref Shfileinfo psfi, uint cbFileInfo, uint uFlags);
    }

    /// <summary>
    /// user32.dll calls used by ImagemHelper (Windows only).
    /// </summary>
    public static class User32
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
