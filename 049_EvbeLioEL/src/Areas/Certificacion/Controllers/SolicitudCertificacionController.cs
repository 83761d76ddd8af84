/*
 * Routes a certification request by its reason: it looks up the process record, then its linked
 * certification, and converts the certification's reason code into EnumMotivoCertificacion.
 */
using System;
using System.Web.Mvc;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.EL.Areas.Certificacion.Controllers
{
    public class SolicitudCertificacionController : CertificacionBaseController
    {
        [HttpGet]
        public ActionResult SolicitudCertificacion(decimal codProcesoCertificacion)
        {
            using (var procesoCertificacionPrc = new ProcesoCertificacionPrc(Motor))
            {
                using (var certificacionPrc = new CertificacionPrc(Motor))
                {
                    var procesoCertificacion = procesoCertificacionPrc.Seleccionar(codProcesoCertificacion);

                    // The reason is read from the certification reached through the process
                    // record's CODCERTIFICACION.
                    var certificacion = certificacionPrc.Seleccionar(procesoCertificacion.CODCERTIFICACION);

                    // The decimal code is cast to int and then to the enum, so any fraction is
                    // dropped. A code with no enum member still converts and falls to default.
                    var motivoCertificacion = (EnumMotivoCertificacion)(int)certificacion.CODMOTIVOCERTIFICACION;

                    // Querry String: (Cifrado)
                    var modo = Motor.Seguridad.Encriptar("EDITAR");
                    // Redirección a la vista que corresponda:
                    switch (motivoCertificacion)
                    {
                        case EnumMotivoCertificacion.CertificaSalario:
                        case EnumMotivoCertificacion.CertificacionVicerrectoria:
                        case EnumMotivoCertificacion.Honorarios:
                        case EnumMotivoCertificacion.IngresoRetiro:
                        case EnumMotivoCertificacion.SalarioAnual:

                            // Without a controller name this targets the SolicitudCertificacion
                            // action of the current controller, adding the encrypted mode as the
                            // modo route value.
                            return RedirectToAction("SolicitudCertificacion", new { codProcesoCertificacion = codProcesoCertificacion, modo = modo });

                        default:
                            // Other reasons are not handled here, and the exception propagates out
                            // of the action.
                            throw new NotSupportedException();
                    }
                }
            }
        }
    }
}
