/*
 * Turns a TaskType value into what a task-type picker shows: a translated type name in Tipo and a
 * translated description in Conteudo. Both are filled once by the constructor from Lang lookups
 * keyed by the type. GetTipoTarefa converts the same value to the TipoTarefa enum, falling back to
 * Generico for anything unknown.
 */
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    using _solrezo.Caseboard.Entities;
    using _solrezo.Languages;

    public class ItemTipoTarefa
    {
        /// <summary>
        /// TaskType is assigned before the two loaders run because both switch on it.
        /// </summary>
        public ItemTipoTarefa(TaskType taskType)
        {
            TaskType = taskType;
            CarregarCampos();
            CarregarConteudo();
        }

        /// <summary>
        /// Looks up the description text for the current TaskType through Lang.Message. A value
        /// outside the six listed cases leaves Conteudo unchanged, which is null for a new
        /// instance.
        /// </summary>
        private void CarregarConteudo()
        {
            switch (TaskType)
            {
                case TaskType.None:
                    Conteudo = Lang.Message("A_tarefa_generica_nao_possui_uma_caracterizacao_a_respeito_do_seu_modo_de_execucao_Representa_uma_tarefa_a_ser_executada_no_fluxo_de_trabalho");
                    break;
                case TaskType.Service:
                    Conteudo = Lang.Message("A_tarefa_de_servico_esta_relacionada_a_execucao_de_um_sistema_de_informacao_externo_ao_Caseboard_como_por_exemplo_a_utilizacao_de_Web_Services");
                    break;
                case TaskType.Manual:
                    Conteudo = Lang.Message("A_tarefa_manual_e_uma_tarefa_que_espera_se_ser_executada_sem_o_auxilio_de_softwares_ou_aplicacoes_Geralmente_e_uma_tarefa_associada_a_operacoes_fora_do_mundo_virtual");
                    break;
                case TaskType.BusinessRule:
                    Conteudo = Lang.Message("A_tarefa_de_regra_de_negocio_e_relacionada_a_necessidade_do_usuario_responsavel_pela_tarefa_enviar_informacoes_a_um_motor_de_regras_de_negocio_para_sua_execucao");
                    break;
                case TaskType.User:
                    Conteudo = Lang.Message("A_tarefa_de_usuario_e_uma_tarefa_onde_o_usuario_responsavel_deve_se_utilizar_de_uma_aplicacao_para_auxiliar_na_sua_execucao");
                    break;
                case TaskType.Script:
                    Conteudo = Lang.Message("A_tarefa_de_script_e_utilizada_quando_a_execucao_da_tarefa_esta_relacionada_a_um_roteiro_a_ser_seguido_checklist");
                    break;
            }
        }

        /// <summary>
        /// Looks up the display label through Lang.Label, for example TaskType.Manual gives the
        /// translation of the "Manual" key. An unlisted value leaves Tipo null.
        /// </summary>
        private void CarregarCampos()
        {
            switch (TaskType)
            {
                case TaskType.None:
                    Tipo = Lang.Label("Generica");
                    break;
                case TaskType.Service:
                    Tipo = Lang.Label("Servico");
                    break;
                case TaskType.Manual:
                    Tipo = Lang.Label("Manual");
                    break;
                case TaskType.BusinessRule:
                    Tipo = Lang.Label("Regra_de_Negocio");
                    break;
                case TaskType.User:
                    Tipo = Lang.Label("Usuario");
                    break;
                case TaskType.Script:
                    Tipo = Lang.Label("Script");
                    break;
            }
        }

        public string Tipo { get; set; }
        /// <summary>
        /// Assigning this after construction does not reload Tipo or Conteudo, so they keep
        /// describing the value given to the constructor.
        /// </summary>
        public TaskType TaskType { get; set; }
        public string Conteudo { get; set; }

        /// <summary>
        /// Unlike the loaders, this switch has a default, so every input yields a value and
        /// TaskType.None and unknown values both map to Generico.
        /// </summary>
        internal TipoTarefa GetTipoTarefa()
        {
            switch (TaskType)
            {
                case TaskType.None:
                    return TipoTarefa.Generico;
                case TaskType.Service:
                    return TipoTarefa.Servico;
                case TaskType.Manual:
                    return TipoTarefa.Manual;
                case TaskType.BusinessRule:
                    return TipoTarefa.RegraDeNegocio;
                case TaskType.User:
                    return TipoTarefa.Usuario;
                case TaskType.Script:
                    return TipoTarefa.Script;
                default:
                    return TipoTarefa.Generico;
            }
        }
    }
}
