/*
 * Window summarizing counts of model entities and links. The constructor fetches quantities once
 * from SumarioBO for the current model, user and connection. It splits them by whether
 * ObjetoModelo is an EntidadeModelo or a LigacaoModelo, sorts each group by display name, and
 * binds each group to its own grid along with per-group and overall totals.
 * ConverterEntidadeSumario turns an entity model into the icon of its first icon entry for
 * display.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SumarioEntidadesLigacoes.xaml
    /// </summary>
    public partial class SumarioEntidadesLigacoes : Syncfusion.Windows.Shared.ChromelessWindow
    {

        public System.Collections.Generic.List<Sumario> Entidades { get; set; } = new System.Collections.Generic.List<Sumario>();
        public System.Collections.Generic.List<Sumario> Ligacoes { get; set; } = new System.Collections.Generic.List<Sumario>();


        public SumarioEntidadesLigacoes()
        {
            InitializeComponent();


            var listaSumario = SumarioBO.ListarQuantidades(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);



            Entidades = listaSumario.Where(x => x.ObjetoModelo is EntidadeModelo).OrderBy(x => ((EntidadeModelo)x.ObjetoModelo).NomeExibicao).ToList();
            Ligacoes = listaSumario.Where(x => x.ObjetoModelo is LigacaoModelo).OrderBy(x => ((LigacaoModelo)x.ObjetoModelo).NomeExibicao).ToList();


            dtgEntidades.ItemsSource = Entidades;
            dtgLigacoes.ItemsSource = Ligacoes;



            tbTotalEntidades.Text = Entidades.Sum(x => x.Quantidade).ToString();
            tbTotalLigacoes.Text = Ligacoes.Sum(x => x.Quantidade).ToString();
            // The grand total sums the whole list, so an item of neither type counts here but in
            // neither group total.
            tbTotal.Text = listaSumario.Sum(x => x.Quantidade).ToString();
        }







    }

    public class ConverterEntidadeSumario : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return null;

                // The value must be an EntidadeModelo with at least one icon. An exception from
                // the cast, the indexing or the icon lookup is shown to the user and yields null
                // instead of propagating.
                return _solrezo.Caseboard.UI.IconeHelper.GetIcone(((_solrezo.Caseboard.Entities.EntidadeModelo)value).Icones[0]);
            }
            catch (Exception ex)
            {
                _solrezo.Caseboard.UI.CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

                return null;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way only; binding back throws.
            throw new NotSupportedException();
        }
    }






}
