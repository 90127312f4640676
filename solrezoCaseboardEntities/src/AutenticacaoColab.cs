/*
 * Pairs a connection with a collaboration key. Both getters read through ChaveColab.UsuarioColab,
 * so ChaveColab and its user must be set before either getter is read.
 */
namespace _solrezo.Caseboard.Entities
{
    public class AutenticacaoColab
    {
        public Conexao ConexaoColab { get; set; }
        public ChaveColab ChaveColab { get; set; }

        public string UsuarioSolicitante
        {
            get
            {
                return ChaveColab.UsuarioColab.Login;
            }
        }

        public bool Administrador
        {
            get
            {
                return ChaveColab.UsuarioColab.Administrador;
            }
        }
    }
}
