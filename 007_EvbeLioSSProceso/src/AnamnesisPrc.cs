/*
 * Hands anamnesis filter requests to an AnamnesisBD built on the inherited Motor and returns its
 * command.
 */
using System.Data;
using EVROLIN.HG.Proceso;

using EvbeLio.SS.BD;

namespace EvbeLio.SS.Proceso
{
	public class AnamnesisPrc : BasePrc
	{ 
		public AnamnesisPrc(EVROLIN.HG.BD.Motor MotorPrc) : base(MotorPrc) { }

		public IDbCommand CargarFiltro(object CodAnamnesisTipo, object CodUnidad)
		{ var CodPsiTipo = new AnamnesisBD(Motor);
			// Both codes pass through unchanged.
			return CodPsiTipo.CargarFiltro(CodAnamnesisTipo, CodUnidad); }
	}
}
