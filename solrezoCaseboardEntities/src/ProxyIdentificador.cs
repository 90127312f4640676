/*
 * Holds a proxy configuration's identity and its composite key, which is kept both as a ProxyKey
 * list and as a delimited string. Assigning a non-empty string parses it into the lazily created
 * list through RecriaHashtablePKProxy.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{

    [Serializable()]
    public class ProxyIdentificador
    {
        public long IdConfiguracaoProxy { get; set; }

        public string NomeConfiguracaoProxy { get; set; }

        public string IdBindProxy { get; set; }
        private List<ProxyKey> _chavePrimariaProxy;

        public List<ProxyKey> ChavePrimariaProxy
        {
            get
            {
                if (_chavePrimariaProxy == null)
                {
                    _chavePrimariaProxy = new List<ProxyKey>();
                }

                return _chavePrimariaProxy;
            }
            set { _chavePrimariaProxy = value; }
        }

        private string _chavePrimariaProxyString;

        public string ChavePrimariaProxyString
        {
            get { return _chavePrimariaProxyString; }
            set
            {
                _chavePrimariaProxyString = value;
                if (!string.IsNullOrEmpty(_chavePrimariaProxyString))
                {
                    RecriaHashtablePKProxy();
                }
            }
        }

        public void RecriaHashtablePKProxy()
        {
            // Entries are split on ';' and then on ':' as Campo:Valor:Tabela, so "A:1:T1;B:2:T2"
            // yields two keys. An entry with fewer than three parts, such as the empty one a
            // trailing ';' leaves, throws IndexOutOfRangeException.
            var pk = _chavePrimariaProxyString.Split(';');

            // The list is rebuilt only when the entry count differs, so a new string with as many
            // entries as before keeps the old keys.
            if (ChavePrimariaProxy.Count != pk.Length)
            {
                ChavePrimariaProxy.Clear();
                for (int i = 0; i < pk.Length; i++)
                {
                    var additional = pk[i].Split(':');
                    ProxyKey chaveProxy = new ProxyKey();
                    chaveProxy.Campo = additional[0];
                    chaveProxy.Valor = additional[1];
                    chaveProxy.Tabela = additional[2];

                    ChavePrimariaProxy.Add(chaveProxy);
                }
            }
        }
    }
}
