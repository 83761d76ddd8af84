/*
 * Builds a personnel report of employment changes created within a date window from three sources
 * read through one PPContext: employment detail rows, absences and taken vacations. Each source is
 * joined to an active employment link and its employee. Each list is loaded into memory, passed
 * through ObtenerListadoPersonalFormateado, and merged into one list. In that list, absence rows
 * come first, and detail or vacation rows are dropped when an absence row has the same
 * CodVinculacion. The result is shaped by ObtenerEstructura and stored in the shared
 * _responseService field, which is returned on success and on failure.
 */
namespace EvbeLio.PP.Negocio
{
    using EVROLIN.HG.Comun;
    using EvbeLio.PP.Datos;
    using EvbeLio.PP.Interfaces;
    using EvbeLio.PP.Modelo;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.Configuration;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Globalization;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using System.Transactions;

    /// <summary>
    /// Se encarga de obtener la informacion para SICOF PlanTa
    /// </summary>
    public partial class SicofSe : ISicofSe
    {
        /// <summary>
        /// Obtiene el listado de PlanTa para PlanTa
        /// </summary>
        /// <param name="FecInic">Fecha inicio</param>
        /// <param name="FecFina">Fecha fin</param>
        /// <returns>Lista del personal</returns>
        public async Task<IResponseService> ObtenerListadoPersonalSe(string FecInic, string FecFina)
        {
            // Any failure below, including a null or badly formatted date string, is caught and
            // reported through _responseService rather than thrown to the caller.
            try
            {
                // Both inputs must match yyyy-MM-dd exactly; otherwise ParseExact throws and the
                // catch block records the error.
                var fechaInicio = DateTime.ParseExact(FecInic, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                // The end bound is midnight of the day after FecFina, so every time on that last
                // day passes the filter. Because later comparisons use <=, a record stamped
                // exactly at that next midnight is also included.
                var fechaFinal = DateTime.ParseExact(FecFina, "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(1);
                using (var PPContext = new PPContext(this._contexto.Motor))
                {
                    // The detail query keeps only rows whose situation code is one of these two
                    // values.
                    var CodigosSitiacionLaboral = new decimal[] { 8, 28 };
                    // Selects detail rows with TIPOREG 2 created in the window, keeps those whose
                    // link has state 1, then attaches the employee through the detail's own
                    // CODEMPLEADO. Second names and surnames are appended with a space only when
                    // present, so an empty one adds nothing. Raw codes and dates go into the Aux
                    // properties and the text fields start empty.
                    var Listado = PPContext.VinculacionDetalle_TPP.Where(x => x.TIPOREG == 2 && x.FECHACREACION >= fechaInicio && x.FECHACREACION <= fechaFinal && CodigosSitiacionLaboral.Contains(x.CODSITUACIONLABORAL))
                        .Join(PPContext.Vinculacion_TPP.Where(x => x.CODVINCULACIONESTADO == 1), vinculacionDet => vinculacionDet.NUMVINCULACION, vinculacion => vinculacion.NUMVINCULACION, (vinculacionDet, vinculacion) => new { vinculacionDet, vinculacion })
                        .Join(PPContext.Empleado_TPP, h => h.vinculacionDet.CODEMPLEADO, empleado => empleado.CODEMPLEADO, (h, empleado) => new ModeloPersonal
                        {
                            Cedula = empleado.NUMDOCUMENTO,
                            Apellido = empleado.APELLIDO1 + (string.IsNullOrEmpty(empleado.APELLIDO2) ? null : (" " + empleado.APELLIDO2)),
                            Nombre = empleado.NOMBRE1 + (string.IsNullOrEmpty(empleado.NOMBRE2) ? null : (" " + empleado.NOMBRE2)),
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
                            NovedadAux = h.vinculacionDet.CODSITUACIONLABORAL,
                            FechaInicialNovedadAux = h.vinculacionDet.FECHAINI,
                            FechaFinalNovedadAux = h.vinculacionDet.FECHAFIN,
                            FechaCreacion = h.vinculacionDet.FECHACREACION
                        }).ToList();

                    // Absence rows created in the window, excluding absence type 2, are joined to
                    // active links and to the employee through the absence's CODEMPLEADO. Each row
                    // gets the fixed novelty code 22. The first detail row with TIPOREG 2 for the
                    // same link is looked up per row, and it is null when none exists. Cargo,
                    // Seccional, Despachos and codarea are left unset here.
                    var ListaAusencia = PPContext.Ausencia_TSS.Where(x => x.FECHACREACION >= fechaInicio
                                && x.FECHACREACION <= fechaFinal
                                && x.CODAUSENCIATIPO != 2)
                        .Join(
                            PPContext.Vinculacion_TPP.Where(x => x.CODVINCULACIONESTADO == 1),
                            ausencias => ausencias.NUMVINCULACION,
                            vinculacion => vinculacion.NUMVINCULACION,
                            (ausencias, vinculacion) => new { ausencias, vinculacion }
                        ).Join(
                            PPContext.Empleado_TPP,
                            h => h.ausencias.CODEMPLEADO,
                            empleado => empleado.CODEMPLEADO,
                            (h, empleado) => new ModeloPersonal
                            {
                                Cedula = empleado.NUMDOCUMENTO,
                                Apellido = empleado.APELLIDO1 + (string.IsNullOrEmpty(empleado.APELLIDO2) ? null : (" " + empleado.APELLIDO2)),
                                Nombre = empleado.NOMBRE1 + (string.IsNullOrEmpty(empleado.NOMBRE2) ? null : (" " + empleado.NOMBRE2)),
                                Direccion = empleado.DIRECCION,
                                CodCiudad = empleado.CODCIUDADRESIDENCIA,
                                Ciudad = "",
                                Departamento = "",
                                UnidadEjecutora = "",
                                NumeroContrato = h.vinculacion.NOMBRAMIENTONUMERO,
                                FechaInicialContratoAux = h.vinculacion.FECHAINGRESOEMPRESA,
                                FechaInicialContrato = "",
                                FechaVencimientoAux = h.vinculacion.RETIROFECHA,
                                FechaVencimiento = "",
                                Novedad = "22",
                                FechaInicialNovedadAux = h.ausencias.FECHAINICIO,
                                FechaFinalNovedadAux = h.ausencias.FECHAFIN,
                                FechaCreacion = h.ausencias.FECHACREACION.Value,
                                vinculaciondetalle = PPContext.VinculacionDetalle_TPP.FirstOrDefault(x => (x.NUMVINCULACION) == (h.ausencias.NUMVINCULACION) && x.TIPOREG == 2)
                            }
                        ).ToList();

                    // Vacation rows follow the same shape as absences with the fixed code 18. The
                    // only filter is the creation window. The employee is reached through the
                    // link's CODEMPLEADO rather than a column on the vacation row.
                    var ListaVacaciones = PPContext.VacacionesTomadas_TCL.Where(x => x.FECHACREACION >= fechaInicio
                                && x.FECHACREACION <= fechaFinal)
                        .Join(
                            PPContext.Vinculacion_TPP.Where(x => x.CODVINCULACIONESTADO == 1),
                            vacaciones => vacaciones.NUMVINCULACION,
                            vinculacion => vinculacion.NUMVINCULACION,
                            (vacaciones, vinculacion) => new { vacaciones, vinculacion })
                        .Join(
                            PPContext.Empleado_TPP, h => h.vinculacion.CODEMPLEADO,
                            empleado => empleado.CODEMPLEADO,
                            (h, empleado) => new ModeloPersonal
                            {
                                Cedula = empleado.NUMDOCUMENTO,
                                Apellido = empleado.APELLIDO1 + (string.IsNullOrEmpty(empleado.APELLIDO2) ? null : (" " + empleado.APELLIDO2)),
                                Nombre = empleado.NOMBRE1 + (string.IsNullOrEmpty(empleado.NOMBRE2) ? null : (" " + empleado.NOMBRE2)),
                                Direccion = empleado.DIRECCION,
                                CodCiudad = empleado.CODCIUDADRESIDENCIA,
                                Ciudad = "",
                                Departamento = "",
                                UnidadEjecutora = "",
                                NumeroContrato = h.vinculacion.NOMBRAMIENTONUMERO,
                                FechaInicialContratoAux = h.vinculacion.FECHAINGRESOEMPRESA,
                                FechaInicialContrato = "",
                                FechaVencimientoAux = h.vinculacion.RETIROFECHA,
                                FechaVencimiento = "",
                                Novedad = "18",
                                FechaInicialNovedadAux = h.vacaciones.FECHAINI,
                                FechaFinalNovedadAux = h.vacaciones.FECHAFIN,
                                FechaCreacion = h.vacaciones.FECHACREACION.Value,
                                vinculaciondetalle = PPContext.VinculacionDetalle_TPP.FirstOrDefault(x => (x.NUMVINCULACION) == (h.vacaciones.NUMVINCULACION) && x.TIPOREG == 2)
                            }
                        ).ToList();


                    // The lists are already in memory, so AsQueryable makes the formatter run over
                    // objects, not the database. The detail list is passed false, and the absence
                    // and vacation lists are passed true.
                    Listado = this.ObtenerListadoPersonalFormateado(Listado.AsQueryable(), false);

                    ListaAusencia = this.ObtenerListadoPersonalFormateado(ListaAusencia.AsQueryable(), true);

                    ListaVacaciones = this.ObtenerListadoPersonalFormateado(ListaVacaciones.AsQueryable(), true);

                    // The order of the loops sets the output order: absences first, then detail
                    // rows, then vacations.
                    List<ModeloPersonal> ListaEntrega = new List<ModeloPersonal>();
                    foreach (var item in ListaAusencia)
                    {
                        // A missing start or end date becomes null instead of a formatted string.
                        item.FechaInicialNovedad = item.FechaInicialNovedadAux.HasValue ? item.FechaInicialNovedadAux.Value.ToString("yyyy-MM-dd") : null;
                        item.FechaFinalNovedad = item.FechaFinalNovedadAux.HasValue ? item.FechaFinalNovedadAux.Value.ToString("yyyy-MM-dd") : null;

                        ListaEntrega.Add(item);
                    }

                    // A detail row is kept only when no absence row carries the same
                    // CodVinculacion, so an absence on a link takes precedence over the detail
                    // change for that link.
                    foreach (var registro in Listado)
                    {
                        if (!ListaAusencia.Any(x => (x.CodVinculacion) == (registro.CodVinculacion)))
                        {
                            // Detail rows have no fixed code, so their situation code (8 or 28)
                            // becomes the Novedad text.
                            registro.Novedad = registro.NovedadAux.ToString();
                            registro.FechaInicialNovedad = registro.FechaInicialNovedadAux.HasValue ? registro.FechaInicialNovedadAux.Value.ToString("yyyy-MM-dd") : null;
                            registro.FechaFinalNovedad = registro.FechaFinalNovedadAux.HasValue ? registro.FechaFinalNovedadAux.Value.ToString("yyyy-MM-dd") : null;
                            ListaEntrega.Add(registro);
                        }
                    }
                    // Vacations use the same rule: they are skipped for any CodVinculacion already
                    // present among the absences. Vacations are not checked against detail rows,
                    // so both can appear for one link.
                    foreach (var registro in ListaVacaciones)
                    {
                        if (!ListaAusencia.Any(x => (x.CodVinculacion) == (registro.CodVinculacion)))
                        {
                            registro.FechaInicialNovedad = registro.FechaInicialNovedadAux.HasValue ? registro.FechaInicialNovedadAux.Value.ToString("yyyy-MM-dd") : null;
                            registro.FechaFinalNovedad = registro.FechaFinalNovedadAux.HasValue ? registro.FechaFinalNovedadAux.Value.ToString("yyyy-MM-dd") : null;
                            ListaEntrega.Add(registro);
                        }
                    }

                    // Estado is set before EstablecerRespuesta, and r refers to the same shared
                    // instance, so both act on _responseService.
                    this._responseService.Estado = true;
                    var r = this._responseService;
                    // Task.FromResult wraps an already computed value, so this await finishes at
                    // once and the whole method runs synchronously.
                    var Lista = await Task.FromResult(this.ObtenerEstructura(ListaEntrega));
                    // The count passed is the size of the merged list before shaping, not a count
                    // taken from Lista.
                    r.EstablecerRespuesta(true, Lista, ListaEntrega.Count());
                }
            }
            catch (Exception ex)
            {
                // The exception message is added to the Errores list on the shared instance, so
                // errors already recorded there stay alongside the new one.
                this._responseService.Errores.Add(this._exceptionHandler.GetMessage(ex));
                this._responseService.Estado = false;
                return this._responseService;
            }

            // The success path also returns the shared field, now holding the structure and count
            // set above.
            return this._responseService;
        }
    }
}
