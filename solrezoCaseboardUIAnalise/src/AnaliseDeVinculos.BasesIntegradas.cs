using System.Linq;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseDeVinculos
    {
        /// <summary>
        /// Called by App.AtualizarVisualizacaoBasesIntegradasNasJanelas when another window changes the integrated
        /// bases of the session: an open similar-items panel ticks its bases from the shared session flags, as
        /// PesquisaVisual.AtualizarBasesIntegradasConectadas does, and recounts its selection.
        /// </summary>
        public void AtualizarBasesIntegradasConectadasSBBuscarSemelhantes()
        {
            if (gbPropriedades.Content is SBBuscarSemelhantesBasesIntegradas buscarSemelhantes)
            {
                foreach (CheckBox ckBase in buscarSemelhantes.cbBasesIntegradas.Items.OfType<ComboBoxItem>().Select(cb => cb.Content).OfType<CheckBox>())
                {
                    ckBase.IsChecked = App.ConexoesBasesIntegradas.FirstOrDefault(bas => bas.ID == (int)ckBase.Tag)?.SelecionadoSessaoCaseboard == true;
                }
                buscarSemelhantes.PrepararComboBoxBasesIntegradas();
            }
        }
    }
}
