using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
	/// <summary>
	/// Esta classe possui métodos estáticos para auxiliar na manipulação de listas modelos.
	/// </summary>
	public class ListaModeloHelper
	{
		#region Listas
		/// <summary>
		/// Always returns null.
		/// </summary>
		public static List<ListaModelo> GetListasModelo(Modelo modelo)
		{
			return null;
		}

		/// <summary>
		/// Always returns null for any list name.
		/// </summary>
		public static ListaModelo GetListaModelo(Modelo modelo, string nomeLista)
		{
			return null;
		}

		/// <summary>
		/// Always returns null.
		/// </summary>
		public static List<string> GetValoresListaModelo(Modelo modelo, string nomeLista)
		{
			return null;
		}
		#endregion
	}
}
