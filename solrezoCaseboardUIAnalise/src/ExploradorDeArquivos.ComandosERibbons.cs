/*
 * Wires the file explorer window's ribbon commands and keyboard shortcuts to their handlers,
 * builds its three ribbon tabs, and starts a new workspace. CarregarEventosRoteados registers one
 * window CommandBinding per btn* command, then attaches key gestures to a separate set of Atalho*
 * commands and binds those too. PreencherAbasERibbons creates the tab objects and appends them to
 * the shared abas collection. Their buttons carry the same btn* command objects, so clicks route
 * to the handlers registered in the bindings. CriarNovoAmbiente uses the shared Ambiente object
 * and the tvAmbienteDeTrabalho, tvTipoArquivos and tviAmbiente tree items. It may save the current
 * workspace, resets the trees, and refreshes the root header after the collection dialog.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET.WindowsPresentation;
using MetadataExtractor.Formats.QuickTime;
using Microsoft.Win32;
using Npgsql;
using System.IO.Compression;
using System.Windows;
using Syncfusion.Windows.Shared;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media.Effects;
using Syncfusion.Windows.Tools.Controls;
using static System.Net.WebRequestMethods;
using Oracle.ManagedDataAccess.Client;
using Devart.Data.MySql;
using _solrezo.Caseboard.SEC;
using System.Windows.Threading;
using System.Windows.Shell;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        #region [ PROCEDIMENTOS ]

        /// <summary>
        /// Registers every command handler on the window's CommandBindings so commands raised
        /// anywhere inside the window route here. Ribbon buttons use the btn* commands and get no
        /// gestures here. Keyboard shortcuts live on the Atalho* commands, each with its own
        /// handler, so a shortcut and its matching button reach different methods.
        /// </summary>
        private void CarregarEventosRoteados()
        {

            // Each btn* command is paired with its same-named _Executed handler; no CanExecute
            // handler is supplied, so a bound command is treated as executable whenever its
            // binding is found.
            CommandBindings.Add(new CommandBinding(btnNovoAmbiente, btnNovoAmbiente_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirAmbiente, btnAbrirAmbiente_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarAmbiente, btnSalvarAmbiente_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarAmbienteComo, btnSalvarAmbienteComo_Executed));
            CommandBindings.Add(new CommandBinding(btnAdicionarColecao, btnAdicionarColecao_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirColecao, btnExcluirColecao_Executed));
            CommandBindings.Add(new CommandBinding(btnEditarColecao, btnEditarColecao_Executed));
            CommandBindings.Add(new CommandBinding(btnAdicionarEvidencia, btnAdicionarEvidencia_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirEvidencia, btnExcluirEvidencia_Executed));
            CommandBindings.Add(new CommandBinding(btnEditarEvidencia, btnEditarEvidencia_Executed));
            CommandBindings.Add(new CommandBinding(btnExplorarMetadados, btnExplorarMetadados_Executed));
            CommandBindings.Add(new CommandBinding(btnGerarHashes, btnGerarHashes_Executed));
            CommandBindings.Add(new CommandBinding(btnCompararHashes, btnCompararHashes_Executed));
            CommandBindings.Add(new CommandBinding(btnResumoProcessamento, btnResumoProcessamento_Executed));
            CommandBindings.Add(new CommandBinding(btnAnaliseDeCluster, btnAnaliseDeCluster_Executed));
            CommandBindings.Add(new CommandBinding(btnAnalisarVinculos, btnAnalisarVinculos_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarFaces, btnPesquisarFaces_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarOCR, btnPesquisarOCR_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarObjetos, btnPesquisarObjetos_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarTexto, btnPesquisarTexto_Executed));
            CommandBindings.Add(new CommandBinding(btnAnotacoes, btnAnotacoes_Executed));
            // btnAnaliseDeVinculos, the "send to" link analysis button on the third tab, and
            // btnAnalisarVinculos, the face-link button on the Analise tab, are separate commands
            // with separate handlers.
            CommandBindings.Add(new CommandBinding(btnAnaliseDeVinculos, btnAnaliseDeVinculo_Executed));
            CommandBindings.Add(new CommandBinding(btnMapa, btnMapa_Executed));
            CommandBindings.Add(new CommandBinding(btnGrafico, btnGrafico_Executed));
            CommandBindings.Add(new CommandBinding(btnPadroesTemporais, btnPadroesTemporais_Executed));
            CommandBindings.Add(new CommandBinding(btnConjuntos, btnConjuntos_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaReconhecimentoFacial, btnEnviarParaReconhecimentoFacial_Executed));

            // Gestures are added to the command object itself, so the shortcut works wherever
            // focus sits inside the window, as long as no focused control handles the same keys
            // first.
            AtalhoNovoAmbiente.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(AtalhoNovoAmbiente, AtalhoNovoAmbiente_Executed));

            AtalhoNovoAmbiente.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(AtalhoNovoAmbiente, AtalhoNovoAmbiente_Executed));
            AtalhoAbrirAmbiente.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(AtalhoAbrirAmbiente, AtalhoAbrirAmbiente_Executed));
            AtalhoSalvarAmbiente.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(AtalhoSalvarAmbiente, AtalhoSalvarAmbiente_Executed));
            // Ctrl+Shift+S and Ctrl+S differ only by Shift, which is enough for KeyGesture
            // matching to tell save-as from save.
            AtalhoSalvarAmbienteComo.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift));
            CommandBindings.Add(new CommandBinding(AtalhoSalvarAmbienteComo, AtalhoSalvarAmbienteComo_Executed));
            // Ctrl+Shift+N adds a collection, while plain Ctrl+N starts a new workspace.
            AtalhoAdicionarColecao.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control | ModifierKeys.Shift));
            CommandBindings.Add(new CommandBinding(AtalhoAdicionarColecao, AtalhoAdicionarColecao_Executed));
            AtalhoResumoProcessamento.InputGestures.Add(new KeyGesture(Key.R, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(AtalhoResumoProcessamento, AtalhoResumoProcessamento_Executed));

            // The analysis shortcuts use Alt combinations: L for links, C for cluster, F for
            // faces, O for OCR, M for metadata and N for annotations.
            AtalhoAnalisarVinculos.InputGestures.Add(new KeyGesture(Key.L, ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(AtalhoAnalisarVinculos, AtalhoAnalisarVinculos_Executed));
            AtalhoAnaliseDeCluster.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(AtalhoAnaliseDeCluster, AtalhoAnaliseDeCluster_Executed));


            AtalhoPesquisarFaces.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(AtalhoPesquisarFaces, AtalhoPesquisarFaces_Executed));

            AtalhoPesquisarOCR.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(AtalhoPesquisarOCR, AtalhoPesquisarOCR_Executed));

            // Shift+Alt+O for object search is told apart from Alt+O for OCR only by Shift. Alt+O
            // is also distinct from Ctrl+O, which opens a workspace.
            AtalhoPesquisarObjeto.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Shift | ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(AtalhoPesquisarObjeto, AtalhoPesquisarObjetos_Executed));

            AtalhoCompararHashes.InputGestures.Add(new KeyGesture(Key.H, ModifierKeys.Shift | ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(AtalhoCompararHashes, AtalhoCompararHashes_Executed));

            AtalhoExplorarMetadados.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(AtalhoExplorarMetadados, AtalhoExplorarMetadados_Executed));

            // Ctrl+F opens text search; the face search shortcut is Alt+F, not Ctrl+F.
            AtalhoPesquisarTexto.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(AtalhoPesquisarTexto, AtalhoPesquisarTexto_Executed));

            AtalhoAnotacoes.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(AtalhoAnotacoes, AtalhoAnotacoes_Executed));

            // F1 through F6 map, in ribbon order, to the "send to" targets: link analysis, map,
            // chart, temporal patterns, sets and facial recognition.
            AtalhoAnaliseDeVinculos.InputGestures.Add(new KeyGesture(Key.F1));
            CommandBindings.Add(new CommandBinding(AtalhoAnaliseDeVinculos, AtalhoAnaliseDeVinculos_Executed));

            AtalhoMapa.InputGestures.Add(new KeyGesture(Key.F2));
            CommandBindings.Add(new CommandBinding(AtalhoMapa, AtalhoMapa_Executed));

            AtalhoGrafico.InputGestures.Add(new KeyGesture(Key.F3));
            CommandBindings.Add(new CommandBinding(AtalhoGrafico, AtalhoGrafico_Executed));

            AtalhoPadroesTemporais.InputGestures.Add(new KeyGesture(Key.F4));
            CommandBindings.Add(new CommandBinding(AtalhoPadroesTemporais, AtalhoPadroesTemporais_Executed));

            AtalhoConjuntos.InputGestures.Add(new KeyGesture(Key.F5));
            CommandBindings.Add(new CommandBinding(AtalhoConjuntos, AtalhoConjuntos_Executed));

            AtalhoEnviarParaReconhecimentoFacial.InputGestures.Add(new KeyGesture(Key.F6));
            CommandBindings.Add(new CommandBinding(AtalhoEnviarParaReconhecimentoFacial, AtalhoEnviarParaReconhecimentoFacial_Executed));
        }

        /// <summary>
        /// Builds the ribbon model as three tabs, home, analysis and send-to, appended to abas in
        /// that order. Each button is created by BotaoRibbonHelper from a string key, two localized
        /// labels and the btn* command its click should raise.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            // Both boolean flags passed to the Aba constructor are true for all three tabs built
            // here.
            Aba PaginaInicial = new Aba(Lang.Label("Pagina_Inicial"), true, true);
            // The first localized label is shared by consecutive buttons of one block, here
            // "Ambiente" for new, open, save and save-as. The second label is the button's own
            // caption.
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EA_Novo_Ambiente", Lang.Label("Ambiente"), Lang.Label("Novo"), btnNovoAmbiente); //NOVO AMBIENTE
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EA_Abrir_Ambiente", Lang.Label("Ambiente"), Lang.Label("Abrir"), btnAbrirAmbiente);
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EXC_Salvar", Lang.Label("Ambiente"), Lang.Label("Salvar"), btnSalvarAmbiente);
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EXC_Salvar_Como", Lang.Label("Ambiente"), Lang.Label("Salvar_como"), btnSalvarAmbienteComo);

            // Separators split the tab into the workspace, collection, evidence and processing
            // blocks.
            BotaoRibbonHelper.CriarSeparador(PaginaInicial);

            // Add buttons pass false as the last argument and the edit and delete buttons pass
            // true. Calls without it take the helper's default.
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EA_Nova_Colecao", Lang.Label("Colecao"), Lang.Label("Adicionar"), btnAdicionarColecao, false);
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EA_Editar_Colecao", Lang.Label("Colecao"), Lang.Label("Editar"), btnEditarColecao, true);
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EA_Remover_Colecao", Lang.Label("Colecao"), Lang.Label("Excluir"), btnExcluirColecao, true);

            BotaoRibbonHelper.CriarSeparador(PaginaInicial);

            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EA_Nova_Evidencia", Lang.Label("Evidencia"), Lang.Label("Adicionar"), btnAdicionarEvidencia, false); //NOVA EVIDÊNCIA
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EA_Editar_Evidencia", Lang.Label("Evidencia"), Lang.Label("Editar"), btnEditarEvidencia, true);
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "EA_Remover_Evidencia", Lang.Label("Evidencia"), Lang.Label("Excluir"), btnExcluirEvidencia, true);

            BotaoRibbonHelper.CriarSeparador(PaginaInicial);

            // The processing summary button is the only one in its block.
            BotaoRibbonHelper.CriarBotao(PaginaInicial, "Selecionar_ComParametros", Lang.Label("Processamento"), Lang.Label("Resumo"), btnResumoProcessamento);
            
            // Tabs must be appended after their buttons are created; later additions to a tab
            // object after this line would still apply only if abas holds the reference.
            abas.Add(PaginaInicial);

            Aba aba2 = new Aba(Lang.Label("Analise"), true, true);

            // The key string "EXC_Enviar_Analise_Vinculos" is used both here and by the
            // link-analysis button on the third tab.
            BotaoRibbonHelper.CriarBotao(aba2, "EXC_Enviar_Analise_Vinculos", Lang.Label("Imagens"), Lang.Label("Analisar_Vinculos_de_Faces_ML"), btnAnalisarVinculos);
            BotaoRibbonHelper.CriarBotao(aba2, "EXC_Analise_Cluster", Lang.Label("Imagens"), Lang.Label("Analise_de_Cluster_ML"), btnAnaliseDeCluster);
            BotaoRibbonHelper.CriarBotao(aba2, "EXC_Pesquisar_Face", Lang.Label("Imagens"), Lang.Label("Pesquisar_Faces_ML"), btnPesquisarFaces);
            BotaoRibbonHelper.CriarBotao(aba2, "EXC_Pesquisa_OCR", Lang.Label("Imagens"), Lang.Label("Pesquisar_OCR_ML"), btnPesquisarOCR);
            BotaoRibbonHelper.CriarBotao(aba2, "EXC_Pesquisa_Objetos", Lang.Label("Imagens"), Lang.Label("Pesquisar_Objetos_ML"), btnPesquisarObjetos);

            BotaoRibbonHelper.CriarSeparador(aba2);

            // File-level tools, hash comparison and metadata exploration, form the middle block of
            // the analysis tab.
            BotaoRibbonHelper.CriarBotao(aba2, "EXC_Comparar_Hash", Lang.Label("Arquivos"), Lang.Label("Comparar_Hashes_ML"), btnCompararHashes);
            BotaoRibbonHelper.CriarBotao(aba2, "EXC_Metadados", Lang.Label("Arquivos"), Lang.Label("Explorar_Metadados_ML"), btnExplorarMetadados);

            BotaoRibbonHelper.CriarSeparador(aba2);

            BotaoRibbonHelper.CriarBotao(aba2, "Arquivo_Busca_Line", Lang.Label("Texto"), Lang.Label("Pesquisar_Textos_ML"), btnPesquisarTexto);
            BotaoRibbonHelper.CriarBotao(aba2, "EA_PesquisarAnotacoes", Lang.Label("Texto"), Lang.Label("Pesquisar_Anotacoes_ML"), btnAnotacoes);

            abas.Add(aba2);

            // Every button on this tab shares the "Enviar_Para_" label and raises one of the six
            // commands that also have the F1–F6 shortcuts.
            Aba aba3 = new Aba(Lang.Label("Enviar_para"), true, true);

            BotaoRibbonHelper.CriarBotao(aba3, "EXC_Enviar_Analise_Vinculos", Lang.Label("Enviar_Para_"), Lang.Label("Analise_de_Vinculos_ML"), btnAnaliseDeVinculos);

            BotaoRibbonHelper.CriarBotao(aba3, "EXC_Enviar_Mapas", Lang.Label("Enviar_Para_"), Lang.Label("Mapa"), btnMapa);
            BotaoRibbonHelper.CriarBotao(aba3, "EXC_Enviar_Graficos", Lang.Label("Enviar_Para_"), Lang.Label("Graficos"), btnGrafico);
            BotaoRibbonHelper.CriarBotao(aba3, "EXC_Enviar_Padroes_Temporais", Lang.Label("Enviar_Para_"), Lang.Label("Padroes_Temporais_ML"), btnPadroesTemporais);
            BotaoRibbonHelper.CriarBotao(aba3, "EXC_Enviar_Conjuntos", Lang.Label("Enviar_Para_"), Lang.Label("Conjuntos"), btnConjuntos);
            BotaoRibbonHelper.CriarBotao(aba3, "Enviar_Reconhecimento_Facial", Lang.Label("Enviar_Para_"), Lang.Label("Reconhecimento_Facial_ML"), btnEnviarParaReconhecimentoFacial);



            // Adding the third tab last keeps it after the home and analysis tabs.
            abas.Add(aba3);
        }


        /// <summary>
        /// Método utilizado para criar um novo ambiente. Utiliza o formulário de cadastro de coleção.
        /// </summary>
        private void CriarNovoAmbiente()
        {

            #region [ LIMPAR TREEVIEW ]

            // The save prompt is shown when both tree views already have items or the workspace
            // root holds collections. Otherwise the code skips straight to the reset in the else
            // branch without asking.
            if ((tvAmbienteDeTrabalho.HasItems && tvTipoArquivos.HasItems) || tviAmbiente.HasItems)
            {
                // The confirm/cancel box can return Yes, No or another result. Only Yes and No
                // have cases, so any other answer leaves the switch and the method ends with the
                // current workspace untouched.
                MessageBoxResult Resultado = CbMessageBox.Show(Lang.Message("Ambiente_ja_aberto_gostaria_de_salvar_antes_de_comecar_outro_ambiente"), Lang.Label("Ambiente"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                switch (Resultado)
                {
                    case MessageBoxResult.Yes:
                        // A workspace that was never saved has no Caminho, so save-as asks for a
                        // location. Otherwise the existing path is reused through Salvar(false).
                        if (Ambiente.Caminho == null)
                            SalvarComo();
                        else
                            Salvar(false);

                        // The trees are cleared before the collection dialog opens, so cancelling
                        // the dialog still leaves an empty workspace rather than the previous one.
                        ResetarTreeView();
                        // The dialog receives the shared Ambiente instance and this window, and
                        // Owner keeps it modal over the explorer.
                        NovaColecao novaColecao = new NovaColecao(Ambiente, this)
                        {
                            Owner = this,
                        };
                        // ShowDialog returns bool?, and only an explicit true counts as
                        // confirmation; false or null skip the header update.
                        var Teste = novaColecao.ShowDialog();
                        if (Teste.HasValue && Teste.Value)
                        {
                            // The root node header is rebuilt from Ambiente.NomeDoAmbiente after
                            // the dialog closes, with an empty string standing in when the name is
                            // null.
                            this.tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente ?? "", "ExploradorArquivos_Cor");
                            return;
                        }
                        return;

                    // Choosing No discards the open workspace without saving and follows the same
                    // reset-and-dialog path as Yes.
                    case MessageBoxResult.No:
                        ResetarTreeView();
                        NovaColecao novaColecao1 = new NovaColecao(Ambiente, this)
                        {
                            Owner = this,
                        };
                        var Resultado1 = novaColecao1.ShowDialog();
                        if (Resultado1.HasValue && Resultado1.Value)
                        {
                            this.tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente ?? "", "ExploradorArquivos_Cor");
                            // Only this branch also updates the splash text, falling back to an
                            // empty string if the label lookup returns null.
                            UCSplash.Texto = Lang.Label("Clique_na_evidencia_para_comecar") ?? "";
                            return;
                        }
                        return;
                }
            }
            else
            {
                // With no open content there is nothing to save, so the trees are reset and the
                // collection dialog opens directly.
                ResetarTreeView();
                NovaColecao Colecao = new NovaColecao(Ambiente, this)
                {
                    Owner = this,
                };
                var Resultado = Colecao.ShowDialog();
                // As in the other branches, only a true dialog result refreshes the root header;
                // otherwise the reset trees remain as they are.
                if (Resultado.HasValue && Resultado.Value)
                {
                    this.tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente ?? "", "ExploradorArquivos_Cor");
                    return;
                }
            }

            #endregion
        }

        #endregion
    }
}
