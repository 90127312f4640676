/*
 * Holds the settings that map web-service data onto a board object: its type, custom label, GUID,
 * field names, per-attribute bindings, tags, icon and link-direction rules. BindAtributoWebService
 * says where one attribute's value comes from, fixed text or a source column. It also spells out
 * the date and time layout as separators, zero-padding, year-length and clock flags. BoardBanco
 * and BuscaVisual are plain listing rows with an ID, name, creation and change stamps, and a
 * Publico value kept as a string.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BindsWebService
    {
        public object ObjetoBoard { get; set; }

        public string TipoObjeto { get; set; }

        public string EtiquetaPersonalizada { get; set; }

        public string Guid { get; set; }

        public List<string> Campos { get; set; } = new List<string>();

        public List<BindAtributoWebService> BindAtributos { get; set; } = new List<BindAtributoWebService>();

        public string TagSelecionada { get; set; }
        public string TagPai { get; set; }
        public string Icone { get; set; }
        public BindDirecaoAPartirDeArquivo BindDirecaoAPartirDeArquivo { get; set; }
    }

    [Serializable]
    public class BindAtributoWebService
    {
        /// <summary>
        /// Property initializers run before this body and PossuiData and PossuiHora already start
        /// true, while TextoFixo defaults to false. The constructor therefore leaves the same
        /// values either way.
        /// </summary>
        public BindAtributoWebService()
        {
            PossuiData = true;
            PossuiHora = true;
            TextoFixo = false;
        }

        public bool TextoFixo { get; set; }
        public string NomeAtributo { get; set; }
        public string NomeColunaFonteDeDados { get; set; }
        public string FormatoDataHora { get; set; }
        public string FormatoData { get; set; }
        public string FormatoHora { get; set; }
        public bool Padrao { get; set; }
        /// <summary>
        /// Defaults: "/" between date parts, a four-digit year, and zero-padded day, month and
        /// hour. Time parts are joined by ":" on a 24-hour clock, with a space between date and
        /// time.
        /// </summary>
        public bool PossuiData { get; set; } = true;
        public string SeparadorData { get; set; } = "/";
        public bool Ano4Digitos { get; set; } = true;
        public bool DiaComZero { get; set; } = true;
        public bool MesComZero { get; set; } = true;
        public bool PossuiHora { get; set; } = true;
        public string SeparadorHora { get; set; } = ":";
        public bool Hora24 { get; set; } = true;
        public bool HoraComZero { get; set; } = true;
        public string SeparadorDataHora { get; set; } = " ";
        public bool DataHoraConfiguradaPeloUsuario { get; set; }
        public int FormatoDataSelecionada { get; set; }
        public int FormatoHoraSelecionada { get; set; }
        public bool AMPM { get; set; }
        public int OrdemDataHora { get; set; }
    }

    [Serializable]
    public class BindDirecaoAPartirDeArquivo
    {
        /// <summary>
        /// Each Valor string is compared with the value read from NomeColuna to choose a link
        /// direction.
        /// </summary>
        public string NomeColuna { get; set; }
        public string ValorSemDirecao { get; set; }
        public string ValorOrigemParaDestino { get; set; }
        public string ValorDestinoParaOrigem { get; set; }
        public string ValorBidirecional { get; set; }
        public DirecaoDaLigacao DirecaoPadrao { get; set; }
    }

    [Serializable]
    public class BoardBanco
    {
        public int ID { get; set; }
        public string Nome { get; set; }
        public DateTime DataCriacao { get; set; }
        public string NomeUsuarioCriacao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public string NomeUsuarioAlteracao { get; set; }
        /// <summary>
        /// Publico is a string here, not the bool used in ArquivoCaseboard.
        /// </summary>
        public string Publico { get; set; }
    }

    [Serializable]
    public class BuscaVisual
    {
        public int ID { get; set; }
        public string Nome { get; set; }
        public DateTime DataCriacao { get; set; }
        public string NomeUsuarioCriacao { get; set; }
        public DateTime? DataAlteracao { get; set; }
        public string NomeUsuarioAlteracao { get; set; }
        public string Publico { get; set; }
    }
}
