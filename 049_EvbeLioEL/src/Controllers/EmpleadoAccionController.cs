/*
 * Records an action taken by the signed-in employee, given as a code, a name and a description.
 * The endpoint answers JSON with res 1 when the record was inserted and res 0 otherwise, including
 * on any exception.
 */
#region
using EVROLIN.HG.Web.Controllers;
using System;
using System.Web.Mvc;

using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;

#endregion
namespace EvbeLio.EL.Controllers
{
    public class EmpleadoAccionController : HGBaseController
    {
        [HttpPost]
        public JsonResult Registrar(string codaccion, string accion, string descripcion)
        {
            try
            {
                // All three values must be non-blank. If any is null, empty or whitespace, nothing
                // is stored and res 0 is returned.
                if (!string.IsNullOrWhiteSpace(codaccion)
                    && !string.IsNullOrWhiteSpace(accion)
                    && !string.IsNullOrWhiteSpace(descripcion))
                {
                    // A case-insensitive match on "DONACION_MOSTRAR_MENSAJE" clears the session
                    // entry HG_DONACION_MOSTRAR_MENSAJE before the record is stored.
                    if (string.Compare(codaccion, "DONACION_MOSTRAR_MENSAJE", true) == 0 )
                    {
                        Session["HG_DONACION_MOSTRAR_MENSAJE"] = null;
                    }

                    using (EmpleadoAccionPrc _dEmpleadoAccionPrc = new EmpleadoAccionPrc(Motor))
                    {

                        _dEmpleadoAccionPrc.bEsHumanoEl = true;
                        EvbeLio.HG.Modelo.EmpleadoAccion_MTH _dEmpleadoAccion = new EvbeLio.HG.Modelo.EmpleadoAccion_MTH();
                        // The employee code comes from the certificate user. A non-numeric value
                        // throws, and the catch returns res 0.
                        _dEmpleadoAccion.CODEMPLEADO = Convert.ToDecimal(Motor.Certificado.Usuario);
                        _dEmpleadoAccion.CODACCION = codaccion;
                        _dEmpleadoAccion.ACCION = accion;
                        _dEmpleadoAccion.DESCRIPCION = descripcion;
                        _dEmpleadoAccion.FECHA = DateTime.Now;
                        _dEmpleadoAccionPrc.Insertar(_dEmpleadoAccion);
                    }

                    return Json(new { res = 1 });
                }
                return Json(new { res = 0 });
            }
            catch (Exception)
            {
                return Json(new { res = 0 });
            }

        }
    }
}
