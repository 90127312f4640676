/*
 * A bindable row for the enrichment map. It stands either for a whole service (TipoEntidade null)
 * or for one entity type a service returns. That choice drives the icon, label and description,
 * all computed on each read. Only Selecionado raises PropertyChanged. The other properties do not
 * notify when ServicoED or TipoEntidade change.
 */
using _solrezo.Caseboard.Entities;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using static _solrezo.Languages.Lang;

namespace _solrezo.Caseboard.UI.Analise {
  public class MapaDeEnriquecimento : INotifyPropertyChanged {
    #region construtores

    public MapaDeEnriquecimento() { }
    public MapaDeEnriquecimento(ServicosED? servico, bool? selecionado, TipoEntidadeED? tipoEntidade) {
      ServicoED = servico;
      TipoEntidade = tipoEntidade;
      Selecionado = selecionado;
    }

    #endregion

    #region Propriedades

    public ServicosED? ServicoED { get; set; }

    private bool? _selecionado;
    public bool? Selecionado {
      get { return _selecionado; }
      set {
        _selecionado = value;
        NotifyPropertyChanged("Selecionado");
      }
    }

    #endregion

    #region Ícone

    /// <summary>
    /// Service rows build a resource key from the service name (Pipl gives "Ico_Pipl"). Entity rows
    /// use the file name from EnriquecimentoHelper.
    /// </summary>
    private string _icone => TipoEntidade == null ? "Ico_" + Item : EnriquecimentoHelper.GetStringIconeTipoEntidadeED(TipoEntidade);

    /// <summary>
    /// Service rows read the application resources, giving null if the key is missing or is not an
    /// image. Entity rows load the file through IconeHelper.
    /// </summary>
    public ImageSource IconeProvedor => TipoEntidade == null
      ? Application.Current.Resources[_icone] as ImageSource
      : IconeHelper.GetIcone(_icone);

    public TipoEntidadeED? TipoEntidade { get; set; }

    #endregion

    public string Item => TipoEntidade == null ? ServicoED.ToString() : EnumsTransform.RetornaStringTipoEntidadeED(TipoEntidade);
    public string Descricao => GetDescricaoDoItemDeEnriquecimento();

    public event PropertyChangedEventHandler PropertyChanged;
    private void NotifyPropertyChanged(string info) { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(info)); } }

    /// <summary>
    /// Entity rows ask the matching web service class to describe the entity type. Services with no
    /// case, such as Diretrix, get the "in development" label.
    /// </summary>
    private string GetDescricaoDoItemDeEnriquecimento() {
      if (TipoEntidade == null) {
        return GetDescricaoDoServicoED();
      }

      switch (ServicoED) {
        case ServicosED.Assertiva: return WebServiceAssertiva.GetDescricaoDeItemRespostaDaConsulta(TipoEntidade);
        case ServicosED.Credilink: return WebServiceCredilink.GetDescricaoDeItemRespostaDaConsulta(TipoEntidade);
        case ServicosED.DMDataminer: return WebServiceDMDataminer.GetDescricaoDeItemRespostaDaConsulta(TipoEntidade);
        case ServicosED.Natt: return WebServiceNatt.GetDescricaoDeItemRespostaDaConsulta(TipoEntidade);
        case ServicosED.UnitFour: return WebServiceUnitFour.GetDescricaoDeItemRespostaDaConsulta(TipoEntidade);
        case ServicosED.PGMais: return WebServicePGMais.GetDescricaoDeItemRespostaDaConsulta(TipoEntidade);
        case ServicosED.Escavador: return WebServiceEscavador.GetDescricaoDeItemRespostaDaConsulta();
        case ServicosED.Pipl: return WebServicePipl.GetDescricaoDeItemRespostaDaConsulta();
      }

      return Label("A_integracao_com_este_enriquecimento_esta_em_desenvolvimento");
    }

    /// <summary>
    /// Items are joined with a leading dash per line, so Pessoa and Empresa give
    /// "-Pessoa\n-Empresa". ServicoED needs a list in GetItensDePesquisaDisponiveisDoServico,
    /// because string.Join throws on the null returned otherwise.
    /// </summary>
    private string GetDescricaoDoServicoED() {
      var pesquisas = EnriquecimentoHelper.GetItensDePesquisaDisponiveisDoServico(ServicoED);
      return Label("O_servico_de_enriquecimento_P0_permite_a_consulta_pelos_seguintes_itens_P1", ServicoED.ToString(), "-" + string.Join("\n-", pesquisas));
    }

  }

}
