/*
 * Groups a proxy connection, a board configuration row and the list of BindProxyItem bindings in
 * one internal serializable class. Each getter creates an empty object on first read when its
 * field is null. Setting a property to null therefore lasts only until the next read.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    class ProxyConfiguration
    {
        private ProxyConnection _proxyConnection;
        private BoardBanco _boardConfiguracao;
        private List<BindProxyItem> _bindsProxy;

        public ProxyConnection ProxyConnection
        {
            get
            {
                if (_proxyConnection == null)
                    _proxyConnection = new ProxyConnection();

                return _proxyConnection;
            }
            set
            {
                _proxyConnection = value;
            }
        }

        public BoardBanco BoardConfiguracao
        {
            get
            {
                if (_boardConfiguracao == null)
                    _boardConfiguracao = new BoardBanco();

                return _boardConfiguracao;
            }
            set
            {
                _boardConfiguracao = value;
            }
        }


        public List<BindProxyItem> BindsProxy
        {
            get
            {
                if (_bindsProxy == null)
                    _bindsProxy = new List<BindProxyItem>();

                // Returns the live list, so adding to it changes this configuration directly.
                return _bindsProxy;
            }
            set
            {
                _bindsProxy = value;
            }
        }

    }
}
