/*
 * Searches the WPF visual tree around a given element, and makes deep copies of objects through a
 * JSON round trip. The parent lookups walk upward with VisualTreeHelper.GetParent and stop at the
 * first ancestor that fits. The child lookups either scan direct children only or recurse depth
 * first through every descendant. Except for FindChild and FindVisualChildren, the typed lookups
 * only accept elements that are FrameworkElement, and the single-result lookups return null when
 * nothing matches.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace _solrezo.UTILS
{
    public static class ObjetoVisualHelper
    {
        public static object DuplicarObjeto(object objeto)
        {
            // Copies by serializing to JSON and deserializing into the runtime type of the
            // argument. Only what Json.NET writes and reads (by default public properties and
            // fields) reaches the copy, and nested objects become new instances. A null argument
            // throws, since GetType is called on it.
            return Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(objeto), objeto.GetType());
        }

        /// <summary>
        /// Localiza um parent de um controle.
        /// </summary>
        /// <typeparam name="T">parent esperado</typeparam>
        /// <param name="child">win</param>
        public static T LocalizarParent<T>(this DependencyObject child)
            where T : DependencyObject
        {

            // If child has no visual parent, the loop still runs once and then calls GetParent
            // with null, which throws. This catch turns that, and a child that is not a Visual,
            // into a null result.
            try
            {
                if (child == null) return null;

                T target = null;
                // The search begins at the parent, so child itself is never returned even when it
                // is a T.
                var parent = VisualTreeHelper.GetParent(child);
                do
                {
                    // as binds before is, so this tests (parent as FrameworkElement) is T: an
                    // ancestor that is not a FrameworkElement never matches, whatever T is.
                    if (parent as FrameworkElement is T)
                    {
                        target = (T)parent;
                        break;
                    }
                    else parent = VisualTreeHelper.GetParent(parent);
                } while (parent != null);
                return target;
            }
            catch { return null; }
        }

        public static T LocalizarParentPorNome<T>(this DependencyObject child, string nome)
            where T : DependencyObject
        {

            if (child == null) return null;

            T target = null;
            var parent = VisualTreeHelper.GetParent(child);
            // There is no catch in this method, so this check is what keeps GetParent from being
            // called with null; a child that is not a visual still throws.
            if (parent == null) return null;
            do
            {
                FrameworkElement fe = parent as FrameworkElement;
                // Both name and type must match; an ancestor with that name but another type is
                // passed over and the walk continues upward.
                if (fe != null && fe.Name == nome && fe is T)
                {
                    target = (T)parent;
                    break;
                }
                else parent = VisualTreeHelper.GetParent(parent);
            } while (parent != null);
            return target;

        }

        public static T LocalizaChild<T>(this DependencyObject objeto)
            where T : DependencyObject
        {

            T valor = null;

            if (objeto == null)
            {
                return null;
            }

            // Only direct children are scanned, not deeper descendants; the first FrameworkElement
            // child that is a T is returned.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(objeto); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(objeto, i);
                if (child as FrameworkElement is T)
                {
                    valor = (T)child;
                    break;
                }
            }

            return valor;
        }

        public static T LocalizaChildPorNome<T>(this DependencyObject objetoPai, string nomeFilho)
            where T : DependencyObject
        {

            T valor = null;

            if (objetoPai == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(objetoPai); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(objetoPai, i);
                FrameworkElement fe = child as FrameworkElement;
                // fe is null for children that are not FrameworkElement, so is T is false and
                // fe.Name is never read on null.
                if ((fe is T)
                    && fe.Name == nomeFilho)
                {
                    valor = (T)child;
                    break;
                }
            }

            return valor;
        }

        public static DependencyObject FindChild(this DependencyObject reference, string childName, System.Type childType)
        {
            if ((string.IsNullOrEmpty(childName)) || (reference == null))
            {
                return null;
            }

            int childCount = VisualTreeHelper.GetChildrenCount(reference);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(reference, i);
                // The type must equal childType exactly, so subclasses do not match; a child with
                // the right name but another type is still searched below.
                if (child.GetType() == childType)
                {
                    FrameworkElement fe = child as FrameworkElement;
                    if (fe != null)
                    {
                        if (fe.Name == childName)
                        {
                            return child;
                        }
                    }
                }

                // Depth first: a child is tested before its own subtree, and its whole subtree
                // before the next sibling, so the first match in that order is returned.
                DependencyObject match = FindChild(child, childName, childType);
                if (match != null)
                {
                    return match;
                }
            }

            return null;
        }

        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // Lazy iterator: nothing is walked until enumeration, and results come in the same
                // depth-first order as FindChild. is T accepts subclasses and any
                // DependencyObject, not just FrameworkElement, and a matching element's own
                // descendants are still visited.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }


    }
}
