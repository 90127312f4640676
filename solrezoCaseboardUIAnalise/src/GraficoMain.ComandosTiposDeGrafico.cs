/*
 * Handles the window's commands for saving and loading chart layout models and for switching the
 * selected chart's type. The three save paths first copy each UCGrafico's canvas position and
 * rendered size into the ConfiguracoesGrafico held in the Tag of its SfChart. They then serialize
 * Configuracoes, encrypt the text, and write it either to a .cbgm file on disk or to a database
 * record. Opening from the database runs the reverse chain (UTF-8 decode, decrypt, JSON parse,
 * deserialize) and passes the result to AbrirGraficos. ArquivoBancoDeDadosModelo is the state
 * these share: opening or inserting sets it, and a plain database save updates the record when it
 * is set and inserts one otherwise. The remaining handlers each check the selection and call
 * RemontarGrafico with one TiposGraficos value.
 */
using _solrezo.UTILS;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MathNet.Numerics.LinearAlgebra.Single;

using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Syncfusion.UI.Xaml.Charts;
using System.Windows.Media.Effects;
using System.Security.AccessControl;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Exports the current layout to a file the user picks. Every failure is caught and shown
        /// as the exception message, from a chart control without an SfChart to an I/O error while
        /// writing.
        /// </summary>
        private void btnSalvarModeloComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Canvas.GetLeft and GetTop return NaN for a chart whose attached Left/Top were
                // never set. ActualWidth and ActualHeight are 0 until the control has been through
                // layout. In those cases these are the values that get stored.
                foreach (UCGrafico Grafico in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    // FirstOrDefault yields null when the control holds no SfChart, and the .Tag
                    // access then throws. A Tag that is not a ConfiguracoesGrafico throws on the
                    // cast. Either way control jumps to the catch before any dialog opens.
                    ConfiguracoesGrafico Config = (ConfiguracoesGrafico)Grafico.FindVisualChildren<SfChart>().FirstOrDefault().Tag;
                    Config.PosicaoX = Canvas.GetLeft(Grafico);
                    Config.PosicaoY = Canvas.GetTop(Grafico);
                    Config.Altura = Grafico.ActualHeight;
                    Config.Largura = Grafico.ActualWidth;
                }

                // The filter uses the "description|pattern" format, so the dialog shows the
                // localized label and lists *.cbgm files. AddExtension with DefaultExt appends
                // .cbgm when the typed name has no extension.
                SaveFileDialog caixa = new SaveFileDialog();
                caixa.Filter = Lang.Label("Arquivo_de_Modelo_de_Grafico_Caseboard") + "|*.cbgm;";
                caixa.AddExtension = true;
                caixa.DefaultExt = ".cbgm";

                // ShowDialog returns bool?, so comparing with true treats both a cancel (false)
                // and null as "do nothing".
                if (caixa.ShowDialog() != true)
                    return;

                // The chosen path is stored in a window field rather than a local, so it outlives
                // this call.
                ArquivoModeloGraficoPath = caixa.FileName;

                // Serializes Configuracoes to JSON text and ciphers it with Crypto4sec. The same
                // key literal is passed to every Cifrar and Decifrar call in this file.
                var criptografado = Crypto4sec.Cifrar(Serializador.SerializarGrafico(Configuracoes, true).ToString(), "<CHAVE_SECRETA>");

                // WriteAllText replaces any file already at the path. This is how an earlier model
                // is overwritten once the user confirms it in the dialog.
                File.WriteAllText(ArquivoModeloGraficoPath, criptografado);
                CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Loads a chart model stored in the database. Nothing happens unless the user is logged
        /// in, confirms the explorer dialog and actually selects a file, and each of those early
        /// exits is silent.
        /// </summary>
        private void btnAbrirModelodoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                // The explorer is opened for Ferramenta.GraficoModelo with both boolean flags set
                // to true, whereas the save paths pass false, false.
                var explorer = new ExploradorCaseboard(Ferramenta.GraficoModelo, true, true) { TituloJanela = Lang.Label("Abrir"), Owner = this };

                explorer.Owner = this;
                if (explorer.ShowDialog() != true)
                    return;

                // A confirmed dialog can still come back without a selection. This check stops the
                // decode chain below from reading ArquivoBinario of a null reference.
                if (explorer.ArquivoSelecionado == null)
                    return;

                // The wait cursor is a disposable scope. Leaving the using block, normally or
                // through an exception, disposes it before the catch runs.
                using (new WaitCursor(TipoCursor.Grafico))
                {
                    // The reference is set only after decrypting and parsing succeed, so a record
                    // that fails to open does not become the target of a later database save.

                    var config = Serializador.DesserializarGrafico(JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(explorer.ArquivoSelecionado.ArquivoBinario), "<CHAVE_SECRETA>")), App.ConfiguracaoCaseboard.PaletasPersonalizadas, true);

                    ArquivoBancoDeDadosModelo = explorer.ArquivoSelecionado;

                    // Rebuilding runs inside the cursor scope, so the busy cursor stays until
                    // AbrirGraficos returns.
                    AbrirGraficos(config, true);
                }



            }
            catch (Exception ex)
            {
                // Errors from decryption, JSON parsing, deserialization or rebuilding all arrive
                // here and are shown as the raw exception text.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Saves to the database, choosing insert or update by whether ArquivoBancoDeDadosModelo is
        /// set. After an open it is non-null, so the opened record is overwritten. In a fresh
        /// window the first save inserts, and later saves update that new record.
        /// </summary>
        private void btnSalvarModeloNoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                // Same layout copy as the file export. It runs after the login check and before
                // the branch, so both the insert and the update serialize refreshed positions and
                // sizes.
                foreach (UCGrafico Grafico in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    ConfiguracoesGrafico Config = (ConfiguracoesGrafico)Grafico.FindVisualChildren<SfChart>().FirstOrDefault().Tag;
                    Config.PosicaoX = Canvas.GetLeft(Grafico);
                    Config.PosicaoY = Canvas.GetTop(Grafico);
                    Config.Altura = Grafico.ActualHeight;
                    Config.Largura = Grafico.ActualWidth;
                }

                // Null means no record is bound to the window yet. The explorer is then shown to
                // collect the name, folder, visibility, editability and segmentation for a new
                // record.
                if (ArquivoBancoDeDadosModelo == null)
                {
                    var explorer = new ExploradorCaseboard(Ferramenta.GraficoModelo, false, false) { TituloJanela = Lang.Label("Salvar"), Owner = this };

                    if (explorer.ShowDialog() != true)
                        return;

                    // A confirmed dialog with an empty name ends the command without saving and
                    // without a warning.
                    if (string.IsNullOrEmpty(explorer.NomeArquivo))
                        return;

                    // Creation metadata comes from the logged-in user and DateTime.Now, which is
                    // local time. The ID is filled in from the insert result further down.
                    var novoModelo = new ArquivoCaseboard
                    {
                        NomeArquivo = explorer.NomeArquivo,
                        Publico = explorer.Publico,
                        Editavel = explorer.Editavel,
                        IDPasta = explorer.IDPastaSelecionada,
                        IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                        NomeUsuarioCriacao = App.UsuarioLogado.Login,
                        DataCriacao = DateTime.Now,
                        SegementacoesArquivo = explorer.SegmentacoesArquivo
                    };

                    // Despite its name, this variable holds the plain serialized JSON. The next
                    // line ciphers it and converts the ciphered string to UTF-8 bytes for
                    // ArquivoBinario. Opening from the database undoes exactly these steps in
                    // reverse: UTF-8 decode, decipher, parse.
                    var criptografado = Serializador.SerializarGrafico(Configuracoes, true).ToString();
                    byte[] criptografadobytes = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(criptografado, "<CHAVE_SECRETA>"));

                    novoModelo.ArquivoBinario = criptografadobytes;

                    // The insert uses Ferramenta.Grafico and the main connection. Its return value
                    // is stored as the record's ID before the object is bound, so the segmentation
                    // insert below receives a record that already carries it.
                    novoModelo.ID = GraficoBO.InserirGrafico(novoModelo, App.UsuarioLogado, Ferramenta.Grafico, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    ArquivoBancoDeDadosModelo = novoModelo;

                    // Segmentation is written through ArquivoBO with Ferramenta.GraficoModelo on
                    // the analysis server connection. If this call throws, the record is already
                    // inserted and bound, so the next plain save takes the update branch.
                    ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoBancoDeDadosModelo, Ferramenta.GraficoModelo, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
                }
                else
                {
                    // Update branch: only the change timestamp, the changing user and the binary
                    // content are assigned. Name, folder, visibility and segmentation are not
                    // modified here.
                    ArquivoBancoDeDadosModelo.DataUltimaAlteracao = DateTime.Now;
                    ArquivoBancoDeDadosModelo.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
                    ArquivoBancoDeDadosModelo.NomeUsuarioAlteracao = App.UsuarioLogado.Login;

                    var criptografado = Serializador.SerializarGrafico(Configuracoes, true).ToString();
                    byte[] criptografadobytes = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(criptografado, "<CHAVE_SECRETA>"));

                    ArquivoBancoDeDadosModelo.ArquivoBinario = criptografadobytes;
                    // AlterarGrafico receives the whole bound object, including whatever ID it
                    // carried when it was opened or inserted.
                    GraficoBO.AlterarGrafico(ArquivoBancoDeDadosModelo, App.UsuarioLogado, Ferramenta.Grafico, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Always inserts a new record, even when one is already bound, and then rebinds the window
        /// to the copy. Later plain saves therefore update the copy and leave the earlier record as
        /// it was.
        /// </summary>
        private void btnSalvarModeloNoBancoComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;


                // Refreshes layout into each chart's Tag before serializing, exactly as the other
                // two save commands do.
                foreach (UCGrafico Grafico in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    ConfiguracoesGrafico Config = (ConfiguracoesGrafico)Grafico.FindVisualChildren<SfChart>().FirstOrDefault().Tag;
                    Config.PosicaoX = Canvas.GetLeft(Grafico);
                    Config.PosicaoY = Canvas.GetTop(Grafico);
                    Config.Altura = Grafico.ActualHeight;
                    Config.Largura = Grafico.ActualWidth;
                }

                // Unlike the plain save, the explorer is shown every time, because a new record
                // always needs its own name and location.
                var explorer = new ExploradorCaseboard(Ferramenta.GraficoModelo, false, false) { TituloJanela = Lang.Label("Salvar"), Owner = this };

                if (explorer.ShowDialog() != true)
                    return;

                // An empty name ends the command silently, with nothing written and no binding
                // changed.
                if (string.IsNullOrEmpty(explorer.NomeArquivo))
                    return;

                var novoModelo = new ArquivoCaseboard
                {
                    NomeArquivo = explorer.NomeArquivo,
                    Publico = explorer.Publico,
                    Editavel = explorer.Editavel,
                    IDPasta = explorer.IDPastaSelecionada,
                    IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                    NomeUsuarioCriacao = App.UsuarioLogado.Login,
                    DataCriacao = DateTime.Now,
                    SegementacoesArquivo = explorer.SegmentacoesArquivo
                };

                // Same chain as the plain save: JSON text, then ciphered text, then UTF-8 bytes.
                var criptografado = Serializador.SerializarGrafico(Configuracoes, true).ToString();
                byte[] criptografadobytes = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(criptografado, "<CHAVE_SECRETA>"));

                novoModelo.ArquivoBinario = criptografadobytes;

                // Insert then bind, in the same order as the plain save's insert branch, so ID and
                // segmentation handling behave the same way.
                novoModelo.ID = GraficoBO.InserirGrafico(novoModelo, App.UsuarioLogado, Ferramenta.Grafico, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                ArquivoBancoDeDadosModelo = novoModelo;

                ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoBancoDeDadosModelo, Ferramenta.GraficoModelo, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// The chart-type commands all follow one pattern: check the selection, find the SfChart
        /// inside the selected control's grdPrincipal, and rebuild it as the given TiposGraficos
        /// inside a wait-cursor scope. When ValidarSelecaoDeGrafico returns false, the command ends
        /// without a message from this method.
        /// </summary>
        private void btnColunas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                // The chart is looked up on every command rather than cached, so whatever
                // GraficoSelecionado is at that moment is what gets rebuilt.
                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Colunas, false);
            }
            catch (Exception)
            {
                // The exception is discarded, so any failure is reported with the same "no chart
                // selected" message, including one thrown inside RemontarGrafico.
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Rebuilds the selected chart as TiposGraficos.Barras, with the same flow and error
        /// message as the Colunas command.
        /// </summary>
        private void btnBarras_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Barras, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Maps to TiposGraficos.Pizza. The false argument is passed by every chart-type command in
        /// this file.
        /// </summary>
        private void btnPizza_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Pizza, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// This handler's target value is TiposGraficos.Rosca.
        /// </summary>
        private void btnDoughut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Rosca, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.Linhas for the chart found in the selected control.
        /// </summary>
        private void btnLinhas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Linhas, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.Curvas.
        /// </summary>
        private void btnCurvas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Curvas, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.Degraus.
        /// </summary>
        private void btnDegraus_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Degraus, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// btnArea maps to TiposGraficos.AreaLinha, not to a value named Area.
        /// </summary>
        private void btnArea_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.AreaLinha, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.AreaCurva.
        /// </summary>
        private void btnAreaCurvas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.AreaCurva, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.AreaDegrau.
        /// </summary>
        private void btnAreaDegraus_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.AreaDegrau, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// First of the stacked variants; it passes TiposGraficos.ColunasEmpilhadas.
        /// </summary>
        private void btnColunasEmpilhadas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.ColunasEmpilhadas, false);

            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.BarrasEmpilhadas.
        /// </summary>
        private void btnBarrasEmpilhadas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.BarrasEmpilhadas, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// The enum value is AreasEmpilhadas (plural), while the handler name uses Area.
        /// </summary>
        private void btnAreaEmpilhadas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.AreasEmpilhadas, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.Piramide.
        /// </summary>
        private void btnPiramide_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Piramide, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.Funil.
        /// </summary>
        private void btnFunil_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Funil, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Selects TiposGraficos.Dispersao.
        /// </summary>
        private void btnDispersao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.Dispersao, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// This handler and the two after it match the stacked commands above, each passing the
        /// corresponding value ending in 100.
        /// </summary>
        private void btnColunasEmpilhadas100_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.ColunasEmpilhadas100, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Passes TiposGraficos.BarrasEmpilhadas100.
        /// </summary>
        private void btnBarrasEmpilhadas100_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.BarrasEmpilhadas100, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Passes TiposGraficos.AreasEmpilhadas100, again with the plural Areas.
        /// </summary>
        private void btnAreaEmpilhadas100_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecaoDeGrafico())
                    return;

                SfChart grafico = GraficoSelecionado.grdPrincipal.LocalizaChild<SfChart>();

                using (new WaitCursor(TipoCursor.Grafico))
                    RemontarGrafico(grafico, TiposGraficos.AreasEmpilhadas100, false);
            }
            catch (Exception)
            {
                CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
        }
    }
}
