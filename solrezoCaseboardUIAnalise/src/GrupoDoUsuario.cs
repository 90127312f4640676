/*
 * Pairs a Grupo with a Boolean selection flag, both exposed as settable properties.
 */
using System;
using System.Windows;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public class GrupoDoUsuario
    {
        public Grupo grupo { get; set; }
        public Boolean selecionado { get; set; } 




        /// <summary>
        /// Leaves grupo null and selecionado false until they are assigned.
        /// </summary>
        public GrupoDoUsuario()
        { }
    }
}
