/*
 * Loads, saves and rebuilds Caseboard map documents for MapaMain, either as local .cbm files or as
 * records in the database. On load, a map file is decrypted with Crypto4sec, parsed as JSON and
 * deserialized into the shared mapa object; MontaCamadas then rebuilds the tree view, the map
 * markers and the drawn shapes from its layers and ERBs. While editing, the live state is kept in
 * lstCamadas and lstErbs, not in mapa. On save, PreencherDadosObjetoMapa copies those lists plus
 * the current view position and zoom back into mapa, which is serialized, encrypted and written
 * out. MapaAlterado records unsaved work: successful saves clear it, and
 * ValidarAlteracoesPendentes checks it before a new map replaces the current one.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using _solrezo.Caseboard.BLL;
    using _solrezo.Caseboard.Entities;
    using _solrezo.Caseboard.SEC;
    using _solrezo.Languages;
    using _solrezo.UTILS;
    using GMap.NET;
    using GMap.NET.WindowsPresentation;
    using Microsoft.Win32;
    using Newtonsoft.Json.Linq;
    using Syncfusion.Windows.Shared;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;
    using Color = System.Drawing.Color;
    using Image = System.Drawing.Image;
    using Point = System.Windows.Point;

    public partial class MapaMain : ChromelessWindow
    {
        #region A CONSTRUIR
        /// <summary>
        /// Builds one map marker per call (Ligacao) that has both a Latitude and a Longitude
        /// attribute value. Each marker is tagged with a LigacaoVisual whose two endpoint entities
        /// are placed at point (0,0) as icons.
        /// </summary>
        private List<GMapMarker> CriaMarcadorComOsAtributosLatitudeELongitudeDaLigacao(List<Ligacao> ligacoes)
        {
            List<GMapMarker> marcadores = new List<GMapMarker>();
            double latitude;
            double longitude;
            // One parameter object is reused for both lookups. Its AtributoModelo is switched to
            // Longitude inside the loop and reset to Latitude at the end of each pass, so the next
            // call's first lookup reads latitude again.
            AtributoHelperGetParametros atrHelperGetParams = new AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false,
                AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false).FirstOrDefault(atr => atr.NomeExibicao == "Latitude")
            };
            foreach (Ligacao ligacao in ligacoes)
            {
                var latitiudeGet = LigacaoHelper.GetValorAtributo(ligacao, atrHelperGetParams);
                atrHelperGetParams.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false).FirstOrDefault(atr => atr.NomeExibicao == "Longitude");
                var longitudeGet = LigacaoHelper.GetValorAtributo(ligacao, atrHelperGetParams);
                if (latitiudeGet != null && longitudeGet != null)
                {
                    string strLatitude = latitiudeGet.ToString();
                    string strLongitude = longitudeGet.ToString();
                    // If a value does not parse, double.TryParse sets the out value to 0, so the
                    // marker gets coordinate 0 on that axis instead of being skipped.
                    double.TryParse(strLatitude, out latitude);
                    double.TryParse(strLongitude, out longitude);
                    GMapMarker marker = new GMapMarker(new PointLatLng(latitude, longitude));
                    EntidadeVisual entidadeVisualA = new EntidadeVisual(ligacao.EntidadeA, new Point(0, 0), TipoEntidade.Icone, false);
                    EntidadeVisual entidadeVisualB = new EntidadeVisual(ligacao.EntidadeB, new Point(0, 0), TipoEntidade.Icone, false);
                    LigacaoVisual ligacaoVisual = new LigacaoVisual(ligacao, entidadeVisualA, entidadeVisualB, false);
                    marker.Tag = ligacaoVisual;
                    marcadores.Add(marker);
                }
                // Resetting here is required. Without it, every call after the first would read
                // Longitude twice.
                atrHelperGetParams.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false).FirstOrDefault(atr => atr.NomeExibicao == "Latitude");
            }
            return marcadores;
        }
        #endregion

        #region ARQUIVO 

        /// <summary>
        /// Abre arquivo de mapa.
        /// </summary>
        private void AbrirMapa()
        {
            try
            {

                // When a file name is already set for this window, that file is loaded directly.
                // This skips the unsaved-changes prompt, the file dialog and the wait cursor.
                if (!string.IsNullOrEmpty(NomeDoArquivoAbertoMaquina))
                {
                    MontarAmbienteMapa(NomeDoArquivoAbertoMaquina);
                    return;
                }
                string pathSelecionadoArquivoESalvar = "";
                // The dialog only opens if pending changes were saved or discarded. If the user
                // cancels the prompt, nothing is loaded.
                if (ValidarAlteracoesPendentes())
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog { Filter = Lang.Label("Arquivo_de_Mapa_Caseboard") + "|*.cbm;", AddExtension = true, DefaultExt = ".cbm" };
                    // ShowDialog returns a nullable bool. Value is true only when the user
                    // confirmed a file.
                    if (openFileDialog.ShowDialog().Value)
                    {
                        pathSelecionadoArquivoESalvar = openFileDialog.FileName;
                        using (new WaitCursor(TipoCursor.Mapa))
                        {
                            MontarAmbienteMapa(pathSelecionadoArquivoESalvar);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Replaces the current map with the contents of an encrypted .cbm file. The file text is
        /// decrypted with the same fixed key the save methods use, then parsed and deserialized
        /// into mapa, and the view is moved to the stored zoom and position before the layers are
        /// rebuilt.
        /// </summary>
        private void MontarAmbienteMapa(string arquivo)
        {
            // Clearing first keeps the loaded layers from being added on top of the ones already
            // shown.
            LimparMapa();
            string json = Crypto4sec.Decifrar(File.ReadAllText(arquivo), "<MAP_FILE_KEY>");
            JObject jsonParsed = JObject.Parse(json);
            Serializador.DesserializarMapa(mapa, jsonParsed, this);
            mapView.Zoom = mapa.Zoom;
            mapView.Position = new PointLatLng(mapa.Latitude, mapa.Longitude);
            // MontaCamadas must run while mapa still holds the deserialized layers. It copies them
            // into lstCamadas and lstErbs, which survive the reset of mapa below.
            MontaCamadas();
            // Remembering the path makes the next SalvarMapa overwrite this same file without
            // asking. The decrypted JSON is also kept as it was when opened.
            NomeDoArquivoImportadorSalvo = arquivo;
            DadosArquivosImportadorAoAbrir = json;
            // mapa is discarded after the rebuild, because saving refills a Mapa from lstCamadas
            // and lstErbs. Nulling ArquivoMapa detaches the map from any database record, so the
            // next SalvarMapaNoBanco inserts a new one.
            mapa = new Mapa();
            this.ArquivoMapa = null;
        }
        /// <summary>
        /// Salva o arquivo de mapa atual.
        /// </summary>
        private void SalvarMapa()
        {
            try
            {
                // PreencherDadosObjetoMapa clears and refills mapa's layer and ERB lists, so
                // reusing the existing object here does not duplicate entries.
                this.PreencherDadosObjetoMapa();
                string json = Serializador.SerializarMapa(mapa).ToString();
                string path;
                // Without a remembered path, the user picks one. Cancelling the dialog returns
                // early and leaves MapaAlterado set.
                if (string.IsNullOrEmpty(NomeDoArquivoImportadorSalvo))
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = Lang.Label("Arquivo_de_Mapa_Caseboard") + "|*.cbm;", AddExtension = true, DefaultExt = ".cbm" };
                    if (saveFileDialog.ShowDialog().Value)
                    {
                        path = saveFileDialog.FileName;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    path = NomeDoArquivoImportadorSalvo;
                }
                // The JSON is encrypted as text and written with File.WriteAllText.
                // MontarAmbienteMapa reverses this by reading the text and decrypting it with the
                // same key.
                string jsonCifrado = Crypto4sec.Cifrar(json, "<MAP_FILE_KEY>");
                File.WriteAllText(path, jsonCifrado);
                NomeDoArquivoImportadorSalvo = path;
                this.MapaAlterado = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Saves a copy of the map under a new local file name. The dialog opens in the folder of
        /// the remembered file and suggests that file's name with the localized copy label inserted
        /// before the extension. For example, "rota.cbm" becomes "rota" plus the label plus ".cbm".
        /// </summary>
        private void SalvarMapaComo()
        {
            try
            {
                mapa = new Mapa();
                this.PreencherDadosObjetoMapa();
                string json = Serializador.SerializarMapa(mapa).ToString();
                string diretorio = string.Empty;
                string nomeArquivo = string.Empty;
                FileInfo arquivo = new FileInfo(NomeDoArquivoImportadorSalvo);
                diretorio = arquivo.DirectoryName;
                // Replace swaps the extension text for the label followed by the same extension,
                // so only the name part changes.
                nomeArquivo = arquivo.Name.Replace(arquivo.Extension, Lang.Label("Copia") + arquivo.Extension);
                SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = Lang.Label("Arquivo_de_Mapa_Caseboard") + "|*.cbm;", AddExtension = true, DefaultExt = ".cbm", InitialDirectory = diretorio, FileName = nomeArquivo };
                if (saveFileDialog.ShowDialog().Value)
                {
                    string jsonCifrado = Crypto4sec.Cifrar(json, "<MAP_FILE_KEY>");
                    File.WriteAllText(saveFileDialog.FileName, jsonCifrado);
                    // After a successful save, the copy becomes the remembered file, so later
                    // plain saves go to the copy.
                    NomeDoArquivoImportadorSalvo = saveFileDialog.FileName;
                    MapaAlterado = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region BANCO

        /// <summary>
        /// Abre arquivo de mapa salvo no banco de dados.
        /// </summary>
        private void AbrirDoBanco()
        {
            // Loads the map held in ArquivoMapa. The stored bytes are decoded as UTF-8 into the
            // encrypted text that the database save methods produced, then decrypted, parsed and
            // rebuilt the same way as a local file. Unlike MontarAmbienteMapa, this keeps both
            // mapa and ArquivoMapa afterward.
            using (new WaitCursor(TipoCursor.Mapa))
            {
                string json = Crypto4sec.Decifrar(Encoding.UTF8.GetString(ArquivoMapa.ArquivoBinario), "<MAP_FILE_KEY>");
                JObject jsonParsed = JObject.Parse(json);
                Serializador.DesserializarMapa(mapa, jsonParsed, this);
                mapView.Zoom = mapa.Zoom;
                mapView.Position = new PointLatLng(mapa.Latitude, mapa.Longitude);
                MontaCamadas();
            }
        }

        /// <summary>
        /// Salva o arquivo de mapa no banco de dados.
        /// </summary>
        private void SalvarMapaNoBanco()
        {
            // Nothing happens unless a user is logged in. In that case MapaAlterado stays set,
            // which ValidarAlteracoesPendentes treats as a failed save.
            if (!App.VerificaSeUsuarioEstaLogado()) return;
            // A null ArquivoMapa means the map has no database record yet. The explorer dialog
            // then collects name, visibility, editability, folder and segmentations, and a new
            // record is inserted.
            if (ArquivoMapa == null)
            {
                ExploradorCaseboard explorerSave = new ExploradorCaseboard(Ferramenta.Mapa, false, false) { TituloJanela = Lang.Label("Salvar"), Owner = this };
                explorerSave.Owner = this;
                // Cancelling the dialog or leaving the name empty saves nothing and leaves
                // MapaAlterado unchanged.
                if (explorerSave.ShowDialog() == true && !string.IsNullOrEmpty(explorerSave.NomeArquivo))
                {
                    ArquivoMapa = new ArquivoCaseboard()
                    {
                        NomeArquivo = explorerSave.NomeArquivo,
                        Publico = explorerSave.Publico,
                        Editavel = explorerSave.Editavel,
                        IDPasta = explorerSave.IDPastaSelecionada,
                        IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                        NomeUsuarioCriacao = App.UsuarioLogado.Login,
                        DataCriacao = DateTime.Now,
                        SegementacoesArquivo = explorerSave.SegmentacoesArquivo
                    };
                    mapa = new Mapa();
                    this.PreencherDadosObjetoMapa();
                    string json = Serializador.SerializarMapa(mapa).ToString();
                    byte[] arquivoMapa = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(json, "<MAP_FILE_KEY>"));
                    ArquivoMapa.ArquivoBinario = arquivoMapa;
                    // The ID returned by the insert is stored on ArquivoMapa, so the next call
                    // takes the update branch for this record.
                    ArquivoMapa.ID = MapaBO.InserirMapa(ArquivoMapa, App.UsuarioLogado, Ferramenta.Mapa, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    // Segmentations are written through the analysis server connection, after the
                    // record has its ID.
                    ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoMapa, Ferramenta.Mapa, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    MapaAlterado = false;
                }
            }
            else
            {
                // An existing record keeps its ID and creation data. Only the change fields, the
                // timestamp and the file bytes are refreshed before the update.
                ArquivoMapa.DataUltimaAlteracao = DateTime.Now;
                ArquivoMapa.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
                ArquivoMapa.NomeUsuarioAlteracao = App.UsuarioLogado.Login;
                mapa = new Mapa();
                this.PreencherDadosObjetoMapa();
                string json = Serializador.SerializarMapa(mapa).ToString();
                byte[] arquivoMapa = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(json, "<MAP_FILE_KEY>"));
                ArquivoMapa.ArquivoBinario = arquivoMapa;
                MapaBO.AlterarMapa(ArquivoMapa, App.UsuarioLogado, Ferramenta.Mapa, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                MapaAlterado = false;
            }
        }

        /// <summary>
        /// Always inserts a new database record, with the current file name pre-filled in the
        /// explorer. ArquivoMapa is then replaced by the new record, so later SalvarMapaNoBanco
        /// calls update the copy, not the record that was opened.
        /// </summary>
        private void SalvarComoBanco()
        {
            if (!App.VerificaSeUsuarioEstaLogado()) return;
            ExploradorCaseboard explorerSaveAs = new ExploradorCaseboard(Ferramenta.Mapa, false, false) { TituloJanela = Lang.Label("Salvar"), Owner = this };
            // Reads ArquivoMapa.NomeArquivo, so a map with a database record is expected here.
            explorerSaveAs.txtNomeArquivo.Text = ArquivoMapa.NomeArquivo;
            if (explorerSaveAs.ShowDialog() == true && !string.IsNullOrEmpty(explorerSaveAs.NomeArquivo))
            {
                ArquivoMapa = new ArquivoCaseboard()
                {
                    NomeArquivo = explorerSaveAs.NomeArquivo,
                    Publico = explorerSaveAs.Publico,
                    Editavel = explorerSaveAs.Editavel,
                    IDPasta = explorerSaveAs.IDPastaSelecionada,
                    IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                    NomeUsuarioCriacao = App.UsuarioLogado.Login,
                    DataCriacao = DateTime.Now,
                    SegementacoesArquivo = explorerSaveAs.SegmentacoesArquivo
                };
                mapa = new Mapa();
                this.PreencherDadosObjetoMapa();
                string json = Serializador.SerializarMapa(mapa).ToString();
                byte[] arquivoMapa = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(json, "<MAP_FILE_KEY>"));
                ArquivoMapa.ArquivoBinario = arquivoMapa;
                ArquivoMapa.ID = MapaBO.InserirMapa(ArquivoMapa, App.UsuarioLogado, Ferramenta.Mapa, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoMapa, Ferramenta.Mapa, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                MapaAlterado = false;
            }
        }
        #endregion

        #region CAMADAS
        /// <summary>
        /// Monta as camadas: pontos e caminhos, cidades, ERBs.
        /// </summary>
        private void MontaCamadas()
        {
            // Only the map's marker collection is cleared here. Each layer and ERB then adds its
            // own markers and tree item back.
            mapView.Markers.Clear();
            if (mapa.Camadas.Count > 0)
            {
                foreach (Camada camada in mapa.Camadas)
                {
                    RecriaTreeViewItemDeCamadas(camada);
                }
            }
            if (mapa.ERBS.Count > 0)
            {
                foreach (ERB erb in mapa.ERBS)
                {
                    this.RecriaTreeViewItemDeERBS(erb);
                }
            }
        }
        /// <summary>
        /// Recria cada UCTreeviewItem de acordo com o seu tipo de camada.
        /// </summary>
        private void RecriaTreeViewItemDeERBS(ERB erb)
        {
            // Draws the ERB and its polygon, adds its tree item, and adds it to lstErbs, which is
            // what PreencherDadosObjetoMapa saves.
            CamadaERB camadaERB = new CamadaERB(null, erb, this);
            camadaERB.DesenharERB(erb);
            CriarPoligonoErb(erb);
            TreeViewItem tvItemErb = new TreeViewItem();
            tvItemErb.Header = new UCCamadaERB(erb.Nome, this, erb);
            tvItemErb.Tag = erb;
            tvCamadas.Items.Add(tvItemErb);
            lstErbs.Add(erb);
        }

        /// <summary>
        /// Rebuilds one saved layer according to its type. Each branch adds the layer to the tree
        /// and to lstCamadas. An exception shows a message box and is caught per layer, so
        /// MontaCamadas moves on to the next layer; items already added before the failure stay in
        /// place.
        /// </summary>
        private void RecriaTreeViewItemDeCamadas(Camada camada)
        {
            try
            {
                TreeViewItem tvItemCamada = new TreeViewItem();
                TreeViewItem tvItemMarcador = new TreeViewItem();
                tvItemCamada.Header = new UCCamada(camada.Nome, camada.Imagem, camada, this);
                tvItemCamada.Tag = camada;

                // Layer types are compared with the localized label text, so TipoCamada only
                // matches when it equals the label for the current language.
                if (camada.TipoCamada == Lang.Label("Cidade"))
                {
                    CriarPoligonoCidade(camada.Cidade.ID, camada);
                    tvCamadas.Items.Add(tvItemCamada);
                    lstCamadas.Add(camada);
                }
                if (camada.TipoCamada == Lang.Label("Poligono"))
                {

                    foreach (GMapMarker marker in camada.Marcadores)
                    {

                        // In a polygon layer, markers tagged with an entity or a call are neither
                        // drawn nor listed, although they stay in camada.Marcadores.
                        if (!(marker.Tag is EntidadeVisual) && !(marker.Tag is LigacaoVisual))
                        {
                            marker.Shape = new UCMarcador(this, marker, camada);
                            // The tag is changed to the layer itself, so later code recognises a
                            // plain vertex by a Camada tag.
                            marker.Tag = camada;
                            this.mapView.Markers.Add(marker);
                            tvItemMarcador = new TreeViewItem();
                            // The label uses the first 7 characters of each coordinate's
                            // culture-formatted text. For example, -23.5505199 shown as
                            // "-23.5505199" gives "(-23.550; " and the longitude part follows.
                            string lat = "(" + marker.Position.Lat.ToString().Substring(0, 7) + "; ";
                            string lon = marker.Position.Lng.ToString().Substring(0, 7) + ")";
                            tvItemMarcador.Header = new UCPinTreeView(lat + lon, "imagem", camada, marker, this, true);
                            ((UCPinTreeView)tvItemMarcador.Header).cbTreeview.Visibility = Visibility.Collapsed;
                            tvItemMarcador.Tag = marker;
                            tvItemCamada.Items.Add(tvItemMarcador);
                        }
                    }
                    CriarPoligono(camada);
                    tvCamadas.Items.Add(tvItemCamada);
                    lstCamadas.Add(camada);
                }
                if (camada.TipoCamada == Lang.Label("Marcador"))
                {
                    // A marker layer with no markers still gets a tree item and is kept in
                    // lstCamadas, but has no children and no heat map.
                    if (camada.Marcadores.Count > 0)
                    {
                        string icone = string.Empty;
                        foreach (GMapMarker marker in camada.Marcadores)
                        {
                            // Entity markers keep the Shape they already have. The tree row only
                            // takes the entity's icon and label.
                            if (marker.Tag is EntidadeVisual)
                            {
                                icone = ((EntidadeVisual)marker.Tag).Entidade.Icone;
                                tvItemMarcador = new TreeViewItem();
                                tvItemMarcador.Header = new UCPinTreeView(((EntidadeVisual)marker.Tag).Entidade.GetEtiqueta(true), icone, camada, marker, this, true);
                            }
                            else if (marker.Tag is LigacaoVisual)
                            {
                                icone = "LigacaoAzul";

                                tvItemMarcador = new TreeViewItem();

                                // Call markers are expected to already carry a UCPin as Shape. Its
                                // inner image is switched to the white call icon, while the tree
                                // row uses the blue one.
                                UCPin ucPin = (UCPin)marker.Shape;

                                ucPin.pinImageIn.Source = Application.Current.Resources["LigacaoBranco"] as ImageSource;

                                tvItemMarcador.Header = new UCPinTreeView(((LigacaoVisual)marker.Tag).Ligacao.GetEtiqueta(true), icone, camada, marker, this, false);
                            }
                            else
                            {
                                marker.Shape = new UCMarcador(this, marker, camada);
                                marker.Tag = camada;
                                tvItemMarcador = new TreeViewItem();
                                string lat = "(" + marker.Position.Lat.ToString().Substring(0, 7) + "; ";
                                string lon = marker.Position.Lng.ToString().Substring(0, 7) + ")";
                                tvItemMarcador.Header = new UCPinTreeView(lat + lon, "imagem", camada, marker, this, true);
                            }
                            mapView.Markers.Add(marker);
                            tvItemMarcador.Tag = marker;
                            tvItemCamada.Items.Add(tvItemMarcador);
                        }
                        // The heat map is built only after every marker of the layer has been
                        // added to the map.
                        if (camada.Heated)
                        {
                            ((UCCamada)tvItemCamada.Header).CriarMapaCalor(camada);
                        }
                    }
                    tvCamadas.Items.Add(tvItemCamada);
                    lstCamadas.Add(camada);
                }
                if (camada.TipoCamada == Lang.Label("Caminho"))
                {
                    // The distance and total time item is inserted before any point, so it comes
                    // first under the path layer.
                    InsereTvItemDeDistanciaETempoTotalNaCamadaDeCaminho(tvItemCamada);
                    foreach (GMapMarker marker in camada.Marcadores)
                    {
                        tvItemCamada.AllowDrop = true;
                        // The handler is removed before it is added. Because this runs once per
                        // marker, this keeps exactly one Drop subscription on the layer item.
                        tvItemCamada.Drop -= this.TvCamadaCaminho_Drop;
                        tvItemCamada.Drop += this.TvCamadaCaminho_Drop;
                        TreeViewItem tvItemCamadaCaminho = new TreeViewItem();
                        string lat = "(" + marker.Position.Lat.ToString().Substring(0, 7) + "; ";
                        string lon = marker.Position.Lng.ToString().Substring(0, 7) + ")";
                        tvItemCamadaCaminho.Header = new UCPinTreeView(lat + lon, "imagem", camada, marker, this, true);
                        ((UCPinTreeView)tvItemCamadaCaminho.Header).cbTreeview.Visibility = Visibility.Collapsed;
                        // Each path point gets a child row for distance and time, which the route
                        // drawing presumably fills in.
                        tvItemCamadaCaminho.Items.Add(new UCTreeViewCaminho(Lang.Label("Distancia"), Lang.Label("Tempo")));
                        tvItemCamadaCaminho.MouseMove += this.TreeViewItemPinOnMouseMove;
                        tvItemCamadaCaminho.Tag = marker;
                        tvItemCamada.Items.Add(tvItemCamadaCaminho);
                        if (marker.Tag is EntidadeVisual)
                        {
                            // Unlike the marker branch, path markers always get a new UCPin or
                            // UCMarcador Shape built from their tag.
                            marker.Shape = new UCPin(this, marker, (EntidadeVisual)marker.Tag);
                        }
                        else if (marker.Tag is LigacaoVisual)
                        {
                            marker.Shape = new UCPin(this, marker, null, (LigacaoVisual)marker.Tag);
                            UCPin ucPin = (UCPin)marker.Shape;
                            ucPin.pinImageIn.Source = Application.Current.Resources["LigacaoBranco"] as ImageSource;
                        }
                        else
                        {
                            marker.Shape = new UCMarcador(this, marker, camada);
                            marker.Tag = camada;
                        }
                        mapView.Markers.Add(marker);
                    }
                    lstCamadas.Add(camada);
                    tvCamadas.Items.Add(tvItemCamada);
                    // A path is only drawn between two or more points. A single point is listed
                    // and shown alone.
                    if (camada.Marcadores.Count > 1)
                    {
                        CriarCaminho(camada);
                    }
                }
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Copia as camadas, ERBs, posição e zoom atuais para o objeto de mapa.
        /// </summary>
        private void PreencherDadosObjetoMapa()
        {
            // The lists are cleared first so that saving twice with the same mapa does not
            // duplicate layers or ERBs.
            if (mapa.Camadas.Count > 0)
            {
                mapa.Camadas.Clear();
            }
            if (mapa.ERBS.Count > 0)
            {
                mapa.ERBS.Clear();
            }
            foreach (Camada camada in lstCamadas)
            {
                mapa.Camadas.Add(camada);
            }
            foreach (ERB erb in lstErbs)
            {
                mapa.ERBS.Add(erb);
            }
            // The current view position and zoom are stored, so reopening restores the same view.
            mapa.Latitude = mapView.Position.Lat;
            mapa.Longitude = mapView.Position.Lng;
            mapa.Zoom = mapView.Zoom;
        }
        #endregion

        #region ERB

        /// <summary>
        /// Verifica a necessidade de salvar as alterações no mapa antes de carregar um novo arquivo ou criar um novo mapa.
        /// </summary>
        private bool ValidarAlteracoesPendentes()
        {
            // Returns true when the caller may go ahead and replace the current map. With no
            // unsaved changes, there is no prompt.
            bool retorno = true;
            if (MapaAlterado)
            {
                MessageBoxResult result = CbMessageBox.Show(Lang.Message("Deseja_salvar_o_mapa_atual_antes_de_continuar"),
                                                              Lang.Label("Mapa"),
                                                              MessageBoxBotao.ConfirmacaoCancelar,
                                                              MessageBoxImagem.Pergunta);

                switch (result)
                {
                    // Yes saves to the database, not to a local file. If MapaAlterado is still set
                    // afterwards (not logged in, or the explorer was cancelled), the caller is
                    // stopped.
                    case MessageBoxResult.Yes:
                        SalvarMapaNoBanco();
                        if (MapaAlterado)
                        {
                            retorno = false;
                            break;
                        }
                        LimparMapa();
                        MapaAlterado = false;
                        break;
                    case MessageBoxResult.No:
                        LimparMapa();
                        MapaAlterado = false;
                        break;
                    // Any other answer, such as Cancel, stops the caller and keeps the map as it
                    // is.
                    default:
                        retorno = false;
                        break;
                }
            }
            return retorno;
        }

        #endregion
        #region MARCAADGUA

        /// <summary>
        /// Stamps the application icon as a watermark in the bottom-right corner of a map image.
        /// The icon is made transparent, set to 40% opacity and scaled to a fifth of its size with
        /// integer division. For example, a 256x256 icon becomes 51x51.
        /// </summary>
        private BitmapSource InserirMarcaDagua(BitmapSource imagemMapa)
        {
            Bitmap imagemMapaBitMap = ImagemHelper.BitmapSourceParaBitmap(imagemMapa);
            Bitmap bitmapImagemMarcaDagua = ImagemHelper.BitmapImageToBitmap(ImagemHelper.imagemBitmapDeUriString("pack://application:,,,/Caseboard8.1;component/Icones/Caseboard.ico"));
            bitmapImagemMarcaDagua.MakeTransparent();
            bitmapImagemMarcaDagua = ImagemHelper.SetOpacityBitmap(bitmapImagemMarcaDagua, 0.4f);
            int width = bitmapImagemMarcaDagua.Width / 5;
            int height = bitmapImagemMarcaDagua.Height / 5;
            Bitmap bitmapImagemMarcaDaguaNova = new Bitmap(width, height);
            using (Graphics gra = Graphics.FromImage(bitmapImagemMarcaDaguaNova))
            {
                gra.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gra.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                gra.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                gra.DrawImage(bitmapImagemMarcaDagua, 0, 0, width, height);
            }
            using (Graphics graph = Graphics.FromImage(imagemMapaBitMap))
            {
                // Matching the watermark's DPI to the target keeps GDI+ from rescaling it by
                // resolution.
                bitmapImagemMarcaDaguaNova.SetResolution(graph.DpiX, graph.DpiY);
                // The corner position is the image size minus the watermark size, then moved 10
                // pixels left and 8 up. For example, on an 800x600 image with a 51x51 mark: x =
                // 749 - 10 = 739, y = 549 - 8 = 541.
                int x = imagemMapaBitMap.Width - bitmapImagemMarcaDaguaNova.Width;
                int y = imagemMapaBitMap.Height - bitmapImagemMarcaDaguaNova.Height;
                //Distanciando um pouco da borda
                x -= 10;
                y -= 8;
                graph.DrawImage(bitmapImagemMarcaDaguaNova, x, y, bitmapImagemMarcaDaguaNova.Width, bitmapImagemMarcaDaguaNova.Height);
            }
            return ImagemHelper.BitmapParaBitmapSource(imagemMapaBitMap);
        }
        #endregion
        #region PIN
        /// <summary>
        /// Exclui todos os pins selecionados quando o usuario pressiona a tecla delete.
        /// </summary>
        private void ExcluirSelecionadosDaTreeview()
        {
            // For each selected marker, this scans the tree items of the layers (ERB items are
            // skipped by the Camada check) and removes the matching child from both the tree and
            // that layer's Marcadores. The map's own marker collection is not changed by this
            // method.
            foreach (GMapMarker marcador in this.pinsSelecionados)
            {
                foreach (TreeViewItem tvCamada in tvCamadas.Items)
                {
                    if (tvCamada.Tag is Camada)
                    {
                        foreach (TreeViewItem tvMarcador in tvCamada.Items)
                        {
                            // Tree rows and markers are matched by comparing their hash codes.
                            if (tvMarcador.Tag.GetHashCode() == marcador.GetHashCode())
                            {
                                tvCamada.Items.Remove(tvMarcador);
                                ((Camada)tvCamada.Tag).Marcadores.Remove(marcador);
                                // The break is needed because a tree item was just removed from
                                // the collection being enumerated; continuing would fail on the
                                // next iteration.
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies one entity's formatted label to every selected marker not tagged as a call. The
        /// label is redrawn into the pin's label image, sized to the text.
        /// </summary>
        private void AtualizarEtiquetaEntidadeVisual(EntidadeVisual entidadeVisual)
        {
            foreach (GMapMarker marcador in pinsSelecionados)
            {
                if (!(marcador.Tag is LigacaoVisual))
                {
                    ((UCPin)marcador.Shape).imgEtiqueta.Height = entidadeVisual.EtiquetaVisual.TextoFormatado.Height;
                    ((UCPin)marcador.Shape).imgEtiqueta.Width = entidadeVisual.EtiquetaVisual.TextoFormatado.Width;
                    // The text is centered vertically in the pin grid. For example, a grid 40 high
                    // with text 16 high gives y = (40 - 16) / 2 = 12.
                    Point textPosition = new Point(0, (((UCPin)marcador.Shape).grdPin.Height - entidadeVisual.EtiquetaVisual.TextoFormatado.Height) / 2);
                    DrawingGroup dg = new DrawingGroup();
                    using (DrawingContext dc = dg.Open())
                    {
                        dc.DrawText(entidadeVisual.EtiquetaVisual.TextoFormatado, textPosition);
                        DrawingImage di = new DrawingImage(dg);
                        ((UCPin)marcador.Shape).imgEtiqueta.Source = di;
                    }
                    if (ucFormatarMarcador != null)
                    {
                        // The label is only ever hidden here, when the format panel is open with
                        // its show-label box cleared. It is never made visible again by this
                        // method.
                        if (ucFormatarMarcador.cbMostrarEtiqueta.IsChecked == false)
                        {
                            ((UCPin)marcador.Shape).imgEtiqueta.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same as AtualizarEtiquetaEntidadeVisual, but applies a call's label and skips markers
        /// tagged as entities.
        /// </summary>
        private void AtualizarEtiquetaLigacaoVisual(LigacaoVisual ligacaoVisual)
        {
            foreach (GMapMarker marcador in pinsSelecionados)
            {
                if (!(marcador.Tag is EntidadeVisual))
                {
                    ((UCPin)marcador.Shape).imgEtiqueta.Height = ligacaoVisual.EtiquetaVisual.TextoFormatado.Height;
                    ((UCPin)marcador.Shape).imgEtiqueta.Width = ligacaoVisual.EtiquetaVisual.TextoFormatado.Width;
                    // Vertically centered as in the entity version: (grid height - text height) /
                    // 2.
                    Point textPosition = new Point(0, (((UCPin)marcador.Shape).grdPin.Height - ligacaoVisual.EtiquetaVisual.TextoFormatado.Height) / 2);
                    DrawingGroup dg = new DrawingGroup();
                    using (DrawingContext dc = dg.Open())
                    {
                        dc.DrawText(ligacaoVisual.EtiquetaVisual.TextoFormatado, textPosition);
                        DrawingImage di = new DrawingImage(dg);
                        ((UCPin)marcador.Shape).imgEtiqueta.Source = di;
                    }
                    // As in the entity version, the label is hidden only when the format panel's
                    // show-label box is cleared.
                    if (ucFormatarMarcador != null)
                    {
                        if (ucFormatarMarcador.cbMostrarEtiqueta.IsChecked == false)
                        {
                            ((UCPin)marcador.Shape).imgEtiqueta.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
