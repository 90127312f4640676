/*
 * Holds one face found in a picture: the source image, the cropped face, a 128-value feature
 * vector, its bounding box and landmark rectangles, and the owning object's ID and type. ToJObject
 * flattens it into a Newtonsoft JObject, writing images as Base64 text and each feature under its
 * own key, f001 to f128. FromJObject reads that same layout back, so the two methods must change
 * together. Validar reports whether both the feature vector and the face crop are present.
 */
namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class FotoFace
    {
        public int ID { get; set; }
        public DateTime DataCriacao { get; set; }
        public int ObjetoID { get; set; } // Parent
        public TipoObjeto TipoObjeto { get; set; } // Parent
        public string NomeAtributo { get; set; }
        public byte[] Imagem { get; set; }
        public byte[] ImagemFace { get; set; }
        public float[] Features { get; set; }
        public string NomeArquivo { get; set; }
        public string CaminhoCompletoArquivo { get; set; }
        public DlibDotNet.Rectangle BoundingBox { get; set; }
        /// <summary>
        /// Neither ToJObject nor FromJObject touches this flag, so it does not survive a JSON round
        /// trip.
        /// </summary>
        public bool InvalidoEAdulterado { get; set; } = false;

        public Newtonsoft.Json.Linq.JObject ToJObject(bool gravarImagemOriginal = true)
        {
            var jFotoface = new Newtonsoft.Json.Linq.JObject();

            jFotoface["ID"] = ID;
            jFotoface["DataCriacao"] = DataCriacao;
            jFotoface["ObjetoID"] = ObjetoID;

            jFotoface["TipoObjeto"] = (int)TipoObjeto;
            jFotoface["NomeAtributo"] = NomeAtributo;

            // Passing false leaves the full image out of the JSON. FromJObject then leaves Imagem
            // untouched, because the key is missing.
            if (gravarImagemOriginal && Imagem != null)
                jFotoface["Imagem"] = Convert.ToBase64String(Imagem);

            if (ImagemFace != null)
                jFotoface["ImagemFace"] = Convert.ToBase64String(ImagemFace);

            if (Features != null)
            {
                // Key names pad the 1-based index to three digits, so Features[0] becomes f001 and
                // Features[127] becomes f128. The loop always reads 128 entries, so Features must
                // hold at least that many.
                for (var j = 0; j < 128; j++)
                    jFotoface["f" + (j + 1).ToString("000")] = Features[j];
            }

            jFotoface["NomeArquivo"] = NomeArquivo;
            jFotoface["CaminhoCompletoArquivo"] = CaminhoCompletoArquivo;

            jFotoface["BoundingBox"] = new Newtonsoft.Json.Linq.JObject
            {
                ["Left"] = BoundingBox.Left,
                ["Top"] = BoundingBox.Top,
                ["Right"] = BoundingBox.Right,
                ["Bottom"] = BoundingBox.Bottom
            };

            var jPontoDaFaceArray = new Newtonsoft.Json.Linq.JArray();

            // PontosDaFace starts as an empty list, so an unset value yields an empty array. Each
            // rectangle uses the same four keys as BoundingBox.
            foreach (var ponto in PontosDaFace)
            {
                jPontoDaFaceArray.Add(new Newtonsoft.Json.Linq.JObject
                {
                    ["Left"] = ponto.Left,
                    ["Top"] = ponto.Top,
                    ["Right"] = ponto.Right,
                    ["Bottom"] = ponto.Bottom
                });
            }

            jFotoface["PontosDaFace"] = jPontoDaFaceArray;

            jFotoface["Guid"] = Guid;

            return jFotoface;
        }

        public void FromJObject(Newtonsoft.Json.Linq.JObject jFotoface)
        {
            ID = Convert.ToInt32(jFotoface["ID"]);
            NomeAtributo = jFotoface["NomeAtributo"].ToString();

            // The date is taken through its text form with Convert.ToDateTime, which parses using
            // the current culture.
            DataCriacao = Convert.ToDateTime(jFotoface["DataCriacao"].ToString());
            ObjetoID = Convert.ToInt32(jFotoface["ObjetoID"]);

            TipoObjeto = (TipoObjeto)Convert.ToInt32(jFotoface["TipoObjeto"]);

            // Imagem is replaced only when the key exists. The cast turns the Base64 text written
            // by ToJObject back into bytes.
            if (jFotoface["Imagem"] != null)
                Imagem = (byte[])jFotoface["Imagem"];

            ImagemFace = (byte[])jFotoface["ImagemFace"];

            // Always allocates 128 values, and a missing fNNN key leaves that entry at 0. Features
            // is therefore never null after loading, so Validar then depends only on ImagemFace.
            Features = new float[128];
            for (var i = 0; i < 128; i++)
            {
                if (jFotoface["f" + (i + 1).ToString("000")] != null)
                    Features[i] = float.Parse(jFotoface["f" + (i + 1).ToString("000")].ToString());
            }

            NomeArquivo = jFotoface["NomeArquivo"].ToString();
            CaminhoCompletoArquivo = jFotoface["CaminhoCompletoArquivo"].ToString();

            BoundingBox = new DlibDotNet.Rectangle(
                    (int)jFotoface["BoundingBox"]["Left"],
                    (int)jFotoface["BoundingBox"]["Top"],
                    (int)jFotoface["BoundingBox"]["Right"],
                    (int)jFotoface["BoundingBox"]["Bottom"]
                );

            var listaPontos = new List<DlibDotNet.Rectangle>();


            // The PontosDaFace key must be present and hold an array of objects with Left, Top,
            // Right and Bottom.
            foreach (Newtonsoft.Json.Linq.JObject item in (Newtonsoft.Json.Linq.JArray)jFotoface["PontosDaFace"])
            {
                listaPontos.Add(new DlibDotNet.Rectangle(

                    (int)item["Left"],
                    (int)item["Top"],
                    (int)item["Right"],
                    (int)item["Bottom"]
                    ));
            }

            PontosDaFace = listaPontos;

            // Without a Guid key, the value generated at construction is kept.
            Guid = jFotoface["Guid"] != null ? jFotoface["Guid"].ToString() : Guid;
        }

        /// <summary>
        /// Returns true only when both Features and ImagemFace are set. Their contents and lengths
        /// are not checked.
        /// </summary>
        public bool Validar()
        {
            if(Features == null)
                return false;

            if (ImagemFace == null)
                return false;

            return true;
        }

        public List<DlibDotNet.Rectangle> PontosDaFace { get; set; } = new List<DlibDotNet.Rectangle>();

        /// <summary>
        /// A new 10-character ShortID is generated for each instance.
        /// </summary>
        public string Guid { get; set; } = _solrezo.UTILS.ShortID.Generate(10, false, false); // Id auxiliar para control do datagrid
    }
}
