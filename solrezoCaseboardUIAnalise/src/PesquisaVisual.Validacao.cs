/*
 * Merges duplicate links and entities found by a search, and checks a visual query on the board
 * before it runs. RetornarLigacoesDistintasColab and RetornarEntidadesDistintasColab group items
 * by HashDiscriminadores, keep the first item of each group as the master, fold the other items'
 * JSON attributes into it, and set its "Origem" attribute and IdColab.
 * VerificarConformidadesDaPesquisa runs the validation methods in a fixed order and stops at the
 * first one that fails; each failing check has already shown its own message box.
 * ValidarGruposNaPesquisa relies on SepararEntidadesEmGrupos and ListarGrupo, which split the
 * board's icon entities into connected groups by following their visual links.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json.Linq;
using Syncfusion.Data;
using Syncfusion.Data.Extensions;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Tesseract;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisual : ChromelessWindow
    {
        #region Resultado

        /// <summary>
        /// Returns one link per distinct HashDiscriminadores, in the order the groups first appear
        /// in the input. The master is the first link of its group, so input order decides which
        /// link survives and whose attribute values take priority. Only masters are returned, and a
        /// master's JSON is rewritten only when its group has more than one member.
        /// </summary>
        private List<Ligacao> RetornarLigacoesDistintasColab(List<Ligacao> ligacoesResultadoBusca)
        {
            List<Ligacao> ligacoesDistintas = new List<Ligacao>();

            // Groups by hash; every group has at least one member, so each group adds exactly one
            // master to the result.
            ligacoesResultadoBusca
            .GroupBy(lig => lig.HashDiscriminadores)
            .Select(group => new { Group = group, Count = group.Count() })
            .Where(arg => arg.Count >= 1)
            .ForEach(ligacaoAgrupada =>
            {
                // The master's attributes are kept as they are; the other members only fill in
                // keys the master lacks.
                var ligacaoMaster = ligacaoAgrupada.Group.First();

                // A single-member group skips all merging and is added unchanged, including its
                // IdColab and its Origem attribute.
                if (ligacaoAgrupada.Count > 1)
                {
                    var j = ligacaoMaster.GetJAtributos();
                    var jAtributosMet = j["AtributosEspecificos"];
                    var jAtributosPad = j["AtributosPadrao"];

                    AtributoHelperGetParametros parametroGetAtributo = new AtributoHelperGetParametros
                    {
                        AplicarMascara = false,
                        RetornarComoString = true
                    };
                    AtributoHelperSetParametros parametroSetAtributo = new AtributoHelperSetParametros
                    {
                        MascaraCustomizada = "",
                        GerarHash = false
                    };

                    //o colab será o mais baixo para que seja possivel solicitar fontes para uma quantidade maior de colabs
                    //é utilizado o colab mais baixo da ligação/entidade.
                    int colabMaisBaixoLigacaoAgrupada = 0;

                    // Members are visited in group order, so when two members both supply a key
                    // the master lacks, the earlier one wins: once copied, the key is no longer
                    // null for later members.
                    foreach (Ligacao ligacao in ligacaoAgrupada.Group)
                    {
                        if (ligacao != ligacaoMaster)
                        {
                            var jSecundario = ligacao.GetJAtributos();
                            var jAtributosMetSecundario = jSecundario["AtributosEspecificos"];
                            var jAtributosPadSecundario = jSecundario["AtributosPadrao"];

                            bool houveMerge = false;

                            // Copies each specific attribute of the member whose name is missing
                            // from the master's AtributosEspecificos. Keys already present on the
                            // master are never overwritten, even when the member's value differs.
                            foreach (JProperty atributoPropertySec in jAtributosMetSecundario.Children())
                            {
                                if (jAtributosMet[atributoPropertySec.Name] == null)
                                {
                                    jAtributosMet[atributoPropertySec.Name] = atributoPropertySec.Value;
                                    houveMerge = true;
                                }
                            }

                            // Standard attributes take the member's value from its AtributosPadrao
                            // section but store it in the master's AtributosEspecificos section,
                            // and only when the master has no value under that name there.
                            var atributoPadraoDeListagem = AtributoHelper.GetAtributosPadraoEntidade(true, true);

                            foreach (var atributoPadrao in atributoPadraoDeListagem)
                            {
                                if (jAtributosMet[atributoPadrao.Nome] == null && jAtributosPadSecundario[atributoPadrao.Nome] != null)
                                {
                                    jAtributosMet[atributoPadrao.Nome] = jAtributosPadSecundario[atributoPadrao.Nome];
                                    houveMerge = true;                               
                                }
                            }

                            //se ouve um merge de atributo, os jatributos machines do erigacaoMaster precisa sobrescrever json["AtributosEspecificos"]
                            if (houveMerge)
                            {
                                // Puts the merged sections back on j before SetValorAtributo works
                                // on the object, so the call sees the added keys.
                                j["AtributosEspecificos"] = jAtributosMet;
                                j["AtributosPadrao"] = jAtributosPad;

                                AtributoHelper.SetValorAtributo(j, parametroSetAtributo);
                            }

                            // Keeps the lowest positive IdColab among the secondaries. If no
                            // secondary has one, it stays 0.
                            if (ligacao.IdColab > 0 && (colabMaisBaixoLigacaoAgrupada == 0 || ligacao.IdColab < colabMaisBaixoLigacaoAgrupada))
                            {
                                colabMaisBaixoLigacaoAgrupada = ligacao.IdColab;
                            }
                        }
                    }

                    // The Origem model is looked up by name with First, which throws if the
                    // standard link attributes contain no attribute named "Origem".
                    parametroGetAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).First(atr => atr.Nome == "Origem");
                    parametroSetAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).First(atr => atr.Nome == "Origem");

                    // The colab model's name is used in both branches below to build the Origem
                    // value.
                    var modeloColab = ColabHelper.GetModeloColab();

                    //se é da base, ignora colab do lado do cliente (do "profissional") e usa o da base
                    if (ligacaoMaster.IdBanco > 0)
                    {
                        //define a origem como da base e o nome do modelo dentro da origem
                        parametroSetAtributo.ValorAtributo = $"{App.Modelo.Nome}; {modeloColab.Nome}";
                        // Only the secondaries' colabs count here, not the master's own. For
                        // example, a master with IdBanco 3 and secondaries with IdColab 7 and 4
                        // ends with IdColab 4.
                        ligacaoMaster.IdColab = colabMaisBaixoLigacaoAgrupada;
                    }
                    //se é do lado do "profissional", que é aqui, define o colab como sendo o do lado do profissional
                    else if (ligacaoMaster.IdColab > 0)
                    {
                        // When the master has neither IdBanco nor IdColab above zero, neither
                        // branch sets ValorAtributo before the call below.
                        parametroSetAtributo.ValorAtributo = modeloColab.Nome;
                    }

                    AtributoHelper.SetValorAtributo(j, parametroSetAtributo);

                    // Stores the rewritten JSON on the master. The secondaries are not changed
                    // here beyond being read, and they are left out of the result.
                    ligacaoMaster.SetJAtributos(j, true);
                }

                // Runs for every group, so the result holds exactly one item per distinct hash.
                ligacoesDistintas.Add(ligacaoMaster);
            });

            return ligacoesDistintas;
        }

        /// <summary>
        /// Same merge as RetornarLigacoesDistintasColab, applied to entities. The first entity of
        /// each HashDiscriminadores group is kept and enriched, and the others are dropped. The
        /// Origem model comes from the standard entity attributes instead of the link ones.
        /// </summary>
        private List<Entidade> RetornarEntidadesDistintasColab(List<Entidade> entidadesResultadoBusca)
        {
            List<Entidade> entidadesDistintas = new List<Entidade>();

            entidadesResultadoBusca
            .GroupBy(ent => ent.HashDiscriminadores)
            .Select(group => new { Group = group, Count = group.Count() })
            .Where(arg => arg.Count >= 1)
            .ForEach(entidadeAgrupada =>
            {
                // Input order decides the master, so its own values are never replaced by those of
                // later duplicates.
                var entidadeMaster = entidadeAgrupada.Group.First();

                if (entidadeAgrupada.Count > 1)
                {
                    var j = entidadeMaster.GetJAtributos();
                    var jAtributosMet = j["AtributosEspecificos"];
                    var jAtributosPad = j["AtributosPadrao"];

                    AtributoHelperGetParametros parametroGetAtributo = new AtributoHelperGetParametros
                    {
                        AplicarMascara = false,
                        RetornarComoString = true
                    };
                    AtributoHelperSetParametros parametroSetAtributo = new AtributoHelperSetParametros
                    {
                        MascaraCustomizada = "",
                        GerarHash = false
                    };

                    //o colab será o mais baixo para que seja possivel solicitar fontes para uma quantidade maior de colabs
                    //é utilizado o colab mais baixo da ligação/entidade.
                    int colabMaisBaixoEntidadeAgrupada = 0;

                    // The first member that supplies a missing key wins; later members cannot
                    // overwrite that key.
                    foreach (Entidade entidade in entidadeAgrupada.Group)
                    {
                        if (entidade != entidadeMaster)
                        {
                            var jSecundario = entidade.GetJAtributos();
                            var jAtributosMetSecundario = jSecundario["AtributosEspecificos"];
                            var jAtributosPadSecundario = jSecundario["AtributosPadrao"];

                            bool houveMerge = false;

                            //Atributos que não foram definidos na entidade principal
                            foreach (JProperty atributoPropertySec in jAtributosMetSecundario.Children())
                            {
                                if (jAtributosMet[atributoPropertySec.Name] == null)
                                {
                                    jAtributosMet[atributoPropertySec.Name] = atributoPropertySec.Value;
                                    houveMerge = true;
                                }
                            }

                            var atributoPadraoDeListagem = AtributoHelper.GetAtributosPadraoEntidade(true, true);

                            //Atributos padrões que não foram definidos na entidade principal
                            foreach (var atributoPadrao in atributoPadraoDeListagem)
                            {
                                // The member's standard value is written under the same name into
                                // the master's AtributosEspecificos section, not into its
                                // AtributosPadrao section.
                                if (jAtributosMet[atributoPadrao.Nome] == null && jAtributosPadSecundario[atributoPadrao.Nome] != null)
                                {
                                    jAtributosMet[atributoPadrao.Nome] = jAtributosPadSecundario[atributoPadrao.Nome];
                                    houveMerge = true;
                                }
                            }

                            //se ouve um merge de atributo, os jatributos machines do entidadeMaster precisa sobrescrever json["AtributosEspecificos"]
                            if (houveMerge)
                            {
                                j["AtributosEspecificos"] = jAtributosMet;
                                j["AtributosPadrao"] = jAtributosPad;

                                AtributoHelper.SetValorAtributo(j, parametroSetAtributo);
                            }

                            // Keeps the lowest positive IdColab among the secondaries. It
                            // stays 0 when none does, so a master from the base can end up with
                            // IdColab 0.
                            if (entidade.IdColab > 0 && (colabMaisBaixoEntidadeAgrupada == 0 || entidade.IdColab < colabMaisBaixoEntidadeAgrupada))
                            {
                                colabMaisBaixoEntidadeAgrupada = entidade.IdColab;
                            }
                        }
                    }

                    // First throws if no standard entity attribute is named "Origem".
                    parametroGetAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Origem");
                    parametroSetAtributo.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Origem");

                    var modeloColab = ColabHelper.GetModeloColab();

                    //se é da base, ignora colab do lado do cliente (do "profissional") e usa o da base
                    if (entidadeMaster.IdBanco > 0)
                    {
                        parametroSetAtributo.ValorAtributo = $"{App.Modelo.Nome}; {modeloColab.Nome}";
                        // For example, a master with IdBanco above zero and secondaries with
                        // IdColab 5 and 2 ends with IdColab 2. The master's previous IdColab is
                        // discarded.
                        entidadeMaster.IdColab = colabMaisBaixoEntidadeAgrupada;
                    }
                    //se é do lado do "profissional", que é aqui, define o colab como sendo o do lado do profissional
                    else if (entidadeMaster.IdColab > 0)
                    {
                        parametroSetAtributo.ValorAtributo = modeloColab.Nome;
                    }

                    // Runs for every merged group, whichever Origem branch was taken.
                    AtributoHelper.SetValorAtributo(j, parametroSetAtributo);

                    // The master now carries the merged JSON and is the only member of its group
                    // that reaches the result list.
                    entidadeMaster.SetJAtributos(j, true);
                }

                entidadesDistintas.Add(entidadeMaster);
            });

            return entidadesDistintas;
        }

        #endregion
        #region Validar Condições

        /// <summary>
        /// Each check returns false after showing its own message, so the user sees at most one
        /// problem per attempt. Order matters: ValidarBancosDeDados can remove temporary databases
        /// and save the configuration, which happens before any structural check is reached.
        /// </summary>
        public bool VerificarConformidadesDaPesquisa()
        {
            // This runs before ValidarBancosDeDados, so a selected temporary database whose file
            // is gone passes here and is caught in the next step.
            if (!ValidarConexoesSelecionadas()) { return false; }

            if (!ValidarBancosDeDados()) { return false; }

            if (!ValidarExistenciaEntidadesPesquisa()) { return false; }

            if (!ValidarSaidaDaPesquisa()) { return false; }

            //verifica se só existe apenas uma forma de entidades na pesquisa
            if (!ValidarGruposNaPesquisa()) { return false; }

            //Se todas as entidades nos grupos, possuem conexões
            if (!ValidarEstruturaDasEntidadesComContagem()) { return false; }

            //Se os campos com soma, possuem a ligação de número, que possual campo com soma
            if (!ValidarEstruturaDasEntidadesComSoma()) { return false; }

            //Condições de conjuntos são válidas
            if (!ValidarCondicoesDeConjuntos()) { return false; }

            return true;
        }

        /// <summary>
        /// Passes when the search targets the Caseboard base, or when at least one integrated
        /// connection or temporary database is marked as selected for the session. Otherwise it
        /// warns the user and fails.
        /// </summary>
        private bool ValidarConexoesSelecionadas()
        {
            if (App.PesquisarBaseCaseboard) { return true; }

            if (App.ConexoesBasesIntegradas.Any(con => con.SelecionadoSessaoCaseboard)) { return true; }

            if (App.ConfiguracaoCaseboard.BancosTemporarios.Any(con => con.SelecionadoSessaoCaseboard)) { return true; }

            CbMessageBox.Show(Lang.Message("Nao_ha_nenhuma_conexao_selecionada_Selecione_pelo_menos_uma_conexao_antes_de_pesquisar"),
                Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

            return false;
        }

        /// <summary>
        /// Drops temporary databases whose file no longer exists, both from the tree and from the
        /// configuration. It fails only when a dropped entry was checked, so removing unchecked
        /// entries still lets the search run.
        /// </summary>
        private bool ValidarBancosDeDados()
        {
            // Finds the tree node that holds the temporary database items by its name within
            // tvConexoes.
            TreeViewItem tvBancosTemporarios = ObjetoVisualHelper.FindChild(tvConexoes, "tviBancosTemporarios", typeof(TreeViewItem)) as TreeViewItem;

            bool excluiuBancoDoDAta = false;

            bool removeuBancoSelecionado = false;

            // When the licence does not allow temporary databases, nothing is checked or removed
            // and the method returns true.
            if (App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoTemporario, false))
            {
                //iterando uma cópia pryra que esteja sendo adicionado ou removido itens ao mesmo tempo,
                //a source era atualizado e gera erro -> era o que acontecia anteriormente usando ItemSource
                List<UCTreeViewItemCheckBox> tviBancosTemporarios = ((ItemsControl)tvBancosTemporarios).Items.OfType<UCTreeViewItemCheckBox>().ToList();

                foreach (UCTreeViewItemCheckBox tviBancoTemporario in tviBancosTemporarios)
                {
                    // The checkbox Tag must hold the database ID as a boxed int, or the cast
                    // throws. An item with no matching configuration entry is left in the tree.
                    BancoTemporario banco = App.ConfiguracaoCaseboard.BancosTemporarios.FirstOrDefault(bas => bas.ID == (int)tviBancoTemporario.ckSelecionar.Tag);

                    if (banco != null)
                    {
                        //se banco de dados temporário não existir
                        if (!File.Exists(banco.Path))
                        {
                            // Only a checked item makes the search fail; removing an unchecked one
                            // is silent.
                            if (tviBancoTemporario.ckSelecionar.IsChecked is true)
                            {
                                removeuBancoSelecionado = true;
                            }

                            ((ItemsControl)tvBancosTemporarios).Items.Remove(tviBancoTemporario);
                            // The entry is removed from both the tree and the configuration, so
                            // the two stay in step.
                            App.ConfiguracaoCaseboard.BancosTemporarios.Remove(banco);

                            excluiuBancoDoDAta = true;
                        }
                    }
                }
            }

            // Saves the configuration once, after all removals, rather than once per removed
            // database.
            if (excluiuBancoDoDAta) { App.SalvarArquivoConfiguracao(); }

            // Removals still count even when the method fails here, because the configuration was
            // already saved above.
            if (removeuBancoSelecionado)
            {
                CbMessageBox.Show(Lang.Message("Um_Banco_Temporario_selecionado_nao_foi_encontrado_e_foi_excluido_da_lista_Execute_a_pesquisa_novamente"),
                Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails when the board holds no visual entities at all, whatever their type.
        /// </summary>
        private bool ValidarExistenciaEntidadesPesquisa()
        {
            if (Board.GetEntidadesVisuais().Count == 0)
            {
                CbMessageBox.Show(Lang.Message("A_pesquisa_esta_vazia_Adicione_algum_item_antes_de_executar_a_pesquisa"),
                    Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes when at least one visual entity, or failing that at least one visual link, has
        /// IdBanco equal to 1. It warns only when both counts are zero.
        /// </summary>
        private bool ValidarSaidaDaPesquisa()
        {
            if (Board.GetEntidadesVisuais().Count(ent => ent.Entidade.IdBanco == 1) == 0)
            {
                if (Board.GetLigacoesVisuais().Count(lig => lig.Ligacao.IdBanco == 1) == 0)
                {
                    CbMessageBox.Show(Lang.Message("Defina_pelo_menos_um_item_como_saida_da_pesquisa_antes_de_executar_a_pesquisa"),
                    Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only icon entities are grouped. A board with no icon entities forms zero groups and
        /// passes; two separate clusters form two groups and fail.
        /// </summary>
        private bool ValidarGruposNaPesquisa()
        {
            if (SepararEntidadesEmGrupos(Board, TipoEntidade.Icone).Count > 1)
            {
                CbMessageBox.Show(Lang.Message("As_entidades_da_pesquisa_devem_estar_ligadas_de_maneira_que_somente_um_grupo_seja_formado"),
                Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Works on a filtered copy of the board's entities, which ListarGrupo shrinks on each
        /// call. Each call removes at least one entity, so the loop ends. For example, with icons
        /// A–B linked and C alone, the result is [[A, B], [C]].
        /// </summary>
        public List<List<EntidadeVisual>> SepararEntidadesEmGrupos(Board board, TipoEntidade tipoEntidade)
        {
            //captura todos os grupos distintos de entidades
            List<List<EntidadeVisual>> entidadesAgrupadasPorGrupo = new List<List<EntidadeVisual>>();

            // Entities of other types are left out of the copy, so links that pass through them do
            // not join groups.
            List<EntidadeVisual> entidades = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == tipoEntidade).ToList();

            while (entidades.Count > 0)
            {
                List<EntidadeVisual> entidadesDoGrupo = new List<EntidadeVisual>();

                // ListarGrupo removes the returned group's members from entidades, which is what
                // lets the while loop end.
                entidadesDoGrupo = ListarGrupo(entidades);
                entidadesAgrupadasPorGrupo.Add(entidadesDoGrupo);
            }

            return entidadesAgrupadasPorGrupo;
        }

        /// <summary>
        /// Collects the connected group of the list's first entity, level by level. entidadesGrupo
        /// holds the entities found in the last round, and entidadesPorta gathers all of them.
        /// Requires a non-empty list, and removes every returned entity from the caller's list.
        /// </summary>
        public static List<EntidadeVisual> ListarGrupo(List<EntidadeVisual> entidadesBoard)
        {
            List<EntidadeVisual> entidadesGrupo = new List<EntidadeVisual>();

            List<EntidadeVisual> entidadesPorta = new List<EntidadeVisual>();

            // Seeds both the current level and the result with the first entity.
            entidadesGrupo.Add(entidadesBoard[0]);

            entidadesPorta.Add(entidadesBoard[0]);

            // Removing the seed first keeps it from being added again when a neighbour links back
            // to it.
            entidadesBoard.Remove(entidadesBoard[0]);

            // Set to true whenever a round finds at least one new neighbour; a round that finds
            // none ends the loop.
            bool entrouNoIf = false;
            do
            {
                List<EntidadeVisual> entidadesLigadasListaConsistente = new List<EntidadeVisual>();

                // Only the entities found in the previous round are expanded; earlier rounds have
                // already been removed from entidadesBoard and cannot be found again.
                foreach (EntidadeVisual entidade in entidadesGrupo)
                {
                    foreach (var ligacao in entidade.LigacoesVisuais)
                    {
                        // Picks the link's other end by Guid. If EntidadeA is not this entity, the
                        // neighbour is A; otherwise it is B, unless B is also this entity, as in a
                        // self-link, which adds nothing.
                        if (ligacao.Ligacao.EntidadeA.Guid != entidade.Entidade.Guid)
                        {
                            if (entidadesBoard.Contains(ligacao.EntidadeVisualA) && !entidadesLigadasListaConsistente.Contains(ligacao.EntidadeVisualA))
                            {
                                entidadesLigadasListaConsistente.Add(ligacao.EntidadeVisualA);
                            }
                        }
                        else
                        {
                            // A neighbour is added only while it is still in entidadesBoard, which
                            // excludes visited entities and entities outside the filtered list.
                            if (ligacao.Ligacao.EntidadeB.Guid != entidade.Entidade.Guid)
                            {
                                if (entidadesBoard.Contains(ligacao.EntidadeVisualB) && !entidadesLigadasListaConsistente.Contains(ligacao.EntidadeVisualB))
                                {
                                    entidadesLigadasListaConsistente.Add(ligacao.EntidadeVisualB);
                                }
                            }
                        }
                    }
                }

                // Replaces the level with the newly found neighbours. For A–B and B–C starting at
                // A, the rounds give [B], then [C], then nothing, and the result is [A, B, C].
                entidadesGrupo.Clear();
                entrouNoIf = false;

                // Removing each neighbour from entidadesBoard here marks it visited, so the next
                // round cannot add it again.
                foreach (EntidadeVisual ent in entidadesLigadasListaConsistente)
                {
                    entidadesGrupo.Add(ent);
                    entidadesPorta.Add(ent);
                    entidadesBoard.Remove(ent);
                    entrouNoIf = true;
                }
            } while (entrouNoIf);

            return entidadesPorta;
        }

        /// <summary>
        /// For each count condition on an entity, the entity must touch at least one link, and no
        /// entity at either end of those links may carry a count or sum condition.
        /// </summary>
        private bool ValidarEstruturaDasEntidadesComContagem()
        {
            // Only count conditions whose object is an Entidade are checked; count conditions on
            // links are skipped.
            List<PesquisaVisualCondicao> condicoesDeContagem = Condicoes
                .Where((cond) => cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem && cond.Objeto is Entidade)
                    .ToList();

            foreach (PesquisaVisualCondicao condicaoDeContagem in condicoesDeContagem)
            {
                // Matches links by Guid on either end, so each link touching the counting entity
                // is checked.
                List<LigacaoVisual> ligacoesDaEntidade = Board.GetLigacoesVisuais()
                    .Where((lig) => lig.Ligacao.EntidadeA.Guid == condicaoDeContagem.ObjetoGuid ||
                               lig.Ligacao.EntidadeB.Guid == condicaoDeContagem.ObjetoGuid)
                                    .ToList();

                //verificação que sem a entidade está ligada a nenhuma ligação 
                if (ligacoesDaEntidade.Count == 0)
                {
                    CbMessageBox.Show(
                        Lang.Message("As_entidades_com_contagem_precisam_estar_ligadas_a_outras_entidades_para_que_a_condicao_seja_valida"),
                        Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

                    return false;
                }

                // For example, with A (count) linked to B (sum), the condition on B is counted and
                // the search fails; with B carrying no condition, it passes.
                foreach (LigacaoVisual ligacaoDaEntidade in ligacoesDaEntidade)
                {
                    // Counts conditions of type count or sum that sit on either end of this link.
                    int quantidadeSomaOuContagemNasEntidadesLigadas = Condicoes.Where((cond) =>
                    {
                        if (cond.ObjetoGuid == ligacaoDaEntidade.Ligacao.EntidadeA.Guid || cond.ObjetoGuid == ligacaoDaEntidade.Ligacao.EntidadeB.Guid)
                        {
                            if (cond.Tipo is TipoCondicaoPesquisa.CondicaoContagem or TipoCondicaoPesquisa.CondicaoSoma)
                            {
                                // Conditions on the counting entity itself are excluded, so an
                                // entity with both a count and a sum condition does not fail on
                                // its own account.
                                return cond.ObjetoGuid != condicaoDeContagem.ObjetoGuid;
                            }
                        }

                        return false;
                    }).Count();

                    // The first offending link stops the check with an error; the remaining
                    // conditions are not examined.
                    if (quantidadeSomaOuContagemNasEntidadesLigadas > 0)
                    {
                        CbMessageBox.Show(Lang.Message("As_entidades_com_contagem_nao_podem_estar_ligadas_diretamente_a_outras_entidades_que_possuam_condicoes_de_soma_e_ou_contagem")
                            + "\n\n" + Lang.Message("Para_solucionar_este_problema_DP") + "\n" + Lang.Message("Remova_a_contagem_destas_entidades_PV")
                            + "\n" + Lang.Message("Ou_remova_a_soma_e_ou_contagem_das_entidades_ligadas_a_elas"),
                            Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

                        return false;
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
