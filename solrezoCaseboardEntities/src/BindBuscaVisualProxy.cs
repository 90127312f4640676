/*
 * Links a canvas object, a related canvas object and a proxy object to one BindProxyItem for
 * visual search. Each of the three ID getters generates a 10-character ShortID the first time it
 * is read while empty, stores it, and returns the same value afterwards. The BindProxyItem getter
 * likewise creates an instance on its first read while null. None of these getters hands back an
 * empty or null field as it is.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class BindBuscaVisualProxy
    {
        private string _objetoIDCanvas;
        private string _objetoIDCanvasRelacionado;
        private string _objetoIDProxy;
        private BindProxyItem _bindProxyItem;

        public string ObjetoIDCanvas
        {
            get
            {
                // Setting null or an empty string is accepted, but the next read replaces it with
                // a freshly generated ID. A read before and a read after such a set therefore
                // return different IDs.
                if (string.IsNullOrEmpty(_objetoIDCanvas))
                    _objetoIDCanvas = UTILS.ShortID.Generate(10, false, false);
                return _objetoIDCanvas;
            }
            set
            {
                _objetoIDCanvas = value;
            }
        }

        public string ObjetoIDCanvasRelacionado
        {
            get
            {
                if (string.IsNullOrEmpty(_objetoIDCanvasRelacionado))
                    _objetoIDCanvasRelacionado = UTILS.ShortID.Generate(10, false, false);
                return _objetoIDCanvasRelacionado;
            }
            set
            {
                _objetoIDCanvasRelacionado = value;
            }
        }

        public string ObjetoIDProxy
        {
            get
            {
                if (string.IsNullOrEmpty(_objetoIDProxy))
                    _objetoIDProxy = UTILS.ShortID.Generate(10, false, false);
                return _objetoIDProxy;
            }
            set
            {
                _objetoIDProxy = value;
            }
        }

        public BindProxyItem BindProxyItem
        {
            get
            {
                // The new BindProxyItem receives its own generated ID in its constructor.
                if (_bindProxyItem == null)
                {
                    _bindProxyItem = new BindProxyItem();
                }
                return _bindProxyItem;
            }
            set
            {
                _bindProxyItem = value;
            }
        }
    }
}
