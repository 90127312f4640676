/*
 * Hosts the images panel and does nothing beyond loading its markup.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCImagesPanel
    {
        public UCImagesPanel()
        {
            InitializeComponent();
        }
    }
}
