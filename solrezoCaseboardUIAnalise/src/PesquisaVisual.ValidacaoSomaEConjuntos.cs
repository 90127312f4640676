/*
 * Validates a visual search's conditions before it runs, showing an error message box and
 * returning false on the first rule broken, or returning true otherwise. The first check takes
 * each sum condition on an entity and inspects the entity's visual links on the board. The second
 * check refuses set conditions while any ConexoesBasesIntegradas or BancosTemporarios entry is
 * selected for the session or PesquisarBaseColab is set. Both read Condicoes without changing it.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisual
    {
        /// <summary>
        /// Returns at the first failing sum condition, so at most one message is shown per call.
        /// </summary>
        private bool ValidarEstruturaDasEntidadesComSoma()
        {
            foreach (PesquisaVisualCondicao condicaoDeSoma in Condicoes.Where(cond => (cond.Tipo == TipoCondicaoPesquisa.CondicaoSoma && cond.Objeto is Entidade)).ToList())
            {
                // Gathers every visual link with the sum entity at either end; no links means the
                // condition fails.
                var ligacao = Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.EntidadeA.Guid == condicaoDeSoma.ObjetoGuid || lig.Ligacao.EntidadeB.Guid == condicaoDeSoma.ObjetoGuid).ToList();

                if(ligacao.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("As_entidades_com_soma_precisam_estar_ligadas_a_outras_entidades_para_que_a_condicao_seja_valida"), Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return false;
                }

                //Validar se as entidades ligadas não possuiem agrupamento
                foreach(var ligacaoDaEntidade in ligacao)
                {
                    // Checks both ends of the link but skips conditions on the sum entity itself,
                    // so only a neighbour's sum or count condition fails it. Example: A (sum)
                    // linked to B (count) fails, while A linked to C with no sum or count passes.
                    if (Condicoes.Where(cond =>
                            (cond.ObjetoGuid == ligacaoDaEntidade.Ligacao.EntidadeA.Guid || cond.ObjetoGuid == ligacaoDaEntidade.Ligacao.EntidadeB.Guid) &&
                            (cond.Tipo == TipoCondicaoPesquisa.CondicaoSoma || cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem) && cond.ObjetoGuid != condicaoDeSoma.ObjetoGuid).Count() > 0)
                    {
                        CbMessageBox.Show(Lang.Message("As_entidades_com_soma_nao_podem_estar_ligadas_diretamente_a_outras_entidades_que_possuam_condicoes_de_soma_e_ou_contagem") + "\n\n" +
                            Lang.Message("Para_solucionar_este_problema_DP") + "\n" +
                            Lang.Message("Remova_a_soma_dessas_entidades_PV") + "\n" +
                            Lang.Message("Ou_remova_a_soma_e_ou_contagem_das_entidades_ligadas_a_elas"), Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                        return false;
                    }
                }
            }

            return true;
        }

        private bool ValidarCondicoesDeConjuntos()
        {

            // With no set condition present the selected sources are never checked.
            if (Condicoes.Any(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoConjunto))
            {
                // Any single selected source among the three is enough to reject.
                if (App.ConexoesBasesIntegradas.Any(pro => pro.SelecionadoSessaoCaseboard == true) ||
                    App.ConfiguracaoCaseboard.BancosTemporarios.Any(ban => ban.SelecionadoSessaoCaseboard == true) ||
                    App.PesquisarBaseColab)
                {
                    CbMessageBox.Show(Lang.Message("Pesquisas_com_condicao_de_conjuntos_somente_podem_ser_realizadas_na_base_de_inteligencia_Selecione_somente_a_base_de_inteligencia_para_realizar_esta_pesquisa"), Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return false;
                }
            }

            return true;
        }
    }
}
