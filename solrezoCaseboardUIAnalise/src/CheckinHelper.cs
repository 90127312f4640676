/*
 * Saves an analysis entity or link during check-in, choosing between inserting it and resolving it
 * as a duplicate by comparing the item's IdBanco with a stored record looked up by its
 * discriminators. When no record matches, the item is inserted and its segmentations from
 * ParametrosCheckin follow, with a segmentation failure shown to the user rather than thrown. When
 * a record matches, OpcaoCheckin decides which side the business layer's duplicate routine
 * receives as source and which as target. The remaining types hold per-item rows, a per-type
 * summary whose counters raise change notification, a status-to-colour converter and a builder for
 * ordered segmentation groups.
 */
using System;
using System.Windows;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    internal static class CheckinHelper
    {
        /// <summary>
        /// Three outcomes: a stored match with a nonzero IdBanco goes straight to the merge; no
        /// match inserts, whatever IdBanco holds; a match with IdBanco 0 falls to the last branch,
        /// which first adopts the stored id. For example, an item with IdBanco 0 whose
        /// discriminators match stored id 42 leaves with IdBanco 42.
        /// </summary>
        internal static void GravarEntidadeNoBanco(Entidade entidade, ParametrosCheckin? parametros = null)
        {
            // A null argument becomes an instance with the enum's default option and empty lists,
            // so the code below never has to test for null.
            parametros ??= new ParametrosCheckin();
            DBHelper dbHelperAnalise = new DBHelper(App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
            // The result may be null, and together with IdBanco it selects the branch below.
            Entidade entidadeDoBanco = EntidadeBO.RecuperaPrimeiraPelosDiscriminadores(entidade, App.UsuarioLogado, dbHelperAnalise);
            if (entidade.IdBanco != 0 && entidadeDoBanco != null)
            {
                // AlterarEntidade is called with parametros here and in the else branch, so the
                // caller's OpcaoCheckin decides how the duplicate is handled.
                AlterarEntidade(entidade, entidadeDoBanco, parametros);
            }
            else if ((entidade.IdBanco == 0 && entidadeDoBanco == null)
                || (entidade.IdBanco != 0 && entidadeDoBanco == null))
            {
                // The attributes are serialized into a JObject and passed with the entity, so the
                // insert stores them alongside the discriminators.
                JObject jsonAtributos = entidade.GetJAtributos();
                EntidadeBO.Inserir(entidade, jsonAtributos, App.UsuarioLogado, Ferramenta.Conjuntos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                try
                {
                    // Segmentations are written only after the entity insert returns, so they can
                    // refer to the new row; if this step throws, the entity stays inserted and
                    // only a localized message is shown.
                    SegmentacaoBO.Inserir(parametros.Segmentacoes, entidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(Lang.Message(@"Inserido_Erro_na_segmentação_Erro_P0", ex.Message));
                }
            }
            else
            {
                // The stored record found is this item's: its id goes with the item, which the merge saves under it.
                entidade.IdBanco = entidadeDoBanco.IdBanco;
                AlterarEntidade(entidade, entidadeDoBanco, parametros);
            }
        }

        /// <summary>
        /// The three checkin options pass the incoming item as the first entity argument and the
        /// stored record as the second; the three banco options swap the two. An OpcaoCheckin value
        /// outside these six matches no case, so nothing is written.
        /// </summary>
        private static void AlterarEntidade(Entidade entidadeOrigem, Entidade entidadeBanco, ParametrosCheckin? parametros = null)
        {
            parametros ??= new ParametrosCheckin();
            switch (parametros.OpcaoCheckin)
            {
                case OpcoesCheckin.checkinMesclar:
                case OpcoesCheckin.checkinAtualizar:
                case OpcoesCheckin.checkinSubstituir:
                    EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(parametros.OpcaoCheckin, entidadeOrigem,
                        entidadeBanco, App.UsuarioLogado, Ferramenta.Conjuntos,
                        App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    entidadeOrigem = entidadeBanco;
                    break;
                case OpcoesCheckin.bancoMesclar:
                case OpcoesCheckin.bancoAtualizar:
                case OpcoesCheckin.bancoSubstituir:
                    EntidadeBO.AlteraComAcoesParaRegistrosDuplicados(parametros.OpcaoCheckin, entidadeBanco, entidadeOrigem,
                        App.UsuarioLogado, Ferramenta.Conjuntos,
                        App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    break;
            }
        }

        /// <summary>
        /// Follows the same three-way decision as GravarEntidadeNoBanco; fecharConexao is forwarded
        /// to AlterarLigacao only when a stored link matches.
        /// </summary>
        public static void GravarLigacaoNoBanco(Ligacao ligacao, ParametrosCheckin? parametros = null, bool fecharConexao = false)
        {
            parametros ??= new ParametrosCheckin();
            // Unlike the entity lookup, this one also takes App.Modelo and goes through the
            // configured connection rather than a DBHelper.
            Ligacao? ligacaoDoBanco = LigacaoBO.RecuperaPelosDiscriminadores(ligacao, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

            if (ligacao.IdBanco != 0 && ligacaoDoBanco != null)
            {
                AlterarLigacao(ligacao, ligacaoDoBanco, parametros, fecharConexao);
            }
            else if ((ligacao.IdBanco == 0 && ligacaoDoBanco == null)
                || (ligacao.IdBanco != 0 && ligacaoDoBanco == null))
            {
                // The helper exists only for the insert and is closed right after it; the
                // segmentation insert below uses the configured connection instead.
                DBHelper dbHelperAnalise = new DBHelper(App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
                LigacaoBO.Inserir(ligacao, App.UsuarioLogado, Ferramenta.Conjuntos, App.IPMaquina, dbHelperAnalise);
                dbHelperAnalise.ConexaoFechar();

                try
                {
                    SegmentacaoBO.Inserir(parametros.Segmentacoes, ligacao, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                }
                catch (Exception ex)
                {
                    CbMessageBox.Show(Lang.Message(@"Inserido_Erro_na_segmentação_Erro_P0", ex.Message));
                }
            }
            else
            {
                // As in the entity case, the stored id is copied onto the incoming link before the
                // merge runs.
                ligacao.IdBanco = ligacaoDoBanco.IdBanco;
                AlterarLigacao(ligacao, ligacaoDoBanco, parametros, fecharConexao);
            }
        }

        /// <summary>
        /// Mirrors AlterarEntidade for links; only the checkin branch forwards fecharConexao, and
        /// the banco branch calls the routine without that argument.
        /// </summary>
        private static void AlterarLigacao(Ligacao ligacaoOrigem, Ligacao ligacaoBanco, ParametrosCheckin? parametros = null, bool fecharConexao = false)
        {
            parametros ??= new ParametrosCheckin();
            switch (parametros.OpcaoCheckin)
            {
                case OpcoesCheckin.checkinMesclar:
                case OpcoesCheckin.checkinAtualizar:
                case OpcoesCheckin.checkinSubstituir:
                    LigacaoBO.AlteraComAcoesParaRegistrosDuplicados(parametros.OpcaoCheckin, ligacaoOrigem, ligacaoBanco, App.UsuarioLogado, Ferramenta.Conjuntos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao, fecharConexao);
                    ligacaoOrigem = ligacaoBanco;
                    break;
                case OpcoesCheckin.bancoMesclar:
                case OpcoesCheckin.bancoAtualizar:
                case OpcoesCheckin.bancoSubstituir:
                    LigacaoBO.AlteraComAcoesParaRegistrosDuplicados(parametros.OpcaoCheckin, ligacaoBanco, ligacaoOrigem, App.UsuarioLogado, Ferramenta.Conjuntos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    break;
            }
        }
    }

    /// <summary>
    /// Both lists start empty, so they are non-null unless a caller assigns null.
    /// </summary>
    public class ParametrosCheckin
    {
        public OpcoesCheckin OpcaoCheckin { get; set; }
        public List<Segmentacao> Segmentacoes { get; set; } = new List<Segmentacao>();
        public List<Conjunto> Conjuntos { get; set; } = new List<Conjunto>();
    }
    /// <summary>
    /// A row describing one entity in the check-in list. Etiqueta and Tipo are computed from
    /// Entidade on every read, and only Status raises PropertyChanged, so the UI sees changes to
    /// the other properties only when it reads them again.
    /// </summary>
    public class EntidadeCheckin : INotifyPropertyChanged
    {
        public Entidade Entidade { get; set; }
        public EntidadeModelo EntidadeModelo { get; set; }
        /// <summary>
        /// Reads through Entidade, so it throws if Entidade has not been set.
        /// </summary>
        public string Etiqueta => Entidade.GetEtiqueta(true);
        public string Tipo => Entidade.EntidadeModelo.NomeExibicao;
        public CheckinStatus CheckinStatus { get; set; }
        public int IdBancoTemporario { get; set; }

        private string _status;
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raising the event is skipped when nothing has subscribed.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

    /// <summary>
    /// The link counterpart of EntidadeCheckin; it adds the labels of both endpoint entities, read
    /// through Ligacao on every access.
    /// </summary>
    public class LigacaoCheckin : INotifyPropertyChanged
    {
        public Ligacao Ligacao { get; set; }
        public LigacaoModelo LigacaoModelo { get; set; }
        public string Tipo => Ligacao.LigacaoModelo.NomeExibicao;
        public string Etiqueta => Ligacao.GetEtiqueta(true);
        public string EntidadeA => Ligacao.EntidadeA.GetEtiqueta(true);
        public string EntidadeB => Ligacao.EntidadeB.GetEtiqueta(true);
        public CheckinStatus CheckinStatus { get; set; }
        public int IdBancoTemporario { get; set; }

        private string _status;
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

    /// <summary>
    /// A per-object-type summary row. Concluidos is never computed from the other counters; each
    /// set of Inseridos, Atualizados, Ignorados or Erros adds one to it.
    /// </summary>
    public class ResumoCheckin : INotifyPropertyChanged
    {
        public string Icone { get; set; }
        public string Objeto { get; set; }
        public int Total { get; set; }

        private int _concluidos;
        public int Concluidos { get { return _concluidos; } set { _concluidos = value; NotifyPropertyChanged("Concluidos"); } }

        private int _inseridos;
        /// <summary>
        /// Each set adds exactly one to Concluidos, whatever the new value is. After two insertions
        /// and one error, Concluidos is 3, but assigning Inseridos = 5 directly still adds only
        /// one.
        /// </summary>
        public int Inseridos { get { return _inseridos; } set { _inseridos = value; this.Concluidos++; NotifyPropertyChanged("Inseridos"); } }

        private int _atualizados;
        public int Atualizados { get { return _atualizados; } set { _atualizados = value; this.Concluidos++; NotifyPropertyChanged("Atualizados"); } }

        private int _ignorados;
        public int Ignorados { get { return _ignorados; } set { _ignorados = value; this.Concluidos++; NotifyPropertyChanged("Ignorados"); } }

        private int _erros;
        public int Erros { get { return _erros; } set { _erros = value; this.Concluidos++; NotifyPropertyChanged("Erros"); } }

        /// <summary>
        /// The LigacaoAzul icon comes from application resources, giving null if the key is missing
        /// or the resource is not an ImageSource; every other name goes through IconeHelper.
        /// </summary>
        public ImageSource _icone
        {
            get
            {
                if (Icone == "LigacaoAzul")
                {
                    var icone = Application.Current.Resources[Icone] as ImageSource;
                    return icone;
                }
                else
                {
                    return IconeHelper.GetIcone(Icone);
                }
            }
        }

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// The status is matched against localized labels, so it must have been produced by the
        /// same Lang.Label calls. Sem_alteracoes counts as ignored, and any other text, null
        /// included, counts as an error.
        /// </summary>
        internal void AtualizarSomaDeItens(string status)
        {
            if (status == Lang.Label(@"Inserido"))
            {
                Inseridos++;
            }
            else if (status == Lang.Label(@"Atualizado"))
            {
                Atualizados++;
            }
            else if (status == Lang.Label(@"Ignorado"))
            {
                Ignorados++;
            }
            else if (status == Lang.Label(@"Sem_alteracoes"))
            {
                Ignorados++;
            }
            else
            {
                Erros++;
            }
        }
    }

    public class ErroCheckin
    {
        public string Objeto { get; set; }
        public string Etiqueta { get; set; }
        public string Erro { get; set; }
    }

    public class NameToBrushConverter : IValueConverter
    {
        /// <summary>
        /// The cast throws for a non-string value, while null passes through to the final branch
        /// and turns red. Pronto_para_checkin returns UnsetValue, so the binding falls back to its
        /// fallback or default value instead of a colour.
        /// </summary>
        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var strValue = (string)value;

            if (strValue == Lang.Label("Inserido"))
            {
                return Brushes.Green;
            }
            else if (strValue == Lang.Label("Atualizado"))
            {
                return Brushes.RoyalBlue;
            }

            // This comparison uses Lang.Message rather than Lang.Label, so only text produced
            // through Lang.Message maps to Goldenrod.
            if (strValue == Lang.Message("Sem_alteracoes"))
            {
                return Brushes.Goldenrod;
            }
            else if (strValue == Lang.Label("Pronto_para_checkin"))
            {
                return System.Windows.DependencyProperty.UnsetValue;
            }
            else
            {
                return Brushes.Red;
            }
        }

        /// <summary>
        /// Throwing here makes the converter usable only in one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    static class SegmentacaoHelper
    {
        internal static ObservableCollection<GrupoSegmentacao> GetGruposDeSegmentacao(IEnumerable<Grupo> grupos)
        {
            ObservableCollection<GrupoSegmentacao> retorno = new ObservableCollection<GrupoSegmentacao>();
            // Null or empty input returns null rather than an empty collection, so callers must
            // test for null.
            if (grupos == null || (grupos != null && grupos.Count() == 0))
                return null;
            // Ordering by parent id and then by id keeps the collection's order fixed for the same
            // input.
            foreach (Grupo grupo in grupos.OrderBy(gr => gr.IDGrupoPai).ThenBy(gr => gr.GrupoID))
            {
                retorno.Add(new GrupoSegmentacao
                {
                    GrupoID = grupo.GrupoID,
                    GrupoNome = grupo.Nome,
                    GrupoPai = grupo.IDGrupoPai,
                    DataCriacao = grupo.DataCriacao,
                    UsuarioIDCriacao = grupo.UsuarioIDCriacao,
                    DataAlteracao = grupo.DataAlteracao,
                    UsuarioIDAlteracao = grupo.UsuarioIDAlteracao
                });
            }
            return retorno;
        }
    }
}
