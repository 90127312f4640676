/*
 * Lets the user edit the scored search conditions for one board object: attribute rows, each with
 * a score, and an optional set condition. The caller passes a shared collection that holds the
 * conditions of every object, and this window edits it in place. The constructor loads the sets,
 * then the object's attributes, then fills the grid with that object's attribute rows. On confirm,
 * the rows are validated and wholly blank rows are dropped. Every entry for this object is then
 * removed from the shared collection before the grid rows and any chosen set condition are added
 * back.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using _solrezo.Caseboard.UI.Analise;
using System.Text.RegularExpressions;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class PesquisaVisualPontuadaParametros : ChromelessWindow
    {

        /// <summary>
        /// Sets loaded from ConjuntoBO, with an empty Conjunto inserted at index 0 as the "no set"
        /// entry; btnConfirmar_Click treats SelectedIndex 0 as no set chosen.
        /// </summary>
        private List<_solrezo.Caseboard.Entities.Conjunto> Conjuntos { get; set; }
        /// <summary>
        /// Filled by AtributoHelper in the constructor and passed, together with
        /// AtributosNumericos, to every new PesquisaVisualCondicao this window creates.
        /// </summary>
        private List<_solrezo.Caseboard.Entities.AtributoModelo> Atributos { get; set; } = new List<_solrezo.Caseboard.Entities.AtributoModelo>();
        private List<_solrezo.Caseboard.Entities.AtributoModelo> AtributosNumericos { get; set; } = new List<_solrezo.Caseboard.Entities.AtributoModelo>();

        /// <summary>
        /// The caller's collection, holding conditions for all objects; changes made here are
        /// visible to the caller without copying back.
        /// </summary>
        private ObservableCollection<_solrezo.Caseboard.Entities.PesquisaVisualCondicao> Condicoes;

        private _solrezo.Caseboard.Entities.Objeto ObjetoAtual;

        /// <summary>
        /// Item source of dgCondicoes; it is public so the caller can read the edited attribute
        /// rows after the dialog closes.
        /// </summary>
        public ObservableCollection<_solrezo.Caseboard.Entities.PesquisaVisualCondicao> CondicoesDeAtributos;
        /// <summary>
        /// After confirm, this holds the newly built set condition, or null when no set was chosen.
        /// </summary>
        public _solrezo.Caseboard.Entities.PesquisaVisualCondicao CondicaoDeConjunto;

        /// <summary>
        /// Order matters: Conjuntos must be loaded before PreencherCondicoes selects from it, and
        /// the attribute lists must be filled before PreencherCondicoes builds an empty row with
        /// them.
        /// </summary>
        public PesquisaVisualPontuadaParametros(_solrezo.Caseboard.Entities.Objeto objetoBoard, ObservableCollection<_solrezo.Caseboard.Entities.PesquisaVisualCondicao> condicoes)
        {

            InitializeComponent();

            ObjetoAtual = objetoBoard;
            Condicoes = condicoes;
            BuscarConjuntosDisponiveis();
            (Atributos, AtributosNumericos) = AtributoHelper.PreencherListaDeAtributosDoObjeto(ObjetoAtual, true);
            // Only the conditions whose Objeto is this board object reach the grid; entries for
            // other objects stay untouched in the shared collection.
            PreencherCondicoes(condicoes.Where(con => con.Objeto == objetoBoard).ToList());

        }

        /// <summary>
        /// Fills the set combo box and preselects the set already stored for this object, matching
        /// the condition by ObjetoGuid rather than by object reference.
        /// </summary>
        private void BuscarConjuntosDisponiveis()
        {
            Conjuntos = ConjuntoBO.GetConjuntosSemObjetos(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            Conjuntos.Insert(0, new Entities.Conjunto());
            cbConjuntos.ItemsSource = Conjuntos;

            Entities.PesquisaVisualCondicao condicaoDeConjunto = Condicoes.FirstOrDefault(con => con.Tipo == Entities.TipoCondicaoPesquisa.CondicaoConjunto && con.ObjetoGuid == ObjetoAtual.Guid);

            if (condicaoDeConjunto != null)
            {
                var idConjutno = Conjuntos.FirstOrDefault(con => con?.ID == condicaoDeConjunto.IdCondicao);

                if (idConjutno != null)
                {
                    cbConjuntos.SelectedItem = idConjutno;
                }
                else
                {
                    // A set condition whose ID no longer matches any loaded set is removed from
                    // the shared collection right away, so it is gone even if the dialog is later
                    // cancelled.
                    Condicoes.Remove(condicaoDeConjunto);
                }
            }
        }

        /// <summary>
        /// Splits this object's conditions into attribute rows for the grid and at most one set
        /// condition. When there are several set conditions, only the first is used.
        /// </summary>
        private void PreencherCondicoes(List<PesquisaVisualCondicao> condicoesDoObjeto)
        {
            if (condicoesDoObjeto != null)
            {
                CondicoesDeAtributos = new ObservableCollection<PesquisaVisualCondicao>(condicoesDoObjeto.Where(con => con.Tipo == Entities.TipoCondicaoPesquisa.CondicaoCampo));
                CondicaoDeConjunto = condicoesDoObjeto.FirstOrDefault(con => con.Tipo == TipoCondicaoPesquisa.CondicaoConjunto);

                if (CondicaoDeConjunto != null)
                {
                    // When no set matches the stored IdCondicao, this sets the selection to null.
                    cbConjuntos.SelectedItem = Conjuntos.FirstOrDefault(con => con?.ID == CondicaoDeConjunto.IdCondicao);
                }
            }
            else
            {
                CondicoesDeAtributos = new ObservableCollection<PesquisaVisualCondicao>();
            }

            // The grid always starts with at least one row to type into.
            if (CondicoesDeAtributos.Count == 0)
            {
                CondicoesDeAtributos.Add(new Entities.PesquisaVisualCondicao(Atributos, AtributosNumericos));
            }

            dgCondicoes.ItemsSource = CondicoesDeAtributos;
        }

        private bool ValidarCondicoesPreenchidas()
        {
            if (!ValidarCondicoesDeAtributos())
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Checks the rows in grid order and stops at the first broken rule, showing its message
        /// and returning false. Operators are compared with localized labels, so Operador must hold
        /// exactly the text Lang.Label returns. Valor1 is required for every operator except
        /// "empty" and "not empty", which accept no values at all. Valor2 is allowed only for
        /// "between" ("Entre"). For "between", both values must be filled in, must differ, and must
        /// be in ascending order.
        /// </summary>
        private bool ValidarCondicoesDeAtributos()
        {

            Int32 qtdPa = 0;

            foreach (PesquisaVisualCondicao condicao in CondicoesDeAtributos)
            {

                if (condicao.Atributo == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_atributo_para_as_condicoes_de_atributos"), MessageBoxImagem.Erro);
                    return false;
                }
                if (String.IsNullOrEmpty(condicao.Operador))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_operador_para_as_condicoes_de_atributos"), MessageBoxImagem.Erro);
                    return false;
                }

                if (String.IsNullOrEmpty(condicao.Pontuacao))
                {
                    CbMessageBox.Show(Lang.Message("A_Pontuacao_nao_pode_estar_vazia"), MessageBoxImagem.Erro);
                    return false;
                }

                // Only the exact text "0" is rejected here; other spellings of zero, such as
                // "0,0", pass this check.
                if (condicao.Pontuacao == "0")
                {
                    CbMessageBox.Show(Lang.Message("A_Pontuacao_nao_pode_receber_zero"), MessageBoxImagem.Erro);
                    return false;
                }

                if (condicao.Operador != Lang.Label("Esta_vazio") && condicao.Operador != Lang.Label("Nao_esta_vazio") && String.IsNullOrEmpty(condicao.Valor1))
                {
                    CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_estar_em_branco_para_o_operador_p0", new string[] { condicao.Operador }), MessageBoxImagem.Erro);
                    return false;
                }

                if (condicao.Operador == Lang.Label("Esta_vazio") || condicao.Operador == Lang.Label("Nao_esta_vazio"))
                {
                    if (!String.IsNullOrEmpty(condicao.Valor1) || !String.IsNullOrEmpty(condicao.Valor2))
                    {
                        CbMessageBox.Show(Lang.Message("O_operador_p0_nao_aceita_valores_nas_colunas_Valor_1_e_Valor_2", new string[] { condicao.Operador }), MessageBoxImagem.Erro);
                        return false;
                    }
                }

                if (condicao.Operador == Lang.Label("Entre"))
                {
                    if (String.IsNullOrEmpty(condicao.Valor1) || String.IsNullOrEmpty(condicao.Valor2))
                    {
                        CbMessageBox.Show(Lang.Message("O_operador_Entre_exigem_valores_nao_vazios_para_as_colunas_Valor_1_e_Valor_2"), MessageBoxImagem.Erro);
                        return false;
                    }
                }

                if (condicao.Operador == Lang.Label("Entre"))
                {
                    if (condicao.Valor1 == condicao.Valor2)
                    {
                        CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_ser_igual_ao_Valor_2_nas_condicoes_Entre"), MessageBoxImagem.Erro);
                        return false;
                    }

                    // TryParse uses the current culture, so which separator marks decimals depends
                    // on the user's settings.
                    decimal valor1 = decimal.MinValue;
                    decimal valor2 = decimal.MinValue;
                    bool valor1Numero = decimal.TryParse(condicao.Valor1, out valor1);
                    bool valor2Numero = decimal.TryParse(condicao.Valor2, out valor2);

                    

                    // Example: Valor1 "10" and Valor2 "2" both parse, and 10 > 2, so the row is
                    // rejected.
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
                        // When either value is not a number, the two texts are sorted as strings,
                        // and Valor1 must come first. Example: "b" and "a" sort to "a", "b", so
                        // Valor1 "b" is rejected.
                        List<string> listaComparacao = new List<string>();
                        listaComparacao.Add(condicao.Valor1);
                        listaComparacao.Add(condicao.Valor2);

                        if (condicao.Valor1 != listaComparacao.OrderBy(val => val).ToList()[0])
                        {
                            CbMessageBox.Show(Lang.Message("O_Valor_1_nao_pode_ser_maior_que_o_Valor_2_nas_condicoes_Entre"), MessageBoxImagem.Erro);
                            return false;
                        }
                    }

                }

                if (condicao.Operador != Lang.Label("Entre") && !String.IsNullOrEmpty(condicao.Valor2))
                {
                    CbMessageBox.Show(Lang.Message("O_operador_p0_nao_aceita_valores_na_coluna_Valor_2", new string[] { condicao.Operador }), MessageBoxImagem.Erro);
                    return false;
                }

                if (condicao.Operador != Lang.Label("Esta_vazio") && condicao.Operador != Lang.Label("Nao_esta_vazio") && String.IsNullOrEmpty(condicao.Valor1))
                {
                    CbMessageBox.Show(Lang.Message("O_operador_p0_exige_um_valor_nao_vazio_na_coluna_Valor_1", new string[] { condicao.Operador }), MessageBoxImagem.Erro);
                    return false;
                }

            }

            if (qtdPa > 0)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_de_parenteses_abertos_nas_condicoes_de_atributos_esta_maior_do_que_a_quantidade_de_parenteses_fechados"), MessageBoxImagem.Erro);
                return false;
            }
            if (qtdPa < 0)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_de_parenteses_abertos_nas_condicoes_de_atributos_esta_menor_do_que_a_quantidade_de_parenteses_fechados"), MessageBoxImagem.Erro);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes rows that have no attribute, operator, Valor1 or Valor2; a score alone does not
        /// keep a row. After a removal, the i-- step rechecks the item that shifted into the same
        /// index.
        /// </summary>
        private void RetirarCondicoesVazias()
        {
            for (int i = 0; i < CondicoesDeAtributos.Count; i++)
            {
                if (CondicoesDeAtributos[i].Atributo == null && String.IsNullOrEmpty(CondicoesDeAtributos[i].Operador) && String.IsNullOrEmpty(CondicoesDeAtributos[i].Valor1) && String.IsNullOrEmpty(CondicoesDeAtributos[i].Valor2))
                {
                    CondicoesDeAtributos.RemoveAt(i);
                    i--;
                }
            }
        }

        #region Eventos

        /// <summary>
        /// Closes without setting DialogResult, so the caller gets no true result. Only the stale
        /// set removal made in BuscarConjuntosDisponiveis has touched the shared collection.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {

            if (!ValidarCondicoesPreenchidas())
            {
                return;
            }

            // Runs only after validation has passed, and before the grid rows are copied into the
            // shared collection.
            RetirarCondicoesVazias();

            // Removes every entry for this object, including its old set condition, so re-adding
            // the edited rows does not leave duplicates behind.
            for (int i = 0; i < Condicoes.Count; i++)
            {
                if (Condicoes[i].Objeto == this.ObjetoAtual)
                {
                    Condicoes.RemoveAt(i);
                    i--;
                }
            }

            bool primeira = true;
            foreach (PesquisaVisualCondicao condicao in CondicoesDeAtributos)
            {
                condicao.Objeto = ObjetoAtual;
                condicao.Tipo = Entities.TipoCondicaoPesquisa.CondicaoCampo;

                // The first row has nothing before it to join, so its connector is cleared. A
                // later row left blank defaults to the "E" label.
                if (primeira)
                {
                    condicao.EOu = "";
                    primeira = false;
                }
                else if (String.IsNullOrEmpty(condicao.EOu))
                {
                    condicao.EOu = Lang.Label("E");
                }

                Condicoes.Add(condicao);
            }

            // The chosen set is stored by its name in Valor1, which the search matches, and by its
            // ID in IdCondicao, which the constructor looks it up by when the dialog is reopened.
            if (cbConjuntos.SelectedIndex > 0)
            {
                CondicaoDeConjunto = new PesquisaVisualCondicao(Atributos, AtributosNumericos)
                {
                    Objeto = ObjetoAtual,
                    Tipo = TipoCondicaoPesquisa.CondicaoConjunto,
                    Valor1 = ((Entities.Conjunto)cbConjuntos.SelectedItem).Nome,
                    IdCondicao = ((Entities.Conjunto)cbConjuntos.SelectedItem).ID
                };
                Condicoes.Add(CondicaoDeConjunto);
            }
            else
            {
                CondicaoDeConjunto = null;

            }


            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Puts the path of the chosen text file into Valor1 of the selected row; a row must be
        /// selected, because SelectedIndex is used as the index.
        /// </summary>
        private void btnArquivo_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog
            {
                Title = Lang.Label("Selecione_um_arquivo"),
                Filter = "Text files|*.txt",
                Multiselect = false
            };

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                CondicoesDeAtributos[dgCondicoes.SelectedIndex].Valor1 = dlg.FileName;
                // Resetting ItemsSource makes the grid rebuild its rows, so the new Valor1 shows.
                dgCondicoes.ItemsSource = null;
                dgCondicoes.ItemsSource = CondicoesDeAtributos;
            }
        }

        /// <summary>
        /// Inserts a copy of the selected row directly below it. The copy is built field by field
        /// with the same attribute lists, and Objeto, Tipo and SemanticaAtributo are not copied.
        /// </summary>
        private void btnDuplicar_Click(object sender, RoutedEventArgs e)
        {
            PesquisaVisualCondicao copia = CondicoesDeAtributos[dgCondicoes.SelectedIndex];

            PesquisaVisualCondicao novo = new Entities.PesquisaVisualCondicao(Atributos, AtributosNumericos);
            novo.EOu = copia.EOu;
            novo.AbreParenteses = copia.AbreParenteses;
            novo.Atributo = copia.Atributo;
            novo.Operador = copia.Operador;
            novo.Valor1 = copia.Valor1;
            novo.Valor2 = copia.Valor2;
            novo.Pontuacao = copia.Pontuacao;
            novo.FechaParenteses = copia.FechaParenteses;

            CondicoesDeAtributos.Insert(dgCondicoes.SelectedIndex + 1, novo);
        }

        private void btnExcluir_Click(object sender, RoutedEventArgs e)
        {
            this.CondicoesDeAtributos.RemoveAt(this.dgCondicoes.SelectedIndex);

            // Deleting the last row adds a fresh empty one, so the grid never ends up empty.
            if (CondicoesDeAtributos.Count == 0)
            {
                this.CondicoesDeAtributos.Add(new Entities.PesquisaVisualCondicao(Atributos, AtributosNumericos));
            }
        }

        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            this.CondicoesDeAtributos.Add(new Entities.PesquisaVisualCondicao(Atributos, AtributosNumericos));
        }

        /// <summary>
        /// Space is blocked at the key level, because the text filter below does not receive it.
        /// </summary>
        private void tbValorPontuacao_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Allows at most one decimal separator in the score box, either '.' or ','. For example,
        /// with "1,5" already typed, a further "." is refused. Input made entirely of other
        /// characters, such as "a", is refused by the pattern, while input with at least one digit,
        /// comma or dot passes.
        /// </summary>
        private void tbValorPontuacao_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (e.Text == "." || e.Text == ",")
            {
                if (((System.Windows.Controls.TextBox)sender).Text.Contains(".") || ((System.Windows.Controls.TextBox)sender).Text.Contains(","))
                {
                    e.Handled = true;
                    return;
                }
            }
            Regex regex = new Regex("^[^0-9,.]+$");
            e.Handled = regex.IsMatch(e.Text);
        }

        #endregion

        /// <summary>
        /// Each row's attribute combo box has that row's condition as its DataContext. Picking an
        /// attribute stores it on the condition and copies its TipoSemantico into
        /// SemanticaAtributo. A null selection is ignored, and any exception is shown in a message
        /// box instead of being rethrown.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((sender as ComboBox).SelectedItem == null)
                {
                    return;
                }

                PesquisaVisualCondicao condicao = (sender as ComboBox).DataContext as PesquisaVisualCondicao;
                condicao.Atributo = (Entities.AtributoModelo)(sender as ComboBox).SelectedItem;
                condicao.SemanticaAtributo = condicao.Atributo.TipoSemantico;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

    }
}
