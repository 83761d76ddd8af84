using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Text.RegularExpressions;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using UsuarioExterno_MPE = FendaNo.Modelo.PE.TO.UsuarioExterno_MPE_TO;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;

namespace EvbeLio.PE.BD
{

    /// <summary>
    /// Base de datos de la certificación de cesantias
    /// </summary>
    public class CertificacionCesantiasBD : BaseBD
    {
        #region Comandos

        #region Protegidos

        /// <summary>
        /// Liberar los recursos
        /// </summary>
        /// <param name="disposing">Indica si debe o no liberar los recursos</param>
        protected override void Dispose(bool disposing)
        {
            // The context is disposed only when called from Dispose(), but the reference is always
            // cleared.
            if (disposing)
            {
                _contexto.Dispose();
            }

            _contexto = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Públicos

        /// <summary>
        /// Seleccionar la informacion basica de la certificacion cesantias
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestacion economica</param>
        /// <returns>Modelo</returns>        
        public CertificacionCesantias_MPE Seleccionar(decimal codPrestacionEconomica)
        {
            // Returns null when the code has no certification.
            return _contexto.CertificacionCesantias_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Cargar lista de certificaciones cesantias
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <returns>Listado de certificacion cesantias</returns>        
        public List<CertificacionCesantias_MPE> SeleccionarLista(decimal codEmpleado)
        {
            return _contexto.CertificacionCesantias_MPE.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        /// <summary>
        /// Cargar lista de certificaciones cesantias independientes
        /// </summary>
        /// <param name="codEmpleado">Codigo del empleado</param>
        /// <returns>Listado de certificacion cesantias</returns>        
        public List<CertificacionCesantias_MPE> SeleccionarListaLibre(decimal codEmpleado)
        {
            var q = _contexto.CertificacionCesantias_MPE.Where(x => x.CODEMPLEADO == codEmpleado);

            // Inner join: only requests whose economic benefit row exists and is in state 120 are
            // returned. Requests without a benefit row are left out.
            return q.Join(_contexto.PrestacionEconomica_MPE, cs => cs.CODPRESTACIONECONOMICA, pe => pe.CODPRESTACIONECONOMICA, (cs, pe) => new { cs, pe })
                .Where(x => x.pe.CODESTADOPRESTACION == 120m).Select(x => x.cs).ToList();
        }

        /// <summary>
        /// Seleccionar la informacion de prestación ecónomica
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestacion economica</param>
        /// <returns>Modelo</returns>        
        public PrestacionEconomica_MPE SeleccionarPrestacionEconomica(decimal codPrestacionEconomica)
        {
            return _contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Indica si es una certificación sin radicación
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestacion economica</param>
        /// <returns>Verdadero si existe la certificación</returns>        
        public bool EsCertificacionIndependiente(decimal codPrestacionEconomica)
        {
            // True whenever a certification row exists for the code.
            return _contexto.CertificacionCesantias_MPE.Any(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
        }

        /// <summary>
        /// Cargar con filtro la tabla Certificacion Cesantias
        /// </summary>
        /// <param name="modelo">CertificacionCesantiasFiltro_M</param>
        /// <returns>Listado CertificacionCesantiasFiltroItem_M</returns>
        public List<CertificacionCesantiasFiltroItem_M> CargarFiltro(CertificacionCesantiasFiltro_M modelo)
        {
            // Every join is inner, so a request missing its motive, step, state or employee row is
            // left out of the list.
            var qcs = _contexto.CertificacionCesantias_MPE.Where(cs => cs.CODEMPLEADO == modelo.CodEmpleado);
            var qcsm = qcs.Join(_contexto.CertificacionCesMotivo_MPE, cs => cs.CODCERTIFICACIONCESMOTIVO, csm => csm.CODCERTIFICACIONCESMOTIVO, (cs, csm) => new { cs, csm });
            var qcsp = qcsm.Join(_contexto.CertificacionCesPaso_MPE, x => x.cs.CODCERTIFICACIONCESPASO, csp => csp.CODCERTIFICACIONCESPASO, (x, csp) => new { x.cs, x.csm, csp });
            var qcse = qcsp.Join(_contexto.CertificacionCesEstado_MPE, x => x.cs.CODCERTIFICACIONCESESTADO, cse => cse.CODCERTIFICACIONCESESTADO, (x, cse) => new { x.cs, x.csm, x.csp, cse });

            var info = qcse.Join(_contexto.Empleado, x => x.cs.CODEMPLEADO, e => e.CODEMPLEADO, (x, e) => new EvbeLio.PE.Modelo.CertificacionCesantiasFiltroItem_M
            {
                CodPrestacionEconomica = x.cs.CODPRESTACIONECONOMICA,
                Motivo = x.csm.CERTIFICACIONCESMOTIVO,
                PasoActual = x.csp.CERTIFICACIONCESPASO,
                NumeroDocumento = e.NUMDOCUMENTO,
                Estado = x.cse.CERTIFICACIONCESESTADO,
                FechaSolicitud = x.cs.FECHASOLICITUD,
                RadicadoPor = x.cs.RADICADOPOR,
                Empleado = e.NOMBRES + " " + e.APELLIDOS,
                CodCertificacion = x.cs.CODCERTIFICACION
            }).ToList();

            return info;
        }

        /// <summary>
        /// Cargar un item de filtro
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestacion economica</param>
        /// <returns>Modelo</returns>        
        public CertificacionCesantiasFiltroItem_M CargarFiltroItem(decimal codPrestacionEconomica)
        {
            // Same joins as CargarFiltro; returns null when the code has no request or any joined
            // row is missing.
            var qcs = _contexto.CertificacionCesantias_MPE.Where(cs => cs.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            var qcsm = qcs.Join(_contexto.CertificacionCesMotivo_MPE, cs => cs.CODCERTIFICACIONCESMOTIVO, csm => csm.CODCERTIFICACIONCESMOTIVO, (cs, csm) => new { cs, csm });
            var qcsp = qcsm.Join(_contexto.CertificacionCesPaso_MPE, x => x.cs.CODCERTIFICACIONCESPASO, csp => csp.CODCERTIFICACIONCESPASO, (x, csp) => new { x.cs, x.csm, csp });
            var qcse = qcsp.Join(_contexto.CertificacionCesEstado_MPE, x => x.cs.CODCERTIFICACIONCESESTADO, cse => cse.CODCERTIFICACIONCESESTADO, (x, cse) => new { x.cs, x.csm, x.csp, cse });

            var info = qcse.Join(_contexto.Empleado, x => x.cs.CODEMPLEADO, e => e.CODEMPLEADO, (x, e) => new EvbeLio.PE.Modelo.CertificacionCesantiasFiltroItem_M
            {
                CodPrestacionEconomica = x.cs.CODPRESTACIONECONOMICA,
                Motivo = x.csm.CERTIFICACIONCESMOTIVO,
                PasoActual = x.csp.CERTIFICACIONCESPASO,
                NumeroDocumento = e.NUMDOCUMENTO,
                Estado = x.cse.CERTIFICACIONCESESTADO,
                FechaSolicitud = x.cs.FECHASOLICITUD,
                RadicadoPor = x.cs.RADICADOPOR,
                Empleado = e.NOMBRES + " " + e.APELLIDOS,
                CodCertificacion = x.cs.CODCERTIFICACION
            }).FirstOrDefault();

            return info;
        }

        /// <summary>
        /// Crear la informacion de una certificacion de cesantias
        /// </summary>
        /// <param name="prestacionEconomica">Informacion basica de la prestacion economica</param>
        /// <param name="prestacionInformacion">Informacion basica de la prestacion economica</param>
        /// <param name="certificacionCesantias">Informacion basica de la certificacion de cesantias</param>
        /// <param name="certificacionCesProceso">Informacion basica del proceso realizado</param>
        /// <returns>Modelo</returns>        
        public decimal Crear(
            PrestacionEconomica_MPE prestacionEconomica
            , PrestacionInformacion_MPE prestacionInformacion
            , CertificacionCesantias_MPE certificacionCesantias
            , CertificacionCesProceso_MPE certificacionCesProceso
            )
        {
            // All four inserts run in one transaction. If anything throws before Commit, disposing
            // the transaction undoes them.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                // The consecutive is read through this same context so it belongs to the open
                // transaction.
                using (var prestacionEconomicaBD = new PrestacionEconomicaBD(Motor))
                {
                    prestacionEconomica.CODPRESTACIONECONOMICA = prestacionEconomicaBD.ObtenerConsecutivo(_contexto);
                }

                _contexto.PrestacionEconomica_MPE.Add(prestacionEconomica);
                // Each insert is saved before the next because the following rows take
                // CODPRESTACIONECONOMICA from this one.
                _contexto.SaveChanges();

                prestacionInformacion.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;

                _contexto.PrestacionInformacion_MPE.Add(prestacionInformacion);
                _contexto.SaveChanges();

                certificacionCesantias.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;
                // CODCERTIFICACION comes from the global sequence "CertificacionCesantias",
                // separate from CODPRESTACIONECONOMICA.
                certificacionCesantias.CODCERTIFICACION = Convert.ToDecimal(Motor.ValorSecuenciaGlobal("CertificacionCesantias"));

                _contexto.CertificacionCesantias_MPE.Add(certificacionCesantias);
                _contexto.SaveChanges();

                certificacionCesProceso.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;

                _contexto.CertificacionCesProceso_MPE.Add(certificacionCesProceso);
                _contexto.SaveChanges();

                transaction.Commit();

                // The caller receives the new economic benefit code, which is the key of all four
                // rows.
                return prestacionEconomica.CODPRESTACIONECONOMICA;
            }
        }

        /// <summary>
        /// Cargar la lista de los pasos de cesantias
        /// </summary>
        /// <returns>Listado de CertificacionCesPaso_MPE</returns>
        public List<CertificacionCesPaso_MPE> ProcesoPasoLista()
        {
            return _contexto.CertificacionCesPaso_MPE.ToList();
        }

        /// <summary>
        /// Cargar la lista de los procesos de certificacion de cesantias
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestacion economica</param>
        /// <returns>Listado de CertificacionCesPaso_MPE</returns>
        public List<CertificacionCesProceso_MPE> CertificacionCesProcesoLista(decimal codPrestacionEconomica)
        {
            // Ordered by CONSECUTIVO so the last element is the current step, which
            // AgregarProcesoPaso relies on.
            return _contexto.CertificacionCesProceso_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).OrderBy(x => x.CONSECUTIVO).ToList();
        }

        /// <summary>
        /// Cargar lista de códigos de prestaciones económicas que se deberían de marcar como finalizadas por inactividad
        /// </summary>
        /// <param name="dias">Número de dias de inactividad</param>
        /// <returns>Lista de códigos de prestaciones económicas</returns>        
        public List<decimal> CargarParaCerrarPorInactividad(int dias)
        {
            List<object> lparam = new List<object>();
            // Only requests in state 1 are listed, and only once FECHAESTADO plus the given days
            // has been reached. For example, a state date on the 1st at 08:00 with dias = 30 is
            // listed from the 31st at 08:00. Values are written as literals by Motor.Sql, so
            // lparam stays empty.
            var sql = @"SELECT CODPRESTACIONECONOMICA
                FROM CERTIFICACIONCESANTIAS_TPE
                WHERE CODCERTIFICACIONCESESTADO = " + Motor.Sql.Numero(Decimal.One) + @"
                AND (FECHAESTADO + " + Motor.Sql.Numero(Convert.ToDecimal(dias)) + ") <= " + Motor.Sql.Fecha(System.DateTime.Now);

            return _contexto.Database.SqlQuery<decimal>(sql, lparam.ToArray()).ToList();
        }

        /// <summary>
        /// Agregar un nuevo estado en el proceso de certificación de ces
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestacion economica</param>
        /// <param name="codEstadoPasoActual">Codigo del estado del paso actual</param>
        /// <param name="codCertificacionCesPasoNuevo">Codigo del paso de la certificacion de cesantias nuevo</param>
        /// <param name="codCertificacionCesEstadoNuevo">Codigo de la certificacion estado</param>
        /// <param name="codEstadoPasoNuevo">Codigo del estado de la certificacion</param>
        /// <param name="actualizarUsuarioCertificado">Indica si debe actualizar el usuario certificado</param>
        /// <param name="usuarioCertificado">Usuario certificado</param>
        /// <param name="actualizarFechaSolicitud">Indica si debe actualizar la fecha de solicitud</param>
        /// <param name="actualizarFechaAprobacion">Indica si debe actualizar la fecha de aporbacion</param>
        public void AgregarProcesoPaso(
            decimal codPrestacionEconomica
            , decimal codEstadoPasoActual
            , decimal codCertificacionCesPasoNuevo
            , decimal codCertificacionCesEstadoNuevo
            , decimal codEstadoPasoNuevo = 1m
            , bool actualizarUsuarioCertificado = false
            , string usuarioCertificado = null
            , bool actualizarFechaSolicitud = false
            , bool actualizarFechaAprobacion = false
            )
        {
            var codigo = codPrestacionEconomica;
            var procesos = CertificacionCesProcesoLista(codigo);
            var pasoActual = procesos.LastOrDefault();

            DateTime fecha = DateTime.Now;
            string usuario = Motor.Certificado.Usuario;

            using (var transaction = _contexto.Database.BeginTransaction())
            {
                // Precondition: the request already has at least one process row, as Crear inserts
                // one. With none, pasoActual is null and this lookup cannot run. The current step
                // is the last row of the list ordered by CONSECUTIVO.
                CertificacionCesProceso_MPE procesoActualizar = _contexto.CertificacionCesProceso_MPE.FirstOrDefault(
                    x => x.CODPRESTACIONECONOMICA == codigo && x.CONSECUTIVO == pasoActual.CONSECUTIVO);
                procesoActualizar.CODESTADOPASO = codEstadoPasoActual;
                procesoActualizar.FECHAMODIFICACION = fecha;
                procesoActualizar.USUARIOMODIFICACION = usuario;

                _contexto.SaveChanges();

                // The new step number follows the last one, e.g. current step 3 gives 4. The
                // closed step and the new one share the same timestamp and user.
                CertificacionCesProceso_MPE procesoNuevo = new CertificacionCesProceso_MPE
                {
                    CODPRESTACIONECONOMICA = codigo,
                    CONSECUTIVO = pasoActual.CONSECUTIVO + decimal.One,
                    CODCERTIFICACIONCESPASO = codCertificacionCesPasoNuevo,
                    CODESTADOPASO = codEstadoPasoNuevo,
                    CODCERTIFICACIONCESESTADO = codCertificacionCesEstadoNuevo,
                    FECHA = fecha,
                    USUARIO = usuario
                };

                _contexto.CertificacionCesProceso_MPE.Add(procesoNuevo);
                _contexto.SaveChanges();

                CertificacionCesantias_MPE cesantiasInformacion = _contexto.CertificacionCesantias_MPE.FirstOrDefault(
                    x => x.CODPRESTACIONECONOMICA == codigo);

                cesantiasInformacion.CODCERTIFICACIONCESESTADO = codCertificacionCesEstadoNuevo;
                cesantiasInformacion.CODCERTIFICACIONCESPASO = codCertificacionCesPasoNuevo;                
                // FECHAESTADO is reset on every step change, so each step restarts the idle count
                // used by CargarParaCerrarPorInactividad.
                cesantiasInformacion.FECHAESTADO = fecha;
                cesantiasInformacion.FECHAMODIFICACION = fecha;
                cesantiasInformacion.USUARIOMODIFICACION = usuario;

                if (actualizarUsuarioCertificado)
                    cesantiasInformacion.USUARIOCERTIFICADO = usuarioCertificado;

                if (actualizarFechaSolicitud)
                    cesantiasInformacion.FECHASOLICITUD = fecha;

                if (actualizarFechaAprobacion)
                    cesantiasInformacion.FECHAAPROBACION = fecha;

                _contexto.SaveChanges();

                if (actualizarUsuarioCertificado)
                {
                    PrestacionAsignacion_MPE modelo = new PrestacionAsignacion_MPE();
                    modelo.CODPRESTACIONECONOMICA = codigo;

                    // When actualizarUsuarioCertificado is true, usuarioCertificado must hold at
                    // least two parts separated by '|'. The first part is the labour certifier and
                    // the second is the salary certifier, e.g. "userA|userB". Both approvals start
                    // at "N".
                    var partesUsuarioCertificacion = usuarioCertificado.Split('|');

                    modelo.USUARIOCERLABORAL = partesUsuarioCertificacion[0];
                    modelo.APROBADOCERLABORAL = "N";
                    modelo.USUARIOCERSALARIAL = partesUsuarioCertificacion[1];
                    modelo.APROBADOCERSALARIAL = "N";

                    // EditarPrestacionAsignacion is given this context, which holds the open
                    // transaction, and commit happens only after it returns.
                    using (var prestacionEconomica = new PrestacionEconomicaBD(Motor))
                    {
                        prestacionEconomica.EditarPrestacionAsignacion(modelo, _contexto);
                    }
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Cargar información de un empleado
        /// </summary>
        /// <param name="codEmpleado">código de un empleado</param>
        /// <returns>modelo</returns>        
        public Empleado CargarEmpleado(decimal codEmpleado)
        {
            return _contexto.Empleado.FirstOrDefault(e => e.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// Cargar información de un usuario externo
        /// </summary>
        /// <param name="codTipoDocumento">Codigo del tipo de documento</param>
        /// <param name="numeroDocumento">Numero del documento</param>
        /// <returns>modelo</returns>        
        public UsuarioExterno_MPE CargarUsuarioExterno(decimal codTipoDocumento, string numeroDocumento)
        {
            return _contexto.UsuarioExterno_MPE.FirstOrDefault(e => e.CODTIPODOCUMENTO == codTipoDocumento && e.NUMERODOCUMENTO == numeroDocumento);
        }

        /// <summary>
        /// Actualizar el ultimo error de la certificación
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo de la prestacion economica</param>
        /// <param name="mensaje">Mensaje de error</param>
        public void ActualizarUltimoError(decimal codPrestacionEconomica, string mensaje)
        {
            var modelo = _contexto.CertificacionCesantias_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            // A code with no request is ignored. Each call overwrites the previous error and its
            // date.
            if (modelo != null)
            {
                modelo.ULTIMOERROR = mensaje;
                modelo.FECHAULTIMOERROR = DateTime.Now;

                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Buscar el usuario que tiene menos certificaciones activas
        /// </summary>
        /// <param name="objeto">Identificador del objeto</param>
        /// <param name="permiso">Identificador del permiso</param>
        /// <param name="estadosValidos">Estados válido para chequear</param>
        /// <param name="campoUsuario">Campo de la tabla usuarios</param>
        /// <returns>identificador del usuario</returns>
        public string BuscarUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, string campoUsuario)
        {
            // campoUsuario is pasted into the SQL as a column name and cannot be passed as a
            // parameter, so only a plain identifier (a letter or underscore, then letters, digits
            // or underscores) is accepted. Anything else returns null without querying.
            if (string.IsNullOrEmpty(campoUsuario) || !Regex.IsMatch(campoUsuario, "^[A-Za-z_][A-Za-z0-9_]*$"))
                return null;

            // The LEFT JOINs keep active users with no assignments, counting them as 0. Only
            // requests whose state is in estadosValidos add to the count. For example, a user with
            // two requests in valid states and one in another state counts 2. Sorting ascending
            // puts the least loaded user first. Ties come back in no fixed order, and null is
            // returned when no active user holds the permission on the object.
            string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN CC.CODPRESTACIONECONOMICA IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("AO.OBJETO") + " = " + Motor.Sql.Upper(Motor.Sql.Cadena(objeto)) + @"
                        AND AO.PERMISO = " + Motor.Sql.Cadena(permiso) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN PRESTACIONASIGNACION_TPE PA ON PA." + campoUsuario + @" = RU.USUARIO
                    LEFT JOIN CERTIFICACIONCESANTIAS_TPE CC ON PA.CODPRESTACIONECONOMICA = CC.CODPRESTACIONECONOMICA AND CC.CODCERTIFICACIONCESESTADO IN (" + string.Join(",", estadosValidos) + @")
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

            return _contexto.Database.SqlQuery<string>(sql).FirstOrDefault();
        }

        #endregion

        #endregion

        #region Propiedades

        /// <summary>
        /// Contexto Privado
        /// </summary>
        private BDContextoPrestacionesEconomicas _contexto;

        #endregion

        #region Constructores

        /// <summary>
        /// Constructor de inicializacion
        /// </summary>
        /// <param name="motor">Referencia al motor</param>
        public CertificacionCesantiasBD(Motor motor) : base(motor)
        {
            // One context per instance, released in Dispose.
            _contexto = new BDContextoPrestacionesEconomicas(Motor);
        }

        #endregion
    }
}
