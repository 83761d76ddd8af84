/*
 * Reads, inserts, updates, soft-deletes and audits rows of CargoDepOcurrencia_TEO, plus its
 * history table, counts and reservation data, all through the Motor helper passed to the
 * constructor. Three reusable commands share one connection: dcSel for reads, which the data
 * adapter also wraps; dcUpd for updates; and dcIns for inserts. Each method clears its command's
 * parameters and rebuilds the SQL before running it. Most writes check a permission keyed as
 * "Entidad-codPlantaViabilizadaTipo", snapshot the row with the non-auditing Seleccionar overload,
 * execute, snapshot again and write an audit trail. Several methods return SQL fragments starting
 * with " AND" for callers to append to their own WHERE clauses.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Clase para la administración de los datos de CargoDepOcurrencia
    /// </summary>
    public class CargoDepOcurrenciaBD : BaseBD
    {
        #region Variables

        /// <summary>
        /// Holds the CargoDepOcurrencia_TEO and Filtro tables; each load replaces what DataSource
        /// and DataSourceFiltro return, and the audits serialize DataSource as it stands at that
        /// moment.
        /// </summary>
        private CargoDepOcurrenciaDs dsCargoDepOcurrencia;
        private IDbConnection cnBD;
        /// <summary>
        /// Shared by Insertar and InsertarHistoria; each one clears its parameters before
        /// rebuilding the text.
        /// </summary>
        private IDbCommand dcIns;
        /// <summary>
        /// Shared by every UPDATE method, so a method must finish building and running its
        /// statement before another method reuses it.
        /// </summary>
        private IDbCommand dcUpd;
        /// <summary>
        /// Shared by the loading methods and by the scalar reads ObtenerCodPlantaViabilizadaTipo,
        /// ObtenerConsecutivoHistoria and the titular/cubrimiento lookups, so any of them
        /// overwrites the text left by another.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Built on dcSel, so CargarDatos runs whatever SQL and parameters dcSel holds when it is
        /// called.
        /// </summary>
        private IDbDataAdapter daDatos;

        /// <summary>
        /// Constructor
        /// </summary>
        public CargoDepOcurrenciaBD(Motor motor)
            : base(motor) 
        {
            dsCargoDepOcurrencia = new CargoDepOcurrenciaDs();
            
            // All three commands are created on this single connection.
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        #endregion

        /// <summary>
        /// Selecciona un registro
        /// </summary>
        public void Seleccionar(decimal codOcurrencia)
        {
            // The permission is checked against the type already stored for this occurrence, not
            // against a value from the caller.
            decimal codPlantaViabilizadaTipo = ObtenerCodPlantaViabilizadaTipo(codOcurrencia);
            Motor.Seguridad.Permiso(string.Format("{0}-{1}", Motor.Certificado.Entidad, codPlantaViabilizadaTipo), "U");

            // ObtenerCodPlantaViabilizadaTipo has just used dcSel, so its parameter must be
            // cleared before the same command is rebuilt.
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT " +
                        "codocurrencia, coddependencia, codcargoempresa, consecutivo, codplantaviabilizadatipo, codturno, codniveldicta, perfil, codproyecto, grado, codfuncion, esreserva, " +
                        "codempleadoreserva, fechareserva, eseliminada " +
                    "FROM CargoDepOcurrencia_TEO " +
                    "WHERE " +
                        "codocurrencia = " + Motor.CrearParam(dcSel, "CodOcurrencia", codOcurrencia);
            Motor.CargarDatos(dsCargoDepOcurrencia, daDatos, "CargoDepOcurrencia_TEO");

            // Serializes the freshly loaded table so the "S" trail records exactly what was read.
            string datos = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("EO", "CargoDepOcurrencia", "S", datos);
            
        }

        /// <summary>
        /// Selecciona un registro sin validar permisos ni auditar, salvo con transacción activa en Firebird
        /// </summary>
        public void Seleccionar(decimal codOcurrencia, bool auditoriaConsulta)
        {
            // This equals "not (Firebird and transaction active)": with any other provider, or
            // with Firebird outside a transaction, the row is reloaded. Otherwise nothing runs and
            // DataSource keeps the previous contents. The bool argument only selects this overload
            // and is not read.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.Firebird ||
                (Motor.Certificado.ProveedorBD == EnumProveedorBD.Firebird && !Motor.TransaccionActiva))
            {
                dcSel.Parameters.Clear();
                dcSel.CommandText = "SELECT " +
                            "codocurrencia, coddependencia, codcargoempresa, consecutivo, codplantaviabilizadatipo, codturno, codniveldicta, perfil, codproyecto, grado, codfuncion, esreserva, " +
                            "codempleadoreserva, fechareserva, eseliminada " +
                        "FROM CargoDepOcurrencia_TEO " +
                        "WHERE " +
                            "codocurrencia = " + Motor.CrearParam(dcSel, "CodOcurrencia", codOcurrencia);
                Motor.CargarDatos(dsCargoDepOcurrencia, daDatos, "CargoDepOcurrencia_TEO");
            }
        }

        /// <summary>
        /// Selecciona el detalle
        /// </summary>
        public void SeleccionarSimple(decimal codOcurrencia)
        {
            // Loads the same columns as Seleccionar but checks no permission and writes no audit,
            // whatever the provider or transaction state.
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codocurrencia, coddependencia, codcargoempresa, consecutivo, codplantaviabilizadatipo, codturno, codniveldicta, perfil, " +
                    "codproyecto, grado, codfuncion, esreserva, codempleadoreserva, fechareserva, eseliminada " +
                "FROM CargoDepOcurrencia_TEO " +
                "WHERE codocurrencia = " + Motor.CrearParam(dcSel, "CodOcurrencia", codOcurrencia);
            Motor.CargarDatos(dsCargoDepOcurrencia, daDatos, "CargoDepOcurrencia_TEO");
        }

        /// <summary>
        /// Selecciona los datos del filtro de ocurrencias
        /// </summary>
        public void CargarFiltro(string codDependencia, string codCargoEmpresa, decimal consecutivo, bool cargarEliminadas)
        {
            dcSel.Parameters.Clear();
            // The join keeps only occurrences whose type exists in PlantaViabilizadaTipo_TH and
            // brings that type's description alongside code and grade.
            dcSel.CommandText = "SELECT cdo.codocurrencia, cdo.grado, pvt.plantaviabilizadatipo " +
                "FROM CargoDepOcurrencia_TEO cdo " +
                " INNER JOIN PlantaViabilizadaTipo_TH pvt ON pvt.codplantaviabilizadatipo = cdo.codplantaviabilizadatipo " +
                "WHERE cdo.coddependencia = " + Motor.CrearParam(dcSel, "CodDependencia", codDependencia) +
                " AND cdo.codcargoempresa = " + Motor.CrearParam(dcSel, "CodCargoEmpresa", codCargoEmpresa) +
                " AND cdo.consecutivo = " + Motor.CrearParam(dcSel, "Consecutivo", consecutivo);
            // When cargarEliminadas is false, soft-deleted rows (eseliminada = 1, set by Eliminar)
            // are left out.
            if (!cargarEliminadas)
                dcSel.CommandText += " AND cdo.eseliminada = 0";
            // Fills the separate "Filtro" table, so DataSource is left untouched.
            Motor.CargarDatos(dsCargoDepOcurrencia, daDatos, "Filtro", true);
        }

        /// <summary>
        /// Returns a new command whose text is a fragment to append to another WHERE clause, with
        /// its parameters already attached; the caller owns and must dispose it. Example:
        /// codOcurrencia "15" and an empty codEmpleado give " AND CODOCURRENCIA &gt; 0  AND
        /// CODOCURRENCIA = &lt;param&gt;".
        /// </summary>
        public IDbCommand CargarFiltroHistoria(string codOcurrencia, string codEmpleado)
        {
            IDbCommand filtros = Motor.CrearCommand(cnBD);
            {
                // Starting with an always-present condition means the fragment is never empty and
                // every later piece can begin with " AND".
                filtros.CommandText = " AND CODOCURRENCIA > 0 ";
                if (!string.IsNullOrWhiteSpace(codOcurrencia))
                    filtros.CommandText += " AND CODOCURRENCIA = " + Motor.CrearParam(filtros, "CODOCURRENCIA", codOcurrencia);
                // The subquery keeps occurrences with a history row linked through VINCULACION_TPP
                // to this employee; its unqualified CODOCURRENCIA compares against the outer
                // query's row.
                if(!string.IsNullOrWhiteSpace(codEmpleado))
                    filtros.CommandText += " AND CODOCURRENCIA in(" +
                    "SELECT OH.CODOCURRENCIA FROM OCURRENCIAHISTORIA_TEO OH" +
                    "\nINNER JOIN VINCULACION_TPP V ON OH.NUMVINCULACION = V.NUMVINCULACION" +
                    "\nWHERE CODOCURRENCIA = OH.CODOCURRENCIA" +
                    "\nAND V.CODEMPLEADO = " + Motor.CrearParam(filtros, "CODEMPLEADO", codEmpleado) + " )";

                return filtros;
            }
        }

        /// <summary>
        /// Gets a condition only when codOcurrencia is not DBNull; otherwise the command is
        /// returned with no text added. The value is passed on as its string form.
        /// </summary>
        public IDbCommand CargarFiltroReservarOcurrencia(object codOcurrencia)
        {
            IDbCommand filtros = Motor.CrearCommand(cnBD);
            {
                if (codOcurrencia != DBNull.Value)
                    filtros.CommandText += " AND CODOCURRENCIA = " + Motor.CrearParam(filtros, "CODOCURRENCIA", codOcurrencia.ToString());

                return filtros;
            }
        }

        /// <summary>
        /// Blank or whitespace codOcurrencia leaves the command text unset, so the caller adds no
        /// filter.
        /// </summary>
        public IDbCommand CargarHistorial(string CodOcurrencia)
        {
            IDbCommand filtro = Motor.CrearCommand(cnBD);
            {
                if (!string.IsNullOrWhiteSpace(CodOcurrencia))
                    filtro.CommandText = " AND CODOCURRENCIA = " + Motor.CrearParam(filtro, "CODOCURRENCIA", CodOcurrencia);

                return filtro;
            }
        }

        /// <summary>
        /// Inserta un registro
        /// </summary>
        public void Insertar(decimal codOcurrencia, string codDependencia, string codCargoEmpresa, decimal consecutivo, decimal codPlantaViabilizadaTipo, 
            object codTurno, object codNivelDicta, object perfil, object codProyecto, object grado, object codFuncion, string esReserva, object codEmpleadoReserva, object fechaReserva)
        {
            // No row exists yet, so the permission is checked against the type being inserted.
            Motor.Seguridad.Permiso(string.Format("{0}-{1}", Motor.Certificado.Entidad, codPlantaViabilizadaTipo), "U");

            dcIns.Parameters.Clear();
            // eseliminada is always written as 0, so a new occurrence is never created already
            // deleted.
            dcIns.CommandText = "INSERT INTO CargoDepOcurrencia_TEO (" +
                        "codocurrencia, coddependencia, codcargoempresa, consecutivo, codplantaviabilizadatipo, codturno, codniveldicta, perfil, codproyecto, grado, codfuncion, " +
                        "esreserva, codempleadoreserva, fechareserva, eseliminada" +
                    ") " +
                    "VALUES (" +
                        Motor.CrearParam(dcIns, "CodOcurrencia", codOcurrencia) + ", " +
                        Motor.CrearParam(dcIns, "CodDependencia", codDependencia) + ", " +
                        Motor.CrearParam(dcIns, "CodCargoEmpresa", codCargoEmpresa) + ", " +
                        Motor.CrearParam(dcIns, "Consecutivo", consecutivo) + ", " +
                        Motor.CrearParam(dcIns, "CodPlantaViabilizadaTipo", codPlantaViabilizadaTipo) + "," +
                        Motor.CrearParam(dcIns, "CodTurno", codTurno) + "," +
                        Motor.CrearParam(dcIns, "CodNivelDicta", codNivelDicta) + "," +
                        Motor.CrearParam(dcIns, "Perfil", perfil) + "," +
                        Motor.CrearParam(dcIns, "CodProyecto", codProyecto) + "," +
                        Motor.CrearParam(dcIns, "Grado", grado) + "," +
                        Motor.CrearParam(dcIns, "CodFuncion", codFuncion) + "," +
                        Motor.CrearParam(dcIns, "EsReserva", esReserva) + "," +
                        Motor.CrearParam(dcIns, "CodEmpleadoReserva", codEmpleadoReserva) + "," +
                        Motor.CrearParam(dcIns, "FechaReserva", fechaReserva) + "," +
                        Motor.CrearParam(dcIns, "EsEliminada", 0) +
                        ")";

               Motor.EjecutarNoQuery(dcIns);

            // Reloads through the non-auditing overload so only the "I" trail is written, carrying
            // the row as stored rather than the arguments.
            Seleccionar(codOcurrencia, true);
            string datos = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("EO", "CargoDepOcurrencia", "I", datos);
        }

        /// <summary>
        /// Writes one history row with a caller-supplied consecutivo; ObtenerConsecutivoHistoria
        /// reads the current MAX of that column. Neither a permission check nor an audit is done
        /// here.
        /// </summary>
        public void InsertarHistoria(decimal codOcurrencia, decimal consecutivo, string accion, decimal codMotivoCambioOcurrencia, object observaciones, DateTime fecha, string usuario, object valor, object valorAnterior)
        {
            dcIns.Parameters.Clear();
            dcIns.CommandText = "INSERT INTO CargoDepOcurrenciaHistoria_TEO (" +
                        "codocurrencia, consecutivo, accion, codmotivocambioocurrencia, observaciones, fecha, usuario, valor, valoranterior" +
                    ") VALUES (" +
                        Motor.CrearParam(dcIns, "CodOcurrencia", codOcurrencia) + ", " +
                        Motor.CrearParam(dcIns, "Consecutivo", consecutivo) + ", " +
                        Motor.CrearParam(dcIns, "Accion", accion) + ", " +
                        Motor.CrearParam(dcIns, "CodMotivoCambioOcurrencia", codMotivoCambioOcurrencia) + "," +
                        Motor.CrearParam(dcIns, "Observaciones", observaciones) + ", " +
                        Motor.CrearParam(dcIns, "Fecha", fecha) + ", " +
                        Motor.CrearParam(dcIns, "Usuario", usuario) + ", " +
                        Motor.CrearParam(dcIns, "Valor", valor) + ", " +
                        Motor.CrearParam(dcIns, "ValorAnterior", valorAnterior) +
                        ")";

            Motor.EjecutarNoQuery(dcIns);
        }

        /// <summary>
        /// Actualiza el registro
        /// </summary>
        public void Actualizar(decimal codOcurrencia, decimal codPlantaViabilizadaTipo, object codTurno, object codNivelDicta, object perfil, object codProyecto, object grado, object codFuncion, string esReserva, object codEmpleadoReserva, object fechaReserva)
        {
            // The permission is checked against the type currently stored and the type being
            // written; when both give the same key it is checked once.
            decimal codPlantaViabilizadaTipoActual = ObtenerCodPlantaViabilizadaTipo(codOcurrencia);
            string objetoActual = string.Format("{0}-{1}", Motor.Certificado.Entidad, codPlantaViabilizadaTipoActual);
            string objetoNuevo = string.Format("{0}-{1}", Motor.Certificado.Entidad, codPlantaViabilizadaTipo);
            Motor.Seguridad.Permiso(objetoActual, "U");
            if (objetoNuevo != objetoActual)
                Motor.Seguridad.Permiso(objetoNuevo, "U");

            dcUpd.Parameters.Clear();
            // Only the descriptive and reservation columns change here; dependency, cargo and
            // consecutivo go through ActualizarExistente, and eseliminada goes through Eliminar.
            dcUpd.CommandText = "UPDATE CargoDepOcurrencia_TEO " +
                "SET codplantaviabilizadatipo = " + Motor.CrearParam(dcUpd, "CodPlantaViabilizadaTipo", codPlantaViabilizadaTipo) + "," +
                " codturno = " + Motor.CrearParam(dcUpd, "CodTurno", codTurno) + "," +
                " codniveldicta = " + Motor.CrearParam(dcUpd, "CodNivelDicta", codNivelDicta) + "," +
                " perfil = " + Motor.CrearParam(dcUpd, "Perfil", perfil) + "," +
                " codproyecto = " + Motor.CrearParam(dcUpd, "CodProyecto", codProyecto) + "," +
                " grado = " + Motor.CrearParam(dcUpd, "Grado", grado) + "," +
                " codfuncion = " + Motor.CrearParam(dcUpd, "codFuncion", codFuncion) + "," +
                " esreserva = " + Motor.CrearParam(dcUpd, "EsReserva", esReserva) + "," +
                " codempleadoreserva = " + Motor.CrearParam(dcUpd, "CodEmpleadoReserva", codEmpleadoReserva) + "," +
                " fechareserva = " + Motor.CrearParam(dcUpd, "FechaReserva", fechaReserva) + 
                " WHERE codocurrencia = " + Motor.CrearParam(dcUpd, "CodOcurrencia", codOcurrencia);
            // se obtiene la traza completa antes de realizar la actualización
            Seleccionar(codOcurrencia, true);
            string datosAnteriores = Motor.Auditoria.SerializarJson(DataSource);
            // The statement was fully built in dcUpd before the snapshot, and Seleccionar only
            // touches dcSel, so the pending UPDATE is not disturbed.
            Motor.EjecutarNoQuery(dcUpd);
            // se obtiene la traza completa después de realizar la actualización
            Seleccionar(codOcurrencia, true);
            string datosNuevos = Motor.Auditoria.SerializarJson(DataSource);
            // The audit gets the after image first and the before image second.
            Motor.Auditoria.Pista("EO", "CargoDepOcurrencia", "U", datosNuevos, datosAnteriores);
        }

        public void ActualizarReserva(decimal codOcurrencia, string esReserva, object codEmpleadoReserva, object fechaReserva)
        {
            // Checks a fixed permission object instead of the per-type "Entidad-type" key used by
            // the other writes.
            Motor.Seguridad.Permiso("ReservarOcurrencia", "U");

            dcUpd.Parameters.Clear();
            dcUpd.CommandText = "UPDATE CargoDepOcurrencia_TEO " +
                "SET esreserva = " + Motor.CrearParam(dcUpd, "EsReserva", esReserva) + "," +
                " codempleadoreserva = " + Motor.CrearParam(dcUpd, "CodEmpleadoReserva", codEmpleadoReserva) + "," +
                " fechareserva = " + Motor.CrearParam(dcUpd, "FechaReserva", fechaReserva) +
                " WHERE codocurrencia = " + Motor.CrearParam(dcUpd, "CodOcurrencia", codOcurrencia);
            // se obtiene la traza completa antes de realizar la actualización
            Seleccionar(codOcurrencia, true);
            string datosAnteriores = Motor.Auditoria.SerializarJson(DataSource);
            Motor.EjecutarNoQuery(dcUpd);
            // se obtiene la traza completa después de realizar la actualización
            Seleccionar(codOcurrencia, true);
            string datosNuevos = Motor.Auditoria.SerializarJson(DataSource);
            // The first audit argument is the reserving employee, or 0 when codEmpleadoReserva is
            // DBNull. For example, DBNull gives 0 and a boxed 1234 gives 1234.
            Motor.Auditoria.Pista(Convert.ToDecimal(codEmpleadoReserva == DBNull.Value ? 0 : codEmpleadoReserva),
                "EO", "CargoDepOcurrencia", "U", datosNuevos, datosAnteriores);
        }

        /// <summary>
        /// Actualiza el registro
        /// </summary>
        public void ActualizarExistente(decimal codOcurrencia, string codDependencia, string codCargoEmpresa, decimal consecutivo)
        {
            // The permission uses the occurrence's stored type, since this update moves it to
            // another dependency/cargo/consecutivo without changing its type.
            decimal codPlantaViabilizadaTipo = ObtenerCodPlantaViabilizadaTipo(codOcurrencia);
            Motor.Seguridad.Permiso(string.Format("{0}-{1}", Motor.Certificado.Entidad,codPlantaViabilizadaTipo), "U");

            dcUpd.Parameters.Clear();
            dcUpd.CommandText = "UPDATE CargoDepOcurrencia_TEO " +
                "SET coddependencia = " + Motor.CrearParam(dcUpd, "CodDependencia", codDependencia) + "," +
                " codcargoempresa = " + Motor.CrearParam(dcUpd, "CodCargoEmpresa", codCargoEmpresa) + "," +
                " consecutivo = " + Motor.CrearParam(dcUpd, "Consecutivo", consecutivo) +
                " WHERE codocurrencia = " + Motor.CrearParam(dcUpd, "CodOcurrencia", codOcurrencia);
            // se obtiene la traza completa antes de realizar la actualización
            Seleccionar(codOcurrencia, true);
            string datosAnteriores = Motor.Auditoria.SerializarJson(DataSource);
            Motor.EjecutarNoQuery(dcUpd);
            // se obtiene la traza completa después de realizar la actualización
            Seleccionar(codOcurrencia, true);
            string datosNuevos = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("EO", "CargoDepOcurrencia", "U", datosNuevos, datosAnteriores);
        }

        /// <summary>
        /// Elimina el registro
        /// </summary>
        public void Eliminar(decimal codOcurrencia)
        {
            // Soft delete: the row stays and only eseliminada becomes 1, so the after snapshot
            // still finds it, and the counts and the filter skip it through eseliminada = 0.
            decimal codPlantaViabilizadaTipo = ObtenerCodPlantaViabilizadaTipo(codOcurrencia);
            Motor.Seguridad.Permiso(string.Format("{0}-{1}", Motor.Certificado.Entidad, codPlantaViabilizadaTipo), "U");
            dcUpd.Parameters.Clear();
            dcUpd.CommandText = "UPDATE CargoDepOcurrencia_TEO " +
                "SET eseliminada = " + Motor.CrearParam(dcUpd, "EsEliminada", 1) +
                " WHERE codocurrencia = " + Motor.CrearParam(dcUpd, "CodOcurrencia", codOcurrencia);
            // se obtiene la traza completa antes de realizar la actualización
            Seleccionar(codOcurrencia, true);
            string datosAnteriores = Motor.Auditoria.SerializarJson(DataSource);
            Motor.EjecutarNoQuery(dcUpd);
            // se obtiene la traza completa después de realizar la actualización
            Seleccionar(codOcurrencia, true);
            string datosNuevos = Motor.Auditoria.SerializarJson(DataSource);
            // Logged as "D" although the statement is an UPDATE.
            Motor.Auditoria.Pista("EO", "CargoDepOcurrencia", "D", datosNuevos, datosAnteriores);
        }

        /// <summary>
        /// Consulta la cantidad de ocurrencias del cargo para la dependencia
        /// </summary>
        public int CantidadOcurrencias(string codDependencia, string codCargoEmpresa, decimal consecutivo)
        {
            // Counts only non-deleted occurrences for the exact dependency, cargo and consecutivo
            // triple, with values written into the SQL text through Motor.Sql.Cadena and ToString
            // instead of parameters.
            string consulta = "SELECT COUNT(1) FROM CargoDepOcurrencia_TEO " +
                    "WHERE coddependencia = " + Motor.Sql.Cadena(codDependencia) + " " +
                    "AND codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " " +
                    "AND consecutivo = " + consecutivo.ToString() + " " +
                    "AND eseliminada = 0";
            return Convert.ToInt32(Motor.LeerEscalar(consulta, 0));
        }

        /// <summary>
        /// Consulta la cantidad máxima de ocurrencias posible dada la planta aprobada
        /// </summary>
        public int MaximaOcurrenciaPlanta(string codCargoEmpresa, object grado, decimal codPlantaViabilizadaTipo)
        {
            // Sums the approved plant for the cargo and type in the current entity, matched
            // case-insensitively by upper-casing both sides, joined with PlantaViabilizada2_TAH on
            // connection, type and consecutivo. COALESCE turns "no matching rows" into 0 instead
            // of NULL.
            string consulta = "SELECT COALESCE(SUM(pvce.plantaaprobada), 0) " +
                    "FROM PlantaViaCargoEmpresa_TAH pvce " +
                    " INNER JOIN PlantaViabilizada2_TAH pv ON pvce.codconexion = pv.codconexion AND pvce.codplantaviabilizadatipo = pv.codplantaviabilizadatipo " +
                        "AND pvce.consecutivo = pv.consecutivo " +
                    "WHERE pvce.codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " " +
                    "AND pvce.codplantaviabilizadatipo = " + codPlantaViabilizadaTipo.ToString() + " " +
                    "AND " + Motor.Sql.Upper("pvce.codconexion") + " = " + Motor.Sql.Cadena(Motor.Certificado.Entidad.ToUpperInvariant()) + " " +
                    "AND pv.codestadoplanta = 2";
            // Passing DBNull as grado means the sum is taken across all grades.
            if (grado != DBNull.Value)
                consulta += "\nAND pvce.grado = " + Motor.Sql.Cadena(grado.ToString());
            return Convert.ToInt32(Motor.LeerEscalar(consulta, 0));
        }

        /// <summary>
        /// Consulta la cantidad de ocurrencias del cargo para el tipo de planta
        /// </summary>
        public int CantidadOcurrenciaPlanta(string codCargoEmpresa, object grado, decimal codPlantaViabilizadaTipo)
        {
            // Uses the same cargo, type and optional grade filters as MaximaOcurrenciaPlanta, but
            // counts only non-deleted occurrences and does not filter by entity or dependency.
            string consulta = "SELECT COUNT(1) FROM CargoDepOcurrencia_TEO " +
                    "WHERE codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " " +
                    "AND codplantaviabilizadatipo = " + codPlantaViabilizadaTipo.ToString() + " " +
                    "AND eseliminada = 0";
            if (grado != DBNull.Value)
                consulta += "\nAND grado = " + Motor.Sql.Cadena(grado.ToString());
            
            return Convert.ToInt32(Motor.LeerEscalar(consulta, 0));
        }

        /// <summary>
        /// Obtiene las fechas inicial y final del cargo en la dependencia
        /// </summary>
        public void ObtenerFechasCargoDependencia(string codDependencia, string codCargoEmpresa, decimal consecutivo, ref DateTime fechaIni, ref string fechaFin)
        {
            // The count decides whether the dates are read at all.
            string consulta = "SELECT COUNT(1) FROM CargoDependencia_TEO " +
                    "WHERE coddependencia = " + Motor.Sql.Cadena(codDependencia) + " " +
                    "AND codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " " +
                    "AND consecutivo = " + consecutivo.ToString();
            int suma = Convert.ToInt32(Motor.LeerEscalar(consulta, 0));
            // fechaIni is always reset, so with no matching row the caller gets DateTime.MinValue.
            // fechaFin is assigned only inside the branch and keeps the caller's value in that
            // case.
            fechaIni = DateTime.MinValue;
            if (suma > 0)
            {
                consulta = "SELECT fechaini FROM CargoDependencia_TEO " +
                    "WHERE coddependencia = " + Motor.Sql.Cadena(codDependencia) + " " +
                    "AND codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " " +
                    "AND consecutivo = " + consecutivo.ToString();
                fechaIni = (DateTime)Motor.LeerEscalar(consulta, DBNull.Value);

                consulta = "SELECT fechafin FROM CargoDependencia_TEO " +
                    "WHERE coddependencia = " + Motor.Sql.Cadena(codDependencia) + " " +
                    "AND codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " " +
                    "AND consecutivo = " + consecutivo.ToString();
                // fechaFin comes back as the string form of the scalar, and string.Empty is passed
                // as the second argument.
                fechaFin = Motor.LeerEscalar(consulta, string.Empty).ToString();
            }
        }

        /// <summary>
        /// Returns the highest history consecutivo for the occurrence. It uses dcSel, replacing
        /// whatever SQL was there, and every loading method rebuilds dcSel before loading.
        /// </summary>
        public decimal ObtenerConsecutivoHistoria(decimal codOcurrencia)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT MAX(consecutivo) FROM CargoDepOcurrenciaHistoria_TEO " +
                                "WHERE codOcurrencia = " + Motor.CrearParam(dcSel, "CodOcurrencia", codOcurrencia);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        /// <summary>
        /// Permite obtener el CodPlantaViabilizadaTipo de un registro
        /// </summary>
        private decimal ObtenerCodPlantaViabilizadaTipo(decimal codOcurrencia)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codplantaviabilizadatipo FROM CargoDepOcurrencia_TEO " +
                                "WHERE codocurrencia = " + Motor.CrearParam(dcSel, "CodOcurrencia", codOcurrencia);

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        public void LimpiarDatosReserva(decimal codOcurrencia)
        {
            dcUpd.Parameters.Clear();
            // The esreserva = 'S' condition makes a repeated call touch no rows. Neither a
            // permission check nor an audit is done.
            dcUpd.CommandText = "UPDATE CargoDepOcurrencia_TEO SET esreserva = 'N', codempleadoreserva = NULL, fechareserva = NULL" +
                " WHERE codocurrencia = " + Motor.CrearParam(dcUpd, "CodOcurrencia", codOcurrencia) +
                " AND esreserva = 'S'";

            Motor.EjecutarNoQuery(dcUpd);
        }

        public decimal ObtenerCodEmpleadoTitular(decimal codOcurrencia, DateTime fechaCorte)
        {
            dcSel.Parameters.Clear();
            // Picks the history row whose key equals what OCURRENCIATITULAR_FEO returns for the
            // occurrence and cut-off date; Motor.Sql.Owner() supplies the prefix before the
            // function name.
            dcSel.CommandText = "SELECT oh.codempleado FROM OcurrenciaHistoria_VEO oh" +
                    " WHERE oh.codocurrencia = " + Motor.CrearParam(dcSel, "CodOcurrencia", codOcurrencia) +
                    " AND oh.codocurrenciahistoria = " + Motor.Sql.Owner() + "OCURRENCIATITULAR_FEO(oh.codocurrencia, " + Motor.CrearParam(dcSel, "fechaCorte", fechaCorte) + ")";

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        public decimal ObtenerCodEmpleadoCubrimiento(decimal codOcurrencia, DateTime fechaCorte)
        {
            dcSel.Parameters.Clear();
            // Same lookup as ObtenerCodEmpleadoTitular, but the history row is chosen by
            // OCURRENCIACUBRIMIENTO_FEO.
            dcSel.CommandText = "SELECT oh.codempleado FROM OcurrenciaHistoria_VEO oh" +
                    " WHERE oh.codocurrencia = " + Motor.CrearParam(dcSel, "CodOcurrencia", codOcurrencia) +
                    " AND oh.codocurrenciahistoria = " + Motor.Sql.Owner() + "OCURRENCIACUBRIMIENTO_FEO(oh.codocurrencia, " + Motor.CrearParam(dcSel, "fechaCorte", fechaCorte) + ")";

            return Convert.ToDecimal(Motor.LeerEscalar(dcSel, 0));
        }

        public string ObtenerMotivoReserva(decimal codOcurrencia)
        {
            using (IDbCommand filtro = Motor.CrearCommand(cnBD))
            {
                // Returns a value only while the occurrence is reserved (esreserva = 'S'). The
                // using block disposes this temporary command, unlike the fragment builders.
                filtro.CommandText = "SELECT " + Motor.Sql.Owner() + "OCURRENCIAULTIMOMOTIVO_FEO(codocurrencia, 4) motivo FROM CargoDepOcurrencia_TEO " +
                                    " WHERE codocurrencia = " + Motor.CrearParam(filtro, "codOcurrencia", codOcurrencia) +
                                    " AND esreserva = 'S'";
                return Motor.LeerEscalar(filtro, string.Empty).ToString();
            }
        }

        public bool TieneOtraReserva(decimal codEmpleadoReserva, decimal codOcurrencia)
        {
            using (IDbCommand filtro = Motor.CrearCommand(cnBD))
            {
                // Looks for a reservation by the same employee on any other occurrence. SELECT 1
                // converts to true; 0, passed to LeerEscalar as the second argument, converts to
                // false.
                filtro.CommandText = "SELECT 1 FROM CargoDepOcurrencia_TEO" +
                                    " WHERE codocurrencia <> " + Motor.CrearParam(filtro, "codOcurrencia", codOcurrencia) +
                                    " AND esreserva = 'S' AND codempleadoreserva = " + Motor.CrearParam(filtro, "codEmpleadoReserva", codEmpleadoReserva);
                return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(filtro, 0)));
            }
        }


        public decimal ObtenerMotivoOcurrencia(decimal CodOcurrencia)
        {
            decimal codMotivoCambioOcurrencia;
            codMotivoCambioOcurrencia = default(decimal);

            using (IDbCommand cmd = Motor.CrearCommand(cnBD))
            {
                // Reads the motive of the history row with the highest consecutivo for the
                // occurrence. The subquery refers to the same parameter by name through
                // Motor.NombreParam, so only one parameter is created.
                cmd.CommandText = "SELECT C.CODMOTIVOCAMBIOOCURRENCIA FROM CARGODEPOCURRENCIAHISTORIA_TEO C WHERE C.CODOCURRENCIA=" + Motor.CrearParam(cmd, "CODOCURRENCIA", CodOcurrencia) + " AND C.CONSECUTIVO=(SELECT MAX(C2.CONSECUTIVO) FROM CARGODEPOCURRENCIAHISTORIA_TEO C2 WHERE C2.CODOCURRENCIA=" + Motor.NombreParam("CODOCURRENCIA") + ")";
                codMotivoCambioOcurrencia = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
            }
            return codMotivoCambioOcurrencia;
        }

        #region Propiedades

        /// <summary>
        /// Obtiene el DataTable de DataSourceCargoDepOcurrencia
        /// </summary>
        public DataTable DataSource
        {
            // The table Seleccionar and SeleccionarSimple fill and the audit serializes.
            get
            {
                return dsCargoDepOcurrencia.Tables["CargoDepOcurrencia_TEO"];
            }
        }

        public DataTable DataSourceFiltro
        {
            get
            {
                // Filled by CargarFiltro.
                return dsCargoDepOcurrencia.Tables["Filtro"];
            }
        }

        public DataTable DataSourceVacante
        {
            get
            {
                return dsCargoDepOcurrencia.Tables["Vacante"];
            }
        }

        public DataTable DataSourceVinculacionDetActual
        {
            get
            {
                return dsCargoDepOcurrencia.Tables["VinculacionDetActual"];
            }
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Libera los recursos de la clase
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the managed objects are disposed when disposing is true; the fields are set to
            // null in both cases before the base class runs its own cleanup.
            if (disposing)
            {
                dsCargoDepOcurrencia.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();                
            }
            dsCargoDepOcurrencia = null;
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
