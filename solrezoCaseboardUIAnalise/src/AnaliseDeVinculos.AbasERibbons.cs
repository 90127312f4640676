/*
 * Builds the window's ribbon in memory: ten Aba tabs are created in a fixed order, filled with
 * buttons, separators and prebuilt controls, and each finished tab is appended to the abas
 * collection. BotaoRibbonHelper.CriarBotao makes each button from the tab, a literal key string, a
 * localized group text, a localized caption and one of the window's button fields, while
 * BotaoRibbonHelper.CriarSeparador inserts the dividers between groups. Composite controls kept in
 * uc* fields are not built here; they are appended straight to a tab's ItemMenu, so those fields
 * must already be assigned when the method runs. Group texts and captions come from Lang.Label
 * lookups, but the key string in each CriarBotao call is passed as a literal and is not localized.
 */
#region usings
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System.ComponentModel;
using System.Security;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {

        /// <summary>
        /// Each call constructs new Aba objects and hands them to abas.Add again, so a second call
        /// would pass a second full set of tabs. Tabs reach abas in the order of the abas.Add calls
        /// below: Pagina_Inicial, Banco_de_Dados, Layout, Alinhamento, Selecao, Ferramentas,
        /// Analise, Pesquisar, Entidade and Ligacao. Within a tab, the sequence of CriarBotao,
        /// CriarSeparador and ItemMenu.Add calls is the sequence in which items are handed over, so
        /// moving a call moves its item relative to the others.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            #region Aba Pagina Inicial
            // Uses the one-argument Aba constructor, taking only the localized title; the Entidade
            // and Ligacao tabs further down pass two extra true flags and a colour string instead.
            Aba ribbonTabPaginaInicial = new Aba(Lang.Label("Pagina_Inicial"));

            //  Arquivo
            //  0 - Novo
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Novo", Lang.Label("Arquivo"), Lang.Label("Novo"), btnNovo);

            //  1 - Abrir
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Abrir", Lang.Label("Arquivo"), Lang.Label("Abrir"), btnAbrirArquivo);

            //  2 - Salvar
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Salvar_Arquivo", Lang.Label("Arquivo"), Lang.Label("Salvar"), btnSalvarArquivo);

            //  3 - Salvar Como...
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Salvar_Arquivo_Como", Lang.Label("Arquivo"), Lang.Label("Salvar_como_ML"), btnSalvarArquivoComo);

            // Closes the Arquivo group, whose four buttons all pass Lang.Label("Arquivo") as their
            // group text; the clipboard buttons after it use Area_de_Transferencia.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPaginaInicial);

            //  Área de Transferência
            //  0 - Colar

            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Colar", Lang.Label("Area_de_Transferencia"), Lang.Label("Colar"), btnColar);
            // Copiar and Recortar pass true as an extra sixth argument that Colar omits, so they
            // are created with a different option than the first clipboard button; the same true
            // appears on the six icon alignment buttons in the Alinhamento tab.
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Copiar", Lang.Label("Area_de_Transferencia"), Lang.Label("Copiar"), btnCopiar, true);
            // Shares the Area_de_Transferencia group text with Colar and Copiar, so the three
            // buttons carry the same group label.
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Recortar", Lang.Label("Area_de_Transferencia"), Lang.Label("Recortar"), btnRecortar, true);

            //  3 - Copiar formatação
            ucBtnCopiarFormatacao = BotaoRibbonHelper.CriaBotaoMiniRibbon("Copiar_Formatacao", Lang.Label("Area_de_Transferencia"), Lang.Label("Copiar_Formatacao"), btnCopiarFormatacao);
            // CriaBotaoMiniRibbon is not given the tab, unlike CriarBotao, so the control it
            // returns has to be appended to ItemMenu here by hand. The result is also stored in
            // ucBtnCopiarFormatacao, so after this method that field refers to the control created
            // on this line.
            ribbonTabPaginaInicial.ItemMenu.Add(ucBtnCopiarFormatacao);

            // Divider before ucFormatarFonte, which is appended as the field holds it at this
            // moment, so that control has to exist before this method is called.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPaginaInicial);

            //  4 - Formatar Fonte
            ribbonTabPaginaInicial.ItemMenu.Add(ucFormatarFonte);

            // Isolates the Remover button, whose group text is Remover and whose caption comes
            // from the Excluir_Selecionados_ML key.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPaginaInicial);

            //  12 - Remover
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Remover", Lang.Label("Remover"), Lang.Label("Excluir_Selecionados_ML"), btnRemover);

            // Starts the output block. In the two export buttons that follow, the group text is
            // Exportar_Imagem and the caption names the destination (Arquivo or
            // Area_de_Transferencia_ML), the reverse of the first group on this tab, where Arquivo
            // is the group text.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPaginaInicial);

            // Saída de Dados
            //  0 - Exportar Imagem
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Grafico_Exportar_Imagem", Lang.Label("Exportar_Imagem"), Lang.Label("Arquivo"), btnExportarImagem);

            //  1 - Exportar Imagem para Área de Transferência
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Exportar_Imagem_AreaDeTransferencia", Lang.Label("Exportar_Imagem"), Lang.Label("Area_de_Transferencia_ML"), btnExportarImagemAreaDeTransferencia);

            // Splits image export from the Saida_de_Dados pair, Relatorio_Word and Imprimir, which
            // share that group text.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPaginaInicial);

            //  2 - Relatório Word
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Relatorio_Word", Lang.Label("Saida_de_Dados"), Lang.Label("Relatorio_Word_ML"), btnRelatorioWord);

            //  3 - Imprimir
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Imprimir", Lang.Label("Saida_de_Dados"), Lang.Label("Imprimir"), btnImprimir);

            // Last divider on this tab; the Importar_Dados button after it is the final item added
            // before the tab is registered.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPaginaInicial);

            //  Importação
            //  0 - Importar Dados
            BotaoRibbonHelper.CriarBotao(ribbonTabPaginaInicial, "Importar_Dados", Lang.Label("Importacao"), Lang.Label("Importar_Dados_ML"), btnImportarDados);

            // The tab is passed to abas only after all of its items have been added; this is the
            // first abas.Add, so this tab is the first one in the collection.
            abas.Add(ribbonTabPaginaInicial);
            #endregion

            #region Aba Banco de Dados
            // Second tab; its buttons fall under two group texts, Arquivo (the same key the first
            // tab uses for its file group) and Checkin.
            Aba ribbonTabBancoDeDados = new Aba(Lang.Label("Banco_de_Dados"));

            //  Arquivo
            //  0 - Abrir do Banco
            BotaoRibbonHelper.CriarBotao(ribbonTabBancoDeDados, "Abrir_No_Banco_", Lang.Label("Arquivo"), Lang.Label("Abrir_do_Banco_ML"), btnAbrirDoBanco );

            //  1 - Salvar
            BotaoRibbonHelper.CriarBotao(ribbonTabBancoDeDados, "Salvar_Banco", Lang.Label("Arquivo"), Lang.Label("Salvar_no_Banco_ML"), btnSalvarNoBanco);
            
            //  2 - Salvar Como...
            BotaoRibbonHelper.CriarBotao(ribbonTabBancoDeDados, "Salvar_Banco_como", Lang.Label("Arquivo"), Lang.Label("Salvar_no_Banco_Como_ML"), btnSalvarNoBancoComo);

            // Separates the database save buttons from the Checkin group, whose three buttons
            // share the Checkin group text and differ only in key, caption and target field.
            BotaoRibbonHelper.CriarSeparador(ribbonTabBancoDeDados);
          
            //  Checkin
            //  0 - Banco de Dados de Inteligência
            BotaoRibbonHelper.CriarBotao(ribbonTabBancoDeDados, "Checkin", Lang.Label("Checkin"), Lang.Label("Banco_de_Dados_de_Inteligencia_ML"), btnCheckin);

            //  1 - Banco de Dados Temporário
            BotaoRibbonHelper.CriarBotao(ribbonTabBancoDeDados, "Checkin_Banco_Temporario", Lang.Label("Checkin"), Lang.Label("Banco_de_Dados_Temporario_ML"), btnCheckinNoBancoTemporário);

            //  2 - Banco de Dados Colab
            BotaoRibbonHelper.CriarBotao(ribbonTabBancoDeDados, "Checkin_Colab", Lang.Label("Checkin"), Lang.Label("Banco_de_Dados_Colab_ML"), btnCheckinNaBaseColab);


            // Registered as the second tab, right after the home tab.
            abas.Add(ribbonTabBancoDeDados);

            #endregion

            #region Aba Layout
            // **********************************************************************
            // ABA LAYOUT
            // **********************************************************************
            Aba ribbonTabLayout = new Aba(Lang.Label("Layout"));

            //  Configurar
            //  0 - Configurar Distribuição
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Configurar_Distribuicao", Lang.Label("Configurar"), Lang.Label("Configurar_Layouts_ML"), btnConfigurarDistribuicao);

            // Divides Configurar_Distribuicao from the layout choices. Several layout buttons
            // below pass an empty caption with mostrarLabelAoLado: true and carry their text in
            // labelMostrado, while others such as Leque, Circular_Cheio and Arvore use the
            // ordinary fourth argument.
            BotaoRibbonHelper.CriarSeparador(ribbonTabLayout);


            //  Circulares
            //  1 - Leque
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Leque", Lang.Label("Icone"), Lang.Label("Leque"), btnLeque);

            //  2 - Leque Delimitado
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Leque_Delimitado", Lang.Label("Icone"), "", btnLequeDelimitado, mostrarLabelAoLado: true, labelMostrado: Lang.Label("Leque_Delimitado"));

            //  3 - Leque Compacto
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Leque_Compacto", Lang.Label("Icone"), "", btnLequeCompacto, mostrarLabelAoLado: true, labelMostrado: Lang.Label("Leque_Compacto"));

            //  4 - Circular Cheio
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Circular_Cheio", Lang.Label("Icone"), Lang.Label("Circular_Cheio_ML"), btnCircularCheio);

            //  5 - Circular Cheio por Grupos
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Circular_Cheio_por_Grupos", Lang.Label("Icone"), "", btnCircularCheioPorGrupos, mostrarLabelAoLado: true, labelMostrado: Lang.Label("Circular_Cheio_por_Grupos"));

            //  6 - Circular
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Circular", Lang.Label("Icone"), "", btnCircular, mostrarLabelAoLado: true, labelMostrado: Lang.Label("Circular"));

            //  7 - Circular por Grupos
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Circular_Por_Grupos", Lang.Label("Icone"), "", btnCircularPorGrupos, mostrarLabelAoLado: true, labelMostrado: Lang.Label("Circular_por_Grupos"));

            //  8 - Circular Hierárquico
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Circular_Hierarquico", Lang.Label("Icone"), Lang.Label("Circular_Hierarquico_ML"), btnCircularHierarquico);

            //  Hierárquicos (Árvore, Hierarquia, Identado)
            //  9 - Árvore
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Arvore", Lang.Label("Icone"), Lang.Label("Arvore"), btnArvore);

            // 10 - Hierárquico
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Hierarquico", Lang.Label("Icone"), Lang.Label("Hierarquia"), btnHierarquia);

            // 11 - Identado
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Identado", Lang.Label("Icone"), Lang.Label("Identado"), btnIdentado);

            // 12 - Mapa Mental
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Mapa_Mental", Lang.Label("Icone"), Lang.Label("Mapa_Mental_ML"), btnMapaMental);

            // 13 - Bloco
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Blocos", Lang.Label("Icone"), Lang.Label("Bloco"), btnBloco);

            // 14 - Bloco Horizontal
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Bloco_Horizontal", Lang.Label("Icone"), "", btnBlocoHorizontal, mostrarLabelAoLado: true, labelMostrado: Lang.Label("Bloco_Horizontal"));

            // 15 - Bloco Vertical
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Bloco_Vertical", Lang.Label("Icone"), "", btnBlocoVertical, mostrarLabelAoLado: true, labelMostrado: Lang.Label("Bloco_Vertical"));

            // Ends the run of layout buttons that share the Icone group text; the five buttons
            // after this divider use Linha_de_Tema instead.
            BotaoRibbonHelper.CriarSeparador(ribbonTabLayout);

            // Linhas de Tema
            // 14 - Vertical
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Vertical", Lang.Label("Linha_de_Tema"), Lang.Label("Vertical"), btnVertical);
            // This and the following three Linha_de_Tema buttons have no numbered comments but
            // follow the same call pattern as the rest: key, group text, caption key, button
            // field.
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Vertical_Grupo", Lang.Label("Linha_de_Tema"), Lang.Label("Vertical_por_Grupos_ML"), btnVerticalPorGrupos);
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Horizontal", Lang.Label("Linha_de_Tema"), Lang.Label("Horizontal"), btnHorizontal);
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Horizontal_Data_Hora", Lang.Label("Linha_de_Tema"), Lang.Label("Horizontal_por_Data_e_Hora_ML"), btnHorizontalPorDataHora);
            // Agrupamento_Temporal is the fifth and last button of the Linha_de_Tema group on this
            // tab.
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Agrupamento_Temporal", Lang.Label("Linha_de_Tema"), Lang.Label("Agrupamento_Temporal_ML"), btnAgrupamentoTemporal);

            // The last group on this tab holds only Trazer_Frente and Enviar_Tras under the
            // Organizar group text.
            BotaoRibbonHelper.CriarSeparador(ribbonTabLayout);

            // Organizar
            // 15 - Trazer para Frente
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Trazer_Frente", Lang.Label("Organizar"), Lang.Label("Trazer_para_Frente_ML"), btnTrazerParaFrente);

            // 16 - Enviar para Trás
            BotaoRibbonHelper.CriarBotao(ribbonTabLayout, "Enviar_Tras", Lang.Label("Organizar"), Lang.Label("Enviar_para_Tras_ML"), btnEnviarParaTras);

            // Layout is the third tab added to abas.
            abas.Add(ribbonTabLayout);
            #endregion

            #region Aba Alinhamento
            // **********************************************************************
            // ABA ALINHAMENTO
            // **********************************************************************
            Aba ribbonTabAlinhamento = new Aba(Lang.Label("Alinhamento"));

            // Ícone

            // 0 - Alinhar Icone à Esquerda
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_Icone_a_Esquerda", Lang.Label("Icone"), Lang.Label("Alinhar_a_Esquerda"), btnAlinharAEsquerda, true);

            // 1 - Alinhar Icone Centralizar
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_Icone_Centralizar", Lang.Label("Icone"), Lang.Label("Centralizar"), btnAlinharCentralizar, true);

            // 2 - Alinhar Icone à direita
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_Icone_a_Direita", Lang.Label("Icone"), Lang.Label("Alinhar_a_Direita"), btnAlinharADireita, true);

            // 3 - Alinhar Icone acima
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_Icone_Acima", Lang.Label("Icone"), Lang.Label("Alinhar_Acima"), btnAlinharAcima, true);

            // 4 - Alinhar Icone ao meio
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_Icone_ao_Meio", Lang.Label("Icone"), Lang.Label("Alinhar_ao_Meio"), btnAlinharAoMeio, true);

            // 5 - Alinhar Icone abaixo
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_Icone_Abaixo", Lang.Label("Icone"), Lang.Label("Alinhar_Abaixo"), btnAlinharAbaixo, true);

            // Distribuição
            // 10 - Distribuir horizontalmente
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Distribuir_Horizontalmente", Lang.Label("Icone"), Lang.Label("Distribuir_Horizontalmente_ML"), btnDistribuirHorizontalmente);

            // 11 - Espaçar H +
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Mais_Verde", Lang.Label("Icone"), "", btnEspacarMaisNaHorizontal, true, tamanhoDaFonte: 7.0);

            // 12 - Espaçar H -
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Menos_Verde", Lang.Label("Icone"), "", btnEspacarMenosNaHorizontal, true);

            // 13 - Distribuir verticalmente 
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Distribuir_Verticalmente", Lang.Label("Icone"), Lang.Label("Distribuir_Verticalmente_ML"), btnDistribuirVerticalmente);

            // 14 - Espaçar V +
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Mais_Verde", Lang.Label("Icone"), "", btnEspacarMaisNaVertical, true, tamanhoDaFonte: 7.00);

            // 15 - Espaçar V -
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Menos_Verde", Lang.Label("Icone"), "", btnEspacarMenosNaVertical, true);

            // Above this divider the spacing buttons reuse the keys Mais_Verde and Menos_Verde for
            // both the horizontal and the vertical variant, so each pair shares a key, an empty
            // caption and the Icone group text and differs only in its button field; only the two
            // Mais_Verde calls pass tamanhoDaFonte: 7.0, and all four pass true as the sixth
            // argument.
            BotaoRibbonHelper.CriarSeparador(ribbonTabAlinhamento);

            // Linhas de Tema
            //15 -Alinhar à Esquerda
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_a_Esquerda", Lang.Label("Linha_de_Tema"), Lang.Label("Icones_a_Esquerda_ML"), btnAlinharEsquerda);

            //16 -Alinhar à Direita
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_a_Direita", Lang.Label("Linha_de_Tema"), Lang.Label("Icones_a_Direita_ML"), btnAlinharDireita);

            //17 -Alinhar ao Centro
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_ao_Centro", Lang.Label("Linha_de_Tema"), Lang.Label("Centralizar_Icones_ML"), btnAlinharAoCentro);

            //18 -Alinhar pela Seleção
            BotaoRibbonHelper.CriarBotao(ribbonTabAlinhamento, "Alinhar_Selecao", Lang.Label("Linha_de_Tema"), Lang.Label("Ajustar_pela_Selecao_ML"), btnAlinharPelaSelecao);
           
            // Alinhamento is the fourth tab; its Linha_de_Tema group reuses the group text already
            // used on the Layout tab.
            abas.Add(ribbonTabAlinhamento);
            #endregion

            #region Aba Selecionar
            // **********************************************************************
            // ABA SELECIONAR
            // **********************************************************************
            Aba ribbonTabSelecionar = new Aba(Lang.Label("Selecao"));

            // Selecionar
            // 0 - Selecionar Tudo
            BotaoRibbonHelper.CriarBotao(ribbonTabSelecionar, "Selecionar_TodasEntidadesELigacoes", Lang.Label("Selecionar"), Lang.Label("Selecionar_Tudo_ML"), btnSelecionarTudo);

            // Mini Ribbon: Selecionar Todas as Entidades
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownSelecionarTodasEntidades);

            // Mini Ribbon: Selecionar Todas as Ligações
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownSelecionarTodasLigacoes);

            // 1 - Inverter Seleção
            BotaoRibbonHelper.CriarBotao(ribbonTabSelecionar, "Inverter_Selecao", Lang.Label("Selecionar"), Lang.Label("Inverter_Selecao_ML"), btnInverterSelecao);

            // Before this divider the tab mixes CriarBotao buttons with two prebuilt dropdown
            // controls: the select-all-entities and select-all-links dropdowns are appended
            // between the Selecionar Tudo and Inverter Seleção calls.
            BotaoRibbonHelper.CriarSeparador(ribbonTabSelecionar);

            // 2 - Mini Ribbon

            // Mini Ribbon: Selecionar Ligações das Entidades
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownSelecionarLigacoesDasEntidades);
       
            // Mini Ribbon: Selecionar Ligações e Entidades Ligadas
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownSelecionarLigacoesEEntidadesLigadas);

            // Mini Ribbon: Selecionar Ligações Entre Entidades
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownSelecionarLigacoesEntreEntidades);

            // Mini Ribbon: Selecionar Vizinhos em Comum
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownSelecionarVizinhosEmComum);

            // Mini Ribbon: Selecionar Vizinhos em Comum Completo
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownSelecionarVizinhosEmComumCompleto);

            // Closes the block of five selection dropdowns, each a uc field appended as it
            // currently stands, with no CriarBotao call among them.
            BotaoRibbonHelper.CriarSeparador(ribbonTabSelecionar);

            // Selecionar com Parâmetros
            BotaoRibbonHelper.CriarBotao(ribbonTabSelecionar, "Selecionar_ComParametros", "", Lang.Label("Selecao_com_Parametros_ML"), btnSelecaoComParametros);

            // The Selecionar_ComParametros call above passes an empty string as its group text
            // rather than a Lang.Label lookup; it is the only CriarBotao call in this method with
            // an empty third argument.
            BotaoRibbonHelper.CriarSeparador(ribbonTabSelecionar);

            // Remover
            BotaoRibbonHelper.CriarBotao(ribbonTabSelecionar, "Remover_Selecao", Lang.Label("Remover_Selecao_MAI"), Lang.Label("Remover_Tudo_ML"), btnRemoverSelecaoTudo);

            // The two remove-selection dropdowns are appended after the Remover_Selecao button,
            // which uses the Remover_Selecao_MAI group text.
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownRemoverSelecaoDasEntidades);            
            // Last item of the Selecao tab; nothing else is added before it is registered.
            ribbonTabSelecionar.ItemMenu.Add(ucRibbonButtonDropDownRemoverSelecaoDasLigacoes);

            // Selecao is the fifth tab.
            abas.Add(ribbonTabSelecionar);
            #endregion

            #region Aba Ferramentas

            // ************************************************************
            // ABA FERRAMENTAS
            // ************************************************************
            Aba ribbonTabFerramentas = new Aba(Lang.Label("Ferramentas"));

             //Listar
            //  0 - Listar Entidades e Ligações
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Listar_Entidades_Ligacoes", Lang.Label("Listar"), Lang.Label("Listar_Entidades_e_Ligacoes_ML"), btnListarEntidadeseLigacoes);

            // Dividers on this tab follow the single-button groups Listar, Historico and Caminho
            // in turn, giving each its own block.
            BotaoRibbonHelper.CriarSeparador(ribbonTabFerramentas);

            //Históricos
            //  xX - Históricos
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Historicos", Lang.Label("Historico"), Lang.Label("Historico"), btnHistorico);

            // The Historicos button passes the same Lang.Label key, Historico, for both its group
            // text and its caption.
            BotaoRibbonHelper.CriarSeparador(ribbonTabFerramentas);

            //Trajéto Mais Curto
            //  0 - Identificar Caminho
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Identificar_Caminho", Lang.Label("Caminho"), Lang.Label("Identificar_Caminho_ML"), btnIdentificarCaminho);

            // Closes the Caminho group; the Mesclar group after it has two buttons, one wired to
            // btnMesclarNoBoard and one to btnMesclarNoBanco.
            BotaoRibbonHelper.CriarSeparador(ribbonTabFerramentas);

            //Mesclar
            //  xX - Mesclar no Board
            
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Mesclar_No_Board", Lang.Label("Mesclar"), Lang.Label("Mesclar_no_Board_ML"), btnMesclarNoBoard);
            // Second Mesclar button; it shares the Mesclar group text with the one above.
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Mesclar_No_Banco", Lang.Label("Mesclar"), Lang.Label("Mesclar_no_Banco_ML"), btnMesclarNoBanco);

            // Opens the Buscar_Semelhantes group, whose two buttons both pass the key
            // Buscar_Duplicados and differ only in caption (Diagrama or Bases_Integradas_ML) and
            // button field.
            BotaoRibbonHelper.CriarSeparador(ribbonTabFerramentas);

            // Buscar Duplicatas
            // xX - Duplicados
            // Diagrama
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Buscar_Duplicados", Lang.Label("Buscar_Semelhantes"), Lang.Label("Diagrama"), btnBuscarSemelhantesBoard);
            // Bases Integradas
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Buscar_Duplicados", Lang.Label("Buscar_Semelhantes"), Lang.Label("Bases_Integradas_ML"), btnBuscarSemelhantesBasesIntegradas);
            // Closes the similarity group; the Enviar_dados_para group that follows is the largest
            // on this tab, with six buttons.
            BotaoRibbonHelper.CriarSeparador(ribbonTabFerramentas);

            // Enviar Dados para 
            // xX - Enviar para Novo Board
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Enviar_Analise_Vinculos", Lang.Label("Enviar_dados_para"), Lang.Label("Novo_Diagrama_ML"), btnEnviarParaNovoDiagrama);

            // 1 - Enviar para Mapas
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Enviar_Mapas", Lang.Label("Enviar_dados_para"), Lang.Label("Mapa"), btnEnviarParaMapa);

            // 2 - Enviar para Gráficos
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Enviar_Graficos", Lang.Label("Enviar_dados_para"), Lang.Label("Grafico"), btnEnviarParaGrafico);

            // 3 - Enviar para Padrões Temporais
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Enviar_Busca_Padroes", Lang.Label("Enviar_dados_para"), Lang.Label("Padroes_Temporais_ML"), btnEnviarParaPadroesTemporais);

            // 4 - Enviar para Reconhecimento Facial
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Enviar_Reconhecimento_Facial", Lang.Label("Enviar_dados_para"), Lang.Label("Reconhecimento_Facial_ML"), btnEnviarParaReconhecimentoFacial);

            // 5 - Enviar para Reconhecimento Digitais
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Enviar_Reconhecimento_Digitais", Lang.Label("Enviar_dados_para"), Lang.Label("Reconhecimento_de_Digitais_ML"), btnEnviarParaReconhecimentoDeDigitais);

            // After this divider Adicionar_Conjunto alone forms the Conjuntos group at the end of
            // the tab.
            BotaoRibbonHelper.CriarSeparador(ribbonTabFerramentas);

            // xX - Adicionar ao Conjunto
            BotaoRibbonHelper.CriarBotao(ribbonTabFerramentas, "Adicionar_Conjunto", Lang.Label("Conjuntos"), Lang.Label("Adicionar_ao_Conjunto_ML"), btnAdicionarAoConjunto);


            // Ferramentas is the sixth tab.
            abas.Add(ribbonTabFerramentas);
            #endregion

            #region Aba Analise

            // The Analise tab has no separators: all seven buttons below pass the Analise group
            // text, the same key used for the tab title.
            Aba ribbonTabAnalise = new Aba(Lang.Label("Analise"));

            // Metricas opens the tab; each later call adds one more button under the same group
            // text.
            BotaoRibbonHelper.CriarBotao(ribbonTabAnalise, "Metricas", Lang.Label("Analise"), Lang.Label("Metricas"), btnMetricas);

            BotaoRibbonHelper.CriarBotao(ribbonTabAnalise, "Centralidade", Lang.Label("Analise"), Lang.Label("Centralidades"), btnCentralidade);

            BotaoRibbonHelper.CriarBotao(ribbonTabAnalise, "Homofilia", Lang.Label("Analise"), Lang.Label("Homofilia"), btnHomofilia);

            BotaoRibbonHelper.CriarBotao(ribbonTabAnalise, "Predicao_de_Ligacao", Lang.Label("Analise"), Lang.Label("Predicao_de_Ligacoes_ML"), btnPredicaoDeLigacoes);

            BotaoRibbonHelper.CriarBotao(ribbonTabAnalise, "Deteccao_deComunidades", Lang.Label("Analise"), Lang.Label("Deteccao_de_Comunidades_ML"), btnDeteccaoDeComunidades);

            BotaoRibbonHelper.CriarBotao(ribbonTabAnalise, "Deteccao_deCliques", Lang.Label("Analise"), Lang.Label("Deteccao_de_Cliques_ML"), btnDeteccaoDeCliques);

            BotaoRibbonHelper.CriarBotao(ribbonTabAnalise, "Nucleo_CentralEPeriferias", Lang.Label("Analise"), Lang.Label("Nucleo_Central_e_Periferias_ML"), btnNucleoCentralEPeriferias);

            // Analise is the seventh tab added to abas.
            abas.Add(ribbonTabAnalise);

            #endregion

            #region Aba Pesquisar

            // ************************************************************
            // ABA PESQUISAR
            // ************************************************************
            Aba ribbonTabPesquisar = new Aba(Lang.Label("Pesquisar"));

            // 0 - Pesquisa Rapida no Board
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "PesquisaRapida_NoBoard", Lang.Label("Board"), Lang.Label("Pesquisa_Rapida_ML"), btnPesquisaRapidaNoBoard);

            // Separates the Board group, with its single quick search button, from the
            // Base_de_Dados group.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPesquisar);

            // 1 - 2 - Pesquisa Integrada Da Base
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "PesquisaVisual_Cor", Lang.Label("Base_de_Dados"), Lang.Label("Pesquisa_Visual_ML"), btnPesquisaVisual);
            // The database buttons use keys ending in _Cor, as does every later button on this
            // tab, while the board quick search key above does not.
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "PesquisaVisualPontuada_Cor", Lang.Label("Base_de_Dados"), Lang.Label("Pesquisa_Visual_Pontuada_ML"), btnPesquisaVisualPontuada);
            // Uses the Pesquisa_Rapida_ML caption, the same one as the board quick search; only
            // the group texts Board and Base_de_Dados and the button fields tell the two apart.
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "PesquisaRapida_Cor", Lang.Label("Base_de_Dados"), Lang.Label("Pesquisa_Rapida_ML"), btnPesquisaRapidaNoBancoDeDados);
            
            // Ends the database group; the three Web buttons follow under the Web group text.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPesquisar);

            // 2 - 3 - Pesquisa Na Web
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "PesquisaIntegrada_WebServices_Cor", Lang.Label("Web"), Lang.Label("Pesquisa_Web_Services_ML"), btnPesquisaWebServices);
            // Second of the three Web buttons, bound to btnEnriquecimentoDeDados.
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "EnriquecimentoDeDados_Cor", Lang.Label("Web"), Lang.Label("Enriquecimento_de_Dados_ML"), btnEnriquecimentoDeDados);
            // Pesquisa_Web is the one caption key in the Web group without the _ML suffix used by
            // the other two.
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "PesquisaWeb_Cor", Lang.Label("Web"), Lang.Label("Pesquisa_Web"), btnPesquisaWeb);

            // Isolates the file search button, which reuses the Arquivo group text from the first
            // two tabs.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPesquisar);

            // 3 - 5 Pesquisa Em pastas E Arquivos
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "PesquisaEmArquivos_Cor", Lang.Label("Arquivo"), Lang.Label("Pesquisa_em_Arquivos_ML"), btnPesquisaEmArquivos);

            // Last divider on this tab, before the single Conjuntos button, whose group text and
            // caption use the same key.
            BotaoRibbonHelper.CriarSeparador(ribbonTabPesquisar);

            // 4 - Conjuntos
            BotaoRibbonHelper.CriarBotao(ribbonTabPesquisar, "Conjuntos_Cor", Lang.Label("Conjuntos"), Lang.Label("Conjuntos"), btnConjuntos);

            // Pesquisar is the eighth tab.
            abas.Add(ribbonTabPesquisar);

            #endregion

            #region Aba Entidade

            // ************************************************************
            // ABA ENTIDADE
            // ************************************************************
            Aba ribbonTabEntidade = new Aba(Lang.Label("Entidade"), true, true, "#35d241");
            // The Entidade tab is built with two true flags and the hex colour string "#35d241",
            // like the Ligacao tab with its own colour, unlike the single-argument tabs above.
            // ucTipoEntidade is appended before any button, so it is the first item of the tab.
            ribbonTabEntidade.ItemMenu.Add(ucTipoEntidade);
            // Separates the type control from the Imagem group, whose two buttons share that group
            // text.
            BotaoRibbonHelper.CriarSeparador(ribbonTabEntidade);
           
            // Imagem
            // 1 - Alterar Ícone
            BotaoRibbonHelper.CriarBotao(ribbonTabEntidade, "Alterar_Icone", Lang.Label("Imagem"), Lang.Label("Alterar_Icone_ML"), btnAlterarIcone);

            // 2 - Alterar Imagem
            BotaoRibbonHelper.CriarBotao(ribbonTabEntidade, "Alterar_Imagem", Lang.Label("Imagem"), Lang.Label("Alterar_Imagem_ML"), btnAlterarImagemExibicao);

            // Divider before ucFormatarTamanhoIconeEntidade, another prebuilt control appended as
            // its field stands.
            BotaoRibbonHelper.CriarSeparador(ribbonTabEntidade);

            // From here the tab is mostly uc controls added directly; only
            // Entidade_RestaurarPadroesVisuais further down goes through CriarBotao.
            ribbonTabEntidade.ItemMenu.Add(ucFormatarTamanhoIconeEntidade);

            // Separator
            BotaoRibbonHelper.CriarSeparador(ribbonTabEntidade);

            // Destaque
            ribbonTabEntidade.ItemMenu.Add(ucFormatarDestaqueEntidade);

            //Separator
            BotaoRibbonHelper.CriarSeparador(ribbonTabEntidade);

            // 5 - Restaurar Padrões Visuais
            BotaoRibbonHelper.CriarBotao(ribbonTabEntidade, "Entidade_RestaurarPadroesVisuais", Lang.Label("Restaurar_Visual"), Lang.Label("Restaurar_Padrao_Visual_ML"), btnRestaurarPadraoVisualEntidade );

            //Separator
            BotaoRibbonHelper.CriarSeparador(ribbonTabEntidade);

            // 4 - Formatar Forma Geometrica
            ribbonTabEntidade.ItemMenu.Add(ucFormatarFormaGeometrica);

            // 7 - Formatar Linha de Tema Da Entidade
            ribbonTabEntidade.ItemMenu.Add(ucFormatarLinhaDeTema);

            // 8 - Formatar Caixa De Eventos Da Entidade
            ribbonTabEntidade.ItemMenu.Add(ucFormatarCaixaDeEvento);

            // Entidade is the ninth tab; its last three items are the geometric shape, theme line
            // and event box controls, with no separator between them.
            abas.Add(ribbonTabEntidade);

            #endregion

            #region Aba Ligação

            // ************************************************************
            // ABA LIGAÇÃO
            // ************************************************************
            Aba ribbonTabLigacao = new Aba(Lang.Label("Ligacao"),true,true,"#ff8000");
            // Built with two true flags and the colour string "#ff8000", like the Entidade tab.
            // The first item is ucFormatarLigacaoEstiloDirecao, appended before any separator.
            ribbonTabLigacao.ItemMenu.Add(ucFormatarLigacaoEstiloDirecao);
            // Every item on this tab except the restore button is a prebuilt uc control, so all of
            // those fields must be set before this method runs.
            BotaoRibbonHelper.CriarSeparador(ribbonTabLigacao);

            // 0 - Formatar Ligação
            ribbonTabLigacao.ItemMenu.Add(ucFormatarLigacao);

            // Separator
            BotaoRibbonHelper.CriarSeparador(ribbonTabLigacao);

            // 1 - Personalizar Distâncias
            ribbonTabLigacao.ItemMenu.Add(ucFormatarLigacaoDistancias);

            // Separator
            BotaoRibbonHelper.CriarSeparador(ribbonTabLigacao);

            // 6 - Restaurar Padrões Visuais
            BotaoRibbonHelper.CriarBotao(ribbonTabLigacao, "Ligacao_RestaurarPadroesVisuais", Lang.Label("Restaurar_Visual"), Lang.Label("Restaurar_Padrao_Visual_ML"), btnRestaurarPadraoVisualLigacao);

            // Ligacao is the tenth and last tab passed to abas.Add; nothing runs after it in this
            // method.
            abas.Add(ribbonTabLigacao);
            #endregion
        }
    }
}
