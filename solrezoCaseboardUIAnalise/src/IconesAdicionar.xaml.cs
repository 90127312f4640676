/*
 * Dialog for choosing an icon. On load it fills the style combo with four localized style names
 * and the folder list with fixed category folders, scanning every PNG under the Icones folder once
 * into ArquivosIcones. Choosing a folder or typing in the search box rebuilds Icones from that
 * list for the current style. A tree item handler instead builds UCIcones tiles straight from disk
 * into lstIcones. Confirming reads the first selected item, which may be an Icone or a UCIcones,
 * stores its name in IconeSelecionado and closes with DialogResult true.
 */
#region Bibliotecas
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System.IO;
using System.ComponentModel;
#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class IconesAdicionar : ChromelessWindow, INotifyPropertyChanged
    {
        public EntidadeModelo EntidadeSelecionada { get; set; }
        public string IconeSelecionado { get; set; }

        public string CaminhoIconeSelecionado { get; set; }

        /// <summary>
        /// Sorted paths of all PNG files under Icones and its subfolders. It is filled once on
        /// load, so files added later appear only in a new window.
        /// </summary>
        public List<string> ArquivosIcones { get; set; } = new List<string>();

        public ObservableCollection<string> Estilos { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<PastaIcone> PastasIcones { get; set; } = new ObservableCollection<PastaIcone>();
        public ObservableCollection<Icone> Icones { get; set; } = new ObservableCollection<Icone>();

        private bool _habilitarPesquisa;
        public bool HabilitarPesquisa
        {
            get { return _habilitarPesquisa; }
            set
            {
                _habilitarPesquisa = value;
                NotifyPropertyChanged("HabilitarPesquisa");
            }
        }

        /// <summary>
        /// Takes the property name as a literal string, so renaming HabilitarPesquisa without
        /// changing the text would stop bindings from refreshing.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IconesAdicionar()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The clicked item's Tag holds the category subfolder and its parent's Header holds the
        /// style name, so the item must sit directly under a style node. Perspectiva and Plano load
        /// PNG files from their own style folder. Monocromatico and Linha take file names from the
        /// Perspectiva folder and show application resources named after them.
        /// </summary>
        private void TreeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            lstIcones.ItemsSource = null;
            ///Perspectiva
            ///Plano
            ///Monocromatico
            ///Linha
            var pathPai = AppDomain.CurrentDomain.BaseDirectory + "Icones\\";
            var path = ((TreeViewItem)sender).Tag.ToString();
            var tag = ((TreeViewItem)sender).Header.ToString();
            var schemaImagem = ((TreeViewItem)((TreeViewItem)sender).Parent).Header.ToString();
            var lstUCIcone = new ObservableCollection<UCIcones>();
            // Headers are compared with Lang.Label results, so they must hold the localized style
            // names.
            if (schemaImagem == Lang.Label("Perspectiva") || schemaImagem == Lang.Label("Plano"))
            {
                if (schemaImagem == Lang.Label("Perspectiva"))
                {
                    pathPai = pathPai + "Perspectiva\\" + path;
                }
                else if (schemaImagem == Lang.Label("Plano"))
                {
                    pathPai = pathPai + "Plano\\" + path;
                }

                // AllDirectories also takes PNGs in nested subfolders. Each tile's Tag is an Icone
                // of type Arquivo holding the full file path.
                foreach (var item in Directory.GetFiles(pathPai, "*.png", SearchOption.AllDirectories).OrderBy(x => x).ToList())
                {
                    var file = new FileInfo(item);
                    var bi3 = new BitmapImage();
                    bi3.BeginInit();
                    bi3.UriSource = new Uri(item);
                    bi3.EndInit();
                    var ucIcone = new UCIcones();
                    ucIcone.imgIcone.Source = bi3;
                    ucIcone.txbNomeIcone.Text = Lang.Icons(file.Name);
                    ucIcone.Tag = new Icone() { Caminho = item, TipoIcone = TipoIcone.Arquivo };
                    lstUCIcone.Add(ucIcone);
                }
            }
            else if (schemaImagem == Lang.Label("Monocromatico") || schemaImagem == Lang.Label("Linha"))
            {
                pathPai = pathPai + "Perspectiva\\" + path;
                foreach (var item in Directory.GetFiles(pathPai, "*.png", SearchOption.AllDirectories).OrderBy(x => x).ToList())
                {
                    // Example: a file Gato_3D.png gives Gato_3D, then the resource key Gato_Mono
                    // or Gato_Line. A name is cut at its first dot.
                    var nomeIcone = item.Split('\\').Last().Split('.')[0];
                    var newNomeIcone = string.Empty;
                    if (schemaImagem == Lang.Label("Monocromatico"))
                    {
                        newNomeIcone = nomeIcone.Replace("_3D", "_Mono");
                    }
                    else
                    {
                        newNomeIcone = nomeIcone.Replace("_3D", "_Line");
                    }
                    var ucIcone = new UCIcones();
                    // A key missing from the resources gives null here, leaving the tile without
                    // an image instead of throwing.
                    var image = Application.Current.Resources[newNomeIcone] as ImageSource;
                    ucIcone.imgIcone.Source = image;
                    ucIcone.Tag = new Icone() { Caminho = newNomeIcone, TipoIcone = TipoIcone.Recurso };
                    ucIcone.txbNomeIcone.Text = Lang.Icons(newNomeIcone + ".png");
                    lstUCIcone.Add(ucIcone);
                }

            }
            // InvalidateMeasure and UpdateLayout make the list measure and lay out the new tiles
            // at once.
            lstIcones.ItemsSource = lstUCIcone;
            lstIcones.InvalidateMeasure();
            lstIcones.UpdateLayout();
        }
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstIcones.SelectedItems.Count > 0)
                {
                    // The folder tree fills the list with UCIcones whose Tag holds the Icone.
                    var icone = lstIcones.SelectedItems[0] as Icone ?? (Icone)((UCIcones)lstIcones.SelectedItems[0]).Tag;
                    // File icons return their Key, while resource icons return the resource key
                    // plus .png, so Caminho Gato_Mono gives Gato_Mono.png.
                    IconeSelecionado = icone.TipoIcone == TipoIcone.Arquivo ? icone.Key : icone.Caminho + ".png";
                    DialogResult = true;
                    this.Close();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_icone_selecionado"));
                }
            }
            catch (Exception ex)
            {
                // On error the message is shown and the dialog stays open.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnCancela_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// These four labels are the same localized names the other methods compare against, so
        /// they must stay in step.
        /// </summary>
        private void CarregarComboBoxEstilos()
        {
            Estilos.Clear();
            Estilos.Add(Lang.Label("Perspectiva"));
            Estilos.Add(Lang.Label("Plano"));
            Estilos.Add(Lang.Label("Monocromatico"));
            Estilos.Add(Lang.Label("Linha"));
        }
        /// <summary>
        /// Each PastaIcone gets only a category name and the root path. Its CaminhoPasta is later
        /// matched against the directories of ArquivosIcones.
        /// </summary>
        private void CarregarListaDeIcones()
        {
            PastasIcones.Clear();
            var pathPai = AppDomain.CurrentDomain.BaseDirectory + "Icones\\";

            //Encontrar todas as imagens da pasta
            ArquivosIcones = Directory.GetFiles(pathPai, "*.png", SearchOption.AllDirectories).OrderBy(x => x).ToList();

            // Only the categories listed here are offered; other folders under Icones are still
            // scanned but never shown.
            PastasIcones.Add(new PastaIcone("Animais", pathPai));
            PastasIcones.Add(new PastaIcone("Antenas", pathPai));
            PastasIcones.Add(new PastaIcone("Armas", pathPai));
            PastasIcones.Add(new PastaIcone("Documentos", pathPai));
            PastasIcones.Add(new PastaIcone("Enderecos", pathPai));
            PastasIcones.Add(new PastaIcone("Eventos", pathPai));
            PastasIcones.Add(new PastaIcone("Financeiros", pathPai));
            PastasIcones.Add(new PastaIcone("Globos", pathPai));
            PastasIcones.Add(new PastaIcone("Mercadorias", pathPai));
            PastasIcones.Add(new PastaIcone("Objetos", pathPai));
            PastasIcones.Add(new PastaIcone("Outros", pathPai));
            PastasIcones.Add(new PastaIcone("Pastas", pathPai));
            PastasIcones.Add(new PastaIcone("Pessoas", pathPai));
            PastasIcones.Add(new PastaIcone("Redes_Sociais", pathPai));
            PastasIcones.Add(new PastaIcone("Sistema_Prisional", pathPai));
            PastasIcones.Add(new PastaIcone("Tecnologias", pathPai));
            PastasIcones.Add(new PastaIcone("Telefones", pathPai));
            PastasIcones.Add(new PastaIcone("Veiculos", pathPai));
        }

        /// <summary>
        /// Returns early until both a folder and a style are chosen, leaving Icones unchanged.
        /// </summary>
        private void AtualizarListaDeIcones(string nomeIcone = "")
        {
            if (lbPastasIcones.SelectedItem == null)
            {
                return;
            }

            if (cbEstiloIcones.SelectedItem == null)
            {
                return;
            }

            var styleTag = cbEstiloIcones.SelectedItem.ToString();
            //Perspectiva
            //Plano
            //Monocromatico
            //Linha

            Icones.Clear();
            var pasta = lbPastasIcones.SelectedItem as PastaIcone;
            pasta.SetKey(styleTag);

            // Perspectiva and Plano read files from the folder itself. Monocromatico and Linha are
            // shown from resources and reuse the Perspectiva file list, found by putting
            // Perspectiva in place of the folder's Key in its path.
            var tipoIcone = styleTag == Lang.Label("Perspectiva") || styleTag == Lang.Label("Plano") ? TipoIcone.Arquivo : TipoIcone.Recurso;

            var pastaComparar = tipoIcone == TipoIcone.Arquivo ? pasta.CaminhoPasta : pasta.CaminhoPasta.Replace(pasta.Key, "Perspectiva");

            // The directory comparison is exact and case-sensitive, and Path.GetDirectoryName
            // gives no trailing separator. As a result, files in nested subfolders are left out
            // and CaminhoPasta must not end in a separator. The search text is passed lower-cased.
            pasta.SetListaIcones(ArquivosIcones.Where(x => Path.GetDirectoryName(x) == pastaComparar).ToList(), tipoIcone, nomeIcone.ToLower());
            foreach (var icone in pasta.ListaIcones)
            {
                Icones.Add(icone);
            }
        }

        /// <summary>
        /// A missing Icones folder makes Directory.GetFiles throw; the message box reports it and
        /// the window stays up with no folders listed.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarComboBoxEstilos();
                CarregarListaDeIcones();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void lbPastasIcones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                AtualizarListaDeIcones(txtPesquisaIcone.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Every key release rebuilds the list, including keys that leave the text unchanged, such
        /// as arrows.
        /// </summary>
        private void txtPesquisaIcone_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                AtualizarListaDeIcones(txtPesquisaIcone.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
