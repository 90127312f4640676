/*
 * Builds the lists the analysis screens show for an Android device: contacts, calls, SMS, chats,
 * e-mails, locations, calendar entries, history, apps, autofill, cookies, Wi-Fi networks, accounts
 * and searches. When dispositivo.UsarRelatorio is set, the lists come from the extraction report
 * XML; otherwise the work goes to AndroidBO. Each report path opens dispositivo.CaminhoRelatorio
 * with a forward-only XmlReader and stops on each modelType element whose type attribute names the
 * category. It loads that element as an XElement and passes it to a builder that filters by source
 * through RelatorioExtracaoHelper. The call, SMS and chat builders search dispositivo.Contatos, so
 * GetContatos has to run first.
 */
using DlibDotNet;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Keeps no state of its own. Every method works on the Dispositivo passed in and on the report
    /// file it points to, and nothing is cached between calls, so each report-based method parses
    /// the whole file again.
    /// </summary>
    static class AnaliseAndroid
    {
        /// <summary>
        /// Fills dispositivo.Contatos. The report branch builds and assigns the list here; the
        /// other branch hands the same device to AndroidBO.GetContatosTODOS.
        /// </summary>
        internal static void GetContatos(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                GetContatosRelatorioXml(dispositivo);
            }
            else
            {
                AndroidBO.GetContatosTODOS(dispositivo);
            }
        }

        private static void GetContatosRelatorioXml(Dispositivo dispositivo)
        {
            List<ContatoExplorador> listaContatosDispositivo = new List<ContatoExplorador>();
            // The reader moves forward only. XNode.ReadFrom consumes the whole modelType element
            // and leaves the reader just after it, so the next ReadToFollowing resumes there and
            // no element is read twice.
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                // The inner loop runs to the end of the document. Once the first decodedData is
                // found, every later modelType element is visited by the inner loop, and the outer
                // loop then ends on its next test.
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    { 
                        // Only contact categories are loaded into an XElement. Other modelType
                        // elements are passed over by the next ReadToFollowing without building a
                        // tree for them.
                        if (xmlReader.NodeType == XmlNodeType.Element
                            && xmlReader.LocalName == "modelType"
                            && xmlReader.GetAttribute("type") == "Contact")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            if (el != null)
                            {
                                // The WhatsApp variants get the device because photo lookup reads
                                // its file list and base path. The other sources pass null, since
                                // dispositivo is dereferenced only in the branch taken when the
                                // source name contains WhatsApp. The order of these calls fixes
                                // the order of Contatos, and later number lookups take the first
                                // match. So a number held by both a WhatsApp contact and a Phone
                                // contact resolves to the WhatsApp one.
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "WhatsApp", dispositivo));
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "WhatsApp Business", dispositivo));
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "GBWhatsApp", dispositivo));
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "WhatsApp (Parallel Space)", dispositivo));
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "Facebook", null));
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "Facebook Messenger", null));
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "SIM Card", null));
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "Phone", null));
                                // Contacts with no identified source come from a separate builder
                                // and sit between the Phone list and the Google Quick Search Box
                                // list.
                                listaContatosDispositivo.AddRange(MontarContatosNaoIdentificadosDoRelatorio(el));
                                listaContatosDispositivo.AddRange(MontarContatosDoRelatorio(el, "Google Quick Search Box", null));
                            }
                        }
                    }
                }
            }

            // The list is replaced, not appended to, so a second call to GetContatos keeps only
            // the last read. Ids restart at 1 for each source, so Id is not unique across this
            // list.
            dispositivo.Contatos = listaContatosDispositivo;
        }

        /// <summary>
        /// Turns contacts with no identified source into ContatoExplorador items. Identificador
        /// comes from the Account attribute instead of the first number, the origin is the
        /// localized Dispositivo label, ArquivoOrigem is empty and no photo is looked up.
        /// </summary>
        private static IEnumerable<ContatoExplorador> MontarContatosNaoIdentificadosDoRelatorio(XElement contatos)
        {
            var contatosElements = RelatorioExtracaoHelper.GetElementosNaoIdentificados(contatos);
            var listaContatos = new List<ContatoExplorador>();

            int idContato = 1;
            foreach (var contatoCelular in contatosElements)
            {
                var contato = new ContatoExplorador();
                contato.Id = idContato;
                contato.Identificador = RelatorioExtracaoHelper.GetValorAtributo(contatoCelular, "Account");
                contato.Nome = RelatorioExtracaoHelper.GetValorAtributo(contatoCelular, "Name");
                int contTelefone = 1;
                // The phone entries are the children of the child whose name attribute is Entries.
                // The search reads the name attribute of every child up to that one, so each such
                // child is expected to carry it, and an Entries child is expected to exist.
                var telefones = contatoCelular.Elements().FirstOrDefault(x => x.Attribute("name").Value == "Entries");
                foreach (var telefone in telefones.Elements())
                {
                    var telefoneContato = new ContatoTelefones();
                    telefoneContato.Id = contTelefone;
                    telefoneContato.Tipo = RelatorioExtracaoHelper.GetValorAtributo(telefone, "Category");
                    // Numbers are stored after SomenteNumeros, so the duplicate check below
                    // compares values in that normalized form.
                    telefoneContato.Numero = RelatorioExtracaoHelper.GetValorAtributo(telefone, "Value").SomenteNumeros();
                    telefoneContato.ArquivoOrigem = "";
                    telefoneContato.Origem = Languages.Lang.Label("Dispositivo");

                    // Keeps the first entry for each distinct normalized number. A later entry
                    // with the same number is dropped even if its Category differs.
                    if (!contato.Numeros.Any(x => x.Numero == telefoneContato.Numero))
                    {
                        contato.Numeros.Add(telefoneContato);
                    }
                }

                // Numero is the display form: all kept numbers joined by line breaks. For example,
                // entries 111 and 222 give 111, a line break, then 222.
                contato.Numero = GetTelefonesContatosGoogleString(contato.Numeros);
                contato.Tipo = Languages.Lang.Label("Telefone");
                contato.Origem = Languages.Lang.Label("Dispositivo");
                contato.ArquivoOrigem = "";

                idContato++;
                listaContatos.Add(contato);
            }

            return listaContatos;
        }

        /// <summary>
        /// Builds the contacts of one source. filtro selects the elements through
        /// RelatorioExtracaoHelper.GetElementos and also becomes the Origem of each contact and
        /// each phone entry. dispositivo is read only for WhatsApp sources, which is why the other
        /// callers may pass null.
        /// </summary>
        private static List<ContatoExplorador> MontarContatosDoRelatorio(XElement contatos, string filtro, Dispositivo dispositivo = null)
        {
            var contatosElements = RelatorioExtracaoHelper.GetElementos(contatos, filtro);
            var listaContatos = new List<ContatoExplorador>();

            int idContato = 1;
            foreach (var contatoCelular in contatosElements)
            {
                var contato = new ContatoExplorador();
                contato.Id = idContato;
                contato.Nome = RelatorioExtracaoHelper.GetValorAtributo(contatoCelular, "Name");
                int contTelefone = 1;
                var telefones = contatoCelular.Elements().FirstOrDefault(x => x.Attribute("name").Value == "Entries");
                foreach (var telefone in telefones.Elements())
                {
                    var telefoneContato = new ContatoTelefones();
                    telefoneContato.Id = contTelefone;
                    telefoneContato.Tipo = RelatorioExtracaoHelper.GetValorAtributo(telefone, "Category");
                    telefoneContato.Numero = RelatorioExtracaoHelper.GetValorAtributo(telefone, "Value").SomenteNumeros();
                    telefoneContato.ArquivoOrigem = "";
                    telefoneContato.Origem = filtro;

                    if (!contato.Numeros.Any(x => x.Numero == telefoneContato.Numero))
                    {
                        contato.Numeros.Add(telefoneContato);
                    }
                }

                // The first kept number becomes the identifier. With no numbers, the localized
                // Nao_Identificado label is used instead, and for WhatsApp sources that label
                // still gets the suffix added below.
                contato.Identificador = contato.Numeros.Any() ? contato.Numeros[0].Numero : Languages.Lang.Label("Nao_Identificado");

                contato.Numero = GetTelefonesContatosGoogleString(contato.Numeros);
                contato.Tipo = Languages.Lang.Label("Telefone");
                contato.Origem = filtro;
                contato.ArquivoOrigem = "report.xml";

                // Contains matches all four WhatsApp variants, because WhatsApp Business,
                // GBWhatsApp and WhatsApp (Parallel Space) all include the word; Facebook, SIM
                // Card, Phone and Google Quick Search Box do not.
                if (filtro.Contains("WhatsApp"))
                {
                    contato.Identificador = contato.Identificador + "@s.whatsapp.net";
                    contato.Foto = contato.Identificador;
                    // First try: a file in the device list whose name contains the full suffixed
                    // identifier.
                    contato.CaminhoFoto = GetFotoContatoWhatsApp(dispositivo.ListaArquivos, contato.Foto);

                    // Fallback when no file name matched: follow the contact's ContactPhoto node
                    // in the report to a local path or a file name.
                    if (string.IsNullOrEmpty(contato.CaminhoFoto))
                    {
                        var photo = RelatorioExtracaoHelper.GetElementoPorTipo(contatoCelular.Elements(), "ContactPhoto");
                        contato.CaminhoFoto = MontarCaminhoFoto(photo, dispositivo.CaminhoBase, dispositivo.ListaArquivos);
                    }
                }

                idContato++;
                listaContatos.Add(contato);
            }

            return listaContatos;
        }

        /// <summary>
        /// Walks the photo node in this order: its first child, the child named PhotoNode, that
        /// child's first child, then the child with section File and its child named Local Path. It
        /// returns an empty string as soon as a level is missing. A found path is joined to
        /// caminhoBase; otherwise the photo element's name attribute is searched in listaArquivos.
        /// </summary>
        private static string MontarCaminhoFoto(XElement photoNode, string caminhoBase, ObservableCollection<FileInfo> listaArquivos)
        {
            // photoNode is null when the contact has no ContactPhoto element, and the
            // null-conditional turns that into the empty result.
            var fileNode = photoNode?.Elements().FirstOrDefault();
            if (fileNode == null)
                return "";

            var photoNodeElement = fileNode.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == "PhotoNode");
            if (photoNodeElement == null)
                return "";

            var el = photoNodeElement.Elements().FirstOrDefault();
            if (el == null)
                return "";

            // The File section and the Local Path value may each be missing; either case falls
            // through to the file-name search below.
            var pathNode = el.Elements().FirstOrDefault(x => x.Attribute("section")?.Value == "File");
            var localPath = pathNode?.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == "Local Path")?.Value;


            if (string.IsNullOrEmpty(localPath))
            {
                // In this branch el is expected to carry a name attribute. Its value is used as a
                // fragment to look for in the device's file names.
                var photoFileName = el.Attribute("name").Value;
                return GetFotoContatoWhatsApp(listaArquivos, photoFileName);
            }

            // Path.Combine returns localPath alone when it is rooted, so an absolute Local Path
            // ignores caminhoBase.
            return Path.Combine(caminhoBase, localPath);
        }

        /// <summary>
        /// Returns the full path of the first file, in collection order, whose Name contains
        /// fotoID. The test is an ordinal, case-sensitive substring test, so any name that merely
        /// includes the id also matches. An empty string is returned when fotoID is null or empty
        /// or nothing matches.
        /// </summary>
        private static string GetFotoContatoWhatsApp(ObservableCollection<FileInfo> listaArquivos, string fotoID)
        {
            var caminhoFoto = string.Empty;
            if (!string.IsNullOrEmpty(fotoID))
            {
                var file = listaArquivos.FirstOrDefault(s => s.Name.Contains(fotoID))?.FullName;
                if (string.IsNullOrEmpty(file)) { caminhoFoto = string.Empty; }
                else
                {
                    caminhoFoto = file;
                }
            }
            else { caminhoFoto = string.Empty; }

            return caminhoFoto;
        }

        /// <summary>
        /// Joins the Numero of each entry with line breaks, and an empty list gives an empty
        /// string. While the result is still empty, an entry replaces it instead of being appended,
        /// so an empty first number leaves no blank first line: entries "" and 222 give just 222.
        /// </summary>
        private static string GetTelefonesContatosGoogleString(List<ContatoTelefones> listaTelefones)
        {
            string numeros = string.Empty;
            foreach(ContatoTelefones numero in listaTelefones) 
            {
                if (string.IsNullOrEmpty(numeros))
                {
                    numeros = numero.Numero;
                }
                else { numeros = numeros + "\n" + numero.Numero; }
            }

            return numeros;
        }

        /// <summary>
        /// In report mode the calls come from the Logs Table source. Otherwise the first file
        /// registered under Ligacoes/LogTable is passed, which is null when that list is empty.
        /// </summary>
        internal static List<LigacoesCelular> GetLigacoesLogTable(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<LigacoesCelular>();
                lista = GetLigacoesXml(dispositivo, "Logs Table");

                return lista;
            }

            var file = dispositivo.ListaArquivosDados["Ligacoes"]["LogTable"].FirstOrDefault();
            return AndroidBO.GetLigacoesLogTable(dispositivo, file);
        }

        /// <summary>
        /// Always reads the report, whatever UsarRelatorio says. The empty source name makes the
        /// builder pick the unidentified call elements and label them with the Dispositivo origin.
        /// </summary>
        internal static List<LigacoesCelular> GetLigacoesNaoIdentificadas(Dispositivo dispositivo)
        {
            return GetLigacoesXml(dispositivo, "");
        }

        /// <summary>
        /// Report mode reads only the plain WhatsApp source. The GB, Parallel Space and Business
        /// variants have their own methods below, and those always read the report.
        /// </summary>
        internal static List<LigacoesCelular> GetLigacoesWhatsApp(Dispositivo dispositivo, FileInfo arquivo = null)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<LigacoesCelular>();
                lista = GetLigacoesXml(dispositivo, "WhatsApp");

                return lista;
            }
            return AndroidBO.GetLigacoesWhatsApp(dispositivo, arquivo);
        }

        internal static List<LigacoesCelular> GetLigacoesWhatsAppGB(Dispositivo dispositivo)
        {
            var lista = new List<LigacoesCelular>();
            lista = GetLigacoesXml(dispositivo, "GBWhatsApp");

            return lista;
        }

        internal static List<LigacoesCelular> GetLigacoesWhatsAppParallelSpace(Dispositivo dispositivo)
        {
            var lista = new List<LigacoesCelular>();
            lista = GetLigacoesXml(dispositivo, "WhatsApp (Parallel Space)");

            return lista;
        }

        internal static List<LigacoesCelular> GetLigacoesWhatsAppBusinness(Dispositivo dispositivo)
        {
            var lista = new List<LigacoesCelular>();
            lista = GetLigacoesXml(dispositivo, "WhatsApp Business");

            return lista;
        }

        /// <summary>
        /// Scans for Call elements and passes tipo through unchanged, so each call to this method
        /// parses the whole report again for a single source.
        /// </summary>
        private static List<LigacoesCelular> GetLigacoesXml(Dispositivo dispositivo, string tipo)
        {
            var listaLigacoesDispositivo = new List<LigacoesCelular>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "Call")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaLigacoesDispositivo.AddRange(MontarLigacoesDoRelatorioXml(el, tipo, dispositivo));
                        }
                    }
                }
            }
            return listaLigacoesDispositivo;
        }

        /// <summary>
        /// Builds one LigacoesCelular per call element of the source, or of the unidentified
        /// elements when tipo is empty. Each call is linked to a contact from dispositivo.Contatos
        /// by the last eight digits of its number. A failure on one element shows its message in a
        /// CbMessageBox and skips that call.
        /// </summary>
        private static IEnumerable<LigacoesCelular> MontarLigacoesDoRelatorioXml(XElement chamadasXml, string tipo, Dispositivo dispositivo)
        {
            // An empty tipo selects the elements RelatorioExtracaoHelper treats as unidentified;
            // any other value is used as the source name.
            var callElements = string.IsNullOrEmpty(tipo) ? RelatorioExtracaoHelper.GetElementosNaoIdentificados(chamadasXml) : RelatorioExtracaoHelper.GetElementos(chamadasXml, tipo);
            var listaChamadas = new List<LigacoesCelular>();

            int idChamada = 1;
            foreach (var callInfo in callElements)
            {
                var chamada = new LigacoesCelular();

                try
                {
                    chamada.Id = idChamada;
                    chamada.Data = RelatorioExtracaoHelper.GetValorAtributoData(callInfo, "TimeStamp");
                    chamada.Duracao = RelatorioExtracaoHelper.GetValorAtributo(callInfo, "Duration");

                    // A missing Duration is shown as a zero length.
                    if (string.IsNullOrEmpty(chamada.Duracao)) { chamada.Duracao = "00:00:00"; }

                    chamada.Origem = string.IsNullOrEmpty(tipo) ? Languages.Lang.Label("Dispositivo") : tipo;
                    chamada.ArquivoOrigem = "report.xml";

                    // The first child of the Party element describes the other side of the call;
                    // both its Identifier and its Role are read from it below.
                    XElement partyElement = RelatorioExtracaoHelper.GetElementoPorTipo(callInfo.Elements(), "Party");
                    // Guarda o elemento que contem as informacoes mais importantes sobre o contato
                    var contato = partyElement.Elements().FirstOrDefault();

                    // Numero do Contato
                    chamada.numero = RelatorioExtracaoHelper.GetValorAtributo(contato, "Identifier");

                    // De Para => recebida; enviada
                    chamada.DePara = GetStringDeParaChamada(contato);

                    // Tipo de Chamada => recebida; perdida; efetuada; rejeitada.
                    chamada.Tipo = GetStringTipoDeChamada(callInfo);

                    // Matching key: the last eight digits of the number. It stays empty when the
                    // number is too short or is not a plain integer.
                    var ultimos8 = string.Empty;

                    if (!string.IsNullOrWhiteSpace(chamada.numero))
                    {
                        try
                        {
                            // long.TryParse with default styles accepts surrounding whitespace and
                            // a leading sign, but any inner space or dash makes it fail and leaves
                            // the key empty. Example: 0123456789 passes both tests and gives
                            // 23456789.
                            if (chamada.numero.Length >= 8 && long.TryParse(chamada.numero, out _))
                            {
                                ultimos8 = chamada.numero.SomenteNumeros().Substring(chamada.numero.SomenteNumeros().Length - 8);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while taking the digits is shown but is not fatal.
                            // ultimos8 stays empty, and the call is kept without a contact.
                            CbMessageBox.Show(ex.Message);
                        }
                    }

                    // The lookup runs before the emptiness check. With an empty key, every number
                    // contains it, so the first contact with any number would match; the reset
                    // below discards that match.
                    var cont = dispositivo.Contatos.Where(cont => cont.Numeros.Where(num => num.Numero.Contains(ultimos8)).Any()).FirstOrDefault();

                    if (string.IsNullOrEmpty(ultimos8))
                    {
                        cont = null;
                    }

                    if (cont != null)
                    {
                        // Example: a call with Role From, a number and a matching contact gives
                        // the De label, a colon, the number and the contact's name in parentheses.
                        // Without a match, the Desconhecido label takes the name's place.
                        chamada.Participantes = $"{chamada.DePara}: {chamada.numero} ({cont.Nome})";
                        chamada.Contato = cont;
                    }
                    else
                    {
                        chamada.Participantes = $"{chamada.DePara}: {chamada.numero} ({Languages.Lang.Label("Desconhecido")})";
                    }

                    listaChamadas.Add(chamada);
                    // The id advances only after a successful add, so skipped calls leave no gaps
                    // in the numbering.
                    idChamada++;

                }
                catch (Exception e)
                {
                    CbMessageBox.Show(e.Message);
                    continue;
                }
            }

            return listaChamadas;
        }

        /// <summary>
        /// Maps the report's call Type to a localized label. Any value other than the four listed
        /// gives Desconhecido.
        /// </summary>
        private static string GetStringTipoDeChamada(XElement chamadaXml)
        {
            return (RelatorioExtracaoHelper.GetValorAtributo(chamadaXml, "Type")) switch
            {
                "Outgoing" => Languages.Lang.Label("Efetuada"),
                "Incoming" => Languages.Lang.Label("Recebida"),
                "Rejected" => Languages.Lang.Label("Rejeitada"),
                "Missed" => Languages.Lang.Label("Perdida"),
                _ => Languages.Lang.Label("Desconhecido"),
            };
        }

        /// <summary>
        /// Maps the party's Role: To means the call went to that party (Para), From means it came
        /// from that party (De), and anything else gives Desconhecido.
        /// </summary>
        private static string GetStringDeParaChamada(XElement chamadaXml)
        {
            return (RelatorioExtracaoHelper.GetValorAtributo(chamadaXml, "Role")) switch
            {
                "To" => Languages.Lang.Label("Para"),
                "From" => Languages.Lang.Label("De"),
                _ => Languages.Lang.Label("Desconhecido"),
            };
        }

        /// <summary>
        /// Report mode reads SMS elements from the Logs Table source; otherwise AndroidBO reads the
        /// files under SMS/CallLog.
        /// </summary>
        internal static List<SMSMensagens> GetSMSMensagensCallLog(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<SMSMensagens>();
                lista = GetSMSMensagensXml(dispositivo, "Logs Table");

                return lista;
            }

            return AndroidBO.GetSMSCallLog(dispositivo.ListaArquivosDados["SMS"]["CallLog"], dispositivo);
        }

        /// <summary>
        /// The report source here is SIM Card, while the non-report branch reads the files under
        /// SMS/Nativo.
        /// </summary>
        internal static List<SMSMensagens> GetSMSMensagensSIMCard(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<SMSMensagens>();
                lista = GetSMSMensagensXml(dispositivo, "SIM Card");

                return lista;
            }

            return AndroidBO.GetSMSNativo(dispositivo.ListaArquivosDados["SMS"]["Nativo"], dispositivo);
        }

        /// <summary>
        /// In report mode, IMS messages come from InstantMessage elements rather than SMS elements.
        /// </summary>
        internal static List<SMSMensagens> GetSMSMensagensIMS(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<SMSMensagens>();
                lista = GetIMSMensagensXml(dispositivo);

                return lista;
            }

            return AndroidBO.GetSMSIMS(dispositivo.ListaArquivosDados["SMS"]["IMS"], dispositivo);
        }

        private static List<SMSMensagens> GetSMSMensagensXml(Dispositivo dispositivo, string tipo)
        {
            var listaSMSDispositivo = new List<SMSMensagens>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                            && xmlReader.LocalName == "modelType"
                            && xmlReader.GetAttribute("type") == "SMS")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaSMSDispositivo.AddRange(MontarSMSDoRelatorioXml(el, tipo, dispositivo));
                        }
                    }
                }
            }
            return listaSMSDispositivo;
        }

        /// <summary>
        /// Each InstantMessage element is read once and filtered twice, first for Android CallLog
        /// database and then for IMS Service. So all messages of the first source come before those
        /// of the second, and both start their ids at 1.
        /// </summary>
        private static List<SMSMensagens> GetIMSMensagensXml(Dispositivo dispositivo)
        {
            var lista = new List<SMSMensagens>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "InstantMessage")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            var sms = MontarIMSDoRelatorioXml(el, "Android CallLog database", dispositivo);

                            lista.AddRange(sms);

                            var sms2 = MontarIMSDoRelatorioXml(el, "IMS Service", dispositivo);

                            lista.AddRange(sms2);
                        }
                    }
                }
            }

            return lista;
        }

        /// <summary>
        /// Builds the SMS items of one source. Elements without a Party child are left out, and any
        /// exception skips the element without a message. Neither case uses up an id.
        /// </summary>
        private static IEnumerable<SMSMensagens> MontarSMSDoRelatorioXml(XElement sms, string tipo, Dispositivo dispositivo)
        {
            var smsElements = RelatorioExtracaoHelper.GetElementos(sms, tipo);
            var listaSMS = new List<SMSMensagens>();

            int idSMS = 1;
            foreach (var smsElement in smsElements)
            {
                try
                {
                    var listaContatos = dispositivo.Contatos;
                    var sMS = new SMSMensagens();
                    sMS.Id = idSMS;
                    sMS.DataMensagem = RelatorioExtracaoHelper.GetValorAtributoData(smsElement, "TimeStamp");
                    var partyElement = RelatorioExtracaoHelper.GetElementoPorTipo(smsElement.Elements(), "Party");
                    if (partyElement != null)
                    {
                        // The first child of the party gives both the direction, through Role, and
                        // the number, through Identifier.
                        var conversa = partyElement.Elements().FirstOrDefault();
                        sMS.EnviadaRecebida = GetSMSEnviadoRecebido(conversa);
                        sMS.TextoMensagem = RelatorioExtracaoHelper.GetValorAtributo(smsElement, "Body");
                        var numero = RelatorioExtracaoHelper.GetValorAtributo(conversa, "Identifier");

                        // A missing identifier becomes an empty string, so SomenteNumeros and the
                        // length test below always have a value to work on.
                        if (string.IsNullOrEmpty(numero)) { numero = ""; }
                        var numeroSomenteDigitos = numero.SomenteNumeros();

                        // A contact matches when any of its stored numbers contains these digits.
                        // The eight-digit minimum then rejects short keys, including the empty one
                        // that every number contains. For example, 1234 could find some contact,
                        // but that match is discarded.
                        var cont = listaContatos.FirstOrDefault(x => x.Numeros.Any(y => y.Numero.Contains(numeroSomenteDigitos)));
                        if (cont != null && numeroSomenteDigitos.Length >= 8)
                        {
                            sMS.Contato = cont;
                            sMS.NomeContato = cont.Nome;
                            // TelefoneContato takes the contact's line-break-joined list of
                            // numbers, not the number from the message.
                            sMS.TelefoneContato = cont.Numero;
                        }
                        else
                        {
                            sMS.NomeContato = Languages.Lang.Label("Desconhecido");
                            sMS.TelefoneContato = numero;
                        }

                        sMS.ArquivoOrigem = "";
                        // Origem is the Tabela_de_Log label whatever source was requested.
                        sMS.Origem = Languages.Lang.Label("Tabela_de_Log");

                        idSMS++;
                        listaSMS.Add(sMS);
                    }

                }
                catch (Exception)
                {
                    continue;
                }

            }

            return listaSMS;
        }

        /// <summary>
        /// Matches contacts the same way as MontarSMSDoRelatorioXml, with some differences.
        /// Direction and number come from the message's From and To children rather than from a
        /// Role, and Origem comes from the element's Source attribute. There is no try/catch here,
        /// so an exception leaves this method and the whole report scan.
        /// </summary>
        private static IEnumerable<SMSMensagens> MontarIMSDoRelatorioXml(XElement sms, string tipo, Dispositivo dispositivo)
        {
            var smsElements = RelatorioExtracaoHelper.GetElementos(sms, tipo);
            var listaSMS = new List<SMSMensagens>();

            int idSMS = 1;
            foreach (var smsElement in smsElements)
            {
                SMSMensagens sMS = new SMSMensagens();
                sMS.Id = idSMS;
                sMS.DataMensagem = RelatorioExtracaoHelper.GetValorAtributoData(smsElement, "TimeStamp");
                var partyElement = RelatorioExtracaoHelper.GetElementoPorTipo(smsElement.Elements(), "Party");
                var conversa = partyElement.Elements().FirstOrDefault();
                sMS.EnviadaRecebida = GetIMSEnviadoRecebido(smsElement);
                sMS.TextoMensagem = RelatorioExtracaoHelper.GetValorAtributo(smsElement, "Body");
                var numero = GetNumeroIMS(smsElement);
                var listaContatos = dispositivo.Contatos;

                if (string.IsNullOrEmpty(numero)) { numero = ""; }
                var numeroSomenteDigitos = numero.SomenteNumeros();

                var cont = listaContatos.FirstOrDefault(x => x.Numeros.Any(y => y.Numero.Contains(numeroSomenteDigitos)));
                if (cont != null && numeroSomenteDigitos.Length >= 8)
                {
                    sMS.Contato = cont;
                    sMS.NomeContato = cont.Nome;
                    sMS.TelefoneContato = cont.Numero;
                }
                else
                {
                    sMS.NomeContato = Languages.Lang.Label("Desconhecido");
                    sMS.TelefoneContato = numero;
                }

                sMS.ArquivoOrigem = "report.xml";
                sMS.Origem = RelatorioExtracaoHelper.GetValorAtributo(smsElement, "Source");
                idSMS++;
                listaSMS.Add(sMS);
            }
            return listaSMS;
        }

        /// <summary>
        /// If the first child of From is an element named empty, the message is treated as sent and
        /// the Identifier is read from the first child of To. Otherwise it is read from the first
        /// child of From.
        /// </summary>
        private static string GetNumeroIMS(XElement element)
        {
            var parti = element.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == "From");
            //pode ser que as mensagens enviadas estão no elemento "To"
            if (parti.Elements().FirstOrDefault().Name.LocalName == "empty")
            {
                parti = element.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == "To");
                return RelatorioExtracaoHelper.GetValorAtributo(parti.Elements().FirstOrDefault(), "Identifier");
            }

            return RelatorioExtracaoHelper.GetValorAtributo(parti.Elements().FirstOrDefault(), "Identifier");
        }

        /// <summary>
        /// Uses the same empty-From test as GetNumeroIMS, so a message counts as Enviada exactly
        /// when its number was taken from To.
        /// </summary>
        private static string GetIMSEnviadoRecebido(XElement element)
        {
            var party = element.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == "From");
            //pode ser que as mensagens enviadas estão no elemento "To"
            if (party.Elements().FirstOrDefault().Name.LocalName == "empty")
            {
                return Languages.Lang.Label("Enviada");
            }

            return Languages.Lang.Label("Recebida");
        }

        /// <summary>
        /// Maps the party's Role: To marks a message sent to that party, From one received from it,
        /// and anything else Desconhecido.
        /// </summary>
        private static string GetSMSEnviadoRecebido(XElement element)
        {
            return (RelatorioExtracaoHelper.GetValorAtributo(element, "Role")) switch
            {
                "To" => Languages.Lang.Label("Enviada"),
                "From" => Languages.Lang.Label("Recebida"),
                _ => Languages.Lang.Label("Desconhecido"),
            };
        }

        /// <summary>
        /// Always reads the report for the Native Messages source, with messages built and filtered
        /// by date.
        /// </summary>
        internal static List<Chat> GetChatsNativo(Dispositivo dispositivo, DateTime? dataInicio = null, DateTime? dataFim = null)
        {
            return MontarChatsRelatorioXml(dispositivo, "Native Messages", dataInicio, dataFim);
        }

        /// <summary>
        /// Collects the group chats of the four WhatsApp variants without building their messages.
        /// somenteGrupos keeps only chats with at least two participants besides the phone owner.
        /// Each of the four calls parses the whole report again.
        /// </summary>
        internal static List<Chat> GetGruposChatsWhatsApp(Dispositivo dispositivo)
        {
            var listaChats = new List<Chat>();
            listaChats.AddRange(MontarChatsRelatorioXml(dispositivo, "WhatsApp", null, null, false, null, true));
            listaChats.AddRange(MontarChatsRelatorioXml(dispositivo, "WhatsApp Business", null, null, false, null, true));
            listaChats.AddRange(MontarChatsRelatorioXml(dispositivo, "WhatsApp (Parallel Space)", null, null, false, null, true));
            listaChats.AddRange(MontarChatsRelatorioXml(dispositivo, "GBWhatsApp", null, null, false, null, true));
            return listaChats;
        }

        /// <summary>
        /// Report mode uses fonte as the source name; otherwise AndroidBO reads the given database
        /// file with the same date range.
        /// </summary>
        internal static List<Chat> GetChatsWhatsApp(Dispositivo dispositivo, FileInfo arquivo, string fonte, DateTime? dataInicio = null, DateTime? dataFim = null)
        {
            if (dispositivo.UsarRelatorio)
            {
                return MontarChatsRelatorioXml(dispositivo, tipo: fonte, dataInicio: dataInicio, dataFim: dataFim);
            }

            return AndroidBO.GetConversasWhatsApp(dispositivo, arquivo, dataInicio, dataFim);
        }

        /// <summary>
        /// Without identificadores, every chat of the four variants is returned. With a list, only
        /// chats whose Id attribute equals one of its entries are returned, and an empty list
        /// returns none.
        /// </summary>
        internal static IEnumerable<Chat> GetChatsWhatsAppPelosIdentificadores(Dispositivo dispositivo, List<string> identificadores = null, DateTime? dataInicio = null, DateTime? dataFinal = null, bool montarMensagens = true)
        {
            var listaChats = new List<Chat>();
            listaChats.AddRange(MontarChatsRelatorioXml(dispositivo, "WhatsApp", dataInicio, dataFinal, montarMensagens, identificadores));
            listaChats.AddRange(MontarChatsRelatorioXml(dispositivo, "WhatsApp Business", dataInicio, dataFinal, montarMensagens, identificadores));
            listaChats.AddRange(MontarChatsRelatorioXml(dispositivo, "GBWhatsApp", dataInicio, dataFinal, montarMensagens, identificadores));
            listaChats.AddRange(MontarChatsRelatorioXml(dispositivo, "WhatsApp (Parallel Space)", dataInicio, dataFinal, montarMensagens, identificadores));

            return listaChats;
        }

        /// <summary>
        /// The non-report branch passes only the database files; the dates and montarMensagens are
        /// not forwarded to it.
        /// </summary>
        internal static List<Chat> GetChatsMessenger(Dispositivo dispositivo, IEnumerable<string> arquivosBD = null, DateTime? dataInicio = null, DateTime? dataFim = null, bool montarMensagens = true)
        {
            if (dispositivo.UsarRelatorio)
            {
                return MontarChatsRelatorioXml(dispositivo, "Facebook Messenger", dataInicio, dataFim, montarMensagens);
            }
            return AndroidBO.GetConversasMessenger(dispositivo, arquivosBD);
        }

        /// <summary>
        /// Same split for the Instagram source; in the non-report branch AndroidBO receives only
        /// the device.
        /// </summary>
        internal static List<Chat> GetChatsInstagram(Dispositivo dispositivo, DateTime? dataInicio = null, DateTime? dataFim = null, bool montarMensagens = true)
        {
            if (dispositivo.UsarRelatorio)
            {
                return MontarChatsRelatorioXml(dispositivo, "Instagram", dataInicio, dataFim, montarMensagens);
            }

            return AndroidBO.GetConversasInstagram(dispositivo);
        }

        /// <summary>
        /// Scans for Chat elements and forwards every filter unchanged to the builder for each one.
        /// </summary>
        internal static List<Chat> MontarChatsRelatorioXml(Dispositivo dispositivo, string tipo, DateTime? dataInicio = null, DateTime? dataFim = null, bool montarMensagens = true, List<string> identificadores = null, bool somenteGrupos = false)
        {
            var listaChats = new List<Chat>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "Chat")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaChats.AddRange(MontarChatsDoRelatorioXml(el, tipo, dispositivo, dataInicio, dataFim, montarMensagens, identificadores, somenteGrupos));
                        }
                    }
                }
            }
            return listaChats;
        }

        /// <summary>
        /// For each chat of the source, in this order: filter by identifier, resolve participants
        /// against dispositivo.Contatos, drop non-groups when asked, then build the messages if
        /// requested. idConversa advances only for chats that are kept.
        /// </summary>
        private static IEnumerable<Chat> MontarChatsDoRelatorioXml(XElement chats, string tipo, Dispositivo dispositivo, DateTime? dataInicio, DateTime? dataFim, bool montarMensagens = true, List<string> identificadores = null, bool somenteGrupos = false)
        {
            var chatsElements = RelatorioExtracaoHelper.GetElementos(chats, tipo);
            var listChats = new List<Chat>();

            int idConversa = 1;
            foreach (var chatsElement in chatsElements)
            {
                var chat = new Chat();
                chat.Id = idConversa;
                chat.Identificador = RelatorioExtracaoHelper.GetValorAtributo(chatsElement, "Id");

                // Checked before participants are resolved, so a chat that is filtered out costs
                // no contact lookups.
                if (!ValidarIdentificadoresChat(identificadores, chat.Identificador))
                {
                    continue;
                }

                chat.ListaParticipantes = GetParticipantesChat(chatsElement, dispositivo.Contatos);

                // Participants exclude the phone owner. A one-to-one chat therefore has a count of
                // 1 and is skipped here, and a chat with no other party has 0 and is skipped too.
                if (somenteGrupos && chat.ListaParticipantes.Count <= 1)
                {
                    continue;
                }

                chat.Participantes = GetParticipantsGrupoString(chat.ListaParticipantes);
                // A one-to-one chat takes the name of its only participant: the contact's Nome, or
                // the Desconhecido label with the identifier. Otherwise the report's Name
                // attribute is used.
                chat.Nome = chat.ListaParticipantes.Count == 1 ? chat.ListaParticipantes[0].Nome : RelatorioExtracaoHelper.GetValorAtributo(chatsElement, "Name");
                // Imagem is a file name made from the identifier plus .j; it is not checked
                // against the file list here.
                chat.Imagem = chat.Identificador + ".j";
                chat.Origem = tipo;
                // When montarMensagens is false the list is empty, so the count and both dates
                // below become 0 and null.
                chat.ListaMensagens = montarMensagens ? GetListaMensagens(chatsElement, dispositivo.ListaArquivos, chat.ListaParticipantes, dataInicio, dataFim) : new List<ChatMensagens>();

                chat.QuantidadeMensagens = chat.ListaMensagens.Count;
                chat.QuantidadeParticipantes = chat.ListaParticipantes.Count;
                // The first and last dates are taken after GetListaMensagens has applied the date
                // range, so they describe only the messages kept.
                chat.DataPrimeiraMensagem = chat.QuantidadeMensagens > 0 ? chat.ListaMensagens.OrderBy(m => m.Data).FirstOrDefault().Data : null;
                chat.DataUltimaMensagem = chat.QuantidadeMensagens > 0 ? chat.ListaMensagens.OrderByDescending(m => m.Data).FirstOrDefault().Data : null;

                idConversa++;
                listChats.Add(chat);
            }

            return listChats;
        }

        /// <summary>
        /// A null list means no filter, while an empty list matches nothing. The comparison is
        /// exact and case-sensitive.
        /// </summary>
        private static bool ValidarIdentificadoresChat(List<string> identificadores, string identificador)
        {
            if (identificadores == null)
            {
                return true;
            }

            return identificadores.Any(x => x == identificador);
        }

        /// <summary>
        /// Builds the messages of one chat from its InstantMessage child. Type and card come from
        /// the first attachment, the sender from the From and To parties, and the media path from
        /// an exact file name. Messages outside dataInicio and dataFinal are then dropped. The chat
        /// element is expected to contain that InstantMessage child.
        /// </summary>
        private static List<ChatMensagens> GetListaMensagens(XElement chatXml, ObservableCollection<FileInfo> listaArquivos, List<ContatoExplorador> participantes, DateTime? dataInicio, DateTime? dataFinal)
        {
            var listMensagens = new List<ChatMensagens>();
            XElement messageElement = RelatorioExtracaoHelper.GetElementoPorTipo(chatXml.Elements(), "InstantMessage");
            int idMensagem = 1;

            foreach (XElement message in messageElement.Elements())
            {
                ChatMensagens mensagem = new ChatMensagens();

                mensagem.Id = idMensagem;
                mensagem.Tipo = GetTipoDeMensagem(message);
                mensagem.Card = GetCardMensagem(message);
                mensagem.Texto = RelatorioExtracaoHelper.GetValorAtributo(message, "Body");
                mensagem.Data = RelatorioExtracaoHelper.GetValorAtributoData(message, "TimeStamp");
                mensagem.IsFromMe = GetMensagemEnviadoRecebido(message);

                // Media paths are looked up only for attachment types. The file name must match
                // exactly, including case, otherwise Midia stays null.
                switch (mensagem.Tipo)
                {
                    case "Imagem":
                    case "Audio":
                    case "Video":
                    case "Audio/Chamada de Video":
                        var nomeArquivo = GetNomeArquivoMensagem(message);
                        mensagem.Midia = listaArquivos.FirstOrDefault(p => p.Name == nomeArquivo)?.FullName;
                        break;
                }

                // Only received messages get a ContatoId and a Participante; on sent messages both
                // are left unset.
                if (mensagem.IsFromMe == "0")
                {
                    mensagem.ContatoId = GetIdentificadorContato(message);
                    // Participante is the name of the participant whose Identificador equals the
                    // sender id exactly. When no participant has that Identificador, the raw id is
                    // shown instead.
                    if (participantes.Where(p => p.Identificador == mensagem.ContatoId).FirstOrDefault() == null)
                    {
                        mensagem.Participante = mensagem.ContatoId;
                    }
                    else
                    {
                        mensagem.Participante = participantes.FirstOrDefault(p => p.Identificador == mensagem.ContatoId)?.Nome;
                    }
                }

                if (mensagem.IsFromMe == "1")
                {
                    mensagem.Enviada = true;
                }
                else
                {
                    mensagem.Enviada = false;
                }

                // Both ends of the range are inclusive, and either bound may be null to leave that
                // side open. The filter runs after the message is fully built, and a skipped
                // message does not advance idMensagem.
                if ((dataInicio != null && mensagem.Data < dataInicio) || (dataFinal != null && mensagem.Data > dataFinal))
                {
                    continue;
                }

                listMensagens.Add(mensagem);
                idMensagem++;
            }

            return listMensagens;
        }

        /// <summary>
        /// Returns the Filename of the first attachment. The message is expected to have a child
        /// named Attachments, and every child before it to carry a name attribute.
        /// </summary>
        private static string GetNomeArquivoMensagem(XElement chatXml)
        {
            var nomeArquivo = chatXml.Elements().FirstOrDefault(x => x.Attribute("name").Value == "Attachments").Elements();
            return RelatorioExtracaoHelper.GetValorAtributo(nomeArquivo.FirstOrDefault(), "Filename");
        }

        /// <summary>
        /// Same From/To rule as GetNumeroIMS: when the first child of From is an empty element, the
        /// identifier comes from To.
        /// </summary>
        private static string GetIdentificadorContato(XElement element)
        {
            XElement partyInfo = element.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == "From");

            //pode ser que as mensagens enviadas estão no elemento "To"
            if (partyInfo.Elements().FirstOrDefault().Name.LocalName == "empty")
            {
                partyInfo = element.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == "To");
                return RelatorioExtracaoHelper.GetValorAtributo(partyInfo.Elements().FirstOrDefault(), "Identifier");
            }

            return RelatorioExtracaoHelper.GetValorAtributo(partyInfo.Elements().FirstOrDefault(), "Identifier");
        }

        /// <summary>
        /// Returns "1" for a sent message and "0" otherwise. A message counts as sent when From's
        /// first child is an empty element, or when the first party in From has IsPhoneOwner equal
        /// to the exact string True.
        /// </summary>
        private static string GetMensagemEnviadoRecebido(XElement element)
        {
            var partyInfo = element.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == "From");
            if (partyInfo.Elements().FirstOrDefault().Name.LocalName == "empty")
            {
                return "1";
            }

            if (RelatorioExtracaoHelper.GetValorAtributo(partyInfo.Elements().FirstOrDefault(), "IsPhoneOwner") == "True")
            {
                return "1";
            }

            return "0";
        }

        /// <summary>
        /// Card is the raw ContentType of the first attachment, or "text" when there is no
        /// attachment; with several attachments only the first counts.
        /// </summary>
        private static string GetCardMensagem(XElement mensagemXml)
        {
            var arquivos = mensagemXml.Elements().FirstOrDefault(x => x.Attribute("name").Value == "Attachments").Elements();
            if (arquivos.Count() > 0)
            {
                var mimeTipo = RelatorioExtracaoHelper.GetValorAtributo(arquivos.FirstOrDefault(), "ContentType");
                return mimeTipo;
            }
            return "text";
        }

        /// <summary>
        /// Maps the first attachment's ContentType by its prefix: image/jpeg gives Imagem,
        /// audio/ogg gives Audio, video/mp4 gives Video. Any other type, an empty type, or no
        /// attachment at all gives Texto.
        /// </summary>
        private static string GetTipoDeMensagem(XElement mensagemXml)
        {
            var arquivos = mensagemXml.Elements().FirstOrDefault(x => x.Attribute("name").Value == "Attachments").Elements();
            if (arquivos.Count() > 0)
            {
                var mimeTipo = RelatorioExtracaoHelper.GetValorAtributo(arquivos.FirstOrDefault(), "ContentType");
                if (string.IsNullOrEmpty(mimeTipo)) { return "Texto"; }
                if (mimeTipo.StartsWith("image"))
                {
                    return "Imagem";
                }
                if (mimeTipo.StartsWith("audio"))
                {
                    return "Audio";
                }
                if (mimeTipo.StartsWith("video"))
                {
                    return "Video";
                }
            }
            return "Texto";
        }

        /// <summary>
        /// Returns one ContatoExplorador per Party child that is not the phone owner, in report
        /// order. The owner is recognized by IsPhoneOwner equal to True, and the chat element is
        /// expected to have a Party child.
        /// </summary>
        private static List<ContatoExplorador> GetParticipantesChat(XElement chatXml, List<ContatoExplorador> contatos)
        {
            var listaParticipantes = new List<ContatoExplorador>();
            var participantes = RelatorioExtracaoHelper.GetElementoPorTipo(chatXml.Elements(), "Party");
            foreach (XElement p in participantes.Elements())
            {
                var isPhoneOwner = RelatorioExtracaoHelper.GetValorAtributo(p, "IsPhoneOwner");
                if (isPhoneOwner != "True")
                {
                    var identificador = RelatorioExtracaoHelper.GetValorAtributo(p, "Identifier");
                    listaParticipantes.Add(GetContatoCelularPeloIdentificador(identificador, contatos));
                }
            }

            return listaParticipantes;
        }

        private static ContatoExplorador GetContatoCelularPeloIdentificador(string identificador, List<ContatoExplorador> contatos)
        {
            if (contatos.Any(con => con.Identificador.Contains(identificador.Split("@")[0])))
            {
                return contatos.First(con => con.Identificador.Contains(identificador.Split("@")[0]));
            }
            else
            {
                return new ContatoExplorador()
                {
                    Identificador = identificador,
                    Nome = Languages.Lang.Label("Desconhecido") + " (" + identificador + ")",
                    Origem = Languages.Lang.Label("WhatsApp")
                };
            }
        }

        /// <summary>
        /// Joins the participants' identifiers with line breaks in list order; an empty list gives
        /// an empty string.
        /// </summary>
        private static string GetParticipantsGrupoString(List<ContatoExplorador> listaParticipantes)
        {
            string identificadores = string.Empty;
            foreach (ContatoExplorador identificador in listaParticipantes)
            {
                if (string.IsNullOrEmpty(identificadores))
                {
                    identificadores = identificador.Identificador;
                }
                else { identificadores = identificadores + "\n" + identificador.Identificador; }
            }

            return identificadores;
        }

        /// <summary>
        /// Report mode reads Gmail entries from the report. Otherwise, a file name starting with
        /// bigTopDataDB selects the BigTopData reader and any other name the plain Gmail reader.
        /// </summary>
        internal static List<Emails> GetEmails(Dispositivo dispositivo, FileInfo arquivo, string email)
        {
            if (dispositivo.UsarRelatorio)
            {
                return MontarEmailsRelatorioXml(dispositivo, email);
            }

            if (arquivo.Name.StartsWith("bigTopDataDB"))
            {
                return AndroidBO.GetEmailGmailBigTopData(arquivo, email);
            }

            return AndroidBO.GetEmailsGmail(arquivo, email);
        }

        /// <summary>
        /// Keeps only Gmail messages where email is exactly the sender or the first recipient, and
        /// marks a message sent when it is the sender. idEmail is declared inside the loop over
        /// Email elements, so ids restart at 1 for each one.
        /// </summary>
        private static List<Emails> MontarEmailsRelatorioXml(Dispositivo dispositivo, string email)
        {
            var listaEmails = new List<Emails>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                            && xmlReader.LocalName == "modelType"
                            && xmlReader.GetAttribute("type") == "Email")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            if (el != null)
                            {
                                var gmailElements = RelatorioExtracaoHelper.GetElementos(el, "Gmail");

                                int idEmail = 1;
                                foreach (var gmailElement in gmailElements)
                                {
                                    var emailMensagem = new Emails();
                                    emailMensagem.Id = idEmail;
                                    emailMensagem.De = GetRemetenteDestinatarioEmail(gmailElement, "From");
                                    emailMensagem.Para = GetRemetenteDestinatarioEmail(gmailElement, "To");

                                    // The comparison is exact and case-sensitive, and only the
                                    // first recipient is checked.
                                    if (emailMensagem.De != email && emailMensagem.Para != email) { continue; }

                                    // When the account is both sender and recipient, the message
                                    // counts as sent.
                                    emailMensagem.Tipo = (emailMensagem.De == email) ? Languages.Lang.Label("Enviada") : Languages.Lang.Label("Recebida");
                                    emailMensagem.Titulo = RelatorioExtracaoHelper.GetValorAtributo(gmailElement, "Subject");
                                    emailMensagem.Corpo = RelatorioExtracaoHelper.GetValorAtributo(gmailElement, "Body");
                                    emailMensagem.DataEnvio = RelatorioExtracaoHelper.GetValorAtributoData(gmailElement, "TimeStamp");
                                    idEmail++;
                                    listaEmails.Add(emailMensagem);
                                }
                            }

                        }
                    }
                }
            }

            return listaEmails;
        }

        /// <summary>
        /// Reads the Identifier of the first party under the child named tipo, From or To. An empty
        /// string is returned when that child has no elements or its first one is an element named
        /// empty. The element is expected to have a child with that name.
        /// </summary>
        private static string GetRemetenteDestinatarioEmail(XElement element, string tipo)
        {
            XElement fromInfo = element.Elements().FirstOrDefault(x => x.Attribute("name")?.Value == tipo);
            if (fromInfo.Elements().FirstOrDefault() == null) { return ""; }

            if (fromInfo.Elements().FirstOrDefault()?.Name.LocalName == "empty") { return ""; }

            return RelatorioExtracaoHelper.GetValorAtributo(fromInfo.Elements().FirstOrDefault(), "Identifier");
        }

        /// <summary>
        /// Report mode reads Location elements for the given source. Otherwise tipo selects the
        /// AndroidBO reader: the Google names, Facebook and any unknown name all go to
        /// GetLocalizacoesGoogle, and arquivoBD is used only for the two WhatsApp names.
        /// </summary>
        internal static List<GpsLocations> GetLocalizações(Dispositivo dispositivo, string tipo, FileInfo arquivoBD = null)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<GpsLocations>();
                lista = GetLocalizacoesRaletorioXML(dispositivo, tipo);

                return lista;
            }

            switch (tipo)
            {
                case "Google Maps":
                case "Chrome":
                case "Gmail":
                    {
                        return AndroidBO.GetLocalizacoesGoogle(dispositivo);
                    }
                case "WhatsApp":
                case "WhatsApp (Parallel Space)":
                    {
                        return AndroidBO.GetLocalizacoesWhatsApp(arquivoBD);
                    }
                case "Nativo":
                    {
                        return ExploradorCelularesHelper.GetArquivosLocalizacaoGPS(dispositivo);
                    }
                case "Facebook":
                    {
                        return AndroidBO.GetLocalizacoesGoogle(dispositivo);
                    }
                default:
                    return AndroidBO.GetLocalizacoesGoogle(dispositivo);
            }
        }

        private static List<GpsLocations> GetLocalizacoesRaletorioXML(Dispositivo dispositivo, string tipo)
        {
            var listaLocalizacoesDispositivo = new List<GpsLocations>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "Location")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaLocalizacoesDispositivo.AddRange(MontarLocalizacoesDoRelatorioXml(el, tipo, dispositivo));
                        }
                    }
                }
            }
            return listaLocalizacoesDispositivo;
        }

        /// <summary>
        /// The coordinates sit in a Coordinate element nested inside another Coordinate element. A
        /// location without that nesting is dropped and does not advance the id. Latitude,
        /// longitude and elevation are kept as the text the helper returns.
        /// </summary>
        private static IEnumerable<GpsLocations> MontarLocalizacoesDoRelatorioXml(XElement locationsXml, string tipo, Dispositivo dispositivo)
        {
            var locationsElements = RelatorioExtracaoHelper.GetElementos(locationsXml, tipo);
            var listaLocalizacoes = new List<GpsLocations>();

            int idLocais = 1;
            foreach (var gps in locationsElements)
            {
                var gpsLocal = new GpsLocations();
                gpsLocal.Id = idLocais;

                XElement parentValue = RelatorioExtracaoHelper.GetElementoPorTipo(gps.Elements(), "Coordinate");
                XElement coordinateElement = parentValue == null ? null : RelatorioExtracaoHelper.GetElementoPorTipo(parentValue.Elements(), "Coordinate");

                if (coordinateElement != null)
                {
                    gpsLocal.Latitude = RelatorioExtracaoHelper.GetValorAtributo(coordinateElement, "Latitude");
                    gpsLocal.Longitude = RelatorioExtracaoHelper.GetValorAtributo(coordinateElement, "Longitude");
                    gpsLocal.Altitude = RelatorioExtracaoHelper.GetValorAtributo(coordinateElement, "Elevation");
                    gpsLocal.Data = RelatorioExtracaoHelper.GetValorAtributoData(gps, "TimeStamp");
                    gpsLocal.Descricao = RelatorioExtracaoHelper.GetValorAtributo(gps, "Description");
                    gpsLocal.ArquivoOrigem = "report.xml";
                    gpsLocal.Origem = tipo;
                    idLocais++;
                    listaLocalizacoes.Add(gpsLocal);
                }
            }
            return listaLocalizacoes;
        }

        /// <summary>
        /// Report mode reads CalendarEntry elements; otherwise the first file under
        /// Calendario/Google goes to AndroidBO.
        /// </summary>
        internal static List<CalendarGrid> GetCalendariosGoogle(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<CalendarGrid>();
                lista = GetCalendariosRelatorioXml(dispositivo);

                return lista;
            }
            return AndroidBO.GetCaledarioGoogle(dispositivo.ListaArquivosDados["Calendario"]["Google"].FirstOrDefault());
        }

        private static List<CalendarGrid> GetCalendariosRelatorioXml(Dispositivo dispositivo)
        {
            var listaCalendarios = new List<CalendarGrid>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "CalendarEntry")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaCalendarios.AddRange(MontarCalendarioXml(el));
                        }
                    }
                }
            }
            return listaCalendarios;
        }

        /// <summary>
        /// Every child of the CalendarEntry element is taken as an entry, with no source filter.
        /// The start and end dates are stored as text through ToString().
        /// </summary>
        private static IEnumerable<CalendarGrid> MontarCalendarioXml(XElement calendarXml)
        {
            var calendarios = calendarXml.Elements();
            var listaCalendario = new List<CalendarGrid>();

            int idcalendario = 1;
            foreach (var calendario in calendarios)
            {
                var calendarioGrid = new CalendarGrid();
                calendarioGrid.Id = idcalendario;
                calendarioGrid.Categoria = RelatorioExtracaoHelper.GetValorAtributo(calendario, "Category");
                calendarioGrid.Descricao = RelatorioExtracaoHelper.GetValorAtributo(calendario, "Subject");
                calendarioGrid.DataIni = RelatorioExtracaoHelper.GetValorAtributoData(calendario, "StartDate").ToString();
                calendarioGrid.DataFin = RelatorioExtracaoHelper.GetValorAtributoData(calendario, "EndDate").ToString();
                calendarioGrid.Repete = RelatorioExtracaoHelper.GetValorAtributo(calendario, "RepeatRule");
                calendarioGrid.RepeteData = RelatorioExtracaoHelper.GetValorAtributo(calendario, "RepeatUntil");

                idcalendario++;
                listaCalendario.Add(calendarioGrid);
            }
            return listaCalendario;
        }

        /// <summary>
        /// In report mode tipo is the source name. Otherwise Chrome, Chrome : synced data, Android
        /// Browser and Nativo each pick an AndroidBO reader over arquivosHistorico, and Gmail or
        /// any other name gives an empty list.
        /// </summary>
        internal static List<HistoricoWeb> GetHistoricosDeNavegacao(Dispositivo dispositivo, string tipo, IEnumerable<FileInfo> arquivosHistorico = null)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<HistoricoWeb>();
                lista = GetHistoricoDeNavegacaoRelatorioXml(dispositivo, tipo);

                return lista;
            }

            switch (tipo)
            {
                case "Chrome":
                    {
                        return AndroidBO.GetHistoricosChrome(arquivosHistorico);
                    }

                case "Chrome : synced data":
                    {
                        return AndroidBO.GetHistoricosChromeSincronizado(arquivosHistorico);
                    }

                case "Android Browser":
                case "Nativo":
                    {
                        return AndroidBO.GetHistoricosNativo(arquivosHistorico);
                    }

                case "Gmail":
                    {
                        return new List<HistoricoWeb>();
                    }
                default:
                    return new List<HistoricoWeb>();
            }
        }

        private static List<HistoricoWeb> GetHistoricoDeNavegacaoRelatorioXml(Dispositivo dispositivo, string tipo)
        {
            var listaHistorico = new List<HistoricoWeb>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "VisitedPage")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaHistorico.AddRange(MontarHistoricoNavegacaoDoRelatorioXml(el, tipo, dispositivo));
                        }
                    }
                }
            }
            return listaHistorico;
        }

        /// <summary>
        /// Builds one HistoricoWeb per VisitedPage entry of the source, dated by its LastVisited
        /// attribute and labelled with the requested source.
        /// </summary>
        private static IEnumerable<HistoricoWeb> MontarHistoricoNavegacaoDoRelatorioXml(XElement locationsXml, string tipo, Dispositivo dispositivo)
        {
            var historicoNavegacaoElements = RelatorioExtracaoHelper.GetElementos(locationsXml, tipo);
            var listaHistorico = new List<HistoricoWeb>();

            int idEmail = 1;
            foreach (var historicoElement in historicoNavegacaoElements)
            {
                var historicoNavegacaoWeb = new HistoricoWeb();
                historicoNavegacaoWeb.Id = idEmail;
                historicoNavegacaoWeb.Data = RelatorioExtracaoHelper.GetValorAtributoData(historicoElement, "LastVisited");
                historicoNavegacaoWeb.Titulo = RelatorioExtracaoHelper.GetValorAtributo(historicoElement, "Title");
                historicoNavegacaoWeb.Url = RelatorioExtracaoHelper.GetValorAtributo(historicoElement, "Url");
                historicoNavegacaoWeb.Origem = tipo;
                historicoNavegacaoWeb.ArquivoOrigem = "report.xml";

                idEmail++;
                listaHistorico.Add(historicoNavegacaoWeb);
            }
            return listaHistorico;
        }

        /// <summary>
        /// The non-report branch reads the files carried by eventoRequest, not the device's own
        /// file lists.
        /// </summary>
        internal static List<InstalledApps> GetAplicativosInstalados(Dispositivo dispositivo, EventoRequesicao eventoRequest)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<InstalledApps>();
                lista = GetAplicativosInstaladosRelatorioXml(dispositivo);

                return lista;
            }
            return AndroidBO.GetAplicativosInstalados(eventoRequest.ListaArquivos);
        }

        private static List<InstalledApps> GetAplicativosInstaladosRelatorioXml(Dispositivo dispositivo)
        {
            var listaAplicativo = new List<InstalledApps>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "InstalledApplication")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaAplicativo.AddRange(MontarAplicativoInstaladoRelatorioXml(el, dispositivo));
                        }
                    }
                }
            }
            return listaAplicativo;
        }

        /// <summary>
        /// Every child of the InstalledApplication element becomes an app with its Name and
        /// Identifier; there is no source filter.
        /// </summary>
        private static IEnumerable<InstalledApps> MontarAplicativoInstaladoRelatorioXml(XElement aplicativosXml, Dispositivo dispositivo)
        {
            var aplicativosElements = aplicativosXml.Elements();
            var listaAplicativo = new List<InstalledApps>();

            int idcalendario = 1;
            foreach (var aplicativo in aplicativosElements)
            {
                var aplicativoModel = new InstalledApps();
                aplicativoModel.Id = idcalendario;
                aplicativoModel.Nome = RelatorioExtracaoHelper.GetValorAtributo(aplicativo, "Name");
                aplicativoModel.Identificador = RelatorioExtracaoHelper.GetValorAtributo(aplicativo, "Identifier");

                idcalendario++;
                listaAplicativo.Add(aplicativoModel);
            }
            return listaAplicativo;
        }

        /// <summary>
        /// Report mode reads Autofill elements; otherwise AndroidBO gets the files under
        /// Autocompletar/Web.
        /// </summary>
        internal static List<AutoFill> GetAutoCompletar(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<AutoFill>();
                lista = GetAutoCompletarRelatorioXml(dispositivo);

                return lista;
            }
            return AndroidBO.GetAutoCompletar(dispositivo.ListaArquivosDados["Autocompletar"]["Web"]);
        }

        private static List<AutoFill> GetAutoCompletarRelatorioXml(Dispositivo dispositivo)
        {
            var listaAutoCompletar = new List<AutoFill>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "Autofill")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaAutoCompletar.AddRange(MontarAutoCompletarRelatorioXml(el, dispositivo));
                        }
                    }
                }
            }
            return listaAutoCompletar;
        }

        /// <summary>
        /// Every child becomes an AutoFill item. Origem comes from each entry's Source attribute,
        /// since no source is requested here.
        /// </summary>
        private static IEnumerable<AutoFill> MontarAutoCompletarRelatorioXml(XElement aplicativosXml, Dispositivo dispositivo)
        {
            var aplicativosElements = aplicativosXml.Elements();
            var listaAplicativo = new List<AutoFill>();

            int id = 1;
            foreach (var aplicativo in aplicativosElements)
            {
                var aplicativoModel = new AutoFill();
                aplicativoModel.Id = id;
                aplicativoModel.Chave = RelatorioExtracaoHelper.GetValorAtributo(aplicativo, "Key");
                aplicativoModel.Valor = RelatorioExtracaoHelper.GetValorAtributo(aplicativo, "Value");
                aplicativoModel.Data = RelatorioExtracaoHelper.GetValorAtributoData(aplicativo, "TimeStamp");
                aplicativoModel.ArquivoOrigem = "report.xml";
                aplicativoModel.Origem = RelatorioExtracaoHelper.GetValorAtributo(aplicativo, "Source");

                id++;
                listaAplicativo.Add(aplicativoModel);
            }
            return listaAplicativo;
        }

        /// <summary>
        /// Report mode reads Cookie elements; otherwise the first file under the Coockies/Web key
        /// goes to AndroidBO.
        /// </summary>
        internal static List<CookiesGrid> GetCookies(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<CookiesGrid>();
                lista = GetCookiesRelatorioXml(dispositivo);

                return lista;
            }

            return AndroidBO.GetCookies(dispositivo.ListaArquivosDados["Coockies"]["Web"].FirstOrDefault());
        }

        private static List<CookiesGrid> GetCookiesRelatorioXml(Dispositivo dispositivo)
        {
            var listaCockies = new List<CookiesGrid>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "Cookie")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaCockies.AddRange(MontarCookiesRelatorioXml(el, dispositivo));
                        }
                    }
                }
            }
            return listaCockies;
        }

        /// <summary>
        /// Each child becomes a cookie row with its name, value, domain, three timestamps, related
        /// application and the Source attribute as origin.
        /// </summary>
        private static IEnumerable<CookiesGrid> MontarCookiesRelatorioXml(XElement cookiesXml, Dispositivo dispositivo)
        {
            var cookies = cookiesXml.Elements();
            var listacookies = new List<CookiesGrid>();

            int id = 1;
            foreach (var cookie in cookies)
            {
                var cookieGrid = new CookiesGrid();
                cookieGrid.Id = id;
                cookieGrid.Nome = RelatorioExtracaoHelper.GetValorAtributo(cookie, "Name");
                cookieGrid.Valor = RelatorioExtracaoHelper.GetValorAtributo(cookie, "Value");
                cookieGrid.Dominio = RelatorioExtracaoHelper.GetValorAtributo(cookie, "Domain");
                cookieGrid.DataUltimoAcesso = RelatorioExtracaoHelper.GetValorAtributoData(cookie, "LastAccessTime");
                cookieGrid.DataCriacao = RelatorioExtracaoHelper.GetValorAtributoData(cookie, "CreationTime");
                cookieGrid.DataExpiracao = RelatorioExtracaoHelper.GetValorAtributoData(cookie, "Expiry");
                cookieGrid.Aplicacao = RelatorioExtracaoHelper.GetValorAtributo(cookie, "RelatedApplication");
                cookieGrid.Origem = RelatorioExtracaoHelper.GetValorAtributo(cookie, "Source");

                id++;
                listacookies.Add(cookieGrid);
            }
            return listacookies;
        }

        /// <summary>
        /// Report mode reads WirelessNetwork elements; otherwise AndroidBO parses the given files.
        /// </summary>
        internal static List<RedeWireless> GetRedesWireless(Dispositivo dispositivo, IEnumerable<FileInfo> arquivosWireless)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<RedeWireless>();
                lista = GetRedesWirelessRelatorioXml(dispositivo);

                return lista;
            }
            return AndroidBO.GetRedesWireless(arquivosWireless);
        }

        private static List<RedeWireless> GetRedesWirelessRelatorioXml(Dispositivo dispositivo)
        {
            var listaRedeWireless = new List<RedeWireless>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "WirelessNetwork")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaRedeWireless.AddRange(MontarRedesWirelessRelatorioXml(el, dispositivo));
                        }
                    }
                }
            }
            return listaRedeWireless;
        }

        /// <summary>
        /// Every child becomes a RedeWireless. TimeStamp, LastAutoConnection and LastConnection are
        /// read as dates; the network ids and the security mode are read as text.
        /// </summary>
        private static IEnumerable<RedeWireless> MontarRedesWirelessRelatorioXml(XElement wirelessXml, Dispositivo dispositivo)
        {
            var wirelessElements = wirelessXml.Elements();
            var listaRedeWireless = new List<RedeWireless>();

            int id = 1;
            foreach (var wirelessNetwork in wirelessElements)
            {
                var wireless = new RedeWireless();
                wireless.Id = id;
                wireless.Ssid = RelatorioExtracaoHelper.GetValorAtributo(wirelessNetwork, "SSId");
                wireless.BSSId = RelatorioExtracaoHelper.GetValorAtributo(wirelessNetwork, "BSSId");
                wireless.Data = RelatorioExtracaoHelper.GetValorAtributoData(wirelessNetwork, "TimeStamp");
                wireless.Security = RelatorioExtracaoHelper.GetValorAtributo(wirelessNetwork, "SecuriyMode");
                wireless.LastAutoJoined = RelatorioExtracaoHelper.GetValorAtributoData(wirelessNetwork, "LastAutoConnection");
                wireless.LastJoined = RelatorioExtracaoHelper.GetValorAtributoData(wirelessNetwork, "LastConnection");

                id++;
                listaRedeWireless.Add(wireless);
            }
            return listaRedeWireless;
        }

        /// <summary>
        /// Report mode reads UserAccount elements; otherwise AndroidBO receives the whole
        /// ContasUsuario entry of ListaArquivosDados.
        /// </summary>
        internal static List<ContasUsuario> GetContasUsuario(Dispositivo dispositivo)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<ContasUsuario>();
                lista = GetContasUsuarioRelatorioXml(dispositivo);

                return lista;
            }
            return AndroidBO.GetContasDoUsuario(dispositivo.ListaArquivosDados["ContasUsuario"]);
        }

        private static List<ContasUsuario> GetContasUsuarioRelatorioXml(Dispositivo dispositivo)
        {
            var listaContasUsuarios = new List<ContasUsuario>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "UserAccount")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaContasUsuarios.AddRange(MontarContasDoUsuarioRelatorioXml(el, dispositivo));
                        }
                    }
                }
            }
            return listaContasUsuarios;
        }

        /// <summary>
        /// Every child becomes an account row holding the user name, password, name, service type,
        /// creation time and source exactly as the report gives them.
        /// </summary>
        private static IEnumerable<ContasUsuario> MontarContasDoUsuarioRelatorioXml(XElement contasXml, Dispositivo dispositivo)
        {
            var contasElements = contasXml.Elements();
            var listaContasUsuario = new List<ContasUsuario>();

            int id = 1;
            foreach (var conta in contasElements)
            {
                var contaUsuario = new ContasUsuario();
                contaUsuario.Id = id;
                contaUsuario.Usuario = RelatorioExtracaoHelper.GetValorAtributo(conta, "UserName");
                contaUsuario.Senha = RelatorioExtracaoHelper.GetValorAtributo(conta, "Password");
                contaUsuario.Descricao = RelatorioExtracaoHelper.GetValorAtributo(conta, "Name");
                contaUsuario.TipoServico = RelatorioExtracaoHelper.GetValorAtributo(conta, "ServiceType");
                contaUsuario.Data = RelatorioExtracaoHelper.GetValorAtributoData(conta, "TimeCreated");
                contaUsuario.Origem = RelatorioExtracaoHelper.GetValorAtributo(conta, "Source");

                id++;
                listaContasUsuario.Add(contaUsuario);
            }

            return listaContasUsuario;
        }

        /// <summary>
        /// Report mode reads SearchedItem elements for the source. Otherwise Android Browser and
        /// Google Maps read arquivoBD, Chrome and Play Store read the device's registered files,
        /// and Gmail or any other name gives an empty list.
        /// </summary>
        internal static List<ItensPesquisados> GetItensPesquisados(Dispositivo dispositivo, string tipo, FileInfo arquivoBD = null)
        {
            if (dispositivo.UsarRelatorio)
            {
                var lista = new List<ItensPesquisados>();
                lista = GetItensPesquisadosRelatorioXml(dispositivo, tipo);

                return lista;
            }

            switch (tipo)
            {
                case "Android Browser":
                    {
                        return AndroidBO.GetItensPesquisadosWebBrowser(arquivoBD);
                    }
                case "Chrome":
                    {
                        return AndroidBO.GetItensPesquisadosChrome(dispositivo.ListaArquivosDados["ItensPesquisados"]["Chrome"]);
                    }
                case "Google Maps":
                    {
                        return AndroidBO.GetItensPesquisadosGoogleMaps(arquivoBD);
                    }
                case "Play Store":
                    {
                        return AndroidBO.GetItensPesquisadosPlayStore(dispositivo.ListaArquivosDados["ItensPesquisados"]["PlayStore"]);
                    }
                case "Gmail":
                    {
                        return new List<ItensPesquisados>();
                    }
                default:
                    return new List<ItensPesquisados>();
            }
        }

        private static List<ItensPesquisados> GetItensPesquisadosRelatorioXml(Dispositivo dispositivo, string tipo)
        {
            var listaItensPesquisados = new List<ItensPesquisados>();
            using (XmlReader xmlReader = XmlReader.Create(dispositivo.CaminhoRelatorio))
            {
                while (xmlReader.ReadToFollowing("decodedData"))
                {
                    while (xmlReader.ReadToFollowing("modelType"))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element
                        && xmlReader.LocalName == "modelType"
                        && xmlReader.GetAttribute("type") == "SearchedItem")
                        {
                            XElement el = XNode.ReadFrom(xmlReader) as XElement;
                            listaItensPesquisados.AddRange(MontarItensPesquisadosRelatorioXml(el,  tipo, dispositivo));
                        }
                    }
                }
            }
            return listaItensPesquisados;
        }

        /// <summary>
        /// Builds one item per SearchedItem entry of the source, with Origem set to the requested
        /// source name rather than a value from the report.
        /// </summary>
        private static IEnumerable<ItensPesquisados> MontarItensPesquisadosRelatorioXml(XElement itensXml, string tipo, Dispositivo dispositivo)
        {
            var itensElements = RelatorioExtracaoHelper.GetElementos(itensXml, tipo);
            var listaItensPesquisados = new List<ItensPesquisados>();

            int id = 1;
            foreach (var itemPesquisado in itensElements)
            {
                var itemPesquisadoModel = new ItensPesquisados();
                itemPesquisadoModel.ID = id;
                itemPesquisadoModel.Valor = RelatorioExtracaoHelper.GetValorAtributo(itemPesquisado, "Value");
                itemPesquisadoModel.Origem = tipo;
                itemPesquisadoModel.Data = RelatorioExtracaoHelper.GetValorAtributoData(itemPesquisado, "TimeStamp");

                id++;
                listaItensPesquisados.Add(itemPesquisadoModel);
            }
            return listaItensPesquisados;
        }
    }
}
