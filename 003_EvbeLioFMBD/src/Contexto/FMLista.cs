/*
 * Entity Framework context that maps two lookup entities to their existing tables, each keyed by
 * one code column, on top of a base context built from the given engine.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.FM.Modelo;
using System.Data.Entity;

namespace EvbeLio.FM.BD.Contexto
{
    public class FMLista : HGContextoBase
    {
        public FMLista(Motor motor) : base(motor)
        {
            // A null initializer stops Entity Framework from creating or migrating the schema, so
            // these tables must already exist.
            Database.SetInitializer<FMLista>(null);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TipoDocumentoEmbargo_MFM>()
                .ToTable("TIPODOCUMENTOEMBARGO_TFM")
                .HasKey(m => new { m.CODTIPODOCUMENTOEMBARGO });

            modelBuilder.Entity<NovedadVinculacionEstado_MFM>()
            .ToTable("NOVEDADVINCULACIONESTADO_TFM")
            .HasKey(m => new { m.CODNOVEDADVINCULACIONESTADO });

            base.OnModelCreating(modelBuilder);
        }
    }
}
