/*
 * Holds an event record's type, table name, ids and event time, plus a short derived key,
 * IdObjetoPadrao. Setting IdObjeto, IdEntidadeLigadaA or IdEntidadeLigadaB recomputes that key
 * from the current ids. The key therefore reflects whichever of these was set last. It also
 * overwrites any value assigned directly through the IdObjetoPadrao setter.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ObjetoPadrao
    {
        private string _tipo;
        private string _nomeTabelaObjeto;
        private Guid _idObjeto;
        private Guid _idEntidadeLigadaA;
        private Guid _idEntidadeLigadaB;
        private string _idObjetoPadrao;
        private DateTime _dataHoraEvento;
        public ObjetoPadrao()
        {

        }

        public string Tipo
        {
            get
            {
                return _tipo;
            }
            set
            {
                _tipo = value;
            }
        }
        public string NomeTabelaObjeto
        {
            get
            {
                return _nomeTabelaObjeto;
            }
            set
            {
                _nomeTabelaObjeto = value;
            }
        }
        public Guid IdObjeto
        {
            get
            {
                return _idObjeto;
            }
            set
            {
                _idObjeto = value;
                CriaIdIbjetoPadrao();
            }
        }
        public Guid IdEntidadeLigadaA
        {
            get
            {
                return _idEntidadeLigadaA;
            }
            set
            {
                _idEntidadeLigadaA = value;
                CriaIdIbjetoPadrao();
            }
        }
        public Guid IdEntidadeLigadaB
        {
            get
            {
                return _idEntidadeLigadaB;
            }
            set
            {
                _idEntidadeLigadaB = value;
                CriaIdIbjetoPadrao();
            }
        }
        public string IdObjetoPadrao
        {
            get
            {
                return _idObjetoPadrao;
            }
            set
            {
                _idObjetoPadrao = value;
            }
        }
        public DateTime DataHoraEvento
        {
            get
            {
                return _dataHoraEvento;
            }
            set
            {
                _dataHoraEvento = value;
            }
        }

        /// <summary>
        /// Builds the key from five-character prefixes of the Guid strings. When neither linked id
        /// begins with "00000", the two prefixes are joined; for example, A "1a2b3..." and B
        /// "4c5d6..." give "1a2b34c5d6". Otherwise the first five characters of IdObjeto are used.
        /// </summary>
        private void CriaIdIbjetoPadrao()
        {
            string _idObjetoPadrao = "";

            if (_idEntidadeLigadaA.ToString().Substring(0, 5) != "00000" && _idEntidadeLigadaB.ToString().Substring(0, 5) != "00000")
            {
                _idObjetoPadrao = _idEntidadeLigadaA.ToString().Substring(0, 5);
                _idObjetoPadrao = _idObjetoPadrao + _idEntidadeLigadaB.ToString().Substring(0, 5);
            }
            else
            {
                _idObjetoPadrao = _idObjeto.ToString().Substring(0, 5);
            }

            // The local variable shadows the field, so only this assignment stores the result.
            this._idObjetoPadrao = _idObjetoPadrao;
        }

    }
}
