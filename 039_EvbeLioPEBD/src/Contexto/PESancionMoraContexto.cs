using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PE.Modelo;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using FendaNo.Modelo.PE;
using Fallo_MPE = EvbeLio.PE.Modelo.Fallo_MPE;
using TablaAjusteDet_MPE = EvbeLio.PE.Modelo.TablaAjusteDet_MPE;
using TasaBancaria_MPE = EvbeLio.PE.Modelo.TasaBancaria_MPE;
using TasaDTF_MPE = EvbeLio.PE.Modelo.TasaDTF_MPE;
using TipoCasoXModelo_MPE = EvbeLio.PE.Modelo.TipoCasoXModelo_MPE;

namespace EvbeLio.PE.BD.Contexto
{
    /// <summary>
    /// Implementación del contexto de datos de la capa 
    /// Humano.PE
    /// </summary>
    public class PESancionMoraContexto : HGContextoBase   
    {
        #region constructores
        /// <summary>
        /// Inicializa una nueva instancia de la clase PESancionMoraContexto
        /// </summary>
        /// <param name="motor">Instancia del gestor de acceso a datos</param>
        public PESancionMoraContexto(Motor motor)
            : base(motor)
        {
            // Passing null turns off database initialization for this context type, so Entity
            // Framework never creates, migrates or checks the schema against the model. Every
            // table mapped below must already exist with matching columns, or queries fail at run
            // time. The setting is static per context type, so repeating it on each construction
            // has no further effect.
            Database.SetInitializer<PESancionMoraContexto>(null);
        }
        #endregion
        #region tablas
        /// <summary>
        /// Obtiene o establece el acceso a los datoss
        /// de FALLO_TPE en la base de datos
        /// </summary>
        public DbSet<Fallo_MPE> Fallo_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de PROCESOFALLO_TPE en la base de datos
        /// </summary>
        public DbSet<ProcesoFallo_MPE> ProcesoFallo_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de FALLOASIGDET_TPE en la base de datos
        /// </summary>
        public DbSet<FalloAsigDet_MPE> FalloAsigDet_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de PROCESOPASOFALLO_TPE en la base de datos
        /// </summary>
        public DbSet<ProcesoPasoFallo_MPE> ProcesoPasoFallo_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de CONCILIACION_TPE en la base de datos
        /// </summary>
        public DbSet<Conciliacion_MPE> Conciliacion_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de PROCESOCONCILIACION_TPE en la base de datos
        /// </summary>
        public DbSet<ProcesoConciliacion_MPE> ProcesoConciliacion_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de CONCILIACIONASIGDET_TPE en la base de datos
        /// </summary>
        public DbSet<ConciliacionAsigDet_MPE> ConciliacionAsigDet_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de PROCESOPASOCONCILIACION_TPE en la base de datos
        /// </summary>
        public DbSet<ProcesoPasoConciliacion_MPE> ProcesoPasoConciliacion_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de CAMPOSARCHIVOLEGIS_TPE en la base de datos
        /// </summary>
        public DbSet<CampoArchivoLegis_MPE> CampoArchivoLegis_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de TIPOCASOXMODELO_TPE en la base de datos
        /// </summary>
        public DbSet<TipoCasoXModelo_MPE> TipoCasoXModelo_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de TABLAAJUSTEDET_TPE en la base de datos
        /// </summary>
        public DbSet<TablaAjusteDet_MPE> TablaAjusteDet_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de INTERESESLIQUIDACION_TCL en la base de datos
        /// </summary>
        public DbSet<InteresesLiquidacion_MCL> InteresesLiquidacion_MCL { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de INTERESES_TCL en la base de datos
        /// </summary>
        public DbSet<Intereses_MCL> Intereses_MCL { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de TASADTF_TPE en la base de datos
        /// </summary>
        public DbSet<TasaDTF_MPE> TasaDTF_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de TASABANCARIA_TPE en la base de datos
        /// </summary>
        public DbSet<TasaBancaria_MPE> TasaBancaria_MPE { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de TIPOTASA_TCL en la base de datos
        /// </summary>
        public DbSet<TipoTasa_MCL> TipoTasa_MCL { get; set; }
        /// <summary>
        /// Obtiene o establece el acceso a los datos
        /// de PRESTACIONTIPOCALCULO_TPE en la base de datos
        /// </summary>
        public DbSet<PrestacionTipoCalculo_MPE> PrestacionTipoCalculo_MPE { get; set; }
        #endregion
        #region métodos
        /// <summary>
        /// Metodo que configura las propiedades
        /// de las entidades del contexto
        /// </summary>
        /// <param name="modelBuilder">Constructor del modelo</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The ruling is keyed by CODPRESTACION alone. Within one context, rows sharing a
            // CODPRESTACION resolve to a single tracked entity.
            modelBuilder.Entity<Fallo_MPE>()
                .ToTable("FALLO_TPE")
                .HasKey(m => m.CODPRESTACION);
            modelBuilder.Entity<ProcesoFallo_MPE>()
                .ToTable("PROCESOFALLO_TPE")
                .HasKey(m => m.CODPROCESO);
            // The composite key order is (CODPRESTACION, CODFALLOASIG), and Find must receive the
            // values in that order. Detail rows are unique only within their CODPRESTACION.
            modelBuilder.Entity<FalloAsigDet_MPE>()
                .ToTable("FALLOASIGDET_TPE")
                .HasKey(m => new 
                {
                    m.CODPRESTACION,
                    m.CODFALLOASIG   
                });
            // The key property is used with the spelling CODPROCEOPASO. Renaming it on the entity
            // requires changing this mapping too.
            modelBuilder.Entity<ProcesoPasoFallo_MPE>()
                .ToTable("PROCESOPASOFALLO_TPE")
                .HasKey(m => m.CODPROCEOPASO);
            modelBuilder.Entity<Conciliacion_MPE>()
                .ToTable("CONCILIACION_TPE")
                .HasKey(m => m.CODCONCILIACION);
            modelBuilder.Entity<ProcesoConciliacion_MPE>()
                .ToTable("PROCESOCONCILIACION_TPE")
                .HasKey(m => m.CODPROCESO);
            // The composite key order is (CODCONCILIACION, CODCONCILIACIONASIG), and Find must
            // receive the values in that order.
            modelBuilder.Entity<ConciliacionAsigDet_MPE>()
                .ToTable("CONCILIACIONASIGDET_TPE")
                .HasKey(m => new
                {
                    m.CODCONCILIACION,
                    m.CODCONCILIACIONASIG
                });
            modelBuilder.Entity<ProcesoPasoConciliacion_MPE>()
                .ToTable("PROCESOPASOCONCILIACION_TPE")
                .HasKey(m => m.CODPROCEOPASO);
            modelBuilder.Entity<CampoArchivoLegis_MPE>()
                .ToTable("CAMPOSARCHIVOLEGIS_TPE")
                .HasKey(m => m.CAMPOARCHIVO);
            // The key is CODTIPOCASO alone, so the context tracks at most one row per case type.
            modelBuilder.Entity<TipoCasoXModelo_MPE>()
                .ToTable("TIPOCASOXMODELO_TPE")
                .HasKey(m => m.CODTIPOCASO);
            // There is one adjustment row per table, period and month. The order of the members
            // here sets the key order, so Find takes (CODTABLAAJUSTE, PERIODO, MES).
            modelBuilder.Entity<TablaAjusteDet_MPE>()
                .ToTable("TABLAAJUSTEDET_TPE")
                .HasKey(m => new
                {
                    m.CODTABLAAJUSTE,
                    m.PERIODO,
                    m.MES
                });
            // The key has five parts, in this order: CODPRESTACION, CODTIPOEVALUADO, CODEVALUADO,
            // CONSECUTIVO1, CONSECUTIVO2. Find needs all five values in that same order. Two rows
            // that match on all five are tracked as one entity.
            modelBuilder.Entity<InteresesLiquidacion_MCL>()
                .ToTable("INTERESESLIQUIDACION_TCL")
                .HasKey(m => new
                {
                    m.CODPRESTACION,
                    m.CODTIPOEVALUADO,
                    m.CODEVALUADO,
                    m.CONSECUTIVO1,
                    m.CONSECUTIVO2
                });
            modelBuilder.Entity<Intereses_MCL>()
                .ToTable("INTERESES_TCL")
                .HasKey(m => m.CODINTERESES);
            modelBuilder.Entity<TasaDTF_MPE>()
                .ToTable("TASADTF_TPE")
                .HasKey(m => m.CODTASADTF);
            modelBuilder.Entity<TasaBancaria_MPE>()
                .ToTable("TASABANCARIA_TPE")
                .HasKey(m => m.CODTASABANCARIA);
            modelBuilder.Entity<TipoTasa_MCL>()
                .ToTable("TIPOTASA_TCL")
                .HasKey(m => m.CODTIPOTASA);
            modelBuilder.Entity<PrestacionTipoCalculo_MPE>()
                .ToTable("PRESTACIONTIPOCALCULO_TPE")
                .HasKey(m => m.CODPRESTACIONTIPOCALCULO);
            // This runs last. Any fluent configuration the base applies to these same entity types
            // would override the mappings above.
            base.OnModelCreating(modelBuilder);
        }
        #endregion
    }
}
