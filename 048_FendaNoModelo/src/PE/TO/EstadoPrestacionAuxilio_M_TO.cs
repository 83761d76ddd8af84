/*
 * Provides static rules keyed by a prestación status code and stores no state. Two methods test
 * membership in lists from EstadoPrestacionAuxilioEnum_TO, and a third maps a status onto a
 * FasesEnum phase Id.
 */
using System;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class EstadoPrestacionAuxilio_M_TO
    {
        /// <summary>
        /// Returns true exactly when the code appears in ListaPuedeEditar(), so the if/else simply
        /// passes on the Contains result.
        /// </summary>
        public static bool PuedeEditar(decimal codEstadoPrestacion)
        {
            if (EstadoPrestacionAuxilioEnum_TO.ListaPuedeEditar().Contains(codEstadoPrestacion))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the same test against ListaPuedeAdjuntar(), so editing and attaching can be allowed
        /// for different statuses.
        /// </summary>
        public static bool PuedeAdjuntar(decimal codEstadoPrestacion)
        {
            if (EstadoPrestacionAuxilioEnum_TO.ListaPuedeAdjuntar().Contains(codEstadoPrestacion))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a status to its review phase. Four statuses share Sustanciacion, and the
        /// returned-liquidation status maps to ValidacionLiquidacionGalbedex.
        /// </summary>
        public static decimal ObtenerFase(decimal codEstadoPrestacion)
        {
            // Branches run in order and the first equal Id wins. Each Id is cast to decimal so it
            // compares against the decimal status code.
            if ((decimal)EstadoPrestacionAuxilioEnum_TO.ValidacionDocumentos.Id == codEstadoPrestacion)
            {
                return (decimal)FasesEnum.ValidacionDocumentos.Id;
            }
            else if ((decimal)EstadoPrestacionAuxilioEnum_TO.Sustanciacion.Id == codEstadoPrestacion)
            {
                return (decimal)FasesEnum.Sustanciacion.Id;
            }
            else if ((decimal)EstadoPrestacionAuxilioEnum_TO.DevueltaValidacionLiquidacion.Id == codEstadoPrestacion)
            {
                return (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id;
            }
            else if ((decimal)EstadoPrestacionAuxilioEnum_TO.DevolucionActoAdministrativo.Id == codEstadoPrestacion)
            {
                // For example, a code equal to DevolucionActoAdministrativo.Id fails the three
                // checks above and returns the Sustanciacion phase Id.
                return (decimal)FasesEnum.Sustanciacion.Id;
            }
            else if ((decimal)EstadoPrestacionAuxilioEnum_TO.DevolucionActoAdministrativoGALBEDEX.Id == codEstadoPrestacion)
            {
                return (decimal)FasesEnum.Sustanciacion.Id;
            }
            else if ((decimal)EstadoPrestacionAuxilioEnum_TO.RecursoReposicion.Id == codEstadoPrestacion)
            {
                return (decimal)FasesEnum.Sustanciacion.Id;
            }
            else
            {
                // Any other code, including one absent from the enum, yields 0 rather than an
                // error.
                return (decimal)0;
            }
        }
    }
}
