/*
 * Part of the SimbaExplorador window that turns the case tree into account statement queries and
 * sends the results to files or to analysis tools. Every tree item carries a TagTreeViewItemSimba
 * tag, and helpers walk the tree to collect account ids, falling back to the relationship table
 * dtRelacionamentos when a subtree holds no account nodes. CarregarContasAgenciasEPessoas fills
 * dtContas, dtAgencias and dtPessoas from dtAtendimentos, and the overloads that read dtContas
 * depend on that state. Statement tables are either written as tab-separated text or converted
 * into Entidade and Ligacao lists for the link analysis, chart, temporal pattern, report and
 * check-in paths.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
	/// <summary>
	/// Interaction logic for SimbaExplorador.xaml
	/// </summary>
	public partial class SimbaExplorador : ChromelessWindow
	{
		/// <summary>
		/// Depth-first search under tviItemPai that collects the nearest descendants whose Tabela
		/// equals tabela; a matching node is not searched further, so a matching node below another
		/// match is never reached. Every child's Tag must be a TagTreeViewItemSimba.
		/// </summary>
		private void BuscarFilhos(TreeViewItem tviItemPai, string tabela, List<TreeViewItem> filhosEncontrados)
		{
			foreach (TreeViewItem tviFilho in tviItemPai.Items)
			{
				TagTreeViewItemSimba tagItem = tviFilho.Tag as TagTreeViewItemSimba;
				if (tagItem.Tabela == tabela)
				{
					// Deduplicates by IdItemTabela, so the same record appearing under two
					// branches is added once, and the first one found in tree order is the one
					// kept.
					if (filhosEncontrados.Where((TreeViewItem item) => (item.Tag as TagTreeViewItemSimba).IdItemTabela == tagItem.IdItemTabela).Count() == 0)
					{
						filhosEncontrados.Add(tviFilho);
					}
				}
				else
				{
					BuscarFilhos(tviFilho, tabela, filhosEncontrados);
				}
			}
		}

		/// <summary>
		/// Returns the TITULARIDADE of the first relationship row whose CPF_CNPJ, exact NOME_PESSOA
		/// and CONTA all match the person tag and the account tag, or an empty string when none
		/// match.
		/// </summary>
		private string BuscarRelacionamentoPessoaConta(TagTreeViewItemSimba tagItem, TagTreeViewItemSimba tagItemConta)
		{
			IEnumerable<DataRow> relacionamentos = dtRelacionamentos.AsEnumerable().Where((DataRow dr) => Convert.ToInt64(dr["CPF_CNPJ"]) == tagItem.CPF_CNPJ && dr["NOME_PESSOA"].ToString() == tagItem.NomeItem && Convert.ToInt64(dr["CONTA"]) == tagItemConta.IdItemTabela);
			if (relacionamentos.Count() > 0)
			{
				return relacionamentos.First()["TITULARIDADE"].ToString();
			}
			return "";
		}

		/// <summary>
		/// Same lookup as the tag-based overload, but it takes the three key values from an
		/// existing relationship row.
		/// </summary>
		private string BuscarRelacionamentoPessoaConta(DataRow drRelacionamento)
		{
			IEnumerable<DataRow> relacionamentos = dtRelacionamentos.AsEnumerable().Where((DataRow dr) => Convert.ToInt64(dr["CPF_CNPJ"]) == Convert.ToInt64(drRelacionamento["CPF_CNPJ"]) && dr["NOME_PESSOA"].ToString() == drRelacionamento["NOME_PESSOA"].ToString() && Convert.ToInt64(dr["CONTA"]) == Convert.ToInt64(drRelacionamento["CONTA"]));
			if (relacionamentos.Count() > 0)
			{
				return relacionamentos.First()["TITULARIDADE"].ToString();
			}
			return "";
		}

		/// <summary>
		/// DataTableExtensions.CopyToDataTable throws on an empty sequence, so an empty result
		/// becomes an empty DataTable with no columns.
		/// </summary>
		private static DataTable CopiarLinhas(IEnumerable<DataRow> linhas)
		{
			return linhas.Any() ? linhas.CopyToDataTable() : new DataTable();
		}

		/// <summary>
		/// Resolves a non-account tree node to account ids through dtRelacionamentos by choosing
		/// the filter column from the node's Tabela. The result holds distinct CONTA values in
		/// first-seen order, so rows with CONTA 10, 20 and 10 give [10, 20].
		/// </summary>
		private List<long> GetIdContasFilhasPeloRelacionamento(TreeViewItem tviItem)
		{
			DataTable dtFiltrado = new DataTable();
			List<long> idsContas = new List<long>();
			TagTreeViewItemSimba tagItem = tviItem.Tag as TagTreeViewItemSimba;
			switch (tagItem.Tabela)
			{
				case "Alvo":
					// CopiarLinhas returns an empty table when the filter matches no rows, so a
					// tree item with no relationship rows yields an empty list.
					dtFiltrado = CopiarLinhas(dtRelacionamentos.AsEnumerable().Where((DataRow dr) => Convert.ToInt64(dr["CPF_CNPJ"]) == tagItem.CPF_CNPJ));
					break;
				// Banco, Agência and Conta nodes match on their numeric IdItemTabela against
				// ATENDIMENTO, AGENCIA and CONTA respectively.
				case "Banco":
					dtFiltrado = CopiarLinhas(dtRelacionamentos.AsEnumerable().Where((DataRow dr) => Convert.ToInt64(dr["ATENDIMENTO"]) == tagItem.IdItemTabela));
					break;
				case "Agência":
					dtFiltrado = CopiarLinhas(dtRelacionamentos.AsEnumerable().Where((DataRow dr) => Convert.ToInt64(dr["AGENCIA"]) == tagItem.IdItemTabela));
					break;
				case "Conta":
					dtFiltrado = CopiarLinhas(dtRelacionamentos.AsEnumerable().Where((DataRow dr) => Convert.ToInt64(dr["CONTA"]) == tagItem.IdItemTabela));
					break;
				// Tipo de Conta nodes match on the displayed name text rather than an id.
				case "Tipo de Conta":
					dtFiltrado = CopiarLinhas(dtRelacionamentos.AsEnumerable().Where((DataRow dr) => dr["TIPO_CONTA"].ToString() == tagItem.NomeItem));
					break;
			}
			foreach (DataRow row in dtFiltrado.Rows)
			{
				if (!idsContas.Contains(Convert.ToInt64(row["CONTA"])))
				{
					idsContas.Add(Convert.ToInt64(row["CONTA"]));
				}
			}
			return idsContas;
		}

		/// <summary>
		/// Id-only form of BuscarFilhos: it collects the IdItemTabela of the nearest descendants of
		/// the given table without duplicates, and it appends to the list the caller passes in.
		/// </summary>
		private void BuscarIdFilhos(TreeViewItem tviItemPai, string tabela, List<long> idFilhosEncontrados)
		{
			foreach (TreeViewItem item in tviItemPai.Items)
			{
				TagTreeViewItemSimba tagTreeViewItemSimba = item.Tag as TagTreeViewItemSimba;
				if (tagTreeViewItemSimba.Tabela == tabela)
				{
					if (!idFilhosEncontrados.Contains(tagTreeViewItemSimba.IdItemTabela))
					{
						idFilhosEncontrados.Add(tagTreeViewItemSimba.IdItemTabela);
					}
				}
				else
				{
					BuscarIdFilhos(item, tabela, idFilhosEncontrados);
				}
			}
		}

		/// <summary>
		/// Loads accounts for every atendimento ID, then agencies and persons for the distinct
		/// agency codes and account ids found. When dtAtendimentos is null or empty, dtContas,
		/// dtAgencias and dtPessoas keep whatever they held before.
		/// </summary>
		private void CarregarContasAgenciasEPessoas(bool somenteContasComMovimentacao)
		{
			List<string> idsAtendimentos = new List<string>();
			List<string> idsContas = new List<string>();
			List<string> agencias = new List<string>();
			if (dtAtendimentos != null && dtAtendimentos.Rows.Count != 0)
			{
				foreach (DataRow rowAtendimento in dtAtendimentos.Rows)
				{
					idsAtendimentos.Add(rowAtendimento["ID"].ToString());
				}
				dtContas = SimbaBO.GetDadosContas(idsAtendimentos, somenteContasComMovimentacao, App.ConfiguracaoCaseboard.ConexaoSimba);
				// With no accounts returned, the agency and person tables are not reloaded and
				// keep their previous contents.
				if (dtContas.Rows.Count != 0)
				{
					foreach (DataRow rowConta in dtContas.Rows)
					{
						if (!idsContas.Contains(rowConta["CONTA_ID"].ToString()))
						{
							idsContas.Add(rowConta["CONTA_ID"].ToString());
						}
						if (!agencias.Contains(rowConta["AG_CONTA"].ToString()))
						{
							agencias.Add(rowConta["AG_CONTA"].ToString());
						}
					}
					dtAgencias = SimbaBO.GetDadosAgencias(idsAtendimentos, agencias, App.ConfiguracaoCaseboard.ConexaoSimba);
					dtPessoas = SimbaBO.GetDadosPessoas(idsAtendimentos, idsContas, App.ConfiguracaoCaseboard.ConexaoSimba);
				}
			}
		}

		/// <summary>
		/// Fetches the statement for every account in dtContas. With no accounts it returns an
		/// empty table without calling SimbaBO; on failure it logs the message and rethrows.
		/// </summary>
		private DataTable BuscarExtrato()
		{
			List<long> idsContas = new List<long>();
			DataTable result = new DataTable();
			foreach (DataRow row in dtContas.Rows)
			{
				idsContas.Add(Convert.ToInt64(row["CONTA_ID"]));
			}
			if (idsContas.Count > 0)
			{
				try
				{
					result = SimbaBO.GetExtrato(idsContas, CasoSimba.IdCaso, App.ConfiguracaoCaseboard.ConexaoSimba);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
					throw;
				}
			}
			return result;
		}

		/// <summary>
		/// Statement for one tree node: an account node uses its own id, any other node uses its
		/// descendant account nodes, and a node with none uses the relationship table fallback.
		/// Failures are logged to the console and an empty table is returned, so callers see
		/// failure the same way as no data.
		/// </summary>
		private DataTable BuscarExtrato(TreeViewItem tviItem)
		{
			List<long> idsContas = new List<long>();
			DataTable result = new DataTable();
			TagTreeViewItemSimba tagTreeViewItemSimba = tviItem.Tag as TagTreeViewItemSimba;
			if (tagTreeViewItemSimba.Tabela == "Conta")
			{
				idsContas.Add(tagTreeViewItemSimba.IdItemTabela);
			}
			else
			{
				BuscarIdFilhos(tviItem, "Conta", idsContas);
			}
			if (idsContas.Count == 0)
			{
				idsContas = GetIdContasFilhasPeloRelacionamento(tviItem);
			}
			if (idsContas.Count > 0)
			{
				try
				{
					result = SimbaBO.GetExtrato(idsContas, CasoSimba.IdCaso, App.ConfiguracaoCaseboard.ConexaoSimba);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
			}
			return result;
		}

		/// <summary>
		/// Multi-selection form of the node overload; ids from all selected nodes go into one list
		/// and one query. Account nodes are added directly without a duplicate check, while
		/// BuscarIdFilhos skips ids already in the list.
		/// </summary>
		private DataTable BuscarExtrato(List<TreeViewItem> tviItens)
		{
			List<long> idsContas = new List<long>();
			DataTable result = new DataTable();
			foreach (TreeViewItem tviItem in tviItens)
			{
				TagTreeViewItemSimba tagTreeViewItemSimba = tviItem.Tag as TagTreeViewItemSimba;
				if (tagTreeViewItemSimba.Tabela == "Conta")
				{
					idsContas.Add(tagTreeViewItemSimba.IdItemTabela);
				}
				else
				{
					BuscarIdFilhos(tviItem, "Conta", idsContas);
				}
				// The fallback is checked after each node but only fires while the accumulated
				// list is still empty, and it replaces the list; once an earlier node produced
				// ids, a later node without account descendants adds nothing from
				// dtRelacionamentos.
				if (idsContas.Count == 0)
				{
					idsContas = GetIdContasFilhasPeloRelacionamento(tviItem);
				}
			}
			if (idsContas.Count > 0)
			{
				try
				{
					result = SimbaBO.GetExtrato(idsContas, CasoSimba.IdCaso, App.ConfiguracaoCaseboard.ConexaoSimba);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
			}
			return result;
		}

		/// <summary>
		/// Statement with counterpart data for all loaded accounts, limited to the given codes and
		/// called with false as the boolean flag. Like the plain full-case overload, it rethrows
		/// after logging.
		/// </summary>
		private DataTable BuscarExtratoComOrigemDestino(List<long> codigosSelecionados)
		{
			List<long> idsContas = new List<long>();
			DataTable result = new DataTable();
			foreach (DataRow row in dtContas.Rows)
			{
				idsContas.Add(Convert.ToInt64(row["CONTA_ID"]));
			}
			if (idsContas.Count > 0)
			{
				try
				{
					result = SimbaBO.GetExtratoComOrigemDestino(idsContas, CasoSimba.IdCaso, codigosSelecionados, false, App.ConfiguracaoCaseboard.ConexaoSimba);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
					throw;
				}
			}
			return result;
		}

		/// <summary>
		/// Tree-selection form of the counterpart statement, using the same id gathering and
		/// fallback rules as the list overload of BuscarExtrato but passing true as the boolean
		/// flag; errors are logged and swallowed.
		/// </summary>
		private DataTable BuscarExtratoComOrigemDestino(List<TreeViewItem> tviItemSelecionados, List<long> codigosTipoLancamento)
		{
			List<long> idsContas = new List<long>();
			DataTable result = new DataTable();
			foreach (TreeViewItem tviItem in tviItemSelecionados)
			{
				TagTreeViewItemSimba tagTreeViewItemSimba = tviItem.Tag as TagTreeViewItemSimba;
				if (tagTreeViewItemSimba.Tabela == "Conta")
				{
					idsContas.Add(tagTreeViewItemSimba.IdItemTabela);
				}
				else
				{
					BuscarIdFilhos(tviItem, "Conta", idsContas);
				}
				if (idsContas.Count == 0)
				{
					idsContas = GetIdContasFilhasPeloRelacionamento(tviItem);
				}
			}
			if (idsContas.Count > 0)
			{
				try
				{
					result = SimbaBO.GetExtratoComOrigemDestino(idsContas, CasoSimba.IdCaso, codigosTipoLancamento, true, App.ConfiguracaoCaseboard.ConexaoSimba);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
				}
			}
			return result;
		}

		/// <summary>
		/// Appends the subtree as indented text in pre-order, one tab per level and each entry
		/// preceded by a newline. A root at level 0 with one child gives "\nRoot\n\tChild". Every
		/// header must be a UCTreeViewItem.
		/// </summary>
		private void EnviarEstruturaDoCasoParaClipboard(TreeViewItem tviItem, TextBlock tbTexto, int nivel)
		{
			tbTexto.Text += "\n";
			for (int i = 0; i < nivel; i++)
			{
				tbTexto.Text += "\t";
			}
			tbTexto.Text += ((UCTreeViewItem)tviItem.Header).tbTexto.Text;
			foreach (TreeViewItem item in tviItem.Items)
			{
				EnviarEstruturaDoCasoParaClipboard(item, tbTexto, nivel + 1);
			}
		}

		/// <summary>
		/// Writes dtDados as tab-separated text, overwriting any existing file: a header line of
		/// column names and then one line per row. Null cells become empty fields.
		/// </summary>
		private void CriarArquivosDeExportacao(DataTable dtDados, string pathArquivo)
		{
			using (StreamWriter streamWriter = new StreamWriter(pathArquivo, false))
			{
				int indiceColunaValor = -1;
				for (int i = 0; i < dtDados.Columns.Count; i++)
				{
					streamWriter.Write(dtDados.Columns[i].ColumnName);
					// Only the VALOR_TRANSACAO column gets numeric formatting; it stays at -1 if
					// that column is absent, so no cell matches it.
					if (dtDados.Columns[i].ColumnName == "VALOR_TRANSACAO")
					{
						indiceColunaValor = i;
					}
					if (i != dtDados.Columns.Count - 1)
					{
						streamWriter.Write("\t");
					}
				}
				streamWriter.WriteLine();
				foreach (DataRow row in dtDados.Rows)
				{
					for (int j = 0; j < dtDados.Columns.Count; j++)
					{
						if (!row.IsNull(j))
						{
							if (indiceColunaValor == j)
							{
								// The "0.00" format keeps two decimals with the current culture's
								// separator, so 1234.5 becomes 1234.50 under an invariant-style
								// culture or 1234,50 under a comma-decimal culture.
								streamWriter.Write($"{row[j]:0.00}");
							}
							else
							{
								streamWriter.Write(row[j]);
							}
						}
						else
						{
							streamWriter.Write("");
						}
						if (j != dtDados.Columns.Count - 1)
						{
							streamWriter.Write("\t");
						}
					}
					streamWriter.WriteLine();
				}
				streamWriter.Close();
			}
		}

		/// <summary>
		/// Export variant of the counterpart statement for the given accounts of the current case,
		/// called with both boolean flags false.
		/// </summary>
		private DataTable ExportarExtratoComOrigemDestino(List<long> idContasFilhas)
		{
			return SimbaBO.GetExtratoComOrigemDestinoParaExportar(CasoSimba.IdCaso, idContasFilhas, false, false, App.ConfiguracaoCaseboard.ConexaoSimba);
		}

		/// <summary>
		/// Stops without a result when the license check rejects the tool. The generic person
		/// entity is given to the builder and is also added to the entity list after the hashtable
		/// values are copied out.
		/// </summary>
		private void EnviarExtratoParaAnaliseDeVinculos(DataTable dtExtrato)
		{
			if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, true))
			{
				return;
			}
			List<Ligacao> ligacoes = new List<Ligacao>();
			Hashtable hashEntidades = new Hashtable();
			Hashtable hashLigacoes = new Hashtable();
			Entidade entidade = CriarEntidadePessoaGenerica();
			CriarObjetosELigacoesDoExtrato(dtExtrato, hashEntidades, hashLigacoes, entidade);
			List<Entidade> entidades = hashEntidades.Values.OfType<Entidade>().ToList();
			ligacoes = hashLigacoes.Values.OfType<Ligacao>().ToList();
			entidades.Add(entidade);
			AnaliseDeVinculos analiseDeVinculos = new AnaliseDeVinculos(entidades, ligacoes);
			analiseDeVinculos.Show();
		}

		/// <summary>
		/// Builds one graph from counterpart statement rows: each row yields its account, and may
		/// yield a counterpart account and a counterpart person. Entities are deduplicated by
		/// HashDiscriminadores: when AdicionarNovaEntidadeNaLista returns false, the instance
		/// already in the list is looked up and used, so links share one object per entity.
		/// </summary>
		private void EnviarExtratoComOrigemDestinoParaFerramentas(DataTable dtExtrato, Ferramenta ferramenta)
		{
			if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true))
			{
				return;
			}
			List<string> titularidadesAdicionadas = new List<string>();
			List<string> nomesAdicionados = new List<string>();
			List<Entidade> entidades = new List<Entidade>();
			List<Ligacao> ligacoes = new List<Ligacao>();
			foreach (DataRow row in dtExtrato.Rows)
			{
				Entidade entidadeConta = CriarEntidadeConta(row);
				Entidade entidadeContaLigada = CriarEntidadeContaOrigemDestino(row);
				Entidade entidadePessoaLigada = CriarEntidadePessoaOrigemDestino(row);
				if (!AdicionarNovaEntidadeNaLista(entidadeConta, entidades))
				{
					entidadeConta = entidades.FirstOrDefault((Entidade ent) => ent.HashDiscriminadores == entidadeConta.HashDiscriminadores);
				}
				// A row with neither counterpart gets a copy of a generic account as its other
				// end, so every row still produces a transaction link.
				if (entidadeContaLigada == null && entidadePessoaLigada == null)
				{
					entidadeContaLigada = CriarEntidadeCopiaContaGenerica(entidadeConta);
				}
				Ligacao ligacaoConta = null;
				Ligacao ligacaoPessoa = null;
				if (entidadeContaLigada != null)
				{
					if (!AdicionarNovaEntidadeNaLista(entidadeContaLigada, entidades))
					{
						entidadeContaLigada = entidades.FirstOrDefault((Entidade ent) => ent.HashDiscriminadores == entidadeContaLigada.HashDiscriminadores);
					}
					// The counterpart person is added on this branch only the first time a given
					// NOME value is seen; later rows with that name keep their newly created
					// person object.
					if (entidadePessoaLigada != null && !nomesAdicionados.Contains(row["NOME"].ToString()))
					{
						if (!AdicionarNovaEntidadeNaLista(entidadePessoaLigada, entidades))
						{
							entidadePessoaLigada = entidades.FirstOrDefault((Entidade ent) => ent.HashDiscriminadores == entidadePessoaLigada.HashDiscriminadores);
						}
						nomesAdicionados.Add(row["NOME"].ToString());
					}
					// The transaction link goes from the row's account to the counterpart account
					// when there is one, otherwise to the counterpart person.
					ligacaoConta = CriarLigacaoTransacaoFinanceira(row, entidadeConta, entidadeContaLigada);
					ligacoes.Add(ligacaoConta);
				}
				else if (entidadePessoaLigada != null)
				{
					if (!AdicionarNovaEntidadeNaLista(entidadePessoaLigada, entidades))
					{
						entidadePessoaLigada = entidades.FirstOrDefault((Entidade ent) => ent.HashDiscriminadores == entidadePessoaLigada.HashDiscriminadores);
					}
					ligacaoPessoa = CriarLigacaoTransacaoFinanceira(row, entidadeConta, entidadePessoaLigada);
					ligacoes.Add(ligacaoPessoa);
				}
				// When both counterparts exist, a holder link from account to person is added only
				// if no link with that exact A and B pair is already in the list.
				if (entidadeContaLigada != null && entidadePessoaLigada != null && ligacoes.Where((Ligacao lig) => lig.EntidadeA.HashDiscriminadores == entidadeContaLigada.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadePessoaLigada.HashDiscriminadores).FirstOrDefault() == null)
				{
					if (!AdicionarNovaEntidadeNaLista(entidadePessoaLigada, entidades))
					{
						entidadePessoaLigada = entidades.FirstOrDefault((Entidade ent) => ent.HashDiscriminadores == entidadePessoaLigada.HashDiscriminadores);
					}
					ligacaoPessoa = CriarLigacaoTitularContaOrigemDestino(entidadeContaLigada, entidadePessoaLigada);
					ligacoes.Add(ligacaoPessoa);
					if (ligacaoPessoa != null && !titularidadesAdicionadas.Contains(entidadeContaLigada.HashDiscriminadores.ToString() + entidadePessoaLigada.HashDiscriminadores))
					{
						titularidadesAdicionadas.Add(entidadeContaLigada.HashDiscriminadores.ToString() + entidadePessoaLigada.HashDiscriminadores);
					}
				}
			}
			// The three named tools open as non-modal windows; every other Ferramenta value opens
			// the data output window modally in report mode.
			switch (ferramenta)
			{
				case Ferramenta.AnaliseDeVinculos:
					new AnaliseDeVinculos(entidades, ligacoes).Show();
					break;
				case Ferramenta.Grafico:
					new GraficoMain(entidades, ligacoes).Show();
					break;
				case Ferramenta.PadroesTemporais:
					new PadroesTemporais(entidades, ligacoes).Show();
					break;
				default:
					new SaidaDeDados(entidades, ligacoes, Ferramenta.Relatorio, null).ShowDialog();
					break;
			}
		}

		/// <summary>
		/// Unlike the link analysis path, this path runs no license check and does not add the
		/// generic person entity to the list; with no entities and no links it shows a message and
		/// opens nothing.
		/// </summary>
		private void EnviarExtratoParaGrafico(DataTable dtExtrato)
		{
			Hashtable hashEntidades = new Hashtable();
			Hashtable hashLigacoes = new Hashtable();
			Entidade entidade = CriarEntidadePessoaGenerica();
			CriarObjetosELigacoesDoExtrato(dtExtrato, hashEntidades, hashLigacoes, entidade);
			List<Entidade> entidades = hashEntidades.Values.OfType<Entidade>().ToList();
			List<Ligacao> ligacoes = hashLigacoes.Values.OfType<Ligacao>().ToList();
			if (entidades.Count == 0 && ligacoes.Count == 0)
			{
				CbMessageBox.Show(Lang.Message("Nenhum_dado_a_ser_enviado"));
				return;
			}
			GraficoMain graficoMain = new GraficoMain(entidades, ligacoes);
			graficoMain.Show();
		}

		/// <summary>
		/// Same flow as the chart path but it opens the temporal patterns window.
		/// </summary>
		private void EnviarExtratoParaPadroes(DataTable dtExtrato)
		{
			Hashtable hashEntidades = new Hashtable();
			Hashtable hashLigacoes = new Hashtable();
			Entidade entidade = CriarEntidadePessoaGenerica();
			CriarObjetosELigacoesDoExtrato(dtExtrato, hashEntidades, hashLigacoes, entidade);
			List<Entidade> entidades = hashEntidades.Values.OfType<Entidade>().ToList();
			List<Ligacao> ligacoes = hashLigacoes.Values.OfType<Ligacao>().ToList();
			if (entidades.Count == 0 && ligacoes.Count == 0)
			{
				CbMessageBox.Show(Lang.Message("Nenhum_dado_a_ser_enviado"));
				return;
			}
			PadroesTemporais padroesTemporais = new PadroesTemporais(entidades, ligacoes);
			padroesTemporais.Show();
		}

		/// <summary>
		/// Check-in gets the generic person entity first, followed by the built entities and links,
		/// with no empty check before RealizarCheckin.
		/// </summary>
		private void EnviarExtratoParaCheckin(DataTable dtExtrato)
		{
			List<Entidade> entidades = new List<Entidade>();
			List<Ligacao> ligacoes = new List<Ligacao>();
			Hashtable hashEntidades = new Hashtable();
			Hashtable hashLigacoes = new Hashtable();
			Entidade entidade = CriarEntidadePessoaGenerica();
			CriarObjetosELigacoesDoExtrato(dtExtrato, hashEntidades, hashLigacoes, entidade);
			entidades.Add(entidade);
			foreach (DictionaryEntry itemEntidade in hashEntidades)
			{
				entidades.Add((Entidade)itemEntidade.Value);
			}
			foreach (DictionaryEntry itemLigacao in hashLigacoes)
			{
				ligacoes.Add((Ligacao)itemLigacao.Value);
			}
			RealizarCheckin(entidades, ligacoes);
		}

		/// <summary>
		/// Creates an entity only when dtPessoas holds a row with the tag's CPF_CNPJ, otherwise
		/// returns null. The key Tabela plus CPF_CNPJ (for example "Alvo" and 123 give "Alvo123")
		/// is recorded once, but the entity is created on every call.
		/// </summary>
		private Entidade PrepararPessoaParaCheckin(TagTreeViewItemSimba tagItem, List<Entidade> entidadesCheckin, List<Ligacao> ligacoesCheckin, bool enviarInformacoesAdicionais, List<string> itensJaGravados)
		{
			if (dtPessoas.AsEnumerable().Where((DataRow dr) => Convert.ToInt64(dr["CPF_CNPJ"]) == tagItem.CPF_CNPJ).FirstOrDefault() != null)
			{
				Entidade result = CriarEntidade(tagItem, enviarInformacoesAdicionais, entidadesCheckin, ligacoesCheckin);
				if (!itensJaGravados.Contains(tagItem.Tabela + tagItem.CPF_CNPJ))
				{
					itensJaGravados.Add(tagItem.Tabela + tagItem.CPF_CNPJ);
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Looks up the account row by CONTA_ID and builds its entity with no holder. It is added
		/// to entidadesCheckin only the first time its Tabela plus IdItemTabela key is seen, yet an
		/// entity is returned on every call; a missing row returns null.
		/// </summary>
		private Entidade PrepararContaParaCheckin(TagTreeViewItemSimba tagItem, List<Entidade> entidadesCheckin, List<string> itensJaGravados)
		{
			DataRow dataRow = dtContas.AsEnumerable().Where((DataRow dr) => Convert.ToInt64(dr["CONTA_ID"]) == tagItem.IdItemTabela).FirstOrDefault();
			if (dataRow != null)
			{
				Entidade contaTitular = null;
				Entidade entidade = CriarEntidadeConta(contaTitular, dataRow);
				if (!itensJaGravados.Contains(tagItem.Tabela + tagItem.IdItemTabela))
				{
					entidadesCheckin.Add(entidade);
					itensJaGravados.Add(tagItem.Tabela + tagItem.IdItemTabela);
				}
				return entidade;
			}
			return null;
		}
	}
}
