/*
 * Fills the operation combo boxes for column actions and applies one column action, described by
 * an AcaoDaColuna, to every DataTable held as a value in a Hashtable, rewriting cells in place row
 * by row. AplicarAcao is the single entry point: it switches on acao.TipoAcao and hands the tables
 * to one private method. Each method reads the column from acao.NomeColuna and its arguments from
 * the string fields ValorParametro1 to ValorParametro3 and Operacao. Degree conversion switches
 * again on Operacao, "1" to "15", the same numbers stored as Tag by
 * PrepararComboBoxConverterParaGrauDecimal. A failing row throws a localized Exception, and rows
 * already changed before it keep their new values.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Has no fields, so each method works only on the combo box or the tables passed to it, and
    /// the actions change those DataTables directly rather than returning copies.
    /// </summary>
    public static class AcaoEmColunas
    {
        /// <summary>
        /// Clearing first means calling this again, or after another Preparar method, replaces the
        /// list instead of appending to it. The four entries come from Lang.Label, so their text
        /// follows the current language while their order stays fixed.
        /// </summary>
        public static void PrepararComboBoxCapitalizar(ComboBox cbOperacaoAcaoColunas)
        {
            cbOperacaoAcaoColunas.Items.Clear();
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("TUDO_EM_MAIUSCULAS"));
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("tudo_em_minusculas"));
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("Primeira_Letra_Das_Palavras_Em_Maiuscula"));
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("Primeira_letra_da_frase_em_maiuscula"));
        }

        /// <summary>
        /// Two localized entries, cleared first like the other Preparar methods; Truncar later
        /// reads the chosen mode from acao.Operacao through EnumsTransform.
        /// </summary>
        public static void PrepararComboBoxTruncar(ComboBox cbOperacaoAcaoColunas)
        {
            cbOperacaoAcaoColunas.Items.Clear();
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("Da_esquerda_para_a_direita"));
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("Da_direita_para_a_esquerda"));
        }

        /// <summary>
        /// Two localized side choices, left then right, for padding; Completar turns acao.Operacao
        /// into the matching enum value through EnumsTransform.
        /// </summary>
        public static void PrepararComboBoxCompletar(ComboBox cbOperacaoAcaoColunas)
        {
            cbOperacaoAcaoColunas.Items.Clear();
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("A_esquerda"));
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("A_direita"));
        }

        /// <summary>
        /// Three localized choices for trimming, both sides first; AplicarTrim gets its mode from
        /// acao.Operacao through EnumsTransform.
        /// </summary>
        public static void PrepararComboBoxTrim(ComboBox cbOperacaoAcaoColunas)
        {
            cbOperacaoAcaoColunas.Items.Clear();
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("Ambos"));
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("A_esquerda"));
            cbOperacaoAcaoColunas.Items.Add(Lang.Label("A_direita"));
        }

        /// <summary>
        /// Unlike the other lists, the entries here are raw column names, not localized labels,
        /// added in the order of the list. A null list makes the foreach throw a
        /// NullReferenceException after the box has already been cleared.
        /// </summary>
        public static void PrepararComboBoxUnirColunas(ComboBox cbOperacaoAcaoColunas, List<string> colunas)
        {
            cbOperacaoAcaoColunas.Items.Clear();
            foreach (string coluna in colunas)
            {
                cbOperacaoAcaoColunas.Items.Add(coluna);
            }
        }

        /// <summary>
        /// Each entry is a ComboBoxItem whose Tag holds the integer 1 to 15;
        /// ConverterParaGrauDecimal switches on the strings "1" to "15", so a new format needs a
        /// Tag here, a case there and its own conversion method.
        /// </summary>
        public static void PrepararComboBoxConverterParaGrauDecimal(ComboBox cbOperacaoAcaoColunas)
        {
            cbOperacaoAcaoColunas.Items.Clear();
            // The number at the start of each Content string matches its Tag, which keeps the
            // displayed order and the dispatch value in step.
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 1, Content = "1. DD (" + Lang.Label("graus_decimais") + ") | DD.dddd [ + | - ]" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 2, Content = "2. DD (" + Lang.Label("graus_decimais") + ") | [ N | S ], [ E | W ] DD.dddd" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 3, Content = "3. DD (" + Lang.Label("graus_decimais") + ") | DD.dddd [ N | S ], [ E | W ]" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 4, Content = "4. DD° MM' SS.sss\" | [ + | - ] DD° MM' SS.sss\"" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 5, Content = "5. DD° MM' SS.sss\" | DD° MM' SS.sss\" [ + | - ]" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 6, Content = "6. DD° MM' SS.sss\" | [ N | S ] , [ E | W ] DD° MM' SS.sss\"" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 7, Content = "7. DD° MM' SS.sss\" | DD° MM' SS.sss\" [ N | S], [ E | W ]" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 8, Content = "8. DD° MM' SS.sss\" | [ + | - ] DD° MM'" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 9, Content = "9. DD° MM' SS.sss\" | DD° MM' [ + | - ]" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 10, Content = "10. DD° MM' SS.sss\" | [ N | S ], [ E | W ] DD° MM'" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 11, Content = "11. DD° MM' SS.sss\" | DD° MM' [ N | S ], [ E | W ]" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 12, Content = "12. DDMMSS.sss | [ + | - ] DDMMSS.sss" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 13, Content = "13. DDMMSS.sss | DDMMSS.sss [ + | - ]" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 14, Content = "14. DDMMSS.sss | [ N | S ], [ E | W ] DDMMSS.sss" });
            cbOperacaoAcaoColunas.Items.Add(new ComboBoxItem() { Tag = 15, Content = "15. DDMMSS.sss | DDMMSS.sss [ N | S ], [ E | W ]" });
        }

        /// <summary>
        /// Any TipoAcao without a case falls to default and leaves the tables unchanged without an
        /// error.
        /// </summary>
        public static void AplicarAcao(Hashtable tabelas, AcaoDaColuna acao)
        {
            switch (acao.TipoAcao)
            {
                case AcaoColuna.AdicionarPrefixo:
                    AdicionarPrefixo(tabelas, acao);
                    break;
                case AcaoColuna.AdicionarSufixo:
                    AdicionarSufixo(tabelas, acao);
                    break;
                case AcaoColuna.AlterarMaiusculaMinuscula:
                    AlterarMaiusculaMinuscula(tabelas, acao);
                    break;
                case AcaoColuna.SubstituirTexto:
                    SubstituirTexto(tabelas, acao);
                    break;
                case AcaoColuna.SubstituirTextoArquivo:
                    SubstituirTextoArquivo(tabelas, acao);
                    break;
                case AcaoColuna.SubstituirVazios:
                    SubstituirVazios(tabelas, acao);
                    break;
                case AcaoColuna.SuprimirCaracteresDuplicados:
                    SuprimirCaracteresDuplicados(tabelas, acao);
                    break;
                case AcaoColuna.RemoverPrefixo:
                    RemoverPrefixo(tabelas, acao);
                    break;
                case AcaoColuna.RemoverSufixo:
                    RemoverSufixo(tabelas, acao);
                    break;
                case AcaoColuna.RemoverPrefixoTamanhoFixo:
                    RemoverPrefixoTamanhoFixo(tabelas, acao);
                    break;
                case AcaoColuna.RemoverSufixoTamanhoFixo:
                    RemoverSufixoTamanhoFixo(tabelas, acao);
                    break;
                case AcaoColuna.Truncar:
                    Truncar(tabelas, acao);
                    break;
                case AcaoColuna.Completar:
                    Completar(tabelas, acao);
                    break;
                case AcaoColuna.AplicarTrim:
                    AplicarTrim(tabelas, acao);
                    break;
                case AcaoColuna.AplicarMascara:
                    AplicarMascara(tabelas, acao);
                    break;
                case AcaoColuna.DuplicarColuna:
                    DuplicarColuna(tabelas, acao);
                    break;
                case AcaoColuna.DividirColuna:
                    DividirColuna(tabelas, acao);
                    break;
                case AcaoColuna.UnirColunas:
                    UnirColunas(tabelas, acao);
                    break;
                case AcaoColuna.ExcluirColuna:
                    ExcluirColuna(tabelas, acao);
                    break;
                case AcaoColuna.ConverterParaGrauDecimal:
                    ConverterParaGrauDecimal(tabelas, acao);
                    break;
                default:
                    break;
            }
        }

        #region Acoes

        /// <summary>
        /// Prepends ValorParametro1 to each cell: prefix "AB" on "12" gives "AB12". A DBNull cell
        /// prints as an empty string, so it becomes just the prefix. A missing column name makes
        /// the DataRow indexer throw.
        /// </summary>
        private static void AdicionarPrefixo(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                // The row indexer returns DBNull.Value rather than null for empty cells, so the ?.
                // never short-circuits; DBNull.ToString() yields "" instead.
                foreach (DataRow atributo in tabela.Rows)
                    atributo[acao.NomeColuna] = acao.ValorParametro1 + atributo[acao.NomeColuna]?.ToString();
            }
        }

        /// <summary>
        /// Appends ValorParametro1 to each cell: suffix "-X" on "12" gives "12-X"; a DBNull cell
        /// becomes just the suffix.
        /// </summary>
        private static void AdicionarSufixo(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                    atributo[acao.NomeColuna] = atributo[acao.NomeColuna]?.ToString() + acao.ValorParametro1;
            }
        }

        /// <summary>
        /// Recases each cell in one of four ways chosen by acao.Operacao. Upper and lower use the
        /// current culture, since ToUpper and ToLower are called without one.
        /// </summary>
        private static void AlterarMaiusculaMinuscula(Hashtable tabelas, AcaoDaColuna acao)
        {
            // The mode is converted once, before the loops, so every row of every table gets the
            // same mode; a mode with no case below leaves the rows unchanged.
            AcaoColunaCapitalizar capitalizar = EnumsTransform.GetEnumAcaoColunaCapitalizar(acao.Operacao);
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    switch (capitalizar)
                    {
                        case AcaoColunaCapitalizar.Maiusculas:
                            atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().ToUpper();
                            break;
                        case AcaoColunaCapitalizar.Minusculas:
                            atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().ToLower();
                            break;
                        case AcaoColunaCapitalizar.PrimeiraMaiusculaPalavras:
                            // Words are split on single spaces only, so tabs or hyphens do not
                            // start a new word and runs of spaces give empty entries.
                            string[] palavras = atributo[acao.NomeColuna].ToString().Split(' ', StringSplitOptions.None);
                            string palavra = "";
                            // Marks the first written word so the separator space goes only
                            // between words and never in front.
                            bool primeiraPalavra = true;
                            // Empty entries are skipped, which collapses repeated spaces and drops
                            // leading and trailing ones: "  mARIA  dE souza " becomes "Maria De
                            // Souza".
                            foreach (string value in palavras)
                            {
                                if (value.Length != 0)
                                {
                                    if (primeiraPalavra)
                                    {
                                        // The word is lowercased before dropping its first
                                        // character, so "mARIA" becomes "M" + "aria".
                                        palavra += value.Substring(0, 1).ToUpper() + value.ToLower().Substring(1);
                                        primeiraPalavra = false;
                                    }
                                    else
                                        palavra += " " + value.Substring(0, 1).ToUpper() + value.ToLower().Substring(1);
                                }
                            }
                            // A cell with only spaces yields an empty result, because every entry
                            // was skipped.
                            atributo[acao.NomeColuna] = palavra;
                            break;

                        // Capitalizes only the first character of the whole value and lowercases
                        // the rest: "ABC def" becomes "Abc def".
                        case AcaoColunaCapitalizar.PrimeiraMaiusculaTexto:
                            // The length check guards Substring(0, 1), which would throw on an
                            // empty or DBNull cell.
                            if (atributo[acao.NomeColuna].ToString().Length > 0)
                                atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Substring(0, 1).ToUpper() +
                                                            atributo[acao.NomeColuna].ToString().Substring(1).ToLower();
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Replaces every occurrence of ValorParametro1 with ValorParametro2 using an ordinal
        /// match. string.Replace throws when the search text is null or empty; a null replacement
        /// is treated as empty and deletes the matches.
        /// </summary>
        private static void SubstituirTexto(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                    atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Replace(acao.ValorParametro1, acao.ValorParametro2);
            }
        }

        /// <summary>
        /// Reads search=replace pairs from the file named by ValorParametro1 and applies them one
        /// after another to the column in every table.
        /// </summary>
        private static void SubstituirTextoArquivo(Hashtable tabelas, AcaoDaColuna acao)
        {
            List<string> vlrSubstituir = new List<string>();
            // A path that does not exist leaves the list empty, so the action ends with no change
            // and no error.
            if (File.Exists(acao.ValorParametro1))
            {
                // StreamReader detects a byte order mark and otherwise reads UTF-8; the using
                // block closes the file before any replacement starts.
                using (StreamReader sr = new StreamReader(new FileStream(acao.ValorParametro1, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Only truly empty lines are skipped; a line of spaces is kept and then
                        // fails the check for one '='.
                        if (!String.IsNullOrEmpty(line))
                            vlrSubstituir.Add(line);
                    }
                }
            }

            // Pairs run in file order, each over all tables before the next, so they chain: "a=b"
            // then "b=c" turns "a" into "c". Each line is checked only when its turn comes, so a
            // bad third line throws after the first two were applied.
            foreach (string str in vlrSubstituir)
            {
                // A line must contain exactly one '=', so '=' itself can never be searched for or
                // written as a replacement. Spaces are kept: "a = b" searches "a " and writes "
                // b". An empty right side, as in "x=", deletes every match.
                string[] vlr = str.Split('=', StringSplitOptions.None);
                if (vlr.Length != 2)
                    throw new Exception(Lang.Message("Quantidade_de_colunas_invalida"));

                // An empty search text would make string.Replace throw; this check raises a
                // localized message instead.
                if (vlr[0].Length == 0)
                    throw new Exception(Lang.Message("Valores_de_pesquisa_nao_podem_possuir_tamanho_zero"));

                foreach (DataTable tabela in tabelas.Values)
                {
                    foreach (DataRow atributo in tabela.Rows)
                        atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Replace(vlr[0], vlr[1]);
                }
            }
        }

        /// <summary>
        /// Writes ValorParametro1 into cells whose text is empty, which includes DBNull. Cells
        /// holding only spaces are not empty and stay as they are.
        /// </summary>
        private static void SubstituirVazios(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    if (string.IsNullOrEmpty(atributo[acao.NomeColuna].ToString()))
                        atributo[acao.NomeColuna] = acao.ValorParametro1;
                }
            }
        }

        /// <summary>
        /// Turns each doubled ValorParametro1 into a single one in one Replace pass, which does not
        /// rescan its own output: with "a", "aaaa" becomes "aa" and "aaa" becomes "aa". An empty
        /// ValorParametro1 makes Replace throw.
        /// </summary>
        private static void SuprimirCaracteresDuplicados(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                    atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Replace(acao.ValorParametro1 + acao.ValorParametro1, acao.ValorParametro1);
            }
        }

        /// <summary>
        /// Removes ValorParametro1 from the start of the cell once, and only when the cell starts
        /// with it: "BR123" with "BR" gives "123", while "XBR1" stays. StartsWith(string) compares
        /// with the current culture.
        /// </summary>
        private static void RemoverPrefixo(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    // An empty prefix always matches, and Substring(0) then returns the value
                    // unchanged.
                    if (atributo[acao.NomeColuna].ToString().StartsWith(acao.ValorParametro1))
                        atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Substring(acao.ValorParametro1.Length);
                }
            }
        }

        /// <summary>
        /// Removes ValorParametro1 once from the end when the cell ends with it: "123BR" with "BR"
        /// gives "123", and "BRBR" gives "BR".
        /// </summary>
        private static void RemoverSufixo(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    // The cut length is the cell length minus the suffix length, so only the last
                    // matching occurrence is dropped.
                    if (atributo[acao.NomeColuna].ToString().EndsWith(acao.ValorParametro1))
                        atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Substring(0, atributo[acao.NomeColuna].ToString().Length - acao.ValorParametro1.Length);
                }
            }
        }

        /// <summary>
        /// Drops the first N characters, where N is ValorParametro1 parsed by Convert.ToInt32 on
        /// every row. With N = 3, "ABCDE" becomes "DE", and a cell shorter than N becomes "". Text
        /// that is not a number throws a FormatException at the first row.
        /// </summary>
        private static void RemoverPrefixoTamanhoFixo(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    // N equal to the length passes this test and gives an empty string through
                    // Substring; a negative N also passes and then makes Substring throw.
                    if (Convert.ToInt32(acao.ValorParametro1) <= atributo[acao.NomeColuna].ToString().Length)
                        atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Substring(Convert.ToInt32(acao.ValorParametro1));
                    else
                        atributo[acao.NomeColuna] = "";
                }
            }
        }

        /// <summary>
        /// Drops the last N characters: N = 2 turns "ABCDE" into "ABC", and a cell shorter than N
        /// becomes "". A null ValorParametro1 converts to 0 and leaves cells unchanged.
        /// </summary>
        private static void RemoverSufixoTamanhoFixo(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    // Keeps the first length minus N characters; N equal to the length yields "".
                    if (Convert.ToInt32(acao.ValorParametro1) <= atributo[acao.NomeColuna].ToString().Length)
                        atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Substring(0, atributo[acao.NomeColuna].ToString().Length - Convert.ToInt32(acao.ValorParametro1));
                    else
                        atributo[acao.NomeColuna] = "";
                }
            }
        }

        /// <summary>
        /// Shortens a cell to ValorParametro1 characters, keeping either its end or its start.
        /// Cells already at or below that length are not touched.
        /// </summary>
        private static void Truncar(Hashtable tabelas, AcaoDaColuna acao)
        {
            // Converted once, before the loops; an enum value with no case below leaves every row
            // as it was.
            AcaoColunaTruncar truncar = EnumsTransform.GetEnumAcaoColunaTruncar(acao.Operacao);
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    switch (truncar)
                    {
                        case AcaoColunaTruncar.DireitaParaEsquerda:
                            // Keeps the last N characters: "ABCDEF" with N = 4 gives "CDEF".
                            if (atributo[acao.NomeColuna].ToString().Length > Convert.ToInt32(acao.ValorParametro1))
                                atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Substring(atributo[acao.NomeColuna].ToString().Length - Convert.ToInt32(acao.ValorParametro1), Convert.ToInt32(acao.ValorParametro1));
                            break;
                        case AcaoColunaTruncar.EsquerdaParaDireita:
                            // Keeps the first N characters: "ABCDEF" with N = 4 gives "ABCD".
                            if (atributo[acao.NomeColuna].ToString().Length > Convert.ToInt32(acao.ValorParametro1))
                                atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Substring(0, Convert.ToInt32(acao.ValorParametro1));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Pads a cell shorter than ValorParametro1 with copies of ValorParametro2 on the side
        /// chosen by acao.Operacao. Cells already at or above that length are left alone.
        /// </summary>
        private static void Completar(Hashtable tabelas, AcaoDaColuna acao)
        {
            AcaoColunaCompletar completar = EnumsTransform.GetEnumAcaoColunaCompletar(acao.Operacao);
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    // Compares the current text length with the target on each row, so a DBNull
                    // cell counts as length 0 and is padded completely.
                    if (atributo[acao.NomeColuna].ToString().Length < Convert.ToInt32(acao.ValorParametro1))
                    {
                        string strCompletar = "";
                        // The number of copies equals the number of missing characters, not the
                        // missing length divided by the pad length. Target 5 on "12" with "0"
                        // gives "00012", but with "ab" it adds three copies, giving "ababab12". An
                        // empty pad adds nothing.
                        for (int i = 0; i < Convert.ToInt32(acao.ValorParametro1) - atributo[acao.NomeColuna].ToString().Length; i++)
                            strCompletar += acao.ValorParametro2;

                        // The side is chosen only after the padding is built; an enum value with
                        // no case below builds the pad and writes nothing.
                        switch (completar)
                        {
                            case AcaoColunaCompletar.Esquerda:
                                atributo[acao.NomeColuna] = strCompletar + atributo[acao.NomeColuna].ToString();
                                break;
                            case AcaoColunaCompletar.Direita:
                                atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString() + strCompletar;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trims whitespace from the right, the left or both ends, as chosen by acao.Operacao.
        /// Trim, TrimStart and TrimEnd with no arguments remove all Unicode white space characters,
        /// not only spaces.
        /// </summary>
        private static void AplicarTrim(Hashtable tabelas, AcaoDaColuna acao)
        {
            AcaoColunaTrim trim = EnumsTransform.GetEnumAcaoColunaTrim(acao.Operacao);
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    switch (trim)
                    {
                        case AcaoColunaTrim.Direita:
                            atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().TrimEnd();
                            break;
                        case AcaoColunaTrim.Esquerda:
                            atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().TrimStart();
                            break;
                        case AcaoColunaTrim.Ambos:
                            atributo[acao.NomeColuna] = atributo[acao.NomeColuna].ToString().Trim();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Passes each cell, as text, to AtributoHelper.AplicarMascara with TipoDeDado.Texto and
        /// the mask in ValorParametro1, then stores what it returns.
        /// </summary>
        private static void AplicarMascara(Hashtable tabelas, AcaoDaColuna acao)
        {
            // The try wraps all tables, so the first failure stops the action, leaving rows
            // already masked in their new form.
            try
            {
                foreach (DataTable tabela in tabelas.Values)
                {
                    foreach (DataRow atributo in tabela.Rows)
                        atributo[acao.NomeColuna] = AtributoHelper.AplicarMascara(TipoDeDado.Texto, atributo[acao.NomeColuna].ToString(), acao.ValorParametro1);
                }
            }
            catch (Exception ex)
            {
                // The new Exception carries only the localized prefix and the inner message; the
                // original exception is not attached as InnerException.
                throw new Exception(Lang.Message("Erro_ao_aplicar_mascara") + ex.Message);
            }
        }

        /// <summary>
        /// Adds a string column named ValorParametro1 to each table and copies the NomeColuna value
        /// of every row into it. The source column is kept.
        /// </summary>
        private static void DuplicarColuna(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                // A DataColumn can belong to only one table, so a new one is made for each table.
                // A name already used in that table makes Columns.Add throw a
                // DuplicateNameException.
                DataColumn coluna = new DataColumn(acao.ValorParametro1, typeof(string));
                tabela.Columns.Add(coluna);

                // The stored object is copied as it is, so DBNull cells stay DBNull in the new
                // column.
                foreach (DataRow atributo in tabela.Rows)
                    atributo[acao.ValorParametro1] = atributo[acao.NomeColuna];
            }
        }

        /// <summary>
        /// Adds string columns ValorParametro1 and ValorParametro2 and splits the NomeColuna text
        /// at the first occurrence of the separator ValorParametro3. The source column is kept.
        /// </summary>
        private static void DividirColuna(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                DataColumn coluna1 = new DataColumn(acao.ValorParametro1, typeof(string));
                DataColumn coluna2 = new DataColumn(acao.ValorParametro2, typeof(string));
                // Both columns are added before any row is read; if the second name already
                // exists, the first column has already been added to that table.
                tabela.Columns.Add(coluna1);
                tabela.Columns.Add(coluna2);


                foreach (DataRow atributo in tabela.Rows)
                {
                    // Split is used only to check that the separator is present; the cut position
                    // comes from IndexOf, which finds its first occurrence.
                    if (atributo[acao.NomeColuna].ToString().Split(acao.ValorParametro3, StringSplitOptions.None).Length > 1)
                    {
                        // With " - ", "Rua A - 10 - B" puts "Rua A" here and "10 - B" in the
                        // second column, because everything after the first separator is kept
                        // together.
                        atributo[coluna1] = atributo[acao.NomeColuna].ToString().Substring(0, atributo[acao.NomeColuna].ToString().IndexOf(acao.ValorParametro3));
                        atributo[coluna2] = atributo[acao.NomeColuna].ToString().Substring(atributo[acao.NomeColuna].ToString().IndexOf(acao.ValorParametro3) + acao.ValorParametro3.Length);
                    }
                    else
                    {
                        // Without the separator the whole value goes to the first column, and the
                        // second column stays DBNull for that row.
                        atributo[coluna1] = atributo[acao.NomeColuna].ToString();
                    }

                }
            }
        }

        /// <summary>
        /// Adds a string column named ValorParametro1 holding the NomeColuna value, then
        /// ValorParametro2, then the value of the column whose name is in acao.Operacao. Both
        /// source columns are kept.
        /// </summary>
        private static void UnirColunas(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                DataColumn coluna1 = new DataColumn(acao.ValorParametro1, typeof(string));

                tabela.Columns.Add(coluna1);

                foreach (DataRow atributo in tabela.Rows)
                {
                    // "Joao", separator " " and "Silva" give "Joao Silva"; a DBNull side adds "",
                    // so only the separator remains for it. A name in Operacao that is not a
                    // column makes the indexer throw.
                    atributo[acao.ValorParametro1] = atributo[acao.NomeColuna]?.ToString() + acao.ValorParametro2 + atributo[acao.Operacao]?.ToString();
                }
            }
        }

        /// <summary>
        /// Removes the column from each table in turn; a table without that name makes
        /// Columns.Remove throw, and tables handled before it have already lost the column.
        /// </summary>
        private static void ExcluirColuna(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                tabela.Columns.Remove(acao.NomeColuna);
            }
        }

        /// <summary>
        /// Operacao must be exactly one of the strings "1" to "15", with no spaces or leading zero;
        /// anything else matches no case and leaves the tables unchanged.
        /// </summary>
        private static void ConverterParaGrauDecimal(Hashtable tabelas, AcaoDaColuna acao)
        {

            switch (acao.Operacao)
            {
                case "1":
                    ConverterParaGrauDecimal01(tabelas, acao);
                    break;
                case "2":
                    ConverterParaGrauDecimal02(tabelas, acao);
                    break;
                case "3":
                    ConverterParaGrauDecimal03(tabelas, acao);
                    break;
                case "4":
                    ConverterParaGrauDecimal04(tabelas, acao);
                    break;
                case "5":
                    ConverterParaGrauDecimal05(tabelas, acao);
                    break;
                case "6":
                    ConverterParaGrauDecimal06(tabelas, acao);
                    break;
                case "7":
                    ConverterParaGrauDecimal07(tabelas, acao);
                    break;
                case "8":
                    ConverterParaGrauDecimal08(tabelas, acao);
                    break;
                case "9":
                    ConverterParaGrauDecimal09(tabelas, acao);
                    break;
                case "10":
                    ConverterParaGrauDecimal10(tabelas, acao);
                    break;
                case "11":
                    ConverterParaGrauDecimal11(tabelas, acao);
                    break;
                case "12":
                    ConverterParaGrauDecimal12(tabelas, acao);
                    break;
                case "13":
                    ConverterParaGrauDecimal13(tabelas, acao);
                    break;
                case "14":
                    ConverterParaGrauDecimal14(tabelas, acao);
                    break;
                case "15":
                    ConverterParaGrauDecimal15(tabelas, acao);
                    break;
                default:
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Format 1 only moves a trailing minus to the front: "12.5 -" becomes "-12.5". Values not
        /// ending in '-' are left exactly as they are. The result is written back as text, not
        /// parsed as a number.
        /// </summary>
        private static void ConverterParaGrauDecimal01(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        // Empty and DBNull cells are skipped rather than treated as errors, as in
                        // every format below.
                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        if (vlr.EndsWith("-"))
                        {
                            // Replace removes every hyphen before one is put in front, so "-12.5-"
                            // also becomes "-12.5".
                            atributo[acao.NomeColuna] = "-" + vlr.Replace("-", "").Trim();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The cell is written only on success, so the message quotes the cell as
                        // it was; the inner message follows after a blank line, and the first bad
                        // row stops the action with earlier rows already converted.
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 2 reads a hemisphere letter at the start: N, E or L keep the value positive,
        /// while S, W or O make it negative. The rest is written back as text without parsing, so
        /// "S 23.5" becomes "-23.5".
        /// </summary>
        private static void ConverterParaGrauDecimal02(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        // N 12,23 E, W 12,23 S
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        string N_E_L = "";
                        // The test is case-sensitive, so a lowercase letter or a leading space
                        // reaches default and throws.
                        switch (vlr[0])
                        {
                            case 'N':
                            case 'E':
                            case 'L':
                                N_E_L = vlr[0].ToString();
                                // Replace removes every occurrence of the letter, not only the
                                // first, and Trim then drops the space left after it.
                                atributo[acao.NomeColuna] = vlr.Replace(N_E_L, "").Trim();
                                break;

                            case 'S':
                            case 'W':
                            case 'O':
                                N_E_L = vlr[0].ToString();
                                atributo[acao.NomeColuna] = "-" + vlr.Replace(N_E_L, "").Trim();
                                break;

                            default:
                                throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        }
                    }
                    catch (Exception ex)
                    {
                        // The default case's own Exception is caught here as well and wrapped
                        // again, so its text appears after this localized message.
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 3 reads the hemisphere letter at the end; only N, E, S and W are accepted, so
        /// "23.5 S" becomes "-23.5" and a trailing space makes the value throw.
        /// </summary>
        private static void ConverterParaGrauDecimal03(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        string N_E_L = "";
                        // vlr is known to be non-empty here, so reading its last character is in
                        // range.
                        switch (vlr[vlr.Length - 1])
                        {
                            case 'N':
                            case 'E':
                                N_E_L = vlr[vlr.Length - 1].ToString();
                                atributo[acao.NomeColuna] = vlr.Replace(N_E_L, "").Trim();
                                break;

                            case 'S':
                            case 'W':
                                N_E_L = vlr[vlr.Length - 1].ToString();
                                atributo[acao.NomeColuna] = "-" + vlr.Replace(N_E_L, "").Trim();
                                break;

                            default:
                                throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 4 converts degrees, minutes and seconds with an optional leading sign into
        /// decimal degrees. The text is split at '°' and then at the apostrophe, spaces and the
        /// double quote are removed, and the three numbers are combined.
        /// </summary>
        private static void ConverterParaGrauDecimal04(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        // Exactly one '°' is required; none or more than one throws.
                        string[] Divisao1 = vlr.Split("°", StringSplitOptions.None);
                        if (Divisao1.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr1 = Divisao1[0].Replace(" ", "");

                        // What follows the degree sign must contain exactly one apostrophe,
                        // separating minutes from seconds.
                        string[] Divisao2 = Divisao1[1].Split("'", StringSplitOptions.None);
                        if (Divisao2.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr2 = Divisao2[0].Replace(" ", "");
                        // The seconds part may not be empty: "23° 30'" leaves "" here, and
                        // Convert.ToDecimal throws a FormatException on an empty string.
                        string vlr3 = Divisao2[1].Replace("\"", "").Replace(" ", "");

                        decimal retorno = 0;
                        // The sign is tested on the text, not the number, so "-0° 30' 00\"" still
                        // subtracts and gives -0.5, which a decimal comparison with zero would
                        // miss. Degrees are parsed with the current culture, minutes and seconds
                        // with the invariant culture, so their fractions must use '.'.
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 - Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 + Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;

                        // "-23° 30' 36\"" gives -23 - 30/60 - 36/3600 = -23.51. Decimal.Round uses
                        // banker's rounding at the eighth decimal, and the cell receives a
                        // decimal, not a string.
                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 5 is format 4 with the minus written at the end: a trailing '-' is first moved to
        /// the front, then the same degree, minute and second parsing follows.
        /// </summary>
        private static void ConverterParaGrauDecimal05(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        if (vlr.EndsWith("-"))
                        {
                            // "23° 30' 36\" -" becomes "-23° 30' 36\"", which then gives -23.51;
                            // every other hyphen in the text is removed as well.
                            vlr = "-" + vlr.Replace("-", "").Trim();
                        }

                        string[] Divisao1 = vlr.Split("°", StringSplitOptions.None);
                        if (Divisao1.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr1 = Divisao1[0].Replace(" ", "");

                        string[] Divisao2 = Divisao1[1].Split("'", StringSplitOptions.None);
                        if (Divisao2.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr2 = Divisao2[0].Replace(" ", "");
                        string vlr3 = Divisao2[1].Replace("\"", "").Replace(" ", "");

                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 - Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 + Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;

                        // Rounded to eight decimals with banker's rounding and stored as a
                        // decimal.
                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 6 takes a leading hemisphere letter, N, E or L positive and S, W or O negative,
        /// turns it into a sign and then parses degrees, minutes and seconds as in format 4.
        /// </summary>
        private static void ConverterParaGrauDecimal06(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        string N_E_L = "";
                        // Only the first character is tested, and case-sensitively; a leading
                        // space or lowercase letter throws.
                        switch (vlr[0])
                        {
                            case 'N':
                            case 'E':
                            case 'L':
                                N_E_L = vlr[0].ToString();
                                vlr = vlr.Replace(N_E_L, "").Trim();
                                break;

                            case 'S':
                            case 'W':
                            case 'O':
                                N_E_L = vlr[0].ToString();
                                // "S 23° 30' 36\"" becomes "-23° 30' 36\"" and then -23.51.
                                vlr = "-" + vlr.Replace(N_E_L, "").Trim();
                                break;

                            default:
                                throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        }

                        // From here on, the errors quote the value with the letter already
                        // replaced by a sign, while the catch below quotes the original cell.
                        string[] Divisao1 = vlr.Split("°", StringSplitOptions.None);
                        if (Divisao1.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr1 = Divisao1[0].Replace(" ", "");

                        string[] Divisao2 = Divisao1[1].Split("'", StringSplitOptions.None);
                        if (Divisao2.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr2 = Divisao2[0].Replace(" ", "");
                        string vlr3 = Divisao2[1].Replace("\"", "").Replace(" ", "");

                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 - Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 + Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;

                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 7 takes the hemisphere letter at the end, N or E positive and S or W negative,
        /// then parses degrees, minutes and seconds as in format 4.
        /// </summary>
        private static void ConverterParaGrauDecimal07(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        string N_E_L = "";
                        // Only the very last character is tested, so trailing spaces or a
                        // lowercase letter lead to default and throw.
                        switch (vlr[vlr.Length - 1])
                        {
                            case 'N':
                            case 'E':
                                N_E_L = vlr[vlr.Length - 1].ToString();
                                vlr = vlr.Replace(N_E_L, "").Trim();
                                break;

                            case 'S':
                            case 'W':
                                N_E_L = vlr[vlr.Length - 1].ToString();
                                // "23° 30' 36\" W" becomes "-23° 30' 36\"" and then -23.51.
                                vlr = "-" + vlr.Replace(N_E_L, "").Trim();
                                break;

                            default:
                                throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        }

                        string[] Divisao1 = vlr.Split("°", StringSplitOptions.None);
                        if (Divisao1.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr1 = Divisao1[0].Replace(" ", "");

                        string[] Divisao2 = Divisao1[1].Split("'", StringSplitOptions.None);
                        if (Divisao2.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr2 = Divisao2[0].Replace(" ", "");
                        string vlr3 = Divisao2[1].Replace("\"", "").Replace(" ", "");

                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 - Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 + Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;

                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 8 reads degrees and decimal minutes with an optional leading sign, with no
        /// seconds part: "-23° 30.5'" gives -23 - 30.5/60 = -23.50833333.
        /// </summary>
        private static void ConverterParaGrauDecimal08(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        // Exactly one '°' is required; the text after it loses its apostrophes and
                        // spaces and must then parse as a single invariant decimal.
                        string[] Divisao1 = vlr.Split("°", StringSplitOptions.None);
                        if (Divisao1.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr1 = Divisao1[0].Replace(" ", "");
                        string vlr2 = Divisao1[1].Replace("'", "").Replace(" ", "");

                        decimal retorno = 0;
                        // Unlike formats 4 to 7 and 9 to 11, degrees are parsed here with the
                        // invariant culture too, so fractional degrees must use '.'.
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1, CultureInfo.InvariantCulture) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60;
                        else
                            retorno = Convert.ToDecimal(vlr1, CultureInfo.InvariantCulture) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60;

                        // Rounded to eight decimals with banker's rounding and stored as a
                        // decimal.
                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Format 9 is format 8 with the minus at the end: a trailing '-' is moved to the front
        /// before degrees and minutes are parsed.
        /// </summary>
        private static void ConverterParaGrauDecimal09(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        if (vlr.EndsWith("-"))
                        {
                            // "23° 30' -" becomes "-23° 30'" and then -23.5.
                            vlr = "-" + vlr.Replace("-", "").Trim();
                        }

                        string[] Divisao1 = vlr.Split("°", StringSplitOptions.None);
                        if (Divisao1.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr1 = Divisao1[0].Replace(" ", "");
                        string vlr2 = Divisao1[1].Replace("'", "").Replace(" ", "");

                        decimal retorno = 0;
                        // Degrees use the current culture here, minutes the invariant one; the
                        // sign is tested on the text so that "-0° 30'" still gives -0.5.
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60;

                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 10 takes a leading hemisphere letter, N, E or L positive and S, W or O negative,
        /// then parses degrees and decimal minutes as in format 9.
        /// </summary>
        private static void ConverterParaGrauDecimal10(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        string N_E_L = "";
                        switch (vlr[0])
                        {
                            case 'N':
                            case 'E':
                            case 'L':
                                N_E_L = vlr[0].ToString();
                                vlr = vlr.Replace(N_E_L, "").Trim();
                                break;

                            case 'S':
                            case 'W':
                            case 'O':
                                N_E_L = vlr[0].ToString();
                                // "W 46° 38.1'" becomes "-46° 38.1'" and then -46 - 38.1/60 =
                                // -46.635.
                                vlr = "-" + vlr.Replace(N_E_L, "").Trim();
                                break;

                            default:
                                throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        }

                        string[] Divisao1 = vlr.Split("°", StringSplitOptions.None);
                        if (Divisao1.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr1 = Divisao1[0].Replace(" ", "");
                        string vlr2 = Divisao1[1].Replace("'", "").Replace(" ", "");

                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60;

                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 11 takes the hemisphere letter at the end, N or E positive and S or W negative,
        /// then parses degrees and decimal minutes.
        /// </summary>
        private static void ConverterParaGrauDecimal11(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString();

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        string N_E_L = "";
                        switch (vlr[vlr.Length - 1])
                        {
                            case 'N':
                            case 'E':
                                N_E_L = vlr[vlr.Length - 1].ToString();
                                vlr = vlr.Replace(N_E_L, "").Trim();
                                break;

                            case 'S':
                            case 'W':
                                N_E_L = vlr[vlr.Length - 1].ToString();
                                // "46° 38.1' W" becomes "-46° 38.1'" and then -46.635; the letter
                                // must be the last character.
                                vlr = "-" + vlr.Replace(N_E_L, "").Trim();
                                break;

                            default:
                                throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        }

                        string[] Divisao1 = vlr.Split("°", StringSplitOptions.None);
                        if (Divisao1.Length != 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));

                        string vlr1 = Divisao1[0].Replace(" ", "");
                        string vlr2 = Divisao1[1].Replace("'", "").Replace(" ", "");

                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60;

                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 12 reads packed digits DDMMSS, or DDDMMSS, with an optional leading '-' and an
        /// optional fraction of seconds after a comma. All spaces are removed first, so "-23 30 36"
        /// is read as "-233036".
        /// </summary>
        private static void ConverterParaGrauDecimal12(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString().Replace(" ", "");
                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        // Only ',' separates the fraction; a '.' would stay in the digits and move
                        // the cuts. More than one comma throws.
                        string[] Divisaodecimal = vlr.Split(",", StringSplitOptions.None);
                        if (Divisaodecimal.Length > 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        string vlr1 = string.Empty;
                        string vlr2 = string.Empty;
                        string vlr3 = string.Empty;
                        // The sign is taken from the text before the cuts, so the '-' stays inside
                        // the degrees part.
                        if (vlr.StartsWith("-"))
                        {
                            // Seven characters with a sign mean two degree digits: "-233036" cuts
                            // into "-23", "30" and "36".
                            if (Divisaodecimal[0].Length == 7)
                            {
                                vlr1 = Divisaodecimal[0].Substring(0, 3);
                                vlr2 = Divisaodecimal[0].Substring(3, 2);
                                vlr3 = Divisaodecimal[0].Substring(5, 2);
                            }
                            else
                            {
                                // Other signed lengths are cut at fixed positions, keeping '-'
                                // plus one digit as degrees; fewer than six characters make
                                // Substring throw.
                                vlr1 = Divisaodecimal[0].Substring(0, 2);
                                vlr2 = Divisaodecimal[0].Substring(2, 2);
                                vlr3 = Divisaodecimal[0].Substring(4, 2);
                            }
                        }
                        else
                            if (Divisaodecimal[0].Length == 6)
                        {
                            // Six unsigned digits: "233036" gives 23, 30 and 36.
                            vlr1 = Divisaodecimal[0].Substring(0, 2);
                            vlr2 = Divisaodecimal[0].Substring(2, 2);
                            vlr3 = Divisaodecimal[0].Substring(4, 2);
                        }
                        else
                        {
                            // Other unsigned lengths keep the last four digits for minutes and
                            // seconds: "0463806" gives "046", "38" and "06", and "53045" gives
                            // "5", "30" and "45". Fewer than four characters make Substring throw.
                            vlr1 = Divisaodecimal[0].Substring(0, Divisaodecimal[0].Length - 4);
                            vlr2 = Divisaodecimal[0].Substring(Divisaodecimal[0].Length - 4, 2);
                            vlr3 = Divisaodecimal[0].Substring(Divisaodecimal[0].Length - 2, 2);
                        }
                        // The fraction is joined with '.' so the invariant parse reads it:
                        // "-233036,5" gives seconds "36.5" and -23 - 0.5 - 36.5/3600 =
                        // -23.51013889.
                        if (Divisaodecimal.Length == 2)
                            vlr3 = vlr3 + "." + Divisaodecimal[1];
                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 - Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 + Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;

                        // Rounded to eight decimals with banker's rounding and stored as a
                        // decimal; degrees were parsed with the current culture and keep their
                        // sign from the text.
                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 13 is format 12 with the minus at the end: spaces are removed, a trailing '-' is
        /// moved to the front, and the packed digits are then cut the same way.
        /// </summary>
        private static void ConverterParaGrauDecimal13(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString().Replace(" ", "");

                        if (String.IsNullOrEmpty(vlr))
                            continue;

                        if (vlr.EndsWith("-"))
                        {
                            // "233036,5-" becomes "-233036,5"; since spaces are already gone, the
                            // Trim here changes nothing.
                            vlr = "-" + vlr.Replace("-", "").Trim();
                        }

                        string[] Divisaodecimal = vlr.Split(",", StringSplitOptions.None);
                        if (Divisaodecimal.Length > 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        string vlr1 = string.Empty;
                        string vlr2 = string.Empty;
                        string vlr3 = string.Empty;
                        if (vlr.StartsWith("-"))
                        {
                            // The length test runs on the digits before the comma, including the
                            // moved '-'.
                            if (Divisaodecimal[0].Length == 7)
                            {
                                vlr1 = Divisaodecimal[0].Substring(0, 3);
                                vlr2 = Divisaodecimal[0].Substring(3, 2);
                                vlr3 = Divisaodecimal[0].Substring(5, 2);
                            }
                            else
                            {
                                vlr1 = Divisaodecimal[0].Substring(0, 2);
                                vlr2 = Divisaodecimal[0].Substring(2, 2);
                                vlr3 = Divisaodecimal[0].Substring(4, 2);
                            }
                        }
                        else
                            if (Divisaodecimal[0].Length == 6)
                        {
                            vlr1 = Divisaodecimal[0].Substring(0, 2);
                            vlr2 = Divisaodecimal[0].Substring(2, 2);
                            vlr3 = Divisaodecimal[0].Substring(4, 2);
                        }
                        else
                        {
                            vlr1 = Divisaodecimal[0].Substring(0, Divisaodecimal[0].Length - 4);
                            vlr2 = Divisaodecimal[0].Substring(Divisaodecimal[0].Length - 4, 2);
                            vlr3 = Divisaodecimal[0].Substring(Divisaodecimal[0].Length - 2, 2);
                        }
                        if (Divisaodecimal.Length == 2)
                            vlr3 = vlr3 + "." + Divisaodecimal[1];
                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 - Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 + Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;

                        // Written as a rounded decimal only after every part parsed, so a failure
                        // leaves this cell as it was.
                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 14 takes a leading hemisphere letter, N, E or L positive and S, W or O negative,
        /// on packed DDMMSS digits. The spaces are removed before the letter is read, so "S 233036"
        /// is handled as "S233036".
        /// </summary>
        private static void ConverterParaGrauDecimal14(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString().Replace(" ", "");
                        if (String.IsNullOrEmpty(vlr))
                            continue;
                        string N_E_L = "";
                        switch (vlr[0])
                        {
                            case 'N':
                            case 'E':
                            case 'L':
                                N_E_L = vlr[0].ToString();
                                vlr = vlr.Replace(N_E_L, "").Trim();
                                break;

                            case 'S':
                            case 'W':
                            case 'O':
                                N_E_L = vlr[0].ToString();
                                // "S233036,5" becomes "-233036,5" and is then cut as in format 12.
                                vlr = "-" + vlr.Replace(N_E_L, "").Trim();
                                break;

                            default:
                                throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        }


                        // The comma check runs after the letter became a sign, so the signed
                        // length rules below apply to the southern and western values.
                        string[] Divisaodecimal = vlr.Split(",", StringSplitOptions.None);
                        if (Divisaodecimal.Length > 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        string vlr1 = string.Empty;
                        string vlr2 = string.Empty;
                        string vlr3 = string.Empty;
                        if (vlr.StartsWith("-"))
                        {
                            if (Divisaodecimal[0].Length == 7)
                            {
                                vlr1 = Divisaodecimal[0].Substring(0, 3);
                                vlr2 = Divisaodecimal[0].Substring(3, 2);
                                vlr3 = Divisaodecimal[0].Substring(5, 2);
                            }
                            else
                            {
                                vlr1 = Divisaodecimal[0].Substring(0, 2);
                                vlr2 = Divisaodecimal[0].Substring(2, 2);
                                vlr3 = Divisaodecimal[0].Substring(4, 2);
                            }
                        }
                        else
                            if (Divisaodecimal[0].Length == 6)
                        {
                            vlr1 = Divisaodecimal[0].Substring(0, 2);
                            vlr2 = Divisaodecimal[0].Substring(2, 2);
                            vlr3 = Divisaodecimal[0].Substring(4, 2);
                        }
                        else
                        {
                            vlr1 = Divisaodecimal[0].Substring(0, Divisaodecimal[0].Length - 4);
                            vlr2 = Divisaodecimal[0].Substring(Divisaodecimal[0].Length - 4, 2);
                            vlr3 = Divisaodecimal[0].Substring(Divisaodecimal[0].Length - 2, 2);
                        }
                        if (Divisaodecimal.Length == 2)
                            vlr3 = vlr3 + "." + Divisaodecimal[1];
                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 - Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 + Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;

                        // Rounded to eight decimals with banker's rounding and stored as a
                        // decimal.
                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Format 15 takes a trailing hemisphere letter, N or E positive and S or W negative, on
        /// packed DDMMSS digits. With spaces removed first, "233036 S" ends in 'S' and becomes
        /// "-233036".
        /// </summary>
        private static void ConverterParaGrauDecimal15(Hashtable tabelas, AcaoDaColuna acao)
        {
            foreach (DataTable tabela in tabelas.Values)
            {
                foreach (DataRow atributo in tabela.Rows)
                {
                    try
                    {
                        string vlr = atributo[acao.NomeColuna].ToString().Replace(" ", "");
                        if (String.IsNullOrEmpty(vlr))
                            continue;
                        string N_E_L = "";
                        // Removing spaces first puts the letter in the last position even when a
                        // space came before it; a lowercase letter still reaches default and
                        // throws.
                        switch (vlr[vlr.Length - 1])
                        {
                            case 'N':
                            case 'E':
                                N_E_L = vlr[vlr.Length - 1].ToString();
                                vlr = vlr.Replace(N_E_L, "").Trim();
                                break;

                            case 'S':
                            case 'W':
                                N_E_L = vlr[vlr.Length - 1].ToString();
                                vlr = "-" + vlr.Replace(N_E_L, "").Trim();
                                break;

                            default:
                                throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        }

                        string[] Divisaodecimal = vlr.Split(",", StringSplitOptions.None);
                        if (Divisaodecimal.Length > 2)
                            throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", vlr));
                        string vlr1 = string.Empty;
                        string vlr2 = string.Empty;
                        string vlr3 = string.Empty;
                        // After the letter is replaced, a signed value follows the seven-character
                        // rule: "-0463806" has eight characters and is cut into "-0", "46" and
                        // "38", while the unsigned "0463806" uses the last-four-digits rule.
                        if (vlr.StartsWith("-"))
                        {
                            if (Divisaodecimal[0].Length == 7)
                            {
                                vlr1 = Divisaodecimal[0].Substring(0, 3);
                                vlr2 = Divisaodecimal[0].Substring(3, 2);
                                vlr3 = Divisaodecimal[0].Substring(5, 2);
                            }
                            else
                            {
                                vlr1 = Divisaodecimal[0].Substring(0, 2);
                                vlr2 = Divisaodecimal[0].Substring(2, 2);
                                vlr3 = Divisaodecimal[0].Substring(4, 2);
                            }
                        }
                        else
                            if (Divisaodecimal[0].Length == 6)
                        {
                            vlr1 = Divisaodecimal[0].Substring(0, 2);
                            vlr2 = Divisaodecimal[0].Substring(2, 2);
                            vlr3 = Divisaodecimal[0].Substring(4, 2);
                        }
                        else
                        {
                            vlr1 = Divisaodecimal[0].Substring(0, Divisaodecimal[0].Length - 4);
                            vlr2 = Divisaodecimal[0].Substring(Divisaodecimal[0].Length - 4, 2);
                            vlr3 = Divisaodecimal[0].Substring(Divisaodecimal[0].Length - 2, 2);
                        }
                        if (Divisaodecimal.Length == 2)
                            vlr3 = vlr3 + "." + Divisaodecimal[1];
                        decimal retorno = 0;
                        if (vlr1.StartsWith("-"))
                            retorno = Convert.ToDecimal(vlr1) - Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 - Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;
                        else
                            retorno = Convert.ToDecimal(vlr1) + Convert.ToDecimal(vlr2, CultureInfo.InvariantCulture) / 60 + Convert.ToDecimal(vlr3, CultureInfo.InvariantCulture) / 3600;

                        atributo[acao.NomeColuna] = Decimal.Round(retorno, 8);
                    }
                    catch (Exception ex)
                    {
                        // The first row that fails stops the whole conversion; rows converted
                        // before it keep their decimal values.
                        throw new Exception(Lang.Message("Erro_ao_converter_o_valor_p0_para_graus_decimais", atributo[acao.NomeColuna].ToString()) + "\n\n" + ex.Message);
                    }
                }
            }
        }
    }
}
