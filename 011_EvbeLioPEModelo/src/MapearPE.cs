/*
 * Converts lists of prestación records between the internal models and their external (Ext)
 * counterparts, in both directions. Some conversions use the private generic helper, which builds
 * an AutoMapper configuration for one source and destination pair and maps the list. Others
 * forward to MapearPE_TO or MapearPP. Every method in the second region, plus PagoCesantiaMap, is
 * an extension method on the source list, so callers can write lista.AfiliadoExtMap().
 */
using System.Collections.Generic;
using AutoMapper;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE.TO;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using PrestacionEconomicaExt_MPE = FendaNo.Modelo.PE.PrestacionEconomicaExt_MPE;
using RespuestaPrestacionExt_MPE = FendaNo.Modelo.PE.RespuestaPrestacionExt_MPE;
using PagoCesantia_MCL = EvbeLio.PP.Modelo.PagoCesantia_MCL;
using PagoCesantiaExt_MCL = EvbeLio.PP.Modelo.PagoCesantiaExt_MCL;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Copia de las listas de información de prestaciones entre las tablas propias y las tablas de información
    /// externa (Ext), en los dos sentidos (ValidacionInformacionBD). Las propiedades se emparejan por nombre.
    /// </summary>
    public static class MapearPE
    {
        /// <summary>
        /// Builds a new configuration and mapper on every call, and keeps nothing between calls.
        /// </summary>
        private static List<TDestino> Mapear<TFuente, TDestino>(List<TFuente> listaFuente)
        {
            var config = new MapperConfiguration(x =>
            {
                // A map with no member setup pairs properties by matching names, following
                // AutoMapper's conventions. A destination property with no matching source
                // property keeps its default value, and no error is raised because the
                // configuration is never validated.
                x.CreateMap<TFuente, TDestino>();
            });

            var mapper = config.CreateMapper();

            // AutoMapper applies the element map to each item, returning a new list with new
            // destination objects in the same order.
            return mapper.Map<List<TDestino>>(listaFuente);
        }

        #region Externa a propia
        /// <summary>
        /// The external-to-own direction goes through MapearPE_TO, while the reverse direction uses
        /// the local generic helper.
        /// </summary>
        public static List<PrestacionEconomica_MPE> PrestacionEconomicaMap(List<PrestacionEconomicaExt_MPE> listaFuente) => MapearPE_TO.PrestacionEconomicaMap(listaFuente);

        public static List<PrestacionInformacion_MPE> PrestacionInformacionMap(List<PrestacionInformacionExt_MPE_TO> listaFuente) => Mapear<PrestacionInformacionExt_MPE_TO, PrestacionInformacion_MPE>(listaFuente);

        public static List<RespuestaPrestacion_MPE> RespuestaPrestacionMap(List<RespuestaPrestacionExt_MPE> listaFuente) => Mapear<RespuestaPrestacionExt_MPE, RespuestaPrestacion_MPE>(listaFuente);

        /// <summary>
        /// This is the only extension method in this region, and it forwards to MapearPP.
        /// </summary>
        public static List<PagoCesantia_MCL> PagoCesantiaMap(this List<PagoCesantiaExt_MCL> listaFuente) => MapearPP.PagoCesantiaMap(listaFuente);

        public static List<Afiliado_MPE_TO> AfiliadoMap(List<AfiliadoExt_MFM_TO> listaFuente) => MapearPE_TO.AfiliadoMap(listaFuente);

        public static List<NovPeriodica_MPE_TO> NovPeriodicaMap(List<NovPeriodicaExt_MFM_TO> listaFuente) => MapearPE_TO.NovPeriodicaMap(listaFuente);

        public static List<Embargo_MPE_TO> EmbargoMap(List<EmbargoExt_MFM_TO> listaFuente) => MapearPE_TO.EmbargoMap(listaFuente);
        #endregion

        #region Propia a externa
        public static List<PrestacionEconomicaExt_MPE> PrestacionEconomicaExtMap(this List<PrestacionEconomica_MPE> listaFuente) => Mapear<PrestacionEconomica_MPE, PrestacionEconomicaExt_MPE>(listaFuente);

        public static List<PrestacionInformacionExt_MPE_TO> PrestacionInformacionExtMap(this List<PrestacionInformacion_MPE> listaFuente) => Mapear<PrestacionInformacion_MPE, PrestacionInformacionExt_MPE_TO>(listaFuente);

        public static List<RespuestaPrestacionExt_MPE> RespuestaPrestacionExtMap(this List<RespuestaPrestacion_MPE> listaFuente) => Mapear<RespuestaPrestacion_MPE, RespuestaPrestacionExt_MPE>(listaFuente);

        /// <summary>
        /// The reverse of PagoCesantiaMap maps through the local helper, not MapearPP.
        /// </summary>
        public static List<PagoCesantiaExt_MCL> PagoCesantiaExtMap(this List<PagoCesantia_MCL> listaFuente) => Mapear<PagoCesantia_MCL, PagoCesantiaExt_MCL>(listaFuente);

        public static List<AfiliadoExt_MFM_TO> AfiliadoExtMap(this List<Afiliado_MPE_TO> listaFuente) => MapearPE_TO.AfiliadoExtMap(listaFuente);

        public static List<NovPeriodicaExt_MFM_TO> NovPeriodicaExtMap(this List<NovPeriodica_MPE_TO> listaFuente) => MapearPE_TO.NovPeriodicaExtMap(listaFuente);

        public static List<EmbargoExt_MFM_TO> EmbargoExtMap(this List<Embargo_MPE_TO> listaFuente) => MapearPE_TO.EmbargoExtMap(listaFuente);
        #endregion
    }
}
