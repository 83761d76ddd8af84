using Microsoft.AspNetCore.Mvc;

namespace EvbeLio.PP.API
{
    /// <summary>
    /// Marca de los controladores del API: los parámetros complejos se leen del cuerpo y un modelo que
    /// no pasa la validación recibe un 400 automático antes de llegar a la acción.
    /// </summary>
    public class ApdaldaRellerAttribute : ApiControllerAttribute
    {
    }
}
