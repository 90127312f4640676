/*
 * Two WPF tree view items, one for an auxiliary table and one for a join field, each carrying its
 * bind object so a tree node leads back to the bind data it shows.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public class TreeViewItemCampoAuxiliar : TreeViewItem
    {
        private BindProxyRelacaoTabelaAuxiliar _bindCamposJoin;
        public BindProxyRelacaoTabelaAuxiliar BindComposJoin
        {
            get
            {
                // This lazy creation means the property never returns null, even after null is
                // assigned; the new relation bind starts with its default values.
                if (_bindCamposJoin == null)
                    _bindCamposJoin = new BindProxyRelacaoTabelaAuxiliar();

                return _bindCamposJoin;
            }
            set
            {
                _bindCamposJoin = value;
            }
        }

    }

    [Serializable]
    public class TreeViewItemTabelaAuxiliar : TreeViewItem
    {
        private BindProxyTabelaAuxiliar _bindTabelaAuxiliar;
        public BindProxyTabelaAuxiliar BindTabelaAuxiliar
        {
            get
            {
                // The same lazy rule applies here: the first read, or a read after assigning null,
                // creates an empty table bind.
                if (_bindTabelaAuxiliar == null)
                    _bindTabelaAuxiliar = new BindProxyTabelaAuxiliar();

                return _bindTabelaAuxiliar;
            }
            set
            {
                _bindTabelaAuxiliar = value;
            }
        }

    }
}
