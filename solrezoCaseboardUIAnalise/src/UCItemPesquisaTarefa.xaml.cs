/*
 * User control that shows one task search result; its ItemTarefa dependency property holds the
 * ItemPesquisaTarefa so XAML can bind to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCItemPesquisaTarefa.xaml
    /// </summary>
    public partial class UCItemPesquisaTarefa : UserControl
    {
        #region DEPENDENCY PROPERTIES

        /// <summary>
        /// The field is called ItemBind, but the property is registered as "ItemTarefa", which is
        /// the name bindings must use.
        /// </summary>
        public static readonly DependencyProperty ItemBind = DependencyProperty.Register("ItemTarefa", typeof(ItemPesquisaTarefa), typeof(UCItemPesquisaTarefa));
        public ItemPesquisaTarefa ItemTarefa
        {
            get { return (ItemPesquisaTarefa)GetValue(ItemBind); }
            set { SetValue(ItemBind, value); }
        }
        #endregion

        public UCItemPesquisaTarefa()
        {
            InitializeComponent();
        }
    }
}
