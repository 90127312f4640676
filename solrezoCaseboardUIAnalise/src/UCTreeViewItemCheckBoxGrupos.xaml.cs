/*
 * Wraps a user group in a checkbox that shows its name, is pre-checked from the selection flag,
 * and keeps the Grupo object in Tag.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTreeViewItemCheckBoxGrupos
    {
        public UCTreeViewItemCheckBoxGrupos(GrupoDoUsuario grupoDeUsuario)
        {
            InitializeComponent();
            ckSelecionar.Tag = grupoDeUsuario.grupo;
            ckSelecionar.Content = grupoDeUsuario.grupo.Nome;
            ckSelecionar.IsChecked = grupoDeUsuario.selecionado;
        }
    }
}
