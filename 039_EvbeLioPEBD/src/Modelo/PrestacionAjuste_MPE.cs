namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de PRESTACIONAJUSTE_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class PrestacionAjuste_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal? CODPRESTACIONECONOMICAREF { get; set; }
        public string NUMERORADICADO { get; set; }
        public System.DateTime? FECHARADICADO { get; set; }
        public decimal CODMOTIVOAJUSTE { get; set; }
        public string MOTIVOAJUSTE { get; set; }
    }
}
