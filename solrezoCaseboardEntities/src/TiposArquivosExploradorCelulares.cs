using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// File category of a phone extraction's file (hash comparison, file explorer).
    /// </summary>
    [Serializable]
    public enum TiposArquivosExploradorCelulares
    {
        Nenhum,
        Imagem,
        Audio,
        Video,
        Documento,
        Texto,
        BancosDeDados,
        Configuracoes,
        Erro,
        ARQUIVO_AUDIO_VIDEO
    }
}
