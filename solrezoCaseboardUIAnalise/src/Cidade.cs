/*
 * Holds a city's ID, name, state, highlight colour, map polygon and map markers; the constructor
 * starts the marker list empty, so callers can add markers without a null check.
 */
using GMap.NET.WindowsPresentation;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class Cidade
    {
        public string ID { get; set; }

        public string Nome { get; set; }

        public string Estado { get; set; }

        public string SiglaEstado { get; set; }

        public CorVisual Cor { get; set; }

        public GMapPolygon CidadePolygon { get; set; }

        public List<GMapMarker> MarcadoresCidade { get; set; }
        public Cidade()
        {
            this.MarcadoresCidade = new List<GMapMarker>();
        }
    }
}
