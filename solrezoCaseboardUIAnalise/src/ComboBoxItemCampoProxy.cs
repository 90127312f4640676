/*
 * A WPF combo box item that carries a CampoProxy, so a selected entry can hand back the field
 * object it stands for.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    class ComboBoxItemCampoProxy : ComboBoxItem
    {
        CampoProxy _campoProxy;
        public CampoProxy CampoProxy
        {
            get
            {
                // The proxy is created on first read, or after null is assigned, so the getter
                // never returns null.
                if (_campoProxy == null)
                    _campoProxy = new CampoProxy();

                return _campoProxy;
            }
            set
            {
                _campoProxy = value;
            }
        }
    }
}
