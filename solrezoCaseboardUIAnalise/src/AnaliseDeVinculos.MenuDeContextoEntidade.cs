/*
 * Builds a fresh entity context menu for the link-analysis board on every call, then opens it by
 * setting IsOpen. Items are added through ContextMenuHelper in the order they should appear, and
 * each action item is bound to one of this class's Mi*_Click handlers together with the selected
 * entity. The Explodir, common-links, common-neighbours and delete submenus carry source
 * checkboxes bound to Cb*_Checked handlers, and their initial state comes from App-wide settings.
 * While building, the method also drops temporary databases whose file no longer exists from
 * App.ConfiguracaoCaseboard and saves the configuration file.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Shapes;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using CheckBox = System.Windows.Controls.CheckBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;

#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    ///     Interaction logic for AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        #region Loaded

        /// <summary>
        /// Receives the entity the menu is built for and passes it to every action item, so each
        /// handler knows which entity was right-clicked. The menu is rebuilt on each call, so
        /// checkbox states and the lists of bases and credentials match App state at the moment the
        /// menu opens, not when the window loaded.
        /// </summary>
        private void CarregarMenuDecontextoEntidade(EntidadeVisual entidadeVisualSelecionada)
        {
            #region Menu contexto entidade

            // This is the root of the menu. Each top-level item and separator below is appended to
            // it in call order, so reordering the calls reorders the menu.
            ContextMenu menuContextoEntidade = ContextMenuHelper.CriarMenuDeContexto();

            // Each CriarItem call passes the translated label, the parent menu, a string key, the
            // click handler and the selected entity.
            ContextMenuHelper.CriarItem(Lang.Label("Recortar"), menuContextoEntidade, "Recortar",
                MiRecortar_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Copiar"), menuContextoEntidade, "Copiar", MiCopiar_Click,
                entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Colar"), menuContextoEntidade, "Arquivo_Colar", MiColar_Click,
                entidadeVisualSelecionada);

            ContextMenuHelper.CriarSeparador(menuContextoEntidade);

            ContextMenuHelper.CriarItem(Lang.Label("Editar_entidade"), menuContextoEntidade, "Editar_Entidade",
                MiEditarEntidade_Click, entidadeVisualSelecionada);
            // Shown only for multi-element selections. With two entities selected it appears. With
            // one entity and one selected link it also appears, since there is at least one entity
            // and at least one link. With a single entity and no links it is hidden. The selection
            // is queried again on each call.
            if (Board.GetEntidadesVisuaisSelecionadas().Count > 1 ||
                (Board.GetEntidadesVisuaisSelecionadas().Any() &&
                 Board.GetLigacoesVisuaisSelecionadas(true).Any()))
                ContextMenuHelper.CriarItem(Lang.Label("Editar_selecionados"), menuContextoEntidade,
                    "Editar_Selecionados",
                    MiEditarSelecionados_Click, entidadeVisualSelecionada);


            ContextMenuHelper.CriarSeparador(menuContextoEntidade);

            // Remover is a top-level item separate from Excluir do banco further down, which has
            // its own submenu and handlers.
            ContextMenuHelper.CriarItem(Lang.Label("Remover"), menuContextoEntidade, "Entidade_Excluir_Selecionados",
                MiRemover_Click, entidadeVisualSelecionada);

            #region Selecionar

            ContextMenuHelper.CriarSeparador(menuContextoEntidade);

            // Created with a null handler and a null entity, so clicking it does nothing by
            // itself; it only acts as the parent of the submenu built below.
            MenuItem miSelecionar = ContextMenuHelper.CriarItem(Lang.Label("Selecionar"), menuContextoEntidade,
                "Selecionar",
                null, null);
            // These four direction checkboxes start unchecked and get a null handler, so nothing
            // runs when they are toggled. They are built with the same trailing arguments (false,
            // null, true) as their copies under Remover_selecao.
            ContextMenuHelper.CriarItemCheckBox(Lang.Label("Sem_direcao"), "cbSelecionarSemDirecao", miSelecionar,
                "Ligacao_SemDirecao_Circular", entidadeVisualSelecionada, false, null, true);
            ContextMenuHelper.CriarItemCheckBox(Lang.Label("Entrada"), "cbSelecionarEntradas", miSelecionar,
                "Ligacao_Entrada_Circular", entidadeVisualSelecionada, false, null, true);
            ContextMenuHelper.CriarItemCheckBox(Lang.Label("Saida"), "cbSelecionarSaidas", miSelecionar,
                "Ligacao_Saida_Circular", entidadeVisualSelecionada, false, null, true);
            ContextMenuHelper.CriarItemCheckBox(Lang.Label("Bidirecional"), "cbSelecionarBidirecionais",
                miSelecionar,
                "Ligacao_Bidirecional_Circular", entidadeVisualSelecionada, false, null, true);
            ContextMenuHelper.CriarSeparador(miSelecionar);
            // The action items come after the separator, below the direction checkboxes, and
            // receive the selected entity.
            ContextMenuHelper.CriarItem(Lang.Label("Ligacoes"), miSelecionar, "Selecionar_Ligacao",
                MiSelecionarLigacoes_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Ligacoes_e_entidades_ligadas"), miSelecionar,
                "Selecionar_EntidadesLigadas",
                MiSelecionarLigacoesETerminacoes_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Ligacoes_entre_os_selecionados"), miSelecionar,
                "Ligacoes_EmComum_Amarelo",
                MiSelecionarLigacoesEntreSelecionados_Click, entidadeVisualSelecionada);

            #endregion

            // Sits directly after the Selecionar submenu with no separator between them. It reuses
            // the checkbox names cbSelecionarSemDirecao, cbSelecionarEntradas, cbSelecionarSaidas
            // and cbSelecionarBidirecionais, so two checkboxes in the open menu share each name.
            MenuItem miRemoverSelecao = ContextMenuHelper.CriarItem(Lang.Label("Remover_selecao"),
                menuContextoEntidade, "Remover_Selecao", null, null);
            ContextMenuHelper.CriarItemCheckBox(Lang.Label("Sem_direcao"), "cbSelecionarSemDirecao", miRemoverSelecao,
                "Ligacao_SemDirecao_Circular", entidadeVisualSelecionada, false, null, true);
            ContextMenuHelper.CriarItemCheckBox(Lang.Label("Entrada"), "cbSelecionarEntradas", miRemoverSelecao,
                "Ligacao_Entrada_Circular", entidadeVisualSelecionada, false, null, true);
            ContextMenuHelper.CriarItemCheckBox(Lang.Label("Saida"), "cbSelecionarSaidas", miRemoverSelecao,
                "Ligacao_Saida_Circular", entidadeVisualSelecionada, false, null, true);
            ContextMenuHelper.CriarItemCheckBox(Lang.Label("Bidirecional"), "cbSelecionarBidirecionais",
                miRemoverSelecao,
                "Ligacao_Bidirecional_Circular", entidadeVisualSelecionada, false, null, true);
            ContextMenuHelper.CriarSeparador(miRemoverSelecao);
            ContextMenuHelper.CriarItem(Lang.Label("Ligacoes"), miRemoverSelecao, "Remover_SelecaoLigacoes",
                MiRemoverSelecaoDasLigacoes_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Entidades"), miRemoverSelecao, "Remover_SelecaoEntidades",
                MiRemoverSelecaoDasEntidades_Click, entidadeVisualSelecionada);
            // Inverter_selecao is attached to the root menu, not to the Remover_selecao submenu
            // above it.
            ContextMenuHelper.CriarItem(Lang.Label("Inverter_selecao"), menuContextoEntidade, "Inverter_Selecao",
                MiInverterSelecao_Click, entidadeVisualSelecionada);


            #endregion

            ContextMenuHelper.CriarSeparador(menuContextoEntidade);

            #region Enviar selecionados para

            // Container only, with a null handler and null entity. Each child sends the selection
            // to a different target through its own handler.
            MenuItem miEnviarSelecionadosPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"),
                menuContextoEntidade, "Simba_Enviar_Analise_de_Vinculos", null, null);

            ContextMenuHelper.CriarItem(Lang.Label("Novo_diagrama"), miEnviarSelecionadosPara,
                "AnaliseDeVinculos_Cor", MiEnviarSelecionadosParaNovoDiagrama_Click,
                entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Grafico"), miEnviarSelecionadosPara, "Grafico_Cor",
                MiEnviarSelecionadosParaGrafico_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Mapa"), miEnviarSelecionadosPara, "Mapa_Cor",
                MiEnviarSelecionadosParaMapa_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), miEnviarSelecionadosPara,
                "PadroesTemporais_Cor", MiEnviarSelecionadosParaPadroesTemporais_Click,
                entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Reconhecimento_Facial"), miEnviarSelecionadosPara,
                "ReconhecimentoFacial_Hover",
                MiEnviarSelecionadosParaReconhecimentoFacial_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Reconhecimento_de_Digitais"), miEnviarSelecionadosPara,
                "ReconhecimentoDigitais_Cor", MiEnviarSelecionadosParaReconhecimentoDigital_Click,
                entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Conjunto"), miEnviarSelecionadosPara, "Conjuntos_Cor",
                MiEnviarSelecionadosParaConjunto_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Checkin"), miEnviarSelecionadosPara, "Checkin",
                MiEnviarSelecionadosParaCheckin_Click, entidadeVisualSelecionada);
            ContextMenuHelper.CriarItem(Lang.Label("Checkin_no_Banco_Temporario"), miEnviarSelecionadosPara,
                "Checkin_Banco_Temporario",
                MiEnviarSelecionadosParaCheckinBancoTemporario_Click, entidadeVisualSelecionada);

            #endregion

            ContextMenuHelper.CriarSeparador(menuContextoEntidade);

            #region Explodir

            // CriarItemCheckBox returns a MenuItem whose Header is cast to CheckBox here. If the
            // Header were anything else, the cast would throw InvalidCastException. The initial
            // checked state mirrors App.PesquisarBaseCaseboard.
            MenuItem miExplodir = ContextMenuHelper.CriarItem(Lang.Label("Explodir"), menuContextoEntidade,
                "Explodir", null, null);
            ((CheckBox)ContextMenuHelper.CriarItemCheckBox(Lang.Label("Base_de_Inteligencia"), "BaseInteligencia", miExplodir,
                "Logomarca_Caseboard", entidadeVisualSelecionada, true, CbBaseDeInteligencia_Checked, false).Header).IsChecked
                =
                    App.PesquisarBaseCaseboard;
            // The parent checkbox is disabled when there are no integrated connections. It is
            // checked when at least one connection is selected for the session. For example, with
            // two connections and one selected, it is enabled and checked; with none, it is
            // disabled and unchecked.
            MenuItem bi = ContextMenuHelper.CriarItemCheckBox(Lang.Label("Bases_Integradas"), "BasesIntegradas",
                miExplodir,
                "BasesIntegradas_Cor", entidadeVisualSelecionada, true, CbBaseIntegrada_Checked, false);
            ((CheckBox)bi.Header).IsEnabled = App.ConexoesBasesIntegradas.Any();
            ((CheckBox)bi.Header).IsChecked =
                App.ConexoesBasesIntegradas.Any(con => con.SelecionadoSessaoCaseboard);

            // Adds one child checkbox per integrated connection, labelled with NomeArquivo. Each
            // child takes its initial state from SelecionadoSessaoCaseboard and passes c.ID as the
            // last argument.
            foreach (ArquivoCaseboard c in App.ConexoesBasesIntegradas)
                ContextMenuHelper.CriarItemCheckBox(c.NomeArquivo, "", bi, "", entidadeVisualSelecionada, true,
                    CbBaseIntegrada_Checked1, c.SelecionadoSessaoCaseboard, c.ID);

            // Enabled only when at least one temporary database is Valido. Checked only when some
            // database is both selected and Valido, so a selected but invalid one does not count.
            MenuItem bt = ContextMenuHelper.CriarItemCheckBox(Lang.Label("Banco_Temporario"), "BancoTemporario",
                miExplodir, "BancoTemporario_Cor", entidadeVisualSelecionada, true, CbBancosTemporarios_Checked,
                false);
            ((CheckBox)bt.Header).IsEnabled = App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.Valido);
            ((CheckBox)bt.Header).IsChecked = App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.SelecionadoSessaoCaseboard && con.Valido);
            // Records whether the temporary-database list was changed, so the configuration is
            // saved once after the loop and not for every removal.
            bool salvarDef = false;
            // Iterates over a ToList snapshot of the valid databases, so removing entries from
            // BancosTemporarios inside the loop does not disturb the enumeration.
            foreach (BancoTemporario c in App.ConfiguracaoCaseboard.BancosTemporarios
                     .Where(con => con.Valido).ToList())
            {
                // A valid entry whose file is missing is removed from the configuration and gets
                // no menu item, so it disappears from this and later menus.
                if (!File.Exists(c.Path))
                {
                    App.ConfiguracaoCaseboard.BancosTemporarios.Remove(c);
                    salvarDef = true;
                }
                else
                {
                    // Only databases whose file exists reach this branch. Because of the Where
                    // filter, c.Valido is true here, so the child is enabled, and its check state
                    // follows the session selection.
                    MenuItem biItem = ContextMenuHelper.CriarItemCheckBox(c.Nome, "", bt, "",
                        entidadeVisualSelecionada,
                        true,
                        CbBancosTemporarios_Checked1, c.SelecionadoSessaoCaseboard, c.ID);
                    ((CheckBox)biItem.Header).IsEnabled = c.Valido;
                    ((CheckBox)biItem.Header).IsChecked = c.SelecionadoSessaoCaseboard;
                }
            }

            // After removals, the parent's enabled state is recomputed, because the deleted
            // entries may have been the only valid ones. The changed configuration is then written
            // out.
            if (salvarDef)
            {
                ((CheckBox)bt.Header).IsEnabled = App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.Valido);
                App.SalvarArquivoConfiguracao();
            }

            // Enabled only when at least one enrichment credential exists. Checked when any
            // credential is selected for the session.
            MenuItem ed = ContextMenuHelper.CriarItemCheckBox(Lang.Label("Enriquecimento_de_Dados"),
                "EnriquecimentoDeDados",
                miExplodir, "EnriquecimentoDeDados_Cor", entidadeVisualSelecionada, true,
                CbEnriquecimentoDeDados_Checked,
                false);
            ((CheckBox)ed.Header).IsEnabled = App.ConfiguracaoCaseboard.CredenciaisED.Any();
            ((CheckBox)ed.Header).IsChecked = App.ConfiguracaoCaseboard.CredenciaisED.Any(cred => cred.SelecionadoSessaoCaseboard);

            // Adds one child per credential, labelled and keyed by the service name with the
            // "Ico_" prefix. Unlike the other lists, the child receives the CredencialED object
            // itself as its last argument instead of an ID.
            foreach (CredencialED c in App.ConfiguracaoCaseboard.CredenciaisED)
                ContextMenuHelper.CriarItemCheckBox(c.Servico.ToString(), "", ed, "Ico_" + c.Servico.ToString(),
                    entidadeVisualSelecionada,
                    true, CbEnriquecimentoDeDados_Checked1, c.SelecionadoSessaoCaseboard, c);


            ContextMenuHelper.CriarSeparador(miExplodir);

            // This is the item that actually runs the explosion. The checkboxes above only set
            // which sources are used before it is clicked.
            ContextMenuHelper.CriarItem(Lang.Label("Explodir"), miExplodir, "Explodir", MiExecutarExplodir_Click,
                entidadeVisualSelecionada);

            #endregion

            // Attached to the root menu, not inside the Explodir submenu.
            ContextMenuHelper.CriarItem(Lang.Label("Explodir_com_filtro"), menuContextoEntidade,
                "Explodir_ComFiltro",
                MiExplodirComFiltro_Click, entidadeVisualSelecionada);

            #region Ligações em comum

            // Reuses the Explodir source checkboxes and handlers but adds no per-connection or
            // per-database children. The temporary-database checkbox here also counts entries
            // regardless of Valido, unlike in the Explodir submenu.
            MenuItem miLigacoesEmComum = ContextMenuHelper.CriarItem(Lang.Label("Ligacoes_em_comum"),
                menuContextoEntidade, "Ligacoes_EmComum_Azul", null, null);
            ((CheckBox)ContextMenuHelper.CriarItemCheckBox(Lang.Label("Base_de_Inteligencia"), "BaseInteligencia",
                miLigacoesEmComum, "Logomarca_Caseboard", entidadeVisualSelecionada, true,
                CbBaseDeInteligencia_Checked, false).Header).IsChecked = App.PesquisarBaseCaseboard;
            MenuItem li = ContextMenuHelper.CriarItemCheckBox(Lang.Label("Bases_Integradas"), "BasesIntegradas",
                miLigacoesEmComum, "BasesIntegradas_Cor", entidadeVisualSelecionada, true,
                CbBaseIntegrada_Checked, false);
            ((CheckBox)li.Header).IsChecked = App.ConexoesBasesIntegradas.Any(con => con.SelecionadoSessaoCaseboard);
            ((CheckBox)li.Header).IsEnabled = App.ConexoesBasesIntegradas.Any();
            MenuItem lt = ContextMenuHelper.CriarItemCheckBox(Lang.Label("Banco_Temporario"), "BancoTemporario",
                miLigacoesEmComum, "BancoTemporario_Cor", entidadeVisualSelecionada, true,
                CbBancosTemporarios_Checked,
                false);
            ((CheckBox)lt.Header).IsChecked = App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.SelecionadoSessaoCaseboard);
            ((CheckBox)lt.Header).IsEnabled = App.ConfiguracaoCaseboard.BancosTemporarios.Any();
            ContextMenuHelper.CriarSeparador(miLigacoesEmComum);
            ContextMenuHelper.CriarItem(Lang.Label("Buscar_ligacoes_em_comum"), miLigacoesEmComum,
                "Ligacoes_EmComum_Azul",
                MiExecutarLigacoesEmComum_Click, entidadeVisualSelecionada);

            #endregion

            #region Vizinhos em comum

            // Built the same way as the common-links submenu: three source checkboxes sharing the
            // Explodir handlers, a separator, and then two action items.
            MenuItem miVizinhosEmComum = ContextMenuHelper.CriarItem(Lang.Label("Vizinhos_em_comum"),
                menuContextoEntidade,
                "Vizinhos_EmComum", null, null);

            ((CheckBox)ContextMenuHelper.CriarItemCheckBox(Lang.Label("Base_de_Inteligencia"), "BaseInteligencia",
                miVizinhosEmComum, "Logomarca_Caseboard", entidadeVisualSelecionada, true,
                CbBaseDeInteligencia_Checked, false).Header).IsChecked = App.PesquisarBaseCaseboard;
            MenuItem vi = ContextMenuHelper.CriarItemCheckBox(Lang.Label("Bases_Integradas"), "BasesIntegradas",
                miVizinhosEmComum, "BasesIntegradas_Cor", entidadeVisualSelecionada, true, CbBaseIntegrada_Checked,
                false);
            ((CheckBox)vi.Header).IsChecked = App.ConexoesBasesIntegradas.Any(con => con.SelecionadoSessaoCaseboard);
            ((CheckBox)vi.Header).IsEnabled = App.ConexoesBasesIntegradas.Any();
            MenuItem vt = ContextMenuHelper.CriarItemCheckBox(Lang.Label("Banco_Temporario"), "BancoTemporario",
                miVizinhosEmComum,
                "BancoTemporario_Cor", entidadeVisualSelecionada, true, CbBancosTemporarios_Checked,
                false);
            ((CheckBox)vt.Header).IsChecked = App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.SelecionadoSessaoCaseboard);
            ((CheckBox)vt.Header).IsEnabled = App.ConfiguracaoCaseboard.BancosTemporarios.Any();
            ContextMenuHelper.CriarSeparador(miVizinhosEmComum);
            ContextMenuHelper.CriarItem(Lang.Label("Buscar_vizinhos_em_comum"), miVizinhosEmComum,
                "Ligacoes_EmComum_Azul",
                MiExecutarVizinhosEmComum_Click, entidadeVisualSelecionada);


            // This second action uses its own handler, MiExecutarVizinhosEmComumSimultaneos_Click,
            // instead of MiExecutarVizinhosEmComum_Click.
            ContextMenuHelper.CriarItem(Lang.Label("Buscar_vizinhos_em_comum_simultaneos"), miVizinhosEmComum,
                "Vizinhos_EmComumSimultaneos",
                MiExecutarVizinhosEmComumSimultaneos_Click, entidadeVisualSelecionada);

            #endregion

            ContextMenuHelper.CriarSeparador(menuContextoEntidade);

            ContextMenuHelper.CriarItem(Lang.Label("Pesquisar_registros_semelhantes"), menuContextoEntidade,
                "Buscar_Duplicados",
                MiPesquisarRegistrosSemelhantes_Click, entidadeVisualSelecionada);

            ContextMenuHelper.CriarSeparador(menuContextoEntidade);

            #region Excluir do banco

            // The intelligence-base checkbox in this submenu uses
            // CbExcluirDaBaseDeInteligencia_Checked instead of the shared
            // CbBaseDeInteligencia_Checked. Its initial state still comes from
            // App.PesquisarBaseCaseboard.
            MenuItem miExcluirDoBanco = ContextMenuHelper.CriarItem(Lang.Label("Excluir_do_banco"),
                menuContextoEntidade, "Banco_Excluir_Dados_Selecionados",
                null, null);

            ((CheckBox)ContextMenuHelper.CriarItemCheckBox(Lang.Label("Base_de_Inteligencia"), "BaseInteligencia",
                miExcluirDoBanco, "Logomarca_Caseboard", entidadeVisualSelecionada, true,
                    CbExcluirDaBaseDeInteligencia_Checked, false).Header)
                .IsChecked = App.PesquisarBaseCaseboard;

            // Adicionando de forma dinamica os Bancos Temporarios ativos
            if (App.ConfiguracaoCaseboard.BancosTemporarios.Any(x => x.Valido))
            {
                // Reset because the Explodir pass has already saved its own removals. Only entries
                // removed in this loop trigger the save below.
                salvarDef = false;
                // This separator is added only when valid temporary databases exist, so it splits
                // the base checkbox from the per-database list.
                ContextMenuHelper.CriarSeparador(miExcluirDoBanco);
                foreach (BancoTemporario cr in App.ConfiguracaoCaseboard.BancosTemporarios
                             .Where(x => x.Valido).ToList())
                {
                    if (!File.Exists(cr.Path))
                    {
                        App.ConfiguracaoCaseboard.BancosTemporarios.Remove(cr);
                        salvarDef = true;
                    }
                    else
                    {
                        // The label is the database name followed by the translated word for
                        // temporary in parentheses. The BancoTemporario object itself is passed as
                        // the last argument for CbExcluirDoBancoTemporario_Checked.
                        ContextMenuHelper.CriarItemCheckBox(cr.Nome + " (" + Lang.Label("Temporario") + ")", "",
                            miExcluirDoBanco,
                            "BancoTemporario_Cor", entidadeVisualSelecionada, true,
                            CbExcluirDoBancoTemporario_Checked, cr.SelecionadoSessaoCaseboard, cr);
                    }
                }

                if (salvarDef)
                {
                    App.SalvarArquivoConfiguracao();
                }
            }

            ContextMenuHelper.CriarSeparador(miExcluirDoBanco);

            // Runs the deletion against whatever sources are checked in this submenu at the moment
            // it is clicked.
            ContextMenuHelper.CriarItem(Lang.Label("Excluir_do_banco"), miExcluirDoBanco,
                "Banco_Excluir_Dados_Selecionados",
                MiExecutarExcluirDoBanco_Click, entidadeVisualSelecionada);

            #endregion

            // Abrir menu              
            menuContextoEntidade.IsOpen = true;
        }

        #endregion
    }
}
