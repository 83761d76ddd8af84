/*
 * Exposes JSON endpoints for request records tied to a payroll code. Insertar creates a record for
 * the payroll and the session user, Seleccionar reads the record's current state, and
 * ActualizarLiquidacion updates the liquidation using the session value NumVinculacion. Each
 * endpoint answers res "1" on success, and res "0" with zeroed fields when anything throws, so
 * callers see only success or failure. Index, Details and Create just render their views.
 */
using EvbeLio.EL.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Controllers
{
    public class PeticionController : HGBaseController
    {

        //
        // GET: /Peticion/
        public ActionResult Index()
        {
            return View();
        }

        //
        // GET: /Peticion/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }

        //
        // GET: /Peticion/Create
        public ActionResult Create()
        {
            return View();
        }

        public JsonResult Insertar(string CodNomina)
        {
            try
            {
                using (ConsultaLiquidacionPrc _dPeticion = new ConsultaLiquidacionPrc(Motor))
                {
                    // Session["Usuario"] must be set. If it is missing, ToString throws and the
                    // caller gets res "0" and cod "0".
                    long _codigo = _dPeticion.GenerarPeticion(CodNomina, Session["Usuario"].ToString());
                    return Json(new { res = "1", cod = _codigo });
                }

            }
            catch
            {
                return Json(new { res = "0", cod = "0" });
            }

        }
        public JsonResult Seleccionar(string CodPeticion)
        {
            try
            {
                using (PeticionPrc _peticion = new PeticionPrc(Motor))
                {
                    // Only the ESTADO of the first row is returned. An empty result makes Rows[0]
                    // throw, which gives res "0".
                    string _estado = _peticion.Seleccionar(CodPeticion).Rows[0]["ESTADO"].ToString();
                    return Json(new { res = "1", est = _estado });
                }
            }
            catch (Exception)
            {
                return Json(new { res = "0", est = "0" });
            }

        }

        public JsonResult ActualizarLiquidacion(string CodNomina, string CodPeticion)
        {
            try
            {

                using (ConsultaLiquidacionPrc _peticion = new ConsultaLiquidacionPrc(Motor))
                {
                    // Session["NumVinculacion"] must be set. If it is missing, ToString throws and
                    // the response is res "0".
                    _peticion.ActualizarLiquidacion(CodNomina, CodPeticion, Session["NumVinculacion"].ToString());
                    return Json(new { res = "1" });
                }
            }
            catch (Exception)
            {
                return Json(new { res = "0" });
            }

        }
    }
}
