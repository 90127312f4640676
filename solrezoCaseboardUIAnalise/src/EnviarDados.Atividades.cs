/*
 * Collects phone activity records from the selected devices and narrows them by the date range
 * chosen in the activities filter. GetAtividadesDoDispositivo walks the devices, loads activities
 * through IphoneBO, passes them to FiltrarAtividadesDoDispositivo, and appends the entities and
 * links that PopularListaEntidadesAtividades builds to the caller's lists. The filter reads its
 * dates from the first entry of filtrosSelecionadosAtividades, and it does so through the WPF
 * dispatcher.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnviarDados
    {
        /// <summary>
        /// Fills the two caller-owned lists in place. Only devices whose Tipo is "IPhone" and that
        /// carry an "Atividades" data entry contribute anything. Other devices are skipped without
        /// any message.
        /// </summary>
        private void GetAtividadesDoDispositivo(List<Entidade> listaEntidades, List<Ligacao> listaLigacoes)
        {
            foreach (Dispositivo x in DispositivosSelecionados)
            {
                if (x.Tipo == "IPhone")
                {
                    if (!x.ListaArquivosDados.ContainsKey("Atividades"))
                        continue;

                    var dictionaryAtividades = x.ListaArquivosDados["Atividades"];

                    if (dictionaryAtividades["Security"] != null)
                    {
                        // Only the first file stored under "Security" is read.
                        var atividades = IphoneBO.GetAtividades(dictionaryAtividades["Security"].FirstOrDefault());
                        var atividadesFiltradas = FiltrarAtividadesDoDispositivo(atividades);
                        var (entidadesAtividades, ligacoesAtividades) = PopularListaEntidadesAtividades(atividadesFiltradas, x, ItemPadrao);

                        listaEntidades.AddRange(entidadesAtividades);
                        listaLigacoes.AddRange(ligacoesAtividades);
                    }
                }
            }
        }

        /// <summary>
        /// Activities are compared with their full time, and the end date covers the whole
        /// chosen day.
        /// </summary>
        private List<Atividade> FiltrarAtividadesDoDispositivo(List<Atividade> atividades)
        {
            // With no activity filter registered, the list comes back untouched.
            if (filtrosSelecionadosAtividades.Count != 0)
            {
                DateTime? dataInicio = null;
                DateTime? dataFinal = null;

                // Only the first filter's dates are used, whichever device it was registered for.
                UCFiltroAtividades filtro = filtrosSelecionadosAtividades.First().Value;

                // The date pickers belong to the UI thread, so they are read through
                // Dispatcher.Invoke, which blocks until the value has been copied.
                Application.Current.Dispatcher.Invoke((Action)delegate {
                    dataInicio = filtro.dpDataDe.SelectedDate;
                });

                Application.Current.Dispatcher.Invoke((Action)delegate {
                    dataFinal = filtro.dpDataAte.SelectedDate;
                });

                if (dataInicio != null && dataFinal != null)
                {
                    if (dataInicio > dataFinal)
                    {
                        CbMessageBox.Show(Lang.Message("A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                        // An inverted range shows a warning and falls back to the unfiltered list
                        // instead of returning nothing.
                        return atividades;
                    }
                    else
                    {
                        // The end bound is the day after the picked end date, at midnight, and it
                        // is exclusive. So if the end date is day D, an activity at 23:59 on D
                        // passes, and one at 00:00 on D+1 does not.
                        return atividades.Where(x => x.DataCriacao >= dataInicio && x.DataCriacao < dataFinal.Value.Date.AddDays(1)).ToList();
                    }
                }
                else if (dataInicio != null)
                {
                    return atividades.Where(x => x.DataCriacao >= dataInicio).ToList();
                }
                else if (dataFinal != null)
                {
                    return atividades.Where(x => x.DataCriacao < dataFinal.Value.Date.AddDays(1)).ToList();
                }
            }

            return atividades;
        }
    }
}
