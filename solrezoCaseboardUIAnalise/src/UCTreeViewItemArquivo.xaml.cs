/*
 * Tree view entry for a task file; it keeps the file record and shows the file name with an icon
 * chosen from that name.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTreeViewItemArquivo.xaml
    /// </summary>
    public partial class UCTreeViewItemArquivo : UserControl
    {
        public _solrezo.Caseboard.Entities.ArquivoTarefa ArquivoTarefa { get; set; }

        public UCTreeViewItemArquivo(Entities.ArquivoTarefa arquivo)
        {
            InitializeComponent();
            ArquivoTarefa = arquivo;
            // Only the part after the last backslash is shown, for example "C:\docs\a.pdf" gives
            // "a.pdf"; a name with no backslash is shown whole.
            this.tbNome.Text = arquivo.NomeArquivo.Split("\\").Last();
            this.imgIcone.Source = UTILS.ImagemHelper.FindIconForFilename(arquivo.NomeArquivo, true);
        }
    }
}
