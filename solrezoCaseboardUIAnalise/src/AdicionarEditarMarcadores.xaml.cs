/*
 * A dialog for creating or editing a MarcadorTag, which is a name and a color applied to a tag
 * icon. The constructor that takes only the list opens it in add mode. The one that also takes a
 * selected tag opens it in edit mode and prefills the name box. On load, the color picker is
 * preset to white or to the edited tag's color, and the tag image resource is stored in Icone.
 * Confirming with the button or the Enter key validates the input and builds the result into
 * Marcador through AdicionarOuEditarMarcador. The dialog closes with DialogResult true once
 * Marcador has been set, and callers read the result from Marcador or MarcadorSelecionado.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AdicionarEditarMarcadores.xaml
    /// </summary>
    public partial class AdicionarEditarMarcadores : ChromelessWindow
    {
        #region Instancias
        public ItemPadrao ItemPadrao;

        public string HexColor { get; set; } = null;
        public Brush CorJanela { get; set; } = null;
        /// <summary>
        /// Recomputed from CorJanela by ImagemHelper.EscurecerCor on every read, so it follows any
        /// later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        public ImageSource Icone { get; set; } = null;
        public MarcadorTag Marcador { get; set; } = null;
        /// <summary>
        /// Null in add mode. The edit constructor sets it, and a confirmed edit replaces it with
        /// the newly built tag object.
        /// </summary>
        public MarcadorTag MarcadorSelecionado { get; set; } = null;

        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// The existing tags, read only in edit mode to reject a name that another tag already
        /// uses.
        /// </summary>
        public List<MarcadorTag> Marcadores { get; set; } = new List<MarcadorTag>();
        #endregion Instancias

        #region Construtor
        public AdicionarEditarMarcadores(List<MarcadorTag> marcadores)
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Adicionar_Marcador");
            IconeJanela = "ExploradorDeArquivos";
            Topo = "Topo_Cadastro_Rapido";
            CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            Background = CorJanela;
            Marcadores = marcadores;
        }

        public AdicionarEditarMarcadores(List<MarcadorTag> marcadores, MarcadorTag marcadorSelecionado)
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Editar_Marcador");
            IconeJanela = "ExploradorDeArquivos";
            Topo = "Topo_Cadastro_Rapido";
            CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            Background = CorJanela;
            Marcadores = marcadores;
            MarcadorSelecionado = marcadorSelecionado;

            // marcadorSelecionado must not be null here, because its Nome is read directly.
            tbNomeDoMarcador.Text = MarcadorSelecionado.Nome;
        }

        #endregion Construtor

        #region Propriedades
        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string Topo { get; set; }
        public string IconeJanela { get; set; }

        #endregion Propriedades

        #region Eventos

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var uc = new UCRibbonAreaAbas(abas);
            uc.CorJanela = CorJanela;
            uc.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
            uc.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;

            Color color;
            // Add mode starts the picker on white. Edit mode uses the stored HexColor, which must
            // be text that ColorConverter can parse, otherwise this throws.
            if (MarcadorSelecionado == null)
            {
                color = (Color)ColorConverter.ConvertFromString("#FFFFFF");
            }
            else
            {
                color = (Color)ColorConverter.ConvertFromString(MarcadorSelecionado.HexColor);
            }

            var cor = new SolidColorBrush(color);
            ColorPicker.SetCorSelecionada(cor);
            // HexColor is read back from the picker's text box, so it has whatever format the
            // picker writes there.
            HexColor = ColorPicker.tbCor.Text;

            ImageSource source = Application.Current.Resources["EA_Tag"] as ImageSource;
            // Icone holds the uncolored tag image. AdicionarOuEditarMarcador recolors it, and
            // confirmation stops while it is null.
            Icone = source;

            uc.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The parameter hides the property of the same name. The confirm path passes the property,
        /// so a null argument means add mode.
        /// </summary>
        public void AdicionarOuEditarMarcador(MarcadorTag MarcadorSelecionado = null)
        {
            string guid = "";
            DateTime data = new DateTime();
            string Nome = tbNomeDoMarcador.Text;
            // The picker text is read again so that a color chosen after loading is used. It must
            // be valid for BrushConverter, otherwise ConvertFrom throws into the caller's catch
            // block.
            HexColor = ColorPicker.tbCor.Text;
            ImageSource icone = ImagemHelper.AlterarCorDoIcone(Icone, (Brush)new BrushConverter().ConvertFrom(HexColor), 1);

            // Built with an empty guid and a default date. A new tag gets real values below. An
            // edited tag always keeps its own Guid.
            var marcador = new MarcadorTag(guid, Nome, icone, data, HexColor);

            // Add mode gives the tag a 10-character ShortID and the current time.
            if(MarcadorSelecionado == null)
            {
                guid = ShortID.Generate(10, false, false);
                data = DateTime.Now;

                marcador.Guid = guid;
                marcador.DataCriacao = data;
            }
            else
            {
                marcador.Guid = MarcadorSelecionado.Guid;
                // The duplicate check runs only in edit mode, only when the list is not empty, and
                // only when the name or the color changed. For example, renaming a tag to "B"
                // while a tag with a different Guid is already named "B" shows a message and
                // returns before Marcador is set.
                if(Marcadores.Count > 0)
                {
                    if(MarcadorSelecionado.Nome != tbNomeDoMarcador.Text || MarcadorSelecionado.HexColor != HexColor)
                    {
                        marcador.Guid = MarcadorSelecionado.Guid;//Guid Igual, então vai atualizar os marcadores nos arquivos conforme o Guid do marcador
                        foreach (var it in Marcadores)
                        {
                            // The plain == makes this a case-sensitive comparison. The Guid test
                            // skips the tag that is being edited.
                            if(marcador.Nome == it.Nome && marcador.Guid != it.Guid)
                            {
                                CbMessageBox.Show(Lang.Label("Ja_existe_um_marcador_com_este_nome"));
                                return;
                            }
                        }
                    }
                }
            }

            // Reached only when no conflict was found. A non-null Marcador is what the confirm
            // step treats as success.
            Marcador = marcador;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ConfirmarAdicaoAlteracaoDoMarcador();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        ///Confirmar seleção do marcador com Cor e Nome, algumas verificações serão feitas
        /// </summary>
        private void ConfirmarAdicaoAlteracaoDoMarcador()
        {
            try
            {
                // On a dialog shown with ShowDialog, setting DialogResult closes it, so a blank
                // name ends the dialog. A missing icon instead returns and leaves the dialog open.
                if (tbNomeDoMarcador.Text.IsNullOrWhiteSpace())
                {
                    CbMessageBox.Show(Lang.Label("Nome_do_marcador_nao_pode_ser_vazio"));
                    DialogResult = false;
                    return;
                }

                if (Icone == null)
                {
                    CbMessageBox.Show(Lang.Label("Nenhuma_cor_seleciona"));
                    return;
                }

                AdicionarOuEditarMarcador(MarcadorSelecionado);

                // Null means a name conflict was reported, so the dialog stays open for another
                // try.
                if (Marcador == null) return;
                // In edit mode this points the property at the new object. The object the caller
                // passed in is not modified.
                if (MarcadorSelecionado != null) MarcadorSelecionado = Marcador;
                
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbNomeDoMarcador_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter runs the same confirm path as the button, Escape cancels, and other keys
                // do nothing.
                if (e.Key == Key.Enter)
                {
                    ConfirmarAdicaoAlteracaoDoMarcador();
                }
                
                if (e.Key == Key.Escape)
                {
                    DialogResult = false;
                    Close();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion Eventos        
    }
}
