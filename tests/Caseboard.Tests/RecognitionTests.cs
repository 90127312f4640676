using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using SourceAFIS;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// Face and fingerprint recognition and OCR, through the paths their windows hand on to (the tests
    /// cannot load the UI project).
    /// </summary>
    public class RecognitionTests
    {
        /// <summary>A 128-value descriptor; `desvio` moves its first four values, so it lies 2*desvio away.</summary>
        static float[] Descritor(float desvio) => Enumerable.Range(0, 128).Select(i => (i % 8) / 40f + (i < 4 ? desvio : 0)).ToArray();

        [Fact]
        public void FotoFaceBO_ComparesAFaceWithTheStoredFacesByTheDistanceOfTheirDescriptors()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            foreach (var (objeto, desvio) in new[] { (1, 0f), (2, 0.1f), (3, 0.4f) })
            {
                var face = new FotoFace { ObjetoID = objeto, TipoObjeto = TipoObjeto.Entidade, NomeAtributo = "foto", Imagem = new byte[] { 1 }, NomeArquivo = "f.jpg", Features = Descritor(desvio) };
                FotoFaceBO.Inserir(face, usuario, new DBHelper(banco.Conexao));
            }

            // As the face search (ConsultarFaces) asks the intelligence base: tolerance 0.06, the row's cut 60 (%), a limit.
            List<FotoFaceSemelhanca> Comparar(int limite) => FotoFaceBO.GetComparacaoComBancoDeFotos(
                new FotoFace { Features = Descritor(0) }, 0.06, 60, limite, new Modelo(), usuario, Ferramenta.ReconhecimentoFacial, "127.0.0.1", banco.Conexoes);

            // Distances 0, 0.2 and 0.8: similarities 100 and 80 pass the cut, 20 does not; the closest come first.
            List<FotoFaceSemelhanca> semelhantes = Comparar(50);
            Assert.Equal(new[] { 1, 2 }, semelhantes.Select(s => s.Face.ObjetoID));
            Assert.Equal(new[] { 100.0, 80.0 }, semelhantes.Select(s => System.Math.Round(s.Semelhanca, 3)));
            Assert.Equal(Descritor(0.1f), semelhantes[1].Face.Features);
            Assert.Equal(1, Comparar(1).Single().Face.ObjetoID);
        }

        [Fact]
        public void Fingerprints_StoredThroughDigitalBO_AreMatchedAgainstAProbeAsTheFingerprintWindowDoes()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            Usuario usuario = DalBanco.Usuario();
            // A template as DigitalHelper.GetTemplate makes it from an 8-bit grey image at 500 dpi.
            byte[] Template(byte tom) => new FingerprintTemplate(new FingerprintImage(2, 2, new[] { tom, tom, tom, tom }, new FingerprintImageOptions { Dpi = 500 })).ToByteArray();
            foreach (var (objeto, tom) in new[] { (7, (byte)10), (8, (byte)200), (9, (byte)90) })
            {
                var digital = new Digital { ObjetoID = objeto, TipoObjeto = TipoObjeto.Entidade, NomeAtributo = "polegar", Imagem = new byte[] { tom }, Template = Template(tom), NomeArquivo = "d.png", CaminhoCompletoArquivo = "/d.png" };
                DigitalBO.Inserir(digital, usuario, banco.Conexao);
            }

            // ReconhecimentoDigitaisMain scores every stored print against the probe (DigitalHelper.CompararDuasDigitais)
            // and shows them best first.
            var sonda = new FingerprintMatcher(new FingerprintTemplate(Template(200)));
            List<Digital> ordenadas = DigitalBO.GetDigitaisComparacao(usuario, Ferramenta.ReconhecimentoDigitais, "127.0.0.1", banco.Conexao)
                .OrderByDescending(d => sonda.Match(new FingerprintTemplate(d.Template))).ToList();
            Assert.Equal(3, ordenadas.Count);
            Assert.Equal(8, ordenadas[0].ObjetoID);
        }

        [Fact]
        public void OcrTexts_KeptPerFile_AreFoundByACaseInsensitiveSearchOfTheirText()
        {
            // ProcessarOCR keeps each file's text in its device's HashTableOCR under the file's full path (a second pass
            // replaces it); PesquisarOCR lists the entries whose text, lowercased, holds the lowercased term. That search
            // is the window's own code (UI), so it is stated here over the device store it reads.
            var dispositivo = new Dispositivo();
            dispositivo.HashTableOCR["/ev/nota.png"] = "Pagamento ao FORNECEDOR";
            dispositivo.HashTableOCR["/ev/placa.jpg"] = "ABC1D23";
            dispositivo.HashTableOCR["/ev/nota.png"] = "Recibo do Fornecedor";

            List<string> Pesquisar(string termo) => dispositivo.HashTableOCR.Cast<DictionaryEntry>()
                .Where(e => e.Value.ToString().ToLower().Contains(termo.ToLower())).Select(e => e.Key.ToString()).ToList();

            Assert.Equal(new[] { "/ev/nota.png" }, Pesquisar("FORNECEDOR"));
            Assert.Equal(new[] { "/ev/placa.jpg" }, Pesquisar("abc1"));
            Assert.Empty(Pesquisar("pagamento"));
            Assert.Empty(Pesquisar("/ev/"));
        }
    }
}
