/*
 * Decides whether a batch of entities may be deleted by asking the business layer which of their
 * database IDs are restricted for the logged-in user, then warning about any restricted entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise;

internal static class AnaliseHelper
{
    internal static bool ValidarExclusaoDeEntidades(List<Entidade> entidades)
    {
        var idsParaNaoRemover = EntidadeBO.GetIDSRestritosParaExclusao(entidades.Select(ent => ent.IdBanco), App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
        // With no restricted IDs, the whole batch may be deleted. A single restricted ID refuses
        // the entire batch, and only the restricted entities are listed in the warning.
        if (!idsParaNaoRemover.Any()) { return true; }
        new CbAvisoExclusao(entidades.Where(ent => idsParaNaoRemover.Contains(ent.IdBanco))).ShowDialog();
        return false;
    }
}
