/*
 * Resolves a duplicated link (Ligacao) in the temporary database according to the check-in option,
 * and deletes links together with their identification photos. For the merge, update and replace
 * options, the origin's attribute JSON is combined into the destination's JSON. The change user,
 * change date and discriminator hash are then stamped, and the result is written back onto the
 * origin object. The origin then takes the destination's temporary-database id and IdBanco, so
 * that AlterarLigacao saves it over the destination record. Deletion opens its own MySQL helper on
 * the bank's path and removes face photos before each link row.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace _solrezo.Caseboard.BLL
{
    public static partial class BancoTemporarioBO
    {

        /// <summary>
        /// Altera a ligacao de origem somente nos atributos que não estão preenchidos na ligacao de destino, 
        /// ou seja, onde houver um vazio, o valor da ligacao de origem será atribuído e não substituído. Caso não houve esse vazio, ela não será alterada.
        /// Também é alterado as ações que estão nas comunicações, nos eventos, nas atribuicoes e nas pesquisas.
        /// Caso não haja a ação, ela é criada. 
        /// OPCAO => FILTRO
        /// TODOS = 0
        /// ATRIBUTOS_PADRAO = 1,
        /// ATRIBUTOS_ESPECIFICOS = 2,
        /// PADRAO_INCREMENTAL = 3,
        /// ESPECIFICOS_INCREMENTAL = 4,
        /// TODOS_INCREMENTAL = 5,
        /// DISCRIMINADORES = 6
        /// 
        /// </summary>
        /// <returns>Se foram alteradas ou não.</returns>
        public static bool AlteraLigacaoComAcoesParaRegistrosDuplocados(OpcoesCheckin OpcaoCheckin, Ligacao ligacaoOrigem, Ligacao ligacaoDestino, Usuario usuario, BancoTemporario banco, DBHelper helper)
        {
            // Both JSON documents must hold "AtributosEspecificos" and "AtributosPadrao" sections:
            // a missing key yields null from the indexer, and the Children() calls or indexers
            // below would then throw.
            JObject oJOrigem = ligacaoOrigem.GetJAtributos();
            JObject oJDestino = ligacaoDestino.GetJAtributos();
            JToken oJOrigemAtributosEspecificos = oJOrigem["AtributosEspecificos"];
            JToken oJDestinoAtributosEspecificos = oJDestino["AtributosEspecificos"];
            JToken oJOrigemAtributosPadrao = oJOrigem["AtributosPadrao"];
            JToken oJDestinoAtributosPadrao = oJDestino["AtributosPadrao"];
            // The same parameter objects are reused for every write below, so AtributoModelo and
            // ValorAtributo are overwritten step by step and each pair must be set just before its
            // SetValorAtributoBancoTemporario call.
            AtributoHelperSetParametros setParam = new AtributoHelperSetParametros()
            {
                MascaraCustomizada = "",
                GerarHash = false
            };
            AtributoHelperGetParametros getParam = new AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = true

            };
            // Gates saving for the merge and update options only; the replace option saves
            // unconditionally.
            bool foiAlterado = false;
            switch (OpcaoCheckin)
            {
                case OpcoesCheckin.checkinMesclar:
                case OpcoesCheckin.bancoMesclar:
                    // Fills only keys absent from the destination, e.g. origin {Nome:"A", Cpf:"1"}
                    // and destination {Nome:"B"} give {Nome:"B", Cpf:"1"}. A destination key
                    // holding an empty string or a JSON null is a non-null token, so it is kept.
                    foreach (JProperty attr in oJOrigemAtributosEspecificos.Children())
                    {
                        if (oJDestinoAtributosEspecificos[attr.Name] == null)
                        {
                            oJDestinoAtributosEspecificos[attr.Name] = attr.Value;
                            foiAlterado = true;
                        }
                    }
                    // Only names in the entity's standard attribute list are checked, so other
                    // keys in the origin's AtributosPadrao are not copied.
                    foreach (AtributoModelo atributoInterno in AtributoHelper.GetAtributosPadraoEntidade())
                    {
                        if (oJDestinoAtributosPadrao[atributoInterno.Nome] == null && oJOrigemAtributosPadrao[atributoInterno.Nome] != null)
                        {
                            oJDestinoAtributosPadrao[atributoInterno.Nome] = oJOrigemAtributosPadrao[atributoInterno.Nome];
                            foiAlterado = true;
                        }
                    }
                    //ETIQUETA
                    if (!string.IsNullOrEmpty(ligacaoDestino.EtiquetaPersonalizada))
                    {
                        // The destination label overwrites the origin's and counts as a change, so
                        // merge saves whenever the destination has a label, even if no attribute
                        // gap was filled.
                        ligacaoOrigem.EtiquetaPersonalizada = ligacaoDestino.EtiquetaPersonalizada;
                        foiAlterado = true;
                    }
                    if (foiAlterado)
                    {
                        oJDestino["AtributosEspecificos"] = oJDestinoAtributosEspecificos;
                        oJDestino["AtributosPadrao"] = oJDestinoAtributosPadrao;
                        // First throws if the standard attribute list has no entry named
                        // "UsuarioIdAlteracao" (the same holds for "DataAlteracao" below).
                        setParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        // A null user stores a null change user.
                        setParam.ValorAtributo = usuario?.UsuarioID.ToString();
                        AtributoHelper.SetValorAtributoBancoTemporario(oJDestino, setParam);
                        setParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        // Local time, formatted with the current culture's default date format.
                        setParam.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributoBancoTemporario(oJDestino, setParam);
                        getParam.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoDestino);
                        getParam.NomeObjeto = ligacaoDestino.LigacaoModelo.Nome;
                        // The hash is computed after every attribute write, so it reflects the
                        // final merged values.
                        AtributoHelper.SetHashDiscriminadoresBancoTemporario(oJDestino, getParam);
                        // The origin now carries the whole destination JSON; its own values
                        // survive only where they filled gaps.
                        ligacaoOrigem.SetJAtributos(oJDestino);
                        ObjetoHelper.SetIdBancoTemporario(ligacaoOrigem, banco, ObjetoHelper.GetIdBancoTemporario(ligacaoDestino, banco.GuidBanco));
                        ligacaoOrigem.IdBanco = ligacaoDestino.IdBanco;
                        AlterarLigacao(ligacaoOrigem, usuario, banco, helper);
                        return true;
                    }
                    // Nothing was missing in the destination and there is no label, so nothing is
                    // saved.
                    return false;
                case OpcoesCheckin.checkinAtualizar:
                case OpcoesCheckin.bancoAtualizar:
                    foreach (JProperty attr in oJOrigemAtributosEspecificos.Children())
                    {
                        // Any non-empty origin value overwrites the destination: origin {Cpf:""}
                        // with destination {Cpf:"1"} keeps "1", while origin {Cpf:"2"} gives "2".
                        // A JSON null also converts to an empty string and is skipped.
                        if (!string.IsNullOrEmpty(attr.Value?.ToString()))
                        {
                            oJDestinoAtributosEspecificos[attr.Name] = attr.Value;
                            foiAlterado = true;
                        }
                    }
                    foreach (AtributoModelo atributoInterno in AtributoHelper.GetAtributosPadraoEntidade())
                    {
                        // Only presence is tested here, so an empty string in an origin standard
                        // attribute still overwrites the destination.
                        if (oJOrigemAtributosPadrao[atributoInterno.Nome] != null)
                        {
                            oJDestinoAtributosPadrao[atributoInterno.Nome] = oJOrigemAtributosPadrao[atributoInterno.Nome];
                            foiAlterado = true;
                        }
                    }
                    if (foiAlterado)
                    {
                        setParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                        setParam.ValorAtributo = usuario?.UsuarioID.ToString();
                        AtributoHelper.SetValorAtributoBancoTemporario(oJDestino, setParam);
                        setParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                        setParam.ValorAtributo = DateTime.Now.ToString();
                        AtributoHelper.SetValorAtributoBancoTemporario(oJDestino, setParam);
                        getParam.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoDestino);
                        getParam.NomeObjeto = ligacaoDestino.LigacaoModelo.Nome;
                        AtributoHelper.SetHashDiscriminadoresBancoTemporario(oJDestino, getParam);
                        ligacaoOrigem.SetJAtributos(oJDestino);
                        // The origin takes the destination's temporary-database id and IdBanco
                        // before saving, so the save targets the destination record.
                        ObjetoHelper.SetIdBancoTemporario(ligacaoOrigem, banco, ObjetoHelper.GetIdBancoTemporario(ligacaoDestino, banco.GuidBanco));
                        ligacaoOrigem.IdBanco = ligacaoDestino.IdBanco;
                        AlterarLigacao(ligacaoOrigem, usuario, banco, helper);
                        return true;
                    }
                    return false;
                case OpcoesCheckin.checkinSubstituir:
                case OpcoesCheckin.bancoSubstituir:
                    // Iterates the origin model's attribute list rather than the origin JSON keys,
                    // so a model attribute absent from the origin is written as null, clearing it.
                    // For example, with model {Nome, Cpf} and an origin holding only Nome, the
                    // destination's Cpf becomes null.
                    foreach (AtributoModelo atributo in ligacaoOrigem.LigacaoModelo.Atributos)
                    {
                        setParam.AtributoModelo = atributo;
                        if (oJOrigemAtributosEspecificos[atributo.Nome] == null)
                        {
                            setParam.ValorAtributo = null;
                        }
                        else
                        {
                            getParam.AtributoModelo = atributo;
                            // The value is read unmasked and as a string, then stored through the
                            // set helper without a custom mask or hash.
                            setParam.ValorAtributo = AtributoHelper.GetValorAtributoBancoTemporario(oJOrigem, getParam).ToString();
                        }
                        AtributoHelper.SetValorAtributoBancoTemporario(oJDestino, setParam);
                    }
                    foreach (AtributoModelo atributoInterno in AtributoHelper.GetAtributosPadraoEntidade())
                    {
                        setParam.AtributoModelo = atributoInterno;
                        // This looks the standard attribute up among the origin's standard
                        // attributes and reads the value from the origin.
                        if (oJOrigemAtributosPadrao[atributoInterno.Nome] == null)
                        {
                            setParam.ValorAtributo = null;
                        }
                        else
                        {
                            getParam.AtributoModelo = atributoInterno;
                            setParam.ValorAtributo = AtributoHelper.GetValorAtributoBancoTemporario(oJOrigem, getParam)?.ToString();
                        }
                        AtributoHelper.SetValorAtributoBancoTemporario(oJDestino, setParam);
                    }
                    // Stamping after the standard-attribute loop overrides any UsuarioIdAlteracao
                    // or DataAlteracao value copied from the origin.
                    setParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
                    setParam.ValorAtributo = usuario?.UsuarioID.ToString();
                    AtributoHelper.SetValorAtributoBancoTemporario(oJDestino, setParam);
                    setParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
                    setParam.ValorAtributo = DateTime.Now.ToString();
                    AtributoHelper.SetValorAtributoBancoTemporario(oJDestino, setParam);
                    getParam.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacaoDestino);
                    getParam.NomeObjeto = ligacaoDestino.LigacaoModelo.Nome;
                    AtributoHelper.SetHashDiscriminadoresBancoTemporario(oJDestino, getParam);
                    ligacaoOrigem.SetJAtributos(oJDestino);
                    ObjetoHelper.SetIdBancoTemporario(ligacaoOrigem, banco, ObjetoHelper.GetIdBancoTemporario(ligacaoDestino, banco.GuidBanco));
                    ligacaoOrigem.IdBanco = ligacaoDestino.IdBanco;
                    AlterarLigacao(ligacaoOrigem, usuario, banco, helper);
                    // Replace always persists and reports true, even when every value was already
                    // equal.
                    return true;
            }
            // Reached only for options other than the six handled above; nothing is changed.
            return false;
        }

        /// <summary>
        /// Deletes each link's face photos and then its row, through a helper and DAL opened here
        /// on the bank's path rather than a caller's helper. guidBanco is passed to the DAL as
        /// given, separately from banco.
        /// </summary>
        public static void ExcluirLigacao(List<Ligacao> ligacoes, string guidBanco, Usuario usuario, BancoTemporario banco)
        {
            DBHelper helper = new DBHelper(new Conexao() { Tipo = BancoDeDados.MySQL, Servidor = banco.Path });
            using (BancoTemporarioDAL dao = new BancoTemporarioDAL(helper))
            {
                foreach (var ligacao in ligacoes)
                {
                    // Only attributes typed as identification photos have stored faces to remove.
                    foreach (AtributoModelo atributo in ligacao.LigacaoModelo.Atributos.Where(x => x.Tipo == TipoDeDado.FotoIdentificacao))
                    {
                        if (atributo != null)
                        {
                            ExcluirFotofaceLigacao(ligacao, atributo.Nome, helper, banco);
                        }
                    }
                    // Runs after the photo deletions, so the link's attribute values are still
                    // available while its photos are removed.
                    dao.ExcluirLigacao(ligacao, guidBanco);
                }
            }
        }
    }
}
