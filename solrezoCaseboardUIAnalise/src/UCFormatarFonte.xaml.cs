/*
 * Provides the font formatting panel: font name and size combos, a font colour picker, buttons for
 * bold, italic, underline and strikethrough, and three alignment buttons. The constructor binds
 * each control to the handler or command the caller passes, then lists the installed font
 * families. Any failure is shown in a message box instead of propagating.
 */
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.SfSkinManager;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MessageBox = _solrezo.Caseboard.UI.CbMessageBox;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFormatarFonte : UserControl
    {
        #region Construtores

        public UCFormatarFonte(SelectionChangedEventHandler ibtnFonte
                              , SelectionChangedEventHandler ibtnTamanhoFonte
                              , EventHandler<SelectedBrushChangedEventArgs> ibtnCorFonteSelecao
                              , ICommand ibtnCorFonte
                              , ICommand ibtnNegrito
                              , ICommand ibtnItalico
                              , ICommand ibtnSublinhado
                              , ICommand ibtnTachado
                              , ICommand ibtnAlinharEsquerda
                              , ICommand ibtnAlinharCentro
                              , ICommand ibtnAlinharDireita)
        {
            InitializeComponent();
            try
            {
                // Handlers are attached before the font list is filled, so a selection change
                // raised by the Arial preselection would already reach ibtnFonte. If
                // PreencherFontes throws, all bindings stay in place.
                this.cbNomeFonte.SelectionChanged += ibtnFonte;
                this.cbTamanhoFonte.SelectionChanged += ibtnTamanhoFonte;
                cppCorFonte.SelectedBrushChanged += ibtnCorFonteSelecao;
                cppCorFonte.SelectedCommand = ibtnCorFonte;
                btnNegrito.Command = ibtnNegrito;
                btnItalico.Command = ibtnItalico;
                btnSublinhado.Command = ibtnSublinhado;
                btnTachado.Command = ibtnTachado;
                btnEsquerda.Command = ibtnAlinharEsquerda;
                btnCentralizado.Command = ibtnAlinharCentro;
                btnDireita.Command = ibtnAlinharDireita;
                PreencherFontes();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, Languages.Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Adds one combo item for each font family that System.Drawing knows. Each item shows its
        /// name in that same font at size 14, so the list previews each typeface.
        /// </summary>
        private void PreencherFontes()
        {
            //Fontes
            foreach (System.Drawing.FontFamily item in System.Drawing.FontFamily.Families)
            {
                var comboBoxItem = new ComboBoxItem()
                                    {
                                        Content = item.Name,
                                        FontFamily = new System.Windows.Media.FontFamily(item.Name),
                                        FontSize = 14
                                    };

                // Arial is preselected when it is installed. If it is absent, no item added here
                // is marked as selected.
                if (item.Name == "Arial")
                {
                    comboBoxItem.IsSelected = true;
                }
                this.cbNomeFonte.Items.Add(comboBoxItem);
            }
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Skins only the font colour picker, and does so on each Loaded event.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SfSkinManager.SetTheme(cppCorFonte, new Theme("MaterialLight"));
        }

        #endregion
    }
}
