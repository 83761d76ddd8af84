namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Configuración de las novedades que se envían al fondo (tabla CONFIGURACIONFOMAG_TPP).
    /// </summary>
    public class ConfiguracionGalbedex_MPP
    {
        public decimal CODCONFIGURACIONFOMAG { get; set; }

        public decimal CODTIPONOVEDAD { get; set; }

        public string CODVINCULACIONNOVEDAD { get; set; }

        public string CODSITUACIONLABORAL { get; set; }

        public string CODCONTINUIDADMOTIVO { get; set; }

        public string CAUSALRETIRO { get; set; }

        public string ESNOVEDADRETIRO { get; set; }

        public string REPORTAAHOSVITAL { get; set; }
    }
}
