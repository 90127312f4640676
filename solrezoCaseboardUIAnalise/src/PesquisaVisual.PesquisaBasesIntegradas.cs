/*
 * Runs the visual search against every integrated base selected for the session and adds the hits
 * to the shared entity and link result lists, or sends them to a file. Each base's configuration
 * is taken from the connection or, if absent, deserialized from its binary file, then validated
 * before any search. Merged entities in the visual search decide the calls to
 * PesquisarBaseIntegrada: none gives one search with all binds, one gives a search per bind of
 * that entity, and more than one shows an error. UI work goes through Dispatcher.Invoke, and
 * cancellation is checked between bases and between bind searches.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Interaction logic for PesquisaVisual.xaml
/// </summary>
public partial class PesquisaVisual: ChromelessWindow
{
    private void PesquisarBasesIntegradas(List<Entidade> entidadesResultadoBusca, List<Ligacao> ligacoesResultadoBusca,
        bool saidaParaArquivo, string nomeArquivo)
    {
        // Sets up the cancellation token with CancelarPesquisa before the loop, so the
        // VerificaCancelamentoDeTarefa checks below can stop the search between steps.
        App.InicializarTokenDeCancelamento(CancelarPesquisa);

        foreach (var conexaoBaseIntegrada in App.ConexoesBasesIntegradas.Where(pro => pro.SelecionadoSessaoCaseboard))
        {
            App.VerificaCancelamentoDeTarefa();
            ConfiguracaoBaseIntegrada configuracaoBaseIntegrada = (ConfiguracaoBaseIntegrada)conexaoBaseIntegrada.ArquivoOriginal;
            if (configuracaoBaseIntegrada == null)
            {
                // Deserialization runs on the UI thread; if it still yields null, the base is
                // skipped without a message.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    configuracaoBaseIntegrada = Serializador.DesserializarConfiguracaoBaseIntegrada(null, conexaoBaseIntegrada.ArquivoBinario);
                });
            }

            if (configuracaoBaseIntegrada != null)
            {
                configuracaoBaseIntegrada.Nome = conexaoBaseIntegrada.NomeArquivo;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    ucProgressBar.SetLabel(Lang.Message("Pesquisando_nas_bases_integradas") + ": " + conexaoBaseIntegrada.NomeArquivo);
                });

                // Name and ID are taken from the connection so results can be tied to the base
                // they came from.
                configuracaoBaseIntegrada.ID = conexaoBaseIntegrada.ID;

                var configuracaoBaseIntegradaBindsCopy = configuracaoBaseIntegrada.binds;

                // A base that fails validation against the visual search is skipped.
                if (ValidarBuscaVisualComConfiguracaoProxy(configuracaoBaseIntegrada))
                {
                    var entidadesBuscaMescladas = BuscarEntidadesMescladasNaBusca();
                    if (entidadesBuscaMescladas.Count == 0)
                    {
                        PesquisarBaseIntegrada(configuracaoBaseIntegrada, configuracaoBaseIntegradaBindsCopy, entidadesResultadoBusca,
                            ligacoesResultadoBusca, saidaParaArquivo, nomeArquivo);
                    }
                    else
                    {
                        if (entidadesBuscaMescladas.Count == 1)
                        {

                            // Example: merged entity G with binds A(G), B(G), C(X) gives two
                            // searches, [C, A] and [C, B], so each search carries only one bind of
                            // G.
                            foreach (var bindEntidadeMesclada in configuracaoBaseIntegradaBindsCopy.Where(bind => bind.ObjetoID == entidadesBuscaMescladas.First().Entidade.Guid).ToList())
                            {
                                App.VerificaCancelamentoDeTarefa();
                                //se houver entidade mesclada na base proxy e no visual, paassar apenas o bind para pesquisar na proxy
                                var novaBusca = new List<BindProxyItem>();
                                novaBusca = configuracaoBaseIntegradaBindsCopy.Where(bind => bind.ObjetoID != bindEntidadeMesclada.ObjetoID).ToList();
                                novaBusca.Add(bindEntidadeMesclada);

                                //chama metodo para pesquisar na base proxy
                                PesquisarBaseIntegrada(configuracaoBaseIntegrada, novaBusca, entidadesResultadoBusca,
                                ligacoesResultadoBusca, saidaParaArquivo, nomeArquivo);
                            }
                        }
                        else
                        {
                            // This runs for each valid selected base, so the error can appear more
                            // than once, and the loop goes on to the next base.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                ucProgressBar.Visibility = Visibility.Collapsed;
                                CbMessageBox.Show(Lang.Message("Ha_mais_de_uma_entidade_mesclada_na_pesquisa_visual"), MessageBoxImagem.Erro);
                            });
                        }
                    }
                }
            }
        }
    }
}
