/*
 * Runs a single data-enrichment lookup against one of several external query services and feeds
 * the answer into result lists that the caller owns. PesquisaServico first checks that the app
 * configuration holds a credential for the chosen service. It then builds that service's wrapper
 * around the caller's selected-item flags and its entity and link lists. Next it branches on the
 * kind of item (nomeInterface) and on the field searched (nomeCampo), calls the wrapper's query
 * method, and hands the raw answer to one of the wrapper's Desserializar methods. The raw answer
 * text is kept in strLog and written to an audit entry after the branching. Errors come back as
 * messages appended to listadeErros or shown in a message box, and any exception is reduced to its
 * message in that same list.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using _solrezo.UTILS;
using System.Windows.Controls;
using GMap.NET;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net.Http;
using System.Net.Http.Headers;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Shared;
using System.Windows.Threading;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Forms;
using Syncfusion.UI.Xaml.Grid;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Has no fields, so each call depends only on its arguments and on the values read from App:
    /// the configured credentials, the logged-in user, the machine IP and the analysis server
    /// connection.
    /// </summary>
    public static class PesquisarEnriquecimentoDeDados
    {
        /// <summary>
        /// servico picks the provider. nomeInterface names the kind of selected item, such as
        /// "IPessoa", "IEmpresa" or "ITelefone", and nomeCampo and valorCampo give the field and
        /// the value searched. itensSelecionados and the two result lists are passed into the
        /// service wrappers, which receive them at construction. The method returns nothing:
        /// callers read its outcome from listadeErros, from the result lists and from the audit
        /// log.
        /// </summary>
        public static void PesquisaServico(ServicosED servico, string nomeInterface, string nomeCampo, string valorCampo, SelectedItemED itensSelecionados, List<CredencialED> credenciaisED, List<Entidade> entidadesResultadoConsulta, List<Ligacao> ligacoesResultadoConsulta, List<string> listadeErros)
        {
           
            // The credential is looked up in the app-wide configuration, not in the credenciaisED
            // argument. FirstOrDefault takes the first entry whose Servico matches, so a duplicate
            // entry for the same service is never used, and it gives null when none matches.
            var credencial = App.ConfiguracaoCaseboard.CredenciaisED.FirstOrDefault(crd => crd.Servico == servico);
            // Holds the raw text of whatever the service returned. It is built into the audit
            // entry after the switch, and it stays empty in every branch that does not assign it.
            var strLog = string.Empty;

            // This check runs before the try block, so a missing credential returns with one error
            // message and writes no audit entry.
            if (credencial == null)
            {
                // The message key takes the service as its single placeholder, so the text names
                // the service that has no configured key.
                listadeErros.Add($"{Lang.Message("Chave_p0_nao_encontrada", servico)}");
                return;
            }
            // The try covers both the service call and the audit logging, so a failure in either
            // one ends up as a message in listadeErros rather than escaping to the caller.
            try
            {
                // Each case builds its own wrapper and handles its own interface and field
                // combinations. A service value with no case here falls straight through to the
                // audit entry, with strLog still empty.
                switch (servico)
                {
                    #region case Assertiva
                    case ServicosED.Assertiva:
                        // This wrapper takes its credential from the credenciaisED argument,
                        // picking the first entry for this service, rather than from the
                        // configuration entry checked above. It also gets the selected-item flags
                        // and the caller's entity and link lists.
                        var autenticacaoAssertiva = new WebServiceAssertiva(credenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Assertiva), itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna um JObject com o resultado da consulta.
                        var resultadoConsultaAssertiva = new Newtonsoft.Json.Linq.JObject();

                        // The dispatch is two levels deep: first on the item kind, then on the
                        // field. Each unsupported combination either adds a localized message to
                        // listadeErros or shows a message box.
                        switch (nomeInterface)
                        {
                            //Consulta da Assertiva
                            case "IPessoa":
                                switch (nomeCampo)
                                {
                                    case "CPF":
                                        // The query type is passed as lowercase "cpf" with the
                                        // value unchanged and an empty third argument. The JObject
                                        // returned replaces the empty one created above before it
                                        // goes to the deserializer.
                                        resultadoConsultaAssertiva = autenticacaoAssertiva.Consultas("cpf", valorCampo, "");//consulta
                                        autenticacaoAssertiva.DesserializarPesquisaPessoaFisica(resultadoConsultaAssertiva, valorCampo);
                                        strLog = resultadoConsultaAssertiva.ToString();
                                        break;
                                    case "Nome":
                                        // Accents are removed only from the text sent to the
                                        // service. The deserializer still receives the original
                                        // valorCampo, so anything it records keeps the accents the
                                        // user typed.
                                        resultadoConsultaAssertiva = autenticacaoAssertiva.Consultas("Nome", StringHelper.RemoverAcentos(valorCampo), "");
                                        autenticacaoAssertiva.DesserializarPessoaFisicaPorNome(resultadoConsultaAssertiva, valorCampo);
                                        strLog = resultadoConsultaAssertiva.ToString();
                                        break;
                                    default:
                                        // This branch shows a message box directly instead of
                                        // adding to listadeErros. It does not go through the
                                        // Dispatcher the way the later branches of this method do.
                                        CbMessageBox.Show($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}", $"{Lang.Label("Enriquecimento_de_Dados")}");
                                        break;
                                }
                                // Ends the person branch. Control then leaves the inner switch on
                                // servico and reaches the audit entry.
                                break;
                            case "IEmpresa":
                                // Only the CNPJ field is accepted for companies here. Any other
                                // field adds the "not available" message, built with the field
                                // name.
                                if (nomeCampo == "CNPJ")
                                {
                                    resultadoConsultaAssertiva = autenticacaoAssertiva.Consultas("cnpj", valorCampo, "");//consulta
                                    // Unlike the other deserializers in this branch, the company
                                    // one receives only the response and not the searched value.
                                    autenticacaoAssertiva.DesserializarPesquisaPessoaJuridica(resultadoConsultaAssertiva);
                                    strLog = resultadoConsultaAssertiva.ToString();
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            case "IEmail":
                                // The email case accepts only the field named "Email". Both the
                                // query type and the value are passed through without changes.
                                if (nomeCampo == "Email")
                                {
                                    resultadoConsultaAssertiva = autenticacaoAssertiva.Consultas("Email", valorCampo, "");
                                    autenticacaoAssertiva.DesserializarPesquisaEmail(resultadoConsultaAssertiva, valorCampo);
                                    strLog = resultadoConsultaAssertiva.ToString();
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            case "ITelefone":
                                // Only the field "Número" runs a phone query. Any other field
                                // leaves this case without a query or a message, so only the audit
                                // entry follows.
                                if (nomeCampo == "Número")
                                {
                                    resultadoConsultaAssertiva = autenticacaoAssertiva.Consultas("Telefone", valorCampo, "");
                                    autenticacaoAssertiva.DesserializarPesquisaTelefone(resultadoConsultaAssertiva, valorCampo);
                                    strLog = resultadoConsultaAssertiva.ToString();
                                }
                                break;
                            case "IVeiculo":
                                // Placa and Chassi run the same two calls. The field name itself
                                // is the query type, so the wrapper receives "Placa" or "Chassi"
                                // exactly as written here.
                                switch (nomeCampo)

                                {
                                    case "Placa":
                                        resultadoConsultaAssertiva = autenticacaoAssertiva.Consultas(nomeCampo, valorCampo, "");
                                        autenticacaoAssertiva.DesserializarPesquisaVeiculo(resultadoConsultaAssertiva, valorCampo);
                                        strLog = resultadoConsultaAssertiva.ToString();
                                        break;
                                    case "Chassi":
                                        resultadoConsultaAssertiva = autenticacaoAssertiva.Consultas(nomeCampo, valorCampo, "");
                                        autenticacaoAssertiva.DesserializarPesquisaVeiculo(resultadoConsultaAssertiva, valorCampo);
                                        strLog = resultadoConsultaAssertiva.ToString();
                                        break;
                                    // Vehicle fields other than Placa and Chassi are reported
                                    // through listadeErros, with the field name in the message.
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            default:
                                // Substring(1) drops the first character of the interface name, so
                                // "IVeiculo" becomes "Veiculo" in the message. An empty
                                // nomeInterface makes Substring throw ArgumentOutOfRangeException,
                                // which the catch below turns into an error message.
                                listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeInterface.Substring(1))}");
                                break;
                        }
                        break;
                    #endregion
                    #region case Credilink
                    case ServicosED.Credilink:
                        //Autentica o servico antes de realizar a consulta, caso a autenticação não ocorra com sucesso ele não prossegue e apresenta uma mensagem de erro.
                        var autenticacaoCredilink = new WebServiceCredilink(credencial, itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);
                        // The wrapper's constructor is given the credential checked above. When
                        // TokenValido is false, the method returns with a connection error, before
                        // any query is made and without an audit entry.
                        if (!autenticacaoCredilink.TokenValido)
                        {
                            listadeErros.Add($"{Lang.Message("Erro_ao_conectar_Verifique_os_campos_de_Login_Senha_ou_Chave")}");
                            return;
                        }

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna um JObject com o resultado da consulta.
                        var resultadoConsultaCredilink = new Newtonsoft.Json.Linq.JObject();

                        // For this service, person and company lookups share the query types
                        // "CPF/CNPJ" and "Nome/RazãoSocial". The chosen deserializer is what tells
                        // a person apart from a company.
                        switch (nomeInterface)
                        {
                            case "IPessoa":
                                switch (nomeCampo)
                                {
                                    case "CPF":
                                        // The third argument is false here. The wrapper can return
                                        // null, and null skips both the deserializer and the
                                        // assignment of strLog, leaving the audit text empty.
                                        resultadoConsultaCredilink = autenticacaoCredilink.Consultas("CPF/CNPJ", valorCampo, false);//consulta
                                                                   if (resultadoConsultaCredilink != null)
                                                                   {
                                                                       autenticacaoCredilink.DesserializarConsultaPessoaFisica(resultadoConsultaCredilink);
                                                                       strLog = resultadoConsultaCredilink.ToString();
                                                                   }
                                    break;
                                    case "Nome":
                                        // The name is stripped of accents and then uppercased
                                        // before it is sent, so "José da Silva" goes out as "JOSE
                                        // DA SILVA". The null check below works as in the CPF
                                        // case.
                                        resultadoConsultaCredilink = autenticacaoCredilink.Consultas("Nome/RazãoSocial", StringHelper.RemoverAcentos(valorCampo).ToUpper(), false);//consulta
                                                                   if (resultadoConsultaCredilink != null)
                                                                   {
                                                                       autenticacaoCredilink.DesserializarConsultaPessoaFisica(resultadoConsultaCredilink);
                                                                       strLog = resultadoConsultaCredilink.ToString();
                                                                   }
                                    break;
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            case "IEmpresa":
                                switch (nomeCampo)
                                {
                                    case "CNPJ":
                                        // This is the same "CPF/CNPJ" query type as in the person
                                        // branch, but the result goes to the company deserializer.
                                        resultadoConsultaCredilink = autenticacaoCredilink.Consultas("CPF/CNPJ", valorCampo, false);//consulta
                                                                   if (resultadoConsultaCredilink != null)
                                                                   {
                                                                       autenticacaoCredilink.DesserializarConsultaPessoaJuridica(resultadoConsultaCredilink);
                                                                       strLog = resultadoConsultaCredilink.ToString();
                                                                   }
                                    break;
                                    case "Razão Social":
                                        // Razão Social goes through the same accent removal and
                                        // uppercasing as a person's name before the lookup.
                                        resultadoConsultaCredilink = autenticacaoCredilink.Consultas("Nome/RazãoSocial", StringHelper.RemoverAcentos(valorCampo).ToUpper(), false);//consulta
                                                                   if (resultadoConsultaCredilink != null)
                                                                   {
                                                                       autenticacaoCredilink.DesserializarConsultaPessoaJuridica(resultadoConsultaCredilink);
                                                                       strLog = resultadoConsultaCredilink.ToString();
                                                                   }
                                    break;
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            case "ITelefone":
                                // Phone lookups here are deserialized with the person
                                // deserializer. Fields other than "Número" run nothing and report
                                // nothing.
                                if(nomeCampo == "Número")
                                {
                                    resultadoConsultaCredilink = autenticacaoCredilink.Consultas("Telefone", valorCampo, false);//consulta
                                    if (resultadoConsultaCredilink != null)
                                    {
                                        autenticacaoCredilink.DesserializarConsultaPessoaFisica(resultadoConsultaCredilink);
                                        strLog = resultadoConsultaCredilink.ToString();
                                    }
                                }
                                break;
                            default:
                                // In this default case the message is built with nomeCampo, not
                                // with the interface name, so the text names the field and not the
                                // item kind.
                                listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                        }
                        break;
                    #endregion
                    #region case Diretrix
                    case ServicosED.Diretrix:
                        //Autentica o servico antes de realizar a consulta, caso a autenticação não ocorra com sucesso ele não prossegue e apresenta uma mensagem de erro.
                        var autenticacaoDiretrix = new WebServiceDiretrix(credencial);
                        // Authentication happens in the wrapper's constructor, which gets only the
                        // credential. An invalid token returns early with the connection error and
                        // skips the audit entry.
                        if (!autenticacaoDiretrix.TokenValido)
                        {
                            listadeErros.Add($"{Lang.Message("Erro_ao_conectar_Verifique_os_campos_de_Login_Senha_ou_Chave")}");
                            return;
                        }
                        break;
                    #endregion
                    #region case DMDataminer
                    case ServicosED.DMDataminer:
                        // This wrapper returns XDocument results rather than JSON. strLog
                        // therefore holds the XML text of the response.
                        var autenticacaoDMDataminer = new WebServiceDMDataminer(credencial, itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna um XDocument com o resultado da consulta.
                        var resultadoConsultaDMDataminer = new XDocument();

                        switch (nomeInterface)
                        {
                            case "IPessoa":
                                switch (nomeCampo)
                                {
                                    case "CPF":
                                        // The query type is lowercase "cpf" and the third argument
                                        // is false. The result goes to the deserializer without a
                                        // null check.
                                        resultadoConsultaDMDataminer = autenticacaoDMDataminer.Consultas("cpf", valorCampo, false);//consulta
                                        autenticacaoDMDataminer.DesserializaPessoaFisica(resultadoConsultaDMDataminer);
                                        strLog = resultadoConsultaDMDataminer.ToString();
                                        break;
                                    default:
                                        // These messages name the service with a fixed string
                                        // instead of formatting servico, so their text does not
                                        // depend on how the enum value prints.
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", "DMDataminer", nomeCampo)}");
                                        break;
                                }
                                break;
                            case "IEmpresa":
                                if (nomeCampo == "CNPJ")
                                {
                                    resultadoConsultaDMDataminer = autenticacaoDMDataminer.Consultas("cnpj", valorCampo, false);//consulta
                                    autenticacaoDMDataminer.DesserializaPessoaJuridica(resultadoConsultaDMDataminer);
                                    strLog = resultadoConsultaDMDataminer.ToString();
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", "DMDataminer", nomeCampo)}");
                                break;
                            default:
                                listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", "DMDataminer", nomeCampo)}");
                                break;
                        }
                        break;
                    #endregion
                    #region case Escavador
                    case ServicosED.Escavador:
                        // Like the first service above, this wrapper takes its credential from the
                        // credenciaisED argument rather than from the configuration entry that was
                        // checked.
                        var autenticacaoEscavador = new WebServiceEscavador(credenciaisED.FirstOrDefault(crd => crd.Servico == ServicosED.Escavador), itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna um JObject com o resultado da consulta.
                        var resultadoConsultaEscavador = new Newtonsoft.Json.Linq.JObject();

                        switch (nomeInterface)
                        {
                            //Consulta da Escavador
                            case "IPessoa":
                                switch (nomeCampo)
                                {
                                    // CPF and CNPJ share one path: the field name is the query
                                    // type, the value is sent as typed, and the third argument is
                                    // the fixed string shown. The deserializer is told "Pessoa
                                    // Física" even when a CNPJ is searched under a person item.
                                    case "CPF":
                                    case "CNPJ":
                                        resultadoConsultaEscavador = autenticacaoEscavador.Consultas(nomeCampo, valorCampo, "TJPR");//consulta
                                        autenticacaoEscavador.DesserializarPesquisaDeProcessosPorPessoa(resultadoConsultaEscavador, valorCampo, "Pessoa Física", nomeCampo, itensSelecionados);
                                        strLog = resultadoConsultaEscavador.ToString();
                                        break;
                                    case "Nome":
                                        // Accents are removed only from the name sent to the
                                        // service. The deserializer gets the original text, the
                                        // person label, the field name and itensSelecionados.
                                        resultadoConsultaEscavador = autenticacaoEscavador.Consultas(nomeCampo, StringHelper.RemoverAcentos(valorCampo), "TJPR");//consulta
                                        autenticacaoEscavador.DesserializarPesquisaDeProcessosPorPessoa(resultadoConsultaEscavador, valorCampo, "Pessoa Física", nomeCampo, itensSelecionados);
                                        strLog = resultadoConsultaEscavador.ToString();
                                        break;
                                    default:
                                        // Unsupported person fields show a message box directly,
                                        // while the other unsupported cases of this service add to
                                        // listadeErros.
                                        CbMessageBox.Show($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}", $"{Lang.Label("Enriquecimento_de_Dados")}");
                                        break;
                                }
                                break;
                            case "IEmpresa":
                                switch (nomeCampo)
                                {
                                    case "CNPJ":
                                        resultadoConsultaEscavador = autenticacaoEscavador.Consultas(nomeCampo, valorCampo, "TJPR");//consulta
                                        // Company lookups use the same query and deserializer as
                                        // person lookups and differ only in the label "Pessoa
                                        // Jurídica" passed along.
                                        autenticacaoEscavador.DesserializarPesquisaDeProcessosPorPessoa(resultadoConsultaEscavador, valorCampo, "Pessoa Jurídica", nomeCampo, itensSelecionados);
                                        strLog = resultadoConsultaEscavador.ToString();
                                        break;
                                    case "Razão Social":
                                        resultadoConsultaEscavador = autenticacaoEscavador.Consultas(nomeCampo, StringHelper.RemoverAcentos(valorCampo), "TJPR");//consulta
                                        autenticacaoEscavador.DesserializarPesquisaDeProcessosPorPessoa(resultadoConsultaEscavador, valorCampo, "Pessoa Jurídica", nomeCampo, itensSelecionados);
                                        break;
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            default:
                                listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeInterface.Substring(1))}");
                                break;
                        }
                        break;
                    #endregion
                    #region case Natt
                    case ServicosED.Natt:
                        // This wrapper's query method returns a raw string, and its deserializers
                        // parse that string themselves.
                        var autenticacaoNatt = new WebServiceNatt(credencial, itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna uma string com o resultado da consulta.
                        var resultadoConsultaNatt = string.Empty;

                        switch (nomeInterface)
                        {
                            case "IPessoa":
                                switch (nomeCampo)
                                {
                                    case "CPF":
                                        // The query types here are lowercase ("cpf", "nome",
                                        // "cnpj", "telefone"). The third argument is always false
                                        // in this service.
                                        resultadoConsultaNatt = autenticacaoNatt.NattConsultas("cpf", valorCampo, false);//consulta
                                        autenticacaoNatt.NattDesserializarPesquisaPessoaFisica(resultadoConsultaNatt);
                                        strLog = resultadoConsultaNatt.ToString();
                                        break;
                                    case "Nome":
                                        // The name has its accents removed before it is sent and
                                        // is read back by a name-specific deserializer.
                                        resultadoConsultaNatt = autenticacaoNatt.NattConsultas("nome", StringHelper.RemoverAcentos(valorCampo), false);//consulta
                                        autenticacaoNatt.NattDesserializarPesquisaNome(resultadoConsultaNatt);
                                     
                                        break;
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            case "IEmpresa":
                                if (nomeCampo == "CNPJ")
                                {
                                    // A CNPJ lookup under a company item, where any other company
                                    // field reports that it is not available.
                                    resultadoConsultaNatt = autenticacaoNatt.NattConsultas("cnpj", valorCampo, false);//consulta
                                    autenticacaoNatt.NattDesserializarPesquisaPessoaJuridica(resultadoConsultaNatt);

                                    strLog = resultadoConsultaNatt.ToString();
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            case "ITelefone":
                                if (nomeCampo == "Número")
                                {
                                    // Phone lookups accept only "Número", and the number is sent
                                    // without checks on its length or its digits.
                                    resultadoConsultaNatt = autenticacaoNatt.NattConsultas("telefone", valorCampo, false);
                                    autenticacaoNatt.NattDesserializarPesquisaTelefone(resultadoConsultaNatt);
                                    strLog = resultadoConsultaNatt.ToString();
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            default:
                                listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                        }
                        break;
                    #endregion
                    #region case OAB
                    case ServicosED.OAB:
                        // This wrapper is built without any credential. The method still returns
                        // early at the top if the configuration lacks an entry for this service.
                        var autenticacaoOAB = new WebServiceOAB(itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna uma string com o resultado da consulta.
                        var resultadoConsultaOAB = string.Empty;

                        // Only lawyer items can be searched here. Every other kind of item gets a
                        // message box naming the interface without its first letter.
                        if (nomeInterface == "IAdvogado")
                        {
                            switch (nomeCampo)
                            {
                                case "Inscrição/UF":
                                    // The value must be the number and the state separated by one
                                    // slash. "12345/PR" splits into "12345" and "PR".
                                    string[] separado = valorCampo.Split('/');

                                    // Exactly two parts are required, so "12345" (one part) and
                                    // "1/2/3" (three parts) are both rejected before any query is
                                    // made.
                                    if (separado.Length != 2)
                                    {

                                        // Dispatcher.Invoke runs the message box on the UI thread
                                        // and waits for the delegate to finish. Because of that,
                                        // this method can show it even when it is not running on
                                        // the UI thread.
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            CbMessageBox.Show($"{Lang.Message("Preencha_o_Numero_da_OAB_e_a_UF_separados_por_Barra")}", $"{Lang.Label("Enriquecimento_de_Dados")}", MessageBoxBotao.OK, MessageBoxImagem.Erro);
                                        }
                                          );
                                        // Returning here skips the audit entry, since no query was
                                        // made.
                                        return;
                                    }

                                    // The parts are not trimmed, so "12345 / PR" sends "12345 "
                                    // and " PR" to the service.
                                    string numeroOAB = separado[0];
                                    string UF = separado[1];

                                    // The field name "Inscrição/UF" is the query type, and both
                                    // parts go into the argument array in the order number, then
                                    // state.
                                    resultadoConsultaOAB = autenticacaoOAB.GetConsultaOAB(nomeCampo, new string[] { numeroOAB, UF });
                                    // Only null is filtered out here, so an empty response string
                                    // still reaches the deserializer. In the CPF case below,
                                    // IsNullOrEmpty filters out empty responses as well.
                                    if (resultadoConsultaOAB != null)
                                     autenticacaoOAB.DesserializarPesquisaPessoas(resultadoConsultaOAB);
                                    
                                    break;
                                case "CPF":
                                    // A CPF search sends the value as the only element of the
                                    // argument array. strLog is not assigned by any of the cases
                                    // in this service.
                                    resultadoConsultaOAB = autenticacaoOAB.GetConsultaOAB(nomeCampo, new string[] { valorCampo });
                                    if (!string.IsNullOrEmpty(resultadoConsultaOAB))
                                        autenticacaoOAB.DesserializarPesquisaPessoas(resultadoConsultaOAB);
                                    break;
                                default:
                                    // Unsupported lawyer fields are reported in a message box on
                                    // the UI thread, not through listadeErros.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        CbMessageBox.Show($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}", $"{Lang.Label("Enriquecimento_de_Dados")}");
                                    });
                                    break;
                            }
                        }
                        else
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                CbMessageBox.Show($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeInterface.Substring(1))}", $"{Lang.Label("Enriquecimento_de_Dados")}");
                            });
                        }
                        break;
                    #endregion
                    #region case PGMais
                    case ServicosED.PGMais:
                        // This wrapper returns an XDocument from each query. Some lookups here
                        // combine two queries into a single deserializer call.
                        var autenticacaoPGMais = new WebServicePGMais(credencial, itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        switch (nomeInterface)
                        {
                            case "IPessoa":
                                switch (nomeCampo)
                                {
                                    case "CPF":
                                        // The CPF query always runs. The second query, for
                                        // "Parentes", runs only when itensSelecionados.Parente is
                                        // true, and otherwise its result stays null.
                                        XDocument resultadoConsultaPessoaFisica = autenticacaoPGMais.Consultas("cpf", valorCampo);
                                        XDocument resultadoConsultaAtividadeConcomitante = null;
                                        if (itensSelecionados.Parente == true)
                                        {
                                            resultadoConsultaAtividadeConcomitante = autenticacaoPGMais.Consultas("Parentes", valorCampo);
                                        }
                                        // The deserializer receives both documents, and the second
                                        // one is null when relatives were not requested. Only the
                                        // first document goes into strLog.
                                        autenticacaoPGMais.DesserializarPesquisaPessoaFisica(resultadoConsultaPessoaFisica, resultadoConsultaAtividadeConcomitante);
                                        strLog = resultadoConsultaPessoaFisica.ToString();
                                        break;
                                    case "Nome":
                                        // Unlike most other services, this one sends the name with
                                        // its accents kept.
                                        XDocument resultadoConsultaPessoaPorNome = autenticacaoPGMais.Consultas("Nome", valorCampo);
                                        autenticacaoPGMais.DesserializarPesquisaPessoaPorNome(resultadoConsultaPessoaPorNome);
                                        strLog = resultadoConsultaPessoaPorNome.ToString();
                                        break;
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            case "IEmpresa":
                                switch (nomeCampo)
                                {
                                    case "CNPJ":
                                        // A CNPJ search always makes two calls, one for the
                                        // company and one with the query type "sócios". Both
                                        // documents go to one deserializer, and only the first
                                        // goes into strLog.
                                        XDocument resultadoConsultaPessoaJuridica = autenticacaoPGMais.Consultas("cnpj", valorCampo);
                                        XDocument resultadoConsultaSocio = autenticacaoPGMais.Consultas("sócios", valorCampo);

                                        autenticacaoPGMais.DesserializarPesquisaPessoaJuridica(resultadoConsultaPessoaJuridica, resultadoConsultaSocio);
                                        strLog = resultadoConsultaPessoaJuridica.ToString();
                                        break;
                                    case "Razão Social":
                                        // Razão Social reuses the "Nome" query type and the
                                        // person-by-name deserializer, so person and company name
                                        // searches send the same request.
                                        XDocument resultadoConsultaPessoaPorRazaoSocial = autenticacaoPGMais.Consultas("Nome", valorCampo);
                                        autenticacaoPGMais.DesserializarPesquisaPessoaPorNome(resultadoConsultaPessoaPorRazaoSocial);
                                        strLog = resultadoConsultaPessoaPorRazaoSocial.ToString();
                                        break;
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            case "ITelefone":
                                if (nomeCampo == "Número")
                                {
                                    // Leading zeros are stripped only for this length test.
                                    // "041999998888" trims to "41999998888", 11 characters, which
                                    // passes, while "999998888" has 9 characters and is rejected
                                    // because at least 10 are needed.
                                    if (valorCampo.TrimStart('0').Length < 10)
                                    {
                                        // The early return skips the audit entry. The check exists
                                        // so that numbers without an area code never reach the
                                        // service.
                                        listadeErros.Add($"{Lang.Message("O_numero_deve_conter_o_DDD")}");
                                        return;
                                    }

                                    // The query receives the original valorCampo, leading zeros
                                    // included, not the trimmed text used in the check above.
                                    XDocument resultadoConsultaPessoaPorTelefone = autenticacaoPGMais.Consultas("Telefone", valorCampo);
                                    autenticacaoPGMais.DesserializarPesquisaPessoaPorTelefone(resultadoConsultaPessoaPorTelefone, valorCampo);
                                    strLog = resultadoConsultaPessoaPorTelefone.ToString();

                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            case "IEmail":
                                if (nomeCampo == "Email")
                                {
                                    // Email lookups accept only the field "Email", and the value
                                    // is sent unchanged.
                                    XDocument resultadoConsultaEmail = autenticacaoPGMais.Consultas("Email", valorCampo);
                                    autenticacaoPGMais.DesserializarPesquisaPessoaPorEmail(resultadoConsultaEmail);
                                    strLog = resultadoConsultaEmail.ToString();
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            case "IEndereco":
                                if (nomeCampo == "Endereço")
                                {
                                    // The address field name carries a cedilla, but the query type
                                    // is the plain string "Endereco". The deserializer also
                                    // receives the typed address.
                                    XDocument resultadoConsultaEndereco = autenticacaoPGMais.Consultas("Endereco", valorCampo);
                                    autenticacaoPGMais.DesserializarPesquisaPessoaPorEndereco(resultadoConsultaEndereco, valorCampo);
                                    strLog = resultadoConsultaEndereco.ToString();
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            default:
                                listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                        }
                        break;
                    #endregion
                    #region case PH3A
                    case ServicosED.PH3A:
                        // This wrapper returns a JObject from Consultar. A null result makes the
                        // method return without a message and without an audit entry.
                        var autenticacaoPh3a = new WebServicePH3A(credencial, itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna um JObject com o resultado da consulta.
                        var resultadoConsultaPh3a = new JObject();

                        switch (nomeInterface)
                        {
                            case "IPessoa":
                                if (nomeCampo == "CPF")
                                {
                                    // The query type is uppercase "CPF" and the third argument is
                                    // false. When the wrapper returns null, the method ends here
                                    // with nothing added to listadeErros.
                                    resultadoConsultaPh3a = autenticacaoPh3a.Consultar("CPF", valorCampo, false);
                                    if (resultadoConsultaPh3a == null)
                                    {
                                        return;
                                    }
                                    autenticacaoPh3a.DesserializarPesquisaPessoaFisicaEJuridica(resultadoConsultaPh3a, "Pessoa Física");
                                    strLog = resultadoConsultaPh3a.ToString();
                                }
                                else
                                {
                                    // The return inside the lambda ends only the lambda. After the
                                    // message box closes, execution goes on to the break below and
                                    // then to the audit entry.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        CbMessageBox.Show($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}", $"{Lang.Label("Enriquecimento_de_Dados")}");
                                        return;
                                    });
                                }
                                break;
                            case "IEmpresa":
                                if (nomeCampo == "CNPJ")
                                {
                                    // Company lookups use the same deserializer as person lookups
                                    // and differ only in the label "Pessoa Jurídica" passed along.
                                    resultadoConsultaPh3a = autenticacaoPh3a.Consultar("CNPJ", valorCampo, false);
                                    if (resultadoConsultaPh3a == null)
                                    {
                                        return;
                                    }
                                    autenticacaoPh3a.DesserializarPesquisaPessoaFisicaEJuridica(resultadoConsultaPh3a, "Pessoa Jurídica");
                                }
                                else
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        CbMessageBox.Show($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}", $"{Lang.Label("Enriquecimento_de_Dados")}");
                                        return;
                                    });
                                }
                                break;
                            // Other item kinds run no query and add no message for this service.
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region case Pipl
                    case ServicosED.Pipl:
                        // This wrapper returns a JObject, and one deserializer handles every kind
                        // of item that is supported.
                        var autenticacaoPipl = new WebServicePipl(credencial, itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna um JObject com o resultado da consulta.
                        var resultadoConsultaPipl = new JObject();

                        switch (nomeInterface)
                        {
                            case "IPessoa":
                                // Person, phone and email items all make the same two calls.
                                // nomeCampo is passed through as the query type, so the field name
                                // decides what the service searches by.
                                resultadoConsultaPipl = autenticacaoPipl.Consultar(nomeCampo, valorCampo);//consulta
                                autenticacaoPipl.DesserializarListaDeEntidadesELigacoes(resultadoConsultaPipl, valorCampo, itensSelecionados);
                                strLog = resultadoConsultaPipl.ToString();
                                break;
                            case "ITelefone":
                                resultadoConsultaPipl = autenticacaoPipl.Consultar(nomeCampo, valorCampo);//consulta
                                autenticacaoPipl.DesserializarListaDeEntidadesELigacoes(resultadoConsultaPipl, valorCampo, itensSelecionados);
                                strLog = resultadoConsultaPipl.ToString();
                                break;
                            case "IEmail":
                                resultadoConsultaPipl = autenticacaoPipl.Consultar(nomeCampo, valorCampo);//consulta
                                autenticacaoPipl.DesserializarListaDeEntidadesELigacoes(resultadoConsultaPipl, valorCampo, itensSelecionados);
                                strLog = resultadoConsultaPipl.ToString();
                                break;
                            default:
                                // Item kinds other than person, phone and email are reported with
                                // the interface name minus its first letter.
                                listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeInterface.Substring(1))}");
                                break;
                        }
                        break;
                    #endregion
                    #region case UnitFour
                    case ServicosED.UnitFour:
                        // This wrapper's query method takes a query type and an array of values
                        // and returns a string. An empty or null string skips the deserializer
                        // here.
                        var autenticacaoUnitFour = new WebServiceUnitFour(credencial, itensSelecionados, entidadesResultadoConsulta, ligacoesResultadoConsulta);

                        //chamada do método para consultar webservice passando o TipoDocumento e valor
                        //Retorna uma string com o resultado da consulta.
                        var resultadoConsultaUnitFour = string.Empty;

                        switch (nomeInterface)
                        {
                            case "IPessoa":
                                switch (nomeCampo)
                                {
                                    case "CPF":
                                        // The value is wrapped in a one-element array. The true
                                        // flag passed to the deserializer below is used only by
                                        // the CPF and CNPJ lookups of this service.
                                        resultadoConsultaUnitFour = autenticacaoUnitFour.Consultas("cpf", new[] { valorCampo });
                                        if (!string.IsNullOrEmpty(resultadoConsultaUnitFour))
                                        {
                                            autenticacaoUnitFour.DesserializarPessoaFisicaPorCpf(resultadoConsultaUnitFour, valorCampo, true);
                                            strLog = resultadoConsultaUnitFour;
                                        }
                                        break;
                                    case "Nome":
                                        // Names are sent as typed, with accents kept, and read
                                        // back by the name deserializer.
                                        resultadoConsultaUnitFour = autenticacaoUnitFour.Consultas("nome", new[] { valorCampo });
                                        if (!string.IsNullOrEmpty(resultadoConsultaUnitFour))
                                        {
                                            autenticacaoUnitFour.DesserializarPessoaFisicaPorNome(resultadoConsultaUnitFour);
                                            strLog = resultadoConsultaUnitFour;
                                        }
                                        break;
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            case "IEmpresa":
                                switch (nomeCampo)
                                {
                                    case "CNPJ":
                                        resultadoConsultaUnitFour = autenticacaoUnitFour.Consultas("cnpj", new[] { valorCampo });
                                        if (!string.IsNullOrEmpty(resultadoConsultaUnitFour))
                                        {
                                            autenticacaoUnitFour.DesserializaPessoaJuridicaPorCNPJ(resultadoConsultaUnitFour, valorCampo, true);
                                            strLog = resultadoConsultaUnitFour;
                                        }
                                        break;
                                    case "Razão Social":
                                        // Razão Social uses its own query type, "razaoSocial", and
                                        // its own company deserializer, unlike the service above
                                        // that reuses the name search.
                                        resultadoConsultaUnitFour = autenticacaoUnitFour.Consultas("razaoSocial", new[] { valorCampo });
                                        if (!string.IsNullOrEmpty(resultadoConsultaUnitFour))
                                        {
                                            autenticacaoUnitFour.DesserializaPessoaJuridicaPorRazaoSocial(resultadoConsultaUnitFour);
                                            strLog = resultadoConsultaUnitFour;
                                        }
                                        break;
                                    default:
                                        listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                        break;
                                }
                                break;
                            case "ITelefone":
                                if (nomeCampo == "Número")
                                {
                                    // The number must hold 10 or 11 characters: a two-digit area
                                    // code plus 8 or 9 digits. "4133334444" (10) and "41999998888"
                                    // (11) pass, while "999998888" (9) is rejected.
                                    if (valorCampo.Length < 10 || valorCampo.Length > 11)
                                    {
                                        listadeErros.Add($"{Lang.Message("Telefone_invalido_o_campo_de_telefone_deve_ser_preenchido_com_o_ddd_e_numero_sem_espacos_ou_caracteres_especiais")}");
                                        return;
                                    }
                                    else if (valorCampo.StartsWith("0"))
                                    {
                                        listadeErros.Add($"{Lang.Message("Telefone_invalido_O_DDD_deve_ser_composto_por_dois_digitos_nao_iniciando_com_zero")}");
                                        return;
                                    }
                                    else
                                    {
                                        // The first two characters become the area code and the
                                        // rest the number, so "41999998888" gives "41" and
                                        // "999998888".
                                        var numeroDDD = valorCampo.Substring(0, 2);
                                        var numeroSemDDD = valorCampo.Substring(2, valorCampo.Length - 2);
                                        // This sets the flag on the caller's itensSelecionados
                                        // before the queries. The change is still there after this
                                        // method returns.
                                        itensSelecionados.Telefone = true;
                                        // The same split number is searched twice, first as
                                        // "telefonePF" and then as "telefonePJ". Each non-empty
                                        // answer goes to its own deserializer.
                                        resultadoConsultaUnitFour = autenticacaoUnitFour.Consultas("telefonePF", new[] { numeroDDD, numeroSemDDD });
                                        if (!string.IsNullOrEmpty(resultadoConsultaUnitFour))
                                        {
                                            autenticacaoUnitFour.DesserializarPessoaFisicaTelefone(resultadoConsultaUnitFour);
                                            strLog = resultadoConsultaUnitFour;
                                        }
                                        resultadoConsultaUnitFour = autenticacaoUnitFour.Consultas("telefonePJ", new[] { numeroDDD, numeroSemDDD });
                                        if (!string.IsNullOrEmpty(resultadoConsultaUnitFour))
                                        {
                                            autenticacaoUnitFour.DesserializarPessoaJuridicaTelefone(resultadoConsultaUnitFour);
                                            // The second answer is appended to strLog. If the
                                            // first answer was empty, strLog holds only the second
                                            // one.
                                            strLog += resultadoConsultaUnitFour;
                                        }
                                    }
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            case "IEndereco":
                                if (nomeCampo == "Endereço")
                                {
                                    // Four comma-separated parts are required. "a,b,c,d" passes,
                                    // while "a,b,c" (3 parts) and "a,b,c,d," (5 parts, the last
                                    // one empty) are rejected. The parts are not trimmed.
                                    if (valorCampo.Split(',').Count() != 4)
                                    {
                                        listadeErros.Add($"{Lang.Message("Endereco_invalido_O_endereco_precisa_ser_preenchido_completamente_e_ter_as_informacoes_separadas_por_virgula...")}");
                                        return;
                                    }
                                    else
                                    {
                                        // The address is split again for each call, and the same
                                        // four parts go to the query and to its deserializer.
                                        resultadoConsultaUnitFour = autenticacaoUnitFour.Consultas("enderecoPF", valorCampo.Split(','));
                                        if (!string.IsNullOrEmpty(resultadoConsultaUnitFour))
                                        {
                                            autenticacaoUnitFour.DesserializarPesquisaEnderecoPessoaFisica(resultadoConsultaUnitFour, valorCampo.Split(','));
                                            strLog = resultadoConsultaUnitFour;
                                        }
                                        string resultadoConsultaEnderecoPJ = string.Empty;
                                        // The company search uses its own variable and runs
                                        // whether or not the person search returned anything. Its
                                        // answer is appended to strLog.
                                        resultadoConsultaEnderecoPJ = autenticacaoUnitFour.Consultas("enderecoPJ", valorCampo.Split(','));
                                        if (!string.IsNullOrEmpty(resultadoConsultaEnderecoPJ))
                                        {
                                            autenticacaoUnitFour.DesserializarPesquisaEnderecoPessoaJuridica(resultadoConsultaEnderecoPJ, valorCampo.Split(','));
                                            strLog += resultadoConsultaEnderecoPJ;
                                        }
                                    }
                                }
                                else
                                    listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeCampo)}");
                                break;
                            default:
                                listadeErros.Add($"{Lang.Message("A_pesquisa_p0_nao_disponibiliza_pesquisa_por_p1", servico, nomeInterface.Substring(1))}");
                                break;
                        }
                        break;
                        #endregion
                }

                // EnriquecimentoHelper combines the service, the field, its value, the item kind
                // and the raw response text into one log string.
                var log = EnriquecimentoHelper.MontarStringLogDeConsulta(servico, valorCampo, nomeCampo, nomeInterface, strLog);

                // This line is reached only when no branch returned early and nothing threw. The
                // entry is recorded with the "Sucesso" label even when a branch has added messages
                // to listadeErros. The arguments are the user, the login, a null slot, the action
                // labels, the tool identifier, the result label, the machine IP, the log text and
                // the analysis server connection.
                LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID,
                                            App.UsuarioLogado.Login,
                                            null,
                                            Lang.Label("Consulta"),
                                            Lang.Label("Pesquisar"),
                                            Lang.Label("Consulta_de_dados_no_servico_P0_do_Enriquecimento_de_Dados", servico),
                                            Convert.ToInt32(Ferramenta.EnriquecimentoDeDados),
                                            Lang.Label("Sucesso"),
                                            App.IPMaquina,
                                            log,
                                            App.ConfiguracaoCaseboard.ConexaoServidorAnalise
                                           );
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, and no audit entry is written for a call
                // that throws.
                listadeErros.Add(ex.Message);
            }
        }
    }
}
