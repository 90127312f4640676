/*
 * Builds a row-count summary for a model. It creates one Sumario per entity and per link, each
 * starting at zero. It then fills in the counts from every table of the DataSet that SumarioDAL
 * returns for that model and user.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    public static class SumarioBO
    {
        public static List<Sumario> ListarQuantidades(Entities.Modelo modelo, Usuario usuario, ConexaoCaseboard conexao)
        {
            List<Sumario> listSumario = new List<Sumario>();

            //Adiciona no objeto as entidades
            foreach (Entities.EntidadeModelo ent in modelo.Entidades)
            {
                // Every entry starts at zero, so a table that does not appear in the query result
                // is still listed, with a count of zero.
                listSumario.Add(new Sumario { ObjetoModelo = ent, Tabela = ent.NomeTabelaBanco, NomeExibicao = ent.NomeExibicao, Quantidade = 0 });
            }
            //Adiciona no objeto as ligações
            foreach (Entities.LigacaoModelo lig in modelo.Ligacoes)
            {
                listSumario.Add(new Sumario { ObjetoModelo = lig, Tabela = lig.NomeTabelaBanco, NomeExibicao = lig.NomeExibicao, Quantidade = 0 });
            }

            //pega o resultado da quantidade no banco
            SumarioDAL sDAL = new SumarioDAL(new DAL.DBHelper(conexao.ConexaoServidorAnalise), usuario);
            // The counts are read through the analysis server connection, filtered by the given
            // user.
            var data = sDAL.GetQuantidades(modelo);
            //percorre o dataset com os dados e preenche dentro do objeto
            foreach (System.Data.DataTable dt in data.Tables)
            {
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    string tabela = dr["nometabela"].ToString();

                    // Rows with an empty table name are skipped. A row is matched to its entry by
                    // exact Tabela equality, and FirstOrDefault takes the first match. If an
                    // entity and a link share a table name, only the entity gets the count,
                    // because entities are added first.
                    if (!string.IsNullOrEmpty(dr["nometabela"].ToString()))
                        listSumario.FirstOrDefault(x => x.Tabela == tabela).Quantidade = Convert.ToInt32(dr["cnt"]);
                }
            }

            return listSumario;
        }
    }
}
