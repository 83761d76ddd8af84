namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PRESTACIONAJUSTE_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PrestacionAjuste_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
    }
}
