/*
 * Opens, saves and builds the file explorer's work environments. Opening reads an environment
 * file, decrypts it with a fixed key and deserializes it. Each collection path it lists is then
 * decrypted and deserialized the same way, and its evidence files are gathered into the shared
 * ArquivosDoAmbiente list. Each collection is then loaded on a background task that fills the text
 * index and builds the collection, evidence and directory tree nodes before rebuilding the
 * category, marker, regex and dictionary views. Saving walks the reverse path: every collection is
 * encrypted to a .cbco file, then the environment to its own path. Work running off the UI thread
 * reaches controls through Application.Current.Dispatcher.Invoke.
 */
#region

using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json.Linq;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Windows.Shared;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TreeViewItem = System.Windows.Controls.TreeViewItem;

#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    ///     Interação lógica para ExploradorDeArquivos.xam
    /// </summary>
    /// 
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        /// <summary>
        /// Key handed to Crypto4sec both when Salvar encrypts and when AbrirAmbiente decrypts
        /// environment and collection files, so the two sides must always use the same value.
        /// </summary>
        private const string ChaveDeCifragem = "CHAVE_DE_CIFRAGEM_PLACEHOLDER";

        #region "Ambientes de trabalho"
        /// <summary>
        /// Replaces the current environment with one chosen by the user. The order is: pick file,
        /// clear state, decrypt and deserialize the environment, copy its settings into the window,
        /// load every listed collection, then build each collection's views. Being async void,
        /// exceptions after the first await are not returned to any caller.
        /// </summary>
        private async void AbrirAmbiente(AmbienteExploradorDeArquivos ambiente)
        {
            // A set environment name means one is already open, so the user is asked before a new
            // one is picked.
            if (Ambiente.NomeDoAmbiente != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(Languages.Lang.Message("Gostaria_de_abrir_novo_ambiente"),
                    Languages.Lang.Label("Ambiente"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                });

            }

            var dialog_arquivo = new Microsoft.Win32.OpenFileDialog
            {
                Filter = Languages.Lang.Label("Aquivo_de_Ambiente_cba"),
                RestoreDirectory = true
            };
            var result = dialog_arquivo.ShowDialog();

            // ShowDialog returns bool?, so both false and null (cancelled or closed) leave here
            // before any state is cleared, and the open environment stays intact.
            if (result != true)
            {
                return;
            }

            // Clearing happens only after a file was chosen; the tree nodes are hidden here and
            // shown again once loading ends.
            Colecoes.Clear();
            ArquivosDoAmbiente.Clear();

            Application.Current.Dispatcher.Invoke(() =>
            {
                tviAmbiente.Items.Clear();
                tviAmbiente.Visibility = Visibility.Hidden;
                tviMarcadores.Visibility = Visibility.Hidden;
            });

            var nomeArquivo = dialog_arquivo.FileName;
            try
            {
                // Reading, decrypting, parsing and deserializing all sit in one try, so a failure
                // at any of these steps shows the same message and aborts without changing
                // Ambiente's settings below.
                var tempJson = File.ReadAllText(nomeArquivo);
                var ambienteComoJson =
                    JObject.Parse(Crypto4sec.Decifrar(tempJson, ChaveDeCifragem));

                Ambiente = Serializador.DesserializarAmbiente(ambienteComoJson);
            }
            catch (Exception)
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Arquivo_corrompido_ou_invalido")));
                return;
            }
            // Markers, regex list, dictionaries and the link flag are copied into window fields
            // because the view builders and Salvar work from those fields, not from Ambiente.
            if (Ambiente != null)
            {
                Marcadores = Ambiente.Marcadores;
                ListaRegex = Ambiente.Regex;
                Dicionarios = Ambiente.Dicionarios;
                DisponivelParaLigacoes = Ambiente.DisponivelParaLigacoes;
            }
            else
            {
                CbMessageBox.Show(Languages.Lang.Message("Arquivo_corrompido_ou_invalido"));
                return;
            };

            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.InicializarProgressBar(Languages.Lang.Message("O_ambiente_esta_sendo_gerado"), 0, true);
            });


            int cont = 0;
            // Each collection file goes through the same read and decrypt path as the environment.
            // The decrypted JSON text is also appended to JsonParaAnalise before parsing.
            foreach (var caminho in Ambiente.CaminhosDasColecoes)
            {
                try
                {
                    var tempJsonColecao = File.ReadAllText(Path.GetFullPath(caminho));
                    var jsonColecao = Crypto4sec.Decifrar(tempJsonColecao, ChaveDeCifragem);
                    JsonParaAnalise += jsonColecao;
                    var JsonColecao = JObject.Parse(jsonColecao);
                    var novaColecao = Serializador.DesserializarEntidadeColecao(JsonColecao);

                    Colecoes.Add(novaColecao);
                    cont++;

                }
                catch (Exception ex)
                {
                    // The first unreadable collection stops the whole load; collections already
                    // added stay in Colecoes. Clearing the name means a later AbrirAmbiente will
                    // not ask for confirmation.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CbMessageBox.Show(ex.Message, Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        ucProgressBar.FinalizarProgresso();
                    });
                    Ambiente.NomeDoAmbiente = null;
                    return;
                }

                // The cancellation source is created once and then reused, and it must exist
                // before the second loop reads CancelToken.Token.
                if (CancelToken == null)
                {
                    CancelToken = new CancellationTokenSource();
                }
            }

            foreach (var colecao in Colecoes)
            {
                for (var evidenciaCont = 0; evidenciaCont < colecao.Evidencias.Count; evidenciaCont++)
                {
                    var evidencia = colecao.Evidencias[evidenciaCont];

                    for (var arquivoCont = 0; arquivoCont < evidencia.ArquivosDaEvidencia.Count; arquivoCont++)
                    {
                        var arquivo = evidencia.ArquivosDaEvidencia[arquivoCont];

                        // Results for analyses switched off in the evidence's parameters are
                        // cleared on each file, so OCR, face and object data are kept only where
                        // their analysis is enabled.
                        if (!evidencia.Parametros.OCR)
                        {
                            arquivo.OCR = null;
                        }

                        if (!evidencia.Parametros.ReconhecimentoFacial)
                        {
                            arquivo.ArquivosFaceEA = null;
                        }

                        if (!evidencia.Parametros.DeteccaoDeObjetos)
                        {
                            arquivo.IdentificaçãoDeObjetos = null;
                        }

                        // Turns the marker Guids stored on the file back into marker objects; for
                        // example, a file holding two Guids, of which only one is in Marcadores,
                        // ends up with a one-item list.
                        var marcadoresPorArquivo = Marcadores.Where(x => arquivo.GuidMarcadores.Contains(x.Guid)).ToList();

                        arquivo.AtualizarMarcadores(marcadoresPorArquivo);

                        ArquivosDoAmbiente.Add(arquivo);
                    }
                }

                ManipuladorDeProcessamento manipuladorDeProcessamento = new ManipuladorDeProcessamento();

                var token = CancelToken.Token;
                // Loading runs on a worker thread and is awaited, so collections load one after
                // another. Passing abrindoAmbiente true makes IndexarTexto reuse each file's
                // stored Conteudo instead of extracting text again.
                await Task.Run(() =>
                {
                    CarregarColecao(colecao, ucProgressBar, manipuladorDeProcessamento, token, abrindoAmbiente: true);
                });

                CarregarListaDeItensComboBox(ListaRegex);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    dtDados.Visibility = Visibility.Visible;
                    UCSplash.Texto = Languages.Lang.Label("Clique_na_evidencia_para_comecar") ?? "";
                    // Contador is the last index of Colecoes, and the palette index subtracts 20
                    // above 20: with 3 collections it is 2, so index 2; with 25 it is 24, so index
                    // 4.
                    Contador = Colecoes.Count - 1;
                    var indexDaPaleta = Contador > 20 ? Contador - 20 : Contador;
                    colecao.Cor = PaletaDeCores[indexDaPaleta];
                    tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente ?? "", "ExploradorArquivos_Cor");
                    UCSplash.Visibility = Visibility.Visible;
                    tviAmbiente.Visibility = Visibility.Visible;
                    tviMarcadores.Visibility = Visibility.Visible;
                    tviRegex.Visibility = Visibility.Visible;
                    tviDicionarios.Visibility = Visibility.Visible;
                    grdDados.Visibility = Visibility.Hidden;
                    dtDados.ItemsSource = null;
                });

                }

            // The progress bar is closed once, after every collection has gone through the loop.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.FinalizarProgresso();
            });

            Ambiente.Colecoes = Colecoes;

        }

        /// <summary>
        /// Asks for a target .cba path and saves there. An empty environment is refused before the
        /// dialog opens.
        /// </summary>
        private void SalvarComo()
        {
            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Languages.Lang.Message("Nao_e_possivel_salvar_um_ambiente_vazio"));
                return;
            }

            var dialog_arquivo = new Microsoft.Win32.SaveFileDialog
            {
                Filter = Languages.Lang.Label("Aquivo_de_Ambiente_cba"),
                AddExtension = true,
                DefaultExt = ".cba"
            };
            // When the environment already has a path, the dialog starts in that file's folder
            // with that file name filled in.
            if (!string.IsNullOrEmpty(Ambiente.Caminho))
            {
                var fileInfo = new FileInfo(Ambiente.Caminho);
                dialog_arquivo.InitialDirectory = fileInfo.DirectoryName;
                dialog_arquivo.FileName = Ambiente.Caminho;
            }

            // A cancelled dialog returns with Ambiente.Caminho unchanged.
            if (dialog_arquivo.ShowDialog() != true)
                return;

            // Setting the path first means Salvar takes its writing branch and does not call
            // SalvarComo back.
            Ambiente.Caminho = dialog_arquivo.FileName;
            Salvar(true);
        }

        /// <summary>
        /// Writes the environment to Ambiente.Caminho. Without a path it defers to SalvarComo,
        /// which sets the path and calls back here; if that dialog is cancelled nothing is written.
        /// The argument is not read in the shown code.
        /// </summary>
        private void Salvar(bool vemDoSalvarComo = false)
        {
            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Languages.Lang.Message("Nao_e_possivel_salvar_um_ambiente_vazio"));
                return;
            }

            // The wait cursor lasts until the using block ends, covering all file writes.
            using (new WaitCursor(TipoCursor.Caseboard))
            {
                if (!string.IsNullOrEmpty(Ambiente.Caminho))
                {
                    // Window state is copied back into Ambiente first, so the serialized
                    // environment holds the current markers, regex list, dictionaries and
                    // collections.
                    Ambiente.Colecoes = Colecoes;
                    Ambiente.Marcadores = Marcadores;
                    Ambiente.Regex = ListaRegex;
                    Ambiente.Dicionarios = Dicionarios;
                    Ambiente.DisponivelParaLigacoes = DisponivelParaLigacoes;


                    foreach (var colecao in Colecoes)
                    {
                        var colecaoJson = Serializador.SerializarEntidadeColecao(colecao);
                        var nomeColecao = colecao.Nome;
                        var find = Languages.Lang.Label("Copia");
                        var json = Crypto4sec.Cifrar(colecaoJson.ToString(), ChaveDeCifragem);

                        // Each collection is written to its own folder under its name, e.g.
                        // Caminho C:\casos and Nome Col1 give C:\casos/Col1.cbco. All collections
                        // are written before the environment file.
                        File.WriteAllText(colecao.Caminho + "/" + nomeColecao + ".cbco", json);
                    }

                    var ambienteJson = Serializador.SerializarAmbiente(Ambiente);
                    var jsonAmbiente = Crypto4sec.Cifrar(ambienteJson.ToString(), ChaveDeCifragem);
                    File.WriteAllText(Ambiente.Caminho ?? "", jsonAmbiente);

                    // The edited flag is cleared only after every write returned; an exception
                    // from a write propagates and leaves it set.
                    FoiEditado = false;
                    tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente ?? "", "ExploradorArquivos_Cor");
                }
                else
                {
                    SalvarComo();
                }
            }
        }

        /// <summary>
        /// Opens the processing summary for the loaded collections, sharing the window's
        /// cancellation source. At least one collection is required.
        /// </summary>
        private void ResumoDoProcessamento()
        {
            if (Colecoes.Count < 1)
            {
                CbMessageBox.Show(Languages.Lang.Message("Adicione_pelo_menos_uma_colecao_para_poder_ver_o_resumo_do_processamento"),
                    Languages.Lang.Label("Processamento"));
                return;
            }
            var resumo = new ResumoProcessamento(this, Colecoes, CancelToken);
            if (resumo.ShowDialog() == true)
            {
                   
                // Clearing ItemsSource before assigning the same list again forces the grid to
                // rebind, because assigning an identical reference does not raise a change. The
                // detail tabs stay disabled until a file is selected again.
                dtDados.SelectedItem = null;
                dtDados.ItemsSource = null;
                dtDados.ItemsSource = ArquivosDoAmbiente;
                tbVisualizar.IsSelected = false;
                tbVisualizar.IsEnabled = false;
                tbMetadados.IsEnabled = false;
                tbDuplicados.IsEnabled = false;
                tbRegex.IsEnabled = false;
                tbOCR.IsEnabled = false;
                tbFaces.IsEnabled = false;
                tbObjetos.IsEnabled = false;
                gsSeparador.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region "MontagemEAnaliseDoAmbiente"
        /// <summary>
        /// Adds a collection built in another window and loads it on the calling thread. Its
        /// palette colour comes from its position: the first collection gets index 0, the 22nd
        /// (Contador 21) gets index 1.
        /// </summary>
        public void CriarNovaColecaoDeOutraTela(Colecao novaColecao, UCProgressBar ucProgressBar, CancellationToken token, ManipuladorDeProcessamento manipuladorDeProcessamento)
        {
            var colecao = novaColecao;
            Colecoes.Add(colecao);
            Contador = Colecoes.Count - 1;
            var indexDaPaleta = Contador > 20 ? Contador - 20 : Contador;
            colecao.Cor = PaletaDeCores[indexDaPaleta];

            // The library check runs on the UI thread. If it fails, object detection is switched
            // off in the collection's parameters before CarregarColecao runs.
            if (colecao.Parametros.DeteccaoDeObjetos)
            {
               Application.Current.Dispatcher.Invoke(() =>
               {
                        if (!App.VerificaBibliotecasParaDeteccaoDeObjetos())
                        {
                            colecao.Parametros.DeteccaoDeObjetos = false;
                        }
               });
               
            }

            CarregarColecao(colecao, ucProgressBar, manipuladorDeProcessamento, token);
            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.FinalizarProgresso();
                dtDados.Visibility = Visibility.Visible;
                tviAmbiente.Visibility = Visibility.Visible;
                tviMarcadores.Visibility = Visibility.Visible;
                tviRegex.Visibility = Visibility.Visible;
                tviDicionarios.Visibility = Visibility.Visible;
                UCSplash.Texto = Languages.Lang.Label("Clique_na_evidencia_para_comecar") ?? "";
            });
        }

        /// <summary>
        /// Loads one collection in a fixed order. First it processes the files and builds the file
        /// box, then optionally indexes text. Next it adds collection, evidence and directory nodes
        /// to the tree, and last it rebuilds the category, marker, regex and dictionary views. When
        /// a token is given, cancellation throws OperationCanceledException to the caller at the
        /// start and before each evidence.
        /// </summary>
        public void CarregarColecao(Colecao colecao, UCProgressBar ucProgressBar, ManipuladorDeProcessamento manipuladorDeProcessamento,
            CancellationToken? token = null, bool abrindoAmbiente = false)
        {
            if (token != null)
            {
                token.Value.ThrowIfCancellationRequested();
            }
            ProcessamentoDeArquivosEMontagemDaBoxArquivo(colecao, ucProgressBar, manipuladorDeProcessamento, false,  token, abrindoAmbiente);

            // With IndexarTexto off in the parameters, the files of this collection are not added
            // to IndexacaoDosArquivos.
            if (colecao.Parametros.IndexarTextos)
            {
                IndexarTexto(ucProgressBar, colecao, abrindoAmbiente);
            }

            // Dispatcher.Invoke is synchronous, so once it returns this variable holds the node
            // the evidence loop adds children to.
            TreeViewItem tviColecaoCarregada = null!;

            

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.InicializarProgressBar(Languages.Lang.Label("Inicializando_componentes_visuais"), 0, true);

                tviColecaoCarregada = new TreeViewItem
                {
                    Header = new UCTreeViewItem(colecao.Nome, "EA_Colecao"),
                    Padding = new Thickness(5.0),
                    IsExpanded = true,
                    IsSelected = false,
                    Tag = colecao
                };

                tviColecaoCarregada.MouseLeftButtonUp += tviColecao_MouseLeftButtonUp;
                tviColecaoCarregada.KeyUp += TviColecaoCarregada_KeyUp;

                tviAmbiente.Items.Add(tviColecaoCarregada);

            });

            foreach (var evidencia in colecao.Evidencias)
            {
                if(token != null)
                {
                    token.Value.ThrowIfCancellationRequested();
                }

                // Each evidence is stamped with its collection's Guid.
                evidencia.Colecao = colecao.EntidadeColecao.Guid;

                // Letters are handed out round-robin across all loaded collections through the
                // shared IndexDeLetra field; with 26 letters, index 25 is used and then wraps to
                // 0.
                var letra = ArrayDeLetras[IndexDeLetra];
                evidencia.LetraIdentificadora = letra;

                    IndexDeLetra = (IndexDeLetra + 1) % ArrayDeLetras.Length;

                TreeViewItem tviEvidencia = null!;
                // Only the immediate subfolders are listed here, on the calling thread; a missing
                // evidence folder throws out of CarregarColecao.
                var diretorios = Directory.GetDirectories(evidencia.CaminhoEvidencia);

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                        tviEvidencia = new TreeViewItem
                        {
                            Header = new UCTreeViewItem(evidencia.Nome, "EA_Evidencia"),
                            Padding = new Thickness(5.0),
                            IsExpanded = false,
                            IsSelected = false,
                            Tag = evidencia
                        };

                        tviEvidencia.MouseLeftButtonUp += tviEvidencia_MouseLeftButtonUp;
                        tviEvidencia.KeyUp += TviEvidencia_KeyUp;
                    tviColecaoCarregada.Items.Add(tviEvidencia);
                });

                // The root folder node carries a DiretorioEvidencia tag built from the collection
                // Guid, evidence Guid and path, which its click handler can read.
                var diretorioIni = new DiretorioEvidencia(colecao.EntidadeColecao.Guid, evidencia.EntidadeEvidencia.Guid, evidencia.CaminhoEvidencia);
                var directoryInfo = new DirectoryInfo(evidencia.CaminhoEvidencia);
                TreeViewItem tviDiretorios = null;

                tviDiretorios = null;

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    tviDiretorios = new TreeViewItem
                    {
                        Header = new UCTreeViewItem(directoryInfo.Name, "Pasta"),
                        Padding = new Thickness(2.0),
                        IsSelected = true,
                        Tag = diretorioIni
                    };

                    tviDiretorios.MouseLeftButtonUp += tviDiretorios_MouseLeftButtonUp;
                    tviEvidencia.Items.Add(tviDiretorios);
                });

                // The subfolders listed earlier hang below the root folder node.
                MontarDiretoriosFilhos(diretorios, tviDiretorios, colecao.EntidadeColecao.Guid, evidencia.EntidadeEvidencia.Guid);

                //arvore de evidencias
            }

            // The category tree is rebuilt from the whole ArquivosDoAmbiente list, not only this
            // collection, so after each load it shows every file gathered so far.
            Application.Current.Dispatcher.Invoke(() =>
            {
                
                ucProgressBar.InicializarProgressBar(Languages.Lang.Label("Categorizando_arquivos_detectados"), 0, true);
                tvTipoArquivos.Items.Clear();
                tviArquivos.Items.Clear();
                tviArquivos.Header = new UCTreeViewItem(Languages.Lang.Label("Arquivos_Detectados"), "Ico_ArquivosDeDados");
                tviArquivos.Padding = new Thickness(5.0);
                tviArquivos.IsExpanded = true;
                tviArquivos.Tag = tviArquivos;
                tviArquivos.MouseLeftButtonUp += TviArquivos_MouseLeftButtonUp;

                var itemSelecionado = tvAmbienteDeTrabalho.SelectedItem;
                tvTipoArquivos.Items.Add(tviArquivos);

                MontarBoxArquivosPorCategoria(ArquivosDoAmbiente, tviArquivos);
                MontarViewDosMarcadores(Marcadores, abrindoAmbiente);
                MontarViewDosRegex(ListaRegex, abrindoAmbiente, false);
                MontarViewDosDicionarios(Dicionarios, abrindoAmbiente);
                ZerarTabItems(true);

                ucProgressBar.FinalizarProgresso();
            }
            );
        }

        /// <summary>
        /// Fills the shared IndexacaoDosArquivos map, keyed by file path, for one collection. On a
        /// fresh load it extracts text from each file in parallel. When reopening an environment it
        /// only copies the Conteudo already stored on the files.
        /// </summary>
        private void IndexarTexto(UCProgressBar ucProgressBar, Colecao? colecao = null, bool abrindoAmbiente = false)
        {
            if (!abrindoAmbiente)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The progress maximum is the file count over all evidences, e.g. two
                    // evidences with 10 and 5 files give 15.
                    ucProgressBar.InicializarProgressBar(Languages.Lang.Label("Preparando_indexacao_dos_arquivos"), colecao.Evidencias.SelectMany(x => x.ArquivosDaEvidencia).Count(), false);
                });
                Parallel.ForEach(colecao.Evidencias, (evidencia) =>
                {
                    int evidenciaContador = 0;

                    Parallel.ForEach(evidencia.ArquivosDaEvidencia, (arquivo) =>
                    {
                        var recognitionNeeded = false;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ucProgressBar.AtualizarProgresso(Languages.Lang.Label("Indexando_arquivos_em_p0_p1_de_p2", evidencia.Nome, evidenciaContador, evidencia.ArquivosDaEvidencia.Count).ToString());

                        });

                        evidenciaContador++;


                        // PDF text is the concatenation of every page's text. Other readable
                        // formats except .pptx go through WordDocument. For .pptx, text is taken
                        // from the Office XML tags.
                        if (DocumentoLegivel(arquivo.Extensao))
                        {
                            try
                            {
                                if (arquivo.Extensao == ".pdf")
                                {
                                    var pdfDocument = new PdfLoadedDocument(new FileStream(arquivo.Caminho, FileMode.Open, FileAccess.Read));

                                    foreach (PdfLoadedPage page in pdfDocument.Pages)
                                    {
                                        arquivo.Conteudo += page.ExtractText();
                                    }
                                    pdfDocument.Close(true);
                                }
                                else if (arquivo.Extensao != ".pptx")
                                {
                                    using var document = new WordDocument(new FileStream(arquivo.Caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)); // Open an existing document
                                    arquivo.Conteudo = document.GetText();
                                    recognitionNeeded = false;
                                    document.Close();
                                }

                                if (arquivo.Extensao == ".pptx")
                                {
                                    arquivo.Conteudo = ForenseHelper.ExtrairTextoDeTagsXMLOffice(arquivo, arquivo.Extensao);
                                    arquivo.Legivel = true;
                                    recognitionNeeded = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed extraction is logged and the file still goes through
                                // the checks below, so OCR text can still get it indexed.
                                LogDeErro += ex.Message + "\n";
                                Console.WriteLine("Ocorreu um erro ao acessar o documento: " + ex.Message);
                            }

                        }


                        // .xlsx is handled outside the DocumentoLegivel check and is always marked
                        // readable.
                        if (arquivo.Extensao == ".xlsx")
                        {
                            arquivo.Conteudo = ForenseHelper.ExtrairTextoDeTagsXMLOffice(arquivo, arquivo.Extensao);
                            arquivo.Legivel = true;
                            recognitionNeeded = false;
                        }

                        // A readable file that still has no content falls back to being read as
                        // plain text.
                        if (arquivo.Legivel && (string.IsNullOrWhiteSpace(arquivo.Conteudo)))
                        {
                            arquivo.Conteudo = File.ReadAllText(arquivo.Caminho);
                            recognitionNeeded = false;
                        }
                        
                        if(arquivo.Extensao == ".exe")
                        {
                            Console.WriteLine(BitConverter.ToString(File.ReadAllBytes(arquivo.Caminho)).Replace("-", " "));
                        }

                        // Non-empty OCR text replaces any extracted content and sets
                        // recognitionNeeded, which lets the file be indexed even when Legivel is
                        // false.
                        if (arquivo.OCR != null && arquivo.OCR != "")
                        {
                            arquivo.Conteudo = arquivo.OCR;
                            recognitionNeeded = true;
                        }

                        // The parallel bodies share the map, so every access is locked. The first
                        // entry for a path wins and later duplicates are ignored; a file is added
                        // only when readable or when OCR supplied its text.
                        lock (IndexacaoDosArquivos)
                        {
                            if (!IndexacaoDosArquivos.ContainsKey(arquivo.Caminho) && arquivo.Legivel)
                            {
                                IndexacaoDosArquivos.Add(arquivo.Caminho, arquivo.Conteudo);
                            }
                            else
                            {
                                if (recognitionNeeded)
                                {
                                    if (!IndexacaoDosArquivos.ContainsKey(arquivo.Caminho))
                                    {
                                        IndexacaoDosArquivos.Add(arquivo.Caminho, arquivo.Conteudo);
                                    }
                                }
                            }
                        }

                    });

                    // The progress bar is closed as each evidence finishes, not once at the end.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ucProgressBar.FinalizarProgresso();
                    });
                   
                });
            }
            else
            {
                try
                {
                    Parallel.ForEach(colecao.Evidencias, (evidencia) =>
                    {
                        Parallel.ForEach(evidencia.ArquivosDaEvidencia, (arquivo) =>
                        {
                            // In reopen mode any file with non-null Conteudo is indexed once per
                            // path, with no extraction.
                            lock (IndexacaoDosArquivos)
                            {
                                if (!IndexacaoDosArquivos.ContainsKey(arquivo.Caminho) && arquivo.Conteudo != null)
                                {
                                    IndexacaoDosArquivos.Add(arquivo.Caminho, arquivo.Conteudo);
                                }
                            }
                        });
                    });
                }
                catch (Exception ex)
                {
                    // Parallel.ForEach wraps exceptions thrown in its bodies in an
                    // AggregateException, and its message is what gets logged here.
                    LogDeErro += ex.Message + "\n";
                }

            }
        }
        #endregion

        #region "Busca"
        /// <summary>
        /// Highlights the search term in the selected item by the active search mode. Text and
        /// regex modes need a non-blank keyword. Dictionary mode needs its result grid visible and
        /// uses the word selected there. With none of these true, nothing is highlighted.
        /// </summary>
        public void DestacarItemDaBuscaNaSelecao()
        {
            if (ucBuscaEA.rdbTexto.IsChecked == true && !ucBuscaEA.tbSideBarPalavraChaveDaPesquisa.Text.IsNullOrWhiteSpace())
            {
                DestacarPalavraNoTextoIndexado(ucBuscaEA.tbSideBarPalavraChaveDaPesquisa.Text);
            }
            else if (ucBuscaEA.rdbRegex.IsChecked == true && !ucBuscaEA.tbSideBarPalavraChaveDaPesquisa.Text.IsNullOrWhiteSpace())
            {
                DestacarPalavraNoTextoIndexadoRegex(ucBuscaEA.tbSideBarPalavraChaveDaPesquisa.Text);
            }

            else if (ucBuscaEA.rdbDicionario.IsChecked == true && ucBuscaEA.dtResultados.IsVisible)
            {
                DestacarPalavraNoTextoIndexado(ucBuscaEA.PalavraParaBuscarItemSelecionadoDicionario);
            }
        }
        #endregion

        /// <summary>
        /// Shows the data grid in place of the splash panel.
        /// </summary>
        private void RemoverSplash()
        {
            grdDados.Visibility = Visibility.Visible;
            UCSplash.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Disables both tree views and starts the progress bar while analysis items load;
        /// DestravarTreeView undoes both. Using Invoke lets either be called from any thread.
        /// </summary>
        private void TravarTreeView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                tvAmbienteDeTrabalho.IsEnabled = false;
                tvTipoArquivos.IsEnabled = false;

                ucProgressBar.InicializarProgressBar(Languages.Lang.Message("Carregando_itens_de_analise_selecionados"), 0, true);
            });
        }

        private void DestravarTreeView()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                tvAmbienteDeTrabalho.IsEnabled = true;
                tvTipoArquivos.IsEnabled = true;
                ucProgressBar.FinalizarProgresso();
            });
        }
    }
}
