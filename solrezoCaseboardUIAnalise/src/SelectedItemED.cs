/*
 * Holds one boolean flag per item kind, each readable and writable by any caller; the class has no
 * logic of its own, so what a set flag means depends entirely on the code that reads it.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
        /// <summary>
        /// Every flag starts false because no property has an initializer, so a new instance marks
        /// no kind until a caller sets one.
        /// </summary>
        public class SelectedItemED
        {
            public bool ContaBancaria { get; set; }
            public bool Imovel { get; set; }
            public bool Alerta { get; set; }
            public bool Pessoa { get; set; }
            public bool Parente { get; set; }
            public bool Empresa { get; set; }
            public bool Endereco { get; set; }
            public bool Telefone { get; set; }
            public bool Email { get; set; }
            public bool SituacaoReceita { get; set; }
            public bool Obito { get; set; }
            public bool CCF { get; set; }
            public bool Veiculo { get; set; }
            /// <summary>
            /// The Veiculo-prefixed flags are independent of Veiculo itself, and setting Veiculo
            /// changes none of them.
            /// </summary>
            public bool VeiculoComunicacaoDeVenda { get; set; }
            public bool VeiculoDebito { get; set; }
            public bool VeiculoGravame { get; set; }
            public bool VeiculoLeilao { get; set; }
            public bool VeiculoSinistro { get; set; }
            public bool VeiculoRestricao { get; set; }
            public bool Renda { get; set; }
            public bool VeiculoOnline { get; set; }
            public bool Foto { get; set; }
            public bool Documento { get; set; } 
            public bool Movimentacao { get; set; }
            public bool Inss { get; set; }
            public bool Processo { get; set; }
            public bool Advogado { get; set; }
            public bool Tribunal { get; set; }
        }
   
}
