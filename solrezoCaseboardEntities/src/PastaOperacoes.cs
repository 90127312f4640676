/*
 * Folder record with its ID, parent folder ID, user ID, name and public flag.
 */
using System;

namespace _solrezo.Caseboard.Entities;

public class PastaOperacoes
{
    public int ID { get; set; }
    public int PastaPaiID { get; set; }
    public int UsuarioID { get; set; }
    public String Nome { get; set; }
    public Boolean Publico { get; set; }
}
