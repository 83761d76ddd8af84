namespace EvbeLio.Web.Controllers
{
    /// <summary>
    /// Respuesta JSON de las acciones de SeguridadController: el dato va en "data".
    /// </summary>
    public class Respuesta<T>
    {
        public T data { get; set; }
    }
}
