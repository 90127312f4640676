/*
 * Builds the statistics text shown in the rtbVisualizadorDados rich text box and stores imported
 * records for the chosen operation. The two list methods find the phones linked to a selected
 * object in one grid, pull the matching calls or SMS from dtChamadaTelefonica or dtSms, write
 * their statistics and return the links and phone ids. The counting methods then match those ids
 * against the links of a second grid. VisualizarDadosAgrupados clears the box and rewrites it from
 * a grid's current selection. InserirDados writes imported entities and links to the analysis
 * database, merges them into OperacaoSelecionada and refilters.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Xml.Serialization;
using Rectangle = System.Drawing.Rectangle;
using System.Windows.Media;
using _solrezo.Caseboard.SEC;
using System.Net.NetworkInformation;
using _solrezo.UTILS;
using Newtonsoft.Json.Serialization;
using System.Collections.Concurrent;
using System.Media;
using Syncfusion.UI.Xaml.TreeGrid;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para OperacaoTelefonicaMain.xaml
    /// </summary>
    public partial class OperacaoTelefonicaMain : ChromelessWindow
    {
        /// <summary>
        /// Método que retorna a lista de chamadas do item selecionado
        /// </summary>
        /// <param name="objetoSelecionado"></param>
        /// <param name="entidadeSelecionada"></param>
        /// <param name="dataGridFiltroA"></param>
        /// <returns></returns>
        private (IEnumerable<Entities.Ligacao> ligacoes, List<int> idsTelefone) RetornaListaDeChamadasDoItemSelecionado(Objeto objetoSelecionado, Entidade entidadeSelecionada, SfDataGrid dataGridFiltroA)
        {
            var idsTelefone = new List<int>();
            // The grid's ItemsSource must be a sequence of Ligacao, because the as-cast gives null
            // otherwise. A link is kept when either of its ends is the selected object, so the
            // direction of the link does not matter.
            var ligacoesTelefone = (dataGridFiltroA.ItemsSource as IEnumerable<Entities.Ligacao>).Where(lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco || lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco);
            // The other end of each link is found by dropping the selected entity's id from both
            // ends. Example: object and entity 5 with links (5,8) and (9,5) give idsA [9] and idsB
            // [8], and Union yields the distinct ids [9,8].
            var idsA = ligacoesTelefone.Select(x => x.EntidadeA.IdBanco).Where(x => x != entidadeSelecionada.IdBanco); //pega id do outro telefone
            var idsB = ligacoesTelefone.Select(x => x.EntidadeB.IdBanco).Where(x => x != entidadeSelecionada.IdBanco);//pega id do outro telefone
            // ToList fixes the ids at this point. The LINQ queries above and below are lazy and
            // run only when they are enumerated.
            idsTelefone = idsA.Union(idsB).ToList();
            // listaChamadas is returned unevaluated. It is enumerated again by the statistics call
            // and by every later consumer, and each time it re-reads the collection that was
            // dtChamadaTelefonica's ItemsSource.
            var listaChamadas = (dtChamadaTelefonica.ItemsSource as IEnumerable<Entities.Ligacao>).Where(x => idsTelefone.Contains(x.EntidadeA.IdBanco) || idsTelefone.Contains(x.EntidadeB.IdBanco));
            // Writes the call statistics into the text box as a side effect before returning.
            RetornaEstatisticasDeChamadas(listaChamadas);
            return (listaChamadas, idsTelefone);
        }
        /// <summary>
        /// Método que retorna a lista de sms do item selecionado
        /// </summary>
        /// <param name="objetoSelecionado"></param>
        /// <param name="entidadeSelecionada"></param>
        /// <param name="dataGridFiltroA"></param>
        /// <returns></returns>
        private (IEnumerable<Entities.Ligacao> ligacoes, List<int> idsTelefone) RetornaListaDeSmsDoItemSelecionado(Objeto objetoSelecionado, Entidade entidadeSelecionada, SfDataGrid dataGridFiltroA)
        {
            var idsTelefone = new List<int>();
            // Same id lookup as the call version. Only the target grid (dtSms) and the statistics
            // writer differ.
            var ligacoesTelefone = (dataGridFiltroA.ItemsSource as IEnumerable<Entities.Ligacao>).Where(lig => lig.EntidadeA.IdBanco == objetoSelecionado.IdBanco || lig.EntidadeB.IdBanco == objetoSelecionado.IdBanco);
            var idsA = ligacoesTelefone.Select(x => x.EntidadeA.IdBanco).Where(x => x != entidadeSelecionada.IdBanco); //pega id do outro telefone
            var idsB = ligacoesTelefone.Select(x => x.EntidadeB.IdBanco).Where(x => x != entidadeSelecionada.IdBanco);//pega id do outro telefone
            idsTelefone = idsA.Union(idsB).ToList();
            var listaSms = (dtSms.ItemsSource as IEnumerable<Entities.Ligacao>).Where(x => idsTelefone.Contains(x.EntidadeA.IdBanco) || idsTelefone.Contains(x.EntidadeB.IdBanco));
            // Writes the SMS statistics into the text box before the lazy list is returned.
            RetornaEstatisticasDeSms(listaSms);
            return (listaSms, idsTelefone);
        }
        /// <summary>
        /// Método que calcula as estatísticas de ligações de sms's
        /// </summary>
        /// <param name="ligacoesSms"></param>
        private void RetornaEstatisticasDeSms(IEnumerable<Entities.Ligacao> ligacoesSms)
        {
            var datasSms = new List<DateTime>();
            foreach (var lig in ligacoesSms)
            {
                string dataSms = OperacoesTelefonicasHelper.GetAtributoDaLigacao(lig, "Data de Envio", "SMS");
                // Convert.ToDateTime parses with the current culture. As in the call statistics,
                // null or empty values are skipped.
                if (!string.IsNullOrEmpty(dataSms))
                    datasSms.Add(Convert.ToDateTime(dataSms));
            }
            // With no dated SMS nothing is written, so the box gets no SMS section rather than
            // zero counts. The count covers every SMS, including those without a date.
            if (datasSms.Count == 0)
                return;            
            // The count is passed as an int with no line height, unlike the two date paragraphs,
            // which use 7.
            RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("Quantidade_de_sms"), ligacoesSms.Count());
            // Sorting and then taking the first element gives the earliest date. The list is
            // non-empty here, so FirstOrDefault never falls back to the default value.
            RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("data_primeiro_sms"), datasSms.OrderBy(x => x).FirstOrDefault().ToString("G", CultureInfo.CurrentCulture), 7);
            RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("data_ultimo_sms"), datasSms.OrderByDescending(x => x).FirstOrDefault().ToString("G", CultureInfo.CurrentCulture), 7);
        }
        /// <summary>
        /// Retorna o valor de estatísticas da entidade A e B das ligações.
        /// </summary>
        /// <param name="ligacoesChamada"></param>
        /// <param name="idsTelefone"></param>
        /// <param name="dataGridFiltroB"></param>
        /// <param name="nomeEntidadeOposta"></param>
        /// <returns></returns>
        private int RetornaEstatisticasDoObjetoSelecionado(IEnumerable<Entities.Ligacao> ligacoesChamada, List<int> idsTelefone, SfDataGrid dataGridFiltroB, string nomeEntidadeOposta)
        {
            var idsTelefoneOposto = new List<int>();
            // Ids at either end that are not in idsTelefone are the counterparts of the given
            // phones. Example: idsTelefone [8] with calls (8,20) and (21,8) gives [20,21].
            var idsA = ligacoesChamada.Select(x => x.EntidadeA.IdBanco).Where(x => !idsTelefone.Contains(x)); //pega id do outro telefone
            var idsB = ligacoesChamada.Select(x => x.EntidadeB.IdBanco).Where(x => !idsTelefone.Contains(x));//pega id do outro telefone
            idsTelefoneOposto = idsA.Union(idsB).ToList();
            // Keeps the links in the second grid that touch any counterpart id. That grid's
            // ItemsSource must also be a sequence of Ligacao.
            var pessoasParaTabela = (dataGridFiltroB.ItemsSource as IEnumerable<Entities.Ligacao>).Where(lig => idsTelefoneOposto.Contains(lig.EntidadeA.IdBanco) || idsTelefoneOposto.Contains(lig.EntidadeB.IdBanco));
            // Counts links, not distinct entities. A link counts once when either end's model name
            // equals nomeEntidadeOposta, so one person linked by separate links to two
            // counterparts adds two.
            int quantidade = pessoasParaTabela.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == nomeEntidadeOposta || lig.EntidadeB.EntidadeModelo.Nome == nomeEntidadeOposta).Count();
            return quantidade;
        }
        /// <summary>
        /// Retorna o valor de estatísticas da entidade A e B das ligações.
        /// </summary>
        /// <param name="ligacoesChamada"></param>
        /// <param name="idsTelefone"></param>
        /// <param name="dataGridFiltroB"></param>
        /// <param name="nomeEntidadeOposta"></param>
        /// <returns></returns>
        private int RetornaEstatisticasDasChamadasSelecionadas(IEnumerable<Entities.Ligacao> ligacoesChamada, List<int> idsTelefone, SfDataGrid dataGridFiltroB, string nomeEntidadeOposta)
        {            
            // Unlike RetornaEstatisticasDoObjetoSelecionado, this matches idsTelefone directly in
            // the second grid without first finding counterpart ids.
            var pessoasParaTabela = (dataGridFiltroB.ItemsSource as IEnumerable<Entities.Ligacao>).Where(lig => idsTelefone.Contains(lig.EntidadeA.IdBanco) || idsTelefone.Contains(lig.EntidadeB.IdBanco));
            // A link counts once when either end's model name equals nomeEntidadeOposta.
            int quantidade = pessoasParaTabela.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == nomeEntidadeOposta || lig.EntidadeB.EntidadeModelo.Nome == nomeEntidadeOposta).Count();
            return quantidade;
        }
        /// <summary>
        /// Retorna o valor de estatísticas da entidade A e B das ligações.
        /// </summary>
        /// <param name="ligacoesChamada"></param>
        /// <param name="idsTelefone"></param>
        /// <param name="idsAlvos"></param>
        /// <param name="dataGridFiltroB"></param>
        /// <param name="nomeEntidadeOposta"></param>
        /// <returns></returns>
        private int RetornaEstatisticasDoObjetoSelecionadoParaAlvos(IEnumerable<Entities.Ligacao> ligacoesChamada, List<int> idsTelefone, IEnumerable<int> idsAlvos, SfDataGrid dataGridFiltroB, string nomeEntidadeOposta)
        {
            var idsTelefoneOposto = new List<int>();
            var idsA = ligacoesChamada.Select(x => x.EntidadeA.IdBanco).Where(x => !idsTelefone.Contains(x)); //pega id do outro telefone
            var idsB = ligacoesChamada.Select(x => x.EntidadeB.IdBanco).Where(x => !idsTelefone.Contains(x));//pega id do outro telefone
            idsTelefoneOposto = idsA.Union(idsB).ToList();
            // A link must touch a counterpart id and also a target id from idsAlvos. A single end
            // can satisfy both conditions.
            var chamadasTabela = (dataGridFiltroB.ItemsSource as IEnumerable<Entities.Ligacao>).Where(lig => (idsTelefoneOposto.Contains(lig.EntidadeA.IdBanco) || idsTelefoneOposto.Contains(lig.EntidadeB.IdBanco)) && (idsAlvos.Contains(lig.EntidadeA.IdBanco) || idsAlvos.Contains(lig.EntidadeB.IdBanco)));
            // Only EntidadeA's model is checked here. Links are grouped by HashDiscriminadores, so
            // links sharing a hash count once. Example: three matching links with hashes h1, h1
            // and h2 give 2.
            int quantidade = chamadasTabela.Where(lig => lig.EntidadeA.EntidadeModelo.Nome == nomeEntidadeOposta).GroupBy(x => x.HashDiscriminadores).Count();
            return quantidade;
        }
        /// <summary>
        /// Método que calcula as estatísticas de ligações de chamadas
        /// </summary>
        /// <param name="ligacoesChamada"></param>
        private void RetornaEstatisticasDeChamadas(IEnumerable<Entities.Ligacao> ligacoesChamada)
        {
            var duracaoChamadas = new List<int>();
            var datasChamadas = new List<DateTime>();
            foreach (var lig in ligacoesChamada)
            {
                string duracaoChamada = OperacoesTelefonicasHelper.GetAtributoDaLigacao(lig, "Duração", "Chamada Telefônica");
                string dataChamada = OperacoesTelefonicasHelper.GetAtributoDaLigacao(lig, "Data/Hora", "Chamada Telefônica");
                // Missing or empty attributes are skipped. A non-empty duration that is not an
                // integer makes Convert.ToInt32 throw, and dates are parsed with the current
                // culture.
                if (!string.IsNullOrEmpty(duracaoChamada))
                {
                    duracaoChamadas.Add(Convert.ToInt32(duracaoChamada));                    
                }
                if (!string.IsNullOrEmpty(dataChamada))
                {
                    datasChamadas.Add(Convert.ToDateTime(dataChamada));
                }              
            }
            // Statistics are written only when at least one duration exists, so calls with dates
            // but no durations produce no output. This guard also keeps the average below from
            // dividing by zero.
            if (duracaoChamadas.Count == 0)
                return;
            RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("Quantidade_de_chamadas"), ligacoesChamada.Count().ToString(), 7);
            RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("duracao_total_de_chamadas"), duracaoChamadas.Sum().ToString(), 7);
            // Integer division truncates the mean. Example: durations 10 and 15 give 25 / 2 = 12.
            RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("duracao_media_de_chamadas"), (duracaoChamadas.Sum() / duracaoChamadas.Count()).ToString(), 7);
            // Durations and dates are collected independently. If no call has a date,
            // FirstOrDefault returns default(DateTime), and that value is what gets printed.
            RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("data_primeira_chamada"), datasChamadas.OrderBy(x => x).FirstOrDefault().ToString("G", CultureInfo.CurrentCulture), 7);
            RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("data_ultima_chamada"), datasChamadas.OrderByDescending(x => x).FirstOrDefault().ToString("G", CultureInfo.CurrentCulture), 7);
        }
        /// <summary>
        /// Método que visulaiza os dados do agrupamento feito das entidades e das ligações
        /// </summary>
        /// <param name="dataGrid"></param>
        private void VisualizarDadosAgrupados(SfDataGrid dataGrid)
        {
            // Selecting everything and replacing the selection with empty text clears the document
            // before the new paragraphs are appended.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";
            var primeiraEntidade = true;
            var primeiraLigacao = true;
            // Selected entities are grouped by their model's display name into (name, count)
            // pairs. For example, three persons and one phone give two lines.
            foreach (var entidade in dataGrid.SelectedItems.OfType<Entities.Entidade>().GroupBy(ent => ent.EntidadeModelo.NomeExibicao).Select(gru => (NomeExibicao: gru.Key, Quantidade: gru.Count())))
            {
                // The flag makes the heading appear only before the first group, and not at all
                // when no entity is selected.
                if (primeiraEntidade)
                {
                    var titulo = new System.Windows.Documents.Paragraph { LineHeight = 7 };
                    titulo.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(Lang.Label("Entidades_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(titulo);
                }
                var paragraph = new System.Windows.Documents.Paragraph { LineHeight = 7 };
                paragraph.Inlines.Add(new System.Windows.Documents.Run(entidade.NomeExibicao + ": " + entidade.Quantidade.ToString()));
                rtbVisualizadorDados.Document.Blocks.Add(paragraph);
                primeiraEntidade = false;
            }
            // Links are grouped the same way. Selected items that are neither Entidade nor Ligacao
            // are ignored by OfType.
            foreach (var entidade in dataGrid.SelectedItems.OfType<Entities.Ligacao>().GroupBy(lig => lig.LigacaoModelo.NomeExibicao).Select(gru => (NomeExibicao: gru.Key, Quantidade: gru.Count())))
            {
                if (primeiraLigacao)
                {
                    var titulo = new System.Windows.Documents.Paragraph { LineHeight = 7 };
                    titulo.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(Lang.Label("Ligacoes_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(titulo);
                }
                var paragraph = new System.Windows.Documents.Paragraph { LineHeight = 7 };
                paragraph.Inlines.Add(new System.Windows.Documents.Run(entidade.NomeExibicao + ": " + entidade.Quantidade.ToString()));
                rtbVisualizadorDados.Document.Blocks.Add(paragraph);
                var idsAlvos = OperacaoSelecionada.Alvos.Select(x => x.Entidade.IdBanco);
                // These lines sit inside the group loop and use every selected link, not just the
                // current group's. The interlocutor count and call statistics are therefore
                // written again after each link group line.
                var ligs = dataGrid.SelectedItems.OfType<Entities.Ligacao>();
                var idsA = ligs.Select(lig => lig.EntidadeA.IdBanco);
                var idsB = ligs.Select(lig => lig.EntidadeB.IdBanco);
                var idsObjs = idsA.Union(idsB).ToList();
                // The branch depends only on the model of the first selected link. The loop body
                // runs only when at least one link is selected, so FirstOrDefault returns a link
                // here.
                if (ligs.FirstOrDefault().LigacaoModelo.Nome == OperacoesTelefonicasHelper.ModeloChamadaTelefonica.Nome)
                {
                    // Counts links in dtProprietario that touch any end of the selected links and
                    // have an end whose model is the person model.
                    var quantidadeChamadas = RetornaEstatisticasDasChamadasSelecionadas(ligs, idsObjs, dtProprietario, OperacoesTelefonicasHelper.ModeloPessoaFisica.Nome);
                    RichTextBoxHelper.InserirParagrafo(rtbVisualizadorDados, Lang.Label("quantidade_de_interlocutores"), quantidadeChamadas.ToString(), 7);
                    RetornaEstatisticasDeChamadas(ligs);
                }
                primeiraLigacao = false;
            }
        }
        /// <summary>
        /// Adiciona as entidades e ligações importadas para esta operação.
        /// </summary>
        /// <param name="entidades"></param>
        /// <param name="ligacoes"></param>
        internal void InserirDados(List<Entities.Entidade> entidades, List<Entities.Ligacao> ligacoes, bool v)
        {
            // Called first because every step below reads OperacaoSelecionada.
            VerificaQualOperacaoSelecionada();
            var lstEntidades = new List<Entities.Entidade>();
            foreach (var nEnt in entidades)
            {
                // Each entity is recorded in the database against the operation's ID, one call per
                // entity.
                OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, nEnt.IdBanco, App.DBHelpers[TipoConexao.Analise]);
                if (OperacaoSelecionada != null)
                {
                    if (OperacaoSelecionada.EntidadesImportadas == null)
                        OperacaoSelecionada.EntidadesImportadas = new Dictionary<int, Entities.Entidade>();
                    // Entities are first collected in a local list through the helper and merged
                    // into the dictionary after the loop.
                    Entities.EntidadeHelper.AdicionarEntidadeNaLista(lstEntidades, nEnt, "");
                }
            }
            // Entities from this import are merged into the dictionary, keeping earlier contents.
            // An entry with the same IdBanco is replaced.
            if (OperacaoSelecionada.EntidadesImportadas == null)
                OperacaoSelecionada.EntidadesImportadas = new Dictionary<int, Entities.Entidade>();
            foreach (var ent in lstEntidades)
                OperacaoSelecionada.EntidadesImportadas[ent.IdBanco] = ent;
            foreach (var nLig in ligacoes)
            {
                // Records are written to the database one at a time. As with entities, they are
                // added to the existing LigacoesImportadas list rather than replacing it.
                OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, nLig.IdBanco, App.DBHelpers[TipoConexao.Analise]);
                if (OperacaoSelecionada != null)
                {
                    if (OperacaoSelecionada.LigacoesImportadas == null)
                        OperacaoSelecionada.LigacoesImportadas = new List<Entities.Ligacao>();
                    Entities.LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, nLig);
                }
            }
            // The connection is closed once, after all inserts, and only when it is not already
            // closed.
            if (App.DBHelpers[TipoConexao.Analise].ConexaoStatus != System.Data.ConnectionState.Closed)
            {
                App.DBHelpers[TipoConexao.Analise].ConexaoFechar();
            }
            if (OperacaoSelecionada != null)
            {
                // Refiltering receives the whole accumulated collections, earlier imports
                // included, not only the records from this call.
                FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);
            }
        }
    }
}
