namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PRESTACIONPAGOCESANTIA_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PrestacionPagoCesantia_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
