/*
 * Merges the prepared tables into one export file and handles the controls of the import window:
 * dropped files, deleting and selecting data files, leaving the formatting tab, choosing a sheet
 * and choosing a field delimiter. Three export handlers take every table in
 * DataTablesParaImportacao and write one XLSX, semicolon CSV or tab-separated TXT file, but only
 * after VerificarSeTodasAcoesDeColunaForamExecutadas allows it. The handlers share the import
 * state in ConfiguracaoDaImportacao, the two dictionaries keyed by file name
 * (DataSetsDosArquivosDeDados and DataTablesParaImportacao), and the AlteracaoNaoSalva flag. A
 * change that would discard board entities or column actions first asks for confirmation. If the
 * user refuses, the previous selection is put back while the handler is detached, so the handler
 * does not run again. Each non-empty handler wraps its work in try/catch and shows any exception
 * message in a CbMessageBox.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using _solrezo.Languages;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ExcelDataReader;
using Path = System.IO.Path;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Janela para importar dados de arquivos de texto e planilhas Excel
    /// </summary>
    public partial class Importador : ChromelessWindow, IDisposable
    {
        /// <summary>
        /// Builds a workbook with one sheet. The header row holds the first enumerated table's
        /// column names, followed by the rows of every table in the dictionary's enumeration order.
        /// Each cell is looked up by those header names, so a later table is read by column name
        /// and not by position. The success message reports DataTablesParaImportacao.Count as the
        /// number of exported files.
        /// </summary>
        private void btnExportarXLSUnificado_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Export goes on only when the column-action check passes; a false result returns
                // before any dialog or file is created.
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas())
                    return;

                SaveFileDialog saveFile = new SaveFileDialog
                {
                    Filter = Lang.Label("Arquivo_MS_Excel"),
                    AddExtension = true,
                    DefaultExt = ".xlsx"
                };
                // ShowDialog returns bool?, so comparing with true treats both a cancelled dialog
                // (false) and null as "do not export".
                if (saveFile.ShowDialog() != true)
                    return;

                // The using block disposes the document at its end, which saves and closes the
                // package; the success message is shown only after that, and any exception inside
                // also closes the document before reaching the catch.
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(saveFile.FileName, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                {
                    //Stream de salvar como XLSX
                    WorkbookPart workbookPart = document.AddWorkbookPart();
                    workbookPart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
                    Sheets sheets = workbookPart.Workbook.AppendChild<Sheets>(new Sheets());
                    WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    SheetData sheetData = new SheetData();
                    worksheetPart.Worksheet = new Worksheet(sheetData);
                    // The Sheet entry links the workbook's sheet list to the worksheet part
                    // through the relationship id from GetIdOfPart; without it Excel would find no
                    // sheet pointing at the data. SheetId is 1 because this is the only sheet.
                    Sheet sheet = new Sheet()
                    {
                        Id = workbookPart.GetIdOfPart(worksheetPart),
                        SheetId = 1,
                        Name = Lang.Label("Tabela")
                    };
                    sheets.AppendChild(sheet);

                    // lista keeps the header column names in order; it is filled only from the
                    // first table and then fixes the cell order of every data row of every table.
                    List<string> lista = new List<string>();
                    bool primeiro = true;
                    foreach (DictionaryEntry entrada in DataTablesParaImportacao)
                    {
                        // Entries are enumerated as DictionaryEntry; the key is the file name (the
                        // same key removed on deletion) and the value is cast to DataTable.
                        DataTable tabela = entrada.Value as DataTable;

                        // Only the first enumerated table contributes a header; column names of
                        // later tables are never written.
                        if (primeiro) //Inserir o header com as colunas da tabela
                        {
                            Row row = new Row();
                            foreach (DataColumn coluna in tabela.Columns)
                            {
                                lista.Add(coluna.ColumnName);

                                // Header cells are typed as String with the text inline in
                                // CellValue, so no shared-string table is needed.
                                Cell cell = new Cell()
                                {
                                    DataType = CellValues.String,
                                    CellValue = new CellValue(coluna.ColumnName)
                                };

                                row.AppendChild(cell);
                            }
                            sheetData.AppendChild(row);
                            primeiro = false;
                        }

                        //Inserir os dados de cada arquivo
                        foreach (DataRow linha in tabela.Rows)
                        {
                            Row row = new Row();
                            // Example: the first file has columns Nome, Valor; a later table with
                            // columns Valor, Nome still comes out as Nome then Valor. If a later
                            // table lacks one of the header names, the DataRow indexer throws and
                            // the error message box is shown.
                            foreach (string nomeColuna in lista)
                            {
                                // Every value, numbers and dates included, is written as an inline
                                // string cell; DBNull becomes an empty string through ToString.
                                Cell cell = new Cell()
                                {
                                    DataType = CellValues.String,
                                    CellValue = new CellValue(linha[nomeColuna].ToString())
                                };

                                row.AppendChild(cell);
                            }
                            sheetData.AppendChild(row);
                        }
                    }
                    // Saves the workbook part; the package itself is completed when the using
                    // block disposes the document.
                    workbookPart.Workbook.Save();
                }

                CbMessageBox.Show(Lang.Message("p0_arquivos_exportados_com_sucesso", DataTablesParaImportacao.Count), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Writes all tables into one semicolon-separated file. The header comes from the first
        /// table's columns, but data rows follow each table's own ItemArray order. The fields
        /// therefore line up with the header only when every table has its columns in the same
        /// order.
        /// </summary>
        private void btnExportarCSVUnificado_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas())
                    return;

                SaveFileDialog saveFile = new SaveFileDialog
                {
                    Filter = Lang.Label("Arquivo_CSV"),
                    AddExtension = true,
                    DefaultExt = ".csv"
                };
                if (saveFile.ShowDialog() != true)
                    return;

                //Stream para salvar como CSV
                using (StreamWriter writer = new StreamWriter(saveFile.FileName, false, Encoding.UTF8))
                {
                    bool primeiro = true;
                    foreach (DictionaryEntry entrada in DataTablesParaImportacao)
                    {
                        DataTable tabela = entrada.Value as DataTable;
                        // primeiraColuna puts the separator before every field except the first;
                        // it is reset for each data row.
                        bool primeiraColuna = true;

                        // The header line is written only for the first table enumerated.
                        if (primeiro)
                        {
                            foreach (DataColumn coluna in tabela.Columns)
                            {
                                if (primeiraColuna)
                                    primeiraColuna = false;
                                else
                                    writer.Write(";");
                                writer.Write(coluna.ColumnName);
                            }
                            writer.WriteLine();
                            primeiro = false;
                        }

                        foreach (DataRow linha in tabela.Rows)
                        {
                            primeiraColuna = true;
                            // ItemArray gives the row's values in the table's column order; DBNull
                            // values print as empty text.
                            foreach (object campo in linha.ItemArray)
                            {
                                if (primeiraColuna)
                                    primeiraColuna = false;
                                else
                                    writer.Write(";");
                                string texto = campo.ToString();
                                // A field containing a semicolon, CR, LF or double quote is
                                // wrapped in quotes with inner quotes doubled. Example: the text
                                // a"b;c becomes "a""b;c". A plain value such as 12,5 is written as
                                // is.
                                writer.Write(texto.IndexOfAny(new[] { ';', '\n', '\r', '"' }) >= 0 ? "\"" + texto.Replace("\"", "\"\"") + "\"" : texto);
                            }
                            writer.WriteLine();
                        }
                    }
                }
                // Reports DataTablesParaImportacao.Count, the number of tables merged into the
                // file.
                CbMessageBox.Show(Lang.Message("p0_arquivos_exportados_com_sucesso", DataTablesParaImportacao.Count), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Same merge as the CSV export but tab-separated. The header comes from the first table
        /// and rows follow each table's own column order. Quoting is triggered by tab, CR, LF or
        /// double quote, and a semicolon does not trigger it.
        /// </summary>
        private void btnExportarTXTUnificado_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas())
                    return;

                SaveFileDialog saveFile = new SaveFileDialog
                {
                    Filter = Lang.Label("Arquivo_de_Texto"),
                    AddExtension = true,
                    DefaultExt = ".txt"
                };
                if (saveFile.ShowDialog() != true)
                    return;

                //Stream para salvar como TXT
                using (StreamWriter writer = new StreamWriter(saveFile.FileName, false, Encoding.UTF8))
                {
                    bool primeiro = true;
                    foreach (DictionaryEntry entrada in DataTablesParaImportacao)
                    {
                        DataTable tabela = entrada.Value as DataTable;
                        bool primeiraColuna = true;

                        if (primeiro)
                        {
                            foreach (DataColumn coluna in tabela.Columns)
                            {
                                if (primeiraColuna)
                                    primeiraColuna = false;
                                else
                                    writer.Write("\t");
                                writer.Write(coluna.ColumnName);
                            }
                            writer.WriteLine();
                            primeiro = false;
                        }

                        // Rows of every table are appended one after another, with no separator
                        // line between files.
                        foreach (DataRow linha in tabela.Rows)
                        {
                            primeiraColuna = true;
                            foreach (object campo in linha.ItemArray)
                            {
                                if (primeiraColuna)
                                    primeiraColuna = false;
                                else
                                    writer.Write("\t");
                                string texto = campo.ToString();
                                // Example: a value with a tab, x<TAB>y, is written as "x<TAB>y" in
                                // quotes, and 5" becomes "5""". A value with none of the four
                                // characters goes out unchanged.
                                writer.Write(texto.IndexOfAny(new[] { '\t', '\n', '\r', '"' }) >= 0 ? "\"" + texto.Replace("\"", "\"\"") + "\"" : texto);
                            }
                            writer.WriteLine();
                        }
                    }
                }
                CbMessageBox.Show(Lang.Message("p0_arquivos_exportados_com_sucesso", DataTablesParaImportacao.Count), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelarImportacao_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles files dropped on the data-file area. Either one saved import is opened, or each
        /// dropped file is added as a data file.
        /// </summary>
        private void GbArquivosDeImportacao_Drop(object sender, DragEventArgs e)
        {
            try
            {
                base.OnDrop(e);
                // Only file drops are handled; any other dragged data is ignored.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // Note that you can have more than one file.
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    // Only the first file's extension decides the mode. If it is exactly .cbi (a
                    // case-sensitive comparison), that import is opened and any other dropped
                    // files are ignored.
                    if (Path.GetExtension(files[0]) == ".cbi")
                    {
                        //Abrir importação
                        AbrirImportacao(files[0]);
                        // A just-opened import matches what is on disk, so it is not marked as
                        // unsaved.
                        AlteracaoNaoSalva = false;
                    }
                    else
                    {
                        //Adicionar arquivo
                        foreach (string file in files)
                        {
                            // The extension from Path.GetExtension includes the dot (".txt"), and
                            // that is the form looked up in FormatosValidos.
                            string extensao = Path.GetExtension(file);
                            // The first file with an extension not listed in FormatosValidos
                            // throws. Files added earlier in the same loop stay added, and the
                            // throw skips setting AlteracaoNaoSalva.
                            if (!FormatosValidos.Contains(extensao))
                                throw new Exception(Lang.Message("Extensao_de_arquivo_invalida") + extensao);

                            AdicionarArquivoDeDados(file);
                        }

                        AlteracaoNaoSalva = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes the selected data file. Deleting the last file goes through ZerarImportador, and
        /// the user is asked first when the board or the column-action list has content.
        /// </summary>
        private void btnExcluirItemLista_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is selected, and then nothing happens.
                if (dgArquivosDeDados.SelectedIndex >= 0)
                {
                    // The last remaining file is a special case because removing it resets the
                    // whole importer.
                    if (ConfiguracaoDaImportacao.ArquivosDeDados.Count == 1)
                    {
                        //Se existir itens no board ou no grid das ações das colunas e for apagar o ultimo arquivo de dados, exibe alerta
                        if (this.Board?.BoardVisual.BoardVirtual.EntidadesVisuais.Count > 0 || lvAcoesUtilizadas.Items.Count > 0)
                        {
                            // Answering No returns with nothing removed. Answering Yes does not
                            // remove the file here: control goes straight to ZerarImportador
                            // below.
                            if (CbMessageBox.Show(Lang.Message("Ao_excluir_o_ultimo_arquivo_de_dados_a_configuracao_de_importacao_sera_toda_apagada_Deseja_continuar"),
                                    Lang.Label("Importar"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                                return;
                        }
                        else //Exclui o arquivo caso não exista nada na tela
                        {
                            // The name is read before RemoveAt because after removal SelectedItem
                            // no longer refers to the deleted file. That name is the key for both
                            // dictionaries.
                            string nomeArquivo = (dgArquivosDeDados.SelectedItem as ArquivoDeDados).NomeArquivo;
                            ConfiguracaoDaImportacao.ArquivosDeDados.RemoveAt(dgArquivosDeDados.SelectedIndex);
                            DataSetsDosArquivosDeDados.Remove(nomeArquivo);
                            DataTablesParaImportacao.Remove(nomeArquivo);
                            AtualizarListaArquivosDeDados();
                        }

                        // Reached both after a confirmed prompt and after the empty-screen removal
                        // above.
                        ZerarImportador();
                    }
                    else
                    {
                        // Removes the file from all three collections (the configuration list by
                        // index, both dictionaries by name) so they stay in step.
                        string nomeArquivo = (dgArquivosDeDados.SelectedItem as ArquivoDeDados).NomeArquivo;
                        ConfiguracaoDaImportacao.ArquivosDeDados.RemoveAt(dgArquivosDeDados.SelectedIndex);
                        DataSetsDosArquivosDeDados.Remove(nomeArquivo);
                        DataTablesParaImportacao.Remove(nomeArquivo);
                        AtualizarListaArquivosDeDados(true);
                    }

                    AlteracaoNaoSalva = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// LayoutUpdated fires on every layout pass. Tag holds the index saved by SelectionChanged,
        /// and whenever the grid's index differs, it is set back. Convert.ToInt32 of a null Tag
        /// gives 0, so before any selection has been stored the first row is forced. Setting
        /// SelectedIndex raises SelectionChanged, which stores the same value in Tag again.
        /// </summary>
        private void dgArquivosDeDados_LayoutUpdated(object sender, EventArgs e)
        {
            try
            {
                //Hack pois a grid tem um bug visual na edição do primeiro nome, pois perde a marcação do selecionado
                if (dgArquivosDeDados.SelectedIndex != Convert.ToInt32(dgArquivosDeDados.Tag))
                    dgArquivosDeDados.SelectedIndex = Convert.ToInt32(dgArquivosDeDados.Tag);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void dgArquivosDeDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Tag is stored first, even when it is -1, so the layout handler restores "no
                // selection" as well.
                dgArquivosDeDados.Tag = dgArquivosDeDados.SelectedIndex;
                // With no selection, ArquivoSelecionado becomes an empty string, and the delimiter
                // handler reads that as "no file" and skips the preview refresh.
                if (dgArquivosDeDados.SelectedItem != null)
                {
                    ConfiguracaoDaImportacao.ArquivoSelecionado = (dgArquivosDeDados.SelectedItem as ArquivoDeDados).NomeArquivo;
                    AtualizarVisualizacaoArquivoSelecionado();
                }
                else
                    ConfiguracaoDaImportacao.ArquivoSelecionado = "";
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Blocks leaving the formatting tab while a column action is still pending, by reselecting
        /// that tab.
        /// </summary>
        private void tcPainelImportacao_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // RemovedItems holds the tab being left; it is empty when there was no previous
                // selection.
                if (e.RemovedItems.Count > 0)
                {
                    // The tab is recognised by its header text compared with the localized label,
                    // so both must come from the same Lang.Label("Formatar_Dados") value.
                    TabItemExt remover = e.RemovedItems[0] as TabItemExt;
                    //Se a aba atual for a de formatar campos
                    if (remover != null && remover.Header.ToString() == Lang.Label("Formatar_Dados"))
                    {
                        if (!VerificarSeTodasAcoesDeColunaForamExecutadas(false))
                        {
                            // Detaching the handler while reselecting the old tab keeps that
                            // programmatic change from running this check again. It is reattached
                            // right after.
                            tcPainelImportacao.SelectionChanged -= tcPainelImportacao_SelectionChanged;
                            tcPainelImportacao.SelectedItem = remover;
                            tcPainelImportacao.SelectionChanged += tcPainelImportacao_SelectionChanged;
                            CbMessageBox.Show(Lang.Message("A_acao_atual_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Applies a new sheet choice. Board contents or column actions are discarded first, after
        /// confirmation, and then the preview is rebuilt for the chosen sheet.
        /// </summary>
        private void lvSelecionarPlanilha_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // While a saved model is being opened, selection changes come from loading and are
                // ignored: no prompt, no preview refresh and no unsaved flag.
                if (AbrindoModeloDeImportacao)
                    return;

                //Se existir itens no board...
                if (this.Board?.BoardVisual.BoardVirtual.EntidadesVisuais.Count > 0)
                {
                    // Board entities take precedence. When present, the prompt covers all
                    // configuration, and Yes clears the board, column actions and binds. The
                    // column-action prompt below is only reached when the board is empty or
                    // missing.
                    if (CbMessageBox.Show(Lang.Message("Alterar_a_planilha_implicara_na_perda_das_configuracoes_ja_realizadas_Deseja_continuar"),
                            Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No) //Cancelar
                    {
                        // When there was no previous sheet, No does not return, and the new
                        // selection is applied below.
                        if (e.RemovedItems.Count > 0)
                        {
                            var itemRemovido = e.RemovedItems[0];
                            // Detach and reattach so that putting the old sheet back does not
                            // prompt again.
                            lvSelecionarPlanilha.SelectionChanged -= lvSelecionarPlanilha_SelectionChanged;
                            lvSelecionarPlanilha.SelectedItem = itemRemovido; //Voltar para a planilha anterior selecionada
                            lvSelecionarPlanilha.SelectionChanged += lvSelecionarPlanilha_SelectionChanged;
                            return;
                        }
                    }
                    else
                    {
                        this.Board.ZerarBoard();
                        LimparAcoesNasColunas();
                        // Binds are replaced with a new empty list rather than cleared in place.
                        ConfiguracaoDaImportacao.Binds = new List<BindObjetoImporter>();
                    }
                }
                //Se existir itens na lista de ações utilizadas
                else if (lvAcoesUtilizadas.Items.Count > 0)
                {
                    // Here only column actions exist; Yes clears them, and the board is left
                    // alone.
                    if (CbMessageBox.Show(Lang.Message("A_planilha_atual_possui_acoes_nas_colunas_A_alteracao_excluira_todas_as_acoes_das_colunas_Deseja_continuar"),
                            Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No) //Cancelar
                    {
                        if (e.RemovedItems.Count > 0)
                        {
                            var itemRemovido = e.RemovedItems[0];
                            lvSelecionarPlanilha.SelectionChanged -= lvSelecionarPlanilha_SelectionChanged;
                            lvSelecionarPlanilha.SelectedItem = itemRemovido; //Voltar para a planilha anterior selecionada
                            lvSelecionarPlanilha.SelectionChanged += lvSelecionarPlanilha_SelectionChanged;
                            return;
                        }
                    }
                    else
                    {
                        LimparAcoesNasColunas();
                    }
                }

                if (lvSelecionarPlanilha.SelectedItem != null)
                {
                    // The item's ToString is stored as the sheet name; an empty string marks "no
                    // sheet selected".
                    ConfiguracaoDaImportacao.PlanilhaSelecionada = lvSelecionarPlanilha.SelectedItem.ToString();
                    AtualizarVisualizacaoDoArquivoDeDados(true);
                }
                else
                    ConfiguracaoDaImportacao.PlanilhaSelecionada = "";

                if (!AbrindoModeloDeImportacao)
                    AlteracaoNaoSalva = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Records the radio button that just lost its check. The Checked handler uses it to
        /// restore the previous delimiter when the user refuses the change.
        /// </summary>
        private void rbDelimitadores_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                rbUnchecked = sender as RadioButton;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Applies a new field delimiter. When board entities or column actions exist, it asks
        /// first. On refusal, it rechecks the button recorded in rbUnchecked and returns; otherwise
        /// it stores the delimiter and refreshes the preview.
        /// </summary>
        private void rbDelimitadores_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton rbChecked = sender as RadioButton;

                //Se existir itens no board...
                if (this.Board?.BoardVisual.BoardVirtual.EntidadesVisuais.Count > 0)
                {
                    // Board entities take precedence over column actions, the same as in the sheet
                    // handler.
                    if (CbMessageBox.Show(Lang.Message("Alterar_este_item_inplicara_na_perda_das_configuracoes_ja_realizadas_Deseja_continuar_e_perder_as_configuracoes"),
                            Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No) //Cancelar
                    {
                        // Handlers of both buttons are detached before setting
                        // rbUnchecked.IsChecked, because that change raises Checked/Unchecked
                        // events that would re-enter these handlers and prompt again. rbOutro is
                        // wired to rbOutro_Checked for both events, which is why it is tested by
                        // name.
                        rbChecked.Unchecked -= rbDelimitadores_Unchecked;
                        rbChecked.Checked -= rbDelimitadores_Checked;
                        if (rbUnchecked.Name == "rbOutro")
                        {
                            rbUnchecked.Unchecked -= rbOutro_Checked;
                            rbUnchecked.Checked -= rbOutro_Checked;
                        }
                        else
                        {
                            rbUnchecked.Unchecked -= rbDelimitadores_Unchecked;
                            rbUnchecked.Checked -= rbDelimitadores_Checked;
                        }

                        // Rechecking the previous button restores the earlier delimiter choice in
                        // the UI; the configuration values below are not touched because the
                        // method returns.
                        rbUnchecked.IsChecked = true;
                        rbChecked.Unchecked += rbDelimitadores_Unchecked;
                        rbChecked.Checked += rbDelimitadores_Checked;
                        if (rbUnchecked.Name == "rbOutro")
                        {
                            rbUnchecked.Unchecked += rbOutro_Checked;
                            rbUnchecked.Checked += rbOutro_Checked;
                            // Restoring rbOutro also re-enables and focuses tbOutro, the text box
                            // that goes with that option.
                            tbOutro.IsEnabled = true;
                            tbOutro.Focus();
                        }
                        else
                        {
                            rbUnchecked.Unchecked += rbDelimitadores_Unchecked;
                            rbUnchecked.Checked += rbDelimitadores_Checked;
                        }

                        return;
                    }
                    else
                    {
                        // On Yes, board, column actions and binds are all discarded before the new
                        // delimiter is stored.
                        this.Board.ZerarBoard();
                        LimparAcoesNasColunas();
                        ConfiguracaoDaImportacao.Binds = new List<BindObjetoImporter>();
                    }
                }
                else if (lvAcoesUtilizadas != null && lvAcoesUtilizadas.Items.Count > 0 && rbUnchecked != null)
                {
                    // Reached only with an empty or missing board. It needs a recorded rbUnchecked
                    // so that a previous choice can be restored, and it guards against
                    // lvAcoesUtilizadas being null.
                    if (CbMessageBox.Show(Lang.Message("O_arquivo_possui_acoes_nas_colunas_e_a_alteracao_excluira_todas_as_acoes_das_colunas_Deseja_continuar"),
                            Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No) //Cancelar
                    {
                        rbChecked.Unchecked -= rbDelimitadores_Unchecked;
                        rbChecked.Checked -= rbDelimitadores_Checked;
                        if (rbUnchecked.Name == "rbOutro")
                        {
                            rbUnchecked.Unchecked -= rbOutro_Checked;
                            rbUnchecked.Checked -= rbOutro_Checked;
                        }
                        else
                        {
                            rbUnchecked.Unchecked -= rbDelimitadores_Unchecked;
                            rbUnchecked.Checked -= rbDelimitadores_Checked;
                        }

                        rbUnchecked.IsChecked = true;
                        rbChecked.Unchecked += rbDelimitadores_Unchecked;
                        rbChecked.Checked += rbDelimitadores_Checked;
                        if (rbUnchecked.Name == "rbOutro")
                        {
                            rbUnchecked.Unchecked += rbOutro_Checked;
                            rbUnchecked.Checked += rbOutro_Checked;
                            tbOutro.IsEnabled = true;
                            tbOutro.Focus();
                        }
                        else
                        {
                            rbUnchecked.Unchecked += rbDelimitadores_Unchecked;
                            rbUnchecked.Checked += rbDelimitadores_Checked;
                        }

                        return;
                    }
                    else
                    {
                        this.Board.ZerarBoard();
                        LimparAcoesNasColunas();
                        ConfiguracaoDaImportacao.Binds = new List<BindObjetoImporter>();
                        // rbUnchecked is cleared, so this prompt can appear again only after a new
                        // Unchecked event records a button. GetHashtableDataTablesOriginais(true)
                        // is called next, and the column actions are cleared once more after that
                        // call.
                        rbUnchecked = null;
                        GetHashtableDataTablesOriginais(true);
                        LimparAcoesNasColunas();
                    }
                }

                // sender is cast with as, so a sender that is not a RadioButton stops here.
                if (rbChecked == null)
                    return;

                // Each known button name is stored twice: NomeDelimitadorCampo keeps the button
                // name and TextoDelimitadorCampo the delimiter text. The comma option adds a
                // second line, DecimalSymbol=. An unlisted name, such as rbOutro, leaves both
                // values unchanged.
                switch (rbChecked.Name)
                {
                    case "rbTabulacao":
                        ConfiguracaoDaImportacao.NomeDelimitadorCampo = "rbTabulacao";
                        ConfiguracaoDaImportacao.TextoDelimitadorCampo = "TabDelimited";
                        break;
                    case "rbPontoVirgula":
                        ConfiguracaoDaImportacao.NomeDelimitadorCampo = "rbPontoVirgula";
                        ConfiguracaoDaImportacao.TextoDelimitadorCampo = "Delimited(;)";
                        break;
                    case "rbVirgula":
                        ConfiguracaoDaImportacao.NomeDelimitadorCampo = "rbVirgula";
                        ConfiguracaoDaImportacao.TextoDelimitadorCampo = "CSVDelimited\nDecimalSymbol=.";
                        break;
                    case "rbEspaco":
                        ConfiguracaoDaImportacao.NomeDelimitadorCampo = "rbEspaco";
                        ConfiguracaoDaImportacao.TextoDelimitadorCampo = "Delimited( )";
                        break;
                }

                // The preview is rebuilt only when a data file is selected.
                if (!string.IsNullOrEmpty(ConfiguracaoDaImportacao.ArquivoSelecionado))
                {
                    AtualizarVisualizacaoDoArquivoDeDados(true);
                }
                // The import is marked unsaved only when it has data files and no model is being
                // loaded.
                if (ConfiguracaoDaImportacao.ArquivosDeDados.Count > 0 && !AbrindoModeloDeImportacao)
                    AlteracaoNaoSalva = true;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Arrumar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
