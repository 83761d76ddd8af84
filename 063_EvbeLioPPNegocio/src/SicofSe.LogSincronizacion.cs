/*
 * Builds a staff listing for one branch. Detail rows of type 2 in the given branch are joined with
 * their parent link rows in state 1, and each match is joined with its employee record. Each
 * result is projected into a ModeloPersonal, and the query is passed through
 * ObtenerListadoPersonalFormateado and then ObtenerEstructura. The result fills the shared
 * response object. Any exception is caught and reported in that same response instead of
 * propagating.
 */
using System;
using System.Data;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Transactions;
using System.Threading.Tasks;

using EvbeLio.PP.Entidades;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Negocio;
using EvbeLio.PP.BD;
using EvbeLio.PP;

using Microsoft.EntityFrameworkCore;
using System.Data.Entity;
using static Microsoft.EntityFrameworkCore.DbLoggerCategory;
using Microsoft.EntityFrameworkCore.Query;
using EvbeLio.CL.BD;
using System.Dynamic;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Recursos;
using Newtonsoft.Json;

namespace EvbeLio.PP.Negocio
{
    public partial class SicofSe : ISicofSe
    {
        /// <summary>
        /// Both the success path and the error path return the same _responseService instance, so
        /// callers get that object with whatever this call added to it.
        /// </summary>
        public async Task<IResponseService> ListarLogSync(int Seccional, string FecInic, string FecFina)
        {
            {
                try
                {
                    // The context is created from the engine setting in _contexto and disposed
                    // when the block ends, so the query has to be fully consumed inside it.
                    using (var _context = new PPContext(this._contexto.Motor))
                    {
                        // Deferred query: nothing runs until it is enumerated. Despachos uses the
                        // acting dependency when it is set and falls back to the regular one.
                        // Nombre always gets a space appended, so NOMBRE1 "Ana" with an empty
                        // NOMBRE2 gives "Ana ", while Apellido only adds " " plus APELLIDO2 when
                        // that surname is present. The fields set to "" are not filled by this
                        // projection.
                        var _queryDetalles = _context.VinculacionDetalle_TPP
                               .Where(x => x.TIPOREG == 2 && x.CODSUCURSAL == Seccional)
                               .Join(_context.Vinculacion_TPP.Where(x => x.CODVINCULACIONESTADO == 1),
                               vinculacionDet => vinculacionDet.NUMVINCULACION,
                               vinculacion => vinculacion.NUMVINCULACION,
                               (vinculacionDet, vinculacion) => new { vinculacionDet, vinculacion })
                               .Join(_context.Empleado_TPP,
                               vinculacionDet => vinculacionDet.vinculacionDet.CODEMPLEADO,
                               empleado => empleado.CODEMPLEADO,
                               (h, empleado) =>
                                new ModeloPersonal
                                {
                                    Cedula = empleado.NUMDOCUMENTO,
                                    Apellido = (empleado.APELLIDO1 + (String.IsNullOrEmpty(empleado.APELLIDO2) ? null : " " + empleado.APELLIDO2)),
                                    Nombre = (empleado.NOMBRE1 + (String.IsNullOrEmpty(empleado.NOMBRE2) ? " " : " " + empleado.NOMBRE2)),
                                    Direccion = empleado.DIRECCION,
                                    CodCiudad = empleado.CODCIUDADRESIDENCIA,
                                    Ciudad = "",
                                    Departamento = "",
                                    Cargo = h.vinculacionDet.CODCARGOEMPRESA,
                                    seccionalAux = h.vinculacionDet.CODSUCURSAL,
                                    Seccional = "",
                                    Despachos = h.vinculacionDet.CODDEPENDENCIAENCARGO ?? h.vinculacionDet.CODDEPENDENCIA,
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
                                }
                             );

                        // Estado is set before formatting starts; if formatting throws, the catch
                        // sets it back to false.
                        this._responseService.Estado = true;
                        var info = await Task.FromResult<object>(this.ObtenerEstructura(this.ObtenerListadoPersonalFormateado(_queryDetalles, false)));
                        // Count() runs the query against the database a second time to supply the
                        // total alongside the data.
                        this._responseService.EstablecerRespuesta(true, info, _queryDetalles.Count());
                        return this._responseService;
                    }
                }
                catch (Exception exception)
                {
                    // The handler's message is appended to Errores rather than replacing it, so
                    // errors accumulate on the shared response.
                    this._responseService.Errores.Add(this._exceptionHandler.GetMessage(exception));
                    this._responseService.Estado = false;
                    return this._responseService;
                }
            }
        }
    }
}
