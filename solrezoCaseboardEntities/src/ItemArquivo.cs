/*
 * Describes one file for display: name, path, extension, modification time, byte size and a WPF
 * icon.
 */
using _solrezo.UTILS;
using System;

namespace _solrezo.Caseboard.Entities
{
    public class ItemArquivo
    {
        public string Nome { get; set; }
        public DateTime DataModificacao { get; set; }
        public string Caminho { get; set; }
        public string Extensao { get; set; }
        public long Tamanho { get; set; }
        /// <summary>
        /// Recomputed from Tamanho on every read, so it never goes stale.
        /// </summary>
        public string _tamanho { get => StringHelper.FormatarTamanhoDoArquivo(this.Tamanho); }
        public System.Windows.Media.ImageSource Icone { get; set; }
    }
}
