/*
 * Handles the regex pattern actions of the file explorer window and sends the loaded collections
 * to other analysis windows. Each send method runs the same gate: an environment must exist,
 * `Colecoes` must be non-empty and the license must allow the tool. The user then confirms a modal
 * `EnviarDadosFiltros` dialog, and `ExploradorDeArquivosHelper.AdicionarLigacoesEntreEntidades`
 * builds the entity and link lists that the tool window receives. The sets path also offers
 * check-in for objects without a database id. The face code compares stored face descriptors from
 * the collections' evidence files, clusters similar faces with DlibDotNet and turns each cluster
 * into an entity.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Dynamic;
using System.Windows.Threading;
using DlibDotNet;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using System.Windows.Markup;

#nullable enable

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        /// <summary>
        /// Removes one pattern from the search that owns it, but only after the user confirms, and
        /// then redraws the tree. The selected tree node's `Tag` must hold an
        /// `ItemDaPesquisaRegex`, because the cast throws on any other type. When called through
        /// `ExcluirItemRegex_Click`, that exception is shown in a message box.
        /// </summary>
        private void ExcluirItemRegex()
        {
            TreeViewItem? item = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;

            ItemDaPesquisaRegex itemSelecionado =
                (ItemDaPesquisaRegex)item.Tag;

            var r = CbMessageBox.Show(
                Lang.Message("Gostaria_de_remover_este_padrao_de_regex"),
                Lang.Label("Explorador_Arquivos"),
                MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

            if (r == MessageBoxResult.Yes)
            {
                // Patterns do not hold their parent search. The parent is found by matching the
                // pattern's `GuidPesquisa` against each search's `Guid` in `ListaRegex`.
                PesquisaRegex? pesquisaAlvo = ListaRegex.FirstOrDefault(rx => rx.Guid == itemSelecionado.GuidPesquisa);

                pesquisaAlvo.PadroesRegex.Remove(itemSelecionado);

                // Runs after the removal, so the view is built from a `ListaRegex` that no longer
                // contains the pattern.
                MontarViewDosRegex(this.ListaRegex, true, false);
            }
        }

        /// <summary>
        /// Each click handler below wraps one action in the same way. Any exception becomes an
        /// error message box titled with the explorer label, so a failure never leaves the event
        /// handler.
        /// </summary>
        private void EditarRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditarRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ExcluirRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExcluirRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void EditarItemRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditarItemRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ExcluirItemRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExcluirItemRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Copies the chosen combination's pattern into the search box and turns on the search
        /// button. When the selection becomes null, for example while the list is cleared, the
        /// method returns and leaves both controls as they were.
        /// </summary>
        private void cbCombinacoesRegex_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ItemDaPesquisaRegex? itemSelecionado =
                   (ItemDaPesquisaRegex)cbCombinacoesRegex.SelectedItem;

                if (itemSelecionado == null)
                    return;

                this.tbPesquisaTextoIndexadoRegex.Text = itemSelecionado.Padrao;
                this.btnBuscarRegex.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnBuscarRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The search uses whatever is in the text box at click time. This may be a pattern
                // the user edited after picking it from the combo box.
                DestacarPalavraNoTextoIndexadoRegex(this.tbPesquisaTextoIndexadoRegex.Text);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarRegex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarConjuntoRegex();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checks run in order and the first failure returns: no environment name, an empty
        /// `Colecoes`, then the license. The license call shows its own message because
        /// `mostrarMensagemParaUsuario` is true.
        /// </summary>
        private void EnviarParaAnaliseDeVinculos()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!this.Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, mostrarMensagemParaUsuario: true))
                return;

            // Setting `Owner` makes the filter dialog stay on top of this window. `ShowDialog`
            // then blocks here until the dialog closes.
            var enviarDadosFiltros =
                 new EnviarDadosFiltros(this.Colecoes, Ferramenta.AnaliseDeVinculos)
                 {
                     Owner = this
                 };

            enviarDadosFiltros.ShowDialog();

            // `DialogResult` is a `bool?`. Only an explicit true continues; a cancelled or closed
            // dialog leaves it false or null and nothing is opened.
            if (enviarDadosFiltros.DialogResult == true)
            {
                // The helper receives the dialog itself along with the collections, so the filter
                // choices made there shape the returned entity and link lists.
                var dados = ExploradorDeArquivosHelper.AdicionarLigacoesEntreEntidades(
                    Colecoes,
                    enviarDadosFiltros);

                var listaEntidades = dados.listaEntidades;
                var listaLigacoes = dados.listaLigacoes;

                // `Show` opens the tool without blocking, so the explorer stays usable while link
                // analysis is open.
                var analiseDeVinculos = new AnaliseDeVinculos(listaEntidades, listaLigacoes);
                analiseDeVinculos.Show();
            }
        }

        /// <summary>
        /// Runs the same gate and filter dialog as link analysis, checking the map license. It then
        /// opens the map with the built lists.
        /// </summary>
        private void EnviarParaMapa()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!this.Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa, mostrarMensagemParaUsuario: true))
                return;

            var enviarDadosFiltros =
                 new EnviarDadosFiltros(this.Colecoes, Ferramenta.Mapa)
                 {
                     Owner = this
                 };

            enviarDadosFiltros.ShowDialog();

            if (enviarDadosFiltros.DialogResult == true)
            {
                var dados = ExploradorDeArquivosHelper.AdicionarLigacoesEntreEntidades(
                    Colecoes,
                    enviarDadosFiltros);

                var listaEntidades = dados.listaEntidades;
                var listaLigacoes = dados.listaLigacoes;

                var mapaMain = new MapaMain(null, listaEntidades, listaLigacoes, "");
                mapaMain.Show();
            }
        }

        /// <summary>
        /// Runs the same gate and filter dialog, checking the chart license. The built lists go to
        /// `GraficoMain`.
        /// </summary>
        private void EnviarParaGraficos()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!this.Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico, mostrarMensagemParaUsuario: true))
                return;

            var enviarDadosFiltros =
                 new EnviarDadosFiltros(this.Colecoes, Ferramenta.Grafico)
                 {
                     Owner = this
                 };

            enviarDadosFiltros.ShowDialog();

            if (enviarDadosFiltros.DialogResult == true)
            {
                var dados = ExploradorDeArquivosHelper.AdicionarLigacoesEntreEntidades(
                    Colecoes,
                    enviarDadosFiltros);

                var listaEntidades = dados.listaEntidades;
                var listaLigacoes = dados.listaLigacoes;

                var graficoMain = new GraficoMain(listaEntidades, listaLigacoes);
                graficoMain.Show();
            }
        }

        /// <summary>
        /// Runs the same gate and filter dialog for the temporal patterns tool. Its window receives
        /// the built lists.
        /// </summary>
        private void EnviarParaPadroesTemporais()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!this.Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais, mostrarMensagemParaUsuario: true))
                return;

            var enviarDadosFiltros =
                 new EnviarDadosFiltros(this.Colecoes, Ferramenta.PadroesTemporais)
                 {
                     Owner = this
                 };

            enviarDadosFiltros.ShowDialog();

            if (enviarDadosFiltros.DialogResult == true)
            {
                var dados = ExploradorDeArquivosHelper.AdicionarLigacoesEntreEntidades(
                    Colecoes,
                    enviarDadosFiltros);

                var listaEntidades = dados.listaEntidades;
                var listaLigacoes = dados.listaLigacoes;

                var padroesTemporais = new PadroesTemporais(listaEntidades, listaLigacoes);
                padroesTemporais.Show();
            }
        }

        /// <summary>
        /// Runs the same gate and filter dialog, with one extra step. Sets only receive objects
        /// that already have a database id, so objects whose `IdBanco` is 0 must be checked in or
        /// dropped first.
        /// </summary>
        private void EnviarParaConjuntos()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!this.Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos, mostrarMensagemParaUsuario: true))
                return;

            var enviarDadosFiltros =
                 new EnviarDadosFiltros(this.Colecoes, Ferramenta.Conjuntos)
                 {
                     Owner = this
                 };

            enviarDadosFiltros.ShowDialog();

            if (enviarDadosFiltros.DialogResult == true)
            {
                var dados = ExploradorDeArquivosHelper.AdicionarLigacoesEntreEntidades(
                    Colecoes,
                    enviarDadosFiltros);

                var listaEntidades = dados.listaEntidades;
                var listaLigacoes = dados.listaLigacoes;

                // Código para realizar o checkin dos objetos que ainda não possuem idBanco

                var listaEntidadesSemIdBanco =
                    listaEntidades.Where(ent => ent.IdBanco == 0).ToList();

                var listaLigacoesSemIdBanco =
                    listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();

                var existeObjetosSemIdBanco =
                    listaEntidadesSemIdBanco.Any() ||
                    listaLigacoesSemIdBanco.Any();

                // Each pass asks the user what to do with the unsaved objects. Cancelling or
                // choosing "ignore" ends the loop and keeps the current unsaved lists for removal
                // below. If the dialog returns true with neither option checked, the loop asks
                // again.
                while (existeObjetosSemIdBanco)
                {
                    OpcoesDeCheckinOjetosSemIdBanco opcoesDeCheckinOjetosSemIdBanco =
                        new OpcoesDeCheckinOjetosSemIdBanco();

                    var osdr = opcoesDeCheckinOjetosSemIdBanco.ShowDialog();

                    if (osdr == false)
                    {
                        existeObjetosSemIdBanco = false;
                    }
                    else if (opcoesDeCheckinOjetosSemIdBanco.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                    {
                        existeObjetosSemIdBanco = false;
                    }
                    else if (opcoesDeCheckinOjetosSemIdBanco.rbRealizarCheckin.IsChecked == true)
                    {
                        // A user who is not logged in cannot check in. The method then returns
                        // without opening any sets window.
                        if (!App.VerificaSeUsuarioEstaLogado())
                            return;

                        var checkin = new Checkin(
                            listaEntidadesSemIdBanco, listaLigacoesSemIdBanco,
                            Ferramenta.ExploradorArquivos);

                        checkin.Owner = this;
                        checkin.ShowDialog();

                        // Copies database ids from the check-in results back onto the links,
                        // matched by `HashDiscriminadores`; a link with no match keeps its own id.
                        // For example, a link with hash H and `IdBanco` 0 becomes 42 when the
                        // check-in holds H with id 42, so it drops out of the recount below.
                        foreach (var ligacao in listaLigacoes)
                        {
                            ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(
                                lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;
                        }

                        // Recounts after the check-in. If everything was saved, both lists end up
                        // empty, the loop stops and nothing is removed below.
                        listaEntidadesSemIdBanco =
                            listaEntidades.Where(ent => ent.IdBanco == 0).ToList();

                        listaLigacoesSemIdBanco =
                            listaLigacoes.Where(lig => lig.IdBanco == 0).ToList();

                        existeObjetosSemIdBanco =
                            listaEntidadesSemIdBanco.Any() ||
                            listaLigacoesSemIdBanco.Any();
                    }
                }

                // Whatever still lacks an id when the loop ends is taken out of the lists. For
                // example, with five entities, two of them at `IdBanco` 0, and the user choosing
                // "ignore", three entities go to the set.
                foreach (var entidade in listaEntidadesSemIdBanco)
                {
                    listaEntidades.Remove(entidade);
                }

                foreach (var ligacao in listaLigacoesSemIdBanco)
                {
                    listaLigacoes.Remove(ligacao);
                }

                Window adicionarDadosNoConjunto =
                        new AdicionarDadosNoConjunto(listaEntidades, listaLigacoes);

                adicionarDadosNoConjunto.Owner = this;
                // Modal, so the sets window below opens only after the user confirms adding the
                // data.
                adicionarDadosNoConjunto.ShowDialog();

                if (adicionarDadosNoConjunto.DialogResult == true)
                {
                    Window conjunto = new Conjuntos(-1);
                    // The sets window is owned by the explorer's own owner rather than by the
                    // explorer. Closing the explorer therefore does not close it.
                    conjunto.Owner = this.Owner;
                    conjunto.Show();
                }
            }
        }

        /// <summary>
        /// Runs the same gate and filter dialog for facial recognition. After confirmation, every
        /// face of every file in `ArquivosDoAmbiente` is appended to the `Faces` field, and that
        /// list is passed to the recognition window.
        /// </summary>
        private void EnviarParaReconhecimentoFacial()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!this.Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos"))
                    , MessageBoxImagem.Aviso);
                return;
            }
            else if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoFacial, mostrarMensagemParaUsuario: true))
                return;

            var enviarDadosFiltros =
                 new EnviarDadosFiltros(this.Colecoes, Ferramenta.ReconhecimentoFacial)
                 {
                     Owner = this
                 };

            enviarDadosFiltros.ShowDialog();

            if (enviarDadosFiltros.DialogResult == true)
            {
                foreach (var item in this.ArquivosDoAmbiente)
                {
                    foreach (var foto in item.Faces)
                    {
                        this.Faces.Add(foto);
                    }
                }

                var reconhecimentoFacial = new ReconhecimentoFacial(Faces);
                reconhecimentoFacial.Show();
            }
        }

        /// <summary>
        /// Builds one list entry per stored face and a similarity graph over them, then groups the
        /// faces. Only evidence files whose extension is in `_formatosValidosYoloFaces`, that have
        /// face data, and where some entry holds at least one face are considered.
        /// </summary>
        private (Hashtable, List<ArquivoFace>) ProcessarClusters()
        {
            List<ArquivoFace> arquivoFaces = new List<ArquivoFace>();

            foreach (var item in this.Colecoes.SelectMany(c => c.Evidencias).SelectMany(x => x.ArquivosDaEvidencia.Where(arq => ForenseHelper._formatosValidosYoloFaces.Contains(arq.Extensao))).Select(x => x.ArquivosFaceEA).Where(x => x != null).Where(x => x.Any(z => z.Faces.Count > 0)))
            {
                foreach (var aw in item)
                {
                    // Skips entries marked `FoiAdulterado` and entries without faces. Each face
                    // kept becomes one `ArquivoFace`, and its position in `arquivoFaces` is its
                    // node number in the graph.
                    if (arquivoFaces != null && aw.Faces != null && aw.FoiAdulterado == false)
                    {
                        foreach (var ae in aw.Faces)
                        {
                            arquivoFaces.Add(new ArquivoFace() { Arquivo = aw.Arquivo, Face = ae });
                        }
                    }
                }
            }

            List<SamplePair> edges = new List<SamplePair>();

            // Compares every pair once (i less than j), so n faces give n·(n−1)/2 comparisons; 4
            // faces give 6. Each face's `Features` is read as a 1×128 matrix, and an edge is added
            // when the Euclidean distance between two faces is below 0.5.
            for (uint i = 0; i < arquivoFaces.Count; ++i)
            {
                for (uint j = i + 1; j < arquivoFaces.Count; ++j)
                {
                    var f1 = new Matrix<float>(arquivoFaces[(int)i].Face.Features, 1, 128);
                    var f2 = new Matrix<float>(arquivoFaces[(int)j].Face.Features, 1, 128);
                    if (Dlib.Length(f1 - f2) < 0.5)
                        edges.Add(new SamplePair(i, j));
                }
            }

            // Chinese Whispers runs 100 iterations over the edges and gives a label per node,
            // where `labels[i]` is the cluster of face i. `numClusters` is not used afterwards.
            Dlib.ChineseWhispers(edges, 100, out var numClusters, out var labels);

            Hashtable clusters = new Hashtable();

            // Groups face indexes by label into a map from label to a list of indexes. For
            // example, labels {0,0,1} become {0:[0,1], 1:[2]}.
            for (uint i = 0; i < (uint)labels.Count(); i++)
            {
                if (clusters.ContainsKey(labels[i]))
                    ((List<uint>)clusters[labels[i]]).Add(i);
                else
                    clusters[labels[i]] = new List<uint> { i };
            }

            // Both values are returned together because the indexes stored in `clusters` are
            // positions in `arquivoFaces`.
            return (clusters, arquivoFaces);
        }

        /// <summary>
        /// Turns each face cluster into an entity mapped to the faces in that cluster. It returns
        /// an empty table when there are no clusters, or when no cluster has more than one face.
        /// Otherwise every cluster becomes an entity, including single-face ones; clusters of sizes
        /// 3 and 1 give two entities.
        /// </summary>
        private Hashtable PrepararEntidades(ItemPadrao ItemPadrao)
        {
            var ret = ProcessarClusters();
            var clusters = ret.Item1;
            var arquivoFaces = ret.Item2;

            if (clusters.Count == 0)
                return new Hashtable();

            if (!clusters.Values.OfType<List<uint>>().Where(gru => gru.Count > 1).Any())
            {
                return new Hashtable();
            }

            Hashtable retorno = new();
            foreach (var cluster in clusters.Values.OfType<List<uint>>())
            {
                // The first face index stands for the whole cluster. Its file and face supply all
                // of the entity's attributes and its display image.
                var indice = cluster.First();
                // The entity type is the `ItemPadrao` entity whose interface name is "Foto de
                // Identificação". Its model is looked up in `App.Modelo` by `NomeNoCaseboard`, and
                // the new entity uses that model's first icon.
                var entidadeConfigurada =
                    ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Foto de Identificação");

                var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadeConfigurada.NomeNoCaseboard);

                var entidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

                var jAtributos = entidade.GetJAtributos();

                // Three attributes are written into `jAtributos`: the file's full path, the face
                // as JSON without its original image, and the file as a document path object.
                CriarAtributoEntidade(jAtributos, arquivoFaces[(int)indice].Arquivo.FullName, entidadeConfigurada, entidadeModelo, "Caminho do Arquivo");
                CriarAtributoEntidade(jAtributos, arquivoFaces[(int)indice].Face.ToJObject(gravarImagemOriginal: false).ToString(), entidadeConfigurada, entidadeModelo, "Imagem com Rosto(s)");
                CriarAtributoEntidade(jAtributos, ArquivoHelper.GetArquivoPathString(arquivoFaces[(int)indice].Arquivo.FullName, TipoObjeto.Documento).ToJObject(true).ToString(), entidadeConfigurada, entidadeModelo, "Arquivo");

                //imagem exibição
                Arquivo arquivo = new();
                // The display image takes its bytes from the face's `ImagemFace`. Its name, full
                // path and extension come from the face's `NomeArquivo`, not from the evidence
                // file.
                var fileInfo = new FileInfo(arquivoFaces[(int)indice].Face.NomeArquivo);
                arquivo.Binario = arquivoFaces[(int)indice].Face.ImagemFace;
                arquivo.NomeArquivoCompleto = fileInfo.FullName;
                arquivo.NomeArquivo = fileInfo.Name;
                arquivo.Extensao = fileInfo.Extension;
                arquivo.TipoObjeto = TipoObjeto.Documento;
                entidade.ImagemExibicao = arquivo;

                // The discriminator hash is computed on `jAtributos` from the entity's
                // discriminator attributes. This happens before `SetJAtributos` writes the
                // attributes back, so the stored attributes include the hash.
                AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, atributoHelperGetParametros);
                entidade.SetJAtributos(jAtributos, true);

                // Every face in the cluster is attached to the entity, including the
                // representative one used above.
                List<ArquivoFace> entidadesAssociadas = new();
                foreach (var item in cluster)
                {
                    entidadesAssociadas.Add(arquivoFaces[(int)item]);
                }

                // The table is keyed by the entity object itself, and each value is that cluster's
                // `List<ArquivoFace>`.
                retorno[entidade] = entidadesAssociadas;
            }
            return retorno;
        }


    }
}
