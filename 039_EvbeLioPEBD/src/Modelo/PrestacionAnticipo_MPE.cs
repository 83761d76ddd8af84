namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PRESTACIONANTICIPO_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PrestacionAnticipo_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
