using System.Data.Entity;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.PP.BD.Contexto
{
	/// <summary>
	/// Entity Framework 6 context for clothing stock, deliveries, budgets and employment links. By
	/// default the model built in OnModelCreating is cached per context type, so it runs once, not
	/// for each instance.
	/// </summary>
	public class BDContextoDotacion : HGContextoBase
	{
		public BDContextoDotacion(Motor motor)
			: base(motor) 
		{
			// A null initializer stops EF from creating or checking the database, so these tables
			// must already exist with matching columns. The setting is static per context type, so
			// repeating it on each construction changes nothing.
			Database.SetInitializer<BDContextoDotacion>(null);
		}

		#region Dbsets

		/// <summary>
		/// Espera a un CargoEmpresa_MPP.
		/// Devuelve un DbSet de CargoEmpresa_MPP.
		/// </summary>

		public DbSet<CargoEmpresa_MPP> CargoEmpresa_MPP { get; set; }

		/// <summary>
		/// Espera a un Dotacion_MPP.
		/// Devuelve un DbSet de Dotacion_MPP.
		/// </summary>
		public DbSet<Dotacion_MPP> Dotacion_MPP { get; set; }

		/// <summary>
		/// Espera a un DotacionEntregaEmpleado_MPP.
		/// Devuelve un DbSet de DotacionEntregaEmpleado_MPP.
		/// </summary>
		public DbSet<DotacionEntregaEmpleado_MPP> DotacionEntregaEmpleado_MPP { get; set; }

		/// <summary>
		/// Espera a un DotacionEntregaDet_MPP.
		/// Devuelve un DbSet de DotacionEntregaDet_MPP.
		/// </summary>
		public DbSet<DotacionEntregaDet_MPP> DotacionEntregaDet_MPP { get; set; }

		/// <summary>
		/// Espera a un DotacionEntrega_MPP.
		/// Devuelve un DbSet de DotacionEntrega_MPP.
		/// </summary>
		public DbSet<DotacionEntrega_MPP> DotacionEntrega_MPP { get; set; }

		/// <summary>
		/// Espera a un ElementoDotacion_MPP.
		/// Devuelve un DbSet de ElementoDotacion_MPP.
		/// </summary>
		public DbSet<ElementoDotacion_MPP> ElementoDotacion_MPP { get; set; }

		/// <summary>
		/// Espera a un ElementoDotacionEntrega_MPP.
		/// Devuelve un DbSet de ElementoDotacionEntrega_MPP.
		/// </summary>
		public DbSet<ElementoDotacionEntrega_MPP> ElementoDotacionEntrega_MPP { get; set; }

		/// <summary>
		/// Espera a un Empleado_MPP.
		/// Devuelve un DbSet de Empleado_MPP.
		/// </summary>
		public DbSet<Empleado_MPP> Empleado_MPP { get; set; }

		/// <summary>
		/// Espera a un PresupuestoDotacion_MPP.
		/// Devuelve un DbSet de PresupuestoDotacion_MPP.
		/// </summary>
		public DbSet<PresupuestoDotacion_MPP> PresupuestoDotacion_MPP { get; set; }

		/// <summary>
		/// Espera a un PresupuestoElemento_MPP.
		/// Devuelve un DbSet de PresupuestoElemento_MPP.
		/// </summary>
		public DbSet<PresupuestoElemento_MPP> PresupuestoElemento_MPP { get; set; }

		/// <summary>
		/// Espera a un DotacionPresupuesto_MVIPP.
		/// Devuelve un DbSet de DotacionPresupuesto_MVIPP.
		/// </summary>
		public DbSet<DotacionPresupuesto_MVIPP> DotacionPresupuesto_MVIPP { get; set; }

		/// <summary>
		/// Espera a un Vinculacion_MPP.
		/// Devuelve un DbSet de Vinculacion_MPP.
		/// </summary>
		public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }

		/// <summary>
		/// Espera a un VinculacionDet_MPP.
		/// Devuelve un DbSet de VinculacionDet_MPP.
		/// </summary>
		public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }

		#endregion Dbsets

		/// <summary>
		/// Table names and keys are set here because the class and column names do not follow EF
		/// naming conventions. In a composite key, the order inside the anonymous type is the order
		/// Find expects its values in.
		/// </summary>
		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			modelBuilder.Entity<CargoEmpresa_MPP>()
				.ToTable("CARGOEMPRESA_TPP")
				.HasKey(m => new { m.CODCARGOEMPRESA });

			// One row per delivery, element and link number, e.g. Find(codDotacionEntrega,
			// codElementoDotacion, numVinculacion).
			modelBuilder.Entity<DotacionEntregaDet_MPP>()
				.ToTable("DOTACIONENTREGADET_TPP")
				.HasKey(m => new { m.CODDOTACIONENTREGA, m.CODELEMENTODOTACION, m.NUMVINCULACION });

			modelBuilder.Entity<Dotacion_MPP>()
				.ToTable("DOTACION_TPP")
				.HasKey(m => new { m.CODEMPLEADO, m.CODELEMENTODOTACION });

			modelBuilder.Entity<DotacionEntrega_MPP>()
				.ToTable("DOTACIONENTREGA_TPP")
				.HasKey(m => new { m.CODDOTACIONENTREGA });

			modelBuilder.Entity<DotacionEntregaEmpleado_MPP>()
				.ToTable("DOTACIONENTREGAEMPLEADO_TPP")
				.HasKey(m => new { m.CODDOTACIONENTREGA, m.NUMVINCULACION });

			modelBuilder.Entity<Empleado_MPP>()
				.ToTable("EMPLEADO_TPP")
				.HasKey(m => new { m.CODEMPLEADO });

			modelBuilder.Entity<ElementoDotacion_MPP>()
				.ToTable("ELEMENTODOTACION_TPP")
				.HasKey(m => new { m.CODELEMENTODOTACION });

			modelBuilder.Entity<ElementoDotacionEntrega_MPP>()
				.ToTable("ELEMENTODOTACIONENTREGA_TPP")
				.HasKey(m => new { m.CODDOTACIONENTREGA, m.CODELEMENTODOTACION });

			modelBuilder.Entity<PresupuestoDotacion_MPP>()
				.ToTable("PRESUPUESTODOTACION_TPP")
				.HasKey(m => new { m.CODPRESUPUESTO });

			// The element code comes before the budget code here, unlike the header-first order
			// used elsewhere, so Find takes the element first.
			modelBuilder.Entity<PresupuestoElemento_MPP>()
				.ToTable("PRESUPUESTOELEMENTO_TPP")
				.HasKey(m => new { m.CODELEMENTODOTACION, m.CODPRESUPUESTO });

			// Rows that share an ID are returned as the same tracked instance, so ID must be
			// unique for each row read.
			modelBuilder.Entity<DotacionPresupuesto_MVIPP>()
				.ToTable("DOTACIONPRESUPUESTO_VIPP")
				.HasKey(m => new { m.ID });

			modelBuilder.Entity<Vinculacion_MPP>()
				.ToTable("VINCULACION_TPP")
				.HasKey(m => new { m.NUMVINCULACION });

			modelBuilder.Entity<VinculacionDet_MPP>()
				.ToTable("VINCULACIONDET_TPP")
				.HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
			
			modelBuilder.Entity<VinculacionDet_MPP>()
				.ToTable("VINCULACIONDET_TPP")
				.HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });

			base.OnModelCreating(modelBuilder);
		}
	}
}
