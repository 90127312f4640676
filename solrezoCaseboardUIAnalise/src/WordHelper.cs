/*
 * Exports a caseboard analysis to a Word .docx file and reads the plain text of an existing one.
 * CreateDocument asks for a destination, then opens that file, builds a new one from a bundled
 * template, or builds one from a letterhead template. It then appends, in order, a report title,
 * the diagram bitmap, one block per entity and one block per link. The entity pass stores a
 * bookmark number in each entity's and link's Tag, and the link pass reads those Tags to build its
 * bookmarks and hyperlinks, so entities must be written before links. Every paragraph starts from
 * ParagrafoPadrao, so the NoSpacing style and paragraph properties are always present.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using Color = DocumentFormat.OpenXml.Wordprocessing.Color;
using Drawing = DocumentFormat.OpenXml.Drawing;
using Pictures = DocumentFormat.OpenXml.Drawing.Pictures;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Stateless Open XML helpers; every private method appends directly to the body of the
    /// document it is given, so the order of calls is the order of content in the file.
    /// </summary>
    public static class WordHelper
    {
        /// <summary>
        /// Nothing is written when the dialog is cancelled, and any exception is shown in a message
        /// box instead of being thrown. incluirDadosVazios makes attributes with no value appear
        /// with an empty value. atributosPadrao holds the names of the default attributes that may
        /// be exported.
        /// </summary>
        public static void CreateDocument(string tituloDiagrama, RenderTargetBitmap imgDiagrama, List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais, bool incluirDadosVazios, List<string> atributosPadrao, string arquivoPapelTimbrado)
        {
            try
            {
                // The filter text is localized; AddExtension with DefaultExt appends .docx when
                // the user types a name without an extension.
                SaveFileDialog sfd = new SaveFileDialog { Filter = Lang.Label("Arquivo_do_MS_Word") +" (*.docx)|*.docx", AddExtension = true, DefaultExt = ".docx" };
                // Anything other than OK, such as Cancel, ends the export before any file is
                // touched.
                if (sfd.ShowDialog() != DialogResult.OK) return;

                WordprocessingDocument wordDocument;
                // An existing file is opened for editing, so the new report is appended after
                // whatever its body already holds rather than replacing it.
                if (File.Exists(sfd.FileName))
                {
                    // Abre o arquivo para adicionar as novas informações
                    wordDocument = WordprocessingDocument.Open(sfd.FileName, true);
                }
                else
                {
                    // With no letterhead template, the bundled Default.dotx supplies the parts
                    // (styles, settings and so on) of a fresh document.
                    if (string.IsNullOrEmpty(arquivoPapelTimbrado))
                    {
                        // The template path is relative to the application's base directory; a
                        // missing file makes ReadAllBytes throw, which the catch below reports.
                        var sourceFile = System.AppDomain.CurrentDomain.BaseDirectory + "MainCaseboard\\Utils\\Default.dotx";
                        wordDocument = WordprocessingDocument.Create(sfd.FileName, WordprocessingDocumentType.Document);

                        //Adiciona as partes do document template no documento atual
                        byte[] templateContent = File.ReadAllBytes(sourceFile);
                        // The template bytes are copied into an expandable MemoryStream so the
                        // package can be opened read-write and its type changed without touching
                        // the file on disk.
                        using (MemoryStream stream = new MemoryStream())
                        {
                            stream.Write(templateContent, 0, templateContent.Length);
                            using (WordprocessingDocument srDoc = WordprocessingDocument.Open(stream, true))
                            {
                                // Switching the copy from template to document type gives its
                                // parts the content types of a normal document before they are
                                // added to the new file.
                                srDoc.ChangeDocumentType(WordprocessingDocumentType.Document);
                                foreach (IdPartPair part in srDoc.Parts)
                                {
                                    // Each part is added under its original relationship ID, so
                                    // references between the copied parts still resolve in the new
                                    // document.
                                    wordDocument.AddPart(part.OpenXmlPart, part.RelationshipId);
                                }
                            }
                        }
                    }
                    else
                    {
                        // CreateFromTemplate builds the document from the letterhead in memory; it
                        // is written to the chosen path further down.
                        wordDocument = WordprocessingDocument.CreateFromTemplate(arquivoPapelTimbrado);

                        // Style definitions are copied only when the letterhead already has a
                        // style part; without one, this step is skipped.
                        var stylePart = wordDocument.MainDocumentPart.StyleDefinitionsPart;
                        if (stylePart != null)
                        {
                            // Every style from Default.dotx is appended, so the style IDs this
                            // export references, such as NoSpacing and Hyperlink, can be looked up
                            // in the letterhead document's style part.
                            using (WordprocessingDocument stylesDoc = WordprocessingDocument.Open(System.AppDomain.CurrentDomain.BaseDirectory + "MainCaseboard\\Utils\\Default.dotx", false))
                            {
                                // Loop through child elements in the document
                                foreach (var style in stylesDoc.MainDocumentPart.StyleDefinitionsPart.Styles)
                                {
                                    stylePart.Styles.Append(style.CloneNode(true));
                                }
                            }
                        }

                        // The document built from the template lives in memory, so it is written
                        // to the chosen path and the rest of the export goes to that file.
                        var documentoEmMemoria = wordDocument;
                        // Clone writes the in-memory package to the chosen path and returns a new
                        // handle on that file. The in-memory copy is disposed right after because
                        // the rest of the export goes only to the clone.
                        wordDocument = documentoEmMemoria.Clone(sfd.FileName);
                        documentoEmMemoria.Dispose();
                    }
                }

                // Fixed section order: report title, diagram banner and image, entities banner and
                // entity blocks, links banner and link blocks. The link pass depends on the Tags
                // set by the entity pass.
                AdicionarTituloRelatorio(wordDocument, tituloDiagrama);
                AdicionarTituloSessao(wordDocument, Lang.Label("Diagrama"), "24", "c9c9c9");
                InserirImagemDiagrama(wordDocument, imgDiagrama);
                AdicionarTituloSessao(wordDocument, Lang.Label("Entidades"), "24", "c9c9c9");
                // Empty NoSpacing paragraph as a spacer between the section banner table and the
                // first group banner.
                wordDocument.MainDocumentPart.Document.Body.Append(ParagrafoPadrao());
                InserirEntidadesVisuais(wordDocument, entidadesVisuais, incluirDadosVazios, atributosPadrao);
                AdicionarTituloSessao(wordDocument, Lang.Label("Ligacoes"), "24", "c9c9c9");
                wordDocument.MainDocumentPart.Document.Body.Append(ParagrafoPadrao());
                InserirLigacoesVisuais(wordDocument, ligacoesVisuais, incluirDadosVazios, atributosPadrao);
                // Save flushes the changes to the file. Dispose must come before the file is
                // handed to the shell so the package is closed when Word opens it.
                wordDocument.Save();
                wordDocument.Dispose();

                // UseShellExecute opens the .docx with the application associated with that
                // extension.
                Process.Start(new ProcessStartInfo(sfd.FileName) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                // Any failure in the dialog, package, rendering or attribute lookup ends here, and
                // only its message is shown.
                CbMessageBox.Show(e.Message);
            }
            
        }

        /// <summary>
        /// Returns the text of each top-level body paragraph, followed by a newline, with the
        /// paragraph's runs joined and no separator. An empty paragraph still adds a newline. For
        /// example, paragraphs "Ab"+"c" and "" give "Abc" + NewLine + NewLine.
        /// </summary>
        public static string LerDocumentoWord(FileStream streamDoDocumento)
        {
            string result = string.Empty;

            using (WordprocessingDocument wordDocument = WordprocessingDocument.Open(streamDoDocumento, false))
            {
                // Elements<Paragraph> returns only direct children of the body, so paragraphs
                // inside tables are not read.
                foreach (Paragraph paragraph in wordDocument.MainDocumentPart.Document.Body.Elements<Paragraph>())
                {
                    // Only runs that are direct children of the paragraph are read, so text inside
                    // hyperlinks or other wrappers is skipped.
                    foreach (Run run in paragraph.Elements<Run>())
                    {
                        result += run.InnerText;
                    }
                    // The newline is added for every paragraph, including the last, so a non-empty
                    // result always ends with one.
                    result += Environment.NewLine;
                }
            }

            return result;
        }

        #region private methods
        /// <summary>
        /// Appends the centered report title as one bold run; the trailing Break adds a line break
        /// inside the same paragraph as space below the title.
        /// </summary>
        private static void AdicionarTituloRelatorio(WordprocessingDocument wordDocument, string titulo)
        {
            var runPropertiesTituloDiagrama = new RunProperties();
            runPropertiesTituloDiagrama.AppendChild(new Bold());
            // FontSize is in half-points, so "32" gives a 16-point title.
            runPropertiesTituloDiagrama.AppendChild(new FontSize { Val = "32" });
            runPropertiesTituloDiagrama.AppendChild(new Color() { Val = "394E63" });

            var runTitulo = new Run();
            runTitulo.AppendChild(runPropertiesTituloDiagrama);
            runTitulo.AppendChild(new Text(titulo));
            runTitulo.AppendChild(new Break());

            // The Justification goes into the ParagraphProperties that ParagrafoPadrao has already
            // created, after the NoSpacing style ID.
            var justificationDate = new Justification { Val = JustificationValues.Center };

            var paragraph5 = ParagrafoPadrao();
            paragraph5.ParagraphProperties.Append(justificationDate);
            paragraph5.Append(runTitulo);
            wordDocument.MainDocumentPart.Document.Body.Append(paragraph5);
        }

        /// <summary>
        /// Draws a section banner as a one-row, one-cell bordered table whose cell is filled with
        /// cor. fontSize is in half-points. Top sections use "24" (12 pt) on c9c9c9, and group
        /// headings use "20" (10 pt) on ededed.
        /// </summary>
        private static void AdicionarTituloSessao(WordprocessingDocument wordDocument, string titulo, string fontSize, string cor)
        {
            var table = new Table();

            // Specify the table style and inherently the formatting we want by using a TableProperties object
            var tableProps = new TableProperties(
                    new TableBorders(
                            new TopBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Single),
                                Size = 6
                            },
                            new BottomBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Single),
                                Size = 6
                            },
                            new LeftBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Single),
                                Size = 6
                            },
                            new RightBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Single),
                                Size = 6
                            },
                            new InsideHorizontalBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.BasicThinLines),
                                Size = 0
                            },
                            new InsideVerticalBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Double),
                                Size = 0
                            }
                        )
                );

            table.AppendChild(tableProps);
            // Table header row
            var headerRow = new TableRow();

            var headerCell = new TableCell();
            var tableCellProperties = new TableCellProperties();
            // Dxa widths are in twentieths of a point, so 9600 is 480 points, about 6.7 inches.
            var tableCellWidth = new TableCellWidth() { Width = "9600", Type = TableWidthUnitValues.Dxa };
            tableCellProperties.Append(tableCellWidth);

            // Clear shading with Fill gives a solid background of the hex colour passed in cor.
            var shading = new Shading { Val = ShadingPatternValues.Clear, Color = "auto", Fill = cor };
            tableCellProperties.Append(shading);

            //Specify for every run the inheriting properties
            var runPropertiesTitulos = new RunProperties();
            runPropertiesTitulos.AppendChild(new Bold());
            runPropertiesTitulos.AppendChild(new FontSize { Val = fontSize });
            runPropertiesTitulos.AppendChild(new Color() { Val = "394E63" });

            var runTitulo = new Run();
            runTitulo.AppendChild(runPropertiesTitulos);
            runTitulo.AppendChild(new Text(titulo));

            var paragraph1 = ParagrafoPadrao();
            paragraph1.Append(runTitulo);

            headerCell.Append(tableCellProperties);
            headerCell.Append(paragraph1);

            // Add the table cell to the table header row
            headerRow.Append(headerCell);
            // At last add the header row to the table
            table.Append(headerRow);
            // The table is appended directly to the body. Callers add an empty paragraph after it
            // when content should not touch the banner.
            wordDocument.MainDocumentPart.Document.Body.Append(table);
        }

        /// <summary>
        /// Embeds the diagram bitmap as a JPEG image part and shows it inline in a centered
        /// paragraph. Its display size is fixed, whatever the bitmap's aspect ratio.
        /// </summary>
        private static void InserirImagemDiagrama(WordprocessingDocument wordprocessingDocument, RenderTargetBitmap imgDiagrama)
        {
            // The bitmap is encoded to a temporary file first, and that file is then read back to
            // fill the image part.
            var fileTemp = new FileInfo(Path.GetTempFileName());
            var encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imgDiagrama));

            using (var fileStream = File.Create(fileTemp.FullName))
            {
                encoder.Save(fileStream);
            }

            MainDocumentPart mainPart = wordprocessingDocument.MainDocumentPart;

            // The image part belongs to the main document part, and the relationship ID returned
            // below links the drawing's Blip to it.
            ImagePart imagePart = mainPart.AddImagePart(ImagePartType.Jpeg);
            using (FileStream stream = new FileStream(fileTemp.FullName, FileMode.Open))
            {
                imagePart.FeedData(stream);
            }
            // relImgId is the only link between the drawing below and the image bytes; Embed must
            // carry this exact ID.
            string relImgId = mainPart.GetIdOfPart(imagePart);
           
            // Define the reference of the image.
            var element =
                 new DocumentFormat.OpenXml.Wordprocessing.Drawing(
                     new Inline(
                         new Extent() { Cx = 5410000L, Cy = 2452000L },
                         new EffectExtent()
                         {
                             LeftEdge = 0L,
                             TopEdge = 0L,
                             RightEdge = 0L,
                             BottomEdge = 0L
                         },
                         new DocProperties()
                         {
                             Id = (UInt32Value)1U,
                             Name = "Diagrama"
                         },
                         new NonVisualGraphicFrameDrawingProperties(
                             new Drawing.GraphicFrameLocks() { NoChangeAspect = true }),
                         new Drawing.Graphic(
                             new Drawing.GraphicData(
                                 new Pictures.Picture(
                                     new Pictures.NonVisualPictureProperties(
                                         new Pictures.NonVisualDrawingProperties()
                                         {
                                             Id = (UInt32Value)0U,
                                             Name = "Diagrama.jpg"
                                         },
                                         new Pictures.NonVisualPictureDrawingProperties()),
                                     new Pictures.BlipFill(
                                         new Drawing.Blip(
                                             new Drawing.BlipExtensionList(
                                                 new Drawing.BlipExtension()
                                                 {
                                                     Uri =
                                                        "{28A0092B-C50C-407E-A947-70E740481C1C}"
                                                 })
                                         )
                                         {
                                             // Embed points the picture at the image part added
                                             // above.
                                             Embed = relImgId,
                                             CompressionState =
                                             Drawing.BlipCompressionValues.Print
                                         },
                                         new Drawing.Stretch(
                                             new Drawing.FillRectangle())),
                                     new Pictures.ShapeProperties(
                                         new Drawing.Transform2D(
                                             new Drawing.Offset() { X = 0L, Y = 0L },
                                             new Drawing.Extents() { Cx = 390000L, Cy = 172000L }),
                                         new Drawing.PresetGeometry(
                                             new Drawing.AdjustValueList()
                                         ) { Preset = Drawing.ShapeTypeValues.Rectangle }))
                             ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })
                     )
                     {
                         // The Inline element holds the Extent of 5410000 by 2452000 EMU (914400
                         // per inch, so about 5.9 by 2.7 inches), the displayed size of the
                         // diagram.
                         DistanceFromTop = (UInt32Value)0U,
                         DistanceFromBottom = (UInt32Value)0U,
                         DistanceFromLeft = (UInt32Value)0U,
                         DistanceFromRight = (UInt32Value)0U,
                         EditId = "50D07946"
                     });

            // Centering goes into the paragraph properties already created by ParagrafoPadrao.
            var justificationDate = new Justification { Val = JustificationValues.Center };

            var paragraph5 = ParagrafoPadrao();
            paragraph5.ParagraphProperties.Append(justificationDate);
            paragraph5.Append(new Run(element));
            // The drawing must sit inside a Run inside a Paragraph to be valid body content.
            wordprocessingDocument.MainDocumentPart.Document.Body.AppendChild(paragraph5);
        }

        /// <summary>
        /// Writes one block per entity, grouped by the display name of its model, with groups in
        /// first-seen order. Each block has the icon and label image, a bookmark named by the
        /// entity Guid, its attributes and a table of links to its links. The bookmark number is
        /// stored in Entidade.Tag, and the link pass later reads it for the Entity A and B
        /// hyperlinks.
        /// </summary>
        private static void InserirEntidadesVisuais(WordprocessingDocument wordDocument, List<EntidadeVisual> entidadesVisuais, bool inserirDadosVazios, List<string> lstAtributosPadrao)
        {
            // Shared counter for entity and link bookmark IDs across all groups, so no two
            // bookmarks made here get the same number.
            int idBookMark = 1;
            // GroupBy keeps the order in which each model name first appears in entidadesVisuais,
            // and the order of entities within each group.
            foreach (var grupoEntidades in entidadesVisuais.GroupBy(ent => ent.Entidade.EntidadeModelo.NomeExibicao))
            {
                AdicionarTituloSessao(wordDocument, grupoEntidades.Key, "20", "ededed");
                wordDocument.MainDocumentPart.Document.Body.Append(ParagrafoPadrao());

                // i counts the entities written in this group so the separator is drawn between
                // entities but not after the last one.
                int i = 1;
                int count = grupoEntidades.Count();
                foreach (var entidadeVisual in grupoEntidades)
                {
                    InserirImagemEntidade(wordDocument, entidadeVisual);
                    var paragraph = ParagrafoPadrao();
                    // The bookmark name is the entity Guid, the Anchor used by hyperlinks to this
                    // entity, and its ID is the running counter. Start and end sit in the same
                    // empty paragraph, so the bookmark marks a point just below the image.
                    var markStart = new BookmarkStart() { Name = entidadeVisual.Entidade.Guid, Id = $"{idBookMark}" };
                    paragraph.Append(markStart);
                    var markEnd = new BookmarkEnd() { Id = $"{idBookMark}" };
                    paragraph.Append(markEnd);
                    wordDocument.MainDocumentPart.Document.Body.Append(paragraph);

                    // The Tag is set before the counter moves, so the entity keeps the number its
                    // bookmark uses. For example, the first entity gets "1" and the counter
                    // becomes 2.
                    entidadeVisual.Entidade.Tag = idBookMark.ToString();
                    idBookMark++;

                    var lstAtributosPadraoAInserir = new List<AtributoModelo>();
                    // All attributes of the entity's model are looked up by model name in
                    // App.Modelo. Only the visible ones are exported, in the order returned.
                    var lstTodosAtributos = EntidadeModeloHelper.GetAtributos(App.Modelo, entidadeVisual.Entidade.EntidadeModelo.Nome);
                    // Candidate default attributes; below, each is exported only if its Nome is in
                    // lstAtributosPadrao.
                    lstAtributosPadraoAInserir = AtributoHelper.GetAtributosPadraoEntidade(false, false).Where(atr => atr.Visivel).ToList();
                    var parametros = new AtributoHelperGetParametros() { AplicarMascara = true, RetornarComoString = true };
                    // parametros is shared across iterations, with only AtributoModelo changed.
                    // Values come back as masked strings, and null becomes null through
                    // ?.ToString().
                    foreach(var atributo in lstTodosAtributos.Where(atr => atr.Visivel))
                    {
                        parametros.AtributoModelo = atributo;
                        var valor = EntidadeHelper.GetValorAtributo(entidadeVisual.Entidade, parametros)?.ToString();

                        // For yes/no and identification-photo attributes, any non-empty value is
                        // replaced by the localized "Preenchido" label, so the report says the
                        // field is filled rather than printing the stored value.
                        if ((atributo.Tipo == TipoDeDado.SimNao && !string.IsNullOrEmpty(valor)) || 
                            (atributo.Tipo == TipoDeDado.FotoIdentificacao && !string.IsNullOrEmpty(valor)))
                        {
                            valor = Lang.Label("Preenchido");
                        }

                        // A non-empty value is always written. An empty or null one is written
                        // with an empty value only when inserirDadosVazios is true, and is
                        // otherwise left out.
                        if(!string.IsNullOrEmpty(valor))
                        {
                            wordDocument.MainDocumentPart.Document.Body.Append(
                                CriarParagrafoAtributo(atributo.NomeExibicao, valor));
                        }
                        else if (inserirDadosVazios)
                        {
                            wordDocument.MainDocumentPart.Document.Body.Append(
                                CriarParagrafoAtributo(atributo.NomeExibicao, ""));
                        }
                    }

                    // Default attributes follow the model attributes. Unlike above, their values
                    // are printed as returned, without the "Preenchido" substitution.
                    foreach (var atributo in lstAtributosPadraoAInserir.Where(atr => atr.Visivel))
                    {
                        // Contains compares names by exact, case-sensitive string equality.
                        if (lstAtributosPadrao.Contains(atributo.Nome))
                        {
                            parametros.AtributoModelo = atributo;
                            var valor = EntidadeHelper.GetValorAtributo(entidadeVisual.Entidade, parametros)?.ToString();

                            if (!string.IsNullOrEmpty(valor))
                            {
                                wordDocument.MainDocumentPart.Document.Body.Append(
                                    CriarParagrafoAtributo(atributo.NomeExibicao, valor));
                            }
                            else if (inserirDadosVazios)
                            {
                                wordDocument.MainDocumentPart.Document.Body.Append(
                                    CriarParagrafoAtributo(atributo.NomeExibicao, ""));
                            }
                        }
                    }

                    // The link table is added only for entities that have links, and it gets the
                    // next free bookmark number as its starting point.
                    if (entidadeVisual.LigacoesVisuais.Any())
                    {
                        AdicionarTabelaLigacoesDaEntidade(wordDocument, Lang.Label("Ligacoes_da_Entidade"), "20", "f5f5f5", idBookMark, entidadeVisual.LigacoesVisuais.OrderBy(lig => lig.Ligacao.LigacaoModelo.NomeExibicao).ToList());
                        // The counter moves past one ID per link, whether or not the table
                        // assigned each one. For example, an entity tagged 1 with three untagged
                        // links gives them 2, 3 and 4, and the counter goes to 5.
                        idBookMark += entidadeVisual.LigacoesVisuais.Count;
                    }

                    // With count 3, separators follow entities 1 and 2 (i becomes 2, then 3), and
                    // the third gets none.
                    if (i != count)
                    {
                        wordDocument.MainDocumentPart.Document.Body.Append(ParagrafoPadrao());
                        wordDocument.MainDocumentPart.Document.Body.Append(InserirLinhaSeparadora());
                        i++;
                    }
                }

                // Empty paragraph closing the group, before the next group banner.
                wordDocument.MainDocumentPart.Document.Body.Append(ParagrafoPadrao());
            }
        }

        /// <summary>
        /// Renders the entity's icon and label to a PNG temp file and embeds it at its natural left
        /// alignment.
        /// </summary>
        private static void InserirImagemEntidade(WordprocessingDocument wordDocument, EntidadeVisual entidadeVisual)
        {
            (string imgFolderPath, double largura, double altura) = CriarImagemEntidade(entidadeVisual);

            InserirImagemEntidade(wordDocument, imgFolderPath, largura, altura);
        }

        /// <summary>
        /// Embeds a PNG file as an inline picture sized from largura and altura in
        /// device-independent units. It is left-aligned unless centralizar is true. It is shared by
        /// entity images and link images.
        /// </summary>
        private static void InserirImagemEntidade(WordprocessingDocument wordprocessingDocument, string imgTempPath, double largura, double altura, bool centralizar = false)
        {
            var mainPart = wordprocessingDocument.MainDocumentPart;
            // Entity and link images are encoded as PNG, so the part type must be PNG to match the
            // bytes fed in.
            var imagePart = mainPart.AddImagePart(ImagePartType.Png);
            using (var stream = new FileStream(imgTempPath, FileMode.Open))
            {
                imagePart.FeedData(stream);
            }
            string relImgId = mainPart.GetIdOfPart(imagePart);

            // Each unit of altura or largura becomes 410000/36 EMU. For example, altura 36 and
            // largura 100 give cx 410000, and the Extent becomes (100/36)·410000 ≈ 1138889 by
            // 410000 EMU, about 1.25 by 0.45 inches. A zero altura would divide by zero in the
            // width ratio.
            double cx = 410000 * altura / 36;
            double cy = 1000 * altura / 36;

            // Define the reference of the image.
            var element =
                 new DocumentFormat.OpenXml.Wordprocessing.Drawing(
                     new Inline(
                         new Extent() { Cx = new Int64Value { Value = Convert.ToInt64((largura / altura) * cx) }, Cy = new Int64Value { Value = Convert.ToInt64(cx) } },
                         new EffectExtent()
                         {
                             LeftEdge = 0L,
                             TopEdge = 0L,
                             RightEdge = 0L,
                             BottomEdge = 0L
                         },
                         new DocProperties()
                         {
                             Id = (UInt32Value)1U,
                             Name = "Diagrama"
                         },
                         new NonVisualGraphicFrameDrawingProperties(
                             new Drawing.GraphicFrameLocks() { NoChangeAspect = true }),
                         new Drawing.Graphic(
                             new Drawing.GraphicData(
                                 new Pictures.Picture(
                                     new Pictures.NonVisualPictureProperties(
                                         new Pictures.NonVisualDrawingProperties()
                                         {
                                             Id = (UInt32Value)0U,
                                             Name = "Diagrama.jpg"
                                         },
                                         new Pictures.NonVisualPictureDrawingProperties()),
                                     new Pictures.BlipFill(
                                         new Drawing.Blip(
                                             new Drawing.BlipExtensionList(
                                                 new Drawing.BlipExtension()
                                                 {
                                                     Uri =
                                                        "{28A0092B-C50C-407E-A947-70E740481C1C}"
                                                 })
                                         )
                                         {
                                             // Links the picture to the PNG part just added,
                                             // through its relationship ID.
                                             Embed = relImgId,
                                             CompressionState =
                                             Drawing.BlipCompressionValues.Print
                                         },
                                         new Drawing.Stretch(
                                             new Drawing.FillRectangle())),
                                     new Pictures.ShapeProperties(
                                         new Drawing.Transform2D(
                                             new Drawing.Offset() { X = 0L, Y = 0L },
                                             new Drawing.Extents() { Cx = new Int64Value { Value = Convert.ToInt64((largura/altura) * cy) }, Cy = new Int64Value { Value = Convert.ToInt64(cy) } }),
                                         new Drawing.PresetGeometry(
                                             new Drawing.AdjustValueList()
                                         ) { Preset = Drawing.ShapeTypeValues.Rectangle }))
                             ) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })
                     )
                     {
                         DistanceFromTop = (UInt32Value)0U,
                         DistanceFromBottom = (UInt32Value)0U,
                         DistanceFromLeft = (UInt32Value)0U,
                         DistanceFromRight = (UInt32Value)0U,
                         EditId = "50D07946"
                     });

            var paragraph5 = ParagrafoPadrao();
            // Only link images pass true. Entity images stay left-aligned above their attribute
            // lines.
            if (centralizar)
            {
                var justificationDate = new Justification { Val = JustificationValues.Center };
                paragraph5.ParagraphProperties.Append(justificationDate);
            }
            paragraph5.Append(new Run(element));
            wordprocessingDocument.MainDocumentPart.Document.Body.AppendChild(paragraph5);
        }

        /// <summary>
        /// Draws the entity icon with its label to the right into a bitmap rendered at 1000 DPI,
        /// saves it as a PNG temp file, and returns the path and the drawing's size in
        /// device-independent units.
        /// </summary>
        private static (string, double, double) CriarImagemEntidade(EntidadeVisual entidadeVisual)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            // The icon is capped at 36 units in each direction separately, so a 64×48 image is
            // drawn in a 36×36 box.
            var alturaImagem = entidadeVisual.ImagemExibicao.Height > 36 ? 36 : entidadeVisual.ImagemExibicao.Height;
            var larguraImagem = entidadeVisual.ImagemExibicao.Width > 36 ? 36 : entidadeVisual.ImagemExibicao.Width;
            var alturaTexto = entidadeVisual.EtiquetaVisual.TextoFormatado.Height;
            var larguraTexto = entidadeVisual.EtiquetaVisual.TextoFormatado.Width;

            Rect imageRect;
            Point point;
            // Whichever is shorter, icon or label, is centered vertically against the other. For
            // example, a 36-high icon with a 16-high label puts the text at y = 10.
            if (alturaImagem > alturaTexto)
            {
                imageRect = new Rect(0, 0, larguraImagem, alturaImagem);
                // The label always starts 5 units to the right of the icon.
                point = new Point(larguraImagem + 5, (alturaImagem - alturaTexto) / 2);
            }
            else
            {
                imageRect = new Rect(0, (alturaTexto - alturaImagem) / 2, larguraImagem, alturaImagem);
                point = new Point(larguraImagem + 5, 0);
            }
            drawingContext.DrawImage(entidadeVisual.ImagemExibicao, imageRect);

            // A selected entity's label is reformatted before drawing, so the export does not
            // depend on how selection formats it on screen.
            if (!entidadeVisual.Selecionado)
            {
                drawingContext.DrawText(entidadeVisual.EtiquetaVisual.TextoFormatado, point);
            }
            else
            {
                // The label is formatted with false for drawing and with true right after. The
                // shared EtiquetaVisual object therefore ends with the true formatting once the
                // image is drawn.
                var etiquetavisual = entidadeVisual.EtiquetaVisual;
                etiquetavisual.FormatarTexto(etiquetavisual.TextoFormatado.Text, false, TipoEntidade.Icone);
                drawingContext.DrawText(etiquetavisual.TextoFormatado, point);
                etiquetavisual.FormatarTexto(etiquetavisual.TextoFormatado.Text, true, TipoEntidade.Icone);
            }

            drawingContext.Close();
            // The bitmap must cover the icon, the 5-unit gap and the label, and the taller of icon
            // and label.
            var largura = larguraImagem + 5 + larguraTexto;
            var altura = Math.Max(alturaImagem, alturaTexto);
            // Device-independent units are 1/96 inch, so at 1000 DPI the pixel size is
            // units/96·1000. For example, 136 units wide gives 1416.67, truncated to 1416 pixels.
            var larguraPixel = (largura / 96) * 1000;
            var alturaPixel = (altura / 96) * 1000;
            // The DPI of 1000 must match the conversion above so the drawing fills the bitmap
            // exactly; a lower DPI here would leave part of the drawing outside.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)larguraPixel, (int)alturaPixel, 1000, 1000, PixelFormats.Pbgra32);
            bmp.Render(drawingVisual);
            // GetTempFileName creates the empty file, which File.Create below overwrites with the
            // PNG.
            var fileTemp = new FileInfo(Path.GetTempFileName());

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));

            using (var fileStream = File.Create(fileTemp.FullName))
            {
                encoder.Save(fileStream);
            }

            return (fileTemp.FullName, largura, altura);
        }

        /// <summary>
        /// Appends a centered two-column-free table with a shaded title row and one row per link,
        /// each holding a hyperlink to that link's bookmark. Links without a Tag get consecutive
        /// numbers starting at idBookMark. The caller advances its own counter, because this method
        /// only changes its copy.
        /// </summary>
        private static void AdicionarTabelaLigacoesDaEntidade(WordprocessingDocument wordDocument, string titulo, string fontSize, string cor, int idBookMark, List<LigacaoVisual> ligacoesVisuais)
        {
            // Spacer paragraph between the last attribute line and the table.
            wordDocument.MainDocumentPart.Document.Body.Append(ParagrafoPadrao());

            var table = new Table();
            var tableProps = new TableProperties(
                    new TableBorders(
                            new TopBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Single),
                                Size = 6
                            },
                            new BottomBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Single),
                                Size = 6
                            },
                            new LeftBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Single),
                                Size = 6
                            },
                            new RightBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Single),
                                Size = 6
                            },
                            new InsideHorizontalBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.BasicThinLines),
                                Size = 0
                            },
                            new InsideVerticalBorder()
                            {
                                Val = new EnumValue<BorderValues>(BorderValues.Double),
                                Size = 0
                            }
                        )
                );

            table.AppendChild(tableProps);

            var headerRow = new TableRow();

            var headerCell = new TableCell();
            var tableCellProperties = new TableCellProperties();
            // 6600 twips is 330 points, about 4.6 inches, narrower than the 9600-twip section
            // banners.
            var tableCellWidth = new TableCellWidth() { Width = "6600", Type = TableWidthUnitValues.Dxa };
            var shading = new Shading { Val = ShadingPatternValues.Clear, Color = "auto", Fill = cor };
            tableCellProperties.Append(tableCellWidth);
            tableCellProperties.Append(shading);

            var runPropertiesTitulos = new RunProperties();
            runPropertiesTitulos.AppendChild(new Bold());
            runPropertiesTitulos.AppendChild(new FontSize { Val = fontSize });
            runPropertiesTitulos.AppendChild(new Color { Val = "394E63" });

            var runTitulo = new Run();
            runTitulo.AppendChild(runPropertiesTitulos);
            runTitulo.AppendChild(new Text(titulo));

            var justification = new Justification { Val = JustificationValues.Center };

            var paragraph = ParagrafoPadrao();
            paragraph.ParagraphProperties.Append(justification);
            paragraph.Append(runTitulo);

            headerCell.Append(tableCellProperties);
            headerCell.Append(paragraph);

            // PrependChild puts this jc before tblBorders inside tblPr, the order the
            // WordprocessingML schema lists table properties in, and centers the table on the
            // page.
            var justificationTabela = new Justification { Val = JustificationValues.Center };

            // Add the table cell to the table header row
            headerRow.Append(headerCell);
            // At last add the header row to the table
            tableProps.PrependChild(justificationTabela);
            table.Append(headerRow);


            // The rows follow the order of ligacoesVisuais, which the caller sorts by link model
            // display name.
            foreach (var ligacao in ligacoesVisuais)
            {
                // A link already tagged, for example through the other entity it connects, keeps
                // its number, so it has one bookmark ID wherever it is listed.
                if (ligacao.Ligacao.Tag == null)
                {
                    ligacao.Ligacao.Tag = idBookMark.ToString();
                    idBookMark++;
                }

                var tableCellPropertiesHyperlink = new TableCellProperties();
                var tableCellWidthHyperlink = new TableCellWidth() { Width = "6600", Type = TableWidthUnitValues.Dxa };

                tableCellPropertiesHyperlink.Append(tableCellWidthHyperlink);

                // The Tag must be set before this call, because the hyperlink's DocLocation reads
                // it.
                var paragraphHyperlink = InserirHiperlinkParaLigacoes(ligacao);

                var tableCellHyperlink = new TableCell();
                tableCellHyperlink.Append(tableCellPropertiesHyperlink);
                tableCellHyperlink.Append(paragraphHyperlink);

                var rowHyperlink = new TableRow();
                rowHyperlink.Append(tableCellHyperlink);

                table.Append(rowHyperlink);
            }

            // The table is added after all rows are built. With an empty list it would hold only
            // the title row, but the caller skips entities without links.
            wordDocument.MainDocumentPart.Document.Body.Append(table);
        }

        /// <summary>
        /// Writes one block per link, grouped by link model display name. Each block has the
        /// rendered A–link–B image with its bookmark, the attributes, and hyperlinks to both
        /// entities' bookmarks. It must run after InserirEntidadesVisuais, which sets the entity
        /// and link Tags read here.
        /// </summary>
        private static void InserirLigacoesVisuais(WordprocessingDocument wordDocument, List<LigacaoVisual> ligacoesVisuais, bool inserirDadosVazios, List<string> lstAtributosPadrao)
        {
            // Groups keep first-seen order, as with entities.
            foreach (var grupoLigacoes in ligacoesVisuais.GroupBy(lig => lig.Ligacao.LigacaoModelo.NomeExibicao))
            {
                AdicionarTituloSessao(wordDocument, grupoLigacoes.Key, "20", "ededed");
                wordDocument.MainDocumentPart.Document.Body.Append(ParagrafoPadrao());

                int i = 1;
                int count = grupoLigacoes.Count();
                foreach (var ligacao in grupoLigacoes)
                {
                    // The link's Tag, set while the entity tables were built, becomes its bookmark
                    // ID; a null Tag passes null through.
                    InserirImagemLigacao(wordDocument, ligacao, ligacao.Ligacao.Tag?.ToString());

                    var lstAtributosPadraoAInserir = new List<AtributoModelo>();
                    var lstTodosAtributos = LigacaoModeloHelper.GetAtributos(App.Modelo, ligacao.Ligacao.LigacaoModelo.Nome);
                    // Default link attributes, filtered below by the names in lstAtributosPadrao.
                    lstAtributosPadraoAInserir = AtributoHelper.GetAtributosPadraoLigacao(false, false).Where(atr => atr.Visivel).ToList();
                    var parametros = new AtributoHelperGetParametros() { AplicarMascara = true, RetornarComoString = true };
                    foreach (var atributo in lstTodosAtributos.Where(atr => atr.Visivel))
                    {
                        parametros.AtributoModelo = atributo;
                        var valor = LigacaoHelper.GetValorAtributo(ligacao.Ligacao, parametros)?.ToString();

                        if ((atributo.Tipo == TipoDeDado.SimNao && !string.IsNullOrEmpty(valor)) ||
                            (atributo.Tipo == TipoDeDado.FotoIdentificacao && !string.IsNullOrEmpty(valor)))
                        {
                            valor = Lang.Label("Preenchido");
                        }

                        if (!string.IsNullOrEmpty(valor))
                        {
                            wordDocument.MainDocumentPart.Document.Body.Append(
                                CriarParagrafoAtributo(atributo.NomeExibicao, valor));
                        }
                        else if (inserirDadosVazios)
                        {
                            wordDocument.MainDocumentPart.Document.Body.Append(
                                CriarParagrafoAtributo(atributo.NomeExibicao, ""));
                        }
                    }

                    foreach (var atributo in lstAtributosPadraoAInserir.Where(atr => atr.Visivel))
                    {
                        if (lstAtributosPadrao.Contains(atributo.Nome))
                        {
                            parametros.AtributoModelo = atributo;
                            var valor = LigacaoHelper.GetValorAtributo(ligacao.Ligacao, parametros)?.ToString();

                            if (!string.IsNullOrEmpty(valor))
                            {
                                wordDocument.MainDocumentPart.Document.Body.Append(
                                    CriarParagrafoAtributo(atributo.NomeExibicao, valor));
                            }
                            else if (inserirDadosVazios)
                            {
                                wordDocument.MainDocumentPart.Document.Body.Append(
                                    CriarParagrafoAtributo(atributo.NomeExibicao, ""));
                            }
                        }
                    }

                    // The Entity A and Entity B hyperlinks read both entities' Tags with
                    // ToString(), so both must have been tagged by the entity pass.
                    wordDocument.MainDocumentPart.Document.Body.Append(InserirHiperlinkParaEntidades(ligacao));

                    // Separators go between links only; with count 2, one separator follows the
                    // first link.
                    if (i != count)
                    {
                        wordDocument.MainDocumentPart.Document.Body.Append(InserirLinhaSeparadora());
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Renders the link with its two entities through a UCLigacaoAB control into a 1000 DPI PNG
        /// and embeds it centered. It then adds a bookmark named by the link Guid with ID
        /// idBookMark, the target of the hyperlinks in the entity link tables.
        /// </summary>
        private static void InserirImagemLigacao(WordprocessingDocument wordDocument, LigacaoVisual ligacaoVisual, string idBookMark)
        {

            // The control is created off-screen only to be rendered; it is not added to any
            // window.
            var ligacaoAB = new UCLigacaoAB(ligacaoVisual);

            var sizeEntidadeA = GetTamanhoEntidadeVisual(ligacaoVisual.EntidadeVisualA);
            var sizeEntidadeB = GetTamanhoEntidadeVisual(ligacaoVisual.EntidadeVisualB);
            // The width is the two entity footprints plus 180 units between them, and the height
            // is the taller one. For example, widths 60 and 80 and heights 50 and 70 give 320 by
            // 70.
            var largura = sizeEntidadeA.Width + sizeEntidadeB.Width + 180;
            var altura = Math.Max(sizeEntidadeA.Height, sizeEntidadeB.Height);
            var size = new System.Windows.Size(largura, altura);
            // An element outside a window has no layout until Measure and Arrange run. Without
            // this pass it would render with no size into the bitmap.
            ligacaoAB.Measure(size);
            ligacaoAB.Arrange(new Rect(size));
            ligacaoAB.UpdateLayout();

            // Same unit-to-pixel conversion as entity images. For example, 320×70 units gives
            // 3333×729 pixels at 1000 DPI.
            var larguraPixel = (largura / 96) * 1000;
            var alturaPixel = (altura / 96) * 1000;
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)larguraPixel, (int)alturaPixel, 1000, 1000, System.Windows.Media.PixelFormats.Pbgra32);
            bmp.Render(ligacaoAB);

            var fileTemp = new FileInfo(Path.GetTempFileName());

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));

            using (var fileStream = File.Create(fileTemp.FullName))
            {
                encoder.Save(fileStream);
            }
            // The image is inserted centered, with the same largura and altura so its page size
            // follows the same 410000/36 EMU-per-unit scale as entity images.
            InserirImagemEntidade(wordDocument, fileTemp.FullName, largura, altura, true);
          
            var paragraph = ParagrafoPadrao();

            // Name and Id must match the Anchor and DocLocation that InserirHiperlinkParaLigacoes
            // gives this link.
            var markStart = new BookmarkStart() { Name = ligacaoVisual.Ligacao.Guid, Id = idBookMark };
            paragraph.Append(markStart);

            var markEnd = new BookmarkEnd() { Id = idBookMark };
            paragraph.Append(markEnd);

            wordDocument.MainDocumentPart.Document.Body.Append(paragraph);
        }

        /// <summary>
        /// Returns the space an entity takes on the board, used to size the link image. Event boxes
        /// use their own rectangle. Highlighted entities use RectDestaque and others use
        /// RectImagemExibicao, unless a visible label with positive height widens or lengthens
        /// them.
        /// </summary>
        private static Size GetTamanhoEntidadeVisual(EntidadeVisual entidadeVisual)
        {
            // Event boxes ignore highlight and label settings.
            if(entidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
            {
                return new Size(entidadeVisual.RectCaixaDeEvento.Width, entidadeVisual.RectCaixaDeEvento.Height);
            }
            else if (entidadeVisual.Destacado)
            {
                // Highlighted entity with a visible label: the label decides whether the width
                // comes from the text or the image.
                if (entidadeVisual.ExibirEtiqueta)
                {
                    // A label with zero height adds nothing, so the highlight rectangle is used as
                    // it is.
                    if (entidadeVisual.EtiquetaVisual.TextoFormatado.Height > 0)
                    {
                        // The text width is compared with the highlight rectangle. The height is
                        // always the image height plus the text height.
                        if (entidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeVisual.RectDestaque.Width)
                        {
                            return new Size(entidadeVisual.EtiquetaVisual.TextoFormatado.Width, entidadeVisual.RectImagemExibicao.Height + entidadeVisual.EtiquetaVisual.TextoFormatado.Height);
                        }
                        else
                        {
                            // A narrower label falls back to the image width with at least 50
                            // units; for example, an image 32 wide gives 50.
                            return new Size(Math.Max(50, entidadeVisual.RectImagemExibicao.Width), entidadeVisual.RectImagemExibicao.Height + entidadeVisual.EtiquetaVisual.TextoFormatado.Height);
                        }
                    }
                    else
                    {
                        return entidadeVisual.RectDestaque.Size;
                    }
                }
                else
                {
                    return entidadeVisual.RectDestaque.Size;
                }
            }
            else
            {
                // Plain entity: the same rules, measured against the image rectangle.
                if (entidadeVisual.ExibirEtiqueta)
                {
                    if (entidadeVisual.EtiquetaVisual.TextoFormatado.Height > 0)
                    {
                        // For example, an image 32×32 with a label 120×16 gives 120×48.
                        if (entidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeVisual.RectImagemExibicao.Width)
                        {
                            return new Size(entidadeVisual.EtiquetaVisual.TextoFormatado.Width, entidadeVisual.RectImagemExibicao.Height + entidadeVisual.EtiquetaVisual.TextoFormatado.Height);
                        }
                        else
                        {
                            // For example, an image 32×32 with a label 40×16 gives max(50, 32)×48
                            // = 50×48.
                            return new Size(Math.Max(50, entidadeVisual.RectImagemExibicao.Width), entidadeVisual.RectImagemExibicao.Height + entidadeVisual.EtiquetaVisual.TextoFormatado.Height);
                        }
                    }
                    else
                    {
                        // A visible label with zero height leaves the image rectangle as the size.
                        return entidadeVisual.RectImagemExibicao.Size;
                    }

                }
                else
                {
                    return entidadeVisual.RectImagemExibicao.Size;
                }
            }
        }

        /// <summary>
        /// Builds one row's paragraph for an entity's link table: the bold link model name, then a
        /// hyperlink whose text is the link's label. The Anchor is the link Guid, the bookmark name
        /// set in InserirImagemLigacao.
        /// </summary>
        private static Paragraph InserirHiperlinkParaLigacoes(LigacaoVisual ligacaoVisual)
        {
            var runPropertiesTitulos = new RunProperties();
            runPropertiesTitulos.AppendChild(new Bold());
            runPropertiesTitulos.AppendChild(new FontSize { Val = "20" });
            runPropertiesTitulos.AppendChild(new Color { Val = "Black" });
            runPropertiesTitulos.AppendChild(new RunFonts() { Ascii = "Calibri" });

            var run1 = new Run();
            run1.AppendChild(runPropertiesTitulos);
            // Preserve keeps the trailing space after the colon, which Word would otherwise drop
            // from the text.
            run1.AppendChild(new Text() { Text = ligacaoVisual.Ligacao.LigacaoModelo.NomeExibicao + ": ", Space = SpaceProcessingModeValues.Preserve });

            var runPropertiesTitulos1 = new RunProperties(
            new RunStyle() { Val = "Hyperlink" },
            new Underline() { Val = UnderlineValues.Single },
            new Color() { ThemeColor = ThemeColorValues.Hyperlink },
            new FontSize() { Val = "20" },
            new RunFonts() { Ascii = "Calibri" });
            
            // A link without a label shows a localized placeholder, so the hyperlink always has
            // text to click.
            var etiqueta = ligacaoVisual.Ligacao.GetEtiqueta(true);
            if (string.IsNullOrEmpty(etiqueta))
            {
                etiqueta = Lang.Label("p_sem_etiqueta_p");
            }
            var textoHyperlink = new Text(etiqueta);

            var runHyperlink = new Run();
            runHyperlink.Append(runPropertiesTitulos1);
            runHyperlink.Append(textoHyperlink);
            // DocLocation reads Tag without a null check, so the caller must assign the Tag first,
            // as AdicionarTabelaLigacoesDaEntidade does just before.
            var hyperLink = new Hyperlink(runHyperlink) { Anchor = ligacaoVisual.Ligacao.Guid, DocLocation = ligacaoVisual.Ligacao.Tag.ToString() };

            var paragraph = ParagrafoPadrao();
            paragraph.Append(run1);
            paragraph.Append(hyperLink);
            
            return paragraph;
        }

        /// <summary>
        /// Builds the paragraph under each link block with two hyperlinks, labelled by the
        /// localized Entity A and Entity B texts, that jump to each entity's Guid bookmark. A
        /// single preserved space separates them, and the paragraph ends with a line break.
        /// </summary>
        private static Paragraph InserirHiperlinkParaEntidades(LigacaoVisual ligacaoVisual)
        {
            var runPropertiesHyperlinkA = new RunProperties(
            new RunStyle() { Val = "Hyperlink" },
            new Underline() { Val = UnderlineValues.Single },
            new Color() { ThemeColor = ThemeColorValues.Hyperlink },
            new FontSize() { Val = "20" },
            new RunFonts() { Ascii = "Calibri" });

            var textoHyperlinkA = new Text(Lang.Label("Entidade_A"));

            var runHyperlinkA = new Run();
            runHyperlinkA.Append(runPropertiesHyperlinkA);
            runHyperlinkA.Append(textoHyperlinkA);
            // The entity's Tag must be set; InserirEntidadesVisuais sets it for each entity it
            // writes.
            var hyperLinkA = new Hyperlink(runHyperlinkA) { Anchor = ligacaoVisual.EntidadeVisualA.Entidade.Guid, DocLocation = ligacaoVisual.EntidadeVisualA.Entidade.Tag.ToString() };

            var runPropertiesHyperlinkB = new RunProperties(
            new RunStyle() { Val = "Hyperlink" },
            new Underline() { Val = UnderlineValues.Single },
            new Color() { ThemeColor = ThemeColorValues.Hyperlink },
            new FontSize() { Val = "20" },
            new RunFonts() { Ascii = "Calibri" });

            var textoHyperlinkB = new Text(Lang.Label("Entidade_B"));

            var runHyperlinkB = new Run();
            runHyperlinkB.Append(runPropertiesHyperlinkB);
            runHyperlinkB.Append(textoHyperlinkB);
            // Same as Entity A, for the link's second entity.
            var hyperLinkB = new Hyperlink(runHyperlinkB) { Anchor = ligacaoVisual.EntidadeVisualB.Entidade.Guid, DocLocation = ligacaoVisual.EntidadeVisualB.Entidade.Tag.ToString() };

            var runTexto = new Run() { };
            // Preserve is needed, or a run whose text is only a space would lose it.
            runTexto.AppendChild(new Text() { Text = " ", Space = SpaceProcessingModeValues.Preserve });
            
            var paragraph = ParagrafoPadrao();
            paragraph.Append(hyperLinkA);
            paragraph.Append(runTexto);
            paragraph.Append(hyperLinkB);
            // The break adds space after the links before the separator or the next group.
            paragraph.Append(new Run(new Break()));

            return paragraph;
        }

        /// <summary>
        /// Base for every paragraph in the export. It always creates ParagraphProperties, so
        /// callers can append Justification or borders to it without a null check.
        /// </summary>
        private static Paragraph ParagrafoPadrao()
        {
            var paragraph1 = new Paragraph();
            var paragraphPropertsMontalLinha = new ParagraphProperties();
            // Refers to the style by ID; Word uses the document's default paragraph formatting
            // when no style with this ID is defined.
            var paragraphPropertsMontalStyle = new ParagraphStyleId() { Val = "NoSpacing" };
            paragraphPropertsMontalLinha.Append(paragraphPropertsMontalStyle);
            paragraph1.Append(paragraphPropertsMontalLinha);
            return paragraph1;
        }

        /// <summary>
        /// Builds one "name: value" line in 10-point Calibri, with the name bold and the value
        /// plain. An empty value still produces the line with only the name.
        /// </summary>
        private static Paragraph CriarParagrafoAtributo(string nomeAtributo, string valorAtributo)
        {
            var runPropertiesAtributo = new RunProperties();
            runPropertiesAtributo.AppendChild(new Bold());
            runPropertiesAtributo.AppendChild(new FontSize { Val = "20" });
            runPropertiesAtributo.AppendChild(new Color { Val = "Black" });
            runPropertiesAtributo.AppendChild(new RunFonts() { Ascii = "Calibri" });

            var run1 = new Run();
            run1.AppendChild(runPropertiesAtributo);
            // Preserve keeps the space after the colon before the value run.
            run1.AppendChild(new Text() { Text = nomeAtributo + ": ", Space = SpaceProcessingModeValues.Preserve });

            //Specify for every run the inheriting properties
            var runPropertiesTitulos1 = new RunProperties();
            runPropertiesTitulos1.AppendChild(new FontSize { Val = "20" });
            runPropertiesTitulos1.AppendChild(new Color { Val = "Black" });
            runPropertiesTitulos1.AppendChild(new RunFonts() { Ascii = "Calibri" });

            var run2 = new Run();
            run2.AppendChild(runPropertiesTitulos1);
            // The value goes in a separate run, so the bold of the name run does not apply to it.
            run2.AppendChild(new Text(valorAtributo));

            var paragraph = ParagrafoPadrao();
            paragraph.Append(run1);
            paragraph.Append(run2);
            return paragraph;
        }

        /// <summary>
        /// Separator between entity or link blocks: an empty paragraph with only a top border.
        /// </summary>
        private static Paragraph InserirLinhaSeparadora()
        {
            var paragraph1 = ParagrafoPadrao();
            var paragraphBorders = new ParagraphBorders();
            // Border sizes are in eighths of a point, so 12 is a 1.5-point line; Space is the gap
            // in points between the line and the text.
            var topBorder1 = new TopBorder
            {
                Val = new EnumValue<BorderValues>(BorderValues.Single),
                Color = "auto",
                Size = (UInt32Value)12U,
                Space = (UInt32Value)1U
            };
            paragraphBorders.Append(topBorder1);
            // The borders go into the ParagraphProperties created by ParagrafoPadrao, after the
            // NoSpacing style ID.
            paragraph1.ParagraphProperties.Append(paragraphBorders);
            return paragraph1;
        }
        #endregion
    }
}
