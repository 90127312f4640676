/*
 * Describes an operation backed by an Entidade, with its folder, status, dates, target and
 * involved items, and the entities and links imported into it. ID is read from EntidadeOperacao,
 * while Atributos keeps JSON bytes that GetJAtributos decodes. InicializarDadosImportados prepares
 * the import containers before they are filled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.Entities;
public class OperacaoTelefonica
{
    /// <summary>
    /// EntidadeOperacao must be set before reading ID, which mirrors its IdBanco.
    /// </summary>
    public int ID
    {
        get { return EntidadeOperacao.IdBanco; }
    } 

    public int PastaID { get; set; }

    public Boolean Editavel { get; set; }
    
    public Entidade EntidadeOperacao { get; set; }
    public String Nome { get; set; }
    public ImageSource Icone { get; set; }
    public Byte[] Atributos { get; set; }
    public StatusOperacao Status { get; set; }
    public String StatusFormatado
    {
        get
        {
            return EnumsTransform.RetornaStringStatusOperacaoTelefonica(Status);
        }
    }
    public DateTime DataInicio { get; set; }
    public DateTime? DataPrevisaoDeFim { get; set; }
    public DateTime? DataFim { get; set; }
    public List<ItemAlvoEnvolvido> Alvos { get; set; }
    public List<ItemAlvoEnvolvido> Envolvidos { get; set; }
    public Dictionary<Int32, Entidade> EntidadesImportadas { get; set; }
    public List<Ligacao> LigacoesImportadas { get; set; }
    /// <summary>
    /// Decodes with Encoding.Default, as Objeto does for its attribute bytes; Atributos must be set
    /// first.
    /// </summary>
    public JObject GetJAtributos()
    {
        return JsonConvert.DeserializeObject(Encoding.Default.GetString(this.Atributos), typeof(JObject)) as JObject;
    }
    /// <summary>
    /// Creates only the missing containers, so existing imported data survives repeated calls.
    /// </summary>
    public void InicializarDadosImportados()
    {
        if (EntidadesImportadas == null)
            EntidadesImportadas = new Dictionary<Int32, Entidade>();
        if (LigacoesImportadas == null)
            LigacoesImportadas = new List<Ligacao>();
    }
}

/// <summary>
/// Its lists start empty, unlike Alvos and Envolvidos above, which stay null until assigned.
/// </summary>
public class ItemAlvoEnvolvido
{
    public Entidade Entidade { get; set; }
    public List<Entidade> EntidadesRelacionadas { get; set; } = new List<Entidade>();
    public List<Entidade> EntidadesImportadas { get; set; } = new List<Entidade>();
    public List<Ligacao> LigacoesImportadas { get;set; } = new List<Ligacao>();
}
