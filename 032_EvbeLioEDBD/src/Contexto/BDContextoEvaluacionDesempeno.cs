/*
 * Maps eighteen entity sets onto database tables for Entity Framework 6 and gives each one its
 * table name and primary key. The context is built from a Motor that goes to HGContextoBase.
 * Database initialization is turned off, so the schema has to exist already and match these
 * mappings. Many tables share a three-part key of evaluation, employee and sequence. Related
 * tables extend that key with extra columns.
 */
namespace EvbeLio.ED.BD.Contexto
{
    using EvbeLio.ED.Modelo;
    using System.Data.Entity;
    using EVROLIN.HG.BD.Contexto;
    using EVROLIN.HG.BD;

    public class BDContextoEvaluacionDesempeno : HGContextoBase
    {
        /// <summary>
        /// The Motor goes straight to the base constructor. A null initializer means Entity
        /// Framework will not create, migrate or check the database for this context type. It is a
        /// static setting per type, so calling it again on each construction changes nothing.
        /// </summary>
        public BDContextoEvaluacionDesempeno(Motor motor)
            : base(motor)
        {
            Database.SetInitializer<BDContextoEvaluacionDesempeno>(null);
        }

        /// <summary>
        /// Entity Framework fills these DbSet properties when the context is built. Each one gets
        /// its table and key in OnModelCreating.
        /// </summary>
        public DbSet<EvaluacionEmpleado3_MED> EvaluacionEmpleado3_MED { get; set; }

        public DbSet<Evaluacion_MED> Evaluacion_MED { get; set; }

        public DbSet<EvaluacionCalificacion_MED> EvaluacionCalificacion_MED { get; set; }

        public DbSet<EvaCalAtributoGrupo_MED> EvaCalAtributoGrupo_MED { get; set; }

        public DbSet<EvaCalAtributoTipo_MED> EvaCalAtributoTipo_MED { get; set; }

        public DbSet<EvaCalAtributo_MED> EvaCalAtributo_MED { get; set; }

        public DbSet<EvaCalAtributoTipoActividad_MED> EvaCalAtributoTipoActividad_MED { get; set; }

        public DbSet<CalificacionConsolidada_MED> CalificacionConsolidada_MED { get; set; }

        public DbSet<EvaluacionEvidencia_MED> EvaluacionEvidencia_MED { get; set; }

        public DbSet<EvaluacionPlanMejora_MED> EvaluacionPlanMejora_MED { get; set; }

        public DbSet<EvaluacionSeguimiento_MED> EvaluacionSeguimiento_MED { get; set; }

        public DbSet<TipoSeguimiento_MED> TipoSeguimiento_MED { get; set; }

        public DbSet<EvaluacionEmpleadoRol_MED> EvaluacionEmpleadoRol_MED { get; set; }

        public DbSet<EvaluacionMotivoCambio_MED> EvaluacionMotivoCambio_MED { get; set; }

        public DbSet<EvaCalEmpleadoRol_MED> EvaCalEmpleadoRol_MED { get; set; }

        public DbSet<EvaCalAtributoActividad_MED> EvaCalAtributoActividad_MED { get; set; }

        public DbSet<EvaCalEmpRolConducta_MED> EvaCalEmpRolConducta_MED { get; set; }

        public DbSet<RamaJudicialConfiguracion_MED> RamaJudicialConfiguracion_MED { get; set; }

        /// <summary>
        /// Entity Framework builds and caches the model once per context type, so changes here only
        /// take effect on a new run. Table names must match the database exactly, because no
        /// initializer will create or fix them.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The order of members in the anonymous type sets the key column order. So Find here
            // takes (CODEVALUACION, CODEMPLEADO, SECUENCIA) in that order.
            modelBuilder.Entity<EvaluacionEmpleado3_MED>().ToTable("EVALUACIONEMPLEADO3_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA });


            modelBuilder.Entity<Evaluacion_MED>().ToTable("EVALUACION_TED").HasKey(m => m.CODEVALUACION);


            modelBuilder.Entity<EvaluacionCalificacion_MED>().ToTable("EVALUACIONCALIFICACION_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA });
            
            
            // The grouped child tables reuse the three-part evaluation key and add one column of
            // their own. That makes a row unique per evaluation, employee, sequence and attribute.
            modelBuilder.Entity<EvaCalAtributoGrupo_MED>().ToTable("EVACALATRIBUTOGRUPO_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA, m.CODATRIBUTOGRUPO });


            modelBuilder.Entity<EvaCalAtributoTipo_MED>().ToTable("EVACALATRIBUTOTIPO_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA, m.CODATRIBUTOTIPO });


            modelBuilder.Entity<EvaCalAtributo_MED>().ToTable("EVACALATRIBUTO_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA, m.CODATRIBUTO });


            // This is a five-column key: the three-part evaluation key plus attribute type and
            // activity.
            modelBuilder.Entity<EvaCalAtributoTipoActividad_MED>().ToTable("EVACALATRIBUTIPACTIVIDAD_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA, m.CODATRIBUTOTIPO, m.CODACTIVIDAD });


            modelBuilder.Entity<CalificacionConsolidada_MED>().ToTable("CALIFICACIONCONSOLIDADA_TED").HasKey(m => m.CODCALIFICACIONCONSOLIDADA);


            modelBuilder.Entity<EvaluacionEvidencia_MED>().ToTable("EVALUACIONEVIDENCIA_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA, m.CODEVIDENCIA });


            modelBuilder.Entity<EvaluacionPlanMejora_MED>().ToTable("EVALUACIONPLANMEJORA_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA, m.CODEVALUACIONPLANMEJORA });


            modelBuilder.Entity<EvaluacionSeguimiento_MED>().ToTable("EVALUACIONSEGUIMIENTO_TED").HasKey(m => new { m.CODEVALUACION, m.CODEMPLEADO, m.SECUENCIA, m.CODEVALUACIONSEGUIMIENTO });


            // A one-member anonymous type works the same as a plain single-column key.
            modelBuilder.Entity<TipoSeguimiento_MED>().ToTable("TIPOSEGUIMIENTO_TED").HasKey(m => new { m.CODTIPOSEGUIMIENTO });


            modelBuilder.Entity<EvaluacionEmpleadoRol_MED>().ToTable("EVALUACIONEMPLEADOROL_TED").HasKey(m => new { m.CODEVALUACIONEMPLEADOROL });


            modelBuilder.Entity<EvaluacionMotivoCambio_MED>().ToTable("EVALUACIONMOTIVOCAMBIO_TED").HasKey(m => new { m.CODEVALUACIONMOTIVOCAMBIO });


            // Naming the anonymous member changes nothing. The key is still the one property.
            modelBuilder.Entity<EvaCalEmpleadoRol_MED>().ToTable("EVACALEMPLEADOROL_TED").HasKey(m => new { CODEVACALEMPLEADOROL = m.CODEVACALEMPLEADOROL });


            modelBuilder.Entity<EvaCalAtributoActividad_MED>().ToTable("EVACALATRIBUTOACTIVIDAD_TED").HasKey(m => new { CODEVACALATRIBUTOACTIVIDAD = m.CODEVACALATRIBUTOACTIVIDAD });


            modelBuilder.Entity<EvaCalEmpRolConducta_MED>().ToTable("EVACALEMPROLCONDUCTA_TED").HasKey(m => new { CODEVACALEMPROLCONDUCTA = m.CODEVACALEMPROLCONDUCTA });


            // This key pairs two columns and does not include CODEVALUACION.
            modelBuilder.Entity<RamaJudicialConfiguracion_MED>().ToTable("RAMAJUDICIALCONFIGURACION_TED").HasKey(m => new {m.CODEVALUACIONCLASE, m.CODEVALUACIONTIPO} );

            // The base class's OnModelCreating runs after these mappings, so any configuration it
            // adds comes last.
            base.OnModelCreating(modelBuilder);
        }
    }
}
