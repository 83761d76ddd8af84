/*
 * Exposes Vinculacion_MUVPP, mapped onto VINCULACION_VUPP, through a context built on a Motor with
 * database initialization turned off, so the table must already exist.
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD; using EVROLIN.HG.BD.Contexto;
using System.Data.Entity;

namespace EvbeLio.PP.BD.Contexto
{
    public  class BDContextoVinculacion : HGContextoBase
    {
        public BDContextoVinculacion(Motor motor) : base(motor)
        {
            System.Data.Entity.Database.SetInitializer<BDContextoVinculacion>(null);
        }

        public DbSet<Vinculacion_MUVPP> Vinculacion_MUVPP { get; set; }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {

            // The key spans ten columns, including dates and states. Entity Framework treats two
            // rows as the same entity only when all ten match, so rows that differ only in, for
            // example, RETIROFECHA are distinct entities.
            modelBuilder.Entity<Vinculacion_MUVPP>()
                          .ToTable("VINCULACION_VUPP")
                            .HasKey(e => new
                            {
                                e.CODEMPLEADO,
                                e.NUMVINCULACION,
                                e.EMPLEADO,
                                e.FECHAINGRESONOMINA,
                                e.FECHAINGRESOEMPRESA,
                                e.VINCULACIONCATEGORIA,
                                e.VINCULACIONESTADO,
                                e.CALENDARIO,
                                e.VACACIONESMETODO,
                                e.RETIROFECHA
                            });
            base.OnModelCreating(modelBuilder);
        }
    }
}
