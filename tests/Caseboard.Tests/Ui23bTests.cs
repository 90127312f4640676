using System.Text;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>Issue 23 (case management): the flow of a running case edited in CasosEditar from JanelaCaso.</summary>
    public class Ui23bTests
    {
        [Fact]
        public void CasosEditar_FlowAndSubflowEdited_ReplaceTheStoredOnes()
        {
            using var banco = new DalBanco(BancoDeDados.Postgre);
            ConexaoCaseboard conexao = banco.Conexoes;
            WorkFlowBO.CorrigirEstruturaDoBancoDeDados(conexao);

            // ucDadosCaso / IniciarCaso: the case's main flow and the flow of its sub-flow task 4.
            const int caso = 21;
            var subFluxo = new TarefaCaso { IdCaso = caso, IdTarefa = 4, Tipo = TipoNode.Subfluxo };
            WorkFlowBO.InserirFluxoDoCaso(Encoding.UTF8.GetBytes("<fluxo v1/>"), caso, conexao);
            WorkFlowBO.InserirSubFluxoDoCaso(subFluxo, Encoding.UTF8.GetBytes("<subfluxo v1/>"), conexao);

            // JanelaCaso.Hyperlink_Click -> CasosEditar: the edited main flow replaces the stored one.
            WorkFlowBO.AlterarFluxoDoCaso(Encoding.UTF8.GetBytes("<fluxo v2/>"), caso, conexao);
            Assert.Equal("<fluxo v2/>", Encoding.UTF8.GetString(WorkFlowBO.GetFluxoDoCaso(caso, conexao)));
            Assert.Equal("<subfluxo v1/>", Encoding.UTF8.GetString(WorkFlowBO.GetSubfluxoDoCaso(caso, 4, conexao)));

            // JanelaCaso.EditarSubfluxo_Click -> CasosEditar: only the sub-flow's copy changes.
            WorkFlowBO.AlterarSubFluxoDoCaso(subFluxo, Encoding.UTF8.GetBytes("<subfluxo v2/>"), conexao);
            Assert.Equal("<subfluxo v2/>", Encoding.UTF8.GetString(WorkFlowBO.GetSubfluxoDoCaso(caso, 4, conexao)));
            Assert.Equal("<fluxo v2/>", Encoding.UTF8.GetString(WorkFlowBO.GetFluxoDoCaso(caso, conexao)));
        }
    }
}
