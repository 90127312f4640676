/*
 * Loads the files collected for one evidence item into the explorer window, either by restoring a
 * saved Ambiente.json environment or by processing each path it is given. In fresh processing,
 * each path becomes an ArquivoEvidencia and is processed. ZIP, RAR and office-document containers
 * are unpacked into an output folder under the collection's path, and their entries become child
 * items in the container's ArquivosInternos. Results go into both the evidence's
 * ArquivosDaEvidencia and the window's ArquivosDoAmbiente. Errors inside the per-file try are
 * added to LogDeErro and the loop moves on, while a cancellation request on the token throws out
 * of the method. UI controls are reached only through Application.Current.Dispatcher.Invoke, so UI
 * work runs on the UI thread whichever thread runs the loop.
 */
using _solrezo.Caseboard;
using _solrezo.Caseboard.Entities;
using SharpCompress.Archives;
using SharpCompress.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows;
using Syncfusion.Windows.Shared;
using Path = System.IO.Path;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        

        /// <summary>
        /// Static routed commands, so each one is a single instance shared by every window of this
        /// class. Input bindings and handlers can refer to them by these names.
        /// </summary>
        public static System.Windows.Input.RoutedCommand btnExplorarMetadados = new System.Windows.Input.RoutedCommand();

        public static System.Windows.Input.RoutedCommand AtalhoExplorarMetadados = new System.Windows.Input.RoutedCommand();

        public static System.Windows.Input.RoutedCommand btnGerarHashes = new System.Windows.Input.RoutedCommand();

        public static System.Windows.Input.RoutedCommand btnCompararHashes = new System.Windows.Input.RoutedCommand();

        public static System.Windows.Input.RoutedCommand AtalhoCompararHashes = new System.Windows.Input.RoutedCommand();


        /// <summary>
        /// Processes or restores every path in arrayArquivos for one evidence item. The progress
        /// bar shows the first count and is hidden again per file, and the
        /// ManipuladorDeProcessamento flags pace the loop against other screens.
        /// </summary>
        public void CarregarColetados(UCProgressBar ucProgressBar, string[] arrayArquivos, Evidencia evidencia, ManipuladorDeProcessamento manipuladorDeProcessamento, CancellationToken? token = null)
        {
            // Becomes true only when a saved environment holds at least one file. In that case the
            // loop below skips all extraction and processing.
            bool abrindoAmbiente = false;
            int contador = 1;

            Colecao colecao = new Colecao();
            AmbienteExploradorDeArquivos ambiente = new AmbienteExploradorDeArquivos();

            // An evidence item already marked malformed is skipped entirely, including items
            // marked by an earlier call at the deserialization step below.
            if (evidencia.ismalformed == true)
            {
                return;
            }
            var arquivoDeAmbiente = Path.Combine(evidencia.CaminhoEvidencia, "Ambiente.json");
            if (File.Exists(arquivoDeAmbiente))
            {
                // A null result means the saved environment could not be read. Marking the
                // evidence malformed makes every later call return at the check above instead of
                // retrying.
                ambiente = Serializador.DesserializarAmbiente(Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(arquivoDeAmbiente)));

                if (ambiente == null)
                {
                    evidencia.ismalformed = true;
                    return;
                }

                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    // Runs on the UI thread, which owns the window's collections. Find returns
                    // null when no loaded collection has the saved name, and the later
                    // colecao.Cor and colecao.Caminho reads assume a match.
                    colecao = Colecoes.Find(item => item.Nome == ambiente.Colecao);
                }));

                // Saved items are added as they are, without ProcessarArquivo. Any children they
                // hold are therefore not added to the lists here.
                foreach (ArquivoEvidencia arquivoDeEvidencia in ambiente.ArquivosInternos)
                {
                    evidencia.ArquivosDaEvidencia.Add(arquivoDeEvidencia);
                    ArquivosDoAmbiente.Add(arquivoDeEvidencia);
                    abrindoAmbiente = true;

                }
            }

            else
            {
                if (!abrindoAmbiente)
                {
                    // Restarts the progress bar sized to the number of paths. It reports only the
                    // first count, 1 of arrayArquivos.Length, because contador is not reported
                    // again in this method.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ucProgressBar.FinalizarProgresso();
                        ucProgressBar.InicializarProgressBar(Lang.Label("Processando_arquivos_em_p0_p1_de_p2"),
                            arrayArquivos.Length, false);
                        ucProgressBar.AtualizarProgresso(Lang.Label("Processando_arquivos_em_p0_p1_de_p2",
                            evidencia.Nome, contador, arrayArquivos.Length));
                    });
                }
            }

            foreach (string arquivoEncontrado in arrayArquivos)
            {
                // The token is checked before the try block, so OperationCanceledException escapes
                // the method rather than being logged to LogDeErro.
                if (token != null)
                {
                    CancellationToken ct = (CancellationToken)token;
                    ct.ThrowIfCancellationRequested();

                    if (manipuladorDeProcessamento.FoiCancelado)
                    {
                        Application.Current.Dispatcher.Invoke(() => { ucProgressBar.Visibility = Visibility.Collapsed; });
                    }
                }
                // The empty loop blocks this thread until some other code sets LockProcessamento
                // to false, because nothing in the loop changes the flag.
                while (manipuladorDeProcessamento.LockProcessamento)
                {
                    //Garantia que não vai liberar o caracter de cancelamento até está terminando em outra tela.
                }

                try
                {
                    FileInfo arquivo = new FileInfo(arquivoEncontrado);

                    if (!abrindoAmbiente)
                    {
                        // With no saved environment, colecao is the freshly constructed Colecao,
                        // so its Cor and Caminho are whatever that constructor sets.
                        ArquivoEvidencia arquivoEvidencia = new ArquivoEvidencia(arquivoEncontrado, evidencia.EntidadeEvidencia.Guid, evidencia.LetraIdentificadora, colecao.Cor);
                        arquivoEvidencia.ProcessarArquivo(colecao, evidencia, ambiente, this, token);

                        // Output folder for the container's entries is the collection path, then
                        // the localized output folder name, then the file hash. For example, with
                        // Caminho "C:\Caso" and the label "Saida", this gives
                        // "C:\Caso\Saida\<hash>".
                        string destino = colecao.Caminho + "\\" + Lang.Label("Diretorio_de_Saida") + "\\" +
                                         arquivoEvidencia.Hash;

                        Guid guidPersonalizado = Guid.NewGuid();

                        string formattedGuid = guidPersonalizado.ToString();


                        // A new GUID per file keeps the temporary copy name unique inside the
                        // file's own directory, for example "Zip" followed by a 36-character
                        // hyphenated GUID and ".zip".
                        string com_zip = arquivoEvidencia.Diretorio + "\\" + "Zip" + formattedGuid + ".zip";


                        string pasta =
                            arquivoEvidencia.Diretorio + "\\" + "PastaDeExtracao";
                        pasta += formattedGuid;

                        int zcontador;
                        int rarcontador;
                        FileInfo[] arquivos;

                        try
                        {
                            switch (arquivoEvidencia.Extensao)
                            {
                                case ".zip":
                                    zcontador = 0;
                                    // Only the top-level files of destino are read below, so files
                                    // inside subfolders of the archive are extracted but not
                                    // processed. These children go only into ArquivosInternos, not
                                    // into the evidence or environment lists.
                                    ZipFile.ExtractToDirectory(arquivoEvidencia.Caminho, destino);
                                    DirectoryInfo dirInfo = new DirectoryInfo(destino);
                                    arquivos = dirInfo.GetFiles();

                                    foreach (var a in arquivos)
                                    {
                                        // Dispatcher.Invoke runs synchronously, so the closure
                                        // reads zcontador before the increment at the end of the
                                        // iteration. It therefore names the same file as a.
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            lblStatus.Content = "Extraindo: " + arquivos[zcontador].FullName;
                                        });

                                        ArquivoEvidencia arquivoEvidenciaZip = new ArquivoEvidencia(a.FullName, evidencia.EntidadeEvidencia.Guid, evidencia.LetraIdentificadora, colecao.Cor,
                                            arquivoEvidencia.Arquivo);
                                        arquivoEvidenciaZip.ProcessarArquivo(colecao, evidencia, ambiente, this, token);

                                        // ArquivosInternos is keyed by each child's Caminho, and
                                        // the later indexer reads rely on that key.
                                        lock (arquivoEvidencia.ArquivosInternos)
                                        {
                                            arquivoEvidencia.ArquivosInternos.Add(arquivoEvidenciaZip.Caminho, arquivoEvidenciaZip);
                                        }

                                        zcontador++;
                                    }

                                    break;

                                case ".rar":
                                    rarcontador = 0;
                                    Directory.CreateDirectory(destino);
                                    using (var archive = ArchiveFactory.Open(arquivoEvidencia.Caminho))
                                    {
                                        // The trailing separator makes the prefix test match whole
                                        // folder names. Without it, a destino of "C:\out\AB12"
                                        // would also accept "C:\out\AB123\x".
                                        string destinoCompleto = Path.GetFullPath(destino);
                                        string raizDestino = Path.EndsInDirectorySeparator(destinoCompleto)
                                            ? destinoCompleto
                                            : destinoCompleto + Path.DirectorySeparatorChar;

                                        foreach (IArchiveEntry entry in archive.Entries)
                                        {
                                            if (!entry.IsDirectory)
                                            {
                                                String entradaRar = Path.Combine(destino, entry.Key);
                                                string entradaRarCompleta = Path.GetFullPath(Path.Combine(destinoCompleto, entry.Key));
                                                // Entries whose key resolves outside destino are not
                                                // written or processed. For example, a key of
                                                // "..\x.txt" resolves to the parent of destino and
                                                // fails the prefix test.
                                                if (!entradaRarCompleta.StartsWith(raizDestino, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    continue;
                                                }
                                                // ExtractFullPath keeps the entry's folder structure
                                                // under destino, so the file ends up at entradaRar.
                                                // Overwrite lets a re-run replace files from a
                                                // previous extraction of the same hash.
                                                entry.WriteToDirectory(destino, new ExtractionOptions()
                                                {
                                                    ExtractFullPath = true,
                                                    Overwrite = true
                                                });

                                                Application.Current.Dispatcher.Invoke(() =>
                                                {
                                                    lblStatus.Content = "Extraindo: " +
                                                                                     entradaRar;
                                                });


                                                ArquivoEvidencia arquivoEvidenciaRar = new ArquivoEvidencia(entradaRar, evidencia.EntidadeEvidencia.Guid, evidencia.LetraIdentificadora, colecao.Cor,
                                                    arquivoEvidencia.Arquivo);
                                                arquivoEvidenciaRar.ProcessarArquivo(colecao, evidencia, ambiente, this, token);

                                                // Unlike the ZIP case, each RAR child is also added
                                                // to the evidence and environment lists, read back
                                                // through the ArquivosInternos key it was just
                                                // stored under.
                                                lock (arquivoEvidencia.ArquivosInternos)
                                                {
                                                    arquivoEvidencia.ArquivosInternos.Add(arquivoEvidenciaRar.Caminho, arquivoEvidenciaRar);
                                                    evidencia.ArquivosDaEvidencia.Add(arquivoEvidencia.ArquivosInternos[arquivoEvidenciaRar.Caminho]);
                                                    ArquivosDoAmbiente.Add(arquivoEvidencia.ArquivosInternos[arquivoEvidenciaRar.Caminho]);
                                                }
                                                rarcontador++;
                                            }

                                        }
                                    }

                                    break;
                                case ".ods":
                                case ".odt":
                                case ".docx":
                                case ".dotx":
                                case ".docm":
                                case ".xlsx":
                                case ".pptx":
                                    // These document formats are ZIP containers. Copying to a .zip
                                    // name lets ZipFile open them, and the copy is deleted after
                                    // the scan.
                                    File.Copy(arquivoEvidencia.Caminho, com_zip, true);
                                    ZipFile.ExtractToDirectory(com_zip, destino);
                                    DirectoryInfo dirOdInfo = new DirectoryInfo(destino);
                                    DirectoryInfo[] diretoriosOd = dirOdInfo.GetDirectories();

                                    List<DirectoryInfo> listaDeDiretorios = new List<DirectoryInfo>();
                                    listaDeDiretorios.AddRange(diretoriosOd.ToList());

                                    List<DirectoryInfo> subDiretorios = new List<DirectoryInfo>();
                                    // Only directories collected by
                                    // RecursivamenteObtenhaSubdiretorios are scanned, so files at
                                    // the root of destino are never considered.
                                    RecursivamenteObtenhaSubdiretorios(diretoriosOd, subDiretorios);
                                    foreach (var diretorio in subDiretorios)
                                    {

                                        arquivos = diretorio.GetFiles();

                                        for (int i = 0; i < arquivos.Length; i++)
                                        {
                                            FileInfo fileInfo = arquivos[i];

                                            ArquivoEvidencia arquivoEvidenciaOde = new ArquivoEvidencia(fileInfo.FullName, evidencia.EntidadeEvidencia.Guid, evidencia.LetraIdentificadora, colecao.Cor,
                                                arquivoEvidencia.Arquivo);

                                            foreach (string formato in ForenseHelper.FormatosImagens)
                                            {
                                                // Matching is by substring of the extension against
                                                // each entry of ForenseHelper.FormatosImagens. Files
                                                // that match no entry are created as
                                                // ArquivoEvidencia but not processed or stored.
                                                if (fileInfo.Extension.Contains(formato))
                                                {
                                                    arquivoEvidenciaOde.ProcessarArquivo(colecao, evidencia, ambiente, this, token);
                                                    lock (arquivoEvidencia.ArquivosInternos)
                                                    {
                                                        arquivoEvidencia.ArquivosInternos.Add(arquivoEvidenciaOde.Caminho, arquivoEvidenciaOde);
                                                        evidencia.ArquivosDaEvidencia.Add(arquivoEvidencia.ArquivosInternos[arquivoEvidenciaOde.Caminho]);
                                                        ArquivosDoAmbiente.Add(arquivoEvidencia.ArquivosInternos[arquivoEvidenciaOde.Caminho]);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    File.Delete(com_zip);

                                    break;
                            }
                        }
                        catch (System.Exception exception)
                        {
                            // On any extraction failure the container itself is neither added to
                            // the lists nor counted. Continue also skips resetting LockMessageBox
                            // and incrementing contador.
                            LogDeErro = LogDeErro + exception.Message + "\n";
                            Directory.Delete(pasta, true);
                            File.Delete(com_zip);
                            continue;
                        }

                        // The container is added after its children, and only when extraction and
                        // child processing finished without an exception.
                        lock (evidencia.ArquivosDaEvidencia)
                        {
                            evidencia.ArquivosDaEvidencia.Add(arquivoEvidencia);
                        }

                        lock (ArquivosDoAmbiente)
                        {
                            ArquivosDoAmbiente.Add(arquivoEvidencia);
                        }

                    }
                    // Runs once per file that does not throw, so the progress bar is hidden after
                    // the first successful file unless processing was cancelled.
                    if (!manipuladorDeProcessamento.FoiCancelado)
                    {
                        Application.Current.Dispatcher.Invoke(() => { ucProgressBar.Visibility = Visibility.Collapsed; });
                    }

                    // Cleared after each file that completes without an exception, for other code
                    // that waits on LockMessageBox.
                    manipuladorDeProcessamento.LockMessageBox = false;
                }
                catch (System.Exception ex)
                {
                    // Catches failures outside the extraction block, such as errors from
                    // ProcessarArquivo on the container. The message is recorded and the rest of
                    // this iteration is skipped.
                    LogDeErro = LogDeErro + ex.Message + "\n";
                    continue;
                }

                // Reached only on the success path, so contador counts completed files plus the
                // initial 1, not every path visited.
                contador++;
            }
        }
    }
}
