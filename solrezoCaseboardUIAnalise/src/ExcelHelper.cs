/*
 * Exports caseboard entities and links to an .xlsx workbook written with NPOI, one sheet per
 * DataTable. ExportarEntidadesELigacoes groups the full entity and link objects by model name,
 * checks each group against the 65000-row limit through ValidarLimiteDeNumeroDeLinhasDaPlanilha,
 * and turns each group into its own table. ExportarListarEntidadesELigacoes instead checks the
 * list totals and builds one summary table for entities and one for links. Both then ask for a
 * target file, delete any existing file there, write a header row of column names followed by one
 * row per record with every cell as text, and report the outcome in a localized message box.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace _solrezo.Caseboard.UI.Analise;

public static class ExcelHelper
{
    public static void ExportarEntidadesELigacoes(List<Entidade> entidades, List<Ligacao> ligacoes)
    {
        // With both lists empty the method warns and returns before the wait cursor or any other
        // work.
        if (!entidades.Any() && !ligacoes.Any())
        {
            CbMessageBox.Show(Lang.Message("Nenhum_registro_foi_selecionado"), MessageBoxImagem.Aviso);
            return;
        }

        // The WaitCursor scope is disposed on every return below, including the limit failure and
        // a cancelled dialog.
        using (new WaitCursor())
        {
            // The limit is checked per model group: 70000 entities split evenly across two models
            // pass as two groups of 35000, while 65000 entities of a single model stop the export
            // after the error message.
            if (!ValidarLimiteDeNumeroDeLinhasDaPlanilha(entidades, ligacoes))
            {
                return;
            }

            var listaDeTabela = new List<DataTable>();
            if (entidades.Count > 0 || ligacoes.Count > 0)
            {
                if (entidades.Count > 0)
                {
                    //Transforma as entidades em listas e as adiciona no datatable
                    foreach (var entidadesGrupo in entidades.GroupBy(ent => ent.EntidadeModelo.Nome).ToList())
                    {
                        // Each model name yields its own table; entities of models A, A and B give
                        // two tables, one with two rows and one with one.
                        var ordem = entidadesGrupo.ToList();
                        var table = ordem.ToDataTables();
                        // Null or empty tables are dropped, so they never become sheets.
                        if (table != null && table.Rows.Count > 0)
                        {
                            listaDeTabela.Add(table);
                        }
                    }
                }

                if (ligacoes.Count > 0)
                {
                    //Transforma as ligações em listas e as adiciona no datatable
                    foreach (var ligacoesGrupo in ligacoes.GroupBy(lig => lig.LigacaoModelo.Nome).ToList())
                    {
                        var ordem = ligacoesGrupo.ToList();
                        var table = ordem.ToDataTables();
                        if (table != null && table.Rows.Count > 0)
                        {
                            listaDeTabela.Add(table);
                        }
                    }
                }

                // The filter offers only .xlsx, and AddExtension appends DefaultExt when the typed
                // name has no extension.
                var saveFileDialog = new SaveFileDialog
                {
                    Filter = $"{Lang.Label("Arquivo_do_MS_Excel")} (*.xlsx)|*.xlsx",
                    AddExtension = true,
                    DefaultExt = ".xlsx"
                };
                var resultado = saveFileDialog.ShowDialog();
                // Any result other than OK, such as a cancel, ends the export with no file written
                // and no message.
                if (resultado != DialogResult.OK)
                {
                    return;
                }

                var path = new FileInfo(saveFileDialog.FileName);
                // An existing file at the chosen path is deleted before the new one is created.
                if (File.Exists(saveFileDialog.FileName))
                {
                    File.Delete(saveFileDialog.FileName);
                }

                // The localized Ligacao_Padrao label names sheets whose table has an empty name.
                var padrao = Lang.Label("Ligacao_Padrao");
                // Cria o arquivo excel e cria uma pasta para cada objeto
                using (var fs = new FileStream(path.FullName, FileMode.Create, FileAccess.Write))
                {
                    // The XSSF workbook produces the .xlsx format; it is filled in memory and
                    // written to the open stream only after all sheets are built.
                    var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                    foreach (var dataTable in listaDeTabela)
                    {
                        var pasta = workbook.CreateSheet(StringHelper.IsEmpty(dataTable.TableName)
                            ? padrao
                            : dataTable.TableName);
                        var helper = workbook.GetCreationHelper();
                        // Despite its name, linhasCabecalho holds the column count, used both for
                        // the header cells and as the width of each data row.
                        var linhasCabecalho = dataTable.Columns.Count;

                        // Row 0 holds the header, so data rows start at sheet row 1.
                        var rowHeader = pasta.CreateRow(0);
                        //Faz um cabeçalho com o nomes das colunas
                        for (var i = 0; i < linhasCabecalho; i++)
                        {
                            var column = dataTable.Columns[i];
                            var newCell = rowHeader.CreateCell(i);
                            var headerValue = column.ColumnName;
                            newCell.SetCellValue(helper.CreateRichTextString(headerValue));
                        }

                        // preenche o arquivo excel com os registros
                        for (var rowIndex = 1; rowIndex < dataTable.Rows.Count + 1; rowIndex++)
                        {
                            // Sheet row rowIndex takes table row rowIndex - 1; with three records,
                            // sheet rows 1 to 3 come from table rows 0 to 2.
                            var row = pasta.CreateRow(rowIndex);
                            for (var columnIndex = 0; columnIndex < linhasCabecalho; columnIndex++)
                            {
                                var currentColumn = dataTable.Columns[columnIndex];    
                                var currentCell = row.CreateCell(columnIndex);
                                var currentValue = dataTable.Rows[rowIndex - 1].ItemArray[columnIndex];
                                // The text is written as is; the library handles any escaping
                                // when the file is saved.
                                var valorDaLinha = currentValue.ToString();
                                // Values that StringHelper.IsEmpty reports as empty become an
                                // empty text cell.
                                if (StringHelper.IsEmpty(valorDaLinha))
                                {
                                    currentCell.SetCellValue(helper.CreateRichTextString(string.Empty));
                                }
                                else
                                {
                                    // decimal and double columns are formatted with two decimals
                                    // after a decimal conversion, using the current culture's
                                    // separator: 3.14159 becomes 3.14 and 5 becomes 5.00.
                                    if (currentColumn.DataType == typeof(decimal) ||
                                       currentColumn.DataType == typeof(double))
                                    {
                                        valorDaLinha = Convert.ToDecimal(currentValue).ToString("#0.00");
                                    }
                                    // Every cell, numbers included, is set as a rich text string,
                                    // so the sheet stores text rather than numeric values.
                                    currentCell.SetCellValue(helper.CreateRichTextString(valorDaLinha));
                                }
                            }
                        }
                    }

                    workbook.Write(fs);
                }

                // The success message appears only after the using block has closed the file.
                CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
            }
            else
            {
                CbMessageBox.Show(Lang.Message("Nenhum_objeto_foi_selecionado"), MessageBoxImagem.Aviso);
            }
        }
    }

    /// <summary>
    /// Exports the list-view rows: there is no empty-selection check up front, the totals rather
    /// than per-model counts are tested against 65000, and each list becomes a single summary
    /// table.
    /// </summary>
    public static void ExportarListarEntidadesELigacoes(List<ListarEntidade> entidades, List<ListarLigacao> ligacoes)
    {
        using (new WaitCursor())
        {
            // Here 65000 entities stop the export even when they span several models, and the test
            // runs on each list separately, not on their sum.
            if (entidades.Count() >= 65000 || ligacoes.Count() >= 65000)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_de_linhas_por_item_excedeu_o_limite_de_65.000_registros."), MessageBoxImagem.Erro);
                return;
            }

            var listaDeTabela = new List<DataTable>();
            if (entidades.Count > 0 || ligacoes.Count > 0)
            {
                if (entidades.Count > 0)
                {
                    //Transforma as entidades em listas e as adiciona no datatable
                    var table = entidades.ToSummaryDataTables();
                    if (table != null && table.Rows.Count > 0)
                    {
                        listaDeTabela.Add(table);
                    }
                }

                if (ligacoes.Count > 0)
                {
                    //Transforma as ligações em listas e as adiciona no datatable
                    var table = ligacoes.ToSummaryDataTables();
                    if (table != null && table.Rows.Count > 0)
                    {
                        listaDeTabela.Add(table);
                    }
                }

                // When both summary tables were null or empty, the method returns without a dialog
                // or message.
                if (!listaDeTabela.Any())
                {
                    return;
                }

                var saveFileDialog = new SaveFileDialog
                {
                    Filter = $"{Lang.Label("Arquivo_do_MS_Excel")} (*.xlsx)|*.xlsx",
                    AddExtension = true,
                    DefaultExt = ".xlsx"
                };
                // A cancelled dialog returns with nothing written, as in the method above.
                var resultado = saveFileDialog.ShowDialog();
                if (resultado != DialogResult.OK)
                {
                    return;
                }

                var path = new FileInfo(saveFileDialog.FileName);
                // Any existing file at the chosen path is removed first.
                if (File.Exists(saveFileDialog.FileName))
                {
                    File.Delete(saveFileDialog.FileName);
                }

                var padrao = Lang.Label("Ligacao_Padrao");
                // Cria o arquivo excel e cria uma pasta para cada objeto
                using (var fs = new FileStream(path.FullName, FileMode.Create, FileAccess.Write))
                {
                    var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                    foreach (var dataTable in listaDeTabela)
                    {
                        // Sheets are named as above, with the Ligacao_Padrao label as fallback for
                        // an unnamed table.
                        var pasta = workbook.CreateSheet(StringHelper.IsEmpty(dataTable.TableName) ? padrao : dataTable.TableName);
                        var helper = workbook.GetCreationHelper();
                        var linhasCabecalho = dataTable.Columns.Count;

                        // The header row holds the column names in table order.
                        var rowHeader = pasta.CreateRow(0);
                        //Faz um cabeçalho com o nomes das colunas
                        for (var i = 0; i < linhasCabecalho; i++)
                        {
                            var column = dataTable.Columns[i];
                            var newCell = rowHeader.CreateCell(i);
                            var headerValue = column.ColumnName;
                            newCell.SetCellValue(helper.CreateRichTextString(headerValue));
                        }

                        // preenche o arquivo excel com os registros
                        for (var rowIndex = 1; rowIndex < dataTable.Rows.Count + 1; rowIndex++)
                        {
                            var row = pasta.CreateRow(rowIndex);
                            for (var columnIndex = 0; columnIndex < linhasCabecalho; columnIndex++)
                            {
                                var currentColumn = dataTable.Columns[columnIndex];
                                var currentCell = row.CreateCell(columnIndex);
                                // Same offset as above: sheet row rowIndex reads table row
                                // rowIndex - 1.
                                var currentValue = dataTable.Rows[rowIndex - 1].ItemArray[columnIndex];
                                var valorDaLinha = currentValue.ToString();
                                if (StringHelper.IsEmpty(valorDaLinha))
                                {
                                    currentCell.SetCellValue(helper.CreateRichTextString(string.Empty));
                                }
                                else
                                {
                                    // Numeric columns get the same two-decimal text format, so 2.5
                                    // is written as 2.50.
                                    if ( currentColumn.DataType == typeof(decimal) || currentColumn.DataType == typeof(double))
                                    {
                                        valorDaLinha = Convert.ToDecimal(currentValue).ToString("#0.00");
                                    }
                                    currentCell.SetCellValue(helper.CreateRichTextString(valorDaLinha));
                                }
                            }
                        }
                    }

                    workbook.Write(fs);
                }

                // Success is reported after the stream is closed.
                CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
            }
            else
            {
                CbMessageBox.Show(Lang.Message("Nenhum_objeto_foi_selecionado"), MessageBoxImagem.Aviso);
            }
        }
    }

    /// <summary>
    /// Returns true when the export may go on; if any single model group in either list has 65000
    /// or more rows, it shows the error and returns false.
    /// </summary>
    private static bool ValidarLimiteDeNumeroDeLinhasDaPlanilha(List<Entidade> entidades,List<Ligacao> ligacoes)
    {
        // Where(...).Any() stops at the first group found at or over the limit, after GroupBy has
        // grouped the whole list.
        var listaExcedeEntidade = entidades.GroupBy(o => o.EntidadeModelo.Nome)
                                           .Where(o => o.Count() >= 65000)
                                           .Any();
        var listaExcedeLigacao = ligacoes.GroupBy(l => l.LigacaoModelo.Nome)
                                         .Where(o => o.Count() >= 65000)
                                         .Any();

        // The error message is shown once even when both lists exceed the limit.
        var excedeu = listaExcedeEntidade || listaExcedeLigacao;
        if (excedeu)
        {
            CbMessageBox.Show(Lang.Message("A_quantidade_de_linhas_por_item_excedeu_o_limite_de_65.000_registros."), MessageBoxImagem.Erro);
        }

        return !excedeu;
    }
}
