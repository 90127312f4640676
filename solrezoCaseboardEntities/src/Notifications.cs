/*
 * Holds one notification's content and source, with its time stored as text.
 */
namespace _solrezo.Caseboard.Entities;

public class Notifications
{
    public int Id { get; set; }
    public string Data { get; set; }
    public string Conteudo { get; set; }
    public string Source { get; set; }
}
