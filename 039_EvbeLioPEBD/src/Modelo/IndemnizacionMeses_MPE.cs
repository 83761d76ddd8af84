namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto: meses de IBL de la indemnización por porcentaje de
    /// incapacidad (LiquidacionPrestacionProcesoPrc.IndemnizacionMeses lee MONTOMESESIBL; PORCENTAJE es la columna supuesta de la búsqueda).
    /// </summary>
    public class IndemnizacionMeses_MPE
    {
        public decimal PORCENTAJE { get; set; }
        public decimal? MONTOMESESIBL { get; set; }
    }
}
