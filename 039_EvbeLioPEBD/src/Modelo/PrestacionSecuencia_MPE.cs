namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PRESTACIONSECUENCIA_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PrestacionSecuencia_MPE
    {
        public decimal CODENTIDAD { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal VIGENCIA { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
