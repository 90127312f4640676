/*
 * Lets the user browse, create, edit, delete and pick a default among the chart colour palettes in
 * App.ConfiguracaoCaseboard.PaletasPersonalizadas, saving the settings file after each change. The
 * list fills a tree view for browsing and a combo box used as a colour source when creating.
 * tbNomePaleta.Tag holds the palette being edited, or null for a new one. Each colour is a row
 * StackPanel in stkCores whose Tag keeps its current Color, and confirming reads those Tags back.
 * Add and edit modes swap the button groups and lock the tree until confirm or cancel.
 */
using _solrezo.Caseboard.Entities;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Tools;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para Grafico_ConfigurarPaletas.xaml
    /// </summary>
    public partial class Grafico_ConfigurarPaletas : ChromelessWindow
    {
        public Grafico_ConfigurarPaletas()
        {
            InitializeComponent();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CarregarCombobox();
            CarregarTreeView();
        }

        /// <summary>
        /// Leaves add or edit mode without touching any palette; the name box keeps its text and
        /// Tag.
        /// </summary>
        private void btnCaneclar_Click(object sender, RoutedEventArgs e)
        {
            LimparStackPanelCores();
            btnEditar.Visibility = Visibility.Visible;
            cbPaletas.Visibility = Visibility.Collapsed;
            stkBotoesConfirmacao.Visibility = Visibility.Collapsed;
            stkBotoesAdicionar.Visibility = Visibility.Visible;
            tvPaletas.IsEnabled = true;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            // A palette is never saved without a name or with zero colour rows; both cases return
            // silently.
            if (string.IsNullOrEmpty(tbNomePaleta.Text)) return;
            if (stkCores.Children.OfType<StackPanel>().Count() == 0) return;

            // The list can be null in the settings, so it is created before the name lookup.
            if (App.ConfiguracaoCaseboard.PaletasPersonalizadas == null) App.ConfiguracaoCaseboard.PaletasPersonalizadas = new List<GraficoPaletaPersonalizada>();

            // The palette being edited is excluded by reference, so keeping its own name passes.
            // Creating a new "A" while "A" exists is rejected.
            if (App.ConfiguracaoCaseboard.PaletasPersonalizadas.Any(x => x.Nome == tbNomePaleta.Text && !ReferenceEquals(x, tbNomePaleta.Tag)))
            {
                CbMessageBox.Show(Lang.Message("Ja_existe_uma_paleta_com_o_mesmo_novo"));
                return;
            }
            // A null Tag means add mode, set by btnAdicionarPaleta_Click; otherwise Tag is the
            // listed palette, changed in place.
            if (tbNomePaleta.Tag == null)
            {
                GraficoPaletaPersonalizada item = new GraficoPaletaPersonalizada();
                item.Nome = tbNomePaleta.Text;
                item.Cores = new List<string>();
                // Colours are read in row order from each row's Tag and stored in the
                // Color.ToString form, "#AARRGGBB".
                foreach (StackPanel element in stkCores.Children.OfType<StackPanel>())
                {
                    item.Cores.Add(((Color)element.Tag).ToString());
                }
                App.ConfiguracaoCaseboard.PaletasPersonalizadas.Add(item);
            }
            else
            {
                // The instance is already in the list, so only its fields are replaced.
                GraficoPaletaPersonalizada item = (GraficoPaletaPersonalizada)tbNomePaleta.Tag;
                item.Nome = tbNomePaleta.Text;
                item.Cores = new List<string>();
                foreach (StackPanel element in stkCores.Children.OfType<StackPanel>())
                {
                    item.Cores.Add(((Color)element.Tag).ToString());
                }
            }

            App.SalvarArquivoConfiguracao();
            CarregarTreeView();
            LimparStackPanelCores();
            btnEditar.Visibility = Visibility.Visible;
            cbPaletas.Visibility = Visibility.Collapsed;
            stkBotoesConfirmacao.Visibility = Visibility.Collapsed;
            stkBotoesAdicionar.Visibility = Visibility.Visible;
            tvPaletas.IsEnabled = true;
        }

        private void btnAdicionarCor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new row starts with a null brush, which becomes transparent.
                AdicionarColorPicker(null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return;
            }
        }

        /// <summary>
        /// The row is bound by the lambda in AdicionarColorPicker.
        /// </summary>
        private void BtnRemoverCor_Click(object sender, RoutedEventArgs e, StackPanel stk)
        {
            //Remover a color picker pelo StackPanel
            stkCores.Children.Remove(stk);
        }

        private void cbPaletas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The combo item wraps a palette whose colours become editable rows for the new
                // palette; errors such as a null selection after the items are cleared are
                // swallowed.
                GraficoPaletaPersonalizada paleta = ((UCComboBoxItemPaletaCores)((ComboBox)sender).SelectedItem).Paleta;

                CarregaCores(paleta);
            }
            catch
            {
            }
        }

        private void Item_Click(object sender, RoutedEventArgs e, System.Windows.Media.Color cor)
        {
            // Copies the colour captured when the row was built, not a later picker choice.
            Clipboard.SetText(cor.ToString());
        }

        private void CppCor_SelectedBrushChanged(object sender, SelectedBrushChangedEventArgs e, StackPanel stack)
        {
            // Keeps the row Tag in step with the picker, so confirm saves the latest choice.
            stack.Tag = ((SolidColorBrush)((ColorPickerPalette)sender).SelectedBrush).Color;
        }

        /// <summary>
        /// The default checkbox is disabled because ckDefault_Checked looks the palette up by name
        /// with First, which would throw for an unsaved one.
        /// </summary>
        private void btnAdicionarPaleta_Click(object sender, RoutedEventArgs e)
        {
            tbNomePaleta.Text = string.Empty;
            tbNomePaleta.IsReadOnly = false;
            tbNomePaleta.Tag = null;
            ckDefault.IsEnabled = false;
            ckDefault.IsChecked = false;
            btnEditar.Visibility = Visibility.Collapsed;
            LimparStackPanelCores();
            btnEditar.Visibility = Visibility.Collapsed;
            cbPaletas.Visibility = Visibility.Visible;
            stkBotoesConfirmacao.Visibility = Visibility.Visible;
            stkBotoesAdicionar.Visibility = Visibility.Collapsed;
            tvPaletas.IsEnabled = false;
        }

        private void btnRemoverPaleta_Click(object sender, RoutedEventArgs e)
        {
            if (tvPaletas.SelectedItem != null)
            {
                // The item's Tag is the palette instance, so Remove matches it by reference; the
                // tree is then rebuilt and the selection fields cleared.
                TreeViewItem item = (TreeViewItem)tvPaletas.SelectedItem;
                // The palette is removed in memory and then written to the settings file.
                App.ConfiguracaoCaseboard.PaletasPersonalizadas.Remove((GraficoPaletaPersonalizada)item.Tag);
                App.SalvarArquivoConfiguracao();
                CarregarTreeView();
                LimparStackPanelCores();
                tbNomePaleta.Text = string.Empty;
                tbNomePaleta.Tag = null;
                ckDefault.IsEnabled = false;
                ckDefault.IsChecked = false;
            }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            HabilitarEdicao();
        }

        private void btnRestaurar_Click(object sender, RoutedEventArgs e)
        {
            // Replaces every custom palette with the default list, rebuilds both views and saves.
            tvPaletas.IsEnabled = true;
            App.ConfiguracaoCaseboard.PaletasPersonalizadas = PaletasHelper.CriarListaPaletasPadrao();
            CarregarTreeView();
            CarregarCombobox();
            App.SalvarArquivoConfiguracao();
        }

        private void ckDefault_Checked(object sender, RoutedEventArgs e)
        {
            // Also fires when selecting a default palette sets IsChecked, which is why that
            // handler fills the name box first. First throws if no palette has that name. Clearing
            // the flag on the others leaves one default, and disabling the box stops it being
            // unchecked.
            App.ConfiguracaoCaseboard.PaletasPersonalizadas.First(x => x.Nome == tbNomePaleta.Text).Default = true;
            ckDefault.IsEnabled = false;
            foreach (var paleta in App.ConfiguracaoCaseboard.PaletasPersonalizadas.Where(x => x.Nome != tbNomePaleta.Text))
            {
                paleta.Default = false;
            }
            App.SalvarArquivoConfiguracao();
        }

        private void tvPaletas_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // Clearing the items also raises this event with nothing selected; this guard and
                // the empty catch absorb that case.
                if (tvPaletas.Items.Count > 0)
                {
                    GraficoPaletaPersonalizada paleta = (GraficoPaletaPersonalizada)((TreeViewItem)((TreeView)sender).SelectedItem).Tag;
                    tbNomePaleta.Text = paleta.Nome;
                    tbNomePaleta.IsReadOnly = true;
                    tbNomePaleta.Tag = paleta;
                    if (paleta.Default is true)
                    {
                        ckDefault.IsChecked = true;
                        ckDefault.IsEnabled = false;
                    }
                    else
                    {
                        ckDefault.IsEnabled = true;
                        ckDefault.IsChecked = false;
                    }
                    // Shows the colours read-only, with no delete buttons.
                    CarregaCores(paleta, false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each item's Tag holds the palette reference that the selection, removal and edit
        /// handlers read.
        /// </summary>
        private void CarregarTreeView()
        {
            tvPaletas.Items.Clear();
            foreach (var item in App.ConfiguracaoCaseboard.PaletasPersonalizadas)
            {
                TreeViewItem tvi = new TreeViewItem();
                tvi.Style = grdPrincipal.FindResource("MDTreeViewItem") as Style;
                tvi.Tag = item;
                tvi.Header = new UCComboBoxItemPaletaCores(item);
                tvPaletas.Items.Add(tvi);
            }
        }

        /// <summary>
        /// Each item holds its palette, read back through Paleta in cbPaletas_SelectionChanged.
        /// </summary>
        private void CarregarCombobox()
        {
            cbPaletas.Items.Clear();
            foreach (var item in App.ConfiguracaoCaseboard.PaletasPersonalizadas)
            {
                cbPaletas.Items.Add(new UCComboBoxItemPaletaCores(item));
            }
        }

        private void AdicionarColorPicker(Brush brush, bool emEdicao = true)
        {
            if (brush == null) brush = Brushes.Transparent;

            // Any brush that is not solid is cast to LinearGradientBrush and its first stop is
            // used.
            Color cor = brush is SolidColorBrush ? ((SolidColorBrush)brush).Color : ((LinearGradientBrush)brush).GradientStops.First().Color;

            // Each row gets its own context menu whose "Copiar" entry copies the row's starting
            // colour.
            System.Windows.Controls.ContextMenu contextoMenuDDL = ContextMenuHelper.CriarMenuDeContexto();
            ContextMenuHelper.CriarItem(new UCDropDownAdministrarSeries() { Height = 300 }, contextoMenuDDL, "Copiar",
              (s, e) => { Item_Click(s, e, cor); }).Height = 300;

            // Tag starts as the initial colour, so confirm works even if the picker is never
            // changed.
            StackPanel stk = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                Tag = cor,
                ContextMenu = contextoMenuDDL
            };

            UCColorPickerPalette cp = new UCColorPickerPalette(new SolidColorBrush(cor))
            {
                Margin = new Thickness(5),
                Width = 200,
                IsEnabled = emEdicao
            };
            cp.cppCor.SelectedBrushChanged += (s, e) => { CppCor_SelectedBrushChanged(s, e, stk); };
            stk.Children.Add(cp);
            // The delete button exists only in edit mode.
            if (emEdicao)
            {
                Button btn = new Button();
                btn.Style = grdPrincipal.FindResource("MDButton") as Style;
                btn.Width = 25;
                btn.Height = 25;
                btn.Padding = new Thickness(0);
                PackIcon pckIcon = new PackIcon();
                pckIcon.Kind = PackIconKind.TrashCanOutline;
                pckIcon.Width = 15;
                pckIcon.Height = 15;
                pckIcon.Foreground = Application.Current.Resources["Vermelho4Sec"] as Brush;
                btn.Content = pckIcon;
                btn.Click += (s, e) => { BtnRemoverCor_Click(s, e, stk); };
                stk.Children.Add(btn);
            }
            // Inserting before the last child keeps that child at the end; an empty stkCores would
            // make the index -1 and throw.
            stkCores.Children.Insert(stkCores.Children.Count - 1, stk);
        }

        private void LimparStackPanelCores()
        {
            // ToList takes a snapshot so removal does not change the collection being iterated;
            // only StackPanel rows are removed, so the trailing child stays.
            foreach (StackPanel item in stkCores.Children.OfType<StackPanel>().ToList())
            {
                stkCores.Children.Remove(item);
            }
        }

        private void HabilitarEdicao()
        {
            // Nothing is selected, so there is nothing to edit.
            if (tbNomePaleta.Tag == null) return;
            stkBotoesAdicionar.Visibility = Visibility.Collapsed;
            stkBotoesConfirmacao.Visibility = Visibility.Visible;
            btnEditar.Visibility = Visibility.Collapsed;
            tvPaletas.IsEnabled = false;
            tbNomePaleta.IsReadOnly = false;
            // The default flag cannot be changed while editing.
            ckDefault.IsEnabled = false;
            // Tag is not null here, since editing does not start when nothing is selected.
            CarregaCores(((GraficoPaletaPersonalizada)tbNomePaleta.Tag));
            cbPaletas.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Clears the rows first so colours never pile up; emEdicao sets whether pickers are
        /// enabled and have delete buttons.
        /// </summary>
        private void CarregaCores(GraficoPaletaPersonalizada paleta, bool emEdicao = true)
        {
            LimparStackPanelCores();
            foreach (string item in paleta.Cores)
            {
                AdicionarColorPicker(ImagemHelper.GetColorFromHex(item), emEdicao);
            }
        }
    }
}
