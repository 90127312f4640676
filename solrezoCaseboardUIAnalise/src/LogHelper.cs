using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Application = System.Windows.Application;
using _solrezo.UTILS;
using _solrezo.Languages;
using Brushes = System.Windows.Media.Brushes;
using ImageSource = System.Windows.Media.ImageSource;

namespace _solrezo.Caseboard.UI.Analise
{
    internal static class LogHelper
    {
        internal static List<Log> GetRegistros(DateTime dataPeriodo, AmbienteRegistros ambiente)
        {
            var registros = new List<Log>();

            switch (ambiente)
            {
                case AmbienteRegistros.Todos:
                    registros = LogBO.GetRegistrosDoPeriodo(dataPeriodo, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    registros.AddRange(LogBO.GetRegistrosDoPeriodo(dataPeriodo, App.ConfiguracaoCaseboard.ConexaoServidorLicencas));
                    break;
                case AmbienteRegistros.Licencas:
                    registros = LogBO.GetRegistrosDoPeriodo(dataPeriodo, App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
                    break;
                case AmbienteRegistros.Analise:
                    registros = LogBO.GetRegistrosDoPeriodo(dataPeriodo, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    break;
            }

            // Builds a new list in descending ID order; for example, IDs 5, 9, 7 come out as 9, 7,
            // 5.
            return registros.OrderByDescending(x => x.ID).ToList();
        }

        /// <summary>
        /// Maps a grouping mode to its localized title. The return type is object, but every branch
        /// yields a string, and an unknown mode gives an empty one.
        /// </summary>
        internal static object GetStringAgrupamento(AgrupamentoRegistrosLog agrupamento)
        {
            switch (agrupamento)
            {
                case AgrupamentoRegistrosLog.Timeline:
                    return Lang.Label("Linha_do_Tempo");
                case AgrupamentoRegistrosLog.Mes:
                    return Lang.Label("Mes");
                case AgrupamentoRegistrosLog.DiaDaSemana:
                    return Lang.Label("Dia_da_Semana");
                case AgrupamentoRegistrosLog.Hora:
                    return Lang.Label("Hora");
                default:
                    return "";
            }
        }
        /// <summary>
        /// Groups records by a string label built from the Data timestamp: the month number, the
        /// day of the week or the hour. Timeline and any other mode return null, so callers must
        /// handle Timeline without grouping and check for null. Group order follows the first
        /// appearance of each key in registros, not calendar order.
        /// </summary>
        internal static IEnumerable<IGrouping<string, Log>> GetAgrupamentoDeRegistros(IEnumerable<Log> registros, AgrupamentoRegistrosLog agrupamento)
        {
            switch (agrupamento)
            {
                case AgrupamentoRegistrosLog.Mes:
                    return registros.GroupBy(x => StringHelper.GetStringMes(x.Data.Month));
                case AgrupamentoRegistrosLog.DiaDaSemana:
                    return registros.GroupBy(x => StringHelper.GetStringDiaDoMes(x.Data.DayOfWeek));
                case AgrupamentoRegistrosLog.Hora:
                    return registros.GroupBy(x => StringHelper.GetStringHora(x.Data.Hour));
                default:
                    return null;
            }
        }
        /// <summary>
        /// Fetches every record with no period, passing the logged user, the Log tool and the
        /// machine IP along with the connection. Unlike the dated overload, the result is not
        /// sorted, and an unknown ambiente returns null rather than an empty list.
        /// </summary>
        internal static List<Log> GetRegistros(AmbienteRegistros ambiente)
        {
            switch (ambiente)
            {
                case AmbienteRegistros.Todos:
                    var registros = LogBO.RecuperarTodosOsRegistros(App.UsuarioLogado, Ferramenta.Log, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    registros.AddRange(LogBO.RecuperarTodosOsRegistros(App.UsuarioLogado, Ferramenta.Log, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorLicencas));
                    return registros;
                case AmbienteRegistros.Licencas:
                    return LogBO.RecuperarTodosOsRegistros(App.UsuarioLogado, Ferramenta.Log, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
                case AmbienteRegistros.Analise:
                    return LogBO.RecuperarTodosOsRegistros(App.UsuarioLogado, Ferramenta.Log, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                default:
                    return null;
            }
        }
        internal static List<Log> GetRegistrosComFiltros(List<LogFiltro> listaFiltros, AmbienteRegistros ambiente)
        {
            switch (ambiente)
            {
                case AmbienteRegistros.Todos:
                    var registros = LogBO.RecuperaRegistrosFiltrados(listaFiltros, App.UsuarioLogado, Ferramenta.Log, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    registros.AddRange(LogBO.RecuperaRegistrosFiltrados(listaFiltros, App.UsuarioLogado, Ferramenta.Log, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorLicencas));
                    return registros;
                case AmbienteRegistros.Licencas:
                    return LogBO.RecuperaRegistrosFiltrados(listaFiltros, App.UsuarioLogado, Ferramenta.Log, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
                case AmbienteRegistros.Analise:
                    return LogBO.RecuperaRegistrosFiltrados(listaFiltros, App.UsuarioLogado, Ferramenta.Log, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Narrows registros to the records that match the chart selections, using the keys "Acao",
        /// "Ferramenta" and "IP". Each value holds accepted values, and a record passes when its
        /// field is in every non-empty set; an empty set does not restrict. When nothing is
        /// selected, or the dictionary has 0 or more than 3 keys, the same input list instance
        /// comes back; otherwise the result is a new list.
        /// </summary>
        internal static List<Log> GetListaFiltrada(List<Log> registros, Dictionary<string, IEnumerable<string>> filtrosGrafico)
        {
            // True when at least one set has an entry; each case checks this before any filtering.
            bool possuiElementosSelecionados = filtrosGrafico.Values.Any(x => x.Count() > 0);

            switch (filtrosGrafico.Count)
            {
                // All three keys are read through the indexer here, so the dictionary must hold
                // exactly Acao, Ferramenta and IP, or a KeyNotFoundException follows. Example:
                // with Acao holding Abrir, Ferramenta empty and IP holding one entry, the first
                // test fails and the second matches, keeping records with that action and that IP.
                case 3:
                    if (possuiElementosSelecionados)
                    {
                        // The order of the branches matters: all three first, then pairs, then
                        // singles.
                        if (filtrosGrafico["Acao"].Any() && filtrosGrafico["Ferramenta"].Any() && filtrosGrafico["IP"].Any())
                        {
                            // The List constructor runs the Where at once, so the dictionary is
                            // read for each record during this call.
                            return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao) && filtrosGrafico["Ferramenta"].Contains(x._ferramenta) && filtrosGrafico["IP"].Contains(x.IP)));
                        }
                        else if (filtrosGrafico["Acao"].Any() && filtrosGrafico["IP"].Any())
                        {
                            return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao) && filtrosGrafico["IP"].Contains(x.IP)));
                        }
                        else if (filtrosGrafico["IP"].Any() && filtrosGrafico["Ferramenta"].Any())
                        {
                            return new(registros.Where(x => filtrosGrafico["IP"].Contains(x.IP) && filtrosGrafico["Ferramenta"].Contains(x._ferramenta)));
                        }
                        else if (filtrosGrafico["Acao"].Any() && filtrosGrafico["Ferramenta"].Any())
                        {
                            return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao) && filtrosGrafico["Ferramenta"].Contains(x._ferramenta)));
                        }
                        else if (filtrosGrafico["Acao"].Any())
                        {
                            return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao)));
                        }
                        else if (filtrosGrafico["IP"].Any())
                        {
                            return new(registros.Where(x => filtrosGrafico["IP"].Contains(x.IP)));
                        }
                        else if (filtrosGrafico["Ferramenta"].Any())
                        {
                            return new(registros.Where(x => filtrosGrafico["Ferramenta"].Contains(x._ferramenta)));
                        }
                    }
                    break;
                // With two keys, ContainsKey finds which pair is present, and then the non-empty
                // side or sides filter the records.
                case 2:
                    if (possuiElementosSelecionados)
                    {
                        if (filtrosGrafico.ContainsKey("Acao") && filtrosGrafico.ContainsKey("Ferramenta"))
                        {
                            if (filtrosGrafico["Acao"].Any() && filtrosGrafico["Ferramenta"].Any())
                            {
                                return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao) && filtrosGrafico["Ferramenta"].Contains(x._ferramenta)));
                            }
                            else if (!filtrosGrafico["Acao"].Any())
                            {
                                // Removes the empty key from the caller's dictionary, so the
                                // caller holds one key afterwards and a later call with it takes
                                // the single-key path.
                                filtrosGrafico.Remove("Acao");
                                return new(registros.Where(x => filtrosGrafico["Ferramenta"].Contains(x._ferramenta)));
                            }
                            else if (!filtrosGrafico["Ferramenta"].Any())
                            {
                                filtrosGrafico.Remove("Ferramenta");
                                return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao)));
                            }
                        }
                        else if (filtrosGrafico.ContainsKey("Acao") && filtrosGrafico.ContainsKey("IP"))
                        {
                            // With one side empty only the other side restricts.
                            if (filtrosGrafico["Acao"].Any() && filtrosGrafico["IP"].Any())
                            {
                                return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao) && filtrosGrafico["IP"].Contains(x.IP)));
                            }
                            else if (filtrosGrafico["Acao"].Any())
                            {
                                return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao)));
                            }
                            else if (filtrosGrafico["IP"].Any())
                            {
                                return new(registros.Where(x => filtrosGrafico["IP"].Contains(x.IP)));
                            }
                        }
                        else if (filtrosGrafico.ContainsKey("Ferramenta") && filtrosGrafico.ContainsKey("IP"))
                        {
                            if (filtrosGrafico["Ferramenta"].Any() && filtrosGrafico["IP"].Any())
                            {
                                return new(registros.Where(x => filtrosGrafico["Ferramenta"].Contains(x._ferramenta) && filtrosGrafico["IP"].Contains(x.IP)));
                            }
                            else if (filtrosGrafico["Ferramenta"].Any())
                            {
                                return new(registros.Where(x => filtrosGrafico["Ferramenta"].Contains(x._ferramenta)));
                            }
                            else if (filtrosGrafico["IP"].Any())
                            {
                                return new(registros.Where(x => filtrosGrafico["IP"].Contains(x.IP)));
                            }
                        }
                        else if (filtrosGrafico.ContainsKey("Acao"))
                        {
                            if (filtrosGrafico["Acao"].Any())
                            {
                                return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao)));
                            }
                            else if (filtrosGrafico.ContainsKey("IP"))
                            {
                                if (filtrosGrafico["IP"].Any())
                                {
                                    return new(registros.Where(x => filtrosGrafico["IP"].Contains(x.IP)));
                                }
                                else if (filtrosGrafico.ContainsKey("Ferramenta") && filtrosGrafico["Ferramenta"].Any())
                                {
                                    return new(registros.Where(x => filtrosGrafico["Ferramenta"].Contains(x._ferramenta)));
                                }
                            }
                        }
                    }
                    break;
                // With one key, possuiElementosSelecionados already proves that its set is
                // non-empty, so no further check is needed.
                case 1:
                    if (possuiElementosSelecionados)
                    {
                        if (filtrosGrafico.ContainsKey("Acao"))
                        {
                            return new(registros.Where(x => filtrosGrafico["Acao"].Contains(x.Acao)));
                        }
                        else if (filtrosGrafico.ContainsKey("IP"))
                        {
                            return new(registros.Where(x => filtrosGrafico["IP"].Contains(x.IP)));
                        }
                        else if (filtrosGrafico.ContainsKey("Ferramenta"))
                        {
                            return new(registros.Where(x => filtrosGrafico["Ferramenta"].Contains(x._ferramenta)));
                        }
                    }
                    break;
            }
            // Reached when no branch returned, including a single key other than the three names.
            return registros;
        }
        /// <summary>
        /// Picks the brush for an action by comparing nome with each localized action label in
        /// turn, so nome must be the label text in the current language. A match reads the app
        /// resource of the paired key, and the as cast gives null if that resource is not a
        /// SolidColorBrush; no match returns yellow.
        /// </summary>
        internal static SolidColorBrush GetCorAcao(string nome)
        {
            if (nome == Lang.Label("Inserir"))
                return Application.Current.Resources["CorInserir"] as SolidColorBrush;
            else if (nome == Lang.Label("Abrir"))
                return Application.Current.Resources["CorAbrir"] as SolidColorBrush;
            else if (nome == Lang.Label("Excluir"))
                return Application.Current.Resources["CorExcluir"] as SolidColorBrush;
            else if (nome == Lang.Label("Pesquisar"))
                return Application.Current.Resources["CorPesquisar"] as SolidColorBrush;
            else if (nome == Lang.Label("Derrubar"))
                return Application.Current.Resources["CorDerrubar"] as SolidColorBrush;
            else if (nome == Lang.Label("Alterar"))
                return Application.Current.Resources["CorAlterar"] as SolidColorBrush;
            else if (nome == Lang.Label("Explodir"))
                return Application.Current.Resources["CorExplodir"] as SolidColorBrush;
            else if (nome == Lang.Label("Gerar"))
                return Application.Current.Resources["CorGerar"] as SolidColorBrush;
            else if (nome == Lang.Label("Exclusao_Forcada"))
                return Application.Current.Resources["CorExclusaoForcada"] as SolidColorBrush;
            else if (nome == Lang.Label("Bloquear"))
                return Application.Current.Resources["CorBloquear"] as SolidColorBrush;
            else if (nome == Lang.Label("Desbloquear"))
                return Application.Current.Resources["CorDesbloquear"] as SolidColorBrush;
            else if (nome == Lang.Label("Visualizar"))
                return Application.Current.Resources["CorVisualizar"] as SolidColorBrush;
            else if (nome == Lang.Label("Alterar_Acessibilidade"))
                return Application.Current.Resources["CorAlterarAcessibilidade"] as SolidColorBrush;
            else if (nome == Lang.Label("Conectar"))
                return Application.Current.Resources["CorConectar"] as SolidColorBrush;
            else if (nome == Lang.Label("Logout"))
                return Application.Current.Resources["CorLogout"] as SolidColorBrush;
            else
                return Brushes.Yellow;
        }
        /// <summary>
        /// Works like GetCorAcao and checks the labels in the same order. The resource keys here
        /// differ from the label names (Inserir uses Checkin, Gerar uses CriarLicencaOffline), so a
        /// new action needs an entry in both methods. No match returns null, so the view must
        /// accept a missing image.
        /// </summary>
        internal static ImageSource GetIconeAcao(string nome)
        {
            if (nome == Lang.Label("Inserir"))
                return Application.Current.Resources["Checkin"] as ImageSource;
            else if (nome == Lang.Label("Abrir"))
                return Application.Current.Resources["Abrir"] as ImageSource;
            else if (nome == Lang.Label("Excluir"))
                return Application.Current.Resources["Excluir"] as ImageSource;
            else if (nome == Lang.Label("Pesquisar"))
                return Application.Current.Resources["Acao_Pesquisar"] as ImageSource;
            else if (nome == Lang.Label("Derrubar"))
                return Application.Current.Resources["Acao_Derrubar"] as ImageSource;
            else if (nome == Lang.Label("Alterar"))
                return Application.Current.Resources["Acao_Alterar"] as ImageSource;
            else if (nome == Lang.Label("Explodir"))
                return Application.Current.Resources["Explodir"] as ImageSource;
            else if (nome == Lang.Label("Gerar"))
                return Application.Current.Resources["CriarLicencaOffline"] as ImageSource;
            else if (nome == Lang.Label("Exclusao_Forcada"))
                return Application.Current.Resources["ExclusaoForcadaLicencaOffline"] as ImageSource;
            else if (nome == Lang.Label("Bloquear"))
                return Application.Current.Resources["Acao_Bloquear"] as ImageSource;
            else if (nome == Lang.Label("Desbloquear"))
                return Application.Current.Resources["Acao_Desbloquear"] as ImageSource;
            else if (nome == Lang.Label("Visualizar"))
                return Application.Current.Resources["Acao_Visualizar"] as ImageSource;
            else if (nome == Lang.Label("Alterar_Acessibilidade"))
                return Application.Current.Resources["Acao_AlterarAcessibilidade"] as ImageSource;
            else if (nome == Lang.Label("Conectar"))
                return Application.Current.Resources["Acao_Login"] as ImageSource;
            else if (nome == Lang.Label("Logout"))
                return Application.Current.Resources["Acao_Logout"] as ImageSource;
            else
                return null;
        }
    }
}
