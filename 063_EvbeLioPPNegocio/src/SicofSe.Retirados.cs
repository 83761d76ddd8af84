/*
 * Two async service methods that read through database contexts and report results through the
 * shared _responseService field. Each method sets a payload and count on that same object, or adds
 * an error message and clears Estado, and then returns it. The first lists confirmed retirements
 * whose detail records were created within a date range. The second reports whether a branch code
 * exists and who is responsible for it.
 */
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Datos.Sicof;
using EVROLIN.HG.BD;
using EvbeLio.PP.Negocio;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    public partial class SicofSe : ISicofSe
    {

        public async Task<IResponseService> ListadoPersonalRetiradoAsync(string FecInic, string FecFina)
        {
            try
            {
                // ParseExact accepts only the yyyy-MM-dd form, so any other input, null included,
                // throws and is reported through the catch block.
                DateTime fechaInicio = DateTime.ParseExact(FecInic, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                // Adding one day makes the end date inclusive: an end of day D becomes midnight at
                // the start of D+1, so records created at any time on D pass the filter.
                DateTime fechaFinal = DateTime.ParseExact(FecFina, "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(1);
                using (var contexto = new PPContext(_contexto.Motor))
                {
                    // Only detail rows with TIPOREG 2 are kept, joined to headers in state 1 with
                    // a confirmed retirement flag, then to the employee. The second surname or
                    // name is added with a separating space only when it is non-empty. Fields set
                    // to "" here are left blank by this query.
                    var listadoPersonalRetirado = contexto.VinculacionDetalle_TPP.Where(x => x.TIPOREG == 2 && x.FECHACREACION >= fechaInicio && x.FECHACREACION <= fechaFinal).
                          Join(contexto.Vinculacion_TPP.Where(x => x.CODVINCULACIONESTADO == 1 && x.RETIROCONFIRMADO == "S"), vinculacionDet => vinculacionDet.NUMVINCULACION, vinculacion => vinculacion.NUMVINCULACION, (vinculacionDet, vinculacion) => new { vinculacionDet, vinculacion })
                         .Join(contexto.Empleado_TPP, h => h.vinculacionDet.CODEMPLEADO, empleado => empleado.CODEMPLEADO, (h, empleado) => new ModeloPersonal
                         {
                             Cedula = empleado.NUMDOCUMENTO,
                             Apellido = empleado.APELLIDO1 + (string.IsNullOrEmpty(empleado.APELLIDO2) ? null : " " + empleado.APELLIDO2),
                             Nombre = empleado.NOMBRE1 + (string.IsNullOrEmpty(empleado.NOMBRE2) ? null : " " + empleado.NOMBRE2),
                             Direccion = empleado.DIRECCION,
                             CodCiudad = empleado.CODCIUDADRESIDENCIA,
                             Ciudad = "",
                             Departamento = "",
                             Cargo = h.vinculacionDet.CODCARGOEMPRESA,
                             seccionalAux = h.vinculacionDet.CODSUCURSAL,
                             Seccional = "",
                             Despachos = h.vinculacionDet.CODDEPENDENCIA,
                             codarea = h.vinculacionDet.CODAREA,
                             UnidadEjecutora = "",
                             NumeroContrato = h.vinculacion.NOMBRAMIENTONUMERO,
                             FechaInicialContratoAux = h.vinculacion.FECHAINGRESOEMPRESA,
                             FechaInicialContrato = "",
                             FechaVencimientoAux = h.vinculacion.RETIROFECHA,
                             FechaVencimiento = "",
                             Novedad = "",
                             FechaInicialNovedad = "",
                             FechaFinalNovedad = "",
                             FechaCreacion = h.vinculacionDet.FECHACREACION,


                         });
                    _responseService.Estado = true;

                    var reponse = _responseService;
                    // Task.FromResult wraps a value that is already computed, so the await
                    // finishes at once. The count comes from the unformatted joined query, not
                    // from the formatted list.
                    reponse.EstablecerRespuesta(true, await Task.FromResult<object>(ObtenerEstructura(ObtenerListadoPersonalFormateado(listadoPersonalRetirado.AsQueryable(), false))), listadoPersonalRetirado.Count());

                    return _responseService;
                }
            }
            catch (Exception exception)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;

                return _responseService;

            }
        }

        public async Task<IResponseService> ClasificacionTTHHRetiroModeloAsync(int CodNive)
        {
            try
            {
                using (var contexto = new SicofContexto(_contexto.Motor))
                {
                    var sucursalSe = contexto.Sucursal_TPP.FirstOrDefault(x => x.CODSUCURSAL == CodNive);
                    // The responsible name falls back to "ADMINSICOF" when no branch matches
                    // CodNive or its director is null.
                    var responsable = sucursalSe == null || sucursalSe.DIRECTOR == null ? "ADMINSICOF" : sucursalSe.DIRECTOR;

                    string activo;
                    // Activo is "S" only when a branch with this code exists.
                    if (sucursalSe != null)
                        activo = "S";
                    else
                        activo = "N";

                    var response = _responseService;
                    // The payload is a single anonymous object, so the reported count is always 1.
                    response.EstablecerRespuesta(true, await Task.FromResult(new { Activo = activo, ResponsablePti = responsable }), 1);

                    return _responseService;
                }
            }
            catch (Exception exception)
            {
                // The message is appended to the shared Errores list and Estado is set to false,
                // so callers get the same object back either way and must check Estado.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(exception));
                _responseService.Estado = false;

                return _responseService;

            }
        }
    }
}
