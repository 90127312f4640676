/*
 * Reads, writes, formats and deletes typed attribute values held in a JSON attribute document with
 * two sections, "AtributosPadrao" and "AtributosEspecificos", picking the section from each
 * model's Padrao flag. Writes parse an incoming string by TipoDeDado and store a normalized form.
 * For discriminator attributes, a write can also rebuild a "Hash" string by reading every
 * discriminator back through a getter. A parallel "BancoTemporario" getter and setter turn dates
 * into tick counts and yes/no into 1/0, and back again. The entity and link overloads take the
 * JObject out, delegate to the JObject overload and store it back, while standard attribute models
 * are loaded from JSON files in the application's Json folder on each call.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Holds no state of its own; it works only on the JObjects and parameter objects passed in,
    /// and several methods change those parameter objects in place.
    /// </summary>
    public static class AtributoHelper
    {
        /// <summary>
        /// Returns the "Origem" entry of the standard section as text, or null when that entry is
        /// absent; the "AtributosPadrao" section itself must exist, or the indexer chain throws.
        /// </summary>
        public static string GetFonte(JObject jAtributos)
        {
            return jAtributos["AtributosPadrao"]["Origem"]?.ToString();
        }

        /// <summary>
        /// Reads one attribute and returns either a typed value (DateTime, decimal, int, long,
        /// bool, Arquivo, FotoFace, Digital) or a string, depending on RetornarComoString,
        /// optionally passed through AplicarMascara. Hidden attributes yield null; missing or empty
        /// ones yield "" in string mode and null otherwise. SetHashDiscriminadores depends on that
        /// difference, because in string mode an absent discriminator comes back as "" and still
        /// takes a slot in the hash.
        /// </summary>
        public static object GetValorAtributo(JObject jAtributos, AtributoHelperGetParametros parametros)
        {
            // Visibility is checked before any lookup, so a non-visible attribute is never read
            // even when the JSON holds a value for it.
            if (!parametros.AtributoModelo.Visivel)
            {
                return null;
            }

            // The section key comes from the model, so the same Nome can exist separately in both
            // sections.
            string atributos = parametros.AtributoModelo.Padrao ? "AtributosPadrao" : "AtributosEspecificos";

            // A token that is present but renders as an empty string counts the same as an absent
            // one.
            if (jAtributos[atributos][parametros.AtributoModelo.Nome] == null || string.IsNullOrEmpty(jAtributos[atributos][parametros.AtributoModelo.Nome]?.ToString()))
            {
                // Second try with the all-lowercase name, for documents whose keys were stored in
                // lowercase.
                if (jAtributos[atributos][parametros.AtributoModelo.Nome.ToLower()] == null || string.IsNullOrEmpty(jAtributos[atributos][parametros.AtributoModelo.Nome.ToLower()]?.ToString()))
                {
                    return parametros.RetornarComoString ? "" : null;
                }
                else
                {
                    // This renames the caller's AtributoModelo in place, so every later read
                    // through the same model, in this switch and after this call returns, uses the
                    // lowercase key. Example: a model named "CPF" that finds only "cpf" is left
                    // named "cpf".
                    parametros.AtributoModelo.SetNome(parametros.AtributoModelo.Nome.ToLower());
                }
            }
            // Each case reads the token with Value<T> for the declared type; a stored token that
            // cannot convert to that type makes the read throw instead of falling back to a
            // string.
            switch (parametros.AtributoModelo.Tipo)
            {
                // Text-like types come back as the raw string, masked only when AplicarMascara is
                // set; there is no separate string form to choose because the value is already
                // text.
                case TipoDeDado.Pasta:
                case TipoDeDado.Lista:
                case TipoDeDado.Memorando:
                case TipoDeDado.Texto:
                    var texto = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<string>();
                    if (parametros.AplicarMascara)
                    {
                        return AplicarMascara(parametros.AtributoModelo.Tipo, texto, parametros.AtributoModelo.Mascara);
                    }
                    return texto;

                case TipoDeDado.Data:
                    // The date goes to AplicarMascara as a current-culture string, and
                    // AplicarMascara parses it back with the same culture before applying the mask
                    // pattern.
                    var data = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<DateTime>();
                    if (parametros.AplicarMascara)
                    {
                        return AplicarMascara(parametros.AtributoModelo.Tipo, data.ToString(CultureInfo.CurrentCulture), parametros.AtributoModelo.Mascara);
                    }
                    // Unmasked string mode uses the short date pattern, so any time part stored
                    // with the date is dropped.
                    return parametros.RetornarComoString ? data.ToShortDateString() : data;

                case TipoDeDado.Hora:
                    var hora = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<DateTime>();
                    if (parametros.AplicarMascara)
                    {
                        return AplicarMascara(parametros.AtributoModelo.Tipo, hora.ToString(CultureInfo.CurrentCulture), parametros.AtributoModelo.Mascara);
                    }
                    // Unmasked string mode for a time uses the current culture's long time
                    // pattern.
                    return parametros.RetornarComoString ? hora.ToLongTimeString() : hora;

                case TipoDeDado.DataHora:
                    var dataHora = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<DateTime>();
                    if (parametros.AplicarMascara)
                    {
                        return AplicarMascara(parametros.AtributoModelo.Tipo, dataHora.ToString(CultureInfo.CurrentCulture), parametros.AtributoModelo.Mascara);
                    }
                    // DataHora in string mode uses the parameterless DateTime.ToString, that is,
                    // the current culture's general date and time pattern.
                    return parametros.RetornarComoString ? dataHora.ToString() : dataHora;

                case TipoDeDado.NumeroDecimal:
                case TipoDeDado.Valor:
                    // Decimal and Valor are read as decimal here, although the setters store them
                    // as JSON doubles; the string form follows the current culture's decimal
                    // separator.
                    var numeroDecimal = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<decimal>();
                    if (parametros.AplicarMascara)
                    {
                        return AplicarMascara(parametros.AtributoModelo.Tipo, numeroDecimal.ToString(), parametros.AtributoModelo.Mascara);
                    }
                    return parametros.RetornarComoString ? numeroDecimal.ToString() : numeroDecimal;

                case TipoDeDado.NumeroInteiro:
                    var numeroInteiro = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<int>();
                    if (parametros.AplicarMascara)
                    {
                        return AplicarMascara(parametros.AtributoModelo.Tipo, numeroInteiro.ToString(), parametros.AtributoModelo.Mascara);
                    }
                    return parametros.RetornarComoString ? numeroInteiro.ToString() : numeroInteiro;

                case TipoDeDado.NumeroLongo:
                    var numeroLongo = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<long>();
                    if (parametros.AplicarMascara)
                    {
                        return AplicarMascara(parametros.AtributoModelo.Tipo, numeroLongo.ToString(), parametros.AtributoModelo.Mascara);
                    }
                    return parametros.RetornarComoString ? numeroLongo.ToString() : numeroLongo;

                case TipoDeDado.SimNao:
                    var simNao = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<bool>();
                    // For yes/no an empty mask is checked here, so without a mask the value falls
                    // through to the plain true/false result.
                    if (parametros.AplicarMascara && !string.IsNullOrEmpty(parametros.AtributoModelo.Mascara))
                    {
                        return AplicarMascara(parametros.AtributoModelo.Tipo, simNao.ToString(), parametros.AtributoModelo.Mascara);
                    }
                    return parametros.RetornarComoString ? simNao.ToString() : simNao;

                case TipoDeDado.Arquivo:
                    // Attachment-like types are stored as nested JSON objects; string mode returns
                    // that JSON text, otherwise a new object is filled from it through
                    // FromJObject.
                    var jArquivo = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<JObject>();
                    if (parametros.RetornarComoString)
                    {
                        return jArquivo.ToString();
                    }
                    else
                    {
                        Arquivo arq = new Arquivo();
                        arq.FromJObject(jArquivo);
                        return arq;
                    }
                case TipoDeDado.FotoIdentificacao:
                    var jFotoFace = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<JObject>();
                    if (parametros.RetornarComoString)
                    {
                        return jFotoFace.ToString();
                    }
                    else
                    {
                        FotoFace arq = new FotoFace();
                        arq.FromJObject(jFotoFace);
                        return arq;
                    }
                case TipoDeDado.Digital:
                    var jDigital = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<JObject>();
                    if (parametros.RetornarComoString)
                    {
                        return jDigital.ToString();
                    }
                    else
                    {
                        Digital arq = new Digital();
                        arq.FromJObject(jDigital);
                        return arq;
                    }
                // Any other type, such as Hiperlink or ListaPadrao, is returned as its stored
                // string with no masking.
                default:
                    return jAtributos[atributos][parametros.AtributoModelo.Nome].Value<string>();
            }
        }

        /// <summary>
        /// Getter variant that returns primitive forms: dates as DateTime tick counts, decimals as
        /// double, yes/no as 1 or 0. SetHashDiscriminadoresBancoTemporario reads through it, and
        /// SetValorAtributoBancoTemporario accepts these same forms back as strings. It has no
        /// lowercase-name fallback, and for hidden, missing or empty attributes it returns null,
        /// never "".
        /// </summary>
        public static object GetValorAtributoBancoTemporario(JObject jAtributos, AtributoHelperGetParametros parametros)
        {
            string atributos = parametros.AtributoModelo.Padrao ? "AtributosPadrao" : "AtributosEspecificos";

            if (!parametros.AtributoModelo.Visivel)
            {
                return null;
            }

            if (jAtributos[atributos][parametros.AtributoModelo.Nome] == null || string.IsNullOrEmpty(jAtributos[atributos][parametros.AtributoModelo.Nome]?.ToString()))
            {
                return null;
            }

            switch (parametros.AtributoModelo.Tipo)
            {
                case TipoDeDado.Pasta:
                case TipoDeDado.Texto:
                case TipoDeDado.Memorando:
                case TipoDeDado.Hiperlink:
                case TipoDeDado.Lista:
                case TipoDeDado.ListaPadrao:
                    return jAtributos[atributos][parametros.AtributoModelo.Nome].Value<string>();

                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                case TipoDeDado.DataHora:
                    // All three date kinds collapse to ticks, so both the date and the time of day
                    // are kept whatever the declared type.
                    return jAtributos[atributos][parametros.AtributoModelo.Nome].Value<DateTime>().Ticks;

                case TipoDeDado.NumeroDecimal:
                case TipoDeDado.Valor:
                    // Decimal and Valor come back as double here, not as decimal as in
                    // GetValorAtributo.
                    return jAtributos[atributos][parametros.AtributoModelo.Nome].Value<double>();

                case TipoDeDado.NumeroLongo:
                    return jAtributos[atributos][parametros.AtributoModelo.Nome].Value<long>();

                case TipoDeDado.NumeroInteiro:
                case TipoDeDado.Arquivo:
                    return jAtributos[atributos][parametros.AtributoModelo.Nome].Value<int>();

                case TipoDeDado.FotoIdentificacao:
                    var jFotoFace = jAtributos[atributos][parametros.AtributoModelo.Nome].Value<JObject>();
                    if (parametros.RetornarComoString)
                    {
                        return jFotoFace.ToString();
                    }
                    else
                    {
                        FotoFace arq = new FotoFace();
                        arq.FromJObject(jFotoFace);
                        return arq;
                    }

                case TipoDeDado.SimNao:
                    // Yes/no becomes an int, 1 for true and 0 for false;
                    // SetValorAtributoBancoTemporario reads it back as true only when the number
                    // is exactly 1.
                    if (jAtributos[atributos][parametros.AtributoModelo.Nome].Value<bool>())
                    {
                        return 1;
                    }
                    else return 0;

                // Types with no case here, Digital among them, return null and are therefore left
                // out when the temporary-store hash is built.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes the entity's attribute JObject, applies the JObject overload to it and calls
        /// SetJAtributos only when that overload returns true. A false result (no model) means
        /// nothing was written, and conversion or length errors reach the caller as exceptions.
        /// </summary>
        public static bool SetValorAtributo(Entidade entidade, AtributoHelperSetParametros parametros)
        {
            try
            {
                var jAtributos = entidade.GetJAtributos();
                if (SetValorAtributo(jAtributos, parametros))
                {
                    entidade.SetJAtributos(jAtributos, true);
                    return true;
                }
                return false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same flow as the entity overload, applied to a link's attribute JObject.
        /// </summary>
        public static bool SetValorAtributo(Ligacao ligacao, AtributoHelperSetParametros parametros)
        {
            try
            {
                var jAtributos = ligacao.GetJAtributos();
                if (SetValorAtributo(jAtributos, parametros))
                {
                    ligacao.SetJAtributos(jAtributos, true);
                    return true;
                }
                return false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Parses parametros.ValorAtributo by the model type and writes the normalized value into
        /// the right section, throwing a localized Exception when the text cannot be converted or
        /// is too long. It returns false only when no model is given. A null or empty value returns
        /// true without writing, so the value already stored stays in place. After a write to a
        /// specific-section discriminator with GerarHash set, the document's "Hash" is recomputed.
        /// </summary>
        public static bool SetValorAtributo(JObject jAtributos, AtributoHelperSetParametros parametros)
        {
            if (parametros.AtributoModelo == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(parametros.ValorAtributo))
            {
                return true;
            }

            string atributos = parametros.AtributoModelo.Padrao ? "AtributosPadrao" : "AtributosEspecificos";

            switch (parametros.AtributoModelo.Tipo)
            {
                // Without a custom mask the date is parsed in the current culture; with one, it
                // must match the mask exactly under the invariant culture. Either way it is stored
                // as invariant "MM/dd/yyyy" text, which drops any time part.
                case TipoDeDado.Data:
                    DateTime data;
                    if (string.IsNullOrEmpty(parametros.MascaraCustomizada))
                    {
                        if (DateTime.TryParse(parametros.ValorAtributo, CultureInfo.CurrentCulture, DateTimeStyles.None, out data))
                        {
                            jAtributos[atributos][parametros.AtributoModelo.Nome] = data.ToString(@"MM/dd/yyyy", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Data")));
                        }
                    }
                    else
                    {
                        if (DateTime.TryParseExact(parametros.ValorAtributo, parametros.MascaraCustomizada, CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
                        {
                            jAtributos[atributos][parametros.AtributoModelo.Nome] = data.ToString(@"MM/dd/yyyy", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(parametros.MascaraCustomizada))
                            {
                                throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Data")));
                            }
                            else
                            {
                                throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, $"({parametros.MascaraCustomizada })"));
                            }
                        }
                    }
                    break;

                // Times are stored with ToLongTimeString, so the stored text follows the culture
                // of the machine doing the write. The exact-parse path here uses the current
                // culture, while Data and DataHora use the invariant culture for custom masks.
                case TipoDeDado.Hora:
                    DateTime hora;
                    if (string.IsNullOrEmpty(parametros.MascaraCustomizada))
                    {
                        if (DateTime.TryParse(parametros.ValorAtributo, CultureInfo.CurrentCulture, DateTimeStyles.None, out hora))
                        {
                            jAtributos[atributos][parametros.AtributoModelo.Nome] = hora.ToLongTimeString();
                        }
                        else
                        {
                            throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Hora")));
                        }
                    }
                    else
                    {
                        if (DateTime.TryParseExact(parametros.ValorAtributo, parametros.MascaraCustomizada, CultureInfo.CurrentCulture, DateTimeStyles.None, out hora))
                        {
                            jAtributos[atributos][parametros.AtributoModelo.Nome] = hora.ToLongTimeString();
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(parametros.MascaraCustomizada))
                            {
                                throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Hora")));
                            }
                            else
                            {
                                throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, $"({parametros.MascaraCustomizada })"));
                            }
                        }
                    }
                    break;


                // Date-times are stored through the invariant culture's general pattern, which
                // keeps date and time in a culture-independent text form.
                case TipoDeDado.DataHora:
                    DateTime dataHora;
                    if (string.IsNullOrEmpty(parametros.MascaraCustomizada))
                    {
                        if (DateTime.TryParse(parametros.ValorAtributo, CultureInfo.CurrentCulture, DateTimeStyles.None, out dataHora))
                        {
                            jAtributos[atributos][parametros.AtributoModelo.Nome] = dataHora.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Data_Hora")));
                        }
                    }
                    else
                    {
                        if (DateTime.TryParseExact(parametros.ValorAtributo, parametros.MascaraCustomizada, CultureInfo.InvariantCulture, DateTimeStyles.None, out dataHora))
                        {
                            jAtributos[atributos][parametros.AtributoModelo.Nome] = dataHora.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(parametros.MascaraCustomizada))
                            {
                                throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Data_Hora")));
                            }
                            else
                            {
                                throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, $"({parametros.MascaraCustomizada })"));
                            }
                        }
                    }
                    break;

                case TipoDeDado.NumeroDecimal:
                case TipoDeDado.Valor:
                    // Decimal and Valor are parsed by double.TryParse in the current culture and
                    // stored as a JSON number; text that does not parse raises the localized
                    // conversion error.
                    double d;
                    if (double.TryParse(parametros.ValorAtributo, out d))
                    {
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = d;
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"valor_numerico")));
                    }
                    break;

                case TipoDeDado.NumeroInteiro:
                    int an;
                    // int.TryParse rejects anything outside the int range, so "3000000000" throws
                    // here, while the same text is accepted for NumeroLongo.
                    if (int.TryParse(parametros.ValorAtributo, out an))
                    {
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = an;
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"valor_numerico")));
                    }
                    break;

                case TipoDeDado.NumeroLongo:
                    long l;
                    if (long.TryParse(parametros.ValorAtributo, out l))
                    {
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = l;
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"valor_numerico")));
                    }
                    break;

                case TipoDeDado.SimNao:
                    bool b;
                    // bool.TryParse accepts only "true" or "false" in any letter case, so inputs
                    // such as "1" or "Sim" raise the conversion error.
                    if (bool.TryParse(parametros.ValorAtributo, out b))
                    {
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = b;
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Sim_Nao")));
                    }
                    break;

                case TipoDeDado.Texto:
                    // The length is compared with the model's Tamanho. Example: with Tamanho 10,
                    // an 11-character string throws and nothing is written; a Tamanho of 0 rejects
                    // every non-empty text.
                    if (parametros.ValorAtributo.Length > parametros.AtributoModelo.Tamanho)
                    {
                        throw new Exception(Lang.Message("O_valor_P0_ultrapassa_o_limite_de_caracteres_definido_no_modelo_Nome_do_campo_P1_Tamanho_máximo_P2",
                                                         parametros.ValorAtributo, parametros.AtributoModelo.NomeExibicao, parametros.AtributoModelo.Tamanho));
                    }
                    jAtributos[atributos][parametros.AtributoModelo.Nome] = parametros.ValorAtributo;
                    break;

                case TipoDeDado.Arquivo:
                    // The value must be JSON object text; JObject.Parse throws on anything else,
                    // and the parsed object replaces whatever was stored before.
                    var jarq = JObject.Parse(parametros.ValorAtributo);
                    jAtributos[atributos][parametros.AtributoModelo.Nome] = jarq;
                    break;

                case TipoDeDado.FotoIdentificacao:
                    var jfoto = JObject.Parse(parametros.ValorAtributo);
                    jAtributos[atributos][parametros.AtributoModelo.Nome] = jfoto;
                    break;

                case TipoDeDado.Digital:
                    var jdigital = JObject.Parse(parametros.ValorAtributo);
                    jAtributos[atributos][parametros.AtributoModelo.Nome] = jdigital;
                    break;

                // Other types, such as lists and hyperlinks, are stored as the raw string without
                // validation.
                default:
                    jAtributos[atributos][parametros.AtributoModelo.Nome] = parametros.ValorAtributo;
                    break;
            }

            // The hash is rebuilt only for specific-section discriminators; a standard attribute
            // never triggers it, even if flagged as a discriminator.
            if (parametros.GerarHash == true)
            {
                if (parametros.AtributoModelo.Padrao == false)
                {
                    if (parametros.AtributoModelo.Discriminador == true)
                    {
                        // SetHashDiscriminadores needs get-side parameters and reassigns their
                        // AtributoModelo for each discriminator, so a separate object is built
                        // from these set parameters; the caller's parametros.AtributoModelo is not
                        // touched.
                        var getParametros = new AtributoHelperGetParametros { AtributoModelo = parametros.AtributoModelo, AtributosDiscriminadores = parametros.AtributosDiscriminadores, AplicarMascara = false, RetornarComoString = true, NomeObjeto = parametros.NomeObjeto };
                        SetHashDiscriminadores(jAtributos, getParametros);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Setter for values in the forms produced by GetValorAtributoBancoTemporario: dates arrive
        /// as tick counts and yes/no as an integer. It writes them in much the same stored shapes
        /// as SetValorAtributo. Custom masks are ignored, and Arquivo and Digital have no
        /// JSON-parsing case here.
        /// </summary>
        public static bool SetValorAtributoBancoTemporario(JObject jAtributos, AtributoHelperSetParametros parametros)
        {
            if (parametros.AtributoModelo == null)
            {
                return false;
            }

            string atributos = parametros.AtributoModelo.Padrao ? "AtributosPadrao" : "AtributosEspecificos";

            if (string.IsNullOrEmpty(parametros.ValorAtributo))
            {
                return true;
            }

            switch (parametros.AtributoModelo.Tipo)
            {
                case TipoDeDado.Data:
                    DateTime data;
                    // The tick count is parsed as double and turned into long with
                    // Convert.ToInt64, which rounds to the nearest integer. The DateTime is then
                    // stored in the same "MM/dd/yyyy" form as the normal setter, dropping the time
                    // part.
                    if (double.TryParse(parametros.ValorAtributo, out double ticksData))
                    {
                        data = new DateTime(Convert.ToInt64(ticksData));
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = data.ToString(@"MM/dd/yyyy", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Data")));
                    }
                    break;

                case TipoDeDado.Hora:
                    DateTime hora;
                    if (double.TryParse(parametros.ValorAtributo, out double ticksHora))
                    {
                        hora = new DateTime(Convert.ToInt64(ticksHora));
                        // Times rebuilt from ticks are stored with the short time pattern, whereas
                        // SetValorAtributo stores times with the long pattern.
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = hora.ToShortTimeString();
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Hora")));
                    }
                    break;

                case TipoDeDado.DataHora:
                    DateTime dataHora;
                    if (double.TryParse(parametros.ValorAtributo, out double ticksDataHora))
                    {
                        dataHora = new DateTime(Convert.ToInt64(ticksDataHora));
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = dataHora.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Data_Hora")));
                    }
                    break;

                case TipoDeDado.NumeroDecimal:
                case TipoDeDado.Valor:
                    if (double.TryParse(parametros.ValorAtributo, out double d))
                    {
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = d;
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"valor_numerico")));
                    }
                    break;

                case TipoDeDado.NumeroInteiro:
                    if (int.TryParse(parametros.ValorAtributo, out int i))
                    {
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = i;
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"valor_numerico")));
                    }
                    break;

                case TipoDeDado.NumeroLongo:
                    if (long.TryParse(parametros.ValorAtributo, out long l))
                    {
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = l;
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"valor_numerico")));
                    }
                    break;

                case TipoDeDado.SimNao:
                    // Any integer other than 1, including 0, 2 or -1, becomes false; text that is
                    // not an integer throws.
                    if (int.TryParse(parametros.ValorAtributo, out int x))
                    {
                        bool b = x == 1;
                        jAtributos[atributos][parametros.AtributoModelo.Nome] = b;
                    }
                    else
                    {
                        throw new Exception(Lang.Message("Falha_ao_converter_o_valor_P0_no_formato_P1", parametros.ValorAtributo, Lang.Label(@"Sim_Nao")));
                    }
                    break;

                case TipoDeDado.Texto:
                    if (parametros.ValorAtributo.Length > parametros.AtributoModelo.Tamanho)
                    {
                        throw new Exception(Lang.Message("O_valor_P0_ultrapassa_o_limite_de_caracteres_definido_no_modelo_Nome_do_campo_P1_Tamanho_máximo_P2",
                                                         parametros.ValorAtributo, parametros.AtributoModelo.NomeExibicao, parametros.AtributoModelo.Tamanho));
                    }
                    jAtributos[atributos][parametros.AtributoModelo.Nome] = parametros.ValorAtributo;
                    break;

                // Only FotoIdentificacao is parsed as JSON here; Arquivo and Digital go to the
                // default case and are stored as plain strings.
                case TipoDeDado.FotoIdentificacao:
                    var j = JObject.Parse(parametros.ValorAtributo);
                    jAtributos[atributos][parametros.AtributoModelo.Nome] = j;
                    break;

                default:
                    jAtributos[atributos][parametros.AtributoModelo.Nome] = parametros.ValorAtributo;
                    break;
            }

            // The hash step calls SetHashDiscriminadores, so discriminators are read back through
            // the normal getter, not GetValorAtributoBancoTemporario.
            if (parametros.GerarHash == true)
            {
                if (parametros.AtributoModelo.Padrao == false)
                {
                    if (parametros.AtributoModelo.Discriminador == true)
                    {
                        var getParametros = new AtributoHelperGetParametros { AtributoModelo = parametros.AtributoModelo, AtributosDiscriminadores = parametros.AtributosDiscriminadores, AplicarMascara = false, RetornarComoString = true, NomeObjeto = parametros.NomeObjeto };
                        SetHashDiscriminadores(jAtributos, getParametros);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the whole property, name and value, through the token's parent JProperty;
        /// nothing happens if the name is absent. The section must exist, and the lookup uses the
        /// exact Nome with no lowercase fallback.
        /// </summary>
        public static void ExcluirAtributo(JObject jAtributos, AtributoHelperSetParametros parametros)
        {
            if (parametros.AtributoModelo.Padrao)
            {
                if (jAtributos["AtributosPadrao"][parametros.AtributoModelo.Nome] != null)
                {
                    jAtributos["AtributosPadrao"][parametros.AtributoModelo.Nome].Parent.Remove();
                }
            }
            else
            {
                if (jAtributos["AtributosEspecificos"][parametros.AtributoModelo.Nome] != null)
                {
                    jAtributos["AtributosEspecificos"][parametros.AtributoModelo.Nome].Parent.Remove();
                }
            }
        }

        /// <summary>
        /// Builds "Hash" as NomeObjeto followed by each discriminator's string value, all joined by
        /// ';'. It forces unmasked string mode and sets parametrosGet.AtributoModelo to each
        /// discriminator in turn, so the caller's object ends up holding the last one. Example:
        /// NomeObjeto "Veiculo" with values "ABC123" and "Azul" gives "Veiculo;ABC123;Azul".
        /// </summary>
        public static void SetHashDiscriminadores(JObject jAtributos, AtributoHelperGetParametros parametrosGet)
        {
            parametrosGet.AplicarMascara = false;
            parametrosGet.RetornarComoString = true;
            if (parametrosGet.AtributosDiscriminadores.Any())
            {
                var hashDiscriminadores = new List<string>();
                foreach (var atributoDiscriminador in parametrosGet.AtributosDiscriminadores)
                {
                    parametrosGet.AtributoModelo = atributoDiscriminador;
                    // Hidden discriminators return null and are skipped, but a visible missing one
                    // returns "" in string mode and becomes an empty segment, as in
                    // "Veiculo;ABC123;". GetValorAtributo runs twice here, and the first call may
                    // already have lowercased the model's name.
                    if (GetValorAtributo(jAtributos, parametrosGet) != null)
                    {
                        hashDiscriminadores.Add(GetValorAtributo(jAtributos, parametrosGet).ToString());
                    }
                }
                // The hash is "" both when there are no discriminators and when every one of them
                // is hidden.
                if (hashDiscriminadores.Any())
                {
                    jAtributos["Hash"] = $"{parametrosGet.NomeObjeto};{string.Join(';', hashDiscriminadores)}";
                }
                else
                {
                    jAtributos["Hash"] = "";
                }
            }
            else
            {
                jAtributos["Hash"] = "";
            }
        }

        /// <summary>
        /// Builds get parameters from the object, recomputes the hash on its attribute JObject and
        /// writes that JObject back with SetJAtributos.
        /// </summary>
        public static void SetHashDiscriminadores(Objeto objeto)
        {
            var getParametros = new AtributoHelperGetParametros(objeto);
            var jAtributos = objeto.GetJAtributos();
            SetHashDiscriminadores(jAtributos, getParametros);
            objeto.SetJAtributos(jAtributos, true);
        }

        /// <summary>
        /// Same idea as SetHashDiscriminadores, but reads through GetValorAtributoBancoTemporario,
        /// so dates appear as tick counts and yes/no as 1 or 0. NomeObjeto is always the first
        /// segment, so when no discriminator has a value the hash is just the object name. Missing
        /// values are skipped rather than kept as empty segments.
        /// </summary>
        public static void SetHashDiscriminadoresBancoTemporario(JObject jAtributos, AtributoHelperGetParametros parametros)
        {
            parametros.AplicarMascara = false;
            parametros.RetornarComoString = true;
            if (parametros.AtributosDiscriminadores.Count == 0)
            {
                jAtributos["Hash"] = string.Empty;
            }
            else
            {
                var hashDiscriminadores = new CommaDelimitedStringCollection();
                hashDiscriminadores.Add(parametros.NomeObjeto);
                foreach (var atributoDiscriminador in parametros.AtributosDiscriminadores)
                {
                    parametros.AtributoModelo = atributoDiscriminador;
                    var valor = GetValorAtributoBancoTemporario(jAtributos, parametros);
                    if (valor != null)
                    {
                        hashDiscriminadores.Add(valor.ToString());
                    }
                }
                // The collection renders its items separated by commas, and every comma in that
                // text, including any inside a value, is then turned into ';'.
                jAtributos["Hash"] = hashDiscriminadores.ToString().Replace(',', ';');
            }
        }
        /// <summary>
        /// Builds get parameters from the object, runs SetHashDiscriminadores on its attribute
        /// JObject and writes that JObject back with SetJAtributos.
        /// </summary>
        public static void SetHashDiscriminadoresBancoTemporario(Objeto objeto)
        {
            var getParametros = new AtributoHelperGetParametros(objeto);
            var jAtributos = objeto.GetJAtributos();
            SetHashDiscriminadores(jAtributos, getParametros);
            objeto.SetJAtributos(jAtributos, true);
        }

        /// <summary>
        /// Exact, case-sensitive match on Nome; returns null when no model matches, and the first
        /// one when names repeat.
        /// </summary>
        public static AtributoModelo GetAtributoPadrao(List<AtributoModelo> atributosPadrao, string nomeAtributo)
        {
            return atributosPadrao.FirstOrDefault(atr => atr.Nome == nomeAtributo);
        }

        /// <summary>
        /// Formats an already-converted string value for display. The input comes back unchanged
        /// when the mask or value is empty, when a date or yes/no value fails to parse, and for any
        /// type without a case here.
        /// </summary>
        public static string AplicarMascara(TipoDeDado tipo, string valor, string mascara)
        {
            if (!string.IsNullOrEmpty(mascara) && !string.IsNullOrEmpty(valor))
            {
                string temp = string.Empty; //Utilizado na formatação para colocar valores em ordem inversa

                switch (tipo)
                {
                    case TipoDeDado.Data:
                    case TipoDeDado.Hora:
                    case TipoDeDado.DataHora:
                        if (DateTime.TryParse(valor, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime d))
                        {
                            // Because the test is IndexOf > 0, a mask that starts with "AM/PM"
                            // takes the plain path. Otherwise H becomes h and the suffix is added
                            // by hand from the hour. Example: 14:30 with mask "HH:mmAM/PM" becomes
                            // pattern "hh:mm", giving "02:30", and then " PM" is appended, giving
                            // "02:30 PM".
                            if (mascara.IndexOf("AM/PM") > 0)
                            {
                                mascara = mascara.Replace('H', 'h');
                                mascara = mascara.Replace("AM/PM", "");
                                if (d.Hour < 12)
                                {
                                    return d.ToString(mascara, CultureInfo.CurrentCulture) + " AM";
                                }
                                else
                                {
                                    return d.ToString(mascara, CultureInfo.CurrentCulture) + " PM";
                                }
                            }
                            else
                            {
                                return d.ToString(mascara, CultureInfo.CurrentCulture);
                            }
                        }
                        else
                        {
                            return valor;
                        }

                    case TipoDeDado.SimNao:
                        // The mask holds two labels separated by '/', and the part after the slash
                        // is used for false. Example: mask "Sim/Nao" with value "False" gives
                        // "Nao".
                        if (bool.TryParse(valor, out bool bv))
                        {
                            if (!bv)
                            {
                                return mascara.Substring(mascara.IndexOf('/') + 1);
                            }
                            return mascara.Substring(0, mascara.IndexOf('/') - 1);
                        }
                        return valor;

                    case TipoDeDado.Texto:
                        // The mask is applied right to left. Both strings are reversed, every
                        // non-'#' mask character is inserted at its index in the reversed value,
                        // and the result is reversed back. Example: value "12345" with mask
                        // "###-##" gives reversed mask "##-###" and reversed value "54321";
                        // inserting '-' at index 2 gives "54-321", which reverses to "123-45".
                        char[] chrReverseMascara = mascara.Reverse().ToArray();
                        temp = new string(valor.Reverse().ToArray());
                        for (int i = 0; i < chrReverseMascara.Count(); i++)
                        {
                            // The i <= temp.Length guard keeps Insert within bounds once the value
                            // is shorter than the mask.
                            if (chrReverseMascara[i] != '#' && i <= temp.Length)
                            {
                                temp = temp.Insert(i, chrReverseMascara[i].ToString()); //Inseri metacaracteres diferentes de '#' na string que está ao contrário
                            }
                        }
                        return new string(temp.Reverse().ToArray()); //Invertemos a string de volta e retornamos formatada

                    case TipoDeDado.NumeroDecimal:
                    case TipoDeDado.Valor:
                        // The number is parsed with double.Parse in the current culture and
                        // formatted with the mask as a .NET numeric format string; text that does
                        // not parse throws here instead of being returned unchanged.
                        return double.Parse(valor).ToString(mascara, CultureInfo.CurrentCulture);
                }
            }
            return valor;
        }

        /// <summary>
        /// Reads "Json/Entidade.json" under the application base directory on every call, using the
        /// system default encoding; a missing file or invalid JSON throws.
        /// </summary>
        public static JObject GetJAtributosPadraoEntidade()
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Json", "Entidade.json"), System.Text.Encoding.Default));
        }

        /// <summary>
        /// Reads "Json/Ligacao.json" the same way as the entity file, on every call.
        /// </summary>
        public static JObject GetJAtributosPadraoLigacao()
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Json", "Ligacao.json"), System.Text.Encoding.Default));
        }

        /// <summary>
        /// Returns the standard entity models from the file's "AtributosPadrao" array. It filters
        /// only when somenteVisiveis is set: visible ones, or visible and editable ones when
        /// somenteEditaveis is also set. somenteEditaveis on its own returns every model.
        /// </summary>
        public static List<AtributoModelo> GetAtributosPadraoEntidade(bool somenteVisiveis = false, bool somenteEditaveis = false)
        {
            if (somenteVisiveis && !somenteEditaveis)
            {
                return DesserializarAtributos(JArray.Parse(GetJAtributosPadraoEntidade()["AtributosPadrao"].ToString())).Where(atr => atr.Visivel == true).ToList();
            }

            if (somenteVisiveis && somenteEditaveis)
            {
                return DesserializarAtributos(JArray.Parse(GetJAtributosPadraoEntidade()["AtributosPadrao"].ToString())).Where(atr => atr.Visivel == true && atr.Editavel == true).ToList();
            }

            return DesserializarAtributos(JArray.Parse(GetJAtributosPadraoEntidade()["AtributosPadrao"].ToString()));
        }

        /// <summary>
        /// Same selection rules as GetAtributosPadraoEntidade, applied to the link file.
        /// </summary>
        public static List<AtributoModelo> GetAtributosPadraoLigacao(bool somenteVisiveis = false, bool somenteEditaveis = false)
        {
            if (somenteVisiveis && !somenteEditaveis)
            {
                return DesserializarAtributos(JArray.Parse(GetJAtributosPadraoLigacao()["AtributosPadrao"].ToString())).Where(atr => atr.Visivel == true).ToList();
            }

            if (somenteVisiveis && somenteEditaveis)
            {
                return DesserializarAtributos(JArray.Parse(GetJAtributosPadraoLigacao()["AtributosPadrao"].ToString())).Where(atr => atr.Visivel == true && atr.Editavel == true).ToList();
            }

            return DesserializarAtributos(JArray.Parse(GetJAtributosPadraoLigacao()["AtributosPadrao"].ToString()));
        }

        /// <summary>
        /// Every array element must be a JObject, because the foreach casts each one; the output
        /// keeps the array order.
        /// </summary>
        public static List<AtributoModelo> DesserializarAtributos(JArray jAtributos)
        {
            var atributos = new List<AtributoModelo>();
            foreach (JObject ja in jAtributos)
            {
                atributos.Add(DesserializarAtributo(ja));
            }
            return atributos;
        }

        /// <summary>
        /// Nome, NomeExibicao, Tipo, Mascara and Descricao are required keys, since ToString on a
        /// missing token throws. Convert turns a missing numeric or boolean key into 0 or false,
        /// and the three keys read with ?. become null when absent.
        /// </summary>
        public static AtributoModelo DesserializarAtributo(JObject jAtributo)
        {
            var atributo = new AtributoModelo();
            atributo.SetNome(jAtributo["Nome"].ToString());
            atributo.NomeExibicao = jAtributo["NomeExibicao"].ToString();
            // Tipo is matched against the enum names ignoring case; a name that matches none
            // throws.
            atributo.Tipo = (TipoDeDado)Enum.Parse(typeof(TipoDeDado), jAtributo["Tipo"].ToString(), true);
            atributo.Tamanho = Convert.ToInt32(jAtributo["Tamanho"]);
            atributo.Mascara = jAtributo["Mascara"].ToString();
            atributo.Descricao = jAtributo["Descricao"].ToString();
            atributo.Visivel = Convert.ToBoolean(jAtributo["Visivel"]);
            atributo.Editavel = Convert.ToBoolean(jAtributo["Editavel"]);
            atributo.Discriminador = Convert.ToBoolean(jAtributo["Discriminador"]);
            atributo.Obrigatorio = Convert.ToBoolean(jAtributo["Obrigatorio"]);
            atributo.Indexado = Convert.ToBoolean(jAtributo["Indexado"]);
            atributo.ListaDeSelecao = jAtributo["ListaDeSelecao"]?.ToString();
            atributo.ValorPadrao = jAtributo["ValorPadrao"]?.ToString();
            atributo.TipoSemantico = jAtributo["TipoSemantico"]?.ToString();
            atributo.Padrao = Convert.ToBoolean(jAtributo["Padrao"]);

            // ImagemExibicao defaults to false when absent; when present it goes through the
            // (bool) conversion, which throws for tokens that do not convert to a boolean.
            if (jAtributo["ImagemExibicao"] != null)
            {
                atributo.ImagemExibicao = (bool)jAtributo["ImagemExibicao"];
            }
            else
            {
                atributo.ImagemExibicao = false;
            }
            return atributo;
        }

        /// <summary>
        /// Builds two lists for an entity or link. The first holds the model's attributes,
        /// optionally only searchable types, followed by the visible standard attributes. The
        /// second holds only the numeric model attributes. Anything that is not an Entidade is cast
        /// to Ligacao, so another Objeto subtype throws InvalidCastException.
        /// </summary>
        public static (List<AtributoModelo> listaAtributosModelo, List<AtributoModelo> listaAtributosComboBox) PreencherListaDeAtributosDoObjeto(Objeto objeto, bool somenteAtributosPesquisaveis = false)
        {
            var listaAtributosModelo = new List<AtributoModelo>();
            var listaAtributosComboBox = new List<AtributoModelo>();

            if (objeto is Entidade)
            {
                foreach (var a in ((Entidade)objeto).EntidadeModelo.Atributos)
                {
                    // With somenteAtributosPesquisaveis, FotoIdentificacao, Digital, Binario,
                    // Pasta and Identificador attributes are left out of both lists.
                    if (!somenteAtributosPesquisaveis || (a.Tipo != TipoDeDado.FotoIdentificacao && a.Tipo != TipoDeDado.Digital && a.Tipo != TipoDeDado.Binario && a.Tipo != TipoDeDado.Pasta && a.Tipo != TipoDeDado.Identificador))
                    {
                        listaAtributosModelo.Add(a);
                        switch (a.Tipo)
                        {
                            case TipoDeDado.NumeroDecimal:
                            case TipoDeDado.NumeroInteiro:
                            case TipoDeDado.NumeroLongo:
                            case TipoDeDado.Valor:
                                listaAtributosComboBox.Add(a);
                                break;

                            default:
                                break;
                        }
                    }
                }

                // Standard attributes are appended after the model's own, are not subject to the
                // searchable filter and never go into the combo-box list.
                foreach (var a in GetAtributosPadraoEntidade(true))
                {
                    listaAtributosModelo.Add(a);
                }
            }
            else
            {
                foreach (var a in ((Ligacao)objeto).LigacaoModelo.Atributos)
                {
                    if (!somenteAtributosPesquisaveis || (a.Tipo != TipoDeDado.FotoIdentificacao && a.Tipo != TipoDeDado.Digital && a.Tipo != TipoDeDado.Binario && a.Tipo != TipoDeDado.Pasta && a.Tipo != TipoDeDado.Identificador))
                    {
                        listaAtributosModelo.Add(a);
                        switch (a.Tipo)
                        {
                            case TipoDeDado.NumeroDecimal:
                            case TipoDeDado.NumeroInteiro:
                            case TipoDeDado.NumeroLongo:
                            case TipoDeDado.Valor:
                                listaAtributosComboBox.Add(a);
                                break;

                            default:
                                break;
                        }
                    }
                }

                foreach (var a in GetAtributosPadraoLigacao(true))
                {
                    listaAtributosModelo.Add(a);
                }
            }

            return (listaAtributosModelo, listaAtributosComboBox);
        }

        /// <summary>
        /// Reads every listed attribute through GetValorAtributo with one shared parameter object
        /// whose AtributoModelo is swapped for each attribute. Mask and string mode are whatever
        /// that object's defaults are, and results keep the order of listaAtributosModelo. Because
        /// GetValorAtributo may lowercase a model's name, models in the list can be renamed by this
        /// call.
        /// </summary>
        public static List<AtributoDesserializado> GetAtributosDesserializados(JObject jAtributos, List<AtributoModelo> listaAtributosModelo)
        {
            var listaAtributos = new List<AtributoDesserializado>();
            var getParametros = new AtributoHelperGetParametros();
            foreach (var atr in listaAtributosModelo)
            {
                getParametros.AtributoModelo = atr;
                listaAtributos.Add(new AtributoDesserializado { AtributoModelo = atr, Valor = GetValorAtributo(jAtributos, getParametros) });
            }
            return listaAtributos;
        }

        public static List<AtributoDesserializado> GetAtributosDesserializados(Entidade entidade, List<AtributoModelo> listaAtributosModelo)
        {
            return GetAtributosDesserializados(entidade.GetJAtributos(), listaAtributosModelo);
        }

        /// <summary>
        /// One entry per entity, in list order, each holding that entity's values for the same list
        /// of models.
        /// </summary>
        public static List<EntidadeAtributosDesserializados> GetAtributosDesserializados(List<Entidade> listaEntidades, List<AtributoModelo> listaAtributosModelo)
        {
            var listaAtributosPorEntidade = new List<EntidadeAtributosDesserializados>();
            foreach (Entidade entidade in listaEntidades)
            {
                listaAtributosPorEntidade.Add(new EntidadeAtributosDesserializados
                {
                    Entidade = entidade,
                    AtributosDesserializados = GetAtributosDesserializados(entidade, listaAtributosModelo)
                });
            }
            return listaAtributosPorEntidade;
        }

        public static List<AtributoDesserializado> GetAtributosDesserializados(Ligacao ligacao, List<AtributoModelo> listaAtributosModelo)
        {
            return GetAtributosDesserializados(ligacao.GetJAtributos(), listaAtributosModelo);
        }

        public static List<LigacaoAtributosDesserializados> GetAtributosDesserializados(List<Ligacao> listaLigacoes, List<AtributoModelo> listaAtributosModelo)
        {
            var listaAtributosPorLigacao = new List<LigacaoAtributosDesserializados>();
            foreach (Ligacao ligacao in listaLigacoes)
            {
                listaAtributosPorLigacao.Add(new LigacaoAtributosDesserializados
                {
                    Ligacao = ligacao,
                    AtributosDesserializados = GetAtributosDesserializados(ligacao, listaAtributosModelo)
                });
            }
            return listaAtributosPorLigacao;
        }

        /// <summary>
        /// Numeric attributes of the link's model (decimal, integer, long and Valor), ordered by
        /// display name.
        /// </summary>
        public static List<AtributoModelo> GetAtributosNumericos(Ligacao ligacao)
        {
            return ligacao.LigacaoModelo.Atributos.Where(atr => atr.Tipo == TipoDeDado.NumeroDecimal
                                                                || atr.Tipo == TipoDeDado.NumeroInteiro
                                                                || atr.Tipo == TipoDeDado.NumeroLongo
                                                                || atr.Tipo == TipoDeDado.Valor).OrderBy(atr => atr.NomeExibicao).ToList();
        }

        /// <summary>
        /// Groups the links by their model's display name and takes the numeric attributes of the
        /// first link in each group. The lists are merged with Union, which drops duplicates by the
        /// type's default equality, and the result is ordered by display name. An empty list takes
        /// the else branch and returns an empty list.
        /// </summary>
        public static List<AtributoModelo> GetAtributosNumericos(List<Ligacao> ligacoes)
        {
            var ligacoesPorTipo = ligacoes.GroupBy(lig => lig.LigacaoModelo.NomeExibicao);
            // With only one link type, that type's already ordered list is returned directly.
            if (ligacoesPorTipo.Count() == 1)
            {
                return GetAtributosNumericos(ligacoesPorTipo.First().First());
            }
            else
            {
                var atributosNumericos = new List<AtributoModelo>();
                foreach (var ligacaosMesmoTipo in ligacoesPorTipo)
                {
                    var atributosNumericosPorLigacaoTipo = GetAtributosNumericos(ligacaosMesmoTipo.First());
                    atributosNumericos = atributosNumericos.Union(atributosNumericosPorLigacaoTipo).ToList();
                }
                return atributosNumericos.OrderBy(atr => atr.NomeExibicao).ToList();
            }
        }
    }
}
