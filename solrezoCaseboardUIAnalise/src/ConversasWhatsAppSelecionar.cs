/*
 * Wraps one Chat and its Dispositivo as a bindable list entry. The constructor builds a two-line
 * label from the chat's name and identifier, copies the group flag and the device colour, and
 * marks the entry selected. It then resolves a contact picture by matching the chat's image name
 * against the device's file list. When the chat has no image name or no file matches, the shared
 * "Contato_Desconhecido" application resource is used. Only Selecionado raises PropertyChanged, so
 * bindings see later selection changes but not changes to the other properties.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConversasWhatsAppSelecionar : INotifyPropertyChanged
    {
        public ConversasWhatsAppSelecionar(Chat conversa, Dispositivo dispositivo)
        {
            Texto = conversa.Nome + " \n(" + conversa.Identificador + ")";
            Conversa = conversa;
            Dispositivo = dispositivo;
            Grupo = conversa.Grupo;
            Cor = dispositivo.Cor;
            Selecionado = true;

            //Carrega a foto
            if (!string.IsNullOrEmpty(conversa.Imagem))
            {
                string foto = string.Empty;
                // The first file whose name contains the image value wins, so "abc" also matches
                // "abc_thumb.jpg". The null-conditional yields null when nothing matches, which
                // the next check treats as missing.
                foto = dispositivo.ListaArquivos.FirstOrDefault(s => s.Name.Contains(conversa.Imagem))?.FullName;

                if (!string.IsNullOrEmpty(foto))
                {
                    Imagem = ImagemHelper.imagemBitmapDeUriString(foto);
                }
                else
                {
                    Imagem = Application.Current.Resources["Contato_Desconhecido"] as ImageSource;
                }
            }
            else
            {
                Imagem = Application.Current.Resources["Contato_Desconhecido"] as ImageSource;
            }
        }

        private bool _selecionado;
        public bool Selecionado
        {
            get
            {
                return _selecionado;
            }
            set
            {
                // The event is raised even when the value is unchanged.
                _selecionado = value;
                OnPropertyChanged("Selecionado");
            }
        }
        public string Texto { get; set; }
        public bool Grupo { get; set; }
        public Chat Conversa { get; set; }
        public Dispositivo Dispositivo { get; set; }
        public Brush Cor { get; set; }
        public ImageSource Imagem { get; set; }

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(property)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
