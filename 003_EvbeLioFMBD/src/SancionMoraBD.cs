/*
 * Data-access class that builds its own FMContexto from the given Motor, filters that context's
 * prestación-fórmula rows by three codes, and releases the context when disposed.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace EvbeLio.FM.BD
{
    public partial class SancionMoraBD : BaseBD
    {
        FMContexto _contexto;

        public SancionMoraBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new FMContexto(MotorBD);
        }

        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on explicit disposal, not when called with disposing
            // false.
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        public List<PrestacionFormula_MPE> SeleccionarPresFormulaListaGalbedex(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // All three codes must match exactly, and ToList runs the query immediately, so an
            // empty list comes back when no row matches.
            List<PrestacionFormula_MPE> prespresaux = _contexto.PrestacionFormula_MFM.Where(x => x.CODTIPOPRESTACIONLIQ == codTipoPrestacionLiq && x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite).ToList();

            return prespresaux;

        }


    }
}
