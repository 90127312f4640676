using System;
using System.Linq;
using System.Text;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// The map (MapaMain): the Entities, SEC and BLL paths the window calls, with the arguments it passes.
    /// The marker placement and the tower's coverage sector (CamadaERB) are UI code over GMap.NET; what the backend
    /// gives them is the coordinates, azimuth and radius read here.
    /// </summary>
    public class MapTests
    {
        /// <summary>The model "Local", with the tower attributes CriarERBsImportadas finds by semantic type.</summary>
        static EntidadeModelo Local()
        {
            var local = new EntidadeModelo { NomeTabelaBanco = "local", Icones = { "local" } };
            local.SetNome("Local");
            foreach (string nome in new[] { "azimute", "raio" })
            {
                var atributo = new AtributoModelo { Tipo = TipoDeDado.NumeroInteiro, Visivel = true, Editavel = true, TipoSemantico = nome == "azimute" ? "Azimute" : "Raio" };
                atributo.SetNome(nome);
                local.Atributos.Add(atributo);
            }
            return local;
        }

        /// <summary>MapaMain.AtualizarLatitudeLongitudeDaEntidade: the coordinates written into the standard attributes.</summary>
        static void Posicionar(Entidade entidade, double latitude, double longitude)
        {
            JObject j = entidade.GetJAtributos();
            foreach (var (nome, valor) in new[] { ("Latitude", latitude), ("Longitude", longitude) })
                AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros
                {
                    GerarHash = false, MascaraCustomizada = "", ValorAtributo = valor.ToString(),
                    AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == nome)
                });
            entidade.SetJAtributos(j, true);
        }

        /// <summary>MapaMain.RetornaEntidadesComLatitudeELongitude: null when the entity goes to the address path.</summary>
        static (double, double)? Coordenadas(Entidade entidade)
        {
            var p = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = false };
            p.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.NomeExibicao == "Latitude");
            object lat = EntidadeHelper.GetValorAtributo(entidade, p);
            p.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.NomeExibicao == "Longitude");
            object lng = EntidadeHelper.GetValorAtributo(entidade, p);
            if (lat == null || lng == null)
                return null;
            double.TryParse(lat.ToString(), out double latitude);
            double.TryParse(lng.ToString(), out double longitude);
            return (latitude, longitude);
        }

        [Fact]
        public void Coordinates_ThePlacedEntityKeepsThemAndOneWithoutGoesToTheAddressPath()
        {
            var posicionada = new Entidade(Local(), 1, "local");
            Posicionar(posicionada, -15.7801, -47.9292);
            var semCoordenadas = new Entidade(Local(), 1, "local");

            Assert.Equal((-15.7801, -47.9292), Coordenadas(posicionada));
            Assert.Null(Coordenadas(semCoordenadas));
        }

        [Fact]
        public void Erb_TheTowerGivesItsPositionAzimuthAndRadiusAsCriarERBsImportadasReadsThem()
        {
            var erb = new Entidade(Local(), 1, "local");
            Posicionar(erb, -23.5505, -46.6333);
            JObject j = erb.GetJAtributos();
            AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(erb) { AtributoModelo = erb.EntidadeModelo.Atributos[0], ValorAtributo = "120" });
            AtributoHelper.SetValorAtributo(j, new AtributoHelperSetParametros(erb) { AtributoModelo = erb.EntidadeModelo.Atributos[1], ValorAtributo = "3000" });
            erb.SetJAtributos(j, true);

            var semMascara = new AtributoHelperGetParametros { AplicarMascara = false, RetornarComoString = false };
            semMascara.AtributoModelo = erb.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == "Azimute");
            int azimute = Convert.ToInt32(EntidadeHelper.GetValorAtributo(erb, semMascara)?.ToString());
            semMascara.AtributoModelo = erb.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == "Raio");
            int raio = Convert.ToInt32(EntidadeHelper.GetValorAtributo(erb, semMascara)?.ToString());

            Assert.Equal((-23.5505, -46.6333), Coordenadas(erb));
            Assert.Equal((120, 3000), (azimute, raio));
        }

        [Fact]
        public void MapaBO_AMapSavedAgainIsReadBackWithItsNewContent()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario dono = DalBanco.Usuario(1);
            // MapaMain.SalvarMapaNoBanco: Serializador.SerializarMapa's JSON, ciphered, as the file's bytes.
            byte[] Cifrado(double zoom) => Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(new JObject { ["MapLatitude"] = -15.78, ["MapLongitude"] = -47.93, ["Zoom"] = zoom, ["Camadas"] = new JArray(), ["ERBS"] = new JArray() }.ToString(), "<MAP_FILE_KEY>"));
            var arquivo = new ArquivoCaseboard { NomeArquivo = "Rotas", IDPasta = 0, Publico = false, Editavel = false, IDUsuarioCriacao = 1, DataCriacao = DateTime.Now, ArquivoBinario = Cifrado(5) };
            arquivo.ID = MapaBO.InserirMapa(arquivo, dono, Ferramenta.Mapa, "127.0.0.1", banco.Conexoes);

            // Saved again: the open map keeps its id and is altered.
            arquivo.DataUltimaAlteracao = DateTime.Now;
            arquivo.IDUsuarioAlteracao = 1;
            arquivo.ArquivoBinario = Cifrado(12);
            MapaBO.AlterarMapa(arquivo, dono, Ferramenta.Mapa, "127.0.0.1", banco.Conexoes);

            // MapaMain.AbrirDoBanco reads it back.
            ArquivoCaseboard lido = MapaBO.GetMapasDoUsuario(1, banco.Conexoes).Single();
            JObject mapa = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(lido.ArquivoBinario), "<MAP_FILE_KEY>"));
            Assert.Equal((arquivo.ID, 12.0, -15.78), (lido.ID, (double)mapa["Zoom"], (double)mapa["MapLatitude"]));
        }
    }
}
