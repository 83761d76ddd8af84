/*
 * An Entity Framework context for either Oracle or SQL Server that writes an audit trail around
 * each save. The engine object passed to the constructor supplies the connection string, the
 * database type and the audit services. SaveChanges reads the change tracker first: it takes the
 * deleted, modified and added entries and builds before/after JSON for rows whose values really
 * changed. Only after base.SaveChanges reports at least one affected row does it write audit
 * entries, in this order: deletions, modifications, additions. When the engine reports the
 * GALBEDEX schema, the same flow runs with a different table naming and audit call.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;

namespace EVROLIN.HG.BD.Contexto
{
    [DbConfigurationType(typeof(BDConfig))]
    public class HGContextoBase : DbContext
    {
        private Motor motor;

        /// <summary>
        /// The connection string comes from the engine's certificate, so the engine and its
        /// certificate must be non-null before the base constructor runs.
        /// </summary>
        public HGContextoBase(Motor motor) : base(motor.Certificado.CadenaConexion)
        {
            this.motor = motor;
            // Passing null turns off database initialization, so EF never creates or migrates the
            // schema.
            Database.SetInitializer<HGContextoBase>(null);

            // DefaultConnectionFactory is a static EF setting, so each new context resets it for
            // the whole process.
            if (motor.Certificado.TipoBD == EnumTipoBD.Oracle)
                Database.DefaultConnectionFactory = new Oracle.ManagedDataAccess.EntityFramework.OracleConnectionFactory();
            else
                Database.DefaultConnectionFactory = new SqlConnectionFactory();
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // With the OracleClient provider the default schema is set to empty instead of EF's
            // default.
            if (motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
                modelBuilder.HasDefaultSchema(string.Empty);

            base.OnModelCreating(modelBuilder);
        }

        public override int SaveChanges()
        {
            if (motor.EsEsquemaGALBEDEX)
                return SaveChangesGALBEDEX();

            // Deleted and modified entries must be captured before the save, because
            // base.SaveChanges detaches deleted entries and resets modified ones to Unchanged.
            var eliminados = ChangeTracker.Entries().Where(p => p.State == EntityState.Deleted).ToList();
            var modificados = ChangeTracker.Entries().Where(p => p.State == EntityState.Modified).ToList();
            bool hayCambios = false;
            List<Tuple<decimal, string, string, string, string, string>> listaModificados = new List<Tuple<decimal, string, string, string, string, string>>();

            foreach (var entity in modificados)
            {
                hayCambios = false;
                // An entry can be in the Modified state with no real change. Values are compared
                // as case-sensitive strings, with null written as "NULL". For example, 5 to 5
                // finds no change and writes no audit, while "abc" to "ABC" counts as a change.
                // The loop stops at the first difference.
                foreach (string prop in entity.OriginalValues.PropertyNames)
                {
                    string original = entity.OriginalValues[prop] == null ? "NULL" : entity.OriginalValues[prop].ToString();
                    string nuevo = entity.CurrentValues[prop] == null ? "NULL" : entity.CurrentValues[prop].ToString();

                    if (string.Compare(original, nuevo, false) != 0)
                    {
                        hayCambios = true;
                        break;
                    }
                }

                if (hayCambios)
                {
                    // The version is the last two characters of the entity type name and the table
                    // is the text before the first underscore. For example, "PEDIDO_A1" gives
                    // version "A1" and table "PEDIDO". A type name shorter than two characters
                    // makes Substring throw.
                    string versionBD = entity.Entity.GetType().Name.Substring(entity.Entity.GetType().Name.Length - 2, 2);
                    string tabla = entity.Entity.GetType().Name.Split('_')[0];
                    var datosOriginales = entity.OriginalValues.PropertyNames.ToDictionary(p => p, p => entity.OriginalValues[p]);
                    var datosNuevos = entity.CurrentValues.PropertyNames.ToDictionary(p => p, p => entity.CurrentValues[p]);
                    string valorOriginalJson = motor.Auditoria.SerializarObjetoJson(datosOriginales);
                    string valorNuevoJson = motor.Auditoria.SerializarObjetoJson(datosNuevos);
                    decimal codempleado = decimal.Zero;
                    // AUDEMP_APLICA is read again for every entity, with "S" as the default when
                    // it is not configured.
                    bool auditoriaPorEmpleado = motor.LeerConfiguracion2EF("AUDEMP_APLICA", "S") == "S";
                    // The employee code is kept only when the type has a CODEMPLEADO property, its
                    // value parses as a decimal, and per-employee auditing is on. Otherwise zero
                    // is stored.
                    if (entity.Entity.GetType().GetProperty("CODEMPLEADO") != null &&
                        entity.Property("CODEMPLEADO").CurrentValue != null &&
                        decimal.TryParse(entity.Property("CODEMPLEADO").CurrentValue.ToString(), out codempleado) && auditoriaPorEmpleado)
                    {
                        Tuple<decimal, string, string, string, string, string> registroAuditoria = new Tuple<decimal, string, string, string, string, string>(
                            codempleado, versionBD, tabla, "U", valorNuevoJson, valorOriginalJson);
                        listaModificados.Add(registroAuditoria);
                    }
                    else
                    {
                        Tuple<decimal, string, string, string, string, string> registroAuditoria = new Tuple<decimal, string, string, string, string, string>(
                            decimal.Zero, versionBD, tabla, "U", valorNuevoJson, valorOriginalJson);
                        listaModificados.Add(registroAuditoria);
                    }
                }
            }

            // Added entries are captured before the save, but they are serialized afterward, so
            // values the database generates during the save appear in the audit.
            var creados = ChangeTracker.Entries().Where(p => p.State == EntityState.Added).ToList();
            int n = base.SaveChanges();

            // A save that affects no rows writes no audit at all.
            if (n <= 0)
                return n;

            RegistrarAuditoria(eliminados, "I");

            foreach (var registro in listaModificados)
            {
                // Only a positive employee code uses the per-employee Pista overload. A zero or
                // negative code falls back to the overload without an employee.
                if (registro.Item1 > decimal.Zero)
                    motor.Auditoria.Pista(registro.Item1, registro.Item2, registro.Item3, registro.Item4, registro.Item5, registro.Item6);
                else
                    motor.Auditoria.Pista(registro.Item2, registro.Item3, registro.Item4, registro.Item5, registro.Item6);
            }

            RegistrarAuditoria(creados, "D");
            return n;
        }

        /// <summary>
        /// Saves without any audit trail and skips the GALBEDEX branch.
        /// </summary>
        public int SaveChangesNoAudit()
        {
            return base.SaveChanges();
        }

        /// <summary>
        /// Serializes the whole entity object, not an original/current dictionary. It uses the same
        /// version, table and employee rules as the modified path in SaveChanges.
        /// </summary>
        private void RegistrarAuditoria(List<DbEntityEntry> entidades, string Accion)
        {
            foreach (var entity in entidades)
            {
                decimal codempleado = default(decimal);
                string version = entity.Entity.GetType().Name.Substring(entity.Entity.GetType().Name.Length - 2, 2);
                string tabla = entity.Entity.GetType().Name.Split('_')[0];
                bool auditoriaPorEmpleado = motor.LeerConfiguracion2EF("AUDEMP_APLICA", "S") == "S";
                if (entity.Entity.GetType().GetProperty("CODEMPLEADO") != null &&
                    entity.Property("CODEMPLEADO").CurrentValue != null &&
                    decimal.TryParse(entity.Property("CODEMPLEADO").CurrentValue.ToString(), out codempleado) && auditoriaPorEmpleado)
                {
                    motor.Auditoria.Pista(codempleado, version, tabla, Accion, motor.Auditoria.SerializarObjetoJson(entity.Entity));
                }
                else
                {
                    motor.Auditoria.Pista(version, tabla, Accion, motor.Auditoria.SerializarObjetoJson(entity.Entity));
                }
            }
        }


        /// <summary>
        /// Follows the same capture, save, then audit order as SaveChanges, but without version or
        /// employee data. The table name comes from NombreTablaAuditoria.
        /// </summary>
        public int SaveChangesGALBEDEX()
        {
            var eliminados = ChangeTracker.Entries().Where(p => p.State == EntityState.Deleted).ToList();
            var modificados = ChangeTracker.Entries().Where(p => p.State == EntityState.Modified).ToList();
            bool hayCambios = false;

            List<Tuple<string, string, string>> listaModificados = new List<Tuple<string, string, string>>();

            // Identificar registros modificados y guardar valores originales y nuevos
            foreach (var entity in modificados)
            {
                hayCambios = false;
                foreach (string prop in entity.OriginalValues.PropertyNames)
                {
                    string original = entity.OriginalValues[prop] == null ? "NULL" : entity.OriginalValues[prop].ToString();
                    string nuevo = entity.CurrentValues[prop] == null ? "NULL" : entity.CurrentValues[prop].ToString();

                    if (string.Compare(original, nuevo, false) != 0)
                    {
                        hayCambios = true;
                        break;
                    }
                }

                if (hayCambios)
                {
                    string tabla = NombreTablaAuditoria(entity);
                    // Obtener los valores originales y los nuevos en JSON
                    var datosOriginales = entity.OriginalValues.PropertyNames.ToDictionary(p => p, p => entity.OriginalValues[p]);
                    var datosNuevos = entity.CurrentValues.PropertyNames.ToDictionary(p => p, p => entity.CurrentValues[p]);
                    string valorOriginalJson = motor.Auditoria.SerializarObjetoJson(datosOriginales);
                    string valorNuevoJson = motor.Auditoria.SerializarObjetoJson(datosNuevos);

                    // The tuple holds the table, the new JSON and the original JSON, in that
                    // order. This matches the argument order of PistaGALBEDEX after the action.
                    var registroAuditoria = new Tuple<string, string, string>(tabla, valorNuevoJson, valorOriginalJson);
                    listaModificados.Add(registroAuditoria);
                }
            }

            var creados = ChangeTracker.Entries().Where(p => p.State == EntityState.Added).ToList();

            int n = base.SaveChanges();

            if (n <= 0)
                return n;

            // Deleted entries are written with action "I" and added entries with action "D". The
            // original-values argument is passed as DBNull.Value.
            RegistrarAuditoriaGALBEDEX(eliminados, "I");

            foreach (var registro in listaModificados)
            {
                motor.Auditoria.PistaGALBEDEX("U", registro.Item1, registro.Item2, registro.Item3);
            }

            RegistrarAuditoriaGALBEDEX(creados, "D");

            return n;
        }

        private void RegistrarAuditoriaGALBEDEX(List<DbEntityEntry> entidades, string accion)
        {
            foreach (var entity in entidades)
            {
                string tabla = NombreTablaAuditoria(entity);

                motor.Auditoria.PistaGALBEDEX(accion, tabla, motor.Auditoria.SerializarObjetoJson(entity.Entity), DBNull.Value);
            }
        }

        private static string NombreTablaAuditoria(DbEntityEntry entity)
        {
            // Replaces every "_MFM" in the type name with "_TFM" and then upper-cases it with
            // invariant culture. For example, "Pedido_MFM" becomes "PEDIDO_TFM".
            return entity.Entity.GetType().Name.Replace("_MFM", "_TFM").ToUpperInvariant();
        }

    }
}
