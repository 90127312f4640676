/*
 * Describes a stored caseboard file: its tool, icon, folder, visibility and edit flags, authorship
 * and timestamps. Read-only underscore properties give display strings for these values. Booleans
 * become the localized yes/no labels from Lang.Label, and dates use the current culture's general
 * "G" pattern. SegmentacaoArquivo links a file ID to a user-group ID with a segmentation type and
 * tool.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class ArquivoCaseboard
    {
        public Ferramenta Tipo { get; set; }

        public ImageSource Icone { get; set; }

        public int ID { get; set; }

        public int IDPasta { get; set; }

        public string NomeArquivo { get; set; }

        public byte[] ArquivoBinario { get; set; }

        public object ArquivoOriginal { get; set; }

        public bool Publico { get; set; }

        public string _publico
        {
            get
            {
                return GetStringBoolean(Publico);
            }
        }

        public bool Editavel { get; set; }
        public string _editavel
        {
            get
            {
                return GetStringBoolean(Editavel);
            }
        }

        public bool PesquisaPublica { get; set; }

        /// <summary>
        /// Shared by _publico and _editavel. PesquisaPublica has no such display property.
        /// </summary>
        private string GetStringBoolean(bool valor)
        {
            if (!valor)
                return Lang.Label("Nao");
            else
                return Lang.Label("Sim");
        }

        public DateTime DataCriacao { get; set; }

        public string _dataCriacao
        {
            get
            {
                return DataCriacao.ToString("G", CultureInfo.CurrentCulture);
            }
        }

        public int IDUsuarioCriacao { get; set; }
        public string NomeUsuarioCriacao { get; set; }
        public DateTime? DataUltimaAlteracao { get; set; }

        public string _dataUltimaAlteracao
        {
            get
            {
                // With no alteration recorded this returns an empty string, so a never-edited file
                // shows a blank value instead of a date.
                if (DataUltimaAlteracao.HasValue)
                    return DataUltimaAlteracao.Value.ToString("G", CultureInfo.CurrentCulture);
                else
                    return string.Empty;
            }
        }

        public int IDUsuarioAlteracao { get; set; }
        public string NomeUsuarioAlteracao { get; set; }

        public bool SelecionadoSessaoCaseboard { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add segmentations without creating it first.
        /// </summary>
        public List<SegmentacaoArquivo> SegementacoesArquivo { get; set; } = new List<SegmentacaoArquivo>();
    }

    public class SegmentacaoArquivo
    {
        public int ArquivoID { get; set; }
        public int UsuarioGrupoID { get; set; }
        public TipoSegmentacao Tipo { get; set; }
        public Ferramenta Ferramenta { get; set; }
    }
}
