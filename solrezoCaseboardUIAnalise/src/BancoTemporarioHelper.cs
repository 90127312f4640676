/*
 * Checks that a stored temporary database belongs to the current Caseboard bank and data model,
 * recording the outcome on the object, and builds a SQLite connection for its file.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System.Data.Common;
using System.IO;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class BancoTemporarioHelper
    {
        /// <summary>
        /// Comparison is by string, so GuidBancoOrigem must match Guid.ToString()'s lowercase
        /// hyphenated form exactly; the origin check runs first, so a file wrong on both counts
        /// shows only the origin message. Valido is set on every path.
        /// </summary>
        public static bool ValidarBancoTemporario(BancoTemporario banco, bool exibirMensagens = false)
        {
            // Valida se é referente ao Banco Caseboard atual e se é referente ao Modelo de Dados Caseboard atual
            if (banco.GuidBancoOrigem != App.Modelo.GuID.ToString())
            {
                if (exibirMensagens) CbMessageBox.Show(Lang.Message("O_arquivo_informado_nao_corresponde_a_um_Banco_Temporario_referente_ao_Banco_Caseboard_atual"));

                banco.Valido = false;

                return false;
            }
            else if (banco.VersaoModelo != App.Modelo.Versao.ToString())
            {
                if (exibirMensagens) CbMessageBox.Show(Lang.Message("O_arquivo_informado_e_incompativel_com_o_modelo_de_dados_Caseboard_atual"));

                banco.Valido = false;

                return false;
            }

            banco.Valido = true;

            return true;
        }
        
        public static Conexao CriarConexao(BancoTemporario bancoTemporario)
        {
            return BancoDeDadosHelper.CriarConexaoSQLite(bancoTemporario.Path);
        }
    }
}
