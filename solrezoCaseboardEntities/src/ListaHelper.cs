/*
 * Declares ListaHelper, an internal class that has no members.
 */
namespace _solrezo.Caseboard.Entities
{
	class ListaHelper
	{
	}
}
