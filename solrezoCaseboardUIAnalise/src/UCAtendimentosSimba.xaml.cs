/*
 * Shows a list of AtendimentoSimba records together with three summary cards.
 * CarregarListaDeAtendimentos refills the Atendimentos collection in place and then writes three
 * counts into the cards as text: distinct bank codes, people, and investigated people. The people
 * list is taken from the first call that supplies one and is kept afterwards.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Grid;

namespace _solrezo.Caseboard.UI.Analise
{
    ///<summary>
    /// Interação lógica para ucAtendimentosSimba.xam
    ///</summary>
    public partial class UCAtendimentosSimba : UserControl
    {
        /// <summary>
        /// Wraps a dependency property whose default collection is created once in the metadata and
        /// shared by every instance, so the constructor assigns each instance its own collection.
        /// </summary>
        public ObservableCollection<AtendimentoSimba> Atendimentos
        {
            get { return (ObservableCollection<AtendimentoSimba>)GetValue(AtendimentosProperty); }
            set { SetValue(AtendimentosProperty, value); }
        }
        private List<PessoaSimba> ListaPessoas { get; set; }

        public UCAtendimentosSimba()
        {
            Atendimentos = new ObservableCollection<AtendimentoSimba>();
            InitializeComponent();
        }

        public void CarregarListaDeAtendimentos(List<AtendimentoSimba> atendimentos, List<PessoaSimba> listaPessoas)
        {
            // Clearing and re-adding keeps the same ObservableCollection instance, so anything
            // holding it receives change notifications instead of needing a new reference.
            Atendimentos.Clear();
            foreach (var item in atendimentos)
            {
                Atendimentos.Add(item);
            }

            // Later calls never replace a stored list. The first call must pass a non-null
            // listaPessoas, or the counts below throw.
            if (ListaPessoas == null)
                ListaPessoas = listaPessoas;

            // Grouping by CodigoBanco counts distinct bank codes. For example, codes 1, 1 and 33
            // give "2".
            this.ucCardBancos.Valor = Atendimentos.GroupBy(x => x.CodigoBanco).Count().ToString();
            this.ucCardPessoas.Valor = ListaPessoas.Count.ToString();
            this.ucCardInvestigados.Valor = ListaPessoas.Where(x => x.Investigado).Count().ToString();
        }

        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
        }

        private static readonly DependencyProperty AtendimentosProperty = DependencyProperty.Register("Atendimentos", typeof(ObservableCollection<AtendimentoSimba>), typeof(UCAtendimentosSimba), new PropertyMetadata(new ObservableCollection<AtendimentoSimba>()));       
    }
}
