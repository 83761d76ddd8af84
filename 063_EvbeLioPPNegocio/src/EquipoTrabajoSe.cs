/*
 * Manages work-team links between an employee and a parent employee: it reads active confirmed
 * links, adds a link, updates an employee's active link and deletes a link by key. Every method
 * first calls the engine's permission check, opens its own PPContext on the shared engine, and
 * records the outcome on the injected response service, which it then returns. Validation messages
 * and caught exception messages both go into that service's Errores list with Estado set to false.
 * Callers therefore read errors from the returned object rather than catching exceptions.
 */
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.Negocio
{
    public class EquipoTrabajoSe : IEquipoTrabajoSe
    {
        private readonly HumanoDbContext _contexto;
        /// <summary>
        /// Each method fills and returns this same instance. In this class Errores is cleared only
        /// in the constructor and in Actualizar, so messages from one call can remain for the next
        /// call on this object.
        /// </summary>
        private readonly IResponseService _responseService;
        private readonly IExceptionHandler _exceptionHandler;

        public EquipoTrabajoSe(HumanoDbContext contexto,
                             IResponseService responseService,
                             IExceptionHandler exceptionHandler)
        {
            _contexto = contexto;
            _responseService = responseService;
            _exceptionHandler = exceptionHandler;
            // The instance starts with an empty error list, and later calls append to it.
            _responseService.Errores.Clear();
        }

        public async Task<IResponseService> Obtener(string codEmpleadoPadre, string codEmpleado)
        {
            try
            {
                // Runs before any data access; anything it throws is caught below and reported
                // through the response instead.
                _contexto.Motor.Seguridad.Permiso("posicioncontratacion", "S");
                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {

                    // AsEnumerable makes the filter and projection run in memory over the rows
                    // read from the table. A row is kept when either the parent code or the
                    // employee code matches its argument and both CONFIRMADO and ESTADO equal "A"
                    // in any letter case. Dates come out as dd/MM/yyyy text, and an empty FECHAFIN
                    // stays null.
                    var registros = PPContext.EquipoTrabajo_TEO
                                          .AsEnumerable()
                                          .Where(x => (x.CODEMPLEADOPADRE.ToString() == codEmpleadoPadre || x.CODEMPLEADO.ToString() == codEmpleado)
                                                      && x.CONFIRMADO.ToUpper() == "A"
                                                      && x.ESTADO.ToUpper() == "A")
                                          .Select(ET => new
                                          {
                                              ET.CODEMPLEADO,
                                              ET.CODEMPLEADOPADRE,
                                              FECHAINICIAL = ET.FECHAINICIAL.ToString("dd/MM/yyyy"),
                                              FECHAFIN = ET.FECHAFIN.HasValue ? Convert.ToDateTime(ET.FECHAFIN.Value).ToString("dd/MM/yyyy") : null
                                          });

                    // The list is sorted on the formatted FECHAINICIAL text, so the comparison
                    // starts with the day. The count is taken by running the query a second time.
                    if (registros != null)
                    { _responseService.EstablecerRespuesta(true, await Task.FromResult(registros.ToList().OrderBy(x => x.FECHAINICIAL)), registros.Count()); }
                    else
                    { _responseService.EstablecerRespuesta(false, null, 0); }

                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> Insertar(EquipoTrabajo_TEO equipo)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("Vinculacion", "I");
                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    List<string> validaciones = new List<string>();

                    // Every check appends to one list instead of returning early, so the caller
                    // gets all failing rules together. The tests run on the text form of each
                    // value.
                    if (string.IsNullOrWhiteSpace(equipo.CODEMPLEADOPADRE.ToString())) validaciones.Add("El codigo empleado padre es obligatorio");
                    if (string.IsNullOrWhiteSpace(equipo.CODEMPLEADO.ToString())) validaciones.Add("El codigo empleado es obligatorio");
                    if (string.IsNullOrWhiteSpace(equipo.FECHAINICIAL.ToString())) validaciones.Add("La fecha inicial es obligatorio");

                    if (!string.IsNullOrEmpty(equipo.CODEMPLEADO.ToString()))
                    {
                        // Both the employee and the parent must exist in Empleado_TPP.
                        Empleado_TPP cargoNivel = await Task.FromResult(PPContext.Empleado_TPP.FirstOrDefault(x => x.CODEMPLEADO.Equals(equipo.CODEMPLEADO)));
                        if (cargoNivel == null) validaciones.Add("El código empleado no existe");
                    }

                    if (!string.IsNullOrEmpty(equipo.CODEMPLEADOPADRE.ToString()))
                    {
                        Empleado_TPP cargoNivel = await Task.FromResult(PPContext.Empleado_TPP.FirstOrDefault(x => x.CODEMPLEADO.Equals(equipo.CODEMPLEADOPADRE)));
                        if (cargoNivel == null) validaciones.Add("El código empleado padre no existe");
                    }

                    if (!string.IsNullOrEmpty(equipo.CODEMPLEADO.ToString()))
                    {
                        // This method refuses a new link while the employee already has one with
                        // ESTADO "A".
                        EquipoTrabajo_TEO empleadoEQ = await Task.FromResult(PPContext.EquipoTrabajo_TEO.FirstOrDefault(x => x.CODEMPLEADO.Equals(equipo.CODEMPLEADO) && x.ESTADO.Equals("A")));
                        if (empleadoEQ != null) validaciones.Add("El código empleado ya tiene un registro con estado Activo");
                    }

                    if (validaciones.Count > 0)
                    {
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        // The key is the highest existing CODEQUIPOTRABAJO plus one, or 1 on an
                        // empty table; with keys 4 and 9 present, the new row gets 10. Any key the
                        // caller set is replaced.
                        equipo.CODEQUIPOTRABAJO = PPContext.EquipoTrabajo_TEO.Any() ? PPContext.EquipoTrabajo_TEO.Select(x => x.CODEQUIPOTRABAJO).Max() + 1 : 1;

                        PPContext.EquipoTrabajo_TEO.Add(equipo);
                        // Success means at least one row was written, and the saved entity is
                        // returned as data.
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0, equipo);
                    }

                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }

        public async Task<IResponseService> Actualizar(EquipoTrabajo_TEO equipo)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("Vinculacion", "U");
                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    List<string> validaciones = new List<string>();

                    // Unlike Insertar, this method does not check the parent code, because it
                    // never changes the parent.
                    if (string.IsNullOrWhiteSpace(equipo.CODEMPLEADO.ToString())) validaciones.Add("El codigo empleado es obligatorio");
                    if (string.IsNullOrWhiteSpace(equipo.FECHAINICIAL.ToString())) validaciones.Add("La fecha inicial es obligatorio");

                    if (!string.IsNullOrEmpty(equipo.CODEMPLEADO.ToString()))
                    {
                        Empleado_TPP cargoNivel = await Task.FromResult(PPContext.Empleado_TPP.FirstOrDefault(x => x.CODEMPLEADO.Equals(equipo.CODEMPLEADO)));
                        if (cargoNivel == null) validaciones.Add("El código empleado no existe");
                    }

                    if (!string.IsNullOrEmpty(equipo.CODEMPLEADO.ToString()))
                    {
                        // The row to change is found through the employee's active link, not
                        // through a key from the caller. Its CODEQUIPOTRABAJO is copied onto the
                        // argument, and an employee with no active link fails validation.
                        EquipoTrabajo_TEO empleadoEQ = await Task.FromResult(PPContext.EquipoTrabajo_TEO.FirstOrDefault(x => x.CODEMPLEADO.Equals(equipo.CODEMPLEADO) && x.ESTADO.Equals("A")));
                        if (empleadoEQ == null) validaciones.Add("El código empleado no se encuentra Activo");

                        if (empleadoEQ != null) equipo.CODEQUIPOTRABAJO = empleadoEQ.CODEQUIPOTRABAJO;
                    }

                    if (validaciones.Count > 0)
                    {
                        // Clears earlier messages so that only this call's validation failures are
                        // reported.
                        _responseService.Errores.Clear();
                        _responseService.Errores.AddRange(validaciones);
                        _responseService.Estado = false;
                    }
                    else
                    {
                        // Reloads the tracked row by the copied key so the changes are saved on
                        // it.
                        EquipoTrabajo_TEO registro = await Task.FromResult(PPContext.EquipoTrabajo_TEO.FirstOrDefault(x => x.CODEQUIPOTRABAJO.Equals(equipo.CODEQUIPOTRABAJO)));
                        if (registro != null)
                        {
                            // Only status, description, end date and confirmation are copied;
                            // employee, parent and start date keep their stored values.
                            registro.ESTADO = equipo.ESTADO;
                            registro.DESCRIPCION = equipo.DESCRIPCION;
                            registro.FECHAFIN = equipo.FECHAFIN;
                            registro.CONFIRMADO = equipo.CONFIRMADO;

                            // Zero affected rows still counts as success here, so an update that
                            // changes nothing reports true with a count of 1.
                            _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() >= 0, registro, 1);
                        }
                        else _responseService.EstablecerRespuesta(false);
                    }
                    return _responseService;
                }
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }


        public async Task<IResponseService> Borrar(decimal codigo)
        {
            try
            {
                _contexto.Motor.Seguridad.Permiso("Vinculacion", "D");
                using (PPContext PPContext = new PPContext(_contexto.Motor))
                {
                    // Deletion is by key alone; a missing key, or a save that writes nothing,
                    // reports false.
                    EquipoTrabajo_TEO registro = await Task.FromResult(PPContext.EquipoTrabajo_TEO.FirstOrDefault(x => x.CODEQUIPOTRABAJO.Equals(codigo)));
                    if (registro != null)
                    {
                        PPContext.EquipoTrabajo_TEO.Remove(registro);
                        _responseService.EstablecerRespuesta(await PPContext.SaveChangesAsync() > 0);
                    }
                    else
                        _responseService.EstablecerRespuesta(false);
                }
                return _responseService;
            }
            catch (Exception ex)
            {
                _responseService.Errores.Add(_exceptionHandler.GetMessage(ex));
                _responseService.Estado = false;
                return _responseService;
            }
        }
    }
}
