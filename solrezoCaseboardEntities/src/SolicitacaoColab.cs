/*
 * Wraps a collaboration key and the list of users for a collaboration request.
 */
using _solrezo.Languages;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    public class SolicitacaoColab
    {
        public SolicitacaoColab()
        {
        }

        public SolicitacaoColab(LicencaBancoDeLicencas licencaBancoDeLicencas, Usuario usuario, string nomeInstituicao)
        {
            // Builds a UsuarioColab from the license, user and institution, then a ChaveColab from
            // it. The institution name goes to the user, not to the key, so ChaveColab.Instituicao
            // stays unset.
            ChaveColab = new ChaveColab(licencaBancoDeLicencas, new UsuarioColab(licencaBancoDeLicencas, usuario, nomeInstituicao));
        }

        public ChaveColab ChaveColab { get; set; }
        
        public List<UsuarioColab> Usuarios { get; set; } = new List<UsuarioColab>();

        public string UsuarioSolicitante
        {
            get
            {
                // ChaveColab and its user must be set, because the getter reads through both.
                return ChaveColab.UsuarioColab.Login;
            }
        }

    }
}
