/*
 * Icon drawing styles, numbered implicitly from zero: perspective, flat, monochrome, outline.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum EstiloIcone : int
    {
        Perspectiva,
        Plano,
        Monocromatico,
        Outline
    }
}
