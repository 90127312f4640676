/*
 * Turns coded values from a PH3A response into localized labels. Arrays serve codes that are
 * zero-based positions, and dictionaries serve sparse codes. Every getter returns the
 * "Valor_Invalido" label for an unknown or out-of-range code instead of throwing. All labels are
 * resolved once at type initialization, so the language in effect then is the one used afterwards.
 */
using System.Collections.Generic;
using static _solrezo.Languages.Lang;

namespace _solrezo.Caseboard.UI.Analise {
  internal static class MapaDeRespostaPH3A {
    /// <summary>
    /// Position is the code: 0 is Aries and 11 is Peixes.
    /// </summary>
    private static string[] Signos = {
      Label("Aries"),
      Label("Touro"),
      Label("Gemeos"),
      Label("Cancer"),
      Label("Leao"),
      Label("Virgem"),
      Label("Libra"),
      Label("Escorpiao"),
      Label("Sagitario"),
      Label("Capricornio"),
      Label("Aquario"),
      Label("Peixes")
    };

    private static string[] TiposDeDocumento = {
      Label("Individuo"),
      Label("Empresa"),
      Label("Documento")
    };

    /// <summary>
    /// Codes are grouped by tens: 0–2 for people, 10–16 for private companies, 20–21 for public
    /// bodies and 30 for NGOs. Gaps such as 3 or 17 are invalid.
    /// </summary>
    private static Dictionary<int, string> Generos = new Dictionary<int, string>() {
      { 0, Label("Desconhecido") },
      { 1, Label("Masculino") },
      { 2, Label("Feminino") },
      { 10, Label("Empresa_Privada") },
      { 11, Label("Empresa_Privada_Limitada") },
      { 12, Label("Empresa_Privada_Eireli") },
      { 13, Label("Empresa_Privada_MEI") },
      { 14, Label("Empresa_Privada_SS") },
      { 15, Label("Empresa_Privada_SA") },
      { 16, Label("Empresa_Privada_FII") },
      { 20, Label("Empresa_Publica") },
      { 21, Label("Administracao_Publica") },
      { 30, Label("Organizacao_Nao_Governamental") }
    };

    /// <summary>
    /// Sparse codes. Values inside the range but absent here, such as 33 or 43, are reported as
    /// invalid.
    /// </summary>
    private static Dictionary<int, string> Nacionalidades = new Dictionary<int, string>() {
      { 10, Label("Brasileiro") },
      { 20, Label("Brasileiro_Naturalizado") },
      { 21, Label("Argentino") },
      { 22, Label("Boliviano") },
      { 23, Label("Chileno") },
      { 24, Label("Paraguaio") },
      { 25, Label("Uruguaio") },
      { 26, Label("Venezuelano") },
      { 27, Label("Colombiano") },
      { 28, Label("Peruano") },
      { 29, Label("Equatoriano") },
      { 30, Label("Alemao") },
      { 31, Label("Belga") },
      { 32, Label("Britanico") },
      { 34, Label("Canadense") },
      { 35, Label("Espanhol") },
      { 36, Label("Norte_Americano") },
      { 37, Label("Frances") },
      { 38, Label("Suico") },
      { 39, Label("Italiano") },
      { 40, Label("Haitiano") },
      { 41, Label("Japones") },
      { 42, Label("Chines") },
      { 44, Label("Russo") },
      { 45, Label("Portugues") },
      { 46, Label("Paquistanes") },
      { 47, Label("Indiano") },
      { 48, Label("Latino_Americano") },
      { 49, Label("Asiatico") },
      { 51, Label("Europeu") },
      { 60, Label("Angolano") },
      { 61, Label("Congoles") },
      { 62, Label("Sulafricano") },
      { 70, Label("Africano") }
    };

    /// <summary>
    /// Codes 0 to 3. Anything else is invalid.
    /// </summary>
    private static string[] EstadoCivil = {
      Label("Solteiro"),
      Label("Casado"),
      Label("Divorciado"),
      Label("Viuvo")
    };
    /// <summary>
    /// Ordered from 0 (unknown) up to 13 (postdoctorate), so a higher code means more schooling.
    /// </summary>
    private static string[] Escolaridade = {
      Label("Desconhecido"),
      Label("Analfabeto"),
      Label("Primario_Incompleto"),
      Label("Primario_Completo"),
      Label("Fundamental_Incompleto"),
      Label("Fundamental_Completo"),
      Label("Medio_Incompleto"),
      Label("Medio_Completo"),
      Label("Superior_Incompleto"),
      Label("Superior_Completo"),
      Label("Superior_Pos_Graduado"),
      Label("Superior_Mestrado"),
      Label("Superior_Doutorado"),
      Label("Superior_Pos_Doutorado")
    };

    private static string[] PorteEmpresa = {
      Label("Microempresa"),
      Label("Pequena_Empresa"),
      Label("Media_Empresa"),
      Label("Grande_Empresa")
    };

    private static string[] SituacaoFiscal = {
      Label("Regular"),
      Label("Pendente"),
      Label("Suspenso"),
      Label("Cancelado"),
      Label("Nulo"),
      Label("Falecido")
    };

    /// <summary>
    /// Each key is a single power of two. The lookup is exact, so a combined value such as 3 (1 +
    /// 2) returns the invalid label rather than being split into two relations.
    /// </summary>
    private static Dictionary<int, string> Relacao = new Dictionary<int, string>() {
      { 1, Label("Conjuge") },
      { 2, Label("Mae") },
      { 4, Label("Pai") },
      { 8, Label("Irmaos") },
      { 16, Label("Filho") },
      { 32, Label("Socio") },
      { 64, Label("Tio") },
      { 128, Label("Primo") },
      { 256, Label("Sobrinho") },
      { 512, Label("Avos") },
      { 1024, Label("Neto") },
      { 2048, Label("Correlacionado") }
    };

    private static string[] Socios = {
      Label("Direta"),
      Label("Indireta"),
      Label("Correlacionado"),
      Label("Familiar")
    };

    /// <summary>
    /// Both bounds are checked: 11 gives Peixes, while 12 or -1 gives the invalid label. The other
    /// array getters below follow the same pattern.
    /// </summary>
    internal static string GetSigno(int index) {
      if (index >= Signos.Length || index < 0) {
        return Label("Valor_Invalido");
      }

      return Signos[index];
    }

    internal static string GetTipoDeDocumento(int index) {
      if (index >= TiposDeDocumento.Length || index < 0) {
        return Label("Valor_Invalido");
      }

      return TiposDeDocumento[index];
    }

    /// <summary>
    /// ContainsKey guards the indexer, so an unknown code such as 3 returns the invalid label
    /// instead of throwing KeyNotFoundException.
    /// </summary>
    internal static string GetGenero(int chave) {
      if (!Generos.ContainsKey(chave)) {
        return Label("Valor_Invalido");
      }

      return Generos[chave];
    }

    internal static string GetNacionalidade(int chave) {
      if (!Nacionalidades.ContainsKey(chave)) {
        return Label("Valor_Invalido");
      }

      return Nacionalidades[chave];
    }

    internal static string GetEstadoCivil(int index) {
      if (index >= EstadoCivil.Length || index < 0) {
        return Label("Valor_Invalido");
      }

      return EstadoCivil[index];
    }

    internal static string GetEscolaridade(int index) {
      if (index >= Escolaridade.Length || index < 0) {
        return Label("Valor_Invalido");
      }
      return Escolaridade[index];
    }

    internal static string GetPorteEmpresa(int index) {
      if (index >= PorteEmpresa.Length || index < 0) {
        return Label("Valor_Invalido");
      }

      return PorteEmpresa[index];
    }

    internal static string GetSituacaoFiscal(int index) {
      if (index >= SituacaoFiscal.Length || index < 0) {
        return Label("Valor_Invalido");
      }

      return SituacaoFiscal[index];
    }

    internal static string GetRelacao(int chave) {
      if (!Relacao.ContainsKey(chave)) {
        return Label("Valor_Invalido");
      }

      return Relacao[chave];
    }

    /// <summary>
    /// Position is the code: 0 is direct, 1 indirect, 2 correlated and 3 family.
    /// </summary>
    internal static string GetRelacaoSocios(int index) {
      if (index >= Socios.Length || index < 0) {
        return Label("Valor_Invalido");
      }

      return Socios[index];
    }
  }
}
