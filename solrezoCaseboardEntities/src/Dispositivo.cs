/*
 * Holds one device's state within a case: evidence and report fields, a display brush, its files
 * grouped several ways, hash groups, contacts, metadata and OCR lookup tables, and the data items
 * available from a phone. Every collection starts empty rather than null.
 */
using _solrezo.UTILS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Media;

namespace _solrezo.Caseboard.Entities;


public class Dispositivo
{
    public bool UsarRelatorio { get; set; }
    public string Hash { get; set; }
    public string CodigoEvidencia { get; set; }
    public string NomeInvestigado { get; set; }
    public string TelefoneInvestigado { get; set; }
    public string CaminhoBase { get; set; }
    public string CaminhoRelatorio { get; set; }
    public string Tipo { get; set; }
    public string Letra { get; set; }
    public Brush Cor { get; set; }
    /// <summary>
    /// Each new instance gets a generated short id from ShortID.Generate unless the setter replaces
    /// it.
    /// </summary>
    public string Guid { get; set; } = ShortID.Generate(10, false, false);
    public ObservableCollection<FileInfo> ListaArquivos { get; set; } = new();
    public Dictionary<string, List<FileInfo>> ArquivosSemExtensao { get; set; } = new();
    public Dictionary<string, Dictionary<string, List<FileInfo>>>ListaArquivosDados { get; set; } = new();
    public List<HashComparacao> ListaHashes { get; set; } = new();
    public List<ContatoExplorador> Contatos { get; set; } = new();

    //windows
    public Hashtable HashTableMetadados { get; set; } = new();
    public Hashtable HashTableOCR { get; set; } = new();

    //android
    public List<DadosCelular> ItensDisponiveis { get; set; } = new();
}
