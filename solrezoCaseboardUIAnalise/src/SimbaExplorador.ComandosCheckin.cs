/*
 * Implements the explorer window's command and context-menu handlers that turn the analysis tree's
 * "Alvo" (person) and "Conta" (account) data into entity and link lists and pass them to other
 * tools. Checkin reads the shared tables dtPessoas, dtContas and dtRelacionamentos and picks one
 * of three paths based on which node kinds the structure tree holds. It builds Entidade and
 * Ligacao lists, skipping duplicate links by HashDiscriminadores, and after the Checkin dialog
 * closes it copies the stored ids back onto the links. The transaction handlers confirm a possibly
 * slow operation, then fetch statements and route them to the pattern, chart or link-analysis
 * tools. Right-click handling keeps ItensSelecionados consistent, and every handler reports any
 * exception in a message box.
 */
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
	/// <summary>
	/// Interaction logic for SimbaExplorador.xaml
	/// </summary>
	public partial class SimbaExplorador : ChromelessWindow
	{
		#region Estrutura

		private void btnCheckinItens_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Stops before any work when the case structure tree is empty, so the level
				// lookups below never index into an empty tree.
				if (tvEstruturaDoCaso.Items.Count == 0)
				{
					CbMessageBox.Show(Lang.Message("A_estrutura_de_analise_esta_vazia_Insira_itens_na_estrutura_antes_de_continuar_ML"));
					return;
				}

				// A negative level means that node kind is absent from the structure tree.
				// Together the two results choose between the people-only, accounts-only and
				// combined paths below.
				int nivelAlvo = BuscarNivelDoItem(tvItensDaEstrutura.Items[0] as TreeViewItem, "Alvo", 0);
				int nivelConta = BuscarNivelDoItem(tvItensDaEstrutura.Items[0] as TreeViewItem, "Conta", 0);
				// At least one of the two kinds must exist, otherwise there is nothing to check
				// in.
				if (nivelAlvo < 0 && nivelConta < 0)
				{
					CbMessageBox.Show(Lang.Message("A_estrutura_de_analise_do_explorador_e_invalida_Insira_os_itens_Conta_e_ou_Alvo_para_continuar_ML"));
					return;
				}

				var entidades = new List<Entidade>();
				var ligacoes = new List<Ligacao>();

				// The user confirms before anything is built, and any answer other than Yes leaves
				// without side effects.
				var res = CbMessageBox.Show(Lang.Message("Confirma_o_checkin_dos_itens_da_Estrutura_de_Analise"),
					Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
				if (res != MessageBoxResult.Yes) return;

				// People only: each dtPessoas row becomes one entity. Address and phone entities
				// are added only when the user agrees and the person has a relationship row.
				if (nivelAlvo >= 0 && nivelConta < 0)
				{
					bool telE = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Checkin"),
						Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes;

					foreach (DataRow drPessoa in dtPessoas.Rows)
					{
						var entidadePessoa = CriarEntidadePessoa(drPessoa);
						entidades.Add(entidadePessoa);

						if (telE)
						{
							// Relationship rows are matched by PESSOA equal to the person's ID,
							// and only the first match is used, so its BANCO labels both links. A
							// value Convert.ToInt64 cannot convert throws, which ends the whole
							// checkin in the catch block.
							var dr = dtRelacionamentos.AsEnumerable().Where(dr => Convert.ToInt64(dr["PESSOA"]) == Convert.ToInt64(drPessoa["ID"])).FirstOrDefault();

							if (dr != null)
							{
								Entidade entidadeEndereco = null;
								// A null result means the row yields no address, and the null
								// check below then skips both the entity and the link.
								entidadeEndereco = CriarEntidadeEndereco(entidadeEndereco, drPessoa);

								// The entity and its link are added only when no existing link
								// already joins this person hash to this address hash. For
								// example, two rows giving the same person and address produce one
								// link.
								if (entidadeEndereco != null && ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeEndereco.HashDiscriminadores).FirstOrDefault() == null)
								{
									entidades.Add(entidadeEndereco);
									var ligacao = CriarLigacaoPessoaEndereco(dr["BANCO"].ToString(), entidadePessoa, entidadeEndereco);
									ligacoes.Add(ligacao);
								}

								Entidade entidadeTelefone = null;
								entidadeTelefone = CriarEntidadeTelefone(entidadeTelefone, drPessoa);

								if (entidadeTelefone != null && ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeTelefone.HashDiscriminadores).FirstOrDefault() == null)
								{
									entidades.Add(entidadeTelefone);
									var ligacao = CriarLigacaoPessoaTelefone(dr["BANCO"].ToString(), entidadePessoa, entidadeTelefone);
									ligacoes.Add(ligacao);
								}
							}
						}
					}
				}
				else if (nivelAlvo < 0 && nivelConta >= 0)
				{
					foreach (DataRow drConta in dtContas.Rows)
					{
						Entidade entidadeConta = null;
						entidadeConta = CriarEntidadeConta(entidadeConta, drConta);
						entidades.Add(entidadeConta);
					}
				}
				else
				{
					bool telE = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Checkin"),
						Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes;

					foreach (DataRow drRelacionamento in dtRelacionamentos.Rows)
					{
						// The person is found by comparing CPF_CNPJ numerically. When no person
						// matches, only the account part of the row is processed.
						DataRow drPessoa = dtPessoas.AsEnumerable().Where(dr => Convert.ToInt64(dr["CPF_CNPJ"]) == Convert.ToInt64(drRelacionamento["CPF_CNPJ"])).FirstOrDefault();
						Entidade entidadePessoa = null;
						Entidade entidadeConta = null;

						if (drPessoa != null)
						{
							entidadePessoa = CriarEntidadePessoa(drPessoa);
							entidades.Add(entidadePessoa);

							if (telE)
							{
								Entidade entidadeEndereco = null;
								entidadeEndereco = CriarEntidadeEndereco(entidadeEndereco, drPessoa);

								if (entidadeEndereco != null && ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeEndereco.HashDiscriminadores).FirstOrDefault() == null)
								{
									entidades.Add(entidadeEndereco);
									var ligacao = CriarLigacaoPessoaEndereco(drRelacionamento["BANCO"].ToString(), entidadePessoa, entidadeEndereco);
									ligacoes.Add(ligacao);
								}

								Entidade entidadeTelefone = null;
								entidadeTelefone = CriarEntidadeTelefone(entidadeTelefone, drPessoa);

								if (entidadeTelefone != null && ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeTelefone.HashDiscriminadores).FirstOrDefault() == null)
								{
									entidades.Add(entidadeTelefone);
									var ligacao = CriarLigacaoPessoaTelefone(drRelacionamento["BANCO"].ToString(), entidadePessoa, entidadeTelefone);
									ligacoes.Add(ligacao);
								}
							}
						}

						// The account is found by matching the relationship's CONTA against
						// CONTA_ID.
						var drConta = dtContas.AsEnumerable().Where(dr => Convert.ToInt64(dr["CONTA_ID"]) == Convert.ToInt64(drRelacionamento["CONTA"])).FirstOrDefault();

						if (drConta != null)
						{
							entidadeConta = CriarEntidadeConta(entidadeConta, drConta);
							entidades.Add(entidadeConta);
						}

						// A holder link needs both ends, so a row missing either its person or its
						// account adds entities but no link.
						if (drPessoa != null && drConta != null)
						{
							string relacaoPessoaConta = BuscarRelacionamentoPessoaConta(drRelacionamento);

							if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeConta.HashDiscriminadores).FirstOrDefault() == null)
							{
								var ligacao = CriarLigacaoTitularConta(relacaoPessoaConta, entidadePessoa, entidadeConta);
								ligacoes.Add(ligacao);
							}
						}
					}
				}

				// The login check runs only after the lists are built, and a failed check returns
				// without showing the dialog.
				if (!App.VerificaSeUsuarioEstaLogado()) return;

				// ShowDialog blocks until the user closes the Checkin window, so the loop below
				// sees its final _ligacaoCheckin list.
				Checkin checkin = new Checkin(entidades, ligacoes, Ferramenta.Simba, null, false);
				checkin.ShowDialog();

				// Relies on each built link having a counterpart with the same HashDiscriminadores
				// in _ligacaoCheckin. That counterpart's IdBanco is copied back onto the local
				// link.
				foreach (var ligacao in ligacoes)
				{
					ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}

		}

		#endregion

		#region Menu

		/// <summary>
		/// Runs the same empty-tree and slow-operation checks as the other transaction commands,
		/// then sends the whole statement to the pattern tool.
		/// </summary>
		private void btnPadroesTransacoes_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (tvEstruturaDoCaso.Items.Count == 0)
				{
					CbMessageBox.Show(Lang.Message("A_estrutura_de_analise_esta_vazia_Insira_itens_na_estrutura_antes_de_continuar_ML"));
					return;
				}

				var respostaMsg = CbMessageBox.Show(Lang.Message("Esta_acao_pode_envolver_muitos_dados_e_levar_um_tempo_consideravel_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
				if (respostaMsg != MessageBoxResult.Yes) return;

				var dtExtrato = BuscarExtrato();

				EnviarExtratoParaPadroes(dtExtrato);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// The plain statement is fetched before the launch-type dialog opens, so it is ready as
		/// the fallback used below.
		/// </summary>
		private void btnGraficoTransacoes_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (tvEstruturaDoCaso.Items.Count == 0)
				{
					CbMessageBox.Show(Lang.Message("A_estrutura_de_analise_esta_vazia_Insira_itens_na_estrutura_antes_de_continuar_ML"));
					return;
				}

				var respostaMsg = CbMessageBox.Show(Lang.Message("Esta_acao_pode_envolver_muitos_dados_e_levar_um_tempo_consideravel_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
				if (respostaMsg != MessageBoxResult.Yes) return;

				var dtExtrato = BuscarExtrato();

				List<long> idsLancamentosExibidorDeExtrato = new List<long>();
				// The same list instance goes to the dialog and then to
				// BuscarExtratoComOrigemDestino, so whatever the dialog leaves in it drives the
				// origin/destination query.
				SimbaTipoLancamento simbaTipoLancamento = new SimbaTipoLancamento(idsLancamentosExibidorDeExtrato);
				simbaTipoLancamento.ShowDialog();
				// Cancelling the launch-type dialog ends the command without sending anything.
				if (simbaTipoLancamento.Continuar)
				{
					var dtExtratoComOrigemDestino = BuscarExtratoComOrigemDestino(idsLancamentosExibidorDeExtrato);
					// Origin/destination rows go to the chart when there are any. With zero rows
					// the earlier plain statement is charted instead.
					if (dtExtratoComOrigemDestino.Rows.Count > 0)
					{
						EnviarExtratoComOrigemDestinoParaFerramentas(dtExtratoComOrigemDestino, Ferramenta.Grafico);
					}
					else
					{
						EnviarExtratoParaGrafico(dtExtrato);
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Follows the same flow as the chart command, but with no plain-statement fallback. Zero
		/// origin/destination rows only show a "nothing found" message.
		/// </summary>
		private void btnTransasoesAnaliseDeVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (tvEstruturaDoCaso.Items.Count == 0)
				{
					CbMessageBox.Show(Lang.Message("A_estrutura_de_analise_esta_vazia_Insira_itens_na_estrutura_antes_de_continuar_ML"));
					return;
				}

				var respostaMsg = CbMessageBox.Show(Lang.Message("Esta_acao_pode_envolver_muitos_dados_e_levar_um_tempo_consideravel_Deseja_prosseguir_ML"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
				if (respostaMsg != MessageBoxResult.Yes) return;

				List<long> idsLancamentosExibidorDeExtrato = new List<long>();
				SimbaTipoLancamento simbaTipoLancamento = new SimbaTipoLancamento(idsLancamentosExibidorDeExtrato);
				simbaTipoLancamento.ShowDialog();
				if (simbaTipoLancamento.Continuar)
				{
					var dtExtratoComOrigemDestino = BuscarExtratoComOrigemDestino(idsLancamentosExibidorDeExtrato);
					if (dtExtratoComOrigemDestino.Rows.Count > 0)
					{
						EnviarExtratoComOrigemDestinoParaFerramentas(dtExtratoComOrigemDestino, Ferramenta.AnaliseDeVinculos);
					}
					else
					{
						CbMessageBox.Show(Lang.Message("Nenhuma_transacao_financeira_foi_encontrada_para_as_contas_deste_caso"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// When the label dialog is not confirmed, App.ParametrosSimba is replaced by a new
		/// ParametrosSimba instance.
		/// </summary>
		private void btnConfigurarEtiqueta_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var jan = new SimbaConfigurarEtiqueta();
				jan.ShowDialog();
				if (!jan.Continuar) App.ParametrosSimba = new ParametrosSimba();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		#endregion

		#region TreeViewItem Novo

		/// <summary>
		/// A right-click on an item outside the current multi-selection first clears that
		/// selection, so the menu always matches what is highlighted.
		/// </summary>
		private void tvItemNovo_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if (!ItensSelecionados.Contains(sender as TreeViewItem))
				{
					ItensSelecionados.ForEach(item => item.IsSelected = false);
					ItensSelecionados.Clear();
				}

				// With zero or one item selected, the item under the pointer is selected and a
				// single-item menu is built. CriarMenuDeContexto is called even when no
				// TreeViewItem was found.
				if (ItensSelecionados.Count <= 1)
				{
					TreeViewItem selecionado = e.Source as TreeViewItem;
					// Clicks landing on the UCTreeViewItem content are mapped to its parent
					// TreeViewItem, which owns selection and Tag.
					if (e.Source is UCTreeViewItem) selecionado = (TreeViewItem)(e.Source as UCTreeViewItem).Parent;

					if (selecionado != null)
					{
						selecionado.IsSelected = true;
						e.Handled = true;
					}
					CriarMenuDeContexto(selecionado);
				}
				else
				{
					// Two or more selected items get the multi-selection menu for the whole list.
					CriarMenuDeContextoMultiSelecao(ItensSelecionados);
					e.Handled = true;
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}
		#endregion



		#region Menu de contexto

		/// <summary>
		/// The license check comes first, and a refusal returns before any dialog or entity is
		/// created.
		/// </summary>
		private void menuEnviarSelecionadoAnaliseDeVinculos_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, true)) return;

				var menuItem = sender as MenuItem;
				if (menuItem != null)
				{
					var entidades = new List<Entidade>();
					var ligacoes = new List<Ligacao>();

					if (ItensSelecionados.Count == 1)
					{
						// With a single selection, the node comes from the menu item's Tag rather
						// than from ItensSelecionados.
						var tag = ((menuItem.Tag as TreeViewItem).Tag as TagTreeViewItemSimba);
						if (tag.Tabela == "Alvo")
						{
							var res = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Analise_de_Vinculos"),
							Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

							// Only "Alvo" nodes can carry address and phone data, so only they
							// prompt. Nodes of any other table are ignored.
							if (res == MessageBoxResult.Yes) CriarEntidade(tag, true, entidades, ligacoes);
							else CriarEntidade(tag, false, entidades, ligacoes);
						}
						else if (tag.Tabela == "Conta")
						{
							CriarEntidade(tag, false, entidades, ligacoes);
						}
					}
					else
					{
						// With several items, the address/phone question is asked once when at
						// least one "Alvo" is selected, and that answer applies to every selected
						// person.
						if (ItensSelecionados.Where(item => (item.Tag as TagTreeViewItemSimba).Tabela == "Alvo").FirstOrDefault() != null)
						{
							var res = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_das_Pessoas_para_Analise_de_Vinculos"),
							Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

							foreach (var item in ItensSelecionados)
							{
								var tag = (item.Tag as TagTreeViewItemSimba);

								if (tag.Tabela == "Alvo")
								{
									if (res == MessageBoxResult.Yes) CriarEntidade(tag, true, entidades, ligacoes);
									else CriarEntidade(tag, false, entidades, ligacoes);
								}
								else if (tag.Tabela == "Conta")
								{
									CriarEntidade(tag, false, entidades, ligacoes);
								}
							}
						}
						else
						{
							// With no "Alvo" in the selection, only "Conta" nodes produce
							// entities.
							foreach (var item in ItensSelecionados)
							{
								var tag = (item.Tag as TagTreeViewItemSimba);
								if (tag.Tabela == "Conta") CriarEntidade(tag, false, entidades, ligacoes);
							}
						}
					}

					// The link-analysis window opens non-modally and only when something was
					// built.
					if (entidades.Count > 0 || ligacoes.Count > 0)
					{
						AnaliseDeVinculos analiseDeVinculos = new AnaliseDeVinculos(entidades, ligacoes);
						analiseDeVinculos.Show();
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Sends the clicked node together with its descendants of the opposite kind, linking each
		/// descendant to the clicked node as holder and account.
		/// </summary>
		private void menuEnviarSelecionadoEFilhosAnaliseDeVinculos_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, true)) return;

				var menuItem = sender as MenuItem;
				if (menuItem != null)
				{
					var treeViewItemSelecionado = menuItem.Tag as TreeViewItem;
					var tag = treeViewItemSelecionado.Tag as TagTreeViewItemSimba;
					var entidades = new List<Entidade>();
					var ligacoes = new List<Ligacao>();

					if (tag.Tabela == "Alvo")
					{
						Entidade entidadeAlvo = null;
						var res = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Analise_de_Vinculos"),
							Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

						// The returned entity is kept so each child account can be linked to this
						// person.
						if (res == MessageBoxResult.Yes) entidadeAlvo = CriarEntidade(tag, true, entidades, ligacoes);
						else entidadeAlvo = CriarEntidade(tag, false, entidades, ligacoes);

						var treeviewItemsFilhos = new List<TreeViewItem>();
						// BuscarFilhos collects the "Conta" items below the clicked person into
						// the given list.
						BuscarFilhos(treeViewItemSelecionado, "Conta", treeviewItemsFilhos);

						foreach (var item in treeviewItemsFilhos)
						{
							TagTreeViewItemSimba tagFilho = item.Tag as TagTreeViewItemSimba;
							Entidade entidadeConta = CriarEntidade(tagFilho, false, entidades, ligacoes);
							string relacaoPessoaConta = BuscarRelacionamentoPessoaConta(tag, tagFilho);

							// Skips the link when this person/account pair is already linked, for
							// example when the same account appears twice below the person.
							if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadeAlvo.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeConta.HashDiscriminadores).FirstOrDefault() == null)
							{
								var ligacao = CriarLigacaoTitularConta(relacaoPessoaConta, entidadeAlvo, entidadeConta);
								ligacoes.Add(ligacao);
							}
						}
					}
					else if (tag.Tabela == "Conta")
					{
						Entidade entidadeConta = CriarEntidade(tag, false, entidades, ligacoes);

						var treeviewItemsFilhos = new List<TreeViewItem>();
						// For an account the roles reverse: its "Alvo" descendants are collected,
						// and the address/phone question is asked only when there is at least one.
						BuscarFilhos(treeViewItemSelecionado, "Alvo", treeviewItemsFilhos);

						if (treeviewItemsFilhos.Count > 0)
						{
							var res = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_das_Pessoas_para_Analise_de_Vinculos"),
							Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

							foreach (var item in treeviewItemsFilhos)
							{
								TagTreeViewItemSimba tagFilho = item.Tag as TagTreeViewItemSimba;
								Entidade entidadeAlvo = null;
								if (res == MessageBoxResult.Yes) entidadeAlvo = CriarEntidade(tagFilho, true, entidades, ligacoes);
								else entidadeAlvo = CriarEntidade(tagFilho, false, entidades, ligacoes);
								// The person tag is passed first and the account tag second here
								// too, matching the order at the "Alvo" branch.
								string relacaoPessoaConta = BuscarRelacionamentoPessoaConta(tagFilho, tag);

								// The person is always end A and the account end B, so this
								// duplicate check matches links built by either branch.
								if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadeAlvo.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeConta.HashDiscriminadores).FirstOrDefault() == null)
								{
									var ligacao = CriarLigacaoTitularConta(relacaoPessoaConta, entidadeAlvo, entidadeConta);
									ligacoes.Add(ligacao);
								}
							}
						}
					}

					if (entidades.Count > 0 || ligacoes.Count > 0)
					{
						AnaliseDeVinculos analiseDeVinculos = new AnaliseDeVinculos(entidades, ligacoes);
						analiseDeVinculos.Show();
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}


		#endregion
	}
}
