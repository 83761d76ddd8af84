/*
 * Returns the programming detail rows that match one programming code and one detail code. Each
 * detail row is inner-joined to ProgramacionHorasDet_VPP on both codes to pick up its accepted
 * hours, and the query runs through the BDContexto inherited from BaseBD. Rows are deduplicated
 * before the results are rebuilt as model objects, with the accepted hours in HORAS.
 */
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Linq;

using EVROLIN.HG.Comun;

namespace EvbeLio.PP.BD
{
    public partial class ProgramacionHorasDetBD : BaseBD
    {
        /// <summary>
        /// Filtro por vista de ejecucion de admin de recurso humano
        /// </summary>
        /// <param name="Modelo">Filtro de programación</param>
        /// <returns>Retorna la lista de programaciones que coinciden con los codigos</returns>
        public List<ProgramacionHorasDet_MPP> FiltroEjecucion(ProgramacionHorasDet_MPP Modelo)
        {

            // This is an inner join on the pair of codes, so a detail row with no matching
            // ProgramacionHorasDet_VPP row is dropped. Modelo must not be null, since both of its
            // codes are read for the filter.
            var temp = from phd in BDContexto.ProgramacionHorasDet_MPP
                       join phdv in BDContexto.ProgramacionHorasDet_VPP
                       on new { phd.CODPROGRAMACION, phd.CODPROGRAMACIONDET } equals new { phdv.CODPROGRAMACION, phdv.CODPROGRAMACIONDET }

                       where phd.CODPROGRAMACION == Modelo.CODPROGRAMACION && phd.CODPROGRAMACIONDET == Modelo.CODPROGRAMACIONDET

                       select new
                       {
                           // Distinct compares every field listed here. If two joined rows share
                           // both codes but have accepted hours of 4 and 8, the result holds two
                           // entries.
                           phd.CODPROGRAMACION,
                           phd.CODPROGRAMACIONDET,
                           phd.CODDISTRIBUCIOBOLSAHORA,
                           phd.NUMVINCULACION,
                           phd.VINCULACIONDET,
                           phd.FECHAHORAINI,
                           phd.FECHAHORAFIN,
                           phdv.HORASACEPTADAS,
                           phd.CODJORNADALABORAL,
                           phd.CODHORARIONORMATIVO,
                           phd.CODSUBTIPOHORA,
                           phd.CODCONCEPTO,
                           phd.CODESTADOEJECUCIONHORA,
                           phd.FECHAULTIMAACTUALIZACION,
                           phd.CONFIRMACIONREGISTRO,
                           phd.FECHACONFIRMACION,
                           phd.OBSERVACIONRECHAZO

                       };

            // The first ToList runs Distinct and the query. Select then builds the model objects
            // in memory, and model fields not set here keep their defaults. With no match the
            // result is an empty list.
            return temp.Distinct().ToList().Select(x => new ProgramacionHorasDet_MPP
            {
                CODPROGRAMACION = x.CODPROGRAMACION,
                CODPROGRAMACIONDET = x.CODPROGRAMACIONDET,
                CODDISTRIBUCIOBOLSAHORA = x.CODDISTRIBUCIOBOLSAHORA,
                NUMVINCULACION = x.NUMVINCULACION,
                VINCULACIONDET = x.VINCULACIONDET,
                FECHAHORAINI = x.FECHAHORAINI,
                FECHAHORAFIN = x.FECHAHORAFIN,
                HORAS = x.HORASACEPTADAS,
                CODJORNADALABORAL = x.CODJORNADALABORAL,
                CODHORARIONORMATIVO = x.CODHORARIONORMATIVO,
                CODSUBTIPOHORA = x.CODSUBTIPOHORA,
                CODCONCEPTO = x.CODCONCEPTO,
                CODESTADOEJECUCIONHORA = x.CODESTADOEJECUCIONHORA,
                FECHAULTIMAACTUALIZACION = x.FECHAULTIMAACTUALIZACION,
                CONFIRMACIONREGISTRO = x.CONFIRMACIONREGISTRO,
                FECHACONFIRMACION = x.FECHACONFIRMACION,
                OBSERVACIONRECHAZO = x.OBSERVACIONRECHAZO
            }).ToList();
        }

    }
}
