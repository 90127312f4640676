// Stand-in for AdoNetCore.AseClient (not served): the provider factory the App registers for Sybase ASE.
// No ASE driver is rebuilt, so the factory creates no connection (DbProviderFactory's defaults).
using System.Data.Common;

namespace AdoNetCore.AseClient
{
    public sealed class AseClientFactory : DbProviderFactory
    {
        public static readonly AseClientFactory Instance = new AseClientFactory();
    }
}
