namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// One step of a change request's flow as shown on screen: recorded (Existe) or still pending.
    /// </summary>
    public class ProcesoPasoMD
    {
        public decimal CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public string Descripcion { get; set; }
        public decimal CodResponsable { get; set; }
        public string Rol { get; set; }
        public string Usuario { get; set; }
        public decimal CodTipoPaso { get; set; }
        public string UrlPaso { get; set; }
        public bool Existe { get; set; }
        public decimal? CodProcesoNovedad { get; set; }
        public decimal? CodEstadoPaso { get; set; }
    }
}
