/*
 * Sets up an Entity Framework Core context that maps a fixed set of entity classes from the
 * employee, benefit and shared model namespaces onto named database tables. Each entity gets a
 * DbSet property for querying and saving. OnModelCreating binds each class to its table name and
 * primary key before handing over to the base context. The two constructors let callers supply
 * options with audit data or a database engine with a connection string. Both construction paths
 * go through DbContextoBase.
 */
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;
using Conexion_MH_TO = FendaNo.Modelo.PP.TO.Conexion_MH_TO;
using Entidad_MH_TO = FendaNo.Modelo.PP.TO.Entidad_MH_TO;
using Parentesco_MPP_TO = FendaNo.Modelo.PP.TO.Parentesco_MPP_TO;
using Vinculacion_MPP_TO = FendaNo.Modelo.PE.TO.Vinculacion_MPP_TO;

namespace FendaNo.BD.Contexto.TO
{
    public class PPContexto_TO : DbContextoBase
    {
        /// <summary>
        /// Used when options come from dependency injection. The generic
        /// DbContextOptions&lt;PPContexto_TO&gt; ties the options to this context type, and the
        /// audit info is passed to the base class unchanged.
        /// </summary>
        public PPContexto_TO(DbContextOptions<PPContexto_TO> options, AuditoriaInfo_M auditoriaInfo) : base(options, auditoriaInfo)
        {
        }

        /// <summary>
        /// Lets a caller build the context directly from an engine choice and a connection string.
        /// How these are turned into provider options is left to DbContextoBase.
        /// </summary>
        public PPContexto_TO(Motor motor, string cadenaConexion) : base(motor, cadenaConexion)
        {

        }

        #region Empleado
        public DbSet<Empleado_MPP_TO> Empleado_MPP { get; set; }
        #endregion

        #region Vinculacion
        public DbSet<Vinculacion_MPP_TO> Vinculacion_MPP { get; set; }
        #endregion

        #region VinculacionDet
        public DbSet<VinculacionDet_MPP_TO> VinculacionDet_MPP { get; set; }
        #endregion

        #region Docente
        public DbSet<Docente_MPP_TO> Docente_MPP { get; set; }
        #endregion

        #region NumeroDet
        public DbSet<AliasNumeroDet_MH_TO> AliasNumeroDet_MH { get; set; }
        #endregion

        #region Conexion
        public DbSet<Conexion_MH_TO> Conexion_MH { get; set; }
        #endregion

        #region Entidad
        public DbSet<Entidad_MH_TO> Entidad_MH { get; set; }
        #endregion

        #region Situacion Laboral
        public DbSet<SituacionLaboral_MPP_TO> SituacionLaboral_MPP { get; set; }
        #endregion

        #region Validacion Empleado
        public DbSet<ValidacionEmpleado_MPP_TO> ValidacionEmpleado_MPP { get; set; }
        #endregion

        #region Acto Administrativo
        public DbSet<ActoAdministrativo_MTH_TO> ActoAdministrativo_MTH { get; set; }
        #endregion

        #region VinculacionDET_VIPP
        public DbSet<VinculacionDet_VIPP_TO> VinculacionDet_VIPP { get; set; }
        #endregion VinculacionDET_VIPP

        #region ProcesoPrestacion
        public DbSet<ProcesoPrestacion_MPE_TO> ProcesoPrestacion_MPE { get; set; }

        #endregion ProcesoPrestacion

        #region PrestacionEconomica
        public DbSet<PrestacionEconomica_MPE_TO> PrestacionEconomica_MPE { get; set; }
        #endregion
        
        #region Parentesco
        public DbSet<Parentesco_MPP_TO> Parentesco_MPP { get; set; }
        #endregion

        /// <summary>
        /// Each entity needs an explicit key here because the key properties use upper-case codes
        /// rather than an Id naming convention. Without a key, EF would reject the model when it is
        /// first built.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            #region Empleado
            // Only the table and key are set, so column mapping for every property follows EF
            // naming conventions against this table.
            modelBuilder.Entity<Empleado_MPP_TO>().ToTable("EMPLEADO_TPP")
                                                          .HasKey(m =>
                                                              m.CODEMPLEADO);
            #endregion

            #region Vinculacion
            modelBuilder.Entity<Vinculacion_MPP_TO>().ToTable("VINCULACION_TPP")
                                                             .HasKey(m => m.NUMVINCULACION);
            #endregion

            #region VinculacionDet
            // Uses a composite key, so one NUMVINCULACION can own many detail rows, each told
            // apart by VINCULACIONDET. For example, (10, 1) and (10, 2) are separate rows.
            modelBuilder.Entity<VinculacionDet_MPP_TO>().ToTable("VINCULACIONDET_TPP")
                                                             .HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            #endregion

            #region Docente
            // This key lists a single property inside an anonymous type, which EF treats the same
            // as a simple key. As a result, EF tracks at most one Docente row per NUMVINCULACION.
            modelBuilder.Entity<Docente_MPP_TO>().ToTable("DOCENTE_TPP")
                                                        .HasKey(m => new { m.NUMVINCULACION });
            #endregion

            #region AliasNumeroDet
            // A row is identified by the pair of alias code and entry code. Neither column is
            // unique on its own.
            modelBuilder.Entity<AliasNumeroDet_MH_TO>().ToTable("ALIASNUMERODET_TH")
                                                      .HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });
            #endregion

            #region Conexion
            modelBuilder.Entity<Conexion_MH_TO>().ToTable("CONEXION_TH")
                                                        .HasKey(m => new { m.CODCONEXION });
            #endregion

            #region Entidad
            modelBuilder.Entity<Entidad_MH_TO>().ToTable("ENTIDAD_TH")
                                                        .HasKey(m => new { m.CODENTIDAD });
            #endregion

            #region Situacion Laboral
            // Keyed by CODEMPLEADO alone, so EF identifies one row per employee code.
            modelBuilder.Entity<SituacionLaboral_MPP_TO>().ToTable("SITUACIONLABORAL_VPP")
                                                        .HasKey(m => new { m.CODEMPLEADO });
            #endregion

            #region Validacion Empleado
            modelBuilder.Entity<ValidacionEmpleado_MPP_TO>().ToTable("VALIDACIONEMPLEADO_VPP")
                                                        .HasKey(m => new { m.CODEMPLEADO });
            #endregion


            #region Acto Administrativo
            modelBuilder.Entity<ActoAdministrativo_MTH_TO>().ToTable("ACTOADMINISTRATIVO_TH")
                                                        .HasKey(m => new { m.CODACTOADMINISTRATIVO });
            #endregion

            #region VinculacionDet_VIPP
            // Unlike VINCULACIONDET_TPP above, this source is keyed by NUMVINCULACION only. EF
            // therefore tracks a single entity per vinculacion number.
            modelBuilder.Entity<VinculacionDet_VIPP_TO>().ToTable("VINCULACIONDET_VIPP")
                                                        .HasKey(m => new { m.NUMVINCULACION });
            #endregion
            #region ProcesoPrestacion_MPE_TO
            modelBuilder.Entity<ProcesoPrestacion_MPE_TO>().ToTable("PROCESOPRESTACION_TPE")
                                                        .HasKey(m => new { m.CODPROCESOPRESTACION });
            #endregion
            #region PrestacionEconomica_MPE_TO
            modelBuilder.Entity<PrestacionEconomica_MPE_TO>().ToTable("PRESTACIONECONOMICA_TPE")
                                                        .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            #endregion
            #region Parentesco
            modelBuilder.Entity<Parentesco_MPP_TO>().ToTable("PARENTESCO_TPP")
                                                        .HasKey(m => new { m.CODPARENTESCO });
            #endregion
            // The base configuration runs after all of the mappings above.
            base.OnModelCreating(modelBuilder);
        }
    }
}
