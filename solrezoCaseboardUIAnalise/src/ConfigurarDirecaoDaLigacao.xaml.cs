/*
 * Lets the user pick one column of the imported data tables and map that column's values to the
 * four link directions, plus a fallback direction for values that match none. The constructor
 * fills the column list and restores any earlier mapping from the BindObjetoImporter it receives.
 * Choosing a column gathers that column's distinct values across all tables and offers them in the
 * four direction boxes. Apply runs its checks in order (column chosen, at least one direction set,
 * no value used twice, every value mapped or the gap confirmed). It then replaces the mapping on
 * that same BindObjetoImporter and closes with DialogResult true, so the caller reads the result
 * from the object it passed in.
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
    /// Interaction logic for ConfigurarDirecaoDaLigacao.xaml
    /// </summary>
    public partial class ConfigurarDirecaoDaLigacao : ChromelessWindow
    {
        /// <summary>
        /// Shared with the caller: it is read when the dialog opens and overwritten by
        /// PrepararDadosDeSaida, and the caller sees the result through this same reference.
        /// </summary>
        private BindObjetoImporter BindLigacao;
        /// <summary>
        /// Only entries whose value is a DataTable are read; other entries are skipped by OfType.
        /// </summary>
        private Hashtable TabelasDeDados;
        private List<string> ColunasArquivos = new List<string>();
        /// <summary>
        /// Sorted distinct values of the selected column; its Count is how many values the user is
        /// expected to map to a direction.
        /// </summary>
        private List<string> ValoresDistintos = new List<string>();

        public ConfigurarDirecaoDaLigacao(BindObjetoImporter bindLigacao, Hashtable tabelasDeDados, List<string> colunasArquivo)
        {
            try
            {
                InitializeComponent();

                // The column names must be in place before PreencherConfiguracao, because a combo
                // box's SelectedValue only takes effect when that value is among its items.
                cbColunaArquivo.ItemsSource = colunasArquivo;

                BindLigacao = bindLigacao;
                TabelasDeDados = tabelasDeDados;
                ColunasArquivos = colunasArquivo;

                PreencherConfiguracao();
            }
            catch (Exception ex)
            {
                // A failure during setup is shown as an error message and not rethrown, so the
                // window can still open with partly filled controls.
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Copies a saved mapping back into the controls; when no mapping exists yet, nothing is
        /// set and every box stays unselected.
        /// </summary>
        private void PreencherConfiguracao()
        {
            if (BindLigacao.BindDirecaoAPartirDeArquivo != null)
            {
                // The column is restored before the four direction values, since those boxes get
                // their items from ListarDadosUnicosNosComboBoxes, which depends on the selected
                // column; null or empty saved values are skipped so a box stays unselected.
                if (!String.IsNullOrEmpty(BindLigacao.BindDirecaoAPartirDeArquivo.NomeColuna))
                {
                    cbColunaArquivo.SelectedValue = BindLigacao.BindDirecaoAPartirDeArquivo.NomeColuna;
                }

                if (!String.IsNullOrEmpty(BindLigacao.BindDirecaoAPartirDeArquivo.ValorSemDirecao))
                {
                    cbSemDirecao.SelectedValue = BindLigacao.BindDirecaoAPartirDeArquivo.ValorSemDirecao;
                }

                if (!String.IsNullOrEmpty(BindLigacao.BindDirecaoAPartirDeArquivo.ValorOrigemParaDestino))
                {
                    cbOrigemDestino.SelectedValue = BindLigacao.BindDirecaoAPartirDeArquivo.ValorOrigemParaDestino;
                }

                if (!String.IsNullOrEmpty(BindLigacao.BindDirecaoAPartirDeArquivo.ValorDestinoParaOrigem))
                {
                    cbDestinoOrigem.SelectedValue = BindLigacao.BindDirecaoAPartirDeArquivo.ValorDestinoParaOrigem;
                }

                if (!String.IsNullOrEmpty(BindLigacao.BindDirecaoAPartirDeArquivo.ValorBidirecional))
                {
                    cbBidirecional.SelectedValue = BindLigacao.BindDirecaoAPartirDeArquivo.ValorBidirecional;
                }

                // The fallback direction maps to fixed positions 0 to 3 in cbNaoEncontrado, the
                // same order PrepararDadosDeSaida reads back; for example, Bidirecional selects
                // index 3, which is saved again as Bidirecional. Any other value selects index 0.
                switch (BindLigacao.BindDirecaoAPartirDeArquivo.DirecaoPadrao)
                {
                    case DirecaoDaLigacao.SemDirecao:
                        cbNaoEncontrado.SelectedIndex = 0;
                        break;

                    case DirecaoDaLigacao.OrigemParaDestino:
                        cbNaoEncontrado.SelectedIndex = 1;
                        break;

                    case DirecaoDaLigacao.DestinoParaOrigem:
                        cbNaoEncontrado.SelectedIndex = 2;
                        break;

                    case DirecaoDaLigacao.Bidirecional:
                        cbNaoEncontrado.SelectedIndex = 3;
                        break;

                    default:
                        cbNaoEncontrado.SelectedIndex = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the shared value list and the four direction boxes from the selected column,
        /// and returns without changes when no column is selected.
        /// </summary>
        private void ListarDadosUnicosNosComboBoxes()
        {
            if (cbColunaArquivo.SelectedIndex < 0)
                return;

            // Keyed by the value's text, so it works as a set: tables holding "A","B" and "B","C"
            // yield "A","B","C" once each.
            Hashtable listaDistincts = new Hashtable();
            String nomeDaColuna = cbColunaArquivo.SelectedValue.ToString();

            foreach (DataTable dt in TabelasDeDados.Values.OfType<DataTable>())
            {
                //a partir da view da tabela, cria-se uma tabela temporária com os valores distintos da coluna selecionada
                DataView view = dt.DefaultView;
                // ToTable(true, column) returns the distinct rows of just that column; a table
                // without the column throws, and the selection handler shows that error. A DBNull
                // cell becomes an empty string through ToString.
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

            // Hashtable key order is unspecified, so the values are sorted to give the boxes a
            // stable, alphabetical order; this assigns a new list instance.
            ValoresDistintos = ValoresDistintos.OrderBy(val => val).ToList();

            // Each box is cleared and rebound to the new list, so all four offer exactly the same
            // values.
            cbSemDirecao.ItemsSource = null;
            cbSemDirecao.ItemsSource = ValoresDistintos;

            cbOrigemDestino.ItemsSource = null;
            cbOrigemDestino.ItemsSource = ValoresDistintos;

            cbDestinoOrigem.ItemsSource = null;
            cbDestinoOrigem.ItemsSource = ValoresDistintos;

            cbBidirecional.ItemsSource = null;
            cbBidirecional.ItemsSource = ValoresDistintos;
        }

        /// <summary>
        /// Shows a warning and returns false when no reference column is chosen.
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

        /// <summary>
        /// Counts the direction boxes that have a selection, 0 to 4; on zero it warns and returns
        /// 0, which Apply treats as a stop. The count is later compared with the number of distinct
        /// values.
        /// </summary>
        private int VerificaSeAlgumaDirecaoFoiConfigurada()
        {
            int selecionados = 0;

            if (cbSemDirecao.SelectedIndex >= 0)
            {
                selecionados += 1;
            }

            if (cbOrigemDestino.SelectedIndex >= 0)
            {
                selecionados += 1;
            }

            if (cbDestinoOrigem.SelectedIndex >= 0)
            {
                selecionados += 1;
            }

            if (cbBidirecional.SelectedIndex >= 0)
            {
                selecionados += 1;
            }

            if (selecionados == 0)
            {
                CbMessageBox.Show(Lang.Message("Configure_pelo_menos_uma_direcao_antes_de_continuar"),
                                              Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return 0;
            }

            return selecionados;
        }

        /// <summary>
        /// Checks all six pairs of the four boxes by text and stops at the first clash with a
        /// warning naming both directions. For example, if Sem Direcao and Bidirecional are both
        /// "N", it returns false. A pair is compared only when both boxes have a selection.
        /// </summary>
        private bool VerificarValoresRepetidosSelecionados()
        {
            if (cbSemDirecao.SelectedIndex >= 0)
            {
                if (cbOrigemDestino.SelectedIndex >= 0)
                {
                    if (cbSemDirecao.SelectedValue.ToString() == cbOrigemDestino.SelectedValue.ToString())
                    {
                        CbMessageBox.Show(Lang.Message("As_direcoes_p0_e_p1_estao_configuradas_para_o_mesmo_valor_Cada_direcao_deve_ter_um_valor_unico",
                                                               Lang.Label("Sem_Direcao_sem_simbolo"), Lang.Label("Origem_para_Destino_sem_simbolo")),
                                                                Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return false;
                    }
                }

                if (cbDestinoOrigem.SelectedIndex >= 0)
                {
                    if (cbSemDirecao.SelectedValue.ToString() == cbDestinoOrigem.SelectedValue.ToString())
                    {
                        CbMessageBox.Show(Lang.Message("As_direcoes_p0_e_p1_estao_configuradas_para_o_mesmo_valor_Cada_direcao_deve_ter_um_valor_unico",
                                                              Lang.Label("Sem_Direcao_sem_simbolo"), Lang.Label("Destino_para_Origem_sem_simbolo")),
                                                                Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return false;
                    }
                }

                if (cbBidirecional.SelectedIndex >= 0)
                {
                    if (cbSemDirecao.SelectedValue.ToString() == cbBidirecional.SelectedValue.ToString())
                    {
                        CbMessageBox.Show(Lang.Message("As_direcoes_p0_e_p1_estao_configuradas_para_o_mesmo_valor_Cada_direcao_deve_ter_um_valor_unico",
                                                              Lang.Label("Sem_Direcao_sem_simbolo"), Lang.Label("Bidirecional_sem_simbolo")),
                                                                Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }

            if (cbOrigemDestino.SelectedIndex >= 0)
            {
                if (cbDestinoOrigem.SelectedIndex >= 0)
                {
                    if (cbOrigemDestino.SelectedValue.ToString() == cbDestinoOrigem.SelectedValue.ToString())
                    {
                        CbMessageBox.Show(Lang.Message("As_direcoes_p0_e_p1_estao_configuradas_para_o_mesmo_valor_Cada_direcao_deve_ter_um_valor_unico",
                                                               Lang.Label("Origem_para_Destino_sem_simbolo"), Lang.Label("Destino_para_Origem_sem_simbolo")),
                                                                Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return false;
                    }
                }

                if (cbBidirecional.SelectedIndex >= 0)
                {
                    if (cbOrigemDestino.SelectedValue.ToString() == cbBidirecional.SelectedValue.ToString())
                    {
                        CbMessageBox.Show(Lang.Message("As_direcoes_p0_e_p1_estao_configuradas_para_o_mesmo_valor_Cada_direcao_deve_ter_um_valor_unico",
                                                               Lang.Label("Origem_para_Destino_sem_simbolo"), Lang.Label("Bidirecional_sem_simbolo")),
                                                                Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }

            if (cbDestinoOrigem.SelectedIndex >= 0)
            {
                if (cbBidirecional.SelectedIndex >= 0)
                {
                    if (cbDestinoOrigem.SelectedValue.ToString() == cbBidirecional.SelectedValue.ToString())
                    {
                        CbMessageBox.Show(Lang.Message("As_direcoes_p0_e_p1_estao_configuradas_para_o_mesmo_valor_Cada_direcao_deve_ter_um_valor_unico",
                                                               Lang.Label("Destino_para_Origem_sem_simbolo"), Lang.Label("Bidirecional_sem_simbolo")),
                                                                Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return false;
                    }
                }
            }

            return true;
        }
    
        /// <summary>
        /// If fewer directions are mapped than distinct values exist, it asks for confirmation. For
        /// example, a column with 5 values and 3 mapped gives 3 &lt; 5 and a prompt; any answer
        /// except Yes returns false and keeps the dialog open.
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

        /// <summary>
        /// Builds a fresh mapping object instead of editing the old one, so a box left empty stores
        /// null, through ?., rather than keeping an earlier value.
        /// </summary>
        private void PrepararDadosDeSaida()
        {
            BindLigacao.BindDirecaoAPartirDeArquivo = new BindDirecaoAPartirDeArquivo();

            BindLigacao.BindDirecaoAPartirDeArquivo.NomeColuna = cbColunaArquivo.SelectedValue?.ToString();
            BindLigacao.BindDirecaoAPartirDeArquivo.ValorSemDirecao = cbSemDirecao.SelectedValue?.ToString();
            BindLigacao.BindDirecaoAPartirDeArquivo.ValorOrigemParaDestino = cbOrigemDestino.SelectedValue?.ToString();
            BindLigacao.BindDirecaoAPartirDeArquivo.ValorDestinoParaOrigem = cbDestinoOrigem.SelectedValue?.ToString();
            BindLigacao.BindDirecaoAPartirDeArquivo.ValorBidirecional = cbBidirecional.SelectedValue?.ToString();

            // The index order matches PreencherConfiguracao; no selection (-1) falls to the
            // default, SemDirecao.
            switch (cbNaoEncontrado.SelectedIndex)
            {
                case 0:
                    BindLigacao.BindDirecaoAPartirDeArquivo.DirecaoPadrao = DirecaoDaLigacao.SemDirecao;
                    break;
                case 1:
                    BindLigacao.BindDirecaoAPartirDeArquivo.DirecaoPadrao = DirecaoDaLigacao.OrigemParaDestino;
                    break;
                case 2:
                    BindLigacao.BindDirecaoAPartirDeArquivo.DirecaoPadrao = DirecaoDaLigacao.DestinoParaOrigem;
                    break;
                case 3:
                    BindLigacao.BindDirecaoAPartirDeArquivo.DirecaoPadrao = DirecaoDaLigacao.Bidirecional;
                    break;
                default:
                    BindLigacao.BindDirecaoAPartirDeArquivo.DirecaoPadrao = DirecaoDaLigacao.SemDirecao;
                    break;
            }
        }

        /// <summary>
        /// Converts a direction name to the enum; any other text, including null, gives SemDirecao.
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
        /// The inverse of GetDirecaoDaLugacao: the four named values round-trip unchanged, and any
        /// other enum value gives "SemDirecao".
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

        /// <summary>
        /// Errors while reading the tables, such as a missing column, are shown as a message
        /// instead of being thrown to the window.
        /// </summary>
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
        /// The count from the second check feeds the fourth, and the output is written only after
        /// every check passes, so a failed check leaves the caller's mapping untouched.
        /// </summary>
        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //valida correspondencias das listas, para evitar que sejam mapeadas para a mesma direção mais de uma vez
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

                // In WPF, setting DialogResult throws when the window was not opened with
                // ShowDialog; that exception would be shown by the catch below.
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
