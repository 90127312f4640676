/*
 * Passes virtual Active Directory users between callers and a data-access class built fresh on
 * each call from the given connection, turning a fetched data row into a Usuario.
 */
namespace _solrezo.Caseboard.BLL;

using System.Data;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;

public static class ActiveDirectoryBO
{
    public static void InserirNovoUsuarioVirtualAD(Usuario? usuarioAD, Conexao conexaoServidorAnalise)
    {
        try
        {
            var permissoesADDAL = new ActiveDirectoryDAL(conexaoServidorAnalise);
            // A null user is skipped without error, so nothing is inserted.
            if (usuarioAD != null)
            {
                permissoesADDAL.InserirNovoUsuarioVirtualAD(usuarioAD);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
            // The bare throw passes the original exception and stack trace on after the message is
            // logged.
            throw;
        }
    }


    public static Usuario? GetUsuarioVirtualAD(string nomeUsuario, Conexao conexaoServidorAnalise)
    {
        try
        {
            var permissoesADDAL = new ActiveDirectoryDAL(conexaoServidorAnalise);
            DataRow? result = permissoesADDAL.GetUsuarioVirtualAD(nomeUsuario);


            // No matching row means no user of that name, so null is returned.
            if (result != null)
            {
                // Every returned user gets TipoUsuarioAD set to ActiveDirectory.Usuario; a DBNull
                // in grupoid or usuarioid makes Convert.ToInt32 throw.
                var usuario = new Usuario()
                {
                    NomeCompleto = result["nome"].ToString(),
                    Login = result["login"].ToString(),
                    Email = result["email"].ToString(),
                    Telefone = result["telefone"].ToString(),
                    GrupoADVinculado = Convert.ToInt32(result["grupoid"]),
                    TipoUsuarioAD = ActiveDirectory.Usuario,
                    UsuarioID = Convert.ToInt32(result["usuarioid"])

                };
                return usuario;
            }

            return null;
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
            throw;
        }
    }
}
