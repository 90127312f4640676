/*
 * Combinable flags for the kind of content an IFilter chunk carries.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    [Flags]
    public enum CHUNKSTATE
    {
        CHUNK_TEXT = 0x1,
        CHUNK_VALUE = 0x2,
        CHUNK_FILTER_OWNED_VALUE = 0x4
    }
}
