/*
 * Catalogues the kinds of phone data that can be read, grouped by source: calls, contacts, group
 * chats, SMS stores, messages, browser history, searches, networks, and combined or device-level
 * extracts. Values are implicit, so each member's number depends on every member above it, and
 * adding a member anywhere but the end renumbers the rest.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum DadosCelular : int
    {
        /// <summary>
        /// Call records, one member per app.
        /// </summary>
        LigacoesTelefone,
        LigacoesWhatsApp,
        LigacoesFaceTime,
        LigacoesWhatsAppAudio,
        LigacoesFacebook,
        LigacoesTelegram,

        /// <summary>
        /// Contact lists per app, including the phone's own (ContatosNativo).
        /// </summary>
        ContatosTelefone,
        ContatosWhatsApp,
        ContatosFacebook,
        ContatosFacebookMessenger,
        ContatosSnapchat,
        ContatosNativo,
        ContatosTelegram,
        ContatosInstagram,

        GruposDeConversaWhatsApp,
        GruposDeConversaInstagram,

        SMSNativo,              //DB do celular SMS\iOS6AndPrevious\sms.db
        SMSTabelaLog,           //DB SMS iOS82 - com tabela atrairbutemessages
        SMSIMS,                 //DB SMS iOS82 - IMS-sms

        /// <summary>
        /// Single-source items, then message lists per app.
        /// </summary>
        Email,
        Localizacao,            //DB Localização antigo (iOS 7). Costuma ser encontrado em backup criptografado
        LocalizacaoGPS,
        Calendario,
        Gravacoes,
        MensagensInstagram,
        MensagensWhatsApp,
        MensagensTelegram,
        MensagensTikTok,

        /// <summary>
        /// Browser history, general first, then per browser; more browsers appear at the end of the
        /// list.
        /// </summary>
        HistoricoDeNavegacao,
        HistoricoChrome,
        HistoricoOperaMini,
        HistoricoSafari,

        /// <summary>
        /// Searched items, general first, then per source.
        /// </summary>
        ItensPesquisados,
        ItensPesquisadosNativo,
        ItensPesquisadosGoogle,
        ItensPesquisadosSafari,
        ItensPesquisadosOperaMini,

        RedesWireless,

        Notas,
        Atividades,
        ContasUsuario,

        /// <summary>
        /// From here the members follow no grouping; the Combined, With and Geo variants are
        /// separate values rather than flags, so they cannot be or-ed together.
        /// </summary>
        MensagensMessenger,
        MensagensNativo,

        HistoricoGmail,

        MensagensMMS,
        MensagensNotificacao,
        MensagensWhatsAppCombinedSingle,
        MensagensWhatsAppCombinedGroup,
        MensagensTelegramCombinedSingle,
        MensagensTelegramCombinedGroup,
        MensagensMessengerCombinedGroup,
        MensagensSKYPEText,
        MensagensSignalText,
        MensagensSignal,
        MensagensSignalCombinedSingle,
        Voicemail,
        DataDevice,
        DataSIM,
        DataUICC,
        CallLog,
        NavegadoresCombined,
        NavegadoresWithURLs,
        NavegadoresCombinedWithURLs,
        RedesWiFiCombinedGeo,
        RedesWiFiCombinedGeoTime,
        RedesWiFiCombinedGeoTemporal,
        Wallpapers,
        WallpapersWallpaperOnly,
        WallpapersWithDateTime,
        WallpapersBoth,
        WiFi,
        WhatsAppCombinedGeo,
        WhatsAppCombinedGeoTemporal,
        WhatsAppWithDeleted,
        HistoricoFirefox,
        HistoricoInternetExplorer,
        HistoricoUCBrowser
    }
}
