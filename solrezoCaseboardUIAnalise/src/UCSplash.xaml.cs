/*
 * A splash panel whose icon and text are exposed as dependency properties, so XAML can set or bind
 * them.
 */
#region USING'S
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCSplash : UserControl
    {
        #region ATTRIBUTES
        /// <summary>
        /// Both properties are registered without metadata, so they start null until set.
        /// </summary>
        private static readonly DependencyProperty IconeProperty = DependencyProperty.Register("Icone", typeof(ImageSource), typeof(UCSplash));
        private static readonly DependencyProperty TextoProperty = DependencyProperty.Register("Texto", typeof(String), typeof(UCSplash));

        public ImageSource Icone
        {
            get { return (ImageSource)GetValue(IconeProperty); }
            set { SetValue(IconeProperty, value); }
        }

        public String Texto
        {
            get { return (String)GetValue(TextoProperty); }
            set { SetValue(TextoProperty, value); }
        }
        #endregion

        #region CONSTRUCTORS

        public UCSplash()
        {
            InitializeComponent();
        }
        #endregion
    } // Class UCSplash

} // Namespace _solrezo.Caseboard.UI.Analise
