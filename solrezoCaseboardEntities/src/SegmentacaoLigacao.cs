/*
 * Segmentacao variant that adds a 64-bit LigacaoID and inherits all of its flags.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class SegmentacaoLigacao : Segmentacao
    {
        public long LigacaoID { get; set; }
    }
}
