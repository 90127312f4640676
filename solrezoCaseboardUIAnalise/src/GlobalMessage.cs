namespace _solrezo.Caseboard.DAO
{
    /// <summary>
    /// Message keys (Lang.Message) that the board sidebars name through the GM alias.
    /// </summary>
    public static class GlobalMessage
    {
        public const string MsgPainelDeteccaoDeComunidadesSemComunidadesDetectadas = "Nenhuma_comunidade_detectada";
    }
}
