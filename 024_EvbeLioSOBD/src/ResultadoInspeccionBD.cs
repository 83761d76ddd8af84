using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Proporciona información sobre los resultados de una inspección.
    /// </summary>
    public class ResultadoInspeccionBD : EVROLIN.HG.BD.BaseBD
    {
        #region Constructores

        /// <summary>
        /// .Ctor
        /// </summary>
        /// <param name="motor">Motor de acceso a la base de datos</param>
        public ResultadoInspeccionBD(EVROLIN.HG.BD.Motor motor)
            : base(motor)
        {
            // Every command is created on the single connection cnBD. daFiltro and daResponsable
            // both wrap dcSelFiltro, so setting its text affects both adapters.
            this.dsResultadoInspeccion = new ResultadoInspeccionDs();
            this.dsResultadoInspeccionFlt = new ResultadoInspeccionFltDs();
            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcInsResponsable = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            this.dcSelFiltro = this.Motor.CrearCommand(this.cnBD);
            this.dcDel = this.Motor.CrearCommand(this.cnBD);
            this.dcDelResponsable = this.Motor.CrearCommand(this.cnBD);
            this.daDatos = this.Motor.CrearDataAdapter(dcSel);
            this.daFiltro = this.Motor.CrearDataAdapter(dcSelFiltro);
            this.daResponsable = this.Motor.CrearDataAdapter(dcSelFiltro);
        }

        #endregion

        #region Métodos públicos

        /// <summary>
        /// Realiza la selección del recurso.
        /// </summary>
        /// <param name="codResultadoInspeccion">Identificador único de la inspección</param>
        public void Seleccionar(decimal codResultadoInspeccion)
        {
            // The permission check comes first. The audit trail is written only after the data has
            // loaded, so a failed load leaves no trail.
            this.Motor.Seguridad.Permiso("ResultadoInspeccion", "S");
            this.dcSel.Parameters.Clear();
            this.dcSel.CommandText = "SELECT codresultadoinspeccion, codcentrotrabajo, codzona, fecharealizacion, codcuantificacionriesgo, condicionsubestandar, accionescorrectivas, fechalimite, observaciones, fechaseguimiento, fechacumplimiento, cumplimiento, motivonocumplimiento, accioncorrectivaejecutada FROM ResultadoInspeccion_TSO WHERE codresultadoinspeccion = " + this.Motor.CrearParam(this.dcSel, "CodResultadoInspeccion", codResultadoInspeccion);
            // Fills the table that DataSource returns. The name passed here must match the one
            // read by that property.
            this.Motor.CargarDatos(this.dsResultadoInspeccion, this.daDatos, "ResultadoInspeccion_TSO");
            string _DatosAuditoria = string.Format("CodResultadoInspeccion={0}", codResultadoInspeccion);
            this.Motor.Auditoria.Pista("SO", "ResultadoInspeccion", "S", _DatosAuditoria);

        }

        /// <summary>
        /// Carga un filtro de datos.
        /// </summary>
        /// <param name="codCentroTrabajo">Identificador del centro de trabajo</param>
        /// <param name="codZona">Identificador único de la zona</param>
        /// <param name="cumplimiento">Identifica si la inspección se encuentra cumplida.</param>
        /// <returns></returns>
        public IDbCommand CargarFiltro(object codCentroTrabajo, object codZona, object cumplimiento)
        {
            // Each criterion adds an " AND column = parameter" fragment and no WHERE. If all three
            // arguments are DBNull.Value, the text stays empty.
            this.Motor.Seguridad.Permiso("ResultadoInspeccion", "S");
            IDbCommand _dcFiltro;
            _dcFiltro = this.Motor.CrearCommand(this.cnBD);
            {
                // Only DBNull.Value skips a criterion. A C# null is not equal to it, so null still
                // adds a clause.
                if (codCentroTrabajo != System.DBNull.Value)
                    _dcFiltro.CommandText += " AND CODCENTROTRABAJO = " + this.Motor.CrearParam(_dcFiltro, "CodCentroTrabajo", codCentroTrabajo);
                if (codZona != System.DBNull.Value)
                    _dcFiltro.CommandText += " AND CODZONA = " + this.Motor.CrearParam(_dcFiltro, "CodZona", codZona);
                if (cumplimiento != System.DBNull.Value)
                    _dcFiltro.CommandText += " AND CUMPLIMIENTO = " + this.Motor.CrearParam(_dcFiltro, "Cumplimiento", cumplimiento);
            }
            return _dcFiltro;

        }

        /// <summary>
        /// Realiza la inserción del recurso.
        /// </summary>
        /// <param name="codResultadoInspeccion">Identificador único de la inspección</param>
        /// <param name="codCentroTrabajo">Identificador del centro de trabajo</param>
        /// <param name="codZona">Identificador único de la zona</param>
        /// <param name="fechaRealizacion">Fecha de realización de la inspección</param>
        /// <param name="codCuantificacionRiesgo">Identificador único de la cuantificación del riesgo</param>
        /// <param name="condicionSubEstandar">Condición sub estandar</param>
        /// <param name="accionesCorrectivas">Acciones correctivas</param>
        /// <param name="fechaLimite">Fecha límite de la inspección</param>
        /// <param name="observaciones">Observaciones</param>
        /// <param name="fechaSeguimiento">Fecha de seguimiento</param>
        /// <param name="fechaCumplimiento">Fecha de cumplimiento</param>
        /// <param name="cumplimiento">Identifica si la inspección se encuentra cumplida.</param>
        /// <param name="motivoNoCumplimiento">Motivo por el cuál no se cumplió la inspección</param>
        /// <param name="accionCorrectivaEjecutada">Acción correctiva ejecutada</param>
        /// <param name="responsablesInspeccion">Responsable de la inspección</param>
        /// <param name="responsablesAccion">Responsables de la acción</param>
        public void Insertar(decimal codResultadoInspeccion, decimal codCentroTrabajo, string codZona, DateTime fechaRealizacion, decimal codCuantificacionRiesgo, string condicionSubEstandar, string accionesCorrectivas, DateTime fechaLimite, object observaciones, DateTime fechaSeguimiento, DateTime fechaCumplimiento, string cumplimiento, object motivoNoCumplimiento, object accionCorrectivaEjecutada, List<decimal> responsablesInspeccion, List<decimal> responsablesAccion)
        {
            try
            {
                // The permission check runs after the transaction begins. A denial goes through
                // the catch and is rolled back like any other failure.
                this.Motor.BeginTransaction();
                this.Motor.Seguridad.Permiso("ResultadoInspeccion", "I");

                this.dcIns.Parameters.Clear();
                this.dcIns.CommandText = "INSERT INTO ResultadoInspeccion_TSO (codresultadoinspeccion, codcentrotrabajo, codzona, fecharealizacion, codcuantificacionriesgo, condicionsubestandar, accionescorrectivas, fechalimite, observaciones, fechaseguimiento, fechacumplimiento, cumplimiento, motivonocumplimiento, accioncorrectivaejecutada) VALUES (" + this.Motor.CrearParam(this.dcIns, "CodResultadoInspeccion", codResultadoInspeccion) + ", " + this.Motor.CrearParam(this.dcIns, "CodCentroTrabajo", codCentroTrabajo) + ", " + this.Motor.CrearParam(this.dcIns, "CodZona", codZona) + ", " + this.Motor.CrearParam(this.dcIns, "FechaRealizacion", fechaRealizacion) + ", " + this.Motor.CrearParam(this.dcIns, "CodCuantificacionRiesgo", codCuantificacionRiesgo) + ", " + this.Motor.CrearParam(this.dcIns, "CondicionSubEstandar", condicionSubEstandar) + ", " + this.Motor.CrearParam(this.dcIns, "AccionesCorrectivas", accionesCorrectivas) + ", " + this.Motor.CrearParam(this.dcIns, "FechaLimite", fechaLimite) + ", " + this.Motor.CrearParam(this.dcIns, "Observaciones", observaciones) + ", " + this.Motor.CrearParam(this.dcIns, "FechaSeguimiento", fechaSeguimiento) + ", " + this.Motor.CrearParam(this.dcIns, "FechaCumplimiento", fechaCumplimiento) + ", " + this.Motor.CrearParam(this.dcIns, "Cumplimiento", cumplimiento) + ", " + this.Motor.CrearParam(this.dcIns, "MotivoNoCumplimiento", motivoNoCumplimiento) + ", " + this.Motor.CrearParam(this.dcIns, "AccionCorrectivaEjecutada", accionCorrectivaEjecutada) + ")";
                // The result row is written before its responsables. Both writes and the audit
                // trail commit together or roll back together.
                this.Motor.EjecutarNoQuery(this.dcIns);

                string strResponsables = string.Empty;
                // The returned text becomes the {14} part of the audit string. A null list throws
                // inside this call and the transaction is rolled back.
                strResponsables = this.ActualizarResponsables(codResultadoInspeccion, responsablesInspeccion, responsablesAccion);

                // Example: "CodResultadoInspeccion=5 CodCentroTrabajo=2 ...
                // AccionCorrectivaEjecutada=x ResponsablesInspeccion=12,15 ResponsablesAccion=20".
                string _DatosAuditoria = string.Format("CodResultadoInspeccion={0} CodCentroTrabajo={1} CodZona={2} FechaRealizacion={3} CodCuantificacionRiesgo={4} CondicionSubEstandar={5} AccionesCorrectivas={6} FechaLimite={7} Observaciones={8} FechaSeguimiento={9} FechaCumplimiento={10} Cumplimiento={11} MotivoNoCumplimiento={12} AccionCorrectivaEjecutada={13} {14}", codResultadoInspeccion, codCentroTrabajo, codZona, fechaRealizacion, codCuantificacionRiesgo, condicionSubEstandar, accionesCorrectivas, fechaLimite, observaciones, fechaSeguimiento, fechaCumplimiento, cumplimiento, motivoNoCumplimiento, accionCorrectivaEjecutada, strResponsables);
                // The audit trail is written before the commit, so an exception here also undoes
                // the insert.
                this.Motor.Auditoria.Pista("SO", "ResultadoInspeccion", "I", _DatosAuditoria);
                this.Motor.CommitTransaction();
            }
            catch
            {
                // The rollback runs only while a transaction is still active. The bare throw
                // rethrows the original exception with its stack trace.
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Realiza la actualización del recurso.
        /// </summary>
        /// <param name="codResultadoInspeccion">Identificador único de la inspección</param>
        /// <param name="codCentroTrabajo">Identificador del centro de trabajo</param>
        /// <param name="codZona">Identificador único de la zona</param>
        /// <param name="fechaRealizacion">Fecha de realización de la inspección</param>
        /// <param name="codCuantificacionRiesgo">Identificador único de la cuantificación del riesgo</param>
        /// <param name="condicionSubEstandar">Condición sub estandar</param>
        /// <param name="accionesCorrectivas">Acciones correctivas</param>
        /// <param name="fechaLimite">Fecha límite de la inspección</param>
        /// <param name="observaciones">Observaciones</param>
        /// <param name="fechaSeguimiento">Fecha de seguimiento</param>
        /// <param name="fechaCumplimiento">Fecha de cumplimiento</param>
        /// <param name="cumplimiento">Identifica si la inspección se encuentra cumplida.</param>
        /// <param name="motivoNoCumplimiento">Motivo por el cuál no se cumplió la inspección</param>
        /// <param name="accionCorrectivaEjecutada">Acción correctiva ejecutada</param>
        /// <param name="responsablesInspeccion">Responsable de la inspección</param>
        /// <param name="responsablesAccion">Responsables de la acción</param>
        public void Actualizar(decimal codResultadoInspeccion, decimal codCentroTrabajo, string codZona, DateTime fechaRealizacion, decimal codCuantificacionRiesgo, string condicionSubEstandar, string accionesCorrectivas, DateTime fechaLimite, object observaciones, DateTime fechaSeguimiento, DateTime fechaCumplimiento, string cumplimiento, object motivoNoCumplimiento, object accionCorrectivaEjecutada, List<decimal> responsablesInspeccion, List<decimal> responsablesAccion)
        {
            try
            {
                this.Motor.BeginTransaction();
                // As in Insertar, the permission check is inside the transaction.
                this.Motor.Seguridad.Permiso("ResultadoInspeccion", "U");

                // The key column is written back with its own value. The WHERE names the
                // CodResultadoInspeccion parameter already created for the SET list instead of
                // creating it again.
                this.dcUpd.Parameters.Clear();
                this.dcUpd.CommandText = "UPDATE ResultadoInspeccion_TSO SET codresultadoinspeccion = " + this.Motor.CrearParam(this.dcUpd, "CodResultadoInspeccion", codResultadoInspeccion) + ",  codcentrotrabajo = " + this.Motor.CrearParam(this.dcUpd, "CodCentroTrabajo", codCentroTrabajo) + ",  codzona = " + this.Motor.CrearParam(this.dcUpd, "CodZona", codZona) + ",  fecharealizacion = " + this.Motor.CrearParam(this.dcUpd, "FechaRealizacion", fechaRealizacion) + ",  codcuantificacionriesgo = " + this.Motor.CrearParam(this.dcUpd, "CodCuantificacionRiesgo", codCuantificacionRiesgo) + ",  condicionsubestandar = " + this.Motor.CrearParam(this.dcUpd, "CondicionSubEstandar", condicionSubEstandar) + ",  accionescorrectivas = " + this.Motor.CrearParam(this.dcUpd, "AccionesCorrectivas", accionesCorrectivas) + ",  fechalimite = " + this.Motor.CrearParam(this.dcUpd, "FechaLimite", fechaLimite) + ",  observaciones = " + this.Motor.CrearParam(this.dcUpd, "Observaciones", observaciones) + ",  fechaseguimiento = " + this.Motor.CrearParam(this.dcUpd, "FechaSeguimiento", fechaSeguimiento) + ",  fechacumplimiento = " + this.Motor.CrearParam(this.dcUpd, "FechaCumplimiento", fechaCumplimiento) + ",  cumplimiento = " + this.Motor.CrearParam(this.dcUpd, "Cumplimiento", cumplimiento) + ",  motivonocumplimiento = " + this.Motor.CrearParam(this.dcUpd, "MotivoNoCumplimiento", motivoNoCumplimiento) + ",  accioncorrectivaejecutada = " + this.Motor.CrearParam(this.dcUpd, "AccionCorrectivaEjecutada", accionCorrectivaEjecutada) + " WHERE codresultadoinspeccion = " + this.Motor.NombreParam("CodResultadoInspeccion");

                this.Motor.EjecutarNoQuery(this.dcUpd);

                string strResponsables = string.Empty;
                // The responsables are fully replaced, not merged. The call runs inside this
                // method's transaction.
                strResponsables = this.ActualizarResponsables(codResultadoInspeccion, responsablesInspeccion, responsablesAccion);

                string _DatosAuditoria = string.Format("CodResultadoInspeccion={0} CodCentroTrabajo={1} CodZona={2} FechaRealizacion={3} CodCuantificacionRiesgo={4} CondicionSubEstandar={5} AccionesCorrectivas={6} FechaLimite={7} Observaciones={8} FechaSeguimiento={9} FechaCumplimiento={10} Cumplimiento={11} MotivoNoCumplimiento={12} AccionCorrectivaEjecutada={13} {14}", codResultadoInspeccion, codCentroTrabajo, codZona, fechaRealizacion, codCuantificacionRiesgo, condicionSubEstandar, accionesCorrectivas, fechaLimite, observaciones, fechaSeguimiento, fechaCumplimiento, cumplimiento, motivoNoCumplimiento, accionCorrectivaEjecutada, strResponsables);
                this.Motor.Auditoria.Pista("SO", "ResultadoInspeccion", "U", _DatosAuditoria);
                this.Motor.CommitTransaction();
            }
            catch
            {
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Realiza la actualización de los responsables de la inspección.
        /// </summary>
        /// <param name="codResultadoInspeccion">Código de resultado de la inspección</param>
        /// <param name="responsablesInspeccion">Responsables de la inspección</param>
        /// <param name="responsablesAccion">Responsables de la acción</param>
        /// <returns>Retorna la información de los responsables de la inspección</returns>
        public string ActualizarResponsables(decimal codResultadoInspeccion, List<decimal> responsablesInspeccion, List<decimal> responsablesAccion)
        {
            // Replace-all semantics: every existing responsable of the result is deleted, then
            // both lists are inserted again. Only callers that have begun a transaction make this
            // atomic.
            this.dcDelResponsable.Parameters.Clear();
            this.dcDelResponsable.CommandText = "DELETE FROM InspeccionResponsable_TSO WHERE codresultadoinspeccion = " + this.Motor.CrearParam(this.dcDelResponsable, "CodResultadoInspeccion", codResultadoInspeccion);
            this.Motor.EjecutarNoQuery(this.dcDelResponsable);

            //Insertando los responsables de la inspección
            this.dcInsResponsable.Parameters.Clear();
            this.dcInsResponsable.CommandText = "INSERT INTO InspeccionResponsable_TSO (codresultadoinspeccion, codempleado, responsabilidad) VALUES (" + this.Motor.CrearParam(this.dcInsResponsable, "CodResultadoInspeccion") + ", " + this.Motor.CrearParam(this.dcInsResponsable, "CodEmpleado") + ", " + this.Motor.CrearParam(this.dcInsResponsable, "Responsabilidad") + ")";
            string _ResponsablesAuditoria = string.Empty;
            // A null list throws NullReferenceException here. An empty list inserts nothing and
            // adds nothing to the audit text.
            if (responsablesInspeccion.Count > 0)
            {
                _ResponsablesAuditoria += "ResponsablesInspeccion=";
                foreach (decimal _CodEmpleado in responsablesInspeccion)
                {
                    this.Motor.ValorParam(this.dcInsResponsable, "CodResultadoInspeccion", codResultadoInspeccion);
                    this.Motor.ValorParam(this.dcInsResponsable, "CodEmpleado", _CodEmpleado);
                    // "I" marks an inspection responsable and "AC" marks an action responsable. An
                    // employee listed in both lists gets one row of each kind.
                    this.Motor.ValorParam(this.dcInsResponsable, "Responsabilidad", "I");
                    // A code repeated within one list is inserted once per occurrence.
                    this.Motor.EjecutarNoQuery(this.dcInsResponsable);
                    _ResponsablesAuditoria += _CodEmpleado.ToString() + ",";
                }

                // Drops the trailing separator, for example "ResponsablesInspeccion=12,15,"
                // becomes "ResponsablesInspeccion=12,15".
                _ResponsablesAuditoria = _ResponsablesAuditoria.TrimEnd(',');
            }

            if (responsablesAccion.Count > 0)
            {
                // The leading space separates this part from the inspection part. With an empty
                // inspection list, the result starts with this space.
                _ResponsablesAuditoria += " ResponsablesAccion=";
                foreach (decimal _CodEmpleado in responsablesAccion)
                {
                    this.Motor.ValorParam(this.dcInsResponsable, "CodResultadoInspeccion", codResultadoInspeccion);
                    this.Motor.ValorParam(this.dcInsResponsable, "CodEmpleado", _CodEmpleado);
                    this.Motor.ValorParam(this.dcInsResponsable, "Responsabilidad", "AC");
                    this.Motor.EjecutarNoQuery(this.dcInsResponsable);
                    _ResponsablesAuditoria += _CodEmpleado.ToString() + ",";
                }
                _ResponsablesAuditoria = _ResponsablesAuditoria.TrimEnd(',');
            }

            return _ResponsablesAuditoria;
        }

        /// <summary>
        /// Realiza la eliminación del recurso.
        /// </summary>
        /// <param name="codResultadoInspeccion">Identificador único de la inspección</param>
        public void Eliminar(decimal codResultadoInspeccion)
        {
            try
            {
                // A transaction is begun here only when the caller has none active, and it is
                // committed here only in that case.
                bool _TransaccionPropia = !this.Motor.TransaccionActiva;
                if (_TransaccionPropia)
                    this.Motor.BeginTransaction();
                this.Motor.Seguridad.Permiso("ResultadoInspeccion", "D");
                //Eliminar los responsables de la inspección
                this.dcDelResponsable.Parameters.Clear();
                this.dcDelResponsable.CommandText = "DELETE FROM InspeccionResponsable_TSO WHERE codresultadoinspeccion = " + this.Motor.CrearParam(this.dcDelResponsable, "CodResultadoInspeccion", codResultadoInspeccion);
                // Responsable rows are deleted before the result row so none is left referring to
                // a deleted result.
                this.Motor.EjecutarNoQuery(this.dcDelResponsable);

                //Eliminar el resultado de la inspección
                this.dcDel.Parameters.Clear();
                this.dcDel.CommandText = "DELETE FROM ResultadoInspeccion_TSO WHERE codresultadoinspeccion = " + this.Motor.CrearParam(this.dcDel, "CodResultadoInspeccion", codResultadoInspeccion);
                this.Motor.EjecutarNoQuery(this.dcDel);

                string _DatosAuditoria = string.Format("CodResultadoInspeccion={0}", codResultadoInspeccion);
                this.Motor.Auditoria.Pista("SO", "ResultadoInspeccion", "D", _DatosAuditoria);
                if (_TransaccionPropia)
                    this.Motor.CommitTransaction();
            }
            catch
            {
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Obtiene el valor de cualquier columna dela tabla de la cuantificación del riesgo
        /// </summary>
        /// <param name="codCuantificacionRiesgo">Identificador único de la cuantificación del riesgo</param>
        /// <param name="columna">Uan columna de la tabla</param>
        /// <returns>Retorna el valor de la columna en la tabla</returns>
        public object ObtenerCuantificacionRiesgoColumna(decimal codCuantificacionRiesgo, string columna)
        {
            // The column name is concatenated into the SQL, so it must be a plain identifier.
            // "fechalimite" passes, while "a;b", "[x]" and "" throw ArgumentException, as does
            // null.
            if (columna == null || !Regex.IsMatch(columna, "^[A-Za-z_][A-Za-z0-9_]*$"))
                throw new ArgumentException("Nombre de columna no válido.", "columna");
            string _Strsql = "SELECT " + columna + " FROM CuantificacionRiesgo_TSO WHERE codcuantificacionriesgo = " + codCuantificacionRiesgo.ToString();
            return this.Motor.LeerEscalar(_Strsql, string.Empty);
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Obtiene la tabla de datos
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                // Holds the row loaded by Seleccionar.
                return this.dsResultadoInspeccion.Tables["ResultadoInspeccion_TSO"];
            }
        }

        /// <summary>
        /// Obtiene la consulta que realiza la búsqueda de la inspección.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                // Table read from the filter dataset by the name "Filtro".
                return dsResultadoInspeccionFlt.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Obtiene los responsables de la inspección
        /// </summary>
        public DataTable DataSourceResponsables
        {
            get
            {
                // Responsables table read from the same filter dataset as DataSourceFiltro.
                return dsResultadoInspeccionFlt.Tables["InspeccionResponsable_TSO"];
            }
        }

        #endregion

        #region Sobrecargas

        protected override void Dispose(bool disposing)
        {
            // The datasets, connection and commands are disposed only on the disposing path.
            if (disposing)
            {
                this.dsResultadoInspeccion.Dispose();
                this.dsResultadoInspeccionFlt.Dispose();
                this.cnBD.Dispose();
                this.dcIns.Dispose();
                this.dcInsResponsable.Dispose();
                this.dcUpd.Dispose();
                this.dcSel.Dispose();
                this.dcSelFiltro.Dispose();
                this.dcDel.Dispose();
                this.dcDelResponsable.Dispose();
            }
            // The fields are cleared on both paths, so any use after disposal fails with
            // NullReferenceException.
            this.dsResultadoInspeccion = null;
            this.dsResultadoInspeccionFlt = null;
            this.cnBD = null;
            this.dcIns = null;
            this.dcInsResponsable = null;
            this.dcUpd = null;
            this.dcSel = null;
            this.dcSelFiltro = null;
            this.dcDel = null;
            this.dcDelResponsable = null;
            // The base class is disposed last, after this class has released its own members.
            base.Dispose(disposing);
        }

        #endregion


        #region Campos Privados

        private ResultadoInspeccionDs dsResultadoInspeccion;
        private ResultadoInspeccionFltDs dsResultadoInspeccionFlt;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcInsResponsable;
        private IDbCommand dcUpd;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        private IDbCommand dcDel;
        private IDbCommand dcDelResponsable;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daResponsable;

        #endregion
    }
}
