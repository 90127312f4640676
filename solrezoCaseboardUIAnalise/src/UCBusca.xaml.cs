/*
 * Runs the search sidebar of a file explorer, reading the user's mode (plain text, regex or
 * dictionary), scope (whole environment, selected tree item, or selected file) and fields (file
 * name, indexed content, metadata). It matches these against Ambiente.ArquivosDoAmbiente and
 * Ambiente.IndexacaoDosArquivos with Parallel.ForEach on worker threads, and moves every control
 * read and write onto the UI thread through Application.Current.Dispatcher.Invoke. Results go one
 * of two ways: a plain-text search binds the distinct matching files to the explorer grid, while a
 * regex or dictionary search binds one statistics row per term to dtResultados. Clicking a cell in
 * dtResultados reruns that term against the column's field. Each search gets a new
 * CancellationTokenSource in CancelToken, and the cancel button uses EstaPausado to keep its
 * confirmation dialog from opening twice.
 */
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

#nullable disable
namespace _solrezo.Caseboard.UI.Analise;

public partial class UCBusca : UserControl
{
    /// <summary>
    /// Set to the term of the clicked statistics cell by VisualizarResultadoDaCecula. It is public,
    /// and this class only writes it.
    /// </summary>
    public string PalavraParaBuscarItemSelecionadoDicionario { get; set; }

    /// <summary>
    /// Lock object that PausarOperacao and RetomarOperacao take around each write to EstaPausado.
    /// </summary>
    private object TravaDePausa { get; set; } = new();

    /// <summary>
    /// Holds the GridCellInfo stored by dtResultados_SelectionChanged. VisualizarResultadoDaCecula
    /// casts it back, so a cell must have been selected before the context menu's view action runs.
    /// </summary>
    private object ItemSelecionado { get; set; }

    /// <summary>
    /// Replaced at the start of each search by BuscarAtravesDoBotao or BuscarNoArquivoSelecionado
    /// and cancelled by btnCancelar_Click. The catch blocks read its token to tell a user
    /// cancellation apart from a real error, so an error is only shown when the token is not
    /// cancelled.
    /// </summary>
    private CancellationTokenSource CancelToken { get; set; }

    /// <summary>
    /// True while the cancel confirmation dialog is open. btnCancelar_Click returns at once while
    /// it is set, so repeated clicks cannot stack dialogs. It is cleared when the user declines, or
    /// through CancelarOperacao once the token is cancelled.
    /// </summary>
    private bool EstaPausado { get; set; }

    /// <summary>
    /// Records "ambiente" or "itemSelecionado" from the scope radio-button handlers.
    /// </summary>
    private string UltimoLocalDePesquisaSelecionado { get; set; }

    /// <summary>
    /// Host explorer that supplies the file list, the content index, the grids, the tabs and the
    /// progress bar. Almost every method dereferences it, so it must be assigned through
    /// GetDadosDoAmbiente or this setter before any search or list load.
    /// </summary>
    public ExploradorDeArquivos Ambiente { get; set; }

    public UCBusca()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Stores the given explorer as Ambiente and does nothing else. It has to run before GetRegex,
    /// GetDicionarios or any search.
    /// </summary>
    public void GetDadosDoAmbiente(ExploradorDeArquivos exploradorDeArquivos)
    {
        Ambiente = exploradorDeArquivos;
    }

    /// <summary>
    /// Appends to the combo box without clearing it first, so rdbRegex_Checked clears it before
    /// calling. For each regex group it adds a disabled, demi-bold ComboBoxItem as a header, then
    /// the group's patterns as raw items. For example, a group with three patterns adds four
    /// entries: the header and three selectable patterns.
    /// </summary>
    public void GetRegex()
    {
        foreach (var regex in Ambiente.ListaRegex)
        {
            ComboBoxItem itemTipoDeRegex = new ComboBoxItem();
            
            // Tag keeps the group object. The header is disabled so the user can only pick the
            // patterns under it, which BuscaComRegexOuDicionario casts to ItemDaPesquisaRegex.
            itemTipoDeRegex.Tag = regex;
            itemTipoDeRegex.Content = regex.Nome;
            itemTipoDeRegex.IsEnabled = false;
            itemTipoDeRegex.FontWeight = FontWeights.DemiBold;
            this.cbSideBarCombinacoesRegexOuDicionario.Items.Add(itemTipoDeRegex);

            foreach (var padroes in regex.PadroesRegex)
                this.cbSideBarCombinacoesRegexOuDicionario.Items.Add(padroes);
        }

    }

    /// <summary>
    /// Fills the combo box with the environment's dictionaries, or with a single placeholder entry
    /// when there are none.
    /// </summary>
    public void GetDicionarios()
    {
        // With no dictionaries, this adds one disabled placeholder holding the localized message
        // and returns without clearing. Any items already in the combo stay, and the placeholder
        // cannot be selected.
        if (Ambiente.Dicionarios.Count < 1)
        {
            ComboBoxItem itemTipoDeRegex = new ComboBoxItem();

            itemTipoDeRegex.IsEnabled = false;
            itemTipoDeRegex.Content = Lang.Message("Nenhum_dicionario_criado");

            cbSideBarCombinacoesRegexOuDicionario.Items.Add(itemTipoDeRegex);

            return;
        }

        // Clearing happens only on this path, so the dictionaries replace whatever the combo held
        // before.
        this.cbSideBarCombinacoesRegexOuDicionario.Items.Clear();

        foreach (Dicionario_EA dicionario in Ambiente.Dicionarios)
            this.cbSideBarCombinacoesRegexOuDicionario.Items.Add(dicionario);

        // Makes the combo show each Dicionario_EA by its Nome property instead of its ToString
        // text.
        this.cbSideBarCombinacoesRegexOuDicionario.DisplayMemberPath = "Nome";
    }

    /// <summary>
    /// Searches the single file the explorer currently shows. The whole body runs inside one
    /// Dispatcher.Invoke, so even when it is started through Task.Run the work is done on the UI
    /// thread. Text mode hands the search to the explorer's own per-file viewer. Regex mode turns
    /// each distinct match in the file's content into one statistics row. Dictionary mode counts,
    /// for each term, how many environment files have indexed text containing it.
    /// </summary>
    public void BuscarNoArquivoSelecionado(string palavraChave)
    {
        CancelToken = new CancellationTokenSource();
        CancellationToken token = CancelToken.Token;
        // When the token is cancelled, the callback runs CancelarOperacao, which clears the pause
        // flag so the cancel button works again for the next search.
        token.Register(CancelarOperacao);

        Application.Current.Dispatcher.Invoke(() =>
        {
            if (rdbTexto.IsChecked == true)
            {
                // TelaExterna is cast directly, so an object that is not an ArquivoEvidencia
                // throws InvalidCastException. The method's caller reports that exception.
                var arquivo = (ArquivoEvidencia)Ambiente.TelaExterna;

                // Selects the file's row, switches to the view tab, copies the keyword into the
                // per-file search box and enables its button. The explorer's highlight method then
                // does the actual marking.
                Ambiente.dtDados.SelectedItem = arquivo;
                Ambiente.tbVisualizar.IsSelected = true;
                Ambiente.tbPesquisaTextoIndexadoIndividual.Text = palavraChave;
                Ambiente.btnBuscar.IsEnabled = true;
                Ambiente.DestacarItemDaBuscaNaSelecao();
            }
            else if (rdbRegex.IsChecked == true)
            {
                var arquivo = (ArquivoEvidencia)Ambiente.TelaExterna;
                var resultadoDaBusca = new List<ResultadoDeBuscaEA>();
                var arquivoEvidenciasFiltradas = new HashSet<ArquivoEvidencia>();
                var matchesDoRegex = new HashSet<string>();
                // Constructing the Regex validates the pattern: an invalid pattern throws
                // ArgumentException here, before any tab is switched.
                var regexObj = new Regex(palavraChave, RegexOptions.IgnoreCase);

                Ambiente.tbRegex.IsSelected = true;
                // Mirrors the sidebar's chosen pattern into the explorer's regex combo, so both
                // panels show the same pattern.
                Ambiente.cbCombinacoesRegex.SelectedItem = this.cbSideBarCombinacoesRegexOuDicionario.SelectedItem;
                Ambiente.tbPesquisaTextoIndexadoRegex.Text = palavraChave;
                Ambiente.btnBuscarRegex.IsEnabled = true;

                // Uses the static Regex.Matches with default options, which is case-sensitive. The
                // HashSet keeps each matched text once; for example, content "ab1 ab2 ab1" with
                // pattern ab\d gives {"ab1","ab2"}. HashSet is not thread-safe, hence the lock.
                Parallel.ForEach(Regex.Matches(arquivo.Conteudo, palavraChave), correspondencia =>
                {
                    lock (matchesDoRegex)
                        matchesDoRegex.Add(correspondencia.Value);

                });

                var arquivosFiltradosParaExibir = new List<ArquivoEvidencia>();
                

                // Makes one row per distinct match. Conteudo is set to the number of distinct
                // matches, not per-file counts, so two distinct matches give two rows that both
                // show Conteudo 2. Nome and Metadados stay 0.
                Parallel.ForEach(matchesDoRegex, match =>
                {
                    token.ThrowIfCancellationRequested();

                    var ResutladoEstatistico = new ResultadoDeBuscaEA()
                    {
                        Termo = match,
                        Nome = 0,
                        Conteudo = matchesDoRegex.Count,
                        Metadados = 0
                    };

                    lock (resultadoDaBusca)
                        resultadoDaBusca.Add(ResutladoEstatistico);

                    
                });

                // Empty only when the pattern matched nothing. The method then shows the message
                // and stops before highlighting or binding anything.
                if (resultadoDaBusca.Count == 0)
                {
                    CbMessageBox.Show(Lang.Label("Nenhum_resultado_encontrado"), Lang.Label("Explorador_Arquivos"));
                    return;
                }

                Ambiente.DestacarPalavraNoTextoIndexadoRegex(palavraChave);

                // Only the content flag is true, so MostrarResultados shows the Conteudo column
                // and collapses the name and metadata columns to width 0.
                MostrarResultados(false, true, false, resultadoDaBusca);

            }
            else if (rdbDicionario.IsChecked == true) // Busca no Dicionario
            {
                
                // This runs on the UI thread already, so Dispatcher.Invoke runs the lambda inline.
                // The return below leaves only the lambda, not the method.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (this.cbSideBarCombinacoesRegexOuDicionario.SelectedItem is null)
                        return;


                    Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                    Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
                });
                

                // Default dictionary with an empty term list. If nothing is selected, the loop
                // below does no work and resultadoDaBusca stays empty.
                Dicionario_EA dicionarioSelecionado = new Dicionario_EA() { Termos = new List<string>() };
                var arquivoEvidenciasFiltradas = new HashSet<ArquivoEvidencia>();
                var resultadoDaBusca = new List<ResultadoDeBuscaEA>();


                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The ?? keeps the empty default when the combo has no selection.
                    dicionarioSelecionado = (Dicionario_EA)this.cbSideBarCombinacoesRegexOuDicionario.SelectedItem ?? dicionarioSelecionado;
                });

                // ToArray snapshots the terms before the parallel loop. For each term, the loop
                // keeps the environment files whose path is a key of an index entry whose text
                // contains the term, compared ordinally and ignoring case. For example, a term
                // found in the indexed text of two files gives a row with Conteudo 2.
                Parallel.ForEach(dicionarioSelecionado.Termos.ToArray(), item =>
                {

                    token.ThrowIfCancellationRequested();

                    var resultadoFiltradoPorConteudo = new List<ArquivoEvidencia>();

                    resultadoFiltradoPorConteudo = Ambiente.ArquivosDoAmbiente
                            .Where(arquivo => Ambiente.IndexacaoDosArquivos
                            .Any(x => x.Value.IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0 && x.Key == arquivo.Caminho))
                            .ToList();

                    // Collects the union of matching files across terms under a lock, because
                    // HashSet is not thread-safe.
                    lock (arquivoEvidenciasFiltradas)
                        arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorConteudo);

                    var ResutladoEstatistico = new ResultadoDeBuscaEA()
                    {
                        Termo = item,
                        Nome = 0,
                        Conteudo = resultadoFiltradoPorConteudo.Count,
                        Metadados = 0
                    };

                    lock (resultadoDaBusca)
                        resultadoDaBusca.Add(ResutladoEstatistico);
                });

                // Every term adds a row even when its count is 0, so this branch is reached only
                // when the dictionary has no terms or nothing was selected.
                if (resultadoDaBusca.Count == 0)
                {

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Ambiente.ucProgressBar.FinalizarProgresso();
                        tbResultados.IsEnabled = false;
                        tbResultados.IsSelected = false;

                        CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                    });

                    return;
                }


                MostrarResultados(false, true, false, resultadoDaBusca);

            }
                
            
        });

    }

    /// <summary>
    /// Searches only the files under the explorer's selected tree item. A Colecao, Evidencia or
    /// DiretorioEvidencia each narrows ArquivosDoAmbiente to a subset. Literal mode then calls the
    /// seven-argument ExecucaoDaBuscaPorItem and shows a file list. Regex mode calls the
    /// nine-argument overload and shows statistics rows. It runs on a worker thread, so the
    /// checkbox states are copied into locals through the dispatcher first.
    /// </summary>
    public void BuscarNoItemSelecionado(string palavraChave, CancellationToken? token)
    {
        var arquivoSelecionado = Ambiente.ObjetoSelecionado;
        var arquivoEvidenciasFiltradas = new HashSet<ArquivoEvidencia>();
        var resultadoDaBusca = new List<ResultadoDeBuscaEA>();
        bool nomeDoArquivo = false;
        bool conteudo = false;
        bool metadados = false;
        bool regex = false;

        // Controls can only be read on the UI thread, so the checkbox and radio states are
        // captured here into locals that the worker code then reads.
        Application.Current.Dispatcher.Invoke(() =>
        {
            Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
            Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);

            if (ckNomeDoArquivo.IsChecked == true)
                nomeDoArquivo = true;

            if (ckConteudo.IsChecked == true)
                conteudo = true;

            if (ckMetadados.IsChecked == true)
                metadados = true;

            if (rdbRegex.IsChecked == true)
                regex = true;
            
        });

        // Covers both text and dictionary modes. In either case palavraChave is matched as a
        // literal substring.
        if (regex == false)
        {
            switch (arquivoSelecionado)
            {
                // Keeps files whose Evidencia guid belongs to any evidence in the collection. The
                // inner Select is evaluated again for each file tested.
                case Colecao:
                    var colecao = arquivoSelecionado as Colecao;

                    var resultadoFiltradoPorColecao = Ambiente.ArquivosDoAmbiente
                        .Where(x => colecao.Evidencias.Select(z => z.EntidadeEvidencia.Guid).Contains(x.Evidencia))
                        .ToList();

                    ExecucaoDaBuscaPorItem(arquivoEvidenciasFiltradas, resultadoFiltradoPorColecao, palavraChave, token, nomeDoArquivo, conteudo, metadados);

                    MostrarResultados(nomeDoArquivo, conteudo, metadados, palavraChave, arquivoEvidenciasFiltradas);

                    break;
                // Keeps files whose Evidencia equals this evidence's guid.
                case Evidencia:
                    var evidencia = arquivoSelecionado as Evidencia;

                    var resultadoFiltradoPorEvidencia = Ambiente.ArquivosDoAmbiente
                        .Where(x => x.Evidencia == evidencia.EntidadeEvidencia.Guid)
                        .ToList();

                    ExecucaoDaBuscaPorItem(arquivoEvidenciasFiltradas, resultadoFiltradoPorEvidencia, palavraChave, token, nomeDoArquivo, conteudo, metadados);

                    MostrarResultados(nomeDoArquivo, conteudo, metadados, palavraChave, arquivoEvidenciasFiltradas);

                    break;
                // Uses exact string equality on Diretorio, so files in subfolders of the selected
                // directory are not included.
                case DiretorioEvidencia:
                    var diretorioSelecionado = arquivoSelecionado as DiretorioEvidencia;

                    var resultadoFiltradoPorDiretorio = Ambiente.ArquivosDoAmbiente
                        .Where(x => x.Diretorio == diretorioSelecionado.CaminhoDiretorio)
                        .ToList();

                    ExecucaoDaBuscaPorItem(arquivoEvidenciasFiltradas, resultadoFiltradoPorDiretorio, palavraChave, token, nomeDoArquivo, conteudo, metadados);

                    MostrarResultados(nomeDoArquivo, conteudo, metadados, palavraChave, arquivoEvidenciasFiltradas);
                    break;

                // Any other selection, including null, only closes the progress bar, with no
                // message.
                default:
                    Application.Current.Dispatcher.Invoke(() =>
                        {
                            Ambiente.ucProgressBar.FinalizarProgresso();
                        });
                    break;

            }

            // Stops here so the regex branch below is never reached after a literal search.
            return;

        }
        else if(regex == true)
        {

            // The return inside this lambda leaves only the lambda, so a blank text box does not
            // stop the regex search that follows.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (StringExtensions.IsNullOrWhiteSpace(tbSideBarPalavraChaveDaPesquisa.Text))
                    return;

                Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
            });

            HashSet<string> matchesDoRegex = new HashSet<string>();
            // An invalid pattern throws ArgumentException here. That exception propagates to
            // BuscarPelaPalavraChave, which shows its message.
            Regex regexObj = new Regex(palavraChave, RegexOptions.IgnoreCase);

            switch (arquivoSelecionado)
            {
                case Colecao:
                    var colecao = arquivoSelecionado as Colecao;

                    var resultadoFiltradoPorColecao = Ambiente.ArquivosDoAmbiente
                        .Where(x => colecao.Evidencias.Select(z => z.EntidadeEvidencia.Guid).Contains(x.Evidencia))
                        .ToList();

                    ExecucaoDaBuscaPorItem(arquivoEvidenciasFiltradas, resultadoDaBusca, resultadoFiltradoPorColecao, matchesDoRegex, palavraChave, token, nomeDoArquivo, conteudo, metadados);

                    MostrarResultados(nomeDoArquivo, conteudo, metadados, resultadoDaBusca);

                    break;
                case Evidencia:
                    var evidencia = arquivoSelecionado as Evidencia;

                    var resultadoFiltradoPorEvidencia = Ambiente.ArquivosDoAmbiente
                        .Where(x => x.Evidencia == evidencia.EntidadeEvidencia.Guid)
                        .ToList();

                    ExecucaoDaBuscaPorItem(arquivoEvidenciasFiltradas, resultadoDaBusca, resultadoFiltradoPorEvidencia, matchesDoRegex, palavraChave, token, nomeDoArquivo, conteudo, metadados);

                    MostrarResultados(nomeDoArquivo, conteudo, metadados, resultadoDaBusca);

                    break;
                case DiretorioEvidencia:
                    var diretorioSelecionado = arquivoSelecionado as DiretorioEvidencia;

                    var resultadoFiltradoPorDiretorio = Ambiente.ArquivosDoAmbiente
                        .Where(x => x.Diretorio == diretorioSelecionado.CaminhoDiretorio)
                        .ToList();

                    ExecucaoDaBuscaPorItem(arquivoEvidenciasFiltradas, resultadoDaBusca, resultadoFiltradoPorDiretorio, matchesDoRegex, palavraChave, token, nomeDoArquivo, conteudo, metadados);

                    MostrarResultados(nomeDoArquivo, conteudo, metadados, resultadoDaBusca);

                    break;

                default:
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Ambiente.ucProgressBar.FinalizarProgresso();
                    });
                    break;
            }
            

            
        }
        
        

        
    }

    /// <summary>
    /// Runs a literal search over the given files for each enabled field, adding matches to the
    /// shared set and writing that field's count into its label. Counts are kept per field, while
    /// the set holds each file once. For example, if "ata" is in the name of file A and in the
    /// content of files A and B, the name count is 1, the content count is 2 and the set holds 2
    /// files.
    /// </summary>
    private void ExecucaoDaBuscaPorItem(HashSet<ArquivoEvidencia> arquivoEvidenciasFiltradas, List<ArquivoEvidencia> arquivos, string palavraChave, CancellationToken? token, bool nomeDoArquivo, bool conteudo, bool metadados)
    {
        if (nomeDoArquivo)
        {
            int nomeDoArquivoCount = 0;

            Parallel.ForEach(arquivos, arquivo =>
            {
                if (token.HasValue)
                    token.Value.ThrowIfCancellationRequested();
                // IndexOf with OrdinalIgnoreCase is a case-insensitive substring test, so
                // "Relatorio.pdf" matches "RELAT".
                if (arquivo.Nome.IndexOf(palavraChave, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    lock (arquivoEvidenciasFiltradas)
                    {
                        // The counter is increased inside the same lock as the set insert, so
                        // concurrent iterations cannot lose an increment.
                        nomeDoArquivoCount++;
                        arquivoEvidenciasFiltradas.Add(arquivo);
                    }

                }
            });

            Application.Current.Dispatcher.Invoke(() =>
            {
                tbTotalNomeDeArquivo.Visibility = Visibility.Visible;
                tbTotalNomeDeArquivo.Text = Lang.Label("Encontrado_em_nomes_de_arquivos", nomeDoArquivoCount);

            });


        }

        if (conteudo)
        {
            int conteudoCount = 0;

            // The outer loop runs over index entries and the inner one over files, so the work
            // grows with entries times files. A file is counted once for each index entry whose
            // key equals its path and whose text contains the term.
            Parallel.ForEach(Ambiente.IndexacaoDosArquivos, indexacao =>
            {


                foreach (var arquivo in arquivos)
                {
                    // Checks for cancellation at every file-entry pair, so a cancel stops the scan
                    // quickly.
                    if (token.HasValue)
                        token.Value.ThrowIfCancellationRequested();

                    if (indexacao.Key == arquivo.Caminho && indexacao.Value.IndexOf(palavraChave, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        lock (arquivoEvidenciasFiltradas)
                        {
                            conteudoCount++;
                            arquivoEvidenciasFiltradas.Add(arquivo);
                        }
                    }
                }
            });

            Application.Current.Dispatcher.Invoke(() =>
            {
                tbTotalConteudo.Visibility = Visibility.Visible;
                tbTotalConteudo.Text = Lang.Label("Encontrado_em_conteudo_de_arquivos", conteudoCount);

            });

        }

        if (metadados)
        {
            int metadadosCount = 0;

            Parallel.ForEach(arquivos, arquivo =>
            {
                if (token.HasValue)
                    token.Value.ThrowIfCancellationRequested();
                // Only the text produced by MetaDados.ToString() is searched.
                if (arquivo.MetaDados.ToString().IndexOf(palavraChave, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    lock (arquivoEvidenciasFiltradas)
                    {
                        metadadosCount++;
                        arquivoEvidenciasFiltradas.Add(arquivo);
                    }
                }
            });

            Application.Current.Dispatcher.Invoke(() =>
            {
                tbTotalMetadados.Visibility = Visibility.Visible;
                tbTotalMetadados.Text = Lang.Label("Encontrado_em_metadados", metadadosCount);

            });

        }
        

        
    }

    /// <summary>
    /// Regex search over a file subset, done in two phases. First it gathers the distinct matches
    /// from each file's raw Conteudo. Then it searches each match as a literal in the names,
    /// indexed text and metadata of the same files, recording one row of per-field counts. For
    /// example, pattern \d{3} finding "123" and "456" gives two rows; if "123" is in one name and
    /// in the index text of four files, that row shows Nome 1 and Conteudo 4.
    /// </summary>
    private void ExecucaoDaBuscaPorItem(HashSet<ArquivoEvidencia> arquivoEvidenciasFiltradas, List<ResultadoDeBuscaEA> resultadoDaBusca, List<ArquivoEvidencia> arquivos, HashSet<string> matchesDoRegex, string palavraChave, CancellationToken? token, bool nomeDoArquivo, bool conteudo, bool metadados)
    {
        Parallel.ForEach(arquivos, arquivo =>
        {
            if (token.HasValue)
                token.Value.ThrowIfCancellationRequested();
            // Static Regex.Matches with default options is case-sensitive. It reads
            // arquivo.Conteudo, while the counting phase below searches the index text.
            foreach (Match match in Regex.Matches(arquivo.Conteudo, palavraChave))
            {
                lock (matchesDoRegex)
                    matchesDoRegex.Add(match.Value);
            }

        });

        // The set is enumerated only after the first loop has finished filling it, so it is not
        // modified while being read here.
        Parallel.ForEach(matchesDoRegex, match =>
        {
            if (token.HasValue)
                    token.Value.ThrowIfCancellationRequested();

            var resultadoFiltradoPorNomeDeArquivo = new List<ArquivoEvidencia>();
            var resultadoFiltradoPorConteudo = new List<ArquivoEvidencia>();
            var resultadoFiltradoPorMetadados = new List<ArquivoEvidencia>();

            // The lists start empty, so a field that is not selected reports 0 and adds nothing to
            // the union.
            if (nomeDoArquivo)
            {
                resultadoFiltradoPorNomeDeArquivo = arquivos
                                .Where(arquivo => arquivo.Nome.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0)
                                .ToList();

            }

            if (conteudo)
            {
                resultadoFiltradoPorConteudo = arquivos
                        .Where(arquivo => Ambiente.IndexacaoDosArquivos
                        .Any(x => x.Value.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0 && x.Key == arquivo.Caminho))
                        .ToList();
            }

            if (metadados)
            {
                resultadoFiltradoPorMetadados = arquivos
                            .Where(arquivo => arquivo.MetaDados.ToString().IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0)
                            .ToList();
            }

            // All three unions share one lock so the set gets no concurrent writers.
            lock (arquivoEvidenciasFiltradas)
            {
                arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorNomeDeArquivo);
                arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorConteudo);
                arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorMetadados);
            }



            var ResutladoEstatistico = new ResultadoDeBuscaEA()
            {
                Termo = match,
                Nome = resultadoFiltradoPorNomeDeArquivo.Count,
                Conteudo = resultadoFiltradoPorConteudo.Count,
                Metadados = resultadoFiltradoPorMetadados.Count
            };

            lock (resultadoDaBusca)
                resultadoDaBusca.Add(ResutladoEstatistico);

        });
    }

    /// <summary>
    /// Main entry for a search, started on a pool thread by BuscarAtravesDoBotao. It captures the
    /// sidebar state, then routes the search: item scope goes to BuscarNoItemSelecionado and file
    /// scope to BuscarNoArquivoSelecionado. Everything else runs here as an environment-wide search
    /// in text, regex or dictionary mode. Because it is async void, exceptions cannot reach its
    /// caller, so this try/catch is where errors and cancellations end up.
    /// </summary>
    public async void BuscarPelaPalavraChave(CancellationToken? token)
    {
        try
        {
            var palavraChave = string.Empty;

            var itemSelecionado = false;
            var nomeDoArquivo = false;
            var conteudo = false;
            var metadados = false;
            var arquivoSelecionado = false;
            var temArquivoSelecionado = false;
            var regex = false;
            var Dicionario = false;
            var Texto = false;

            // Captures every control value the worker code needs in one UI-thread call.
            Application.Current.Dispatcher.Invoke(() =>
            {
                palavraChave = tbSideBarPalavraChaveDaPesquisa.Text;

                if (rdbItemSelecionado.IsChecked == true)
                    itemSelecionado = true;

                if (ckNomeDoArquivo.IsChecked == true)
                    nomeDoArquivo = true;

                if (ckConteudo.IsChecked == true)
                    conteudo = true;

                if (ckMetadados.IsChecked == true)
                    metadados = true;

                if (rdbArquivoSelecionado.IsChecked == true)
                    arquivoSelecionado = true;

                if (Ambiente.dtDados.SelectedItem is not null)
                    temArquivoSelecionado = true;

                if (rdbRegex.IsChecked == true)
                    regex = true;

                if (rdbDicionario.IsChecked == true)
                    Dicionario = true;

                if (rdbTexto.IsChecked == true)
                    Texto = true;



            });

            // Returns only when the keyword is blank and the combo is empty. In dictionary mode
            // the keyword box is hidden and blank, but the combo holds dictionaries, so the search
            // goes on.
            if (StringExtensions.IsNullOrWhiteSpace(palavraChave) && cbSideBarCombinacoesRegexOuDicionario.Items.Count == 0)
                return;

            // Scope order: selected tree item first, then the selected file when a grid row
            // exists. File scope with no row shows the no-result message, and anything else
            // searches the whole environment.
            if (itemSelecionado)
                await Task.Run(() =>
                        BuscarNoItemSelecionado(palavraChave, token));
                

            else if (arquivoSelecionado && temArquivoSelecionado)
                await Task.Run(() =>
                        BuscarNoArquivoSelecionado(palavraChave));

            else if (arquivoSelecionado && !temArquivoSelecionado)
                Application.Current.Dispatcher.Invoke(() =>
                {

                    CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                });

            else
            {
                #region nomeDoArquivo ou Conteudo ou Metadados marcados!
                // At least one field must be checked. Otherwise the else branch asks the user to
                // pick one.
                if (nomeDoArquivo || conteudo || metadados)
                {

                    if (Texto)
                    {
                        // The return inside this lambda leaves only the lambda, so a blank keyword
                        // does not stop the work below.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (StringExtensions.IsNullOrWhiteSpace(tbSideBarPalavraChaveDaPesquisa.Text))
                                return;

                            Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                            Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
                        });

                        var arquivoEvidenciasFiltradas = new HashSet<ArquivoEvidencia>();

                        if (nomeDoArquivo)
                        {
                            int nomeDoArquivoCount = 0;

                            // Scans every environment file name in parallel. The Dispatcher.Invoke
                            // inside the loop refreshes the label once per file, so it shows a
                            // running count, and each iteration waits for the UI thread.
                            Parallel.ForEach(Ambiente.ArquivosDoAmbiente, arquivo =>
                            {

                                if (token.HasValue)
                                    token.Value.ThrowIfCancellationRequested();
                                if (arquivo.Nome.IndexOf(palavraChave, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    lock (arquivoEvidenciasFiltradas)
                                    {
                                        nomeDoArquivoCount++;
                                        arquivoEvidenciasFiltradas.Add(arquivo);
                                    }

                                }

                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    tbTotalNomeDeArquivo.Visibility = Visibility.Visible;
                                    tbTotalNomeDeArquivo.Text = Lang.Label("Encontrado_em_nomes_de_arquivos", nomeDoArquivoCount);

                                });

                            });


                        }

                        if (conteudo)
                        {
                            int conteudoCount = 0;

                            Parallel.ForEach(Ambiente.ArquivosDoAmbiente, arquivo =>
                            {

                                if (token.HasValue)
                                    token.Value.ThrowIfCancellationRequested();

                                // For each file, looks for an index entry whose key is the file's
                                // path and whose text contains the keyword. Any stops at the first
                                // such entry.
                                if (Ambiente.IndexacaoDosArquivos
                                .Any(x => x.Value.IndexOf(palavraChave, StringComparison.OrdinalIgnoreCase) >= 0 && x.Key == arquivo.Caminho))
                                {
                                    lock (arquivoEvidenciasFiltradas)
                                    {
                                        conteudoCount++;
                                        arquivoEvidenciasFiltradas.Add(arquivo);
                                    }

                                }

                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    tbTotalConteudo.Visibility = Visibility.Visible;
                                    tbTotalConteudo.Text = Lang.Label("Encontrado_em_conteudo_de_arquivos", conteudoCount);

                                });

                            });

                        }

                        if (metadados)
                        {
                            int metadadosCount = 0;

                            // Same pattern as above, applied to the text of each file's
                            // MetaDados.ToString().
                            Parallel.ForEach(Ambiente.ArquivosDoAmbiente, arquivo =>
                            {
                                if (token.HasValue)
                                    token.Value.ThrowIfCancellationRequested();
                                if (arquivo.MetaDados.ToString().IndexOf(palavraChave, StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    lock (arquivoEvidenciasFiltradas)
                                    {
                                        metadadosCount++;
                                        arquivoEvidenciasFiltradas.Add(arquivo);
                                    }
                                }

                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    tbTotalMetadados.Visibility = Visibility.Visible;
                                    tbTotalMetadados.Text = Lang.Label("Encontrado_em_metadados", metadadosCount);

                                });

                            });

                        }

                        // itemSelecionado is always false here, because item scope was sent
                        // elsewhere earlier. The test therefore depends only on whether the set is
                        // empty.
                        if (arquivoEvidenciasFiltradas.Count == 0 && !itemSelecionado)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Ambiente.ucProgressBar.FinalizarProgresso();
                                tbResultados.IsEnabled = false;
                                tbResultados.IsSelected = false;

                                CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                            });
                            return;
                        }

                        // MostrarResultados does its UI work through the dispatcher, so it can be
                        // called from this background task.
                        await Task.Run(() =>
                        {
                            MostrarResultados(nomeDoArquivo, conteudo, metadados, palavraChave, arquivoEvidenciasFiltradas);

                        });

                    }
                    else if (regex)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (StringExtensions.IsNullOrWhiteSpace(tbSideBarPalavraChaveDaPesquisa.Text))
                                return;

                            Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                            Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
                        });

                        var arquivoEvidenciasFiltradas = new HashSet<ArquivoEvidencia>();
                        var matchesDoRegex = new HashSet<string>();
                        var regexObj = new Regex(palavraChave, RegexOptions.IgnoreCase);
                        var resultadoDaBusca = new List<ResultadoDeBuscaEA>();

                        // The same two-phase regex search as the nine-argument
                        // ExecucaoDaBuscaPorItem, run over every file in the environment.
                        Parallel.ForEach(Ambiente.ArquivosDoAmbiente, arquivo =>
                        {
                            if (token.HasValue)
                                token.Value.ThrowIfCancellationRequested();
                            foreach (Match match in Regex.Matches(arquivo.Conteudo, palavraChave))
                            {
                                lock (matchesDoRegex)
                                    matchesDoRegex.Add(match.Value);
                            }

                        });

                        Parallel.ForEach(matchesDoRegex, match =>
                        {

                            if (token.HasValue)
                                token.Value.ThrowIfCancellationRequested();

                            var resultadoFiltradoPorNomeDeArquivo = new List<ArquivoEvidencia>();
                            var resultadoFiltradoPorConteudo = new List<ArquivoEvidencia>();
                            var resultadoFiltradoPorMetadados = new List<ArquivoEvidencia>();

                            if (nomeDoArquivo)
                            {
                                resultadoFiltradoPorNomeDeArquivo = Ambiente.ArquivosDoAmbiente
                                                .Where(arquivo => arquivo.Nome.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0)
                                                .ToList();

                            }

                            // The checks between the field scans let a cancel stop a term partway
                            // through, not only between terms.
                            token.Value.ThrowIfCancellationRequested();

                            if (conteudo)
                            {
                                resultadoFiltradoPorConteudo = Ambiente.ArquivosDoAmbiente
                                        .Where(arquivo => Ambiente.IndexacaoDosArquivos
                                        .Any(x => x.Value.IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0 && x.Key == arquivo.Caminho))
                                        .ToList();

                            }

                            token.Value.ThrowIfCancellationRequested();

                            if (metadados)
                            {
                                resultadoFiltradoPorMetadados = Ambiente.ArquivosDoAmbiente
                                            .Where(arquivo => arquivo.MetaDados.ToString().IndexOf(match, StringComparison.OrdinalIgnoreCase) >= 0)
                                            .ToList();
                            }

                            token.Value.ThrowIfCancellationRequested();

                            lock (arquivoEvidenciasFiltradas)
                            {
                                arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorNomeDeArquivo);
                                arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorConteudo);
                                arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorMetadados);
                                token.Value.ThrowIfCancellationRequested();
                            }



                            var ResutladoEstatistico = new ResultadoDeBuscaEA()
                            {
                                Termo = match,
                                Nome = resultadoFiltradoPorNomeDeArquivo.Count,
                                Conteudo = resultadoFiltradoPorConteudo.Count,
                                Metadados = resultadoFiltradoPorMetadados.Count
                            };

                            token.Value.ThrowIfCancellationRequested();

                            lock (resultadoDaBusca)
                                resultadoDaBusca.Add(ResutladoEstatistico);

                        });

                        // Can be empty even when rows exist. Matches come from raw Conteudo, while
                        // the counts search names, index text and metadata, so every row may show
                        // zeros.
                        if (arquivoEvidenciasFiltradas.Count == 0)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Ambiente.ucProgressBar.FinalizarProgresso();
                                tbResultados.IsEnabled = false;
                                tbResultados.IsSelected = false;

                                CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                            });
                            return;
                        }

                        await Task.Run(() =>
                        {
                            MostrarResultados(nomeDoArquivo, conteudo, metadados, resultadoDaBusca);

                        });
                    }
                    else if (Dicionario)
                    {
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (this.cbSideBarCombinacoesRegexOuDicionario.SelectedItem is null)
                                    return;


                                Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                                Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
                            });


                            // Empty default, so that with no selection the loop does nothing and
                            // MostrarResultados shows the no-result message.
                            Dicionario_EA dicionarioSelecionado = new Dicionario_EA() { Termos = new List<string>() };
                            var arquivoEvidenciasFiltradas = new HashSet<ArquivoEvidencia>();
                            var resultadoDaBusca = new List<ResultadoDeBuscaEA>();



                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                dicionarioSelecionado = (Dicionario_EA)this.cbSideBarCombinacoesRegexOuDicionario.SelectedItem ?? dicionarioSelecionado;
                            });


                            // For each term, searches the whole environment in each enabled field
                            // and adds a row even when all counts are 0. There is no empty check
                            // before display, because MostrarResultados handles the zero-row case
                            // itself.
                            Parallel.ForEach(dicionarioSelecionado.Termos.ToArray(), item =>
                            {

                                if (token.HasValue)
                                    token.Value.ThrowIfCancellationRequested();

                                var resultadoFiltradoPorNomeDeArquivo = new List<ArquivoEvidencia>();
                                var resultadoFiltradoPorConteudo = new List<ArquivoEvidencia>();
                                var resultadoFiltradoPorMetadados = new List<ArquivoEvidencia>();

                                if (nomeDoArquivo)
                                {
                                    resultadoFiltradoPorNomeDeArquivo = Ambiente.ArquivosDoAmbiente
                                    .Where(arquivo => arquivo.Nome.IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0)
                                    .ToList();
                                }

                                token.Value.ThrowIfCancellationRequested();

                                if (conteudo)
                                {
                                    resultadoFiltradoPorConteudo = Ambiente.ArquivosDoAmbiente
                                    .Where(arquivo => Ambiente.IndexacaoDosArquivos
                                    .Any(x => x.Value.IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0 && x.Key == arquivo.Caminho))
                                    .ToList();
                                }

                                token.Value.ThrowIfCancellationRequested();

                                if (metadados)
                                {
                                    resultadoFiltradoPorMetadados = Ambiente.ArquivosDoAmbiente
                                    .Where(arquivo => arquivo.MetaDados.ToString().IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0)
                                    .ToList();
                                }

                                token.Value.ThrowIfCancellationRequested();

                                lock (arquivoEvidenciasFiltradas)
                                {
                                    arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorNomeDeArquivo);
                                    arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorConteudo);
                                    arquivoEvidenciasFiltradas.UnionWith(resultadoFiltradoPorMetadados);
                                    token.Value.ThrowIfCancellationRequested();
                                }


                                var ResutladoEstatistico = new ResultadoDeBuscaEA()
                                {
                                    Termo = item,
                                    Nome = resultadoFiltradoPorNomeDeArquivo.Count,
                                    Conteudo = resultadoFiltradoPorConteudo.Count,
                                    Metadados = resultadoFiltradoPorMetadados.Count
                                };

                                token.Value.ThrowIfCancellationRequested();

                                lock (resultadoDaBusca)
                                    resultadoDaBusca.Add(ResutladoEstatistico);
                            });


                            await Task.Run(() =>
                            {

                                MostrarResultados(nomeDoArquivo, conteudo, metadados, resultadoDaBusca);

                            });
                        }
                    }

                }
                #endregion
                else // opcoes nao marcadas
                {
                    // Earlier branches handled every case where arquivoSelecionado is true, so
                    // this test always passes here. The warning is skipped while the explorer's
                    // splash screen is visible.
                    if (!arquivoSelecionado)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Ambiente.ucProgressBar.FinalizarProgresso();
                            if (Ambiente.UCSplash.Visibility == Visibility.Visible)
                                return;

                            CbMessageBox.Show(Lang.Message("Marque_pelo_menos_uma_opcao_de_abrangencia"));
                        });
                    }

                    // Clears the dictionary selection and hides the keyword box, returning the
                    // dictionary panel to its unselected state.
                    if (Dicionario)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            cbSideBarCombinacoesRegexOuDicionario.SelectedItem = null;
                            tbSideBarPalavraChaveDaPesquisa.Visibility = Visibility.Hidden;
                        });
                    }
                }
            }

        }
        catch (Exception ex)
        {
            // ThrowIfCancellationRequested inside Parallel.ForEach reaches this handler wrapped in
            // AggregateException. Whatever the exception type, a cancelled token is treated as a
            // user cancel and only closes the progress bar.
            if (CancelToken.Token.IsCancellationRequested)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.ucProgressBar.FinalizarProgresso();
                });
                return;
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            });
        }
    }

    /// <summary>
    /// Shows statistics rows in dtResultados. Null input returns without any UI change, and an
    /// empty list shows the no-result message. Otherwise each field's column is sized (65, 65, 75)
    /// when that field was searched, or collapsed to width 0, then the rows are bound and the
    /// results tab is selected.
    /// </summary>
    private void MostrarResultados(bool nomeDoArquivo, bool conteudo, bool metadados, List<ResultadoDeBuscaEA> resultadoDaBusca)
    {
        if (resultadoDaBusca is null)
            return;

        if (resultadoDaBusca.Count == 0)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Ambiente.ucProgressBar.FinalizarProgresso();
                tbResultados.IsEnabled = false;
                tbResultados.IsSelected = false;

                CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
            });

            return;
        }

        #region Mostrando resultados dos dados de busca

            
        // Width 0 hides a column without removing it, so cell clicks and MappingName lookups keep
        // working for the visible ones.
        if (nomeDoArquivo)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.dtcINome.Width = 65;
            });
        }
        else
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.dtcINome.Width = 0;
            });
        }

        if (conteudo)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.dtcIConteudo.Width = 65;
            });
        }
        else
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.dtcIConteudo.Width = 0;
            });
        }

        if (metadados)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.dtcIMetadado.Width = 75;
            });
        }
        else
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.dtcIMetadado.Width = 0;
            });
        }

        Application.Current.Dispatcher.Invoke(() =>
        {
            stkResultadoDeTexto.Visibility = Visibility.Hidden;
            dtResultados.Visibility = Visibility.Visible;
            dtResultados.ItemsSource = resultadoDaBusca;
            tbResultados.IsEnabled = true;
            tbResultados.IsSelected = true;
            // The UI thread sleeps 1250 ms here, so the progress bar stays up that long after the
            // grid is bound.
            Thread.Sleep(1250);
            Ambiente.ucProgressBar.FinalizarProgresso();

        });
        #endregion

    }

    /// <summary>
    /// Shows a literal search as a file list in the explorer's grid. A blank keyword or null set
    /// returns without touching the UI, and an empty set shows the no-result message. Otherwise it
    /// hides the count labels of fields that were not searched, writes the term and total, and
    /// binds a list copy of the distinct files.
    /// </summary>
    private void MostrarResultados(bool nomeDoArquivo, bool conteudo, bool metadados, string palavraChave, HashSet<ArquivoEvidencia> arquivoEvidenciasFiltradas)
    {
        if (StringExtensions.IsNullOrWhiteSpace(palavraChave) || arquivoEvidenciasFiltradas is null)
            return;

        if (arquivoEvidenciasFiltradas.Count == 0)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Ambiente.ucProgressBar.FinalizarProgresso();
                tbResultados.IsEnabled = false;
                tbResultados.IsSelected = false;

                CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
            });

            return;
        }
        #region Mostrando resultados
        Application.Current.Dispatcher.Invoke(() =>
        {
            Ambiente.grdDados.Visibility = Visibility.Visible;
            // Width 0 collapses the explorer's indexed-text pane, leaving room for the file list.
            Ambiente.grdcTextoIndexado.Width = new GridLength(0);
            tbResultados.IsEnabled = true;
            stkResultadoDeTexto.Visibility = Visibility.Visible;
            dtResultados.Visibility = Visibility.Hidden;

            if (!nomeDoArquivo)
                tbTotalNomeDeArquivo.Visibility = Visibility.Hidden;
            if (!conteudo)
                tbTotalConteudo.Visibility = Visibility.Hidden;
            if (!metadados)
                tbTotalMetadados.Visibility = Visibility.Hidden;

            tbPalavraPesquisada.Text = Lang.Label("Termo_pesquisado", palavraChave);
            // The total is the number of distinct files, not the sum of the per-field counts. A
            // file found in both name and content counts once.
            tbTotalDeResultados.Text = Lang.Label("Total_de_resultados_encontrados", arquivoEvidenciasFiltradas.Count);

            tbResultados.IsSelected = true;

            Ambiente.UCSplash.Visibility = Visibility.Hidden;

            Ambiente.dtDados.Visibility = Visibility.Visible;
            // Clearing first drops the old rows. ToList then binds a copy, so later changes to the
            // set do not change the grid.
            Ambiente.dtDados.ItemsSource = null;
            Ambiente.dtDados.ItemsSource = arquivoEvidenciasFiltradas.ToList();
            Ambiente.ucProgressBar.FinalizarProgresso();

        });
        #endregion
    }

    /// <summary>
    /// Reacts to a combo selection. In regex mode it copies the chosen pattern's Padrao into the
    /// keyword box, and the TextChanged handler then enables the search button. In dictionary mode
    /// the keyword box stays hidden, so the button is enabled directly. The cast throws if the
    /// selection is not an ItemDaPesquisaRegex; the calling event handler shows that message.
    /// </summary>
    public void BuscaComRegexOuDicionario()
    {
        if (this.rdbRegex.IsChecked == true && this.cbSideBarCombinacoesRegexOuDicionario.SelectedItem is not null)
        {
            tbSideBarPalavraChaveDaPesquisa.Visibility = Visibility.Visible;
            tbSideBarPalavraChaveDaPesquisa.Text = ((ItemDaPesquisaRegex)this.cbSideBarCombinacoesRegexOuDicionario.SelectedItem).Padrao;
        }
        else if (this.rdbDicionario.IsChecked == true && this.cbSideBarCombinacoesRegexOuDicionario.SelectedItem is Dicionario_EA)
        {
            btnBuscar.IsEnabled = true;
            tbSideBarPalavraChaveDaPesquisa.Visibility = Visibility.Hidden;
        }

        return;
    }

    /// <summary>
    /// Creates a new token source for each search, registers the cancel callback, clears the
    /// explorer's tabs unless the scope is the selected file, then runs BuscarPelaPalavraChave on
    /// the pool. That method is async void, so the task from Task.Run completes once it reaches its
    /// first pending await or returns. This await therefore does not wait for the whole search.
    /// </summary>
    private async void BuscarAtravesDoBotao()
    {
        try
        {
            CancelToken = new CancellationTokenSource();
            CancellationToken token = CancelToken.Token;
            token.Register(CancelarOperacao);

            if (rdbArquivoSelecionado.IsChecked == false)
                Ambiente.ZerarTabItems(true);
            await Task.Run(() => BuscarPelaPalavraChave(token));


        }
        catch (Exception ex)
        {
            if (CancelToken.Token.IsCancellationRequested)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.ucProgressBar.FinalizarProgresso();
                });
                return;
            }

            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Reruns the term of the clicked statistics cell. In file scope it searches the selected file.
    /// Otherwise it clears the explorer grid and lists the environment files containing the term:
    /// the Termo column uses every checked field, while each other column uses only its own field,
    /// and only when that field's checkbox is checked. It runs on the UI thread, so its
    /// Dispatcher.Invoke calls run inline.
    /// </summary>
    private void VisualizarResultadoDaCecula()
    {
        var itemSelecionado = (GridCellInfo)ItemSelecionado;
        var coluna = (GridTextColumn)itemSelecionado.Column;
        // The "as" cast yields null if the row is not a ResultadoDeBuscaEA.
        ResultadoDeBuscaEA ObjetoDaCelula = itemSelecionado.RowData as ResultadoDeBuscaEA;
        var arquivoEvidenciasFiltradas = new HashSet<ArquivoEvidencia>();
        PalavraParaBuscarItemSelecionadoDicionario = ObjetoDaCelula.Termo; 

        if (rdbArquivoSelecionado.IsChecked == false)
            Ambiente.ZerarTabItems(true);

        if (rdbArquivoSelecionado.IsChecked == true)
        {
            if (rdbArquivoSelecionado.IsChecked == true && Ambiente.dtDados.SelectedItem == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_arquivo_selecionado"));
                return;
            }

            BuscarNoArquivoSelecionado(ObjetoDaCelula.Termo);

            return;
        }
        else
        {
            Ambiente.dtDados.SelectedItem = null;
            Ambiente.dtDados.ItemsSource = null;
        }

        // MappingName is the ResultadoDeBuscaEA property bound to the column. For example,
        // clicking a Nome cell while ckNomeDoArquivo is unchecked leaves the set empty and shows
        // the no-result message.
        switch (coluna.MappingName)
        {
            case "Termo":
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                    Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
                });

                if (ckNomeDoArquivo.IsChecked == true)
                    arquivoEvidenciasFiltradas.UnionWith(Ambiente.ArquivosDoAmbiente
                            .Where(arquivo => arquivo.Nome.IndexOf(ObjetoDaCelula.Termo, StringComparison.OrdinalIgnoreCase) >= 0).ToList());

                if (ckConteudo.IsChecked == true)
                    arquivoEvidenciasFiltradas.UnionWith(Ambiente.ArquivosDoAmbiente
                            .Where(arquivo => Ambiente.IndexacaoDosArquivos
                            .Any(x => x.Value.IndexOf(ObjetoDaCelula.Termo, StringComparison.OrdinalIgnoreCase) >= 0 && x.Key == arquivo.Caminho))
                            .ToList());

                if (ckMetadados.IsChecked == true)
                    arquivoEvidenciasFiltradas.UnionWith(Ambiente.ArquivosDoAmbiente
                            .Where(arquivo => arquivo.MetaDados.ToString().IndexOf(ObjetoDaCelula.Termo, StringComparison.OrdinalIgnoreCase) >= 0)
                            .ToList());


                // The explorer's file preview is passed null before the new list is shown.
                Ambiente.VisualizacaoDoArquivo(null);

                if (arquivoEvidenciasFiltradas.Count == 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Ambiente.ucProgressBar.FinalizarProgresso();

                        CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                    });

                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.grdDados.Visibility = Visibility.Visible;
                    Ambiente.grdcTextoIndexado.Width = new GridLength(0);

                    Ambiente.dtDados.ItemsSource = arquivoEvidenciasFiltradas.ToList();
                    Ambiente.ucProgressBar.FinalizarProgresso();
                });


                break;

            case "Nome":
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                    Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
                });

                if (ckNomeDoArquivo.IsChecked == true)
                    arquivoEvidenciasFiltradas.UnionWith(Ambiente.ArquivosDoAmbiente
                            .Where(arquivo => arquivo.Nome.IndexOf(ObjetoDaCelula.Termo, StringComparison.OrdinalIgnoreCase) >= 0).ToList());



                Ambiente.VisualizacaoDoArquivo(null);

                Ambiente.grdcTextoIndexado.Width = new GridLength(0);


                if (arquivoEvidenciasFiltradas.Count == 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Ambiente.ucProgressBar.FinalizarProgresso();

                        CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                    });

                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.grdDados.Visibility = Visibility.Visible;
                    Ambiente.dtDados.ItemsSource = arquivoEvidenciasFiltradas.ToList();
                    Ambiente.ucProgressBar.FinalizarProgresso();
                });


                break;
            case "Conteudo":
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                    Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
                });

                if (ckConteudo.IsChecked == true)
                    arquivoEvidenciasFiltradas.UnionWith(Ambiente.ArquivosDoAmbiente
                            .Where(arquivo => Ambiente.IndexacaoDosArquivos
                            .Any(x => x.Value.IndexOf(ObjetoDaCelula.Termo, StringComparison.OrdinalIgnoreCase) >= 0 && x.Key == arquivo.Caminho))
                            .ToList());

                Ambiente.VisualizacaoDoArquivo(null);

                Ambiente.grdcTextoIndexado.Width = new GridLength(0);

                if (arquivoEvidenciasFiltradas.Count == 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Ambiente.ucProgressBar.FinalizarProgresso();

                        CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                    });

                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.grdDados.Visibility = Visibility.Visible;
                    Ambiente.dtDados.ItemsSource = arquivoEvidenciasFiltradas.ToList();
                    Ambiente.ucProgressBar.FinalizarProgresso();
                });

                break;

            case "Metadados":
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.ucProgressBar.InicializarProgressBar(Lang.Label("Pesquisando_TP"), 0, true);
                    Ambiente.ucProgressBar.MostrarBotaoCancelar(btnCancelar_Click);
                });

                if (ckMetadados.IsChecked == true)
                    arquivoEvidenciasFiltradas.UnionWith(Ambiente.ArquivosDoAmbiente
                            .Where(arquivo => arquivo.MetaDados.ToString().IndexOf(ObjetoDaCelula.Termo, StringComparison.OrdinalIgnoreCase) >= 0)
                            .ToList());

                Ambiente.VisualizacaoDoArquivo(null);

                Ambiente.grdcTextoIndexado.Width = new GridLength(0);

                if (arquivoEvidenciasFiltradas.Count == 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Ambiente.ucProgressBar.FinalizarProgresso();

                        CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                    });

                    return;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    Ambiente.grdDados.Visibility = Visibility.Visible;
                    Ambiente.dtDados.ItemsSource = arquivoEvidenciasFiltradas.ToList();
                    Ambiente.ucProgressBar.FinalizarProgresso();
                });

                break;

            default:
                break;

        }

        return;
    }

    /// <summary>
    /// Resets the sidebar to its defaults: text mode, all three fields and ckTodos checked, no
    /// scope radio checked, the search button and results tab disabled, and the combo hidden.
    /// Setting these properties raises the matching Checked and Unchecked handlers.
    /// </summary>
    public void LimparCampos()
    {
        cbSideBarCombinacoesRegexOuDicionario.Visibility = Visibility.Hidden;

        tbSideBarPalavraChaveDaPesquisa.Text = "";

        rdbTexto.IsChecked = true;
        rdbRegex.IsChecked = false;
        rdbDicionario.IsChecked = false;

        ckNomeDoArquivo.IsChecked = true;
        ckConteudo.IsChecked = true;
        ckMetadados.IsChecked = true;
        ckTodos.IsChecked = true;

        rdbArquivoSelecionado.IsChecked = false;
        rdbAmbiente.IsChecked = false;

        btnBuscar.IsEnabled = false;

        tbResultados.IsEnabled = false;
    }

    /// <summary>
    /// Sets the pause flag under TravaDePausa. btnCancelar_Click calls it before showing its
    /// confirmation dialog.
    /// </summary>
    private void PausarOperacao()
    {
        lock (TravaDePausa)
        {
            EstaPausado = true;
        }
    }

    private void RetomarOperacao()
    {
        lock (TravaDePausa)
        {
            EstaPausado = false;
        }
    }

    /// <summary>
    /// Registered on each search's token, so it runs on the thread that calls Cancel, here the UI
    /// thread in btnCancelar_Click. It clears the pause flag so the cancel button answers again. If
    /// the token is already cancelled when registered, the callback runs at once.
    /// </summary>
    private void CancelarOperacao()
    {
        RetomarOperacao();
    }

    #region Eventos

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {

    }

    private void cbSideBarCombinacoesRegexOuDicionario_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            BuscaComRegexOuDicionario();

        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Enables the search button whenever the box holds any character, whitespace included.
    /// </summary>
    private void tbSideBarPalavraChaveDaPesquisa_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (tbSideBarPalavraChaveDaPesquisa.Text.Count() > 0)
                btnBuscar.IsEnabled = true;
            else
                btnBuscar.IsEnabled = false;

        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    private void rdbTexto_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            // Returns while btnBuscar is still null, as happens if this handler fires before
            // InitializeComponent has set the named elements.
            if (btnBuscar is null)
                return;

            this.tbSideBarPalavraChaveDaPesquisa.Visibility = Visibility.Visible;
            this.btnBuscar.Visibility = Visibility.Visible;
            this.cbSideBarCombinacoesRegexOuDicionario.Visibility = Visibility.Hidden;
            

            MaterialDesignThemes.Wpf.HintAssist.SetHint(this.tbSideBarPalavraChaveDaPesquisa, Lang.Label("Pesquisar_Texto"));
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Switches the sidebar to regex mode: it shows the keyword box and the combo, sets both hints,
    /// then clears the combo and refills it with the regex groups.
    /// </summary>
    private void rdbRegex_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            this.tbSideBarPalavraChaveDaPesquisa.Visibility = Visibility.Visible;
            this.btnBuscar.Visibility = Visibility.Visible;
            var listaDeComboBoxItem = new List<ItemDaPesquisaRegex>();

            MaterialDesignThemes.Wpf.HintAssist.SetHint(this.cbSideBarCombinacoesRegexOuDicionario, Lang.Label("Biblioteca_de_Regex"));
            MaterialDesignThemes.Wpf.HintAssist.SetHint(this.tbSideBarPalavraChaveDaPesquisa, Lang.Label("Pesquisar_Regex"));
            this.cbSideBarCombinacoesRegexOuDicionario.Visibility = Visibility.Visible;

            // Set before filling, so any object item without its own content shows its Nome.
            this.cbSideBarCombinacoesRegexOuDicionario.DisplayMemberPath = "Nome";
            this.cbSideBarCombinacoesRegexOuDicionario.Items.Clear();

            GetRegex();

        }
        catch (Exception ex)
        {
            
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    private void rdbTexto_Unchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            tbSideBarPalavraChaveDaPesquisa.Text = "";
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    private void rdbRegex_Unchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            tbSideBarPalavraChaveDaPesquisa.Text = "";
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Switches to dictionary mode. The keyword box is hidden and the search button disabled until
    /// BuscaComRegexOuDicionario re-enables it after a dictionary is selected. The combo is then
    /// cleared and refilled.
    /// </summary>
    private void rdbDicionario_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            var listaDeComboBoxItem = new List<Dicionario_EA>();

            btnBuscar.IsEnabled = false;
            this.tbSideBarPalavraChaveDaPesquisa.Visibility = Visibility.Hidden;


            MaterialDesignThemes.Wpf.HintAssist.SetHint(this.cbSideBarCombinacoesRegexOuDicionario, Lang.Label("Dicionario"));
            MaterialDesignThemes.Wpf.HintAssist.SetHint(this.tbSideBarPalavraChaveDaPesquisa, Lang.Label("Pesquisar_Texto"));
            this.cbSideBarCombinacoesRegexOuDicionario.Visibility = Visibility.Visible;

            this.cbSideBarCombinacoesRegexOuDicionario.Items.Clear();

            GetDicionarios();
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Unchecking any single field unchecks ckTodos, so the "all" box never shows checked while a
    /// field is off.
    /// </summary>
    private void ckNomeDoArquivo_Unchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            ckTodos.IsChecked = false;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    private void ckConteudo_Unchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            ckTodos.IsChecked = false;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    private void ckMetadados_Unchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            ckTodos.IsChecked = false;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Sets the three field checkboxes to match the sender's checked state.
    /// </summary>
    private void ckTodos_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (((CheckBox)sender).IsChecked == true)
            {
                ckNomeDoArquivo.IsChecked = true;
                ckConteudo.IsChecked = true;
                ckMetadados.IsChecked = true;
            }
            else
            {
                ckNomeDoArquivo.IsChecked = false;
                ckConteudo.IsChecked = false;
                ckMetadados.IsChecked = false;
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// If the field checkboxes were disabled, which selected-file scope does, this re-enables them
    /// and checks all of them.
    /// </summary>
    private void rdbAmbiente_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            UltimoLocalDePesquisaSelecionado = "ambiente";
            if(ckNomeDoArquivo.IsEnabled == false)
            {
                ckNomeDoArquivo.IsChecked = true;
                ckConteudo.IsChecked = true;
                ckMetadados.IsChecked = true;
                ckTodos.IsChecked = true;
                ckNomeDoArquivo.IsEnabled = true;
                ckConteudo.IsEnabled = true;
                ckMetadados.IsEnabled = true;
                ckTodos.IsEnabled = true;
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro); 
        }
    }

    /// <summary>
    /// Re-enables the field checkboxes but leaves them unchecked, so the user must pick at least
    /// one field for an item search.
    /// </summary>
    private void rdbItemSelecionado_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            UltimoLocalDePesquisaSelecionado = "itemSelecionado";
            if (ckNomeDoArquivo.IsEnabled == false)
            {
                ckNomeDoArquivo.IsChecked = false;
                ckConteudo.IsChecked = false;
                ckMetadados.IsChecked = false;
                ckTodos.IsChecked = false;
                ckNomeDoArquivo.IsEnabled = true;
                ckConteudo.IsEnabled = true;
                ckMetadados.IsEnabled = true;
                ckTodos.IsEnabled = true;
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Selected-file search does not read the field checkboxes, so they are cleared and disabled.
    /// Nothing changes while rdbAmbiente is checked.
    /// </summary>
    private void rdbArquivoSelecionado_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (rdbAmbiente.IsChecked == true)
                return;

            ckNomeDoArquivo.IsChecked = false;
            ckConteudo.IsChecked = false;
            ckMetadados.IsChecked = false;
            ckTodos.IsChecked = false;
            ckNomeDoArquivo.IsEnabled = false;
            ckConteudo.IsEnabled = false;
            ckMetadados.IsEnabled = false;
            ckTodos.IsEnabled = false;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Reverses rdbArquivoSelecionado_Checked: enables the four field checkboxes and checks them.
    /// </summary>
    private void rdbArquivoSelecionado_Unchecked(object sender, RoutedEventArgs e)
    {
        try
        {
            ckNomeDoArquivo.IsEnabled = true;
            ckConteudo.IsEnabled = true;
            ckMetadados.IsEnabled = true;
            ckTodos.IsEnabled = true;

            ckNomeDoArquivo.IsChecked = true;
            ckConteudo.IsChecked = true;
            ckMetadados.IsChecked = true;
            ckTodos.IsChecked = true;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Starts the search without waiting for it (async void), then clears the explorer tabs unless
    /// the scope is the selected file.
    /// </summary>
    private void btnBuscar_Click(object sender, RoutedEventArgs e)
    {
        BuscarAtravesDoBotao();

        if (rdbArquivoSelecionado.IsChecked == false)
            Ambiente.ZerarTabItems(true);
    }

    private void lbResultado_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {



    }

    /// <summary>
    /// Handles only added cells. It stores the first added cell for later use by the context menu,
    /// then reruns its term at once.
    /// </summary>
    private async void dtResultados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
    {
        try
        {
            if (e.AddedItems.Count == 0)
                return;

            var itemSelecionado = e.AddedItems.FirstOrDefault() as GridCellInfo;
            ItemSelecionado = itemSelecionado;
            var coluna = itemSelecionado.Column;


            VisualizarResultadoDaCecula();

        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    private void dtResultados_CurrentCellActivated(object sender, CurrentCellActivatedEventArgs e)
    {

    }

    /// <summary>
    /// Sets the pause flag and asks for confirmation. Yes cancels the token, which fires
    /// CancelarOperacao and makes the pending ThrowIfCancellationRequested calls throw. No clears
    /// the flag again. While the dialog is open, further clicks return early.
    /// </summary>
    private void btnCancelar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (CancelToken is not null)
            {
                if (EstaPausado)
                    return;

                PausarOperacao();

                if (CbMessageBox.Show(Lang.Message("Gostaria_de_cancelar_a_busca"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                    CancelToken.Cancel();
                else
                    RetomarOperacao();
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Enter inside the search panel starts the same search as the button.
    /// </summary>
    private void svPesquisa_KeyUp(object sender, KeyEventArgs e)
    {
        try
        {
            if (e.Key == Key.Enter)
            {
                BuscarAtravesDoBotao();
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Reloads the combo's lists. GetRegex appends without clearing, while GetDicionarios clears
    /// only when at least one dictionary exists.
    /// </summary>
    private void cbSideBarCombinacoesRegexOuDicionario_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        try
        {
            if (rdbRegex.IsChecked == true)
                GetRegex();

            else if (rdbDicionario.IsChecked == true)
                GetDicionarios();
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }
    #endregion


    #region Menu de contexto do resultado da pesquisa de texto
    /// <summary>
    /// Builds and opens a context menu with two actions for the statistics grid: view the files for
    /// the selected cell, or send the selected terms to the database search.
    /// </summary>
    private void dtResultados_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        try
        {
            
            ContextMenu menu = ContextMenuHelper.CriarMenuDeContexto();
            menu.IsOpen = true;
            ContextMenuHelper.CriarItem(Lang.Label("Visualizar_arquivos"), menu, "Acao_Visualizar", Visualizar_Click, null);
                       
            menu.Items.Add(new Separator());

            ContextMenuHelper.CriarItem(Lang.Label("Pesquisar_no_banco"), menu, "PesquisaRapida_Board", PesquisaVisual_Click, null);
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Enter in the keyword box starts the search, then clears the explorer tabs unless the scope
    /// is the selected file.
    /// </summary>
    private void tbSideBarPalavraChaveDaPesquisa_KeyUp(object sender, KeyEventArgs e)
    {
        try
        {
            if (e.Key == Key.Enter)
            {
                BuscarAtravesDoBotao();
                if (rdbArquivoSelecionado.IsChecked == false)
                    Ambiente.ZerarTabItems(true);
            }


        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Reuses the cell stored by dtResultados_SelectionChanged, so it acts on the last cell
    /// selected.
    /// </summary>
    private void Visualizar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            VisualizarResultadoDaCecula();
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Opens the target-picker dialog as modal. On OK, it writes the Termo of each selected cell to
    /// a temporary .txt file named by a new GUID, one term per line, then opens PesquisaVisual with
    /// the chosen entity, attribute and file path. Two selected cells in the same row write that
    /// term twice.
    /// </summary>
    private void PesquisaVisual_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var TelaPesquisa = new EnviarParaPesquisa();

            TelaPesquisa.ShowDialog();

            if (TelaPesquisa.DialogResult == true)
            {
                var celulasSelecionadas = dtResultados.GetSelectedCells();
                System.Text.StringBuilder strResultados = new System.Text.StringBuilder();
                string nomeArquivo = Guid.NewGuid().ToString();
                string caminhoTxt = Path.Combine(Path.GetTempPath(), nomeArquivo + ".txt");
                // CreateText creates or empties the file, and its writer is closed at the end of
                // the using block, before WriteAllText fills the file. Writing while that writer
                // is still open would fail, because the writer holds the file.
                using (File.CreateText(caminhoTxt))
                {

                    foreach (GridCellInfo cell in celulasSelecionadas)
                    {
                        var item = (ResultadoDeBuscaEA)cell.RowData;
                        // Lines end with "\n", not Environment.NewLine.
                        strResultados.Append($"{item.Termo}\n");
                    }

                }

                File.WriteAllText(caminhoTxt, strResultados.ToString());

                new PesquisaVisual(TelaPesquisa.EntidadeModelo, TelaPesquisa.AtributoModelo, caminhoTxt).Show();
                return;

            }

        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }
    #endregion

}
