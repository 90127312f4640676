/*
 * Builds and keeps the list of data files that an import model reads, all held as partial members
 * of the Importador window. The first file added fixes the shared extension and the table and
 * column layout in ConfiguracaoDaImportacao, and every later file is checked against that layout
 * before its DataSet is stored in DataSetsDosArquivosDeDados. Text and CSV files are parsed with
 * GenericParsing and Excel files with ExcelDataReader, using the delimiter, qualifier and header
 * options from the configuration. Saved models are decrypted and deserialized, the window is
 * reset, and their data files are reopened, which drives the same add and refresh paths used for
 * files the user picks.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.Caseboard.SEC;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data.Common;
using _solrezo.Caseboard.DAL;
using GenericParsing;
using System.Text;
using ExcelDataReader;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for Importador.xaml
    /// </summary>
    public partial class Importador : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Checks a newly loaded file against the layout fixed by the first file and returns (ok,
        /// message), where the message is a localized text naming the file. The checks run in order
        /// and the first failing one decides the result. Extension comparisons are ordinal and
        /// case-sensitive, so a file ending in .XLSX matches neither the Excel branch nor the text
        /// branch and passes with no layout check.
        /// </summary>
        private (bool, string) ValidarArquivoAdicionado(string arquivo, DataSet dsArquivo, bool validarListaDeArquivos)
        {
            try
            {
                // A null DataSet means the reader could not open the file. A DataSet with no
                // tables means the file opened but yielded no data.
                if (dsArquivo == null)
                {
                    return (false, Lang.Message("Erro_ao_abrir_o_arquivo_p0", arquivo));
                }
                else if (dsArquivo.Tables.Count == 0)
                {
                    return (false, Lang.Message("Erro_ao_carregar_os_dados_do_arquivo_p0", arquivo));
                }
                else if (ConfiguracaoDaImportacao.ArquivosDeDados.Count == 0 && validarListaDeArquivos == true)
                {
                    return (true, "");
                }
                else if (Path.GetExtension(arquivo) != ConfiguracaoDaImportacao.ExtensaoArquivosDeDados && ConfiguracaoDaImportacao.ExtensaoArquivosDeDados != "")
                {
                    return (false, Lang.Message("O_arquivo_p0_nao_possui_a_mesma_extensao_dos_demais_arquivos_ja_carregados", arquivo));
                }
                else if (ConfiguracaoDaImportacao.ArquivosDeDados.FirstOrDefault(fon => fon.NomeArquivo == arquivo) != null)
                {
                    return (false, Lang.Message("O_arquivo_p0_ja_esta_na_lista_de_arquivos", arquivo));
                }
                else if (Path.GetExtension(arquivo) == ".xls" || Path.GetExtension(arquivo) == ".xlsx")
                {
                    // Excel files must carry the same number of sheets as the first file. Each
                    // stored sheet is then looked up by name.
                    if (dsArquivo.Tables.Count != ConfiguracaoDaImportacao.TabelasDoArquivo.Count)
                    {
                        return (false, Lang.Message("O_arquivo_p0_nao_possui_a_mesma_quantidade_de_planilhas_que_os_demais_arquivos_ja_carregados", arquivo));
                    }

                    foreach (TabelaArquivo tabelaDisponivel in ConfiguracaoDaImportacao.TabelasDoArquivo)
                    {
                        DataTable tabelaSemelhanteArquivo = dsArquivo.Tables.OfType<DataTable>().FirstOrDefault(tab => tab.TableName == tabelaDisponivel.NomeTabela);
                        if (tabelaSemelhanteArquivo == null)
                        {
                            return (false, String.Format(Lang.Message("O_arquivo_p0_nao_possui_a_planilha_p1"), arquivo, tabelaDisponivel.NomeTabela));
                        }
                        else if (tabelaSemelhanteArquivo.Columns.Count != tabelaDisponivel.Colunas.Count)
                        {
                            return (false, Lang.Message("O_arquivo_p0_nao_possui_a_mesma_quantidade_de_colunas_que_os_demais_arquivos_ja_carregados_na_planilha_p1", arquivo, tabelaDisponivel.NomeTabela));
                        }

                        foreach (DataColumn coluna in tabelaSemelhanteArquivo.Columns)
                        {
                            if (!tabelaDisponivel.Colunas.Contains(coluna.ColumnName))
                            {
                                return (false, Lang.Message("A_planilha_p0_nao_possui_a_coluna_p1_no_arquivo_P2", tabelaDisponivel.NomeTabela, coluna.ColumnName, arquivo));
                            }
                        }
                    }
                }
                else if (Path.GetExtension(arquivo) == ".txt" || Path.GetExtension(arquivo) == ".csv")
                {
                    // Text files yield a single table, so only table 0 of the file and of the
                    // stored layout are compared.
                    if (dsArquivo.Tables[0].Columns.Count != ConfiguracaoDaImportacao.TabelasDoArquivo[0].Colunas.Count)
                    {
                        return (false, Lang.Message("O_arquivo_p0_nao_possui_a_mesma_quantidade_de_colunas_que_os_demais_arquivos_ja_carregados", arquivo));
                    }

                    foreach (DataColumn coluna in dsArquivo.Tables[0].Columns)
                    {
                        if (!ConfiguracaoDaImportacao.TabelasDoArquivo[0].Colunas.Contains(coluna.ColumnName))
                        {
                            return (false, Lang.Message("O_arquivo_p0_nao_possui_a_coluna_p1", arquivo, coluna.ColumnName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            return (true, "");
        }

        /// <summary>
        /// Records a data file and its parsed DataSet. When the list is empty, this file becomes
        /// the reference: its extension and the names of its tables and columns are copied into the
        /// configuration, and the screen switches from the drop area to the file grid with the
        /// action panels enabled. Later files are only appended and stored. Both paths can finish
        /// by reapplying every column action so the new data goes through the same transformations.
        /// </summary>
        private void AdicionarArquivoDeDados(string arquivo, DataSet dsArquivo, bool atualizarListaFonteDados = true, bool replicarToasAcoes = true)
        {
            try
            {
                if (ConfiguracaoDaImportacao.ArquivosDeDados.Count == 0)
                {
                    // The entry is added before AtualizarListaArquivosDeDados so that it is
                    // numbered and shown, and passing true makes the grid selection start at the
                    // first row.
                    ConfiguracaoDaImportacao.ArquivosDeDados.Add(new ArquivoDeDados() { NomeArquivo = arquivo });
                    AtualizarListaArquivosDeDados(true);

                    // These extension and table names are the layout that ValidarArquivoAdicionado
                    // compares every later file against.
                    ConfiguracaoDaImportacao.ExtensaoArquivosDeDados = Path.GetExtension(arquivo);
                    foreach (DataTable tabela in dsArquivo.Tables)
                    {
                        TabelaArquivo tabelaStruct = new TabelaArquivo();
                        tabelaStruct.NomeTabela = tabela.TableName;
                        foreach (DataColumn coluna in tabela.Columns)
                        {
                            tabelaStruct.Colunas.Add(coluna.ColumnName);
                        }
                        ConfiguracaoDaImportacao.TabelasDoArquivo.Add(tabelaStruct);
                    }
                    DataSetsDosArquivosDeDados.Add(arquivo, dsArquivo);

                    //Atualiza os preenchimentos da tela
                    if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".txt" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".csv")
                    {
                        this.svFormataTexto.Visibility = Visibility.Visible;
                        this.lvSelecionarPlanilha.Visibility = Visibility.Collapsed;
                        this.gbConfigurarArquivo.Header = Lang.Label("Formatacao");
                    }
                    else if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xls" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xlsx")
                    {
                        this.svFormataTexto.Visibility = Visibility.Collapsed;
                        this.lvSelecionarPlanilha.Visibility = Visibility.Visible;
                        this.gbConfigurarArquivo.Header = Lang.Label("Planilhas");
                        // ItemsSource is cleared first so the list rebinds even when the new
                        // source holds the same items.
                        lvSelecionarPlanilha.ItemsSource = null;
                        lvSelecionarPlanilha.ItemsSource = ConfiguracaoDaImportacao.TabelasDoArquivo.Select(tab => tab.NomeTabela);
                        lvSelecionarPlanilha.SelectedIndex = 0;
                    }
                    else
                    {
                        this.svFormataTexto.Visibility = Visibility.Collapsed;
                        this.lvSelecionarPlanilha.Visibility = Visibility.Collapsed;
                    }
                    this.spDropArquivosAqui.Visibility = Visibility.Collapsed;
                    this.recDropArquivosAqui.Visibility = Visibility.Collapsed;
                    this.dgArquivosDeDados.Visibility = Visibility.Visible;

                    this.gbAcoesEmColunas.IsEnabled = true;
                    this.gbAcoesEmColunasUtilizadas.IsEnabled = true;
                    this.gbConfigurarAcaoEmColuna.IsEnabled = true;
                    this.btnIncluirAcao.IsEnabled = true;
                    this.btnExcluirAcao.IsEnabled = true;
                }
                else
                {
                    // When atualizarListaFonteDados is false, the file is not appended to
                    // ArquivosDeDados. Only its DataSet is stored and the grid is refreshed.
                    if (atualizarListaFonteDados)
                    {
                        ConfiguracaoDaImportacao.ArquivosDeDados.Add(new ArquivoDeDados() { NomeArquivo = arquivo });
                    }
                    AtualizarListaArquivosDeDados();
                    DataSetsDosArquivosDeDados.Add(arquivo, dsArquivo);
                }

                if (replicarToasAcoes)
                {
                    ReaplicarTodasAsAcoes(true);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Renumbers the files from 1 upward in list order and rebinds the grid. The grid's Tag
        /// holds the selected row index and is kept across the rebind unless selecionarPrimeiro
        /// resets it to 0.
        /// </summary>
        private void AtualizarListaArquivosDeDados(bool selecionarPrimeiro = false)
        {
            try
            {
                //ALtera o index na lista sem remove  
                int indice = 1;
                foreach (ArquivoDeDados fonte in ConfiguracaoDaImportacao.ArquivosDeDados)
                {
                    fonte.Indice = indice;
                    indice += 1;
                }

                // Convert.ToInt32 turns a null Tag into 0, so an untouched grid counts as row 0.
                int ultimoIndexSelecionado = Convert.ToInt32(dgArquivosDeDados.Tag);
                // Setting the source to null first forces the grid to rebuild rows for the same
                // list instance.
                dgArquivosDeDados.ItemsSource = null;
                dgArquivosDeDados.ItemsSource = ConfiguracaoDaImportacao.ArquivosDeDados;
                if (selecionarPrimeiro)
                {
                    dgArquivosDeDados.Tag = 0;
                }
                else
                {
                    dgArquivosDeDados.Tag = ultimoIndexSelecionado;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Returns the window to its empty state by clearing the board, replacing the configuration
        /// with a new instance, dropping every loaded DataSet and DataTable, and restoring the
        /// default text options. It shows the drop area again, disables the action panels, selects
        /// the data source tab and clears the column actions.
        /// </summary>
        private void ZerarImportador()
        {
            try
            {
                this.Board.BoardVisual.BoardVirtual.ZerarBoard();
                // Code that keeps a reference to the old configuration object will not see this
                // new one. This is why AbrirImportacao deserializes only after calling this
                // method.
                ConfiguracaoDaImportacao = new ConfiguracaoImportador();
                NomeDoArquivoImportadorSalvo = "";
                DataSetsDosArquivosDeDados.Clear();
                DataTablesParaImportacao.Clear();
                dgVisualizarDados.DataContext = null;
                dgArquivosDeDados.ItemsSource = null;
                rbTabulacao.IsChecked = true;
                cbCabecalho1Linha.IsChecked = true;
                cbQualificadorTexto.SelectedIndex = -1;
                lvSelecionarPlanilha.ItemsSource = null;
                lvSelecionarPlanilha.Visibility = Visibility.Collapsed;
                svFormataTexto.Visibility = Visibility.Collapsed;
                dgSumarioImportacao.ItemsSource = null;
                dgErrosImportacao.ItemsSource = null;
                // A Tag of -1 marks that no row is selected.
                dgArquivosDeDados.Tag = -1;

                this.spDropArquivosAqui.Visibility = Visibility.Visible;
                this.recDropArquivosAqui.Visibility = Visibility.Visible;
                this.dgArquivosDeDados.Visibility = Visibility.Collapsed;
                this.gbAcoesEmColunas.IsEnabled = false;
                this.gbAcoesEmColunasUtilizadas.IsEnabled = false;
                this.gbConfigurarAcaoEmColuna.IsEnabled = false;
                this.btnIncluirAcao.IsEnabled = false;
                this.btnExcluirAcao.IsEnabled = false;

                this.tbFonteDados.IsSelected = true;

                LimparAcoesNasColunas();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reloads data after the format options change. For text files, every file is parsed again
        /// with the current settings. For Excel files, the stored DataSets are kept. In both cases
        /// the tables used for import are rebuilt only when atualizarListaDataTables is true. The
        /// method returns early when no file is selected.
        /// </summary>
        private void AtualizarVisualizacaoDoArquivoDeDados(bool atualizarListaDataTables = false)
        {
            try
            {
                if (string.IsNullOrEmpty(ConfiguracaoDaImportacao.ArquivoSelecionado))
                {
                    return;
                }

                if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".txt" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".csv")
                {
                    // Each file is read in full again, because the delimiter, qualifier or header
                    // option may have changed how its columns are split.
                    using (new WaitCursor(TipoCursor.Caseboard))
                    {
                        foreach (ArquivoDeDados fonte in ConfiguracaoDaImportacao.ArquivosDeDados)
                        {
                            DataSet dsVisualizar = ImportadorHelper.LerArquivoTxtCsv(ConfiguracaoDaImportacao, fonte.NomeArquivo);
                            DataSetsDosArquivosDeDados[fonte.NomeArquivo] = dsVisualizar;
                            // The layout is cleared and rebuilt on every pass, so after the loop
                            // it reflects the last file in the list.
                            ConfiguracaoDaImportacao.TabelasDoArquivo.Clear();
                            foreach (DataTable tabela in dsVisualizar.Tables)
                            {
                                TabelaArquivo tabelaStruct = new TabelaArquivo();
                                tabelaStruct.NomeTabela = tabela.TableName;
                                foreach (DataColumn coluna in tabela.Columns)
                                {
                                    tabelaStruct.Colunas.Add(coluna.ColumnName);
                                }
                                ConfiguracaoDaImportacao.TabelasDoArquivo.Add(tabelaStruct);
                            }
                        }

                    }

                    // The column list offered for actions comes from table 0 of the selected file,
                    // not from the layout that was just rebuilt.
                    List<string> colunas = new List<string>();
                    foreach (DataColumn coluna in (DataSetsDosArquivosDeDados[ConfiguracaoDaImportacao.ArquivoSelecionado] as DataSet).Tables[0].Columns)
                    {
                        colunas.Add(coluna.ColumnName);
                    }
                    ConfiguracaoDaImportacao.ColunasArquivo = colunas;

                    cbColunasAcaoColunas.ItemsSource = null;
                    cbColunasAcaoColunas.ItemsSource = ConfiguracaoDaImportacao.ColunasArquivo;

                    if (atualizarListaDataTables)
                    {
                        GetHashtableDataTablesOriginais(true);
                    }
                }
                else if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xls" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xlsx")
                {
                    if (atualizarListaDataTables)
                    {
                        GetHashtableDataTablesOriginais(true);
                    }
                    // Excel sheets keep their parsed structure, so only the field lists derived
                    // from the configuration are refreshed.
                    AtualizarListaDeCamposNaConfiguracaoDaImportacao();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Binds the preview grid to the import-ready table of the selected file, looked up by file
        /// name in DataTablesParaImportacao. Both supported formats bind the same way, and any
        /// other extension leaves the grid as it is.
        /// </summary>
        private void AtualizarVisualizaoDeDados()
        {
            //Neste momento precisará atualizar os dados a partir da tabela ja carregada.
            if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".txt" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".csv")
            {
                // DataContext is cleared before the table is assigned, so the grid rebinds even
                // when the same table instance is reassigned.
                dgVisualizarDados.DataContext = null;
                dgVisualizarDados.DataContext = (DataTablesParaImportacao[ConfiguracaoDaImportacao.ArquivoSelecionado] as DataTable);
            }
            else if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xls" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xlsx")
            {
                dgVisualizarDados.DataContext = null;
                dgVisualizarDados.DataContext = (DataTablesParaImportacao[ConfiguracaoDaImportacao.ArquivoSelecionado] as DataTable);
            }
        }

        /// <summary>
        /// Returns true when the given names contain the same number of entries as ColunasArquivo
        /// and every stored name is among them, regardless of order. For example, stored [A, B] and
        /// given [B, A] gives 2 equals 2, A found, B found, so the result is true.
        /// </summary>
        private bool ValidarColunas(List<string> colunas)
        {
            if (ConfiguracaoDaImportacao.ColunasArquivo.Count != colunas.Count)
            {
                return false;
            }

            foreach (string coluna in ConfiguracaoDaImportacao.ColunasArquivo)
            {
                if (!colunas.Contains(coluna))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens a saved import model. It first offers to save unsaved changes, where Cancel
        /// aborts. A .cbli file is handed to the batch import window. Otherwise the file, chosen
        /// here when none is passed, is decrypted and parsed as JSON, and the window is reset and
        /// filled from it. Its data files are then reopened and the model is marked as saved.
        /// </summary>
        private void AbrirImportacao(string arquivo = "")
        {
            try
            {
                if (VerificarSePrecisaSalvarAoSair())
                {
                    MessageBoxResult msgS = CbMessageBox.Show(Lang.Message("Deseja_salvar_o_modelo_de_importacao_atual"), Lang.Label("Importar_Dados"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                    if (msgS == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    else if (msgS == MessageBoxResult.Yes)
                    {
                        SalvarImportacao();
                    }
                }

                //Valida se o arquivo aberto e um arquivo de lote, caso seja abrir a tela para o processo em lote
                if (!string.IsNullOrEmpty(arquivo) && Path.GetExtension(arquivo) == ".cbli")
                {
                    ImportarEmLote importarEmLote = new ImportarEmLote(this, arquivo);
                    importarEmLote.ShowDialog();
                    return;
                }

                // AbrindoModeloDeImportacao stays true while the model loads. The finally block
                // clears it on every exit, including errors and the early return when the dialog
                // is cancelled.
                AbrindoModeloDeImportacao = true;

                if (string.IsNullOrEmpty(arquivo))
                {
                    OpenFileDialog dlg = new OpenFileDialog { Filter = Lang.Label("Arquivos_de_Importacao_Caseboard") + "|*.cbi;", AddExtension = true, DefaultExt = ".cbi" };
                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg.FileName != "")
                    {
                        arquivo = dlg.FileName;
                    }
                    else
                    {
                        AbrindoModeloDeImportacao = false;
                        return;
                    }
                }


                // The whole file is read as text and decrypted before parsing. A wrong key or a
                // corrupt file surfaces as an exception handled by the catch below.
                string txtDescripto = Crypto4sec.Decifrar(File.ReadAllText(arquivo), "<CHAVE_DE_CRIPTOGRAFIA>");
                JObject obj = JObject.Parse(txtDescripto);

                // The reset must come before deserialization, because it replaces
                // ConfiguracaoDaImportacao and would discard any values read into the old
                // instance.
                ZerarImportador();
                Serializador.DesserializarImportador(this.Board, ConfiguracaoDaImportacao, obj);
                AtualizarEtiquetas();

                ReabrirArquivosDeDados();
                RecarregarListaDeAcoesUtilizadas();
                this.NomeDoArquivoImportadorSalvo = arquivo;
                // The decrypted text is kept together with the file name as the state the model
                // had when it was opened.
                this.DadosArquivosImportadorAoAbrir = txtDescripto;
                // Tab index 2 is selected once loading is complete.
                tcPainelImportacao.SelectedIndex = 2;
                AlteracaoNaoSalva = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            finally
            {
                AbrindoModeloDeImportacao = false;
            }
        }

        /// <summary>
        /// Sets the label of every entity and link on the board to the display name of its model,
        /// then redraws the entity visual or reinserts the link label so the change is shown.
        /// </summary>
        private void AtualizarEtiquetas()
        {
            //Atualizar as etiquetas das Entidades
            this.Board.GetEntidadesVisuais().ForEach(ent =>
            {
                ent.Entidade.EtiquetaPersonalizada = ent.Entidade.EntidadeModelo.NomeExibicao;
                ent.IniciarVisual();
            });

            //Atualizar as etiquetas das Ligacoes
            this.Board.GetLigacoesVisuais().ForEach(lig =>
            {
                lig.Ligacao.EtiquetaPersonalizada = lig.Ligacao.LigacaoModelo.NomeExibicao;
                lig.InserirEtiqueta();
            });
        }

        /// <summary>
        /// Reloads the data files listed in a deserialized model. Files missing from disk are
        /// reported and removed. If none remain, the user is asked to pick files by hand until at
        /// least one is added or they decline. With no files at the end, the window is reset.
        /// Otherwise the same UI state as after a first add is restored, including the saved sheet
        /// selection.
        /// </summary>
        private void ReabrirArquivosDeDados()
        {
            for (int i = 0; i < ConfiguracaoDaImportacao.ArquivosDeDados.Count; i++)
            {
                if (!File.Exists(ConfiguracaoDaImportacao.ArquivosDeDados[i].NomeArquivo))
                {
                    CbMessageBox.Show(Lang.Message("O_arquivo_p0_nao_foi_encontrado", ConfiguracaoDaImportacao.ArquivosDeDados[i].NomeArquivo), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    // After RemoveAt, i is decremented so the entry that moved into slot i is not
                    // skipped. For example, with [a, b, c] and a missing, a is removed, i becomes
                    // -1 and then 0, and b is checked next.
                    ConfiguracaoDaImportacao.ArquivosDeDados.RemoveAt(i);
                    i--;
                    continue;
                }
                else
                {
                    AdicionarArquivoDeDados(ConfiguracaoDaImportacao.ArquivosDeDados[i].NomeArquivo, false, true, false);
                }
            }

            //Caso todos os arquivos fonte tenham sido removidos, perguntar para o usuário se ele deseja abrir manualmente os arquivos
            if (ConfiguracaoDaImportacao.ArquivosDeDados.Count == 0)
            {
                MessageBoxResult msgAbrirArquivos = MessageBoxResult.Yes;
                // The loop repeats while the user answers Yes and still no file has been added.
                while (msgAbrirArquivos == MessageBoxResult.Yes && ConfiguracaoDaImportacao.ArquivosDeDados.Count == 0)
                {
                    msgAbrirArquivos = CbMessageBox.Show(Lang.Message("Os_arquivos_fonte_da_importacao_nao_foram_encontrados_Deseja_abrir_manualmente_os_arquivos_de_importacao"), Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                    if (msgAbrirArquivos == MessageBoxResult.Yes)
                    {
                        OpenFileDialog dlg = new OpenFileDialog();
                        dlg.Title = Lang.Label("Selecione_o_Arquivo");
                        dlg.Filter = "All files|*.txt; *.csv; *.xls; *.xlsx|Text files|*.txt|CSV files|*.csv|Excel files|*.xls; *.xlsx";
                        dlg.Multiselect = true;
                        // Cancelling the file dialog returns from the whole method, so the final
                        // checks and UI setup below do not run.
                        if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return;
                        }

                        using (new WaitCursor(TipoCursor.Caseboard))
                        {
                            foreach (string arquivo in dlg.FileNames)
                            {
                                // An unsupported extension throws out of this method. The
                                // exception propagates to the caller's handler, and no further
                                // picked files are processed.
                                if (!FormatosValidos.Contains(Path.GetExtension(arquivo)))
                                {
                                    throw new Exception(Lang.Message("Extensao_de_arquivo_invalida") + Path.GetExtension(arquivo));
                                }

                                AdicionarArquivoDeDados(arquivo, true, false, false);
                            }
                        }
                    }
                }

            }

            // A model cannot be used without source data, so the window is cleared instead of
            // being left half loaded.
            if (ConfiguracaoDaImportacao.ArquivosDeDados.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("A_configuracao_de_importacao_nao_pode_ser_aberta_sem_arquivos_fonte_validos"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                ZerarImportador();
                return;
            }

            // The import tables are rebuilt from the reloaded DataSets before the panels that work
            // on them are enabled.
            GetHashtableDataTablesOriginais(true);
            this.spDropArquivosAqui.Visibility = Visibility.Collapsed;
            this.recDropArquivosAqui.Visibility = Visibility.Collapsed;
            this.dgArquivosDeDados.Visibility = Visibility.Visible;
            dgArquivosDeDados.Tag = 0;

            this.gbAcoesEmColunas.IsEnabled = true;
            this.gbAcoesEmColunasUtilizadas.IsEnabled = true;
            this.gbConfigurarAcaoEmColuna.IsEnabled = true;
            this.btnIncluirAcao.IsEnabled = true;
            this.btnExcluirAcao.IsEnabled = true;

            if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".txt" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".csv")
            {
                this.svFormataTexto.Visibility = Visibility.Visible;
                this.lvSelecionarPlanilha.Visibility = Visibility.Collapsed;
                this.gbConfigurarArquivo.Header = Lang.Label("Formatacao");
            }
            else if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xls" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xlsx")
            {
                this.svFormataTexto.Visibility = Visibility.Collapsed;
                this.lvSelecionarPlanilha.Visibility = Visibility.Visible;
                this.gbConfigurarArquivo.Header = Lang.Label("Planilhas");
                lvSelecionarPlanilha.ItemsSource = null;
                lvSelecionarPlanilha.ItemsSource = ConfiguracaoDaImportacao.TabelasDoArquivo.Select(tab => tab.NomeTabela);
                // The sheet saved in the model is reselected by value, rather than defaulting to
                // the first sheet as a fresh add does.
                lvSelecionarPlanilha.SelectedItem = ConfiguracaoDaImportacao.PlanilhaSelecionada;
            }
        }

        /// <summary>
        /// Parses a delimited text file into a DataSet using the delimiter, text qualifier and
        /// header option from the configuration. A positive numeroDeLinhas caps how many rows are
        /// read, and 0 reads all of them. It returns null when the custom delimiter box is empty or
        /// when parsing fails.
        /// </summary>
        private DataSet LerArquivoTxtCsv(string arquivo, int numeroDeLinhas = 0)
        {
            DataSet dsArquivo = null;

            try
            {
                using (new WaitCursor(TipoCursor.Caseboard))
                {
                    char delimitador;
                    // The four fixed delimiters are keyed by the name of the radio button stored
                    // in the configuration.
                    switch (ConfiguracaoDaImportacao.NomeDelimitadorCampo)
                    {
                        case "rbTabulacao":
                            delimitador = '\t';
                            break;
                        case "rbPontoVirgula":
                            delimitador = ';';
                            break;
                        case "rbVirgula":
                            delimitador = ',';
                            break;
                        case "rbEspaco":
                            delimitador = ' ';
                            break;
                        default:
                            // For other names, when the stored delimiter text contains either
                            // marker, the first character of NomeDelimitadorCampo is used as the
                            // delimiter. Otherwise the first character typed in tbOutro is used.
                            if (ConfiguracaoDaImportacao.TextoDelimitadorCampo.Contains("Delimited(") || ConfiguracaoDaImportacao.TextoDelimitadorCampo.Contains("CSVDelimited\nDecimalSymbol=."))
                            {
                                delimitador = ConfiguracaoDaImportacao.NomeDelimitadorCampo[0];
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(this.tbOutro.Text))
                                {
                                    // Returning here still disposes the wait cursor through the
                                    // using block.
                                    return null;
                                }
                                delimitador = tbOutro.Text.ToCharArray()[0];
                            }
                            break;
                    }
                    // The null character means no text qualifier. It stays in place while the
                    // qualifier combo is at index 0 or has no selection (-1).
                    char qualificador = '\0';
                    if (cbQualificadorTexto.SelectedIndex > 0)
                    {
                        qualificador = ConfiguracaoDaImportacao.QualificadorTexto[0];
                    }
                    
                    using (GenericParsing.GenericParserAdapter gpa = new GenericParsing.GenericParserAdapter(arquivo))
                    {
                        gpa.ColumnDelimiter = delimitador;
                        gpa.FirstRowHasHeader = ConfiguracaoDaImportacao.PrimeiraLinhaContemTitulo;
                        gpa.TextQualifier = qualificador;
                        if (numeroDeLinhas > 0) //Inicialmente o objetivo da definição de número de linhas sera para validação de tipos e formatos - definições
                        {
                            gpa.MaxRows = numeroDeLinhas;
                        }
                        dsArquivo = gpa.GetDataSet();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

            return dsArquivo;
        }

        /// <summary>
        /// Reads an .xls or .xlsx file into a DataSet with one table per sheet. It returns null if
        /// reading fails.
        /// </summary>
        private DataSet LerArquivoExcel(string arquivo, int numeroDeLinhas = 0)
        {
            try
            {
                // Registering the code pages provider lets ExcelDataReader decode legacy encodings
                // used by older .xls files on .NET.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

                using (FileStream stream = new FileStream(arquivo, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                    {
                        // UseColumnDataType set to false leaves cells as plain object values
                        // instead of inferring a type per column. Columns with no name get names
                        // built from the prefix Coluna.
                        return reader.AsDataSet(new ExcelDataSetConfiguration()
                        {
                            UseColumnDataType = false,
                            ConfigureDataTable = (x) => new ExcelDataTableConfiguration()
                            {
                                EmptyColumnNamePrefix = "Coluna",
                                ReadHeaderRow = rowReader =>
                                {
                                    // When the first row holds titles, the reader moves forward
                                    // until it finds a row whose first cell has text and stops
                                    // there.
                                    if (ConfiguracaoDaImportacao.PrimeiraLinhaContemTitulo)
                                        while (rowReader.Read()) if(!string.IsNullOrWhiteSpace(rowReader.GetString(0))) break;
                                },
                                FilterRow = rowReader =>
                                {
                                    // Rows whose first cell is empty or whitespace are dropped, so
                                    // data rows need a value in the first column to be kept.
                                    return !string.IsNullOrWhiteSpace(rowReader.GetString(0));
                                }
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            return null;
        }
    }
}
