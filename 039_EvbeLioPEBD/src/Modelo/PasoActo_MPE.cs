namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PASOACTO_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PasoActo_MPE
    {
        public decimal CODPASOACTO { get; set; }
        public string ACTIVO { get; set; }
        public decimal ORDEN { get; set; }
    }
}
