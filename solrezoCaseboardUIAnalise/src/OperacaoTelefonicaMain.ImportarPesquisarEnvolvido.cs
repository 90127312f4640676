/*
 * Handles three actions on the targets tree of a phone operation window: editing an entity,
 * importing targets and involved persons from active cases, and adding one through a search
 * dialog. Each handler reads the node selected in tvAlvos and opens a modal dialog. On
 * confirmation it updates the tree, the lists of OperacaoSelecionada and the database through
 * OperacaoTelefonicaBO in the same pass. Nodes right under tviAlvos or tviEnvolvidos carry an
 * ItemAlvoEnvolvido in Tag, while their children carry the bare Entidade. Adding a child under a
 * root entity node also records the parent, the child and a Ligacao between them in the import
 * collections. Each handler that gets past its dialog ends by passing those collections to
 * FiltrarDadosImportadosDicionario.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
	/// <summary>
	/// Interação lógica para OperacaoTelefonicaMain.xam
	/// </summary>
	public partial class OperacaoTelefonicaMain : ChromelessWindow
	{
		#region Eventos

		//Editar Envolvidos
		private void btnEditarEnvolvidos_Click(object s, Object value)
		{
			try
			{
				TreeViewItem tviEnvolvidoOuAlvo = null;

				// With no selection this is null, and the next line throws into the catch below.
				tviEnvolvidoOuAlvo = tvAlvos.SelectedItem as TreeViewItem;

				// Root nodes wrap the entity in ItemAlvoEnvolvido and child nodes hold it
				// directly, so both shapes are unwrapped here.
				Entidade entidadeSelecionada = tviEnvolvidoOuAlvo.Tag is ItemAlvoEnvolvido item ? item.Entidade : tviEnvolvidoOuAlvo.Tag as Entidade;
				AdicionarAlvo novoFormEntidade = new AdicionarAlvo(CarregarListaDeDescriminadoresDosAlvosEnvolvidos(), entidadeSelecionada);

				// Cancelling or closing the dialog leaves the tree, the lists and the import data
				// untouched.
				if (novoFormEntidade.ShowDialog() != true)
				{
					return;
				}

				Entidade entidadeModificada = novoFormEntidade.Entidade;

				// The edited entity is written back in the shape the node already had: inside the
				// wrapper for a root node, or as the Tag itself for a child node.
				if (tviEnvolvidoOuAlvo.Tag is ItemAlvoEnvolvido)
				{
					(tviEnvolvidoOuAlvo.Tag as ItemAlvoEnvolvido).Entidade = entidadeModificada;
				}
				else
				{
					tviEnvolvidoOuAlvo.Tag = entidadeModificada;
				}

				// A new header control is built from the edited entity so the node shows its new
				// data.
				tviEnvolvidoOuAlvo.Header = new UCTreeViewItemEntidadeLigacao(entidadeModificada, true);

				OperacaoSelecionada.InicializarDadosImportados();

				// EntidadesImportadas is keyed by IdBanco, so only an entity already present in
				// the import data has its entry replaced and its links repointed.
				if (OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidadeSelecionada.IdBanco))
				{
					Entidade entidadePrincipal = OperacaoSelecionada.EntidadesImportadas.FirstOrDefault(ent => ent.Key == entidadeSelecionada.IdBanco).Value;
					// The old entry is removed and the object held in entidadeSelecionada is added
					// back under the same key.
					OperacaoSelecionada.EntidadesImportadas.Remove(entidadePrincipal.IdBanco);

					EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, entidadeSelecionada, "");

					// Every imported Ligacao whose end A or end B has the same IdBanco is
					// repointed to that object, so links and dictionary share one instance; a link
					// from the entity to itself gets both ends updated.
					if (OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeA.IdBanco == entidadeSelecionada.IdBanco))
					{
						foreach (Ligacao ligacao in OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeA.IdBanco == entidadeSelecionada.IdBanco))
						{
							ligacao.EntidadeA = entidadeSelecionada;
						}
					}

					if (OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeB.IdBanco == entidadeSelecionada.IdBanco))
					{
						foreach (Ligacao ligacao in OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeB.IdBanco == entidadeSelecionada.IdBanco))
						{
							ligacao.EntidadeB = entidadeSelecionada;
						}
					}
				}

                // Runs whether or not the entity was in the import data.
                FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);
			}
			catch (Exception ex)
			{
				// Any failure is shown as an error message; changes made before the exception are
				// not undone here.
				CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
			}
		}

		//Importar Envolvidos
		private void btnImportarEnvolvido_Click(object s, Object value)
		{

			try
			{
				TreeViewItem tviSelecionado = null;

				// Active cases are fetched once and cached in CasosGestor, so later imports reuse
				// them without reloading.
				if (CasosGestor == null)
				{
					CasosGestor = GestorHelper.GetListaDeCasosAtivos();
				}

				tviSelecionado = tvAlvos.SelectedItem as TreeViewItem;
				var descriminador = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
				ImportarAlvos novoFormImportarAlvo = new ImportarAlvos(CasosGestor, descriminador);

				if (novoFormImportarAlvo.ShowDialog() != true)
					return;

				// Targets are handled first, then involved persons. The two loops differ only in
				// the root node, the list and the TipoEnvolvimento used when the selected Tag is
				// null.
				foreach (Entidade alvo in novoFormImportarAlvo.AlvosSelecionados)
				{

					// With a null Tag on the selected node each entity gets its own wrapper and
					// becomes a root. Otherwise the selected node's wrapper is the parent shared
					// by every imported entity, and the new node stores the bare entity.
					ItemAlvoEnvolvido itemAlvo = tviSelecionado.Tag != null ? tviSelecionado.Tag as ItemAlvoEnvolvido : new ItemAlvoEnvolvido() { Entidade = alvo };

					UCTreeViewItemEntidadeLigacao UCTVI = new UCTreeViewItemEntidadeLigacao(alvo, true);
					TreeViewItem novoTVItem = new TreeViewItem() { Header = UCTVI, Tag = tviSelecionado.Tag != null ? alvo : itemAlvo };

					// Root case: the entity goes under tviAlvos whichever node was selected, joins
					// OperacaoSelecionada.Alvos and is saved as a target of the case.
					if (tviSelecionado.Tag == null)
					{
						tviAlvos.Items.Add(novoTVItem);

						OperacaoSelecionada.Alvos.Add(itemAlvo);

						OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(OperacaoSelecionada.ID, itemAlvo.Entidade.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
					}
					else
					{
						tviSelecionado.Items.Add(novoTVItem);

						// Child case: the import collections are prepared before they are read or
						// written below.
						OperacaoSelecionada.InicializarDadosImportados();
						EntidadeHelper.AdicionarEntidadeNaLista(itemAlvo.EntidadesRelacionadas, alvo, "");

						// The database row takes the child's IdBanco first and the parent's
						// second.
						OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(OperacaoSelecionada.ID, alvo.IdBanco, itemAlvo.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);

						Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(itemAlvo.Entidade, alvo);

						// These Any checks write each entity and link to the import data and the
						// database once. For example, importing X and Y under root A writes A on
						// the first pass only, then X, Y and the links A–X and A–Y.
						if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == itemAlvo.Entidade.IdBanco))
						{
							EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, itemAlvo.Entidade, "");

							OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, itemAlvo.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == alvo.IdBanco))
						{
							EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, alvo, "");

							OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, alvo.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						if (!OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
						{
							LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, novaLigacao);

							OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						// The parent's own link list gets the link on every pass, even when the
						// shared list already had it.
						LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(itemAlvo.LigacoesImportadas, novaLigacao);
					}
				}

				// Same steps as the loop above, with roots going under tviEnvolvidos and into
				// Envolvidos, and saved as TipoEnvolvimento.Envolvido.
				foreach (Entidade envolvido in novoFormImportarAlvo.EnvolvidosSelecionados)
				{

					ItemAlvoEnvolvido itemEnvolvido = tviSelecionado.Tag != null ? tviSelecionado.Tag as ItemAlvoEnvolvido : new ItemAlvoEnvolvido() { Entidade = envolvido };

					UCTreeViewItemEntidadeLigacao UCTVI = new UCTreeViewItemEntidadeLigacao(envolvido, true);
					TreeViewItem novoTVItem = new TreeViewItem() { Header = UCTVI, Tag = tviSelecionado.Tag != null ? envolvido : itemEnvolvido };

					if (tviSelecionado.Tag == null)
					{
						tviEnvolvidos.Items.Add(novoTVItem);

						OperacaoSelecionada.Envolvidos.Add(itemEnvolvido);

						OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(OperacaoSelecionada.ID, itemEnvolvido.Entidade.IdBanco, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
					}
					else
					{
						tviSelecionado.Items.Add(novoTVItem);

						OperacaoSelecionada.InicializarDadosImportados();
						EntidadeHelper.AdicionarEntidadeNaLista(itemEnvolvido.EntidadesRelacionadas, envolvido, "");

						OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(OperacaoSelecionada.ID, envolvido.IdBanco, itemEnvolvido.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);

						Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(itemEnvolvido.Entidade, envolvido);

						if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == itemEnvolvido.Entidade.IdBanco))
						{
							EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, itemEnvolvido.Entidade, "");

							OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, itemEnvolvido.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == envolvido.IdBanco))
						{
							EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, envolvido, "");

							OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, envolvido.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						if (!OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
						{
							LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, novaLigacao);

							OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(itemEnvolvido.LigacoesImportadas, novaLigacao);
					}
				}

				// Called once after both loops rather than once per entity.
				FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);
			}
			catch (Exception ex)
			{
				// The message is shown without the error image. Entities handled before a failure
				// stay in the tree and the database.
				CbMessageBox.Show(ex.Message);
			}
		}

		//Adicionar Envolvidos
		private void btnPesquisarEnvolvido_Click(object s, RoutedEventArgs e, EntidadeModelo entidadeModelo)
		{
			try
			{
				TreeViewItem tviSelecionado = null;

				tviSelecionado = tvAlvos.SelectedItem as TreeViewItem;

				// Null whenever the Tag is not an ItemAlvoEnvolvido, as with a node whose Tag is
				// null.
				Entidade entidadeSelecionada = (tviSelecionado.Tag as ItemAlvoEnvolvido)?.Entidade;
				var descriminador = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();

				AdicionarAlvo novoFormEntidade = null;

				// With a wrapped entity selected, the dialog opens on it. Otherwise it gets the
				// text of the first TextBlock in the node's StackPanel header.
				if (entidadeSelecionada != null)
				{
					novoFormEntidade = new AdicionarAlvo(descriminador, entidadeSelecionada, entidadeModelo, true);
				}
				else
				{
					var textoHeader = (((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault())).Text;
					novoFormEntidade = new AdicionarAlvo(descriminador, textoHeader, entidadeModelo, true);
				}

				if (novoFormEntidade.ShowDialog() != true)
				{
					return;
				}

				Entidade entidade = novoFormEntidade.Entidade;

				// The related entities chosen in the dialog go into the new wrapper.
				ItemAlvoEnvolvido novoItemAlvo = new ItemAlvoEnvolvido() { Entidade = entidade, EntidadesRelacionadas = novoFormEntidade.EntidadesRelacionadas };
				UCTreeViewItemEntidadeLigacao UCTVI = new UCTreeViewItemEntidadeLigacao(entidade, true);
				TreeViewItem novoTVItem = new TreeViewItem() { Header = UCTVI, Tag = novoItemAlvo };

				// The new node gets the right-click handler used for involved nodes and starts
				// expanded.
				novoTVItem.MouseRightButtonUp += TviEnvolvidos_MouseRightButtonUp;
				novoTVItem.IsExpanded = true;

				// An entity header means the new entity becomes a child of the selected node; the
				// other branches expect a StackPanel header.
				if (tviSelecionado.Header is UCTreeViewItemEntidadeLigacao)
				{
					ItemAlvoEnvolvido itemEnvolvido = tviSelecionado.Tag as ItemAlvoEnvolvido;
					Entidade entidadePai = itemEnvolvido.Entidade;

					// Import data and the parent and child record are written when the parent
					// is a root under the involved-persons node or under the targets node.
					if (tviEnvolvidos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadePai.IdBanco)
						|| tviAlvos.Items.OfType<TreeViewItem>().Any(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadePai.IdBanco))
					{
						// Under a root, the child node stores the bare entity, as the import
						// handler does, and the same import bookkeeping follows.
						novoTVItem.Tag = entidade;

						OperacaoSelecionada.InicializarDadosImportados();
						EntidadeHelper.AdicionarEntidadeNaLista(itemEnvolvido.EntidadesRelacionadas, entidade, "");

						// Child IdBanco first, parent IdBanco second, as in the import handler.
						OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(OperacaoSelecionada.ID, entidade.IdBanco, entidadePai.IdBanco, App.ConfiguracaoCaseboard.Conexao);

						Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(entidadePai, entidade);

						if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidadePai.IdBanco))
						{
							EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, entidadePai, "");

							OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, entidadePai.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidade.IdBanco))
						{
							EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, entidade, "");

							OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						if (!OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
						{
							LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, novaLigacao);

							OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
						}

						// Added to the parent's own link list even when the shared list already
						// held the link.
						LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(itemEnvolvido.LigacoesImportadas, novaLigacao);
					}

					// The node is added in both cases. Under a deeper parent it keeps the wrapper
					// as Tag, and nothing is written to the import data or the database.
					tviSelecionado.Items.Add(novoTVItem);
				}
				else if (((tviSelecionado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault()).Text == Lang.Label("Alvos"))
				{
					// Reached when the header text equals the localized Alvos label; any other
					// text falls to the involved-persons branch below.
					tviAlvos.Items.Add(novoTVItem);

					OperacaoSelecionada.Alvos.Add(novoItemAlvo);

					OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(OperacaoSelecionada.ID, entidade.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
				}
				else
				{
					tviEnvolvidos.Items.Add(novoTVItem);

					OperacaoSelecionada.Envolvidos.Add(novoItemAlvo);

					OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(OperacaoSelecionada.ID, entidade.IdBanco, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
				}

				// Also runs after adding a root, when the import collections were not changed.
				FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);

			}
			catch (Exception ex)
			{
				// The failure is reported without undoing tree or database changes made before it.
				CbMessageBox.Show(ex.Message);
			}
		}

		#endregion
	}
}
