/*
 * Puts a given list of entities and links into a set, either a new one or one already stored. The
 * constructor keeps the lists and loads the stored sets before the window shows. Loaded then binds
 * those sets to the combo box, or disables that choice when there are none. The radio handlers
 * switch which controls are enabled, and the save button fills novoConjunto from the explorer
 * dialog. Confirm inserts that set or adds the items to the chosen set, then sets DialogResult to
 * true.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdicionarDadosNoConjunto : ChromelessWindow
    {
        /// <summary>
        /// Loaded reads this list, so a list assigned after construction but before the window
        /// loads is the one shown.
        /// </summary>
        public List<Conjunto> ConjuntosExistentes { get; set; } = new List<Conjunto>();
        /// <summary>
        /// Replaced by a filled set each time the explorer dialog is accepted; Confirm passes
        /// whatever this holds to Inserir.
        /// </summary>
        private Conjunto novoConjunto = new Conjunto();
        private Conjunto atualizarConjunto = new Conjunto();

        private List<Entidade> Entidades;
        private List<Ligacao> Ligacoes;

        public AdicionarDadosNoConjunto(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            InitializeComponent();
            Entidades = entidades;
            Ligacoes = ligacoes;
            // Runs before the window loads, so the Loaded handler can already tell whether the
            // existing-set option is usable.
            ConjuntosExistentes = ConjuntoBO.GetConjuntosSemObjetos(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is a nullable bool, so comparing with true treats null as unchecked.
                // If neither radio is checked, neither branch runs and DialogResult is still set
                // to true.
                if (rbNovoConjunto.IsChecked == true)
                {
                    // The text box holds the name copied in by btnSalvarConjunto. An empty name
                    // stops here before anything is inserted.
                    if (String.IsNullOrEmpty(tbNomeNovoConjunto.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Nome_do_conjunto_nao_pode_estar_em_branco"), MessageBoxImagem.Aviso);
                        return;
                    }

                    ConjuntoBO.Inserir(App.Modelo, novoConjunto, Entidades, Ligacoes, App.UsuarioLogado, default(Ferramenta), App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                }
                else if (rbConjuntosExistentes.IsChecked == true)
                {
                    // A SelectedIndex of -1 means nothing is selected in the combo box.
                    if (cbConjuntosExistentes.SelectedIndex < 0)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_um_conjunto_antes_de_continuar"), MessageBoxImagem.Aviso);
                        return;
                    }

                    // The as-cast gives null for an item that is not a Conjunto, which the next
                    // check catches.
                    atualizarConjunto = cbConjuntosExistentes.SelectedItem as Conjunto;
                    if (atualizarConjunto == null)
                    {
                        CbMessageBox.Show(Lang.Message("Selecione_um_conjunto_antes_de_continuar"), MessageBoxImagem.Aviso);
                        return;
                    }
                    ConjuntoBO.AdicionarItensAoConjunto(atualizarConjunto, Entidades, Ligacoes, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                }
                // For a window shown with ShowDialog, setting DialogResult closes it. If a call
                // above throws, the window stays open with the message.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ConjuntosExistentes.Any())
                {
                    cbConjuntosExistentes.ItemsSource = ConjuntosExistentes;
                }
                else
                {
                    // With no stored sets, only the new-set path stays available.
                    rbConjuntosExistentes.IsEnabled = false;
                    cbConjuntosExistentes.IsEnabled = false;
                }

                tbNomeNovoConjunto.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarConjunto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Returns without any message when the check fails.
                if (!App.VerificaSeUsuarioEstaLogado())
                {
                    return;
                }

                var telaOpcoesSave = new ExploradorCaseboard(Ferramenta.Conjuntos, false, false);
                telaOpcoesSave.TituloJanela = Lang.Label("Novo_Conjunto");
                telaOpcoesSave.Owner = this;
                // The values are copied only when the dialog returns true. On cancel, the earlier
                // novoConjunto and text are kept.
                if (telaOpcoesSave.ShowDialog() == true)
                {
                    novoConjunto = new Conjunto();
                    novoConjunto.DataCriacao = DateTime.Now;
                    novoConjunto.Nome = telaOpcoesSave.NomeArquivo;
                    novoConjunto.PastaUsuarioID = telaOpcoesSave.IDPastaSelecionada;
                    novoConjunto.Publico = telaOpcoesSave.Publico;
                    novoConjunto.Editavel = telaOpcoesSave.Editavel;
                    novoConjunto.Entidades = Entidades;
                    novoConjunto.Ligacoes = Ligacoes;

                    tbNomeNovoConjunto.Text = novoConjunto.Nome;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void rbNovoConjunto_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checked can fire while the XAML is still loading, before these fields are
                // assigned, which is why they are checked for null.
                if (btnSalvarConjunto != null)
                    btnSalvarConjunto.IsEnabled = true;

                if (cbConjuntosExistentes != null)
                    cbConjuntosExistentes.IsEnabled = false;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void rbConjuntosExistentes_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (btnSalvarConjunto != null)
                    btnSalvarConjunto.IsEnabled = false;

                if (cbConjuntosExistentes != null)
                    cbConjuntosExistentes.IsEnabled = true;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
