/*
 * Handles mouse input on the GMap.NET map view and the ribbon commands of the map window. The
 * commands cover new, open and save to file or database, image export, clearing, adding layers,
 * switching tile providers, sending data to other tools and restyling selected pins. The mouse
 * handlers work together through the cursor: a drag sets it to Hand, and the button handlers
 * branch on it. Layer commands keep the tvCamadas tree, the lstCamadas or lstErbs lists and the
 * MapaAlterado flag in step. Apart from the drag handler, each handler catches any exception and
 * shows its message in CbMessageBox instead of letting it escape.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using MaterialDesignThemes.Wpf;
using MetadataExtractor;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class MapaMain : ChromelessWindow
    {
        #region EVENTOS DO MAP VIEW

        private void MapView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // MapView_OnMapDrag sets the cursor to Hand, so Arrow here means the button went
                // up without that drag switch. The click is then passed to MapMouseLeftButtonUp
                // with map dragging turned off; otherwise dragging is turned back on.
                if (mapView.Cursor == Cursors.Arrow)
                {
                    mapView.CanDragMap = false;
                    MapMouseLeftButtonUp();
                }
                else
                    mapView.CanDragMap = true;

                // On every left release, whether a click or a drag, any focused marker loses its
                // highlight: its ellipse goes back to a gray stroke of thickness 1 and the focus
                // reference is cleared. The cast requires the focused marker's Shape to be a
                // UCMarcador.
                if(MarcadorFocado != null)
                {
                    ((UCMarcador)MarcadorFocado.Shape).elipse.Stroke = System.Windows.Media.Brushes.Gray;
                    ((UCMarcador)MarcadorFocado.Shape).elipse.StrokeThickness = 1;
                    MarcadorFocado = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MapView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With the Hand cursor and teclaAlt set, a right press clears the selected area
                // and makes the selection pen and fill invisible while the button is down.
                if (mapView.Cursor == Cursors.Hand)
                    if (teclaAlt)
                    {
                        var brush = "#FF999999";
                        mapView.SelectedArea = RectLatLng.Empty;
                        mapView.SelectionPen.Thickness = 0;
                        mapView.SelectionPen.Brush = ImagemHelper.GetBrushFromHex(brush);
                        // Swapping the alpha byte turns "#FF999999" into "#00999999", the same
                        // gray at zero opacity; only the leading "#FF" matches, since no other
                        // part of the string contains "#".
                        mapView.SelectedAreaFill = ImagemHelper.GetBrushFromHex(brush.Replace("#FF", "#00"));
                    }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MapView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // On right release under the same Hand and teclaAlt condition, the visible
                // selection style is restored and SelectedArea is reset to empty.
                if (mapView.Cursor == Cursors.Hand)
                    if (teclaAlt)
                    {
                        var brush = "#FF999999";
                        mapView.SelectionPen.Thickness = 0.5;
                        mapView.SelectionPen.Brush = ImagemHelper.GetBrushFromHex(brush);
                        // Alpha 0x59 is 89 of 255, so the fill is the same gray at about 35%
                        // opacity, under a gray border 0.5 thick.
                        mapView.SelectedAreaFill = ImagemHelper.GetBrushFromHex(brush.Replace("#FF", "#59"));
                        mapView.SelectedArea = RectLatLng.Empty;
                    }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MapView_OnMapDrag()
        {
            // Setting Hand here is what the mouse-up and right-button handlers test to tell a drag
            // apart from a plain click.
            mapView.Cursor = Cursors.Hand;
        }

        #endregion EVENTOS DO MAP VIEW

        #region EVENTOS DO CASEBOARD

        private void btnNovo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // When ValidarAlteracoesPendentes returns false the current map is left untouched
                // and nothing is cleared.
                if (!ValidarAlteracoesPendentes())
                    return;

                LimparMapa();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrirArquivo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AbrirMapa();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarArquivo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SalvarMapa();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarArquivoComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With no file name recorded from an earlier save or import, save-as falls back to
                // the plain save path.
                if (string.IsNullOrEmpty(NomeDoArquivoImportadorSalvo))
                    SalvarMapa();
                else
                    SalvarMapaComo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrirDoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The login check and the pending-changes check both run before the picker opens,
                // so failing either one shows no dialog and changes nothing.
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!ValidarAlteracoesPendentes())
                    return;

                var explorador = new ExploradorCaseboard(Ferramenta.Mapa, true, true)
                {
                    TituloJanela = Lang.Label("Abrir"),
                    Owner = this
                };
                // ArquivoMapa is set to null before LimparMapa and assigned only after it, so the
                // clear runs with no record attached and AbrirDoBanco then loads the record the
                // picker returned. Cancelling the picker keeps the current map and record.
                if (explorador.ShowDialog() == true)
                {
                    ArquivoMapa = null;
                    LimparMapa();
                    ArquivoMapa = explorador.ArquivoSelecionado;

                    AbrirDoBanco();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarNoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same call that the database save-as command makes when no record is loaded yet.
                SalvarMapaNoBanco();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarComoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // With no database record loaded, this is a first save. Either way the called
                // method marks the map as unchanged only when it saved, so a cancelled dialog
                // leaves the edits pending for ValidarAlteracoesPendentes.
                if (ArquivoMapa == null)
                    SalvarMapaNoBanco();
                else
                    SalvarComoBanco();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExportarImagem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Renders the current map view and stamps it through InserirMarcaDagua before the
                // save dialog opens, so cancelling the dialog discards work already done.
                var img = mapView.ToImageSource();

                var encoder = new PngBitmapEncoder();

                // The as conversion yields null when the rendered source isn't a BitmapSource. A
                // null result from InserirMarcaDagua leaves the encoder with no frame, and WPF
                // then throws on Save, which the catch reports.
                var result = img as BitmapSource;
                var imagemComMarcaDagua = InserirMarcaDagua(result);
                if (imagemComMarcaDagua != null)
                    encoder.Frames.Add(BitmapFrame.Create(imagemComMarcaDagua));

                // Every filter entry gets the same PNG encoder; the entry picked only decides the
                // extension added to the file name.
                var saveFileDialog = new SaveFileDialog
                {
                    FileName = "Caseboard Mapa",
                    DefaultExt = ".png",
                    Filter = "PNG Image|*.png|JPeg Image|*.jpg|Bitmap Image|*.bmp|Gif Image|*.gif",
                    AddExtension = true,
                    InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures)
                };

                if (saveFileDialog.ShowDialog() != true)
                    return;

                using (var stream = File.OpenWrite(saveFileDialog.FileName))
                    encoder.Save(stream);

                CbMessageBox.Show(Lang.Message("Imagem_salva_com_sucesso"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnImagemParaAreaDeTransferencia_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var img = mapView.ToImageSource();
                // Copies the same watermarked rendering to the clipboard without writing a file;
                // the as conversion gives null when the source isn't a BitmapSource.
                Clipboard.SetImage(InserirMarcaDagua((object)img as BitmapSource));

                CbMessageBox.Show(Lang.Message("Imagem_copiada_para_a_area_de_transferencia"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnLimparMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var retorno = CbMessageBox.Show(Lang.Message("Realmente_deseja_limpar_o_mapa"), Lang.Label("Mapa"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                // Only a Yes answer clears the map. MapaAlterado is then reset, so an emptied map
                // is not counted as having unsaved edits.
                if (retorno == MessageBoxResult.Yes)
                {
                    LimparMapa();
                    MapaAlterado = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarCamada_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                InserirCamada inserirCamada;
                // The InserirCamada dialog receives the existing layers only when there are any.
                // Its owner is this window's own Owner, not the map window.
                if (lstCamadas.Count > 0)
                    inserirCamada = new InserirCamada(null, lstCamadas);
                else
                    inserirCamada = new InserirCamada();
                inserirCamada.Owner = Owner;
                inserirCamada.ShowDialog();

                // DialogResult is read after ShowDialog returns, and only an accepted dialog adds
                // anything.
                if (inserirCamada.DialogResult == true)
                {
                    var tvItem = CriarTvItemCamada(inserirCamada.novaCamada, inserirCamada.cbTipo.SelectedIndex);
                    // The path check compares against the localized label, so it matches only when
                    // the dialog stored TipoCamada as the same Lang.Label text. A path layer gets
                    // a child item for total distance and time before it joins the tree.
                    if (inserirCamada.novaCamada.TipoCamada == Lang.Label("Caminho"))
                        InsereTvItemDeDistanciaETempoTotalNaCamadaDeCaminho(tvItem);

                    // The tree item and lstCamadas are appended together, so the two keep the same
                    // order.
                    tvCamadas.Items.Add(tvItem);
                    lstCamadas.Add(inserirCamada.novaCamada);
                    MapaAlterado = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarCamadaCidade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CamadaCidade camadaCidade;
                if (lstCamadas.Count > 0)
                    camadaCidade = new CamadaCidade(null, lstCamadas);
                else
                    camadaCidade = new CamadaCidade();
                camadaCidade.Owner = Owner;
                camadaCidade.ShowDialog();

                if (camadaCidade.DialogResult == true)
                {
                    // The city's outline rings come from GetPontosCidade by ID and are drawn by
                    // CriarPoligonoCidade before the tree entry is built.
                    var pontosCidade = GetPontosCidade(camadaCidade.novaCidade.ID);
                    CriarPoligonoCidade(camadaCidade.novaCidade.ID, camadaCidade.novaCamada, pontosCidade);

                    var tvItem = new TreeViewItem();
                    tvItem.Header = new UCCamada(camadaCidade.novaCamada.Nome, "Mapa_Camada_Cidade", camadaCidade.novaCamada, this);
                    // The layer object travels in Tag, so code handling the tree item can reach
                    // the layer directly.
                    tvItem.Tag = camadaCidade.novaCamada;
                    tvCamadas.Items.Add(tvItem);

                    lstCamadas.Add(camadaCidade.novaCamada);

                    // Centering catches its own errors, so a failure there still leaves the layer
                    // added and MapaAlterado set on the next line.
                    CentralizaPonteiroDoMouseNaCidadeCriada(pontosCidade);
                    MapaAlterado = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Centers the map on the city's largest ring, judged by point count; the strict comparison
        /// keeps the first ring on ties. The center is the midpoint of that ring's bounding box:
        /// latitudes -23.7 to -23.3 and longitudes -46.8 to -46.4 give (-23.5, -46.6). Zoom is
        /// fixed at 9.
        /// </summary>
        private void CentralizaPonteiroDoMouseNaCidadeCriada(List<List<PointLatLng>> pontosCidade)
        {
            try
            {
                var maiorPontoDoPoligono = new List<PointLatLng>();
                foreach (var pontos in pontosCidade)
                {
                    if (pontos.Count > maiorPontoDoPoligono.Count)
                        maiorPontoDoPoligono = pontos;
                }

                // With no rings, or only empty ones, the chosen list is empty, Min throws
                // InvalidOperationException, and the catch shows its message without moving the
                // map.
                double latMinima = maiorPontoDoPoligono.Select(x => x.Lat).Min();
                double latMaxima = maiorPontoDoPoligono.Select(x => x.Lat).Max();
                double lngMinima = maiorPontoDoPoligono.Select(x => x.Lng).Min();
                double lngMaxima = maiorPontoDoPoligono.Select(x => x.Lng).Max();

                mapView.Position = new PointLatLng((latMinima + latMaxima) / 2, (lngMinima + lngMaxima) / 2);
                mapView.Zoom = 9;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarCamadaERB_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CamadaERB camadaERB;
                // The CamadaERB dialog gets lstErbs when lstCamadas has entries and null
                // otherwise, plus this window; its owner is this window's Owner.
                if (this.lstCamadas.Count > 0)
                    camadaERB = new CamadaERB(lstErbs, null, this);
                else
                    camadaERB = new CamadaERB(null, null, this);

                camadaERB.Owner = this.Owner ;
                camadaERB.ShowDialog();

                if (camadaERB.DialogResult == true)
                {
                    var tvItem = new TreeViewItem();
                    tvItem.Header = new UCCamadaERB(camadaERB.novaERB.Nome, this, camadaERB.novaERB);
                    tvItem.Tag = camadaERB.novaERB;
                    tvCamadas.Items.Add(tvItem);

                    // ERB layers go into lstErbs, not lstCamadas, while sharing the tvCamadas tree
                    // with the other layers.
                    this.lstErbs.Add(camadaERB.novaERB);

                    // Requires the new ERB to have at least one marker; the map jumps to the first
                    // one at zoom 14.
                    mapView.Position = camadaERB.novaERB.MarcadoresERB[0].Position;
                    mapView.Zoom = 14;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnPesquisaEmArea_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                // Only sets btnPesquisaAreaPressed and asks the user to pick an area; no search
                // runs in this handler. A user who is not logged in leaves the flag untouched.
                btnPesquisaAreaPressed = true;
                CbMessageBox.Show(Lang.Message("Selecione_a_area_que_deseja_realizar_a_pesquisa"), MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBing_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The nine provider buttons differ only in the fixed name string passed to
                // MudaTipoMapa.
                MudaTipoMapa("BingMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBing_Satelite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MudaTipoMapa("BingSatelliteMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBing_Hibrido_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MudaTipoMapa("BingHybridMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnGoogle_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MudaTipoMapa("GoogleMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnGoogle_Satelite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MudaTipoMapa("GoogleSatelliteMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnGoogle_Hibrido_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MudaTipoMapa("GoogleHybridMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnHere_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MudaTipoMapa("HereMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnHere_Satelite_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MudaTipoMapa("HereSatelliteMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnHere_Hibrido_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MudaTipoMapa("HereHybridMap");
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarParaAnalise_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The send buttons differ only in the Ferramenta value given to EnviarDadosPara;
                // Ferramenta.Mapa sends the data to a new map.
                EnviarDadosPara(Ferramenta.AnaliseDeVinculos);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarParaGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarDadosPara(Ferramenta.Grafico);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarNovoMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarDadosPara(Ferramenta.Mapa);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarDadosPara(Ferramenta.PadroesTemporais);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarParaConjunto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarDadosPara(Ferramenta.Conjuntos);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCheckin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarDadosPara(_solrezo.Caseboard.Entities.Ferramenta.RedesSociais);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCheckinBancoTemporario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarDadosPara(_solrezo.Caseboard.Entities.Ferramenta.BancoTemporario);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCheckinColab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarDadosPara(_solrezo.Caseboard.Entities.Ferramenta.Colab);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one reports errors with the shorter CbMessageBox
                // overload, without the map title or the OK button arguments.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void SldTamanhoPin_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Nothing is resized and the size label stays unchanged when no pins are selected.
                if (pinsSelecionados.Count <= 0)
                    return;

                var slider = (System.Windows.Controls.Slider)sender;
                if (slider == null)
                    return;

                // The label shows the raw slider factor with an x suffix, for example 1.5x.
                ucFormatarMarcador.txtTamanhoPin.Text = $"{slider.Value.ToString()}x";

                var valor = slider.Value;
                var tamanhoPonteiro = 30d;

                // The base size is 30 times the factor, so 1.25 gives 37.5. The cases compare
                // doubles exactly, so a slider value outside these seven keeps the default size of
                // 30.
                switch (valor)
                {
                    case 0.5:
                        tamanhoPonteiro = 15;
                        break;

                    case 0.75:
                        tamanhoPonteiro = 22.5;
                        break;
                    
                    case 1:
                        tamanhoPonteiro = 30;
                        break;

                    case 1.25:
                        tamanhoPonteiro = 37.5;
                        break;

                    case 1.5:
                        tamanhoPonteiro = 45;
                        break;

                    case 1.75:
                        tamanhoPonteiro = 52.5;
                        break;

                    case 2:
                        tamanhoPonteiro = 60;
                        break;
                }

                foreach (GMapMarker pinSelecionado in pinsSelecionados)
                {
                    // The margin shifts the pin left by half its scaled base width and up by its
                    // full scaled height, which puts its bottom center on the marker point. With
                    // factor 1.5, left is -22.5 and top is -45.
                    var valorLeft = (30 * valor / 2) * -1;
                    var valorTop = (30 * valor) * -1;

                    var diferencaDeAltura = (((UCPin)pinSelecionado.Shape).stkPin.ActualHeight - tamanhoPonteiro) / 2;
                    // Only a stack taller than the pin moves it higher. With stkPin 55 tall and a
                    // size of 45, the difference (55 - 45) / 2 = 5 makes top -50; a shorter stack
                    // leaves top as it is.
                    if (diferencaDeAltura > 0)
                        valorTop -= diferencaDeAltura;

                    Thickness novaMargem = new Thickness(valorLeft, valorTop, 0, 0);

                    ((UCPin)pinSelecionado.Shape).grdPin.Height = tamanhoPonteiro;
                    ((UCPin)pinSelecionado.Shape).grdPin.Width = tamanhoPonteiro;
                    ((UCPin)pinSelecionado.Shape).grdPrincipalPin.Margin = novaMargem;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CppCorMarcador_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
        {
            try
            {
                var cppCorMarcador = (ColorPickerPalette)sender;
                if (cppCorMarcador == null)
                    return;

                // Recolors the inner image of every selected pin with the palette's brush, and
                // AlterarParaCorNegativa runs on each pin only after that image has been replaced.
                foreach (GMapMarker pin in pinsSelecionados)
                {
                    var pinImgIn = ((UCPin)pin.Shape).pinImageIn.Source;
                    ((UCPin)pin.Shape).pinImageIn.Source = ImagemHelper.AlterarCorDrawingImage(pinImgIn, cppCorMarcador.SelectedBrush);
                    AlterarParaCorNegativa(pin);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CppCorMarcador_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Same recoloring as the brush-changed handler, but driven by a command whose
                // parameter is a ColorSelectedCommandArgs; any other parameter does nothing.
                if (e.Parameter is ColorSelectedCommandArgs pickerCorMarcador)
                    foreach (GMapMarker pin in pinsSelecionados)
                    {
                        var pinImgIn = ((UCPin)pin.Shape).pinImageIn.Source;
                        ((UCPin)pin.Shape).pinImageIn.Source = ImagemHelper.AlterarCorDrawingImage(pinImgIn, pickerCorMarcador.Brush);
                        AlterarParaCorNegativa(pin);
                    }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CppCorIcone_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
        {
            try
            {
                var cppCorIcone = (ColorPickerPalette)sender;
                if (cppCorIcone == null)
                    return;

                // Recolors only the outer image of the selected pins; unlike the marker color
                // handlers, no AlterarParaCorNegativa step follows.
                foreach (GMapMarker pin in pinsSelecionados)
                {
                    var pinImgOut = ((UCPin)pin.Shape).pinImageOut.Source;
                    ((UCPin)pin.Shape).pinImageOut.Source = ImagemHelper.AlterarCorDrawingImage(pinImgOut, cppCorIcone.SelectedBrush);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CppCorIcone_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Command version of the icon color handler, with the same parameter type check.
                if (e.Parameter is ColorSelectedCommandArgs pickerCorIcone)
                    foreach (GMapMarker pin in pinsSelecionados)
                    {
                        var pinImgOut = ((UCPin)pin.Shape).pinImageOut.Source;
                        ((UCPin)pin.Shape).pinImageOut.Source = ImagemHelper.AlterarCorDrawingImage(pinImgOut, pickerCorIcone.Brush);
                    }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion EVENTOS DO CASEBOARD
    }
}
