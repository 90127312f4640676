/*
 * Holds one activity or health record: start, end and registration times, a map from measurement
 * type to numeric value, and the source device or file. Each time also has a read-only string form
 * in the current culture's "G" pattern. _valorFormatado turns the value map into one localized
 * label through Lang.Label, choosing the label by how many entries the map holds and which keys
 * they are.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities;

public class Atividade
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Nome da atividade
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Datat e Hora de Inicio da atividade
    /// </summary>
    public DateTime DataInicio { get; set; }
    /// <summary>
    /// "G" is the general short-date, long-time pattern of CultureInfo.CurrentCulture, so the same
    /// DateTime gives different text on machines with different cultures; the other two date
    /// strings below work the same way.
    /// </summary>
    public string _dataInicio => DataInicio.ToString("G",CultureInfo.CurrentCulture) ;

    /// <summary>
    /// Data e hora do final da atividade
    /// </summary>
    public DateTime DataFinal { get; set; }
    public string _dataFinal => DataFinal.ToString("G", CultureInfo.CurrentCulture);

    /// <summary>
    /// Data de registro da atividade
    /// </summary>
    public DateTime DataCriacao { get; set; }
    public string _dataCriacao => DataCriacao.ToString("G", CultureInfo.CurrentCulture);

    /// <summary>
    /// Dicinario com os valores 0-TipoDado 1-valor
    /// </summary>
    public Dictionary<TipoDadoAtividade, double> Valores { get; set; } = new();

    /// <summary>
    /// An empty map, a map of three or more entries, or a single key not matched below all yield
    /// "".
    /// </summary>
    public string _valorFormatado
    {
        get
        {
            switch (Valores.Count)
            {
                case 1:
                    TipoDadoAtividade tip = Valores.Keys.First();

                    switch (tip)
                    {
                        case TipoDadoAtividade.Altura:
                            // The stored value is multiplied by 100 before formatting, so 1.75
                            // becomes "175.00" (separators follow the current culture).
                            return Lang.Label("P0_Centimetros",(Valores[TipoDadoAtividade.Altura] * 100).ToString("N2"));
                        case TipoDadoAtividade.Peso:
                            return Lang.Label("P0_Quilos",Valores[TipoDadoAtividade.Peso].ToString("N2"));
                        case TipoDadoAtividade.BatimentoCardiaco:
                            // The stored value is also multiplied by 100 here, so 0.72 prints as
                            // "72.00".
                            return Lang.Label("P0_bpm", (Valores[TipoDadoAtividade.BatimentoCardiaco] * 100).ToString("N2"));
                        case TipoDadoAtividade.EnergiaResistencia:
                            return Lang.Label("P0_kcal",Valores[TipoDadoAtividade.EnergiaResistencia].ToString("N2"));
                        case TipoDadoAtividade.EnergiaAtiva:
                            return Lang.Label("P0_kcal",Valores[TipoDadoAtividade.EnergiaAtiva].ToString("N2"));
                        case TipoDadoAtividade.LancesDeEscada:
                            // Unlike most other cases, stair flights and steps use plain
                            // ToString(), so 12 prints "12" but 12.5 prints "12.5".
                            return Lang.Label("P0_Lances_de_Escada",Valores[TipoDadoAtividade.LancesDeEscada].ToString());
                        case TipoDadoAtividade.Passos:
                            return Lang.Label("P0_Passos",Valores[TipoDadoAtividade.Passos].ToString());
                        case TipoDadoAtividade.Distancia:
                            return Lang.Label("P0_Metros",Valores[TipoDadoAtividade.Distancia].ToString("N2"));
                    }
                    break;
                case 2:
                    // Expects the two keys to be Passos and Distancia. Any other pair gives "".
                    if (!Valores.ContainsKey(TipoDadoAtividade.Passos) || !Valores.ContainsKey(TipoDadoAtividade.Distancia))
                        break;
                    // P0 gets the steps unformatted and P1 the distance with two decimals; 5000
                    // and 3200.5 give "5000" and "3,200.50" under en-US.
                    return Lang.Label("P0_Passos_P1_Metros",Valores[TipoDadoAtividade.Passos].ToString(),Valores[TipoDadoAtividade.Distancia].ToString("N2"));
            }
            return "";
        }
    }

    /// <summary>
    /// Arquivo de origem/dispositivo de origem
    /// </summary>
    public string DispositivoOrigem { get; set; }
}
