/*
 * Chooses which user gets a benefit assignment and provides the lookups and small updates used
 * around that benefit. Candidate users are loaded either by update permission on an object or by
 * role name. Each candidate's assignments of the same type on the given day are counted, and the
 * least loaded user under a daily limit is returned. Other methods read the current process step,
 * compute next codes as table maximum plus one, and record the payroll reference, act
 * notifications and act-to-step links. All of them work through the shared _contexto, and the
 * update methods call SaveChanges themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.BD.Contexto;
using System.Data.Entity;
using FendaNo.Modelo.PE;
using Auxilio_MPE = EvbeLio.PE.Modelo.Auxilio_MPE;

namespace EvbeLio.PE.BD
{
    public partial class AuxiliosBD : BaseBD
    {
        #region Usuarios Reparto
        /// <summary>
        /// The candidate source depends on codAuxilioAsignacion. Document validation and
        /// substantiation use users with update permission on accionObjeto. Liquidation validation
        /// uses users holding the role named accionObjeto. Any other type leaves the list empty and
        /// reaches the exception below.
        /// </summary>
        public string ObtenerUsuarioReparto(string accionObjeto, decimal codAuxilioAsignacion, decimal codEstadoPrestacion, DateTime fechaDia, decimal limite)
        {
            List<string> usuarios = new List<string>();
            List<decimal> tipoUsuarioSED = new List<decimal>() { (decimal)AuxilioAsignacionEnum.ValidacionDocumentos.Id, (decimal)AuxilioAsignacionEnum.Sustanciacion.Id };
            List<decimal> tipoUsuarioGALBEDEX = new List<decimal>() { (decimal)AuxilioAsignacionEnum.ValidacionLiquidacion.Id };
            if (tipoUsuarioSED.Contains(codAuxilioAsignacion))
                usuarios = ObtenerUsuariosSED(accionObjeto);
            else if (tipoUsuarioGALBEDEX.Contains(codAuxilioAsignacion))
                usuarios = ObtenerUsuariosGalbedex(accionObjeto);

            // Throws the PENOUSUROL message when no candidate exists, including for an
            // unrecognised assignment type.
            if (usuarios.Count() == 0)
                throw new ApplicationException(PrestacionBD.ObtenerMensaje(Motor, "PENOUSUROL", ""));

            // This query is deferred until UsuarioAsignado counts it. It keeps assignments of this
            // type made on fechaDia's calendar date at any hour, joined to the benefit on
            // prestation and state.
            var query = from a in _contexto.Auxilio_MPE
                        join aad in _contexto.AuxilioAsignacionDet_MPE on new { a.CODPRESTACION, a.CODESTADOPRESTACION } equals new { aad.CODPRESTACION, aad.CODESTADOPRESTACION }
                        where usuarios.Contains(aad.USUARIO)
                        && aad.CODAUXILIOASIGNACION == codAuxilioAsignacion
                        && aad.FECHA.Year == fechaDia.Year && aad.FECHA.Month == fechaDia.Month && aad.FECHA.Day == fechaDia.Day
                        select aad;
            // Every candidate is kept, even with no rows (both counts zero). Each user costs two
            // count queries against the database.
            var usuariosAsignados = usuarios.Select(ter => UsuarioAsignado(query, ter, codEstadoPrestacion)).ToList();
            var fil_usuariosAsignados = usuariosAsignados.Where(usuarioAsi => usuarioAsi.CantidadDia < limite).ToList();
            if (fil_usuariosAsignados.Count() > 0)
            {
                // Among users below the limit, the one with the fewest assignments in this state
                // wins, and the day total breaks ties. Example with limite 5: A has day 3 and
                // state 1, B has day 2 and state 2, C has day 5. C is excluded because 5 is not
                // below 5, and A is chosen over B. Remaining ties keep the candidate list order
                // because the sorting runs in memory.
                return usuariosAsignados.Where(x => x.CantidadDia < limite).OrderBy(x => x.CantidadEstado).ThenBy(x => x.CantidadDia).FirstOrDefault().Usuario;
            }
            else
            {
                // When everyone has reached the limit, the priority flips to the smallest day
                // total first, so the least busy user exceeds it. The list is non-empty here, so
                // FirstOrDefault does not yield null.
                return usuariosAsignados.OrderBy(x => x.CantidadDia).ThenBy(x => x.CantidadEstado).FirstOrDefault().Usuario;
            }
        }

        /// <summary>
        /// Asignaciones del día de un usuario: todas, y las hechas en el estado dado.
        /// </summary>
        private AuxilioUsuarioAsignado UsuarioAsignado(IQueryable<AuxilioAsignacionDet_MPE> query, string usuario, decimal codEstadoPrestacion)
        {
            // CantidadEstado counts only the user's rows whose detail state equals
            // codEstadoPrestacion. It is therefore never larger than CantidadDia.
            return new AuxilioUsuarioAsignado
            {
                Usuario = usuario,
                CantidadDia = query.Count(x => x.USUARIO == usuario),
                CantidadEstado = query.Count(x => x.USUARIO == usuario && x.CODESTADOPRESTACION == codEstadoPrestacion)
            };
        }

        /// <summary>
        /// Usuarios activos con permiso de actualizar sobre el objeto (usuarios de la secretaría).
        /// </summary>
        public List<string> ObtenerUsuariosSED(string objeto)
        {
            var parametros = new List<object>();
            // The object name is compared case-insensitively by upper-casing both the column and
            // the parameter, and a null objeto becomes an empty string. DISTINCT keeps a user who
            // holds several matching roles to a single entry.
            var sql = $@"SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE {Motor.Sql.Upper("AO.OBJETO")} = {Motor.CrearParamEF(parametros, (objeto ?? string.Empty).ToUpperInvariant())}
                        AND AO.PERMISO = 'U'
                        AND U.INACTIVO = 'N'";
            return _contexto.Database.SqlQuery<string>(sql, parametros.ToArray()).ToList();
        }

        public List<string> ObtenerUsuariosGalbedex(string accion)
        {
            // Here the argument is matched against role names rather than object names.
            var query = from u in _contexto.Usuario_MFM
                        join ru in _contexto.RolUsuario_MFM on u.USUARIO equals ru.USUARIO
                        where u.INACTIVO.Equals("N")
                        && ru.ROL == accion
                        select u.USUARIO;

            return query.ToList();
        }
        #endregion

        public bool ValidarUsuarioActivo(string usuarioActual)
        {
            // Returns false both for an unknown user and for an inactive one.
            return _contexto.Usuario_MH.Any(x => x.INACTIVO.Equals("N") && x.USUARIO.Equals(usuarioActual));
        }

        public decimal ObtenerActualCodProcesoPrestacion(decimal codPrestacion)
        {
            var arg = new
            {
                codPrestacion = codPrestacion
            };

            // The highest process code counts as current. With no process rows for the prestation,
            // Max over the empty set throws, whereas ObtenerActualProcesoPrestacion returns null
            // in that case.
            return _contexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION.Equals(arg.codPrestacion)).Max(x => x.CODPROCESOPRESTACION);
        }

        public ProcesoPrestacionAuxilio_MPE ObtenerActualProcesoPrestacion(decimal codPrestacion)
        {
            var arg = new
            {
                codPrestacion = codPrestacion
            };

            return _contexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION.Equals(arg.codPrestacion)).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
        }

        #region Consecutivos y consultas del auxilio
        /// <summary>
        /// Takes its code from PrestacionOTBD on the same Motor and disposes that helper
        /// afterwards.
        /// </summary>
        private decimal ObtenerConsecutivoPrestacion()
        {
            // El mismo consecutivo de prestaciones que usan los otros trámites.
            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor))
            {
                return prestacionOTBD.ObtenerConsecutivoPrestacion();
            }
        }

        /// <summary>
        /// The result is the table maximum plus one, and an empty table yields 1. Example: maximum
        /// 41 gives 42.
        /// </summary>
        private decimal ObtenerConsecutivoProcesoPrestacion()
        {
            decimal maxValue = 0;
            if (_contexto.ProcesoPrestacionAuxilio_MPE.Any())
                maxValue = _contexto.ProcesoPrestacionAuxilio_MPE.Max(x => x.CODPROCESOPRESTACION);
            return maxValue + 1;
        }

        /// <summary>
        /// Same maximum-plus-one scheme, over beneficiary codes.
        /// </summary>
        private decimal ObtenerConsecutivoBeneficiario()
        {
            decimal maxValue = 0;
            if (_contexto.AuxilioBeneficiario_MPE.Any())
                maxValue = _contexto.AuxilioBeneficiario_MPE.Max(x => x.CODAUXILIOBENEFICIARIO);
            return maxValue + 1;
        }

        /// <summary>
        /// Same maximum-plus-one scheme, over salary history codes.
        /// </summary>
        private decimal ObtenerConsecutivoHistoriaSalarial()
        {
            decimal maxValue = 0;
            if (_contexto.HistoriaSalarialAuxilio_MPE.Any())
                maxValue = _contexto.HistoriaSalarialAuxilio_MPE.Max(x => x.CODHISTORIASALARIAL);
            return maxValue + 1;
        }

        public Auxilio_MPE SeleccionarAuxilio(decimal codPrestacion)
        {
            // Returns null when the prestation has no benefit row.
            return _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Referencia y vinculación de nómina que el paso a nómina dio al auxilio.
        /// </summary>
        public void ActualizarReferencia(decimal codPrestacion, string referencia, decimal? numVinculacionRef)
        {
            // If no row exists, nothing is written. Otherwise SaveChanges also saves any other
            // pending changes in the context.
            var registro = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (registro != null)
            {
                registro.REFERENCIA = referencia;
                registro.NUMVINCULACIONREF = numVinculacionRef;
                _contexto.SaveChanges();
            }
        }

        public bool ExisteAuxilioAsignacion(decimal codPrestacion, decimal codAuxilioAsignacion)
        {
            // Considers assignments of that type on any date.
            return _contexto.AuxilioAsignacionDet_MPE.Any(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOASIGNACION == codAuxilioAsignacion);
        }

        /// <summary>
        /// La asignación vigente del tipo dado: la más reciente.
        /// </summary>
        public AuxilioAsignacionDet_MPE ObtenerActualAsignacion(decimal codPrestacion, decimal codAuxilioAsignacion)
        {
            // Ordering by FECHA means that if two rows share a date, which one is returned is not
            // fixed. Returns null when none exists.
            return _contexto.AuxilioAsignacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOASIGNACION == codAuxilioAsignacion)
                .OrderByDescending(x => x.FECHA).FirstOrDefault();
        }

        public PresDocAuxCriterio_MPE SeleccionarDocAuxCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.PresDocAuxCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                && x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        /// <summary>
        /// Private shortcut that gives the same result as SeleccionarDocAuxCriterio.
        /// </summary>
        private PresDocAuxCriterio_MPE SeleccionarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return SeleccionarDocAuxCriterio(codPrestacion, codTipoDocumento, codCriterio, fase);
        }

        /// <summary>
        /// Registra la notificación pendiente del acto de la prestación.
        /// </summary>
        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            // The notification starts in state code 1, and both of its dates take the current
            // local time. The row is saved immediately.
            _contexto.ActoNotifAuxilio_MPE.Add(new ActoNotifAuxilio_MPE
            {
                CODPRESTACION = codPrestacion,
                CODAUXILIOACTO = codActo,
                CODACTONOTIFESTADO = 1,
                FECHACREACION = DateTime.Now,
                FECHANOTIFICACION = DateTime.Now
            });
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Deja el acto asociado al paso del proceso en que se generó.
        /// </summary>
        public void AsociarActoYProceso(decimal codPrestacion, decimal codActo, decimal codProcesoPrestacion)
        {
            // The act is matched by prestation and act code. If it is missing, no link is written
            // and no error is raised.
            var acto = _contexto.AuxilioActo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOACTO == codActo);
            if (acto != null)
            {
                acto.CODPROCESOPRESTACION = codProcesoPrestacion;
                _contexto.SaveChanges();
            }
        }
        #endregion
    }
}
