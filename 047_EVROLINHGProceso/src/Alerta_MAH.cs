namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Fila de ALERTA_TH leída por AlertaPrc.SeleccionarAlertaTL.
    /// </summary>
    public class Alerta_MAH
    {
        public string CODALERTA { get; set; }
        public string ALERTA { get; set; }
        public string CODMODULO { get; set; }
        public string MENSAJE { get; set; }
        public string ACTIVO { get; set; }
    }
}
