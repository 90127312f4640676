/*
 * Holds one saved wireless network: SSID, BSSID, security type, stored password, and optional
 * recorded, last-joined and last-auto-joined times.
 */
using System;

namespace _solrezo.Caseboard.Entities;

public class RedeWireless
{
    public int Id { get; set; }
    public string Ssid { get; set; }
    public string Security { get; set; }
    public string Password { get; set; }
    public DateTime? Data { get; set; }
    public DateTime? LastJoined { get; set; }
    public DateTime? LastAutoJoined { get; set; }
    public string BSSId { get; set; }
}
