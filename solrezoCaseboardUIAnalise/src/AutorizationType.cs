namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The values of WsRequisicao.Autorization (an int, as stored): 1 api key, 2 bearer token, 3 basic auth; any
    /// other value sends no authorization (see ItemRequisicao).
    /// </summary>
    public static class AutorizationType
    {
        public const int ApiKey = 1;
        public const int Bearer = 2;
        public const int BasicAuth = 3;
    }
}
