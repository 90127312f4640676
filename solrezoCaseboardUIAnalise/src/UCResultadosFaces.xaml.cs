/*
 * Hosts the face result views (search, clustering and link analysis) for the main window. The main
 * window sets the chosen function, passes the selected faces to the search view, then awaits
 * MostrarResultado, which runs the chosen work and keeps the long steps off the UI thread.
 * LimparControles resets the search and cluster views between runs.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise {
    /// <summary>
    /// Interação lógica para UCResultadosFaces.xam
    /// </summary>
    public partial class UCResultadosFaces : UserControl {

        #region Campos e Propriedades

        public FuncaoFaces FuncaoFaces {
            get { return (FuncaoFaces)GetValue(FuncaoFacesProperty); }
            set { SetValue(FuncaoFacesProperty, value); }
        }
        /// <summary>
        /// FuncaoFaces is stored as a dependency property, so XAML bindings on this control see
        /// each change made by SetResultadoDaFuncaoSelecionada.
        /// </summary>
        private static readonly DependencyProperty FuncaoFacesProperty =
            DependencyProperty.Register("FuncaoFaces", typeof(FuncaoFaces), typeof(UCResultadosFaces));

        #endregion

        #region Construtor

        public UCResultadosFaces() {
            InitializeComponent();
        }

        #endregion

        #region Metodos Publicos (usados pelo principal)

        internal void SetResultadoDaFuncaoSelecionada(FuncaoFaces tipo) {
            FuncaoFaces = tipo;
        }

        internal void SetListaDeFacesSelecionadas(ObservableCollection<FotoFace> facesSelecionadas) {
            ucPesquisaFaces.SetListaDeFacesSelecionadas(facesSelecionadas);
        }

        /// <summary>
        /// Search and link analysis stop quietly when the licence check fails; clustering runs with
        /// no check. Nenhum, or any value not listed, does nothing.
        /// </summary>
        internal async Task MostrarResultado(FuncaoFaces funcaoSelecionada, List<ItemFotoFace> itensParaConsulta) {

            switch (funcaoSelecionada) {
                case FuncaoFaces.Pesquisar:
                    if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoFacial, true)) return;

                    // The search runs on a thread pool thread so the window stays responsive while
                    // faces are compared.
                    await Task.Run(() => {
                        return ucPesquisaFaces.PesquisarFacesSelecionadas(itensParaConsulta);
                    });

                    break;

                case FuncaoFaces.Cluster:
                    await Task.Run(() => {
                        ucClusterDeFaces.ExecutarClusterizacaoDeFaces(itensParaConsulta);
                    });
                    break;

                case FuncaoFaces.AnaliseDeVinculos:
                    if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, true)) return;

                    // Flattens the faces of every item into one array, so faces from all items are
                    // linked together.
                    await AbrirAnaliseDeVinculosDeFacesAsync(itensParaConsulta.SelectMany(x => x.ListaFaces).ToArray());
                    break;

                case FuncaoFaces.Nenhum:
                    break;
            }
        }

        private async Task AbrirAnaliseDeVinculosDeFacesAsync(FotoFace[] facesEncontradas) {

            // The link graph is built on a thread pool thread; after the await, execution is back
            // on the UI context, which the new window needs.
            var(entidades, ligacoes) = await Task.Run(() => ReconhecimentoFacialHelper.GerarAnaliseDeVinculosDasFaces(facesEncontradas));

            var winAnaliseVinculos = new AnaliseDeVinculos(entidades, ligacoes);
            winAnaliseVinculos.Show();
        }

        /// <summary>
        /// Clears both the search and cluster views; link analysis opens its own window, so nothing
        /// here needs resetting for it.
        /// </summary>
        internal void LimparControles() {
            ucPesquisaFaces.LimparPesquisa();
            ucClusterDeFaces.LimparClusters();
        }

        #endregion
    }
}
