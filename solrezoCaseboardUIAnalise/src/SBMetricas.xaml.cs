using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One row of the metrics grid, with a label and its numeric value.
    /// </summary>
    public class MetricaDiagrama
    {
        public string Metrica { get; set; }
        public double Valor { get; set; }
    }

    /// <summary>
    /// Lógica interna para SBMetricas.xaml
    /// </summary>
    public partial class SBMetricas : UserControl
    {
        private Board Board;
        public SBMetricas(Board board)
        {
            InitializeComponent();
            this.Board = board;
            // The first calculation runs in the constructor under a wait cursor. An exception here
            // is not caught, unlike the Atualizar button.
            using (new WaitCursor())
            {
                CalcularMetricas();
            }
        }

        public List<MetricaDiagrama> Metricas { get; set; }

        /// <summary>
        /// Cálcula as métricas e apresenta no Grid
        /// </summary>
        private void CalcularMetricas()
        {
            // The list is rebuilt on every run. Setting ItemsSource to null first makes the grid
            // take up the new list.
            Metricas = new List<MetricaDiagrama>();
            List<EntidadeVisual> entidadesVisuais = Board.GetEntidadesVisuais();
            List<LigacaoVisual> ligacoes = Board.GetLigacoesVisuais();

            Dictionary<(string, string), double> caminhos = new Dictionary<(string, string), double>();
            double diametro = 0;

            (double, Dictionary<(string, string), double>) retorno = Board.GetDiametroSemRepetir();
            diametro = retorno.Item1;
            caminhos = retorno.Item2;

            double numeroEntidades = entidadesVisuais.Count;
            double numeroLigacoes = ligacoes.Count;

            /// Calcula o número de pares possíveis considerando que cnx é sempre a mesma que xnc
            /// Algo como Matriz triangular inferior excluindo a diagonal, uma vez que uma entidade não pode estar ligada a si mesma
            double possiveisPares = (numeroEntidades * (numeroEntidades - 1)) / 2;

            // The size is the entity count plus the number of linked pairs. For example, 4
            // entities with 3 linked pairs give a size of 7.
            double pares = Board.GetNumeroDeParesLigados();
            List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(Board, TipoEntidade.Icone);
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Entidades"), Valor = numeroEntidades });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Ligacoes"), Valor = numeroLigacoes });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Pares_de_entidades_ligadas"), Valor = pares });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Tamanho"), Valor = numeroEntidades + pares });
            // The sum of linked-entity counts counts each pair twice, so it is halved. The halving
            // is integer division before the conversion to double. For example, 4 entities with 3
            // linked pairs give 6 / 2 / 6 = 0.5. With fewer than 2 entities, the number of
            // possible pairs is 0.
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Densidade"), Valor = Math.Round(entidadesVisuais.Sum(ent => ent.QuantidadeDeEntidadesLigadas) / 2 / Convert.ToDouble(possiveisPares), 2) });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Grau_medio_ligacoes_por_entidade"), Valor = Math.Round(Convert.ToDouble(entidadesVisuais.Sum(ent => ent.LigacoesVisuais.Count)) / Convert.ToDouble(entidadesVisuais.Count), 2) });
            // Each entity's clustering coefficient is the share of the pairs of its linked entities
            // that are linked to each other (0 with fewer than two linked entities); the row shows
            // their mean. Each linked pair among the neighbours is counted from both ends, so the
            // count is divided by k * (k - 1).
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Coeficiente_de_aglomeracao_medio"), Valor = Math.Round(entidadesVisuais.Sum(ent => ent.QuantidadeDeEntidadesLigadas < 2 ? 0 : ent.EntidadesLigadas.Sum(vizinho => vizinho.EntidadesLigadas.Count(ent.EntidadesLigadas.Contains)) / (ent.QuantidadeDeEntidadesLigadas * (ent.QuantidadeDeEntidadesLigadas - 1.0))) / Convert.ToDouble(numeroEntidades), 2) });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Diametro_da_rede"), Valor = diametro });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Grupos_conectados"), Valor = grupos.Count() });
            // Unreachable pairs (infinite distance) are left out of the mean; with no reachable
            // pair the mean is 0.
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Caminho_minimo_medio"), Valor = Math.Round(caminhos.Values.Where(val => val != double.PositiveInfinity).DefaultIfEmpty().Average(), 2) });
            // Max and Min throw when the board has no entities.
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Maximo_de_entidades_ligadas"), Valor = entidadesVisuais.Max(ent => ent.QuantidadeDeEntidadesLigadas) });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Maximo_de_ligacoes"), Valor = entidadesVisuais.Max(ent => ent.LigacoesVisuais.Count) });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Minimo_de_entidades_ligadas"), Valor = entidadesVisuais.Min(ent => ent.QuantidadeDeEntidadesLigadas) });
            Metricas.Add(new MetricaDiagrama { Metrica = Lang.Label("Minimo_de_ligacoes"), Valor = entidadesVisuais.Min(ent => ent.LigacoesVisuais.Count) });

            this.dgMetricas.ItemsSource = null;
            this.dgMetricas.ItemsSource = Metricas;
        }

        private void btnAtualizar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    CalcularMetricas();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
