namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de MOTIVOAJUSTE_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class MotivoAjuste_MPE
    {
        public decimal CODMOTIVOAJUSTE { get; set; }
        public string MOTIVOAJUSTE { get; set; }
    }
}
