/*
 * Reads and writes projection processes (PROYECCIONPROCESO_TCL), their liquidation rows
 * (PROYECCIONLIQUIDACION_TCL) and their messages, and gathers the cargo, grade, formula, variable,
 * scheme and branch data used to build them. Most reads go through one lazily created context that
 * is kept for the instance's lifetime. Most writes and several reads open their own short-lived
 * context instead. Bulk inserts and deletes of liquidation rows skip entity tracking and send raw
 * parameterized SQL, choosing ':' or '@' placeholders from the connection type name. The public
 * batchSize field is shared: InsertarProyeccion overwrites it, and EliminarProcesoMensajes later
 * batches with whatever value it then holds.
 */
using EvbeLio.CL.BD.Contexto;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.Entity;
using System.Xml.Linq;
using EvbeLio.FM.Modelo;
using System.Data.Common; // necesario para CreateParameter
using System.Data.OracleClient;



namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Data access for projection processes; Motor comes from the base class and supplies the
    /// security check, the audit trail and the context constructor argument.
    /// </summary>
    public class ProyeccionNominaDB : BaseBD
    {
        /// <summary>
        /// Batch size shared across calls; it starts at 1000, InsertarProyeccion sets it to 500 for
        /// Oracle connections or 100 otherwise, and EliminarProcesoMensajes reuses the current
        /// value.
        /// </summary>
        public int batchSize = 1000;
        public ProyeccionNominaDB(Motor MotorBD)
            : base(MotorBD)
        {
        }

        /// <summary>
        /// Backing store for the shared read context; it stays null until BDContexto is first read.
        /// </summary>
        private BDContextoProyeccionNomina _BDContexto { get; set; }

        /// <summary>
        /// Read methods such as Filtro, FiltroConsulta, ProcesoProyeccion and the cargo queries all
        /// share this one instance, so entities they load stay tracked by it between calls; methods
        /// that open their own context in a using block do not see that tracking.
        /// </summary>
        private BDContextoProyeccionNomina BDContexto
        {
            // Created on first access and then reused; nothing in this class disposes it.
            get { if (_BDContexto == null) { _BDContexto = new BDContextoProyeccionNomina(Motor); } return _BDContexto; }
        }

        /// <summary>
        /// Returns every process, optionally narrowed by code, cut-off date and state, and flags
        /// with "S" or "N" whether any liquidation row points to it.
        /// </summary>
        public List<ProyeccionProcesoE> Filtro(ProyeccionProceso_MCL Modelo)
        {
            // The permission check with action "S" runs before any query, so no data is read until
            // it has been passed.
            Motor.Seguridad.Permiso("PROYECCIONPROCESO_TCL", "S");

            // 1. SELECT - Convertimos la consulta principal a memoria
            var proceso = BDContexto.ProyeccionProceso_MCL.Select(PP => new
            {
                PP.CODPROYECCIONPROCESO,
                PP.PROYECCIONPROCESO,
                PP.FECHACORTE,
                PP.ESTADO,
                PP.CODCONCEPTOGRUPO,
                ExistenRegistroAso = BDContexto.ProyeccionLiquidacion_MCL.Any(PL => PL.CODPROYECCIONPROCESO == PP.CODPROYECCIONPROCESO) ? "S" : "N"
            }).ToList();

            // 2. Filtros aplicados en memoria (LINQ to Objects)
            if (Modelo.CODPROYECCIONPROCESO != null)
                proceso = proceso.Where(m => m.CODPROYECCIONPROCESO == Modelo.CODPROYECCIONPROCESO).ToList();

            // DateTime.MinValue means no cut-off filter was given; otherwise only processes whose
            // cut-off is on or before it are kept, e.g. a filter of 2024-06-30 keeps a process cut
            // off at 2024-05-31 and drops one at 2024-07-31.
            if (Modelo.FECHACORTE != DateTime.MinValue)
                proceso = proceso.Where(m => m.FECHACORTE <= Modelo.FECHACORTE).ToList();
            // A null state keeps every state; the filters combine, so a code plus a state returns
            // at most the rows matching both.
            if (Modelo.ESTADO != null)
                proceso = proceso.Where(m => m.ESTADO == Modelo.ESTADO).ToList();

            // Sorting on the in-memory list after filtering means only the rows that survived the
            // filters are ordered, ascending by process code.
            proceso = proceso.OrderBy(x => x.CODPROYECCIONPROCESO).ToList(); // Ordenar después de filtrar

            // 3. Proyección final
            return proceso.ToList().Select(x => new ProyeccionProcesoE
            {
                CODPROYECCIONPROCESO = x.CODPROYECCIONPROCESO,
                PROYECCIONPROCESO = x.PROYECCIONPROCESO,
                FECHACORTE = x.FECHACORTE,
                ESTADO = x.ESTADO,
                CODCONCEPTOGRUPO = x.CODCONCEPTOGRUPO,
                EsProcesoAsociado = x.ExistenRegistroAso
            }).ToList();
        }

        /// <summary>
        /// Returns the liquidation rows of one process with the cargo-empresa name and the concept
        /// name attached, mapping VALOR to VALORINDIVIDUAL.
        /// </summary>
        public List<ProyeccionConsultaE> FiltroConsulta(ProyeccionProceso_MCL Modelo)
        {
            // Same select permission as the process queries, even though the rows read come from
            // the liquidation table.
            Motor.Seguridad.Permiso("PROYECCIONPROCESO_TCL", "S");

            // Realizar la operación en varios pasos: primero obtener los datos necesarios, luego convertirlos.
            var proceso = BDContexto.ProyeccionLiquidacion_MCL
                .Join(BDContexto.CargoEmpresaProyeccion_MPP,
                    PP => PP.CODCARGOEMPRESA,
                    ce => ce.CODCARGOEMPRESA,
                    (PP, ce) => new { PP, ce })
                .Where(x => x.PP.CODPROYECCIONPROCESO == Modelo.CODPROYECCIONPROCESO)
                .Select(x => new
                {
                    PP = x.PP,
                    x.ce,
                    Concepto = BDContexto.Concepto_MCL
                        .Where(c => c.CODCONCEPTO == x.PP.CODCONCEPTO)
                        .Select(c => c.CONCEPTO)
                        .FirstOrDefault()  // Obtener solo el primer concepto
                })
                .ToList();  // Llamamos ToList() para cargar los datos de la base de datos a memoria

            // Ahora realizamos la conversión a ProyeccionConsultaE en memoria
            return proceso
                .Select(x => new ProyeccionConsultaE
                {
                    CODPROYECCIONPROCESO = x.PP.CODPROYECCIONPROCESO,
                    CODCARGO = x.PP.CODCARGO,
                    CODCARGOEMPRESA = x.PP.CODCARGOEMPRESA,
                    CARGOEMPRESA = x.ce.CARGOEMPRESA,
                    GRADO = x.PP.GRADO,
                    CODCONCEPTO = x.PP.CODCONCEPTO,
                    CONCEPTO = x.Concepto,  // Usamos el concepto calculado previamente
                    VALORINDIVIDUAL = x.PP.VALOR,
                    VALORPROYECTADO = x.PP.VALORPROYECTADO,
                    PLANTAACTUAL = x.PP.PLANTAACTUAL,
                    VALORPLANTAACTUAL = x.PP.VALORPLANTAACTUAL,
                    PLANTAAMPLIADA = x.PP.PLANTAAMPLIADA,
                    VALORXPERIODOSPROYECTADOS = x.PP.VALORXPERIODOSPROYECTADOS,
                    CODPROYECCIONTIPO = x.PP.CODPROYECCIONTIPO,
                    PORCENTAJE = x.PP.PORCENTAJE,
                    PERIODOSPROYECTADOS = x.PP.PERIODOSPROYECTADOS
                }).ToList();  // Convertimos a memoria nuevamente si es necesario
        }

        /// <summary>
        /// Looks up a single process by code and returns it as a list, empty when the code does not
        /// exist, with the same "S"/"N" association flag as Filtro.
        /// </summary>
        public List<ProyeccionProcesoE> EsProcesoExistente(ProyeccionProceso_MCL Modelo)
        {
            // Permission is checked before the lookup, as in the other read methods of this class.
            Motor.Seguridad.Permiso("PROYECCIONPROCESO_TCL", "S");

            // Primero, filtra la consulta en la base de datos para obtener solo el registro necesario.
            var proceso = BDContexto.ProyeccionProceso_MCL
                .Where(PP => PP.CODPROYECCIONPROCESO.Equals(Modelo.CODPROYECCIONPROCESO))  // Filtro en la consulta SQL
                .Select(PP => new
                {
                    PP.CODPROYECCIONPROCESO,
                    PP.PROYECCIONPROCESO,
                    PP.FECHACORTE,
                    PP.ESTADO,
                    PP.CODCONCEPTOGRUPO,
                    ExistenRegistroAso = BDContexto.ProyeccionLiquidacion_MCL.Any(PL => PL.CODPROYECCIONPROCESO == PP.CODPROYECCIONPROCESO) ? "S" : "N"  // Evaluación en la consulta SQL
                })
                .ToList();  // Llamada a ToList() después de aplicar los filtros en SQL

            // Ahora puedes hacer la proyección final sobre un conjunto filtrado
            return proceso.Select(x => new ProyeccionProcesoE
            {
                CODPROYECCIONPROCESO = x.CODPROYECCIONPROCESO,
                PROYECCIONPROCESO = x.PROYECCIONPROCESO,
                FECHACORTE = x.FECHACORTE,
                ESTADO = x.ESTADO,
                CODCONCEPTOGRUPO = x.CODCONCEPTOGRUPO,
                EsProcesoAsociado = x.ExistenRegistroAso
            }).ToList();
        }
        /// <summary>
        /// Overwrites name, cut-off date, state and concept group of the stored process that has
        /// Modelo's code, saves, and records an audit entry.
        /// </summary>
        public ProyeccionProceso_MCL Actualizar(ProyeccionProceso_MCL Modelo)
        {
            // A fresh context per call, so the update does not mix with entities tracked by the
            // shared read context.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // The update permission ("U") is checked inside the using block but before any row
                // is read or changed.
                Motor.Seguridad.Permiso("PROYECCIONPROCESO_TCL", "U");

                // Built from the incoming Modelo, so this string holds the values about to be
                // written; Modo is only written out and never saved.
                var CamposAntes = "CODPROYECCIONPROCESO = " + Modelo.CODPROYECCIONPROCESO + " PROYECCIONPROCESO = " + Modelo.PROYECCIONPROCESO + " FECHACORTE = " + Modelo.FECHACORTE + " ESTADO = " + Modelo.ESTADO + " CODCONCEPTOGRUPO = " + Modelo.CODCONCEPTOGRUPO + " Modo = " + (Modelo.Modo == null ? "null" : Modelo.Modo);




                // Initialised to null and then assigned by the lookup on the next line.
                ProyeccionProceso_MCL Original = null;
                // Matched on the same code that is later written back, so the row key itself never
                // changes here.
                Original = BDContexto.ProyeccionProceso_MCL.FirstOrDefault(x => x.CODPROYECCIONPROCESO == Modelo.CODPROYECCIONPROCESO);
                // Read from Original before the assignments below, so this string holds the values
                // that were stored before the update; if no row matched, Original is null and this
                // line throws before anything is saved.
                var CamposDespues = "CODPROYECCIONPROCESO = " + Original.CODPROYECCIONPROCESO + " PROYECCIONPROCESO = " + Original.PROYECCIONPROCESO + " FECHACORTE = " + Original.FECHACORTE + " ESTADO = " + Original.ESTADO + " CODCONCEPTOGRUPO = " + Original.CODCONCEPTOGRUPO + " Modo = " + (Modelo.Modo == null ? "null" : Modelo.Modo);


                // Re-assigning the matched code leaves the key unchanged; it only marks the
                // property as set.
                Original.CODPROYECCIONPROCESO = Modelo.CODPROYECCIONPROCESO;

                // The process name is copied from Modelo onto the tracked entity.
                Original.PROYECCIONPROCESO = Modelo.PROYECCIONPROCESO;

                // The cut-off date is copied as given, including DateTime.MinValue if Modelo
                // carries it.
                Original.FECHACORTE = Modelo.FECHACORTE;

                // The state is copied as given; ProcesoProyeccion later lists only processes whose
                // state is "P".
                Original.ESTADO = Modelo.ESTADO;

                // The concept group is copied from Modelo, so SeleccionarFormulacion afterwards
                // sees the new group.
                Original.CODCONCEPTOGRUPO = Modelo.CODCONCEPTOGRUPO;
                // All changed columns are sent in one UPDATE, and the audit call below runs only
                // once the save has succeeded.
                BDContexto.SaveChanges();

                // The first string passed is the incoming values and the second is the stored
                // ones, as built above.
                Motor.Auditoria.Pista("CL", "PROYECCIONPROCESO_TCL", "U", CamposAntes, CamposDespues);
            }
            // Returns the caller's object, not the tracked entity.
            return Modelo;
        }

        /// <summary>
        /// Adds one process row inside an explicit read-committed transaction and commits it.
        /// </summary>
        public void Insertar(ProyeccionProceso_MCL Modelo)
        {
            // A context created for this insert only and disposed when the using block ends.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // The insert permission ("I") is checked before the entity is added to the
                // context.
                Motor.Seguridad.Permiso("PROYECCIONPROCESO_TCL", "I");

                // If SaveChanges throws, Commit is never reached and disposing the transaction
                // rolls the insert back.
                using (DbContextTransaction dbTran = BDContexto.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    // Modelo itself is attached and tracked, so any store-generated values are
                    // written back onto the caller's object.
                    BDContexto.ProyeccionProceso_MCL.Add(Modelo);
                    // Sends the INSERT; it becomes permanent only when the transaction is
                    // committed on the next line.
                    BDContexto.SaveChanges();
                    // Commit happens after the save and before the transaction is disposed, so a
                    // successful insert is kept.
                    dbTran.Commit();
                }
            }
        }

        /// <summary>
        /// Inserts liquidation rows in batches of multi-row INSERT statements, each batch in its
        /// own transaction; batches already committed stay in place if a later batch fails.
        /// </summary>
        public void InsertarProyeccion(List<ProyeccionLiquidacion_MCL> modelo)
        {
            // The insert permission on the liquidation table is checked before any connection is
            // opened.
            Motor.Seguridad.Permiso("PROYECCIONLIQUIDACION_TCL", "I");
            // Overwritten two lines below, so this value never decides the batch size.
            batchSize = 100; // tamaño de cada lote

            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // The context's underlying connection is used so the raw SQL runs on the same
                // connection as the transactions opened through the context.
                var connection = BDContexto.Database.Connection as DbConnection;
                // The provider factory is taken from the live connection so that parameters match
                // that provider's type.
                var factory = DbProviderFactories.GetFactory(connection);  // Obtenemos el proveedor correcto

                // Opening once up front lets every batch and its transaction run on the same open
                // connection.
                if (connection.State != ConnectionState.Open)
                    connection.Open();

                // Provider detection is by the connection class name containing "Oracle"; any
                // other provider takes the SQL-style branch.
                bool isOracle = connection.GetType().Name.Contains("Oracle");
                // Example: 1234 rows on Oracle give batches 0-499, 500-999 and 1000-1233; on
                // another provider the same rows give 13 batches of at most 100.
                batchSize = connection.GetType().Name.Contains("Oracle") ? 500 : 100;

                // An empty list skips the loop, so no SQL is sent at all.
                for (int i = 0; i < modelo.Count; i += batchSize)
                {
                    // Math.Min trims the last batch to the rows left, e.g. 1234 - 1000 = 234, so
                    // GetRange never runs past the end of the list.
                    var lote = modelo.GetRange(i, Math.Min(batchSize, modelo.Count - i));

                    // SQL text and parameters are rebuilt for every batch, so their names restart
                    // in each one.
                    StringBuilder sbSql = new StringBuilder();
                    // Fifteen parameters are added per row, e.g. 500 rows give 7500 parameters on
                    // Oracle and 100 rows give 1500 elsewhere.
                    var parameters = new List<DbParameter>();  // Usamos DbParameter, que es el tipo genérico

                    // Oracle gets INSERT ALL with one INTO clause per row; other providers get a
                    // single INSERT with several VALUES tuples.
                    if (isOracle)
                    {
                        // INSERT ALL takes any number of INTO clauses followed by one closing
                        // subquery.
                        sbSql.AppendLine("INSERT ALL");
                        foreach (var item in lote)
                        {
                            // Each row gets a random 8-hex-character prefix after "p", so the bind
                            // names of different rows in one statement differ, e.g.
                            // :p1a2b3c4d_VALOR.
                            var prefix = "p" + Guid.NewGuid().ToString("N").Substring(0, 8); // Usamos Guid para un prefijo único
                            // Column order here must match the placeholder order in VALUES; the
                            // parameters themselves are bound by name.
                            sbSql.AppendLine($@"
                            INTO PROYECCIONLIQUIDACION_TCL (
                                CODPROYECCIONPROCESO, PROCESOTIPO, PERIODOSPROYECTADOS,
                                CODCARGOEMPRESA, CODCARGO, GRADO, CODCONCEPTO,
                                VALOR, VALORPROYECTADO, PLANTAACTUAL, VALORPLANTAACTUAL, PLANTAAMPLIADA, VALORXPERIODOSPROYECTADOS, CODPROYECCIONTIPO, PORCENTAJE
                            ) VALUES (
                                :{prefix}_CODPROYECCIONPROCESO, :{prefix}_PROCESOTIPO, :{prefix}_PERIODOSPROYECTADOS,
                                :{prefix}_CODCARGOEMPRESA, :{prefix}_CODCARGO, :{prefix}_GRADO, :{prefix}_CODCONCEPTO,
                                :{prefix}_VALOR, :{prefix}_VALORPROYECTADO,:{prefix}_PLANTAACTUAL, :{prefix}_VALORPLANTAACTUAL, :{prefix}_PLANTAAMPLIADA, :{prefix}_VALORXPERIODOSPROYECTADOS, :{prefix}_CODPROYECCIONTIPO, :{prefix}_PORCENTAJE
                            )");

                            // The parameter name carries the leading ':' exactly as it appears in
                            // the SQL text.
                            parameters.Add(CreateParam(factory, $":{prefix}_CODPROYECCIONPROCESO", item.CODPROYECCIONPROCESO));
                            parameters.Add(CreateParam(factory, $":{prefix}_PROCESOTIPO", item.PROCESOTIPO));
                            parameters.Add(CreateParam(factory, $":{prefix}_PERIODOSPROYECTADOS", item.PERIODOSPROYECTADOS));
                            parameters.Add(CreateParam(factory, $":{prefix}_CODCARGOEMPRESA", item.CODCARGOEMPRESA));
                            parameters.Add(CreateParam(factory, $":{prefix}_CODCARGO", item.CODCARGO));
                            parameters.Add(CreateParam(factory, $":{prefix}_GRADO", item.GRADO));
                            parameters.Add(CreateParam(factory, $":{prefix}_CODCONCEPTO", item.CODCONCEPTO));
                            parameters.Add(CreateParam(factory, $":{prefix}_VALOR", item.VALOR));
                            parameters.Add(CreateParam(factory, $":{prefix}_VALORPROYECTADO", item.VALORPROYECTADO));
                            parameters.Add(CreateParam(factory, $":{prefix}_PLANTAACTUAL", item.PLANTAACTUAL));
                            parameters.Add(CreateParam(factory, $":{prefix}_VALORPLANTAACTUAL", item.VALORPLANTAACTUAL));
                            parameters.Add(CreateParam(factory, $":{prefix}_PLANTAAMPLIADA", item.PLANTAAMPLIADA));
                            parameters.Add(CreateParam(factory, $":{prefix}_VALORXPERIODOSPROYECTADOS", item.VALORXPERIODOSPROYECTADOS));
                            parameters.Add(CreateParam(factory, $":{prefix}_CODPROYECCIONTIPO", item.CODPROYECCIONTIPO));
                            parameters.Add(CreateParam(factory, $":{prefix}_PORCENTAJE", item.PORCENTAJE));
                        }

                        // INSERT ALL must end with a subquery; selecting one row from DUAL makes
                        // every INTO clause run once.
                        sbSql.AppendLine("SELECT 1 FROM DUAL");
                    }
                    else
                    {
                        // Multi-row insert: one column list followed by comma-separated tuples.
                        sbSql.AppendLine("INSERT INTO PROYECCIONLIQUIDACION_TCL (");
                        sbSql.AppendLine("    CODPROYECCIONPROCESO, PROCESOTIPO, PERIODOSPROYECTADOS,");
                        sbSql.AppendLine("    CODCARGOEMPRESA, CODCARGO, GRADO, CODCONCEPTO,");
                        sbSql.AppendLine("    VALOR, VALORPROYECTADO, PLANTAACTUAL, VALORPLANTAACTUAL, PLANTAAMPLIADA, VALORXPERIODOSPROYECTADOS, CODPROYECCIONTIPO, PORCENTAJE");
                        sbSql.AppendLine(") VALUES");

                        // The row index becomes the suffix of each placeholder name, giving 0 to
                        // batch size minus 1 within each batch.
                        int idx = 0;
                        // Tuples are collected first so they can be joined with commas and no
                        // trailing separator.
                        List<string> valuesList = new List<string>();

                        foreach (var item in lote)
                        {
                            // Example: the third row in a batch uses @VALOR_2, @GRADO_2 and so on.
                            string suffix = idx.ToString();
                            // The tuple lists fifteen placeholders in the same order as the column
                            // list above.
                            valuesList.Add($@"
                            ( @CODPROYECCIONPROCESO_{suffix}, @PROCESOTIPO_{suffix}, @PERIODOSPROYECTADOS_{suffix}, 
                              @CODCARGOEMPRESA_{suffix}, @CODCARGO_{suffix}, @GRADO_{suffix}, @CODCONCEPTO_{suffix}, 
                              @VALOR_{suffix}, @VALORPROYECTADO_{suffix}, @PLANTAACTUAL_{suffix}, @VALORPLANTAACTUAL_{suffix}, @PLANTAAMPLIADA_{suffix}, @VALORXPERIODOSPROYECTADOS_{suffix}, @CODPROYECCIONTIPO_{suffix}, @PORCENTAJE_{suffix})");

                            // Parameter names carry the '@' to match the placeholders in the SQL
                            // text.
                            parameters.Add(CreateParam(factory, $"@CODPROYECCIONPROCESO_{suffix}", item.CODPROYECCIONPROCESO));
                            parameters.Add(CreateParam(factory, $"@PROCESOTIPO_{suffix}", item.PROCESOTIPO));
                            parameters.Add(CreateParam(factory, $"@PERIODOSPROYECTADOS_{suffix}", item.PERIODOSPROYECTADOS));
                            parameters.Add(CreateParam(factory, $"@CODCARGOEMPRESA_{suffix}", item.CODCARGOEMPRESA));
                            parameters.Add(CreateParam(factory, $"@CODCARGO_{suffix}", item.CODCARGO));
                            parameters.Add(CreateParam(factory, $"@GRADO_{suffix}", item.GRADO));
                            parameters.Add(CreateParam(factory, $"@CODCONCEPTO_{suffix}", item.CODCONCEPTO));
                            parameters.Add(CreateParam(factory, $"@VALOR_{suffix}", item.VALOR));
                            parameters.Add(CreateParam(factory, $"@VALORPROYECTADO_{suffix}", item.VALORPROYECTADO));
                            parameters.Add(CreateParam(factory, $"@PLANTAACTUAL_{suffix}", item.PLANTAACTUAL));
                            parameters.Add(CreateParam(factory, $"@VALORPLANTAACTUAL_{suffix}", item.VALORPLANTAACTUAL));
                            parameters.Add(CreateParam(factory, $"@PLANTAAMPLIADA_{suffix}", item.PLANTAAMPLIADA));
                            parameters.Add(CreateParam(factory, $"@VALORXPERIODOSPROYECTADOS_{suffix}", item.VALORXPERIODOSPROYECTADOS));
                            parameters.Add(CreateParam(factory, $"@CODPROYECCIONTIPO_{suffix}", item.CODPROYECCIONTIPO));
                            parameters.Add(CreateParam(factory, $"@PORCENTAJE_{suffix}", item.PORCENTAJE));
                            // Incremented after the row's parameters are added, so the tuple and
                            // its parameters share the same suffix.
                            idx++;
                        }

                        // Tuples are joined with ",\n", so the last one has no trailing comma.
                        sbSql.AppendLine(string.Join(",\n", valuesList));
                        // The statement is closed with a semicolon after the final tuple.
                        sbSql.AppendLine(";");
                    }

                    // Each batch gets its own read-committed transaction, committed before the
                    // next batch starts.
                    using (var dbTran = BDContexto.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            // The whole batch goes out as one command with all of its parameters.
                            BDContexto.Database.ExecuteSqlCommand(sbSql.ToString(), parameters.ToArray());
                            dbTran.Commit();
                        }
                        catch (Exception ex)
                        {
                            // Only the current batch is rolled back; earlier committed batches
                            // stay in the table.
                            dbTran.Rollback();
                            // The message gives the zero-based row range of the failed batch, e.g.
                            // "lote 500-999", and keeps the provider error as the inner exception.
                            throw new Exception($"Error al insertar lote {i}-{i + lote.Count - 1}: {ex.Message}", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a provider-specific parameter whose name must match the placeholder used in the
        /// SQL text, marker included.
        /// </summary>
        private DbParameter CreateParam(DbProviderFactory factory, string name, object value)
        {
            var param = factory.CreateParameter();
            param.ParameterName = name;  // El nombre del parámetro Oracle, con los ":", como es requerido por Oracle
            // A null value becomes DBNull.Value so the provider sends SQL NULL for that column.
            param.Value = value ?? DBNull.Value;  // Asignamos DBNull si el valor es null
            return param;
        }

        /// <summary>
        /// Returns the placeholder marker by the same class-name test as InsertarProyeccion: ':'
        /// for Oracle connections, '@' for any other provider.
        /// </summary>
        private static string MarcaParametro(DbConnection connection)
        {
            return connection.GetType().Name.Contains("Oracle") ? ":" : "@";
        }

        /// <summary>
        /// Appends a parameter named from the list's current size and returns that name for use in
        /// an IN list.
        /// </summary>
        private string AgregarParametro(DbProviderFactory factory, string marca, List<DbParameter> parametros, string valor)
        {
            // Example: with marca ':' and the process code already at index 0, the first call
            // yields ":p1", the next ":p2", and so on.
            string nombre = marca + "p" + parametros.Count;
            // A null value is stored as an empty string rather than DBNull.
            parametros.Add(CreateParam(factory, nombre, valor ?? string.Empty));
            return nombre;
        }


        /// <summary>
        /// Adds all given messages through the entity set and saves them in one read-committed
        /// transaction.
        /// </summary>
        public void InsertarMensajes(List<ProyeccionMensaje_MCL> Modelo)
        {
            // A separate context per call, disposed after the commit.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // The insert permission on the message table is checked before anything is added.
                Motor.Seguridad.Permiso("PROYECCIONMENSAJE_TCL", "I");

                // If SaveChanges throws, the commit is skipped and disposing the transaction rolls
                // it back.
                using (DbContextTransaction dbTran = BDContexto.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    // Every message in the list is added to the context in one call.
                    BDContexto.ProyeccionMensaje_MCL.AddRange(Modelo);
                    // All messages are saved in this one call, so either all of them are committed
                    // or none.
                    BDContexto.SaveChanges();
                    // The commit makes the saved messages permanent.
                    dbTran.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the process with Modelo's code, or null if none; the Vinculacion flag plays no
        /// part in the query.
        /// </summary>
        public ProyeccionProceso_MCL Seleccionar(ProyeccionProceso_MCL Modelo, bool Vinculacion = false)
        {
            // The permission check runs before the context is created.
            Motor.Seguridad.Permiso("PROYECCIONPROCESO_TCL", "S");
            // The context is disposed on return, so the entity comes back detached from any
            // context.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // Starts from the whole process set; the Where below narrows it before anything is
                // run.
                var Consulta = from cc in BDContexto.ProyeccionProceso_MCL
                               select cc;
                // Filters on the code in the query itself, so only the matching row is fetched.
                Consulta = Consulta.Where(x => x.CODPROYECCIONPROCESO == Modelo.CODPROYECCIONPROCESO);
                // Returns null when no process has that code.
                return Consulta.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns any one liquidation row of the process, or null when the process has none.
        /// </summary>
        public ProyeccionLiquidacion_MCL ExisteProyeccion(string CodProyeccionProceso)
        {
            // Checks the process select permission, not the liquidation one.
            Motor.Seguridad.Permiso("PROYECCIONPROCESO_TCL", "S");
            // A context for this lookup only, disposed on return.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // The query is composed here and runs only at FirstOrDefault.
                var Consulta = from cc in BDContexto.ProyeccionLiquidacion_MCL
                               select cc;
                // The code filter becomes part of the SQL.
                Consulta = Consulta.Where(x => x.CODPROYECCIONPROCESO == CodProyeccionProceso);
                // Only the first matching row is fetched; null means the process has no
                // liquidation rows.
                return Consulta.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns every liquidation row stored for the given process code.
        /// </summary>
        public List<ProyeccionLiquidacion_MCL> SeleccionarProyeccionDefinicion(string CodProyeccionProceso)
        {
            // The select permission on the liquidation table is checked before the query.
            Motor.Seguridad.Permiso("PROYECCIONLIQUIDACION_TCL", "S");
            // A per-call context; the returned rows are detached once it is disposed.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // Runs a single query and returns an empty list when the process has no rows.
                return BDContexto.ProyeccionLiquidacion_MCL.Where(pl => pl.CODPROYECCIONPROCESO == CodProyeccionProceso).ToList();
            }
        }

        /// <summary>
        /// Returns every message stored for the given process code.
        /// </summary>
        public List<ProyeccionMensaje_MCL> SeleccionarProyeccionMensaje(string CodProyeccionProceso)
        {
            // The select permission on the message table is checked before reading.
            Motor.Seguridad.Permiso("PROYECCIONMENSAJE_TCL", "S");
            // A context for this read only.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // Runs a single query and returns an empty list when there are no messages.
                return BDContexto.ProyeccionMensaje_MCL.Where(pm => pm.CODPROYECCIONPROCESO == CodProyeccionProceso).ToList();
            }
        }

        /// <summary>
        /// Translates a projection type name to its numeric code; an unknown name returns 0 because
        /// FirstOrDefault on decimal yields its default.
        /// </summary>
        public decimal ObtenerCodProyeccionTipo(string proyeccionTipo)
        {
            // A per-call context; no permission check is made here.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // Holds the result only so it can be returned in the same statement.
                decimal proyeccionTipoEstandar;

                // Only the code column is selected, so the database returns a single value.
                return proyeccionTipoEstandar = BDContexto.ProyeccionTipo_MCL
                    .Where(pm => pm.PROYECCIONTIPO == proyeccionTipo)  // Filtro en SQL
                    .Select(pm => pm.CODPROYECCIONTIPO)  // Selección en SQL
                    .FirstOrDefault();  // Devolverá directamente `decimal`
            }
        }

        /// <summary>
        /// Counts current staff holding the given cargo empresa and grade, using the acting post
        /// and its grade whenever CODENCARGO is set.
        /// </summary>
        public decimal SeleccionarConteoPlantaActual(string CodCargoEmpresa, string Grado)
        {
            // A fresh context for this count only.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // Matching rows are loaded into memory and counted there, and the int count is
                // returned widened to decimal.
                int Contador = (from vd in BDContexto.VinculacionDet_MPP
                                join v in BDContexto.vinculacion_MPP on new { vd.NUMVINCULACION, vd.CODEMPLEADO } equals new { v.NUMVINCULACION, v.CODEMPLEADO }
                                where (vd.CODENCARGO != null ? vd.CODENCARGO : vd.CODCARGOEMPRESA) == CodCargoEmpresa &&
                                      (vd.CODENCARGO != null ? vd.GRADOENCARGO : vd.GRADO) == Grado &&
                                      (v.RETIROFECHA == null || v.RETIROFECHA > DateTime.Now) &&
                                      vd.TIPOREG == 2 &&
                                      v.CODVINCULACIONESTADO == 1
                                select vd)
                                .ToList()
                                .Count();
                // Returns 0 when no staff member matches.
                return Contador;
            }
        }

        /// <summary>
        /// Deletes the process row with Modelo's code inside a read-committed transaction and
        /// reports true once it has been committed.
        /// </summary>
        public bool Eliminar(ProyeccionProceso_MCL Modelo)
        {
            // A context for the delete only, disposed afterwards.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // The delete permission ("D") is checked before the row is looked up.
                Motor.Seguridad.Permiso("PROYECCIONPROCESO_TCL", "D");

                // The transaction covers the lookup, the attach and the delete.
                using (DbContextTransaction dbTran = BDContexto.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    // Seleccionar loads through its own context, already disposed, so the entity
                    // comes back detached and must be attached here before Remove.
                    var Original = Seleccionar(Modelo);
                    // Attaching makes this context track the detached entity; if no row had the
                    // code, Original is null and this throws.
                    BDContexto.ProyeccionProceso_MCL.Attach(Original);
                    // Marks the row for deletion; nothing is sent until SaveChanges.
                    BDContexto.ProyeccionProceso_MCL.Remove(Original);
                    // Sends the DELETE inside the transaction opened above.
                    BDContexto.SaveChanges();
                    // Commits the delete.
                    dbTran.Commit();
                }
            }

            // Only reached when no step above threw.
            return true;
        }

        /// <summary>
        /// Deletes the process's liquidation rows whose cargo empresa, cargo and grade each appear
        /// among the values in CargoLista, running the DELETE over chunks of at most 1000 values
        /// per IN list.
        /// </summary>
        public void EliminarProcesoProyeccion(ProyeccionNominaProceso ModeloProceso, List<CargoE> CargoLista)
        {
            // The delete permission on the liquidation table is checked first.
            Motor.Seguridad.Permiso("PROYECCIONLIQUIDACION_TCL", "D");

            // A single context serves every chunked DELETE below.
            using (var BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // The raw connection supplies both the factory and the placeholder marker.
                var connection = BDContexto.Database.Connection;
                // The factory builds parameters for the same provider as this connection.
                var factory = DbProviderFactories.GetFactory(connection);
                // ':' for Oracle, '@' for any other provider, decided by the connection class
                // name.
                string marca = MarcaParametro(connection);

                // Duplicates are removed so each value takes one IN slot.
                var codCargos = CargoLista
                    .Select(x => x.CODCARGO)
                    .Distinct()
                    .ToList();
                // Distinct cargo empresa codes, split into chunks by the outer loop.
                var codCargoEmpresa = CargoLista
                    .Select(x => x.CODCARGOEMPRESA)
                    .Distinct()
                    .ToList();

                // Distinct grades; the three sets are separate, so any combination of a listed
                // cargo empresa, cargo and grade matches, not only the pairs that occur together
                // in CargoLista.
                var grados = CargoLista
                    .Select(x => x.GRADO)
                    .Distinct()
                    .ToList();

                // Placeholder name for the process code, e.g. ":CODPROYECCIONPROCESO" on Oracle.
                string proceso = marca + "CODPROYECCIONPROCESO";

                // Dividimos en bloques de 1000 para codCargoEmpresa (IN máx 1000)
                for (int j = 0; j < codCargoEmpresa.Count; j += 1000)
                {
                    // Example: 2500 distinct cargo empresa codes, 300 cargos and 10 grades give 3
                    // x 1 x 1 = 3 DELETE statements; an empty CargoLista skips all loops and
                    // deletes nothing.
                    var ceChunk = codCargoEmpresa.Skip(j).Take(1000).ToList();

                    // Dentro del bloque de codCargoEmpresa, dividimos codCargos y grados también en bloques de 1000
                    for (int i = 0; i < codCargos.Count; i += 1000)
                    {
                        // Cargos are chunked the same way, so every cargo chunk is paired with
                        // every cargo empresa chunk.
                        var codCargosChunk = codCargos.Skip(i).Take(1000).ToList();

                        for (int l = 0; l < grados.Count; l += 1000)
                        {
                            // Grades are chunked the same way; together the three loops cover
                            // every combination of chunks.
                            var gradosChunk = grados.Skip(l).Take(1000).ToList();

                            // A new list per statement, with the process code first, so the
                            // generated names restart at p1 for each DELETE.
                            var parameters = new List<DbParameter> { CreateParam(factory, proceso, ModeloProceso.CODPROYECCIONPROCESO ?? string.Empty) };
                            // Each value becomes its own named parameter, and the returned names
                            // are joined into the IN list.
                            var ceStr = string.Join(", ", ceChunk.Select(c => AgregarParametro(factory, marca, parameters, c)));
                            // Cargo names continue the numbering after the cargo empresa ones,
                            // e.g. :p4 after :p1 to :p3.
                            var codCargosStr = string.Join(", ", codCargosChunk.Select(c => AgregarParametro(factory, marca, parameters, c)));
                            // Grade names continue the same numbering, so no two placeholders in
                            // one statement share a name.
                            var gradosStr = string.Join(", ", gradosChunk.Select(g => AgregarParametro(factory, marca, parameters, g)));

                            // Only generated parameter names are spliced into the text; all values
                            // travel as parameters.
                            var SQLScript = $@"
                                                DELETE FROM ProyeccionLiquidacion_TCL
                                                WHERE CODPROYECCIONPROCESO = {proceso}
                                                AND CODCARGOEMPRESA IN ({ceStr})
                                                AND CODCARGO IN ({codCargosStr})
                                                AND GRADO IN ({gradosStr})";

                            // Each chunked statement is sent on its own, with no explicit
                            // transaction around the loops.
                            BDContexto.Database.ExecuteSqlCommand(SQLScript, parameters.ToArray());
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Deletes every liquidation row of the given process in one parameterized statement.
        /// </summary>
        public void EliminarProcesoProyeccion(string CodProyeccionProceso)
        {
            // The delete permission on the liquidation table is checked before the SQL is sent.
            Motor.Seguridad.Permiso("PROYECCIONLIQUIDACION_TCL", "D");

            // A context for this single statement.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // The connection gives the provider-specific factory and marker.
                var connection = BDContexto.Database.Connection;
                // The factory creates a parameter of the connection's own provider type.
                var factory = DbProviderFactories.GetFactory(connection);
                // The placeholder takes ':' or '@' to suit the provider, as in the chunked
                // overload.
                string CodProyeccionProcesoP = MarcaParametro(connection) + "CODPROYECCIONPROCESO";
                // The marker-prefixed name is both the placeholder in the text and the parameter
                // name.
                var SQLScript = @"  DELETE FROM ProyeccionLiquidacion_TCL
                                  WHERE CODPROYECCIONPROCESO = " + CodProyeccionProcesoP;
                // A null code is sent as an empty string, which matches no row that holds a real
                // code.
                BDContexto.Database.ExecuteSqlCommand(SQLScript, CreateParam(factory, CodProyeccionProcesoP, CodProyeccionProceso ?? string.Empty));
            }
        }

        /// <summary>
        /// Returns the name of the process with the given code, or null when none exists.
        /// </summary>
        public string ValidarEliminacion(string CodProyeccionProceso)
        {
            // A context for this lookup; no permission check is made.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // Only the name column is fetched.
                string Proceso = BDContexto.ProyeccionProceso_MCL
                    .Where(pm => pm.CODPROYECCIONPROCESO == CodProyeccionProceso)  // Filtro en SQL
                    .Select(pm => pm.PROYECCIONPROCESO)  // Selección en SQL
                    .FirstOrDefault();  // Devolverá directamente `string`

                // Returns null for an unknown code.
                return Proceso;
            }
        }

        /// <summary>
        /// Loads every message of the process and removes them in batches of batchSize, saving
        /// after each batch.
        /// </summary>
        public void EliminarProcesoMensajes(string CodProyeccionProceso)
        {
            // The delete permission on the message table is checked before loading.
            Motor.Seguridad.Permiso("PROYECCIONMENSAJE_TCL", "D");

            // A context for this delete only.
            using (BDContextoProyeccionNomina BDContexto = new BDContextoProyeccionNomina(Motor))
            {
                // All of the process's messages are loaded into memory first.
                var pml = BDContexto.ProyeccionMensaje_MCL.Where(pl => pl.CODPROYECCIONPROCESO == CodProyeccionProceso).ToList();
                // Uses the shared batchSize, 1000 unless InsertarProyeccion ran earlier on this
                // instance; e.g. 2300 messages give batches of 1000, 1000 and 300.
                for (int i = 0; i < pml.Count; i += batchSize)
                {
                    // Math.Min trims the last batch to the messages left so GetRange stays within
                    // the list.
                    var lote = pml.GetRange(i, Math.Min(batchSize, pml.Count - i));
                    // Marks the batch for deletion in the context.
                    BDContexto.ProyeccionMensaje_MCL.RemoveRange(lote);
                    // Each batch is saved separately, so a failure leaves earlier batches deleted.
                    BDContexto.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Lists the code and name of every process whose state is "P".
        /// </summary>
        public List<ProyeccionProcesoE> ProcesoProyeccion()
        {
            // Uses the shared read context; no permission check is made.
            var proceso = BDContexto.ProyeccionProceso_MCL
                .Where(PP => PP.ESTADO == "P")
                .Select(PP => new
                {
                    PP.CODPROYECCIONPROCESO,
                    PP.PROYECCIONPROCESO
                })
                .ToList();  // ← lo convertimos a memoria antes del Select

            // The remaining fields of each result are left at their defaults.
            var resultado = proceso.Select(x => new ProyeccionProcesoE
            {
                CODPROYECCIONPROCESO = x.CODPROYECCIONPROCESO,
                PROYECCIONPROCESO = x.PROYECCIONPROCESO
            }).ToList();

            // Returns an empty list when no process is in state "P".
            return resultado;
        }

        /// <summary>
        /// Returns cargo, grade, concept and message text for each message of the given process.
        /// </summary>
        public List<ProyeccionMensajeE> ProcesoMensaje(ProyeccionNominaProceso Modelo)
        {
            // Only the process's own messages are read, through the shared context.
            var proceso = BDContexto.ProyeccionMensaje_MCL
                .Where(PP => PP.CODPROYECCIONPROCESO == Modelo.CODPROYECCIONPROCESO)
                .Select(PP => new
                {
                    PP.CODPROYECCIONPROCESO,
                    PP.CODCARGO,
                    PP.CODCONCEPTO,
                    PP.GRADO,
                    PP.MENSAJE
                })
                .ToList();  // ← lo convertimos a memoria antes del Select

            // The process code is fetched but not copied into the result objects.
            var resultado = proceso.Select(x => new ProyeccionMensajeE
            {
                CODCARGO = x.CODCARGO,
                GRADO = x.GRADO,
                CODCONCEPTO = x.CODCONCEPTO,
                MENSAJE = x.MENSAJE
            }).ToList();

            // Returns one entry per stored message, in the order the query returned them.
            return resultado;
        }
        /// <summary>
        /// Returns the code, name and cut-off date of the process with the given code, as a list
        /// with zero or one entries.
        /// </summary>
        public List<ProyeccionProcesoE> SeleccionarProcesoProyeccion(string CodProyeccionProceso)
        {
            // Filters on the code in the query itself, through the shared context.
            var proceso = BDContexto.ProyeccionProceso_MCL
                .Where(PP => PP.CODPROYECCIONPROCESO == CodProyeccionProceso)
                .Select(PP => new
                {
                    PP.CODPROYECCIONPROCESO,
                    PP.PROYECCIONPROCESO,
                    PP.FECHACORTE
                })
                .ToList();  // ← Se ejecuta antes del Select de to object

            // Only code, name and cut-off date are filled in each result.
            var resultado = proceso.Select(x => new ProyeccionProcesoE
            {
                CODPROYECCIONPROCESO = x.CODPROYECCIONPROCESO,
                PROYECCIONPROCESO = x.PROYECCIONPROCESO,
                FECHACORTE = x.FECHACORTE
            }).ToList();

            // An empty list means the code does not exist.
            return resultado;
        }

        /// <summary>
        /// Returns one formula per concept of the given concept group, keeping the row with the
        /// lowest PRIORIDAD for each concept.
        /// </summary>
        public List<FormulaE> SeleccionarFormulacion(string CodConceptoGrupo)
        {
            // Sorting before grouping matters: GroupBy in memory keeps source order, so First
            // picks the lowest priority, e.g. concept X with priorities 3 and 1 keeps the
            // priority-1 formula.
            var agrupado = BDContexto.Formula_MRVCL
                .Where(f => f.CODCONCEPTOGRUPO == CodConceptoGrupo)
                .OrderBy(f => f.PRIORIDAD)
                .ToList() // se trae todo a memoria para poder hacer el agrupamiento
                .GroupBy(f => f.CODCONCEPTO)
                .Select(g => g.First())
                .Select(f => new
                {
                    f.CODCONCEPTO,
                    f.FORMULA,
                    f.PRIORIDADDESCUENTO,
                    f.TIPOCONCEPTO,
                    f.PRIORIDAD,
                    f.TIPORETACT
                })
                .ToList();

            // Results follow the groups' order of first appearance, i.e. ascending by each
            // concept's lowest priority.
            var resultado = agrupado.Select(x => new FormulaE
            {
                CODCONCEPTO = x.CODCONCEPTO,
                FORMULA = x.FORMULA,
                PRIORIDADDESCUENTO = x.PRIORIDADDESCUENTO,
                TIPOCONCEPTO = x.TIPOCONCEPTO,
                PRIORIDAD = x.PRIORIDAD,
                TIPORETACT = x.TIPORETACT
            }).ToList();

            // An unknown group returns an empty list.
            return resultado;
        }

        /// <summary>
        /// Returns one value per variable valid on FechaIni, preferring the value not bound to any
        /// scheme.
        /// </summary>
        public List<(string CODVARIABLE, decimal VALOR)> CargarVariables(DateTime FechaIni)
        {

            // A row is valid if it starts on or before FechaIni and either has no end or ends on
            // or after it.
            var variablesQuery = BDContexto.VariableEsquema_MCL
                .Where(VE => VE.FECHAINI <= FechaIni && (VE.FECHAFIN >= FechaIni || VE.FECHAFIN == null))
                .Select(VE => new
                {
                    VE.CODVARIABLE,
                    VE.VALOR,
                    VE.FECHAFIN,
                    VE.CODESQUEMA
                })
                .ToList();

            // Primero seleccionar el valor base (sin esquema)
            var variables = variablesQuery
                .GroupBy(x => x.CODVARIABLE)
                .Select(g =>
                {
                    // Example: variable X with rows (scheme null, 10) and (scheme 3, 12) returns
                    // 10; with only the scheme-3 row it returns 12.
                    var baseValue = g.FirstOrDefault(x => x.CODESQUEMA == null);
                    // Without a scheme-free row, the first loaded row wins, whichever scheme it
                    // belongs to.
                    return baseValue != null
                        ? (g.Key, baseValue.VALOR)
                        : (g.Key, g.First().VALOR);
                })
                .ToList();

            // Variables with no valid row on FechaIni are absent from the list.
            return variables;
        }

        /// <summary>
        /// Lists each scheme used by at least one detail row with TIPOREG 2, once each.
        /// </summary>
        public List<EsquemaE> SeleccionarEsquemas()
        {
            // Consulta en la base de datos con todos los filtros posibles
            var query = BDContexto.EsquemaP_MCL
                .Join(BDContexto.VinculacionDet_MPP,
                    E => E.CODESQUEMA,
                    VD => VD.CODESQUEMA,
                    (E, VD) => new { E, VD })
                .Where(x => x.VD.TIPOREG == 2) // Este filtro todavía se puede aplicar en la consulta SQL
                .Select(x => new
                {
                    x.E.CODESQUEMA,
                    x.E.ESQUEMA
                })
                .Distinct();  // Aplica DISTINCT a nivel de consulta antes de materializarla

            // Proyección final seccionada en memoria
            return query
                .ToList()
                .Select(x => new EsquemaE
                {
                    CODESQUEMA = x.CODESQUEMA,
                    ESQUEMA = x.ESQUEMA
                }).ToList();
        }

        /// <summary>
        /// Lists each branch used by at least one detail row with TIPOREG 2, once each.
        /// </summary>
        public List<SucursalE> SeleccionarSucursales()
        {
            // Consulta en la base de datos con todos los filtros posibles
            var query = BDContexto.Sucursal_MPP
                .Join(BDContexto.VinculacionDet_MPP,
                    S => S.CODSUCURSAL,
                    VD => VD.CODSUCURSAL,
                    (S, VD) => new { S, VD })
                .Where(x => x.VD.TIPOREG == 2) // Este filtro todavía se puede aplicar en la consulta SQL
                .Select(x => new
                {
                    x.S.CODSUCURSAL,
                    x.S.SUCURSAL
                })
                .Distinct();  // Aplica DISTINCT a nivel de consulta antes de materializarla

            // Proyección final seccionada en memoria
            return query
                .ToList()
                .Select(x => new SucursalE
                {
                    CODSUCURSAL = x.CODSUCURSAL,
                    SUCURSAL = x.SUCURSAL
                }).ToList();
        }
            /// <summary>
        /// Cargos (cargo empresa y grado) de la planta actual: detalles vigentes (TIPOREG 2) de vinculaciones activas sin retiro
        /// o con retiro futuro, con el cargo del encargo cuando lo hay (como SeleccionarConteoPlantaActual).
        /// </summary>
        private IQueryable<FendaNo.Modelo.Pensionado.VinculacionDet_MPP> PlantaActual()
        {
            // Returned unexecuted, so callers can add filters before it is run in CargosPlanta.
            return from vd in BDContexto.VinculacionDet_MPP
                   join v in BDContexto.vinculacion_MPP on new { vd.NUMVINCULACION, vd.CODEMPLEADO } equals new { v.NUMVINCULACION, v.CODEMPLEADO }
                   where (v.RETIROFECHA == null || v.RETIROFECHA > DateTime.Now) &&
                         vd.TIPOREG == 2 &&
                         v.CODVINCULACIONESTADO == 1
                   select vd;
        }

        /// <summary>
        /// Valores vigentes a FechaIni de cada par cargo empresa y grado de la planta dada, sin repetidos.
        /// </summary>
        private List<CargoE> CargosPlanta(IQueryable<FendaNo.Modelo.Pensionado.VinculacionDet_MPP> Planta, DateTime FechaIni)
        {
            // Distinct pairs are computed in SQL; each pair then triggers its own query, e.g.
            // three pairs run three further queries.
            var Pares = Planta.Select(vd => new
            {
                CODCARGOEMPRESA = vd.CODENCARGO != null ? vd.CODENCARGO : vd.CODCARGOEMPRESA,
                GRADO = vd.CODENCARGO != null ? vd.GRADOENCARGO : vd.GRADO
            }).Distinct().ToList();
            // Results from every pair are collected into this one list.
            List<CargoE> Cargos = new List<CargoE>();
            // If a pair's grade is null or empty, SeleccionarCargosProyeccion returns every grade
            // of that cargo empresa.
            foreach (var Par in Pares)
                Cargos.AddRange(SeleccionarCargosProyeccion(Par.CODCARGOEMPRESA, Par.GRADO, FechaIni));
            // Returns an empty list when the planta has no rows.
            return Cargos;
        }

        /// <summary>
        /// Cargos de la planta actual con sus valores vigentes a la fecha de corte.
        /// </summary>
        public List<CargoE> SeleccionarCargosActivos(DateTime FechaIni)
        {
            // Uses the unfiltered planta of active staff.
            return CargosPlanta(PlantaActual(), FechaIni);
        }

        /// <summary>
        /// Todos los cargos empresa, con o sin planta, con los valores de cada grado vigentes a la fecha de corte.
        /// </summary>
        public List<CargoE> SeleccionarCargosActivosAll(DateTime FechaIni)
        {
            // Yields one entry per valid value row of each cargo empresa's cargo, so a cargo with
            // five graded values gives five entries.
            return (from ce in BDContexto.CargoEmpresaProyeccion_MPP.AsNoTracking()
                    join cv in BDContexto.CargoValor_MPP.AsNoTracking() on ce.CODCARGO equals cv.CODCARGO
                    where cv.FECHAINI <= FechaIni && (cv.FECHAFIN == null || cv.FECHAFIN >= FechaIni)
                    select new { ce.CODCARGOEMPRESA, cv })
                    .ToList()
                    .Select(x => NuevoCargo(x.CODCARGOEMPRESA, x.cv))
                    .ToList();
        }

        /// <summary>
        /// Cargos de la planta actual de un esquema.
        /// </summary>
        public List<CargoE> SeleccionarCargosActivosEsquema(DateTime FechaIni, decimal CodEsquema)
        {
            // The scheme filter is added to the planta query before it runs.
            return CargosPlanta(PlantaActual().Where(vd => vd.CODESQUEMA == CodEsquema), FechaIni);
        }

        /// <summary>
        /// Cargos de la planta actual del centro de costo del proceso (CodCentroCosto).
        /// </summary>
        public List<CargoE> SeleccionarCargosActivosCentroCosto(DateTime FechaIni, ProyeccionNominaProceso Modelo)
        {
            // The code is copied to a local so the query uses it as a parameter value.
            string CodCentroCosto = Modelo.CodCentroCosto;
            // The cost-centre filter is added before CargosPlanta runs the query.
            return CargosPlanta(PlantaActual().Where(vd => vd.CODCENTROCOSTO == CodCentroCosto), FechaIni);
        }

        /// <summary>
        /// Cargos de la planta actual de una sucursal.
        /// </summary>
        public List<CargoE> SeleccionarCargosActivoSucursal(DateTime FechaIni, decimal? CodSucursal)
        {
            // The branch filter is applied the same way as the scheme and cost-centre filters.
            return CargosPlanta(PlantaActual().Where(vd => vd.CODSUCURSAL == CodSucursal), FechaIni);
        }

        /// <summary>
        /// Valores vigentes a FechaIni de un cargo empresa; con Grado vacio, los de todos sus grados.
        /// </summary>
        public List<CargoE> SeleccionarCargosProyeccion(string CodCargoEmpresa, string Grado, DateTime FechaIni)
        {
            // Decided in C# and sent as a constant, e.g. Grado "" or null returns every valid
            // grade, while "05" returns only grade 05.
            bool TodosGrados = string.IsNullOrEmpty(Grado);
            // Read without tracking, so the shared context does not hold these rows.
            return (from ce in BDContexto.CargoEmpresaProyeccion_MPP.AsNoTracking()
                    join cv in BDContexto.CargoValor_MPP.AsNoTracking() on ce.CODCARGO equals cv.CODCARGO
                    where ce.CODCARGOEMPRESA == CodCargoEmpresa &&
                          (TodosGrados || cv.GRADO == Grado) &&
                          cv.FECHAINI <= FechaIni && (cv.FECHAFIN == null || cv.FECHAFIN >= FechaIni)
                    select new { ce.CODCARGOEMPRESA, cv })
                    .ToList()
                    .Select(x => NuevoCargo(x.CODCARGOEMPRESA, x.cv))
                    .ToList();
        }

        /// <summary>
        /// Copies the value row's fields into a result, taking CODCARGOEMPRESA from the caller
        /// because the value row is keyed by cargo.
        /// </summary>
        private static CargoE NuevoCargo(string CodCargoEmpresa, CargoValor_MPP Valor)
        {
            // Only the listed fields are set; the rest keep their defaults.
            return new CargoE
            {
                CODCARGO = Valor.CODCARGO,
                CODCARGOEMPRESA = CodCargoEmpresa,
                FECHAINI = Valor.FECHAINI,
                FECHAFIN = Valor.FECHAFIN,
                BASICO = Valor.BASICO,
                BASICOANT = Valor.BASICOANT,
                GRADO = Valor.GRADO,
                CODESQUEMA = Valor.CODESQUEMA,
                PORCENTAJESGP = Valor.PORCENTAJESGP,
                PORCENTAJERP = Valor.PORCENTAJERP
            };
        }

        /// <summary>
        /// Arbol de seleccion: cada cargo empresa con los grados que tienen valor vigente a la fecha (hoy si no se da),
        /// con el nombre del cargo y la descripcion del grado.
        /// </summary>
        public async System.Threading.Tasks.Task<List<TreeNode>> SeleccionarCargosProyeccionArbol(DateTime Fechaini = default)
        {
            // A default argument means today's date.
            DateTime Fecha = Fechaini == default(DateTime) ? DateTime.Today : Fechaini;
            // The left join keeps grades missing from the grade table.
            var Nodos = await (from ce in BDContexto.CargoEmpresaProyeccion_MPP.AsNoTracking()
                               join cv in BDContexto.CargoValor_MPP.AsNoTracking() on ce.CODCARGO equals cv.CODCARGO
                               join g in BDContexto.Grado_MPP.AsNoTracking() on cv.GRADO equals g.CODGRADO into grados
                               from g in grados.DefaultIfEmpty()
                               where cv.FECHAINI <= Fecha && (cv.FECHAFIN == null || cv.FECHAFIN >= Fecha)
                               select new TreeNode
                               {
                                   // Distinct collapses value rows that differ only in columns not
                                   // selected, so each cargo empresa and grade appears once.
                                   CODCARGOEMPRESA = ce.CODCARGOEMPRESA,
                                   CARGOEMPRESA = ce.CARGOEMPRESA,
                                   GRADO = cv.GRADO,
                                   GRADODESCRIPCION = g == null ? cv.GRADO : g.GRADO
                               }).Distinct().OrderBy(n => n.CARGOEMPRESA).ThenBy(n => n.GRADO).ToListAsync();
            // Nodes are sorted by cargo empresa name, then by grade code.
            return Nodos;
        }
    }

}
