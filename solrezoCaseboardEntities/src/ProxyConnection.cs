/*
 * Holds one proxy's connection settings: numeric ID, name, connection string, provider, table
 * user, user source, and whether the proxy is used in visual search or is read-only. Every
 * property stores and returns its value as given, with no checks or conversions. All but
 * SomenteLeitura keep that value in a private field, and SomenteLeitura is auto-implemented.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class ProxyConnection
    {
        private int _proxyID;
        private string _nome;
        private string _connectionString;
        private bool _usarNaBuscaVisual;
        private string _provider;
        private string _usuarioTabelas;
        private string _fonteUsuario;

        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        public int ProxyID
        {
            get
            {
                return _proxyID;
            }
            set
            {
                _proxyID = value;
            }
        }

        public string Nome
        {
            get
            {
                return _nome;
            }
            set
            {
                _nome = value;
            }
        }

        /// <summary>
        /// Any string, including null, is stored unchanged.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                _connectionString = value;
            }
        }

        /// <summary>
        /// Defaults to false on a new instance, as SomenteLeitura does.
        /// </summary>
        public bool UsarNaBuscaVisual
        {
            get
            {
                return _usarNaBuscaVisual;
            }
            set
            {
                _usarNaBuscaVisual = value;
            }
        }

        public string Provider
        {
            get
            {
                return _provider;
            }
            set
            {
                _provider = value;
            }
        }

        public string UsuarioTabelas
        {
            get
            {
                return _usuarioTabelas;
            }
            set
            {
                _usuarioTabelas = value;
            }
        }

        public string FonteUsuario
        {
            get
            {
                return _fonteUsuario;
            }
            set
            {
                _fonteUsuario = value;
            }
        }

        public bool SomenteLeitura { get; set; }
    }
}
