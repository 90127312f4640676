/*
 * Social networks: Facebook 0, Instagram 1, Twitter 2, implicitly numbered.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoRedesSociais
    {
        Facebook, Instagram, Twitter
    }
}
