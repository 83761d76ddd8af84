/*
 * Splits a street address into its parts: main road type, number and letter, prefix, orientation,
 * secondary road number, suffix, plate and complement.
 */
namespace EvbeLio.PE.Modelo
{ 
    public class Direccion_M
    {
        public decimal CodDireccion { get; set; }
        public string CodTipoViaPrincipal { get; set; }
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
        /// <summary>
        /// Holds the full address text next to the parts; nothing in this class builds it from
        /// them, so the two can drift apart unless the caller keeps them in step.
        /// </summary>
        public string DireccionCompleta { get; set; }
    }
}
