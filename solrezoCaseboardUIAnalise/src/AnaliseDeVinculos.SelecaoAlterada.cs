/*
 * Refreshes the window's formatting controls from what is currently selected on Board. The
 * controls cover font, text-style and alignment buttons, entity type, highlight, icon, theme line,
 * event box, geometric shape and link panels, and the method also updates the status label and an
 * open similar-items search panel. For each property it groups the selected entities and/or links
 * by that property's value. One group means every item agrees, and the matching control value is
 * shown. More than one group means a mixed selection, and the control is cleared or set to a
 * neutral value. AlterandoSelecaoBoard is raised for the whole run, while _executarAcoes and
 * alterarCor are lowered around some control assignments; these flags are the state shared with
 * the rest of the window.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;
using _solrezo.Caseboard.BLL;
using Alturos.Yolo.Model;
using DlibDotNet;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        #region Eventos da Seleção

        /// <summary>
        /// Board is queried again for each section rather than once, so each section sees the
        /// selection as it is at that moment. Each GroupBy is deferred, so every Count() or First()
        /// on a grouping runs the grouping over the selection again.
        /// </summary>
        public void SelecaoAlterada()
        {
            try
            {
                // The flag stays true for the whole run. The finally block clears it on every
                // exit, including the early return below and any exception.
                AlterandoSelecaoBoard = true;

                //Caso não haja nenhuma entidade devo desmarcar todos os botões.
                if (!this.Board.GetEntidadesVisuaisSelecionadas().Any())
                {
                    //Groups
                    ucFormatarFonte.btnNegrito.Background = System.Windows.Media.Brushes.Transparent;
                    ucFormatarFonte.btnItalico.Background = System.Windows.Media.Brushes.Transparent;
                    ucFormatarFonte.btnSublinhado.Background = System.Windows.Media.Brushes.Transparent;
                    ucFormatarFonte.btnTachado.Background = System.Windows.Media.Brushes.Transparent;
                    ucFormatarFonte.btnEsquerda.Background = System.Windows.Media.Brushes.Transparent;
                    ucFormatarFonte.btnCentralizado.Background = System.Windows.Media.Brushes.Transparent;
                    ucFormatarFonte.btnDireita.Background = System.Windows.Media.Brushes.Transparent;

                    ucTipoEntidade.btnIcone.Background = System.Windows.Media.Brushes.Transparent;
                    ucTipoEntidade.btnLinhaDeTema.Background = System.Windows.Media.Brushes.Transparent;
                    ucTipoEntidade.btnForma.Background = System.Windows.Media.Brushes.Transparent;
                    ucTipoEntidade.btnCaixaDeEvento.Background = System.Windows.Media.Brushes.Transparent;
                    // With no entity selected, the text-style and type buttons are all cleared and
                    // the type-dependent panels are set up as for Icone, even when links are still
                    // selected. The link-driven sections below can then light the text-style
                    // buttons again.
                    MostarOcultarBotoesFormatacaoTipoDeEntidade(TipoEntidade.Icone);
                }

                //Caso não haja nenhuma entidade ou ligação devo desmarcar todos os botões.
                if (!this.Board.GetEntidadesVisuaisSelecionadas().Any() && !this.Board.GetLigacoesVisuaisSelecionadas(true).Any())
                {
                    //LINHA DE STATUS
                    lblStatus.Content = "";

                    // Returning here skips every panel below, so with an empty selection all other
                    // controls keep their previous values. The finally block still resets
                    // AlterandoSelecaoBoard.
                    return;
                }




                //Groups
                var nomesFontesEntidades = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EtiquetaVisual.Fonte.FontFamily);
                // Font families are grouped separately for entities and for links, keyed by each
                // label's FontFamily. For example, two entities in one family and no links give
                // one entity group and zero link groups.
                var nomesFontesLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.EtiquetaVisual.Fonte.FontFamily);

                // Either kind disagreeing internally is enough to blank the box, whatever the
                // other kind holds.
                if (nomesFontesEntidades.Count() > 1 || nomesFontesLigacoes.Count() > 1) //Exibir em branco/vazio
                {
                    ucFormatarFonte.cbNomeFonte.SelectedIndex = -1;
                }
                else if (nomesFontesEntidades.Count() == 1 && !nomesFontesLigacoes.Any()) //Existe apenas nomes de fontes de entidades e são unicas
                {
                    // The item is found by comparing its text content with FontFamily.Source. If
                    // no item has that text, FirstOrDefault gives null and the box ends up with no
                    // selection.
                    ucFormatarFonte.cbNomeFonte.SelectedItem = ucFormatarFonte.cbNomeFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == nomesFontesEntidades.First().Key.Source);
                }
                else if (nomesFontesLigacoes.Count() == 1 && !nomesFontesEntidades.Any()) //Existe apenas nomes de fontes de ligações e são unicas
                {
                    ucFormatarFonte.cbNomeFonte.SelectedItem = ucFormatarFonte.cbNomeFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == nomesFontesLigacoes.First().Key.Source);
                }
                else if (nomesFontesEntidades.Count() == 1 && nomesFontesLigacoes.Count() == 1 && nomesFontesEntidades.First().Key == nomesFontesLigacoes.First().Key) //Existe nomes de fontes de entidades e de ligações e são unicos e iguais entre si
                {
                    // Reached only when both kinds agree internally and on the same family; the
                    // entity key and the link key are compared with ==.
                    ucFormatarFonte.cbNomeFonte.SelectedItem = ucFormatarFonte.cbNomeFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == nomesFontesLigacoes.First().Key.Source);
                }
                else
                {
                    // Catches the remaining mixes. For example, two entities in one family and one
                    // link in another give one group on each side with different keys, so no
                    // branch above matches and the box is cleared.
                    ucFormatarFonte.cbNomeFonte.SelectedIndex = -1;
                }


                //Tamanhos de Fonte
                var tamanhosFontesEntidades = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EtiquetaVisual.TamanhoFonte);
                // The label font size goes through the same four-way decision as the font family.
                var tamanhosFontesLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.EtiquetaVisual.TamanhoFonte);
                if (tamanhosFontesEntidades.Count() > 1 || tamanhosFontesLigacoes.Count() > 1) //Exibir em branco/vazio
                {
                    ucFormatarFonte.cbTamanhoFonte.SelectedIndex = -1;
                }
                else if (tamanhosFontesEntidades.Count() == 1 && !tamanhosFontesLigacoes.Any()) //Existe apenas tamanhos de fontes de entidades e são unicas
                {
                    // The size is matched by its text, so a key of 14 selects the item whose
                    // content reads "14". A size with no listed item leaves the box with no
                    // selection.
                    ucFormatarFonte.cbTamanhoFonte.SelectedItem = ucFormatarFonte.cbTamanhoFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == tamanhosFontesEntidades.First().Key.ToString());
                }
                else if (tamanhosFontesLigacoes.Count() == 1 && !tamanhosFontesEntidades.Any()) //Existe apenas tamanhos de fontes de ligações e são unicas
                {
                    ucFormatarFonte.cbTamanhoFonte.SelectedItem = ucFormatarFonte.cbTamanhoFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == tamanhosFontesLigacoes.First().Key.ToString());
                }
                else if (tamanhosFontesEntidades.Count() == 1 && tamanhosFontesLigacoes.Count() == 1 && tamanhosFontesEntidades.First().Key == tamanhosFontesLigacoes.First().Key) //Existe tamanhos de fontes de entidades e de ligações e são unicos e iguais entre si
                {
                    ucFormatarFonte.cbTamanhoFonte.SelectedItem = ucFormatarFonte.cbTamanhoFonte.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == tamanhosFontesLigacoes.First().Key.ToString());
                }
                else
                {
                    ucFormatarFonte.cbTamanhoFonte.SelectedIndex = -1;
                }



                //Cores de Fonte
                IEnumerable<IGrouping<Brush, EntidadeVisual>> coresFontesEntidades = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EtiquetaVisual.Cor);
                // Brushes are grouped by object equality, which for WPF brushes is reference
                // equality. Two distinct brush objects of the same color therefore fall into
                // separate groups and count as a mixed selection.
                IEnumerable<IGrouping<Brush, LigacaoVisual>> coresFontesLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.EtiquetaVisual.Cor);
                if (coresFontesEntidades.Count() > 1 || coresFontesLigacoes.Count() > 1) //Exibir em branco/vazio
                {
                    // alterarCor is false only while the picker is forced to black for a mixed
                    // selection, and it is restored straight after. The single-color branches
                    // below assign the brush with the flag left true.
                    alterarCor = false;
                    ucFormatarFonte.cppCorFonte.SelectedBrush = Brushes.Black;
                    alterarCor = true;
                }
                else if (coresFontesEntidades.Count() == 1 && !coresFontesLigacoes.Any()) //Existe apenas cores de fontes de entidades e são unicas
                {
                    // The picker receives the shared brush object itself, taken from the group
                    // key.
                    ucFormatarFonte.cppCorFonte.SelectedBrush = coresFontesEntidades.First().Key;
                }
                else if (coresFontesLigacoes.Count() == 1 && !coresFontesEntidades.Any()) //Existe apenas cores de fontes de ligações e são unicas
                {
                    ucFormatarFonte.cppCorFonte.SelectedBrush = coresFontesLigacoes.First().Key;
                }
                else if (coresFontesEntidades.Count() == 1 && coresFontesLigacoes.Count() == 1 && coresFontesEntidades.First().Key == coresFontesLigacoes.First().Key) //Existe cores de fontes de entidades e de ligações e são unicos e iguais entre si
                {
                    // Here == between two brushes compares references, so this branch needs the
                    // very same brush object on both sides.
                    ucFormatarFonte.cppCorFonte.SelectedBrush = coresFontesLigacoes.First().Key;
                }
                else
                {
                    // Colors that differ between entities and links fall through to the same black
                    // reset used for a mixed selection.
                    alterarCor = false;
                    ucFormatarFonte.cppCorFonte.SelectedBrush = Brushes.Black;
                    alterarCor = true;
                }


                //Negrito
                IEnumerable<IGrouping<bool, EntidadeVisual>> negritoEntidades = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EtiquetaVisual.Negrito);
                // Bold is a yes/no key, so each side has zero, one or two groups; two groups mean
                // some items are bold and some are not.
                IEnumerable<IGrouping<bool, LigacaoVisual>> negritoLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.EtiquetaVisual.Negrito);
                // The button starts cleared and is lit only when every selected item, entities and
                // links alike, is bold. Any mix leaves it clear, since there is no separate mixed
                // state.
                ucFormatarFonte.btnNegrito.Background = System.Windows.Media.Brushes.Transparent;
                if (negritoEntidades.Count() == 1 && !negritoLigacoes.Any())
                {
                    if (negritoEntidades.First().Key)
                    {
                        ucFormatarFonte.btnNegrito.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (negritoLigacoes.Count() == 1 && !negritoEntidades.Any())
                {
                    if (negritoLigacoes.First().Key)
                    {
                        ucFormatarFonte.btnNegrito.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (negritoEntidades.Count() == 1 && negritoLigacoes.Count() == 1 && negritoEntidades.First().Key == negritoLigacoes.First().Key && negritoLigacoes.First().Key)
                {
                    // With one group on each side, both keys must be equal and true for the button
                    // to light; differing or false values leave it clear.
                    ucFormatarFonte.btnNegrito.Background = System.Windows.Media.Brushes.LightGray;
                }




                //Italico
                IEnumerable<IGrouping<bool, EntidadeVisual>> italicoEntidades = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EtiquetaVisual.Italico);
                // Italic follows the bold rule: the button is lit only when the whole selection is
                // italic.
                IEnumerable<IGrouping<bool, LigacaoVisual>> italicoLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.EtiquetaVisual.Italico);
                ucFormatarFonte.btnItalico.Background = System.Windows.Media.Brushes.Transparent;
                if (italicoEntidades.Count() == 1 && !italicoLigacoes.Any())
                {
                    if (italicoEntidades.First().Key)
                    {
                        ucFormatarFonte.btnItalico.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (italicoLigacoes.Count() == 1 && !italicoEntidades.Any())
                {
                    if (italicoLigacoes.First().Key)
                    {
                        ucFormatarFonte.btnItalico.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (italicoEntidades.Count() == 1 && italicoLigacoes.Count() == 1 && italicoEntidades.First().Key == italicoLigacoes.First().Key && italicoLigacoes.First().Key)
                {
                    ucFormatarFonte.btnItalico.Background = System.Windows.Media.Brushes.LightGray;
                }


                //Sublinhado
                IEnumerable<IGrouping<bool, EntidadeVisual>> sublinhadoEntidades = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EtiquetaVisual.Sublinhado);
                // Underline follows the same rule: lit only when every selected entity and link is
                // underlined.
                IEnumerable<IGrouping<bool, LigacaoVisual>> sublinhadoLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.EtiquetaVisual.Sublinhado);
                ucFormatarFonte.btnSublinhado.Background = System.Windows.Media.Brushes.Transparent;
                if (sublinhadoEntidades.Count() == 1 && !sublinhadoLigacoes.Any())
                {
                    if (sublinhadoEntidades.First().Key)
                    {
                        ucFormatarFonte.btnSublinhado.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (sublinhadoLigacoes.Count() == 1 && !sublinhadoEntidades.Any())
                {
                    if (sublinhadoLigacoes.First().Key)
                    {
                        ucFormatarFonte.btnSublinhado.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (sublinhadoEntidades.Count() == 1 && sublinhadoLigacoes.Count() == 1 && sublinhadoEntidades.First().Key == sublinhadoLigacoes.First().Key && sublinhadoLigacoes.First().Key)
                {
                    ucFormatarFonte.btnSublinhado.Background = System.Windows.Media.Brushes.LightGray;
                }


                //Tachado
                IEnumerable<IGrouping<bool, EntidadeVisual>> tachadoEntidades = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EtiquetaVisual.Tachado);
                // Strikethrough follows the same rule: lit only when every selected entity and
                // link is struck through.
                IEnumerable<IGrouping<bool, LigacaoVisual>> tachadoLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.EtiquetaVisual.Tachado);
                ucFormatarFonte.btnTachado.Background = System.Windows.Media.Brushes.Transparent;
                if (tachadoEntidades.Count() == 1 && !tachadoLigacoes.Any())
                {
                    if (tachadoEntidades.First().Key)
                    {
                        ucFormatarFonte.btnTachado.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (tachadoLigacoes.Count() == 1 && !tachadoEntidades.Any())
                {
                    if (tachadoLigacoes.First().Key)
                    {
                        ucFormatarFonte.btnTachado.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (tachadoEntidades.Count() == 1 && tachadoLigacoes.Count() == 1 && tachadoEntidades.First().Key == tachadoLigacoes.First().Key && tachadoLigacoes.First().Key)
                {
                    ucFormatarFonte.btnTachado.Background = System.Windows.Media.Brushes.LightGray;
                }


                //Alinhamento
                IEnumerable<IGrouping<Entities.Alinhamento, EntidadeVisual>> alinhamentoEntidades = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EtiquetaVisual.Alinhamento);
                IEnumerable<IGrouping<Entities.Alinhamento, LigacaoVisual>> alinhamentoLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.EtiquetaVisual.Alinhamento);
                // All three alignment buttons are cleared first, so at most one is lit afterwards
                // and a mixed selection lights none.
                ucFormatarFonte.btnEsquerda.Background = System.Windows.Media.Brushes.Transparent;
                ucFormatarFonte.btnCentralizado.Background = System.Windows.Media.Brushes.Transparent;
                ucFormatarFonte.btnDireita.Background = System.Windows.Media.Brushes.Transparent;
                if (alinhamentoEntidades.Count() == 1 && !alinhamentoLigacoes.Any())
                {
                    // Only Esquerda, Centralizado and Direita light a button; any other alignment
                    // value leaves all three clear.
                    if (alinhamentoEntidades.First().Key == Entities.Alinhamento.Esquerda)
                    {
                        ucFormatarFonte.btnEsquerda.Background = System.Windows.Media.Brushes.LightGray;
                    }
                    else if (alinhamentoEntidades.First().Key == Entities.Alinhamento.Centralizado)
                    {
                        ucFormatarFonte.btnCentralizado.Background = System.Windows.Media.Brushes.LightGray;
                    }
                    else if (alinhamentoEntidades.First().Key == Entities.Alinhamento.Direita)
                    {
                        ucFormatarFonte.btnDireita.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (alinhamentoLigacoes.Count() == 1 && !alinhamentoEntidades.Any())
                {
                    if (alinhamentoLigacoes.First().Key == Entities.Alinhamento.Esquerda)
                    {
                        ucFormatarFonte.btnEsquerda.Background = System.Windows.Media.Brushes.LightGray;
                    }
                    else if (alinhamentoLigacoes.First().Key == Entities.Alinhamento.Centralizado)
                    {
                        ucFormatarFonte.btnCentralizado.Background = System.Windows.Media.Brushes.LightGray;
                    }
                    else if (alinhamentoLigacoes.First().Key == Entities.Alinhamento.Direita)
                    {
                        ucFormatarFonte.btnDireita.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }
                else if (alinhamentoEntidades.Count() == 1 && alinhamentoLigacoes.Count() == 1 && alinhamentoEntidades.First().Key == alinhamentoLigacoes.First().Key)
                {
                    // Entities and links agree on one alignment here, so the link key alone
                    // decides which button lights.
                    if (alinhamentoLigacoes.First().Key == Entities.Alinhamento.Esquerda)
                    {
                        ucFormatarFonte.btnEsquerda.Background = System.Windows.Media.Brushes.LightGray;
                    }
                    else if (alinhamentoLigacoes.First().Key == Entities.Alinhamento.Centralizado)
                    {
                        ucFormatarFonte.btnCentralizado.Background = System.Windows.Media.Brushes.LightGray;
                    }
                    else if (alinhamentoLigacoes.First().Key == Entities.Alinhamento.Direita)
                    {
                        ucFormatarFonte.btnDireita.Background = System.Windows.Media.Brushes.LightGray;
                    }
                }



                /* != Destaques */
                //TipoEntidade
                IEnumerable<IGrouping<TipoEntidade, EntidadeVisual>> tipoEntidades = Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.TipoDeEntidade);
                // Entity type is read from entities only, and links play no part. The four type
                // buttons are cleared before one is lit.
                ucTipoEntidade.btnIcone.Background = System.Windows.Media.Brushes.Transparent;
                ucTipoEntidade.btnLinhaDeTema.Background = System.Windows.Media.Brushes.Transparent;
                ucTipoEntidade.btnForma.Background = System.Windows.Media.Brushes.Transparent;
                ucTipoEntidade.btnCaixaDeEvento.Background = System.Windows.Media.Brushes.Transparent;
                // Zero groups (no entity selected) and several types both go to the else branch.
                if (tipoEntidades.Count() == 1)
                {
                    switch (tipoEntidades.First().Key)
                    {
                        case TipoEntidade.Icone:
                            ucTipoEntidade.btnIcone.Background = System.Windows.Media.Brushes.LightGray;
                            break;
                        case TipoEntidade.LinhaDeTema:
                            ucTipoEntidade.btnLinhaDeTema.Background = System.Windows.Media.Brushes.LightGray;
                            break;
                        case TipoEntidade.CaixaDeEvento:
                            ucTipoEntidade.btnCaixaDeEvento.Background = System.Windows.Media.Brushes.LightGray;
                            break;
                        // The FormaGeometrica type lights btnForma. An unlisted type reaches
                        // default and leaves all four buttons clear.
                        case TipoEntidade.FormaGeometrica:
                            ucTipoEntidade.btnForma.Background = System.Windows.Media.Brushes.LightGray;
                            break;
                        default:
                            break;
                    }

                    // The type-dependent panels are switched to match that single type.
                    MostarOcultarBotoesFormatacaoTipoDeEntidade(tipoEntidades.First().Key);
                }
                else
                {
                    // For a mixed or empty entity selection, the panels fall back to those of
                    // Icone.
                    MostarOcultarBotoesFormatacaoTipoDeEntidade(TipoEntidade.Icone);
                }



                /* ABA DESTAQUE ENTIDADE" */
                //Formas de destaque
                IEnumerable<IGrouping<bool, EntidadeVisual>> destaqueEntidades = Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.Destacado);
                // Highlight state is read from entities only. A mix of highlighted and plain
                // entities blanks the highlight box.
                if (destaqueEntidades.Count() > 1) //Exibir em branco/vazio
                {
                    ucFormatarDestaqueEntidade.cbFormasDestaques.SelectedIndex = -1;
                }
                else if (destaqueEntidades.Count() == 1 && !destaqueEntidades.First().Key)  //Sem Destaque
                {
                    // When no selected entity is highlighted, the box is blanked too, the same
                    // display as a mixed selection.
                    ucFormatarDestaqueEntidade.cbFormasDestaques.SelectedIndex = -1;
                }
                else if (destaqueEntidades.Count() == 1 && destaqueEntidades.First().Key)
                {
                    // Highlight names are compared only when every selected entity is highlighted;
                    // several different names blank the box.
                    var formasDestaque = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.NomeDestaque);
                    if (formasDestaque.Count() > 1)
                    {
                        ucFormatarDestaqueEntidade.cbFormasDestaques.SelectedIndex = -1;
                    }
                    else if (formasDestaque.Count() == 1)
                    {
                        // Every "Destaque_" occurrence is removed from the stored name before it
                        // is compared with each item's destaque text. So "Destaque_Circulo"
                        // matches the item whose destaque prints as "Circulo", and a name with no
                        // matching item leaves the box empty.
                        ucFormatarDestaqueEntidade.cbFormasDestaques.SelectedItem = ucFormatarDestaqueEntidade.cbFormasDestaques.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque.ToString() == formasDestaque.First().Key.Replace("Destaque_", ""));
                    }

                    var corDestaque = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.CorDestaque);

                    // The highlight color picker is updated only for one shared non-null color;
                    // otherwise it keeps what it showed before.
                    if (corDestaque.Count() == 1 && corDestaque.First().Key != null)
                    {
                        ucFormatarDestaqueEntidade.cppCorDestaque.SelectedBrush = corDestaque.First().Key;
                    }

                }


                /* != ENTIDADE */
                //ABA “Entidades”
                _executarAcoes = false;

                //Sldr e qtd de Exibicao Entidade
                var proporcaoExibicao = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.ProporcaoImagemExibicao);
                // _executarAcoes was lowered just above and stays false through all the entity
                // sections, until the shape colors are done.
                if (proporcaoExibicao.Count() > 1)
                {
                    // The slider's ValueChanged handler is detached while the slider is zeroed and
                    // its text blanked, then reattached. SldTamanhoIconeEntidade_ValueChanged
                    // therefore does not run for these neutral values.
                    ucFormatarTamanhoIconeEntidade.sldTamanhoEntidade.ValueChanged -= SldTamanhoIconeEntidade_ValueChanged;
                    ucFormatarTamanhoIconeEntidade.sldTamanhoEntidade.Value = 0;
                    ucFormatarTamanhoIconeEntidade.txtTamanhoEntidade.Text = "";
                    ucFormatarTamanhoIconeEntidade.sldTamanhoEntidade.ValueChanged += SldTamanhoIconeEntidade_ValueChanged;
                }
                // This is a separate if, not an else, so with no entity selected neither branch
                // runs and the slider keeps its last value. The handler stays attached in this
                // branch, so a changed value can raise SldTamanhoIconeEntidade_ValueChanged while
                // _executarAcoes is false.
                if (proporcaoExibicao.Count() == 1)
                {
                    // Desabilita o disparo do Valor Alterado do Slider quando for apenas para marcar/desmarcar o slider durante a seleção das entidades
                    ucFormatarTamanhoIconeEntidade.sldTamanhoEntidade.Value = proporcaoExibicao.First().Key;
                }



                //MOSTRAR ETIQUETAS
                var exibicao = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.ExibirEtiqueta);
                // The label box is checked only when every selected entity shows its label. A mix,
                // or no entity at all, unchecks it.
                if (exibicao.Count() == 1)
                {
                    ucFormatarTamanhoIconeEntidade.cbMostrarEtiqueta.IsChecked = exibicao.First().Key;
                }
                else
                {
                    ucFormatarTamanhoIconeEntidade.cbMostrarEtiqueta.IsChecked = false;
                }


                /* PANEL  DE ICONES, ETC */
                //Estilo Icone
                var estilos = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EstiloDeIcone);
                if (estilos.Count() == 1)
                {
                    // The enum value is used directly as the item index, so the box's items must
                    // be listed in the order of the icon-style enum values.
                    ucFormatarTamanhoIconeEntidade.cbEstiloIcone.SelectedIndex = (int)estilos.First().Key;
                }
                else
                {
                    // Unlike the theme-line boxes below, this box is also cleared when no entity
                    // is selected, because zero groups land in this else.
                    ucFormatarTamanhoIconeEntidade.cbEstiloIcone.SelectedIndex = -1;
                }


                IEnumerable<IGrouping<Brush, EntidadeVisual>> cores = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.CorIcone);
                if (cores.Count() == 1 && cores.First().Key != null)
                {
                    // One shared non-null icon color is copied into both the monochrome and the
                    // outline pickers. A mix or a null color leaves both pickers as they were.
                    ucFormatarTamanhoIconeEntidade.cppCorMonocromatica.SelectedBrush = cores.First().Key;
                    ucFormatarTamanhoIconeEntidade.cppCorOutline.SelectedBrush = cores.First().Key;
                }








                /* == LINHAS DE TEMA == */
                //Estilo da linha
                var estilosLinhaDeTema = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EstiloLinhaDeTema);
                // From here on, the entity boxes follow one pattern: more than one group clears
                // the box, exactly one selects the matching item, and zero groups (no entities)
                // leave it untouched.
                if (estilosLinhaDeTema.Count() > 1)
                {
                    ucFormatarLinhaDeTema.cbEstiloDaLinha.cbEstilosLinha.SelectedIndex = -1;
                }
                if (estilosLinhaDeTema.Count() == 1)
                {
                    // The item is matched on its EstiloLinha value rather than by text.
                    ucFormatarLinhaDeTema.cbEstiloDaLinha.cbEstilosLinha.SelectedItem = ucFormatarLinhaDeTema.cbEstiloDaLinha.cbEstilosLinha.Items.OfType<EstiloDeLinha>().FirstOrDefault(ent => ent.EstiloLinha == estilosLinhaDeTema.First().Key);
                }


                //COR DO CONTORNO
                var cores2 = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.CorLinhaDeTema);
                // The theme-line color picker changes only for one shared non-null brush.
                if (cores2.Count() == 1 && cores2.First().Key != null)
                {
                    ucFormatarLinhaDeTema.cppCorLinha.SelectedBrush = cores2.First().Key;
                }

                // This is the start cap of the theme line; the end cap below maps the same way
                // onto the right-hand box.
                var formaInicio = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.FormaInicioLinhaDeTema);
                if (formaInicio.Count() > 1)
                {
                    ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.SelectedIndex = -1;
                }
                if (formaInicio.Count() == 1)
                {
                    // Termination shapes are shown through DestaquesCBB items: Nenhum maps to
                    // Nenhum, Triangulo to Triangulo, Círculo to Circulo, and any other value
                    // falls back to Nenhum.
                    switch (formaInicio.First().Key)
                    {
                        case FormaTerminacaoLinhaDeTema.Nenhum:
                            ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.SelectedItem = ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Nenhum);
                            break;
                        case FormaTerminacaoLinhaDeTema.Triangulo:
                            ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.SelectedItem = ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Triangulo);
                            break;

                        case FormaTerminacaoLinhaDeTema.Círculo:
                            ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.SelectedItem = ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Circulo);
                            break;
                        default:
                            ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.SelectedItem = ucFormatarLinhaDeTema.cbTipoTerminacaoEsquerda.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Nenhum);
                            break;
                    }

                }


                // This is the end cap, shown in cbTipoTerminacaoDireita with the same mapping as
                // the start cap.
                var formaFim = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.FormaFimLinhaDeTema);
                if (formaFim.Count() > 1)
                {
                    ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.SelectedIndex = -1;
                }

                if (formaFim.Count() == 1)
                {
                    switch (formaFim.First().Key)
                    {
                        case FormaTerminacaoLinhaDeTema.Nenhum:
                            ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.SelectedItem = ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Nenhum);
                            break;
                        case FormaTerminacaoLinhaDeTema.Triangulo:
                            ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.SelectedItem = ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Triangulo);
                            break;
                        case FormaTerminacaoLinhaDeTema.Círculo:
                            ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.SelectedItem = ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Circulo);
                            break;
                        default:
                            ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.SelectedItem = ucFormatarLinhaDeTema.cbTipoTerminacaoDireita.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Nenhum);
                            break;
                    }

                }



                var espessura = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EspessuraLinhaDeTema);
                if (espessura.Count() > 1)
                {
                    ucFormatarLinhaDeTema.cbEspessuraLinha.SelectedIndex = -1;
                }
                if (espessura.Count() == 1)
                {
                    // Thickness is matched by text, so a thickness of 2 selects the item whose
                    // content reads "2".
                    ucFormatarLinhaDeTema.cbEspessuraLinha.SelectedItem = ucFormatarLinhaDeTema.cbEspessuraLinha.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == espessura.First().Key.ToString());
                }

                var abrangencia = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.AbrangenciaDaLinhaDeTema);
                if (abrangencia.Count() > 1)
                {
                    ucFormatarLinhaDeTema.cbAbrangenciaLinha.SelectedIndex = -1;
                }
                if (abrangencia.Count() == 1)
                {
                    // As with the icon style, the scope enum value is used directly as the item
                    // index.
                    ucFormatarLinhaDeTema.cbAbrangenciaLinha.SelectedIndex = (int)abrangencia.First().Key;
                }
                /* FIM LINHA DE TEMA */



                /* == CAIXA DE EVENTO== */
                //Estilo da linha
                var estilosLinhaCaixaDeEvento = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EstiloLinhaCaixaDeEvento);
                // The event-box line style follows the theme-line pattern, on the entity's own
                // event-box properties.
                if (estilosLinhaCaixaDeEvento.Count() > 1)
                {
                    ucFormatarCaixaDeEvento.cbEstiloDaLinha.cbEstilosLinha.SelectedIndex = -1;
                }
                if (estilosLinhaCaixaDeEvento.Count() == 1)
                {
                    ucFormatarCaixaDeEvento.cbEstiloDaLinha.cbEstilosLinha.SelectedItem = ucFormatarCaixaDeEvento.cbEstiloDaLinha.cbEstilosLinha.Items.OfType<EstiloDeLinha>().FirstOrDefault(ent => ent.EstiloLinha == estilosLinhaCaixaDeEvento.First().Key);
                }

                //COR DO CONTORNO
                var cores6 = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.CorLinhaCaixaDeEvento);
                // The event-box outline color picker changes only for one shared non-null brush.
                if (cores6.Count() == 1 && cores6.First().Key != null)
                {
                    ucFormatarCaixaDeEvento.cppCorLinha.SelectedBrush = cores6.First().Key;
                }


                //COR DE FUNDO
                var cores7 = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.CorBackgroundCaixaDeEvento);
                // The event-box fill color follows the same single, non-null rule.
                if (cores7.Count() == 1 && cores7.First().Key != null)
                {
                    ucFormatarCaixaDeEvento.cppCorFundo.SelectedBrush = cores7.First().Key;
                }


                // The event-box line thickness is matched by item text, as for the theme line.
                var espessuraLinhaCaixaDeEvento = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EspessuraLinhaCaixaDeEvento);
                if (espessuraLinhaCaixaDeEvento.Count() > 1)
                {
                    ucFormatarCaixaDeEvento.cbEspessuraLinha.SelectedIndex = -1;
                }
                if (espessuraLinhaCaixaDeEvento.Count() == 1)
                {
                    ucFormatarCaixaDeEvento.cbEspessuraLinha.SelectedItem = ucFormatarCaixaDeEvento.cbEspessuraLinha.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == espessuraLinhaCaixaDeEvento.First().Key.ToString());
                }
                /* FIM CAIXA DE EVENTO */



                /* == FORMA GEOMETRICA == */
                var formaGeometria = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.FormaGeometrica);
                // Several shapes blank the box; with no entity selected the box keeps its previous
                // item.
                if (formaGeometria.Count() > 1)
                {
                    ucFormatarFormaGeometrica.cbFormasGeometricas.SelectedIndex = -1;
                }

                if (formaGeometria.Count() == 1)
                {
                    // Shapes reuse the DestaquesCBB item values. Quadrado shows as Nenhum,
                    // Circulo as Circulo, Triangulo as Triangulo, and anything else as Nenhum.
                    switch (formaGeometria.First().Key)
                    {
                        case FormaSimplificada.Quadrado:
                            ucFormatarFormaGeometrica.cbFormasGeometricas.SelectedItem = ucFormatarFormaGeometrica.cbFormasGeometricas.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Nenhum);
                            break;
                        case FormaSimplificada.Circulo:
                            ucFormatarFormaGeometrica.cbFormasGeometricas.SelectedItem = ucFormatarFormaGeometrica.cbFormasGeometricas.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Circulo);
                            break;
                        case FormaSimplificada.Triangulo:
                            ucFormatarFormaGeometrica.cbFormasGeometricas.SelectedItem = ucFormatarFormaGeometrica.cbFormasGeometricas.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Triangulo);
                            break;
                        default:
                            ucFormatarFormaGeometrica.cbFormasGeometricas.SelectedItem = ucFormatarFormaGeometrica.cbFormasGeometricas.Items.OfType<DestaquesCBB>().FirstOrDefault(ent => ent.destaque == DestaquesPadrao.Nenhum);
                            break;
                    }
                }


                // The shape's line thickness is matched by item text, with the same
                // several/one/none rule.
                var espessuraFormaGeometrica = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.EspessuraLinhaFormaGeometrica);
                if (espessuraFormaGeometrica.Count() > 1)
                {
                    ucFormatarFormaGeometrica.cbEspessuraLinha.SelectedIndex = -1;
                }
                if (espessuraFormaGeometrica.Count() == 1)
                {
                    ucFormatarFormaGeometrica.cbEspessuraLinha.SelectedItem = ucFormatarFormaGeometrica.cbEspessuraLinha.Items.OfType<ComboBoxItem>().FirstOrDefault(ent => ent.Content.ToString() == espessuraFormaGeometrica.First().Key.ToString());
                }



                //COR DO CONTORNO
                var cores4 = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.CorContornoFormaGeometrica);
                // The shape's border color changes only for one shared non-null brush.
                if (cores4.Count() == 1 && cores4.First().Key != null)
                {
                    ucFormatarFormaGeometrica.cppCorContorno.SelectedBrush = cores4.First().Key;
                }

                //COR DO CENTRO
                var cores5 = this.Board.GetEntidadesVisuaisSelecionadas().GroupBy(ent => ent.CorCentroFormaGeometrica);
                // The shape's center color changes only for one shared non-null brush.
                if (cores5.Count() == 1 && cores5.First().Key != null)
                {
                    ucFormatarFormaGeometrica.cppCorCentro.SelectedBrush = cores5.First().Key;
                }


                // This is reached only on the normal path. An exception thrown earlier leaves
                // _executarAcoes false, because the finally block resets only
                // AlterandoSelecaoBoard. The link sections below run with the flag true again.
                _executarAcoes = true;
                /* FORMA GEOMETRICA */

                /* FIM ENTIDADE */





                /* != LIGAÇÃO */
                //ABA “Ligações”"
                /* == GRUPO LINHA ESTILO DIRECAO == */

                //Estilo da linha
                var estiliDaLinhaLigacao = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(lig => lig.Ligacao.EstiloDaLinha);
                // The link sections read each selected link's Ligacao object and follow the same
                // pattern: several groups clear the control, one selects the match, and none
                // leaves it alone.
                if (estiliDaLinhaLigacao.Count() > 1)
                {
                    ucFormatarLigacaoEstiloDirecao.cbEstiloDaLinha.cbEstilosLinha.SelectedIndex = -1;
                }
                if (estiliDaLinhaLigacao.Count() == 1)
                {
                    // The link style item is matched on its EstiloLinha value, as with the entity
                    // line-style boxes.
                    ucFormatarLigacaoEstiloDirecao.cbEstiloDaLinha.cbEstilosLinha.SelectedItem = ucFormatarLigacaoEstiloDirecao.cbEstiloDaLinha.cbEstilosLinha.Items.OfType<EstiloDeLinha>().FirstOrDefault(ent => ent.EstiloLinha == estiliDaLinhaLigacao.First().Key);
                }



                var direcaoDaLigacao = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(lig => lig.Ligacao.Direcao);
                if (direcaoDaLigacao.Count() > 1)
                {
                    ucFormatarLigacaoEstiloDirecao.cbDirecao.SelectedIndex = -1;
                }
                if (direcaoDaLigacao.Count() == 1)
                {
                    // The direction key is compared with each item's Tag text, and the first item
                    // that matches is selected.
                    ucFormatarLigacaoEstiloDirecao.cbDirecao.SelectedItem = ucFormatarLigacaoEstiloDirecao.cbDirecao.Items.OfType<ComboBoxItem>().FirstOrDefault(dir => dir.Tag.ToString() == direcaoDaLigacao.First().Key);
                }



                var espessura2 = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(lig => lig.Ligacao.Espessura);
                if (espessura2.Count() > 1)
                {
                    // This is the same detach, zero, blank and reattach sequence as the icon-size
                    // slider, here around SldEspessuraLigacao_ValueChanged.
                    ucFormatarLigacao.sldEspessuraLigacao.ValueChanged -= SldEspessuraLigacao_ValueChanged;
                    ucFormatarLigacao.sldEspessuraLigacao.Value = 0;
                    ucFormatarLigacao.txtEspessuraLigacao.Text = "";
                    ucFormatarLigacao.sldEspessuraLigacao.ValueChanged += SldEspessuraLigacao_ValueChanged;
                }
                if (espessura2.Count() == 1)
                {
                    // The handler stays attached in this branch, so a changed thickness can raise
                    // SldEspessuraLigacao_ValueChanged.
                    ucFormatarLigacao.sldEspessuraLigacao.Value = espessura2.First().Key;
                }


                //MOSTRAR ETIQUETAS
                var exibicaoLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(ent => ent.ExibirEtiqueta);
                // The link label box is checked only when every selected link shows its label. A
                // mix, or no selected link, unchecks it.
                if (exibicaoLigacoes.Count() == 1)
                {
                    ucFormatarLigacao.cbMostrarEtiqueta.IsChecked = exibicaoLigacoes.First().Key;
                }
                else
                {
                    ucFormatarLigacao.cbMostrarEtiqueta.IsChecked = false;
                }

                //COR DA LINHA
                var cores8 = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(lig => lig.Ligacao.Cor);
                // The line color picker changes only when all selected links share one non-null
                // brush.
                if (cores8.Count() == 1 && cores8.First().Key != null)
                {
                    ucFormatarLigacao.cppCorLinha.SelectedBrush = cores8.First().Key;
                }



                //COR DA LINHA DA SETA
                var cores9 = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(lig => lig.Ligacao.CorContornoSetas);
                // The arrow outline color picker changes only for one shared non-null brush.
                if (cores9.Count() == 1 && cores9.First().Key != null)
                {
                    ucFormatarLigacao.cppCorLinhaSeta.SelectedBrush = cores9.First().Key;
                }


                //COR DO INTERIOR DA SETA
                var cores10 = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(lig => lig.Ligacao.CorPreenchimentoSetas);
                // The arrow fill color picker changes only for one shared non-null brush.
                if (cores10.Count() == 1 && cores10.First().Key != null)
                {
                    ucFormatarLigacao.cppCorPreenchimentoSeta.SelectedBrush = cores10.First().Key;
                }



                var distanciaEntreAsEntidades = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(lig => lig.DistanciaDasEntidades);
                if (distanciaEntreAsEntidades.Count() > 1)
                {
                    // Mixed distances show the text "25" rather than a blank. With no selected
                    // link, the text is left unchanged.
                    ucFormatarLigacaoDistancias.txtDistanciaEntidades.Text = "25";
                }
                if (distanciaEntreAsEntidades.Count() == 1)
                {
                    ucFormatarLigacaoDistancias.txtDistanciaEntidades.Text = distanciaEntreAsEntidades.First().Key.ToString();
                }

                // The distance between lines follows the same rule, showing "25" for a mix.
                var distanciaEntreAsLigacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).GroupBy(lig => lig.DistanciaEntreAsLinhas);
                if (distanciaEntreAsLigacoes.Count() > 1)
                {
                    ucFormatarLigacaoDistancias.txtDistanciaLigacoes.Text = "25";
                }
                if (distanciaEntreAsLigacoes.Count() == 1)
                {
                    ucFormatarLigacaoDistancias.txtDistanciaLigacoes.Text = distanciaEntreAsLigacoes.First().Key.ToString();
                }





                /// == FIM LIGAÇÃO == 





                int qdade_entidades = this.Board.GetEntidadesVisuaisSelecionadas().Count;
                // The counts are read again here to build the status line.
                int qdade_ligacoes = this.Board.GetLigacoesVisuaisSelecionadas(true).Count;

                if (qdade_entidades > 0 || qdade_ligacoes > 0)
                {
                    // For 3 entities and 1 link, the text becomes Label("Selecao_atual_DP") + " 3
                    // " + Label("entidades_min") + " " + Label("e_MIN") + " 1 " +
                    // Label("ligacao_MIN"). Singular or plural labels are chosen from each count,
                    // and the joining label is added only when both kinds are present.
                    string selecao = Languages.Lang.Label("Selecao_atual_DP");
                    if (qdade_entidades == 1)
                    {
                        selecao += " " + qdade_entidades.ToString() + " " + Languages.Lang.Label("entidade_MIN");
                    }
                    else if (qdade_entidades > 1)
                    {
                        selecao += " " + qdade_entidades.ToString() + " " + Languages.Lang.Label("entidades_min");
                    }
                    if (qdade_ligacoes == 1)
                    {
                        // The joining label goes before the link part only when an entity part was
                        // already written.
                        if (qdade_entidades > 0)
                            selecao += " " + Languages.Lang.Label("e_MIN");
                        selecao += " " + qdade_ligacoes.ToString() + " " + Languages.Lang.Label("ligacao_MIN");
                    }
                    else if (qdade_ligacoes > 1)
                    {
                        if (qdade_entidades > 0)
                            selecao += " " + Languages.Lang.Label("e_MIN");
                        selecao += " " + qdade_ligacoes.ToString() + " " + Languages.Lang.Label("ligacoes_min");
                    }
                    lblStatus.Content = selecao;
                }
                else
                {
                    lblStatus.Content = "";
                }

                // This runs only when the properties box currently hosts the similar-items search
                // panel.
                if (gbPropriedades.Content != null && gbPropriedades.Content is SBBuscarSemelhantesBasesIntegradas)
                {
                    SBBuscarSemelhantesBasesIntegradas buscarSemelhantes = (SBBuscarSemelhantesBasesIntegradas)gbPropriedades.Content;
                    // The panel reloads its attributes, and clearing the grid's source drops the
                    // results it showed before.
                    buscarSemelhantes.CarregarAtributos();
                    buscarSemelhantes.dgResultados.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This runs on the early return, the normal end and exceptions alike, so the flag
                // never stays raised.
                AlterandoSelecaoBoard = false;
            }
        }

         
        #endregion
    }
}
