/*
 * Builds the detail view for a selected item in the phone-operations analysis window. For an
 * Entidade or a Ligacao it gets the attributes of the item's model and the visible default
 * attributes, reads their values from the item's JSON, and formats each one as a bold name
 * followed by its value. For entities whose model is a natural person, a legal person or a phone,
 * it then gathers the related calls and counts the target interlocutors, ERBs and IMEIs. It writes
 * those counts to text blocks on the UI thread. It also passes per-interlocutor call counts, total
 * durations and per-day call counts to the chart builders.
 */
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseOperacoesTelefonicas : ChromelessWindow
    {
        /// <summary>
        /// Any object that is neither an Entidade nor a Ligacao returns before anything is read.
        /// inserirDadosVazios is compared with true, so null behaves like false; it only affects
        /// the color of attributes that have no value.
        /// </summary>
        private void VisualizarDadosDoItem(object itemSelecionado, bool? inserirDadosVazios = false)
        {
            // Each entity branch assigns this before reading it, and the other paths never read
            // it.
            List<int> idsTelefoneChamadas;
            var atributosDoItemSelecionado = new List<AtributoModelo>();
            var atributosPadraoDoItemSelecionado = new List<AtributoModelo>();
            var jsonAtributosItemSelecionado = new JObject();

            // Both branches produce the same three things: the attributes of the item's own model,
            // the visible default attributes for that kind of item, and the JSON holding the
            // item's values.
            if (itemSelecionado is Entidade)
            {
                atributosDoItemSelecionado = EntidadeModeloHelper.GetAtributos(App.Modelo, ((Entidade)itemSelecionado).EntidadeModelo.Nome);
                atributosPadraoDoItemSelecionado = AtributoHelper.GetAtributosPadraoEntidade(false).Where(atr => atr.Visivel == true).ToList();
                jsonAtributosItemSelecionado = ((Entidade)itemSelecionado).GetJAtributos();
            }
            else if (itemSelecionado is Ligacao)
            {
                atributosDoItemSelecionado = LigacaoModeloHelper.GetAtributos(App.Modelo, ((Ligacao)itemSelecionado).LigacaoModelo.Nome);
                atributosPadraoDoItemSelecionado = AtributoHelper.GetAtributosPadraoLigacao(false).Where(atr => atr.Visivel == true).ToList();
                jsonAtributosItemSelecionado = ((Ligacao)itemSelecionado).GetJAtributos();
            }
            else
            {
                return;
            }

            // Both attribute loops share one parameter object, and only AtributoModelo changes per
            // iteration. Every value is therefore read with masking applied and returned as a
            // string.
            var atributoHelperGetParametros = new AtributoHelperGetParametros()
            {
                AplicarMascara = true,
                RetornarComoString = true
            };

            foreach (var item in atributosDoItemSelecionado.Where(atr => atr.Visivel))
            {
                var valor = string.Empty;
                atributoHelperGetParametros.AtributoModelo = item;
                // The null-conditional leaves valor null instead of throwing when the helper
                // returns null; IsNullOrEmpty below treats null and empty alike.
                valor = AtributoHelper.GetValorAtributo(jsonAtributosItemSelecionado, atributoHelperGetParametros)?.ToString();

                // For these three data types the content is not shown: any non-empty value becomes
                // the localized Preenchido label, so the line only tells whether the field is
                // filled.
                if (item.Tipo == TipoDeDado.FotoIdentificacao || item.Tipo == TipoDeDado.Texto || item.Tipo == TipoDeDado.Valor)
                {
                    if (!string.IsNullOrEmpty(valor))
                    {
                        valor = Lang.Label("Preenchido");
                    }
                }

                // A LineHeight of 7 keeps each attribute line compact; the name goes in bold with
                // a trailing colon and space.
                var par = new Paragraph();
                par.LineHeight = 7;

                par.Inlines.Add(new Bold(new Run(item.NomeExibicao + ": ")));

                // An empty value leaves the paragraph with only the bold name. When
                // inserirDadosVazios is true, the whole paragraph turns dark gray to mark the
                // field as empty.
                if (!string.IsNullOrEmpty(valor))
                {
                    par.Inlines.Add(new Run(valor));
                }
                else
                {
                    if (inserirDadosVazios == true)
                    {
                        par.Foreground = Brushes.DarkGray;
                    }
                }
            }

            // Default attributes follow the same steps as the model attributes, except that no
            // data type is replaced by the Preenchido label, so their values appear as returned.
            foreach (var item in atributosPadraoDoItemSelecionado.Where(atr => atr.Visivel))
            {
                var valor = string.Empty;
                atributoHelperGetParametros.AtributoModelo = item;
                valor = AtributoHelper.GetValorAtributo(jsonAtributosItemSelecionado, atributoHelperGetParametros)?.ToString();

                var par = new Paragraph();
                par.LineHeight = 7;
                par.Inlines.Add(new Bold(new Run(item.NomeExibicao + ": ")));

                if (!string.IsNullOrEmpty(valor))
                {
                    par.Inlines.Add(new Run(valor));
                }
                else
                {
                    if (inserirDadosVazios == true)
                    {
                        par.Foreground = Brushes.DarkGray;
                    }
                }
            }

            // For a Ligacao the Entidade check below is false, so statistics and charts are built
            // only for entities; a Ligacao ends after its attribute lines.
            var objeto = itemSelecionado as Objeto;

            if (objeto is Entidade)
            {
                var entidade = objeto as Entidade;
                // These start empty, so an entity whose model is neither a person nor a phone
                // still reaches the chart calls at the end, with no calls and empty series.
                IEnumerable<Ligacao> listaLigacoes = Enumerable.Empty<Ligacao>();
                List<ItemGrafico> listaGraficoQuantidadeLigacoes = new List<ItemGrafico>();
                List<ItemGrafico> listaGraficoTempoE = new List<ItemGrafico>();

                List<ItemGraficoData> listaGraficoData = new List<ItemGraficoData>();

                // In the person branch, the helper receives only the imported links of the
                // Proprietario model. It returns a call list and a list of phone ids that are
                // excluded from the interlocutors below.
                if (entidade.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome || entidade.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome)
                {
                    (listaLigacoes, idsTelefoneChamadas) = RetornaListaDeChamadasDoItemSelecionado(objeto, entidade, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome));

                    // These are the ids of the operation's targets and involved parties, which the
                    // statistics helper matches against call participants.
                    var idsAtribuidosAoAlvo = OperacaoSelecionada.Alvos.Select(x => x.Entidade.IdBanco);
                    var idsAtribuidoasAosEnvolvidos = OperacaoSelecionada.Envolvidos.Select(x => x.Entidade.IdBanco);

                    // Each statistics call takes the same calls and phone ids but a different set
                    // of imported links and model name. Proprietario links with PessoaFisica give
                    // interlocutors, UsoERB with ERB gives ERBs, and UsoIMEI with IMEI gives
                    // IMEIs.
                    var interlocutoresAlvos = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaLigacoes, idsTelefoneChamadas, idsAtribuidosAoAlvo, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome), OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                    RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaLigacoes, idsTelefoneChamadas, idsAtribuidoasAosEnvolvidos, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome), OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);

                    var ERBsChamadasAlvos = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaLigacoes, idsTelefoneChamadas, idsAtribuidosAoAlvo, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoERB.Nome), OperacoesTelefonicasHelper.ModeloERB.Nome);
                    var IMEIsChamadasAlvos = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaLigacoes, idsTelefoneChamadas, idsAtribuidosAoAlvo, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoIMEI.Nome), OperacoesTelefonicasHelper.ModeloIMEI.Nome);

                    // This collects every participant id at either end of the calls, minus the
                    // selected phone ids, and Union drops repeats. Example: calls 5→9 and 9→7 with
                    // phone ids {9} give [5, 7].
                    var idsPessoasInterlocutoras = listaLigacoes.Select(x => x.EntidadeA.IdBanco).Where(x => !idsTelefoneChamadas.Contains(x)).Union(listaLigacoes.Select(x => x.EntidadeB.IdBanco).Where(x => !idsTelefoneChamadas.Contains(x))).ToList();



                    // Calls are grouped by the short date string of their Data/Hora attribute, so
                    // each key is one calendar day in the current culture's format.
                    Dictionary<string, List<Ligacao>> dataGraficoLinhaTemporal = new Dictionary<string, List<Ligacao>>();

                    foreach (var idTelefone in idsPessoasInterlocutoras)
                    {
                        // EntidadesImportadas is searched as key/value pairs by id. With no match,
                        // FirstOrDefault yields the default pair, whose Value is its type's
                        // default.
                        var ent = OperacaoSelecionada.EntidadesImportadas.FirstOrDefault(ent => ent.Key == idTelefone);
                        var numeroTelefone = ent.Value;

                        // The bar value is the number of calls in which this interlocutor appears
                        // at either end; the label is the Numero attribute read as a Telefone
                        // entity.
                        listaGraficoQuantidadeLigacoes.Add(new ItemGrafico()
                        {
                            IdObjeto = idTelefone,
                            Item = OperacoesTelefonicasHelper.GetAtributoDaEntidade(numeroTelefone, "Numero", "Telefone"),
                            Valor = listaLigacoes.Count(lig => lig.EntidadeA.IdBanco == idTelefone || lig.EntidadeB.IdBanco == idTelefone),
                        });

                        var idListaTempo = new List<int>();

                        foreach (var chamada in listaLigacoes.Where(x => x.EntidadeA.IdBanco == idTelefone || x.EntidadeB.IdBanco == idTelefone).ToList())
                        {
                            var duracao = OperacoesTelefonicasHelper.GetAtributoDaLigacao(chamada, "Duração", "Chamada Telefônica");
                            var dataChamada = OperacoesTelefonicasHelper.GetAtributoDaLigacao(chamada, "Data/Hora", "Chamada Telefônica");
                            // Convert.ToInt32 on the duration and Convert.ToDateTime on the date
                            // parse the attribute values. A value that cannot be converted throws
                            // and stops the whole view.
                            idListaTempo.Add(Convert.ToInt32(duracao));

                            var dateChamada = Convert.ToDateTime(dataChamada);

                            // ToShortDateString drops the time, so calls at 08:00 and 22:00 on the
                            // same day share one key.
                            var dataSome = dateChamada.ToShortDateString();

                            // The day's list is created on first sight and appended to afterwards.
                            // The dictionary spans all interlocutors, so each day collects calls
                            // from every one of them.
                            if (dataGraficoLinhaTemporal.ContainsKey(dataSome))
                            {
                                dataGraficoLinhaTemporal[dataSome].Add(chamada);
                            }
                            else
                            {
                                dataGraficoLinhaTemporal[dataSome] = new List<Ligacao> { chamada };
                            }
                        }


                        // This is the total talk time per interlocutor, in the units of the
                        // Duração attribute; for example, durations 30, 45 and 0 give 75.
                        listaGraficoTempoE.Add(new ItemGrafico()
                        {
                            IdObjeto = idTelefone,
                            Item = OperacoesTelefonicasHelper.GetAtributoDaEntidade(numeroTelefone, "Numero", "Telefone"),
                            Valor = idListaTempo.Sum(),
                        });
                    }



                    // Each day key is parsed back to a DateTime for the time-line chart, along
                    // with the number of calls that day and their ids.
                    foreach (KeyValuePair<string, List<Ligacao>> item in dataGraficoLinhaTemporal)
                    {
                        listaGraficoData.Add(new ItemGraficoData
                        {
                            Item = Convert.ToDateTime(item.Key),
                            Valor = item.Value.Count,
                            IdObjetos = item.Value.Select(lig => lig.IdBanco)
                        });
                    }

                    // Dispatcher.Invoke runs these assignments on the UI thread and waits for
                    // them, so the text blocks are written there even when this method runs on
                    // another thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tbInterlocutoresAlvos.Text = interlocutoresAlvos.ToString();
                        tbERB.Text = ERBsChamadasAlvos.ToString();
                        tbIMEIS.Text = IMEIsChamadasAlvos.ToString();
                    });
                }
                else if (entidade.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome)
                {
                    // In the phone branch, the helper receives the imported ChamadaTelefonica
                    // links, and the phone ids it returns replace the one-element list set here.
                    idsTelefoneChamadas = new List<int> { entidade.IdBanco };
                    var idsAtribuidoasAosAlvos = OperacaoSelecionada.Alvos.Select(x => x.Entidade.IdBanco);
                    var idsAtribuidoasAosEnvolvidos = OperacaoSelecionada.Envolvidos.Select(x => x.Entidade.IdBanco);
                    (listaLigacoes, idsTelefoneChamadas) = RetornaListaDeChamadasDoItemSelecionado(objeto, entidade, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloChamadaTelefonica.Nome));


                    // Target interlocutors are still resolved through Proprietario links and
                    // PessoaFisica, while ERBs and IMEIs use the UsoERB and UsoIMEI links, as in
                    // the person branch.
                    var interlocutoresAlvos = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaLigacoes, idsTelefoneChamadas, idsAtribuidoasAosAlvos, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome), OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);

                    RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaLigacoes, idsTelefoneChamadas, idsAtribuidoasAosEnvolvidos, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloProprietario.Nome), OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);


                    var ERBsChamadas = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaLigacoes, idsTelefoneChamadas, idsAtribuidoasAosAlvos, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoERB.Nome), OperacoesTelefonicasHelper.ModeloERB.Nome);
                    var IMEIsChamadas = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaLigacoes, idsTelefoneChamadas, idsAtribuidoasAosAlvos, OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloUsoIMEI.Nome), OperacoesTelefonicasHelper.ModeloIMEI.Nome);


                    // The interlocutor derivation, per-interlocutor bars and per-day grouping
                    // below match the person branch step for step.
                    var idsPessoasInterlocutoras = listaLigacoes.Select(x => x.EntidadeA.IdBanco).Where(x => !idsTelefoneChamadas.Contains(x)).Union(listaLigacoes.Select(x => x.EntidadeB.IdBanco).Where(x => !idsTelefoneChamadas.Contains(x))).ToList();

                    Dictionary<string, List<Ligacao>> dataGraficoLinhaTemporal = new Dictionary<string, List<Ligacao>>();
                    foreach (var idTelefone in idsPessoasInterlocutoras)
                    {
                        var ent = OperacaoSelecionada.EntidadesImportadas.FirstOrDefault(ent => ent.Key == idTelefone);
                        var numeroTelefone = ent.Value;

                        listaGraficoQuantidadeLigacoes.Add(new ItemGrafico()
                        {
                            IdObjeto = idTelefone,
                            Item = OperacoesTelefonicasHelper.GetAtributoDaEntidade(numeroTelefone, "Numero", "Telefone"),
                            Valor = listaLigacoes.Count(lig => lig.EntidadeA.IdBanco == idTelefone || lig.EntidadeB.IdBanco == idTelefone),
                        });

                        var idListaTempo = new List<int>();

                        foreach (var chamada in listaLigacoes.Where(x => x.EntidadeA.IdBanco == idTelefone || x.EntidadeB.IdBanco == idTelefone).ToList())
                        {
                            var duracao = OperacoesTelefonicasHelper.GetAtributoDaLigacao(chamada, "Duração", "Chamada Telefônica");
                            var dataChamada = OperacoesTelefonicasHelper.GetAtributoDaLigacao(chamada, "Data/Hora", "Chamada Telefônica");

                            idListaTempo.Add(Convert.ToInt32(duracao));

                            var dateChamada = Convert.ToDateTime(dataChamada);

                            var dataSome = dateChamada.ToShortDateString();

                            if (dataGraficoLinhaTemporal.ContainsKey(dataSome))
                            {
                                dataGraficoLinhaTemporal[dataSome].Add(chamada);
                            }
                            else
                            {
                                dataGraficoLinhaTemporal[dataSome] = new List<Ligacao> { chamada };
                            }
                        }

                        listaGraficoTempoE.Add(new ItemGrafico()
                        {
                            IdObjeto = idTelefone,
                            Item = OperacoesTelefonicasHelper.GetAtributoDaEntidade(numeroTelefone, "Numero", "Telefone"),
                            Valor = idListaTempo.Sum(),
                        });
                    }

                    foreach (KeyValuePair<string, List<Ligacao>> item in dataGraficoLinhaTemporal)
                    {
                        listaGraficoData.Add(new ItemGraficoData
                        {
                            Item = Convert.ToDateTime(item.Key),
                            Valor = item.Value.Count,
                            IdObjetos = item.Value.Select(lig => lig.IdBanco)
                        });
                    }

                    // Unlike the person branch, the selected phone ids also get bars in the
                    // call-count chart, each counting the calls it takes part in; they get no
                    // duration entry.
                    foreach (var idTelefone in idsTelefoneChamadas)
                    {
                        var ent = OperacaoSelecionada.EntidadesImportadas.FirstOrDefault(ent => ent.Key == idTelefone);

                        var numeroTelefone = ent.Value;

                        listaGraficoQuantidadeLigacoes.Add(new ItemGrafico()
                        {
                            IdObjeto = idTelefone,
                            Item = OperacoesTelefonicasHelper.GetAtributoDaEntidade(numeroTelefone, "Numero", "Telefone"),
                            Valor = listaLigacoes.Count(lig => lig.EntidadeA.IdBanco == idTelefone || lig.EntidadeB.IdBanco == idTelefone),
                        });
                    }

                    // This is the same UI-thread update as in the person branch, using this
                    // branch's counts.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tbInterlocutoresAlvos.Text = interlocutoresAlvos.ToString();
                        tbERB.Text = ERBsChamadas.ToString();
                        tbIMEIS.Text = IMEIsChamadas.ToString();
                    });
                }

                // This runs for every entity, including those of other models, which pass empty
                // lists. The general call statistics come first, then the three charts are built
                // from the series above.
                RetornaEstatisticasDeChamadas(listaLigacoes);

                MontarGraficoQuantidadeLigacoes(listaGraficoQuantidadeLigacoes);

                MontarGraficoTempoTotalLigacoes(listaGraficoTempoE);
                MontarGraficoLinhaTemporal(listaGraficoData);
            }
        }
    }
}
