using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Janela utilizada para excluir licença, pode ser tanto a excluisão da licença na propria máquina como para a exclusão de licença através do administrador de licenças
    /// </summary>
    public partial class ExcluirLicencaOffline : ChromelessWindow
    {
        /// <summary>
        /// Classe auxiliar para o acesso ao registro do servidor de licenças
        /// </summary>
        RegistroServidorLicencaHelper Registro { get; set; }

        /// <summary>
        /// Construtor da classe
        /// </summary>
        /// <param name="registro">registro com as informações no banco</param>
        public ExcluirLicencaOffline(RegistroServidorLicencaHelper registro)
        {
            InitializeComponent();
            Registro = registro;
        }

        /// <summary>
        /// Botão que realiza o fechamento da janela ao ser clicado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Botão que valida e realiza a exclusão da licença offline
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcluir_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(txtCodigoExclusao.Text))
            {
                CbMessageBox.Show(Lang.Message("Necessario_informar_o_codigo_de_exclusao"));
                return;
            }

            try
            {
                CodigoExclusaoLicencaOffline codigoExclusao = LicencasBO.TranscreveTextoParaCodigoExclusao(txtCodigoExclusao.Text);

                if (Registro.GetLicencasOfflinePorCodigoAtivacao(codigoExclusao.CodigoAtivacao) == null)
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_licenca_offline_compativel"));
                    return;
                }

                MessageBoxResult result = CbMessageBox.Show(
                       Lang.Message("Confirma_exclusao_licenca_offline"),
                       Lang.Label("Exclusao_Licenca_Offline"),
                       MessageBoxBotao.Confirmacao,
                       MessageBoxImagem.Pergunta);

                if (result != MessageBoxResult.Yes)
                {
                    return;
                }

                LicencaOffline licencaOff = Registro.GetLicencasOfflinePorCodigoAtivacao(codigoExclusao.CodigoAtivacao);
                Registro.Remove(licencaOff);
                Registro.EfetivarAlteracoes();
                Registro = new RegistroServidorLicencaHelper();

                var result2 = Registro.GetLicencasOffline().Where(lic => lic.CodigoAtivacao.Contains(codigoExclusao.CodigoAtivacao)).Count();
                if (result2 == 0)
                {
                    CbMessageBox.Show(Lang.Message("Licenca_offline_excluida_com_sucesso"));
                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID,
                        App.UsuarioLogado.Login,
                        null,
                        Lang.Label("Licenca_Offline"),
                        Lang.Label("Excluir"),
                        Lang.Message("Excluindo_Licenca_Offline"),
                        Convert.ToInt32(Ferramenta.AdministradorDeLicencas),
                        Lang.Label("Sucesso"),
                        App.IPMaquina,
                        "",
                        App.ConfiguracaoCaseboard.ConexaoServidorLicencas);


                    this.Close();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
