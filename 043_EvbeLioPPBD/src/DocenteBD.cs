/*
 * Reads and writes the teacher data of one vinculación in two ways. One uses a shared connection
 * and a typed DataSet, with SQL built from the COLUMNAS list; each of these calls checks a
 * permission first, and each write then logs an audit trail. The other uses an EF context for the
 * validation rules, the origin documents and a single-row teacher read. The constructor creates
 * the connection, the DataSet and the context, and Dispose releases all three, so an instance must
 * be disposed when done. Seleccionar or SeleccionarSimple fill the table that DataSource exposes.
 */
namespace EvbeLio.PP.BD
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using EVROLIN.HG.BD;
    using EvbeLio.PP.BD.Contexto;
    using EvbeLio.PP.Modelo;
    using Docente_MPP = FendaNo.Modelo.PE.PEParticular.Docente_MPP;
    using OrigenVincDocumento_MPP = FendaNo.Modelo.PE.PEParticular.OrigenVincDocumento_MPP;

    /// <summary>
    /// Datos del docente de una vinculación (Docente_TPP), sus reglas de validación del origen de vinculación (ReglasValidacionOV_TPP)
    /// y los documentos del origen de la vinculación (OrigenVincDocumento_TPP).
    /// </summary>
    public class DocenteBD : BaseBD
    {
        /// <summary>
        /// The same name is the permission object passed to Motor.Seguridad.Permiso and the entity
        /// name in the audit trail, so checks and logs share one key.
        /// </summary>
        private const string DOCENTE = "Docente";
        /// <summary>
        /// The select, the insert and the prefixed filter all share this column list. Insertar
        /// appends EsFallo and passes its parameters in exactly this order, so reordering or
        /// removing a name here changes all three statements.
        /// </summary>
        private const string COLUMNAS = "NumVinculacion,CesantiasPagadas,ConPasivo,RegimenPensiones,CodRegimenPension,CodRegimenCesantia,CodSituadoFiscal,CodRegimenCesantiasFG,CodNormaVinculacion,CodVinculacionTipo,ConPasivoFMG";
        /// <summary>
        /// A single connection is reused by every command of this instance; each command is
        /// disposed per call, but the connection lives until Dispose.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Its Docente_TPP table is what DataSource returns, and each SeleccionarSimple clears and
        /// refills it.
        /// </summary>
        private DocenteDs dsDocente;
        /// <summary>
        /// The EF context behind the rule, document and SeleccionarDocente queries.
        /// </summary>
        private PPContexto _contexto;

        public DocenteBD(Motor MotorBD) : base(MotorBD)
        {
            this.cnBD = Motor.CrearConnection();
            this.dsDocente = new DocenteDs();
            this._contexto = new PPContexto(Motor);
        }

        /// <summary>
        /// The three objects are disposed only when disposing is true. The fields are set to null
        /// in either case, before the base class runs its own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dsDocente.Dispose();
                this._contexto.Dispose();
            }
            this.cnBD = null;
            this.dsDocente = null;
            this._contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Empty until a select runs; afterwards it holds only the rows for the last NumVinculacion
        /// that was loaded.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsDocente.Tables["Docente_TPP"]; }
        }

        /// <summary>
        /// Both the Docente select permission and the permission on this vinculación are checked
        /// before any query runs.
        /// </summary>
        public void Seleccionar(decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso(DOCENTE, "S");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            SeleccionarSimple(NumVinculacion, false);
        }

        /// <summary>
        /// Runs no permission check, so callers must already hold the permissions. The table is
        /// cleared first, so a vinculación with no row leaves DataSource empty instead of keeping
        /// the previous result. EsFiltro is passed on to Motor.CargarDatos as is.
        /// </summary>
        public void SeleccionarSimple(decimal NumVinculacion, bool EsFiltro)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select " + COLUMNAS + " from Docente_TPP where NumVinculacion=" + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion);
                dsDocente.Docente_TPP.Clear();
                Motor.CargarDatos(dsDocente.Docente_TPP, dcSel, EsFiltro);
            }
        }

        /// <summary>
        /// This overload has no FG severance regime; it passes DBNull.Value so that condition is
        /// left out.
        /// </summary>
        public IDbCommand CargarFiltro(string Columnas, string Orden, object NumVinculacion, object CodRegimenPension, object CodRegimenCesantia, object CodEmpleado)
        {
            return CargarFiltro(Columnas, Orden, NumVinculacion, CodRegimenPension, CodRegimenCesantia, CodEmpleado, DBNull.Value);
        }

        /// <summary>
        /// Prefixes every column with the D alias, because Vinculacion_TPP in the join also has
        /// NumVinculacion; for example "NumVinculacion,CesantiasPagadas" becomes
        /// "D.NumVinculacion,D.CesantiasPagadas". Rows are ordered by D.NumVinculacion.
        /// </summary>
        public IDbCommand CargarFiltro(object NumVinculacion, object CodRegimenPension, object CodRegimenCesantia, object CodEmpleado, object CodRegimenCesantiasFG)
        {
            return CargarFiltro("D." + COLUMNAS.Replace(",", ",D."), "D.NumVinculacion", NumVinculacion, CodRegimenPension, CodRegimenCesantia, CodEmpleado, CodRegimenCesantiasFG);
        }

        /// <summary>
        /// Returns a command on the shared connection without running it; the caller owns it and
        /// must dispose it. An argument that is null or DBNull adds no condition, so passing all of
        /// them that way returns every teacher joined to its vinculación. CodEmpleado is also left
        /// out when its text is empty.
        /// </summary>
        public IDbCommand CargarFiltro(string Columnas, string Orden, object NumVinculacion, object CodRegimenPension, object CodRegimenCesantia, object CodEmpleado, object CodRegimenCesantiasFG)
        {
            Motor.Seguridad.Permiso(DOCENTE, "S");
            IDbCommand comando = Motor.CrearCommand(cnBD);
            // The join condition is always present, which is why each optional filter below can
            // start with " and ".
            comando.CommandText = "Select " + Columnas + " from Docente_TPP D, Vinculacion_TPP V where V.NumVinculacion=D.NumVinculacion";
            if (NumVinculacion != null && NumVinculacion != DBNull.Value)
                comando.CommandText += " and D.NumVinculacion=" + Motor.CrearParam(comando, "NumVinculacion", NumVinculacion);
            if (CodRegimenPension != null && CodRegimenPension != DBNull.Value)
                comando.CommandText += " and D.CodRegimenPension=" + Motor.CrearParam(comando, "CodRegimenPension", CodRegimenPension);
            if (CodRegimenCesantia != null && CodRegimenCesantia != DBNull.Value)
                comando.CommandText += " and D.CodRegimenCesantia=" + Motor.CrearParam(comando, "CodRegimenCesantia", CodRegimenCesantia);
            if (CodEmpleado != null && CodEmpleado != DBNull.Value && CodEmpleado.ToString() != string.Empty)
                comando.CommandText += " and V.CodEmpleado=" + Motor.CrearParam(comando, "CodEmpleado", CodEmpleado);
            if (CodRegimenCesantiasFG != null && CodRegimenCesantiasFG != DBNull.Value)
                comando.CommandText += " and D.CodRegimenCesantiasFG=" + Motor.CrearParam(comando, "CodRegimenCesantiasFG", CodRegimenCesantiasFG);
            // With no Orden the statement has no order by, so the database decides the row order.
            if (!string.IsNullOrEmpty(Orden))
                comando.CommandText += " order by " + Orden;
            return comando;
        }

        /// <summary>
        /// Every value except NumVinculacion is typed object, so callers can pass DBNull.Value for
        /// an empty column. The audit trail is written only after EjecutarNoQuery returns, so an
        /// insert that throws leaves no trail.
        /// </summary>
        public void Insertar(decimal NumVinculacion, object CesantiasPagadas, object ConPasivo, object RegimenPensiones, object CodRegimenPension, object CodRegimenCesantia, object CodSituadoFiscal, object CodRegimenCesantiasFG, object CodNormaVinculacion, object CodVinculacionTipo, object ConPasivoFMG, object EsFallo)
        {
            Motor.Seguridad.Permiso(DOCENTE, "I");
            using (IDbCommand dcIns = Motor.CrearCommand(cnBD))
            {
                dcIns.CommandText = "Insert into Docente_TPP(" + COLUMNAS + ",EsFallo) values(" + Motor.CrearParam(dcIns, "NumVinculacion", NumVinculacion) + "," + Motor.CrearParam(dcIns, "CesantiasPagadas", CesantiasPagadas) + "," + Motor.CrearParam(dcIns, "ConPasivo", ConPasivo) + "," + Motor.CrearParam(dcIns, "RegimenPensiones", RegimenPensiones) + "," + Motor.CrearParam(dcIns, "CodRegimenPension", CodRegimenPension) + "," + Motor.CrearParam(dcIns, "CodRegimenCesantia", CodRegimenCesantia) + "," + Motor.CrearParam(dcIns, "CodSituadoFiscal", CodSituadoFiscal) + "," + Motor.CrearParam(dcIns, "CodRegimenCesantiasFG", CodRegimenCesantiasFG) + "," + Motor.CrearParam(dcIns, "CodNormaVinculacion", CodNormaVinculacion) + "," + Motor.CrearParam(dcIns, "CodVinculacionTipo", CodVinculacionTipo) + "," + Motor.CrearParam(dcIns, "ConPasivoFMG", ConPasivoFMG) + "," + Motor.CrearParam(dcIns, "EsFallo", EsFallo) + ")";
                Motor.EjecutarNoQuery(dcIns);
            }
            Motor.Auditoria.Pista(NumVinculacion, "PP", DOCENTE, "I", string.Empty);
        }

        /// <summary>
        /// Overwrites every column, EsFallo included, for this NumVinculacion, so values that
        /// should not change must be passed in with their current content. The affected-row count
        /// is not read, so the trail is written even when no row matched.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, object CesantiasPagadas, object ConPasivo, object RegimenPensiones, object CodRegimenPension, object CodRegimenCesantia, object CodSituadoFiscal, object CodRegimenCesantiasFG, object CodNormaVinculacion, object CodVinculacionTipo, object ConPasivoFMG, object EsFallo)
        {
            Motor.Seguridad.Permiso(DOCENTE, "U");
            using (IDbCommand dcUpd = Motor.CrearCommand(cnBD))
            {
                dcUpd.CommandText = "Update Docente_TPP set CesantiasPagadas=" + Motor.CrearParam(dcUpd, "CesantiasPagadas", CesantiasPagadas) + ",ConPasivo=" + Motor.CrearParam(dcUpd, "ConPasivo", ConPasivo) + ",RegimenPensiones=" + Motor.CrearParam(dcUpd, "RegimenPensiones", RegimenPensiones) + ",CodRegimenPension=" + Motor.CrearParam(dcUpd, "CodRegimenPension", CodRegimenPension) + ",CodRegimenCesantia=" + Motor.CrearParam(dcUpd, "CodRegimenCesantia", CodRegimenCesantia) + ",CodSituadoFiscal=" + Motor.CrearParam(dcUpd, "CodSituadoFiscal", CodSituadoFiscal) + ",CodRegimenCesantiasFG=" + Motor.CrearParam(dcUpd, "CodRegimenCesantiasFG", CodRegimenCesantiasFG) + ",CodNormaVinculacion=" + Motor.CrearParam(dcUpd, "CodNormaVinculacion", CodNormaVinculacion) + ",CodVinculacionTipo=" + Motor.CrearParam(dcUpd, "CodVinculacionTipo", CodVinculacionTipo) + ",ConPasivoFMG=" + Motor.CrearParam(dcUpd, "ConPasivoFMG", ConPasivoFMG) + ",EsFallo=" + Motor.CrearParam(dcUpd, "EsFallo", EsFallo) + " where NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion", NumVinculacion);
                Motor.EjecutarNoQuery(dcUpd);
            }
            Motor.Auditoria.Pista(NumVinculacion, "PP", DOCENTE, "U", string.Empty);
        }

        /// <summary>
        /// As in Actualizar, the trail is written after the delete whether or not a row existed.
        /// </summary>
        public void Eliminar(decimal NumVinculacion)
        {
            Motor.Seguridad.Permiso(DOCENTE, "D");
            using (IDbCommand dcDel = Motor.CrearCommand(cnBD))
            {
                dcDel.CommandText = "Delete from Docente_TPP where NumVinculacion=" + Motor.CrearParam(dcDel, "NumVinculacion", NumVinculacion);
                Motor.EjecutarNoQuery(dcDel);
            }
            Motor.Auditoria.Pista(NumVinculacion, "PP", DOCENTE, "D", string.Empty);
        }

        /// <summary>Regla del origen de vinculación vigente en la fecha para la combinación dada; null si ninguna la admite</summary>
        public ReglasValidacionOV_MPP validarRegla(decimal CodNormaVinculacion, decimal CodVinculacionTipo, DateTime Fecha, decimal CodRegimenPension, decimal CodRegimenCesantiasFG, string ConPasivo, decimal CodSituadoFiscal)
        {
            // For each value, CrearParamEF is given parametros and its returned text goes into the
            // statement; parametros then becomes the argument array, so both stay in the same
            // order. Fecha is added twice, once for each bound of the range.
            var parametros = new List<object>();
            string consulta = "SELECT CODREGLASVALIDACIONOV FROM REGLASVALIDACIONOV_TPP WHERE CODNORMAVINCULACION = " + Motor.CrearParamEF(parametros, CodNormaVinculacion)
                + " AND CODVINCULACIONTIPO = " + Motor.CrearParamEF(parametros, CodVinculacionTipo)
                + " AND CODREGIMENPENSION = " + Motor.CrearParamEF(parametros, CodRegimenPension)
                + " AND CODREGIMENCESANTIASFG = " + Motor.CrearParamEF(parametros, CodRegimenCesantiasFG)
                + " AND CONPASIVO = " + Motor.CrearParamEF(parametros, ConPasivo)
                + " AND CODSITUADOFISCAL = " + Motor.CrearParamEF(parametros, CodSituadoFiscal)
                + " AND FECHAINI <= " + Motor.CrearParamEF(parametros, Fecha)
                + " AND (FECHAFIN IS NULL OR FECHAFIN >= " + Motor.CrearParamEF(parametros, Fecha) + ")";
            // Only CODREGLASVALIDACIONOV is selected, so the other properties of the result keep
            // their default values. With no order by, if several rules match, whichever row the
            // database returns first wins.
            return _contexto.Database.SqlQuery<ReglasValidacionOV_MPP>(consulta, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>Regla del origen de vinculación para la combinación dada, sin mirar la fecha; null si no existe</summary>
        public ReglasValidacionOV_MPP ValidarReglaOV(decimal CodNormaVinculacion, decimal CodVinculacionTipo, decimal CodRegimenPension, decimal CodRegimenCesantiasFG, string ConPasivo, decimal CodSituadoFiscal)
        {
            // Uses the same filter as validarRegla without the FECHAINI/FECHAFIN range, so a rule
            // outside its dates still matches.
            var parametros = new List<object>();
            string consulta = "SELECT CODREGLASVALIDACIONOV FROM REGLASVALIDACIONOV_TPP WHERE CODNORMAVINCULACION = " + Motor.CrearParamEF(parametros, CodNormaVinculacion)
                + " AND CODVINCULACIONTIPO = " + Motor.CrearParamEF(parametros, CodVinculacionTipo)
                + " AND CODREGIMENPENSION = " + Motor.CrearParamEF(parametros, CodRegimenPension)
                + " AND CODREGIMENCESANTIASFG = " + Motor.CrearParamEF(parametros, CodRegimenCesantiasFG)
                + " AND CONPASIVO = " + Motor.CrearParamEF(parametros, ConPasivo)
                + " AND CODSITUADOFISCAL = " + Motor.CrearParamEF(parametros, CodSituadoFiscal);
            return _contexto.Database.SqlQuery<ReglasValidacionOV_MPP>(consulta, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>Tipos de documento del origen de vinculación, cada uno con la ruta de lo cargado para la vinculación</summary>
        public List<OrigenVinculacionDocumento> CargarDocumentos(decimal NumVinculacion)
        {
            var parametros = new List<object>();
            // The condition on NumVinculacion sits in the ON clause, not in WHERE, which keeps
            // every document type in the result. For example, with three types and one file
            // loaded, three rows come back and two of them have a null Ruta.
            string consulta = "SELECT T.TIPODOCORIGENVINC TipoDocOrigenVinc, T.ESOBLIGATORIO EsObligatorio, O.RUTA Ruta FROM TIPODOCORIGENVINC_TPP T LEFT JOIN ORIGENVINCDOCUMENTO_TPP O ON O.CODTIPODOCORIGENVINC = T.CODTIPODOCORIGENVINC AND O.NUMVINCULACION = "
                + Motor.CrearParamEF(parametros, NumVinculacion) + " ORDER BY T.CODTIPODOCORIGENVINC";
            return _contexto.Database.SqlQuery<OrigenVinculacionDocumento>(consulta, parametros.ToArray()).ToList();
        }

        public void InsertarDocumento(OrigenVincDocumento_MPP Documento)
        {
            // The row is written immediately by SaveChanges; unlike Insertar, no permission is
            // checked and no audit trail is written.
            _contexto.OrigenVincDocumento_MPP.Add(Documento);
            _contexto.SaveChanges();
        }

        public OrigenVincDocumento_MPP SeleccionarDocumento(decimal NumVinculacion, decimal CodTipoDocumento)
        {
            // Returns null when the vinculación has no document of that type.
            return _contexto.OrigenVincDocumento_MPP.FirstOrDefault(x => x.NUMVINCULACION == NumVinculacion && x.CODTIPODOCORIGENVINC == CodTipoDocumento);
        }

        public List<OrigenVincDocumento_MPP> SeleccionarDocumentosOV(decimal NumVinculacion)
        {
            return _contexto.OrigenVincDocumento_MPP.Where(x => x.NUMVINCULACION == NumVinculacion).ToList();
        }

        public void EliminarDocumento(decimal NumVinculacion, decimal CodTipoDocumento)
        {
            // Removing a document that does not exist does nothing and throws nothing.
            var documento = SeleccionarDocumento(NumVinculacion, CodTipoDocumento);
            if (documento != null)
            {
                _contexto.OrigenVincDocumento_MPP.Remove(documento);
                _contexto.SaveChanges();
            }
        }

        public Docente_MPP SeleccionarDocente(decimal NumVinculacion)
        {
            var parametros = new List<object>();
            // Reads the teacher columns except EsFallo, in a different order from COLUMNAS;
            // SqlQuery maps result columns to properties by name, so the order does not matter.
            string consulta = "SELECT NUMVINCULACION, CESANTIASPAGADAS, CONPASIVO, REGIMENPENSIONES, CODREGIMENPENSION, CODREGIMENCESANTIA, CODSITUADOFISCAL, CODVINCULACIONTIPO, CODNORMAVINCULACION, CODREGIMENCESANTIASFG, CONPASIVOFMG FROM DOCENTE_TPP WHERE NUMVINCULACION = "
                + Motor.CrearParamEF(parametros, NumVinculacion);
            // Returns null when the vinculación has no teacher row; unlike Seleccionar, no
            // permission is checked.
            return _contexto.Database.SqlQuery<Docente_MPP>(consulta, parametros.ToArray()).FirstOrDefault();
        }
    }
}
