/*
 * Connects the board window's commands to the code that runs them and to their keyboard shortcuts.
 * Static RoutedCommand fields give each action one shared command object. CarregarEventosRoteados
 * adds one CommandBinding per command to this window's CommandBindings, pairing each command with
 * an ExecutedRoutedEventHandler, and then attaches KeyGestures to some of the commands. When a
 * button or key raises a command, WPF routes it from the focused element up to the window, and the
 * matching binding calls the handler. Bindings belong to the window instance, while gestures live
 * on the static commands.
 */
using System.ComponentModel;
using System.Windows.Input;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Interaction logic for AnaliseDeVinculos.xaml
/// </summary>
public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
{
    #region : Comandos :

    // The board's commands: the ribbon buttons (BotaoRibbonHelper.CriarBotao) and the shortcuts below run them.
    public static RoutedCommand btnAbrirArquivo = new RoutedCommand();
    /// <summary>
    /// Each field holds one command object that buttons, bindings and gestures match by reference.
    /// Because the fields are static, every window of this class shares them. The fields are not
    /// readonly, and CarregarEventosRoteados binds whatever object a field holds when it runs. If a
    /// field later received a new RoutedCommand, this window's binding and gestures would stay on
    /// the old object, while elements reading the field afterwards would get the new one.
    /// </summary>
    public static RoutedCommand btnAbrirDoBanco = new RoutedCommand();
    public static RoutedCommand btnAdicionarAoConjunto = new RoutedCommand();
    /// <summary>
    /// Field order has no effect at run time, because bindings and gestures are attached in
    /// CarregarEventosRoteados in its own order. btnAgrupamentoTemporal, like the layout commands
    /// bound near it, gets no KeyGesture. It can therefore be raised only by an element whose
    /// Command is this field, or by code that calls Execute.
    /// </summary>
    public static RoutedCommand btnAgrupamentoTemporal = new RoutedCommand();
    /// <summary>
    /// Two alignment groups have close names and separate handlers. btnAlinharAEsquerda,
    /// btnAlinharCentralizar, btnAlinharADireita, btnAlinharAcima, btnAlinharAoMeio and
    /// btnAlinharAbaixo each get a Ctrl+Shift gesture. btnAlinharEsquerda, btnAlinharDireita,
    /// btnAlinharAoCentro and btnAlinharPelaSelecao get none. A rename or a new shortcut must pick
    /// the intended group, because the names differ by only one or two letters.
    /// </summary>
    public static RoutedCommand btnAlinharADireita = new RoutedCommand();
    public static RoutedCommand btnAlinharAEsquerda = new RoutedCommand();
    public static RoutedCommand btnAlinharAbaixo = new RoutedCommand();
    public static RoutedCommand btnAlinharAcima = new RoutedCommand();
    public static RoutedCommand btnAlinharAoCentro = new RoutedCommand();
    public static RoutedCommand btnAlinharAoMeio = new RoutedCommand();
    public static RoutedCommand btnAlinharCentralizar = new RoutedCommand();
    public static RoutedCommand btnAlinharDireita = new RoutedCommand();
    public static RoutedCommand btnAlinharEsquerda = new RoutedCommand();
    public static RoutedCommand btnAlinharPelaSelecao = new RoutedCommand();
    /// <summary>
    /// btnAlterarIcone and btnAlterarImagemExibicao each have their own handler, separate from
    /// btnIcone's, and none of the three has a key gesture.
    /// </summary>
    public static RoutedCommand btnAlterarIcone = new RoutedCommand();
    public static RoutedCommand btnAlterarImagemExibicao = new RoutedCommand();
    public static RoutedCommand btnArvore = new RoutedCommand();
    public static RoutedCommand btnBloco = new RoutedCommand();
    public static RoutedCommand btnBlocoHorizontal = new RoutedCommand();
    public static RoutedCommand btnBlocoVertical = new RoutedCommand();
    /// <summary>
    /// The two btnBuscarSemelhantes commands are bound next to each other with separate handlers
    /// and no gesture. A binding line in CarregarEventosRoteados is indented one space more than
    /// its neighbours, which does not change its meaning.
    /// </summary>
    public static RoutedCommand btnBuscarSemelhantesBasesIntegradas = new RoutedCommand();
    public static RoutedCommand btnBuscarSemelhantesBoard = new RoutedCommand();
    public static RoutedCommand btnCaixaDeEvento = new RoutedCommand();
    public static RoutedCommand btnCentralidade = new RoutedCommand();
    public static RoutedCommand btnCheckin = new RoutedCommand();
    public static RoutedCommand btnCheckinNaBaseColab = new RoutedCommand();
    /// <summary>
    /// C# allows the accented letter in this identifier, and the handler name
    /// btnCheckinNoBancoTemporário_Executed repeats it exactly. A search or rename that drops the
    /// accent will miss both. Like btnCheckin and btnCheckinNaBaseColab, this command has no
    /// gesture.
    /// </summary>
    public static RoutedCommand btnCheckinNoBancoTemporário = new RoutedCommand();
    public static RoutedCommand btnCircular = new RoutedCommand();
    public static RoutedCommand btnCircularCheio = new RoutedCommand();
    public static RoutedCommand btnCircularCheioPorGrupos = new RoutedCommand();
    public static RoutedCommand btnCircularHierarquico = new RoutedCommand();
    public static RoutedCommand btnCircularPorGrupos = new RoutedCommand();
    /// <summary>
    /// The binding for this command names btnClicarOuArrastar_Execute, without the final "d" the
    /// other handlers use, and its shortcut is Ctrl+Space.
    /// </summary>
    public static RoutedCommand btnClicarOuArrastar = new RoutedCommand();
    public static RoutedCommand btnColar = new RoutedCommand();
    public static RoutedCommand btnConfigurarDistribuicao = new RoutedCommand();
    public static RoutedCommand btnConjuntos = new RoutedCommand();
    public static RoutedCommand btnCopiar = new RoutedCommand();
    public static RoutedCommand btnCopiarFormatacao = new RoutedCommand();
    /// <summary>
    /// Every Cor… command is bound to a handler whose name starts with Cpp instead of btn, for
    /// example btnCorFonte to CppCorFonte_Executed and btnCorOutline to
    /// CppCorOutlineEntidade_Executed. To find the handler, search for the name in the binding, not
    /// the field name. None of the Cor… commands has a key gesture.
    /// </summary>
    public static RoutedCommand btnCorCentroFormaGeometrica = new RoutedCommand();
    public static RoutedCommand btnCorContornoFormaGeometrica = new RoutedCommand();
    public static RoutedCommand btnCorDestaqueEntidade = new RoutedCommand();
    public static RoutedCommand btnCorFonte = new RoutedCommand();
    public static RoutedCommand btnCorFundoCaixaDeEvento = new RoutedCommand();
    public static RoutedCommand btnCorLigacao = new RoutedCommand();
    public static RoutedCommand btnCorLinhaCaixaDeEvento = new RoutedCommand();
    public static RoutedCommand btnCorLinhaDeTema = new RoutedCommand();
    public static RoutedCommand btnCorLinhaSetaLigacao = new RoutedCommand();
    public static RoutedCommand btnCorMonocromatica = new RoutedCommand();
    public static RoutedCommand btnCorOutline = new RoutedCommand();
    public static RoutedCommand btnCorPreenchimentoSetaLigacao = new RoutedCommand();
    /// <summary>
    /// Undo takes Ctrl+Z and redo takes Ctrl+Y, set near the end of CarregarEventosRoteados, and
    /// each command has its own handler.
    /// </summary>
    public static RoutedCommand btnDesfazerAcao = new RoutedCommand();
    public static RoutedCommand btnDeteccaoDeCliques = new RoutedCommand();
    public static RoutedCommand btnDeteccaoDeComunidades = new RoutedCommand();
    public static RoutedCommand btnDistribuirHorizontalmente = new RoutedCommand();
    public static RoutedCommand btnDistribuirVerticalmente = new RoutedCommand();
    public static RoutedCommand btnEditarSelecionado = new RoutedCommand();
    public static RoutedCommand btnEnriquecimentoDeDados = new RoutedCommand();
    /// <summary>
    /// btnEnviarParaGrafico, Mapa, NovoDiagrama, PadroesTemporais, ReconhecimentoDeDigitais and
    /// ReconhecimentoFacial are bound one after another, with no gestures. btnEnviarParaTras sorts
    /// among them by name but is bound and handled beside btnTrazerParaFrente.
    /// </summary>
    public static RoutedCommand btnEnviarParaGrafico = new RoutedCommand();
    public static RoutedCommand btnEnviarParaMapa = new RoutedCommand();
    public static RoutedCommand btnEnviarParaNovoDiagrama = new RoutedCommand();
    public static RoutedCommand btnEnviarParaPadroesTemporais = new RoutedCommand();
    public static RoutedCommand btnEnviarParaReconhecimentoDeDigitais = new RoutedCommand();
    public static RoutedCommand btnEnviarParaReconhecimentoFacial = new RoutedCommand();
    public static RoutedCommand btnEnviarParaTras = new RoutedCommand();
    /// <summary>
    /// Bound to the Escape key with no modifier, which KeyGesture accepts because Escape is not a
    /// letter or digit key.
    /// </summary>
    public static RoutedCommand btnEsc = new RoutedCommand();
    /// <summary>
    /// The four Espacar commands take Ctrl plus an arrow: Ctrl+Left and Ctrl+Up for Mais,
    /// Ctrl+Right and Ctrl+Down for Menos. Pressing the same arrows with Ctrl+Alt instead runs the
    /// Distribuir commands.
    /// </summary>
    public static RoutedCommand btnEspacarMaisNaHorizontal = new RoutedCommand();
    public static RoutedCommand btnEspacarMaisNaVertical = new RoutedCommand();
    public static RoutedCommand btnEspacarMenosNaHorizontal = new RoutedCommand();
    public static RoutedCommand btnEspacarMenosNaVertical = new RoutedCommand();
    /// <summary>
    /// Of the seven Etiqueta commands, only Negrito, Italico and Sublinhado get shortcuts (Alt+N,
    /// Alt+I, Alt+S). Tachado and the three label alignments run only through an element or code
    /// that raises them.
    /// </summary>
    public static RoutedCommand btnEtiquetaAlinharCentro = new RoutedCommand();
    public static RoutedCommand btnEtiquetaAlinharDireita = new RoutedCommand();
    public static RoutedCommand btnEtiquetaAlinharEsquerda = new RoutedCommand();
    public static RoutedCommand btnEtiquetaItalico = new RoutedCommand();
    public static RoutedCommand btnEtiquetaNegrito = new RoutedCommand();
    public static RoutedCommand btnEtiquetaSublinhado = new RoutedCommand();
    public static RoutedCommand btnEtiquetaTachado = new RoutedCommand();
    /// <summary>
    /// btnExplodir takes Ctrl+E.
    /// </summary>
    public static RoutedCommand btnExplodir = new RoutedCommand();
    public static RoutedCommand btnExportarImagem = new RoutedCommand();
    public static RoutedCommand btnExportarImagemAreaDeTransferencia = new RoutedCommand();
    /// <summary>
    /// btnFechar takes Alt+F4, so while the window's key routing reaches its bindings, that
    /// combination runs btnFechar_Executed.
    /// </summary>
    public static RoutedCommand btnFechar = new RoutedCommand();
    public static RoutedCommand btnFormaGeometrica = new RoutedCommand();
    public static RoutedCommand btnHierarquia = new RoutedCommand();
    public static RoutedCommand btnHistorico = new RoutedCommand();
    public static RoutedCommand btnHomofilia = new RoutedCommand();
    public static RoutedCommand btnHorizontal = new RoutedCommand();
    public static RoutedCommand btnHorizontalPorDataHora = new RoutedCommand();
    public static RoutedCommand btnIcone = new RoutedCommand();
    public static RoutedCommand btnIdentado = new RoutedCommand();
    /// <summary>
    /// btnIdentificarCaminho takes Ctrl+W, and it is the only command that uses the W key.
    /// </summary>
    public static RoutedCommand btnIdentificarCaminho = new RoutedCommand();
    public static RoutedCommand btnImportarDados = new RoutedCommand();
    public static RoutedCommand btnImprimir = new RoutedCommand();
    public static RoutedCommand btnInverterSelecao = new RoutedCommand();
    public static RoutedCommand btnLeque = new RoutedCommand();
    public static RoutedCommand btnLequeCompacto = new RoutedCommand();
    public static RoutedCommand btnLequeDelimitado = new RoutedCommand();
    public static RoutedCommand btnLinhaDeTema = new RoutedCommand();
    /// <summary>
    /// btnListarEntidadeseLigacoes takes F11 with no modifier, which is allowed because function
    /// keys need none.
    /// </summary>
    public static RoutedCommand btnListarEntidadeseLigacoes = new RoutedCommand();
    /// <summary>
    /// btnMenossDistanciaEntidade and btnMenossDistanciaLigacao are spelled with a double s, but
    /// their bindings name btnMenosDistanciaEntidade_Executed and btnMenosDistanciaLigacao_Executed
    /// with a single s. Renaming a field does not rename its handler, and the reverse is also true.
    /// None of the four distance commands has a gesture.
    /// </summary>
    public static RoutedCommand btnMaisDistanciaEntidade = new RoutedCommand();
    public static RoutedCommand btnMaisDistanciaLigacao = new RoutedCommand();
    public static RoutedCommand btnMapaMental = new RoutedCommand();
    public static RoutedCommand btnMenossDistanciaEntidade = new RoutedCommand();
    public static RoutedCommand btnMenossDistanciaLigacao = new RoutedCommand();
    /// <summary>
    /// The two merge commands share the M key and differ only by Shift: Ctrl+M runs
    /// btnMesclarNoBoard, and Ctrl+Shift+M runs btnMesclarNoBanco.
    /// </summary>
    public static RoutedCommand btnMesclarNoBanco = new RoutedCommand();
    public static RoutedCommand btnMesclarNoBoard = new RoutedCommand();
    public static RoutedCommand btnMetricas = new RoutedCommand();
    /// <summary>
    /// The eight Movimentar commands take the bare arrow keys (the plain ones) and Shift plus an
    /// arrow (the Mais ones).
    /// </summary>
    public static RoutedCommand btnMovimentarMaisParaBaixo = new RoutedCommand();
    public static RoutedCommand btnMovimentarMaisParaCima = new RoutedCommand();
    public static RoutedCommand btnMovimentarMaisParaDireita = new RoutedCommand();
    public static RoutedCommand btnMovimentarMaisParaEsquerda = new RoutedCommand();
    public static RoutedCommand btnMovimentarParaBaixo = new RoutedCommand();
    public static RoutedCommand btnMovimentarParaCima = new RoutedCommand();
    public static RoutedCommand btnMovimentarParaDireita = new RoutedCommand();
    public static RoutedCommand btnMovimentarParaEsquerda = new RoutedCommand();
    public static RoutedCommand btnNovo = new RoutedCommand();
    public static RoutedCommand btnNucleoCentralEPeriferias = new RoutedCommand();
    /// <summary>
    /// Among the Pesquisa commands, only btnPesquisaRapidaNoBoard has a shortcut (Ctrl+F), and each
    /// of the others has only its binding.
    /// </summary>
    public static RoutedCommand btnPesquisaEmArquivos = new RoutedCommand();
    public static RoutedCommand btnPesquisaRapidaNoBancoDeDados = new RoutedCommand();
    public static RoutedCommand btnPesquisaRapidaNoBoard = new RoutedCommand();
    public static RoutedCommand btnPesquisaVisual = new RoutedCommand();
    public static RoutedCommand btnPesquisaVisualPontuada = new RoutedCommand();
    public static RoutedCommand btnPesquisaWeb = new RoutedCommand();
    public static RoutedCommand btnPesquisaWebServices = new RoutedCommand();
    public static RoutedCommand btnPredicaoDeLigacoes = new RoutedCommand();
    public static RoutedCommand btnRecortar = new RoutedCommand();
    public static RoutedCommand btnRefazerAcao = new RoutedCommand();
    public static RoutedCommand btnRelatorioWord = new RoutedCommand();
    /// <summary>
    /// btnRemover takes Delete with no modifier, which KeyGesture accepts because Delete is not a
    /// letter or digit key.
    /// </summary>
    public static RoutedCommand btnRemover = new RoutedCommand();
    /// <summary>
    /// btnRemoverDestaqueEntidade has its own handler, separate from the five btnRemoverSelecao
    /// commands. None of these six has a gesture.
    /// </summary>
    public static RoutedCommand btnRemoverDestaqueEntidade = new RoutedCommand();
    public static RoutedCommand btnRemoverSelecaoEntidadesPorTipo = new RoutedCommand();
    public static RoutedCommand btnRemoverSelecaoLigacoesPorTipo = new RoutedCommand();
    public static RoutedCommand btnRemoverSelecaoTodasEntidades = new RoutedCommand();
    public static RoutedCommand btnRemoverSelecaoTodasLigacoes = new RoutedCommand();
    public static RoutedCommand btnRemoverSelecaoTudo = new RoutedCommand();
    public static RoutedCommand btnRestaurarPadraoVisualEntidade = new RoutedCommand();
    public static RoutedCommand btnRestaurarPadraoVisualLigacao = new RoutedCommand();
    /// <summary>
    /// The file saves and the database saves form parallel shortcut pairs. Ctrl+S and F12 run
    /// btnSalvarArquivo and btnSalvarArquivoComo. Ctrl+Shift+S and Shift+F12 run btnSalvarNoBanco
    /// and btnSalvarNoBancoComo.
    /// </summary>
    public static RoutedCommand btnSalvarArquivo = new RoutedCommand();
    public static RoutedCommand btnSalvarArquivoComo = new RoutedCommand();
    public static RoutedCommand btnSalvarNoBanco = new RoutedCommand();
    public static RoutedCommand btnSalvarNoBancoComo = new RoutedCommand();
    public static RoutedCommand btnSelecaoComParametros = new RoutedCommand();
    public static RoutedCommand btnSelecionarEntidadesPorTipo = new RoutedCommand();
    /// <summary>
    /// The field is spelled Ligacaos, and its handler btnSelecionarLigacaosPorTipo_Executed uses
    /// the same spelling. A rename must change both to keep the binding compiling.
    /// </summary>
    public static RoutedCommand btnSelecionarLigacaosPorTipo = new RoutedCommand();
    public static RoutedCommand btnSelecionarLigacoesDasEntidades = new RoutedCommand();
    public static RoutedCommand btnSelecionarLigacoesEEntidadesLigadas = new RoutedCommand();
    public static RoutedCommand btnSelecionarLigacoesEntreEntidades = new RoutedCommand();
    public static RoutedCommand btnSelecionarTodasEntidades = new RoutedCommand();
    public static RoutedCommand btnSelecionarTodasLigacoes = new RoutedCommand();
    public static RoutedCommand btnSelecionarTudo = new RoutedCommand();
    public static RoutedCommand btnSelecionarVizinhosEmComum = new RoutedCommand();
    public static RoutedCommand btnSelecionarVizinhosEmComumCompleto = new RoutedCommand();
    public static RoutedCommand btnTrazerParaFrente = new RoutedCommand();
    public static RoutedCommand btnVertical = new RoutedCommand();
    public static RoutedCommand btnVerticalPorGrupos = new RoutedCommand();
    /// <summary>
    /// The five zoom commands carry the Atalho suffix, but their bindings name handlers without it,
    /// ending in _Click: btnZoomMais_Click, btnZoomMenos_Click, btnZoom100_Click, btnZoomAll_Click
    /// and btnZoomSelecao_Click. ExecutedRoutedEventHandler accepts any method whose second
    /// parameter is ExecutedRoutedEventArgs or a base type such as RoutedEventArgs. A method with a
    /// button Click signature therefore also fits.
    /// </summary>
    public static RoutedCommand btnZoom100Atalho = new RoutedCommand();
    public static RoutedCommand btnZoomAllAtalho = new RoutedCommand();
    public static RoutedCommand btnZoomMaisAtalho = new RoutedCommand();
    public static RoutedCommand btnZoomMenosAtalho = new RoutedCommand();
    public static RoutedCommand btnZoomSelecionadosAtalho = new RoutedCommand();

    #endregion

    #region : Inicializadores :

    /// <summary>
    /// Registers, for this window, one CommandBinding per command together with its
    /// ExecutedRoutedEventHandler, and then adds KeyGestures to the shared static commands. Until
    /// it runs, these commands have no binding on this window, so an element whose Command is one
    /// of them finds no handler in its route and reports it cannot execute. The bindings go into
    /// this instance's CommandBindings, but the gestures are added to collections on the static
    /// commands. Each call therefore adds to gesture lists that all windows of this class share.
    /// </summary>
    private void CarregarEventosRoteados()
    {
        // adiciona o evento roteado para o controle do board
        CommandBindings.Add(
            new CommandBinding(
                btnNovo,
                new ExecutedRoutedEventHandler(btnNovo_Executed)));

        // A key gesture triggers a command only when a CommandBinding for that command is on the
        // route from the focused element, so each shortcut set below needs its binding here to
        // work. The file commands are bound first: new, open, save and save as.
        CommandBindings.Add(
            new CommandBinding(
                btnAbrirArquivo,
                new ExecutedRoutedEventHandler(btnAbrirArquivo_Executed)));

        CommandBindings.Add(
            new CommandBinding(
                btnSalvarArquivo,
                new ExecutedRoutedEventHandler(btnSalvarArquivo_Executed)));

        CommandBindings.Add(
            new CommandBinding(
                btnSalvarArquivoComo,
                new ExecutedRoutedEventHandler(btnSalvarArquivoComo_Executed)));

        // Copy, paste and cut take the standard Ctrl+C, Ctrl+V and Ctrl+X. btnCopiarFormatacao is
        // bound in this group but has no shortcut.
        CommandBindings.Add(
            new CommandBinding(
                btnColar,
                new ExecutedRoutedEventHandler(btnColar_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCopiar,
               new ExecutedRoutedEventHandler(btnCopiar_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRecortar,
               new ExecutedRoutedEventHandler(btnRecortar_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCopiarFormatacao,
               new ExecutedRoutedEventHandler(btnCopiarFormatacao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRemover,
               new ExecutedRoutedEventHandler(btnRemover_Executed)));

        // Escape and Delete, bound here, are two of the shortcuts set without any modifier key.
        CommandBindings.Add(
           new CommandBinding(
               btnEsc,
               new ExecutedRoutedEventHandler(btnEsc_Executed)));

        // The handler's name ends in _Execute rather than _Executed, and the binding depends on
        // that exact spelling.
        CommandBindings.Add(
           new CommandBinding(
               btnClicarOuArrastar,
               new ExecutedRoutedEventHandler(btnClicarOuArrastar_Execute)));

        // Each zoom binding points at a _Click handler rather than an _Executed one, which works
        // because the delegate accepts handlers whose second parameter is a base type of
        // ExecutedRoutedEventArgs.
        CommandBindings.Add(
           new CommandBinding(
               btnZoomMaisAtalho,
               new ExecutedRoutedEventHandler(btnZoomMais_Click)));

        CommandBindings.Add(
           new CommandBinding(
               btnZoomMenosAtalho,
               new ExecutedRoutedEventHandler(btnZoomMenos_Click)));

        CommandBindings.Add(
           new CommandBinding(
               btnZoom100Atalho,
               new ExecutedRoutedEventHandler(btnZoom100_Click)));

        CommandBindings.Add(
           new CommandBinding(
               btnZoomAllAtalho,
               new ExecutedRoutedEventHandler(btnZoomAll_Click)));

        CommandBindings.Add(
           new CommandBinding(
               btnZoomSelecionadosAtalho,
               new ExecutedRoutedEventHandler(btnZoomSelecao_Click)));

        // The font colour command starts the Cpp handler pattern that the later colour bindings
        // follow.
        CommandBindings.Add(
           new CommandBinding(
               btnCorFonte,
               new ExecutedRoutedEventHandler(CppCorFonte_Executed)));

        // The Etiqueta bindings are indented one step less than their neighbours, which changes
        // nothing at run time.
        CommandBindings.Add(
        new CommandBinding(
            btnEtiquetaNegrito,
            new ExecutedRoutedEventHandler(btnEtiquetaNegrito_Executed)));

        CommandBindings.Add(
        new CommandBinding(
            btnEtiquetaItalico,
            new ExecutedRoutedEventHandler(btnEtiquetaItalico_Executed)));

        CommandBindings.Add(
            new CommandBinding(
                btnEtiquetaSublinhado,
                new ExecutedRoutedEventHandler(btnEtiquetaSublinhado_Executed)));

        CommandBindings.Add(
        new CommandBinding(
            btnEtiquetaTachado,
            new ExecutedRoutedEventHandler(btnEtiquetaTachado_Executed)));

        CommandBindings.Add(
        new CommandBinding(
            btnEtiquetaAlinharEsquerda,
            new ExecutedRoutedEventHandler(btnEtiquetaAlinharEsquerda_Executed)));

        CommandBindings.Add(
        new CommandBinding(
            btnEtiquetaAlinharCentro,
            new ExecutedRoutedEventHandler(btnEtiquetaAlinharCentro_Executed)));

        CommandBindings.Add(
        new CommandBinding(
            btnEtiquetaAlinharDireita,
            new ExecutedRoutedEventHandler(btnEtiquetaAlinharDireita_Executed)));

        // Image export, clipboard export, the Word report, printing and data import are bound
        // here. Of these, only printing (Ctrl+P) and import (Ctrl+I) have shortcuts.
        CommandBindings.Add(
           new CommandBinding(
               btnExportarImagem,
               new ExecutedRoutedEventHandler(btnExportarImagem_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnExportarImagemAreaDeTransferencia,
               new ExecutedRoutedEventHandler(btnExportarImagemAreaDeTransferencia_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRelatorioWord,
               new ExecutedRoutedEventHandler(btnRelatorioWord_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnImprimir,
               new ExecutedRoutedEventHandler(btnImprimir_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnImportarDados,
               new ExecutedRoutedEventHandler(btnImportarDados_Executed)));

        // The database commands use Ctrl+Shift variants of the file shortcuts: Ctrl+Shift+O and
        // Ctrl+Shift+S. The three check-in commands bound after them have no shortcuts.
        CommandBindings.Add(
           new CommandBinding(
               btnAbrirDoBanco,
               new ExecutedRoutedEventHandler(btnAbrirDoBanco_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSalvarNoBanco,
               new ExecutedRoutedEventHandler(btnSalvarNoBanco_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSalvarNoBancoComo,
               new ExecutedRoutedEventHandler(btnSalvarNoBancoComo_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCheckin,
               new ExecutedRoutedEventHandler(btnCheckin_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCheckinNoBancoTemporário,
               new ExecutedRoutedEventHandler(btnCheckinNoBancoTemporário_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCheckinNaBaseColab,
               new ExecutedRoutedEventHandler(btnCheckinNaBaseColab_Executed)));

        // From btnConfigurarDistribuicao through btnAgrupamentoTemporal, the layout commands are
        // bound in a run, and none receives a KeyGesture below.
        CommandBindings.Add(
           new CommandBinding(
               btnConfigurarDistribuicao,
               new ExecutedRoutedEventHandler(btnConfigurarDistribuicao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnLeque,
               new ExecutedRoutedEventHandler(btnLeque_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnLequeDelimitado,
               new ExecutedRoutedEventHandler(btnLequeDelimitado_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnLequeCompacto,
               new ExecutedRoutedEventHandler(btnLequeCompacto_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCircular,
               new ExecutedRoutedEventHandler(btnCircular_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCircularPorGrupos,
               new ExecutedRoutedEventHandler(btnCircularPorGrupos_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCircularCheio,
               new ExecutedRoutedEventHandler(btnCircularCheio_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCircularCheioPorGrupos,
               new ExecutedRoutedEventHandler(btnCircularCheioPorGrupos_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCircularHierarquico,
               new ExecutedRoutedEventHandler(btnCircularHierarquico_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnArvore,
               new ExecutedRoutedEventHandler(btnArvore_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnHierarquia,
               new ExecutedRoutedEventHandler(btnHierarquia_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnIdentado,
               new ExecutedRoutedEventHandler(btnIdentado_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMapaMental,
               new ExecutedRoutedEventHandler(btnMapaMental_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnBloco,
               new ExecutedRoutedEventHandler(btnBloco_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnBlocoHorizontal,
               new ExecutedRoutedEventHandler(btnBlocoHorizontal_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnBlocoVertical,
               new ExecutedRoutedEventHandler(btnBlocoVertical_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnVertical,
               new ExecutedRoutedEventHandler(btnVertical_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnVerticalPorGrupos,
               new ExecutedRoutedEventHandler(btnVerticalPorGrupos_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnHorizontal,
               new ExecutedRoutedEventHandler(btnHorizontal_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnHorizontalPorDataHora,
               new ExecutedRoutedEventHandler(btnHorizontalPorDataHora_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAgrupamentoTemporal,
               new ExecutedRoutedEventHandler(btnAgrupamentoTemporal_Executed)));

        // Bring-to-front and send-to-back are bound as a pair with separate handlers and no
        // shortcuts.
        CommandBindings.Add(
           new CommandBinding(
               btnTrazerParaFrente,
               new ExecutedRoutedEventHandler(btnTrazerParaFrente_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEnviarParaTras,
               new ExecutedRoutedEventHandler(btnEnviarParaTras_Executed)));

        // Only the Ctrl+Shift alignment group has shortcuts. Four use arrows, and two use letters
        // (C and V), which do not collide with copy and paste. KeyGesture requires the pressed
        // modifiers to equal its own exactly, so Ctrl+Shift+C never matches the Ctrl+C gesture.
        CommandBindings.Add(
           new CommandBinding(
               btnAlinharAEsquerda,
               new ExecutedRoutedEventHandler(btnAlinharAEsquerda_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlinharCentralizar,
               new ExecutedRoutedEventHandler(btnAlinharCentralizar_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlinharADireita,
               new ExecutedRoutedEventHandler(btnAlinharADireita_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlinharAcima,
               new ExecutedRoutedEventHandler(btnAlinharAcima_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlinharAoMeio,
               new ExecutedRoutedEventHandler(btnAlinharAoMeio_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlinharAbaixo,
               new ExecutedRoutedEventHandler(btnAlinharAbaixo_Executed)));

        // The Distribuir and Espacar commands are bound in horizontal then vertical order, and
        // their shortcuts are Ctrl or Ctrl+Alt plus an arrow.
        CommandBindings.Add(
           new CommandBinding(
               btnDistribuirHorizontalmente,
               new ExecutedRoutedEventHandler(btnDistribuirHorizontalmente_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEspacarMaisNaHorizontal,
               new ExecutedRoutedEventHandler(btnEspacarMaisNaHorizontal_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEspacarMenosNaHorizontal,
               new ExecutedRoutedEventHandler(btnEspacarMenosNaHorizontal_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnDistribuirVerticalmente,
               new ExecutedRoutedEventHandler(btnDistribuirVerticalmente_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEspacarMaisNaVertical,
               new ExecutedRoutedEventHandler(btnEspacarMaisNaVertical_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEspacarMenosNaVertical,
               new ExecutedRoutedEventHandler(btnEspacarMenosNaVertical_Executed)));

        // This second alignment group gets no gestures, so its four commands run only through
        // elements or code.
        CommandBindings.Add(
           new CommandBinding(
               btnAlinharEsquerda,
               new ExecutedRoutedEventHandler(btnAlinharEsquerda_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlinharDireita,
               new ExecutedRoutedEventHandler(btnAlinharDireita_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlinharAoCentro,
               new ExecutedRoutedEventHandler(btnAlinharAoCentro_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlinharPelaSelecao,
               new ExecutedRoutedEventHandler(btnAlinharPelaSelecao_Executed)));

        // The movement commands use the bare arrows and Shift plus an arrow. Each arrow thus
        // serves up to five commands, told apart only by the exact modifier set.
        CommandBindings.Add(
           new CommandBinding(
               btnMovimentarParaEsquerda,
               new ExecutedRoutedEventHandler(btnMovimentarParaEsquerda_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMovimentarParaDireita,
               new ExecutedRoutedEventHandler(btnMovimentarParaDireita_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMovimentarParaCima,
               new ExecutedRoutedEventHandler(btnMovimentarParaCima_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMovimentarParaBaixo,
               new ExecutedRoutedEventHandler(btnMovimentarParaBaixo_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMovimentarMaisParaEsquerda,
               new ExecutedRoutedEventHandler(btnMovimentarMaisParaEsquerda_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMovimentarMaisParaDireita,
               new ExecutedRoutedEventHandler(btnMovimentarMaisParaDireita_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMovimentarMaisParaCima,
               new ExecutedRoutedEventHandler(btnMovimentarMaisParaCima_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMovimentarMaisParaBaixo,
               new ExecutedRoutedEventHandler(btnMovimentarMaisParaBaixo_Executed)));

        // Explode and the selection commands follow. Only btnExplodir and the three "select all"
        // variants have shortcuts.
        CommandBindings.Add(
           new CommandBinding(
               btnExplodir,
               new ExecutedRoutedEventHandler(btnExplodir_Executed)));

        // The A key carries three distinct commands: Ctrl+A for btnSelecionarTudo, Ctrl+Shift+A
        // for btnSelecionarTodasEntidades and Ctrl+Alt+A for btnSelecionarTodasLigacoes.
        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarTudo,
               new ExecutedRoutedEventHandler(btnSelecionarTudo_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarTodasEntidades,
               new ExecutedRoutedEventHandler(btnSelecionarTodasEntidades_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarTodasLigacoes,
               new ExecutedRoutedEventHandler(btnSelecionarTodasLigacoes_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarEntidadesPorTipo,
               new ExecutedRoutedEventHandler(btnSelecionarEntidadesPorTipo_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarLigacaosPorTipo,
               new ExecutedRoutedEventHandler(btnSelecionarLigacaosPorTipo_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnInverterSelecao,
               new ExecutedRoutedEventHandler(btnInverterSelecao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarLigacoesDasEntidades,
               new ExecutedRoutedEventHandler(btnSelecionarLigacoesDasEntidades_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarLigacoesEEntidadesLigadas,
               new ExecutedRoutedEventHandler(btnSelecionarLigacoesEEntidadesLigadas_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarLigacoesEntreEntidades,
               new ExecutedRoutedEventHandler(btnSelecionarLigacoesEntreEntidades_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarVizinhosEmComum,
               new ExecutedRoutedEventHandler(btnSelecionarVizinhosEmComum_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecionarVizinhosEmComumCompleto,
               new ExecutedRoutedEventHandler(btnSelecionarVizinhosEmComumCompleto_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnSelecaoComParametros,
               new ExecutedRoutedEventHandler(btnSelecaoComParametros_Executed)));

        // The five btnRemoverSelecao bindings have no shortcuts.
        CommandBindings.Add(
           new CommandBinding(
               btnRemoverSelecaoTudo,
               new ExecutedRoutedEventHandler(btnRemoverSelecaoTudo_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRemoverSelecaoTodasEntidades,
               new ExecutedRoutedEventHandler(btnRemoverSelecaoTodasEntidades_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRemoverSelecaoTodasLigacoes,
               new ExecutedRoutedEventHandler(btnRemoverSelecaoTodasLigacoes_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRemoverSelecaoEntidadesPorTipo,
               new ExecutedRoutedEventHandler(btnRemoverSelecaoEntidadesPorTipo_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRemoverSelecaoLigacoesPorTipo,
               new ExecutedRoutedEventHandler(btnRemoverSelecaoLigacoesPorTipo_Executed)));

        // btnListarEntidadeseLigacoes is bound here, and F11 is attached to it below.
        CommandBindings.Add(
           new CommandBinding(
               btnListarEntidadeseLigacoes,
               new ExecutedRoutedEventHandler(btnListarEntidadeseLigacoes_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnHistorico,
               new ExecutedRoutedEventHandler(btnHistorico_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnIdentificarCaminho,
               new ExecutedRoutedEventHandler(btnIdentificarCaminho_Executed)));

        // The two merge bindings share the M key, separated by Shift in the gestures below.
        CommandBindings.Add(
           new CommandBinding(
               btnMesclarNoBoard,
               new ExecutedRoutedEventHandler(btnMesclarNoBoard_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMesclarNoBanco,
               new ExecutedRoutedEventHandler(btnMesclarNoBanco_Executed)));

         CommandBindings.Add(
           new CommandBinding(
               btnBuscarSemelhantesBoard,
               new ExecutedRoutedEventHandler(btnBuscarSemelhantesBoard_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnBuscarSemelhantesBasesIntegradas,
               new ExecutedRoutedEventHandler(btnBuscarSemelhantesBasesIntegradas_Executed)));

        // The EnviarPara… commands are bound next, and none of them has a shortcut.
        CommandBindings.Add(
           new CommandBinding(
               btnEnviarParaNovoDiagrama,
               new ExecutedRoutedEventHandler(btnEnviarParaNovoDiagrama_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEnviarParaMapa,
               new ExecutedRoutedEventHandler(btnEnviarParaMapa_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEnviarParaGrafico,
               new ExecutedRoutedEventHandler(btnEnviarParaGrafico_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEnviarParaPadroesTemporais,
               new ExecutedRoutedEventHandler(btnEnviarParaPadroesTemporais_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEnviarParaReconhecimentoFacial,
               new ExecutedRoutedEventHandler(btnEnviarParaReconhecimentoFacial_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEnviarParaReconhecimentoDeDigitais,
               new ExecutedRoutedEventHandler(btnEnviarParaReconhecimentoDeDigitais_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAdicionarAoConjunto,
               new ExecutedRoutedEventHandler(btnAdicionarAoConjunto_Executed)));

        // The analysis commands from btnMetricas through btnNucleoCentralEPeriferias are bound in
        // a run without shortcuts.
        CommandBindings.Add(
           new CommandBinding(
               btnMetricas,
               new ExecutedRoutedEventHandler(btnMetricas_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCentralidade,
               new ExecutedRoutedEventHandler(btnCentralidade_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnHomofilia,
               new ExecutedRoutedEventHandler(btnHomofilia_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnPredicaoDeLigacoes,
               new ExecutedRoutedEventHandler(btnPredicaoDeLigacoes_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnDeteccaoDeComunidades,
               new ExecutedRoutedEventHandler(btnDeteccaoDeComunidades_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnDeteccaoDeCliques,
               new ExecutedRoutedEventHandler(btnDeteccaoDeCliques_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnNucleoCentralEPeriferias,
               new ExecutedRoutedEventHandler(btnNucleoCentralEPeriferias_Executed)));

        // Among the search bindings, only the first receives a shortcut (Ctrl+F). The search and
        // enrichment commands after it run without one.
        CommandBindings.Add(
           new CommandBinding(
               btnPesquisaRapidaNoBoard,
               new ExecutedRoutedEventHandler(btnPesquisaRapidaNoBoard_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnPesquisaVisual,
               new ExecutedRoutedEventHandler(btnPesquisaVisual_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnPesquisaVisualPontuada,
               new ExecutedRoutedEventHandler(btnPesquisaVisualPontuada_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnPesquisaRapidaNoBancoDeDados,
               new ExecutedRoutedEventHandler(btnPesquisaRapidaNoBancoDeDados_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnPesquisaWebServices,
               new ExecutedRoutedEventHandler(btnPesquisaWebServices_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnEnriquecimentoDeDados,
               new ExecutedRoutedEventHandler(btnEnriquecimentoDeDados_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnPesquisaWeb,
               new ExecutedRoutedEventHandler(btnPesquisaWeb_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnPesquisaEmArquivos,
               new ExecutedRoutedEventHandler(btnPesquisaEmArquivos_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnConjuntos,
               new ExecutedRoutedEventHandler(btnConjuntos_Executed)));

        // The edit-selected, undo, redo and close commands get F2, Ctrl+Z, Ctrl+Y and Alt+F4 in
        // the gesture block.
        CommandBindings.Add(
           new CommandBinding(
               btnEditarSelecionado,
               new ExecutedRoutedEventHandler(btnEditarSelecionado_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnDesfazerAcao,
               new ExecutedRoutedEventHandler(btnDesfazerAcao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRefazerAcao,
               new ExecutedRoutedEventHandler(btnRefazerAcao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnFechar,
               new ExecutedRoutedEventHandler(btnFechar_Executed)));

        // The visual-element and image commands bound here have no shortcuts.
        CommandBindings.Add(
           new CommandBinding(
               btnIcone,
               new ExecutedRoutedEventHandler(btnIcone_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnFormaGeometrica,
               new ExecutedRoutedEventHandler(btnFormaGeometrica_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnLinhaDeTema,
               new ExecutedRoutedEventHandler(btnLinhaDeTema_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCaixaDeEvento,
               new ExecutedRoutedEventHandler(btnCaixaDeEvento_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlterarIcone,
               new ExecutedRoutedEventHandler(btnAlterarIcone_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnAlterarImagemExibicao,
               new ExecutedRoutedEventHandler(btnAlterarImagemExibicao_Executed)));

        // From btnCorOutline through btnCorCentroFormaGeometrica, each binding names a Cpp
        // handler. The one exception in this stretch is btnRemoverDestaqueEntidade, which keeps
        // the btn prefix.
        CommandBindings.Add(
           new CommandBinding(
               btnCorOutline,
               new ExecutedRoutedEventHandler(CppCorOutlineEntidade_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorMonocromatica,
               new ExecutedRoutedEventHandler(CppCorMonocromaticaEntidade_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorDestaqueEntidade,
               new ExecutedRoutedEventHandler(CppCorDestaqueEntidade_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRemoverDestaqueEntidade,
               new ExecutedRoutedEventHandler(btnRemoverDestaqueEntidade_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorLinhaDeTema,
               new ExecutedRoutedEventHandler(CppCorLinhaDeTema_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorLinhaCaixaDeEvento,
               new ExecutedRoutedEventHandler(CppCorLinhaCaixaDeEvento_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorFundoCaixaDeEvento,
               new ExecutedRoutedEventHandler(CppCorFundoCaixaDeEvento_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorContornoFormaGeometrica,
               new ExecutedRoutedEventHandler(CppCorContornoFormaGeometrica_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorCentroFormaGeometrica,
               new ExecutedRoutedEventHandler(CppCorCentroFormaGeometrica_Executed)));

        // The two restore-defaults commands (for entidades and ligacoes) keep btn-prefixed
        // handlers, while the colour commands around them use Cpp ones.
        CommandBindings.Add(
           new CommandBinding(
               btnRestaurarPadraoVisualEntidade,
               new ExecutedRoutedEventHandler(btnRestaurarPadraoVisualEntidade_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorLigacao,
               new ExecutedRoutedEventHandler(CppCorLigacao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorLinhaSetaLigacao,
               new ExecutedRoutedEventHandler(CppCorLinhaSetaLigacao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnCorPreenchimentoSetaLigacao,
               new ExecutedRoutedEventHandler(CppCorPreenchimentoSetaLigacao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnRestaurarPadraoVisualLigacao,
               new ExecutedRoutedEventHandler(btnRestaurarPadraoVisualLigacao_Executed)));

        // The field names keep the double s, but the handlers they name use a single s.
        CommandBindings.Add(
           new CommandBinding(
               btnMenossDistanciaEntidade,
               new ExecutedRoutedEventHandler(btnMenosDistanciaEntidade_Executed)));

         // This binding line has one extra leading space, which has no effect on the code.
         CommandBindings.Add(
           new CommandBinding(
               btnMaisDistanciaEntidade,
               new ExecutedRoutedEventHandler(btnMaisDistanciaEntidade_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMenossDistanciaLigacao,
               new ExecutedRoutedEventHandler(btnMenosDistanciaLigacao_Executed)));

        CommandBindings.Add(
           new CommandBinding(
               btnMaisDistanciaLigacao,
               new ExecutedRoutedEventHandler(btnMaisDistanciaLigacao_Executed)));

        // Gestures are added to the static commands' InputGestures, not to the window, so they
        // apply in every window that binds the same command. KeyGesture throws
        // NotSupportedException when a letter or digit key has no Ctrl, Alt or Windows modifier
        // (Shift alone is not enough). This is why every letter shortcut below carries Ctrl or
        // Alt. Ctrl+N here and Alt+N for btnEtiquetaNegrito are distinct gestures.
        btnNovo.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
        btnAbrirArquivo.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));

        btnSalvarArquivo.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
        // Function keys such as F12 may stand alone, and Shift+F12 is a separate gesture used for
        // btnSalvarNoBancoComo.
        btnSalvarArquivoComo.InputGestures.Add(new KeyGesture(Key.F12));

        btnCopiar.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control));
        btnColar.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control));
        btnRecortar.InputGestures.Add(new KeyGesture(Key.X, ModifierKeys.Control));

        // Delete and Escape are not letter or digit keys, so they are valid without a modifier.
        btnRemover.InputGestures.Add(new KeyGesture(Key.Delete));
        btnEsc.InputGestures.Add(new KeyGesture(Key.Escape));

        // Alt+S for underline and Ctrl+S for save do not interfere, because a gesture matches only
        // when the pressed modifiers are exactly its own.
        btnEtiquetaNegrito.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Alt));
        btnEtiquetaItalico.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Alt));
        btnEtiquetaSublinhado.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Alt));

        btnImprimir.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control));
        btnImportarDados.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control));

        // Adding Shift to Ctrl+O and Ctrl+S gives the database counterparts of open and save.
        btnAbrirDoBanco.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Shift));

        btnSalvarNoBanco.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift));
        btnSalvarNoBancoComo.InputGestures.Add(new KeyGesture(Key.F12, ModifierKeys.Shift));

        // F11 alone is valid because it is a function key.
        btnListarEntidadeseLigacoes.InputGestures.Add(new KeyGesture(Key.F11));

        btnIdentificarCaminho.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Control));
        btnMesclarNoBoard.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));
        btnMesclarNoBanco.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control | ModifierKeys.Shift));
        // Ctrl+F is the only search shortcut.
        btnPesquisaRapidaNoBoard.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));

        // With arrow keys the exact-modifier rule yields a five-step ladder. For the Left arrow:
        // no modifier runs btnMovimentarParaEsquerda, Shift runs btnMovimentarMaisParaEsquerda,
        // Ctrl runs btnEspacarMaisNaHorizontal, Ctrl+Shift runs btnAlinharAEsquerda, and Ctrl+Alt
        // runs btnDistribuirHorizontalmente.
        btnAlinharAEsquerda.InputGestures.Add(new KeyGesture(Key.Left, ModifierKeys.Control | ModifierKeys.Shift));

        // Ctrl+Shift+C and, below, Ctrl+Shift+V reuse the copy and paste letters; the extra Shift
        // keeps them separate from those commands.
        btnAlinharCentralizar.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control | ModifierKeys.Shift));

        btnAlinharADireita.InputGestures.Add(new KeyGesture(Key.Right, ModifierKeys.Control | ModifierKeys.Shift));
        btnAlinharAcima.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Control | ModifierKeys.Shift));

        btnAlinharAoMeio.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control | ModifierKeys.Shift));

        btnAlinharAbaixo.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Control | ModifierKeys.Shift));

        // Ctrl+Alt plus Left or Up selects the distribute commands. Ctrl alone with the same
        // arrows selects the Mais spacing commands.
        btnDistribuirHorizontalmente.InputGestures.Add(new KeyGesture(Key.Left, ModifierKeys.Alt | ModifierKeys.Control));
        btnEspacarMaisNaHorizontal.InputGestures.Add(new KeyGesture(Key.Left, ModifierKeys.Control));
        btnEspacarMenosNaHorizontal.InputGestures.Add(new KeyGesture(Key.Right, ModifierKeys.Control));
        btnDistribuirVerticalmente.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Alt | ModifierKeys.Control));
        btnEspacarMaisNaVertical.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Control));
        btnEspacarMenosNaVertical.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Control));

        btnEspacarMenosNaVertical.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Control));

        // The bare arrow gestures are valid without modifiers because arrows are not letter or
        // digit keys.
        btnMovimentarParaEsquerda.InputGestures.Add(new KeyGesture(Key.Left));
        btnMovimentarParaDireita.InputGestures.Add(new KeyGesture(Key.Right));
        btnMovimentarParaCima.InputGestures.Add(new KeyGesture(Key.Up));
        btnMovimentarParaBaixo.InputGestures.Add(new KeyGesture(Key.Down));
        // Shift plus an arrow is allowed for non-letter keys and maps each direction to its Mais
        // movement command.
        btnMovimentarMaisParaEsquerda.InputGestures.Add(new KeyGesture(Key.Left, ModifierKeys.Shift));
        btnMovimentarMaisParaDireita.InputGestures.Add(new KeyGesture(Key.Right, ModifierKeys.Shift));
        btnMovimentarMaisParaCima.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Shift));
        btnMovimentarMaisParaBaixo.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Shift));

        // Ctrl+E is the only gesture on the E key.
        btnExplodir.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));

        btnSelecionarTudo.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
        btnSelecionarTodasEntidades.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control | ModifierKeys.Shift));
        btnSelecionarTodasLigacoes.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Alt | ModifierKeys.Control));

        // Ctrl+Space is the one gesture on the Space key.
        btnClicarOuArrastar.InputGestures.Add(new KeyGesture(Key.Space, ModifierKeys.Control));
        // PageUp, PageDown, Home and End work without modifiers for the zoom commands. Ctrl+End is
        // told apart from End by its exact modifier and runs btnZoomSelecionadosAtalho.
        btnZoomMaisAtalho.InputGestures.Add(new KeyGesture(Key.PageUp));
        btnZoomMenosAtalho.InputGestures.Add(new KeyGesture(Key.PageDown));
        btnZoom100Atalho.InputGestures.Add(new KeyGesture(Key.Home));
        btnZoomAllAtalho.InputGestures.Add(new KeyGesture(Key.End));
        btnZoomSelecionadosAtalho.InputGestures.Add(new KeyGesture(Key.End, ModifierKeys.Control));

        // F2 alone is valid as a function key, while Z and Y need Ctrl as letter keys.
        btnEditarSelecionado.InputGestures.Add(new KeyGesture(Key.F2));
        btnDesfazerAcao.InputGestures.Add(new KeyGesture(Key.Z, ModifierKeys.Control));
        btnRefazerAcao.InputGestures.Add(new KeyGesture(Key.Y, ModifierKeys.Control));

        // Alt+F4 is tied to btnFechar, so this window routes that key combination to
        // btnFechar_Executed.
        btnFechar.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
    }

    #endregion
}
