using System.Threading;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Asks for cancel confirmation once per instance; LockMessageBox stops the question from
    /// appearing again.
    /// </summary>
    public class ManipuladorDeProcessamento
    {
        public bool LockProcessamento { get; set; }
        public bool LockMessageBox { get; set; }

        public bool FoiCancelado { get; set; }

        public void ManipularProcessamento(CancellationTokenSource cancelToken, UCProgressBar ucProgressbar)
        {
            //Se for a primeira vez que foi click em Cancelar, abre uma janela questionando se o usuario deseja cancelar
            if (cancelToken != null && this.LockMessageBox == false)
            { 
                this.LockProcessamento = true;

                MessageBoxResult messageBoxResult = CbMessageBox.Show(Languages.Lang.Message("Gostaria_de_cancelar_o_processamento"), Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

                //Caso o usuario selecione "sim", cancela o processamento
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    this.LockProcessamento = false;

                    this.FoiCancelado = true;

                    //Mostra a progressbar do cancelamento somente se foi yes
                    if (FoiCancelado)
                    {
                        ucProgressbar.InicializarProgressBar(Languages.Lang.Label("Cancelando"), 0, true);
                        ucProgressbar.AtualizarProgresso(Languages.Lang.Label("Cancelando"));
                        
                        // Blocks the calling thread for one second so the "cancelling" progress
                        // stays visible before Cancel fires.
                        Thread.Sleep(1000);
                    }

                    cancelToken.Cancel();
                }

                if (messageBoxResult == MessageBoxResult.No)
                {
                    this.LockProcessamento = false;
                }

                // Set after any answer, including No, so later clicks on Cancel do nothing.
                this.LockMessageBox = true;
            }
        }
    }
}
