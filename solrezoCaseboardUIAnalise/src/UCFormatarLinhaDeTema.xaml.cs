/*
 * Builds a theme-line formatting control whose combos and colour picker forward changes to
 * handlers the caller supplies. The constructor first fills both end-type combos from one shared
 * list and selects their first entry. Only then does it subscribe the caller's handlers. Any
 * exception during this setup is shown in a message box and swallowed, so the control can be left
 * with only some handlers attached. When loaded, the colour picker gets a theme.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{

    public partial class UCFormatarLinhaDeTema : UserControl
    {
        public UCFormatarLinhaDeTema(SelectionChangedEventHandler iSelectEstiloLinha, EventHandler<SelectedBrushChangedEventArgs> iSelectCorLinha, ICommand ibtnCorLinha, 
                                     SelectionChangedEventHandler iSelectTerminacaoEsquerdaLinha, SelectionChangedEventHandler iSelectTerminacaodireitaLinha,
                                     SelectionChangedEventHandler iSelectEspessuraLinha, SelectionChangedEventHandler iSelectAbrangencia)
        {
            InitializeComponent();
            try
            {
                // Loading runs before subscription, so setting SelectedIndex to 0 here does not
                // call the caller's terminator handlers.
                CarregarTerminacoes();
                cbEstiloDaLinha.cbEstilosLinha.SelectionChanged += iSelectEstiloLinha;
                cppCorLinha.SelectedBrushChanged += iSelectCorLinha;
                cppCorLinha.SelectedCommand = ibtnCorLinha;
                cbTipoTerminacaoEsquerda.SelectionChanged += iSelectTerminacaoEsquerdaLinha;
                cbTipoTerminacaoDireita.SelectionChanged += iSelectTerminacaodireitaLinha;
                cbEspessuraLinha.SelectionChanged += iSelectEspessuraLinha;
                cbAbrangenciaLinha.SelectionChanged += iSelectAbrangencia;
            }
            catch (Exception ex)
            {
                // The error is only reported, so construction still finishes and the caller gets a
                // usable but possibly partly wired control.
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CarregarTerminacoes()
        {

            var lRet = new ObservableCollection<DestaquesCBB>();
            // The first entry is a default-constructed item, and both combos select it at index 0.
            lRet.Add(new DestaquesCBB());
            // Icons come from application resources. The as cast gives null when a key is missing
            // or holds something that is not an ImageSource.
            lRet.Add(new DestaquesCBB() { Nome = "", destaque = Caseboard.Entities.DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Circulo"] as System.Windows.Media.ImageSource });
            lRet.Add(new DestaquesCBB() { Nome = "", destaque = Caseboard.Entities.DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Quadrado"] as System.Windows.Media.ImageSource });
            lRet.Add(new DestaquesCBB() { Nome = "", destaque = Caseboard.Entities.DestaquesPadrao.Triangulo, Icone = Application.Current.Resources["Triangulo"] as System.Windows.Media.ImageSource });
            // ItemsSource is cleared before it is reassigned, and both combos are given the same
            // collection instance.
            cbTipoTerminacaoEsquerda.ItemsSource = null;
            cbTipoTerminacaoEsquerda.ItemsSource = lRet;
            cbTipoTerminacaoEsquerda.SelectedIndex = 0;
            cbTipoTerminacaoDireita.ItemsSource = null;
            cbTipoTerminacaoDireita.ItemsSource = lRet;
            cbTipoTerminacaoDireita.SelectedIndex = 0;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the colour picker is themed here.
            Syncfusion.SfSkinManager.SfSkinManager.SetTheme(cppCorLinha, new Syncfusion.SfSkinManager.Theme("MaterialLight"));
        }
    }
}
