using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    ///     Interação lógica para ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        /// <summary>
        /// Keys of hashArquivosEntidades are taken as entities and values as their
        /// List&lt;ArquivoFace&gt;. Returns one FotoFace link per unordered pair of distinct
        /// entities per image path they share. Example: if A and B both have faces in x.jpg, the
        /// pass over A creates A–B tied to x.jpg, and the pass over B finds that link through
        /// vinculos and skips it. If they also share y.jpg, a second link is made.
        /// </summary>
        private List<Ligacao> PrepararLigacoes(Hashtable hashArquivosEntidades, ItemPadrao ItemPadrao)
        {
            // Maps each created link's Guid to the file path it was made for. This lets a pair
            // sharing several files get one link per file, while a repeat of the same pair and
            // file is recognised.
            var vinculos = new Hashtable();
            var ligacoes = new List<Ligacao>();

            foreach (DictionaryEntry item in hashArquivosEntidades)
            {
                var entidadeA = (Entidade)item.Key;
                var arquivosFaceItem = (List<ArquivoFace>)item.Value;

                foreach (var arquivoItemFace in arquivosFaceItem)
                {
                    var arquivoItem = arquivoItemFace.Arquivo.FullName;

                    foreach (DictionaryEntry itemHash in hashArquivosEntidades)
                    {
                        // An entity is never linked to itself; the comparison is by Guid, not by
                        // reference.
                        if (((Entidade)itemHash.Key).Guid == entidadeA.Guid)
                            continue;

                        Entidade entidadeB = null;

                        foreach (var arquivoItemHashFace in (List<ArquivoFace>)itemHash.Value)
                        {
                            // Only faces of the other entity in exactly the same full path string
                            // count as a co-occurrence.
                            if (arquivoItem != arquivoItemHashFace.Arquivo.FullName)
                                continue;

                            entidadeB = (Entidade)itemHash.Key;
                            if (entidadeB == null)
                                continue;

                            // Looks for an existing link between the two entities in either
                            // direction that was recorded for this same file, so a B–A match is
                            // treated as the A–B link already made.
                            var ligacao = ligacoes.FirstOrDefault(lig => (lig.EntidadeA.Guid == entidadeA.Guid && lig.EntidadeB.Guid == entidadeB.Guid || lig.EntidadeB.Guid == entidadeA.Guid && lig.EntidadeA.Guid == entidadeB.Guid) && vinculos.ContainsKey(lig.Guid) && ((string)vinculos[lig.Guid]) == arquivoItemHashFace.Arquivo.FullName);

                            // This pair is already linked for this file, so nothing is added. Any
                            // further faces of B in the same file land here as well.
                            if (ligacao != null && vinculos.ContainsKey(ligacao.Guid) && ((string)vinculos[ligacao.Guid]) == arquivoItemHashFace.Arquivo.FullName) {
                                continue;
                            }


                            var novaLigacao = CriarLigacaoEntreFaces(ItemPadrao, entidadeA, entidadeB, arquivoItemFace, arquivoItemHashFace);

                            // A null result ends the scan of this other entity's faces without
                            // recording anything.
                            if (novaLigacao == null)
                                break;

                            ligacoes.Add(novaLigacao);
                            // Recorded under A's path, which equals B's path at this point, so the
                            // lookup above finds it on the reverse pass.
                            vinculos[novaLigacao.Guid] = arquivoItemFace.Arquivo.FullName;
                            // Only the first face of B in this file is used, so extra faces of B
                            // in the same image produce no further links.
                            break;
                        }
                    }
                }
            }

            return ligacoes;

        }

        /// <summary>
        /// Builds a Ligacao between entidadeA and entidadeB, owned by the logged user. Its type is
        /// the model link that the default item maps from the interface name "FotoFace x FotoFace".
        /// arquivoFaceA's path is written as the "Caminho do Arquivo" attribute.
        /// </summary>
        private Ligacao CriarLigacaoEntreFaces(ItemPadrao ItemPadrao, Entidade entidadeA, Entidade entidadeB, ArquivoFace arquivoFaceA, ArquivoFace arquivoFaceB)
        {
            var siglaLigacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "FotoFace x FotoFace");
            // Translates the default link definition to the loaded model's link type by
            // NomeNoCaseboard. That model link supplies the attribute list and the discriminators
            // used below.
            var siglaLigacao = ModeloHelper.GetLigacao(App.Modelo, siglaLigacaoPadrao.NomeNoCaseboard);
            var ligacao = new Ligacao(siglaLigacao, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            // Attributes are edited on this JObject and written back with SetJAtributos at the
            // end, so every change in between must target this same object.
            var jObjAtributoFotoFace = ligacao.GetJAtributos();

            // The bool result is ignored. If the path attribute already has a value or the path is
            // empty, the link is still built and returned.
            CriarAtributoLigacao(jObjAtributoFotoFace, arquivoFaceA.Arquivo.FullName, siglaLigacaoPadrao, siglaLigacao, "Caminho do Arquivo");

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            // The model link's discriminator attributes feed SetHashDiscriminadores. That call
            // comes after the path attribute is set, so it works on attributes already filled.
            var parametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = siglaLigacao.Nome,
                AtributosDiscriminadores = siglaLigacao.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jObjAtributoFotoFace, parametros);

            // Must follow SetHashDiscriminadores so that the JObject written back already carries
            // the discriminator hash.
            ligacao.SetJAtributos(jObjAtributoFotoFace, true);

            return ligacao;
        }

        /// <summary>
        /// Finds the attribute by its interface name in the default entity, matches it by
        /// NomeNoCaseboard to the model entity's attribute, and sets it on the entity's JObject.
        /// Returns 1 when it wrote a value and 0 otherwise, so results can be summed into a count
        /// of filled attributes.
        /// </summary>
        private static int CriarAtributoEntidade(JObject jAtributos, string valorAtributo,
            EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            var atributoPadrao =
                entidadePadrao.Atributos.FirstOrDefault(atr =>
                    atr.NomeNaInterface == nomeInterface);

            var atributoModelo =
                entidadeModelo.Atributos.FirstOrDefault(atr =>
                    atr.Nome == atributoPadrao
                        .NomeNoCaseboard);

            // An existing value under AtributosEspecificos is never overwritten, and a null or
            // empty value is never written. Both cases return 0 before any change.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] != null ||
                string.IsNullOrEmpty(valorAtributo))
                return 0;

            var parametros = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = valorAtributo,
                MascaraCustomizada = "",
                GerarHash = false
            };

            AtributoHelper.SetValorAtributo(jAtributos, parametros);


            return 1;
        }

        /// <summary>
        /// Uses the same lookup and write rule as CriarAtributoEntidade, applied through the
        /// default and model link definitions. Returns true only when a value was written.
        /// </summary>
        private static bool CriarAtributoLigacao(JObject jAtributo, string valorAtributo,
            LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            var atributoPadrao =
            ligacaoPadrao.Atributos.FirstOrDefault(atr =>
                    atr.NomeNaInterface == nomeInterface);

            var atributoModelo =
                ligacaoModelo.Atributos.FirstOrDefault(atr =>
                    atr.Nome == atributoPadrao
                        .NomeNoCaseboard);

            // Returns false without touching the JObject when the attribute already has a value or
            // valorAtributo is null or empty.
            if (jAtributo["AtributosEspecificos"][atributoModelo.Nome] != null ||
                string.IsNullOrEmpty(valorAtributo))
                return false;

            // GerarHash is false here; in CriarLigacaoEntreFaces the discriminator hash is set
            // afterwards by SetHashDiscriminadores.
            var parametros = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = valorAtributo,
                MascaraCustomizada = "",
                GerarHash = false
            };

            AtributoHelper.SetValorAtributo(jAtributo, parametros);


            return true;
        }

        private void BuscarTextoNoItemSelecionado()
        {
            // Old offsets must be cleared first, because the loop below only adds offsets not
            // already present.
            indicesOcorrencias.Clear();
            IndexDaKeyDaListaItensBusca = 0;

            DestacarPalavraNoTextoIndexado(tbPesquisaTextoIndexadoIndividual.Text);
            btnResultadoPosterior.IsEnabled = true;
            btnResultadoAnterior.IsEnabled = true;
            int index = -1;
            do
            {
                // Offsets are positions in this plain string, not TextPointer offsets. The
                // navigation handlers map them back by walking text runs.
                var range = new TextRange(rtbTextoIndexado.Document.ContentStart, rtbTextoIndexado.Document.ContentEnd);
                // Searching from index + 1 also finds overlapping matches: "aa" in "aaa" yields
                // offsets 0 and 1. The text is lowercased but PalavraChaveBusca is used as stored,
                // so a key with capitals matches nothing.
                index = range.Text.ToLower().IndexOf(PalavraChaveBusca, index + 1);
                if (index != -1 && indicesOcorrencias.Contains(index) == false)
                {
                    indicesOcorrencias.Add(index);
                    IndexDaKeyDaListaItensBusca = 0;
                }
            } while (index != -1);

            // With no match, the counter is hidden and both navigation buttons are disabled, so
            // the next/previous handlers are not reached with an empty list from the UI.
            if (indicesOcorrencias.Count == 0)
            {
                tbOcorrencias.Visibility = Visibility.Hidden;
                btnResultadoAnterior.IsEnabled = false;
                btnResultadoPosterior.IsEnabled = false;
                CbMessageBox.Show(Lang.Message("A_pesquisa_nao_retornou_nenhum_resultado"));
                return;
            }
            tbOcorrencias.Visibility = Visibility.Visible;
            // btnResultadoAnterior_Click reads this "*" to jump to the last occurrence on its
            // first click.
            tbOcorrencias.Text = $"*/{indicesOcorrencias.Count}";

        }

        /// <summary>
        /// Does nothing when JsonParaAnalise is null, empty or whitespace.
        /// </summary>
        private void AnaliseDoJson_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(JsonParaAnalise))
                    return;

                AnaliseInternaDoJsonAmbiente();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void AnaliseInternaDoJsonAmbiente()
        {
            // The window receives the current JSON string when it is constructed. Show is
            // non-modal, so this handler returns at once.
            var telaAnalise = new AnaliseDoJsonDoAmbiente_EA(JsonParaAnalise);
            telaAnalise.Show();
        }

        /// <summary>
        /// This shortcut and btnNovoAmbiente_Executed run the same CriarNovoAmbiente. Like every
        /// handler here, it turns an exception into an error box titled with the localized
        /// Explorador_Arquivos label.
        /// </summary>
        private void AtalhoNovoAmbiente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CriarNovoAmbiente();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// AbrirAmbiente runs on a thread-pool thread with the current Ambiente. Awaiting it brings
        /// any exception back to this catch, which keeps it from escaping the async void method.
        /// </summary>
        private async void AtalhoAbrirAmbiente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                await Task.Run(() => AbrirAmbiente(Ambiente));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same Salvar(false) call as btnSalvarAmbiente_Executed; SalvarComo below is likewise
        /// shared with btnSalvarAmbienteComo_Executed.
        /// </summary>
        private void AtalhoSalvarAmbiente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Salvar(false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void AtalhoSalvarAmbienteComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SalvarComo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void AtalhoAdicionarColecao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AdicionarColecao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void AtalhoResumoProcessamento_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ResumoDoProcessamento();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnNovoAmbiente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CriarNovoAmbiente();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens in the background just as AtalhoAbrirAmbiente_Executed does, so AbrirAmbiente must
        /// be callable off the UI thread.
        /// </summary>
        private async void btnAbrirAmbiente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                await Task.Run(() => AbrirAmbiente(Ambiente));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarAmbiente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Salvar(false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSalvarAmbienteComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SalvarComo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnResumoProcessamento_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ResumoDoProcessamento();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBuscar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BuscarTextoNoItemSelecionado();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Moves to the next plain-text occurrence. It refreshes the offset list, redraws the
        /// document, shows "k/N", highlights the match in yellow and scrolls to it. On exit,
        /// IndexDaKeyDaListaItensBusca holds the zero-based index to show on the next click.
        /// </summary>
        private void btnResultadoPosterior_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var range = new TextRange(rtbTextoIndexado.Document.ContentStart, rtbTextoIndexado.Document.ContentEnd);
                var texto = range.Text;

                int index = -1;
                do
                {
                    // Adds offsets found since the last search. Existing ones keep their place, so
                    // new offsets are appended at the end rather than inserted in text order.
                    index = texto.ToLower().IndexOf(PalavraChaveBusca, index + 1);
                    if (index != -1 && indicesOcorrencias.Contains(index) == false)
                    {
                        indicesOcorrencias.Add(index);
                        IndexDaKeyDaListaItensBusca = 0;
                    }
                } while (index != -1);

                // Replacing the FlowDocument with one paragraph of the same text drops the
                // previous yellow background, so only one match is highlighted at a time.
                rtbTextoIndexado.Document = new FlowDocument();
                RichTextBoxHelper.InserirParagrafo(rtbTextoIndexado, texto, 7);

                TextPointer start = rtbTextoIndexado.Document.ContentStart;

                // Wraps past the end. With N = 3, the fourth click finds the cursor at 3, resets
                // it to 0 and shows 1/3.
                if (indicesOcorrencias.Count - 1 < IndexDaKeyDaListaItensBusca)
                {
                    IndexDaKeyDaListaItensBusca = 0;
                }
                else if (IndexDaKeyDaListaItensBusca < 0)
                {
                    IndexDaKeyDaListaItensBusca = indicesOcorrencias.Count - 1;
                }
                // With an empty list this indexing throws, and the catch shows the message.
                var wordIndex = indicesOcorrencias[IndexDaKeyDaListaItensBusca];
                tbOcorrencias.Text = $"{IndexDaKeyDaListaItensBusca + 1}/{indicesOcorrencias.Count}";
                // After showing k/N, the cursor becomes k, the zero-based index of the following
                // occurrence.
                if (indicesOcorrencias.Count != 0)
                    IndexDaKeyDaListaItensBusca++;

                var linha = 0;

                // Converts the plain-text offset to a TextPointer. Only characters inside text
                // runs are counted, while element boundaries are stepped over with
                // GetNextContextPosition. Example: for offset 12 in a paragraph whose run is
                // "Hello world, foo", the pointer passes the element starts, then moves min(12,
                // 16) = 12 characters.
                while (start != null && linha < wordIndex)
                {
                    if (start.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                    {
                        var runText = start.GetTextInRun(LogicalDirection.Forward);
                        int charsToMove = Math.Min(wordIndex - linha, runText.Length);
                        if (charsToMove > 0)
                        {
                            start = start.GetPositionAtOffset(charsToMove, LogicalDirection.Forward);
                            linha += charsToMove;
                        }
                    }
                    else
                    {
                        start = start.GetNextContextPosition(LogicalDirection.Forward);
                    }
                }
                if (start != null)
                {
                    // The highlight length comes from the search box text, while the offsets come
                    // from PalavraChaveBusca. The two lengths must agree for the whole match to be
                    // covered.
                    TextPointer end = start.GetPositionAtOffset(tbPesquisaTextoIndexadoIndividual.Text.Length);
                    TextRange wordRange = new TextRange(start, end);
                    wordRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));


                    // The top of the match's first character rectangle becomes the vertical offset
                    // of svTextoIndexado.
                    double posicaoBusca = start.GetCharacterRect(LogicalDirection.Forward).Top;



                    svTextoIndexado.ScrollToVerticalOffset(posicaoBusca);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Moves to the previous plain-text occurrence, using the same refresh, redraw, highlight
        /// and scroll steps as btnResultadoPosterior_Click. Here the position is read back from the
        /// counter text rather than taken from the cursor.
        /// </summary>
        private void btnResultadoAnterior_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var range = new TextRange(rtbTextoIndexado.Document.ContentStart, rtbTextoIndexado.Document.ContentEnd);
                var texto = range.Text;

                int index = -1;
                do
                {
                    index = texto.ToLower().IndexOf(PalavraChaveBusca, index + 1);
                    if (index != -1 && indicesOcorrencias.Contains(index) == false)
                    {
                        indicesOcorrencias.Add(index);
                        // A newly found offset moves the cursor to the end of the list, where that
                        // offset was appended.
                        IndexDaKeyDaListaItensBusca = indicesOcorrencias.Count - 1;
                    }
                } while (index != -1);

                rtbTextoIndexado.Document = new FlowDocument();
                RichTextBoxHelper.InserirParagrafo(rtbTextoIndexado, texto, 7);

                TextPointer start = rtbTextoIndexado.Document.ContentStart;

                if (indicesOcorrencias.Count - 1 < IndexDaKeyDaListaItensBusca)
                {
                    IndexDaKeyDaListaItensBusca = 0;
                }
                else if (IndexDaKeyDaListaItensBusca < 0)
                {
                    IndexDaKeyDaListaItensBusca = indicesOcorrencias.Count - 1;
                }

                int wordIndex;

                if (tbOcorrencias.Text.Contains("*"))
                {
                    tbOcorrencias.Text = $"{indicesOcorrencias.Count}/{indicesOcorrencias.Count}";
                    IndexDaKeyDaListaItensBusca = indicesOcorrencias.Count;
                    wordIndex = indicesOcorrencias[IndexDaKeyDaListaItensBusca -1];
                    IndexDaKeyDaListaItensBusca--;

                }
                else
                {
                    // Reads k from "k/N" and steps to the previous occurrence, at zero-based index
                    // k - 2, wrapping from the first to the last. Example: "1/3" gives -1, plus 3
                    // = 2, so 3/3 is shown and list[2] highlighted; "3/3" gives 1 and shows 2/3. A
                    // counter not in this form makes int.Parse throw, which the catch reports.
                    IndexDaKeyDaListaItensBusca = int.Parse(tbOcorrencias.Text.Split('/')[0]) - 2;
                    if (IndexDaKeyDaListaItensBusca < 0)
                        IndexDaKeyDaListaItensBusca += indicesOcorrencias.Count;
                    tbOcorrencias.Text = $"{IndexDaKeyDaListaItensBusca + 1}/{indicesOcorrencias.Count}";
                    wordIndex = indicesOcorrencias[IndexDaKeyDaListaItensBusca];
                }
                IndexDaKeyDaListaItensBusca--;

                var linha = 0;

                // Maps the text offset to a TextPointer run by run, the same way as
                // btnResultadoPosterior_Click.
                while (start != null && linha < wordIndex)
                {
                    if (start.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                    {
                        var runText = start.GetTextInRun(LogicalDirection.Forward);
                        int charsToMove = Math.Min(wordIndex - linha, runText.Length);
                        if (charsToMove > 0)
                        {
                            start = start.GetPositionAtOffset(charsToMove, LogicalDirection.Forward);
                            linha += charsToMove;
                        }
                    }
                    else
                    {
                        start = start.GetNextContextPosition(LogicalDirection.Forward);
                    }
                }
                if (start != null)
                {
                    TextPointer end = start.GetPositionAtOffset(tbPesquisaTextoIndexadoIndividual.Text.Length);
                    TextRange wordRange = new TextRange(start, end);
                    wordRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));


                    double posicaoBusca = start.GetCharacterRect(LogicalDirection.Forward).Top;



                    svTextoIndexado.ScrollToVerticalOffset(posicaoBusca);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Moves to the next regex match in rtbTextoIndexadoRegex, with
        /// IndexDaKeyDaListaItensBuscaRegex as the cursor. indicesOcorrenciasRegex gives each match
        /// start, and IndexStartEIndexEndRegex maps that start to its end offset.
        /// </summary>
        private void btnResultadoPosteriorRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var range = new TextRange(rtbTextoIndexadoRegex.Document.ContentStart, rtbTextoIndexadoRegex.Document.ContentEnd);
                var texto = range.Text;
                // Clears formatting across the whole regex document instead of rebuilding it,
                // which removes the previous highlight before the new one is applied.
                range.ClearAllProperties();

                // The cursor is advanced before use and wraps to 0 past the last match, so a step
                // continues from its current value.
                IndexDaKeyDaListaItensBuscaRegex++;
                if (indicesOcorrenciasRegex.Count - 1 < IndexDaKeyDaListaItensBuscaRegex)
                {
                    IndexDaKeyDaListaItensBuscaRegex = 0;
                }
                else if (IndexDaKeyDaListaItensBusca < 0)
                {
                    IndexDaKeyDaListaItensBuscaRegex = indicesOcorrenciasRegex.Count - 1;
                }

                TextPointer start = rtbTextoIndexadoRegex.Document.ContentStart;
                
                if (start != null)
                {
                    // An empty match list makes this indexing throw, which ends in the error box.
                    var indiceOcorrencia = indicesOcorrenciasRegex[IndexDaKeyDaListaItensBuscaRegex];
                    tbOcorrenciasRegex.Text = $"{IndexDaKeyDaListaItensBuscaRegex + 1}/{indicesOcorrenciasRegex.Count}";



                    if (indicesOcorrenciasRegex.Count != 0)
                        IndexDaKeyDaListaItensBusca++;
                    // Takes the key equal to the match start, so that
                    // IndexStartEIndexEndRegex[key] supplies the match end.
                    var key = IndexStartEIndexEndRegex.Keys.FirstOrDefault(x => x == indiceOcorrencia);
                    start = rtbTextoIndexadoRegex.Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
                    // Both offsets count from the first insertion position and are reduced by 4
                    // symbols for each step of the cursor. Example: with the cursor at 2, a match
                    // stored as 100 to 105 is highlighted from offset 92 to 97.
                    start = start.GetPositionAtOffset(key - (4 * IndexDaKeyDaListaItensBuscaRegex));
                    var endPosition = rtbTextoIndexadoRegex.Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
                    endPosition = endPosition.GetPositionAtOffset(IndexStartEIndexEndRegex[key] - (4 * IndexDaKeyDaListaItensBuscaRegex));
                    var textSelectedRange = new TextRange(start, endPosition);
                    textSelectedRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));


                }
                
                double posicaoBusca = start.GetCharacterRect(LogicalDirection.Forward).Top;
                   
                // Scrolls svTextoIndexadoRegex to the top of the highlighted match's first
                // character.
                svTextoIndexadoRegex.ScrollToVerticalOffset(posicaoBusca);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Moves to the previous regex match, using the same clearing, offset arithmetic and scroll
        /// as btnResultadoPosteriorRegex_Click.
        /// </summary>
        private void btnResultadoAnteriorRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var range = new TextRange(rtbTextoIndexadoRegex.Document.ContentStart, rtbTextoIndexadoRegex.Document.ContentEnd);
                var texto = range.Text;
                range.ClearAllProperties();

                IndexDaKeyDaListaItensBuscaRegex--;

                // Below 0 wraps to the last match and beyond the end clamps to the last. With N =
                // 3, a cursor of 0 becomes 2 after the decrement.
                if (IndexDaKeyDaListaItensBuscaRegex < 0)
                {
                    IndexDaKeyDaListaItensBuscaRegex = indicesOcorrenciasRegex.Count - 1;
                }
                else if (IndexDaKeyDaListaItensBuscaRegex >= indicesOcorrenciasRegex.Count)
                {
                    IndexDaKeyDaListaItensBuscaRegex = indicesOcorrenciasRegex.Count - 1;
                }

                TextPointer start = rtbTextoIndexadoRegex.Document.ContentStart;

                int indiceOcorrencia = indicesOcorrenciasRegex[IndexDaKeyDaListaItensBuscaRegex];

                // The branch depends on the plain-search counter tbOcorrencias. While it shows
                // "*", the regex label is written from the decremented cursor, but the last match
                // is used and the cursor ends at N - 1.
                if (tbOcorrencias.Text.Contains("*"))
                {
                    tbOcorrenciasRegex.Text = $"{IndexDaKeyDaListaItensBuscaRegex + 1}/{indicesOcorrenciasRegex.Count}";
                    IndexDaKeyDaListaItensBuscaRegex = indicesOcorrenciasRegex.Count;
                    indiceOcorrencia = indicesOcorrenciasRegex[IndexDaKeyDaListaItensBuscaRegex-1];
                    IndexDaKeyDaListaItensBuscaRegex--;

                }
                else
                {
                    // Otherwise the label and the match both follow the decremented cursor.
                    tbOcorrenciasRegex.Text = $"{IndexDaKeyDaListaItensBuscaRegex + 1}/{indicesOcorrenciasRegex.Count}";
                    indiceOcorrencia = indicesOcorrenciasRegex[IndexDaKeyDaListaItensBuscaRegex];
                }
                IndexDaKeyDaListaItensBusca--;
                 
                if (start != null)
                {
                    var key = IndexStartEIndexEndRegex.Keys.FirstOrDefault(x => x == indiceOcorrencia);
                    start = rtbTextoIndexadoRegex.Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
                    // The 4-symbol shift uses the cursor as left by the branch above, so in the
                    // "*" case it is computed for the last match.
                    start = start.GetPositionAtOffset(key - (4 * IndexDaKeyDaListaItensBuscaRegex));
                    var endPosition = rtbTextoIndexadoRegex.Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
                    endPosition = endPosition.GetPositionAtOffset(IndexStartEIndexEndRegex[key] - (4 * IndexDaKeyDaListaItensBuscaRegex));
                    var textSelectedRange = new TextRange(start, endPosition);
                    textSelectedRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));


                }

                double posicaoBusca = start.GetCharacterRect(LogicalDirection.Forward).Top;

                svTextoIndexadoRegex.ScrollToVerticalOffset(posicaoBusca);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void AdicionarLigacoes_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Only repeats the highlighting, leaving the offset list, cursor, counter and buttons as
        /// they were, unlike btnBuscar_Click.
        /// </summary>
        private void btnBuscar_TouchEnter(object sender, TouchEventArgs e)
        {
            try
            {
                DestacarPalavraNoTextoIndexado(tbPesquisaTextoIndexadoIndividual.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBuscarRegex_TouchEnter(object sender, TouchEventArgs e)
        {

            try
            {
                indicesOcorrenciasRegex.Clear();
                IndexDaKeyDaListaItensBusca = 0;

                // Nothing else in this method adds to indicesOcorrenciasRegex, so the count shown
                // below is whatever this call leaves in it.
                DestacarPalavraNoTextoIndexadoRegex(tbPesquisaTextoIndexadoRegex.Text);

                int index = -1;
                // This loop scans the plain-text box for PalavraChaveBusca and fills
                // indicesOcorrencias, the plain-search list.
                do
                {
                    var range = new TextRange(rtbTextoIndexado.Document.ContentStart, rtbTextoIndexado.Document.ContentEnd);
                    index = range.Text.ToLower().IndexOf(PalavraChaveBusca, index + 1);
                    if (index != -1 && indicesOcorrencias.Contains(index) == false)
                    {
                        indicesOcorrencias.Add(index);
                        IndexDaKeyDaListaItensBusca = 0;
                    }
                } while (index != -1);
                tbOcorrenciasRegex.Text = $"*/{indicesOcorrenciasRegex.Count}";
                tbOcorrenciasRegex.Visibility = Visibility.Visible;
                // Enables the plain-search next and previous buttons.
                btnResultadoAnterior.IsEnabled = true;
                btnResultadoPosterior.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
