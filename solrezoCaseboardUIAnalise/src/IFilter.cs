/*
 * Declares the Windows IFilter COM interface for reading a document's text and property values
 * chunk by chunk. After Init, callers loop on GetChunk and GetText. Because these two use
 * PreserveSig, their end-of-chunk and end-of-text codes come back as int HRESULTs instead of
 * exceptions. Init, GetValue and BindRegion throw on failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
    [ComImport]
    [Guid("89BCB740-6119-101A-BCB7-00DD010655AF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFilter
    {
        /// <summary>
        /// Member order must stay as declared, because COM calls each method by its vtable slot.
        /// </summary>
        void Init([MarshalAs(UnmanagedType.U4)] IFILTER_INIT grfFlags, uint cAttributes, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] FULLPROPSPEC[] aAttributes, ref uint pdwFlags);

        [PreserveSig]
        int GetChunk(out STAT_CHUNK pStat);

        [PreserveSig]
        int GetText(ref uint pcwcBuffer, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer);

        void GetValue(ref UIntPtr ppPropValue);

        void BindRegion([MarshalAs(UnmanagedType.Struct)] FILTERREGION origPos, ref Guid riid, ref UIntPtr ppunk);
    }
}
