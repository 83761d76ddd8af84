/*
 * Reads the economic-benefit process configuration and the checks that gate new requests from
 * Entity Framework contexts taken from a Motor. Some methods query contexts shared for the
 * object's lifetime, obtained in the constructor. Others build a PEParticularContexto from the
 * connection string passed in and dispose it once the call ends. Eligibility checks return yes or
 * no from state-code filters. Process lookups resolve a process code, its steps and step actions.
 * Message helpers read catalog tables and message text with a fallback value.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class ProcesoPrestacionBD_TO : BaseBD
    {
        #region F.I.S.T

        /// <summary>
        /// Shared context, used by SeleccionarConexiones and ObtenerMensaje; SeleccionarEntidades
        /// builds its own instead.
        /// </summary>
        private readonly BDContextoPrestacionesEconomicas_TO _contexto;
        private readonly IDbConnection _dbConnection;
        private readonly PEContexto _peContexto;
        private readonly CertificacionContexto _certificacionContexto;

        public ProcesoPrestacionBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoPrestacionesEconomicas_TO;
            // The Oracle connection is only created here, not opened.
            _dbConnection = new OracleConnection(motor.CadenaConexionBDContextoPrestacionesEconomicasTO);
            _peContexto = motor.PEContexto;
            _certificacionContexto = motor.CertificacionContexto;
        }

        #endregion

        #region Metodos

        #region Correo Plantilla

        public CorreoPlantilla_MH SeleccionarCorreoPlantilla(string codCorreoPlantilla)
        {
            // Returns null when no template has that code.
            return _peContexto.CorreoPlantilla_MH.FirstOrDefault(x => x.CODCORREOPLANTILLA == codCorreoPlantilla);
        }

        #endregion

        #region Resolutor

        public bool EsEmpleadoActivo(decimal codEmpleado, string cadenaConexion = "")
        {
            // A fresh context is built for each call and disposed when the using block ends, so
            // the query must run inside it; Any does that immediately.
            using (var peParticular = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Active means at least one link row with state code 1; TieneVinculacionInactiva
                // checks state code 2 separately, so both can be true for the same employee.
                return peParticular.Vinculacion_MPP.Any(x => x.CODEMPLEADO == codEmpleado && x.CODVINCULACIONESTADO == 1);
            }
        }

        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado, decimal codTipoTramite)
        {
            // A request counts as in progress when its state's ESESTADOFINAL is anything but
            // exactly "S" and its state code is not 99, for the same employee and procedure type.
            return (from spe in _peContexto.PrestacionEconomica_MPE
                    join sep in _peContexto.EstadoPrestacion_MPE on spe.CODESTADOPRESTACION equals sep.CODESTADOPRESTACION
                    where
                    spe.CODEMPLEADO == codEmpleado
                    && spe.CODTIPOTRAMITE == codTipoTramite
                    && sep.ESESTADOFINAL.CompareTo("S") != 0
                    && sep.CODESTADOPRESTACION != 99
                    select spe).Any();
        }

        public bool ExisteCertificacionPPEnCurso(decimal codEmpleado)
        {
            // Certifications in any of these three state codes count as in progress.
            decimal[] listEstadoCertificacion = { 1, 100, 102 };

            return _certificacionContexto.Certificacion_MPP.Any(w => w.CODEMPLEADO == codEmpleado && listEstadoCertificacion.Contains(w.CODESTADOCERTIFICACION));
        }

        public bool TieneVinculacionInactiva(decimal codEmpleado, string cadenaConexion = "")
        {
            using (var peParticular = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return peParticular.Vinculacion_MPP.Any(x => x.CODEMPLEADO == codEmpleado && x.CODVINCULACIONESTADO == 2);
            }
        }

        public bool ExisteEnCursoOnBase(decimal codEmpleado)
        {
            // Only procedure type 1 rows count, and benefit type 34 is left out.
            return _peContexto.PrestacionOnBase_MPE.Any(w => w.CODEMPLEADO == codEmpleado
            && w.CODTIPOPRESTACION != 34 && w.CODTIPOTRAMITE == 1);
        }

        #endregion

        #region Proceso

        public decimal SeleccionarProceso(decimal codTipoPrestacion, decimal codTipoTramite, string cadenaConexion = "")
        {
            using (var peParticular = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Takes the process code of the first mapping row for the benefit and procedure
                // type pair.
                return peParticular.PrestacionXProceso_MPE.Where(w => w.CODTIPOPRESTACION == codTipoPrestacion
                       && w.CODTIPOTRAMITE == codTipoTramite
                      ).FirstOrDefault().CODPROCESO;
            }
        }

        public List<ProcesoPaso_MPE> SeleccionarProcesoPasos(decimal codProceso, string cadenaConexion)
        {
            using (var peProceso = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Steps are reached through the PasoXProceso link table, with no ordering applied.
                // ToList runs the query before the context is disposed.
                var lista = (from pp in peProceso.ProcesoPaso_MPE
                             join ppr in peProceso.PasoXProceso_MPE on pp.CODPROCESOPASO equals ppr.CODPROCESOPASO
                             where ppr.CODPROCESO == codProceso
                             select pp).ToList();

                return lista;
            }
        }

        #endregion

        public string ObtenerSolicitante(decimal? codEmpleado, string cadenaConexion = "")
        {
            using (var peParticular = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                var proceso = peParticular.Empleado_MPE.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
                // Builds "NOMBRES APELLIDOS" with one space between the two, or "ND" when no
                // employee matches.
                return proceso != null ? $"{proceso.NOMBRES} {proceso.APELLIDOS}" : "ND";
            }
        }

        public List<ProcesoPrestacion_MPE> SeleccionarProcesoPrestacion(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using (var peProceso = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // ToList loads the rows before disposal, so callers get plain objects rather than
                // a query over a closed context.
                return peProceso.ProcesoPrestacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
            }
        }

        public ProcesoPrestacion_MPE Seleccionar(decimal codProcesoPrestacion, string cadenaConexion)
        {
            using (var peProceso = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return peProceso.ProcesoPrestacion_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
            }
        }

        public ProcesoAccion_MPE SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPaso, string cadenaConexion)
        {
            using (var peProceso = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Returns null when no action is set up for that step and state pair.
                return peProceso.ProcesoAccion_MPE.FirstOrDefault(x => x.CODPROCESOPASO == codProcesoPaso && x.CODESTADOPASO == codEstadoPaso);
            }
        }

        #region Mensaje

        public List<Entidad_MH_TO> SeleccionarEntidades()
        {
            // Uses Motor's connection string and disposes this context after loading all entities.
            using (var contexto = new BDContextoPrestacionesEconomicas_TO(Motor, Motor.CadenaConexionBDContextoPrestacionesEconomicasTO))
            {
                return contexto.Entidad_MH.ToList();
            }
        }

        public List<Conexion_MH_TO> SeleccionarConexiones()
        {
            return _contexto.Conexion_MH.ToList();
        }

        public string ObtenerMensaje(string codMensaje, string valorDefecto = "")
        {
            string mensaje = _contexto.Mensaje_MPE.FirstOrDefault(x => x.CODMENSAJE == codMensaje)?.MENSAJE;
            // Whitespace-only text fails the trimmed-length test, and a missing row gives null, so
            // both return valorDefecto. Otherwise the untrimmed message is returned; for "  Hola
            // ", trimming leaves length 4, so "  Hola " is returned.
            return mensaje?.Trim().Length > 0 ? mensaje : valorDefecto;
        }

        #endregion

        #endregion
    }
}
