/*
 * Turns rows from the Simba data tables (people, relationships, accounts and statement rows) into
 * Caseboard entities and links, and hands them to the check-in dialog. CriarEntidade picks a
 * builder from the tree item's table. The builders stamp the custom-label and case-id attributes
 * first, then fill specific attributes through the CriarAtributoEntidade overloads, which return 1
 * or 0 so a builder can drop an entity that got no values. The builders then compute the
 * discriminator hash. Builders share the parametrosSetAtributosEntidadesPadrao field, and
 * RealizarCheckin copies the database ids from the dialog back onto the links after the user
 * confirms.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.PdfViewer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;


namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SimbaExplorador : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Adds one holder-to-account link per person/account pair. The pair key is the CPF_CNPJ
        /// text followed directly by the item id, for example "12345678900" and 42 give
        /// "1234567890042". The relationship text from BuscarRelacionamentoPessoaConta is passed to
        /// CriarLigacaoTitularConta.
        /// </summary>
        private void PrepararTitularidadeParaCheckin(TagTreeViewItemSimba tagItemPessoa, TagTreeViewItemSimba tagItemConta, Entidade entidadePessoa, Entidade entidadeConta, List<Ligacao> ligacoesCheckin, List<string> itensJaGravados)
        {
            if (!itensJaGravados.Contains(tagItemPessoa.CPF_CNPJ.ToString() + tagItemConta.IdItemTabela.ToString()))
            {
                string relacao = BuscarRelacionamentoPessoaConta(tagItemPessoa, tagItemConta);
                Ligacao ligacaoTitular = CriarLigacaoTitularConta(relacao, entidadePessoa, entidadeConta);
                ligacoesCheckin.Add(ligacaoTitular);
                // The key is recorded only after the link is queued, so calling again with the
                // same pair and the same itensJaGravados list adds nothing.
                itensJaGravados.Add(tagItemPessoa.CPF_CNPJ.ToString() + tagItemConta.IdItemTabela.ToString());
            }
        }

        /// <summary>
        /// Does nothing when both lists are empty. Otherwise it asks for confirmation, and a "No"
        /// answer or a user who is not logged in leaves the lists and their ids untouched.
        /// </summary>
        private void RealizarCheckin(List<Entidade> entidadesParaCheckin, List<Ligacao> ligacoesParaCheckin)
        {
            if (entidadesParaCheckin.Count > 0 || ligacoesParaCheckin.Count > 0)
            {
                if (CbMessageBox.Show(Lang.Message("Deseja_gravar_os_dados_selecionados_no_banco_de_dados_Caseboard"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    if (!App.VerificaSeUsuarioEstaLogado())
                        return;

                    Checkin checkin = new Checkin(entidadesParaCheckin, ligacoesParaCheckin, Ferramenta.Simba, null, false);
                    // ShowDialog blocks until the dialog closes, so checkin._ligacaoCheckin is
                    // read only after the dialog has finished.
                    checkin.ShowDialog();

                    // Each caller-side link takes IdBanco from the first dialog entry whose
                    // HashDiscriminadores is equal to its own, which writes the ids back into the
                    // objects the caller still holds.
                    foreach (Ligacao link in ligacoesParaCheckin)
                        link.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == link.HashDiscriminadores).Ligacao.IdBanco;
                }
            }

        }

        /// <summary>
        /// One transaction link is built per statement row and stored under the row's ID. Account
        /// entities are stored under ID_CONTA and reused. For example, rows ID 1 and ID 2 that both
        /// have ID_CONTA 7 give one account under "7" and two links under "1" and "2", both
        /// pointing at that account. Tables that already hold entries are extended, and a repeated
        /// ID overwrites the earlier link.
        /// </summary>
        private void CriarObjetosELigacoesDoExtrato(DataTable dtExtrato, Hashtable contasParaEnviar, Hashtable ligacoesParaEnviar, Entidade entidadeGenerica)
        {
            foreach (DataRow dr in dtExtrato.Rows)
            {
                if (!contasParaEnviar.ContainsKey(dr["ID_CONTA"].ToString()))
                {
                    Entidade entidadeConta = CriarEntidadeConta(dr);
                    Ligacao ligacaoTransacaoFinanceira = CriarLigacaoTransacaoFinanceira(dr, entidadeConta, entidadeGenerica);

                    contasParaEnviar[dr["ID_CONTA"].ToString()] = entidadeConta;
                    ligacoesParaEnviar[dr["ID"].ToString()] = ligacaoTransacaoFinanceira;
                }
                else
                {
                    // Existing accounts come back from the Hashtable as object and are cast back
                    // to Entidade.
                    Ligacao ligacaoTransacaoFinanceira = CriarLigacaoTransacaoFinanceira(dr, (Entidade)(contasParaEnviar[dr["ID_CONTA"].ToString()]), entidadeGenerica);
                    ligacoesParaEnviar[dr["ID"].ToString()] = ligacaoTransacaoFinanceira;
                }
            }
        }

        /// <summary>
        /// Returns 1 when the attribute was written and 0 when it was skipped or failed, so callers
        /// can add up the results. The attribute is found in two steps: the interface name gives
        /// the standard attribute, and its NomeNoCaseboard gives the model attribute.
        /// </summary>
        private int CriarAtributoEntidade(JObject jAtributos, DataRow drPessoaFiltrada, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeColuna, string nomeInterface, bool generico)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == (atributoPadrao.NomeNoCaseboard));
            // A null row is allowed only for the generic path, which passes null; a DBNull cell
            // stops the method with 0.
            if (drPessoaFiltrada != null && drPessoaFiltrada.IsNull(nomeColuna))
                return 0;

            // An attribute already present under AtributosEspecificos is never overwritten, so the
            // first value written wins.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                // The generic path writes an empty value, which creates the attribute without any
                // row data.
                if (generico)
                {
                    AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo,
                        ValorAtributo = "",
                        MascaraCustomizada = "",
                        GerarHash = false
                    };

                    try
                    {
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    }
                    catch
                    {
                        return 0;
                    }

                    return 1;
                }
                else if (!string.IsNullOrEmpty(drPessoaFiltrada[nomeColuna]?.ToString()))
                {
                    AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo,
                        ValorAtributo = drPessoaFiltrada[nomeColuna].ToString().Replace(",", " "),
                        MascaraCustomizada = "",
                        GerarHash = false
                    };

                    // Any exception from SetValorAtributo is swallowed and reported as 0, so the
                    // attribute is not counted.
                    try
                    {
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    }
                    catch
                    {
                        return 0;
                    }

                    return 1;
                }
            }

            return 0;

        }

        /// <summary>
        /// Numeric variant: the cell goes through Convert.ToInt64 and then a custom format. With
        /// the CPF mask, 12345678901 becomes "123.456.789-01" and 1234567890 becomes
        /// "012.345.678-90", because the zero placeholders pad with leading zeros. Unlike the bool
        /// overload, the row must not be null.
        /// </summary>
        private int CriarAtributoEntidade(JObject jAtributos, DataRow drPessoaFiltrada, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeColuna, string nomeInterface, string formato)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == (atributoPadrao.NomeNoCaseboard));
            if (drPessoaFiltrada.IsNull(nomeColuna))
                return 0;

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(drPessoaFiltrada[nomeColuna]?.ToString()))
                {
                    AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo,
                        ValorAtributo = Convert.ToInt64(drPessoaFiltrada[nomeColuna]).ToString(formato),
                        MascaraCustomizada = "",
                        GerarHash = false
                    };

                    try
                    {
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    }
                    catch
                    {
                        return 0;
                    }

                    return 1;
                }
            }

            return 0;

        }

        private string RetornaCamposEtiquetasPersonalizadas(EntidadeModelo entidadeModelo)
        {
            // The label configuration is matched by model name against the Simba parameters. A
            // model without an entry yields an empty string.
            EtiquetaSimba etiqueta = App.ParametrosSimba.Etiquetas.FirstOrDefault(x => x.NomeItem == entidadeModelo.Nome);

            if (etiqueta != null)
                return etiqueta.ConfiguracaoEtiqueta;
            else
                return "";
        }

        private string RetornaCamposEtiquetasPersonalizadas(LigacaoModelo ligacaoModelo)
        {
            // Same lookup as the entity overload, keyed by the link model's name.
            EtiquetaSimba etiqueta = App.ParametrosSimba.Etiquetas.FirstOrDefault(x => x.NomeItem == ligacaoModelo.Nome);

            if (etiqueta != null)
                return etiqueta.ConfiguracaoEtiqueta;
            else
                return "";
        }

        /// <summary>
        /// Link attribute taken from a ready value. It returns 0 when the attribute already exists,
        /// when the value is null or empty, or when writing it throws.
        /// </summary>
        private int CriarAtributoLigacao(JObject jAtributos, string valorAtributo, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == (atributoPadrao.NomeNoCaseboard));
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(valorAtributo))
            {
                AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = valorAtributo,
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                try
                {
                    AtributoHelper.SetValorAtributo(jAtributos, parametros);
                }
                catch
                {
                    return 0;
                }

                return 1;

            }

            return 0;
        }

        /// <summary>
        /// Link attribute read from a statement row. When valorMonetario is set, the cell is
        /// converted to double and formatted with "F2", so 1500.5 becomes "1500.50" using the
        /// current culture's decimal separator. Otherwise the cell text is stored as is.
        /// </summary>
        private int CriarAtributoLigacao(JObject jAtributos, DataRow drExtrato, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeColuna, string nomeInterface, bool valorMonetario)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == (atributoPadrao.NomeNoCaseboard));
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(drExtrato[nomeColuna]?.ToString()))
                {
                    AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo,
                        ValorAtributo = valorMonetario ? Convert.ToDouble(drExtrato[nomeColuna]).ToString("F2") : drExtrato[nomeColuna].ToString(),
                        GerarHash = false
                    };

                    try
                    {
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    }
                    catch
                    {
                        return 0;
                    }

                    return 1;
                }
            }
            return 0;
        }


        /// <summary>
        /// Builds the entity for a tree item. A table value of "Alvo" builds a person and "Conta"
        /// builds an account; any other table, or an id with no matching row, returns null. Every
        /// entity built here is appended to entidadesCriadas and every link to ligacoesCriadas, so
        /// the caller receives the extras through those lists.
        /// </summary>
        private Entidade CriarEntidade(TagTreeViewItemSimba tagItem, bool enviarInformacoesAdicionais, List<Entidade> entidadesCriadas, List<Ligacao> ligacoesCriadas)
        {
            switch (tagItem.Tabela)
            {
                case "Alvo":
                    // Ids are compared as strings because the table columns are read with
                    // Field<string>.
                    DataRow drPessoaFiltrada = dtPessoas.AsEnumerable().Where(row => row.Field<string>("ID_PESSOA") == tagItem.IdItemTabela.ToString()).FirstOrDefault();

                    if (drPessoaFiltrada != null)
                    {
                        Entidade entidadePessoa = null;

                        // Only "PF" selects an individual; any other TIPO_PESSOA value builds a
                        // legal entity.
                        if (drPessoaFiltrada["TIPO_PESSOA"].ToString() == "PF")
                        {
                            entidadePessoa = CriarEntidadePessoaFisica(entidadePessoa, drPessoaFiltrada);
                            // A null result means the person had neither a name nor a tax id
                            // value, and the whole item is abandoned before any address is read.
                            if (entidadePessoa == null)
                                return null;
                            entidadesCriadas.Add(entidadePessoa);
                        }
                        else
                        {
                            entidadePessoa = CriarEntidadePessoaJurudica(entidadePessoa, drPessoaFiltrada);
                            if (entidadePessoa == null)
                                return null;
                            entidadesCriadas.Add(entidadePessoa);
                        }


                        // Addresses come from relationship rows whose principal is this person and
                        // whose secondary table is "Endereco". Each address row is then looked up
                        // in dtPessoas through ID_PESSOA_SECUNDARIA.
                        if (enviarInformacoesAdicionais)
                        {
                            //lista os endereços relacionados a pessoa filtrada

                            foreach (DataRow dr in dtRelacionamentos.AsEnumerable().Where(row => row.Field<string>("ID_PESSOA_PRINCIPAL") == tagItem.IdItemTabela.ToString() && row.Field<string>("TABELA_SECUNDARIA") == "Endereco"))
                            {
                                DataRow drEndereco = dtPessoas.AsEnumerable().Where(_row => _row.Field<string>("ID_PESSOA") == dr["ID_PESSOA_SECUNDARIA"].ToString()).FirstOrDefault();
                                Entidade entidadeEndereco = null;
                                if (drEndereco != null)
                                {
                                    entidadeEndereco = CriarEntidadeEndereco(entidadeEndereco, drEndereco);

                                    // The address is added only when no entity in the list has the
                                    // same IdBanco and carries IdCasoSimba.
                                    if (entidadesCriadas.Where(ent => ent.IdBanco.ToString() == drEndereco["ID_PESSOA"].ToString() && ent.GetJAtributos().ContainsKey("IdCasoSimba")).FirstOrDefault() == null)
                                        entidadesCriadas.Add(entidadeEndereco);

                                    // Person-to-address links are deduplicated by the pair of
                                    // entity hashes, so the same address reached through two
                                    // relationship rows is linked once.
                                    if (entidadeEndereco != null && ligacoesCriadas.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeEndereco.HashDiscriminadores).FirstOrDefault() == null)
                                    {
                                        // The link records the relationship row's BANCO value.
                                        Ligacao ligacao = CriarLigacaoPessoaEndereco(dr["BANCO"].ToString(), entidadePessoa, entidadeEndereco);
                                        ligacoesCriadas.Add(ligacao);
                                    }

                                    Entidade entidadeTelefone = null;
                                    // A phone entity is built from the same address row, so each
                                    // address relationship can also produce a phone linked to the
                                    // person.
                                    entidadeTelefone = CriarEntidadeTelefone(entidadeTelefone, drEndereco);
                                    // This check repeats the one used for the address, so the
                                    // phone is added under the same condition as the address.
                                    if (entidadesCriadas.Where(ent => ent.IdBanco.ToString() == drEndereco["ID_PESSOA"].ToString() && ent.GetJAtributos().ContainsKey("IdCasoSimba")).FirstOrDefault() == null)
                                        entidadesCriadas.Add(entidadeTelefone);

                                    // Phone links use the same hash-pair rule as address links, so
                                    // each person/phone pair is linked once.
                                    if (entidadeTelefone != null && ligacoesCriadas.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeTelefone.HashDiscriminadores).FirstOrDefault() == null)
                                    {
                                        Ligacao ligacao = CriarLigacaoPessoaTelefone(dr["BANCO"].ToString(), entidadePessoa, entidadeTelefone);
                                        ligacoesCriadas.Add(ligacao);
                                    }
                                }
                            }
                        }

                        return entidadePessoa;
                    }
                    // A person id that is not found drops through to the final return null.
                    break;
                case "Conta":
                    DataRow drConta = dtContas.AsEnumerable().Where(row => row.Field<string>("ID_CONTA") == tagItem.IdItemTabela.ToString()).FirstOrDefault();
                    Entidade entidadeConta = null;
                    if (drConta != null)
                    {
                        // The account row is handed to the CriarEntidadeConta overload that takes
                        // an entity and a row, and the result is appended without a duplicate
                        // check.
                        entidadeConta = CriarEntidadeConta(entidadeConta, drConta);

                        entidadesCriadas.Add(entidadeConta);

                        return entidadeConta;
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// The branch is chosen by the TIPO column, where "1" means an individual and anything else
        /// a legal entity. CriarEntidade, by contrast, tests TIPO_PESSOA against "PF".
        /// </summary>
        private Entidade CriarEntidadePessoa(DataRow drPessoa)
        {
            Entidade entidadePessoa = null;

            if (drPessoa["TIPO"].ToString() == "1")
            {
                entidadePessoa = CriarEntidadePessoaFisica(entidadePessoa, drPessoa);
                return entidadePessoa;
            }
            else
            {
                entidadePessoa = CriarEntidadePessoaJurudica(entidadePessoa, drPessoa);
                return entidadePessoa;
            }
        }

        /// <summary>
        /// Builds a placeholder individual with no source row: the label, the case id and an empty
        /// name. Unlike the individual builder, it returns the entity and computes its hash in
        /// every case.
        /// </summary>
        private Entidade CriarEntidadePessoaGenerica()
        {
            Entidade entidadePessoa = null;

            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            // entidadePessoa was just set to null, so this branch always creates a new entity.
            if (entidadePessoa == null)
                entidadePessoa = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());
            
            JObject jAtributos = entidadePessoa.GetJAtributos();

            // Assigns the shared field parametrosSetAtributosEntidadesPadrao, which each builder
            // overwrites before every default attribute it writes.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModelo),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == ("EtiquetaPersonalizada"))
            };

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == ("IdCasoSimba"))
            };

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            // With generico set and a null row, this writes an empty Nome, so the entity has a
            // name attribute for the discriminators.
            CriarAtributoEntidade(jAtributos, null, entidadePadrao, entidadeModelo, "", "Nome", true);

            AtributoHelperGetParametros parametrosEntidadesPadrao = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadePessoa)
            };

            // The hash is computed after every attribute is written, so it covers the final
            // values; SetJAtributos then stores the updated JSON on the entity.
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosEntidadesPadrao);

            entidadePessoa.SetJAtributos(jAtributos, true);

            entidadePessoa.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModelo);

            return entidadePessoa;
        }

        /// <summary>
        /// Fills the given entity, or a new one when null, from a person row.
        /// </summary>
        private Entidade CriarEntidadePessoaFisica(Entidade entidade, DataRow drPessoaFiltrada)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (entidade == null)
                entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());
            JObject jAtributos = entidade.GetJAtributos();

            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModelo),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == ("EtiquetaPersonalizada"))
            };

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == ("IdCasoSimba"))
            };

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            // Counts how many of the name and CPF attributes were actually written.
            int verificadorValores = 0;

            verificadorValores += CriarAtributoEntidade(jAtributos, drPessoaFiltrada, entidadePadrao, entidadeModelo, "NOME", "Nome", false);
            // The CPF cell is stored formatted with the mask, for example 12345678901 becomes
            // "123.456.789-01".
            verificadorValores += CriarAtributoEntidade(jAtributos, drPessoaFiltrada, entidadePadrao, entidadeModelo, "CPF_CNPJ", "CPF", "000\\.000\\.000-00");

            // If neither value was written, the method returns null, and the entity built so far
            // is not returned, even though its label and case id were already set.
            if (verificadorValores > 0)
            {
                AtributoHelperGetParametros parametrosEntidadesPadrao = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosEntidadesPadrao);

                entidade.SetJAtributos(jAtributos, true);

                entidade.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModelo);

                return entidade;
            }
            else
                return null;
        }
    }
}
