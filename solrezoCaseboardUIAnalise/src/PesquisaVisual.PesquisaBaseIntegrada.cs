/*
 * Turns the entities and links drawn on the analysis board into one SQL query against an
 * integrated database, runs it, and then either exports the rows to a file or turns them into
 * result entities and links. PesquisarBaseIntegrada reads the board's negative-ID items on the UI
 * thread and maps each one through its BindProxyItem to tables and fields. It then writes the
 * SELECT list, the FROM with its INNER JOINs, and WHERE conditions taken from the class's
 * Condicoes in three passes. Identifier quotes and the null wrapper for join keys are chosen once
 * from the connection's database type and passed to the join and condition helpers. Board,
 * Condicoes, IdTipoDadoPesquisadoParaRemover and ErroNaPesquisa are shared with the rest of the
 * partial class. Any exception stops the search, shows its message and sets ErroNaPesquisa.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using ExcelDataReader;
using Microsoft.Win32;
using Npgsql;
using Postgres = Npgsql;
namespace _solrezo.Caseboard.UI.Analise
{
public partial class PesquisaVisual
{
/// <summary>
/// Builds and runs the search for one integrated-base configuration. bindsProxy maps board object
/// Guids to proxy tables and fields. The two result lists are filled in place from the returned
/// rows, unless saidaParaArquivo is true: then the rows go to nomeArquivo and the lists are left
/// alone. Errors are not rethrown. They end the method through the catch, which shows the message
/// and sets ErroNaPesquisa, so callers must check that flag and may find the lists partly filled.
/// </summary>
public void PesquisarBaseIntegrada(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<BindProxyItem> bindsProxy, List<Entidade> entidadesResultadoBusca, List<Ligacao> ligacoesResultadoBusca, bool saidaParaArquivo, string nomeArquivo)
{
// Holds the SELECT list until " FROM " is appended. That text is then parked in tabelasAux, and
// this variable is reused for the FROM body and finally for the whole statement.
var instrucaoSQL = "";
List<EntidadeVisual> entidadesVisuaisPesquisa = new List<EntidadeVisual>();
List<LigacaoVisual> ligacoesVisuaisPesquisa = new List<LigacaoVisual>();
// Dispatcher.Invoke runs the delegate synchronously on the UI thread, so both lists are complete
// before the query is built. Only board items whose ID is negative take part in the search.
Application.Current.Dispatcher.Invoke(delegate
{
entidadesVisuaisPesquisa = Board.GetEntidadesVisuais().Where(x => ((x.ID < 0))).ToList();
ligacoesVisuaisPesquisa = Board.GetLigacoesVisuais().Where(x => ((x.ID < 0))).ToList();
});
// In the SELECT loop, index picks among several binds of the same entity. It is reset before the
// FROM is written, and from then on it counts the joins that the Access branch needs for its
// opening parentheses.
var index = 0;
try
{
// Each table in the query is aliased by the Guid of the board object it stands for, or by an
// auxiliary table's IdTabelaParaSQL. These variables hold the aliases currently being written.
var idEntidadeA = "";
var idEntidadeB = "";
var idLigacao = "";
// Aliases already placed in the FROM. After the first link, this decides which end of each further
// link is joined and which is only referenced.
var lstTabelasJoins = new List<string>();
// The quote pair wraps every alias and field name. caractereDerivado and caractereDerivadoFim wrap
// each side of a join-key comparison, so that on the types that set them a null key compares as
// zero.
var caractereEsquerdaCampo = "";
var caractereDireitaCampo = "";
var caractereDerivado = "";
var caractereDerivadoFim = "";
// Set only for Access. It makes every join close an extra parenthesis and makes the final step
// open one parenthesis per join.
var isICustomSQLDatabaseType = false;
// Set when a link joins two ends on the same table without writing a join. entityA_ID and
// entityB_ID keep that pair so B's alias can later be replaced by A's.
var PermiteAutoRelacionamento = false;
var entityA_ID = string.Empty;
var entityB_ID = string.Empty;
//Só coloca quote no nome do campo, pois há casos onde que o campo é numérico.
if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.SqlServer || configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MySQL ||
configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Firebird || configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MongoDb || configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.MetaDados)
{
// For these database types, aliases and fields are written without delimiters, and join keys are
// compared without a null wrapper.
caractereEsquerdaCampo = "";
caractereDireitaCampo = "";
}
else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Access)
{
// Access writes names as [alias].[campo] and needs the parenthesised join form handled at the end.
caractereEsquerdaCampo = "[";
caractereDireitaCampo = "]";
isICustomSQLDatabaseType = true;
}
else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Postgre ||
configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Postgre)
{
// PostgreSQL uses double quotes and no null wrapper on join keys.
caractereEsquerdaCampo = "\"";
caractereDireitaCampo = "\"";
}
else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Oracle)
{
caractereEsquerdaCampo = "\"";
caractereDireitaCampo = "\"";
// Oracle compares join keys as NVL(field, 0), for example NVL("a"."id", 0) = NVL("b"."id", 0).
caractereDerivado = "NVL(";
caractereDerivadoFim = ", 0)";
}
else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.DB2 ||
configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.BIGDATA)
{
caractereEsquerdaCampo = "\"";
caractereDireitaCampo = "\"";
}
else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.SQLite)
{
caractereEsquerdaCampo = "\"";
caractereDireitaCampo = "\"";
// SQLite wraps keys with COALESCE and a text zero, giving COALESCE("a"."id", '0').
caractereDerivado = "COALESCE(";
caractereDerivadoFim = ", '0')";
}
else if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.ODBC)
{
caractereEsquerdaCampo = "\"";
caractereDireitaCampo = "\"";
}
else
{
// Any type not named above gets double quotes and ISNULL(field, 0). The trailing space in the
// closing part is carried into the SQL text.
caractereEsquerdaCampo = "\"";
caractereDireitaCampo = "\"";
caractereDerivado = "ISNULL(";
caractereDerivadoFim = ", 0) ";
}
// Stays true until the first column is written, so every column except the first is preceded by ",
// ". The same flag is reused in the FROM to mark the first link.
var virgula = true;
//Escreve o SELECT
if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Oracle)
{
// Oracle gets a plain SELECT. Every other type uses DISTINCT, so identical row combinations
// produced by the joins come back once.
instrucaoSQL = "SELECT ";
}
else
{
instrucaoSQL = "SELECT DISTINCT ";
}
// One entry per drawn entity and link that has a bind, pairing the canvas Guid with that bind. The
// FROM and the result building after the query both look up ends here by ObjetoIDCanvas.
var bindsBusca = new List<BindBuscaVisualProxy>();
// Entities are processed in the order this helper returns. When there are no links, the first of
// them is the only table in the FROM.
var entidadesVisuais = GetEntidadesVisuaisOrdenadasPorQuantidadeDeLigacoes(entidadesVisuaisPesquisa);
// Unquoted column aliases already written. A second field that would produce the same alias is
// skipped, so two binds reaching the same table and field do not repeat a column.
var informacoesSelect = new List<string>();
foreach (var entidadeBusca in entidadesVisuais)
{
idEntidadeA = entidadeBusca.Entidade.Guid;
// Both entity and link Guids are recorded in IdTipoDadoPesquisadoParaRemover, a member of the
// class, before their binds are checked.
IdTipoDadoPesquisadoParaRemover.Add(idEntidadeA);
// Takes the first bind with an ObjetoBoard whose ObjetoID equals the entity's Guid.
var bindProxy = bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID.Equals(entidadeBusca.Entidade.Guid)).FirstOrDefault();
// Applies when several binds share the entity's Guid, more than one entity is drawn, and every
// drawn entity carries that same Guid. Each successive entity then takes the next bind: the first
// gets bind 0 and the second gets bind 1. If there are more entities than such binds, the list
// index throws and the catch ends the search.
if(bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID.Equals(entidadeBusca.Entidade.Guid)).Count() > 1 && entidadesVisuais.Count() > 1)
{
if(entidadesVisuais.GroupBy(x => x.Entidade.Guid).Count()== 1)
{
bindProxy = bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID.Equals(entidadeBusca.Entidade.Guid)).ToList()[index];
index++;
}
}
// An entity without a bind adds no columns and no search entry, so later lookups in bindsBusca
// will not find it.
if (bindProxy != null)
{
var bindEntidadeBusca = new BindBuscaVisualProxy();
bindEntidadeBusca.BindProxyItem = bindProxy;
bindEntidadeBusca.ObjetoIDCanvas = entidadeBusca.Entidade.Guid;
bindEntidadeBusca.ObjetoIDProxy = bindProxy.ObjetoID;
// For entities, the related canvas id is the entity itself. Links may redirect theirs to an
// earlier entry.
bindEntidadeBusca.ObjetoIDCanvasRelacionado = entidadeBusca.Entidade.Guid;
bindsBusca.Add(bindEntidadeBusca);
// Primary keys are selected under the alias "PK" + table alias + field. The table alias is the
// entity Guid for the bind's main table, or the IdTabelaParaSQL of an auxiliary table.
foreach (var chavePrimaria in bindProxy.BindChavePrimaria)
{
if (chavePrimaria.NomeTabelaProxy == bindProxy.TabelaProxy)
{
if (!informacoesSelect.Contains("PK" + idEntidadeA + chavePrimaria.NomeCampoProxy))
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
// With double quotes, Guid g and key id, this writes "g"."id" AS "PKgid".
instrucaoSQL += caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + "PK" + idEntidadeA + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " ";
informacoesSelect.Add("PK" + idEntidadeA + chavePrimaria.NomeCampoProxy);
}
}
else
{
// A primary key names its auxiliary table by NomeTabela. A key whose table matches neither the
// main table nor any auxiliary table is left out of the SELECT.
var bindTabelaAuxiliar = bindProxy.BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == chavePrimaria.NomeTabelaProxy));
if (bindTabelaAuxiliar != null)
{
// If this auxiliary alias and field are already selected, the else branch builds a copy of the
// auxiliary table with this entity's Guid as IdTabelaPrincipal and selects the key through the
// copy's IdTabelaParaSQL instead.
if (!informacoesSelect.Contains("PK" + bindTabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy))
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
instrucaoSQL += caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + "PK" + bindTabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " ";
informacoesSelect.Add("PK" + bindTabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy);
}
else
{
var tabelaAuxVirtual = new BindProxyTabelaAuxiliar() { IdTabelaPrincipal = idEntidadeA, NomeTabela = bindTabelaAuxiliar.NomeTabela, TipoJoin = bindTabelaAuxiliar.TipoJoin, ChavesConexao = bindTabelaAuxiliar.ChavesConexao };
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
instrucaoSQL += caractereEsquerdaCampo + tabelaAuxVirtual.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + "PK" + tabelaAuxVirtual.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " ";
informacoesSelect.Add(tabelaAuxVirtual.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy);
// The copy is added to the bind object itself. Later entities, and the FROM through
// GerarJoinsTabelaAuxilarVirtual, therefore see it.
bindProxy.BindTabelasAuxiliaresVirtuais.Add(tabelaAuxVirtual);
}
}
}
}
// Attribute columns are aliased as table alias + field with no prefix. Text-like types are trimmed
// on both sides before being returned.
foreach (var camposEntidadeProxy in bindProxy.BindAtributos)
{
if (camposEntidadeProxy.CampoProxy.NomeTabelaProxy == bindProxy.TabelaProxy)
{
if (!informacoesSelect.Contains(idEntidadeA + camposEntidadeProxy.CampoProxy.NomeCampoProxy))
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
// The type test is a case-insensitive substring match. 'VARCHAR(40)' and 'nvarchar' contain 'char'
// and 'TEXT' contains 'text', so they are trimmed, while 'INTEGER' is selected as it is.
if (camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
{
instrucaoSQL += "LTRIM(RTRIM(" + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + ")) AS " + caractereEsquerdaCampo + idEntidadeA + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
else
{
instrucaoSQL += caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + idEntidadeA + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
informacoesSelect.Add(idEntidadeA + camposEntidadeProxy.CampoProxy.NomeCampoProxy);
}
}
else
{
// Attribute fields name their auxiliary table by its IdTabelaParaSQL, whereas primary keys match
// on NomeTabela. A field whose table matches no auxiliary table is not selected.
var bindTabelaAuxiliar = bindProxy.BindTabelasAuxiliares.FirstOrDefault(x => (x.IdTabelaParaSQL == camposEntidadeProxy.CampoProxy.NomeTabelaProxy));
if (bindTabelaAuxiliar != null)
{
if (!informacoesSelect.Contains(bindTabelaAuxiliar.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy))
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
if (camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
{
instrucaoSQL += "LTRIM(RTRIM(" + caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + ")) AS " + caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
else
{
instrucaoSQL += caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
informacoesSelect.Add(bindTabelaAuxiliar.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy);
}
else
{
// The alias and field are already selected, so a virtual copy is built as for primary keys, but
// with its own list of connection keys.
var TabelaAuxiliarVirtual = new BindProxyTabelaAuxiliar() { IdTabelaPrincipal = idEntidadeA, NomeTabela = bindTabelaAuxiliar.NomeTabela, TipoJoin = bindTabelaAuxiliar.TipoJoin, ChavesConexao = new List<BindProxyRelacaoTabelaAuxiliar>() };
//Cópia profunda das chaves de ligação das tabelas auxiliares.
foreach (var chaveCada in bindTabelaAuxiliar.ChavesConexao)
{
TabelaAuxiliarVirtual.ChavesConexao.Add(new BindProxyRelacaoTabelaAuxiliar() { IdTabelaPrincipal = chaveCada.IdTabelaPrincipal, NomeCampoTabelaLigada = chaveCada.NomeCampoTabelaLigada, NomeCampoTabelaPrincipal = chaveCada.NomeCampoTabelaPrincipal, NomeTabelaPrincipal = chaveCada.NomeTabelaPrincipal, NomeTabelaLigada = chaveCada.NomeTabelaLigada });
}
// The comma is decided before the duplicate-id check so the column that follows is always
// separated from the previous one.
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
//Valida se tem id repetido. Caso tenha, substitui os ids das tabelas da cópia.
if (bindProxy.BindTabelasAuxiliaresVirtuais.Select(x => x.IdTabelaParaSQL).Any(y => y == TabelaAuxiliarVirtual.IdTabelaParaSQL))
{
foreach (var item in TabelaAuxiliarVirtual.ChavesConexao)
{
item.IdTabelaPrincipal = bindProxy.BindTabelasAuxiliaresVirtuais.FirstOrDefault(x => (x.IdTabelaParaSQL == item.IdTabelaPrincipal)).IdTabelaParaSQL;
}
}
if (camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
{
instrucaoSQL += "LTRIM(RTRIM(" + caractereEsquerdaCampo + TabelaAuxiliarVirtual.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + ")) AS " + caractereEsquerdaCampo + TabelaAuxiliarVirtual.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
else
{
instrucaoSQL += caractereEsquerdaCampo + TabelaAuxiliarVirtual.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + TabelaAuxiliarVirtual.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
informacoesSelect.Add(TabelaAuxiliarVirtual.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy);
// Recorded on the bind like the primary-key copies, so the FROM can join this table under the
// copy's alias.
bindProxy.BindTabelasAuxiliaresVirtuais.Add(TabelaAuxiliarVirtual);
}
}
}
}
}
}
// From here on, index counts the joins written into the FROM. It starts at zero and is advanced
// here and by the join helpers through their out parameter.
index = 0;
// Links are processed in the order this helper derives from the ordered entities. That same order
// drives the FROM, where it decides which link writes the base table.
List<LigacaoVisual> ligacoesVisuaisOrdenadas = GetLigacoesVisuaisOrdenadasPelasEntidades(entidadesVisuais, ligacoesVisuaisPesquisa);
foreach (var ligacaoVisual in ligacoesVisuaisOrdenadas)
{
idLigacao = ligacaoVisual.Ligacao.Guid;
IdTipoDadoPesquisadoParaRemover.Add(idLigacao);
// A link's bind is matched on the link Guid, with the same ObjetoBoard filter used for entities.
var bindProxy = bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID == ligacaoVisual.Ligacao.Guid).FirstOrDefault();
if (bindProxy != null)
{
var bindEntidadeBusca = new BindBuscaVisualProxy();
bindEntidadeBusca.BindProxyItem = bindProxy;
bindEntidadeBusca.ObjetoIDCanvas = ligacaoVisual.Ligacao.Guid;
bindEntidadeBusca.ObjetoIDProxy = bindProxy.ObjetoID;
bindEntidadeBusca.ObjetoIDCanvasRelacionado = ligacaoVisual.Ligacao.Guid;
// If an earlier search entry already uses this bind's ObjetoID, the link's related canvas id and
// its column aliases switch to that entry's canvas Guid, so both share one alias.
var entidadeBusca = bindsBusca.FirstOrDefault(x => (x.BindProxyItem.ObjetoBoard != null && x.ObjetoIDProxy == bindProxy.ObjetoID));
if (entidadeBusca != null)
{
bindEntidadeBusca.ObjetoIDCanvasRelacionado = entidadeBusca.ObjetoIDCanvas;
idLigacao = entidadeBusca.ObjetoIDCanvas;
}
bindsBusca.Add(bindEntidadeBusca);
// Link primary keys come from the main table or an auxiliary table matched by NomeTabela. Unlike
// entities, a key whose alias is already taken is simply not selected again.
foreach (var chavePrimaria in bindProxy.BindChavePrimaria)
{
if (chavePrimaria.NomeTabelaProxy == bindProxy.TabelaProxy)
{
if (!informacoesSelect.Contains("PK" + idLigacao + chavePrimaria.NomeCampoProxy))
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
instrucaoSQL += caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + "PK" + idLigacao + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " ";
informacoesSelect.Add("PK" + idLigacao + chavePrimaria.NomeCampoProxy);
}
}
else
{
var bindTabelaAuxiliar = bindProxy.BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == chavePrimaria.NomeTabelaProxy));
if (bindTabelaAuxiliar != null)
{
if (!informacoesSelect.Contains("PK" + bindTabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy))
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
instrucaoSQL += caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + "PK" + bindTabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy + caractereDireitaCampo + " ";
informacoesSelect.Add("PK" + bindTabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy);
}
}
}
}
// A link attribute lies on the link's main table, on one of its auxiliary tables matched by
// IdTabelaParaSQL, or, when the link has no table of its own, on the table of one of its entities.
foreach (var camposLigacaoProxy in bindProxy.BindAtributos)
{
if (camposLigacaoProxy.CampoProxy.NomeTabelaProxy == bindProxy.TabelaProxy)
{
if (!informacoesSelect.Contains(idLigacao + camposLigacaoProxy.CampoProxy.NomeCampoProxy))
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
if (camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
{
instrucaoSQL += "LTRIM(RTRIM(" + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + ")) AS " + caractereEsquerdaCampo + idLigacao + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
else
{
instrucaoSQL += caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + idLigacao + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
informacoesSelect.Add(idLigacao + camposLigacaoProxy.CampoProxy.NomeCampoProxy);
}
}
else
{
var bindTabelaAuxiliar = bindProxy.BindTabelasAuxiliares.FirstOrDefault(x => (x.IdTabelaParaSQL == camposLigacaoProxy.CampoProxy.NomeTabelaProxy));
if (bindTabelaAuxiliar != null)
{
if (!informacoesSelect.Contains(bindTabelaAuxiliar.IdTabelaParaSQL + camposLigacaoProxy.CampoProxy.NomeCampoProxy))
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
if (camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
{
instrucaoSQL += "LTRIM(RTRIM(" + caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + ")) AS " + caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
else
{
instrucaoSQL += caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + bindTabelaAuxiliar.IdTabelaParaSQL + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
informacoesSelect.Add(bindTabelaAuxiliar.IdTabelaParaSQL + camposLigacaoProxy.CampoProxy.NomeCampoProxy);
}
}
else
{
// Columns written in this branch skip the informacoesSelect check and are not recorded there.
if (String.IsNullOrEmpty(bindProxy.TabelaProxy))
{
// The entity binds are found by NomeObjeto, without the ObjetoBoard filter. If either name matches
// no bind, reading its TabelaProxy below throws and the catch ends the search.
var BindProxyItemEntidadeA = bindsProxy.FirstOrDefault(x => x.NomeObjeto == bindProxy.NomeEntidadeA);
var BindProxyItemEntidadeB = bindsProxy.FirstOrDefault(x => x.NomeObjeto == bindProxy.NomeEntidadeB);
idEntidadeA = ligacaoVisual.Ligacao.EntidadeA.Guid;
idEntidadeB = ligacaoVisual.Ligacao.EntidadeB.Guid;
// The field is selected under entity A's alias when it lies on A's table, otherwise under B's
// alias when it lies on B's. A field on neither table is skipped.
if (camposLigacaoProxy.CampoProxy.NomeTabelaProxy == BindProxyItemEntidadeA.TabelaProxy)
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
if (camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
{
instrucaoSQL += "LTRIM(RTRIM(" + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + ")) AS " + caractereEsquerdaCampo + idEntidadeA + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
else
{
instrucaoSQL += caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + idEntidadeA + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
}
else if (camposLigacaoProxy.CampoProxy.NomeTabelaProxy == BindProxyItemEntidadeB.TabelaProxy)
{
if (!virgula)
{
instrucaoSQL += ", ";
}
else
{
virgula = false;
}
if (camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposLigacaoProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
{
instrucaoSQL += "LTRIM(RTRIM(" + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + ")) AS " + caractereEsquerdaCampo + idEntidadeB + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
else
{
instrucaoSQL += caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " AS " + caractereEsquerdaCampo + idEntidadeB + camposLigacaoProxy.CampoProxy.NomeCampoProxy + caractereDireitaCampo + " ";
}
}
}
}
}
}
}
}
//Escreve o FROM
instrucaoSQL += " FROM ";
// The SELECT text, ending in " FROM ", is parked here. The FROM body can then be built separately,
// Access's opening parentheses can be placed between the two parts at the end, and the
// self-relationship renames can target only the column list.
var tabelasAux = instrucaoSQL;
instrucaoSQL = "";
virgula = true;
// With entities but no links, only the first entity's table and its auxiliary tables are queried.
// With neither entities nor links, the FROM stays empty.
if (ligacoesVisuaisOrdenadas.Count == 0 && entidadesVisuais.Any())
{
//Não houve ligações, então, a consulta usa apenas a primeira entidade.
var primeiraEntidade = entidadesVisuais.First();
idEntidadeA = primeiraEntidade.Entidade.Guid;
var primeiroBindEntidade = bindsProxy.FirstOrDefault(x => x.ObjetoBoard != null && x.ObjetoID.Equals(primeiraEntidade.Entidade.Guid));
if (primeiroBindEntidade != null)
{
// The table is aliased by the entity Guid, which matches the column prefixes written in the
// SELECT.
instrucaoSQL += GetNomeTabelaComSchema(configuracaoBaseIntegrada, primeiroBindEntidade.TabelaProxy) + " " + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo;
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, primeiroBindEntidade, idEntidadeA, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
}
else
{
foreach (var ligacaoVisual in ligacoesVisuaisOrdenadas)
{
// Each end's search entry is found by canvas Guid. An end without a bind has no entry, and the
// property reads below then throw into the catch.
var bindBuscaEntidadeA = bindsBusca.FirstOrDefault(x => (x.ObjetoIDCanvas == ligacaoVisual.Ligacao.EntidadeA.Guid));
var bindBuscaEntidadeB = bindsBusca.FirstOrDefault(x => (x.ObjetoIDCanvas == ligacaoVisual.Ligacao.EntidadeB.Guid));
// The link must have its own search entry. Reading BindProxyItem from a missing one throws and
// ends the search.
var bindLigacaoBusca = bindsBusca.FirstOrDefault(x => (x.ObjetoIDCanvas == ligacaoVisual.Ligacao.Guid)).BindProxyItem;
BindProxyItem bindEntidadeA;
BindProxyItem bindEntidadeB;
// The ends are oriented by the link bind's NomeEntidadeA. If the drawn entity A's bind is named X
// but the link bind calls X its B end, the ids and binds are swapped, so idEntidadeA always
// matches the link bind's A side.
if (bindLigacaoBusca.NomeEntidadeA == bindBuscaEntidadeA.BindProxyItem.NomeObjeto)
{
idEntidadeA = ligacaoVisual.Ligacao.EntidadeA.Guid;
idEntidadeB = ligacaoVisual.Ligacao.EntidadeB.Guid;
bindEntidadeA = bindBuscaEntidadeA.BindProxyItem;
bindEntidadeB = bindBuscaEntidadeB.BindProxyItem;
}
else
{
idEntidadeA = ligacaoVisual.Ligacao.EntidadeB.Guid;
idEntidadeB = ligacaoVisual.Ligacao.EntidadeA.Guid;
bindEntidadeA = bindBuscaEntidadeB.BindProxyItem;
bindEntidadeB = bindBuscaEntidadeA.BindProxyItem;
}
idLigacao = ligacaoVisual.Ligacao.Guid;
var tabelaEntidadeA = bindEntidadeA.TabelaProxy;
var tabelaEntidadeB = bindEntidadeB.TabelaProxy;
var tabelaLigacao = bindLigacaoBusca.TabelaProxy;
// Only the first link reaches this branch. It writes entity A's table as the base of the FROM,
// then the link, then entity B, and afterwards virgula is false.
if (virgula)
{
instrucaoSQL += GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeA) + " " + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + " ";
// If the bind holds a virtual auxiliary table whose IdTabelaParaSQL equals this entity's Guid, the
// virtual joins are written. Otherwise the bind's regular auxiliary tables are joined.
if (bindEntidadeA.BindTabelasAuxiliaresVirtuais.Any(x => (x.IdTabelaParaSQL == idEntidadeA)))
{
instrucaoSQL += GerarJoinsTabelaAuxilarVirtual(configuracaoBaseIntegrada, bindEntidadeA, idEntidadeA, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindEntidadeA, idEntidadeA, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
// The link has no table of its own, so the entities are joined directly through the link bind's
// direct keys.
if (String.IsNullOrEmpty(tabelaLigacao))
{
if (tabelaEntidadeA != tabelaEntidadeB)
{
// For the default type this yields INNER JOIN T2 "b" ON (ISNULL("a"."k", 0)  = ISNULL("b"."k", 0)
// ), with one comparison per key pair joined by AND.
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeB) + " " + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
// Only the first direct key set is used. If the link bind has none, FirstOrDefault returns null
// and the loop throws into the catch.
foreach (var chaveLigacao in bindLigacaoBusca.BindConnectionKeysDirect.FirstOrDefault().ConnectionKeysDirect)
{
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveLigacao.CampoEntidadeA.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveLigacao.CampoEntidadeB.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
// For Access, the extra ")" closes the group that the final step opens for this join.
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
}
else //auto relacionamentos
{
// Both ends are on one table, so no second table is joined. Instead, every quoted B alias in the
// column list is rewritten to A's: "b"."nome" AS "bnome" becomes "a"."nome" AS "bnome", so the
// column keeps its name but reads A's table.
tabelasAux = tabelasAux.Replace(caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo, caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo);
PermiteAutoRelacionamento = true;
entityA_ID = idEntidadeA;
entityB_ID = idEntidadeB;
}
}
else
{
// The key set is looked up by the bind of the drawn entity A. Its TabelaProxy may belong to either
// end, depending on the order of the link's keys. With no match, an exception is raised and
// handled by the catch below.
var camposChaveLigacaoEntidadeA = bindLigacaoBusca.BindConnectionKeys.FirstOrDefault(x => (x.IdBindEntidadeLigada == bindBuscaEntidadeA.BindProxyItem.ID)); //Pode não ser a entidade A (depende da ordem da lista de ligação)
if (camposChaveLigacaoEntidadeA == null) { throw new NullReferenceException("Object null exception."); }
// The link has its own table. The next cases differ by where that table sits: on B's table, in the
// key set's link fields, or only on auxiliary tables.
if (tabelaLigacao != tabelaEntidadeA)
{
if (tabelaLigacao == tabelaEntidadeB)
{
// The link's table is B's table, so it is joined once under B's alias. Its ON compares A's fields
// with B's, or with an auxiliary alias for keys held elsewhere.
instrucaoSQL += " INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaLigacao) + " " + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveCada in camposChaveLigacaoEntidadeA.ConnectionKeys)
{
// A key whose link field lies on another table is compared against that auxiliary table's alias,
// taken from the link bind by NomeTabela. idLigacao and tabelaLigacao are restored after each key,
// so the next key starts from the link's own table.
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
idLigacao = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao)).IdTabelaParaSQL;
}
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
if (tabelaLigacao == tabelaEntidadeB)
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
else
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
idLigacao = ligacaoVisual.Ligacao.Guid; //TabelaAux são anexadas a entidade da ligação, então, é rastreado a ligação para anexar os proximos SQL's ao board.
tabelaLigacao = bindLigacaoBusca.TabelaProxy;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
// Inside the loop, tabelaLigacao was restored to the link's table, which in this branch is B's
// table. The link's auxiliary joins are therefore attached under B's alias.
if (tabelaLigacao == tabelaEntidadeB)
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindLigacaoBusca, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindLigacaoBusca, idLigacao, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
}
else if (camposChaveLigacaoEntidadeA.ConnectionKeys.Select(x => x.CampoLigacao).Select(x => x.NomeTabelaProxy).Contains(tabelaLigacao))
{
instrucaoSQL += " INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaLigacao) + " " + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveCada in camposChaveLigacaoEntidadeA.ConnectionKeys)
{
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
idLigacao = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao)).IdTabelaParaSQL;
}
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
if (tabelaLigacao == tabelaEntidadeB)
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
else
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
idLigacao = ligacaoVisual.Ligacao.Guid; //TabelaAux são anexadas a entidade da ligação, então, é rastreado a ligação para anexar os proximos SQL's ao board.
tabelaLigacao = bindLigacaoBusca.TabelaProxy;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
if (tabelaLigacao == tabelaEntidadeB)
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindLigacaoBusca, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindLigacaoBusca, idLigacao, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
}
else
{
// None of A's keys lies on the link table. Each key's auxiliary table is joined first, with an ON
// comparing A to it. The link's own join, with ON conditions from the link to those auxiliary
// aliases, is collected in SQLJoinTabelasLigacao and appended afterwards, once those aliases exist
// in the FROM.
var SQLJoinTabelasLigacao = " INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaLigacao) + " " + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
// Maps an auxiliary table name to the alias it was joined under, so later keys on that table reuse
// it.
var auxiliaresJuntadas = new Dictionary<string, string>();
foreach (var chaveCada in camposChaveLigacaoEntidadeA.ConnectionKeys)
{
// " AND " only joins the link's ON conditions; each INNER JOIN written here closes its own ON.
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
SQLJoinTabelasLigacao += " AND ";
sChavesLigacao = false;
}
if (auxiliaresJuntadas.ContainsKey(chaveCada.CampoLigacao.NomeTabelaProxy))
{
// A further key on an auxiliary table already joined is compared in the link's ON, so the table is not joined twice under one alias.
SQLJoinTabelasLigacao += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + auxiliaresJuntadas[chaveCada.CampoLigacao.NomeTabelaProxy] + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
continue;
}
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
var tabelaAux = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao));
var camposChave = tabelaAux.ChavesConexao.FirstOrDefault(x => (x.NomeTabelaLigada == tabelaLigacao));
idLigacao = ligacaoVisual.Ligacao.Guid;
// Writes the link-to-auxiliary condition, for example "l"."cod" = "aux"."cod", using the auxiliary
// table's first connection key that names it as the linked table.
SQLJoinTabelasLigacao += caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposChave.NomeCampoTabelaPrincipal + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + tabelaAux.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposChave.NomeCampoTabelaLigada + caractereDireitaCampo + caractereDerivadoFim;
idLigacao = tabelaAux.IdTabelaParaSQL;
auxiliaresJuntadas[tabelaLigacao] = idLigacao;
}
instrucaoSQL += " INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaLigacao) + " " + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + " ON (";
index++;
if (tabelaLigacao == tabelaEntidadeB)
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
else
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
idLigacao = ligacaoVisual.Ligacao.Guid; //TabelaAux são anexadas a entidade da ligação, então, é rastreado a ligação para anexar os proximos SQL's ao board.
tabelaLigacao = bindLigacaoBusca.TabelaProxy;
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
}
SQLJoinTabelasLigacao += ") "; if (isICustomSQLDatabaseType) SQLJoinTabelasLigacao += ") "; //fechar parênteses
instrucaoSQL += SQLJoinTabelasLigacao;
}
}
else
{
// The link's table is A's table, so only the link's auxiliary tables are joined, under A's alias.
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindLigacaoBusca, idEntidadeA, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
// B still needs its own join unless B's table is the link's table, which was joined above under
// B's alias.
if (tabelaEntidadeB != tabelaLigacao)
{
// This branch is taken when the two tables differ, or when they are the same table and both ends'
// binds have the same NomeObjeto. B's keys come from the key set of drawn entity B.
if (tabelaEntidadeB == tabelaEntidadeA && bindBuscaEntidadeA.BindProxyItem.NomeObjeto == bindBuscaEntidadeB.BindProxyItem.NomeObjeto || tabelaEntidadeB != tabelaEntidadeA)
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeB) + " " + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
// B's keys are looked up by the bind of drawn entity B. When there is no match, the join is
// written with an empty ON ().
var camposChavePrincipal = bindLigacaoBusca.BindConnectionKeys.FirstOrDefault(x => (x.IdBindEntidadeLigada == bindBuscaEntidadeB.BindProxyItem.ID));
if (camposChavePrincipal != null)
{
foreach (var chaveCada in camposChavePrincipal.ConnectionKeys)
{
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
idLigacao = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao)).IdTabelaParaSQL;
}
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
// A key whose link field is not on A's table is compared from the link or auxiliary alias to B.
// Otherwise A's alias is used on the left.
if (tabelaLigacao != tabelaEntidadeA)
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
else
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
idLigacao = ligacaoVisual.Ligacao.Guid; //TabelaAux são anexadas a entidade da ligação, então, é rastreado a ligação para anexar os proximos SQL's ao board.
tabelaLigacao = bindLigacaoBusca.TabelaProxy;
}
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
}
else if (tabelaEntidadeB == tabelaEntidadeA && bindBuscaEntidadeA.BindProxyItem.NomeObjeto != bindBuscaEntidadeB.BindProxyItem.NomeObjeto || tabelaEntidadeB != tabelaEntidadeA)
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeB) + " " + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
var camposChavePrincipal = bindLigacaoBusca.BindConnectionKeys.FirstOrDefault(x => (x.IdBindEntidadeLigada == bindBuscaEntidadeA.BindProxyItem.ID));
if (camposChavePrincipal != null)
{
foreach (var chaveCada in camposChavePrincipal.ConnectionKeys)
{
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
idLigacao = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao)).IdTabelaParaSQL;
}
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
if (tabelaLigacao != tabelaEntidadeA)
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
else
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
idLigacao = ligacaoVisual.Ligacao.Guid; //TabelaAux são anexadas a entidade da ligação, então, é rastreado a ligação para anexar os proximos SQL's ao board.
tabelaLigacao = bindLigacaoBusca.TabelaProxy;
}
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
}
}
}
// B's auxiliary tables follow its join, as virtual copies if one carries B's Guid, otherwise as
// the bind's regular ones.
if (bindEntidadeB.BindTabelasAuxiliaresVirtuais.Any(x => (x.IdTabelaParaSQL == idEntidadeB)))
{
instrucaoSQL += GerarJoinsTabelaAuxilarVirtual(configuracaoBaseIntegrada, bindEntidadeB, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindEntidadeB, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
// Both ends are now in the FROM. Later links test this list to decide which end still needs a
// join.
lstTabelasJoins.Add(idEntidadeA);
lstTabelasJoins.Add(idEntidadeB);
// Every later link goes through the branches below. A link whose ends are both missing from
// lstTabelasJoins and that has a table of its own matches none of them and adds no join.
virgula = false;
}
else if (String.IsNullOrEmpty(tabelaLigacao))
{
// If both ends are already joined, nothing is written for this link.
if (!lstTabelasJoins.Contains(idEntidadeA) || !lstTabelasJoins.Contains(idEntidadeB))
{
if (lstTabelasJoins.Contains(idEntidadeA))
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeB) + " " + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveLigacao in bindLigacaoBusca.BindConnectionKeysDirect.FirstOrDefault().ConnectionKeysDirect)
{
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveLigacao.CampoEntidadeA.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveLigacao.CampoEntidadeB.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
if (bindEntidadeB.BindTabelasAuxiliaresVirtuais.Any(x => (x.IdTabelaParaSQL == idEntidadeB)))
{
instrucaoSQL += GerarJoinsTabelaAuxilarVirtual(configuracaoBaseIntegrada, bindEntidadeB, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindEntidadeB, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
}
else if (lstTabelasJoins.Contains(idEntidadeB))
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeA) + " " + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveLigacao in bindLigacaoBusca.BindConnectionKeysDirect.FirstOrDefault().ConnectionKeysDirect)
{
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveLigacao.CampoEntidadeA.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveLigacao.CampoEntidadeB.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
if (bindEntidadeA.BindTabelasAuxiliaresVirtuais.Any(x => (x.IdTabelaParaSQL == idEntidadeA)))
{
instrucaoSQL += GerarJoinsTabelaAuxilarVirtual(configuracaoBaseIntegrada, bindEntidadeA, idEntidadeA, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindEntidadeA, idEntidadeA, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
}
else
{
// Neither end is in the list yet. B is joined, or on a shared table the self-relationship rename
// is applied as on the first link.
if (tabelaEntidadeA != tabelaEntidadeB)
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeB) + " " + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveLigacao in bindLigacaoBusca.BindConnectionKeysDirect.FirstOrDefault().ConnectionKeysDirect)
{
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveLigacao.CampoEntidadeA.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveLigacao.CampoEntidadeB.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
}
else //auto relacionamentos
{
tabelasAux = tabelasAux.Replace(caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo, caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo);
PermiteAutoRelacionamento = true;
entityA_ID = idEntidadeA;
entityB_ID = idEntidadeB;
}
// This branch tests B's virtual tables and joins B's tables.
if (bindEntidadeB.BindTabelasAuxiliaresVirtuais.Any(x => (x.IdTabelaParaSQL == idEntidadeB)))
{
instrucaoSQL += GerarJoinsTabelaAuxilarVirtual(configuracaoBaseIntegrada, bindEntidadeB, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindEntidadeB, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
lstTabelasJoins.Add(idEntidadeA);
lstTabelasJoins.Add(idEntidadeB);
}
}
}
else if (lstTabelasJoins.Contains(idEntidadeA))
{
var camposChaveLigacaoEntidadeA = bindLigacaoBusca.BindConnectionKeys.FirstOrDefault(x => (x.IdBindEntidadeLigada == bindBuscaEntidadeA.BindProxyItem.ID));
// A missing key set for drawn entity A is raised here and ends the search through the catch.
if (camposChaveLigacaoEntidadeA == null) { throw new NullReferenceException("Object null exception."); }
if (tabelaLigacao != tabelaEntidadeA && tabelaLigacao != tabelaEntidadeB)
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaLigacao) + " " + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveCada in camposChaveLigacaoEntidadeA.ConnectionKeys)
{
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
if (bindEntidadeA.BindTabelasAuxiliaresVirtuais.Any(x => (x.IdTabelaParaSQL == idEntidadeA)))
{
instrucaoSQL += GerarJoinsTabelaAuxilarVirtual(configuracaoBaseIntegrada, bindEntidadeA, idEntidadeA, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
// Without a virtual copy for A, the link's auxiliary tables are joined under the link's alias.
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindLigacaoBusca, idLigacao, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
}
// B is already in the FROM, so no join is written. B's comparisons are appended as an extra AND
// group right after the last ON written, which extends that join's condition.
if (lstTabelasJoins.Contains(idEntidadeB))
{
instrucaoSQL += " AND (";
var sChavesLigacao = true;
// If the link bind has no key set for drawn entity B, FirstOrDefault returns null and reading
// ConnectionKeys throws into the catch.
foreach (var chaveCada in bindLigacaoBusca.BindConnectionKeys.FirstOrDefault(x => (x.IdBindEntidadeLigada == bindBuscaEntidadeB.BindProxyItem.ID)).ConnectionKeys)
{
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
idLigacao = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao)).IdTabelaParaSQL;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
idLigacao = ligacaoVisual.Ligacao.Guid; //TabelaAux são anexadas a entidade da ligação, então, é rastreado a ligação para anexar os proximos SQL's ao board.
tabelaLigacao = bindLigacaoBusca.TabelaProxy;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
}
else
{
// On a shared table nothing is joined for B here. Otherwise B is joined with its fields compared
// to the link or auxiliary alias.
if (tabelaEntidadeB != tabelaEntidadeA)
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeB) + " " + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveCada in bindLigacaoBusca.BindConnectionKeys.FirstOrDefault(x => (x.IdBindEntidadeLigada == bindBuscaEntidadeB.BindProxyItem.ID)).ConnectionKeys)
{
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
idLigacao = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao)).IdTabelaParaSQL;
}
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindEntidadeB, idEntidadeB, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
lstTabelasJoins.Add(idEntidadeB);
}
}
}
else if (lstTabelasJoins.Contains(idEntidadeB))
{
// B is already joined. Its key set is read without a null check, so a link bind lacking one throws
// on first use.
var camposChaveLigacaoEntidadeB = bindLigacaoBusca.BindConnectionKeys.FirstOrDefault(x => (x.IdBindEntidadeLigada == bindBuscaEntidadeB.BindProxyItem.ID));
if (tabelaLigacao != tabelaEntidadeB)
{
// When the link's table holds some of B's link fields, it is joined under its own alias from B's
// side. Otherwise the auxiliary-first construction is used, mirroring the one for A.
if (camposChaveLigacaoEntidadeB.ConnectionKeys.Select(x => x.CampoLigacao).Select(x => x.NomeTabelaProxy).Contains(tabelaLigacao))
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaLigacao) + " " + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveCada in camposChaveLigacaoEntidadeB.ConnectionKeys)
{
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
idLigacao = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao)).IdTabelaParaSQL;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindLigacaoBusca, idLigacao, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
}
else
{
// Same order as for A: each auxiliary table is joined first with an ON from B, and the link's join
// with its link-to-auxiliary conditions is appended after them.
var SQLJoinTabelasLigacao = " INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaLigacao) + " " + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
var auxiliaresJuntadas = new Dictionary<string, string>();
foreach (var chaveCada in camposChaveLigacaoEntidadeB.ConnectionKeys)
{
// " AND " only joins the link's ON conditions; each INNER JOIN written here closes its own ON.
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
SQLJoinTabelasLigacao += " AND ";
sChavesLigacao = false;
}
if (auxiliaresJuntadas.ContainsKey(chaveCada.CampoLigacao.NomeTabelaProxy))
{
// A further key on an auxiliary table already joined is compared in the link's ON, so the table is not joined twice under one alias.
SQLJoinTabelasLigacao += caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + auxiliaresJuntadas[chaveCada.CampoLigacao.NomeTabelaProxy] + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
continue;
}
if (tabelaLigacao != chaveCada.CampoLigacao.NomeTabelaProxy)
{
tabelaLigacao = chaveCada.CampoLigacao.NomeTabelaProxy;
var ligacao = bindLigacaoBusca.ObjetoBoard as Ligacao;
var tabelaAux = bindsProxy.Where(x => (x.ObjetoBoard != null && x.ObjetoID == ligacao.Guid)).FirstOrDefault().BindTabelasAuxiliares.FirstOrDefault(x => (x.NomeTabela == tabelaLigacao));
var camposChave = tabelaAux.ChavesConexao.FirstOrDefault(x => (x.NomeTabelaLigada == tabelaLigacao));
idLigacao = ligacaoVisual.Ligacao.Guid;
SQLJoinTabelasLigacao += caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposChave.NomeCampoTabelaPrincipal + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + tabelaAux.IdTabelaParaSQL + caractereDireitaCampo + "." + caractereEsquerdaCampo + camposChave.NomeCampoTabelaLigada + caractereDireitaCampo + caractereDerivadoFim;
idLigacao = tabelaAux.IdTabelaParaSQL;
auxiliaresJuntadas[tabelaLigacao] = idLigacao;
}
instrucaoSQL += " INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaLigacao) + " " + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + " ON (";
index++;
if (tabelaLigacao == tabelaEntidadeB)
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
else
{
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeB + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
idLigacao = ligacaoVisual.Ligacao.Guid; //TabelaAux são anexadas a entidade da ligação, então, é rastreado a ligação para anexar os proximos SQL's ao board.
tabelaLigacao = bindLigacaoBusca.TabelaProxy;
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
}
SQLJoinTabelasLigacao += ") "; if (isICustomSQLDatabaseType) SQLJoinTabelasLigacao += ") "; //fechar parênteses
instrucaoSQL += SQLJoinTabelasLigacao;
}
}
// Then A is joined from the link alias using drawn A's key set, unless A shares B's table.
if (tabelaEntidadeA != tabelaEntidadeB)
{
instrucaoSQL += "INNER JOIN " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaEntidadeA) + " " + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + " ON (";
index++;
var sChavesLigacao = true;
foreach (var chaveCada in bindLigacaoBusca.BindConnectionKeys.FirstOrDefault(x => (x.IdBindEntidadeLigada == bindBuscaEntidadeA.BindProxyItem.ID)).ConnectionKeys)
{
if (sChavesLigacao)
{
sChavesLigacao = false;
}
else
{
instrucaoSQL += " AND ";
sChavesLigacao = false;
}
instrucaoSQL += caractereDerivado + caractereEsquerdaCampo + idEntidadeA + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoEntidadeLigada.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim + " = " + caractereDerivado + caractereEsquerdaCampo + idLigacao + caractereDireitaCampo + "." + caractereEsquerdaCampo + chaveCada.CampoLigacao.NomeCampoProxy + caractereDireitaCampo + caractereDerivadoFim;
}
instrucaoSQL += ") "; if (isICustomSQLDatabaseType) instrucaoSQL += ") "; //fechar parênteses
instrucaoSQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindEntidadeA, idEntidadeA, caractereEsquerdaCampo, caractereDireitaCampo, index, out index);
lstTabelasJoins.Add(idEntidadeA);
}
}
}
}
// Access needs one "(" per join after FROM to match the extra ")" closed by each join. With two
// joins, index is 2 and the FROM reads ((T1 a INNER JOIN T2 b ON (...)) INNER JOIN T3 c ON (...)).
if (isICustomSQLDatabaseType)
{
string fechaParenteses = "";
for (int i = 0; i < index; i++)
{
fechaParenteses += "(";
}
instrucaoSQL = tabelasAux + fechaParenteses + instrucaoSQL;
}
else
{
instrucaoSQL = tabelasAux + instrucaoSQL;
}
// The three counts decide where " WHERE " is written. The first pass opens it only when some
// condition is on an Entidade.
var quantidadeDoTipoObjeto = Condicoes.Count(x => (x.Objeto is Entidade));
var quantidadeDoTipoObjeto2 = Condicoes.Count(x => (x.Objeto is Ligacao));
var quantidadeDoTipoObjeto3 = Condicoes.Count(x => (x.Objeto is Objeto));
if (quantidadeDoTipoObjeto > 0)
{
instrucaoSQL += " WHERE ";
}
// The first pass walks every condition whose object is an Objeto and writes a plain field
// condition for each through GerarCondicaoParaObjetosBasesIntegradas.
var pesquisaVisualCondicaos = Condicoes.Where(x => ((x.Objeto is Objeto))).ToList();
var firstCondicao = true;
foreach (var condicao in pesquisaVisualCondicaos)
{
// A null, empty, "e" or "and" connector writes AND, and "ou" or "or" writes OR, compared in lower
// case. Any other word writes no connector, and the first condition never gets one.
var word = condicao.EOu == null ? null : condicao.EOu.ToLower();
if (!firstCondicao)
{
if (String.IsNullOrEmpty(word) || word == "e" || word == "and")
{
instrucaoSQL += " AND ";
}
else if (word == "ou" || word == "or")
{
instrucaoSQL += " OR ";
}
}
// A condition whose object is neither an Entidade nor a Ligacao keeps this empty bind. A link
// condition whose link is not drawn keeps it too.
BindProxyItem bind = new BindProxyItem();
if (condicao.Objeto is Entidade)
{
// An entity condition must refer to a drawn entity. Otherwise entidadeCondicao is null and the
// next line throws into the catch.
var entidadeCondicao = entidadesVisuaisPesquisa.FirstOrDefault(x => ((x.Entidade.Guid == condicao.ObjetoGuid)));
bind = bindsProxy.FirstOrDefault(x => x.ObjetoBoard != null && x.ObjetoID == entidadeCondicao.Entidade.Guid);
}
else if (condicao.Objeto is Ligacao)
{
var ligacaoCondicao = ligacoesVisuaisPesquisa.Where(x => ((x.Ligacao.Guid == condicao.ObjetoGuid))).FirstOrDefault();
if (ligacaoCondicao != null)
{
bind = bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID == ligacaoCondicao.Ligacao.Guid).FirstOrDefault();
}
}
instrucaoSQL += GerarCondicaoParaObjetosBasesIntegradas(bind, condicao, bindsProxy, caractereEsquerdaCampo, caractereDireitaCampo, isICustomSQLDatabaseType);
firstCondicao = false;
}
// With a self-relationship, every quoted B alias written so far is replaced by A's, now covering
// the FROM and the first-pass conditions. It runs only if the first pass wrote something.
if (PermiteAutoRelacionamento && pesquisaVisualCondicaos.Count > 0 )
{
instrucaoSQL = instrucaoSQL.Replace(caractereEsquerdaCampo + entityB_ID + caractereDireitaCampo, caractereEsquerdaCampo + entityA_ID + caractereDireitaCampo);
}
var pesquisaVisualCondicaos2 = Condicoes.Where(x => ((x.Objeto is Ligacao))).ToList();
var firstCondicao2 = true;
// The second pass takes link conditions. It opens WHERE itself when there were no entity
// conditions, or starts with AND when both kinds exist. Its connectors are always AND.
if (quantidadeDoTipoObjeto == 0 && quantidadeDoTipoObjeto2 > 0)
{
instrucaoSQL += " WHERE ";
}
else if (quantidadeDoTipoObjeto > 0 && quantidadeDoTipoObjeto2 > 0)
{
firstCondicao2 = false;
}
foreach (var condicao in pesquisaVisualCondicaos2)
{
if (!firstCondicao2)
{
instrucaoSQL += " AND ";
}
if (condicao.Objeto is Entidade)
{
// The count helper fills substituicoes with pairs of texts. Each pair is replaced across the whole
// statement before the condition is appended, so earlier parts can be rewritten to match it.
var substituicoes = new List<Tuple<string, string>>();
var condicaoContagem = GerarCondicaoDeContagemParaEntidadeBasesIntegradas(entidadesVisuaisPesquisa,
ligacoesVisuaisPesquisa, condicao, pesquisaVisualCondicaos, bindsProxy, caractereEsquerdaCampo,
caractereDireitaCampo, isICustomSQLDatabaseType, substituicoes);
foreach (var substituicao in substituicoes)
{
instrucaoSQL = instrucaoSQL.Replace(substituicao.Item1, substituicao.Item2);
}
instrucaoSQL += condicaoContagem;
}
else if (condicao.Objeto is Ligacao)
{
instrucaoSQL += GerarCondicaoDeContagemParaLigacaoBasesIntegradas(
entidadesVisuaisPesquisa, ligacoesVisuaisPesquisa, condicao, pesquisaVisualCondicaos,
bindsProxy, caractereEsquerdaCampo, caractereDireitaCampo, isICustomSQLDatabaseType,
caractereDerivado, caractereDerivadoFim);
}
firstCondicao2 = false;
}
// The third pass writes sum conditions once per object. It opens WHERE only when there are Objeto
// conditions but none on an Entidade or a Ligacao.
var pesquisaVisualCondicaos3 = Condicoes.Where(x => ((x.Objeto is Objeto))).ToList();
var condicoesProcessadas = new List<PesquisaVisualCondicao>();
var firstCondicao3 = true;
if (quantidadeDoTipoObjeto == 0 && quantidadeDoTipoObjeto2 == 0 && quantidadeDoTipoObjeto3 > 0)
{
instrucaoSQL += " WHERE ";
}
else if (quantidadeDoTipoObjeto > 0 || quantidadeDoTipoObjeto2 > 0)
{
if (quantidadeDoTipoObjeto3 > 0)
{
firstCondicao3 = false;
}
}
foreach (var condicao in pesquisaVisualCondicaos3)
{
if (!condicoesProcessadas.Contains(condicao))
{
var word = condicao.EOu == null ? null : condicao.EOu.ToLower();
if (!firstCondicao3)
{
if (String.IsNullOrEmpty(word) || word == "e" || word == "and")
{
instrucaoSQL += " AND ";
}
else if (word == "ou" || word == "or")
{
instrucaoSQL += " OR ";
}
}
// All conditions on the same ObjetoGuid go to the helper together and are then marked as
// processed. With c1 on X, c2 on Y and c3 on X, c1 handles c1 and c3, c2 handles itself, and c3 is
// skipped.
var condicoesDoObjeto = pesquisaVisualCondicaos3.Where(x => (x.ObjetoGuid == condicao.ObjetoGuid)).ToList();
condicoesProcessadas = condicoesProcessadas.Union(condicoesDoObjeto).ToList();
if (condicao.Objeto is Entidade)
{
instrucaoSQL += GerarCondicaoDeSomaParaEntidadeBasesIntegradas(entidadesVisuaisPesquisa, ligacoesVisuaisPesquisa, condicoesDoObjeto, pesquisaVisualCondicaos, bindsProxy, caractereEsquerdaCampo, caractereDireitaCampo, isICustomSQLDatabaseType, caractereDerivado, caractereDerivadoFim);
}
else if (condicao.Objeto is Ligacao)
{
instrucaoSQL += GerarCondicaoDeSomaParaLigacaoBasesIntegradas(entidadesVisuaisPesquisa, ligacoesVisuaisPesquisa, condicoesDoObjeto, pesquisaVisualCondicaos, bindsProxy, caractereEsquerdaCampo, caractereDireitaCampo, isICustomSQLDatabaseType, caractereDerivado, caractereDerivadoFim);
}
firstCondicao3 = false;
}
}
// .Result blocks this thread until the query returns or App's token cancels it. A failure surfaces
// as an AggregateException, whose Message is what the catch displays.
var data = new DBHelper(configuracaoBaseIntegrada.Conexao, App.CancellationTokenSource.Token).DataAdapterAsync(instrucaoSQL, true).Result;
// The audit entry, which includes the full SQL text, is written only after the query returned
// without an exception.
LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login,
configuracaoBaseIntegrada.ID, Lang.Label("Consulta"), Lang.Label("Pesquisar"),
Lang.Label("Execução_de_pesquisa_em_base_integrada_P0",
configuracaoBaseIntegrada.Nome), Convert.ToInt32(Ferramenta.AnaliseDeVinculos),
Lang.Label("Sucesso"), App.IPMaquina, instrucaoSQL, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
// Export writes the rows to nomeArquivo and returns early, so no result entities or links are
// built.
if (saidaParaArquivo)
{
CriarArquivoDeExportacao(data, nomeArquivo);
CbMessageBox.Show(Lang.Message("Arquivo_criado_com_sucesso"), Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK,
MessageBoxImagem.Informacao);
return;
}
//Alimenta ligações
var ligacoesCanvasOrigem = Board.GetLigacoesVisuais().Where(x => (x.ID <= -1)).ToList();
var entidadesCanvasDeSaida = entidadesVisuaisPesquisa.Where(x => (x.ID <= -1)).ToList();
// An end whose Entidade.IdBanco equals 1 is removed from the standalone list. Its data still
// reaches the results through the link built for it.
foreach (var canvasVisual in ligacoesCanvasOrigem)
{
App.VerificaCancelamentoDeTarefa();
//Nas ligação com origem o desenho "{.3.}{.}{.4.}" mantemos apenas "{.3.}{.}"
if (canvasVisual.EntidadeVisualA.Entidade.IdBanco == 1)
{
entidadesCanvasDeSaida.Remove(canvasVisual.EntidadeVisualA);
}
if (canvasVisual.EntidadeVisualB.Entidade.IdBanco == 1)
{
entidadesCanvasDeSaida.Remove(canvasVisual.EntidadeVisualB);
}
}
// Every row is offered to every output link and every remaining entity.
// App.VerificaCancelamentoDeTarefa is called before each row, link and entity.
foreach (DataRow linhas in data.Rows)
{
App.VerificaCancelamentoDeTarefa();
foreach (var ligacaoSaidaBuscaVisual in ligacoesCanvasOrigem)
{
App.VerificaCancelamentoDeTarefa();
var bindProxy = bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID == ligacaoSaidaBuscaVisual.Ligacao.Guid).FirstOrDefault();
var bindEntidadeA = bindsBusca.Where(x => x.ObjetoIDCanvas == ligacaoSaidaBuscaVisual.EntidadeVisualA.Entidade.Guid).FirstOrDefault();
var bindEntidadeB = bindsBusca.Where(x => x.ObjetoIDCanvas == ligacaoSaidaBuscaVisual.EntidadeVisualB.Entidade.Guid).FirstOrDefault();
// Each end's bind is found through its search entry's related canvas id, so a redirected link or
// entity uses the bind of the entry it points to.
var bindEntidadeAProxy = bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID == bindEntidadeA.ObjetoIDCanvasRelacionado).FirstOrDefault();
var bindEntidadeBProxy = bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID == bindEntidadeB.ObjetoIDCanvasRelacionado).FirstOrDefault();
if (bindProxy != null)
{
MontarLigacoesResultadoPesquisa(linhas, bindsBusca, ligacoesResultadoBusca, entidadesResultadoBusca, ligacaoSaidaBuscaVisual, configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID, bindProxy.DirecaoLigacao, bindEntidadeAProxy, bindEntidadeBProxy);
}
else
{
// A drawn link without a bind is still built, with "-" as its direction.
MontarLigacoesResultadoPesquisa(linhas, bindsBusca, ligacoesResultadoBusca, entidadesResultadoBusca, ligacaoSaidaBuscaVisual, configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID, "-", bindEntidadeAProxy, bindEntidadeBProxy);
}
}
foreach (var entidadeSaidaBuscaVisual in entidadesCanvasDeSaida)
{
App.VerificaCancelamentoDeTarefa();
var bindEntidade = bindsBusca.Where(x => x.ObjetoIDCanvas == entidadeSaidaBuscaVisual.Entidade.Guid).FirstOrDefault();
var bindProxy2 = bindsProxy.Where(x => x.ObjetoBoard != null && x.ObjetoID == bindEntidade.ObjetoIDCanvasRelacionado).FirstOrDefault();
// An output entity without a search entry leaves bindEntidade null, and reading
// ObjetoIDCanvasRelacionado throws into the catch.
MontarEntidadeResultadoPesquisa(linhas, bindEntidade, bindProxy2, entidadesResultadoBusca, entidadeSaidaBuscaVisual, configuracaoBaseIntegrada.Nome, configuracaoBaseIntegrada.ID, bindEntidade.ObjetoIDCanvasRelacionado);
}
}
}
catch (Exception ex)
{
// The message box is shown through the dispatcher, on the UI thread. Its text is the exception's
// own message.
Application.Current.Dispatcher.Invoke((Action)delegate
{
CbMessageBox.Show(Requisicao_Interrompida(ex), Lang.Label("Pesquisa_Visual"),
MessageBoxBotao.OK, MessageBoxImagem.Informacao);
});
// Callers read this flag to tell a failed search from an empty one, since the method returns
// normally in both cases.
ErroNaPesquisa = true;
}
}
/// <summary>
/// The text shown when the search stops on an error: the error's own message.
/// </summary>
private static string Requisicao_Interrompida(Exception ex) => ex.Message;
}
}
