/*
 * Turns a list of files from a device into caseboard entities and links that tie each file to one
 * phone entity for the investigated person. Both public overloads follow the same flow, one for
 * grid rows and one for media items. Each creates the phone entity once and then builds one file
 * entity per input with name and path attributes and a discriminator hash. It adds the file entity
 * and a phone-to-file link only when no entity or link with the same hashes is already collected.
 * The media-item path also loads each file's bytes from disk as its display image. Every lookup by
 * interface name must find a match, because each result is used directly.
 */
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class EnviarArquivosDispositivo
    {
        /// <summary>
        /// Returns a new pair of lists in which the phone entity always comes first. For example,
        /// three grid rows where two share the same name and path give the phone plus two file
        /// entities and two links.
        /// </summary>
        public static (List<Entidade> entidades, List<Ligacao> ligacoes) PopularListaEntidadeLigacaoMidiaDoDispositivo(List<GridExplorador> listaArquivos, ItemPadrao itemPadrao, Dispositivo dispositivo)
        {
            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();

            // The "Arquivo x Telefone" link model is resolved once here and reused for every file
            // in the loop.
            var ligacao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Arquivo x Telefone");
            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacao.NomeNoCaseboard);

            // The device's investigated name becomes the phone's "Número" value. Adding it before
            // the loop keeps it at index 0 and makes it side A of every link.
            var telefoneInvestigado = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado, itemPadrao);
            entidades.Add(telefoneInvestigado);

            foreach (var arquivo in listaArquivos)
            {
                CriarLigacaoArquivoTelefone(arquivo, telefoneInvestigado, itemPadrao, ligacaoModelo, entidades, ligacoes);
            }

            return (entidades, ligacoes);
        }

        /// <summary>
        /// Works the same way as the grid-row overload. Here the name and path come from each
        /// item's FileInfo, and each file is read from disk for its display image, so every path
        /// must be readable.
        /// </summary>
        public static (List<Entidade> entidades, List<Ligacao> ligacoes) PopularListaEntidadeLigacaoMidiaDoDispositivo(IEnumerable<ItemMidia> listaArquivos, ItemPadrao itemPadrao, Dispositivo dispositivo)
        {
            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();

            var ligacao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Arquivo x Telefone");
            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacao.NomeNoCaseboard);

            var telefoneInvestigado = CriarEntidadeTelefoneInvestigado(dispositivo.NomeInvestigado, itemPadrao);
            entidades.Add(telefoneInvestigado);

            foreach (var arquivo in listaArquivos)
            {
                CriarLigacaoArquivoTelefone(arquivo, telefoneInvestigado, itemPadrao, ligacaoModelo, entidades, ligacoes);
            }

            return (entidades, ligacoes);
        }

        /// <summary>
        /// Two file entities count as the same when their HashDiscriminadores are equal. A repeated
        /// file therefore adds neither a second entity nor a second link, because the link for that
        /// hash was added the first time.
        /// </summary>
        private static void CriarLigacaoArquivoTelefone(GridExplorador arquivo, Entidade telefoneInvestigado, ItemPadrao itemPadrao, LigacaoModelo ligacaoModelo, List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            var entidadeArquivo = CriarEntidadeArquivoDispositivo(arquivo, itemPadrao);
            // Each check scans the whole list, so the work grows with the square of the number of
            // files.
            if (!entidades.Where(ent => ent.HashDiscriminadores == entidadeArquivo.HashDiscriminadores).Any())
                entidades.Add(entidadeArquivo);
            // A link is matched by both ends' hashes, with the phone as side A and the file as
            // side B.
            if (!ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == telefoneInvestigado.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeArquivo.HashDiscriminadores).Any())
            {
                var ligacao = new Ligacao(ligacaoModelo, telefoneInvestigado, entidadeArquivo, App.UsuarioLogado?.UsuarioID);
                ligacoes.Add(ligacao);
            }
        }

        private static void CriarLigacaoArquivoTelefone(ItemMidia arquivo, Entidade telefoneInvestigado, ItemPadrao itemPadrao, LigacaoModelo ligacaoModelo, List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            var entidadeArquivo = CriarEntidadeArquivoDispositivo(arquivo, itemPadrao);
            if (!entidades.Where(ent => ent.HashDiscriminadores == entidadeArquivo.HashDiscriminadores).Any())
                entidades.Add(entidadeArquivo);
            if (!ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == telefoneInvestigado.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeArquivo.HashDiscriminadores).Any())
            {
                var ligacao = new Ligacao(ligacaoModelo, telefoneInvestigado, entidadeArquivo, App.UsuarioLogado?.UsuarioID);
                ligacoes.Add(ligacao);
            }
        }

        /// <summary>
        /// Builds a file entity from a grid row, using its Nome as "Nome" and its Path as
        /// "Caminho".
        /// </summary>
        private static Entidade CriarEntidadeArquivoDispositivo(GridExplorador arquivo, ItemPadrao itemPadrao)
        {
            var entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Arquivo do Dispositivo");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());
            var jAtributos = entidade.GetJAtributos();

            CriarAtributoEntidade(jAtributos, arquivo.Nome, entidadePadrao, entidadeModelo, "Nome");
            CriarAtributoEntidade(jAtributos, arquivo.Path, entidadePadrao, entidadeModelo, "Caminho");

            // The hash is computed only after both attributes are written, so that their values
            // can take part in the discriminator hash.
            var parametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
            // Stores the filled attributes and the hash on the entity that is returned.
            entidade.SetJAtributos(jAtributos, true);
            return entidade;
        }

        private static Entidade CriarEntidadeArquivoDispositivo(ItemMidia arquivo, ItemPadrao itemPadrao)
        {
            var entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Arquivo do Dispositivo");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());
            var jAtributos = entidade.GetJAtributos();

            // The name comes from FileInfo.Name, which has no folder, and the path from the item's
            // FullName.
            CriarAtributoEntidade(jAtributos, arquivo.FileInfo.Name, entidadePadrao, entidadeModelo, "Nome");
            CriarAtributoEntidade(jAtributos, arquivo.FullName, entidadePadrao, entidadeModelo, "Caminho");

            var parametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
            entidade.SetJAtributos(jAtributos, true);
            // Only media items get a display image, which is the file's own bytes.
            entidade.ImagemExibicao = GerarArquivoImagemExibicao(arquivo.FileInfo);
            return entidade;
        }

        /// <summary>
        /// Builds the phone entity with a single "Número" attribute. It uses the same hash steps as
        /// the file entities, so the phone's hash is what each link check compares.
        /// </summary>
        private static Entidade CriarEntidadeTelefoneInvestigado(string valor, ItemPadrao itemPadrao)
        {
            var entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.FirstOrDefault());
            var jAtributos = entidade.GetJAtributos();

            CriarAtributoEntidade(jAtributos, valor, entidadePadrao, entidadeModelo, "Número");

            var parametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
            entidade.SetJAtributos(jAtributos, true);
            return entidade;
        }

        /// <summary>
        /// Returns 1 when the value is written. It returns 0 when the attribute already has a value
        /// or when SetValorAtributo throws, and in that case the attribute is left unset. The
        /// callers in this class ignore the result.
        /// </summary>
        private static int CriarAtributoEntidade(JObject jAtributos, string valorAtributo, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string atributoInterface)
        {
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == atributoInterface);
            var atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // Writes only when the attribute key is absent under AtributosEspecificos, so any
            // existing value is kept.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                // Hash generation is off here because each caller computes the discriminator hash
                // once, after all its attributes are set.
                var parametros = new AtributoHelperSetParametros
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
        /// Copies the file's full contents into a new Arquivo together with its full path, name and
        /// extension.
        /// </summary>
        private static Arquivo GerarArquivoImagemExibicao(FileInfo arquivoOriginal)
        {
            var arquivo = new Arquivo();
            // The stream is opened read-only and is closed by the using block before the Arquivo
            // is returned.
            using (var stream = new FileStream(arquivoOriginal.FullName, FileMode.Open, FileAccess.Read))
            {
                // The buffer is sized from FileInfo.Length, which is cast to int for the Read
                // call.
                var binario = new byte[arquivoOriginal.Length];
                stream.Read(binario, 0, (int)arquivoOriginal.Length);
                arquivo.Binario = binario;
                arquivo.NomeArquivoCompleto = arquivoOriginal.FullName;
                arquivo.NomeArquivo = arquivoOriginal.Name;
                arquivo.Extensao = arquivoOriginal.Extension;
            }
            return arquivo;
        }
    }
}
