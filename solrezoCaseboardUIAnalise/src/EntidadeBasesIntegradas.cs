/*
 * Groups a type, a label and a list of integrated bases, which is also shown as one sorted,
 * comma-separated string.
 */
using System.Linq;
using System.Collections.Generic;

#region ENTITY CLASSES

namespace _solrezo.Caseboard.UI.Analise
{
	#region EntidadeBasesIntegradas

	public class EntidadeBasesIntegradas
	{
		public string Tipo { get; set; }
		public string Etiqueta { get; set; }
		public List<string> ListaBasesIntegradas { get; set; }
        /// <summary>
        /// Rebuilt on every read, and a null list throws.
        /// </summary>
        public string BasesIntegradas { get { return string.Join(", ", ListaBasesIntegradas.OrderBy(lis => lis)); } }
    }

    #endregion
}

#endregion
