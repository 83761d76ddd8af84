using System.Data.Entity;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD.Contexto
{
	/// <summary>
	/// Context for consolidated employment and salary history and their management records, mapped
	/// to existing tables.
	/// </summary>
	public class BDContextoHistoriaConsolidada : HGContextoBase
	{
		public BDContextoHistoriaConsolidada(Motor motor)
			: base(motor) 
		{
			// With a null initializer, EF neither creates nor checks these tables.
			Database.SetInitializer<BDContextoHistoriaConsolidada>(null);
		}

		#region Dbsets

		/// <summary>
		/// Espera a un HistoriaLabConsolidada_MPP.
		/// Devuelve un DbSet de HistoriaLabConsolidada_MPP.
		/// </summary>
		public DbSet<HistoriaLabConsolidada_MPP> HistoriaLabConsolidada_MPP { get; set; }

		/// <summary>
		/// Espera a un GestionHistoriaLaboral_MPP.
		/// Devuelve un DbSet de GestionHistoriaLaboral_MPP.
		/// </summary>
		public DbSet<GestionHistoriaLaboral_MPP> GestionHistoriaLaboral_MPP { get; set; }

		/// <summary>
		/// Espera a un HistoriaSalConsolidada_MPP.
		/// Devuelve un DbSet de HistoriaSalConsolidada_MPP.
		/// </summary>
		public DbSet<HistoriaSalConsolidada_MPP> HistoriaSalConsolidada_MPP { get; set; }

		/// <summary>
		/// Espera a un GestionHistoriaSalarial_MPP.
		/// Devuelve un DbSet de GestionHistoriaSalarial_MPP.
		/// </summary>
		public DbSet<GestionHistoriaSalarial_MPP> GestionHistoriaSalarial_MPP { get; set; }

		#endregion Dbsets

		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			modelBuilder.Entity<HistoriaLabConsolidada_MPP>()
				.ToTable("HISTORIALABCONSOLIDADA_TPP")
				.HasKey(m => new { m.CODHISTORIALABCONSOLIDADA });

			// The key is the management code, then the consolidated history code. Find takes
			// values in that order, and the same management code may repeat under different
			// histories.
			modelBuilder.Entity<GestionHistoriaLaboral_MPP>()
				.ToTable("GESTIONHISTORIALAB_TPP")
				.HasKey(m => new { m.CODGESTIONHISTORIALABORAL, m.CODHISTORIALABCONSOLIDADA });

			modelBuilder.Entity<HistoriaSalConsolidada_MPP>()
				.ToTable("HISTORIASALCONSOLIDADA_TPP")
				.HasKey(m => new { m.CODHISTORIASALCONSOLIDADA });

			modelBuilder.Entity<GestionHistoriaSalarial_MPP>()
				.ToTable("GESTIONHISTORIASAL_TPP")
				.HasKey(m => new { m.CODGESTIONHISTORIASALARIAL, m.CODHISTORIASALCONSOLIDADA });

			base.OnModelCreating(modelBuilder);
		}
	}
}
