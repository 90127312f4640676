/*
 * Builds a WPF log dashboard. It reads the period and environment chosen in two combo boxes and
 * loads the matching log records through LogHelper. It narrows those records by any chart
 * selections held in _filtrosGraficos, then feeds the result to summary cards, three grouped
 * charts and a timeline. A chart selection goes through AtualizarFiltros, which replaces that
 * chart's entry and refreshes only three cards and the timeline. LimparTodosOsFiltros empties
 * every selection and reloads everything. ItemFiltroPeriodo and ItemAcaoLog are the item types
 * shown in the period combo and in the IP and action charts.
 */
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
   public partial class UCDashboardLog : UserControl
   {
      /// <summary>
      /// Supplies, through GetUsuarios, the user list that the timeline receives.
      /// </summary>
      private RegistroServidorLicencaHelper _licencaHelper { get; set; } = new RegistroServidorLicencaHelper();

      /// <summary>
      /// Holds the unfiltered records from the last load. Every filtered list in this control is
      /// derived from it with LogHelper.GetListaFiltrada.
      /// </summary>
      private List<Entities.Log> _registros { get; set; } = new List<Entities.Log>();
      /// <summary>
      /// Maps the keys "IP", "Acao" and "Ferramenta" to the values selected in the matching chart.
      /// An empty dictionary means no chart filter applies.
      /// </summary>
      private Dictionary<string, IEnumerable<string>> _filtrosGraficos { get; set; } = new Dictionary<string, IEnumerable<string>>();

      public UCDashboardLog()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Returns silently if either combo box or its selected item is missing, so nothing loads
      /// until both a period and an environment are chosen. The atualizar flag is passed only to
      /// the timeline.
      /// </summary>
      internal void CarregarRegistros(bool atualizar = false)
      {
         if (cbSelecionarLog == null)
            return;
         if (cbFiltroPeriodo.SelectedItem == null)
            return;
         if (cbSelecionarLog == null)
            return;
         if (cbSelecionarLog.SelectedItem == null)
            return;

         var filtro = (cbFiltroPeriodo.SelectedItem as ItemFiltroPeriodo).FiltroPeriodo;
         var ambiente = (cbSelecionarLog.SelectedItem as AmbienteLog).Tipo;

         var dataPeriodo = GetDataPeriodo(filtro);

         _registros = LogHelper.GetRegistros(dataPeriodo, ambiente);
         // _registros is assigned before this check, so later filter calls still have the fetched
         // records even if the cards did not exist yet.
         if (!VerificaSeComponentesForamInicializados()) return;

         // With no chart selection the full list is used as is, with no call to GetListaFiltrada.
         var listaFiltrada = _filtrosGraficos.Any() ? LogHelper.GetListaFiltrada(_registros, _filtrosGraficos) : _registros;

         ucAcessosBase.Titulo = Lang.Label("Logins");
         ucAcessosBase.SetValor(listaFiltrada);

         ucAcaoMaisRealizada.SetValor(listaFiltrada);
         ucUsuarioAtivo.SetValor(listaFiltrada);
         ucFerramentaMaisUsada.SetValor(listaFiltrada);

         CarregarGraficoAcoesPorIP(listaFiltrada);
         CarregarGraficoAcoesNoBanco(listaFiltrada);
         CarregarGraficoAcoesPorFerramenta(listaFiltrada);
         CarregarTimelineDeAcoes(filtro, ambiente, atualizar);
      }

      private bool VerificaSeComponentesForamInicializados()
      {
         if (ucAcessosBase == null)
            return false;
         if (ucAcaoMaisRealizada == null)
            return false;
         if (ucUsuarioAtivo == null)
            return false;
         if (ucFerramentaMaisUsada == null)
            return false;

         return true;
      }

      /// <summary>
      /// Ultimos7Dias goes back seven days. Ultimos30Dias goes back one calendar month, so from 31
      /// March the start is the end of February rather than exactly 30 days back. Any other value
      /// returns the current time.
      /// </summary>
      private DateTime GetDataPeriodo(FiltroPeriodo filtro)
      {
         switch (filtro)
         {
            case FiltroPeriodo.Ultimos7Dias:
               return DateTime.Now.AddDays(-7);
            case FiltroPeriodo.Ultimos30Dias:
               return DateTime.Now.AddMonths(-1);
            default:
               return DateTime.Now;
         }
      }

      /// <summary>
      /// Passes the unfiltered _registros rather than the filtered list, because the timeline
      /// applies chart selections itself through AplicarFiltrosDeSelecaoDosGraficos. Users are
      /// ordered by NomeCompleto.
      /// </summary>
      private void CarregarTimelineDeAcoes(FiltroPeriodo filtro, AmbienteRegistros ambiente, bool atualizar)
      {
         var usuarios = new System.Collections.ObjectModel.ObservableCollection<Entities.Usuario>(_licencaHelper.GetUsuarios().OrderBy(user => user.NomeCompleto));

         ucTimeline.CarregarControle(usuarios, filtro, ambiente, _registros, atualizar);
      }

      /// <summary>
      /// Counts records per _ferramenta key and takes the display value Ferramenta from the first
      /// record with that key. That lookup always finds a record because each key comes from the
      /// same list. For example, three records sharing one key give one item with Count 3.
      /// </summary>
      private void CarregarGraficoAcoesPorFerramenta(List<Entities.Log> registros)
      {
         var acoesFerramentaGroupedCount = registros.GroupBy(x => x._ferramenta)
                                 .ToDictionary(g => g.Key, g => g.Count());

         var lista = new List<ItemFerramenta>();
         foreach (var item in acoesFerramentaGroupedCount)
         {
            var itemFerramenta = new ItemFerramenta { Ferramenta = registros.FirstOrDefault(x => x._ferramenta == item.Key).Ferramenta, Count = item.Value };
            lista.Add(itemFerramenta);
         }

         ucFerramentasGrafico.GetTipoDeGrafico();
         ucFerramentasGrafico.SetValorGrafico(lista);
      }

      /// <summary>
      /// Builds one item per distinct IP with its record count. Two records from one IP and one
      /// from another give items with Count 2 and Count 1.
      /// </summary>
      private void CarregarGraficoAcoesPorIP(List<Entities.Log> registros)
      {
         var acoesIPGroupedCount = registros.GroupBy(x => x.IP)
                                 .ToDictionary(g => g.Key, g => g.Count());

         var lista = new List<ItemAcaoLog>();
         foreach (var item in acoesIPGroupedCount)
         {
            var itemFerramenta = new ItemAcaoLog { IP = item.Key, Count = item.Value };
            lista.Add(itemFerramenta);
         }

         ucAcoesPorIP.GetTipoDeGrafico();
         ucAcoesPorIP.SetValorGrafico(lista, true);
         ucAcoesPorIP.SetCustomPallete();
      }

      /// <summary>
      /// Stores each action in Nome, so ItemAcaoLog.Cor can choose the colour for that action.
      /// </summary>
      private void CarregarGraficoAcoesNoBanco(List<Entities.Log> registros)
      {
         var acoesGroupedCount = registros.GroupBy(x => x.Acao)
                                 .ToDictionary(g => g.Key, g => g.Count());

         var lista = new List<ItemAcaoLog>();
         foreach (var item in acoesGroupedCount)
         {
            var itemFerramenta = new ItemAcaoLog { Nome = item.Key, Count = item.Value };
            lista.Add(itemFerramenta);
         }

         ucAcoesGrafico.GetTipoDeGrafico();
         ucAcoesGrafico.SetValorGrafico(lista, false);
      }

      /// <summary>
      /// On a combo box change, reloads with atualizar set to true. Any exception is shown in a
      /// message box instead of propagating.
      /// </summary>
      private void AtualizarDashboard(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            CarregarRegistros(true);
         }
         catch (Exception ex)
         {
            CbMessageBox.Show(ex.Message, Lang.Label("Registros_de_Log"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
         }
      }

      /// <summary>
      /// Replaces, rather than merges, the stored selection for one chart. The charts are not
      /// reloaded here, so their highlighted segments stay visible. Any key other than the three
      /// handled ones throws.
      /// </summary>
      internal void AtualizarFiltros(string filtro, List<ChartSegment> itensSelecionados)
      {
         switch (filtro)
         {
            case nameof(ItemAcaoLog.IP):
               {
                  // Select is deferred, so the stored value reads itensSelecionados each time the
                  // filter is enumerated, not at this point.
                  var dictValue = itensSelecionados.Select(x => ((ItemAcaoLog)x.Item).IP);
                  if (!_filtrosGraficos.ContainsKey(filtro))
                     _filtrosGraficos.Add(filtro, dictValue);
                  else
                     _filtrosGraficos[filtro] = dictValue;
                  break;
               }
            case "Acao":
               {
                  var dictValue = itensSelecionados.Select(x => ((ItemAcaoLog)x.Item).Nome);
                  if (!_filtrosGraficos.ContainsKey(filtro))
                     _filtrosGraficos.Add(filtro, dictValue);
                  else
                     _filtrosGraficos[filtro] = dictValue;
                  break;
               }
            case "Ferramenta":
               {
                  // The tool filter stores NomeFerramenta, while the tool chart labels its items
                  // with Ferramenta.
                  var dictValue = itensSelecionados.Select(x => ((ItemFerramenta)x.Item).NomeFerramenta);
                  if (!_filtrosGraficos.ContainsKey(filtro))
                     _filtrosGraficos.Add(filtro, dictValue);
                  else
                     _filtrosGraficos[filtro] = dictValue;

                  break;
               }
            default:
               throw new Exception("Filtro_nao_reconhecido");
         }

         AtualizarCardsDeAcoesEFerramentas();
         ucTimeline.AplicarFiltrosDeSelecaoDosGraficos(_filtrosGraficos);
      }

      /// <summary>
      /// ucAcessosBase is left unchanged here and is refreshed only by CarregarRegistros.
      /// </summary>
      private void AtualizarCardsDeAcoesEFerramentas()
      {
         var listaFiltrada = LogHelper.GetListaFiltrada(_registros, _filtrosGraficos);

         ucUsuarioAtivo.SetValor(listaFiltrada);
         ucAcaoMaisRealizada.SetValor(listaFiltrada);
         ucFerramentaMaisUsada.SetValor(listaFiltrada);
      }

      /// <summary>
      /// Clears the dictionary before reloading, so CarregarRegistros finds no selections and works
      /// from the full record list.
      /// </summary>
      internal void LimparTodosOsFiltros()
      {
         ucAcoesPorIP.LimparSelecao();
         ucAcoesGrafico.LimparSelecao();
         ucFerramentasGrafico.LimparSelecao();
         ucTimeline.RestaurarTimeline();
         _filtrosGraficos.Clear();

         CarregarRegistros(true);
      }

      private void btnLimparTodosOsFiltros_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            LimparTodosOsFiltros();
         }
         catch (Exception ex)
         {
            CbMessageBox.Show(ex.Message, Lang.Label("Registros_de_Log"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
         }
      }
   }

   /// <summary>
   /// Item for the period combo. Titulo is a localized label, or an empty string for any period
   /// other than the two handled ones.
   /// </summary>
   public class ItemFiltroPeriodo
   {
      public FiltroPeriodo FiltroPeriodo { get; set; }
      public string Titulo => GetTitulo();

      private string GetTitulo()
      {
         switch (FiltroPeriodo)
         {
            case FiltroPeriodo.Ultimos7Dias:
               return Lang.Label("Ultimos_7_Dias");
            case FiltroPeriodo.Ultimos30Dias:
               return Lang.Label("Ultimos_30_Dias");
            default:
               return "";
         }
      }
   }

   /// <summary>
   /// Shared by the IP chart, which sets only IP, and the action chart, which sets only Nome. Cor
   /// is always derived from Nome, so IP items pass a null Nome to GetCorAcao.
   /// </summary>
   public class ItemAcaoLog
   {
      public string Nome { get; set; }
      public string IP { get; set; }
      public int Count { get; set; }
      public SolidColorBrush Cor => LogHelper.GetCorAcao(Nome);
   }
}
