/*
 * Read-only queries over occurrence characteristics and the tables linked to them: the latest
 * characteristic of an occurrence, its code, its linked acting employee with two vacancy flags,
 * the holder behind a link detail, and an alias mapping. Each method opens and disposes its own
 * context built from Motor. No method depends on another or on call order.
 */
using EvbeLio.EO.BD.Contexto;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using System.Data.Entity;
using System.Linq.Expressions;
using System;
using System.Linq;

namespace EvbeLio.EO.BD
{
    public partial class CaracteristicaOcurrenciaDB : BaseBD
    {
        #region "Consultar"
        /// <summary>
        /// Returns the highest existing code, not the next one. The nullable cast lets
        /// DefaultIfEmpty yield null when the occurrence has no rows, and ?? turns that into 0. For
        /// example, codes 1, 2 and 5 give 5; no rows gives 0.
        /// </summary>
        public decimal SecuenciaCodigoCaracteristica(decimal CodOcurrencia)
        {
            using (var contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                return contexto.CaracteristicaOcurrencia_MEO.Where(x => x.CODOCURRENCIA == CodOcurrencia).Select(x => (int?)(int)x.CODCARACTERISTICAOCURRENCIA)
            .DefaultIfEmpty().Max() ?? 0;
            }
        }

        public string MotivoOcurrrencia(string CodAliasNumero, string CodNovedad)
        {
            string MotivoOcurrrencia = string.Empty;
            using (var contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                // The stored alias is upper-cased but the argument is compared as given, so only
                // an upper-case CodAliasNumero can match. With no match the result is an empty
                // string; with several, no order decides which output code is returned.
                MotivoOcurrrencia = contexto.AliasNumeroDet_MH
                        .Where(x => x.CODALIASNUMERO.ToUpper() == CodAliasNumero && x.CODENTRADA == CodNovedad)
                        .Select(x => x.CODSALIDA)
                        .DefaultIfEmpty(string.Empty).FirstOrDefault();

                return MotivoOcurrrencia;
            }
        }

        public CaracteristicaOcurrencia_MEO UltimaCaracteristicaxOcurrencia(decimal CodOcurrencia)
        {
            CaracteristicaOcurrencia_MEO enlace = new CaracteristicaOcurrencia_MEO();
            using (var contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                // Sorting by code descending makes the first row the latest characteristic; null
                // is returned when the occurrence has none.
                enlace = contexto.CaracteristicaOcurrencia_MEO
                        .Where(x => x.CODOCURRENCIA == CodOcurrencia)
                        .OrderByDescending(x => x.CODCARACTERISTICAOCURRENCIA)
                        .FirstOrDefault();
                return enlace;
            }
        }
        public (decimal CodEmpleado, bool EsTeporalProrroga, bool EsDefinitivaContinuidad) NumvinculacionEncargado(decimal Ocurrencia)
        {
            using (var contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                // The inner join drops characteristics whose acting link number has no match in
                // Vinculacion_MPP. The result is therefore the latest characteristic that does
                // have one. Each flag is true only for the exact value "S".
                var Vinculacionencargado = from c in contexto.CaracteristicaOcurrencia_MEO
                                           join v in contexto.Vinculacion_MPP on c.NUMVINCULACIONENCARGADA equals v.NUMVINCULACION
                                           where c.CODOCURRENCIA == Ocurrencia
                                           orderby c.CODCARACTERISTICAOCURRENCIA descending
                                           select new
                                           {
                                               CodEmpleado = v.CODEMPLEADO,
                                               EsTeporalProrroga = c.VACANTETEMPORALPRORROGA == "S",
                                               EsDefinitivaContinuidad = c.VACANTEDEFINITIVACONTINUIDAD == "S"
                                           };
                var encargado = Vinculacionencargado.FirstOrDefault();
                // With no joined row the caller gets employee 0 and both flags false.
                return encargado != null ? (encargado.CodEmpleado, encargado.EsTeporalProrroga, encargado.EsDefinitivaContinuidad) :
                            (0, false, false);
            }
        }

        public decimal CodEmpleadoTitular(decimal CodEmpleado, decimal Numvinculacion, decimal CodOcurrenciaRef)
        {
            using (var contexto = new BDContextoCaracteristicaOcurrencia(Motor))
            {
                // The characteristic row must belong to the detail's referenced occurrence and
                // start on the detail's start date. If nothing matches, FirstOrDefault yields 0.
                var Titular = from vd in contexto.VinculacionDet_MPP
                              join cr in contexto.CaracteristicaOcurrencia_MEO on vd.CODOCURRENCIAREF equals cr.CODOCURRENCIA
                              where
                              vd.CODEMPLEADO == CodEmpleado &&
                              vd.NUMVINCULACION == Numvinculacion &&
                              cr.FECHAINICIAL == vd.FECHAINI &&
                              vd.CODOCURRENCIAREF == CodOcurrenciaRef
                              select cr.CODEMPLEADOTITULAR;
                return Titular.FirstOrDefault();
            }
        }
        #endregion
    }
}
