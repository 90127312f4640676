/*
 * Wraps a single string property with no logic or validation.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise {
    public class LicencaDin {
        public string val01 { get; set; }
    }

}
