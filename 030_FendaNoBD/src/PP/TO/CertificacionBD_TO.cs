/*
 * Stores and advances certification requests: it creates a certification together with its
 * employee detail and first process step, moves it between process steps, cancels it, updates
 * single fields, and picks a user to assign it to. Almost every write goes through the
 * certification context, and each helper calls SaveChanges on its own. Callers that need several
 * writes to succeed or fail together wrap them in a transaction on that context, as
 * CrearCertificacion, Cancelar and TransaccionSiguientePaso do. Keys for certifications and
 * process steps come from the table maximum plus one. The assignment lookup runs raw SQL through
 * Dapper on an Oracle connection.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore.Storage;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AliasNumeroDet_MH_TO = FendaNo.Modelo.PE.TO.AliasNumeroDet_MH_TO;
using System.Text.RegularExpressions;

namespace FendaNo.BD.PP.TO
{
    public partial class CertificacionBD_TO : BaseBD
    {
        private readonly FendaNo.BD.Contexto.TO.BDContextoCertificacion_TO _contexto;
        private readonly FendaNo.BD.Contexto.TO.PPContexto_TO _contextoExterna;
        private readonly FendaNo.BD.Contexto.TO.PensionadoContexto_TO _pensionadoContexto;
        private readonly IDbConnection _dbConnection;
        public IDbContextTransaction Transaction { get; set; }
        private readonly FendaNo.BD.Contexto.FMContexto _FMContexto;
        private readonly FendaNo.BD.Contexto.PEContexto _peContexto;
        private readonly FendaNo.BD.Contexto.CertificacionContexto _certificacionContexto;
        private readonly FendaNo.BD.Contexto.PensionadoContexto _pensionadoContexto1;

        /// <summary>
        /// Every context and the connection string come from the shared Motor, so this class holds
        /// no state of its own beyond those references.
        /// </summary>
        public CertificacionBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoCertificacion_TO;
            _contextoExterna = motor.PPContexto_TO;
            _pensionadoContexto = motor.PensionadoContexto_TO;
            _dbConnection = new OracleConnection(motor.CadenaConexionPEPrestacionContextoTO);
            _FMContexto = motor.FMContexto;
            _peContexto = motor.PEContexto;
            _certificacionContexto = motor.CertificacionContexto;
            _pensionadoContexto1 = motor.PensionadoContexto;
        }
        /// <summary>
        /// Returns every certification for the employee, or an empty list when there are none.
        /// </summary>
        public List<Certificacion_MPP> SeleccionarXEmpleado(decimal codEmpleado)
        {
            return _certificacionContexto.Certificacion_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }
        public List<MotivoCertificacion_MPP> CargarListaMotivoCertificacion()
        {
            return _peContexto.MotivoCertificacion_MPP.ToList();
        }
        /// <summary>
        /// Insertar fills in CODCERTIFICACION first, and that key is then copied into the employee
        /// detail and the process step so both point at the new parent. If any of the three
        /// SaveChanges calls throws, the using block disposes the transaction without Commit and
        /// all three rows are rolled back. Returns the generated key.
        /// </summary>
        public decimal CrearCertificacion(Certificacion_MPP certificacion, CertificacionEmpleado_MPP certificacionEmpleado, ProcesoCertificacion_MPP procesoCert, string cadenaConexion)
        {
            using (var transaccion = _certificacionContexto.Database.BeginTransaction())
            {
                this.Insertar(certificacion, cadenaConexion);

                certificacionEmpleado.CODCERTIFICACION = certificacion.CODCERTIFICACION;
                this.InsertarCertEmpleado(certificacionEmpleado);
                procesoCert.CODCERTIFICACION = certificacion.CODCERTIFICACION;
                InsertarProcesoCertificacion(procesoCert);
                transaccion.Commit();

                return certificacion.CODCERTIFICACION;
            }
        }
        public void Insertar(Certificacion_MPP modelo, string cadenaConexion)
        {
            // The third party with code 999 supplies the NIT. When that row is missing,
            // RADICADOPOROFICIONIT keeps whatever value the caller set.
            Terceros_MFM tercero = _FMContexto.Terceros_MFM.FirstOrDefault(x => x.CODTERCERO == 999);
            if (tercero != null)
                modelo.RADICADOPOROFICIONIT = tercero.NIT.ToString(); // Se actualiza de la  variable que contiene el NIT de la org

            // The key is assigned here, before the Add, because nothing else sets
            // CODCERTIFICACION.
            modelo.CODCERTIFICACION = this.ObtenerConsecutivo(cadenaConexion);
            modelo.FECHAESTADO = DateTime.Now;
            modelo.FECHACREACION = DateTime.Now;
            modelo.FECHAMODIFICACION = DateTime.Now;
            _certificacionContexto.Certificacion_MPP.Add(modelo);
            _certificacionContexto.SaveChanges();
        }
        /// <summary>
        /// Setting 6305, which defaults to "1000" when it is not configured, is a floor for the
        /// numbering. With a floor of 1000: an empty table gives 1001, a maximum of 800 also gives
        /// 1001, and a maximum of 1500 gives 1501.
        /// </summary>
        public decimal ObtenerConsecutivo(string cadenaConexion)
        {
            decimal max = 0;
            decimal numeroInicial = Convert.ToDecimal(Motor.LeerConfiguracion_TO(6305, "1000", cadenaConexion));
            // The Any check is needed because Max over an empty sequence of non-nullable decimal
            // throws instead of returning zero.
            if (_certificacionContexto.Certificacion_MPP.Any())
                max = _certificacionContexto.Certificacion_MPP.Max(x => x.CODCERTIFICACION);

            max = max >= numeroInicial ? max : numeroInicial;

            return max + 1;
        }
        public void InsertarCertEmpleado(CertificacionEmpleado_MPP modelo)
        {
            _certificacionContexto.CertificacionEmpleado_MPP.Add(modelo);
            _certificacionContexto.SaveChanges();
        }
        public void InsertarProcesoCertificacion(ProcesoCertificacion_MPP procesoCertificacion)
        {
            // Unlike certification keys, step keys have no configured floor, so the first step
            // ever stored gets 1. The date and user are stamped here and overwrite anything the
            // caller set.
            procesoCertificacion.CODPROCESOCERTIFICACION = this.ObtenerConsecutivoProcesoCertificacion();
            procesoCertificacion.FECHA = DateTime.Now;
            procesoCertificacion.USUARIO = Motor.Usuario;
            _certificacionContexto.ProcesoCertificacion_MPP.Add(procesoCertificacion);
            _certificacionContexto.SaveChanges();
        }
        public Certificacion_MPP Seleccionar(decimal codCert)
        {
            return _certificacionContexto.Certificacion_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCert);
        }
        public void Cancelar(decimal codCertificacion)
        {
            // Cancelling sets state 4 on both the certification and its latest step. The latest
            // step is the one with the highest CODPROCESOCERTIFICACION. If the certification has
            // no step, proceso is null, the next line throws, and the state change is rolled back
            // with the transaction.
            using (var transaccion = _certificacionContexto.Database.BeginTransaction())
            {
                this.ActualizarEstado(codCertificacion, 4);
                var proceso = _certificacionContexto.ProcesoCertificacion_MPP.Where(x => x.CODCERTIFICACION == codCertificacion).OrderByDescending(x => x.CODPROCESOCERTIFICACION).FirstOrDefault();
                this.ActualizarEstadoProcesoCertificacion(proceso.CODPROCESOCERTIFICACION, 4);
                transaccion.Commit();
            }
        }
        /// <summary>
        /// An unknown code makes Seleccionar return null, and the assignment then throws a
        /// NullReferenceException. FECHAESTADO records when the state last changed.
        /// </summary>
        public void ActualizarEstado(decimal codCertificacion, decimal codEstadoCertificacion)
        {
            Certificacion_MPP certificacion = this.Seleccionar(codCertificacion);
            certificacion.CODESTADOCERTIFICACION = codEstadoCertificacion;
            certificacion.FECHAESTADO = DateTime.Now;
            this._certificacionContexto.SaveChanges();
        }
        /// <summary>
        /// Marks who changed the step and when. A missing step throws in the same way
        /// ActualizarEstado does.
        /// </summary>
        public void ActualizarEstadoProcesoCertificacion(decimal codProcesocertificacion, decimal codEstadoPaso)
        {
            var proceso = SeleccionarProcesoCertificacion(codProcesocertificacion);
            proceso.CODESTADOPASOCERT = codEstadoPaso;
            proceso.FECHAMODIFICACION = DateTime.Now;
            proceso.USUARIOMODIFICACION = Motor.Usuario;
            this._certificacionContexto.SaveChanges();
        }
        public ProcesoCertificacion_MPP SeleccionarProcesoCertificacion(decimal codProcesoCertificacion)
        {
            return _certificacionContexto.ProcesoCertificacion_MPP.FirstOrDefault(x => x.CODPROCESOCERTIFICACION == codProcesoCertificacion);
        }
        /// <summary>
        /// Reads from the external context and matches on both codes. It returns null when no alias
        /// row matches.
        /// </summary>
        public AliasNumeroDet_MH_TO SeleccionarAlias(string codAliasNumero, string codEntrada)
        {
            return _contextoExterna.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
        }
        public CertificacionEmpleado_MPP ObtenerEmpleadoCertificacion(decimal codCertificacion)
        {
            return _certificacionContexto.CertificacionEmpleado_MPP.Where(e => e.CODCERTIFICACION == codCertificacion).FirstOrDefault();
        }
        /// <summary>
        /// Inserts the employee detail only when the certification has none yet. A second call for
        /// the same certification is silently ignored, so it is safe to repeat.
        /// </summary>
        public void RecargarCertificacionEmpleado(CertificacionEmpleado_MPP modelo)
        {
            CertificacionEmpleado_MPP certEmpleado = SeleccionarCertificacionEmpleado(modelo.CODCERTIFICACION);

            //En caso de que ya exista detalle no debe ajuntar nada
            if (certEmpleado != null) return;

            _certificacionContexto.CertificacionEmpleado_MPP.Add(modelo);
            _certificacionContexto.SaveChanges();
        }
        public CertificacionEmpleado_MPP SeleccionarCertificacionEmpleado(decimal codCert)
        {
            return _certificacionContexto.CertificacionEmpleado_MPP.
                FirstOrDefault(x => x.CODCERTIFICACION == codCert);
        }
        /// <summary>
        /// The situations arrive as a comma list and are trimmed, so "3, 7" becomes ["3","7"]. They
        /// are compared as text against CODSITUACIONLABORAL.ToString(). A null list makes Split
        /// throw.
        /// </summary>
        public List<VinculacionDetAusencia_TO> CargarVinculacionDetAusencia(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin,
          string situacionesLaboralesAusencias)
        {
            List<string> situacionesLaboralesAusenciasArray =
                situacionesLaboralesAusencias.Split(',').Select(x => x.Trim()).ToList();

            // Keeps rows of type 1 or 2 whose FECHAINI falls inside fechaIni..fechaFin, both ends
            // inclusive. Only the start and end dates are projected.
            List<VinculacionDetAusencia_TO> lista = _pensionadoContexto1.VinculacionDet_MPP.Where(v =>
                v.NUMVINCULACION == numVinculacion && v.FECHAINI != null &&
                (
                    //<--Retiro Definitivo
                    (v.TIPOREG == 1 || v.TIPOREG == 2) &&
                    v.FECHAINI >= fechaIni &&
                    v.FECHAINI <= fechaFin
                    ) && //Retiro Definitivo-->
                    situacionesLaboralesAusenciasArray.Contains(v.CODSITUACIONLABORAL.ToString())
                ).Select(v => new VinculacionDetAusencia_TO
                {
                    FECHAINI = v.FECHAINI,
                    FECHAFIN = v.FECHAFIN
                }).ToList();

            return lista;
        }
        /// <summary>
        /// Overwrites CARGARHISTORIA with the value given, null included.
        /// </summary>
        public void ActualizarCargarHistoria(decimal codCertificacion, string cargarHistoria)
        {
            Certificacion_MPP certificacion = this.Seleccionar(codCertificacion);
            certificacion.CARGARHISTORIA = cargarHistoria;
            this._certificacionContexto.SaveChanges();
        }
        /// <summary>
        /// Only FECHAFIN is copied from the argument. The other fields of the passed object are
        /// ignored.
        /// </summary>
        public void ActualizarFechaFin(Certificacion_MPP certificacion)
        {
            Certificacion_MPP certificacion2 = this.Seleccionar(certificacion.CODCERTIFICACION);
            certificacion2.FECHAFIN = certificacion.FECHAFIN;
            this._certificacionContexto.SaveChanges();
        }
        /// <summary>
        /// Each optional update runs only when its input is present. They run in this order:
        /// observations, requester observations, state, filing number, assigned user. After those,
        /// the current step is closed with codEstadoPaso and the next step, if any, is inserted.
        /// Everything commits together, so a failure in any step leaves the certification
        /// unchanged.
        /// </summary>
        public void TransaccionSiguientePaso(decimal codProcesoNovedad, decimal codEstadoPaso, ProcesoCertificacion_MPP procesoCertificacionNuevo, Certificacion_MPP modelo, decimal? codEstadoCertificacion, bool actualizarUsuarioAsignado = false, bool actualizarNumeroRadicado = false)
        {
            using (var transaccion = _certificacionContexto.Database.BeginTransaction())
            {
                if (!string.IsNullOrEmpty(modelo.OBSERVACIONES)) this.ActulizarCertificacionObs(modelo);
                if (!string.IsNullOrEmpty(modelo.OBSSOLICITANTE)) this.Actualizar(modelo);
                if (codEstadoCertificacion != null) this.ActualizarEstado(modelo.CODCERTIFICACION, codEstadoCertificacion.Value);
                // The filing number is written only when the caller asks for it and NUMERONURF is
                // non-empty. FECHANURF travels with it even when that date is null.
                if (actualizarNumeroRadicado && !string.IsNullOrEmpty(modelo.NUMERONURF)) this.ActualizarRadicadoYAsignacion(modelo);
                if (actualizarUsuarioAsignado && !string.IsNullOrWhiteSpace(modelo.USUARIOASIGNADO)) ActualizarUsuarioAsignado(modelo);

                this.ActualizarEstadoProcesoCertificacion(codProcesoNovedad, codEstadoPaso);

                if (procesoCertificacionNuevo != null) this.InsertarProcesoCertificacion(procesoCertificacionNuevo);

                transaccion.Commit();
            }
        }
        /// <summary>
        /// Copies only OBSERVACIONES. It throws if the certification does not exist.
        /// </summary>
        private void ActulizarCertificacionObs(Certificacion_MPP modelo)
        {
            Certificacion_MPP certificacion = this.Seleccionar(modelo.CODCERTIFICACION);
            certificacion.OBSERVACIONES = modelo.OBSERVACIONES;
            this._certificacionContexto.SaveChanges();
        }
        /// <summary>
        /// Unlike the other single-field updates, this one does nothing when the certification does
        /// not exist.
        /// </summary>
        public void Actualizar(Certificacion_MPP modelo)
        {
            Certificacion_MPP certificacion = this.Seleccionar(modelo.CODCERTIFICACION);
            if (certificacion != null)
            {
                certificacion.OBSSOLICITANTE = modelo.OBSSOLICITANTE;
                _certificacionContexto.SaveChanges();
            }
        }
        public void ActualizarRadicadoYAsignacion(Certificacion_MPP certificacion)
        {
            Certificacion_MPP cert = this.Seleccionar(certificacion.CODCERTIFICACION);
            cert.NUMERONURF = certificacion.NUMERONURF;
            cert.FECHANURF = certificacion.FECHANURF;
            _certificacionContexto.SaveChanges();
        }
        public void ActualizarUsuarioAsignado(Certificacion_MPP certificacion)
        {
            Certificacion_MPP cert = this.Seleccionar(certificacion.CODCERTIFICACION);
            cert.USUARIOASIGNADO = certificacion.USUARIOASIGNADO;
            _certificacionContexto.SaveChanges();

            // Actualizar los usuarios de asignacion de certificación
            CertificacionAsignacion_MPP certAsignacion = new CertificacionAsignacion_MPP()
            {
                CODCERTIFICACION = certificacion.CODCERTIFICACION,
            };

            // USUARIOASIGNADO is read as a labour-user|salary-user pair, so "u1|u2" gives
            // USUARIOCERLABORAL "u1" and USUARIOCERSALARIAL "u2". A value without '|' makes
            // usuarios[1] throw after USUARIOASIGNADO has already been saved. Inside
            // TransaccionSiguientePaso that throw prevents the commit.
            var usuarios = certificacion.USUARIOASIGNADO.Split('|');
            certAsignacion.USUARIOCERLABORAL = usuarios[0];
            // Reassigning resets both approvals to "N", so any earlier approval has to be given
            // again.
            certAsignacion.APROBADOCERLABORAL = "N";

            certAsignacion.USUARIOCERSALARIAL = usuarios[1];
            certAsignacion.APROBADOCERSALARIAL = "N";
            EditarCertificacionAsignacion(certAsignacion);
        }

        /// <summary>
        /// Acts as an upsert keyed by CODCERTIFICACION: it inserts when there is no assignment row
        /// and otherwise overwrites the four user and approval fields.
        /// </summary>
        public void EditarCertificacionAsignacion(CertificacionAsignacion_MPP certificacionAsignacion)
        {
            CertificacionAsignacion_MPP cert = this.SeleccionarCertificacionAsignacion(certificacionAsignacion.CODCERTIFICACION);
            if (cert == null)
            {
                _certificacionContexto.CertificacionAsignacion_MPP.Add(certificacionAsignacion);
                _certificacionContexto.SaveChanges();
            }
            else
            {
                cert.USUARIOCERLABORAL = certificacionAsignacion.USUARIOCERLABORAL;
                cert.APROBADOCERLABORAL = certificacionAsignacion.APROBADOCERLABORAL;
                cert.USUARIOCERSALARIAL = certificacionAsignacion.USUARIOCERSALARIAL;
                cert.APROBADOCERSALARIAL = certificacionAsignacion.APROBADOCERSALARIAL;
                _certificacionContexto.SaveChanges();
            }
        }

        public CertificacionAsignacion_MPP SeleccionarCertificacionAsignacion(decimal codCertificacion)
        {
            return _certificacionContexto.CertificacionAsignacion_MPP.FirstOrDefault(x => x.CODCERTIFICACION == codCertificacion);
        }

        /// <summary>
        /// An empty table gives 1; otherwise the result is the current maximum plus one.
        /// </summary>
        public decimal ObtenerConsecutivoProcesoCertificacion()
        {
            decimal max = 0;
            if (_certificacionContexto.ProcesoCertificacion_MPP.Any())
                max = _certificacionContexto.ProcesoCertificacion_MPP.Max(x => x.CODPROCESOCERTIFICACION);

            return max + 1;
        }

        /// <summary>
        /// Returns the active user who has the permission on objeto or objetoExtra and has the
        /// fewest assignments in campoUsuario whose certification is in one of estadosValidos.
        /// Users with no such assignment count 0 and come first. It returns null when no user
        /// qualifies, and ties come back in whatever order the database chooses.
        /// </summary>
        public string BuscarUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, string campoUsuario,
           string cadenaConexion, string objetoExtra = null)
        {
            // campoUsuario is pasted into the SQL as a column name, so only identifier-shaped text
            // is accepted. "USUARIOCERLABORAL" passes, while anything with spaces or punctuation
            // is rejected.
            if (campoUsuario == null || !Regex.IsMatch(campoUsuario, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Nombre de columna no válido.", nameof(campoUsuario));

            OracleConnection _dbConnection = new OracleConnection(cadenaConexion);

            // The states are joined straight into the IN list, so [1, 2] becomes "IN (1,2)". The
            // list needs at least one entry. The other values are bind parameters.
            string strSQL = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN CE.CODCERTIFICACION IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE AO.OBJETO in (:objeto, :objetoExtra)
                        AND AO.PERMISO = :permiso
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN CERTIFICACIONASIGNACION_TPP CA ON CA.{campoUsuario} = RU.USUARIO
                    LEFT JOIN CERTIFICACION_TPP CE ON CA.CODCERTIFICACION = CE.CODCERTIFICACION AND CE.CODESTADOCERTIFICACION IN ({string.Join(",", estadosValidos)})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
            // When objetoExtra is null it is replaced by objeto, so the IN list holds the same
            // object twice. Dapper opens the closed connection for the query, and FirstOrDefault
            // takes the user with the lowest count.
            return _dbConnection.Query<string>(strSQL, new { objeto, objetoExtra = objetoExtra ?? objeto, permiso }).FirstOrDefault();
        }
    }
}
