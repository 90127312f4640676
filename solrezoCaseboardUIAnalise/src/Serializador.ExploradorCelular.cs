/*
 * Converts the state of a phone explorer between in-memory objects and Newtonsoft JSON trees, and
 * also reads semantic type definitions. SerializarExploradorCelular builds one JObject holding
 * three arrays (Dispositivos, Faces, ObjetosDetectados), each produced by its own section writer.
 * DesserializarExploradorCelular reads the same three keys back through matching Desserializar
 * methods. Each device nests metadata, file hashes, OCR text and contacts, and every nested writer
 * has a reader that expects the same key names, so renaming a key on one side means renaming it on
 * the other. Hash lists are flattened on write and regrouped by hash on read; no state is shared
 * between calls.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Alturos.Yolo.Model;
using MetadataExtractor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        /// <summary>
        /// Builds a TipoSemantico from a JSON definition. Nome and Versao are required: a missing
        /// key yields a null token, and calling ToString on it throws. Item fields use ?. so an
        /// absent Nome, NomeExibicao or Tipo becomes null. "Itens" must exist and hold objects,
        /// because the foreach casts each element to JObject.
        /// </summary>
        public static TipoSemantico DesserializarTipoSemantico(JObject jTipoSemantico)
        {
            TipoSemantico lTipoSemantico = new TipoSemantico();

            lTipoSemantico.Nome = jTipoSemantico["Nome"].ToString();
            lTipoSemantico.Versao = jTipoSemantico["Versao"].ToString();

            lTipoSemantico.Itens = new List<ItemSemantico>();

            foreach (JObject jItemSemantico in jTipoSemantico["Itens"])
            {

                ItemSemantico lItemSemantico = new ItemSemantico();
                lItemSemantico.Nome = jItemSemantico["Nome"]?.ToString();
                lItemSemantico.NomeExibicao = jItemSemantico["NomeExibicao"]?.ToString();
                lItemSemantico.Tipo = jItemSemantico["Tipo"]?.ToString();
                // Nested items are read recursively. Every item must have a "Filhos" key, with an
                // empty array for leaves, because the helper enumerates the token directly and a
                // missing key would hand it null.
                lItemSemantico.Filhos = DesserializarTiposSemanticosFilhos(jItemSemantico["Filhos"]);

                lTipoSemantico.Itens.Add(lItemSemantico);
            }

            return lTipoSemantico;
        }

        /// <summary>
        /// Recursive reader for child items, using the same field rules as the top level. For
        /// example, a top item with one child that has one grandchild makes three calls here; the
        /// third runs over the grandchild's empty array and returns an empty list.
        /// </summary>
        private static List<ItemSemantico> DesserializarTiposSemanticosFilhos(JToken jToken)
        {
            List<ItemSemantico> lListaItemSemantico = new List<ItemSemantico>();

            foreach (JToken jItemSemanticoFilho in jToken)
            {
                ItemSemantico lItemSemantico = new ItemSemantico();
                lItemSemantico.Nome = jItemSemanticoFilho["Nome"]?.ToString();
                lItemSemantico.NomeExibicao = jItemSemanticoFilho["NomeExibicao"]?.ToString();
                lItemSemantico.Tipo = jItemSemanticoFilho["Tipo"]?.ToString();
                lItemSemantico.Filhos = DesserializarTiposSemanticosFilhos(jItemSemanticoFilho["Filhos"]);

                lListaItemSemantico.Add(lItemSemantico);
            }

            return lListaItemSemantico;
        }

        /// <summary>
        /// Top-level writer. These three key names are the ones DesserializarExploradorCelular
        /// casts back to JArray, so they must stay in step. None of the three lists may be null,
        /// because each section writer enumerates its list.
        /// </summary>
        public static JObject SerializarExploradorCelular(List<Dispositivo> dispositivos, List<ArquivoFaces> arquivosFaces, List<ArquivoYoloItem> objetosDetectados)
        {
            var caseboardCelular = new JObject
            {
                ["Dispositivos"] = SerializarDispositivos(dispositivos),
                ["Faces"] = SerializarArquivosFaces(arquivosFaces),
                ["ObjetosDetectados"] = SerializarObjetosDetectados(objetosDetectados),
            };
            return caseboardCelular;
        }

        /// <summary>
        /// Writes one JObject per device, in list order. Every key written here is read back by
        /// DesserializarDispositivos, which treats CaminhoRelatorio, UsarRelatorio and Contatos as
        /// optional and the rest as required.
        /// </summary>
        public static JArray SerializarDispositivos(List<Dispositivo> dispositivos)
        {
            var jdispositivos = new JArray();

            foreach (var dispositivo in dispositivos)
            {
                var jdispositivo = new JObject();
                jdispositivo["Guid"] = dispositivo.Guid;
                jdispositivo["CodigoEvidencia"] = dispositivo.CodigoEvidencia;
                jdispositivo["NomeInvestigado"] = dispositivo.NomeInvestigado;
                jdispositivo["CaminhoBase"] = dispositivo.CaminhoBase;
                jdispositivo["CaminhoRelatorio"] = dispositivo.CaminhoRelatorio;
                jdispositivo["UsarRelatorio"] = dispositivo.UsarRelatorio;
                jdispositivo["Tipo"] = dispositivo.Tipo;
                jdispositivo["Letra"] = dispositivo.Letra;
                // The brush is stored as hex text and restored on read with
                // ImagemHelper.GetBrushFromHex, so these two helpers must remain inverses of each
                // other.
                jdispositivo["Cor"] = ImagemHelper.GetHexadecimal(dispositivo.Cor);
                // Metadata, hashes, OCR and contacts each go through their own writer. Each of
                // those writers enumerates its collection, so none of these properties may be
                // null.
                jdispositivo["Metadados"] = SerializarMetadados(dispositivo.HashTableMetadados);
                jdispositivo["HashesArquivos"] = SerializarHashesArquivos(dispositivo.ListaHashes);
                jdispositivo["OCR"] = SerializarOCR(dispositivo.HashTableOCR);
                jdispositivo["Contatos"] = SerializarContatosDoDispositivo(dispositivo.Contatos);

                jdispositivos.Add(jdispositivo);
            }

            return jdispositivos;
        }

        private static JArray SerializarContatosDoDispositivo(List<ContatoExplorador> contatos)
        {
            var jContatos = new JArray();
            foreach (var contato in contatos)
            {
                jContatos.Add(SerializarContatoExplorador(contato));
            }
            return jContatos;
        }

        /// <summary>
        /// Copies contact fields as they are, except for dates and phone numbers. Dates are written
        /// as text, and an empty string means no value: UltimaAlteracao and UltimoContato write it
        /// explicitly when unset, and DesserializarContatoExplorador maps an empty string back to
        /// null for all three dates.
        /// </summary>
        private static JToken SerializarContatoExplorador(ContatoExplorador contato)
        {
            return new JObject()
            {
                ["Apelido"] = contato.Apelido,
                ["ArquivoOrigem"] = contato.ArquivoOrigem,
                ["CaminhoFoto"] = contato.CaminhoFoto,
                ["DataCriacao"] = contato.DataCriacao.ToString(),
                ["Emails"] = contato.Emails,
                ["Endereco"] = contato.Endereco,
                ["Foto"] = contato.Foto,
                ["FotoUrl"] = contato.FotoUrl,
                ["Grupo"] = contato.Grupo,
                ["Id"] = contato.Id,
                ["Identificador"] = contato.Identificador,
                ["Nome"] = contato.Nome,
                ["Notas"] = contato.Notas,
                ["Numero"] = contato.Numero,
                ["Numeros"] = SerializarContatoTelefones(contato.Numeros),
                ["Identificador"] = contato.Identificador,
                ["Organizacao"] = contato.Organizacao,
                ["Origem"] = contato.Origem,
                ["Tipo"] = contato.Tipo,
                ["UltimaAlteracao"] = !contato.UltimaAlteracao.HasValue ? string.Empty : contato.UltimaAlteracao.ToString(),
                ["UltimoContato"] = !contato.UltimoContato.HasValue ? string.Empty : contato.UltimoContato.ToString(),
            };
        }

        /// <summary>
        /// Keeps the list order of the numbers. Each entry is written by SerializarContatoTelefone,
        /// and the list itself must not be null.
        /// </summary>
        private static JArray SerializarContatoTelefones(List<ContatoTelefones> numeros)
        {

            JArray lTelefones = new JArray();
            foreach (var telefone in numeros)
            {
                lTelefones.Add(SerializarContatoTelefone(telefone));
            }
            return lTelefones;
        }

        /// <summary>
        /// Copies the six phone fields one to one. DesserializarTelefone reads the same six keys
        /// and treats all of them as required.
        /// </summary>
        private static JObject SerializarContatoTelefone(ContatoTelefones telefone)
        {
            return new JObject
            {
                ["ArquivoOrigem"] = telefone.ArquivoOrigem,
                ["Id"] = telefone.Id,
                ["Numero"] = telefone.Numero,
                ["NumeroOriginal"] = telefone.NumeroOriginal,
                ["Origem"] = telefone.Origem,
                ["Tipo"] = telefone.Tipo,
            };
        }

        /// <summary>
        /// Every element of the array must be a JObject, because the foreach casts each one.
        /// </summary>
        private static List<ContatoExplorador> DesserializarContatosDispositivo(JArray jContatos)
        {
            List<ContatoExplorador> lContatos = new List<ContatoExplorador>();

            foreach (JObject jContato in jContatos)
            {
                lContatos.Add(DesserializarContatoExplorador(jContato));
            }
            return lContatos;
        }

        private static ContatoExplorador DesserializarContatoExplorador(JObject jContato)
        {
            // Every key except Numeros is read with a plain ToString, so all of them must be
            // present. Dates go through DataHoraHelper with the app's configured CultureInfo. For
            // Numeros, a null result from Value<JArray>() falls back to an empty list; otherwise
            // the array is converted.
            ContatoExplorador contato = new ContatoExplorador
            {
                Apelido = jContato["Apelido"].ToString(),
                ArquivoOrigem = jContato["ArquivoOrigem"].ToString(),
                CaminhoFoto = jContato["CaminhoFoto"].ToString(),
                DataCriacao = string.IsNullOrEmpty(jContato["DataCriacao"].ToString()) ? null : DataHoraHelper.GetDataHoraFromJObject(jContato["DataCriacao"].ToString(), App.ConfiguracaoCaseboard.GetCultureInfo()),
                Emails = jContato["Emails"].ToString(),
                Endereco = jContato["Endereco"].ToString(),
                Foto = jContato["Foto"].ToString(),
                FotoUrl = jContato["FotoUrl"].ToString(),
                Grupo = jContato["Grupo"].ToString(),
                Id = Convert.ToInt32(jContato["Id"]),
                Identificador = jContato["Identificador"].ToString(),
                Nome = jContato["Nome"].ToString(),
                Notas = jContato["Notas"].ToString(),
                Numeros = jContato["Numeros"].Value<JArray>() == null ? new List<ContatoTelefones>() : DesserializarContatoTelefones((JArray)jContato["Numeros"]),
                Organizacao = jContato["Organizacao"].ToString(),
                Origem = jContato["Origem"].ToString(),
                Numero = jContato["Numero"].ToString(),
                Tipo = jContato["Tipo"].ToString(),
                UltimaAlteracao = string.IsNullOrEmpty(jContato["UltimaAlteracao"].ToString()) ? null : DataHoraHelper.GetDataHoraFromJObject(jContato["UltimaAlteracao"].ToString(), App.ConfiguracaoCaseboard.GetCultureInfo()),
                UltimoContato = string.IsNullOrEmpty(jContato["UltimoContato"].ToString()) ? null : DataHoraHelper.GetDataHoraFromJObject(jContato["UltimoContato"].ToString(), App.ConfiguracaoCaseboard.GetCultureInfo())
            };

            return contato;
        }

        /// <summary>
        /// Rebuilds the phone list in array order, one ContatoTelefones per element.
        /// </summary>
        private static List<ContatoTelefones> DesserializarContatoTelefones(JArray jTelefonesContato)
        {
            List<ContatoTelefones> lTelefones = new List<ContatoTelefones>();
            foreach (JObject jTelefone in jTelefonesContato)
            {
                lTelefones.Add(DesserializarTelefone(jTelefone));
            }
            return lTelefones;
        }

        /// <summary>
        /// Id goes through Convert.ToInt32, so the token must hold a value convertible to an
        /// integer.
        /// </summary>
        private static ContatoTelefones DesserializarTelefone(JObject jTelefone)
        {
            return new ContatoTelefones
            {
                ArquivoOrigem = jTelefone["ArquivoOrigem"].ToString(),
                Id = Convert.ToInt32(jTelefone["Id"]),
                Numero = jTelefone["Numero"].ToString(),
                NumeroOriginal = jTelefone["NumeroOriginal"].ToString(),
                Origem = jTelefone["Origem"].ToString(),
                Tipo = jTelefone["Tipo"].ToString(),
            };
        }

        /// <summary>
        /// Turns each Hashtable entry into a one-property object. For example, the entry ("a.jpg",
        /// "texto") becomes {"a.jpg":"texto"} inside the array. Keys become JObject property names,
        /// so they must be strings. Values are flattened with ToString, and DesserializarOCR
        /// restores them as JToken rather than as the original objects.
        /// </summary>
        private static JArray SerializarOCR(Hashtable hashTableOCR)
        {
            var jocr = new JArray();
            // Array order follows the Hashtable's enumeration order, which is not tied to
            // insertion order.
            foreach (DictionaryEntry item in hashTableOCR)
            {
                var jArq = new JObject();
                jArq[item.Key] = item.Value.ToString();
                jocr.Add(jArq);
            }
            return jocr;
        }

        /// <summary>
        /// Flattens the hash groups into one entry per file, repeating the hash and the type. For
        /// example, hash H with files f1 and f2 yields {H,f1} and {H,f2}, which
        /// DesserializarHashesArquivos regroups. A hash with no files writes nothing and is absent
        /// after reading.
        /// </summary>
        private static JArray SerializarHashesArquivos(List<HashComparacao> listaHashes)
        {
            var jhashes = new JArray();

            foreach (var hash in listaHashes)
                foreach (var arq in hash.Arquivos)
                {
                    var jarq = new JObject();
                    jarq["Hash"] = hash.Hash;
                    jarq["Arquivo"] = arq.FullName;
                    // Stored as a number and read back with a cast to
                    // TiposArquivosExploradorCelulares, so the enum's numeric values must stay
                    // stable.
                    jarq["Tipo"] = (int)hash.Tipo;
                    jhashes.Add(jarq);
                }
            return jhashes;
        }

        /// <summary>
        /// Has the same one-property shape as SerializarOCR, but each value must already be a
        /// JObject. Any other type makes the cast throw InvalidCastException.
        /// </summary>
        private static JArray SerializarMetadados(Hashtable hashTableMetadados)
        {
            var jmetadados = new JArray();
            foreach (DictionaryEntry item in hashTableMetadados)
            {
                var jmeta = new JObject();
                jmeta[item.Key] = (JObject)item.Value;
                jmetadados.Add(jmeta);
            }
            return jmetadados;
        }

        /// <summary>
        /// Writes one object per image file. GuidDispositivo ties the file to a device by its Guid
        /// string; nothing here checks that such a device exists.
        /// </summary>
        public static JArray SerializarArquivosFaces(List<ArquivoFaces> arquivosFaces)
        {
            var jarquivosFaces = new JArray();
            foreach (var arq in arquivosFaces)
            {
                var jArq = new JObject();
                jArq["GuidDispositivo"] = arq.GuidDispositivo;
                jArq["Arquivo"] = arq.Arquivo.FullName;

                var jfaces = new JArray();
                foreach (var face in arq.Faces)
                {
                    // Null faces are skipped, so the written array can be shorter than arq.Faces,
                    // and reading it back never produces null entries.
                    if (face != null)
                        jfaces.Add(face.ToJObject(false));
                }
                jArq["Faces"] = jfaces;
                jarquivosFaces.Add(jArq);
            }
            return jarquivosFaces;
        }

        /// <summary>
        /// Writes one object per file listing its detections. Each detection keeps its label, its
        /// confidence and its pixel box (X, Y, Width, Height).
        /// </summary>
        public static JArray SerializarObjetosDetectados(List<ArquivoYoloItem> objetosDetectados)
        {
            var jobjetosDetectados = new JArray();
            foreach (var aod in objetosDetectados)
            {
                var jao = new JObject();
                jao["Arquivo"] = aod.Arquivo.FullName;

                var jaos = new JArray();

                foreach (var ao in aod.Objetos)
                {
                    var jobj = new JObject();
                    jobj["Type"] = ao.Type;
                    jobj["Confidence"] = ao.Confidence;
                    jobj["X"] = ao.X;
                    jobj["Y"] = ao.Y;
                    jobj["Width"] = ao.Width;
                    jobj["Height"] = ao.Height;

                    jaos.Add(jobj);
                }

                jao["Objetos"] = jaos;

                jobjetosDetectados.Add(jao);
            }
            return jobjetosDetectados;
        }

        /// <summary>
        /// Reverses SerializarExploradorCelular. All three keys are required: a missing one becomes
        /// null, and the reader for that section then fails when it enumerates null.
        /// </summary>
        public static (List<Dispositivo> Dispositivos, List<ArquivoFaces> ArquivosFaces, List<ArquivoYoloItem> ObjetosDetectados) DesserializarExploradorCelular(JObject jExplorador)
        {
            List<Dispositivo> Dispositivos = DesserializarDispositivos((JArray)jExplorador["Dispositivos"]);

            List<ArquivoFaces> ArquivosFaces = DesserializarArquivosFaces((JArray)jExplorador["Faces"]);

            List<ArquivoYoloItem> ObjetosDetectados = DesserializarObjetosDetectados((JArray)jExplorador["ObjetosDetectados"]);

            return (Dispositivos, ArquivosFaces, ObjetosDetectados);
        }

        /// <summary>
        /// Rebuilds the devices in array order. Every key read with a plain ToString must be
        /// present, while the guarded keys below may be missing.
        /// </summary>
        public static List<Dispositivo> DesserializarDispositivos(JArray jDispositivos)
        {
            var dispositivos = new List<Dispositivo>();

            foreach (JObject jdispositivo in jDispositivos)
            {
                var dispositivo = new Dispositivo();
                dispositivo.Guid = jdispositivo["Guid"].ToString();
                dispositivo.CodigoEvidencia = jdispositivo["CodigoEvidencia"].ToString();
                dispositivo.NomeInvestigado = jdispositivo["NomeInvestigado"].ToString();
                dispositivo.CaminhoBase = jdispositivo["CaminhoBase"].ToString();
                dispositivo.Tipo = jdispositivo["Tipo"].ToString();
                dispositivo.Letra = jdispositivo["Letra"].ToString();
                dispositivo.Cor = ImagemHelper.GetBrushFromHex(jdispositivo["Cor"].ToString());
                // Metadados must be present, because DesserializarMetadados has no null check. OCR
                // may be missing, in which case DesserializarOCR returns an empty table.
                dispositivo.HashTableMetadados = DesserializarMetadados((JArray)jdispositivo["Metadados"]);
                dispositivo.ListaHashes = DesserializarHashesArquivos((JArray)jdispositivo["HashesArquivos"]);
                dispositivo.HashTableOCR = DesserializarOCR((JArray)jdispositivo["OCR"]);
                // When CaminhoRelatorio or UsarRelatorio is absent, those properties keep whatever
                // Dispositivo initializes them to. The explicit cast requires UsarRelatorio to be
                // a JSON boolean when it is present.
                if(jdispositivo["CaminhoRelatorio"] != null) 
                    dispositivo.CaminhoRelatorio = jdispositivo["CaminhoRelatorio"].ToString();
                if(jdispositivo["UsarRelatorio"] != null)
                    dispositivo.UsarRelatorio = (bool)jdispositivo["UsarRelatorio"];

                // A missing Contatos key yields an empty list, so Contatos is never null after
                // reading.
                if (jdispositivo["Contatos"] != null)
                {
                    dispositivo.Contatos = DesserializarContatosDispositivo((JArray)jdispositivo["Contatos"]);
                }
                else
                {
                    dispositivo.Contatos = new List<ContatoExplorador>();
                }

                dispositivos.Add(dispositivo);
            }


            return dispositivos;
        }

        /// <summary>
        /// A null array gives an empty table. Values are stored as JToken, and a key that repeats
        /// across elements keeps the last value.
        /// </summary>
        private static Hashtable DesserializarOCR(JArray jOCR)
        {
            var ocr = new Hashtable();
            if (jOCR != null)
            {
                foreach (var arqIpedItem in jOCR)
                {
                    foreach (var item in (JObject)arqIpedItem)
                    {
                        ocr[item.Key] = item.Value;
                    }
                }
            }
            return ocr;
        }

        /// <summary>
        /// Regroups the flat entries by hash. For example, {H,f1,2} followed by {H,f2,5} becomes
        /// one HashComparacao with files f1 and f2 and type 2, because only the first occurrence
        /// sets Tipo.
        /// </summary>
        private static List<HashComparacao> DesserializarHashesArquivos(JArray jHashes)
        {
            var hashes = new Dictionary<string, HashComparacao>();

            foreach (JObject jhash in jHashes)
            {
                var hash = jhash["Hash"].ToString();
                var arq = new FileInfo(jhash["Arquivo"].ToString());
                // The cast from JToken to int requires "Tipo" to hold an integer value.
                var tipo = (TiposArquivosExploradorCelulares)(int)jhash["Tipo"];

                if (!hashes.ContainsKey(hash))
                    hashes.Add(hash, new HashComparacao()
                    {
                        Hash = hash,
                        Arquivos = new List<FileInfo>() { arq },
                        Tipo = tipo
                    });
                else
                    hashes[hash].Arquivos.Add(arq);
            }

            // One result per distinct hash, in the order the dictionary enumerates them.
            return hashes.Values.ToList<HashComparacao>();
        }

        /// <summary>
        /// The array must not be null, since nothing here guards it. A key that appears more than
        /// once keeps its last value.
        /// </summary>
        private static Hashtable DesserializarMetadados(JArray jMetadados)
        {
            var ht = new Hashtable();
            foreach (var arqIpedItem in jMetadados)
            {
                foreach (var item in (JObject)arqIpedItem)
                {
                    ht[item.Key] = item.Value;
                }
            }
            return ht;
        }

        /// <summary>
        /// Rebuilds each file's faces in order. "Faces" must be present on every element; each face
        /// is filled by FromJObject on a new FotoFace.
        /// </summary>
        public static List<ArquivoFaces> DesserializarArquivosFaces(JArray jArquivosFaces)
        {
            var arquivosFaces = new List<ArquivoFaces>();

            foreach (JObject jarqFaces in jArquivosFaces)
            {

                var arq = new ArquivoFaces();

                arq.GuidDispositivo = jarqFaces["GuidDispositivo"].ToString();

                arq.Arquivo = new FileInfo(jarqFaces["Arquivo"].ToString());
                arq.Faces = new List<FotoFace>();
                foreach (JObject jface in jarqFaces["Faces"])
                {
                    var face = new FotoFace();
                    face.FromJObject(jface);
                    arq.Faces.Add(face);
                }

                arquivosFaces.Add(arq);
            }

            return arquivosFaces;
        }

        /// <summary>
        /// Rebuilds detections per file. Every key must be present, and Confidence and the box
        /// values must be convertible to double and int respectively.
        /// </summary>
        public static List<ArquivoYoloItem> DesserializarObjetosDetectados(JArray jObjetosDetectados)
        {
            var objetosDetectados = new List<ArquivoYoloItem>();
            foreach (JObject jaod in jObjetosDetectados)
            {
                var aod = new ArquivoYoloItem();

                aod.Arquivo = new FileInfo(jaod["Arquivo"].ToString());
                aod.Objetos = new List<YoloItem>();
                foreach (JObject jobj in jaod["Objetos"])
                {
                    var ao = new YoloItem();

                    ao.Type = jobj["Type"].ToString();
                    ao.Confidence = Convert.ToDouble(jobj["Confidence"]);
                    ao.X = Convert.ToInt32(jobj["X"]);
                    ao.Y = Convert.ToInt32(jobj["Y"]);
                    ao.Width = Convert.ToInt32(jobj["Width"]);
                    ao.Height = Convert.ToInt32(jobj["Height"]);

                    aod.Objetos.Add(ao);
                }

                objetosDetectados.Add(aod);
            }

            return objetosDetectados;
        }
    }
}
