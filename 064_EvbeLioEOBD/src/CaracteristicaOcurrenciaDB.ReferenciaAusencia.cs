/*
 * Looks up, for one vinculacion number, the highest active vinculacion that points back to it as
 * its reference, returning 0 when there is none. A single query runs on a context opened over this
 * class's Motor, and the context is disposed on return.
 */
using EvbeLio.EO.BD.Contexto;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using System.Linq;

namespace EvbeLio.EO.BD
{
    public partial class CaracteristicaOcurrenciaDB : EVROLIN.HG.BD.BaseBD 
    {

        /// <summary>
        /// Numvinculacion is the referenced vinculacion; the result is itself a vinculacion number
        /// and is never null.
        /// </summary>
        public decimal OcurrenciaEnReferenciaAusencia(decimal Numvinculacion)
        {
            using (var BDcontexto = new BDContextoCaracteristicaOcurrencia(this.Motor))
            {
                var VinculacionMPP = BDcontexto.Vinculacion_MPP;
                var VinculacionDetMPP = BDcontexto.VinculacionDet_MPP;

                // The outer query selects the referenced record itself: state 1, detail type 2 and
                // no end date. Its occurrence code and start date then drive the inner search.
                var VinculacionReferencia = (from v in VinculacionMPP
                                             join vd in VinculacionDetMPP on new { v.CODEMPLEADO, v.NUMVINCULACION } equals new { vd.CODEMPLEADO, NUMVINCULACION = vd.NUMVINCULACION }
                                             where vd.NUMVINCULACION == Numvinculacion
                                             && v.CODVINCULACIONESTADO == 1
                                             && vd.TIPOREG == 2
                                             && vd.FECHAFIN == null
                                             select new
                                             {
                                                 // A candidate must also be active and open, start no
                                                 // earlier than the referenced detail, and own a
                                                 // detail whose CODOCURRENCIAREF and
                                                 // REFNUMVINCULACION match that record. Casting to
                                                 // decimal? makes Max yield null instead of throwing
                                                 // when nothing matches.
                                                 VinculacionReferencia = (from v1 in BDcontexto.Vinculacion_MPP
                                                                          join vd1 in BDcontexto.VinculacionDet_MPP on new { v1.CODEMPLEADO, v1.NUMVINCULACION } equals new { vd1.CODEMPLEADO, NUMVINCULACION = vd1.NUMVINCULACION }
                                                                          where v1.CODVINCULACIONESTADO == 1
                                                                          && vd1.TIPOREG == 2
                                                                          && vd1.FECHAFIN == null
                                                                          && vd1.FECHAINI >= vd.FECHAINI
                                                                          && BDcontexto.VinculacionDet_MPP.Any(vd3 => vd3.CODOCURRENCIAREF == vd.CODOCURRENCIA
                                                                                                                   && vd3.NUMVINCULACION == vd1.NUMVINCULACION
                                                                                                                   && vd3.REFNUMVINCULACION == (decimal?)vd.NUMVINCULACION)
                                                                          select (decimal?)vd1.NUMVINCULACION).Max()
                                             }).FirstOrDefault();
                // A missing referenced row and an empty candidate set both end here as 0. For
                // example, candidates 15 and 22 give 22.
                return VinculacionReferencia?.VinculacionReferencia ?? 0;
            }
        }



    }
}
