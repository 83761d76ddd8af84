using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Negocio;
using Microsoft.EntityFrameworkCore;

namespace EvbeLio.PP.Datos.Sicof
{
    /// <summary>
    /// Contexto propio de SicofSe.cs (EF Core, como lo usa: ToListAsync, Include): el modelo Sicof
    /// (modelopersonal, vinculaciondetalle, ausentismo, cargoc, conceptoausentismo, dependencia, y la
    /// seccional con su director)
    /// sobre la base de datos de la conexión del Motor. Solo mapea las columnas que SicofSe lee.
    /// </summary>
    internal class SicofContexto : DbContext
    {
        private readonly Motor motor;

        public SicofContexto(Motor motor)
        {
            this.motor = motor;
        }

        public DbSet<ModeloPersonal> modelopersonal { get; set; }
        public DbSet<VinculacionDetalle_TPP> vinculaciondetalle { get; set; }
        public DbSet<ausentismo> ausentismo { get; set; }
        public DbSet<cargoc> cargoc { get; set; }
        public DbSet<conceptoausentismo> conceptoausentismo { get; set; }
        public DbSet<dependencia> dependencia { get; set; }
        public DbSet<Sucursal_TPP> Sucursal_TPP { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlServer(motor.Certificado.CadenaConexion);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Lo que SicofSe.cs calcula o llena en memoria no es columna.
            modelBuilder.Entity<ModeloPersonal>(e =>
            {
                e.ToTable("modelopersonal").HasKey(x => x.IdVinculacion);
                e.Ignore(x => x.Ciudad).Ignore(x => x.Departamento).Ignore(x => x.Seccional).Ignore(x => x.UnidadEjecutora)
                    .Ignore(x => x.FechaInicialContrato).Ignore(x => x.FechaVencimiento).Ignore(x => x.Novedad).Ignore(x => x.NovedadAux)
                    .Ignore(x => x.FechaInicialNovedad).Ignore(x => x.FechaFinalNovedad).Ignore(x => x.FechaInicialNovedadAux)
                    .Ignore(x => x.FechaFinalNovedadAux).Ignore(x => x.CodVinculacion).Ignore(x => x.novvinculacion).Ignore(x => x.ausencia);
                e.HasOne(x => x.vinculaciondetalle).WithMany().HasForeignKey(x => x.IdVinculacion).HasPrincipalKey(v => v.FKVINCULACION);
            });

            // Del detalle de vinculación solo las columnas del modelo Sicof que se leen; las
            // propias de VINCULACIONDET_TPP (PPContext) quedan fuera.
            string[] columnas = { "NUMVINCULACION", "VINCULACIONDET", "CODCARGOEMPRESA", "CODSUCURSAL", "CODDEPENDENCIA", "CODAREA",
                                  "FKVINCULACION", "IDTIPOEMPLEO", "CODCCOS", "Estado", "DESMOTIVOFINALVINCULACION" };
            modelBuilder.Entity<VinculacionDetalle_TPP>(e =>
            {
                e.ToTable("vinculaciondetalle").HasKey(x => new { x.NUMVINCULACION, x.VINCULACIONDET });
                foreach (var propiedad in typeof(VinculacionDetalle_TPP).GetProperties().Where(p => !columnas.Contains(p.Name)))
                    e.Ignore(propiedad.Name);
                e.Property(x => x.FKVINCULACION);
                e.Property(x => x.IDTIPOEMPLEO);
                e.Property(x => x.CODCCOS);
                e.Property(x => x.Estado);
                e.Property(x => x.DESMOTIVOFINALVINCULACION);
            });

            modelBuilder.Entity<ausentismo>().ToTable("ausentismo").HasKey(x => new { x.cedula, x.fechaInicial });
            modelBuilder.Entity<afecta>().ToTable("afecta").HasKey(x => x.IDAFECTA);
            modelBuilder.Entity<cargoc>().ToTable("cargoc").HasKey(x => x.CODCARGO);
            modelBuilder.Entity<cargoc>().HasMany(x => x.afecta).WithOne();
            modelBuilder.Entity<conceptoausentismo>().ToTable("conceptoausentismo").HasKey(x => x.CODCONC);
            modelBuilder.Entity<conceptoausentismo>().HasMany(x => x.afecta).WithOne();
            modelBuilder.Entity<dependencia>().ToTable("dependencia").HasKey(x => x.CODDEPE);
            modelBuilder.Entity<dependencia>().HasOne(x => x.dependenciasuperior).WithMany();
            // La seccional con su director (SicofSe.Retirados.cs); PPContext no mapea DIRECTOR.
            modelBuilder.Entity<Sucursal_TPP>().ToTable("SUCURSAL_TPP").HasKey(x => x.CODSUCURSAL);
            modelBuilder.Entity<Sucursal_TPP>().Property(x => x.DIRECTOR);
        }
    }
}
