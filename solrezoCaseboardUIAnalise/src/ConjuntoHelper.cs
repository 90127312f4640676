/*
 * Gives each entity and link its database id by looking it up by its discriminators, then asks the
 * user what to do about any still without one. The user can cancel, ignore them, or run a
 * check-in, and the question repeats while objects remain unresolved. Unresolved objects are then
 * removed from the caller's own lists, and what is left opens in a non-modal
 * AdicionarDadosNoConjunto window.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class ConjuntoHelper
    {
        public static void EnviarDadosParaConjuntos(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            foreach (Entidade entidade in entidades)
            {
                // A match overwrites IdBanco; with no match the object keeps the IdBanco it
                // already had.
                Entidade entidadeEncontrada = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(entidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                if (entidadeEncontrada != null)
                    entidade.IdBanco = entidadeEncontrada.IdBanco;
            }

            foreach (Ligacao ligacao in ligacoes)
            {
                Ligacao ligacaoEncontrada = LigacaoBO.RecuperaPelosDiscriminadores(ligacao, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                if (ligacaoEncontrada != null)
                    ligacao.IdBanco = ligacaoEncontrada.IdBanco;
            }

            // An IdBanco of 0 marks an object with no database record.
            List<Entidade> entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
            List<Ligacao> ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

            bool algumObjetoSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();

            // Ends on cancel, on the ignore option, or once nothing is missing; if the dialog is
            // accepted with neither option checked, it simply opens again.
            while (algumObjetoSemIdBanco)
            {
                OpcoesDeCheckinOjetosSemIdBanco opcoesDeCheckinOjetosSemIdBanco = new OpcoesDeCheckinOjetosSemIdBanco();
                opcoesDeCheckinOjetosSemIdBanco.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (opcoesDeCheckinOjetosSemIdBanco.ShowDialog() == false)
                    algumObjetoSemIdBanco = false;
                else if (opcoesDeCheckinOjetosSemIdBanco.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                    algumObjetoSemIdBanco = false;
                else if (opcoesDeCheckinOjetosSemIdBanco.rbRealizarCheckin.IsChecked == true)
                {
                    // Returning here skips the removal and the final window, so the caller's lists
                    // stay unchanged.
                    if (App.VerificaSeUsuarioEstaLogado() == false)
                        return;

                    Checkin checkin = new Checkin(entidadesSemIdBanco, ligacoesSemIdBanco, Ferramenta.Conjuntos) { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    checkin.Owner = Application.Current.MainWindow;
                    checkin.ShowDialog();

                    // Every link present in the check-in result takes its IdBanco from it, matched
                    // by discriminator hash; other links keep their current value.
                    foreach (Ligacao ligacao in ligacoes)
                        ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;

                    // Both lists are recomputed from the full collections, so whatever the
                    // check-in resolved drops out of the next round.
                    entidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
                    ligacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

                    algumObjetoSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                }

            }

            // These removals change the lists the caller passed in.
            foreach (Entidade entidadeSemIdBanco in entidadesSemIdBanco)
                entidades.Remove(entidadeSemIdBanco);

            foreach (Ligacao ligacaoSemIdBanco in ligacoesSemIdBanco)
                ligacoes.Remove(ligacaoSemIdBanco);

            Window adicionarDadosNoConjunto = new AdicionarDadosNoConjunto(entidades, ligacoes);
            adicionarDadosNoConjunto.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Show does not block, so this method returns while the window is still open.
            adicionarDadosNoConjunto.Show();
        }
    }
}
