using System;

namespace _solrezo.Caseboard.Entities
{
    /******
     * Se alterar esse enum alterar também o método Description
     * ****/
    [Serializable]
    public enum TipoCamada
    {
        /// <summary>
        /// The header note asks that Description be changed along with this enum.
        /// </summary>
        Marcador,
        Caminho,
        Poligono,
        Cidade
    }
}
