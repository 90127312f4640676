/*
 * A checkbox row for one chat of one device, set up the same way as the Messenger row: label,
 * device colour, Tag pair and a picture from the device's file list when the name matches.
 * Selecionado starts true and is rewritten from the checkbox by the Checked handler.
 * UCFiltroMensagensMessenger finds these rows among its stack children and drives ckSelecionado
 * and Visibility directly.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCCheckboxConversasWhatsAppSelecionar.xaml
    /// </summary>
    public partial class UCCheckboxConversasWhatsAppSelecionar : UserControl
    {
        public bool Selecionado { get; set; } = true;
        public bool Grupo { get; set; }
        public Chat Conversa { get; set; }
        public Dispositivo Dispositivo { get; set; }

        public UCCheckboxConversasWhatsAppSelecionar(Chat conversa, Dispositivo dispositivo)
        {
            InitializeComponent();

            tbContato.Text = conversa.Nome + " \n(" + conversa.Identificador + ")";
            // Tag carries the device/chat pair so holders of the control can read both without the
            // typed properties.
            Tag = new Dictionary<Dispositivo, Chat>() { { dispositivo, conversa } };
            Conversa = conversa;
            Dispositivo = dispositivo;
            Grupo = conversa.Grupo;
            grdCor.Background = dispositivo.Cor;

            //Carrega a foto
            if (!string.IsNullOrEmpty(conversa.Imagem))
            {
                string foto = string.Empty;
                foto = dispositivo.ListaArquivos.FirstOrDefault(s => s.Name.Contains(conversa.Imagem))?.FullName;
                if (!string.IsNullOrEmpty(foto))
                {
                    imgContato.Source = ImagemHelper.imagemBitmapDeUriString(foto);
                }
            }
        }

        private void ckSelecionado_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?, and comparing it with true maps both false and null
            // (indeterminate) to false.
            Selecionado = ckSelecionado.IsChecked == true;
        }
    }
}
