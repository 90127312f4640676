/*
 * Sequential-layout structs and a break-type enum that mirror the Windows IFilter chunk structures
 * so they marshal across COM calls. STAT_CHUNK describes one chunk returned by GetChunk, including
 * its break type, content flags and locale. FULLPROPSPEC names a property by property-set GUID
 * plus a PROPSPEC. FILTERREGION addresses a character span inside a chunk and is used by
 * BindRegion.
 */
using System;
using System.Runtime.InteropServices;

namespace _solrezo.Caseboard.UI.Analise
{
    [StructLayout(LayoutKind.Sequential)]
    public struct PROPSPEC
    {
        public uint ulKind;
        public IntPtr lpwstr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct STAT_CHUNK
    {
        public uint idChunk;
        [MarshalAs(UnmanagedType.U4)]
        public CHUNK_BREAKTYPE breakType;
        [MarshalAs(UnmanagedType.U4)]
        public CHUNKSTATE flags;
        public uint locale;
        [MarshalAs(UnmanagedType.Struct)]
        public FULLPROPSPEC attribute;
        public uint idChunkSource;
        public uint cwcStartSource;
        public uint cwcLenSource;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FULLPROPSPEC
    {
        public Guid guidPropSet;
        public PROPSPEC psProperty;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct FILTERREGION
    {
        public UInt32 idChunk;
        public UInt32 cwcStart;
        public UInt32 cwcExtent;
    }

    public enum CHUNK_BREAKTYPE
    {
        CHUNK_NO_BREAK = 0,
        CHUNK_EOW = 1,
        CHUNK_EOS = 2,
        CHUNK_EOP = 3,
        CHUNK_EOC = 4
    }
}
