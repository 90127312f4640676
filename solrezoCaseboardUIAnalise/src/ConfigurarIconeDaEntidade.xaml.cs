/*
 * Lets the user pick a column of the imported data tables and collects that column's distinct
 * values, sorted, for the later checks. The constructor keeps the caller's BindObjetoImporter and
 * tables, fills the column list and then restores state. Changing the column rebuilds
 * ValoresDistintos. Apply runs a fixed chain of checks, passing the count from one check to the
 * final comparison against ValoresDistintos, then prepares output and closes with DialogResult
 * true.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ConfigurarIconeDaEntidade.xaml
    /// </summary>
    public partial class ConfigurarIconeDaEntidade : ChromelessWindow
    {
        /// <summary>
        /// Shared with the caller, who reads any result through this same reference.
        /// </summary>
        private BindObjetoImporter BindLigacao;
        /// <summary>
        /// Only entries whose value is a DataTable are read.
        /// </summary>
        private Hashtable TabelasDeDados;
        private List<string> ColunasArquivos = new List<string>();
        /// <summary>
        /// Distinct values of the selected column, sorted; the final check compares its Count with
        /// the selection count.
        /// </summary>
        private List<string> ValoresDistintos = new List<string>();

        public ConfigurarIconeDaEntidade(BindObjetoImporter bindLigacao, Hashtable tabelasDeDados, List<string> colunasArquivo)
        {
            try
            {
                InitializeComponent();

                // Column names are set before the saved state is restored, so a restored column
                // can be matched against the items.
                cbColunaArquivo.ItemsSource = colunasArquivo;

                BindLigacao = bindLigacao;
                TabelasDeDados = tabelasDeDados;
                ColunasArquivos = colunasArquivo;

                PreencherConfiguracao();
            }
            catch (Exception ex)
            {
                // Setup errors are shown as a message and not rethrown, so the window can open
                // partly filled.
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void PreencherConfiguracao()
        {
            if (BindLigacao.BindDirecaoAPartirDeArquivo != null)
            {
            }
        }

        /// <summary>
        /// Recomputes the distinct values of the selected column across all tables, and does
        /// nothing when no column is selected.
        /// </summary>
        private void ListarDadosUnicosNosComboBoxes()
        {
            if (cbColunaArquivo.SelectedIndex < 0)
                return;

            // Keyed by text, so a value found in several tables is kept once; for example, "A","B"
            // and "B","C" give "A","B","C".
            Hashtable listaDistincts = new Hashtable();
            String nomeDaColuna = cbColunaArquivo.SelectedValue.ToString();

            foreach (DataTable dt in TabelasDeDados.Values.OfType<DataTable>())
            {
                //a partir da view da tabela, cria-se uma tabela temporária com os valores distintos da coluna selecionada
                DataView view = dt.DefaultView;
                // Distinct rows of just the selected column; a table lacking the column throws,
                // which the selection handler reports. DBNull cells become empty strings.
                var propertyValues = view.ToTable(true, nomeDaColuna).Rows;

                foreach (DataRow row in propertyValues)
                {
                    listaDistincts[row[nomeDaColuna].ToString()] = row[nomeDaColuna].ToString();
                }
            }

            ValoresDistintos.Clear();
            foreach (var v in listaDistincts.Keys)
            {
                ValoresDistintos.Add(v.ToString());
            }

            // Sorting fixes the otherwise unspecified Hashtable key order.
            ValoresDistintos = ValoresDistintos.OrderBy(val => val).ToList();
        }

        /// <summary>
        /// Warns and returns false when no reference column is chosen.
        /// </summary>
        private bool VerificaSeUmaColunaFoiSelecionada()
        {
            if (cbColunaArquivo.SelectedIndex < 0)
            {
                CbMessageBox.Show(Lang.Message("Selecione_uma_coluna_de_referencia_antes_de_continuar"),
                                            Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return false;
            }

            return true;
        }

        private int VerificaSeAlgumaDirecaoFoiConfigurada()
        {
            int selecionados = 0;

            return selecionados;
        }

        private bool VerificarValoresRepetidosSelecionados()
        {
            return true;
        }
    
        /// <summary>
        /// Asks for confirmation when fewer items are selected than distinct values exist; any
        /// answer except Yes returns false and keeps the dialog open.
        /// </summary>
        private bool VerificarSeTodasAsOPcoesDisponiveisForamUtilizadas(int selecionados)
        {
            if (selecionados < ValoresDistintos.Count)
            {
                if (CbMessageBox.Show(Lang.Message("Algumas_opcoes_de_direcao_do_seu_arquivo_nao_foram_mapeadas_Deseja_continuar_assim_mesmo"),
                                                                      Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Aviso) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            return true;
        }

        private void PrepararDadosDeSaida()
        {
        }

        /// <summary>
        /// Unknown text, including null, maps to SemDirecao.
        /// </summary>
        private DirecaoDaLigacao GetDirecaoDaLugacao(string direcao)
        {
            switch (direcao)
            {
                case "SemDirecao":
                    return DirecaoDaLigacao.SemDirecao;
                case "OrigemParaDestino":
                    return DirecaoDaLigacao.OrigemParaDestino;
                case "DestinoParaOrigem":
                    return DirecaoDaLigacao.DestinoParaOrigem;
                case "Bidirecional":
                    return DirecaoDaLigacao.Bidirecional;
                default:
                    return DirecaoDaLigacao.SemDirecao;
            }
        }

        /// <summary>
        /// Each named enum value round-trips through GetDirecaoDaLugacao; any other value gives
        /// "SemDirecao".
        /// </summary>
        private string GetStringDirecaoDaLigacao(DirecaoDaLigacao direcao)
        {
            switch (direcao)
            {
                case DirecaoDaLigacao.SemDirecao:
                    return "SemDirecao";
                case DirecaoDaLigacao.OrigemParaDestino:
                    return "OrigemParaDestino";
                case DirecaoDaLigacao.DestinoParaOrigem:
                    return "DestinoParaOrigem";
                case DirecaoDaLigacao.Bidirecional:
                    return "Bidirecional";
                default:
                    return "SemDirecao";
            }
        }

        private void cbColunaArquivo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ListarDadosUnicosNosComboBoxes();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The checks run in order and each returns early on failure, so PrepararDadosDeSaida and
        /// closing happen only after all pass.
        /// </summary>
        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (VerificaSeUmaColunaFoiSelecionada() == false)
                    return;

                int selecionados = VerificaSeAlgumaDirecaoFoiConfigurada();
                if (selecionados == 0)
                    return;

                if (VerificarValoresRepetidosSelecionados() == false)
                    return;

                if (VerificarSeTodasAsOPcoesDisponiveisForamUtilizadas(selecionados) == false)
                    return;

                PrepararDadosDeSaida();

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
