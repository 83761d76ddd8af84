/*
 * Reads and changes claim records through the shared _contexto, with each public method committing
 * its own work through a single SaveChanges call. The update methods for the Ces, Pen and Aux
 * records load the stored row with the matching Seleccionar method, copy fields from the caller's
 * object onto it and then save. The fondo privado methods and ActualizarDiasFondosPrivados query
 * their tables directly and do nothing when no row matches. Two raw SQL queries pick the active
 * user with the lightest load of today's assignments, and FiltroEstados builds the state filter
 * they share. ActualizarCriterioXCodPrestacion and ObtenerFaseOT both use the same split of states
 * into phase 1 (states 1, 2 and 4) and phase 2 (state 3).
 */
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PE;
using PresOTFondoPrivado_MPE = EvbeLio.PE.Modelo.PresOTFondoPrivado_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Overwrites the SXM-related fields of a stored Ces claim with the caller's values and
        /// saves them. Fields not assigned here keep their stored values. FECHASOLICITUD is never
        /// taken from the argument and is always set to the server's local time.
        /// </summary>
        public void ActualizarPrestacionCesSXM(PrestacionOTCes_MPE prestacion)
        {
            // The returned object must be one the context tracks, because the only step after the
            // edits is SaveChanges; nothing is attached or marked modified here.
            PrestacionOTCes_MPE prestacionUpdate = SeleccionarPrestacionCes(prestacion.CODPRESTACION);
            prestacionUpdate.CODPRESTACIONREF = prestacion.CODPRESTACIONREF;
            prestacionUpdate.NUMERORADICADOREF = prestacion.NUMERORADICADOREF;
            prestacionUpdate.FECHARADICADOREF = prestacion.FECHARADICADOREF;
            prestacionUpdate.NUMEROACTOREF = prestacion.NUMEROACTOREF;
            prestacionUpdate.FECHAACTOREF = prestacion.FECHAACTOREF;
            prestacionUpdate.FECHANOTIFICACIONREF = prestacion.FECHANOTIFICACIONREF;
            prestacionUpdate.CODMOTIVO = prestacion.CODMOTIVO;
            prestacionUpdate.DESCRIPCION = prestacion.DESCRIPCION;
            prestacionUpdate.NUMCUENTA = prestacion.NUMCUENTA;
            prestacionUpdate.CODBANCO = prestacion.CODBANCO;
            prestacionUpdate.CODCUENTATIPO = prestacion.CODCUENTATIPO;
            prestacionUpdate.EMAILALTERNO = prestacion.EMAILALTERNO;
            prestacionUpdate.CODTIPOCES = prestacion.CODTIPOCES;
            prestacionUpdate.CODMOTIVOCES = prestacion.CODMOTIVOCES;
            prestacionUpdate.NUMRADICADOSXM = prestacion.NUMRADICADOSXM;
            prestacionUpdate.FECHARADICADOSXM = prestacion.FECHARADICADOSXM;
            prestacionUpdate.CODPRESTACIONSXM = prestacion.CODPRESTACIONSXM;
            prestacionUpdate.RECLAMACIONANTERIOR = prestacion.RECLAMACIONANTERIOR;
            prestacionUpdate.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            // Replaces any FECHASOLICITUD the caller sent, so the stored request date is the
            // moment of this update.
            prestacionUpdate.FECHASOLICITUD = DateTime.Now;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Deletes at most one history row of the private fund pension, namely the first match
        /// whose ESPREVIO is not "S". Rows flagged "S" are left in place. When several rows match,
        /// only the first one returned is removed, and when none matches, nothing is saved.
        /// </summary>
        public void EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            PresOTFondoPrivado_MPE presOTFondoPrivado_MPE = _contexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado && x.ESPREVIO != "S");
            if (presOTFondoPrivado_MPE != null)
            {
                _contexto.PresOTFondoPrivado_MPE.Remove(presOTFondoPrivado_MPE);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Unlike EliminarHistoriaFondoPrivado, this ignores ESPREVIO and removes the first row
        /// with the code. It returns the removed entity, or null when none was found, so callers
        /// can tell whether anything was deleted.
        /// </summary>
        public PresOTFondoPrivado_MPE EliminarPrestacionFondoPrivado(decimal codPensionFondoPrivado)
        {
            PresOTFondoPrivado_MPE pFP_MPE = _contexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            if (pFP_MPE != null)
            {
                _contexto.PresOTFondoPrivado_MPE.Remove(pFP_MPE);
                _contexto.SaveChanges();
            }
            return pFP_MPE;
        }

        /// <summary>
        /// Copies the Pen claim's request, account, reference and current value fields onto the
        /// stored record and saves them. FECHASOLICITUD is reset to now.
        /// </summary>
        public void ActualizarPrestacionPen(PrestacionOTPen_MPE prestacion, bool esFallo = false, decimal? valorPago = null)
        {
            PrestacionOTPen_MPE prestacionUpdate = SeleccionarPrestacionPen(prestacion.CODPRESTACION);
            prestacionUpdate.FECHASOLICITUD = DateTime.Now;
            prestacionUpdate.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            prestacionUpdate.CODMOTIVO = prestacion.CODMOTIVO;
            prestacionUpdate.DESCRIPCION = prestacion.DESCRIPCION;
            prestacionUpdate.NUMCUENTA = prestacion.NUMCUENTA;
            prestacionUpdate.CODBANCO = prestacion.CODBANCO;
            prestacionUpdate.CODCUENTATIPO = prestacion.CODCUENTATIPO;
            prestacionUpdate.EMAILALTERNO = prestacion.EMAILALTERNO;
            prestacionUpdate.CODPRESTACIONREF = prestacion.CODPRESTACIONREF;
            prestacionUpdate.NUMERORADICADOREF = prestacion.NUMERORADICADOREF;
            prestacionUpdate.FECHARADICADOREF = prestacion.FECHARADICADOREF;
            prestacionUpdate.NUMEROACTOREF = prestacion.NUMEROACTOREF;
            prestacionUpdate.FECHAACTOREF = prestacion.FECHAACTOREF;
            prestacionUpdate.FECHANOTIFICACIONREF = prestacion.FECHANOTIFICACIONREF;
            prestacionUpdate.NUMVINCULACIONREF = prestacion.NUMVINCULACIONREF;
            prestacionUpdate.FECHASTATUSREF = prestacion.FECHASTATUSREF;
            prestacionUpdate.VALORMESADASTATUSREF = prestacion.VALORMESADASTATUSREF;
            prestacionUpdate.FECHAEFECTIVIDADREF = prestacion.FECHAEFECTIVIDADREF;
            prestacionUpdate.VALORMESADAREF = prestacion.VALORMESADAREF;
            prestacionUpdate.FECHAPRESCRIPCIONREF = prestacion.FECHAPRESCRIPCIONREF;
            prestacionUpdate.IDENTIFICADOREF = prestacion.IDENTIFICADOREF;
            prestacionUpdate.FECHARESOLUCIONREF = prestacion.FECHARESOLUCIONREF;
            prestacionUpdate.NUMRESOLUCIONREF = prestacion.NUMRESOLUCIONREF;
            prestacionUpdate.PORCENTAJECAPACIDADLABREF = prestacion.PORCENTAJECAPACIDADLABREF;
            prestacionUpdate.FECHADICTAMENREF = prestacion.FECHADICTAMENREF;
            prestacionUpdate.FECHAESTRUCTURACIONREF = prestacion.FECHAESTRUCTURACIONREF;
            prestacionUpdate.FECHASTATUS                        = prestacion.FECHASTATUS;
            prestacionUpdate.VALORMESADASTATUS                  = prestacion.VALORMESADASTATUS;
            prestacionUpdate.FECHAEFECTIVIDAD                   = prestacion.FECHAEFECTIVIDAD;
            prestacionUpdate.VALORMESADA                        = prestacion.VALORMESADA;
            prestacionUpdate.FECHAPRESCRIPCIONOT                = prestacion.FECHAPRESCRIPCIONOT; 
            prestacionUpdate.PORCENTAJECAPACIDADLABORAL         = prestacion.PORCENTAJECAPACIDADLABORAL; 
            prestacionUpdate.FECHADICTAMEN                      = prestacion.FECHADICTAMEN; 
            prestacionUpdate.FECHAESTRUCTURACION                = prestacion.FECHAESTRUCTURACION; 
            prestacionUpdate.FECHAFALLECIMIENTO                 = prestacion.FECHAFALLECIMIENTO;
            prestacionUpdate.ESCUOTAPARTE                       = prestacion.ESCUOTAPARTE;
            
            // A supplied payment value goes into both VALORPAGO and VALORFOMAG. For example,
            // valorPago 1500000 sets both to 1500000. When valorPago is null, both keep their
            // stored values, so this method cannot clear them.
            if (valorPago.HasValue)
            {
                prestacionUpdate.VALORPAGO = valorPago;
                prestacionUpdate.VALORFOMAG = valorPago;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Used at the document-validation step. The state is always replaced, but the filing date
        /// and number are copied only when the step is RADICADO. For any other step they keep their
        /// stored values, even if the argument carries new ones.
        /// </summary>
        public void ActualizarPrestacionValDocPen(PrestacionHWOT_Guardar prestacion)
        {
            PrestacionOTPen_MPE prestacionUpdate                = SeleccionarPrestacionPen(prestacion.CodPrestacion);
            prestacionUpdate.CODESTADOPRESTACION                = prestacion.CodEstadoPrestacion;
            if (prestacion.EstadoPaso == EnumEstadoPaso.RADICADO)
            {
                prestacionUpdate.FECHARADICADO = prestacion.FechaRadicado;
                prestacionUpdate.NUMERORADICADO = prestacion.NumeroRadicado;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Changes only the state of the Pen claim. Every other column keeps its stored value.
        /// </summary>
        public void ActualizarPrestacionSusPen(PrestacionHWOT_Guardar prestacion)
        {
            PrestacionOTPen_MPE prestacionUpdate                = SeleccionarPrestacionPen(prestacion.CodPrestacion);
            prestacionUpdate.CODESTADOPRESTACION                = prestacion.CodEstadoPrestacion;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// This is the Aux counterpart of ActualizarPrestacionPen. It copies the Aux reference and
        /// current fields, resets FECHASOLICITUD to now and follows the same rule for valorPago.
        /// </summary>
        public void ActualizarPrestacionAux(PrestacionOTAux_MPE prestacion, decimal? valorPago = null)
        {
            PrestacionOTAux_MPE prestacionUpdate = SeleccionarPrestacionAux(prestacion.CODPRESTACION);
            prestacionUpdate.FECHASOLICITUD = DateTime.Now;
            prestacionUpdate.CODESTADOPRESTACION = prestacion.CODESTADOPRESTACION;
            prestacionUpdate.CODMOTIVO = prestacion.CODMOTIVO;
            prestacionUpdate.DESCRIPCION = prestacion.DESCRIPCION;
            prestacionUpdate.NUMCUENTA = prestacion.NUMCUENTA;
            prestacionUpdate.CODBANCO = prestacion.CODBANCO;
            prestacionUpdate.CODCUENTATIPO = prestacion.CODCUENTATIPO;
            prestacionUpdate.EMAILALTERNO = prestacion.EMAILALTERNO;
            prestacionUpdate.CODPRESTACIONREF = prestacion.CODPRESTACIONREF;
            prestacionUpdate.NUMERORADICADOREF = prestacion.NUMERORADICADOREF;
            prestacionUpdate.FECHARADICADOREF = prestacion.FECHARADICADOREF;
            prestacionUpdate.NUMEROACTOREF = prestacion.NUMEROACTOREF;
            prestacionUpdate.FECHAACTOREF = prestacion.FECHAACTOREF;
            prestacionUpdate.FECHANOTIFICACIONREF = prestacion.FECHANOTIFICACIONREF;
            prestacionUpdate.DISMINCAPLABREF = prestacion.DISMINCAPLABREF;
            prestacionUpdate.FECHADICTAMENREF = prestacion.FECHADICTAMENREF;
            prestacionUpdate.FECHAOCEVENTOREF = prestacion.FECHAOCEVENTOREF;
            prestacionUpdate.VALORGASTOSREF = prestacion.VALORGASTOSREF;
            prestacionUpdate.CODCAUSAFALLREF = prestacion.CODCAUSAFALLREF;
            prestacionUpdate.DISMINCAPLAB = prestacion.DISMINCAPLAB;
            prestacionUpdate.FECHADICTAMEN = prestacion.FECHADICTAMEN;
            prestacionUpdate.FECHAOCEVENTO = prestacion.FECHAOCEVENTO;
            prestacionUpdate.VALORGASTOS = prestacion.VALORGASTOS;
            prestacionUpdate.CODCAUSAFALL = prestacion.CODCAUSAFALL;
            // Only a non-null valorPago is written, and it goes into both payment columns. A null
            // leaves VALORPAGO and VALORFOMAG as stored.
            if (valorPago.HasValue)
            {
                prestacionUpdate.VALORPAGO = valorPago;
                prestacionUpdate.VALORFOMAG = valorPago;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Works the same as ActualizarPrestacionValDocPen but on the Aux record: the state is
        /// always set, and the filing data is set only on the RADICADO step.
        /// </summary>
        public void ActualizarPrestacionValDocAux(PrestacionHWOT_Guardar prestacion)
        {
            PrestacionOTAux_MPE prestacionUpdate                = SeleccionarPrestacionAux(prestacion.CodPrestacion);
            prestacionUpdate.CODESTADOPRESTACION                = prestacion.CodEstadoPrestacion;
            if (prestacion.EstadoPaso == EnumEstadoPaso.RADICADO)
            {
                prestacionUpdate.FECHARADICADO = prestacion.FechaRadicado;
                prestacionUpdate.NUMERORADICADO = prestacion.NumeroRadicado;
            }
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Changes only the state of the Aux claim.
        /// </summary>
        public void ActualizarPrestacionSusAux(PrestacionHWOT_Guardar prestacion)
        {
            PrestacionOTAux_MPE prestacionUpdate                = SeleccionarPrestacionAux(prestacion.CodPrestacion);
            prestacionUpdate.CODESTADOPRESTACION                = prestacion.CodEstadoPrestacion;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Looks the Pen claim up directly rather than through SeleccionarPrestacionPen. An unknown
        /// code is silently ignored. Passing null for totalDiasPrivados stores null.
        /// </summary>
        public void ActualizarDiasFondosPrivados(decimal codPrestacion, decimal? totalDiasPrivados)
        {
            PrestacionOTPen_MPE prestacion = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion != null)
            {
                prestacion.TOTALDIASPRIVADOS = totalDiasPrivados;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Obtiene el usuario al que se le tiene que asignar una prestación
        /// </summary>
        public string ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal codAsignacion)
        {
            // Motor.CrearParamEF adds each value to this list while it builds the SQL text. The
            // list must therefore be created before the string and passed whole to SqlQuery, so
            // the placeholders and values stay in the same order.
            List<Object> parametros = new List<Object>();

            // Picks the active user holding the permission who has the fewest claims (in estadosValidos) assigned
            // today under codAsignacion. Example: A has 2 such claims and B has 0, so B is
            // returned. When counts are equal, the query does not fix which user comes first.
            string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOPRESTACION IS NOT NULL" + FiltroEstados(estadosValidos) + @" THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("AO.OBJETO") + @" = " + Motor.Sql.Upper(Motor.CrearParamEF(parametros, objeto)) + @"
                        AND AO.PERMISO = " + Motor.CrearParamEF(parametros, permiso) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PRESOTASIGNACIONDET_TPE PD
                    ON PD.USUARIO = RU.USUARIO AND CODASIGNACION = " + Motor.CrearParamEF(parametros, codAsignacion) + @"
					AND " + Motor.Sql.ConvCharConFormato1("FECHA", "yyyyMMdd") + " = " + Motor.Sql.ConvCharConFormato1(Motor.Sql.Fecha(DateTime.Today), "yyyyMMdd") + @"
                    LEFT JOIN PRESTACIONOT_VPE PP
                    ON  PD.CODPRESTACION = PP.CODPRESTACION
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            // FirstOrDefault takes the first user of the ascending CANTIDAD order. It returns null
            // when no active user has the permission on the object. Because of the LEFT JOINs, a
            // user with no matching assignments still appears, with a count of 0.
            return _contexto.Database.SqlQuery<string>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Obtiene el usuario al que se le tiene que asignar una prestación
        /// </summary>
        public string ObtenerUsuarioAsignarGALBEDEX(string rol, List<decimal> estadosValidos, decimal codAsignacion)
        {
            // Follows the same least-loaded selection as ObtenerUsuarioAsignar, but candidates
            // come from ROLUSUARIO_TFM and USUARIO_TFM by role instead of by object permission.
            List<Object> parametros = new List<Object>();

            // The role is upper-cased in C# with the invariant culture and compared against the
            // upper-cased column. This makes the match case-insensitive on both sides. For
            // example, "analista" matches a stored "Analista".
            string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOPRESTACION IS NOT NULL" + FiltroEstados(estadosValidos) + @" THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ROLUSUARIO_TFM RU
                        INNER JOIN USUARIO_TFM U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("RU.ROL") + @" = " + Motor.CrearParamEF(parametros, rol.ToUpperInvariant()) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PRESOTASIGNACIONDET_TPE PD
                        ON PD.USUARIO = RU.USUARIO AND PD.CODASIGNACION = " + Motor.CrearParamEF(parametros, codAsignacion) + @"
						AND " + Motor.Sql.ConvCharConFormato1("FECHA", "yyyyMMdd") + " = " + Motor.Sql.ConvCharConFormato1(Motor.Sql.Fecha(DateTime.Today), "yyyyMMdd") + @"
                    LEFT JOIN PRESTACIONOT_VPE PP
                        ON PD.CODPRESTACION = PP.CODPRESTACION
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            // Returns null when no active user holds the role. When counts tie, the query does not
            // fix which user is returned.
            return _contexto.Database.SqlQuery<string>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Condicion que limita el conteo a los estados validos; ninguna cuando la lista esta vacia.
        /// </summary>
        private static string FiltroEstados(List<decimal> estadosValidos)
        {
            // The state codes are written into the SQL as literals, not as parameters. Invariant
            // formatting keeps a decimal point in every code, so a list like [1, 2.5] gives " AND
            // PP.CODESTADOPRESTACION IN (1,2.5)" and not a comma that would split the value. A
            // null list is treated like an empty one, so every joined claim is counted.
            return estadosValidos != null && estadosValidos.Any() ? " AND PP.CODESTADOPRESTACION IN (" + string.Join(",", estadosValidos.Select(e => e.ToString(System.Globalization.CultureInfo.InvariantCulture))) + ")" : "";
        }

        /// <summary>
        /// Cuando la prestación pasa de validación de documentos (estados 1, 2 y 4, fase 1) a sustanciación
        /// (estado 3), se borran las evaluaciones de criterios de la fase de sustanciación (2), que se evalúa de nuevo.
        /// Se llama antes de guardar el nuevo estado, mientras la prestación guarda aún el anterior; una prestación
        /// que vuelve de una devolución de sustanciación conserva sus evaluaciones.
        /// </summary>
        public void ActualizarCriterioXCodPrestacion(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // The previous state is read from the view PrestacionOT_VPE, so it reflects what is
            // stored before the caller saves the new state.
            var prestacion = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            // Nothing is deleted when the claim does not exist or when the target state is not 3.
            if (prestacion == null || codEstadoPrestacion != 3m) return;
            decimal anterior = prestacion.CODESTADOPRESTACION;
            // Example: a claim stored in state 2 moving to 3 loses its phase-2 criteria. A claim
            // already in state 3, or in any state outside 1, 2 and 4, keeps them.
            if (anterior != 1m && anterior != 2m && anterior != 4m) return;
            // All phase-2 criteria rows of the claim are removed in one SaveChanges call. Phase-1
            // rows are left untouched.
            _contexto.PresDocOTCriterio_MPE.RemoveRange(_contexto.PresDocOTCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.FASE == 2m));
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Maps the claim's current state to the phase numbers used by PresDocOTCriterio_MPE.
        /// States 1, 2 and 4 give phase 1, state 3 gives phase 2, and any other state gives 0.
        /// </summary>
        public decimal ObtenerFaseOT(decimal codPrestacion)
        {
            // The claim must exist. FirstOrDefault returns null for an unknown code, and reading
            // CODESTADOPRESTACION from it throws NullReferenceException.
            decimal codEstadoPrestacion = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACION;

            if (codEstadoPrestacion == 1 || codEstadoPrestacion == 2 || codEstadoPrestacion == 4)
                return 1;
            else if (codEstadoPrestacion == 3)
                return 2;
            else
                return 0;
        }
    }


}
