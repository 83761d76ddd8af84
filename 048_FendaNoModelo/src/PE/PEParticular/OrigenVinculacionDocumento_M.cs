/*
 * Combines a document type's code, text, EsObbligatorio flag and observations with a file's
 * original name, path and EsValido flag. CodEntidad is required as a number, while NumVinculacion
 * is nullable, so a row can exist without one.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class OrigenVinculacionDocumento_M
    {
        public decimal? NumVinculacion { get; set; }

        public decimal CodTipoDocOrigenVinc { get; set; }

        public string TipoDocOrigenVinc { get; set; }

        public string EsObbligatorio { get; set; }

        public string NombreOriginal { get; set; }

        public string Ruta { get; set; }

        public string EsValido { get; set; }

        public string Observaciones { get; set; }

        /// <summary>
        /// Existe is a nullable decimal, not a bool, so what its values mean depends on the code
        /// that fills it.
        /// </summary>
        public decimal? Existe { get; set; }

        public decimal CodEntidad { get; set; }
    }
}
