/*
 * Bundles one import's settings, target Board, tables to import and collected errors; each
 * property starts as an empty instance, so none is null unless reassigned.
 */
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConfiguracaoDeImportacaoCompleta
    {
        public ConfiguracaoImportador ConfiguracaoDeImportacao { get; set; } = new ConfiguracaoImportador();
        public Board Board { get; set; } = new Board();
        /// <summary>
        /// Untyped, so values read from it need casts.
        /// </summary>
        public Hashtable DataTablesParaImportacao { get; set; } = new Hashtable();
        public List<ErroImportador> Erros { get; set; } = new List<ErroImportador>();
    }

    public class ErroImportador
    {
        public int Linha { get; set; }
        public string? Erro { get; set; }
    }
}
