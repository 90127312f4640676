/*
 * Dialog that, for one case id, lists the case's entities in two groups of checkboxes: one group
 * of type Alvo and one of type Envolvido. The constructor fills both groups right after the XAML
 * is built. Each checkbox holds its Entidade in Tag. Confirming copies the checked entities into
 * the two public lists and closes the window, so callers read those lists once the dialog has
 * closed.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SelecionarAlvoEnvolvido.xaml
    /// </summary>
    public partial class SelecionarAlvoEnvolvido : ChromelessWindow
    {
        public int IdCaso { get; set; }
        /// <summary>
        /// Starts as an empty list, so a caller that cancels gets empty lists rather than null.
        /// </summary>
        public List<Entidade> EntidadesAlvoSelecionadas { get; set; } = new List<Entidade>();
        public List<Entidade> EntidadesEnvolvidasSelecionadas { get; set; } = new List<Entidade>();

        public SelecionarAlvoEnvolvido(int idCaso)
        {
            // Must run before the loaders, because they use grdMaster and the stack panels that
            // the XAML creates.
            InitializeComponent();
            this.IdCaso = idCaso;
            CarregarListaDeAlvosDoCaso();
            CarregarListaDeEnvolvidosNoCaso();
        }

        private void CarregarListaDeEnvolvidosNoCaso()
        {
            List<int> Pessoas = WorkFlowBO.GetEnvolvimentoDoCaso(this.IdCaso, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
            // When the case has no ids of this type, the entity lookup is skipped and the panel
            // stays empty.
            if (Pessoas.Count > 0)
            {
                foreach (Entidade pessoaEnvolvido in EntidadeBO.RecuperarEntidadesPelosIDs(Pessoas, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
                {
                    // Tag keeps the Entidade itself, so the confirm handler can recover it
                    // straight from the checkbox without a second query.
                    CheckBox cb = new CheckBox()
                    {
                        Content = new UCTreeViewItemEntidadeLigacao(pessoaEnvolvido, true),
                        Margin = new Thickness(10, 5, 0, 5),
                        Style = grdMaster.FindResource("MDCheckBox") as Style,
                        Tag = pessoaEnvolvido
                    };

                    stkEnvolvidosDoCaso.Children.Add(cb);
                }
            }
        }

        private void CarregarListaDeAlvosDoCaso()
        {
            List<int> Pessoas = WorkFlowBO.GetEnvolvimentoDoCaso(this.IdCaso, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
            foreach (Entidade pessoaAlvo in EntidadeBO.RecuperarEntidadesPelosIDs(Pessoas, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao))
            {
                CheckBox cb = new CheckBox()
                {
                    Content = new UCTreeViewItemEntidadeLigacao(pessoaAlvo, true),
                    Margin = new Thickness(10, 5, 0, 5),
                    Style = grdMaster.FindResource("MDCheckBox") as Style,
                    Tag = pessoaAlvo
                };

                stkAlvosDoCaso.Children.Add(cb);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only IsChecked == true counts, so unchecked and indeterminate (null) boxes are
                // ignored. Entities are added in panel order, which is the order they were loaded
                // in.
                if (stkAlvosDoCaso.Children.OfType<CheckBox>().Where(x => x.IsChecked == true).Count() > 0)
                {
                    foreach (CheckBox cb in stkAlvosDoCaso.Children.OfType<CheckBox>())
                    {
                        if (cb.IsChecked == true)
                        {
                            this.EntidadesAlvoSelecionadas.Add(cb.Tag as Entidade);
                        }
                    }
                }

                if (stkEnvolvidosDoCaso.Children.OfType<CheckBox>().Where(x => x.IsChecked == true).Count() > 0)
                {
                    foreach (CheckBox cb in stkEnvolvidosDoCaso.Children.OfType<CheckBox>())
                    {
                        if (cb.IsChecked == true)
                        {
                            this.EntidadesEnvolvidasSelecionadas.Add(cb.Tag as Entidade);
                        }
                    }
                }

                // Closing comes after both lists are filled, so a caller reading them after the
                // dialog closes sees the final selection.
                this.Close();
            }
            catch (Exception)
            {

                // A bare throw rethrows with the original stack trace and leaves the window open.
                throw;
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is added to the selection lists here, so cancelling leaves them empty.
                this.Close();
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
