/*
 * Holds a stored caseboard object: database and auxiliary IDs, labels, a short generated Guid, and
 * its attributes as JSON encoded into a byte array. GetJAtributos and SetJAtributos convert
 * between those bytes and a JObject, and on write the discriminator hash is refreshed from the
 * JSON's Hash field, extended for links with the hashes of both endpoints. Fonte,
 * FonteBasesIntegradas and GetIdsBasesIntegradas decode the attribute bytes again on each call.
 * Equality prefers database IDs and falls back to the discriminator hash.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.Entities;

[Serializable]
public class Objeto : IEquatable<Objeto>
{
    public Int32 IdBanco { get; set; }
    public Int32 IdColab { get; set; }
    public Int32 IDAux { get; set; }
    public Object Tag { get; set; }
    public String Nome { get; set; }
    public String Tabela { get; set; }
    public String NomeExibicao { get; set; }
    public String EtiquetaPersonalizada { get; set; }
    public String EtiquetaSuperiorPersonalizada { get; set; }
    public String EtiquetaInferiorPersonalizada { get; set; }
    public String EtiquetaPadrao { get; set; }
    /// <summary>
    /// A new value is generated per instance unless a caller or deserializer assigns one.
    /// </summary>
    public String Guid { get; set; } = ShortID.Generate(10, false, false);
    public String HashDiscriminadores { get; set; }
    public Byte[] Atributos { get; set; }
    public Byte[] IconesCompactados { get; set; }
    public String IdsBancosTemporarios { get; set; }
    public String FonteBasesIntegradas
    {
        get
        {
            return this.GetFonteBasesDeDados();
        }
    }
    public String Fonte
    {
        get
        {
            return this.GetFonte();
        }
    }
    public Objeto() { }
    /// <summary>
    /// Atributos must be set first; the bytes are decoded with Encoding.Default, the same encoding
    /// SetJAtributos writes with, so the round trip matches.
    /// </summary>
    public JObject GetJAtributos()
    {
        return JsonConvert.DeserializeObject(Encoding.Default.GetString(this.Atributos), typeof(JObject)) as JObject;
    }
    /// <summary>
    /// The hash is updated before the bytes are written; passing false keeps the current
    /// HashDiscriminadores unchanged.
    /// </summary>
    public void SetJAtributos(JObject jAtributos, Boolean atualizarHash = true)
    {
        if (atualizarHash)
            AtualizarHashDiscriminadores(jAtributos);
        this.Atributos = Encoding.Default.GetBytes(JsonConvert.SerializeObject(jAtributos));
    }

    /// <summary>
    /// Atualiza HashDiscriminadores com o atributo Hash contido no jAtributos.
    /// Nas ligações com atributos discriminadores, acrescenta os hashes das entidades ligadas em ordem estável.
    /// </summary>
    /// <param name="jAtributos"></param>

    private void AtualizarHashDiscriminadores(JObject jAtributos)
    {
        if (jAtributos["Hash"] != null)
            HashDiscriminadores = jAtributos["Hash"].Value<String>();
        else
            HashDiscriminadores = "";
        // A link's hash also depends on its endpoints' current HashDiscriminadores, so the
        // entities' attributes should be set before the link's.
        if (this is Ligacao lig)
        {
            if (lig.LigacaoModelo == null)
            {
                HashDiscriminadores = "";
                return;
            }
            if (!lig.LigacaoModelo.Atributos.Any(atr => atr.Discriminador))
            {
                HashDiscriminadores = "";
                return;
            }


            // Concatenar em hash estável + e DE + e PARA
            var novaString = new StringBuilder();
            novaString.Append(HashDiscriminadores);
            // Ordering the two endpoint hashes makes the result independent of direction: with own
            // hash h and endpoints x and a, both A-to-B and B-to-A give h|a|x. A null endpoint
            // hash sorts first and is appended as nothing.
            if (String.Compare(lig.EntidadeA?.HashDiscriminadores, lig.EntidadeB?.HashDiscriminadores) < 0)
            {
                novaString.Append("|");
                novaString.Append(lig.EntidadeA?.HashDiscriminadores);
                novaString.Append("|");
                novaString.Append(lig.EntidadeB?.HashDiscriminadores);
            }
            else
            {
                novaString.Append("|");
                novaString.Append(lig.EntidadeB?.HashDiscriminadores);
                novaString.Append("|");
                novaString.Append(lig.EntidadeA?.HashDiscriminadores);
            }

            HashDiscriminadores = novaString.ToString();
        }

    }
    public List<ProxyIdentificador> GetIdsBasesIntegradas()
    {
        var j = this.GetJAtributos();
        // The as cast yields null when the key is missing or is not an array; the helper receives
        // that value unchanged.
        var jArY = j["ChavesBasesIntegradas"] as JArray;
        return BasesIntegradasHelper.JsonParaProxyIdentificador(jArY);
    }
    /// <summary>
    /// IdsBancosTemporarios holds entries separated by |, each taking the text before its first :
    /// as a bank guid. For g1:5|g2:7|g1:9 with g1 named A and g2 named B, the result is A, B:
    /// unknown guids, empty names and repeats are skipped.
    /// </summary>
    public List<string> GetFontesBancosTemporarios(ObservableCollection<BancoTemporario> bancosTemporarios)
    {
        var fontes = new List<String>();

        if (String.IsNullOrEmpty(IdsBancosTemporarios))
        { 
            return fontes;       
        }        
        var idsBancos = IdsBancosTemporarios.Split("|");

        foreach (var idBanco in idsBancos)
        {
            if (String.IsNullOrEmpty(idBanco)) continue;
            String? guidBanco = idBanco.Split(":")[0];
            String? nomeBanco = bancosTemporarios.FirstOrDefault(x => x.GuidBanco == guidBanco)?.Nome;
            if (!String.IsNullOrEmpty(nomeBanco) && !fontes.Any(x => x == nomeBanco))
                fontes.Add(nomeBanco);
        }
        return fontes;
    }
    private String GetFonte()
    {
        return AtributoHelper.GetFonte(this.GetJAtributos());
    }
    private String GetFonteBasesDeDados()
    {
        String s = String.Join(',', GetIdsBasesIntegradas().Select(ids => ids.NomeConfiguracaoProxy));
        return s;
    }
    /// <summary>
    /// If both IdBanco values are nonzero they alone decide, even when the hashes match; otherwise
    /// both hashes must be non-empty and equal. Two distinct unsaved objects without hashes compare
    /// unequal.
    /// </summary>
    public bool Equals(Objeto objeto)
    {
        if (ReferenceEquals(this, objeto))
            return true;
        if (IdBanco != 0 && objeto.IdBanco != 0) 
            return IdBanco == objeto.IdBanco;
        else if ((!String.IsNullOrEmpty(HashDiscriminadores) && !String.IsNullOrEmpty(objeto.HashDiscriminadores)))
            return HashDiscriminadores == objeto.HashDiscriminadores;
        else
            return false;
    }
}
