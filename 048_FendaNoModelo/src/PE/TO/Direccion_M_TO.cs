/*
 * Holds an address both as separate parts (way types, numbers, letters, prefix, suffix,
 * orientations, complement) and as a DireccionCompleta string. Nothing in this class builds one
 * from the other, so the two can disagree.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class Direccion_M_TO
    {
        public decimal CodDireccion { get; set; }
        public string CodTipoViaPrincipal { get; set; }
        /// <summary>
        /// Null here means no number was given. NumViaSecundaria and NumPlaca work the same way.
        /// </summary>
        public decimal? NumViaPrincipal { get; set; }
        public string CodLetraViaPrincipal { get; set; }
        public string CodPrefijo { get; set; }
        public string CodLetraPrefijo { get; set; }
        public string CodOrientacionViaPrincipal { get; set; }
        public decimal? NumViaSecundaria { get; set; }
        public string CodLetraViaSecundaria { get; set; }
        public string CodSufijo { get; set; }
        public string CodLetraSufijo { get; set; }
        public decimal? NumPlaca { get; set; }
        public string CodOrientacionViaSecundaria { get; set; }
        public string Complemento { get; set; }
        public string DireccionCompleta { get; set; }
    }
}
