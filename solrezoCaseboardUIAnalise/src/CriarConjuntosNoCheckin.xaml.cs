/*
 * Dialog for choosing how a check-in groups items into sets. The options are no sets, one set of
 * type Tudo, or separate sets of types Novos, Alterados and Ignorados; each set is either given a
 * new name or picked from the sets already stored. The constructor fetches the stored sets once.
 * Loaded binds that list to all four pickers and rebuilds the controls from the sets already in
 * the passed parameters. The Checked handlers enable, disable and clear fields as options change,
 * and confirming turns the controls back into sets in the parameters.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Interação lógica para CriarConjuntosNoCheckin.xaml
/// </summary>
public partial class CriarConjuntosNoCheckin : ChromelessWindow
{
    /// <summary>
    /// Parameters supplied by the caller. Loaded reads Parametros.Conjuntos to restore an earlier
    /// choice, and confirm clears and refills it.
    /// </summary>
    private ParametrosCheckin Parametros { get; set; }
    /// <summary>
    /// Stored sets shown in all four pickers. It starts as an empty list, so if loading fails the
    /// pickers bind an empty list and the name lookups in Loaded find no match.
    /// </summary>
    public List<Conjunto> ConjuntosExistentes { get; set; } = new List<Conjunto>();
    public CriarConjuntosNoCheckin(ParametrosCheckin parametros)
    {
        InitializeComponent();
        Parametros = parametros;
        // The first text shown is the one for the no-sets option, the same text
        // CriarConjunto_Checked shows when that option is chosen.
        tbDescricao.Text = Lang.Message("Nao_criar_conjuntos_msg");

        try
        {
            // Fetched once per window. On any exception the message is shown and the window still
            // opens with the empty list.
            ConjuntosExistentes = ConjuntoBO.GetConjuntosSemObjetos(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
        }
        catch (System.Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }
    /// <summary>
    /// Resets every group to its starting state: names blank, nothing selected, every group box and
    /// both include-links boxes unticked, and each group back on its new-name option. Setting these
    /// values can raise the Checked handlers below, which only enable, disable or clear the same
    /// fields.
    /// </summary>
    private void LimparCampos()
    {
        tbCjUnicoNome.Text = string.Empty;
        cbCjUnicoExistente.SelectedIndex = -1;

        tbCjSeparadosNovosNome.Text = string.Empty;
        cbCjSeparadosNovosExistente.SelectedIndex = -1;

        tbCjSeparadosAtualizadosNome.Text = string.Empty;
        cbCjSeparadosAtualizadosExistente.SelectedIndex = -1;

        tbCjSeparadosIgnoradosNome.Text = string.Empty;
        cbCjSeparadosIgnoradosExistente.SelectedIndex = -1;

        ckIncluirLigacoesUnico.IsChecked = false;
        ckIncluirLigacoesSeparados.IsChecked = false;
        ckSeparadosNovos.IsChecked = false;
        ckSeparadosAtualizados.IsChecked = false;
        ckSeparadosIgnorados.IsChecked = false;
        rbCjUnicoNovo.IsChecked = true;
        rbCjSeparadosNovos.IsChecked = true;
        rbCjSeparadosAtualizados.IsChecked = true;
        rbCjSeparadosIgnorados.IsChecked = true;
    }
    /// <summary>
    /// Shared handler for the three mode options, told apart by the sender's Name. Each switch
    /// first wipes all entries, then enables only the chosen mode's panel, bolds its label and
    /// shows its description.
    /// </summary>
    private void CriarConjunto_Checked(object sender, RoutedEventArgs e)
    {
        // Returns while the panel field is still null, which happens if a Checked event is raised
        // while InitializeComponent has not yet assigned the later elements.
        if (stkConjuntosSeparados == null) return;

        // Because of this wipe, Loaded must check the mode option before filling in any group, or
        // the restored values would be cleared.
        LimparCampos();
        // A sender whose Name matches none of the three changes nothing beyond the wipe above.
        if (((RadioButton)sender).Name == "rbNaoCriarConjunto")
        {
            stkConjuntoUnico.IsEnabled = false;
            stkConjuntosSeparados.IsEnabled = false;

            rbNaoCriarConjunto.FontWeight = FontWeights.Bold;
            rbConjuntoUnico.FontWeight = FontWeights.Normal;
            rbConjuntosSeparados.FontWeight = FontWeights.Normal;

            tbDescricao.Text = Lang.Message("Nao_criar_conjuntos_msg");
        }
        else if (((RadioButton)sender).Name == "rbConjuntoUnico")
        {
            stkConjuntoUnico.IsEnabled = true;
            stkConjuntosSeparados.IsEnabled = false;

            rbNaoCriarConjunto.FontWeight = FontWeights.Normal;
            rbConjuntoUnico.FontWeight = FontWeights.Bold;
            rbConjuntosSeparados.FontWeight = FontWeights.Normal;
            tbDescricao.Text = Lang.Message("Criar_conjunto_unico_msg");
        }
        else if (((RadioButton)sender).Name == "rbConjuntosSeparados")
        {
            stkConjuntoUnico.IsEnabled = false;
            stkConjuntosSeparados.IsEnabled = true;

            rbNaoCriarConjunto.FontWeight = FontWeights.Normal;
            rbConjuntoUnico.FontWeight = FontWeights.Normal;
            rbConjuntosSeparados.FontWeight = FontWeights.Bold;
            tbDescricao.Text = Lang.Message("Criar_conjuntos_msg");
        }
    }
    /// <summary>
    /// Ties the Novos group panel to its tick box. In every case the group's picker and name are
    /// cleared, so Loaded must tick the box before restoring that group's values.
    /// </summary>
    private void ckSeparadosNovos_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (stkSeparadosNovos == null) return;

            // IsChecked is a nullable bool, so only an explicit true enables the panel; false and
            // null both disable it.
            if (ckSeparadosNovos.IsChecked == true)
                stkSeparadosNovos.IsEnabled = true;
            else
                stkSeparadosNovos.IsEnabled = false;


            cbCjSeparadosNovosExistente.SelectedIndex = -1;
            tbCjSeparadosNovosNome.Text = string.Empty;
        }
        catch (System.Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }
    /// <summary>
    /// Same pattern as ckSeparadosNovos_Checked, for the Alterados group panel.
    /// </summary>
    private void ckSeparadosAtualizados_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (stkSeparadosAtualizados == null) return;

            if (ckSeparadosAtualizados.IsChecked == true)
                stkSeparadosAtualizados.IsEnabled = true;
            else
                stkSeparadosAtualizados.IsEnabled = false;


            cbCjSeparadosAtualizadosExistente.SelectedIndex = -1;
            tbCjSeparadosAtualizadosNome.Text = string.Empty;
        }
        catch (System.Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }
    /// <summary>
    /// Same pattern, for the Ignorados group panel.
    /// </summary>
    private void ckSeparadosIgnorados_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (ckSeparadosIgnorados == null) return;

            if (ckSeparadosIgnorados.IsChecked == true)
                stkSeparadosIgnorados.IsEnabled = true;
            else
                stkSeparadosIgnorados.IsEnabled = false;


            cbCjSeparadosIgnoradosExistente.SelectedIndex = -1;
            tbCjSeparadosIgnoradosNome.Text = string.Empty;
        }
        catch (System.Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }
    /// <summary>
    /// Switches the Novos group between typing a new name and picking a stored set. When the
    /// new-name option is checked, the name box is enabled and the picker is disabled and cleared.
    /// Otherwise the name is cleared and the picker is enabled, so after each run at most one of
    /// the two inputs holds a value.
    /// </summary>
    private void rbCjSeparadosNovos_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            // Returns while either control is still null, as can happen during window
            // construction.
            if (tbCjSeparadosNovosNome == null || cbCjSeparadosNovosExistente == null) return;

            if (rbCjSeparadosNovos.IsChecked == true)
            {
                tbCjSeparadosNovosNome.IsEnabled = true;
                cbCjSeparadosNovosExistente.IsEnabled = false;
                cbCjSeparadosNovosExistente.SelectedIndex = -1;
            }
            else
            {
                tbCjSeparadosNovosNome.IsEnabled = false;
                tbCjSeparadosNovosNome.Text = "";
                cbCjSeparadosNovosExistente.IsEnabled = true;
            }
        }
        catch (System.Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }
    /// <summary>
    /// Same switch, for the Alterados group.
    /// </summary>
    private void rbCjSeparadosAtualizados_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (tbCjSeparadosAtualizadosNome == null || cbCjSeparadosAtualizadosExistente == null) return;

            if (rbCjSeparadosAtualizados.IsChecked == true)
            {
                tbCjSeparadosAtualizadosNome.IsEnabled = true;
                cbCjSeparadosAtualizadosExistente.IsEnabled = false;
                cbCjSeparadosAtualizadosExistente.SelectedIndex = -1;
            }
            else
            {
                tbCjSeparadosAtualizadosNome.IsEnabled = false;
                tbCjSeparadosAtualizadosNome.Text = "";
                cbCjSeparadosAtualizadosExistente.IsEnabled = true;
            }
        }
        catch (System.Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }
    /// <summary>
    /// Same switch, for the Ignorados group.
    /// </summary>
    private void rbCjSeparadosIgnorados_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (tbCjSeparadosIgnoradosNome == null || cbCjSeparadosIgnoradosExistente == null) return;

            if (rbCjSeparadosIgnorados.IsChecked == true)
            {
                tbCjSeparadosIgnoradosNome.IsEnabled = true;
                cbCjSeparadosIgnoradosExistente.IsEnabled = false;
                cbCjSeparadosIgnoradosExistente.SelectedIndex = -1;
            }
            else
            {
                tbCjSeparadosIgnoradosNome.IsEnabled = false;
                tbCjSeparadosIgnoradosNome.Text = "";
                cbCjSeparadosIgnoradosExistente.IsEnabled = true;
            }
        }
        catch (System.Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }
    /// <summary>
    /// Same switch, for the single-set panel.
    /// </summary>
    private void rbCjUnicoNovo_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            if (tbCjUnicoNome == null || cbCjUnicoExistente == null) return;

            if (rbCjUnicoNovo.IsChecked == true)
            {
                tbCjUnicoNome.IsEnabled = true;
                cbCjUnicoExistente.IsEnabled = false;
                cbCjUnicoExistente.SelectedIndex = -1;
            }
            else
            {
                tbCjUnicoNome.IsEnabled = false;
                tbCjUnicoNome.Text = "";
                cbCjUnicoExistente.IsEnabled = true;
            }
        }
        catch (System.Exception ex)
        {
            CbMessageBox.Show(ex.Message);
        }
    }
    /// <summary>
    /// Closes without setting DialogResult and leaves Parametros.Conjuntos as it was.
    /// </summary>
    private void btnCancelar_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
    /// <summary>
    /// Writes the choice back into Parametros.Conjuntos, the reverse of what Loaded restores: none, one set of every
    /// item, or one set per ticked group; a set picked from the existing ones keeps its id, name and folder.
    /// </summary>
    private void btnConfirmar_Click(object sender, RoutedEventArgs e)
    {
        // Because the list starts empty, the no-sets option confirms an empty list, and so does
        // the separated mode with no group ticked.
        Parametros.Conjuntos.Clear();
        if (rbConjuntoUnico.IsChecked == true)
            AdicionarConjunto(ConjuntoTipo.Tudo, rbCjUnicoExistente.IsChecked == true, cbCjUnicoExistente, tbCjUnicoNome, ckIncluirLigacoesUnico.IsChecked == true);
        else if (rbConjuntosSeparados.IsChecked == true)
        {
            // One include-links flag is shared by every separated set, which is why Loaded
            // restores a single box from them.
            bool ligacoes = ckIncluirLigacoesSeparados.IsChecked == true;
            if (ckSeparadosNovos.IsChecked == true)
                AdicionarConjunto(ConjuntoTipo.Novos, rbCjSeparadosNovoExistente.IsChecked == true, cbCjSeparadosNovosExistente, tbCjSeparadosNovosNome, ligacoes);
            if (ckSeparadosAtualizados.IsChecked == true)
                AdicionarConjunto(ConjuntoTipo.Alterados, rbCjSeparadosAtualizadosExistente.IsChecked == true, cbCjSeparadosAtualizadosExistente, tbCjSeparadosAtualizadosNome, ligacoes);
            if (ckSeparadosIgnorados.IsChecked == true)
                AdicionarConjunto(ConjuntoTipo.Ignorados, rbCjSeparadosIgnoradosExistente.IsChecked == true, cbCjSeparadosIgnoradosExistente, tbCjSeparadosIgnoradosNome, ligacoes);
        }
        // DialogResult is set to true even when AdicionarConjunto skipped every group for missing
        // input.
        DialogResult = true;
        this.Close();
    }
    /// <summary>
    /// Adds one set of the given type, or nothing when the group's input is missing. Example:
    /// picking a stored set with ID 12 gives ID 12 with that set's name and folder. Typing "Lote A"
    /// gives ID 0, name "Lote A" and folder -1. Both get the current time and the logged-in user as
    /// creator.
    /// </summary>
    private void AdicionarConjunto(ConjuntoTipo tipo, bool existente, ComboBox cbExistente, TextBox tbNome, bool incluirLigacoes)
    {
        Conjunto escolhido = existente ? cbExistente.SelectedItem as Conjunto : null;
        // && binds tighter than ||. This skips a stored-set choice with nothing selected, and a
        // new-name choice whose name is empty or only blanks. A name that is kept is stored
        // untrimmed.
        if (existente && escolhido == null || !existente && string.IsNullOrWhiteSpace(tbNome.Text))
            return;
        Parametros.Conjuntos.Add(new Conjunto
        {
            ID = escolhido?.ID ?? 0,
            Nome = escolhido?.Nome ?? tbNome.Text,
            PastaUsuarioID = escolhido?.PastaUsuarioID ?? -1,
            DataCriacao = System.DateTime.Now,
            UsuarioIDCriacao = App.UsuarioLogado.UsuarioID,
            IncluirLigacoes = incluirLigacoes,
            Tipo = tipo
        });
    }
    /// <summary>
    /// By now the constructor has filled ConjuntosExistentes. The pickers get their ItemsSource
    /// before any SelectedItem is set below.
    /// </summary>
    private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
    {
        cbCjSeparadosNovosExistente.ItemsSource = ConjuntosExistentes;
        cbCjSeparadosAtualizadosExistente.ItemsSource = ConjuntosExistentes;
        cbCjSeparadosIgnoradosExistente.ItemsSource = ConjuntosExistentes;
        cbCjUnicoExistente.ItemsSource = ConjuntosExistentes;

        // Rebuilds the controls from the sets already in the parameters, the reverse of confirm;
        // sets of any other type change nothing. Each mode option and group box is checked before
        // its values are filled, because their handlers clear those values.
        foreach (Conjunto conjunto in Parametros.Conjuntos)
        {
            if (conjunto.Tipo == ConjuntoTipo.Tudo)
            {
                rbConjuntoUnico.IsChecked = true;
                ckIncluirLigacoesUnico.IsChecked = conjunto.IncluirLigacoes;

                // A stored set is matched by Nome, not by ID, and First takes the earliest match.
                // So a new name that equals a stored name comes back as that stored set.
                if (ConjuntosExistentes.Count(x => x.Nome == conjunto.Nome) > 0)
                {
                    // The option is set before the value, so any switch handler it raises runs
                    // before the selection is made.
                    rbCjUnicoExistente.IsChecked = true;
                    cbCjUnicoExistente.SelectedItem = cbCjUnicoExistente.ItemsSource.OfType<Conjunto>().First(x => x.Nome == conjunto.Nome);
                }
                else
                {
                    rbCjUnicoNovo.IsChecked = true;
                    tbCjUnicoNome.Text = conjunto.Nome;
                }
            }
            if (conjunto.Tipo == ConjuntoTipo.Novos || conjunto.Tipo == ConjuntoTipo.Alterados || conjunto.Tipo == ConjuntoTipo.Ignorados)
            {
                // For the second and third separated set this is already checked. Setting it again
                // raises no Checked event, so groups restored earlier are not wiped.
                rbConjuntosSeparados.IsChecked = true;
                // Each separated set overwrites this box and the last one read decides it; confirm
                // gives them all the same value in any case.
                ckIncluirLigacoesSeparados.IsChecked = conjunto.IncluirLigacoes;

                if (conjunto.Tipo == ConjuntoTipo.Novos)
                {
                    ckSeparadosNovos.IsChecked = true;
                    if (ConjuntosExistentes.Count(x => x.Nome == conjunto.Nome) > 0)
                    {
                        // As with the single set, the stored-set option is checked before
                        // SelectedItem is assigned.
                        rbCjSeparadosNovoExistente.IsChecked = true;
                        cbCjSeparadosNovosExistente.SelectedItem
                                                    = cbCjSeparadosNovosExistente.ItemsSource.OfType<Conjunto>().First(x => x.Nome == conjunto.Nome);
                    }
                    else
                    {
                        rbCjSeparadosNovos.IsChecked = true;
                        tbCjSeparadosNovosNome.Text = conjunto.Nome;
                    }
                }
                if (conjunto.Tipo == ConjuntoTipo.Alterados)
                {
                    ckSeparadosAtualizados.IsChecked = true;
                    if (ConjuntosExistentes.Count(x => x.Nome == conjunto.Nome) > 0)
                    {
                        // Same order for the Alterados group: option first, then selection.
                        rbCjSeparadosAtualizadosExistente.IsChecked = true;
                        cbCjSeparadosAtualizadosExistente.SelectedItem
                                                            = cbCjSeparadosAtualizadosExistente.ItemsSource.OfType<Conjunto>().First(x => x.Nome == conjunto.Nome);
                    }
                    else
                    {
                        rbCjSeparadosAtualizados.IsChecked = true;
                        tbCjSeparadosAtualizadosNome.Text = conjunto.Nome;
                    }
                }
                if (conjunto.Tipo == ConjuntoTipo.Ignorados)
                {
                    ckSeparadosIgnorados.IsChecked = true;
                    if (ConjuntosExistentes.Count(x => x.Nome == conjunto.Nome) > 0)
                    {
                        // Same order for the Ignorados group: option first, then selection.
                        rbCjSeparadosIgnoradosExistente.IsChecked = true;
                        cbCjSeparadosIgnoradosExistente.SelectedItem
                                                        = cbCjSeparadosIgnoradosExistente.ItemsSource.OfType<Conjunto>().First(x => x.Nome == conjunto.Nome);
                    }
                    else
                    {
                        rbCjSeparadosIgnorados.IsChecked = true;
                        tbCjSeparadosIgnoradosNome.Text = conjunto.Nome;
                    }
                }
            }

        }
    }

}
