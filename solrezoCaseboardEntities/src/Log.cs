using System;
using System.Globalization;
using System.Windows.Media;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Representa do dados dos logs de usuário do Caseboard
    /// </summary>
    public class Log
    {
        /// <summary>
        /// Id do log
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Hora em que o log foi criado
        /// </summary>
        public DateTime Data { get; set; } 

        /// <summary>
        /// Log inteiro
        /// </summary>
        public string _data
        {
            // Formatted in the current culture, so the displayed text varies by locale.
            get
            {
                return Data.ToString("G", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Id do usuário
        /// </summary>
        public int UsuarioID { get; set; }

        /// <summary>
        /// Usuário cujo ação foi registrada
        /// </summary>
        public string UsuarioLogin { get; set; }

        /// <summary>
        /// Id do objeto envolvido na ação
        /// </summary>
        public long? ObjetoID { get; set; }

        /// <summary>
        /// Tipo do objeto envolvido na ação
        /// </summary>
        public string ObjetoTipo { get; set; }

        /// <summary>
        /// Ação cometida
        /// </summary>
        public string Acao { get; set; }

        /// <summary>
        /// Descrição da ação cometida
        /// </summary>
        public string Descricao { get; set; }            

        /// <summary>
        /// Ferramenta na qual ação foi cometida
        /// </summary>
        public Ferramenta Ferramenta { get; set; }

        /// <summary>
        /// Ferramenta na qual ação foi cometida, em formato string
        /// </summary>
        public string _ferramenta
        {
            get
            {
                // Ferramenta is converted to its display text through EnumsTransform.
                return EnumsTransform.RetornaStringFerramenta(Ferramenta);
            }
        }

        /// <summary>
        /// Ip do local onde a ação foi cometida
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// Sucesso ou erro
        /// </summary>
        public string SucessoErro { get; set; }

        /// <summary>
        /// Objeto inteiro do log em string
        /// </summary>
        public string TextoLog { get; set; }

        /// <summary>
        /// Referencia do log
        /// </summary>
        public int Referencia { get; set; }

        /// <summary>
        /// Primeira letra do nome do usuário
        /// </summary>
        public string Letra
        {
            get
            {
                if (!string.IsNullOrEmpty(UsuarioLogin))
                {
                    // An empty or null login gives an empty letter instead of throwing.
                    return UsuarioLogin[0].ToString().ToUpper();
                }
                return "";
            }
        }

        /// <summary>
        /// Cor da primeira letra do login do usuário, usado pra gerar o ícone
        /// </summary>
        public SolidColorBrush Cor { get; set; }

    }
}
