/*
 * Wraps a Syncfusion palette color picker: callers push an initial brush in through
 * SetCorSelecionada, and each color change updates a text readout and CorSelecionada for callers
 * to read back.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCColorPickerPaletteEA : UserControl
    {
        public SolidColorBrush CorSelecionada { get; set; }
        public UCColorPickerPaletteEA()
        {
            InitializeComponent();
        }

        public void SetCorSelecionada(SolidColorBrush brush = null)
        {
            this.cppCor.SelectedBrush = brush;
        }

        private void cppCor_ColorChanged(object sender, SelectedBrushChangedEventArgs e)
        {
            try
            {
                tbCor.Text = e.NewColor.ToString();
                // The cast throws for a brush that is not solid, such as a gradient; the catch
                // then shows the message and CorSelecionada keeps its old value, although the text
                // readout has already changed.
                this.CorSelecionada = (SolidColorBrush)e.NewBrush;
            }
            catch (Exception Ex)
            {
                CbMessageBox.Show(Ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
