/*
 * Dialog that creates a new Camada or edits one passed to the constructor. The constructor fills
 * the fields from the given layer and turns its TipoDeCaminho into a transport combo index. On
 * confirm, the name is checked against listaCamada. An edited layer is then changed in place
 * through AlterarDadosDaCamada, while a new one is built into novaCamada; both use
 * PreencheTipoCaminho to turn the combo index back into a path string. DialogResult true tells the
 * caller to read novaCamada, or the changed layer and mtAlterado.
 */
using GMap.NET.WindowsPresentation;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for InserirCamada.xaml
    /// </summary>
    public partial class InserirCamada : ChromelessWindow
    {
        /// <summary>
        /// Set only when no layer was passed in and the user confirms; otherwise it stays null.
        /// </summary>
        public Camada novaCamada;
        /// <summary>
        /// When null, neither confirm path checks for duplicate names.
        /// </summary>
        public List<Camada> listaCamada;
        public EntidadeVisual EntidadeVisual { get; set; }
        public _solrezo.Caseboard.Entities.EntidadeModelo EntidadeModelo { get; set; } = null;
        /// <summary>
        /// Starts as the edited layer's path type. After confirm, it is replaced with the new value
        /// if that changed.
        /// </summary>
        public string tipoMeioTransporte = "";
        public Camada camadaParametro;
        /// <summary>
        /// Example: a layer loaded as "car" and saved with index 2 becomes "bicycle". That differs
        /// from "car", so this is true.
        /// </summary>
        public bool mtAlterado;
        public InserirCamada(Camada camada = null, List<Camada> camadas = null)
        {
            InitializeComponent();
            if (camadas != null) // se camadas for null estamos em uma camada de ERBs e nao existe outra para comparar na hora de escrever o nome
                this.listaCamada = camadas;
            if (camada != null)
            {
                this.camadaParametro = camada; // atribuo ao parametro para acessa-lo dentro do evento btnConfirmar_Click
                this.txtNome.Text = camada.Nome;
                this.cbTipo.Text = camada.TipoCamada;
                this.cbCoresDestaque.cbCores.Text = camada.Cor?.NomeCor.ToString();

                // Any other value, including null, selects index 3 and is treated as "pedestrian".
                if (camada.TipoDeCaminho == "car")
                {
                    this.cbMeioTransporte.SelectedIndex = 0;
                    this.tipoMeioTransporte = "car";
                }
                else if (camada.TipoDeCaminho == "scooter")
                {
                    this.cbMeioTransporte.SelectedIndex = 1;
                    this.tipoMeioTransporte = "scooter";
                }
                else if (camada.TipoDeCaminho == "bicycle")
                {
                    this.cbMeioTransporte.SelectedIndex = 2;
                    this.tipoMeioTransporte = "bicycle";
                }
                else
                {
                    this.cbMeioTransporte.SelectedIndex = 3;
                    this.tipoMeioTransporte = "pedestrian";
                }
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            cbCoresDestaque.cbCores.SetValue(MaterialDesignThemes.Wpf.HintAssist.HintProperty, _solrezo.Languages.Lang.Label("Cor_do_Destaque"));
            this.txtNome.Focus();
        }
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a null or empty name is rejected.
                if (string.IsNullOrEmpty(txtNome.Text))
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("Preencha_o_campo_nome"), MessageBoxImagem.Erro);
                    return;
                }

                if(camadaParametro != null)
                {
                    if (!AlterarDadosDaCamada())
                        return;
                    // AlterarDadosDaCamada has already written the combo's choice into
                    // camadaParametro. This compares it with the value loaded in the constructor.
                    if (this.tipoMeioTransporte != camadaParametro.TipoDeCaminho)
                    {
                        mtAlterado = true;
                        tipoMeioTransporte = camadaParametro.TipoDeCaminho;
                    }
                }
                else
                {
                    if (this.listaCamada != null)
                    {
                        // Exact, case-sensitive match on Nome.
                        var existeCamada = this.listaCamada.FirstOrDefault(x => x.Nome == txtNome.Text);

                        if (existeCamada != null)
                        {
                            CbMessageBox.Show(_solrezo.Languages.Lang.Message("Nome_da_camada_ja_existe"), MessageBoxImagem.Erro);
                            return;
                        }
                    }

                    novaCamada = new Camada();
                    novaCamada.Nome = txtNome.Text;
                    novaCamada.TipoCamada = cbTipo.Text;
                    novaCamada.Cor = cbCoresDestaque.cbCores.SelectedItem as CorVisual;
                    // Camada does not override GetHashCode. The ID therefore comes from this
                    // instance and not from its field values.
                    novaCamada.ID = novaCamada.GetHashCode();
                    PreencheTipoCaminho(novaCamada);
                }


                this.DialogResult = true;
                this.Close();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Maps combo index 0–3 to "car", "scooter", "bicycle" or "pedestrian". Any other index,
        /// such as -1 with nothing selected, leaves TipoDeCaminho as it was.
        /// </summary>
        private void PreencheTipoCaminho(Camada camadaRecebida)
        {
            switch (cbMeioTransporte.SelectedIndex)
            {
                case 0:
                    {
                        camadaRecebida.TipoDeCaminho = "car";
                    }
                    break;
                case 1:
                    {
                        camadaRecebida.TipoDeCaminho = "scooter";
                    }
                    break;
                case 2:
                    {
                        camadaRecebida.TipoDeCaminho = "bicycle";
                    }
                    break;
                case 3:
                    {
                        camadaRecebida.TipoDeCaminho = "pedestrian";
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false and shows a message only when the typed name differs from the layer's
        /// current name and another layer already has it. Keeping the same name passes. The check
        /// must run before Nome is overwritten below, because it compares against the old name.
        /// </summary>
        private bool AlterarDadosDaCamada()
        {
            if (this.listaCamada != null)
            {
                var existeCamada = this.listaCamada.FirstOrDefault(x => x.Nome == txtNome.Text);

                if (existeCamada != null && existeCamada.Nome != camadaParametro.Nome)
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("Nome_da_camada_ja_existe"), MessageBoxImagem.Erro);
                    return false;
                }
            }

            camadaParametro.Nome = txtNome.Text;
            camadaParametro.TipoCamada = cbTipo.Text;
            camadaParametro.Cor = cbCoresDestaque.cbCores.SelectedItem as CorVisual;
            // Recomputed from the same instance, so the value is the same as before the edit.
            camadaParametro.ID = camadaParametro.GetHashCode();
            PreencheTipoCaminho(camadaParametro);
            return true;
        }

        /// <summary>
        /// The null checks are needed because this event can fire while InitializeComponent is
        /// still building the window, before cbMeioTransporte is assigned.
        /// </summary>
        private void cbTipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbTipo.SelectedIndex == 1) // Se for Polígono
            {
                if (cbMeioTransporte != null)
                    cbMeioTransporte.Visibility = Visibility.Visible;
            }
            else if (cbTipo.SelectedIndex != 1)
            {
                if (cbMeioTransporte != null)
                    cbMeioTransporte.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// Holds one map layer's settings and the map objects drawn for it. Only Marcadores and
    /// MarcadoresManobra are created here; the other references start null.
    /// </summary>
    public class Camada
    {
        public int ID { get; set; }
        public string Nome { get; set; }
        public string Imagem { get; set; }
        public string TipoCamada { get; set; }
        public string TipoDeCaminho { get; set; }
        public bool Heated { get; set; }
        public Cidade Cidade { get; set; }
        public ERB Erb { get; set; }
        public CorVisual Cor { get; set; }
        public List<GMapPolygon> PoligonosCidade { get; set; }
        public GMapPolygon Poligono { get; set; }
        public GMapRoute Caminho { get; set; }
        public List<GMapMarker> Marcadores { get; set; }
        public GMapMarker HeatmapMarker { get; set; }
        /// <summary>
        /// The constructor assigns another empty list over this one, so each new Camada starts with
        /// an empty, non-null list.
        /// </summary>
        public List<GMapMarker> MarcadoresManobra = new List<GMapMarker>();
        public Camada()
        {
            this.Marcadores = new List<GMapMarker>();
            MarcadoresManobra = new List<GMapMarker>();
        }
    }
}
