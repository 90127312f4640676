/*
 * Resolves map coordinates for entities and links so they can be plotted. Items whose Latitude and
 * Longitude attributes are filled are used as they are. The rest get address parts from the
 * Caseboard/Mapa standard-item mapping or, failing that, from semantic types, and those addresses
 * are geocoded over HTTP, either by street and city or by postal code and number. A single
 * AtributoHelperGetParametros per entity batch is passed along and has its AtributoModelo
 * reassigned before every attribute read. Progress is reported through ucProgressBar, always via
 * Dispatcher.Invoke, so the calls also work from the Parallel.For worker threads.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.MapProviders;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Effects;
using System.Text.RegularExpressions;
using _solrezo.Caseboard.DAL;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for MapaMain.xaml
    /// </summary>
    public partial class MapaMain : ChromelessWindow
    {
        /// <summary>
        /// Returns the entities that have stored coordinates, followed by the entities that were
        /// located through an address lookup. Entities for which no address can be assembled are
        /// added to the caller's entidadesNaoEncontradas list instead, so that list must not be
        /// null. Example: of five entities, two carry coordinates, one has a usable address and two
        /// have nothing; the result then holds three items and entidadesNaoEncontradas gains two.
        /// </summary>
        private async Task<List<EntidadeMapa>> RetornaEntidadesComLatitudeELongitude(List<Entidade> entidades, List<Entidade> entidadesNaoEncontradas)
        {
            List<EntidadeMapa> entidadesMapa = new List<EntidadeMapa>();
            List<EntidadeMapa> entidadesMapaPorTipoSemantico = new List<EntidadeMapa>();
            List<Entidade> entidadesPorTipoSemanticoPadrao = new List<Entidade>();
            List<Entidade> entidadesEndereco = new List<Entidade>();

            // This one parameter object is reused for every read here and in the address helpers.
            // AtributoModelo is overwritten before each read, so no read may rely on its previous
            // value.
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros();
            getParametros.AplicarMascara = false;
            getParametros.RetornarComoString = false;

            object latGet;
            object longGet;
            double latitude;
            double longitude;

            int count = 0;
            // Determinate mode with one step per entity lets the increments below fill the bar
            // exactly.
            Dispatcher.Invoke(() =>
            {
                ucProgressBar.progressBar.IsIndeterminate = false;
                ucProgressBar.progressBar.Progress = 0;
                ucProgressBar.progressBar.Maximum = entidades.Count();
            });

            foreach (var entidade in entidades)
            {

                Dispatcher.Invoke(() =>
                {
                    // count is zero-based and only increments at the end of the iteration, so with
                    // three entities the labels show 0, 1 and 2.
                    ucProgressBar.SetLabel(Lang.Message("Verificando_coordenadas_P0_de_P1", count, entidades.Count()));
                });
                // The standard attribute is found by its display name on every pass; if none is
                // named Latitude, AtributoModelo becomes null and EntidadeHelper decides the
                // result.
                getParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.NomeExibicao == "Latitude").FirstOrDefault();
                latGet = EntidadeHelper.GetValorAtributo(entidade, getParametros);

                getParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.NomeExibicao == "Longitude").FirstOrDefault();
                longGet = EntidadeHelper.GetValorAtributo(entidade, getParametros);

                // Both values must be present; an entity with only one of them is treated like one
                // with none.
                if (latGet != null && longGet != null)
                {
                    string latStr = latGet.ToString();                                                                          
                    string lngStr = longGet.ToString();

                    // TryParse uses the current culture and its result is ignored, so unparsable
                    // text yields 0 and the entity stays here instead of going to the address
                    // fallback.
                    double.TryParse(latStr, out latitude);
                    double.TryParse(lngStr, out longitude);

                    EntidadeMapa entidadeMapa = new EntidadeMapa();
                    entidadeMapa._Entidade = entidade;
                    entidadeMapa.Latitude = latitude;
                    entidadeMapa.Longitude = longitude;
                    entidadesMapa.Add(entidadeMapa);
                }
                else
                {
                    // Deferring these entities means the whole first progress phase finishes
                    // before any network lookup starts.
                    entidadesPorTipoSemanticoPadrao.Add(entidade);
                }

                Dispatcher.Invoke(() =>
                {
                    ucProgressBar.progressBar.Progress += 1;
                });
                count++;
            }

            // The fallback phase, and its progress-bar changes, run only when at least one entity
            // lacked coordinates.
            if (entidadesPorTipoSemanticoPadrao.Count() > 0)
            {
                Dispatcher.Invoke(() =>
                {
                    ucProgressBar.progressBar.IsIndeterminate = true;
                    ucProgressBar.SetLabel(Lang.Message("Verificando_tipos_semanticos"));
                });

                foreach (var entidade in entidadesPorTipoSemanticoPadrao)
                {
                    // Yields an EntidadeMapa with address parts but no coordinates yet, or null
                    // when neither the mapping nor the semantic type gives a usable combination.
                    EntidadeMapa entidadeMapa = VerificarEntidadePorItemPadraoEndereco(entidade, getParametros);
                    if (entidadeMapa != null)
                    {
                        entidadesMapaPorTipoSemantico.Add(entidadeMapa);
                    }
                    else
                    {
                        entidadesNaoEncontradas.Add(entidade);
                    }
                }

                if (entidadesMapaPorTipoSemantico.Count() > 0)
                {
                    // The returned list is the same instance that was passed in; its elements
                    // receive Latitude and Longitude from the lookups.
                    entidadesMapaPorTipoSemantico = await BuscarLatLngCepOuEndereco(entidadesMapaPorTipoSemantico);
                }

                // The bar goes back to indeterminate for the final preparation step that follows
                // the address lookups.
                Dispatcher.Invoke(() =>
                {
                    ucProgressBar.progressBar.IsIndeterminate = true;
                    ucProgressBar.SetLabel(Lang.Message("Preparando_dados"));
                });
            }

            // Address-located entities are appended after the directly located ones, which keeps
            // the two groups in order.
            if (entidadesMapaPorTipoSemantico.Count() > 0)
            {
                entidadesMapa.AddRange(entidadesMapaPorTipoSemantico);
            }

            return entidadesMapa;
        }

        /// <summary>
        /// Resets the progress bar for the address phase and starts one lookup per list index, each
        /// writing coordinates into its own element. The count value passed to each lookup is only
        /// used for the progress label.
        /// </summary>
        public async Task<List<EntidadeMapa>> BuscarLatLngCepOuEndereco(List<EntidadeMapa> entidadesEndereco)
        {
            int count = 0;
            Dispatcher.Invoke(() =>
            {
                ucProgressBar.progressBar.IsIndeterminate = false;
                ucProgressBar.progressBar.Progress = 0;
                ucProgressBar.progressBar.Maximum = entidadesEndereco.Count();
            });

            await Task.Run(() =>
            {
                // Running Parallel.For inside Task.Run keeps the loop off the calling thread; each
                // index reads and writes only entidadesEndereco[item].
                Parallel.For(0, entidadesEndereco.Count(), new Action<int>(async (int item) =>
                {
                    await ExecutarConsultaDeEndereco(entidadesEndereco, count, item);
                    count++;
                }));
            });

            return entidadesEndereco;
        }

        /// <summary>
        /// Geocodes one element by street or by postal code and then advances the progress bar. The
        /// lookup methods write the coordinates onto the element itself, which is why their return
        /// values are not used here.
        /// </summary>
        private async Task ExecutarConsultaDeEndereco(List<EntidadeMapa> entidadesEndereco, int count, int item)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Message("Resgatando_coordenadas_do_item_P0_de_P1", count, entidadesEndereco.Count()));
                });

                EntidadeMapa entidadeMapa = entidadesEndereco[item];
                string stnumero;
                string strCompleta;

                // Logradouro is null only when the element was built from number and CEP, so in
                // that case Cep is set and the postal-code route applies; otherwise street and
                // city are used.
                if (entidadeMapa.Logradouro != null)
                {
                    // An empty number leaves a trailing space: Logradouro "Rua A" with no number
                    // gives "Rua A ".
                    stnumero = string.IsNullOrEmpty(entidadeMapa.Numero) == false ? entidadeMapa.Numero : "";

                    strCompleta = entidadeMapa.Logradouro + " " + stnumero;

                    ProcurarEnderecoAsync(strCompleta, entidadeMapa.Cidade, entidadeMapa);
                }
                else
                {
                    BuscarPorCepComNumeroAsync(entidadeMapa.Cep, entidadeMapa.Numero, entidadeMapa);
                }

                // The step is counted only when the lookup returns without an exception.
                Dispatcher.Invoke(() =>
                {
                    ucProgressBar.progressBar.Progress += 1;
                });
            }
            catch (Exception ex)
            {
                // WebClient puts an HTTP 429 status into the exception text. On that text the
                // thread waits two seconds and retries the same element, and it keeps doing so for
                // as long as 429 comes back. Any other exception is swallowed, and the element
                // keeps the coordinates it already had.
                if (ex.Message.Contains("(429) Too Many Requests."))
                {
                    Thread.Sleep(2000);

                    await ExecutarConsultaDeEndereco(entidadesEndereco, count, item);
                }
            }
        }

        /// <summary>
        /// Geocodes free-text address within a city through an HTTP JSON service and writes the
        /// first result's display position into entidadeMapa, which is also returned. The call
        /// blocks during the download; a response with no result sets the coordinates to 0,0.
        /// </summary>
        public EntidadeMapa ProcurarEnderecoAsync(string endereco, string cidade, EntidadeMapa entidadeMapa)
        {
            PointLatLng point = new PointLatLng(0, 0);

            double lat;
            double lon;

            // Busca a contida na cidade destinada
            var rx = new Regex("#");
            // In a URL, '#' starts a fragment and would cut off the rest of the query, so it is
            // removed before spaces become %20. Example: "Rua A #10" with city "X" becomes
            // "Rua%20A%2010&city=X".
            endereco = rx.Replace(endereco, "");
            endereco = endereco.Replace(" ", "%20");
            endereco = endereco + "&city=" + cidade;

            string url = "https://geocoder.api.here.com/6.2/geocode.json";
            url += "?searchtext=" + endereco;
            url += "&app_id=YOUR_HERE_APP_ID";
            url += "&app_code=YOUR_HERE_APP_CODE";

            WebClient web = new WebClient();
            // The proxy comes from the application configuration, so requests go through the
            // configured proxy.
            web.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
            string json = web.DownloadString(url);

            // Only the first result of the first view is used. SelectToken returns null when any
            // step of the path is missing, such as an empty Result array, and that gives 0,0.
            JToken obj = JObject.Parse(json).SelectToken("Response.View[0].Result[0].Location.DisplayPosition");
            if (obj == null)
            {
                point = new PointLatLng(0, 0);
            }
            else
            {
                // Parse results are ignored, so a value that does not parse in the current culture
                // becomes 0.
                double.TryParse(obj["Latitude"].ToString(), out lat);
                double.TryParse(obj["Longitude"].ToString(), out lon);

                point = new PointLatLng(lat, lon);
            }

            entidadeMapa.Latitude = point.Lat;
            entidadeMapa.Longitude = point.Lng;

            return entidadeMapa;
        }

        /// <summary>
        /// Locates a postal code and house number with three HTTP calls. First it geocodes the
        /// postal code alone, then it reverse-geocodes that point to get street, state and city,
        /// and last it searches "street+number+state" in that city through ProcurarEndereco.
        /// Coordinates are written only when the first call finds a position; otherwise
        /// entidadeMapa comes back unchanged.
        /// </summary>
        public EntidadeMapa BuscarPorCepComNumeroAsync(string cep, string numero, EntidadeMapa entidadeMapa)
        {
            PointLatLng point = new PointLatLng(0, 0);

            double lat;
            double lon;
            string url = "";

            // '#' is removed as in the street search, and spaces are dropped entirely, so "12345
            // 678" becomes "12345678".
            var rx = new Regex("#");
            cep = rx.Replace(cep, "");
            cep = cep.Replace(" ", "");

            url = "https://geocode.search.hereapi.com/v1/geocode";
            url += "?apiKey=YOUR_HERE_API_KEY";
            url = url + "&q=" + cep;
            WebClient web = new WebClient();
            web.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();

            string json = web.DownloadString(url);

            // Uses the position of the first item; a response with no items gives null and skips
            // the reverse lookup.
            JToken obj = JObject.Parse(json).SelectToken("items[0].position");

            if (obj != null)
            {
                double.TryParse(obj["lat"].ToString(), out lat);
                double.TryParse(obj["lng"].ToString(), out lon);

                // The current culture may format decimals with a comma. Replacing commas with dots
                // keeps the "lat,lng" pair unambiguous: -23,5 and -46,6 become "-23.5,-46.6".
                string latitude = lat.ToString();
                string longitude = lon.ToString();
                latitude = latitude.Replace(",", ".");
                longitude = longitude.Replace(",", ".");

                url = "";
                // Reverse results are requested in Portuguese (Brazil), and the coordinate pair
                // goes in the at parameter.
                url = "https://revgeocode.search.hereapi.com/v1/revgeocode?lang=pt-BR";
                url += "&apiKey=YOUR_HERE_API_KEY";
                url += "&at";
                url = url + "=" + latitude + "," + longitude;

                json = web.DownloadString(url);

                JToken jEndereco = JObject.Parse(json).SelectToken("items[0].address");

                // Example: street "Rua A", number "10" and state "SP" give "Rua A+10+SP", which is
                // then searched within the returned city.
                string endereco = jEndereco["street"].ToString() + "+" + numero;
                endereco = endereco + "+" + jEndereco["state"].ToString();

                point = ProcurarEndereco(endereco, jEndereco["city"].ToString());

                // ProcurarEndereco returns a PointLatLng whose Lat and Lng are copied onto the
                // entity.
                entidadeMapa.Latitude = point.Lat;
                entidadeMapa.Longitude = point.Lng;
            }

            return entidadeMapa;
        }

        /// <summary>
        /// Resolves link coordinates in parallel and returns only the links that got coordinates. A
        /// link with no stored coordinates and no address from VerificarLigacaoPorTipoSemantico is
        /// left out without being reported. The order of the result depends on thread scheduling,
        /// not on the order of listaLigacoes.
        /// </summary>
        private async Task<List<LigacaoMapa>> RetornaLigacoesComLatitudeELongitude(List<Ligacao> listaLigacoes)
        {
            List<LigacaoMapa> ligacoesMapa = new List<LigacaoMapa>();

            await Task.Run(() =>
            {
                Parallel.For(0, listaLigacoes.Count(), new Action<int>((int item) =>
                {
                    Ligacao ligacao = listaLigacoes[item];
                    // Each iteration needs its own parameter object because AtributoModelo is
                    // reassigned before every read, and parallel iterations would otherwise
                    // overwrite each other's value.
                    AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros();
                    getParametros.AplicarMascara = false;
                    getParametros.RetornarComoString = false;

                    getParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.NomeExibicao == "Latitude").FirstOrDefault();
                    object latGet = LigacaoHelper.GetValorAtributo(ligacao, getParametros);

                    getParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.NomeExibicao == "Longitude").FirstOrDefault();
                    object longGet = LigacaoHelper.GetValorAtributo(ligacao, getParametros);

                    // Both values must be present, as for entities, and an unparsable value
                    // becomes 0 through TryParse.
                    if (latGet != null && longGet != null)
                    {
                        string latStr = latGet.ToString();
                        string lngStr = longGet.ToString();

                        double latitude;
                        double longitude;
                        double.TryParse(latStr, out latitude);
                        double.TryParse(lngStr, out longitude);

                        LigacaoMapa ligacaoMapa = new LigacaoMapa();
                        ligacaoMapa._Ligacao = ligacao;
                        ligacaoMapa.Latitude = latitude;
                        ligacaoMapa.Longitude = longitude;
                        // List<T> is not thread-safe, so every Add from the parallel iterations is
                        // serialized by locking the list itself.
                        lock (ligacoesMapa)
                        {
                            ligacoesMapa.Add(ligacaoMapa);
                        }
                    }
                    else
                    {
                        LigacaoMapa ligacaoMapa = VerificarLigacaoPorTipoSemantico(ligacao, getParametros);
                        if (ligacaoMapa != null)
                        {
                            // A null Logradouro selects the lookup by Cep and Numero; otherwise
                            // "Logradouro+Numero", such as "Rua A+10", is searched in Cidade.
                            if (ligacaoMapa.Logradouro == null)
                            {
                                PointLatLng coordenadaBuscaCep = BuscarPorCepComNumero(ligacaoMapa.Cep, ligacaoMapa.Numero);
                                ligacaoMapa.Latitude = coordenadaBuscaCep.Lat;
                                ligacaoMapa.Longitude = coordenadaBuscaCep.Lng;
                                lock (ligacoesMapa)
                                {
                                    ligacoesMapa.Add(ligacaoMapa);
                                }
                            }
                            else
                            {
                                string endereco = ligacaoMapa.Logradouro + "+" + ligacaoMapa.Numero;
                                PointLatLng point = ProcurarEndereco(endereco, ligacaoMapa.Cidade);
                                ligacaoMapa.Latitude = point.Lat;
                                ligacaoMapa.Longitude = point.Lng;
                                lock (ligacoesMapa)
                                {
                                    ligacoesMapa.Add(ligacaoMapa);
                                }
                            }
                        }
                    }
                }));
            });
            return ligacoesMapa;
        }

        /// <summary>
        /// Gathers address parts from the standard item whose system is Caseboard and whose
        /// provider is Mapa. Its interface fields (Logradouro, Número, Cidade, UF, CEP) are mapped
        /// to this model's attributes by name. If that item exists but has no entry for the
        /// entity's model, the method returns null without trying semantic types. If the item is
        /// absent, or the values fit no combination, VerificarEntidadePorTipoSemanticoEndereco
        /// decides the result.
        /// </summary>
        public EntidadeMapa VerificarEntidadePorItemPadraoEndereco(Entidade entidade, AtributoHelperGetParametros getParametros)
        {
            ItemPadrao itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Sistema == "Caseboard" && ite.Provedor == "Mapa");
            if (itemPadrao != null)
            {
                EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNoCaseboard == entidade.EntidadeModelo.Nome);
                if (entidadePadrao == null)
                {
                    return null;
                }

                AtributoPadrao atributoPadrao = null;

                // A field stays empty when its mapping or attribute is missing; a read can also
                // make it null through ?.ToString(), and IsNullOrEmpty treats both cases alike.
                string logradouro = "";
                string numero = "";
                string cidade = "";
                string cep = "";
                string estado = "";

                atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Logradouro");
                if (atributoPadrao != null)
                {
                    // The standard entry holds the Caseboard attribute name, and the model
                    // attribute with that name becomes the AtributoModelo for the read.
                    AtributoModelo atributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
                    if (atributoModelo != null)
                    {
                        getParametros.AtributoModelo = atributoModelo;
                        logradouro = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                    }
                }

                atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Número");
                if (atributoPadrao != null)
                {
                    AtributoModelo atributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
                    if (atributoModelo != null)
                    {
                        getParametros.AtributoModelo = atributoModelo;
                        numero = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                    }
                }

                atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Cidade");
                if (atributoPadrao != null)
                {
                    AtributoModelo atributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
                    if (atributoModelo != null)
                    {
                        getParametros.AtributoModelo = atributoModelo;
                        cidade = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                    }
                }

                atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "UF");
                if (atributoPadrao != null)
                {
                    AtributoModelo atributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
                    if (atributoModelo != null)
                    {
                        getParametros.AtributoModelo = atributoModelo;
                        estado = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                    }
                }

                atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "CEP");
                if (atributoPadrao != null)
                {
                    AtributoModelo atributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
                    if (atributoModelo != null)
                    {
                        getParametros.AtributoModelo = atributoModelo;
                        cep = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                    }
                }

                // Combinations are tried in priority order: street, number and city (UF copied as
                // read, possibly empty); then number and CEP; then street and city alone. Example:
                // street "Rua A", empty number, city "X" and CEP "123" fail the first two and
                // match the third, so the CEP is dropped.
                if (string.IsNullOrEmpty(logradouro) == false && string.IsNullOrEmpty(numero) == false && string.IsNullOrEmpty(cidade) == false)
                {
                    return new EntidadeMapa
                    {
                        _Entidade = entidade,
                        Logradouro = logradouro,
                        Numero = numero,
                        Cidade = cidade,
                        UF = estado
                    };
                }
                else if (string.IsNullOrEmpty(numero) == false && string.IsNullOrEmpty(cep) == false)
                {
                    // Leaving Logradouro null here is what sends ExecutarConsultaDeEndereco to the
                    // postal-code lookup.
                    return new EntidadeMapa
                    {
                        _Entidade = entidade,
                        Numero = numero,
                        Cep = cep,
                    };
                }
                else if (string.IsNullOrEmpty(logradouro) == false && string.IsNullOrEmpty(cidade) == false)
                {
                    return new EntidadeMapa
                    {
                        _Entidade = entidade,
                        Logradouro = logradouro,
                        Cidade = cidade
                    };
                }
            }

            // Reached when there is no Caseboard/Mapa standard item or when the mapped values
            // matched no combination.
            return VerificarEntidadePorTipoSemanticoEndereco(entidade, getParametros); //Via tipo semântico;
        }

        //Via tipo semântico
        public EntidadeMapa VerificarEntidadePorTipoSemanticoEndereco(Entidade entidade, AtributoHelperGetParametros getParametros)
        {
            // Finds address parts by semantic type instead of by configured mapping. This applies
            // only to models whose semantic type equals the localized Endereco label, and each
            // part comes from the first attribute whose semantic type matches the localized label
            // for it. The method returns null for other models or when no combination is
            // satisfied.
            string logradouro = "";
            string numero = "";
            string cidade = "";
            string cep = "";

            // The comparisons use localized labels, so the model's semantic types must match the
            // labels of the current language.
            if (entidade.EntidadeModelo.TipoSemantico == Lang.Label("Endereco"))
            {
                AtributoModelo? atributoModelo = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == Lang.Label("Logradouro"));
                if (atributoModelo != null)
                {
                    getParametros.AtributoModelo = atributoModelo;
                    logradouro = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                }
                AtributoModelo? atributoModelo2 = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == Lang.Label("Numero"));
                if (atributoModelo2 != null)
                {
                    getParametros.AtributoModelo = atributoModelo2;
                    numero = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                }
                AtributoModelo? atributoModelo3 = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == Lang.Label("Cidade"));
                if (atributoModelo3 != null)
                {
                    getParametros.AtributoModelo = atributoModelo3;
                    cidade = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                }
                // The postal-code attribute is matched first by the literal "CEP" and only then by
                // the localized Cep label, so either form in the model is accepted.
                AtributoModelo? atributoModelo4 = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == "CEP");
                if (atributoModelo4 == null)
                {
                    atributoModelo4 = entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == Lang.Label("Cep"));
                }
                if (atributoModelo4 != null)
                {
                    getParametros.AtributoModelo = atributoModelo4;
                    cep = EntidadeHelper.GetValorAtributo(entidade, getParametros)?.ToString();
                }
                // Same priority order as the standard-item path, but UF is never read here, so
                // even the first combination carries no state.
                if (string.IsNullOrEmpty(logradouro) == false && string.IsNullOrEmpty(numero) == false && string.IsNullOrEmpty(cidade) == false)
                {
                    EntidadeMapa entidadeMapa = new EntidadeMapa();
                    entidadeMapa._Entidade = entidade;
                    entidadeMapa.Logradouro = logradouro;
                    entidadeMapa.Numero = numero;
                    entidadeMapa.Cidade = cidade;
                    return entidadeMapa;
                }
                else if (string.IsNullOrEmpty(numero) == false && string.IsNullOrEmpty(cep) == false)
                {
                    EntidadeMapa entidadeMapa = new EntidadeMapa();
                    entidadeMapa._Entidade = entidade;
                    entidadeMapa.Numero = numero;
                    entidadeMapa.Cep = cep;
                    return entidadeMapa;
                }
                else if (string.IsNullOrEmpty(logradouro) == false && string.IsNullOrEmpty(cidade) == false)
                {
                    EntidadeMapa entidadeMapa = new EntidadeMapa();
                    entidadeMapa._Entidade = entidade;
                    entidadeMapa.Logradouro = logradouro;
                    entidadeMapa.Cidade = cidade;
                    return entidadeMapa;
                }

            }

            // Null marks the entity as not locatable, and RetornaEntidadesComLatitudeELongitude
            // then adds it to entidadesNaoEncontradas.
            return null;
        }
    }
}
