namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de LIQUIDACIONFACTORMENSAJE_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class LiquidacionFactorMensaje_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string MENSAJE { get; set; }
    }
}
