using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TreeView = System.Windows.Controls.TreeView;
using DlibDotNet;
using static _solrezo.Caseboard.Entities.AtributoHelper;
using System.Threading;
using System.Windows.Threading;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A janela do Explorador de Celular é responsável por mostrar os resultados 
    /// na interface do Caseboard e os metadados de dispositivos móveis processados 
    /// pelo Caseboard ou pelo módulo.
    /// </summary>
    public partial class ExploradorCelular : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region TabControlExt.TabClosed event

        /// <summary>
        /// Evento out-of-the-box do TabControlExt, disparado toda vez que a aba é fechada, em geral através do clique no X.
        /// Responsável por alternar a visibilidade da área de drop e das abas
        /// </summary>
        /// <param name="sender">O sender.</param>
        /// <param name="e">O <see cref="Syncfusion.Windows.Tools.Controls.CloseTabEventArgs"/> instance containing the event data.</param>
        private void tbViewTables_TabClosed(object sender, CloseTabEventArgs e)
        {
            try
            {
                // The drop area shows only when the last tab is closed. Otherwise the tab control
                // stays visible.
                if (tbViewTables.Items.Count.Equals(0))
                {
                    grdDrop.Visibility = Visibility.Visible;
                    tbViewTables.Visibility = Visibility.Collapsed;
                }
                else
                {
                    grdDrop.Visibility = Visibility.Collapsed;
                    tbViewTables.Visibility = Visibility.Visible;   
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region ChromelessWindow.Closing event

        /// <summary>
        /// Evento Closing da janela <see cref="ExploradorCelular"/>, limpa as variáveis e objetos utilizados nas comparações,
        /// assim liberando a memória alocada para o processo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Pending background work is cancelled first, so that it stops before the data it
                // uses is cleared further down.
                if(CancellationTokenSource != null)
                {
                    CancellationTokenSource.Cancel();
                }

                if (AlteracaoPendente)
                {
                    switch (CbMessageBox.Show(Lang.Message("Deseja_salvar_o_ambiente_de_analise_atual"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta))
                    {
                        // Cancel keeps the window open and returns before anything is cleared, so
                        // the in-memory analysis stays intact.
                        case MessageBoxResult.Cancel:
                            e.Cancel = true;
                            return;
                        case MessageBoxResult.Yes:
                            // Without a file name from an earlier save, the user is asked where to
                            // save. Otherwise the file already saved is overwritten.
                            if (!String.IsNullOrEmpty(NomeArquivoSalvo))
                            {
                                SalvarArquivo();
                            }
                            else
                            {
                                SalvarArquivoComo();
                            }
                            break;
                    }

                    Owner = null;
                }
                // clearing memory
                tvEvidencias.Items.Clear();
                // Setting these to null means that any handler reading them after closing gets
                // null. The Any and Count checks in the button handlers assume they are not null.
                FacesEncontradas = null;
                MetadadosDisponiveis = null;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Análise de Vínculos Vindo do Processar Faces

        //Método que prepara as entidades para a criação da análise
        private Hashtable PrepararEntidades(ItemPadrao ItemPadrao)
        {
            (Hashtable hashtable, List<ArquivoFace> facesEncontradasEmTodosOsArquivos) = ProcessarClusters();
            //Caso não haja faces
            if (hashtable.Count == 0)
            {
                return new Hashtable();
            }

            //Verificando se há pelo menos um grupo com mais de uma face para continuar o processo.
            if (!hashtable.Values.OfType<List<uint>>().Where(gru => gru.Count > 1).Any())
            {
                return new Hashtable();
            }

            //Criação das Entidades de FotoFace, para cada face que possuir ligação, deve existir uma entidade.
            Hashtable entidadesCriadas = new Hashtable();
            // One FotoFace entity is created for each cluster, including clusters that hold a
            // single face. The first face of the list stands for the cluster in its attributes and
            // its displayed image.
            foreach (List<uint> chaveValor in hashtable.Values.OfType<List<uint>>())
            {
                // The list is never empty here, because ProcessarClusters only creates a list when
                // it adds its first index.
                uint indiceFace = chaveValor.First();

                //Entidade que representa ItemPadrao que representa o FotoFace
                EntidadePadrao entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "FotoFace");

                //Pegando o objeto modelo que representará a FotoFace
                EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
                Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
                JObject jAtributos = entidade.GetJAtributos();
                FotoFace fotoFace = facesEncontradasEmTodosOsArquivos[(int)indiceFace].Face;
                
                //Atributos
                CriarAtributoEntidade(jAtributos, facesEncontradasEmTodosOsArquivos[(int)indiceFace].Arquivo.FullName, entidadePadrao, entidadeModelo, "Caminho do Arquivo");
                CriarAtributoEntidade(jAtributos, fotoFace.ToJObject(false).ToString(), entidadePadrao, entidadeModelo, "FotoFace");

                //Criando arquivo para exibição
                Arquivo arquivoExibicao = new Arquivo();
                FileInfo fileInfo = new FileInfo(fotoFace.NomeArquivo);
                arquivoExibicao.Binario = fotoFace.ImagemFace;
                arquivoExibicao.NomeArquivoCompleto = fileInfo.FullName;
                arquivoExibicao.NomeArquivo = fileInfo.Name;
                arquivoExibicao.Extensao = fileInfo.Extension;
                arquivoExibicao.TipoObjeto = TipoObjeto.Entidade;
                entidade.ImagemExibicao = arquivoExibicao;

                //Gerando a hash de discriminadores baseada na Entidade criada.
                AtributoHelperGetParametros arhgp = new AtributoHelperGetParametros { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)};
                SetHashDiscriminadores(jAtributos, arhgp);
                // The discriminator hash is computed on jAtributos before they are written back,
                // so the entity carries a hash that matches its final attributes.
                entidade.SetJAtributos(jAtributos, true);

                //Salvando o arquivo no vetor entidadesCriadas que será enviado para o Caseboard pela Análise de Vínculos
                List<ArquivoFace> lista = new List<ArquivoFace>();
                foreach (uint i in chaveValor)
                    lista.Add(facesEncontradasEmTodosOsArquivos[(int)i]);
                // Each entity maps to every ArquivoFace in its cluster. PrepararLigacoes reads
                // these lists to find files that two entities share.
                entidadesCriadas[entidade] = lista;
            }
            return entidadesCriadas;
        }

        /// <summary>
        /// Two different entities get a link when a file of the first one appears among the files
        /// of the second, meaning both people's faces show up in the same photo. Each (face, other
        /// entity) pair produces at most one link, because of the break after the first match.
        /// </summary>
        private List<Ligacao> PrepararLigacoes(Hashtable hashArquivosEntidades, ItemPadrao ItemPadrao)
        {
            Hashtable ligacoesCriadas = new Hashtable();
            List<Ligacao> Ligacoes = new List<Ligacao>();
            foreach (DictionaryEntry item in hashArquivosEntidades)
            {
                Entidade entidade = (Entidade)item.Key;
                foreach (ArquivoFace facePrimeiraEntidade in (List<ArquivoFace>)item.Value)
                {
                    string caminhoCompletoFaceA = facePrimeiraEntidade.Arquivo.FullName;
                    foreach (DictionaryEntry itemLigado in hashArquivosEntidades)
                    {
                        // This skips comparing an entity with itself, so no link is ever made from
                        // an entity to itself.
                        if (((Entidade)itemLigado.Key).Guid == entidade.Guid)
                            continue;
                        Entidade entidadeLigada = null;
                        foreach (ArquivoFace faceSegundaEntidade in (List<ArquivoFace>)itemLigado.Value)
                        {
                            if (caminhoCompletoFaceA != faceSegundaEntidade.Arquivo.FullName)
                                continue;
                            entidadeLigada = (Entidade)itemLigado.Key;
                            if (entidadeLigada == null)
                                continue;
                            // The outer loop visits both A->B and B->A, so a link can already
                            // exist in either direction. The search checks both orders.
                            Ligacao linkDuplicada = Ligacoes.FirstOrDefault(lig => ((lig.EntidadeA.Guid == entidade.Guid && lig.EntidadeB.Guid == entidadeLigada.Guid) || (lig.EntidadeB.Guid == entidade.Guid && lig.EntidadeA.Guid == entidadeLigada.Guid)) && ligacoesCriadas.ContainsKey(lig.Guid) && ligacoesCriadas[lig.Guid].ToString() == faceSegundaEntidade.Arquivo.FullName);
                            if (linkDuplicada != null)
                            {
                                // A repeated link between the same pair is skipped only when it
                                // was recorded for this same file path. Links for different shared
                                // files between the same two entities are still created.
                                if (ligacoesCriadas.ContainsKey(linkDuplicada.Guid) && ligacoesCriadas[linkDuplicada.Guid].ToString() == faceSegundaEntidade.Arquivo.FullName)
                                    continue;
                            }
                            Ligacao ligacao = CriarLigacaoEntreFaces(ItemPadrao, entidade, entidadeLigada, facePrimeiraEntidade, faceSegundaEntidade);
                            if (ligacao == null)
                                break;
                            Ligacoes.Add(ligacao);
                            // This records which file produced each link, keyed by the link's
                            // Guid, so the check above can tell whether a file has already been
                            // handled.
                            ligacoesCriadas[ligacao.Guid] = facePrimeiraEntidade.Arquivo.FullName;
                            break;
                        }
                    }
                }
            }

            return Ligacoes;
        }

        //Métdoso que auxilia a criar atributos do tipo Entidade.
        public static int CriarAtributoEntidade(JObject jAtributos, string valorAtributo, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            // This expects the interface name to exist in entidadePadrao. If FirstOrDefault finds
            // nothing, atributoPadrao is null and reading it throws.
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
            // The attribute is written only when it is still absent and the value is not empty.
            // The return value is 1 if something was written and 0 otherwise, so an existing value
            // is never overwritten.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(valorAtributo))
            {
                var parametros = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = valorAtributo, MascaraCustomizada = "", GerarHash = false };
                SetValorAtributo(jAtributos, parametros);
                return 1;
            }
            return 0;
        }

        //Métdoso que auxilia a criar atributos do tipo Ligacao.
        public static bool CriarAtributoLigacao(JObject jAtributo, string valorAtributo, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
            // This follows the same rule as CriarAtributoEntidade: an existing or empty value is
            // never written, and the result is true only when something was written.
            if (jAtributo["AtributosEspecificos"][atributoModelo.Nome] == null && !String.IsNullOrEmpty(valorAtributo))
            {
                var parametros = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = valorAtributo, MascaraCustomizada = "", GerarHash = false };
                SetValorAtributo(jAtributo, parametros);
                return true;
            }
            return false;
        }

        public Ligacao CriarLigacaoEntreFaces(ItemPadrao ItemPadrao, Entidade entidadeA, Entidade entidadeB, ArquivoFace arquivoFaceA, ArquivoFace arquivoFaceB)
        {
            LigacaoPadrao ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "FotoFace x FotoFace");

            //Pegando o objeto modelo que representará a ligação
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            JObject jAtributos = ligacao.GetJAtributos();
            // Only the path of face A's file is stored on the link. When matching, both paths are
            // the same file, so this also names face B's file.
            CriarAtributoLigacao(jAtributos, arquivoFaceA.Arquivo.FullName, ligacaoPadrao, ligacaoModelo, "Caminho do Arquivo");

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;


            AtributoHelperGetParametros arhgp = new AtributoHelperGetParametros { RetornarComoString = true, NomeObjeto = ligacaoModelo.Nome, AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList() };
            SetHashDiscriminadores(jAtributos, arhgp);
            ligacao.SetJAtributos(jAtributos, true);
            return ligacao;
        }

        //Metodos que são responsáveis por gerar os clusters de faces das fotos.
        //Esse método deve retornar: 
        // Hashtable: para cada cluster, as chaves das faces na lista de todos os arquivos analisados
        // List<ArquivoFace>: todas as faces encontradas nos arquivos
        private (Hashtable, List<ArquivoFace>) ProcessarClusters()
        {
            //Colocando cada foto em uma lista, assim facilitando para comparações.
            List<ArquivoFace> facesEncontradasEmTodosOsArquivos = new List<ArquivoFace>();
            foreach (var arquivoFaces in FacesEncontradas)
            {
                foreach (var fotoFace in arquivoFaces.Faces)
                {
                    // Faces that fail Validar are left out before any index is assigned. Every
                    // uint index used later points into this filtered list, not into the faces of
                    // each file.
                    if (!fotoFace.Validar()) continue;
                    facesEncontradasEmTodosOsArquivos.Add(new ArquivoFace { Arquivo = arquivoFaces.Arquivo, Face = fotoFace });
                }
            }

            //Comparando cada foto, se ela contem ligações, adiciona uma ligação entre os par de face.
            List<SamplePair> TodasLigacoesDasFotos = new List<SamplePair>();
            for (uint i = 0; i < facesEncontradasEmTodosOsArquivos.Count; i++)
            {
                // Each unordered pair is compared only once, with j starting after i, so n faces
                // take n*(n-1)/2 comparisons. For example, 1,000 faces take 499,500 comparisons,
                // and the cost grows with the square of the face count.
                for (uint j = i + 1; j < facesEncontradasEmTodosOsArquivos.Count; j++)
                {
                    // Features must hold exactly 128 floats, laid out as a 1x128 row. The
                    // descriptors of both faces must have the same shape for the subtraction to
                    // work.
                    Matrix<float> matrix1 = new Matrix<float>(facesEncontradasEmTodosOsArquivos[(int)i].Face.Features, 1, 128);
                    Matrix<float> matrix2 = new Matrix<float>(facesEncontradasEmTodosOsArquivos[(int)j].Face.Features, 1, 128);
                    var subtracao = matrix1 - matrix2;
                    // Two faces count as the same person when the Euclidean distance between their
                    // 128-value descriptors is below 0.5. Lowering the threshold splits one person
                    // into more clusters, and raising it merges different people.
                    if (Dlib.Length(subtracao) < 0.5f) //valor padrão de similaridade pelo dlib
                    {
                        TodasLigacoesDasFotos.Add(new SamplePair(i, j));
                    }
                }
            }

            //Método que agrupa as faces com relevância, Métodos presentes na documentação do Dlib.
            Dlib.ChineseWhispers(TodasLigacoesDasFotos, 100, out uint NumeroCategorias, out uint[] resultadosFiltragemPorCluster);

            //Organiza os grupos de clusters na hash table para os arquivos que possuem conexões entre grupo.
            Hashtable hashtableRelacionamento = new Hashtable();
            // The loop groups face indices by cluster label, keyed by the label. A face that had
            // no pair below the threshold ends up alone in a one-element list.
            for (uint i = 0; i < resultadosFiltragemPorCluster.Count(); i++)
            {
                if (hashtableRelacionamento.ContainsKey(resultadosFiltragemPorCluster[i]))
                {
                    ((List<uint>)hashtableRelacionamento[resultadosFiltragemPorCluster[i]]).Add(i);
                    continue;
                }
                hashtableRelacionamento[resultadosFiltragemPorCluster[i]] = new List<uint>(new uint[] { i });
            }

            //Retorna os clusters e as informações das faces, importantes para criar a análise.
            return (hashtableRelacionamento, facesEncontradasEmTodosOsArquivos);

        }
        #endregion

        #region ProcessarFaces event

        /// <summary>
        /// Evento vinculado ao Botão que executa o Executed da janela <see cref="ProcessarFaces"/>
        /// </summary>
        private void btnProcessarFaces_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Pegando Dispositivos
                var dispositivos = GetDispositivos();
                //Verificando se há dispositivos na lista
                if (!dispositivos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Lista_de_dispositivos_vazia", Lang.Label("Explorador_de_Celulares")), MessageBoxImagem.Aviso);
                    return;
                }

                //Abrindo a janela para processamento de faces
                ProcessarFaces telaProcessarFaces = new ProcessarFaces(dispositivos) { Owner = this };
                telaProcessarFaces.ShowDialog();
                // Results replace FacesEncontradas only when something was found. An empty run
                // keeps the earlier faces and the earlier pending flag.
                if (telaProcessarFaces.FacesDosArquivos.Count > 0)
                {
                    FacesEncontradas = telaProcessarFaces.FacesDosArquivos;
                    AlteracaoPendente = telaProcessarFaces.AlteracaoPendente;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region AnalisarClustersFaces event
        /// <summary>
        /// Evento vinculado ao Botão que executa o Executed da janela <see cref="AnalisarClustersFaces"/>
        /// </summary>
        private void btnAnalisarClusterFaces_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var dispositivos = GetDispositivos();
                if (!dispositivos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Lista_de_dispositivos_vazia", Lang.Label("Explorador_de_Celulares")), MessageBoxImagem.Aviso);
                    return;
                }

                // FacesEncontradas must not be null here, because calling Any on null throws
                // before the warning can be shown.
                if (!FacesEncontradas.Any())
                {
                    CbMessageBox.Show(Lang.Message("As_imagens_de_faces_ainda_nao_foram_processadas"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }


                Window telaAnalisarClustersFaces = new AnalisarClustersFaces(dispositivos, FacesEncontradas) { Owner = this };
                telaAnalisarClustersFaces.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region AnaliseVinculosFaces event
        /// <summary>
        /// Evento que invoca a Análise de Vínculos para comparar múltiplos arquivos
        /// </summary>
        private void btnAnaliseDeVinculosFaces_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The check returns without a message of its own, so any notice to the user
                // depends on that method.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos))
                    return;
                //Pegando Dispositivos
                var dispositivos = GetDispositivos();
                //Verificando se há dispositivos na lista
                if (!dispositivos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Lista_de_dispositivos_vazia", Lang.Label("Explorador_de_Celulares")), MessageBoxImagem.Aviso);
                    return;
                }

                //Verificando se há faces
                if (!FacesEncontradas.Any())
                {
                    CbMessageBox.Show(Lang.Message("As_imagens_de_faces_ainda_nao_foram_processadas"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                // If no standard item has this provider, itemPadrao is null, and PrepararEntidades
                // throws once it finds a cluster. The catch below then shows that error.
                var itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares");

                Hashtable hashArquivosEntidades = PrepararEntidades(itemPadrao);

                List<Ligacao> ligacoes = PrepararLigacoes(hashArquivosEntidades, itemPadrao);


                List<Entidade> entidadesCriadas = hashArquivosEntidades.Keys.OfType<Entidade>().ToList();

                AnaliseDeVinculos analiseDeVinculos = new AnaliseDeVinculos(entidadesCriadas, ligacoes);
                analiseDeVinculos.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region PesquisarFaces event
        /// <summary>
        /// Evento vinculado ao Botão que executa o Executed da janela <see cref="PesquisarFaces"/>
        /// </summary>
        private void btnPesquisarFaces_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var dispositivos = GetDispositivos();
                if (!dispositivos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Lista_de_dispositivos_vazia", Lang.Label("Explorador_de_Celulares")), MessageBoxImagem.Aviso);
                    return;
                }

                if (!FacesEncontradas.Any())
                {
                    CbMessageBox.Show(Lang.Message("As_imagens_de_faces_ainda_nao_foram_processadas"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                Window telaPesquisarFaces = new PesquisarFaces(dispositivos, FacesEncontradas) { Owner = this };
                telaPesquisarFaces.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region ProcessarDeteccaoDeObjetos event 
        /// <summary>
        /// Evento que invoca a Detecção de objetos em múltiplos arquivos
        /// </summary>
        private void btnProcessarDeteccaoDeObjetos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var dispositivos = GetDispositivos();
                if (!dispositivos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Lista_de_dispositivos_vazia", Lang.Label("Explorador_de_Celulares")), MessageBoxImagem.Aviso);
                    return;
                }
                ProcessarDeteccaoDeObjetos telaProcessarDeteccaoDeObjetos = new ProcessarDeteccaoDeObjetos(dispositivos) { Owner = this };
                telaProcessarDeteccaoDeObjetos.ShowDialog();
                // Only a run that found objects replaces the earlier results and updates the
                // pending flag.
                if(telaProcessarDeteccaoDeObjetos.ObjetosDetectados.Count > 0)
                {
                    ObjetosEncontrados = telaProcessarDeteccaoDeObjetos.ObjetosDetectados;
                    AlteracaoPendente = telaProcessarDeteccaoDeObjetos.AlteracaoPendente;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region PesquisarDeteccaoDeObjetos event 
        /// <summary>
        /// Evento que invoca a tela de pesquisar objetos detectados em múltiplos arquivos de uma ou mais aquisições de dispositivos móveis na interface do Caseboard.
        /// </summary>
        private void btnPesquisarDeteccaoDeObjetos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var dispositivos = GetDispositivos();
                if (!dispositivos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Lista_de_dispositivos_vazia", Lang.Label("Explorador_de_Celulares")), MessageBoxImagem.Aviso);
                    return;
                }
                Window telaExplorarObjetosDetectados = new ExplorarObjetosDetectados(dispositivos, ObjetosEncontrados) { Owner = this };
                telaExplorarObjetosDetectados.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region ProcessarMetadados event 
        /// <summary>
        /// Evento criado para invocar a tela de processamento de metadados do Explorador de Celulares
        /// </summary>
        public void btnProcessarMetadados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Here the tree items are checked instead of GetDispositivos, unlike the face and
                // object handlers.
                if (tvEvidencias.Items.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Adicione_dispositivos_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                Window Tela = new ProcessarMetadados(this, GetDispositivos(), MetadadosDisponiveis) { Owner = this };
                Tela.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region ExploraMetadados Event
        /// <summary>
        /// Evento criado para invocar a tela que organiza a visualização dos metadados extraídos dos dispositivos
        /// </summary>
        public void btnExplorarMetadados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEvidencias.Items.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Adicione_dispositivos_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (MetadadosDisponiveis.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Execute_o_processamento_de_metadados_para_continuar"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                List<Dispositivo> TodosDispositivosUsados = GetDispositivos();

                // The metadata of each device is added into the shared MetadadosDisponiveis before
                // the viewer opens, so the window gets the updated collection.
                foreach (Dispositivo dispositivo in TodosDispositivosUsados)
                {
                    ExploradorCelularesHelper.AdicionarMetadadosDisponiveis(dispositivo, MetadadosDisponiveis);
                }
                Window Tela = new ExploradorMetadados(MetadadosDisponiveis, TodosDispositivosUsados) { Owner = this };
                Tela.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region ProcessarOCR event 
        /// <summary>
        /// Evento que invoca o reconhecimento ótico de caracteres em arquivos presentes no(s) dispositivos do usuário 
        /// </summary>
        private void btnProcessarOCR_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                var dispositivos = GetDispositivos();
                if (!dispositivos.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_evidencia_selecionada_para_o_processo"), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }
                ProcessarOCR telaProcessarOCR = new ProcessarOCR(dispositivos) { Owner = this };
                telaProcessarOCR.ShowDialog();
                // Unlike the face and object runs, this flag is always updated from the OCR
                // window's value, while a change pending from an earlier action is kept.
                AlteracaoPendente = AlteracaoPendente || telaProcessarOCR.AlteracaoPendente;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry); 
            }
            
        }
        #endregion
    }
}
