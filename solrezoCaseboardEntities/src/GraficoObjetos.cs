/*
 * Supplies small row types and the option lists behind chart settings. The row types pair an
 * entity or a link with a title and a value. Static factories return the grouping choices for
 * date, numeric and text attributes and the two sort directions. Each factory builds a new list on
 * every call and asks Languages.Lang.Label for each title at that moment, so titles follow the
 * language active when the list is built. Callers may change the returned list freely.
 */
namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Pairs an entity with a title and a value typed object. GraficoLigacoes has the same shape
    /// for links.
    /// </summary>
    public class GraficoEntidades
    {
        public Entidade Entidade { get; set; }
        public string Titulo { get; set; }
        public object Valor { get; set; }
    }

    public class GraficoLigacoes
    {
        public Ligacao Ligacao { get; set; }
        public string Titulo { get; set; }
        public object Valor { get; set; }
    }


    /// <summary>
    /// Pairs a translated label with its GraficoAgrupamentoEixos value, so a list can show the text
    /// while keeping the enum.
    /// </summary>
    public class GraficoAgrupamentos
    {
        public string Titulo { get; set; }
        public GraficoAgrupamentoEixos Agrupamento { get; set; }


        /// <summary>
        /// Returns fifteen choices in a fixed order: single date parts first, then combined parts,
        /// then bimester, trimester and semester, each alone and then with the year. Every label
        /// key matches its enum member's name.
        /// </summary>
        public static List<GraficoAgrupamentos> GetAgrupamentosData()
        {
            return new List<GraficoAgrupamentos>
            {
                 new GraficoAgrupamentos {Titulo = Languages.Lang.Label("Data"), Agrupamento = GraficoAgrupamentoEixos.Data},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Hora"), Agrupamento = GraficoAgrupamentoEixos.Hora},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Dia"), Agrupamento = GraficoAgrupamentoEixos.Dia},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("DiaSemana"), Agrupamento = GraficoAgrupamentoEixos.DiaSemana},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Mes"), Agrupamento = GraficoAgrupamentoEixos.Mes},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Ano"), Agrupamento = GraficoAgrupamentoEixos.Ano},

                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("HoraDia"), Agrupamento = GraficoAgrupamentoEixos.HoraDia},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("DiaMes"), Agrupamento = GraficoAgrupamentoEixos.DiaMes},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("MesAno"), Agrupamento = GraficoAgrupamentoEixos.MesAno},

                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Bimestre"), Agrupamento = GraficoAgrupamentoEixos.Bimestre},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("BimestreAno"), Agrupamento = GraficoAgrupamentoEixos.BimestreAno},

                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Trimestre"), Agrupamento = GraficoAgrupamentoEixos.Trimestre},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("TrimestreAno"), Agrupamento = GraficoAgrupamentoEixos.TrimestreAno},

                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Semestre"), Agrupamento = GraficoAgrupamentoEixos.Semestre},
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("SemestreAno"), Agrupamento = GraficoAgrupamentoEixos.SemestreAno},
            };
        }

        /// <summary>
        /// Returns nine choices: Contagem and Soma, each plain and in three percentage variants,
        /// then Media. Contagem also appears in the text list, so both lists share that member.
        /// </summary>
        public static List<GraficoAgrupamentos> GetAgrupamentosNumericos()
        {
            return new List<GraficoAgrupamentos>() {
                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Contagem"), Agrupamento = GraficoAgrupamentoEixos.Contagem},
                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("ContagemPerc"), Agrupamento = GraficoAgrupamentoEixos.ContagemPerc},
                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("ContagemPercGrupo"), Agrupamento = GraficoAgrupamentoEixos.ContagemPercGrupo},
                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("ContagemPercGeral"), Agrupamento = GraficoAgrupamentoEixos.ContagemPercGeral},

                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Soma"), Agrupamento = GraficoAgrupamentoEixos.Soma},
                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("SomaPerc"), Agrupamento = GraficoAgrupamentoEixos.SomaPerc},
                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("SomaPercGrupo"), Agrupamento = GraficoAgrupamentoEixos.SomaPercGrupo},
                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("SomaPercGeral"), Agrupamento = GraficoAgrupamentoEixos.SomaPercGeral},

                new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Media"), Agrupamento = GraficoAgrupamentoEixos.Media},
            };
        }

        /// <summary>
        /// Text attributes offer only Contagem, so no sum or average can be chosen for them.
        /// </summary>
        public static List<GraficoAgrupamentos> GetAgrupamentosTexto()
        {
            return new List<GraficoAgrupamentos>() {
                 new GraficoAgrupamentos { Titulo = Languages.Lang.Label("Contagem"), Agrupamento = GraficoAgrupamentoEixos.Contagem},
             };
        }
    }

    public class GraficoOrdenacao
    {
        public string Titulo { get; set; }
        public GraficoOrdenacaoEixos Ordenacao { get; set; }

        /// <summary>
        /// Returns two entries, Crescente before Decrescente.
        /// </summary>
        public static List<GraficoOrdenacao> GetOrdenacao()
        {
            return new List<GraficoOrdenacao>{
                 new GraficoOrdenacao { Titulo = Languages.Lang.Label("Crescente"), Ordenacao = GraficoOrdenacaoEixos.Crescente},
                 new GraficoOrdenacao { Titulo = Languages.Lang.Label("Decrescente"), Ordenacao = GraficoOrdenacaoEixos.Decrescente},
                };
        }
    }
}
