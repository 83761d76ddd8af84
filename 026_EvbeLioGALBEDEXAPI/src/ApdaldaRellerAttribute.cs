using Microsoft.AspNetCore.Mvc;

namespace EvbeLio.GALBEDEX.API
{
    /// <summary>
    /// Marks an API controller: a body that fails model binding gets an automatic 400.
    /// </summary>
    public class ApdaldaRellerAttribute : ApiControllerAttribute
    {
    }
}
