/*
 * Builds a tooltip for a link between two entities: each end's icon and rendered label, arrow
 * shapes for the link's direction, and a rich-text list of details. The constructor drives
 * everything in order: it draws side A, then side B, sets the arrows from the direction string,
 * and then fills rtbVisualizadorDados with one of two methods depending on the multiplicity. Both
 * fill methods empty the rich text box before adding paragraphs. Any exception during construction
 * is shown in a message box instead of being thrown, so the control can be left partly filled.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCToolTipLigacao.xaml
    /// </summary>
    public partial class UCToolTipLigacao : UserControl
    {
        /// <summary>
        /// A null ligacaoVisual leaves every element as the XAML defined it. A direction string
        /// other than "-&gt;", "&lt;-" or "&lt;-&gt;" leaves both arrows' visibility untouched.
        /// </summary>
        public UCToolTipLigacao(LigacaoVisual ligacaoVisual)
        {
            InitializeComponent();
            try
            {
                if(ligacaoVisual != null)
                {
                    DesenharEntidade(ligacaoVisual.EntidadeVisualA, "A");
                    DesenharEntidade(ligacaoVisual.EntidadeVisualB, "B");
                    if (ligacaoVisual.Ligacao.Direcao == "->")
                    {
                        polSetaDireita.Visibility = Visibility.Visible;
                    }
                    else if (ligacaoVisual.Ligacao.Direcao == "<-")
                    {
                        polSetaEsquerda.Visibility = Visibility.Visible;
                    }
                    else if (ligacaoVisual.Ligacao.Direcao == "<->")
                    {
                        polSetaEsquerda.Visibility = Visibility.Visible;
                        polSetaDireita.Visibility = Visibility.Visible;
                    }

                    // Only Multipla shows the link's display name and its attribute values. Every
                    // other multiplicity goes to the grouped summary, and tbNomeLigacao is not
                    // set.
                    if (ligacaoVisual.Multiplicidade == Multiplicidade.Multipla)
                    {
                        tbNomeLigacao.Text = ligacaoVisual.Ligacao.NomeExibicao;
                        VisualizarDadosDoItem(ligacaoVisual.Ligacao);
                    }
                    else
                    {
                        VisualizarDadosLigacaoAgrupada(ligacaoVisual);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Any lado other than "A", including "B", writes to the B-side controls.
        /// </summary>
        private void DesenharEntidade(EntidadeVisual entidadeVisual, string lado)
        {
            if (lado == "A")
            {
                imgIconeA.Source = entidadeVisual.ImagemExibicao;
            }
            else
            {
                imgIconeB.Source = entidadeVisual.ImagemExibicao;
            }

            // The formatted label is drawn into a DrawingGroup and wrapped in a DrawingImage so it
            // can be shown by an Image control. The drawing content is committed when the
            // DrawingContext is closed at the end of the using block.
            DrawingGroup drawingGroup = new DrawingGroup();
            using (DrawingContext dc = drawingGroup.Open())
            {
                dc.DrawText(entidadeVisual.EtiquetaVisual.TextoFormatado, new Point(0, 0));
                DrawingImage imgFormattedText = new DrawingImage(drawingGroup);
                if (lado == "A")
                {
                    // The Image is given the text's own size, so the label is not stretched.
                    imgEtiquetaA.Height = entidadeVisual.EtiquetaVisual.TextoFormatado.Height;
                    imgEtiquetaA.Width = entidadeVisual.EtiquetaVisual.TextoFormatado.Width;
                    imgEtiquetaA.Source = imgFormattedText;
                }
                else
                {
                    imgEtiquetaB.Height = entidadeVisual.EtiquetaVisual.TextoFormatado.Height;
                    imgEtiquetaB.Width = entidadeVisual.EtiquetaVisual.TextoFormatado.Width;
                    imgEtiquetaB.Source = imgFormattedText;
                }
            }
        }

        /// <summary>
        /// Lists the visible model-specific attributes, then the visible standard link attributes,
        /// one bold "name: value" paragraph per non-empty value.
        /// </summary>
        private void VisualizarDadosDoItem(Ligacao ligacao)
        {
            List<AtributoModelo> listaAtributos = new List<AtributoModelo>();
            List<AtributoModelo> lstAtributosPadrao = new List<AtributoModelo>();

            // For the "lGenerica" link model no model lookup is made, and listaAtributos stays
            // empty. Only standard attributes are then shown.
            if (ligacao.LigacaoModelo.Nome != "lGenerica")
            {
                listaAtributos = LigacaoModeloHelper.GetAtributos(App.Modelo, ligacao.LigacaoModelo.Nome);
            }

            lstAtributosPadrao = AtributoHelper.GetAtributosPadraoLigacao().Where(atr => atr.Visivel == true).ToList();

            //limpa tudo que tiver no rtbVisualizadorDados
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            // One parameter object is shared by both loops. Only AtributoModelo changes per
            // attribute, and masking and string return stay on for all of them.
            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros();
            parametros.AplicarMascara = true;
            parametros.RetornarComoString = true;

            foreach (AtributoModelo atributoModelo in listaAtributos.Where(atr => atr.Visivel == true))
            {
                parametros.AtributoModelo = atributoModelo;

                // A null result becomes a null string through ?. and is then skipped below.
                string valorAtributo = LigacaoHelper.GetValorAtributo(ligacao, parametros)?.ToString();
                Paragraph itemParagraph = new Paragraph();
                itemParagraph.LineHeight = 7;
                itemParagraph.Inlines.Add(new Bold(new Run(atributoModelo.NomeExibicao + ": ")));

                // When the value is null or empty, the paragraph built above is discarded, so the
                // attribute does not appear at all.
                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    // For Arquivo, FotoIdentificacao and Digital attributes the raw value is
                    // replaced by the Preenchido label.
                    if (atributoModelo.Tipo == TipoDeDado.Arquivo || atributoModelo.Tipo == TipoDeDado.FotoIdentificacao || atributoModelo.Tipo == TipoDeDado.Digital)
                    {
                        valorAtributo = Lang.Label("Preenchido");
                    }
                    itemParagraph.Inlines.Add(new Run(valorAtributo));
                    rtbVisualizadorDados.Document.Blocks.Add(itemParagraph);
                }
            }

            // Standard attributes are printed as returned, with no label substitution by type.
            foreach (AtributoModelo atributoModelo in lstAtributosPadrao.Where(atr => atr.Visivel == true))
            {
                parametros.AtributoModelo = atributoModelo;

                string valorAtributo = LigacaoHelper.GetValorAtributo(ligacao, parametros)?.ToString();
                Paragraph itemParagraph = new Paragraph();
                itemParagraph.LineHeight = 7;
                itemParagraph.Inlines.Add(new Bold(new Run(atributoModelo.NomeExibicao + ": ")));

                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    itemParagraph.Inlines.Add(new Run(valorAtributo));
                    rtbVisualizadorDados.Document.Blocks.Add(itemParagraph);
                }
            }
        }
        /// <summary>
        /// Writes a multiplicity row, then a summed-attribute row only for the two "com soma"
        /// variants, and always a label row.
        /// </summary>
        private void VisualizarDadosLigacaoAgrupada(LigacaoVisual ligacaoVisual)
        {
            //limpa tudo que tiver no rtbVisualizadorDados
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            Paragraph itemParagraph = new Paragraph();
            itemParagraph.LineHeight = 7;
            itemParagraph.Inlines.Add(new Bold(new Run(Lang.Label("Multiplicidade") + ": ")));
            // Only the four listed values add a value run. Any other value leaves the row with
            // just its bold caption.
            switch (ligacaoVisual.Multiplicidade)
            {
                case Multiplicidade.Unica:
                    itemParagraph.Inlines.Add(new Run(Lang.Label("Unica")));
                    break;
                case Multiplicidade.Direcionada:
                    itemParagraph.Inlines.Add(new Run(Lang.Label("Direcionada")));
                    break;
                case Multiplicidade.UnicaComSoma:
                    itemParagraph.Inlines.Add(new Run(Lang.Label("Unica_com_soma")));
                    break;
                case Multiplicidade.DirecionadaComSoma:
                    itemParagraph.Inlines.Add(new Run(Lang.Label("Direcionada_com_soma")));
                    break;
            }
            rtbVisualizadorDados.Document.Blocks.Add(itemParagraph);

            // For example, UnicaComSoma produces three paragraphs and Unica produces two.
            if (ligacaoVisual.Multiplicidade == Multiplicidade.DirecionadaComSoma || ligacaoVisual.Multiplicidade == Multiplicidade.UnicaComSoma)
            {
                Paragraph itemParagraph2 = new Paragraph();
                itemParagraph2.LineHeight = 7;
                itemParagraph2.Inlines.Add(new Bold(new Run(Lang.Label("Atributo_somado") + ": ")));
                // The link's custom lower label is shown as the summed attribute.
                itemParagraph2.Inlines.Add(new Run(ligacaoVisual.Ligacao.EtiquetaInferiorPersonalizada));
                rtbVisualizadorDados.Document.Blocks.Add(itemParagraph2);
            }

            // This row is added even when EtiquetaPersonalizada is empty.
            Paragraph itemParagraph3 = new Paragraph();
            itemParagraph3.LineHeight = 7;
            itemParagraph3.Inlines.Add(new Bold(new Run(Lang.Label("Etiqueta") + ": ")));
            itemParagraph3.Inlines.Add(new Run(ligacaoVisual.Ligacao.EtiquetaPersonalizada));
            rtbVisualizadorDados.Document.Blocks.Add(itemParagraph3);
        }

    }
}
