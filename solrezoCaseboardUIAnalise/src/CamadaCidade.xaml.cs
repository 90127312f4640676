/*
 * A dialog for choosing a Brazilian state, one of its municipalities and a highlight color, which
 * either edits a layer passed in or builds a new city layer. States are loaded from the IBGE
 * localities API while the window is being constructed, and choosing a state downloads that
 * state's municipalities into the city combo. On confirm, both selections are required and a layer
 * name already used in the supplied list is rejected. The result is then written into
 * camadaParametro in edit mode, or into novaCidade and novaCamada in create mode, and the caller
 * reads these after DialogResult becomes true.
 */
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CamadaCidade
    {
        /// <summary>
        /// Existing layers, used only for the duplicate-name check; when null, that check is
        /// skipped.
        /// </summary>
        public List<Camada> listaCamada;
        /// <summary>
        /// When non-null the dialog is in edit mode, and this layer and its Cidade are changed in
        /// place.
        /// </summary>
        public Camada camadaParametro;

        /// <summary>
        /// Filled only in create mode on confirm; together with novaCidade it is the dialog's
        /// output.
        /// </summary>
        public Camada novaCamada;
        public Cidade novaCidade;

        public CamadaCidade(Camada camada = null, List<Camada> camadas = null)
        {
            InitializeComponent();
            // States must be loaded before pre-filling so the state text can match an item; this
            // is a blocking web call and has no try, so a failure escapes the constructor.
            CarregarEstados();

            if (camadas != null)
            {
                listaCamada = camadas;
            }

            if (camada != null)
            {
                camadaParametro = camada;

                // If the text matches a loaded state, the selection changes and
                // cbEstado_SelectionChanged loads its cities, which is why the city text is set
                // after this line.
                cbEstado.Text = camada.Cidade.Estado;
                cbCidade.Text = camada.Cidade.Nome;
                // Cor may be null, and the null-conditional then leaves the color text null.
                cbCoresDestaque.cbCores.Text = camada.Cor?.NomeCor.ToString();
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            HintAssist.SetHint(cbCoresDestaque.cbCores, Lang.Label("Cor_do_Destaque"));
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex -1 means nothing is selected, including typed text that matches no
                // item.
                if (cbEstado.SelectedIndex == -1)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_Estado"), MessageBoxImagem.Erro);
                    return;
                }

                if (cbCidade.SelectedIndex == -1)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_Cidade"), MessageBoxImagem.Erro);
                    return;
                }

                if (camadaParametro != null)
                {
                    AlterarDadosDaCamada();
                }
                else
                {
                    if (listaCamada != null)
                    {
                        // The layer name is the city name (see below), so a city whose name is
                        // already used by any layer is refused, even one from another state.
                        Camada camada = listaCamada.FirstOrDefault(x => x.Nome == cbCidade.Text);

                        if (camada != null)
                        {
                            CbMessageBox.Show(Lang.Message("Nome_da_camada_ja_existe"), MessageBoxImagem.Erro);
                            return;
                        }
                    }

                    novaCidade = new Cidade();

                    // City Tag holds the IBGE municipality id and state Tag holds the state
                    // abbreviation, as set when the items were created.
                    novaCidade.ID = ((ComboBoxItem)cbCidade.SelectedItem).Tag.ToString();
                    novaCidade.Nome = cbCidade.Text;
                    novaCidade.Estado = cbEstado.Text;
                    novaCidade.SiglaEstado = ((ComboBoxItem)cbEstado.SelectedItem).Tag.ToString();
                    novaCidade.Cor = cbCoresDestaque.cbCores.SelectedItem as CorVisual;

                    novaCamada = new Camada();
                    novaCamada.Nome = cbCidade.Text;
                    novaCamada.TipoCamada = Lang.Label("Cidade");
                    novaCamada.Cidade = novaCidade;
                    novaCamada.Cor = novaCidade.Cor;
                    // The ID is taken from the new object's GetHashCode.
                    novaCamada.ID = novaCamada.GetHashCode();
                }

                // True tells the caller to read novaCamada or the updated camadaParametro.
                DialogResult = true;
                Close();
            }
            catch
            {

            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void AlterarDadosDaCamada()
        {
            if (listaCamada != null)
            {
                Camada camada = listaCamada.FirstOrDefault(x => x.Nome == cbCidade.Text);

                // Finding a layer with the same name is allowed when that name is the edited
                // layer's own current name, so a layer can be saved without renaming it.
                if (camada != null && (camada.Nome != camadaParametro.Nome))
                {
                    CbMessageBox.Show(Lang.Message("Nome_da_camada_ja_existe"), MessageBoxImagem.Erro);
                    return;
                }
            }

            camadaParametro.Cidade.ID = ((ComboBoxItem)cbCidade.SelectedItem).Tag.ToString();
            camadaParametro.Cidade.Nome = cbCidade.Text;
            camadaParametro.Cidade.Estado = cbEstado.Text;
            camadaParametro.Cidade.SiglaEstado = ((ComboBoxItem)cbEstado.SelectedItem).Tag.ToString();
            camadaParametro.Cidade.Cor = cbCoresDestaque.cbCores.SelectedItem as CorVisual;

            camadaParametro.Nome = cbCidade.Text;
            camadaParametro.TipoCamada = Lang.Label("Cidade");
            camadaParametro.Cor = camadaParametro.Cidade.Cor;
            // The ID is recomputed after the fields change.
            camadaParametro.ID = camadaParametro.GetHashCode();
        }

        private void cbEstado_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbEstado.SelectedIndex >= 0)
                {
                    // The state's abbreviation goes into the path, e.g. "SP" gives
                    // .../estados/SP/municipios?orderBy=nome.
                    string cod_estado = ((ComboBoxItem)cbEstado.SelectedItem).Tag.ToString();
                    string url = "https://servicodados.ibge.gov.br/api/v1/localidades/estados/";
                    url += cod_estado;
                    url += "/municipios?orderBy=nome";

                    using (WebClient wc = new WebClient() { Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy() })
                    {
                        JArray resultado = JArray.Parse(wc.DownloadString(url));
                        // The list is cleared only after the download has parsed, so a failed
                        // request leaves the previous cities and the exception is swallowed.
                        cbCidade.Items.Clear();
                        if (resultado != null)
                        {
                            for (int i = 0; i < resultado.Count; i++)
                            {
                                var item = new ComboBoxItem();
                                item.Content = resultado[i].SelectToken("nome").Value<string>();
                                // Each municipality's name is shown and its id is kept in Tag for
                                // Cidade.ID.
                                item.Tag = resultado[i].SelectToken("id").Value<string>();
                                cbCidade.Items.Add(item);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        private void CarregarEstados()
        {
            cbEstado.Items.Clear();
            // States come sorted by name, each showing its name with its abbreviation kept in Tag.
            string url = "https://servicodados.ibge.gov.br/api/v1/localidades/estados?orderBy=nome";
            using (WebClient wc = new WebClient() { Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy() })
            {
                JArray resultado = JArray.Parse(wc.DownloadString(url));
                if (resultado != null)
                {
                    for (int i = 0; i < resultado.Count; i++)
                    {
                        var item = new ComboBoxItem();
                        item.Content = resultado[i].SelectToken("nome").Value<string>();
                        item.Tag = resultado[i].SelectToken("sigla").Value<string>();
                        cbEstado.Items.Add(item);
                    }
                }
            }
        }
    }
}
