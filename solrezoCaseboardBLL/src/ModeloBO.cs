/*
 * Exposes model and parameter data from ModeloDAL, creating a fresh ModeloDAL on the given Conexao
 * in each method. It returns the latest version number, the current model file with its version
 * and database Guid, the icons, and the database GUID as a string. It also offers two parameter
 * flags that count as set when the DAL's query returns at least one row, each paired with a method
 * that removes that parameter.
 */
using System;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.BLL
{
    public static class ModeloBO
    {
        public static int RecuperaUltimaVersao(Conexao conexao)
        {
            ModeloDAL modeloDAL = new ModeloDAL(conexao);

            return modeloDAL.RecuperaUltimaVersao();

        }

        /// <summary>
        /// Returns the DAL's tuple unchanged; the element names let callers deconstruct it as
        /// arquivoModelo, versaoModelo and guidBancoAtual.
        /// </summary>
        public static (byte[] arquivoModelo, int versaoModelo, Guid guidBancoAtual) RetornaModeloAtual(Conexao conexao)
        {
            ModeloDAL modeloDAL = new ModeloDAL(conexao);

            return modeloDAL.RetornaModeloAtual();

        }

        public static byte[] RetornaIconesAtual(Conexao conexao)
        {
            ModeloDAL modeloDAL = new ModeloDAL(conexao);

            return modeloDAL.RetornaIconesAtual();
        }

        public static string GetGuidBancoDeDados(Conexao conexao)
        {
            ModeloDAL modeloDAL = new ModeloDAL(conexao);

            return modeloDAL.GetGuidBancoDeDados();
        }

        public static bool GetParametroProcessarFaces(Conexao conexao)
        {
            try
            {
                ModeloDAL modeloDAL = new ModeloDAL(conexao);

                // Presence test that never reads row contents: zero rows gives false and one or
                // more gives true, so a table with 2 rows still yields true.
                return modeloDAL.GetParametroProcessarFaces().Rows.Count == 0 ? false : true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void RemoverParametroFaces(Conexao conexaoServidorAnalise)
        {
            try
            {
                ModeloDAL modeloDAL = new ModeloDAL(conexaoServidorAnalise);

                modeloDAL.RemoverParametroFaces();
            }
            catch (Exception)
            {

                throw;
            }
        }

        public static bool GetParametrosMigrarArquivos(Conexao conexao)
        {
            try
            {
                ModeloDAL modeloDAL = new ModeloDAL(conexao);

                // Same row-count presence test as GetParametroProcessarFaces, applied to what
                // ModeloDAL.GetParametroMigrarArquivos returns.
                return modeloDAL.GetParametroMigrarArquivos().Rows.Count == 0 ? false : true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void RemoverParametroArquivos(Conexao conexao)
        {
            try
            {
                ModeloDAL modeloDAL = new ModeloDAL(conexao);

                modeloDAL.RemoverParametroArquivos();
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
