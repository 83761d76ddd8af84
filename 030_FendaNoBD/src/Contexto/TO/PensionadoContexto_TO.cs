/*
 * Exposes DbSets over pension-transfer configuration, employee, link and settlement tables, and
 * maps each to its table and key in OnModelCreating. The transfer destination tables use keys of
 * five and six columns. The settlement table uses a seven-column key. Construction follows the
 * same two paths as the base context.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.AH;
using Vinculacion_MPP_TO = FendaNo.Modelo.PE.TO.Vinculacion_MPP_TO;

namespace FendaNo.BD.Contexto.TO
{
    public class PensionadoContexto_TO : DbContextoBase
    {
        public PensionadoContexto_TO(DbContextOptions<PensionadoContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {
        }

        public PensionadoContexto_TO(Motor motor, string cadenaConexion)
            : base(motor, cadenaConexion)
        {
        }

        /// <summary>
        /// The DbSet properties give typed query access, and each type's table and key still come
        /// from OnModelCreating.
        /// </summary>
        public DbSet<PasoAPensionadoConsulta_MPP_TO> PasoAPensionadoConsulta_MPP { get; set; }
        public DbSet<PasoAPensionadoDestino_MPP_TO> PasoAPensionadoDestino_MPP { get; set; }
        public DbSet<PasoAPensionadoDestinoDet_MPP_TO> PasoAPensionadoDestinoDet_MPP { get; set; }
        public DbSet<Empleado_MPP_TO> Empleado_MPP { get; set; }
        public DbSet<Vinculacion_MPP_TO> Vinculacion_MPP { get; set; }
        public DbSet<Liquidacion_MCL_TO> Liquidacion_MCL { get; set; }
        public DbSet<VinculacionDet_MPP_TO> VinculacionDet_MPP { get; set; }
        public DbSet<PasoAPensionadoTabla_MPP_TO> PasoAPensionadoTabla_MPP { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<PasoAPensionadoConsulta_MPP_TO>().ToTable("PASOAPENSIONADOCONSULTA_TPP").HasKey(m => new { m.CODPASOAPENSIONADOCONSULTA });
            modelBuilder.Entity<PasoAPensionadoDestino_MPP_TO>().ToTable("PASOAPENSIONADODESTINO_TPP").HasKey(m => new { m.CODTIPOPRESTACIONLIQ, m.CODTIPOPRESTACION, m.TIPOPERSONA, m.DESTINO, m.CODTIPOTRAMITE });
            // The detail key is the destination key plus DESTINOCAMPO, so one destination can hold
            // several field rows.
            modelBuilder.Entity<PasoAPensionadoDestinoDet_MPP_TO>().ToTable("PASOAPENSIONADODESTINODET_TPP").HasKey(m => new { m.CODTIPOPRESTACIONLIQ, m.CODTIPOPRESTACION, m.TIPOPERSONA, m.DESTINO, m.DESTINOCAMPO, m.CODTIPOTRAMITE });
            modelBuilder.Entity<Empleado_MPP_TO>().ToTable("EMPLEADO_TPP").HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<Vinculacion_MPP_TO>().ToTable("VINCULACION_TPP").HasKey(m => new { m.NUMVINCULACION });
            // Seven-column key: two settlement rows with the same NUMVINCULACION, CODCONCEPTO,
            // FECHA, CODPROCEDENCIA, CODNOMINA and CLASECONCEPTO are told apart only by SECUENCIA.
            modelBuilder.Entity<Liquidacion_MCL_TO>().ToTable("LIQUIDACION_TCL").HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.FECHA, m.CODPROCEDENCIA, m.CODNOMINA, m.CLASECONCEPTO, m.SECUENCIA });
            modelBuilder.Entity<VinculacionDet_MPP_TO>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            // Keyed by TABLA alone, so there is one row per table name.
            modelBuilder.Entity<PasoAPensionadoTabla_MPP_TO>().ToTable("PASOAPENSIONADOTABLA_TPP").HasKey(m => new { m.TABLA });

            base.OnModelCreating(modelBuilder);
        }
    }
}
