namespace _solrezo.Caseboard.Entities;

/// <summary>
/// A word from the keyboard's user dictionary, with how often it was typed and its locale.
/// </summary>
public class UserDictionary
{
    /// <summary>
    /// Id do registro--- nao tem caminho
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Palavra digitada
    /// </summary>
    public string Palavra { get; set; }

    /// <summary>
    /// Quantidade de vezes que foi digitada
    /// </summary>
    public string Frequencia { get; set; }

    /// <summary>
    /// Idioma
    /// </summary>
    public string Locale { get; set; }
}
