/*
 * Simba item kinds: individuals, companies, accounts, addresses, phones, owners, transactions and
 * account holders, implicitly numbered.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum ItemSimba
    {
        PessoaFisica,
        PessoaJuridica,
        Conta,
        Endereco,
        Telefone,
        EnderecoX,
        UsuarioProprietario,
        TransacaoFinanceira,
        TitularDaConta
    }
}
