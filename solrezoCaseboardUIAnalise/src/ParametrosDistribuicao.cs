/*
 * Keeps the spacing, size, direction and limit settings for each board layout, one settings object
 * per layout, plus a list of date and time attribute choices, and stores them all in one XML file
 * under the user's Documents folder. Creating an instance reads that file at once or, when the
 * file is absent, applies the built-in defaults and writes them out as a new file. Loading walks
 * the XML tree element by element and copies each attribute into the matching settings object.
 * Saving rebuilds the same tree from the current values and overwrites the file. The reader and
 * the writers look up every value by element and attribute name, so those names must stay
 * identical on both sides.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

/*
 * Este código fonte define informações referentes à disposição dos objetos nos layouts do Caseboard.
 * Se alterações forem aplicadas nas placas, é necessário rever as propriedades e alterá-las de modo a
 * melhor adequar sua disposição para as placas.
 * */

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Creating an instance touches the disk, because the constructor either parses the settings
    /// file or creates the folder and a default file. Any I/O, XML or format exception therefore
    /// surfaces from the constructor itself. The instance is then edited in memory and persisted
    /// through GravarArquivoDeConfiguracoes.
    /// </summary>
    public class ParametrosDistribuicao
    {

        // Propriedades que definem os parâmetros de distribuição das Entidades na placa.
        public ParametrosLeque Leque { get; set; } = new ParametrosLeque();
        /// <summary>
        /// Each layout property starts with a fresh settings object. The load and reset methods
        /// here only assign fields on these objects and never replace them, so a reference taken
        /// earlier keeps seeing new values unless a caller swaps the object through the setter.
        /// </summary>
        public ParametrosLequeDelimitado LequeDelimitado { get; set; } = new ParametrosLequeDelimitado();
        public ParametrosLequeCompacto LequeCompacto { get; set; } = new ParametrosLequeCompacto();
        public ParametrosCircularCheio CircularCheio { get; set; } = new ParametrosCircularCheio();
        public ParametrosCircularCheioPorGrupos CircularCheioPorGrupos { get; set; } = new ParametrosCircularCheioPorGrupos();
        public ParametrosCircular Circular { get; set; } = new ParametrosCircular();
        public ParametrosCircularPorGrupos CircularPorGrupos { get; set; } = new ParametrosCircularPorGrupos();
        public ParametrosCircularHierarquico CircularHierarquico { get; set; } = new ParametrosCircularHierarquico();
        public ParametrosArvore Arvore { get; set; } = new ParametrosArvore();
        public ParametrosHierarquia Hierarquia { get; set; } = new ParametrosHierarquia();
        /// <summary>
        /// Identado is the only layout with a direction setting, and that value is kept in the file
        /// as the enum's integer value.
        /// </summary>
        public ParametrosIdentado Identado { get; set; } = new ParametrosIdentado();
        public ParametrosMapaMental MapaMental { get; set; } = new ParametrosMapaMental();
        public ParametrosBloco Bloco { get; set; } = new ParametrosBloco();
        /// <summary>
        /// BlocoHorizontal carries a maximum number of lines and BlocoVertical a maximum number of
        /// columns, while plain Bloco holds only the two spacings.
        /// </summary>
        public ParametrosBlocoHorizontal BlocoHorizontal { get; set; } = new ParametrosBlocoHorizontal();
        public ParametrosBlocoVertical BlocoVertical { get; set; } = new ParametrosBlocoVertical();
        /// <summary>
        /// This and the following layouts are stored under the LinhasDeTema group of the file, not
        /// under Icones with the layouts above.
        /// </summary>
        public ParametrosVertical Vertical { get; set; } = new ParametrosVertical();
        public ParametrosVerticalPorGrupos VerticalPorGrupos { get; set; } = new ParametrosVerticalPorGrupos();
        public ParametrosHorizontal Horizontal { get; set; } = new ParametrosHorizontal();
        /// <summary>
        /// In the XML this setting lives in an element named HorizontalPorDataHora, not
        /// HorizontalDataHora, and both the reader and the writer use that name.
        /// </summary>
        public ParametrosHorizontalDataHora HorizontalDataHora { get; set; } = new ParametrosHorizontalDataHora();
        /// <summary>
        /// Keeps a numeric distance and its unit as two separate fields, and the unit is plain text
        /// such as the default "Segundos".
        /// </summary>
        public ParametrosAgrupamentoTemporal AgrupamentoTemporal { get; set; } = new ParametrosAgrupamentoTemporal();
        /// <summary>
        /// RedefinirValoresPadrao does not touch this list, so a freshly created settings file
        /// holds no entries here and loads back as an empty list.
        /// </summary>
        public List<ParametrosDataHora> DataHoraItens { get; set; } = new List<ParametrosDataHora>();

        // Construtor
        public ParametrosDistribuicao()
        {
            //Comandos que carregam o arquivo de configurações caso ele exista, caso contrário, um arquivo será criado com as configurações padrões.
            CarregarArquivoDeConfiguracoes();
        }

        /* Carrega as configurações iniciais do arquivo de parâmetros. Caso ele não exista, um novo arquivo será criado com as configurações padrão. */
        public void CarregarArquivoDeConfiguracoes()
        {
            //Identifica o diretório da pasta onde o arquivo será salvo caso necessário.
            string pastaUserDocuments = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), $"solreZo\\Caseboard\\Parâmetros");

            //Se a pasta não existir, ela então será criada.
            if (!Directory.Exists(pastaUserDocuments))
            {
                // CreateDirectory also creates any missing intermediate folders of the three-level
                // relative path below Documents.
                Directory.CreateDirectory(pastaUserDocuments);
            }

            //Seta a localização do arquivo XML
            string xmlDir = System.IO.Path.Combine(pastaUserDocuments, $"CbLayoutParams.xml");

            //Carrega os parâmetros contidos em arquivo, e na falta destes, gera novos parâmetros padrão.
            if (!File.Exists(xmlDir))
            {
                // Defaults are assigned before writing so the new file holds known values rather
                // than whatever the settings objects started with. DataHoraItens is still empty
                // here, so the file gets an empty AtributosDataHora element.
                RedefinirValoresPadrao();
                // The path is built the same way in GravarArquivoDeConfiguracoes, so both methods
                // read and write the same file, and the two must change together.
                PrepararParametrosXMLParaGravacao().Save(xmlDir);
            }
            else
            {
                using (StreamReader sr = new StreamReader(xmlDir))
                {
                    // XDocument.Load opens the file by path and throws XmlException on malformed
                    // XML. Element returns null when the top element is not named Root, and the
                    // first lookup in CarregarFormatosXML then throws. Neither case is caught, and
                    // the file is not replaced with defaults.
                    XElement rootReport = XDocument.Load(xmlDir).Element("Root");
                    // Values found in the file overwrite the current ones. The defaults are not
                    // applied first, so every setting must be present in the file.
                    CarregarConfiguracoesXML(rootReport);
                }
            }
        }

        /* Carrega configurações contidas em arquivo */
        private void CarregarConfiguracoesXML(XElement root)
        {
            // Formats are loaded first. If that step throws, the date and time list is never
            // reached and keeps its previous contents.
            CarregarFormatosXML(root);
            CarregarConfiguracoesDataHoraXML(root);
        }

        /* Carrega os parâmetros relacionados a formatos presentes no Root do arquivo XML */
        private void CarregarFormatosXML(XElement root)
        {
            // Every element and attribute read below is required. Element and Attribute return
            // null when a name is missing, and the following .Value then throws
            // NullReferenceException. Settings are assigned one at a time, so a failure part-way
            // leaves earlier settings with file values and later ones unchanged.
            var nesteFormato = root.Element("FormatosDistribuicao").Element("Icones");
            
            var leque = nesteFormato.Element("Leque");
            // Doubles are parsed with InvariantCulture because XAttribute writes doubles through
            // XmlConvert, which always uses a dot as the decimal separator. Reading and writing
            // therefore agree regardless of the machine's regional settings.
            Leque.DistanciaItens = Convert.ToDouble(leque.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);

            var lequeDelimitado = nesteFormato.Element("LequeDelimitado");
            LequeDelimitado.DistanciaItens = Convert.ToDouble(lequeDelimitado.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);
            LequeDelimitado.LarguraIdeal = Convert.ToDouble(lequeDelimitado.Attribute("LarguraIdeal").Value, CultureInfo.InvariantCulture);
            LequeDelimitado.AlturaIdeal = Convert.ToDouble(lequeDelimitado.Attribute("AlturaIdeal").Value, CultureInfo.InvariantCulture);

            var lequeCompacto = nesteFormato.Element("LequeCompacto");
            LequeCompacto.DistanciaItens = Convert.ToDouble(lequeCompacto.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);
            LequeCompacto.LarguraIdeal = Convert.ToDouble(lequeCompacto.Attribute("LarguraIdeal").Value, CultureInfo.InvariantCulture);
            LequeCompacto.AlturaIdeal = Convert.ToDouble(lequeCompacto.Attribute("AlturaIdeal").Value, CultureInfo.InvariantCulture);
            // Example: the default 0.7 is saved as FatorMultiplicador="0.7" and read back as 0.7
            // even where the current culture uses a comma for decimals.
            LequeCompacto.FatorMultiplicador = Convert.ToDouble(lequeCompacto.Attribute("FatorMultiplicador").Value, CultureInfo.InvariantCulture);

            var circularCheio = nesteFormato.Element("CircularCheio");
            CircularCheio.DistanciaItens = Convert.ToDouble(circularCheio.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);

            var circularCheioPorGrupos = nesteFormato.Element("CircularCheioPorGrupos");
            CircularCheioPorGrupos.DistanciaItens = Convert.ToDouble(circularCheioPorGrupos.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);
            CircularCheioPorGrupos.DistanciaGrupos = Convert.ToDouble(circularCheioPorGrupos.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);

            var circular = nesteFormato.Element("Circular");
            Circular.DistanciaItens = Convert.ToDouble(circular.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);

            var circularPorGrupos = nesteFormato.Element("CircularPorGrupos");
            CircularPorGrupos.DistanciaItens = Convert.ToDouble(circularPorGrupos.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);
            CircularPorGrupos.DistanciaGrupos = Convert.ToDouble(circularPorGrupos.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);

            var circularHierarquico = nesteFormato.Element("CircularHierarquico");
            CircularHierarquico.DistanciaItens = Convert.ToDouble(circularHierarquico.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);
            CircularHierarquico.DistanciaGrupos = Convert.ToDouble(circularHierarquico.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);
            // The default for this factor is 0, so a file created from defaults stores 0 here.
            CircularHierarquico.FatorDistanciamentoAvancoNiveis = Convert.ToDouble(circularHierarquico.Attribute("FatorDistanciamentoAvancoNiveis").Value, CultureInfo.InvariantCulture);

            var arvore = nesteFormato.Element("Arvore");
            Arvore.DistanciaHorizontalItens = Convert.ToDouble(arvore.Attribute("DistanciaHorizontalItens").Value, CultureInfo.InvariantCulture);
            Arvore.DistanciaVerticalItens = Convert.ToDouble(arvore.Attribute("DistanciaVerticalItens").Value, CultureInfo.InvariantCulture);
            Arvore.DistanciaGrupos = Convert.ToDouble(arvore.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);

            var hierarquia = nesteFormato.Element("Hierarquia");
            Hierarquia.DistanciaHorizontalItens = Convert.ToDouble(hierarquia.Attribute("DistanciaHorizontalItens").Value, CultureInfo.InvariantCulture);
            Hierarquia.DistanciaVerticalItens = Convert.ToDouble(hierarquia.Attribute("DistanciaVerticalItens").Value, CultureInfo.InvariantCulture);
            Hierarquia.DistanciaGrupos = Convert.ToDouble(hierarquia.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);

            var identado = nesteFormato.Element("Identado");
            Identado.DistanciaHorizontalItens = Convert.ToDouble(identado.Attribute("DistanciaHorizontalItens").Value, CultureInfo.InvariantCulture);
            Identado.DistanciaVerticalItens = Convert.ToDouble(identado.Attribute("DistanciaVerticalItens").Value, CultureInfo.InvariantCulture);
            Identado.DistanciaGrupos = Convert.ToDouble(identado.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);
            // Any integer is accepted by the cast, with no check that it names a defined
            // Direcionamento member. The writer stores (int)Identado.Direcao, so changing the
            // enum's numeric values would change what existing files mean.
            Identado.Direcao = (Direcionamento)Convert.ToInt32(identado.Attribute("Direcao").Value);

            var mapaMental = nesteFormato.Element("MapaMental");
            MapaMental.DistanciaHorizontalItens = Convert.ToDouble(mapaMental.Attribute("DistanciaHorizontalItens").Value, CultureInfo.InvariantCulture);
            MapaMental.DistanciaVerticalItens = Convert.ToDouble(mapaMental.Attribute("DistanciaVerticalItens").Value, CultureInfo.InvariantCulture);
            MapaMental.DistanciaGrupos = Convert.ToDouble(mapaMental.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);

            var bloco = nesteFormato.Element("Bloco");
            Bloco.DistanciaHorizontalItens = Convert.ToDouble(bloco.Attribute("DistanciaHorizontalItens").Value, CultureInfo.InvariantCulture);
            Bloco.DistanciaVerticalItens = Convert.ToDouble(bloco.Attribute("DistanciaVerticalItens").Value, CultureInfo.InvariantCulture);

            var blocoHorizontal = nesteFormato.Element("BlocoHorizontal");
            BlocoHorizontal.DistanciaHorizontalItens = Convert.ToDouble(blocoHorizontal.Attribute("DistanciaHorizontalItens").Value, CultureInfo.InvariantCulture);
            BlocoHorizontal.DistanciaVerticalItens = Convert.ToDouble(blocoHorizontal.Attribute("DistanciaVerticalItens").Value, CultureInfo.InvariantCulture);
            // Read as a plain integer, so a decimal text such as "5.5" throws FormatException.
            BlocoHorizontal.NumeroMaximoLinhas = Convert.ToInt32(blocoHorizontal.Attribute("NumeroMaximoLinhas").Value);

            var blocoVertical = nesteFormato.Element("BlocoVertical");
            BlocoVertical.DistanciaHorizontalItens = Convert.ToDouble(blocoVertical.Attribute("DistanciaHorizontalItens").Value, CultureInfo.InvariantCulture);
            BlocoVertical.DistanciaVerticalItens = Convert.ToDouble(blocoVertical.Attribute("DistanciaVerticalItens").Value, CultureInfo.InvariantCulture);
            BlocoVertical.NumeroMaximoColunas = Convert.ToInt32(blocoVertical.Attribute("NumeroMaximoColunas").Value);

            // The second group under FormatosDistribuicao is looked up again from the root, and it
            // also must exist.
            var nesteFormatoLinhas = root.Element("FormatosDistribuicao").Element("LinhasDeTema");

            var vertical = nesteFormatoLinhas.Element("Vertical");
            Vertical.DistanciaItens = Convert.ToDouble(vertical.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);
            // Convert.ToBoolean accepts "true" or "false" in any letter case, which covers the
            // form XAttribute writes for a bool. Any other text throws FormatException.
            Vertical.DistanciarPelasLinhas = Convert.ToBoolean(vertical.Attribute("DistanciarPelasLinhas").Value);
            Vertical.DistanciarPelasEntidades = Convert.ToBoolean(vertical.Attribute("DistanciarPelasEntidades").Value);

            var verticalPorGrupos = nesteFormatoLinhas.Element("VerticalPorGrupos");
            VerticalPorGrupos.DistanciaItens = Convert.ToDouble(verticalPorGrupos.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);
            VerticalPorGrupos.DistanciaGrupos = Convert.ToDouble(verticalPorGrupos.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);
            VerticalPorGrupos.DistanciarPelasLinhas = Convert.ToBoolean(verticalPorGrupos.Attribute("DistanciarPelasLinhas").Value);
            VerticalPorGrupos.DistanciarPelasEntidades = Convert.ToBoolean(verticalPorGrupos.Attribute("DistanciarPelasEntidades").Value);

            var horizontal = nesteFormatoLinhas.Element("Horizontal");
            Horizontal.DistanciaItens = Convert.ToDouble(horizontal.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);

            // The element name differs from the property name; see the HorizontalDataHora
            // property.
            var horizontalPorDataHora = nesteFormatoLinhas.Element("HorizontalPorDataHora");
            HorizontalDataHora.DistanciaItens = Convert.ToDouble(horizontalPorDataHora.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);

            var agrupamentoTemporal = nesteFormatoLinhas.Element("AgrupamentoTemporal");
            AgrupamentoTemporal.DistanciaItens = Convert.ToDouble(agrupamentoTemporal.Attribute("DistanciaItens").Value, CultureInfo.InvariantCulture);
            AgrupamentoTemporal.DistanciaGrupos = Convert.ToDouble(agrupamentoTemporal.Attribute("DistanciaGrupos").Value, CultureInfo.InvariantCulture);
            AgrupamentoTemporal.DistanciaTemporal = Convert.ToDouble(agrupamentoTemporal.Attribute("DistanciaTemporal").Value, CultureInfo.InvariantCulture);
            // The unit is taken as raw text with no check against any list of units.
            AgrupamentoTemporal.DistanciaTemporalMedida = agrupamentoTemporal.Attribute("DistanciaTemporalMedida").Value.ToString();
            AgrupamentoTemporal.AbrangenciaTemporalUnitaria = Convert.ToBoolean(agrupamentoTemporal.Attribute("AbrangenciaTemporalUnitaria").Value);
            // Attributes are found by name, so the writer emitting AbrangenciaTemporalTotal before
            // AbrangenciaTemporalUnitaria does not matter.
            AgrupamentoTemporal.AbrangenciaTemporalTotal = Convert.ToBoolean(agrupamentoTemporal.Attribute("AbrangenciaTemporalTotal").Value);
        }

        /* Carrega os atributos de data e hora contidos em arquivo, substituindo a lista atual. */
        private void CarregarConfiguracoesDataHoraXML(XElement root)
        {
            // The list is cleared first so a repeated load replaces entries instead of appending
            // duplicates. If AtributosDataHora is missing, the lookup below throws after this
            // clear and leaves the list empty.
            DataHoraItens.Clear();
            // An AtributosDataHora element with no children yields an empty list, which is a valid
            // result.
            foreach (var dataHora in root.Element("AtributosDataHora").Elements("AtributoDataHora"))
            {
                // One new item is created per element, in file order. Duplicate entries in the
                // file are kept as separate items.
                ParametrosDataHora item = new ParametrosDataHora();
                item.Tipo = dataHora.Attribute("Tipo").Value.ToString();
                item.NomeObjeto = dataHora.Attribute("NomeObjeto").Value.ToString();
                item.NomeAtributo = dataHora.Attribute("NomeAtributo").Value.ToString();
                item.NomeExibicaoAtributo = dataHora.Attribute("NomeExibicaoAtributo").Value.ToString();
                // Selecionado is a boolean flag with the same rules as the other boolean
                // attributes.
                item.Selecionado = Convert.ToBoolean(dataHora.Attribute("Selecionado").Value);

                DataHoraItens.Add(item);
            }
        }

        /* Função que grava os parâmetros de distribuição em arquivo. */
        public void GravarArquivoDeConfiguracoes()
        {
            //Prepara os parâmetros para gravação em arquivo.
            XDocument doc1 = PrepararParametrosXMLParaGravacao();

            //Identifica o diretório da pasta onde o arquivo será salvo caso necessário.
            string pastaUserDocuments = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), $"solreZo\\Caseboard\\Parâmetros");

            //Se a pasta não existir, ela então será criada.
            if (!Directory.Exists(pastaUserDocuments))
            {
                // The whole XML tree is built before the folder is checked, so if building fails,
                // for example on a null string in DataHoraItens, nothing is written. Save then
                // replaces any existing file at the same path used by
                // CarregarArquivoDeConfiguracoes.
                Directory.CreateDirectory(pastaUserDocuments);
            }

            //Seta a localização do arquivo XML
            string xmlDir = System.IO.Path.Combine(pastaUserDocuments, $"CbLayoutParams.xml");

            //Salva os parâmetros informados no arquivo
            doc1.Save(xmlDir);
        }

        /* Prepara os parâmetros de formato para gravação em arquivo */
        private XDocument PrepararParametrosXMLParaGravacao()
        {
            // The top element must be named Root, because CarregarArquivoDeConfiguracoes looks it
            // up by that name.
            XElement root = new XElement("Root");

            // Parametrização dos formatos de distribuição
            XElement formato1 = PrepararFormatosXMLParaGravacao();
            // Formats come first in the file and date and time definitions second. The reader
            // finds both by name, so this order is cosmetic.
            root.Add(formato1);

            // Parametrização das configurações de DataHora.
            var atributosDataHora = PrepararDefinicoesDeDataHoraXMLParaGravacao();
            root.Add(atributosDataHora);

            // The declaration asks for ISO-8859-1 encoding and standalone="yes", and
            // XDocument.Save writes the file in the declared encoding. Passing root to new
            // XElement places a copy of the tree in the document.
            return new XDocument(
                new XDeclaration("1.0", "iso-8859-1", "yes"),
                new XElement(root));
        }

        /* Prepara os parâmetros relacionados a formatos para gravação em arquivo */
        private XElement PrepararFormatosXMLParaGravacao()
        {
            // Mirrors CarregarFormatosXML: FormatosDistribuicao holds Icones and LinhasDeTema. A
            // new setting needs an attribute here, a read in CarregarFormatosXML and a default in
            // RedefinirValoresPadrao, otherwise files written before the change lack the attribute
            // and loading throws.
            XElement root = new XElement("FormatosDistribuicao");
            // Each layout element below gets one attribute per setting. Doubles are written
            // through XmlConvert in culture-independent form, which is what the InvariantCulture
            // reads expect.
            XElement nesteFormato = new XElement("Icones");
            nesteFormato.Add( new XElement("Leque"
                                                        ,new XAttribute("DistanciaItens", Leque.DistanciaItens)
                                                       )
                                      );
            nesteFormato.Add( new XElement("LequeDelimitado"
                                                        ,new XAttribute("DistanciaItens", LequeDelimitado.DistanciaItens)
                                                        ,new XAttribute("LarguraIdeal", LequeDelimitado.LarguraIdeal)
                                                        ,new XAttribute("AlturaIdeal", LequeDelimitado.AlturaIdeal)
                                                       )
                                      );
            nesteFormato.Add( new XElement("LequeCompacto"
                                                        ,new XAttribute("DistanciaItens", LequeCompacto.DistanciaItens)
                                                        ,new XAttribute("LarguraIdeal", LequeCompacto.LarguraIdeal)
                                                        ,new XAttribute("AlturaIdeal", LequeCompacto.AlturaIdeal)
                                                        ,new XAttribute("FatorMultiplicador", LequeCompacto.FatorMultiplicador)
                                                       )
                                      );
            nesteFormato.Add( new XElement("CircularCheio"
                                                        ,new XAttribute("DistanciaItens", CircularCheio.DistanciaItens)
                                                       )
                                      );
            nesteFormato.Add(new XElement("CircularCheioPorGrupos"
                                                        , new XAttribute("DistanciaItens", CircularCheioPorGrupos.DistanciaItens)
                                                        , new XAttribute("DistanciaGrupos", CircularCheioPorGrupos.DistanciaGrupos)
                                                       )
                                      );
            nesteFormato.Add( new XElement("Circular"
                                                        ,new XAttribute("DistanciaItens", Circular.DistanciaItens)
                                                       )
                                      );
            nesteFormato.Add(new XElement("CircularPorGrupos"
                                                        ,new XAttribute("DistanciaItens", CircularPorGrupos.DistanciaItens)
                                                        ,new XAttribute("DistanciaGrupos", CircularPorGrupos.DistanciaGrupos)
                                                       )
                                      );
            nesteFormato.Add(new XElement("CircularHierarquico"
                                                        ,new XAttribute("DistanciaItens", CircularHierarquico.DistanciaItens)
                                                        ,new XAttribute("DistanciaGrupos", CircularHierarquico.DistanciaGrupos)
                                                        ,new XAttribute("FatorDistanciamentoAvancoNiveis", CircularHierarquico.FatorDistanciamentoAvancoNiveis)
                                                       )
                                      );
            nesteFormato.Add(new XElement("Arvore"
                                                        ,new XAttribute("DistanciaHorizontalItens", Arvore.DistanciaHorizontalItens)
                                                        ,new XAttribute("DistanciaVerticalItens", Arvore.DistanciaVerticalItens)
                                                        ,new XAttribute("DistanciaGrupos", Arvore.DistanciaGrupos)
                                                       )
                                      );
            nesteFormato.Add(new XElement("Hierarquia"
                                                        ,new XAttribute("DistanciaHorizontalItens", Hierarquia.DistanciaHorizontalItens)
                                                        ,new XAttribute("DistanciaVerticalItens", Hierarquia.DistanciaVerticalItens)
                                                        ,new XAttribute("DistanciaGrupos", Hierarquia.DistanciaGrupos)
                                                       )
                                      );
            nesteFormato.Add(new XElement("Identado"
                                                        ,new XAttribute("DistanciaHorizontalItens", Identado.DistanciaHorizontalItens)
                                                        ,new XAttribute("DistanciaVerticalItens", Identado.DistanciaVerticalItens)
                                                        ,new XAttribute("DistanciaGrupos", Identado.DistanciaGrupos)
                                                        ,new XAttribute("Direcao", (int)Identado.Direcao)
                                                       )
                                      );
            nesteFormato.Add(new XElement("MapaMental"
                                                        ,new XAttribute("DistanciaHorizontalItens", MapaMental.DistanciaHorizontalItens)
                                                        ,new XAttribute("DistanciaVerticalItens", MapaMental.DistanciaVerticalItens)
                                                        ,new XAttribute("DistanciaGrupos", MapaMental.DistanciaGrupos)
                                                       )
                                      );
            nesteFormato.Add(new XElement("Bloco"
                                                        ,new XAttribute("DistanciaHorizontalItens", Bloco.DistanciaHorizontalItens)
                                                        ,new XAttribute("DistanciaVerticalItens", Bloco.DistanciaVerticalItens)
                                                       )
                                      );
            nesteFormato.Add(new XElement("BlocoHorizontal"
                                                        ,new XAttribute("DistanciaHorizontalItens", BlocoHorizontal.DistanciaHorizontalItens)
                                                        ,new XAttribute("DistanciaVerticalItens", BlocoHorizontal.DistanciaVerticalItens)
                                                        ,new XAttribute("NumeroMaximoLinhas", BlocoHorizontal.NumeroMaximoLinhas)
                                                       )
                                      );
            nesteFormato.Add(new XElement("BlocoVertical"
                                                        ,new XAttribute("DistanciaHorizontalItens", BlocoVertical.DistanciaHorizontalItens)
                                                        ,new XAttribute("DistanciaVerticalItens", BlocoVertical.DistanciaVerticalItens)
                                                        ,new XAttribute("NumeroMaximoColunas", BlocoVertical.NumeroMaximoColunas)
                                                       )
                                      );
            // The Icones group is complete and is attached before the second group is built.
            root.Add(nesteFormato);

            // This group collects the layouts the reader takes from LinhasDeTema, including the
            // element named HorizontalPorDataHora.
            XElement nesteFormatoLinhas = new XElement("LinhasDeTema");
            nesteFormatoLinhas.Add(new XElement("Vertical"
                                                        ,new XAttribute("DistanciaItens", Vertical.DistanciaItens)
                                                        ,new XAttribute("DistanciarPelasLinhas", Vertical.DistanciarPelasLinhas)
                                                        ,new XAttribute("DistanciarPelasEntidades", Vertical.DistanciarPelasEntidades)
                                                       )
                                      );
            nesteFormatoLinhas.Add(new XElement("VerticalPorGrupos"
                                                        ,new XAttribute("DistanciaItens", VerticalPorGrupos.DistanciaItens)
                                                        ,new XAttribute("DistanciaGrupos", VerticalPorGrupos.DistanciaGrupos)
                                                        ,new XAttribute("DistanciarPelasLinhas", VerticalPorGrupos.DistanciarPelasLinhas)
                                                        ,new XAttribute("DistanciarPelasEntidades", VerticalPorGrupos.DistanciarPelasEntidades)
                                                       )
                                      );
            nesteFormatoLinhas.Add(new XElement("Horizontal"
                                                        ,new XAttribute("DistanciaItens", Horizontal.DistanciaItens)
                                                       )
                                      );
            nesteFormatoLinhas.Add(new XElement("HorizontalPorDataHora"
                                                        , new XAttribute("DistanciaItens", HorizontalDataHora.DistanciaItens)
                                                       )
                                      );
            nesteFormatoLinhas.Add(new XElement("AgrupamentoTemporal"
                                                        , new XAttribute("DistanciaItens", AgrupamentoTemporal.DistanciaItens)
                                                        , new XAttribute("DistanciaGrupos", AgrupamentoTemporal.DistanciaGrupos)
                                                        , new XAttribute("DistanciaTemporal", AgrupamentoTemporal.DistanciaTemporal)
                                                        , new XAttribute("DistanciaTemporalMedida", AgrupamentoTemporal.DistanciaTemporalMedida)
                                                        , new XAttribute("AbrangenciaTemporalTotal", AgrupamentoTemporal.AbrangenciaTemporalTotal)
                                                        , new XAttribute("AbrangenciaTemporalUnitaria", AgrupamentoTemporal.AbrangenciaTemporalUnitaria)
                                                       )
                                      );
            root.Add(nesteFormatoLinhas);
            // Only the FormatosDistribuicao element is returned; PrepararParametrosXMLParaGravacao
            // places it under Root.
            return root;

        }

        /* Este método prepara as definições de Data e Hora para gravação em arquivo, assim, pode ser configurado quais atributos de data e hora
         * devem ser recuperados e exibidos no painel informações. */
        private XElement PrepararDefinicoesDeDataHoraXMLParaGravacao()
        {
            // An empty DataHoraItens list produces an empty element, which loads back as an empty
            // list.
            XElement root = new XElement("AtributosDataHora");
            foreach (var item in DataHoraItens)
            {
                // XAttribute throws ArgumentNullException for a null value, so every item needs
                // all four strings set before saving, or the save fails before the file is
                // touched.
                root.Add(new XElement("AtributoDataHora"
                                                        , new XAttribute("Tipo", item.Tipo)
                                                        , new XAttribute("NomeObjeto", item.NomeObjeto)
                                                        , new XAttribute("NomeAtributo", item.NomeAtributo)
                                                        , new XAttribute("NomeExibicaoAtributo", item.NomeExibicaoAtributo)
                                                        , new XAttribute("Selecionado", item.Selecionado)
                )
                        );
            }
            return root;
        }

        /* Redefine as configurações gráficas para o valor padrão, ao perguntar de acordo a flag passada no parâmetro */
        public void RedefinirValoresPadrao(bool perguntar)
        {
            // When perguntar is false nothing happens at all, so this overload resets only after
            // confirmation.
            if (perguntar)
            {
                // Only a Yes answer resets the values. Any other result leaves the current
                // settings unchanged.
                if (CbMessageBox.Show(Lang.Message("Tem_certeza_que_deseja_redefinir_os_valores_das_configuracoes"), Lang.Label("Configurar_layouts"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    // The reset happens only in memory. The file keeps the old values until
                    // GravarArquivoDeConfiguracoes is called, and DataHoraItens is not affected.
                    RedefinirValoresPadrao();
                }
            }
        }

        /* Redefine as configurações gráficas para o valor padrão */
        public void RedefinirValoresPadrao()
        {
            // These values are both the reset target and what a newly created settings file
            // receives. Each one should match the unit its layout expects, which these assignments
            // do not check.
            Leque.DistanciaItens = 80d;
            LequeDelimitado.DistanciaItens = 80d;
            LequeDelimitado.LarguraIdeal = 600d;
            LequeDelimitado.AlturaIdeal = 600d;
            LequeCompacto.DistanciaItens = 80d;
            LequeCompacto.LarguraIdeal = 700d;
            LequeCompacto.AlturaIdeal = 700d;
            // A fraction rather than a distance; with the default of 0.7 it is the only non-whole
            // default among the doubles.
            LequeCompacto.FatorMultiplicador = 0.7;
            CircularCheio.DistanciaItens = 50d;
            CircularCheioPorGrupos.DistanciaItens = 100d;
            CircularCheioPorGrupos.DistanciaGrupos = 200d;
            Circular.DistanciaItens = 50d;
            CircularPorGrupos.DistanciaItens = 100d;
            CircularPorGrupos.DistanciaGrupos = 200d;
            CircularHierarquico.DistanciaItens = 150d;
            CircularHierarquico.DistanciaGrupos = 200d;
            // The only zero default among the numeric settings.
            CircularHierarquico.FatorDistanciamentoAvancoNiveis = 0;
            Arvore.DistanciaHorizontalItens = 170d;
            Arvore.DistanciaVerticalItens = 300d;
            Arvore.DistanciaGrupos = 170d;
            Hierarquia.DistanciaHorizontalItens = 170d;
            Hierarquia.DistanciaVerticalItens = 300d;
            Hierarquia.DistanciaGrupos = 170d;
            Identado.DistanciaHorizontalItens = 170d;
            Identado.DistanciaVerticalItens = 300d;
            Identado.DistanciaGrupos = 170d;
            // The default direction for the indented layout. It is saved as its integer value,
            // like any other Direcao.
            Identado.Direcao = Direcionamento.EsquerdaParaDireita;
            MapaMental.DistanciaHorizontalItens = 300d;
            MapaMental.DistanciaVerticalItens = 150d;
            MapaMental.DistanciaGrupos = 170d;
            Bloco.DistanciaHorizontalItens = 50d;
            Bloco.DistanciaVerticalItens = 50d;
            BlocoHorizontal.DistanciaHorizontalItens = 50d;
            BlocoHorizontal.DistanciaVerticalItens = 50d;
            // The default limit of 5 lines for BlocoHorizontal, matched by 5 columns for
            // BlocoVertical below.
            BlocoHorizontal.NumeroMaximoLinhas = 5;
            BlocoVertical.DistanciaHorizontalItens = 50d;
            BlocoVertical.DistanciaVerticalItens = 50d;
            BlocoVertical.NumeroMaximoColunas = 5;
            Vertical.DistanciaItens = 80d;
            // By default the vertical layout spaces by lines and not by entities, and
            // VerticalPorGrupos below uses the same pair.
            Vertical.DistanciarPelasLinhas = true;
            Vertical.DistanciarPelasEntidades = false;
            VerticalPorGrupos.DistanciaItens = 80d;
            VerticalPorGrupos.DistanciaGrupos = 150d;
            VerticalPorGrupos.DistanciarPelasLinhas = true;
            VerticalPorGrupos.DistanciarPelasEntidades = false;
            Horizontal.DistanciaItens = 30d;
            HorizontalDataHora.DistanciaItens = 100d;
            AgrupamentoTemporal.DistanciaItens = 30d;
            AgrupamentoTemporal.DistanciaGrupos = 70d;
            // Together with the next line this makes the default temporal distance 10 with the
            // unit "Segundos".
            AgrupamentoTemporal.DistanciaTemporal = 10d;
            AgrupamentoTemporal.DistanciaTemporalMedida = "Segundos";
            // By default the unitary temporal span is enabled and the total span disabled.
            AgrupamentoTemporal.AbrangenciaTemporalUnitaria = true;
            AgrupamentoTemporal.AbrangenciaTemporalTotal = false;
        }
    }
}
