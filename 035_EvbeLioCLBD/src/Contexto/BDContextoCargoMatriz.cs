/*
 * An Entity Framework context that maps four role-related entity sets to existing tables, each
 * keyed by a single code column, on top of a shared base context built from a Motor.
 */
namespace EvbeLio.CL.BD.Contexto
{
    #region

    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.BD.Contexto;
    using EVROLIN.HG.BD;
    using System.Data.Entity;

    #endregion

    public class BDContextoCargoMatriz : HGContextoBase
    {
        public BDContextoCargoMatriz(Motor motor)
            : base(motor)
        {
            // Passing null turns off database initialization for this context type, so Entity
            // Framework never creates or changes the schema and the tables must already exist.
            Database.SetInitializer<BDContextoCargoMatriz>(null);
        }


        public DbSet<CargoTipo_MPP> CargoTipo_MPP { get; set; }
        public DbSet<Cargo_MPP> Cargo_MPP { get; set; }
        public DbSet<CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }
        public DbSet<CargoMatriz_MPP> CargoMatriz_MPP { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Keys are declared explicitly because code-named columns like CODCARGOTIPO do not
            // match Entity Framework's Id naming convention.
            modelBuilder.Entity<CargoTipo_MPP>()
                .ToTable("CARGOTIPO_TPP")
                .HasKey(m => m.CODCARGOTIPO);

            modelBuilder.Entity<Cargo_MPP>()
                .ToTable("CARGO_TPP")
                .HasKey(m => m.CODCARGO);

            modelBuilder.Entity<CargoEmpresa_MPP>()
                .ToTable("CARGOEMPRESA_TPP")
                .HasKey(m => m.CODCARGOEMPRESA);

            modelBuilder.Entity<CargoMatriz_MPP>()
                .ToTable("CARGOMATRIZ_TPP")
                .HasKey(m => m.CODCARGOMATRIZ);

            // The base mapping runs after these entity mappings.
            base.OnModelCreating(modelBuilder);
        }
    }
}
