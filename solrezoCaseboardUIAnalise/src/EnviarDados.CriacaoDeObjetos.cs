/*
 * Part of the EnviarDados window: it builds the tree of selectable phone-data categories, gathers
 * the chosen data into the shared ListaEntidades and ListaLigacoes lists, and finally opens the
 * chosen analysis tool on those lists. Each tree item has a filter control attached to its header,
 * and the filtrosSelecionados* collections keyed by DadosCelular hold the filters chosen for each
 * category. The Get* methods walk the selected devices, optionally filter the records, and pass
 * them to PopularListaEntidades* helpers. The helpers are expected to add through the
 * de-duplicating Adicionar* methods. CriarObjetosAPartirDeListaDeSelecaoDeDados must run after
 * gathering, because it reads the filled lists and, for Conjuntos, also removes items from them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using Syncfusion.Windows.Controls.Grid;
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EnviarDados.xaml
    /// </summary>
    public partial class EnviarDados : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Adds one category node under tvItemPai. The node starts disabled, and its Tag carries
        /// the DadosCelular value so the event handlers can tell which category was touched.
        /// </summary>
        private void CriarTreeViewItemDados(string dados, string icone, DadosCelular dadosCelular, ItemsControl tvItemPai)
        {
            TreeViewItem tvItem = new TreeViewItem() { Header = new UCTreeViewItemDadosCheckBox(dados, icone), IsEnabled = false, Tag = dadosCelular };

            // The header's Tag holds a fresh filter control for the category; related sources
            // share one control type, for example every browser history source gets
            // UCFiltroHistoricoNavegacao. Categories not listed here leave the header Tag unset,
            // so they have no filter control.
            switch (dadosCelular)
            {
                case DadosCelular.LigacoesTelefone:
                case DadosCelular.LigacoesWhatsApp:
                case DadosCelular.LigacoesFaceTime:
                case DadosCelular.LigacoesWhatsAppAudio:
                case DadosCelular.LigacoesFacebook:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroChamadaTelefonica();
                    break;

                case DadosCelular.MensagensNativo:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroMensagens();
                    break;

                case DadosCelular.SMSNativo:
                case DadosCelular.SMSTabelaLog:
                case DadosCelular.SMSIMS:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroSMS();
                    break;

                case DadosCelular.LocalizacaoGPS:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroGPS();
                    break;

                case DadosCelular.Gravacoes:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroGravacoes();
                    break;

                case DadosCelular.RedesWireless:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroRedesWifi();
                    break;

                case DadosCelular.HistoricoDeNavegacao:
                case DadosCelular.HistoricoChrome:
                case DadosCelular.HistoricoFirefox:
                case DadosCelular.HistoricoInternetExplorer:
                case DadosCelular.HistoricoSafari:
                case DadosCelular.HistoricoOperaMini:
                case DadosCelular.HistoricoUCBrowser:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroHistoricoNavegacao();
                    break;

                case DadosCelular.Notas:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroNotas();
                    break;

                case DadosCelular.MensagensWhatsApp:
                case DadosCelular.MensagensInstagram:
                case DadosCelular.MensagensMessenger:
                case DadosCelular.MensagensTikTok:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroMensagensWhatsApp(null);
                    break;

                case DadosCelular.Atividades:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroAtividades();
                    break;

                case DadosCelular.ContasUsuario:
                    ((UCTreeViewItemDadosCheckBox)tvItem.Header).Tag = new UCFiltroContasUsuario();
                    break;
            }
            ((UCTreeViewItemDadosCheckBox)tvItem.Header).ckItem.Checked += ckItemAdicionarRemoverLista_Checked;
            ((UCTreeViewItemDadosCheckBox)tvItem.Header).ckItem.Unchecked += ckItemAdicionarRemoverLista_Checked;
            tvItem.MouseLeftButtonUp += TvItem_Selected;
            tvItemPai.Items.Add(tvItem);
        }

        /// <summary>
        /// Forgets a category everywhere it can appear: in the selected-data list and in every
        /// per-type filter collection. Removing a key that is not present changes nothing, so this
        /// can be called for any category regardless of its type.
        /// </summary>
        private void LimparListasDeFiltrosDeDados(DadosCelular dadosCelular)
        {
            ListaDeDados.Remove(dadosCelular);
            filtrosSelecionadosChamadas.Remove(dadosCelular);
            filtrosSelecionadosSMS.Remove(dadosCelular);
            filtrosSelecionadosGravacoes.Remove(dadosCelular);
            filtrosSelecionadosRedesWifi.Remove(dadosCelular);
            filtrosSelecionadosGPS.Remove(dadosCelular);
            filtrosSelecionadosHistorico.Remove(dadosCelular);
            filtrosSelecionadosNotas.Remove(dadosCelular);
            filtrosSelecionadosAtividades.Remove(dadosCelular);
            filtrosSelecionadosMensagens.Remove(dadosCelular);
            filtrosSelecionadosMensagensChat.Remove(dadosCelular);
            filtrosSelecionadosContasUsuario.Remove(dadosCelular);
            FiltrosSelecionadosItensPesquisados.Remove(dadosCelular);
        }

        /// <summary>
        /// Hands the gathered entities and links to the tool in FerramentaEnviar. Non-modal tools
        /// are owned by this window's owner, so they can outlive it; the Conjuntos dialogs are
        /// modal and owned by this window.
        /// </summary>
        private void CriarObjetosAPartirDeListaDeSelecaoDeDados()
        {
            // Only the link list is checked here: with no links the user is told nothing was found
            // and no tool opens, even if entities were gathered.
            if(!ListaLigacoes.Any())
            {
                CbMessageBox.Show(Lang.Message("Nenhum_dado_encontrado"),
                                          Lang.Label("Explorador_de_Celulares"),
                                          MessageBoxBotao.OK,
                                          MessageBoxImagem.Sorry);
                return;
            }

            // The license check runs before any window is built; if the tool is not allowed, the
            // method simply returns.
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(FerramentaEnviar, true))
                return;
            switch (FerramentaEnviar)
            {
                case Ferramenta.AnaliseDeVinculos:
                    AnaliseDeVinculos analise = new AnaliseDeVinculos(ListaEntidades, ListaLigacoes) { Owner = this.Owner };                    
                    analise.Show();
                    break;
                case Ferramenta.Conjuntos:
                    // Conjuntos needs objects that are already stored in the database, which here
                    // means a non-zero IdBanco, so those without one are collected first.
                    var ent = ListaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                    var lig = ListaLigacoes.Where(lig=> lig.IdBanco == 0).ToList();

                    var existemObjetosSemIdBanco = ent.Any() || lig.Any();
                    // The loop repeats until every object has an IdBanco or the user gives up. If
                    // the dialog is accepted with neither option chosen, nothing changes and the
                    // dialog is shown again.
                    while (existemObjetosSemIdBanco)
                    {                        
                        var modalButtonClicked = new OpcoesDeCheckinOjetosSemIdBanco();
                        var resultadoJanela = modalButtonClicked.ShowDialog();
                        // Cancelling the dialog is treated like choosing to ignore: the objects
                        // still in ent and lig are removed below.
                        if (resultadoJanela == false)
                        {                            
                            existemObjetosSemIdBanco = false;
                            break;
                        }
                        if (modalButtonClicked.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                        {                       
                            existemObjetosSemIdBanco = false;
                            break;
                        }
                        else if (modalButtonClicked.rbRealizarCheckin.IsChecked == true)
                        {
                            // If the user is not logged in, the whole send is abandoned here and
                            // no Conjuntos window opens.
                            if (!App.VerificaSeUsuarioEstaLogado())
                                return;

                            var janela = new Checkin(ent, lig, Ferramenta.ExploradorCelular, null, false) { Owner = this };
                            janela.ShowDialog();
                            // Each link takes the IdBanco of the checked-in link with the same
                            // HashDiscriminadores and keeps its own value when there is no match.
                            // Entities get no such copy here and are simply reread from the list.
                            foreach (var ligacao in ListaLigacoes)
                            {
                                ligacao.IdBanco = janela._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;
                            }
                            ent = ListaEntidades.Where(ent => ent.IdBanco == 0).ToList();
                            lig = ListaLigacoes.Where(lig => lig.IdBanco == 0).ToList();
                            existemObjetosSemIdBanco = ent.Any() || lig.Any();
                        }
                    }
                    // Whatever still lacks an IdBanco is removed from the shared lists themselves,
                    // not from a copy, so it stays gone for any later use of this window.
                    foreach (var item in ent)
                    {
                        ListaEntidades.Remove(item);
                    }
                    foreach (var item in lig)
                    {
                        ListaLigacoes.Remove(item);
                    }

                    var janelaAdicionarAGrupo = new AdicionarDadosNoConjunto(ListaEntidades, ListaLigacoes) { Owner = this };
                    janelaAdicionarAGrupo.ShowDialog();
                    // The Conjuntos screen opens only when the add-to-group dialog reports
                    // success.
                    if (janelaAdicionarAGrupo.DialogResult == true)
                    {
                        var telaDepoisDeSalvar = new Conjuntos(-1, null) { Owner = this.Owner};
                        telaDepoisDeSalvar.Show();
                    }
                    break;
                case Ferramenta.Mapa:
                    var mapa_GMap = new MapaMain(null, ListaEntidades, ListaLigacoes, "") { Owner = this.Owner };                    
                    mapa_GMap.Show();
                    break;
                case Ferramenta.Grafico:
                    var grafico = new GraficoMain(ListaEntidades, ListaLigacoes) { Owner = this.Owner };                    
                    grafico.Show();
                    break;
                case Ferramenta.PadroesTemporais:
                    var padroes = new PadroesTemporais(ListaEntidades, ListaLigacoes) { Owner = this.Owner };                    
                    padroes.Show();
                    break;
            }
        }

        /// <summary>
        /// Realiza uma pesquisa na lista de entidades para verificar se ela já existe, em caso positivo, ela é retornada, caso contrário, é adicionada na lista de entidades
        /// </summary>
        /// <param name="entidadeNova">Entidade a ser adicionada ou retornada da lista de entidades já adicionadas</param>
        /// <returns>Retorna a entidade recebida com seu identificador ou a entidade que já existe na lista</returns>
        private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            // Entities count as the same when their HashDiscriminadores match, and the first match
            // in the list is used.
            var entidadeLocalizada = this.ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);

            if (entidadeLocalizada == null)
            {
                this.ListaEntidades.Add(entidadeNova);
                // When the entity is new, the same instance is stored and returned. Callers should
                // use the returned object, for example when building links, so the links point at
                // the stored entity.
                return entidadeNova;
            }

            var modelo = entidadeLocalizada.EntidadeModelo;
            var atributosEntidade = entidadeLocalizada.GetJAtributos();
            var atributosEntidadeEspecificos = atributosEntidade["AtributosEspecificos"];
            var atributosEntidadeNova = entidadeNova.GetJAtributos()["AtributosEspecificos"];
            var dadosParaHashDiscriminadores = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = modelo.Nome,
                AtributosDiscriminadores = _solrezo.Caseboard.Entities.EntidadeHelper.GetAtributosDiscriminadores(entidadeLocalizada)
            };

            // Merges attributes: only names that the stored entity lacks are copied in, and
            // existing values win. For example, a stored {Nome: A} merged with a new {Nome: B,
            // Email: x} becomes {Nome: A, Email: x}.
            foreach (JProperty atributoNova in atributosEntidadeNova.Children())
            {
                if (atributosEntidadeEspecificos[atributoNova.Name] == null)
                {
                    atributosEntidadeEspecificos[atributoNova.Name] = atributoNova.Value;
                }
            }

            atributosEntidade["AtributosEspecificos"] = atributosEntidadeEspecificos;
            // The hash is rebuilt from the stored entity's discriminator attributes after the
            // merge and then written back, so the entity's HashDiscriminadores reflects the merged
            // attributes.
            _solrezo.Caseboard.Entities.AtributoHelper.SetHashDiscriminadores(atributosEntidade, dadosParaHashDiscriminadores);
            entidadeLocalizada.SetJAtributos(atributosEntidade, true);
            return entidadeLocalizada;
        }

        /// <summary>
        /// Realiza uma pesquisa na lista de ligações para verificar se ela já existe, caso negativo, ela é adicionada na lista de ligações
        /// </summary>
        /// <param name="ligacaoNova">Ligação a ser adicionada na lista de ligações</param>
        private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            // A link is a duplicate when it joins the same two entities, compared by Guid in
            // either direction, and has the same HashDiscriminadores. So a link from A to B and
            // one from B to A with equal hashes count once. The scan is linear over the list on
            // every add.
            if (this.ListaLigacoes.FirstOrDefault(lig => ((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid) || (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)) && lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores) == null)
            {
                this.ListaLigacoes.Add(ligacaoNova);
            }
        }

        /// <summary>
        /// Aplica filtros nos dados de Gravações antes de salvar nas listas de Ligacoes e Entidades
        /// </summary>
        private void GetGravacoesDoDispositivo()
        {
            // Only devices whose Tipo equals IPhone are read. For those, the first file under
            // Gravacoes/Dispositivo is parsed, filtered and then turned into entities.
            foreach (var dispositivo in this.DispositivosSelecionados)
            {
                if (dispositivo.Tipo == "IPhone")
                {
                    var gravacoesDispositivo = _solrezo.Caseboard.BLL.IphoneBO.GetGravacoes(dispositivo.ListaArquivosDados["Gravacoes"]["Dispositivo"].FirstOrDefault());
                    var gravacoesFiltradas = FiltrarGravacoesDispositivo(gravacoesDispositivo);
                    PopularListaEntidadesGravacao(gravacoesFiltradas, dispositivo);
                }
            }
        }

        /// <summary>
        /// Returns the recordings unchanged when no recording filter is selected. Only the first
        /// entry of filtrosSelecionadosGravacoes is used.
        /// </summary>
        private List<Gravacao> FiltrarGravacoesDispositivo(List<Gravacao> gravacoesDispositivo)
        {
            if (filtrosSelecionadosGravacoes.Count != 0)
            {
                var filtroGravacoes = filtrosSelecionadosGravacoes.FirstOrDefault().Value;

                if (filtroGravacoes != null)
                {
                    //Filtrar as gravações
                    DateTime? dataIni = null;
                    DateTime? dataFim = null;
                    string duracao = null;

                    // The filter control's values are read through the dispatcher because WPF
                    // controls can only be touched on their own thread. Invoke runs this block
                    // synchronously, so the locals are set before they are used.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        dataIni = filtroGravacoes.dpDataDe.SelectedDate;
                        dataFim = filtroGravacoes.dpDataAte.SelectedDate;
                        duracao = filtroGravacoes.txtDuracao.Text;
                    });


                    // With both dates set the range applies, but a start date after the end date
                    // only shows a warning and returns the list unfiltered.
                    if (dataIni != null && dataFim != null)
                    {
                        if (dataIni > dataFim)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                CbMessageBox.Show(Lang.Message("A_Data_Inicial_nao_pode_ser_maior_que_a_Data_Final_P0"),
                                    Lang.Label("Explorador_de_Celulares"),
                                    MessageBoxBotao.OK,
                                    MessageBoxImagem.Aviso);
                            });
                            return gravacoesDispositivo;
                        }
                        // Both bounds are inclusive; the end date covers the whole chosen day. Each recording's
                        // Data text is parsed with the current culture on every comparison.
                        return gravacoesDispositivo.Where(y => DateTime.Parse(y.Data) >= dataIni && DateTime.Parse(y.Data) < dataFim.Value.Date.AddDays(1)).ToList();
                    }

                    // With only a start date, recordings at or after it are kept.
                    if (dataIni != null)
                    {
                        return gravacoesDispositivo.Where(y => DateTime.Parse(y.Data) >= dataIni).ToList();
                    }

                    // With only an end date, recordings before midnight after that day are kept.
                    // An end date of day D keeps everything up to, but not including, the start of
                    // day D+1.
                    if (dataFim != null)
                    {
                        return gravacoesDispositivo.Where(y => DateTime.Parse(y.Data) < dataFim.Value.Date.AddDays(1)).ToList();
                    }
                }
            }
            return gravacoesDispositivo;
        }

        /// <summary>
        /// Envia os dados de Calendários selecionados para as listas de Ligacoes e Entidades
        /// </summary>
        private void GetCalendariosSelecionadosParaSaida(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            // Each calendar category entry is keyed by evidence code and is paired with the device
            // whose CodigoEvidencia matches. If no device matches, null is passed as the device.
            foreach (var item in this.ListaCategoriasCalendario)
            {
                PopularListaEntidadesCalendario(item, this.Dispositivos.FirstOrDefault(disp=> disp.CodigoEvidencia == item.Key), ItemPadrao);
            }
        }

        private void GetContatosSnapChat()
        {
            // The category text and the device name feed the error message, so a failure reports
            // which category and which investigated person was being processed.
            string categoria = Lang.Label("Contatos_do_Snapchat");
            string dispositivo = string.Empty;
            try
            {
                foreach (var disp in this.DispositivosSelecionados)
                {
                    dispositivo = disp.NomeInvestigado;

                    List<ContatoExplorador> ContatosSnapChat = null;
                    // Contacts are selected by comparing Origem with a localized label, so the
                    // stored Origem has to be in the same localized text for anything to match.
                    ContatosSnapChat = disp.Contatos.Where(x => x.Origem == Lang.Label("Snapchat")).ToList();
                    PopularListaEntidadesContato(ContatosSnapChat, disp);
                }
            }
            catch (Exception ex)
            {
                // A failure is rethrown as a plain Exception that carries only the original
                // message text; the original exception is not attached as its inner exception.
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", categoria, dispositivo, ex.Message));
            }
        }

        /// <summary>
        /// Same flow as the Snapchat contacts, but it selects contacts whose Origem is the Facebook
        /// label.
        /// </summary>
        private void GetContatosFacebook()
        {
            string categoria = Lang.Label("Contatos_do_Facebook");
            string dispositivo = string.Empty;
            try
            {
                foreach (var disp in this.DispositivosSelecionados)
                {
                    dispositivo = disp.NomeInvestigado;

                    List<ContatoExplorador> ContatosFacebook = null;
                    ContatosFacebook = disp.Contatos.Where(x => x.Origem == Lang.Label("Facebook")).ToList();
                    PopularListaEntidadesContato(ContatosFacebook, disp);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", categoria, dispositivo, ex.Message));
            }
        }

        /// <summary>
        /// Same flow for contacts whose Origem is the Facebook_Messenger label.
        /// </summary>
        private void GetContatosFacebookMessenger()
        {
            string categoria = Lang.Label("Contatos do Messenger");

            string dispositivo = string.Empty;
            try
            {
                foreach (var disp in this.DispositivosSelecionados)
                {
                    dispositivo = disp.NomeInvestigado;

                    List<ContatoExplorador> ContatosMessenger = null;
                    ContatosMessenger = disp.Contatos.Where(x => x.Origem == Lang.Label("Facebook_Messenger")).ToList();
                    PopularListaEntidadesContato(ContatosMessenger, disp);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", categoria, dispositivo, ex.Message));
            }
        }

        /// <summary>
        /// Same flow for contacts whose Origem is the WhatsApp label.
        /// </summary>
        private void GetContatosWhatsApp()
        {
            string categoria = Lang.Label("Contatos_do_WhatsApp");

            string dispositivo = string.Empty;
            try
            {
                foreach (var disp in this.DispositivosSelecionados)
                {
                    dispositivo = disp.NomeInvestigado;

                    List<ContatoExplorador> ContatosWhatsApp = null;
                    ContatosWhatsApp = disp.Contatos.Where(x => x.Origem == Lang.Label("WhatsApp")).ToList();
                    PopularListaEntidadesContato(ContatosWhatsApp, disp);

                }
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", categoria, dispositivo, ex.Message));
            }
        }

        /// <summary>
        /// Same flow for contacts whose Origem is the Dispositivo label, which is the phone's own
        /// address book here.
        /// </summary>
        private void GetContatosTelefone()
        {
            string categoria = Lang.Label("Contatos_do_Telefone");
            string dispositivo = string.Empty;
            try
            {
                foreach (var disp in this.DispositivosSelecionados)
                {
                    dispositivo = disp.NomeInvestigado;

                    List<ContatoExplorador> ContatosTelefone = null;
                    ContatosTelefone = disp.Contatos.Where(x => x.Origem == Lang.Label("Dispositivo")).ToList();
                    PopularListaEntidadesContato(ContatosTelefone, disp);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(Lang.Message("Houve_um_erro_ao_enviar_P0_do_dispositivo_P2_P3", categoria, dispositivo, ex.Message));
            }
        }
    }
}
