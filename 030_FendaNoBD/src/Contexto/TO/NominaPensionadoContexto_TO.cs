/*
 * Configures an EF Core context for pensioners, pensions and employment links, mapping each to its
 * table and key before deferring to DbContextoBase.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace FendaNo.BD.Contexto.TO
{
    public class NominaPensionadoContexto_TO : DbContextoBase
    {
        public NominaPensionadoContexto_TO(DbContextOptions<NominaPensionadoContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {

        }

        public NominaPensionadoContexto_TO(Motor motor, string cadenaConexion)
           : base(motor, cadenaConexion)
        {

        }

        public DbSet<Pensionado_MPP_TO> Pensionado_MPP { get; set; }
        public DbSet<Pension_MPP_TO> Pension_MPP { get; set; }
        public DbSet<Vinculacion_MPP_TO> Vinculacion_MPP { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Keyed by the property itself rather than an anonymous object; for one column EF Core
            // treats both forms alike. Pensioners and links both use NUMVINCULACION as their key,
            // but no relationship between them is configured here.
            modelBuilder.Entity<Pensionado_MPP_TO>().ToTable("PENSIONADO_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<Pension_MPP_TO>().ToTable("PENSION_TPP").HasKey(m => new { m.CODPENSION });
            modelBuilder.Entity<Vinculacion_MPP_TO>().ToTable("VINCULACION_TPP").HasKey(m => new { m.NUMVINCULACION });

            base.OnModelCreating(modelBuilder);
        }
    }
}
