/*
 * Coordinates every UCWrapPanelFerramentas child of the stack panel. It switches them between
 * super-user and common-user parameters, loads a user's settings into them, and collects their
 * items back into a flag string. That string holds one '0' or '1' per tool, indexed by the integer
 * value of the tool enum.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFerramentasUsuario
    {
        public UCFerramentasUsuario()
        {
            InitializeComponent();
        }

        internal void AtualizarListaDeFerramentasParaSuperUser(bool superAdmin)
        {
            var wrapPanelFerramentas = stkFerramentas.Children.OfType<UCWrapPanelFerramentas>();
            foreach (var ferramentas in wrapPanelFerramentas)
            {
                if (superAdmin)
                {
                    ferramentas.AtualizarParametrosFerramentasParaSuperUser();
                }
                else
                {
                    ferramentas.AtualizarParametrosFerramentasParaUsuarioComum();
                }
            }
        }
        internal void CarregarControles(int usuarioID)
        {
            var wrapPanelFerramentas = stkFerramentas.Children.OfType<UCWrapPanelFerramentas>();
            foreach (var ferramentas in wrapPanelFerramentas)
            {
                ferramentas.CarregarParametrosFerramentas(usuarioID);
            }
        }
        internal string GetSegmentacaoDeFerramentas(string ferramentasDisponiveis)
        {
            List<ItemFerramenta> items = new();

            var wrapPanelFerramentas = stkFerramentas.Children.OfType<UCWrapPanelFerramentas>();
            foreach (var ferramenta in wrapPanelFerramentas)
            {
                // Each panel's ItemsSource must be a List<ItemFerramenta>; otherwise the cast
                // yields null and AddRange throws.
                items.AddRange(ferramenta.wpFerramentas.ItemsSource as List<ItemFerramenta>);
            }
            char[] caracteres = ferramentasDisponiveis.ToCharArray();
            foreach (var item in items)
            {
                char newCaractere = item.Selecionado ? '1' : '0';
                // Only the positions of listed tools change, and every other position keeps the
                // input's character. For example, input "0000" with tool 2 selected gives "0010".
                // An enum value at or past the string length throws.
                caracteres[Convert.ToInt32(item.Ferramenta)] = newCaractere;
            }
            return new string(caracteres);
        }
    }
}
