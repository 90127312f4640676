/*
 * Pass-through layer for saved charts stored as ArquivoCaseboard records. Each method builds a new
 * GraficoDAL on the given connection and forwards its arguments. User, tool and machine IP go
 * along for insert, update and delete. Exceptions from the DAL reach the caller unchanged.
 */
using _solrezo.Caseboard.DAL;
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.BLL
{
    public class GraficoBO
    {
        /// <summary>
        /// Returns the integer that the DAL's insert yields.
        /// </summary>
        public static int InserirGrafico(Entities.ArquivoCaseboard arquivo, Entities.Usuario usuario,
            Entities.Ferramenta ferramenta, string ipMaquina, Entities.ConexaoCaseboard conexao)
        {
            GraficoDAL graficoDAL = new GraficoDAL(conexao);

            return graficoDAL.InserirGrafico(arquivo, usuario, ferramenta, ipMaquina);
        }

        public static void AlterarGrafico(Entities.ArquivoCaseboard arquivo, Entities.Usuario usuario,
            Entities.Ferramenta ferramenta, string ipMaquina, Entities.ConexaoCaseboard conexao)
        {
            GraficoDAL graficoDAL = new GraficoDAL(conexao);
            graficoDAL.AlterarGrafico(arquivo, usuario, ferramenta, ipMaquina);
        }

        public static void ExcluirGrafico(int graficoID, Entities.Usuario usuario, Entities.Ferramenta ferramenta,
            string ipMaquina, Entities.ConexaoCaseboard conexao)
        {
            GraficoDAL fDAL = new GraficoDAL(conexao);
            // The DAL takes the user before the chart id, the reverse of this method's parameter
            // order.
            fDAL.ExcluirGrafico(usuario, graficoID, ferramenta, ipMaquina);
        }


        public static List<Entities.ArquivoCaseboard> GetGraficosDoUsuario(int usuarioID, Entities.ConexaoCaseboard conexao)
        {
            GraficoDAL graficoDAL = new GraficoDAL(conexao);
            return graficoDAL.GetGraficosDoUsuario(usuarioID);
        }

        /// <summary>
        /// Passes the user id along with the request for public charts, so which charts come back
        /// depends on the DAL's use of that id.
        /// </summary>
        public static List<Entities.ArquivoCaseboard> GetGraficosPublicas(int usuarioID, Entities.ConexaoCaseboard conexao)
        {
            GraficoDAL menuPersonalizadoDAL = new GraficoDAL(conexao);
            return menuPersonalizadoDAL.GetGraficosPublicas(usuarioID);
        }

        /// <summary>
        /// The catch only rethrows, so exceptions from changing the public or editable flags reach
        /// the caller unchanged.
        /// </summary>
        public static void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int graficoId,
            Entities.ConexaoCaseboard conexao)
        {
            try
            {
                GraficoDAL graficoDAL = new GraficoDAL(conexao);
                graficoDAL.AlteraAcessibilidade(usuarioID, publico, editavel, graficoId);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
