/*
 * Maps enrichment services and entity types to display data (lists of searchable items, icon file
 * names, chart colours) and turns enrichment log records into summaries and chart series. Log data
 * flows through PrepararColecaoParaControle, which wraps raw records, then FiltrarPorPeriodo,
 * which narrows them by date, and then the aggregators GetServicoMaisUsado, GetItemMaisConsultado
 * and GetSourceGrafico. The static arrays and the brush dictionary are filled when the type is
 * initialized, from Lang.Label and Application.Current.Resources. Application resources and the
 * language must therefore be ready before this class is first touched.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise {
  
  public static class EnriquecimentoHelper {

    #region Campos

    /// <summary>
    /// Each array lists the localized labels of the items a service can be searched by. The texts
    /// are fixed at type initialization, so a later language change is not reflected.
    /// </summary>
    private static string[] _pesquisaAssertiva = new string[] { Lang.Label("Pessoa"), Lang.Label("Empresa"), Lang.Label("Veiculo") };
    private static string[] _pesquisaCredilink = new string[] { Lang.Label("Pessoa"), Lang.Label("Empresa"), Lang.Label("Telefone") };
    private static string[] _pesquisaDiretrix = new string[] { Lang.Label("Pessoa") };
    private static string[] _pesquisaDMDataMiner = new string[] { Lang.Label("Pessoa") };
    private static string[] _pesquisaEscavador = new string[] { Lang.Label("Pessoa"), Lang.Label("Empresa") };
    private static string[] _pesquisaNatt = new string[] { Lang.Label("Pessoa"), Lang.Label("Empresa"), Lang.Label("Telefone") };
    private static string[] _pesquisaPGMais = new string[] { Lang.Label("Pessoa"), Lang.Label("Empresa"), Lang.Label("Telefone"), Lang.Label("Email"), Lang.Label("Endereco") };
    private static string[] _pesquisaPipl = new string[] { Lang.Label("Pessoa"), Lang.Label("Telefone"), Lang.Label("Email") };
    private static string[] _pesquisaUnitFour = new string[] { Lang.Label("Pessoa"), Lang.Label("Empresa"), Lang.Label("Telefone"), Lang.Label("Endereco") }; 

    #endregion

    #region Propriedades

    /// <summary>
    /// Keyed by service name. The values come from the application resources via "as", so a missing
    /// or non-brush resource yields a null brush rather than an error.
    /// </summary>
    private static Dictionary<string, SolidColorBrush> CoresServico { get; set; } = new Dictionary<string, SolidColorBrush>() {
      { "Assertiva", Application.Current.Resources["CorAssertiva"] as SolidColorBrush },
      { "Credilink", Application.Current.Resources["CorCredilink"] as SolidColorBrush },
      { "Diretrix", Application.Current.Resources["CorDiretrix"] as SolidColorBrush },
      { "DMDataminer", Application.Current.Resources["CorDMDataminer"] as SolidColorBrush },
      { "Natt", Application.Current.Resources["CorNatt"] as SolidColorBrush },
      { "OAB", Application.Current.Resources["CorOAB"] as SolidColorBrush },
      { "UnitFour", Application.Current.Resources["CorUnitFour"] as SolidColorBrush },
      { "PGMais", Application.Current.Resources["CorPGMais"] as SolidColorBrush },
      { "Escavador", Application.Current.Resources["CorEscavador"] as SolidColorBrush },
      { "Pipl", Application.Current.Resources["CorPipl"] as SolidColorBrush },
    }; 

    #endregion


    #region Metodos

    /// <summary>
    /// Extension on a nullable service. It returns the shared static array itself, so a caller that
    /// writes into the result changes it for every later caller. It returns null for a null service
    /// or for any service without a case here.
    /// </summary>
    public static string[] GetItensDePesquisaDisponiveisDoServico(this ServicosED? servicoED) {

      if (servicoED != null) {
        switch (servicoED) {
          case ServicosED.Assertiva: return _pesquisaAssertiva;
          case ServicosED.Credilink: return _pesquisaCredilink;
          case ServicosED.Diretrix: return _pesquisaDiretrix;
          case ServicosED.DMDataminer: return _pesquisaDMDataMiner;
          case ServicosED.Natt: return _pesquisaNatt;
          case ServicosED.UnitFour: return _pesquisaUnitFour;
          case ServicosED.PGMais: return _pesquisaPGMais;
          case ServicosED.Escavador: return _pesquisaEscavador;
          case ServicosED.Pipl: return _pesquisaPipl;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the icon file name for an entity type. A null type, or a type with no case below,
    /// gives an empty string.
    /// </summary>
    public static string GetStringIconeTipoEntidadeED(TipoEntidadeED? tipoEntidade) {
      if (tipoEntidade != null) {
        switch (tipoEntidade) {
          case TipoEntidadeED.contabancaria: return "Conta_Bancaria_2D.png";
          case TipoEntidadeED.endereco: return "Casa_2D.png";
          case TipoEntidadeED.Airplane: return "Folha_Branco_2D.png";
          case TipoEntidadeED.Anonymous: return "Anonimo_M_2D.png";
          case TipoEntidadeED.Bearing: return "Mapa_Pin_2D.png";
          case TipoEntidadeED.telefone: return "Telefone_Simples5_2D.png";
          case TipoEntidadeED.email: return "Email_2D.png";
          case TipoEntidadeED.empresa: return "Empresa1_2D.png";
          case TipoEntidadeED.situacaoreceita: return "CPF_2D.png";
          case TipoEntidadeED.obito: return "Atestado_Obito_2D.png";
          case TipoEntidadeED.General: return "Cartao_Visita_2D.png";
          case TipoEntidadeED.Having: return "Hatch_2D.png";
          case TipoEntidadeED.Ship: return "Conhecimento_de_Transporte_2D.png";
          case TipoEntidadeED.Profit: return "Dinheiro2_2D.png";
          case TipoEntidadeED.Request: return "Proposta_2D.png";
          case TipoEntidadeED.processo: return "Martelo_Justica_2D.png";
          case TipoEntidadeED.documento: return "Documento_Geral3_2D.png";
          case TipoEntidadeED.Financial: return "Documento_Geral2_2D.png";
          case TipoEntidadeED.renda: return "Receita_Bancaria_2D.png";
          case TipoEntidadeED.Site: return "Internet_2D.png";
          case TipoEntidadeED.foto: return "Fotos2_2D.png";
          case TipoEntidadeED.pessoa: return "RG_M_2D.png";
          case TipoEntidadeED.Company: return "Mao_Entregando_Dinheiro_2D.png";
          case TipoEntidadeED.Value: return "Moeda_2D.png";
          case TipoEntidadeED.Relation: return "Check_List_2D.png";
          case TipoEntidadeED.mandadoprisao: return "Mandado_Prisao_2D.png";
          case TipoEntidadeED.Auto: return "Pasta6_2D.png";
          case TipoEntidadeED.tribunal: return "Tribunal_2D.png";
          case TipoEntidadeED.parente: return "Familia3_2D.png";
          case TipoEntidadeED.advogado: return "Advogado_M_2D.png";
        }
      }

      return "";
    }

    /// <summary>
    /// The five values are stored as string properties of one JSON object. JObject.ToString()
    /// produces indented JSON.
    /// </summary>
    internal static string MontarStringLogDeConsulta(ServicosED servico, string valorCampo, string nomeCampo, string nomeInterface, string strResposta) {
      JObject jObject = new JObject {
        ["Servico"] = servico.ToString(),
        ["ValorCampo"] = valorCampo,
        ["NomeCampo"] = nomeCampo,
        ["NomeInterface"] = nomeInterface,
        ["EstruturaDeResposta"] = strResposta
      };

      return jObject.ToString();
    }

    /// <summary>
    /// The match is exact and case-sensitive against these literal texts, accents included. Any
    /// other text, such as "Endereco" without the cedilla, falls through to the empty string.
    /// </summary>
    internal static string GetStringIconeItemPesquisa(string valor) {
      switch (valor) {
        case "Pessoa": return "Homem_2D.png";
        case "Empresa": return "Empresa3_2D.png";
        case "Telefone": return "Telefone_Simples_2D.png";
        case "Endereço": return "Casa_2D.png";
        case "Email": return "Email_2D.png";
        case "Veículo": return "Hatch_2D.png";
      }

      return "";
    }

    /// <summary>
    /// Capacity is reserved for the full input count. Records with null or empty TextoLog are
    /// skipped, so the result can be shorter than the input.
    /// </summary>
    internal static List<LogEnriquecimento> PrepararColecaoParaControle(this List<Entities.Log> listaRegistros) {
      List<LogEnriquecimento> templistaRegistros = new List<LogEnriquecimento>(listaRegistros.Count);
      foreach (Entities.Log log in listaRegistros) {
        if (!string.IsNullOrEmpty(log.TextoLog)) {
          LogEnriquecimento templogEnriquecimento = new LogEnriquecimento(log);
          templistaRegistros.Add(templogEnriquecimento);
        }
      }

      return templistaRegistros;
    }

    /// <summary>
    /// The result is a deferred LINQ query. DateTime.Now is read per element when the query is
    /// enumerated, so the cutoff depends on when the caller iterates, not when this is called. Any
    /// other period returns the list unfiltered.
    /// </summary>
    internal static IEnumerable<LogEnriquecimento> FiltrarPorPeriodo(this List<LogEnriquecimento> listaRegistros, PeriodoRegistrosConsulta periodo) {
      switch (periodo) {
        case PeriodoRegistrosConsulta.Ultimos30Dias:
          return listaRegistros.Where(x => x.DataHora >= DateTime.Now.AddDays(-30));

        case PeriodoRegistrosConsulta.Ultimos6Meses:
          return listaRegistros.Where(x => x.DataHora >= DateTime.Now.AddMonths(-6));

        default:
          return listaRegistros;
      }
    }

    /// <summary>
    /// Groups by service and returns the key of the largest group. For example, A, B, A gives "A".
    /// OrderByDescending is stable, so on a tie the service seen first in the input wins. Empty
    /// input gives null.
    /// </summary>
    internal static string GetServicoMaisUsado(this IEnumerable<LogEnriquecimento> listaRegistros) {
      return listaRegistros
        .GroupBy(x => x.Servico)
        .OrderByDescending(x => x.Count())
        .FirstOrDefault()?.Key;
    }

    /// <summary>
    /// Same ranking as GetServicoMaisUsado, applied to the searched item instead of the service.
    /// </summary>
    internal static string GetItemMaisConsultado(this IEnumerable<LogEnriquecimento> listaRegistros) {
      return listaRegistros
        .GroupBy(x => x.ItemPesquisa)
        .OrderByDescending(x => x.Count())
        .FirstOrDefault()?.Key;
    }

    /// <summary>
    /// The Geral chart counts records per user only when filtroEixoX equals the localized "Usuario"
    /// label. Otherwise it counts per month name, so the same month from different years merges
    /// into one bar. The Servico chart counts per service. ToDictionary throws if a grouping key is
    /// null.
    /// </summary>
    internal static List<ItemGraficoConsulta> GetSourceGrafico(this IEnumerable<LogEnriquecimento> registros, GraficoConsulta tipo, string filtroEixoX = "") {
      List<ItemGraficoConsulta> result = new List<ItemGraficoConsulta>();
      Dictionary<string, int> itens = null;
      switch (tipo) {
        case GraficoConsulta.Geral:
          if (filtroEixoX == Lang.Label("Usuario")) {
            itens = registros
              .GroupBy(x => x.Usuario)
              .ToDictionary(g => g.Key, g => g.Count());
          } else {
            itens = registros
              .GroupBy(x => StringHelper.GetStringMes(x.DataHora.Month))
              .ToDictionary(g => g.Key, g => g.Count());
          }
          break;

        case GraficoConsulta.Servico:
          itens = registros
            .GroupBy(x => x.Servico)
            .ToDictionary(g => g.Key, g => g.Count());
          break;
      }

      // Only the Servico chart gets a colour, looked up by the service name. The other charts
      // leave Cor null.
      foreach (KeyValuePair<string, int> item in itens) {
        ItemGraficoConsulta temp = new ItemGraficoConsulta() {
          Item = item.Key,
          Count = item.Value,
          Cor = tipo == GraficoConsulta.Servico ? GetCorServico(item.Key) : null
        };
        result.Add(temp);
      }

      return result;
    }

    /// <summary>
    /// Uses the dictionary indexer, so a service name with no entry in CoresServico, or with
    /// different spelling or case, throws KeyNotFoundException.
    /// </summary>
    private static SolidColorBrush GetCorServico(string key) {
      return CoresServico[key];
    }

    #endregion

  }

}
