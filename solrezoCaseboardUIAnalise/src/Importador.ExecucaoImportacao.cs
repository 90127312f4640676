
/*
 * Turns the loaded data files into per-file working tables, shows the selected file in the grid
 * and lists its columns for the column actions. It saves the board plus import settings as an
 * encrypted .cbi file, or starts the import on a background worker. CriarEntidade and CriarLigacao
 * each build one board object from one data row and log conversion failures in the error grid.
 * DataTablesParaImportacao, ConfiguracaoDaImportacao and lvAcoesUtilizadas are shared by every
 * method here. Saving and importing first copy the actions from the list view into the
 * configuration, so what is written or run matches what the user sees.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MetadataExtractor;

using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.PdfViewer;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using _solrezo.Caseboard.DAL;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Importador
    {
        #region Importação de Dados e Grava no Board
        /// <summary>
        /// Rebuilds DataTablesParaImportacao from scratch, with one table per file key. Text and
        /// CSV files use their first table, and spreadsheets use the sheet chosen by
        /// PlanilhaSelecionada. Copy() gives each entry its own structure and rows, so changes made
        /// to these tables leave DataSetsDosArquivosDeDados as it was. With any other extension no
        /// entry is added and the dictionary stays empty.
        /// </summary>
        private void GetHashtableDataTablesOriginais(bool atualizarDataGrid = false)
        {
            DataTablesParaImportacao.Clear();
            foreach (DictionaryEntry hash in DataSetsDosArquivosDeDados)
            {
                if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".txt" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".csv")
                {
                    DataTablesParaImportacao.Add(hash.Key, ((DataSet)hash.Value).Tables[0].Copy());
                }
                else if (ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xls" || ConfiguracaoDaImportacao.ExtensaoArquivosDeDados == ".xlsx")
                {
                    DataTablesParaImportacao.Add(hash.Key, ((DataSet)hash.Value).Tables[ConfiguracaoDaImportacao.PlanilhaSelecionada].Copy());
                }
            }

            // The grid is refreshed only on request, so callers that still have to change the
            // tables can skip a redraw.
            if (atualizarDataGrid)
            {
                AtualizarVisualizacaoArquivoSelecionado();
            }
        }

        private void AtualizarVisualizacaoArquivoSelecionado()
        {
            // Setting null first forces the grid to rebind even when the same DataTable instance
            // is assigned again.
            dgVisualizarDados.DataContext = null;
            dgVisualizarDados.DataContext = (DataTablesParaImportacao[ConfiguracaoDaImportacao.ArquivoSelecionado] as DataTable);
        }

        private void AtualizarListaDeCamposNaConfiguracaoDaImportacao()
        {
            // With no tables loaded there is nothing to read columns from, so the previous column
            // list is kept as it is.
            if (DataTablesParaImportacao.Count == 0)
            {
                return;
            }

            // The list is cleared and filled again in the selected file's column order, so it
            // never holds names from a previously selected file.
            ConfiguracaoDaImportacao.ColunasArquivo.Clear();
            foreach (DataColumn Coluna in (DataTablesParaImportacao[ConfiguracaoDaImportacao.ArquivoSelecionado] as DataTable).Columns)
            {
                ConfiguracaoDaImportacao.ColunasArquivo.Add(Coluna.ColumnName);
            }

            // The same collection instance is assigned again, so the source is cleared first to
            // make the combo box rebuild its items.
            cbColunasAcaoColunas.ItemsSource = null;
            cbColunasAcaoColunas.ItemsSource = ConfiguracaoDaImportacao.ColunasArquivo;
        }

        private void AtualizarAcoesDasColunasNaFonteDeDados()
        {
            // Replaces the stored actions with the list view's Tag objects in display order, so
            // the saved or executed order is the order on screen. A Tag that is not an
            // AcaoDaColuna becomes a null entry because of the as cast.
            ConfiguracaoDaImportacao.AcoesDasColunas.Clear();
            foreach (ListViewItem lviAcoesUtilizadas in lvAcoesUtilizadas.Items)
            {
                ConfiguracaoDaImportacao.AcoesDasColunas.Add(lviAcoesUtilizadas.Tag as AcaoDaColuna);
            }
        }

        /// <summary>
        /// Checks first that every column action has run and that the board has at least one
        /// entity; if either check fails, nothing is written. It prompts for a path only when no
        /// file name is remembered yet, and otherwise overwrites that file without asking.
        /// </summary>
        private void SalvarImportacao()
        {
            if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
            {
                return;
            }

            if (Board.BoardVisual.BoardVirtual.EntidadesVisuais.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_salvar_uma_importacao_vazia"), Lang.Label("Salvar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }

            AtualizarAcoesDasColunasNaFonteDeDados();

            // The text is serialized before any dialog opens, so cancelling the dialog simply
            // discards it.
            string ImportadorSerializado = Serializador.SerializarImportador(Board, ConfiguracaoDaImportacao).ToString();

            string nomeArquivoGravar;

            if (string.IsNullOrEmpty(NomeDoArquivoImportadorSalvo))
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog
                {
                    Filter = Lang.Label("Arquivos_de_Importacao_Caseboard") + "|*.cbi;",
                    AddExtension = true,
                    DefaultExt = ".cbi"
                };

                // Cancelling returns before AlteracaoNaoSalva is touched, so the form still
                // reports unsaved changes.
                if (saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                nomeArquivoGravar = saveFileDialog1.FileName;
            }
            else
            {
                nomeArquivoGravar = NomeDoArquivoImportadorSalvo;
            }

            // The same fixed key is used here and in SalvarComoImportacao, so files written by
            // either method are encrypted the same way.
            string importadorCriptografado = Crypto4sec.Cifrar(ImportadorSerializado, "<IMPORTADOR_CHAVE_PLACEHOLDER>");

            File.WriteAllText(nomeArquivoGravar, importadorCriptografado);

            // Remembering the path makes later calls save straight to this file with no prompt.
            NomeDoArquivoImportadorSalvo = nomeArquivoGravar;

            // Cleared only after WriteAllText returns, so a failed write leaves the change marked
            // as unsaved.
            AlteracaoNaoSalva = false;
        }

        /// <summary>
        /// Works like SalvarImportacao, except that it always asks for a path and proposes a copy
        /// name next to the current file. It expects NomeDoArquivoImportadorSalvo to hold a path,
        /// because a FileInfo is built from it.
        /// </summary>
        private void SalvarComoImportacao()
        {

            if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
            {
                return;
            }

            if (Board.BoardVisual.BoardVirtual.EntidadesVisuais.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_salvar_uma_importacao_vazia"), Lang.Label("Salvar"),
                    MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }

            AtualizarAcoesDasColunasNaFonteDeDados();

            var importadorSerializado = Serializador.SerializarImportador(Board, ConfiguracaoDaImportacao).ToString();

            var nomeDiretorio = string.Empty;
            var nomeArquivo = string.Empty;
            var arquivo = new FileInfo(NomeDoArquivoImportadorSalvo);
            nomeDiretorio = arquivo.DirectoryName;
            // Puts the localized copy label before the extension. For example, if the label is
            // "_copia", "dados.cbi" becomes "dados_copia.cbi". Replace changes every occurrence of
            // the extension text in the name, not only the last one.
            nomeArquivo = arquivo.Name.Replace(arquivo.Extension, Lang.Label("Copia") + arquivo.Extension);

            var saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                Filter = Lang.Label("Arquivos_de_Importacao_Caseboard") + "|*.cbi;",
                AddExtension = true,
                DefaultExt = ".cbi",
                InitialDirectory = nomeDiretorio,
                FileName = nomeArquivo
            };

            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            var importadorCriptografado = Crypto4sec.Cifrar(importadorSerializado, "<IMPORTADOR_CHAVE_PLACEHOLDER>");

            File.WriteAllText(saveFileDialog.FileName, importadorCriptografado);

            // From now on, a plain save writes to the copy and not to the original file.
            NomeDoArquivoImportadorSalvo = saveFileDialog.FileName;

            AlteracaoNaoSalva = false;
        }

        /// <summary>
        /// Runs the same checks as saving, then prepares the state the background worker reads and
        /// starts it. Only the setup steps on this thread are covered by the catch block.
        /// </summary>
        private void ExecutarImportacao()
        {
            try
            {
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
                {
                    return;
                }

                if (Board.BoardVisual.BoardVirtual.EntidadesVisuais.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Nao_e_possivel_executar_uma_importacao_vazia"), Lang.Label("Salvar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                AtualizarAcoesDasColunasNaFonteDeDados();

                // New result lists and a new log for each run keep results from an earlier import
                // out of this one.
                entidadesImportadas = new List<Entidade>();
                ligacoesImportadas = new List<Ligacao>();
                hashLogImportacao = new Hashtable();

                // The current settings, board and tables are wrapped as the only element of the
                // list that the worker iterates.
                configuracoesDeImportacao = new List<ConfiguracaoDeImportacaoCompleta>
                {
                    new ConfiguracaoDeImportacaoCompleta
                    {
                        ConfiguracaoDeImportacao = ConfiguracaoDaImportacao,
                        Board = Board,
                        DataTablesParaImportacao = DataTablesParaImportacao
                    }
                };

                tcPainelImportacao.SelectedIndex = 3;

                // The progress maximum is the total row count over all files. For example, two
                // files with 120 and 80 rows give a maximum of 200, which presumes one progress
                // step per row.
                var MaximumTediosos = 0;
                foreach (var item in configuracoesDeImportacao)
                {
                    foreach (DataTable dtArquivoDeDados in item.DataTablesParaImportacao.Values)
                    {
                        MaximumTediosos += dtArquivoDeDados.Rows.Count;
                    }
                }

                // Swaps the import button for cancel while the worker runs.
                ucBtnImportar.Visibility = Visibility.Collapsed;
                ucBtnCancelar.Visibility = Visibility.Visible;

                ucProgressBar.Visibility = Visibility.Visible;
                ucProgressBar.progressBar.Maximum = MaximumTediosos;
                ucProgressBar.SetLabel(Lang.Label("Importando_TP"));

                Worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Creates an entity from the model of the board entity this binding points at, using the
        /// logged-in user's ID or null when no user is logged in. Bound attributes are written into
        /// one JSON attribute set in two passes: non-default ones first, then default ones. A
        /// conversion failure adds a (message, 1-based row number) pair to the error grid and the
        /// entity is still returned. Every bound attribute name must exist in the model's attribute
        /// list, or First throws. The caller's parametrosGet is changed here.
        /// </summary>
        private Entidade CriarEntidade(DataRow linha, BindObjetoImporter bindObjeto, AtributoHelperGetParametros parametrosGet, DataTable dtArquivoDeDados)
        {
            var objetoBoard = (EntidadeVisual)bindObjeto.ObjetoBoard;

            Entidade entidade = new Entidade(objetoBoard.Entidade.EntidadeModelo, App.UsuarioLogado?.UsuarioID, bindObjeto.Icone);
            if (!string.IsNullOrEmpty(bindObjeto.EtiquetaPersonalizada))
            {
                entidade.EtiquetaPersonalizada = bindObjeto.EtiquetaPersonalizada;
            }

            AtributoHelperSetParametros parametrosSet = new AtributoHelperSetParametros();
            parametrosSet.NomeObjeto = objetoBoard.Entidade.EntidadeModelo.Nome;
            parametrosSet.AtributosDiscriminadores = bindObjeto.AtributosDiscriminadores;
            // Hash generation is turned off for each attribute write; the discriminator hash is
            // computed once, after all values are set.
            parametrosSet.GerarHash = false;

            var atributos = entidade.GetJAtributos();
            foreach (BindAtributoImporter bindAtributo in bindObjeto.BindAtributos.Where(at => at.Padrao == false))
            {
                // With TextoFixo set, NomeColunaFonteDeDados holds the literal value and is not
                // read as a column name, so every row gets the same text.
                if (bindAtributo.TextoFixo == true)
                {
                    parametrosSet.ValorAtributo = bindAtributo.NomeColunaFonteDeDados;
                }
                else
                {
                    parametrosSet.ValorAtributo = linha[bindAtributo.NomeColunaFonteDeDados].ToString();
                }
                parametrosSet.AtributoModelo = objetoBoard.Entidade.EntidadeModelo.Atributos.First(ent => ent.Nome == bindAtributo.NomeAtributo);
                parametrosSet.MascaraCustomizada = bindAtributo.FormatoDataHora;

                if (!AtributoHelper.SetValorAtributo(atributos, parametrosSet))
                {
                    var registroImportadorErro = new Tuple<string, int>(
                        "Erro ao tentar converter " +
                        linha[bindAtributo.NomeColunaFonteDeDados].GetType().Name + " em " +
                        objetoBoard.Entidade.EntidadeModelo.Atributos.First(
                            ent => ent.Nome == bindAtributo.NomeAtributo).GetTipo().Name,
                        dtArquivoDeDados.Rows.IndexOf(linha) + 1);

                    dgErrosImportacao.Items.Add(new[] { registroImportadorErro });
                }
            }

            // Default attributes are still looked up in the entity model to get AtributoModelo,
            // but the type named in the error message comes from AtributoHelper's list of default
            // attributes.
            foreach (BindAtributoImporter bindAtributo in bindObjeto.BindAtributos.Where(at => at.Padrao == true))
            {
                if (bindAtributo.TextoFixo == true)
                {
                    parametrosSet.ValorAtributo = bindAtributo.NomeColunaFonteDeDados;
                }
                else
                {
                    parametrosSet.ValorAtributo = linha[bindAtributo.NomeColunaFonteDeDados].ToString();
                }
                parametrosSet.AtributoModelo = objetoBoard.Entidade.EntidadeModelo.Atributos.First(ent => ent.Nome == bindAtributo.NomeAtributo);
                parametrosSet.MascaraCustomizada = bindAtributo.FormatoDataHora;

                if (!AtributoHelper.SetValorAtributo(atributos, parametrosSet))
                {
                    var registroImportadorErro = new Tuple<string, int>(
                        "Erro ao tentar converter " +
                        linha[bindAtributo.NomeColunaFonteDeDados].GetType().Name + " em " +
                        AtributoHelper.GetAtributosPadraoEntidade(false, false).First(
                            ent => ent.Nome == bindAtributo.NomeAtributo).GetTipo().Name,
                        dtArquivoDeDados.Rows.IndexOf(linha) + 1);

                    dgErrosImportacao.Items.Add(new[] { registroImportadorErro });
                }
            }

            // The discriminators and object name are copied into the get parameters so the hash is
            // built from the values just set.
            parametrosGet.AtributosDiscriminadores = parametrosSet.AtributosDiscriminadores;
            parametrosGet.NomeObjeto = objetoBoard.Entidade.EntidadeModelo.Nome;
            AtributoHelper.SetHashDiscriminadores(atributos, parametrosGet);

            // The filled attribute set is written back only here, after both passes and the hash
            // step have finished.
            entidade.SetJAtributos(atributos, true);

            return entidade;
        }

        /// <summary>
        /// Same procedure as CriarEntidade, but for a link. The link's two ends are the Entidade
        /// objects of the board visuals EntidadeVisualA and EntidadeVisualB, and the link model
        /// supplies the attributes.
        /// </summary>
        private Ligacao CriarLigacao(DataRow linha, BindObjetoImporter bindObjeto, AtributoHelperGetParametros parametrosGet, DataTable dtArquivoDeDados)
        {
            var objetoBoard = (LigacaoVisual)bindObjeto.ObjetoBoard;

            Ligacao ligacao = new Ligacao(objetoBoard.Ligacao.LigacaoModelo, objetoBoard.EntidadeVisualA.Entidade, objetoBoard.EntidadeVisualB.Entidade, App.UsuarioLogado?.UsuarioID);
            if (!string.IsNullOrEmpty(bindObjeto.EtiquetaPersonalizada))
            {
                ligacao.EtiquetaPersonalizada = bindObjeto.EtiquetaPersonalizada;
            }

            AtributoHelperSetParametros parametrosSet = new AtributoHelperSetParametros();
            parametrosSet.NomeObjeto = objetoBoard.Ligacao.LigacaoModelo.Nome;
            parametrosSet.AtributosDiscriminadores = bindObjeto.AtributosDiscriminadores;
            parametrosSet.GerarHash = false;

            var atributos = ligacao.GetJAtributos();
            foreach (BindAtributoImporter bindAtributo in bindObjeto.BindAtributos.Where(at => at.Padrao == false))
            {
                if (bindAtributo.TextoFixo == true)
                {
                    parametrosSet.ValorAtributo = bindAtributo.NomeColunaFonteDeDados;
                }
                else
                {
                    parametrosSet.ValorAtributo = linha[bindAtributo.NomeColunaFonteDeDados].ToString();
                }
                parametrosSet.AtributoModelo = objetoBoard.Ligacao.LigacaoModelo.Atributos.First(ent => ent.Nome == bindAtributo.NomeAtributo);
                parametrosSet.MascaraCustomizada = bindAtributo.FormatoDataHora;

                if (!AtributoHelper.SetValorAtributo(atributos, parametrosSet))
                {
                    var registroImportadorErro = new Tuple<string, int>(
                        "Erro ao tentar converter " +
                        linha[bindAtributo.NomeColunaFonteDeDados].GetType().Name + " em " +
                        objetoBoard.Ligacao.LigacaoModelo.Atributos.FirstOrDefault(
                            lig => lig.Nome == bindAtributo.NomeAtributo).GetTipo().Name,
                        dtArquivoDeDados.Rows.IndexOf(linha) + 1);

                    dgErrosImportacao.Items.Add(new[] { registroImportadorErro });
                }
            }

            foreach (BindAtributoImporter bindAtributo in bindObjeto.BindAtributos.Where(at => at.Padrao == true))
            {
                if (bindAtributo.TextoFixo == true)
                {
                    parametrosSet.ValorAtributo = bindAtributo.NomeColunaFonteDeDados;
                }
                else
                {
                    parametrosSet.ValorAtributo = linha[bindAtributo.NomeColunaFonteDeDados].ToString();
                }
                parametrosSet.AtributoModelo = objetoBoard.Ligacao.LigacaoModelo.Atributos.First(ent => ent.Nome == bindAtributo.NomeAtributo);
                parametrosSet.MascaraCustomizada = bindAtributo.FormatoDataHora;

                if (!AtributoHelper.SetValorAtributo(atributos, parametrosSet))
                {
                    // Failed default attributes get their type name from the default-attribute
                    // list that entities use as well.
                    var registroImportadorErro = new Tuple<string, int>(
                        "Erro ao tentar converter " +
                        linha[bindAtributo.NomeColunaFonteDeDados].GetType().Name + " em " +
                        AtributoHelper.GetAtributosPadraoEntidade(false, false).First(
                            lig => lig.Nome == bindAtributo.NomeAtributo).GetTipo().Name,
                        dtArquivoDeDados.Rows.IndexOf(linha) + 1);

                    dgErrosImportacao.Items.Add(new[] { registroImportadorErro });
                }
            }

            parametrosGet.AtributosDiscriminadores = parametrosSet.AtributosDiscriminadores;
            parametrosGet.NomeObjeto = objetoBoard.Ligacao.LigacaoModelo.Nome;
            AtributoHelper.SetHashDiscriminadores(atributos, parametrosGet);
            ligacao.SetJAtributos(atributos, true);

            return ligacao;
        }

        /// <summary>
        /// Enables the bound command only when the board has at least one visual entity, which is
        /// the same condition that saving and importing check.
        /// </summary>
        private void VerificarSeTemEntidadesNoBoard(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Board.BoardVisual.BoardVirtual.EntidadesVisuais.Count > 0)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        /// <summary>
        /// Rebuilds the used-actions list from the stored configuration, as needed after loading
        /// saved settings. All actions are then applied again and the first one is selected. With
        /// no stored actions it does nothing, so no reapply runs. Items are appended without
        /// clearing the list first.
        /// </summary>
        private void RecarregarListaDeAcoesUtilizadas()
        {
            if (ConfiguracaoDaImportacao.AcoesDasColunas.Count > 0)
            {
                foreach (AcaoDaColuna acaoLocalizada in ConfiguracaoDaImportacao.AcoesDasColunas)
                {
                    ListViewItem lviAcoesUtilizadas = new ListViewItem
                    {
                        Content = EnumsTransform.GetEnumAcaoColuna(acaoLocalizada.TipoAcao),
                        Tag = acaoLocalizada
                    };
                    lvAcoesUtilizadas.Items.Add(lviAcoesUtilizadas);
                }
                // The actions are reapplied only after all of them are back in the list view, so
                // they run on the tables in their stored order.
                ReaplicarTodasAsAcoes(true);
                lvAcoesUtilizadas.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Adds a new action of the chosen type at the end of the used list and selects it. Here
        /// the source item's Tag is read as text to get the action type, unlike the used list,
        /// where each Tag is an AcaoDaColuna. Only the type is carried over, and every other
        /// setting of the new action keeps its default.
        /// </summary>
        private void DuplicarAcaoEmAcoesUtilizadas(ListViewItem lviAcaoSelecionada)
        {
            AcaoDaColuna acao = new AcaoDaColuna();
            acao.TipoAcao = EnumsTransform.GetEnumAcaoColuna(lviAcaoSelecionada.Tag.ToString());
            ListViewItem lviAcoesUtilizadas = new ListViewItem { Content = lviAcaoSelecionada.Content, Tag = acao };
            lvAcoesUtilizadas.Items.Add(lviAcoesUtilizadas);
            lvAcoesUtilizadas.SelectedItem = lviAcoesUtilizadas;
        }
        #endregion

    }
}
