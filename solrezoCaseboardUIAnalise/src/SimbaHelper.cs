/*
 * Reads a case's statement rows into TransacaoSimba objects, then counts, sums, filters,
 * summarises and exports them for the analysis screens. GetInformacoesDoExtratoDashboardCaso is
 * the loading path: it fetches bancos, atendimentos, titularidades, contas, pessoas and the
 * extrato through BLL.SimbaBO, fills a transaction list, builds per-person, per-pair and
 * per-account totals, and hands everything to a SimbaResumoCaso. The count and sum extensions
 * repeat one filter scheme for groups keyed by int, string and DayOfWeek and for plain lists, and
 * all of them share one test for an identified counterpart. Export runs in a fixed order: save
 * dialog, then a DataTable, then a writer chosen by file extension.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.VisualBasic;
using Syncfusion.Data;
using Syncfusion.Windows.Controls.RichTextBoxAdv;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using MessageBox = System.Windows.MessageBox;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// All members are static and keep no fields, so each result depends only on the arguments and
    /// on what BLL.SimbaBO returns. Most methods are extension methods on transaction collections,
    /// so callers write lista.GetSomaDeItensFiltrados(filtro, tipo). There are four count overloads
    /// and four sum overloads. Any change to the filter rules has to be copied into every one of
    /// them, or charts built from different groupings will disagree.
    /// </summary>
    internal static class SimbaHelper
    {

        internal static void PreencherListaComDataTableExtrato(this List<TransacaoSimba> listaTransacoes, DataTable dtExtrato)
        {

            // The Clear and every Add go through Application.Current.Dispatcher.Invoke, so the
            // list is only changed on the UI thread even when this runs on a worker thread. Invoke
            // blocks until the UI thread has run the action, so additions keep row order.
            // Application.Current must exist when this is called.
            Application.Current.Dispatcher.Invoke(() => listaTransacoes.Clear());

            foreach (DataRow row in dtExtrato.Rows)
            {
                // Nullable _OD columns become null on DBNull. NumeroConta_OD also becomes null
                // when its text is longer than 18 characters, because every 18-digit number fits
                // in a ulong (the maximum has 20 digits). So "0012345" converts to 12345, while a
                // 19-character value is stored as null instead of risking overflow. Text with
                // non-digits still throws FormatException. CPF_CNPJ and Nome use ToString, which
                // turns DBNull into an empty string, so the later IsNullOrEmpty tests treat a
                // database null as absent.
                TransacaoSimba t = new()
                {
                    ID = Convert.ToInt64(row["ID"]),
                    NumeroDocumento = row["NUMERO_DOCUMENTO"].ToString(),
                    Valor = Convert.ToDouble(row["VALOR"]),
                    DataHora = (DateTime)row["DATA"],
                    IdCaso = Convert.ToInt64(row["id_CASO"]),
                    NumeroCaso = Convert.ToInt64(row["CASO"]),
                    IdConta = Convert.ToInt64(row["ID_CONTA"]),
                    NumeroConta = Convert.ToInt64(row["NUMERO_CONTA"]),
                    IdAtendimento = Convert.ToInt64(row["ID_ATENDIMENTO"]),
                    Natureza = row["NATUREZA"].ToString(),
                    Descricao = row["DESCRICAO"].ToString(),
                    Tipo = row["TIPO_LANCAMENTO"].ToString(),
                    NumeroBanco_OD = row.IsNull("NUMERO_BANCO_OD") ? null : Convert.ToInt64(row["NUMERO_BANCO_OD"]),
                    NumeroAgencia_OD = row.IsNull("NUMERO_AGENCIA_OD") ? null : Convert.ToInt64(row["NUMERO_AGENCIA_OD"]),
                    NumeroConta_OD = row.IsNull("NUMERO_CONTA_OD") ? null : row["NUMERO_CONTA_OD"].ToString().Length > 18 ? null : Convert.ToUInt64(row["NUMERO_CONTA_OD"]),
                    TipoPessoa_OD = row.IsNull("TIPO_PESSOA_OD") ? null : Convert.ToInt64(row["TIPO_PESSOA_OD"]),
                    CPF_CNPJ = row["CPF_CNPJ"]?.ToString(),
                    Nome = row["NOME"]?.ToString()
                };

                // The finished object goes into a local declared inside the loop, so each queued
                // Dispatcher lambda captures its own transaction.
                TransacaoSimba transacao = t;
                Application.Current.Dispatcher.Invoke(() => listaTransacoes.Add(transacao));
            }
        }

        /// <summary>
        /// Counts the transactions in one int-keyed group that pass a nature filter and a
        /// launch-type filter. The result feeds one chart bar per group key. Groups with no
        /// matching transaction give 0.
        /// </summary>
        internal static int GetContagemDeItensFiltrados(this IGrouping<int, TransacaoSimba> item, FiltroNaturezaTransacao filtro, string tipoLancamento)
        {
            var todos = tipoLancamento == Lang.Label("Todos");

            return filtro switch
            {
                FiltroNaturezaTransacao.Todos => todos ? item.Count() : item.Count(t => t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.Credito => todos ? item.Count(t => t.Natureza == "C") : item.Count(t => t.Natureza == "C" && t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.Debito => todos ? item.Count(t => t.Natureza == "D") : item.Count(t => t.Natureza == "D" && t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.CreditoOrigemDestino => todos ?
                                item.Count(t =>
                                {
                                    // Identified-counterpart test: the counterpart counts as
                                    // identified when all three of conta, agência and banco print
                                    // to more than one character, or when CPF_CNPJ or Nome is
                                    // non-empty. A null nullable prints as "", so it fails the
                                    // account half. Example: banco 12, agência 3456, conta 789012
                                    // passes, but banco 7 prints "7" (length 1) and fails that
                                    // half. The transaction then passes only if it carries a
                                    // document or a name.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        ;
                                })
                                :
                                item.Count(t =>
                                {
                                    // Same credit and identified-counterpart test as above, with
                                    // Tipo also required to equal tipoLancamento.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento
                                        ;
                                }),
                FiltroNaturezaTransacao.DebitoOrigemDestino => todos ?
                                        item.Count(t =>
                                        {
                                            // Debit counterpart of the credit test above: nature
                                            // must be "D" and the counterpart identified, with
                                            // every Tipo allowed.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                        })
                                        :
                                        item.Count(t =>
                                        {
                                            // Debit, identified counterpart, and Tipo equal to
                                            // tipoLancamento. All three must hold.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                        }),
                _ => item.GetContagemDeItensFiltrados(FiltroNaturezaTransacao.Todos, tipoLancamento),
            };
        }

        /// <summary>
        /// Same rules as the int-keyed count, applied to groups keyed by string. The key plays no
        /// part in the result, so two overloads given the same elements return the same count.
        /// </summary>
        internal static int GetContagemDeItensFiltrados(this IGrouping<string, TransacaoSimba> item, FiltroNaturezaTransacao filtro, string tipoLancamento)
        {
            var todos = tipoLancamento == Lang.Label("Todos");

            return filtro switch
            {
                FiltroNaturezaTransacao.Todos => todos ? item.Count() : item.Count(t => t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.Credito => todos ? item.Count(t => t.Natureza == "C") : item.Count(t => t.Natureza == "C" && t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.Debito => todos ? item.Count(t => t.Natureza == "D") : item.Count(t => t.Natureza == "D" && t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.CreditoOrigemDestino => todos ?
                                item.Count(t =>
                                {
                                    // Credit with an identified counterpart, using the shared test
                                    // of bank data with more than one character each, or a
                                    // non-empty CPF_CNPJ or Nome.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        ;
                                })
                                :
                                item.Count(t =>
                                {
                                    // Credit, identified counterpart, and an exact Tipo match.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento
                                        ;
                                }),
                FiltroNaturezaTransacao.DebitoOrigemDestino => todos ?
                                        item.Count(t =>
                                        {
                                            // Debit with an identified counterpart, for any Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                        })
                                        :
                                        item.Count(t =>
                                        {
                                            // Debit, identified counterpart, and an exact Tipo
                                            // match.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                        }),
                _ => item.GetContagemDeItensFiltrados(FiltroNaturezaTransacao.Todos, tipoLancamento),
            };
        }

        internal static ItemGraficoTransacoesAgrupadas GetSomaDeItensFiltrados(this IGrouping<int, TransacaoSimba> item, FiltroNaturezaTransacao filtro, string tipoLancamento)
        {
            var todos = tipoLancamento == Lang.Label("Todos");

            return filtro switch
            {
                FiltroNaturezaTransacao.Todos => todos ? new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C").Sum(t => t.Valor), SomaDebito = item.Where(t => t.Natureza == "D").Sum(t => t.Valor) } :  new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento).Sum(t => t.Valor), SomaDebito = item.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.Credito => todos ? new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.Debito => todos ? new ItemGraficoTransacoesAgrupadas() { SomaDebito = item.Where(t => t.Natureza == "D").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaDebito = item.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.CreditoOrigemDestino => todos ?
                                new ItemGraficoTransacoesAgrupadas() {
                                    SomaCredito = item.Where(t =>
                                {
                                    // Sums Valor over credits whose counterpart is identified by
                                    // bank data or by a non-empty document or name.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                }).Sum(t => t.Valor)}
                                :
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaCredito = item.Where(t =>
                                            {
                                                // As above, but only credits whose Tipo equals
                                                // tipoLancamento are summed.
                                                return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                            }).Sum(t => t.Valor)
                                        },
                FiltroNaturezaTransacao.DebitoOrigemDestino => todos ?
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaDebito = item.Where(t =>
                                        {
                                            // Sums Valor over debits with an identified
                                            // counterpart, for any Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                        }).Sum(t => t.Valor)
                                        }
                                        :
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaDebito = item.Where(t =>
                                        {
                                            // Debits with an identified counterpart and the chosen
                                            // Tipo. Only SomaDebito is set.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                        }).Sum(t => t.Valor)
                                        },
                _ => item.GetSomaDeItensFiltrados(FiltroNaturezaTransacao.Todos, tipoLancamento),
            };
        }

        /// <summary>
        /// String-keyed copy of the int-keyed sum. The key is ignored, so the result depends only
        /// on the group's elements and the two filters.
        /// </summary>
        internal static ItemGraficoTransacoesAgrupadas GetSomaDeItensFiltrados(this IGrouping<string, TransacaoSimba> item, FiltroNaturezaTransacao filtro, string tipoLancamento)
        {
            var todos = tipoLancamento == Lang.Label("Todos");

            return filtro switch
            {
                FiltroNaturezaTransacao.Todos => todos ? new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C").Sum(t => t.Valor), SomaDebito = item.Where(t => t.Natureza == "D").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento).Sum(t => t.Valor), SomaDebito = item.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.Credito => todos ? new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.Debito => todos ? new ItemGraficoTransacoesAgrupadas() { SomaDebito = item.Where(t => t.Natureza == "D").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaDebito = item.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.CreditoOrigemDestino => todos ?
                                new ItemGraficoTransacoesAgrupadas()
                                {
                                    SomaCredito = item.Where(t =>
                                {
                                    // Credit total restricted to identified counterparts, using
                                    // the shared bank-data or document-or-name test.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                }).Sum(t => t.Valor)
                                }
                                :
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaCredito = item.Where(t =>
                                            {
                                                // Credit total restricted to identified counterparts
                                                // and the exact Tipo.
                                                return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                            }).Sum(t => t.Valor)
                                        },
                FiltroNaturezaTransacao.DebitoOrigemDestino => todos ?
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaDebito = item.Where(t =>
                                        {
                                            // Debit total restricted to identified counterparts,
                                            // with every Tipo included.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                        }).Sum(t => t.Valor)
                                        }
                                        :
                                    new ItemGraficoTransacoesAgrupadas()
                                    {
                                      SomaDebito = item.Where(t =>
                                    {
                                        // Debit total restricted to identified counterparts and
                                        // the exact Tipo.
                                        return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                    }).Sum(t => t.Valor)
                                },
                _ => item.GetSomaDeItensFiltrados(FiltroNaturezaTransacao.Todos, tipoLancamento),
            };
        }

        /// <summary>
        /// DayOfWeek-keyed copy of the sum, used when transactions are grouped by weekday. The
        /// totals follow the same arm rules as the int and string versions.
        /// </summary>
        internal static ItemGraficoTransacoesAgrupadas GetSomaDeItensFiltrados(this IGrouping<DayOfWeek, TransacaoSimba> item, FiltroNaturezaTransacao filtro, string tipoLancamento)
        {
            var todos = tipoLancamento == Lang.Label("Todos");

            return filtro switch
            {
                FiltroNaturezaTransacao.Todos => todos ? new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C").Sum(t => t.Valor), SomaDebito = item.Where(t => t.Natureza == "D").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento).Sum(t => t.Valor), SomaDebito = item.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.Credito => todos ? new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.Debito => todos ? new ItemGraficoTransacoesAgrupadas() { SomaDebito = item.Where(t => t.Natureza == "D").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaDebito = item.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.CreditoOrigemDestino => todos ?
                                new ItemGraficoTransacoesAgrupadas()
                                {
                                    SomaCredito = item.Where(t =>
                                {
                                    // Credit sum over identified counterparts, for any Tipo.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                }).Sum(t => t.Valor)
                                }
                                :
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaCredito = item.Where(t =>
                                            {
                                                // Credit sum over identified counterparts with the
                                                // chosen Tipo.
                                                return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                            }).Sum(t => t.Valor)
                                        },
                FiltroNaturezaTransacao.DebitoOrigemDestino => todos ?
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaDebito = item.Where(t =>
                                        {
                                            // Debit sum over identified counterparts, for any
                                            // Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                        }).Sum(t => t.Valor)
                                        }
                                        :
                                    new ItemGraficoTransacoesAgrupadas()
                                    {
                                      SomaDebito = item.Where(t =>
                                    {
                                        // Debit sum over identified counterparts with the chosen
                                        // Tipo.
                                        return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                    }).Sum(t => t.Valor)
                                },
                _ => item.GetSomaDeItensFiltrados(FiltroNaturezaTransacao.Todos, tipoLancamento),
            };
        }

        /// <summary>
        /// DayOfWeek-keyed copy of the count. It gives the same numbers as the other count
        /// overloads for the same elements.
        /// </summary>
        internal static int GetContagemDeItensFiltrados(this IGrouping<DayOfWeek, TransacaoSimba> item, FiltroNaturezaTransacao filtro, string tipoLancamento)
        {
            var todos = tipoLancamento == Lang.Label("Todos");

            return filtro switch
            {
                FiltroNaturezaTransacao.Todos => todos ? item.Count() : item.Count(t => t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.Credito => todos ? item.Count(t => t.Natureza == "C") : item.Count(t => t.Natureza == "C" && t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.Debito => todos ? item.Count(t => t.Natureza == "D") : item.Count(t => t.Natureza == "D" && t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.CreditoOrigemDestino => todos ?
                                item.Count(t =>
                                {
                                    // Credits with an identified counterpart, for any Tipo.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        ;
                                })
                                :
                                item.Count(t =>
                                {
                                    // Credits with an identified counterpart and the chosen Tipo.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento
                                        ;
                                }),
                FiltroNaturezaTransacao.DebitoOrigemDestino => todos ?
                                        item.Count(t =>
                                        {
                                            // Debits with an identified counterpart, for any Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                        })
                                        :
                                        item.Count(t =>
                                        {
                                            // Debits with an identified counterpart and the chosen
                                            // Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                        }),
                _ => item.GetContagemDeItensFiltrados(FiltroNaturezaTransacao.Todos, tipoLancamento),
            };
        }

        /// <summary>
        /// List version of the count, for totals over a whole list rather than one group. An empty
        /// list gives 0 in every arm.
        /// </summary>
        internal static int GetContagemDeItensFiltrados(this List<TransacaoSimba> item, FiltroNaturezaTransacao filtro, string tipoLancamento)
        {
            var todos = tipoLancamento == Lang.Label("Todos");

            // Count() with no predicate is LINQ's Count over the list. The arms mirror the grouped
            // overloads exactly.
            return filtro switch
            {
                FiltroNaturezaTransacao.Todos => todos ? item.Count() : item.Count(t => t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.Credito => todos ? item.Count(t => t.Natureza == "C") : item.Count(t => t.Natureza == "C" && t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.Debito => todos ? item.Count(t => t.Natureza == "D") : item.Count(t => t.Natureza == "D" && t.Tipo == tipoLancamento),
                FiltroNaturezaTransacao.CreditoOrigemDestino => todos ?
                                item.Count(t =>
                                {
                                    // Credits with an identified counterpart, for any Tipo.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        ;
                                })
                                :
                                item.Count(t =>
                                {
                                    // Credits with an identified counterpart and the chosen Tipo.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento
                                        ;
                                }),
                FiltroNaturezaTransacao.DebitoOrigemDestino => todos ?
                                        item.Count(t =>
                                        {
                                            // Debits with an identified counterpart, for any Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                        })
                                        :
                                        item.Count(t =>
                                        {
                                            // Debits with an identified counterpart and the chosen
                                            // Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                        }),
                _ => item.GetContagemDeItensFiltrados(FiltroNaturezaTransacao.Todos, tipoLancamento),
            };
        }

        /// <summary>
        /// List version of the sum, giving credit and debit totals for a whole list under the same
        /// arm rules as the grouped sums.
        /// </summary>
        internal static ItemGraficoTransacoesAgrupadas GetSomaDeItensFiltrados(this List<TransacaoSimba> item, FiltroNaturezaTransacao filtro, string tipoLancamento)
        {
            var todos = tipoLancamento == Lang.Label("Todos");

            return filtro switch
            {
                FiltroNaturezaTransacao.Todos => todos ? new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C").Sum(t => t.Valor), SomaDebito = item.Where(t => t.Natureza == "D").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento).Sum(t => t.Valor), SomaDebito = item.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.Credito => todos ? new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaCredito = item.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.Debito => todos ? new ItemGraficoTransacoesAgrupadas() { SomaDebito = item.Where(t => t.Natureza == "D").Sum(t => t.Valor) } : new ItemGraficoTransacoesAgrupadas() { SomaDebito = item.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento).Sum(t => t.Valor) },
                FiltroNaturezaTransacao.CreditoOrigemDestino => todos ?
                                new ItemGraficoTransacoesAgrupadas()
                                {
                                    SomaCredito = item.Where(t =>
                                {
                                    // Credit sum over identified counterparts, for any Tipo.
                                    return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                }).Sum(t => t.Valor)
                                }
                                :
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaCredito = item.Where(t =>
                                            {
                                                // Credit sum over identified counterparts with the
                                                // chosen Tipo.
                                                return
                                        t.Natureza == "C" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                            }).Sum(t => t.Valor)
                                        },
                FiltroNaturezaTransacao.DebitoOrigemDestino => todos ?
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaDebito = item.Where(t =>
                                        {
                                            // Debit sum over identified counterparts, for any
                                            // Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        );
                                        }).Sum(t => t.Valor)
                                        }
                                        :
                                        new ItemGraficoTransacoesAgrupadas()
                                        {
                                            SomaDebito = item.Where(t =>
                                        {
                                            // Debit sum over identified counterparts with the
                                            // chosen Tipo.
                                            return
                                        t.Natureza == "D" &&
                                        (
                                            (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                                        )
                                        && t.Tipo == tipoLancamento;
                                        }).Sum(t => t.Valor)
                                        },
                _ => item.GetSomaDeItensFiltrados(FiltroNaturezaTransacao.Todos, tipoLancamento),
            };
        }

        /// <summary>
        /// Keeps the transactions whose counterpart matches the given person. A match is either
        /// CPF_CNPJ equal to the text form of the person's Documento, or Nome equal to the person's
        /// Nome. Both comparisons are exact, case-sensitive string equality, and either one is
        /// enough.
        /// </summary>
        internal static IEnumerable<TransacaoSimba> GetTransacoesFiltradasPorOrigemDestino(this IQueryable<TransacaoSimba> transacoes, IEnumerable<long> idsContas, PessoaSimba pessoaOrigemDestino)
        {
            // Documento is compared through ToString, so the match depends on the transaction's
            // CPF_CNPJ being stored in the same text form that Documento prints as.
            return transacoes.Where(t => t.CPF_CNPJ == pessoaOrigemDestino.Documento.ToString() || t.Nome == pessoaOrigemDestino.Nome);
        }

        /// <summary>
        /// Returns only the transactions with an identified counterpart, wrapped with AsQueryable
        /// so the result can be passed to the IQueryable overload above. Filtering is deferred and
        /// runs in memory over the list each time the result is enumerated.
        /// </summary>
        internal static IQueryable<TransacaoSimba> GetTransacoesFiltradasPorOrigemDestino(this List<TransacaoSimba> transacoes)
        {
            return transacoes.Where(t =>
            {
                // Same identified-counterpart test as the count and sum methods. Without the ?.
                // operator the result is unchanged, because ToString on a nullable returns ""
                // rather than null.
                return (t.NumeroConta_OD.ToString().Length > 1 &&
                       t.NumeroAgencia_OD.ToString().Length > 1 &&
                       t.NumeroBanco_OD.ToString().Length > 1) ||
                       (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))
                       ;
            }).AsQueryable();
        }

        /// <summary>
        /// Filters by nature and launch type into a new ObservableCollection that can be bound
        /// directly to a grid. It follows the same six-way rules as the count overloads, so a grid
        /// built from it matches the counts shown for the same filters.
        /// </summary>
        internal static ObservableCollection<TransacaoSimba> FiltrarTransacoesFinanceiras(this IEnumerable<TransacaoSimba> listaTransacoes, FiltroNaturezaTransacao filtroNatureza, string tipoLancamento)
        {
            var todosLancamentos = tipoLancamento != Lang.Label("Todos");
            // Starts empty, so any enum value not handled below yields an empty collection.
            var filtered = Enumerable.Empty<TransacaoSimba>();

            switch (filtroNatureza)
            {
                // With a specific Tipo, keeps only that Tipo. Otherwise the input sequence is used
                // as is, and every transaction is returned.
                case FiltroNaturezaTransacao.Todos:
                    filtered = todosLancamentos ? listaTransacoes.Where(t => t.Tipo == tipoLancamento) : listaTransacoes;
                    break;
                // Credits only, additionally limited to the chosen Tipo when one was selected.
                case FiltroNaturezaTransacao.Credito:
                    filtered = !todosLancamentos ? listaTransacoes.Where(t => t.Natureza == "C") : listaTransacoes.Where(t => t.Natureza == "C" && t.Tipo == tipoLancamento);
                    break;
                // Debits only, additionally limited to the chosen Tipo when one was selected.
                case FiltroNaturezaTransacao.Debito:
                    filtered = !todosLancamentos ? listaTransacoes.Where(t => t.Natureza == "D") : listaTransacoes.Where(t => t.Natureza == "D" && t.Tipo == tipoLancamento);
                    break;
                // Credits with an identified counterpart. The first lambda serves the all-types
                // case and the second also requires the chosen Tipo.
                case FiltroNaturezaTransacao.CreditoOrigemDestino:
                    filtered = !todosLancamentos ? listaTransacoes.Where(t =>
                    {
                        // Anything that is not a credit is rejected before the counterpart test
                        // runs.
                        if (t.Natureza == "C")
                        {
                            return (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                   (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome));
                        }

                        return false;
                    }) :
                    listaTransacoes.Where(t =>
                    {
                        // Same credit and counterpart test. The parentheses make the Tipo check
                        // apply to both halves of the OR.
                        if (t.Natureza == "C")
                        {
                            return ((t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                   (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))) && t.Tipo == tipoLancamento;
                        }

                        return false;

                    });
                    break;
                // Debit version of the case above, with the same branch order: all types first,
                // then the chosen Tipo.
                case FiltroNaturezaTransacao.DebitoOrigemDestino:
                    filtered = !todosLancamentos ? listaTransacoes.Where(t =>
                    {
                        if (t.Natureza == "D")
                        {
                            return (t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                   (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome));
                        }

                        return false;

                    }) :
                    listaTransacoes.Where(t =>
                    {
                        if (t.Natureza == "D")
                        {
                            // Both counterpart halves are grouped before && t.Tipo, so a named
                            // counterpart with the wrong Tipo is still rejected.
                            return ((t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                   (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome))) && t.Tipo == tipoLancamento;
                        }

                        return false;

                    });
                    break;
            }

            // The deferred query is enumerated once here. Later changes to listaTransacoes do not
            // affect the returned collection.
            return new ObservableCollection<TransacaoSimba>(filtered);
        }

        /// <summary>
        /// Applies an advanced FiltroTransacoesSimba in two stages. The first stage builds a
        /// deferred query from the counterpart flag, the nature, TiposTransacao and Contas. The
        /// second walks that query and drops transactions failing the selected period or value
        /// checks. A transaction must have its Tipo listed in TiposTransacao and its IdConta listed
        /// in Contas in every branch, so empty lists there yield an empty result.
        /// </summary>
        internal static ObservableCollection<TransacaoSimba> FiltrarTransacoesFinanceiras(this IEnumerable<TransacaoSimba> listaTransacoes, FiltroTransacoesSimba filtroTransacoes)
        {
            // Survivors of both stages are collected here in input order.
            var listaTransacoesRetorno = new List<TransacaoSimba>();

            IEnumerable<TransacaoSimba> filtered = Enumerable.Empty<TransacaoSimba>();
            // SomenteOrigemDestino adds the identified-counterpart test in front of the type and
            // account checks.
            if (filtroTransacoes.SomenteOrigemDestino)
            {
                // SelecionarNatureza decides whether FiltroNaturezaTransacao is applied. When it
                // is false the nature is ignored.
                if (filtroTransacoes.SelecionarNatureza)
                {
                    // Unlike the simpler overload, the counterpart requirement here comes from
                    // SomenteOrigemDestino, not from the enum.
                    switch (filtroTransacoes.FiltroNaturezaTransacao)
                    {
                        // Identified counterpart, listed Tipo, listed account. Any nature passes.
                        case FiltroNaturezaTransacao.Todos:
                            filtered = listaTransacoes.Where(t =>
                            {
                                if ((t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                   (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome)))
                                {
                                    // Tipo membership is a linear Any over TiposTransacao,
                                    // comparing exactly.
                                    if (filtroTransacoes.TiposTransacao.Any(x => x == t.Tipo))
                                    {
                                        // Account membership compares IdConta with each entry of
                                        // Contas.
                                        if (filtroTransacoes.Contas.Any(c => c == t.IdConta))
                                            return true;
                                    }
                                }

                                return false;
                            });

                            break;
                        // Same gates as above, then the nature must be "C" for the transaction to
                        // be kept.
                        case FiltroNaturezaTransacao.Credito:
                            filtered = listaTransacoes.Where(t =>
                            {
                                if ((t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                    (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome)))
                                {
                                    if (filtroTransacoes.TiposTransacao.Any(x => x == t.Tipo))
                                    {
                                        // The nature is tested last, so a non-credit passing every
                                        // other gate still returns false.
                                        if (filtroTransacoes.Contas.Any(c => c == t.IdConta))
                                            return t.Natureza == "C";
                                    }
                                }

                                return false;
                            });

                            break;
                        // Same gates, then the nature must be "D".
                        case FiltroNaturezaTransacao.Debito:
                            filtered = listaTransacoes.Where(t =>
                            {
                                if ((t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                                    (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome)))
                                {
                                    if (filtroTransacoes.TiposTransacao.Any(x => x == t.Tipo))
                                    {
                                        if (filtroTransacoes.Contas.Any(c => c == t.IdConta))
                                            return t.Natureza == "D";
                                    }
                                }

                                return false;
                            });

                            break;
                        case FiltroNaturezaTransacao.CreditoOrigemDestino:
                            break;
                        case FiltroNaturezaTransacao.DebitoOrigemDestino:
                            break;
                    }
                }
                else
                {
                    // No nature selection: counterpart, type and account gates only.
                    filtered = listaTransacoes.Where(t =>
                    {
                        if ((t.NumeroConta_OD.ToString()?.Length > 1 && t.NumeroAgencia_OD.ToString()?.Length > 1 && t.NumeroBanco_OD.ToString()?.Length > 1) ||
                            (!string.IsNullOrEmpty(t.CPF_CNPJ) || !string.IsNullOrEmpty(t.Nome)))
                        {
                            if (filtroTransacoes.TiposTransacao.Any(x => x == t.Tipo))
                            {
                                if (filtroTransacoes.Contas.Any(c => c == t.IdConta))
                                    return true;
                            }
                        }

                        return false;
                    });
                }
            }
            else
            {
                // Without SomenteOrigemDestino, transactions are kept whether or not the
                // counterpart is identified.
                if (filtroTransacoes.SelecionarNatureza)
                {
                    switch (filtroTransacoes.FiltroNaturezaTransacao)
                    {
                        // Listed Tipo and listed account, any nature.
                        case FiltroNaturezaTransacao.Todos:
                            filtered = listaTransacoes.Where(t =>
                            {
                                if (filtroTransacoes.TiposTransacao.Any(x => x == t.Tipo))
                                {
                                    if (filtroTransacoes.Contas.Any(c => c == t.IdConta))
                                        return true;
                                }

                                return false;
                            });

                            break;
                        // Listed Tipo and account, credits only.
                        case FiltroNaturezaTransacao.Credito:
                            filtered = listaTransacoes.Where(t =>
                            {
                                if (filtroTransacoes.TiposTransacao.Any(x => x == t.Tipo))
                                {
                                    if (filtroTransacoes.Contas.Any(c => c == t.IdConta))
                                        return t.Natureza == "C";
                                }

                                return false;
                            });

                            break;
                        // Listed Tipo and account, debits only.
                        case FiltroNaturezaTransacao.Debito:
                            filtered = listaTransacoes.Where(t =>
                            {
                                if (filtroTransacoes.TiposTransacao.Any(x => x == t.Tipo))
                                {
                                    if (filtroTransacoes.Contas.Any(c => c == t.IdConta))
                                        return t.Natureza == "D";
                                }

                                return false;
                            });

                            break;
                        case FiltroNaturezaTransacao.CreditoOrigemDestino:
                            break;
                        case FiltroNaturezaTransacao.DebitoOrigemDestino:
                            break;
                    }
                }
                else
                {
                    // Type and account gates only. This is the widest selection the filter allows.
                    filtered = listaTransacoes.Where(t =>
                    {
                        if (filtroTransacoes.TiposTransacao.Any(x => x == t.Tipo))
                        {
                            if (filtroTransacoes.Contas.Any(c => c == t.IdConta))
                                return true;
                        }

                        return false;
                    });
                }
            }

            // Enumerating filtered runs the deferred predicates once per transaction. Each
            // survivor then faces the optional period and value checks.
            foreach (var transacao in filtered)
            {
                // The nested branches amount to applying each selected check in turn. With both
                // flags set, a transaction must pass the period check and then the value check.
                // With one flag set, only that check runs. With neither set, every survivor of
                // stage one is kept.
                if (filtroTransacoes.SelecionarPeriodo && filtroTransacoes.SelecionarValores)
                {
                    if (!ValidarFiltroPeriodo(transacao, filtroTransacoes))
                        continue;

                    if (!ValidarFiltroValores(transacao, filtroTransacoes))
                        continue;
                }
                else
                {
                    if (filtroTransacoes.SelecionarPeriodo)
                    {
                        if (!ValidarFiltroPeriodo(transacao, filtroTransacoes))
                            continue;
                    }
                    else if (filtroTransacoes.SelecionarValores)
                    {
                        if (!ValidarFiltroValores(transacao, filtroTransacoes))
                            continue;
                    }
                }

                // Reached only when every selected check passed.
                listaTransacoesRetorno.Add(transacao);
            }

            // A fresh ObservableCollection, independent of the input sequence.
            return new ObservableCollection<TransacaoSimba>(listaTransacoesRetorno);
        }

        /// <summary>
        /// Tests DataHora against Periodo1, or against Periodo1 and Periodo2, according to
        /// OperadorPeriodo. Equality and inequality compare calendar days through
        /// ToShortDateString. Every other operator compares full DateTime values, time of day
        /// included. Example: Periodo1 is a day at 00:00 and the transaction is at 14:30 that day.
        /// IgualA passes, MenorOuIgualA fails and MaiorQue passes. Operators not listed leave the
        /// transaction in.
        /// </summary>
        private static bool ValidarFiltroPeriodo(TransacaoSimba transacao, FiltroTransacoesSimba filtroTransacoes)
        {
            switch (filtroTransacoes.OperadorPeriodo)
            {
                case OperadorPesquisa.DiferenteDe:
                    // Day comparison via the culture's short date text, so any time on the same
                    // calendar day counts as equal and is rejected.
                    if (transacao.DataHora.ToShortDateString() == filtroTransacoes.Periodo1.ToShortDateString())
                        return false;

                    break;
                case OperadorPesquisa.Entre:
                    // Entre is inclusive at both ends. A transaction stamped exactly at Periodo2
                    // passes, but one later on Periodo2's day fails when Periodo2 carries 00:00.
                    if (transacao.DataHora < filtroTransacoes.Periodo1 || transacao.DataHora > filtroTransacoes.Periodo2)
                        return false;
                    break;
                case OperadorPesquisa.IgualA:
                    if (transacao.DataHora.ToShortDateString() != filtroTransacoes.Periodo1.ToShortDateString())
                        return false;

                    break;
                case OperadorPesquisa.MaiorQue:
                    // Strictly after Periodo1, including its time of day.
                    if (transacao.DataHora <= filtroTransacoes.Periodo1)
                        return false;

                    break;
                case OperadorPesquisa.MenorQue:
                    if (transacao.DataHora >= filtroTransacoes.Periodo1)
                        return false;

                    break;
                case OperadorPesquisa.MaiorOuIgualA:
                    if (transacao.DataHora < filtroTransacoes.Periodo1)
                        return false;

                    break;
                case OperadorPesquisa.MenorOuIgualA:
                    if (transacao.DataHora > filtroTransacoes.Periodo1)
                        return false;

                    break;
            }

            // True means no selected rule rejected the transaction.
            return true;
        }

        /// <summary>
        /// Tests Valor against Valor1, or against Valor1 and Valor2, according to OperadorValores,
        /// using double comparisons. Example: with Entre 100 and 200, values 100 and 200 pass and
        /// 200.01 fails. With MaiorQue 100, the value 100 fails. Operators not listed leave the
        /// transaction in.
        /// </summary>
        private static bool ValidarFiltroValores(TransacaoSimba transacao, FiltroTransacoesSimba filtroTransacoes)
        {
            switch (filtroTransacoes.OperadorValores)
            {
                case OperadorPesquisa.DiferenteDe:
                    // Exact double equality: only a value identical to Valor1 is rejected.
                    if (transacao.Valor == filtroTransacoes.Valor1)
                        return false;

                    break;
                case OperadorPesquisa.Entre:
                    // Inclusive range check on Valor1 and Valor2.
                    if (transacao.Valor < filtroTransacoes.Valor1 || transacao.Valor > filtroTransacoes.Valor2)
                        return false;
                    break;
                case OperadorPesquisa.IgualA:
                    if (transacao.Valor != filtroTransacoes.Valor1)
                        return false;

                    break;
                case OperadorPesquisa.MaiorQue:
                    if (transacao.Valor <= filtroTransacoes.Valor1)
                        return false;

                    break;
                case OperadorPesquisa.MenorQue:
                    if (transacao.Valor >= filtroTransacoes.Valor1)
                        return false;

                    break;
                case OperadorPesquisa.MaiorOuIgualA:
                    if (transacao.Valor < filtroTransacoes.Valor1)
                        return false;

                    break;
                case OperadorPesquisa.MenorOuIgualA:
                    if (transacao.Valor > filtroTransacoes.Valor1)
                        return false;

                    break;
            }

            // Reached when the operator's condition did not reject the value.
            return true;
        }

    
        /// <summary>
        /// Loads every dataset for the selected cases and fills resumoCaso. Each person gets totals
        /// over the transactions on accounts they hold, and each account gets totals per
        /// atendimento. Pairs of investigated people who transacted with each other get their own
        /// totals. Calls must follow the data dependencies: atendimentos are needed before contas,
        /// and both before pessoas. The extrato DataTable is kept and reused for the account
        /// totals.
        /// </summary>
        internal static void GetInformacoesDoExtratoDashboardCaso(List<CasoSimba> casosSelecionados, SimbaResumoCaso resumoCaso)
        {
            // One DBHelper on the configured connection is shared by every BLL.SimbaBO call below.
            var dbhelper = new DBHelper(App.ConfiguracaoCaseboard.ConexaoSimba);

            // Bancos and atendimentos come back together as a tuple for the selected case IDs.
            var (bancos, atendimentos) = BLL.SimbaBO.GetBancosSimba(
                casosSelecionados.Select(x => x.IdCaso), dbhelper);

            // Titularidades link accounts to holders and drive both the per-person totals and the
            // pair search.
            var titularidades = BLL.SimbaBO.GetTitularidadesSimba(casosSelecionados.Select(x => x.IdCaso), dbhelper);


            // Accounts are fetched by atendimento ID, passed as strings.
            var contas = BLL.SimbaBO.GetContasSimba(atendimentos.Select(x => x.ID.ToString()).ToList(), dbhelper);

            // People are fetched with case, atendimento and account IDs, so they depend on the two
            // queries above.
            var pessoasso = BLL.SimbaBO.GetPessoasSimba(casosSelecionados.Select(x => x.IdCaso).ToList(), atendimentos.Select(x => x.ID.ToString()).ToList(), contas.Select(x => x.ID.ToString()).ToList(), dbhelper);
            // The raw statement table. It is converted into objects below and scanned again per
            // account.
            var extrato = BLL.SimbaBO.GetExtrato(casosSelecionados.Select(x => x.IdCaso).ToList(), dbhelper);

            var transacoes = new List<TransacaoSimba>();

            // Fills a fresh local list. Each row still goes through the dispatcher, so
            // Application.Current must exist.
            PreencherListaComDataTableExtrato(transacoes, extrato);

            // Pairs from all people accumulate here. It is only appended to after each person's
            // loop.
            var paresOrigemDestino = new List<ParOrigemDestino>();

            // Processing people by Nome sets which person of a pair becomes PessoaA, since the
            // earlier name is handled first.
            foreach (var pessoa in pessoasso.OrderBy(p => p.Nome))
            {
                var resumoPessoa = new ResumoTransacoes();

                // Deferred: it selects ContaID from holder rows whose PessoaID equals the person's
                // Documento. A jointly held account therefore counts in every holder's totals.
                var contasDaPessoa = titularidades.Where(t => t.PessoaID == pessoa.Documento).Select(t => t.ContaID);

                // One pair per counterpart for this person, keyed by the counterpart's Documento.
                var paresPessoa = new Dictionary<double, ParOrigemDestino>();
                PessoaSimba pessoaB = null;
                foreach (var item in transacoes)
                {

                    // Only transactions on this person's accounts contribute to anything below.
                    if (contasDaPessoa.Any(x => x == item.IdConta))
                    {
                        // The counterpart must match some loaded person by Nome or by Documento
                        // text before a pair is considered.
                        if (pessoasso.Any(p => p.Nome == item.Nome || p.Documento.ToString() == item.CPF_CNPJ))
                        {
                            ParOrigemDestino parOrigemDestino = null;

                            // Pairs are only built from investigated people.
                            if (pessoa.Investigado)
                            {
                                // First loaded person matching by Nome or document, in pessoasso's
                                // original order rather than name order.
                                pessoaB = pessoasso.FirstOrDefault(p => p.Nome == item.Nome || p.Documento.ToString() == item.CPF_CNPJ);

                                if (pessoaB != null && pessoaB.Investigado)
                                {
                                    // Both the document and the name must differ from the current
                                    // person's, so a transfer to oneself matched by either is
                                    // skipped.
                                    if (item.CPF_CNPJ != pessoa.Documento.ToString() && item.Nome != pessoa.Nome)
                                    {
                                        // Skipped when any pair already recorded for an earlier
                                        // person has pessoaB as its PessoaA. Example: person X
                                        // sorts before person Y and ends with a pair X–Y. When Y
                                        // is processed, transactions with X as counterpart find
                                        // that pair and add nothing, so the two people are not
                                        // counted twice in opposite directions.
                                        if (!paresOrigemDestino.Any(par => par.PessoaA.Documento == pessoaB.Documento))
                                        {
                                            // Reuses this person's pair for the counterpart, or
                                            // creates and stores it on first sight.
                                            if (paresPessoa.ContainsKey(pessoaB.Documento))
                                                parOrigemDestino = paresPessoa[pessoaB.Documento];
                                            else
                                            {
                                                parOrigemDestino = new ParOrigemDestino() { PessoaA = pessoa, PessoaB = pessoaB };
                                                paresPessoa.Add(pessoaB.Documento, parOrigemDestino);
                                            }

                                            // A transaction already present in the pair's
                                            // TransacoesDoPar with the same NumeroDocumento and
                                            // DataHora is not counted again.
                                            if (!parOrigemDestino.TransacoesDoPar.Any(t => t.NumeroDocumento == item.NumeroDocumento && t.DataHora == item.DataHora))
                                            {
                                                if (
                                                    (item.NumeroConta_OD.ToString()?.Length > 1 && item.NumeroAgencia_OD.ToString()?.Length > 1 && item.NumeroBanco_OD.ToString()?.Length > 1) ||
                                                     (!string.IsNullOrEmpty(item.CPF_CNPJ) || !string.IsNullOrEmpty(item.Nome))
                                                   )
                                                {
                                                    // The pair's totals get the value, then the credit
                                                    // or debit subtotal. Any nature other than "C"
                                                    // counts as debit.
                                                    parOrigemDestino.MontanteTotalTransacoesIdentificado += item.Valor;
                                                    parOrigemDestino.ContagemTotalTransacoesIdentificado++;

                                                    if (item.Natureza == "C")
                                                    {
                                                        parOrigemDestino.MontanteTotalTransacoesCreditoIdentificado += item.Valor;
                                                        parOrigemDestino.ContagemTotalCreditoIdentificado++;
                                                    }
                                                    else
                                                    {
                                                        parOrigemDestino.MontanteTotalTransacoesDebitoIdentificado += item.Valor;
                                                        parOrigemDestino.ContagemTotalDebitoIdentificado++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Counted for every transaction on the person's accounts, whether or not a
                        // pair matched above.
                        resumoPessoa.MontanteTotalTransacoes += item.Valor;
                        resumoPessoa.ContagemTotalTransacoes++;

                        // Anything not "C" goes to the debit totals.
                        if (item.Natureza == "C")
                        {
                            resumoPessoa.MontanteTotalTransacoesCredito += item.Valor;
                            resumoPessoa.ContagemTotalTransacoesCredito++;
                        }
                        else
                        {
                            resumoPessoa.MontanteTotalTransacoesDebito += item.Valor;
                            resumoPessoa.ContagemTotalTransacoesDebito++;
                        }


                        // Identified-counterpart test, as in the count methods. Only these
                        // transactions feed the Identificado totals.
                        if (
                            (item.NumeroConta_OD.ToString()?.Length > 1 && item.NumeroAgencia_OD.ToString()?.Length > 1 && item.NumeroBanco_OD.ToString()?.Length > 1) ||
                             (!string.IsNullOrEmpty(item.CPF_CNPJ) || !string.IsNullOrEmpty(item.Nome))
                       )
                        {
                            resumoPessoa.MontanteTotalTransacoesIdentificado += item.Valor;
                            resumoPessoa.ContagemTotalTransacoesIdentificado++;

                            if (item.Natureza == "C")
                            {
                                resumoPessoa.MontanteTotalTransacoesCreditoIdentificado += item.Valor;
                                resumoPessoa.ContagemTotalCreditoIdentificado++;
                            }

                            else
                            {
                                resumoPessoa.MontanteTotalTransacoesDebitoIdentificado += item.Valor;
                                resumoPessoa.ContagemTotalDebitoIdentificado++;
                            }
                        }
                    }
                }

                // Replaces the person's previous summary object.
                pessoa.ResumoTransacoes = resumoPessoa;
                // Added only after the whole loop, so the check above sees pairs from earlier
                // people only, never the current person's.
                paresOrigemDestino.AddRange(paresPessoa.Values);
            }

            // Each account's totals are built from the raw table rather than from the object list.
            foreach (var conta in contas)
            {
                var resumoConta = new ResumoTransacoes();
                foreach (var atendimentoID in conta.IdsAtendimentos)
                {
                    // Selects the statement rows of this account under this atendimento. The whole
                    // table is scanned once per pair of account and atendimento.
                    DataTable dt = extrato.AsEnumerable().Where(dr => Convert.ToInt64(dr["ID_ATENDIMENTO"]) == atendimentoID && Convert.ToInt64(dr["ID_CONTA"]) == conta.ID).AsDataView().ToTable();

                    // Each atendimento's rows are passed to the same ResumoTransacoes, so its
                    // totals cover all atendimentos of the account.
                    resumoConta.CalcularValoresDeTransacoes(dt);
                }

                conta.ResumoTransacoes = resumoConta;

            }

            // Everything gathered is handed over at once, with the people's and accounts'
            // ResumoTransacoes already assigned.
            resumoCaso.DefinirDadosDoResumo(bancos, atendimentos, titularidades, contas, pessoasso, extrato, paresOrigemDestino);
        }

        /// <summary>
        /// Asks for a target file, turns the transactions into a DataTable and writes it as
        /// spreadsheet, text or CSV according to the chosen extension. Each writer shows a success
        /// message when it finishes.
        /// </summary>
        internal static void ExportarExtrato(IEnumerable<TransacaoSimba> transacoesExportar)
        {
            // The filter alternates description and pattern separated by "|". Semicolons in the
            // localized text label become "|" separators, and AddExtension appends the selected
            // filter's extension when the typed name has none.
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = Lang.Label("Exportar"),
                Filter = Lang.Label("Arquivo_do_MS_Excel") + " (*.xlsx)|*.xlsx|"
                    + Lang.Label("Arquivo_de_Texto").Replace(";", "|") + Lang.Label("Arquivo_CSV"),
                AddExtension = true
            };

            // ShowDialog returns null or false on cancel, and nothing is built or written.
            if (saveFileDialog.ShowDialog() != true)
                return;

            // Extension includes the leading dot, for example ".csv". A name without an extension
            // gives "" and falls to default.
            var filePath = new FileInfo(saveFileDialog.FileName);

            var transacoesTable = GerarDataTableDeTransacoes(transacoesExportar);

            // The match is case-sensitive, so ".CSV" reaches default and returns without writing.
            switch (filePath.Extension)
            {
                case ".xlsx":
                // A ".xls" name also goes to ExportarExcel and receives the 2007+ XSSF format.
                case ".xls":
                    ExportarExcel(filePath, transacoesTable);
                    break;
                case ".txt":
                    ExportarTexto(filePath, transacoesTable);
                    break;
                case ".csv":
                    ExportarCSV(filePath, transacoesTable);                    
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Builds a nine-column table with localized headers, one row per transaction in input
        /// order. Labels must be distinct after localization, because DataTable rejects duplicate
        /// column names.
        /// </summary>
        private static DataTable GerarDataTableDeTransacoes(IEnumerable<TransacaoSimba> transacoesExportar)
        {
            var dtExportar = new DataTable();

            dtExportar.Columns.Add(new DataColumn(Lang.Label("Conta"), typeof(string)));
            // Valor stays a double so that ExportarExcel can recognize it and format it with two
            // decimals.
            dtExportar.Columns.Add(new DataColumn(Lang.Label("Valor"), typeof(double)));
            dtExportar.Columns.Add(new DataColumn(Lang.Label("Data_Hora"), typeof(string)));
            dtExportar.Columns.Add(new DataColumn(Lang.Label("Natureza"), typeof(string)));
            dtExportar.Columns.Add(new DataColumn(Lang.Label("Descricao"), typeof(string)));
            dtExportar.Columns.Add(new DataColumn(Lang.Label("Tipo"), typeof(string)));
            dtExportar.Columns.Add(new DataColumn(Lang.Label("Origem_Destino"), typeof(string)));
            dtExportar.Columns.Add(new DataColumn(Lang.Label("Conta_Origem_Destino"), typeof(string)));
            dtExportar.Columns.Add(new DataColumn(Lang.Label("Nome"), typeof(string)));

            foreach (var transacao in transacoesExportar)
            {
                // Values must stay in the same order as the columns above. NumeroConta_OD is
                // null-conditional because it is nullable.
                dtExportar.Rows.Add(new object[]
                {
                    transacao.NumeroConta.ToString(),
                    transacao.Valor,
                    transacao.DataHoraFormatada,
                    transacao.Natureza,
                    transacao.Descricao,
                    transacao.Tipo,
                    transacao.OrigemDestino,
                    transacao.NumeroConta_OD?.ToString(),
                    transacao.Nome
                });

               
            }

            return dtExportar;
        }

        /// <summary>
        /// Writes a comma-separated file: a header of column names, then one line per row. The file
        /// is overwritten because append is false.
        /// </summary>
        private static void ExportarCSV(FileInfo arquivo, System.Data.DataTable dtExportar)
        {
            System.IO.StreamWriter strWriter = new System.IO.StreamWriter(arquivo.FullName, false);

            //Escreve colunas
            for (int i = 0; i < dtExportar.Columns.Count; i++)
            {
                // Writing a DataColumn uses its ToString, which yields ColumnName here because no
                // expression is set.
                strWriter.Write(dtExportar.Columns[i]);
                if (i < dtExportar.Columns.Count - 1)
                {
                    strWriter.Write(",");
                }
            }

            // Writing NewLine and then WriteLine leaves an empty line between the header and the
            // first data row.
            strWriter.Write(strWriter.NewLine);
            strWriter.WriteLine();

            foreach (DataRow dr in dtExportar.Rows)
            {
                for (int i = 0; i < dtExportar.Columns.Count; i++)
                {
                    // DBNull fields write nothing, so only the commas mark their position.
                    if (!Convert.IsDBNull(dr[i]))
                    {
                        string strValue = dr[i].ToString();
                        // Fields containing a comma are quoted. Example: in a culture with a comma
                        // decimal separator, a Valor of 1234.5 prints as 1234,5 and is written as
                        // "1234,5".
                        if (strValue.Contains(','))
                        {
                            strValue = string.Format("\"{0}\"", strValue);
                            strWriter.Write(strValue);
                        }
                        else
                        {
                            strWriter.Write(dr[i].ToString());
                        }
                    }

                    if (i < dtExportar.Columns.Count - 1)
                    {
                        strWriter.Write(",");
                    }
                }
                // Every row, the last included, ends with a line break.
                strWriter.Write(strWriter.NewLine);
            }

            strWriter.Close();

            // The confirmation is raised through the dispatcher so the message box is created on
            // the UI thread.
            Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao));
        }

        /// <summary>
        /// Writes a plain-text table with " | " between columns and a dashed line under the header.
        /// The file is overwritten.
        /// </summary>
        private static void ExportarTexto(FileInfo arquivo, System.Data.DataTable dtExportar)
        {

            StreamWriter sw = new(arquivo.FullName, false);

            int i;
            // The loop stops one short, leaving i at the last column index for the unseparated
            // header name. GerarDataTableDeTransacoes always supplies nine columns.
            for (i = 0; i < dtExportar.Columns.Count - 1; i++)
            {
                sw.Write(dtExportar.Columns[i].ColumnName + " | ");
            }

            sw.Write(dtExportar.Columns[i].ColumnName);// Inserindo  o nome das colunas
            sw.WriteLine();// Pular uma linha
            sw.WriteLine("-------------------------------------------------------");

            // ItemArray follows column order. DBNull prints as an empty string, so missing values
            // show as blanks between separators.
            foreach (DataRow row in dtExportar.Rows)
            {
                object[] array = row.ItemArray;

                for (i = 0; i < array.Length - 1; i++)
                {
                    sw.Write(array[i].ToString() + " | ");
                }

                // The last field is written without a trailing separator, reusing i as left by the
                // loop.
                sw.Write(array[i].ToString());
                sw.WriteLine();
            }

            sw.Close();

            Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao));
        }

        /// <summary>
        /// Writes an XSSF workbook with one sheet: localized headers in row 0, then data rows from
        /// row 1. Every cell is written as a rich-text string, numbers included.
        /// </summary>
        private static void ExportarExcel(FileInfo arquivo, System.Data.DataTable dtExportar)
        {
            string wsName = Lang.Label("Extrato_SIMBA");

            // FileMode.Create replaces any existing file, and the using block closes the stream
            // after the workbook is written.
            using (FileStream stream = new(arquivo.FullName, FileMode.Create, FileAccess.Write))
            {
                // XSSFWorkbook é uma classe que representa o formato mais recente do
                // Excel, 2007+. 
                NPOI.SS.UserModel.IWorkbook wb = new NPOI.XSSF.UserModel.XSSFWorkbook();
                // The sheet name comes from the localized "Extrato_SIMBA" label.
                NPOI.SS.UserModel.ISheet sheet1 = wb.CreateSheet(wsName);

                // cria uma referência de criação com o valor padrão
                NPOI.SS.UserModel.ICreationHelper cH = wb.GetCreationHelper();

                // Número de colunas da tabela
                int columnCount = dtExportar.Columns.Count;

                //Preenche o Cabeçalho 
                NPOI.SS.UserModel.IRow row1 = sheet1.CreateRow(0);

                // Header cells hold the column names in table order.
                for (int j = 0; j < columnCount; j++)
                {
                    DataColumn column = dtExportar.Columns[j];

                    NPOI.SS.UserModel.ICell cell = row1.CreateCell(j);

                    string columnName = column.ColumnName;
                    cell.SetCellValue(cH.CreateRichTextString(columnName));
                }

                // Sheet row i holds table row i − 1, because row 0 is the header.
                for (int i = 1; i < dtExportar.Rows.Count + 1; i++)
                {
                    NPOI.SS.UserModel.IRow row2 = sheet1.CreateRow(i);

                    for (int j = 0; j < columnCount; j++)
                    {
                        DataColumn column = dtExportar.Columns[j];
                        NPOI.SS.UserModel.ICell cell = row2.CreateCell(j);

                        // DBNull values give "" through ToString and take the empty-cell branch
                        // below.
                        var Objeto = dtExportar.Rows[i - 1].ItemArray[j];

                        string val = Objeto.ToString();

                        // Empty values still get a cell, holding an empty string.
                        if (string.IsNullOrEmpty(val))
                        {
                            cell.SetCellValue(cH.CreateRichTextString(string.Empty));
                        }
                        else
                        {
                            // Double and decimal columns are written with two decimals: 1234.5
                            // becomes "1234.50" and 7 becomes "7.00", with the culture's decimal
                            // separator. The cell still receives text, not a number.
                            if (column.DataType == typeof(decimal) || column.DataType == typeof(double))
                            {
                                val = Convert.ToDecimal(Objeto).ToString("#0.00");
                            }

                            cell.SetCellValue(cH.CreateRichTextString(val));
                            // The column is resized after each non-empty cell, so its final width
                            // fits the widest text written.
                            sheet1.AutoSizeColumn(j);
                        }
                    }
                }

                // Serialises the whole workbook into the open stream in one call.
                wb.Write(stream);
            }

            // Shown only after the using block, once the file is closed.
            Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao));
        }

        /// <summary>
        /// Gathers the transactions of the given people into one collection with no repeated ID.
        /// The first occurrence is kept, ordered by person and then by each summary's own order.
        /// Each person needs ResumoTransacoes set beforehand, as
        /// GetInformacoesDoExtratoDashboardCaso does.
        /// </summary>
        internal static ObservableCollection<TransacaoSimba> GetTransacoesDosInvestigados(IEnumerable<PessoaSimba> pessoasSelecionadas)
        {
            var lista = new ObservableCollection<TransacaoSimba>();
            // SelectMany flattens every person's ResumoTransacoes.Transacoes in sequence.
            foreach(var transacao in pessoasSelecionadas.SelectMany(p => p.ResumoTransacoes.Transacoes))
            {
                // A linear Any over the collection built so far. Transactions shared by several
                // people appear once.
                if (!lista.Any(t => t.ID == transacao.ID))
                    lista.Add(transacao);
            }

            // The collection is new on each call, so callers can bind it without affecting the
            // people's summaries.
            return lista;
        }
    }
}
