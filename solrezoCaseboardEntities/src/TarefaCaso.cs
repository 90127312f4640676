using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Task node of a case, bound to WPF views; only Status raises PropertyChanged, so edits to
    /// other properties do not refresh bound views.
    /// </summary>
    public class TarefaCaso : INotifyPropertyChanged
    {
        #region Propriedades e Metodos da classe de Notificacao
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion

        public int IdBanco { get; set; }
        public int IdTarefa { get; set; }
        public int IdCaso { get; set; }
        public int? IdModeloSubfluxo { get; set; }
        public int? IdEntidade { get; set; }
        public int UsuarioID { get; set; }
        public int EquipeID { get; set; }
        public bool Automatico { get; set; }
        public string Nome { get; set; }
        public string Caso { get; set; }
        public String Descricao { get; set; }
        public double Prazo { get; set; }
        public TipoPeriodo Periodo { get; set; }
        public double PrazoNotificar { get; set; }
        public TipoPeriodo PeriodoNotificar { get; set; }
        public TipoTarefa TipoTarefa { get; set; }
        public TipoGateway TipoGateway { get; set; }
        public DefinicaoSubfluxo DefinicaoSubfluxo { get; set; }
        public TipoNode Tipo { get; set; }
        public TipoAtor TipoEquipe { get; set; }
        /// <summary>
        /// Translated label for the node type; an unlisted TipoNode value yields an empty string.
        /// </summary>
        public string _tipo { get 
            {
                var tipo = string.Empty;
                switch (Tipo)
                {
                    case TipoNode.Tarefa:
                        tipo = Lang.Label("Tarefa");
                        break;
                    case TipoNode.Gateway:
                        tipo = Lang.Label("Gateway");
                        break;
                    case TipoNode.Subfluxo:
                        tipo = Lang.Label("Subfluxo");
                        break;
                    default:
                        break;
                }
                return tipo; 
            } 
        }
        /// <summary>
        /// Translated label for the actor type; any value other than Interno or Externo yields an
        /// empty string.
        /// </summary>
        public string _tipoEquipe
        {
            get
            {
                var tipo = string.Empty;
                switch (TipoEquipe)
                {
                    case TipoAtor.Interno:
                        tipo = Lang.Label("Interno");
                        break;
                    case TipoAtor.Externo:
                        tipo = Lang.Label("Externo");
                        break;
                    default:
                        break;
                }
                return tipo;
            }
        }
        public ConfiguracaoAtributos ConfiguracaoAtributos { get; set; }
        public DateTime? DataInicio { get; set; }
        /// <summary>
        /// Reminder date, counted back from DataFimPrevisto by PrazoNotificar in PeriodoNotificar
        /// units. It is null when either date is null, so a task with no start never gets a
        /// reminder.
        /// </summary>
        public DateTime? DataNotificar { 
            get 
            {
                if (this.DataInicio == null || this.DataFimPrevisto == null) return null;
                var retorno = this.DataFimPrevisto.Value;
                // An unlisted PeriodoNotificar leaves the reminder equal to the expected end date.
                switch (this.PeriodoNotificar)
                {
                    case TipoPeriodo.Horas:
                        retorno = this.DataFimPrevisto.Value.AddHours(PrazoNotificar * -1);
                        break;
                    case TipoPeriodo.Dias:
                        retorno = this.DataFimPrevisto.Value.AddDays(PrazoNotificar * -1);
                        break;
                    case TipoPeriodo.Semanas:
                        // Weeks become days; for example, PrazoNotificar 2 moves the reminder 14
                        // days before the expected end.
                        retorno = this.DataFimPrevisto.Value.AddDays((PrazoNotificar * 7) * -1);
                        break;
                    case TipoPeriodo.Meses:
                        // Convert.ToInt32 rounds, so 1.5 months becomes 2 months back and 2.5
                        // becomes 2. Fractional months are lost.
                        retorno = this.DataFimPrevisto.Value.AddMonths(Convert.ToInt32(PrazoNotificar * -1));
                        break;
                }

                return retorno;
            }
            
        }
        public DateTime? DataFim { get; set; }
        /// <summary>
        /// Expected end date, computed on every read. For a finished task it returns DataFim, which
        /// may be null, and the reminder is then null as well.
        /// </summary>
        public DateTime? DataFimPrevisto { 
            get 
            {
                if (this.Status == StatusTarefa.Finalizada)
                    return this.DataFim;
                if (this.DataInicio == null) return null;
                var retorno = this.DataInicio.Value;
                // An unlisted Periodo leaves the result equal to DataInicio, meaning zero
                // duration.
                switch (this.Periodo)
                {
                    case TipoPeriodo.Horas:
                        retorno = this.DataInicio.Value.AddHours(Prazo);
                        break;
                    case TipoPeriodo.Dias:
                        retorno = this.DataInicio.Value.AddDays(Prazo);
                        break;
                    case TipoPeriodo.Semanas:
                        // For example, Prazo 1.5 in weeks adds 10.5 days to DataInicio.
                        retorno = this.DataInicio.Value.AddDays(Prazo * 7);
                        break;
                    case TipoPeriodo.Meses:
                        // Months are rounded to a whole number, just as in DataNotificar.
                        retorno = this.DataInicio.Value.AddMonths(Convert.ToInt32(Prazo));
                        break;
                }

                return retorno;
            }
            // The setter discards the value, so the assignments in CalcularDataFimPrevisto have no
            // effect and the getter stays the only source.
            set
            {
                
            }
        }
        public StatusTarefa Status
        {
            get { return _status; }
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
            }
        }
        /// <summary>
        /// Has no setter or initializer in this class, so it stays null unless set at construction.
        /// </summary>
        public String TempoRestante { get; }
        /// <summary>
        /// Public backing field: assigning it directly bypasses the Status change notification.
        /// </summary>
        public StatusTarefa _status;
        public List<DocumentoWorkFlow> DocumentosTarefa { get; set; }        
        /// <summary>
        /// Bar colour from the actual dates against the current time. A null date makes every
        /// lifted comparison false, so the checks fall through to gray.
        /// </summary>
        public SolidColorBrush CorTarefa
        {
            get
            {
                BrushConverter bc = new BrushConverter();
                // A future start wins over the other checks, even if DataFim is already past.
                if (DataInicio > DateTime.Now) return (SolidColorBrush)bc.ConvertFrom("#d9d9d9");
                if (DataFim < DateTime.Now) return (SolidColorBrush)bc.ConvertFrom("#abecca");
                if (DataInicio < DateTime.Now)
                {
                    if (DataFim > DateTime.Now) return (SolidColorBrush)bc.ConvertFrom("#75baec");
                }                
                // Also reached when a date equals Now exactly, or when the task started and has no
                // DataFim.
                return Brushes.Gray;
            }
        }

        #region Metodos
        /// <summary>
        /// Translated status label.
        /// </summary>
        public String GetStringStatus()
        {
            switch (Status)
            {
                case StatusTarefa.EmEspera: return Lang.Label("Em_Espera");
                case StatusTarefa.EmDia: return Lang.Label("Em_Dia");
                case StatusTarefa.Atrasada: return Lang.Label("Atrasado");
                case StatusTarefa.Cancelada: return Lang.Label("Cancelado");
                case StatusTarefa.Finalizada: return Lang.Label("Finalizado");
                case StatusTarefa.Pausada: return Lang.Label("Pausado");
                case StatusTarefa.Vencendo: return Lang.Label("Vencendo");
                case StatusTarefa.EmEsperaGateway: return  Lang.Label("Em_Espera_Por_Gateway");
                case StatusTarefa.FinalizadaComAtraso: return Lang.Label("Finalizado_com_Atraso");
                default: return "";
            }
        }
        public String GetStringPeridoExecucao()
        {
            switch (Periodo)
            {
                case TipoPeriodo.Horas: return Lang.Label("Horas");
                case TipoPeriodo.Dias: return Lang.Label("Dias");
                case TipoPeriodo.Semanas: return Lang.Label("Semanas");
                case TipoPeriodo.Meses: return Lang.Label("Meses");
                default: return "";
            }
        }

        public String GetTextoDefinicaoDoSubfluxo()
        {
            switch (this.DefinicaoSubfluxo)
            {
                case DefinicaoSubfluxo.Caso: return Lang.Message("Modelo_de_processo_definido_na_execucao_do_caso");
                case DefinicaoSubfluxo.Modelo: return Lang.Message("Modelo_de_processo_pre_definido");
                default: return "";
            }
        }

        /// <summary>
        /// Has the same rules as the DataFimPrevisto getter, but the result goes to a setter that
        /// discards it.
        /// </summary>
        public void CalcularDataFimPrevisto()
        {
            if (this.DataInicio == null)
            {
                this.DataFimPrevisto = null;
                return;
            }
            var retorno = this.DataInicio.Value;
            switch (this.Periodo)
            {
                case TipoPeriodo.Horas:
                    retorno = this.DataInicio.Value.AddHours(Prazo);
                    break;
                case TipoPeriodo.Dias:
                    retorno = this.DataInicio.Value.AddDays(Prazo);
                    break;
                case TipoPeriodo.Semanas:
                    retorno = this.DataInicio.Value.AddDays(Prazo * 7);
                    break;
                case TipoPeriodo.Meses:
                    retorno = this.DataInicio.Value.AddMonths(Convert.ToInt32(Prazo));
                    break;
            }
            this.DataFimPrevisto = retorno;
        }
        /// <summary>
        /// Returns null rather than an empty string when there is no configuration.
        /// </summary>
        public string SerializarConfiguracoes()
        {
            if (this.ConfiguracaoAtributos == null)
                return null;

            return this.ConfiguracaoAtributos.MontarJConfiguracoes().ToString();
        }
        /// <summary>
        /// A null or empty string leaves the current configuration untouched. Malformed JSON makes
        /// JObject.Parse throw before anything is created.
        /// </summary>
        public void DesserializarConfiguracoes(string strConfiguracoes)
        {
            if (string.IsNullOrEmpty(strConfiguracoes))
                return;

            var retorno = Newtonsoft.Json.Linq.JObject.Parse(strConfiguracoes);

            // A configuration object is created only on demand, so existing settings are merged
            // into rather than replaced.
            if (this.ConfiguracaoAtributos == null)
                this.ConfiguracaoAtributos = new ConfiguracaoAtributos();

            this.ConfiguracaoAtributos.GetConfiguracoes(retorno);
        }
        #endregion
    }

    /// <summary>
    /// File attached to a task or case, with its path, name and icon worked out from NomeArquivo.
    /// </summary>
    public class ArquivoTarefa
    {
        #region Propriedades

        /// <summary>
        /// Id do registro do arquivo no banco do caboweb
        /// </summary>
        public int IdBanco { get; set; } //fsArquivo.IdArquivo

        /// <summary>
        /// Id do caso ao qual esse arquivo é vinculado.
        /// </summary>
        public int IdCaso { get; set; } //fsArquivo.IdCaso

        /// <summary>
        /// Id da tarefa à qual esse arquivo é vinculado.
        /// </summary>
        public int IdTarefa { get; set; } //fsArquivo.IdTarefa

        /// <summary>
        /// Id do Documento ao qual esse arquivo é vinculado.
        /// </summary>
        public int IdDocumento { get; set; } //fsArquivo.IdDocumento

        /// <summary>
        /// Id da entidade no SigiLab caso esse arquivo tenha sido compartilhado do SigiLab.
        /// </summary>
        public int IdArquivo { get; set; } //fsArquivo.IdArquivo

        /// <summary>
        /// Entidade[Arquivo] do SigiLab que foi vinculada como documento dessa tarefa.
        /// </summary>
        public Entidade EntidadeArquivo { get; set; }

        /// <summary>
        /// Caminho completo do arquivo.
        /// </summary>
        public string NomeArquivo { get; set; } //fsArquivo.NomeArquivo

        /// <summary>
        /// Pasta da raiz do caso onde o arquivo esta salvo.
        /// </summary>
        public string PastaArquivo { get { return new System.IO.FileInfo(this.NomeArquivo).DirectoryName; } }

        /// <summary>
        /// Keeps only the part after the last backslash. A forward-slash path is returned whole.
        /// </summary>
        public string _nome { get { return NomeArquivo == "" || NomeArquivo == null ? "" : NomeArquivo.Split('\\').Last(); } }
        public ImageSource _icone { get { return ImagemHelper.FindIconForFilename(NomeArquivo, true); } }
        #endregion

        /// <summary>
        /// Uses the first icon of the model, so the model must have at least one icon and must not
        /// be null.
        /// </summary>
        public void InicializarEntidade(EntidadeModelo entidadeModelo, Usuario usuarioLogado)
        {
            this.EntidadeArquivo = new Entidade(entidadeModelo, usuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);
        }
    }

    public class AnotacaoCaso
    {
        #region Propriedades

        public int ID { get; set; }

        /// <summary>
        /// Id do caso ao qual essa anotação é vinculada.
        /// </summary>
        public int IdCaso { get; set; }

        /// <summary>
        /// Conteúdo da anotação
        /// </summary>
        public string Anotacao { get; set; } 

        /// <summary>
        /// Data em que foi adicionada a anotação no caso.
        /// </summary>
        public DateTime DataCriacao { get; set; }

        /// <summary>
        /// Id do usuario que adicionou a anotação  no caso.
        /// </summary>
		public int UsuarioIdCriacao { get; set; }

        /// <summary>
        /// Data em que foi alterado o comentario no caso.
        /// </summary>
        public DateTime? DataAlteracao { get; set; }

        /// <summary>
        /// Id do usuario que alterou a anotação  no caso.
        /// </summary>
		public int? UsuarioIdAlteracao { get; set; }

        //Por enquanto, não será armazenado histórico dos Comentarios, então não tem DataApagado e UsuarioIdApagado
        #endregion
    }
    
    public class ComentarioTarefa
    {
        #region Propriedades

        public int ID { get; set; }

        /// <summary>
        /// Id do caso ao qual esse comentario é vinculado.
        /// </summary>
        public int IdCaso { get; set; }

        /// <summary>
        /// Id da tarefa à qual esse comentario é vinculado.
        /// </summary>
        public int IdTarefa { get; set; }

        /// <summary>
        /// Conteudo do comentario na Tarefa.
        /// </summary>
        public string Comentario { get; set; }

        //Criação do comentário

        /// <summary>
        /// Data em que foi adicionado o comentario no caso.
        /// </summary>
        public DateTime DataCriacao { get; set; }

        /// <summary>
        /// Id do usuario que adicionou o comentario no caso.
        /// </summary>
        public int UsuarioIdCriacao { get; set; }


        //Alteração do comentário

        /// <summary>
        /// Data em que foi alterado o comentario no caso.
        /// </summary>
        public DateTime? DataAlteracao { get; set; }

        /// <summary>
        /// Id do usuario que alterou o comentario no caso.
        /// </summary>
        public int? UsuarioIdAlteracao { get; set; }

        //Por enquanto, não será armazenado histórico dos Comentarios, então não tem DataApagado e UsuarioIdApagado

        #endregion
    }

    public class LogTarefa
    {
        /// <summary>
        /// Id do log da tarefa na tabela do Caboweb
        /// </summary>
        public int IdBanco { get; set; }

        /// <summary>
        /// Id do caso.
        /// </summary>
        public int IdCaso { get; set; }

        /// <summary>
        /// Id da tarefa.
        /// </summary>
        public int IdTarefa { get; set; }

        /// <summary>
        /// Descrição do log.
        /// </summary>
        public string Descricao { get; set; }

        public string NomeUsuario { get; set; }
        
        /// <summary>
        /// Id do usuario inicial
        /// </summary>
        public int UsuarioID { get; set; }

        /// <summary>
        /// Data do log.
        /// </summary>
        public DateTime Data { get; set; }
    }

    public class LogCaso
    {
        /// <summary>
        /// Id do log do caso na tabela do Caboweb
        /// </summary>
        public int IdBanco { get; set; }

        /// <summary>
        /// Id do caso.
        /// </summary>
        public int IdCaso { get; set; }

        /// <summary>
        /// Id da tarefa.
        /// </summary>
        public int IdTarefa { get; set; }

        /// <summary>
        /// Descrição do log.
        /// </summary>
        public string Descricao { get; set; }

        public string NomeUsuario { get; set; }

        /// <summary>
        /// Id do usuario inicial
        /// </summary>
        public int UsuarioID { get; set; }

        /// <summary>
        /// Data do log.
        /// </summary>
        public DateTime Data { get; set; }
    }
    
    /// <summary>
    /// Notification for a user; only Leitura raises change notification so the read state refreshes
    /// in the UI.
    /// </summary>
    public class NotificacaoWorkFlow : INotifyPropertyChanged
    {
        #region Propriedades

        /// <summary>
        /// Id da notificação na tabela do Caboweb
        /// </summary>
        public int IdBanco { get; set; }

        /// <summary>
        /// Id do caso ao qual esta notificação pertence.
        /// </summary>
        public int IdCaso { get; set; }

        /// <summary>
        /// Id da tarefa a qual esta notificação pertence.
        /// </summary>
        public int IdTarefa { get; set; }

        /// <summary>
        /// Tipo da notificação
        /// </summary>
        public TipoNotificacao Tipo { get; set; }

        /// <summary>
        /// Conteúdo da notificação
        /// </summary>
        public string Notificacao { get; set; }

        /// <summary>
        /// Flag de notificação lida/ não lida.
        /// </summary>
        private bool _leitura;
        public bool Leitura
        {
            get { return _leitura; }
            set
            {
                _leitura = value;
                NotifyPropertyChanged("Leitura");
            }
        }

        /// <summary>
        /// Id do usuario a receber a notificação.
        /// </summary>
        public int UsuarioIDNotificado { get; set; }

        /// <summary>
        /// Data gravada no banco Caboweb, de criação da notificação. (DATA que vem do sisem e pra exibir na tela)
        /// </summary>
        public DateTime DataHora { get; set; }

        /// <summary>
        /// Data gravada no banco Caboweb, de leitura da notificação. (Somente para guardar a informação)
        /// </summary>
        public DateTime? DataHoraLeitura { get; set; }

        #endregion




        #region Propriedades e Metodos da classe de Notificacao
        // Declare the event 
        public event PropertyChangedEventHandler PropertyChanged;

        // NotifyPropertyChanged will raise the PropertyChanged event passing the
        // source property that is being updated.
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

    public class SolicitacaoWorkFlow
    {
        #region Propriedades

        /// <summary>
        /// Id na tabela do Caboweb
        /// </summary>
        public int IdBanco { get; set; }

        /// <summary>
        /// Id do caso a que esta solicitação pertence.
        /// </summary>
        public int IdCaso { get; set; }

        /// <summary>
        /// Id da tarefa a qual esta solicitação pertence.
        /// </summary>
        public int IdTarefa { get; set; }

        /// <summary>
        /// Informação de solicitação já foi executada.
        /// </summary>
        public bool Executado { get; set; }

        /// <summary>
        /// Conteúdo da Solicitação
        /// </summary>
        public string Solicitacao { get; set; }

        /// <summary>
        /// Flag de Tarefa acordada/ pendente.
        /// </summary>
        public bool Leitura { get; set; }

        /// <summary>
        /// Prazo para a execucao da tarefa.
        /// </summary>
        public double? Prazo { get; set; }

        /// <summary>
        /// Tipo de Periodo de Execução do prazo.
        /// </summary>
        public TipoPeriodo? TipoPeriodo { get; set; }

        /// <summary>
        /// Tipo de Solicitação.
        /// </summary>
        public TipoSolicitacao TipoSolicitacao { get; set; }

        /// <summary>
        /// Id do usuario a receber a solicitação.
        /// </summary>
        public int UsuarioIDSolicitacao { get; set; }

        /// <summary>
        /// Data da criação da solicitação.
        /// </summary>
        public DateTime DataCriacao { get; set; }

        #endregion

    }

    public class MensagemWorkFlow
    {
        #region Propriedades

        /// <summary>
        /// Id na tabela do Caboweb
        /// </summary>
        public int idBanco { get; set; }

        /// <summary>
        /// Id do user para qual a mensagem está sendo enviada.
        /// </summary>
        public int UsuarioID { get; set; }

        /// <summary>
        /// Id do caso enviado
        /// </summary>
        public int? IdCaso { get; set; }

        /// <summary>
        /// Id do usuario destinatario.
        /// </summary>
        public int? UsuarioDestinatario { get; set; }

        /// <summary>
        /// Conteúdo da Mensagem
        /// </summary>
        public string Mensagem { get; set; }

        /// <summary>
        /// Data da mensagem
        /// </summary>
        public DateTime DataHora { get; set; }

        /// <summary>
        /// Data que vai mostrar na tela.
        /// </summary>
        public DateTime? DataHoraLeitura { get; set; }


        #endregion
    }
}
