/*
 * Partial code-behind of a Syncfusion chromeless WPF window that offers five "send to" actions for
 * phone-operation data: analysis, chart, map, temporal patterns and sets. CarregarEventosRoteados
 * binds each routed command to its Executed handler, and PreencherAbasERibbons puts ribbon buttons
 * for those same command objects on a new tab. MesclarEntidadesNasLigacoes points a link's two
 * endpoints at matching entities from a list.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using DocumentFormat.OpenXml.Drawing.Charts;
using DocumentFormat.OpenXml.Presentation;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using MathNet.Numerics;
using Newtonsoft.Json;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para AnaliseOperacoesTelefonicas.xaml
    /// </summary>
    public partial class AnaliseOperacoesTelefonicas : ChromelessWindow
    {
        #region Propriedades

        ObservableCollection<FileInfo> ListaArquivos { get; set; }
        OperacaoTelefonica OperacaoSelecionada { get; set; }

        /// <summary>
        /// Stores nothing itself: reads and writes go straight to the window's Title.
        /// </summary>
        public string TituloJanela
        {
            get { return Title; }
            set
            {
                Title = value;
            }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Worked out again from CorJanela by ImagemHelper.EscurecerCor on every read, so it
        /// follows later changes to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        #endregion Propriedades

        /// <summary>
        /// These bindings connect each command object to its Executed handler, so the ribbon
        /// buttons built in PreencherAbasERibbons with the same commands invoke these handlers.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnEnviarParaAnalise, btnEnviarParaAnalise_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaGrafico, btnEnviarParaGrafico_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaMapa, btnEnviarParaMapa_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaPadroesTemporais, btnEnviarParaPadroesTemporais_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaConjuntos, btnEnviarParaConjuntos_Executed));

            // ApplicationCommands.SelectAll is a static, application-wide command, so this Ctrl+A
            // gesture is added to it beyond this window.
            ApplicationCommands.SelectAll.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
        }

        private void PreencherAbasERibbons()
        {
            Aba aba = new(Lang.Label("Pagina_Inicial"), true, true);
            abas.Add(aba);

            // Every button shares the "Enviar_para" label with a different destination label; only
            // this first one passes the extra trailing argument 0.
            BotaoRibbonHelper.CriarBotao(aba, "AnaliseDeVinculos_Cor", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnEnviarParaAnalise, false, 0);
            BotaoRibbonHelper.CriarBotao(aba, "Grafico_Cor", Lang.Label("Enviar_para"), Lang.Label("Grafico"), btnEnviarParaGrafico, false);
            BotaoRibbonHelper.CriarBotao(aba, "Mapa_Cor", Lang.Label("Enviar_para"), Lang.Label("Mapas"), btnEnviarParaMapa, false);
            BotaoRibbonHelper.CriarBotao(aba, "PadroesTemporais_Cor", Lang.Label("Enviar_para"), Lang.Label("Padroes_Temporais_ML"), btnEnviarParaPadroesTemporais, false);
            BotaoRibbonHelper.CriarBotao(aba, "Conjuntos_Cor", Lang.Label("Enviar_para"), Lang.Label("Conjuntos"), btnEnviarParaConjuntos, false);
        }

        /// <summary>
        /// Each endpoint is swapped for the first entity in entidades with the same
        /// HashDiscriminadores; an endpoint with no match keeps its current object. For example, if
        /// entidades[1] and entidades[3] both match EntidadeB's hash, EntidadeB becomes
        /// entidades[1].
        /// </summary>
        private void MesclarEntidadesNasLigacoes(Ligacao ligacao, List<Entidade> entidades)
        {
            if (entidades.Any(ent => ent.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores))
            {
                ligacao.EntidadeA = entidades.First(ent => ent.HashDiscriminadores == ligacao.EntidadeA.HashDiscriminadores);
            }

            if (entidades.Any(ent => ent.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores))
            {
                ligacao.EntidadeB = entidades.First(ent => ent.HashDiscriminadores == ligacao.EntidadeB.HashDiscriminadores);
            }
        }
    }
}
