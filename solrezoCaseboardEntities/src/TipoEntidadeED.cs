using System;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    /*
     Cuidado em alterar a ordem dos itens. 
     Esse enum é usado na tabela de histórico e não pode ser alterado.
     Em tabelas do banco e arquivos *.data como Metrics.data, TiposItensGrupos.data, simba.xml usa-se o valor numérico do enum e não o texto
     Por exemplo, se desejo saber o tipo de entidade do banco, devo usar tipoentidade = 0 ou TipoEntidadeED.contabancaria e não "contabancaria" 
     */
    [Serializable]
    public enum TipoEntidadeED
    {
        /// <summary>
        /// Numbers come from order, as in contabancaria = 0; the history table stores them, so only
        /// append new members.
        /// </summary>
        contabancaria, imovel, alerta, pessoa, endereco, telefone, email, empresa, situacaoreceita, obito, ccf,
        veiculo, veiculocomunicacaodevenda, veiculodebito, veiculogravame, veiculoleilao, veiculosinistro,
        veiculorestricao, renda, veiculoOnline, foto, documento, movimentacao, inss, peca, mandadoprisao,
        processo, tribunal, parente, advogado,
        // Appended: the enrichment services' result items that no member above is (docs/enum-names.md).
        Airplane, Anonymous, Bearing, General, Having, Ship, Profit, Request, Financial, Site, Company, Value, Relation, Auto,
        SociedadeEmpresarioEntidadeEmpresarial, RelacaoDePessoas, Condutor, VeiculoProprietarioAtual, VeiculoProprietario,
        NomeDeConsulta, RazaoSocial, Credencial, Servico, DetalheEnriquecimento, ConsultaEmpresaOuPessoaPorTelefone,
        ConsultaPessoaPorTelefone, EntidadeCriada, NotaFiscalEletronicaDeServico, PESSOA_E_EMPRESA, PESSOA_EMPRESA, IOC,
        THREAT_INTELLIGENCE, Empresa_Identificador, Endereco_Telefone, Endereco_Email, Telefone_Pessoa, Telefone_Empresa
    }
}
