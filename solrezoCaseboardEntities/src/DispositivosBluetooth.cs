namespace _solrezo.Caseboard.Entities;


/// <summary>
/// A paired or seen Bluetooth device. Its MAC address is kept in Endereco.
/// </summary>
public class DispositivosBluetooth
{
    /// <summary>
    /// Id interno
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Identificador do dispositivo
    /// </summary>
    public string Guid { get; set; }

    /// <summary>
    /// Nome do dispositivo
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Endereço Mac
    /// </summary>
    public string Endereco { get; set; }

    /// <summary>
    /// Caminho de origem do dado
    /// </summary>
    public string ArquivoOrigem { get; set; }
}
