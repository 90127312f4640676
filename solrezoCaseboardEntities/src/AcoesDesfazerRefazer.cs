namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Values come from member order, so inserting a member shifts every later number; the notes
    /// below group the undo and redo actions.
    /// </summary>
    public enum AcoesDesfazerRefazer : int
    {
        Inserir, Excluir, Layout, Movimentar, Visual, Multiplicidade, CopiarFormatacao
        //Inserir = entidade inserida; ligação inserida.
        //Excluir = entidade excluída; ligação excluída.
        //Layout = lado esquerdo/esquerdo/invertido de LT; terminacao da LT; tamanho do ícone; logotipo do ícone; destaque do ícone;
        //         imagem de indicação de entidade; mostrar etiqueta; direção da ligação; troca de lado de uma ligação (ascendente e descendente);
        //Visual = cor do ícone; cor do destaque; cor de preenchimento (FG e LT); cor do texto; cor do contorno (FG e LT);
        //         espessura (FG e LT); espessura da fonte; texto da etiqueta recebe formatação; cor da ligação.
        //Movimentar = entidade ligada for movida e para de se mover
        //Multiplicidade = no Dintinct
    }
}
