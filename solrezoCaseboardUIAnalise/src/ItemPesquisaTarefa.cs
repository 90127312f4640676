/*
 * Wraps one task of a case as a search-result row. The constructor stores the task and loads its
 * members' full names once. Status text, case name, diagram task type and node style are worked
 * out from TarefaCaso on every read, so they follow changes to the wrapped task, while the member
 * list does not.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemPesquisaTarefa
    {
        RegistroServidorLicencaHelper registroHelper = new RegistroServidorLicencaHelper();

        public ItemPesquisaTarefa(TarefaCaso tarefaCaso)
        {
            // TarefaCaso must be set before GetIntegrantesDaTarefa runs, because that method reads
            // the task, case and team ids from it.
            TarefaCaso = tarefaCaso;
            IntegrantesTarefa = GetIntegrantesDaTarefa();

        }

        private List<string> GetIntegrantesDaTarefa()
        {
            var usuarios = BLL.WorkFlowBO.GetUsuariosDaTarefa(TarefaCaso.IdTarefa, TarefaCaso.IdCaso, TarefaCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);

            List<string> nomes = new List<string>();

            foreach (var usuario in usuarios)
            {
                // The lookup yields pairs of a user key and a flag. Only users whose flag is true
                // have their full name added, in lookup order.
                if (!usuario.Value)
                    continue;

                string nomeUsuario = registroHelper.GetUsuario(usuario.Key).NomeCompleto;

                nomes.Add(nomeUsuario);
            }

            return nomes;
        }

        public string Status
        {
            get { return TarefaHelper.GetStringStatus(TarefaCaso.Status); }
        }

        public string Caso
        {
            get { return TarefaHelper.GetNomeCaso(TarefaCaso); }
        }

        public TarefaCaso TarefaCaso { get; set; }

        public List<string> IntegrantesTarefa { get; set; }

        public Syncfusion.UI.Xaml.Diagram.Controls.TaskType TipoTarefa
        {
            get
            {
                // Each task kind maps to the matching diagram task type; Generico and any unlisted
                // value both give None.
                switch (TarefaCaso.TipoTarefa)
                {
                    case Entities.TipoTarefa.Generico:
                        return Syncfusion.UI.Xaml.Diagram.Controls.TaskType.None;
                    case Entities.TipoTarefa.Servico:
                        return Syncfusion.UI.Xaml.Diagram.Controls.TaskType.Service;
                    case Entities.TipoTarefa.Manual:
                        return Syncfusion.UI.Xaml.Diagram.Controls.TaskType.Manual;
                    case Entities.TipoTarefa.RegraDeNegocio:
                        return Syncfusion.UI.Xaml.Diagram.Controls.TaskType.BusinessRule;
                    case Entities.TipoTarefa.Usuario:
                        return Syncfusion.UI.Xaml.Diagram.Controls.TaskType.User;
                    case Entities.TipoTarefa.Script:
                        return Syncfusion.UI.Xaml.Diagram.Controls.TaskType.Script;
                    default:
                        return Syncfusion.UI.Xaml.Diagram.Controls.TaskType.None;
                }
            }
        }
        public Style _estiloNode
        {
            get
            {
                return TarefaHelper.GetStyle(TarefaCaso.Status);
            }
        }
    }
}
