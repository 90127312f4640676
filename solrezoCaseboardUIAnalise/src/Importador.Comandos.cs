/*
 * Handles the importer window's commands and board events: creating and editing link bindings on
 * the virtual board, changing link direction, adding data files, managing the saved import model,
 * starting or cancelling an import, and exporting the loaded tables. Link drops and double-clicks
 * open LigacaoEditarImportador over DataTablesParaImportacao and
 * ConfiguracaoDaImportacao.ColunasArquivo, and only a confirmed dialog writes into
 * ConfiguracaoDaImportacao.Binds, the list these handlers share. A link is matched to its bind
 * through Ligacao.IDAux, so that number has to stay distinct among link binds. Adding files and
 * all three exports first require VerificarSeTodasAcoesDeColunaForamExecutadas(true) to pass. Each
 * non-empty handler catches its own exceptions and shows the message rather than letting it escape
 * the event.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using ExcelDataReader;
using GenericParsing;
using Microsoft.Win32;
using Newtonsoft.Json;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using Cursors = System.Windows.Input.Cursors;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Importador : ChromelessWindow
    {
        #region "Eventos"

        /// <summary>
        /// Runs when a new link is dropped on the board; the dialog's result decides, through
        /// l.Prosseguir, whether the board keeps the link or undoes it.
        /// </summary>
        private void BoardVirtual_OnLigacaoVisualDrop(object sender, LigacaoVisualEventArgs l)
        {
            try
            {
                if (l.LigacaoVisual is not null)
                {
                    BindObjetoImporter bindNovoImportador = new();
                    // The ID from ProximoIDVisual stays only when no link bind exists yet;
                    // otherwise the next step overwrites it.
                    l.LigacaoVisual.Ligacao.IDAux = ProximoIDVisual();
                    bindNovoImportador.ObjetoBoard = l.LigacaoVisual;

                    // Continues numbering from the last link bind in list order: if that bind's
                    // IDAux is 7, the new link gets 8. The last bind added counts, not the largest
                    // ID.
                    if (ConfiguracaoDaImportacao.Binds.Where(lig => lig.ObjetoBoard is LigacaoVisual).Any())
                    {
                        ((LigacaoVisual)bindNovoImportador.ObjetoBoard).Ligacao.IDAux = ((LigacaoVisual)ConfiguracaoDaImportacao.Binds.Where(ent => ent.ObjetoBoard is LigacaoVisual).ToList().Last().ObjetoBoard).Ligacao.IDAux + 1;
                    }

                    // The editor receives the new, not yet stored bind along with the loaded
                    // tables and the file columns, so the link can be mapped to data.
                    LigacaoEditarImportador janelaEdicao = new(bindNovoImportador, this.DataTablesParaImportacao, ConfiguracaoDaImportacao.ColunasArquivo);

                    if (janelaEdicao.ShowDialog() == true)
                    {
                        // On confirmation the bind returned by the dialog is stored, and the link
                        // gets its label and is redrawn as not edited.
                        l.Prosseguir = true;
                        ConfiguracaoDaImportacao.Binds.Add(janelaEdicao.BindObjetoImporter);
                        l.LigacaoVisual.InserirEtiqueta(null);
                        l.LigacaoVisual.Desenhar(false);
                    }
                    else
                    {
                        // On cancel the visual link is removed and Prosseguir tells the board not
                        // to keep it; Binds is left unchanged.
                        l.LigacaoVisual.DesfazerNovaLigacaoVisual();
                        l.Prosseguir = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the editor for the bind whose link carries the same IDAux as the double-clicked
        /// link.
        /// </summary>
        private void BoardVirtual_OnLigacaoVisualouseDoubleClick(object sender, LigacaoVisualEventArgs l)
        {
            try
            {
                if (ConfiguracaoDaImportacao.Binds is not null)
                {
                    // Loops over a copy, so replacing an entry of Binds inside the loop does not
                    // disturb the enumeration.
                    foreach (BindObjetoImporter bindCandidato in ConfiguracaoDaImportacao.Binds.ToList())
                    {
                        // Only the first matching link bind is handled, since both branches break;
                        // if none matches, no dialog opens and l.Prosseguir is left untouched.
                        if (bindCandidato.ObjetoBoard is LigacaoVisual && ((LigacaoVisual)bindCandidato.ObjetoBoard).Ligacao.IDAux == l.LigacaoVisual.Ligacao.IDAux)
                        {
                            // The index is taken before the dialog so the edited bind can be put
                            // back into the same slot.
                            var indice = ConfiguracaoDaImportacao.Binds.IndexOf(bindCandidato);
                            LigacaoEditarImportador janelaEdicao = new(bindCandidato, this.DataTablesParaImportacao, ConfiguracaoDaImportacao.ColunasArquivo);
                            // Gives the dialog's bind the attribute mappings already stored on the
                            // candidate.
                            janelaEdicao.BindObjetoImporter.BindAtributos = bindCandidato.BindAtributos;

                            if (janelaEdicao.ShowDialog() == true)
                            {
                                l.LigacaoVisual.InserirEtiqueta(null);
                                l.LigacaoVisual.Desenhar(false);
                                // Replaces the stored bind with the one the dialog returns; on
                                // cancel the stored bind stays as it was.
                                ConfiguracaoDaImportacao.Binds[indice] = janelaEdicao.BindObjetoImporter;
                                l.Prosseguir = true;
                                break;
                            }
                            else
                            {
                                l.Prosseguir = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds a context menu for a link: a delete item that carries the clicked link, and a
        /// direction submenu.
        /// </summary>
        private void BoardVirtual_LigacaoVisualMouseRightButtonDown(object sender, LigacaoVisualEventArgs e)
        {
            try
            {
                var menuDeContexto = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(Lang.Label("Excluir"), menuDeContexto, "Remover_SelecaoLigacoes", MiExcluirSelecionados_Click, e.LigacaoVisual);

                // The direction items pass no link; their handlers act on every selected link from
                // Board.GetLigacoesVisuaisSelecionadas(true), not only on the clicked one.
                var menu = ContextMenuHelper.CriarItem(Lang.Label("Direcao"), menuDeContexto, "Ligacao_Todas_Circular");
                ContextMenuHelper.CriarItem(Lang.Label("Sem_direcao_"), menu, "Ligacao_SemDirecao_Circular", MiLigacaoSemDirecao_Click);
                ContextMenuHelper.CriarItem(Lang.Label("Origem_para_destino_"), menu, "Ligacao_Saida_Circular", MiLigacaoOrigemParaDestino_Click);
                ContextMenuHelper.CriarItem(Lang.Label("Destino_para_origem_"), menu, "Ligacao_Entrada_Circular", MiLigacaoDestinoParaOrigem_Click);
                ContextMenuHelper.CriarItem(Lang.Label("Bidirecional_"), menu, "Ligacao_Bidirecional_Circular", MiLigacaoBidirecional_Click);

                menuDeContexto.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The four direction handlers differ only in the marker passed to AlterarDirecao: "-" no
        /// direction, "-&gt;" origin to destination, "&lt;-" destination to origin, "&lt;-&gt;"
        /// both ways.
        /// </summary>
        private void MiLigacaoSemDirecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "-");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiLigacaoOrigemParaDestino_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "->");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiLigacaoDestinoParaOrigem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "<-");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MiLigacaoBidirecional_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarDirecao(Board.GetLigacoesVisuaisSelecionadas(true), "<->");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets the same direction marker on each link and redraws it; the board is flagged as
        /// edited even when the list is empty.
        /// </summary>
        private void AlterarDirecao(List<LigacaoVisual> ligacoesVisuais, string direcao)
        {
            foreach (LigacaoVisual lig in ligacoesVisuais)
            {
                lig.Ligacao.Direcao = direcao;
                lig.Desenhar(editado: false);
            }
            Board.Editado = true;
        }

        private void BoardVirtual_ZoomChange(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs the window's own wheel handling first; with either Ctrl key held, Handled is
        /// cleared so the wheel event keeps travelling to later handlers.
        /// </summary>
        private void SvBoard_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                base.OnMouseWheel(e);

                if((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    e.Handled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarArquivo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Returns early, before any file dialog opens, when the pending column-action
                // check fails.
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
                    return;

                var openFileDialog = new OpenFileDialog
                {
                    Title = Lang.Label("Selecione_o_Arquivo"),
                    Filter = "All files|*.txt; *.csv; *.xls; *.xlsx|Text files|*.txt|CSV files|*.csv|Excel files|*.xls; *.xlsx",
                    Multiselect = true
                };

                if (openFileDialog.ShowDialog() != true)
                    return;

                // The wait cursor is disposed at the end of the using block, also when an invalid
                // extension throws.
                using (new WaitCursor(TipoCursor.Caseboard))
                {
                    foreach (string filename in openFileDialog.FileNames)
                    {
                        // Path.GetExtension includes the dot, so FormatosValidos is checked
                        // against values such as ".csv". An invalid file aborts the loop; files
                        // added before it stay loaded, and AlteracaoNaoSalva is not set.
                        if (!FormatosValidos.Contains(Path.GetExtension(filename)))
                        {
                            throw new Exception(Lang.Message("Extensao_de_arquivo_invalida") + Path.GetExtension(filename));
                        }

                        AdicionarArquivoDeDados(filename, true, true, true);
                    }
                }

                AlteracaoNaoSalva = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnNovaImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Cancel leaves the current model untouched; Yes saves and then resets; No resets
                // without saving. If saving throws, the reset and the flag change are skipped.
                if (VerificarSePrecisaSalvarAoSair())
                {
                    var result = CbMessageBox.Show(Lang.Message("Deseja_salvar_o_modelo_de_importacao_atual"), Lang.Label("Importar_Dados"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                    if (result == MessageBoxResult.Cancel)
                        return;
                    else if (result == MessageBoxResult.Yes)
                    {
                        SalvarImportacao();
                    }
                    ZerarImportador();
                }
                else
                {
                    // With no save prompt needed, the importer is reset straight away.
                    ZerarImportador();
                }
                // The fresh importer starts with no unsaved changes.
                AlteracaoNaoSalva = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrirImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AbrirImportacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SalvarImportacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarComoImportacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With no saved file name yet, Save As falls back to the normal save.
                if (string.IsNullOrEmpty(NomeDoArquivoImportadorSalvo))
                {
                    SalvarImportacao();
                }
                else
                {
                    SalvarComoImportacao();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnImportarEmLote_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The batch window is modal and owned by this window, and JanelaChamadora is
                // passed on to it.
                ImportarEmLote importarEmLote = new(JanelaChamadora)
                {
                    Owner = this
                };
                importarEmLote.ShowDialog();

                // When the batch window asks to close without questions, this window sets its own
                // FecharSemPerguntar before Close, so the flag is already in place while closing
                // runs.
                if (importarEmLote.FecharSemPerguntar)
                {
                    FecharSemPerguntar = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExecutarImportacao_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ExecutarImportacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelarImportacao_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // The buttons and cursor are restored as soon as CancelAsync returns, without
                // waiting for the background work to end.
                Worker.CancelAsync();
                ucBtnImportar.Visibility = Visibility.Visible;
                ucBtnCancelar.Visibility = Visibility.Collapsed;
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Writes one .xlsx per loaded table into a chosen folder, each with a single sheet that
        /// starts with a header row.
        /// </summary>
        private void btnExportarXLS_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
                    return;

                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                if (string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                    return;

                var selectedPath = folderBrowserDialog.SelectedPath;

                // Keys are source file paths and values their DataTables; a value that is not a
                // DataTable becomes null and throws, which stops the remaining exports while files
                // already written stay on disk.
                foreach (DictionaryEntry dictionaryEntry in this.DataTablesParaImportacao)
                {
                    var dataTable = dictionaryEntry.Value as DataTable;
                    var file = new FileInfo(dictionaryEntry.Key.ToString());

                    // The file name is the source name without extension plus "_" and the
                    // localized suffix: "C:\dados\clientes.csv" becomes "clientes_<suffix>.xlsx"
                    // in the chosen folder.
                    using (var document = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Create(selectedPath + @"\" + file.Name.Replace(file.Extension, "") + "_" + Lang.Label("exportado_cb") + ".xlsx", DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                    {
                        var workbookpart = document.AddWorkbookPart();
                        workbookpart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();

                        DocumentFormat.OpenXml.Spreadsheet.Sheets sheets = workbookpart.Workbook.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Sheets());

                        // Each workbook holds one sheet, so its SheetId is 1.
                        uint sheetId = 0;
                        sheetId++;

                        var worksheetpart = workbookpart.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();

                        DocumentFormat.OpenXml.Spreadsheet.SheetData datatable = new();

                        worksheetpart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(datatable);

                        // A sheet needs a name, so an unnamed table gets the localized default,
                        // which also renames the DataTable itself.
                        if (string.IsNullOrEmpty(dataTable.TableName))
                        {
                            dataTable.TableName = Lang.Label("Tabela");
                        }

                        var sheet = new DocumentFormat.OpenXml.Spreadsheet.Sheet()
                        {
                            Id = workbookpart.GetIdOfPart(worksheetpart),
                            SheetId = sheetId,
                            Name = dataTable.TableName
                        };
                        sheets.AppendChild(sheet);

                        DocumentFormat.OpenXml.Spreadsheet.Row headerrow = new();

                        List<String> columns = new();

                        // Column names are collected so every data row is written in the same
                        // order as the header.
                        foreach (DataColumn column in dataTable.Columns)
                        {
                            columns.Add(column.ColumnName);

                            DocumentFormat.OpenXml.Spreadsheet.Cell headercell = new()
                            {
                                DataType = DocumentFormat.OpenXml.Spreadsheet.CellValues.String,
                                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(column.ColumnName)
                            };
                            headerrow.AppendChild(headercell);
                        }

                        datatable.AppendChild(headerrow);

                        foreach (DataRow dsrow in dataTable.Rows)
                        {
                            DocumentFormat.OpenXml.Spreadsheet.Row newRow = new();
                            foreach (String col in columns)
                            {
                                // Every cell is written as a string, so numbers and dates arrive
                                // in the sheet as text; DBNull gives an empty string.
                                DocumentFormat.OpenXml.Spreadsheet.Cell cell = new()
                                {
                                    DataType = DocumentFormat.OpenXml.Spreadsheet.CellValues.String,
                                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(dsrow[col].ToString())
                                };
                                newRow.AppendChild(cell);
                            }

                            datatable.AppendChild(newRow);
                        }

                        // The workbook is saved here, and disposing the document at the end of the
                        // using block completes the package on disk.
                        workbookpart.Workbook.Save();
                    }
                }
                // The count shown is the number of loaded tables, which matches the files written
                // when no exception occurred.
                CbMessageBox.Show(Lang.Message("p0_arquivos_exportados_com_sucesso", DataTablesParaImportacao.Count), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Writes one semicolon-separated .csv per loaded table in UTF-8 with a byte order mark,
        /// overwriting any existing file of the same name.
        /// </summary>
        private void btnExportarCSV_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
                    return;

                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                if (string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                    return;

                var selectedPath = folderBrowserDialog.SelectedPath;

                foreach (DictionaryEntry dictionaryEntry in this.DataTablesParaImportacao)
                {
                    var dataTable = dictionaryEntry.Value as DataTable;
                    var file = new FileInfo(dictionaryEntry.Key.ToString());

                    using (StreamWriter export = new StreamWriter(selectedPath + @"\" + file.Name.Replace(file.Extension, "") + "_" + Lang.Label("exportado_cb") + ".csv", false, System.Text.Encoding.UTF8))
                    {
                        // first suppresses the separator before the first field of each line.
                        // Header names are written as they are, without the quoting applied to
                        // values.
                        bool first = true;
                        foreach (DataColumn col in dataTable.Columns)
                        {
                            if (first)
                                first = false;
                            else
                                export.Write(";");

                            export.Write(col.ColumnName);
                        }
                        export.WriteLine();

                        foreach (DataRow dbrow in dataTable.Rows)
                        {
                            first = true;
                            // Values are written with ToString, quoted when they hold a
                            // separator, line break or quote, and DBNull becomes an empty field.
                            foreach (object ITem in dbrow.ItemArray)
                            {
                                if (first)
                                    first = false;
                                else
                                    export.Write(";");

                                string texto = ITem.ToString();
                                // Example: the value a;"b" is written as "a;""b""", with the inner
                                // quotes doubled and the whole field quoted.
                                export.Write(texto.IndexOfAny(new[] { ';', '\n', '\r', '"' }) >= 0 ? "\"" + texto.Replace("\"", "\"\"") + "\"" : texto);
                            }
                            export.WriteLine();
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

        /// <summary>
        /// Same as the CSV export, but tab-separated into .txt files, so a tab rather than a
        /// semicolon triggers quoting.
        /// </summary>
        private void btnExportarTXT_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
                    return;

                var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                if (string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                    return;

                var selectedPath = folderBrowserDialog.SelectedPath;

                foreach (DictionaryEntry dictionaryEntry in this.DataTablesParaImportacao)
                {
                    var dataTable = dictionaryEntry.Value as DataTable;
                    var file = new FileInfo(dictionaryEntry.Key.ToString());

                    using (StreamWriter export = new StreamWriter(selectedPath + @"\" + file.Name.Replace(file.Extension, "") + "_" + Lang.Label("exportado_cb") + ".txt", false, System.Text.Encoding.UTF8))
                    {
                        bool first = true;
                        foreach (DataColumn col in dataTable.Columns)
                        {
                            if (first)
                                first = false;
                            else
                                export.Write("\t");

                            export.Write(col.ColumnName);
                        }
                        export.WriteLine();

                        foreach (DataRow dbrow in dataTable.Rows)
                        {
                            first = true;
                            foreach (object ITem in dbrow.ItemArray)
                            {
                                if (first)
                                    first = false;
                                else
                                    export.Write("\t");

                                string texto = ITem.ToString();
                                // Example: a value holding x, a tab and y is wrapped in quotes,
                                // and He said "hi" is written as "He said ""hi""".
                                export.Write(texto.IndexOfAny(new[] { '\t', '\n', '\r', '"' }) >= 0 ? "\"" + texto.Replace("\"", "\"\"") + "\"" : texto);
                            }
                            export.WriteLine();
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

        #endregion "Eventos"
    }
}
