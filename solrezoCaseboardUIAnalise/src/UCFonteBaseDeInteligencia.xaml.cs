/*
 * A WPF user control that lets the user pick where faces come from: the whole analysis base,
 * chosen sets, or chosen visual searches. CarregarDadosDoControle fills the face total and the two
 * candidate lists, and it must run before GetFaces, PreencherJObjectConfiguracoes or
 * CarregarDadosSalvos, which all read those lists. Checkbox and border handlers keep the menu
 * options in step and keep running counters of selected items and faces. The choice is saved to a
 * JObject and restored from one, and GetFaces turns it into the items the caller processes.
 */
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Grid;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using _solrezo.Caseboard.Entities;
using System.Collections.ObjectModel;
using System.Windows;
using _solrezo.Caseboard.UI.Analise.MainCaseboard.Helpers;
using System.Windows.Controls;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.BLL;

namespace _solrezo.Caseboard.UI.Analise
{
	public partial class UCFonteBaseDeInteligencia : UserControl
	{
		/// <summary>
		/// None of these properties are registered with metadata, so they start at their type
		/// defaults: false, 0, or a null collection until CarregarDadosDoControle assigns one.
		/// </summary>
		private static readonly DependencyProperty TodasFacesProperty = DependencyProperty.Register("TodasFaces", typeof(bool), typeof(UCFonteBaseDeInteligencia));

		private static readonly DependencyProperty ConjuntosProperty = DependencyProperty.Register("Conjuntos", typeof(bool), typeof(UCFonteBaseDeInteligencia));

		private static readonly DependencyProperty ConjuntosSelecionadosProperty = DependencyProperty.Register("ConjuntosSelecionados", typeof(int), typeof(UCFonteBaseDeInteligencia));

		private static readonly DependencyProperty PesquisasProperty = DependencyProperty.Register("Pesquisas", typeof(bool), typeof(UCFonteBaseDeInteligencia));

		private static readonly DependencyProperty TotalDeFacesProperty = DependencyProperty.Register("TotalDeFaces", typeof(int), typeof(UCFonteBaseDeInteligencia));

		private static readonly DependencyProperty PesquisasSelecionadasProperty = DependencyProperty.Register("PesquisasSelecionadas", typeof(int), typeof(UCFonteBaseDeInteligencia));

		private static readonly DependencyProperty FacesSelecionadasProperty = DependencyProperty.Register("FacesSelecionadas", typeof(int), typeof(UCFonteBaseDeInteligencia));

		private static readonly DependencyProperty ListaConjuntosProperty = DependencyProperty.Register("ListaConjuntos", typeof(ObservableCollection<ItemConjunto>), typeof(UCFonteBaseDeInteligencia));

		private static readonly DependencyProperty ListaPesquisasProperty = DependencyProperty.Register("ListaPesquisas", typeof(ObservableCollection<ItemPesquisa>), typeof(UCFonteBaseDeInteligencia));

		public bool TodasFaces
		{
			get
			{
				return (bool)GetValue(TodasFacesProperty);
			}
			set
			{
				SetValue(TodasFacesProperty, value);
			}
		}

		public bool Conjuntos
		{
			get
			{
				return (bool)GetValue(ConjuntosProperty);
			}
			set
			{
				SetValue(ConjuntosProperty, value);
			}
		}

		public int ConjuntosSelecionados
		{
			get
			{
				return (int)GetValue(ConjuntosSelecionadosProperty);
			}
			set
			{
				SetValue(ConjuntosSelecionadosProperty, value);
			}
		}

		public bool Pesquisas
		{
			get
			{
				return (bool)GetValue(PesquisasProperty);
			}
			set
			{
				SetValue(PesquisasProperty, value);
			}
		}

		public int PesquisasSelecionadas
		{
			get
			{
				return (int)GetValue(PesquisasSelecionadasProperty);
			}
			set
			{
				SetValue(PesquisasSelecionadasProperty, value);
			}
		}

		public int TotalDeFaces
		{
			get
			{
				return (int)GetValue(TotalDeFacesProperty);
			}
			set
			{
				SetValue(TotalDeFacesProperty, value);
			}
		}

		public int FacesSelecionadas
		{
			get
			{
				return (int)GetValue(FacesSelecionadasProperty);
			}
			set
			{
				SetValue(FacesSelecionadasProperty, value);
			}
		}

		public ObservableCollection<ItemConjunto> ListaConjuntos
		{
			get
			{
				return (ObservableCollection<ItemConjunto>)GetValue(ListaConjuntosProperty);
			}
			set
			{
				SetValue(ListaConjuntosProperty, value);
			}
		}

		public ObservableCollection<ItemPesquisa> ListaPesquisas
		{
			get
			{
				return (ObservableCollection<ItemPesquisa>)GetValue(ListaPesquisasProperty);
			}
			set
			{
				SetValue(ListaPesquisasProperty, value);
			}
		}

		public UCFonteBaseDeInteligencia()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Turns on the whole-base option, counts faces on the analysis server connection, and
		/// loads the user's sets and visual searches from the main connection. Each result is
		/// wrapped by the helper into the bound item collections.
		/// </summary>
		internal void CarregarDadosDoControle()
		{
			TodasFaces = true;
			TotalDeFaces = FotoFaceBO.GetContagemDeFaces(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
			List<Conjunto> o_ListaConjuntos = ConjuntoBO.GetConjuntos(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
			List<ArquivoCaseboard> o_ListaPesquisasVisuais = PesquisaVisualBO.GetPesquisasVisuaisDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
			ListaConjuntos = ReconhecimentoFacialHelper.GetListaAuxiliarParaContagemDeFaces(o_ListaConjuntos);
			ListaPesquisas = ReconhecimentoFacialHelper.GetListaAuxiliarParaContagemDeFacesEmPesquisas(o_ListaPesquisasVisuais);
		}

		/// <summary>
		/// Applies a signed change to the counters. For example, checking a set with 12 faces adds
		/// 12 to FacesSelecionadas and 1 to ConjuntosSelecionados. Unchecking it subtracts the same
		/// amounts. When conjunto is false, the item count goes to PesquisasSelecionadas instead.
		/// </summary>
		private void AtualizarQuantidadeDeFacesSelecionadas(int facesEncontradas, bool selecionado, bool conjunto = true)
		{
			int val = (selecionado ? 1 : (-1));
			facesEncontradas = (selecionado ? facesEncontradas : (facesEncontradas * -1));
			FacesSelecionadas += facesEncontradas;
			if (conjunto)
			{
				ConjuntosSelecionados += val;
			}
			else
			{
				PesquisasSelecionadas += val;
			}
		}

		/// <summary>
		/// Keeps the menu options exclusive: every option of a different Tipo loses
		/// OpcaoSelecionada. The option with the clicked Tipo is toggled on a border click, or
		/// otherwise brought into line with the clicked option's Selecionado value.
		/// </summary>
		private void CarregarSelecaoDeItensDoMenu(OpcaoFonteDeFacesCaseboard opcaoFonte, bool selecaoNaBorda = false)
		{
			foreach (OpcaoFonteDeFacesCaseboard item in itensBaseDeInteligencia.Items.OfType<OpcaoFonteDeFacesCaseboard>())
			{
				if (item.Tipo != opcaoFonte.Tipo)
				{
					item.OpcaoSelecionada = false;
					continue;
				}
				if (selecaoNaBorda)
				{
					item.OpcaoSelecionada = !item.OpcaoSelecionada;
					continue;
				}
				// The !selecaoNaBorda test is always true here, because the border case has
				// already continued.
				if (!selecaoNaBorda && !opcaoFonte.Selecionado && item.OpcaoSelecionada)
				{
					item.OpcaoSelecionada = !item.OpcaoSelecionada;
					continue;
				}
				if (!selecaoNaBorda && opcaoFonte.Selecionado && !item.OpcaoSelecionada)
				{
					item.OpcaoSelecionada = !item.OpcaoSelecionada;
				}
			}
		}

		private void ckSelecao_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				OpcaoFonteDeFacesCaseboard opcaoFonteDeFacesCaseboard = (sender as CheckBox).DataContext as OpcaoFonteDeFacesCaseboard;
				CarregarSelecaoDeItensDoMenu(opcaoFonteDeFacesCaseboard);
				// The panel height animates from 0 to 40 when the option becomes selected and from
				// 40 back to 0 when it is cleared, over half a second.
				double startValue = (opcaoFonteDeFacesCaseboard.Selecionado ? 0 : 40);
				double endValue = (opcaoFonteDeFacesCaseboard.Selecionado ? 40 : 0);
				switch (opcaoFonteDeFacesCaseboard.Tipo)
				{
				case FonteFacesCaseboard.BaseCompleta:
					TodasFaces = opcaoFonteDeFacesCaseboard.Selecionado;
					// Choosing or clearing the whole base also clears the set and search items, so
					// the whole base is not combined with sub-selections through this path.
					itemConjuntos.RetirarSelecoes();
					itemPesquisaVisual.RetirarSelecoes();
					break;
				case FonteFacesCaseboard.Conjuntos:
					Conjuntos = opcaoFonteDeFacesCaseboard.Selecionado;
					AnimacaoHelper.HabilitarAnimacaoDouble(stkConjuntosSelecionados, FrameworkElement.HeightProperty, startValue, endValue, TimeSpan.FromSeconds(0.5));
					break;
				case FonteFacesCaseboard.PesquisaVisual:
					Pesquisas = opcaoFonteDeFacesCaseboard.Selecionado;
					AnimacaoHelper.HabilitarAnimacaoDouble(stkPesquisasSelecionadas, FrameworkElement.HeightProperty, startValue, endValue, TimeSpan.FromSeconds(0.5));
					break;
				}
				// With no option selected, only the face counter is zeroed. ConjuntosSelecionados
				// and PesquisasSelecionadas keep their values.
				if (!itensBaseDeInteligencia.Items.OfType<OpcaoFonteDeFacesCaseboard>().Any((OpcaoFonteDeFacesCaseboard x) => x.Selecionado))
				{
					FacesSelecionadas = 0;
				}
			}
			catch (Exception ex)
			{
				// Any failure in the handler is shown to the user instead of propagating to the
				// WPF dispatcher.
				CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		private void brdBorda_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			try
			{
				OpcaoFonteDeFacesCaseboard opcaoFonteDeFacesCaseboard = (sender as Border).DataContext as OpcaoFonteDeFacesCaseboard;
				CarregarSelecaoDeItensDoMenu(opcaoFonteDeFacesCaseboard, selecaoNaBorda: true);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Shows the members of the highlighted set: its entities first, then its links, in one
		/// grid. With no set highlighted, the grid is emptied.
		/// </summary>
		private void dtConjuntos_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			try
			{
				ItemConjunto itemConjunto = dtConjuntos.SelectedItem as ItemConjunto;
				if (itemConjunto == null)
				{
					dtObjetosConjuntos.ItemsSource = null;
					return;
				}
				List<Objeto> list = new List<Objeto>();
				list.AddRange(itemConjunto.Conjunto.Entidades);
				list.AddRange(itemConjunto.Conjunto.Ligacoes);
				dtObjetosConjuntos.ItemsSource = null;
				dtObjetosConjuntos.ItemsSource = list;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// The same handler can serve set rows and search rows. The runtime type of the row's
		/// DataContext decides which item counter changes.
		/// </summary>
		private void ckSelecionarItemConjunto_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				ItemBaseDeInteligenca itemBaseDeInteligenca = (sender as CheckBox).DataContext as ItemBaseDeInteligenca;
				AtualizarQuantidadeDeFacesSelecionadas(itemBaseDeInteligenca.FacesEncontradas, itemBaseDeInteligenca.Selecionado, itemBaseDeInteligenca is ItemConjunto);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Collects the chosen sources in a fixed order: the whole-base item first, then the whole
		/// ListaConjuntos collection, then the whole ListaPesquisas collection, each when its
		/// option is on. If nothing is chosen, the result is an empty list.
		/// </summary>
		internal async Task<IEnumerable<ItemFotoFace>> GetFaces()
		{
			List<ItemFotoFace> items = new List<ItemFotoFace>();
			if (TodasFaces)
			{
				items.Add(await GetFacesDaBaseDeInteligencia());
			}
			if (itemConjuntos.Selecionado)
			{
				items.AddRange(ListaConjuntos);
			}
			if (itemPesquisaVisual.Selecionado)
			{
				items.AddRange(ListaPesquisas);
			}
			return items;
		}

		/// <summary>
		/// Reads every face record from the analysis server and keeps only those whose object is an
		/// entity. Their ObjetoID values become long IDs for a single entity lookup. Faces tied to
		/// other object types do not reach the returned item.
		/// </summary>
		private async Task<ItemFotoFace> GetFacesDaBaseDeInteligencia()
		{
			ItemBaseDeInteligenca itemBaseDeInteligenca = new ItemBaseDeInteligenca();
			Dictionary<int, FotoFace> dictionary = FotoFaceBO.GetFacesDoBanco(App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
			itemBaseDeInteligenca.Entidades = await EntidadeBO.RecuperaEntidadesPelosIDs(App.Modelo, dictionary.Values.Where((FotoFace x) => x.TipoObjeto == TipoObjeto.Entidade).Select((FotoFace x) => Convert.ToInt64(x.ObjetoID))
				.ToList(), App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);
			return itemBaseDeInteligenca;
		}

		/// <summary>
		/// Writes the current choice, for example
		/// {"TodasAsFaces":false,"Conjuntos":[{"ID":3,"Nome":"…"}]}. TodasAsFaces comes from
		/// itemCaseboard rather than from the TodasFaces property. The Conjuntos and PesquisaVisual
		/// keys are written only when their option is on, and CarregarDadosSalvos treats a missing
		/// key as not chosen.
		/// </summary>
		internal void PreencherJObjectConfiguracoes(JObject jConfiguracoesFonte)
		{
			jConfiguracoesFonte["TodasAsFaces"] = itemCaseboard.Selecionado;
			if (itemConjuntos.Selecionado)
			{
				jConfiguracoesFonte["Conjuntos"] = PrepararJObjectConjuntosSelecionados();
			}
			if (itemPesquisaVisual.Selecionado)
			{
				jConfiguracoesFonte["PesquisaVisual"] = PrepararJObjectPesquisasSelecionadas();
			}
		}

		/// <summary>
		/// Lists only the searches marked Selecionado, as ID and Nome pairs. Restoring reads back
		/// only the ID.
		/// </summary>
		private JToken PrepararJObjectPesquisasSelecionadas()
		{
			JArray jPesquisaSelecionada = new JArray();
			foreach (ItemPesquisa item in ListaPesquisas.Where((ItemPesquisa x) => x.Selecionado))
			{
				JObject jPesquisa = new JObject();
				jPesquisa["ID"] = item.Pesquisa.ID;
				jPesquisa["Nome"] = item.Nome;
				jPesquisaSelecionada.Add(jPesquisa);
			}
			return jPesquisaSelecionada;
		}

		/// <summary>
		/// Lists only the sets marked Selecionado, as ID and Nome pairs, in the order of
		/// ListaConjuntos.
		/// </summary>
		private JArray PrepararJObjectConjuntosSelecionados()
		{
			JArray jConjuntos = new JArray();
			foreach (ItemConjunto conjunto in ListaConjuntos.Where((ItemConjunto x) => x.Selecionado))
			{
				JObject jConjunto = new JObject();
				jConjunto["ID"] = conjunto.Conjunto.ID;
				jConjunto["Nome"] = conjunto.Nome;
				jConjuntos.Add(jConjunto);
			}
			return jConjuntos;
		}

		/// <summary>
		/// An object with no properties leaves the control unchanged. Otherwise TodasAsFaces is
		/// read directly, and each list key that is present, even one holding an empty array, turns
		/// its option on after its items have been marked.
		/// </summary>
		internal void CarregarDadosSalvos(JObject jConfiguracoes)
		{
			if (!jConfiguracoes.HasValues)
			{
				return;
			}
			itemCaseboard.Selecionado = (bool)jConfiguracoes["TodasAsFaces"];
			if (jConfiguracoes["Conjuntos"] != null)
			{
				CarregarSelecaoDeConjuntos(jConfiguracoes["Conjuntos"] as JArray);
				itemConjuntos.Selecionado = true;
			}
			if (jConfiguracoes["PesquisaVisual"] != null)
			{
				CarregarSelecaoDePesquisas(jConfiguracoes["PesquisaVisual"] as JArray);
				itemPesquisaVisual.Selecionado = true;
			}
		}

		/// <summary>
		/// Marks saved searches by ID. A saved ID missing from the current list is skipped, for
		/// example a search no longer returned for the user. Items not in the array are not
		/// cleared.
		/// </summary>
		private void CarregarSelecaoDePesquisas(JArray jPesquisas)
		{
			foreach (JObject jPesquisa in jPesquisas)
			{
				int pesquisaID = Convert.ToInt32(jPesquisa["ID"]);
				if (ListaPesquisas.Any((ItemPesquisa x) => x.Pesquisa.ID == pesquisaID))
				{
					ListaPesquisas.First((ItemPesquisa x) => x.Pesquisa.ID == pesquisaID).Selecionado = true;
				}
			}
		}

		/// <summary>
		/// Marks saved sets by ID in the same way. A saved ID that has no match among the loaded
		/// sets is ignored, and a set that is already selected stays selected.
		/// </summary>
		private void CarregarSelecaoDeConjuntos(JArray jConjuntos)
		{
			foreach (JObject jConjunto in jConjuntos)
			{
				int conjuntoID = Convert.ToInt32(jConjunto["ID"]);
				if (ListaConjuntos.Any((ItemConjunto x) => x.Conjunto.ID == conjuntoID))
				{
					ListaConjuntos.First((ItemConjunto x) => x.Conjunto.ID == conjuntoID).Selecionado = true;
				}
			}
		}
	}
}
