/*
 * Handles the explorer window's toolbar commands that open analysis dialogs. The OCR search
 * handler opens PesquisarOCR with the device list from GetDispositivos. The other five run the
 * same gate in a fixed order: a license check for their Ferramenta, a non-empty tvEvidencias tree,
 * and a default-items setting for the "Explorador de Celulares" provider in App.Modelo. If all
 * three pass, each opens a modal EnviarDados dialog for its own Ferramenta value. Any exception in
 * a handler is caught and shown in a message box, so a failure never leaves the window.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using DlibDotNet;
using MetadataExtractor;
using Newtonsoft.Json;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

namespace _solrezo.Caseboard.UI.Analise
{
   public partial class ExploradorCelular
   {
      /// <summary>
      /// These commands are static, so every window of this class shares the same instances;
      /// bindings refer to them by field name. Only the handlers below are defined here.
      /// </summary>
      public static RoutedCommand btnNovoDispositivo = new RoutedCommand();
      public static RoutedCommand btnRemoverDispositivo = new RoutedCommand();
      public static RoutedCommand btnNovo = new RoutedCommand();
      public static RoutedCommand btnAbrir = new RoutedCommand();
      public static RoutedCommand btnSalvar = new RoutedCommand();
      public static RoutedCommand btnSalvarComo = new RoutedCommand();
      public static RoutedCommand btnProcessarMetadados = new RoutedCommand();
      public static RoutedCommand btnExplorarMetadados = new RoutedCommand();
      public static RoutedCommand btnGerarHashes = new RoutedCommand();
      public static RoutedCommand btnCompararHashes = new RoutedCommand();
      public static RoutedCommand btnProcessarFaces = new RoutedCommand();
      public static RoutedCommand btnAnalisarClusterFaces = new RoutedCommand();
      public static RoutedCommand btnAnaliseDeVinculosFaces = new RoutedCommand();
      public static RoutedCommand btnPesquisarFaces = new RoutedCommand();
      public static RoutedCommand btnProcessarOCR = new RoutedCommand();
      public static RoutedCommand btnPesquisarOCR = new RoutedCommand();
      public static RoutedCommand btnProcessarDeteccaoDeObjetos = new RoutedCommand();
      public static RoutedCommand btnPesquisarDeteccaoDeObjetos = new RoutedCommand();
      public static RoutedCommand btnAnaliseDeVinculos = new RoutedCommand();
      public static RoutedCommand btnMapa = new RoutedCommand();
      public static RoutedCommand btnGrafico = new RoutedCommand();
      public static RoutedCommand btnPadroesTemporais = new RoutedCommand();
      public static RoutedCommand btnConjuntos = new RoutedCommand();

      /// <summary>
      /// Skips the license, tree and model checks the other handlers make, and relies only on the
      /// list that GetDispositivos returns.
      /// </summary>
      private void btnPesquisarOCR_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         try
         {
            List<Dispositivo> listaDispositivos = GetDispositivos();

            // When the list is empty, no dialog opens and no message appears.
            if (listaDispositivos.Any())
            {
               Window form = new PesquisarOCR(listaDispositivos);
               // Setting Owner before ShowDialog keeps the modal dialog over this window. The call
               // blocks until the dialog closes.
               form.Owner = this;
               form.ShowDialog();
            }
         }
         catch (Exception ex)
         {
            // Exceptions from GetDispositivos or from building the dialog end up here, shown with
            // their raw message under the explorer caption.
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
         }
      }

      /// <summary>
      /// Each gate shows its own warning and returns, so a later check never runs once an earlier
      /// one fails. The handlers for Mapa, PadroesTemporais, Grafico and Conjuntos repeat this
      /// sequence and differ only in the Ferramenta value.
      /// </summary>
      private void btnAnaliseDeVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         try
         {
            // The license check comes first, so an unlicensed user sees its result even when no
            // device has been added.
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, true))
               return;

            // Only the count of top-level items in the evidence tree is checked here.
            // GetDispositivos is still called afterwards to build the list that is passed on.
            if (tvEvidencias.Items.Count == 0)
            {
               CbMessageBox.Show(Lang.Message("Adicione_dispositivos_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            // The provider name is compared exactly and case-sensitively with "Explorador de
            // Celulares". If ItensPadrao were null, FirstOrDefault would throw, and the catch
            // block would show that message instead of this warning.
            if (App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares") == null)
            {
               CbMessageBox.Show(Lang.Message("Seu_modelo_nao_possui_uma_configuracao_de_itens_padrao_para_o_Explorador_de_Celulares_Configure_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            // The Ferramenta value passed here is the only difference between this dialog and the
            // ones opened by the Mapa, PadroesTemporais, Grafico and Conjuntos handlers.
            Window form = new EnviarDados(GetDispositivos(), Ferramenta.AnaliseDeVinculos);
            form.Owner = this;
            form.ShowDialog();
         }
         catch (Exception ex)
         {
            // Errors from the license check, from the model lookup or from the dialog itself are
            // all reported the same way.
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
         }
      }

      /// <summary>
      /// Runs the same three checks as the AnaliseDeVinculos handler, then opens EnviarDados with
      /// Ferramenta.Mapa.
      /// </summary>
      private void btnMapa_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         try
         {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa, true))
               return;

            if (tvEvidencias.Items.Count == 0)
            {
               CbMessageBox.Show(Lang.Message("Adicione_dispositivos_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            if (App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares") == null)
            {
               CbMessageBox.Show(Lang.Message("Seu_modelo_nao_possui_uma_configuracao_de_itens_padrao_para_o_Explorador_de_Celulares_Configure_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            Window form = new EnviarDados(GetDispositivos(), Ferramenta.Mapa);
            form.Owner = this;
            form.ShowDialog();
         }
         catch (Exception ex)
         {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
         }
      }

      /// <summary>
      /// Uses the same gate sequence, with Ferramenta.PadroesTemporais both in the license check
      /// and in the dialog.
      /// </summary>
      private void btnPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         try
         {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais, true))
               return;

            if (tvEvidencias.Items.Count == 0)
            {
               CbMessageBox.Show(Lang.Message("Adicione_dispositivos_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            if (App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares") == null)
            {
               CbMessageBox.Show(Lang.Message("Seu_modelo_nao_possui_uma_configuracao_de_itens_padrao_para_o_Explorador_de_Celulares_Configure_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            Window form = new EnviarDados(GetDispositivos(), Ferramenta.PadroesTemporais);
            form.Owner = this;
            form.ShowDialog();
         }
         catch (Exception ex)
         {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
         }
      }

      /// <summary>
      /// Uses the same gate sequence, with Ferramenta.Grafico passed to the license check and to
      /// EnviarDados.
      /// </summary>
      private void btnGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         try
         {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico, true))
               return;

            if (tvEvidencias.Items.Count == 0)
            {
               CbMessageBox.Show(Lang.Message("Adicione_dispositivos_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            if (App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares") == null)
            {
               CbMessageBox.Show(Lang.Message("Seu_modelo_nao_possui_uma_configuracao_de_itens_padrao_para_o_Explorador_de_Celulares_Configure_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            Window form = new EnviarDados(GetDispositivos(), Ferramenta.Grafico);
            form.Owner = this;
            form.ShowDialog();
         }
         catch (Exception ex)
         {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
         }
      }

      /// <summary>
      /// Uses the same gate sequence for Ferramenta.Conjuntos. Any change to the checks must be
      /// copied into each of these five handlers.
      /// </summary>
      private void btnConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
      {
         try
         {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos, true))
               return;

            if (tvEvidencias.Items.Count == 0)
            {
               CbMessageBox.Show(Lang.Message("Adicione_dispositivos_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            if (App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares") == null)
            {
               CbMessageBox.Show(Lang.Message("Seu_modelo_nao_possui_uma_configuracao_de_itens_padrao_para_o_Explorador_de_Celulares_Configure_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
               return;
            }

            // As in the other handlers, the dialog is given a fresh list from GetDispositivos, not
            // the tree items that were counted.
            Window form = new EnviarDados(GetDispositivos(), Ferramenta.Conjuntos);
            form.Owner = this;
            form.ShowDialog();
         }
         catch (Exception ex)
         {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
         }
      }
   }
}
