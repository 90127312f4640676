/*
 * Narrows a list of iPhone notes by the creation and modification date ranges set in the notes
 * filter. The four dates are read from the first entry of filtrosSelecionadosNotas through the WPF
 * dispatcher. A branch is then chosen by which of them are set. Comparisons work on whole days,
 * because each note date is cut to its short date string and parsed back. An inverted range shows
 * a warning and returns the notes unfiltered.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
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
        /// Returns either the input list itself or a new filtered list. All bounds are inclusive at
        /// day level.
        /// </summary>
        private List<IphoneNotas> FiltrarNotasDoDispositivo(List<IphoneNotas> iphoneNotas)
        {
            // With no notes filter registered, every note is kept.
            if (filtrosSelecionadosNotas.Count != 0)
            {
                DateTime? dataInicio = null;
                DateTime? dataInicioModificacao = null;
                DateTime? dataFinal = null;
                DateTime? dataFinalModificacao = null;

                // Because Count is non-zero here, FirstOrDefault always yields a real entry.
                KeyValuePair<DadosCelular, UCFiltroNotas> ucFiltro = filtrosSelecionadosNotas.FirstOrDefault();
                var filtro = ucFiltro.Value;


                // Each picker value is copied on the UI thread. Every Invoke blocks until that
                // copy is done.
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    dataInicio = filtro.dpDataDe.SelectedDate;
                });
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    dataInicioModificacao = filtro.dpDataModificacaoDe.SelectedDate;
                });

                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    dataFinal = filtro.dpDataAte.SelectedDate;
                });
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    dataFinalModificacao = filtro.dpDataModificacaoAte.SelectedDate;
                });

                // When both creation dates are set, the modification dates are applied inside
                // this branch. When just one creation date is set, the branches below apply
                // whichever modification dates are set.
                if (dataInicio != null && dataFinal != null)
                {
                    // The creation range is validated before any modification bound is looked at.
                    if (dataInicio > dataFinal)
                    {
                        CbMessageBox.Show(Lang.Message("A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                        return iphoneNotas;
                    }

                    if (dataInicioModificacao != null || dataFinalModificacao != null)
                    {
                        // A lifted comparison with a null operand is false. So when only one
                        // modification date is set, this check passes and one of the next two
                        // branches handles it.
                        if (dataInicioModificacao > dataFinalModificacao)
                        {
                            CbMessageBox.Show(Lang.Message("A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                            return iphoneNotas;
                        }
                        else if (dataFinalModificacao == null)
                        {
                            // A note created at 18:30 on day D parses back to D 00:00. So an end
                            // bound of D, which the picker gives at midnight, still includes it.
                            return iphoneNotas.Where(x => DateTime.Parse(x.DataCriacao.ToShortDateString()) >= dataInicio && DateTime.Parse(x.DataCriacao.ToShortDateString()) <= dataFinal
                             && DateTime.Parse(x.DataModificacao.ToShortDateString()) >= dataInicioModificacao).ToList();
                        }
                        else if (dataInicioModificacao == null)
                        {
                            return iphoneNotas.Where(x => DateTime.Parse(x.DataCriacao.ToShortDateString()) >= dataInicio && DateTime.Parse(x.DataCriacao.ToShortDateString()) <= dataFinal
                             && DateTime.Parse(x.DataModificacao.ToShortDateString()) <= dataFinalModificacao).ToList();
                        }
                        else
                            return iphoneNotas.Where(x => DateTime.Parse(x.DataCriacao.ToShortDateString()) >= dataInicio && DateTime.Parse(x.DataCriacao.ToShortDateString()) <= dataFinal
                            && DateTime.Parse(x.DataModificacao.ToShortDateString()) >= dataInicioModificacao && DateTime.Parse(x.DataModificacao.ToShortDateString()) <= dataFinalModificacao).ToList();
                    }
                    else
                        return iphoneNotas.Where(x => DateTime.Parse(x.DataCriacao.ToShortDateString()) >= dataInicio && DateTime.Parse(x.DataCriacao.ToShortDateString()) <= dataFinal).ToList();

                }
                else if (dataInicio != null)
                {
                    // Each modification bound is applied only when it is set. A null bound lets
                    // every note through on that side.
                    return iphoneNotas.Where(x => DateTime.Parse(x.DataCriacao.ToShortDateString()) >= dataInicio
                     && (dataInicioModificacao == null || DateTime.Parse(x.DataModificacao.ToShortDateString()) >= dataInicioModificacao)
                     && (dataFinalModificacao == null || DateTime.Parse(x.DataModificacao.ToShortDateString()) <= dataFinalModificacao)).ToList();
                }
                else if (dataFinal != null)
                {
                    return iphoneNotas.Where(x => DateTime.Parse(x.DataCriacao.ToShortDateString()) <= dataFinal
                     && (dataInicioModificacao == null || DateTime.Parse(x.DataModificacao.ToShortDateString()) >= dataInicioModificacao)
                     && (dataFinalModificacao == null || DateTime.Parse(x.DataModificacao.ToShortDateString()) <= dataFinalModificacao)).ToList();
                }
                else if (dataInicioModificacao != null && dataFinalModificacao != null)
                {
                    // This is reached only with no creation dates, so here the modification range
                    // alone decides, after it is checked for inversion.
                    if (dataInicioModificacao > dataFinalModificacao)
                    {
                        CbMessageBox.Show(Lang.Message("A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                        return iphoneNotas;
                    }

                    return iphoneNotas.Where(x => DateTime.Parse(x.DataModificacao.ToShortDateString()) >= dataInicioModificacao && DateTime.Parse(x.DataModificacao.ToShortDateString()) <= dataFinalModificacao).ToList();
                }
                else if (dataInicioModificacao != null)
                {
                    // This keeps notes modified on or after the start day, with no upper limit.
                    return iphoneNotas.Where(x => DateTime.Parse(x.DataModificacao.ToShortDateString()) >= dataInicioModificacao).ToList();
                }
                else if (dataFinalModificacao != null)
                {
                    // This keeps notes modified on or before the end day, the whole day included.
                    return iphoneNotas.Where(x => DateTime.Parse(x.DataModificacao.ToShortDateString()) <= dataFinalModificacao).ToList();
                }
            }

            // This is reached when no filter exists or none of the four dates is set.
            return iphoneNotas;
        }
    }
}
