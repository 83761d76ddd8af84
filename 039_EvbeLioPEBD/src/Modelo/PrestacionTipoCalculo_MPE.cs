namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PRESTACIONTIPOCALCULO_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PrestacionTipoCalculo_MPE
    {
        public decimal CODPRESTACIONTIPOCALCULO { get; set; }
    }
}
