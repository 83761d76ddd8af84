/*
 * Copies garnishment bundles, third-party records and factors between databases, and keeps a
 * per-destination timestamp of the last sync. Methods that take an optional Motor open a
 * short-lived FMContexto on that Motor, or on the instance's Motor when null, so they can read
 * from another database. The other methods share the long-lived _contexto created in the
 * constructor. The bundle read by CargarEmbargoNovedadLista has the same shape that
 * AgregarEmbargoNovedad inserts. The two cleanup paths empty the same five garnishment tables,
 * child rows before their parents.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Factor_MFM = FendaNo.Modelo.FM.Factor_MFM;
using EmbargoAplica_MFM = FendaNo.Modelo.FM.EmbargoAplica_MFM;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;

namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Gets Motor from BaseBD; disposing an instance also disposes the shared context.
    /// </summary>
    public class SincronizarDatosBD : BaseBD
    {
        #region Constructor

        /// <summary>
        /// Long-lived context used by every method without a motor parameter. Its change tracker
        /// keeps loaded entities between calls until Dispose releases it.
        /// </summary>
        private FMContexto _contexto;

        public SincronizarDatosBD(Motor motor)
            : base(motor)
        {
            _contexto = new FMContexto(Motor);
        }

        /// <summary>
        /// Only a managed dispose releases the context. The field is cleared in both paths before
        /// BaseBD does its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }

            _contexto = null;
            base.Dispose(disposing);
        }

        #endregion Constructor

        #region SincronizarDatos_MFM

        /// <summary>
        /// Returns the sync row for destino, or null when there is none. The context lives only for
        /// this call, so no open context tracks the returned entity.
        /// </summary>
        public SincronizacionDatos_MFM CargarSincronizarDatos(string destino, Motor motor = null)
        {
            using (var contexto = new FMContexto(motor ?? Motor))
            {
                return contexto.SincronizacionDatos_MFM.FirstOrDefault(x => x.DESTINO == destino);
            }
        }

        /// <summary>
        /// Upsert keyed by DESTINO. The first call for a destination inserts a row and later calls
        /// overwrite FECHASINCRONIZACION. If several rows share a DESTINO, only the first one found
        /// is updated.
        /// </summary>
        public void ActualizarSincronizarDatos(string destino, DateTime fecha, Motor motor = null)
        {
            using (var contexto = new FMContexto(motor ?? Motor))
            {
                SincronizacionDatos_MFM registro = contexto.SincronizacionDatos_MFM
                    .FirstOrDefault(x => x.DESTINO == destino);

                if (registro == null)
                {
                    registro = new SincronizacionDatos_MFM { DESTINO = destino, FECHASINCRONIZACION = fecha };
                    contexto.SincronizacionDatos_MFM.Add(registro);
                }
                else
                {
                    registro.FECHASINCRONIZACION = fecha;
                }

                contexto.SaveChanges();
            }
        }

        #endregion SincronizarDatos_MFM

        /// <summary>
        /// Returns null when no employee has that code.
        /// </summary>
        public Empleado_MPP CargarEmpleado(decimal codEmpleado)
        {
            return _contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// Several members can share one document type and number, and the one with the highest
        /// CODAFILIADO wins. For example, codes 10 and 14 return 14. The sorting runs in memory
        /// after ToList.
        /// </summary>
        public Afiliado_MFM CargarAfiliado(decimal codTipoDocumento, string numeroDocumento)
        {
            var lista = _contexto.Afiliado_MFM.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento).ToList();
            return lista?.OrderByDescending(x => x.CODAFILIADO).FirstOrDefault();
        }

        /// <summary>
        /// ESTADO and ESTADODESCRIPCION are joined with the operator from Motor.Sql.Concat(), so
        /// the query follows whichever engine Motor targets. There is no separator, so the two
        /// values run together. Returns null when no process matches.
        /// </summary>
        public string ProcesoEstadoDescripcion(long codProceso)
        {
            return _contexto.Database.SqlQuery<string>(
                $"SELECT ESTADO {Motor.Sql.Concat()} ESTADODESCRIPCION " +
                $"AS ESTADODESCRIPCION FROM PROCESO_TH WHERE CODPROCESO = {codProceso}").FirstOrDefault();
        }

        /// <summary>
        /// Loads the whole table into memory from the chosen database.
        /// </summary>
        public List<Terceros_MFM> CargarTerceroLista(Motor motor = null)
        {
            using (var contexto = new FMContexto(motor ?? Motor))
            {
                return contexto.Terceros_MFM.ToList();
            }
        }

        /// <summary>
        /// Loads the whole table into memory from the chosen database.
        /// </summary>
        public List<Factor_MFM> CargarFactorLista(Motor motor = null)
        {
            using (var contexto = new FMContexto(motor ?? Motor))
            {
                return contexto.Factor_MFM.ToList();
            }
        }

        /// <summary>
        /// Deletes every garnishment of one member and its dependents, child rows before the rows
        /// they reference. The order is documents, EmbargoAplica rows, the pension links of each
        /// deduction, the deductions (CODORIGEN 2 with DETORIGEN equal to a garnishment code), and
        /// finally the garnishments themselves.
        /// </summary>
        public void LimpiarEmbargoNovedadAfiliado(decimal codAfiliado)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                var listaEmbargo = _contexto.Embargo_MFM.Where(x => x.CODAFILIADO == codAfiliado).ToList();
                // A member with no garnishments returns before any delete. The transaction is then
                // disposed uncommitted, with nothing to undo.
                if (listaEmbargo == null || !listaEmbargo.Any()) return;
                var listaEmbargoId = listaEmbargo.Select(x => x.CODEMBARGO).ToList();
                // DOCUMENTO_EMBARGO
                var documentoEmbargoLista = _contexto.DocumentoEmbargo_MFM.Where(x => listaEmbargoId.Contains(x.CODEMBARGO)).ToList();
                _contexto.DocumentoEmbargo_MFM.RemoveRange(documentoEmbargoLista ?? new List<DocumentoEmbargo_MFM>());
                _contexto.SaveChanges();
                // EMBARGO_APLICA
                var embargoAplicaLista = _contexto.EmbargoAplica_MFM.Where(x => listaEmbargoId.Contains(x.CODEMBARGO)).ToList();
                _contexto.EmbargoAplica_MFM.RemoveRange(embargoAplicaLista ?? new List<EmbargoAplica_MFM>());
                _contexto.SaveChanges();
                // NOVPERIODICA
                var novPeriodicaLis = _contexto.NovPeriodica_MFM.Where(x => x.CODORIGEN == 2 && listaEmbargoId.Contains(x.DETORIGEN ?? 0)).ToList();
                if (novPeriodicaLis != null && novPeriodicaLis.Any())
                {
                    foreach (var item in novPeriodicaLis)
                    {
                        // NOVEDADVINCULACIONPENSION
                        var novedadVinculacionPensionLista = _contexto.NovedadVinculacionPension_MFM.Where(x => x.CODNOVPERIODICA == item.CODNOVPERIODICA).ToList();
                        _contexto.NovedadVinculacionPension_MFM.RemoveRange(novedadVinculacionPensionLista ?? new List<NovedadVinculacionPension_MFM>());
                        // Each deduction's links are saved as a separate batch, but all batches
                        // run in the same transaction.
                        _contexto.SaveChanges();
                    }
                    _contexto.NovPeriodica_MFM.RemoveRange(novPeriodicaLis);
                    _contexto.SaveChanges();
                }
                _contexto.Embargo_MFM.RemoveRange(listaEmbargo);
                _contexto.SaveChanges();

                // If any earlier step throws, Commit is skipped, and disposing the transaction
                // rolls back every delete made inside it.
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Empties the five garnishment tables for all members, in the same child-first order as
        /// the per-member delete. Each table is copied before it is truncated.
        /// </summary>
        public void LimpiarEmbargoNovedad()
        {
            LimpiarEmbargoNovedad("DOCUMENTOEMBARGO_TFM");
            LimpiarEmbargoNovedad("EMBARGOAPLICA_TFM");
            // The pension-link table gets an explicit copy name instead of the default
            // NOVEDADVINCULACIONPENSION_TFM_CP.
            LimpiarEmbargoNovedad("NOVEDADVINCULACIONPENSION_TFM", "NOVEDADVINCULACIONPENSION_TCP");
            LimpiarEmbargoNovedad("NOVPERIODICA_TFM");
            LimpiarEmbargoNovedad("EMBARGO_TFM");
        }

        /// <summary>
        /// Backs up and truncates one table. It stops early on an empty table and rebuilds the copy
        /// with CREATE TABLE AS SELECT. It then disables every foreign key that references the
        /// table's primary key, because Oracle refuses TRUNCATE while enabled references exist.
        /// After truncating, it enables those keys again.
        /// </summary>
        private void LimpiarEmbargoNovedad(string tableName, string tableNameCopy = "")
        {
            decimal numeroRegistro = _contexto.Database.SqlQuery<decimal>($"SELECT COUNT(*) CANTIDAD FROM {tableName}").FirstOrDefault();
            if (numeroRegistro <= 0) return;
            // 2. Copia de seguridad
            string existe;
            // An existing copy is dropped first because CREATE TABLE fails when the name is
            // already taken. The copy therefore holds only the data from just before this
            // truncation.
            if (string.IsNullOrWhiteSpace(tableNameCopy)) tableNameCopy = $"{tableName}_CP";
            existe = _contexto.Database.SqlQuery<string>($"SELECT 'S' EXISTE FROM USER_TABLES WHERE TABLE_NAME = '{tableNameCopy}'").FirstOrDefault();
            if (existe == "S") _contexto.Database.ExecuteSqlCommand($"DROP TABLE {tableNameCopy}");
            _contexto.Database.ExecuteSqlCommand($"CREATE TABLE {tableNameCopy} AS SELECT * FROM {tableName}");
            // 3. Obtiene Clave Foranea Referencia.
            var clavePrimaria = _contexto.Database.SqlQuery<string>($@"SELECT CONSTRAINT_NAME FROM USER_CONSTRAINTS WHERE TABLE_NAME = '{tableName}' AND CONSTRAINT_TYPE = 'P'").FirstOrDefault();
            List<string> listaClaveForanea = new List<string>();
            // 4. Deshabilita claves foraneas
            if (!string.IsNullOrWhiteSpace(clavePrimaria))
            {
                // Each row is packed as "TABLE|CONSTRAINT" and split on '|' below.
                // R_CONSTRAINT_NAME selects the constraints whose referenced key is this primary
                // key; for example, a row T|C disables C on table T.
                listaClaveForanea = _contexto.Database.SqlQuery<string>($"SELECT TABLE_NAME {Motor.Sql.Concat()} '|' {Motor.Sql.Concat()} CONSTRAINT_NAME CADENA FROM USER_CONSTRAINTS WHERE R_CONSTRAINT_NAME = '{clavePrimaria}'").ToList();
                foreach (var claveForanea in listaClaveForanea ?? new List<string>())
                {
                    _contexto.Database.ExecuteSqlCommand($"ALTER TABLE {claveForanea.Split('|')[0]} DISABLE CONSTRAINT {claveForanea.Split('|')[1]}");
                }
            }
            // 5. Limpia la Tabla
            _contexto.Database.ExecuteSqlCommand($"TRUNCATE TABLE {tableName}");
            // 6. Habilita claves foraneas
            if (!string.IsNullOrWhiteSpace(clavePrimaria))
            {
                // Enabling a constraint validates the child rows that already exist. The public
                // overload empties the referencing tables first, so by this point they hold no
                // rows that could fail the check.
                foreach (var claveForanea in listaClaveForanea)
                {
                    _contexto.Database.ExecuteSqlCommand($"ALTER TABLE {claveForanea.Split('|')[0]} ENABLE CONSTRAINT {claveForanea.Split('|')[1]}");
                }
            }
        }

        /// <summary>
        /// Garnishments (of one member, or all when codAfiliado is null) with their deductions
        /// (NOVPERIODICA of origin 2), pension links, EmbargoAplica and documents: the bundle that
        /// AgregarEmbargoNovedad inserts on the other side. Unless sincronizarTodo, only those whose
        /// garnishment or deductions changed after fechaSincronizacion. A short-lived context is opened
        /// on the given Motor, or on this instance's Motor when null.
        /// </summary>
        public List<EmbargoNovedad_M> CargarEmbargoNovedadLista(decimal? codAfiliado, bool sincronizarTodo, DateTime fechaSincronizacion, Motor motor = null)
        {
            using (var contexto = new FMContexto(motor ?? Motor))
            {
                // Builds one row per garnishment, holding its own modification date and the latest
                // date among its deductions. Max over DateTime? yields null for a garnishment with
                // no deductions instead of throwing.
                var fechas = (from e in contexto.Embargo_MFM
                              where !codAfiliado.HasValue || e.CODAFILIADO == codAfiliado.Value
                              select new EmbargoNovedadFecha_M
                              {
                                  CodEmbargo = e.CODEMBARGO,
                                  FechaModificacionEmbargo = e.FECHAMODIFICACION,
                                  FechaModificacionNovedad = contexto.NovPeriodica_MFM
                                      .Where(n => n.CODORIGEN == 2 && n.DETORIGEN == e.CODEMBARGO)
                                      .Max(n => (DateTime?)n.FECHAMODIFICACION)
                              }).ToList();

                // A comparison with a null date is false, so a garnishment without deductions
                // passes only on its own date. For example, with a sync time T, a garnishment
                // changed before T that has one deduction changed after T is kept.
                if (!sincronizarTodo)
                    fechas = fechas.Where(x => x.FechaModificacionEmbargo > fechaSincronizacion
                                            || x.FechaModificacionNovedad > fechaSincronizacion).ToList();

                List<EmbargoNovedad_M> lista = new List<EmbargoNovedad_M>();
                foreach (var item in fechas)
                {
                    // This filtering runs in memory after the first query. Each garnishment that
                    // is kept then costs several more queries for its deductions, links,
                    // EmbargoAplica and documents.
                    var novPeriodicaLista = contexto.NovPeriodica_MFM.Where(x => x.CODORIGEN == 2 && x.DETORIGEN == item.CodEmbargo).ToList();
                    // Embargo uses First because the code comes from the query above. Only one
                    // EmbargoAplica is taken per garnishment, or null when there is none.
                    lista.Add(new EmbargoNovedad_M
                    {
                        Embargo = contexto.Embargo_MFM.First(x => x.CODEMBARGO == item.CodEmbargo),
                        NovPeriodicaLista = novPeriodicaLista.Select(x => new NovedadVinculacion_M
                        {
                            NovPeriodica = x,
                            NovedadVinculacionPensionLista = contexto.NovedadVinculacionPension_MFM.Where(y => y.CODNOVPERIODICA == x.CODNOVPERIODICA).ToList()
                        }).ToList(),
                        EmbargoAplica = contexto.EmbargoAplica_MFM.FirstOrDefault(x => x.CODEMBARGO == item.CodEmbargo),
                        DocumentoEmbargoLista = contexto.DocumentoEmbargo_MFM.Where(x => x.CODEMBARGO == item.CodEmbargo).ToList()
                    });
                }

                return lista;
            }
        }

        /// <summary>
        /// Inserts a bundle in parent-to-child order, saving after each step so parent rows are
        /// written before the rows that point to them. A single transaction covers every step, and
        /// disposing it without Commit rolls back all inserts made so far.
        /// </summary>
        public void AgregarEmbargoNovedad(EmbargoNovedad_M embargoNovedad)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                _contexto.Embargo_MFM.Add(embargoNovedad.Embargo);
                _contexto.SaveChanges();
                // NovPeriodicaLista must not be null here. All of its deductions are saved before
                // any of their pension links.
                _contexto.NovPeriodica_MFM.AddRange(embargoNovedad.NovPeriodicaLista.Select(x => x.NovPeriodica));
                _contexto.SaveChanges();
                foreach (var item in embargoNovedad.NovPeriodicaLista)
                {
                    // A null link list is treated as empty.
                    _contexto.NovedadVinculacionPension_MFM.AddRange(item.NovedadVinculacionPensionLista ?? new List<NovedadVinculacionPension_MFM>());
                    _contexto.SaveChanges();
                }
                // EmbargoAplica is optional, matching the FirstOrDefault on the reading side.
                if (embargoNovedad.EmbargoAplica != null)
                {
                    _contexto.EmbargoAplica_MFM.Add(embargoNovedad.EmbargoAplica);
                    _contexto.SaveChanges();
                }
                _contexto.DocumentoEmbargo_MFM.AddRange(embargoNovedad.DocumentoEmbargoLista ?? new List<DocumentoEmbargo_MFM>());
                _contexto.SaveChanges();
                transaccion.Commit();
            }
        }

        /// <summary>
        /// AddOrUpdate matches on the entity key. It inserts when the key is absent and otherwise
        /// overwrites the row with the values from tercero.
        /// </summary>
        public void ActualizarTercero(Terceros_MFM tercero)
        {
            _contexto.Terceros_MFM.AddOrUpdate(tercero);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Mirrors a Terceros_MFM record into Terceros_MCL field by field. An existing row keeps
        /// its FECHACREACION while a new one gets the current time. FECHAMODIFICACION is set to the
        /// current time in both cases.
        /// </summary>
        public void ActualizarTerceroOtro(Terceros_MFM tercero)
        {
            var registro = _contexto.Terceros_MCL.FirstOrDefault(x => x.CODTERCERO == tercero.CODTERCERO);
            // The I/U flag only chooses the creation date below; AddOrUpdate decides between
            // insert and update by key on its own.
            string accion = registro == null ? "I" : "U";
            Terceros_MCL info = new Terceros_MCL
            {
                CODTERCERO = tercero.CODTERCERO,
                TERCERO = tercero.TERCERO,
                NIT = tercero.NIT,
                DV = tercero.DV,
                TIPO = tercero.TIPO,
                PUBLICA = tercero.PUBLICA,
                CODCIUDAD = tercero.CODCIUDAD,
                DIRECCION = tercero.DIRECCION,
                TELEFONO = tercero.TELEFONO,
                FAX = tercero.FAX,
                CODALTERNO = tercero.CODALTERNO,
                TERCEROSIGLA = tercero.TERCEROSIGLA,
                ESFONDO = tercero.ESFONDO,
                ESJUZGADO = tercero.ESJUZGADO,
                ESOTRO = tercero.ESOTRO,
                CODBANCO = tercero.CODBANCO,
                NUMCUENTA = tercero.NUMCUENTA,
                CUENTATIPO = tercero.CUENTATIPO,
                TIPODOCUMENTO = tercero.TIPODOCUMENTO,
                TIPOPERSONA = tercero.TIPOPERSONA,
                PRIMERNOMBRE = tercero.PRIMERNOMBRE,
                SEGUNDONOMBRE = tercero.SEGUNDONOMBRE,
                PRIMERAPELLIDO = tercero.PRIMERAPELLIDO,
                SEGUNDOAPELLIDO = tercero.SEGUNDOAPELLIDO,
                CODPAIS = tercero.CODPAIS,
                CODCIUDADTELEFONO = tercero.CODCIUDADTELEFONO,
                CELULAR = tercero.CELULAR,
                EMAIL = tercero.EMAIL,
                CODACTIVIDAD = tercero.CODACTIVIDAD,
                USUARIO = tercero.USUARIO,
                FECHACREACION = accion == "I" ? DateTime.Now : registro.FECHACREACION,
                FECHAMODIFICACION = DateTime.Now,
                CODDIRECCION = tercero.CODDIRECCION
            };
            _contexto.Terceros_MCL.AddOrUpdate(info);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Uses the same key-based upsert as ActualizarTercero, applied to factor records.
        /// </summary>
        public void ActualizarFactor(Factor_MFM factor)
        {
            _contexto.Factor_MFM.AddOrUpdate(factor);
            _contexto.SaveChanges();
        }
    }
}
