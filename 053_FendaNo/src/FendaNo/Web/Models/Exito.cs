namespace FendaNo.Web
{
    /// <summary>
    /// JSON answer of a done action (FM ReporteRUAF, PE AuxiliosPago): esValido, as the pages of this program read it.
    /// </summary>
    public class Exito<T>
    {
        public T EsValido { get; set; }

        public Exito(T esValido)
        {
            EsValido = esValido;
        }
    }
}
