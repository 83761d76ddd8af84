using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace EvbeLio.PP.API
{
    /// <summary>
    /// Filtro de los controladores: un cuerpo que no pasa la validación del modelo recibe un 400
    /// con el detalle del ModelState, sin llegar a la acción.
    /// </summary>
    public class ApdaldaRellerAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (!context.ModelState.IsValid)
            {
                context.Result = new BadRequestObjectResult(context.ModelState);
            }
        }
    }
}
