/*
 * Each method opens a data-enrichment DAL on the given connection and passes a configuration name,
 * and where needed its byte content, through unchanged. This gives history lookup, insert, update
 * and delete. Insert returns whatever int the DAL returns.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.BLL
{
    public class EnriquecimentoDeDadosBO
    {
        public static string GetHistorico(string nome, Conexao conexao)
        {
            return new EnriquecimentoDeDadosDAL(conexao).GetHistorico(nome);
        }

        public static int Inserir(string nome, byte[] configuracao, Conexao conexao)
        {
            return new EnriquecimentoDeDadosDAL(conexao).Inserir(nome, configuracao);
        }

        public static void Alterar(string nome, byte[] configuracao, Conexao conexao)
        {
            new EnriquecimentoDeDadosDAL(conexao).Alterar(nome, configuracao);
        }

        public static void Excluir(string nome, Conexao conexao)
        {
            new EnriquecimentoDeDadosDAL(conexao).Excluir(nome);
        }
    }
}
