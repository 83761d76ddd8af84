/*
 * Decides what an auxilio benefit in a given state allows, using static methods and no state.
 * PuedeEditar and PuedeAdjuntar check whether the state code is in the lists that
 * EstadoPrestacionAuxilioEnum returns. ObtenerFase maps groups of state ids to a phase id from
 * FasesEnum and returns zero for any other state.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.PE.Modelo
{
    public class EstadoPrestacionAuxilio_M
    {
        public static bool PuedeEditar(decimal codEstadoPrestacion)
        {
            // The list is fetched again on every call, so any change to what the enum returns
            // takes effect at once.
            IList<decimal> listaEstados = EstadoPrestacionAuxilioEnum.ListaPuedeEditar();
            if (listaEstados.Contains(codEstadoPrestacion))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works like PuedeEditar but checks against the attach list, so a state can allow editing
        /// without allowing attachments, or the other way round.
        /// </summary>
        public static bool PuedeAdjuntar(decimal codEstadoPrestacion)
        {
            IList<decimal> listaEstados = EstadoPrestacionAuxilioEnum.ListaPuedeAdjuntar();

            if (listaEstados.Contains(codEstadoPrestacion))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// For example, a state equal to DevueltaSustanciacion.Id returns
        /// FasesEnum.Sustanciacion.Id. The checks run in order, so a state listed in more than one
        /// group gets the first match.
        /// </summary>
        public static decimal ObtenerFase(decimal codEstadoPrestacion)
        {
            if (codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.Iniciada.Id || 
                codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.ValidacionDocumentos.Id || 
                codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionDocumentos.Id)
                return (decimal)FasesEnum.ValidacionDocumentos.Id;
            else if (codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.Sustanciacion.Id || 
                codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.DevueltaSustanciacion.Id || 
                codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativo.Id ||
                codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.RecursoReposicion.Id)
                return (decimal)FasesEnum.Sustanciacion.Id;
            else if (codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.DevueltaValidacionLiquidacion.Id ||
                codEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.DevolucionActoAdministrativoGALBEDEX.Id)
                return (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id;

            // Reached by any state not listed above, including ones added later to the enum, so
            // callers get zero rather than an exception.
            return  decimal.Zero;
        }
    }
}
