/*
 * Holds one web result as plain strings, including its raw HTML and its publication time.
 */
namespace _solrezo.Caseboard.Entities
{
    public class WebResult
    {
        public string Titulo { get; set; }

        public string Url { get; set; }

        public string Resumo { get; set; }

        public string Html { get; set; }

        public string Imagem { get; set; }

        public string DataHoraPublicacao { get; set; }
    }
}
