/*
 * Two settable integer lists, one meant to hold chosen set identifiers and one chosen search
 * identifiers, with no behaviour of their own.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
	public class ProcessamentoFacesCaseboard
	{
		public List<int> ConjuntosSelecionados { get; set; }

		public List<int> PesquisasSelecionadas { get; set; }
	}
}
