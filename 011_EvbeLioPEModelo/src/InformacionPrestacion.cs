namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Encabezado de una prestación económica: empleado, tipo de prestación e información docente.
    /// </summary>
    public class InformacionPrestacion
    {
        public decimal CODEMPLEADO { get; set; }
        public string EMPLEADO { get; set; }
        public string GENERICOPRESTACION { get; set; }
        public string PRESTACIONPRINCIPAL { get; set; }
        public string GRADOESCALAFON { get; set; }
        public string CARGO { get; set; }
        public string REGIMENPENSIONES { get; set; }
        public string REGIMENCESANTIAS { get; set; }
        public string TIPOVINCULACION { get; set; }
        public string CONPASIVO { get; set; }
        public string SITUADOFISCAL { get; set; }
    }
}
