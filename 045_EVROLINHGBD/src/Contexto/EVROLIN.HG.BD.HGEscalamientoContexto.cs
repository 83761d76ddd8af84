/*
 * Configures an Entity Framework 6 context that maps the escalation catalogue, the escalation
 * records with their documents and assignments, the linkage, absence and teacher records, and two
 * user tables to existing database tables. The DbSet properties expose each entity for queries.
 * OnModelCreating binds each entity to its table name and primary key. The constructor switches
 * off database initialization, so the schema is never created or migrated from this model and the
 * tables must already exist.
 */
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;

using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using EnumTipoOrigenEscalamiento = FendaNo.Modelo.PE.EnumTipoOrigenEscalamiento;
using Escalamiento_MTH = FendaNo.Modelo.PE.Escalamiento_MTH;

namespace EVROLIN.HG.BD.Contexto
{
	public class HGEscalamientoContexto : HGContextoBase
	{
		public HGEscalamientoContexto(Motor motor)
			: base(motor)
		{		
			// The initializer setting is static and per context type, so every instance of this
			// class shares it; with it null, EF neither creates nor checks the database against
			// the model on first use.
			System.Data.Entity.Database.SetInitializer<HGEscalamientoContexto>(null);
		}

		public DbSet<AreaEscalamiento_MTH> AreaEsclamiento_MTH { get; set; }
		public DbSet<Escalamiento_MTH> Escalamiento_MTH { get; set; }
		public DbSet<EstadoEscalamiento_MTH> EstadoEscalamiento_MTH { get; set; }
		public DbSet<ModuloEscalamiento_MTH> ModuloEscalamiento_MTH { get; set; }
		public DbSet<MotivoEscalamiento_MTH> MotivoEscalamiento_MTH { get; set; }
		public DbSet<OrigenEscalamiento_MTH> OrigenEscalamiento_MTH { get; set; }
		public DbSet<SubAreaEscalamiento_MTH> SubAreaEscalamiento_MTH { get; set; }
		public DbSet<TipoOrigenEscalamiento_MTH> TipoOrigenEscalamiento_MTH { get; set; }
		public DbSet<TipoTramiteEscalamiento_MTH> TipoTramiteEscalamiento_MTH { get; set; }
		public DbSet<TipoEscalamiento_MTH> TipoEscalamiento_MTH { get; set; }
		public DbSet<AreaXAreaEscalar_MTH> AreaXAreaEscalar_MTH { get; set; }
		public DbSet<Entidad_MH> Entidad_MH { get; set; }
		public DbSet<EscalamientoDocumento_MTH> EscalamientoDocumento_MTH { get; set; }
		public DbSet<TipoDocumento_MTH> TipoDocumento_MTH { get; set; }      
		public DbSet<AreaXSubArea_MTH> AreaXSubArea_MTH { get; set; }
		public DbSet<Vinculacion_MESC> Vinculacion_MESC { get; set; }
		public DbSet<VinculacionDet_MESC> VinculacionDet_MESC { get; set; }
		public DbSet<Ausencia_MESC> Ausencia_MESC { get; set; }
		public DbSet<Docente_MESC> Docente_MESC { get; set; }
		public DbSet<EscalamientoAsignacion_MH> EscalamientoAsignacion_MH { get; set; }
		public DbSet<Usuario_MHG> Usuario_MHG { get; set; }
		public DbSet<Usuario_MFMG> Usuario_MFMG { get; set; }

		/// <summary>
		/// EF6 builds the model once per context type and caches it, so these mappings are read on
		/// first use, not on every construction.
		/// </summary>
		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			modelBuilder.Entity<AreaEscalamiento_MTH>().ToTable("AREAESCALAMIENTO_TH")
				.HasKey(m => new { m.CODAREAESC });			
			 
			modelBuilder.Entity<Escalamiento_MTH>().ToTable("ESCALAMIENTO_TH")
				.HasKey(m => new { m.CODESCALAMIENTO });			
			 
			modelBuilder.Entity<EstadoEscalamiento_MTH>().ToTable("ESTADOESCALAMIENTO_TH")
				.HasKey(m => new { m.CODESTADOESC });			
			 
			modelBuilder.Entity<ModuloEscalamiento_MTH>().ToTable("MODULOESCALAMIENTO_TH")
				.HasKey(m => new { m.CODMODULOESC });			
			 
			modelBuilder.Entity<MotivoEscalamiento_MTH>().ToTable("MOTIVOESCALAMIENTO_TH")
				.HasKey(m => new { m.CODMOTIVOESC });			
			 
			modelBuilder.Entity<MotivoEscalamiento_MTH>().ToTable("MOTIVOESCALAMIENTO_TH")
				.HasKey(m => new { m.CODMOTIVOESC });			
			 
			// With an anonymous type, the key column order follows the listed order, so Find takes
			// CODORIGENESC first and CODESCALAMIENTO second.
			modelBuilder.Entity<OrigenEscalamiento_MTH>().ToTable("ORIGENESCALAMIENTO_TH")
				.HasKey(m => new { m.CODORIGENESC,m.CODESCALAMIENTO });			
			 
			modelBuilder.Entity<SubAreaEscalamiento_MTH>().ToTable("SUBAREAESCALAMIENTO_TH")
				.HasKey(m => new { m.CODSUBAREA });			
			 
			modelBuilder.Entity<TipoOrigenEscalamiento_MTH>().ToTable("TIPOORIGENESCALAMIENTO_TH")
				.HasKey(m => new { m.CODTIPOORIGENESC });			
			 
			modelBuilder.Entity<TipoTramiteEscalamiento_MTH>().ToTable("TIPOTRAMITEESCALAMIENTO_TH")
				.HasKey(m => new { m.CODTIPOTRAMITEESC });			
			 
			modelBuilder.Entity<TipoEscalamiento_MTH>().ToTable("TIPOESCALAMIENTO_TH")
				.HasKey(m => new { m.CODTIPOESC });			
			 
			// Three-column key; any lookup by key must supply all three values in this order.
			modelBuilder.Entity<AreaXAreaEscalar_MTH>().ToTable("AREAXAREAESCALAR_TH")
				.HasKey(m => new { m.CODAREAXAREAE,  m.CODAREAESC, m.CODAREAESCALARESC});			
			 
			modelBuilder.Entity<Entidad_MH>().ToTable("ENTIDAD_TH")
				.HasKey(m => new { m.CODCONEXION });			
			 
			modelBuilder.Entity<EscalamientoDocumento_MTH>().ToTable("ESCALAMIENTODOCUMENTO_TH")
				.HasKey(m => new { m.CODESCALAMIENTO,  m.CODTIPODOCUMENTO });			
			 
			modelBuilder.Entity<TipoDocumento_MTH>().ToTable("TIPODOCUMENTOESC_TH")
				.HasKey(m => new { m.CODTIPODOCUMENTO });
			
			modelBuilder.Entity<AreaXSubArea_MTH>().ToTable("AREAXSUBAREAESC_TH")
				.HasKey(m => new { m.CODAREAXSUBAESC,  m.CODAREAESC, m.CODSUBAREAESC});

			modelBuilder.Entity<Vinculacion_MESC>().ToTable("VINCULACION_TPP")
				.HasKey(m => new {m.NUMVINCULACION });

			// Each detail row is identified by its NUMVINCULACION plus VINCULACIONDET, so one
			// linkage can have many detail rows.
			modelBuilder.Entity<VinculacionDet_MESC>().ToTable("VINCULACIONDET_TPP")
				.HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET});

			// Keyed by linkage number plus a sequence, so one linkage can carry many absence rows,
			// e.g. sequences 1, 2 and 3 under the same NUMVINCULACION.
			modelBuilder.Entity<Ausencia_MESC>().ToTable("AUSENCIA_TSS")
				.HasKey(m => new { m.NUMVINCULACION, m.SECUENCIAAUSENCIA });

			// Keyed by NUMVINCULACION alone, so at most one teacher row exists per linkage number.
			modelBuilder.Entity<Docente_MESC>().ToTable("DOCENTE_TPP")
				.HasKey(m => new { m.NUMVINCULACION });

			// Keying on CODESCALAMIENTO alone allows at most one assignment row per escalation.
			modelBuilder.Entity<EscalamientoAsignacion_MH>().ToTable("ESCALAMIENTOASIGNACION_TH")
			 .HasKey(m => new { m.CODESCALAMIENTO });

			// Two user entity types map to different tables, and both are keyed by USUARIO.
			modelBuilder.Entity<Usuario_MHG>().ToTable("USUARIO_TH")
			  .HasKey(m => new { m.USUARIO });

			modelBuilder.Entity<Usuario_MFMG>().ToTable("USUARIO_TFM")
					.HasKey(m => new { m.USUARIO });

			// The base class configuration runs after all the mappings above.
			base.OnModelCreating(modelBuilder);
		}


	}
}
