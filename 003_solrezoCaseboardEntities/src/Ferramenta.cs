namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// 38 tools with implicit values; inserting one renumbers every later tool, so new ones go at
    /// the end.
    /// </summary>
    public enum Ferramenta : int
    {
        AnaliseDeVinculos,
        PesquisaVisual,
        PesquisaPontuada,
        Conjuntos,
        Mapa,
        Grafico,
        Workflow,
        Importador,
        PesquisaVisualBoard,
        ConfiguracaoBasesIntegradas,
        ConfiguracaoWebService,
        ExplodirBancoCaseboard,
        ExplodirBasesIntegradas,
        ExplodirSimba,
        ExplodirEnriquecimento,
        ExploradorCaseboard,
        ExploradorArquivos,
        CadastroRapido,
        PesquisaRapida,
        EnriquecimentoDeDados,
        PesquisaEmArquivos,
        PesquisaWeb,
        PesquisaWebServices,
        BancoDeInteligencia,
        Colab,
        BancoTemporario,
        BasesIntegradas,
        Simba,
        PadroesTemporais,
        GraficoModelo,
        RedesSociais,
        ReconhecimentoDigitais,
        ReconhecimentoFacial,
        UsuariosEGrupos,
        AdministradorDeLicencas,
        Log,
        ExploradorCelular,
        OperacoesTelefonicas,
        ExportarInformacoesPesquisaVisual,
        ExportarInformacoesPesquisaVisualEmGrafico,
        ExportarInformacoesPesquisaVisualEmMapa,
        ManipulacaoDesign,
        Relatorio,
        Logar,
        Logout,
        ToolsContainer,
        AbaConexao
    }
}
