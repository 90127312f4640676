/*
 * Adds actions to the link-analysis window that pass board objects to other windows or apply
 * stored formatting to board visuals. EnviarDadosParaConjuntos gathers entities and multiple links
 * and offers check-in for those with no database id. Any still without an id are dropped before
 * AdicionarDadosNoConjunto opens. The ColarFormatacao overloads read the window state
 * JFormatacaoCopiada and ObjetoFormatacaoCopiada, or a JObject passed in, write each stored field
 * onto an entity or link visual, then refresh it. The recognition methods collect photo or
 * fingerprint attributes into a list and open the matching window, and FecharSideBar restores or
 * keeps side-panel visual changes before collapsing the properties column.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Media;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;
using System.Windows.Media.Animation;
using System.Net.Http;
using Syncfusion.Windows.Shared;
using Microsoft.Win32;
using _solrezo.UTILS;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// With SomenteSelecionados false the whole board is used. With true, only the current
        /// selection is used, and the method stops early when nothing is selected.
        /// </summary>
        private void EnviarDadosParaConjuntos(bool SomenteSelecionados = false)
        {
            List<Entidade> entidades;
            List<Ligacao> ligacoes;

            if (SomenteSelecionados)
            {
                entidades = Board.GetEntidadesVisuaisSelecionadas().Select(ent => ent.Entidade).ToList();
                // Only links whose Multiplicidade is Multipla are sent, in both branches; other
                // links are filtered out before the database id check.
                ligacoes = Board.GetLigacoesVisuaisSelecionadas(true).Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList();

                // The empty check exists only in selection mode. On an empty board in full mode,
                // the method still goes on and opens AdicionarDadosNoConjunto with empty lists.
                if (!entidades.Any() && !ligacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Selecione_entidades_e_ou_ligacoes_antes_de_utlizar_esta_funcao"), MessageBoxImagem.Aviso);
                    return;
                }
            }
            else
            {
                entidades = Board.GetEntidadesVisuais().Select(ent => ent.Entidade).ToList();
                ligacoes = Board.GetLigacoesVisuais().Where(lig => lig.Multiplicidade == Multiplicidade.Multipla).Select(lig => lig.Ligacao).ToList();
            }

            // An IdBanco of 0 is what this method treats as an object not yet in the database.
            // These lists drive the check-in loop, and whatever they still hold at the end is
            // removed from what gets sent.
            List<Entidade> listEntidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
            List<Ligacao> listLigacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

            bool temObjetosSemIdBanco = listEntidadesSemIdBanco.Any() || listLigacoesSemIdBanco.Any();

            // The options dialog reappears until the user closes it, picks ignore, or a check-in
            // leaves nothing without an id. If the dialog is accepted with neither option checked,
            // the loop simply shows it again.
            while (temObjetosSemIdBanco)
            {
                OpcoesDeCheckinOjetosSemIdBanco opcoesDeCheckinOjetosSemIdBanco = new OpcoesDeCheckinOjetosSemIdBanco();
                // Closing or cancelling the dialog is handled like choosing ignore: the loop ends,
                // and the objects still without an id are removed further down.
                if (opcoesDeCheckinOjetosSemIdBanco.ShowDialog() == false)
                {
                    temObjetosSemIdBanco = false;
                    continue;
                }

                if (opcoesDeCheckinOjetosSemIdBanco.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                {
                    temObjetosSemIdBanco = false;
                    continue;
                }

                if (opcoesDeCheckinOjetosSemIdBanco.rbRealizarCheckin.IsChecked == true)
                {
                    // A user who is not logged in aborts the whole send, not only the check-in
                    // step, so AdicionarDadosNoConjunto never opens.
                    if (!App.VerificaSeUsuarioEstaLogado())
                        return;

                    Checkin checkin = new Checkin(listEntidadesSemIdBanco, listLigacoesSemIdBanco, Ferramenta.AnaliseDeVinculos);
                    checkin.Owner = this;
                    checkin.ShowDialog();

                    // Each link is matched by HashDiscriminadores against the links held by the
                    // Checkin window and takes that link's IdBanco. When there is no match, the
                    // null-propagation falls back to the link's current id, so the value is left
                    // unchanged.
                    foreach (var ligacao in ligacoes)
                        ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores)?.Ligacao.IdBanco ?? ligacao.IdBanco;

                    // The lists are rebuilt after each check-in. For example, if 3 entities had no
                    // id and the check-in stored 2 of them, one remains, temObjetosSemIdBanco
                    // stays true and the options dialog is shown again.
                    listEntidadesSemIdBanco = entidades.Where(ent => ent.IdBanco == 0).ToList();
                    listLigacoesSemIdBanco = ligacoes.Where(lig => lig.IdBanco == 0).ToList();

                    temObjetosSemIdBanco = listEntidadesSemIdBanco.Any() || listLigacoesSemIdBanco.Any();
                }
            }

            // After the loop, the leftover lists hold exactly the objects that still have IdBanco
            // 0. After an ignore or a cancel, that means every object that lacked an id from the
            // start, so only objects with a database id reach the dialog.
            foreach (var e in listEntidadesSemIdBanco)
                entidades.Remove(e);

            foreach (var l in listLigacoesSemIdBanco)
                ligacoes.Remove(l);

            Window w = new AdicionarDadosNoConjunto(entidades: entidades, ligacoes: ligacoes);
            w.Owner = this;

            // The board is flagged as edited only when AdicionarDadosNoConjunto returns true.
            // Cancelling it leaves Board.Editado untouched.
            if (w.ShowDialog() == true)
                Board.Editado = true;
        }

        /// <summary>
        /// Copia dados do JFormatacao para ser aplicado posteriormente em outros objetos utilizando esta mesma função
        /// </summary>
        /// <param name="entidadeVisual"></param>
        /// <param name="jFormatacao"></param>
        public void ColarFormatacao(EntidadeVisual entidadeVisual, JObject jFormatacao = null)
        {
            // A null jFormatacao means paste mode: it needs ColarFormatacaoAtivada, stored JSON
            // and formatting copied from an entity. A non-null argument becomes the new stored
            // formatting with type Entidade, so later calls without an argument reuse it, and it
            // is applied even when paste mode is off.
            if (jFormatacao == null)
            {
                if (!ColarFormatacaoAtivada)
                    return;

                if (JFormatacaoCopiada == null)
                    return;

                if (ObjetoFormatacaoCopiada != TipoObjeto.Entidade)
                    return;
            }
            else
            {
                JFormatacaoCopiada = jFormatacao;
                ObjetoFormatacaoCopiada = TipoObjeto.Entidade;
            }

            // Numeric and boolean fields go through Convert on the JToken as an object, so a
            // missing key (indexer returns null) becomes 0 or false. Fields read with ToString
            // throw on a missing key.
            entidadeVisual.TipoDeEntidade = (TipoEntidade)Convert.ToInt32(JFormatacaoCopiada["TipoDeEntidade"]);
            entidadeVisual.ProporcaoImagemExibicao = Convert.ToDouble(JFormatacaoCopiada["ProporcaoImagemExibicao"]);
            entidadeVisual.EstiloDeIcone = (EstiloIcone)Convert.ToInt32(JFormatacaoCopiada["EstiloDeIcone"]);
            // Colors are stored as hex strings and turned back into brushes by
            // ImagemHelper.GetBrushFromHex.
            entidadeVisual.CorIcone = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorIcone"].ToString());

            entidadeVisual.Destacado = Convert.ToBoolean(JFormatacaoCopiada["Destacado"]);
            entidadeVisual.NomeDestaque = JFormatacaoCopiada["NomeDestaque"].ToString();
            entidadeVisual.CorDestaque = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorDestaque"].ToString());

            entidadeVisual.EstiloLinhaDeTema = (EstiloLinha)Convert.ToInt32(JFormatacaoCopiada["EstiloLinhaDeTema"]);
            entidadeVisual.CorLinhaDeTema = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorLinhaDeTema"].ToString());
            entidadeVisual.FormaInicioLinhaDeTema = (FormaTerminacaoLinhaDeTema)Convert.ToInt32(JFormatacaoCopiada["FormaInicioLinhaDeTema"]);
            entidadeVisual.FormaFimLinhaDeTema = (FormaTerminacaoLinhaDeTema)Convert.ToInt32(JFormatacaoCopiada["FormaFimLinhaDeTema"]);
            entidadeVisual.EspessuraLinhaDeTema = Convert.ToInt32(JFormatacaoCopiada["EspessuraLinhaDeTema"]);
            entidadeVisual.AbrangenciaDaLinhaDeTema = (AbrangenciaLinhaDeTema)Convert.ToInt32(JFormatacaoCopiada["AbrangenciaDaLinhaDeTema"]);

            entidadeVisual.EstiloLinhaCaixaDeEvento = (EstiloLinha)Convert.ToInt32(JFormatacaoCopiada["EstiloLinhaCaixaDeEvento"]);
            entidadeVisual.CorLinhaCaixaDeEvento = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorLinhaCaixaDeEvento"].ToString());
            entidadeVisual.CorBackgroundCaixaDeEvento = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorBackgroundCaixaDeEvento"].ToString());
            entidadeVisual.EspessuraLinhaCaixaDeEvento = Convert.ToInt32(JFormatacaoCopiada["EspessuraLinhaCaixaDeEvento"]);

            // The JSON key here is FormaSimplificada, while the property set is FormaGeometrica;
            // both sides of the formatting must use this key name.
            entidadeVisual.FormaGeometrica = (FormaSimplificada)Convert.ToInt32(JFormatacaoCopiada["FormaSimplificada"]);
            entidadeVisual.CorContornoFormaGeometrica = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorContornoFormaGeometrica"].ToString());
            entidadeVisual.CorCentroFormaGeometrica = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorCentroFormaGeometrica"].ToString());
            entidadeVisual.EspessuraLinhaFormaGeometrica = Convert.ToInt32(JFormatacaoCopiada["EspessuraLinhaFormaGeometrica"]);

            entidadeVisual.ExibirEtiqueta = Convert.ToBoolean(JFormatacaoCopiada["ExibirEtiqueta"]);
            // The remaining fields configure the entity label through EtiquetaVisual and use the
            // same key names that the link overload reads for its own label.
            entidadeVisual.EtiquetaVisual.PosicaoProporcionalEntrePontos = Convert.ToDouble(JFormatacaoCopiada["PosicaoProporcionalEntrePontos"]);
            // The Typeface is rebuilt from the stored font family string alone, so style and
            // weight come only from the separate Negrito and Italico flags.
            entidadeVisual.EtiquetaVisual.Fonte = new System.Windows.Media.Typeface(JFormatacaoCopiada["FonteEtiqueta"].ToString());
            entidadeVisual.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(JFormatacaoCopiada["TamanhoFonteEtiqueta"]);
            entidadeVisual.EtiquetaVisual.Cor = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorEtiqueta"].ToString());
            entidadeVisual.EtiquetaVisual.Negrito = Convert.ToBoolean(JFormatacaoCopiada["Negrito"]);
            entidadeVisual.EtiquetaVisual.Italico = Convert.ToBoolean(JFormatacaoCopiada["Italico"]);
            entidadeVisual.EtiquetaVisual.Sublinhado = Convert.ToBoolean(JFormatacaoCopiada["Sublinhado"]);
            entidadeVisual.EtiquetaVisual.Tachado = Convert.ToBoolean(JFormatacaoCopiada["Tachado"]);
            entidadeVisual.EtiquetaVisual.Alinhamento = (Alinhamento)Convert.ToInt32(JFormatacaoCopiada["Alinhamento"]);

            // IniciarVisual and Desenhar run only after every property is assigned, so the entity
            // is rebuilt once with the full pasted formatting rather than after each field.
            entidadeVisual.IniciarVisual();
            entidadeVisual.Desenhar(-1, -1);
        }

        /// <summary>
        /// Works only in paste mode and only when the stored formatting came from a link. Label
        /// fields are read at the top level of the JSON, and line fields from a nested Ligacao
        /// object.
        /// </summary>
        public void ColarFormatacao(LigacaoVisual ligacaoVisual)
        {
            if (!ColarFormatacaoAtivada)
                return;

            if (JFormatacaoCopiada == null)
                return;

            if (ObjetoFormatacaoCopiada != TipoObjeto.Ligacao)
                return;

            ligacaoVisual.ExibirEtiqueta = Convert.ToBoolean(JFormatacaoCopiada["ExibirEtiqueta"]);
            ligacaoVisual.EtiquetaVisual.Fonte = new System.Windows.Media.Typeface(JFormatacaoCopiada["FonteEtiqueta"].ToString());
            ligacaoVisual.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(JFormatacaoCopiada["TamanhoFonteEtiqueta"]);
            ligacaoVisual.EtiquetaVisual.Cor = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["CorEtiqueta"].ToString());
            ligacaoVisual.EtiquetaVisual.Negrito = Convert.ToBoolean(JFormatacaoCopiada["Negrito"]);
            ligacaoVisual.EtiquetaVisual.Italico = Convert.ToBoolean(JFormatacaoCopiada["Italico"]);
            ligacaoVisual.EtiquetaVisual.Sublinhado = Convert.ToBoolean(JFormatacaoCopiada["Sublinhado"]);
            ligacaoVisual.EtiquetaVisual.Tachado = Convert.ToBoolean(JFormatacaoCopiada["Tachado"]);
            ligacaoVisual.EtiquetaVisual.Alinhamento = (Alinhamento)Convert.ToInt32(JFormatacaoCopiada["Alinhamento"]);

            // The line settings are nested under a Ligacao key, unlike the flat layout read by the
            // overload that receives a JObject. Direcao is not copied here, so a pasted link keeps
            // its own direction.
            ligacaoVisual.Ligacao.Cor = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["Ligacao"]["Cor"].ToString());
            ligacaoVisual.Ligacao.CorContornoSetas = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["Ligacao"]["CorContornoSetas"].ToString());
            ligacaoVisual.Ligacao.CorPreenchimentoSetas = ImagemHelper.GetBrushFromHex(JFormatacaoCopiada["Ligacao"]["CorPreenchimentoSetas"].ToString());
            // Espessura and EstiloDaLinha are converted from their string form, so a missing key
            // throws here instead of turning into 0.
            ligacaoVisual.Ligacao.Espessura = Convert.ToInt32(JFormatacaoCopiada["Ligacao"]["Espessura"].ToString());
            ligacaoVisual.Ligacao.EstiloDaLinha = (EstiloLinha)Convert.ToInt32(JFormatacaoCopiada["Ligacao"]["EstiloDaLinha"].ToString());

            // AtualizarVisual runs once, after the label and line properties have all been
            // assigned.
            ligacaoVisual.AtualizarVisual();
        }

        /// <summary>
        /// Quando algum objeto do tipo ligação tem uma mudança de formatação
        /// automática, ele recebe esta formatação e é aplicado
        /// </summary>
        /// <param name="ligacaoVisual"></param>
        /// <param name="jFormatacao"></param>
        public void ColarFormatacao(LigacaoVisual ligacaoVisual, JObject jFormatacao)
        {
            ligacaoVisual.Ligacao.Cor = ImagemHelper.GetBrushFromHex(jFormatacao["Cor"].ToString());
            ligacaoVisual.Ligacao.CorContornoSetas = ImagemHelper.GetBrushFromHex(jFormatacao["CorContornoSetas"].ToString());
            ligacaoVisual.Ligacao.CorPreenchimentoSetas = ImagemHelper.GetBrushFromHex(jFormatacao["CorPreenchimentoSetas"].ToString());
            ligacaoVisual.Ligacao.Espessura = Convert.ToInt32(jFormatacao["Espessura"].ToString());
            ligacaoVisual.Ligacao.Direcao = jFormatacao["Direcao"].ToString();
            ligacaoVisual.Ligacao.EstiloDaLinha = (EstiloLinha)Convert.ToInt32(jFormatacao["EstiloDaLinha"].ToString());
            ligacaoVisual.AtualizarVisual();
        }

        /// <summary>
        /// The license and login checks run before any attribute is read, so a failed check returns
        /// without scanning.
        /// </summary>
        public void EnviarParaReconhecimentoFacial(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais)
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoFacial))
                return;

            if (!App.VerificaSeUsuarioEstaLogado())
                return;

            List<FotoFace> fotoFaces = new List<FotoFace>();
            // One parameter object is reused for every attribute, and NomeObjeto and
            // AtributoModelo are overwritten before each lookup. Turning off masking and string
            // output asks for the raw attribute value, which is then cast to FotoFace.
            AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros() { AplicarMascara = false, RetornarComoString = false };

            //Pesquisar arquivos do tipo imagem nos atributos de todos os objetos selecionados

            //Verificando nos atributos das entidades
            foreach (var entidadeVisual in entidadesVisuais)
            {
                atributoHelperGetParametros.NomeObjeto = entidadeVisual.Entidade.EntidadeModelo.Nome;
                JObject jAtributos = entidadeVisual.Entidade.GetJAtributos();

                foreach (var atributoModelo in entidadeVisual.Entidade.EntidadeModelo.Atributos.Where(atr => atr.Tipo == TipoDeDado.FotoIdentificacao))
                {
                    atributoHelperGetParametros.AtributoModelo = atributoModelo;
                    // The as-cast yields null for an empty value or one of another type, and those
                    // values are skipped, not added.
                    FotoFace fotoFace = AtributoHelper.GetValorAtributo(jAtributos, atributoHelperGetParametros) as FotoFace;

                    if (fotoFace != null)
                        fotoFaces.Add(fotoFace);
                }
            }

            //Verificando nos atributos das ligações
            foreach (var ligacaoVisual in ligacoesVisuais)
            {
                atributoHelperGetParametros.NomeObjeto = ligacaoVisual.Ligacao.LigacaoModelo.Nome;
                JObject jAtributos = ligacaoVisual.Ligacao.GetJAtributos();

                foreach (var atributoModelo in ligacaoVisual.Ligacao.LigacaoModelo.Atributos.Where(atr => atr.Tipo == TipoDeDado.FotoIdentificacao))
                {
                    atributoHelperGetParametros.AtributoModelo = atributoModelo;
                    FotoFace fotoFace = AtributoHelper.GetValorAtributo(jAtributos, atributoHelperGetParametros) as FotoFace;

                    if (fotoFace != null)
                        fotoFaces.Add(fotoFace);
                }
            }

            // The window opens even when no photo was found, with an empty list. It is shown
            // without blocking, and its owner is the application main window, not this window.
            Window w = new ReconhecimentoFacialMain(fotoFaces);
            w.Owner = App.Current.MainWindow;
            w.Show();
        }

        /// <summary>
        /// Same scan as the face method, but for Digital attributes. The license and login checks
        /// run only after the scan, so the attributes are read even when the window will not open.
        /// </summary>
        public void EnviarParaReconhecimentoDeDigitais(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais)
        {
            List<Digital> digitals = new List<Digital>();
            AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros() { AplicarMascara = false, RetornarComoString = false };

            //Pesquisar por Atributos Digital de todos os objetos selecionados

            //Verificando nos atributos das entidades
            foreach (var entidadeVisual in entidadesVisuais)
            {
                atributoHelperGetParametros.NomeObjeto = entidadeVisual.Entidade.EntidadeModelo.Nome;
                JObject jAtributos = entidadeVisual.Entidade.GetJAtributos();

                foreach (var atributoModelo in entidadeVisual.Entidade.EntidadeModelo.Atributos.Where(atr => atr.Tipo == TipoDeDado.Digital))
                {
                    atributoHelperGetParametros.AtributoModelo = atributoModelo;
                    Digital digital = AtributoHelper.GetValorAtributo(jAtributos, atributoHelperGetParametros) as Digital;

                    if (digital != null)
                        digitals.Add(digital);
                }
            }

            //Verificando nos atributos das ligações
            foreach (var ligacaoVisual in ligacoesVisuais)
            {
                atributoHelperGetParametros.NomeObjeto = ligacaoVisual.Ligacao.LigacaoModelo.Nome;
                JObject jAtributos = ligacaoVisual.Ligacao.GetJAtributos();

                foreach (var atributoModelo in ligacaoVisual.Ligacao.LigacaoModelo.Atributos.Where(atr => atr.Tipo == TipoDeDado.Digital))
                {
                    atributoHelperGetParametros.AtributoModelo = atributoModelo;
                    Digital digital = AtributoHelper.GetValorAtributo(jAtributos, atributoHelperGetParametros) as Digital;

                    if (digital != null)
                        digitals.Add(digital);
                }
            }

            // The license check here passes Ferramenta.ReconhecimentoFacial as the tool being
            // checked.
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.ReconhecimentoFacial))
                return;

            if (!App.VerificaSeUsuarioEstaLogado())
                return;

            // Opens without blocking and owned by the main window, even when the list is empty.
            Window w = new ReconhecimentoDigitaisMain(digitals);
            w.Owner = App.Current.MainWindow;
            w.Show();
        }

        private void FecharSideBar()
        {
            // The wait cursor covers restoring formatting across the whole board and is released
            // before the panel is cleared.
            using (WaitCursor wc = new WaitCursor())
            {
                // Each branch handles the panel type currently shown in gbPropriedades. Content of
                // any other type falls through with nothing restored, and the panel is still
                // closed below.
                if (gbPropriedades.Content is SBCliques sbCliques)
                {
                    // The clicks panel always resets every entity and link to full opacity,
                    // without asking.
                    Board.GetEntidadesVisuais().ForEach(ent => ent.Opacity = 1);
                    Board.GetLigacoesVisuais().ForEach(lig => lig.Opacity = 1);
                }
                else if (gbPropriedades.Content is SBHomofilia sbHomofilia)
                {
                    // Answering No restores the original formatting and also resets opacity to 1.
                    // Any other answer keeps the current visuals.
                    if (CbMessageBox.Show(Lang.Message("Deseja_manter_as_alteracoes_visuais_dos_objetos"), Lang.Label("Homofilia"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    {
                        sbHomofilia.SetFormatacoesOriginais();

                        Board.GetEntidadesVisuais().ForEach(ent => ent.Opacity = 1);
                        Board.GetLigacoesVisuais().ForEach(lig => lig.Opacity = 1);
                    }
                }
                else if (gbPropriedades.Content is SBDeteccaoDeComunidades sbComunidade)
                {
                    // On No only the original formatting is restored; opacity is not reset here.
                    // The dialog title uses the Homofilia label, as in the branch above.
                    if (CbMessageBox.Show(Lang.Message("Deseja_manter_as_alteracoes_visuais_dos_objetos"), Lang.Label("Homofilia"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                        sbComunidade.SetFormatacoesOriginais();
                }
                else if (gbPropriedades.Content is SBPredicaoDeLigacoes sbPredicao)
                {
                    // Clears the predictions from the board through the first open results window
                    // and then closes it. If no such window is open, nothing is done.
                    PredicaoDeLigacaoResultados predicaoDeLigacaoResultados = Application.Current.Windows.OfType<PredicaoDeLigacaoResultados>().FirstOrDefault();

                    if (predicaoDeLigacaoResultados != null)
                    {
                        predicaoDeLigacaoResultados.LimparPredicoesNoBoard();
                        predicaoDeLigacaoResultados.Close();
                    }
                }
                else if (gbPropriedades.Content is SBNucleoCentralEPeriferias sbNucleo)
                {
                    // Same handling as the community panel: formatting is restored on No, opacity
                    // is left as it is, and the title uses the Homofilia label.
                    if (CbMessageBox.Show(Lang.Message("Deseja_manter_as_alteracoes_visuais_dos_objetos"), Lang.Label("Homofilia"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                        sbNucleo.SetFormatacoesOriginais();
                }
            }

            // These steps run whatever the panel type was: the header is cleared, the content
            // removed and the properties column collapsed to zero width.
            txtHeaderPropriedades.Text = "";
            gbPropriedades.Content = null;
            colunaPropriedades.Width = new GridLength(0);
        }
    }
}
