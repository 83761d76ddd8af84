namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Gestión del ajuste de una prestación: empleado, situación laboral y datos de la radicación del ajuste.
    /// </summary>
    public class GestionarAjusteViewModel
    {
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodEmpleado { get; set; }
        public EvbeLio.PP.Modelo.Empleado Empleado { get; set; }
        public SituacionLaboral_MPE SituacionLaboral { get; set; }
        public string AutorizarTxt { get; set; }
        public decimal CodPrestacionEconomicaRef { get; set; }
        public string NumRadicacion { get; set; }
        public string FechaRadicacion { get; set; }
        public decimal CodMotivoAjuste { get; set; }
        public string DescripcionMotivo { get; set; }
    }
}
