/*
 * Keeps the Conexao given to its constructor, without a null check, and defines no operations.
 */
using _solrezo.Caseboard.Entities;
using System.Data.Common;


namespace _solrezo.Caseboard.DAL
{
    public class ExploradorCelularDAL
    {
        private Conexao Conexao { get; set; }

        public ExploradorCelularDAL(Conexao conexao)
        {
            this.Conexao = conexao;
        }

    }
}
