namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Tabla MODELOPRESTACION_TPE (PEContexto).
    /// </summary>
    public class ModeloPrestacion_MPE
    {
        public decimal CODMODELOPRESTACION { get; set; }
    }
}
