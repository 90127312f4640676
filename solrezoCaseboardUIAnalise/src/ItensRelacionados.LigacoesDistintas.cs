/*
 * Removes duplicate links from a list and returns the rest as a new list. The list is sorted
 * first, so duplicates sit next to each other. One pass then compares each link only with the last
 * link kept of its own kind. Proxy links, which have a non-empty proxy key, match on proxy key and
 * configuration id. Other links match on the entity pair in either order, discriminator hash,
 * model name and configuration id.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados {
        /// <summary>
        /// The result keeps the first link of each run of duplicates, in sorted order, so callers
        /// get the sorted order rather than the order they passed in.
        /// </summary>
        private static List<Ligacao> RetornarLigacoesDistintas(List<Ligacao> ligacoes) {
            // Sorting brings links with the same configuration, key, model name, discriminator
            // hash and entity pair (in either order) next to each other, so the loop below only
            // ever compares each link with the last one kept. ToList gives a new list, so removals
            // never touch the caller's list.
            var listaLigacoesDistintas = ligacoes.OrderBy(lig => lig.GetIdsBasesIntegradas().FirstOrDefault()?.IdConfiguracaoProxy)
                                                    .ThenBy(lig => lig.GetIdsBasesIntegradas().FirstOrDefault()?.ChavePrimariaProxyString)
                                                    .ThenBy(lig => lig.LigacaoModelo.Nome)
                                                    .ThenBy(lig => lig.HashDiscriminadores)
                                                    .ThenBy(lig => string.CompareOrdinal(lig.EntidadeA?.Guid, lig.EntidadeB?.Guid) <= 0 ? lig.EntidadeA?.Guid : lig.EntidadeB?.Guid, StringComparer.Ordinal)
                                                    .ThenBy(lig => string.CompareOrdinal(lig.EntidadeA?.Guid, lig.EntidadeB?.Guid) <= 0 ? lig.EntidadeB?.Guid : lig.EntidadeA?.Guid, StringComparer.Ordinal).ToList();

            // These hold the values of the last link kept. Proxy links and other links each have
            // their own variables, so a link of one kind between two links of the other kind does
            // not break their match.
            string ultConfigProxy = "";
            long ultIdConfigProxy = 0;
            long ultIdConfigProxyLigacao = 0;
            string ultEntidAPrincipal = "";
            string ultEntidBPrincipal = "";
            string ultHashDiscriminadores = "";
            string ultLigModeloNome = "";

            for (int i = 0; i < listaLigacoesDistintas.Count; i++)
            {
                // A link with no integrated base ids skips both checks. It is always kept and
                // leaves all the stored values unchanged.
                if (listaLigacoesDistintas[i].GetIdsBasesIntegradas().Any())
                {
                    string configProxy = listaLigacoesDistintas[i].GetIdsBasesIntegradas().First().ChavePrimariaProxyString;
                    long idConfigProxy = listaLigacoesDistintas[i].GetIdsBasesIntegradas().First().IdConfiguracaoProxy;

                    // Se for uma Ligacao de Proxy, verifica pela Config
                    if (!string.IsNullOrEmpty(listaLigacoesDistintas[i].GetIdsBasesIntegradas().First().ChavePrimariaProxyString))
                    {
                        if (configProxy == ultConfigProxy &&
                            idConfigProxy == ultIdConfigProxy)
                        {
                            // Stepping i back makes the loop look at the same index again, which
                            // now holds the next link. For example, in [P1, P2, N1] with P2 a
                            // duplicate of P1, P2 is removed at index 1, i drops to 0, and the
                            // loop's increment brings it back to 1, where N1 now sits.
                            listaLigacoesDistintas.RemoveAt(i);
                            i--;
                            continue;
                        }
                        else
                        {
                            // Only a kept proxy link updates these, so each proxy link is compared
                            // with the last kept proxy link.
                            ultConfigProxy = configProxy;
                            ultIdConfigProxy = idConfigProxy;
                        }
                    }
                    // Caso contrario, verifica pelas entidades e pela ligacao modelo
                    else
                    {
                        string entidAPrincipal = listaLigacoesDistintas[i].EntidadeA.Guid;
                        string entidBPrincipal = listaLigacoesDistintas[i].EntidadeB.Guid;
                        string hashDiscriminadores = listaLigacoesDistintas[i].HashDiscriminadores;
                        string ligModeloNome = listaLigacoesDistintas[i].LigacaoModelo.Nome;
                        if ((entidAPrincipal == ultEntidAPrincipal && entidBPrincipal == ultEntidBPrincipal) ||           // As entidades podem estar na mesma ordem
                            (entidAPrincipal == ultEntidBPrincipal && entidBPrincipal == ultEntidAPrincipal))              // Ou invertidas
                            {
                            // A matching entity pair is not enough on its own. The hash, model
                            // name and configuration id must also match before the link counts as
                            // a duplicate.
                            if (ultHashDiscriminadores == hashDiscriminadores && ultLigModeloNome == ligModeloNome && idConfigProxy == ultIdConfigProxyLigacao)
                            {
                                listaLigacoesDistintas.RemoveAt(i);
                                i--;
                                continue;
                            }
                        }
                        // This is reached whenever the link is kept, including when its entity
                        // pair matched but the other fields differed. The stored values then
                        // describe that newly kept link.
                        ultEntidAPrincipal = entidAPrincipal;
                        ultEntidBPrincipal = entidBPrincipal;
                        ultHashDiscriminadores = hashDiscriminadores;
                        ultLigModeloNome = ligModeloNome;
                        ultIdConfigProxyLigacao = idConfigProxy;
                    }
                }
            }

            return listaLigacoesDistintas;
        }
    }
}
