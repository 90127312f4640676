/*
 * Data holder for one change: the database action, the affected object's ID and name, when, and a
 * description.
 */
using System;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
	public class ItemAlteracao
	{
		public AcaoNoBanco AcaoNoBanco { get; set; }
		public int ObjetoID { get; set; }
		public string Objeto { get; set; }
		public DateTime DataHora { get; set; }
		public string Descricao { get; set; }
	}
}
