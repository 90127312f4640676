/*
 * Builds SQL text for visual searches that filter by sums of semantic attributes against a
 * collaboration database model, and maps found links and entities into the current collaboration
 * model. For a summed link, the link's table is found in the collaboration model by semantic type.
 * Temp-table SQL is put before the caller's instruction, and a filter is put after it. The filter
 * groups link rows by an ordered pair of entity IDs and tests the HAVING SUM conditions. For a
 * summed entity, each board link touching that entity whose type and far-end entity exist in the
 * model gives one segmentation-aware subquery, and every subquery ends with the same HAVING
 * clause. Every comparison value passes through EscaparValorSql, and
 * VerificaLocalizacaoCampoSemantico decides how a link field is written.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisual : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region Funções de Colaboração        

        // Atualiza os resultados de ligações de modo que estejam no modelo colab atual
        private List<Ligacao> TransformarLigacoesColabNoModeloAtual(List<Ligacao> ligacoesEncontradas, LigacaoModelo ligacaoModelo)
        {
            // The result has the same count and order as the input, one ColabHelper conversion per
            // element; an empty input gives an empty list.
            List<Ligacao> ligacoesEncontradasModeloAtual = new();

            foreach (var lig in ligacoesEncontradas)
            {
                ligacoesEncontradasModeloAtual.Add(ColabHelper.GerarLigacaoResultadoModeloAtual(lig, ligacaoModelo));
            }

            return ligacoesEncontradasModeloAtual;
        }

        // Atualiza os resultados de entidades de modo que estejam no modelo colab atual
        private List<Entidade> TransformarEntidadesColabNoModeloAtual(List<Entidade> entidadesColab, EntidadeModelo entidadeModelo)
        {
            // Same pattern as the link version: one converted entity per input entity, order kept,
            // empty in gives empty out.
            List<Entidade> entidadesColabModeloAtual = new();

            foreach (var ent in entidadesColab)
            {
                entidadesColabModeloAtual.Add(ColabHelper.GerarEntidadeResultadoModeloAtual(ent, entidadeModelo));
            }

            return entidadesColabModeloAtual;
        }
        #endregion

        #region Funções para pesquisas padrão Caseboard - Banco de Colaboração

        // Método para gerar condição de soma para ligações semânticas
        private string GerarCondicaoDeSomaParaLigacaoSemantica(
                                                                string schema,
                                                                List<PesquisaVisualCondicao> condicoesDeSoma,
                                                                string instrucaoSQL,
                                                                Modelo modeloColab
                                                                )
        {
            // pegando a possível ligação na consulta das condições
            var ligacaoConsultada =
                modeloColab.Ligacoes.
                    FirstOrDefault(lig => lig.TipoSemantico == ((Ligacao)condicoesDeSoma.First().Objeto).LigacaoModelo.TipoSemantico);

            // The link type is taken from the first sum condition only, so that condition's Objeto
            // must be a Ligacao. If the collaboration model has no link of that semantic type, the
            // caller's instruction comes back untouched, with no temp table and no filter.
            if (ligacaoConsultada == null)
                return instrucaoSQL;

            // The board link's GUID is used as the SQL alias and as the temp table suffix. The
            // table name comes from the matching collaboration model link.
            var ligacaoConsultadaCB = (Ligacao)condicoesDeSoma.First().Objeto;

            string guidLigacao = ligacaoConsultadaCB.Guid;
            string nomeTabela = ligacaoConsultada.NomeTabelaBanco;

            // This text goes in front of the final result, before the caller's instruction, so the
            // temp table is set up before the filter refers to it.
            string tempTableSQL = GerarTempTableSQL(schema, guidLigacao, nomeTabela);

            // Construir filtro SQL para condições da soma
            string sqlFiltro = "";

            // The database type here comes from the analysis server connection, while the entity
            // method reads ConexaoColab. For a type outside the branches below, no opening text is
            // written.
            var tipoBanco = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;

            // The filter keeps link IDs whose temp-table idsEntidades value is a grouped pair key
            // that passes HAVING. Example: EntidadeAID 7 and EntidadeBID 3 give key "37", and so
            // does the reverse direction, so both directions of one entity pair fall into one
            // group.
            if (tipoBanco == BancoDeDados.SqlServer || tipoBanco == BancoDeDados.SQLite)
            {
                sqlFiltro = $"\"{guidLigacao}\".ID IN (";
                sqlFiltro += $"SELECT DISTINCT idLigacao FROM TempTable{guidLigacao} ";

                sqlFiltro += "WHERE idsEntidades IN (";
                sqlFiltro += "SELECT idagrupado FROM (";

                // Instrução onde a menor ID da entidade vem primeiro obrigatoriamente
                sqlFiltro += "SELECT CASE WHEN cbLigacoes.EntidadeAID < cbLigacoes.EntidadeBID THEN (CAST(cbLigacoes.EntidadeAID AS VARCHAR) || CAST(cbLigacoes.EntidadeBID AS VARCHAR)) ";
                sqlFiltro += "ELSE (CAST(cbLigacoes.EntidadeBID AS VARCHAR) || CAST(cbLigacoes.EntidadeAID AS VARCHAR)) ";
                sqlFiltro += "END AS \"idagrupado\", ";
            }
            else if (tipoBanco == BancoDeDados.Oracle)
            {
                // Same structure as the branch above. The temp table name carries a '#' prefix and
                // the two IDs are joined with '+'.
                sqlFiltro = $"\"{guidLigacao}\".ID IN (";
                sqlFiltro += $"SELECT DISTINCT idLigacao FROM #TempTable{guidLigacao} ";

                sqlFiltro += "WHERE idsEntidades IN (";
                sqlFiltro += "SELECT idAgrupado FROM (";

                // Instrução onde a menor ID da entidade vem primeiro obrigatoriamente
                sqlFiltro += "SELECT CASE WHEN cbLigacoes.EntidadeAID < cbLigacoes.EntidadeBID THEN (CAST(cbLigacoes.EntidadeAID AS VARCHAR) + CAST(cbLigacoes.EntidadeBID AS VARCHAR)) ";
                sqlFiltro += "ELSE (CAST(cbLigacoes.EntidadeBID AS VARCHAR) + CAST(cbLigacoes.EntidadeAID AS VARCHAR)) ";
                sqlFiltro += "END AS \"IdAgrupado\", ";
            }
            else if (tipoBanco == BancoDeDados.MySQL || tipoBanco == BancoDeDados.Postgre)
            {
                sqlFiltro = $"\"{guidLigacao}\".ID IN (";
                sqlFiltro += $"SELECT DISTINCT idLigacao FROM #TempTable{guidLigacao} ";

                sqlFiltro += "WHERE idsEntidades IN (";
                sqlFiltro += "SELECT idAgrupado FROM (";

                // Instrução onde a menor ID da entidade vem primeiro obrigatoriamente
                sqlFiltro += "SELECT CASE WHEN cbLigacoes.EntidadeAID < cbLigacoes.EntidadeBID THEN (CAST(cbLigacoes.EntidadeAID AS VARCHAR) + CAST(cbLigacoes.EntidadeBID AS VARCHAR)) ";
                sqlFiltro += "ELSE (CAST(cbLigacoes.EntidadeBID AS VARCHAR) + CAST(cbLigacoes.EntidadeAID AS VARCHAR)) ";
                sqlFiltro += "END AS \"IdAgrupado\", ";
            }

            // Each semantic field is projected only once, even when several sum conditions use it.
            // Example: Valor > 10 and Valor < 100 give one "Valor" column but two HAVING terms.
            List<string> condicoesCriadas = new List<string>();

            foreach (var condicao in condicoesDeSoma)
            {
                // Both lookups run per condition. A condition whose field name comes back empty
                // adds no column here and no HAVING term below.
                string nomeCampoSemanticoCondicao = GetNomeCampoSemanticoCondicao(condicao, modeloColab);
                string verificaLocalizacao = VerificaLocalizacaoCampoSemantico(condicao, modeloColab);

                if (!String.IsNullOrEmpty(nomeCampoSemanticoCondicao))
                {
                    if (!condicoesCriadas.Contains(nomeCampoSemanticoCondicao))
                    {
                        condicoesCriadas.Add(nomeCampoSemanticoCondicao);

                        // A comma is written only before a column that follows another written column.
                        if (condicoesCriadas.Count > 1)
                        {
                            sqlFiltro += ", ";
                        }

                        // "Schema" marks an attribute of the collaboration link model, read
                        // through the link alias. "Padrão" marks a default attribute, written
                        // unqualified. An empty location writes no column text for this name.
                        if (verificaLocalizacao == "Schema")
                        {
                            sqlFiltro += $"\"{guidLigacao}\"." + nomeCampoSemanticoCondicao + " AS \"" + nomeCampoSemanticoCondicao + "\"";
                        }
                        else if (verificaLocalizacao == "Padrão")
                        {
                            sqlFiltro += nomeCampoSemanticoCondicao + " AS \"" + nomeCampoSemanticoCondicao + "\"";
                        }
                    }
                }
            }

            // Juntar ligações que atendem à condição da soma
            sqlFiltro += $"FROM cbLigacoes ";
            // The inner select reads cbLigacoes joined by ID to the link type's table under the
            // board link alias. It is limited to rows whose NomeTabela names that table, so only
            // links of this type are grouped.
            sqlFiltro +=
                $"INNER JOIN {ligacaoConsultada.NomeTabelaBanco} \"{guidLigacao}\" " +
                $"ON cbLigacoes.ID = \"{guidLigacao}\".ID ";
            sqlFiltro += $"WHERE cbLigacoes.NomeTabela = '{ligacaoConsultada.NomeTabelaBanco}' ";
            // Grouping by the pair key makes each SUM total one attribute over every link between
            // the same two entities.
            sqlFiltro += ") AS \"agrupamento\" ";
            sqlFiltro += "GROUP BY idAgrupado ";

            // Set by the first condition that has a field name, so a leading condition with an
            // empty name doesn't make the next one start with a connector.
            bool havingEscrito = false;

            foreach (var condicao in condicoesDeSoma)
            {
                string nomeCampoSemanticoCondicao = GetNomeCampoSemanticoCondicao(condicao, modeloColab);

                if (!String.IsNullOrEmpty(nomeCampoSemanticoCondicao))
                {
                    var eouMinusculo = condicao.EOu?.ToLower();

                    // Only the first condition with a field name opens HAVING; every later one is
                    // joined with AND unless EOu reads "ou"/"or", and an empty EOu counts as AND.
                    if (!havingEscrito)
                        sqlFiltro += $"HAVING " + condicao.AbreParenteses + $"SUM(\"{nomeCampoSemanticoCondicao}\") ";
                    else if (string.IsNullOrEmpty(eouMinusculo) || eouMinusculo == "e" || eouMinusculo == "and")
                        sqlFiltro += " AND " + condicao.AbreParenteses + $"SUM(\"{nomeCampoSemanticoCondicao}\") ";
                    else if (eouMinusculo == "ou" || eouMinusculo == "or")
                        sqlFiltro += " OR " + condicao.AbreParenteses + $"SUM(\"{nomeCampoSemanticoCondicao}\") ";

                    havingEscrito = true;

                    // Every value is written as a quoted string literal after quote escaping.
                    // Entre uses Valor1 and Valor2 as an inclusive BETWEEN range. An operator not
                    // listed here leaves only the SUM text.
                    switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
                    {
                        case OperadorPesquisa.DiferenteDe:
                            sqlFiltro += "<> '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.Entre:
                            sqlFiltro += "BETWEEN '" + EscaparValorSql(condicao.Valor1) + "' AND '" + EscaparValorSql(condicao.Valor2) + "'";
                            break;
                        case OperadorPesquisa.IgualA:
                            sqlFiltro += "= '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.MaiorQue:
                            sqlFiltro += "> '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.MenorQue:
                            sqlFiltro += "< '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.MaiorOuIgualA:
                            sqlFiltro += ">= '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.MenorOuIgualA:
                            sqlFiltro += "<= '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                    }

                    // AbreParenteses and FechaParenteses let the user group terms. Example: "(" on
                    // the first condition and ")" on the second give HAVING (SUM("a") > '1' OR
                    // SUM("b") < '5').
                    sqlFiltro += condicao.FechaParenteses;

                    // The closing text is written only when the last condition in the list is the
                    // current one. The two parentheses close "IN (SELECT idagrupado" and the outer
                    // "ID IN (". Only SqlServer also gets a semicolon.
                    if (condicoesDeSoma.Last() == condicao)
                    {
                        if (tipoBanco == BancoDeDados.SqlServer)
                        {
                            sqlFiltro += ")); ";
                        }
                        else if (tipoBanco == BancoDeDados.Oracle)
                        {
                            sqlFiltro += ")) ";
                        }
                        else if (tipoBanco == BancoDeDados.MySQL || tipoBanco == BancoDeDados.Postgre)
                        {
                            sqlFiltro += ")) ";
                        }
                    }
                }
            }

            // Order matters: temp table SQL, then the caller's instruction, then the filter. The
            // filter begins with a bare predicate, so instrucaoSQL must end where a predicate can
            // follow.
            return tempTableSQL + instrucaoSQL + sqlFiltro;
        }

        /// <summary>
        /// Returns "Schema" when the object's type in the collaboration model has an attribute with
        /// the condition's SemanticaAtributo. Otherwise it returns "Padrão" when the default
        /// attribute list has the condition's attribute name, and otherwise an empty string. The
        /// schema check runs first, so a semantic match wins over a default attribute with the same
        /// name.
        /// </summary>
        private string VerificaLocalizacaoCampoSemantico(PesquisaVisualCondicao condicao, Modelo modeloColab)
        {
            if (condicao.Objeto is Entidade)
            {

                var entidadeModelo = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == ((Entidade)condicao.Objeto).EntidadeModelo.TipoSemantico);
                // An entity type that isn't in the collaboration model gives an empty location, so
                // its field is not projected.
                if (entidadeModelo == null)
                {
                    return string.Empty;
                }

                if (entidadeModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == condicao.SemanticaAtributo) != null)
                {
                    return "Schema";
                }

                // Default attributes are matched by Nome, not by semantic type.
                if (AtributoHelper.GetAtributosPadraoEntidade(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome) != null)
                {
                    return "Padrão";
                }

                return string.Empty;
            }
            else if (condicao.Objeto is Ligacao)
            {
                // Same checks as the entity branch, made against the collaboration link model and
                // the default link attributes.
                var ligacaoModelo = modeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ((Ligacao)condicao.Objeto).LigacaoModelo.TipoSemantico);
                if (ligacaoModelo == null)
                {
                    return string.Empty;
                }

                if (ligacaoModelo.Atributos.FirstOrDefault(atr => atr.TipoSemantico == condicao.SemanticaAtributo) != null)
                {
                    return "Schema";
                }

                if (AtributoHelper.GetAtributosPadraoLigacao(true).FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome) != null)
                {
                    return "Padrão";
                }

                return string.Empty;
            }
            else
            {
                // An object that is neither an Entidade nor a Ligacao is always treated as
                // "Schema", so its field is read through the link alias.
                return "Schema";
            }
        }

        // Método para gerar condição para somar condições de entidades semânticas
        private string GerarCondicaoDeSomaParaEntidadeSemantica(
                                                                List<PesquisaVisualCondicao> condicoesDeSoma,
                                                                List<PesquisaVisualCondicao> condicoesDeCampo,
                                                                Modelo modeloColab
                                                                )
        {
            // Construir filtro SQL para condições da soma
            string sqlFiltro = "";

            // Unlike the link method, the database type here is read from ConexaoColab.
            var banco = App.ConfiguracaoCaseboard.ConexaoColab.Tipo;

            // The summed entity is the first sum condition's object, so that object must be an
            // Entidade. If its semantic type is not in the collaboration model, the caller gets an
            // empty filter.
            var entidadeComSoma = (Entidade)condicoesDeSoma.First().Objeto;

            if (modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidadeComSoma.EntidadeModelo.TipoSemantico) == null)
            {
                return string.Empty;
            }

            // Every link drawn on the board that touches the summed entity gives one candidate
            // subquery. Each pass starts sqlFiltro anew and keeps the usable link's subquery in
            // subconsultasPorLigacao, so every usable link is in the result.
            var qtdLigacoesEntidade = Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.EntidadeA.Guid == entidadeComSoma.Guid || lig.Ligacao.EntidadeB.Guid == entidadeComSoma.Guid).Select(lig => lig.Ligacao).ToList();

            // The summed entity's GUID aliases its table in every subquery. The shared HAVING
            // clause sums "guid".campo, so values are totalled over the summed-entity rows reached
            // for each linked entity.
            var guid = entidadeComSoma.Guid;
            var subconsultasPorLigacao = new List<string>();
            foreach (var ligacaoEntidadeComSoma in qtdLigacoesEntidade)
            {
                // A board link is left out if its type, or below the type of its far-end entity,
                // has no counterpart in the collaboration model; then no subquery is written for
                // it.
                var ligacaoModelo = modeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ligacaoEntidadeComSoma.LigacaoModelo.TipoSemantico);
                if (ligacaoModelo == null)
                {
                    continue;
                }

                Entidade entidadeLigada;

                // Takes the other end of the link. For a self-link, where both ends are the summed
                // entity, EntidadeB is taken.
                if (ligacaoEntidadeComSoma.EntidadeA.Guid == entidadeComSoma.Guid)
                {
                    entidadeLigada = ligacaoEntidadeComSoma.EntidadeB;
                }
                else
                {
                    entidadeLigada = ligacaoEntidadeComSoma.EntidadeA;
                }

                var entidadeLigadaModelo = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidadeLigada.EntidadeModelo.TipoSemantico);
                if (entidadeLigadaModelo == null)
                {
                    continue;
                }

                string guidEntidade = entidadeLigada.Guid;
                string guidLigacao = ligacaoEntidadeComSoma.Guid;
                // The user's groups are joined with commas and placed inside every IN (...) list
                // of the segmentation rules.
                string podeGrupos = string.Join(",", App.UsuarioLogado.GruposUsuarioPertence);

                // Each subquery returns the IDs of linked entities. The summed entity's table is
                // joined to cbLigacoes rows where it is either end, then to the linked entity's
                // table where that entity is either end.
                sqlFiltro = $"\"{guidEntidade}\".ID IN (SELECT DISTINCT \"{guidEntidade}\".ID ";
                sqlFiltro += $"FROM {entidadeComSoma.EntidadeModelo.NomeTabelaBanco} \"{guid}\" ";
                sqlFiltro += $"INNER JOIN cbLigacoes \"{guidLigacao}\" ON (\"{guid}\".ID = \"{guidLigacao}\".EntidadeAID OR \"{guid}\".ID = \"{guidLigacao}\".EntidadeBID) ";
                sqlFiltro += $"INNER JOIN {entidadeLigadaModelo.NomeTabelaBanco} \"{guidEntidade}\" ON (\"{guidEntidade}\".ID = \"{guidLigacao}\".EntidadeAID OR \"{guidEntidade}\".ID = \"{guidLigacao}\".EntidadeBID) ";
                // The LEFT JOINs keep rows with no segmentation row, which then pass through the
                // "grupoID IS NULL" branches.
                sqlFiltro += $"LEFT JOIN cbsegmentacaoentidade ON cbSegmentacaoEntidade.entidadeID = \"{guidEntidade}\".ID ";
                sqlFiltro += $"LEFT JOIN cbSegmentacaoLigacao ON cbSegmentacaoLigacao.ligacaoID = \"{guidLigacao}\".ID ";
                // A row is visible if its segmentation marks it viewable for one of the user's
                // groups, it has no segmentation, or it belongs to a group the user is outside.
                // The same rule is applied to entity and link. An entity marked not viewable for
                // one of the user's groups is left out even if it is segmented for another group.
                sqlFiltro += $"WHERE ((cbsegmentacaoentidade.grupoID IN ({podeGrupos}) AND cbsegmentacaoentidade.naoVisualizar = '0') ";
                sqlFiltro += $"OR cbsegmentacaoentidade.grupoID IS NULL ";
                sqlFiltro += $"OR cbsegmentacaoentidade.grupoID NOT IN ({podeGrupos})) ";
                sqlFiltro += $"AND NOT EXISTS (SELECT 1 FROM cbSegmentacaoEntidade segEntRestrita WHERE segEntRestrita.entidadeID = \"{guidEntidade}\".ID AND segEntRestrita.grupoID IN ({podeGrupos}) AND segEntRestrita.naoVisualizar <> '0') ";
                sqlFiltro += $"AND ((cbSegmentacaoLigacao.grupoID IN ({podeGrupos}) AND cbSegmentacaoLigacao.naoVisualizar = '0') ";
                sqlFiltro += $"OR cbSegmentacaoLigacao.grupoID IS NULL ";
                sqlFiltro += $"OR cbSegmentacaoLigacao.grupoID NOT IN ({podeGrupos})) ";

                // Both branches write the same text, so every group of field conditions is added
                // as " AND ( ... )".
                bool first = true;

                // Field conditions are grouped by their object's GUID. Inside a group they are
                // joined by their EOu values, and groups are joined with AND. Example: Nome = 'a'
                // OR Nome = 'b' on one entity and a condition on one link give AND (... OR ...)
                // AND (...).
                foreach (var condicoesGroup in condicoesDeCampo.GroupBy(cond => ((Objeto)cond.Objeto).Guid))
                {
                    if (first)
                    {
                        sqlFiltro += $" AND ( ";
                        first = false;
                    }
                    else
                    {
                        sqlFiltro += $" AND ( ";
                    }

                    bool primeiro = true;

                    foreach (var condicao in condicoesGroup)
                    {
                        // Determinar se é uma condição 'e' ou 'ou'
                        var eouMinusculo = condicao.EOu?.ToLower();

                        // The first condition in each group opens it without a connector, so its
                        // EOu value is ignored.
                        if (!primeiro)
                        {
                            if (string.IsNullOrEmpty(eouMinusculo) || eouMinusculo == "e" || eouMinusculo == "and")
                                sqlFiltro += " AND ";
                            else if (eouMinusculo == "ou" || eouMinusculo == "or")
                                sqlFiltro += $" OR ";
                        }

                        // The condition text itself comes from GerarCondicaoParaObjetosSemanticos
                        // and is added as returned.
                        sqlFiltro += GerarCondicaoParaObjetosSemanticos(condicao, modeloColab);
                        primeiro = false;
                    }

                    sqlFiltro += $" ) ";
                }

                // Agrupar por entidade vinculada para que a soma seja aplicada corretamente
                sqlFiltro += $"GROUP BY \"{guidEntidade}\".ID ";
                // The subquery is kept still open; the HAVING clause and the closing parenthesis
                // are added after the loop.
                subconsultasPorLigacao.Add(sqlFiltro);
            }
            // Cleared so that the HAVING text below is built from nothing and not on top of the
            // last subquery.
            sqlFiltro = "";


            // HAVING is built once after the loop and then closes every kept subquery. If no
            // board link qualified, no subquery is written and only the closing parenthesis is left.
            bool havingEscrito = false;
            foreach (var condicao in condicoesDeSoma)
            {
                string nomeCampoSemanticoCondicao = GetNomeCampoSemanticoCondicao(condicao, modeloColab);

                if (!String.IsNullOrEmpty(nomeCampoSemanticoCondicao))
                {
                    var eouMinusculo = condicao.EOu?.ToLower();

                    // Unlike the link method, SUM reads the column straight from the summed entity
                    // alias instead of from a projected column name.
                    if (!havingEscrito)
                        sqlFiltro += $"HAVING " + condicao.AbreParenteses + $"SUM(\"{guid}\"." + nomeCampoSemanticoCondicao + ") ";
                    else if (string.IsNullOrEmpty(eouMinusculo) || eouMinusculo == "e" || eouMinusculo == "and")
                        sqlFiltro += "AND " + condicao.AbreParenteses + $"SUM(\"{guid}\"." + nomeCampoSemanticoCondicao + ") ";
                    else if (eouMinusculo == "ou" || eouMinusculo == "or")
                        sqlFiltro += "OR " + condicao.AbreParenteses + $"SUM(\"{guid}\"." + nomeCampoSemanticoCondicao + ") ";

                    havingEscrito = true;

                    switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
                    {
                        case OperadorPesquisa.DiferenteDe:
                            sqlFiltro += "<> '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.Entre:
                            sqlFiltro += "BETWEEN '" + EscaparValorSql(condicao.Valor1) + "' AND '" + EscaparValorSql(condicao.Valor2) + "'";
                            break;
                        case OperadorPesquisa.IgualA:
                            sqlFiltro += "= '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.MaiorQue:
                            sqlFiltro += "> '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.MenorQue:
                            sqlFiltro += "< '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.MaiorOuIgualA:
                            sqlFiltro += ">= '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                        case OperadorPesquisa.MenorOuIgualA:
                            sqlFiltro += "<= '" + EscaparValorSql(condicao.Valor1) + "'";
                            break;
                    }
                    // A space follows each closing text so the next connector stays apart from it.
                    sqlFiltro += condicao.FechaParenteses + " ";
                }
            }

            // The subqueries are joined by AND, each one closed before the next.
            sqlFiltro = string.Join(") AND ", subconsultasPorLigacao.Select(subconsulta => subconsulta + sqlFiltro));

            // This closes the last "ID IN (" subquery; the trailing semicolon is only added for
            // SqlServer and Sqlite.
            if (banco == BancoDeDados.SqlServer || banco == BancoDeDados.SQLite)
            {
                // Example: subqueries S1 and S2 with HAVING text H end up as "S1 H) AND S2 H); "
                // here.
                sqlFiltro += "); ";
            }
            else if (banco == BancoDeDados.Oracle)
            {
                sqlFiltro += ") ";
            }
            else if (banco == BancoDeDados.MySQL || banco == BancoDeDados.Postgre)
            {
                sqlFiltro += ") ";
            }

            // For a database type outside the branches above, the last subquery is returned
            // without its closing parenthesis.
            return sqlFiltro;
        }

        // Duplica aspas simples para que o valor não encerre o literal SQL
        private static string EscaparValorSql(object valor)
        {
            // Convert.ToString turns null into an empty string, so a missing value becomes ''.
            // Numbers are formatted with the current culture. Example: O'Brien becomes O''Brien.
            return Convert.ToString(valor)?.Replace("'", "''");
        }
        #endregion
    }
}
