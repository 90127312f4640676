/*
 * Identifies a collaboration user within a license through a client acronym, institution, license
 * ID, database name and the user.
 */
using _solrezo.Languages;
using System;

namespace _solrezo.Caseboard.Entities
{
    public class ChaveColab
    {
        public ChaveColab()
        {

        }

        /// <summary>
        /// Checks the license first and throws an Exception with a localized message when either
        /// argument is null. Instituicao is set only for a non-empty name and stays null otherwise.
        /// </summary>
        public ChaveColab(LicencaBancoDeLicencas licenca, UsuarioColab usuarioColab, string nomeInstituicao = "")
        {
            if (licenca != null)
            {
                Sigla = licenca.SiglaCliente;
                LicencaID = licenca.ID;
                Database = licenca.Database;
                if (!string.IsNullOrEmpty(nomeInstituicao))
                    Instituicao = nomeInstituicao;

                if (usuarioColab != null)
                    UsuarioColab = usuarioColab;
                else

                    throw new Exception(Lang.Message("Usuario_invalido_ou_vazio"));
            }
            else
                throw new Exception(Lang.Message("Licenca_invalida_ou_vazia"));
        }

        /// <summary>
        /// Takes the acronym and license ID from the user and sets Database to the fixed text
        /// "Database" instead of a license value. Instituicao is left unset.
        /// </summary>
        public ChaveColab(UsuarioColab usuarioColab)
        {
            if (usuarioColab != null)
            {
                UsuarioColab = usuarioColab;
                Sigla = usuarioColab.Sigla;
                LicencaID = usuarioColab.LicencaID;
                Database = "Database";
            }
            else
                throw new Exception(Lang.Message("Usuario_invalido_ou_vazio"));
        }

        public string Sigla { get; set; }
        public string Instituicao { get; set; }
        public string LicencaID { get; set; }
        public string Database { get; set; }

        public UsuarioColab UsuarioColab { get; set; }
    }
}
