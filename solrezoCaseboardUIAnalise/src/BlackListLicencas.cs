using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The licence-server keys that are blocked: a licence bank whose ID is listed is refused. No list of
    /// blocked keys ships with the code, so none is listed; the key itself is still checked by SEC's Licenca.
    /// </summary>
    public class BlackListLicencas
    {
        public List<string> ChavesBloqueadas { get; } = new List<string>();
    }
}
