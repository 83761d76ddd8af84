/*
 * Keeps the ASIGNACIONDEPENDENCIAS_TPP rows of a vinculación in ADO.NET data tables and writes
 * inserts, updates and deletes through commands prepared once in the constructor on one shared
 * connection. Each write fills its parameters, runs the command and records an audit entry through
 * Motor.Auditoria, using a JSON snapshot taken by one of the Seleccionar overloads. Two DataSets
 * are held: one backs the public DatosAsignacionDependencias table, and the other holds every row
 * of a vinculación as the before and after image for updates and deletes. CalculaSecuencia and
 * ValidarRegistrosAbiertos open their own connections for scalar lookups.
 */
using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.BD
{
    public class AsignacionDependenciasBD : BaseBD
    {
        IDbCommand dcInsAsignacionDependencias;
        IDbCommand dcUpdAsignacionDependencias;
        IDbCommand dcDelAsignacionDependencias;
        IDbConnection cnBD;
        /// <summary>
        /// Backs DatosAsignacionDependencias, the table callers read and the one the Seleccionar
        /// overloads taking a Secuencia or no key beyond NumVinculacion fill.
        /// </summary>
        AsignacionDependenciasDs dsAsignacionDependencias;
        /// <summary>
        /// Filled only by the overload taking a bool and read only for update and delete audit
        /// images, so those images never disturb what callers see in the public table.
        /// </summary>
        AsignacionDependenciasDs dsAsignacionDependenciasAuditoria;
        /// <summary>
        /// All three write commands share cnBD, and their parameters are created here once; the
        /// write methods only assign values before each run.
        /// </summary>
        public AsignacionDependenciasBD(Motor MotorBD)
          : base(MotorBD)
        {
            cnBD = MotorBD.CrearConnection();
            dsAsignacionDependencias = new AsignacionDependenciasDs();
            dsAsignacionDependenciasAuditoria = new AsignacionDependenciasDs();
            dcInsAsignacionDependencias = Motor.CrearCommand(cnBD);
            dcUpdAsignacionDependencias = Motor.CrearCommand(cnBD);
            dcDelAsignacionDependencias = Motor.CrearCommand(cnBD);
            // FECHAINI and FECHAFIN are declared as DbType.Date, so the object arguments passed by
            // callers go to the database typed as dates.
            dcInsAsignacionDependencias.CommandText = "INSERT INTO ASIGNACIONDEPENDENCIAS_TPP (NUMVINCULACION,SECUENCIA,FECHAINI,FECHAFIN,CODDEPENDENCIA,CODCARGOEMPRESA) VALUES (" + Motor.CrearParam(dcInsAsignacionDependencias, "NUMVINCULACION") + "," + Motor.CrearParam(dcInsAsignacionDependencias, "SECUENCIA") + "," + Motor.CrearParam(dcInsAsignacionDependencias, "FECHAINI", DbType.Date, 0) + "," + Motor.CrearParam(dcInsAsignacionDependencias, "FECHAFIN", DbType.Date, 0) + "," + Motor.CrearParam(dcInsAsignacionDependencias, "CODDEPENDENCIA") + "," + Motor.CrearParam(dcInsAsignacionDependencias, "CODCARGOEMPRESA") + ")";
            // The WHERE part uses NombreParam instead of CrearParam, so it names the
            // NUMVINCULACION and SECUENCIA parameters already created for SET and matches on the
            // same values the row is set to.
            dcUpdAsignacionDependencias.CommandText = "UPDATE ASIGNACIONDEPENDENCIAS_TPP  SET NUMVINCULACION= " + Motor.CrearParam(dcUpdAsignacionDependencias, "NUMVINCULACION") + ", SECUENCIA= " + Motor.CrearParam(dcUpdAsignacionDependencias, "SECUENCIA") + ", FECHAINI= " + Motor.CrearParam(dcUpdAsignacionDependencias, "FECHAINI", DbType.Date, 0) + ", FECHAFIN = " + Motor.CrearParam(dcUpdAsignacionDependencias, "FECHAFIN", DbType.Date, 0) + ", CODDEPENDENCIA = " + Motor.CrearParam(dcUpdAsignacionDependencias, "CODDEPENDENCIA") + ", CODCARGOEMPRESA = " + Motor.CrearParam(dcUpdAsignacionDependencias, "CODCARGOEMPRESA") + " WHERE NUMVINCULACION =" + Motor.NombreParam("NUMVINCULACION") + " AND SECUENCIA = " + Motor.NombreParam("SECUENCIA");
            dcDelAsignacionDependencias.CommandText = "DELETE FROM ASIGNACIONDEPENDENCIAS_TPP  WHERE NUMVINCULACION = " + Motor.CrearParam(dcDelAsignacionDependencias, "NUMVINCULACION") + " AND SECUENCIA = " + Motor.CrearParam(dcDelAsignacionDependencias, "SECUENCIA");
        }
        #region IDisposable
        /// <summary>
        /// With disposing true, the connection and the three commands are disposed before the base
        /// class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcInsAsignacionDependencias.Dispose();
                dcDelAsignacionDependencias.Dispose();
                dcUpdAsignacionDependencias.Dispose();
            };
            cnBD = null; dcDelAsignacionDependencias = null; dcUpdAsignacionDependencias = null;
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// After the insert the row is read back by its key, so the "I" audit entry carries the row
        /// as stored; that read also writes its own "S" entry.
        /// </summary>
        public void InsertarAsignacionDependencias(decimal NumVinculacion, decimal Secuencia, object FechaIni, object FechaFin, string CodDependencia, string CodCargoEmpresa)
        {
            Motor.ValorParam(dcInsAsignacionDependencias, "NUMVINCULACION", NumVinculacion);
            Motor.ValorParam(dcInsAsignacionDependencias, "SECUENCIA", Secuencia);
            Motor.ValorParam(dcInsAsignacionDependencias, "FECHAINI", FechaIni);
            Motor.ValorParam(dcInsAsignacionDependencias, "FECHAFIN", FechaFin);
            Motor.ValorParam(dcInsAsignacionDependencias, "CODDEPENDENCIA", CodDependencia);
            Motor.ValorParam(dcInsAsignacionDependencias, "CODCARGOEMPRESA", CodCargoEmpresa);
            Motor.EjecutarNoQuery(dcInsAsignacionDependencias);
            SeleccionarAsignacionDependencias(NumVinculacion, Secuencia);
            string jsonAntes = Motor.Auditoria.SerializarJson(DatosAsignacionDependencias);
            Motor.Auditoria.Pista("PP", "AsignacionDependencias", "I", jsonAntes);
        }
        /// <summary>
        /// The audit snapshot covers every row of the vinculación, not only the one being updated,
        /// so jsonAntes and jsonDespues hold all rows.
        /// </summary>
        public void ActualizarAsignacionDependencias(decimal NumVinculacion, decimal Secuencia, object FechaIni, object FechaFin, string CodDependencia, string CodCargoEmpresa)
        {
            Motor.ValorParam(dcUpdAsignacionDependencias, "NUMVINCULACION", NumVinculacion);
            Motor.ValorParam(dcUpdAsignacionDependencias, "SECUENCIA", Secuencia);
            Motor.ValorParam(dcUpdAsignacionDependencias, "FECHAINI", FechaIni);
            Motor.ValorParam(dcUpdAsignacionDependencias, "FECHAFIN", FechaFin);
            Motor.ValorParam(dcUpdAsignacionDependencias, "CODDEPENDENCIA", CodDependencia);
            Motor.ValorParam(dcUpdAsignacionDependencias, "CODCARGOEMPRESA", CodCargoEmpresa);
            // The before image has to be loaded before EjecutarNoQuery; moved after it, both
            // images would show the updated data.
            SeleccionarAsignacionDependencias(NumVinculacion, true);
            string jsonAntes = Motor.Auditoria.SerializarJson(DatosAsignacionDependenciasAuditoria);
            Motor.EjecutarNoQuery(dcUpdAsignacionDependencias);
            SeleccionarAsignacionDependencias(NumVinculacion, true);
            string jsonDespues = Motor.Auditoria.SerializarJson(DatosAsignacionDependenciasAuditoria);
            Motor.Auditoria.Pista("PP", "AsignacionDependencias", "U", jsonDespues, jsonAntes);
        }
        public void BorrarAsignacionDependencias(decimal NumVinculacion, decimal Secuencia)
        {
            // The permission check comes first, so a denied caller reaches neither the snapshot
            // nor the delete.
            Motor.Seguridad.Permiso("AsignacionDependencias", "D");
            Motor.ValorParam(dcDelAsignacionDependencias, "NUMVINCULACION", NumVinculacion);
            Motor.ValorParam(dcDelAsignacionDependencias, "SECUENCIA", Secuencia);
            SeleccionarAsignacionDependencias(NumVinculacion, true);
            string jsonAntes = Motor.Auditoria.SerializarJson(DatosAsignacionDependenciasAuditoria);
            Motor.EjecutarNoQuery(dcDelAsignacionDependencias);
            // A delete has no after image, so an empty string goes in its place and jsonAntes
            // holds the removed rows.
            Motor.Auditoria.Pista("PP", "AsignacionDependencias", "D", string.Empty, jsonAntes);
        }
        /// <summary>
        /// Each filter is added as an " AND ..." fragment, meant to follow an existing WHERE
        /// clause; a value of zero or less adds no filter for that column.
        /// </summary>
        public IDbCommand CargarFiltroAsignacionDependencias(decimal NumVinculacion, decimal Secuencia)
        {
            IDbCommand dcAsignacionDependencias;
            using (dcAsignacionDependencias = Motor.CrearCommand(cnBD))
            {
                if (NumVinculacion > Decimal.Zero)
                    dcAsignacionDependencias.CommandText += " AND NumVinculacion = " + Motor.CrearParam(dcAsignacionDependencias, "NumVinculacion", NumVinculacion);
                if (Secuencia > Decimal.Zero)
                    dcAsignacionDependencias.CommandText += " AND Secuencia = " + Motor.CrearParam(dcAsignacionDependencias, "Secuencia", Secuencia);
            }
            return dcAsignacionDependencias;
        }
        /// <summary>
        /// Loads the rows of a vinculación joined to their dependency and company post, and logs
        /// the result as an "S" audit entry.
        /// </summary>
        public void SeleccionarAsignacionDependencias(decimal NumVinculacion)
        {
            IDbCommand dcAsignacionDependencias;
            using (dcAsignacionDependencias = Motor.CrearCommand(cnBD))
            {
                // The DEPENDENCIA column is built from the parent's path returned by
                // DependenciaPath_FIEO, then "/", then the dependency's own name; Motor.Sql
                // supplies the owner prefix and the concatenation operator for the current
                // database engine.
                dcAsignacionDependencias.CommandText = "SELECT  ASD.NUMVINCULACION, ASD.SECUENCIA, ASD.FECHAINI, ASD.FECHAFIN, ASD.CODDEPENDENCIA,"
                + Motor.Sql.Owner()
                + "DependenciaPath_FIEO(D.CODPADRE) "
                + Motor.Sql.Concat()
                + " '/' "
                + Motor.Sql.Concat()
                + " D.DEPENDENCIA DEPENDENCIA, ASD.CODCARGOEMPRESA, CE.CARGOEMPRESA  FROM ASIGNACIONDEPENDENCIAS_TPP ASD INNER JOIN DEPENDENCIA_TEO D ON ASD.CODDEPENDENCIA = D.CODDEPENDENCIA INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = ASD.CODCARGOEMPRESA WHERE ASD.NUMVINCULACION = " + Motor.CrearParam(dcAsignacionDependencias, "NUMVINCULACION", NumVinculacion);
                Motor.CargarDatos(DatosAsignacionDependencias, dcAsignacionDependencias);
                string json = Motor.Auditoria.SerializarJson(DatosAsignacionDependencias);
                Motor.Auditoria.Pista("PP", "AsignacionDependencias", "S", json);
            }
        }
        /// <summary>
        /// Used by InsertarAsignacionDependencias to reload the new row; it loads the raw table
        /// columns with no joins.
        /// </summary>
        public void SeleccionarAsignacionDependencias(decimal NumVinculacion, decimal Secuencia)
        {
            IDbCommand dcAsignacionDependencias;
            using (dcAsignacionDependencias = Motor.CrearCommand(cnBD))
            {
                dcAsignacionDependencias.CommandText = "SELECT * FROM ASIGNACIONDEPENDENCIAS_TPP   WHERE NUMVINCULACION = " + Motor.CrearParam(dcAsignacionDependencias, "NUMVINCULACION", NumVinculacion) + " AND SECUENCIA = " + Motor.CrearParam(dcAsignacionDependencias, "SECUENCIA", Secuencia);
                Motor.CargarDatos(DatosAsignacionDependencias, dcAsignacionDependencias);
                string json = Motor.Auditoria.SerializarJson(DatosAsignacionDependencias);
                Motor.Auditoria.Pista("PP", "AsignacionDependencias", "S", json);
            }
        }
        /// <summary>
        /// Only the parameter's type picks this overload; its value is never read, and no audit
        /// entry is written here.
        /// </summary>
        public void SeleccionarAsignacionDependencias(decimal NumVinculacion, bool esAuditoriaConsulta)
        {
            IDbCommand dcAsignacionDependencias;
            using (dcAsignacionDependencias = Motor.CrearCommand(cnBD))
            {
                dcAsignacionDependencias.CommandText = "SELECT * FROM ASIGNACIONDEPENDENCIAS_TPP   WHERE NUMVINCULACION = " + Motor.CrearParam(dcAsignacionDependencias, "NUMVINCULACION", NumVinculacion);
                Motor.CargarDatos(DatosAsignacionDependenciasAuditoria, dcAsignacionDependencias);
            }
        }

        /// <summary>
        /// Halla la secuencia para registrar la siguiente asignación de dependencia de una vinculación
        /// </summary>
        public decimal CalculaSecuencia(decimal NumVinculacion)
        {
            IDbConnection cnCalcula = Motor.CrearConnection();
            IDbCommand dcCalcula = Motor.CrearCommand(cnCalcula);
            dcCalcula.CommandText = "SELECT MAX(SECUENCIA) FROM ASIGNACIONDEPENDENCIAS_TPP WHERE NumVinculacion="
              + Motor.CrearParam(dcCalcula, "NUMVINCULACION");
            Motor.ValorParam(dcCalcula, "NUMVINCULACION", NumVinculacion);
            // Decimal.Zero is passed to LeerEscalar as the default; if that default comes back the
            // result is 1, and with a current maximum of 4 it is 5.
            decimal Secuencia = (decimal)Motor.LeerEscalar(dcCalcula, Decimal.Zero) + 1;
            dcCalcula.Dispose();
            cnCalcula.Dispose();
            return Secuencia;
        }

        /// <summary>
        /// Valida si la vinculación tiene asignaciones de dependencia abiertas (sin fecha fin)
        /// </summary>
        public bool ValidarRegistrosAbiertos(decimal NumVinculacion)
        {
            IDbConnection cnExiste = Motor.CrearConnection();
            IDbCommand dcExiste = Motor.CrearCommand(cnExiste);
            dcExiste.CommandText = "SELECT COUNT(*) FROM ASIGNACIONDEPENDENCIAS_TPP WHERE NUMVINCULACION = "
                + Motor.CrearParam(dcExiste, "NUMVINCULACION") + " AND FECHAFIN IS NULL";
            Motor.ValorParam(dcExiste, "NUMVINCULACION", NumVinculacion);
            // COUNT(*) counts only rows whose FECHAFIN IS NULL, so one open assignment is enough
            // to return true.
            decimal Numero = (decimal)Motor.LeerEscalar(dcExiste, Decimal.Zero);
            dcExiste.Dispose();
            cnExiste.Dispose();
            return Numero > Decimal.Zero;
        }

        /// <summary>
        /// Gets the table named ASIGNACIONDEPENDENCIAS_TPP from dsAsignacionDependencias, so
        /// whatever the last Seleccionar call loaded is what callers get.
        /// </summary>
        public DataTable DatosAsignacionDependencias
        {
            get
            {
                return dsAsignacionDependencias.Tables["ASIGNACIONDEPENDENCIAS_TPP"];
            }
        }
        /// <summary>
        /// Private, and read only by the update and delete audit snapshots.
        /// </summary>
        DataTable DatosAsignacionDependenciasAuditoria
        {
            get
            {
                return dsAsignacionDependenciasAuditoria.Tables["ASIGNACIONDEPENDENCIAS_TPP"];
            }
        }
    }
}
