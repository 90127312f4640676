/*
 * Shows the links of one entity in a grid and lets the user pick some of them. The constructor
 * fills the header with the entity's icon, label and model name. It then calls EntidadeBO.Expandir
 * on that entity alone and wraps each link found in an ItemLigacao row. Confirming copies the
 * selected links into LigacoesSelecionadas, sets Continuar and closes, while cancelling just
 * closes. The caller reads those two members once the window has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using Syncfusion.UI.Xaml.Grid;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class LigacaoEnvolvidoSelecionar : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Becomes true only when confirmation succeeds, so a cancelled or otherwise closed window
        /// leaves it false.
        /// </summary>
        public bool Continuar = false;
        public List<Ligacao> LigacoesSelecionadas { get; set; } = new List<Ligacao>();

        public LigacaoEnvolvidoSelecionar(Entidade entidade)
        {
            InitializeComponent();
            CarregarLigacoesDaEntidade(entidade);
        }

        private void CarregarLigacoesDaEntidade(Entidade entidade)
        {
            CarregarDadosEntidade(entidade);

            List<Entidade> entidadesParaExpansao = new List<Entidade>();
            entidadesParaExpansao.Add(entidade);

            List<Ligacao> novaLigacoesEncontradas = new List<Ligacao>();
            List<ItemLigacao> listaLigacoes = new List<ItemLigacao>();
            // Expandir receives a one-element list holding only this entity; the links it adds to
            // novaLigacoesEncontradas become the grid rows.
            EntidadeBO.Expandir(entidadesParaExpansao, novaLigacoesEncontradas, App.Modelo, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
            foreach(Ligacao item in novaLigacoesEncontradas)
            {
                // The Entidade column shows the far endpoint: when EntidadeA has the same
                // HashDiscriminadores as the shown entity, B's label is used, otherwise A's.
                ItemLigacao itemLigacao = new ItemLigacao()
                {
                    Ligacao = item,
                    Entidade = item.EntidadeA.HashDiscriminadores == entidade.HashDiscriminadores ? item.EntidadeB.Etiqueta : item.EntidadeA.Etiqueta
                };
                listaLigacoes.Add(itemLigacao);
            }
            dtLigacoes.ItemsSource = listaLigacoes;

        }

        private void CarregarDadosEntidade(Entidade entidade)
        {
            imgIconeEntidadeAlvo.Source = IconeHelper.GetIcone(entidade.Icone);
            tbEtiquetaAlvo.Text = entidade.Etiqueta;
            tbEntidadeModeloAlvo.Text = entidade.EntidadeModelo.NomeExibicao;

        }
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected the message is shown and the window stays open with
                // Continuar still false.
                if(dtLigacoes.SelectedItems.Count == 0)
                {
                    // Exibe mensagem informando que deve-se selecionar ao menos um ítem da lista
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_ao_menos_um_item_da_lista_para_continuar"), Languages.Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                // OfType skips selected items that are not ItemLigacao rows.
                foreach(Ligacao item in dtLigacoes.SelectedItems.OfType<ItemLigacao>().Select(x => x.Ligacao))
                {
                    LigacoesSelecionadas.Add(item);
                }

                Continuar = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
