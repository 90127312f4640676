/*
 * Records one access to a wireless network by SSID and BSSID at a non-nullable time.
 */
using System;

namespace _solrezo.Caseboard.Entities;

public class RedesAcessos 
{
    public string Ssid { get; set; }
    public string BSSid { get; set; }
    public DateTime DataAcesso { get; set; }
}
