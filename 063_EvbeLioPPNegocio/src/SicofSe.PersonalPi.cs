/*
 * Builds a personnel listing for a range of creation dates. It joins detail records of type 2 with
 * novelty code 1 to their parent records in state 1, then to employee records, and projects each
 * match into a ModeloPersonal with several text fields left empty. The query is passed through
 * ObtenerListadoPersonalFormateado and ObtenerEstructura, and the result is stored on the shared
 * _responseService. Errors go onto that same object with Estado set to false.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using EvbeLio.PP.Interfaces;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Threading.Tasks;
using EvbeLio.PP.Datos;
using System.Data.Entity;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Negocio
{
	public partial class SicofSe : ISicofSe
	{
        public async Task<IResponseService> ObtenerListadoPersonalPi(string FecInic, string FecFina)
        {
            try
            {
                // Both dates must match yyyy-MM-dd exactly; any other format throws
                // FormatException, which the catch below turns into an error response.
                var fechaInicio = DateTime.ParseExact(FecInic, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture); 
                // The end date is moved to midnight of the next day so that records created at any
                // time on the last day pass the <= filter; a record stamped exactly at that
                // midnight also passes.
                var fechaFinal = DateTime.ParseExact(FecFina, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).AddDays(1);
                // The context is built from _contexto.Motor and disposed when the block ends, so
                // the query must be fully consumed inside it.
                using (var db = new PPContext(_contexto.Motor))
                {
                    // The query is deferred and runs only when it is formatted or counted. Each
                    // second surname or second name is appended with a leading space only when it
                    // is non-empty.
                    var listadoPersonal = db.VinculacionDetalle_TPP
                        .Where(x => x.TIPOREG == 2 && x.FECHACREACION >= fechaInicio && x.FECHACREACION <= fechaFinal && x.CODVINCULACIONNOVEDAD == 1)
                        .Join(db.Vinculacion_TPP.Where(x => x.CODVINCULACIONESTADO == 1),
                            x => x.NUMVINCULACION,
                            y => y.NUMVINCULACION,
                            (vinculacionDet, vinculacion) => new  { vinculacionDet, vinculacion })
                        .Join(db.Empleado_TPP,
                        x => x.vinculacionDet.CODEMPLEADO,
                        y => y.CODEMPLEADO,
                        (h, empleado) => new ModeloPersonal
                        {
                            Cedula = empleado.NUMDOCUMENTO,
                            Apellido = empleado.APELLIDO1 + (String.IsNullOrEmpty(empleado.APELLIDO2) ? null : " " + empleado.APELLIDO2),
                            Nombre = empleado.NOMBRE1 + (String.IsNullOrEmpty(empleado.NOMBRE2) ? null : " " + empleado.NOMBRE2),
                            Direccion = empleado.DIRECCION,
                            CodCiudad = (decimal)empleado.CODCIUDADRESIDENCIA,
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
                            FechaInicialNovedad ="", 
                            FechaFinalNovedad ="",
                            FechaCreacion = h.vinculacionDet.FECHACREACION
                        }
                        );

                    _responseService.Estado = true;
                    var response = _responseService;

                    // Count() enumerates listadoPersonal again, so the query runs a second time
                    // and counts unformatted rows. Task.FromResult wraps a value that is already
                    // computed, so the await completes synchronously.
                    response.EstablecerRespuesta(true, await (Task.FromResult<object>(ObtenerEstructura(ObtenerListadoPersonalFormateado(listadoPersonal, false)))), listadoPersonal.Count());
                    // Clearing the local does not affect _responseService, which still holds the
                    // result that is returned.
                    response = null;


                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                // The message is added to the shared response's error list, and Estado is
                // overwritten to false.
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
