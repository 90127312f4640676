/*
 * Analyses the phone data of the selected operation, draws its cell sites and GPS points on the
 * map, and fills the related-entities grid. RetornaIDsTelefonesRelacionadosComEntidadesDoDataGrid
 * walks the owner, ERB-use and IMEI-use links of the given entities and collects the phone ids. As
 * a side effect it hands the ERB entities it finds to CriarERBsImportadas. That method parses each
 * ERB's coordinates on the UI thread and passes each valid one to RecriaTreeViewItemDeERBS, which
 * draws it, builds its polygon and adds a layer to tvCamadas. The methods share mapView.Markers,
 * tvCamadas, the counter text blocks and OperacaoSelecionada, which LimparTodos resets.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using Syncfusion.UI.Xaml.Grid;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Classe que contém a lógica por trás da classe AnaliseOperacoesTelefonicas.xaml
/// </summary>
public partial class AnaliseOperacoesTelefonicas : ChromelessWindow
{
    #region Métodos Auxiliares

    /// <summary>
    /// Método que retorna os IDs dos telefones ligados diretamente às entidades por ligações de proprietário, ERB ou IMEI.
    /// </summary>
    private IEnumerable<int> RetornaIDsTelefonesRelacionadosComEntidadesDoDataGrid(IEnumerable<int> idsAlvos)
    {
        // This list may hold the same id more than once; the duplicates are collapsed only on
        // return.
        List<int> idsTelefonesRelacionados = new();

        //Filtra as ligações de proprietário, ERB e IMEI que envolvem os alvos
        IEnumerable<Ligacao?> ligacoesProprietario = OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome &&
            (idsAlvos.Contains(lig.EntidadeA.IdBanco) || idsAlvos.Contains(lig.EntidadeB.IdBanco)));

        // These ERB links are used twice: once for phone ids and again below to collect the ERB
        // entities themselves.
        IEnumerable<Ligacao?> ligacoesERB = OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoERB.Nome &&
             (idsAlvos.Contains(lig.EntidadeA.IdBanco) || idsAlvos.Contains(lig.EntidadeB.IdBanco)));

        IEnumerable<Ligacao?> ligacoesIMEI = OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoIMEI.Nome &&
            (idsAlvos.Contains(lig.EntidadeA.IdBanco) || idsAlvos.Contains(lig.EntidadeB.IdBanco)));

        // A phone can sit on either end of a link, so each link type is checked on side A and side
        // B. A link whose two ends are both phones adds both ids.
        idsTelefonesRelacionados.AddRange(
            ligacoesProprietario.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome).Select(lig => lig.EntidadeA.IdBanco));

        idsTelefonesRelacionados.AddRange(
            ligacoesProprietario.Where(lig => lig.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome).Select(lig => lig.EntidadeB.IdBanco));

        idsTelefonesRelacionados.AddRange(
            ligacoesERB.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome).Select(lig => lig.EntidadeA.IdBanco));

        idsTelefonesRelacionados.AddRange(
            ligacoesERB.Where(lig => lig.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome).Select(lig => lig.EntidadeB.IdBanco));

        idsTelefonesRelacionados.AddRange(
            ligacoesIMEI.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome).Select(lig => lig.EntidadeA.IdBanco));

        idsTelefonesRelacionados.AddRange(
            ligacoesIMEI.Where(lig => lig.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome).Select(lig => lig.EntidadeB.IdBanco));

        // The ERB entities are also taken from both ends; the same ERB can appear several times
        // and is grouped by IdBanco later.
        List<Entidade?> entidadesERBs = ligacoesERB.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(lig => lig.EntidadeA).ToList();
        entidadesERBs.AddRange(ligacoesERB.Where(lig => lig.EntidadeB.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome).Select(lig => lig.EntidadeB));

        // The list is never null here; the count test skips the dispatcher work when no ERB is
        // linked.
        if (entidadesERBs != null && entidadesERBs.Count > 0)
            CriarERBsImportadas(entidadesERBs);

        // Grouping by value yields each id once in first-seen order, e.g. [5, 7, 5] gives [5, 7].
        // The result is lazy, like the Where queries above.
        return idsTelefonesRelacionados.GroupBy(x => x).Select(x => x.Key);
    }

    /// <summary>
    /// Cria o componente visual das ERBs importadas
    /// </summary>
    /// <param name="ERBs">Entidades ERB importadas</param>
    private void CriarERBsImportadas(List<Entidade> ERBs)
    {
        // contador numbers only the ERBs that have both coordinate values, so the names run (1),
        // (2)… without gaps for skipped entities.
        var contador = 0;
        int erbsIncorretas = 0;
        // The Latitude and Longitude attribute models are found by display name among the default
        // entity attributes; if none matches, AtributoModelo stays null.
        var getParametrosLat = new AtributoHelperGetParametros
        {
            AplicarMascara = false,
            RetornarComoString = false,
            AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == "Latitude")
        };

        var getParametrosLng = new AtributoHelperGetParametros
        {
            AplicarMascara = false,
            RetornarComoString = false,
            AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == "Longitude")
        };

        // One parameter object is shared: its AtributoModelo is swapped to the azimuth model and
        // then to the radius model inside the loop.
        var getParametros = new AtributoHelperGetParametros
        {
            AplicarMascara = false,
            RetornarComoString = false
        };

        // The whole loop runs through the UI dispatcher because it adds map markers and tree items
        // and sets tbTituloERB. Invoke blocks the caller until it ends.
        Application.Current.Dispatcher.Invoke(() =>
        {
            using (WaitCursor executar = new(TipoCursor.Caseboard))
            {
                // Grouping by IdBanco makes each database entity produce one ERB even when several
                // links point to it.
                var erbsAgrupadas = ERBs.GroupBy(ent => ent.IdBanco);

                foreach (var erbID in erbsAgrupadas)
                {
                    Entidade enterb = ERBs.FirstOrDefault(ent => ent.IdBanco == erbID.Key);

                    //Primeiro obtém-se a latitude e longitude
                    var lat = EntidadeHelper.GetValorAtributo(enterb, getParametrosLat);
                    var lng = EntidadeHelper.GetValorAtributo(enterb, getParametrosLng);

                    if (lat != null && lng != null)
                    {
                        contador++;

                        double latitude, longitude;
                        var latitudestring = lat.ToString();
                        var longitudestring = lng.ToString();
                        // The parse uses the current culture with no separator change; a failed
                        // parse leaves 0, which the zero check below treats as invalid.
                        double.TryParse(latitudestring, out latitude);
                        double.TryParse(longitudestring, out longitude);

                        //Cria-se a ERB
                        var erb = new ERB();
                        erb.Latitude = latitude;
                        erb.Longitude = longitude;
                        // The name joins the localized label with the running count, e.g. the
                        // third ERB with coordinates gets "(3)".
                        erb.Nome = Lang.Label("ERB_Importada") + " (" + contador.ToString() + ")";
                        erb.Cor = new CorVisual("Black", ImagemHelper.GetBrushFromHex("#000000"));

                        //Primeiro busca o campo azimute dentro do modelo da entidade ERB_Importada
                        AtributoModelo atrmodelo_azimuth =
                            enterb.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == "Azimute");

                        if (atrmodelo_azimuth != null)
                        {
                            getParametros.AtributoModelo = atrmodelo_azimuth;
                            // A null value becomes a null string, which Convert.ToInt32 turns into
                            // 0; non-numeric text throws a FormatException.
                            erb.Azimute = Convert.ToInt32(EntidadeHelper.GetValorAtributo(enterb, getParametros)?.ToString());
                        }

                        //Depois busca o campo raio dentro do modelo da entidade ERB_Importada
                        AtributoModelo atrmodelo_raio =
                            enterb.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == "Raio");

                        if (atrmodelo_raio != null)
                        {
                            getParametros.AtributoModelo = atrmodelo_raio;
                            erb.Raio = Convert.ToInt32(EntidadeHelper.GetValorAtributo(enterb, getParametros)?.ToString());
                        }

                        // An ERB whose latitude or longitude is exactly 0 is not drawn and is
                        // counted in erbsIncorretas.
                        if (erb.Latitude != 0 && erb.Longitude != 0)
                        {
                            RecriaTreeViewItemDeERBS(erb);
                        }
                        else
                            erbsIncorretas++;
                    }
                }
                // The title counts every distinct ERB id, including those skipped for missing or
                // zero coordinates.
                tbTituloERB.Text = Lang.Label("ERB") + " (" + erbsAgrupadas.Count() + ")";
            }
        });
    }

    /// <summary>
    /// The layer draws the ERB first and the polygon is built from the ERB's markers afterwards.
    /// The tree item's Tag keeps the ERB so the layer entry maps back to it.
    /// </summary>
    private void RecriaTreeViewItemDeERBS(ERB erb)
    {
        CamadaERB camada = new(null, erb, this);
        camada.DesenharERB(erb);
        this.CriarPoligonoErb(erb);
        TreeViewItem ti = new();
        ti.Header = new UCCamadaERB(erb.Nome, erb);
        ti.Tag = erb;
        tvCamadas.Items.Add(ti);
    }

    /// <summary>
    /// Builds a polygon whose vertices are the positions of the ERB's markers, in list order, and
    /// shows it under the other map items. ToList takes a snapshot so the loop does not run over a
    /// changing collection.
    /// </summary>
    public void CriarPoligonoErb(ERB erb)
    {
        try
        {
            List<PointLatLng> pontos = new();
            foreach (GMapMarker item in erb.MarcadoresERB.ToList())
            {
                PointLatLng ponto = item.Position;
                pontos.Add(ponto);
            }

            GMapPolygon Polygon = new GMapPolygon(pontos);
            var Marker = new Path();
            Marker.Stroke = ImagemHelper.GetBrushFromHex(erb.Cor.Cor.ToString());
            Marker.StrokeThickness = 1;
            //Cria a cor de fundo do poly gerado, baseada nas configurações definidas na ERB correspondente
            Marker.Fill = ImagemHelper.GetBrushFromHex(erb.Cor.Cor.ToString().Replace("#FF", "#59"));
            Polygon.Shape = Marker;
            // A ZIndex of -1 puts the polygon beneath the ERB markers and pins.
            Polygon.ZIndex = -1;
            // The previous polygon is removed first so a redraw does not leave two shapes for one
            // ERB.
            if (erb.ERBPolygon != null)
                mapView.Markers.Remove(erb.ERBPolygon);
            erb.ERBPolygon = Polygon;

            //Desenha o poligono novamente
            mapView.Markers.Add(Polygon);
            mapView.Zoom = 14;
            // The map centres on the first vertex; with no markers FirstOrDefault gives the
            // default point at latitude 0, longitude 0.
            mapView.Position = pontos.FirstOrDefault();
        }
        catch (Exception ex)
        {
            // Any failure while building the polygon is shown to the user and not passed to the
            // caller.
            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
        }
    }


    private void CriarMarcadorMapa(GpsLocations dados)
    {
        try
        {
            // A point with an empty latitude or longitude is skipped without a marker.
            if (!string.IsNullOrEmpty(dados.Latitude) && !string.IsNullOrEmpty(dados.Longitude))
            {
                double latitude, longitude;
                string latitudestring = dados.Latitude;
                string longitudestring = dados.Longitude;
                // Dots become the current culture's decimal separator so the current-culture
                // parse reads the value.
                latitudestring = latitudestring.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                longitudestring = longitudestring.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                // A value that still fails to parse leaves 0, so the pin is placed at that
                // coordinate instead of being rejected.
                double.TryParse(latitudestring, out latitude);
                double.TryParse(longitudestring, out longitude);

                PointLatLng point = new(latitude, longitude);
                GMapMarker marker = new(point);
                marker.Shape = new UCPinGps(marker);
                mapView.Markers.Add(marker);
                mapView.Zoom = 14;
                mapView.Position = point;
            }
        }
        catch (Exception)
        {
            // The exception is rethrown unchanged, keeping its stack trace.
            throw;
        }
    }

    /// <summary>
    /// Turns a degrees-minutes-seconds text into decimal degrees. For "-23°30'36"", d is -23, m is
    /// 30 and s is 36. Because the sign is flipped first, 23 + 0.5 + 0.01 = 23.51, formatted with
    /// six decimals and then negated to -23.51. Parsing uses the current culture. An empty string
    /// or one without ° and ' throws.
    /// </summary>
    private string FormatarCoordenadas(string valor)
    {
        string latitude = string.Empty;
        bool ehNegativo = valor[0] == '-';
        double d = Convert.ToDouble(valor.Split('°')[0]);
        double m = Convert.ToDouble(valor.Split('°')[1].Split('\'')[0]);
        double s = Convert.ToDouble(valor.Split('°')[1].Split('\'')[1].Replace("\"", ""));

        latitude = ((ehNegativo ? d * -1 : d) + (m / 60) + (s / 3600)).ToString("N6");
        if (ehNegativo)
        {
            latitude = (Convert.ToDouble(latitude) * -1).ToString();
        }
        return latitude;
    }

    private void LimparTodos()
    {
        // Clears every map marker, including ERB polygons and GPS pins, along with the grid
        // source, the layer tree and all counters.
        mapView.Markers.Clear();
        dtInterlocutoresAlvos.ItemsSource = null;
        tvCamadas.Items.Clear();
        tbInterlocutoresAlvos.Text = "0";
        tbERB.Text = "0";
        tbIMEIS.Text = "0";
        tbChamadasTelefonicas.Text = "0";
        tbTotalChamadasTelefonicas.Text = "0";
        tbPrimeiraChamada.Text = "0";
        tbUltimaChamada.Text = "0";
        tbChamadas.Text = "0";
    }

    private void FiltrarDadosImportados(List<Entidade> entidades, List<Ligacao> ligacoes)
    {
        // With no entities and no links there is nothing to filter.
        if (entidades.Count == 0 && ligacoes.Count == 0)
            return;

        //Algumas entidades e ligações são consideradas como modelos receptores e/ou alertantes.
        //Elas não possuem informações objetivas ou não são relevantes, e são consideradas como modelos de apoio, que auxiliam na parte visual da ferramenta.
        List<Objeto> _entidades = new();
        _entidades.AddRange(entidades.Where(ent => !OperacoesTelefonicasHelper.NomesEntidadesModelo.Contains(ent.EntidadeModelo.Nome)));
        // Links are added to the same Objeto list as entities, filtered by their link model name
        // instead of the entity model name.
        _entidades.AddRange(ligacoes.Where(lig => !OperacoesTelefonicasHelper.NomesLigacoesModelo.Contains(lig.LigacaoModelo.Nome)));

    }

    private void VisualizarDadoSelecionado(object itemSelecionado, bool? inserirDadosVazios, SfDataGrid dataGrid)
    {
        // Both casts use as: entidade is null when the selected item is an Objeto that is not an
        // Entidade, and both are null for any other type.
        Objeto entidadeSelecionada = itemSelecionado as Objeto;
        Entidade entidade = entidadeSelecionada as Entidade;

        //Responsável por armazenar as entidades relacionadas para exibir no DataGrid
        List<Entidade?> entidadesRelacionadas = new();
        // The empty start value is replaced by the tuple returned from
        // RetornaListaDeChamadasDoItemSelecionado.
        IEnumerable<Ligacao?> ligacoesEntidade = Enumerable.Empty<Ligacao>();

        // The three link filters are deferred, so they read LigacoesImportadas when the helper
        // enumerates them.
        IEnumerable<Ligacao?> ligacoesExistentes = OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome);
        IEnumerable<Ligacao?> ligacoesERB = OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoERB.Nome);
        IEnumerable<Ligacao?> ligacoesIMEI = OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoIMEI.Nome);
        (ligacoesEntidade, List<int> idsEntidadesRelacionadas) = RetornaListaDeChamadasDoItemSelecionado(entidadeSelecionada, entidade, ligacoesExistentes);

        IEnumerable<int> idAlvos = OperacaoSelecionada.Alvos.Select(x => x.Entidade.IdBanco);
        IEnumerable<int> idEnvolvidos = OperacaoSelecionada.Envolvidos.Select(x => x.Entidade.IdBanco);

        // Four lookups add, in order: persons tied to targets and to involved parties through
        // owner links, then ERBs and IMEIs tied to targets. No deduplication is done across the
        // four results.
        entidadesRelacionadas.AddRange(RetornaEntidadesDoObjetoSelecionadoParaAlvos(ligacoesChamada: ligacoesEntidade, idsTelefone: idsEntidadesRelacionadas, idsAlvos: idAlvos, ligacoesExistentes, OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome));
        entidadesRelacionadas.AddRange(RetornaEntidadesDoObjetoSelecionadoParaAlvos(ligacoesChamada: ligacoesEntidade, idsTelefone: idsEntidadesRelacionadas, idsAlvos: idEnvolvidos, ligacoesExistentes, OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome));
        entidadesRelacionadas.AddRange(RetornaEntidadesDoObjetoSelecionadoParaAlvos(ligacoesChamada: ligacoesEntidade, idsTelefone: idsEntidadesRelacionadas, idsAlvos: idAlvos, ligacoesERB, OperacoesTelefonicasHelper.ModeloERB.Nome));
        entidadesRelacionadas.AddRange(RetornaEntidadesDoObjetoSelecionadoParaAlvos(ligacoesChamada: ligacoesEntidade, idsTelefone: idsEntidadesRelacionadas, idsAlvos: idAlvos, ligacoesIMEI, OperacoesTelefonicasHelper.ModeloIMEI.Nome));

        // The grid source is set through the dispatcher so the method can be called off the UI
        // thread.
        Application.Current.Dispatcher.Invoke(() =>
        {
            dtInterlocutoresAlvos.ItemsSource = entidadesRelacionadas;
        });
    }
    #endregion Métodos Auxiliares
}
