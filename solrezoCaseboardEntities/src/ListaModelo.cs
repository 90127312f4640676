/*
 * Defines a named list of string items with a pending-change flag; the item list starts empty.
 */
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities;

public class ListaModelo
{
    public String Nome { get; set; }
    public Boolean AlteracaoPendente { get; set; }
    public List<ItemListaModelo> Itens { get; set; } = new List<ItemListaModelo>();
}

public class ItemListaModelo
{
    public String Item { get; set; }
}
