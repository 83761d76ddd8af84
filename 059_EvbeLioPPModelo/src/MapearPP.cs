/*
 * Converts a list of PagoCesantiaExt_MCL rows into PagoCesantia_MCL rows with AutoMapper, copying
 * properties that share names.
 */
using System.Collections.Generic;
using AutoMapper;

namespace EvbeLio.PP.Modelo
{
    public static class MapearPP
    {
        public static List<PagoCesantia_MCL> PagoCesantiaMap(List<PagoCesantiaExt_MCL> listaFuente)
        {
            // A new configuration and mapper are built on every call.
            var config = new MapperConfiguration(x =>
            {
                x.CreateMap<PagoCesantiaExt_MCL, PagoCesantia_MCL>();
            });

            var mapper = config.CreateMapper();

            return mapper.Map<List<PagoCesantia_MCL>>(listaFuente);
        }
    }
}
