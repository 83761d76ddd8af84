/*
 * Exposes a single consolidated labor-history set through an EF Core context. OnModelCreating
 * binds it to HISTORIALABCONSOLIDADA_TPP with one key column and then calls the base
 * implementation, while both constructors leave everything else to DbContextoBase.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace FendaNo.BD.Contexto.TO
{
    public class HistoriaLabConsolidadaContexto_TO : DbContextoBase
    {
        public HistoriaLabConsolidadaContexto_TO(DbContextOptions<HistoriaLabConsolidadaContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {

        }

        public HistoriaLabConsolidadaContexto_TO(Motor motor, string cadenaConexion)
            : base(motor, cadenaConexion)
        {

        }

        public DbSet<HistoriaLabConsolidada_MPP_TO> HistoriaLabConsolidada_MPP { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // An anonymous object with one member gives a single-column key, the same as passing
            // the property directly.
            modelBuilder.Entity<HistoriaLabConsolidada_MPP_TO>().ToTable("HISTORIALABCONSOLIDADA_TPP").HasKey(m => new { m.CODHISTORIALABCONSOLIDADA });
            

            base.OnModelCreating(modelBuilder);
        }
    }
}
