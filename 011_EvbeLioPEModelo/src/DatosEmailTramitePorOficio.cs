namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Datos del correo que notifica una solicitud de pensión radicada por trámite de oficio.
    /// </summary>
    public class DatosEmailTramitePorOficio
    {
        public decimal CodPrestacion { get; set; }
        public string CorreoPlantilla { get; set; }
        public string FechaSolicitud { get; set; }
        public string TipoPension { get; set; }
        public string Secretaria { get; set; }
        public string DocenteNombre { get; set; }
        public string DocenteTipoDocumento { get; set; }
        public string DocenteNumDocumento { get; set; }
        public string SolicitanteNombre { get; set; }
        public string SolicitanteNumDocumento { get; set; }
        public string EmailDestino { get; set; }
    }
}
