/*
 * Passes the embargo increment filter values to EmbargoBD.CargarFiltro on the shared Motor and
 * returns the command it builds.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using System.Data;

namespace EvbeLio.CL.Proceso
{
    public class EmbargoIncrementoAplicarPrc : BasePrc
    {
        public EmbargoIncrementoAplicarPrc(Motor MotorBD) : base(MotorBD) { }

        public IDbCommand CargarFiltro(
                object NumVinculacion,
                object NumEmbargo,
                object FechaInicial,
                object FechaFinal,
                object CodTerceroJuzgado,
                object CodTercero,
                object CodIncrementoTipo)
        {
            EmbargoBD bd = new EmbargoBD(this.Motor);
            // Every value stays typed as object, so the command receives each one exactly as the
            // caller gave it.
            return bd.CargarFiltro(
                NumVinculacion,
                NumEmbargo,
                FechaInicial,
                FechaFinal,
                CodTerceroJuzgado,
                CodTercero,
                CodIncrementoTipo);
        }
    }
}
