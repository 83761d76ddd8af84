namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Login request the TO processes (PrestacionEconomicaPrc, PP CertificacionPrc) post to the benefits service
    /// (UriPrestacionLogin), as EvbeLio.HG.Modelo.GenerarTokenEntradaHG carries it.
    /// </summary>
    public class GenerarTokenEntrada_TO
    {
        public string CadenaConexion { get; set; }
        public string UsuarioBD { get; set; }
        public string ClaveBD { get; set; }
        public string ProveedorBD { get; set; }
        public string TipoBD { get; set; }
        public string Usuario { get; set; }
        public string Entidad { get; set; }
    }
}
