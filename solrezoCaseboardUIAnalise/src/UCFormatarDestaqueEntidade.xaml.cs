/*
 * Offers entity highlight options: a combo of eight highlight shapes with localized names and
 * icons, a colour picker and a remove button. The constructor fills the combo first and only then
 * attaches the caller's handlers and commands. The control itself only relays the user's choices
 * to the caller. The colour picker gets its skin when the control loads.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.SfSkinManager;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFormatarDestaqueEntidade : UserControl
    {
        public UCFormatarDestaqueEntidade(SelectionChangedEventHandler iSelectFormaDestaque
                                          , EventHandler<SelectedBrushChangedEventArgs> iSelectCorDestaque
                                          , ICommand ibtnCorDestaque
                                          , ICommand ibtnRemoverDestaque)
        {
            InitializeComponent();
            // The combo is filled before SelectionChanged is subscribed, so selecting the first
            // entry during loading does not reach iSelectFormaDestaque.
            CarregarDestaques();
            cbFormasDestaques.SelectionChanged += iSelectFormaDestaque;
            cppCorDestaque.SelectedBrushChanged += iSelectCorDestaque;
            cppCorDestaque.SelectedCommand = ibtnCorDestaque;
            // The remove button only runs the command the caller passed; no removal logic lives in
            // this control.
            btnRemoverDestaque.Command = ibtnRemoverDestaque;
        }

        #region Métodos

        /// <summary>
        /// Builds the shape list, binds it to cbFormasDestaques and selects index 0, which is the
        /// Alvo entry.
        /// </summary>
        private void CarregarDestaques()
        {
            try
            {
                ObservableCollection<DestaquesCBB> lstDestaques = new ObservableCollection<DestaquesCBB>
                {
                    new DestaquesCBB()
                    {
                        // Each entry pairs a localized label with a DestaquesPadrao value and an
                        // icon taken from application resources by key. The as cast leaves Icone
                        // null when the resource is not an ImageSource.
                        Nome = Lang.Label("Alvo"),
                        destaque = DestaquesPadrao.Alvo,
                        Icone = Application.Current.Resources["Destaque_Alvo_cbb"] as ImageSource
                    },
                    new DestaquesCBB()
                    {
                        Nome = Lang.Label("Brasao"),
                        destaque = DestaquesPadrao.Brasao,
                        Icone = Application.Current.Resources["Destaque_Brasao_cbb"] as ImageSource
                    },
                    new DestaquesCBB()
                    {
                        Nome = Lang.Label("Circulo"),
                        destaque = DestaquesPadrao.Circulo,
                        Icone = Application.Current.Resources["Destaque_Circulo_cbb"] as ImageSource
                    },
                    new DestaquesCBB()
                    {
                        Nome = Lang.Label("Engrenagem"),
                        destaque = DestaquesPadrao.Engrenagem,
                        Icone = Application.Current.Resources["Destaque_Engrenagem_cbb"] as ImageSource
                    },
                    new DestaquesCBB()
                    {
                        Nome = Lang.Label("Escudo"),
                        destaque = DestaquesPadrao.Escudo,
                        Icone =  Application.Current.Resources["Destaque_Escudo_cbb"] as ImageSource
                    },
                    new DestaquesCBB()
                    {
                        Nome = Lang.Label("Estrela"),
                        destaque = DestaquesPadrao.Estrela,
                        Icone = Application.Current.Resources["Destaque_Estrela_cbb"] as ImageSource
                    },
                    new DestaquesCBB()
                    {
                        Nome = Lang.Label("Poligono"),
                        destaque = DestaquesPadrao.Poligono,
                        Icone = Application.Current.Resources["Destaque_Poligono_cbb"] as ImageSource
                    },
                    new DestaquesCBB()
                    {
                        Nome = Lang.Label("Quadrado"),
                        destaque = DestaquesPadrao.Quadrado,
                        Icone = Application.Current.Resources["Destaque_Quadrado_cbb"] as ImageSource
                    }
                };
                this.cbFormasDestaques.ItemsSource = null;
                this.cbFormasDestaques.ItemsSource = lstDestaques;
                this.cbFormasDestaques.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // An error here is shown in a message box and swallowed. The constructor then
                // still attaches the handlers and commands, and the combo may have no items bound.
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Eventos

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on each Loaded event, so the theme is applied again whenever the control is
            // loaded again.
            SfSkinManager.SetTheme(cppCorDestaque, new Theme("MaterialLight"));
        }
        #endregion
    }
}
