using Newtonsoft.Json.Linq;
using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Classe para gerenciar imagens e face templates
    /// </summary>
    public class Digital
    {
        /// <summary>
        /// Identificador da digital, utilizado no banco de dados, algorítimos e na extração da imagem
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// Identificador do objeto ao qual a digital(foto) foi extraída
        /// </summary>
        public int ObjetoID { get; set; }
        /// <summary>
        /// Tipo de objeto
        /// </summary>
        public TipoObjeto TipoObjeto { get; set; }
        /// <summary>
        /// Nome do atributo
        /// </summary>
        public string NomeAtributo { get; set; }

        /// <summary>
        /// Data de criação dos algorítimos, caso os algorítimos venham a criar uma compatibilidade, será importante para saber a data
        /// de criação para a atualização dos face templates.
        /// </summary>
        public DateTime DataCriacao { get; set; } = DateTime.Now;

        /// <summary>
        /// Imagem
        /// </summary>
        public byte[] Imagem { get; set; }

        /// <summary>
        /// Face template,  utilizado para comparar (retirado da imagem, tambem é possivel construir imagem do face template, porem perde-se qualidade)
        /// </summary>
        public byte[] Template { get; set; }

        /// <summary>
        /// Id da imagem do objeto nos termos desta digital.
        /// </summary>
        public string Guid { get; set; } = UTILS.ShortID.Generate(10, false, false);
        /// <summary>
        /// nome do arquivo origem, pode ser utilizado para gerar hash
        /// </summary>
        public string NomeArquivo { get; set; }
        /// <summary>
        /// nome do arquivo de origem, caso necessário
        /// </summary>
        public string CaminhoCompletoArquivo { get; set; }

        /// <summary>
        /// Converte o objeto para um JSON
        /// </summary>
        /// <returns>Retorna o objeto serializado em um Jobject</returns>
        public JObject ToJObject()
        {
            // Convert.ToBase64String throws on a null array, so Imagem and Template must both be
            // set before calling this.
            return new JObject()
            {
                ["ID"] = ID,
                ["DataCriacao"] = DataCriacao,
                ["ObjetoID"] = ObjetoID,
                ["TipoObjeto"] = (int)TipoObjeto,
                ["NomeAtributo"] = NomeAtributo,
                ["Imagem"] = Convert.ToBase64String(Imagem),
                ["Template"] = Convert.ToBase64String(Template),
                ["NomeArquivo"] = NomeArquivo,
                ["CaminhoCompletoArquivo"] = CaminhoCompletoArquivo,
            };
        }

        /// <summary>
        /// Cria o objeto JSON a partir do objeto Digital. Método para fazer o Parse.
        /// </summary>
        /// <param name="jFotoface">Recebe um objeto Json com os mesmos atributos da Digital</param>
        public void FromJObject(JObject jFotoface)
        {
            // Every key must be present; a missing key gives null and the ToString calls throw.
            ID = Convert.ToInt64(jFotoface["ID"]);
            NomeAtributo = jFotoface["NomeAtributo"].ToString();
            // The date is parsed with the current culture, so JSON written under one culture may
            // not read back under another.
            DataCriacao = Convert.ToDateTime(jFotoface["DataCriacao"].ToString());
            ObjetoID = Convert.ToInt32(jFotoface["ObjetoID"]);
            TipoObjeto = (TipoObjeto)(int)jFotoface["TipoObjeto"];
            // The byte[] cast reads the Base64 text written by ToJObject back into bytes.
            Imagem = (byte[])jFotoface["Imagem"];
            Template = (byte[])jFotoface["Template"];
            NomeArquivo = jFotoface["NomeArquivo"].ToString();
            CaminhoCompletoArquivo = jFotoface["CaminhoCompletoArquivo"].ToString();
        }
    }
}
