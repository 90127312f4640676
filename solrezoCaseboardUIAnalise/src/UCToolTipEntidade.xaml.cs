/*
 * Fills a tooltip with an entity's name, icon and visible attribute values, shown as paragraphs
 * with bold names in a rich text box. One constructor takes an EntidadeVisual and uses its display
 * image. The other takes a bare Entidade and looks its icon up through IconeHelper. Both hand the
 * entity to VisualizarDadosDoItem, which lists the model's attributes first and the default
 * attributes after them. Null input leaves the control empty, and exceptions are shown in a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCToolTipEntidade.xaml
    /// </summary>
    public partial class UCToolTipEntidade : UserControl
    {
        public UCToolTipEntidade(EntidadeVisual entidadeVisual)
        {
            InitializeComponent();

            try
            {
                if (entidadeVisual != null)
                {
                    // Invoke runs the block synchronously on the UI thread, so the tooltip is
                    // filled before the constructor returns.
                    Application.Current.Dispatcher.Invoke(() =>
                        {
                            tbNomeEntidade.Text = entidadeVisual.Entidade.NomeExibicao;
                            imgIcone.Source = entidadeVisual.ImagemExibicao;

                            VisualizarDadosDoItem(entidadeVisual.Entidade);
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        public UCToolTipEntidade(Entidade entidade)
        {
            InitializeComponent();

            try
            {
                if (entidade != null)
                {
                    imgIcone.Source = IconeHelper.GetIcone(entidade.Icone);
                    tbNomeEntidade.Text = entidade.NomeExibicao;

                    VisualizarDadosDoItem(entidade);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void VisualizarDadosDoItem(Entidade entidade)
        {
            List<AtributoModelo> atributosVisiveis = new List<AtributoModelo>();
            // Only the default attributes marked Visivel are kept here.
            atributosVisiveis = AtributoHelper.GetAtributosPadraoEntidade().Where(atr => atr.Visivel).ToList();

            // The model's attributes are looked up by the entity model's name in App.Modelo.
            List<AtributoModelo> atributos = EntidadeModeloHelper.GetAtributos(App.Modelo, entidade.EntidadeModelo.Nome);

            // Any existing content is cleared first, so the box shows only this entity.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            // A single parameter object is reused, and only its AtributoModelo changes for each
            // attribute.
            var Localizar = new AtributoHelperGetParametros { AplicarMascara = true, RetornarComoString = true };

            foreach (AtributoModelo atributo in atributos.Where(atr => atr.Visivel))
            {
                Localizar.AtributoModelo = atributo;
                object retorno = EntidadeHelper.GetValorAtributo(entidade, Localizar);
                string valor = retorno?.ToString();

                System.Windows.Documents.Paragraph paragraph = new System.Windows.Documents.Paragraph();
                paragraph.LineHeight = 7;

                paragraph.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(atributo.NomeExibicao + ": ")));

                // An attribute whose value is null or empty adds no paragraph at all, not even its
                // name.
                if (!string.IsNullOrEmpty(valor))
                {
                    // For Arquivo, FotoIdentificacao and Digital attributes, the raw value is
                    // replaced by the localised "Preenchido" label.
                    if (atributo.Tipo == TipoDeDado.Arquivo || atributo.Tipo == TipoDeDado.FotoIdentificacao || atributo.Tipo == TipoDeDado.Digital)
                        valor = _solrezo.Languages.Lang.Label("Preenchido");

                    paragraph.Inlines.Add(new System.Windows.Documents.Run(valor));

                    rtbVisualizadorDados.Document.Blocks.Add(paragraph);
                }
            }

            // Default attributes follow the model ones. They have no type-based substitution, so
            // their raw string value is shown as is.
            foreach (AtributoModelo atributo in atributosVisiveis.Where(atr => atr.Visivel))
            {
                Localizar.AtributoModelo = atributo;
                object retorno = EntidadeHelper.GetValorAtributo(entidade, Localizar);
                string valor = retorno?.ToString();

                System.Windows.Documents.Paragraph paragraph = new System.Windows.Documents.Paragraph();
                paragraph.LineHeight = 7;

                paragraph.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run($"{atributo.NomeExibicao}: ")));

                if (!string.IsNullOrEmpty(valor))
                {
                    paragraph.Inlines.Add(new System.Windows.Documents.Run(valor));

                    rtbVisualizadorDados.Document.Blocks.Add(paragraph);
                }
            }
        }
    }
}
