/*
 * Holds a file's full and short names, extension, object type and raw bytes, and converts them to
 * and from a Newtonsoft JObject. The object type is written as its integer value and the bytes as
 * a Base64 string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class Arquivo
    {
        public string NomeArquivoCompleto { get; set; }
        public string NomeArquivo { get; set; }

        public string Extensao { get; set; }

        public byte[] Binario { get; set; }

        public TipoObjeto TipoObjeto { get; set; }

        /// <summary>
        /// When gravarBinario is false, the Binario key is left out of the output.
        /// </summary>
        public JObject ToJObject(bool gravarBinario = true)
        {
            JObject jArquivo = new JObject();
            jArquivo["NomeArquivoCompleto"] = NomeArquivoCompleto;
            jArquivo["NomeArquivo"] = NomeArquivo;
            jArquivo["Extensao"] = Extensao;
            jArquivo["TipoObjeto"] = (int)TipoObjeto;

            if (gravarBinario)
                jArquivo["Binario"] = Convert.ToBase64String(Binario);

            return jArquivo;
        }

        public void FromJObject(JObject jArquivo)
        {
            NomeArquivoCompleto = jArquivo["NomeArquivoCompleto"].ToString();
            NomeArquivo = jArquivo["NomeArquivo"].ToString();
            Extensao = jArquivo["Extensao"].ToString();
            TipoObjeto = (TipoObjeto)(int)jArquivo["TipoObjeto"];

            // The bytes are replaced only when a Binario string is present. Reading JSON made
            // without it keeps whatever bytes this instance already had.
            if (jArquivo["Binario"] != null && jArquivo["Binario"].Value<string>() != null)
                Binario = Convert.FromBase64String(jArquivo["Binario"].ToString());
        }
    }
}
