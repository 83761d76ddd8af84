/*
 * Maps six entity types to their tables and primary keys for an EF Core context over mail records,
 * requests and templates, plus purge processes, employees and external users. Either constructor
 * leads to DbContextoBase. EF Core then reads the mappings in OnModelCreating, and the DbSet
 * properties expose each mapped type for queries.
 */
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace FendaNo.BD.Contexto.TO
{
    public class CorreoContexto_TO : DbContextoBase
    {
        /// <summary>
        /// Options typed to this context class let dependency injection supply a separate
        /// configuration for each context, and the audit info is passed on to the base.
        /// </summary>
        public CorreoContexto_TO(DbContextOptions<CorreoContexto_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {

        }

        public CorreoContexto_TO(Motor motor, string cadenaConexion)
           : base(motor,cadenaConexion)
        {

        }

        public DbSet<Correo_MH_TO> Correo_MH { get; set; }
        public DbSet<CorreoSolicitud_MH_TO> Solicitud_MH { get; set; }
        public DbSet<CorreoPlantilla_MH_TO> Plantilla_MH { get; set; }
        public DbSet<DepuracionProceso_MPP_TO> DepuracionProceso_MPP { get; set; }
        public DbSet<Empleado_MPP_TO> Empleado_MPP { get; set; }
        public DbSet<UsuarioExterno_MH_TO> UsuarioExterno_MH { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {

            modelBuilder.Entity<Correo_MH_TO>().ToTable("CORREO_TH").HasKey(m => new { m.CODCORREO });
            base.OnModelCreating(modelBuilder);

            modelBuilder.Entity<CorreoSolicitud_MH_TO>().ToTable("CORREOSOLICITUD_TH").HasKey(m => new { m.CODCORREOSOLICITUD });
            modelBuilder.Entity<CorreoPlantilla_MH_TO>().ToTable("CORREOPLANTILLA_TH").HasKey(m => new { m.CODCORREOPLANTILLA });
            modelBuilder.Entity<DepuracionProceso_MPP_TO>().ToTable("DEPURACIONPROCESO_TPP").HasKey(m => new { m.CODDEPURACIONPROCESO });
            modelBuilder.Entity<Empleado_MPP_TO>().ToTable("EMPLEADO_TPP").HasKey(m => new { m.CODEMPLEADO });
            // Composite key made of document type and number, in that order. HGContexto_TO maps
            // the same type to the same table with the same key, so any change here has to be made
            // in both.
            modelBuilder.Entity<UsuarioExterno_MH_TO>().ToTable("USUARIOEXTERNO_TH").HasKey(m => new { m.CODTIPODOCUMENTO,m.NUMERODOCUMENTO });

            base.OnModelCreating(modelBuilder);
        }
    }
}
