/*
 * User control that shows an icon, a display name and a list of attributes for either an Entidade
 * or a Ligacao. Both constructors set the icon and name, then hand the item to
 * VisualizarDadosDoItem. That method clears the rich text box and adds one bold-labelled paragraph
 * per value. For a Ligacao, the two endpoint names come first. Then the model's visible attributes
 * are listed, followed by the visible default attributes. Attributes with no value are left out
 * entirely.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCToolTip.xaml
    /// </summary>
    public partial class UCToolTip : UserControl
    {
        /// <summary>
        /// The icon comes from the visual's ImagemExibicao, and the name from its Entidade's
        /// NomeExibicao.
        /// </summary>
        public UCToolTip(EntidadeVisual EntidadeVisual)
        {
            InitializeComponent();

            imgIcone.Source = EntidadeVisual.ImagemExibicao;
            tbNomeEntidade.Text = EntidadeVisual.Entidade.NomeExibicao;

            if (EntidadeVisual is not null)
                VisualizarDadosDoItem(EntidadeVisual.Entidade);

        }

        public UCToolTip(LigacaoVisual liagacaoVisual)
        {
            InitializeComponent();

            // Takes the shared "LigacaoBranco" application resource. It is null if that resource
            // is missing or is not an ImageSource.
            imgIcone.Source = Application.Current.Resources["LigacaoBranco"] as System.Windows.Media.ImageSource;
            tbNomeEntidade.Text = liagacaoVisual.Ligacao.NomeExibicao;

            if (liagacaoVisual is not null)
                VisualizarDadosDoItem(liagacaoVisual.Ligacao);
        }

        /// <summary>
        /// Takes an object and only fills in attributes for an Entidade or a Ligacao. For any other
        /// type, it returns after clearing the box.
        /// </summary>
        private void VisualizarDadosDoItem(object itemSelecionado)
        {

            List<AtributoModelo> atributos = new();
            List<AtributoModelo> atributosPadrao = new();

            // Selecting everything and setting the selection to empty text clears whatever an
            // earlier call added.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            if (itemSelecionado is Ligacao l)
            {
                var entA = l.EntidadeA.NomeExibicao;
                var entB = l.EntidadeB.NomeExibicao;

                Paragraph parA = new();
                parA.LineHeight = 7;
                parA.Inlines.Add(new Bold(new Run("Entidade A: ")));

                // The labelled paragraph is built either way, but it is added to the document only
                // when the endpoint has a name.
                if (!string.IsNullOrEmpty(entA))
                {
                    parA.Inlines.Add(new Run(entA));
                    rtbVisualizadorDados.Document.Blocks.Add(parA);
                }

                Paragraph parB = new();
                parB.LineHeight = 7;
                parB.Inlines.Add(new Bold(new Run("Entidade B: ")));

                if (!string.IsNullOrEmpty(entB))
                {
                    parB.Inlines.Add(new Run(entB));
                    rtbVisualizadorDados.Document.Blocks.Add(parB);
                }
            }

            if (itemSelecionado is Entidade entidade)
            {
                // The model-specific attribute list is looked up in App.Modelo by the item's model
                // name.
                atributos = EntidadeModeloHelper.GetAtributos(App.Modelo, entidade.EntidadeModelo.Nome);
                atributosPadrao = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel).ToList();
            }
            else if (itemSelecionado is Ligacao ligacao)
            {
                atributos = LigacaoModeloHelper.GetAtributos(App.Modelo, ligacao.LigacaoModelo.Nome);
                atributosPadrao = AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel).ToList();
            }
            else
                return;

            // One parameter object is reused for every attribute; only AtributoModelo is
            // reassigned on each pass.
            AtributoHelperGetParametros atributoHelper = new()
            {
                AplicarMascara = true,
                RetornarComoString = true
            };

            foreach (var padrao in atributos.Where(atr => atr.Visivel))
            {
                var valor = string.Empty;
                atributoHelper.AtributoModelo = padrao;

                // Stays null if the helper returns null, and then the check below skips the
                // paragraph.
                if (itemSelecionado is Entidade entidadeSelecionada)
                    valor = EntidadeHelper.GetValorAtributo(entidadeSelecionada, atributoHelper)?.ToString();
                else if (itemSelecionado is Ligacao ligacaoSelecionada)
                    valor = LigacaoHelper.GetValorAtributo(ligacaoSelecionada, atributoHelper)?.ToString();

                Paragraph par = new();
                par.LineHeight = 7;
                par.Inlines.Add(new Bold(new Run(padrao.NomeExibicao + ": ")));

                // An attribute whose value is null or empty adds no line, not even its label.
                if (!string.IsNullOrEmpty(valor))
                {
                    par.Inlines.Add(new Run(valor));
                    rtbVisualizadorDados.Document.Blocks.Add(par);
                }
            }

            // Default attributes are listed after all model-specific ones, in the order the helper
            // returned them.
            foreach (var padrao in atributosPadrao.Where(atr => atr.Visivel))
            {
                var valor = string.Empty;
                atributoHelper.AtributoModelo = padrao;

                if (itemSelecionado is Entidade entidadeSelecionada)
                    valor = EntidadeHelper.GetValorAtributo(entidadeSelecionada, atributoHelper)?.ToString();
                else if (itemSelecionado is Ligacao ligacaoSelecionada)
                    valor = LigacaoHelper.GetValorAtributo(ligacaoSelecionada, atributoHelper)?.ToString();

                Paragraph par = new();
                par.LineHeight = 7;
                par.Inlines.Add(new Bold(new Run(padrao.NomeExibicao + ": ")));

                if (!string.IsNullOrEmpty(valor))
                {
                    par.Inlines.Add(new Run(valor));
                    rtbVisualizadorDados.Document.Blocks.Add(par);
                }
            }
        }
    }
}
