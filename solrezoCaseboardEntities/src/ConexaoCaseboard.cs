/*
 * Groups three Conexao instances, each created non-null, under one NomeConexao; the Default field
 * marks the entry that Configuracao.Conexao returns.
 */
using System;
using System.Threading;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class ConexaoCaseboard
    {
        public Conexao ConexaoServidorAnalise { get; set; } = new Conexao();
        public Conexao ConexaoServidorHistorico { get; set; } = new Conexao();
        public Conexao ConexaoServidorColab { get; set; } = new Conexao();
        public bool Default;
        public string NomeConexao { get; set; }

        public CancellationToken Token { get; set; }
    }
}
