namespace EvbeLio.SS.Modelo
{

    /// <summary>
    /// Clase que Transporta la información de la entidad Situación Laboral
    /// </summary>
    public class SituacionLaboral_MSS
    {
        /// <summary>
        /// This matches the CODSITUACIONLABORAL field on VinculacionDetalle_MSS, which is not
        /// nullable there.
        /// </summary>
        public decimal CODSITUACIONLABORAL { get; set; }
        public string SITUACIONLABORAL { get; set; }
        public decimal? TIPOSITUACIONLABORAL { get; set; }
        public string SIGLA { get; set; }
        public decimal CODAREA { get; set; }
        public decimal CODSUCURSAL { get; set; }
     
    }
}
