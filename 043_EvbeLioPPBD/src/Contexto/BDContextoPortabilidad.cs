/*
 * Entity Framework context, built on a Motor passed to the base class, that exposes one entity set
 * mapped to an existing table.
 */
namespace EvbeLio.PP.BD.Contexto
{
    using EVROLIN.HG.BD;
    using EVROLIN.HG.BD.Contexto;
    using EvbeLio.PP.Modelo;
    using System.Data.Entity;


    public class BDContextoPortabilidad : HGContextoBase
    {

        public BDContextoPortabilidad(Motor motor)
                    : base(motor)
        {
            // A null initializer stops Entity Framework from creating or changing the schema, so
            // the table must already exist.
            Database.SetInitializer<BDContextoPortabilidad>(null);

        }
        public DbSet<PortabilidadEjecucionDet_MPP> PortabilidadEjecucionDet_MPP { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {   

            // With this composite key, rows may share CODPORTABILIDADSOLICITUD when TABLA differs.
            modelBuilder.Entity<PortabilidadEjecucionDet_MPP>().ToTable("PORTABILIDADEJECUCIONDET_TPP").HasKey(m =>
            new
            {
                m.CODPORTABILIDADSOLICITUD, 
                m.TABLA,
            });

            base.OnModelCreating(modelBuilder);

        }
    }
}
