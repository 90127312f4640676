/*
 * Shows one tool as an icon, a title and a checkbox, driven by two dependency properties that must
 * be set before the control loads. On Loaded it looks up the icon in the application resources and
 * gets the title text. It then uses the tool's numeric index to ask FerramentaHelper whether the
 * checkbox is enabled and whether this user has it checked.
 */
using System;
using System.Windows;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCheckBoxFerramenta
    {
        /// <summary>
        /// These properties are registered as Ferramenta and UsuarioID, so XAML bindings use those
        /// names and not the field names.
        /// </summary>
        public static readonly DependencyProperty Tipo = DependencyProperty.Register("Ferramenta", typeof(Ferramenta), typeof(UCCheckBoxFerramenta));
        public static readonly DependencyProperty UserID = DependencyProperty.Register("UsuarioID", typeof(int), typeof(UCCheckBoxFerramenta));
        public Ferramenta Ferramenta
        {
            get => (Ferramenta)GetValue(Tipo);
            set => SetValue(Tipo, value);
        }

        public int UsuarioID
        {
            get => (int)GetValue(UserID);
            set => SetValue(UserID, value);
        }

        /// <summary>
        /// The enum's integer value is the position passed to FerramentaHelper.
        /// </summary>
        private int _index => Convert.ToInt32(Ferramenta);
        public UCCheckBoxFerramenta()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                imgIcone.Source = Application.Current.Resources[EnumsTransform.RetornaStringIconeFerramenta(Ferramenta)] as System.Windows.Media.ImageSource;
                tbTitulo.Text = EnumsTransform.RetornaStringFerramenta(Ferramenta);
                ckFerramenta.IsEnabled = FerramentaHelper.GetDisponibilidadeFerramenta(_index);
                ckFerramenta.IsChecked = FerramentaHelper.GetSegmentacaoFerramentaDoUsuario(UsuarioID, _index);
            }
            catch (Exception exceptionMessage)
            {
                CbMessageBox.Show(exceptionMessage.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
