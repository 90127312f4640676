/*
 * Converts map layers, cities, antennas, map markers and charts to and from Newtonsoft
 * JObject/JArray trees, with key names shared by each Serializar/Desserializar pair, so renaming a
 * key on one side breaks reading files written by the other. A layer nests its city object and its
 * marker array, and a pin marker nests its entity or link plus pin colours and size read from the
 * WPF control. Loading rebuilds each GMapMarker with a UCPin shape bound to the MapaMain window,
 * then applies the saved colours and size to that new shape. Charts carry the current App.Modelo
 * guid and version, and loading a chart builds entities before links so links can find their
 * endpoints by guid.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using GMap.NET;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using _solrezo.UTILS;
using _solrezo.Caseboard.DAL;
using System.Windows;
using GMap.NET.WindowsPresentation;
using static _solrezo.Caseboard.Entities.Grafico;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Realiza serialização e desserialização de diversos tipos de objetos para JSON
    /// </summary>
    public static partial class Serializador
    {
        /// <summary>
        /// Writes each layer as one JObject, in list order, delegating the city to SerializarCidade
        /// and the markers to SerializarMarcadores; an empty list yields an empty array.
        /// </summary>
        public static JArray SerializarCamadas(List<Camada> camadas)
        {

            JArray jcamadas = new JArray();
            foreach (var camada in camadas)
            {
                JObject jcamada = new JObject();
                jcamada["ID"] = camada.ID;
                jcamada["Nome"] = camada.Nome;     
                // The key is "Tipo", not the property name, and DesserializarCamada reads it back
                // under that key, as it does "TipoCaminho" for TipoDeCaminho.
                jcamada["Tipo"] = camada.TipoCamada;     
                jcamada["Imagem"] = camada.Imagem;     
                // A layer without a colour writes null for both keys, which loads back as an empty
                // colour name with a transparent brush.
                jcamada["Cor"] = camada.Cor?.Cor.ToString();
                jcamada["NomeCor"] = camada.Cor?.NomeCor.ToString();
                // SerializarCidade returns an empty object for a null city, which is how
                // DesserializarCamada later tells that no city was saved.
                jcamada["Cidade"] = SerializarCidade(camada?.Cidade);
                jcamada["Heated"] = camada.Heated;
                jcamada["TipoCaminho"] = camada.TipoDeCaminho;    
                jcamada["Marcadores"] = SerializarMarcadores(camada.Marcadores);

                jcamadas.Add(jcamada);
            }

            return jcamadas;
        }

        /// <summary>
        /// Desserializa o arquivo de camadas
        /// </summary>
        private static Camada DesserializarCamada(JObject jCamada, MapaMain mainWindow)
        {
            try
            {
                Camada camada = new Camada();

                // Apart from Nome, every key read here is required: a missing key gives a null
                // token, and the ToString or cast on it throws.
                camada.ID = Convert.ToInt32(jCamada["ID"]);
                camada.Nome = jCamada["Nome"]?.ToString();
                camada.TipoCamada = jCamada["Tipo"].ToString();
                camada.Imagem = jCamada["Imagem"].ToString();
                camada.Cor = new CorVisual(jCamada["NomeCor"].ToString(),
                                            _solrezo.UTILS.ImagemHelper.GetBrushFromHex(jCamada["Cor"].ToString()));
                camada.Heated = (bool)jCamada["Heated"];
                camada.TipoDeCaminho = jCamada["TipoCaminho"].ToString();

                // An empty "Cidade" object has no children, so Count() is 0 and the layer keeps
                // its default city.
                if (jCamada["Cidade"].Count() > 0)
                {
                    // The whole layer object is passed, because DesserializarCidade itself looks
                    // up the "Cidade" child.
                    camada.Cidade = DesserializarCidade(jCamada);
                }

                // Each marker entry must be a JObject; its UCPin shape is created against
                // mainWindow, so the window must exist before layers are loaded.
                foreach (JObject jMarcador in jCamada["Marcadores"])
                {
                    camada.Marcadores.Add(DesserializarMarcadores(jMarcador, mainWindow));
                }

                return camada;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Serializa a cidade de uma camada de mapa
        /// </summary>
        public static JObject SerializarCidade(Cidade cidade)
        {
            JObject jCidade = new JObject();

            try
            {
                // With a null city none of the keys are written, so the result is an empty object.
                if (cidade != null)
                {
                    jCidade["ID"] = cidade.ID;
                    jCidade["Nome"] = cidade.Nome;
                    jCidade["Estado"] = cidade.Estado;
                    jCidade["SiglaEstado"] = cidade.SiglaEstado;
                    jCidade["Cor"] = cidade.Cor?.Cor.ToString();
                    jCidade["NomeCor"] = cidade.Cor?.NomeCor;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return jCidade;
        }

        /// <summary>
        /// Desserializa a cidade de uma camada de mapa
        /// </summary>
        public static Cidade DesserializarCidade(JToken jCidade)
        {
            // Expects the parent object that holds a "Cidade" key, not the city object itself, and
            // needs all six keys present inside it.
            return new Cidade
            {
                ID = jCidade["Cidade"]["ID"].ToString(),
                Nome = jCidade["Cidade"]["Nome"].ToString(),
                SiglaEstado = jCidade["Cidade"]["SiglaEstado"].ToString(),
                Estado = jCidade["Cidade"]["Estado"].ToString(),
                Cor = new CorVisual(jCidade["Cidade"]["NomeCor"].ToString(),
                                    _solrezo.UTILS.ImagemHelper.GetBrushFromHex(jCidade["Cidade"]["Cor"].ToString()))
            };
        }

        /// <summary>
        /// Serializa a lista de antenas
        /// </summary>
        public static JArray SerializarERBS(List<ERB> erbs)
        {
            // Writes every antenna field flat in one object; the colour is stored twice, as its
            // value string and as its name, and both are null when the antenna has no colour.
            JArray jerbs = new JArray();
            foreach (ERB erb in erbs)
            {
                JObject jErb = new JObject();
                jErb["ID"] = erb.ID;
                jErb["Nome"] = erb.Nome;
                jErb["Azimute"] = erb.Azimute;
                jErb["Raio"] = erb.Raio;
                jErb["Latitude"] = erb.Latitude;
                jErb["Longitude"] = erb.Longitude;
                jErb["Endereco"] = erb.Endereco;
                jErb["Cor"] = erb.Cor?.Cor.ToString();
                jErb["NomeCor"] = erb.Cor?.NomeCor;

                jerbs.Add(jErb);
            }

            return jerbs;
        }

        /// <summary>
        /// Desserializa uma antena de JSON para objeto ERB
        /// </summary>
        private static ERB DesserializarERB(JObject jErb)
        {
            // Numbers are read by turning the token into a string and parsing it, so the Azimute,
            // Raio and ID values must hold text that parses as an integer.
            return new ERB
            {
                ID = Convert.ToInt32(jErb["ID"].ToString()),
                Nome = jErb["Nome"].ToString(),
                Azimute = Convert.ToInt32(jErb["Azimute"].ToString()),
                Raio = Convert.ToInt32(jErb["Raio"].ToString()),
                Latitude = Convert.ToDouble(jErb["Latitude"].ToString()),
                Longitude = Convert.ToDouble(jErb["Longitude"].ToString()),
                Endereco = jErb["Endereco"].ToString(),
                Cor = new CorVisual(jErb["NomeCor"].ToString(),
                                    _solrezo.UTILS.ImagemHelper.GetBrushFromHex(jErb["Cor"].ToString()))
            };
        }

        /// <summary>
        /// Serializa a lista de marcadores
        /// </summary>
        public static JArray SerializarMarcadores(List<GMapMarker> marcadores)
        {
            try
            {
                JArray jmarcadores = new JArray();
                foreach (GMapMarker marcador in marcadores)
                {
                    JObject jmarcador = new JObject();
                    // Only Lat and Lng are read when loading; the Position text is written
                    // alongside them.
                    jmarcador["Position"] = marcador.Position.ToString();
                    jmarcador["Lat"] = marcador.Position.Lat;
                    jmarcador["Lng"] = marcador.Position.Lng;
                    jmarcador["Shape"] = marcador.Shape.ToString();

                    // A pin with a null Tag, or with a Tag that is neither an entity nor a link,
                    // gets no Tag or Tipo key, and the null-Tag case also skips colours and size.
                    if (marcador.Shape is UCPin)
                    {
                        if (marcador.Tag != null)
                        {

                            if (marcador.Tag is EntidadeVisual)
                            {
                                jmarcador["Tag"] = SerializarEntidadeVisual((EntidadeVisual)marcador.Tag);
                                jmarcador["Tipo"] = "EntidadeVisual";
                            }
                            else if (marcador.Tag is LigacaoVisual)
                            {
                                jmarcador["Tag"] = SerializarLigacaoVisual((LigacaoVisual)marcador.Tag);
                                jmarcador["Tipo"] = "LigacaoVisual";
                                // Link pins also record a fixed icon name, "LigacaoBranco".
                                jmarcador["TipoIcone"] = "LigacaoBranco";
                            }

                            // Both pin images must be DrawingImage sources shaped as GetCorPin
                            // expects, or the cast there throws.
                            jmarcador["CorPinOut"] = GetCorPin(((UCPin)marcador.Shape).pinImageOut.Source);
                            jmarcador["CorPinIn"] = GetCorPin(((UCPin)marcador.Shape).pinImageIn.Source);
                            GetTamanhoPin(marcador, jmarcador);
                        }
                    }
                    else if (marcador.Shape is UCMarcador)
                    {
                        // A layer marker stores only the layer's ID as its Tag. For example, a
                        // layer with ID 5 writes Tag 5 and Tipo "Marcador"; on load that Tipo
                        // matches neither branch, so the marker gets the string "5" as Tag and no
                        // Shape.
                        if (marcador.Tag != null && marcador.Tag is Camada)
                        {
                            jmarcador["Tag"] = ((Camada)marcador.Tag).ID;
                            jmarcador["Tipo"] = "Marcador";
                        }

                    }
                    else
                    {
                        // Markers with any other shape write empty strings for both keys.
                        jmarcador["Tag"] = "";
                        jmarcador["Tipo"] = "";
                    }

                    jmarcadores.Add(jmarcador);
                }

                return jmarcadores;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Desserializa um marcador de JSON para objeto GMapMarker
        /// </summary>
        private static GMapMarker DesserializarMarcadores(JObject jMarcador, MapaMain mainWindow)
        {
            // The position is rebuilt only from the numeric Lat and Lng keys.
            GMapMarker novoMarcador = new GMapMarker(new PointLatLng(Convert.ToDouble(jMarcador["Lat"].ToString()),
                                                       Convert.ToDouble(jMarcador["Lng"].ToString())));

            // Non-pin markers are written with an empty Tag, and markers whose Tag was null have
            // no Tag key at all. Both get no Tag or Shape here.
            if ((jMarcador["Tag"]?.ToString() ?? "") != "")
            {
                // Tipo is matched by substring, checked for "EntidadeVisual" first and then
                // "LigacaoVisual".
                if (jMarcador["Tipo"].ToString().Contains("EntidadeVisual"))
                {
                    novoMarcador.Tag = DesserializarEntidadeVisual(jMarcador["Tag"] as JObject);
                    // The Shape must be set before SetCorPin and SetTamanhoPin, since both cast
                    // novoMarcador.Shape to UCPin.
                    novoMarcador.Shape = new UCPin(mainWindow, novoMarcador, (EntidadeVisual)novoMarcador.Tag, null, false);
                    SetCorPin(novoMarcador, jMarcador);
                    SetTamanhoPin(novoMarcador, jMarcador);
                }
                else if (jMarcador["Tipo"].ToString().Contains("LigacaoVisual"))
                {
                    // Both endpoint entities are rebuilt from the link's own nested JSON and
                    // passed to DesserializarLigacaoVisual.
                    EntidadeVisual entidadeA = DesserializarEntidadeVisual(jMarcador["Tag"]["EntidadeVisualA"] as JObject);
                    EntidadeVisual entidadeB = DesserializarEntidadeVisual(jMarcador["Tag"]["EntidadeVisualB"] as JObject);

                    novoMarcador.Tag = DesserializarLigacaoVisual(jMarcador["Tag"] as JObject, entidadeA, entidadeB);
                    novoMarcador.Shape = new UCPin(mainWindow, novoMarcador, null, (LigacaoVisual)novoMarcador.Tag, false);
                    SetCorPin(novoMarcador, jMarcador);
                    SetTamanhoPin(novoMarcador, jMarcador);
                }
                else
                {
                    // Any other Tipo keeps the raw Tag text and leaves the marker without a Shape.
                    novoMarcador.Tag = jMarcador["Tag"].ToString();
                }
            }

            return novoMarcador;
        }

        /// <summary>
        /// Obtém a cor do marcador para ser persistido
        /// </summary>
        private static string GetCorPin(ImageSource imgSource)
        {
            try
            {
                // Requires a DrawingImage whose Drawing is a DrawingGroup with a GeometryDrawing
                // as its first child; any other structure fails the casts.
                DrawingImage source = ((DrawingImage)imgSource).Clone();
                var drawingGroup = source.Drawing;

                DrawingCollection children = ((DrawingGroup)drawingGroup).Children;
                GeometryDrawing geometryDrawing = (GeometryDrawing)children[0];

                // For a solid brush this is the WPF "#AARRGGBB" text. For example, opaque red
                // gives "#FFFF0000", which SetCorPin turns back into a SolidColorBrush through
                // BrushConverter.
                return geometryDrawing.Brush.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Seta a cor do pin de acordo com o obtido do arquivo
        /// </summary>
        private static void SetCorPin(GMapMarker novoMarcador, JObject jMarcador)
        {
            // The saved colour text must describe a solid colour, because the converter's result
            // is cast to SolidColorBrush.
            SolidColorBrush corPinOut = (SolidColorBrush)new BrushConverter().ConvertFrom(jMarcador["CorPinOut"].ToString());
            SolidColorBrush corPinIn = (SolidColorBrush)new BrushConverter().ConvertFrom(jMarcador["CorPinIn"].ToString());

            ((UCPin)novoMarcador.Shape).pinImageOut.Source = ImagemHelper.AlterarCorDrawingImage(((UCPin)novoMarcador.Shape).pinImageOut.Source,
                                                                                           corPinOut);

           ((UCPin)novoMarcador.Shape).pinImageIn.Source = ImagemHelper.AlterarCorDrawingImage(((UCPin)novoMarcador.Shape).pinImageIn.Source,
               corPinIn);
        }

        /// <summary>
        /// Obtém o tamanho do marcador, com o intuito de persistir
        /// </summary>
        private static void GetTamanhoPin(GMapMarker marcador, JObject jMarcador)
        {
            // Adds the size keys to the JObject it is given and returns nothing, so it must be
            // called on the marker's object before that object is added to the array.
            try
            {
                // Stores the inner grid's size and the outer grid's four margins, the six values
                // SetTamanhoPin reads back.
                jMarcador["PinHeight"] = ((UCPin)marcador.Shape).grdPin.Height;
                jMarcador["PinWidth"] = ((UCPin)marcador.Shape).grdPin.Width;
                jMarcador["PinMargemLeft"] = ((UCPin)marcador.Shape).grdPrincipalPin.Margin.Left;
                jMarcador["PinMargemTop"] = ((UCPin)marcador.Shape).grdPrincipalPin.Margin.Top;
                jMarcador["PinMargemRight"] = ((UCPin)marcador.Shape).grdPrincipalPin.Margin.Right;
                jMarcador["PinMargemBottom"] = ((UCPin)marcador.Shape).grdPrincipalPin.Margin.Bottom;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Seta o tamanho do marcador de acordo com o obtido do arquivo
        /// </summary>
        private static void SetTamanhoPin(GMapMarker marcador, JObject jMarcador)
        {
            try
            {
                ((UCPin)marcador.Shape).grdPin.Height = Convert.ToDouble(jMarcador["PinHeight"]);
                ((UCPin)marcador.Shape).grdPin.Width = Convert.ToDouble(jMarcador["PinWidth"]);

                double left = Convert.ToDouble(jMarcador["PinMargemLeft"]);
                double top = Convert.ToDouble(jMarcador["PinMargemTop"]);
                double right = Convert.ToDouble(jMarcador["PinMargemRight"]);
                double bottom = Convert.ToDouble(jMarcador["PinMargemBottom"]);

                ((UCPin)marcador.Shape).grdPrincipalPin.Margin = new Thickness(left, top, right, bottom);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Exporta grafico
        /// </summary>
        /// <param name="grafico"></param>
        /// <param name="modelo"></param>
        public static JObject SerializarGrafico(GraficoConfiguracoesGerais grafico, bool modelo = false)
        {
            JObject jgrafico = new JObject();
            try
            {
                // Every chart is stamped with the current data model's guid and version, which
                // DesserializarGrafico checks when loading.
                jgrafico["GuidModelo"] = App.Modelo.GuID.ToString();
                jgrafico["VersaoModelo"] = App.Modelo.Versao;
                jgrafico["MarcaDagua"] = SerializarMarcaDagua(grafico.MarcaDagua);
                jgrafico["Configuracoes"] = SerializarGraficoConfiguracoes(grafico);

                // With modelo set, only the watermark and configurations are written, with no
                // entities or links.
                if (modelo == false)
                {
                    jgrafico["Entidades"] = SerializarGraficoEntidades(grafico.ListaEntidades);
                    jgrafico["Ligacoes"] = SerializarGraficoLigacoes(grafico.ListaLigacoes);
                }
            }
            catch
            {
                throw;
            }

            return jgrafico;
        }

        /// <summary>
        /// Importa grafico
        /// </summary>
        /// <param name="jGrafico"></param>
        /// <param name="listaPaleta"></param>
        /// <param name="modelo"></param>
        public static GraficoConfiguracoesGerais DesserializarGrafico(JObject jGrafico, List<GraficoPaletaPersonalizada> listaPaleta, bool modelo = false)
        {
            GraficoConfiguracoesGerais grafico = new GraficoConfiguracoesGerais();
            try
            {
                // A chart from a different data model is rejected with a localized message; the
                // guid text must parse, or Guid.Parse throws first.
                if (Guid.Parse(jGrafico["GuidModelo"].ToString()) != App.Modelo.GuID)
                {
                    throw new Exception(Lang.Message("O_arquivo_informado_foi_preparado_em_um_modelo_de_dados_diferente_do_atual_e_nao_pode_ser_carregado"));
                }

                int versao = (int)jGrafico["VersaoModelo"];
                // A version mismatch does not stop the load; the result is passed to each
                // configuration so it can read older or newer data accordingly.
                bool mesmaVersao = versao == App.Modelo.Versao;

                grafico.MarcaDagua = DesserializarMarcaDagua(jGrafico["MarcaDagua"] as JObject);

                foreach (JObject conf in jGrafico["Configuracoes"])
                {
                    grafico.ListaConfiguracoes.Add(DesserializarGraficoConfiguracoes(conf, mesmaVersao, listaPaleta));
                }

                // When modelo is false, the file must contain "Entidades" and "Ligacoes" arrays.
                if (modelo == false)
                {
                    // Entities are indexed by Guid so links can find them; if two entities share a
                    // Guid, both go into the list but the later one wins in this map.
                    Dictionary<string, Entidade> listaEntidades = new Dictionary<string, Entidade>();

                    foreach (JToken jentidade in jGrafico["Entidades"])
                    {
                        Entidade entidade = DesserializarEntidade((JObject)jentidade);
                        grafico.ListaEntidades.Add(entidade);
                        listaEntidades[entidade.Guid] = entidade;
                    }

                    foreach (JObject jlig in jGrafico["Ligacoes"])
                    {
                        // A link is added only when both endpoint guids match loaded entities; any
                        // other link is silently skipped.
                        if (listaEntidades.ContainsKey(jlig["GuidEntidadeA"].ToString())
                             && listaEntidades.ContainsKey(jlig["GuidEntidadeB"].ToString()))
                        {
                            Entidade entidadeA = listaEntidades[jlig["GuidEntidadeA"].ToString()];
                            Entidade entidadeB = listaEntidades[jlig["GuidEntidadeB"].ToString()];
                            grafico.ListaLigacoes.Add(DesserializarLigacao(jlig, entidadeA, entidadeB));
                        }
                    }

                    listaEntidades = null;
                }
            }
            catch
            {
                throw;
            }
            return grafico;
        }
    }
}
