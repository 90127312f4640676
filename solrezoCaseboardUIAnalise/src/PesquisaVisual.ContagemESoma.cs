using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using _solrezo.Caseboard.UI.Analise;
using System.Windows.Threading;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Diagram;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para PesquisaVisual.xaml
    /// </summary>
    public partial class PesquisaVisual : ChromelessWindow
    {
        #region Métodos de contagem/soma
        /// <summary>
        /// Gera a condição SQL que filtra apenas as entidades que possuem a quantia de ligações
        /// com outros tipos de entidades especificadas na condição de contagem.
        /// </summary>
        /// <param name="condicaoDeContagem">Condição de contagem com a quantidade de ligações que a entidade deve possuir.</param>
        /// <param name="condicoesDeCampo">Lista de condições de campo a aplicar nas entidades com contagem.</param>
        private string GerarCondicaoDeContagemParaEntidade(string schema, PesquisaVisualCondicao condicaoDeContagem, List<PesquisaVisualCondicao> condicoesDeCampo, bool bancoTemporario)
        {
            // If the entity has no links on the board, the loop never runs and an empty condition
            // is returned.
            string condicaoRetornada = "";
            Entidade entidadeComContagem = (Entidade)condicaoDeContagem.Objeto;

            // Como a contagem deve se basear na quantia de ligações da entidade, selecionar entidades ligadas à entidade em questão.
            List <Ligacao> listaLigacoesDaEntidadeComContagem = Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.EntidadeA.Guid == entidadeComContagem.Guid
                                                                                                    || lig.Ligacao.EntidadeB.Guid == entidadeComContagem.Guid).Select(lig => lig.Ligacao).ToList();
            foreach (Ligacao ligacaoDaEntidadeComContagem in listaLigacoesDaEntidadeComContagem)
            {
                string nomeTabelaLigacao = ligacaoDaEntidadeComContagem.LigacaoModelo.NomeTabelaBanco;
                Entidade entidadeLigada;
                if (ligacaoDaEntidadeComContagem.EntidadeA.Guid == entidadeComContagem.Guid)
                    entidadeLigada = ligacaoDaEntidadeComContagem.EntidadeB;
                else
                    entidadeLigada = ligacaoDaEntidadeComContagem.EntidadeA;

                string aliasEntidadeComContagem = entidadeComContagem.Guid;
                string aliasEntidadeLigada = entidadeLigada.Guid;
                string aliasLigacao = ligacaoDaEntidadeComContagem.Guid;

                // Each link on the board adds its own IN subquery, joined by AND. An entity has to
                // satisfy the count through every link drawn to it.
                if (ligacaoDaEntidadeComContagem != listaLigacoesDaEntidadeComContagem.First())
                    condicaoRetornada += " AND ";

                // The inner select is wrapped under this alias so the outer query can count its
                // rows per ID.
                string aliasEsperado = "\"idEsperado\"";

                condicaoRetornada += "\"" + entidadeLigada.Guid + "\".ID IN (SELECT " + aliasEsperado + ".id FROM (SELECT \"" + entidadeLigada.Guid + "\".ID ";
                // JOINS
                // JOIN ENTIDADE LIGADA
                condicaoRetornada += "FROM " + schema + entidadeLigada.EntidadeModelo.NomeTabelaBanco + " \"" + entidadeLigada.Guid + "\" ";
                // JOIN LIGAÇÃO
                condicaoRetornada += "INNER JOIN " + schema + "cbLigacoes \"" + aliasLigacao + "\" ON (\"" + entidadeLigada.Guid + "\".ID = \"" + aliasLigacao + "\".EntidadeAID OR \"" + entidadeLigada.Guid + "\".ID = \"" + aliasLigacao + "\".EntidadeBID) ";
                // JOIN ENTIDADE COM CONTAGEM
                condicaoRetornada += "INNER JOIN " + schema + entidadeComContagem.EntidadeModelo.NomeTabelaBanco + " \"" + aliasEntidadeComContagem + "\" ON (\"" + aliasEntidadeComContagem + "\".ID = \"" + aliasLigacao + "\".EntidadeAID OR \"" + aliasEntidadeComContagem + "\".ID = \"" + aliasLigacao + "\".EntidadeBID) ";

                // Segmentação
                if (!bancoTemporario)
                {
                    // These are LEFT JOINs so that entities or links with no segmentation row are
                    // kept and can pass the IS NULL branch below.
                    condicaoRetornada += "LEFT JOIN " + schema + "cbSegmentacaoEntidade ON cbsegmentacaoentidade.entidadeID = \"" + aliasEntidadeComContagem + "\".ID ";
                    condicaoRetornada += "LEFT JOIN " + schema + "cbSegmentacaoLigacao ON cbSegmentacaoLigacao.ligacaoID = \"" + aliasLigacao + "\".ID ";
                }

                // JOIN TABELA COM OS CAMPOS USADOS NA CONDIÇÃO
                if (condicoesDeCampo.Where(cond => cond.TipoObjeto == typeof(Ligacao) && ((Ligacao)cond.Objeto).Guid == ligacaoDaEntidadeComContagem.Guid).Count() > 0
                    && !String.IsNullOrEmpty(nomeTabelaLigacao))
                {
                    // The alias of the detail table is the link alias plus "lig", so field
                    // conditions on the link can refer to its columns.
                    condicaoRetornada += " INNER JOIN " + nomeTabelaLigacao + " \"" + aliasLigacao + "lig\"";
                    condicaoRetornada += " ON \"" + aliasLigacao + "\".ID = " + "\"" + aliasLigacao + "lig\".ID ";
                }


                // Condições
                int contador = 0;
                // whereAdicionado decides whether the next condition starts with WHERE. contador
                // decides whether it needs a leading AND. Both must be updated together by every
                // branch that writes a condition.
                bool whereAdicionado = false;

                // Se não existir um banco temporário, as colunas de verificação das tabelas de segmentação não existem e precisam ser verificadas.
                if (!bancoTemporario)
                {
                    // Add segmentação
                    string listaDeGrupos = String.Join(",", App.UsuarioLogado.GruposUsuarioPertence);
                    // Visibility rule: a row passes when its segmentation group is one of the
                    // user's groups and is not marked naoVisualizar. It also passes when it has no
                    // segmentation row at all, or when it belongs to a group outside the user's
                    // list. Both the entity and the link must pass.
                    condicaoRetornada += "WHERE ((cbsegmentacaoentidade.grupoID IN (" + listaDeGrupos + ") AND cbSegmentacaoEntidade.naoVisualizar = '0') ";
                    condicaoRetornada += "OR cbsegmentacaoentidade.grupoID IS NULL ";
                    condicaoRetornada += "OR cbsegmentacaoentidade.grupoID NOT IN (" + listaDeGrupos + ")) ";
                    condicaoRetornada += "AND ((cbSegmentacaoLigacao.grupoID IN (" + listaDeGrupos + ") AND cbSegmentacaoLigacao.naoVisualizar = '0') ";
                    condicaoRetornada += "OR cbSegmentacaoLigacao.grupoID IS NULL ";
                    condicaoRetornada += "OR cbSegmentacaoLigacao.grupoID NOT IN (" + listaDeGrupos + ")) ";

                    // Excluir todas as relações onde a entidade é ligada a ela mesma.
                    if (entidadeComContagem.EntidadeModelo.NomeTabelaBanco == entidadeLigada.EntidadeModelo.NomeTabelaBanco)
                        condicaoRetornada += " AND \"" + aliasEntidadeComContagem + "\".ID <> \"" + aliasEntidadeLigada + "\".ID ";

                    whereAdicionado = true;
                    contador++;
                } else
                    // Excluir todas as relações onde a entidade é ligada a ela mesma.
                    if (entidadeComContagem.EntidadeModelo.NomeTabelaBanco == entidadeLigada.EntidadeModelo.NomeTabelaBanco)
                {
                    condicaoRetornada += "WHERE  \"" + aliasEntidadeComContagem + "\".ID <> \"" + aliasEntidadeLigada + "\".ID ";
                    whereAdicionado = true;
                    contador++;
                }

                // Garantir que cada item vai ser contado apenas uma vez.
                List<string> guidsCondicoes = new List<string>();

                // Adicionar todas as condicoes de campo sobre a entidade com contagem se existirem.
                // Condições de campos
                if (condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == entidadeComContagem.Guid).Count() > 0)
                {
                    foreach (PesquisaVisualCondicao pvc in condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == entidadeComContagem.Guid))
                    {
                        if (!guidsCondicoes.Contains(((Objeto)pvc.Objeto).Guid))
                        {
                            if (!whereAdicionado)
                            {
                                condicaoRetornada += "WHERE ";
                                whereAdicionado = true;
                            }
                            if (contador > 0)
                                condicaoRetornada += "AND ";
                            condicaoRetornada += GerarCondicaoParaObjetos(pvc, bancoTemporario);
                            contador++;

                            guidsCondicoes.Add(((Objeto)pvc.Objeto).Guid);
                        }
                    }
                }

                // condições de campo sobre a entidade Ligada
                if (condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == entidadeLigada.Guid).Count() > 0)
                {
                    foreach (PesquisaVisualCondicao pvc in condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == entidadeLigada.Guid))
                    {
                        if (!guidsCondicoes.Contains(((Objeto)pvc.Objeto).Guid))
                        {
                            if (!whereAdicionado)
                            {
                                condicaoRetornada += "WHERE ";
                                whereAdicionado = true;
                            }
                            if (contador > 0)
                                condicaoRetornada += "AND ";
                            condicaoRetornada += GerarCondicaoParaObjetos(pvc, bancoTemporario);
                            contador++;

                            guidsCondicoes.Add(((Objeto)pvc.Objeto).Guid);
                        }
                    }
                }

                // condições de campo sobre a ligação da entidade ligada.
                if (condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == ligacaoDaEntidadeComContagem.Guid).Count() > 0)
                {
                    foreach (PesquisaVisualCondicao pvc in condicoesDeCampo.Where(con => ((Objeto)con.Objeto).Guid == ligacaoDaEntidadeComContagem.Guid))
                    {
                        if (!guidsCondicoes.Contains(((Objeto)pvc.Objeto).Guid))
                        {
                            if (!whereAdicionado)
                            {
                                condicaoRetornada += "WHERE ";
                                whereAdicionado = true;
                            }
                            if (contador > 0)
                                condicaoRetornada += "AND ";
                            condicaoRetornada += GerarCondicaoParaObjetos(pvc, bancoTemporario);
                            contador++;

                            guidsCondicoes.Add(((Objeto)pvc.Objeto).Guid);
                        }
                    }
                }

                // group by a primeira coluna do resultado retornado pela função, e o group by para realizar a agregação de funções.
                condicaoRetornada += " GROUP BY \"" + entidadeComContagem.Guid + "\".ID, \"" + entidadeLigada.Guid + "\".ID) AS " + aliasEsperado + " GROUP BY " + aliasEsperado + ".id "; ;

                // Adicionar a condição que realmente filtra apenas os registros que possuem a quantia correta de ligações.
                condicaoRetornada += "HAVING COUNT(" + aliasEsperado + ".id) " + GerarComparacaoDeContagem(condicaoDeContagem) + ") ";
            }

            return condicaoRetornada;
        }

        /// <summary>
        /// Gera a condição SQL para contar uma soma de uma propriedade dos itens que possuem ligação com a entidade que tem a propriedade somada.
        /// </summary>
        private string GerarCondicaoDeSomaParaEntidade(List<PesquisaVisualCondicao> condicoesDeSoma, List<PesquisaVisualCondicao> condicoesDeCampo, bool bancoTemporario)
        {
            string condicaoRetornada = "";
            BancoDeDados tipoBanco = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;
            //Primeiro, iterar a mesma coisa que faz para a contagem para identificar as entidades que são ligadas a entidade.
            PesquisaVisualCondicao condicaoDeSoma = condicoesDeSoma.First();
            Entidade entidadeComSoma = (Entidade)condicaoDeSoma.Objeto;

            List<Ligacao> listaLigacoesDaEntidadeComContagem = Board.GetLigacoesVisuais().Where(lig => lig.Ligacao.EntidadeA.Guid == entidadeComSoma.Guid
                                                                                                    || lig.Ligacao.EntidadeB.Guid == entidadeComSoma.Guid).Select(lig => lig.Ligacao).ToList();

            string aliasEntidadeComSoma = entidadeComSoma.Guid;
            // Each link on the board gives its own IN subquery; they are kept here and joined by AND below.
            List<string> subconsultasPorLigacao = new List<string>();

            foreach (Ligacao ligacaoDaEntidadeComSoma in listaLigacoesDaEntidadeComContagem)
            {
                string nomeTabelaLigacao = ligacaoDaEntidadeComSoma.LigacaoModelo.NomeTabelaBanco;
                Entidade entidadeLigada;
                if (ligacaoDaEntidadeComSoma.EntidadeA.Guid == entidadeComSoma.Guid)
                    entidadeLigada = ligacaoDaEntidadeComSoma.EntidadeB;
                else
                    entidadeLigada = ligacaoDaEntidadeComSoma.EntidadeA;

                string aliasEntidadeLigada = entidadeLigada.Guid;
                string aliasLigacao = ligacaoDaEntidadeComSoma.Guid;
                // The group list is rebuilt for each link from the logged-in user's groups.
                string listaDeGrupos = String.Join(",", App.UsuarioLogado.GruposUsuarioPertence);

                condicaoRetornada = "\"" + entidadeLigada.Guid + "\".ID IN (SELECT DISTINCT \"" + entidadeLigada.Guid + "\".ID ";
                condicaoRetornada += "FROM " + entidadeComSoma.EntidadeModelo.NomeTabelaBanco + " \"" + aliasEntidadeComSoma + "\" ";
                condicaoRetornada += "INNER JOIN cbLigacoes \"" + aliasLigacao + "\" ON (\"" + aliasEntidadeComSoma + "\".ID = \"" + aliasLigacao + "\".EntidadeAID OR \"" + aliasEntidadeComSoma + "\".ID = \"" + aliasLigacao + "\".EntidadeBID) ";
                condicaoRetornada += "INNER JOIN " + entidadeLigada.EntidadeModelo.NomeTabelaBanco + " \"" + aliasEntidadeLigada + "\" ON (\"" + aliasEntidadeLigada + "\".ID = \"" + aliasLigacao + "\".EntidadeAID OR \"" + aliasEntidadeLigada + "\".ID = \"" + aliasLigacao + "\".EntidadeBID) ";
                // Segmentação
                condicaoRetornada += "LEFT JOIN cbsegmentacaoentidade ON cbSegmentacaoEntidade.entidadeID = \"" + aliasEntidadeLigada + "\".ID ";
                condicaoRetornada += "LEFT JOIN cbSegmentacaoLigacao ON cbSegmentacaoLigacao.ligacaoID = \"" + aliasLigacao + "\".ID ";


                condicaoRetornada += "WHERE ((cbsegmentacaoentidade.grupoID IN (" + listaDeGrupos + ") AND cbsegmentacaoentidade.naoVisualizar = '0') ";
                condicaoRetornada += "OR cbsegmentacaoentidade.grupoID IS NULL ";
                condicaoRetornada += "OR cbsegmentacaoentidade.grupoID NOT IN (" + listaDeGrupos + ")) ";
                condicaoRetornada += "AND ((cbSegmentacaoLigacao.grupoID IN (" + listaDeGrupos + ") AND cbSegmentacaoLigacao.naoVisualizar = '0') ";
                condicaoRetornada += "OR cbSegmentacaoLigacao.grupoID IS NULL ";
                condicaoRetornada += "OR cbSegmentacaoLigacao.grupoID NOT IN (" + listaDeGrupos + ")) ";

                //Add primeiro ( para parênteses das condições de campo
                bool parentesesAberto = true;
                // Field conditions are grouped by the Guid of their object. Each group goes inside
                // its own parentheses and the groups are joined with AND.
                foreach (var condicaoCount in condicoesDeCampo.GroupBy(cond => ((Objeto)cond.Objeto).Guid))
                {
                    if (parentesesAberto)
                    {
                        // Both branches open a parenthesis preceded by AND. The whole set of field
                        // conditions therefore always follows the visibility WHERE.
                        condicaoRetornada += " AND ( ";
                        parentesesAberto = false;
                    } else
                        condicaoRetornada += " AND ( ";

                    bool condPrimeira = true;
                    foreach (PesquisaVisualCondicao cond in condicaoCount)
                    {
                        // Inside a group, an empty or missing EOu, or "e"/"and", joins with AND,
                        // and "ou"/"or" joins with OR. Any other value appends no connector at
                        // all.
                        string eOu = cond.EOu == null ? null : cond.EOu.ToLower();

                        if (!condPrimeira)
                        {
                            if (String.IsNullOrEmpty(eOu) || eOu == "e" || eOu == "and")
                            {
                                condicaoRetornada += " AND ";
                            } else if (eOu == "ou" || eOu == "or")
                            {
                                condicaoRetornada += " OR ";
                            }
                        };


                        condicaoRetornada += GerarCondicaoParaObjetos(cond, bancoTemporario);

                        condPrimeira = false;
                    }

                    // Add ultimo ) para parênteses das condições de campo
                    condicaoRetornada += " ) ";
                }

                // A agregação de funções é feita em uma entidade, neste caso aqui, não é necessário realizar agregação nod dados, então o GROUP BY é apenas no ID no ID da entidade ligada, a primeira coluna do resultado da instrução.
                condicaoRetornada += "GROUP BY \"" + entidadeLigada.Guid + "\".ID ";
                subconsultasPorLigacao.Add(condicaoRetornada);
            }
            condicaoRetornada = "";

            // Adicionar as condições de soma (HAVING).

            foreach (PesquisaVisualCondicao condDeSoma in condicoesDeSoma)
            {
                string nomeCampoPropDeCond = GetNomeCampoCondicao(condDeSoma);
                // Aqui faz as verificações de e com ou, com a função SUM chamada para fazer a soma da condição que o usuário realmente quer.
                string eOu = condDeSoma.EOu == null ? null : condDeSoma.EOu.ToLower();
                // The first sum condition opens the HAVING clause. The following ones are joined
                // by their own EOu, using the same rule as the field conditions.
                if (condicoesDeSoma.First() == (condDeSoma))
                {
                    // SUM adds the chosen field of the summed entity over all rows grouped under
                    // one linked entity ID.
                    condicaoRetornada += "HAVING " + condDeSoma.AbreParenteses + "SUM(\"" + aliasEntidadeComSoma + "\"." + nomeCampoPropDeCond + ") ";
                }
                else
                {
                    if (String.IsNullOrEmpty(eOu) || eOu == "e" || eOu == "and")
                    {
                        condicaoRetornada += "AND " + condDeSoma.AbreParenteses + "SUM(\"" + aliasEntidadeComSoma + "\"." + nomeCampoPropDeCond + ") ";
                    }
                    else if (eOu == "ou" || eOu == "or")
                    {
                        condicaoRetornada += "OR " + condDeSoma.AbreParenteses + "SUM(\"" + aliasEntidadeComSoma + "\"." + nomeCampoPropDeCond + ") ";
                    }
                }

                // An operator not listed here appends no comparison, leaving the SUM without one.
                switch (EnumsTransform.GetEnumOperadorPesquisa(condDeSoma.Operador))
                {
                    case OperadorPesquisa.DiferenteDe:
                        // Values are compared as quoted, escaped literals. This relies on the
                        // database converting the text for comparison with the SUM.
                        condicaoRetornada += "<> '" + EscaparValorSQL(condDeSoma.Valor1) + "'";
                        break;
                    case OperadorPesquisa.Entre:
                        condicaoRetornada += "BETWEEN '" + EscaparValorSQL(condDeSoma.Valor1) + "' AND '" + EscaparValorSQL(condDeSoma.Valor2) + "'";
                        break;
                    case OperadorPesquisa.IgualA:
                        condicaoRetornada += "= '" + EscaparValorSQL(condDeSoma.Valor1) + "'";
                        break;
                    case OperadorPesquisa.MaiorQue:
                        condicaoRetornada += "> '" + EscaparValorSQL(condDeSoma.Valor1) + "'";
                        break;
                    case OperadorPesquisa.MenorQue:
                        condicaoRetornada += "< '" + EscaparValorSQL(condDeSoma.Valor1) + "'";
                        break;
                    case OperadorPesquisa.MaiorOuIgualA:
                        condicaoRetornada += ">= '" + EscaparValorSQL(condDeSoma.Valor1) + "'";
                        break;
                    case OperadorPesquisa.MenorOuIgualA:
                        condicaoRetornada += "<= '" + EscaparValorSQL(condDeSoma.Valor1) + "'";
                        break;
                }

                condicaoRetornada += condDeSoma.FechaParenteses + " ";
            }

            // The same HAVING closes every link's subquery; the subqueries are joined by AND, and the last one is closed below.
            condicaoRetornada = String.Join(") AND ", subconsultasPorLigacao.Select(subconsulta => subconsulta + condicaoRetornada));

            // Verificar adicionalmente se o banco de dados é Oracle ou MySQL, pois eles precisam de um select externo para combinar os resultados de ligações apropriadamente.
            if (tipoBanco == BancoDeDados.Oracle || tipoBanco == BancoDeDados.MySQL)
                condicaoRetornada += "); ";
            else if (tipoBanco == BancoDeDados.SQLite)
                condicaoRetornada += ") ";
            else // SQL Server, PostgreSQL, MariaDB and the others only close the "ID IN (" subquery.
            {
                condicaoRetornada += ") ";
            }

            return condicaoRetornada;
        }

        /// <summary>
        /// Escapa as aspas simples de um valor que será colocado entre aspas na instrução SQL.
        /// </summary>
        private static string EscaparValorSQL(object valor)
        {
            // Doubling single quotes keeps the value inside its SQL literal. For example, O'Brien
            // becomes O''Brien. A null object becomes an empty string.
            return Convert.ToString(valor)?.Replace("'", "''");
        }

        /// <summary>
        /// Gera o operador e o valor numérico de uma condição de contagem para a instrução SQL.
        /// </summary>
        private static string GerarComparacaoDeContagem(PesquisaVisualCondicao condicao)
        {
            // The value is parsed with the user's culture and written back with the invariant
            // culture, so the SQL always uses a dot. For example, "2,5" typed under a comma
            // culture becomes 2.5. Text that cannot be parsed throws FormatException.
            string valor1 = Convert.ToDecimal(condicao.Valor1, CultureInfo.CurrentCulture).ToString(CultureInfo.InvariantCulture);
            switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
            {
                case OperadorPesquisa.DiferenteDe:
                    return "<> " + valor1;
                case OperadorPesquisa.Entre:
                    // BETWEEN also reads Valor2, which must be filled in for this operator.
                    return "BETWEEN " + valor1 + " AND " + Convert.ToDecimal(condicao.Valor2, CultureInfo.CurrentCulture).ToString(CultureInfo.InvariantCulture);
                case OperadorPesquisa.IgualA:
                    return "= " + valor1;
                case OperadorPesquisa.MaiorQue:
                    return "> " + valor1;
                case OperadorPesquisa.MenorQue:
                    return "< " + valor1;
                case OperadorPesquisa.MaiorOuIgualA:
                    return ">= " + valor1;
                case OperadorPesquisa.MenorOuIgualA:
                    return "<= " + valor1;
                default:
                    // Unlike the sum conditions, an unknown count operator stops generation here
                    // instead of producing an incomplete comparison.
                    throw new ArgumentException("Operador de contagem inválido.", nameof(condicao));
            }
        }

        /// <summary>
        /// Gera a condição SQL que filtra apenas as ligações que estão ligados na quantia de entidades especificadas pela condição de contagem
        /// </summary>
        /// <param name="condicaoDeContagem">Condição de contagem com a quantidade de entidades que devem estar ligadas.</param>
        /// <param name="condicoesDeCampo">Lista de condições de campo a aplicar nas entidades com contagem.</param>
        private string GerarCondicaoDeContagemParaLigacao(string schema, PesquisaVisualCondicao condicaoDeContagem, List<PesquisaVisualCondicao> condicoesDeCampo, string instrucaoSQL)
        {
            string operadorCondicao = condicaoDeContagem.Operador;
            string condicaoRetornada = "";


            // Gerar SQL para contar quantas ligações existem entre os mesmos itens.
            Ligacao ligacaoComContagem = (Ligacao)condicaoDeContagem.Objeto;
            Entidade entidadeComContagemA = ligacaoComContagem.EntidadeA;
            Entidade entidadeComContagemB = ligacaoComContagem.EntidadeB;

            // aliases
            string aliasLigacao = ligacaoComContagem.Guid;
            string aliasEntidadeComContagemA = entidadeComContagemA.Guid;
            string aliasEntidadeComContagemB = entidadeComContagemB.Guid;
            string schemaTempTable = "";

            // The temporary table for this link is generated only when the incoming instruction
            // does not already mention it, with or without the # prefix. This keeps several count
            // conditions on the same link from creating the table twice.
            if (!(instrucaoSQL.Contains("TempTable" + aliasLigacao) || instrucaoSQL.Contains("#TempTable" + aliasLigacao)))
                schemaTempTable = GerarTempTableSQL(schema, aliasLigacao, ligacaoComContagem.LigacaoModelo.NomeTabelaBanco);

            BancoDeDados tipoBanco = App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise.Tipo;


            string listaDeGrupos = String.Join(",", App.UsuarioLogado.GruposUsuarioPertence);
            if (tipoBanco == BancoDeDados.Oracle || tipoBanco == BancoDeDados.MySQL)
            {
                //Para Oracle e MySQL, a condição deve ser acrescentada antes porque o SQL gerado é diferente, utilizando um WITH inicial.
                if (condicoesDeCampo.Count > 0)
                    condicaoRetornada += "AND ";

                // Oracle and MySQL read the temporary table by its plain name, while the SQLite
                // and SQL Server branches read it with the # prefix. The name must match what
                // GerarTempTableSQL creates for each engine.
                condicaoRetornada += "\"" + aliasLigacao + "\".ID IN (SELECT DISTINCT idLigacao FROM TempTable" + aliasLigacao + " ";
                condicaoRetornada += "WHERE idsEntidades IN (";
                condicaoRetornada += "SELECT idagrupado FROM (";
                // Each pair is keyed with the smaller entity ID first, so links A→B and B→A fall
                // into the same group. For example, IDs 12 and 7 both give the key "712". Grouping
                // on this key counts how many links join the same pair.
                condicaoRetornada += $"SELECT CASE WHEN {schema}cbLigacoes.EntidadeAID < {schema}cbLigacoes.EntidadeBid THEN (CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR) || CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR)) ";
                condicaoRetornada += $"ELSE (CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR) || CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR)) ";
                condicaoRetornada += $"END AS \"idagrupado\" ";
                condicaoRetornada += "FROM " + schema + "cbLigacoes ";
                condicaoRetornada += $"LEFT JOIN {schema}cbSegmentacaoLigacao ON {schema}cbSegmentacaoLigacao.ligacaoID = {schema}cbLigacoes.ID ";
                // Links are restricted to those whose NomeTabela matches this link's model table,
                // so only links of the same type are counted.
                condicaoRetornada += "WHERE " + schema + "cbLigacoes.NomeTabela = '" + ligacaoComContagem.LigacaoModelo.NomeTabelaBanco + "' ";
                condicaoRetornada += "AND ((" + schema + "cbSegmentacaoLigacao.grupoID IN (" + listaDeGrupos + ") AND " + schema + "cbSegmentacaoLigacao.naoVisualizar = '0') ";
                condicaoRetornada += "OR " + schema + "cbSegmentacaoLigacao.grupoID IS NULL ";
                condicaoRetornada += "OR " + schema + "cbSegmentacaoLigacao.grupoID NOT IN (" + listaDeGrupos + "))) ";
                condicaoRetornada += "AS \"agrupamento\" ";
                condicaoRetornada += "GROUP BY idAgrupado ";
                // The comparison here applies to the number of links sharing one pair key, not to
                // the number of entities.
                condicaoRetornada += "HAVING COUNT(*) " + GerarComparacaoDeContagem(condicaoDeContagem) + ")) ";
            } else if (tipoBanco == BancoDeDados.SQLite)
            {
                if (condicoesDeCampo.Count > 0)
                    condicaoRetornada += "AND ";

                condicaoRetornada += "\"" + aliasLigacao + "\".ID IN (SELECT DISTINCT idLigacao FROM #TempTable" + aliasLigacao + " ";
                condicaoRetornada += "WHERE idsEntidades IN (";
                condicaoRetornada += "SELECT idAgrupado FROM (";
                condicaoRetornada += $"SELECT CASE WHEN {schema}cbLigacoes.EntidadeAID < {schema}cbLigacoes.EntidadeBID THEN (CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR) || CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR)) ";
                condicaoRetornada += $"ELSE (CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR) || CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR)) ";
                condicaoRetornada += $"END AS \"IdAgrupado\" ";
                condicaoRetornada += "FROM " + schema + "cbLigacoes ";
                condicaoRetornada += $"LEFT JOIN {schema}cbSegmentacaoLigacao ON {schema}cbSegmentacaoLigacao.ligacaoID = cbLigacoes.ID ";
                condicaoRetornada += "WHERE " + schema + "cbLigacoes.NomeTabela = '" + ligacaoComContagem.LigacaoModelo.NomeTabelaBanco + "' ";
                condicaoRetornada += "AND ((" + schema + "cbSegmentacaoLigacao.grupoID IN (" + listaDeGrupos + ") AND " + schema + "cbSegmentacaoLigacao.naoVisualizar = '0') ";
                condicaoRetornada += "OR " + schema + "cbSegmentacaoLigacao.grupoID IS NULL ";
                condicaoRetornada += "OR " + schema + "cbSegmentacaoLigacao.grupoID NOT IN (" + listaDeGrupos + "))) ";
                condicaoRetornada += "AS \"agrupamento\" ";
                condicaoRetornada += "GROUP BY idAgrupado ";
                condicaoRetornada += "HAVING COUNT(*) " + GerarComparacaoDeContagem(condicaoDeContagem) + ")) ";
            } else if (tipoBanco == BancoDeDados.SqlServer || tipoBanco == BancoDeDados.SqlServer)
            {
                if (condicoesDeCampo.Count > 0)
                    condicaoRetornada += "AND ";

                condicaoRetornada += "\"" + aliasLigacao + "\".ID IN (SELECT DISTINCT idLigacao FROM #TempTable" + aliasLigacao + " ";
                condicaoRetornada += "WHERE idsEntidades IN (";
                condicaoRetornada += "SELECT idAgrupado FROM (";
                condicaoRetornada += $"SELECT CASE WHEN {schema}cbLigacoes.EntidadeAID < {schema}cbLigacoes.EntidadeBID THEN (CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR) + CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR)) ";
                condicaoRetornada += $"ELSE (CAST({schema}cbLigacoes.EntidadeBID AS VARCHAR) + CAST({schema}cbLigacoes.EntidadeAID AS VARCHAR)) ";
                condicaoRetornada += $"END AS \"IdAgrupado\" ";
                condicaoRetornada += "FROM " + schema + "cbLigacoes ";
                condicaoRetornada += $"LEFT JOIN {schema}cbSegmentacaoLigacao ON {schema}cbSegmentacaoLigacao.ligacaoID = cbLigacoes.ID ";
                condicaoRetornada += "WHERE " + schema + "cbLigacoes.NomeTabela = '" + ligacaoComContagem.LigacaoModelo.NomeTabelaBanco + "' ";
                condicaoRetornada += "AND ((" + schema + "cbSegmentacaoLigacao.grupoID IN (" + listaDeGrupos + ") AND " + schema + "cbSegmentacaoLigacao.naoVisualizar = '0') ";
                condicaoRetornada += "OR " + schema + "cbSegmentacaoLigacao.grupoID IS NULL ";
                condicaoRetornada += "OR " + schema + "cbSegmentacaoLigacao.grupoID NOT IN (" + listaDeGrupos + "))) ";
                condicaoRetornada += "AS \"agrupamento\" ";
                condicaoRetornada += "GROUP BY idAgrupado ";
                condicaoRetornada += "HAVING COUNT(*) " + GerarComparacaoDeContagem(condicaoDeContagem) + ")) ";
            }

            // Retornar a condição SQL, a instrução que cria as tabelas temporárias e os registros necessários, caso seja necessário.
            return schemaTempTable + instrucaoSQL + condicaoRetornada;
        }
        #endregion
    }
}
