/*
 * Persists pension-benefit changes through the shared _contexto and reads consolidated work and
 * salary history through _historiaLabConsolidadaContexto. Each write method calls SaveChanges
 * itself, and the withdrawal workflow wraps several of these writes in one database transaction.
 * Two raw SQL queries pick the active user with the lightest load for a given assignment type.
 * InsertarPensionAsignacionDte and ActualizarPensionAsignacionDte then record that choice, and
 * their FECHA stamp is what the daily load check in ObtenerUsuarioAsignarGALBEDEX counts.
 */
using LinqKit;
using static EVROLIN.HG.BD.Motor;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using FendaNo.Modelo.PE;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using HistoriaSalConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaSalConsolidada_MPP;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionPensionBD: BaseBD
    {
        #region Ejecucion de modelos PE
        #region Actualizar datos
        /// <summary>
        /// Clears the three support-document fields on the cuotas partes record but keeps the
        /// record itself. The change is saved only if ObtenerCuotasPartesPension returns an entity
        /// tracked by _contexto.
        /// </summary>
        public void EliminarDocumentoCuotaParte(decimal codFondo, decimal codPrestacion)
        {
            CuotasPartesPension_MPE cuotasPartesDoc = ObtenerCuotasPartesPension(codFondo, codPrestacion);
            cuotasPartesDoc.SOPORTENOMBRE = null;
            cuotasPartesDoc.SOPORTENOMBREORIGINAL = null;
            cuotasPartesDoc.SOPORTERUTA = null;
            _contexto.SaveChanges();
        }

        public FondoPrivado_MPE ObtenerAdministradoraPension(decimal codFondo)
        {
            return _contexto.FondoPrivado_MPE
                .FirstOrDefault(x => x.CODFONDOPRIVADO == codFondo);
        }

        /// <summary>
        /// Only the state code is copied from the passed object, and FECHAESTADO is stamped with
        /// the current time. A caller can pass its own context so that the read and the save run on
        /// it instead of _contexto.
        /// </summary>
        public void ActualizarEstadoPrestacionPension(PrestacionPension_MPE prestacionPension, PEPrestacionContexto contexto = null)
        {
            if (contexto == null)
                contexto = _contexto;

            var prestacion = SeleccionarPrestacionPension(prestacionPension.CODPRESTACION, contexto);
            prestacion.CODESTADOPRESTACIONPENSION = prestacionPension.CODESTADOPRESTACIONPENSION;
            prestacion.FECHAESTADO = DateTime.Now;
            contexto.SaveChanges();
        }
        /// <summary>
        /// A null totalDiasPrivados is stored as is, which clears the value.
        /// </summary>
        public void ActualizarPensionDiasFondosPrivados(decimal codPrestacion, decimal? totalDiasPrivados, PEPrestacionContexto contexto = null )
        {
            if (contexto == null)
                contexto = _contexto;

            var prestacion = SeleccionarPrestacionPension(codPrestacion, contexto);
            prestacion.TOTALDIASPRIVADOS = totalDiasPrivados;
            contexto.SaveChanges();
        }

        #endregion

        #region Guardar proceso de Desistimiento general

        /// <summary>
        /// All inner writes call SaveChanges on _contexto inside this transaction. If any step
        /// throws before Commit, disposing the transaction rolls back the earlier saves.
        /// </summary>
        public void ProcesoActualizarDesistimiento(decimal codPrestacion, decimal codMotivoDesistimiento, string obsDesistimiento, string usuarioDesiste = "")
        {
            using (var ts = _contexto.Database.BeginTransaction())
            {
                ActualizarDesistimiento(codPrestacion, codMotivoDesistimiento, obsDesistimiento);

                // Processes are ordered by descending code, so this takes the one with the highest
                // code. It is read before InsertarProcesoPrestacionDesistido runs, so the row
                // marked Desistido is one that existed before this call.
                var procesoPension = SeleccionarProcesosPrestacion(codPrestacion).FirstOrDefault();

                ActualizarProcesoPrestacion(procesoPension.CODPROCESOPRESTACIONPENSION, (decimal)Enumerados.TipoEstadoPaso.Desistido, usuarioDesiste);
                
                // Appends a new process row in the Desistida step, which leaves a separate history
                // entry besides the status change on the previous row.
                InsertarProcesoPrestacionDesistido(codPrestacion, usuarioDesiste);
                ActualizarPrestacionDesiste(codPrestacion, usuarioDesiste);
                
                ts.Commit();
            }

        }

        public void ActualizarDesistimiento(decimal codPrestacion, decimal codMotivoDesistimiento, string obsDesistimiento)
        {
            // Sets the motive, the observation, the Desistida state and the state date together,
            // so the withdrawal data and the state change are saved in one SaveChanges.
            PrestacionPension_MPE prestacionPension = SeleccionarPrestacionPension(codPrestacion, null);
            prestacionPension.CODMOTIVODESISTIMIENTO = codMotivoDesistimiento;
            prestacionPension.OBSDESISTIMIENTO = obsDesistimiento;
            prestacionPension.CODESTADOPRESTACIONPENSION = (decimal)Enumerados.TipoEstadoPension.Desistida;
            prestacionPension.FECHAESTADO = System.DateTime.Now;
            _contexto.SaveChanges();
        }

        public List<ProcesoPrestacionPension_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            return _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.CODPROCESOPRESTACIONPENSION).ToList();
        }

        /// <summary>
        /// Actualiza el estado del paso del proceso de la prestación
        /// </summary>
        private void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso, string usuarioActualiza = "")
        {
            var proceso = _contexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacion);
            proceso.CODESTADOPASO = codEstadoPaso;
            proceso.FECHAMODIFICACION = DateTime.Now;
            // A blank or whitespace user falls back to Motor.Certificado.Usuario.
            // InsertarProcesoPrestacionDesistido and ActualizarPrestacionDesiste use the same
            // rule.
            proceso.USUARIOMODIFICACION = (String.IsNullOrWhiteSpace(usuarioActualiza)) ? Motor.Certificado.Usuario : usuarioActualiza;
            _contexto.SaveChanges();
        }
        private void InsertarProcesoPrestacionDesistido(decimal codPrestacion, string usuarioActualiza = "")
        {
            var proceso = new ProcesoPrestacionPension_MPE()
            {
                CODPROCESOPRESTACIONPENSION = ObtenerConsecutivoProcesoPrestacion(),
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOPENSION = (decimal)Enumerados.ProcesosPasosPension.Desistida,
                CODESTADOPASO = (decimal)Enumerados.TipoEstadoPaso.Desistido,
                CODESTADOPRESTACIONPENSION = (decimal)Enumerados.TipoEstadoPension.Desistida,
                FECHA = DateTime.Now,
                USUARIO = (String.IsNullOrWhiteSpace(usuarioActualiza)) ? Motor.Certificado.Usuario : usuarioActualiza
            };
            _contexto.ProcesoPrestacionPension_MPE.Add(proceso);
            _contexto.SaveChanges();
        }
        public void ActualizarPrestacionDesiste(decimal codPrestacion, string usuarioDesiste="")
        {
            // Writes to the Prestacion_MPE set rather than the pension-specific record, stamping
            // who withdrew it and when.
            var prestacion = _contexto.Prestacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            prestacion.USUARIODESISTE = (String.IsNullOrWhiteSpace(usuarioDesiste)) ? Motor.Certificado.Usuario : usuarioDesiste;
            prestacion.FECHADESISTE = DateTime.Now;
            _contexto.SaveChanges();
        }
        #endregion

        #region Método para obtener persona responsable de sustanciar

        public string ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal codPensionAsignacion)
        {
            // Collects the parameter values produced by Motor.CrearParamEF while the SQL text is
            // built, and is passed to SqlQuery with them.
            var values = new List<object>();

            // The estadosValidos values are joined into the IN list as text, so the list must hold
            // at least one value. Users come from the object and permission granted through their
            // roles, restricted to INACTIVO = 'N'. The left joins keep users with no assignment,
            // whose counts become 0. For example, user A has two assigned benefits in a valid
            // state and one in another state, and user B has one in a valid state: A scores 2, B
            // scores 1, and B is returned. CANTIDADTOTAL is computed but does not affect the order
            // here.
            string consulta = @"SELECT T.USUARIO FROM (
                    SELECT
					RU.USUARIO,
					SUM(CASE WHEN PP.CODPRESTACION IS NOT NULL AND PP.CODESTADOPRESTACIONPENSION IN (" + String.Join(",", estadosValidos) + @") THEN 1 ELSE 0 END) CANTIDADOCUPADAS,
                    SUM(CASE WHEN PP.CODPRESTACION IS NOT NULL THEN 1 ELSE 0 END) CANTIDADTOTAL
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("AO.OBJETO") + " = " + Motor.Sql.Upper(Motor.CrearParamEF(values, objeto)) + @"
                        AND AO.PERMISO = " + Motor.CrearParamEF(values, permiso) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PENSIONASIGNACIONDET_TPE PD
                        ON RU.USUARIO = PD.USUARIO
						AND PD.CODPENSIONASIGNACION = " + Motor.CrearParamEF(values, codPensionAsignacion) + @"
                    LEFT JOIN PRESTACIONPENSION_TPE PP
                        ON PD.CODPRESTACION = PP.CODPRESTACION
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY
				T.CANTIDADOCUPADAS";

            // Returns null when no user has the permission. Users with equal counts come back in
            // no defined order.
            return _contexto.Database.SqlQuery<string>(consulta, values.ToArray()).FirstOrDefault();
        }

        public string ObtenerUsuarioAsignarGALBEDEX(string rol, List<decimal> estadosValidos, decimal codPensionAsignacion)
        {
            // The format is upper-cased so that both sides of the date comparison below use the
            // same pattern through ConvCharConFormato1. If the configuration key is absent, the
            // default applies.
            string formatoFecha = Motor.LeerConfiguracion2EF("PENREP_FREFOR", "yyyyMMdd").ToUpperInvariant();
            // Daily cap per user, read from configuration with a default of 10.
            decimal cargaMax = Convert.ToDecimal(Motor.LeerConfiguracion2EF("PENREP_FRETOP", "10"));

            var values = new List<object>();

            // Users come from the given role (rol must not be null, since it is upper-cased). Only
            // assignment rows whose FECHA, formatted, matches today's date are joined, so both
            // counts measure today's load. Sorting puts users whose total for today is below
            // cargaMax first, then orders by CANTIDADOCUPADAS. With cargaMax 10, user A with 10
            // today and 0 occupied ranks after user B with 4 today and 3 occupied, so B is
            // returned. If every user is at the cap, the least occupied one is still returned.
            string consulta = @"SELECT T.USUARIO FROM (
                    SELECT
					RU.USUARIO,
					SUM(CASE WHEN PP.CODPRESTACION IS NOT NULL AND PP.CODESTADOPRESTACIONPENSION IN (" + String.Join(",", estadosValidos) + @") THEN 1 ELSE 0 END) CANTIDADOCUPADAS,
                    SUM(CASE WHEN PP.CODPRESTACION IS NOT NULL THEN 1 ELSE 0 END) CANTIDADTOTAL
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ROLUSUARIO_TFM RU
                        INNER JOIN USUARIO_TFM U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("RU.ROL") + " = " + Motor.CrearParamEF(values, rol.ToUpperInvariant()) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PENSIONASIGNACIONDET_TPE PD
                        ON RU.USUARIO = PD.USUARIO
						AND PD.CODPENSIONASIGNACION = " + Motor.CrearParamEF(values, codPensionAsignacion) + @"
						AND " + Motor.Sql.ConvCharConFormato1("PD.FECHA", formatoFecha) + " = " + Motor.Sql.ConvCharConFormato1(Motor.Sql.Fecha(System.DateTime.Now), formatoFecha) + @"
                    LEFT JOIN PRESTACIONPENSION_TPE PP
                        ON PD.CODPRESTACION = PP.CODPRESTACION
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY
				CASE WHEN T.CANTIDADTOTAL < " + Motor.Sql.Numero(cargaMax) + @" THEN 1 ELSE 2 END,
				T.CANTIDADOCUPADAS";

            return _contexto.Database.SqlQuery<string>(consulta, values.ToArray()).FirstOrDefault();
        }
        /// <summary>
        /// Selecciona la historia salarial para el respectivo empleado.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado.</param>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarial(decimal codEmpleado)
        {
            // Reads from the consolidated history context, not _contexto.
            return _historiaLabConsolidadaContexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        /// <summary>
        ///  Selecciona la historia laboral para el respectivo empleado.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(decimal codEmpleado)
        {
            return _historiaLabConsolidadaContexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        /// <summary>
        ///  Selecciona la historia salarial para el respectivo empleado.
        /// </summary>
        public List<HistoriaSalConsolidada_MPP> SeleccionarHistoriaSalarialPension(decimal codEmpleado, string codConcepto, DateTime? fechaDesde=null, DateTime? fechaHasta=null)
        {
            // Each null bound is skipped. Both bounds test FECHAFIN inclusively, so a period
            // ending exactly on fechaHasta is included, and the start of the period is not
            // considered.
            return _historiaLabConsolidadaContexto.HistoriaSalConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.CODCONCEPTO==codConcepto && 
            (fechaDesde==null || x.FECHAFIN>=fechaDesde) &&
            (fechaHasta==null || x.FECHAFIN<=fechaHasta)
            ).ToList();
        }
        #endregion
        #endregion
        #region Ejecucion de modelos de acceso a datos

        #region Insertar asignación de trabajo de la prestación
        public void InsertarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
        {
            // FECHA is set to now, which makes this assignment count toward today's load in
            // ObtenerUsuarioAsignarGALBEDEX. ObtenerUsuarioAsignar ignores the date.
            var asignacionDte = new PensionAsignacionDet_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODPENSIONASIGNACION = codPensionAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna
            };

            _contexto.PensionAsignacionDet_MPE.Add(asignacionDte);
            _contexto.SaveChanges();
        }
        #endregion

        /// <summary>
        /// La asignación de trabajo de la prestación para el tipo de asignación dado, o null si no existe.
        /// </summary>
        public PensionAsignacionDet_MPE SeleccionarAsignacionDetalle(decimal codPrestacion, decimal codPensionAsignacion)
        {
            // If several rows exist for the pair, FirstOrDefault returns whichever one the query
            // yields first.
            return _contexto.PensionAsignacionDet_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
        }

        #region Actualizar asignación de trabajo de la prestación
        /// <summary>
        /// Resetting FECHA moves the assignment to today, so it counts toward today's load in
        /// ObtenerUsuarioAsignarGALBEDEX.
        /// </summary>
        public void ActualizarPensionAsignacionDte(decimal codPrestacion, decimal codPensionAsignacion, string usuario, string usuarioAsigna)
        {
            // Works only on an existing detail row for this prestación and assignment type. It
            // reassigns that row in place rather than adding another one.
            var asignacionDte = SeleccionarAsignacionDetalle(codPrestacion, codPensionAsignacion);
            asignacionDte.FECHA = DateTime.Now;
            asignacionDte.USUARIO = usuario;
            asignacionDte.USUARIOASIGNA = usuarioAsigna;

            _contexto.SaveChanges();
        }
        #endregion

        #endregion
    }
}
