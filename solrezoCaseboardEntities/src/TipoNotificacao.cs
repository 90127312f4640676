/*
 * Notification kinds with fixed values: task 0, case 1, alert 2, message 3, notification 4.
 */
using System;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoNotificacao : int
    {
        Tarefa = 0,
        Caso = 1,
        Alerta = 2,
        Mensagem = 3,
        Notificacao = 4
    }
}
