/*
 * Maps five entity classes onto existing database tables for Entity Framework 6 and exposes each
 * of them as a queryable set. The constructor passes the motor to the base context and turns off
 * database initialization. OnModelCreating then binds each class to its table name and primary key
 * before it calls the base implementation.
 */
namespace EvbeLio.CL.BD.Contexto
{
    #region

    using EvbeLio.CL.Modelo;
    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.BD.Contexto;
    using EVROLIN.HG.BD;
    using System.Data.Entity;
    using VinculacionDet_MPP = FendaNo.Modelo.Pensionado.VinculacionDet_MPP;

    #endregion

    /// <summary>
    /// Contexto de FiaBD: detalle de la vinculacion, cargo de la empresa, alias numericos, empresa
    /// e informacion adicional del empleado, leidos sobre las tablas existentes.
    /// </summary>
    public class BDContextoFia : HGContextoBase
    {
        public BDContextoFia(Motor motor)
            : base(motor)
        {
            // Passing null turns off the initializer, so Entity Framework neither creates nor
            // checks the schema, and the tables must already exist.
            Database.SetInitializer<BDContextoFia>(null);
        }

        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }
        public DbSet<AliasNumeroDet_MH> AliasNumeroDet_MH { get; set; }
        public DbSet<Empresa_MPP> Empresa_MPP { get; set; }
        public DbSet<Infoadicional_MPP> Infoadicional_MPP { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Composite key: a row is identified by the NUMVINCULACION and VINCULACIONDET pair, so
            // Find takes both values in that order.
            modelBuilder.Entity<VinculacionDet_MPP>()
                .ToTable("VINCULACIONDET_TPP")
                .HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });

            modelBuilder.Entity<CargoEmpresa_MPP>()
                .ToTable("CARGOEMPRESA_TPP")
                .HasKey(m => m.CODCARGOEMPRESA);

            modelBuilder.Entity<AliasNumeroDet_MH>()
                .ToTable("ALIASNUMERODET_TH")
                .HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });

            modelBuilder.Entity<Empresa_MPP>()
                .ToTable("EMPRESA_TPP")
                .HasKey(m => m.CODEMPRESA);

            modelBuilder.Entity<Infoadicional_MPP>()
                .ToTable("INFOADICIONAL_TPP")
                .HasKey(m => new { m.CODEMPLEADO, m.CODINFOADICIONALTIPO });

            base.OnModelCreating(modelBuilder);
        }
    }
}
