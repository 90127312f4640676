/*
 * Segmentacao variant that adds a 64-bit EntidadeID and inherits all of its flags.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class SegmentacaoEntidade : Segmentacao
    {
        public long EntidadeID { get; set; }

    }

}
