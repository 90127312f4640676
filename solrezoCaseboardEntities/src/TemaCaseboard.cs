/*
 * Models a closed set of named themes: the constructor is private, so other code gets instances
 * only through the static properties, each carrying its display text in Value.
 */
namespace _solrezo.Caseboard.Entities
{
    [System.Serializable]
    public class TemaCaseboard
    {
        private TemaCaseboard(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
       
        /// <summary>
        /// Each read builds a new object, so two reads are never the same reference; compare the
        /// Value strings instead.
        /// </summary>
        public static TemaCaseboard ColorBlue { get { return new TemaCaseboard("Color Blue"); } }

        public static TemaCaseboard AllBlue { get { return new TemaCaseboard("All Blue"); } }

        public static TemaCaseboard LightColor { get { return new TemaCaseboard("Light Color"); } }

        public static TemaCaseboard LightBlue { get { return new TemaCaseboard("Light Blue"); } }

        public static TemaCaseboard LightGray { get { return new TemaCaseboard("Light Gray"); } }

        public static TemaCaseboard WindowColors { get { return new TemaCaseboard("Window Colors"); } }
    }
}
