using System.Data.Entity;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;

namespace EvbeLio.PP.Datos.Cargos
{
    /// <summary>
    /// Contexto propio de CargoEmpresaSe: lee CARGO_TPP y sus tablas de nombres con las columnas en
    /// mayúscula de esa versión, sin tocar el Cargo_TPP que mapea PPContext.
    /// </summary>
    public class CargoEmpresaContexto : HGContextoBase
    {
        public DbSet<Cargo_TPP> Cargo_TPP { get; set; }
        public DbSet<CargoClase_TPP> CargoClase_TPP { get; set; }
        public DbSet<Cargo_TPP_Estandar> Cargo_TPP_Estandar { get; set; }
        public DbSet<CargoTipo_TPP> CargoTipo_TPP { get; set; }
        public DbSet<CentroCosto_TCL> CentroCosto_TCL { get; set; }
        public DbSet<Educacion_TCL> Educacion_TCL { get; set; }
        public DbSet<ArbolCategoriaFormato_TCL> ArbolCategoriaFormato_TCL { get; set; }
        public DbSet<ArbolCategoria_TCL> ArbolCategoria_TCL { get; set; }

        public CargoEmpresaContexto(Motor motor) : base(motor)
        {
            // Como PPContext: las tablas ya existen, EF no crea ni revisa el esquema.
            Database.SetInitializer<CargoEmpresaContexto>(null);
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Cargo_TPP>().ToTable("CARGO_TPP").HasKey(x => x.CODCARGO);
            modelBuilder.Entity<CargoClase_TPP>().ToTable("CARGOCLASE_TPP").HasKey(x => x.CODCARGOCLASE);
            modelBuilder.Entity<Cargo_TPP_Estandar>().ToTable("CARGO_TPP_ESTANDAR").HasKey(x => x.CODCARGOESTANDARD);
            modelBuilder.Entity<CargoTipo_TPP>().ToTable("CARGOTIPO_TPP").HasKey(x => x.CODCARGOTIPO);
            modelBuilder.Entity<CentroCosto_TCL>().ToTable("CENTROCOSTO_TCL").HasKey(x => x.CODCENTROCOSTO);
            modelBuilder.Entity<Educacion_TCL>().ToTable("EDUCACION_TCL").HasKey(x => x.CODEDUCACION);
            modelBuilder.Entity<ArbolCategoriaFormato_TCL>().ToTable("ARBOLCATEGORIAFORMATO_TCL").HasKey(x => x.CODARBOLCATEGORIAFORMATO);
            modelBuilder.Entity<ArbolCategoria_TCL>().ToTable("ARBOLCATEGORIA_TCL").HasKey(x => x.CODARBOLCATEGORIA);
            base.OnModelCreating(modelBuilder);
        }
    }
}
