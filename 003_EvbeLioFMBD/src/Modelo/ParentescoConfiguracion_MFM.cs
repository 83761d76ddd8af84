namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Configuración de las reglas de afiliación por parentesco (tabla PARENTESCOCONFIGURACION_TFM).
    /// </summary>
    public class ParentescoConfiguracion_MFM
    {
        public decimal CODPARENTESCOCONFIGURACION { get; set; }

        public decimal CODPARENTESCO { get; set; }

        public string SEPUEDEREPETIR { get; set; }

        public string VALIDAEDAD { get; set; }

        public decimal? EDADMAXIMAENMESES { get; set; }
    }
}
