/*
 * Wraps a FotoFace with a similarity score for display in a WPF list or grid. Its read-only
 * properties are derived on every read: a 100x100 image of the face crop, the score as percentage
 * text, a bar length, a colour band and a colour for the data source. Only Selecionado raises
 * PropertyChanged, so the derived properties do not refresh in the view when Semelhanca, Face or
 * Fonte change.
 */
namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class FotoFaceSemelhanca : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _selecionado = false;

        public FotoFace  Face { get; set; }
        public Objeto ObjetoFotoFace { get; set; }
        public double Semelhanca { get; set; }
        public string TempoVideo { get; set; }
        public bool Selecionado 
        { 
            get => _selecionado; 
            set 
            { 
                _selecionado = value; 
                // Raising the event lets a bound checkbox or row selection follow changes made in
                // code.
                NotifyPropertyChanged("Selecionado"); 
            }
        }
        /// <summary>
        /// The bitmap is rebuilt from Face.ImagemFace on every read, so Face must be set.
        /// </summary>
        public System.Windows.Media.ImageSource Imagem { get { return _solrezo.UTILS.ImagemHelper.ByteArrayToBitmapImage(Face.ImagemFace, 100, 100); } }
        /// <summary>
        /// The "0" format rounds to a whole number, so 87.6 gives "88%".
        /// </summary>
        public string ValorFormatado { get => Semelhanca.ToString("0") + "%"; }
        /// <summary>
        /// The int cast happens before the integer division. For 87.6: 87.6 * 66 = 5781.6,
        /// truncated to 5781, and 5781 / 100 = 57. A score of 100 maps to 66.
        /// </summary>
        public int ProporcaoSemelhanca { get => (int)(Semelhanca * 66) / 100; }

        /// <summary>
        /// Bands: below 30 is red, 30 up to 60 gold, 60 up to 80 yellow-green, and 80 or more
        /// green.
        /// </summary>
        public System.Windows.Media.Brush CorSemelhanca
        {
            get
            {
                if (Semelhanca < 30)
                    return System.Windows.Media.Brushes.IndianRed;

                if (Semelhanca < 60)
                    return System.Windows.Media.Brushes.Gold;

                if (Semelhanca < 80)
                    return System.Windows.Media.Brushes.YellowGreen;

                return System.Windows.Media.Brushes.Green;

            }

        }
        public FonteDeDadosFaces Fonte { get; set; }
        public string _fonte { get => EnumsTransform.RetornaStringFonteDeDadosFaces(Fonte); } //usado no gride por questões de formatação
        public string Guid { get; set; }
        public System.Windows.Media.SolidColorBrush CorFonteDeDados { get => GetCorFonteDeDados(); } 
        //a cor depende da fonte de dados do reconhecimento, banco de dados, pasta ou vídeo
        private System.Windows.Media.SolidColorBrush GetCorFonteDeDados()
        {            
            // Each read parses a new brush from its hex text. Any Fonte not listed gives black.
            switch (Fonte)
            {                
                case FonteDeDadosFaces.BancoDeDados:
                    return (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#394E63"));
                case FonteDeDadosFaces.Pasta:
                    return (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#FFE4B31E"));
                case FonteDeDadosFaces.Video:
                    return (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom("#2FA7B7"));
                default:
                    return System.Windows.Media.Brushes.Black;                    
            }
        }
        public void NotifyPropertyChanged(string info)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(info));
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
