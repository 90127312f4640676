/*
 * Fills the rich text box rtbVisualizadorDados with the data of the selected Entidade or Ligacao,
 * and then adds statistics about it. The selected item chooses two attribute lists, one from its
 * model and one of standard attributes. One JObject holds the item's values, and each visible
 * attribute becomes one paragraph with a bold label. When the selected operation has imported
 * entities or links, a statistics section follows, chosen by the entity's model name. That section
 * combines the call and SMS lists with the owner, ERB and IMEI grids. Every paragraph uses line
 * height 7, so the helper-inserted lines match the attribute lines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise;

public partial class OperacaoTelefonicaMain : ChromelessWindow
{
    /////////////////// PROPRIEDADES E MÉTODOS UTILIZADOS NA MONTAGEM DO VISUALIZADOR DE DADOS /////////////////

    /// <summary>
    /// Método utilizado para adicionar as propriedades do Objeto no visualizador de dados
    /// </summary>
    /// <param name="itemSelecionado">Objeto selecinado</param>
    private void VisualizarDadosDoItem(object itemSelecionado, bool? inserirDadosVazios = false)
    {
        // These three start empty but are replaced in both accepted branches below; for any other
        // type the method returns before they are read.
        List<AtributoModelo> atributosDoModelo = new();
        List<AtributoModelo> atributosPadrao = new();
        JObject camposDoObjeto = new();

        // The type check chooses where the model attributes, the standard attributes and the
        // values come from; an Entidade is looked up by its EntidadeModelo name and a Ligacao by
        // its LigacaoModelo name, both in App.Modelo.
        if (itemSelecionado is Entidade)
        {
            atributosDoModelo = EntidadeModeloHelper.GetAtributos(App.Modelo, ((Entidade)itemSelecionado).EntidadeModelo.Nome);
            // The standard entity attributes are narrowed to the visible ones here, and the loop
            // further down filters Visivel again, so the second filter changes nothing for this
            // list.
            atributosPadrao =
                AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel).ToList();
            // All later value lookups read from this JObject, so both loops format values from the
            // same snapshot of the entity's attributes.
            camposDoObjeto = ((Entidade)itemSelecionado).GetJAtributos();
        }
        else if (itemSelecionado is Ligacao)
        {
            // Same lookup as for entities, but against the link model, so a Ligacao shows the
            // attributes defined for its own link type.
            atributosDoModelo = LigacaoModeloHelper.GetAtributos(App.Modelo, ((Ligacao)itemSelecionado).LigacaoModelo.Nome);
            atributosPadrao =
                AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel).ToList();
            camposDoObjeto = ((Ligacao)itemSelecionado).GetJAtributos();
        }
        else
        {
            // An unsupported selection exits before the clearing step, so the viewer keeps
            // whatever it showed before instead of going blank.
            return;
        }

        // Limpar os dados do visualizador de dados
        rtbVisualizadorDados.SelectAll();
        // Selecting everything and replacing the selection with an empty string empties the
        // document, so each call rebuilds the viewer rather than appending to the previous item's
        // data.
        rtbVisualizadorDados.Selection.Text = "";
        // One parameter object is shared by both loops: masking and string output are set once
        // here, and only AtributoModelo is swapped before each GetValorAtributo call.
        var attParam = new AtributoHelperGetParametros { AplicarMascara = true, RetornarComoString = true };

        //percorro os atributos presentes no modelo
        foreach (var atributoModelo in atributosDoModelo.Where(atr => atr.Visivel))
        {
            string valorDoAtributo = string.Empty;

            // This assignment must come before the value lookup, because attParam is reused and
            // would otherwise still point at the previous attribute.
            attParam.AtributoModelo = atributoModelo;
            //obtenho o valor do atributo presente no ObjetoFisico ou Externo
            valorDoAtributo = AtributoHelper.GetValorAtributo(camposDoObjeto, attParam)?.ToString();

            // Exemplo de adição de um texto especial
            if (atributoModelo.Tipo == TipoDeDado.Binario || atributoModelo.Tipo == TipoDeDado.FotoIdentificacao ||
                atributoModelo.Tipo == TipoDeDado.Arquivo)
            {
                // Binary, identification photo and file attributes never show their raw content; a
                // non-empty value is replaced by the localized "Preenchido" label, while an empty
                // one stays empty and follows the empty-value rule below.
                if (!string.IsNullOrEmpty(valorDoAtributo))
                {
                    valorDoAtributo = Lang.Label("Preenchido");
                }
            }

            // Criar o parágrafo
            Paragraph paragraph = new Paragraph();
            // The value 7 matches the height passed to RichTextBoxHelper.InserirParagrafo later,
            // so attribute lines and statistics lines are spaced alike.
            paragraph.LineHeight = 7;
            // The label is always written as "NomeExibicao: " in bold; whether the paragraph is
            // kept depends on the value test that follows.
            paragraph.Inlines.Add(new Bold(new Run($"{atributoModelo.NomeExibicao}: ")));

            // A non-empty value is appended as a plain Run after the bold label, and only then is
            // the paragraph added to the document.
            if (!string.IsNullOrEmpty(valorDoAtributo))
            {
                paragraph.Inlines.Add(new Run(valorDoAtributo));
                rtbVisualizadorDados.Document.Blocks.Add(paragraph);
            }
            else if (inserirDadosVazios == true)
            {
                // Empty values are shown only when inserirDadosVazios is exactly true; null and
                // false both fall through. The paragraph then holds just the label, greyed out,
                // and otherwise it is dropped without being added.
                paragraph.Foreground = System.Windows.Media.Brushes.DarkGray;
                rtbVisualizadorDados.Document.Blocks.Add(paragraph);
            }
        }

        // Standard attributes follow the model attributes and use the same paragraph rules, but
        // without the binary/photo/file substitution, so their values are always printed as
        // returned.
        foreach (var atributoPadrao in atributosPadrao.Where(atr => atr.Visivel))
        {
            string valorDoAtributo = string.Empty;

            // Reassigning the shared parameter object, as in the first loop, so the value lookup
            // uses this standard attribute.
            attParam.AtributoModelo = atributoPadrao;
            //obtenho o valor do atributo presente no ObjetoFisico ou Externo
            valorDoAtributo = AtributoHelper.GetValorAtributo(camposDoObjeto, attParam)?.ToString();

            // Criar o parágrafo
            Paragraph paragraph = new Paragraph();
            paragraph.LineHeight = 7;
            paragraph.Inlines.Add(new Bold(new Run($"{atributoPadrao.NomeExibicao}: ")));

            if (!string.IsNullOrEmpty(valorDoAtributo))
            {
                paragraph.Inlines.Add(new Run(valorDoAtributo));
                rtbVisualizadorDados.Document.Blocks.Add(paragraph);
            }
            else if (inserirDadosVazios == true)
            {
                paragraph.Foreground = System.Windows.Media.Brushes.DarkGray;
                rtbVisualizadorDados.Document.Blocks.Add(paragraph);
            }
        }

        // Statistics need both imported collections to exist; if either is null, the viewer ends
        // after the attribute lines.
        if (OperacaoSelecionada.EntidadesImportadas == null || OperacaoSelecionada.LigacoesImportadas == null)
        {
            return;
        }

        // Both collections being empty also ends here. If only one has items, for example no
        // imported entities and three imported links, the statistics are still built.
        if (OperacaoSelecionada.EntidadesImportadas.Any() == false &&
            OperacaoSelecionada.LigacoesImportadas.Any() == false)
        {
            return;
        }

        // The empty paragraph acts as a spacer between the attribute lines and the statistics
        // header.
        RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, "", 7);
        RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("estatisticas"), 7);

        // Only an Entidade selection gets figures under the header; any other selection ends after
        // the header line.
        var objetoSelecionado = itemSelecionado as Objeto;

        if (objetoSelecionado is Entidade)
        {
            var entidadeSelecionada = objetoSelecionado as Entidade;

            // Inicializar variáveis
            IEnumerable<Ligacao> listaDeChamadas = Enumerable.Empty<Ligacao>();
            // These two are left unassigned here; each branch that reads them assigns them from a
            // lookup first.
            IEnumerable<Ligacao> listaDeSms;
            List<int> listaDeObjetos;

            // Verificar o tipo de entidade selecionada
            if (entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome ||
                entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloPessoaJuridica.Nome)
            {
                // Obter as listas de chamadas e SMS relacionadas à entidade selecionada
                (listaDeChamadas, listaDeObjetos) =
                    RetornaListaDeChamadasDoItemSelecionado(objetoSelecionado, entidadeSelecionada, dtProprietario);
                (listaDeSms, var listaDePessoasDeSMS) =
                RetornaListaDeSmsDoItemSelecionado(objetoSelecionado, entidadeSelecionada, dtProprietario);

                // Retornar as estatísticas do objeto selecionado
                int qtdPessoasChamadaTelefonica = RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas,
                listaDeObjetos, dtProprietario, OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                // The same calls and numbers are measured against three grids, owners, ERB use and
                // IMEI use, each paired with the model name that the count is taken for.
                int qtdPessoasUsoERB =
                    RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas, listaDeObjetos, dtUsoERB,
                    OperacoesTelefonicasHelper.ModeloERB.Nome);
                int qtdPessoasUsoIMEI =
                    RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas, listaDeObjetos, dtUsoIMEI,
                    OperacoesTelefonicasHelper.ModeloIMEI.Nome);
                // The SMS counts repeat the three call counts, but start from the SMS list and the
                // numbers found for the SMS.
                int qtdPessoasSms = RetornaEstatisticasDoObjetoSelecionado(listaDeSms, listaDePessoasDeSMS,
                    dtProprietario, OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                int qtdPessoasUsoERBSMS =
                    RetornaEstatisticasDoObjetoSelecionado(listaDeSms, listaDePessoasDeSMS, dtUsoERB,
                    OperacoesTelefonicasHelper.ModeloERB.Nome);
                int qtdPessoasUsoIMEISMS =
                    RetornaEstatisticasDoObjetoSelecionado(listaDeSms, listaDePessoasDeSMS, dtUsoIMEI,
                    OperacoesTelefonicasHelper.ModeloIMEI.Nome);

                // Atualizar o visualizador de dados com as estatísticas
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("Quantidade_de_telefones"), listaDeObjetos.Count().ToString(), 7);
                // The number of phones comes first, then a blank spacer separates it from the call
                // section header and its three counts.
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, "", 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("estatisticas_chamadas"),
                    7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_interlocutores"),
                    qtdPessoasChamadaTelefonica.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_ERBs"),
                    qtdPessoasUsoERB.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_IMEIs"),
                    qtdPessoasUsoIMEI.ToString(), 7);

                // A second blank spacer and header start the SMS section, which repeats the three
                // labels with the SMS counts.
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, "", 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("estatisticas_sms"),
                    7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_interlocutores"),
                qtdPessoasSms.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_ERBs"),
                qtdPessoasUsoERBSMS.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_IMEIs"),
                qtdPessoasUsoIMEISMS.ToString(), 7);
            }
            else if (entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloTelefone.Nome)
            {
                // For a phone, the number list holds only this phone's IdBanco, so the counts are
                // measured from this single number.
                List<int> listaDeTelefones = new()
            {
                objetoSelecionado.IdBanco
            };

                // The target ids come from the selected operation's Alvos. The Select is lazy, so
                // it is evaluated again each time a count method enumerates it.
                IEnumerable<int>? listaDeEntidadesAlvo = OperacaoSelecionada.Alvos.Select(x => x.Entidade.IdBanco);

                // The call list is the whole call grid's ItemsSource; the as cast yields null if
                // that source is not an IEnumerable<Ligacao>.
                listaDeChamadas = dtChamadaTelefonica.ItemsSource as IEnumerable<Ligacao>;

                // These counts take the target ids as well, unlike the person branch, so they
                // measure the phone's relation to the operation's targets through owners, ERBs and
                // IMEIs.
                int qtdPessoasChamadaTelefonica = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtProprietario,
                OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                int qtdPessoasUsoERB = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtUsoERB,
                OperacoesTelefonicasHelper.ModeloERB.Nome);
                int qtdPessoasUsoIMEI = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtUsoIMEI,
                OperacoesTelefonicasHelper.ModeloIMEI.Nome);


                // Both calls receive only the grid rows where the selected object is either end.
                // For example, with IdBanco 42, a call whose EntidadeA.IdBanco is 42 or whose
                // EntidadeB.IdBanco is 42 is included.
                RetornaEstatisticasDeChamadas((dtChamadaTelefonica.ItemsSource as IEnumerable<Ligacao>).Where(
                        lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco ||
                               lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco));

                RetornaEstatisticasDeSms((dtSms.ItemsSource as IEnumerable<Ligacao>).Where(
                        lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco ||
                               lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco));

                // Atualizar o visualizador de dados com as estatísticas
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, "", 7);
                // This branch writes only the target-relation section: a spacer, the header, and
                // the three counts computed above.
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("Relacoes_com_Alvos"),
                    7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_interlocutores"),
                    qtdPessoasChamadaTelefonica.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_ERBs"),
                    qtdPessoasUsoERB.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_IMEIs"),
                    qtdPessoasUsoIMEI.ToString(), 7);
            }
            else if (entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloIMEI.Nome)
            {
                // Obter as listas de chamadas e SMS relacionadas a entidade selecionada
                (listaDeChamadas, listaDeObjetos) =
                    RetornaListaDeChamadasDoItemSelecionado(objetoSelecionado, entidadeSelecionada, dtUsoIMEI);

                // For an IMEI, the calls and numbers are found through the IMEI use grid, and then
                // measured against the same three grids as for a person.
                int qtdPessoasChamadaTelefonica = RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas,
                listaDeObjetos, dtProprietario, OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                int qtdPessoasUsoERB =
                    RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas, listaDeObjetos, dtUsoERB,
                    OperacoesTelefonicasHelper.ModeloERB.Nome);
                int qtdPessoasUsoIMEI =
                    RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas, listaDeObjetos, dtUsoIMEI,
                    OperacoesTelefonicasHelper.ModeloIMEI.Nome);

                // Atualizar o visualizador de dados com as estatísticas
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("Quantidade_de_telefones"), listaDeObjetos.Count().ToString(), 7);

                // Unlike the person branch, the IMEI branch shows a single unlabeled block of
                // three counts after the phone count, with no separate call or SMS headers.
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, "", 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_interlocutores"),
                    qtdPessoasChamadaTelefonica.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_ERBs"),
                    qtdPessoasUsoERB.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_IMEIs"),
                    qtdPessoasUsoIMEI.ToString(), 7);
            }
            else if (entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloERB.Nome)
            {
                // Obter as listas de chamadas e SMS relacionadas a entidade selecionada
                (listaDeChamadas, listaDeObjetos) =
                    RetornaListaDeChamadasDoItemSelecionado(objetoSelecionado, entidadeSelecionada, dtUsoERB);

                // An ERB goes through the same steps as an IMEI, but the starting lookup uses the
                // ERB use grid, and no phone count line is written for it.
                int qtdPessoasChamadaTelefonica = RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas,
                listaDeObjetos, dtProprietario, OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                int qtdPessoasUsoERB =
                    RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas, listaDeObjetos, dtUsoERB,
                    OperacoesTelefonicasHelper.ModeloERB.Nome);
                int qtdPessoasUsoIMEI =
                    RetornaEstatisticasDoObjetoSelecionado(listaDeChamadas, listaDeObjetos, dtUsoIMEI,
                    OperacoesTelefonicasHelper.ModeloIMEI.Nome);

                // Atualizar o visualizador de dados com as estatísticas
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, "", 7);
                // The blank paragraph inserted above separates the statistics header from these
                // three counts.
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_interlocutores"),
                    qtdPessoasChamadaTelefonica.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_ERBs"),
                    qtdPessoasUsoERB.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_IMEIs"),
                    qtdPessoasUsoIMEI.ToString(), 7);
            }
            else if (entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloChamadaTelefonica.Nome)
            {
                // A call-model entity uses its own IdBanco as the single number, as the phone
                // branch does, before the target-relation counts.
                List<int> listaDeTelefones = new()
            {
                objetoSelecionado.IdBanco
            };
                IEnumerable<int>? listaDeEntidadesAlvo = OperacaoSelecionada.Alvos.Select(x => x.Entidade.IdBanco);

                listaDeChamadas = dtChamadaTelefonica.ItemsSource as IEnumerable<Ligacao>;

                (listaDeChamadas, listaDeObjetos) =
                RetornaListaDeChamadasDoItemSelecionado(objetoSelecionado, entidadeSelecionada, dtChamadaTelefonica);

                // The counts run over the list returned by the lookup against the call grid,
                // together with the single-id list and the target ids.
                int qtdPessoasChamadaTelefonica = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtProprietario,
                OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                int qtdPessoasUsoERB = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtUsoERB,
                OperacoesTelefonicasHelper.ModeloERB.Nome);
                int qtdPessoasUsoIMEI = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtUsoIMEI,
                OperacoesTelefonicasHelper.ModeloIMEI.Nome);

                // The same A-or-B end filter as in the phone branch is applied to both grids,
                // matching rows by the selected object's IdBanco.
                RetornaEstatisticasDeChamadas((dtChamadaTelefonica.ItemsSource as IEnumerable<Ligacao>).Where(
                        lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco ||
                               lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco));

                RetornaEstatisticasDeSms((dtSms.ItemsSource as IEnumerable<Ligacao>).Where(
                        lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco ||
                               lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco));

                // Atualizar o visualizador de dados com as estatísticas
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, "", 7);
                // The output matches the phone branch: a spacer, the target-relation header and
                // the three counts.
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("Relacoes_com_Alvos"),
                    7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_interlocutores"),
                    qtdPessoasChamadaTelefonica.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_ERBs"),
                    qtdPessoasUsoERB.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_IMEIs"),
                    qtdPessoasUsoIMEI.ToString(), 7);
            }
            else if (entidadeSelecionada.EntidadeModelo.Nome == OperacoesTelefonicasHelper.ModeloSMS.Nome)
            {
                // The SMS model uses the same target-relation flow as the call model, with the
                // lookup made through the SMS grid.
                List<int> listaDeTelefones = new()
            {
                objetoSelecionado.IdBanco
            };
                // The target ids are read lazily from Alvos, as in the other target-relation
                // branches.
                IEnumerable<int>? listaDeEntidadesAlvo = OperacaoSelecionada.Alvos.Select(x => x.Entidade.IdBanco);

                listaDeChamadas = dtSms.ItemsSource as IEnumerable<Ligacao>;

                (listaDeChamadas, listaDeObjetos) =
                RetornaListaDeSmsDoItemSelecionado(objetoSelecionado, entidadeSelecionada, dtSms);

                // The counts are taken over the SMS returned for the selected object.
                int qtdPessoasChamadaTelefonica = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtProprietario,
                OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                // The ERB and IMEI counts use the same SMS list and target ids as the interlocutor
                // count above.
                int qtdPessoasUsoERB = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtUsoERB,
                OperacoesTelefonicasHelper.ModeloERB.Nome);
                int qtdPessoasUsoIMEI = RetornaEstatisticasDoObjetoSelecionadoParaAlvos(listaDeChamadas,
                    listaDeTelefones, listaDeEntidadesAlvo, dtUsoIMEI,
                OperacoesTelefonicasHelper.ModeloIMEI.Nome);
                // Although this is the SMS model, both the call grid and the SMS grid are filtered
                // by the selected object's IdBanco, as in the call-model branch.
                RetornaEstatisticasDeChamadas((dtChamadaTelefonica.ItemsSource as IEnumerable<Ligacao>).Where(
                        lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco ||
                               lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco));

                RetornaEstatisticasDeSms((dtSms.ItemsSource as IEnumerable<Ligacao>).Where(
                        lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco ||
                               lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco));

                // Atualizar o visualizador de dados com as estatísticas
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, "", 7);
                // The output uses the same target-relation labels as the call branch, so the
                // viewer looks the same whether a call or an SMS entity is selected.
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("Relacoes_com_Alvos"),
                    7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados,
                Lang.Label("quantidade_de_interlocutores"),
                    qtdPessoasChamadaTelefonica.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_ERBs"),
                    qtdPessoasUsoERB.ToString(), 7);
                RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_IMEIs"),
                    qtdPessoasUsoIMEI.ToString(), 7);
            }


        }
    }
}
