/*
 * Decides which tools a user sees, which are enabled and which are selected, by reading per-tool
 * flag strings from the shared license helper. Tools sit in four fixed category arrays.
 * GetFerramentas picks one array and builds an ItemFerramenta per tool: Habilitado comes from the
 * license's flag string, and Selecionado comes from the user's segmentation string, which falls
 * back to the license flags when the user has no entry. Both strings are indexed by the tool
 * enum's integer value, and '1' means on. Extension methods fill and read per-user segmentation
 * entries, and a binding converter turns a tool into its icon resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.Entities;
using System.Windows.Controls;
using System.Collections;
using System.Windows.Media;
using System.Windows;
using System.Globalization;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    internal static class FerramentaHelper
    {
        /// <summary>
        /// Read through App on every access, so when App.LicencaHelper is replaced (as
        /// GerenciarSenhas does), the next call here uses the new helper.
        /// </summary>
        private static RegistroServidorLicencaHelper _licencaHelper { get { return App.LicencaHelper; } }

        /// <summary>
        /// Flag string from the license; the character at position n belongs to the tool whose enum
        /// value is n.
        /// </summary>
        private static string _ferramentasDisponiveis { get { return _licencaHelper.GetLicencaBancoDeLicencas().Ferramentas; } }

          /// <summary>
          /// Data-analysis category; the order here is the order of the items GetFerramentas
          /// returns for TipoFerramenta.Analise.
          /// </summary>
          private static Ferramenta[] _analiseDeDados { get; set; } =
        {
             Ferramenta.Mapa, Ferramenta.PadroesTemporais, Ferramenta.AnaliseDeVinculos, Ferramenta.Dendograma,
                     Ferramenta.HeatMap, Ferramenta.FrequenciaDePalavras, Ferramenta.FlowChart,
                     Ferramenta.LinhaDoTempoTimeLapse, Ferramenta.BibliotecaUnica, Ferramenta.PadroesCorrelacao
        };

        private static Ferramenta[] _pesquisas { get; set; } =
        {
            Ferramenta.PesquisaVisual, Ferramenta.PesquisaEmArquivos,
                            Ferramenta.BuscaGeoEspacial, Ferramenta.BuscaTemporal,
                            Ferramenta.PesquisaPontuada, Ferramenta.ReconhecimentoFacial, Ferramenta.BuscaPorGrafico
        };

        private static Ferramenta[] _ferramentas { get; set; } =
        {
            Ferramenta.MalwareCrackers, Ferramenta.EnriquecimentoDeDados, Ferramenta.CarveFile, Ferramenta.CarveFileSelecao,
                    Ferramenta.ReconhecimentoDeImagens
        };

        private static Ferramenta[] _configuracoes { get; set; } = { Ferramenta.UsuariosEGrupos, Ferramenta.Servidor };

        /// <summary>
        /// Returns true only when the character at index ferramenta is '1'; any other character
        /// gives false. Example: with flags "0110" and ferramenta 2, the character is '1', so the
        /// result is true. An index past the end of the string throws.
        /// </summary>
        internal static bool GetDisponibilidadeFerramenta(int ferramenta)
        {
            if (_ferramentasDisponiveis[ferramenta] == '1')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Precedence: with no parameter set at all, every tool counts as selected; if the user has
        /// no entry, the license flag decides; otherwise the user's own flag string decides.
        /// </summary>
        internal static bool GetSegmentacaoFerramentaDoUsuario(int usuarioID, int ferramenta)
        {
            var parametros = _licencaHelper.GetParametrosFerramentas();

            if (parametros == null) { return true; }

            var segmentacao = parametros.Parametros.FirstOrDefault(x => x.UsuarioID == usuarioID);

            if (segmentacao == null)
            {
                // A user without a segmentation entry inherits exactly the license's availability
                // for this tool.
                if (_licencaHelper.GetLicencaBancoDeLicencas().Ferramentas[ferramenta] == '1')
                    return true;

                return false;
            }

            if (segmentacao.Ferramentas[ferramenta] == '1') { return true; }

            return false;
        }

        internal static List<ItemFerramenta> GetFerramentas(TipoFerramenta tipo, int usuarioID = 0)
        {
            Ferramenta[] ferramentas = null;

            var lst = new List<ItemFerramenta>();

            switch (tipo)
            {
                case TipoFerramenta.Analise:
                    ferramentas = _analiseDeDados;
                    break;
                case TipoFerramenta.Pesquisa:
                    ferramentas = _pesquisas;
                    break;
                case TipoFerramenta.Ferramenta:
                    ferramentas = _ferramentas;
                    break;
                case TipoFerramenta.Configuracao:
                    ferramentas = _configuracoes;
                    break;
                default:
                    break;
            }

            // Enablement and selection are computed separately, so an item can be selected yet
            // disabled when the user's string says '1' but the license says otherwise.
            foreach (var ferramenta in ferramentas)
            {
                // The enum's underlying integer is the index into both flag strings.
                var ferramentaID = Convert.ToInt32(ferramenta);

                var itemFerramenta = new ItemFerramenta
                {
                    Ferramenta = ferramenta,
                    Habilitado = FerramentaHelper.GetDisponibilidadeFerramenta(ferramentaID),
                    Selecionado = FerramentaHelper.GetSegmentacaoFerramentaDoUsuario(usuarioID, ferramentaID)
                };

                lst.Add(itemFerramenta);
            }

            return lst;
        }

        /// <summary>
        /// Adds an entry only for users who have none, and all new entries share the same flag
        /// string; existing entries are left untouched. A user repeated in usuarios is added once,
        /// because Any sees the entry added earlier in the loop.
        /// </summary>
        internal static void CarregarParametros(this ParametrosFerramentas parametros, IEnumerable<Usuario> usuarios, string ferramentas)
        {
            foreach (var usuario in usuarios)
            {
                if (!parametros.Parametros.Any(x => x.UsuarioID == usuario.UsuarioID))
                {
                    parametros.Parametros.Add(new SegmentacaoFerramentas { UsuarioID = usuario.UsuarioID, Ferramentas = ferramentas });
                }
            }
        }

        /// <summary>
        /// Same lookup as GetSegmentacaoDoUsuario, keyed by the logged-in user from
        /// App.UsuarioLogado.
        /// </summary>
        internal static string GetSegmentacaoDoUsuarioLogado(this ParametrosFerramentas parametros)
        {
            return parametros.Parametros.FirstOrDefault(x => x.UsuarioID == App.UsuarioLogado.UsuarioID).Ferramentas;
        }

        internal static string GetSegmentacaoDoUsuario(this ParametrosFerramentas parametros, int usuarioID)
        {
            return parametros.Parametros.FirstOrDefault(x => x.UsuarioID == usuarioID).Ferramentas;
        }

        /// <summary>
        /// Builds a rich-text list item from the tool's icon resource key and display text, both
        /// taken from EnumsTransform.
        /// </summary>
        internal static UIElement CriarControleFerramenta(Ferramenta ferramenta)
        {
            var icone = EnumsTransform.RetornaStringIconeFerramenta(ferramenta);

            var texto = EnumsTransform.RetornaStringFerramenta(ferramenta);

            return new UCRichTextBoxItem(icone, texto);
        }

        /// <summary>
        /// True when the tool belongs to any of the four category arrays.
        /// </summary>
        internal static bool FerramentaEhSegmentavel(int ferramenta)
        {
            if (_analiseDeDados.Any(x => (int)x == ferramenta)) { return true; }

            if (_pesquisas.Any(x => (int)x == ferramenta)) { return true; }

            if (_ferramentas.Any(x => (int)x == ferramenta)) { return true; }

            if (_configuracoes.Any(x => (int)x == ferramenta)) { return true; }

            return false;
        }
    }

    /// <summary>
    /// One-way WPF converter from a Ferramenta to the ImageSource stored in application resources
    /// under the tool's icon key; it yields null when that resource is missing or is not an
    /// ImageSource.
    /// </summary>
    public class ConverterIconeFerramenta : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var value_cast = (Ferramenta)value;

                return Application.Current.Resources[EnumsTransform.RetornaStringIconeFerramenta(value_cast)] as ImageSource;
            }
            catch (Exception ex)
            {
                // The error is shown to the user and then rethrown, so the binding still sees the
                // failure.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

                throw;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back from an image to a tool is not supported.
            throw new NotSupportedException();
        }
    }
}
