namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Resultado registrado en la respuesta de una prestación económica.
    /// </summary>
    public class ResultadoPrestacion_M
    {
        public ResultadoPrestacion_MPE ResultadoSecretaria { get; set; }
    }
}
