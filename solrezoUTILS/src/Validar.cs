using System.Text.RegularExpressions;


namespace _solrezo.UTILS
{
    /// <summary>
    /// Classe utilizada para validar os tipos de dados 
    /// existentes na solução
    /// </summary>
    public class Validar
    {
        /// <summary>
        /// Método utilizado para validar o email infomado pelo 
        /// usuario, caso o formato esteja incompleto ele 
        /// retornara falso, caso contrario será True
        /// </summary>
        public static bool Email(string email)
        {

            // The local part is either dot-separated runs without spaces, brackets, commas or
            // accented letters, or a quoted string; the domain is a bracketed IPv4 address or
            // labels ending in a letter suffix of at least two letters.
            Regex rgx = new Regex(@"^(([^<>()[\]\\.,;áàãâäéèêëíìîïóòõôöúùûüç:\s@\""]+(\.[^<>()[\]\\.,;áàãâäéèêëíìîïóòõôöúùûüç:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$");

            // A null argument throws ArgumentNullException instead of returning false.
            return rgx.IsMatch(email);


        }
    }
}
