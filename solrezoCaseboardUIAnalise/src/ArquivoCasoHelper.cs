/*
 * Attaches files to cases and reads them back. The default item's "Arquivo" entity and "Arquivo x
 * Caso" link are resolved against App.Modelo. VincularArquivoComCaso copies a file into place,
 * saves its entity and its link to the case, registers it with WorkFlowBO and writes a case or
 * task log. Reads go the other way: WorkFlowBO returns ArquivoTarefa rows, and the
 * GetEntidadeArquivo extension loads each row's entity and sets NomeArquivo from its "Caminho"
 * attribute. InserirCamposPadrao fills file attributes from a FileInfo before saving, and
 * MontarListaComAtributos turns loaded files into ExpandoObject rows for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Entities = _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Languages;
using _solrezo.Caseboard.BLL;
using System.Dynamic;

namespace _solrezo.Caseboard.UI.Analise
{
    internal static class ArquivoCasoHelper
    {
        #region Properties

        /// <summary>
        /// Reads GestorHelper.ItemPadrao on every access, so each lookup below uses whatever
        /// default item GestorHelper returns at that moment.
        /// </summary>
        private static Entities.ItemPadrao _itemPadrao { get => GestorHelper.ItemPadrao; }

        #endregion Properties

        #region Public Properties

        /// <summary>
        /// Each access repeats the lookup and model resolution and throws when "Arquivo" is not
        /// configured, so GetArquivo and GetNomeDoArquivo repeat this work each time they read it.
        /// </summary>
        public static Entities.EntidadeModelo EntidadeModelo { get => GetEntidadeModeloArquivo(); }
        /// <summary>
        /// Unlike EntidadeModelo, this gives null instead of throwing when the default item has no
        /// "Arquivo" entity.
        /// </summary>
        public static Entities.EntidadePadrao EntidadePadrao { get => GetEntidadePadraoArquivo(); }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Takes the first default-item entity whose interface name is "Arquivo", or null when none
        /// matches.
        /// </summary>
        public static Entities.EntidadePadrao GetEntidadePadraoArquivo()
        {
            Entities.EntidadePadrao entidadeArquivo = _itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Arquivo");
            return entidadeArquivo;
        }

        /// <summary>
        /// Uses the same lookup as GetEntidadePadraoArquivo, but a missing entry is an error,
        /// reported with the default item's provider. The match's NomeNoCaseboard then picks the
        /// entity model from App.Modelo.
        /// </summary>
        public static Entities.EntidadeModelo GetEntidadeModeloArquivo()
        {
            Entities.EntidadePadrao entidadeArquivo = _itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Arquivo");
            if (entidadeArquivo == null)
                throw new Exception(Lang.Message("A_entidade_padrao_P0_nao_esta_configurada_no_item_padrao_do_P1", "Arquivo", _itemPadrao.Provedor));
            Entities.EntidadeModelo entidadeModelo = Entities.ModeloHelper.GetEntidade(App.Modelo, entidadeArquivo.NomeNoCaseboard);
            return entidadeModelo;
        }

        /// <summary>
        /// Attaches one file to a case and returns its file entity's database id. nomeArquivo is
        /// used only in log text. The copy goes to arquivoTarefa.NomeArquivo, and then the entity,
        /// the case link and the workflow row are saved in that order.
        /// </summary>
        internal static int VincularArquivoComCaso(Entities.ArquivoTarefa arquivoTarefa, string nomeArquivo, string nomeOrigem, Entities.Entidade entidadeCaso)
        {
            ParametrosCheckin parametros = null;
            // An existing destination is left untouched, so calling this again does not overwrite
            // it. File.Copy throws when nomeOrigem is null or missing.
            if (!File.Exists(arquivoTarefa.NomeArquivo))
                File.Copy(nomeOrigem, arquivoTarefa.NomeArquivo);
            // IdArquivo 0 marks a file not yet stored. Only then are check-in parameters built
            // from the case's segmentation permissions; for stored files parametros stays null in
            // both saves.
            if (arquivoTarefa.IdArquivo == 0)
            {
                List<int> ids = new List<int>() { entidadeCaso.IdBanco };
                parametros = new ParametrosCheckin() { Segmentacoes = SegmentacaoBO.GetPermissoesEntidade(ids, App.ConfiguracaoCaseboard.Conexao) };
            }
            CheckinHelper.GravarEntidadeNoBanco(arquivoTarefa.EntidadeArquivo, parametros);
            InserirLigacaoArquivoCaso(entidadeCaso, arquivoTarefa.EntidadeArquivo, parametros);
            WorkFlowBO.InserirArquivoDaTarefa(arquivoTarefa, App.ConfiguracaoCaseboard.Conexao);
            // A positive IdTarefa logs against the named task. Zero or less logs against the case
            // as a public file.
            if (arquivoTarefa.IdTarefa > 0)
            {
                string nomeDaTarefa = WorkFlowBO.GetNomeDaTarefa(arquivoTarefa.IdCaso, arquivoTarefa.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
                GestorHelper.GerarRegistroLogDaTarefa(Lang.Message("Documento_P0_anexado_a_tarefa_P1", nomeArquivo, nomeDaTarefa), arquivoTarefa.IdCaso, arquivoTarefa.IdTarefa);
            }
            else
            {
                GestorHelper.GerarRegistroLogCaso(Lang.Message("Arquivo_P0_vinculado_ao_caso_como_arquivo_publico", nomeArquivo), arquivoTarefa.IdCaso);
            }
            // IdArquivo is copied back from the saved entity, so a later call on the same object
            // skips the permission lookup.
            arquivoTarefa.IdArquivo = arquivoTarefa.EntidadeArquivo.IdBanco;
            return arquivoTarefa.IdArquivo;
        }

        /// <summary>
        /// Links the case to the file using the default link named "Arquivo x Caso", throwing when
        /// it is not configured. The creator id is null when no user is logged in, and
        /// fecharConexao is true for this save.
        /// </summary>
        private static void InserirLigacaoArquivoCaso(Entities.Entidade entidadeCaso, Entities.Entidade entidadeArquivo, ParametrosCheckin parametros)
        {
            Entities.LigacaoPadrao ligacaoArquivoCaso = _itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == "Arquivo x Caso");
            if (ligacaoArquivoCaso == null)
                throw new Exception(Lang.Message("A_ligacao_padrao_P0_nao_esta_configurada_no_item_padrao_do_P1", "Arquivo x Caso", _itemPadrao.Provedor));

            Entities.Ligacao relacaoCasoArquivo = new Entities.Ligacao(Entities.ModeloHelper.GetLigacao(App.Modelo, ligacaoArquivoCaso.NomeNoCaseboard), entidadeCaso, entidadeArquivo, App.UsuarioLogado?.UsuarioID);
            CheckinHelper.GravarLigacaoNoBanco(relacaoCasoArquivo, parametros, fecharConexao: true);
        }

        /// <summary>
        /// Insere uma ligação no BD entre o arquivo do caso que está sendo importado e o alvo/envolvido selecionado no pacote de importação/exportação
        /// </summary>
        /// <param name="selecionarAlvoEnvolvido">Contém as entidades (Alvo/Envolvido) selecionadas no pacote de importação/exportação</param>
        /// <param name="nomeArquivo">Nome do arquivo vinculado ao caso</param>
        /// <param name="idArquivo">ID da entidade Arquivo criada no caso</param>
        /// <param name="idCaso">ID do caso que está sendo importado a partir do pacote de importação/exportação</param>
        /// <param name="idTarefa">ID da tarefa que contém o pacote de importação/exportação</param>
        internal static void InserirRelacaoArquivoComEntidadeDoCaso(SelecionarAlvoEnvolvido selecionarAlvoEnvolvido, string nomeArquivo, int idArquivo, int idCaso, int idTarefa)
        {
            // Targets are linked first, then involved entities. Each one gets its own relation row
            // and task log entry, so 2 targets and 1 involved entity give 3 inserts and 3 logs.
            if (selecionarAlvoEnvolvido.EntidadesAlvoSelecionadas.Count != 0 || selecionarAlvoEnvolvido.EntidadesEnvolvidasSelecionadas.Count != 0)
            {
                foreach (Entities.Entidade entidadeAlvo in selecionarAlvoEnvolvido.EntidadesAlvoSelecionadas)
                {
                    WorkFlowBO.InserirRelacaoArquivoComEntidadeDoCaso(idArquivo, entidadeAlvo.IdBanco, idCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                    GestorHelper.GerarRegistroLogDaTarefa(Lang.Message("Arquivo_P0_vinculado_ao_alvo_P1_P2", nomeArquivo, entidadeAlvo.Etiqueta, entidadeAlvo.EntidadeModelo.NomeExibicao), idCaso, idTarefa);
                }
                foreach (Entities.Entidade entidadeEnvolvido in selecionarAlvoEnvolvido.EntidadesEnvolvidasSelecionadas)
                {
                    WorkFlowBO.InserirRelacaoArquivoComEntidadeDoCaso(idArquivo, entidadeEnvolvido.IdBanco, idCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                    GestorHelper.GerarRegistroLogDaTarefa(Lang.Message("Arquivo_P0_vinculado_ao_envolvido_P1_P2", nomeArquivo, entidadeEnvolvido.Etiqueta, entidadeEnvolvido.EntidadeModelo.NomeExibicao), idCaso, idTarefa);
                }
            }
        }

        /// <summary>
        /// For each file, the name after the last backslash builds the destination in
        /// pastaParaAdicionar and selects the matching source path. Example: NomeArquivo
        /// "C:\a\laudo.pdf" and folder "D:\caso" give "D:\caso\laudo.pdf", which is passed as the
        /// log name. The source is the first entry of caminhosOrigem whose last segment is
        /// "laudo.pdf".
        /// </summary>
        internal static void VincularArquivosNoCaso(List<Entities.ArquivoTarefa> arquivosInserir, string pastaParaAdicionar, Entities.Entidade entidadeCaso, string[] caminhosOrigem)
        {
            foreach (Entities.ArquivoTarefa arquivoTarefa in arquivosInserir)
            {
                string nomeArquivo = arquivoTarefa.NomeArquivo.Split('\\').Last();
                string pastaArquivoNoCaso = Path.Combine(pastaParaAdicionar, nomeArquivo);
                // The match is null when no source has that name. The copy only runs when the
                // destination file is missing.
                string caminhoOrigem = caminhosOrigem.FirstOrDefault(x => x.Split('\\').Last() == nomeArquivo);

                VincularArquivoComCaso(arquivoTarefa, pastaArquivoNoCaso, caminhoOrigem, entidadeCaso);
            }
        }

        /// <summary>
        /// Only the first element is saved, and an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        internal static void AlterarArquivoVinculadoAoCaso(List<Entities.ArquivoTarefa> arquivosInserir)
        {
            EntidadeBO.Alterar(arquivosInserir[0].EntidadeArquivo, App.UsuarioLogado, Entities.Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Deletes the local copy if there is one, then the file entity, then the workflow row
        /// keyed by the ArquivoTarefa's IdBanco. It then logs using _nome.
        /// </summary>
        internal static void RemoverArquivoVinculadoAoCaso(Entities.ArquivoTarefa arquivoTarefa)
        {
            if (File.Exists(arquivoTarefa.NomeArquivo))
                File.Delete(arquivoTarefa.NomeArquivo);
            EntidadeBO.Excluir(new List<Entities.Entidade>() { arquivoTarefa.EntidadeArquivo }, App.UsuarioLogado, Entities.Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
            WorkFlowBO.RemoverArquivoVinculadoAoCaso(arquivoTarefa.IdBanco, App.ConfiguracaoCaseboard.Conexao);
            // IdTarefa below 1 means a case-level file, so the log goes to the case and the method
            // stops without looking up a task name.
            if (arquivoTarefa.IdTarefa < 1)
            {
                GestorHelper.GerarRegistroLogCaso(Lang.Message("Arquivo_P0_removido_do_caso", arquivoTarefa._nome), arquivoTarefa.IdCaso);
                return;
            }
            string nomeTarefa = WorkFlowBO.GetNomeDaTarefa(arquivoTarefa.IdCaso, arquivoTarefa.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
            GestorHelper.GerarRegistroLogDaTarefa(Lang.Message("Arquivo_P0_removido_na_tarefa_P1", arquivoTarefa._nome, nomeTarefa), arquivoTarefa.IdCaso, arquivoTarefa.IdTarefa);
        }

        /// <summary>
        /// Finds the case's file record whose stored path equals caminho. It uses the column behind
        /// the "Caminho" attribute and the "Arquivo" entity's table, then loads the record's entity
        /// and name. If "Caminho" is not configured, atrCaminho is null and the next line throws.
        /// </summary>
        internal static Entities.ArquivoTarefa GetArquivo(string caminho, int idCaso)
        {
            Entities.AtributoPadrao atrCaminho = GetEntidadePadraoArquivo().Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Caminho");
            Entities.AtributoModelo atrCaminhoModelo = Entities.ModeloHelper.GetAtributoModelo(EntidadeModelo, atrCaminho.NomeNoCaseboard);

            Entities.ArquivoTarefa arquivoTarefa = WorkFlowBO.GetArquivoDaTarefa(caminho, atrCaminhoModelo.Nome, EntidadeModelo.NomeTabelaBanco, idCaso, App.ConfiguracaoCaseboard.Conexao);
            arquivoTarefa.GetEntidadeArquivo();
            return arquivoTarefa;
        }

        internal static List<Entities.ArquivoTarefa> GetArquivos(ArquivoCaso tipoArquivo, int idCaso, int idTarefa = 0, int idDocumento = 0)
        {
            List<Entities.ArquivoTarefa> arquivos = null;
            switch (tipoArquivo)
            {
                case ArquivoCaso.Todos:
                    arquivos = WorkFlowBO.GetArquivosCaso(idCaso, App.ConfiguracaoCaseboard.Conexao);
                    break;

                case ArquivoCaso.Publico:
                    arquivos = WorkFlowBO.GetArquivosPublicosDoCaso(idCaso, App.ConfiguracaoCaseboard.Conexao);
                    break;

                case ArquivoCaso.Conclusao:
                    arquivos = WorkFlowBO.GetArquivosDeConclusaoDoCaso(idCaso, App.ConfiguracaoCaseboard.Conexao);
                    break;

                case ArquivoCaso.Tarefa:
                    arquivos = WorkFlowBO.GetArquivosDaTarefa(idCaso, idTarefa, idDocumento, App.ConfiguracaoCaseboard.Conexao);
                    break;

                case ArquivoCaso.Outros:
                    arquivos = WorkFlowBO.GetArquivosOutrosDaTarefa(idTarefa, idCaso, App.ConfiguracaoCaseboard.Conexao);
                    break;

                // An ArquivoCaso value with no case leaves arquivos null, and the loop below then
                // throws NullReferenceException.
                default:
                    break;
            }

            // Every file gets its own RecuperarEntidadePeloID call, so n files mean n more loads.
            foreach (Entities.ArquivoTarefa arquivo in arquivos)
                arquivo.GetEntidadeArquivo();

            return arquivos;
        }

        /// <summary>
        /// Returns the unmasked "Caminho" attribute as a string. NomeArquivo therefore holds the
        /// stored path that InserirCamposPadrao wrote, not only the file name.
        /// </summary>
        private static string GetNomeDoArquivo(Entities.Entidade entidadeArquivo)
        {
            Newtonsoft.Json.Linq.JObject jatributos = entidadeArquivo.GetJAtributos();

            Entities.AtributoPadrao atrCaminho = EntidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Caminho");
            Entities.AtributoModelo atrCaminhoModelo = Entities.ModeloHelper.GetAtributoModelo(EntidadeModelo, atrCaminho.NomeNoCaseboard);

            Entities.AtributoHelperGetParametros arqParametro = new Entities.AtributoHelperGetParametros
            {
                AtributoModelo = atrCaminhoModelo,
                AplicarMascara = false,
                NomeObjeto = EntidadeModelo.Nome,
                RetornarComoString = true
            };

            return Entities.AtributoHelper.GetValorAtributo(jatributos, arqParametro).ToString();
        }

        /// <summary>
        /// Overwrites EntidadeArquivo and NomeArquivo from IdArquivo, so it must run before
        /// anything reads those two members of a WorkFlowBO result.
        /// </summary>
        internal static void GetEntidadeArquivo(this Entities.ArquivoTarefa arquivoTarefa)
        {
            arquivoTarefa.EntidadeArquivo = EntidadeBO.RecuperarEntidadePeloID(arquivoTarefa.IdArquivo, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            arquivoTarefa.NomeArquivo = GetNomeDoArquivo(arquivoTarefa.EntidadeArquivo);
        }

        /// <summary>
        /// Creates the file entity from the "Arquivo" model if there is none, then writes each
        /// field listed in camposArquivo. Example: FileInfo "C:\tmp\laudo.pdf" with caminhoDestino
        /// "D:\caso" gives Nome "laudo.pdf", Caminho "D:\caso\laudo.pdf" and Extensão ".pdf".
        /// Tamanho is FormatarTamanhoDoArquivo of the byte length.
        /// </summary>
        internal static void InserirCamposPadrao(this Entities.ArquivoTarefa arquivoTarefa, FileInfo arquivo, List<string> camposArquivo, string caminhoDestino)
        {
            Entities.EntidadePadrao entidadePadrao = GetEntidadePadraoArquivo();
            Entities.EntidadeModelo entidadeModelo = GetEntidadeModeloArquivo();
            if (arquivoTarefa.EntidadeArquivo == null)
                arquivoTarefa.InicializarEntidade(entidadeModelo, App.UsuarioLogado);

            Newtonsoft.Json.Linq.JObject jatributos = arquivoTarefa.EntidadeArquivo.GetJAtributos();

            Entities.AtributoPadrao atrPadrao = null;
            Entities.AtributoModelo atrModelo = null;
            // One parameter object serves every field; only AtributoModelo and ValorAtributo
            // change between iterations.
            Entities.AtributoHelperSetParametros atrParametro = new Entities.AtributoHelperSetParametros() { GerarHash = false, MascaraCustomizada = "" };

            foreach (string campo in camposArquivo)
            {
                // A field name missing from the default entity leaves atrPadrao null, and the next
                // line throws.
                atrPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == campo);
                atrModelo = Entities.ModeloHelper.GetAtributoModelo(entidadeModelo, atrPadrao.NomeNoCaseboard);
                atrParametro.AtributoModelo = atrModelo;
                // A name outside these four cases leaves ValorAtributo as the previous field set
                // it (null on the first), and that value is written.
                switch (atrPadrao.NomeNaInterface)
                {
                    case "Nome":
                        atrParametro.ValorAtributo = arquivo.Name;
                        break;

                    case "Caminho":
                        atrParametro.ValorAtributo = Path.Combine(caminhoDestino, arquivo.Name);
                        break;

                    case "Extensão":
                        atrParametro.ValorAtributo = arquivo.Extension;
                        break;

                    case "Tamanho":
                        atrParametro.ValorAtributo = StringHelper.FormatarTamanhoDoArquivo(arquivo.Length);
                        break;
                }
                Entities.AtributoHelper.SetValorAtributo(jatributos, atrParametro);
            }

            Entities.AtributoHelperGetParametros parametros = new Entities.AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = Entities.EntidadeHelper.GetAtributosDiscriminadores(arquivoTarefa.EntidadeArquivo)
            };

            // The discriminator hash is computed after all fields are set, so it covers the new
            // values.
            Entities.AtributoHelper.SetHashDiscriminadores(jatributos, parametros);

            arquivoTarefa.EntidadeArquivo.SetJAtributos(jatributos, true);
        }

        /// <summary>
        /// Each file needs a loaded EntidadeArquivo. Its row holds "_icone", then every visible
        /// model attribute under its display name (masked, as text), then the standard attributes,
        /// then the ArquivoTarefa itself. Adding a key twice throws ArgumentException, for example
        /// when a display name equals "_icone".
        /// </summary>
        public static List<object> MontarListaComAtributos(this List<Entities.ArquivoTarefa> listaArquivos)
        {
            List<object> lista = new List<object>();
            Entities.AtributoHelperGetParametros parametros = new Entities.AtributoHelperGetParametros { AplicarMascara = true, RetornarComoString = true };
            foreach (Entities.ArquivoTarefa arquivo in listaArquivos)
            {
                Entities.Entidade entidadeArquivo = arquivo.EntidadeArquivo;
                IDictionary<string, object> expando = new ExpandoObject();
                expando.Add("_icone", arquivo._icone);
                Newtonsoft.Json.Linq.JObject jattr = entidadeArquivo.GetJAtributos();
                foreach (Entities.AtributoModelo atrModelo in entidadeArquivo.EntidadeModelo.Atributos.Where(atr => atr.Visivel == true))
                {
                    parametros.AtributoModelo = atrModelo;
                    // Visible attributes use ToString without a null check, while standard
                    // attributes below may store null.
                    expando.Add(atrModelo.NomeExibicao, Entities.AtributoHelper.GetValorAtributo(jattr, parametros).ToString());
                }
                foreach (Entities.AtributoModelo atrModelo in Entities.AtributoHelper.GetAtributosPadraoEntidade(false, false))
                {
                    parametros.AtributoModelo = atrModelo;
                    expando.Add(atrModelo.NomeExibicao, Entities.AtributoHelper.GetValorAtributo(jattr, parametros)?.ToString());
                }
                expando.Add("ArquivoTarefa", arquivo);
                lista.Add(expando);
            }

            return lista;
        }

        #endregion Methods
    }
}
