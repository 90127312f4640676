/*
 * Holds one ERB's position, address, Azimute and Raio integers, colour, map polygon and markers
 * for drawing on the map.
 */
using GMap.NET.WindowsPresentation;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ERB
    {
        public int ID { get; set; }
        public string Nome { get; set; }
        public int Azimute { get; set; }
        public int Raio { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Endereco { get; set; }
        public GMapPolygon ERBPolygon { get; set; }
        public CorVisual Cor { get; set; }
        /// <summary>
        /// The constructor assigns another empty list over this initializer's list, so each new ERB
        /// starts with an empty, non-null marker list.
        /// </summary>
        public List<GMapMarker> MarcadoresERB = new List<GMapMarker>();
        public ERB()
        {
            this.MarcadoresERB = new List<GMapMarker>();
        }
    }
}
