/*
 * Holds three integer IDs: its own, an operation's and a folder's.
 */
namespace _solrezo.Caseboard.Entities;

public class Pasta
{
    public int ID { get; set; }
    public int OperacaoID { get; set; }
    public int PastaID { get; set; }
}
