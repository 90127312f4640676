/*
 * Records a temporary database: its name, path, password, source and own GUIDs, model version, and
 * check-in and sync times.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BancoTemporario
    {
        /// <summary>
        /// Valido starts true, and nothing in this class sets it to false.
        /// </summary>
        public bool Valido { get; set; } = true;
        public int ID { get; set; }
        public string Nome { get; set; }
        public string Path { get; set; }
        public string Senha { get; set; }
        public DateTime DataCriacao { get; set; }
        public DateTime? DataUltimoCheckin { get; set; }
        public DateTime? DataUltimaSincronizacao { get; set; }

        public string VersaoModelo { get; set; }
        public string GuidBancoOrigem { get; set; }

        public string GuidBanco { get; set; }

        public bool SelecionadoSessaoCaseboard { get; set; }

        /// <summary>
        /// Both constructors stamp DataCriacao with local time from DateTime.Now.
        /// </summary>
        public BancoTemporario()
        {
            DataCriacao = DateTime.Now;
        }

        /// <summary>
        /// ID, GuidBanco, VersaoModelo and the check-in and sync dates are left unset here.
        /// </summary>
        public BancoTemporario(string nome, string path, string senha, string guidBancoOrigem)
        {
            Nome = nome;
            Path = path;
            Senha = senha;
            DataCriacao = DateTime.Now;
            GuidBancoOrigem = guidBancoOrigem;
        }
    }
}
