/*
 * Wraps one diagram layout format as a selectable list item and derives three display values from
 * it: a localized name, a localized group heading and an icon image taken from application
 * resources. Each value is recomputed on every property read by a switch over Formato, so nothing
 * is cached. Selecionado and Habilitado come from ObjetoSelecao, which raises change notification
 * for them. Formato raises none, so a binding keeps whatever Nome, Grupo and Icone it last read.
 */
using _solrezo.Languages;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    class ItemFormatoDiagrama : ObjetoSelecao
    {
        /// <summary>
        /// The format passed here decides all three derived values, and it can be replaced later
        /// through the Formato setter.
        /// </summary>
        public ItemFormatoDiagrama(FormatosDiagrama formato)
        {
            Formato = formato;
        }
        /// <summary>
        /// Lang.Label is called on each read rather than being stored at construction.
        /// </summary>
        public string Nome
        {
            get
            {
                return GetNomeItem();
            }
        }

        public string Grupo
        {
            get
            {
                return GetGrupoLayout();
            }
        }

        /// <summary>
        /// Each read performs a resource lookup, so the image is fetched again whenever a binding
        /// reads it.
        /// </summary>
        public ImageSource Icone
        {
            get
            {
                return GetIcone();
            }
        }

        public FormatosDiagrama Formato { get; set; }

        /// <summary>
        /// Maps each format to its own label key in Lang.Label, and any value not listed gets an
        /// empty string without a lookup.
        /// </summary>
        string GetNomeItem()
        {
            switch (Formato)
            {

                case FormatosDiagrama.Leque:
                    return Lang.Label("Leque");
                case FormatosDiagrama.LequeDelimitado:
                    return Lang.Label("Leque_Delimitado");
                case FormatosDiagrama.LequeCompacto:
                    return Lang.Label("Leque_Compacto");
                case FormatosDiagrama.Circular:
                    return Lang.Label("Circular");
                case FormatosDiagrama.CircularPorGrupos:
                    return Lang.Label("Circular_por_Grupos");
                case FormatosDiagrama.CircularCheio:
                    return Lang.Label("Circular_Cheio");
                case FormatosDiagrama.CircularCheioPorGrupos:
                    return Lang.Label("Circular_Cheio_por_Grupos");
                case FormatosDiagrama.CircularHierarquico:
                    return Lang.Label("Circular_Hierarquico");
                case FormatosDiagrama.Arvore:
                    return Lang.Label("Arvore");
                case FormatosDiagrama.Hierarquia:
                    return Lang.Label("Hierarquia");
                case FormatosDiagrama.Indentado:
                    return Lang.Label("Indentado");
                case FormatosDiagrama.MapaMental:
                    return Lang.Label("Mapa_Mental");
                case FormatosDiagrama.Bloco:
                    return Lang.Label("Bloco");
                case FormatosDiagrama.BlocoHorizontal:
                    return Lang.Label("Bloco_Horizontal");
                case FormatosDiagrama.BlocoVertical:
                    return Lang.Label("Bloco_Vertical");
                case FormatosDiagrama.Vertical:
                    return Lang.Label("Vertical");
                case FormatosDiagrama.VerticalPorGrupos:
                    return Lang.Label("Vertical_por_Grupos");
                case FormatosDiagrama.Horizontal:
                    return Lang.Label("Horizontal");
                case FormatosDiagrama.HorizontalPorDataHora:
                    return Lang.Label("Horizontal_por_Data_e_Hora");
                case FormatosDiagrama.AgrupamentoTemporal:
                    return Lang.Label("Agrupamento_Temporal");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Resource keys here are a separate set from the label keys in GetNomeItem and differ for
        /// several formats. For example, Hierarquia uses the key Hierarquico and Bloco uses Blocos,
        /// so renaming a label does not change its icon, and the other way round.
        /// </summary>
        ImageSource GetIcone()
        {
            // A format with no case below leaves this empty and still reaches the lookup.
            var nome = string.Empty;

            switch (Formato)
            {

                case FormatosDiagrama.Leque:
                    nome = "Leque";
                    break;

                case FormatosDiagrama.LequeDelimitado:
                    nome = "Leque_Delimitado";
                    break;

                case FormatosDiagrama.LequeCompacto:
                    nome = "Leque_Compacto";
                    break;

                case FormatosDiagrama.Circular:
                    nome = "Circular";
                    break;

                case FormatosDiagrama.CircularPorGrupos:
                    nome = "Circular_Por_Grupos";
                    break;

                case FormatosDiagrama.CircularCheio:
                    nome = "Circular_Cheio";
                    break;

                case FormatosDiagrama.CircularCheioPorGrupos:
                    nome = "Circular_Cheio_por_Grupos";
                    break;

                case FormatosDiagrama.CircularHierarquico:
                    nome = "Circular_Hierarquico";
                    break;

                case FormatosDiagrama.Arvore:
                    nome = "Arvore";
                    break;

                case FormatosDiagrama.Hierarquia:
                    nome = "Hierarquico";
                    break;

                case FormatosDiagrama.Indentado:
                    nome = "Identado";
                    break;

                case FormatosDiagrama.MapaMental:
                    nome = "Mapa_Mental";
                    break;

                case FormatosDiagrama.Bloco:
                    nome = "Blocos";
                    break;

                case FormatosDiagrama.BlocoHorizontal:
                    nome = "Bloco_Horizontal";
                    break;

                case FormatosDiagrama.BlocoVertical:
                    nome = "Bloco_Vertical";
                    break;

                case FormatosDiagrama.Vertical:
                    nome = "Vertical";
                    break;

                case FormatosDiagrama.VerticalPorGrupos:
                    nome = "Vertical_Grupo";
                    break;

                case FormatosDiagrama.Horizontal:
                    nome = "Horizontal";
                    break;

                case FormatosDiagrama.HorizontalPorDataHora:
                    nome = "Horizontal_Data_Hora";
                    break;

                case FormatosDiagrama.AgrupamentoTemporal:
                    nome = "Agrupamento_Temporal";
                    break;
            }

            // The as cast yields null instead of throwing when the resource is absent or is not an
            // ImageSource, so the bound image is simply empty.
            return System.Windows.Application.Current.Resources[nome] as System.Windows.Media.ImageSource;
        }

        /// <summary>
        /// Groups formats for the list's grouped view: three fan layouts, five circular, three
        /// block and five line layouts each share a heading.
        /// </summary>
        string GetGrupoLayout()
        {
            switch (Formato)
            {
                case FormatosDiagrama.Leque:
                case FormatosDiagrama.LequeDelimitado:
                case FormatosDiagrama.LequeCompacto:
                    // For example, LequeCompacto falls through the first three cases and is headed
                    // by the Leques label.
                    return Lang.Label("Leques");
                case FormatosDiagrama.Circular:
                case FormatosDiagrama.CircularPorGrupos:
                case FormatosDiagrama.CircularCheio:
                case FormatosDiagrama.CircularCheioPorGrupos:
                case FormatosDiagrama.CircularHierarquico:
                    return Lang.Label("Circulares");
                case FormatosDiagrama.Bloco:
                case FormatosDiagrama.BlocoHorizontal:
                case FormatosDiagrama.BlocoVertical:
                    return Lang.Label("Blocos");
                case FormatosDiagrama.Vertical:
                case FormatosDiagrama.VerticalPorGrupos:
                case FormatosDiagrama.Horizontal:
                case FormatosDiagrama.HorizontalPorDataHora:
                case FormatosDiagrama.AgrupamentoTemporal:
                    return Lang.Label("Linha_de_Tema");

                // Arvore, Hierarquia, Indentado and MapaMental have no case and land here, as does
                // any other value, so they share the Outros heading.
                default:
                    return Lang.Label("Outros");
            }
        }
    }
}
