/*
 * Maps two secondary-area models onto existing tables for Entity Framework 6, and the null
 * initializer stops it from creating or checking that schema.
 */
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PP.Modelo;
using System.Data.Entity;

namespace EvbeLio.PP.BD.Contexto {
    public class BDContextDistribucionArea : HGContextoBase {
        public BDContextDistribucionArea(EVROLIN.HG.BD.Motor motor) : base(motor) {
            Database.SetInitializer<BDContextDistribucionArea>(null);
        }

        public DbSet<AreaSecundaria_MPP> AreaSecundaria_MPP { get; set; }
        public DbSet<AreaSecundaria_MVIPP> AreaSecundaria_MVIPP { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder) {

            // Every listed column, PORCENTAJE included, forms the key, so Entity Framework 6 will
            // not save an edit to any of them on a tracked entity.
            modelBuilder.Entity<AreaSecundaria_MPP>().
                ToTable("AREASECUNDARIA_TPP").
                HasKey(m => new { m.NUMVINCULACION, m.CODAREA, m.PORCENTAJE });

            modelBuilder.Entity<AreaSecundaria_MVIPP>().
                ToTable("AREASECUNDARIA_VIPP").
                HasKey(m => new { m.NUMVINCULACION, m.CODAREA, m.AREA, m.PORCENTAJE, m.FECHAINI, m.FECHAFIN });

            base.OnModelCreating(modelBuilder);
        }
    }
}
