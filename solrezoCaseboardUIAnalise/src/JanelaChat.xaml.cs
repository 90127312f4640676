/*
 * Shows a chat window, either a direct conversation between the logged-in user and one other user
 * or a group conversation tied to a case, and keeps it updated as new messages are written to the
 * database. A constructor loads the stored history into an observable list of message bubbles
 * bound to the items control, wires the background worker's handlers and then starts it. The
 * worker subscribes to new-message notifications, using a table dependency on SQL Server or a
 * LISTEN connection on PostgreSQL. Both paths feed a JSON payload with a "data" object into one
 * shared parser, which filters by sender, recipient and case before adding a bubble on the UI
 * thread. Closing the window cancels the PostgreSQL listener and stops the SQL Server dependency.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using TableDependency.SqlClient;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    ///     Interação lógica para JanelaChat.xaml
    /// </summary>
    public partial class JanelaChat : ChromelessWindow
    {
        /// <summary>
        /// Created only on the SQL Server path when the worker runs, so it stays null for other
        /// database types and is null-checked on close.
        /// </summary>
        private SqlTableDependency<CasosMensagem> DependencyChat { get; set; }
        /// <summary>
        /// Shared with the static listener loop, which keeps waiting for notifications until this
        /// token is cancelled in the Closing handler.
        /// </summary>
        private readonly CancellationTokenSource _cancelamentoEscuta = new CancellationTokenSource();
        /// <summary>
        /// Set by either load method before the worker starts, because DoWork reads it to open the
        /// notification connection.
        /// </summary>
        private string StringConexao { get; set; }
        /// <summary>
        /// Only meaningful when Grupo is true; incoming group messages are shown only if their case
        /// id equals this value.
        /// </summary>
        public int IdCaso { get; set; }
        /// <summary>
        /// Bound as the ItemsSource of itemsMensagem, so adding a bubble here makes it appear in
        /// the conversation.
        /// </summary>
        public ObservableCollection<UCMensagem> ListaMensagens = new ObservableCollection<UCMensagem>();
        private readonly BackgroundWorker _bacgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Holds the last bubble built from an incoming notification; RunWorkerCompleted appends it
        /// again if it is not null.
        /// </summary>
        public UCMensagem Mensagem = null;
        /// <summary>
        /// In a direct chat this is the other user's id, used both to load history and to accept
        /// only that user's incoming messages.
        /// </summary>
        public int UsuarioDestinatario;
        public bool Grupo = false;
        /// <summary>
        /// Set to true after a message has been sent from this window.
        /// </summary>
        public bool Enviado;

        /// <summary>
        /// Direct-chat constructor; the load step must run before RunWorkerAsync because it
        /// attaches DoWork and sets StringConexao.
        /// </summary>
        public JanelaChat(Usuario usuario)
        {
            this.InitializeComponent();
            this.txtNomeUsuario.Text = usuario.NomeCompleto;
            this.UsuarioDestinatario = usuario.UsuarioID;
            this.CarregarMensagensDoUsuario();
            this.itemsMensagem.UpdateLayout();
            this._bacgroundWorker.RunWorkerAsync();
            
        }

        /// <summary>
        /// Group-chat constructor; each model lookup below must find a match, because its result is
        /// dereferenced straight away to locate the table and column that hold the case name.
        /// </summary>
        public JanelaChat(int idCaso)
        {
            this.InitializeComponent();
            ItemPadrao itemCasos = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            EntidadePadrao entidadePadraoCaso = itemCasos.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            EntidadeModelo entidadeModeloPadraoCaso = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoCaso.NomeNoCaseboard);
            AtributoPadrao atributoNomeCaso = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso")
                .Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso")
                .Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            string nomeAtributoCaso =
                ModeloHelper.GetAtributoModelo(entidadeModeloPadraoCaso, atributoNomeCaso.NomeNoCaseboard).Nome;
            string nomeTabelaCaso = entidadeModeloPadraoCaso.NomeTabelaBanco;
            txtNomeUsuario.Text =
                WorkFlowBO.GetNomeDoCaso(idCaso, nomeAtributoCaso, nomeTabelaCaso, App.ConfiguracaoCaseboard.Conexao);
            this.IdCaso = idCaso;
            this.CarregarMensagensDoGrupo(idCaso);
            // Set before the worker starts, because the notification filter reads Grupo to choose
            // between direct and group rules.
            this.Grupo = true;
            this._bacgroundWorker.RunWorkerAsync();

        }
        /// <summary>
        /// Keeps the messages in the order the query returns them; own messages go right with no
        /// name, others go left with the sender's full name fetched per message.
        /// </summary>
        private void CarregarMensagensDoGrupo(int? idCaso)
        {
            var regServLicHelper = new RegistroServidorLicencaHelper();
            (List<MensagemWorkFlow> mensagens, string idSistema) =
                WorkFlowBO.GetMensagensDoGrupo(idCaso, App.ConfiguracaoCaseboard.Conexao);
            this.StringConexao = App.ConfiguracaoCaseboard.ConexaoServidorAnalise.ConnectionString;
            // The handlers are attached here rather than in the constructor, so the worker only
            // gets its DoWork when one of the load methods has run.
            this._bacgroundWorker.DoWork += this._bacgroundWorker_DoWork;
            this._bacgroundWorker.RunWorkerCompleted += this._bacgroundWorker_RunWorkerCompleted;
            this._bacgroundWorker.WorkerSupportsCancellation = true;
            foreach (var mensagem in mensagens)
            {
                if(mensagem.UsuarioID == App.UsuarioLogado.UsuarioID) { 
               
                    var userControlMensagem = new UCMensagem(mensagem.Mensagem, mensagem.DataHora, true)
                {HorizontalAlignment = System.Windows.HorizontalAlignment.Right};
                    this.ListaMensagens.Add(userControlMensagem);
                }
                else
                {
                    var ucMensagem = new UCMensagem(mensagem.Mensagem, mensagem.DataHora, false, regServLicHelper.GetUsuario(mensagem.UsuarioID).NomeCompleto)
                        {HorizontalAlignment = System.Windows.HorizontalAlignment.Left };
                    this.ListaMensagens.Add(ucMensagem);

                }
            }
            this.scrollViewer.ScrollToBottom();
            this.itemsMensagem.ItemsSource = this.ListaMensagens;
        }
        /// <summary>
        /// Sorts the history by DataHora ascending, oldest first, and stores each message in the
        /// bubble's Tag so the focus handler can later find unread ones.
        /// </summary>
        private void CarregarMensagensDoUsuario()
        {
            (List<MensagemWorkFlow>mensagens, string idSistema) = WorkFlowBO.GetMensagensDoUsuario(App.UsuarioLogado.UsuarioID, this.UsuarioDestinatario, App.ConfiguracaoCaseboard.Conexao);
            this.StringConexao = App.ConfiguracaoCaseboard.ConexaoServidorAnalise.ConnectionString;
            this._bacgroundWorker.DoWork += this._bacgroundWorker_DoWork;
            this._bacgroundWorker.RunWorkerCompleted += this._bacgroundWorker_RunWorkerCompleted;
            this._bacgroundWorker.WorkerSupportsCancellation = true;

            foreach (var mensagem in mensagens.OrderBy(x => x.DataHora))
            {

                if (mensagem.UsuarioID == App.UsuarioLogado.UsuarioID)
                {
                    var userControlMensagem = new UCMensagem(mensagem.Mensagem, mensagem.DataHora, true)
                    { HorizontalAlignment = System.Windows.HorizontalAlignment.Right, Tag =mensagem};
                    this.ListaMensagens.Add(userControlMensagem);
                }
                else
                {
                    var ucMensagem = new UCMensagem(mensagem.Mensagem, mensagem.DataHora, false)
                    { HorizontalAlignment = System.Windows.HorizontalAlignment.Left, Tag = mensagem };
                    this.ListaMensagens.Add(ucMensagem);

                }
            }
            this.scrollViewer.ScrollToBottom();
            this.itemsMensagem.ItemsSource = this.ListaMensagens;
        }
        /// <summary>
        /// Builds a left-aligned bubble for a message from another user; a null IdCaso marks a
        /// direct message, shown without a name, while a case message also shows the sender's full
        /// name.
        /// </summary>
        private static UCMensagem CriarUserControlMensagem(MensagemWorkFlow mensagemWorkFlow)
        {
            var regServLicHelper = new RegistroServidorLicencaHelper();
            UCMensagem userControlMensagem = null;
            if (mensagemWorkFlow.IdCaso == null)
            {
                userControlMensagem = new UCMensagem(mensagemWorkFlow.Mensagem, mensagemWorkFlow.DataHora, false)
                { HorizontalAlignment = System.Windows.HorizontalAlignment.Left, Tag = mensagemWorkFlow };
            }
            else
            {
                userControlMensagem = new UCMensagem(mensagemWorkFlow.Mensagem, mensagemWorkFlow.DataHora, false, regServLicHelper.GetUsuario(mensagemWorkFlow.UsuarioID).NomeCompleto)
                    { HorizontalAlignment = System.Windows.HorizontalAlignment.Left, Tag = mensagemWorkFlow };
            }

            return userControlMensagem;
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns; for PostgreSQL that happens as soon as the
        /// listener loop first yields, not when listening ends.
        /// </summary>
        private void _bacgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (this.Mensagem != null)
                    {
                        ListaMensagens.Add(this.Mensagem);
                        itemsMensagem.ItemsSource = ListaMensagens;
                    }
                    else
                    {
                        itemsMensagem.ItemsSource = ListaMensagens;

                    }
                });
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                throw;
            }
        }

        /// <summary>
        /// Checks for cancellation once at the start, then starts the listener that matches the
        /// configured database type; Oracle and unknown types get no live updates.
        /// </summary>
        private void _bacgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                if (this._bacgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;  
                }
                switch (App.ConfiguracaoCaseboard.ConexaoServidorAnalise.Tipo)
                {
                    case BancoDeDados.SqlServer:
                        this.AtualizarSQL(this.StringConexao);
                        break;
                    case BancoDeDados.Postgre:
                        Main(StringConexao, this);
                        break;
                    case BancoDeDados.Desconhecido:
                        break;
                    case BancoDeDados.Oracle:
                        break;

                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Watches the cbworkflow_mensagem table and passes 120 and 180 to Start as its timeout and
        /// watchdog timeout.
        /// </summary>
        private void AtualizarSQL(string stringConexao)
        {
            this.DependencyChat =
                new SqlTableDependency<CasosMensagem>(stringConexao, "cbworkflow_mensagem");
            this.DependencyChat.OnChanged += this.DependencyChat_OnChanged;
            this.DependencyChat.Start(120, 180);
        }
        /// <summary>
        /// Ignores updates and deletes, so only newly inserted messages reach the chat.
        /// </summary>
        private void DependencyChat_OnChanged(object sender, TableDependency.SqlClient.Base.EventArgs.RecordChangedEventArgs<CasosMensagem> e)
        {
            try
            {
                if (e.ChangeType == TableDependency.SqlClient.Base.Enums.ChangeType.Insert) 
                {
                    CasosMensagem mensagem = e.Entity;

                    // The entity is serialized and wrapped under a "data" key so NotificaMudanca
                    // can read it the same way it reads a PostgreSQL payload.
                    var jsonObject = new JObject();
                    var parseObject = JObject.Parse(JsonConvert.SerializeObject(mensagem) );
                    jsonObject["data"] = parseObject;

                    NotificaMudanca(jsonObject.ToString(),this);
                }

                // The dependency stays started across change events.
                
            }
            
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs until the window closes. It opens a dedicated connection,
        /// subscribes to the "datachange" channel and then waits so that notifications get
        /// raised. Because DoWork calls it without awaiting, DoWork returns once the first await
        /// yields, while this loop keeps running.
        /// </summary>
        static async Task Main(string connString, JanelaChat janelaChat)
        {
            try
            {


                // The connection is disposed only when this method ends, which keeps it open for
                // the whole time the window listens.
                await using var conn = new NpgsqlConnection(connString);
                await conn.OpenAsync();

                // Raised by Npgsql while WaitAsync is processing a notification, and hands the raw
                // payload to the shared parser.
                void NotifyEventHandler(object o, NpgsqlNotificationEventArgs e)
                {
                    NotificaMudanca(e.Payload, janelaChat);
                }

                conn.Notification += NotifyEventHandler;
                // LISTEN has to run on this same connection before waiting, otherwise no
                // notifications for the "datachange" channel are delivered to it.
                await using (var cmd = new NpgsqlCommand("LISTEN datachange;", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                // WaitAsync completes when a notification arrives and dispatches it to
                // NotifyEventHandler. The loop then waits again until the window closes.
                while (!janelaChat._cancelamentoEscuta.IsCancellationRequested)
                {
                    await conn.WaitAsync(janelaChat._cancelamentoEscuta.Token);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
        public delegate void MethodInvoker();

        /// <summary>
        /// Parses the payload's "data" object into a dictionary and reads fields by exact lowercase
        /// keys; a missing id or usuarioid converts to 0, a missing idcaso or usuarioiddestinatario
        /// stays null, while mensagem and datahora must be present and datahora must already be a
        /// DateTime.
        /// </summary>
        private static void NotificaMudanca(string payload, JanelaChat janelaChat)
        {
            var jsonObject = JObject.Parse(payload);
            var retorno = jsonObject["data"].ToObject<IDictionary<string, object>>();

           var mensagemWorkFlow = new MensagemWorkFlow()
            {
                idBanco = Convert.ToInt32(retorno.FirstOrDefault(x => x.Key == "id").Value),
                UsuarioID = Convert.ToInt32(retorno.FirstOrDefault(x => x.Key == "usuarioid").Value),
                Mensagem = retorno.FirstOrDefault(x => x.Key == "mensagem").Value.ToString(),
                DataHora = (DateTime)retorno.FirstOrDefault(x => x.Key == "datahora").Value,
                IdCaso = (retorno.FirstOrDefault(x => x.Key == "idcaso").Value) != null ? Convert.ToInt32(retorno.FirstOrDefault(x => x.Key == "idcaso").Value): null,
                UsuarioDestinatario = (retorno.FirstOrDefault(x=>x.Key=="usuarioiddestinatario").Value) != null ? Convert.ToInt32(retorno.FirstOrDefault(x => x.Key == "usuarioiddestinatario").Value) : null
            };

            // Only messages from other users are shown, because the sender already added their own
            // bubble locally when sending. A direct message is shown only in the direct chat with
            // its sender when it is addressed to the logged-in user. A message with no recipient
            // is taken as a group message and shown only in the window of its case.
            if (mensagemWorkFlow.UsuarioID != App.UsuarioLogado.UsuarioID && mensagemWorkFlow.UsuarioDestinatario != null)
            {
                // Worked example: logged-in user 7 chatting with user 3 sees a message from 3 to
                // 7, but not one from 3 to 9 or from 5 to 7; group windows never take this branch.
                if (!janelaChat.Grupo && mensagemWorkFlow.UsuarioDestinatario == App.UsuarioLogado.UsuarioID && mensagemWorkFlow.UsuarioID == janelaChat.UsuarioDestinatario)
                {
                    // Notifications can arrive on a worker or listener thread, so the bubble is
                    // created and added through the window's Dispatcher.
                    janelaChat.Dispatcher.Invoke(() =>
                    {
                        janelaChat.Mensagem = CriarUserControlMensagem(mensagemWorkFlow);
                        if (janelaChat.Mensagem != null)
                        {
                            janelaChat.ListaMensagens.Add(janelaChat.Mensagem);
                            janelaChat.itemsMensagem.ItemsSource = janelaChat.ListaMensagens;
                        }
                    });
                }
            }
            else if(mensagemWorkFlow.UsuarioID!=App.UsuarioLogado.UsuarioID && janelaChat.Grupo && mensagemWorkFlow.IdCaso == janelaChat.IdCaso)
            {
                // Reached only when the recipient is null and the sender is another user, so the
                // message is added only if this is a group window for the same case.
                janelaChat.Dispatcher.Invoke(() =>
                {
                    janelaChat.Mensagem = CriarUserControlMensagem(mensagemWorkFlow);
                    if (janelaChat.Mensagem != null)
                    {
                        janelaChat.ListaMensagens.Add(janelaChat.Mensagem);
                        janelaChat.itemsMensagem.ItemsSource = janelaChat.ListaMensagens;
                    }
                });
            }
        }

        /// <summary>
        /// The send button is enabled only when the text box is not empty; text made only of spaces
        /// still counts as not empty.
        /// </summary>
        private void txtMensagem_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (this.txtMensagem.Text == "")
                {
                    this.btnEnviar.IsEnabled = false;
                }
                else
                {
                    this.btnEnviar.IsEnabled = true;
                }

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK,
                    MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The bubble is added before the insert, so it stays in the list even when the insert
        /// throws, while the text box is cleared only after the insert succeeds.
        /// </summary>
        private void btnEnviar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This bubble has no Tag, so the read-marking in the focus handler never picks it
                // up.
                var userControlMensagem = new UCMensagem(this.txtMensagem.Text, DateTime.Now, true)
                    {HorizontalAlignment = System.Windows.HorizontalAlignment.Right};

                this.ListaMensagens.Add(userControlMensagem);
                // A direct chat saves the message with the other user as recipient; a group chat
                // saves it under the case id with no recipient.
                if (!this.Grupo)
                {
                    WorkFlowBO.InserirMensagemDoUsuario(this.txtMensagem.Text, App.UsuarioLogado.UsuarioID, this.UsuarioDestinatario,
                        App.ConfiguracaoCaseboard.Conexao);
                }
                else
                {
                    WorkFlowBO.InserirMensagemDoUsuarioNoGrupo(this.txtMensagem.Text, App.UsuarioLogado.UsuarioID, this.IdCaso,
                        App.ConfiguracaoCaseboard.Conexao);
                }

                this.txtMensagem.Text = "";
                scrollViewer.ScrollToBottom();
                this.itemsMensagem.ItemsSource = this.ListaMensagens;
                this.Enviado = true;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK,
                    MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Focusing the text box in a direct chat marks as read the loaded messages addressed to
        /// the logged-in user that have no read time yet, then refreshes the notification counts of
        /// open user windows.
        /// </summary>
        private void txtMensagem_GotFocus(object sender, RoutedEventArgs e)
        {
           try
           {
               
               if (!this.Grupo)
               {
                   // Returns early when no bubble carries a message in its Tag, for example when
                   // the conversation has no stored history.
                   if (!itemsMensagem.Items.OfType<UCMensagem>().Select(x => x.Tag as MensagemWorkFlow).Any(x => x != null))
                   {
                       return;
                   }
                   // Lazy query over the bubbles' Tags; it is evaluated again by Count, by the
                   // update call and by ToList.
                   IEnumerable<MensagemWorkFlow> despachos = itemsMensagem.Items.OfType<UCMensagem>().Select(x => x.Tag as MensagemWorkFlow).Where(m => m != null).Where(m => !m.DataHoraLeitura.HasValue && m.UsuarioDestinatario == App.UsuarioLogado.UsuarioID);
                   if (despachos.Count() != 0)
                   {
                       WorkFlowBO.AlterarLeituraDasMensagens(despachos,App.ConfiguracaoCaseboard.Conexao);
                       // Only the messages just marked as read get the local current time as
                       // their read time.
                       despachos.ToList().ForEach(x => x.DataHoraLeitura = DateTime.Now);
                   }
                   this.AtualizarDadosJanelaUsuarioWorkflow();
               }
                
           }
           catch (Exception exception)
           {
               CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK,
                   MessageBoxImagem.Erro);
           }
        }

        /// <summary>
        /// Every open UsuarioWorkFlow window refreshes its message notifications for the other user
        /// in this conversation.
        /// </summary>
        private void AtualizarDadosJanelaUsuarioWorkflow()
        {
            
            foreach (UsuarioWorkFlow usuarioWorkFlow in Application.Current.Windows.OfType<UsuarioWorkFlow>())
            {
                usuarioWorkFlow.AtualizarNotificacoesDeMensagens(this.UsuarioDestinatario);
            }
        }

        /// <summary>
        /// The SQL Server dependency is stopped and the PostgreSQL listener loop is cancelled
        /// when the window closes.
        /// </summary>
        private void janelaChat_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancelling makes the pending WaitAsync throw OperationCanceledException, which
                // the listener loop catches, so it ends without an error.
                this._cancelamentoEscuta.Cancel();
                if (App.ConfiguracaoCaseboard.ConexaoServidorAnalise.Tipo == BancoDeDados.SqlServer)
                {
                    if (this.DependencyChat != null)
                    {
                        this.DependencyChat.Stop();
                    }
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK,
                    MessageBoxImagem.Erro);
            }
        }
    }
}
