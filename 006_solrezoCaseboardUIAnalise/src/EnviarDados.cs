using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnviarDados : ChromelessWindow
    {
        private ItemPadrao ItemPadrao { get; set; }

        /// <summary>
        /// Filters are keyed by extraction, and each holds the control with the investigator's
        /// choices. Read them through the dispatcher.
        /// </summary>
        Dictionary<DadosCelular, UCFiltroNotas> filtrosSelecionadosNotas;
        Dictionary<DadosCelular, UCFiltroAtividades> filtrosSelecionadosAtividades;
        Dictionary<DadosCelular, UCFiltroMensagensWhatsApp> filtrosSelecionadosMensagensChat;
    }
}
