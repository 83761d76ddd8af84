/*
 * Mirrors one institution row: class, name, tax number with check digit, phone, address,
 * adscription and educational flags, and city and ICFES codes.
 */
namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Modelo para hacer mapeo, tabla principal INSTITUCIONEDUCATIVA
    /// </summary>
    public class Institucion_MH
    {
        public decimal CODINSTITUCION { get; set; }
        public decimal CODINSTITUCIONCLASE { get; set; }
        public string INSTITUCION { get; set; }
        /// <summary>
        /// The tax number is a decimal, while its check digit INSTITUCIONDVNIT is kept separately
        /// as text.
        /// </summary>
        public decimal NITINSTITUCION { get; set; }
        public string INSTITUCIONDVNIT { get; set; }
        public string INSTITUCIONTELEFONO { get; set; }
        public string INSTITUCIONDIRECCION { get; set; }
        public string ESADSCRITA { get; set; }
        public string ESEDUCATIVA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public decimal CODICFES { get; set; }
    }
}
