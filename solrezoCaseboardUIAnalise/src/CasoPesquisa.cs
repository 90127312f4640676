/*
 * Builds a display row for a case from an Entidade. The ID comes from the entity, the status from
 * WorkFlowBO, and the name and dates from the entity's "AtributosEspecificos" JSON. Each field is
 * found by mapping an interface label through the default "Caso" entity to the attribute name in
 * the case model. The underscore-prefixed properties turn the status and dates into display text,
 * using localized labels and current-culture formatting. After loading, an in-progress case whose
 * expected end has passed is reported as Atrasado.
 */
using System;
using System.Globalization;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public class CasoPesquisa
    {
        public int ID
        {
            // ID reads EntidadeCaso directly, so it has no meaning until the constructor has
            // assigned the entity.
            get { return EntidadeCaso.IdBanco; }
        }

        public string Nome
        {
            get;
            set;
        }

        public StatusCaso Status { get; set; }

        public string _status
        {
            get {
                // Each known status maps to a localized label key; any value not listed here shows
                // as an empty string.
                switch (Status)
                {
                    case StatusCaso.EmDia:
                        return Languages.Lang.Label("Dentro_do_Prazo");
                    case StatusCaso.Atrasado:
                        return Languages.Lang.Label("Atrasado");
                    case StatusCaso.Cancelado:
                        return Languages.Lang.Label("Cancelado");
                    case StatusCaso.Finalizado:
                        return Languages.Lang.Label("Finalizado");
                    case StatusCaso.Pausado:
                        return Languages.Lang.Label("Pausado");
                    case StatusCaso.Vencendo:
                        return Languages.Lang.Label("Vencendo");
                    case StatusCaso.FinalizadoComAtraso:
                        return Languages.Lang.Label("Finalizado_com_Atraso");
                    case StatusCaso.EmFinalizacao:
                        return Languages.Lang.Label("Em_Finalizacao");
                    case StatusCaso.Arquivado:
                        return Languages.Lang.Label("Arquivado");
                    default:
                        return "";
                }
            }
        }
        
        public Entidade EntidadeCaso { get; set; }
        public DateTime DataInicio { get; set; }
        public string _dataInicio {
            // The "G" format gives the short date plus long time in the user's current culture.
            get { return DataInicio.ToString("G", CultureInfo.CurrentCulture); }
        }
        public DateTime DataFimPrevisto { get; set; }
        public string _dataFimPrevisto
        {
            get { return DataFimPrevisto.ToString("G", CultureInfo.CurrentCulture); }
        }
        public DateTime? DataFim { get; set; }
        public string _dataFim
        {
            get
            {
                // A case with no actual end date shows an empty string instead of a date.
                if (DataFim == null)
                    return "";
                else
                    return DataFim.Value.ToString("G", CultureInfo.CurrentCulture);
            }
        }

        public CasoPesquisa(Entidade entidade)
        {
            EntidadeCaso = entidade;
            // EntidadeCaso must be assigned first, because ID reads from it to query the status.
            Status = WorkFlowBO.GetStatusDoCaso(ID, App.ConfiguracaoCaseboard.Conexao);

            var entidadePadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
            var jAtributos = entidade.GetJAtributos()["AtributosEspecificos"] as Newtonsoft.Json.Linq.JObject;
            
            Nome = PreencherCampo(jAtributos, entidadePadrao, "Nome");
           
            // Stored dates are parsed with the invariant culture, so the JSON text must use that
            // format; a null value from PreencherCampo makes DateTime.Parse throw.
            DataInicio = DateTime.Parse(PreencherCampo(jAtributos, entidadePadrao, "Data Hora Início"), CultureInfo.InvariantCulture);
            DataFimPrevisto =DateTime.Parse(PreencherCampo(jAtributos, entidadePadrao, "Data Hora Fim Previsto"), CultureInfo.InvariantCulture);

            // The actual end date is read only for Finalizado and FinalizadoComAtraso; every other
            // status leaves DataFim null.
            DataFim = (Status == StatusCaso.Finalizado || Status == StatusCaso.FinalizadoComAtraso) ? DateTime.Parse(PreencherCampo(jAtributos, entidadePadrao, "Data Hora Fim"), CultureInfo.InvariantCulture) : null;

            // Example: an EmDia case whose DataFimPrevisto was yesterday becomes Atrasado, while a
            // Pausado case with the same date keeps Pausado. The comparison uses local time.
            if (DataFimPrevisto < DateTime.Now && ValidarAndamentoDoCaso())
                Status = StatusCaso.Atrasado;
        }

        /// <summary>
        /// Returns true only for EmDia, Atrasado and Vencendo, the statuses that the late check
        /// treats as still running.
        /// </summary>
        private bool ValidarAndamentoDoCaso()
        {
            if (Status == StatusCaso.EmDia || Status == StatusCaso.Atrasado || Status == StatusCaso.Vencendo)
                return true;

            return false;
        }

        /// <summary>
        /// The lookup runs in two steps: first the label to the default attribute's
        /// NomeNoCaseboard, then the model attribute with that Nome, whose name is used as the JSON
        /// key. If the JSON lacks that key, the result is null.
        /// </summary>
        private string PreencherCampo(Newtonsoft.Json.Linq.JObject jAtributos, EntidadePadrao entidadePadrao, string nomeInterface)
        {
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModelo = EntidadeCaso.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == atributoPadrao.NomeNoCaseboard);

            return jAtributos[atributoModelo.Nome]?.ToString();
        }
    }
}
