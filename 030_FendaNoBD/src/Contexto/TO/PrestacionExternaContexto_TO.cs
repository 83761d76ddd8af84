using FendaNo.BD;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto.TO
{
    public class PrestacionExternaContexto_TO : DbContextoBase
    {
        /// <summary>
        /// EF Constructor con auditoria
        /// </summary>
        /// <param name="options"></param>
        /// <param name="auditoriaInfo"></param>
        public PrestacionExternaContexto_TO(DbContextOptions<PrestacionExternaContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {

        }

        /// <summary>
        /// Constructor con motor y cadena de conexión
        /// </summary>
        /// <param name="motor"></param>
        /// <param name="cadenaConexion"></param>
        public PrestacionExternaContexto_TO(Motor motor, string cadenaConexion) : base(motor, cadenaConexion)
        {

        }

        #region DbSet

        /// <summary>
        /// Obtiene o establece la tabla PRESTACIONECONOMICA_TPE
        /// </summary>
        public DbSet<PrestacionEconomica_MPE_TO> PrestacionEconomica_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla PRESTACIONINFORMACION_TPE
        /// </summary>
        public DbSet<Modelo.PE.TO.PrestacionInformacion_MPE_TO> PrestacionInformacion_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla RESPUESTAPRESTACION_TPE
        /// </summary>
        public DbSet<Modelo.PE.TO.RespuestaPrestacion_MPE_TO> RespuestaPrestacion_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla PAGOCESANTIA_TCL
        /// </summary>
        public DbSet<Modelo.PE.TO.PagoCesantia_MCL_TO> PagoCesantia_MCL { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla AFILIADO_TFM
        /// </summary>
        public DbSet<Modelo.PE.TO.Afiliado_MPE_TO> Afiliado_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla NOVPERIODICA_TFM
        /// </summary>
        public DbSet<Modelo.PE.TO.NovPeriodica_MPE_TO> NovPeriodica_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla EMBARGO_TFM
        /// </summary>
        public DbSet<Modelo.PE.TO.Embargo_MPE_TO> Embargo_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla PRESTACIONECONOMICAEXT_TPE
        /// </summary>
        public DbSet<PrestacionEconomicaExt_MPE_TO> PrestacionEconomicaExt_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla PRESTACIONINFORMACIONEXT_TPE
        /// </summary>
        public DbSet<Modelo.PE.TO.PrestacionInformacionExt_MPE_TO> PrestacionInformacionExt_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla RESPUESTAPRESTACIONEXT_TPE
        /// </summary>
        public DbSet<Modelo.PE.TO.RespuestaPrestacionExt_MPE_TO> RespuestaPrestacionExt_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla PAGOCESANTIAEXT_TCL
        /// </summary>
        public DbSet<Modelo.PE.TO.PagoCesantiaExt_MCL_TO> PagoCesantiaExt_MCL { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla AFILIADOEXT_TFM
        /// </summary>
        public DbSet<Modelo.PE.TO.AfiliadoExt_MFM_TO> AfiliadoExt_MFM { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla NOVPERIODICAEXT_TFM
        /// </summary>
        public DbSet<Modelo.PE.TO.NovPeriodicaExt_MFM_TO> NovPeriodicaExt_MFM { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla EMBARGOEXT_TFM
        /// </summary>
        public DbSet<Modelo.PE.TO.EmbargoExt_MFM_TO> EmbargoExt_MFM { get; set; }


        /// <summary>
        /// Obtiene o establece la tabla TipoPrestacion_MPE_TO
        /// </summary>
        public DbSet<Modelo.PE.TO.TipoPrestacion_MPE_TO> TipoPrestacion_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla EstadoPrestacion_MPE_TO
        /// </summary>
        public DbSet<Modelo.PE.TO.EstadoPrestacion_MPE_TO> EstadoPrestacion_MPE { get; set; }

        /// <summary>
        /// Obtiene o establece la tabla PRESTACIONESTADOTRAMITE_TPP
        /// </summary>
        public DbSet<Modelo.PE.TO.PrestacionEstadoTramite_MPP_TO> PrestacionEstadoTramite_MPP { get; set; }
        #endregion

        #region Configuracion de las entidades
        /// <summary>
        /// Método OnModelCreating para configurar el modelo de entidad
        /// </summary>
        /// <param name="modelBuilder">ModelBuilder</param>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            //Configuramos el entity PrestacionEconomica_MPE_TO
            modelBuilder.Entity<PrestacionEconomica_MPE_TO>().ToTable("PRESTACIONECONOMICA_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            //Configuramos el entity PrestacionInformacion_MPE_TO
            modelBuilder.Entity<Modelo.PE.TO.PrestacionInformacion_MPE_TO>().ToTable("PRESTACIONINFORMACION_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            //Configuramos el entity RespuestaPrestacion_MPE_TO
            modelBuilder.Entity<Modelo.PE.TO.RespuestaPrestacion_MPE_TO>().ToTable("RESPUESTAPRESTACION_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            
            //Configuramos el entity PagoCesantia_MCL_TO
            modelBuilder.Entity<Modelo.PE.TO.PagoCesantia_MCL_TO>().ToTable("PAGOCESANTIA_TCL")
                .HasKey(m => new { m.CODPAGOCESANTIA });

            //Configuramos el entity Afiliado_MPE_TO
            modelBuilder.Entity<Modelo.PE.TO.Afiliado_MPE_TO>().ToTable("AFILIADO_TFM")
                .HasKey(m => new { m.CODAFILIADO });
            
            //Configuramos el entity NovPeriodica_MPE_TO
            modelBuilder.Entity<Modelo.PE.TO.NovPeriodica_MPE_TO>().ToTable("NOVPERIODICA_TFM")
                .HasKey(m => new { m.CODNOVPERIODICA });
            
            //Configuramos el entity Embargo_MPE_TO
            modelBuilder.Entity<Modelo.PE.TO.Embargo_MPE_TO>().ToTable("EMBARGO_TFM")
                .HasKey(m => new { m.CODEMBARGO });

            //Configuramos el entity PrestacionEconomicaExt_MPE_TO
            modelBuilder.Entity<PrestacionEconomicaExt_MPE_TO>().ToTable("PRESTACIONECONOMICAEXT_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            //Configuramos el entity PrestacionInformacionExt_MPE_TO
            modelBuilder.Entity<Modelo.PE.TO.PrestacionInformacionExt_MPE_TO>().ToTable("PRESTACIONINFORMACIONEXT_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });

            //Configuramos el entity RespuestaPrestacionExt_MPE_TO
            modelBuilder.Entity<Modelo.PE.TO.RespuestaPrestacionExt_MPE_TO>().ToTable("RESPUESTAPRESTACIONEXT_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            
            //Configuramos el entity PagoCesantiaExt_MCL_TO
            modelBuilder.Entity<Modelo.PE.TO.PagoCesantiaExt_MCL_TO>().ToTable("PAGOCESANTIAEXT_TCL")
                .HasKey(m => new { m.CODPAGOCESANTIA });
            
            //Configuramos el entity AfiliadoExt_MFM_TO
            modelBuilder.Entity<Modelo.PE.TO.AfiliadoExt_MFM_TO>().ToTable("AFILIADOEXT_TFM")
                .HasKey(m => new { m.CODAFILIADO });
            
            //Configuramos el entity NovPeriodicaExt_MFM_TO
            modelBuilder.Entity<Modelo.PE.TO.NovPeriodicaExt_MFM_TO>().ToTable("NOVPERIODICAEXT_TFM")
                .HasKey(m => new { m.CODNOVPERIODICA });
            
            //Configuramos el entity EmbargoExt_MFM_TO
            modelBuilder.Entity<Modelo.PE.TO.EmbargoExt_MFM_TO>().ToTable("EMBARGOEXT_TFM")
                .HasKey(m => new { m.CODEMBARGO });

            //Configuramos el entity TipoPrestacion
            modelBuilder.Entity<FendaNo.Modelo.PE.TO.TipoPrestacion_MPE_TO>().ToTable("TIPOPRESTACION_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACION });

            //Configuramos el entity EstadoPrestacion
            modelBuilder.Entity<FendaNo.Modelo.PE.TO.EstadoPrestacion_MPE_TO>().ToTable("ESTADOPRESTACION_TPE")
                .HasKey(m => new { m.CODESTADOPRESTACION });

            //Configuramos el entity PrestacionEstadoTramite
            modelBuilder.Entity<FendaNo.Modelo.PE.TO.PrestacionEstadoTramite_MPP_TO>().ToTable("PRESTACIONESTADOTRAMITE_TPP")
                .HasKey(m => new { m.CODPRESTACIONESTADOTRAMITE });


            // The base configuration runs after the mappings above. Any table or key setting
            // DbContextoBase applies to these same entities is therefore applied last and takes
            // precedence. Moving this call to the top would let the explicit settings here win
            // instead.
            base.OnModelCreating(modelBuilder);
        }
        #endregion
    }
}
