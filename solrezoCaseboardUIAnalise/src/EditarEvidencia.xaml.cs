/*
 * Shows one evidence's attributes as editable fields and writes them back on confirmation. On
 * load, it takes an entity model from ExploradorDeArquivosHelper, builds a field for each of its
 * attributes followed by the default entity attributes, and fills them from the evidence's
 * EntidadeEvidencia. Confirming copies the fields into that entity and rejects a label already
 * used by another evidence in the collection. Otherwise it closes with DialogResult true;
 * cancelling closes with false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EditarEvidencia.xaml
    /// </summary>
    public partial class EditarEvidencia : ChromelessWindow
    {
        #region Propriedades
        
        /// <summary>
        /// The only constructor replaces these initial instances with its arguments.
        /// </summary>
        public Colecao Colecao = new Colecao();
        public Evidencia Evidencia = new Evidencia();
        public List<Evidencia> ListaDeEvidencia = new List<Evidencia>();
        public string NomeDaEvidenciaSelecionada;
        #endregion Propriedades

        #region Construtores

        public EditarEvidencia(Colecao colecao, Evidencia evidencia)
        {
            InitializeComponent();
            this.Colecao = colecao;
            this.Evidencia = evidencia;
            NomeDaEvidenciaSelecionada = evidencia.Nome;
        }

        #endregion Construtores

        #region Metodos

        /// <summary>
        /// Model attributes come first, then the default ones. UpdateLayout runs before Focus so
        /// the first field is realized and can take focus; First throws InvalidOperationException
        /// when the stack has no children.
        /// </summary>
        private void PreencherTelaComCamposDaColecao(EntidadeModelo entidadeModelo, StackPanel stack)
        {
            stack.Children.Clear();

            foreach (var item in entidadeModelo.Atributos)
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(item, TipoObjeto.Entidade) as UIElement);
            }

            foreach (var item in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(item, TipoObjeto.Entidade) as UIElement);
            }

            foreach (var item in stack.Children)
            {
                FrameworkElement elementoDeIteracao = item as FrameworkElement;
                // Thickness order is left, top, right, bottom: 20 to the left, 40 to the right and
                // 10 below each field.
                elementoDeIteracao.Margin = new Thickness(20, 0, 40, 10);
            }

            stack.UpdateLayout();
            stack.Children.OfType<UIElement>().First().Focus();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var modeloEvidencia = ExploradorDeArquivosHelper.GetEntidadeModeloColecoes();

            PreencherTelaComCamposDaColecao(modeloEvidencia, stkEvidencia);

            AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(Evidencia.EntidadeEvidencia, stkEvidencia, null);
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string nomeAtualDaEvidencia = Evidencia.Nome;
                // The fields are written before the name check, so the check compares against the
                // label just typed, and a rejected label has already been stored in
                // EntidadeEvidencia.
                AtributoUIHelper.InserirAtributosNoObjeto(Evidencia.EntidadeEvidencia, stkEvidencia, true);

                foreach (var item in Colecao.Evidencias)
                {
                    // ReferenceEquals skips the evidence being edited, so keeping its own name is
                    // allowed. Example: renaming to another evidence's Nome shows the message and
                    // leaves the window open; the comparison is case-sensitive.
                    if (!ReferenceEquals(item, Evidencia) && item.Nome == Evidencia.EntidadeEvidencia.Etiqueta)
                    {
                        CbMessageBox.Show(Lang.Message("Ja_existe_uma_evidencia_com_este_nome"));
                        return;
                    }
                }

                // Setting DialogResult closes a window opened with ShowDialog; on a window not
                // shown as a dialog it throws, and the catch reports it.
                DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion Metodos
    }
}
