using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Caseboard edition of a licence; LicencaBancoDeLicencas writes and reads it as one letter.
    /// </summary>
    [Serializable]
    public enum VersaoCaseboard
    {
        Enterprise,
        Standard,
        Pro,
        Light,
        Premium,
        Educacional,
        Academico,
        Custom
    }
}
