/*
 * Edits the search conditions of one board object inside a condition list shared with the caller,
 * in a WPF dialog. The constructor loads the available sets into a combo box and builds the
 * attribute name lists. It then splits the object's saved conditions into field rows, sum rows,
 * one count condition and one set condition, each shown in its own control. On confirm, three
 * validators run in order and blank rows are dropped. Every condition of this object is then taken
 * out of the shared list and the edited ones are added back with their type and object filled in,
 * before DialogResult is set to true.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisualParametros : ChromelessWindow
    {
        /// <summary>
        /// Holds the caller's collection reference, so every Remove and Add made here changes the
        /// caller's list directly.
        /// </summary>
        private ObservableCollection<PesquisaVisualCondicao> Condicoes;
        /// <summary>
        /// The object whose conditions are edited; it is matched by reference when loading and
        /// confirming, but by Guid when looking up a set condition.
        /// </summary>
        private Objeto ObjetoAtual;
        /// <summary>
        /// Rows bound to dgCondicoes; after loading and after any delete it always holds at least
        /// one row, blank if needed.
        /// </summary>
        public ObservableCollection<PesquisaVisualCondicao> CondicoesDeAtributos;
        public ObservableCollection<PesquisaVisualCondicao> CondicoesDeSoma;
        /// <summary>
        /// Rebuilt from the check box on confirm and set to null when the box is unchecked.
        /// </summary>
        public PesquisaVisualCondicao CondicaoDeContagem;
        public PesquisaVisualCondicao CondicaoDeConjunto;

        /// <summary>
        /// Index 0 is a blank Conjunto meaning "no set"; confirm treats SelectedIndex 0 as clearing
        /// the set condition.
        /// </summary>
        List<Conjunto> Conjuntos { get; set; }

        /// <summary>
        /// Filled once in the constructor and handed to every new row, so it must be filled before
        /// any row is created.
        /// </summary>
        private List<AtributoModelo> NomesAtributos { get; set; } = new List<AtributoModelo>();
        private List<AtributoModelo> NomesAtributosNumericos { get; set; } = new List<AtributoModelo>();

        public PesquisaVisualParametros(Objeto objetoBoard, ObservableCollection<PesquisaVisualCondicao> condicoes)
        {
           InitializeComponent();

            ObjetoAtual = objetoBoard;

            Condicoes = condicoes;

            // Must run before PreencherCondicoes, which looks in Conjuntos to reselect the saved
            // set.
            BuscarConjuntosDisponiveis();

            (NomesAtributos, NomesAtributosNumericos) = AtributoHelper.PreencherListaDeAtributosDoObjeto(ObjetoAtual, true);

            // Only conditions whose Objeto is this same instance are loaded; ToList never returns
            // null, so the empty branch of PreencherCondicoes is not reached from here.
            PreencherCondicoes(Condicoes.Where(con => con.Objeto == objetoBoard).ToList());
        }

        private void BuscarConjuntosDisponiveis()
        {
            Conjuntos = ConjuntoBO.GetConjuntosSemObjetos(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

            // The blank entry at index 0 lets the user pick no set; its ID is whatever a new
            // Conjunto starts with.
            Conjuntos.Insert(0, new Conjunto());

            cbConjuntos.ItemsSource = Conjuntos;

            // Looks the saved set condition up by the object's Guid, not by reference.
            var condicaoDeConjunto = Condicoes.FirstOrDefault(con => con.Tipo == TipoCondicaoPesquisa.CondicaoConjunto && con.ObjetoGuid == ObjetoAtual.Guid);

            if (condicaoDeConjunto != null)
            {
                var conjunto = Conjuntos.FirstOrDefault(con => con?.ID == condicaoDeConjunto.IdCondicao);

                if(conjunto != null)
                {
                    cbConjuntos.SelectedItem = conjunto;
                }
                else
                {
                    // A saved set condition whose ID matches no loaded set is removed from the
                    // shared list at once, and it stays removed even if the dialog is then
                    // cancelled.
                    Condicoes.Remove(condicaoDeConjunto);

                    return;
                }
            }
        }

        /// <summary>
        /// Splits the object's conditions by Tipo; null input yields two empty collections and
        /// leaves the count and set controls untouched.
        /// </summary>
        private void PreencherCondicoes(List<PesquisaVisualCondicao> condicoesDoObjeto)
        {
            if (condicoesDoObjeto != null)
            {
                CondicoesDeAtributos = new ObservableCollection<PesquisaVisualCondicao>(condicoesDoObjeto.Where(con => con.Tipo == TipoCondicaoPesquisa.CondicaoCampo));

                CondicoesDeSoma = new ObservableCollection<PesquisaVisualCondicao>(condicoesDoObjeto.Where(con => con.Tipo == TipoCondicaoPesquisa.CondicaoSoma));

                CondicaoDeContagem = condicoesDoObjeto.FirstOrDefault(con => con.Tipo == TipoCondicaoPesquisa.CondicaoContagem);

                if (CondicaoDeContagem != null)
                {
                    this.cbAplicarContagem.IsChecked = true;

                    // The operator is restored by its display text, while validation reads
                    // SelectedIndex, so the saved text must match a combo item to be selected.
                    this.cbContarSinal.Text = CondicaoDeContagem.Operador;
                    this.tbContarValor.Text = CondicaoDeContagem.Valor1;
                }

                CondicaoDeConjunto = condicoesDoObjeto.FirstOrDefault(con => con.Tipo == TipoCondicaoPesquisa.CondicaoConjunto);

                if (CondicaoDeConjunto != null)
                {
                    // If no set has this ID, FirstOrDefault gives null and the combo selection is
                    // cleared.
                    cbConjuntos.SelectedItem = Conjuntos.FirstOrDefault(con => con?.ID == CondicaoDeConjunto.IdCondicao);
                }
            }
            else
            {
                CondicoesDeAtributos = new ObservableCollection<PesquisaVisualCondicao>();

                CondicoesDeSoma = new ObservableCollection<PesquisaVisualCondicao>();
            }

            // Leaves one blank row for editing; validation skips such rows and confirm drops them.
            if (CondicoesDeAtributos.Count == 0)
            {
                CondicoesDeAtributos.Add(new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos));
            }

            if (CondicoesDeSoma.Count == 0)
            {
                CondicoesDeSoma.Add(new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos));
            }

            // Bound only after the collections are final, so the grids show the filled rows.
            dgCondicoes.ItemsSource = CondicoesDeAtributos;

            dgCondicoesDeSoma.ItemsSource = CondicoesDeSoma;
        }

        /// <summary>
        /// Checks count, then fields, then sums, and stops at the first failure so only one error
        /// message appears.
        /// </summary>
        private bool ValidarCondicoesPreenchidas()
        {
            if (!ValidarCondicaoDeContagem())
                return false;

            if (!ValidarCondicoesDeAtributos())
                return false;

            if (!ValidarCondicoesDeSoma())
                return false;

            return true;
        }

        /// <summary>
        /// Runs only when counting is checked. Any non-empty text passes for operator indices 0 to
        /// 2; indices 3, 4 and 5 need a whole number other than zero. Example: index 4 with "0"
        /// shows an error and returns false.
        /// </summary>
        private bool ValidarCondicaoDeContagem()
        {
            if (cbAplicarContagem.IsChecked == true)
            {
                if (this.cbContarSinal.SelectedIndex < 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_operador_para_a_contagem_de_objetos"), MessageBoxImagem.Erro);

                    return false;
                }

                if (string.IsNullOrEmpty(this.tbContarValor.Text))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_valor_para_a_contagem_de_objetos"), MessageBoxImagem.Erro);

                    return false;
                }

                // Pasted text such as "12a" fails TryParse here for indices 3 to 5, so the Convert
                // calls below only ever see parseable text.
                if ((this.cbContarSinal.SelectedIndex == 3 || this.cbContarSinal.SelectedIndex == 4 || this.cbContarSinal.SelectedIndex == 5) && !int.TryParse(this.tbContarValor.Text, out _))
                {
                    CbMessageBox.Show(Lang.Message("Digite_um_valor_para_a_contagem_de_objetos"), MessageBoxImagem.Erro);

                    return false;
                }

                if (this.cbContarSinal.SelectedIndex == 3 || this.cbContarSinal.SelectedIndex == 4)
                {
                    // The text box only lets digits through, so an empty value was already
                    // rejected above. Pasted text is not filtered by PreviewTextInput, so text
                    // that is not a whole number was also rejected above.
                    if (Convert.ToInt32(this.tbContarValor.Text) == 0)
                    {
                        CbMessageBox.Show(Lang.Message("A_contagem_de_objetos_nao_pode_ser_menor_do_que_zero"), MessageBoxImagem.Erro);

                        return false;
                    }
                }

                if (this.cbContarSinal.SelectedIndex == 5)
                {
                    // Reached only after TryParse succeeded for index 5, so Convert cannot throw
                    // here.
                    if (Convert.ToInt32(this.tbContarValor.Text) == 0)
                    {
                        CbMessageBox.Show(Lang.Message("A_contagem_de_objetos_nao_aceita_deiferente_de_zero"), MessageBoxImagem.Erro);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Walks the field rows in order and returns at the first bad row. Fully blank rows are
        /// skipped unless they carry a parenthesis. Afterwards the opens minus the closes over all
        /// rows must be zero; their order is not checked, so a ")" on row 1 and a "(" on row 3
        /// still count to zero.
        /// </summary>
        private bool ValidarCondicoesDeAtributos()
        {
            var qtdParenteses = 0;

            foreach (PesquisaVisualCondicao condicao in CondicoesDeAtributos)
            {
                // A row is blank only when attribute, operator and both values are all empty.
                if (condicao.Atributo == null && string.IsNullOrEmpty(condicao.Operador) && string.IsNullOrEmpty(condicao.Valor1) && string.IsNullOrEmpty(condicao.Valor2))
                {
                    if (condicao.AbreParenteses == "(" || condicao.FechaParenteses == ")")
                    {
                        CbMessageBox.Show(Lang.Message("Nao_e_possivel_abrir_ou_fechar_parenteses_em_linhas_com_condicoes_vazias"), MessageBoxImagem.Erro);
                        return false;
                    }

                    continue;
                }

                if (condicao.Atributo == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_atributo_para_as_condicoes_de_atributos"), MessageBoxImagem.Erro);

                    return false;
                }

                if (string.IsNullOrEmpty(condicao.Operador))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_operador_para_as_condicoes_de_atributos"), MessageBoxImagem.Erro);

                    return false;
                }

                // Operators are compared to localized labels, so these checks depend on Lang
                // returning the same text the operator combo shows.
                if (condicao.Operador != Lang.Label("Esta_vazio") && condicao.Operador != Lang.Label("Nao_esta_vazio") && string.IsNullOrEmpty(condicao.Valor1))
                {
                    CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_estar_em_branco_para_o_operador_p0", condicao.Operador), MessageBoxImagem.Erro);

                    return false;
                }

                // The empty and not-empty operators take no values at all.
                if (condicao.Operador == Lang.Label("Esta_vazio") || condicao.Operador == Lang.Label("Nao_esta_vazio"))
                {
                    if (!string.IsNullOrEmpty(condicao.Valor1) || !string.IsNullOrEmpty(condicao.Valor2))
                    {
                        CbMessageBox.Show(Lang.Message("O_operador_p0_nao_aceita_valores_nas_colunas_Valor_1_e_Valor_2", condicao.Operador), MessageBoxImagem.Erro);

                        return false;
                    }
                }

                if (condicao.Operador == Lang.Label("Entre"))
                {
                    if (string.IsNullOrEmpty(condicao.Valor1) || string.IsNullOrEmpty(condicao.Valor2))
                    {
                        CbMessageBox.Show(Lang.Message("O_operador_Entre_exigem_valores_nao_vazios_para_as_colunas_Valor_1_e_Valor_2"), MessageBoxImagem.Erro);

                        return false;
                    }
                }

                // For Entre, the values must differ and Valor1 must come first.
                if (condicao.Operador == Lang.Label("Entre"))
                {
                    if(condicao.Valor1 == condicao.Valor2)
                    {
                        CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_ser_igual_ao_Valor_2_nas_condicoes_Entre"), MessageBoxImagem.Erro);

                        return false;
                    }

                    decimal valor1 = -1;
                    decimal valor2 = -1;

                    var valor1Numero = decimal.TryParse(condicao.Valor1, out valor1);
                    var valor2Numero = decimal.TryParse(condicao.Valor2, out valor2);

                    // When both values parse as decimal they are compared as numbers; if either
                    // one fails, both are compared as strings below. Example: "10" and "9.5" both
                    // parse, and 10 > 9.5 is rejected.
                    if (valor1Numero && valor2Numero)
                    {
                        if (valor1 > valor2)
                        {
                            CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_ser_maior_que_o_Valor_2_nas_condicoes_Entre"), MessageBoxImagem.Erro);

                            return false;
                        }
                    }
                    else
                    {
                        List<string> ordemValores = new List<string>();

                        ordemValores.Add(condicao.Valor1);
                        ordemValores.Add(condicao.Valor2);

                        // Sorting the two strings with the default comparer puts the lower one
                        // first; equal text was already rejected, so Valor1 passes only if it
                        // sorts first. Example: "b" and "a" sort to ["a","b"], and "b" is
                        // rejected.
                        if (condicao.Valor1 != ordemValores.OrderBy((string val) => val).ToList()[0])
                        {
                            CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_ser_maior_que_o_Valor_2_nas_condicoes_Entre"), MessageBoxImagem.Erro);

                            return false;
                        }
                    }
                }

                // Only Entre uses Valor2.
                if (condicao.Operador != Lang.Label("Entre") && !string.IsNullOrEmpty(condicao.Valor2))
                {
                    CbMessageBox.Show(Lang.Message("O_operador_p0_nao_aceita_valores_na_coluna_Valor_2", condicao.Operador), MessageBoxImagem.Erro);

                    return false;
                }

                if (condicao.Operador != Lang.Label("Esta_vazio") && condicao.Operador != Lang.Label("Nao_esta_vazio") && string.IsNullOrEmpty(condicao.Valor1))
                {
                    CbMessageBox.Show(Lang.Message("O_operador_p0_exige_um_valor_nao_vazio_na_coluna_Valor_1", condicao.Operador), MessageBoxImagem.Erro);

                    return false;
                }

                // Net count of parentheses: +1 for each opening and -1 for each closing, across
                // rows that are not blank.
                if (condicao.AbreParenteses == "(")
                    qtdParenteses++;

                if (condicao.FechaParenteses == ")")
                    qtdParenteses--;
            }

            // Example: two "(" and one ")" leave 1, which shows the "more opened than closed"
            // message.
            if (qtdParenteses > 0)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_de_parenteses_abertos_nas_condicoes_de_atributos_esta_maior_do_que_a_quantidade_de_parenteses_fechados"), MessageBoxImagem.Erro);

                return false;
            }

            if (qtdParenteses < 0)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_de_parenteses_abertos_nas_condicoes_de_atributos_esta_menor_do_que_a_quantidade_de_parenteses_fechados"), MessageBoxImagem.Erro);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Same walk and parenthesis count as the field check, but for sum rows. Here Entre needs
        /// both values to parse as decimal, and every other operator needs a non-empty Valor1, with
        /// no exception for the empty-check operators.
        /// </summary>
        private bool ValidarCondicoesDeSoma()
        {
            var qtdParenteses = 0;

            foreach (PesquisaVisualCondicao condicao in CondicoesDeSoma)
            {
                if (condicao.Atributo == null && string.IsNullOrEmpty(condicao.Operador) && string.IsNullOrEmpty(condicao.Valor1) && string.IsNullOrEmpty(condicao.Valor2))
                {
                    if (condicao.AbreParenteses == "(" || condicao.FechaParenteses == ")")
                    {
                        CbMessageBox.Show(Lang.Message("Nao_e_possivel_abrir_ou_fechar_parenteses_em_linhas_com_condicoes_vazias"), MessageBoxImagem.Erro);
                        return false;
                    }

                    continue;
                }

                if (condicao.Atributo == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_atributo_para_as_condicoes_de_soma_de_atrubutos_numericos"), MessageBoxImagem.Erro);

                    return false;
                }

                if (string.IsNullOrEmpty(condicao.Operador))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_operador_para_as_condicoes_de_soma_de_atributos_numericos"), MessageBoxImagem.Erro);

                    return false;
                }

                if (condicao.Operador == Lang.Label("Entre"))
                {
                    if (string.IsNullOrEmpty(condicao.Valor1) || string.IsNullOrEmpty(condicao.Valor2))
                    {
                        CbMessageBox.Show(Lang.Message("O_operador_Entre_exigem_valores_nao_vazios_para_as_colunas_Valor_1_e_Valor_2"), MessageBoxImagem.Erro);

                        return false;
                    }
                }

                if (condicao.Operador == Lang.Label("Entre"))
                {
                    decimal valor1 = -1;
                    decimal valor2 = -1;

                    var valor1Numero = decimal.TryParse(condicao.Valor1, out valor1);
                    var valor2Numero = decimal.TryParse(condicao.Valor2, out valor2);

                    // Non-numeric text is rejected outright here instead of being compared as
                    // strings.
                    if (!valor1Numero)
                    {
                        CbMessageBox.Show(Lang.Message("O_Valor_1_precisa_ser_numerico_nas_Condicoes_de_Soma"), MessageBoxImagem.Erro);

                        return false;
                    }

                    if (!valor2Numero)
                    {
                        CbMessageBox.Show(Lang.Message("O_Valor_2_precisa_ser_numerico_nas_Condicoes_de_Soma"), MessageBoxImagem.Erro);

                        return false;
                    }

                    // Compares text, not numbers: "1" and "1.0" differ as text and parse to equal
                    // decimals, so they pass both this check and the greater-than check.
                    if (condicao.Valor1 == condicao.Valor2)
                    {
                        CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_ser_igual_ao_Valor_2_nas_condicoes_Entre"), MessageBoxImagem.Erro);

                        return false;
                    }

                    if (valor1Numero)
                    {
                        if (valor2Numero)
                        {
                            if (valor1 > valor2)
                            {
                                CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_ser_maior_que_o_Valor_2_nas_condicoes_Entre"), MessageBoxImagem.Erro);

                                return false;
                            }
                        }
                    }
                }

                if (condicao.Operador != Lang.Label("Entre") && !string.IsNullOrEmpty(condicao.Valor2))
                {
                    CbMessageBox.Show(Lang.Message("O_operador_p0_nao_aceita_valores_na_coluna_Valor_2", condicao.Operador), MessageBoxImagem.Erro);

                    return false;
                }

                // Valor1 is required for every operator except Entre, whose values were already
                // checked above.
                if (condicao.Operador != Lang.Label("Entre") && string.IsNullOrEmpty(condicao.Valor1))
                {
                    CbMessageBox.Show(Lang.Message("O_operador_p0_exige_um_valor_nao_vazio_na_coluna_Valor_1", condicao.Operador), MessageBoxImagem.Erro);

                    return false;
                }

                if (condicao.AbreParenteses == "(")
                    qtdParenteses++;

                if (condicao.FechaParenteses == ")")
                    qtdParenteses--;
            }

            if (qtdParenteses > 0)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_de_parenteses_abertos_nas_condicoes_de_soma_de_atributos_numericos_esta_maior_do_que_a_quantidade_de_parenteses_fechados"), MessageBoxImagem.Erro);

                return false;
            }

            if (qtdParenteses < 0)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_de_parenteses_abertos_nas_condicoes_de_soma_de_atributos_numericos_esta_menor_do_que_a_quantidade_de_parenteses_fechados"), MessageBoxImagem.Erro);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes fully blank rows from both grids. After each RemoveAt, i-- makes the loop
        /// recheck the row that moved into index i. Example: [blank, blank, X] removes index 0
        /// twice and keeps X.
        /// </summary>
        private void RetirarCondicoesVazias()
        {
            for (int i = 0; i < CondicoesDeAtributos.Count; i++)
            {
                if (CondicoesDeAtributos[i].Atributo == null && string.IsNullOrEmpty(CondicoesDeAtributos[i].Operador) && string.IsNullOrEmpty(CondicoesDeAtributos[i].Valor1) && string.IsNullOrEmpty(CondicoesDeAtributos[i].Valor2))
                {
                    CondicoesDeAtributos.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < CondicoesDeSoma.Count; i++)
            {
                if (CondicoesDeSoma[i].Atributo == null && string.IsNullOrEmpty(CondicoesDeSoma[i].Operador) && string.IsNullOrEmpty(CondicoesDeSoma[i].Valor1) && string.IsNullOrEmpty(CondicoesDeSoma[i].Valor2))
                {
                    CondicoesDeSoma.RemoveAt(i);
                    i--;
                }
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Order matters: validate, drop blank rows, remove this object's old conditions, then add
        /// back the edited ones, so nothing is added twice.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidarCondicoesPreenchidas())
                return;

            RetirarCondicoesVazias();

            // Removes every type of condition for this object, matched by reference, including the
            // old count and set conditions rebuilt below.
            for (int i = 0; i < Condicoes.Count; i++)
            {
                if (Condicoes[i].Objeto == ObjetoAtual)
                {
                    Condicoes.RemoveAt(i);
                    i--;
                }
            }

            bool primeiro = true;
            foreach (PesquisaVisualCondicao condicao in CondicoesDeAtributos)
            {
                condicao.Objeto = ObjetoAtual;
                condicao.Tipo = TipoCondicaoPesquisa.CondicaoCampo;

                // The first row has nothing before it, so its connector is cleared; later rows
                // without one default to the localized "E".
                if (primeiro)
                {
                    condicao.EOu = "";
                    primeiro = false;
                }
                else
                {
                    if (string.IsNullOrEmpty(condicao.EOu))
                    {
                        condicao.EOu = Lang.Label("E");
                    }
                }
                // Adds the same row instances the grid is bound to.
                Condicoes.Add(condicao);
            }

            primeiro = true;
            foreach (PesquisaVisualCondicao condicao in CondicoesDeSoma)
            {
                condicao.Objeto = ObjetoAtual;
                condicao.Tipo = TipoCondicaoPesquisa.CondicaoSoma;

                if (primeiro)
                {
                    condicao.EOu = "";
                    primeiro = false;
                }
                else
                {
                    if (string.IsNullOrEmpty(condicao.EOu))
                    {
                        condicao.EOu = Lang.Label("E");
                    }
                }
                Condicoes.Add(condicao);
            }

            bool? checkContar = this.cbAplicarContagem.IsChecked;
            if (checkContar == true)
            {
                // Builds a fresh count condition from the controls, with a stand-alone attribute
                // named by the localized "Contagem" label.
                CondicaoDeContagem = new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos)
                {
                    Objeto = ObjetoAtual,
                    Tipo = TipoCondicaoPesquisa.CondicaoContagem,
                    Operador = this.cbContarSinal.Text,
                    Valor1 = this.tbContarValor.Text
                };

                var atributoContagem = new AtributoModelo();
                atributoContagem.SetNome(Lang.Label("Contagem"));
                CondicaoDeContagem.Atributo = atributoContagem;

                Condicoes.Add(CondicaoDeContagem);
            }
            else
            {
                CondicaoDeContagem = null;
            }

            // SelectedItem is non-null even on the blank placeholder, so the index test below
            // tells a real set apart from "no set".
            bool? checkConjunto = this.cbConjuntos.SelectedItem != null;
            if (checkConjunto == true)
            {
                if(this.cbConjuntos.SelectedIndex > 0)
                {                    
                    // Stores both the set's name for display and its ID, which reloading matches
                    // against Conjunto.ID.
                    CondicaoDeConjunto = new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos)
                    {
                        Objeto = ObjetoAtual,
                        Tipo = TipoCondicaoPesquisa.CondicaoConjunto,
                        Valor1 = ((Conjunto)this.cbConjuntos.SelectedItem).Nome,
                        IdCondicao = ((Conjunto)this.cbConjuntos.SelectedItem).ID
                    };

                    var atributoConjunto = new AtributoModelo();
                    atributoConjunto.SetNome(Lang.Label("Conjunto"));
                    CondicaoDeConjunto.Atributo = atributoConjunto;

                    Condicoes.Add(CondicaoDeConjunto);
                }
                else
                {
                    // Removes any remaining set condition whose ObjetoGuid matches this object's
                    // Guid.
                    var condicaoDeConjunto = Condicoes.FirstOrDefault(con => con.Tipo == TipoCondicaoPesquisa.CondicaoConjunto && con.ObjetoGuid == ObjetoAtual.Guid);

                    if(condicaoDeConjunto != null)
                    {
                        Condicoes.Remove(condicaoDeConjunto);
                    }
                }
            }
            else
            {
                CondicaoDeConjunto = null;
            }

            // Setting DialogResult tells the caller the list was updated; Cancel closes without
            // setting it.
            DialogResult = true;

            Close();
        }

        /// <summary>
        /// Writes the chosen text file's path into Valor1 of the selected field row, so a row must
        /// be selected: index -1 throws.
        /// </summary>
        private void btnArquivo_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog()
            {
                Title = Lang.Label("Selecione_um_arquivo"),
                Filter = "Text files|*.txt",
                Multiselect = false
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                CondicoesDeAtributos[dgCondicoes.SelectedIndex].Valor1 = dialog.FileName;

                // Resetting ItemsSource makes the grid rebuild its rows, which shows the new
                // Valor1.
                dgCondicoes.ItemsSource = null;

                dgCondicoes.ItemsSource = CondicoesDeAtributos;
            }
        }

        /// <summary>
        /// Inserts a copy of the selected row just below it. The copy shares the same Atributo
        /// object.
        /// </summary>
        private void btnDuplicar_Click(object sender, RoutedEventArgs e)
        {
            var condOriginal = CondicoesDeAtributos[dgCondicoes.SelectedIndex];

            var novaCond = new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos)
            {
                EOu = condOriginal.EOu,
                AbreParenteses = condOriginal.AbreParenteses,
                Atributo = condOriginal.Atributo,
                Operador = condOriginal.Operador,
                Valor1 = condOriginal.Valor1,
                Valor2 = condOriginal.Valor2,
                FechaParenteses = condOriginal.FechaParenteses
            };

            CondicoesDeAtributos.Insert(dgCondicoes.SelectedIndex + 1, novaCond);
        }

        /// <summary>
        /// Removes the selected row and adds a blank one if the grid would otherwise be empty.
        /// </summary>
        private void btnExcluir_Click(object sender, RoutedEventArgs e)
        {
            CondicoesDeAtributos.RemoveAt(dgCondicoes.SelectedIndex);

            if (CondicoesDeAtributos.Count == 0)
            {
                CondicoesDeAtributos.Add(new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos));
            }
        }

        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            CondicoesDeAtributos.Add(new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos));
        }

        /// <summary>
        /// Same as btnArquivo_Click, but for the selected sum row.
        /// </summary>
        private void btnArquivoSoma_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog()
            {
                Title = Lang.Label("Selecione_um_arquivo"),
                Filter = "Text files|*.txt",
                Multiselect = false
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.CondicoesDeSoma[dgCondicoesDeSoma.SelectedIndex].Valor1 = dialog.FileName;

                this.dgCondicoesDeSoma.ItemsSource = null;

                this.dgCondicoesDeSoma.ItemsSource = CondicoesDeSoma;
            }
        }

        /// <summary>
        /// Same copy and insert as btnDuplicar_Click, but for the sum grid.
        /// </summary>
        private void btnDuplicarSoma_Click(object sender, RoutedEventArgs e)
        {
            var condOriginal = this.CondicoesDeSoma[dgCondicoesDeSoma.SelectedIndex];

            var novaCond = new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos)
            {
                EOu = condOriginal.EOu,
                AbreParenteses = condOriginal.AbreParenteses,
                Atributo = condOriginal.Atributo,
                Operador = condOriginal.Operador,
                Valor1 = condOriginal.Valor1,
                Valor2 = condOriginal.Valor2,
                FechaParenteses = condOriginal.FechaParenteses
            };

            this.CondicoesDeSoma.Insert(dgCondicoesDeSoma.SelectedIndex + 1, novaCond);
        }

        /// <summary>
        /// Same as btnExcluir_Click, but keeps at least one sum row.
        /// </summary>
        private void btnExcluirSoma_Click(object sender, RoutedEventArgs e)
        {
            this.CondicoesDeSoma.RemoveAt(dgCondicoesDeSoma.SelectedIndex);

            if (this.CondicoesDeSoma.Count == 0)
            {
                this.CondicoesDeSoma.Add(new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos));
            }
        }

        private void btnAdicionarSoma_Click(object sender, RoutedEventArgs e)
        {
            CondicoesDeSoma.Add(new PesquisaVisualCondicao(NomesAtributos, NomesAtributosNumericos));
        }

        /// <summary>
        /// Each click switches the button's content between "(" and null.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).Content == null)
            {
                (sender as Button).Content = "(";
            }
            else
            {
                (sender as Button).Content = null;
            }
        }

        /// <summary>
        /// Each click switches the button's content between ")" and null.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if ((sender as Button).Content == null)
            {
                (sender as Button).Content = ")";
            }
            else
            {
                (sender as Button).Content = null;
            }
        }

        /// <summary>
        /// The pattern matches input made only of non-digits, which is then cancelled; mixed input
        /// such as "1a" contains a digit and gets through.
        /// </summary>
        private void tbContarValor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[^0-9]+$");

            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Sum values accept digits and at most one decimal separator, either "." or ","; once
        /// "1,5" is typed, a following "." is blocked.
        /// </summary>
        private void tbValorSoma_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == "." || e.Text == ",")
            {
                if ((sender as TextBox).Text.Contains(".") || (sender as TextBox).Text.Contains(","))
                {
                    e.Handled = true;

                    return;
                }
            }

            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[^0-9,.]+$");

            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Blocks the space key at key-down.
        /// </summary>
        private void tbContarValor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Copies the chosen attribute and its semantic type into the row's condition; a null
        /// selection is ignored, and any exception, such as a DataContext that is not a condition,
        /// is shown in a message box.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((sender as ComboBox).SelectedItem == null)
                {
                    return;
                }

                var condicao = (sender as ComboBox).DataContext as PesquisaVisualCondicao;

                condicao.Atributo = (AtributoModelo)(sender as ComboBox).SelectedItem;
                condicao.SemanticaAtributo = condicao.Atributo.TipoSemantico;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
