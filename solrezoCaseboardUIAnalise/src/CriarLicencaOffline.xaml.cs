using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Janela de criação de licenças offline
    /// </summary>
    public partial class CriarLicencaOffline : ChromelessWindow
    {
        /// <summary>
        /// Limite máximo de dias de validade de uma licença offline
        /// </summary>
        private const int LimiteDiasLicencaOffline = 30;

        /// <summary>
        /// Classe auxiliar para o acesso ao registro do servidor de licenças
        /// </summary>
        RegistroServidorLicencaHelper Registro { get; set; }

        /// <summary>
        /// Construtor da classe
        /// </summary>
        /// <param name="registro">Registro com as informações no banco</param>
        public CriarLicencaOffline(RegistroServidorLicencaHelper registro)
        {
            InitializeComponent();
            Registro = registro;
        }

        /// <summary>
        /// Evento de Loaded da janela
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var listaUsuarios = Registro.GetUsuariosAtivos().Select(u => u.NomeCompleto).ToList();
            cbbUsuario.ItemsSource = listaUsuarios;
        }

        /// <summary>
        /// Evento de click do botão para copiar a Chave de Ativação
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopiarChave_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(txbChaveOffline.Text);
        }

        /// <summary>
        /// Evento de click do botão para gerar uma nova Licença Offline
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGerar_Click(object sender, RoutedEventArgs e)
        {

            //pegando os dados para a criação da Licença Offline
            string codigoAtivacao = txbCodigoAtivacao.Text;
            int usuarioID = Registro.GetUsuarioPorNome(cbbUsuario.SelectedValue.ToString()).UsuarioID;
            string login = Registro.GetUsuarioPorNome(cbbUsuario.SelectedValue.ToString()).Login;
            int idGrupoLicenca = Registro.GetGrupoDeLicencas(cbbGrupoLicencas.SelectedValue.ToString()).GrupoID;
            GrupoDeLicencas grupo = Registro.GetGrupoDeLicencas(idGrupoLicenca);
            int totalLicencasContrato = Registro.GetLicencaBancoDeLicencas().QuantidadeLicencas;
            int qtdLicencasOffline = Registro.GetLicencasOffline().Count();
            LicencaBancoDeLicencas licencacontrato = Registro.GetLicencaBancoDeLicencas();

            if (String.IsNullOrEmpty(codigoAtivacao))
            {
                CbMessageBox.Show(Lang.Message("Informar_codigo_ativacao"), MessageBoxImagem.Erro);
                return;
            }
            
            if(!validaCodigoAtivacao(codigoAtivacao))
            {
                return;
            }
            //validando a quantidade de licenças disponíveis no Grupo de Licenças
            int quantidadeLicencas = grupo.QuantidadeLicencas;
            if ((Registro.GetLicencasOffline().Where(lic => lic.GrupoDeLicencaID == idGrupoLicenca).Count()) + 1 > quantidadeLicencas)
            {
                CbMessageBox.Show(Lang.Message("O_grupo_nao_possui_licencas_disponiveis_para_criar_uma_licenca_offline"), MessageBoxImagem.Sorry);
                return;
            }

            //validando a quantidade de licenças disponíveis no Banco de Licencas
            if (totalLicencasContrato <= qtdLicencasOffline + 1)
            {
                CbMessageBox.Show(Lang.Message("O_total_de_licencas_do_contrato_nao_permite_a_criacao_de_mais_licencas_offline"), MessageBoxImagem.Sorry);
                return;
            }

            LicencaOffline lic = new LicencaOffline()
            {
                LicencaID = StringHelper.retornaStringAleatoria(5, new Random()),
                CodigoAtivacao = codigoAtivacao,
                DataCriacao = DateTime.Now,
                DataExpiracao = DateTime.Now.AddDays(Convert.ToDouble(txbDias.Text)),
                VersaoCaseboard = licencacontrato.VersaoCaseboard,
                FerramentasDisponiveis = licencacontrato.Ferramentas,
                UsuarioID = usuarioID,
                Usuario = login,
                GrupoDeLicencaID = idGrupoLicenca,
                Gerada4Sec = false,
                ServidorID = licencacontrato.ID
            };

            MessageBoxResult result = CbMessageBox.Show(
                    Lang.Message("Confirma_a_geracao"),
                    Lang.Label("Licencas_Offline"),
                    MessageBoxBotao.ConfirmacaoCancelar,
                    MessageBoxImagem.Informacao,
                    System.Windows.Media.Brushes.IndianRed);

            switch (result)
            {
                case MessageBoxResult.Yes:

                    //caso exista licença offline com o mesmo código de ativação, será necessário substituir a licença offline
                    var licencaDuplicada = Registro.GetLicencasOfflinePorCodigoAtivacao(lic.CodigoAtivacao);
                    if (licencaDuplicada != null)
                    {
                        var res = CbMessageBox.Show(
                                 Lang.Message("A_maquina_ja_possui_uma_licenca_offline_ativa_Deseja_substituir_a_licenca_atual"),
                                 Lang.Label("Licenca_Offline"),
                                 MessageBoxBotao.Confirmacao,
                                 MessageBoxImagem.Pergunta);

                        if (res == MessageBoxResult.Yes)
                        {
                            Registro.Remove(licencaDuplicada);
                        }
                        else
                        {
                            return;
                        }
                    }

                    Registro.Add(lic, AcaoNoBanco.Inserir);
                    Registro.EfetivarAlteracoes();
                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, 
                        App.UsuarioLogado.Login, 
                        null, 
                        Lang.Label("Licenca_Offline"), 
                        Lang.Label("Gerar"), 
                        Lang.Message("Gerando_Licenca_Offline"), 
                        Convert.ToInt32(Ferramenta.AdministradorDeLicencas), 
                        Lang.Label("Sucesso"), 
                        App.IPMaquina, 
                        "", 
                        App.ConfiguracaoCaseboard.ConexaoServidorLicencas);

                    txbChaveOffline.Text = Crypto4sec.Cifrar(lic.ToString(), "CHAVE_CRIPTOGRAFIA_PLACEHOLDER");
                    grdDados.IsEnabled = false;
                    btnGerar.IsEnabled = false;
                    break;
                case MessageBoxResult.No:
                    this.Close();
                    break;
                case MessageBoxResult.Cancel:
                    break;
            }
        }        

        /// <summary>
        /// Evento do botão para cancelar e fechar a janela
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Evento de click pra diminuir a quantidade de dias de validade da licença
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDiminuir_Click(object sender, RoutedEventArgs e)
        {
            int currentDays = Int32.Parse(txbDias.Text);
            if (currentDays > 1)
                txbDias.Text = (currentDays - 1).ToString();
        }

        /// <summary>
        /// Evento de click pra aumentar a quantidade de dias de validade da licença
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAumentar_Click(object sender, RoutedEventArgs e)
        {
            int currentDays = Int32.Parse(txbDias.Text);
            if (currentDays < LimiteDiasLicencaOffline)
                txbDias.Text = (currentDays + 1).ToString();
        }

        /// <summary>
        /// Evento de quando o usuário é selecionado no Combobox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbbUsuario_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int usuarioID = Registro.GetUsuarioPorNome(cbbUsuario.SelectedValue.ToString()).UsuarioID;
            List<string> nomesGrupoLicenca = Registro.GetGrupoDeLicencasDoUsuario(usuarioID).Select(gr => gr.Nome).ToList();
            cbbGrupoLicencas.ItemsSource = nomesGrupoLicenca;
        }
        /// <summary>
        /// Validação do código de ativação
        /// </summary>
        /// <param name="codigoAtivacao">código de ativação do computador</param>
        /// <returns></returns>
        private bool validaCodigoAtivacao(string codigoAtivacao)
        {
            string[] codigo = codigoAtivacao.Split('-');
            if (codigo.Length < 6)
            {
                CbMessageBox.Show(Lang.Message("Codigo_de_ativaca_invalido"), MessageBoxImagem.Erro);
                return false;
            }
            foreach (string parte in codigo)
            {
                if (parte.Length < 5)
                {
                    CbMessageBox.Show(Lang.Message("Codigo_de_ativaca_invalido"), MessageBoxImagem.Erro);
                    return false;
                }
            }
            return true;


        }   
    }
}
