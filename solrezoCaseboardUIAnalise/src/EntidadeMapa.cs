/*
 * Carries one located item for the map: coordinates, address parts, the Azimute and Raio integers,
 * and references to the Entidade and Ligacao it was built from. The class holds data only and has
 * no logic.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class EntidadeMapa
    {
        public int ID { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Numero { get; set; }

        public string Logradouro { get; set; }

        public string Cidade { get; set; }

        public string Bairro { get; set; }

        public string Cep { get; set; }

        public string Estado { get; set; }

        public string UF { get; set; }

        public int Azimute { get; set; }

        public int Raio { get; set; }

        public _solrezo.Caseboard.Entities.Entidade _Entidade { get; set; }

        public _solrezo.Caseboard.Entities.Ligacao _Ligacao { get; set; }
    }
}
