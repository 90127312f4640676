using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// <para>Classe que representa um conjunto que é mantido pelo usuário responsável pela criação.</para>
    /// <para>Será composta por objetos do tipo: Entidade e Ligação. No caso da entidade e ligação elas terão atributos: origem, alvo e atributo.</para>
    /// <para>Origem e alvo: Entidade Id, ligação Id, origem e alvo.</para>
    /// <para>Atributo: Entidade Id, atributo e valor parar ligação, origem, alvo, atributo e valor.</para>
    /// </summary>
    [Serializable]
    public class Conjunto
    {
        /// <summary>
        /// A set of entities and links owned by the user who created it.
        /// </summary>
        public int ID { get; set; }
        public string Nome { get; set; }
        public DateTime DataCriacao { get; set; }
        //Esses atributos foram incluídos para retornar as datas formatadas de acordo com a cultura do usuário
        //eles são utilzados para montar as tables ou listas
        public string _dataCriacao => DataCriacao.ToString("G", CultureInfo.CurrentCulture);
        public int UsuarioIDCriacao { get; set; }
        public int? UsuarioIDAlteracao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        //Esses atributos foram incluídos para retornar as datas formatadas de acordo com a cultura do usuário
        //eles são utilzados para montar as tables ou listas
        public string _dataAlteracao
        {
            get
            {
                if (DataAlteracao.HasValue)
                    return DataAlteracao.Value.ToString("G", CultureInfo.CurrentCulture);
                // An unchanged set shows an empty string rather than a date.
                return "";
            }
        }
        public bool IncluirLigacoes { get; set; }
        public ConjuntoTipo Tipo { get; set; }
        /// <summary>
        /// Turns a flag into the localized "Sim" or "Nao" label for display in lists.
        /// </summary>
        private string GetStringBoolean(bool valor)
        {
            if (valor == false)
            {
                return Lang.Label("Nao");
            }
            return Lang.Label("Sim");
        }
        //Definindo pasta -1 para fazer a ordenação e aparecer no menu no final com apenas uma consulta no banco de dados
        public int PastaUsuarioID { get; set; } = -1;
        public bool Publico { get; set; }
        public string _publico => GetStringBoolean(Publico);
        public bool Editavel { get; set; }
        public string _editavel => GetStringBoolean(Editavel);
        //Lista de entidades
        public List<Entidade> Entidades { get; set; } = new List<Entidade>();
        //Lista de ligações
        public List<Ligacao> Ligacoes { get; set; } = new List<Ligacao>();
    }
}
