/*
 * Reads delimited text or Excel workbooks into DataSets, then turns every row of the previewed
 * tables into entities and links according to the configured binds. ExecutarImportacao drives the
 * import on a BackgroundWorker thread. For each row it first calls CriarEntidade once per entity
 * bind. It then calls CriarLigacao once per link bind, using only the entities that this same row
 * produced or reused as endpoints. Entities and links whose discriminator hash repeats are kept
 * once across the whole run. Row errors go into a DataGrid on the UI thread through InserirErro.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using ExcelDataReader;
using GenericParsing;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Métodos Auxiliares para Importação de Dados
    /// </summary>
    public static class ImportadorHelper
    {
        /// <summary>
        /// Carrega a Leitura do Arquivo Txt ou Csv para um DataSet
        /// </summary>
        /// <param name="configImportador"></param>
        /// <param name="arquivo">Arquivo em Texto</param>
        /// <param name="numeroDeLinhas">Numero Máximo de Linhas a Serem Lidas</param>
        /// <returns></returns>
        public static DataSet LerArquivoTxtCsv (ConfiguracaoImportador ConfiguracaoDaImportacao, string arquivo, int numeroDeLinhas = 0)
        {
            // Stays null when the method returns early; otherwise it receives the parser's
            // DataSet, with the file's rows as tables.
            DataSet DS = null;
            char delimitadorDeCampo;
            // The four known names map straight to a character. Any other name falls to the
            // default branch, which derives the delimiter from the configured text.
            switch (ConfiguracaoDaImportacao.NomeDelimitadorCampo)
            {
                case "rbTabulacao":
                    delimitadorDeCampo = '\t';
                    break;
                case "rbPontoVirgula":
                    delimitadorDeCampo = ';';
                    break;
                case "rbVirgula":
                    delimitadorDeCampo = ',';
                    break;
                case "rbEspaco":
                    delimitadorDeCampo = ' ';
                    break;
                default:
                    // When the delimiter text carries one of these markers, the first character of
                    // the delimiter name is used, not the first character of the text.
                    if (ConfiguracaoDaImportacao.TextoDelimitadorCampo.Contains("Delimited(") || ConfiguracaoDaImportacao.TextoDelimitadorCampo.Contains("CSVDelimited\nDecimalSymbol=."))
                    {
                        delimitadorDeCampo = ConfiguracaoDaImportacao.NomeDelimitadorCampo[0];
                    }
                    else
                    {
                        // Without any delimiter text there is nothing to parse by, so the caller
                        // gets null instead of a DataSet.
                        if (string.IsNullOrEmpty(ConfiguracaoDaImportacao.TextoDelimitadorCampo))
                        {
                            return null;
                        }

                        // Only the first character counts, so a multi-character delimiter such as
                        // "||" is read as '|'.
                        delimitadorDeCampo = ConfiguracaoDaImportacao.TextoDelimitadorCampo.ToCharArray()[0];
                    }
                    break;
            }

            // '\0' is the "no qualifier" value; it is only replaced when a qualifier string is
            // configured, and then only by its first character.
            char qualificadorDeTexto = '\0';
            if (!string.IsNullOrEmpty(ConfiguracaoDaImportacao.QualificadorTexto))
            {
                qualificadorDeTexto = ConfiguracaoDaImportacao.QualificadorTexto[0];
            }

            // The adapter opens the file by path, and the using block releases it once the DataSet
            // has been built.
            using (var dados = new GenericParsing.GenericParserAdapter(arquivo))
            {
                dados.ColumnDelimiter = delimitadorDeCampo;
                dados.FirstRowHasHeader = ConfiguracaoDaImportacao.PrimeiraLinhaContemTitulo;
                dados.TextQualifier = qualificadorDeTexto;
                // A limit is set only for positive counts, so the default of 0 leaves the parser's
                // own row limit in place and reads the whole file.
                if (numeroDeLinhas > 0)
                {
                    dados.MaxRows = numeroDeLinhas;
                }

                DS = dados.GetDataSet();
            }

            return DS;
        }

        /// <summary>
        /// Carrega a Leitura do Arquivo Excel para um DataSet
        /// </summary>
        /// <param name="configImportador"></param>
        /// <param name="arquivo">Arquivo em Texto</param>
        /// <param name="numeroDeLinhas">Numero Máximo de Linhas a Serem Lidas</param>
        /// <returns></returns>
        public static DataSet LerArquivoExcel (ConfiguracaoImportador ConfiguracaoDaImportacao, string arquivo, int numeroDeLinhas = 0)
        {
            // Registers the legacy code-page encodings, which ExcelDataReader needs on .NET Core
            // for older workbook formats. Registering the same provider again on later calls does
            // no harm.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // FileShare.Read lets other processes keep reading the file while it is open here.
            using (var stream = new FileStream(arquivo, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // CreateReader picks the workbook format from the stream content, not from the
                // file extension.
                using (var reader = ExcelReaderFactory.CreateReader(stream))
                {
                    // Each worksheet becomes one DataTable. With UseColumnDataType off, columns
                    // are not typed from cell values. The stream and reader are disposed only
                    // after AsDataSet has finished, because the return sits inside both using
                    // blocks.
                    return reader.AsDataSet(new ExcelDataSetConfiguration()
                    {
                        UseColumnDataType = false,
                        ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                        {
                            UseHeaderRow = ConfiguracaoDaImportacao.PrimeiraLinhaContemTitulo,
                            MaxRows = numeroDeLinhas
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Adds one error row to the grid. Callers pass the 1-based row number, taken as the
        /// position of the DataRow in its table plus one.
        /// </summary>
        private static void InserirErro (DataGrid dgErros, int linha, string erro)
        {
            // The DataGrid belongs to the UI thread while the import runs on a worker thread, so
            // the add is marshalled through the dispatcher. Invoke blocks the worker until the row
            // has been added.
            System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
            {
                ErroImportador er = new ErroImportador() { Linha = linha, Erro = erro };
                dgErros.Items.Add(er);
            }));
        }

        /// <summary>
        /// Executa a Importação dos Registros, após a leitura do Arquivo de Dados, área dos Binds está OK e definido o DataGrid com os preview da importação
        /// </summary>
        /// <param name="configuracoesDeImportacao">Configurações do Novo Importador</param>
        /// <param name="entidadesImportadas">Entidades Criadas após a Importação</param>
        public static void ExecutarImportacao (List<ConfiguracaoDeImportacaoCompleta> configuracoesDeImportacao, List<Entidade> entidadesImportadas, List<Ligacao> ligacoesImportadas, Hashtable hashLogImportacao, BackgroundWorker worker, DataGrid dgErros)
        {
            // Any exception that escapes a row ends the whole import and is shown in a message
            // box. Entities and links already added to the output lists stay there.
            try
            {
                // Keyed by discriminator hash and shared across every file, table and row, so an
                // entity seen in row 1 is reused in row 50 instead of being created twice.
                Hashtable htEntidade = new Hashtable(); // salva o Hash das entidades a serem inseridas, para desconfigurar uma entidade repetida, não será utilizada pela situação de que podem existir entidades com mesmo nome, para entidades carregadas do banco de dados, estão sendo salvas em outra hash.
                // Keyed by discriminator hash across the whole run. Links whose hash is already
                // here are dropped without an error.
                Hashtable htLigacoes = new Hashtable();
                Hashtable htLogErros = new Hashtable() { }; // [id, linha]

                // The bind plus the row index of that link.
                string login = App.UsuarioLogado?.Login;

                // A single instance is passed to every CriarEntidade and CriarLigacao call, and
                // each call overwrites its discriminator list and object name before computing a
                // hash.
                AtributoHelperGetParametros atribHelper_get = new AtributoHelperGetParametros()
                {
                    AplicarMascara = false,
                    RetornarComoString = true
                };

                foreach (var config in configuracoesDeImportacao)
                {
                    // Binds are split by the kind of board object they target, so that every
                    // entity of a row exists before any link of that row is built.
                    List<BindObjetoImporter> binds = config.ConfiguracaoDeImportacao.Binds.Where(con => con.ObjetoBoard is EntidadeVisual).ToList();
                    List<BindObjetoImporter> bindLigacoes = config.ConfiguracaoDeImportacao.Binds.Where(con => con.ObjetoBoard is LigacaoVisual).ToList();

                    // Keys are table labels used only in the progress text, and values are the
                    // DataTables to import.
                    foreach (DictionaryEntry dtPreviewEntidades in config.DataTablesParaImportacao)
                    {
                        // Percentage 0 carries the "file - table" label. Percentage 1 below is
                        // sent once per row. How these values are shown is up to the worker's
                        // ProgressChanged handler.
                        worker.ReportProgress(0, config.ConfiguracaoDeImportacao.NomeDoArquivoDeImportacao + " - " + dtPreviewEntidades.Key.ToString());
                        DataTable dtarquivoDeDados = dtPreviewEntidades.Value as System.Data.DataTable;

                        foreach (DataRow linha in dtarquivoDeDados.Rows)
                        {
                            // Cancellation is checked once per row and returns without an error
                            // message, leaving the output lists as partial results.
                            if (worker.CancellationPending)
                            {
                                return;
                            }
                            else
                            {
                                // ReportProgress throws unless the worker has
                                // WorkerReportsProgress enabled.
                                worker.ReportProgress(1);
                            }

                            // Holds the entities of this row only. Entities without a hash are
                            // keyed by bind IDAux, and the others by discriminator hash. Links
                            // look up their endpoints here.
                            Hashtable htEntidadesTemporaria = new Hashtable(); // salva as entidades de uma determinada linha para utilizar nas cards, e na verificação posterioras de duplicações

                            foreach (var bind in binds)
                            {
                                // Null means the row yields no entity for this bind, for example
                                // because a required attribute is empty or every attribute is
                                // blank. In that case the error has already been recorded.
                                Entidade entidade = CriarEntidade(linha, bind, atribHelper_get, dtarquivoDeDados, dgErros);

                                if (entidade != null)
                                {
                                    // The new entity takes the IDAux of the bind's board entity,
                                    // which is how link binds later find their endpoints in this
                                    // row.
                                    entidade.IDAux = ((EntidadeVisual)bind.ObjetoBoard).Entidade.IDAux;
                                    // With no discriminator hash, an entity cannot be matched
                                    // against earlier rows, so each row creates a new one. Keying
                                    // it by IDAux means two binds with the same IDAux in one row
                                    // would make Add throw and end the import.
                                    if (string.IsNullOrEmpty(entidade.HashDiscriminadores))
                                    {
                                        entidadesImportadas.Add(entidade);
                                        htEntidadesTemporaria.Add(entidade.IDAux, entidade);

                                        // Counts imported objects per display name. For example,
                                        // three created entities of a model shown as "Person"
                                        // leave "Person" at 3. Reused entities are not counted.
                                        if (hashLogImportacao.ContainsKey(entidade.EntidadeModelo.NomeExibicao))
                                        {
                                            hashLogImportacao[entidade.EntidadeModelo.NomeExibicao] = (int)hashLogImportacao[entidade.EntidadeModelo.NomeExibicao] + 1;
                                        }
                                        else
                                        {
                                            hashLogImportacao[entidade.EntidadeModelo.NomeExibicao] = 1;
                                        }
                                    }
                                    else // utilizar a entidade que não estiver com hash de duplicação, vai adaptar esta entidade, (imagem pode estar vindo de outro atributo)
                                    {
                                        // First time this hash appears in the run, so the entity
                                        // is created, remembered for later rows and made available
                                        // to this row's links.
                                        if (!htEntidade.ContainsKey(entidade.HashDiscriminadores)) // se ela não estiver na lista de entidade criadas
                                        {
                                            entidadesImportadas.Add(entidade);
                                            htEntidade.Add(entidade.HashDiscriminadores, entidade);
                                            htEntidadesTemporaria.Add(entidade.HashDiscriminadores, entidade);

                                            if (hashLogImportacao.ContainsKey(entidade.EntidadeModelo.NomeExibicao))
                                            {
                                                hashLogImportacao[entidade.EntidadeModelo.NomeExibicao] = (int)hashLogImportacao[entidade.EntidadeModelo.NomeExibicao] + 1;
                                            }
                                            else
                                            {
                                                hashLogImportacao[entidade.EntidadeModelo.NomeExibicao] = 1;
                                            }
                                        }
                                        else // entidade será redirecionada por que já foi criada, para não ser criada junto com as ligações
                                        {
                                            // A repeat of an entity created earlier: the earlier
                                            // instance is used, and the new entity is discarded.
                                            var entCarregada = (Entidade)htEntidade[entidade.HashDiscriminadores]; // não criada, atribuir uma nova variável para leitura e vinculação com as ligações
                                            // Two binds of the same row produced the same hash. A
                                            // link between them would join the entity to itself,
                                            // so the row is reported and the repeat is not offered
                                            // to the links.
                                            if (htEntidadesTemporaria.ContainsKey(entidade.HashDiscriminadores)) // mesma entidade sendo ligada a ela mesma
                                            {
                                                InserirErro(dgErros, dtarquivoDeDados.Rows.IndexOf(linha) + 1, Lang.Message("Nao_e_possivel_ligar_uma_entidade_a_ela_mesma"));
                                            }
                                            else
                                            {
                                                // The stored instance is retargeted to this bind's
                                                // IDAux. Since it is the same object as the one in
                                                // entidadesImportadas and htEntidade, its IDAux
                                                // keeps whatever value the last row that reused it
                                                // gave it.
                                                entCarregada.IDAux = entidade.IDAux;
                                                htEntidadesTemporaria.Add(entCarregada.HashDiscriminadores, entCarregada); // vincular para serem utilizados na criação das ligações
                                            }
                                        }
                                    }
                                }
                            }

                            // Link binds run only after all entity binds, so both endpoints of the
                            // row are known by now.
                            foreach (var bindLigacao in bindLigacoes)
                            {
                                // Endpoints are matched by IDAux against the link template's
                                // EntidadeA and EntidadeB. For example, a template joining IDAux 1
                                // to IDAux 2 needs this row to hold entities with IDAux 1 and 2.
                                Entidade entidadeReferenciarA = (from Entidade ent in htEntidadesTemporaria.Values where ent.IDAux == ((LigacaoVisual)bindLigacao.ObjetoBoard).Ligacao.EntidadeA.IDAux select ent).FirstOrDefault();
                                Entidade entidadeReferenciarB = (from Entidade ent in htEntidadesTemporaria.Values where ent.IDAux == ((LigacaoVisual)bindLigacao.ObjetoBoard).Ligacao.EntidadeB.IDAux select ent).FirstOrDefault();
                                // If either endpoint is missing, for instance because its entity
                                // was blank in this row, the link is skipped without an error.
                                if (entidadeReferenciarA != null && entidadeReferenciarB != null)
                                {
                                    Ligacao ligacao = CriarLigacao(linha, bindLigacao, entidadeReferenciarA, entidadeReferenciarB, atribHelper_get, dtarquivoDeDados, dgErros);
                                    if (ligacao != null)
                                    {
                                        // Links without a discriminator hash are always added, so
                                        // identical rows give identical but separate links.
                                        if (string.IsNullOrEmpty(ligacao.HashDiscriminadores))
                                        {
                                            ligacoesImportadas.Add(ligacao);

                                            if (hashLogImportacao.ContainsKey(ligacao.LigacaoModelo.NomeExibicao))
                                            {
                                                hashLogImportacao[ligacao.LigacaoModelo.NomeExibicao] = (int)hashLogImportacao[ligacao.LigacaoModelo.NomeExibicao] + 1;
                                            }
                                            else
                                            {
                                                hashLogImportacao[ligacao.LigacaoModelo.NomeExibicao] = 1;
                                            }
                                        }
                                        else
                                        {
                                            // Only the first link with a given hash is kept. Later
                                            // repeats are dropped without an error and without
                                            // being counted.
                                            if (!htLigacoes.ContainsKey(ligacao.HashDiscriminadores)) // se ela não estiver na lista de ligações criadas
                                            {
                                                ligacoesImportadas.Add(ligacao);
                                                htLigacoes.Add(ligacao.HashDiscriminadores, ligacao);
                                                // Hashtable.Add would throw on a repeated key, but
                                                // this branch only runs for hashes that are not yet
                                                // in htLigacoes.
                                                htLogErros.Add(ligacao.HashDiscriminadores, dtarquivoDeDados.Rows.IndexOf(linha) + 1);

                                                if (hashLogImportacao.ContainsKey(ligacao.LigacaoModelo.NomeExibicao))
                                                {
                                                    hashLogImportacao[ligacao.LigacaoModelo.NomeExibicao] = (int)hashLogImportacao[ligacao.LigacaoModelo.NomeExibicao] + 1;
                                                }
                                                else
                                                {
                                                    hashLogImportacao[ligacao.LigacaoModelo.NomeExibicao] = 1;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box has to be shown on the UI thread, since this catch runs on the
                // worker thread.
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    CbMessageBox.Show(ex.Message);
                }));
            }
        }

        private static Entidade CriarEntidade (DataRow linha, BindObjetoImporter bindObjeto, AtributoHelperGetParametros parametrosGet, DataTable dtArquivoDeDados, DataGrid dgErros)
        {
            // Builds one entity from one row. It first fills the model's own attributes and then
            // the default attributes. It returns null when a required attribute is empty or when
            // no attribute received any value.
            EntidadeVisual entVisual = (EntidadeVisual) bindObjeto.ObjetoBoard;
            // The new entity copies its model, image, visual properties and custom label from the
            // bind's board entity. The row supplies only attribute values.
            Entidade entidadeCriada = new Entidade (entVisual.Entidade.EntidadeModelo, App.UsuarioLogado?.UsuarioID, bindObjeto.Icone);
            entidadeCriada.ImagemExibicao = entVisual.Entidade.ImagemExibicao;
            entidadeCriada.JPropriedadesVisuais = entVisual.Entidade.JPropriedadesVisuais;
            if (!string.IsNullOrEmpty (bindObjeto.EtiquetaPersonalizada))
            {
                entidadeCriada.EtiquetaPersonalizada = bindObjeto.EtiquetaPersonalizada;
            }

            // This helper object is reused for every attribute of the entity, and each loop pass
            // overwrites its model, mask and value. GerarHash is false, and the hash is computed
            // once at the end through SetHashDiscriminadores.
            AtributoHelperSetParametros atribHelper = new AtributoHelperSetParametros ()  
            {
                NomeObjeto = entidadeCriada.EntidadeModelo.Nome,
                AtributosDiscriminadores = entidadeCriada.EntidadeModelo.AtributosDiscriminadores,
                GerarHash = false
            };

            // Attribute values are gathered in this JObject and written back to the entity only
            // after all binds have been handled.
            JObject jAtributos = entidadeCriada.GetJAtributos ();
            // Becomes true as soon as any attribute, common or default, receives a non-empty
            // value, even if converting that value failed.
            bool setouAlgunsAtributos = false;

            // preferência para os atributos comuns e depois o padrão
            foreach (var bindAtributo in bindObjeto.BindAtributos.Where (at => !at.Padrao))
            {
                // The bind names the attribute, and the model supplies its type, required flag and
                // display name.
                atribHelper.AtributoModelo = entidadeCriada.EntidadeModelo.Atributos.FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo);
                atribHelper.MascaraCustomizada = bindAtributo.FormatoDataHora;

                string atributoNomeColuna = string.Empty;

                // For a fixed-text bind, the column-name field holds the literal value itself, so
                // every row receives the same text.
                if (bindAtributo.TextoFixo)
                {
                    atribHelper.ValorAtributo = bindAtributo.NomeColunaFonteDeDados;
                }
                else
                {

                    // Cleared first, so that a file-type attribute whose file is missing ends up
                    // empty instead of keeping the previous attribute's value.
                    atribHelper.ValorAtributo = string.Empty;
                    switch (atribHelper.AtributoModelo.Tipo)
                    {
                        case TipoDeDado.Arquivo:
                            // A missing or empty file path leaves the attribute empty.
                            if (!File.Exists (linha[bindAtributo.NomeColunaFonteDeDados].ToString ()))
                            {
                                break;
                            }
                            // The cell holds a path. The whole file is read into memory and stored
                            // as JSON in the attribute.
                            FileInfo file = new FileInfo (linha[bindAtributo.NomeColunaFonteDeDados].ToString ());
                            Arquivo arquivo = new Arquivo
                            {
                                NomeArquivoCompleto = file.FullName,
                                NomeArquivo = file.Name,
                                Extensao = file.Extension,
                                Binario = File.ReadAllBytes (file.FullName),
                                TipoObjeto = TipoObjeto.Documento
                            };
                            atribHelper.ValorAtributo = arquivo.ToJObject (true).ToString ();
                            break;

                        case TipoDeDado.FotoIdentificacao:
                            // A missing photo file is skipped quietly and leaves ValorAtributo
                            // empty.
                            if (File.Exists (linha[bindAtributo.NomeColunaFonteDeDados].ToString ()))
                            {
                                FileInfo mainImageFile = new FileInfo (linha[bindAtributo.NomeColunaFonteDeDados].ToString ());
                                // Runs face detection on the photo. Only the first face found is
                                // stored.
                                List<FotoFace> facesMainImage = ReconhecimentoFacialHelper.GetFacesDaImagem (mainImageFile, 0, false);
                                // A photo without a detected face is reported, and the attribute
                                // is skipped completely. The required check and the value-set step
                                // below are not reached for it.
                                if (!facesMainImage.Any ())
                                {
                                    InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("Erro_ao_tentar_converter_p0_em_p1", new object[] { linha[bindAtributo.NomeColunaFonteDeDados].GetType ().Name, entidadeCriada.EntidadeModelo.Atributos.FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo)?.GetTipo ().Name }));
                                    continue;
                                }
                                // File name, full path and object type are written onto the face
                                // before it is serialised.
                                facesMainImage[0].NomeArquivo = mainImageFile.Name;
                                facesMainImage[0].CaminhoCompletoArquivo = mainImageFile.FullName;
                                facesMainImage[0].TipoObjeto = TipoObjeto.Entidade;
                                atribHelper.ValorAtributo = facesMainImage[0].ToJObject (true).ToString ();
                            }
                            break;
                        case TipoDeDado.Digital:
                            // Same pattern as the photo: a missing file leaves the value empty,
                            // and an image from which no fingerprint can be read is reported and
                            // skipped.
                            if (File.Exists (linha[bindAtributo.NomeColunaFonteDeDados].ToString ()))
                            {
                                Digital digitalMainImage = DigitalHelper.GetDigitalDeImagem (new FileInfo (linha[bindAtributo.NomeColunaFonteDeDados].ToString ()).FullName);
                                if (digitalMainImage == null)
                                {
                                    InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("Erro_ao_tentar_converter_p0_em_p1", new object[] { linha[bindAtributo.NomeColunaFonteDeDados].GetType ().Name, entidadeCriada.EntidadeModelo.Atributos.FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo)?.GetTipo ().Name }));
                                    continue;
                                }
                                digitalMainImage.TipoObjeto = TipoObjeto.Entidade;
                                atribHelper.ValorAtributo = digitalMainImage.ToJObject ().ToString ();
                            }
                            break;
                        default:
                            // DBNull.ToString() returns an empty string, so an empty cell counts
                            // as a missing value in the checks below.
                            atribHelper.ValorAtributo = linha[bindAtributo.NomeColunaFonteDeDados].ToString ();
                            break;
                    }
                }

                try
                {
                    // A required attribute left empty rejects the whole entity for this row, even
                    // if other attributes already received values.
                    if (atribHelper.AtributoModelo.Obrigatorio && string.IsNullOrEmpty (atribHelper.ValorAtributo))
                    {
                        InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("O_atributo_obrigatorio_po_nao_pode_estar_vazio", new object[] { atribHelper.AtributoModelo.NomeExibicao }));
                        return null;
                    }

                    // A failed conversion is reported, but the entity is still built, and the loop
                    // goes on to the next attribute.
                    if (!AtributoHelper.SetValorAtributo (jAtributos, atribHelper))
                    {
                        InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("Erro_ao_tentar_converter_p0_em_p1", new object[] { linha[bindAtributo.NomeColunaFonteDeDados].GetType ().Name, entidadeCriada.EntidadeModelo.Atributos.FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo)?.GetTipo ().Name }));
                    }

                    // The value counts as set even if SetValorAtributo reported a failure just
                    // above.
                    if (!string.IsNullOrEmpty (atribHelper.ValorAtributo))
                    {
                        setouAlgunsAtributos = true;
                    }
                }
                catch (Exception ex)
                {
                    // An exception here costs only this attribute. The row and the import go on.
                    InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, ex.Message);
                }
            }

            // nomevisivel, etiqueta etc..
            foreach (BindAtributoImporter bindAtributo in bindObjeto.BindAtributos.Where (at => at.Padrao))
            {
                string atributoNomeColuna = string.Empty;

                if (bindAtributo.TextoFixo)
                {
                    atribHelper.ValorAtributo = bindAtributo.NomeColunaFonteDeDados;
                }
                else
                {
                    // Default attributes have no per-type handling: the cell text is passed on
                    // unchanged for conversion.
                    atribHelper.ValorAtributo = linha[bindAtributo.NomeColunaFonteDeDados].ToString ();
                }

                // Default attributes come from the shared default list for entities, not from the
                // entity model, so no required check applies to them.
                atribHelper.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade ().FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo);
                atribHelper.MascaraCustomizada = bindAtributo.FormatoDataHora;

                try
                {
                    if (!AtributoHelper.SetValorAtributo (jAtributos, atribHelper))
                    {
                        InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("Erro_ao_tentar_converter_p0_em_p1", new object[] { linha[bindAtributo.NomeColunaFonteDeDados].GetType ().Name, AtributoHelper.GetAtributosPadraoEntidade ().FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo)?.GetTipo ().Name }));
                    }
                    if (!string.IsNullOrEmpty (atribHelper.ValorAtributo))
                    {
                        setouAlgunsAtributos = true;
                    }
                }
                catch (Exception ex)
                {
                    InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, ex.Message);
                }
            }

            // caso nenhum atributo tenha sido preenchido, o registro não é importado
            if (!setouAlgunsAtributos)
            {
                // The row produced no values for this bind, so no entity is returned, and its
                // links in this row cannot be built.
                InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("A_entidade_po_nao_foi_criada_pois_todos_os_atributos_estavam_em_branco", new object[] { entidadeCriada.EntidadeModelo.NomeExibicao }));
                return null;
            }

            // Fills the shared get parameters with this model's discriminators, so that the hash
            // reflects only those attribute values.
            parametrosGet.AtributosDiscriminadores = atribHelper.AtributosDiscriminadores;
            parametrosGet.NomeObjeto = entidadeCriada.EntidadeModelo.Nome;
            // Computes the discriminator hash into jAtributos before SetJAtributos writes it back
            // to the entity. ExecutarImportacao then uses the entity's HashDiscriminadores to
            // detect repeats.
            AtributoHelper.SetHashDiscriminadores (jAtributos, parametrosGet);
            entidadeCriada.SetJAtributos (jAtributos);


            return entidadeCriada;
        }

        /// <summary>
        /// Pesquisa o valor na direção da ligação no arquivo de importação, para direcionar a ligação em confirmidade
        /// </summary>
        /// <param name="linha"></param>
        /// <param name="bindDirecao"></param>
        /// <returns></returns>
        private static string RetornaDirecaoDeArquivo (DataRow linha, BindDirecaoAPartirDeArquivo bindDirecao)
        {
            // Without a direction bind, the link has no direction.
            if (bindDirecao == null)
            {
                return "-";
            }

            // The cell text is compared exactly with each configured value, in this order, and the
            // first match wins. For example, a cell "1" with ValorOrigemParaDestino "1" gives
            // "->".
            var valorColunaDirecao = linha[bindDirecao.NomeColuna].ToString ();
            if (valorColunaDirecao == bindDirecao.ValorSemDirecao)
            {
                return "-";
            }

            if (valorColunaDirecao == bindDirecao.ValorOrigemParaDestino)
            {
                return "->";
            }

            if (valorColunaDirecao == bindDirecao.ValorDestinoParaOrigem)
            {
                return "<-";
            }

            if (valorColunaDirecao == bindDirecao.ValorBidirecional)
            {
                return "<->";
            }

            // padrão, retorna a direção padrão
            return EnumsTransform.RetornaStringDirecaoDaLigacao (bindDirecao.DirecaoPadrao);
        }

        /// <summary>
        /// Cria a Instância de uma Ligacao apatir da linha do Dados da planilha e da definição do Bind
        /// </summary>
        /// <param name="bindObjetoImporterLigacao"></param>
        /// <returns></returns>
        private static Ligacao CriarLigacao (DataRow linha, BindObjetoImporter bindObjeto, Entidade entidadeA, Entidade entidadeB, AtributoHelperGetParametros parametrosGet, DataTable dtArquivoDeDados, DataGrid dgErros)
        {
            // Builds one link between two given entities from one row. Unlike CriarEntidade, it
            // has no required check and no all-blank check, so it always returns a link.
            LigacaoVisual ligacaoVisual = (LigacaoVisual) bindObjeto.ObjetoBoard;
            Ligacao ligacaoCriada = new Ligacao (ligacaoVisual.Ligacao.LigacaoModelo, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
            // The same board object as ligacaoVisual, cast again, from which colour, line style
            // and thickness are copied.
            LigacaoVisual ligacao = (LigacaoVisual) bindObjeto.ObjetoBoard;
            ligacaoCriada.Cor = ligacao.Ligacao.Cor;
            ligacaoCriada.EstiloDaLinha = ligacao.Ligacao.EstiloDaLinha;
            ligacaoCriada.Espessura = ligacao.Ligacao.Espessura;
            // "Arquivo" is the value that means the direction is read from the file row instead of
            // being fixed for every link.
            if (ligacao.Ligacao.Direcao != "Arquivo") // se a direção está definida como padrão a que está na aba de preview
            {
                ligacaoCriada.Direcao = ligacao.Ligacao.Direcao;
            }
            else
            {
                // A missing direction bind gives "-", and an unmatched cell gives the bind's
                // default direction.
                ligacaoCriada.Direcao = RetornaDirecaoDeArquivo (linha, bindObjeto.BindDirecaoAPartirDeArquivo);
            }

            if (!string.IsNullOrEmpty (bindObjeto.EtiquetaPersonalizada))
            {
                ligacaoCriada.EtiquetaPersonalizada = bindObjeto.EtiquetaPersonalizada;
            }

            // This helper object is reused for every attribute of the link, with its hash
            // generation deferred to SetHashDiscriminadores at the end, as for entities.
            AtributoHelperSetParametros atribHelper = new AtributoHelperSetParametros ()
            {
                NomeObjeto = ligacaoVisual.Ligacao.LigacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoVisual.Ligacao.LigacaoModelo.AtributosDiscriminadores,
                GerarHash = false
            };

            // Attribute values are collected here and written back to the link once all binds are
            // done.
            JObject j_Atributos = ligacaoCriada.GetJAtributos ();

            // preferência para os atributos comuns e depois o padrão
            foreach (var bindAtributo in bindObjeto.BindAtributos.Where (at => !at.Padrao))
            {
                // First throws when no model attribute has the bound name. This call sits outside
                // the try, so that exception ends the whole import through ExecutarImportacao's
                // catch.
                atribHelper.AtributoModelo = ligacaoVisual.Ligacao.LigacaoModelo.Atributos.First (ent => ent.Nome == bindAtributo.NomeAtributo);
                atribHelper.MascaraCustomizada = bindAtributo.FormatoDataHora;

                string atributoNomeColuna = string.Empty;

                if (bindAtributo.TextoFixo)
                {
                    atribHelper.ValorAtributo = bindAtributo.NomeColunaFonteDeDados;
                }
                else
                {

                    // Cleared so that a missing file leaves this attribute empty instead of
                    // keeping the previous attribute's value.
                    atribHelper.ValorAtributo = string.Empty;
                    switch (atribHelper.AtributoModelo.Tipo)
                    {
                        case TipoDeDado.Arquivo:
                            if (!File.Exists (linha[bindAtributo.NomeColunaFonteDeDados].ToString ()))
                            {
                                break;
                            }
                            FileInfo file = new FileInfo (linha[bindAtributo.NomeColunaFonteDeDados].ToString ());
                            Arquivo arquivo = new Arquivo
                            {
                                NomeArquivoCompleto = file.FullName,
                                NomeArquivo = file.Name,
                                Extensao = file.Extension,
                                Binario = File.ReadAllBytes (file.FullName),
                                TipoObjeto = TipoObjeto.Documento
                            };
                            atribHelper.ValorAtributo = arquivo.ToJObject (true).ToString ();
                            break;

                        case TipoDeDado.FotoIdentificacao:
                            if (File.Exists (linha[bindAtributo.NomeColunaFonteDeDados].ToString ()))
                            {
                                FileInfo mainImageFile = new FileInfo (linha[bindAtributo.NomeColunaFonteDeDados].ToString ());
                                // Runs face detection on the photo. Only the first detected face
                                // is stored, and an image without any face is reported and
                                // skipped.
                                List<FotoFace> facesMainImage = ReconhecimentoFacialHelper.GetFacesDaImagem (mainImageFile, 0, false);
                                if (!facesMainImage.Any ())
                                {
                                    InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("Erro_ao_tentar_converter_p0_em_p1", new object[] { linha[bindAtributo.NomeColunaFonteDeDados].GetType ().Name, ligacaoVisual.Ligacao.LigacaoModelo.Atributos.FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo)?.GetTipo ().Name }));
                                    continue;
                                }
                                facesMainImage[0].NomeArquivo = mainImageFile.Name;
                                facesMainImage[0].CaminhoCompletoArquivo = mainImageFile.FullName;
                                // The face is tagged as belonging to a link instead of an entity.
                                facesMainImage[0].TipoObjeto = TipoObjeto.Ligacao;
                                atribHelper.ValorAtributo = facesMainImage[0].ToJObject (true).ToString ();
                            }
                            break;
                        case TipoDeDado.Digital:
                            if (File.Exists (linha[bindAtributo.NomeColunaFonteDeDados].ToString ()))
                            {
                                // An unreadable fingerprint image is reported and skipped. A
                                // missing file leaves the value empty without any message.
                                Digital digitalMainImage = DigitalHelper.GetDigitalDeImagem (new FileInfo (linha[bindAtributo.NomeColunaFonteDeDados].ToString ()).FullName);
                                if (digitalMainImage == null)
                                {
                                    InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("Erro_ao_tentar_converter_p0_em_p1", new object[] { linha[bindAtributo.NomeColunaFonteDeDados].GetType ().Name, ligacaoVisual.Ligacao.LigacaoModelo.Atributos.FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo)?.GetTipo ().Name }));
                                    continue;
                                }
                                digitalMainImage.TipoObjeto = TipoObjeto.Ligacao;
                                atribHelper.ValorAtributo = digitalMainImage.ToJObject ().ToString ();
                            }
                            break;
                        default:
                            atribHelper.ValorAtributo = linha[bindAtributo.NomeColunaFonteDeDados].ToString ();
                            break;

                    }
                }

                try
                {
                    // A failed conversion is reported, and the link is still created with whatever
                    // values were set.
                    if (!AtributoHelper.SetValorAtributo (j_Atributos, atribHelper))
                    {
                        InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("Erro_ao_tentar_converter_p0_em_p1", new object[] { linha[bindAtributo.NomeColunaFonteDeDados].GetType ().Name, ligacaoVisual.Ligacao.LigacaoModelo.Atributos.FirstOrDefault (lig => lig.Nome == bindAtributo.NomeAtributo)?.GetTipo ().Name }));
                    }
                }
                catch (Exception ex)
                {
                    // An exception here costs only this attribute, not the link.
                    InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, ex.Message);
                }
            }


            // Default attributes come after the model's own attributes and use the shared default
            // list for links.
            foreach (BindAtributoImporter bindAtributo in bindObjeto.BindAtributos.Where (at => at.Padrao))
            {
                string atributoNomeColuna = string.Empty;

                if (bindAtributo.TextoFixo)
                {
                    atribHelper.ValorAtributo = bindAtributo.NomeColunaFonteDeDados;
                }
                else
                {
                    // The cell text is passed on as is, and DBNull becomes an empty string.
                    atribHelper.ValorAtributo = linha[bindAtributo.NomeColunaFonteDeDados].ToString ();
                }

                // Looked up by name in the link default list. The lookup result is not checked for
                // null before being used.
                atribHelper.AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao ().FirstOrDefault (ent => ent.Nome == bindAtributo.NomeAtributo);
                atribHelper.MascaraCustomizada = bindAtributo.FormatoDataHora;

                try
                {
                    if (!AtributoHelper.SetValorAtributo (j_Atributos, atribHelper))
                    {
                        InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, Lang.Message ("Erro_ao_tentar_converter_p0_em_p1", new object[] { linha[bindAtributo.NomeColunaFonteDeDados].GetType ().Name, AtributoHelper.GetAtributosPadraoLigacao ().FirstOrDefault (lig => lig.Nome == bindAtributo.NomeAtributo)?.GetTipo ().Name }));
                    }
                }
                catch (Exception ex)
                {
                    InserirErro (dgErros, dtArquivoDeDados.Rows.IndexOf (linha) + 1, ex.Message);
                }
            }


            // Overwrites the shared get parameters with this link model's discriminators before
            // the hash is computed, so that ExecutarImportacao can compare links by
            // HashDiscriminadores.
            parametrosGet.AtributosDiscriminadores = atribHelper.AtributosDiscriminadores;
            parametrosGet.NomeObjeto = ligacaoVisual.Ligacao.LigacaoModelo.Nome;
            AtributoHelper.SetHashDiscriminadores (j_Atributos, parametrosGet);
            ligacaoCriada.SetJAtributos (j_Atributos);

            // The link is returned even when all of its attributes are empty.
            return ligacaoCriada;
        }
    }
}
