namespace EvbeLio.FM.Web.Controllers
{
    /// <summary>
    /// Respuesta JSON de una accion que termino bien (FM/PrestacionOT): lleva el dato que la pantalla espera.
    /// </summary>
    public class ExitoDto<T>
    {
        public ExitoDto(T dato)
        {
            Dato = dato;
        }

        public T Dato { get; set; }
    }
}
