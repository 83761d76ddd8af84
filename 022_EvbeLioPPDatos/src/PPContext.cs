/*
 * Entity Framework 6 context over a personnel database. It exposes sets for tables and views, maps
 * each entity to upper-case table and column names and a key, and runs four database table
 * functions through one shared helper. When SaveChangesAsync is called, it also records an audit
 * trail for added and deleted entities and for modified ones whose values actually differ. The
 * Motor given to the constructor is used throughout: its provider setting chooses the
 * Oracle-specific SQL and schema handling, it builds query parameters, and it serializes and
 * stores the audit records. Auditing runs before the base save, while the change tracker still
 * reports Added, Modified and Deleted states.
 */
using EVROLIN.HG.BD;
using EvbeLio.PP.Entidades;

namespace EvbeLio.PP.Datos
{
    #region Importaciones

    using EVROLIN.HG.BD.Contexto;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Data.Entity.Infrastructure;

    #endregion

    /// <summary>
    /// Clase de contexto para Humano PP.
    /// </summary>
    public class PPContext : HGContextoBase
    {
        #region Contexto

        #region Variables

        /// <summary>
        /// Representa el core de acceso a datos.
        /// Provee objetos de conexión y permite lazar estados de mensajes.
        /// </summary>
        private Motor motor = null;

        #endregion

        #region Tablas

        /// <summary>
        /// Tabla de Cargo.
        /// </summary>
        public DbSet<Cargo_TPP> Cargo_TPP { get; set; }

        /// <summary>
        /// Tabla de ClaseCargo.
        /// </summary>
        public DbSet<CargoClase_TPP> CargoClase_TPP { get; set; }

        /// <summary>
        /// Tabla de NivelCargo.
        /// </summary>
        public DbSet<CargoNivel_TPP> CargoNivel_TPP { get; set; }

        /// <summary>
        /// Tabla de TipoCargo.
        /// </summary>
        public DbSet<CargoTipo_TPP> CargoTipo_TPP { get; set; }

        /// <summary>
        /// Tabla de CargoEmpresa.
        /// </summary>
        public DbSet<CargoEmpresa_TPP> CargoEmpresa_TPP { get; set; }

        /// <summary>
        /// Tabla de CargoEmpresaValor.
        /// </summary>
        public DbSet<CargoEmpresaValor_TPA> CargoEmpresaValor_TPA { get; set; }

        /// <summary>
        /// Tabla de Frecuencia TCL
        /// </summary>
        public DbSet<Frecuencia_TCL> Frecuencia_TCL { get; set; }

        /// <summary>
        /// Tabla de FondoPorEmpleado
        /// </summary>
        public DbSet<FondoPorEmpleado_TPP> FondoPorEmpleado_TPP { get; set; }

        /// <summary>
        /// Tabla de InformacionBancaria.
        /// </summary>
        public DbSet<InformacionBancaria_TPP> InformacionBancaria_TPP { get; set; }        

        /// <summary>
        /// Tabla de VinculacionDetalle_TPP.
        /// </summary>
        public DbSet<VinculacionDetalle_TPP> VinculacionDetalle_TPP { get; set; }

        /// <summary>
        /// Tabla de Empleado_TPP.
        /// </summary>
        public DbSet<Empleado_TPP> Empleado_TPP { get; set; }

        /// <summary>
        /// Tabla de TipoDocumento.
        /// </summary>
        public DbSet<TipoDocumento_TPP> TipoDocumento_TPP { get; set; }
        
        /// <summary>
        /// Tabla de EstadoEmpleado.
        /// </summary>
        public DbSet<EstadoEmpleado_TPP> EstadoEmpleado_TPP { get; set; }

        /// <summary>
        /// Tabla de EstadoCivil.
        /// </summary>
        public DbSet<EstadoCivil_TPP> EstadoCivil_TPP { get; set; }

        /// <summary>
        /// Tabla de Profesion.
        /// </summary>
        public DbSet<Profesion_TPP> Profesion_TPP { get; set; }

        /// <summary>
        /// Tabla de NivelEducacion.
        /// </summary>
        public DbSet<NivelEducacion_TPP> NivelEducacion_TPP { get; set; }

        /// <summary>
        /// Tabla de Ciudad.
        /// </summary>
        public DbSet<Ciudad_TH> Ciudad_TH { get; set; }

        /// <summary>
        /// Tabla de HistoriaLaboral.
        /// </summary>
        public DbSet<HistoriaLaboral_TPP> HistoriaLaboral_TPP { get; set; }

        /// <summary>
        /// Tabla de Departamento.
        /// </summary>
        public DbSet<Departamento_TH> Departamento_TH { get; set; }

        /// <summary>
        /// Tabla de Pais.
        /// </summary>
        public DbSet<Pais_TH> Pais_TH { get; set; }
        /// <summary>
        /// Tabla de CausaRetiro.
        /// </summary>
        public DbSet<CausaRetiro_TPP> CausaRetiro_TPP { get; set; }

        /// <summary>
        /// Tabla de Familiar.
        /// </summary>
        public DbSet<Familiar_TPP> Familiar_TPP { get; set; }

        /// <summary>
        /// Tabla de Parentesco.
        /// </summary>
        public DbSet<Parentesco_TPP> Parentesco_TPP { get; set; }
        /// <summary>
        /// Tabla de Vinculacion_TPP.
        /// </summary>
        public DbSet<Vinculacion_TPP> Vinculacion_TPP { get; set; }

        /// <summary>
        /// Tabla de Ausencia_TSS.
        /// </summary>
        public DbSet<Ausencia_TSS> Ausencia_TSS { get; set; }

        /// <summary>
        /// Tabla de VacacionesTomadas_TCL.
        /// </summary>
        public DbSet<VacacionesTomadas_TCL> VacacionesTomadas_TCL { get; set; }

        /// <summary>
        /// Tabla de NovVinculacion_TPP.
        /// </summary>
        public DbSet<NovVinculacion_TPP> NovVinculacion_TPP { get; set; }

        /// <summary>
        /// Tabla de Dependencia_TEO.
        /// </summary>
        public DbSet<Dependencia_TEO> Dependencia_TEO { get; set; }

        /// <summary>
        /// Tabla de Area_TPP.
        /// </summary>
        public DbSet<Area_TPP> Area_TPP { get; set; }

        /// <summary>
        /// Tabla de AliasNumero_TH.
        /// </summary>
        public DbSet<AliasNumero_TH> AliasNumero_TH { get; set; }

        /// <summary>
        /// Tabla de AliasNumeroDet_TH.
        /// </summary>
        public DbSet<AliasNumeroDet_TH> AliasNumeroDet_TH { get; set; }

        /// <summary>
        /// Tabla de VinculacionNovedad_TPP.
        /// </summary>
        public DbSet<VinculacionNovedad_TPP> VinculacionNovedad_TPP { get; set; }

        /// <summary>
        /// Tabla de Sucursal.
        /// </summary>
        public DbSet<Sucursal_TPP> Sucursal_TPP { get; set; }

        /// <summary>
        /// Tabla de Estructura_TEO
        /// </summary>
        public DbSet<Estructura_TEO> Estructura_TEO { get; set; }

        /// <summary>
        /// Tabla de Empresa_TPP.
        /// </summary>
        public DbSet<Empresa_TPP> Empresa_TPP { get; set; }

        /// <summary>
        /// Tabla de EmpleadosActivos.
        /// </summary>
        public DbSet<EmpleadosActivosWelvatec_VPP> EmpleadosActivosWelvatec_VPP { get; set; }

        /// <summary>
        /// Tabla de CargoValor.
        /// </summary>
        public DbSet<CargoValor_TPP> CargoValor_TPP { get; set; }
        /// <summary>
        /// Tabla de PosicionContratacion_TEO.
        /// </summary>
        public DbSet<PosicionContratacion_TEO> PosicionContratacion_TEO { get; set; }
        /// <summary>
        /// Tabla de CentroCosto_TPP
        /// </summary>
        public DbSet<CentroCosto_TPP> CentroCosto_TPP { get; set; }

        /// <summary>
        /// Tabla de EquipoTrabajo_TEO
        /// </summary>
        public DbSet<EquipoTrabajo_TEO> EquipoTrabajo_TEO { get; set; }

        /// <summary>
        /// Tabla de NivelContratacion_TPP
        /// </summary>
        public DbSet<NivelContratacion_TPP> NivelContratacion_TPP { get; set; }

        /// <summary>
        /// Tabla de AusenciaTipo_TSS
        /// </summary>
        public DbSet<AusenciaTipo_TSS> AusenciaTipo_TSS { get; set; }

        /// <summary>
        /// Tabla de AusenciaSubTipo_TSS
        /// </summary>
        public DbSet<AusenciaSubTipo_TSS> AusenciaSubTipo_TSS { get; set; }

        /// <summary>
        /// Tabla de Genero
        /// </summary>
        public DbSet<Genero_TPP> Genero_TPP { get; set; }

        /// <summary>
        /// Tabla de VinculacionEstado
        /// </summary>
        public DbSet<VinculacionEstado_TPP> VinculacionEstado_TPP { get; set; }

        /// <summary>
        /// Vista Vw_DatosBasicosEmpleado_TPP.
        /// </summary>
        public DbSet<Vw_DatosBasicosEmpleado_TPP> Vw_DatosBasicosEmpleado_TPP { get; set; }

        /// <summary>
        /// Vista Vw_HistoriaLaboralEmpleado_TPP.
        /// </summary>
        public DbSet<Vw_HistoriaLaboralEmpleado_TPP> Vw_HistoriaLaboralEmpleado_TPP { get; set; }

        /// <summary>
        /// Vista Vw_InformacionFamiliar_TPP.
        /// </summary>
        public DbSet<Vw_InformacionFamiliar_TPP> Vw_InformacionFamiliar_TPP { get; set; }

        /// <summary>
        /// Vista Vw_UltimaVinculacion_TPP.
        /// </summary>
        public DbSet<Vw_UltimaVinculacion_TPP> Vw_UltimaVinculacion_TPP { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor de la clase PPContext
        /// </summary>
        /// <param name="motor"> Objeto del core de acceso a datos.</param>
        public PPContext(Motor motor) : base(motor)
        {
            // Passing null turns off Entity Framework's database initializer for this context
            // type, so using the context never tries to create the database or check it against
            // the model; the setting is static per type, so every construction repeats the same
            // call harmlessly.
            Database.SetInitializer<PPContext>(null);
            // Kept after the base constructor has received the same Motor; FuncionTabla, the
            // auditing in SaveChangesAsync and the provider check in OnModelCreating all
            // dereference it without a null check.
            this.motor = motor;
        }

        #endregion

        #region Funciones

        /// <summary>
        /// Empleados activos a la fecha de corte (texto dd/MM/yyyy), por dependencia y centro de costo.
        /// </summary>
        public DbRawSqlQuery<SP_TNV_RETORNAEMPLEADOSACTIVOS_Result> SP_TNV_RETORNAEMPLEADOSACTIVOS(string fechaCorte, string dependencia, string centroCosto)
        {
            // Arguments go to the database function in this order: cut-off date, dependency, cost
            // centre. A null dependency or cost centre reaches the database as DBNull through
            // FuncionTabla. The date text is passed unchanged, so the caller must already have
            // formatted it day-first as the summary says.
            return FuncionTabla<SP_TNV_RETORNAEMPLEADOSACTIVOS_Result>("SP_TNV_RETORNAEMPLEADOSACTIVOS", fechaCorte, dependencia, centroCosto);
        }

        /// <summary>
        /// Ingresos de personal entre dos fechas (texto MM/dd/yyyy).
        /// </summary>
        public DbRawSqlQuery<SP_CURSOR_IDVINCULACION_NOV_Result> SP_CURSOR_IDVINCULACION_NOV(string fechaInicial, string fechaFinal)
        {
            // Both dates are passed as text, unchanged and in this order; unlike
            // SP_TNV_RETORNAEMPLEADOSACTIVOS, this function takes them month-first.
            return FuncionTabla<SP_CURSOR_IDVINCULACION_NOV_Result>("SP_CURSOR_IDVINCULACION_NOV", fechaInicial, fechaFinal);
        }

        /// <summary>
        /// Ausencias entre dos fechas (texto MM/dd/yyyy).
        /// </summary>
        public DbRawSqlQuery<SP_IDAUSENC_F1_Result> SP_IDAUSENC_F1(string fechaInicial, string fechaFinal)
        {
            // Same pattern as SP_CURSOR_IDVINCULACION_NOV: two month-first date strings, passed
            // straight through to FuncionTabla.
            return FuncionTabla<SP_IDAUSENC_F1_Result>("SP_IDAUSENC_F1", fechaInicial, fechaFinal);
        }

        /// <summary>
        /// Vacaciones tomadas entre dos fechas (texto MM/dd/yyyy).
        /// </summary>
        public DbRawSqlQuery<SP_IDVACACTOM_Result> SP_IDVACACTOM(string fechaInicial, string fechaFinal)
        {
            // Same pattern again; only the function name and the result type T differ.
            return FuncionTabla<SP_IDVACACTOM_Result>("SP_IDVACACTOM", fechaInicial, fechaFinal);
        }

        /// <summary>
        /// Filas de una función de tabla de la base de datos, con sus argumentos como parámetros.
        /// </summary>
        private DbRawSqlQuery<T> FuncionTabla<T>(string funcion, params object[] valores)
        {
            // This list is handed to every CrearParamEF call below and is then turned into the
            // parameter array of the query, so the argument text and the parameters come from the
            // same calls.
            List<object> parametros = new List<object>();
            string argumentos = string.Join(",", valores.Select(x => motor.CrearParamEF(parametros, x ?? DBNull.Value)));
            // On Oracle, a table function must be wrapped in TABLE(...) to select from it; other
            // providers select from the function directly. Example: SP_IDAUSENC_F1 with two values
            // becomes "select * from table(SP_IDAUSENC_F1(a,b))" on Oracle and "select * from
            // SP_IDAUSENC_F1(a,b)" otherwise, where a and b are the texts CrearParamEF returned.
            // The function name is concatenated as is, and every caller passes a fixed name.
            string sql = motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient
                ? "select * from table(" + funcion + "(" + argumentos + "))"
                : "select * from " + funcion + "(" + argumentos + ")";
            // Nothing runs yet: Entity Framework executes the SQL each time the returned query is
            // enumerated, filling T's properties from result columns of the same name.
            return Database.SqlQuery<T>(sql, parametros.ToArray());
        }

        #endregion

        /// <summary>
        /// Audit order is inserts, then updates, then deletes, and only then the real save. The
        /// method is not async, so an exception from any audit call is thrown directly to the
        /// caller before base.SaveChangesAsync is reached, and nothing is saved.
        /// </summary>
        public override Task<int> SaveChangesAsync()
        {
            // All three lists are captured before saving, because the save turns Added and
            // Modified entries into Unchanged and detaches Deleted ones, after which they could no
            // longer be told apart. Despite its name, the Added list is audited as well, with
            // action "I".
            var saveWithoutAuditing = ChangeTracker.Entries().Where(p => p.State == EntityState.Added).ToList();
            var saveWithAuditing = ChangeTracker.Entries().Where(p => p.State == EntityState.Modified).ToList();
            var saveDeleteAuditing = ChangeTracker.Entries().Where(p => p.State == EntityState.Deleted).ToList();
            // Added entities have no original values to compare, so each one is logged
            // unconditionally with its full serialized state.
            RegistrarAuditoria(saveWithoutAuditing, "I");
            // Only entries in the Modified state reach this loop; whether one is audited depends
            // on the comparison that follows.
            foreach (DbEntityEntry item in saveWithAuditing)
            {
                string tablaAuditada = item.Entity.GetType().Name; // Se guarda el nombre de la tabla a auditar.
                bool originalVSCurrent = false; // Indica si hubo cambios en algún campo del registro actual, por defecto indica que no hay cambios.
                foreach (string prop in item.OriginalValues.PropertyNames) // De la lista de campos de una tabla. Recorre cada uno de sus campos para verificar si han cambiado.
                {
                    // Values are compared as text, with null written as "NULL". Example: original
                    // 10 and current 12 give "10" and "12", Compare returns nonzero, and the
                    // entity is audited. If every property prints the same text, no update record
                    // is written, but the entity is still handed to the base save.
                    if (string.Compare(item.OriginalValues[prop] == null ? "NULL" : item.OriginalValues[prop].ToString(), item.CurrentValues[prop] == null ? "NULL" : item.CurrentValues[prop].ToString()) != 0)
                    {
                        originalVSCurrent = true;
                        break;
                    }
                    // En la validacion anterior si se encuentra alguna diferencia no se vuelve a verificar nada mas.
                }
                // Si en la validacion anterior no se encontro ninguna diferencia en el registro actual, significa que no se le hizo ningun cambio y no se guarda auditoria.
                // De lo contrario, si guarda los cambios.
                if (originalVSCurrent)
                {
                    // Stays 0 unless the TryParse below succeeds.
                    decimal codEmpleado = 0;
                    // The last two characters of the type name become the module code: Cargo_TPP
                    // gives "PP", Ausencia_TSS gives "SS", Ciudad_TH gives "TH". A type name
                    // shorter than two characters would throw here.
                    string codModuloAuditoria = item.Entity.GetType().Name.Substring(item.Entity.GetType().Name.Length - 2, 2);
                    // The text before the first underscore becomes the audit name: Cargo_TPP gives
                    // "Cargo", while Vw_DatosBasicosEmpleado_TPP would give just "Vw". A name with
                    // no underscore is used whole.
                    string nombreAuditoria = item.Entity.GetType().Name.Split('_')[0];
                    // running holds the values before the change and actual the values after. Both
                    // are serialized from the tracker's property value sets, not from the entity
                    // object itself.
                    string running = motor.Auditoria.SerializarObjetoJson(item.OriginalValues);
                    string actual = motor.Auditoria.SerializarObjetoJson(item.CurrentValues);

                    // The overload that takes an employee code is used only when the type has a
                    // CODEMPLEADO property, its current value is not null, and its text parses as
                    // a decimal. Short-circuiting keeps item.Property from being called on types
                    // without that property. Example: 1234 parses and is passed; text such as "A1"
                    // fails TryParse and falls to the overload without an employee.
                    if (item.Entity.GetType().GetProperty("CODEMPLEADO") != null && item.Property("CODEMPLEADO").CurrentValue != null && decimal.TryParse(item.Property("CODEMPLEADO").CurrentValue.ToString(), out codEmpleado))
                    {
                        // Current values are passed before original ones, with action "U".
                        motor.Auditoria.Pista(codEmpleado, codModuloAuditoria, nombreAuditoria, "U", actual, running);
                    }
                    else
                    {
                        // Same call without the employee code; the module code, audit name and
                        // both JSON states are still recorded.
                        motor.Auditoria.Pista(codModuloAuditoria, nombreAuditoria, "U", actual, running);
                    }                    
                }
            }
            // Deleted entities are logged last, with action "D", serializing the entity object as
            // it stood when it was marked for deletion.
            RegistrarAuditoria(saveDeleteAuditing, "D");
            // The base save runs only after every audit call has returned, and its task is
            // returned to the caller unchanged.
            return base.SaveChangesAsync();
        }

        /// <summary>
        /// Shared by inserts and deletes. There is no before-and-after pair to compare here, so the
        /// whole entity object is serialized once. Accion is the action letter to record:
        /// SaveChangesAsync passes "I" or "D".
        /// </summary>
        private void RegistrarAuditoria(List<DbEntityEntry> entidades, string Accion) 
        {
            foreach (DbEntityEntry item in entidades)
            {
                decimal codEmpleado = 0;
                // Module code and audit name follow the same rules as for updates: the last two
                // characters of the type name, and the text before its first underscore.
                string codModuloAuditoria = item.Entity.GetType().Name.Substring(item.Entity.GetType().Name.Length - 2, 2);
                string nombreAuditoria = item.Entity.GetType().Name.Split('_')[0];

                // Same CODEMPLEADO rule as for updates: the property must exist, be non-null and
                // parse as a decimal.
                if (item.Entity.GetType().GetProperty("CODEMPLEADO") != null && item.Property("CODEMPLEADO").CurrentValue != null && decimal.TryParse(item.Property("CODEMPLEADO").CurrentValue.ToString(), out codEmpleado))
                {
                    // A single JSON state is recorded, instead of the current-and-original pair
                    // used for updates.
                    motor.Auditoria.Pista(codEmpleado, codModuloAuditoria,nombreAuditoria, Accion, motor.Auditoria.SerializarObjetoJson(item.Entity));
                }
                else
                {
                    motor.Auditoria.Pista(codModuloAuditoria, nombreAuditoria, Accion, motor.Auditoria.SerializarObjetoJson(item.Entity));
                }
            }
        }

        #region Metodos de EVROLIN.HG.BD.Contexto.HGContextoBase

        /// <summary>
        /// Permite configurar las entidades del contexto.
        /// </summary>
        /// <param name="modelBuilder">Representa un generador de modelos que se puede utilizar para configurar un modelo de DbContext.</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The same provider setting on motor also chooses the SQL form in FuncionTabla.
            if (motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
            {
                // Entity Framework otherwise qualifies table names with its default dbo schema; an
                // empty default schema leaves them unqualified on Oracle.
                modelBuilder.HasDefaultSchema(string.Empty);
            }

            #region Definición de tablas.

            // Each entity's table and key are set here, plus column names where given. Properties
            // without HasColumnName keep Entity Framework's convention of using the property name
            // as the column name. Sets declared above but not configured here get their table and
            // key from attributes on the entity classes or from conventions.
            modelBuilder.Entity<Cargo_TPP>().ToTable("CARGO_TPP").HasKey(e => new { e.CodCargo });
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.CodCargo).HasColumnName("CODCARGO");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.Cargo).HasColumnName("CARGO");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.FechaCreacion).HasColumnName("FECHACREACION");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.CodCargoNivel).HasColumnName("CODCARGONIVEL");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.Grado).HasColumnName("GRADO");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.Activo).HasColumnName("ACTIVO");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.CodCargoClase).HasColumnName("CODCARGOCLASE");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.CodCargoTipo).HasColumnName("CODCARGOTIPO");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.CodCargoOficial).HasColumnName("CODCARGOOFICIAL");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.CodCargoEstandar).HasColumnName("CODCARGOESTANDAR");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.TipoRendicionCuentas).HasColumnName("TIPORENDICIONCUENTAS");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.ResumenCargoLaboral).HasColumnName("RESUMENCARGOLABORAL");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.TituloObtener).HasColumnName("TITULOOBTENER");
            modelBuilder.Entity<Cargo_TPP>().Property(e => e.OrganismosGestionMunicipal).HasColumnName("ORGANISMOSGESTIONMUNICIPAL");

            // Keyed on CodCargo alone, so Entity Framework treats all rows sharing a CodCargo as a
            // single entity.
            modelBuilder.Entity<CargoEmpresaValor_TPA>().ToTable("CARGOEMPRESAVALOR_TPA").HasKey(e => new { e.CodCargo });
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.CodCargo).HasColumnName("CODCARGO");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.Cargo).HasColumnName("CARGO");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.FechaCreacion).HasColumnName("FECHACREACION");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.CargoNivel).HasColumnName("CARGONIVEL");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.NCargoNivel).HasColumnName("NCARGONIVEL");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.Grado).HasColumnName("GRADO");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.Activo).HasColumnName("ACTIVO");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.CargoClase).HasColumnName("CARGOCLASE");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.NCargoClase).HasColumnName("NCARGOCLASE");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.CargoTipo).HasColumnName("CARGOTIPO");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.NCargoTipo).HasColumnName("NCARGOTIPO");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.CodigoOficial).HasColumnName("CODIGOOFICIAL");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.CargoEstandar).HasColumnName("CARGOESTANDAR");
            modelBuilder.Entity<CargoEmpresaValor_TPA>().Property(e => e.CargoEmpresa).HasColumnName("CARGOEMPRESA");

            modelBuilder.Entity<CargoClase_TPP>().ToTable("CARGOCLASE_TPP").HasKey(e => new { e.CodCargoClase });
            modelBuilder.Entity<CargoClase_TPP>().Property(e => e.CodCargoClase).HasColumnName("CODCARGOCLASE");
            modelBuilder.Entity<CargoClase_TPP>().Property(e => e.CargoClase).HasColumnName("CARGOCLASE");

            modelBuilder.Entity<CargoNivel_TPP>().ToTable("CARGONIVEL_TPP").HasKey(e => new { e.CodCargoNivel });
            modelBuilder.Entity<CargoNivel_TPP>().Property(e => e.CodCargoNivel).HasColumnName("CODCARGONIVEL");
            modelBuilder.Entity<CargoNivel_TPP>().Property(e => e.CargoNivel).HasColumnName("CARGONIVEL");

            modelBuilder.Entity<CargoTipo_TPP>().ToTable("CARGOTIPO_TPP").HasKey(e => new { e.CodCargoTipo });
            modelBuilder.Entity<CargoTipo_TPP>().Property(e => e.CodCargoTipo).HasColumnName("CODCARGOTIPO");
            modelBuilder.Entity<CargoTipo_TPP>().Property(e => e.CargoTipo).HasColumnName("CARGOTIPO");

            // The key is CodCargoEmpresa; CodCargo is an ordinary column here, so several rows may
            // point to the same position.
            modelBuilder.Entity<CargoEmpresa_TPP>().ToTable("CARGOEMPRESA_TPP").HasKey(e => new { e.CodCargoEmpresa });
            modelBuilder.Entity<CargoEmpresa_TPP>().Property(e => e.CodCargoEmpresa).HasColumnName("CODCARGOEMPRESA");
            modelBuilder.Entity<CargoEmpresa_TPP>().Property(e => e.CodCargo).HasColumnName("CODCARGO");
            modelBuilder.Entity<CargoEmpresa_TPP>().Property(e => e.CargoEmpresa).HasColumnName("CARGOEMPRESA");
            modelBuilder.Entity<CargoEmpresa_TPP>().Property(e => e.Costo).HasColumnName("COSTO");
            modelBuilder.Entity<CargoEmpresa_TPP>().Property(e => e.EsJefeInmediato).HasColumnName("ESJEFEINMEDIATO");
            
            // Only the table and key are given; every column takes its property's name.
            modelBuilder.Entity<Empresa_TPP>().ToTable("EMPRESA_TPP").HasKey(x => x.CODEMPRESA);
            
            modelBuilder.Entity<Ciudad_TH>().ToTable("CIUDAD_TH").HasKey(x => x.CodCiudad);
            modelBuilder.Entity<Ciudad_TH>().Property(e => e.CodCiudad).HasColumnName("CODCIUDAD");
            modelBuilder.Entity<Ciudad_TH>().Property(e => e.CodDepartamento).HasColumnName("CODDEPARTAMENTO");
            modelBuilder.Entity<Ciudad_TH>().Property(e => e.Ciudad).HasColumnName("CIUDAD");
            modelBuilder.Entity<Ciudad_TH>().Property(e => e.CodAlterno).HasColumnName("CODALTERNO");
            
            modelBuilder.Entity<Departamento_TH>().ToTable("DEPARTAMENTO_TH").HasKey(x => x.CodDepartamento);
            
            // Table and key only; columns follow property names.
            modelBuilder.Entity<Frecuencia_TCL>().ToTable("FRECUENCIA_TCL").HasKey(x => x.CODFRECUENCIA);

            // Four-part key, so a row is identified by employee, fund, fund type and affiliation
            // date together; the same fund may appear again for an employee under another
            // affiliation date.
            modelBuilder.Entity<FondoPorEmpleado_TPP>()
                .ToTable("FONDOXEMPLEADO_TPP")
                .HasKey(x => new { x.CODEMPLEADO, x.CODFONDO, x.CODFONDOTIPO, x.FECHAAFILIACION });

            // The table name is shortened from the type name; the key pairs the detail code with
            // NUMVINCULACION.
            modelBuilder.Entity<VinculacionDetalle_TPP>().ToTable("VINCULACIONDET_TPP").HasKey(x => new { x.VINCULACIONDET, x.NUMVINCULACION });

            // The key is employee plus account number, so one employee can hold several accounts.
            modelBuilder.Entity<InformacionBancaria_TPP>().ToTable("INFORMACIONBANCARIA_TPP").HasKey(x => new { x.CODEMPLEADO, x.NUMCUENTA });            

            // The table name does not follow the type name. The key is Numdocumento alone, so rows
            // sharing a document number are read as one entity.
            modelBuilder.Entity<EmpleadosActivosWelvatec_VPP>().ToTable("EMPLEADOSACTIVOSCENDOJ_VPP").HasKey(x => new { x.Numdocumento});            
            
            // Like CargoEmpresaValor_TPA, keyed only on CodCargo.
            modelBuilder.Entity<CargoValor_TPP>().ToTable("CARGOVALOR_TPP").HasKey(e => new { e.CodCargo });            
            
            modelBuilder.Entity<Dependencia_TEO>().ToTable("DEPENDENCIA_TEO").HasKey(x => new { x.CODDEPENDENCIA });            

            modelBuilder.Entity<PosicionContratacion_TEO>().ToTable("POSICIONCONTRATACION_TEO").HasKey(x => new { x.CODPOSICION });            

            // Every column is mapped explicitly, though each name matches its property.
            modelBuilder.Entity<CentroCosto_TPP>().ToTable("CENTROCOSTO_TPP").HasKey(x => new { x.CODCENTROCOSTO });
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.CODCENTROCOSTO).HasColumnName("CODCENTROCOSTO");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.CENTROCOSTO).HasColumnName("CENTROCOSTO");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.CODCIUDAD).HasColumnName("CODCIUDAD");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.CODSUCURSAL).HasColumnName("CODSUCURSAL");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.CODPADRE).HasColumnName("CODPADRE");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.ESGRUPO).HasColumnName("ESGRUPO");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.NIVEL).HasColumnName("NIVEL");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.CODARBOLFORMATO).HasColumnName("CODARBOLFORMATO");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.CODALTERNO).HasColumnName("CODALTERNO");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.ZONA).HasColumnName("ZONA");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.CODCENTROCOSTOTIPO).HasColumnName("CODCENTROCOSTOTIPO");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.ACTIVO).HasColumnName("ACTIVO");
            modelBuilder.Entity<CentroCosto_TPP>().Property(e => e.FECHACREACION).HasColumnName("FECHACREACION");

            modelBuilder.Entity<Estructura_TEO>().ToTable("ESTRUCTURA_TEO").HasKey(x => new { x.CODESTRUCTURA });            

            modelBuilder.Entity<Sucursal_TPP>().ToTable("SUCURSAL_TPP").HasKey(x => new { x.CODSUCURSAL });
            modelBuilder.Entity<Sucursal_TPP>().Property(e => e.CODSUCURSAL).HasColumnName("CODSUCURSAL");

            // NUMVINCULACION, the key here, is also part of the composite keys of
            // VinculacionDetalle_TPP, Ausencia_TSS and VacacionesTomadas_TCL.
            modelBuilder.Entity<Vinculacion_TPP>().ToTable("VINCULACION_TPP").HasKey(x => new { x.NUMVINCULACION });

            modelBuilder.Entity<EquipoTrabajo_TEO>().ToTable("EQUIPOTRABAJO_TEO").HasKey(x => new { x.CODEQUIPOTRABAJO });
            modelBuilder.Entity<EquipoTrabajo_TEO>().ToTable("EQUIPOTRABAJO_TEO").HasKey(x => new { x.CODEQUIPOTRABAJO });

            // Keyed by CODEMPLEADO, the same property the audit code looks for to attach an
            // employee code.
            modelBuilder.Entity<Empleado_TPP>().ToTable("EMPLEADO_TPP").HasKey(x => new { x.CODEMPLEADO });

            modelBuilder.Entity<VinculacionNovedad_TPP>().ToTable("VINCULACIONNOVEDAD_TPP").HasKey(x => new { x.CODVINCULACIONNOVEDAD });

            modelBuilder.Entity<NivelContratacion_TPP>().ToTable("NIVELCONTRATACION_TPP").HasKey(x => new { x.CODNIVELCONTRATACION });

            modelBuilder.Entity<CausaRetiro_TPP>().ToTable("CAUSARETIRO_TPP").HasKey(x => new { x.CODCAUSARETIRO });

            modelBuilder.Entity<AusenciaTipo_TSS>().ToTable("AUSENCIATIPO_TSS").HasKey(x => new { x.CODAUSENCIATIPO });

            modelBuilder.Entity<AusenciaSubTipo_TSS>().ToTable("AUSENCIASUBTIPO_TSS").HasKey(x => new { x.CODAUSENCIASUBTIPO });

            // An absence is identified by its sequence within a NUMVINCULACION, not by the
            // sequence alone.
            modelBuilder.Entity<Ausencia_TSS>().ToTable("AUSENCIA_TSS").HasKey(x => new { x.SECUENCIAAUSENCIA, x.NUMVINCULACION });

            // One row per NUMVINCULACION and PROCESO pair.
            modelBuilder.Entity<VacacionesTomadas_TCL>().ToTable("VACACIONESTOMADAS_TCL").HasKey(x => new { x.NUMVINCULACION, x.PROCESO });

            // Key and both columns are mapped explicitly.
            modelBuilder.Entity<Genero_TPP>().ToTable("GENERO_TPP").HasKey(x => x.CODGENEROEMPLEADO);
            modelBuilder.Entity<Genero_TPP>().Property(e => e.CODGENEROEMPLEADO).HasColumnName("CODGENEROEMPLEADO");
            modelBuilder.Entity<Genero_TPP>().Property(e => e.GENEROEMPLEADO).HasColumnName("GENEROEMPLEADO");

            modelBuilder.Entity<VinculacionEstado_TPP>().ToTable("VINCULACIONESTADO_TPP").HasKey(x => x.CODVINCULACIONESTADO);

            // Vistas por empleado: solo se leen proyectadas, así que la clave no agrupa sus filas.
            modelBuilder.Entity<Vw_DatosBasicosEmpleado_TPP>().ToTable("VW_DATOSBASICOSEMPLEADO_TPP").HasKey(x => x.CODEMPLEADO);
            modelBuilder.Entity<Vw_HistoriaLaboralEmpleado_TPP>().ToTable("VW_HISTORIALABORALEMPLEADO_TPP").HasKey(x => x.CODEMPLEADO);
            modelBuilder.Entity<Vw_InformacionFamiliar_TPP>().ToTable("VW_INFORMACIONFAMILIAR_TPP").HasKey(x => x.CODEMPLEADO);
            modelBuilder.Entity<Vw_UltimaVinculacion_TPP>().ToTable("VW_ULTIMAVINCULACION_TPP").HasKey(x => x.CODEMPLEADO);

            #endregion
            // The base class's configuration is applied after this context's own mappings.
            base.OnModelCreating(modelBuilder);
        }

        #endregion

        #endregion
    }
}
