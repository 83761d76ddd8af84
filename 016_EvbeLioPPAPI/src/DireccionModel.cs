/*
 * Breaks an address into separate string components: the main road's type, number and literal, a
 * prefix, orientations, the secondary road's number and literal, a suffix, the plate number and a
 * free complement. It carries no validation attributes. Classes such as EmpleadoModel inherit
 * these fields.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class DireccionModel
    {
        /// <summary>
        /// Each "= null" initializer matches the default for a string, so every component starts
        /// unset.
        /// </summary>
        public string TipoViaPrincipal { get; set; } = null;
        public string NumTipoViaPrincipal { get; set; } = null;
        public string LiteralViaPrincipal { get; set; } = null;
        public string Prefijo { get; set; } = null;
        public string LiteralPrefijo { get; set; } = null;
        public string OrientacionViaPrincipal { get; set; } = null;
        public string NumeroViaSecundaria { get; set; } = null;
        public string LiteralViaSecundaria { get; set; } = null;
        public string Sufijo { get; set; } = null;
        public string LiteralSufijo { get; set; } = null;
        public string NumPlaca { get; set; } = null;
        public string OrientacionViaSecundaria { get; set; } = null;
        public string Complemento { get; set; } = null;
    }
}
