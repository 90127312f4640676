using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// This machine's identifier for licensing: the activation code SEC's Licenca derives from the machine.
    /// </summary>
    public static class HardwareHelper
    {
        public static string GetHardwareID()
        {
            return Licenca.GeraCodigoAtivacao();
        }
    }
}
