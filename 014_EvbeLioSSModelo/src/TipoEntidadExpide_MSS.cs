namespace EvbeLio.SS.Modelo
{
    /// <summary>
    /// Clase que Contiene la información de Campos a utilizar en la consulta de Tipo Entidad Expide
    /// </summary>
    public class TipoEntidadExpide_MSS
    {
        /// <summary>
        /// Even the code is nullable here, so a row may lack it.
        /// </summary>
        public decimal? CODTIPOENTIDADEXPIDE { get; set; }
        public string TIPOENTIDADEXPIDE { get; set; }
        /// <summary>
        /// ACTIVA is a string flag, not a bool. Compare it against the stored text.
        /// </summary>
        public string ACTIVA { get; set; }
    }
}
