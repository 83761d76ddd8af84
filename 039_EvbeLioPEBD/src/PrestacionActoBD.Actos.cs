/*
 * Reads a claim's acts from the database, each paired with the request that produced it, and
 * returns them as transfer objects holding only the act's codes, its state and the request name;
 * the join, filter, ordering and projection all run as one SQL query.
 */
using System.Collections.Generic;
using System.Linq;
using PrestacionActoPeticion_M = FendaNo.Modelo.PE.TO.PrestacionActoPeticion_M_TO;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionActoBD
    {
        /// <summary>
        /// Actos de la prestación con el nombre de la petición de reporte que los genera (PETICION_TH), ordenados por
        /// CODPRESTACIONACTO como CargarPrestacionActoLista. Un acto cargado a mano, sin petición, sale con PETICION nulo.
        /// </summary>
        public List<PrestacionActoPeticion_M> CargarPrestacionActoPeticionLista(decimal codPrestacionEconomica)
        {
            // The group join followed by DefaultIfEmpty makes this a left outer join, so acts with
            // no matching request stay in the result; a plain join would drop them.
            List<PrestacionActoPeticion_M> contextoActoLista = (from PRE in _contexto.PrestacionActo_MPE
                                                                join PET in _contexto.Peticion_MPE on PRE.CODPETICION equals PET.CODPETICION into PETS
                                                                from PET in PETS.DefaultIfEmpty()
                                                                where PRE.CODPRESTACIONECONOMICA == codPrestacionEconomica
                                                                orderby PRE.CODPRESTACIONACTO
                                                                select new PrestacionActoPeticion_M
                                                                {
                                                                    // PET.PETICION does not throw when PET is missing
                                                                    // because the projection is translated to SQL, where
                                                                    // the absent side simply yields null.
                                                                    CODPRESTACIONACTO = PRE.CODPRESTACIONACTO,
                                                                    CODESTADOACTO = PRE.CODESTADOACTO,
                                                                    CODPETICION = PRE.CODPETICION,
                                                                    PETICION = PET.PETICION
                                                                }).ToList();

            // When the claim has no acts, the result is an empty list rather than null.
            return contextoActoLista;
        }
    }
}
