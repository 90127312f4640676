/*
 * Builds the window's connection tree, opens and saves the visual search, clears it, and rewrites
 * the labels drawn on its entities and links. Saving turns Board and Condicoes into JSON, encrypts
 * the JSON text with Crypto4sec and stores its UTF-8 bytes in ArquivoPesquisaVisual.ArquivoBinario
 * before a business-object call stores the record. Abrir runs those steps in reverse order.
 * ArquivoPesquisaVisual is shared state: null means the search has no stored record yet, so Salvar
 * acts as save-as. Each successful open, save or reset sets Board.Editado to false.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaVisual.xaml
    /// </summary>
    public partial class PesquisaVisual : ChromelessWindow
    {
        /// <summary>
        /// Adds the temporary-databases branch to tvConexoes with one checkbox per valid entry
        /// whose file still exists on disk, and removes from the configuration any valid entry
        /// whose file is gone.
        /// </summary>
        private void AdicionarConexaoBancosTemporarios()
        {
            // The Tag on the branch node marks which tool's connections the node groups.
            TreeViewItem trvConexoesBancosTemporarios = new TreeViewItem() { Name = "tviBancosTemporarios", Header = new UCTreeViewItem(Lang.Label("Bases_Temporarias"), "BancoTemporario_Cor"), IsExpanded = true, Tag = Ferramenta.BancoTemporario };

            tvConexoes.Items.Add(trvConexoesBancosTemporarios);

            bool teveErro = false;

            // Only entries with Valido set are examined, so invalid ones are neither shown nor
            // checked for a missing file. The ToList copy lets the loop remove entries from
            // BancosTemporarios without enumerating the collection it is changing.
            foreach (BancoTemporario b in App.ConfiguracaoCaseboard.BancosTemporarios.Where(x => x.Valido).ToList())
            {
                if (!File.Exists(b.Path))
                {
                    // A missing file drops the entry from the in-memory configuration and skips
                    // its tree item; nothing is written to disk yet.
                    App.ConfiguracaoCaseboard.BancosTemporarios.Remove(b);
                    teveErro = true;
                    continue;
                }

                UCTreeViewItemCheckBox itemBancoTemporario = new UCTreeViewItemCheckBox(b.Nome, b.SelecionadoSessaoCaseboard, b.ID);
                // Checked and Unchecked share one handler, so that handler runs on every change of
                // the box.
                itemBancoTemporario.ckSelecionar.Checked += CkSelecionarConexaoBancoTemporario_Checked;
                itemBancoTemporario.ckSelecionar.Unchecked += CkSelecionarConexaoBancoTemporario_Checked;

                trvConexoesBancosTemporarios.Items.Add(itemBancoTemporario);
            }

            // The configuration file is written at most once, after the loop, and only if at least
            // one entry was removed.
            if (teveErro)
            {
                App.SalvarArquivoConfiguracao();
            }
        }
        /// <summary>
        /// Adds the Colab branch with a single checkbox, labelled with the Colab model name or, if
        /// that name is null or empty, with the Base_Colab label.
        /// </summary>
        private void AdicionarConexaoBancoColab()
        {
            TreeViewItem trvConexoesBancoColab = new TreeViewItem() { Header = new UCTreeViewItem(Lang.Label("Colab"), "BaseDeInteligenciaCompartilhada_Cor"), IsExpanded = true, Tag = Ferramenta.Colab };

            tvConexoes.Items.Add(trvConexoesBancoColab);
            UCTreeViewItemCheckBox itemBancoTemporario;
            Modelo mdlc = ColabHelper.GetModeloColab();
            if (!string.IsNullOrEmpty(mdlc.Nome))
            {
                itemBancoTemporario = new UCTreeViewItemCheckBox(mdlc.Nome, true);
            }
            else
            {
                itemBancoTemporario = new UCTreeViewItemCheckBox(Lang.Label("Base_Colab"), true);
            }
            // IsChecked is set from App.PesquisarBaseColab before the handlers are attached, so
            // setting this initial state does not raise the handler.
            itemBancoTemporario.ckSelecionar.IsChecked = App.PesquisarBaseColab;
            itemBancoTemporario.ckSelecionar.Checked += CkSelecionarConexaoColab_Checked;
            itemBancoTemporario.ckSelecionar.Unchecked += CkSelecionarConexaoColab_Checked;

            trvConexoesBancoColab.Items.Add(itemBancoTemporario);
        }
        /// <summary>
        /// Adds the shared-intelligence branch as a header only, with no child items. Its Tag is
        /// Ferramenta.Colab, the same as the Colab branch, so the Tag alone does not tell the two
        /// apart.
        /// </summary>
        private void AdicionarConexaoInteligenciaCompartilhada()
        {
            TreeViewItem trvConexoesBaseCompartilhada = new TreeViewItem() { Header = new UCTreeViewItem(Lang.Label("Inteligencia_Compartilhada"), "BaseDeInteligenciaCompartilhada_Cor"), IsExpanded = true, Tag = Ferramenta.Colab };

            tvConexoes.Items.Add(trvConexoesBaseCompartilhada);
        }

        /// <summary>
        /// Loads the search held in ArquivoPesquisaVisual, which must already be set and have its
        /// ArquivoBinario filled. The bytes are read as UTF-8 text, decrypted and parsed as JSON,
        /// and the JSON then fills Board and Condicoes.
        /// </summary>
        private void Abrir()
        {
            JObject conteudoDecifrado = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(ArquivoPesquisaVisual.ArquivoBinario), "<chave-de-cifragem>"));

            // When the calling window is a RequisicaoVisualizar, the Colab-request deserializer is
            // used; any other caller gets the plain visual-search deserializer.
            if (JanelaChamadora is RequisicaoVisualizar)
            {
                Serializador.DesserializarPesquisaRequisicaoColab(Board, Condicoes, conteudoDecifrado);
            }
            else
            {
                Serializador.DesserializarPesquisaVisual(Board, Condicoes, conteudoDecifrado);
            }

            // Freshly loaded content counts as unedited.
            Board.Editado = false;

            dgVisualizarCondicoes.ItemsSource = null; //Limpa a fonte de dados do grid
            // The grid is bound to a filtered query over Condicoes, not to the collection itself.
            // Counting (CondicaoContagem) and set (CondicaoConjunto) conditions are left out, so
            // only field and sum conditions are listed.
            dgVisualizarCondicoes.ItemsSource = Condicoes.Where(con => con.Tipo != TipoCondicaoPesquisa.CondicaoContagem && con.Tipo != TipoCondicaoPesquisa.CondicaoConjunto);
        }
        /// <summary>
        /// Returns true only when the search was stored. It returns false for a board with no
        /// visual entities or when the save dialog is cancelled or returns a blank name.
        /// </summary>
        public bool Salvar()
        {
            if (Board.GetEntidadesVisuais().Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_salvar_uma_pesquisa_vazia"),
                                  Lang.Label("Pesquisa_Visual"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Sorry);
                return false;
            }
            // With no record yet, the user picks a name, folder, visibility and segmentations, and
            // a new record is inserted. Otherwise the existing record is overwritten in place.
            if (ArquivoPesquisaVisual == null)
            {
                //Salvar como
                ExploradorCaseboard xpl = new ExploradorCaseboard(Ferramenta.PesquisaVisual, false, false) { TituloJanela = Lang.Label("Salvar"), Owner = this };
                xpl.Owner = this;
                var resultado = xpl.ShowDialog();

                // A cancelled dialog or an empty name falls through to the final return false and
                // leaves ArquivoPesquisaVisual null.
                if (resultado == true && !string.IsNullOrEmpty(xpl.NomeArquivo))
                {
                    ArquivoPesquisaVisual = new ArquivoCaseboard
                    {
                        NomeArquivo = xpl.NomeArquivo,
                        Publico = xpl.Publico,
                        Editavel = xpl.Editavel,
                        IDPasta = xpl.IDPastaSelecionada,
                        IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                        NomeUsuarioCriacao = App.UsuarioLogado.Login,
                        DataCriacao = DateTime.Now,
                        SegementacoesArquivo = xpl.SegmentacoesArquivo
                    };

                    string conteudoArquivoVisual = Serializador.SerializarPesquisaVisual(Board, Condicoes).ToString();

                    // The encrypted text is stored as its UTF-8 bytes, which is the form Abrir
                    // decodes before decrypting.
                    byte[] conteudoAserSalvo = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(conteudoArquivoVisual, "<chave-de-cifragem>"));
                    ArquivoPesquisaVisual.ArquivoBinario = conteudoAserSalvo;

                    // The ID returned by the insert is assigned before the segmentation call, so
                    // that call receives the object with its new ID. The segmentations use
                    // ConexaoServidorAnalise rather than Conexao.
                    ArquivoPesquisaVisual.ID = PesquisaVisualBO.InserirPesquisaVisual(ArquivoPesquisaVisual, App.UsuarioLogado, Ferramenta.PesquisaVisual, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                    ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoPesquisaVisual, Ferramenta.PesquisaVisual, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                    Board.Editado = false;
                    return true;
                }
            }
            else
            {
                //Alterar existente
                ArquivoPesquisaVisual.DataUltimaAlteracao = DateTime.Now;
                ArquivoPesquisaVisual.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
                ArquivoPesquisaVisual.NomeUsuarioAlteracao = App.UsuarioLogado.Login;

                string conteudoArquivoVisual = Serializador.SerializarPesquisaVisual(Board, Condicoes).ToString();

                byte[] conteudoAserSalvo = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(conteudoArquivoVisual, "<chave-de-cifragem>"));
                ArquivoPesquisaVisual.ArquivoBinario = conteudoAserSalvo;

                PesquisaVisualBO.AlterarPesquisaVisual(ArquivoPesquisaVisual, App.UsuarioLogado, Ferramenta.PesquisaVisual, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                Board.Editado = false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Always stores the search as a new record, even if one already exists.
        /// ArquivoPesquisaVisual is read before the dialog opens, so the search must already have a
        /// record when this is called. The dialog opens with the current file name filled in.
        /// </summary>
        public bool SalvarComo()
        {
            if (Board.GetEntidadesVisuais().Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_salvar_uma_pesquisa_vazia"),
                                  Lang.Label("Pesquisa_Visual"),
                                  MessageBoxBotao.OK,
                                  MessageBoxImagem.Sorry);
                return false;
            }

            ExploradorCaseboard xpl = new ExploradorCaseboard(Ferramenta.PesquisaVisual, false, false) { TituloJanela = Lang.Label("Salvar"), Owner = this };
            xpl.txtNomeArquivo.Text = ArquivoPesquisaVisual.NomeArquivo;

            var resultado = xpl.ShowDialog();

            if (resultado == true && !string.IsNullOrEmpty(xpl.NomeArquivo))
            {

                // Publico is copied from the old record before that object is replaced, so the
                // copy keeps the original's visibility. Editavel is not assigned here, unlike in
                // Salvar.
                bool publico = ArquivoPesquisaVisual.Publico;
                ArquivoPesquisaVisual = new ArquivoCaseboard
                {
                    NomeArquivo = xpl.NomeArquivo,
                    Publico = publico,
                    IDPasta = xpl.IDPastaSelecionada,
                    IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                    NomeUsuarioCriacao = App.UsuarioLogado.Login,
                    DataCriacao = DateTime.Now,
                    SegementacoesArquivo = xpl.SegmentacoesArquivo
                };

                string conteudoArquivoVisual = Serializador.SerializarPesquisaVisual(Board, Condicoes).ToString();

                byte[] conteudoAserSalvo = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(conteudoArquivoVisual, "<chave-de-cifragem>"));
                ArquivoPesquisaVisual.ArquivoBinario = conteudoAserSalvo;

                // The window now points at the new record, so later calls to Salvar alter the
                // copy, not the original.
                ArquivoPesquisaVisual.ID = PesquisaVisualBO.InserirPesquisaVisual(ArquivoPesquisaVisual, App.UsuarioLogado, Ferramenta.PesquisaVisual, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoPesquisaVisual, Ferramenta.PesquisaVisual, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                Board.Editado = false;
                return true;

            }
            // On cancel, ArquivoPesquisaVisual still refers to the previous record.
            return false;
        }
        /// <summary>
        /// Returns the window to a blank search. Dropping the file reference makes the next Salvar
        /// take the save-as path.
        /// </summary>
        private void ZerarPesquisa()
        {
            ArquivoPesquisaVisual = null;

            Board.ZerarBoard();

            // Condicoes is replaced with a new collection, not cleared, so the grid must be
            // rebound to the new instance.
            Condicoes = new ObservableCollection<PesquisaVisualCondicao>();

            // Clearing ItemsSource before assigning it makes the grid drop its old rows, even when
            // the same reference is assigned.
            dgVisualizarCondicoes.ItemsSource = null; //Limpa a fonte de dados do grid
            dgVisualizarCondicoes.ItemsSource = Condicoes;
            Board.Editado = false;
        }

        /// <summary>
        /// Rebuilds an entity's label from the conditions whose Objeto is that same entity, matched
        /// by reference. The first line is the display name and IDAux, the second shows the
        /// search-output flag, and then one line follows for each condition kind that is present.
        /// </summary>
        private void AtualizarEtiquetaEntidade(EntidadeVisual entidadeVisual)
        {
            var qtdCondicoesAtributo = Condicoes.Where(con => con.Objeto == entidadeVisual.Entidade && con.Tipo == TipoCondicaoPesquisa.CondicaoCampo).Count();
            var qtdCondicoesSoma = Condicoes.Where(con => con.Objeto == entidadeVisual.Entidade && con.Tipo == TipoCondicaoPesquisa.CondicaoSoma).Count();
            var qtdConjunto = Condicoes.Where(con => con.Objeto == entidadeVisual.Entidade && con.Tipo == TipoCondicaoPesquisa.CondicaoContagem).Count();
            // Only matches are counted here. Attribute and sum conditions show their counts, while
            // counting and set-filter conditions only show Sim when at least one exists.
            var qtdFiltroConjunto = Condicoes.Where(con => con.Objeto == entidadeVisual.Entidade && con.Tipo == TipoCondicaoPesquisa.CondicaoConjunto).Count();

            // An IdBanco of 1 gives the Sim text, and any other value gives Nao. For example,
            // NomeExibicao "Pessoa", IDAux 3, IdBanco 0, two field conditions and one counting
            // condition give four lines: "Pessoa 3", then Saida_da_Pesquisa: Nao,
            // Condicoes_de_atributos: 2 and Contagem: Sim.
            if (entidadeVisual.Entidade.IdBanco == 1)
            {
                entidadeVisual.Entidade.EtiquetaPersonalizada = entidadeVisual.Entidade.EntidadeModelo.NomeExibicao + " " + entidadeVisual.Entidade.IDAux.ToString() +
                                                               "\n" + Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Sim");
            }
            else
            {
                entidadeVisual.Entidade.EtiquetaPersonalizada = entidadeVisual.Entidade.EntidadeModelo.NomeExibicao + " " + entidadeVisual.Entidade.IDAux.ToString() +
                                                               "\n" + Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Nao");
            }

            if (qtdCondicoesAtributo > 0)
            {
                entidadeVisual.Entidade.EtiquetaPersonalizada += "\n" + Lang.Label("Condicoes_de_atributos") + ": " + qtdCondicoesAtributo.ToString();
            }

            if (qtdCondicoesSoma > 0)
            {
                entidadeVisual.Entidade.EtiquetaPersonalizada += "\n" + Lang.Label("Condicoes_de_soma") + ": " + qtdCondicoesSoma.ToString();
            }

            if (qtdConjunto > 0)
            {
                entidadeVisual.Entidade.EtiquetaPersonalizada += "\n" + Lang.Label("Contagem") + ": " + Lang.Label("Sim");
            }
            if (qtdFiltroConjunto > 0)
            {
                entidadeVisual.Entidade.EtiquetaPersonalizada += "\n" + Lang.Label("Filtro_de_conjunto") + ": " + Lang.Label("Sim");
            }
            // The visual is refreshed once, after the whole label text has been assembled.
            entidadeVisual.AtualizarVisual();
        }

        /// <summary>
        /// Same rules as AtualizarEtiquetaEntidade, applied to a link, except that there is no name
        /// line, so the label starts with the search-output flag.
        /// </summary>
        private void AtualizarEtiquetaLigacao(LigacaoVisual ligacaoVisual)
        {
            var qtdCondicoesAtributo = Condicoes.Where(con => con.Objeto == ligacaoVisual.Ligacao && con.Tipo == TipoCondicaoPesquisa.CondicaoCampo).Count();
            var qtdCondicoesSoma = Condicoes.Where(con => con.Objeto == ligacaoVisual.Ligacao && con.Tipo == TipoCondicaoPesquisa.CondicaoSoma).Count();
            var qtdConjunto = Condicoes.Where(con => con.Objeto == ligacaoVisual.Ligacao && con.Tipo == TipoCondicaoPesquisa.CondicaoContagem).Count();
            var qtdFiltroConjunto = Condicoes.Where(con => con.Objeto == ligacaoVisual.Ligacao && con.Tipo == TipoCondicaoPesquisa.CondicaoConjunto).Count();

            // As for entities, only an IdBanco of exactly 1 shows Sim.
            if (ligacaoVisual.Ligacao.IdBanco == 1)
            {
                ligacaoVisual.Ligacao.EtiquetaPersonalizada = Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Sim");
            }
            else
            {
                ligacaoVisual.Ligacao.EtiquetaPersonalizada = Lang.Label("Saida_da_Pesquisa") + ": " + Lang.Label("Nao");
            }

            if (qtdCondicoesAtributo > 0)
            {
                ligacaoVisual.Ligacao.EtiquetaPersonalizada += "\n" + Lang.Label("Condicoes_de_atributos") + ": " + qtdCondicoesAtributo.ToString();
            }

            if (qtdCondicoesSoma > 0)
            {
                ligacaoVisual.Ligacao.EtiquetaPersonalizada += "\n" + Lang.Label("Condicoes_de_soma") + ": " + qtdCondicoesSoma.ToString();
            }

            if (qtdConjunto > 0)
            {
                ligacaoVisual.Ligacao.EtiquetaPersonalizada += "\n" + Lang.Label("Contagem") + ": " + Lang.Label("Sim");
            }
            if (qtdFiltroConjunto > 0)
            {
                ligacaoVisual.Ligacao.EtiquetaPersonalizada += "\n" + Lang.Label("Filtro_de_conjunto") + ": " + Lang.Label("Sim");
            }
            // The link is redrawn only after its label is complete.
            ligacaoVisual.AtualizarVisual();
        }
    }
}
