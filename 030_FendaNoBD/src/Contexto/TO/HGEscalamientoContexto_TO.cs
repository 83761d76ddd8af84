/*
 * Maps escalations and their origins for an EF Core context. The context is built either from
 * injected options with audit info or from an engine and a connection string.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace FendaNo.BD.Contexto.TO
{
    public class HGEscalamientoContexto_TO : DbContextoBase
    {
        public HGEscalamientoContexto_TO(DbContextOptions<HGEscalamientoContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {

        }

        public HGEscalamientoContexto_TO(Motor motor, string cadenaConexion)
            : base(motor, cadenaConexion)
        {

        }

        public DbSet<Escalamiento_MTH_TO> Escalamiento_MTH { get; set; }
        public DbSet<OrigenEscalamiento_MTH_TO> OrigenEscalamiento_MTH { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Escalamiento_MTH_TO>().ToTable("ESCALAMIENTO_TH").HasKey(m => new { m.CODESCALAMIENTO});
            // Origin rows use a composite key of origin code and escalation code, so the same
            // origin code may repeat across different escalations.
            modelBuilder.Entity<OrigenEscalamiento_MTH_TO>().ToTable("ORIGENESCALAMIENTO_TH").HasKey(m => new { m.CODORIGENESC, m.CODESCALAMIENTO });

            base.OnModelCreating(modelBuilder);
        }
    }
}
