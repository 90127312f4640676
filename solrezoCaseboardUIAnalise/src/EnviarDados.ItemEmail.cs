/*
 * Pairs two strings with a FileInfo in one mutable object, filled in through a single constructor.
 */
using _solrezo.Caseboard.Entities;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Chat = _solrezo.Caseboard.Entities.Chat;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EnviarDados : ChromelessWindow
    {
    }

    public class ItemEmail
    {
        /// <summary>
        /// Stores its arguments unchecked, so null values pass straight into the properties.
        /// </summary>
        public ItemEmail(string dispositivo, string contaEmail, FileInfo arquivoEmail)
        {
            Dispositivo = dispositivo;
            Email = contaEmail;
            ArquivoEmail = arquivoEmail;
        }

        public string Dispositivo { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Holds a path reference only; nothing here opens the file or checks that it exists.
        /// </summary>
        public FileInfo ArquivoEmail { get; set; }
    }
}
