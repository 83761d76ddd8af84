/*
 * Configures an EF Core context for connections, users, roles and the actions roles may take,
 * mapping five types to tables and keys in OnModelCreating. The using alias binds Conexion_MH_TO
 * to the FM model type, whatever the other imported namespaces contain. Role-to-user and
 * role-to-action links sit in tables whose keys combine both sides.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM.TO;
using FendaNo.Modelo.PE.TO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Conexion_MH_TO = FendaNo.Modelo.FM.TO.Conexion_MH_TO;

namespace FendaNo.BD.Contexto.TO
{
    public class FMContexto_TO : DbContextoBase
    {
        public FMContexto_TO(DbContextOptions<FMContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {

        }

        public FMContexto_TO(Motor motor, string cadenaConexion) : base(motor,cadenaConexion)
        {

        }

        public DbSet<Conexion_MH_TO> Conexion_MH { get; set; }

        public DbSet<RolUsuario_MH_TO> RolUsuario_MH { get; set; }

        public DbSet<Usuario_MH_TO> Usuario_MH { get; set; }

        public DbSet<RolAccion_MH_TO> RolAccion_MH { get; set; }

        public DbSet<AccionObjeto_MH_TO> AccionObjeto_MH { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Conexion_MH_TO>().ToTable("CONEXION_TH").HasKey(m => new { m.CODCONEXION });
            modelBuilder.Entity<RolUsuario_MH_TO>().ToTable("ROLUSUARIO_TH").HasKey(m => new { m.ROL, m.USUARIO });
            modelBuilder.Entity<Usuario_MH_TO>().ToTable("USUARIO_TH").HasKey(m => new { m.USUARIO });
            // Three-part key: one action can appear for many object and permission combinations,
            // but each triple appears only once.
            modelBuilder.Entity<AccionObjeto_MH_TO>().ToTable("ACCIONOBJETO_TH").HasKey(m => new { m.CODACCION, m.OBJETO, m.PERMISO });
            modelBuilder.Entity<RolAccion_MH_TO>().ToTable("ROLACCION_TH").HasKey(m => new { m.CODACCION, m.ROL });

            base.OnModelCreating(modelBuilder);
        }
    }
}
