/*
 * Maps ten entity types onto named tables with explicit keys, for a context built on a Motor that
 * has its database initializer turned off. Each DbSet exposes one of those types. OnModelCreating
 * binds every type to its table and key before passing the builder on to the base class.
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD; using EVROLIN.HG.BD.Contexto;
using System.Data.Entity;

namespace EvbeLio.PP.BD.Contexto
{
    public class BDContextDistribucionBolsaHoraExtra : HGContextoBase
    {
        public BDContextDistribucionBolsaHoraExtra(Motor motor) : base(motor)
        {
            // Passing null removes the Entity Framework initializer for this context type, so
            // opening it never creates, seeds or checks the schema, and the tables must already
            // exist.
            System.Data.Entity.Database.SetInitializer<BDContextDistribucionBolsaHoraExtra>(null);
        }

        public DbSet<TipoBolsaHoraExtra_MPP> TipoBolsaHoraExtra_MPP { get; set; }
        /// <summary>
        /// The property name differs from the table name, but Entity Framework takes the table from
        /// the ToTable mapping below, not from this name.
        /// </summary>
        public DbSet<SubTipoBolsaHoraExtra_MPP> SubTipoBolsaHoraExtra_TPP { get; set; }
        public DbSet<DistribucionBolsaHoraExtra_MPP> DistribucionBolsaHoraExtra_MPP { get; set; }
        public DbSet<HorarioNormativo_MPP> HorarioNormativo_MPP { get; set; }
        public DbSet<JornadaLaboral_MPP> JornadaLaboral_MPP { get; set; }
        public DbSet<TipoJornada_MPP> TipoJornada_MPP { get; set; }
        public DbSet<Turno_MPP> Turno_MPP { get; set; }
        public DbSet<CargoTipo_MPP> CargoTipo_MPP { get; set; }
        public DbSet<MedidaTiempoPH_MPP> MedidaTiempoPH_MPP { get; set; }
        public DbSet<CL.Modelo.ValorGrupo_MCL> ValorGrupo_MCL { get; set; }
        /// <summary>
        /// Tables and keys are set explicitly because names such as CODTIPOHORA don't match the Id
        /// or TypeNameId key convention.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TipoBolsaHoraExtra_MPP>()
                          .ToTable("TIPOBOLSAHORAEXTRA_TPP")
                            .HasKey(m => m.CODTIPOHORA);
            // Composite key: CODSUBTIPOHORA is unique only within its CODTIPOHORA, so the same
            // subtype code may repeat under different types.
            modelBuilder.Entity<SubTipoBolsaHoraExtra_MPP>()
                          .ToTable("SUBTIPOBOLSAHORAEXTRA_TPP")
                            .HasKey(m => new { m.CODTIPOHORA, m.CODSUBTIPOHORA });

            modelBuilder.Entity<DistribucionBolsaHoraExtra_MPP>()
                          .ToTable("DISTRIBUCIONBOLSAHORAEXTRA_TPP")
                            .HasKey(m => m.CODDISTRIBUCIOBOLSAHORA);
            modelBuilder.Entity<HorarioNormativo_MPP>()
                          .ToTable("HORARIONORMATIVO_TPP")
                                .HasKey(m => m.CODHORARIONORMATIVO);
            modelBuilder.Entity<JornadaLaboral_MPP>()
                          .ToTable("JORNADALABORAL_TPP")
                            .HasKey(m => m.CODJORNADALABORAL);
            modelBuilder.Entity<TipoJornada_MPP>()
                          .ToTable("TIPOJORNADA_TPP")
                            .HasKey(m => m.CODTIPOJORNADA);

            modelBuilder.Entity<Turno_MPP>()
                .ToTable("TURNO_TPP")
                  .HasKey(m => m.CODTURNO);

            modelBuilder.Entity<CargoTipo_MPP>()
                .ToTable("CARGOTIPO_TPP")
                  .HasKey(m => m.CODCARGOTIPO);

            modelBuilder.Entity<MedidaTiempoPH_MPP>()
                .ToTable("MEDIDATIEMPOPH_TPP")
                  .HasKey(m => m.CODMEDIDATIEMPOPH);


            // This entity comes from the CL.Modelo namespace and is identified by GRUPO and
            // ELEMENTO together.
            modelBuilder.Entity<CL.Modelo.ValorGrupo_MCL>()
                          .ToTable("VALORGRUPO_TCL")
                            .HasKey(m => new
                            {
                                m.GRUPO,
                                m.ELEMENTO
                            });
            // The base configuration runs after the mappings above.
            base.OnModelCreating(modelBuilder);
        }
    }
}
