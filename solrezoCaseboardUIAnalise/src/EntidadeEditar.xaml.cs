/*
 * Edits one entity on the board in a window: it shows the entity's attributes, icon, display image
 * and label layout, and writes the attribute values back into the entity when the user confirms.
 * The constructor first saves the entity's JSON attributes as text. It then builds one editor
 * control per visible model attribute and per visible standard attribute, fills the label editors
 * and the lists of linked entities and links, and computes the filled/total counter. Each editor
 * keeps its AtributoModelo in Tag, and AtualizarDadosEntidade uses that to map the control back to
 * a JSON attribute. On confirm, a discriminator hash already used on the owner board is refused
 * and the saved attributes are restored. Otherwise, entities that have a database id are saved
 * through EntidadeBO if their attributes changed.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DragEventArgs = System.Windows.DragEventArgs;
using MessageBox = System.Windows.MessageBox;
using DataObject = System.Windows.DataObject;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Documents;
using _solrezo.Caseboard.BLL;
using Newtonsoft.Json.Linq;
using Arquivo = _solrezo.Caseboard.Entities.Arquivo;
using Syncfusion.Windows.Shared;
using System.Diagnostics;
using System.Windows.Media.Effects;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EntidadeEditar.xaml
    /// </summary>
    public partial class EntidadeEditar : ChromelessWindow
    {
        /// <summary>
        /// Shared by both PreviewDrop handlers, so the let-through and suppress alternation runs
        /// across the normal label editor and the event-box label editor together, not separately
        /// for each one.
        /// </summary>
        private bool dropped = false;
        /// <summary>
        /// Caret position of the normal label editor, taken at the last PreviewDrop. When a field
        /// label captures the mouse, listaDeCampos_GotMouseCapture moves the caret back here. It
        /// stays null until the first drop.
        /// </summary>
        private TextPointer posicaoDrop;
        /// <summary>
        /// Same as posicaoDrop, but for the event-box label editor;
        /// listaDeCamposCaixaDeEvento_GotMouseCapture reads it.
        /// </summary>
        private TextPointer posicaoDropCaixaDeEvento;
        /// <summary>
        /// Denominator of the "filled/total" counter. It is only increased while the controls are
        /// built: by one for every visible model attribute and by one for each editable visible
        /// standard attribute. Nothing in this window resets it, so it is only correct because each
        /// build method runs once, from the constructor.
        /// </summary>
        private int quantAtributos = 0;
        /// <summary>
        /// Numerator of the counter. AtualizarContagemDeAtributosPreenchidos recomputes it from
        /// zero each time, so it always reflects the current control values.
        /// </summary>
        private int quantAtributosPreenchido = 0;
        /// <summary>
        /// One side-label control per distinct neighbouring entity, reached through links with
        /// Multiplicidade.Multipla. It is bound to lvEntidadesLigadas and its count is shown in
        /// tbEntidadesLigadas.
        /// </summary>
        private List<UCEntidadeEtiquetaLateral> EntidadesLigadas = new List<UCEntidadeEtiquetaLateral>();
        /// <summary>
        /// One UCLigacao per link with Multiplicidade.Multipla. It is the unfiltered source that
        /// btnFiltrarLigacaoes_Click filters by Direcao, and the constructor uses it for the
        /// per-direction counts.
        /// </summary>
        private List<UCLigacao> Ligacoes = new List<UCLigacao>();
        /// <summary>
        /// JSON text of the attributes at the moment the window opened. Confirm uses it to restore
        /// the attributes after a duplicate is rejected. It also decides whether to save, by plain
        /// string comparison: any difference in the serialized text counts as a change.
        /// </summary>
        private string strAtributosAoAbrir = string.Empty;

        #region [ Atributos ]

        /// <summary>
        /// All setup runs inside one try. If any step throws, the message box is shown but the
        /// window still exists, with only the controls built before the failure. EntidadeModelo
        /// must be assigned before MontarCamposEspecificos, MontarCamposPadrao and
        /// PreencherTextoFormatacaoEtiquetas, because all of them read it.
        /// </summary>
        public EntidadeEditar(EntidadeVisual entidadeVisual)
        {
            InitializeComponent();
            try
            {
                this.EntidadeVisual = entidadeVisual;
                this.EntidadeModelo = this.EntidadeVisual.Entidade.EntidadeModelo;
                // The snapshot is taken before any control is built or edited, so it holds exactly
                // what the entity had when the window opened.
                this.strAtributosAoAbrir = this.EntidadeVisual.Entidade.GetJAtributos().ToString();

                #region [ Geral ]

                // Both images use the same icon file and the entity's icon colour.
                // imgIconeAtual.Tag holds the icon file name, and AtualizarDadosEntidade reads
                // that name back as the chosen icon, so the Tag must stay in step with the image.
                imgIcone.Source = IconeHelper.GetIcone(this.EntidadeVisual.Entidade.Icone, entidadeVisual.CorIcone);
                imgIconeAtual.Source = IconeHelper.GetIcone(this.EntidadeVisual.Entidade.Icone, entidadeVisual.CorIcone);
                imgIconeAtual.Tag = this.EntidadeVisual.Entidade.Icone;
                tbNomeEntidade.Text = this.EntidadeVisual.Entidade.NomeExibicao;

                tbIcone.Text = Lang.Icons(this.EntidadeVisual.Entidade.Icone);

                // The file-name suffix selects the style entry in cbTipoIcone: "_3D.png" gives 0,
                // "_2D.png" gives 1, "_Mono.png" gives 2, "_Line.png" gives 3, and any other name
                // falls back to 0. For example, "x_Mono.png" selects index 2. imgIconeAtual.Source
                // is already set at this point, so if this assignment raises SelectionChanged,
                // cbTipoIcone_SelectionChanged will rebuild the icon image and Tag for the
                // selected style.
                if (this.EntidadeVisual.Entidade.Icone.EndsWith("_3D.png"))
                {
                    cbTipoIcone.SelectedIndex = 0;
                }
                else if (this.EntidadeVisual.Entidade.Icone.EndsWith("_2D.png"))
                {
                    cbTipoIcone.SelectedIndex = 1;
                }
                else if (this.EntidadeVisual.Entidade.Icone.EndsWith("_Mono.png"))
                {
                    cbTipoIcone.SelectedIndex = 2;
                }
                else if (this.EntidadeVisual.Entidade.Icone.EndsWith("_Line.png"))
                {
                    cbTipoIcone.SelectedIndex = 3;
                }
                else
                {
                    cbTipoIcone.SelectedIndex = 0;
                }

                // The display image is optional. When there is one, it is decoded as a 100 by 100
                // thumbnail and its short file name is shown next to it.
                if (this.EntidadeVisual.Entidade.ImagemExibicao != null)
                {
                    imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(this.EntidadeVisual.Entidade.ImagemExibicao.Binario, 100, 100);
                    tbImagem.Text = this.EntidadeVisual.Entidade.ImagemExibicao.NomeArquivo;
                }

                #endregion

                // Specific attributes are built before standard ones. MontarCamposEspecificos
                // places its bottom margin by comparing the visible count with quantAtributos, and
                // that comparison only works while the counter still starts at zero.
                MontarCamposEspecificos();
                MontarCamposPadrao();
                CarregaVisuais();

                PreencherTextoFormatacaoEtiquetas();

                // Both methods read the visual links and keep only those with
                // Multiplicidade.Multipla, so the lists and the counts below only cover those
                // links.
                GetEntidadesLigadas();
                GetLigacoes();

                lvEntidadesLigadas.ItemsSource = EntidadesLigadas;
                lvLigacoes.ItemsSource = Ligacoes;

                // A dash replaces a zero count. tbLigacoes counts the Multipla links straight from
                // LigacoesVisuais. For example, with three visual links of which one is Multipla
                // it shows "1", and with two links where neither is Multipla it shows "0" rather
                // than a dash.
                tbEntidadesLigadas.Text = this.EntidadesLigadas.Count > 0 ? this.EntidadesLigadas.Count.ToString() : "-";
                tbLigacoes.Text = entidadeVisual.LigacoesVisuais.Count > 0 ? entidadeVisual.LigacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Count().ToString() : "-";
                tbLigacoesTodas.Text = this.Ligacoes.Count > 0 ? this.Ligacoes.Count.ToString() : "-";
                // Each direction box counts the links whose Direcao string matches. For example,
                // directions "->", "->" and "<->" give 2 outgoing, 1 bidirectional, and a dash for
                // no-direction and incoming.
                tbLigacoesSemDirecao.Text = this.Ligacoes.Any(lig => lig.Direcao == "-") ? this.Ligacoes.Where(lig => lig.Direcao == "-").Count().ToString() : "-";
                tbLigacoesEntrada.Text = this.Ligacoes.Any(lig => lig.Direcao == "<-") ? this.Ligacoes.Where(lig => lig.Direcao == "<-").Count().ToString() : "-";
                tbLigacoesSaida.Text = this.Ligacoes.Any(lig => lig.Direcao == "->") ? this.Ligacoes.Where(lig => lig.Direcao == "->").Count().ToString() : "-";
                tbLigacoesBidirecional.Text = this.Ligacoes.Any(lig => lig.Direcao == "<->") ? this.Ligacoes.Where(lig => lig.Direcao == "<->").Count().ToString() : "-";

                // Runs last so the numerator counts the values the controls were just filled with.
                AtualizarContagemDeAtributosPreenchidos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region [ Propriedades ]

        /// <summary>
        /// The entity being edited. Almost every method reaches the data through
        /// EntidadeVisual.Entidade, and changes made through it apply to that instance directly.
        /// </summary>
        public EntidadeVisual EntidadeVisual { get; set; } = null;
        /// <summary>
        /// The entity's model. Its Atributos list drives the specific fields and the label field
        /// lists, and its label defaults are what custom labels are compared with.
        /// </summary>
        public _solrezo.Caseboard.Entities.EntidadeModelo EntidadeModelo { get; set; } = null;

        #endregion

        #region [ Métodos ]

        #region [ Dentidades Específicas ]

        /// <summary>
        /// Builds one editor per visible attribute of the entity's model, in model order, inside
        /// spAtributosEspecificos. Values are read from the entity's JSON without a mask. One
        /// parameter object is reused for every attribute, so each case that turns off
        /// RetornarComoString must turn it back on before the next iteration. Every editor gets
        /// Atributo_LostFocus so the filled counter is updated as the user moves between fields.
        /// </summary>
        private void MontarCamposEspecificos()
        {
            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true,
                NomeObjeto = this.EntidadeVisual.Entidade.EntidadeModelo.Nome
            };
            JObject jAtributosEntidade = this.EntidadeVisual.Entidade.GetJAtributos();

            // Number of visible attributes. quantAtributos starts at zero and is increased once
            // per iteration, so the two are only equal on the last attribute. For example, with
            // four visible attributes the fourth one gets the 17-unit bottom margin. The margin is
            // only applied in the text-box cases, so a check box or list in last place keeps its
            // default margin.
            int ultimoQueSeraVisivel = EntidadeModelo.Atributos.Where(atr => atr.Visivel).Count();

            foreach (AtributoModelo atributoModelo in EntidadeModelo.Atributos.Where(atr => atr.Visivel))
            {
                // Sets the flag on the model's own AtributoModelo object, which is a reference
                // type, so the change persists after this window. The filled counter and the
                // counters below only count attributes marked editable.
                atributoModelo.Editavel = true;
                this.quantAtributos++;

                parametros.AtributoModelo = atributoModelo;

                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.Texto:
                        {
                            // Text attributes use CriarTextBlockAtributo, which returns a TextBox
                            // here, at a fixed width of 330.
                            TextBox txt = AtributoUIHelper.CriarTextBlockAtributo(atributoModelo);
                            txt.Width = 330;
                            txt.LostFocus += Atributo_LostFocus;
                            // When the attribute has no value, the null-conditional leaves the
                            // text null, so the box shows empty.
                            txt.Text = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            if (ultimoQueSeraVisivel == this.quantAtributos)
                            {
                                txt.Margin = new Thickness(20, 0, 20, 17);
                            }
                            spAtributosEspecificos.Children.Add(txt);
                            break;
                        }
                    // Long, integer and decimal values are all edited as text. Any parsing happens
                    // later, in AtributoHelper.SetValorAtributo, when the window is confirmed.
                    case TipoDeDado.NumeroLongo:
                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.NumeroDecimal:
                        {
                            TextBox txt = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                            txt.LostFocus += Atributo_LostFocus;
                            txt.Text = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            if (ultimoQueSeraVisivel == this.quantAtributos)
                            {
                                txt.Margin = new Thickness(20, 0, 20, 17);
                            }
                            spAtributosEspecificos.Children.Add(txt);
                            break;
                        }
                    case TipoDeDado.Data:
                    case TipoDeDado.DataHora:
                    case TipoDeDado.Hora:
                    case TipoDeDado.Hiperlink:
                        {
                            TextBox txt = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                            txt.LostFocus += Atributo_LostFocus;
                            txt.Text = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            if (ultimoQueSeraVisivel == this.quantAtributos)
                            {
                                txt.Margin = new Thickness(20, 0, 20, 17);
                            }
                            spAtributosEspecificos.Children.Add(txt);
                            break;
                        }
                    // The check box needs the raw value rather than a string, so
                    // RetornarComoString is turned off for this one read and turned back on
                    // straight away. The bool? cast throws if the helper returns an object of
                    // another type, and the constructor's catch then shows the error.
                    case TipoDeDado.SimNao:
                        {
                            CheckBox cb = AtributoUIHelper.CriarCheckBoxAtributo(atributoModelo);
                            cb.LostFocus += Atributo_LostFocus;
                            parametros.RetornarComoString = false;
                            cb.IsChecked = (bool?)AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros);
                            parametros.RetornarComoString = true;
                            spAtributosEspecificos.Children.Add(cb);
                            break;
                        }
                    case TipoDeDado.Lista:
                        {
                            ComboBox cbb = AtributoUIHelper.CriarComboBoxAtributo(atributoModelo);
                            cbb.LostFocus += Atributo_LostFocus;
                            // SelectedItem is set to the stored string. If none of the combo's
                            // items equals it, the selection stays empty.
                            cbb.SelectedItem = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            spAtributosEspecificos.Children.Add(cbb);
                            break;
                        }
                    // File, face photo and fingerprint values are objects, so they are read with
                    // RetornarComoString off. The helper then builds a panel that holds the value.
                    // AtualizarDadosEntidade reads these panels back as Grids: the value is in the
                    // Grid's Tag and the AtributoModelo is in the Tag of its first Button.
                    case TipoDeDado.Arquivo:
                        {
                            parametros.RetornarComoString = false;
                            Arquivo arq = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros) as Arquivo;
                            var spArq = AtributoUIHelper.CriarStackPanelArquivo(atributoModelo, arq, TipoObjeto.Entidade);
                            spArq.LostFocus += Atributo_LostFocus;
                            spAtributosEspecificos.Children.Add(spArq);
                            parametros.RetornarComoString = true;
                            break;
                        }
                    case TipoDeDado.FotoIdentificacao:
                        {
                            parametros.RetornarComoString = false;
                            FotoFace foto = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros) as FotoFace;
                            // The handler passed here lets the photo panel's menu offer "use as
                            // display image", which goes to
                            // miDefinirFotoFaceComoImagemExibicao_Click.
                            var spFoto = AtributoUIHelper.CriarStackPanelFotoIdentificacao(atributoModelo, foto, TipoObjeto.Entidade, miDefinirFotoFaceComoImagemExibicao_Click);
                            spFoto.LostFocus += Atributo_LostFocus;
                            spAtributosEspecificos.Children.Add(spFoto);
                            parametros.RetornarComoString = true;
                            break;
                        }
                    case TipoDeDado.Digital:
                        {
                            parametros.RetornarComoString = false;
                            Digital digital = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros) as Digital;
                            var spDigital = AtributoUIHelper.CriarStackPanelDigital(atributoModelo, digital, TipoObjeto.Entidade, miDefinirDigitalComoImagemExibicao_Click);
                            spDigital.LostFocus += Atributo_LostFocus;
                            spAtributosEspecificos.Children.Add(spDigital);
                            parametros.RetornarComoString = true;
                            break;
                        }
                    // Any other attribute type is shown as a plain text box with the stored value
                    // as a string.
                    default:
                        {
                            TextBox txt = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                            txt.LostFocus += Atributo_LostFocus;
                            txt.Text = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            if (ultimoQueSeraVisivel == this.quantAtributos)
                            {
                                txt.Margin = new Thickness(20, 0, 20, 17);
                            }
                            spAtributosEspecificos.Children.Add(txt);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Expects the sender to be a MenuItem whose Tag is a Grid whose Tag is a FotoFace. If any
        /// link in that chain is missing, it returns without a change. The face image bytes become
        /// a new display-image Arquivo on the entity straight away, so the change happens before
        /// Confirm and Cancel does not undo it.
        /// </summary>
        private void miDefinirFotoFaceComoImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = (MenuItem)sender;
                if (menuItem == null)
                {
                    return;
                }

                if (menuItem.Tag == null)
                {
                    return;
                }

                Grid item = menuItem.Tag as Grid;
                if (item == null)
                {
                    return;
                }

                if (item.Tag == null)
                {
                    return;
                }

                FotoFace foto = item.Tag as FotoFace;
                if (foto == null)
                {
                    return;
                }

                EntidadeVisual.Entidade.ImagemExibicao = new Entities.Arquivo();
                // FileInfo only parses the stored name; the file does not need to exist. FullName
                // resolves a relative name against the current directory. An empty or invalid path
                // throws, and the catch below reports it.
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(foto.NomeArquivo);
                EntidadeVisual.Entidade.ImagemExibicao.Binario = foto.ImagemFace;
                EntidadeVisual.Entidade.ImagemExibicao.NomeArquivoCompleto = fileInfo.FullName;
                EntidadeVisual.Entidade.ImagemExibicao.NomeArquivo = fileInfo.Name;
                EntidadeVisual.Entidade.ImagemExibicao.Extensao = fileInfo.Extension;

                // The Source is cleared before the new bitmap is assigned, so the Image control
                // always gets a new value to display.
                imgImagemExibicao.Source = null;
                imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(this.EntidadeVisual.Entidade.ImagemExibicao.Binario, 100, 100);
                tbImagem.Text = this.EntidadeVisual.Entidade.ImagemExibicao.NomeArquivo;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same chain and effect as the face-photo handler, but for a Digital. The bytes come from
        /// Imagem and the name comes from CaminhoCompletoArquivo.
        /// </summary>
        private void miDefinirDigitalComoImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = (MenuItem)sender;
                if (menuItem == null)
                {
                    return;
                }

                if (menuItem.Tag == null)
                {
                    return;
                }

                Grid item = menuItem.Tag as Grid;
                if (item == null)
                {
                    return;
                }

                if (item.Tag == null)
                {
                    return;
                }

                Digital digital = item.Tag as Digital;
                if (digital == null)
                {
                    return;
                }

                EntidadeVisual.Entidade.ImagemExibicao = new Entities.Arquivo();
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(digital.CaminhoCompletoArquivo);
                EntidadeVisual.Entidade.ImagemExibicao.Binario = digital.Imagem;
                EntidadeVisual.Entidade.ImagemExibicao.NomeArquivoCompleto = fileInfo.FullName;
                EntidadeVisual.Entidade.ImagemExibicao.NomeArquivo = fileInfo.Name;
                EntidadeVisual.Entidade.ImagemExibicao.Extensao = fileInfo.Extension;

                imgImagemExibicao.Source = null;
                imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(this.EntidadeVisual.Entidade.ImagemExibicao.Binario, 100, 100);
                tbImagem.Text = this.EntidadeVisual.Entidade.ImagemExibicao.NomeArquivo;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region[ Ligações ]

        /// <summary>
        /// For each Multipla link, it takes whichever end is not this entity and adds a label for
        /// it once. Duplicates are detected by HashDiscriminadores, not by object identity. For
        /// example, two links to the same neighbour produce one label, and two different neighbours
        /// with the same hash also produce only one.
        /// </summary>
        private void GetEntidadesLigadas()
        {
            List<string> entidadesAdicionadas = new List<string>();
            foreach (var ligacao in this.EntidadeVisual.LigacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla))
            {
                if (ligacao.EntidadeVisualA != this.EntidadeVisual)
                {
                    if (!entidadesAdicionadas.Contains(ligacao.EntidadeVisualA.Entidade.HashDiscriminadores))
                    {
                        entidadesAdicionadas.Add(ligacao.EntidadeVisualA.Entidade.HashDiscriminadores);
                        this.EntidadesLigadas.Add(new UCEntidadeEtiquetaLateral(ligacao.EntidadeVisualA));
                    }
                }
                else
                {
                    if (!entidadesAdicionadas.Contains(ligacao.EntidadeVisualB.Entidade.HashDiscriminadores))
                    {
                        entidadesAdicionadas.Add(ligacao.EntidadeVisualB.Entidade.HashDiscriminadores);
                        this.EntidadesLigadas.Add(new UCEntidadeEtiquetaLateral(ligacao.EntidadeVisualB));
                    }
                }
            }
        }

        /// <summary>
        /// No de-duplication here: two links to the same neighbour give two rows. That is why the
        /// total link count can be higher than the linked-entity count.
        /// </summary>
        private void GetLigacoes()
        {
            foreach (var ligacaoVisual in this.EntidadeVisual.LigacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla))
            {
                this.Ligacoes.Add(new UCLigacao(this.EntidadeVisual, ligacaoVisual));
            }
        }

        #endregion

        #region [ Atributos Padrão ]

        /// <summary>
        /// Builds editors for the standard entity attributes given by
        /// AtributoHelper.GetAtributosPadraoEntidade, visible ones only, inside spAtributosPadrao.
        /// Unlike the specific fields, values are read with the mask applied, only editable
        /// attributes add to the total, the model flags are not changed, and there is no last-item
        /// margin. There are no file, photo or fingerprint cases, so such a type would be shown as
        /// a text box.
        /// </summary>
        private void MontarCamposPadrao()
        {
            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
            {
                AplicarMascara = true,
                RetornarComoString = true,
                NomeObjeto = this.EntidadeModelo.Nome
            };
            JObject jAtributosEntidade = this.EntidadeVisual.Entidade.GetJAtributos();

            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel))
            {
                if (atributoModelo.Editavel)
                {
                    this.quantAtributos++;
                }

                parametros.AtributoModelo = atributoModelo;
                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.Texto:
                        {
                            TextBox txt = AtributoUIHelper.CriarTextBlockAtributo(atributoModelo);
                            txt.LostFocus += Atributo_LostFocus;
                            txt.Text = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            spAtributosPadrao.Children.Add(txt);
                            break;
                        }
                    case TipoDeDado.NumeroLongo:
                    case TipoDeDado.NumeroInteiro:
                    case TipoDeDado.NumeroDecimal:
                        {
                            TextBox txt = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                            txt.LostFocus += Atributo_LostFocus;
                            txt.Text = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            spAtributosPadrao.Children.Add(txt);
                            break;
                        }
                    case TipoDeDado.Data:
                    case TipoDeDado.DataHora:
                    case TipoDeDado.Hora:
                    case TipoDeDado.Hiperlink:
                        {
                            TextBox txt = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                            txt.LostFocus += Atributo_LostFocus;
                            txt.Text = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            spAtributosPadrao.Children.Add(txt);
                            break;
                        }
                    case TipoDeDado.SimNao:
                        {
                            // Reads the raw value for the check box, then restores string mode for
                            // the attributes that follow.
                            CheckBox cb = AtributoUIHelper.CriarCheckBoxAtributo(atributoModelo);
                            cb.LostFocus += Atributo_LostFocus;
                            parametros.RetornarComoString = false;
                            cb.IsChecked = (bool?)AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros);
                            parametros.RetornarComoString = true;
                            spAtributosPadrao.Children.Add(cb);
                            break;
                        }
                    case TipoDeDado.Lista:
                        {
                            ComboBox cbb = AtributoUIHelper.CriarComboBoxAtributo(atributoModelo);
                            cbb.LostFocus += Atributo_LostFocus;
                            cbb.SelectedItem = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            spAtributosPadrao.Children.Add(cbb);
                            break;
                        }
                    default:
                        {
                            TextBox txt = AtributoUIHelper.CriarTextBoxAtributo(atributoModelo);
                            txt.LostFocus += Atributo_LostFocus;
                            txt.Text = AtributoHelper.GetValorAtributo(jAtributosEntidade, parametros)?.ToString();
                            spAtributosPadrao.Children.Add(txt);
                            break;
                        }
                }
            }
        }

        #endregion

        #region [ Atributos Visuais ]

        /// <summary>
        /// Builds the list of highlight options: a blank first entry, then eight shapes. Each shape
        /// has a localized name, a DestaquesPadrao value and an icon looked up by key in the
        /// application resources. If a key is missing, the as-cast leaves that icon null.
        /// </summary>
        private void CarregaVisuais()
        {
            ObservableCollection<DestaquesCBB> Destaques = new ObservableCollection<DestaquesCBB>();

            Destaques.Add(new DestaquesCBB());
            Destaques.Add(new DestaquesCBB { Nome = Lang.Label("Alvo"), destaque = DestaquesPadrao.Alvo, Icone = Application.Current.Resources["Destaque_Alvo_cbb"] as ImageSource });
            Destaques.Add(new DestaquesCBB { Nome = Lang.Label("Brasao"), destaque = DestaquesPadrao.Brasao, Icone = Application.Current.Resources["Destaque_Brasao_cbb"] as ImageSource });
            Destaques.Add(new DestaquesCBB { Nome = Lang.Label("Circulo"), destaque = DestaquesPadrao.Circulo, Icone = Application.Current.Resources["Destaque_Circulo_cbb"] as ImageSource });
            Destaques.Add(new DestaquesCBB { Nome = Lang.Label("Engrenagem"), destaque = DestaquesPadrao.Engrenagem, Icone = Application.Current.Resources["Destaque_Engrenagem_cbb"] as ImageSource });
            Destaques.Add(new DestaquesCBB { Nome = Lang.Label("Escudo"), destaque = DestaquesPadrao.Escudo, Icone = Application.Current.Resources["Destaque_Escudo_cbb"] as ImageSource });
            Destaques.Add(new DestaquesCBB { Nome = Lang.Label("Estrela"), destaque = DestaquesPadrao.Estrela, Icone = Application.Current.Resources["Destaque_Estrela_cbb"] as ImageSource });
            Destaques.Add(new DestaquesCBB { Nome = Lang.Label("Poligono"), destaque = DestaquesPadrao.Poligono, Icone = Application.Current.Resources["Destaque_Poligono_cbb"] as ImageSource });
            Destaques.Add(new DestaquesCBB { Nome = Lang.Label("Quadrado"), destaque = DestaquesPadrao.Quadrado, Icone = Application.Current.Resources["Destaque_Quadrado_cbb"] as ImageSource });
        }

        #endregion

        #region [ Etiqueta ]

        /// <summary>
        /// Replaces the contents of the normal field list with one Label per entry. Name holds the
        /// dictionary key and Content holds the display text. WPF only accepts a valid identifier
        /// as Name, so a key that is not one throws ArgumentException. The three mouse handlers
        /// give each label click-to-capture and drag-to-insert behaviour.
        /// </summary>
        public void PreencherListaDeAtributosParaEtiqueta(Dictionary<string, string> campos)
        {
            listaDeCampos.Items.Clear();

            foreach (KeyValuePair<string, string> campo in campos)
            {
                Label t = new Label();

                t.FontSize = 11;
                t.FontFamily = new FontFamily("Roboto");
                t.Padding = new Thickness(0);
                t.Name = campo.Key;
                t.Content = campo.Value;
                t.MinWidth = 145;

                t.MouseDown += label_MouseDown;
                t.MouseUp += label_MouseUp;
                t.MouseMove += label_MouseMove;

                listaDeCampos.Items.Add(t);
            }
        }

        /// <summary>
        /// Event-box version of the field list. It uses the same label_ mouse handlers. It also
        /// fills the upper and lower label combos with the display names and selects the entity's
        /// custom choice, or the model default when the entity has none. If the chosen name is not
        /// in the list, the combo stays empty.
        /// </summary>
        public void PreencherListaDeAtributosParaEtiquetaCaixaDeEvento(Dictionary<string, string> campos)
        {
            listaDeCamposCaixaDeEvento.Items.Clear();

            foreach (KeyValuePair<string, string> campo in campos)
            {
                Label t = new Label();

                t.FontSize = 11;
                t.FontFamily = new FontFamily("Roboto");
                t.Padding = new Thickness(0);
                t.Name = campo.Key;
                t.Content = campo.Value;
                t.MinWidth = 145;

                t.MouseDown += label_MouseDown;
                t.MouseUp += label_MouseUp;
                t.MouseMove += label_MouseMove;

                listaDeCamposCaixaDeEvento.Items.Add(t);
            }

            // Each combo gets its own list, so changing the selection in one never affects the
            // other.
            cbEtiquetaSuperior.ItemsSource = campos.Select(x => x.Value).ToList();
            cbEtiquetaInferior.ItemsSource = campos.Select(x => x.Value).ToList();

            if (!string.IsNullOrEmpty(this.EntidadeVisual.Entidade.EtiquetaSuperiorPersonalizada))
            {
                cbEtiquetaSuperior.SelectedItem = this.EntidadeVisual.Entidade.EtiquetaSuperiorPersonalizada;
            }
            else
            {
                cbEtiquetaSuperior.SelectedItem = this.EntidadeModelo.EtiquetaSuperiorCaixaDeEvento;
            }

            if (!string.IsNullOrEmpty(this.EntidadeVisual.Entidade.EtiquetaInferiorPersonalizada))
            {
                cbEtiquetaInferior.SelectedItem = this.EntidadeVisual.Entidade.EtiquetaInferiorPersonalizada;
            }
            else
            {
                cbEtiquetaInferior.SelectedItem = this.EntidadeModelo.EtiquetaInferiorCaixaDeEvento;
            }
        }

        /// <summary>
        /// Maps each visible model attribute's Name to its NomeExibicao. Dictionary.Add throws if
        /// two visible attributes share a Name. Only model attributes are listed, not the standard
        /// ones, and the display names are what appear inside braces in label text.
        /// </summary>
        public Dictionary<string, string> ListarAtributosVisiveis()
        {
            Dictionary<string, string> retorno = new Dictionary<string, string>();
            
            foreach (AtributoModelo item in EntidadeModelo.Atributos.Where(atr => atr.Visivel))
            {
                retorno.Add(item.Nome, item.NomeExibicao);
            }

            return retorno;
        }

        /// <summary>
        /// Shows either the normal label tab or the event-box label tab, depending on the entity
        /// type, and fills the chosen tab. The "show titles" box is checked only when at least one
        /// field was found and every field appears as "Name: {Name}". For example, "Nome: {Nome}"
        /// checks it, but "Nome: {Nome} {Idade}" does not. The box is set before the editor is
        /// filled, so any Checked or Unchecked handler that rewrites the editor runs first and its
        /// text is then replaced.
        /// </summary>
        public void PreencherTextoFormatacaoEtiquetas()
        {
            if (this.EntidadeVisual.TipoDeEntidade != TipoEntidade.CaixaDeEvento)
            {
                tiEtiqueta.Visibility = Visibility.Visible;
                tiEtiquetaCaixaDeEvento.Visibility = Visibility.Collapsed;

                this.PreencherListaDeAtributosParaEtiqueta(ListarAtributosVisiveis());

                string textoEtiqueta = string.IsNullOrEmpty(this.EntidadeVisual.Entidade.EtiquetaPersonalizada) ? this.EntidadeModelo.EtiquetaPadrao : this.EntidadeVisual.Entidade.EtiquetaPersonalizada;

                var listaDeCamposAtributos = ObjetoHelper.ListarCamposEtiqueta(textoEtiqueta);

                // podemos procurar o ": {NomePropriedade}"
                var ehAtributoCompletoNaEtiqueta = listaDeCamposAtributos.All(campo => textoEtiqueta.Contains(campo + ": {" + campo + "}")) && listaDeCamposAtributos.Count > 0 ;

                this.cbMostrarTitulos.IsChecked = ehAtributoCompletoNaEtiqueta;

                // This branch only tests for null. An empty custom label is therefore still placed
                // in the editor, leaving it blank, even though textoEtiqueta above treated the
                // empty string as absent and used the model default.
                if (this.EntidadeVisual.Entidade.EtiquetaPersonalizada != null)
                {
                    this.rtbComposicaoEtiqueta.SelectAll();
                    this.rtbComposicaoEtiqueta.Selection.Text = this.EntidadeVisual.Entidade.EtiquetaPersonalizada;
                }
                else if (this.EntidadeModelo.EtiquetaPadrao != null)
                {
                    this.rtbComposicaoEtiqueta.SelectAll();
                    this.rtbComposicaoEtiqueta.Selection.Text = this.EntidadeModelo.EtiquetaPadrao;
                }
            }
            else
            {
                tiEtiqueta.Visibility = Visibility.Collapsed;
                tiEtiquetaCaixaDeEvento.Visibility = Visibility.Visible;

                // For event boxes the editor falls back to EtiquetaCentralCaixaDeEvento. The
                // titles check, however, is worked out from EtiquetaPadrao, or from the custom
                // label when there is one.
                this.PreencherListaDeAtributosParaEtiquetaCaixaDeEvento(ListarAtributosVisiveis());

                string textoEtiqueta = string.IsNullOrEmpty(this.EntidadeVisual.Entidade.EtiquetaPersonalizada) ? this.EntidadeModelo.EtiquetaPadrao : this.EntidadeVisual.Entidade.EtiquetaPersonalizada;

                var listaDeCamposAtributos = ObjetoHelper.ListarCamposEtiqueta(textoEtiqueta);

                // podemos procurar o ": {NomePropriedade}"
                var ehAtributoCompletoNaEtiqueta = listaDeCamposAtributos.All(campo => textoEtiqueta.Contains(campo + ": {" + campo + "}")) && listaDeCamposAtributos.Count > 0;

                this.cbMostrarTitulosCaixaDeEvento.IsChecked = ehAtributoCompletoNaEtiqueta;

                if (this.EntidadeVisual.Entidade.EtiquetaPersonalizada != null)
                {
                    this.rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                    this.rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text = this.EntidadeVisual.Entidade.EtiquetaPersonalizada;
                }
                else if (this.EntidadeModelo.EtiquetaCentralCaixaDeEvento != null)
                {
                    this.rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                    this.rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text = this.EntidadeModelo.EtiquetaCentralCaixaDeEvento;
                }
            }
        }

        #endregion

        /// <summary>
        /// Copies every editor value into the entity's JSON attributes and then updates the label
        /// and icon fields. It returns false, before SetJAtributos is called, at the first required
        /// specific attribute that is empty. Each attribute is removed and then set again, so its
        /// stored value is replaced. GerarHash and the discriminator list are passed so the helper
        /// can recompute the entity's discriminator hash from the new values.
        /// </summary>
        private bool AtualizarDadosEntidade()
        {
            AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
            {
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(this.EntidadeVisual.Entidade),
                GerarHash = true,
                NomeObjeto = this.EntidadeVisual.Entidade.EntidadeModelo.Nome
            };
            JObject jAtributosEntidade = this.EntidadeVisual.Entidade.GetJAtributos();

            foreach (var elemento in spAtributosEspecificos.Children)
            {
                if (elemento is TextBox txt)
                {
                    parametros.AtributoModelo = (txt.Tag as AtributoModelo);

                    // An empty text box only blocks a required attribute. Optional attributes are
                    // saved with their empty text.
                    if (parametros.AtributoModelo.Obrigatorio && string.IsNullOrEmpty(txt.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                        return false;
                    }

                    parametros.ValorAtributo = txt.Text;

                    AtributoHelper.ExcluirAtributo(jAtributosEntidade, parametros);
                    AtributoHelper.SetValorAtributo(jAtributosEntidade, parametros);
                }
                else if (elemento is ComboBox cbb)
                {
                    parametros.AtributoModelo = (cbb.Tag as AtributoModelo);
                    // The required check uses the combo's Text, but the value saved is
                    // SelectedItem, so an item must actually be selected for a value to be stored.
                    if (parametros.AtributoModelo.Obrigatorio && string.IsNullOrEmpty(cbb.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                        return false;
                    }

                    parametros.ValorAtributo = cbb?.SelectedItem?.ToString();

                    AtributoHelper.ExcluirAtributo(jAtributosEntidade, parametros);
                    AtributoHelper.SetValorAtributo(jAtributosEntidade, parametros);
                }
                else if (elemento is CheckBox cb)
                {
                    // A check box in the indeterminate state is skipped completely, so whatever
                    // value the JSON already holds for it is kept.
                    if (cb.IsChecked != null)
                    {
                        parametros.AtributoModelo = (cb.Tag as AtributoModelo);

                        if (parametros.AtributoModelo.Obrigatorio && cb.IsChecked == null)
                        {
                            CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                            return false;
                        }

                        parametros.ValorAtributo = (cb.IsChecked == null) ? null : cb.IsChecked.ToString();

                        AtributoHelper.ExcluirAtributo(jAtributosEntidade, parametros);
                        AtributoHelper.SetValorAtributo(jAtributosEntidade, parametros);
                    }
                }
                else if (elemento is Grid grid)
                {
                    if (grid != null)
                    {
                        var button = grid.Children.OfType<Button>().FirstOrDefault();
                        if (button != null)
                        {
                            parametros.AtributoModelo = (button.Tag as AtributoModelo);

                            if (parametros.AtributoModelo.Obrigatorio && grid.Tag == null)
                            {
                                CbMessageBox.Show(Lang.Message("Os_atributos_obrigatorios_precisam_ser_preenchidos_antes_de_continuar."), MessageBoxImagem.Erro);
                                return false;
                            }

                            if (grid.Tag != null)
                            {
                                // The value object is marked as belonging to an entity before it
                                // is serialized. Files and photos are serialized with
                                // ToJObject(true), fingerprints with ToJObject().
                                if (grid.Tag is Arquivo arquivo)
                                {
                                    arquivo.TipoObjeto = TipoObjeto.Entidade;
                                    parametros.ValorAtributo = arquivo.ToJObject(true).ToString();
                                }
                                else if (grid.Tag is FotoFace foto)
                                {
                                    foto.TipoObjeto = TipoObjeto.Entidade;
                                    parametros.ValorAtributo = foto.ToJObject(true).ToString();
                                }
                                else if (grid.Tag is Digital digital)
                                {
                                    digital.TipoObjeto = TipoObjeto.Entidade;
                                    parametros.ValorAtributo = digital.ToJObject().ToString();
                                }
                            }
                            else
                            {
                                parametros.ValorAtributo = "";
                            }

                            AtributoHelper.ExcluirAtributo(jAtributosEntidade, parametros);
                            AtributoHelper.SetValorAtributo(jAtributosEntidade, parametros);
                        }
                    }
                }
            }

            // Standard attributes are saved only when marked editable, and none of them is checked
            // as required. The check-box case again leaves an indeterminate box's stored value
            // alone.
            foreach (var elemento in spAtributosPadrao.Children)
            {
                if (elemento is TextBox txt)
                {
                    if ((txt.Tag as AtributoModelo).Editavel)
                    {
                        parametros.AtributoModelo = (txt.Tag as AtributoModelo);
                        parametros.ValorAtributo = txt.Text;

                        AtributoHelper.ExcluirAtributo(jAtributosEntidade, parametros);
                        AtributoHelper.SetValorAtributo(jAtributosEntidade, parametros);
                    }
                }
                else if (elemento is ComboBox cbb)
                {
                    if ((cbb.Tag as AtributoModelo).Editavel)
                    {
                        parametros.AtributoModelo = (cbb.Tag as AtributoModelo);
                        parametros.ValorAtributo = cbb?.SelectedItem?.ToString();

                        AtributoHelper.ExcluirAtributo(jAtributosEntidade, parametros);
                        AtributoHelper.SetValorAtributo(jAtributosEntidade, parametros);
                    }
                }
                else if (elemento is CheckBox cb)
                {
                    if ((cb.Tag as AtributoModelo).Editavel)
                    {
                        if (cb.IsChecked != null)
                        {
                            parametros.AtributoModelo = (cb.Tag as AtributoModelo);
                            parametros.ValorAtributo = (cb.IsChecked == null) ? null : cb.IsChecked.ToString();

                            AtributoHelper.ExcluirAtributo(jAtributosEntidade, parametros);
                            AtributoHelper.SetValorAtributo(jAtributosEntidade, parametros);
                        }
                    }
                }
            }

            // Text read from a RichTextBox ends with a paragraph break, so trailing CR and LF are
            // trimmed before comparing. Text equal to the model default stores null, which means
            // "use the default". For example, an editor showing the default "{Nome}" reads back as
            // "{Nome}\r\n" and gives null. Any other text is stored untrimmed.
            if (this.EntidadeVisual.TipoDeEntidade != TipoEntidade.CaixaDeEvento)
            {
                this.rtbComposicaoEtiqueta.SelectAll();
                if (this.rtbComposicaoEtiqueta.Selection.Text.TrimEnd('\r', '\n') != this.EntidadeModelo.EtiquetaPadrao)
                {
                    this.EntidadeVisual.Entidade.EtiquetaPersonalizada = this.rtbComposicaoEtiqueta.Selection.Text;
                }
                else
                {
                    this.EntidadeVisual.Entidade.EtiquetaPersonalizada = null;
                }
            }
            else
            {
                this.rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                // The event-box editor text is also compared with EtiquetaPadrao here, not with
                // EtiquetaCentralCaixaDeEvento.
                if (this.rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text.TrimEnd('\r', '\n') != this.EntidadeModelo.EtiquetaPadrao)
                {
                    this.EntidadeVisual.Entidade.EtiquetaPersonalizada = this.rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text;
                }
                else
                {
                    this.EntidadeVisual.Entidade.EtiquetaPersonalizada = null;
                }

                // No selection, or a selection equal to the model default, stores null. Only a
                // different choice is kept as the entity's own upper label.
                if (cbEtiquetaSuperior.SelectedItem == null)
                {
                    this.EntidadeVisual.Entidade.EtiquetaSuperiorPersonalizada = null;
                }
                else
                {
                    if (cbEtiquetaSuperior.SelectedItem.ToString() != this.EntidadeModelo.EtiquetaSuperiorCaixaDeEvento)
                    {
                        this.EntidadeVisual.Entidade.EtiquetaSuperiorPersonalizada = cbEtiquetaSuperior.SelectedItem.ToString();
                    }
                    else
                    {
                        this.EntidadeVisual.Entidade.EtiquetaSuperiorPersonalizada = null;
                    }
                }

                if (cbEtiquetaInferior.SelectedItem == null)
                {
                    this.EntidadeVisual.Entidade.EtiquetaInferiorPersonalizada = null;
                }
                else
                {
                    if (cbEtiquetaInferior.SelectedItem.ToString() != this.EntidadeModelo.EtiquetaInferiorCaixaDeEvento)
                    {
                        this.EntidadeVisual.Entidade.EtiquetaInferiorPersonalizada = cbEtiquetaInferior.SelectedItem.ToString();
                    }
                    else
                    {
                        this.EntidadeVisual.Entidade.EtiquetaInferiorPersonalizada = null;
                    }
                }
            }

            // The chosen icon is whatever name imgIconeAtual.Tag holds, set by the constructor, by
            // btnTrocarIcone_Click or by cbTipoIcone_SelectionChanged.
            string nomeDoIcone = this.imgIconeAtual.Tag.ToString();
            if (this.EntidadeVisual.Entidade.Icone != nomeDoIcone)
            {
                this.EntidadeVisual.Entidade.Icone = nomeDoIcone;
            }

            {
                // The visual style is taken from the "_3D.", "_2D.", "_Mono." or "_Line." part of
                // the name. A name with none of them leaves EstiloDeIcone unchanged.
                if (nomeDoIcone.Contains("_3D."))  this.EntidadeVisual.EstiloDeIcone = EstiloIcone.Perspectiva; 
                else if (nomeDoIcone.Contains("_2D.")) this.EntidadeVisual.EstiloDeIcone = EstiloIcone.Plano;
                else if (nomeDoIcone.Contains("_Mono.")) this.EntidadeVisual.EstiloDeIcone = EstiloIcone.Monocromatico;
                else if (nomeDoIcone.Contains("_Line.")) this.EntidadeVisual.EstiloDeIcone = EstiloIcone.Outline;
            }

            // Writes the rebuilt JSON back to the entity only after every check has passed.
            this.EntidadeVisual.Entidade.SetJAtributos(jAtributosEntidade, true);
            return true;
        }

        /// <summary>
        /// Counts the editable attributes that currently have a value. A text box counts when its
        /// text is not empty, a combo when something is selected, and a check box when it is not
        /// indeterminate, so an unchecked box counts too. Only TextBox, ComboBox and CheckBox
        /// children are looked at. The result is written as "filled/total", for example "5/8".
        /// </summary>
        private void AtualizarContagemDeAtributosPreenchidos()
        {
            this.quantAtributosPreenchido = 0;

            foreach (var elemento in this.spAtributosEspecificos.Children)
            {
                if (elemento is TextBox txt)
                {
                    var atributoModelo = (txt.Tag as AtributoModelo);
                    if (!String.IsNullOrEmpty(txt.Text) && atributoModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
                else if (elemento is ComboBox cbb)
                {
                    var atributoModelo = (cbb.Tag as AtributoModelo);
                    if ((cbb?.SelectedItem != null) && atributoModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
                else if (elemento is CheckBox cb)
                {
                    var atributoModelo = (cb.Tag as AtributoModelo);
                    if ((cb.IsChecked != null) && atributoModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
            }

            foreach (var elemento in this.spAtributosPadrao.Children)
            {
                if (elemento is TextBox txt)
                {
                    var atributoModelo = (txt.Tag as AtributoModelo);
                    if (!String.IsNullOrEmpty(txt.Text) && atributoModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
                else if (elemento is ComboBox cbb)
                {
                    var atributoModelo = (cbb.Tag as AtributoModelo);
                    if (cbb?.SelectedItem != null && atributoModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
                else if (elemento is CheckBox cb)
                {
                    var atributoModelo = (cb.Tag as AtributoModelo);
                    if (cb.IsChecked != null && atributoModelo.Editavel)
                    {
                        this.quantAtributosPreenchido++;
                    }
                }
            }

            this.tbPercentualPreenchido.Text = this.quantAtributosPreenchido.ToString() + "/" + this.quantAtributos.ToString();
        }

        /// <summary>
        /// Rebuilds the read-only summary as one paragraph per attribute, with a bold "Name: "
        /// followed by the value. Attributes with no value are left out unless cbMostrarVazios is
        /// checked, in which case they are shown in dark grey. Specific-attribute children that are
        /// not text boxes, combos or check boxes are skipped. The counter text is refreshed from
        /// the stored numbers without recounting.
        /// </summary>
        private void PreencherVisualizacaoDosDadosPreenchidos()
        {
            bool? mostrarVazios = this.cbMostrarVazios.IsChecked;
            this.rtbAtributosPreenchidos.SelectAll();
            // Selecting everything and replacing it with an empty string clears the document
            // before the new paragraphs are added.
            this.rtbAtributosPreenchidos.Selection.Text = "";

            foreach (var elemento in this.spAtributosEspecificos.Children)
            {
                string nomeExibicao = string.Empty;
                string valor = string.Empty;

                if (elemento is TextBox txt)
                {
                    nomeExibicao = (txt.Tag as AtributoModelo).NomeExibicao;
                    valor = txt.Text;
                }
                else if (elemento is ComboBox cbb)
                {
                    nomeExibicao = (cbb.Tag as AtributoModelo).NomeExibicao;
                    valor = cbb.Text;
                }
                else if (elemento is CheckBox cb)
                {
                    nomeExibicao = (cb.Tag as AtributoModelo).NomeExibicao;
                    valor = (cb.IsChecked == null) ? "" : cb.IsChecked.ToString();
                }
                else
                {
                    continue;
                }

                var p = new Paragraph();
                p.LineHeight = 7;
                p.Inlines.Add(new Bold(new Run(nomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(valor))
                {
                    p.Inlines.Add(new Run(valor));
                    this.rtbAtributosPreenchidos.Document.Blocks.Add(p);
                }
                else
                {
                    if (mostrarVazios == true)
                    {
                        p.Foreground = Brushes.DarkGray;
                        this.rtbAtributosPreenchidos.Document.Blocks.Add(p);
                    }
                }
            }

            foreach (var elemento in this.spAtributosPadrao.Children)
            {
                string nomeExibicao = string.Empty;
                string valor = string.Empty;
                if (elemento is TextBox txt)
                {
                    nomeExibicao = (txt.Tag as AtributoModelo).NomeExibicao;
                    valor = txt.Text;
                }
                else if (elemento is ComboBox cbb)
                {
                    nomeExibicao = (cbb.Tag as AtributoModelo).NomeExibicao;
                    valor = cbb.Text;
                }
                else if (elemento is CheckBox cb)
                {
                    nomeExibicao = (cb.Tag as AtributoModelo).NomeExibicao;
                    valor = (cb.IsChecked == null) ? "" : cb.IsChecked.ToString();
                }

                var p = new Paragraph();
                p.LineHeight = 7;
                p.Inlines.Add(new Bold(new Run(nomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(valor))
                {
                    p.Inlines.Add(new Run(valor));
                    this.rtbAtributosPreenchidos.Document.Blocks.Add(p);
                }
                else
                {
                    if (mostrarVazios == true)
                    {
                        p.Foreground = Brushes.DarkGray;
                        this.rtbAtributosPreenchidos.Document.Blocks.Add(p);
                    }
                }
            }

            this.tbPercentualPreenchido.Text = this.quantAtributosPreenchido.ToString() + "/" + this.quantAtributos.ToString();
        }

        #region [ Etiqueta ]

        /// <summary>
        /// Returns the whole text of the normal label editor, including the paragraph break at the
        /// end. The title handlers edit this string and put it back.
        /// </summary>
        public string RetornarTextoFormatacaoEtiquetas()
        {
            TextRange textRange = new TextRange(rtbComposicaoEtiqueta.Document.ContentStart, rtbComposicaoEtiqueta.Document.ContentEnd);
            return textRange.Text;
        }

        /// <summary>
        /// Same as RetornarTextoFormatacaoEtiquetas, for the event-box label editor.
        /// </summary>
        public string RetornarTextoFormatacaoEtiquetasCaixaDeEvento()
        {
            TextRange textRange = new TextRange(rtbComposicaoEtiquetaCaixaDeEvento.Document.ContentStart, rtbComposicaoEtiquetaCaixaDeEvento.Document.ContentEnd);
            return textRange.Text;
        }

        #endregion

        #endregion

        #region [ Eventos ]

        #region [ Janela ]

        /// <summary>
        /// Setting DialogResult closes the window when it was opened with ShowDialog. Attribute
        /// values are left untouched, but icon and display-image changes have already been applied
        /// to the entity.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Applies the editors to the entity and stops if a required value is missing. If the owner
        /// is an AnaliseDeVinculos board and another entity there, with a different Guid, has the
        /// same non-empty discriminator hash, it warns the user, puts the original attributes back,
        /// and leaves the window open. Otherwise, an entity with a non-zero IdBanco whose attribute
        /// JSON text changed is saved through EntidadeBO. The window then closes with a true
        /// result.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AtualizarDadosEntidade())
                {
                    var owner = this.Owner as AnaliseDeVinculos;
                    if (!string.IsNullOrEmpty(this.EntidadeVisual.Entidade.HashDiscriminadores) &&
                        owner != null &&
                        owner.Board.GetEntidadesVisuais().Any(
                            ent =>
                                ent.Entidade.HashDiscriminadores == this.EntidadeVisual.Entidade.HashDiscriminadores &&
                                ent.Entidade.Guid != this.EntidadeVisual.Entidade.Guid))
                    {
                        CbMessageBox.Show(Lang.Message("O_diagrama_ja_possui_uma_entidade_com_os_mesmos_discriminadores"));

                        // Only the attribute JSON is restored. The label, icon and style fields
                        // set by AtualizarDadosEntidade keep their new values.
                        if (!string.IsNullOrEmpty(this.strAtributosAoAbrir))
                        {
                            this.EntidadeVisual.Entidade.SetJAtributos(
                                JObject.Parse(this.strAtributosAoAbrir), true);
                        }

                        return;
                    }

                    // An IdBanco of 0 skips the save here, and so does JSON text identical to the
                    // snapshot.
                    if (this.EntidadeVisual.Entidade.IdBanco != 0 &&
                        this.EntidadeVisual.Entidade.GetJAtributos().ToString() != this.strAtributosAoAbrir)
                    {
                        EntidadeBO.Alterar(this.EntidadeVisual.Entidade, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos,
                            App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    }

                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// LostFocus is a bubbling routed event, so a handler on a file, photo or fingerprint panel
        /// also runs when a control inside the panel loses focus.
        /// </summary>
        private void Atributo_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                AtualizarContagemDeAtributosPreenchidos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #region [ Etiqueta ]

        /// <summary>
        /// Double-clicking a field inserts "{display name}" at the current caret of the normal
        /// label editor, then moves focus back to the editor so the user can keep typing there.
        /// </summary>
        private void listaDeCampos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListBox listaDeCampos = sender as ListBox;

                if (listaDeCampos != null)
                {
                    Label votacao = listaDeCampos.SelectedItem as Label;

                    if (votacao != null)
                    {
                        rtbComposicaoEtiqueta.CaretPosition.InsertTextInRun("{" + votacao.Content.ToString() + "}");
                    }
                }

                rtbComposicaoEtiqueta.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fires when a field label in the event-box list captures the mouse, through
        /// label_MouseDown and the bubbling capture event. It moves the caret of the event-box
        /// editor back to where the last drop happened.
        /// </summary>
        private void listaDeCamposCaixaDeEvento_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.posicaoDropCaixaDeEvento != null)
                {
                    rtbComposicaoEtiquetaCaixaDeEvento.Focus();
                    rtbComposicaoEtiquetaCaixaDeEvento.CaretPosition = this.posicaoDropCaixaDeEvento;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same as listaDeCampos_MouseDoubleClick, but inserts into the event-box label editor.
        /// </summary>
        private void listaDeCamposCaixaDeEvento_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListBox listaDeCampos = sender as ListBox;

                if (listaDeCampos != null)
                {
                    Label votacao = listaDeCampos.SelectedItem as Label;

                    if (votacao != null)
                    {
                        rtbComposicaoEtiquetaCaixaDeEvento.CaretPosition.InsertTextInRun("{" + votacao.Content.ToString() + "}");
                    }
                }

                rtbComposicaoEtiquetaCaixaDeEvento.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fires when a label in the normal field list captures the mouse. That capture comes from
        /// label_MouseDown and bubbles up to the list.
        /// </summary>
        private void listaDeCampos_GotMouseCapture(object sender, MouseEventArgs e)
        {
            try
            {
                // pegamos o ponto do drop na lista
                if (this.posicaoDrop != null)
                {
                    // se o local nao estiver visivel, damos Focus no editbox,
                    // para faze-lo aparecer
                    rtbComposicaoEtiqueta.Focus();
                    rtbComposicaoEtiqueta.CaretPosition = this.posicaoDrop;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Stores the editor's caret at the moment of the drop, before the dropped text is
        /// inserted. Because the dropped flag is shared with the event-box editor, the one-in-two
        /// suppression counts drops on both editors together.
        /// </summary>
        private void rtbComposicaoEtiqueta_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                RichTextBox rtb = sender as RichTextBox;
                if (rtb != null)
                {
                    // guardamos o ponto do drop
                    this.posicaoDrop = rtb.CaretPosition;
                }

                // chamaremos duas rotinas de OnDrop, precisamos, passar
                // somente na primeira, caso contrario, o drop se da
                // duas vezes. Controlamos isso com este objeto
                if (!dropped)
                {
                    dropped = true;
                }
                else
                {
                    e.Handled = true;
                    dropped = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// DoDragDrop does not return until the drag ends. The data is "{display name}" as a
        /// string, offered as a copy, and the window is the drag source. A sender that is not a
        /// Label makes label null, and the resulting exception is reported by the catch.
        /// </summary>
        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // se o botao esquerdo esta apertado...
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Label label = sender as Label;

                    // inicia o Drag-Drop
                    DragDrop.DoDragDrop(this, "{" + label.Content.ToString() + "}", DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Releases the capture taken in label_MouseDown, so a click without a drag does not leave
        /// the mouse captured.
        /// </summary>
        private void label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // se o controle está com captura, libera ela
                if (((UIElement)sender).IsMouseCaptured)
                {
                    Mouse.Capture(null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checks whether the window holds the capture, not the label, before capturing on the
        /// label. That capture raises GotMouseCapture on the surrounding list, which restores the
        /// caret to the last drop position.
        /// </summary>
        private void label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label label = sender as Label;

                // se o controle nao esta com captura, captura ela
                if (!this.IsMouseCaptured)
                {
                    label.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void rtbComposicaoEtiquetaCaixaDeEvento_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                RichTextBox rtb = sender as RichTextBox;
                if (rtb != null)
                {
                    // guardamos o ponto do drop
                    this.posicaoDropCaixaDeEvento = rtb.CaretPosition;
                }

                // chamaremos duas rotinas de OnDrop, precisamos, passar
                // somente na primeira, caso contrario, o drop se da
                // duas vezes. Controlamos isso com este objeto
                if (!dropped)
                {
                    dropped = true;
                }
                else
                {
                    e.Handled = true;
                    dropped = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event-box copy of label_MouseMove: starts a copy drag of "{display name}" while the left
        /// button is held.
        /// </summary>
        private void labelCaixaDeEvento_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // se o botao esquerdo esta apertado...
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Label label = sender as Label;

                    // inicia o Drag-Drop
                    DragDrop.DoDragDrop(this, "{" + label.Content.ToString() + "}", DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event-box copy of label_MouseUp.
        /// </summary>
        private void labelCaixaDeEvento_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // se o controle está com captura, libera ela
                if (((UIElement)sender).IsMouseCaptured)
                {
                    Mouse.Capture(null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event-box copy of label_MouseDown.
        /// </summary>
        private void labelCaixaDeEvento_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label label = sender as Label;

                // se o controle nao esta com captura, captura ela
                if (!this.IsMouseCaptured)
                {
                    label.CaptureMouse();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        /// <summary>
        /// Adds a title in front of each field placeholder, skipping a field whose titled form
        /// already appears anywhere in the text. For example, "{Nome} - {Idade}" becomes "Nome:
        /// {Nome} - Idade: {Idade}". If "Nome: {Nome}" is present once, another bare "{Nome}"
        /// elsewhere stays bare. The whole editor is replaced, so any formatting is lost.
        /// </summary>
        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                string textoEtiqueta = this.RetornarTextoFormatacaoEtiquetas();
                
                foreach (string campo in this.ListarAtributosVisiveis().Values)
                {
                    // só troca se ela não tiver o nome do campo antes
                    if (!textoEtiqueta.Contains(campo + ": {" + campo + "}"))
                    {
                        textoEtiqueta = textoEtiqueta.Replace("{" + campo + "}", campo + ": {" + campo + "}");
                    }
                }

                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = textoEtiqueta;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes titles by turning every "Name: {Name}" back into "{Name}" for each visible
        /// attribute's display name.
        /// </summary>
        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                string textoEtiqueta = this.RetornarTextoFormatacaoEtiquetas();

                foreach (string campo in ListarAtributosVisiveis().Values)
                {
                    textoEtiqueta = textoEtiqueta.Replace(campo + ": {" + campo + "}", "{" + campo + "}");
                }

                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = textoEtiqueta;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event-box version of cbMostrarTitulos_Checked, working on the event-box label editor.
        /// </summary>
        private void cbMostrarTitulosCaixaDeEvento_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                string textoEtiqueta = this.RetornarTextoFormatacaoEtiquetasCaixaDeEvento();

                foreach (string campo in this.ListarAtributosVisiveis().Values)
                {
                    // só troca se ela não tiver o nome do campo antes
                    if (!textoEtiqueta.Contains(campo + ": {" + campo + "}"))
                    {
                        textoEtiqueta = textoEtiqueta.Replace("{" + campo + "}", campo + ": {" + campo + "}");
                    }
                }

                this.rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                this.rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text = textoEtiqueta;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Event-box version of cbMostrarTitulos_Unchecked.
        /// </summary>
        private void cbMostrarTitulosCaixaDeEvento_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                string textoEtiqueta = this.RetornarTextoFormatacaoEtiquetasCaixaDeEvento();

                foreach (string campo in ListarAtributosVisiveis().Values)
                {
                    textoEtiqueta = textoEtiqueta.Replace(campo + ": {" + campo + "}", "{" + campo + "}");
                }

                this.rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                this.rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text = textoEtiqueta;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The titles box is cleared first, and any Unchecked rewrite it causes is then replaced by
        /// the model's default label text.
        /// </summary>
        private void UsarEtiquetaPadrao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.cbMostrarTitulos.IsChecked = false;

                this.rtbComposicaoEtiqueta.SelectAll();
                this.rtbComposicaoEtiqueta.Selection.Text = this.EntidadeModelo.EtiquetaPadrao;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Resets the event-box editor to EtiquetaPadrao, not to EtiquetaCentralCaixaDeEvento, and
        /// selects the model's default upper and lower labels again.
        /// </summary>
        private void UsarEtiquetaPadraoCaixaDeEvento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.cbMostrarTitulosCaixaDeEvento.IsChecked = false;

                this.rtbComposicaoEtiquetaCaixaDeEvento.SelectAll();
                this.rtbComposicaoEtiquetaCaixaDeEvento.Selection.Text = this.EntidadeModelo.EtiquetaPadrao;

                cbEtiquetaSuperior.SelectedItem = this.EntidadeModelo.EtiquetaSuperiorCaixaDeEvento;
                cbEtiquetaInferior.SelectedItem = this.EntidadeModelo.EtiquetaInferiorCaixaDeEvento;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the icon picker modally. On a true result it maps the chosen name's suffix to a
        /// style index in the same way as the constructor, then shows the icon and stores its name
        /// in Tag. The entity's Icone is changed straight away, not on Confirm. The Source is
        /// cleared before SelectedIndex changes, so cbTipoIcone_SelectionChanged, which only acts
        /// when a Source is set, does not overwrite the chosen icon.
        /// </summary>
        private void btnTrocarIcone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IconesAdicionar tela = new IconesAdicionar();
                tela.Owner = this;
                tela.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                tela.EntidadeSelecionada = EntidadeModelo;
                tela.ShowDialog();
                if (tela.DialogResult == true)
                {
                    imgIconeAtual.Source = null;

                    if (tela.IconeSelecionado.EndsWith("_3D.png"))
                    {
                        cbTipoIcone.SelectedIndex = 0;
                    }
                    else if (tela.IconeSelecionado.EndsWith("_2D.png"))
                    {
                        cbTipoIcone.SelectedIndex = 1;
                    }
                    else if (tela.IconeSelecionado.EndsWith("_Mono.png"))
                    {
                        cbTipoIcone.SelectedIndex = 2;
                    }
                    else if (tela.IconeSelecionado.EndsWith("_Line.png"))
                    {
                        cbTipoIcone.SelectedIndex = 3;
                    }
                    else
                    {
                        cbTipoIcone.SelectedIndex = 0;
                    }

                    imgIconeAtual.Source = IconeHelper.GetIcone(tela.IconeSelecionado, this.EntidadeVisual.CorIcone);
                    imgIconeAtual.Tag = tela.IconeSelecionado;
                    tbIcone.Text = Lang.Icons(tela.IconeSelecionado);

                    this.EntidadeVisual.Entidade.Icone = tela.IconeSelecionado;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Lets the user pick one image file. It loads all its bytes, sized from FileInfo.Length,
        /// into a new display-image Arquivo together with its full name, short name and extension,
        /// then refreshes the 100 by 100 thumbnail. The entity is changed straight away, so Cancel
        /// does not undo this.
        /// </summary>
        private void btnTrocarImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog
                {
                    Filter = Lang.Label("Arquivos_de_Imagem") + "|*.jpg; *.jpeg; *.gif; *.tiff; *.png; *.bmp",
                    DefaultExt = ".jpg",
                    Multiselect = false
                };

                if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // salva informações no objeto arquivo e depois atribui ele no atributo
                    this.EntidadeVisual.Entidade.ImagemExibicao = new Entities.Arquivo();
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(openFileDialog1.FileName);

                    using (System.IO.FileStream fs = new System.IO.FileStream(openFileDialog1.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        byte[] data = new byte[fileInfo.Length];
                        fs.Read(data, 0, (int)fileInfo.Length);

                        this.EntidadeVisual.Entidade.ImagemExibicao.Binario = data;
                        this.EntidadeVisual.Entidade.ImagemExibicao.NomeArquivoCompleto = fileInfo.FullName;
                        this.EntidadeVisual.Entidade.ImagemExibicao.NomeArquivo = fileInfo.Name;
                        this.EntidadeVisual.Entidade.ImagemExibicao.Extensao = fileInfo.Extension;
                    }

                    imgImagemExibicao.Source = null;
                    imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(this.EntidadeVisual.Entidade.ImagemExibicao.Binario, 100, 100);
                    tbImagem.Text = this.EntidadeVisual.Entidade.ImagemExibicao.NomeArquivo;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Changes the icon to the same icon in the selected style, starting from the entity's
        /// current Icone. Only the monochrome and outline styles (indexes 2 and 3) are drawn with
        /// the entity's icon colour; 3D and 2D get a null brush. It does nothing while no icon
        /// image is shown, which btnTrocarIcone_Click relies on. The new name goes into Tag for
        /// AtualizarDadosEntidade.
        /// </summary>
        private void cbTipoIcone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.imgIconeAtual.Source != null)
                {
                    this.imgIconeAtual.Source = null;
                    string nomeIcone = string.Empty;
                    Brush corIcone = null;

                    switch (cbTipoIcone.SelectedIndex)
                    {
                        case 0:
                            nomeIcone = IconeHelper.GetIconeDeOutroEstilo(this.EntidadeVisual.Entidade.Icone, EstiloIcone.Perspectiva);
                            break;
                        case 1:
                            nomeIcone = IconeHelper.GetIconeDeOutroEstilo(this.EntidadeVisual.Entidade.Icone, EstiloIcone.Plano);
                            break;
                        case 2:
                            nomeIcone = IconeHelper.GetIconeDeOutroEstilo(this.EntidadeVisual.Entidade.Icone, EstiloIcone.Monocromatico);
                            corIcone = this.EntidadeVisual.CorIcone;
                            break;
                        case 3:
                            nomeIcone = IconeHelper.GetIconeDeOutroEstilo(this.EntidadeVisual.Entidade.Icone, EstiloIcone.Outline);
                            corIcone = this.EntidadeVisual.CorIcone;
                            break;
                    }

                    this.imgIconeAtual.Source = IconeHelper.GetIcone(nomeIcone, corIcone);
                    this.imgIconeAtual.Tag = nomeIcone;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        #region [ Editando ]

        /// <summary>
        /// The legend is shown only on the first tab (index 0) and hidden, keeping its space, on
        /// every other tab.
        /// </summary>
        private void tbEditar_SelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (this.tbEditar.SelectedIndex != 0)
                {
                    stkLegenda.Visibility = Visibility.Hidden;
                }
                else
                {
                    stkLegenda.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Flips to the back face to show linked entities. The flipper is moved up by 30 units, the
        /// title bar height, so the back face starts level with the title bar. When there are no
        /// linked entities it shows a message instead of the grid. The other two back-face views
        /// are hidden.
        /// </summary>
        private void btnEntidadeLigadas_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                this.flipper.IsFlipped = true;
                this.TitleBarHeight = 30;
                this.flipper.Margin = new Thickness(0, -30, 0, 0);
                this.tbTituloBack.Text = Lang.Label("Entidades_Ligadas");

                if (this.EntidadesLigadas.Count == 0)
                {
                    this.tbDadosVazios.Visibility = Visibility.Visible;
                    this.dgEntidadesLigadas.Visibility = Visibility.Collapsed;
                    this.tbDadosVazios.Text = Lang.Message("A_entidade_nao_esta_ligada_a_outras_entidades.");
                }
                else
                {
                    this.tbDadosVazios.Visibility = Visibility.Collapsed;
                    this.dgEntidadesLigadas.Visibility = Visibility.Visible;
                }

                this.gridVisualizarDados.Visibility = Visibility.Collapsed;
                this.gridVisualizarLigacoes.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Whether the list is empty is decided from every visual link, not only the Multipla ones.
        /// For example, an entity whose only link is not Multipla gets the links grid with no rows,
        /// not the empty message.
        /// </summary>
        private void btnLigacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.flipper.IsFlipped = true;
                this.TitleBarHeight = 30;
                this.flipper.Margin = new Thickness(0, -30, 0, 0);
                this.tbTituloBack.Text = Lang.Label("Ligacoes_da_Entidade");

                if (this.EntidadeVisual.LigacoesVisuais.Count == 0)
                {
                    this.gridVisualizarLigacoes.Visibility = Visibility.Collapsed;

                    this.tbDadosVazios.Visibility = Visibility.Visible;
                    this.tbDadosVazios.Text = Lang.Message("A_entidade_nao_possui_ligacoes.");
                }
                else
                {
                    this.tbDadosVazios.Visibility = Visibility.Collapsed;
                    this.gridVisualizarLigacoes.Visibility = Visibility.Visible;
                }

                this.dgEntidadesLigadas.Visibility = Visibility.Collapsed;
                this.gridVisualizarDados.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Flips to the attribute summary and rebuilds it from the current editor values each time,
        /// so unsaved edits are included.
        /// </summary>
        private void btnAtributosPreenchidos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.flipper.IsFlipped = true;
                this.TitleBarHeight = 30;
                this.flipper.Margin = new Thickness(0, -30, 0, 0);
                this.tbTituloBack.Text = Lang.Label("Atributos_Preenchidos");

                this.tbDadosVazios.Visibility = Visibility.Collapsed;
                this.dgEntidadesLigadas.Visibility = Visibility.Collapsed;
                this.gridVisualizarLigacoes.Visibility = Visibility.Collapsed;
                this.gridVisualizarDados.Visibility = Visibility.Visible;

                PreencherVisualizacaoDosDadosPreenchidos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region [ Voltar ]

        /// <summary>
        /// Flips back to the edit face. OnKeyDown also calls this for the Escape key.
        /// </summary>
        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.flipper.IsFlipped = false;
                this.TitleBarHeight = 30;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region [ Dados Preenchido ]

        /// <summary>
        /// Does not rebuild while the window is still loading, for example while the check box's
        /// first state is applied, when the summary is not yet needed.
        /// </summary>
        private void cbMostrarVazios_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsLoaded)
                {
                    this.PreencherVisualizacaoDosDadosPreenchidos();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region [ Ligacoes ]

        /// <summary>
        /// Picks the filter by the clicked button's Name, and any unknown name shows all links.
        /// ItemsSource is set to null first so that giving back the same Ligacoes list still
        /// refreshes the view. The other filters bind to new lists.
        /// </summary>
        private void btnFiltrarLigacaoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (((Button)sender).Name)
                {
                    case "btnFiltrarLigacaoesTodas":
                    default:
                        lvLigacoes.ItemsSource = null;
                        lvLigacoes.ItemsSource = this.Ligacoes;
                        break;
                    case "btnFiltrarLigacaoesSemDirecao":
                        lvLigacoes.ItemsSource = null;
                        lvLigacoes.ItemsSource = this.Ligacoes.Where(lig => lig.Direcao == "-").ToList();
                        break;
                    case "btnFiltrarLigacaoesEntrada":
                        lvLigacoes.ItemsSource = null;
                        lvLigacoes.ItemsSource = this.Ligacoes.Where(lig => lig.Direcao == "<-").ToList();
                        break;
                    case "btnFiltrarLigacaoesSaida":
                        lvLigacoes.ItemsSource = null;
                        lvLigacoes.ItemsSource = this.Ligacoes.Where(lig => lig.Direcao == "->").ToList();
                        break;
                    case "btnFiltrarLigacaoesBidirecional":
                        lvLigacoes.ItemsSource = null;
                        lvLigacoes.ItemsSource = this.Ligacoes.Where(lig => lig.Direcao == "<->").ToList();
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #endregion

        #region[ Teclado ]

        /// <summary>
        /// Escape on the back face returns to the edit face and is not passed to the base class.
        /// Every other key, and Escape on the front face, goes to the normal handling.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Escape && this.flipper.IsFlipped)
                {
                    btnVoltar_Click(this, null);
                }
                else
                {
                    base.OnKeyDown(e);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region [ Imagem de Exibicao ]

        /// <summary>
        /// Writes the display image to a temporary file with a .jpg extension, whatever the image's
        /// real format, and opens it with the shell's default program for that extension.
        /// </summary>
        private void menuAbrirImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.EntidadeVisual.Entidade.ImagemExibicao != null)
                {
                    string file = Path.ChangeExtension(Path.GetTempFileName(), "jpg");
                    File.WriteAllBytes(file, this.EntidadeVisual.Entidade.ImagemExibicao.Binario);
                    Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK,
                    MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Offers the stored name and extension as defaults, with a filter built from the
        /// extension, and overwrites the chosen file (FileMode.Create) with the image bytes. The
        /// stream is closed in the finally block and again when the using block disposes it.
        /// </summary>
        private void menuSalvarImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.EntidadeVisual.Entidade.ImagemExibicao != null)
                {
                    // https://msdn.microsoft.com/pt-br/library/microsoft.win32.savefiledialog(v=vs.110).aspx
                    System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog
                    {
                        FileName = this.EntidadeVisual.Entidade.ImagemExibicao.NomeArquivo,
                        DefaultExt = this.EntidadeVisual.Entidade.ImagemExibicao.Extensao
                    };
                    saveFileDialog1.Filter = StringHelper.GetTextoFiltroDeExtensao(saveFileDialog1.DefaultExt);

                    if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Save  the file
                        // https://msdn.microsoft.com/en-us/library/system.io.filestream(v=vs.110).aspx
                        using (System.IO.FileStream fs = new System.IO.FileStream(saveFileDialog1.FileName,
                            System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
                        {
                            try
                            {
                                int length = this.EntidadeVisual.Entidade.ImagemExibicao.Binario.Length;
                                fs.Write(this.EntidadeVisual.Entidade.ImagemExibicao.Binario, 0, length);
                            }
                            finally
                            {
                                fs.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK,
                    MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes the display image from the entity immediately and clears the thumbnail and name.
        /// Cancel does not bring it back.
        /// </summary>
        private void menuExcluirImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.EntidadeVisual.Entidade.ImagemExibicao = null;
                this.imgImagemExibicao.Source = null;
                this.tbImagem.Text = "";
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region[ Outros ]

        /// <summary>
        /// Once the window has loaded, focus goes to the first specific-attribute editor. When the
        /// entity has no visible specific attributes, nothing gets focus.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.spAtributosEspecificos.Children.OfType<UIElement>().FirstOrDefault()?.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #endregion
    }
}
