/*
 * Builds the caseboard's context menus from WPF controls whose styles and icons are looked up by
 * key in the application's resources, so Application.Current must be available with those keys
 * loaded. CriarMenuDeContexto makes the root menu. Each CriarItem or CriarItemCheckBox overload
 * creates a MenuItem, appends it to the given parent and returns it, so a returned item can be
 * passed back as the parent to build a submenu. The CriarSeparador overloads add a styled
 * separator to either a root menu or a submenu, and icons are given either as a resource key or as
 * a ready ImageSource.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe para criar menu de contexto no caseboard
    /// </summary>
    public static class ContextMenuHelper
    {
        /// <summary>
        /// Cria menu de contexto
        /// </summary>
        public static ContextMenu CriarMenuDeContexto()
        {
            // cria menu de contexto copiando estilo já existente no caseboard
            var contextMenu = new ContextMenu
            {
                Style = Application.Current.Resources["MDContextMenu"] as Style,
            };

            return contextMenu;
        }

        /// <summary>
        /// Cria item de menu de contexto
        /// </summary>
        public static MenuItem CriarItem(object label, ItemsControl itemPai, string icone, RoutedEventHandler metodo = null, object tag = null)
        {
            // This overload uses the MDContextMenuItemCustom style for a header of any type, such
            // as a ready control; a string label binds to the string overload below instead,
            // because C# prefers the more specific parameter type.
            var menuItem = new MenuItem
            {
                Header = label,
                Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                Icon = new System.Windows.Controls.Image
                {
                    Source = Application.Current.Resources[icone] as ImageSource,
                    Stretch = System.Windows.Media.Stretch.Uniform,
                },
                Tag = tag,
                Height = 27
            };

            // The handler is optional; without it the item has no Click handler, and the caller
            // can still attach one to the returned item.
            if (metodo != null)
            {
                // Subscribing metodo.Invoke wraps the given handler in a new delegate, which runs
                // with this MenuItem as sender on each click.
                menuItem.Click += metodo.Invoke;
            }

            // Items are appended in call order, so callers must create them in the order they
            // should appear.
            itemPai.Items.Add(menuItem);
            return menuItem;
        }

        /// <summary>
        /// Cria item de menu de contexto
        /// </summary>
        public static MenuItem CriarItem(string label, ItemsControl itemPai, string icone, RoutedEventHandler metodo = null, object tag = null)
        {
            // The text overload uses the MDContextMenuItem style and the same fixed height of 27;
            // its icon key is resolved through the resources, and a key that does not give an
            // ImageSource leaves the image without a source.
            var menuItem = new MenuItem
            {
                Header = label,
                Style = Application.Current.Resources["MDContextMenuItem"] as Style,
                Icon = new System.Windows.Controls.Image
                {
                    Source = Application.Current.Resources[icone] as ImageSource,
                    Stretch = System.Windows.Media.Stretch.Uniform,
                },
                Tag = tag,
                Height = 27
            };

            if (metodo != null)
            {
                menuItem.Click += metodo.Invoke;
            }

            itemPai.Items.Add(menuItem);
            return menuItem;
        }

        /// <summary>
        /// Cria item de menu de contexto
        /// </summary>
        public static MenuItem CriarItem(object objeto, ItemsControl itemPai, ImageSource icone, RoutedEventHandler metodo = null, object tag = null)
        {
            // Takes the icon as an ImageSource directly, so no resource lookup happens, and sets
            // no Height, so the item keeps whatever height its style gives.
            var menuItem = new MenuItem
            {
                Header = objeto,
                Style = Application.Current.Resources["MDContextMenuItem"] as Style,
                Icon = new System.Windows.Controls.Image
                {
                    Source = icone,
                    Stretch = System.Windows.Media.Stretch.Uniform,
                },
                Tag = tag,
            };

            if (metodo != null)
            {
                menuItem.Click += metodo.Invoke;
            }

            itemPai.Items.Add(menuItem);
            return menuItem;
        }

        /// <summary>
        /// Cria item de menu de contexto
        /// </summary>
        public static MenuItem CriarItem(string label, ItemsControl itemPai, string icone, bool habilitado, RoutedEventHandler metodo = null)
        {
            // The habilitado flag sets IsEnabled, so the item can be shown greyed out; this
            // overload takes no tag.
            var menuItem = new MenuItem
            {
                Header = label,
                Style = Application.Current.Resources["MDContextMenuItem"] as Style,
                Icon = string.IsNullOrEmpty(icone) ? null : new System.Windows.Controls.Image
                {
                    Source = Application.Current.Resources[icone] as ImageSource,
                    Stretch = System.Windows.Media.Stretch.Uniform,
                },
                Margin = string.IsNullOrEmpty(icone) ? new Thickness(-27, 0, 0, 0) : new Thickness(0, 0, 0, 0),
                IsEnabled = habilitado,
                Height = 27
            };

            // A disabled item still carries its Click handler, which runs only once the item is
            // enabled.
            if (metodo != null)
            {
                menuItem.Click += metodo.Invoke;
            }

            itemPai.Items.Add(menuItem);
            return menuItem;
        }

        /// <summary>
        /// Cria item com checkbox de menu de contexto
        /// </summary>
        public static MenuItem CriarItemCheckBox(string label, string nome, ItemsControl itemPai, string icone, object tag = null, bool manterAbertoNoClick = false, RoutedEventHandler metodo = null, bool isChecked = false, object tagCheckBox = null)
        {
            // The header is a CheckBox named nome with the label as its content; tagCheckBox goes
            // on the CheckBox and tag on the MenuItem, so a handler whose sender is the CheckBox
            // reads tagCheckBox. manterAbertoNoClick keeps the menu open after a click, so several
            // boxes can be toggled in one visit.
            var menuItem = new MenuItem
            {
                Header = new CheckBox
                {
                    Name = nome,
                    Content = label,
                    IsChecked = isChecked,
                    Margin = new Thickness(-17, 0, 0, 0),
                    Tag = tagCheckBox,
                    Style = Application.Current.Resources["MaterialDesignDarkCheckBox"] as Style
                },
                Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                Icon = string.IsNullOrEmpty(icone) ? null : new System.Windows.Controls.Image
                {
                    Source = Application.Current.Resources[icone] as ImageSource,
                    Stretch = System.Windows.Media.Stretch.Uniform,
                },
                StaysOpenOnClick = manterAbertoNoClick,
                Tag = tag,
                Height = 27
            };

            // One handler is hooked to both Checked and Unchecked, so it runs on every toggle and
            // must read IsChecked to tell which. It is attached after IsChecked was set in the
            // initializer, so the initial state does not raise it.
            if (metodo != null)
            {
                ((CheckBox)menuItem.Header).Checked += metodo.Invoke;
                ((CheckBox)menuItem.Header).Unchecked += metodo.Invoke;
            }

            // The item is appended last to the parent and returned so the caller can keep a
            // reference to its CheckBox header.
            itemPai.Items.Add(menuItem);
            return menuItem;
        }

        /// <summary>
        /// Cria item com checkbox de menu de contexto
        /// </summary>
        public static MenuItem CriarItemCheckBox(string label, string nome, ItemsControl itemPai, ImageSource icone, object tag = null, bool manterAbertoNoClick = false, RoutedEventHandler metodo = null, bool marcado = true, object tagCheckBox = null)
        {
            // Unlike the resource-key overload, this one defaults marcado to true and always
            // creates an Image, even when icone is null.
            var menuItem = new MenuItem
            {
                Header = new CheckBox
                {
                    Name = nome,
                    Content = label,
                    IsChecked = marcado,
                    Margin = new Thickness(-17, 0, 0, 0),
                    Tag = tagCheckBox,
                    Style = Application.Current.Resources["MaterialDesignDarkCheckBox"] as Style
                },
                Style = Application.Current.Resources["MDContextMenuItemCustom"] as Style,
                Icon = new System.Windows.Controls.Image
                {
                    Source = icone,
                    Stretch = System.Windows.Media.Stretch.Uniform,
                },
                StaysOpenOnClick = manterAbertoNoClick,
                Tag = tag,
                Height = 27
            };

            // The handler is wired to both check events after the initial state is set, as in the
            // overload above.
            if (metodo != null)
            {
                ((CheckBox) menuItem.Header).Checked += metodo.Invoke;
                ((CheckBox) menuItem.Header).Unchecked += metodo.Invoke;
            }

            itemPai.Items.Add(menuItem);
            return menuItem;
        }

        /// <summary>
        /// Cria separador de menu de contexto
        /// </summary>
        public static void CriarSeparador(ContextMenu contextMenu)
        {
            // Adds the separator at the current end of the root menu, between the items created
            // before and after this call.
            contextMenu.Items.Add(new Separator
            {
                Style = Application.Current.Resources["MDSeparator"] as Style,
            });
        }

        /// <summary>
        /// Cria separador de menu de contexto
        /// </summary>
        public static void CriarSeparador(MenuItem contextMenu)
        {
            // Overload for submenus: the separator goes into the given MenuItem's own item list.
            contextMenu.Items.Add(new Separator
            {
                Style = Application.Current.Resources["MDSeparator"] as Style,
            });
        }
    }
}
