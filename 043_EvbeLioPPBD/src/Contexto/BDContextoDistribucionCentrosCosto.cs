/*
 * Maps CentroCostoSecundario_MPP onto CENTROCOSTOSECUNDARIO_TPP in a context built on a Motor with
 * its database initializer disabled.
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD; using EVROLIN.HG.BD.Contexto;
using System.Data.Entity;

namespace EvbeLio.PP.BD.Contexto
{
    public class BDContextoDistribucionCentrosCosto : HGContextoBase
    {
        public BDContextoDistribucionCentrosCosto(Motor motor) : base(motor)
        {
            System.Data.Entity.Database.SetInitializer<BDContextoDistribucionCentrosCosto>(null);
        }

        public DbSet<CentroCostoSecundario_MPP> CentroCostoSecundario_MPP { get; set; }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // PORCENTAJE is part of the key, so two rows for the same NUMVINCULACION and
            // CODCENTROCOSTO with different percentages are tracked as separate entities.
            modelBuilder.Entity<CentroCostoSecundario_MPP>()
                           .ToTable("CENTROCOSTOSECUNDARIO_TPP")
                             .HasKey(p => new { p.NUMVINCULACION, p.CODCENTROCOSTO, p.PORCENTAJE });
            base.OnModelCreating(modelBuilder);
        }
    }
}
