namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila del resultado de la consulta y del reparto de pensionados (PensionadoConsultaBD.CargarFiltro, CargarFiltroReparto).
    /// </summary>
    public class PensionadoConsultaFiltroItem
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodPension { get; set; }
        public string TipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Empleado { get; set; }
        public string PensionadoTipo { get; set; }
        public string TipoPrestacion { get; set; }
        public string VinculacionEstado { get; set; }
        public string UsuarioAsignado { get; set; }
    }
}
