/*
 * Entity Framework 6 context exposing seven entity sets for absence and related novelty records,
 * each mapped in OnModelCreating to an existing table with its own key. The constructor passes the
 * Motor to HGContextoBase and turns off schema initialization, so queries run against tables that
 * must already exist.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.SS.Modelo;

using System.Data.Entity;

namespace EvbeLio.SS.BD.Contexto
{
    public class BDContextoAusenciasAnulacion : HGContextoBase
    {
        public BDContextoAusenciasAnulacion(Motor motor) : base(motor)
        {
            // Passing null removes any initializer for this context type, so EF never creates,
            // drops or checks the schema on first use.
            Database.SetInitializer<BDContextoAusenciasAnulacion>(null);
        }

        public DbSet<Ausencia_MSS> Ausencia_MSS { get; set; }
        public DbSet<AusenciaSubTipo_MSS> AusenciaSubTipo_MSS { get; set; }
        public DbSet<NovVinculacionA_MPP> NovVinculacion_MPP { get; set; }
        public DbSet<NovOcasionalAu_MCL> NovOcasional_MCL { get; set; }
        public DbSet<VinculacionDetalle_MSS> VinculacionDet_MPP { get; set; }
        public DbSet<OcurrenciaHistoriaAu_MEO> OcurrenciaHistoriaAu_MEO { get; set; }
        public DbSet<NovRetroactivoA_MCL> NovRetroactivo_MCL { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The property order inside the anonymous type sets the composite key order that
            // DbSet.Find expects, e.g. Find(secuencia, numVinculacion) here.
            modelBuilder.Entity<Ausencia_MSS>().ToTable("AUSENCIA_TSS").HasKey(x => new { x.SECUENCIAAUSENCIA, x.NUMVINCULACION });
            modelBuilder.Entity<AusenciaSubTipo_MSS>().ToTable("AUSENCIASUBTIPO_TSS").HasKey(x => new { x.CODAUSENCIATIPO, x.CODAUSENCIASUBTIPO });
            modelBuilder.Entity<NovVinculacionA_MPP>().ToTable("NOVVINCULACION_TPP").HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVVINCULACION });
            modelBuilder.Entity<NovOcasionalAu_MCL>().ToTable("NOVOCASIONAL_TCL").HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVOCASIONAL });
            modelBuilder.Entity<VinculacionDetalle_MSS>().ToTable("VINCULACIONDET_TPP").HasKey(x => new { x.VINCULACIONDET, x.NUMVINCULACION });
            // The single-property anonymous type still yields a one-column key on
            // CODOCURRENCIAHISTORIA.
            modelBuilder.Entity<OcurrenciaHistoriaAu_MEO>().ToTable("OCURRENCIAHISTORIA_TEO").HasKey(m => new { m.CODOCURRENCIAHISTORIA });
            modelBuilder.Entity<NovRetroactivoA_MCL>().ToTable("NOVRETROACTIVO_TCL").HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVRETROACTIVO });

            base.OnModelCreating(modelBuilder);
        }
    }
}
