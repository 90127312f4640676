/*
 * Pairs an attribute model with its deserialized value, which is typed object.
 */
namespace _solrezo.Caseboard.Entities
{
    public class AtributoDesserializado
    {
        public AtributoModelo AtributoModelo { get; set; }
        public object Valor { get; set; }
    }
}
