/*
 * Holds a whole caseboard model: its entity, link and list definitions, default item mappings,
 * connection and proxy settings, plus an ID counter. The thickness and direction defaults and the
 * generic link definition are built fresh on every read.
 */
using _solrezo.Languages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.Entities;

public class Modelo
{
    public String Nome { get; set; }
    public String Descricao { get; set; }
    public String Arquivo { get; set; }
    public Int32 Versao { get; set; }
    public Boolean AlteracaoPendente { get; set; }
    public Guid GuID { get; set; }
    public Proxy ProxyConf { get; set; }
    public ConexaoCaseboard ConexaoCaseboard { get; set; } = new ConexaoCaseboard();
    public List<EntidadeModelo> Entidades { get; set; } = new List<EntidadeModelo>();
    public List<LigacaoModelo> Ligacoes { get; set; } = new List<LigacaoModelo>();
    public List<ListaModelo> Listas { get; set; } = new List<ListaModelo>();
    public List<ItemPadrao> ItensPadrao { get; set; } = new List<ItemPadrao>();

    public TipoModelo Tipo { get; set; }

    private int _proximoID;

    /// <summary>
    /// Each read increments the counter before returning it: after SetProximoIDAtual(10) two reads
    /// give 11 then 12, while GetProximoIDAtual returns the current value without changing it.
    /// </summary>
    public int ProximoID
    {
        get
        {
            _proximoID++;
            return _proximoID;
        }
    }

    public List<string> EspessurasPadrao
    {
        get { return new List<string> { "1", "2", "3", "4", "5" }; }
    }

    public List<string> DirecoesPadrao
    {
        get { return new List<string> { Lang.Label("Sem_direcao"), Lang.Label("Origem_para_Destino"), Lang.Label("Destino_para_Origem"), Lang.Label("Bidirecional") }; }
    }

    public int GetProximoIDAtual()
    {
        return _proximoID;
    }

    public void SetProximoIDAtual(int id)
    {
        _proximoID = id;
    }

    /// <summary>
    /// Returns a new instance each time, so changes to it are not kept; its name goes through
    /// SetNome because Nome has no setter.
    /// </summary>
    public LigacaoModelo LigacaoGenerica
    {
        get
        {
            var ret = new LigacaoModelo { NomeExibicao = "Genérica", NomeTabelaBanco = "tcb_lGenerica", ValidaDiscriminadoresSomentePelasEntidades = false, CorPadrao = "#000000" };
            ret.SetNome("lGenerica");
            return ret;
        }
    }

    /// <summary>
    /// Returns the first match on the exact provider name, or null if none matches.
    /// </summary>
    public ItemPadrao GetItemPadraoPeloProvedor(string nomeProvedor)
    {
        return ItensPadrao.FirstOrDefault(x => x.Provedor == nomeProvedor);
    }
}
