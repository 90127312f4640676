/*
 * Applies label text formatting (italic, underline, strikethrough and alignment) to the selected
 * entities and links of the board, and loads, saves and checks in the board through the database.
 * Every formatting handler follows the same order: read the selection, return on an empty one,
 * record an undo action unless AlterandoSelecaoBoard is set, change each label, re-format and
 * redraw it, update the font toolbar buttons, and set Board.Editado. The database handlers share
 * ArquivoCaseboardBoard, the record of the board currently open from the database. When it is
 * null, saving inserts a new record; otherwise saving updates it. Board content travels as JSON
 * from Serializador, ciphered with Crypto4sec and stored as UTF-8 bytes in ArquivoBinario, and
 * opening reverses those steps.
 */
using Syncfusion.Windows.Tools.Controls;

using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json.Linq;
using System.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Toggles italic on the labels of all selected entities and links, setting every one of
        /// them to the same new value.
        /// </summary>
        private void btnEtiquetaItalico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Entities and links are read separately because they are changed and redrawn in
                // different ways below.
                List<EntidadeVisual> entidadesVisuais = this.Board.GetEntidadesVisuaisSelecionadas();
                List<LigacaoVisual> ligacoesVisuais = this.Board.GetLigacoesVisuaisSelecionadas(true);

                // With nothing selected the handler stops before recording an undo action or
                // marking the board as edited.
                if (!entidadesVisuais.Any() && !ligacoesVisuais.Any())
                {
                    return;
                }

                // The new value is the inverse of the first selected entity's label, or of the
                // first link's when no entity is selected, so a mixed selection becomes uniform:
                // with entity A italic and entity B not, A is first, italico becomes false and
                // both end up non-italic.
                bool italico = true;
                if (entidadesVisuais.Any())
                    italico = !entidadesVisuais.First().EtiquetaVisual.Italico;
                else if (ligacoesVisuais.Any())
                    italico = !ligacoesVisuais.First().EtiquetaVisual.Italico;

                //Colocar na pilha de backup para o desfazer/refazer
                if (!AlterandoSelecaoBoard)
                    this.Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, ligacoesVisuais, AtributoVisual.ItalicoTextoEtiqueta);

                // The undo action is recorded above before this loop, so it receives the selection
                // while the labels still hold their old values.
                foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
                {
                    //Aplica o italico
                    entidadeVisual.EtiquetaVisual.Italico = italico;

                    //Destaca o texto
                    entidadeVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    entidadeVisual.IniciarVisual();
                    // Entities call IniciarVisual before Desenhar so the redraw starts from a
                    // rebuilt visual after FormatarTexto has changed the label text.
                    entidadeVisual.Desenhar(-1, -1);
                }

                // Links only need FormatarTexto followed by Desenhar(false); they have no
                // IniciarVisual step here.
                foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
                {
                    //Aplica o italico
                    ligacaoVisual.EtiquetaVisual.Italico = italico;

                    //Destaca o texto
                    ligacaoVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    ligacaoVisual.Desenhar(false);
                }

                // The toolbar button mirrors the value just applied: light gray when italic is now
                // on, transparent when it is off.
                ucFormatarFonte.btnItalico.Background = italico ? Brushes.LightGray : Brushes.Transparent;

                // Marking the board as edited is what makes btnAbrirDoBanco ask whether to save
                // before replacing the board.
                Board.Editado = true;
            }
            catch (Exception ex)
            {
                // Any exception from the board or label calls is shown as an error message instead
                // of leaving the handler, so labels changed before the failure keep their new
                // state.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Toggles underline on all selected labels; underline and strikethrough are kept mutually
        /// exclusive, so turning either one on or off always clears the other.
        /// </summary>
        private void btnEtiquetaSublinhado_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> entidadesVisuais = this.Board.GetEntidadesVisuaisSelecionadas();
                List<LigacaoVisual> ligacoesVisuais = this.Board.GetLigacoesVisuaisSelecionadas(true);

                if (!entidadesVisuais.Any() && !ligacoesVisuais.Any())
                {
                    return;
                }

                // The toggle looks only at Sublinhado, so a first label that is struck through but
                // not underlined gives sublinhado = true, and it ends up underlined with the
                // strikethrough removed.
                bool sublinhado = true;
                if (entidadesVisuais.Any())
                    sublinhado = !entidadesVisuais.First().EtiquetaVisual.Sublinhado;
                else if (ligacoesVisuais.Any())
                    sublinhado = !ligacoesVisuais.First().EtiquetaVisual.Sublinhado;

                //Colocar na pilha de backup para o desfazer/refazer
                if (!AlterandoSelecaoBoard)
                    this.Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, ligacoesVisuais, AtributoVisual.SublinhadoTextoEtiqueta);

                // Strikethrough is cleared first on every label, whatever the new underline value,
                // before FormatarTexto rebuilds the text.
                foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
                {
                    //Caso esteja tachado primeiro retira o tachado
                    entidadeVisual.EtiquetaVisual.Tachado = false;

                    //Aplica o sublinhado
                    entidadeVisual.EtiquetaVisual.Sublinhado = sublinhado;

                    //Destaca o texto
                    entidadeVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar(-1, -1);
                }

                foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
                {
                    //Caso esteja tachado primeiro retira o tachado
                    ligacaoVisual.EtiquetaVisual.Tachado = false;

                    //Aplica o sublinhado
                    ligacaoVisual.EtiquetaVisual.Sublinhado = sublinhado;

                    //Destaca o texto
                    ligacaoVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    ligacaoVisual.Desenhar(false);
                }

                // The strikethrough button is always reset because no label in the selection can
                // still be struck through after this handler.
                ucFormatarFonte.btnSublinhado.Background = sublinhado ? Brushes.LightGray : Brushes.Transparent;
                ucFormatarFonte.btnTachado.Background = Brushes.Transparent;

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirror of the underline handler: toggles strikethrough on all selected labels and always
        /// clears underline.
        /// </summary>
        private void btnEtiquetaTachado_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> entidadesVisuais = this.Board.GetEntidadesVisuaisSelecionadas();
                List<LigacaoVisual> ligacoesVisuais = this.Board.GetLigacoesVisuaisSelecionadas(true);

                if (!entidadesVisuais.Any() && !ligacoesVisuais.Any())
                {
                    return;
                }

                // The toggle reads only Tachado of the first entity, or of the first link when no
                // entity is selected; an underlined first label without strikethrough gives
                // tachado = true.
                bool tachado = true;
                if (entidadesVisuais.Any())
                    tachado = !entidadesVisuais.First().EtiquetaVisual.Tachado;
                else if (ligacoesVisuais.Any())
                    tachado = !ligacoesVisuais.First().EtiquetaVisual.Tachado;

                //Colocar na pilha de backup para o desfazer/refazer
                if (!AlterandoSelecaoBoard)
                    this.Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, ligacoesVisuais, AtributoVisual.TachadoTextoEtiqueta);

                // Underline is cleared on each label before the strikethrough is set, keeping the
                // two styles exclusive.
                foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
                {
                    //Caso esteja sublinhado primeiro retira o sublinhando
                    entidadeVisual.EtiquetaVisual.Sublinhado = false;

                    //Aplica o tachado
                    entidadeVisual.EtiquetaVisual.Tachado = tachado;

                    //Destaca o texto
                    entidadeVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar(-1, -1);
                }

                foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
                {
                    //Caso esteja sublinhado primeiro retira o sublinhando
                    ligacaoVisual.EtiquetaVisual.Sublinhado = false;

                    //Aplica o tachado
                    ligacaoVisual.EtiquetaVisual.Tachado = tachado;

                    //Destaca o texto
                    ligacaoVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    ligacaoVisual.Desenhar(false);
                }

                // The underline button is always reset since the loops above cleared underline on
                // every selected label.
                ucFormatarFonte.btnTachado.Background = tachado ? Brushes.LightGray : Brushes.Transparent;
                ucFormatarFonte.btnSublinhado.Background = Brushes.Transparent;

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets left alignment on all selected labels; unlike the style toggles it applies a fixed
        /// value, so running it twice gives the same result.
        /// </summary>
        private void btnEtiquetaAlinharEsquerda_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> entidadesVisuais = this.Board.GetEntidadesVisuaisSelecionadas();
                List<LigacaoVisual> ligacoesVisuais = this.Board.GetLigacoesVisuaisSelecionadas(true);

                // An empty selection returns before anything is recorded or redrawn.
                if (!entidadesVisuais.Any() && !ligacoesVisuais.Any())
                {
                    return;
                }

                //Colocar na pilha de backup para o desfazer/refazer
                if (!AlterandoSelecaoBoard)
                    this.Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, ligacoesVisuais, AtributoVisual.AlinhamentoEsquedaTextoEtiqueta);

                // Entities of type EtiquetaEntreEntidades are re-formatted through the overload
                // that passes back their current main, upper and lower texts together with true
                // and the entity type; all other entities and all links use the parameterless
                // FormatarTexto.
                foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
                {
                    //Aplica o alinhamento
                    entidadeVisual.EtiquetaVisual.Alinhamento = Alinhamento.Esquerda;

                    //Destaca o texto
                    if (entidadeVisual.TipoDeEntidade != TipoEntidade.EtiquetaEntreEntidades)
                        entidadeVisual.EtiquetaVisual.FormatarTexto();
                    else
                        entidadeVisual.EtiquetaVisual.FormatarTexto(entidadeVisual.EtiquetaVisual.TextoFormatado.Text,true, entidadeVisual.TipoDeEntidade, entidadeVisual.EtiquetaVisual.TextoFormatadoSuperior.Text, entidadeVisual.EtiquetaVisual.TextoFormatadoInferior.Text);

                    //Reinicia o visual.
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar(-1, -1);
                }

                // Links get the same alignment but are always re-formatted with the parameterless
                // overload.
                foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
                {
                    //Aplica o alinhamento
                    ligacaoVisual.EtiquetaVisual.Alinhamento = Alinhamento.Esquerda;

                    //Destaca o texto
                    ligacaoVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    ligacaoVisual.Desenhar(false);
                }

                // Exactly one of the three alignment buttons is highlighted, here the left one.
                ucFormatarFonte.btnEsquerda.Background = Brushes.LightGray;
                ucFormatarFonte.btnCentralizado.Background = Brushes.Transparent;
                ucFormatarFonte.btnDireita.Background = Brushes.Transparent;

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same steps as the left alignment handler, applying Alinhamento.Centralizado and
        /// highlighting only the center button.
        /// </summary>
        private void btnEtiquetaAlinharCentro_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> entidadesVisuais = this.Board.GetEntidadesVisuaisSelecionadas();
                List<LigacaoVisual> ligacoesVisuais = this.Board.GetLigacoesVisuaisSelecionadas(true);

                if (!entidadesVisuais.Any() && !ligacoesVisuais.Any())
                {
                    return;
                }

                //Colocar na pilha de backup para o desfazer/refazer
                if (!AlterandoSelecaoBoard)
                    this.Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, ligacoesVisuais, AtributoVisual.AlinhamentoCentroTextoEtiqueta);

                foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
                {
                    //Aplica o alinhamento
                    entidadeVisual.EtiquetaVisual.Alinhamento = Alinhamento.Centralizado;

                    //Destaca o texto
                    if (entidadeVisual.TipoDeEntidade != TipoEntidade.EtiquetaEntreEntidades)
                        entidadeVisual.EtiquetaVisual.FormatarTexto();
                    else
                        entidadeVisual.EtiquetaVisual.FormatarTexto(entidadeVisual.EtiquetaVisual.TextoFormatado.Text,true, entidadeVisual.TipoDeEntidade, entidadeVisual.EtiquetaVisual.TextoFormatadoSuperior.Text, entidadeVisual.EtiquetaVisual.TextoFormatadoInferior.Text);

                    //Reinicia o visual.
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar(-1, -1);
                }

                foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
                {
                    //Aplica o alinhamento
                    ligacaoVisual.EtiquetaVisual.Alinhamento = Alinhamento.Centralizado;

                    //Destaca o texto
                    ligacaoVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    ligacaoVisual.Desenhar(false);
                }

                ucFormatarFonte.btnEsquerda.Background = Brushes.Transparent;
                ucFormatarFonte.btnCentralizado.Background = Brushes.LightGray;
                ucFormatarFonte.btnDireita.Background = Brushes.Transparent;

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same steps as the left alignment handler, applying Alinhamento.Direita and highlighting
        /// only the right button.
        /// </summary>
        private void btnEtiquetaAlinharDireita_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> entidadesVisuais = this.Board.GetEntidadesVisuaisSelecionadas();
                List<LigacaoVisual> ligacoesVisuais = this.Board.GetLigacoesVisuaisSelecionadas(true);

                if (!entidadesVisuais.Any() && !ligacoesVisuais.Any())
                {
                    return;
                }

                //Colocar na pilha de backup para o desfazer/refazer
                if (!AlterandoSelecaoBoard)
                    this.Board.DesfazerRefazer.AddAcaoVisual(entidadesVisuais, ligacoesVisuais, AtributoVisual.AlinhamentoDireitaTextoEtiqueta);

                foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
                {
                    //Aplica o alinhamento
                    entidadeVisual.EtiquetaVisual.Alinhamento = Alinhamento.Direita;

                    //Destaca o texto
                    if (entidadeVisual.TipoDeEntidade != TipoEntidade.EtiquetaEntreEntidades)
                        entidadeVisual.EtiquetaVisual.FormatarTexto();
                    else
                        entidadeVisual.EtiquetaVisual.FormatarTexto(entidadeVisual.EtiquetaVisual.TextoFormatado.Text,true, entidadeVisual.TipoDeEntidade, entidadeVisual.EtiquetaVisual.TextoFormatadoSuperior.Text, entidadeVisual.EtiquetaVisual.TextoFormatadoInferior.Text);

                    //Reinicia o visual.
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar(-1, -1);
                }

                foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
                {
                    //Aplica o alinhamento
                    ligacaoVisual.EtiquetaVisual.Alinhamento = Alinhamento.Direita;

                    //Destaca o texto
                    ligacaoVisual.EtiquetaVisual.FormatarTexto();

                    //Reinicia o visual.
                    ligacaoVisual.Desenhar(false);
                }

                ucFormatarFonte.btnEsquerda.Background = Brushes.Transparent;
                ucFormatarFonte.btnCentralizado.Background = Brushes.Transparent;
                ucFormatarFonte.btnDireita.Background = Brushes.LightGray;

                Board.Editado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Replaces the current board with one chosen from the database, first offering to save
        /// unsaved changes.
        /// </summary>
        private void btnAbrirDoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Nothing happens for a user who is not logged in, since both loading and saving
                // go through the database.
                if (!App.VerificaSeUsuarioEstaLogado()) return;

                //Caso tenha alterado o arquivo e queira sair antes precisa perguntar se quer salvar
                if (!string.IsNullOrEmpty(Board.Path) || ArquivoCaseboardBoard != null || Board.Editado)
                {
                    // The save prompt appears only when Board.Editado is set; an unedited board is
                    // replaced without asking.
                    if (Board.Editado)
                    {
                        MessageBoxResult resultado = CbMessageBox.Show(Lang.Message("Deseja_salvar_suas_alteracoes_neste_arquivo"), Lang.Label("Salvar_alteracoes"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                        // Cancel leaves the current board untouched; answering no goes on to the
                        // file explorer without saving.
                        if (resultado == MessageBoxResult.Cancel)
                            return;

                        if (resultado == MessageBoxResult.Yes)
                        {
                            // On yes, a board with a local Path is saved through SalvarArquivo;
                            // otherwise it is saved to the database, either updating the open
                            // record or, when ArquivoCaseboardBoard is null, asking for a new one.
                            // A failed or cancelled save stops the open.
                            if (!string.IsNullOrEmpty(Board.Path) && Board.Editado)
                            {
                                if (SalvarArquivo() == false)
                                    return;
                            }
                            else if (ArquivoCaseboardBoard != null && Board.Editado)
                            {
                                if (SalvarNoBanco() == false)
                                    return;
                            }
                            else
                            {
                                if (Board.Editado)
                                {
                                    if (SalvarNoBanco() == false)
                                        return;
                                }
                            }
                        }
                    }
                }

                // ExploradorCaseboard is the selection dialog; only a true result from ShowDialog
                // loads anything.
                ExploradorCaseboard explorarArquivo = new ExploradorCaseboard(Ferramenta.AnaliseDeVinculos, true, true)
                    {TituloJanela = Lang.Label("Abrir"), Owner = this};

                bool? resultadoExploradorArquivo = explorarArquivo.ShowDialog();
                if (resultadoExploradorArquivo == true)
                {
                    // The stored bytes are read as UTF-8, deciphered and parsed before ZerarBoard
                    // runs, so a file that fails to decipher or parse throws while the current
                    // board is still intact.
                    JObject conteudoBoard = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(explorarArquivo.ArquivoSelecionado.ArquivoBinario), "<CHAVE_CRIPTOGRAFIA_BOARD>"));
                    // The board is emptied before deserializing so the loaded items do not mix
                    // with the previous ones.
                    this.Board.ZerarBoard();
                    // The properties sidebar is closed when its column is open, i.e. has a width
                    // above zero, before the new content arrives.
                    if (colunaPropriedades.Width.Value > 0d)
                    {
                        FecharSideBar();
                    }
                    // Serializador.DesserializarBoard fills the emptied board from the parsed
                    // JSON, and ColecaoDeItensAlterada then runs on the new items.
                    Serializador.DesserializarBoard(this.Board, conteudoBoard);

                    ColecaoDeItensAlterada();

                    // Clearing Path and storing the selected record ties the board to the
                    // database, so the next SalvarNoBanco updates this record instead of inserting
                    // one; Editado is reset last because loading itself is not an edit.
                    Board.Path = string.Empty;
                    ArquivoCaseboardBoard = explorarArquivo.ArquivoSelecionado;
                    Board.IdBanco = ArquivoCaseboardBoard.ID;
                    Board.Nome = explorarArquivo.NomeArquivo;
                    Board.Editado = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Saves to the database; errors are shown as a message and the returned bool is not used.
        /// </summary>
        private void btnSalvarNoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                SalvarNoBanco();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Save-as falls back to SalvarNoBanco when no database record is open, because
        /// SalvarComoNoBanco reads the name of the current record.
        /// </summary>
        private void btnSalvarNoBancoComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ArquivoCaseboardBoard == null)
                    SalvarNoBanco();
                else
                    SalvarComoNoBanco();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Saves the board to the database and returns false when the user is not logged in or
        /// cancels the dialog; otherwise returns true.
        /// </summary>
        public bool SalvarNoBanco()
        {
            if (!App.VerificaSeUsuarioEstaLogado()) return false;
            // Without an open record the user picks a name, folder, visibility and segmentations
            // in the explorer, and a new record is inserted.
            if (ArquivoCaseboardBoard == null)
            {
                ExploradorCaseboard explorarArquivo = new ExploradorCaseboard(Ferramenta.AnaliseDeVinculos, false, false)
                    {TituloJanela = Lang.Label("Salvar"), Owner = this};
                bool? resultadoExploradorArquivo = explorarArquivo.ShowDialog();

                if (resultadoExploradorArquivo == true)
                {
                    // An accepted dialog with an empty name skips the insert and leaves
                    // Board.Editado as it was, and the method still returns true.
                    if (!string.IsNullOrEmpty(explorarArquivo.NomeArquivo))
                    {
                        // The new record takes its creation user and login from App.UsuarioLogado
                        // and its creation date from the local clock.
                        ArquivoCaseboardBoard = new ArquivoCaseboard
                        {
                            NomeArquivo = explorarArquivo.NomeArquivo,
                            Publico = explorarArquivo.Publico,
                            Editavel = explorarArquivo.Editavel,
                            IDPasta = explorarArquivo.IDPastaSelecionada,
                            IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                            NomeUsuarioCriacao = App.UsuarioLogado.Login,
                            DataCriacao = DateTime.Now,
                            SegementacoesArquivo = explorarArquivo.SegmentacoesArquivo,
                        };

                        // The board is serialized to JSON, ciphered with Crypto4sec, and the
                        // result is stored as UTF-8 bytes; btnAbrirDoBanco reverses these steps in
                        // the opposite order.
                        var jsonBoard = Serializador.SerializarBoard(Board).ToString();
                        var arquivoEncriptado = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(jsonBoard, "<CHAVE_CRIPTOGRAFIA_BOARD>"));
                        ArquivoCaseboardBoard.ArquivoBinario = arquivoEncriptado;

                        // InserirBoard returns the new record ID, which is kept on
                        // ArquivoCaseboardBoard so later saves take the update branch.
                        ArquivoCaseboardBoard.ID = BoardBO.InserirBoard(ArquivoCaseboardBoard, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                        // Segmentations are inserted after the ID is assigned, so the record
                        // passed here already carries it, and they use the ConexaoServidorAnalise
                        // connection instead of Conexao.
                        ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoCaseboardBoard, Ferramenta.AnaliseDeVinculos, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                        // Clearing Path makes the database the board's current target, so the save
                        // prompt in btnAbrirDoBanco goes to SalvarNoBanco next time.
                        Board.Nome = ArquivoCaseboardBoard.NomeArquivo;
                        Board.Path = string.Empty;
                        Board.Editado = false;
                    }
                }
                else
                    return false;
            }
            else
            {
                // Updating an open record only stamps the change date and user, replaces the
                // ciphered content and calls AlterarBoard; name, folder and visibility stay as
                // they were.
                ArquivoCaseboardBoard.DataUltimaAlteracao = DateTime.Now;
                ArquivoCaseboardBoard.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
                ArquivoCaseboardBoard.NomeUsuarioAlteracao = App.UsuarioLogado.Login;
                var jsonBoard = Serializador.SerializarBoard(Board).ToString();
                var arquivoEncriptado = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(jsonBoard, "<CHAVE_CRIPTOGRAFIA_BOARD>"));
                ArquivoCaseboardBoard.ArquivoBinario = arquivoEncriptado;

                BoardBO.AlterarBoard(ArquivoCaseboardBoard, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                Board.Editado = false;
            }

            // Reached after an update, an insert, or an accepted dialog with an empty name.
            return true;
        }

        /// <summary>
        /// Saves a copy of the open database board under a new record, leaving the previous record
        /// as it was; ArquivoCaseboardBoard must be non-null, as btnSalvarNoBancoComo ensures.
        /// </summary>
        public bool SalvarComoNoBanco()
        {
            if (!App.VerificaSeUsuarioEstaLogado()) return false;
            //Verificar se a pesquisa tem pelo menos 1 elemento visual na board
            if (Board.GetEntidadesVisuais().Count == 0)
            {
                // A board with no entities is refused with a message and false, before the dialog
                // opens.
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_salvar_uma_pesquisa_vazia"),
                    Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                return false;
            }

            ExploradorCaseboard explorarArquivo = new ExploradorCaseboard(Ferramenta.AnaliseDeVinculos, false, false)
                {TituloJanela = Lang.Label("Salvar"), Owner = this};
            // The dialog starts with the current record's name, which the user can change.
            explorarArquivo.txtNomeArquivo.Text = ArquivoCaseboardBoard.NomeArquivo;
            bool? resultadoExploradorArquivo = explorarArquivo.ShowDialog();

            if (resultadoExploradorArquivo == true)
            {
                if (!string.IsNullOrEmpty(explorarArquivo.NomeArquivo))
                {
                    // Visibility is copied from the current record before it is replaced, because
                    // the new record is built from the dialog for everything else.
                    bool publico = ArquivoCaseboardBoard.Publico;
                    // Replacing ArquivoCaseboardBoard makes the copy the open record, so later
                    // plain saves update the copy and not the original.
                    ArquivoCaseboardBoard = new ArquivoCaseboard
                    {
                        NomeArquivo = explorarArquivo.NomeArquivo,
                        Publico = publico,
                        IDPasta = explorarArquivo.IDPastaSelecionada,
                        IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                        NomeUsuarioCriacao = App.UsuarioLogado.Login,
                        DataCriacao = DateTime.Now,
                        SegementacoesArquivo = explorarArquivo.SegmentacoesArquivo,
                    };

                    var jsonBoard = Serializador.SerializarBoard(Board).ToString();
                    var arquivoEncriptado = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(jsonBoard, "<CHAVE_CRIPTOGRAFIA_BOARD>"));
                    ArquivoCaseboardBoard.ArquivoBinario = arquivoEncriptado;

                    // Same insert sequence as in SalvarNoBanco: ID from InserirBoard first, then
                    // the segmentations on the analysis server connection.
                    ArquivoCaseboardBoard.ID = BoardBO.InserirBoard(ArquivoCaseboardBoard, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoCaseboardBoard, Ferramenta.AnaliseDeVinculos, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                    Board.Nome = ArquivoCaseboardBoard.NomeArquivo;
                    Board.Path = string.Empty;
                    Board.Editado = false;
                }
            }
            else
                return false;

            // As in SalvarNoBanco, an accepted dialog with an empty name inserts nothing but
            // returns true.
            return true;
        }
        /// <summary>
        /// Sends all board entities and links to the Checkin dialog and then copies the database
        /// IDs it resolved back onto the board's links.
        /// </summary>
        private void btnCheckin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Check-in needs a logged-in user and returns silently otherwise.
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                //Pega todas as ligacoes antes do checkin para poder guardar o resultado da query
                List<Ligacao> ligacoes = this.Board.GetLigacoesVisuais().Select(lig => lig.Ligacao).ToList();
                Checkin.CheckinCallback callback = null;

                // The links are collected into a list before the dialog opens so the same Ligacao
                // objects can be updated afterwards; no callback is passed and the last argument
                // is false.
                Checkin checkin = new Checkin(this.Board.GetEntidadesVisuais().Select(ent => ent.Entidade), ligacoes, Ferramenta.AnaliseDeVinculos, callback, false)
                {
                    Owner = this
                };

                // Whatever the dialog result, each link then receives the IdBanco of the entry in
                // _ligacaoCheckin whose HashDiscriminadores equals its own.
                checkin.ShowDialog();

                //Adiciona o resultado da query em todas as ligações
                foreach (Ligacao ligacao in ligacoes)
                    ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same check-in flow as btnCheckin_Executed, with true as the last Checkin argument.
        /// </summary>
        private void btnCheckinNoBancoTemporário_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                // The license must also permit Ferramenta.BancoTemporario; passing true lets the
                // check report its own refusal before returning false.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoTemporario, true)) return;

                //Pega todas as ligacoes antes do checkin para poder guardar o resultado da query
                List<Ligacao> ligacoes = this.Board.GetLigacoesVisuais().Select(lig => lig.Ligacao).ToList();
                Checkin.CheckinCallback callback = null;

                Checkin checkin = new Checkin(this.Board.GetEntidadesVisuais().Select(ent => ent.Entidade), ligacoes, Ferramenta.AnaliseDeVinculos, callback, true)
                {
                    Owner = this
                };

                // After the dialog, link IDs are copied back by matching HashDiscriminadores
                // exactly as in the regular check-in.
                checkin.ShowDialog();


                //Adiciona o resultado da query em todas as ligações
                foreach (Ligacao ligacao in ligacoes)
                    ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
