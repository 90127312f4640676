/*
 * A WPF user control that shows how many faces are selected and slides itself in or out depending
 * on the face mode. SetQuantidade stores the count and picks a localized label, exposing both
 * through dependency properties. HabilitarAnimacaoDeControleFacesParaPesquisa animates the
 * control's height and opacity over half a second.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    using _solrezo.Languages;

    public partial class UCFacesSelecionadas : UserControl
    {
        public int Quantidade
        {
            get => (int)GetValue(QuantidadeProperty);
            set => SetValue(QuantidadeProperty, value);
        }

        public string Texto
        {
            get => (string)GetValue(TextoProperty);
            set => SetValue(TextoProperty, value);
        }

        private static readonly DependencyProperty QuantidadeProperty
            = DependencyProperty.Register(
                nameof(Quantidade),
                typeof(int),
                typeof(UCFacesSelecionadas));

        private static readonly DependencyProperty TextoProperty
            = DependencyProperty.Register(
                nameof(Texto),
                typeof(string),
                typeof(UCFacesSelecionadas));

        public UCFacesSelecionadas()
        {
            this.InitializeComponent();
        }

        internal void SetQuantidade(int quantidade)
        {
            this.Quantidade = quantidade;
            // Zero gets its own label. Any other count, such as 3, is passed as the text "3" to
            // the plural label.
            this.Texto = this.Quantidade.Equals(0) ?
                            Lang.Label("Nenhuma_face_selecionada") :
                            Lang.Label("P0_faces_selecionadas", this.Quantidade.ToString());
        }

        internal void HabilitarAnimacaoDeControleFacesParaPesquisa(FuncaoFaces tipo)
        {
            // Any FuncaoFaces value not listed below keeps these defaults. The control then
            // collapses to height 0 while still fading in from 0 to 1.
            int altura = 0;
            bool esconder = false;
            switch (tipo)
            {
                case FuncaoFaces.Pesquisar:
                case FuncaoFaces.Nenhum:
                    altura = 50;
                    esconder = false;
                    break;
                case FuncaoFaces.Cluster:
                case FuncaoFaces.AnaliseDeVinculos:
                    altura = 0;
                    esconder = true;
                    break;
            }

            // Only the end value is given, so the height animates from whatever it is now.
            // Starting this replaces any height animation already running.
            var heightAnimation = new DoubleAnimation(altura, new Duration(System.TimeSpan.FromSeconds(0.5)));
            this.BeginAnimation(HeightProperty, heightAnimation);

            // Both opacity animations set an explicit start value, so the control jumps to 1 or 0
            // before fading, even if it is already at the target.
            DoubleAnimation opacityAnimation;
            if (esconder)
            {
                opacityAnimation = new DoubleAnimation(1, 0, new Duration(System.TimeSpan.FromSeconds(0.5)));
            }
            else
            {
                opacityAnimation = new DoubleAnimation(0, 1, new Duration(System.TimeSpan.FromSeconds(0.5)));
            }

            this.BeginAnimation(OpacityProperty, opacityAnimation);
        }
    }
}
