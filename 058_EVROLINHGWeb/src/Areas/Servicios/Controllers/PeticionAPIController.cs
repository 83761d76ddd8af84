/*
 * Returns petitions matching the posted PeticionMD as JSON. A PeticionPrc built on Motor runs
 * Buscar with the fixed first argument "5" and is disposed before the result is checked.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using EVROLIN.HG.Comun;
using System.Threading.Tasks;
using System.Linq;
using EVROLIN.PRC.MD;

namespace EVROLIN.HG.Web.Areas.Servicios.Controllers
{
    public class PeticionAPIController : HGServiciosController
    {
        public async Task<JsonResult> Seleccionar(PeticionMD Modelo)
        {
            try
            {
                List<PeticionMD> ProcesoMD;
   
                using (PeticionPrc PeticionPrc = new PeticionPrc(Motor))
                {
                    ProcesoMD = await PeticionPrc.Buscar("5", Modelo);
                }
                // A null or empty list and any exception both give Resultado 0. Only a non-empty
                // list is sent, as PeticionMdLista with Resultado 1.
                if (ProcesoMD != null && ProcesoMD.Count() > 0)
                    return Json(new { Resultado = 1, PeticionMdLista = ProcesoMD });
                else
                    return Json(new { Resultado = 0 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0 });
            }
        }
    }
}
