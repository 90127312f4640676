/*
 * Carries one located link for the map: coordinates, address parts, and references to the Entidade
 * and Ligacao it represents. The class holds data only.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class LigacaoMapa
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

        public _solrezo.Caseboard.Entities.Entidade _Entidade { get; set; }

        public _solrezo.Caseboard.Entities.Ligacao _Ligacao { get; set; }
    }
}
