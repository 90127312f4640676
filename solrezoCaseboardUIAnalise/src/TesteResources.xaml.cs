/*
 * Lists every DrawingImage in the application's merged resource dictionaries whose source path
 * contains Icones or Destaque, each as a row showing the image and its key. The rows are built
 * once on Loaded into stacks. The search box filters that list by key, and clicking a row copies
 * its key to the clipboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class TesteResources : Window
    {
        #region Propriedades

        private List<StackPanel> stacks = new();

        #endregion

        #region Construtor

        public TesteResources()
        {
            InitializeComponent();
            tbPesquisa.Focus();
        }

        #endregion

        #region Eventos

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Dictionaries with no Source are skipped, since the path test reads
            // Source.OriginalString.
            foreach (ResourceDictionary rd in Application.Current.Resources.MergedDictionaries.Where(x => x.Source != null && (x.Source.OriginalString.Contains("Icones") || x.Source.OriginalString.Contains("Destaque"))).ToList())
            {
                foreach (DictionaryEntry x in rd)
                {
                    try
                    {
                        // The exact type is compared, so subclasses of DrawingImage and other
                        // image sources are left out. An entry whose Value is null throws here and
                        // is dropped by the empty catch.
                        if (x.Value.GetType() == typeof(DrawingImage))
                        {
                            Image img = new() { Source = x.Value as ImageSource, Width = 40, Height = 40 };
                            TextBlock tb = new()
                            {
                                Text = x.Key.ToString(),
                                VerticalAlignment = VerticalAlignment.Center,
                                Margin = new Thickness(10, 0, 0, 0),
                            };
                            StackPanel stk = new()
                            {
                                Name = "stk" + x.Key.ToString(),
                                Orientation = Orientation.Horizontal,
                                Height = 50,
                                Margin = new Thickness(5, 0, 0, 0),
                                Children = { img, tb },
                                Tag = x.Key.ToString()
                            };

                            stk.MouseLeftButtonUp += Stk_MouseLeftButtonUp;
                            stacks.Add(stk);
                        }
                    }
                    catch { }
                }
            }

            // Rows are sorted by Name, which is the key with a fixed stk prefix, so the order
            // follows the keys.
            lstImagens.ItemsSource = stacks.OrderBy(x => x.Name);
        }

        private void Stk_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Clipboard.SetText(((StackPanel)sender).Tag.ToString());
        }

        private void tbPesquisa_KeyUp(object sender, KeyEventArgs e)
        {
            // Matching is a lower-cased substring test on the key stored in Tag. Typing seta keeps
            // a key like IconeSetaDireita, and an empty box matches every row.
            var texto = ((TextBox)sender).Text.ToLower();

            lstImagens.ItemsSource = null;
            lstImagens.ItemsSource = stacks.Where(x => x.Tag.ToString().ToLower().Contains(texto)).OrderBy(x => x.Name);
        }


        #endregion

    }
}
