using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Classe que representa um mapa a ser exibido dentro do Caseboard
    /// </summary>
    [Serializable]
    public class Mapa
    {
        /// <summary>
        /// Camadas exibidas no mapa 
        /// </summary>
        public List<object> Camadas = new List<object>();
        /// <summary>
        /// Marcadores exibidos no mapa 
        /// </summary>
        public List<object> Marcadores = new List<object>();
        /// <summary>
        /// ERBS exibidas no mapa 
        /// </summary>
        public List<object> ERBS = new List<object>();
        /// <summary>
        /// Pontos de manobra exibidos no mapa 
        /// </summary>
        public List<object> PontosManobra = new List<object>();
        /// <summary>
        /// Pontos de shape exibidos no mapa 
        /// </summary>
        public List<object> PontosShape = new List<object>();
        /// <summary>
        /// Zoom necessário para exibir o mapa corretamente
        /// </summary>
        public double Zoom { get; set; }
        /// <summary>
        /// Latitude das coordenadas utilizadas na criação do mapa
        /// </summary>
        public double Latitude { get; set; }
        /// <summary>
        /// Longitude das coordenadas utilizadas na criação do mapa
        /// </summary>
        public double Longitude { get; set; }
        /// <summary>
        /// Id do mapa
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Nome do mapa
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// Data de criação do mapa
        /// </summary>      
        public DateTime DataCriacao { get; set; }
        /// <summary>
        /// Nome de usuário que criou o mapa
        /// </summary>
        public string NomeUsuarioCriacao { get; set; }
        /// <summary>
        /// Data de alteração do mapa
        /// </summary>
        public DateTime? DataAlteracao { get; set; }
        /// <summary>
        /// Nome de usuário que alterou o mapa
        /// </summary>
        public string NomeUsuarioAlteracao { get; set; }
        /// <summary>
        /// Publicidade do mapa
        /// </summary>
        public string Publico { get; set; }
    }
}
