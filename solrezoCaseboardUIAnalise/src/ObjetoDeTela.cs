using System.ComponentModel;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe base para objetos de tela que dão suporte a binding e a informação da necessidade de atualização gráfica por meio do evento PropertyChange
    /// Para utilizar a propriedade PropertyChange basta o objeto declarado nessa clase ter o método OnPropertyChanged devidamente invocado toda vez que uma de suas propriedades sofrer alteração no valor
    /// Deve-se configurar o binding usando a fonte de atualização UpdateSourceTrigger=PropertyChanged nodos binings do grid que contém a coluna que deve acompanhar esse objetos em uma coluna de checkbox
    /// </summary>
    public class ObjetoDeTela : INotifyPropertyChanged
    {

        /// <summary>
        /// Copying the handler is not done here, so a subscriber removed between the null check and
        /// the call could still be invoked on another thread.
        /// </summary>
        public void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
