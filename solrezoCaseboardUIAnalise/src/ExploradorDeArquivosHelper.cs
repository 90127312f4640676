/*
 * Turns a scanned tree of collections, evidence items and files into case board entities and
 * links, and sorts files into categories by extension. Entity and link models are found in three
 * steps: the default item whose provider is the file explorer, then a match on interface name,
 * then NomeNoCaseboard resolved against App.Modelo. Nothing is cached, so every access repeats
 * these searches. AdicionarLigacoesEntreEntidades walks the tree, keeps only selected collections
 * and files that pass the filters, merges entities into one list, and links each evidence item to
 * its collection and each kept file to its evidence item.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class ExploradorDeArquivosHelper
    {
        /// <summary>
        /// Tables are compared with the leading dot and in lower case, the form of a lowercased
        /// FileInfo.Extension. An extension found in none of the six tables counts as Outros, so
        /// editing a table moves files between categories in every filter method below.
        /// </summary>
        public static readonly string[] FormatosImagens = new string[]
        {
            ".jpg", ".jpeg", ".jif", ".jfif", ".jfi",
            ".webp",".gif", ".png", ".apng",".bmp", ".dib",
            ".tiff", ".tif", ".svg", ".svgz", ".thumb", ".cnt", ".j",
        };

        public static readonly string[] FormatosVideos = new string[]
        {
            ".mov", ".mp4", ".avi", ".wmv", ".mkv", ".exo", ".ts", ".blob", ".nfa", ".nfv", ".webm", ".scp",
        };

        public static readonly string[] FormatosAudio = new string[]
        {
            ".mp3", ".ogg", ".opus", ".wav", ".m4a", ".fxd", ".wav",
        };

        public static readonly string[] FormatosBancodeDados = new string[]
        {
            ".db", ".db2", ".db3", ".db.5", ".sql", ".storedata", ".localstorage", ".sqlite", ".sqlitedb", ".realm",
        };

        public static readonly string[] FormatosDocumentos = new string[]
        {
            ".pdf", ".xls", ".xlsx", ".doc", ".docx", ".ppt", ".pptx", ".mpx", ".txt",
        };

        public static readonly string[] FormatosProgramas = new string[]
        {
            ".so", ".odex", ".apk", ".jar", ".app", ".exe", ".elf", ".deb", ".rpm", ".pkg",
        };

        /// <summary>
        /// Looked up again on every access. The entity and link lookups below all start here, so if
        /// no default item has this provider, their next member access on the null throws
        /// NullReferenceException.
        /// </summary>
        public static ItemPadrao ItemPadrao
        {
            get
            {
                return App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Arquivos");
            }
        }

        public static LigacaoPadrao LigacaoPadraoColecaoEvidencia
        {
            get
            {
                return GetLigacaoPadrao("ColeçãoxEvidência");
            }
        }

        /// <summary>
        /// Resolved in two steps: the interface name picks the default link, and its
        /// NomeNoCaseboard selects the link model in App.Modelo. A missing default link makes
        /// GetLigacaoModelo throw on the null.
        /// </summary>
        public static LigacaoModelo LigacaoModeloColecaoEvidencia
        {
            get
            {
                return GetLigacaoModelo(LigacaoPadraoColecaoEvidencia);
            }
        }


        public static LigacaoPadrao LigacaoPadraoArquivoEvidencia
        {
            get
            {
                return GetLigacaoPadrao("ArquivoxEvidência");
            }
        }

        public static LigacaoModelo LigacaoModeloArquivoEvidencia
        {
            get
            {
                return GetLigacaoModelo(LigacaoPadraoArquivoEvidencia);
            }
        }

        /// <summary>
        /// Matches the default entity by its interface name and returns null when none matches.
        /// </summary>
        public static EntidadePadrao GetEntidadePadraoColecoes()
        {
            return ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Coleção");
        }

        /// <summary>
        /// The default entity's NomeNoCaseboard is the key that ModeloHelper uses to find the model
        /// in App.Modelo, so a null from GetEntidadePadraoColecoes throws here.
        /// </summary>
        public static EntidadeModelo GetEntidadeModeloColecoes()
        {
            var entidadePadrao = GetEntidadePadraoColecoes();
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            return entidadeModelo;
        }

        public static EntidadePadrao GetEntidadePadraoEvidencias()
        {
            return ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Evidência");
        }

        /// <summary>
        /// Same two-step resolution as the collection model, keyed by the evidence default entity.
        /// </summary>
        public static EntidadeModelo GetEntidadeModeloEvidencias()
        {
            var entidadePadrao = GetEntidadePadraoEvidencias();
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            return entidadeModelo;
        }

        public static EntidadePadrao GetEntidadePadraoArquivos()
        {
            return ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Arquivo");
        }

        /// <summary>
        /// Same two-step resolution, keyed by the file default entity; the caller repeats this for
        /// every file.
        /// </summary>
        public static EntidadeModelo GetEntidadeModeloArquivos()
        {
            EntidadePadrao entidadePadrao = GetEntidadePadraoArquivos();
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            return entidadeModelo;
        }

        /// <summary>
        /// Reads one attribute of an existing entity as an unmasked string. nomePadraoEntidade
        /// picks the default entity and nomeInterface picks its attribute, whose NomeNoCaseboard
        /// selects the attribute model on the entity's own model. For example, passing "Arquivo"
        /// and "Hash" reads the value written by PreencherAtributosArquivoEvidencia. If either name
        /// has no match, the next member access throws on the null.
        /// </summary>
        public static string GetAtributoEntidade(Entidade entidade, string nomePadraoEntidade, string nomeInterface)
        {
            JObject jAtributos = entidade.GetJAtributos();

            var parametro = new AtributoHelperGetParametros();
            parametro.RetornarComoString = true;
            parametro.AplicarMascara = false;
            var atributoSelecionadoQdoadroAtturbuto = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == nomePadraoEntidade).Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModeloSelecionado = ModeloHelper.GetAtributoModelo(entidade.EntidadeModelo, atributoSelecionadoQdoadroAtturbuto.NomeNoCaseboard);
            parametro.AtributoModelo = atributoModeloSelecionado;
            string valor = AtributoHelper.GetValorAtributo(jAtributos, parametro).ToString();
            return valor;
        }

        /// <summary>
        /// Builds an unsaved entity from a Colecao, Evidencia or ArquivoEvidencia. It returns the
        /// entity only when at least one attribute was filled; otherwise, including when objeto is
        /// none of these types, it returns null.
        /// </summary>
        private static Entidade CriarEntidade(object objeto, EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao)
        {
            //cria a caixa da entidade
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);
            //cria o json de atributos
            JObject jAtributos = entidade.GetJAtributos();

            // Counts only the attributes that the Preencher methods report. Latitude and longitude
            // are set outside them and add nothing, so a file with only coordinates still yields
            // null.
            int qtdAdicionada = 0;

            if (objeto is Colecao colecao)
                qtdAdicionada = PreencherAtributosColecao(jAtributos, colecao, entidadeModelo, entidadePadrao);

            if (objeto is Evidencia evidencia)
                qtdAdicionada = PreencherAtributosEvidencia(jAtributos, evidencia, entidadeModelo, entidadePadrao);

            // Files also get coordinates, written to the attributes named Latitude and Longitude
            // from AtributoHelper.GetAtributosPadraoEntidade rather than to attributes of the file
            // default entity.
            if (objeto is ArquivoEvidencia arquivo)
            {
                qtdAdicionada = PreencherAtributosArquivoEvidencia(jAtributos, arquivo, entidadeModelo, entidadePadrao);
                
                
                var paramLatitude = new AtributoHelperSetParametros();
                paramLatitude.ValorAtributo = arquivo.Latitude;
                paramLatitude.GerarHash = false;
                paramLatitude.MascaraCustomizada = "";
                paramLatitude.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == "Latitude");
                AtributoHelper.SetValorAtributo(jAtributos, paramLatitude);
                var paramLongitude = new AtributoHelperSetParametros();
                paramLongitude.ValorAtributo = arquivo.Longitude;
                paramLongitude.GerarHash = false;
                paramLongitude.MascaraCustomizada = "";
                paramLongitude.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == "Longitude");
                AtributoHelper.SetValorAtributo(jAtributos, paramLongitude);
            }

            // Discriminator hashes are stamped only after every attribute is in the JSON, because
            // SetHashDiscriminadores works on the filled object. The JSON is stored back on the
            // entity only on this path.
            if (qtdAdicionada > 0)
            {
                AtributoHelperGetParametros param = new AtributoHelperGetParametros();
                param.RetornarComoString = true;
                param.NomeObjeto = entidadeModelo.Nome;
                param.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade);

                AtributoHelper.SetHashDiscriminadores(jAtributos, param);
                entidade.SetJAtributos(jAtributos);
                return entidade;
            }
            return null;
        }


        /// <summary>
        /// Links entidadeA to entidadeB under the given model and stamps the discriminator hash.
        /// Unlike in CriarEntidade, the discriminators come straight from the model attributes
        /// flagged Discriminador, and the link is returned even when it has no attribute values.
        /// </summary>
        private static Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, LigacaoModelo ligacaoModelo)
        {
            Ligacao novaLigacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioID);
            JObject jAtributos = novaLigacao.GetJAtributos();

            var param = new AtributoHelperGetParametros();
            param.RetornarComoString = true;
            param.NomeObjeto = ligacaoModelo.Nome;
            param.AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList();

            AtributoHelper.SetHashDiscriminadores(jAtributos, param);
            novaLigacao.SetJAtributos(jAtributos);

            return novaLigacao;
        }


        private static LigacaoModelo GetLigacaoModelo(LigacaoPadrao ligacaoPadrao)
        {
            return ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
        }

        private static LigacaoPadrao GetLigacaoPadrao(string nomeInterface)
        {
            return ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == nomeInterface);
        }

        /// <summary>
        /// Returns the sum of what ObjetoHelper reports creating; CriarEntidade tests that sum
        /// against zero.
        /// </summary>
        private static int PreencherAtributosColecao(JObject jAtributos, Colecao colecao, EntidadeModelo entidadeModelo, EntidadePadrao padraoPessoaFisica)
        {
            int qtdAdicionada = 0;
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, colecao.Nome, padraoPessoaFisica, entidadeModelo, "Nome");
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, colecao.Descricao, padraoPessoaFisica, entidadeModelo, "Descrição");
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, colecao.Descricao, padraoPessoaFisica, entidadeModelo, "Descrição");
            return qtdAdicionada;
        }

        private static int PreencherAtributosEvidencia(JObject jAtributos, Evidencia evidencia, EntidadeModelo entidadeModelo, EntidadePadrao padraoPessoaFisica)
        {
            int qtdAdicionada = 0;
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, evidencia.Nome, padraoPessoaFisica, entidadeModelo, "Nome");
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, evidencia.Descricao, padraoPessoaFisica, entidadeModelo, "Descrição");
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, evidencia.CaminhoEvidencia, padraoPessoaFisica, entidadeModelo, "Caminho");

            return qtdAdicionada;
        }


        /// <summary>
        /// Tamanho stores the formatted size text, not the numeric Tamanho that the size filters
        /// compare.
        /// </summary>
        private static int PreencherAtributosArquivoEvidencia(JObject jAtributos, ArquivoEvidencia arquivo, EntidadeModelo entidadeModelo, EntidadePadrao padraoPessoaFisica)
        {
            int qtdAdicionada = 0;
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, arquivo.Nome, padraoPessoaFisica, entidadeModelo, "Nome");
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, arquivo.Caminho, padraoPessoaFisica, entidadeModelo, "Caminho");
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, arquivo.Extensao, padraoPessoaFisica, entidadeModelo, "Extensão");
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, arquivo.Hash, padraoPessoaFisica, entidadeModelo, "Hash");
            qtdAdicionada += ObjetoHelper.CriarAtributoEntidade(jAtributos, arquivo.TamanhoFormatado, padraoPessoaFisica, entidadeModelo, "Tamanho");

            return qtdAdicionada;
        }

        /// <summary>
        /// Entities are deduplicated through EntidadeHelper.AdicionarEntidadeNaLista, and links are
        /// built on the instances it returns, so both ends of each link point to list members.
        /// Example: one selected collection with two evidence items of three files each, all
        /// passing the filters, yields 2 + 6 = 8 links. Evidence items are linked even when none of
        /// their files pass.
        /// </summary>
        public static (List<Entidade> listaEntidades, List<Ligacao> listaLigacoes) AdicionarLigacoesEntreEntidades(List<Colecao> colecoes, EnviarDadosFiltros filtrosSelecionados)
        {
            List<Entidade> entidades = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();

            //percorre todas as coleções criadas
            foreach (Colecao colecao in colecoes)
            {
                //Caso a coleção não tenha sido selecionada, pula pra proxima coleção
                if(filtrosSelecionados.ColecoesSelecionada.FirstOrDefault(c => c.EntidadeColecao.Nome == colecao.EntidadeColecao.Nome) == null) 
                { 
                    // Collections are matched to the selection by the name of their entity, so two
                    // collections whose entities share a name are both kept or both skipped.
                    continue;
                }

                //cria ou atualiza entidade que representa a coleção
                //e adiciona ela na lista de entidades coleções
                var colecaoAdicionada = EntidadeHelper.AdicionarEntidadeNaLista(entidades, colecao.EntidadeColecao, Lang.Label("Explorador_Arquivos"));

                //percorre todas as evidencias
                foreach (Evidencia evidencia in colecao.Evidencias)
                {
                    //cria ou atualiza entidade que representa a evidencia
                    //e adiciona ela na lista de entidades evidencias
                    var evidenciaAdicionada = EntidadeHelper.AdicionarEntidadeNaLista(entidades, evidencia.EntidadeEvidencia, Lang.Label("Explorador_Arquivos"));

                    //Cria ligação entre a evidencia e a coleção
                    ligacoes.Add(CriarLigacao(colecaoAdicionada, evidenciaAdicionada, LigacaoModeloColecaoEvidencia));

                    //percorre todos os arquivos
                    foreach (ArquivoEvidencia arquivo in evidencia.ArquivosDaEvidencia)
                    {
                        // A file that fails the date, category or size filters gets neither an
                        // entity nor a link. A passing file gets a freshly built entity, and the
                        // model and default entity are looked up again for each file.
                        if(ValidacaoBaseadaNosFiltrosSelecionados(filtrosSelecionados, arquivo))
                        {
                            //cria entidade do arquivo
                            Entidade entidadeArquivo = CriarEntidade(arquivo, GetEntidadeModeloArquivos(), GetEntidadePadraoArquivos());
                            //cria ou atualiza arquivo na lista de entidades
                            entidadeArquivo = EntidadeHelper.AdicionarEntidadeNaLista(entidades, entidadeArquivo, Lang.Label("Explorador_Arquivos"));

                            //Cria ligação entre a evidencia e o arquivo
                            ligacoes.Add(CriarLigacao(evidenciaAdicionada, entidadeArquivo, LigacaoModeloArquivoEvidencia));
                        }
                    }
                }
            }
            return (entidades, ligacoes);
        }

        /// <summary>
        /// Returns false at the first filter the file fails. Dates are compared by calendar day
        /// only. An end date with no start is ignored, because every date branch requires the
        /// start.
        /// </summary>
        private static bool ValidacaoBaseadaNosFiltrosSelecionados(EnviarDadosFiltros filtrosSelecionados, ArquivoEvidencia arquivo)
        {
            // A start with no end means a single day: the creation day must equal it.
            if (filtrosSelecionados.DataCriacaoInicio != null && filtrosSelecionados.DataCriacaoFim == null)
            {
                if (arquivo.Arquivo.CreationTime.Date != filtrosSelecionados.DataCriacaoInicio.Value.Date)
                    return false;
            }

            // With both bounds the range is inclusive: files created on the start or the end day
            // pass, and a file created the day before the start fails.
            if (filtrosSelecionados.DataCriacaoInicio != null && filtrosSelecionados.DataCriacaoFim != null)
            {
                if (arquivo.Arquivo.CreationTime.Date < filtrosSelecionados.DataCriacaoInicio.Value.Date ||
                    arquivo.Arquivo.CreationTime.Date > filtrosSelecionados.DataCriacaoFim.Value.Date)
                    return false;
            }

            // Same rules as for creation date, applied to the last write time.
            if (filtrosSelecionados.DataModificacaoInicio != null && filtrosSelecionados.DataModificacaoFim == null)
            {
                if (arquivo.Arquivo.LastWriteTime.Date != filtrosSelecionados.DataModificacaoInicio.Value.Date)
                    return false;
            }

            if (filtrosSelecionados.DataModificacaoInicio != null && filtrosSelecionados.DataModificacaoFim != null)
            {
                if (arquivo.Arquivo.LastWriteTime.Date < filtrosSelecionados.DataModificacaoInicio.Value.Date ||
                    arquivo.Arquivo.LastWriteTime.Date > filtrosSelecionados.DataModificacaoFim.Value.Date)
                    return false;
            }

            // A file has one category, so at most one branch of this chain can match. That branch
            // rejects the file when the flag for its category is off.
            if (arquivo.Categoria == Categoria.Imagem && filtrosSelecionados.Imagens == false)
            {
                return false;
            }
            else if (arquivo.Categoria == Categoria.Video && filtrosSelecionados.Videos == false)
            {
                return false;
            }
            else if (arquivo.Categoria == Categoria.Audio && filtrosSelecionados.Audios == false)
            {
                return false;
            }
            else if (arquivo.Categoria == Categoria.BancoDeDados && filtrosSelecionados.BancoDeDados == false)
            {
                return false;
            }
            else if (arquivo.Categoria == Categoria.Programa && filtrosSelecionados.Programas == false)
            {
                return false;
            }
            else if (arquivo.Categoria == Categoria.Documento && filtrosSelecionados.Documentos == false)
            {
                return false;
            }
            else if (arquivo.Categoria == Categoria.Outros && filtrosSelecionados.Outros == false)
            {
                return false;
            }

            // A bound of zero is disabled. Both bounds are inclusive: with MenorQue 1000 and
            // MaiorQue 100, sizes 100 through 1000 pass, while 99 and 1001 fail.
            if (filtrosSelecionados.MenorQue != 0)
            {
                if (arquivo.Tamanho > filtrosSelecionados.MenorQue)
                {
                    return false;
                }
            }

            if (filtrosSelecionados.MaiorQue != 0)
            {
                if (arquivo.Tamanho < filtrosSelecionados.MaiorQue)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Dispatches to the extension filters by category. Categories with no case, Imagem and
        /// Video among them, get an empty collection.
        /// </summary>
        private static IEnumerable<FileInfo> GetListaArquivoPorTipo(Categoria tipo, ObservableCollection<FileInfo> listaArquivos)
        {
            switch (tipo)
            {
                case Categoria.BancoDeDados:
                    return GetListaArquivosBancosDeDados(listaArquivos);
                case Categoria.Documento:
                    return GetListaArquivosDocumentos(listaArquivos);
                case Categoria.Programa:
                    return GetListaArquivoAplicativos(listaArquivos);
                case Categoria.Audio:
                    return GetListaArquivosAudio(listaArquivos);
                case Categoria.Outros:
                    return GetListaArquivosOutros(listaArquivos);
                default:
                    return new ObservableCollection<FileInfo>();
            }
        }

        /// <summary>
        /// Where is lazy, so the filter runs on enumeration and sees listaArquivos as it is then.
        /// The extension is lowercased because the array lookup is case-sensitive, so FOTO.JPG
        /// matches .jpg.
        /// </summary>
        public static IEnumerable<FileInfo> GetListaArquivosImagem(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosImagens.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivosVideo(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosVideos.Contains(x.Extension.ToLower()));
        }
        public static IEnumerable<FileInfo> GetListaArquivosAudio(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosAudio.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivosBancosDeDados(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosBancodeDados.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivosDocumentos(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosDocumentos.Contains(x.Extension.ToLower()));
        }

        public static IEnumerable<FileInfo> GetListaArquivoAplicativos(ObservableCollection<FileInfo> listaArquivos)
        {
            return listaArquivos.Where(x => FormatosProgramas.Contains(x.Extension.ToLower()));
        }

        /// <summary>
        /// Program extensions are excluded here too, so program files are not returned as
        /// "others".
        /// </summary>
        public static IEnumerable<FileInfo> GetListaArquivosOutros(ObservableCollection<FileInfo> listaArquivos)
        {
            // A file with no extension has an empty Extension, which is in none of the tables, so
            // it lands here.
            return listaArquivos.Where(x =>
            !FormatosImagens.Contains(x.Extension.ToLower()) &&
            !FormatosVideos.Contains(x.Extension.ToLower()) &&
            !FormatosAudio.Contains(x.Extension.ToLower()) &&
            !FormatosBancodeDados.Contains(x.Extension.ToLower()) &&
            !FormatosDocumentos.Contains(x.Extension.ToLower()) &&
            !FormatosProgramas.Contains(x.Extension.ToLower()));
        }

        /// <summary>
        /// Returns true, after showing a message, when the path is already in the list, lies
        /// inside the folder of an existing evidence item, or holds one.
        /// </summary>
        public static bool ValidarSeEvidenciaEstaDuplicada(List<String> evidencias, string evidenciaAdicionada, List<Evidencia> listaDeEvidencias)
        {
            // The exact match is an ordinal, case-sensitive string comparison.
            if (evidencias.Contains(evidenciaAdicionada))
            {
                _solrezo.Caseboard.UI.CbMessageBox.Show(Lang.Message("Ja_existe_uma_evidencia_adicionada_com_o_mesmo_caminho"));
                return true;
            }

            // Both directions are checked for each existing item, and the first hit returns.
            // Example: with an existing item at C:\Caso\Dados, adding C:\Caso\Dados\Fotos is
            // caught by the first test and adding C:\Caso by the second. C:\Caso\Dados2 passes
            // both because a separator is appended.
            foreach (var evidenciaExistente in listaDeEvidencias)
            {
                // The folder plus a separator is matched, so nested paths are caught.
                if (evidenciaAdicionada.StartsWith(evidenciaExistente.CaminhoEvidencia.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                {
                    CbMessageBox.Show(Lang.Message("Essa_Caminho_ja_esta_inclusa_dentro_da_P0", evidenciaExistente._NomeEvidencia));
                    return true;
                }

                // Here the new path is an ancestor of an existing item; the message still names
                // the existing item.
                if (evidenciaExistente.CaminhoEvidencia.StartsWith(evidenciaAdicionada.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                {
                    CbMessageBox.Show(Lang.Message("Essa_Caminho_ja_esta_inclusa_dentro_da_P0", evidenciaExistente._NomeEvidencia));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pivots per-file metadata into metadadosDisponiveis: keys are metadata names, and values
        /// are Hashtables from file path to value text. Example: file a.jpg with Camera X sets
        /// metadadosDisponiveis["Camera"]["a.jpg"] to "X". Existing tables are extended, so calls
        /// accumulate, and a repeated name and path keeps the last value.
        /// </summary>
        public static void AdicionarMetadadosDisponiveis(Colecao colecao, Dictionary<string, Hashtable> metadadosDisponiveis)
        {
            if (colecao.MetadadosDosArquivos.Count != 0)
            {
                foreach (var item in colecao.MetadadosDosArquivos)
                {
                    var caminhoDoArquivo = item.Key;
                    // Files without metadata are skipped.
                    if (item.Value != null)
                    {
                        foreach (var metadado in item.Value)
                        {
                            var hashtabletemp = metadadosDisponiveis.ContainsKey(metadado.Key) ? metadadosDisponiveis[metadado.Key] : new Hashtable();
                            hashtabletemp[caminhoDoArquivo] = metadado.Value.ToString();
                            metadadosDisponiveis[metadado.Key] = hashtabletemp;
                        }
                    }
                }
            }
        }
    }
}
