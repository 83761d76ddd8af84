namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Tabla NUMEROPARAMETRO_TPE (PEContexto): número de parámetros de cada función.
    /// </summary>
    public class NumeroParametro_MPE
    {
        public string NOMBREFUNCION { get; set; }
        public int NUMPARAMETROS { get; set; }
    }
}
