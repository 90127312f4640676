/*
 * Builds Caseboard entities from the DataRow records of a case, for the SimbaExplorador window:
 * legal person, address, phone, bank account, counterpart account, counterpart person and an
 * account built from no row data. Most builders follow one pattern. They find the default entity
 * by its display name in itemPadrao, resolve its model from App.Modelo, and create or reuse an
 * Entidade. They then write the custom label and the case id into its attribute JObject and map
 * row columns to attributes through CriarAtributoEntidade. The values those mapping calls return
 * are summed; only a positive sum leads to the discriminator hash, committing the attributes and
 * returning the entity, otherwise null is returned. The builders share the instance fields
 * itemPadrao, atributosPadraoEntidade, CasoSimba and parametrosSetAtributosEntidadesPadrao, the
 * last being overwritten right before each SetValorAtributo call that reads it.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;

using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SimbaExplorador : ChromelessWindow
    {
        /// <summary>
        /// Fills a legal-person entity from the row's NOME and CPF_CNPJ columns. When entidade is
        /// non-null, that instance is filled and returned instead of a new one. Null is returned
        /// when the column mappings report nothing created.
        /// </summary>
        private Entidade CriarEntidadePessoaJurudica(Entidade entidade, DataRow drPessoaFiltrada)
        {
            // The default entity is matched by exact display name. If none matches, FirstOrDefault
            // yields null and reading NomeNoCaseboard in the next statement throws
            // NullReferenceException.
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");

            EntidadeModelo entidadeModel = ModeloHelper.GetEntidade(
                App.Modelo, entidadePadrao.NomeNoCaseboard
            );

            // A new entity is built only when the caller passed none. It gets the logged-in user's
            // id, which the null-conditional turns into null when nobody is logged in. It also
            // gets the model's first icon, or null if the model lists no icons.
            if (entidade == null)
            {
                entidade = new Entidade(
                    entidadeModel,
                    App.UsuarioLogado?.UsuarioID,
                    entidadeModel.Icones.FirstOrDefault()
                );
            }

            // All attribute writes below go into this JObject, and they are committed with
            // SetJAtributos only on the success path.
            JObject jattr = entidade.GetJAtributos();

            // atributo padrao etiqueta personalizada
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModel),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            // The shared field was just replaced and is consumed here at once, so another
            // assignment between the two would change what is written. The label value comes from
            // RetornaCamposEtiquetasPersonalizadas for this model, with no hash and an empty mask.
            // The attribute definition is looked up by name in atributosPadraoEntidade.
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // atributo padrao idcaso
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            // The case id is stored as text. Neither this attribute nor the label counts toward
            // atributosCriados, so an entity that only has these two is still rejected below.
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);


            // Accumulates what each CriarAtributoEntidade call returns; only whether the total
            // ends above zero matters.
            int atributosCriados = 0;

            // atributo razao social
            atributosCriados += this.CriarAtributoEntidade(jattr, drPessoaFiltrada, entidadePadrao, entidadeModel, "NOME", "Razão Social", false);
            // atributo cpf_cnpj
            atributosCriados += this.CriarAtributoEntidade(jattr, drPessoaFiltrada, entidadePadrao, entidadeModel, "CPF_CNPJ", @"CNPJ", @"00\.000\.000\/0000\-00");

            // A total of zero means no mapped column produced an attribute, so null is returned
            // and the prepared entity is not handed back.
            if (atributosCriados > 0)
            {
                // The hash inputs are the model name as object name and the discriminator
                // attributes taken from the entity, with the result requested as a string.
                AtributoHelperGetParametros atrGetParams = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModel.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(
                        entidade
                    )
                };

                // The hash is computed after every mapping has written into jattr and before the
                // JObject is committed, so it reflects the values mapped above.
                AtributoHelper.SetHashDiscriminadores(jattr, atrGetParams);
                entidade.SetJAtributos(jattr, true);

                // The label is set again on the entity property, recomputed from the same model
                // rather than read from jattr.
                entidade.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModel);

                return entidade;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Address builder: maps the street, city, UF, CEP and country columns of the
        /// related-person row. Any one of them producing an attribute is enough to return the
        /// entity.
        /// </summary>
        private Entidade CriarEntidadeEndereco(Entidade entidade, DataRow drPessoaRelacionada)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");

            EntidadeModelo entidadeModel = ModeloHelper.GetEntidade(
                App.Modelo, entidadePadrao.NomeNoCaseboard
            );

            if (entidade == null)
            {
                entidade = new Entidade(
                    entidadeModel,
                    App.UsuarioLogado?.UsuarioID,
                    entidadeModel.Icones.FirstOrDefault()
                );
            }

            // Same flow as the legal-person builder: label and case id first, then the column
            // mappings.
            JObject jattr = entidade.GetJAtributos();

            // atributo padrao etiqueta personalizada
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModel),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // atributo padrao idcaso
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // Five mappings feed this counter, in street, city, UF, CEP, country order.
            int atributosCriados = 0;

            // atributo logradouro
            atributosCriados += this.CriarAtributoEntidade(jattr, drPessoaRelacionada, entidadePadrao, entidadeModel, "ENDERECO_LOGRADOURO", "Logradouro", false);

            // atributo cidade
            atributosCriados += this.CriarAtributoEntidade(jattr, drPessoaRelacionada, entidadePadrao, entidadeModel, "ENDERECO_CIDADE", "Cidade", false);
            // atributo uf
            atributosCriados += this.CriarAtributoEntidade(jattr, drPessoaRelacionada, entidadePadrao, entidadeModel, "ENDERECO_UF", "UF", false);

            // atributo CEP
            atributosCriados += this.CriarAtributoEntidade(jattr, drPessoaRelacionada, entidadePadrao, entidadeModel, "ENDERECO_CEP", "CEP", false);

            // atributo pais
            atributosCriados += this.CriarAtributoEntidade(jattr, drPessoaRelacionada, entidadePadrao, entidadeModel, "ENDERECO_PAIS", "País", false);

            // For example, a row where only ENDERECO_CIDADE yields an attribute gives a total of
            // at least one, so an address entity is returned even without street or CEP.
            if (atributosCriados > 0)
            {
                AtributoHelperGetParametros atrGetParams = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModel.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(
                        entidade
                    )
                };

                // Discriminators and hash are handled exactly as for the legal person, only with
                // the address model's name.
                AtributoHelper.SetHashDiscriminadores(jattr, atrGetParams);
                entidade.SetJAtributos(jattr, true);

                entidade.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModel);

                return entidade;
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Phone builder: the single TELEFONE column maps to the "Número" attribute.
        /// </summary>
        private Entidade CriarEntidadeTelefone(Entidade entidade, DataRow drPessoaRelacionada)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");

            EntidadeModelo entidadeModel = ModeloHelper.GetEntidade(
                App.Modelo, entidadePadrao.NomeNoCaseboard
            );

            if (entidade == null)
            {
                entidade = new Entidade(
                    entidadeModel,
                    App.UsuarioLogado?.UsuarioID,
                    entidadeModel.Icones.FirstOrDefault()
                );
            }

            JObject jattr = entidade.GetJAtributos();

            // atributo padrao etiqueta personalizada
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModel),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // atributo padrao idcaso
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // With one mapping, this counter ends as exactly what that one call returned.
            int atributosCriados = 0;

            // atributo numero do telefone
            atributosCriados += this.CriarAtributoEntidade(jattr, drPessoaRelacionada, entidadePadrao, entidadeModel, "TELEFONE", "Número", false);

            // Whether a phone entity comes back depends on the TELEFONE mapping alone.
            if (atributosCriados > 0)
            {
                AtributoHelperGetParametros atrGetParams = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModel.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(
                        entidade
                    )
                };

                AtributoHelper.SetHashDiscriminadores(jattr, atrGetParams);
                entidade.SetJAtributos(jattr, true);

                entidade.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModel);

                return entidade;
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Account builder taking an optional existing entity. It maps eight account columns: type,
        /// number, bank code and name, agency code and name, opening and closing dates.
        /// </summary>
        private Entidade CriarEntidadeConta(Entidade entidade, DataRow drContaFiltrada)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Conta Bancária");

            EntidadeModelo entidadeModel = ModeloHelper.GetEntidade(
                App.Modelo, entidadePadrao.NomeNoCaseboard
            );

            if (entidade == null)
            {
                entidade = new Entidade(
                    entidadeModel,
                    App.UsuarioLogado?.UsuarioID,
                    entidadeModel.Icones.FirstOrDefault()
                );
            }

            // Label and case id are written before the account columns, as in the other builders.
            JObject jattr = entidade.GetJAtributos();

            // atributo padrao etiqueta personalizada
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModel),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // atributo padrao idcaso
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            int atributosCriados = 0;

            // atributos da conta
            atributosCriados += this.CriarAtributoEntidade(jattr, drContaFiltrada, entidadePadrao, entidadeModel, "TIPO_CONTA", "Tipo de Conta", false);
            // The remaining seven mappings add to the same counter, so any single account field is
            // enough for the entity to be kept.
            atributosCriados += this.CriarAtributoEntidade(jattr, drContaFiltrada, entidadePadrao, entidadeModel, "NUMERO_CONTA", "Número da Conta", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drContaFiltrada, entidadePadrao, entidadeModel, "NUMERO_BANCO", "Código do Banco", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drContaFiltrada, entidadePadrao, entidadeModel, "NOME_BANCO", "Nome do Banco", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drContaFiltrada, entidadePadrao, entidadeModel, "NUMERO_AGENCIA", "Código da Agência", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drContaFiltrada, entidadePadrao, entidadeModel, "NOME_AGENCIA", "Nome da Agência", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drContaFiltrada, entidadePadrao, entidadeModel, "DATA_ABERTURA", "Data de Abertura", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drContaFiltrada, entidadePadrao, entidadeModel, "DATA_ENCERRAMENTO", "Data de Encerramento", false);

            // The check covers all eight mappings together; no individual column is required.
            if (atributosCriados > 0)
            {
                AtributoHelperGetParametros atrGetParams = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModel.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(
                        entidade
                    )
                };

                AtributoHelper.SetHashDiscriminadores(jattr, atrGetParams);
                // Commit happens only after the hash has been stored in jattr.
                entidade.SetJAtributos(jattr, true);

                entidade.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModel);

                return entidade;
            }
            else
            {
                return null;
            }

        }

        //-- Sobrecarga utilizada para carga de extrato
        private Entidade CriarEntidadeConta(DataRow drExtrato)
        {
            // Statement overload: reads the same eight columns from a statement row, but takes no
            // entity argument.
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Conta Bancária");

            EntidadeModelo entidadeModel = ModeloHelper.GetEntidade(
                App.Modelo, entidadePadrao.NomeNoCaseboard
            );

            // Because there is no entity parameter, each call produces a distinct new entity.
            Entidade entidade = new Entidade(
                entidadeModel,
                App.UsuarioLogado?.UsuarioID,
                entidadeModel.Icones.FirstOrDefault()
            );

            JObject jattr = entidade.GetJAtributos();

            // atributo padrao etiqueta personalizada
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModel),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // atributo padrao idcaso
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            int atributosCriados = 0;

            // Column and attribute names and their order match the other overload, so both paths
            // fill the same attributes.
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "TIPO_CONTA", "Tipo de Conta", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "NUMERO_CONTA", "Número da Conta", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "NUMERO_BANCO", "Código do Banco", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "NOME_BANCO", "Nome do Banco", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "NUMERO_AGENCIA", "Código da Agência", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "NOME_AGENCIA", "Nome da Agência", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "DATA_ABERTURA", "Data de Abertura", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "DATA_ENCERRAMENTO", "Data de Encerramento", false);

            // As elsewhere, null is returned if no column mapping reports an attribute.
            if (atributosCriados > 0)
            {
                AtributoHelperGetParametros atrGetParams = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModel.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(
                        entidade
                    )
                };

                AtributoHelper.SetHashDiscriminadores(jattr, atrGetParams);
                entidade.SetJAtributos(jattr, true);

                entidade.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModel);

                return entidade;
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Builds the counterpart account of a statement row from its _OD columns.
        /// </summary>
        private Entidade CriarEntidadeContaOrigemDestino(DataRow drExtrato)
        {

            // A column counts as absent when its value's type name is System.DBNull. Only when
            // bank, agency and account are all absent does the method return before touching the
            // model. For example, NUMERO_BANCO_OD and NUMERO_AGENCIA_OD as DBNull with
            // NUMERO_CONTA_OD holding a value passes this check.
            if ((drExtrato["NUMERO_BANCO_OD"].GetType().ToString() == "System.DBNull") && (drExtrato["NUMERO_AGENCIA_OD"].GetType().ToString() == "System.DBNull") && (drExtrato["NUMERO_CONTA_OD"].GetType().ToString() == "System.DBNull"))
            {
                return null;
            }

            // From here on the counterpart uses the same bank-account model as the row's own
            // account.
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Conta Bancária");

            EntidadeModelo entidadeModel = ModeloHelper.GetEntidade(
                App.Modelo, entidadePadrao.NomeNoCaseboard
            );

            Entidade entidade = new Entidade(
                entidadeModel,
                App.UsuarioLogado?.UsuarioID,
                entidadeModel.Icones.FirstOrDefault()
            );

            JObject jattr = entidade.GetJAtributos();

            // atributo padrao etiqueta personalizada
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModel),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // atributo padrao idcaso
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            int atributosCriados = 0;

            

            // Only account number, bank code and agency code are mapped for the counterpart; type,
            // names and dates are not.
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "NUMERO_CONTA_OD", "Número da Conta", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "NUMERO_BANCO_OD", "Código do Banco", false);
            atributosCriados += this.CriarAtributoEntidade(jattr, drExtrato, entidadePadrao, entidadeModel, "NUMERO_AGENCIA_OD", "Código da Agência", false);
            

            // Passing the DBNull check does not guarantee an entity, since the mappings' returns
            // still decide.
            if (atributosCriados > 0)
            {
                AtributoHelperGetParametros atrGetParams = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModel.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(
                        entidade
                    )
                };

                AtributoHelper.SetHashDiscriminadores(jattr, atrGetParams);
                entidade.SetJAtributos(jattr, true);

                entidade.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModel);

                return entidade;
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Picks the natural-person or legal-person builder for the counterpart of a statement row,
        /// based on TIPO_PESSOA_OD.
        /// </summary>
        private Entidade CriarEntidadePessoaOrigemDestino(DataRow drExtrato) {

            // CPF_CNPJ and NOME both being DBNull leaves nothing to identify the counterpart, so
            // null is returned; one of them present is enough to continue.
            if ((drExtrato["CPF_CNPJ"].GetType().ToString() == "System.DBNull") && (drExtrato["NOME"].GetType().ToString() == "System.DBNull"))
            { return null; }

            Entidade entidade = null;

            // A missing type is handled like "1", routing to the natural-person builder.
            if(drExtrato["TIPO_PESSOA_OD"].GetType().ToString() == "System.DBNull")
            {
                // entidade is still null here, so the called builder creates a fresh entity
                // instead of reusing one.
                entidade = this.CriarEntidadePessoaFisica(entidade, drExtrato);
                return entidade;
            } else if (drExtrato["TIPO_PESSOA_OD"].ToString() == "1")
            {
                entidade = this.CriarEntidadePessoaFisica(entidade, drExtrato); 
                return entidade;
            } else if (drExtrato["TIPO_PESSOA_OD"].ToString() == "2"){
                // "2" routes to the legal-person builder, which reads NOME and CPF_CNPJ from this
                // same statement row. That builder's result, null included, is returned unchanged.
                entidade = this.CriarEntidadePessoaJurudica(entidade, drExtrato);
                return entidade; 
            }

            // Any other type value, for example "3", yields null.
            return null;
        }
        /// <summary>
        /// Builds a bank-account entity whose six account attributes are mapped without any row
        /// data.
        /// </summary>
        private Entidade CriarEntidadeCopiaContaGenerica(Entidade entidadeConta)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Conta Bancária");

            EntidadeModelo entidadeModel = ModeloHelper.GetEntidade(
                App.Modelo, entidadePadrao.NomeNoCaseboard
            );

            // The argument is overwritten at once, so the passed entity does not affect the
            // result. The caller's variable still refers to its own object, since the parameter is
            // passed by value.
            entidadeConta = new Entidade(
                entidadeModel,
                App.UsuarioLogado?.UsuarioID,
                entidadeModel.Icones.FirstOrDefault()
            );

            JObject jattr = entidadeConta.GetJAtributos();

            // atributo padrao etiqueta personalizada
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = RetornaCamposEtiquetasPersonalizadas(entidadeModel),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "EtiquetaPersonalizada")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            // atributo padrao idcaso
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = CasoSimba.IdCaso.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(atr => atr.Nome == "IdCasoSimba")
            };
            AtributoHelper.SetValorAtributo(jattr, parametrosSetAtributosEntidadesPadrao);

            int atributosCriados = 0;

            // Each mapping gets no row and an empty column name, with the last flag true. The
            // values returned still decide, via atributosCriados, whether an entity or null comes
            // back.
            atributosCriados += this.CriarAtributoEntidade(jattr, null, entidadePadrao, entidadeModel, "", "Tipo de Conta", true);
            atributosCriados += this.CriarAtributoEntidade(jattr, null, entidadePadrao, entidadeModel, "", "Número da Conta", true);
            atributosCriados += this.CriarAtributoEntidade(jattr, null, entidadePadrao, entidadeModel, "", "Código do Banco", true);
            atributosCriados += this.CriarAtributoEntidade(jattr, null, entidadePadrao, entidadeModel, "", "Nome do Banco", true);
            atributosCriados += this.CriarAtributoEntidade(jattr, null, entidadePadrao, entidadeModel, "", "Código da Agência", true);
            atributosCriados += this.CriarAtributoEntidade(jattr, null, entidadePadrao, entidadeModel, "", "Nome da Agência", true);

            // The opening and closing date attributes are not among the six mappings here.
            if (atributosCriados > 0)
            {
                AtributoHelperGetParametros atrGetParams = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModel.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(
                        entidadeConta
                    )
                };

                AtributoHelper.SetHashDiscriminadores(jattr, atrGetParams);
                entidadeConta.SetJAtributos(jattr, true);

                entidadeConta.EtiquetaPersonalizada = RetornaCamposEtiquetasPersonalizadas(entidadeModel);

                // The returned object is the new entity built at the top of this method, not the
                // argument.
                return entidadeConta;
            }
            else
            {
                return null;
            }

        }
    }
}
