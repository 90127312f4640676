/*
 * Builds and persists the phone analysis environment of this window. Devices come either from the
 * selection dialog or from an encrypted .cbe file. Each one is scanned on a worker thread, its
 * files are listed, and files with no extension or a .tmp extension are grouped by detected MIME
 * type. An Android or iPhone tree node with analysis menus is then added to tvEvidencias. Heavy
 * work runs inside Task.Run, while every control change goes to the UI thread through
 * Dispatcher.Invoke. Shared fields such as AdicionandoDispositivo, NovoDispositivo,
 * JAmbienteArquivo and Contador carry state between the command handlers and that worker.
 */
using Alturos.Yolo;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using static System.Environment;
using MessageBox = System.Windows.MessageBox;
using Button = System.Windows.Controls.Button;
using DataTable = System.Data.DataTable;
using Color = System.Windows.Media.Color;
using ColorDictionary = System.Collections.Hashtable;
using Image = System.Windows.Controls.Image;
using System.Xml.XPath;
using MathNet.Numerics.Distributions;
using _solrezo.Caseboard.SEC;
using System.Windows.Interop;
using ListViewItem = System.Windows.Controls.ListViewItem;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using CheckBox = System.Windows.Controls.CheckBox;
using ListView = System.Windows.Controls.ListView;
using Encoding = System.Text.Encoding;
using Path = System.IO.Path;
using System.Windows.Shapes;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ExploradorCelular.xaml
    /// </summary>
    public partial class ExploradorCelular : ChromelessWindow
    {
        #region componentes

        /// <summary>
        /// Metodo integrador dos componentes de análise do celular
        /// </summary>        
        private void InserirDispositivo(Dispositivo dispositivo)
        {
            // Runs on the worker thread started by IniciarProcessoDeMontagemDoAmbienteDeAnalise,
            // so each touch of a control below is wrapped in a synchronous Dispatcher.Invoke and
            // the worker waits for it to finish.
            ObservableCollection<FileInfo> listaArquivos = new ObservableCollection<FileInfo>();
            string[] arrayArquivos = null;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Lists every file under CaminhoBase and all its subfolders. Invoke is
                // synchronous, so arrayArquivos is filled before the loop below reads it.
                arrayArquivos = Directory.GetFiles(dispositivo.CaminhoBase, "*.*", SearchOption.AllDirectories);
            }));


            foreach (var diArquivo in arrayArquivos)
            {
                listaArquivos.Add(new FileInfo(diArquivo));
            }

            // The complete FileInfo list is stored on the device and is also handed to each
            // EventoRequesicao built below.
            dispositivo.ListaArquivos = listaArquivos;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ucProgressBar.SetLabel(Lang.Label("Organizando_arquivos_TP", dispositivo.NomeInvestigado));
            }));
                        
            // Picks files whose type can't be told from the name: those with an empty extension,
            // and those ending in .tmp compared without regard to case.
            var arquivosSemExtensao = listaArquivos.Where(x => string.IsNullOrEmpty(x.Extension) || x.Extension.Equals(".tmp", StringComparison.CurrentCultureIgnoreCase)).ToList();            
            int count = arquivosSemExtensao.Count;
            // The thread cap is ceil(ProcessorCount × 1.5). For example, 8 processors give
            // ceil(12.0) = 12 and 6 processors give ceil(9.0) = 9.
            var options = new ParallelOptions
            {
                MaxDegreeOfParallelism = Convert.ToInt32(Math.Ceiling(
                    Environment.ProcessorCount * 0.75 * 2.0))
            };            
            Parallel.For(0, count, options, item =>
            {
                var fUnico = arquivosSemExtensao[item];
                // Reads the file content to detect its MIME type. Files for which no type is found
                // are left out of ArquivosSemExtensao.
                var mread = ArquivoHelper.GetMimeFromFile(fUnico.FullName);
                if (!string.IsNullOrEmpty(mread))
                {
                    List<FileInfo> listaMime;
                    // The dictionary lock is held only to find or create the list for this MIME
                    // type. Without it, two threads could both miss the key and call Add, and the
                    // second Add would throw on the duplicate key.
                    lock (dispositivo.ArquivosSemExtensao)
                    {
                        if (!dispositivo.ArquivosSemExtensao.ContainsKey(mread)) dispositivo.ArquivosSemExtensao.Add(mread,new List<FileInfo>());
                        listaMime = dispositivo.ArquivosSemExtensao[mread];
                    }                    
                    // Each MIME list gets its own lock, so files of different types are appended
                    // at the same time while files of the same type are appended one by one.
                    lock (listaMime)
                    {
                        listaMime.Add(fUnico);
                    }
                }
            });
            // The branch is chosen by comparing Tipo with the localized "Android" and "Iphone"
            // labels. Any other value still gets its file list and MIME grouping, but no tree node
            // is added and Contador does not advance.
            if (dispositivo.Tipo == Lang.Label("Android"))
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Recuperando_arquivos_do_dispositivo_Android_P0", dispositivo.NomeInvestigado));
                }));
                // When the device is loaded from a report (UsarRelatorio), the main data files are
                // not collected from the file list.
                if (!dispositivo.UsarRelatorio) dispositivo.ListaArquivosDados = GetArquivosPrincipaisDispositivo(dispositivo.ListaArquivos, DispositivosMoveis.Android);

                TreeViewItem tviDispositivo = null;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The tree node and its header user control are WPF objects, so they are
                    // created on the UI thread. The node is filled in by a later Invoke.
                    tviDispositivo = new TreeViewItem
                    {
                        Header = new UCTreeViewItemDispositivo(dispositivo, tbViewTables)
                    };
                }));
                EventoRequesicao request = null;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The request carries the UI targets and device identity used by the menu
                    // loaders. Letra has its parentheses removed, so "(C)" becomes "C". Only the
                    // Android request also passes UsarRelatorio and PathRelatorio.
                    request = new EventoRequesicao()
                    {
                        GridSelecionar = grdDrop,
                        TabControl = tbViewTables,
                        PathBase = dispositivo.CaminhoBase,
                        DispositivoID = dispositivo.Guid,
                        Dispositivo = dispositivo.Letra.Replace("(", "").Replace(")", ""),
                        Evidencia = dispositivo.CodigoEvidencia,
                        ListaArquivos = listaArquivos,
                        UsarRelatorio = dispositivo.UsarRelatorio,
                        PathRelatorio = dispositivo.CaminhoRelatorio
                    };
                }));
                // Verifica se tem contatos na lista
                if (dispositivo.Contatos.Count == 0)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ucProgressBar.SetLabel(Lang.Label("Recuperando_contatos_do_dispositivo_Android_P0", dispositivo.NomeInvestigado));
                    }));

                    // Contacts are fetched only when the list is empty. A device restored from a
                    // saved file that already holds contacts skips this step.
                    AnaliseAndroid.GetContatos(dispositivo);                   
                }

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {                    
                    ucProgressBar.SetLabel(Lang.Label("Carregando_menus_de_dados_e_arquivos_analisados_do_Android_P0", dispositivo.NomeInvestigado));
                }));

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Adiciona o Index ao menu
                    tviDispositivo.Tag = Convert.ToString(Contador);

                    // Two child menus are added under the device node, one for analysed data and
                    // one for data files, in that order.
                    tviDispositivo.Items.Add(CarregaTreeviewAndroid.CarregaMenusDadosAnalisados(request, dispositivo));
                    tviDispositivo.Items.Add(CarregaTreeviewAndroid.CarregaMenusArquivosdeDados(request, dispositivo));
                    tvEvidencias.Items.Add(tviDispositivo);
                    tbTexto.Text = Lang.Label("Selecione_um_item_de_analise_dos_dispositivos");
                    Thread.Sleep(200);
                }));

                // Contador is read as the node Tag before it is incremented, so the first device
                // added after LimparAmbiente gets Tag "0".
                Contador++;

            }
            else if (dispositivo.Tipo == Lang.Label("Iphone"))
            {

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Recuperando_arquivos_do_dispositivo_Iphone_P0", dispositivo.NomeInvestigado));
                }));
                // Unlike the Android branch, the main data files are always collected here,
                // because UsarRelatorio is not checked.
                dispositivo.ListaArquivosDados = GetArquivosPrincipaisDispositivo(dispositivo.ListaArquivos, DispositivosMoveis.IPhone);
                EventoRequesicao request = null;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    request = new EventoRequesicao()
                    {
                        GridSelecionar = grdDrop,
                        TabControl = tbViewTables,
                        PathBase = dispositivo.CaminhoBase,
                        DispositivoID = dispositivo.Guid,
                        Dispositivo = dispositivo.Letra.Replace("(", "").Replace(")", ""),
                        Evidencia = dispositivo.CodigoEvidencia,
                        ListaArquivos = listaArquivos,
                    };
                }));
                if (dispositivo.Contatos.Count == 0)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ucProgressBar.SetLabel(Lang.Label("Recuperando_contatos_do_dispositivo_Iphone_P0", dispositivo.NomeInvestigado));
                    }));

                    // The iPhone loader returns the contact list, and the result is assigned back
                    // to the device.
                    dispositivo.Contatos = IphoneBO.GetContatosTODOS(dispositivo);
                }

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Carregando_menus_de_dados_e_arquivos_analisados_do_Iphone_P0", dispositivo.NomeInvestigado));
                }));

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    TreeViewItem tviDispositivo = null;
                    tviDispositivo = new TreeViewItem
                    {
                        Header = new UCTreeViewItemDispositivo(dispositivo, tbViewTables)
                    };
                    // Adiciona o Index ao menu
                    tviDispositivo.Tag = Convert.ToString(Contador);
                    tviDispositivo.Items.Add(CarregaTreeviewIphone.CarregaMenusDadosAnalisados(request, dispositivo));
                    tviDispositivo.Items.Add(CarregaTreeviewIphone.CarregaMenusArquivosdeDados(request));
                    tvEvidencias.Items.Add(tviDispositivo);
                    tbTexto.Text = Lang.Label("Selecione_um_item_de_analise_dos_dispositivos");
                }));
                Contador++;

            }
            // Marks the environment as changed in every case, whichever branch ran, so opening
            // another file or starting a new one will ask about saving.
            AlteracaoPendente = true;            
        }
                
        #endregion

        #region acoes

        /// <summary>
        /// Returns the element's Name dependency property, read through
        /// FrameworkElement.NameProperty.
        /// </summary>
        public static string GetName(DependencyObject element)
        {
            return (string)element.GetValue(FrameworkElement.NameProperty);
        }
        /// <summary>
        /// Rebuilds the device list in tree order from the header control of each top-level node.
        /// Saving and the duplicate-evidence list passed to the selection dialog both use this
        /// list, so only devices shown in the tree are included.
        /// </summary>
        public List<Dispositivo> GetDispositivos()
        {
            return tvEvidencias.Items.OfType<TreeViewItem>().Select(evi => (evi.Header as UCTreeViewItemDispositivo)
                .DispositivoCelular).ToList();
        }

        private async void AbrirArquivo()
        {
            // Cancel stops the open. Yes saves to the current name, or asks for one when none is
            // set, and stops if that save returns false. No goes on without saving.
            if (AlteracaoPendente)
            {
                var resultado = CbMessageBox.Show(Lang.Message("Deseja_salvar_suas_alteracoes_neste_arquivo"),
                        Lang.Label("Salvar_alteracoes"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                if (resultado == MessageBoxResult.Cancel) return;
                if (resultado == MessageBoxResult.Yes)
                {
                    if (!string.IsNullOrEmpty(NomeArquivoSalvo))
                    {
                        if (!SalvarArquivo()) return;
                    }
                    else if (!SalvarArquivoComo()) return;
                }
            }

            System.Windows.Forms.OpenFileDialog caminhoArquivo = new System.Windows.Forms.OpenFileDialog();
            caminhoArquivo.Filter = Lang.Label("Arquivo_de_Explorado_de_Celulares_Caseboard_cbe");
            caminhoArquivo.DefaultExt = ".cbe";
            caminhoArquivo.Multiselect = false;
            if (caminhoArquivo.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    var fileName = caminhoArquivo.FileName;                    
                    // The file is read, decrypted with Crypto4sec and parsed before LimparAmbiente
                    // runs. A parse failure therefore throws while the current environment is
                    // still intact.
                    var fileJson = File.ReadAllText(fileName);
                    var jsonString = Crypto4sec.Decifrar(fileJson, "<file-encryption-key>");
                    var jAmbiente = JObject.Parse(jsonString);
                    LimparAmbiente();
                    // The parsed object is held in a field because the worker method reads it from
                    // there. That method takes its mode from AdicionandoDispositivo, and here that
                    // flag is expected to be false.
                    JAmbienteArquivo = jAmbiente;

                    // LimparAmbiente has just cleared NomeArquivoSalvo. The rebuild copies this
                    // path back into it, so a later Save writes to the opened file.
                    CaminhoArquivoAberto = fileName;
                    ucProgressBar.Visibility = Visibility.Visible;
                    CancellationTokenSource = new CancellationTokenSource();
                    CancellationToken containersToken = CancellationTokenSource.Token;
                    containersToken.Register(() =>
                    {
                        ucProgressBar.Visibility = Visibility.Collapsed;
                    });

                    var cursor = new WaitCursor(TipoCursor.PesquisaExploradorCelular);
                    // The environment is rebuilt off the UI thread. After the await the code
                    // resumes on the UI thread, so the progress bar can be hidden directly.
                    await Task.Run(() => IniciarProcessoDeMontagemDoAmbienteDeAnalise(), containersToken);

                    ucProgressBar.Visibility = Visibility.Collapsed;
                    JAmbienteArquivo = null;
                }
            }
        }
        /// <summary>
        /// Has two modes, chosen by AdicionandoDispositivo. Either it inserts the single
        /// NovoDispositivo prepared by the add command, or it rebuilds every device held in
        /// JAmbienteArquivo. Both shared fields are cleared after use.
        /// </summary>
        private void IniciarProcessoDeMontagemDoAmbienteDeAnalise()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ucProgressBar.SetLabel(Lang.Label("Processando_TP"));
            }));

            if (AdicionandoDispositivo)
            {
                // Freezing the device color makes it usable from other threads. Here that freeze
                // is done through the dispatcher, on the UI thread.
                if (NovoDispositivo.Cor.CanFreeze)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        NovoDispositivo.Cor.Freeze();
                    }));
                }
                InserirDispositivo(NovoDispositivo);
                NovoDispositivo = null;
                AdicionandoDispositivo = false;
            }
            else
            {
                List<Dispositivo> dispositivos = new List<Dispositivo>();

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Preparando_objetos"));
                }));
                (dispositivos, FacesEncontradas, ObjetosEncontrados) = Serializador.DesserializarExploradorCelular(JAmbienteArquivo);
                NomeArquivoSalvo = CaminhoArquivoAberto;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Remontando_ambiente_de_extracao"));
                }));
                // Carrega o Conteudo do Dispositivo
                RemontarAmbiente(dispositivos);
                // The parsed JSON is released once the devices have been rebuilt.
                JAmbienteArquivo = null;
            }
        }
        /// <summary>
        /// Serializes the devices currently in the tree together with the faces and objects,
        /// encrypts the text and overwrites NomeArquivoSalvo. It returns true whenever no exception
        /// is thrown, and exceptions go to the caller.
        /// </summary>
        private bool SalvarArquivo()
        {
            var fileJson = Serializador.SerializarExploradorCelular(GetDispositivos(), FacesEncontradas, ObjetosEncontrados);
            var fileJsonAsString = Crypto4sec.Cifrar(fileJson.ToString(), "<file-encryption-key>");
            File.WriteAllText(NomeArquivoSalvo, fileJsonAsString);

            AlteracaoPendente = false;
            return true;
        }

        /// <summary>
        /// Returns false only when the dialog is dismissed. When a file name already exists, the
        /// dialog opens in that file's folder with that name filled in.
        /// </summary>
        private bool SalvarArquivoComo()
        {
            System.Windows.Forms.SaveFileDialog salvarArquivo = new System.Windows.Forms.SaveFileDialog();
            salvarArquivo.Filter = Lang.Label("Arquivo_de_Explorado_de_Celulares_Caseboard_cbe");
            salvarArquivo.AddExtension = true;
            salvarArquivo.DefaultExt = ".cbe";
            if (!string.IsNullOrEmpty(NomeArquivoSalvo))
            {
                var arquivoTemp = new FileInfo(NomeArquivoSalvo);
                salvarArquivo.InitialDirectory = arquivoTemp.DirectoryName;
                salvarArquivo.FileName = arquivoTemp.Name;
            }
            if (salvarArquivo.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;
            
            // The chosen path becomes the current file name before writing, so later saves go
            // through SalvarArquivo to the same file.
            NomeArquivoSalvo = salvarArquivo.FileName;

            var fileJson = Serializador.SerializarExploradorCelular(GetDispositivos(), FacesEncontradas, ObjetosEncontrados);
            var fileJsonAsString = Crypto4sec.Cifrar(fileJson.ToString(), "<file-encryption-key>");
            File.WriteAllText(NomeArquivoSalvo, fileJsonAsString);

            AlteracaoPendente = false;
            return true;
        }

        /// <summary>
        /// Limpa o ambiente de análise
        /// </summary>
        private void LimparAmbiente()
        {
            // Clears both UI collections and resets the pending-change flag, the saved file name,
            // the device counter, the found faces and the metadata dictionary, so the next device
            // starts at Contador 0.
            tvEvidencias.Items.Clear();
            tbViewTables.Items.Clear();
            NomeArquivoSalvo = string.Empty;
            AlteracaoPendente = false;
            Contador = 0;
            FacesEncontradas = new List<ArquivoFaces>();
            MetadadosDisponiveis = new Dictionary<string, ColorDictionary>();
        }

        /// <summary>
        /// Classe para remontar o ambiente de analise
        /// </summary>
        /// <param name="dispositivos"></param>
        private void RemontarAmbiente(List<Dispositivo> dispositivos)
        {
            // A device whose base folder no longer exists is reported on the UI thread and
            // skipped. The others are inserted in file order.
            foreach (var dispositivo in dispositivos)
            {
                if (!Directory.Exists(dispositivo.CaminhoBase))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CbMessageBox.Show(Lang.Message("Nao_foi_encontrado_o_caminho_base_para_os_dados_de_extracao_do_dispositivo_P0", dispositivo.NomeInvestigado),
                            Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    }));
                    continue;
                }
                // Here the color is frozen on the worker thread that ran the deserializer, with no
                // Invoke.
                if (dispositivo.Cor.CanFreeze)
                {
                    dispositivo.Cor.Freeze();
                }

                InserirDispositivo(dispositivo);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ucProgressBar.SetLabel(Lang.Label("Carregando_metadados_disponiveis"));
                    // Metadata from each inserted device is merged into the shared
                    // MetadadosDisponiveis dictionary, which is then used for the location check
                    // below.
                    ExploradorCelularesHelper.AdicionarMetadadosDisponiveis(dispositivo, MetadadosDisponiveis);
                }));
            }
            // Location menus are added only when at least one device supplied a "GPS Latitude"
            // metadata key. When one did, the menus are loaded for every device in the list.
            if (MetadadosDisponiveis.ContainsKey("GPS Latitude"))
            {
                foreach (var dispositivo in dispositivos)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CarregaTreeviewAndroid.CarregaMenusDadosAnalisadosDeLocalizacaoEmArquivos(this, dispositivo, MetadadosDisponiveis);
                    }));
                }
            }
            if (dispositivos.Count == 0) return;
            string letra = dispositivos.Last().Letra.Replace("(", "").Replace(")", "");
            // Resumes lettering after the last restored device. If its letter sits at index 2 of
            // ArrayDeLetras, Contador becomes 3. A letter that is not found gives IndexOf −1, and
            // Contador becomes 0.
            Contador = Array.IndexOf(ArrayDeLetras, letra[0]) + 1;
        }
        #endregion

        #region metodos auxiliares
        private void LimparAbasDoDispositivo(string codigoEvidencia)
        {
            // Matches tabs whose Tag text equals the evidence code. ToList takes a snapshot first,
            // so removing tabs does not change the collection while it is being enumerated.
            List<TabItemExt> tabItemExts = tbViewTables.Items.OfType<TabItemExt>().Where(x => codigoEvidencia.Equals(x.Tag?.ToString())).ToList();
            foreach (var ti in tabItemExts)
            {
                tbViewTables.Items.Remove(ti);
            }
        }
        #endregion

        #region controles

        private async void btnNovoDispositivo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The dialog receives the evidence codes of the devices already loaded in the
                // tree.
                var form = new ExploradorCelular_SelecaoDispositivo(GetDispositivos().Select(x => x.CodigoEvidencia));

                form.Owner = this;
                form.ShowDialog();
                if (form.DialogResult == true)
                {
                    var dispositivo = new Dispositivo();
                    dispositivo.CodigoEvidencia = form.tbNumeroEvidencia.Text;
                    dispositivo.NomeInvestigado = form.tbNomeInvestigado.Text;
                    dispositivo.CaminhoBase = form.CaminhoBase;
                    dispositivo.Tipo = form.Dispositivo;
                    // The letter is taken from ArrayDeLetras at index Contador and wrapped in
                    // parentheses. RemontarAmbiente later strips the parentheses to recompute
                    // Contador from it.
                    dispositivo.Letra = "(" + ArrayDeLetras[Contador].ToString() + ")";
                    dispositivo.UsarRelatorio = form.UsarRelatorio;
                    dispositivo.CaminhoRelatorio = form.CaminhoRelatorio;
                    // Counters above 20 wrap down by 20 when picking a palette color. For example,
                    // Contador 23 uses PaletaDeCores[3], and Contador 20 uses PaletaDeCores[20].
                    int corEscolhida = Contador > 20 ? Contador - 20 : Contador;
                    dispositivo.Cor = PaletaDeCores[corEscolhida];
                    // These two fields hand the new device to the worker, which inserts it and
                    // then clears both.
                    NovoDispositivo = dispositivo;
                    AdicionandoDispositivo = true;
                    CancellationTokenSource = new CancellationTokenSource();
                    CancellationToken containersToken = CancellationTokenSource.Token;
                    containersToken.Register(() =>
                    {
                        ucProgressBar.Visibility = Visibility.Collapsed;
                    });

                    ucProgressBar.Visibility = Visibility.Visible;
                    await Task.Run(() => IniciarProcessoDeMontagemDoAmbienteDeAnalise());
                    ucProgressBar.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message);
            }
        }

        // Metodos auxiliares para StopWatch
        private void IniciarCronometro(Stopwatch timer)
        {
            // Reset before Start, so the stopwatch counts from zero rather than adding to an
            // earlier run.
            timer.Reset();
            timer.Start();
        }
        /// <summary>
        /// With contarContatos set, it stops TimerContatos and stores its time in TempoContatos.
        /// Otherwise it stops TimerTeste and shows a report of the Instagram, contacts and total
        /// times.
        /// </summary>
        private void PararCronometro(bool contarContatos=false)
        {
            if (contarContatos)
            {
                long minutesContatos = TimerContatos.ElapsedMilliseconds;
                TimerContatos.Stop();
                // A TimeSpan tick is 100 ns, so milliseconds × 10000 gives ticks. For example,
                // 1500 ms becomes 15,000,000 ticks, shown as 00:00:01.5000000.
                TimeSpan ts4 = new TimeSpan(minutesContatos * 10000);
                TempoContatos = ts4.ToString();
            }
            else
            {
                long minutes = TimerTeste.ElapsedMilliseconds;
                TimerTeste.Stop();
                TimeSpan ts3 = new TimeSpan(minutes * 10000);
                string relatorioTempoAndroid = "";
                // Any time that was not recorded appears as "Não Aferido" in the report.
                relatorioTempoAndroid += $"Tempo de Contatos Instagram: {(!string.IsNullOrEmpty(TempoInstagram) ? TempoInstagram : "Não Aferido")}\n" +
                                            $"Tempo de Contatos: {(!string.IsNullOrEmpty(TempoContatos) ? TempoContatos : "Não Aferido")}\n" +
                                            $"Tempo Total: {ts3.ToString()}";
                CbMessageBox.Show(relatorioTempoAndroid);
            }
        }
        private void btnRemoverDispositivo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEvidencias.SelectedItem != null)
                {
                    TreeViewItem evidencia = tvEvidencias.SelectedItem as TreeViewItem;
                    // The selected node's device is looked up by Guid among the devices in the
                    // tree. A null result shows the selection message instead.
                    Dispositivo dispositivo = GetDispositivos().FirstOrDefault(x => x.Guid == ((UCTreeViewItemDispositivo)evidencia.Header).DispositivoCelular.Guid);
                    if (dispositivo == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_a_evidencia_a_ser_removida"),
                            Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                        return;
                    }
                    string codigoEvidencia = dispositivo.CodigoEvidencia;
                    if (CbMessageBox.Show(Lang.Message("Confirma_a_remocao_da_evidencia_p0", codigoEvidencia),
                            Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.Confirmacao,
                            MessageBoxImagem.Pergunta) ==
                        MessageBoxResult.Yes)
                    {
                        // After confirmation, the device's tabs are closed and its large lists and
                        // tables are set to null before its node is removed from the tree.
                        LimparAbasDoDispositivo(dispositivo.CodigoEvidencia);
                        dispositivo.HashTableMetadados = null;
                        dispositivo.ListaArquivosDados = null;
                        dispositivo.HashTableOCR = null;
                        dispositivo.ListaArquivos = null;
                        dispositivo.ListaHashes = null;
                        dispositivo.Contatos = null;
                        dispositivo = null;
                        tvEvidencias.Items.Remove(evidencia);

                    }
                    // Runs whether or not removal was confirmed. It restores the hint text once
                    // the tree is empty.
                    if (tvEvidencias.Items.Count.Equals(0))
                    {
                        tbTexto.Text = Lang.Label("Adicione_extracoes_ou_abra_ambiente_de_analise");
                    }
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Selecione_a_evidencia_a_ser_removida"),
                        Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void btnNovo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Does nothing but warn when no device is loaded.
                if (tvEvidencias.Items.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Ambiente_de_analise_vazio"),
                        Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (AlteracaoPendente)
                {
                    var resultado = CbMessageBox.Show(Lang.Message("Deseja_salvar_o_ambiente_de_analise_atual"),
                        Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                    if (resultado == MessageBoxResult.Cancel) return;
                    if (resultado == MessageBoxResult.Yes)
                    {
                        // The return values of both save methods are ignored here. Dismissing the
                        // Save As dialog still goes on to clear the tree.
                        if (!string.IsNullOrEmpty(NomeArquivoSalvo)) SalvarArquivo();
                        else SalvarArquivoComo();
                    }
                }
                // Only the tree and the tab control are emptied here. The other state fields are
                // cleared by LimparAmbiente, which is not called here.
                tvEvidencias.Items.Clear();
                tbViewTables.Items.Clear();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void btnAbrir_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // AbrirArquivo is async void, so this call returns once it reaches its first
                // await.
                AbrirArquivo();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void btnSalvar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Saves to the current file when there is one, and otherwise asks for a location
                // through the Save As dialog.
                if (!string.IsNullOrEmpty(NomeArquivoSalvo)) SalvarArquivo();
                else SalvarArquivoComo();
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        #endregion
    }
}
