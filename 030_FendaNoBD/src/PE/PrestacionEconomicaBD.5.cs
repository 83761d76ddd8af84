/*
 * Reads and updates benefit-case records through the shared _contexto, reads users through
 * _FMContexto, and builds a short-lived particular context from a connection string for
 * configuration and per-object user lookups, disposing it before returning. Every update loads or
 * relies on tracked entities, calls SaveChangesAsync and commits inside an explicit transaction,
 * rolling back and rethrowing on any exception. The three ObtenerUsuarioReparto methods share one
 * flow. They take the assignee from the detail rows with the highest CODREGISTROUSUARIO, pass it
 * through ValidarUsuario and, depending on the flag, validarExistenciaUsuarioGalbedex. When a
 * check fails or no row exists, they fall back to the first user ObtenerUsuariosSED returns.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.BD.PE;
using System.Reflection.Emit;
using Dapper;
using FendaNo.Comun;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        #region "Acto Notificación"

        /// <summary>
        /// Returns the notification row matching both the benefit and the act, or null when none
        /// matches; the catch rethrows with the original stack, so callers see the provider's
        /// exception unchanged.
        /// </summary>
        public ActoNotifPension_MPE ObtenerNotificacionActoPension(decimal codPrestacion, decimal codActo)
        {
            try
            {
                return _contexto.ActoNotifPension_MPE
                    .FirstOrDefault(x => x.CODPRESTACION == codPrestacion &&
                                         x.CODPENSIONACTO == codActo);
            }
            catch (Exception e)
            {

                throw;
            }
        }
        /// <summary>
        /// Looks up a notification state by its code and yields null when the code is not stored.
        /// </summary>
        public ActoNotifEstado_MPE EstadoNotificacion(decimal codNotificacionEstado)
        {
            return _contexto.ActoNotifEstado_MPE
                .FirstOrDefault(x => x.CODACTONOTIFESTADO == codNotificacionEstado);
        }
        #endregion

        #region "Historia laboral"
        /// <summary>
        /// Without fechaDesde every period of the employee is returned. With it, only periods
        /// ending after that date are kept, and an open period (null FECHAFIN) counts as ending
        /// now. For example, with fechaDesde one month ago, a period closed two months ago is
        /// dropped and an open one is kept.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, DateTime? fechaDesde = null)
        {
            return _contexto.HistoriaLabConsolidada_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado &&
                    (!fechaDesde.HasValue || (x.FECHAFIN ?? DateTime.Now) > fechaDesde.Value)).ToList();
        }
        #endregion

        #region "Configuraciones_2"
        /// <summary>
        /// The particular context lives only for this call and is disposed by the using block.
        /// </summary>
        public string SeleccionarConfiguracion2(string cadenaConexionParticular, string codConfiguracion, string valorDefecto)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                var configuracion = contexto.Configuracion2_MH
                                            .Where(x => x.CODCONFIGURACION == codConfiguracion)
                                            .FirstOrDefault();
                // Falls back to valorDefecto both when no row has this code and when the stored
                // CONFIGURACION is null.
                return configuracion?.CONFIGURACION ?? valorDefecto;
            }
        }
        #endregion
        #region "Prestación Económica"
        /// <summary>
        /// Changes one column of the benefit record inside its own transaction.
        /// </summary>
        public async Task ActualizarValorConfirmado(decimal codPrestacionEconomica, string valorConfirmado)
        {
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                var prestacionEconomica = await _contexto.PrestacionEconomica_MP.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
                // If no record has this code, this assignment throws a NullReferenceException,
                // which goes to the catch, rolls back and propagates.
                prestacionEconomica.VALORCONFIRMADO = valorConfirmado;
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }
        /// <summary>
        /// Reverts the benefit's notification flow to the approved-administrative-act state. It
        /// stamps the newest top-level notification as inactive and appends a replacement row for
        /// the same act, and both changes are saved together and committed as one unit.
        /// </summary>
        public async Task RegresarActoAdministrativoAprobado(decimal codPrestacionEconomica)
        {

            // The transaction is opened synchronously, unlike the other update methods, but is
            // still committed and rolled back asynchronously.
            using var transaccion = _contexto.Database.BeginTransaction();

            try
            {
                // One timestamp is captured so the inactivation date and the new row's FECHA are
                // identical.
                var now = DateTime.Now;
                var prestacionEconomica = await _contexto.PrestacionEconomica_MP.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();

                //Regresar al estado actaadministrativoaprobado
                var notifInactivar = await _contexto.ActoNotifPension_MPE.Where(x => x.CODPRESTACION == codPrestacionEconomica &&
                    (!x.CODPENSIONACTOORIGEN.HasValue)).OrderByDescending(x => x.FECHA).FirstOrDefaultAsync();

                // The newest notification without CODPENSIONACTOORIGEN is chosen by FECHA. If the
                // benefit has none, this line throws and the transaction is rolled back.
                notifInactivar.FECHAINACTIVACION = now;
                // The new row is only tracked here; it reaches the database at SaveChangesAsync
                // below.
                _contexto.ActoNotifPension_MPE.Add(new ActoNotifPension_MPE()
                {
                    FECHA = now,
                    CODESTADO = ConstantesNotificacionesMpe.CodNotifEstadoActoAdministrativoAprobado,
                    CODUSUARIO = "INICIOFASE1",
                    CODPENSIONACTO = notifInactivar.CODPENSIONACTO,
                    CODPENSIONFECHAREG = _contexto.ActoNotifPension_MPE.Where(x => x.CODPENSIONACTO == notifInactivar.CODPENSIONACTO).Max(x => x.CODPENSIONFECHAREG),
                    CODPRESTACION = codPrestacionEconomica,
                    INICIOFASE1 = ConstantesValoresBooleanos.Si,
                });
                await _contexto.SaveChangesAsync();

                await transaccion.CommitAsync();
            }
            catch (Exception ex)
            {
                await transaccion.RollbackAsync();
                throw;

            }
        }
        #endregion

        #region "Pension Archivo"

        /// <summary>
        /// Returns the petition file record or null; the catch only rethrows.
        /// </summary>
        public async Task<PeticionArchivo_M> SeleccionarPeticionArchivo(decimal codPeticion)
        {
            try
            {
                return await _contexto.PeticionArchivo_M.Where(x => x.CODPETICION == codPeticion).FirstOrDefaultAsync();
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Same transactional pattern as ActualizarValorConfirmado, writing the certification
        /// petition code. A missing benefit record throws on the assignment and rolls back.
        /// </summary>
        public async Task ActualizarCodPeticionCertificacion(decimal codPrestacionEconomica, decimal codPeticion)
        {
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                var prestacionEconomica = await _contexto.PrestacionEconomica_MP.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefaultAsync();
                prestacionEconomica.CODPETICIONCERTIFICACION = codPeticion;
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }

        #endregion


        #region "Usuarios"


        /// <summary>
        /// Exact match on the user name in the _FMContexto context; null when absent.
        /// </summary>
        public async Task<Usuario_MH> ObtenerUsuarioGalbedex(string usuario)
        {
            return await _FMContexto.Usuario_MH.FirstOrDefaultAsync(x => x.USUARIO == usuario);
        }

        #endregion 
        #region "Detalle Asignación"

        /// <summary>
        /// The particular context is created before the try and disposed in finally, so it is
        /// released on every return and exception path.
        /// </summary>
        public async Task<string> ObtenerUsuarioRepartoAux(string accionObjeto, decimal codAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
        {
            HumanoParticularContexto contextoParticular = new HumanoParticularContexto(cadenaConexionParticular, Motor.Settings);

            try
            {
                //SE OBTIENE EL USUARIO DE LA ASIGNACIÓN (REPARTO EXPEDIENTE) CON EL MAYOR CODREGISTROUSUARIO
                var codRegistroUsuario = this._contexto.PenDetalleAsignacion_M
                                                        .Where(x => x.CODDETALLEASIGNACION == codAsignacion)
                                                        .Max(x => x.CODREGISTROUSUARIO);
                // Several detail rows can share the highest registration number; only the first
                // one's USUARIOREPARTO is used.
                var detalle = this._contexto.PenDetalleAsignacion_M
                                            .Where(x => x.CODDETALLEASIGNACION == codAsignacion
                                                        && x.CODREGISTROUSUARIO == codRegistroUsuario)
                                            .ToList();
                if (detalle != null && detalle.Any())
                {
                    var value = detalle.First().USUARIOREPARTO;


                    // A user rejected by ValidarUsuario is replaced by the first active user
                    // allowed on accionObjeto, or null when there is none.
                    if (!ValidarUsuario(value, accionObjeto, contextoParticular, validarExistenciaUsuario))
                    {
                        var usuariosSed = await this.ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
                        value = usuariosSed != null && usuariosSed.Any() ? usuariosSed.First() : null;
                    }
                    // The Galbedex existence check runs only when validarExistenciaUsuario is
                    // false, and it runs after the fallback, so a fallback user can also be nulled
                    // here.
                    if (!validarExistenciaUsuario)
                    {
                        var validarExiste = await validarExistenciaUsuarioGalbedex(value);
                        if (!validarExiste)
                        {
                            value = null;
                        }
                    }

                    return value;
                }
                else
                {
                    // With no detail rows, the result comes from ObtenerUsuariosSED alone, with no
                    // ValidarUsuario or existence check.
                    var usuariosSed = await this.ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
                    var value = usuariosSed != null && usuariosSed.Any() ? usuariosSed.First() : null;
                    return value;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                contextoParticular?.Dispose();
            }
        }

        /// <summary>
        /// Same flow as ObtenerUsuarioRepartoAux over the work-order assignment details, keyed by
        /// CODOTASIGNACION.
        /// </summary>
        public async Task<string> ObtenerUsuarioRepartoOT(string accionObjeto, decimal codoAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
        {
            HumanoParticularContexto contextoParticular = new HumanoParticularContexto(cadenaConexionParticular, Motor.Settings);

            try
            {
                //SE OBTIENE EL USUARIO DE LA ASIGNACIÓN (REPARTO EXPEDIENTE) CON EL MAYOR CODREGISTROUSUARIO
                var codRegistroUsuario = this._contexto.PresOTAsignacionDet_MPE
                                                        .Where(x => x.CODOTASIGNACION == codoAsignacion)
                                                        .Max(x => x.CODREGISTROUSUARIO);
                var detalle = this._contexto.PresOTAsignacionDet_MPE
                                            .Where(x => x.CODOTASIGNACION == codoAsignacion
                                                        && x.CODREGISTROUSUARIO == codRegistroUsuario)
                                            .ToList();
                if (detalle != null && detalle.Any())
                {
                    var value = detalle.First().USUARIOREPARTO;


                    // Here the existence check runs before ValidarUsuario. A user nulled by it is
                    // then passed to ValidarUsuario, and a fallback user chosen afterwards is
                    // never existence-checked.
                    if (!validarExistenciaUsuario)
                    {
                        var validarExiste = await validarExistenciaUsuarioGalbedex(value);
                        if (!validarExiste)
                        {
                            value = null;
                        }
                    }
                    if (!ValidarUsuario(value, accionObjeto, contextoParticular, validarExistenciaUsuario))
                    {
                        var usuariosSed = await this.ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
                        value = usuariosSed != null && usuariosSed.Any() ? usuariosSed.First() : null;
                    }

                    return value;
                }
                else
                {
                    var usuariosSed = await this.ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
                    var value = usuariosSed != null && usuariosSed.Any() ? usuariosSed.First() : null;
                    return value;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                contextoParticular?.Dispose();
            }
        }

        /// <summary>
        /// Same flow and check order as ObtenerUsuarioRepartoAux, over pension assignment details
        /// keyed by CODPENSIONASIGNACIONDET.
        /// </summary>
        public async Task<string> ObtenerUsuarioRepartoPen(string accionObjeto, decimal codoAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
        {
            HumanoParticularContexto contextoParticular = new HumanoParticularContexto(cadenaConexionParticular, Motor.Settings);

            try
            {
                //SE OBTIENE EL USUARIO DE LA ASIGNACIÓN (REPARTO EXPEDIENTE) CON EL MAYOR CODREGISTROUSUARIO
                var codRegistroUsuario = this._contexto.PensionAsignacionDet_MPE
                                                        .Where(x => x.CODPENSIONASIGNACIONDET == codoAsignacion)
                                                        .Max(x => x.CODREGISTROUSUARIO);
                var detalle = this._contexto.PensionAsignacionDet_MPE
                                            .Where(x => x.CODPENSIONASIGNACIONDET == codoAsignacion
                                                        && x.CODREGISTROUSUARIO == codRegistroUsuario)
                                            .ToList();
                if (detalle != null && detalle.Any())
                {
                    var value = detalle.First().USUARIOREPARTO;


                    if (!ValidarUsuario(value, accionObjeto, contextoParticular, validarExistenciaUsuario))
                    {
                        var usuariosSed = await this.ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
                        value = usuariosSed != null && usuariosSed.Any() ? usuariosSed.First() : null;
                    }

                    if (!validarExistenciaUsuario)
                    {
                        var validarExiste = await validarExistenciaUsuarioGalbedex(value);
                        if (!validarExiste)
                        {
                            value = null;
                        }
                    }

                    return value;
                }
                else
                {
                    var usuariosSed = await this.ObtenerUsuariosSED(accionObjeto, cadenaConexionParticular);
                    var value = usuariosSed != null && usuariosSed.Any() ? usuariosSed.First() : null;
                    return value;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                contextoParticular?.Dispose();
            }
        }

        #endregion

        #region "USUARIOS"

        /// <summary>
        /// Returns the distinct names of users with INACTIVO "N" and PERMISO "U" on the given
        /// object. The result is an empty list when none match. It has no ordering, so the callers'
        /// First() picks whichever user the database returns first.
        /// </summary>
        public async Task<List<string>> ObtenerUsuariosSED(string objeto, string cadenaConexionParticular)
        {

            PEParticularContexto contextoParticular = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);

            try
            {
                var listaUsuarios = await contextoParticular.UsuarioXObjeto_VPE.Where(x => x.INACTIVO == "N"
                                                                                            && x.PERMISO == "U"
                                                                                            && x.OBJETO == objeto)
                                                                           .Select(x => x.USUARIO)
                                                                           .Distinct()
                                                                           .ToListAsync();
                return listaUsuarios;
            }
            finally
            {
                contextoParticular?.Dispose();
            }
        }

        /// <summary>
        /// DayOfWeek counts Sunday as 0 through Saturday as 6, so the result is the same or
        /// preceding Sunday with the time of day kept. For example, a Wednesday (3) minus 3 days
        /// gives the Sunday before it, and a Sunday stays unchanged.
        /// </summary>
        public DateTime ObtenerDiaInicioSemana(DateTime fecha)
        {
            int desfase;
            desfase = ((int)fecha.DayOfWeek);

            return fecha.AddDays(-1 * desfase);
        }

        /// <summary>
        /// Takes the first row for the user across any object, permission or inactive flag, or null
        /// when the user has none.
        /// </summary>
        public async Task<UsuarioXObjeto_VPE> UsuarioSED(string usuario, string cadenaConexionParticular)
        {

            PEParticularContexto contextoParticular = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);

            try
            {
                var result = await contextoParticular.UsuarioXObjeto_VPE.FirstOrDefaultAsync(x => x.USUARIO == usuario);
                return result;
            }
            finally
            {
                contextoParticular?.Dispose();
            }


        }




        #endregion

        /// <summary>
        /// The body only saves what _contexto already tracks, so the entity must have been loaded
        /// and modified through this same context before the call.
        /// </summary>
        public async Task ActualizarAuxAsignacion(AuxilioAsignacionDet_MPE modelo)
        {
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch (Exception ex)
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }
        /// <summary>
        /// Same as ActualizarAuxAsignacion: it commits whatever changes are pending on _contexto.
        /// </summary>
        public async Task ActualizarOTAsignacion(PresOTAsignacionDet_MPE modelo)
        {
            using var transaccion = await _contexto.Database.BeginTransactionAsync();

            try
            {
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch (Exception ex)
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }
        /// <summary>
        /// Same pattern for pension assignment details; changes must already be tracked by
        /// _contexto.
        /// </summary>
        public async Task ActualizarPenAsignacion(PensionAsignacionDet_MPE modelo)
        {
            using var transaccion = await _contexto.Database.BeginTransactionAsync();

            try
            {
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch (Exception ex)
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// Returns the stored users whose names appear in the list. Names not found are simply
        /// absent, and duplicated names in the input do not duplicate rows.
        /// </summary>
        public async Task<List<Usuario_MH>> ObtenerUsuariosGalbedex(List<string> usuarios)
        {
            return await _FMContexto.Usuario_MH.Where(x => usuarios.Contains(x.USUARIO)).ToListAsync();
        }
    }
}
