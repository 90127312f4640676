/*
 * Builds one SQL SELECT for a single link (Ligacao) between the searched entity and the entity on
 * its other side, for an integrated-base connection. The statement returns the columns of both
 * entities and, when the link has its own table, the link's columns. It joins the tables through
 * the connection keys held in the BindProxyItem list and filters on the searched entity's proxy
 * key values. When asked to, it also adds the selected explode conditions from
 * App.CondicoesExplodir. The provider chosen first sets the quoting and null wrappers that every
 * later fragment uses, and FormatarValorChaveSql writes each key value into the WHERE clause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.Caseboard.DAL;
using System.Diagnostics.Metrics;
using System.Runtime.InteropServices;

using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using _solrezo.Caseboard.UI.Analise;
using System.Numerics;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class ExplodirHelper
    {
        /// <summary>
        /// Returns null when the linked entity's table or the link's table is missing from a
        /// non-empty filter list. Returns "" when no key values give a WHERE group, and the full
        /// statement otherwise. Every entry of entidadesComIdBindProxy can add an OR'ed key group.
        /// The principal table, its aliases and the key types all come from the binding of the
        /// first entry's side of the link.
        /// </summary>
        private static string MontarStringExplodirBasesIntegradas(Dictionary<Entidade, string> entidadesComIdBindProxy, Ligacao ligacao, List<BindProxyItem> bindsProxy, List<string> tabelasFiltradasEntidades, List<string> tabelasFiltradasLigacoes, BancoDeDados providerBanco, bool entidadesLigadasIguais, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, string usuarioNomeado, bool explodirComCondicoes)
        {
            // The dictionary must not be empty, since First throws on an empty sequence. Only its
            // first key decides which side of the link counts as principal.
            var entidadePesquisada = entidadesComIdBindProxy.First().Key;

            // Left and right identifier quotes, plus a wrapper placed around both sides of every
            // join equality. For Oracle a join column X becomes NVL("alias"."X", 0) and for
            // Postgre COALESCE("alias"."X", '0'). The default branch uses ISNULL, and providers
            // with empty wrappers compare the columns bare.
            var delimitadorEsq = "";
            var delimitadorDir = "";
            var delimitadorFuncaoEsq = "";
            var delimitadorFuncaoDir = "";

            // Only SqlServer sets this flag. It adds the extra parentheses in the FROM clause and
            // is passed to the join and condition helpers.
            bool isSQLServer = false;
            switch (providerBanco)
            {
                case BancoDeDados.SqlServer:
                    isSQLServer = true;
                    delimitadorEsq = "[";
                    delimitadorDir = "]";
                    delimitadorFuncaoEsq = "";
                    delimitadorFuncaoDir = "";
                    break;
                case BancoDeDados.MySQL:
                    delimitadorEsq = "\"";
                    delimitadorDir = "\"";
                    delimitadorFuncaoEsq = "";
                    delimitadorFuncaoDir = "";
                    break;
                // MySQLDevart gets no identifier quoting at all, so table, alias and column names
                // are written exactly as stored.
                case BancoDeDados.MySQLDevart:
                    delimitadorEsq = "";
                    delimitadorDir = "";
                    delimitadorFuncaoEsq = "";
                    delimitadorFuncaoDir = "";
                    break;
                case BancoDeDados.Postgre:
                    delimitadorEsq = "\"";
                    delimitadorDir = "\"";
                    delimitadorFuncaoEsq = "COALESCE(";
                    delimitadorFuncaoDir = ", '0')";
                    break;
                case BancoDeDados.Oracle:
                    delimitadorEsq = "\"";
                    delimitadorDir = "\"";
                    delimitadorFuncaoEsq = "NVL(";
                    delimitadorFuncaoDir = ", 0)";
                    break;
                case BancoDeDados.SQLite:
                    delimitadorEsq = "\"";
                    delimitadorDir = "\"";
                    delimitadorFuncaoEsq = "";
                    delimitadorFuncaoDir = "";
                    break;
                default:
                    delimitadorEsq = "\"";
                    delimitadorDir = "\"";
                    delimitadorFuncaoEsq = "ISNULL(";
                    delimitadorFuncaoDir = ", 0)";
                    break;
            }

            // Same entry as entidadePesquisada, kept as a KeyValuePair. The entity on the other
            // side is chosen by comparing model names with EntidadeA. When both ends share a model
            // name, the searched entity is taken as A and EntidadeB becomes the linked one.
            var entidadeParaPesquisar = entidadesComIdBindProxy.First();
            Entidade entidadeLigada;
            if (entidadeParaPesquisar.Key.EntidadeModelo.Nome == ligacao.EntidadeA.EntidadeModelo.Nome)
                entidadeLigada = ligacao.EntidadeB;
            else
                entidadeLigada = ligacao.EntidadeA;

            // An empty filter list means no filtering. A non-empty list must contain the linked
            // entity's table name, or this link produces no query (null).
            if ((tabelasFiltradasEntidades.Any()) && !tabelasFiltradasEntidades.Contains(entidadeLigada.EntidadeModelo.NomeTabelaBanco))
                return null;

            // Same rule for the link's own table name against the list of filtered link tables.
            if ((tabelasFiltradasLigacoes.Any()) && !tabelasFiltradasLigacoes.Contains(ligacao.LigacaoModelo.NomeTabelaBanco))
                return null;

            // Bindings are matched by ObjetoID against the Guid of the link and of each endpoint
            // entity. The principal binding belongs to the side whose model name equals the
            // searched entity's, which is the same test used for entidadeLigada above.
            var bindProxyLigacao = bindsProxy.FirstOrDefault(lig => lig.ObjetoID == ligacao.Guid);
            BindProxyItem bindProxyEntidadePrincipal, bindProxyEntidadeLigada;
            if (entidadePesquisada.EntidadeModelo.Nome == ligacao.EntidadeA.EntidadeModelo.Nome)
            {
                bindProxyEntidadePrincipal = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacao.EntidadeA.Guid);
                bindProxyEntidadeLigada = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacao.EntidadeB.Guid);
            }
            else
            {
                bindProxyEntidadePrincipal = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacao.EntidadeB.Guid);
                bindProxyEntidadeLigada = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacao.EntidadeA.Guid);
            }

            // Each table alias is the first five characters of its binding's ObjetoID text. For
            // example, an ObjetoID whose text starts with "3f2a9" gives the alias 3f2a9. The
            // aliases are reused across the select list, the joins and the WHERE clause.
            var apelidoTabelaPrincipal = bindProxyEntidadePrincipal.ObjetoID.ToString().Substring(0, 5);
            var apelidoTabelaLigada = bindProxyEntidadeLigada.ObjetoID.ToString().Substring(0, 5);
            var apelidoTabelaLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);

            // A prefix that parses as an integer, such as "12345", gets a leading "a" and becomes
            // a12345. A prefix that fails to parse, such as "3f2a9", is kept as it is.
            int valorNumerico = 0;
            if (int.TryParse(apelidoTabelaPrincipal, out valorNumerico))
            {
                apelidoTabelaPrincipal = "a" + apelidoTabelaPrincipal;
            }
            if (int.TryParse(apelidoTabelaLigada, out valorNumerico))
            {
                apelidoTabelaLigada = "a" + apelidoTabelaLigada;
            }
            if (int.TryParse(apelidoTabelaLigacao, out valorNumerico))
            {
                apelidoTabelaLigacao = "a" + apelidoTabelaLigacao;
            }

            // Oracle gets a plain SELECT. Every other provider gets SELECT DISTINCT, which removes
            // duplicate result rows.
            string op;
            if (providerBanco == BancoDeDados.Oracle)
                op = "SELECT ";
            else
                op = "SELECT DISTINCT ";

            // Only the principal primary key loop reads this flag, to skip the comma before the
            // first column. Every column added after that loop starts with ", " of its own.
            bool primeiraVarredura = true;
            string tabelaPrincipalComSchema;
            // A dotted name is quoted part by part. On SQL Server, "dbo.Pessoa" becomes
            // [dbo].[Pessoa] and "Pessoa" becomes [Pessoa]. Only the first two parts are used.
            string[] partes = bindProxyEntidadePrincipal.TabelaProxy.Split('.');
            if (partes.Count() == 1)
            {
                tabelaPrincipalComSchema = delimitadorEsq + partes[0] + delimitadorDir;
            }
            else
            {
                tabelaPrincipalComSchema = delimitadorEsq + partes[0] + delimitadorDir + "." + delimitadorEsq + partes[1] + delimitadorDir;
            }


            // primary key principal
            foreach (CampoProxy pkEntidadePrincipal in bindProxyEntidadePrincipal.BindChavePrimaria)
            {
                // The comma goes before every primary key column except the first.
                if (primeiraVarredura)
                    primeiraVarredura = false;
                else
                    op = op + ", ";

                // A key column stored directly in the entity's table is read through the principal
                // alias. Otherwise it is read through the auxiliary table whose IdTabelaParaSQL
                // equals the field's IdTabelaAuxiliar, and that id serves as the auxiliary's
                // alias. When no auxiliary matches, the column is left out.
                if (pkEntidadePrincipal.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy) // se for campo diretamente da tabela da entidade
                {
                    // Output names carry a side prefix: "EP" for principal, "EL" for linked and
                    // "Lig" for link columns. This keeps equal field names from different tables
                    // apart. For example, on SQL Server field Id under alias a1234 gives
                    // [a1234].[Id] AS [EPId].
                    op = op + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + pkEntidadePrincipal.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "EP" + pkEntidadePrincipal.NomeCampoProxy + delimitadorDir;
                }
                else // campo de tabela auxiliar x principal
                {
                    var tabAuxiliar = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == pkEntidadePrincipal.NomeTabelaProxy && !string.IsNullOrEmpty(pkEntidadePrincipal.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkEntidadePrincipal.IdTabelaAuxiliar);
                    if (tabAuxiliar != null)
                    {
                        op = op + delimitadorEsq + tabAuxiliar.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + pkEntidadePrincipal.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "EP" + pkEntidadePrincipal.NomeCampoProxy + delimitadorDir;
                    }
                }
            }
            // principal
            foreach (BindProxyFields campoEntidadePrincipal in bindProxyEntidadePrincipal.BindAtributos)
            {
                // Attributes whose name is already among the primary key fields are skipped, so a
                // key repeated in BindAtributos is selected only once.
                if (!bindProxyEntidadePrincipal.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoEntidadePrincipal.CampoProxy.NomeCampoProxy))
                {
                    if (campoEntidadePrincipal.CampoProxy.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy)
                    {
                        // Any type name containing char, text or string, checked in lower case
                        // (for example "NVARCHAR" or "varchar2"), is wrapped in LTRIM(RTRIM(...)).
                        // That strips leading and trailing spaces from the returned value. All
                        // other types are selected unchanged.
                        if (campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            op = op + ", LTRIM(RTRIM(" + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + delimitadorDir + ")) AS " + delimitadorEsq + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + delimitadorDir;
                        else
                            op = op + ", " + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + delimitadorDir;
                    }
                    else //campo de tabela auxiliar x principal
                    {
                        // The auxiliary must match on table name, and the field's IdTabelaAuxiliar
                        // must be non-empty and equal the auxiliary's IdTabelaParaSQL. A field
                        // with no auxiliary id never matches here and is not selected.
                        var tabAuxProxy = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == campoEntidadePrincipal.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(campoEntidadePrincipal.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoEntidadePrincipal.CampoProxy.IdTabelaAuxiliar);
                        if (tabAuxProxy != null)
                        {
                            if (campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                op = op + ", LTRIM(RTRIM(" + delimitadorEsq + tabAuxProxy.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + delimitadorDir + ")) AS " + delimitadorEsq + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + delimitadorDir;
                            else
                                op = op + ", " + delimitadorEsq + tabAuxProxy.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + delimitadorDir;

                        }
                    }
                }
            }

            // The linked entity's table name is quoted the same way as the principal's, splitting
            // once on the dot.
            string tabelaLigadaComSchema;
            partes = bindProxyEntidadeLigada.TabelaProxy.Split('.');
            if (partes.Count() == 1)
            {
                tabelaLigadaComSchema = delimitadorEsq + partes[0] + delimitadorDir;
            }
            else
            {
                tabelaLigadaComSchema = delimitadorEsq + partes[0] + delimitadorDir + "." + delimitadorEsq + partes[1] + delimitadorDir;
            }


            //primary key da entidade ligada
            foreach (CampoProxy pkEntidadeLigada in bindProxyEntidadeLigada.BindChavePrimaria)
            {
                // Unlike the principal key loop, every linked key column here starts with ", ".
                // The principal columns were already written before it.
                if (pkEntidadeLigada.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy) // se for campo diretamente da tabela da entidade
                {
                    op = op + ", " + delimitadorEsq + apelidoTabelaLigada + delimitadorDir + "." + delimitadorEsq + pkEntidadeLigada.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "EL" + pkEntidadeLigada.NomeCampoProxy + delimitadorDir;
                }
                else // campo de tabela auxiliar x ligada
                {
                    var tabAuxiliar = bindProxyEntidadeLigada.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == pkEntidadeLigada.NomeTabelaProxy && !string.IsNullOrEmpty(pkEntidadeLigada.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkEntidadeLigada.IdTabelaAuxiliar);
                    if (tabAuxiliar != null)
                    {
                        op = op + ", " + delimitadorEsq + tabAuxiliar.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + pkEntidadeLigada.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "EL" + pkEntidadeLigada.NomeCampoProxy + delimitadorDir;
                    }
                }

            }
            // ligada
            foreach (BindProxyFields campoEntidadeLigada in bindProxyEntidadeLigada.BindAtributos)
            {
                // The linked entity's attributes follow the same rules as the principal's: keys
                // are skipped, text types are trimmed, and auxiliary fields are read through their
                // IdTabelaParaSQL alias with the "EL" prefix.
                if (!bindProxyEntidadeLigada.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoEntidadeLigada.CampoProxy.NomeCampoProxy))
                {
                    if (campoEntidadeLigada.CampoProxy.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy)
                    {
                        if (campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            op = op + ", LTRIM(RTRIM(" + delimitadorEsq + apelidoTabelaLigada + delimitadorDir + "." + delimitadorEsq + campoEntidadeLigada.CampoProxy.NomeCampoProxy + delimitadorDir + ")) AS " + delimitadorEsq + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + delimitadorDir;
                        else
                            op = op + ", " + delimitadorEsq + apelidoTabelaLigada + delimitadorDir + "." + delimitadorEsq + campoEntidadeLigada.CampoProxy.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + delimitadorDir;

                    }
                    else //campo de tabela auxiliar x ligada
                    {

                        var tabAuxProxy = bindProxyEntidadeLigada.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == campoEntidadeLigada.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(campoEntidadeLigada.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoEntidadeLigada.CampoProxy.IdTabelaAuxiliar);
                        if (tabAuxProxy != null)
                        {
                            if (campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                op = op + ", LTRIM(RTRIM(" + delimitadorEsq + tabAuxProxy.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + campoEntidadeLigada.CampoProxy.NomeCampoProxy + delimitadorDir + ")) AS " + delimitadorEsq + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + delimitadorDir;
                            else
                                op = op + ", " + delimitadorEsq + tabAuxProxy.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + campoEntidadeLigada.CampoProxy.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + delimitadorDir;

                        }
                    }
                }
            }

            // Stays empty when the link binding has no table. In that case the two entities are
            // joined directly in the FROM section, using BindConnectionKeysDirect.
            string tabelaLigacaoComSchema = "";
            // Verificar se a Regra de CHave Direta é a única, e então não deve selecionar os campos de Ligação
            if (!string.IsNullOrEmpty(bindProxyLigacao.TabelaProxy))
            {
                partes = bindProxyLigacao.TabelaProxy.Split('.');
                if (partes.Count() == 1)
                {
                    tabelaLigacaoComSchema = delimitadorEsq + partes[0] + delimitadorDir;
                }
                else
                {
                    tabelaLigacaoComSchema = delimitadorEsq + partes[0] + delimitadorDir + "." + delimitadorEsq + partes[1] + delimitadorDir;
                }

                // primary key Ligação
                foreach (CampoProxy pkLigacao in bindProxyLigacao.BindChavePrimaria)
                {
                    // A link key column is read through the link alias when it belongs to the link
                    // table, otherwise through its matching auxiliary. It is output with the "Lig"
                    // prefix.
                    if (pkLigacao.NomeTabelaProxy == bindProxyLigacao.TabelaProxy) // se for campo diretamente da tabela da Ligacao
                    {
                        op = op + ", " + delimitadorEsq + apelidoTabelaLigacao + delimitadorDir + "." + delimitadorEsq + pkLigacao.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "Lig" + pkLigacao.NomeCampoProxy + delimitadorDir;
                    }
                    else // campo de tabela auxiliar x ligacao
                    {
                        var tabAuxiliar = bindProxyLigacao.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == pkLigacao.NomeTabelaProxy && !string.IsNullOrEmpty(pkLigacao.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkLigacao.IdTabelaAuxiliar);
                        if (tabAuxiliar != null)
                        {
                            op = op + ", " + delimitadorEsq + tabAuxiliar.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + pkLigacao.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "Lig" + pkLigacao.NomeCampoProxy + delimitadorDir;
                        }
                    }
                }
            }
            // atributos da Ligacao
            foreach (BindProxyFields campoLigacao in bindProxyLigacao.BindAtributos)
            {
                // Link attributes are handled even when the link has no table. In that case a
                // field found in no auxiliary falls through to the table-name lookup below.
                if (!bindProxyLigacao.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoLigacao.CampoProxy.NomeCampoProxy))
                {
                    if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyLigacao.TabelaProxy)
                    {
                        if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            op = op + ", LTRIM(RTRIM(" + delimitadorEsq + apelidoTabelaLigacao + delimitadorDir + "." + delimitadorEsq + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir + ")) AS " + delimitadorEsq + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir;
                        else
                            op = op + ", " + delimitadorEsq + apelidoTabelaLigacao + delimitadorDir + "." + delimitadorEsq + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir;

                    }
                    else //campo de tabela auxiliar x ligacoes
                    {
                        var tabAuxProxy = bindProxyLigacao.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == campoLigacao.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(campoLigacao.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoLigacao.CampoProxy.IdTabelaAuxiliar);
                        if (tabAuxProxy != null)
                        {
                            if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                op = op + ", LTRIM(RTRIM(" + delimitadorEsq + tabAuxProxy.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir + ")) AS " + delimitadorEsq + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir;
                            else
                                op = op + ", " + delimitadorEsq + tabAuxProxy.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir;

                        }
                        else if (string.IsNullOrEmpty(bindProxyLigacao.TabelaProxy))
                        {
                            // With no link table, a link field is read from the principal or the
                            // linked entity's table, whichever name matches first, through that
                            // side's alias. It is still output under a "Lig" name, and fields
                            // matching neither table are dropped.
                            if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy)
                            {
                                if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                    op = op + ", LTRIM(RTRIM(" + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir + ")) AS " + delimitadorEsq + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir;
                                else
                                    op = op + ", " + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir;
                            }
                            else if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy)
                            {
                                if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                    op = op + ", LTRIM(RTRIM(" + delimitadorEsq + apelidoTabelaLigada + delimitadorDir + "." + delimitadorEsq + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir + ")) AS " + delimitadorEsq + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir;
                                else
                                    op = op + ", " + delimitadorEsq + apelidoTabelaLigada + delimitadorDir + "." + delimitadorEsq + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir + " AS " + delimitadorEsq + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + delimitadorDir;
                            }
                        }
                    }
                }
            }

            // tabelas
            if (isSQLServer) //Configuração específica para caso a base seja SQL Server, que para explodir é necessário 2 INNER JOINS para cada JOIN do mesmo tipo acabado em 5
            {
                // On SQL Server with a link table, FROM opens two parentheses, and each of the two
                // ON clauses below ends with "))". That gives FROM ((L x INNER JOIN G y ON (...))
                // INNER JOIN P z ON (...)), which is balanced. Every other case opens none.
                op = !string.IsNullOrEmpty(tabelaLigacaoComSchema) ? op + " FROM ((" : op + " FROM ";
            }
            else
            {
                op = op + " FROM ";
            }

            // The query starts from the linked entity's table and alias, not the principal's. The
            // joins for the linked entity's auxiliary tables follow immediately.
            op = op + GetNomeTabelaComSchema(tabelaLigadaComSchema, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + delimitadorEsq + apelidoTabelaLigada + delimitadorDir;

            op += GerarJoinsTabelaAuxilar(bindProxyEntidadeLigada, apelidoTabelaLigada, delimitadorEsq, delimitadorDir, isSQLServer, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);

            // Two join paths follow. With a link table, the order is linked, then link table, then
            // principal. Without one, the principal joins the linked entity directly.
            if (!string.IsNullOrEmpty(tabelaLigacaoComSchema))
            {
                op = op + " INNER JOIN " + GetNomeTabelaComSchema(tabelaLigacaoComSchema, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + delimitadorEsq + apelidoTabelaLigacao + delimitadorDir + " ON (";

                // The key set between the linked entity and the link table is chosen by table
                // name. When both ends use the same table, the last matching set is taken instead
                // of the first. The principal join below then excludes that set's
                // entidadeLigadaID, so the two joins use different key sets.
                var conexaoEntidadeLigadaLigacao = bindProxyLigacao.BindConnectionKeys.FirstOrDefault(bin => bin.TabelaEntidadeLigada == bindProxyEntidadeLigada.TabelaProxy);
                if (entidadesLigadasIguais)
                {
                    conexaoEntidadeLigadaLigacao = bindProxyLigacao.BindConnectionKeys.LastOrDefault(bin => bin.TabelaEntidadeLigada == bindProxyEntidadeLigada.TabelaProxy);
                }
                // The flag is reset so that " AND " goes only between key pairs of this ON clause.
                primeiraVarredura = true;
                foreach (BindProxyConnectionKeys chave in conexaoEntidadeLigadaLigacao.ConnectionKeys)
                {
                    if (primeiraVarredura)
                        primeiraVarredura = false;
                    else
                        op = op + " AND ";
                    // Each key pair becomes an equality, with both sides wrapped by the provider's
                    // null wrapper. For Oracle, keys Id and IdPessoa give NVL("a1"."Id", 0) =
                    // NVL("b2"."IdPessoa", 0).
                    op = op + delimitadorFuncaoEsq + delimitadorEsq + apelidoTabelaLigada + delimitadorDir + "." + delimitadorEsq + chave.CampoEntidadeLigada.NomeCampoProxy + delimitadorDir + delimitadorFuncaoDir + " = " + delimitadorFuncaoEsq + delimitadorEsq + apelidoTabelaLigacao + delimitadorDir + "." + delimitadorEsq + chave.CampoLigacao.NomeCampoProxy + delimitadorDir + delimitadorFuncaoDir;
                }

                // On SQL Server, "))" closes this ON and one of the two parentheses opened after
                // FROM. Other providers close only the ON.
                if (isSQLServer) //Configuração específica para caso a base seja SQL Server, que para explodir é necessário 2 INNER JOINS para cada JOIN do mesmo tipo acabado em 5
                    op = op + "))";
                else
                    op = op + ")";
                // The link table's auxiliary joins are added after the link join and before the
                // principal join.
                op += GerarJoinsTabelaAuxilar(bindProxyLigacao, apelidoTabelaLigacao, delimitadorEsq, delimitadorDir, isSQLServer, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);

                op = op + " INNER JOIN " + GetNomeTabelaComSchema(tabelaPrincipalComSchema, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + " ON (";
                // This picks the key set that points at the principal's table and has a different
                // entidadeLigadaID from the set used for the linked side.
                var chaveBindLigacaoEntidadePrincipal = bindProxyLigacao.BindConnectionKeys.FirstOrDefault(bin => bin.TabelaEntidadeLigada == bindProxyEntidadePrincipal.TabelaProxy && bin.entidadeLigadaID != conexaoEntidadeLigadaLigacao.entidadeLigadaID);
                primeiraVarredura = true;
                foreach (BindProxyConnectionKeys chave in chaveBindLigacaoEntidadePrincipal.ConnectionKeys)
                {
                    if (primeiraVarredura)
                        primeiraVarredura = false;
                    else
                        op = op + " AND ";

                    // The link column goes on the left and the principal column on the right, each
                    // wrapped the same way as above.
                    op = op + delimitadorFuncaoEsq + delimitadorEsq + apelidoTabelaLigacao + delimitadorDir + "." + delimitadorEsq + chave.CampoLigacao.NomeCampoProxy + delimitadorDir + delimitadorFuncaoDir + " = " + delimitadorFuncaoEsq + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + chave.CampoEntidadeLigada.NomeCampoProxy + delimitadorDir + delimitadorFuncaoDir;
                }

                if (isSQLServer) //Configuração específica para caso a base seja SQL Server, que para explodir é necessário 2 INNER JOINS para cada JOIN do mesmo tipo acabado em 5
                    op = op + "))";
                else
                    op = op + ")";

                // The principal's auxiliary joins come last, after the principal table has been
                // joined.
                op += GerarJoinsTabelaAuxilar(bindProxyEntidadePrincipal, apelidoTabelaPrincipal, delimitadorEsq, delimitadorDir, isSQLServer, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);
            }
            else
            {
                // Without a link table, the principal table is joined straight to the linked one,
                // using the link binding's direct key sets.
                op = op + " INNER JOIN " + GetNomeTabelaComSchema(tabelaPrincipalComSchema, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + " ON (";

                BindProxyConnectionDirect chaveBindLigacaoEntidadePrincipal;
                // The direct key set is chosen by the side the linked entity occupies. If the
                // searched entity is A, the set must have the linked table and ObjetoID as its B
                // side; otherwise as its A side.
                if (entidadeParaPesquisar.Key.EntidadeModelo.Nome == ligacao.EntidadeA.EntidadeModelo.Nome)
                    chaveBindLigacaoEntidadePrincipal = bindProxyLigacao.BindConnectionKeysDirect.FirstOrDefault(bin => bin.TabelaEntidadeB == bindProxyEntidadeLigada.TabelaProxy && bin.entidadeBID == bindProxyEntidadeLigada.ObjetoID);
                else
                    chaveBindLigacaoEntidadePrincipal = bindProxyLigacao.BindConnectionKeysDirect.FirstOrDefault(bin => bin.TabelaEntidadeA == bindProxyEntidadeLigada.TabelaProxy && bin.entidadeAID == bindProxyEntidadeLigada.ObjetoID);


                primeiraVarredura = true;
                // When no direct key set matches, a localized exception is thrown and no query is
                // returned.
                if (chaveBindLigacaoEntidadePrincipal == null)
                    throw new Exception(Lang.Message("Erro_ao_recuperar_chaves_estrangeiras_Verifique_a_configuracao_das_ligacoes_do_modelo"));

                foreach (BindProxyConnectionKeyDirect chave in chaveBindLigacaoEntidadePrincipal.ConnectionKeysDirect)
                {
                    if (primeiraVarredura)
                        primeiraVarredura = false;
                    else
                        op = op + " AND ";

                    // The principal column is always on the left of the equals sign. If the
                    // searched entity is A, that gives principal.CampoEntidadeA =
                    // linked.CampoEntidadeB; otherwise the A and B fields swap.
                    if (entidadeParaPesquisar.Key.EntidadeModelo.Nome == ligacao.EntidadeA.EntidadeModelo.Nome)
                        op = op + delimitadorFuncaoEsq + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + chave.CampoEntidadeA.NomeCampoProxy + delimitadorDir + delimitadorFuncaoDir + " = " + delimitadorFuncaoEsq + delimitadorEsq + apelidoTabelaLigada + delimitadorDir + "." + delimitadorEsq + chave.CampoEntidadeB.NomeCampoProxy + delimitadorDir + delimitadorFuncaoDir;
                    else
                        op = op + delimitadorFuncaoEsq + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + chave.CampoEntidadeB.NomeCampoProxy + delimitadorDir + delimitadorFuncaoDir + " = " + delimitadorFuncaoEsq + delimitadorEsq + apelidoTabelaLigada + delimitadorDir + "." + delimitadorEsq + chave.CampoEntidadeA.NomeCampoProxy + delimitadorDir + delimitadorFuncaoDir;
                }
                // Only the ON parenthesis is closed here, because FROM opened no extra parentheses
                // on this path.
                if (isSQLServer) //Configuração específica para caso a base seja SQL Server, que para explodir é necessário 2 INNER JOINS para cada JOIN do mesmo tipo acabado em 5
                    op = op + ")";
                else
                    op = op + ")";


                op += GerarJoinsTabelaAuxilar(bindProxyEntidadePrincipal, apelidoTabelaPrincipal, delimitadorEsq, delimitadorDir, isSQLServer, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);
            }

            // WHERE is added before any group exists. If no group is built, the method returns ""
            // and this text is dropped.
            op = op + " WHERE ";

            var where = string.Empty;
            primeiraVarredura = true;
            // Each dictionary entry yields at most one parenthesised group, and the groups are
            // OR'ed. Two entries give ([a1].[Id] IN (1, 2)) OR ([a1].[Id] IN (3)) inside the outer
            // parentheses.
            foreach (var entidadeComIdProxy in entidadesComIdBindProxy)
            {
                var sqlParteWhere = string.Empty;

                var idsEntidades = new List<ProxyIdentificador>();
                // Keeps only the identifiers whose IdBindProxy equals the entry's value. An entry
                // left with none adds nothing, not even a separator.
                idsEntidades = entidadeComIdProxy.Key.GetIdsBasesIntegradas().Where(ids => ids.IdBindProxy == entidadeComIdProxy.Value).ToList();
                if (idsEntidades != null && idsEntidades.Any())
                {
                    if (primeiraVarredura)
                        primeiraVarredura = false;
                    else
                        sqlParteWhere = sqlParteWhere + " OR ";
                    sqlParteWhere = sqlParteWhere + "(";
                    var primeiraVarreduraChave = true;
                    // The key fields come from the first identifier. For each field, the values of
                    // every identifier are gathered, and several key fields are joined with AND.
                    foreach (var pkEntidade in idsEntidades.FirstOrDefault().ChavePrimariaProxy) // para entidade com chave proxy, deve ser apenas 1 valor na Chave Primária
                    {
                        // The type comes from the principal binding for every entry and decides
                        // whether values are quoted.
                        var tipo = RetornaTipoDeCampoKey(pkEntidade.Campo, bindProxyEntidadePrincipal);
                        if (primeiraVarreduraChave)
                            primeiraVarreduraChave = false;
                        else
                            sqlParteWhere = sqlParteWhere + " AND ";

                        string nomeTabbelaProxy = bindProxyEntidadePrincipal.TabelaProxy;
                        // Values are quoted by default. Numeric and boolean type names clear the
                        // quote, so those values may be written bare.
                        string aspas = "'";

                        // Type names are matched by substring in lower case. So "BIGINT" or
                        // "numeric(10,2)" clears the quote, while "varchar" keeps it.
                        if (tipo.ToLower().Contains("integer") || tipo.ToLower().Contains("tinyint") || tipo.ToLower().Contains("smallint") ||
                        tipo.ToLower().Contains("bigint") || tipo.ToLower().Contains("decimal") || tipo.ToLower().Contains("float") ||
                        tipo.ToLower().Contains("single") || tipo.ToLower().Contains("double") ||
                        tipo.ToLower().Contains("numeric") || tipo.ToLower().Contains("currency") || tipo.ToLower().Contains("boolean") ||
                        tipo.ToLower().Contains("real"))
                            aspas = "";

                        // A key field of the principal table is compared through the principal
                        // alias. A key field of another table goes through its auxiliary table's
                        // alias.
                        if (pkEntidade.Tabela == nomeTabbelaProxy)
                        {
                            // Only the first identifier's value is tested for emptiness. When it
                            // is empty, the field is matched as empty string or NULL instead of by
                            // an IN list.
                            if (!string.IsNullOrEmpty(pkEntidade.Valor))
                            {
                                sqlParteWhere = sqlParteWhere + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + pkEntidade.Campo + delimitadorDir + $" IN (";
                                bool primeiroIdentificador = true;
                                idsEntidades.ForEach((ids) =>
                                {
                                    // A comma goes before every value except the first in the IN
                                    // list.
                                    if (primeiroIdentificador)
                                        primeiroIdentificador = false;
                                    else
                                        sqlParteWhere = sqlParteWhere + ", ";
                                    // The value for the same field is looked up on each
                                    // identifier. A null Valor is written as '' instead of being
                                    // formatted.
                                    var valorChave = ids.ChavePrimariaProxy.FirstOrDefault(pk => pk.Campo == pkEntidade.Campo).Valor?.ToString();
                                    // With aspas "" and values 10 and 20, the list is IN (10, 20).
                                    // With aspas "'" and value O'Neil, the list gets 'O''Neil'.
                                    sqlParteWhere = sqlParteWhere + (valorChave == null ? "''" : FormatarValorChaveSql(valorChave, aspas));
                                });
                                sqlParteWhere = sqlParteWhere + ")";
                            }
                            else
                            {
                                // Gives ([a1].[Campo] = '' OR [a1].[Campo] IS NULL), so both blank
                                // and missing values match.
                                sqlParteWhere = sqlParteWhere + "(";
                                sqlParteWhere = sqlParteWhere + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + pkEntidade.Campo + delimitadorDir + " = '' OR ";
                                sqlParteWhere = sqlParteWhere + delimitadorEsq + apelidoTabelaPrincipal + delimitadorDir + "." + delimitadorEsq + pkEntidade.Campo + delimitadorDir + " IS NULL";
                                sqlParteWhere = sqlParteWhere + ")";

                            }
                        }
                        else
                        {
                            // The auxiliary table is taken from the principal binding, whichever
                            // side of the link the searched entity is on.
                            BindProxyTabelaAuxiliar tabelaAuxiliar = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == pkEntidade.Tabela && !string.IsNullOrEmpty(pkEntidade.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkEntidade.IdTabelaAuxiliar);

                            // The auxiliary table's IdTabelaParaSQL is the alias used by its join
                            // and its selected columns. The filter goes through that same alias.
                            if (tabelaAuxiliar != null)
                            {
                                if (!string.IsNullOrEmpty(pkEntidade.Valor))
                                {
                                    // Builds the same IN list as the principal-table branch, only
                                    // under the auxiliary alias.
                                    sqlParteWhere = sqlParteWhere + delimitadorEsq + tabelaAuxiliar.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + pkEntidade.Campo + delimitadorDir + $" IN (";
                                    bool primeiroIdentificador = true;
                                    idsEntidades.ForEach((ids) =>
                                    {
                                        if (primeiroIdentificador)
                                            primeiroIdentificador = false;
                                        else
                                            sqlParteWhere = sqlParteWhere + ", ";

                                        var valor = ids.ChavePrimariaProxy.FirstOrDefault(pk => pk.Campo == pkEntidade.Campo).Valor?.ToString();
                                        if (valor != null)
                                        {
                                            sqlParteWhere = sqlParteWhere + FormatarValorChaveSql(valor, aspas);
                                        }
                                        else
                                        {
                                            sqlParteWhere = sqlParteWhere + "''";
                                        }
                                    });
                                    sqlParteWhere = sqlParteWhere + ")";
                                }
                                else
                                {
                                    // Same empty-or-NULL test as above, through the auxiliary
                                    // alias.
                                    sqlParteWhere = sqlParteWhere + "(";
                                    sqlParteWhere = sqlParteWhere + delimitadorEsq + tabelaAuxiliar.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + pkEntidade.Campo + delimitadorDir + " = '' OR ";
                                    sqlParteWhere = sqlParteWhere + delimitadorEsq + tabelaAuxiliar.IdTabelaParaSQL + delimitadorDir + "." + delimitadorEsq + pkEntidade.Campo + delimitadorDir + " IS NULL";
                                    sqlParteWhere = sqlParteWhere + ")";
                                }
                            }
                            else // se campo pertence a uma tabela auxiliar mas nenhuma foi configurada no escopo do objeto, pode ser simplesmente ignorada pois já está desconsiderada de ser retornada na seleção de campos de retorno da query
                            {
                                // Clearing the whole part drops this entity's group, including key
                                // fields added before it and its separator. Such a field was never
                                // selected, as the comment above says.
                                sqlParteWhere = string.Empty;
                                // The flag is reset to true only when no earlier group was kept.
                                // That way, the next group that is kept starts with " OR " only if
                                // something comes before it.
                                primeiraVarredura = where == string.Empty;
                                break;
                            }
                        }
                    }
                    // The part is empty when it was cleared above. Otherwise ") " closes the
                    // parenthesis opened for this entity's group.
                    if (sqlParteWhere != string.Empty)
                        where = where + sqlParteWhere + ") ";

                }
            }
            // All groups are wrapped in one outer parenthesis. When every entry was skipped, "" is
            // returned, not null.
            if (where != string.Empty)
                op = op + "(" + where + ")";
            else
                return "";

            // Only selected conditions attached to the linked entity's model or to the link's
            // model are used, matched by NomeObjeto. Conditions on the principal side are not
            // applied here.
            if (explodirComCondicoes)
            {
                // GetType() equality matches only objects whose exact type is Entidade (or Ligacao
                // below), so subclasses are excluded.
                var condicoesObjetosEntidadesTabelaLigada = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoCampo && con.Objeto.GetType() == typeof(Entidade)).Where(con => ((Entidade)con.Objeto).EntidadeModelo.Nome == bindProxyEntidadeLigada.NomeObjeto).ToList();
                var condicoesObjetosLigacoesTabelaLigada = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoCampo && con.Objeto.GetType() == typeof(Ligacao)).Where(con => ((Ligacao)con.Objeto).LigacaoModelo.Nome == bindProxyLigacao.NomeObjeto).ToList();
                // The first field condition, whether on the entity or the link, opens " AND (".
                // Each later one is joined by its own EOu. An empty value, "e" or "and" gives AND,
                // and "ou" or "or" gives OR, compared in lower case.
                var verificarFirstIfstatementCondicoesObjetos = true;
                foreach (var condicao in condicoesObjetosEntidadesTabelaLigada)
                {
                    var condicaoEouOu = condicao.EOu == null ? null : condicao.EOu.ToLower();
                    if (!verificarFirstIfstatementCondicoesObjetos)
                    {
                        if (string.IsNullOrEmpty(condicaoEouOu) || condicaoEouOu == "e" || condicaoEouOu == "and")
                            op += " AND ";
                        else if (condicaoEouOu == "ou" || condicaoEouOu == "or")
                            op += " OR ";
                    }
                    else
                    {
                        op += " AND (";
                        verificarFirstIfstatementCondicoesObjetos = false;
                    }
                    // The helper receives the linked entity's binding plus the quoting settings,
                    // and its fragment is appended directly.
                    op += GerarCondicaoParaObjetosBasesIntegradas(bindProxyEntidadeLigada, condicao, bindsProxy, ligacao, delimitadorEsq, delimitadorDir, isSQLServer);
                }
                // The link's field conditions continue the same group, because the flag is shared.
                // One parenthesis therefore spans both lists.
                foreach (var condicao in condicoesObjetosLigacoesTabelaLigada)
                {
                    var condicaoEouOu = condicao.EOu == null ? null : condicao.EOu.ToLower();
                    if (!verificarFirstIfstatementCondicoesObjetos)
                    {
                        if (string.IsNullOrEmpty(condicaoEouOu) || condicaoEouOu == "e" || condicaoEouOu == "and")
                            op += " AND ";
                        else if (condicaoEouOu == "ou" || condicaoEouOu == "or")
                            op += " OR ";
                    }
                    else
                    {
                        op += " AND (";
                        verificarFirstIfstatementCondicoesObjetos = false;
                    }

                    op += GerarCondicaoParaObjetosBasesIntegradas(bindProxyLigacao, condicao, bindsProxy, ligacao, delimitadorEsq, delimitadorDir, isSQLServer);
                }
                // The group is closed only if at least one field condition opened it.
                if (!verificarFirstIfstatementCondicoesObjetos)
                {
                    op += ")";
                }

                var condicoesQuantidadesTabelaEntidade = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoContagem && con.Objeto.GetType() == typeof(Entidade)).Where(con => ((Entidade)con.Objeto).EntidadeModelo.Nome == bindProxyEntidadeLigada.NomeObjeto).ToList();
                var condicoesQuantidadesTabelaLigacao = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoContagem && con.Objeto.GetType() == typeof(Ligacao)).Where(con => ((Ligacao)con.Objeto).LigacaoModelo.Nome == bindProxyLigacao.NomeObjeto).ToList();
                // Each count condition is joined with AND. The helper fills
                // aliasOriginalcomAliasRenovado. Each pair's first string is replaced with the
                // second across the whole text built so far, before the subquery is appended, so
                // the new subquery text itself is not rewritten.
                foreach (var condicao in condicoesQuantidadesTabelaEntidade)
                {
                    op += " AND ";
                    List<Tuple<string, string>> aliasOriginalcomAliasRenovado = new List<Tuple<string, string>>();
                    // The field conditions of both the entity and the link are passed together,
                    // merged with Union, so the count can take them into account.
                    var condicaoComSelectGroupBy = GerarCondicaoDeContagemParaEntidadeBasesIntegradas(entidadeLigada, entidadePesquisada, ligacao, condicao, condicoesObjetosEntidadesTabelaLigada.Union(condicoesObjetosLigacoesTabelaLigada).ToList(), bindsProxy, delimitadorEsq, delimitadorDir, isSQLServer, aliasOriginalcomAliasRenovado);
                    foreach (var alias in aliasOriginalcomAliasRenovado)
                    {
                        op = op.Replace(alias.Item1, alias.Item2);
                    }
                    op += condicaoComSelectGroupBy;
                }
                // Link count conditions are joined with AND. They get no alias rewrite, but they
                // do receive the null wrappers.
                foreach (var condicao in condicoesQuantidadesTabelaLigacao)
                {
                    op += " AND ";
                    op += GerarCondicaoDeContagemParaLigacaoBasesIntegradas(entidadeLigada, entidadePesquisada, ligacao, condicao, condicoesObjetosEntidadesTabelaLigada.Union(condicoesObjetosLigacoesTabelaLigada).ToList(), bindsProxy, delimitadorEsq, delimitadorDir, isSQLServer, delimitadorFuncaoEsq, delimitadorFuncaoDir);
                }
                // Sum conditions use the same filter as above with CondicaoSoma.
                var condicoesAtributoSomasTabelaEntidade = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoSoma && con.Objeto.GetType() == typeof(Entidade)).Where(con => ((Entidade)con.Objeto).EntidadeModelo.Nome == bindProxyEntidadeLigada.NomeObjeto).ToList();
                var condicoesAtributoSomasTabelaLigacao = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoSoma && con.Objeto.GetType() == typeof(Ligacao)).Where(con => ((Ligacao)con.Objeto).LigacaoModelo.Nome == bindProxyLigacao.NomeObjeto).ToList();

                // Each sum helper is called once with its whole list. No connector is added here,
                // and whatever the helper returns is appended directly.
                if (condicoesAtributoSomasTabelaEntidade.Any())
                    op += GerarCondicaoDeSomaParaEntidadeBasesIntegradas(entidadeLigada, entidadePesquisada, ligacao, condicoesAtributoSomasTabelaEntidade, condicoesObjetosEntidadesTabelaLigada.Union(condicoesObjetosLigacoesTabelaLigada).ToList(), bindsProxy, delimitadorEsq, delimitadorDir, isSQLServer, delimitadorFuncaoEsq, delimitadorFuncaoDir);
                if (condicoesAtributoSomasTabelaLigacao.Any())
                    op += GerarCondicaoDeSomaParaLigacaoBasesIntegradas(entidadeLigada, entidadePesquisada, ligacao, condicoesAtributoSomasTabelaLigacao, condicoesObjetosEntidadesTabelaLigada.Union(condicoesObjetosLigacoesTabelaLigada).ToList(), bindsProxy, delimitadorEsq, delimitadorDir, isSQLServer, delimitadorFuncaoEsq, delimitadorFuncaoDir);
            }

            // The statement ends with the WHERE groups, or with the last condition fragment when
            // conditions were applied.
            return op;
        }

        /// <summary>
        /// Writes one key value as an SQL literal. It is written bare only when aspas is empty (a
        /// numeric or boolean type), the value is non-empty and has no "--", and every character is
        /// a letter, digit, '.', '-' or '+'. For example, "42" and "-3.5" stay bare.
        /// </summary>
        private static string FormatarValorChaveSql(string valor, string aspas)
        {
            if (string.IsNullOrEmpty(aspas) && !string.IsNullOrEmpty(valor) && !valor.Contains("--") && valor.All(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '+'))
                return valor;
            // Everything else is single-quoted with each quote doubled. "12; x" becomes '12; x'
            // and O'Neil becomes 'O''Neil'.
            return "'" + valor.Replace("'", "''") + "'";
        }
    }
}
