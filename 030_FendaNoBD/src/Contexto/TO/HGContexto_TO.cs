/*
 * Provides an EF Core context over external users, their employee links, access reasons, a
 * configuration table and alias-number details. The constructors only forward to DbContextoBase,
 * and OnModelCreating declares each table name and key before calling the base implementation.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.HG.TO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace FendaNo.BD.Contexto.TO
{
    public class HGContexto_TO : DbContextoBase
    {
        public HGContexto_TO(DbContextOptions<HGContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {

        }

        public HGContexto_TO(Motor motor, string cadenaConexion) 
            : base(motor, cadenaConexion)
        {

        }

        public DbSet<UsuarioExterno_MH_TO> UsuarioExterno_MH { get; set; }
        public DbSet<UsuarioExternoEmpleado_MH_TO> UsuarioExternoEmpleado_MH { get; set; }
        public DbSet<MotivoAcceso_TH_TO> MotivoAcceso_TH { get; set; }
        public DbSet<Configuracion2_MH_TO> Configuracion2_MH { get; set; }
        public DbSet<AliasNumeroDet_MH_TO> AliasNumeroDet_MH { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Same table and key as in CorreoContexto_TO. Keeping the two identical stops the
            // contexts from disagreeing on the USUARIOEXTERNO_TH key.
            modelBuilder.Entity<UsuarioExterno_MH_TO>().ToTable("USUARIOEXTERNO_TH").HasKey(m => new { m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO });
            // Repeats the external-user key pair and adds CODEMPLEADO, so one document can link to
            // several employees but to each employee only once.
            modelBuilder.Entity<UsuarioExternoEmpleado_MH_TO>().ToTable("USUARIOEXTERNOEMPLEADO_TH").HasKey(m => new {  m.CODTIPODOCUMENTO, m.NUMERODOCUMENTO,m.CODEMPLEADO });
            modelBuilder.Entity<MotivoAcceso_TH_TO>().ToTable("MOTIVOACCESO_TH").HasKey(m => new { m.CODMOTIVOACCESO});
            modelBuilder.Entity<Configuracion2_MH_TO>().ToTable("CONFIGURACION2_TH").HasKey(m => new { m.CODCONFIGURACION });
            modelBuilder.Entity<AliasNumeroDet_MH_TO>().ToTable("ALIASNUMERODET_TH").HasKey(m => new { m.CODALIASNUMERO, m.CODENTRADA });
            
            base.OnModelCreating(modelBuilder);
        }

    }
}
