/*
 * Lets the user find tasks through the attributes of a linked entity. InicializarControle must run
 * first: it keeps the task list and fills the entity combo. Picking an entity rebuilds the
 * attribute input fields and enables the search button. The search copies the typed values into a
 * new entity, queries the matching entities and lists the tasks linked to them, or shows a splash
 * message when nothing matches.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCPesquisarTarefas : UserControl
    {
        private ObservableCollection<ItemPesquisaTarefa>? _resultados { get; set; }
        private List<TarefaCaso> _listaTarefas { get; set; }
        /// <summary>
        /// Built when an entity is picked and filled from the input fields at search time; the
        /// search does nothing while it is null.
        /// </summary>
        private Entidade _entidade { get; set; }

        public UCPesquisarTarefas()
        {
            InitializeComponent();
        }

        internal void InicializarControle(List<TarefaCaso> listaTarefas)
        {
            _listaTarefas = listaTarefas;

            var entidades = listaTarefas.Where(t => t.ConfiguracaoAtributos != null).Select(t => t.ConfiguracaoAtributos);
            if(entidades == null) return;

            var nomesEntidades = entidades.Select(x => x.Nome);

            // Matching is by name only, so model entities that no task's attribute configuration
            // names never appear in the combo.
            var listaEntidadesModelo = App.Modelo.Entidades.Where(ent => nomesEntidades.Contains(ent.Nome));
            cbEntidades.ItemsSource = listaEntidadesModelo;
        }

        private void SetTextoSplash(string texto)
        {
            // The splash and the result panel are shown one at a time; this hides the results and
            // shows the message.
            grdSplash.Visibility = Visibility.Visible;
            grbResultados.Visibility = Visibility.Collapsed;
            tbTextoSplash.Text = texto;
        }

        private void cbEntidades_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbEntidades.SelectedItem == null) return;
                // Fields from the previously chosen entity are removed before the new ones are
                // added.
                stkCampos.Children.Clear();

                EntidadeModelo entidadeSelecionada = cbEntidades.SelectedItem as EntidadeModelo;

                // The entity's first icon serves both the header image and the new entity, so an
                // entity with no icons throws here and the error box is shown.
                imgIcone.Source = IconeHelper.GetIcone(entidadeSelecionada.Icones[0]);

                //CRIANDO INSTANCIA DA ENTIDADE PARA PASSAR OS ATRIBUTOS
                _entidade = new Entidade(entidadeSelecionada, App.UsuarioLogado?.UsuarioID, entidadeSelecionada.Icones[0]);

                //CRIAR ATRIBUTOS EM TELA
                foreach (var atributo in entidadeSelecionada.Atributos)
                {
                    stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributo, TipoObjeto.Entidade) as UIElement);
                }

                //CRIAR ATRIBUTOS PADRAO EM TELAS
                foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                {
                    stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Entidade) as UIElement);
                }

                // The search button is enabled only after every field has been built without
                // error.
                btnPesquisar.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_entidade == null) return;

                // Copies the values typed into the stkCampos fields onto _entidade, which then
                // acts as the query template.
                AtributoUIHelper.InserirAtributosNoObjeto(_entidade, stkCampos, false);

                var listaEntidades = BLL.EntidadeBO.BuscaEntidadesPelosAtributos
                                        (  _entidade, App.Modelo, App.UsuarioLogado, 
                                            App.IPMaquina, Ferramenta.AnaliseDeVinculos, App.ConfiguracaoCaseboard.Conexao   );

                if (listaEntidades.Count == 0)
                {
                    SetTextoSplash(Lang.Label("Nenhum_resultado_para_os_atributos_inseridos"));
                    return;
                }


                // Example: if the query returns entities with IdBanco 7 and 9, only tasks whose
                // IdEntidade is 7 or 9 are kept below.
                var idsEntidades = listaEntidades.Select(ent => ent.IdBanco).ToList();


                // Tasks without an entity id are skipped.
                var listaTarefas = _listaTarefas.Where(x => x.IdEntidade.HasValue && idsEntidades.Contains(x.IdEntidade.Value));

                // The two empty cases give different messages: no entity matched, versus entities
                // matched but no task links to them.
                if (!listaTarefas.Any(x => idsEntidades.Contains(x.IdEntidade.Value)))
                {
                    SetTextoSplash(Lang.Label("Nenhuma_tarefa_associada_aos_atributos_inseridos"));
                    return; 
                }

                List<ItemPesquisaTarefa> tarefasFiltradas = new List<ItemPesquisaTarefa>();

                foreach (var tarefa in listaTarefas.Where(x=>idsEntidades.Contains(x.IdEntidade.Value)))
                {
                    tarefasFiltradas.Add(new ItemPesquisaTarefa(tarefa));
                }

                // A new collection is made for each search, and the splash is hidden only here.
                _resultados = new ObservableCollection<ItemPesquisaTarefa>(tarefasFiltradas);
                lbResultado.ItemsSource = _resultados;
                grdSplash.Visibility = Visibility.Collapsed;
                grbResultados.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
