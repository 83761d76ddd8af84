/*
 * Entity Framework context that takes the given Motor through the shared base context, exposes
 * four entity sets and maps each one to a named table with a composite primary key.
 */
using System;

namespace EvbeLio.CL.BD.Contexto
{
    using System.Data.Entity;
	using EvbeLio.CL.Modelo;
	using EVROLIN.HG.BD.Contexto;
	using EVROLIN.HG.BD;
	using EvbeLio.PP.Modelo;
	using EvbeLio.PP.BD;
    using EVROLIN.HG.Comun;

	public class BDContextoLiquidacion : HGContextoBase
	{
		public BDContextoLiquidacion(Motor motor)
			: base(motor)
		{
			// A null initializer turns off database creation and migration for this context, so
			// the mapped tables must already exist.
			Database.SetInitializer<BDContextoLiquidacion>(null);
		}

		public DbSet<LiquidacionDet_MCL> LiquidacionDet_MCL { get; set;}
		public DbSet<NovReliquidacion_MCL> NovReliquidacion_MCL { get; set;}
		public DbSet<Liquidacion_MCL> Liquidacion_MCL { get; set;}
		public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set;}

		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			try
			{
				// DbSet.Find expects the seven key values in this order.
				modelBuilder.Entity<LiquidacionDet_MCL>().ToTable("LIQUIDACIONDET_TCL").HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.FECHA, m.CODPROCEDENCIA, m.CODNOMINA, m.CLASECONCEPTO, m.SECUENCIA });
				// Precision 17 with scale 7 leaves ten digits before the decimal point.
				modelBuilder.Entity<LiquidacionDet_MCL>().Property(m => m.VALOR).HasPrecision(17, 7);
				modelBuilder.Entity<NovReliquidacion_MCL>().ToTable("NOVRELIQUIDACION_TCL").HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVRELIQUIDACION });
				modelBuilder.Entity<Liquidacion_MCL>().ToTable("LIQUIDACION_TCL").HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.CODPROCEDENCIA, m.CODNOMINA, m.SECUENCIA, m.CLASECONCEPTO });
				modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
				modelBuilder.Entity<NovReliquidacion_MCL>().ToTable("NOVRELIQUIDACION_TCL").HasKey(m => new { m.NUMVINCULACION, m.SECUENCIANOVRELIQUIDACION });

				// Runs after this context's mappings so the base model setup is still applied.
				base.OnModelCreating(modelBuilder);
			}
			catch(Exception ex)
			{
				// Errors while building the model go to UtilHG.EventoCatch and are not rethrown
				// here.
				UtilHG.EventoCatch(ex);
			}
		}
	}
}
