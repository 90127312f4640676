/*
 * Flags passed to IFilter.Init that choose text normalization and which attributes to return. They
 * are combined with bitwise OR, and APPLY_CRAWL_ATTRIBUTES (0x100) is out of declaration order.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    [Flags]
    public enum IFILTER_INIT : uint
    {
        NONE = 0x00000000,
        CANON_PARAGRAPHS = 0x00000001,
        HARD_LINE_BREAKS = 0x00000002,
        CANON_HYPHENS = 0x00000004,
        CANON_SPACES = 0x00000008,
        APPLY_INDEX_ATTRIBUTES = 0x00000010,
        APPLY_CRAWL_ATTRIBUTES = 0x00000100,
        APPLY_OTHER_ATTRIBUTES = 0x00000020,
        INDEXING_ONLY = 0x00000040,
        SEARCH_LINKS = 0x00000080,
        FILTER_OWNED_VALUE_OK = 0x00000200
    }
}
