using System.Data.Entity;
using EVROLIN.HG.BD; using EVROLIN.HG.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD.Contexto
{
    public class BDContextPermuta : HGContextoBase
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="motor">Motor de base de datos.</param>
        public BDContextPermuta(Motor motor) : base(motor)
        {
            // A null initializer keeps Entity Framework from creating or altering these tables and
            // views.
            System.Data.Entity.Database.SetInitializer<BDContextPermuta>(null);
        }

        /// <summary>
        /// Obtiene o establece los empleados para la permuta
        /// </summary>
        public DbSet<InfoEmpleadoPermuta_MVPP> InfoEmpleadoPermuta_MVPP { get; set; }

        public DbSet<CL.Modelo.Sucursal_MPP> Sucursal_MPP { get; set; }

        /// <summary>
        /// Obtiene o establece el modelo de Acto Administrativo.
        /// </summary>
        public DbSet<ActoAdministrativo_MTH> ActoAdministrativo_MTH { get; set; }

        /// <summary>
        /// Obtiene o establece el modelo de Vinculación.
        /// </summary>
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }

        /// <summary>
        /// Obtiene o establece el modelo de detalle de Vinculación.
        /// </summary>
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }


        /// <summary>
        /// Construcción del modelo.
        /// </summary>
        /// <param name="modelBuilder">Generador de la base de datos.</param> 
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Keyed by contract number plus detail, so one contract appears once per detail row.
            modelBuilder.Entity<InfoEmpleadoPermuta_MVPP>()
                          .ToTable("INFOEMPLEADOPERMUTAS_VPP")
                              .HasKey(m => new
                              {
                                  m.NUMVINCULACION,
                                  m.VINCULACIONDET
                              });

            // This single-column key is written as an anonymous type and behaves the same as
            // keying on CODSUCURSAL directly.
            modelBuilder.Entity<CL.Modelo.Sucursal_MPP>()
                            .ToTable("SUCURSAL_TPP")
                              .HasKey(m => new
                              {
                                  m.CODSUCURSAL
                              });
 
            modelBuilder.Entity<ActoAdministrativo_MTH>()
                         .ToTable("ACTOADMINISTRATIVO_TH")
                           .HasKey(m => m.CODACTOADMINISTRATIVO);

            // This table mapping of the contract is keyed by number alone, unlike the view mapped
            // in BDContextoVinculacion.
            modelBuilder.Entity<Vinculacion_MPP>()
                        .ToTable("VINCULACION_TPP")
                          .HasKey(e => e.NUMVINCULACION);

            // Keyed by contract number only, so within one context each contract resolves to a
            // single detail entity.
            modelBuilder.Entity<Modelo.VinculacionDet_MPP>()
                        .ToTable("VINCULACIONDET_TPP")
                          .HasKey(e => e.NUMVINCULACION);
            base.OnModelCreating(modelBuilder);
        }

    }
}
